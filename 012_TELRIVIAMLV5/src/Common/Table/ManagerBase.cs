/*
 * Holds the table list, reports fixed limits of 999 tables, 9999 records and 128-character table
 * names, and turns rows of a DataTable into TableItem objects. The list lives in the protected
 * field m_oTableList, which this class only reads, through GetTables and HasTables. Construction
 * passes a XAML path to the base class and assigns the new instance to Manager.Table. The two
 * GetTableItemFromDataTable overloads, one taking ODBC and one taking Excel field settings, copy
 * each linked column of a single row into the matching TableItem slot and then set the item's
 * condition to Equal.
 */
using System;
using System.Data;
using System.Windows;

using TELRIVIA.MLV5.Common.Table.Data;


namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// Abstract base, so derived managers inherit the list field, the limits and the row
    /// conversion.
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
    {
        #region "Constans"
        /// <summary>
        /// Private constant groups. FileFormat holds the CSV quoting and trimming options, and
        /// LimitValue holds the caps exposed by the properties below.
        /// </summary>
        private class Const
        {
            #region "Static variables"
            /// <summary>CSVファイル形式</summary>
            public struct FileFormat
            {
                /// <summary>CSVで使われている囲い文字</summary>
                public const Char QuotedChar = '"';
                /// <summary>列は囲い文字で囲まれている</summary>
                public const Boolean HasFieldsEnclosedInQuotes = true;
                /// <summary>Field全部に引用符が付いている</summary>
                public const Boolean AddQuateMarkAllField = false;
                /// <summary>スペースとTabを削除</summary>
                public const Boolean IsTrimSpaceTab = false;
            }

            /// <summary>LimitValue</summary>
            public struct LimitValue
            {
                /// <summary>MaxTableCount</summary>
                public const int MaxTableCount = 999;
                /// <summary>MaxRecordCount</summary>
                public const int MaxRecordCount = 9999;
                /// <summary>MaxTableNameLength</summary>
                public const int MaxTableNameLength = 128;
            }
            #endregion
        }
        #endregion

        #region "Fields"
        /// <summary>テーブルリスト</summary>
        protected ArrayOfTable m_oTableList;
        #endregion

        #region " +Constructor/Destructor "
        /// <summary>ManagerBase</summary>
        protected ManagerBase()
            : base(@"Common/Table/String.xaml")
        {
            // This runs before any derived constructor body, so Manager.Table is assigned while
            // the derived part of the object is not yet initialised.
            Manager.Table = this;
        }
        #endregion

        #region "Properties"
        /// <summary>HasTables</summary>
        public Boolean HasTables
        {
            // Checks only that the list reference is set, so an empty list still reports true.
            get { return m_oTableList != null; }
        }

        /// <summary>最大テーブル数</summary>
        public int MaxTableCount
        {
            // Backed by a constant, so every manager instance reports the same value.
            get { return Const.LimitValue.MaxTableCount; }
        }

        /// <summary>最大レコード数</summary>
        public int MaxRecordCount
        {
            get { return Const.LimitValue.MaxRecordCount; }
        }

        /// <summary>最大テーブル名桁数</summary>
        public int MaxTableNameLength
        {
            get { return Const.LimitValue.MaxTableNameLength; }
        }

        /// <summary>TableのTypeName</summary>
        public string TypeName
        {
            // Returns the same fixed string on every call and for every instance.
            get { return "UndoRedoTypeName_TableList"; }
        }
        #endregion

        #region "Methods"
        /// <summary>Initialize</summary>
        public override bool Initialize(out string sError)
        {
            // Does no setup and always reports success with an empty error text.
            sError = string.Empty;

            return true;
        }

        /// <summary>全部Tableを取得する</summary>
        public ArrayOfTable GetTables()
        {
            // Returns the manager's own list, not a copy, so a caller's edits change the manager's
            // tables. It is null whenever HasTables is false.
            return m_oTableList;
        }
        #endregion

        #region " +コンバート用テンポラリ処理 "
        /// <summary>DataTableからTableItemをODBCフィールドに指定されたフィールドそれぞれの値で取得する</summary>
        public void GetTableItemFromDataTable(DataTable oDataTable, int nRecordNumber, ArrayOfOdbcFieldItem oFieldSettings, out TableItem oTableItem)
        {
            // 一応Table.TableItemを出力する
            oTableItem = new TableItem();

            // The output item is created before the loop, so a field with no setting or with an
            // empty FieldName keeps the TableItem's default value. oValue is reused for every
            // column read.
            object oValue = null;

            // ODBC項目ごとにループ
            foreach (OdbcFieldItem oExcelField in oFieldSettings)
            {
                // 設定済みの連携項目の場合
                switch (oExcelField.Number)
                {
                    // Each setting is handled by its Number. If two settings share a Number, the
                    // later one in the collection overwrites the earlier value.
                    case EnumTableFieldNumber.ConversionValue:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            // A row number outside the table throws IndexOutOfRangeException, and
                            // an unknown column name throws ArgumentException from the DataRow
                            // indexer. Nothing here catches either exception.
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            // A database null arrives as DBNull.Value, whose ToString() is empty,
                            // so both kinds of null become an empty string. Other values keep
                            // their ToString() text, for example an int 42 becomes "42".
                            oTableItem.ConversionValue = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ConversionRange:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            // The range column follows the same rule: the value is stored as text,
                            // whatever the column's type.
                            oTableItem.ConversionRange = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    // The ten value cases differ only in the Values index they write.
                    case EnumTableFieldNumber.ValueA:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            // ValueA to ValueJ write Values indices 0 to 9 in letter order, so a
                            // new TableItem must hold at least ten Values entries or the ValueJ
                            // write throws.
                            int nIndex = 0;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            // For example, a setting {ValueA, "Color"} on a row whose Color column
                            // is "Red" stores "Red" at Values[0].
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueB:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 1;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueC:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 2;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueD:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 3;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueE:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 4;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueF:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 5;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueG:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 6;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueH:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 7;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueI:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 8;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueJ:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 9;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    // Any other Number is ignored, so unknown settings neither fail nor change the
                    // item.
                    default:
                        /*何もしない*/
                        break;
                }
            }
            // Set after the loop because no setting maps to the condition, so every imported row
            // compares with Equal whatever the source data holds.
            oTableItem.Condition = EnumTableCondition.Equal;
        }

        /// <summary>DataTableからTableItemをexcelフィールドに指定されたフィールドそれぞれの値で取得する</summary>
        public void GetTableItemFromDataTable(DataTable oDataTable, int nRecordNumber, ArrayOfExcelFieldItem oFieldSettings, out TableItem oTableItem)
        {
            // 一応TableItemを出力する
            oTableItem = new TableItem();

            // Same conversion as the ODBC overload, driven by ExcelFieldItem settings instead. The
            // item starts at its defaults and oValue is reused across reads.
            object oValue = null;

            // Excelフィールドごとにループ
            foreach (ExcelFieldItem oExcelField in oFieldSettings)
            {
                // 設定済みの連携項目の場合
                switch (oExcelField.Number)
                {
                    // A setting whose FieldName is empty is skipped, so an unlinked Excel column
                    // leaves the item's default value in place.
                    case EnumTableFieldNumber.ConversionValue:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            // A bad row number or an unknown column name throws from the DataTable
                            // indexers, and the exception reaches the caller.
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            // Null and DBNull both become an empty string. Any other cell keeps
                            // its ToString() text.
                            oTableItem.ConversionValue = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    // ConversionRange is read the same way as ConversionValue, but into its own
                    // property.
                    case EnumTableFieldNumber.ConversionRange:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.ConversionRange = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueA:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            // Letters map to fixed positions: ValueA to 0, ValueB to 1, and so on
                            // up to ValueJ at 9.
                            int nIndex = 0;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueB:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 1;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueC:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 2;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueD:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 3;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueE:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 4;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueF:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 5;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueG:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 6;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueH:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 7;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueI:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            int nIndex = 8;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    case EnumTableFieldNumber.ValueJ:
                        if (!string.IsNullOrEmpty(oExcelField.FieldName))
                        {
                            // Index 9 is the highest slot written, so Values needs ten entries.
                            int nIndex = 9;
                            oValue = oDataTable.Rows[nRecordNumber][oExcelField.FieldName];
                            oTableItem.Values[nIndex] = (oValue == null) ? string.Empty : oValue.ToString();
                        }
                        break;

                    default:
                        /*何もしない*/
                        break;
                }
            }
            // Forced to Equal for every row, since no setting maps to the condition.
            oTableItem.Condition = EnumTableCondition.Equal;
        }
        #endregion
    }
}
