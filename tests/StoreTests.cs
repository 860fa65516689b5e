/*
 * Tests SqliteHelper against a new store file in a fresh working folder: encryption on disk,
 * reopening, newest-first history for goods and keyword pairs, and deletes that take the history
 * with them. Each test opens the store with Initilize and ends with Close.
 */
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Initilize opens the store, so every test goes through this pair of calls.
    /// </summary>
    static SqliteHelper Open()
    {
        SqliteHelper store = new SqliteHelper();
        store.Initilize();
        return store;
    }

    [Fact]
    public void NewStoreIsEncryptedAndReopens()
    {
        string dir = T.NewStore();
        SqliteHelper store = Open();
        store.SaveGoodsData(new GoodsType("100", "110", "111", "T恤", "2001"));
        store.Close();
        // A plain SQLite file begins with the 16 bytes "SQLite format 3" plus a zero byte; a
        // different head shows the file is not stored as plain SQLite.
        byte[] head = File.ReadAllBytes(Path.Combine(dir, "pdd_db.file")).Take(16).ToArray();
        Assert.NotEqual("SQLite format 3\0", Encoding.ASCII.GetString(head));
        store = Open();
        // Reopening still finds the saved goods.
        Assert.True(store.IsExistsGoods_id("2001"));
        SQLiteCommand tables = T.Get<SQLiteConnection>(store, "mSqliteDbConnection").CreateCommand();
        tables.CommandText = "select count(*) from sqlite_master where type='table' and name='pdd_kaituan';";
        // count(*) comes back as a long, hence 1L; the pdd_kaituan table is created along with a
        // new store.
        Assert.Equal(1L, tables.ExecuteScalar());
        store.Close();
    }

    [Fact]
    public void GoodsAndRankingsAreFoundNewestFirstAndDeletedWithTheirHistory()
    {
        T.NewStore();
        SqliteHelper store = Open();
        store.SaveGoodsData(new GoodsType("100", "110", "111", "T恤", "2001"));
        store.SaveGoodsData(new GoodsType("300", "310", "311", "杯子", "2008"));
        // The third argument is the level 1 rank and the sixth the time, so the record at 100 is
        // older than the one at 200.
        store.SaveSinglePriceAndRanking(new GoodsNotFoundParma("2001", "a", "9", "5", "3", "100", "", "10", "3900", "", "", "2900"));
        store.SaveSinglePriceAndRanking(new GoodsNotFoundParma("2001", "a", "7", "4", "2", "200", "", "12", "3900", "", "", "2900"));
        // The newest record wins: 7, not 9.
        Assert.Equal("7", store.GetTheLastSingleRankingRecord("2001").lv1_ranking);
        // History comes back newest first.
        Assert.Equal(new[] { "200", "100" }, store.QueryHistoryInformationOfTimeDomain("2001").Select(o => o.time));
        Assert.Equal("T恤", store.GetGoodsProperties("2001").OptName);

        // Deleting a goods id removes its goods row and its ranking history, leaving only 2008.
        store.DeleteTheGoodsRecord("2001");
        Assert.False(store.IsExistsGoods_id("2001"));
        Assert.Null(store.GetTheLastSingleRankingRecord("2001"));
        Assert.Equal(new[] { "2008" }, store.GetGoodsProperties().Select(o => o.GoodsID));
        store.Close();
    }

    [Fact]
    public void KeywordPairsAndTheirRankingsAreFoundNewestFirstAndDeletedWithTheirHistory()
    {
        T.NewStore();
        SqliteHelper store = Open();
        GoodsKeywordData pair = new GoodsKeywordData("保温杯", "2008");
        store.SaveQ_GoodsData(pair);
        // Pairs are matched on keyword and goods id together, so the same goods id under 水杯 is not
        // found.
        Assert.True(store.IsExistsGoods_id(pair));
        Assert.False(store.IsExistsGoods_id(new GoodsKeywordData("水杯", "2008")));
        // The fourth argument is the rank and the fifth the time: rank 3 at 100, then rank 1 at
        // 200.
        store.SaveEye_GoodsInfo(new Eye_GoodsInfo("保温杯", "2008", "杯", "3", "100", "", "9100", "3900", "2990", ""));
        store.SaveEye_GoodsInfo(new Eye_GoodsInfo("保温杯", "2008", "杯", "1", "200", "", "9100", "3900", "2990", ""));
        // The last record is the newest one, rank 1.
        Assert.Equal("1", store.GetTheLastSingleHistoryInformationAsRankingInfo("保温杯", "2008").Ranking);
        Assert.Equal(new[] { "200", "100" }, store.QueryKeywordRankingByKeywordAndGoodsId("保温杯", "2008").Select(o => o.Time));

        // Removes the pair and its history together.
        store.DeleteKeywordRankingItem("保温杯", "2008");
        Assert.Empty(store.GetQ_GoodsData());
        Assert.Empty(store.QueryKeywordRankingByKeywordAndGoodsId("保温杯", "2008"));
        store.Close();
    }
}
