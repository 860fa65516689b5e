/*
 * Runs the form's long-lived ranking monitors, the license check on start-up and the shutdown.
 * Search_Goods_StatisticsDataOfPlatform works over the category grid and QueryKeywordRank_Start
 * over the keyword grid. Both run on worker threads, re-query every row, then count down a refresh
 * period while polling flags set elsewhere, which ask for extra work at once. Results are written
 * to the SQLite store through a new SqliteHelper per write, and to the grids through Invoke. The
 * gIsContinue… flags end the loops, and TerminateApp clears every run flag before exiting.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Plugin.Common;
using Plugin.PDD;
using System.ComponentModel.Design;
using System.Deployment.Internal;
using System.Windows.Forms.DataVisualization.Charting;


    public partial class Form1 : Form
    {

        /// <summary>
        /// Reads up to two 500-item pages of the level-3 listing and fills the level-3 rank, paid
        /// rank and bid of each product in notFoundList it finds, saving and showing each one. When
        /// every page was read, products still marked with gRankingChooseError and no level-3 rank
        /// are labelled by which category choice missed them, and recorded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Search_QueryGroupGoodsRankingList_ProThread(GoodsType qType, List<GoodsNotFoundParma> notFoundList)
        {
            String currentStatus = "状态：正在更新分类为【" + qType.OptName + "】的所有商品ID的【三级排名】。。。。";

            UpdateStatusControlText(currentStatus);

            String flip = "";

            int currentPageCount = 0;
            // The page size of each request; currentPageCount is the offset, which grows by this
            // size.
            int allPageCount = 500; // 最多只能设置为 500
            int index = 0;
            // Two pages of 500 cap the search at the first 1000 positions.
            int checkMaxCountRenshu = 2;

            String server_time = "";

            int goodsTotal = 0; //记录直通车商品总数
            int allGoodsCount = 0;
            bool isQueryFailed = false;

            for (index = 0; index < checkMaxCountRenshu; index++)
            {
                try
                {
                    Delay(gSearchDelayTime);

                    if (!gIsContinueSearchRanking)
                        return;

                    // The flip value from the previous page is passed on, and the offset starts at
                    // 0.
                    var jdata = AppCommonUtils.PostTo(SysUrl.GetQueryGoodsTypeRankByOptID_Url(qType.Lv3_OptID, currentPageCount, allPageCount, flip));
                    var json = JToken.Parse(jdata);

                    flip = json["flip"].ToString();

                    server_time = json.Value<string>("server_time");

                    var itemList = json["goods_list"];

                    int itemCount = itemList.Count();
                    if (itemCount <= 0)
                    {
                        break;
                    }


                    bool isNotFoundAnyGoodsID = true;

                    for (int i = 0; i < notFoundList.Count; ++i)
                    {
                        var search_goods_id = notFoundList[i].goods_id.ToString();

                        // A quick text scan of the raw reply for "goods_id": followed by the ID
                        // without quotes, done before parsing item by item. Only one hit is needed
                        // to process the page.
                        if (jdata.Contains("\"goods_id\":" + search_goods_id))
                        {
                            isNotFoundAnyGoodsID = false; //当前页包含需要查询的商品ID
                            break;
                        }
                    }

                    if (isNotFoundAnyGoodsID)
                    {
                        //当前页没有需要查询的商品ID，只累计商品数量，则跳过
                        currentPageCount += allPageCount;
                        // A page without wanted IDs still adds its item count and ad count, so
                        // ranks on later pages stay absolute. For example, page 1 with 500 items
                        // and 12 ads puts the third item of page 2 at rank 503.
                        allGoodsCount += itemCount;
                        // Counts the ads on the page from the raw text; see
                        // GetCurrentPageDirectTrainGoodsTotal.
                        goodsTotal += GetCurrentPageDirectTrainGoodsTotal(jdata);
                        continue;
                    }

                    for (int i = 0; i < itemCount; ++i)
                    {
                        if (!gIsContinueSearchRanking)
                            return;

                        var itemJson = itemList[i];
                        var goods_id = itemJson.Value<String>("goods_id");

                        if (IsDirectTrain(itemJson.ToString()))
                        {
                            // Counts the ads down to and including this item, so for an ad item
                            // the running total becomes its paid rank.
                            goodsTotal = goodsTotal + 1;
                        }

                        allGoodsCount = allGoodsCount + 1;

                        // A linear search for the first entry with this ID. Ending with j_temp
                        // equal to the count means the item is not wanted.
                        int j_temp = 0;
                        for (; j_temp < notFoundList.Count; ++j_temp)
                        {
                            if (notFoundList[j_temp].goods_id.Equals(goods_id))
                            {
                                break;
                            }
                        }

                        if (j_temp >= notFoundList.Count)
                        {
                            continue;
                        }

                        // The one-based absolute position, since allGoodsCount was increased for
                        // this item just above.
                        int current_sort_order = allGoodsCount;

                        String goods_name = itemJson.Value<String>("goods_name").Replace("\'", "").Trim().Replace("\"", "").Replace("\'", "");
                        String thumb_url = itemJson.Value<String>("thumb_url").Replace("\\", "").Replace("\"", "").Replace("\'", "");

                        string cnt = itemJson.Value<String>("cnt");
                        string normal_price = itemJson.Value<String>("normal_price");

                        string market_price = itemJson.Value<String>("market_price");
                        var groupInfo = itemJson["group"];
                        string customer_num = groupInfo.Value<String>("customer_num");
                        string price = groupInfo.Value<String>("price");


                        // The level-1 and level-2 ranks are kept as they were; only level 3 is set
                        // here.
                        String lv1_landing_page = notFoundList[j_temp].lv1_ranking;
                        String lv2_landing_page = notFoundList[j_temp].lv2_ranking;
                        String lv3_landing_page = Convert.ToString(current_sort_order);

                        notFoundList[j_temp].lv1_ranking = lv1_landing_page;
                        notFoundList[j_temp].lv2_ranking = lv2_landing_page;
                        notFoundList[j_temp].lv3_ranking = lv3_landing_page;


                        notFoundList[j_temp].goods_name = goods_name;

                        // Only ad items get a level-3 paid rank and a bid. Other entries keep
                        // their earlier values, which are copied into gInfo.
                        if (IsDirectTrain(itemJson.ToString()))
                        {
                            notFoundList[j_temp].lv3_directTrainRanking = goodsTotal;
                            var adJson = itemJson["ad"];
                            string bid = adJson.Value<String>("bid");
                            notFoundList[j_temp].bid = AppCommonUtils.FormatBid(bid);
                        }

                        GoodsNotFoundParma gInfo = new GoodsNotFoundParma(goods_id, goods_name,
                            lv1_landing_page, lv2_landing_page, lv3_landing_page,
                            server_time, thumb_url, cnt, normal_price, market_price,
                            customer_num, price)
                        {
                            lv1_directTrainRanking = notFoundList[j_temp].lv1_directTrainRanking,
                            lv2_directTrainRanking = notFoundList[j_temp].lv2_directTrainRanking,
                            lv3_directTrainRanking = notFoundList[j_temp].lv3_directTrainRanking,
                            bid = notFoundList[j_temp].bid
                        };

                        if (skinDataGridView1.InvokeRequired)
                        {
                            Invoke((new DelegateShowItem(UpdateGoodsTypeGrid)), gInfo);
                        }
                        else
                        {
                            UpdateGoodsTypeGrid(gInfo);
                        }

                        // Each save opens its own helper and closes it straight after.
                        SqliteHelper sqliteHelper = new SqliteHelper();
                        sqliteHelper.Initilize();
                        sqliteHelper.SaveSinglePriceAndRanking(gInfo);
                        sqliteHelper.Close();

                    }

                    int indexCheck = 0;

                    indexCheck = 0;
                    // Stops paging once no entry still has strMaxSort as its level-3 rank, which
                    // saves the second request.
                    for (; indexCheck < notFoundList.Count; ++indexCheck)
                    {
                        if (notFoundList[indexCheck].lv3_ranking.Equals(PluginConst.strMaxSort))
                        {
                            break;
                        }
                    }
                    if (indexCheck >= notFoundList.Count)
                    {
                        break;
                    }

                    currentPageCount += allPageCount;

                }
                catch
                {
                    // A failure moves on to the next index without advancing the offset, so the
                    // same position is asked for again. The flag stays set even if that retry
                    // succeeds.
                    isQueryFailed = true;
                }
            }

            // A page that could not be fetched or read leaves the unfound products unknown, not wrongly classified.
            if (isQueryFailed)
            {
                return;
            }

            //检查列表中的【排名错误】的商品列表
            for (int j = 0; j < notFoundList.Count; j++)
            {
                // Only entries whose name is still the gRankingChooseError marker are labelled.
                if (!notFoundList[j].goods_name.Equals(PluginConst.gRankingChooseError))
                {
                    continue;
                }


                var lv1_landing_page = notFoundList[j].lv1_ranking.ToString();
                var lv2_landing_page = notFoundList[j].lv2_ranking.ToString();
                var lv3_landing_page = notFoundList[j].lv3_ranking.ToString();

                var goods_id = notFoundList[j].goods_id.ToString();

                String goods_name = PluginConst.gRankingChooseError;

                String checkStr = PluginConst.strMaxSort;

                // Example: ranks (5, strMaxSort, strMaxSort) give the level-2-and-3 label, (5, 8,
                // strMaxSort) give the level-3 label, and all three strMaxSort keep the marker.
                // Any other mix leaves the marker as well.
                if (!lv1_landing_page.Equals(checkStr)
                    && lv2_landing_page.Equals(checkStr)
                    && lv3_landing_page.Equals(checkStr))
                {
                    goods_name = "二级和三级分类选错";
                }
                else if (!lv1_landing_page.Equals(checkStr)
                    && !lv2_landing_page.Equals(checkStr)
                    && lv3_landing_page.Equals(checkStr))
                {
                    goods_name = "三级分类选错";
                }
                else if (lv1_landing_page.Equals(checkStr)
                    && lv2_landing_page.Equals(checkStr)
                    && lv3_landing_page.Equals(checkStr))
                {
                    goods_name = PluginConst.gRankingChooseError;
                }

                // Records only entries missing at level 3 whose label contains the wrong-choice
                // text. The all-missing case is recorded only if the marker text itself contains
                // it.
                if (!lv3_landing_page.Equals(checkStr) || !goods_name.Contains("选错"))
                {
                    continue;
                }

                GoodsNotFoundParma gInfo =
                    new GoodsNotFoundParma(goods_id,
                        goods_name,
                        lv1_landing_page,
                        lv2_landing_page, lv3_landing_page,
                        server_time, "", "", "", "", "", "");

                SqliteHelper sqliteHelper = new SqliteHelper();
                sqliteHelper.Initilize();
                // The existence check keeps one record per product and rank triple.
                bool isExists = sqliteHelper.IsExistsRecord(goods_id, lv1_landing_page, lv2_landing_page, lv3_landing_page, "");
                if (!isExists)
                {
                    sqliteHelper.SaveSinglePriceAndRanking(gInfo);
                }

                sqliteHelper.Close();


                if (skinDataGridView1.InvokeRequired)
                {
                    Invoke((new DelegateShowItem(UpdateGoodsTypeGrid)), gInfo);
                }

            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchWorking_AllGoodsIDList(List<GoodsType> qType)
        {
            for (int i = 0; i < qType.Count; ++i)
            {
                DataGridViewRow newFav = new DataGridViewRow();
                newFav.CreateCells(skinDataGridView1);
                skinDataGridView1.Rows.Add(newFav);

                // The index of the row just appended.
                var rowIndex = skinDataGridView1.Rows.Count - 1;

                string status = PluginConst.gWaitSearchRanking;
                string emtpyText = "";
                var goodsTypeData = qType[i];
                AddRecordToSearchWorkingMainTable(
                           rowIndex,
                           goodsTypeData.OptName,
                           goodsTypeData.GoodsID,
                           status,
                           emtpyText, emtpyText,
                           emtpyText, emtpyText, emtpyText,
                           emtpyText, emtpyText, emtpyText);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SearchWorking_GoodsIDList(List<GoodsKeywordData> qType)
        {
            for (int i = 0; i < qType.Count; ++i)
            {
                DataGridViewRow newFav = new DataGridViewRow();
                newFav.CreateCells(dgvKeywordRankingGoodsList);
                dgvKeywordRankingGoodsList.Rows.Add(newFav);
                var rowIndex = dgvKeywordRankingGoodsList.Rows.Count - 1;

                string status = PluginConst.gWaitSearchRanking;
                string emtpyText = "";

                var keywordData = qType[i];
                string key = keywordData.keywordText;
                string goods_id = keywordData.goods_id;
                AddRecordToSearchWorkingQueryKeywordTable(
                                            rowIndex,
                                            key,
                                            goods_id,
                                            emtpyText,
                                            status, emtpyText,
                                            emtpyText, emtpyText,
                                            emtpyText, emtpyText,
                                            emtpyText);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTimeString(int seconds)
        {
            DateTime start = new DateTime(1970, 1, 1);
            var dateTime = start.AddSeconds(seconds);
            var hour = dateTime.Hour.ToString("00");
            var minute = dateTime.Minute.ToString("00");
            var second = dateTime.Second.ToString("00");

            return hour + ":" + minute + ":" + second;
        }

        #region 监控中心
        /// <summary>
        /// The category monitor loop. Each pass queries every distinct category in the grid once,
        /// with all of its products together, then counts down CurrentSearchDelayRefreshTime
        /// seconds. During the countdown it serves queued additions, batch refreshes and single-row
        /// refreshes as their flags appear. It returns when gIsContinueSearchRanking turns false,
        /// and the finally block resets the status label and buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Search_Goods_StatisticsDataOfPlatform()
        {

            // Before the first pass, waits up to gStartSearchWaitSeconds seconds, checking the
            // stop flag once a second.
            if (gIsExitQueryKeywordRank)
            {
                //第一次启动关键字查询软件，需要额外等待此函数执行完毕，再进行软件数据的刷新等处理

                for (int i = 0; i < gStartSearchWaitSeconds; i++)
                {
                    Thread.Sleep(1000);
                    if (gIsContinueSearchRanking == false)
                    {
                        break;
                    }
                }
            }

            try
            {
                while (gIsContinueSearchRanking)
                {
                    try
                    {
                        // The row count is read once per pass; rows added during the pass wait for
                        // the next one.
                        var rowsTotal = skinDataGridView1.Rows.Count;

                        List<String> searchWorkingList = new List<String>();

                        List<String> wantcheckGoodsIDList = new List<string>();

                        int searchLimitCount = 0;

                        for (int i = 0; i < rowsTotal; i++)
                        {
                            if (gIsContinueSearchRanking == false)
                            {
                                return;
                            }

                            searchLimitCount++;
                            // After every gSearchLimitTimesNeedDelay rows, pauses
                            // gQueryKeywordRankingDelayTime milliseconds to pace the requests.
                            if (searchLimitCount > gSearchLimitTimesNeedDelay)
                            {
                                searchLimitCount = 0;
                                Delay(gQueryKeywordRankingDelayTime);
                            }

                            var currentGoodsId = Search_GetPCTableViewGoodsIDCell(i);
                            var currentOptName = Search_GetPCTableViewOptNameCell(i);

                            // Each category is handled once per pass, at its first row, since that
                            // visit already covers every row of the category.
                            if (searchWorkingList.Contains(currentOptName) == true)
                            {
                                //编辑盘里面还包含有同分类的商品，此处需要跳过！
                                continue;
                            }

                            searchWorkingList.Add(currentOptName);

                            wantcheckGoodsIDList.Clear();

                            //找出老编辑盘里面有相同分类的其他要搜索的商品，也一并进行查询。
                            for (int j = 0; j < rowsTotal; j++)
                            {
                                var opt_name = Search_GetPCTableViewOptNameCell(j);
                                if (opt_name.Equals(currentOptName))
                                {
                                    var idTemp = Search_GetPCTableViewGoodsIDCell(j);
                                    wantcheckGoodsIDList.Add(idTemp);
                                }
                            }


                            SqliteHelper sqliteHelper = new SqliteHelper();
                            sqliteHelper.Initilize();
                            // The stored properties of the first row's product stand for the whole
                            // category in the refresh.
                            var opt = sqliteHelper.GetGoodsProperties(currentGoodsId);

                            sqliteHelper.Close();

                            Search_FreshSaleAndRankingData(opt, wantcheckGoodsIDList);
                        }

                        if (IsEnableRefreshConfigBox)
                        {
                            // Drains the queue one category at a time. It takes the first entry's
                            // category, gathers the IDs of all queued entries in it, and removes
                            // them before refreshing. For example, the queue A1, B1, A2 gives A
                            // with [A1, A2], then B with [B1].
                            while (waitForSearchGoodBoxList.Count > 0)
                            {
                                List<String> idList = new List<string>();
                                for (int i = 0; i < waitForSearchGoodBoxList.Count; i++)
                                {
                                    if (waitForSearchGoodBoxList[i].OptName.Equals(waitForSearchGoodBoxList[0].OptName)) idList.Add(waitForSearchGoodBoxList[i].GoodsID);
                                }


                                GoodsType waitData = waitForSearchGoodBoxList[0];
                                waitForSearchGoodBoxList.RemoveAll(o => o.OptName.Equals(waitData.OptName));

                                Search_FreshSaleAndRankingData(waitData, idList);
                            }
                            IsEnableRefreshConfigBox = false;
                        }

                        // The period is read once, so a change made during the countdown takes
                        // effect on the next pass.
                        int secondTotal = CurrentSearchDelayRefreshTime;
                        int countSeconds = secondTotal;

                        for (int i = 0; i < secondTotal; i++)
                        {
                            if (gIsContinueSearchRanking == false)
                            {
                                return;
                            }

                            if (skinDataGridView1.Rows.Count > 0)
                            {
                                string text = "状态：下次更新商品排名剩余时间【" + GetTimeString(countSeconds) + "】";

                                UpdateStatusControlText(text);
                            }
                            Thread.Sleep(1000);
                            countSeconds--;

                            // Queued additions are also served during the countdown, so new
                            // products are ranked without waiting out the period.
                            if (IsEnableRefreshConfigBox)
                            {
                                while (waitForSearchGoodBoxList.Count > 0)
                                {
                                    List<String> idList = new List<string>();
                                    for (int j = 0; j < waitForSearchGoodBoxList.Count; ++j)
                                    {
                                        if (waitForSearchGoodBoxList[j].OptName.Equals(waitForSearchGoodBoxList[0].OptName)) idList.Add(waitForSearchGoodBoxList[j].GoodsID);
                                    }


                                    GoodsType waitData = waitForSearchGoodBoxList[0];
                                    waitForSearchGoodBoxList.RemoveAll(o => o.OptName.Equals(waitData.OptName));

                                    Search_FreshSaleAndRankingData(waitData, idList);
                                }
                                IsEnableRefreshConfigBox = false;
                            }

                            // A batch request repeats the full category pass at once, then clears
                            // its flag. The countdown itself carries on.
                            if (IsEnableBatchOperation)
                            {
                                int total = skinDataGridView1.Rows.Count;

                                searchWorkingList.Clear();
                                wantcheckGoodsIDList.Clear();

                                for (int k = 0; k < total; k++)
                                {
                                    if (gIsContinueSearchRanking == false)
                                    {
                                        // A stop breaks out of the batch early; the countdown's
                                        // own check then returns.
                                        break;
                                    }

                                    var currentGoodsId = Search_GetPCTableViewGoodsIDCell(k);
                                    var currentOptName = Search_GetPCTableViewOptNameCell(k);

                                    if (searchWorkingList.Contains(currentOptName) == true)
                                    {
                                        //编辑盘里面还包含有同分类的商品，此处需要跳过！
                                        continue;
                                    }

                                    searchWorkingList.Add(currentOptName);

                                    wantcheckGoodsIDList.Clear();

                                    //找出老编辑盘里面有相同分类的其他要搜索的商品，也一并进行查询。
                                    for (int j = 0; j < total; j++)
                                    {
                                        var opt_name = Search_GetPCTableViewOptNameCell(j);
                                        if (opt_name.Equals(currentOptName))
                                        {
                                            var idTemp = Search_GetPCTableViewGoodsIDCell(j);
                                            wantcheckGoodsIDList.Add(idTemp);
                                        }
                                    }


                                    SqliteHelper sqliteHelper = new SqliteHelper();
                                    sqliteHelper.Initilize();
                                    var opt = sqliteHelper.GetGoodsProperties(currentGoodsId);
                                    sqliteHelper.Close();

                                    Search_FreshSaleAndRankingData(opt, wantcheckGoodsIDList);
                                }
                                IsEnableBatchOperation = false;
                            }

                            // A single-row refresh queries only the product at
                            // currentRefreshIndex, using its own stored properties.
                            if (IsEnableFmSearch)
                            {
                                var currentGoodsId = Search_GetPCTableViewGoodsIDCell(currentRefreshIndex);

                                SqliteHelper sqliteHelper = new SqliteHelper();
                                sqliteHelper.Initilize();
                                var opt = sqliteHelper.GetGoodsProperties(currentGoodsId);
                                sqliteHelper.Close();

                                wantcheckGoodsIDList.Clear();
                                wantcheckGoodsIDList.Add(currentGoodsId);

                                Search_FreshSaleAndRankingData(opt, wantcheckGoodsIDList);

                                IsEnableFmSearch = false;
                            }
                        }

                    }
                    catch
                    {
                        // A failed pass waits out the refresh period too, so a lasting fault does not repeat its requests at once;
                        // an add, a refresh or a stop ends the wait.
                        for (int i = 0; i < CurrentSearchDelayRefreshTime && gIsContinueSearchRanking
                            && !IsEnableRefreshConfigBox && !IsEnableBatchOperation && !IsEnableFmSearch; i++)
                        {
                            Thread.Sleep(1000);
                        }
                    }

                }

                return;

            }
            catch
            {
                return;
            }
            finally
            {
                // Resets the label and the buttons on the UI thread, and only when the loop ran on
                // another thread.
                if (skinLabel1.InvokeRequired)
                {
                    Invoke((new DelegateUpdateLabel(OnUpdateUIStatus)), skinLabel1);
                }
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpdateUIStatus(CCWin.SkinControl.SkinLabel ctl)
        {
            // Resets the given status label to the bare prefix and sets the start and stop buttons
            // of its grid. For the category label it enables btnSortAutoQuery and disables
            // skinButton36; for the keyword label it enables start and disables stop.
            ctl.Text = "状态：";

            if (skinLabel1 == ctl)
            {
                this.btnSortAutoQuery.Enabled = true;
                this.skinButton36.Enabled = false;
            }
            else if (ctl == this.lblQueryKeywordRank_StatusMessage)
            {
                btnStartQueryKeywordRank.Enabled = true;
                btnStopQueryKeywordRank.Enabled = false;
            }
        }


        /// <summary>
        /// The keyword monitor loop, built like the category loop. Each pass queries every keyword
        /// row, then counts down gQueryKeywordRefreshTime seconds. During the countdown it serves
        /// newly added goods, a start request and a manual single-row refresh. It returns when
        /// gIsContinueQueryKeywordRank turns false, and the finally block resets the label and
        /// buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryKeywordRank_Start()
        {
            // Waits up to gStartQueryKeywordWaitSeconds seconds before the first pass, unless
            // stopped.
            if (gIsExitQueryKeywordRank)
            {
                //第一次启动关键字查询软件，需要额外等待此函数执行完毕，再进行软件数据的刷新等处理

                for (int i = 0; i < gStartQueryKeywordWaitSeconds; i++)
                {
                    Thread.Sleep(1000);
                    if (!gIsContinueQueryKeywordRank)
                    {
                        break;
                    }
                }
            }

            try
            {
                while (gIsContinueQueryKeywordRank)
                {
                    int total = dgvKeywordRankingGoodsList.Rows.Count;

                    int searchLimitCount = 0;

                    for (int i = 0; i < total; i++)
                    {
                        if (!gIsContinueQueryKeywordRank)
                        {
                            return;
                        }

                        searchLimitCount++;

                        if (searchLimitCount > gSearchLimitTimesNeedDelay)
                        {
                            searchLimitCount = 0;
                            Delay(gQueryKeywordRankingDelayTime);
                        }

                        // Goods added while the pass runs are queried before the next row, and
                        // then the list and the flag are cleared.
                        if (gIsFoundMoreKeywordRankingGoodsId)
                        {
                            for (int ii = 0; ii < list_keywordRankingGoodsList.Count; ++ii)
                            {
                                var currentGoodsInfo = list_keywordRankingGoodsList[ii];
                                QueryKeywordRanking(currentGoodsInfo);
                            }

                            list_keywordRankingGoodsList.Clear();

                            gIsFoundMoreKeywordRankingGoodsId = false;
                        }

                        // Reads the row from the live grid by index, so the grid must still have
                        // that many rows.
                        GoodsKeywordData currentGoodsInfo1 = Search_GetKeyword_ID_Info(i);

                        QueryKeywordRanking(currentGoodsInfo1);
                    }

                    int secondTotal = gQueryKeywordRefreshTime;
                    int countSeconds = secondTotal;

                    for (int i = 0; i < secondTotal; i++)
                    {
                        if (!gIsContinueQueryKeywordRank)
                        {
                            return;
                        }

                        if (dgvKeywordRankingGoodsList.Rows.Count > 0)
                        {
                            string text = "状态：下次更新商品排名剩余时间【" + GetTimeString(countSeconds) + "】";

                            UpdateQueryKeywordStatusControlText(text);
                        }

                        Thread.Sleep(1000);
                        countSeconds--;


                        if (gIsFoundMoreKeywordRankingGoodsId)
                        {
                            // The throttle counter restarts for the list of added goods, which is
                            // paced like a pass.
                            searchLimitCount = 0;

                            for (int j = 0; j < list_keywordRankingGoodsList.Count; ++j)
                            {
                                searchLimitCount++;

                                if (searchLimitCount > gSearchLimitTimesNeedDelay)
                                {
                                    searchLimitCount = 0;
                                    Delay(gQueryKeywordRankingDelayTime);
                                }

                                var currentGoodsInfo = list_keywordRankingGoodsList[j];
                                QueryKeywordRanking(currentGoodsInfo);
                            }

                            list_keywordRankingGoodsList.Clear();

                            gIsFoundMoreKeywordRankingGoodsId = false;
                        }

                        // A start request runs a full pass at once, with the same pacing, then
                        // clears its flag.
                        if (gIsStartQueryKeyword)
                        {
                            int total1 = dgvKeywordRankingGoodsList.Rows.Count;

                            searchLimitCount = 0;

                            for (int j = 0; j < total1; j++)
                            {
                                if (!gIsContinueQueryKeywordRank)
                                {
                                    break;
                                }

                                searchLimitCount++;

                                if (searchLimitCount > gSearchLimitTimesNeedDelay)
                                {
                                    searchLimitCount = 0;
                                    Delay(gQueryKeywordRankingDelayTime);
                                }

                                GoodsKeywordData currentGoodsInfo = Search_GetKeyword_ID_Info(j);

                                QueryKeywordRanking(currentGoodsInfo);
                            }

                            gIsStartQueryKeyword = false;
                        }

                        if (gIsEnableManualRefreshRanking)
                        {
                            // Queries only the row at clickedGoodsIndex.
                            GoodsKeywordData currentGoodsInfo1 = Search_GetKeyword_ID_Info(clickedGoodsIndex);

                            QueryKeywordRanking(currentGoodsInfo1);

                            gIsEnableManualRefreshRanking = false;
                        }

                    }
                }

                return;

            }
            catch
            {
                return;
            }
            finally
            {
                if (lblQueryKeywordRank_StatusMessage.InvokeRequired)
                {
                    Invoke(new DelegateUpdateLabel(OnUpdateUIStatus), lblQueryKeywordRank_StatusMessage);
                }
            }
        }


        /// <summary>
        /// Searches the keyword over up to two pages of 500 results for the product. It records the
        /// product's overall position, its paid rank when it is an ad, its sales and prices, and
        /// the summed sales of the pages read. A product that is not found is recorded once as not
        /// found, with strMaxSort as its rank.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryKeywordRanking(GoodsKeywordData goodsData)
        {
            Dictionary<string, string> queryResult = new Dictionary<string, string>();

            string text = "状态：正在更新 关键字【" + goodsData.keywordText + ">>ID (" + goodsData.goods_id + ")】的排名。。。";
            UpdateQueryKeywordStatusControlText(text);

            // Used as the page size; the page number sent is index + 1.
            int currentPageCount = 500;
            int directTrainGoodsTotal = 0;
            int currentAllGoodsTotal = 0;
            int index;
            int checkMaxCountRenshu = 2;
            int totalFindCount = 0;
            string server_time = "";
            String flip = "";

            bool isEnd = false;

            int itemIndex = 0;

            // Stops after the page on which the product was found, or after two pages.
            for (index = 0; index < checkMaxCountRenshu && !isEnd; index++)
            {
                try
                {
                    if (!gIsContinueQueryKeywordRank)
                    {
                        return;
                    }

                    // A fixed 300 ms pause before each page.
                    Delay(300);

                    string url = SysUrl.GetKeywordSearchUrl(goodsData.keywordText, index + 1, currentPageCount, flip);

                    string jsonData = AppCommonUtils.GetJsonData(url);

                    var json = JToken.Parse(jsonData);

                    flip = json["flip"].ToString();

                    server_time = json.Value<string>("server_time");

                    var itemList = json["items"];

                    if (itemList.Count() <= 0)
                    {
                        break;
                    }

                    foreach (var itemDatajson in itemList)
                    {
                        var itemDataString = itemDatajson;
                        var goods_string = itemDataString.Value<String>("goods_id");
                        var sales = itemDataString.Value<int>("sales");
                        // Sums the sales of every item on the pages read, including those after
                        // the product on the same page. For example, sales of 10, 20 and 30 give
                        // 60.
                        currentAllGoodsTotal += sales;

                        bool isDentrain = IsDirectTrain(itemDatajson.ToString());

                        // Ad items are counted only up to and including the product, which gives
                        // its paid rank.
                        if (isDentrain && !isEnd)
                        {
                            directTrainGoodsTotal++;
                        }


                        if (goodsData.goods_id.Equals(goods_string) && !isEnd)
                        {

                            // itemIndex runs across pages and is never reset, so this is the
                            // one-based overall position. For example, the 3rd item of page 2
                            // gives 503. It is stored under "directTrainTotal" and passed as the
                            // rank.
                            totalFindCount = totalFindCount + itemIndex + 1;
                            isEnd = true;

                            string goods_name = itemDataString.Value<String>("goods_name").Replace("\'", "").Trim().Replace("\"", "").Replace("\'", "");

                            String thumb_url = itemDataString.Value<String>("thumb_url").Replace("\\", "").Replace("\"", "").Replace("\'", "");

                            String cnt1 = sales.ToString();

                            String normal_price1 = itemDataString.Value<String>("normal_price");
                            String price = itemDataString.Value<String>("price");

                            String directTrankRanking = totalFindCount.ToString();

                            // Records whether the found item carries an ad, which decides below
                            // whether the paid rank is kept.
                            queryResult.Add("isDirectTrain", "false");
                            if (isDentrain)
                            {
                                queryResult["isDirectTrain"] = "true";
                            }

                            queryResult.Add("goods_name", goods_name);
                            queryResult.Add("thumb_url", thumb_url);
                            queryResult.Add("sales", cnt1);
                            queryResult.Add("normal_price", normal_price1);
                            queryResult.Add("directTrainTotal", directTrankRanking);
                            queryResult.Add("price", price);

                        }

                        itemIndex++;
                    }
                }
                catch
                {
                    // A page that could not be fetched or read leaves the rank unknown, so nothing is recorded.
                    return;
                }
            }

            if (!isEnd)
            {
                // The not-found record uses gNotFoundGoodsText as the name and strMaxSort as the
                // rank, with no price or sales data.
                Eye_GoodsInfo gInfo =
                    new Eye_GoodsInfo(goodsData.keywordText, goodsData.goods_id,
                        PluginConst.gNotFoundGoodsText, PluginConst.strMaxSort,
                        server_time, "", "", "", "", "");

                SqliteHelper sqliteHelper = new SqliteHelper();
                sqliteHelper.Initilize();
                // Saved only when no matching record exists, so repeated misses leave one entry.
                var isExists = sqliteHelper.IsExistsGoodsInfo(gInfo);
                if (!isExists)
                {
                    sqliteHelper.SaveEye_GoodsInfo(gInfo);
                }
                sqliteHelper.Close();

                if (dgvKeywordRankingGoodsList.InvokeRequired)
                {
                    Invoke(new DelegateShowEyeGoodsInfo(UpdateQueryKeywordGrid), gInfo);
                }
            }
            else
            {
                Eye_GoodsInfo gInfo = new Eye_GoodsInfo(goodsData.keywordText, goodsData.goods_id,
                    queryResult["goods_name"], queryResult["directTrainTotal"],
                    server_time, queryResult["thumb_url"], queryResult["sales"], queryResult["normal_price"],
                    queryResult["price"], currentAllGoodsTotal.ToString());

                // The paid rank is 0 unless the found item is an ad.
                gInfo.DirectTrankRanking = 0;
                if (queryResult["isDirectTrain"].Equals("true"))
                {
                    gInfo.DirectTrankRanking = directTrainGoodsTotal;
                }

                SqliteHelper sqliteHelper = new SqliteHelper();
                sqliteHelper.Initilize();
                // Found results are always saved, with no existence check, so each pass adds a
                // record.
                sqliteHelper.SaveEye_GoodsInfo(gInfo);
                sqliteHelper.Close();

                if (dgvKeywordRankingGoodsList.InvokeRequired)
                {
                    Invoke(new DelegateShowEyeGoodsInfo(UpdateQueryKeywordGrid), gInfo);
                }
                else
                {
                    UpdateQueryKeywordGrid(gInfo);
                }
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetCurrentPageDirectTrainGoodsTotal(String text)
        {
            // Counts the occurrences of "ad": in the raw text from how much the text shrinks when
            // they are removed. For example, 3 occurrences of the 5-character token shorten the
            // text by 15, and 15 / 5 = 3.
            string target_string = "\"ad\":";

            int totalCount = 0;
            if (text.Contains(target_string))
            {
                string temp_string = text.Replace(target_string, "");
                totalCount = (text.Length - temp_string.Length) / target_string.Length;
            }

            return totalCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Delay(int count)
        {
            Thread.Sleep(count);
        }


        /// <summary>
        /// Checks the license with the login service at start-up. It reads the machine code, which
        /// must be 32 characters long, and sends it with the agent, the machine details and a local
        /// timestamp that the reply must echo. From the reply it sets the use right, VIP status,
        /// expiry, level and agent, offers an update link, sets the title fields and keeps the
        /// session ID. It returns false on a bad code, an error reply or a timestamp mismatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckMachineCode()
        {
            MachineCodeHelper machineCodeHelper = new MachineCodeHelper();
            var current_machinecode = machineCodeHelper.GetMachineCode();

            string machineInfo = machineCodeHelper.BuildMachineInfo();

            // The code is stored before the length check, so it is kept even when rejected.
            SoftLicenseCfg.PCMachineCode = current_machinecode;
            if (current_machinecode.Length != 32)
            {
                AppCommonUtils.ShowMessageText("机器码获取失败");
                return false;
            }

            // The reply's "t" must equal this exact string, including the local date format.
            var current_timestamp = DateTime.Now.ToString();

            HttpRequestHelper httpHelper = new HttpRequestHelper();
            // CanUse is passed by ref here, but the "mc" flag below overwrites it on every reply
            // that gets that far.
            var jsonData = httpHelper.UserLoginEx(
                SoftLicenseCfg.PCMachineCode,
                SoftLicenseCfg.AppAgent,
                machineInfo,
                current_timestamp,
                ref SoftLicenseCfg.CanUse
                );
            var json = JToken.Parse(jsonData);

            var msg = json.Value<string>("msg");
            // "0" is an error and stops the check; any value other than "1" is shown as a tip and
            // the check goes on.
            if (msg.Equals(@"0"))
            {
                var error = json.Value<string>("error");
                AppCommonUtils.ShowErrorMessage(error);
                return false;
            }
            else if (!msg.Equals(@"1"))
            {
                AppCommonUtils.ShowTipsMessage(msg);
            }

            var server_t = json.Value<string>("t");

            if (!server_t.Equals(current_timestamp))
            {
                AppCommonUtils.ShowTipsMessage("时间校验错误");
                return false;
            }

            var mc_flag = json.Value<string>("mc");
            // "0" turns use off; any other value turns it on.
            if (mc_flag.Equals("0"))
            {
                SoftLicenseCfg.CanUse = false;
            }
            else
            {
                SoftLicenseCfg.CanUse = true;
            }


            var svip_flag = json.Value<int>("svip");
            // Only ever sets VIP on; a value other than 1 leaves the earlier setting.
            if (svip_flag == 1)
            {
                SoftLicenseCfg.IsVip = true;
            }

            SoftLicenseCfg.ExpiredTime = json.Value<string>("exp_time");
            SoftLicenseCfg.ExperenceLevel = json.Value<int>("level");

            string agent_enable_flag = json.Value<string>("agent_enable");
            // An "agent_enable" of "0" replaces the agent with the one the reply names.
            if (agent_enable_flag.Equals("0"))
            {
                SoftLicenseCfg.AppAgent = json.Value<string>("new_agent_qq");
            }

            var local_new_appver = json.Value<string>("v");
            var local_new_desc_content = json.Value<string>("v_desc");
            // 版本升级信息
            local_new_appver = local_new_appver.Replace("\"", "").Replace("\'", "");
            // "0" means no update. Any other value, with quotes removed, is started as the
            // download target once the user confirms with OK.
            if (!local_new_appver.Equals("0")
                && AppCommonUtils.ShowConfimMessage("有新版本更新，是否前往下载？\r\n------\r\n更新功能：\r\n" + local_new_desc_content)
                == DialogResult.OK)
            {

                System.Diagnostics.Process.Start(local_new_appver);
            }

            PluginConst.appTitleContent = PluginConst.APP_NAME;

            PluginConst.appCheatTitleText = "";
            PluginConst.appCheatTitleValue = "";
            PluginConst.appContactText1 = "";
            PluginConst.appContactText2 = "";
            SoftLicenseCfg.CurrentSessionID = httpHelper.SessionID;
            return true;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Search_GetPCTableViewGoodsIDCell(int rowIndex)
        {
            // Throws when the row or cell value is missing. AddRecordToSearchWorkingMainTable
            // fills these cells when a row is added.
            return skinDataGridView1.Rows[rowIndex].Cells["ctl_goods_id"].Value.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string Search_GetPCTableViewOptNameCell(int rowIndex)
        {
            return skinDataGridView1.Rows[rowIndex].Cells["ctl_opt_name"].Value.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GoodsKeywordData Search_GetKeyword_ID_Info(int rowIndex)
        {
            // Builds the pair from the key and goods ID cells, which
            // AddRecordToSearchWorkingQueryKeywordTable fills.
            var row = dgvKeywordRankingGoodsList.Rows[rowIndex];

            GoodsKeywordData data = new GoodsKeywordData(
                row.Cells["ctl_q_key"].Value.ToString(),
                row.Cells["ctl_q_goods_id"].Value.ToString());

            return data;
        }

        /// <summary>
        /// Fills an existing category-grid row by column name, with the placeholder image and the
        /// action-link texts. Setting CurrentCell moves the selection to this row. Any exception is
        /// swallowed, so a missing column leaves the row partly filled without notice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRecordToSearchWorkingMainTable(int rowIndex, string opt_name, string id,
            string goods_name, string time, string normal_price, string group_price, string cnt,
            string ranking1, string ranking2, string ranking3, string optbuyArea)
        {
            try
            {
                var _row = skinDataGridView1.Rows[rowIndex];
                skinDataGridView1.CurrentCell = _row.Cells[0];
                _row.Cells["ctl_goods_thumb_url"].Value = emptyThumbImage;

                _row.Cells["ctl_opt_name"].Value = opt_name;
                _row.Cells["ctl_goods_id"].Value = id;
                _row.Cells["ctl_goods_name"].Value = goods_name;
                _row.Cells["ctl_time"].Value = time;
                _row.Cells["ctl_normal_price"].Value = normal_price;
                _row.Cells["ctl_group_price"].Value = group_price;
                _row.Cells["ctl_cnt"].Value = cnt;
                _row.Cells["ctl_ranking1"].Value = ranking1;
                _row.Cells["ctl_ranking2"].Value = ranking2;
                _row.Cells["ctl_ranking3"].Value = ranking3;

                _row.Cells["ctl_goods_web"].Value = PluginConst.gBrowserView;
                _row.Cells["ctl_del_goods"].Value = PluginConst.gDeleteMall;
                _row.Cells["ctl_history"].Value = PluginConst.gTrendOfRank;
                _row.Cells["ctl_goods_refresh"].Value = PluginConst.gRefreshRankingText;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills an existing keyword-grid row by column name, leaving its check box cleared. The
        /// selection moves to this row, and errors are swallowed as in the category version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRecordToSearchWorkingQueryKeywordTable(
            int rowIndex,
            string query_key,
            string goods_id,
            string rank,
            string goods_name,
            string time,
            string cnt,
            string normal_price,
            string group_price,
            string ranking,
            string optbuyArea)
        {
            try
            {
                var _row = dgvKeywordRankingGoodsList.Rows[rowIndex];
                dgvKeywordRankingGoodsList.CurrentCell = _row.Cells[0];
                _row.Cells["ctl_q_thumb_url"].Value = emptyThumbImage;

                _row.Cells["ctl_q_key"].Value = query_key;
                _row.Cells["ctl_q_goods_id"].Value = goods_id;

                _row.Cells["ctl_q_goods_name"].Value = goods_name;
                _row.Cells["ctl_q_time"].Value = time;

                _row.Cells["ctl_q_normal_price"].Value = normal_price;
                _row.Cells["ctl_q_group_price"].Value = group_price;
                _row.Cells["ctl_q_cnt"].Value = cnt;
                _row.Cells["ctl_q_ranking"].Value = ranking;

                _row.Cells["ctl_q_goods_web"].Value = PluginConst.gBrowserView;
                _row.Cells["ctl_q_del_goods"].Value = PluginConst.gDeleteMall;
                _row.Cells["ctl_q_history"].Value = PluginConst.gTrendOfRank;
                _row.Cells["ctl_q_refresh"].Value = PluginConst.gRefreshRankingText;


                _row.Cells["ctl_q_checked"].Value = false;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Hides the form and raises every stop or exit flag the worker loops check. It then waits
        /// 50 ms, giving those loops a moment to see the flags, before disposing the form and
        /// exiting the application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TerminateApp()
        {
            this.Hide();

            gExitSearch = true;

            gIsContinueSearchRanking = false;
            gIsContinueQueryKeywordRank = false;
            gIsExitQueryExceptExpress = true;
            StartWatchOtherMallGoodsFlag = false;
            gIsExitAutoDirectTrain = true;
            gTerminateSearch = true;
            gIsExitEyeSearchKeywordRanking = true;
            gIsExitLogisticsDownload = true;

            Thread.Sleep(50);

            if (this != null)
            {
                Dispose();
            }

            //程序直接关闭
            System.Windows.Forms.Application.Exit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowLicenseMessageBox()
        {
            AppCommonUtils.ShowTipsMessage("正式版本功能！请联系客服获取!");
        }


        /// <summary>
        /// Grades a trace list: none gives SearchFail and one gives SingleTrace. Two or more give
        /// BackupPackage when no trace shows movement, otherwise Normal. For example, two traces
        /// where the second contains "签收" give Normal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ResolveLogisticsStatus(LogisticsInfo logisticsInfo)
        {
            string r = LogisticsInfo.InfoConstString.SearchFail; //初始化（查询失败）
            if (logisticsInfo.TraceList.Count == 0)
            {
                r = LogisticsInfo.InfoConstString.SearchFail;
            }
            else if (logisticsInfo.TraceList.Count == 1)
            {
                r = LogisticsInfo.InfoConstString.SingleTrace;
            }
            else
            {
                if (ResolveHasBackupPackage(logisticsInfo))
                {
                    r = LogisticsInfo.InfoConstString.BackupPackage;
                }
                else
                {
                    r = LogisticsInfo.InfoConstString.Normal;
                }
            }

            return r;
        }

    }
