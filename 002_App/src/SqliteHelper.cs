/*
 * Keeps one SQLite connection that every public method shares. Initilize must run first: it
 * creates or opens the encrypted database file and makes any missing tables. Close ends the
 * connection. Each save creates a command and hands it to a private builder, which binds every
 * value as text through AddParameter and returns the matching SQL; the save then executes it.
 * Lookups count rows, read the newest row by highest id, or read up to 1001 rows newest first, and
 * rebuild GoodsType, GoodsNotFoundParma, GoodsKeywordData or Eye_GoodsInfo objects from the columns. Deletes
 * remove a goods row along with its ranking history, or a keyword pair along with its keyword
 * rankings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;// 
using System.IO; 
using System.Data.Common;

/// <summary>
/// Besides the connection, the only state is the create-table SQL set once in the constructor, so
/// one instance serves all callers of the same database file.
/// </summary>
public class SqliteHelper
{  
   //--------------------------19/03/09->新增字段-----------------------
   //完整表sql语句：create table if not exists pdd_ranking (id integer primary key,goods_id text,goods_name text,ranking1 text,ranking2 text,ranking3 text, time text,goods_thumb_url text, cnt text, normal_price text, market_price text, group_customer_num text, group_price text);
   //1.检测 pdd_db.file 是否存在，不存在，创建此文件->密码加密
   //pdd_ranking 如果不存在该表，创建此表， goods_id goods_name ranking time 
   
    private SQLiteConnection mSqliteDbConnection;
    /// <summary>
    /// Every statement uses "if not exists", so running it against a table that is already there
    /// does nothing instead of failing.
    /// </summary>
    string tableSql_rankingDB;
    string tableSql_goodsTypeDB;
    string tableSql_q_keyRankingDB;
    string tableSql_keyGoodsDB;
    string tableSql_kaituanDataDB;

    public SqliteHelper()
    {
        // The column order here fixes the positional values in InsertIntoRankingRecord: null for
        // id, then the twelve text columns. Inserting null into the integer primary key makes
        // SQLite assign a rowid above the current largest, so id grows with insertion order, and
        // the max(id) lookups rely on that to find the newest row.
        tableSql_rankingDB = "create table if not exists pdd_ranking \r\n                (id integer primary key, goods_id text, goods_name text,ranking1 text, ranking2 text,\r\n                   ranking3 text, time text, \r\n                   goods_thumb_url text, cnt text, \r\n                   normal_price text, market_price text, \r\n                   group_customer_num text, group_price text);";
        // InsertIntoGoods writes the values by position in this order, so a new or reordered
        // column here must be matched there.
        tableSql_goodsTypeDB = "create table if not exists pdd_goods\r\n                (id integer primary key,opt_id_1 text, opt_id_2 text,  opt_id_3 text,  opt_name text, goods_id text);";
        // InsertIntoKey_Ranking writes ten positional values in this order, starting with null for
        // id.
        tableSql_q_keyRankingDB = "create table if not exists pdd_key_ranking\r\n                (id integer primary key, q_key text, q_goods_id text, q_goods_name, q_ranking text, \r\n                    q_time text, q_thumb_url text, q_cnt text, q_normal_price text, q_group_price text);";
        tableSql_keyGoodsDB = "create table if not exists pdd_key_goods\r\n                (id integer primary key, q_key text, q_goods_id text);";
        tableSql_kaituanDataDB = "create table if not exists pdd_kaituan\r\n                (id integer primary key, goods_id text,  group_order_id text, city_name text, nick_name text, image_url text, \r\n                require_num text, expire_time text);";
    }

    /// <summary>
    /// 以文本形式绑定参数，空值按空字符串处理
    /// </summary>
    static void AddParameter(SQLiteCommand command, string name, object value)
    {
        // ToString stores numbers and other objects as text, so equality lookups match only when
        // callers pass values formatted the same way. Null becomes an empty string rather than SQL
        // NULL, so a row saved from a null value still matches a later lookup made with null or
        // "".
        command.Parameters.AddWithValue(name, value == null ? "" : value.ToString());
    }
    #region insert sql
    /// <summary>
    /// Adds the parameters to the caller's command and returns only the SQL text. The caller must
    /// assign that text to the same command before executing, or the bound values have nothing to
    /// fill.
    /// </summary>
    string InsertIntoGoods(SQLiteCommand command, GoodsType goods)
    {
        AddParameter(command, "@opt_id_1", goods.OptID);
        AddParameter(command, "@opt_id_2", goods.Lv2_OptID);
        AddParameter(command, "@opt_id_3", goods.Lv3_OptID);
        AddParameter(command, "@opt_name", goods.OptName);
        AddParameter(command, "@goods_id", goods.GoodsID);
        // The leading null lets SQLite pick the id; the five parameters follow the pdd_goods
        // column order.
        string insertIntoSql = "insert into pdd_goods values(null, @opt_id_1, @opt_id_2, @opt_id_3, @opt_name, @goods_id);";
        return insertIntoSql;
    }
     string InsertIntoQ_Goods(SQLiteCommand command, GoodsKeywordData q_goods)
    {
        // Keyword text and goods id form the pair that IsExistsGoods_id(GoodsKeywordData) and
        // DeleteQ_GoodsInfo later match on.
        AddParameter(command, "@q_key", q_goods.keywordText);
        AddParameter(command, "@q_goods_id", q_goods.goods_id);
        string insertIntoSql = "insert into pdd_key_goods values(null, @q_key, @q_goods_id);";
        return insertIntoSql;
    }
     string QueryKeywordGoods()
     {
         // Returns only the SQL text; GetKeywordGoodsTotal runs it as a scalar count.
         return "select count(*) from pdd_key_goods;";
     }

   /// <summary>
    /// 插入一条排名信息到数据库里
   /// </summary>
   /// <param name="command"></param>
   /// <param name="histroyRankingRecord"></param>
   /// <returns></returns>
   string InsertIntoRankingRecord(SQLiteCommand command, GoodsNotFoundParma histroyRankingRecord)
    {
        var v= histroyRankingRecord; 
        // Each field goes into the column of its name; customer_num into group_customer_num.
        AddParameter(command, "@goods_id", v.goods_id);
        AddParameter(command, "@goods_name", v.goods_name);
        AddParameter(command, "@ranking1", v.lv1_ranking);
        AddParameter(command, "@ranking2", v.lv2_ranking);
        AddParameter(command, "@ranking3", v.lv3_ranking);
        AddParameter(command, "@time", v.time);
        AddParameter(command, "@goods_thumb_url", v.thumb_url);
        AddParameter(command, "@cnt", v.cnt);
        AddParameter(command, "@normal_price", v.normal_price);
        AddParameter(command, "@market_price", v.market_price);
        AddParameter(command, "@group_customer_num", v.customer_num);
        AddParameter(command, "@group_price", v.group_price);
      // Thirteen values in pdd_ranking column order, with null first so the id is assigned by
      // SQLite.
      string insertIntoSql= "insert into pdd_ranking values(null,@goods_id,@goods_name,@ranking1,@ranking2,@ranking3,@time"
            + ",@goods_thumb_url,@cnt,@normal_price,@market_price,@group_customer_num,@group_price);";
        return insertIntoSql;
   }
   #endregion
   #region sqlite helper
   /// <summary>
   /// 初始化数据库：不存在时创建并加密，并创建数据表
   /// </summary>
    public void Initilize()
    {
        // Set true here and never changed, so a new file always gets the password and the
        // connection below always opens with it.
        bool isSystemFirstRun =true;
        // The same password encrypts a new file and opens an existing one, so it must be the value
        // the file was encrypted with.
        string sqlInstPassword ="YOUR_DB_PASSWORD";
        string dbFileName = "pdd_db.file";
        // Resolved against the process's current directory, so starting the program from a
        // different working directory opens or creates a different database file.
        String dataSource = Path.Combine(Environment.CurrentDirectory, dbFileName);
        //确认db是否存在
        if (!File.Exists(dataSource))
        {
            // A new file starts empty and unencrypted. It is opened without a password, and
            // ChangePassword then encrypts it before any table exists.
            SQLiteConnection.CreateFile(dbFileName);
            mSqliteDbConnection = new SQLiteConnection("Data Source=" + dataSource);
            mSqliteDbConnection.Open();
            if (isSystemFirstRun)
            {
                mSqliteDbConnection.ChangePassword(sqlInstPassword);
            }
            mSqliteDbConnection.Close();
        }
        // Whether or not the file was just created, a new connection object replaces the one
        // above, which is closed, and all later methods use it.
        if (isSystemFirstRun)
        {
            mSqliteDbConnection = new SQLiteConnection("Data Source=" + dataSource + ";password=" + sqlInstPassword);
        }
        else
        {
            mSqliteDbConnection = new SQLiteConnection("Data Source=" + dataSource);
        }
        mSqliteDbConnection.Open();
        //创建数据表
        var sqlitecommand = mSqliteDbConnection.CreateCommand();
        // Each table is looked up by name in sqlite_master, and its create statement runs only
        // when the count comes back 0.
        sqlitecommand.CommandText = @"select count(*) from sqlite_master where type='table' and name='pdd_ranking';";
        if (Convert.ToInt32(sqlitecommand.ExecuteScalar()) == 0)
        {
            var cmd = new SQLiteCommand(this.tableSql_rankingDB, mSqliteDbConnection);
            cmd.ExecuteNonQuery();
        }

        var sqlitecommand2 = mSqliteDbConnection.CreateCommand();
        sqlitecommand2.CommandText = @"select count(*) from sqlite_master where type='table' and name='pdd_goods';";
        if (Convert.ToInt32(sqlitecommand2.ExecuteScalar()) == 0)
        {
            var cmd2 = new SQLiteCommand(this.tableSql_goodsTypeDB, mSqliteDbConnection);
            cmd2.ExecuteNonQuery();
        }
        //--------------------增加关键词信息------------------20/7/20
        var sqlitecommand3 = mSqliteDbConnection.CreateCommand();
        sqlitecommand3.CommandText = @"select count(*) from sqlite_master where type='table' and name='pdd_q_goods';";
        if (Convert.ToInt32(sqlitecommand3.ExecuteScalar()) == 0)
        {
            new SQLiteCommand(this.tableSql_keyGoodsDB, mSqliteDbConnection).ExecuteNonQuery();
        }
        var sqlitecommand4 = mSqliteDbConnection.CreateCommand();
        sqlitecommand4.CommandText = @"select count(*) from sqlite_master where type='table' and name='pdd_q_ranking';";
        if (Convert.ToInt32(sqlitecommand4.ExecuteScalar()) == 0)
        {
            new SQLiteCommand(this.tableSql_q_keyRankingDB, mSqliteDbConnection).ExecuteNonQuery();
        }
        //-------------------------19.9.16增加开团数据表-------------------------------
        var sq5 = mSqliteDbConnection.CreateCommand();
        // Any error from the delete or the VACUUM is swallowed by the empty catch, so Initilize
        // still returns normally.
        sq5.CommandText = @"select count(*) from sqlite_master where type='table' and name='pdd_kaituan';";
        if (Convert.ToInt32(sq5.ExecuteScalar()) == 0)
        {
            new SQLiteCommand(this.tableSql_kaituanDataDB, mSqliteDbConnection).ExecuteNonQuery();
            try
            {
                var sql_cmd = mSqliteDbConnection.CreateCommand();
                sql_cmd.CommandText = @"delete from pdd_kaituan;";
                sql_cmd.ExecuteNonQuery();
                VacuumSqliteFile();


            }
            catch
            {

            }
        }
    }
     /// <summary>
     /// Does nothing if Initilize never ran. After closing, every other method needs the connection
     /// opened again by Initilize before use.
     /// </summary>
     public void Close()
    {
        if (mSqliteDbConnection != null)
            mSqliteDbConnection.Close();
    }
    /// <summary>
    /// VACUUM rebuilds the file and drops the free pages left behind by deletes. SQLite refuses it
    /// while a transaction is open on the connection, so it must not run inside SaveHRRListData's
    /// batch.
    /// </summary>
    public void VacuumSqliteFile()
    {
        SQLiteCommand command = new SQLiteCommand
        {
            Connection = this.mSqliteDbConnection,
            CommandText = "VACUUM"
        };
        command.ExecuteNonQuery();//压缩数据库文件
    }
     /// <summary>
     /// Appends a row on every call without any duplicate check; IsExistsRecord can test for an
     /// identical snapshot beforehand.
     /// </summary>
     public void SaveSinglePriceAndRanking(GoodsNotFoundParma histroyRankingRecord)
    {
        SQLiteCommand command = new SQLiteCommand(mSqliteDbConnection);
        command.CommandText = InsertIntoRankingRecord(command, histroyRankingRecord);
        command.ExecuteNonQuery();
    }
    #endregion
    #region 从数据库->字段储存
    /// <summary>
    /// 保存一条关键词排名信息到数据库
    /// </summary>
    /// <param name="goodsInfo">关键词排名信息</param>
    public void SaveEye_GoodsInfo(Eye_GoodsInfo goodsInfo)
    {

        SQLiteCommand command = new SQLiteCommand(this.mSqliteDbConnection);

        // InsertIntoKey_Ranking binds nine values on this command, so one command serves one
        // insert.
        command.CommandText = InsertIntoKey_Ranking(command, goodsInfo);
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// 开启事务 保存多条排名信息到电脑
    /// </summary>
    /// <param name="HRRlist">历史排名列表</param>
    public void SaveHRRListData(List<GoodsNotFoundParma> HRRlist)
    {
        // One transaction around every insert makes the batch a single write. If any insert
        // throws, Commit is skipped and disposing the transaction rolls back every row of the
        // batch. An empty list commits nothing.
        using (var transaction = this.mSqliteDbConnection.BeginTransaction())
        {
            for (int i = 0; i < HRRlist.Count; i++)
            {
                var v = HRRlist[i];
                // A fresh command per row is needed because the builder adds parameters rather
                // than replacing them. Each command must be tied to the transaction to take part
                // in it.
                SQLiteCommand command = new SQLiteCommand(this.mSqliteDbConnection);
                command.Transaction = transaction;
                command.CommandText = InsertIntoRankingRecord(command, v);
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }
    }

    /// <summary>
    /// Inserts without checking for an existing row; IsExistsGoods_id(string) lets callers avoid a
    /// second pdd_goods row for the same goods id.
    /// </summary>
    public void SaveGoodsData(GoodsType goods)
    {
        SQLiteCommand command = new SQLiteCommand(mSqliteDbConnection);
        command.CommandText = InsertIntoGoods(command, goods);
        command.ExecuteNonQuery();
    }
    /// <summary>
    /// Inserts without checking; IsExistsGoods_id(GoodsKeywordData) reports whether this keyword
    /// and goods pair is already stored.
    /// </summary>
    public void SaveQ_GoodsData(GoodsKeywordData q_goods)
    {
        SQLiteCommand command = new SQLiteCommand(mSqliteDbConnection);
        command.CommandText = InsertIntoQ_Goods(command, q_goods);
        command.ExecuteNonQuery();

    }
    /// <summary>
    /// The argument is compared with the goods_id column, despite its parameter name. It returns
    /// true when at least one pdd_goods row has that id.
    /// </summary>
    public bool IsExistsGoods_id(string keyword)
    {
     
        string sqlCount = "select count(*) from pdd_goods where goods_id=@goods_id;";
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = sqlCount;
        AddParameter(command, "@goods_id", keyword);
        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Matches only when the goods id and the keyword text are both equal. The same goods under a
    /// different keyword counts as absent.
    /// </summary>
    public bool IsExistsGoods_id(GoodsKeywordData keywordData)
    {
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = "select count(*) from pdd_key_goods where q_goods_id=@q_goods_id and q_key=@q_key;";
        AddParameter(command, "@q_goods_id", keywordData.goods_id);
        AddParameter(command, "@q_key", keywordData.keywordText);
        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Runs the same count as GetGoodsCount, the number of rows in pdd_goods; an empty table gives
    /// 0.
    /// </summary>
    public int GetGoodsTotal()
    {
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = "select count(*) from pdd_goods;";
        return Convert.ToInt32(command.ExecuteScalar());
    }
    /// <summary>
    /// The SQL comes from QueryGoodsCountSql, which counts every pdd_goods row.
    /// </summary>
    public int GetGoodsCount()
    {
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = QueryGoodsCountSql();
        return Convert.ToInt32(command.ExecuteScalar());
    }
     /// <summary>
     /// Counts every row in pdd_key_goods, each being one keyword and goods pair saved by
     /// SaveQ_GoodsData.
     /// </summary>
     public int GetKeywordGoodsTotal()
    {
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = QueryKeywordGoods();
        return Convert.ToInt32(command.ExecuteScalar());

    }
    /// <summary>
    /// Reads every pdd_goods row in the order SQLite returns them. An empty table gives an empty
    /// list, never null.
    /// </summary>
    public List<GoodsType> GetGoodsProperties()
    {
        List<GoodsType> goodsTypes = new List<GoodsType>();
        var cmd = this.mSqliteDbConnection.CreateCommand();
        cmd.CommandText = QueryGoodsSql();
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                // A NULL column reads back as an empty string, because DBNull's ToString yields
                // "".
                string opt_lv1 = reader["opt_id_1"].ToString();
                string opt_lv2 = reader["opt_id_2"].ToString();
                string opt_lv3 = reader["opt_id_3"].ToString();
                string optName = reader["opt_name"].ToString();
                string goods_id = reader["goods_id"].ToString();
                GoodsType goods = new GoodsType(opt_lv1, opt_lv2, opt_lv3, optName, goods_id);
                goodsTypes.Add(goods);
            }
            return goodsTypes;
        }
    }
    /// <summary>
    /// Rebuilds one GoodsKeywordData per pdd_key_goods row. Duplicate pairs come back as separate
    /// entries, and an empty table gives an empty list.
    /// </summary>
    public List<GoodsKeywordData> GetQ_GoodsData()
    {
        List<GoodsKeywordData> goodsTypes = new List<GoodsKeywordData>();
        var cmd = this.mSqliteDbConnection.CreateCommand();
        cmd.CommandText = QueryKeywordGoodsSql();
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string keyword = reader["q_key"].ToString();
                string goods_id = reader["q_goods_id"].ToString();
                GoodsKeywordData goods = new GoodsKeywordData(keyword, goods_id);
                goodsTypes.Add(goods);
            }
            return goodsTypes;
        }
    }
    /// <summary>
    /// Returns null when no pdd_goods row has the id. When several rows share it, each pass of the
    /// loop overwrites the result, so the last row read wins.
    /// </summary>
    public GoodsType GetGoodsProperties(string goods_id)
    {
        GoodsType goods = null;
        var cmd = this.mSqliteDbConnection.CreateCommand();
        cmd.CommandText = "select * from pdd_goods where goods_id = @goods_id;";
        AddParameter(cmd, "@goods_id", goods_id);
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string opt_lv1 = reader["opt_id_1"].ToString();
                string opt_lv2 = reader["opt_id_2"].ToString();
                string opt_lv3 = reader["opt_id_3"].ToString();
                string optName = reader["opt_name"].ToString();
                // The goods id passed in is reused rather than read back, because the query
                // already filtered on it.
                goods = new GoodsType(opt_lv1, opt_lv2, opt_lv3, optName, goods_id);
            }
        }
        return goods;
    }

     /// <summary>
    /// 获取排名信息->获取一条信息，实例化类
    /// </summary>
    /// <param name="goods_id"></param>
    /// <returns></returns>
    public GoodsNotFoundParma GetTheLastSingleRankingRecord(string goods_id)
    {
        // At most one row comes back, the one with the highest id for this goods, which is the
        // most recently inserted. The method returns null when the goods has no ranking history.
        GoodsNotFoundParma goodsSingle = null;
        var cmd = this.mSqliteDbConnection.CreateCommand();
        cmd.CommandText = QueryTheLastSingleHistoryInformationSql(cmd, goods_id);
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string goodsname = reader["goods_name"].ToString();
                string ranking1 = reader["ranking1"].ToString();
                string ranking2 = reader["ranking2"].ToString();
                string ranking3 = reader["ranking3"].ToString();
                string goodsThumbUrl = reader["goods_thumb_url"].ToString();
                string time = reader["time"].ToString();
                string cnt = reader["cnt"].ToString(); //拼团人数
                string normal_price = reader["normal_price"].ToString();
                string group_price = reader["group_price"].ToString();
                // Empty strings fill the market price and group customer number slots; the stored
                // values of those columns are not read.
                goodsSingle = new GoodsNotFoundParma(goods_id, goodsname, ranking1, ranking2, ranking3, time,
                    goodsThumbUrl, cnt, normal_price, "", "",group_price);
            }
        }
        return goodsSingle;
    }
    /// <summary>
    /// -------------------------查询关键词排名数据>=20.7.18
    /// </summary>
    /// <param name="keyword"></param>
    /// <param name="goods_id"></param>
    /// <returns></returns>
    public Eye_GoodsInfo GetTheLastSingleHistoryInformationAsRankingInfo(string keyword,string goods_id)
    {
        // Returns the newest pdd_key_ranking row for this keyword and goods pair, or null when the
        // pair has none.
        Eye_GoodsInfo goodsSingle = null;
        var cmd = this.mSqliteDbConnection.CreateCommand();
        cmd.CommandText = QueryKeyRankingSql(cmd, keyword,goods_id);
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string goodsname = reader["q_goods_name"].ToString();
                string ranking = reader["q_ranking"].ToString();
                string goodsThumbUrl = reader["q_thumb_url"].ToString();
                string time = reader["q_time"].ToString();
                string cnt = reader["q_cnt"].ToString(); //拼团人数
                string normal_price = reader["q_normal_price"].ToString();
                string group_price = reader["q_group_price"].ToString();
                // The last argument is always passed empty here, as no stored column is read for
                // it.
                goodsSingle = new Eye_GoodsInfo(keyword,goods_id, goodsname, ranking, time,
                    goodsThumbUrl, cnt, normal_price,group_price, "");
            }
        }
        return goodsSingle;
    }

    /// <summary>
    ///----------------------- 查询关键词排名数据--批量->2007.18
    /// </summary>
    /// <param name="keyword"></param>
    /// <param name="goods_id"></param>
    /// <returns></returns>
    public List<Eye_GoodsInfo> QueryKeywordRankingByKeywordAndGoodsId(string keyword,string goods_id)
    {
        List<Eye_GoodsInfo> goodsSingle_s = new List<Eye_GoodsInfo>();
        var cmd = this.mSqliteDbConnection.CreateCommand();
        // Ordering by id descending puts the latest save at index 0, and limit 1001 keeps only the
        // newest 1001 rows. For example, 1500 saved rows return the newest 1001 and omit the
        // oldest 499.
        cmd.CommandText ="select q_time,q_cnt,q_ranking,q_normal_price,q_group_price from pdd_key_ranking where q_goods_id= @q_goods_id and q_key=@q_key order by id desc limit 1001;";
        AddParameter(cmd, "@q_goods_id", goods_id);
        AddParameter(cmd, "@q_key", keyword);
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string ranking = reader["q_ranking"].ToString();
               string normal_price = reader["q_normal_price"].ToString();
                string group_price = reader["q_group_price"].ToString();
                string time = reader["q_time"].ToString();
                string cnt = reader["q_cnt"].ToString(); //拼团人数
                // Name and thumbnail are left empty because the query selects only time, count,
                // ranking and the two prices.
                Eye_GoodsInfo goodsSingle = new Eye_GoodsInfo(keyword,goods_id,"", ranking, time,
                    "", cnt, normal_price, group_price, "");
                goodsSingle_s.Add(goodsSingle);
            }
        }
        return goodsSingle_s;
    }

    //--------------------查询历史排名数据With计算昨天 and 获取最大的一条数据->20/7/18
    public List<GoodsNotFoundParma> QueryHistoryInformationOfTimeDomain(string goods_id)
    {
        List<GoodsNotFoundParma> goodsSingle_s = new List<GoodsNotFoundParma>();
        var cmd = this.mSqliteDbConnection.CreateCommand();
        // QueryHistoryInformationSql returns at most the newest 1001 rows for the goods, newest
        // first.
        cmd.CommandText = QueryHistoryInformationSql(cmd, goods_id);
        using (var reader = cmd.ExecuteReader())
        {
            while (reader.Read())
            {
                string ranking1 = reader["ranking1"].ToString();
                string ranking2 = reader["ranking2"].ToString();
                string ranking3 = reader["ranking3"].ToString();
                ///20/10/24->增加拼团价格
                string normal_price = reader["normal_price"].ToString();
                string group_price = reader["group_price"].ToString();
                string time = reader["time"].ToString();
                string cnt = reader["cnt"].ToString(); //拼团人数
                string goodsThumbUrl = reader["goods_thumb_url"].ToString();
                // The goods name, market price and group customer number are passed empty, as the
                // query does not select those columns.
                GoodsNotFoundParma goodsSingle = new GoodsNotFoundParma(goods_id, "", ranking1, ranking2, ranking3, time,
                    goodsThumbUrl, cnt, normal_price,"","",group_price);
                goodsSingle_s.Add(goodsSingle);
            }
        }
        return goodsSingle_s;
    }
    #endregion
    #region
    /// <summary>
    /// -------------------------------------删除此id的所有记录
    /// </summary>
    /// <param name="goods_id"></param>
    public void DeleteTheGoodsRecord(string goods_id)
    {
        // One command runs both deletes. Parameters.Clear between them removes the first @goods_id
        // binding so the second builder's binding is the only one.
        var command = mSqliteDbConnection.CreateCommand();
        command.CommandText = DeleteTheGoodsSqlCmd(command, goods_id);
        command.ExecuteNonQuery();
        command.Parameters.Clear();
        command.CommandText = DeleteRankingRecordSqlCmd(command, goods_id);
        command.ExecuteNonQuery();
    }
    //-------------------关键词排名功能>=20.7.18-------------------
    public void DeleteKeywordRankingItem(string keyword,string goods_id)
    {
        // The keyword pair is removed from pdd_key_goods first, then all of its rows in
        // pdd_key_ranking, with the parameters cleared in between for the second statement's
        // bindings.
        var command = mSqliteDbConnection.CreateCommand();
        command.CommandText = DeleteQ_GoodsInfo(command, keyword,goods_id);
        command.ExecuteNonQuery();
        command.Parameters.Clear();
        command.CommandText = DeleteQ_RankingInfo(command, keyword,goods_id);
        command.ExecuteNonQuery();
        
    }
    /// <summary>
      /// 某记录是否有
      /// </summary>
      /// <param name="goodsId"></param>
      /// <param name="ranking1"></param>
      /// <param name="ranking2"></param>
      /// <param name="ranking3"></param>
      /// <param name="cnt"></param>
      /// <returns></returns>
    public bool IsExistsRecord(string goodsId, string ranking1, string ranking2, string ranking3,string cnt)
    {
        // A row counts only when all five text values match exactly, so "10" and "010" differ.
        // Time and prices are not compared, so a snapshot taken later with the same rankings and
        // count still reports true.
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = RecordIsExistsOrNotSql(command, goodsId, ranking1, ranking2, ranking3, cnt);
        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
            return true;
        return false;
    }
    /// <summary>
    /// --------------------------是否一样一摸一样 20.7.19->新增-------------
    /// </summary>
    /// <param name="goodsInfo"></param>
    /// <returns></returns>
    public bool IsExistsGoodsInfo(Eye_GoodsInfo goodsInfo)
    {
        SQLiteCommand command = mSqliteDbConnection.CreateCommand();
        command.CommandText = GetQueryKeyRankingSQL(command, goodsInfo);
        if (Convert.ToInt32(command.ExecuteScalar()) > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Binds the same properties that InsertIntoKey_Ranking writes to these columns
    /// (Ranking to q_ranking, Sales to q_cnt), so a saved Eye_GoodsInfo is found again.
    /// Time, name and prices are not compared.
    /// </summary>
    string GetQueryKeyRankingSQL(SQLiteCommand command, Eye_GoodsInfo goodsInfo)
    {
        AddParameter(command, "@q_goods_id", goodsInfo.GoodsID);
        AddParameter(command, "@q_ranking", goodsInfo.Ranking);
        AddParameter(command, "@q_key", goodsInfo.Keyword);
        AddParameter(command, "@q_cnt", goodsInfo.Sales);
       return "select count(*) from pdd_key_ranking where q_goods_id=@q_goods_id" +
            " and q_ranking=@q_ranking and q_key=@q_key and  q_cnt=@q_cnt;";
    }
    #endregion
    #region sql语句
    string RecordIsExistsOrNotSql(SQLiteCommand command, string goodsId,string ranking1,string ranking2,string ranking3,string cnt)
    {
        AddParameter(command, "@goods_id", goodsId);
        AddParameter(command, "@ranking1", ranking1);
        AddParameter(command, "@ranking2", ranking2);
        AddParameter(command, "@ranking3", ranking3);
        AddParameter(command, "@cnt", cnt);
        // The goods id, the three ranking columns and cnt must all be equal for a row to count.
        string sqlCount = "select count(*) from pdd_ranking where goods_id=@goods_id and ranking1=@ranking1"
            + " and ranking2=@ranking2 and ranking3=@ranking3 and  cnt=@cnt;";
        return sqlCount;
    }
    string QueryGoodsSql()
    {
        string goodsString = "select * from pdd_goods;";
        return goodsString;
    }
    string QueryKeywordGoodsSql()
    {
        string k_goodsString = "select * from pdd_key_goods;";
        return k_goodsString;
    }
    string QueryGoodsCountSql()
    {
        return "select count(*) from pdd_goods;";
    }
     string QueryTheLastSingleHistoryInformationSql(SQLiteCommand command, string goods_id)
    {
        AddParameter(command, "@goods_id", goods_id);
     // The subquery finds the largest id for the goods and the outer select returns that single
     // row. With no history, max(id) is NULL and no row matches.
     return   "select * from pdd_ranking where id=(select max(id) from pdd_ranking where goods_id=@goods_id);";
    }
     string QueryKeyRankingSql(SQLiteCommand command, string keyword,string goods_id)
    {
        AddParameter(command, "@q_goods_id", goods_id);
        AddParameter(command, "@q_key", keyword);
     // The same newest-row lookup as for pdd_ranking, narrowed to rows matching both the goods id
     // and the keyword.
     return   "select * from pdd_key_ranking where id=(select max(id) from pdd_key_ranking where q_goods_id=@q_goods_id and q_key=@q_key);";
    }
    /// <summary>
    /// 查询所有的此goods_id的历史排名数据
    /// </summary>
    /// <param name="command"></param>
    /// <param name="goods_id"></param>
    /// <returns></returns>
    string QueryHistoryInformationSql(SQLiteCommand command, string goods_id)
    {
        AddParameter(command, "@goods_id", goods_id);
       // The newest 1001 rows for this goods, without goods_name, market_price or
       // group_customer_num.
       return "select time,cnt,ranking1,ranking2,ranking3,goods_thumb_url,normal_price,group_price from pdd_ranking where goods_id= @goods_id order by id desc limit 1001;";
    }
  
     string DeleteTheGoodsSqlCmd(SQLiteCommand command, string goods_id)
    {
        AddParameter(command, "@goods_id", goods_id);
        // Removes every pdd_goods row with this id, duplicates included.
        string deleteGoodsCmd = "delete from pdd_goods where goods_id=@goods_id;";
        return deleteGoodsCmd;
    }
     string DeleteQ_GoodsInfo(SQLiteCommand command, string keyword,string goods_id)
    {
        AddParameter(command, "@q_key", keyword);
        AddParameter(command, "@q_goods_id", goods_id);
        // Both the keyword and the goods id must match, so the same goods under other keywords
        // stays.
        string deleteGoodsCmd = "delete from pdd_key_goods where q_key=@q_key and q_goods_id=@q_goods_id;";
        return deleteGoodsCmd;
    }
     string DeleteRankingRecordSqlCmd(SQLiteCommand command, string goods_id)
     {
         AddParameter(command, "@goods_id", goods_id);
         // Deletes the goods's whole ranking history, not only the newest row.
         string deleteRankingRecordCmd = "delete from pdd_ranking where goods_id=@goods_id;";
         return deleteRankingRecordCmd;
     }
     string DeleteQ_RankingInfo(SQLiteCommand command, string keyword,string goods_id)
    {
        AddParameter(command, "@q_key", keyword);
        AddParameter(command, "@q_goods_id", goods_id);
     // Clears every keyword ranking row for this pair, so later lookups for it return null or an
     // empty list.
     string deleteRankingRecordCmd = "delete from pdd_key_ranking where q_key=@q_key and q_goods_id=@q_goods_id;";
         return deleteRankingRecordCmd;
     }
     string InsertIntoKey_Ranking(SQLiteCommand command, Eye_GoodsInfo goodsInfo)
    {
        AddParameter(command, "@q_key", goodsInfo.Keyword);
        AddParameter(command, "@q_goods_id", goodsInfo.GoodsID);
        AddParameter(command, "@q_goods_name", goodsInfo.GoodsName);
        AddParameter(command, "@q_ranking", goodsInfo.Ranking);
        // Time is stored in q_time and Price in q_group_price. The lookups read
        // them back by those column names into the time and group price arguments of
        // Eye_GoodsInfo.
        AddParameter(command, "@q_time", goodsInfo.Time);
        AddParameter(command, "@q_thumb_url", goodsInfo.ThumbUrl);
        AddParameter(command, "@q_cnt", goodsInfo.Sales);
        AddParameter(command, "@q_normal_price", goodsInfo.NormalPrice);
        AddParameter(command, "@q_group_price", goodsInfo.Price);
        return "insert into pdd_key_ranking values(null,@q_key,@q_goods_id,@q_goods_name"
            +",@q_ranking,@q_time,@q_thumb_url"
            + ",@q_cnt,@q_normal_price,@q_group_price"
            +");";
    }
    #endregion
}
