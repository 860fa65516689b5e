/*
 * Finds where one product ranks among the paid-search results for a keyword, and reads how many
 * group-buys are open for a product. Set GoodsID and Keyword, either through the two-argument
 * constructor or the properties, before calling QueryDirectTrainRank. Failures never reach the
 * caller. Ranking falls back to 999 and the group count falls back to 0.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;


namespace App.PddShortcutKit.GoodsQuery
{
    /// <summary>
    /// 商品查询,利用搜索词去查询
    /// </summary>
    public class QueryGoods
    {
        private string mKeyword;
        private string mGoodsID;
        private bool mPddUIDMode;
        public bool PddUIDMode
        {
            set { mPddUIDMode = value; }
            get { return mPddUIDMode; }
        }
        public string Keyword
        {
            set { mKeyword = value; }
            get { return mKeyword; }
        }

        public string GoodsID
        {
            set { mGoodsID = value; }
            get { return mGoodsID; }
        }

        /// <summary>
        /// Both fields start at empty strings and are then overwritten with the arguments, so a
        /// null argument ends up stored as null.
        /// </summary>
        public QueryGoods(string goodsId, string keyword)
        {
            mKeyword = "";
            mGoodsID = "";

            mGoodsID = goodsId;
            mKeyword = keyword;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public QueryGoods()
        {
            mKeyword = "";
            mGoodsID = "";
            this.PddUIDMode = false;
        }


        /// <summary>
        /// 返回值
        /// </summary>
        /// <returns>返回列表,没有的话是null</returns>
        private JToken QueryGoodsList()
        {
            // Returns the items array of the search reply for mKeyword. An empty reply gives null,
            // and so does a reply without an items field, so the retry loop treats both as
            // failure.
            string result = "";
            SysUrl.GetPddUID();
            result = AppCommonUtils.GetJsonData(SysUrl.GetKeywordSearchExUrl(mKeyword, 1, 500, "", "0"));
            if (string.IsNullOrEmpty(result))
            {
                return null;
            }
            return JToken.Parse(result)["items"];
        }


        /// <summary>
        /// 查询直通排名
        /// </summary>
        /// <returns></returns>
        public int QueryDirectTrainRank()
        {
            try
            {
                int queryCount = 0;
                JToken result = null;

                // Makes at most two attempts and waits 500 ms after each failed one, including the
                // last.
                for (int i = 0; i < 2; i++)
                {
                    result = QueryGoodsList();
                    if (result != null)
                    {
                        break;
                    }
                    Thread.Sleep(500); //休眠500毫秒
                }

                // 999 is the single "not ranked" result, used for no reply, an empty result, a
                // product not found and any exception.
                if (result == null)
                {
                  
                    return 999;
                }
                if (result.Count() < 1)
                {
                    
                    return 999;
                }
                // Only items that AppCommonUtils.IsDirectTrain accepts are counted, so the rank is
                // 1-based among paid items. Example: if the items are [normal, paid(other),
                // paid(this product)], the result is 2.
                foreach (JToken item in result)
                {
                    // Checked before each item, so once 52 paid items have been counted the next
                    // item ends the search with 999. The largest rank that can be returned is 52.
                    if (queryCount > 51)
                    {
                        
                        return 999;//三页都没有找到
                    }
                    if (AppCommonUtils.IsDirectTrain(item.ToString()))
                    {
                        queryCount++;
                        if (item.Value<string>("goods_id").Equals(this.mGoodsID))
                        {
                            return queryCount;
                        }
                    }
                }
                
                return 999;
            }
            catch
            {
               
                return 999;
            }
        }

        /// <summary>
        /// 查询拼团的总数
        /// </summary>
        /// <returns></returns>
        public int QueryOpenGroupTotal()
        {
           

            try
            {
                // Returns the total field of the open-group reply for GoodsID. An empty reply or
                // any exception during the request or parsing gives 0, so 0 also means the count
                // could not be read.
                string data = AppCommonUtils.GetJsonData(SysUrl.GetGoodsOpenGroupInfoUrl(GoodsID));
                if (string.IsNullOrEmpty(data))
                {
                    return 0;
                }
                JToken returnT = JToken.Parse(data);
                return returnT.Value<int>("total");
            }
            catch
            {
                return 0;
            }

          
        }
    }
}
