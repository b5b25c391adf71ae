/*
 * Data classes for conversion tables: field mappings for Excel and ODBC sources, a named-table
 * collection that hands value searches to the matching table, per-column visibility flags, and
 * column settings for delimited files. Every data class here derives from MLDataBase or
 * MLDataCollectionBase and overrides Clone to build a fresh object. The collection clones add each
 * element's own Clone() result, so copies do not share elements with the original. Property
 * setters raise NotifyPropertyChanged only when the new value differs from the stored one. The two
 * field-item collections share one pattern: a fixed set of twelve field numbers, looked up either
 * by field number or by table cell A–J.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// ExcelFieldItemの配列
    /// </summary>
    [Serializable]
    public class ArrayOfExcelFieldItem : MLDataCollectionBase<ExcelFieldItem>
    {
        /// <summary>
        /// 自分を複製
        /// </summary>
        public override object Clone()
        {
            // The new collection is filled with each element's Clone() result, in the same order.
            // Editing an item in the copy leaves the original's ExcelFieldItem untouched. A null
            // element would throw at item.Clone().
            ArrayOfExcelFieldItem oArray = new ArrayOfExcelFieldItem();
            foreach (ExcelFieldItem item in this)
            {
                oArray.Add(item.Clone() as ExcelFieldItem);
            }
            return oArray;
        }

        /// <summary>
        /// 作業中のテーブルのフィールド番号に対応するフィールド配列を作成する
        /// </summary>
        public static ArrayOfExcelFieldItem CreateItemsOfTableFieldNumbers()
        {
            // Builds twelve items in this order: ConversionValue, ConversionRange, then ValueA
            // through ValueJ. Each item has only Number set, so every FieldName starts as the
            // empty string from the field initializer. The ODBC version below builds the same
            // numbers, so the two lists must be changed together.
            return new ArrayOfExcelFieldItem()
            {
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ConversionValue },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ConversionRange },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueA },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueB },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueC },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueD },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueE },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueF },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueG },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueH },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueI },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueJ },
            };
        }

        /// <summary>
        /// TableFieldNumberに対応したフィールド情報を取得
        /// </summary>
        /// <param name="eTableFieldNumber"></param>
        /// <returns></returns>
        public ExcelFieldItem GetFieldItem(EnumTableFieldNumber eTableFieldNumber)
        {
            // Returns the first item whose Number equals the argument, in collection order. If two
            // items share a number, the later one is never returned. If no item matches, the
            // result is null, so callers must check for null before using it.
            return this.Where(oItem => oItem.Number.Equals(eTableFieldNumber)).FirstOrDefault();
        }

        /// <summary>
        /// TableCellに対応したフィールド情報を取得
        /// </summary>
        /// <param name="eTableCell"></param>
        /// <returns></returns>
        public ExcelFieldItem GetFieldItem(EnumTableCell eTableCell)
        {
            // ValueA is both the mapping for cell A and the value kept when eTableCell matches
            // none of the ten cases. Any other cell value therefore resolves as if it were A.
            EnumTableFieldNumber eTableFieldNumber = EnumTableFieldNumber.ValueA;
            switch (eTableCell)
            {
                case EnumTableCell.A:
                    eTableFieldNumber = EnumTableFieldNumber.ValueA;
                    break;
                case EnumTableCell.B:
                    eTableFieldNumber = EnumTableFieldNumber.ValueB;
                    break;
                case EnumTableCell.C:
                    eTableFieldNumber = EnumTableFieldNumber.ValueC;
                    break;
                case EnumTableCell.D:
                    eTableFieldNumber = EnumTableFieldNumber.ValueD;
                    break;
                case EnumTableCell.E:
                    eTableFieldNumber = EnumTableFieldNumber.ValueE;
                    break;
                case EnumTableCell.F:
                    eTableFieldNumber = EnumTableFieldNumber.ValueF;
                    break;
                case EnumTableCell.G:
                    eTableFieldNumber = EnumTableFieldNumber.ValueG;
                    break;
                case EnumTableCell.H:
                    eTableFieldNumber = EnumTableFieldNumber.ValueH;
                    break;
                case EnumTableCell.I:
                    eTableFieldNumber = EnumTableFieldNumber.ValueI;
                    break;
                case EnumTableCell.J:
                    eTableFieldNumber = EnumTableFieldNumber.ValueJ;
                    break;
            }
            // Routes through the field-number overload, so a cell lookup also returns the first
            // match or null.
            return this.GetFieldItem(eTableFieldNumber);
        }
    }

    /// <summary>
    /// Excelフィールド情報
    /// </summary>
    [Serializable]
    public class ExcelFieldItem : MLDataBase
    {
        /// <summary>
        /// Starts as the empty string rather than null, so a fresh item's FieldName can be compared
        /// or displayed without a null check.
        /// </summary>
        private string m_sFieldName = string.Empty;
        private EnumTableFieldNumber m_eNumber;

        /// <summary>
        /// Number
        /// </summary>
        public EnumTableFieldNumber Number
        {
            get { return m_eNumber; }
            set
            {
                // The equality check means that assigning the same value raises no notification.
                // Every setter in this file follows the same rule.
                if (value != m_eNumber)
                {
                    m_eNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// FieldName
        /// </summary>
        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// 自分を複製
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy is built through the public setters, so NotifyPropertyChanged runs on the
            // new object for each value that differs from its defaults. The FieldName string is
            // shared, which is harmless because strings are immutable.
            return new ExcelFieldItem()
            {
                FieldName = this.FieldName,
                Number = this.Number
            };
        }
    }

    /// <summary>
    /// Excel設定情報
    /// </summary>
    [Serializable]
    public class ExcelSettings : MLDataBase
    {
        private string m_sFileName = string.Empty;
        private string m_sTableName = string.Empty;
        /// <summary>
        /// Defaults to true, so a new ExcelSettings treats the first row of data as field names
        /// until it is told otherwise.
        /// </summary>
        private bool m_bSetFirstRowDataAsFieldName = true;
        /// <summary>
        /// Starts as an empty collection, not null and not pre-filled. The twelve standard items
        /// exist only if CreateItemsOfTableFieldNumbers is assigned here.
        /// </summary>
        private ArrayOfExcelFieldItem m_oExcelFields = new ArrayOfExcelFieldItem();

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// テーブル名
        /// </summary>
        public string TableName
        {
            get { return m_sTableName; }
            set
            {
                if (value != m_sTableName)
                {
                    m_sTableName = value;
                    NotifyPropertyChanged("TableName");
                }
            }
        }

        /// <summary>
        /// Excelフィールド一覧
        /// </summary>
        public ArrayOfExcelFieldItem ExcelFields
        {
            get { return m_oExcelFields; }
            set
            {
                // This compares references, so only assigning a different collection instance
                // raises ExcelFields. Adding or editing items inside the current collection raises
                // nothing from this setter.
                if (value != m_oExcelFields)
                {
                    m_oExcelFields = value;
                    NotifyPropertyChanged("ExcelFields");
                }
            }
        }

        /// <summary>
        /// Excelデータの一行目をフィールド名に設定する
        /// </summary>
        public bool SetFirstRowDataAsFieldName
        {
            get { return m_bSetFirstRowDataAsFieldName; }
            set
            {
                if (value != m_bSetFirstRowDataAsFieldName)
                {
                    m_bSetFirstRowDataAsFieldName = value;
                    NotifyPropertyChanged("SetFirstRowDataAsFieldName");
                }
            }
        }

        /// <summary>
        /// 自分を複製
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new ExcelSettings()
            {
                FileName = this.FileName,
                TableName = this.TableName,
                SetFirstRowDataAsFieldName = this.SetFirstRowDataAsFieldName,
                ExcelFields = this.ExcelFields == null ? null : this.ExcelFields.Clone() as ArrayOfExcelFieldItem
            };
        }
    }

    /// <summary>
    /// OdbcFieldItemの配列
    /// </summary>
    [Serializable]
    public class ArrayOfOdbcFieldItem : MLDataCollectionBase<OdbcFieldItem>
    {
        /// <summary>
        /// 自分を複製
        /// </summary>
        public override object Clone()
        {
            // Same per-element cloning as the Excel collection: a new collection, each
            // OdbcFieldItem cloned, order kept.
            ArrayOfOdbcFieldItem oArray = new ArrayOfOdbcFieldItem();
            foreach (OdbcFieldItem item in this)
            {
                oArray.Add(item.Clone() as OdbcFieldItem);
            }
            return oArray;
        }

        /// <summary>
        /// 作業中のテーブルのフィールド番号に対応するフィールド配列を作成する
        /// </summary>
        public static ArrayOfOdbcFieldItem CreateItemsOfTableFieldNumbers()
        {
            // Must list the same twelve field numbers, in the same order, as
            // ArrayOfExcelFieldItem.CreateItemsOfTableFieldNumbers, so the two sources expose
            // matching fields.
            return new ArrayOfOdbcFieldItem()
            {
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ConversionValue },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ConversionRange },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueA },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueB },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueC },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueD },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueE },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueF },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueG },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueH },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueI },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueJ }
            };
        }

        /// <summary>
        /// TableFieldNumberに対応したフィールド情報を取得
        /// </summary>
        /// <param name="eTableFieldNumber"></param>
        /// <returns></returns>
        public OdbcFieldItem GetFieldItem(EnumTableFieldNumber eTableFieldNumber)
        {
            // Returns the first match in collection order, or null when no item carries that field
            // number.
            return this.Where(oItem => oItem.Number.Equals(eTableFieldNumber)).FirstOrDefault();
        }

        /// <summary>
        /// TableCellに対応したフィールド情報を取得
        /// </summary>
        /// <param name="eTableCell"></param>
        /// <returns></returns>
        public OdbcFieldItem GetFieldItem(EnumTableCell eTableCell)
        {
            // As in the Excel version, ValueA covers both cell A and any cell value outside A–J.
            EnumTableFieldNumber eTableFieldNumber = EnumTableFieldNumber.ValueA;
            switch (eTableCell)
            {
                case EnumTableCell.A:
                    eTableFieldNumber = EnumTableFieldNumber.ValueA;
                    break;
                case EnumTableCell.B:
                    eTableFieldNumber = EnumTableFieldNumber.ValueB;
                    break;
                case EnumTableCell.C:
                    eTableFieldNumber = EnumTableFieldNumber.ValueC;
                    break;
                case EnumTableCell.D:
                    eTableFieldNumber = EnumTableFieldNumber.ValueD;
                    break;
                case EnumTableCell.E:
                    eTableFieldNumber = EnumTableFieldNumber.ValueE;
                    break;
                case EnumTableCell.F:
                    eTableFieldNumber = EnumTableFieldNumber.ValueF;
                    break;
                case EnumTableCell.G:
                    eTableFieldNumber = EnumTableFieldNumber.ValueG;
                    break;
                case EnumTableCell.H:
                    eTableFieldNumber = EnumTableFieldNumber.ValueH;
                    break;
                case EnumTableCell.I:
                    eTableFieldNumber = EnumTableFieldNumber.ValueI;
                    break;
                case EnumTableCell.J:
                    eTableFieldNumber = EnumTableFieldNumber.ValueJ;
                    break;
            }
            return this.GetFieldItem(eTableFieldNumber);
        }
    }

    /// <summary>
    /// Tableの配列
    /// </summary>
    [Serializable]
    public class ArrayOfTable : MLDataCollectionBase<Table>
    {
        /// <summary>
        /// 自分を複製
        /// </summary>
        public override object Clone()
        {
            // Returns a new collection holding each Table's Clone() result, in the original order.
            ArrayOfTable oArray = new ArrayOfTable();
            foreach (Table item in this)
            {
                oArray.Add(item.Clone() as Table);
            }
            return oArray;
        }

        /// <summary>
        /// テーブル名でテーブルを取得
        /// </summary>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public Table GetTable(string sTableName)
        {
            // The == comparison is ordinal and case-sensitive, so "Table1" does not match
            // "table1". The first table with that name wins. The result is null when no table
            // matches.
            return this.Where(oItem => oItem.Name == sTableName).FirstOrDefault();
        }

        /// <summary>
        /// 配列内のTableから全てのNameを取り出して戻す
        /// </summary>
        /// <returns></returns>
        public List<string> GetNames()
        {
            // Returns one entry per table in collection order. Duplicate and null names are kept
            // as they are.
            return this.Select(oItem => oItem.Name).ToList();
        }

        /// <summary>
        /// テーブルから変換値を検索する
        /// </summary>
        /// <param name="sTableFileFullPath">テーブルファイルフルパス</param>
        /// <param name="sTableName">テーブル名</param>
        /// <param name="eTableCell">テーブルデータ列</param>
        /// <param name="sCompareValue">比較文字列</param>
        /// <param name="oMLEncoding">エンコード</param>
        /// <param name="sValue">変換値</param>
        /// <returns>検索結果</returns>
        public EnumSearchResult SearchTable(string sTableFileFullPath, string sTableName, EnumTableCell eTableCell, string sCompareValue, MLEncoding oMLEncoding, out string sValue)
        {
            // The out parameter must be assigned on every path. The NotExistTable return therefore
            // hands back an empty string rather than an unassigned value.
            sValue = string.Empty;

            // The name lookup decides which result is possible. With no match, the result is
            // NotExistTable and sValue stays empty. Otherwise both the result and sValue come
            // entirely from that table's SearchTable.
            Table oTable = this.GetTable(sTableName);
            if (oTable == null)
            {
                return EnumSearchResult.NotExistTable;
            }

            return oTable.SearchTable(sTableFileFullPath, eTableCell, sCompareValue, oMLEncoding, out sValue);
        }
    }

    /// <summary>
    /// TableItemの配列
    /// </summary>
    [Serializable]
    public class ArrayOfTableItem : MLDataCollectionBase<TableItem>
    {
        /// <summary>
        /// 自分を複製
        /// </summary>
        public override object Clone()
        {
            // Same per-element cloning for TableItem: a new collection, each element cloned, order
            // kept.
            ArrayOfTableItem oArray = new ArrayOfTableItem();
            foreach (TableItem item in this)
            {
                oArray.Add(item.Clone() as TableItem);
            }
            return oArray;
        }
    }

    /// <summary>
    /// 表示するカラムの選択情報
    /// </summary>
    [Serializable]
    public class ColumnSelection : MLDataBase
    {
        /// <summary>
        /// The three fixed columns (conversion value, conversion range and condition) are visible
        /// by default.
        /// </summary>
        private bool m_bIsConvValueVisibility = true;
        private bool m_bIsConvRangeVisibility = true;
        private bool m_bIsConditionVisibility = true;
        /// <summary>
        /// Ten flags are indexed by the numeric value of EnumTableCell, one per cell A–J. The first
        /// five start visible and the last five hidden.
        /// </summary>
        private bool[] m_bIsValueVisibility = new bool[10] { true, true, true, true, true, false, false, false, false, false };

        /// <summary>
        /// 変換値フィールドを表示するか
        /// </summary>
        public bool IsConvValueVisibility
        {
            get { return m_bIsConvValueVisibility; }
            set
            {
                if (value != m_bIsConvValueVisibility)
                {
                    m_bIsConvValueVisibility = value;
                    NotifyPropertyChanged("IsConvValueVisibility");
                }
            }
        }

        /// <summary>
        /// 変換範囲フィールドを表示するか
        /// </summary>
        public bool IsConvRangeVisibility
        {
            get { return m_bIsConvRangeVisibility; }
            set
            {
                if (value != m_bIsConvRangeVisibility)
                {
                    m_bIsConvRangeVisibility = value;
                    NotifyPropertyChanged("IsConvRangeVisibility");
                }
            }
        }

        /// <summary>
        /// 条件フィールドを表示するか
        /// </summary>
        public bool IsConditionVisibility
        {
            get { return m_bIsConditionVisibility; }
            set
            {
                if (value != m_bIsConditionVisibility)
                {
                    m_bIsConditionVisibility = value;
                    NotifyPropertyChanged("IsConditionVisibility");
                }
            }
        }

        /// <summary>
        /// Ａ～Ｊフィールドの表示・非表示
        /// </summary>
        public bool[] IsValueVisibility
        {
            get { return m_bIsValueVisibility; }
            set
            {
                // This compares references, so only assigning a different array raises
                // IsValueVisibility. Changing an element inside the current array, as the
                // EnumTableCell setter does, raises nothing here.
                if (value != m_bIsValueVisibility)
                {
                    m_bIsValueVisibility = value;
                    NotifyPropertyChanged("IsValueVisibility");
                }
            }
        }

        /// <summary>
        /// 自分を複製
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Copies the three fixed flags through their setters on a new ColumnSelection.
            ColumnSelection oColumnSelection = new ColumnSelection()
            {
                IsConvRangeVisibility = this.IsConvRangeVisibility,
                IsConvValueVisibility = this.IsConvValueVisibility,
                IsConditionVisibility = this.IsConditionVisibility,
            };
            // The flag array is copied with Array.Clone, so toggling a cell on the copy does not
            // change the original. A null array stays null.
            if (this.IsValueVisibility != null)
            {
                oColumnSelection.IsValueVisibility = this.IsValueVisibility.Clone() as bool[];
            }
            else
            {
                oColumnSelection.IsValueVisibility = null;
            }
            return oColumnSelection;
        }

        /// <summary>
        /// 一般フィールドの番号から表示・非表示の状態を取得する
        /// </summary>
        /// <param name="Column"></param>
        /// <returns></returns>
        public bool GetColumnVisibility(EnumTableDataColumn Column)
        {
            // Each EnumTableDataColumn maps either to one of the three fixed flags or, for
            // ValueA–ValueJ, to the matching cell in the flag array. Any other column value throws
            // InvalidOperationException.
            switch (Column)
            {
                case EnumTableDataColumn.ConversionValue:
                    return this.IsConvValueVisibility;

                case EnumTableDataColumn.ConversionRange:
                    return this.IsConvRangeVisibility;

                case EnumTableDataColumn.Condition:
                    return this.IsConditionVisibility;

                // Going through the EnumTableCell overload means the cell columns share its null
                // and bounds checks.
                case EnumTableDataColumn.ValueA:
                    return GetColumnVisibility(EnumTableCell.A);

                case EnumTableDataColumn.ValueB:
                    return GetColumnVisibility(EnumTableCell.B);

                case EnumTableDataColumn.ValueC:
                    return GetColumnVisibility(EnumTableCell.C);

                case EnumTableDataColumn.ValueD:
                    return GetColumnVisibility(EnumTableCell.D);

                case EnumTableDataColumn.ValueE:
                    return GetColumnVisibility(EnumTableCell.E);

                case EnumTableDataColumn.ValueF:
                    return GetColumnVisibility(EnumTableCell.F);

                case EnumTableDataColumn.ValueG:
                    return GetColumnVisibility(EnumTableCell.G);

                case EnumTableDataColumn.ValueH:
                    return GetColumnVisibility(EnumTableCell.H);

                case EnumTableDataColumn.ValueI:
                    return GetColumnVisibility(EnumTableCell.I);

                case EnumTableDataColumn.ValueJ:
                    return GetColumnVisibility(EnumTableCell.J);

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Ａ～Ｊフィールドの番号から表示・非表示の状態を取得する
        /// </summary>
        /// <param name="Column"></param>
        /// <returns></returns>
        public bool GetColumnVisibility(EnumTableCell Column)
        {
            // Throws InvalidOperationException, not IndexOutOfRangeException, when the array is
            // null, the cell value is negative, or the value is at or past the array's length. For
            // example, after IsValueVisibility is set to a five-element array, any cell whose
            // numeric value is 5 or more throws here.
            if (this.IsValueVisibility == null || Column < 0 || this.IsValueVisibility.Length <= (int)Column)
            {
                throw new InvalidOperationException();
            }
            return this.IsValueVisibility[(int)Column];
        }

        /// <summary>
        /// 一般フィールドの番号から表示・非表示の状態を設定する
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="IsVisible"></param>
        public void SetColumnVisibility(EnumTableDataColumn Column, bool IsVisible)
        {
            // Mirrors GetColumnVisibility: fixed columns go through their notifying setters,
            // ValueA–ValueJ go to the cell overload, and any other value throws
            // InvalidOperationException.
            switch (Column)
            {
                case EnumTableDataColumn.ConversionValue:
                    this.IsConvValueVisibility = IsVisible;
                    break;

                case EnumTableDataColumn.ConversionRange:
                    this.IsConvRangeVisibility = IsVisible;
                    break;

                case EnumTableDataColumn.Condition:
                    this.IsConditionVisibility = IsVisible;
                    break;

                case EnumTableDataColumn.ValueA:
                    SetColumnVisibility(EnumTableCell.A, IsVisible);
                    break;

                case EnumTableDataColumn.ValueB:
                    SetColumnVisibility(EnumTableCell.B, IsVisible);
                    break;

                case EnumTableDataColumn.ValueC:
                    SetColumnVisibility(EnumTableCell.C, IsVisible);
                    break;

                case EnumTableDataColumn.ValueD:
                    SetColumnVisibility(EnumTableCell.D, IsVisible);
                    break;

                case EnumTableDataColumn.ValueE:
                    SetColumnVisibility(EnumTableCell.E, IsVisible);
                    break;

                case EnumTableDataColumn.ValueF:
                    SetColumnVisibility(EnumTableCell.F, IsVisible);
                    break;

                case EnumTableDataColumn.ValueG:
                    SetColumnVisibility(EnumTableCell.G, IsVisible);
                    break;

                case EnumTableDataColumn.ValueH:
                    SetColumnVisibility(EnumTableCell.H, IsVisible);
                    break;

                case EnumTableDataColumn.ValueI:
                    SetColumnVisibility(EnumTableCell.I, IsVisible);
                    break;

                case EnumTableDataColumn.ValueJ:
                    SetColumnVisibility(EnumTableCell.J, IsVisible);
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Ａ～Ｊフィールドの番号から表示・非表示の状態を設定する
        /// </summary>
        /// <param name="Column"></param>
        /// <param name="IsVisible"></param>
        public void SetColumnVisibility(EnumTableCell Column, bool IsVisible)
        {
            // Applies the same null, negative and length checks as the getter before writing.
            if (this.IsValueVisibility == null || Column < 0 || this.IsValueVisibility.Length <= (int)Column)
            {
                throw new InvalidOperationException();
            }
            // Writes the element in place. The IsValueVisibility setter is not used, so no
            // IsValueVisibility notification is raised for this change.
            this.IsValueVisibility[(int)Column] = IsVisible;
        }
    }

    /// <summary>
    /// フィールド設定情報
    /// </summary>
    [Serializable]
    public class FieldSettings : MLDataBase
    {
        /// <summary>
        /// ファイル定義情報
        /// </summary>
        public class Const
        {
            /// <summary>
            /// ファイル定義情報
            /// </summary>
            public struct FileFormat
            {
                /// <summary>
                /// 文字列値で使用する引用符
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public const char QuotedChar = '\"';
                /// <summary>
                /// フィールド値が引用符で囲まれているかどうかを示す値
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public const bool HasFieldsEnclosedInQuotes = true;
                /// <summary>
                /// 引用符をすべてのフィールドに挿入するかを示す値
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public const bool AddQuateMarkAllField = false;
                /// <summary>
                /// タブ・スペースを除去するかを示す値
                /// </summary>
                [System.Xml.Serialization.XmlIgnore]
                public const bool IsTrimSpaceTab = false;
            }
        }

        /// <summary>
        /// FileName starts empty. EncodingType holds default(EnumEncodingType) until it is set.
        /// IsHeaderRecord starts false, and the three single-column numbers start at 0.
        /// </summary>
        private string m_sFileName = string.Empty;
        private EnumEncodingType m_eEncodingType;
        private bool m_bIsHeaderRecord;
        private int m_nConversionValueField;
        private int m_nConversionRangeField;
        private int m_nConditionField;
        /// <summary>
        /// Ten column numbers, one per cell A–J, all starting at -1. This differs from the 0 that
        /// the three single-column fields start with.
        /// </summary>
        private int[] m_oValueFields = new int[10] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// ファイルエンコードタイプ
        /// </summary>
        public EnumEncodingType EncodingType
        {
            get { return m_eEncodingType; }
            set
            {
                if (value != m_eEncodingType)
                {
                    m_eEncodingType = value;
                    NotifyPropertyChanged("EncodingType");
                }
            }
        }

        /// <summary>
        /// ヘッダーの有無
        /// </summary>
        public bool IsHeaderRecord
        {
            get { return m_bIsHeaderRecord; }
            set
            {
                if (value != m_bIsHeaderRecord)
                {
                    m_bIsHeaderRecord = value;
                    NotifyPropertyChanged("IsHeaderRecord");
                }
            }
        }

        /// <summary>
        /// 変換値フィールドの列
        /// </summary>
        public int ConversionValueField
        {
            get { return m_nConversionValueField; }
            set
            {
                if (value != m_nConversionValueField)
                {
                    m_nConversionValueField = value;
                    NotifyPropertyChanged("ConversionValueField");
                }
            }
        }

        /// <summary>
        /// 変換範囲フィールドの列
        /// </summary>
        public int ConversionRangeField
        {
            get { return m_nConversionRangeField; }
            set
            {
                if (value != m_nConversionRangeField)
                {
                    m_nConversionRangeField = value;
                    NotifyPropertyChanged("ConversionRangeField");
                }
            }
        }

        /// <summary>
        /// 条件フィールドの行数
        /// </summary>
        public int ConditionField
        {
            get { return m_nConditionField; }
            set
            {
                if (value != m_nConditionField)
                {
                    m_nConditionField = value;
                    NotifyPropertyChanged("ConditionField");
                }
            }
        }

        /// <summary>
        /// Ａ～Ｊフィールドの列
        /// </summary>
        public int[] ValueFields
        {
            get { return m_oValueFields; }
            set
            {
                // This compares references, so editing elements of the current array raises no
                // ValueFields notification. Only assigning a different array does.
                if (value != m_oValueFields)
                {
                    m_oValueFields = value;
                    NotifyPropertyChanged("ValueFields");
                }
            }
        }

        /// <summary>
        /// 自分を複製
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Copies the scalar settings through their setters on a new FieldSettings.
            FieldSettings oFieldSettings = new FieldSettings()
            {
                ConditionField = this.ConditionField,
                ConversionRangeField = this.ConversionRangeField,
                ConversionValueField = this.ConversionValueField,
                FileName = this.FileName,
                IsHeaderRecord = this.IsHeaderRecord,
                EncodingType = this.EncodingType
            };
            // The column array is copied with Array.Clone, so editing the copy's column numbers
            // leaves the original unchanged. A null array stays null.
            if (this.ValueFields != null)
            {
                oFieldSettings.ValueFields = this.ValueFields.Clone() as int[];
            }
            else
            {
                oFieldSettings.ValueFields = null;
            }
            return oFieldSettings;
        }

        /// <summary>
        /// ファイルの種類から区切り文字を求める
        /// </summary>
        /// <param name="TableType"></param>
        /// <returns></returns>
        public static char GetDelimiteredCharacter(EnumTableType TableType)
        {
            // EnumTableType.Comma gives ',' and EnumTableType.Tab gives '\t'. Every other table
            // type leaves the switch and throws InvalidOperationException.
            switch (TableType)
            {
                case EnumTableType.Comma:
                    return ',';
                case EnumTableType.Tab:
                    return '\t';
            }
            throw new InvalidOperationException();
        }
    }
}
