/*
 * Loads tracked products from the local SQLite store into two grids, one for category-listing
 * ranks and one for keyword-search ranks, and refreshes those rows from marketplace listing pages
 * fetched on worker threads. Category ranking runs as a chain: Search_FreshSaleAndRankingData seeds a
 * placeholder record for each product ID, QueryLevel1Ranking and QueryLevel2Ranking page through
 * the first- and second-level category listings to fill in positions and paid-placement positions,
 * and Search_QueryGroupGoodsRankingList_ProThread receives the result. Both grids share dicThumbImages, a thumbnail cache keyed by
 * URL, with emptyThumbImage as the fallback picture. Rank cells keep their text so that the next refresh
 * can parse the old number and add an up or down arrow. Worker threads reach the status labels
 * only through the BeginInvoke wrappers, and gIsContinueSearchRanking is polled between requests so a run can stop
 * early.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using CCWin;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using Plugin.Common;
using Plugin.PDD;

public partial class Form1 : Form
{
    /// <summary>
    /// Fills skinDataGridView1 with one row per goods type from GetGoodsProperties, joined with its latest
    /// stored ranking from GetTheLastSingleRankingRecord, which is looked up by the product ID in GoodsID. Action
    /// columns get fixed link texts from PluginConst. Rows with no stored ranking show
    /// gStrNoSearch, blank figures and the fallback image.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeQueryKeywordRankingGrid()
    {
        SqliteHelper sqliteHelper = new SqliteHelper();
        sqliteHelper.Initilize();
        List<GoodsType> list = sqliteHelper.GetGoodsProperties();
        int i = list.Count;
        // When SoftLicenseCfg.CanUse is false, only the first gExpirenceVersionLimitCount entries
        // get rows. With a limit of 5 and 8 stored items, only items 0 to 4 are shown; a licensed
        // build shows all of them.
        bool flag = !SoftLicenseCfg.CanUse && i > this.gExpirenceVersionLimitCount;
        if (flag)
        {
            i = this.gExpirenceVersionLimitCount;
        }
        for (int j = 0; j < i; j++)
        {
            GoodsType item = list[j];
            GoodsNotFoundParma rankInfo = sqliteHelper.GetTheLastSingleRankingRecord(item.GoodsID);
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            dataGridViewRow.CreateCells(this.skinDataGridView1);
            this.skinDataGridView1.Rows.Add(dataGridViewRow);
            // Re-reads the added row through the Rows indexer so that the cell writes below go to
            // the row object the grid itself holds.
            dataGridViewRow = this.skinDataGridView1.Rows[this.skinDataGridView1.Rows.Count - 1];
            dataGridViewRow.Cells["ctl_opt_name"].Value = item.OptName;
            dataGridViewRow.Cells["ctl_goods_id"].Value = item.GoodsID;
            dataGridViewRow.Cells["ctl_del_goods"].Value = PluginConst.gDeleteMall;
            dataGridViewRow.Cells["ctl_history"].Value = PluginConst.gTrendOfRank;
            dataGridViewRow.Cells["ctl_goods_web"].Value = PluginConst.gBrowserView;
            dataGridViewRow.Cells["ctl_goods_refresh"].Value = PluginConst.gRefreshRankingText;
            if (rankInfo != null)
            {
                dataGridViewRow.Cells["ctl_goods_name"].Value = rankInfo.goods_name;
                // dicThumbImages holds one image per thumbnail URL for both grids and every refresh,
                // so each URL is downloaded at most once per form instance.
                if (this.dicThumbImages.ContainsKey(rankInfo.thumb_url))
                {
                    dataGridViewRow.Cells["ctl_goods_thumb_url"].Value = this.dicThumbImages[rankInfo.thumb_url];
                }
                else
                {
                    Image value = this.emptyThumbImage;
                    // An empty URL or a failed download falls back to emptyThumbImage. That fallback is
                    // cached under the URL as well, so a failing address is not tried again later.
                    if (rankInfo.thumb_url != null && !rankInfo.thumb_url.Equals(""))
                    {
                        value = this.GetImageFromUrl(rankInfo.thumb_url);
                        if (value == null)
                        {
                            value = this.emptyThumbImage;
                        }
                    }
                    this.dicThumbImages.Add(rankInfo.thumb_url, value);
                    dataGridViewRow.Cells["ctl_goods_thumb_url"].Value = value;
                }
                dataGridViewRow.Cells["ctl_time"].Value = AppCommonUtils.GetDateTimeByInt(rankInfo.time);
                dataGridViewRow.Cells["ctl_normal_price"].Value = AppCommonUtils.FormatMoney(rankInfo.normal_price);
                dataGridViewRow.Cells["ctl_group_price"].Value = AppCommonUtils.FormatMoney(rankInfo.group_price);
                dataGridViewRow.Cells["ctl_cnt"].Value = AppCommonUtils.FormatStrToInt(rankInfo.cnt);
                // Initial rank cells hold the stored text as is, with no trend arrow or
                // paid-placement suffix; UpdateGoodsTypeGrid later parses this text as the old
                // rank.
                dataGridViewRow.Cells["ctl_ranking1"].Value = rankInfo.lv1_ranking;
                dataGridViewRow.Cells["ctl_ranking2"].Value = rankInfo.lv2_ranking;
                dataGridViewRow.Cells["ctl_ranking3"].Value = rankInfo.lv3_ranking;
            }
            else
            {
                dataGridViewRow.Cells["ctl_goods_name"].Value = PluginConst.gStrNoSearch;
                dataGridViewRow.Cells["ctl_time"].Value = "";
                dataGridViewRow.Cells["ctl_normal_price"].Value = "";
                dataGridViewRow.Cells["ctl_group_price"].Value = "";
                dataGridViewRow.Cells["ctl_cnt"].Value = "";
                dataGridViewRow.Cells["ctl_ranking1"].Value = "";
                dataGridViewRow.Cells["ctl_ranking2"].Value = "";
                dataGridViewRow.Cells["ctl_ranking3"].Value = "";
                dataGridViewRow.Cells["ctl_goods_thumb_url"].Value = this.emptyThumbImage;
            }
        }
        sqliteHelper.Close();
    }
    /// <summary>
    /// Fills dgvKeywordRankingGoodsList with one row per keyword/product pair from GetQ_GoodsData,
    /// joined with its latest stored result from GetTheLastSingleHistoryInformationAsRankingInfo. It applies the same trial cap and
    /// thumbnail cache as the category grid, and the checkbox column starts unchecked on every row.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void InitGird2()
    {
        SqliteHelper sqliteHelper = new SqliteHelper();
        sqliteHelper.Initilize();
        List<GoodsKeywordData> list = sqliteHelper.GetQ_GoodsData();
        int i = list.Count;
        bool flag = !SoftLicenseCfg.CanUse && i > this.gExpirenceVersionLimitCount;
        if (flag)
        {
            i = this.gExpirenceVersionLimitCount;
        }
        for (int j = 0; j < i; j++)
        {
            GoodsKeywordData item = list[j];
            Eye_GoodsInfo goodsInfo = sqliteHelper.GetTheLastSingleHistoryInformationAsRankingInfo(item.keywordText, item.goods_id);
            DataGridViewRow dataGridViewRow = new DataGridViewRow();
            dataGridViewRow.CreateCells(this.dgvKeywordRankingGoodsList);
            this.dgvKeywordRankingGoodsList.Rows.Add(dataGridViewRow);
            dataGridViewRow = this.dgvKeywordRankingGoodsList.Rows[this.dgvKeywordRankingGoodsList.Rows.Count - 1];
            dataGridViewRow.Cells["ctl_q_key"].Value = item.keywordText;
            dataGridViewRow.Cells["ctl_q_goods_id"].Value = item.goods_id;
            dataGridViewRow.Cells["ctl_q_del_goods"].Value = PluginConst.gDeleteMall;
            dataGridViewRow.Cells["ctl_q_goods_web"].Value = PluginConst.gBrowserView;
            dataGridViewRow.Cells["ctl_q_history"].Value = PluginConst.gTrendOfRank;
            dataGridViewRow.Cells["ctl_q_refresh"].Value = PluginConst.gRefreshRankingText;
            if (goodsInfo != null)
            {
                dataGridViewRow.Cells["ctl_q_goods_name"].Value = goodsInfo.GoodsName;
                if (this.dicThumbImages.ContainsKey(goodsInfo.ThumbUrl))
                {
                    dataGridViewRow.Cells["ctl_q_thumb_url"].Value = this.dicThumbImages[goodsInfo.ThumbUrl];
                }
                else
                {
                    Image value = this.emptyThumbImage;
                    if (goodsInfo.ThumbUrl != null && !goodsInfo.ThumbUrl.Equals(""))
                    {
                        value = this.GetImageFromUrl(goodsInfo.ThumbUrl);
                        if (value == null)
                        {
                            value = this.emptyThumbImage;
                        }
                    }
                    this.dicThumbImages.Add(goodsInfo.ThumbUrl, value);
                    dataGridViewRow.Cells["ctl_q_thumb_url"].Value = value;
                }
                dataGridViewRow.Cells["ctl_q_time"].Value = AppCommonUtils.GetDateTimeByInt(goodsInfo.Time);
                dataGridViewRow.Cells["ctl_q_normal_price"].Value = AppCommonUtils.FormatMoney(goodsInfo.NormalPrice);
                dataGridViewRow.Cells["ctl_q_group_price"].Value = AppCommonUtils.FormatMoney(goodsInfo.Price);
                dataGridViewRow.Cells["ctl_q_cnt"].Value = AppCommonUtils.FormatStrToInt(goodsInfo.Sales);
                // Ranking becomes the rank cell text; UpdateQueryKeywordGrid later reads
                // the first number in it as the previous rank.
                dataGridViewRow.Cells["ctl_q_ranking"].Value = goodsInfo.Ranking;
                dataGridViewRow.Cells["ctl_q_checked"].Value = false;
            }
            else
            {
                dataGridViewRow.Cells["ctl_q_thumb_url"].Value = this.emptyThumbImage;
                dataGridViewRow.Cells["ctl_q_goods_name"].Value = PluginConst.gStrNoSearch;
                dataGridViewRow.Cells["ctl_q_time"].Value = "";
                dataGridViewRow.Cells["ctl_q_normal_price"].Value = "";
                dataGridViewRow.Cells["ctl_q_group_price"].Value = "";
                dataGridViewRow.Cells["ctl_q_cnt"].Value = "";
                dataGridViewRow.Cells["ctl_q_ranking"].Value = "";
                dataGridViewRow.Cells["ctl_q_checked"].Value = false;
            }
        }
        sqliteHelper.Close();
    }
    /// <summary>
    /// Builds the suffix for a rank cell. Zero means the item was not a paid placement and yields
    /// an empty string. Any other value gives two line breaks followed by a bracketed label holding
    /// the number, so 3 produces two CRLFs and a label containing 3. Because the label comes after
    /// the listing rank, a later parse of the cell still finds the listing rank first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatDirectTrainRankingBlock(int ranking)
    {
        string result;
        if (ranking == 0)
        {
            result = "";
        }
        else
        {
            result = "\r\n\r\n(直通车第" + ranking.ToString() + "位)";
        }
        return result;
    }
    /// <summary>
    /// Same as the block variant, but with a single line break before the label.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatDirectTrainRanking(int ranking)
    {
        string result;
        if (ranking == 0)
        {
            result = "";
        }
        else
        {
            result = "\r\n(直通车第" + ranking.ToString() + "位)";
        }
        return result;
    }
    /// <summary>
    /// Table-style form: 0 becomes "-" and any other value becomes its plain digits, so 7 gives
    /// "7".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatDirectTrainRankingEx(int ranking)
    {
        string result;
        if (ranking == 0)
        {
            result = "-";
        }
        else
        {
            result = ranking.ToString();
        }
        return result;
    }
    /// <summary>
    /// Downloads an image synchronously on the calling thread and returns null on any exception,
    /// including an unreadable image format; callers replace null with emptyThumbImage. The download itself
    /// is AppCommonUtils.GetImageFromUrl.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private Image GetImageFromUrl(string imageUrl)
    {
        Image result = null;
        try
        {
            result = AppCommonUtils.GetImageFromUrl(imageUrl);
        }
        catch
        {
        }
        return result;
    }
    /// <summary>
    /// Each call starts a new foreground thread running Search_Goods_StatisticsDataOfPlatform, so the caller returns at once
    /// and overlapping calls are not serialized against each other.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void QueryGoodsRankingByType()
    {
        new Thread(new ThreadStart(Search_Goods_StatisticsDataOfPlatform)).Start();
    }
    /// <summary>
    /// Same pattern for keyword ranking: each call starts a new foreground thread running
    /// QueryKeywordRank_Start.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void QueryKeywordRank_CreateStartThread()
    {
        new Thread(new ThreadStart(this.QueryKeywordRank_Start)).Start();
    }
    /// <summary>
    /// Fills four bytes from the cryptographic generator and reinterprets them as an Int32. The
    /// result spans the full signed range, negatives included, so any caller that needs a bounded
    /// value has to reduce it itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private int GetRandomNumber()
    {
        byte[] array = new byte[4];
        new RNGCryptoServiceProvider().GetBytes(array);
        return BitConverter.ToInt32(array, 0);
    }
    /// <summary>
    /// Fetches a page with a fixed mobile-browser user agent and a 10-second timeout, and decodes
    /// the body as GBK whatever charset the response declares. Any failure, including a timeout or
    /// an error status (which GetResponse raises as a WebException), returns the empty string, the
    /// same value an empty page would give.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private string GetHtmlByGbk(string url)
    {
        string text = "";
        try
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.UserAgent = "Mozilla/5.0 (Linux; U; Android 0.5; en-us) AppleWebKit/522+ (KHTML, like Gecko) Safari/419.3";
            httpWebRequest.Timeout = 10000;
            using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("GBK"));
                text = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();
                httpWebResponse.Close();
            }
        }
        catch (Exception)
        {
        }
        return text;
    }
    /// <summary>
    /// Sends PluginConst.CurrentVer to HttpRequestHelper.CheckUpdate and acts on the "msg" field of
    /// the JSON reply. "1" builds an update manager from the "log" text and the "files" array; "0"
    /// shows the server's "error" text with the agent contact and calls TerminateApp; any other
    /// value returns an empty AppUpdateManager. Nothing here catches errors, so an invalid reply or
    /// a missing "msg" propagates to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private AppUpdateManager GetUpdateInfo()
    {
        AppUpdateManager result = new AppUpdateManager();
        HttpRequestHelper httpRequestHelper = new HttpRequestHelper();
        string jsonData = httpRequestHelper.CheckUpdate(PluginConst.CurrentVer);
        JToken jToken = JToken.Parse(jsonData);
        string msg = jToken.Value<string>("msg");
        if (msg.Equals("1"))
        {
            string updateLog = jToken.Value<string>("log");
            jToken = jToken["files"];
            List<AppFileInfo> list = new List<AppFileInfo>();
            foreach (JToken current in jToken)
            {
                string fileurl = current.Value<string>("fileurl").Replace("\\", "").Replace("\"", "").Replace("'", "");
                string dir = current.Value<string>("dir");
                string filename = current.Value<string>("filename");
                AppFileInfo item = new AppFileInfo(fileurl, dir, filename);
                list.Add(item);
            }
            result = new AppUpdateManager(list, updateLog);
        }
        else
        {
            if (msg.Equals("0"))
            {
                AppCommonUtils.ShowErrorMessage(jToken["error"].ToString() + "\r\n\r\n如果还不行，请联系QQ: " + SoftLicenseCfg.AppAgent + " 解决");
                this.TerminateApp();
            }
        }
        return result;
    }
    /// <summary>
    /// Applies one fresh category result to the first row whose product ID cell equals goods_id,
    /// then returns; if no row matches, nothing changes. Each of the three rank cells is rebuilt
    /// from the new rank text, a trend arrow and the paid-placement suffix.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateGoodsTypeGrid(GoodsNotFoundParma rankInfo)
    {
        for (int i = 0; i < this.skinDataGridView1.Rows.Count; i++)
        {
            DataGridViewRow dataGridViewRow = this.skinDataGridView1.Rows[i];
            // The match uses object Equals on the cell value, so the ID cell has to hold a string
            // equal to goods_id.
            if (dataGridViewRow.Cells["ctl_goods_id"].Value.Equals(rankInfo.goods_id))
            {
                dataGridViewRow.Cells["ctl_goods_name"].Value = rankInfo.goods_name;
                dataGridViewRow.Cells["ctl_time"].Value = AppCommonUtils.GetDateTimeByInt(rankInfo.time);
                if (this.dicThumbImages.ContainsKey(rankInfo.thumb_url))
                {
                    dataGridViewRow.Cells["ctl_goods_thumb_url"].Value = this.dicThumbImages[rankInfo.thumb_url];
                }
                else
                {
                    Image value = this.emptyThumbImage;
                    if (rankInfo.thumb_url != null && !rankInfo.thumb_url.Equals(""))
                    {
                        value = this.GetImageFromUrl(rankInfo.thumb_url);
                        if (value == null)
                        {
                            value = this.emptyThumbImage;
                        }
                    }
                    this.dicThumbImages.Add(rankInfo.thumb_url, value);
                    dataGridViewRow.Cells["ctl_goods_thumb_url"].Value = value;
                }
                dataGridViewRow.Cells["ctl_normal_price"].Value = AppCommonUtils.FormatMoney(rankInfo.normal_price);
                dataGridViewRow.Cells["ctl_group_price"].Value = AppCommonUtils.FormatMoney(rankInfo.group_price);
                dataGridViewRow.Cells["ctl_cnt"].Value = AppCommonUtils.FormatStrToInt(rankInfo.cnt);
                // An empty cell, as on the first refresh, gets the new rank plus suffix with no
                // arrow.
                object value2 = dataGridViewRow.Cells["ctl_ranking1"].Value;
                if (value2 == null)
                {
                    dataGridViewRow.Cells["ctl_ranking1"].Value = rankInfo.lv1_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv1_directTrainRanking);
                }
                else
                {
                    int oldRanking1 = 0;
                    // The previous rank is the first number in the old cell text. For "12 ↗"
                    // followed by a suffix, the match is "12" and oldRanking1 becomes 12. A
                    // decimal match such as "12.5" fails int.TryParse and leaves 0, which skips
                    // the arrow.
                    int.TryParse(Regex.Match(value2.ToString(), "\\d+(\\.\\d+){0,1}").Groups[0].ToString(), out oldRanking1);
                    if (oldRanking1 > 0)
                    {
                        string str = "";
                        int newRanking1 = AppCommonUtils.ToInt(Regex.Match(rankInfo.lv1_ranking, "\\d+(\\.\\d+){0,1}").Groups[0].ToString());
                        // A larger number is a lower position, so the arrow points down. With an
                        // old rank of 12, a new rank of 15 gives "15 ↘" and 9 gives "9 ↗"; equal
                        // ranks keep the trailing space but get no arrow.
                        if (newRanking1 > oldRanking1)
                        {
                            str = "↘";
                        }
                        if (newRanking1 < oldRanking1)
                        {
                            str = "↗";
                        }
                        dataGridViewRow.Cells["ctl_ranking1"].Value = rankInfo.lv1_ranking + " " + str + this.FormatDirectTrainRankingBlock(rankInfo.lv1_directTrainRanking);
                    }
                    else
                    {
                        dataGridViewRow.Cells["ctl_ranking1"].Value = rankInfo.lv1_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv1_directTrainRanking);
                    }
                }
                // The second rank column repeats the same steps with lv2_ranking and lv2_directTrainRanking.
                value2 = dataGridViewRow.Cells["ctl_ranking2"].Value;
                if (value2 == null)
                {
                    dataGridViewRow.Cells["ctl_ranking2"].Value = rankInfo.lv2_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv2_directTrainRanking);
                }
                else
                {
                    int oldRanking2 = 0;
                    int.TryParse(Regex.Match(value2.ToString(), "\\d+(\\.\\d+){0,1}").Groups[0].ToString(), out oldRanking2);
                    if (oldRanking2 > 0)
                    {
                        string str2 = "";
                        int newRanking2 = AppCommonUtils.ToInt(Regex.Match(rankInfo.lv2_ranking, "\\d+(\\.\\d+){0,1}").Groups[0].ToString());
                        if (newRanking2 > oldRanking2)
                        {
                            str2 = "↘";
                        }
                        if (newRanking2 < oldRanking2)
                        {
                            str2 = "↗";
                        }
                        dataGridViewRow.Cells["ctl_ranking2"].Value = rankInfo.lv2_ranking + " " + str2 + this.FormatDirectTrainRankingBlock(rankInfo.lv2_directTrainRanking);
                    }
                    else
                    {
                        dataGridViewRow.Cells["ctl_ranking2"].Value = rankInfo.lv2_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv2_directTrainRanking);
                    }
                }
                // The third rank column repeats them with lv3_ranking and lv3_directTrainRanking.
                value2 = dataGridViewRow.Cells["ctl_ranking3"].Value;
                if (value2 == null)
                {
                    dataGridViewRow.Cells["ctl_ranking3"].Value = rankInfo.lv3_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv3_directTrainRanking);
                }
                else
                {
                    int oldRanking3 = 0;
                    int.TryParse(Regex.Match(value2.ToString(), "\\d+(\\.\\d+){0,1}").Groups[0].ToString(), out oldRanking3);
                    if (oldRanking3 > 0)
                    {
                        string str3 = "";
                        int newRanking3 = AppCommonUtils.ToInt(Regex.Match(rankInfo.lv3_ranking, "\\d+(\\.\\d+){0,1}").Groups[0].ToString());
                        if (newRanking3 > oldRanking3)
                        {
                            str3 = "↘";
                        }
                        if (newRanking3 < oldRanking3)
                        {
                            str3 = "↗";
                        }
                        dataGridViewRow.Cells["ctl_ranking3"].Value = rankInfo.lv3_ranking + " " + str3 + this.FormatDirectTrainRankingBlock(rankInfo.lv3_directTrainRanking);
                    }
                    else
                    {
                        dataGridViewRow.Cells["ctl_ranking3"].Value = rankInfo.lv3_ranking + this.FormatDirectTrainRankingBlock(rankInfo.lv3_directTrainRanking);
                    }
                }
                return;
            }
        }
    }
    /// <summary>
    /// Matches a row on both product ID and keyword, because grid rows are keyword/product pairs.
    /// It then updates that row the same way as the category grid, using a single rank cell built
    /// from Ranking and DirectTrankRanking. Unlike the category update, it also fills
    /// ctl_q_total from ItemTotal and resets the refresh link text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateQueryKeywordGrid(Eye_GoodsInfo goodsInfo)
    {
        for (int i = 0; i < this.dgvKeywordRankingGoodsList.Rows.Count; i++)
        {
            DataGridViewRow dataGridViewRow = this.dgvKeywordRankingGoodsList.Rows[i];
            if (dataGridViewRow.Cells["ctl_q_goods_id"].Value.Equals(goodsInfo.GoodsID) && dataGridViewRow.Cells["ctl_q_key"].Value.Equals(goodsInfo.Keyword))
            {
                dataGridViewRow.Cells["ctl_q_goods_name"].Value = goodsInfo.GoodsName;
                dataGridViewRow.Cells["ctl_q_time"].Value = AppCommonUtils.GetDateTimeByInt(goodsInfo.Time);
                if (this.dicThumbImages.ContainsKey(goodsInfo.ThumbUrl))
                {
                    dataGridViewRow.Cells["ctl_q_thumb_url"].Value = this.dicThumbImages[goodsInfo.ThumbUrl];
                }
                else
                {
                    Image value = this.emptyThumbImage;
                    if (goodsInfo.ThumbUrl != null && !goodsInfo.ThumbUrl.Equals(""))
                    {
                        value = this.GetImageFromUrl(goodsInfo.ThumbUrl);
                        if (value == null)
                        {
                            value = this.emptyThumbImage;
                        }
                    }
                    this.dicThumbImages.Add(goodsInfo.ThumbUrl, value);
                    dataGridViewRow.Cells["ctl_q_thumb_url"].Value = value;
                }
                dataGridViewRow.Cells["ctl_q_normal_price"].Value = AppCommonUtils.FormatMoney(goodsInfo.NormalPrice);
                dataGridViewRow.Cells["ctl_q_group_price"].Value = AppCommonUtils.FormatMoney(goodsInfo.Price);
                dataGridViewRow.Cells["ctl_q_total"].Value = AppCommonUtils.FormatStrToInt(goodsInfo.ItemTotal);
                dataGridViewRow.Cells["ctl_q_cnt"].Value = AppCommonUtils.FormatStrToInt(goodsInfo.Sales);
                object value2 = dataGridViewRow.Cells["ctl_q_ranking"].Value;
                if (value2 == null)
                {
                    dataGridViewRow.Cells["ctl_q_ranking"].Value = goodsInfo.Ranking + this.FormatDirectTrainRankingBlock(goodsInfo.DirectTrankRanking);
                }
                else
                {
                    int oldRanking = 0;
                    int.TryParse(Regex.Match(value2.ToString(), "\\d+(\\.\\d+){0,1}").Groups[0].ToString(), out oldRanking);
                    if (oldRanking > 0)
                    {
                        string str = "";
                        // Same arrow rule as the category grid: the first number in
                        // Ranking is compared with the first number in the old cell.
                        int newRanking = AppCommonUtils.ToInt(Regex.Match(goodsInfo.Ranking, "\\d+(\\.\\d+){0,1}").Groups[0].ToString());
                        if (newRanking > oldRanking)
                        {
                            str = "↘";
                        }
                        if (newRanking < oldRanking)
                        {
                            str = "↗";
                        }
                        dataGridViewRow.Cells["ctl_q_ranking"].Value = goodsInfo.Ranking + " " + str + this.FormatDirectTrainRankingBlock(goodsInfo.DirectTrankRanking);
                    }
                    else
                    {
                        dataGridViewRow.Cells["ctl_q_ranking"].Value = goodsInfo.Ranking + this.FormatDirectTrainRankingBlock(goodsInfo.DirectTrankRanking);
                    }
                }
                // Puts the refresh column back to gRefreshRankingText once the row holds new data.
                dataGridViewRow.Cells["ctl_q_refresh"].Value = PluginConst.gRefreshRankingText;
                return;
            }
        }
    }
    /// <summary>
    /// Runs on the UI thread; worker threads reach it through UpdateStatusControlText.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void SetStatusText(string text)
    {
        this.skinLabel1.Text = text;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateQueryKeywordStatusText(string text)
    {
        this.lblQueryKeywordRank_StatusMessage.Text = text;
    }
    /// <summary>
    /// When called from another thread, posts SetStatusText to the UI thread with BeginInvoke and
    /// returns without waiting for the label to change.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateStatusControlText(string text)
    {
        if (this.skinLabel1.InvokeRequired)
        {
            this.BeginInvoke(new Form1.DelegateShowText(this.SetStatusText), new object[]
            {
                text
            });
        }
    }
    /// <summary>
    /// Same BeginInvoke wrapper, for the keyword status label.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateQueryKeywordStatusControlText(string text)
    {
        if (this.lblQueryKeywordRank_StatusMessage.InvokeRequired)
        {
            this.BeginInvoke(new Form1.DelegateShowText(this.UpdateQueryKeywordStatusText), new object[]
            {
                text
            });
        }
    }
    /// <summary>
    /// Seeds one GoodsNotFoundParma per product ID with strMaxSort in all three rank fields and
    /// gRankingChooseError as the name, so any product that is never found keeps those values. It
    /// fills first-level ranks, then second-level ranks if gIsContinueSearchRanking is still set, and passes the list
    /// to Search_QueryGroupGoodsRankingList_ProThread only if gIsContinueSearchRanking was never cleared. lv3_ranking keeps strMaxSort in this path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void Search_FreshSaleAndRankingData(GoodsType goodsType, List<string> goodsIds)
    {
        // Called from the worker thread, so the status text goes through the BeginInvoke wrapper.
        this.UpdateStatusControlText("状态：正在更新分类为【" + goodsType.OptName + "】的所有商品ID排名...");
        List<GoodsNotFoundParma> list = new List<GoodsNotFoundParma>();
        for (int i = 0; i < goodsIds.Count; i++)
        {
            GoodsNotFoundParma item = new GoodsNotFoundParma
            {
                lv1_ranking = PluginConst.strMaxSort,
                lv2_ranking = PluginConst.strMaxSort,
                lv3_ranking = PluginConst.strMaxSort,
                goods_name = PluginConst.gRankingChooseError,
                goods_id = goodsIds[i].ToString()
            };
            list.Add(item);
        }
        // QueryLevel1Ranking changes the records in place and returns the same list.
        list = this.QueryLevel1Ranking(goodsType, list);
        if (this.gIsContinueSearchRanking)
        {
            list = this.QueryLevel2Ranking(goodsType, list);
            if (this.gIsContinueSearchRanking)
            {
                this.Search_QueryGroupGoodsRankingList_ProThread(goodsType, list);
            }
        }
    }
    /// <summary>
    /// Pages through the first-level category listing for goodsType.OptID at 500 items per request,
    /// for at most two requests, so only the first 1000 positions can be found. allGoodsCount counts every
    /// listed item and goodsTotal counts paid placements seen so far. A tracked product gets allGoodsCount as its rank
    /// and, if it is itself a paid placement, goodsTotal as lv1_directTrainRanking. The method returns early when gIsContinueSearchRanking is
    /// cleared, when a page is empty, or when every product has a rank.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private List<GoodsNotFoundParma> QueryLevel1Ranking(GoodsType goodsType, List<GoodsNotFoundParma> rankings)
    {
        this.UpdateStatusControlText("状态：正在更新分类为【" + goodsType.OptName + "】的所有商品ID的【一级排名】。。。");
        int currentPageCount = 0;
        int allPageCount = 500;
        int index = 0;
        int checkMaxCountRenshu = 2;
        int goodsTotal = 0;
        int allGoodsCount = 0;
        // flip holds the "flip" token from the previous page and is sent with the next request; it
        // is empty for the first page.
        string flip = "";
        index = 0;
        while (index < checkMaxCountRenshu)
        {
            try
            {
                // gSearchDelayTime is waited before every request, the first one included, to
                // space out calls.
                this.Delay(this.gSearchDelayTime);
                if (!this.gIsContinueSearchRanking)
                {
                    return rankings;
                }
                string jdata = AppCommonUtils.PostTo(SysUrl.GetQueryGoodsTypeRankByOptID_Url(goodsType.OptID, currentPageCount, allPageCount, flip));
                JToken jToken = JToken.Parse(jdata);
                flip = jToken["flip"].ToString();
                jToken = jToken["goods_list"];
                int itemCount = jToken.Count<JToken>();
                // An empty page ends the pass with whatever ranks have been found; products not
                // reached keep strMaxSort.
                if (itemCount <= 0)
                {
                    return rankings;
                }
                bool isNotFoundAnyGoodsID = true;
                for (int i2 = 0; i2 < rankings.Count; i2++)
                {
                    string search_goods_id = rankings[i2].goods_id.ToString();
                    // A quick check on the raw JSON: if no tracked ID appears as a "goods_id"
                    // value, the whole page is skipped in one step. This is a text prefix match,
                    // so ID 123 also matches a listed 1234; the item walk below then finds no
                    // exact match for it.
                    if (jdata.Contains("\"goods_id\":" + search_goods_id))
                    {
                        isNotFoundAnyGoodsID = false;
                        break;
                    }
                }
                if (isNotFoundAnyGoodsID)
                {
                    // A skipped page still advances the offset and adds its item and
                    // paid-placement counts, so numbering continues correctly. For example, a
                    // skipped first page of 500 items with 20 ads leaves allGoodsCount=500 and goodsTotal=20, and the
                    // first item on page two gets position 501.
                    currentPageCount += allPageCount;
                    allGoodsCount += itemCount;
                    goodsTotal += this.GetCurrentPageDirectTrainGoodsTotal(jdata);
                }
                else
                {
                    for (int i3 = 0; i3 < itemCount; i3++)
                    {
                        if (!this.gIsContinueSearchRanking)
                        {
                            return rankings;
                        }
                        JToken itemJson = jToken[i3];
                        string goods_id = itemJson.Value<string>("goods_id");
                        if (this.IsDirectTrain(itemJson.ToString()))
                        {
                            goodsTotal++;
                        }
                        // Counters are incremented before matching, so positions are 1-based: the
                        // first item on the first page gets rank 1.
                        allGoodsCount++;
                        for (int j2 = 0; j2 < rankings.Count; j2++)
                        {
                            if (rankings[j2].goods_id.Equals(goods_id))
                            {
                                rankings[j2].lv1_ranking = allGoodsCount.ToString();
                                if (this.IsDirectTrain(itemJson.ToString()))
                                {
                                    rankings[j2].lv1_directTrainRanking = goodsTotal;
                                }
                                // The break means only the first record with this ID is updated,
                                // so duplicate IDs in goodsIds leave the later copies at
                                // strMaxSort.
                                break;
                            }
                        }
                    }
                    // indexCheck ends as the index of the first record still at strMaxSort, or as
                    // rankings.Count if every product has been ranked, in which case no further
                    // page is requested.
                    int indexCheck = rankings.Count;
                    for (int i4 = 0; i4 < rankings.Count; i4++)
                    {
                        if (rankings[i4].lv1_ranking.Equals(PluginConst.strMaxSort))
                        {
                            indexCheck = i4;
                            break;
                        }
                    }
                    if (indexCheck >= rankings.Count)
                    {
                        return rankings;
                    }
                    currentPageCount += allPageCount;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including a reply with no "flip" or "goods_list", are discarded but
                // still use up one of the two attempts. Because currentPageCount was not advanced, the next
                // attempt asks for the same offset.
                ex.ToString();
            }
            index++;
        }
        return rankings;
    }
    /// <summary>
    /// Treats a listing item as a paid placement whenever its JSON text contains an "ad" key,
    /// whatever that key's value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsDirectTrain(string text)
    {
        return text.Contains("\"ad\":");
    }
    /// <summary>
    /// Same paging and counting as the first-level pass, but over goodsType.Lv2_OptID and filling
    /// lv2_ranking and lv2_directTrainRanking. Here gIsContinueSearchRanking is checked before the delay instead of after it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private List<GoodsNotFoundParma> QueryLevel2Ranking(GoodsType goodsType, List<GoodsNotFoundParma> rankings)
    {
        this.UpdateStatusControlText("状态：正在更新分类为【" + goodsType.OptName + "】的所有商品ID的【二级排名】。。。。");
        string flip = "";
        int currentPageCount = 0;
        int allPageCount = 500;
        int index = 0;
        int checkMaxCountRenshu = 2;
        int goodsTotal = 0;
        int allGoodsCount = 0;
        index = 0;
        while (index < checkMaxCountRenshu)
        {
            try
            {
                if (!this.gIsContinueSearchRanking)
                {
                    return rankings;
                }
                this.Delay(this.gSearchDelayTime);
                string jdata = AppCommonUtils.PostTo(SysUrl.GetQueryGoodsTypeRankByOptID_Url(goodsType.Lv2_OptID, currentPageCount, allPageCount, flip));
                JToken jToken = JToken.Parse(jdata);
                flip = jToken["flip"].ToString();
                jToken = jToken["goods_list"];
                int itemCount = jToken.Count<JToken>();
                if (itemCount <= 0)
                {
                    return rankings;
                }
                bool isNotFoundAnyGoodsID = true;
                for (int i2 = 0; i2 < rankings.Count; i2++)
                {
                    string search_goods_id = rankings[i2].goods_id.ToString();
                    if (jdata.Contains("\"goods_id\":" + search_goods_id))
                    {
                        isNotFoundAnyGoodsID = false;
                        break;
                    }
                }
                if (isNotFoundAnyGoodsID)
                {
                    currentPageCount += allPageCount;
                    allGoodsCount += itemCount;
                    goodsTotal += this.GetCurrentPageDirectTrainGoodsTotal(jdata);
                }
                else
                {
                    for (int i3 = 0; i3 < itemCount; i3++)
                    {
                        if (!this.gIsContinueSearchRanking)
                        {
                            return rankings;
                        }
                        JToken itemJson = jToken[i3];
                        string goods_id = itemJson.Value<string>("goods_id");
                        if (this.IsDirectTrain(itemJson.ToString()))
                        {
                            goodsTotal++;
                        }
                        allGoodsCount++;
                        for (int j2 = 0; j2 < rankings.Count; j2++)
                        {
                            if (rankings[j2].goods_id.Equals(goods_id))
                            {
                                rankings[j2].lv2_ranking = allGoodsCount.ToString();
                                if (this.IsDirectTrain(itemJson.ToString()))
                                {
                                    rankings[j2].lv2_directTrainRanking = goodsTotal;
                                }
                                break;
                            }
                        }
                    }
                    int indexCheck = rankings.Count;
                    for (int i4 = 0; i4 < rankings.Count; i4++)
                    {
                        // The completion test looks at lv2_ranking, the second-level rank.
                        if (rankings[i4].lv2_ranking.Equals(PluginConst.strMaxSort))
                        {
                            indexCheck = i4;
                            break;
                        }
                    }
                    if (indexCheck >= rankings.Count)
                    {
                        return rankings;
                    }
                    currentPageCount += allPageCount;
                }
            }
            catch
            {
            }
            // Failures in this pass are swallowed silently and count as one of the two attempts.
            index++;
        }
        return rankings;
    }
    /// <summary>
    /// Fetches the notice list for SoftLicenseCfg.AppAgent and rewrites txtNoticeContent as a
    /// header line followed by each element numbered from 1. Two notices "a" and "b" produce the
    /// lines "1：a" and "2：b". It writes the text box directly, so it has to run on the UI thread,
    /// and a reply that is not JSON throws from JToken.Parse.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
		private void InitNoticeMessage()
    {
        HttpRequestHelper httpRequestHelper = new HttpRequestHelper();
        string jsonData = httpRequestHelper.GetNoticeMessage(SoftLicenseCfg.AppAgent);
        JToken jToken = JToken.Parse(jsonData);
        this.txtNoticeContent.Text = "重要公告 ：\r\n";
        int num = 0;
        foreach (JToken current in jToken)
        {
            string notice = current.ToString();
            // The pre-increment makes the numbering start at 1.
            this.txtNoticeContent.Text = this.txtNoticeContent.Text + (++num).ToString() + "：" + notice + "\r\n";
        }
    }
}
