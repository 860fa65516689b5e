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


    static void Run(Form1 form, string start, string flag, Action check)
    {
        T.Call(form, start, form, EventArgs.Empty);
        try
        {
            check();
        }
        finally
        {
            T.Set(form, flag, false);
        }
        form.Hide();
    }

    [Fact]
    public void GroupOrderThatFillsBetweenRoundsIsReportedAsSucceeded()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchGroupOrder_Click", "gIsWatchGroupOrder", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvGroupOrder").Count == 2));
            Assert.All(T.Rows(form, "dgvGroupOrder"), r => Assert.Equal("待成团", r[3]));
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvGroupOrder")[0][3] == "已成团"));
            Assert.Equal(new[] { "260102-101", "260102-102" }, T.Rows(form, "dgvGroupOrder").Select(r => r[0]));
            Assert.Equal("待成团", T.Rows(form, "dgvGroupOrder")[1][3]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("260102-101")));
        });
    }

    [Fact]
    public void StoppedPlansAreListedWithTheBalanceAndANewlyStoppedOneAlerts()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchAdPlan_Click", "gIsWatchAdPlan", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvAdPlan").Count == 1));
            Assert.Equal(new[] { "502", "短裤测试", "手动暂停" }, T.Rows(form, "dgvAdPlan")[0]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblAdBalance").Text.Contains("余额：123.45元")));
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvAdPlan").Count == 2));
            Assert.Equal(new[] { "503", "新品推广", "自动暂停" }, T.Rows(form, "dgvAdPlan")[1]);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("新品推广")));
        });
    }

    [Fact]
    public void ANewCancelRequestIsListedOnceAndAlerts()
    {
        Form1 form = Watching();
        Run(form, "btnStartWatchCancelOrder_Click", "gIsWatchCancelOrder", () =>
        {
            Assert.True(T.WaitUntil(() => T.Rows(form, "dgvCancelOrder").Count == 1));
            Assert.Equal(new[] { "260101-005", "2001", "尺码不合适" }, T.Rows(form, "dgvCancelOrder")[0].Take(3));
            Assert.Equal("", T.Get<Label>(form, "lblWatchAlert").Text);
            Assert.True(T.WaitUntil(() => T.Get<Label>(form, "lblWatchAlert").Text.Contains("260101-006")));
            T.WaitUntil(() => false, 2);
            Assert.Equal(new[] { "260101-005", "260101-006" }, T.Rows(form, "dgvCancelOrder").Select(r => r[0]));
        });
    }
}
