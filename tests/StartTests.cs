/*
 * Checks Form1 at start without a licence: the notice text, disabled tabs, grid layout at two
 * window sizes, the trial cap on stored rows and a refused registration. One test runs the built
 * program in its own process under mono to see how it ends when the service cannot be reached.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsNoticesAndTheUnlicensedEdition()
    {
        T.NewStore();
        Form1 form = T.StartForm();
        Assert.True(form.Visible);
        // An unlicensed start marks the title with the bracketed text.
        Assert.Contains("（已过期）", form.Text);
        string notices = T.Get<TextBox>(form, "txtNoticeContent").Text;
        // Notices come numbered, each after a line break.
        Assert.Contains("\r\n1：", notices);
        Assert.Contains("\r\n2：", notices);
        Assert.False(T.Get<TabPage>(form, "tabVip_TypeSort").Enabled);
        Assert.False(T.Get<TabPage>(form, "tabVip_KeywordSort").Enabled);
        Assert.False(T.Get<TabPage>(form, "tabVip_MallManager").Enabled);
        Assert.True(T.Get<TabPage>(form, "tabAppDescription").Enabled);
        form.Hide();
    }

    [Fact]
    public void StartWithTheServiceUnreachableEndsWithoutAnUnhandledException()
    {
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(T.Bin, "拼多多商家辅助工具.exe") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            WorkingDirectory = T.NewStore()
        };
        // Both proxy variables point at a closed local port, so every outside request fails.
        start.EnvironmentVariables["http_proxy"] = start.EnvironmentVariables["https_proxy"] = "http://127.0.0.1:1";
        using (Process program = Process.Start(start))
        {
            // Reading stderr to the end before WaitForExit keeps a full pipe from blocking the
            // child process.
            string errors = program.StandardError.ReadToEnd();
            Assert.True(program.WaitForExit(60000));
            Assert.DoesNotContain("Unhandled", errors);
            // The run must end within 60 seconds with exit code 0 and no unhandled exception text.
            Assert.Equal(0, program.ExitCode);
        }
    }

    [Fact]
    public void EveryGridLiesInsideItsTabPageAtEitherWindowSize()
    {
        T.NewStore();
        Form1 form = T.StartForm();
        string[] grids = { "skinDataGridView1", "dgvKeywordRankingGoodsList", "dgvEye", "dgvLogistics", "dgvExpress", "dgvGroupOrder", "dgvAdPlan", "dgvCancelOrder" };
        foreach (Size size in new[] { new Size(1200, 720), new Size(1280, 1000) })
        {
            // Restored to Normal so that the client size set next applies.
            form.WindowState = FormWindowState.Normal;
            form.ClientSize = size;
            foreach (string name in grids)
            {
                DataGridView grid = T.Get<DataGridView>(form, name);
                // Walks up from the grid and selects each enclosing tab page, so nested tabs show
                // the grid before its bounds are read.
                for (Control page = grid.Parent; page != form; page = page.Parent)
                {
                    (page.Parent as TabControl)?.SelectTab((TabPage)page);
                }
                // Lets layout run for the new size and the newly selected tabs.
                Application.DoEvents();
                // Each control up the chain must fit inside its parent's client area, not just the
                // grid itself.
                for (Control control = grid; control != form; control = control.Parent)
                {
                    Assert.True(control.Parent.ClientRectangle.Contains(control.Bounds), name + ": " + control.Bounds + " outside " + control.Parent.ClientRectangle);
                }
            }
        }
        form.Hide();
    }

    [Fact]
    public void LicenceStaysRefusedAndTheTrialCapHolds()
    {
        T.NewStore();
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        // Saves int_0 + 2 of each kind, two over the cap.
        for (int i = 0; i < SoftLicenseCfg.int_0 + 2; i++)
        {
            store.SaveGoodsData(new GoodsType("100", "110", "111", "T恤", "300" + i));
            store.SaveQ_GoodsData(new GoodsKeywordData("T恤", "300" + i));
        }
        store.Close();
        Form1 form = T.StartForm();
        // The check itself returns true, yet CanUse stays false.
        Assert.True((bool)T.Call(form, "CheckMachineCode"));
        Assert.False(SoftLicenseCfg.CanUse);
        // Both grids show only int_0 rows; the two extra stored rows are not loaded.
        Assert.Equal(SoftLicenseCfg.int_0, T.Get<DataGridView>(form, "skinDataGridView1").Rows.Count);
        Assert.Equal(SoftLicenseCfg.int_0, T.Get<DataGridView>(form, "dgvKeywordRankingGoodsList").Rows.Count);
        form.Hide();
    }

    [Fact]
    public void RegistrationAnsweredWithMsg0FailsTheCheck()
    {
        T.NewStore();
        Form1 form = T.StartForm();
        string agent = SoftLicenseCfg.AppAgent;
        // Swapped for 99999 and put back before the asserts, so the static value is not left
        // changed for later tests.
        SoftLicenseCfg.AppAgent = "99999";
        bool passed = true;
        var dialogs = T.DismissingDialogs(() => passed = (bool)T.Call(form, "CheckMachineCode"));
        SoftLicenseCfg.AppAgent = agent;
        // The check fails and shows exactly one dialog, captioned 错误.
        Assert.False(passed);
        Assert.Equal(new[] { "错误" }, dialogs);
        form.Hide();
    }
}
