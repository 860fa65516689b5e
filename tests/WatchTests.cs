/*
 * Drives three of Form1's watches (group orders, ad plans and cancel requests) for one or two
 * signed-in malls, with one-second rounds. Each test checks what the watch's grid lists, what the
 * alert label says, and that the watch stops once its flag is cleared. Watching prepares the form.
 * Run starts a watch by calling its click handler, and it clears the watch's flag afterwards
 * whether or not the check passed. Each test passes Run a check that polls the grid and labels
 * while the watch runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class WatchTests
{
    /// <summary>Form1 with a fresh sign-in chosen on tabVip_OpenAlert and a one-second round.</summary>
    static Form1 Watching()
    {
        Form1 form = T.StartBehindLicence("tabVip_OpenAlert");
        form.MallAccontList.AddAccount(BackOfficeTests.SignIn());
        T.Call(form, "RefreshMallAccountList");
        T.Get<ComboBox>(form, "cbxWatchMall").SelectedIndex = 0;
        T.Get<NumericUpDown>(form, "numWatchDelay").Value = 1;
        return form;
    }


    /// <summary>Starts a watch from its own start button, which stays disabled until the watch has stopped.</summary>
    static void Run(Form1 form, string start, string grid, string flag, Action check)
    {
        // Each watch has its own start button, so the button is found by its text among the grid's
        // sibling controls.
        Button button = T.Get<DataGridView>(form, grid).Parent.Controls.OfType<Button>().First(b => b.Text == "开始监控");
        T.Call(form, start, button, EventArgs.Empty);
        try
        {
            // A disabled button shows that the watch has begun.
            Assert.False(button.Enabled);
            check();
        }
        finally
        {
            // Clearing the flag in finally stops the watch even when the check fails, so the watch
            // does not keep running into the next Run.
            T.Set(form, flag, false);
            T.WaitUntil(() => button.Enabled);
        }
        Assert.True(button.Enabled);
    }

    [Fact]
    public void GroupOrderThatFillsBetweenRoundsIsReportedAsSucceeded()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchGroupOrder_Click", "dgvGroupOrder", "gIsWatchGroupOrder", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvGroupOrder").Count == 2));
            Assert.All(T.Rows(form, "dgvGroupOrder"), r => Assert.Equal("待成团", r[3]));
            // Both orders are first listed with the same status. On a later round only the first
            // order changes status, the row order is kept, and the alert then names that order.
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvGroupOrder")[0][3] == "已成团"));
            Assert.Equal(new[] { "260102-101", "260102-102" }, T.Rows(form, "dgvGroupOrder").Select(r => r[0]));
            Assert.Equal("待成团", T.Rows(form, "dgvGroupOrder")[1][3]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("260102-101")));
        });
        form.Hide();
    }

    [Fact]
    public void StoppedPlansAreListedWithTheBalanceAndANewlyStoppedOneAlerts()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchAdPlan_Click", "dgvAdPlan", "gIsWatchAdPlan", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvAdPlan").Count == 1));
            Assert.Equal(new[] { "502", "短裤测试", "手动暂停" }, T.Rows(form, "dgvAdPlan")[0]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblAdBalance").Text.Contains("余额：123.45元")));
            // A second stopped plan appears on a later round and, being new, raises the alert.
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvAdPlan").Count == 2));
            Assert.Equal(new[] { "503", "新品推广", "自动暂停" }, T.Rows(form, "dgvAdPlan")[1]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("新品推广")));
        });

        // Another mall, with no plans and no balance, shows none of the first mall's.
        form.MallAccontList.AddAccount(BackOfficeTests.SignIn("shop_cup", "Cup#2026"));
        T.Call(form, "RefreshMallAccountList");
        // Index 1 selects the second account added to the list.
        T.Get<ComboBox>(form, "cbxWatchMall").SelectedIndex = 1;
        Run(form, "btnStartWatchAdPlan_Click", "dgvAdPlan", "gIsWatchAdPlan", () =>
        {
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblAdBalance").Text.Contains("余额：0元")));
            // The grid is empty for this mall, so rows from the first mall's watch are not carried
            // over.
            Assert.Empty(T.Rows(form, "dgvAdPlan"));
        });
        form.Hide();
    }

    [Fact]
    public void ANewCancelRequestIsListedOnceAndAlerts()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchCancelOrder_Click", "dgvCancelOrder", "gIsWatchCancelOrder", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvCancelOrder").Count == 1));
            Assert.Equal(new[] { "260101-005", "2001", "尺码不合适" }, T.Rows(form, "dgvCancelOrder")[0].Take(3));
            // The request found on the first round is listed without an alert; only a request that
            // appears on a later round alerts.
            Assert.Equal("", T.Get<Label>(form, "lblWatchAlert").Text);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("260101-006")));
            // The condition never holds, so this only waits out the limit of 2, letting more
            // rounds run before the grid is checked for duplicate rows.
            T.WaitUntil(() => false, 2);
            Assert.Equal(new[] { "260101-005", "260101-006" }, T.Rows(form, "dgvCancelOrder").Select(r => r[0]));
        });

        // A restart lists each request once.
        Run(form, "btnStartWatchCancelOrder_Click", "dgvCancelOrder", "gIsWatchCancelOrder", () => T.WaitUntil(() => false, 2));
        Assert.Equal(new[] { "260101-005", "260101-006" }, T.Rows(form, "dgvCancelOrder").Select(r => r[0]));
        form.Hide();
    }
}
