/*
 * Static helpers shared across the program: XOR decoding of config files and text against keys set
 * in the static constructor, Unix-style time conversion, money and number formatting for display,
 * message boxes, and lookups that turn token codes into digit strings. Network helpers build an
 * HttpWebRequest with a 5000 ms timeout, read the body as UTF-8 and usually return "" on failure;
 * some retry once with a user agent drawn from SoftLicenseCfg.list_0. Both lookup methods fill a
 * 10-by-100 table from an embedded '%'-separated list and map each token to its row number through
 * GetRowIndex. The only shared state is the two key fields, which are written once before any
 * static member runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Cache;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing;

using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;
using System.Data.SQLite;
using System.Management;

using System.Runtime.CompilerServices;

public class AppCommonUtils {
	/// <summary>
	/// XOR key used by ReadConfigData and the DecodeStringToBytes / DecodeBytesToString pair.
	/// </summary>
	private static string configSecretKey;
	/// <summary>
	/// XOR key used by smethod_12 and smethod_13.
	/// </summary>
	private static string textSecretKey;

	/// <summary>
	/// Treats t as whole or fractional seconds since the epoch and renders local time as
	/// "yyyy-MM-dd HH:mm:ss". For example, "0" on a UTC+8 machine gives "1970-01-01 08:00:00". Any
	/// parse failure, null input or out-of-range value is caught and yields "".
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetDateTimeByInt(string t) {
		try {
			DateTime beginTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 1970-01-01 00:00:00 格林威治时间到本地时间对应的转换
			beginTime = beginTime.AddSeconds(double.Parse(t));
			return beginTime.ToString("yyyy-MM-dd HH:mm:ss");
		} catch {
			return "";
		}
	}

	/// <summary>
	/// True only when text parses as a signed 64-bit integer; null, empty, decimals and overflowing
	/// values give false.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsInt64(string text) {
		long val;
		if(long.TryParse(text, out val)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Today's local date, for example "2020-03-05" style, with no time part.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string CurrDate() {
		return DateTime.Now.ToString("yyyy-MM-dd");
	}

	/// <summary>
	/// Spaces are removed first, so "success" : true still matches. The match must start after
	/// index 0, which holds in a JSON object because the opening brace comes first. Null input
	/// throws.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsResultSuccess(string jsonText) {
		if(jsonText.Replace(" ", "").IndexOf("\"success\":true") > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The path is relative to the current working directory. A missing file gives "", while read
	/// errors propagate to the caller.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ReadConfigData(string cfgFileName) {
		string loadFile = "config\\" + cfgFileName;
		if(!File.Exists(loadFile)) {
			return "";
		}

		FileStream fileStream = new FileStream(loadFile, FileMode.Open);
		StreamReader sr = new StreamReader(fileStream);
		// The buffer is sized by byte length, which is an upper bound on the decoded char count,
		// so the actual count from Read is kept.
		char[] data = new char[(int)fileStream.Length];
		int dataCount = sr.Read(data, 0, data.Length);
		sr.Close();

		// Copies only the chars actually read, so unused zero chars at the end of the buffer do
		// not get XORed and included.
		char[] realData = new char[dataCount];
		for(int i = 0; i < dataCount; i++) {
			realData[i] = data[i];
		}

		// Decoding removes the XOR and trims surrounding whitespace from the plain text.
		return AppCommonUtils.DecodeBytesToString(realData);
	}

	/// <summary>
	/// Each char is XORed with the key char at the same position, and the key repeats every
	/// key-length chars. Because XOR undoes itself, DecodeBytesToString on the result restores the
	/// input, apart from the trim it adds.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static char[] DecodeStringToBytes(string resourceStr) {
		string secretKey = AppCommonUtils.configSecretKey;
		char[] tryArr = resourceStr.ToCharArray();
		char[] secretArr = secretKey.ToCharArray();
		for(int i = 0; i < tryArr.Length; i++) {
			tryArr[i] = (char)(tryArr[i] ^ secretArr[i % secretArr.Length]);
		}
		return tryArr;
	}

	/// <summary>
	/// Works in place, so the caller's array holds the plain chars afterward. Key char i % key
	/// length pairs with position i, matching DecodeStringToBytes.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string DecodeBytesToString(char[] resourceBytes) {
		string secretKey = AppCommonUtils.configSecretKey;
		char[] secretArr = secretKey.ToCharArray();
		for(int i = 0; i < resourceBytes.Length; i++) {
			resourceBytes[i] = (char)(resourceBytes[i] ^ secretArr[i % secretArr.Length]);
		}

		string result = new string(resourceBytes);
		return result.Trim();
	}

	/// <summary>
	/// XORs each char of text with the repeating textSecretKey. Applying the same operation to the
	/// output returns the original text.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string smethod_12(string text) {
		string secretKey = AppCommonUtils.textSecretKey;
		char[] tryArr = secretKey.ToCharArray();
		char[] secretArr = text.ToCharArray();
		for(int i = 0; i < secretArr.Length; i++) {
			secretArr[i] = (char)(secretArr[i] ^ tryArr[i % tryArr.Length]);
		}
		return new string(secretArr);
	}

	/// <summary>
	/// Performs the same keyed XOR as smethod_12, so either method reverses a string produced by
	/// the other.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string smethod_13(string text) {
		string secretKey = AppCommonUtils.textSecretKey;
		char[] tryArr = secretKey.ToCharArray();
		char[] secretArr = text.ToCharArray();
		for(int i = 0; i < secretArr.Length; i++) {
			secretArr[i] = (char)(secretArr[i] ^ tryArr[i % tryArr.Length]);
		}
		return new string(secretArr);
	}

	/// <summary>
	/// Hashes the UTF-8 bytes and returns 32 lowercase hex digits, two per byte ("x2").
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string StringToMD5(string text) {
		string result = "";
		byte[] textData = Encoding.UTF8.GetBytes(text);
		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] md5Bytes = md5.ComputeHash(textData);
		for(int i = 0; i < md5Bytes.Length; i++) {
			result += md5Bytes[i].ToString("x2");
		}

		return result;
	}

	/// <summary>
	/// Four cryptographic random bytes become an int, which may be negative. Random accepts any int
	/// seed.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static int GetRandomSeed() {
		byte[] array = new byte[4];
		new RNGCryptoServiceProvider().GetBytes(array);
		return BitConverter.ToInt32(array, 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetRandomUserAgent() {
		int num = SoftLicenseCfg.list_0.Count;
		Random random = new Random(AppCommonUtils.GetRandomSeed());
		int index = random.Next(num);
		return SoftLicenseCfg.list_0[index];
	}

	/// <summary>
	/// Sends a request with the default GET method and no body, using a fixed mobile user agent. A
	/// null cookie container leaves cookies off. Every exception is swallowed, so failures return
	/// "".
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string MallPostDataNoParameter(string url, CookieContainer cookie) {
		string result = "";
		try {
			HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
			wRequest.UserAgent = "Mozilla/5.0 (Linux; U; Android 0.5; en-us) AppleWebKit/522+ (KHTML, like Gecko) Safari/419.3";
			wRequest.Timeout = 5000;
			if(cookie != null) {
				wRequest.CookieContainer = cookie;
			}
			using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
				StreamReader sr = new StreamReader(wResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
				result = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
				wResponse.Close();
			}
		} catch(Exception) {
		}

		return result;
	}

	/**
	 * 用post请求并发送cookie 传值类型 application/json
	 * 这个版本支持cookie更新
	 */
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string MallPostData(string url, string postData, CookieContainer userCookie) {
		// The cookie container is attached to the request, so cookies the server sets are stored
		// there for the next call on the same container. Any failure, including a timeout, returns
		// "".
		try {
			HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
			wRequest.Method = "POST";
			wRequest.ContentType = "application/json; charset=UTF-8";
			wRequest.Accept = "*/*";
			wRequest.Referer = "http://mms.pinduoduo.com/Pdd.html";
			wRequest.UserAgent = AppCommonUtils.GetRandomUserAgent();
			wRequest.CookieContainer = userCookie;
			wRequest.KeepAlive = true;
			// Sends the body at once instead of waiting for a 100-Continue reply first.
			wRequest.ServicePoint.Expect100Continue = false;
			wRequest.Timeout = 5000;
			byte[] bytes = Encoding.UTF8.GetBytes(postData);
			// ContentLength must be set before GetRequestStream, because the header is fixed once
			// the stream opens.
			wRequest.ContentLength = bytes.Length;
			Stream requestStream = wRequest.GetRequestStream();
			requestStream.Write(bytes, 0, bytes.Length);
			requestStream.Close();
			using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
				// Exposes on the response the cookies the container now holds for the final
				// response URI.
				wResponse.Cookies = userCookie.GetCookies(wResponse.ResponseUri);
				Stream responseStream = wResponse.GetResponseStream();
				StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
				string result = sr.ReadToEnd();
				sr.Close();
				responseStream.Close();
				return result;
			}
		} catch(Exception) {
			return "";
		}
	}

	//从网络上获取图片
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Image GetImageFromUrl(string imageUrl) {
		Image img = null;
		var request = WebRequest.Create(string.Format(imageUrl));
		var response = request.GetResponse();
		// The picture is copied, as an image read from a stream needs that stream for its lifetime.
		using (Stream responseStream = response.GetResponseStream())
		using (Image image = Image.FromStream(responseStream)) {
			img = new Bitmap(image);
		}
		response.Close();
		return img;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string PostTo(string url) {
		string result = "";
		string userAgent = "android Mozilla/5.0 (Linux; Android 4.4.2; HUAWEI MLA-AL10 Build/HUAWEIMLA-AL10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/30.0.0.0 Mobile Safari/537.36  phh_android_version/3.63.0 phh_android_build/228842 phh_android_channel/yyb";
		try {
			HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
			wRequest.UserAgent = userAgent;
			wRequest.Timeout = 5000;
			using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
				StreamReader sr = new StreamReader(wResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
				result = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
				wResponse.Close();
			}
		} catch(Exception) {
			try {
				userAgent = AppCommonUtils.GetRandomUserAgent();
				HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
				wRequest.UserAgent = userAgent;
				wRequest.Timeout = 5000;
				using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
					StreamReader sr = new StreamReader(wResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
					result = sr.ReadToEnd();
					sr.Close();
					sr.Dispose();
					wResponse.Close();
				}
			} catch {
			}
		}

		return result;
	}

	//发送get请求
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetJsonData(string url) {
		string result = "";
		string userAgent = "android Mozilla/5.0 (Linux; Android 4.4.2; HUAWEI MLA-AL10 Build/HUAWEIMLA-AL10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/30.0.0.0 Mobile Safari/537.36  phh_android_version/3.63.0 phh_android_build/228842 phh_android_channel/yyb";
		try {
			HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
			wRequest.Method = "GET";
			wRequest.UserAgent = userAgent;
			HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
			wRequest.CachePolicy = noCachePolicy;
			wRequest.Timeout = 5000;
			using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
				StreamReader sr = new StreamReader(wResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
				result = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
				wResponse.Close();
			}
		} catch(Exception) {
			Thread.Sleep(100);
			try {
				userAgent = AppCommonUtils.GetRandomUserAgent();
				HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
				wRequest.Method = "GET";
				wRequest.UserAgent = userAgent;
				HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
				wRequest.CachePolicy = noCachePolicy;
				wRequest.Timeout = 5000;
				using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
					StreamReader sr = new StreamReader(wResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
					result = sr.ReadToEnd();
					sr.Close();
					sr.Dispose();
					wResponse.Close();
				}
			} catch {
			}
		}

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsDirectTrain(string text) {
		if(!text.Contains("\"ad\":")) {
			return false;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ShowMessageText(string text) {
		if(SoftLicenseCfg.IsDebugVer) {
			//弹出式通知
			AppCommonUtils.ShowTipsMessage(text);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ShowErrorMessage(string text) {
		// Modal error box with the hand icon; it blocks until the user closes it.
		MessageBox.Show(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static DialogResult ShowConfimMessage(string text) {
		// The caller checks the returned DialogResult for OK versus Cancel.
		return MessageBox.Show(text, "确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ShowTipsMessage(string text) {
		MessageBox.Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string PostDataWithJavascript(string url, string postData) {
		HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
		wRequest.Method = "POST";
		wRequest.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
		wRequest.Accept = "application/json, text/javascript, */*; q=0.01";
		wRequest.Referer = url;
		wRequest.UserAgent = "android Mozilla/5.0 (Linux; Android 4.4.2; HUAWEI MLA-AL10 Build/HUAWEIMLA-AL10) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/30.0.0.0 Mobile Safari/537.36  phh_android_version/3.63.0 phh_android_build/228842 phh_android_channel/yyb";
		wRequest.KeepAlive = true;
		wRequest.ServicePoint.Expect100Continue = false;
		wRequest.Timeout = 5000;
		byte[] bytes = Encoding.UTF8.GetBytes(postData);
		wRequest.ContentLength = bytes.Length;
		Stream requestStream = wRequest.GetRequestStream();
		requestStream.Write(bytes, 0, bytes.Length);
		requestStream.Close();
		using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
			Stream responseStream = wResponse.GetResponseStream();
			StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
			string result = sr.ReadToEnd();
			sr.Close();
			responseStream.Close();
			return result;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetQueryDateTime(DateTime dateTime) {
		//转换日期为1970-01-01 00:00:00
		DateTime dt0 = Convert.ToDateTime("1970-01-01 08:00:00");
		TimeSpan span = dateTime.Subtract(dt0);
		return (int)span.TotalSeconds;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static long GetDateTimeMilliseconds(DateTime dateTime) {
		//转换日期为1970-01-01 00:00:00
		DateTime dt0 = Convert.ToDateTime("1970-01-01 08:00:00");
		TimeSpan span = dateTime.Subtract(dt0);
		return (long)span.TotalMilliseconds;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string MallPostDataWithJsonParameter(string url, string postData, CookieContainer cookie) {
		try {
			HttpWebRequest wRequest = (HttpWebRequest)WebRequest.Create(url);
			wRequest.Method = "POST";
			wRequest.ContentType = "application/json; charset=UTF-8";
			wRequest.Accept = "application/json, text/javascript, */*; q=0.01";
			wRequest.Referer = "http://mms.pinduoduo.com/Pdd.html";
			wRequest.UserAgent = AppCommonUtils.GetRandomUserAgent();
			wRequest.CookieContainer = cookie;
			wRequest.KeepAlive = true;
			wRequest.ServicePoint.Expect100Continue = false;
			wRequest.Timeout = 5000;
			byte[] bytes = Encoding.UTF8.GetBytes(postData);
			wRequest.ContentLength = bytes.Length;
			Stream requestStream = wRequest.GetRequestStream();
			requestStream.Write(bytes, 0, bytes.Length);
			requestStream.Close();
			using (HttpWebResponse wResponse = (HttpWebResponse)wRequest.GetResponse()) {
				wResponse.Cookies = cookie.GetCookies(wResponse.ResponseUri);
				Stream responseStream = wResponse.GetResponseStream();
				StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
				string result = sr.ReadToEnd();
				sr.Close();
				responseStream.Close();
				return result;
			}
		} catch(Exception) {
			return "";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatStrToInt(string text) {
		try {
			int strInt = int.Parse(text);
			return strInt.ToString("#,0");
		} catch {
		}

		return text;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string ReplaceCommaToEmpty(string text) {
		return text.Replace(",", "");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatMoney(string money) {
		try {
			double num = Convert.ToInt32(money) * 1.0 / 100.0;
			return num.ToString("0.00");
		} catch {
			return "";
		}
	}

	//计划状态
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetPlanStatusText(string status) {
		switch(status) {
		case "1":
			return "推广中";
		case "2":
			return "自动暂停";
		case "3":
			return "手动暂停";
		case "4":
			return "已删除";
		default:
			return "";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatBid(string bid) {
		try {
			double formatMoey = Convert.ToInt32(bid) * 1.0 / 1000.0;
			return formatMoey.ToString("0.00") + "元";
		} catch {
			return "";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatMoneyToDouble(string money) {
		try {
			int temp;
			if(!int.TryParse(money, out temp)) {
				return "0";
			}
			double formatMoey = Convert.ToInt32(money) * 1.0 / 1000.0;
			if(formatMoey.Equals(0d)) {
				return "0";
			}
			return formatMoey.ToString("0.00");
		} catch {
			return "0.00";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatToDoubleBid(string str) {
		if(!IsDouble(str)) {
			return "-";
		}

		double formatMoey = Convert.ToDouble(str);
		formatMoey = formatMoey / 1000.0;
		return formatMoey.ToString("0.00");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatToDoubleKeepTwo(string str) {
		if(!IsDouble(str)) {
			return "-";
		}

		return Convert.ToDouble(str).ToString("0.00");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatPercent(string str) {
		try {
			double temp;
			if(!double.TryParse(str, out temp)) {
				return "0.00%";
			}
			double percent = Convert.ToDouble(str) * 100;
			return percent.ToString("0.00") + "%";
		} catch {
			return "0.00%";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsDouble(string text) {
		double val;
		if(double.TryParse(text, out val)) {
			return true;
		} else {
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsInt(string text) {
		int val;
		if(int.TryParse(text, out val)) {
			return true;
		} else {
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int ToInt(string text) {
		int result = 0;
		int.TryParse(text, out result);
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatDouble(string str) {
		try {
			double value;
			if(!double.TryParse(str, out value)) {
				return "-";
			}

			return str;
		} catch {
			return "-";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string FormatInt(string str) {
		try {
			int value;
			if(!int.TryParse(str, out value)) {
				return "0";
			}

			return str;
		} catch {
			return "0";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string smethod_7(string code) {
		string[] textArr = "18XQSL7%2JG76A%ZURBC35G%L6VS%2MG%89QZ1Q%27EJ82%PZ74%YQ%0V6J58UL%2IRE%GW%OGK7UU43%R0SN%1N%MVJSVH%KPMTSS1EP%HXCC%M4E%NJODRDD34%KXCEX%WC9FQZJN%1F51Z9Q%ELFZG%JEB4%PX5VMVD%TZVM0XK%Q1P%O2MQ%RS%M53GW%E1EKK%XX47W67%VKA0VXZK6%HT3TNS1A%71XRNAJ%SJAG0FE%PL55%U6KJAVY%1HXD%HIFO%HTF8%BVW%Y0ZUYLP7D%5FULS%0D%K0%PGG2H2RZ%20M58%VUMPA3N%P72%D2U0OHZQ%3NR%CFKS%3E0%CV53%EE2HQ1TW7%6NSPL%CC6BCB%TZ1SV%GTF46GKTB%C8YHHB4%6T%JBDVWBKEA%M5ZIB7MI1%03%U9PDET8P%H0UNIV2C5%9HZ0IUEFZ%A735Z9H%R50X4ZM%QO1%0W%K243HU%C94%MUWDIUHE%O5%KRAI2WXXK%L5N8C5OA%TWXWJ%WRB9KXW%OJ3K12G04%MFYHV9%MB5F%8FQ09K%7C3IL1%I035%3XLML4SN%VKK5VK%IUV%UGDAM%49S0IYCH%MEJRFS%CSJ%DDMDEB%ZLM8K%8V%LUYLP%QPSOGU%7Q0A4%BJNV53O%AA3CVOYKK%21JE%U8%I00RVBHG%VW0G08AU6%1BJFGHM8Y%GLN1%734%W74LZ%H0J%3GLMNX%B10Y%8BV4WYUO%P37BF8PL%1HIX20P%TUDFZO%GUKW13KT%JIBAANIJ%H9%AWA%Z6ONYZ3T%OPO%SIVZ43%3AKE6A%6V4CY%DUT%2FCG%T5D61HHA%CK6VX%M2%1J56F%BSQ%XIG89LAZ%0ZMB%MCLYHLUP%CWOT0%IL6BBU%5J02EER4%G13PRJ2%5I6KY6PC%KQJVGJ%WI%AC86BIO%429CJ%7C6%XUPG6%7L22%AIMDGB0V%EJZBDUH%AQ35BDONR%HWF1F4J%MX4GQQMVN%1UOJL948%5NXNV514H%2UMF0CGL6%4SPANM%XWDGDZZ1%LYZRESS%HWX%5864IB9%6UCM73S%W07LAM4YD%DW9X7%ZAC5IR%8KG5BP%0WZ7OQ%R6C%QRLD9BN%VQ7GI%0XWMPJ%ZD785FV%GZ688P2%NSSC%KE4TD9E8%XCEVWZ21%Z0VNJX5%UIDVI%3OF%QB9UT0G%CO5ULF%D3245%FM72GN6%VV06RD%AZ8%9IGPWGRM8%Y0CKXR%O1X02K%ELMYJX%JLPO%3T58JVFMV%IGUBOJI%XGS%L4XOGB%O00LPK3%APQW9DB%H8JTKVI%R8TQFYIK%VA%TVI3S%6GPDZUH%QBU%5E05L8DW2%I0482PY%39344%12L3SL%AG43G%LXT%CAJL7J%GU4PK%MB57E%41R6SW%18S31RQNQ%HO0UF%CE0U5W%SK%FXZP%N7T%HUU8DUVU%I7EBWE4H%8G%25L7FO7PM%LEA5YA8%GY%HXA0S%ONW6E8%RQDBHP8%0VY%TULKUFYD%P7QGYNQ%YKGO3JT%58S%UQDB12V%72HU%DY9RCL0Z%QRT2L5%B8OE3%38RVLCDZY%4GUJ%0HNL30%X7G9U4OB%C40QGK7PN%6RI%7Y3LAM%IHXVQA%ANCBSOV%ZEQ%2S0J8%P8P2%YBTW%7L6%VP2AW0G5I%2ZXMAK%929WY3KJL%WOSG4TZ%49BOL%43ECXNV%X1GS79DQ%60%663IUOE%034OA1RO%M3T%XS3PX1JQ%2A7Q3669D%RYPT3C%V7A9HDF80%IYBYYJD%WNWGH1S4%4YHLRT%8RE8Y2I%IJZERALK8%T4J%16%WX7UBMFJ%00M2%Y09%9B8QSH98%P6HW%ED7%II1N%V3%XN4%T27F4JH1X%UHIE18E%2E1DP4LE%OAIQ70A%TLYLJB%ABR0VA%FBXLOLDTI%NXC%ZF1%GI866Q%RBW2%4K7EQ%6EI4LUUXO%N2B%TW4BXH%PTYR1I%F7G%5I2%4M3UVVI16%ONTYMSFI%GY9PJDNC%S4QP5H%EY92%45R2PM9L%1IZ%ILPBO0%YPYMRM%A42Z630%FZ66KO%SYEJVN%84TL%KZN%P89DLAKFO%Q02R%T1%2SB8MP4%W8ICN9%11R8%3YKH1%L08T%6NSNOCCKM%ENVM%O12%06L%7UZXAWC%O390T59%ZQM0%JL5%H121SE0HW%5UWCN1%ADC%6C1OKV0U%LA1I1%9J%S9V28D%1E7VE7QLH%N7QGM%PTTAIOHYE%6HU43AU%IQTSG%FT5%23O5G5X55%MQID%W95UB0PNB%7RTCQMY2C%AUFX%Y0VNKIA%K75OV%SBXS%D4S%CFM7FSP2V%1BOBVYU4E%SR%3XG8%IH3XKUUW%1Q60QBA36%AAUE6%PTFWQ8W%5V03%O0GKZ8JB6%3PYRV57Z%24Y7M%873S5QFD%EQE%LHY0%NB95VIPUF%YMAW%HV5IFL1%ZKHBGC%2NXV2VTNM%SDD%MSLU%35V%DJ%UA355UZ%H7YU%EX1IJ2%76M7PQ3%ASR%JYOJYJF%T7ZS%J99DG%J2AB6ZETL%SU6%R8AHZRRJ%D1PAI%6C0RHV%TFXF5EE%7AEV%ERDQ%HMF%YBK9S1WJ%QJS5T%FBINZ7%9TNKSJ%R1JFLQ%QQIADORK%GVJ48YEP%87CAS%GMTHV2%HKN7O29%IY4XDEV%D3OSEYBYY%DHQDCXS%M5W32TC%JDQ0J%1LBSS4%QSB%YNEV6LI%MW%41O19FQX%LDD3SNR%6WHRYOMG%EY1RLL3HS%TRHK03AN%X2FWXT%2S1DOWO%9C7%16SA%43J%B125VPEQ1%YXHTNJG%5QYYFWNRB%J1N%JM3HRWHAQ%OV3ETQEB%Q21420E7S%SUE%A9158%V8XRJO%7L4O3%V7D9W36%R6E35%NHTRT4B9%TFF4H%WSMS8HZF%HG9%1ERLQ9ECV%5UTS%B0YE639%HI8OGXYK%K3L%9I0RDMB%0WG9F0X%HFYRRE00A%P70QCLN%6XOL%KQVFF1HP%LVJUQQYK%ESKYQ%HYPGVO%ZEVLJ5Z%QO3U%LL0UXWXU%FT1Z0%55X2825%S19R%PJ9TU2M%1ENY%27Q%JT41D%NXZS8C6%IDX%KOVM96A%LKDU%IUV9ROHIA%XJE%Y06TB21%AISXF1J2%G39UMH1%UQSW37T%2GDGDA%G0MP%LPD0%W0WW%UGJBUM%J4FP4K3%YA0DK2%34E%MUR5MSO6%8D0X%78Q%PA8IN%SLLEM%7LDSYN%BLAMPQ9M%NN0T%LJXIMSZ%OQOBM39ZW%28R7%HBQ%06O2WH%LAVQ%S8T65TU%09U72K7L%OMTD7CV%3OMQM%D5IPHG%X68Y9R1Z%ABX%EXR29%MLB6%KCTCC4JZ%0D4HO%9BWMC%JUY%FWB0Z8%HEZT3I%PJX3%FHGF88S4S%ANS%GBK%N8E%VE9ROB%R7NZD0%3GH%A50%ACMN%A6TEGX%I0IRJ%Y7Z1GNQJC%IXGGNEVNT%MTM2%PAL8DAS6J%6FF8%O5C5P%EVHWULME%1Q9WPQ%G0FHN9%6EBY1%4V8Z3UMJ%FYF%HIZXH854Z%GTC%SHO4I1%Y6YNB%93WP6%TY2%RGCV0TX3I%88S0RDCTZ%GRI3QJLKT%2TPWB%FRN8F7K%5SXLMZ4GG%P7U3JN%1N81F%OZDRBP2DF%1G8A2UV%AC0XQXGR%4I3DW%E129N%5UXFP%MJ57B%9T9%TWWSK%TP2NY8C1%2W1UVPD%54E5%0MAG6IE1%UVSOZJZXE%GKEQ5PUTB%KW7G%U51O3%1EQ%IH2%WFRJFE%S22W%3AEYGC2%8ZOBKLW%BD1OFSB%QVK1%IV0HM%0N8V0Y%008480CD%W9T5R%L46U%OACHU2F%KYQD5CWKN%JHIEMG0%0INP7Y%FVZOCYN%1UJ%O582TF%F5YC%LMA4IXU%NWS%GN18FD%2WP78W8%IHEPHDD6E%FAG%WG9G2X8%7TH%55R5JBBX%I9TU7%VS3FQ%IYH%I34OR%R4T5%U92RGDX87%KVG%8VI7C4OC%FOCJ5WMU%5WSDVJQ%91I2PE9U0%1IB1Q4YZ5%IKG8OJ%8T1HE%2OZLG0YZR%PKGU61UV%T7O7FLW8%K1I39VE%RLN%PPZ6%L048BWMD%2BWGG%PET%KB%MBZN7LOO%FX4HE%B70%9ZP%YN1T4R%I9X4G9%3DL6O%BNG5%5JWHKH85%FYE0%ZDEQ%VCJ7GR%XJ271P%A93F0ZBG%CPLYMUUD5%444ZH%PG2VJ2EJO%X2S7%RY5W%UW7FR%XLIZA1%35FIPPW8%PA9ICQY%83D5AUV%ZYW%ZY6SVIPC%CIVLMFW%RVN7TF%G1CLJGXH%HU8ZDU%3WFOGDTE1%XEB1%02FKNN17I%WBW%LZHY6XC%FIN1NY%8FKG3V%QI3XVS%QFIS1S4R%XS7%K0C9XG6C1%XOJ%YTHR75BE%UJDQ%6U2%BV3XN%1V934%WAZ%2OZ3T71%W26E%0TRBAO21X%56D9T8TM%X0RA2F6IU%ZO5%FBTX7R4RC%PRJEY%Z0OW%HUZ9YW5M2%4IGF%QPFFPEKR2%MKU%K4ZNZX%8KVJ%GRQ8%5CDBRQ%JR838NG%PGSADB%UL7E1O1K7%21ZT8X75F%Q9PBL7ZY%XPB5VDC1%NNB91%CECR5W%PE6Z9%WZVN%EJ90VMVE8%QDGTM%4WO3%IE8V%L1CMZ88C%FTVVNF%IM24C6UF%93QY09MX%UX30TRM67%CKE%JFAS%OOSLK4WQ%57PHEBIR%TYN1%WJ7DMG0K%GNGFU459%H4VWU6JGS%16GOK6%E661269Q%DYPJPME%MHQ5HWDK%ND97EW%3Z0N52PDF%B61UAVI%B3Y2D29D%1Y85HU5Q%A6YL1P%6CX%QVT7K%CEMRGTU%AAWMY6H20%ZSL0K%V9WYTX6F%9SA%3SIO6%1BA5DXJH4%N84Z%R7I6%DHV579J0T%Z9LAH%QSDKALT%XA3K83%IEW%8HOM%PVPQNIG%NIENX%709WCIU%4TDT0K%KBYU6Z4I%0OB%A6914HR%LLWKE3TN%BWIIEP%PK13RC1BO%WIN%A4VD%AM8T%XVGH%7L8MK78F%2ACI%J7BG%99ZZJ1%5S0%SZ5AFEWM4%PE3%W3CDU2L%GO6NUZL44%OAVN%HFV92O1L%6YVBBK%L581TE%P8CUC%TAEJY%V0ZX%D9J24V0LS%VUX4H77%K2ZM%U60%2YF%4TKZVEW%H2AF%EC02ELQ%62XD8%TY589XU%BRNP8F%DIW6Y%6OT2NPCIF%DNYI%1ND%TUMXYIP34%VQW6Y8%IZRUXA1WC%ZLPPVO%2ASV%4JPG4%II2MXS%9SLF%H6CN%656ZNRGX%78H72F%3Z351EWX2%TI1GANR1%FDS%R04F3I9TR%8YVETJ%8CH8SQ%JE8Q6YD6%M8D3%LUYPFX%IG29UG%G4XXG%WLUJL%JQ2KN7CM3%LZ1A8N%0NC55CD2%7GOTH1LM9%1Y4C0SYE%O4K0WFGV%22RI3YR%CJ722PB0M%F899RBZQX%62WQS%P4PE%MDAE5FGDK%K2LFTZW%248EJW0A%58Y5%HY45%TONHH%3YABQL6%RZU2V%49TSAC89%5H2DRA%SZ92D%UN4BSA%CVF1%ADK7M%B701890%9L1K%6E7DWKU%W95DP1ERA%D4LX468DV%XU045%ILTQXVD%JTX2%9RCD%MT2O0S%2B3X86XC4%A4DS%JP5D%W86YJE928%F5DL3%5Z68NBCE%RIRBYZ%2WYE3%WG6M0X7XX%7DG0N%BBT248%5A1%ZT4V7%ZVIEV%PIIN%SSYPO4BY%3G2YQ5NL%H5IH%Z7YN%UADFV%KS9%KPBZ7W5%YC3UWY%TEM9RUXK8%Y3566%VZQBRGG%L7L%WV9A%Y4W4Y%27ENDPZ%F9H7H2HL%L988EX%GWYE%HQ2%DOC%5G57WR%4WTQ%9NMF%RFHQP2H%WZCWQQ17U%KITWC5%O8L5XBAPD%5VEG25JZ%TY3%NTO%JM8X6%LAZDCHYE5%I4M%435CK8W%OAU7ILGG%IGI183O8%OSGYWH%0N45JB%AB3K%NVPQ%C6F7%X08XOS%GLGCGMZ%08KDYD%VNBX%PJS2BBG%0IRQRF%NICO4WOT%SLBSYNPJ%GO10%TEKTO0M%1MFFJ0K%JGOPIHU%BW6%JDG8%MW9AE%LUVZNOOTR%3XRVXOAA%XXV2ITZ%0YJ1CLS%HLY9HAUQ%F3DSAFWJJ%XPY0K45A%1JM%I72IVGM%9OJ7MF%47CKWICDD%7E78%JS1ZJBSMN%ZXKC2%A5HA5J%VX2IWF1D%O2F12%WRYXJLEW%BM47DC%4MUQGBRB7%KWCOWV0U%HTA6%46P%A41Q6%PCWC2TD%IXEQ4NSS2%ZFRR9%VQH%R0H7PRT%ZYAOE9%36G183XVX%3H3HJ28%ETQS%R0CFN%1V1Z110D%V4QYS%G0UVKBE%HV9NI%XZ791%PBIETW1T%4DGRF3XVR%MZ8Z%4DN1B%906S5Q%GMUA%H3X92X%F98QG%3LQI6%XIN262V%IMXA%K5EO%JG83ENZU%NWV%SM04%MHTS3Y5%WPXAZP%BGW8TKH8%A2X4R%608W0GNWS%2TAFYP%TX3PR%5GH2SGSI%QOL4%2K12ST%EEWMISI8N%3Q22%AOFYWPB4%YZU5%GNF3%7WEX1UR%DVSV%AJRWW%028YOJNW6%5S174LM%WB4NNOKT5%AC83OFH%FCIZ2Y8%CMF2X4GW%65F%1WXER%FAUMV2G%6IJF6RW%E9JTJJ%S12%S67IS2F%O9F4E2G%BDAY%F9OFJY".Split(new Char[]{'%'});
		int num = 0;
		string[,] strArr = new string[10, 100];
		// Fills rows in order from the first 1000 tokens, so token n lands in row n / 100. For
		// example, token 250 lands in row 2, column 50.
		for(int i = 0; i < 10; i++) {
			for(int j = 0; j < 100; j++) {
				strArr[i, j] = textArr[num];
				num++;
			}
		}

		string[] strArr2 = code.Split(new Char[]{'-'});
		string[] strArr3 = strArr2[0].Split(new Char[]{'%'});
		string[] strArr4 = strArr2[1].Split(new Char[]{'%'});
		string[] strArr5 = strArr2[2].Split(new Char[]{'%'});
		string ret = "";

		for(int i = 0; i < strArr3.Length; i++) {
			string str2 = strArr3[i].Trim();
			if(!str2.Equals("")) {
				string tryVal = GetRowIndex(str2, strArr);
				ret += tryVal;
			}
		}

		ret += "-";
		for(int i = 0; i < strArr4.Length; i++) {
			string str2 = strArr4[i].Trim();
			if(!str2.Equals("")) {
				string tryVal = GetRowIndex(str2, strArr);
				ret += tryVal;
			}
		}

		ret += "-";
		for(int i = 0; i < strArr5.Length; i++) {
			string str2 = strArr5[i].Trim();
			if(!str2.Equals("")) {
				string tryVal = GetRowIndex(str2, strArr);
				ret += tryVal;
			}
		}

		return ret;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string smethod_8(string code) {
		string[] strArr = code.Split(new Char[] { '%' });
		string result = "";
		String tableText = "R62E35O1%MYTR%RIBRKH%5H%PEPFCLB8%64U5B8NM%EL7SWD5BR%X1PTRE%90%CNE9LPV9T%F4S7%27KZC6H96%P2%761F0VU%7U1MK954P%66WH1Y0LU%IEUFN%9W0IBYA%5WV%AJ%PO%TYO%GD6B9IXD%PSG8%NTN%VL%WGBBLGVMX%7MB%92P3INWC1%GAU%DQVN%H4QCL1%GFR%XO%PWF%PO4%KG%0CG%V2PLOQR1%Z09%12FW%B2C06ADTZ%F5UJBH%XG%L3YDP%Z34JZS%2M75VUHQ%AM%AFGM%LI7%6ZV5DWE9Z%O3SY%N7IO1W%KV%BXY%HEUK1R3DV%LA5XWIP%8F%3RD%HSWCGNPS%PM3JQ%TPO%KHLJX1%M7WQ%CFCN%8QLI%0XYFHVDYR%SDQZT7Z9%CF5Y%VIBBO%4ESO%OJOAM5%ZZBXXH2%70FC49IXG%TW%29%9WWVJO53R%TV2WTDFN3%WTMOO79I%VBADV22%MD66C%WMXBR%MVV0PJPG%ZO5POY7ZG%113M%TWEG%11O%8KQ%N1FHFPZ84%2UFA%XWUDRI%ZGNJE%W4I4%5YCZWD0E%ODOKB%ZY%76U6J%AZ4H%UK2TKH%NDF9MS8%DBQX2P1A%58S1Z%AR0%PB%2AQGT2XTC%D483VIIAI%7N1QLTO2%S6S%Z0N%AC9AOM2%VD4WZQVHR%8BJQMG%LF8YA8M%5KY24S%QUQF%1DU0P050%ZK2W8EVJ%275C%ZVO9CJ%Y1RV21%JT%Q8J8XST%PSHA9%FKP16J2%1E8%5NO%TKYXZ%81R8786%MOTAY1%DOWG1S%B0T%X2J4JHMY%4JUQDI3X%SJ0E%1X1OD3%7X88YO4V%JVVJIA1%7QFNBD16%5Z%CRDMPXEOB%F9QQ%XYEXCQ%6QXZ%JBV2JR2P%RBK2KW6%VKK%IZSEVC1SK%O7ZU%X6761%ZRQC9%ZMVUWC504%Z6%YE55%6QTKKQ%EDFHBN%5T%59T05%0DRQ284UI%N6JKB%LWAO6T%PXD8%962SS4R23%LHETH6F%VZLW%TF%R9%REPD9%IG7X8QBH%TBM8F%U9P%XFURCY7%K90A07O%YB%QDSC05B2%92DVM11CM%88SN15Q6%KY09ON%5ITXVWU%MM9N%29V%E2QMK%6JD%Y4I%UN7Q3SUY%F6ONP%IAM5US3G%9D68J4%KM%C1QEZ5QE%KS0SEAPO%SDU6X2%2202%M0%IJRZAP%GC4X3GRGY%I23MN6DP%6R38D%T0WAHI70%PDB4%CNND%5003IBC9X%ZPQUCHSG%IDDKA%ZFTTMRPJO%43YS843ZK%Z45MAN0%4RB%XOAY0%2OPK%LDF%P9ZDZ%565ZM%9E2%4G5%8JZGU02%J0IE%UPLNTRH%9K6LONN3%YP3R%VNHPKH9%R24N5XAT2%KI%TCI33%P62RTI%Z131%L9K06HIR9%0E6S%07Z1%LKIH%0AS7QVDB%UD8UDXXP%RBYO%PM2MZCT%3LEVDCZ4C%LQ%FGIA43H91%TNXL%NBZQUC%UC1%3GJER%0RVM7PE%GXL8F%BWK%DO0%OGI%PXP0VAZ0Q%O5R1%7SH1%PPA%OE764%302X3%B9G4R%HTVADI%SUDS%3R1S9%QIT%65QNDDNM3%QOARL4N%C4IS%K4T%HIUT85VR%WOEZ%G82T2%NQ57%QN9R07Y7%PM4%M24359%AY7697PG%KY369YZ6%R2YQ%6Y6589PEC%GJYHWPP%2V%0224E1%DXS%Z6JP0NI%6O5AQ0%WREBZJLQ%R7%C5XM%SR%XZCMPTB3%OFPR0I%3KSJIR9PZ%92YFEK%MSCB1EU0G%ZF09OPC9%ZJJ%QSPBSK65%9P0%8LLXRM%669XM%4G2ZMKT%ORJ9JNJLU%KHZKXGD%YX6QCNY9%8DSTOL%A7%SHORY%TMXHZJ%BXSN41%4OUGUA%939UP4L%8LM5%ZCBBTB44X%RRT7%DXJMK%45HN45%XTNNBE%GSCWY1%GKP5O9%DNW8YSIL%CV8XSVB1Y%5L4BECN%KFR9UK%NPKGXS4%JRCPVNM66%G3NE%L71B%88WNRUD90%R1JNGR%81QF%KHN%KY2K42%I0P1B%27R2BM%CMMPAYW%Y76G%3X9BD%3E4BY2Z%DVXJ%YJH1I%TFHTDNAF%BU32191%EC853%SQAZ5V%CK%ESHV%MRT5%FDD2INL%Y52PA1%USKR3%6U6Z1%MI0RL2U9S%GHTZN4%VFREZ%Z1WX9P5H%HTJ0F%OUXSL6Y%3UK2X%NHJHW5HC8%FOPDPP4%DZZ5Q%A59FEUZ%N389OFXP5%KV3L7%UVUA%EIO7QJ%5343VX4I%ICAWOY%ZSBEDN91J%CKE1%KOQ%T9BY2%VENJ12%2O4BITS%VTA%CXFWW1Z7W%K27%AJ29O4%XRLLKU%JXUBKI7S%AS92AW%HCF%1XUKZBX8R%IVG06W%YK%F0WGVP%5R5FM5KL%4G1NL8Z%N71%LV6HU%M0S%3F2SMNZ9%Y90AD%3WEAR%BB9ZDBAMT%O2B2SK%WXX9J44L%69SW0%HD19JX51G%W4IW4W54%GOAMU2VQ%50DVPL81%QIMH%MUI%7D86%71GQSX%GRU6CENV%2SKQUCI%K55KQ%WHB9IGU%54VWSHP8%EQNGGNAL%9RDXX%GL%2030G3%HRY4%5BQX%1CF%Q1UQ%7RQB8T%AY9S83AEP%QZN1%72H851WM%GDTR%CFYLN3IBB%SOR137W%A8P%D6M%FPW6AF%H9ZXABQPH%GWRQL9U%MQ2PVTR%Y127RN8B%X290Y%NFZ8%E8536USR%69M%4VWHO0%J53EP%MWO5W%8LQAO2%3SGN1O8W%0WIEVO4H%74%AMEECT%NU%2OJRFJ8%ZHRH0SHL0%GETSF6%G3WH%QVK%AMH9S3O%76P9QHSF0%00VY%32T%0DT%40%HHDW%FAT%OM9WCZR%DEYZ%RQEGO12WN%HIZHE%T1%00U%0V5%PIG3%XU87%2AB48C36I%YKG5%5QDH6Z1NY%E92EPQ3%7F4KWHDV%1NHM12H%TUI%BME8G3EZ%YIXL1%2BXDW8%HYN%VNXF%9DO02PVPR%43BIPS%2AO97N8GC%UJO05%WPLRSOBYW%YU7%RTKH1FH%1A7OP0%ISE0PKI%5NY96MNK%GO0%SMC%B6%34AH9%J8W0NB%B6NAT3P4%TDNZK%9882RUNOH%X5IU938%FYCTL0T%YEMK43%YS9KF%MUF%BECZS16%2QG4R807%1IUK88D7S%XSGOD%QNAS59%GPJJV%Q7DW16R%X3GCKK5Q%ROBPU%JLIXD40EI%SORNBY5U%HUJHAKJ%NXDZJ0%TVA6QIXX%S7V%V3TUBT2W8%7PY6ZNP%9QEJU2T14%E7K65%NWCGE%ZQ7A19%WJ91A2OD8%O8M%M81TK%J90C6JR%MRDI2QF%SUORDA%82H5H4%J6515%8KD4SI%4CY%XN%KLWJ03LTK%CTQYJU4%JEXLTY9O%XMSIO3XM%9G3N%DPVFXN%K21XX55C%3Q2TGV2RA%WBAQWNU%IPH%YA3YWAS%99M3RTWVW%327MV%8FCV%C0YRZZ05%RFFC3RXS9%H39%RLAB%TIZ9QLNZL%LXYAH8%9OV8DB%UXKM3R6H3%T7G3P%RZ5DJ8Y%85V7N4%HS3%CN0MLD9%ZBKZ0X0%GLASQMWHL%6DWB%BKT9%ZH9D%RDWK5A%OYKREZ%9LS8%JS2W9N%5W6%S2WJ0SGQ%HE2RLKOV%0FL3BELTF%AG2%WTB%S5UVFJEO%LZ5T%3QC5%KVZQC0F%Q9%81DB5P%5Z5JKJ7%CF8%F3DY67%RRX5OWO%3Z11J3V61%SKPM%MYNQ7F4HN%UQ8NPY69%KU903D09%CMU5NJPE%K1QQM%V0B%SIOTY4BR%CA10TAP%UVTA%N05%BJMSSH0%VY3Z8S%PC8GRT3%MCQAV%HPZ76E%29CK9%17SBWG%LM7K9MH%GLZT%TKO147%DIJF6%3A50TJYBP%PXA%3ANXSK%OEJR515%DC4I%6ZG%BB1KCZT4R%M8P%LVK2%CIXE19%UWI7ZFY%VGM%VS%HYQQEQQ2G%1LM%YCA0LJ%CXGBLJLZD%67811%H5KIJ%O4W5CBU0F%90NHIOO%HG%3S6%ENL5NHRZB%DCLYY%UELARL19%SN4NQQM%0C37Z1%61WP%D4O%GJ4UI29KB%WAZ22PI%LQX%V9J%92Q07D%HYE9E%0F8N771M%P9QAJ%8KX8R%UDRH%6G7IY8%3WQDJJK%BNAARWIT0%PP7A7999E%A9U3%KF7%MDME7L%CDZA0%F3WL%90PDN8%1QEYGR4N%6TP%OJZ08Q%5VLPFQVH%81YDSO1IN%4QBJGCZ2%ETOB%ZO3B%4EE%L59T3MB0M%QP2I3%X0GIX%X1YPFJ%T8WC%9WWH7OJ0T%WHEW8D11H%4B7C0EOP%3OCN85J%MDGQ%TIVE4YPB%W2C7Y6F%T8R%15RW%BRO5FHUJ0%F88N593L%67V2LFCD%8IMRJ%CCRJ53ER%UGGVJTSTK%TRZ8QBZ0%H7Q945T5%ZMW9QB68%VFAUWQC%LB9D1VA7%B9T%4CL0S%X2R%GO1KQ4V%WCK1%RRW7FM6%4KR9RV5%H6HET296%ZDXK9J%R34ZJFM%KAUZLL68%4SD06CA9%KBBQ%K4OM6JMD%UF303H6%C3IS9D2C%V2B%9KK04%UUDFTEPND%VKSD8J%V2IKA3%9IXJ%6BR6AK0D%L9YU43U2P%STT3S%JP1B%2J8S0%J60E%ZWUQHTBB%LCZ%C2%9I1GS%7P6%F9WF%DAUM1%CR023VOJ%QCM%56RGCE0S%CDN8%UU50NX5C%WQ3U%DVF8279%PP4DL%QN9PZ%OOZD3DO%B2H1DO5YP%RVR%NTQX%RIRW5L%6CY14%IAWUJMKU%XCX%WF4VRD%83TX45T%07B%C96E0%VJJA9NR53%YLXTSS15S%OTXP7EH%DN2M%CHRZW8D%23QKNBM5%VEPT30LQ%VM0%BR4E%HR8U6RP%5QCP3K%K969%E3A%F1HJP13EA%625TG6%3KL%6XJQ%4AZQF%UQZ2NM76W%IR1JGAX6%FCXFBV%CE3%4NKW%AGZLWJYG1%HLOVD%R3NV%2A0%0HI%38P%9EJNMDD%SKH4AY%KYB7LAL0%N55MSC5A8%C6MWL5J4%5OP%P948JBE6%HGV8BW%B22YVN%D9OHXOA%PMZG7U%9MN6OE7%EOS%668%RH8D1%RBMSJ8FFS%AHIXMMO%YC7%CU8JQFXFT%QRWZ66NB%XMFF%T9YZ1%5X6GOVIA%PW6LNZ07%GPBJPX%QTGEVRUM%8GPV3%VIWH%9I3CY%QXNSF%5WN5%X84K22A%MC4J%GO1RV0%YB6DGOZY%9T9AX9%TV91J%QR9IDOOH9%65S%XGHWDO4%1CA%4HS%VU2JMU%F4EN5HQP%O0BZT9%1X4KSHBX6%OU3J5U%E3UZRXJ%2UOAQ8ILK%LJY27ED%KDWATCHGU%A64FCA%3L0B9WXQC%BHPQK7KRY%A34%XYT3RQ%J9363X2%E82U3PO%KZF09C5H%L1H1IBXB%F9HSY7%HY0K%PH3%5HZZCNG%IJFJ7%9MFD56%XJ5T%Y2X%KD93%V6UZSM%A5MYBQH2N%DYCM%KYH1KZX%82NS7%P26QYY%XCRF%FH3O09%OVR0MS0%EGTGIDDZ4%XNF%GT3%NYUB0%7QW7LS%EKOT%6X4V%K4ERYT%Q25K1QD%V1NKZZYV%735YWQF9E%AU4%S50I7GLA%D9AMSK4Y%V8OH861%0W0QVFL%OBLZ6%VL18I631%RZ4ONVAN%X1GSSJS%WMH033N%5AG87G2%VCXUPZ%CV33MFI%8J66W7K6L%PNH8VK0%BIV9VGD7%XOQ%LBT%B9QM%ZL4PVNX27%8H0MHF8D6%WAXKK%NM74YJAKT%ZWAZF89N1%RHH%DB19W%6Z3ZN7%5U1WER%Z9ZTL%1W6%MSZN8YU18%0DYM%6Z7B65POI%4Y1O3%X9A%5D2ZCHYH%NC4O7%CF7QGGBBU%45H4F%MGTWMZ%KEZSDQ7DO%UVJ7%H7ZYYAV%XW7SC7NI%KLPQ2M8NI%YZS3%E9H3H3N%C27Y3LQV%WI4RUEY%08B%2ZDLD1%9EMS%SKDMM%QMEZS%YGH1L%2M7KRLARQ%TK1N%CE24TQIVV%NA7CTVG%E3SWX%1PAG%HIBPE8%X9OLBAQ7%2CA90G7L%7SRAVP%U762Y4FJ%667%S5PIF5Z%16FXZITJV%ASD%268UQF9A0%RHPM2O%BBII%VYIZ%V9LK48%C2K%RTX46R0%UP18NX2%M6KBS%LUU%P1GB2BOE%VDA2VEGI%T2CM%01N2%D6OD%UZ9CF%BLA21E9%53R8BM%CUJ1LMER%N625%PJKU5P%7N30447MI%XS4X9%BVE7F2%5RZCCQSC%RIY3%YLFJQ5WBY%L36%GP4ZT4KE%OW6JLJ9V%D16TIBHR5%4Y36A%H1U4EZX%DTI%DAI%4OQ5O%2G6EIRV9%TH1EONE%IXFDPE0%OX4AEB%DTPL%J2T2GA9SA%VYGI9F%0WF%V5RYMI%X7PEY%EUMXZN%H161X%PPK4NGP8%YORLTZ5%HWF%N0OKEJK3%MD358CP1%YYB83BK%F5ENQ%6H63T%AP7I3BGIK%G1QZA%C3NGY5%8XSI%0DUHWMOB%N20GBOK%44YZBU%M6DNOGB7%YRHCJPN%GXTVACG%1MEQNE%PAHYVD%CO4746RRX%6J2Q";
		string[] tableArr = tableText.Split(new Char[] { '%' });
		int num = 0;
		string[,] table = new string[10, 100];
		// Fills the 10 by 100 table row by row from the start of the list, as in smethod_7.
		for(int i = 0; i < 10; i++) {
			for(int j = 0; j < 100; j++) {
				table[i, j] = tableArr[num];
				num++;
			}
		}

		if(strArr[0].Equals("3IUA32AEFD3DK")) {
			string str2 = strArr[3];
			str2 = GetRowIndex(str2, table);
			string str3 = strArr[6];
			str3 = GetRowIndex(str3, table);
			if(!str2.Equals("-1") && !str3.Equals("-1")) {
				return str2 + str3;
			} else {
				return "";
			}
		} else if(strArr[0].Equals("3IHSDKFHWEI45UFAIWEUF")) {
			string str4 = strArr[1];
			str4 = GetRowIndex(str4, table);
			string str5 = strArr[5];
			str5 = GetRowIndex(str5, table);
			string str6 = strArr[9];
			str6 = GetRowIndex(str6, table);
			if(!str4.Equals("-1") && !str5.Equals("-1") && !str6.Equals("-1")) {
				return str4 + str5 + str6;
			} else {
				return "";
			}
		} else {
			if(strArr[0].Equals("3KILSELIR2O3DSFI3O4IUAIESJRIOE3")) {
				String str7 = strArr[2];
				str7 = GetRowIndex(str7, table);

				String str8 = strArr[3];
				str8 = GetRowIndex(str8, table);

				String str9 = strArr[4];
				str9 = GetRowIndex(str9, table);

				String str10 = strArr[5];
				str10 = GetRowIndex(str10, table);

				String str11 = strArr[9];
				str11 = GetRowIndex(str11, table);

				if(!str7.Equals("-1") && !str8.Equals("-1") && !str9.Equals("-1") && !str10.Equals("-1") && !str11.Equals("-1")) {
					return str7 + str8 + str9 + str10 + str11;
				} else {
					return "";
				}
			}
		}

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string GetRowIndex(string key, string[,] table) {
		for(int i = 0; i < 10; i++) {
			for(int j = 0; j < 100; j++) {
				if(table[i, j].Equals(key)) {
					return i.ToString();
				}
			}
		}

		return "-1";
	}

	/// <summary>
	/// Runs before any static member is used, so every XOR method sees both keys already set.
	/// </summary>
	static AppCommonUtils() {
		AppCommonUtils.configSecretKey = "CONFIG_SECRET_KEY_PLACEHOLDER";
		AppCommonUtils.textSecretKey = "TEXT_SECRET_KEY_PLACEHOLDER";
	}
}
