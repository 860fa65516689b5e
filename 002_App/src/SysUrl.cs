/*
 * Builds the web addresses the tool requests: merchant back-office endpoints, public shopping API
 * endpoints, a parcel-tracking service, word-segmentation services and the licence payment page.
 * Every method is static and keeps no state; the only state is three static string properties that
 * other code writes and reads. Parameterized methods put their arguments into the address in one
 * of three ways: string.Format placeholders, string.Concat, or Replace on bracketed tokens such as
 * [goods_id]. Arguments are inserted as given, so callers must pass text that is already valid
 * inside a query string.
 */
using System;
using System.Linq;

public class SysUrl
{
	/// <summary>
	/// Shared slot that code outside this class fills and reads; nothing in this class touches it,
	/// so its value depends only on the call order elsewhere.
	/// </summary>
	public static string QueryOthersMallKeywordUrl { get; set; }

	public static string QueryOthersMallKeywordPostText { get; set; }

	public static string GoodsCategoryJsonText { get; set; }

	public static string GetGoodsMobileUrl(string goodsId)
	{
		// The [goods_id] token is swapped for the argument; with a null goodsId, String.Replace
		// removes the token, leaving goods_id empty.
		return "http://mobile.yangkeduo.com/goods.html?goods_id=[goods_id]&refer_page_name=opt&is_spike=0".Replace("[goods_id]", goodsId);
	}

	public static string GetQueryGoodsTypeRankByOptID_Url(string opt_id, int offset, int size, string flip)
	{
		// string.Concat turns the ints with ToString, so opt_id "12", offset 20, size 40, flip
		// "ab" gives
		// ".../operation/12/groups?opt_type=2&offset=20&size=40&sort_type=default&flip=ab&pdduid=0".
		return string.Concat(new object[] { "http://apiv3.yangkeduo.com/operation/", opt_id, "/groups?opt_type=2&offset=", offset, "&size=", size, "&sort_type=default&flip=", flip, "&pdduid=0" });
	}

	/// <summary>
	/// Returns the current time in milliseconds, as given by
	/// AppCommonUtils.GetDateTimeMilliseconds, as a string cut to at most ten characters.
	/// </summary>
	public static string GetPddUID()
	{
		long dateTimeMilliseconds = AppCommonUtils.GetDateTimeMilliseconds(DateTime.Now);
		string text = dateTimeMilliseconds.ToString();
		// Keeps only the leading ten digits: a 13-digit value loses its last three, while a string
		// of ten or fewer characters is returned whole.
		if (text.Length > 10)
		{
			text = text.Substring(0, 10);
		}
		return text;
	}

	public static string GetKeywordSearchUrl(string keyword, int page, int size, string flip)
	{
		string pddUID = SysUrl.GetPddUID();
		// With keyword "shoes", page 2, size 20 and flip "x" this yields
		// "...search?q=shoes&page=2&size=20&requery=0&sort=default&flip=x&pdduid=1718000000", ending
		// with the id from GetPddUID.
		return string.Format("http://apiv3.yangkeduo.com/search?q={0}&page={1}&size={2}&requery=0&sort=default&flip={3}&pdduid={4}", new object[] { keyword, page, size, flip, pddUID });
	}

	public static string GetKeywordSearchExUrl(string keyword, int page, int size, string flip, string pdduid)
	{
		string text = "http://apiv3.yangkeduo.com/search?q={0}&page={1}&size={2}&requery=0&sort=default[flip]&pdduid={3}";
		// string.Format fills {0} to {3} first and leaves the [flip] token alone because it has no
		// braces, so the flip parameter is resolved in the next step.
		text = string.Format(text, new object[] { keyword, page, size, pdduid });
		// An empty or null flip drops the parameter, giving "...sort=default&pdduid=..."; flip
		// "ab" gives "...sort=default&flip=ab&pdduid=...".
		if (string.IsNullOrEmpty(flip))
		{
			text = text.Replace("[flip]", "");
		}
		else
		{
			text = text.Replace("[flip]", "&flip=" + flip);
		}
		return text;
	}

	public static string GetShopStatisticsUrl()
	{
		return "http://mms.pinduoduo.com/mars/shop/statistics";
	}

	public static string GetSpecialPriceCategoryUrl()
	{
		return "http://apiv3.yangkeduo.com/api/gentian/2/resource_tabs?pdduid=0";
	}

	public static string GetQuerySpecialPriceGoodsInfoUrl(string tabID, int pageIndex, int pageSize)
	{
		return string.Format("http://apiv3.yangkeduo.com/api/gentian/2/resource_goods?tab_id={0}&image_mode=2&page={1}&size={2}&pdduid=0&is_back=1", new object[] { tabID, pageIndex, pageSize });
	}

	public static string GetShopOrderListUrl()
	{
		return "https://mms.pinduoduo.com/mars/shop/orderList";
	}

