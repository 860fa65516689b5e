/*
 * Checks the update offer and download against files placed in T.StubsUpdate. Offer writes a
 * version and the files, GetUpdateInfo on Form1 reads them back as an AppUpdateManager, and
 * AutoUpdateForm downloads its file list. Each test empties the folder again in finally, so later
 * runs see no offer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Plugin.Common.Forms;
using Plugin.PDD;
using Xunit;

public class SelfUpdateTests
{
    static void Offer(string version, Dictionary<string, string> files)
    {
        // Keeps README.md and removes every other file, so only the files named here are offered.
        foreach (string old in Directory.GetFiles(T.StubsUpdate).Where(f => !f.EndsWith("README.md")))
        {
            File.Delete(old);
        }
        File.WriteAllText(Path.Combine(T.StubsUpdate, "version.txt"), version);
        foreach (var file in files)
        {
            File.WriteAllText(Path.Combine(T.StubsUpdate, file.Key), file.Value);
        }
    }

    [Fact]
    public void NewerVersionsFilesAreDownloadedUnderTheirNames()
    {
        T.NewStore();
        Form1 form = T.StartForm();
        var files = new Dictionary<string, string> { { "app.new", "new program" }, { "common.tmp", "new common" } };
        Offer("9.9.9", files);
        try
        {
            // A version above the running one lists each offered file by name.
            AppUpdateManager update = (AppUpdateManager)T.Call(form, "GetUpdateInfo");
            Assert.Equal(new[] { "app.new", "common.tmp" }, update.FileInfoList.Select(f => f.FileName));
            // DownloadFiles writes each file into the startup folder under its own name; the loop
            // compares the contents and then removes each file.
            new AutoUpdateForm(update.FileInfoList, update.UpdateLog).DownloadFiles();
            foreach (var file in files)
            {
                Assert.Equal(file.Value, File.ReadAllText(Path.Combine(Application.StartupPath, file.Key)));
                File.Delete(Path.Combine(Application.StartupPath, file.Key));
            }
        }
        finally
        {
            // Empties the folder, then removes the empty version.txt that Offer just wrote.
            Offer("", new Dictionary<string, string>());
            File.Delete(Path.Combine(T.StubsUpdate, "version.txt"));
        }
        form.Hide();
    }

    [Fact]
    public void NoFilesAreOfferedForTheNewestVersionAndLoadGoesOn()
    {
        // Offered before the form starts, so the load itself sees an equal version.
        Offer(PluginConst.CurrentVer, new Dictionary<string, string> { { "app.new", "same program" } });
        try
        {
            T.NewStore();
            Form1 form = T.StartForm();
            Assert.True(form.Visible);
            // The same version offers no files, and the load still shows the form.
            Assert.Empty(((AppUpdateManager)T.Call(form, "GetUpdateInfo")).FileInfoList);
            form.Hide();
        }
        finally
        {
            Offer("", new Dictionary<string, string>());
            File.Delete(Path.Combine(T.StubsUpdate, "version.txt"));
        }
    }
}
