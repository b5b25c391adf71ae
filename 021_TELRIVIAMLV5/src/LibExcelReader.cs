/*
 * Loads worksheets of an Excel workbook into ADO.NET DataSet and DataTable objects through
 * ExcelDataReader, turns a list of condition items into a DataTable filter expression, and renders
 * cell values through Excel number format strings. GetDataTable is the main path. It opens the
 * file, moves the reader to the sheet whose name matches, takes the first row as column names and
 * gives every column a companion column holding each cell's format string. GetTableDataSet only
 * wraps that table in a DataSet. A value and its companion format string are the two inputs
 * GetFormattedValue takes. Each reading method opens its own stream, and the static arrays and
 * dictionary are fixed lookup data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using ExcelDataReader;
using System.IO;
using ExcelNumberFormat;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using System.Threading;
using System.Text.RegularExpressions;
using System.Globalization;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// Reader for Excel data file (read only)
    /// </summary>
    public class LibExcelReader
    {
        /// <summary>
        /// Suffix appended to a header name to name the companion column that holds each cell's
        /// number format string, so header "Price" gets a format column named "Price" followed by
        /// this suffix; a caller builds the same name to read the format back.
        /// </summary>
        public const string FORMAT_STRING = "___#FormatString#___";

        /// <summary>
        /// Only the values are read, by GetFormattedValue, to spot format strings whose output
        /// needs the repeated-part cleanup there; the key is not looked up anywhere in this class.
        /// </summary>
        private static Dictionary<int, string> m_oDictDateTimeFormat = new Dictionary<int, string>
        {
            // https://exceljet.net/fraction-number-formats
            { 12, "# ?/?" }, 
        };

        /// <summary>
        /// Used two ways in GetDataTable: as substrings, to decide whether a date or time format
        /// shows a time, and as whole strings compared case-insensitively, to leave a built-in
        /// format untouched.
        /// </summary>
        private static string[] m_oTimeFormat = new string [] { "h:mm AM/PM", "h:mm:ss AM/PM", "h:mm", "h:mm:ss", "mm:ss", "[h]:mm:ss", "mm:ss.0" };

        /// <summary>
        /// List of filter expression reserved words
        /// </summary>
        private static string[] m_oExpressionReservedWord = new string[]
        {
            "and",
            "between",
            "child",
            "false",
            "in",
            "is",
            "like",
            "not",
            "null",
            "or",
            "parent",
            "true",
        };

        /// <summary>
        /// Get DataSet from Excel data file
        /// </summary>
        /// <param name="sExcelFileName"></param>
        /// <returns></returns>
        public static DataSet GetDataSet(string sExcelFileName)
        {
            // FileShare.ReadWrite lets the workbook be read while another process still holds it
            // open for writing.
            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The factory inspects the stream to choose the reader for the workbook's format;
                // disposing the reader and then the stream releases the file before the DataSet is
                // returned.
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    // Every sheet becomes one table, with column naming and header handling left
                    // at the library's defaults.
                    return oExcelReader.AsDataSet();
                }
            }
        }

        /// <summary>
        /// Get table names from Excel data file
        /// </summary>
        /// <param name="sExcelFileName"></param>
        /// <returns></returns>
        public static List<string> GetTableNames(string sExcelFileName)
        {
            // Checked up front so a missing file raises a plain FileNotFoundException before any
            // stream is opened.
            if (!File.Exists(sExcelFileName)) throw new FileNotFoundException();

            List<string> lsTableNames = new List<string>();

            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    // The reader starts on the first sheet and each NextResult moves to the next
                    // one, so the names come back in workbook order.
                    int iTotalResults = oExcelReader.ResultsCount;

                    for (int i = 0; i < iTotalResults; i++)
                    {
                        lsTableNames.Add(oExcelReader.Name);
                        oExcelReader.NextResult();
                    }
                }
            }

            return lsTableNames;
        }

        /// <summary>
        /// Get DataSet from specified table name of Excel data file
        /// </summary>
        /// <param name="sExcelFileName"></param>
        /// <param name="sTableName"></param>
        /// <param name="bSetFirstRowDataAsFieldName"></param>
        /// <returns></returns>
        public static DataSet GetTableDataSet(string sExcelFileName, string sTableName, bool bSetFirstRowDataAsFieldName)
        {
            // Exceptions from GetDataTable, such as a missing sheet, propagate unchanged.
            DataSet oDataSet = new DataSet();
            DataTable oDataTable = LibExcelReader.GetDataTable(sExcelFileName, sTableName, bSetFirstRowDataAsFieldName);
            oDataSet.Tables.Add(oDataTable);
            // Marks the freshly added rows as Unchanged so the DataSet starts with no pending
            // changes.
            oDataSet.AcceptChanges();

            return oDataSet;
        }

        /// <summary>
        /// Reads one sheet into a table whose columns come from the sheet's first row. For each
        /// header the table has an object column with the raw cell values and a string column,
        /// named with FORMAT_STRING, with each cell's number format. For date and time formats that
        /// string may be rewritten from the current UI culture's patterns. Cells to the right of
        /// the last header are dropped. Throws FileNotFoundException for a missing file and
        /// ExcelTableNotFoundException when no sheet matches.
        /// </summary>
        public static DataTable GetDataTable(string sExcelFileName, string sTableName, bool bSetFirstRowDataAsFieldName)
        {
            bSetFirstRowDataAsFieldName = true; // Always use first row as field name

            if (!File.Exists(sExcelFileName)) throw new FileNotFoundException();

            DataTable oDataTable = new DataTable();

            using (FileStream oStream = File.Open(sExcelFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (IExcelDataReader oExcelReader = ExcelReaderFactory.CreateReader(oStream))
                {
                    // Steps through the sheets until a name matches, which leaves the reader
                    // positioned on that sheet for the Read loop below.
                    bool bFoundTable = false;
                    int iTotalResults = oExcelReader.ResultsCount; // total sheets

                    for (int i = 0; i < iTotalResults; i++)
                    {
                        // Ordinal, case-insensitive match; if several sheets match, the first one
                        // wins.
                        if (String.Equals(oExcelReader.Name, sTableName, StringComparison.OrdinalIgnoreCase))
                        {
                            bFoundTable = true;
                            break;
                        }

                        oExcelReader.NextResult();
                    }

                    // Thrown inside the using blocks, so the reader and the stream are still
                    // disposed.
                    if (!bFoundTable) throw new ExcelTableNotFoundException(sTableName);

                    bool bIsHeadRow = true;
                    List<string> lsHeaderNames = new List<string>();
                    
                    // The table takes the name as requested, not the sheet's own spelling, which
                    // may differ in case.
                    oDataTable.TableName = sTableName;
                    // Each Read returns one sheet row. The first pass only collects header names,
                    // and every later pass produces a data row.
                    while (oExcelReader.Read())
                    {
                        DataRow oNewRow = oDataTable.NewRow();
                        
                        // FieldCount comes from the reader, so a row may offer more cells than
                        // there are headers; those extra cells are skipped below.
                        for (int iIndex = 0; iIndex < oExcelReader.FieldCount; iIndex++)
                        {
                            object oFieldValue = oExcelReader.GetValue(iIndex);

                            if (bIsHeadRow)
                            {
                                // A blank (null) header cell gets a new GUID as its name, so the
                                // column still gets a unique name. For three headers all reading
                                // "Name", the third tries "Name", then "Name_1", both taken, and
                                // settles on "Name_2".
                                string sFieldName = (oFieldValue != null) ? oFieldValue.ToString() : Guid.NewGuid().ToString();
                                // A header name already taken gets a number, as "Name_1", so the
                                // column keeps its own cells.
                                for (int n = 1; lsHeaderNames.Contains(sFieldName); n++)
                                {
                                    sFieldName = string.Format("{0}_{1}", oFieldValue, n);
                                }
                                lsHeaderNames.Add(sFieldName);
                            }
                            else
                            {
                                if (iIndex >= lsHeaderNames.Count)
                                {
                                    continue; // ignore the field no header name
                                }

                                string sFieldName = lsHeaderNames.ElementAt(iIndex);
                                // Built the same way as the companion column name created when the
                                // header row was processed.
                                string sFormatFieldName = sFieldName + FORMAT_STRING;

                                // Get field format from Excel reader
                                int iNumberFormatId = oExcelReader.GetNumberFormatIndex(iIndex);
                                string sFormatString = oExcelReader.GetNumberFormatString(iIndex);

                                NumberFormat numFormat = new NumberFormat(sFormatString);
                                // Ids above 164 are treated as custom formats, while 164 and below
                                // count as built-in for the date rewriting below.
                                bool bIsCustom = iNumberFormatId > 164;

                                // A format string that is invalid, or not a date or time format,
                                // is stored exactly as the reader returned it.
                                if (numFormat.IsValid)
                                {
                                    if (numFormat.IsDateTimeFormat || numFormat.IsTimeSpanFormat)
                                    {
                                        // A copy of the current UI culture's date and time
                                        // patterns, so the culture's own instance is not modified.
                                        DateTimeFormatInfo dtFormat = (DateTimeFormatInfo)CultureInfo.CurrentUICulture.DateTimeFormat.Clone();
                                        // The format counts as time-only when it contains one of
                                        // the time patterns and also contains neither 'y' nor 'd',
                                        // as checked below.
                                        bool bIsTimeFormat = false;
                                        
                                        // check include time format
                                        foreach (string sTimeFormat in m_oTimeFormat)
                                        {
                                            if (sFormatString.IndexOf(sTimeFormat, StringComparison.OrdinalIgnoreCase) > 0)
                                            {
                                                bIsTimeFormat = true;
                                                break;
                                            }
                                        }

                                        // A format that also shows a year or a day is a date with
                                        // a time, not a time-only format. For example, "m/d/yyyy
                                        // h:mm" contains "h:mm" but also 'y', so the flag goes
                                        // back to false.
                                        if (bIsTimeFormat)
                                        {
                                            if (sFormatString.IndexOf("y", StringComparison.OrdinalIgnoreCase) > 0 || sFormatString.IndexOf("d", StringComparison.OrdinalIgnoreCase) > 0)
                                            {
                                                bIsTimeFormat = false;
                                            }
                                        }

                                        // A time-only format with id 168 is replaced by the
                                        // culture's short time pattern, with ":ss" added when the
                                        // original showed seconds. For example, with a short time
                                        // pattern "H:mm" and an original "h:mm:ss", the result is
                                        // "H:mm:ss".
                                        if (bIsTimeFormat && iNumberFormatId == 168)
                                        {
                                            if (sFormatString.IndexOf(":ss", StringComparison.OrdinalIgnoreCase) > 0)
                                            {
                                                sFormatString = dtFormat.ShortTimePattern + ":ss";
                                            }
                                            else
                                            {
                                                sFormatString = dtFormat.ShortTimePattern;
                                            }
                                        }
                                        else if ((!bIsCustom && !m_oTimeFormat.Contains(sFormatString, StringComparer.OrdinalIgnoreCase)) || iNumberFormatId == 167)
                                        {
                                            // Reached for built-in ids (164 or below) whose format
                                            // is not exactly one of the listed time patterns, and
                                            // for id 167. The value starts as the culture's short
                                            // date pattern and is adjusted per id below; ids not
                                            // listed keep that pattern as it is. Custom ids that
                                            // match neither branch keep the sheet's own format
                                            // string.
                                            sFormatString = dtFormat.ShortDatePattern;

                                            // https://msdn.microsoft.com/en-us/library/system.globalization.datetimeformatinfo.longdatepattern
                                            switch (iNumberFormatId)
                                            {
                                                // Ids 14 and 22 use a single-letter month and day,
                                                // so a short date pattern "yyyy/MM/dd" becomes
                                                // "yyyy/m/d".
                                                case 14:
                                                case 22:
                                                    dtFormat.DateSeparator = "/";
                                                    sFormatString = sFormatString.Replace("MM", "m").Replace("dd", "d");
                                                    break;

                                                // Ids 15 to 17 show the month as "mmm" and the day
                                                // with a single letter. With a pattern "yyyy-MM-dd",
                                                // id 17 gives "yyyy-mmm-d", id 15 shortens the year
                                                // to give "yy-mmm-d", and id 16 drops the year and
                                                // the leading dash to give "mmm-d".
                                                case 15:
                                                case 16:
                                                case 17:
                                                    dtFormat.DateSeparator = "-";
                                                    sFormatString = sFormatString.Replace("MM", "mmm").Replace("dd", "d");

                                                    if (iNumberFormatId == 15)
                                                    {
                                                        sFormatString = sFormatString.Replace("yyyy", "yy").Replace("dd", "d");
                                                    }
                                                    else if (iNumberFormatId == 16)
                                                    {
                                                        sFormatString = sFormatString.Replace("yyyy", string.Empty).Replace("dd", "d").TrimStart(new char[] { '-' });
                                                    }
                                                    break;

                                                case 164:
                                                case 167:
                                                    // Ids 164 and 167 use the culture's long date
                                                    // pattern, with single quotes around literal text
                                                    // turned into double quotes, the quoting style
                                                    // number format strings use.
                                                    sFormatString = dtFormat.LongDatePattern.Replace("'", "\"");
                                                    break;
                                            }
                                        }
                                    }
                                }

                                // The raw value is stored unchanged, and the paired format string
                                // is what GetFormattedValue needs to render it.
                                oNewRow[sFieldName] = oFieldValue;
                                oNewRow[sFormatFieldName] = sFormatString;
                            }
                        }

                        // Columns can only be created after the header row has been read, because
                        // their names come from it.
                        if (bIsHeadRow)
                        {
                            // Add dynamic columns
                            foreach (string sHeaderName in lsHeaderNames)
                            {
                                // Value columns are typed object because one sheet column can mix
                                // numbers, text, dates and blanks.
                                DataColumn oFieldInfo = new DataColumn()
                                {
                                    ColumnName = sHeaderName,
                                    DataType = typeof(object),
                                };

                                DataColumn oFormatInfo = new DataColumn()
                                {
                                    ColumnName = sHeaderName + FORMAT_STRING,
                                    DataType = typeof(string),
                                };

                                // Header names are made distinct above; an add that still throws
                                // (a header named as another's format column) is ignored and
                                // skips that pair.
                                try
                                {
                                    oDataTable.Columns.Add(oFieldInfo);
                                    oDataTable.Columns.Add(oFormatInfo);

                                    if (bSetFirstRowDataAsFieldName == false)
                                    {
                                        int iIndex = lsHeaderNames.IndexOf(sHeaderName);
                                        oNewRow[oFieldInfo.ColumnName] = oExcelReader.GetValue(iIndex);
                                        oNewRow[oFormatInfo.ColumnName] = oExcelReader.GetNumberFormatString(iIndex);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (bSetFirstRowDataAsFieldName == false)
                            {
                                oDataTable.Rows.Add(oNewRow);
                            }

                            // From here on every row read is treated as data.
                            bIsHeadRow = false;
                        }
                        else
                        {
                            // Every data row is added, including rows whose cells are all empty.
                            oDataTable.Rows.Add(oNewRow);
                        }
                    }
                }
            }

            // A sheet with only a header row gives a table with columns and no rows, and an empty
            // sheet gives a table with no columns.
            return oDataTable;
        }

        /// <summary>
        /// Build Filter expression for Custom data source query
        /// </summary>
        /// <param name="oExcelConditionItems"></param>
        /// <param name="eConditionType"></param>
        /// <param name="oFieldInfos"></param>
        /// <param name="oCurrentPageInfo"></param>
        /// <param name="fGetInputItem"></param>
        /// <param name="fGetInputValue"></param>
        /// <returns></returns>
        public static StringBuilder BuildFilterExpression(
                            ArrayOfExcelConditionItem oExcelConditionItems,
                            EnumExcelConditionType eConditionType,
                            SortedList<string, InputData.FieldInfo> oFieldInfos,
                            InputData.PageInfo oCurrentPageInfo,
                            Func<string, Input> fGetInputItem,
                            Func<Input, SortedList<string, InputData.FieldInfo>, InputData.PageInfo, int, string> fGetInputValue )
        {
            // Collects the conditions joined by the condition type's name, for example "Qty = 5
            // AND Name = 'x'".
            StringBuilder oExpression = new StringBuilder();
            // True while the expression ends with a joining operator that no later condition has
            // followed; it decides whether the trim after the loop runs.
            bool bInvalidData = false;

            for (int iIndex = 0; iIndex < oExcelConditionItems.Count; iIndex++)
            {
                ExcelConditionItem searchItem = (ExcelConditionItem)oExcelConditionItems[iIndex];
                string sFieldData = searchItem.FieldName;

                if (!string.IsNullOrEmpty(sFieldData))
                {
                    // Field names made only of letters and digits, not starting with a digit and
                    // not a reserved word, are used bare; every other name is wrapped in brackets
                    // below.
                    Regex oRegex = new Regex("^[a-zA-Z0-9]*$");
                    bool bIsContainsSpecialFieldName = false;

                    // DataTable column name only allow A-Za-z0-9, square brackets and any character
                    if (!oRegex.IsMatch(sFieldData) || char.IsDigit(sFieldData[0]) == true)
                    {
                        bIsContainsSpecialFieldName = true;
                    }
                    else
                    {
                        // check reserved word
                        foreach (string sWord in m_oExpressionReservedWord)
                        {
                            // Compared in lower case, so "Not" or "NULL" also count as reserved.
                            if (sFieldData.ToLower().Equals(sWord))
                            {
                                bIsContainsSpecialFieldName = true;
                                break;
                            }
                        }
                    }

                    // Square brackets ( "[", "]" ) and A backslash ( "\" ) are considered literal.
                    // Use two back-slashes to match a single back-slash.
                    if ((sFieldData.StartsWith("[") && sFieldData.EndsWith("]"))
                        || sFieldData.Contains("]") || sFieldData.Contains("\\")) // contains invalid characters, add an escape character '\'
                    {
                        // The backslash is doubled first so the backslash added before "]" is not
                        // doubled again. For example, a]b becomes a\]b and then, since it is not
                        // alphanumeric, [a\]b].
                        sFieldData = sFieldData.Replace("\\", "\\\\");
                        sFieldData = sFieldData.Replace("]", "\\]");
                    }

                    // If the column name contains space characters, must enclose the column in square brackets.
                    if (bIsContainsSpecialFieldName == true)
                    {
                        // For example, "Unit Price" becomes "[Unit Price]" and "1st" becomes
                        // "[1st]".
                        sFieldData = "[" + sFieldData + "]";
                    }
                }
                else
                {
                    // A condition with an empty field name stops processing. Whatever has been
                    // built so far is kept, and the trailing-separator trim below still runs.
                    break;
                }

                string sCompareType = string.Empty;
                // Note that string literals must be enclosed in single quotes, 
                // for example: [Column Name] = 'O''Reilly'
                bool bIsNumber = searchItem.FieldType == EnumExcelFieldType.Number;
                // Number fields are written bare and all others inside single quotes, so a number
                // value must already be valid expression syntax.
                string sPlaceHolder = bIsNumber ? "{0}" : "'{0}'";

                // Maps the operator to expression syntax; with Like the value is used as given, so
                // any wildcard must already be part of it.
                switch (searchItem.CompareType)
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

                string sData = string.Empty;

                if (searchItem.CompareTarget == EnumExcelCompareTarget.Fixed)
                {
                    sData = searchItem.FixedData;
                }
                else
                {
                    // For a non-fixed target, the value comes from the input found by ObjectID,
                    // and a missing input leaves the value empty.
                    Input input = fGetInputItem.Invoke(searchItem.ObjectID);

                    if (input != null)
                    {
                        sData = fGetInputValue.Invoke(input, oFieldInfos, oCurrentPageInfo, -1);// -1: all
                    }
                }

                // An empty value drops the condition. Under AND the whole filter is abandoned and
                // an empty builder is returned; under any other condition type only this condition
                // is skipped.
                if (string.IsNullOrEmpty(sData))
                {
                    if (eConditionType == EnumExcelConditionType.AND)
                    {
                        // ignore the condition that has not data
                        return new StringBuilder();
                    }
                }
                else
                {
                    // Single quotes inside text values are doubled, so O'Reilly is written as
                    // 'O''Reilly'.
                    if (!bIsNumber)
                    {
                        sData = sData.Replace("'", "''");
                    }

                    oExpression.Append(sFieldData + " " + sCompareType + " " + string.Format(sPlaceHolder, sData));
                    bInvalidData = false;

                    // A separator follows every condition except the one at the last index, and it
                    // is flagged so it can be trimmed if nothing follows it.
                    if (iIndex != oExcelConditionItems.Count-1)
                    {
                        oExpression.Append(string.Format(" {0} ", eConditionType));
                        bInvalidData = true;
                    }
                }
            }

            if (bInvalidData)
            {
                // The separator is the enum name with one space on each side. For example, with
                // AND, a condition "Qty" = 5 followed by an item with an empty field name gives
                // "Qty = 5 AND "; the break leaves the flag set, the offset is 3 + 2 = 5, and the
                // result is "Qty = 5".
                int offset = eConditionType.ToString().Length + 2;
                int iLength = oExpression.Length;

                // Keeps the Remove within the builder's current length.
                if (iLength - offset >= 0)
                {
                    oExpression.Remove(iLength - offset, offset);
                }
            }

            return oExpression;
        }

        /// <summary>
        /// Renders a value through an Excel number format string with ExcelNumberFormat under the
        /// current thread culture; a null value throws ArgumentNullException.
        /// </summary>
        public static string GetFormattedValue(object oValue, string sFormatString)
        {
            if (oValue == null) throw new ArgumentNullException("oValue");

            string sFormatedValue = oValue.ToString();

            NumberFormat numFormat = new NumberFormat(sFormatString);

            if (numFormat != null)
            {
                sFormatedValue = numFormat.Format(oValue, Thread.CurrentThread.CurrentCulture);
                // Every yen sign in the formatted output is replaced by a backslash.
                sFormatedValue = sFormatedValue.Replace('¥', '\\');

                // The value "1/1/2000" will be formatted as "# ?/?", so replace it as date format.
                if (m_oDictDateTimeFormat.Values.Contains(sFormatString))
                {
                    // For a format listed in m_oDictDateTimeFormat, the output is split on '/'.
                    // When the first two parts match after trimming spaces, only the first part is
                    // kept, untrimmed, so "3/3" becomes "3"; unequal parts leave the text
                    // unchanged.
                    string[] sDatetime = sFormatedValue.ToString().Split(new char[] { '/' });
                    if (sDatetime != null && sDatetime.Length >= 2)
                    {
                        string sPart1 = sDatetime[0].Trim(new char[] { ' ' });
                        string sPart2 = sDatetime[1].Trim(new char[] { ' ' });

                        if (String.Equals(sPart1, sPart2))
                        {
                            sFormatedValue = sDatetime[0];
                        }
                    }
                }
            }

            return sFormatedValue;
        }
    }

    /// <summary>
    /// Table not found exception
    /// </summary>
    public class ExcelTableNotFoundException : Exception
    {
        /// <summary>
        /// The sheet name that was requested and not found in the workbook.
        /// </summary>
        public string TableName
        {
            get;
            set;
        }

        /// <summary>
        /// Only stores the name; the base exception message is left at its default.
        /// </summary>
        public ExcelTableNotFoundException(string tableName)
        {
            TableName = tableName;
        }
    }

}
