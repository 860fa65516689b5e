/*
 * Checks the updater, run under mono inside a fresh store, in two cases. When both a staged
 * program and a staged library sit beside the old files, it moves them over the old ones, removes
 * the staged copies and starts the new program. When only one is staged, it leaves every file as
 * it was. Folder builds the store, and RunUpdater runs the updater in it and waits for it to exit.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class UpdaterTests
{
    const string Program = "拼多多商家辅助工具.exe";

    static void RunUpdater(string dir)
    {
        Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(T.Bin, "Update.exe") + "\"")
        {
            UseShellExecute = false,
            WorkingDirectory = dir
        });
        // Fails the test if the updater has not exited within 30 seconds.
        Assert.True(process.WaitForExit(30000));
    }

    static string Folder(params string[] files)
    {
        string dir = T.NewStore();
        File.WriteAllText(Path.Combine(dir, Program), "old program");
        File.WriteAllText(Path.Combine(dir, "common.dll"), "old common");
        foreach (string file in files)
        {
            // The staged program is a script that leaves a mark when it is started.
            File.WriteAllText(Path.Combine(dir, file), file == "app.new" ? "#!/bin/sh\necho started > started.txt\n" : "new common");
        }
        if (files.Contains("app.new"))
        {
            // The script must be executable, because after the swap it is started as the program,
            // and only then does it write started.txt.
            Process.Start("chmod", "+x \"" + Path.Combine(dir, "app.new") + "\"").WaitForExit();
        }
        return dir;
    }

    [Fact]
    public void StagedFilesReplaceTheProgramAndItStartsAgain()
    {
        string dir = Folder("app.new", "common.tmp");
        RunUpdater(dir);
        Assert.StartsWith("#!/bin/sh", File.ReadAllText(Path.Combine(dir, Program)));
        Assert.Equal("new common", File.ReadAllText(Path.Combine(dir, "common.dll")));
        Assert.False(File.Exists(Path.Combine(dir, "app.new")) || File.Exists(Path.Combine(dir, "common.tmp")));
        // The mark is polled rather than read once, since the started script writes it on its own.
        Assert.True(T.WaitUntil(() => File.Exists(Path.Combine(dir, "started.txt")), 10));
    }

    [Theory]
    [InlineData("app.new")]
    [InlineData("common.tmp")]
    public void WithOneStagedFileMissingNothingIsTouched(string staged)
    {
        string dir = Folder(staged);
        RunUpdater(dir);
        Assert.Equal("old program", File.ReadAllText(Path.Combine(dir, Program)));
        Assert.Equal("old common", File.ReadAllText(Path.Combine(dir, "common.dll")));
        // The one staged file stays in place, so a partial set is neither applied nor removed.
        Assert.True(File.Exists(Path.Combine(dir, staged)));
    }
}
