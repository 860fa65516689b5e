/*
 * The three query launchers' targets and their tabs: parcel tracking (tabPageQueryPost), a shop's
 * orders with faulty express tracks (tabVip_CheatPost) and a category's listing at its three
 * levels (tabVip_PageEyE).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.PddShortcutKit;
using Newtonsoft.Json.Linq;
using Plugin.PDD;

public partial class Form1
{
    /// <summary>
    /// Holds only the rows the express check shows, which are the faulty tracks and the failed
    /// lookups. ShowExpressData adds to it on the UI thread, each start clears it, and the export
    /// writes it out as it stands.
    /// </summary>
    private readonly List<ExpressData> list_express = new List<ExpressData>();
    /// <summary>
    /// Replaced as a whole by ShowEyeList with the last finished category query, so the export
    /// always matches the rows in the grid.
    /// </summary>
    private List<GoodsNotFoundParma> list_eye = new List<GoodsNotFoundParma>();

    /// <summary>Carriers offered for parcel tracking; an empty code lets the tracking service detect it.</summary>
    private void initializePosterINC()
    {
        // Each item is a name/code pair. The combo shows the name, and btnStartQueryPost_Click
        // reads the code from the selected item's Value.
        cbxPostInc.DisplayMember = "Key";
        cbxPostInc.Items.AddRange(new object[]
        {
            new KeyValuePair<string, string>("自动识别", ""),
            new KeyValuePair<string, string>("圆通速递", "yuantong"),
            new KeyValuePair<string, string>("中通快递", "zhongtong"),
            new KeyValuePair<string, string>("申通快递", "shentong"),
            new KeyValuePair<string, string>("韵达快递", "yunda"),
            new KeyValuePair<string, string>("顺丰速运", "shunfeng"),
            new KeyValuePair<string, string>("邮政快递包裹", "youzhengguonei"),
            new KeyValuePair<string, string>("极兔速递", "jtexpress")
        });
        // Selects the first entry, whose code is empty, so the carrier is detected for each number
        // unless the user picks one. The cast in btnStartQueryPost_Click relies on this selection
        // existing.
        cbxPostInc.SelectedIndex = 0;
    }

    /// <summary>
    /// Keeps each line trimmed and drops blank ones. For example, the lines " 123 ", "" and "456"
    /// give ["123", "456"].
    /// </summary>
    private static List<string> Lines(TextBox box)
    {
        return box.Lines.Select(o => o.Trim()).Where(o => o != "").ToList();
    }

    private void btnStartQueryPost_Click(object sender, EventArgs e)
    {
        List<string> numbers = Lines(txtPostNumbers);
        if (numbers.Count == 0)
        {
            AppCommonUtils.ShowTipsMessage("请输入快递单号，一行一个");
            return;
        }
        // Clears the stop flag before the worker starts, and empties the list and grid so a new
        // run does not mix with the old rows.
        gIsExitLogisticsDownload = false;
        list_logistics.Clear();
        dgvLogistics.Rows.Clear();
        ClassPostTest post = new ClassPostTest
        {
            formMain = this,
            PostIdList = numbers,
            CompanyCode = ((KeyValuePair<string, string>)cbxPostInc.SelectedItem).Value
        };
        // The query runs on its own thread so the form stays responsive. Rows come back to the UI
        // thread through Invoke.
        new Thread(post.StartQueryPost).Start();
    }

    private void btnStopQueryPost_Click(object sender, EventArgs e)
    {
        // Only raises the flag. The worker checks it before each number, so the number in flight
        // still finishes and is shown.
        gIsExitLogisticsDownload = true;
    }

    /// <summary>Tracks each parcel number, detecting its carrier when none is given.</summary>
    private void QueryLogisticsPosts(List<string> PostIdList, string CompanyCode)
    {
        foreach (string postId in PostIdList)
        {
            if (gIsExitLogisticsDownload)
            {
                return;
            }
            // Copies the chosen code for each number, so a carrier detected for one number does
            // not carry over to the next.
            string company = CompanyCode;
            if (string.IsNullOrEmpty(company))
            {
                string detected = AppCommonUtils.GetJsonData(SysUrl.GetLogisticsAutoComNumUrl(postId));
                // An empty reply becomes an empty array, so Any() is false and the carrier stays
                // "". Otherwise the first entry of "auto" is taken.
                JToken auto = detected == "" ? new JArray() : JToken.Parse(detected)["auto"];
                company = auto.Any() ? auto[0].Value<string>("comCode") : "";
            }
            List<string> traces = new List<string>();
            // With no carrier, no tracking request is sent. An empty reply leaves the trace list
            // empty, which ResolveLogisticsStatus reports as SearchFail.
            string reply = company == "" ? "" : AppCommonUtils.GetJsonData(SysUrl.GetQueryLogisticsPostUrl(company, postId));
            if (reply != "")
            {
                // Each trace is its time and text joined by a space, in the order the service
                // returns them.
                traces = JToken.Parse(reply)["data"].Select(o => o.Value<string>("time") + " " + o.Value<string>("context")).ToList();
            }
            LogisticsInfo info = new LogisticsInfo(postId, company, traces);
            info.Status = ResolveLogisticsStatus(info);
            list_logistics.Add(info);
            // Invoke blocks until the row is on the grid. list_logistics itself is filled here on
            // the worker thread.
            Invoke(new DelegateShowLogisticsInfo(ShowLogisticsInfo), info);
        }
    }

    private void ShowLogisticsInfo(LogisticsInfo info)
    {
        // The last column shows the first trace, or null when the list is empty.
        dgvLogistics.Rows.Add(info.PostID, info.Company, info.Status, info.TraceList.FirstOrDefault());
    }

    /// <summary>
    /// True when the traces never show the parcel moving on from where it was collected: no trace
    /// tells of it leaving, arriving, being delivered or signed for.
    /// </summary>
    private bool ResolveHasBackupPackage(LogisticsInfo logisticsInfo)
    {
        string[] moving = { "发往", "到达", "派件", "签收" };
        // Matches by substring, so a single trace containing any one of these words counts as
        // movement. ResolveLogisticsStatus only asks this when there are at least two traces.
        return !logisticsInfo.TraceList.Any(trace => moving.Any(trace.Contains));
    }

    private void btnStartExpressQuery_Click(object sender, EventArgs e)
    {
        // A missing selection, or one that is not an account, stops here before any request is
        // made.
        if (!(cbxExpressMall.SelectedItem is MallAccountData account))
        {
            AppCommonUtils.ShowTipsMessage("请先在店铺管理中添加并选择店铺账号");
            return;
        }
        // With the second method checked, the typed order numbers are used. Otherwise the shop's
        // orders are fetched for the number of days held in the time-type combo's Value.
        List<string> orders = chkExpressQueryMethod2.Checked ? Lines(txtExpressOrders) : GetShopOrderList(account, ((ComboBoxItem)cbxExpressQueryTimeType.SelectedItem).Value);
        if (orders.Count == 0)
        {
            AppCommonUtils.ShowTipsMessage("没有要检查的订单");
            return;
        }
        gIsExitQueryExceptExpress = false;
        list_express.Clear();
        dgvExpress.Rows.Clear();
        // Only the shop ID is handed over. Express_QueryOrderException looks the account up again
        // by that ID.
        QueryExceptExpressOrder query = new QueryExceptExpressOrder { formMain = this, OrderList = orders, MallID = account.MallID };
        new Thread(query.StartQueryOrdersExpress).Start();
    }

    private void btnStopExpressQuery_Click(object sender, EventArgs e)
    {
        gIsExitQueryExceptExpress = true;
    }

    private void btnExportExpress_Click(object sender, EventArgs e)
    {
        new ExportExcelHelper(ExportExcelHelper.TypeAbnormalLogistics).ExportExcelForExpress(list_express);
    }

    /// <summary>The shop's order numbers of the last days.</summary>
    private static List<string> GetShopOrderList(MallAccountData account, int days)
    {
        // The window runs from now minus the given days to now. Only the first page of 100 is
        // asked for, so at most 100 orders come back, e.g. for days = 7, the last week's first
        // 100.
        JObject query = new JObject
        {
            ["mallId"] = account.MallID,
            ["groupStartTime"] = AppCommonUtils.GetQueryDateTime(DateTime.Now.AddDays(-days)),
            ["groupEndTime"] = AppCommonUtils.GetQueryDateTime(DateTime.Now),
            ["pageNumber"] = 1,
            ["pageSize"] = 100
        };
        string reply = AppCommonUtils.MallPostData(SysUrl.GetShopOrderListUrl(), query.ToString(), account.MallCookie);
        // A failed reply gives an empty list, which the caller reports as having no orders to
        // check.
        if (!AppCommonUtils.IsResultSuccess(reply))
        {
            return new List<string>();
        }
        return JToken.Parse(reply)["result"]["pageItems"].Select(o => o.Value<string>("order_sn")).ToList();
    }

    /// <summary>Reads each order's express track and lists the orders whose track shows a fault.</summary>
    private void Express_QueryOrderException(List<string> OrderList, string MallID)
    {
        // First throws when no stored account has this ID, so the account must still be in
        // mUserCookies when the thread starts.
        MallAccountData account = mUserCookies.First(o => o.MallID == MallID);
        foreach (string orderId in OrderList)
        {
            if (gIsExitQueryExceptExpress)
            {
                return;
            }
            string reply = AppCommonUtils.MallPostDataNoParameter(SysUrl.GetOrderExpressTrackInfoUrl(orderId), account.MallCookie);
            ExpressData data = new ExpressData { OrderID = orderId };
            if (!AppCommonUtils.IsResultSuccess(reply))
            {
                // An empty reply is recorded as SearchFail; any other failed reply records its
                // errorMsg text.
                data.QueryFailure = reply == "" ? LogisticsInfo.InfoConstString.SearchFail : JToken.Parse(reply).Value<string>("errorMsg");
            }
            else
            {
                JToken track = JToken.Parse(reply)["result"];
                data.GoodsID = track.Value<string>("goodsId");
                data.ExpressID = track.Value<string>("trackingNumber");
                data.Express_Company = track.Value<string>("shippingName");
                data.Express_Address = track.Value<string>("receiveAddress");
                // The "info" text of each trace forms the trace list that ResolveLogisticsStatus
                // grades.
                LogisticsInfo info = new LogisticsInfo(data.ExpressID, data.Express_Company, track["traces"].Select(o => o.Value<string>("info")).ToList());
                data.QueryFailure = ResolveLogisticsStatus(info);
                // Normal tracks are skipped, so only faults and failed lookups reach the grid and
                // the export list.
                if (data.QueryFailure == LogisticsInfo.InfoConstString.Normal)
                {
                    continue;
                }
            }
            Invoke(new DelegateShowExpressData(ShowExpressData), data);
        }
    }

    private void ShowExpressData(ExpressData data)
    {
        list_express.Add(data);
        dgvExpress.Rows.Add(data.OrderID, data.GoodsID, data.Express_Company, data.ExpressID, data.Express_Address, data.QueryFailure);
    }

    private void btnStartEye_Click(object sender, EventArgs e)
    {
        GoodsType goodsType = new GoodsType(txtEyeOptId1.Text.Trim(), txtEyeOptId2.Text.Trim(), txtEyeOptId3.Text.Trim(), txtEyeOptName.Text.Trim(), "");
        // All three category levels and the name are required; the fifth constructor argument is
        // passed empty.
        if (goodsType.OptID == "" || goodsType.Lv2_OptID == "" || goodsType.Lv3_OptID == "" || goodsType.OptName == "")
        {
            AppCommonUtils.ShowTipsMessage("三级分类ID和分类名称都不能为空");
            return;
        }
        gIsExitEyeSearchKeywordRanking = false;
        new Thread(new EyeQueryGoodsTypeRank { formMain = this, ChooseGoodsTypeObj = goodsType }.StartQuery).Start();
    }

    private void btnStopEye_Click(object sender, EventArgs e)
    {
        gIsExitEyeSearchKeywordRanking = true;
    }

    private void btnExportEye_Click(object sender, EventArgs e)
    {
        new ExportExcelHelper(ExportExcelHelper.TypeCategoryRanking).ExportExcelForCategoryRanking(list_eye);
    }

    /// <summary>
    /// Lists the chosen category's products with their rank and paid rank at each of its three
    /// levels (first 1000 positions) and their bid. A listing that cannot be read ends the query
    /// with a message, and a stopped query leaves the rows shown as they were.
    /// </summary>
    private void EyeQueryGoodsTypeRankByGoodsTypeObj(GoodsType goodsType)
    {
        // The rows are built only from the level-3 listing, so it is kept in its own variable. The
        // listings are fetched level 3 first, then 1, then 2, each paced by GetCategoryListing's
        // delay.
        List<JToken> level3 = GetCategoryListing(goodsType.Lv3_OptID);
        List<JToken>[] levels = { GetCategoryListing(goodsType.OptID), GetCategoryListing(goodsType.Lv2_OptID), level3 };
        // Any listing that got no reply ends the query. A listing cut short by a stop is not null,
        // so that case falls through to the stop check below.
        if (levels.Contains(null))
        {
            Invoke(new Action<string>(AppCommonUtils.ShowTipsMessage), "分类商品列表" + LogisticsInfo.InfoConstString.SearchFail + "，请稍后再试");
            return;
        }
        List<GoodsNotFoundParma> list = new List<GoodsNotFoundParma>();
        foreach (JToken item in level3)
        {
            JToken group = item["group"];
            // The three ranks start at strMaxSort, so a level that does not list the product keeps
            // that value.
            GoodsNotFoundParma goods = new GoodsNotFoundParma(item.Value<string>("goods_id"), item.Value<string>("goods_name"), PluginConst.strMaxSort, PluginConst.strMaxSort, PluginConst.strMaxSort,
                "", item.Value<string>("thumb_url"), item.Value<string>("cnt"), item.Value<string>("normal_price"), item.Value<string>("market_price"),
                group.Value<string>("customer_num"), group.Value<string>("price"))
            {
                opt_name = goodsType.OptName,
                bid = item["ad"] == null ? "" : AppCommonUtils.FormatBid(item["ad"].Value<string>("bid"))
            };
            for (int level = 0; level < levels.Length; level++)
            {
                // FindIndex is zero-based and the shown rank is one-based; index 0 is shown as
                // rank 1.
                int rank = levels[level].FindIndex(o => o.Value<string>("goods_id") == goods.goods_id);
                if (rank < 0)
                {
                    continue;
                }
                // The paid rank counts the ads from the top down to this item inclusive. For
                // example, an ad item at index 4 with ads at indexes 1 and 4 gets 2. Items without
                // an ad get 0.
                int paidRank = item["ad"] == null ? 0 : levels[level].Take(rank + 1).Count(o => o["ad"] != null);
                if (level == 0) { goods.lv1_ranking = (rank + 1).ToString(); goods.lv1_directTrainRanking = paidRank; }
                if (level == 1) { goods.lv2_ranking = (rank + 1).ToString(); goods.lv2_directTrainRanking = paidRank; }
                if (level == 2) { goods.lv3_ranking = (rank + 1).ToString(); goods.lv3_directTrainRanking = paidRank; }
            }
            list.Add(goods);
        }
        // The check comes after the rows are built, so a stopped query never replaces the grid.
        if (gIsExitEyeSearchKeywordRanking)
        {
            return;
        }
        Invoke(new DelegateShowItemList(ShowEyeList), list);
    }

    /// <summary>The first 1000 positions of a category listing, in order; null when a page gets no reply.</summary>
    private List<JToken> GetCategoryListing(string optId)
    {
        List<JToken> items = new List<JToken>();
        string flip = "";
        // Two pages of 500 cap the listing at 1000 positions. A stop ends the loop early and
        // returns what was gathered.
        for (int page = 0; page < 2 && !gIsExitEyeSearchKeywordRanking; page++)
        {
            // Each page request waits gSearchDelayTime first, which paces the three listings
            // fetched back to back.
            Delay(gSearchDelayTime);
            // The offset is page × 500 (0, then 500), and the flip value from the previous reply
            // is sent along.
            string text = AppCommonUtils.PostTo(SysUrl.GetQueryGoodsTypeRankByOptID_Url(optId, page * 500, 500, flip));
            if (text == "")
            {
                // Null marks a failed fetch, as distinct from an empty listing, which returns an
                // empty list.
                return null;
            }
            JToken reply = JToken.Parse(text);
            // Carried into the next page's request.
            flip = reply["flip"].ToString();
            if (!reply["goods_list"].Any())
            {
                // An empty page means the listing has ended, so fewer than 1000 items are
                // returned.
                break;
            }
            items.AddRange(reply["goods_list"]);
        }
        return items;
    }

    private void ShowEyeList(List<GoodsNotFoundParma> items)
    {
        // Kept so btnExportEye_Click exports exactly these rows.
        list_eye = items;
        dgvEye.Rows.Clear();
        foreach (GoodsNotFoundParma goods in items)
        {
            // Each level's cell joins the rank with its formatted paid rank.
            dgvEye.Rows.Add(goods.goods_id, goods.goods_name, AppCommonUtils.FormatMoney(goods.group_price), goods.cnt,
                goods.lv1_ranking + FormatDirectTrainRanking(goods.lv1_directTrainRanking), goods.lv2_ranking + FormatDirectTrainRanking(goods.lv2_directTrainRanking),
                goods.lv3_ranking + FormatDirectTrainRanking(goods.lv3_directTrainRanking), goods.bid);
        }
    }
}
