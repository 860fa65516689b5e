/*
 * Designer part of the main window: the tab pages, the two ranking grids with their named
 * columns, the status labels, buttons and inputs that the code names, and the form's own events.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CCWin.SkinControl;

public partial class Form1
{
    private System.ComponentModel.IContainer components;
    private NotifyIcon notifyIcon;
    private SkinTabControl tabMain;
    private SkinTabControl tabGroupDetail;
    private SkinTabPage skillTabFirst, tabVip_TypeSort, tabVip_KeywordSort, tabVip_OpenAlert, skinTabPage11, tabVip_PageEyE,
        tabVip_PrecisionMarketing, skinTabPage14, tabActivitySort, tabVip_MallManager, tabPageQueryPost, tabVip_PageSupper,
        tabVip_CheatPost, tabVip_PlanSearch, tabAppDescription;
    private SkinDataGridView skinDataGridView1;
    private SkinDataGridView dgvKeywordRankingGoodsList;
    private SkinLabel skinLabel1, lblQueryKeywordRank_StatusMessage, lblExpiredTime, lblAppTitleContent, lblQQ,
        lblCheatMessage, lblCheatValue, skinLabel73;
    private SkinButton btnSortAutoQuery, skinButton36, btnAddGoods, btnRefreshAllGoods,
        btnStartQueryKeywordRank, btnStopQueryKeywordRank, btnAddKeywordGoods, btnQueryAllKeywordGoods;
    private TextBox txtNoticeContent, txtAppDescripition, txtAppUpdateLog;
    private TextBox txtGoodsId, txtOptId1, txtOptId2, txtOptId3, txtOptName, txtQueryKeyword, txtQueryGoodsId;
    private SkinCheckBox schkAutoQuerySort, chkExpressQueryMethod2;
    private SkinComboBox cbxPriceType, cbxExpressQueryTimeType;
    private ListBox lstMallAccount;
    private SkinComboBox cbxPostInc, cbxExpressMall;
    private TextBox txtPostNumbers, txtExpressOrders, txtEyeOptId1, txtEyeOptId2, txtEyeOptId3, txtEyeOptName;
    private DataGridView dgvLogistics, dgvExpress, dgvEye, dgvGroupOrder, dgvAdPlan, dgvCancelOrder;
    private SkinComboBox cbxWatchMall;
    private NumericUpDown numWatchDelay;
    private SkinCheckBox chkWatchNeedAlert, chkNotDisplaySuccessOrder;
    private SkinLabel lblWatchAlert, lblAdBalance;

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        emptyThumbImage = new Bitmap(60, 60);
        notifyIcon = new NotifyIcon(components) { Icon = SystemIcons.Application };
        tabMain = new SkinTabControl { Dock = DockStyle.Fill };
        tabGroupDetail = new SkinTabControl { Dock = DockStyle.Fill };

        skillTabFirst = AddPage("首页");
        txtNoticeContent = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(10, 110), Size = new Size(760, 400) };
        lblAppTitleContent = AddLabel(skillTabFirst, "", 10, 10);
        lblExpiredTime = AddLabel(skillTabFirst, "VIP过期时间：", 10, 35);
        lblQQ = AddLabel(skillTabFirst, "", 10, 60);
        lblCheatMessage = AddLabel(skillTabFirst, "", 10, 85);
        lblCheatValue = AddLabel(skillTabFirst, "", 300, 85);
        skinLabel73 = AddLabel(skillTabFirst, "公告", 300, 10);
        skillTabFirst.Controls.Add(txtNoticeContent);

        tabVip_TypeSort = AddPage("类目排名");
        skinLabel1 = AddLabel(tabVip_TypeSort, "状态：", 10, 10);
        btnSortAutoQuery = AddButton(tabVip_TypeSort, "开始查询", 10, 35, btnSortAutoQuery_Click);
        skinButton36 = AddButton(tabVip_TypeSort, "停止查询", 110, 35, skinButton36_Click);
        skinButton36.Enabled = false;
        btnRefreshAllGoods = AddButton(tabVip_TypeSort, "全部刷新", 210, 35, btnRefreshAllGoods_Click);
        schkAutoQuerySort = new SkinCheckBox { Text = "打开软件自动查询", Location = new Point(310, 38), AutoSize = true };
        tabVip_TypeSort.Controls.Add(schkAutoQuerySort);
        txtGoodsId = AddInput(tabVip_TypeSort, "商品ID", 10, 70);
        txtOptId1 = AddInput(tabVip_TypeSort, "一级分类ID", 150, 70);
        txtOptId2 = AddInput(tabVip_TypeSort, "二级分类ID", 290, 70);
        txtOptId3 = AddInput(tabVip_TypeSort, "三级分类ID", 430, 70);
        txtOptName = AddInput(tabVip_TypeSort, "分类名称", 570, 70);
        btnAddGoods = AddButton(tabVip_TypeSort, "添加商品", 710, 70, btnAddGoods_Click);
        skinDataGridView1 = AddGrid(tabVip_TypeSort, skinDataGridView1_CellContentClick,
            TextColumn("ctl_opt_name", "分类"), TextColumn("ctl_goods_id", "商品ID"), TextColumn("ctl_goods_name", "商品名称"),
            new DataGridViewImageColumn { Name = "ctl_goods_thumb_url", HeaderText = "图片", ImageLayout = DataGridViewImageCellLayout.Zoom },
            TextColumn("ctl_time", "时间"), TextColumn("ctl_normal_price", "单价"), TextColumn("ctl_group_price", "团购价"), TextColumn("ctl_cnt", "销量"),
            TextColumn("ctl_ranking1", "一级排名"), TextColumn("ctl_ranking2", "二级排名"), TextColumn("ctl_ranking3", "三级排名"),
            LinkColumn("ctl_del_goods", "删除"), LinkColumn("ctl_history", "趋势"), LinkColumn("ctl_goods_web", "查看"), LinkColumn("ctl_goods_refresh", "刷新"));

        tabVip_KeywordSort = AddPage("关键字排名");
        lblQueryKeywordRank_StatusMessage = AddLabel(tabVip_KeywordSort, "状态：", 10, 10);
        btnStartQueryKeywordRank = AddButton(tabVip_KeywordSort, "开始查询", 10, 35, btnStartQueryKeywordRank_Click);
        btnStopQueryKeywordRank = AddButton(tabVip_KeywordSort, "停止查询", 110, 35, btnStopQueryKeywordRank_Click);
        btnStopQueryKeywordRank.Enabled = false;
        btnQueryAllKeywordGoods = AddButton(tabVip_KeywordSort, "立即查询全部", 210, 35, btnQueryAllKeywordGoods_Click);
        txtQueryKeyword = AddInput(tabVip_KeywordSort, "关键字", 10, 70);
        txtQueryGoodsId = AddInput(tabVip_KeywordSort, "商品ID", 150, 70);
        btnAddKeywordGoods = AddButton(tabVip_KeywordSort, "添加", 290, 70, btnAddKeywordGoods_Click);
        dgvKeywordRankingGoodsList = AddGrid(tabVip_KeywordSort, dgvKeywordRankingGoodsList_CellContentClick,
            TextColumn("ctl_q_key", "关键字"), TextColumn("ctl_q_goods_id", "商品ID"), TextColumn("ctl_q_goods_name", "商品名称"),
            new DataGridViewImageColumn { Name = "ctl_q_thumb_url", HeaderText = "图片", ImageLayout = DataGridViewImageCellLayout.Zoom },
            TextColumn("ctl_q_time", "时间"), TextColumn("ctl_q_normal_price", "单价"), TextColumn("ctl_q_group_price", "团购价"),
            TextColumn("ctl_q_total", "商品总销量"), TextColumn("ctl_q_cnt", "销量"), TextColumn("ctl_q_ranking", "排名"),
            LinkColumn("ctl_q_del_goods", "删除"), LinkColumn("ctl_q_goods_web", "查看"), LinkColumn("ctl_q_history", "趋势"), LinkColumn("ctl_q_refresh", "刷新"),
            new DataGridViewCheckBoxColumn { Name = "ctl_q_checked", HeaderText = "选择" });

        tabVip_OpenAlert = AddPage("开团监控");
        AddLabel(tabVip_OpenAlert, "店铺", 10, 14);
        cbxWatchMall = AddCombo(tabVip_OpenAlert, 50, 10);
        AddLabel(tabVip_OpenAlert, "间隔(秒)", 190, 14);
        numWatchDelay = new NumericUpDown { Location = new Point(250, 10), Minimum = 1, Maximum = 3600, Value = 300 };
        chkWatchNeedAlert = new SkinCheckBox { Text = "提醒", Location = new Point(380, 12), AutoSize = true, Checked = true };
        chkNotDisplaySuccessOrder = new SkinCheckBox { Text = "不显示已成团订单", Location = new Point(450, 12), AutoSize = true };
        tabVip_OpenAlert.Controls.AddRange(new Control[] { numWatchDelay, chkWatchNeedAlert, chkNotDisplaySuccessOrder });
        lblWatchAlert = AddLabel(tabVip_OpenAlert, "", 10, 45);
        lblAdBalance = AddLabel(tabVip_OpenAlert, "", 600, 14);
        TabPage groupPage = new SkinTabPage { Text = "待成团订单" }, planPage = new SkinTabPage { Text = "推广计划" }, cancelPage = new SkinTabPage { Text = "退款申请" };
        tabGroupDetail.TabPages.AddRange(new[] { groupPage, planPage, cancelPage });
        tabVip_OpenAlert.Padding = new Padding(0, 70, 0, 0);
        tabVip_OpenAlert.Controls.Add(tabGroupDetail);
        AddButton(groupPage, "开始监控", 10, 10, btnStartWatchGroupOrder_Click);
        AddButton(groupPage, "停止监控", 110, 10, (s, e) => gIsWatchGroupOrder = false);
        dgvGroupOrder = AddTable(groupPage, "订单号", "商品ID", "商品名称", "状态");
        AddButton(planPage, "开始监控", 10, 10, btnStartWatchAdPlan_Click);
        AddButton(planPage, "停止监控", 110, 10, (s, e) => gIsWatchAdPlan = false);
        dgvAdPlan = AddTable(planPage, "计划ID", "计划名称", "状态");
        AddButton(cancelPage, "开始监控", 10, 10, btnStartWatchCancelOrder_Click);
        AddButton(cancelPage, "停止监控", 110, 10, (s, e) => gIsWatchCancelOrder = false);
        dgvCancelOrder = AddTable(cancelPage, "订单号", "商品ID", "退款原因", "申请时间");
        skinTabPage11 = AddPage("竞品监控");
        tabVip_PageEyE = AddPage("千里眼");
        cbxPriceType = AddCombo(tabVip_PageEyE, 10, 10, "券后价", "原价");
        txtEyeOptId1 = AddInput(tabVip_PageEyE, "一级分类ID", 10, 40);
        txtEyeOptId2 = AddInput(tabVip_PageEyE, "二级分类ID", 150, 40);
        txtEyeOptId3 = AddInput(tabVip_PageEyE, "三级分类ID", 290, 40);
        txtEyeOptName = AddInput(tabVip_PageEyE, "分类名称", 430, 40);
        AddButton(tabVip_PageEyE, "开始查询", 570, 40, btnStartEye_Click);
        AddButton(tabVip_PageEyE, "停止查询", 670, 40, btnStopEye_Click);
        AddButton(tabVip_PageEyE, "导出表格", 770, 40, btnExportEye_Click);
        dgvEye = AddTable(tabVip_PageEyE, "商品ID", "商品名称", "团购价", "销量", "一级排名", "二级排名", "三级排名", "出价");
        tabVip_PrecisionMarketing = AddPage("精准营销");
        skinTabPage14 = AddPage("热搜词");
        tabActivitySort = AddPage("活动排名");
        tabVip_MallManager = AddPage("店铺管理");
        AddButton(tabVip_MallManager, "添加账号", 10, 10, btnAddMallAccount_Click);
        AddButton(tabVip_MallManager, "删除账号", 110, 10, btnRemoveMallAccount_Click);
        lstMallAccount = new ListBox { Location = new Point(10, 45), Size = new Size(400, 300) };
        tabVip_MallManager.Controls.Add(lstMallAccount);
        tabPageQueryPost = AddPage("物流查询");
        cbxPostInc = AddCombo(tabPageQueryPost, 10, 10);
        AddButton(tabPageQueryPost, "开始查询", 150, 10, btnStartQueryPost_Click);
        AddButton(tabPageQueryPost, "停止查询", 250, 10, btnStopQueryPost_Click);
        txtPostNumbers = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(10, 40), Size = new Size(200, 60) };
        tabPageQueryPost.Controls.Add(txtPostNumbers);
        dgvLogistics = AddTable(tabPageQueryPost, "快递单号", "快递公司", "状态", "最新物流");
        tabVip_PageSupper = AddPage("超级助手");
        tabVip_CheatPost = AddPage("防虚假发货");
        cbxExpressQueryTimeType = AddCombo(tabVip_CheatPost, 10, 10, new ComboBoxItem("最近1天", 1), new ComboBoxItem("最近3天", 3), new ComboBoxItem("最近7天", 7));
        chkExpressQueryMethod2 = new SkinCheckBox { Text = "按输入的订单号查询", Location = new Point(150, 12), AutoSize = true };
        tabVip_CheatPost.Controls.Add(chkExpressQueryMethod2);
        cbxExpressMall = AddCombo(tabVip_CheatPost, 330, 10);
        AddButton(tabVip_CheatPost, "开始检查", 470, 10, btnStartExpressQuery_Click);
        AddButton(tabVip_CheatPost, "停止检查", 570, 10, btnStopExpressQuery_Click);
        AddButton(tabVip_CheatPost, "导出表格", 670, 10, btnExportExpress_Click);
        txtExpressOrders = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(10, 40), Size = new Size(200, 60) };
        tabVip_CheatPost.Controls.Add(txtExpressOrders);
        dgvExpress = AddTable(tabVip_CheatPost, "订单号", "商品ID", "快递公司", "快递单号", "收件地址", "异常原因");
        tabVip_PlanSearch = AddPage("推广计划");
        tabAppDescription = AddPage("软件说明");
        txtAppDescripition = new TextBox { Multiline = true, ReadOnly = true, Location = new Point(10, 10), Size = new Size(760, 150) };
        txtAppUpdateLog = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(10, 170), Size = new Size(760, 340) };
        tabAppDescription.Controls.Add(txtAppDescripition);
        tabAppDescription.Controls.Add(txtAppUpdateLog);

        ClientSize = new Size(1200, 720);
        WindowState = FormWindowState.Maximized;
        Controls.Add(tabMain);
        Text = Plugin.PDD.PluginConst.APP_NAME;
        Load += Form1_Load;
        FormClosing += Form1_FormClosing;
        SizeChanged += Form1_SizeChanged;
    }

    private SkinTabPage AddPage(string text)
    {
        SkinTabPage page = new SkinTabPage { Text = text };
        tabMain.TabPages.Add(page);
        return page;
    }

    private static SkinLabel AddLabel(Control parent, string text, int x, int y)
    {
        SkinLabel label = new SkinLabel { Text = text, Location = new Point(x, y), AutoSize = true };
        parent.Controls.Add(label);
        return label;
    }

    private static SkinButton AddButton(Control parent, string text, int x, int y, System.EventHandler click)
    {
        SkinButton button = new SkinButton { Text = text, Location = new Point(x, y), Size = new Size(95, 26) };
        button.Click += click;
        parent.Controls.Add(button);
        return button;
    }

    private static TextBox AddInput(Control parent, string hint, int x, int y)
    {
        AddLabel(parent, hint, x, y + 4);
        TextBox box = new TextBox { Location = new Point(x + 70, y), Size = new Size(65, 22) };
        parent.Controls.Add(box);
        return box;
    }

    private static SkinComboBox AddCombo(Control parent, int x, int y, params object[] items)
    {
        SkinComboBox combo = new SkinComboBox { Location = new Point(x, y), DropDownStyle = ComboBoxStyle.DropDownList };
        combo.Items.AddRange(items);
        parent.Controls.Add(combo);
        return combo;
    }

    private static DataGridViewColumn TextColumn(string name, string header)
    {
        return new DataGridViewTextBoxColumn { Name = name, HeaderText = header };
    }

    private static DataGridViewColumn LinkColumn(string name, string header)
    {
        return new DataGridViewLinkColumn { Name = name, HeaderText = header };
    }

    private static DataGridView AddTable(Control parent, params string[] headers)
    {
        DataGridView grid = AddGrid(parent, null, headers.Select(h => TextColumn(h, h)).ToArray());
        grid.ReadOnly = true;
        return grid;
    }

    private static SkinDataGridView AddGrid(Control parent, DataGridViewCellEventHandler click, params DataGridViewColumn[] columns)
    {
        // The grid fills its page below the inputs, whatever size the page takes.
        parent.Padding = new Padding(10, 105, 10, 10);
        SkinDataGridView grid = new SkinDataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            RowHeadersVisible = false,
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells
        };
        grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
        // Mono does not size rows to their wrapped text, so each row gets room for a rank and its paid rank.
        grid.RowsAdded += (sender, e) => grid.Rows[e.RowIndex].Height = 60;
        grid.Columns.AddRange(columns);
        grid.CellContentClick += click;
        parent.Controls.Add(grid);
        return grid;
    }
}
