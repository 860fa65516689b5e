/*
 * Exercises the keyword ranking tab through Form1's private handlers, reached by reflection
 * through T. Keyword and goods id pairs go in through the add handler. Results are read back from
 * the grid dgvKeywordRankingGoodsList, and stored history is counted with a separate SqliteHelper
 * in the working folder. Each test starts its own form, and the catalogue a query answers from is
 * set with T.UseCatalogue and cleared with T.ResetCatalogue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Plugin.PDD;
using Xunit;

public class KeywordRankingTests
{
    /// <summary>
    /// Fills both query text boxes and invokes the add click handler, the same path as pressing the
    /// button, so the handler's own checks run.
    /// </summary>
    static void Add(Form1 form, string keyword, string goodsId)
    {
        T.Get<TextBox>(form, "txtQueryKeyword").Text = keyword;
        T.Get<TextBox>(form, "txtQueryGoodsId").Text = goodsId;
        T.Call(form, "btnAddKeywordGoods_Click", form, EventArgs.Empty);
    }

    /// <summary>
    /// Single throws unless exactly one row carries the goods id, so a missing or duplicated row
    /// fails the test here; a cell that is not a string gives null.
    /// </summary>
    static string Cell(Form1 form, string goodsId, string column)
    {
        DataGridView grid = T.Get<DataGridView>(form, "dgvKeywordRankingGoodsList");
        return grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["ctl_q_goods_id"].Value == goodsId).Cells[column].Value as string;
    }

    /// <summary>
    /// Counts stored history rows for one keyword and goods pair through its own connection, which
    /// is closed again before returning.
    /// </summary>
    static int StoredRows(string keyword, string goodsId)
    {
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        int count = store.QueryKeywordRankingByKeywordAndGoodsId(keyword, goodsId).Count;
        store.Close();
        return count;
    }

    [Fact]
    public void QueryFillsRankPaidRankAndTotalAndStoresANotFoundPairOnce()
    {
        Form1 form = T.StartBehindLicence("tabVip_KeywordSort");
        // Set to 0 so the run is not held up by waiting between queries.
        T.Set(form, "gStartQueryKeywordWaitSeconds", 0);
        Add(form, "保温杯", "2008");
        Add(form, "保温杯", "2009");
        Add(form, "保温杯", "2001");
        T.Call(form, "btnStartQueryKeywordRank_Click", form, EventArgs.Empty);
        try
        {
            // 2001 was added last, and the test treats its name cell showing the not-found text as
            // the point where the earlier pairs' cells are settled.
            Assert.True(T.WaitUntil(() => Cell(form, "2001", "ctl_q_goods_name") == PluginConst.gNotFoundGoodsText));
            // A paid listing shows its rank, a blank line and then its paid rank in brackets; the
            // unpaid 2009 below it shows only the bare rank.
            Assert.Equal("1\r\n\r\n(直通车第1位)", Cell(form, "2008", "ctl_q_ranking"));
            Assert.Equal("2", Cell(form, "2009", "ctl_q_ranking"));
            // The total carries a thousands separator and the price two decimals.
            Assert.Equal("13,400", Cell(form, "2009", "ctl_q_total"));
            Assert.Equal("49.00", Cell(form, "2009", "ctl_q_normal_price"));
            // A goods id missing from the results is shown with strMaxSort as its rank.
            Assert.Equal(PluginConst.strMaxSort, Cell(form, "2001", "ctl_q_ranking"));
            T.Call(form, "btnQueryAllKeywordGoods_Click", form, EventArgs.Empty);
            // Querying all again keeps adding history, so 2008 reaches three stored rows; the
            // not-found pair, queried just as often, is checked at the end to have only one.
            Assert.True(T.WaitUntil(() => StoredRows("保温杯", "2008") >= 3));
        }
        finally
        {
            // Stopping in finally keeps a failed assert from leaving the query loop running into
            // the next test.
            T.Call(form, "btnStopQueryKeywordRank_Click", form, EventArgs.Empty);
        }
        // Waiting until the start button is enabled again lets the loop wind down before the
        // stored count is read.
        Assert.True(T.WaitUntil(() => T.Get<Button>(form, "btnStartQueryKeywordRank").Enabled));
        Assert.Equal(1, StoredRows("保温杯", "2001"));
        form.Hide();
    }

    /// <summary>
    /// Builds one catalogue entry; paid adds a bid field, so Goods(4001, true) ends in "price": 90,
    /// "bid": 1000}.
    /// </summary>
    static string Goods(int id, bool paid)
    {
        return "{\"goods_id\": " + id + ", \"goods_name\": \"测试杯\", \"opt\": [], \"sales\": 10, \"normal_price\": 100, \"market_price\": 200, \"customer_num\": 2, \"price\": 90"
            + (paid ? ", \"bid\": 1000}" : "}");
    }

    [Fact]
    public void PaidRankCountsPaidItemsUpToTheProductAndTheArrowComparesWithThePreviousRank()
    {
        Form1 form = T.StartBehindLicence("tabVip_KeywordSort");
        // Set by hand because QueryKeywordRanking is called directly below rather than from the
        // start button.
        T.Set(form, "gIsContinueQueryKeywordRank", true);
        GoodsKeywordData pair = new GoodsKeywordData("测试", "4004");
        // Hands the pair to the form before the queries below, whose results are read from its
        // grid row.
        T.Call(form, "SearchWorking_GoodsIDList", new List<GoodsKeywordData> { pair });
        try
        {
            // 4004 sits fourth; counting listings with a bid up to and including it gives 4001,
            // 4003 and 4004, so paid rank 3.
            T.UseCatalogue("{\"goods\": [" + string.Join(",", Goods(4001, true), Goods(4002, false), Goods(4003, true), Goods(4004, true), Goods(4005, true)) + "]}");
            T.Call(form, "QueryKeywordRanking", pair);
            Assert.Equal("4\r\n\r\n(直通车第3位)", Cell(form, "4004", "ctl_q_ranking"));
            // Now second and unpaid: no paid rank, and an up arrow for the move from 4 to 2.
            T.UseCatalogue("{\"goods\": [" + string.Join(",", Goods(4002, false), Goods(4004, false), Goods(4001, true)) + "]}");
            T.Call(form, "QueryKeywordRanking", pair);
            Assert.Equal("2 ↗", Cell(form, "4004", "ctl_q_ranking"));
            // Fourth again and unpaid: the down arrow marks the fall from 2 to 4, so the arrow
            // compares with the previous query, not the first.
            T.UseCatalogue("{\"goods\": [" + string.Join(",", Goods(4001, true), Goods(4002, false), Goods(4003, false), Goods(4004, false)) + "]}");
            T.Call(form, "QueryKeywordRanking", pair);
            Assert.Equal("4 ↘", Cell(form, "4004", "ctl_q_ranking"));
            // A search that cannot be reached records no rank.
            int stored = StoredRows("测试", "4004");
            T.Unreachable(() => T.Call(form, "QueryKeywordRanking", pair));
            Assert.Equal(stored, StoredRows("测试", "4004"));
            // Only 4004 is listed, with its sales set to 0, so both the count and the total come
            // out as "0".
            T.UseCatalogue("{\"goods\": [" + Goods(4004, false).Replace("\"sales\": 10", "\"sales\": 0") + "]}");
            T.Call(form, "QueryKeywordRanking", pair);
            Assert.Equal(new[] { "0", "0" }, new[] { Cell(form, "4004", "ctl_q_cnt"), Cell(form, "4004", "ctl_q_total") });
        }
        finally
        {
            // Removes the written catalogue so later tests get the default one.
            T.ResetCatalogue();
        }
        form.Hide();
    }

    [Fact]
    public void LinkColumnsChartRefreshAndDelete()
    {
        Form1 form = T.StartBehindLicence("tabVip_KeywordSort");
        Add(form, "保温杯", "2008");
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        store.SaveEye_GoodsInfo(new Eye_GoodsInfo("保温杯", "2008", "杯", "3", "100", "", "1", "1", "1", ""));
        store.SaveEye_GoodsInfo(new Eye_GoodsInfo("保温杯", "2008", "杯", "1", "200", "", "1", "1", "1", ""));
        store.Close();
        DataGridView grid = T.Get<DataGridView>(form, "dgvKeywordRankingGoodsList");
        // Builds cell content clicks on row 0, the only row, by column name.
        Action<string> click = column => T.Call(form, "dgvKeywordRankingGoodsList_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns[column].Index, 0));

        click("ctl_q_history");
        // The history chart opens as a new form, taken as the last one open; its first curve holds
        // the two saved records.
        var chart = Application.OpenForms.Cast<Form>().Last().Controls.OfType<ZedGraph.ZedGraphControl>().Single();
        // Ranks 3 then 1 in the order they were saved (times 100 and 200), so the chart runs
        // oldest first.
        Assert.Equal(new[] { 3.0, 1.0 }, (chart.GraphPane.CurveList[0].Points as ZedGraph.PointPairList).Select(p => p.Y));
        chart.FindForm().Close();

        // The opened address carries goods id 2008 in its query string; OpenedAddress catches it
        // through a recording xdg-open.
        Assert.Equal("http://mobile.yangkeduo.com/goods.html?goods_id=2008&refer_page_name=opt&is_spike=0", T.OpenedAddress(() => click("ctl_q_goods_web")));

        click("ctl_q_refresh");
        // Refresh flags a manual refresh and records row index 0.
        Assert.True(T.Get<bool>(form, "gIsEnableManualRefreshRanking"));
        Assert.Equal(0, T.Get<int>(form, "clickedGoodsIndex"));

        // Deleting drops both the grid row and the pair's stored history.
        click("ctl_q_del_goods");
        Assert.Equal(0, grid.Rows.Count);
        Assert.Equal(0, StoredRows("保温杯", "2008"));
        form.Hide();
    }

    [Fact]
    public void AddingIsRefusedForAnEmptyFieldADuplicateAndPastTheTrialCap()
    {
        T.NewStore();
        Form1 form = T.StartForm();
        // Each refused add raises a modal dialog; DismissingDialogs closes them and collects their
        // captions.
        var dialogs = T.DismissingDialogs(() =>
        {
            Add(form, "", "2008");
            // The first 杯0 pair is accepted, and the second, as a duplicate of the same pair, is
            // refused.
            Add(form, "杯0", "2008");
            Add(form, "杯0", "2008");
            // The same goods id under a new keyword is a new pair, so only the cap stops these;
            // with int_0 of 5, 杯1 to 杯4 fit beside 杯0 and 杯5 is refused.
            for (int i = 1; i <= SoftLicenseCfg.int_0; i++)
            {
                Add(form, "杯" + i, "2008");
            }
        });
        // Three refusals: the empty field, the duplicate and the add past the cap.
        Assert.Equal(3, dialogs.Count);
        Assert.Equal(SoftLicenseCfg.int_0, T.Get<DataGridView>(form, "dgvKeywordRankingGoodsList").Rows.Count);
        // Left true after the cap refused an add.
        Assert.True(T.Get<bool>(form, "gIsFoundMoreKeywordRankingGoodsId"));
        form.Hide();
    }
}
