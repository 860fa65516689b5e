/*
 * A signed-in back-office account and the data classes and callbacks of the back-office calls.
 */
using System.Collections.Generic;
using System.Net;

namespace App.PddShortcutKit
{
    public delegate void OnQueryGoodsPlanKeywordCompleted(List<GoodsPlanKeyword> keywords);

    public delegate void OnError(string message);

    /// <summary>A mall's account with the cookies of its back-office session.</summary>
    public class MallAccountData
    {
        public string MallID;
        public string Account;
        public string Password;
        public CookieContainer MallCookie;

        public MallAccountData(string mallId, string account, string password, CookieContainer cookie)
        {
            MallID = mallId;
            Account = account;
            Password = password;
            MallCookie = cookie;
        }

        public override string ToString()
        {
            return MallID + " " + Account;
        }
    }

    /// <summary>One keyword of a promoted product, with its bid and average click cost.</summary>
    public class GoodsPlanKeyword
    {
        public string Keyword;
        public string KeywordId;
        public int Manual;
        public int Bid;
        public string AvgBid;
        public int DirectTrainRanking;
    }

    /// <summary>One after-sales (cancel) request.</summary>
    public class PddDataClass
    {
        public string OrderSn;
        public string GoodsID;
        public string Reason;
        public string CreatedTime;
    }

    /// <summary>One order waiting for its group; Status tells when it has succeeded.</summary>
    public class GroupOrderData
    {
        public string OrderSn;
        public string GoodsID;
        public string GoodsName;
        public string Status;
    }

    /// <summary>One ad plan with its status text.</summary>
    public class AdPlanData
    {
        public string PlanID;
        public string PlanName;
        public string Status;
    }
}
