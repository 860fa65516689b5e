/*
 * Tests for the workbook exports, run against ExportExcelHelper, which is looked up by name in the
 * same assembly as SqliteHelper. Export builds a helper from an integer type code read from one of
 * its static fields. It calls one export method through T.Call, expects exactly one .xls file in
 * the Excel导出 folder, and reads the first sheet back as text with NPOI's HSSF reader. Each test
 * checks the file-name prefix, which starts with the export's type number, and the header and data
 * rows. Several cases check that a value that is empty or zero is written as an empty cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

public class ExportTests
{
    static readonly Type Helper = typeof(SqliteHelper).Assembly.GetType("ExportExcelHelper");

    /// <summary>Runs one export and reads the new workbook back: its file name and its cells as text.</summary>
    static (string name, List<string[]> rows) Export(string codeField, string method, params object[] args)
    {
        string dir = Path.Combine(Application.StartupPath, "Excel导出");
        if (Directory.Exists(dir))
        {
            // Deleting the folder first leaves only this run's workbook, so Single below cannot
            // pick up an older file.
            Directory.Delete(dir, true);
        }
        // The helper's constructor takes the code stored in the named static field.
        object helper = Activator.CreateInstance(Helper, (int)Helper.GetField(codeField).GetValue(null));
        T.Call(helper, method, args);
        string file = Directory.GetFiles(dir, "*.xls").Single();
        using (FileStream stream = File.OpenRead(file))
        {
            ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
            // Reads every row from 0 to LastRowNum. GetRow returns null for a row that was never
            // written, so a gap would throw here.
            List<string[]> rows = Enumerable.Range(0, sheet.LastRowNum + 1)
                .Select(i => sheet.GetRow(i).Cells.Select(c => c.ToString()).ToArray()).ToList();
            return (Path.GetFileName(file), rows);
        }
    }

    static Eye_GoodsInfo Eye(string sales, int paidRank)
    {
        return new Eye_GoodsInfo("保温杯", "2008", "杯", "3", "100", "", sales, "39.00", "29.90", "9100")
        {
            DirectTrankRanking = paidRank, Bid = "2.10元", Quanlity = "8"
        };
    }

    [Fact]
    public void KeywordExportsSkipCellsThatDoNotParse()
    {
        // The second item has empty sales and a paid rank of 0.
        var (name, rows) = Export("TypeKeywordRanking", "ExportExcelForKeywordRanking", new List<Eye_GoodsInfo> { Eye("9100", 2), Eye("", 0) });
        Assert.StartsWith("2关键字排名_", name);
        Assert.Equal(new[] { "商品ID", "关键字", "商品名称", "单价", "团购价", "销量", "商品总数", "自然排名", "直通车排名", "出价" }, rows[0]);
        // The bid column stays empty even though Bid is set, and the product total comes from the
        // last constructor argument (9100).
        Assert.Equal(new[] { "2008", "保温杯", "杯", "39.00", "29.90", "9100", "9100", "3", "2", "" }, rows[1]);
        // Empty sales and a paid rank of 0 both come out as empty cells, while the other columns
        // are still written.
        Assert.Equal(new[] { "2008", "保温杯", "杯", "39.00", "29.90", "", "9100", "3", "", "" }, rows[2]);

        (name, rows) = Export("TypeEyeKeywordBid", "ExportExcelForEye", new List<Eye_GoodsInfo> { Eye("9100", 2) });
        Assert.StartsWith("9千里眼_关键词出价_", name);
        // The keyword-bid export adds the bid text and the quantity after the keyword-export
        // columns.
        Assert.Equal(new[] { "2008", "保温杯", "杯", "39.00", "29.90", "9100", "9100", "3", "2", "2.10元", "8" }, rows[1]);
    }

    [Fact]
    public void CategoryExportWritesEachLevelsRankBesideItsPaidRank()
    {
        // Level-one, level-two and level-three ranks are 7, 4 and 2. Paid ranks are set for levels
        // one and three only.
        GoodsNotFoundParma item = new GoodsNotFoundParma("2001", "T恤", "7", "4", "2", "", "", "5200", "39.00", "", "", "29.00") { opt_name = "T恤", lv1_directTrainRanking = 1, lv3_directTrainRanking = 3 };
        var (name, rows) = Export("TypeCategoryRanking", "ExportExcelForCategoryRanking", new List<GoodsNotFoundParma> { item });
        Assert.StartsWith("1类目排名_", name);
        Assert.Equal("三级分类排名", rows[0][10]);
        // Each level's rank is followed by its paid rank, and the unset level-two paid rank is
        // written as an empty cell.
        Assert.Equal(new[] { "2001", "T恤", "39.00", "29.00", "5200", "T恤", "7", "1", "4", "", "2", "3", "" }, rows[1]);
    }

    [Fact]
    public void GroupOrderExportIsSortedByRemainingTime()
    {
        // Current Unix time in seconds, matching how Expire_Time is stored.
        int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        MallGoodsInfo goods = new MallGoodsInfo { Goods_ID = "2001" };
        goods.GroupOrderList.Add(new WatchOthersMallGoodsInfo { Group_Order_ID = "g2", Nick_Name = "b", City_Name = "上海", Expire_Time = (now + 7200).ToString() });
        goods.GroupOrderList.Add(new WatchOthersMallGoodsInfo { Group_Order_ID = "g1", Nick_Name = "a", City_Name = "北京", Expire_Time = (now + 3600).ToString(), IsCheatOrder = true });
        // 97230 seconds is 27 h 0 min 30 s. The check in the test only compares "27:00:", so a
        // second passing during the run does not matter.
        goods.GroupOrderList.Add(new WatchOthersMallGoodsInfo { Group_Order_ID = "g3", Nick_Name = "c", City_Name = "广州", Expire_Time = (now + 97230).ToString() });
        Mall mall = new Mall { Mall_Name = "店", Mall_ID = "m1" };
        mall.GoodsList.Add(goods);
        // The same mall is passed twice, yet the sheet has a header and only three order rows.
        var (name, rows) = Export("TypeOpenGroup", "ExportExcelForGroupOrder", new List<Mall> { mall, mall });
        Assert.StartsWith("3开团信息_", name);
        Assert.Equal(4, rows.Count);
        // Rows are ordered by remaining time: a (3600 s), b (7200 s), c (97230 s).
        Assert.Equal(new[] { "a", "b", "c" }, rows.Skip(1).Select(r => r[3]));
        Assert.StartsWith("27:00:", rows[3][5]);
        // The order flagged as a cheat order is labelled in column 7, and its link in column 8
        // ends with its group order id.
        Assert.Equal("刷单订单", rows[1][7]);
        Assert.EndsWith("group_order_id=g1", rows[1][8]);
    }

    [Fact]
    public void TaggedExportsCarryTheirTagInTheFileName()
    {
        HotSearchWord term = new HotSearchWord { Rank = "1", Word = "保温杯", Popularity = "900", GoodsRichness = "12", PotentialIndex = "1.5", GoodsTotal = "", Competition = "" };
        var (name, rows) = Export("TypeHotGoods", "ExportExcelForHotSearch", new List<HotSearchWord> { term }, "杯/壶");
        // The tag "杯/壶" appears in the file name without its slash.
        Assert.StartsWith("4人气商品_杯壶_", name);
        Assert.Equal(new[] { "1", "保温杯", "900", "12", "1.5", "", "" }, rows[1]);

        DirectTrainDataView view = new DirectTrainDataView { Keyword = "保温杯", DirectTrainRanking = "0", Bid = "1.20" };
        (name, rows) = Export("TypeSearchPromotion", "ExportExcel", new List<DirectTrainDataView> { view }, "2008");
        Assert.StartsWith("6搜索推广_商品ID2008_", name);
        Assert.Equal("2008", rows[1][0]);
        // A paid rank of "0" is written as an empty cell in column 13, with the bid in column 14.
        Assert.Equal("", rows[1][13]);
        Assert.Equal("1.20", rows[1][14]);
    }

    [Fact]
    public void ExpressAndLongTailExportsWriteTheirRows()
    {
        ExpressData express = new ExpressData { OrderID = "o1", GoodsID = "2001", Express_Company = "圆通", ExpressID = "YT1", Express_Address = "上海", QueryFailure = "只有一条物流" };
        var (name, rows) = Export("TypeAbnormalLogistics", "ExportExcelForExpress", new List<ExpressData> { express });
        Assert.StartsWith("7防虚假发货_异常物流_", name);
        Assert.Equal(new[] { "o1", "2001", "圆通", "YT1", "上海", "只有一条物流" }, rows[1]);

        (name, rows) = Export("TypeLongTailWords", "ExportExcelForLongTailWords", new List<string> { "杯" }, new List<string> { "保温杯" }, new List<string> { "保温杯大容量" });
        Assert.StartsWith("5淘词大师_", name);
        Assert.Equal(new[] { "一级长尾词", "二级长尾词", "三级长尾词" }, rows[0]);
        Assert.Equal(new[] { "杯", "保温杯", "保温杯大容量" }, rows[1]);
    }
}
