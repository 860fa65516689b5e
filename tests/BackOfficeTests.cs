/*
 * Tests for the sign-in form, the shop-account list, the keyword-bid manager and the paid-rank
 * queries, all run against the back office the tests serve. LogIn types the account, password and
 * captcha into the form's text boxes, then calls the form's private DoLoginEx through T.Call.
 * T.DismissingDialogs closes any modal message box that appears, so its list of captions is the
 * outcome: an empty list means the login went through. SignIn wraps this and hands the resulting
 * MallAccountData to the keyword tests. Tests that rank products reset the served catalogue first,
 * so an edited listing from another test does not leak in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using App.PddShortcutKit;
using App.PddShortcutKit.GoodsQuery;
using CCWin.SkinControl;
using Xunit;

public class BackOfficeTests
{
    /// <summary>Reads the captcha off its picture: the stand-in draws digit d as a bar 3 + 2d pixels high.</summary>
    static string CaptchaCode(FormLoginPddNew login)
    {
        Bitmap picture = (Bitmap)T.Get<SkinPictureBox>(login, "skinPictureBox1").Image;
        // Reads four digits from columns 10, 30, 50 and 70 (i * 20 + 10). For each column it
        // counts the pixels whose red channel is not 255, subtracts 3 and halves the result. For
        // example, a column with 11 dark pixels gives (11 - 3) / 2 = 4.
        return string.Concat(Enumerable.Range(0, 4).Select(i => (Enumerable.Range(0, picture.Height).Count(y => picture.GetPixel(i * 20 + 10, y).R != 255) - 3) / 2));
    }

    /// <summary>Fills the sign-in form (with the captcha shown, unless a code is given) and logs in through its own login path.</summary>
    static List<string> LogIn(FormLoginPddNew login, string account, string password, string code = null)
    {
        T.Get<SkinTextBox>(login, "txtMallAccount").Text = account;
        T.Get<SkinTextBox>(login, "txtMallPassword").Text = password;
        // When a code is passed (such as "12345"), it replaces the captcha read from the picture,
        // so a wrong code can be tested.
        T.Get<SkinTextBox>(login, "txtMallCode").Text = code ?? CaptchaCode(login);
        return T.DismissingDialogs(() => T.Call(login, "DoLoginEx"));
    }

    /// <summary>
    /// Closes the form before reading the account, and returns whatever GetMallAccount gives after
    /// that one attempt.
    /// </summary>
    public static MallAccountData SignIn(string account = "shop_tshirt", string password = "Tshirt#2026")
    {
        FormLoginPddNew login = new FormLoginPddNew();
        login.Show();
        LogIn(login, account, password);
        login.Close();
        return login.GetMallAccount();
    }

    [Fact]
    public void SignInGivesTheMallWithASessionAndAWrongPasswordOrCodeGivesNone()
    {
        FormLoginPddNew login = new FormLoginPddNew();
        login.Show();
        Assert.NotNull(T.Get<SkinPictureBox>(login, "skinPictureBox1").Image);
        string token = T.Get<string>(login, "tokenText");
        // A wrong password raises exactly one message box and yields no account.
        Assert.Single(LogIn(login, "shop_tshirt", "wrong"));
        Assert.Null(login.GetMallAccount());
        // A failed attempt issues a new token and clears the code box, so the next LogIn must read
        // the new picture.
        Assert.NotEqual(token, T.Get<string>(login, "tokenText"));
        Assert.Equal("", T.Get<SkinTextBox>(login, "txtMallCode").Text);
        Assert.Single(LogIn(login, "", "x"));
        Assert.Single(LogIn(login, "shop_tshirt", "Tshirt#2026", "12345"));
        Assert.Null(login.GetMallAccount());

        // No message box on the correct account, password and freshly read code.
        Assert.Empty(LogIn(login, "shop_tshirt", "Tshirt#2026"));
        MallAccountData account = login.GetMallAccount();
        Assert.Equal("880001", account.MallID);
        Assert.NotNull(account.MallCookie.GetCookies(new Uri("https://mms.pinduoduo.com/"))["api_uid"]);
        login.Close();
    }

    [Fact]
    public void AccountsAreListedOncePerMallAndRemoved()
    {
        Form1 form = T.StartBehindLicence("tabVip_MallManager");
        List<Form> tried = new List<Form>();
        // This is the Windows Forms timer, so its ticks run on the UI thread while each modal
        // dialog's own loop is pumping. That is how the blocking button handler below gets its
        // dialog filled.
        using (Timer driver = new Timer { Interval = 200 })
        {
            driver.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !tried.Contains(f)).ToList())
                {
                    // Each sign-in dialog is filled once; anything else, or a failed sign-in, is closed.
                    tried.Add(dialog);
                    // Every shop-account dialog logs into the same shop, so the second click tries
                    // to add a mall already in the list.
                    if (dialog is FormLoginPddNew login)
                    {
                        LogIn(login, "shop_cup", "Cup#2026");
                    }
                    // A dialog that did not end with OK, or any other modal form, is closed so the
                    // handler can return.
                    if (dialog.DialogResult != DialogResult.OK)
                    {
                        dialog.Close();
                    }
                }
            };
            driver.Start();
            T.Call(form, "btnAddMallAccount_Click", form, EventArgs.Empty);
            T.Call(form, "btnAddMallAccount_Click", form, EventArgs.Empty);
        }
        ListBox list = T.Get<ListBox>(form, "lstMallAccount");
        // Two successful sign-ins to one mall leave one entry, showing a duplicate mall is not
        // added again.
        Assert.Equal(new[] { "880002" }, list.Items.Cast<MallAccountData>().Select(a => a.MallID));
        // The list box and MallAccontList hold the same object, not two copies.
        Assert.Same(list.Items[0], form.MallAccontList.Single());
        list.SelectedIndex = 0;
        T.Call(form, "btnRemoveMallAccount_Click", form, EventArgs.Empty);
        Assert.Empty(list.Items);
        Assert.Empty(form.MallAccontList);
        form.Hide();
    }

    static GoodsPlanKeywordManager Keywords(MallAccountData account)
    {
        // The tests read GoodsPlanKeywordList right after construction, with no separate load
        // call.
        return new GoodsPlanKeywordManager { MallAccount = account, GoodsPlanID = "7001", GoodsID = "2001" };
    }

    [Fact]
    public void KeywordBidsLoadWithAverageBidsAndUpdatesReachTheBackOffice()
    {
        MallAccountData account = SignIn();
        GoodsPlanKeywordManager manager = Keywords(account);
        Assert.Equal(new[] { "短袖T恤男", "纯棉T恤", "夏季T恤" }, manager.GoodsPlanKeywordList.Select(k => k.Keyword));
        Assert.Equal(new[] { "1350", "720", "600" }, manager.GoodsPlanKeywordList.Select(k => k.AvgBid));

        // The bid follows the clock's second (900 to 959), so a rerun usually writes a value other
        // than the one already stored.
        int bid = 900 + DateTime.Now.Second;
        manager.UpdateKeywordBidById("91002", bid);
        // A new manager reads the bid back from the back office, proving the update was saved
        // there.
        Assert.Equal(bid, Keywords(account).GoodsPlanKeywordList.Single(k => k.KeywordId == "91002").Bid);

        // A bid of 10 is refused with an exception, and the earlier bid stays in place.
        Exception refused = Assert.Throws<Exception>(() => manager.UpdateKeywordBidById("91002", 10));
        Assert.Contains("出价不能低于最低出价", refused.Message);
        Assert.Equal(bid, Keywords(account).GoodsPlanKeywordList.Single(k => k.KeywordId == "91002").Bid);

        T.ResetCatalogue();
        List<GoodsPlanKeyword> completed = null;
        manager.OnQueryCompleted += list => completed = list;
        manager.QueryDirectTrainRanking();
        // 999 is what these rank queries give for a product not placed, as the 2009 case below
        // also shows.
        Assert.Equal(new[] { 1, 999, 999 }, completed.Select(k => k.DirectTrainRanking));

        string error = null;
        // An account with an empty cookie container makes the query report its error through
        // OnErrorEvent instead of throwing.
        GoodsPlanKeywordManager expired = Keywords(new MallAccountData("880001", "shop_tshirt", "", new CookieContainer()));
        expired.OnErrorEvent += message => error = message;
        expired.QueryDirectTrainRanking();
        Assert.Equal("拼多多帐号登录过期或者后台可能故障啦!", error);
    }

    [Fact]
    public void PaidSearchRankAndOpenGroupTotal()
    {
        T.ResetCatalogue();
        Assert.Equal(1, new QueryGoods("2008", "保温杯").QueryDirectTrainRank());
        Assert.Equal(2, new QueryGoods("2005", "短袖").QueryDirectTrainRank());
        Assert.Equal(999, new QueryGoods("2009", "保温杯").QueryDirectTrainRank());
        Assert.Equal(2, new QueryGoods { GoodsID = "2001" }.QueryOpenGroupTotal());
        Assert.Equal(0, new QueryGoods { GoodsID = "2010" }.QueryOpenGroupTotal());
    }
}
