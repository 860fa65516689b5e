/*
 * The three watch launchers' targets, started from tabVip_OpenAlert with the account chosen
 * there: orders waiting for their group, ad plans that stopped, and new cancel requests. Each
 * repeats every DelaySeconds until its stop button or TerminateApp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.PddShortcutKit;
using Newtonsoft.Json.Linq;

public partial class Form1
{
    /// <summary>
    /// Status texts of a group order; RefreshGroupOrderRow compares against GroupSucceeded to
    /// decide whether to hide a row.
    /// </summary>
    private const string GroupWaiting = "待成团", GroupSucceeded = "已成团";
    /// <summary>
    /// Set by SelectWatchAccount. Each watch copies it into a local when it starts, so choosing
    /// another account later does not change a watch that is already running.
    /// </summary>
    private MallAccountData mWatchAccount;
    /// <summary>
    /// The first three flags are set true by the start buttons and read each round through
    /// WaitNextRound. gNotDisplaySuccessOrder is read by RefreshGroupOrderRow on the UI thread.
    /// </summary>
    private bool gIsWatchGroupOrder, gIsWatchAdPlan, gIsWatchCancelOrder, gNotDisplaySuccessOrder;

    private sealed partial class WatchCancelOrder
    {
        public Form1 UiForm;
        public int DelaySeconds;
        public bool NeedAlert;

        public void StartWatchCancelOrder()
        {
            // Runs on the watch thread that StartWatch creates and returns only when the watch
            // stops.
            UiForm.WatchShopCancelOrder(DelaySeconds, NeedAlert);
        }
    }

    /// <summary>Takes the chosen account for a new watch; false, after telling the user, when none is chosen.</summary>
    private bool SelectWatchAccount()
    {
        // The as-cast gives null both when nothing is selected and when the item is not an
        // account.
        mWatchAccount = cbxWatchMall.SelectedItem as MallAccountData;
        if (mWatchAccount == null)
        {
            AppCommonUtils.ShowTipsMessage("请先在店铺管理中添加并选择店铺账号");
        }
        return mWatchAccount != null;
    }

    private void btnStartWatchGroupOrder_Click(object sender, EventArgs e)
    {
        if (!SelectWatchAccount())
        {
            return;
        }
        // The flag is set before the thread starts, so the first WaitNextRound already sees the
        // watch as running.
        gIsWatchGroupOrder = true;
        WatchGroupSuccessOrder watch = new WatchGroupSuccessOrder
        {
            UiForm = this,
            DelaySeconds = (int)numWatchDelay.Value,
            NeedAlert = chkWatchNeedAlert.Checked,
            NotDisplaySuccessOrder = chkNotDisplaySuccessOrder.Checked
        };
        StartWatch(sender, watch.StartWatchGroupSuccessOrder);
    }

    private void btnStartWatchAdPlan_Click(object sender, EventArgs e)
    {
        if (!SelectWatchAccount())
        {
            return;
        }
        gIsWatchAdPlan = true;
        // The previous run's rows and balance are cleared so a new run starts from an empty list.
        dgvAdPlan.Rows.Clear();
        lblAdBalance.Text = "";
        WatchAdPlan watch = new WatchAdPlan { UiForm = this, DelaySeconds = (int)numWatchDelay.Value, NeedAlert = chkWatchNeedAlert.Checked };
        StartWatch(sender, watch.StartWatchAdPlan);
    }

    private void btnStartWatchCancelOrder_Click(object sender, EventArgs e)
    {
        if (!SelectWatchAccount())
        {
            return;
        }
        gIsWatchCancelOrder = true;
        // Cancel rows are only ever appended during a watch, so they are cleared here at start.
        dgvCancelOrder.Rows.Clear();
        WatchCancelOrder watch = new WatchCancelOrder { UiForm = this, DelaySeconds = (int)numWatchDelay.Value, NeedAlert = chkWatchNeedAlert.Checked };
        StartWatch(sender, watch.StartWatchCancelOrder);
    }

    /// <summary>Runs a watch on its own thread; its start button stays disabled until the watch ends.</summary>
    private void StartWatch(object startButton, ThreadStart watch)
    {
        Control button = (Control)startButton;
        // The button is disabled at once, so a second click cannot start a second copy of the same
        // watch.
        button.Enabled = false;
        new Thread(() =>
        {
            watch();
            // The worker cannot touch controls, so the button is re-enabled by a call queued on
            // the UI thread. The thread is a foreground one, so the process keeps running until
            // the watch returns.
            BeginInvoke(new Action(() => button.Enabled = true));
        }).Start();
    }

    /// <summary>Sleeps DelaySeconds, or less when the watch is stopped; false once it is stopped.</summary>
    private bool WaitNextRound(int delaySeconds, Func<bool> running)
    {
        // Sleeps in 100 ms slices: a 30-second delay is 300 slices, and a stop is noticed within
        // about 100 ms. With a delay of 0 there is no sleep at all.
        for (int i = 0; i < delaySeconds * 10 && running() && !gTerminateSearch; i++)
        {
            Thread.Sleep(100);
        }
        // Checks again after the sleep, so a stop during the last slice still ends the loop.
        return running() && !gTerminateSearch;
    }

    /// <summary>The result of a back-office call, or null when it failed.</summary>
    private static JToken BackOfficeResult(string reply)
    {
        // Only the reply's result member is returned.
        return AppCommonUtils.IsResultSuccess(reply) ? JToken.Parse(reply)["result"] : null;
    }

    private void Alert(string text)
    {
        string line = DateTime.Now.ToString("HH:mm:ss") + " " + text;
        // BeginInvoke queues the update without blocking the watch thread, which keeps polling.
        BeginInvoke(new DelegateShowMessage(message =>
        {
            lblWatchAlert.Text = message;
            notifyIcon.BalloonTipText = message;
            notifyIcon.Visible = true;
            // The balloon is shown for up to 10000 ms.
            notifyIcon.ShowBalloonTip(10000);
        }), line);
    }

    /// <summary>
    /// Lists the shop's orders waiting for their group; an order that left the list since the last
    /// round has succeeded.
    /// </summary>
    private void WatchGroupGoodsSuccessOrder(int DelaySeconds, bool NeedAlert, bool NotDisplaySuccessOrder)
    {
        MallAccountData account = mWatchAccount;
        gNotDisplaySuccessOrder = NotDisplaySuccessOrder;
        // Invoke waits for the UI thread, so the grid is empty before the first round adds rows.
        Invoke(new DelegateRemoveWatchOrder(() => dgvGroupOrder.Rows.Clear()));
        Dictionary<string, GroupOrderData> waiting = null;
        do
        {
            JToken result = BackOfficeResult(AppCommonUtils.MallPostDataNoParameter(SysUrl.GetShopUnGroupOrderUrl(), account.MallCookie));
            if (result == null)
            {
                // A continue inside do-while jumps to the while condition, so a failed call still
                // waits out the delay rather than retrying at once.
                continue;
            }
            // ToDictionary throws on a repeated order_sn within one reply.
            Dictionary<string, GroupOrderData> now = result["list"].Select(o => new GroupOrderData
            {
                OrderSn = o.Value<string>("order_sn"),
                GoodsID = o.Value<string>("goods_id"),
                GoodsName = o.Value<string>("goods_name"),
                Status = GroupWaiting
            }).ToDictionary(o => o.OrderSn);
            // Orders in the last round that are missing now count as succeeded: last {A, B} and
            // now {B, C} marks A. In the first round waiting is null, now is compared with itself,
            // and nothing is marked.
            foreach (GroupOrderData order in (waiting ?? now).Values.Where(o => !now.ContainsKey(o.OrderSn)))
            {
                order.Status = GroupSucceeded;
                if (NeedAlert)
                {
                    Alert("订单" + order.OrderSn + "已成团");
                }
                // Invoke is synchronous, so each row is updated before the next order is handled.
                Invoke(new DelegateRefreshGroupSuccessOrder(RefreshGroupOrderRow), order);
            }
            foreach (GroupOrderData order in now.Values)
            {
                Invoke(new DelegateRefreshGroupSuccessOrder(RefreshGroupOrderRow), order);
            }
            // This round's list becomes the base for the next comparison.
            waiting = now;
        }
        while (WaitNextRound(DelaySeconds, () => gIsWatchGroupOrder));
    }

    private void RefreshGroupOrderRow(GroupOrderData order)
    {
        // A succeeded order is removed when the hide option is on; otherwise its row is updated in
        // place.
        SetKeyedRow(dgvGroupOrder, order.Status == GroupSucceeded && gNotDisplaySuccessOrder, order.OrderSn, order.GoodsID, order.GoodsName, order.Status);
    }

    /// <summary>Removes the row whose first cell holds values[0], or sets its values, adding it when missing.</summary>
    private static void SetKeyedRow(DataGridView grid, bool remove, params object[] values)
    {
        // Rows are matched by their first cell, the order number or plan id, using object.Equals.
        DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Equals(r.Cells[0].Value, values[0]));
        if (remove)
        {
            if (row != null)
            {
                grid.Rows.Remove(row);
            }
            return;
        }
        if (row == null)
        {
            // Rows.Add() returns the new row's index.
            row = grid.Rows[grid.Rows.Add()];
        }
        // SetValues fills the cells in column order.
        row.SetValues(values);
    }

    /// <summary>Lists the shop's ad plans that are not running, and its ad account's figures.</summary>
    private void WatchGroupAdExceptionPlan(int DelaySeconds, bool NeedAlert)
    {
        MallAccountData account = mWatchAccount;
        // The text of status "1" counts as running; every other status counts as stopped.
        string running = AppCommonUtils.GetPlanStatusText("1");
        // Null in the first round, so plans already stopped when the watch starts are listed but
        // raise no alert.
        HashSet<string> stopped = null;
        string query = new JObject { ["mallId"] = account.MallID }.ToString();
        do
        {
            JToken plans = BackOfficeResult(AppCommonUtils.MallPostData(SysUrl.GetAdPlanUrl(), query, account.MallCookie));
            JToken cash = BackOfficeResult(AppCommonUtils.MallPostData(SysUrl.GetShopPlanAccountInfoUrl(), query, account.MallCookie));
            // Both calls must succeed; otherwise the round is skipped and the loop still waits out
            // the delay.
            if (plans == null || cash == null)
            {
                continue;
            }
            HashSet<string> nowStopped = new HashSet<string>();
            foreach (JToken plan in plans["planList"])
            {
                AdPlanData data = new AdPlanData
                {
                    PlanID = plan.Value<string>("planId"),
                    PlanName = plan.Value<string>("planName"),
                    Status = AppCommonUtils.GetPlanStatusText(plan.Value<string>("status"))
                };
                if (data.Status != running)
                {
                    nowStopped.Add(data.PlanID);
                    // Only a plan that is stopped now and was not stopped in the last round raises
                    // an alert.
                    if (NeedAlert && stopped != null && !stopped.Contains(data.PlanID))
                    {
                        Alert("推广计划【" + data.PlanName + "】" + data.Status);
                    }
                }
                Invoke(new DelegateRefreshWatchAdPlan(RefreshAdPlanRow), data);
            }
            // The list order is balance first, then today's spend, which is the order
            // RefreshAdPlanCash formats.
            Invoke(new DelegateRefreshWatchAdPlanCash(RefreshAdPlanCash), new List<string>
            {
                AppCommonUtils.FormatMoneyToDouble(cash.Value<string>("balance")),
                AppCommonUtils.FormatMoneyToDouble(cash.Value<string>("todaySpend"))
            });
            stopped = nowStopped;
        }
        while (WaitNextRound(DelaySeconds, () => gIsWatchAdPlan));
    }

    /// <summary>A running plan leaves the list; any other is listed with its status.</summary>
    private void RefreshAdPlanRow(AdPlanData plan)
    {
        // A plan whose status text is the running text is removed; any other is added or updated.
        SetKeyedRow(dgvAdPlan, plan.Status == AppCommonUtils.GetPlanStatusText("1"), plan.PlanID, plan.PlanName, plan.Status);
    }

    private void RefreshAdPlanCash(List<string> cash)
    {
        lblAdBalance.Text = string.Format("推广账户余额：{0}元  今日花费：{1}元", cash[0], cash[1]);
    }

    /// <summary>Lists each cancel request of the shop's after-sales list once, alerting on those that appear while watching.</summary>
    private void WatchShopCancelOrder(int DelaySeconds, bool NeedAlert)
    {
        MallAccountData account = mWatchAccount;
        HashSet<string> seen = null;
        // Only page 1 with 50 entries is asked for, so later entries are not seen.
        string query = new JObject { ["mallId"] = account.MallID, ["pageNumber"] = 1, ["pageSize"] = 50 }.ToString();
        do
        {
            JToken result = BackOfficeResult(AppCommonUtils.MallPostData(SysUrl.GetCancelOrderInfoUrl(), query, account.MallCookie));
            if (result == null)
            {
                continue;
            }
            bool firstRound = seen == null;
            seen = seen ?? new HashSet<string>();
            // seen.Add returns false for a number already seen, so each cancel request is listed
            // once. The filter runs lazily during the foreach.
            foreach (JToken item in result["list"].Where(o => seen.Add(o.Value<string>("order_sn"))))
            {
                PddDataClass data = new PddDataClass
                {
                    OrderSn = item.Value<string>("order_sn"),
                    GoodsID = item.Value<string>("goods_id"),
                    Reason = item.Value<string>("reason"),
                    CreatedTime = AppCommonUtils.GetDateTimeByInt(item.Value<string>("created_time"))
                };
                // Requests present in the first round are listed without an alert.
                if (NeedAlert && !firstRound)
                {
                    Alert("新的退款申请：订单" + data.OrderSn);
                }
                // Rows are appended and never removed while the watch runs.
                Invoke(new DelegateRefreshCancelOrder(data2 => dgvCancelOrder.Rows.Add(data2.OrderSn, data2.GoodsID, data2.Reason, data2.CreatedTime)), data);
            }
        }
        while (WaitNextRound(DelaySeconds, () => gIsWatchCancelOrder));
    }
}
