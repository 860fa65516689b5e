/*
 * Holds the paid-search keywords of one promoted product and keeps them as a local list. On first
 * use it loads the keywords from the merchant backend and then fetches each keyword's average
 * click cost in a second request. MallAccount, GoodsPlanID and GoodsID must be set before the list
 * is first touched, because the lazy loader reads them. The edit, add and delete methods change
 * only the local list. UpdateKeywordBidById is the one call that writes a bid back to the backend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace App.PddShortcutKit.GoodsQuery
{
    //这个是获取的后台数据，还有一些信息后台没有，所以还要查询
    public class GoodsPlanKeywordManager
    {

        /// <summary>
        /// Stays null until the GoodsPlanKeywordList getter first runs; after that it is never null
        /// again, even if that first load threw.
        /// </summary>
        private List<GoodsPlanKeyword> mGoodsPlanKeywordList;
        private string mGoodsID;
        private string mPlanID;
        private string mUnitID;
        private string mGoodsPlanID;
        private MallAccountData mMallAccount;               //拼多多账号数据
        public string GoodsID
        {
            get { return mGoodsID; }
            set { mGoodsID = value; }
        }
        public string PlanID
        {
            get { return mPlanID; }
            set { mPlanID = value; }
        }
        public string UnitID
        {
            get { return mUnitID; }
            set { mUnitID = value; }
        }
        public string GoodsPlanID
        {
            get { return mGoodsPlanID; }
            set { mGoodsPlanID = value; }
        }
        public MallAccountData MallAccount
        {
            set { mMallAccount = value; }
            get { return mMallAccount; }
        }
        /// <summary>
        /// Both events are raised only by QueryDirectTrainRanking; the other methods return results
        /// or throw instead.
        /// </summary>
        public event OnQueryGoodsPlanKeywordCompleted OnQueryCompleted;      //查询完成的事件
        public event OnError OnErrorEvent;                                                           //查询出错啦
        public List<GoodsPlanKeyword> GoodsPlanKeywordList
        {
            get {
                // The list is created before Query runs because Query clears and fills this same
                // field. If Query throws, the empty list stays assigned, so later reads return it
                // empty and do not retry the load.
                if (mGoodsPlanKeywordList == null)
                {
                    mGoodsPlanKeywordList = new List<GoodsPlanKeyword>();
                    Query();
                }     
                return mGoodsPlanKeywordList;
            }
        }

        //获取关键词对象数据
        private GoodsPlanKeyword GetKeywordDataByKeyword(string keyword)
        {
            // Goes through the property, so the first lookup triggers the load. The match is an
            // exact, case-sensitive string compare, and with duplicate words the first one in the
            // list wins.
            foreach (GoodsPlanKeyword item in this.GoodsPlanKeywordList)
            {
                if (item.Keyword.Equals(keyword))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 编辑关键词的出价
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="editBid"></param>
        /// <returns></returns>
        public bool EditKeywordBidByKeyword(string keyword, int editBid)
        {
            // Only the in-memory bid changes; nothing is sent to the backend.
            var item = this.GetKeywordDataByKeyword(keyword);
            if (item == null)
            {
                return false;
            }
            item.Bid = editBid;
            return true;
        }

        /// <summary>
        /// 编辑关键词的出价
        /// </summary>
        /// <param name="keywordId"></param>
        /// <param name="editBid"></param>
        /// <returns></returns>
        public bool EditKeywordBidByKeywordId(string keywordId, int editBid)
        {
            // Looks up by keyword id instead of by word; like the word-based version, it changes
            // only the local list.
            var item = this.GoodsPlanKeywordList.FirstOrDefault(o => o.KeywordId.Equals(keywordId));
            if (item == null)
            {
                return false;
            }
            item.Bid = editBid;
            return true;
        }


        /// <summary>
        /// 根据关键词修改竞价
        /// </summary>
        /// <param name="keywordId"></param>
        /// <param name="editBid"></param>
        public void UpdateKeywordBidById(string keywordId,int editBid)
        {
            // Sends one keyword's new bid to the backend and never touches the local list, so a
            // caller who wants both must also call one of the Edit methods.
            string u = SysUrl.GetUpdateKeywordsUrl();
            // mallId, keywordId and bid are filled in without quotes, so each must already be
            // valid JSON number text, or the request body is not valid JSON.
            string data = "{\"mallId\": [mallid], \"keywords\": [{\"keywordId\": [keyid], \"bid\": [bid]}]}";
            data = data.Replace("[mallid]", MallAccount.MallID);
            data = data.Replace("[keyid]", keywordId);
            data = data.Replace("[bid]", editBid.ToString());
            string result = AppCommonUtils.MallPostDataWithJsonParameter(u, data, this.MallAccount.MallCookie);
            if (!AppCommonUtils.IsResultSuccess(result))
            {

                // On failure the backend reply is parsed and its errorMsg is placed in the thrown
                // exception; a reply that is not JSON makes Parse throw instead.
                JToken returnT = JToken.Parse(result);
                throw new Exception(string.Format("{0}{1}","调用拼多多后台服务出问题啦,问题描述:\r\n", returnT["errorMsg"]));
            }
        }

        /// <summary>
        ///修改关键词,仅仅改出价
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool EditKeyword(GoodsPlanKeyword item)
        {
            // Finds the stored entry by word and copies only Bid from the given object; its other
            // fields are ignored.
            GoodsPlanKeyword source = this.GetKeywordDataByKeyword(item.Keyword);
            if (source == null)
            {
                return false;
            }
            source.Bid = item.Bid;
            return true;
        }

        /// <summary>
        /// 添加新的关键词
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddKeyword(GoodsPlanKeyword item)
        {
            // The lookup goes through the property, so it also ensures the list is loaded and
            // non-null before Add uses the field directly. A word that is already present is
            // refused.
            if (this.GetKeywordDataByKeyword(item.Keyword) != null)
            {
                return false;
            }
            mGoodsPlanKeywordList.Add(item);
            return true;
        }
        /// <summary>
        /// 删除关键词
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public bool DeleteKeyword(string keyword)
        {
            GoodsPlanKeyword removeItem = this.GetKeywordDataByKeyword(keyword);
            if (removeItem == null)
            {
                return false;
            }
            // Removes only the first entry with this word, and only from the local list.
            this.GoodsPlanKeywordList.Remove(removeItem);
            return true;
        }

       /// <summary>
       /// Replaces the list contents with the backend's keywords for GoodsPlanID, then fills AvgBid
       /// from a second lookup. A keyword that gets no match keeps AvgBid "0".
       /// </summary>
       private void Query()
        {
          

            string u = SysUrl.GetGoodsKeywordsUrl_V3();
            // unitId is quoted and filled from GoodsPlanID; mallId is unquoted, so it must be
            // numeric text.
            string data = "{\"unitId\": \"[planGoodsId]\", \"mallId\":[mallId], \"beginDate\":\"[startDay]\", \"endDate\":\"[endDay]\"}";
            DateTime d = DateTime.Now;
            // The report window runs from yesterday to today in local time, both as yyyy-MM-dd.
            string startDay = d.AddDays(-1).ToString("yyyy-MM-dd");
            string endDay = d.ToString("yyyy-MM-dd");
            data = data.Replace("[planGoodsId]", GoodsPlanID);
            data = data.Replace("[mallId]", MallAccount.MallID);
            data = data.Replace("[startDay]", startDay).Replace("[endDay]", endDay);

            string result = AppCommonUtils.MallPostData(u, data, MallAccount.MallCookie);
            if (!AppCommonUtils.IsResultSuccess(result))
            {

                
                // A failed first call is retried once with the same body. Only a second failure
                // throws, and it leaves the list as it was, because Clear has not run yet.
                result = AppCommonUtils.MallPostData(u, data, MallAccount.MallCookie);

                if (!AppCommonUtils.IsResultSuccess(result))
                {
                    throw new Exception( "拼多多帐号登录过期或者后台可能故障啦!");
                }

            }
            JToken returnD = JToken.Parse(result);
            // The keyword entries are the items of the reply's result array.
            returnD = returnD["result"];
            mGoodsPlanKeywordList.Clear();
            var keyList = new List<string>();
            foreach (JToken item in returnD)
            {
                string keyid = item.Value<string>("keywordId");
                string keyWord = item.Value<string>("word");
                var bidT = item["bid"];
                // A missing bid field leaves the bid at 0. Otherwise the bid text goes through
                // AppCommonUtils.ToInt.
                int bid = 0;
                if(bidT != null)
                {
                    bid = AppCommonUtils.ToInt(bidT.ToString());
                }
               
                GoodsPlanKeyword gpk = new GoodsPlanKeyword();
                gpk.Keyword = keyWord;
                gpk.KeywordId = keyid;
                gpk.Manual = 0;
                gpk.Bid = bid;
                // Placeholder values: AvgBid is overwritten below when a quota match exists, and
                // DirectTrainRanking starts at 999, the same value QueryGoods returns when the
                // product is not found.
                gpk.AvgBid = "0";
                keyList.Add(keyWord);
                gpk.DirectTrainRanking = 999;
                mGoodsPlanKeywordList.Add(gpk);
            }
            // The words are gathered in list order so that all of them can be sent in one quota
            // request.
            returnD = GetKeywordsQuotaInfo(keyList);

            //平均点击花费
            foreach (GoodsPlanKeyword item in mGoodsPlanKeywordList)
            {
                if (returnD != null)
                {
                    // Quota entries are matched back by word, not by id; for each keyword the
                    // first entry with the same word is used.
                    var temp = returnD.FirstOrDefault(o => o.Value<string>("word").Equals(item.Keyword));
                    if (temp != null)
                    {
                        item.AvgBid = temp["avgBid"].ToString();
                    }
                }
            }
        }
       /// <summary>
       /// 查询关键词的平均点击花费
       /// </summary>
       /// <param name="keywordList"></param>
       /// <returns></returns>
        private JToken GetKeywordsQuotaInfo(List<string> keywordList)
        {
            // Returns the reply's result token for the given words, or null when the call reports
            // failure or anything throws. Query treats null as "leave every AvgBid at 0".
            try
            {
                JToken argsObj = JToken.Parse("{}");
                argsObj["goodsId"] = GoodsID;
                argsObj["mallId"] = MallAccount.MallID;
                JArray waryArray = new JArray();
                argsObj["words"] = waryArray;
                foreach (string item in keywordList)
                {
                    waryArray.Add(item);
                }
                string result =  AppCommonUtils.MallPostDataWithJsonParameter(SysUrl.GetQueryKeywordInfoByKeywordsNewUrl(), argsObj.ToString(),this.MallAccount.MallCookie );

                // argsObj is reused for the parsed reply, so it is reset to null first and ends up
                // null unless the call succeeded.
                argsObj = null;
                if (AppCommonUtils.IsResultSuccess(result))
                {
                    argsObj = JToken.Parse(result);
                    argsObj = argsObj["result"];
                    return argsObj;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Uses the loaded list (loading it if needed), sets every keyword's DirectTrainRanking to
        /// the paid rank QueryGoods finds for this goods and that keyword (999 when it finds none),
        /// then hands the list to OnQueryCompleted. Any exception, including one from a first
        /// lazy load, reaches subscribers only as its message through OnErrorEvent.
        /// </summary>
        public  void QueryDirectTrainRanking()
        {
            try
            {
                QueryGoods queryGoods = new QueryGoods();
                queryGoods.GoodsID = this.GoodsID;
                foreach (GoodsPlanKeyword item in this.GoodsPlanKeywordList)
                {
                    queryGoods.Keyword = item.Keyword;
                    item.DirectTrainRanking = queryGoods.QueryDirectTrainRank();
                }

                if (OnQueryCompleted != null)
                {
                    OnQueryCompleted(this.GoodsPlanKeywordList);
                }
            }
            catch (Exception e)
            {
                if (OnErrorEvent != null)
                {
                    OnErrorEvent(e.Message);
                }
            }
        }

        /// <summary>
        /// Builds one JSON object with a fixed top-level bid of 1000, a keywords array holding
        /// manual, word, keywordId and bid for each entry, plus planId and planGoodsId from this
        /// manager.
        /// </summary>
        private string ToJsonText()
        {
            JToken returnObject = JToken.Parse("{}");
            returnObject["bid"] = 1000;
            JArray jArray = new JArray();
            foreach (GoodsPlanKeyword item in GoodsPlanKeywordList)
            {
                JToken keywordJT = JToken.Parse("{}");
                keywordJT["manual"] = item.Manual;
                keywordJT["word"] = item.Keyword;
                keywordJT["keywordId"] = item.KeywordId;
                keywordJT["bid"] = item.Bid;
                jArray.Add(keywordJT);
            }
            returnObject["keywords"] = jArray;
            returnObject["planId"] = PlanID; 
            returnObject["planGoodsId"] = GoodsPlanID;
            return returnObject.ToString();
        }
    }
}
