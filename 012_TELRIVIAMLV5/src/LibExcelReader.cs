/*
 * Reads Excel workbooks through ExcelDataReader into ADO.NET DataSet and DataTable objects, builds
 * filter expression text from condition items, and formats cell values with ExcelNumberFormat.
 * GetDataTable is the main path: it finds a sheet by name and turns the first row into column
 * names. It stores each later cell beside a companion string column, named with the FORMAT_STRING
 * suffix, that holds the cell's number format, rewritten to the current UI culture's date or time
 * pattern for some date and time formats. GetFormattedValue takes a value and such a format string
 * and renders it with ExcelNumberFormat. BuildFilterExpression does not touch the reader and only
 * assembles text from its conditions and the two callbacks it is given. Each reading method opens
 * its own file stream, so calls share nothing but the static lookup arrays.
 */
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;

namespace TELRIVIA.MLV5
{
    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;
    using ExcelDataReader;
    using ExcelNumberFormat;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    public class LibExcelReader
    {
        /// <summary>
        /// Excel 日期類型的格式
        /// </summary>
        private static Dictionary<int, string> m_oDictDateTimeFormat = new Dictionary<int, string>() { { 12, "# ?/?" }};

        /// <summary>
        /// 時間格式需要比對 DateTime 格式和 TimeSpan 格式
        /// </summary>
        private static string[] m_oTimeFormat = { "h:mm AM/PM", "h:mm:ss AM/PM", "h:mm", "h:mm:ss", "mm:ss", "[h]:mm:ss", "mm:ss.0" };

        /// <summary>
        /// 運算式的保留字
        /// </summary>
        private static string[] m_oExpressionReservedWord = { "and", "between", "child", "false", "in", "is", "like", "not", "null", "or", "parent", "true" };

        /// <summary>
        /// 格式化字串, 請勿與欄位名稱重名
        /// 在運用 datatable 時 column name 設成 {columnname}{FORMAT_STRING}
        /// </summary>
        public const string FORMAT_STRING = "___#FormatString#___";

        /// <summary>
        /// 讀取 Excel Sheet，取得資料集
        /// </summary>
        /// <param name="sExcelFileName">Excel 檔案名稱</param>
        /// <returns>資料集</returns>
        public static DataSet GetDataSet(string sExcelFileName)
        {
            // FileShare.ReadWrite lets the workbook be read while another process holds it open
            // for writing. CreateReader picks the reader from the stream's content, and AsDataSet
            // loads every sheet. The reader and stream are both disposed before the set is
            // returned.
            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    return oExcelReader.AsDataSet();
                }
            }
        }

        /// <summary>
        /// 讀取 Excel 檔取得 所有 table 名稱
        /// </summary>
        /// <param name="sExcelFileName">Excel 檔案名稱</param>
        /// <returns>Table Name 列表</returns>
        public static List<string> GetTableNames(string sExcelFileName)
        {
            // Throws FileNotFoundException without a message when the path does not exist, before
            // any stream is opened.
            if (!File.Exists(sExcelFileName))
            {
                throw new FileNotFoundException();
            }

            List<string> oTableNames = new List<string>();
            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {

                    // 找出指定名稱的 Table
                    for (int i = 0; i < oExcelReader.ResultsCount; i++)
                    {
                        // Name belongs to the current sheet and NextResult moves to the next one,
                        // so the names come back in workbook order, one per sheet counted by
                        // ResultsCount.
                        oTableNames.Add(oExcelReader.Name);
                        oExcelReader.NextResult();
                    }
                }
            }

            return oTableNames;
        }

        /// <summary>
        /// 取得指定名稱的 Table DataSet
        /// </summary>
        /// <param name="sExcelFileName">Excel 檔案名稱</param>
        /// <param name="sTableName">Table 名稱</param>
        /// <param name="bSetFirstRowDataAsFieldName">是否將第一列資料設成欄位名稱, 若否預設欄位名稱以 代號1~X 表示</param>
        /// <returns>DataTable DataSet</returns>
        public static DataSet GetTableDataSet(string sExcelFileName, string sTableName, bool bSetFirstRowDataAsFieldName)
        {
            // Wraps GetDataTable's single table in a new DataSet. AcceptChanges marks the loaded
            // rows as unchanged, so the set starts with no pending changes.
            DataSet oDataSet = new DataSet();
            DataTable oDataTable = LibExcelReader.GetDataTable(sExcelFileName, sTableName, bSetFirstRowDataAsFieldName);
            oDataSet.Tables.Add(oDataTable);
            oDataSet.AcceptChanges();
            return oDataSet;
        }

        /// <summary>
        /// 取得指定名稱的 Table DataTable
        /// </summary>
        /// <param name="sExcelFileName">Excel 檔案名稱</param>
        /// <param name="sTableName">Table 名稱</param>
        /// <param name="bSetFirstRowDataAsFieldName">是否將第一列資料設成欄位名稱, 若否預設欄位名稱以 代號1~X 表示</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataTable(string sExcelFileName, string sTableName, bool bSetFirstRowDataAsFieldName)
        {

            //// ML8-880 OC-20610 因應使用者不理解而造成欄位不同步的問題
            //// excelreader 的 nuget 包會重新計算列印欄位, 導致預覽 wysiwyg 的結果跟實際列印的結果不同步
            //// 所以統一都設定為 true, 將第一列資料設定為欄位名稱
            bSetFirstRowDataAsFieldName = true;

            // Throws FileNotFoundException when the path is missing and
            // ExcelTableNotFoundException when no sheet matches. A matching sheet with no rows
            // gives an empty table that carries only its name.
            if (!File.Exists(sExcelFileName))
            {
                throw new FileNotFoundException();
            }

            DataTable oDataTable = new DataTable();

            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {

                    bool bFindSheet = false;

                    // 找出指定名稱的 Table
                    for (int i = 0; i < oExcelReader.ResultsCount; i++)
                    {
                        // Sheet names match case-insensitively and the first match wins. Breaking
                        // before NextResult leaves the reader on that sheet, so the Read loop
                        // below reads that sheet's rows.
                        if (string.Equals(oExcelReader.Name, sTableName, StringComparison.OrdinalIgnoreCase))
                        {
                            bFindSheet = true;
                            break;
                        }
                        oExcelReader.NextResult();
                    }
                    if (!bFindSheet)
                    {
                        throw new ExcelTableNotFoundException(sTableName);
                    }

                    bool bIsFirstRow = true;
                    // 第一筆資料可能需要動態添加的欄位
                    List<string> oAddFieldNames = new List<string>();
                    oDataTable.TableName = sTableName;

                    // oAddFieldNames is filled while the first row is read. After that it fixes
                    // both the column set and the mapping from cell position to column for every
                    // later row.
                    while (oExcelReader.Read())
                    {
                        // 寫入資料
                        DataRow oRow = oDataTable.NewRow();

                        for (int j = 0; j < oExcelReader.FieldCount; j++)
                        {
                            object oValue = oExcelReader.GetValue(j);
                            if (bIsFirstRow)
                            {
                                string sFieldName = "";
                                if (oValue != null)
                                {
                                    sFieldName = oValue.ToString();
                                }
                                else
                                {
                                    // A null header cell gets a random GUID as its name, so each
                                    // blank header still yields its own column.
                                    sFieldName = Guid.NewGuid().ToString();
                                }

                                // A header name already taken gets a number, as "Name_1", so the
                                // column keeps its own cells.
                                for (int n = 1; oAddFieldNames.Contains(sFieldName); n++)
                                {
                                    // The candidate is built from the raw cell value, not from the
                                    // previous candidate. So a third "Qty" tries "Qty_1", finds it
                                    // taken, and then settles on "Qty_2".
                                    sFieldName = string.Format("{0}_{1}", oValue, n);
                                }

                                oAddFieldNames.Add(sFieldName);
                            }
                            else
                            {
                                // Cells beyond the header width are dropped. A row with fewer
                                // cells than there are headers leaves the remaining columns at
                                // DBNull.
                                if (j < oAddFieldNames.Count)
                                {
                                    string sFieldName = oAddFieldNames.ElementAt(j);
                                    string sFormatFieldName = sFieldName + LibExcelReader.FORMAT_STRING;
                                    // The reader supplies both the format index and the format
                                    // string for this cell. The index picks the rewrite branch
                                    // below; the string is what gets stored.
                                    int nFormatIndex = oExcelReader.GetNumberFormatIndex(j);
                                    string sFormatString = oExcelReader.GetNumberFormatString(j);
                                    NumberFormat oNumberFormat = new NumberFormat(sFormatString);

                                    // The flag is true only for indices above 164, and it gates
                                    // the date branch below.
                                    bool bIsFormatIndexNotBuiltIn = nFormatIndex > 164;

                                    // An invalid format, or one that is neither a date nor a time
                                    // span, is stored unchanged. Only valid date or time-span
                                    // formats can be rewritten.
                                    if (oNumberFormat.IsValid)
                                    {
                                        if (oNumberFormat.IsDateTimeFormat || oNumberFormat.IsTimeSpanFormat)
                                        {
                                            // The clone is a writable copy of the culture's
                                            // patterns, and it seeds every rewrite below.
                                            DateTimeFormatInfo oCurrentDateTimeFormat = (DateTimeFormatInfo)CultureInfo.CurrentUICulture.DateTimeFormat.Clone();
                                            bool bIsTimeFormat = false;

                                            // m_oTimeFormat is used twice: here as substrings,
                                            // which IndexOf must find past position 0, and below
                                            // as an exact match on the whole format string.
                                            foreach (string s in m_oTimeFormat)
                                            {
                                                if (sFormatString.IndexOf(s, StringComparison.OrdinalIgnoreCase) > 0)
                                                {
                                                    bIsTimeFormat = true;
                                                    break;
                                                }
                                            }

                                            if (bIsTimeFormat)
                                            {
                                                // A y or d past position 0 means a date part is
                                                // present, so the format is no longer treated as
                                                // time-only.
                                                if (sFormatString.IndexOf("y", StringComparison.OrdinalIgnoreCase) > 0 ||
                                                    sFormatString.IndexOf("d", StringComparison.OrdinalIgnoreCase) > 0)
                                                {
                                                    bIsTimeFormat = false;
                                                }
                                            }

                                            // For a time-only format with index 168, the culture's
                                            // short time pattern replaces the Excel pattern. ":ss"
                                            // is appended when the original format carried
                                            // seconds.
                                            if (bIsTimeFormat && nFormatIndex == 168)
                                            {
                                                if (sFormatString.IndexOf(":ss", StringComparison.OrdinalIgnoreCase) > 0)
                                                {
                                                    // h:mm:ss tt 的情況
                                                    sFormatString = oCurrentDateTimeFormat.ShortTimePattern + ":ss";
                                                }
                                                else
                                                {
                                                    sFormatString = oCurrentDateTimeFormat.ShortTimePattern;
                                                }
                                            }
                                            else if ((!bIsFormatIndexNotBuiltIn && !m_oTimeFormat.Contains(sFormatString, StringComparer.OrdinalIgnoreCase)) || nFormatIndex == 167)
                                            {
                                                // This branch is reached for indices of 164 or less
                                                // whose format is not exactly one of the time
                                                // patterns, and always for 167. The culture's short
                                                // date pattern is the starting point, and indices
                                                // the switch does not list keep it unchanged.
                                                sFormatString = oCurrentDateTimeFormat.ShortDatePattern;
                                                switch (nFormatIndex)
                                                {
                                                    case 14:
                                                    case 22:
                                                        // This changes the separator on a writable local
                                                        // copy of the CurrentUICulture format object, not
                                                        // on the live culture.
                                                        oCurrentDateTimeFormat.DateSeparator = "/";
                                                        // With a short date pattern of "yyyy/MM/dd" this
                                                        // yields "yyyy/m/d", using Excel's lower-case m for
                                                        // month.
                                                        sFormatString = sFormatString.Replace("MM", "m").Replace("dd", "d");
                                                        break;
                                                    case 15:
                                                    case 16:
                                                    case 17:
                                                        oCurrentDateTimeFormat.DateSeparator = "-";
                                                        // Starting from "yyyy-MM-dd", index 17 gives
                                                        // "yyyy-mmm-d". Index 15 also shortens the year,
                                                        // giving "yy-mmm-d". Index 16 drops the year and the
                                                        // leading dash, giving "mmm-d".
                                                        sFormatString = sFormatString.Replace("MM", "mmm").Replace("dd", "d");
                                                        if (nFormatIndex == 15)
                                                        {
                                                            sFormatString = sFormatString.Replace("yyyy", "yy").Replace("dd", "d");
                                                        }
                                                        else if (nFormatIndex == 16)
                                                        {
                                                            sFormatString = sFormatString.Replace("yyyy", string.Empty).Replace("dd", "d").TrimStart('-');
                                                        }

                                                        break;
                                                    case 164: //來源格式為自訂格式，需轉為LongDatePattern，才能解析
                                                    case 167: // yyyy/MM/dd
                                                        // .NET patterns use single quotes for literal text,
                                                        // and Excel formats use double quotes, so the quotes
                                                        // are swapped.
                                                        sFormatString = oCurrentDateTimeFormat.LongDatePattern.Replace("'", "\"");
                                                        break;
                                                }
                                            }
                                        }
                                    }


                                    // The raw cell value is stored unconverted; only the format
                                    // string beside it reflects the rewrites above.
                                    oRow[sFieldName] = oValue;
                                    // 存下格式化字串
                                    oRow[sFormatFieldName] = sFormatString;
                                }
                            }
                        }

                        // Columns are created only after the whole first row has been read. The
                        // first row's oRow was made from a still empty table and is never added.
                        // Later rows get NewRow with the full schema.
                        if (bIsFirstRow)
                        {
                            // 將第一列資料設定為欄位名稱                 
                            foreach (string sFieldName in oAddFieldNames)
                            {
                                // Each header yields a pair of columns: an object column for the
                                // value and a string column, named header plus FORMAT_STRING, for
                                // its format.
                                DataColumn column = new DataColumn()
                                {
                                    ColumnName = sFieldName,
                                    DataType = typeof(object)
                                };

                                DataColumn oFormatColumn = new DataColumn()
                                {
                                    ColumnName = sFieldName + LibExcelReader.FORMAT_STRING,
                                    DataType = typeof(string)
                                };

                                // Header names are made distinct above; an add that still throws
                                // (a header named as another's format column) skips that pair.
                                try
                                {
                                    oDataTable.Columns.Add(column);
                                    oDataTable.Columns.Add(oFormatColumn);

                                    // 不進資料
                                    if (!bSetFirstRowDataAsFieldName)
                                    {
                                        int nIndex = oAddFieldNames.IndexOf(sFieldName);
                                        oRow[column.ColumnName] = oExcelReader.GetValue(nIndex);
                                        oRow[oFormatColumn.ColumnName] = oExcelReader.GetNumberFormatString(nIndex);
                                    }
                                }
                                catch (Exception)
                                {
                                    // 不處理
                                }
                            }

                            if (!bSetFirstRowDataAsFieldName)
                            {
                                oDataTable.Rows.Add(oRow);
                            }

                            bIsFirstRow = false;
                        }
                        else
                        {
                            // Only the rows after the header row are added, in sheet order.
                            oDataTable.Rows.Add(oRow);
                        }
                    }
                }
            }

            // Value columns are typed object, so cells keep the type the reader returned.
            return oDataTable;
        }

        /// <summary>
        /// 建構過濾條件
        /// 優化結構, 不需要每次都從頭開始篩選資料
        /// </summary>
        /// <param name="oExcelConditionItems">條件項目</param>
        /// <param name="eConditionType">條件類型(且或)</param>
        /// <param name="oFieldInfos">欄位資訊, 有預存資料 key gid, value FieldInfo</param>
        /// <param name="oCurrentPageInfo">當前頁面, 因為來源可能是 Excel 本文, 要預判資料時, 就會需要指定此參數</param>
        /// <param name="fGetInputItem">取得欄位 Data 的方法</param>
        /// <param name="fGetInputValue">假如來源是 Excel 本文的時候, 要取得實際資料</param>
        /// <returns>過濾條件</returns>
        public static StringBuilder BuildFilterExpression(
            ArrayOfExcelConditionItem oExcelConditionItems,
            EnumExcelConditionType eConditionType,
            SortedList<string, InputData.FieldInfo> oFieldInfos,
            InputData.PageInfo oCurrentPageInfo,
            Func<string, Input> fGetInputItem,
            Func<Input, SortedList<string, InputData.FieldInfo>, InputData.PageInfo, int, string> fGetInputValue)
        {
            // Joins one "field operator value" clause per condition item, using the enum name of
            // eConditionType between clauses, for example "Qty > 5 AND Name = 'O''Neil'". An item
            // with an empty field name stops the loop. An item whose value comes out empty makes
            // the whole result empty under AND and is skipped otherwise. The returned builder may
            // be empty.
            StringBuilder oStr = new StringBuilder();

            // init
            bool bEnd = false;

            for (int i = 0; i < oExcelConditionItems.Count; i++)
            {
                ExcelConditionItem item = oExcelConditionItems[i];

                // 1. 欄位名稱
                string sFieldName = item.FieldName;
                if (!string.IsNullOrEmpty(sFieldName))
                {
                    // In DataColumn expression syntax, a name containing anything other than ASCII
                    // letters and digits, or one starting with a digit, must be in brackets to be
                    // read as a column name.
                    bool bIsMatch = false;

                    // Excel exproress 保留字
                    // and, between, child, false, in, is, like, not, null, or, parent, true
                    if (!Regex.IsMatch(sFieldName, "^[a-zA-Z0-9]*$") || Char.IsDigit(sFieldName[0]))
                    {
                        bIsMatch = true;
                    }
                    else
                    {
                        // Reserved words are compared in lower case, so names like "Not" or "NULL"
                        // are bracketed as well.
                        foreach (string s in m_oExpressionReservedWord)
                        {
                            if (sFieldName.ToLower().Equals(s))
                            {
                                bIsMatch = true;
                                break;
                            }
                        }
                    }

                    if ((sFieldName.StartsWith("[") && sFieldName.EndsWith("]")) || sFieldName.Contains("]") || sFieldName.Contains(@"\"))
                    {
                        // 處理[客戶\料號]_ 會被識別成 [客戶\料號\]_ 造成篩選欄位名稱不同步
                        sFieldName = sFieldName.Replace(@"\", @"\\");
                        // Backslashes are doubled before ] is escaped, so the backslashes added
                        // for ] are not doubled again.
                        sFieldName = sFieldName.Replace("]", @"\]");
                    }
                    // A name already in brackets, like "[Qty]", became "[Qty\]" above. Because "["
                    // fails the regex, it ends up as "[[Qty\]]" here.
                    if (bIsMatch)
                    {
                        sFieldName = "[" + sFieldName + "]";
                    }
                }
                else
                {
                    // 不處理
                    break;
                }

                // 2. 比較類型
                string sCompareType = string.Empty;

                // "{0}" 為因應字串或數值(123)
                string sFormatString = item.FieldType == TELRIVIA.MLV5.Common.Input.EnumExcelFieldType.Numeric ? "{0}" : "'{0}'";

                switch (item.CompareType)
                {
                    case EnumRelationalOperator.Equal:
                        sCompareType = "=";
                        break;
                    case EnumRelationalOperator.LessThan:
                        sCompareType = "<";
                        break;
                    case EnumRelationalOperator.LessThanOrEqual:
                        sCompareType = "<=";
                        break;
                    case EnumRelationalOperator.GreaterThanOrEqual:
                        sCompareType = ">=";
                        break;
                    case EnumRelationalOperator.GreaterThan:
                        sCompareType = ">";
                        break;
                    case EnumRelationalOperator.Like:
                        sCompareType = "like";
                        break;
                }

                // 3. 要比較的值
                string sCompareData = string.Empty;
                // Fixed data comes straight from the item. Otherwise the value is read, through
                // the two callbacks, from the input named by ObjectID, with -1 as the last
                // argument. The value stays empty when fGetInputItem returns null.
                if (item.CompareTarget == EnumExcelCompareTarget.Fixed)
                {
                    // 來源是固定的值
                    sCompareData = item.FixedData;
                }
                else
                {
                    // 來源是其他欄位
                    Input inputData = fGetInputItem(item.ObjectID);
                    if (inputData != null)
                    {
                        sCompareData = fGetInputValue(inputData, oFieldInfos, oCurrentPageInfo, -1);
                    }
                }

                if (string.IsNullOrEmpty(sCompareData))
                {
                    // 和AND比較假如值為空, 直接跳出去, 不然OR比較不會產生預設數值
                    if (eConditionType == EnumExcelConditionType.AND)
                    {
                        return new StringBuilder();
                    }
                    else
                    {
                        // Skipping leaves bEnd as the previous item set it. So a connector written
                        // before a skipped last item is still trimmed below.
                        continue;
                    }
                }

                // 字串值內的單引號需跳脫
                if (sFormatString != "{0}")
                {
                    // For example, O'Neil becomes 'O''Neil'. Numeric values get no quoting or
                    // escaping.
                    sCompareData = sCompareData.Replace("'", "''");
                }

                // 4. 組合查詢語句
                oStr.Append(sFieldName + " " + sCompareType + " " + string.Format(sFormatString, sCompareData));

                bEnd = false;
                // The connector is written after every item except the last by index, before it is
                // known whether later items will be skipped or will stop the loop.
                if (i != oExcelConditionItems.Count - 1)
                {
                    oStr.Append(string.Format(" {0} ", eConditionType.ToString()));
                    bEnd = true;
                }
            }

            // bEnd is still true only when a connector was written and no clause followed it, as
            // when later items are skipped or an empty field name breaks the loop.
            if (bEnd)
            {
                // The two extra characters are the spaces around the connector: " AND " is 3 + 2 =
                // 5 characters.
                int nRemoveLength = eConditionType.ToString().Length + 2;
                int nStrLength = oStr.Length;
                if (nStrLength - nRemoveLength >= 0)
                {
                    oStr.Remove(nStrLength - nRemoveLength, nRemoveLength);
                }
            }

            return oStr;
        }

        /// <summary>
        /// 使用 ExcelNumberFormat 來格式化資料
        /// </summary>
        /// <param name="oValue">數值</param>
        /// <param name="sFormatString">格式化參數</param>
        /// <returns>轉換結果</returns>
        public static string GetFormattedValue(object oValue, string sFormatString)
        {
            // Renders a value with an Excel number format string under the current thread culture.
            // The value's ToString result is returned when no formatting applies. A null value
            // throws.
            if (oValue == null)
            {
                throw new ArgumentNullException(@"oValue");
            }

            string sValue = oValue.ToString();
            NumberFormat oNumberFormat = new NumberFormat(sFormatString);
            if (oNumberFormat != null)
            {
                sValue = oNumberFormat.Format(oValue, Thread.CurrentThread.CurrentCulture, false);
                // Any ¥ in the formatted text is turned into a backslash.
                sValue = sValue.Replace('¥', '\\');

                // m_oDictDateTimeFormat holds the format strings that get this extra step. Only
                // its values are checked, by exact match.
                if (m_oDictDateTimeFormat.Values.Contains(sFormatString))
                {
                    // The text is split on '/'. When the parts on both sides match after trimming
                    // spaces, only the first part is returned: "2/2" becomes "2", while "1/2" is
                    // returned whole.
                    string[] sTimeArray = sValue.ToString().Split('/');
                    if (sTimeArray != null && sTimeArray.Length >= 2)
                    {
                        string sTimeFormat1 = sTimeArray[0].Trim(' ');
                        string sTimeFormat2 = sTimeArray[1].Trim(' ');

                        if (string.Equals(sTimeFormat1, sTimeFormat2))
                        {
                            // 表格隱藏問題
                            sValue = sTimeArray[0];
                        }
                    }
                }
            }

            return sValue;
        }
    }

    /// <summary>
    /// Excel 檔案內無指定的 Table
    /// </summary>
    public class ExcelTableNotFoundException : Exception
    {
        /// <summary>
        /// GetDataTable throws this when no sheet matches the requested name. TableName carries the
        /// name that was asked for, and no message is passed to the base exception.
        /// </summary>
        public string TableName { get; set; }

        public ExcelTableNotFoundException(string tableName)
        {
            this.TableName = tableName;
        }
    }
}
