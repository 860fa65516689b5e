/*
 * Plain data classes that the grids, the store, the exports and the query jobs pass around.
 */
using System.Collections.Generic;

/// <summary>
/// One product's category ranking snapshot: its rank at each of the three category levels, the
/// paid-placement rank at each level, the formatted paid bid, and the category name (opt_name).
/// </summary>
public class GoodsNotFoundParma
{
    public string goods_id;
    public string goods_name;
    public string lv1_ranking;
    public string lv2_ranking;
    public string lv3_ranking;
    public string time;
    public string thumb_url;
    public string cnt;
    public string normal_price;
    public string market_price;
    public string customer_num;
    public string group_price;
    public string opt_name;
    public int lv1_directTrainRanking;
    public int lv2_directTrainRanking;
    public int lv3_directTrainRanking;
    public string bid;

    public GoodsNotFoundParma()
    {
    }

    public GoodsNotFoundParma(string goods_id, string goods_name, string ranking1, string ranking2, string ranking3, string time,
        string thumb_url, string cnt, string normal_price, string market_price, string customer_num, string group_price)
    {
        this.goods_id = goods_id;
        this.goods_name = goods_name;
        lv1_ranking = ranking1;
        lv2_ranking = ranking2;
        lv3_ranking = ranking3;
        this.time = time;
        this.thumb_url = thumb_url;
        this.cnt = cnt;
        this.normal_price = normal_price;
        this.market_price = market_price;
        this.customer_num = customer_num;
        this.group_price = group_price;
    }
}

/// <summary>A tracked product with its category at three levels.</summary>
public class GoodsType
{
    public string OptID;
    public string Lv2_OptID;
    public string Lv3_OptID;
    public string OptName;
    public string GoodsID;

    public GoodsType(string opt_id_1, string opt_id_2, string opt_id_3, string optName, string goodsId)
    {
        OptID = opt_id_1;
        Lv2_OptID = opt_id_2;
        Lv3_OptID = opt_id_3;
        OptName = optName;
        GoodsID = goodsId;
    }
}

/// <summary>A keyword and product pair whose search rank is tracked.</summary>
public class GoodsKeywordData
{
    public string keywordText;
    public string goods_id;

    public GoodsKeywordData(string keyword, string goodsId)
    {
        keywordText = keyword;
        goods_id = goodsId;
    }
}

/// <summary>One keyword search result for a product: its search rank, paid rank and the server time.</summary>
public class Eye_GoodsInfo
{
    public string Keyword;
    public string GoodsID;
    public string GoodsName;
    public string Ranking;
    public string Time;
    public string ThumbUrl;
    public string Sales;
    public string NormalPrice;
    public string Price;
    public string ItemTotal;
    public int DirectTrankRanking;
    public string Bid;
    public string Quanlity;

    public Eye_GoodsInfo(string keyword, string goodsId, string goodsName, string rankText, string time,
        string thumbUrl, string sales, string normalPrice, string price, string itemTotal)
    {
        Keyword = keyword;
        GoodsID = goodsId;
        GoodsName = goodsName;
        Ranking = rankText;
        Time = time;
        ThumbUrl = thumbUrl;
        Sales = sales;
        NormalPrice = normalPrice;
        Price = price;
        ItemTotal = itemTotal;
    }
}

/// <summary>A parcel's traces and the status resolved from them.</summary>
public class LogisticsInfo
{
    public string PostID;
    public string Company;
    public List<string> TraceList;
    public string Status;

    public LogisticsInfo(string postId, string company, List<string> traceList)
    {
        PostID = postId;
        Company = company;
        TraceList = traceList;
    }

    public static class InfoConstString
    {
        public const string SearchFail = "查询失败";
        public const string SingleTrace = "只有一条物流";
        public const string BackupPackage = "疑似空包";
        public const string Normal = "正常";
    }
}

/// <summary>An order whose express track shows a fault.</summary>
public class ExpressData
{
    public string OrderID;
    public string GoodsID;
    public string ExpressID;
    public string Express_Company;
    public string Express_Address;
    public string QueryFailure;
}

/// <summary>One popular search term row.</summary>
public class HotSearchWord
{
    public string Rank;
    public string Word;
    public string Popularity;
    public string GoodsRichness;
    public string PotentialIndex;
    public string GoodsTotal;
    public string Competition;
}

/// <summary>One paid-search keyword's report figures.</summary>
public class DirectTrainDataView
{
    public string Keyword;
    public string Relevance;
    public string ImprNum;
    public string ClickNum;
    public string ClkRate;
    public string TotalSpend;
    public string OrdersNum;
    public string PayGmv;
    public string Roi;
    public string AvgPrice;
    public string GoodsTotal;
    public string Ranking;
    public string DirectTrainRanking;
    public string Bid;
}

public class Mall
{
    public string Mall_Name;
    public string Mall_ID;
    public List<MallGoodsInfo> GoodsList = new List<MallGoodsInfo>();
}

public class MallGoodsInfo
{
    public string Goods_ID;
    public List<WatchOthersMallGoodsInfo> GroupOrderList = new List<WatchOthersMallGoodsInfo>();
}

/// <summary>One open group order of another shop's product.</summary>
public class WatchOthersMallGoodsInfo
{
    public string Group_Order_ID;
    public string Nick_Name;
    public string City_Name;
    public string Expire_Time;
    public bool IsCheatOrder;
}

/// <summary>One row of the group order export.</summary>
public class GroupOrderRow
{
    public string MallName;
    public string MallID;
    public string GoodsID;
    public string NickName;
    public string CityName;
    public string RemainingTime;
    public string ExpireTime;
    public string IsCheat;
    public string GroupUrl;

    public GroupOrderRow(string mallName, string mallId, string goodsId, string nickName, string cityName,
        string remainingTime, string expireTime, string isCheat, string groupUrl)
    {
        MallName = mallName;
        MallID = mallId;
        GoodsID = goodsId;
        NickName = nickName;
        CityName = cityName;
        RemainingTime = remainingTime;
        ExpireTime = expireTime;
        IsCheat = isCheat;
        GroupUrl = groupUrl;
    }
}

/// <summary>The files that the update service offers, with its update log.</summary>
public class AppUpdateManager
{
    public List<AppFileInfo> FileInfoList;
    public string UpdateLog;

    public AppUpdateManager() : this(new List<AppFileInfo>(), "")
    {
    }

    public AppUpdateManager(List<AppFileInfo> list, string log)
    {
        FileInfoList = list;
        UpdateLog = log;
    }
}

public class AppFileInfo
{
    public string FileUrl;
    public string Dir;
    public string FileName;

    public AppFileInfo(string fileurl, string dir, string filename)
    {
        FileUrl = fileurl;
        Dir = dir;
        FileName = filename;
    }
}

/// <summary>The promoted product being worked on.</summary>
public class PlanData
{
}
