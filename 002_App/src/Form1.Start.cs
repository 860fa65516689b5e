/*
 * The main window's state, its start steps, and the actions of the two ranking tabs: add a
 * tracked item, start and stop the refresh loops, and the grids' link columns.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.PddShortcutKit;
using CommonUtils;
using Plugin.PDD;
using WelraRio.Bussiness;
using ZedGraph;

public partial class Form1
{
    private Dictionary<string, Image> dicThumbImages;
    private Image emptyThumbImage;
    private Dictionary<string, string> dicQueryHotKeywordCatRoot, dicGoodsTypeLv2, dicGoodsTypeLv3, dictionary_4;
    private UserAccountCookieManager mUserCookies;
    private PlanData gPddGoodsObject;
    private int CurrentSearchDelayRefreshTime, gQueryKeywordRefreshTime, gExpirenceVersionLimitCount, gWatchOtherMallDelay,
        gStartSearchWaitSeconds, gStartQueryKeywordWaitSeconds, gSearchDelayTime, gQueryKeywordRankingDelayTime,
        gSearchLimitTimesNeedDelay, clickedGoodsIndex, currentRefreshIndex;
    private List<string> list_0;
    private List<Mall> selectOtherMallList;
    private List<GoodsType> waitForSearchGoodBoxList;
    private List<GoodsKeywordData> list_keywordRankingGoodsList;
    private List<LogisticsInfo> list_logistics;
    private string string_0;
    private bool gIsContinueSearchRanking, gIsExitQueryKeywordRank, gIsContinueQueryKeywordRank, gIsFoundMoreKeywordRankingGoodsId,
        gIsStartQueryKeyword, gIsEnableManualRefreshRanking, IsEnableRefreshConfigBox, IsEnableBatchOperation, IsEnableFmSearch,
        gExitSearch, gIsExitQueryExceptExpress, StartWatchOtherMallGoodsFlag, gIsExitAutoDirectTrain, gTerminateSearch,
        gIsExitEyeSearchKeywordRanking, gIsExitLogisticsDownload;

    /// <summary>True when another instance of this program is already running.</summary>
    private bool IsAnotherInstanceRunning()
    {
        // Every process with the same process name except this one counts, so a second running
        // copy of the program makes this true.
        Process current = Process.GetCurrentProcess();
        return Process.GetProcessesByName(current.ProcessName).Any(o => o.Id != current.Id);
    }

    private void InitAgentData()
    {
        // A missing AppAgent key leaves an empty agent, so the error message in ShowErrMsg then
        // ends with nothing after the contact prefix.
        SoftLicenseCfg.AppAgent = ConfigurationManager.AppSettings["AppAgent"] ?? "";
    }

    private void InitAppCfgAndSettings()
    {
        // The default of 3600 is used only when the key is absent; a present but non-numeric value
        // makes int.Parse throw a FormatException.
        CurrentSearchDelayRefreshTime = int.Parse(ConfigurationManager.AppSettings["SearchRefreshSeconds"] ?? "3600");
        gQueryKeywordRefreshTime = int.Parse(ConfigurationManager.AppSettings["QueryKeywordRefreshSeconds"] ?? "3600");
        SysUtils.ImportantNotice = ConfigurationManager.AppSettings["ImportantNotice"] ?? "";
    }

    private void ShowErrMsg()
    {
        AppCommonUtils.ShowErrorMessage("软件验证失败，请联系客服QQ: " + SoftLicenseCfg.AppAgent);
    }

    private void InitGridView()
    {
        InitializeQueryKeywordRankingGrid();
        InitGird2();
    }

    private void InitVIPControls()
    {
        // The box is checked only when the setting is exactly "1"; any other value, or a missing
        // key, leaves it unchecked.
        schkAutoQuerySort.Checked = ConfigurationManager.AppSettings["AutoQuerySort"] == "1";
    }

    private void InitLog()
    {
        // Trace output goes to app.log in the program's folder.
        Trace.Listeners.Add(new TextWriterTraceListener(System.IO.Path.Combine(Application.StartupPath, "app.log")));
        // AutoFlush writes each line to the file at once rather than waiting for a later flush.
        Trace.AutoFlush = true;
        // Each start writes one line with the current time and the window title.
        Trace.WriteLine(DateTime.Now + " " + Text);
    }

    /// <summary>Automatic start of the category ranking; the loop itself waits its start seconds.</summary>
    private void AutoStartQueryGoodsRanking()
    {
        // Calls the click handler directly, so the automatic start takes the same path as a user
        // click: flag set, buttons toggled, loop started.
        btnSortAutoQuery_Click(btnSortAutoQuery, EventArgs.Empty);
    }

    /// <summary>Automatic start of the keyword ranking; the loop itself waits its start seconds.</summary>
    private void AutoStartQueryKeywordRank()
    {
        btnStartQueryKeywordRank_Click(btnStartQueryKeywordRank, EventArgs.Empty);
    }

    private void btnSortAutoQuery_Click(object sender, EventArgs e)
    {
        // The flag is set before QueryGoodsRankingByType runs, so it is already true when that
        // method starts.
        gIsContinueSearchRanking = true;
        btnSortAutoQuery.Enabled = false;
        skinButton36.Enabled = true;
        QueryGoodsRankingByType();
    }

    private void skinButton36_Click(object sender, EventArgs e)
    {
        // This only clears the flag; it does not re-enable btnSortAutoQuery.
        gIsContinueSearchRanking = false;
    }

    private void btnRefreshAllGoods_Click(object sender, EventArgs e)
    {
        // Only raises the flag.
        IsEnableBatchOperation = true;
    }

    /// <summary>True, after the licence message, when the unlicensed grid already holds the trial cap.</summary>
    private bool IsTrialCapReached(DataGridView grid)
    {
        // A licensed copy never hits the cap. Unlicensed, the cap is reached once the row count
        // equals gExpirenceVersionLimitCount: with a cap of 5, a grid of 5 rows shows the licence
        // box and returns true.
        if (SoftLicenseCfg.CanUse || grid.Rows.Count < gExpirenceVersionLimitCount)
        {
            return false;
        }
        ShowLicenseMessageBox();
        return true;
    }

    private void btnAddGoods_Click(object sender, EventArgs e)
    {
        // Each field is trimmed first, so a field holding only spaces counts as empty in the check
        // below.
        GoodsType goods = new GoodsType(txtOptId1.Text.Trim(), txtOptId2.Text.Trim(), txtOptId3.Text.Trim(), txtOptName.Text.Trim(), txtGoodsId.Text.Trim());
        if (goods.OptID == "" || goods.Lv2_OptID == "" || goods.Lv3_OptID == "" || goods.OptName == "" || goods.GoodsID == "")
        {
            AppCommonUtils.ShowTipsMessage("商品ID和三级分类都不能为空");
            return;
        }
        // The cap is checked only after the fields pass, so an incomplete entry never raises the
        // licence box.
        if (IsTrialCapReached(skinDataGridView1))
        {
            return;
        }
        // The store is opened for this one add and closed again before any message is shown; an
        // existing id is neither saved nor added to the grid.
        SqliteHelper sqliteHelper = new SqliteHelper();
        sqliteHelper.Initilize();
        bool isExists = sqliteHelper.IsExistsGoods_id(goods.GoodsID);
        if (!isExists)
        {
            sqliteHelper.SaveGoodsData(goods);
        }
        sqliteHelper.Close();
        if (isExists)
        {
            AppCommonUtils.ShowTipsMessage("该商品ID已经添加过了");
            return;
        }
        // Only the new item is handed on, so the rows already in the grid are untouched.
        SearchWorking_AllGoodsIDList(new List<GoodsType> { goods });
        // The item is queued for the search and the flag is raised.
        waitForSearchGoodBoxList.Add(goods);
        IsEnableRefreshConfigBox = true;
    }

    private void skinDataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        // A click on the header row gives a negative row index and is ignored.
        if (e.RowIndex < 0)
        {
            return;
        }
        string column = skinDataGridView1.Columns[e.ColumnIndex].Name;
        // The id is read before branching, so every column below acts on the clicked row's
        // product.
        string goodsId = Search_GetPCTableViewGoodsIDCell(e.RowIndex);
        if (column == "ctl_del_goods")
        {
            SqliteHelper sqliteHelper = new SqliteHelper();
            sqliteHelper.Initilize();
            // The record is deleted from the store before the row is removed, while e.RowIndex
            // still points at the clicked row.
            sqliteHelper.DeleteTheGoodsRecord(goodsId);
            sqliteHelper.Close();
            skinDataGridView1.Rows.RemoveAt(e.RowIndex);
        }
        else if (column == "ctl_goods_refresh")
        {
            // Stores which row to refresh and raises the flag; no refresh happens inside this
            // handler.
            currentRefreshIndex = e.RowIndex;
            IsEnableFmSearch = true;
        }
        else if (column == "ctl_history")
        {
            SqliteHelper sqliteHelper = new SqliteHelper();
            sqliteHelper.Initilize();
            List<GoodsNotFoundParma> history = sqliteHelper.QueryHistoryInformationOfTimeDomain(goodsId);
            sqliteHelper.Close();
            // Reverses the order the store returned; ShowRankingChart plots the points left to
            // right in list order.
            history.Reverse();
            // Three series, one for each category level, taken from lv1_ranking, lv2_ranking and
            // lv3_ranking in that order.
            ShowRankingChart("商品ID " + goodsId, history.Select(o => o.time),
                new[] { "一级排名", "二级排名", "三级排名" },
                history.Select(o => new[] { o.lv1_ranking, o.lv2_ranking, o.lv3_ranking }));
        }
        else if (column == "ctl_goods_web")
        {
            OpenGoodsPage(goodsId);
        }
    }

    private void btnStartQueryKeywordRank_Click(object sender, EventArgs e)
    {
        // Same pattern as the category tab: set the flag, swap which button is enabled, then start
        // the keyword thread.
        gIsContinueQueryKeywordRank = true;
        btnStartQueryKeywordRank.Enabled = false;
        btnStopQueryKeywordRank.Enabled = true;
        QueryKeywordRank_CreateStartThread();
    }

    private void btnStopQueryKeywordRank_Click(object sender, EventArgs e)
    {
        // Only clears the flag; the start button stays disabled here.
        gIsContinueQueryKeywordRank = false;
    }

    private void btnQueryAllKeywordGoods_Click(object sender, EventArgs e)
    {
        // Only raises the flag.
        gIsStartQueryKeyword = true;
    }

    private void btnAddKeywordGoods_Click(object sender, EventArgs e)
    {
        // Both values are trimmed, so whitespace-only input is rejected.
        GoodsKeywordData data = new GoodsKeywordData(txtQueryKeyword.Text.Trim(), txtQueryGoodsId.Text.Trim());
        if (data.keywordText == "" || data.goods_id == "")
        {
            AppCommonUtils.ShowTipsMessage("关键字和商品ID都不能为空");
            return;
        }
        if (IsTrialCapReached(dgvKeywordRankingGoodsList))
        {
            return;
        }
        SqliteHelper sqliteHelper = new SqliteHelper();
        sqliteHelper.Initilize();
        // This overload takes the whole pair, so the same product may be added again under a
        // different keyword.
        bool isExists = sqliteHelper.IsExistsGoods_id(data);
        if (!isExists)
        {
            sqliteHelper.SaveQ_GoodsData(data);
        }
        sqliteHelper.Close();
        if (isExists)
        {
            AppCommonUtils.ShowTipsMessage("该关键字和商品ID已经添加过了");
            return;
        }
        // The new pair is added to the grid and to the list, then the flag is raised.
        SearchWorking_GoodsIDList(new List<GoodsKeywordData> { data });
        list_keywordRankingGoodsList.Add(data);
        gIsFoundMoreKeywordRankingGoodsId = true;
    }

    private void dgvKeywordRankingGoodsList_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }
        string column = dgvKeywordRankingGoodsList.Columns[e.ColumnIndex].Name;
        // The keyword and id of the clicked row are read once and used by every branch below.
        GoodsKeywordData data = Search_GetKeyword_ID_Info(e.RowIndex);
        if (column == "ctl_q_del_goods")
        {
            SqliteHelper sqliteHelper = new SqliteHelper();
            sqliteHelper.Initilize();
            // Deletes by keyword and id together, then removes the grid row while its index is
            // still valid.
            sqliteHelper.DeleteKeywordRankingItem(data.keywordText, data.goods_id);
            sqliteHelper.Close();
            dgvKeywordRankingGoodsList.Rows.RemoveAt(e.RowIndex);
        }
        else if (column == "ctl_q_refresh")
        {
            // Records the row and raises the flag; the refresh itself is not done in this handler.
            clickedGoodsIndex = e.RowIndex;
            gIsEnableManualRefreshRanking = true;
        }
        else if (column == "ctl_q_history")
        {
            SqliteHelper sqliteHelper = new SqliteHelper();
            sqliteHelper.Initilize();
            // Reversed below for the same reason as the category history.
            List<Eye_GoodsInfo> history = sqliteHelper.QueryKeywordRankingByKeywordAndGoodsId(data.keywordText, data.goods_id);
            sqliteHelper.Close();
            history.Reverse();
            ShowRankingChart(data.keywordText + " / " + data.goods_id, history.Select(o => o.Time),
                new[] { "排名" }, history.Select(o => new[] { o.Ranking }));
        }
        else if (column == "ctl_q_goods_web")
        {
            OpenGoodsPage(data.goods_id);
        }
    }

    /// <summary>Opens the product's page in the browser; under Mono through the desktop's opener.</summary>
    private static void OpenGoodsPage(string goodsId)
    {
        string url = SysUrl.GetGoodsMobileUrl(goodsId);
        if (Environment.OSVersion.Platform == PlatformID.Unix)
        {
            // Mono's shell-execute of an address does not reach xdg-open.
            Process.Start("xdg-open", "\"" + url + "\"");
        }
        else
        {
            // Process.Start with an address opens it through the shell in the default browser.
            Process.Start(url);
        }
    }

    /// <summary>Shows stored ranks over time, one line per rank kind, oldest first.</summary>
    private void ShowRankingChart(string title, IEnumerable<string> times, string[] seriesNames, IEnumerable<string[]> ranks)
    {
        ZedGraphControl chart = new ZedGraphControl { Dock = DockStyle.Fill };
        GraphPane pane = chart.GraphPane;
        pane.Title.Text = PluginConst.gTrendOfRank + " - " + title;
        pane.XAxis.Title.Text = "时间";
        pane.YAxis.Title.Text = "排名";
        // A text axis places the i-th label at x = i + 1, which is why the points below use i + 1.
        pane.XAxis.Type = AxisType.Text;
        // Each stored time goes through GetDateTimeByInt to become its label.
        pane.XAxis.Scale.TextLabels = times.Select(AppCommonUtils.GetDateTimeByInt).ToArray();
        // The rank axis is reversed, so rank 1 is drawn at the top.
        pane.YAxis.Scale.IsReverse = true;
        List<string[]> rankList = ranks.ToList();
        // There are three colours, so seriesNames may hold at most three names; the callers pass
        // three or one.
        Color[] colors = { Color.Red, Color.Blue, Color.Green };
        for (int j = 0; j < seriesNames.Length; j++)
        {
            PointPairList points = new PointPairList();
            for (int i = 0; i < rankList.Count; i++)
            {
                // Only the first run of digits in the rank text is plotted: "12+" plots as 12. A
                // null rank is read as an empty string, and every row must have an entry for each
                // series index j.
                points.Add(i + 1, AppCommonUtils.ToInt(Regex.Match(rankList[i][j] ?? "", "\\d+").Value));
            }
            pane.AddCurve(seriesNames[j], points, colors[j], SymbolType.Circle);
        }
        // AxisChange works out the scales from the added curves before the window is shown.
        chart.AxisChange();
        Form form = new Form { Text = pane.Title.Text, Size = new Size(800, 500), StartPosition = FormStartPosition.CenterParent };
        form.Controls.Add(chart);
        // The chart window is modeless and owned by the main window.
        form.Show(this);
    }

    private void btnAddMallAccount_Click(object sender, EventArgs e)
    {
        FormLoginPddNew login = new FormLoginPddNew();
        if (login.ShowDialog(this) == DialogResult.OK)
        {
            // The account is added only when the login dialog returns OK.
            mUserCookies.AddAccount(login.GetMallAccount());
            RefreshMallAccountList();
        }
    }

    private void btnRemoveMallAccount_Click(object sender, EventArgs e)
    {
        // When nothing is selected, or the item is not an account, nothing happens.
        if (lstMallAccount.SelectedItem is MallAccountData account)
        {
            mUserCookies.Remove(account);
            RefreshMallAccountList();
        }
    }

    /// <summary>Shows one entry per signed-in mall.</summary>
    private void RefreshMallAccountList()
    {
        // All three lists are emptied and refilled from the same account set, so they never keep a
        // removed account or show one twice.
        lstMallAccount.Items.Clear();
        lstMallAccount.Items.AddRange(mUserCookies.ToArray());
        cbxExpressMall.Items.Clear();
        cbxExpressMall.Items.AddRange(mUserCookies.ToArray());
        cbxWatchMall.Items.Clear();
        cbxWatchMall.Items.AddRange(mUserCookies.ToArray());
    }

}
