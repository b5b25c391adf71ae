/*
 * Converts the V4 check-table and table definitions of a layout file into V5 form, and keeps a
 * name and path mapping for later lookups. AppendGlobalCheckInfos, AppendGlobalTableInfos and
 * ConvertTables each record one GlobalFileInfo per source item in the shared lists
 * m_oGlobalCheckInfos and m_oGlobalTableInfos, renaming duplicate names as they go. The path and
 * name lookups only search those lists, so they find nothing for a file whose entries were not
 * recorded before the lookup. ConvertTables builds each V5 table with its type, input type, column
 * visibility and rows. The small static helpers map V4 enumeration values to V5 ones and throw on
 * anything outside the five known members.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telrivia.MultiLabelist.LayoutFile;

using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Table;
using Telrivia.MultiLabelist;
#endregion

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// MLFile文件转换类
    /// </summary>
    public partial class MLFileConverter
    {
        #region チェック表関連メソッド

        /// <summary>
        /// チェック表列表示设定
        /// </summary>
        /// <param name="oV4CheckTable">チェック表V4数据</param>
        /// <param name="oV5CheckTable">チェック表V5数据</param>
        private void ConvertCheckTableColumnVisibility(CheckObject oV4CheckTable, ref TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable oV5CheckTable)
        {
            // The V5 column selection is expected to hold at least this many items. A selection
            // that is null, has null Items, or has fewer items is replaced by a fresh instance
            // before any flag is set.
            var columnSelectionItems = 5;
            if (oV5CheckTable.ColumnSelection == null) { oV5CheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection(); }
            if (oV5CheckTable.ColumnSelection.Items == null) { oV5CheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection(); }
            if (oV5CheckTable.ColumnSelection.Items.Count() < columnSelectionItems) { oV5CheckTable.ColumnSelection = new TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection(); }
            // Value1 is always shown. Each later ValueN is shown when either its V4 data or its V4
            // range is available, and RangeN follows only the range flag, so a visible RangeN
            // always has its ValueN visible too. Example: DataBAvailable false and
            // DataBRangeAvailable true shows both Value2 and Range2.
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Value1, true);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Range1, oV4CheckTable.DataARangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Value2, oV4CheckTable.DataBAvailable || oV4CheckTable.DataBRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Range2, oV4CheckTable.DataBRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Value3, oV4CheckTable.DataCAvailable || oV4CheckTable.DataCRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Range3, oV4CheckTable.DataCRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Value4, oV4CheckTable.DataDAvailable || oV4CheckTable.DataDRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Range4, oV4CheckTable.DataDRangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Value5, oV4CheckTable.DataEAvailable || oV4CheckTable.DataERangeAvailable);
            oV5CheckTable.ColumnSelection.SetColumnVisibility(TELRIVIA.MLV5.Common.CheckTable.EnumCheckTableDataColumn.Range5, oV4CheckTable.DataERangeAvailable);
        }

        /// <summary>
        /// 耦合している文件のV4情報を全局変数に保存した上でV5の値を
        /// メンバ変数に格納する
        /// </summary>
        /// <param name="sConvertOldPath">変換元のファイルパス</param>
        /// <param name="sConvertNewPath">変換後のファイルパス</param>
        /// <param name="oFileData">変換元ファイルデータ</param>
        private void AppendGlobalCheckInfos(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData)
        {
            // Names already handed out within this one file. A repeated check name is replaced by
            // the name GetPasteName returns for this list, with 128 passed as its limit.
            List<string> names = new List<string>();

            foreach (CheckObject checkInfo in oFileData.CheckMain.CheckDatas)
            {
                string checkName = checkInfo.Name;
                if (names.Contains(checkName))
                {
                    if (!LibString.GetPasteName(names, checkName, 128, out checkName))
                    {
                        // If GetPasteName cannot produce a name, the conversion stops with this
                        // error.
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckTables");
                    }
                }

                // The final name is added, so a third copy of the same name is compared against
                // the renamed second one as well.
                names.Add(checkName);

                // Holds both the V4 number and name and the possibly renamed V5 name, so a lookup
                // by old path and number returns the new name.
                GlobalFileInfo info = new GlobalFileInfo()
                {
                    OldPath = sConvertOldPath,
                    OldInfo = checkInfo.No,
                    OldName = checkInfo.Name,
                    NewPath = sConvertNewPath,
                    NewName = checkName,
                };
                m_oGlobalCheckInfos.Add(info);
            }
        }

        /// <summary>
        /// チェック表の情報から新フォルダを判定してそこのパスに変換する
        /// </summary>
        /// <param name="eReferenceLocationTypes">参照場所(V4)</param>
        /// <param name="sCheckTablePath">変換対象のパス(V4)</param>
        /// <returns>変換後の値(V5のパス)</returns>
        private string ConvertCheckTablePath(ReferenceLocationTypes eReferenceLocationTypes, String sCheckTablePath)
        {
            // A local reference outside a Sort conversion returns an empty path. Any other
            // reference takes the new path of the first recorded entry whose old path matches,
            // compared with EqualsFilePath, or null if none matches.
            if (eReferenceLocationTypes== ReferenceLocationTypes.Local && m_eConvertFileType != EnumConvertFileType.Sort)
            {
                return string.Empty;
            }

            return m_oGlobalCheckInfos
                .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, sCheckTablePath))
                .Select(oInfo => oInfo.NewPath)
                .FirstOrDefault();
        }

        /// <summary>
        /// チェックテーブルのNoから表示名を取得
        /// </summary>
        /// <param name="eReferenceLocationTypes">参照場所(V4)</param>
        /// <param name="sCheckTablePath">サブフォルダに配置場合チェックテーブルのパス</param>
        /// <param name="sCheckTableNo">チェックテーブルNo</param>
        /// <returns>表示名</returns>
        private string ConvertCheckTableName(ReferenceLocationTypes eReferenceLocationTypes, string sCheckTablePath, string sCheckTableNo)
        {
            // Local references outside Sort are only resolved for Layout conversions, and only
            // against the file currently being converted. Any other conversion type throws here.
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local && m_eConvertFileType != EnumConvertFileType.Sort)
            {
                switch (m_eConvertFileType)
                {
                    case EnumConvertFileType.Layout:
                        // int.Parse compares the numbers as integers, so "01" and "1" match. A
                        // number text that does not parse throws FormatException instead of giving
                        // no match.
                        return m_oGlobalCheckInfos
                                .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, m_sConvertOldPath) && int.Parse(oInfo.OldInfo) == int.Parse(sCheckTableNo))
                                .Select(oInfo => oInfo.NewName)
                                .FirstOrDefault();
                    default:
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckTableName");
                }
            }

            // Null is returned when no entry has both the given old path and number.
            return m_oGlobalCheckInfos
                    .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, sCheckTablePath) && int.Parse(oInfo.OldInfo) == int.Parse(sCheckTableNo))
                    .Select(oInfo => oInfo.NewName)
                    .FirstOrDefault();
        }

        /// <summary>
        /// チェック条件数変換
        /// </summary>
        /// <param name="eCheckTableCells">変換対象(V4)</param>
        /// <returns>変換後の値(V5)</returns>
        private static int ConvertConditionNumber(CheckTableCells eCheckTableCells)
        {
            // Condition1 to Condition5 map to 1 to 5. Any other value stops the conversion with an
            // error.
            switch (eCheckTableCells)
            {
                case CheckTableCells.Condition1:
                    return 1;
                case CheckTableCells.Condition2:
                    return 2;
                case CheckTableCells.Condition3:
                    return 3;
                case CheckTableCells.Condition4:
                    return 4;
                case CheckTableCells.Condition5:
                    return 5;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertConditionNumber");
            }
        }

        #endregion

        #region Table関連メソッド

        /// <summary>
        /// 変換元のデータをもとにデータを新規作成し以下に登録する
        /// </summary>
        /// <param name="oMLFile">対象ファイル</param>
        /// <param name="oFileData">変換元ファイルデータ</param>
        private void ConvertTables(MLFile oMLFile, LayoutMainData oFileData)
        {
            // Renaming is per file: this list starts empty for each call and only covers this
            // file's tables.
            List<string> names = new List<string>();
            foreach (TableObject oTableInfo in oFileData.TableMain.TableDatas)
            {
                // Any failure for a table, including the renaming error, first records that table
                // in the exception header and then rethrows the original exception.
                try
                {
                    var oTable = new TELRIVIA.MLV5.Common.Table.Data.Table() { Name = oTableInfo.Name, IsMaskCharDisable = oTableInfo.DisableMask, };
                    // The name set in the initializer is overwritten below when a duplicate forces
                    // a rename.
                    string tableName = oTableInfo.Name;
                    if (names.Contains(tableName))
                    {
                        if (!LibString.GetPasteName(names, tableName, 128, out tableName))
                        {
                            throw new MLConverterErrorException("MLConverterErrorException.ConvertTables");
                        }
                    }
                    oTable.Name = tableName;
                    names.Add(tableName);
                        // ODBC takes precedence over compatibility. A table with neither flag
                        // becomes a plain ML table.
                        if (oTableInfo.OdbcAvailable)
                        {
                            oTable.Type = TELRIVIA.MLV5.Common.Table.EnumTableType.Odbc;
                        }
                        else if (oTableInfo.Compatibility)
                        {
                            oTable.Type = TELRIVIA.MLV5.Common.Table.EnumTableType.Compatible;
                        }
                        else
                        {
                            oTable.Type = TELRIVIA.MLV5.Common.Table.EnumTableType.ML;
                        }
                    switch (oTableInfo.KeyType)
                    {
                        // Only a number-keyed table takes numeric input. Every other key type takes
                        // character input, which decides whether the range warning below fires.
                        case TableKeyTypes.Number:
                            oTable.InputType = TELRIVIA.MLV5.Common.Table.EnumInputType.Numeric; break;
                        default:
                            oTable.InputType = TELRIVIA.MLV5.Common.Table.EnumInputType.Char; break;
                    }

                    // Column visibility is set before rows are read, and it does not depend on the
                    // row data.
                    ConvertTableColumnVisibility(oTableInfo, ref oTable);
                    // Set when the table holds range data, which drives the range warning below.
                    bool haveRange = false;

                    if (oTable.Type != TELRIVIA.MLV5.Common.Table.EnumTableType.Odbc)
                    {
                        // Only non-ODBC tables have rows copied. Each V4 record becomes one V5 row
                        // in the same order.
                        foreach (var records in oTableInfo.Records)
                        {
                            var temptablerows = new TELRIVIA.MLV5.Common.Table.Data.TableItem();
                            {
                                temptablerows.ConversionValue = records.Key;
                                temptablerows.ConversionRange = records.KeyRange;

                                // Every converted row gets the Equal condition. The five V4 data
                                // fields fill value slots 0 to 4.
                                temptablerows.Condition = TELRIVIA.MLV5.Common.Table.EnumTableCondition.Equal;
                                temptablerows.Values[0] = records.DataA;
                                temptablerows.Values[1] = records.DataB;
                                temptablerows.Values[2] = records.DataC;
                                temptablerows.Values[3] = records.DataD;
                                temptablerows.Values[4] = records.DataE;
                                oTable.DataRows.Add(temptablerows);
                            }
                            // A single row with a non-empty key range is enough to mark the table
                            // as having ranges.
                            if (!string.IsNullOrEmpty(temptablerows.ConversionRange))
                            {
                                haveRange = true;
                            }

                        }
                    }
                    else
                    {
                        // No rows are copied for an ODBC table. The loop stops at the second
                        // field. With fewer than two fields haveRange stays false. With two or
                        // more, haveRange becomes true only when the resource text for that key is
                        // non-empty.
                        var i = 0;
                        foreach (FieldObject ito in oTableInfo.OdbcFields)
                        {

                            i++;
                            if (i == 2)
                            {
                                if (string.IsNullOrEmpty(GetString("OdbcSettings.Table.OdbcField")))
                                {
                                    break;
                                }
                                haveRange = true;
                                break;
                            }
                        }
                    }
                    // A table with ranges and character input is only reported in the warning log;
                    // conversion of the table continues.
                    if (haveRange && oTable.InputType == TELRIVIA.MLV5.Common.Table.EnumInputType.Char)
                    {
                        OutputWarningLog(String.Format(GetString("W_TableValueRangeExist.log"), oTableInfo.Name));
                    }

                    // Every ODBC table gets a warning about its settings, whether or not the range
                    // warning was also written.
                    if (oTable.Type == TELRIVIA.MLV5.Common.Table.EnumTableType.Odbc)
                    {
                        oTable.Type = TELRIVIA.MLV5.Common.Table.EnumTableType.Odbc;
                        OutputWarningLog(String.Format(GetString("W_OdbcTableSettings.log"), oTableInfo.Name));
                    }

                    // The entry pairs the paths of the file being converted with the final,
                    // deduplicated name, so name lookups return the name the V5 table actually
                    // has.
                    GlobalFileInfo info = new GlobalFileInfo() { OldPath = this.m_sConvertOldPath, OldInfo = oTableInfo.No, OldName = oTableInfo.Name, NewPath = this.m_sConvertNewPath, NewName = oTable.Name };
                    m_oGlobalTableInfos.Add(info);
                    // The table is added only after every step above succeeds, so a table that
                    // throws never reaches oMLFile.Tables.
                    oMLFile.Tables.Add(oTable);
                }
                catch
                {
                    SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.Tables, oTableInfo);
                    throw;
                }
            }
        }

        /// <summary>
        /// 参照テーブルの列表示设定
        /// </summary>
        /// <param name="oV4Table">参照テーブルV4数据</param>
        /// <param name="oV5Table">参照テーブルV5数据</param>
        private void ConvertTableColumnVisibility(TableObject oV4Table, ref TELRIVIA.MLV5.Common.Table.Data.Table oV5Table)
        {
            // Ensures the selection and its visibility storage exist, taking default storage from
            // a fresh selection when it is missing.
            if (oV5Table.ColumnSelection == null) { oV5Table.ColumnSelection = new TELRIVIA.MLV5.Common.Table.Data.ColumnSelection(); }
            if (oV5Table.ColumnSelection.IsValueVisibility == null) { oV5Table.ColumnSelection.IsValueVisibility = new TELRIVIA.MLV5.Common.Table.Data.ColumnSelection().IsValueVisibility; }
            // ConversionValue and ValueA are always shown. Condition and ValueF to ValueJ are
            // always hidden, because the V4 table has no counterpart for them. ConversionRange and
            // ValueB to ValueE follow the V4 availability flags.
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ConversionValue, true);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ConversionRange, oV4Table.KeyRangeAvailable);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.Condition, false);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueA, true);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueB, oV4Table.DataBAvailable);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueC, oV4Table.DataCAvailable);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueD, oV4Table.DataDAvailable);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueE, oV4Table.DataEAvailable);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueF, false);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueG, false);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueH, false);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueI, false);
            oV5Table.ColumnSelection.SetColumnVisibility(EnumTableDataColumn.ValueJ, false);
        }

        /// <summary>
        /// 耦合している文件のV4情報を全局変数に保存した上でV5の値を
        /// メンバ変数に格納する
        /// </summary>
        /// <param name="sConvertOldPath">変換元のファイルパス</param>
        /// <param name="sConvertNewPath">変換後のファイルパス</param>
        /// <param name="oFileData">変換元ファイルデータ</param>
        private void AppendGlobalTableInfos(string sConvertOldPath, string sConvertNewPath, LayoutMainData oFileData)
        {
            // Same renaming steps as ConvertTables, with 128 as the limit. Because the order and
            // the list of names are the same, the same source data gets the same new names here,
            // as long as GetPasteName returns the same result for the same input.
            List<string> names = new List<string>();

            foreach (TableObject tableInfo in oFileData.TableMain.TableDatas)
            {
                string tableName = tableInfo.Name;
                if (names.Contains(tableName))
                {
                    if (!LibString.GetPasteName(names, tableName, 128, out tableName))
                    {
                        // A failed rename stops the conversion with the same error text that
                        // ConvertTables uses.
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertTables");
                    }
                }

                names.Add(tableName);

                // Unlike ConvertTables, the paths come from the parameters rather than the current
                // file fields, so entries can be recorded for a file other than the one being
                // converted.
                GlobalFileInfo info = new GlobalFileInfo()
                {
                    OldPath = sConvertOldPath,
                    OldInfo = tableInfo.No,
                    OldName = tableInfo.Name,
                    NewPath = sConvertNewPath,
                    NewName = tableName,
                };
                m_oGlobalTableInfos.Add(info);
            }
        }

        /// <summary>
        /// テーブルの情報から新フォルダを判定してそこのパスに変換する
        /// </summary>
        /// <param name="eReferenceLocationTypes">参照場所(V4)</param>
        /// <param name="sTablePath">変換対象のパス(V4)</param>
        /// <returns>変換後の値(V5のパス)</returns>
        private string ConvertTablePath(ReferenceLocationTypes eReferenceLocationTypes, String sTablePath) 
        {
            // Same rule as the check-table path lookup. A local reference outside Sort gives an
            // empty path. Otherwise the first matching new path is returned, or null.
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local && m_eConvertFileType != EnumConvertFileType.Sort)
            {
                return  string.Empty;
            }

            return m_oGlobalTableInfos
                .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, sTablePath))
                .Select(oInfo => oInfo.NewPath)
                .FirstOrDefault();
        }

        /// <summary>
        /// テーブルのNoから表示名を取得
        /// </summary>
        /// <param name="eReferenceLocationTypes">参照場所(V4)</param>
        /// <param name="sTablePath">サブフォルダに配置場合テーブルのパス</param>
        /// <param name="sTableNo">テーブルNo</param>
        /// <returns>表示名</returns>
        private string ConvertTableName(ReferenceLocationTypes eReferenceLocationTypes, string sTablePath, string sTableNo)
        {
            // Unlike the check-table version, Head and Tail conversions are also excluded here, so
            // their local references are looked up by the given path. Other local references are
            // resolved only for Layout, against the current file's old path.
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local && m_eConvertFileType != EnumConvertFileType.Sort && m_eConvertFileType != EnumConvertFileType.Head && m_eConvertFileType != EnumConvertFileType.Tail)
            {
                switch (m_eConvertFileType)
                {
                    case EnumConvertFileType.Layout:
                        // Both numbers are compared as integers. A number text that is not numeric
                        // throws FormatException.
                        return m_oGlobalTableInfos
                            .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, this.m_sConvertOldPath) && int.Parse(oInfo.OldInfo) == int.Parse(sTableNo))
                            .Select(oInfo => oInfo.NewName)
                            .FirstOrDefault();
                    default:
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertTableName");
                }
            }

            // Null is returned when nothing matches. Callers get no error for an unknown table.
            return m_oGlobalTableInfos
                .Where(oInfo => TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oInfo.OldPath, sTablePath) && int.Parse(oInfo.OldInfo) == int.Parse(sTableNo))
                .Select(oInfo => oInfo.NewName)
                .FirstOrDefault();
        }

        /// <summary>
        /// テーブルセル列変換
        /// </summary>
        /// <param name="eTableCells">変換対象(V4)</param>
        /// <returns>変換後の値(V5)</returns>
        private static EnumTableCell ConvertTableCell(TableCells eTableCells)
        {
            // ConversionA to ConversionE map one-to-one to cells A to E. Any other cell stops the
            // conversion with an error.
            switch (eTableCells)
            {
                case TableCells.ConversionA:
                    return EnumTableCell.A;
                case TableCells.ConversionB:
                    return EnumTableCell.B;
                case TableCells.ConversionC:
                    return EnumTableCell.C;
                case TableCells.ConversionD:
                    return EnumTableCell.D;
                case TableCells.ConversionE:
                    return EnumTableCell.E;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertTableCell");
            }
        }

        #endregion
        }
}
