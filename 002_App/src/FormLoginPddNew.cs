/*
 * Shows a sign-in form, loads a captcha picture on Load and whenever the picture is clicked, and
 * posts the entered account, password and captcha code with its token as JSON to the back office
 * login. The captcha call returns a token and a base64 PNG: the token is kept in tokenText, and the
 * picture is decoded and shown. For a login, a fresh CookieContainer is passed into LoginHttpPostEx, which adds the
 * api_uid cookie from the response. If the reply holds mall_id, the id, credentials and cookies
 * become mMallAccount and the dialog closes with OK, so callers read GetMallAccount after
 * ShowDialog returns OK.
 */
using App.PddShortcutKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

public class FormLoginPddNew : FormBase
{
	/// <summary>
	/// Stays null until a login succeeds; GetMallAccount returns it as is.
	/// </summary>
	private MallAccountData mMallAccount;

	private Image imageCode;

	private CCWin.SkinControl.SkinButton btnLogin;

	private CCWin.SkinControl.SkinLabel skinLabel1;

	private CCWin.SkinControl.SkinLabel skinLabel2;

	private CCWin.SkinControl.SkinLabel skinLabel3;

	private CCWin.SkinControl.SkinLabel skinLabel4;

	private CCWin.SkinControl.SkinPictureBox skinPictureBox1;

	private CCWin.SkinControl.SkinTextBox txtMallAccount;

	private CCWin.SkinControl.SkinTextBox txtMallPassword;

	private CCWin.SkinControl.SkinTextBox skinTextBox3;

	private CCWin.SkinControl.SkinTextBox txtMallCode;

	/// <summary>
	/// Captcha token from the latest successful refresh, replaced each time a new picture loads.
	/// </summary>
	private string tokenText;

	private IContainer components;

	/// <summary>
	/// Prefill values copied into the text boxes on Load; they stay empty with the parameterless
	/// constructor.
	/// </summary>
	private string mallAccount = "";

	private string mallPassword = "";

	public FormLoginPddNew()
	{
		this.InitializeComponent();
	}

	public FormLoginPddNew(string account, string password)
	{
		this.InitializeComponent();
		this.mallAccount = account;
		this.mallPassword = password;
	}

