/*
 * Declares the main window's helper types: delegate types for display and refresh callbacks, two
 * case-insensitive matchers for JSON tokens, and small launcher classes. Each launcher holds a
 * reference back to the form plus the arguments for one form method, and exposes a parameterless
 * method that calls that form method with them. The launcher's fields must be assigned before its
 * start method runs, because the call reads them at that moment rather than when the object is
 * built.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.PddShortcutKit;
using CCWin.SkinControl;
using Newtonsoft.Json.Linq;
[assembly: global::System.Reflection.AssemblyTitle("拼多多商家辅助工具")]
[assembly: global::System.Reflection.AssemblyDescription("")]
[assembly: global::System.Reflection.AssemblyConfiguration("")]
[assembly: global::System.Reflection.AssemblyCompany("")]
[assembly: global::System.Reflection.AssemblyProduct("拼多多商家辅助工具")]
[assembly: global::System.Reflection.AssemblyCopyright("Copyright ©   2021")]
[assembly: global::System.Reflection.AssemblyTrademark("")]
[assembly: global::System.Runtime.InteropServices.ComVisible(false)]
[assembly: global::System.Runtime.InteropServices.Guid("de80526c-5171-4a76-8540-51061d3d69e0")]
[assembly: global::System.Reflection.AssemblyFileVersion("1.0.0.0")]
[assembly: global::System.Reflection.AssemblyVersion("0.0.0.0")]
public partial class Form1 : Form
{
/// <summary>
/// Delegate types, one per display or refresh operation, each carrying exactly that operation's
/// arguments so the operation can be passed around as a delegate.
/// </summary>
private delegate void DelegateShowItem(GoodsNotFoundParma item);
private delegate void DelegateShowEyeGoodsInfo(Eye_GoodsInfo goodsInfo);
private delegate void DelegateShowText(string text);
private delegate void DelegateShowLogisticsInfo(LogisticsInfo logisticsInfo);
private delegate void DelegateShowOthersMallGoodsInfo(WatchOthersMallGoodsInfo goodsInfo);
private delegate void DelegateShowMessage(string message);
private delegate void DelegateRefreshEyeGoodsInfo(Eye_GoodsInfo goodsInfo);
private delegate void DelegateShowItemList(List<GoodsNotFoundParma> items);
private delegate void DelegateAppendText(string text);
private delegate void DelegateSetStatus(string status);
/// <summary>
/// The ranking, sales count and average price arrive already formatted as strings, together with
/// the grid row they belong to.
/// </summary>
private delegate void DelegateUpdateRankRow(DataGridViewRow row, string searchRanking, string directTtrainRanking, string salesCount, string avgPrice);
private delegate void DelegateUpdateLabel(SkinLabel label);
private delegate void DelegateShowExpressData(ExpressData expressData);
private delegate void DelegateRefreshCancelOrder(App.PddShortcutKit.PddDataClass data);
private delegate void DelegateRefreshGroupSuccessOrder(App.PddShortcutKit.GroupOrderData data);
private delegate void DelegateRefreshWatchAdPlan(App.PddShortcutKit.AdPlanData data);
private delegate void DelegateRefreshWatchAdPlanCash(List<string> data);
private delegate void DelegateRemoveWatchOrder();
private sealed class WordMatcher
{
/// <summary>
/// Must be set before Matches is called, since Matches lower-cases it.
/// </summary>
public string word;
[MethodImpl(MethodImplOptions.NoInlining)]
public WordMatcher()
{
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal bool Matches(JToken o)
{
// Both sides are lower-cased before the comparison, so "ABC" matches a token whose text is "abc";
// the whole token text is compared, not a substring.
return o.ToString().ToLower().Equals(word.ToLower());
}
}
private sealed class GoodsKeyWordMatcher
{
public string strGoodsKeyWord;
[MethodImpl(MethodImplOptions.NoInlining)]
public GoodsKeyWordMatcher()
{
}
[MethodImpl(MethodImplOptions.NoInlining)]
internal bool Matches(JToken o)
{
// Compares only the token's "word" property, so the token must be an object that carries it; case
// is ignored the same way as in WordMatcher.
return o.Value<string>("word").ToLower().Equals(strGoodsKeyWord.ToLower());
}
}
private sealed partial class WatchCancelOrder
{
[MethodImpl(MethodImplOptions.NoInlining)]
public WatchCancelOrder()
{
// Any instance not given another value uses 300 seconds.
DelaySeconds = 300;
}
}
private sealed class WatchGroupSuccessOrder
{
public Form1 UiForm;
public int DelaySeconds;
public bool NeedAlert;
public bool NotDisplaySuccessOrder;
[MethodImpl(MethodImplOptions.NoInlining)]
public void StartWatchGroupSuccessOrder()
{
UiForm.WatchGroupGoodsSuccessOrder(DelaySeconds, NeedAlert, NotDisplaySuccessOrder);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public WatchGroupSuccessOrder()
{
// Same 300-second default as the other watchers.
DelaySeconds = 300;
}
}
private sealed class WatchAdPlan
{
public Form1 UiForm;
public int DelaySeconds;
public bool NeedAlert;
[MethodImpl(MethodImplOptions.NoInlining)]
public void StartWatchAdPlan()
{
UiForm.WatchGroupAdExceptionPlan(DelaySeconds, NeedAlert);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public WatchAdPlan()
{
DelaySeconds = 300;
}
}
private sealed class ClassPostTest
{
public Form1 formMain;
public List<string> PostIdList;
public string CompanyCode;
[MethodImpl(MethodImplOptions.NoInlining)]
public void StartQueryPost()
{
formMain.QueryLogisticsPosts(PostIdList, CompanyCode);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public ClassPostTest()
{
}
}
private sealed class EyeQueryGoodsTypeRank
{
public Form1 formMain;
public GoodsType ChooseGoodsTypeObj;
[MethodImpl(MethodImplOptions.NoInlining)]
public void StartQuery()
{
formMain.EyeQueryGoodsTypeRankByGoodsTypeObj(ChooseGoodsTypeObj);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public EyeQueryGoodsTypeRank()
{
}
}
private sealed class QueryExceptExpressOrder
{
public Form1 formMain;
public List<string> OrderList;
public string MallID;
[MethodImpl(MethodImplOptions.NoInlining)]
public void StartQueryOrdersExpress()
{
formMain.Express_QueryOrderException(OrderList, MallID);
}
[MethodImpl(MethodImplOptions.NoInlining)]
public QueryExceptExpressOrder()
{
}
}
}
