/*
 * Builds one-sheet .xls workbooks with NPOI from lists of goods, shop orders, search terms, ad
 * keywords and shipment records, and saves each one under a timestamped name in an export folder
 * beside the program. Each public export method follows the same steps. It creates a workbook with
 * a single sheet and pre-creates the header row plus one row per record. It then hands the sheet
 * to a private fill method that writes the header cells and data cells, and finally writes the
 * workbook to the path from GetExportExcelFileName. The export type given to the constructor picks
 * the file name prefix. The two methods that take an extra string store it in fileNameTag before
 * the path is built, so it can appear in the name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.POIFS;

/// <summary>
/// One instance serves one export kind, because the type code given to the constructor decides
/// every file name it produces.
/// </summary>
class ExportExcelHelper
{
	/// <summary>
	/// Export type codes that GetExportExcelFileName compares against exportType to pick a prefix.
	/// Code 2 maps to the prefix numbered 1 and code 1 to the prefix numbered 2; no code 8 is
	/// defined.
	/// </summary>
	public static int TypeKeywordRanking = 1;

	public static int TypeCategoryRanking = 2;

	public static int TypeOpenGroup = 3;

	public static int TypeHotGoods = 4;

	public static int TypeLongTailWords = 5;

	public static int TypeSearchPromotion = 6;

	public static int TypeAbnormalLogistics = 7;

	public static int TypeEyeKeywordBid = 9;

	/// <summary>
	/// Fixed at construction and read only by GetExportExcelFileName, so every file from one
	/// instance gets the same prefix.
	/// </summary>
	private int exportType;

	/// <summary>
	/// Set by ExportExcelForHotSearch and ExportExcel before the path is built. It is read only for types TypeHotGoods
	/// and TypeSearchPromotion, where it becomes part of the file name.
	/// </summary>
	private string fileNameTag;

	/// <summary>
	/// type should be one of the static codes. Any other value leaves the prefix empty, so the
	/// file name starts with the underscore before the timestamp.
	/// </summary>
	public ExportExcelHelper(int type)
	{
		exportType = type;
	}

	/// <summary>
	/// Rows 0 to Count are pre-created because the fill methods fetch rows with GetRow, which
	/// returns null for a row never created. CreateCell on that null would throw. FillEyeGoodsSheet
	/// leaves the bid column without data.
	/// </summary>
	public void ExportExcelForKeywordRanking(List<Eye_GoodsInfo> list)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = FillEyeGoodsSheet(hSSFSheet, list);
		// FileMode.Create overwrites an existing file, so two exports of the same type within the
		// same second replace one another.
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Same flow as ExportExcelForKeywordRanking, but ExportEYEKeyword also fills the bid and quality columns.
	/// </summary>
	public void ExportExcelForEye(List<Eye_GoodsInfo> list)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = ExportEYEKeyword(hSSFSheet, list);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Flattens every open group order of every goods item of every shop into one GroupOrderRow, sorts
	/// the rows, and writes them with FillGroupOrderSheet.
	/// </summary>
	public void ExportExcelForGroupOrder(List<Mall> malls)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		// Works on a copy, so removing duplicates, which uses the default equality comparer for
		// Mall, leaves the caller's list untouched.
		List<Mall> list = new List<Mall>(malls.ToArray());
		list = list.Distinct().ToList();
		// num counts orders across all shops and goods and ends equal to list2.Count. For two
		// shops with one goods item of three orders each, num is 6 and rows 0 to 6 are created.
		int num = 0;
		List<GroupOrderRow> list2 = new List<GroupOrderRow>();
		for (int i = 0; i < list.Count; i++)
		{
			Mall mall = list[i];
			for (int j = 0; j < mall.GoodsList.Count; j++)
			{
				MallGoodsInfo mallGoodsInfo = mall.GoodsList[j];
				for (int k = 0; k < mallGoodsInfo.GroupOrderList.Count; k++)
				{
					num++;
					WatchOthersMallGoodsInfo watchOthersMallGoodsInfo = mallGoodsInfo.GroupOrderList[k];
					// The remaining time comes back empty once the order has expired. The expiry
					// is also formatted on its own for the deadline column.
					string remainingTime = GetRemainingTime(watchOthersMallGoodsInfo.Expire_Time);
					string dateTimeByInt = AppCommonUtils.GetDateTimeByInt(watchOthersMallGoodsInfo.Expire_Time);
					// Orders without the cheat flag keep an empty string, so that column stays
					// blank for them.
					string isCheat = "";
					if (watchOthersMallGoodsInfo.IsCheatOrder)
					{
						isCheat = "刷单订单";
					}
					string openGroupGoodsOrderUrl = SysUrl.GetOpenGroupGoodsOrderUrl(watchOthersMallGoodsInfo.Group_Order_ID);
					GroupOrderRow item = new GroupOrderRow(mall.Mall_Name, mall.Mall_ID, mallGoodsInfo.Goods_ID, watchOthersMallGoodsInfo.Nick_Name, watchOthersMallGoodsInfo.City_Name, remainingTime, dateTimeByInt, isCheat, openGroupGoodsOrderUrl);
					list2.Add(item);
				}
			}
		}
		// Sorts by RemainingTime, which FillGroupOrderSheet writes under the remaining-time header. The
		// comparison is on text, so rows with an empty remaining time come first.
		list2 = list2.OrderBy((GroupOrderRow order) => order.RemainingTime).ToList();
		for (int l = 0; l < num + 1; l++)
		{
			hSSFSheet.CreateRow(l);
		}
		hSSFSheet = FillGroupOrderSheet(hSSFSheet, list2);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Converts the expiry with AppCommonUtils.GetDateTimeByInt, parses that as a DateTime and
	/// subtracts the current local time. The text counts whole hours, past a day too, and drops the
	/// fraction, so 1 day 03:04:05.1234567 becomes 27:04:05 and the text sorts in time order. A
	/// negative span starts with a minus sign, so an expired order yields an empty string.
	/// </summary>
	private string GetRemainingTime(string expireTime)
	{
		TimeSpan timeSpan = Convert.ToDateTime(AppCommonUtils.GetDateTimeByInt(expireTime)) - DateTime.Now;
		string text = ((int)Math.Floor(timeSpan.TotalHours)).ToString("00") + timeSpan.ToString("\\:mm\\:ss");
		if (text.Contains("-"))
		{
			return "";
		}
		return text;
	}

	/// <summary>
	/// Writes 15 columns per ad keyword and repeats goodsId in column 0 of every row. The cell
	/// array is refilled for each row, so it only ever holds the current row's cells.
	/// </summary>
	private HSSFSheet ExportAdKeywordInfoToExcel(HSSFSheet sheet, List<DirectTrainDataView> list, string goodsId)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[15];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("商品ID");
		array[1].SetCellValue("关键字");
		array[2].SetCellValue("相关性");
		array[3].SetCellValue("曝光");
		array[4].SetCellValue("点击数");
		array[5].SetCellValue("点击率");
		array[6].SetCellValue("消耗金额");
		array[7].SetCellValue("订单数");
		array[8].SetCellValue("交易金额");
		array[9].SetCellValue("投入产出比");
		array[10].SetCellValue("行业均价");
		array[11].SetCellValue("商品总数");
		array[12].SetCellValue("自然排名");
		array[13].SetCellValue("直通车排名");
		array[14].SetCellValue("出价");
		int num = 0;
		foreach (DirectTrainDataView item in list)
		{
			// The pre-increment puts the first record in row 1, just below the header.
			hSSFRow = (HSSFRow)sheet.GetRow(++num);
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = (HSSFCell)hSSFRow.CreateCell(j);
			}
			array[0].SetCellValue(goodsId);
			array[1].SetCellValue(item.Keyword);
			array[2].SetCellValue(item.Relevance);
			array[3].SetCellValue(item.ImprNum);
			array[4].SetCellValue(item.ClickNum);
			array[5].SetCellValue(item.ClkRate);
			array[6].SetCellValue(item.TotalSpend);
			array[7].SetCellValue(item.OrdersNum);
			array[8].SetCellValue(item.PayGmv);
			array[9].SetCellValue(item.Roi);
			array[10].SetCellValue(item.AvgPrice);
			array[11].SetCellValue(item.GoodsTotal);
			array[12].SetCellValue(item.Ranking);
			// A paid-search ranking of "0" is not written, leaving that cell blank.
			if (!item.DirectTrainRanking.Equals("0"))
			{
				array[13].SetCellValue(item.DirectTrainRanking);
			}
			array[14].SetCellValue(item.Bid);
		}
		return sheet;
	}

	/// <summary>
	/// Writes six text columns per shipment record, with record j in row j+1. Column 5 holds the
	/// failure text that flagged the shipment.
	/// </summary>
	private HSSFSheet FillExpressSheet(HSSFSheet sheet, List<ExpressData> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[6];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("订单号");
		array[1].SetCellValue("商品ID");
		array[2].SetCellValue("快递公司");
		array[3].SetCellValue("快递单号");
		array[4].SetCellValue("收件地址");
		array[5].SetCellValue("异常原因");
		for (int j = 0; j < list.Count; j++)
		{
			ExpressData expressData = list[j];
			hSSFRow = (HSSFRow)sheet.GetRow(j + 1);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			array[0].SetCellValue(expressData.OrderID);
			array[1].SetCellValue(expressData.GoodsID);
			array[2].SetCellValue(expressData.Express_Company);
			array[3].SetCellValue(expressData.ExpressID);
			array[4].SetCellValue(expressData.Express_Address);
			array[5].SetCellValue(expressData.QueryFailure);
		}
		return sheet;
	}

	/// <summary>
	/// Numeric columns are parsed from strings so Excel stores them as numbers. A value that fails
	/// int.Parse, including empty text, leaves its cell created but empty instead of stopping the
	/// export. The bid column gets a header but no data here.
	/// </summary>
	private HSSFSheet FillEyeGoodsSheet(HSSFSheet sheet, List<Eye_GoodsInfo> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[10];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("商品ID");
		array[1].SetCellValue("关键字");
		array[2].SetCellValue("商品名称");
		array[3].SetCellValue("单价");
		array[4].SetCellValue("团购价");
		array[5].SetCellValue("销量");
		array[6].SetCellValue("商品总数");
		array[7].SetCellValue("自然排名");
		array[8].SetCellValue("直通车排名");
		array[9].SetCellValue("出价");
		for (int j = 0; j < list.Count; j++)
		{
			Eye_GoodsInfo eye_GoodsInfo = list[j];
			hSSFRow = (HSSFRow)sheet.GetRow(j + 1);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			array[0].SetCellValue(eye_GoodsInfo.GoodsID);
			array[1].SetCellValue(eye_GoodsInfo.Keyword);
			array[2].SetCellValue(eye_GoodsInfo.GoodsName);
			array[3].SetCellValue(eye_GoodsInfo.NormalPrice);
			array[4].SetCellValue(eye_GoodsInfo.Price);
			try
			{
				array[5].SetCellValue(int.Parse(eye_GoodsInfo.Sales));
			}
			catch
			{
			}
			try
			{
				array[6].SetCellValue(int.Parse(eye_GoodsInfo.ItemTotal));
			}
			catch
			{
			}
			try
			{
				array[7].SetCellValue(int.Parse(eye_GoodsInfo.Ranking));
			}
			catch
			{
			}
			// A ranking of zero is skipped, so the cell stays blank.
			if (eye_GoodsInfo.DirectTrankRanking != 0)
			{
				array[8].SetCellValue(eye_GoodsInfo.DirectTrankRanking);
			}
		}
		return sheet;
	}

	/// <summary>
	/// Same layout as FillEyeGoodsSheet plus a quality column. Bid and quality are written before
	/// the numeric parses, so a failed parse never leaves them unset.
	/// </summary>
	private HSSFSheet ExportEYEKeyword(HSSFSheet sheet, List<Eye_GoodsInfo> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[11];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("商品ID");
		array[1].SetCellValue("关键字");
		array[2].SetCellValue("商品名称");
		array[3].SetCellValue("单价");
		array[4].SetCellValue("团购价");
		array[5].SetCellValue("销量");
		array[6].SetCellValue("商品总数");
		array[7].SetCellValue("自然排名");
		array[8].SetCellValue("直通车排名");
		array[9].SetCellValue("出价");
		array[10].SetCellValue("质量评分");
		for (int j = 0; j < list.Count; j++)
		{
			Eye_GoodsInfo eye_GoodsInfo = list[j];
			hSSFRow = (HSSFRow)sheet.GetRow(j + 1);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			array[0].SetCellValue(eye_GoodsInfo.GoodsID);
			array[1].SetCellValue(eye_GoodsInfo.Keyword);
			array[2].SetCellValue(eye_GoodsInfo.GoodsName);
			array[3].SetCellValue(eye_GoodsInfo.NormalPrice);
			array[4].SetCellValue(eye_GoodsInfo.Price);
			array[9].SetCellValue(eye_GoodsInfo.Bid);
			array[10].SetCellValue(eye_GoodsInfo.Quanlity);
			try
			{
				array[5].SetCellValue(int.Parse(eye_GoodsInfo.Sales));
			}
			catch
			{
			}
			try
			{
				array[6].SetCellValue(int.Parse(eye_GoodsInfo.ItemTotal));
			}
			catch
			{
			}
			try
			{
				array[7].SetCellValue(int.Parse(eye_GoodsInfo.Ranking));
			}
			catch
			{
			}
			if (eye_GoodsInfo.DirectTrankRanking != 0)
			{
				array[8].SetCellValue(eye_GoodsInfo.DirectTrankRanking);
			}
		}
		return sheet;
	}

	/// <summary>
	/// Each row places the rank at each of the three category levels next to that level's
	/// paid-search rank. Sales and the three level ranks are parsed from strings and stay blank
	/// when parsing fails. A paid-search rank of zero also stays blank.
	/// </summary>
	private HSSFSheet FillCategoryRankingSheet(HSSFSheet sheet, List<GoodsNotFoundParma> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[13];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("商品ID");
		array[1].SetCellValue("商品名称");
		array[2].SetCellValue("单价");
		array[3].SetCellValue("团购价");
		array[4].SetCellValue("销量");
		array[5].SetCellValue("商品分类");
		array[6].SetCellValue("一级分类排名");
		array[7].SetCellValue("一级直通车");
		array[8].SetCellValue("二级分类排名");
		array[9].SetCellValue("二级直通车");
		array[10].SetCellValue("三级分类排名");
		array[11].SetCellValue("三级直通车");
		array[12].SetCellValue("出价");
		for (int j = 0; j < list.Count; j++)
		{
			GoodsNotFoundParma goodsInfo = list[j];
			hSSFRow = (HSSFRow)sheet.GetRow(j + 1);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			array[0].SetCellValue(goodsInfo.goods_id);
			array[1].SetCellValue(goodsInfo.goods_name);
			array[2].SetCellValue(goodsInfo.normal_price);
			array[3].SetCellValue(goodsInfo.group_price);
			// The category is written before any parse attempt, so it appears even when sales is
			// not a number.
			array[5].SetCellValue(goodsInfo.opt_name);
			try
			{
				array[4].SetCellValue(int.Parse(goodsInfo.cnt));
			}
			catch
			{
			}
			try
			{
				array[6].SetCellValue(int.Parse(goodsInfo.lv1_ranking));
			}
			catch
			{
			}
			if (goodsInfo.lv1_directTrainRanking != 0)
			{
				array[7].SetCellValue(goodsInfo.lv1_directTrainRanking);
			}
			try
			{
				array[8].SetCellValue(int.Parse(goodsInfo.lv2_ranking));
			}
			catch
			{
			}
			if (goodsInfo.lv2_directTrainRanking != 0)
			{
				array[9].SetCellValue(goodsInfo.lv2_directTrainRanking);
			}
			try
			{
				array[10].SetCellValue(int.Parse(goodsInfo.lv3_ranking));
			}
			catch
			{
			}
			if (goodsInfo.lv3_directTrainRanking != 0)
			{
				array[11].SetCellValue(goodsInfo.lv3_directTrainRanking);
			}
		}
		return sheet;
	}

	/// <summary>
	/// Builds a path of the form startup folder, then Excel导出, then prefix_yyyyMMdd_HHmmss.xls, and
	/// creates the folder on first use. Within one type, only the seconds-resolution timestamp
	/// changes from one export to the next.
	/// </summary>
	private string GetExportExcelFileName()
	{
		string folder = Application.StartupPath + "\\Excel导出";
		if (!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}
		string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
		string prefix = "";
		if (exportType == TypeCategoryRanking)
		{
			prefix = "1类目排名";
		}
		else if (exportType == TypeKeywordRanking)
		{
			prefix = "2关键字排名";
		}
		else if (exportType == TypeOpenGroup)
		{
			prefix = "3开团信息";
		}
		else if (exportType == TypeHotGoods)
		{
			// Strips / \ : * ? < > from the tag before it goes into the file name.
			fileNameTag = fileNameTag.Replace("/", "").Replace("\\", "").Replace(":", "")
				.Replace("*", "")
				.Replace("?", "")
				.Replace("<", "")
				.Replace(">", "")
				.ToString();
			prefix = "4人气商品_" + fileNameTag;
		}
		else if (exportType == TypeLongTailWords)
		{
			prefix = "5淘词大师";
		}
		else if (exportType == TypeSearchPromotion)
		{
			// The goods ID follows the prefix text directly, with no separator.
			prefix = "6搜索推广_商品ID" + fileNameTag;
		}
		else if (exportType == TypeAbnormalLogistics)
		{
			prefix = "7防虚假发货_异常物流";
		}
		else if (exportType == TypeEyeKeywordBid)
		{
			prefix = "9千里眼_关键词出价";
		}
		return string.Format("{0}\\{1}_{2}.xls", folder, prefix, timestamp);
	}

	/// <summary>
	/// Stores tag before the path is built, then exports popular search terms
	/// through FillHotSearchSheet. The tag appears in the name only when the helper was constructed
	/// with TypeHotGoods.
	/// </summary>
	public void ExportExcelForHotSearch(List<HotSearchWord> list, string tag)
	{
		fileNameTag = tag;
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = FillHotSearchSheet(hSSFSheet, list);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Rank and popularity must parse as integers. If the rank fails, nothing in columns 0 to 2 is
	/// written; if popularity fails, rank and term are kept. In either case a modal message box
	/// shows term, rank and popularity and blocks until it is dismissed, and then the export
	/// continues.
	/// </summary>
	private HSSFSheet FillHotSearchSheet(HSSFSheet sheet, List<HotSearchWord> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[7];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("热搜排名");
		array[1].SetCellValue("热搜商品");
		array[2].SetCellValue("搜素人气");
		array[3].SetCellValue("商品丰富度");
		array[4].SetCellValue("潜力指数");
		array[5].SetCellValue("商品实际总数");
		array[6].SetCellValue("竞争度");
		int num = 1;
		for (int j = 0; j < list.Count; j++)
		{
			hSSFRow = (HSSFRow)sheet.GetRow(num++);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			HotSearchWord word = list[j];
			try
			{
				array[0].SetCellValue(int.Parse(word.Rank));
				array[1].SetCellValue(word.Word);
				array[2].SetCellValue(int.Parse(word.Popularity));
			}
			catch
			{
				MessageBox.Show(string.Format("{0},{1},{2}", word.Word, word.Rank, word.Popularity));
			}
			try
			{
				array[3].SetCellValue(int.Parse(word.GoodsRichness));
			}
			catch
			{
			}
			try
			{
				// Potential index is parsed as a double, so fractional values are kept.
				array[4].SetCellValue(double.Parse(word.PotentialIndex));
			}
			catch
			{
			}
			// Actual goods count and competition are filled only when the count text is non-empty.
			// If the count parses but competition does not, the count is kept and competition
			// stays blank.
			if (!word.GoodsTotal.Equals(""))
			{
				try
				{
					array[5].SetCellValue(int.Parse(word.GoodsTotal));
					array[6].SetCellValue(double.Parse(word.Competition));
				}
				catch
				{
				}
			}
		}
		return sheet;
	}

	/// <summary>
	/// Category ranking export: header row plus one row per record, filled by
	/// FillCategoryRankingSheet.
	/// </summary>
	public void ExportExcelForCategoryRanking(List<GoodsNotFoundParma> list)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = FillCategoryRankingSheet(hSSFSheet, list);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Exports flagged shipment records through FillExpressSheet.
	/// </summary>
	public void ExportExcelForExpress(List<ExpressData> list)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = FillExpressSheet(hSSFSheet, list);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Rows are sized from firstLevel alone. secondLevel and thirdLevel must hold at least as many items, or
	/// FillLongTailWordsSheet throws ArgumentOutOfRangeException when it indexes them.
	/// </summary>
	public void ExportExcelForLongTailWords(List<string> firstLevel, List<string> secondLevel, List<string> thirdLevel)
	{
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < firstLevel.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = FillLongTailWordsSheet(hSSFSheet, firstLevel, secondLevel, thirdLevel);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Stores goodsId as the tag, which GetExportExcelFileName appends when exportType is TypeSearchPromotion.
	/// goodsId is also written into column 0 of every row.
	/// </summary>
	public void ExportExcel(List<DirectTrainDataView> list, string goodsId)
	{
		fileNameTag = goodsId;
		HSSFWorkbook hSSFWorkbook = new HSSFWorkbook();
		hSSFWorkbook.CreateSheet("Sheet1");
		HSSFSheet hSSFSheet = (HSSFSheet)hSSFWorkbook.GetSheet("Sheet1");
		for (int i = 0; i < list.Count + 1; i++)
		{
			hSSFSheet.CreateRow(i);
		}
		hSSFSheet = ExportAdKeywordInfoToExcel(hSSFSheet, list, goodsId);
		FileStream fileStream = new FileStream(GetExportExcelFileName(), FileMode.Create);
		hSSFWorkbook.Write(fileStream);
		fileStream.Close();
		hSSFWorkbook.Close();
	}

	/// <summary>
	/// Row j+1 pairs the j-th entries of the three lists. Extra entries in the second or third list
	/// are ignored.
	/// </summary>
	private HSSFSheet FillLongTailWordsSheet(HSSFSheet sheet, List<string> firstLevel, List<string> secondLevel, List<string> thirdLevel)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[3];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("一级长尾词");
		array[1].SetCellValue("二级长尾词");
		array[2].SetCellValue("三级长尾词");
		int num = 1;
		for (int j = 0; j < firstLevel.Count; j++)
		{
			hSSFRow = (HSSFRow)sheet.GetRow(num++);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			array[0].SetCellValue(firstLevel[j]);
			array[1].SetCellValue(secondLevel[j]);
			array[2].SetCellValue(thirdLevel[j]);
		}
		return sheet;
	}

	/// <summary>
	/// Writes nine text columns per group order, in the order already sorted by ExportExcelForGroupOrder, starting
	/// at row 1 below the headers.
	/// </summary>
	private HSSFSheet FillGroupOrderSheet(HSSFSheet sheet, List<GroupOrderRow> list)
	{
		HSSFRow hSSFRow = (HSSFRow)sheet.GetRow(0);
		HSSFCell[] array = new HSSFCell[9];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (HSSFCell)hSSFRow.CreateCell(i);
		}
		array[0].SetCellValue("店铺名称");
		array[1].SetCellValue("店铺ID");
		array[2].SetCellValue("商品ID");
		array[3].SetCellValue("顾客昵称");
		array[4].SetCellValue("城市");
		array[5].SetCellValue("剩余时间");
		array[6].SetCellValue("截止时间");
		array[7].SetCellValue("是否刷单");
		array[8].SetCellValue("一键参团链接");
		int num = 1;
		for (int j = 0; j < list.Count; j++)
		{
			hSSFRow = (HSSFRow)sheet.GetRow(num++);
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = (HSSFCell)hSSFRow.CreateCell(k);
			}
			GroupOrderRow order = list[j];
			array[0].SetCellValue(order.MallName);
			array[1].SetCellValue(order.MallID);
			array[2].SetCellValue(order.GoodsID);
			array[3].SetCellValue(order.NickName);
			array[4].SetCellValue(order.CityName);
			array[5].SetCellValue(order.RemainingTime);
			array[6].SetCellValue(order.ExpireTime);
			array[7].SetCellValue(order.IsCheat);
			array[8].SetCellValue(order.GroupUrl);
		}
		return sheet;
	}
}
