/*
 * Drives the parcel tracking, shop order check and category listing tabs of Form1 through
 * reflection, reading results from their grids and backing lists. Queries finish in their own
 * time, so each test waits with T.WaitUntil for the row count it expects before checking any cell.
 * T.Unreachable makes outside hosts fail, and T.DismissingDialogs closes and counts any dialogs
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.PddShortcutKit;
using Xunit;

public class QueryTests
{

    [Fact]
    public void ParcelsAreTrackedWithTheirCarrierDetected()
    {
        Form1 form = T.StartBehindLicence("tabPageQueryPost");
        // Four lines, one of them blank; the blank one is skipped, so three rows come back.
        T.Get<TextBox>(form, "txtPostNumbers").Text = "YT2026000001\r\nZT2026000002\r\n\r\nNO2026000009";
        T.Call(form, "btnStartQueryPost_Click", form, EventArgs.Empty);
        Assert.True(T.WaitUntil(() => T.Rows(form, "dgvLogistics").Count == 3));
        var rows = T.Rows(form, "dgvLogistics");
        // The columns are the number, the detected carrier code, the status and then the trace
        // text.
        Assert.Equal(new[] { "YT2026000001", "yuantong", LogisticsInfo.InfoConstString.Normal }, rows[0].Take(3));
        Assert.Contains("签收", rows[0][3]);
        Assert.Equal(new[] { "ZT2026000002", "zhongtong", LogisticsInfo.InfoConstString.SingleTrace }, rows[1].Take(3));
        // No carrier is recognised for this number, so the carrier stays empty and the status is
        // SearchFail.
        Assert.Equal(new[] { "NO2026000009", "", LogisticsInfo.InfoConstString.SearchFail }, rows[2].Take(3));
        // The backing list matches the grid, with one entry per number.
        Assert.Equal(3, T.Get<List<LogisticsInfo>>(form, "list_logistics").Count);

        T.Get<TextBox>(form, "txtPostNumbers").Text = " ";
        // Whitespace alone counts as no numbers, so one dialog is shown instead of a query.
        Assert.Single(T.DismissingDialogs(() => T.Call(form, "btnStartQueryPost_Click", form, EventArgs.Empty)));
        form.Hide();
    }

    [Fact]
    public void ParcelsFailWhenTheTrackerDoesNotAnswer()
    {
        Form1 form = T.StartBehindLicence("tabPageQueryPost");
        T.Get<TextBox>(form, "txtPostNumbers").Text = "YT2026000001";
        // With the tracker unreachable, each query still ends with a row rather than an exception.
        T.Unreachable(() =>
        {
            // Carrier detected, then carrier chosen.
            foreach (int carrier in new[] { 0, 1 })
            {
                T.Get<ComboBox>(form, "cbxPostInc").SelectedIndex = carrier;
                T.Call(form, "btnStartQueryPost_Click", form, EventArgs.Empty);
                Assert.True(T.WaitUntil(() => T.Rows(form, "dgvLogistics").Count == 1));
                // Column 2 holds the status.
                Assert.Equal(LogisticsInfo.InfoConstString.SearchFail, T.Rows(form, "dgvLogistics")[0][2]);
            }
        });
        // The form is still shown, so neither failed query closed it.
        Assert.True(form.Visible);
        form.Hide();
    }

    /// <summary>
    /// The first InlineData value is the expected status and the rest become traces; with none
    /// given, traces is an empty array.
    /// </summary>
    [Theory]
    [InlineData(LogisticsInfo.InfoConstString.SearchFail)]
    [InlineData(LogisticsInfo.InfoConstString.SingleTrace, "已揽收")]
    [InlineData(LogisticsInfo.InfoConstString.BackupPackage, "已揽收", "已打包")]
    [InlineData(LogisticsInfo.InfoConstString.Normal, "已揽收", "已发往 杭州")]
    public void StatusIsResolvedFromTheTraces(string status, params string[] traces)
    {
        // A fresh working folder first, so any store Form1 opens is new.
        T.NewStore();
        Form1 form = new Form1();
        // Resolved on a form that is never shown: no traces gives SearchFail and one gives
        // SingleTrace; with two, the second trace's text decides between BackupPackage and Normal.
        Assert.Equal(status, T.Call(form, "ResolveLogisticsStatus", new LogisticsInfo("1", "yuantong", traces.ToList())));
    }

    [Fact]
    public void ShopOrdersWithFaultyTracksAreListedWithTheirReasons()
    {
        Form1 form = T.StartBehindLicence("tabVip_CheatPost");
        form.MallAccontList.AddAccount(BackOfficeTests.SignIn());
        T.Call(form, "RefreshMallAccountList");
        T.Get<ComboBox>(form, "cbxExpressMall").SelectedIndex = 0;
        // Time type 1, with method 2 unchecked, so the query is not driven by the order numbers in
        // the text box.
        T.Get<ComboBox>(form, "cbxExpressQueryTimeType").SelectedIndex = 1;
        T.Get<CheckBox>(form, "chkExpressQueryMethod2").Checked = false;
        T.Call(form, "btnStartExpressQuery_Click", form, EventArgs.Empty);
        // Only orders with faulty tracks are listed, two here.
        Assert.True(T.WaitUntil(() => T.Rows(form, "dgvExpress").Count == 2));
        // The columns are order number, goods id, carrier, tracking number, address and status.
        Assert.Equal(new[] { "260101-002", "2004", "中通快递", "ZT2026000002", "广东省广州市白云区", LogisticsInfo.InfoConstString.SingleTrace }, T.Rows(form, "dgvExpress")[0]);
        Assert.Equal(new[] { "260101-003", LogisticsInfo.InfoConstString.BackupPackage }, new[] { T.Rows(form, "dgvExpress")[1][0], T.Rows(form, "dgvExpress")[1][5] });

        T.Get<CheckBox>(form, "chkExpressQueryMethod2").Checked = true;
        // With method 2 the order numbers come from the text box: three go in and two rows come
        // out.
        T.Get<TextBox>(form, "txtExpressOrders").Text = "260101-004\r\n260101-001\r\n999";
        T.Call(form, "btnStartExpressQuery_Click", form, EventArgs.Empty);
        Assert.True(T.WaitUntil(() => T.Rows(form, "dgvExpress").Count == 2));
        // Column 5 holds the reason, either a status constant or a message text.
        Assert.Equal(new[] { LogisticsInfo.InfoConstString.SearchFail, "订单不存在" }, T.Rows(form, "dgvExpress").Select(r => r[5]));
        // Two, not four: entries from the first query are not kept.
        Assert.Equal(2, T.Get<List<ExpressData>>(form, "list_express").Count);
        form.Hide();
    }

    [Fact]
    public void CategoryListingGivesRanksPaidRanksAndBidsAtThreeLevels()
    {
        Form1 form = T.StartBehindLicence("tabVip_PageEyE");
        T.Get<TextBox>(form, "txtEyeOptId1").Text = "100";
        T.Get<TextBox>(form, "txtEyeOptId2").Text = "110";
        T.Get<TextBox>(form, "txtEyeOptId3").Text = "111";
        T.Get<TextBox>(form, "txtEyeOptName").Text = "T恤";
        T.Call(form, "btnStartEye_Click", form, EventArgs.Empty);
        // Three goods are listed for the category.
        Assert.True(T.WaitUntil(() => T.Get<List<GoodsNotFoundParma>>(form, "list_eye").Count == 3));
        var list = T.Get<List<GoodsNotFoundParma>>(form, "list_eye");
        Assert.Equal(new[] { "2001", "2004", "2006" }, list.Select(g => g.goods_id));
        // Ranks at the three levels are text, paid ranks are integers, and the bid is formatted
        // text with its unit.
        Assert.Equal(new object[] { "1", "1", "1", 1, 1, 1, "1.20元", "T恤" }, new object[] { list[0].lv1_ranking, list[0].lv2_ranking, list[0].lv3_ranking, list[0].lv1_directTrainRanking, list[0].lv2_directTrainRanking, list[0].lv3_directTrainRanking, list[0].bid, list[0].opt_name });
        // An unpaid listing has paid rank 0 and an empty bid, while its rank still differs at each
        // level.
        Assert.Equal(new object[] { "4", "3", "2", 0, "" }, new object[] { list[1].lv1_ranking, list[1].lv2_ranking, list[1].lv3_ranking, list[1].lv1_directTrainRanking, list[1].bid });
        // Column 4 of the third row shows 6.
        Assert.Equal("6", T.Rows(form, "dgvEye")[2][4]);
        form.Hide();
    }

    [Fact]
    public void ListingWithoutAReplyEndsWithAMessageAndAStoppedQueryKeepsTheRows()
    {
        Form1 form = T.StartBehindLicence("tabVip_PageEyE");
        GoodsNotFoundParma shown = new GoodsNotFoundParma("2001", "T恤", "1", "1", "1", "", "", "5200", "29", "59", "2", "29");
        // Seeds the list and the grid with one row, so the queries below show whether they replace
        // it.
        T.Call(form, "ShowEyeList", new List<GoodsNotFoundParma> { shown });
        GoodsType category = new GoodsType("100", "110", "111", "T恤", "");

        // After stop, a query for the category leaves the same list instance and its single row in
        // place.
        T.Call(form, "btnStopEye_Click", form, EventArgs.Empty);
        T.Call(form, "EyeQueryGoodsTypeRankByGoodsTypeObj", category);
        Assert.Same(shown, T.Get<List<GoodsNotFoundParma>>(form, "list_eye").Single());
        Assert.Single(T.Rows(form, "dgvEye"));

        // The flag is cleared by hand before querying again with every host unreachable.
        T.Set(form, "gIsExitEyeSearchKeywordRanking", false);
        List<string> dialogs = null;
        T.Unreachable(() => dialogs = T.DismissingDialogs(() => T.Call(form, "EyeQueryGoodsTypeRankByGoodsTypeObj", category)));
        // The failed listing ends in a single dialog captioned 提示 and still keeps the shown row.
        Assert.Equal(new[] { "提示" }, dialogs);
        Assert.Same(shown, T.Get<List<GoodsNotFoundParma>>(form, "list_eye").Single());
        Assert.Single(T.Rows(form, "dgvEye"));
        form.Hide();
    }
}
