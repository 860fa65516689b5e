/*
 * Main marketplace helper window. The constructor fills the shared collections and default
 * timings, and creates the controls only when IsAnotherInstanceRunning returns false. Form1_Load runs the startup
 * sequence: it loads agent data, checks for updates, reads settings and checks the machine code,
 * and stops early if any of these fail. It then fills in the title and labels and opens or closes
 * the feature tabs based on the SoftLicenseCfg flags. A finally block always closes the loading
 * form and offers the important notice, and the resize handler shows the tray balloon when the
 * window is minimised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using System.Timers;
using System.Windows.Forms;
using WelraRio.Bussiness;
using CCWin.SkinControl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Common;
using Plugin.Common.Forms;
using Plugin.PDD;
using NPOI.HSSF.UserModel;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data.SQLite;

using CommonUtils;
using System.Net.NetworkInformation;
using System.Security.Principal;

    public partial class Form1 : Form
    {
        #region "变量声明"

        #region "窗口变量"
        /// <summary>
        /// Exposes the same manager the constructor creates, so it is never null once the form is
        /// built.
        /// </summary>
        public UserAccountCookieManager MallAccontList
        {
            get { return mUserCookies; }
        }
        #endregion

        public Form1()
        {
            gIsExitQueryKeywordRank = true;//是否退出查询类目进来排名
            dicThumbImages = new Dictionary<string, Image>();
            dicQueryHotKeywordCatRoot = new Dictionary<string, string>();
            dicGoodsTypeLv2 = new Dictionary<string, string>();
            dicGoodsTypeLv3 = new Dictionary<string, string>();
            dictionary_4 = new Dictionary<string, string>();
            mUserCookies = new UserAccountCookieManager();
            gPddGoodsObject = new PlanData();
            CurrentSearchDelayRefreshTime = 3600;
            gQueryKeywordRefreshTime = 3600;
            // The limit is copied once, when the form is built, so later changes to
            // SoftLicenseCfg.int_0 do not reach this field.
            gExpirenceVersionLimitCount = SoftLicenseCfg.int_0;//版本体验限制数量
            gWatchOtherMallDelay = 1200000;
            gStartSearchWaitSeconds = 10;
            gStartQueryKeywordWaitSeconds = 60;
            gSearchDelayTime = 100;//对标品采集间隔时间 毫秒
            gQueryKeywordRankingDelayTime = 1000;//查关键字时间间隔
            gSearchLimitTimesNeedDelay = 5;
            list_0 = new List<string>();
            selectOtherMallList = new List<Mall>();
            waitForSearchGoodBoxList = new List<GoodsType>();// 商品类型
            list_keywordRankingGoodsList = new List<GoodsKeywordData>();
            list_logistics = new List<LogisticsInfo>();
            string_0 = "";
           
            // When IsAnotherInstanceRunning returns true, InitializeComponent is never called, so none of the
            // designer controls exist. Only TerminateApp runs.
            if (IsAnotherInstanceRunning())
            {
                TerminateApp();
            }
            else
                InitializeComponent();            

        }
        #endregion

        #region "主窗口"

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The tray icon is disposed first because Environment.Exit ends the process without
            // the normal form teardown. It exits with code 1 even on a normal close.
            this.notifyIcon.Dispose();
            Environment.Exit(1);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            //每次启动前台进度条
            var loadding = new LoadingForm();
            // Load runs before the main window is shown, so Update forces the loading form to
            // paint at once instead of waiting for the message loop.
            loadding.Show();
            loadding.Update();

            try
            {
                // The main window stays hidden through all the checks and is shown again only near
                // the end of a successful load.
                this.Visible = false;


                InitAgentData();//获取代理数据

                AppUpdateManager appUpdateinfo = null;
                try
                {
                    appUpdateinfo = GetUpdateInfo();
                }
                catch (System.Exception ee)
                {
                    AppCommonUtils.ShowMessageText("很抱歉，您的电脑由于网络问题无法使用软件，请联系客服解决\r\n\r\n可能的原因：\r\n1、DNS无法找到服务器；\r\n2、网络断了\r\n3、XP系统请先看软件目录【XP系统必读】下载NET 3.5之后再用软件\r\n------\r\n" + ee.ToString());
                    TerminateApp();
                }
                // A non-empty FileInfoList means files need updating. The update dialog is shown
                // modally and Load returns, so the main window stays hidden. The finally block
                // below still runs.
                if (appUpdateinfo.FileInfoList.Count > 0)
                {
                    this.skillTabFirst.Enabled = false;
                    AutoUpdateForm updateForm = new AutoUpdateForm(appUpdateinfo.FileInfoList, appUpdateinfo.UpdateLog);
                    updateForm.ShowDialog();
                    return;
                }


                // Settings are read before the machine code check and before any SoftLicenseCfg
                // flag is used below.
                InitAppCfgAndSettings();
                //检测机器码：
                if (!CheckMachineCode())
                {
                    ShowErrMsg();
                    TerminateApp();
                    return;
                }

                InitNoticeMessage();//公告

                InitGridView();

                string expireString = "  ";
                // An expired licence only marks the title and shows a message; loading goes on
                // with the paid tabs closed below.
                if (!SoftLicenseCfg.CanUse)
                {
                    expireString = "（已过期）";
         
                    AppCommonUtils.ShowMessageText("软件VIP已过期，请续费后使用！");
                }
                //重新定义商标名称
                PluginConst.gAppToolNameAndVersion = PluginConst.APP_NAME  + PluginConst.gAppToolNameAndVersion;
                
                // For a valid licence expireString is two spaces, so the title ends with the
                // expiry date in 【】 followed by padding instead of "（已过期）".
                this.Text = string.Format("{0} 版本:{1} VIP过期时间【{2}】{3}", Plugin.PDD.PluginConst.APP_NAME, Plugin.PDD.PluginConst.VersionViewText, SoftLicenseCfg.ExpiredTime, expireString);
                // The expiry is appended to whatever text the label already holds from the
                // designer.
                this.lblExpiredTime.Text = this.lblExpiredTime.Text + SoftLicenseCfg.ExpiredTime + expireString;
             
                this.lblAppTitleContent.Text =PluginConst.appTitleContent;
                lblQQ.Text = $"{PluginConst.appContactText1} {PluginConst.appContactText2}";

                //1.防炒作/防恶意诋毁 配置
                this.lblCheatMessage.Text =  PluginConst.appCheatTitleText;
                this.lblCheatValue.Text = PluginConst.appCheatTitleValue;

                this.notifyIcon.BalloonTipText = Plugin.PDD.PluginConst.APP_NAME;
                this.notifyIcon.Text = Plugin.PDD.PluginConst.APP_NAME;
                // The label's existing text is wrapped in 【】 each time Load runs.
                this.skinLabel73.Text = string.Format("【{0}】  ", this.skinLabel73.Text);
               
                this.txtAppDescripition.Text = PluginConst.gAppDescription;
                this.txtAppUpdateLog.Text = PluginConst.GetSoftLog;

                // TabIndex only sets keyboard focus order. The page actually shown is chosen
                // through SelectedIndex further down.
                this.tabMain.TabIndex = 0;
                this.tabGroupDetail.TabIndex = 0;

                //隐藏vip和超级vip页面
                if (!SoftLicenseCfg.CanUse)
                {
                    // Every expression in this branch evaluates to false, so each of these tabs
                    // ends up disabled when the licence cannot be used.
                    this.tabVip_TypeSort.Enabled = true &&  false;
                    this.tabVip_KeywordSort.Enabled = true && false;
                    this.tabVip_OpenAlert.Enabled = true && false;
                    this.skinTabPage11.Enabled = true && false;
                    this.tabVip_PageEyE.Enabled = false;
                    this.tabVip_PrecisionMarketing.Enabled = false;
                    this.skinTabPage14.Enabled = false && false;
                    this.tabActivitySort.Enabled = true && false;
                    this.tabVip_MallManager.Enabled = false;
                    this.tabPageQueryPost.Enabled = true && false;
                    this.tabVip_PageSupper.Enabled = false;
                    this.tabVip_CheatPost.Enabled = false;
                }
                else
                {
                    this.tabVip_TypeSort.Enabled = true;
                    this.tabVip_KeywordSort.Enabled = true;
                    this.skinTabPage11.Enabled = true;
                    this.skinTabPage14.Enabled = true;
                    this.tabActivitySort.Enabled = true;
                    this.tabVip_MallManager.Enabled = true;
                    this.tabVip_CheatPost.Enabled = true;
                    this.tabPageQueryPost.Enabled = true;
                    this.tabVip_PageSupper.Enabled = true;

                }
                //隐藏vip1和vip2页面.

                this.tabVip_KeywordSort.Enabled = false;
                // Whatever the CanUse branch set, this block closes these VIP tabs again. So their
                // final state depends only on IsVip, while tabs outside this list keep the CanUse
                // result.
                this.tabVip_TypeSort.Enabled = false;
                this.tabVip_CheatPost.Enabled = false;
                this.tabVip_MallManager.Enabled = false;
                this.tabVip_PrecisionMarketing.Enabled = false;
                this.tabVip_PlanSearch.Enabled = false;
                this.tabVip_PageSupper.Enabled = false;
                this.tabVip_PageEyE.Enabled = false;

                this.tabAppDescription.Enabled = true;//开放软件公告Tab页

                // tabVip_OpenAlert is reopened here for VIP users even if the licence check above
                // closed it.
                if (SoftLicenseCfg.IsVip)
                {
                    this.tabVip_KeywordSort.Enabled = true;
                    this.tabVip_TypeSort.Enabled = true;
                    this.tabVip_CheatPost.Enabled = true;
                    this.tabVip_MallManager.Enabled = true;
                    this.tabVip_PrecisionMarketing.Enabled = true;
                    this.tabVip_PlanSearch.Enabled = true;
                    this.tabVip_OpenAlert.Enabled = true;
                    this.tabVip_PageSupper.Enabled = true;
                    this.tabVip_PageEyE.Enabled = true;

                    InitVIPControls();

                    // Auto-start applies only to VIP users with the checkbox ticked. The status
                    // labels announce waits of 10 seconds for category ranking and 60 seconds for
                    // keyword ranking.
                    if (this.schkAutoQuerySort.Checked)
                    {
                        this.skinLabel1.Text = "状态：打开软件等待10秒自动开始查类目排名";
                        AutoStartQueryGoodsRanking();

                        this.lblQueryKeywordRank_StatusMessage.Text = "状态：打开软件等待60秒自动开始查关键字排名";
                        AutoStartQueryKeywordRank();
                    }

                  

                }
                
                InitLog();//初始化日志

                initializePosterINC();

                this.WindowState = FormWindowState.Maximized;
                this.ShowInTaskbar = true;
                // Opacity is a fraction from 0 to 1, and values above 1 are treated as fully
                // opaque.
                this.Opacity = 100;
                this.Visible = true;
                this.tabMain.SelectedIndex = 0;//打开主窗口tab页


                // Index 0 selects the post-coupon price as the default.
                this.cbxPriceType.SelectedIndex = 0;//默认用券后价
                this.cbxExpressQueryTimeType.SelectedIndex = 0;
                this.chkExpressQueryMethod2.Checked = true;
            }
            catch (System.Exception ee)
            {
                // Any failure during startup shows the full exception text and ends the app.
                AppCommonUtils.ShowMessageText(  "程序出错，请联系客服解决\r\n\r\n" + ee.ToString());
                TerminateApp();
                return;
            }
            finally
            {
                // Finally runs on every path, including the update and machine-code early returns.
                // So the loading form is always closed and the important notice is always
                // considered, even when the main window never appeared.
                loadding.Close();

                ShowImportantNotice();
            }
        }

        /// <summary>
        /// 表单加载后询问是否需要展示重要的公告
        /// </summary>
        private void ShowImportantNotice()
        {
            // A null or empty notice means nothing is shown.
            if (string.IsNullOrEmpty(SysUtils.ImportantNotice))
            {
                return;
            }

            var importantNoticeFrm = new ImportantNotice();
            // Shown modally, so the caller waits until the user closes the notice.
            importantNoticeFrm.ShowDialog();

        }

        /// <summary>
        /// 最小化后显示气泡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                // The balloon is requested with a 10-second timeout, and the icon is made visible
                // so that minimising leaves a tray entry.
                this.notifyIcon.ShowBalloonTip(10000);
                this.notifyIcon.Visible = true;                
            }
        }
        #endregion
    }