	public static string GetShopUnGroupOrderUrl()
	{
		return "https://mms.pinduoduo.com/chats/ungroupOrders?pageNo=1&pageSize=40";
	}

	public static string GetShopOrderDetailUrl()
	{
		return "https://mms.pinduoduo.com/mars/shop/orderDetail";
	}

	public static string GetShopAfterSalesStatisticsUrl()
	{
		return "http://mms.pinduoduo.com/mercury/merchant/afterSales/queryWaitHandleCount";
	}

	public static string GetShopPlanAccountInfoUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/query/accountInfo";
	}

	public static string GetShopGoodsAccountInfoUrl()
	{
		return "http://mms.pinduoduo.com/uranus/api/mall/balance";
	}

	public static string GetKeywordsUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/query/keywords";
	}

	public static string GetHotSearchKeywordUrl()
	{
		return "http://apiv4.yangkeduo.com/search_hotquery?pdduid=0";
	}

	public static string GetSearchSuggestUrl(string query)
	{
		// The query is appended as is and then followed by fixed parameters, so an ampersand
		// inside it would split off an extra parameter.
		return "http://apiv4.yangkeduo.com/search_suggest?query=" + query + "&pdduid=0&is_back=1";
	}

	public static string GetLogisticsAutoComNumUrl(string postID)
	{
		return "http://www.kuaidi100.com/autonumber/autoComNum?text=" + postID;
	}

	public static string GetCancelOrderInfoUrl()
	{
		return "http://mms.pinduoduo.com/mercury/afterSales/list";
	}

	public static string GetQueryLogisticsPostUrl(string logisticsIncType, string postID)
	{
		// Takes the carrier type and the tracking number; valicode is always sent with no value.
		return "http://www.kuaidi100.com/query?type=" + logisticsIncType + "&postid=" + postID + "&valicode=";
	}

	public static string GetNewGoodsInfoUrl(int page, int size)
	{
		return string.Format("http://apiv4.yangkeduo.com/v5/newlist?page={0}&size={1}&ver=1505096700000&pdduid=0", page, size);
	}

	public static string GetLoginCheckImageCodeUrl()
	{
		return "http://mms.pinduoduo.com/captchaCode/getCaptchaCode";
	}

	public static string GetMallLoginUrl()
	{
		return "http://mms.pinduoduo.com/auth";
	}

	public static string GetMallLoginExUrl()
	{
		// Same path as GetMallLoginUrl, but over HTTPS.
		return "https://mms.pinduoduo.com/auth";
	}

	public static string GetMallAccountLoginIsExpiredUrl(string mallId)
	{
		// Uses the back-office host, while GetMallInfoUrl builds a similar mall-info path on the
		// public API host.
		return string.Format("http://mms.pinduoduo.com/chats/malls/{0}/info", mallId);
	}

	public static string GetMallInfoUrl(string mallId)
	{
		return string.Format("http://apiv3.yangkeduo.com/mall/{0}/info", mallId);
	}

	public static string GetMallGoodsInfoUrl(string mallId, int page, int size)
	{
		return string.Format("http://apiv4.yangkeduo.com/v2/mall/{0}/goods?page={1}&size={2}&sort_type=PRIORITY", mallId, page, size);
	}

	public static string GetGoodsOpenGroupInfoUrl(string goodsId)
	{
		return string.Format("http://apiv2.yangkeduo.com/v2/goods/{0}/local_group", goodsId);
	}

	public static string GetOpenGroupGoodsOrderUrl(string order_id)
	{
		return string.Format("http://mobile.yangkeduo.com/group8.html?group_order_id={0}", order_id);
	}

	public static string GetGoodsTrafficDaysUrl()
	{
		return "http://mms.pinduoduo.com/saturn/goods/traffic/days";
	}

	public static string GetSplitKeywordUrl(string content)
	{
		// Ampersands are removed before appending so the text cannot start a new query parameter;
		// "a & b " becomes "a  b".
		content = content.Replace("&", "").Trim();
		return "http://ictclas.nlpir.org/nlpir/index/getAllContentNew.do?type=all&content=" + content;
	}

	public static string GetKeywordSplitUrl()
	{
		return "http://www.sogou.com/labs/webservice/sogou_word_seg.php";
	}

	public static string PayUrl(string payNo, int payType, int money)
	{
		// Tokens are replaced in turn and the ints go through ToString, so payNo "N1", payType 2,
		// money 30 give "payno=N1&typ=2&money=30"; back_url is stored already percent-encoded.
		return "http://pay.dravotix.com/pay/pay.php?appid=YOUR_APP_ID&payno=[mc]&typ=[pay_type]&money=[money]&back_url=http%3A%2F%2Fvip.dravotix.com%3A8066%2Fmcbpay%2Fsuccess_pay.php".Replace("[mc]", payNo).Replace("[pay_type]", payType.ToString()).Replace("[money]", money.ToString());
	}

	public static string GetHotKeyword_GoodsOneUrl()
	{
		// The trailing "{}" is literal text; passing this string through string.Format would throw
		// a FormatException.
		return "http://mms.pinduoduo.com/earth/api/mallInfo/catList?{}";
	}

	public static string GetHotKeyword_GoodsTwoUrl(string parentId)
	{
		// Second level of the category chain: parentId is an id taken from the first-level list.
		return string.Format("http://mms.pinduoduo.com/vodka/v2/mms/categories?parentId={0}", parentId);
	}

	public static string GetHotKeyword_GoodsThreeUrl(string mallId, string parentId)
	{
		// Third level needs both the mall id and a second-level parentId, and asks for level=3
		// explicitly.
		return string.Format("https://mms.pinduoduo.com/malls/{0}/commit/categories?level=3&parentId={1}", mallId, parentId);
	}

	public static string GetQueryHotKeywordByCategoryUrl()
	{
		return "https://mms.pinduoduo.com/saturn/hot/word/searchBy/category";
	}

	public static string GetAdPlanUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/searchAd/query/realtime/plan";
	}

	public static string GetPlanGoodsURL()
	{
		return "http://mms.pinduoduo.com/venus/api/query/adPlanGoods";
	}

	public static string GetNewPlanGoodsUrl()
	{
		// The subway/unit and subway/keyword endpoints below share one path prefix; the keyword
		// create, update and delete addresses differ only in their last segment.
		return "https://mms.pinduoduo.com/venus/api/subway/unit/list";
	}

	public static string GetDeleteKeywordsUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/subway/keyword/delete";
	}

	public static string GetAddKeywordsUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/subway/keyword/create";
	}

	public static string GetUpdateKeywordsUrl()
	{
		return "http://mms.pinduoduo.com/venus/api/subway/keyword/update";
	}

	public static string GetQuerySystemGoodsKeywordsNewUrl()
	{
		return "https://mms.pinduoduo.com/venus/api/subway/keyword/recommend";
	}

	public static string GetQueryKeywordInfoByKeywordsNewUrl()
	{
		return "https://mms.pinduoduo.com/venus/api/subway/keyword/check";
	}

	public static string GetGoodsKeywordsUrl_V3()
	{
		return "https://mms.pinduoduo.com/venus/api/subway/keyword/list";
	}

	public static string GetGoodsKeywordsURL()
	{
		return "http://mms.pinduoduo.com/venus/api/query/goodsKeywords";
	}

	public static string GetGoodsKeywordsUrl_V2()
	{
		return "http://mms.pinduoduo.com/venus/api/query/goodsKeywords_v2";
	}

	public static string GetQuerySystemGoodsKeywordsUrl()
	{
		// Same path as GetQuerySystemGoodsKeywordsNewUrl, but over HTTP instead of HTTPS.
		return "http://mms.pinduoduo.com/venus/api/subway/keyword/recommend";
	}

	public static string GetQueryKeywordInfoByKeywordUrl()
	{
		return "https://mms.pinduoduo.com/venus/api/query/checkKeyword";
	}

	public static string GetEditPlanGoodsURL()
	{
		return "https://mms.pinduoduo.com/venus/api/edit/editPlanGoods";
	}

	public static string GetOrderDetailUrl()
	{
		// Same address as GetShopOrderDetailUrl, but over HTTP instead of HTTPS.
		return "http://mms.pinduoduo.com/mars/shop/orderDetail";
	}

	public static string GetOrderExpressTrackInfoUrl(string orderId)
	{
		return "http://mms.pinduoduo.com/express_base/mms/track/[order_id]?source=MMS_ORDER".Replace("[order_id]", orderId);
	}

	public static string GetMobileHomeUrl()
	{
		return "http://mobile.yangkeduo.com/";
	}

	public static string GetApiStaticUrl()
	{
		return "http://api-static.yangkeduo.com";
	}

	public static string GetGoodsTypeRootUrl()
	{
		return "http://api-static.yangkeduo.com/operations";
	}

	public static string GetGoodsLv2TypeInfoUrlByParentId(string optId)
	{
		// Differs from the level-three variant only in opt_type=1 versus opt_type=2; both ask for
		// a single item from offset 0.
		return "http://apiv4.yangkeduo.com/operation/[opt_id]/groups?opt_type=1&offset=0&size=1&sort_type=DEFAULT&pdduid=0".Replace("[opt_id]", optId);
	}

	public static string GetGoodsLv3TypeInfoUrlByParentId(string optId)
	{
		return "http://apiv4.yangkeduo.com/operation/[opt_id]/groups?opt_type=2&offset=0&size=1&sort_type=DEFAULT&pdduid=0".Replace("[opt_id]", optId);
	}
}