	private void InitializeComponent()
	{
		this.components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(FormLoginPddNew));
		this.skinLabel1 = new CCWin.SkinControl.SkinLabel();
		this.skinLabel2 = new CCWin.SkinControl.SkinLabel();
		this.txtMallAccount = new CCWin.SkinControl.SkinTextBox();
		this.txtMallPassword = new CCWin.SkinControl.SkinTextBox();
		this.btnLogin = new CCWin.SkinControl.SkinButton();
		this.skinTextBox3 = new CCWin.SkinControl.SkinTextBox();
		this.skinPictureBox1 = new CCWin.SkinControl.SkinPictureBox();
		this.skinLabel3 = new CCWin.SkinControl.SkinLabel();
		this.txtMallCode = new CCWin.SkinControl.SkinTextBox();
		this.skinLabel4 = new CCWin.SkinControl.SkinLabel();
		((ISupportInitialize)this.skinPictureBox1).BeginInit();
		base.SuspendLayout();
		this.skinLabel1.AutoSize = true;
		this.skinLabel1.BackColor = Color.Transparent;
		this.skinLabel1.BorderColor = Color.White;
		this.skinLabel1.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
		this.skinLabel1.Location = new Point(48, 78);
		this.skinLabel1.Name = "skinLabel1";
		this.skinLabel1.Size = new Size(44, 17);
		this.skinLabel1.TabIndex = 0;
		this.skinLabel1.Text = "账号：";
		this.skinLabel2.AutoSize = true;
		this.skinLabel2.BackColor = Color.Transparent;
		this.skinLabel2.BorderColor = Color.White;
		this.skinLabel2.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
		this.skinLabel2.Location = new Point(48, 122);
		this.skinLabel2.Name = "skinLabel2";
		this.skinLabel2.Size = new Size(44, 17);
		this.skinLabel2.TabIndex = 1;
		this.skinLabel2.Text = "密码：";
		this.txtMallAccount.BackColor = Color.Transparent;
		this.txtMallAccount.DownBack = null;
		this.txtMallAccount.Icon = null;
		this.txtMallAccount.IconIsButton = false;
		this.txtMallAccount.IconMouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallAccount.IsPasswordChat = '\0';
		this.txtMallAccount.IsSystemPasswordChar = false;
		this.txtMallAccount.Lines = new string[0];
		this.txtMallAccount.Location = new Point(99, 72);
		this.txtMallAccount.Margin = new Padding(0);
		this.txtMallAccount.MaxLength = 32767;
		this.txtMallAccount.MinimumSize = new Size(28, 28);
		this.txtMallAccount.MouseBack = null;
		this.txtMallAccount.MouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallAccount.Multiline = false;
		this.txtMallAccount.Name = "txtMallAccount";
		this.txtMallAccount.NormlBack = null;
		this.txtMallAccount.Padding = new Padding(5);
		this.txtMallAccount.ReadOnly = false;
		this.txtMallAccount.ScrollBars = ScrollBars.None;
		this.txtMallAccount.Size = new Size(255, 28);
		this.txtMallAccount.SkinTxt.BorderStyle = BorderStyle.None;
		this.txtMallAccount.SkinTxt.Dock = DockStyle.Fill;
		this.txtMallAccount.SkinTxt.Font = new Font("微软雅黑", 9.75f);
		this.txtMallAccount.SkinTxt.Location = new Point(5, 5);
		this.txtMallAccount.SkinTxt.Name = "BaseText";
		this.txtMallAccount.SkinTxt.Size = new Size(245, 18);
		this.txtMallAccount.SkinTxt.TabIndex = 0;
		this.txtMallAccount.SkinTxt.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallAccount.SkinTxt.WaterText = "输入拼多多商家账号";
		this.txtMallAccount.TabIndex = 2;
		this.txtMallAccount.TextAlign = HorizontalAlignment.Left;
		this.txtMallAccount.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallAccount.WaterText = "输入拼多多商家账号";
		this.txtMallAccount.WordWrap = true;
		this.txtMallPassword.BackColor = Color.Transparent;
		this.txtMallPassword.DownBack = null;
		this.txtMallPassword.Icon = null;
		this.txtMallPassword.IconIsButton = false;
		this.txtMallPassword.IconMouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallPassword.IsPasswordChat = '●';
		this.txtMallPassword.IsSystemPasswordChar = false;
		this.txtMallPassword.Lines = new string[0];
		this.txtMallPassword.Location = new Point(99, 116);
		this.txtMallPassword.Margin = new Padding(0);
		this.txtMallPassword.MaxLength = 32767;
		this.txtMallPassword.MinimumSize = new Size(28, 28);
		this.txtMallPassword.MouseBack = null;
		this.txtMallPassword.MouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallPassword.Multiline = false;
		this.txtMallPassword.Name = "txtMallPassword";
		this.txtMallPassword.NormlBack = null;
		this.txtMallPassword.Padding = new Padding(5);
		this.txtMallPassword.ReadOnly = false;
		this.txtMallPassword.ScrollBars = ScrollBars.None;
		this.txtMallPassword.Size = new Size(255, 28);
		this.txtMallPassword.SkinTxt.BorderStyle = BorderStyle.None;
		this.txtMallPassword.SkinTxt.Dock = DockStyle.Fill;
		this.txtMallPassword.SkinTxt.Font = new Font("微软雅黑", 9.75f);
		this.txtMallPassword.SkinTxt.Location = new Point(5, 5);
		this.txtMallPassword.SkinTxt.Name = "BaseText";
		this.txtMallPassword.SkinTxt.PasswordChar = '●';
		this.txtMallPassword.SkinTxt.Size = new Size(245, 18);
		this.txtMallPassword.SkinTxt.TabIndex = 0;
		this.txtMallPassword.SkinTxt.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallPassword.SkinTxt.WaterText = "输入密码";
		this.txtMallPassword.TabIndex = 3;
		this.txtMallPassword.TextAlign = HorizontalAlignment.Left;
		this.txtMallPassword.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallPassword.WaterText = "输入密码";
		this.txtMallPassword.WordWrap = true;
		this.btnLogin.BackColor = Color.Transparent;
		this.btnLogin.ControlState = CCWin.SkinClass.ControlState.Normal;
		this.btnLogin.DownBack = null;
		this.btnLogin.Location = new Point(99, 197);
		this.btnLogin.MouseBack = null;
		this.btnLogin.Name = "btnLogin";
		this.btnLogin.NormlBack = null;
		this.btnLogin.Size = new Size(125, 28);
		this.btnLogin.TabIndex = 4;
		this.btnLogin.Text = "登录";
		this.btnLogin.UseVisualStyleBackColor = true;
		this.btnLogin.Click += skinButton1_Click;
		this.skinTextBox3.BackColor = Color.Transparent;
		this.skinTextBox3.DownBack = null;
		this.skinTextBox3.Icon = null;
		this.skinTextBox3.IconIsButton = false;
		this.skinTextBox3.IconMouseState = CCWin.SkinClass.ControlState.Normal;
		this.skinTextBox3.IsPasswordChat = '\0';
		this.skinTextBox3.IsSystemPasswordChar = false;
		this.skinTextBox3.Lines = new string[0];
		this.skinTextBox3.Location = new Point(2, 2);
		this.skinTextBox3.Margin = new Padding(0);
		this.skinTextBox3.MaxLength = 32767;
		this.skinTextBox3.MinimumSize = new Size(28, 28);
		this.skinTextBox3.MouseBack = null;
		this.skinTextBox3.MouseState = CCWin.SkinClass.ControlState.Normal;
		this.skinTextBox3.Multiline = true;
		this.skinTextBox3.Name = "skinTextBox3";
		this.skinTextBox3.NormlBack = null;
		this.skinTextBox3.Padding = new Padding(5);
		this.skinTextBox3.ReadOnly = true;
		this.skinTextBox3.ScrollBars = ScrollBars.None;
		this.skinTextBox3.Size = new Size(407, 56);
		this.skinTextBox3.SkinTxt.BorderStyle = BorderStyle.None;
		this.skinTextBox3.SkinTxt.Dock = DockStyle.Fill;
		this.skinTextBox3.SkinTxt.Font = new Font("微软雅黑", 9.75f);
		this.skinTextBox3.SkinTxt.Location = new Point(5, 5);
		this.skinTextBox3.SkinTxt.Multiline = true;
		this.skinTextBox3.SkinTxt.Name = "BaseText";
		this.skinTextBox3.SkinTxt.ReadOnly = true;
		this.skinTextBox3.SkinTxt.Size = new Size(397, 46);
		this.skinTextBox3.SkinTxt.TabIndex = 0;
		this.skinTextBox3.SkinTxt.WaterColor = Color.FromArgb(127, 127, 127);
		this.skinTextBox3.SkinTxt.WaterText = "";
		this.skinTextBox3.TabIndex = 5;
		this.skinTextBox3.TextAlign = HorizontalAlignment.Left;
		this.skinTextBox3.WaterColor = Color.FromArgb(127, 127, 127);
		this.skinTextBox3.WaterText = "";
		this.skinTextBox3.WordWrap = true;
		this.skinPictureBox1.BackColor = Color.Transparent;
		this.skinPictureBox1.Location = new Point(227, 151);
		this.skinPictureBox1.Name = "skinPictureBox1";
		this.skinPictureBox1.Size = new Size(127, 35);
		this.skinPictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
		this.skinPictureBox1.TabIndex = 6;
		this.skinPictureBox1.TabStop = false;
		this.skinPictureBox1.Click += skinPictureBox1_Click;
		this.skinLabel3.AutoSize = true;
		this.skinLabel3.BackColor = Color.Transparent;
		this.skinLabel3.BorderColor = Color.White;
		this.skinLabel3.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
		this.skinLabel3.Location = new Point(36, 164);
		this.skinLabel3.Name = "skinLabel3";
		this.skinLabel3.Size = new Size(56, 17);
		this.skinLabel3.TabIndex = 7;
		this.skinLabel3.Text = "验证码：";
		this.txtMallCode.BackColor = Color.Transparent;
		this.txtMallCode.DownBack = null;
		this.txtMallCode.Icon = null;
		this.txtMallCode.IconIsButton = false;
		this.txtMallCode.IconMouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallCode.IsPasswordChat = '\0';
		this.txtMallCode.IsSystemPasswordChar = false;
		this.txtMallCode.Lines = new string[0];
		this.txtMallCode.Location = new Point(99, 156);
		this.txtMallCode.Margin = new Padding(0);
		this.txtMallCode.MaxLength = 32767;
		this.txtMallCode.MinimumSize = new Size(28, 28);
		this.txtMallCode.MouseBack = null;
		this.txtMallCode.MouseState = CCWin.SkinClass.ControlState.Normal;
		this.txtMallCode.Multiline = false;
		this.txtMallCode.Name = "txtMallCode";
		this.txtMallCode.NormlBack = null;
		this.txtMallCode.Padding = new Padding(5);
		this.txtMallCode.ReadOnly = false;
		this.txtMallCode.ScrollBars = ScrollBars.None;
		this.txtMallCode.Size = new Size(125, 28);
		this.txtMallCode.SkinTxt.BorderStyle = BorderStyle.None;
		this.txtMallCode.SkinTxt.Dock = DockStyle.Fill;
		this.txtMallCode.SkinTxt.Font = new Font("微软雅黑", 9.75f);
		this.txtMallCode.SkinTxt.Location = new Point(5, 5);
		this.txtMallCode.SkinTxt.Name = "BaseText";
		this.txtMallCode.SkinTxt.Size = new Size(115, 18);
		this.txtMallCode.SkinTxt.TabIndex = 0;
		this.txtMallCode.SkinTxt.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallCode.SkinTxt.WaterText = "输入验证码";
		this.txtMallCode.TabIndex = 4;
		this.txtMallCode.TextAlign = HorizontalAlignment.Left;
		this.txtMallCode.WaterColor = Color.FromArgb(127, 127, 127);
		this.txtMallCode.WaterText = "输入验证码";
		this.txtMallCode.WordWrap = true;
		this.skinLabel4.AutoSize = true;
		this.skinLabel4.BackColor = Color.Transparent;
		this.skinLabel4.BorderColor = Color.White;
		this.skinLabel4.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
		this.skinLabel4.ForeColor = Color.Blue;
		this.skinLabel4.Location = new Point(224, 189);
		this.skinLabel4.Name = "skinLabel4";
		this.skinLabel4.Size = new Size(164, 17);
		this.skinLabel4.TabIndex = 9;
		this.skinLabel4.Text = "（看不清，点击图片换一张）";
		base.AutoScaleDimensions = new SizeF(6f, 12f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(416, 240);
		base.Controls.Add(this.skinLabel4);
		base.Controls.Add(this.txtMallCode);
		base.Controls.Add(this.skinLabel3);
		base.Controls.Add(this.skinPictureBox1);
		base.Controls.Add(this.skinTextBox3);
		base.Controls.Add(this.btnLogin);
		base.Controls.Add(this.txtMallPassword);
		base.Controls.Add(this.txtMallAccount);
		base.Controls.Add(this.skinLabel2);
		base.Controls.Add(this.skinLabel1);
		base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
		base.MaximizeBox = false;
		base.Name = "FormPddLoginNew";
		base.StartPosition = FormStartPosition.CenterScreen;
		this.Text = "登录拼多多后台";
		base.Load += LoginPddForm_Load;
		((ISupportInitialize)this.skinPictureBox1).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	private void LoginPddForm_Load(object sender, EventArgs e)
	{
		this.txtMallAccount.Text = this.mallAccount;
		this.txtMallPassword.Text = this.mallPassword;
		this.skinTextBox3.Text = "账号密码指的是登录商家后台的账号密码\r\n后台地址：http://mms.pinduoduo.com/";
		// Loads the first captcha so the picture box is filled before the user types the code.
		this.RefreshCodeImage();
	}

	/// <summary>
	/// On an empty reply, a false result or an exception such as unparsable JSON, an error is shown
	/// and the previous picture and token stay in place; the exception message also carries the raw
	/// reply text.
	/// </summary>
	private void RefreshCodeImage()
	{
		string text = "";
		try
		{
			text = AppCommonUtils.PostTo(SysUrl.GetLoginCheckImageCodeUrl());
			if (!string.IsNullOrEmpty(text))
			{
				JToken json = JToken.Parse(text);
				if (json.Value<bool>("result"))
				{
					this.tokenText = json["data"]["token"].ToString();
					string imageText = json["data"]["image"].ToString();
					Image image = this.imageCode;
					this.imageCode = this.ConvertStringToImage(imageText);
					this.skinPictureBox1.Image = this.imageCode;
					// The picture it replaces is no longer shown.
					image?.Dispose();
					return;
				}
			}
			AppCommonUtils.ShowErrorMessage("拼多多后台异常，请稍后再试");
		}
		catch (Exception ex)
		{
			AppCommonUtils.ShowErrorMessage(ex.Message + "\r\n" + text);
		}
	}

	private Image ConvertStringToImage(string imageText)
	{
		// Backslashes go first, so an escaped prefix such as "data:image\/png;base64,AAAA" becomes
		// "data:image/png;base64,AAAA" and then the prefix removal leaves only "AAAA".
		imageText = imageText.Replace("\\", "");
		imageText = imageText.Replace("data:image/png;base64,", "");
		// The picture is copied, as an image read from a stream needs that stream for its lifetime.
		using (MemoryStream input = new MemoryStream(Convert.FromBase64String(imageText)))
		using (Image image = Image.FromStream(input))
		{
			return new Bitmap(image);
		}
	}

	public MallAccountData GetMallAccount()
	{
		return this.mMallAccount;
	}

	/// <summary>
	/// Posts postText as UTF-8 with a 5-second timeout and returns the body. On any error it shows
	/// the message and returns "", which lacks mall_id and so counts as a failed login.
	/// </summary>
	private string LoginHttpPostEx(string url, string postText, bool isJsonPost, CookieContainer cookie)
	{
		try
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
			if (isJsonPost)
			{
				httpWebRequest.ContentType = "application/json; charset=UTF-8";
			}
			httpWebRequest.Accept = "*/*";
			httpWebRequest.Referer = "Android";
			httpWebRequest.UserAgent = "android Mozilla/5.0 (Linux; Android 5.1.1; SM-G925F Build/LMY48Z) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/39.0.0.0 Safari/537.36  pddmt_android_version/1.16.1 pddmt_android_build/1161 pddmt_android_channel/gw";
			httpWebRequest.CookieContainer = cookie;
			httpWebRequest.KeepAlive = true;
			httpWebRequest.ServicePoint.Expect100Continue = false;
			httpWebRequest.Timeout = 5000;
			byte[] bytes = Encoding.UTF8.GetBytes(postText);
			httpWebRequest.ContentLength = bytes.Length;
			using (Stream stream = httpWebRequest.GetRequestStream())
			{
				stream.Write(bytes, 0, bytes.Length);
			}
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				string text = httpWebResponse.Headers["Set-Cookie"];
				if (!string.IsNullOrEmpty(text) && text.IndexOf("api_uid=") >= 0)
				{
					// Copies api_uid from the raw Set-Cookie header into the container for the
					// back office domain. For example, "x=1; api_uid=abc; path=/" is cut to
					// "api_uid=abc; path=/", split at ';' to "api_uid=abc", then split at '=' into
					// name "api_uid" and value "abc".
					int num = text.IndexOf("api_uid=");
					text = text.Substring(num);
					string[] array = text.Split(new char[1]
					{
						';'
					});
					if (array.Length != 0)
					{
						text = array[0];
						num = text.IndexOf("=");
						string name = text.Substring(0, num);
						string value = text.Substring(num + 1, text.Length - num - 1);
						Cookie cookie2 = new Cookie(name, value);
						cookie2.Domain = "mms.pinduoduo.com";
						cookie.Add(cookie2);
					}
				}
				httpWebResponse.Cookies = cookie.GetCookies(httpWebResponse.ResponseUri);
				using (Stream stream2 = httpWebResponse.GetResponseStream())
				{
					StreamReader streamReader = new StreamReader(stream2, Encoding.GetEncoding("utf-8"));
					string result = streamReader.ReadToEnd();
					streamReader.Close();
					stream2.Close();
					return result;
				}
			}
		}
		catch (Exception ex)
		{
			AppCommonUtils.ShowErrorMessage(ex.Message);
			return "";
		}
	}

	private void skinButton1_Click(object sender, EventArgs e)
	{
		this.DoLoginEx();
	}

	private void DoLoginEx()
	{
		// JsonConvert.ToString adds the quotes and escapes, so the quoted placeholders are
		// replaced whole, and a password containing a quote still gives valid JSON.
		string text = "{\"username\":\"[username]\",\"password\":\"[password]\",\"captchaCode\":\"[code]\",\"token\":\"[token]\"}";
		this.btnLogin.Enabled = false;
		this.btnLogin.Text = "登录中...";
		// Lets the disabled button and its new text repaint before the blocking request.
		Application.DoEvents();
		string account = this.txtMallAccount.Text.Trim();
		string password = this.txtMallPassword.Text.Trim();
		string code = this.txtMallCode.Text.Trim();
		if (!account.Equals("") && !password.Equals("") && !code.Equals(""))
		{
			text = text.Replace("\"[username]\"", JsonConvert.ToString(account));
			text = text.Replace("\"[password]\"", JsonConvert.ToString(password));
			text = text.Replace("\"[code]\"", JsonConvert.ToString(code));
			text = text.Replace("\"[token]\"", JsonConvert.ToString(this.tokenText));
			string url = "https://mms.pinduoduo.com/latitude/auth/login";
			CookieContainer cookieContainer = new CookieContainer();
			string reply = this.LoginHttpPostEx(url, text, isJsonPost: true, cookieContainer);
			// Success is judged by the text mall_id appearing anywhere in the reply, and the id is
			// then read from result.mall_id.
			if (reply.Contains("mall_id"))
			{
				string mallId = JToken.Parse(reply)["result"]["mall_id"].ToString();
				this.mMallAccount = new MallAccountData(mallId, account, password, cookieContainer);
				// Setting DialogResult closes the modal dialog.
				base.DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show("【账号、密码、验证码】之一错误");
				// After a failed login a new captcha is loaded and the code box is cleared, so the
				// next attempt uses a fresh picture.
				this.RefreshCodeImage();
				this.txtMallCode.Text = "";
			}
			this.btnLogin.Text = "登录";
			this.btnLogin.Enabled = true;
		}
		else
		{
			MessageBox.Show("账号/密码/验证码 不能为空");
			this.btnLogin.Text = "登录";
			this.btnLogin.Enabled = true;
		}
	}

	private void skinPictureBox1_Click(object sender, EventArgs e)
	{
		this.RefreshCodeImage();
	}
}
