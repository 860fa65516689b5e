/*
 * Tests for the category-ranking tab of Form1, driven through its private text boxes, click
 * handlers and search methods via T. Products are added as the Add button would add them.
 * Background searches fill the grid, and T.WaitUntil pumps the UI thread until the expected cells
 * appear. Each ranking cell holds the natural rank, then a trend arrow once there is an earlier
 * rank to compare with, then the paid rank on a separate line. Results are checked both in the
 * grid and in the SqliteHelper store. StartLicensedForm uses a fresh store and a licensed form
 * with no start delay, so searches begin as soon as they are triggered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Plugin.PDD;
using Xunit;

public class CategoryRankingTests
{
    /// <summary>
    /// The three category ids and the category name go in as typed. The handler's own checks decide
    /// whether a row is added.
    /// </summary>
    static void Add(Form1 form, string goodsId, string opt1, string opt2, string opt3, string name)
    {
        T.Get<TextBox>(form, "txtGoodsId").Text = goodsId;
        T.Get<TextBox>(form, "txtOptId1").Text = opt1;
        T.Get<TextBox>(form, "txtOptId2").Text = opt2;
        T.Get<TextBox>(form, "txtOptId3").Text = opt3;
        T.Get<TextBox>(form, "txtOptName").Text = name;
        T.Call(form, "btnAddGoods_Click", form, EventArgs.Empty);
    }

    static Dictionary<string, DataGridViewRow> Rows(Form1 form)
    {
        // Keys the rows by goods id. ToDictionary throws if two rows share an id, so every lookup
        // also checks that no product was listed twice.
        return T.Get<DataGridView>(form, "skinDataGridView1").Rows.Cast<DataGridViewRow>()
            .ToDictionary(r => (string)r.Cells["ctl_goods_id"].Value);
    }

    static string Cell(Form1 form, string goodsId, string column)
    {
        return (string)Rows(form)[goodsId].Cells[column].Value;
    }

    static Form1 StartLicensedForm()
    {
        Form1 form = T.StartBehindLicence("tabVip_TypeSort");
        // A wait of 0 seconds lets the search loop start at once. The continue flag is set so the
        // loop does not stop after the first pass.
        T.Set(form, "gStartSearchWaitSeconds", 0);
        T.Set(form, "gIsContinueSearchRanking", true);
        return form;
    }

    [Fact]
    public void RefreshFillsRanksAndPaidRanksThenShowsTrendArrows()
    {
        Form1 form = StartLicensedForm();
        Add(form, "2001", "100", "110", "111", "T恤");
        Add(form, "2004", "100", "110", "111", "T恤");
        Add(form, "2008", "300", "310", "311", "保温杯");
        // Starts the automatic query. The finally block clicks skinButton36 and resets the
        // catalogue even if an assertion fails, and the test then waits for the start button to be
        // enabled again.
        T.Call(form, "btnSortAutoQuery_Click", form, EventArgs.Empty);
        try
        {
            Refreshed(form);
        }
        finally
        {
            T.Call(form, "skinButton36_Click", form, EventArgs.Empty);
            T.ResetCatalogue();
        }
        Assert.True(T.WaitUntil(() => T.Get<Button>(form, "btnSortAutoQuery").Enabled));
        form.Hide();
    }

    static void Refreshed(Form1 form)
    {
        // 2008 and 2004 are the last to get a level-three rank, so waiting on them means every
        // cell has been filled.
        Assert.True(T.WaitUntil(() => Cell(form, "2008", "ctl_ranking3") != ""));
        Assert.True(T.WaitUntil(() => Cell(form, "2004", "ctl_ranking3") != ""));
        // The format is the natural rank, a blank line, then the paid rank: 2001 ranks first and
        // is also the first paid placement.
        Assert.Equal("1\r\n\r\n(直通车第1位)", Cell(form, "2001", "ctl_ranking1"));
        // 2004 ranks 4, 3 and 2 at levels one, two and three, because narrower categories list
        // fewer products ahead of it.
        Assert.Equal("4", Cell(form, "2004", "ctl_ranking1"));
        Assert.Equal("3", Cell(form, "2004", "ctl_ranking2"));
        Assert.Equal("2", Cell(form, "2004", "ctl_ranking3"));
        Assert.Equal("1\r\n\r\n(直通车第1位)", Cell(form, "2008", "ctl_ranking3"));
        Assert.Equal("29.00", Cell(form, "2001", "ctl_group_price"));

        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        // The last record saved for 2004 holds the same three ranks the grid shows.
        Assert.Equal(new[] { "4", "3", "2" }, new[] { store.GetTheLastSingleRankingRecord("2004") }.SelectMany(o => new[] { o.lv1_ranking, o.lv2_ranking, o.lv3_ranking }));
        store.Close();

        // The products added before the start get one more pass from the waiting list; the listing changes after it.
        Assert.True(T.WaitUntil(() => !T.Get<bool>(form, "IsEnableRefreshConfigBox")));
        // The listing now puts 2004 first, then 2001.
        string catalogue = File.ReadAllText(Path.Combine(T.Bin, "..", "stubs", "data", "catalogue.json"));
        // Swaps the ids 2001 and 2004 through 9999, so neither replacement overwrites the other.
        // After the swap, 2004 takes 2001's place at the top of the listing.
        T.UseCatalogue(catalogue.Replace("\"goods_id\": 2001", "\"goods_id\": 9999").Replace("\"goods_id\": 2004", "\"goods_id\": 2001").Replace("\"goods_id\": 9999", "\"goods_id\": 2004"));
        T.Call(form, "btnRefreshAllGoods_Click", form, EventArgs.Empty);
        // Waits for the refreshed rank. The "4 " prefix only appears once a trend mark follows the
        // number.
        Assert.True(T.WaitUntil(() => Cell(form, "2001", "ctl_ranking1").StartsWith("4 ")));
        // 2004 moved from 4 to 1 and shows ↗. 2001 moved from 1 to 4 and shows ↘. 2008 did not
        // move, so a space follows its rank with no arrow.
        Assert.Equal("1 ↗\r\n\r\n(直通车第1位)", Cell(form, "2004", "ctl_ranking1"));
        Assert.Equal("4 ↘", Cell(form, "2001", "ctl_ranking1"));
        Assert.Equal("1 \r\n\r\n(直通车第1位)", Cell(form, "2008", "ctl_ranking1"));
    }

    [Fact]
    public void ProductsNotFoundAtLevelThreeAreClassifiedAndSavedOnce()
    {
        Form1 form = StartLicensedForm();
        // The chosen level-three id is 112, while 2001 is listed under 111, so the search cannot
        // find it at level three.
        GoodsType category = new GoodsType("100", "110", "112", "T恤", "2002");
        List<string> ids = new List<string> { "2001", "2003", "2008" };
        T.Call(form, "Search_FreshSaleAndRankingData", category, ids);
        // The search runs twice, yet each product has only one history record, so a second pass
        // over the same miss saves nothing new.
        T.Call(form, "Search_FreshSaleAndRankingData", category, ids);
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        // The saved goods name records which category levels were chosen wrongly for each product.
        Assert.Equal("三级分类选错", store.GetTheLastSingleRankingRecord("2001").goods_name);
        Assert.Equal("二级和三级分类选错", store.GetTheLastSingleRankingRecord("2003").goods_name);
        Assert.Equal(PluginConst.gRankingChooseError, store.GetTheLastSingleRankingRecord("2008").goods_name);
        Assert.Single(store.QueryHistoryInformationOfTimeDomain("2001"));
        store.Close();
        form.Hide();
    }

    [Fact]
    public void SkippedPageStillCountsItsItemsAndAds()
    {
        Form1 form = StartLicensedForm();
        // 600 listed products, every tenth a paid placement; the tracked one is the 551st.
        var goods = Enumerable.Range(0, 600).Select(i => "{\"goods_id\": " + (10000 + i) + ", \"goods_name\": \"g\", \"opt\": [\"900\", \"910\", \"911\"], \"sales\": 1, \"normal_price\": 100, \"market_price\": 200, \"customer_num\": 2, \"price\": 90"
            + (i % 10 == 0 ? ", \"bid\": 1000}" : "}"));
        // Every product has category ids 900, 910 and 911, so its rank is the same at all three
        // levels.
        T.UseCatalogue("{\"goods\": [" + string.Join(",", goods) + "]}");
        // Runs the full id search first, so the later search over one product can use the listing
        // that search collected.
        T.Call(form, "SearchWorking_AllGoodsIDList", new List<GoodsType> { new GoodsType("900", "910", "911", "杯", "10550") });
        T.Call(form, "Search_FreshSaleAndRankingData", new GoodsType("900", "910", "911", "杯", "10550"), new List<string> { "10550" });
        T.ResetCatalogue();
        // 10550 is index 550, which is natural rank 551. The paid placements at indexes 0, 10, …,
        // 550 number 56, and the last of them is 10550 itself.
        Assert.Equal("551\r\n\r\n(直通车第56位)", Cell(form, "10550", "ctl_ranking1"));
        Assert.Equal("551\r\n\r\n(直通车第56位)", Cell(form, "10550", "ctl_ranking3"));
        form.Hide();
    }

    [Fact]
    public void AddingIsRefusedForAnEmptyFieldADuplicateAndPastTheTrialCap()
    {
        // A fresh store and an unlicensed form, so the trial cap SoftLicenseCfg.int_0 applies.
        T.NewStore();
        Form1 form = T.StartForm();
        var dialogs = T.DismissingDialogs(() =>
        {
            Add(form, "", "100", "110", "111", "T恤");
            // The first 2000 is accepted and the second is refused as a duplicate.
            Add(form, "2000", "100", "110", "111", "T恤");
            Add(form, "2000", "100", "110", "111", "T恤");
            // The loop adds int_0 more products, but 2000 already fills one slot. With a cap of C,
            // 2000 plus C - 1 loop items fill the grid, and the C-th loop add is refused.
            for (int i = 1; i <= SoftLicenseCfg.int_0; i++)
            {
                Add(form, "200" + i, "100", "110", "111", "T恤");
            }
        });
        // Three message boxes: the empty goods id, the duplicate 2000, and the add past the cap.
        Assert.Equal(3, dialogs.Count);
        Assert.Equal(SoftLicenseCfg.int_0, Rows(form).Count);
        // The waiting list of products to search grows in step with the grid.
        Assert.Equal(SoftLicenseCfg.int_0, T.Get<List<GoodsType>>(form, "waitForSearchGoodBoxList").Count);
        form.Hide();
    }

    [Fact]
    public void LinkColumnsChartRefreshAndDelete()
    {
        Form1 form = T.StartBehindLicence("tabVip_TypeSort");
        Add(form, "2001", "100", "110", "111", "T恤");
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        // The two saved records give the history chart its points, the first with level-three rank
        // "1000+" and the second with "2".
        store.SaveSinglePriceAndRanking(new GoodsNotFoundParma("2001", "T恤", "9", "5", "1000+", "100", "", "1", "1", "", "", "1"));
        store.SaveSinglePriceAndRanking(new GoodsNotFoundParma("2001", "T恤", "7", "4", "2", "200", "", "1", "1", "", "", "1"));
        store.Close();
        DataGridView grid = T.Get<DataGridView>(form, "skinDataGridView1");
        // Simulates a click on row 0 in the named column, as the grid's content-click event would
        // deliver it.
        Action<string> click = column => T.Call(form, "skinDataGridView1_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns[column].Index, 0));

        click("ctl_history");
        // The history chart opens as the newest form, and its chart control is read directly.
        var chart = Application.OpenForms.Cast<Form>().Last().Controls.OfType<ZedGraph.ZedGraphControl>().Single();
        Assert.Equal(new[] { 9.0, 7.0 }, (chart.GraphPane.CurveList[0].Points as ZedGraph.PointPairList).Select(p => p.Y));
        // Curve 2 plots "1000+" as 1000.
        Assert.Equal(new[] { 1000.0, 2.0 }, (chart.GraphPane.CurveList[2].Points as ZedGraph.PointPairList).Select(p => p.Y));
        chart.FindForm().Close();

        Assert.Equal("http://mobile.yangkeduo.com/goods.html?goods_id=2001&refer_page_name=opt&is_spike=0", T.OpenedAddress(() => click("ctl_goods_web")));

        // The refresh link starts a search at the first row (index 0).
        click("ctl_goods_refresh");
        Assert.True(T.Get<bool>(form, "IsEnableFmSearch"));
        Assert.Equal(0, T.Get<int>(form, "currentRefreshIndex"));

        // Deleting removes the grid row, the product's history and its record in the store.
        click("ctl_del_goods");
        Assert.Equal(0, grid.Rows.Count);
        store.Initilize();
        Assert.Empty(store.QueryHistoryInformationOfTimeDomain("2001"));
        Assert.False(store.IsExistsGoods_id("2001"));
        store.Close();
        form.Hide();
    }
}
