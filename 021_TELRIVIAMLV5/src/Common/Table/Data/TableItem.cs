/*
 * Holds one row of a replacement table: a lookup value, an optional upper bound, a condition and
 * ten result cells. ParseFileFieldItem builds a row from one record of a delimited file using
 * 1-based column numbers. It treats missing columns as blanks and turns any parse error into
 * FileFormatException. GetStringValue and SetStringValue read and write any column by
 * EnumTableDataColumn, converting the condition to and from the texts = and <>. Property setters
 * raise NotifyPropertyChanged only on a changed value, and Clone copies the Values array so two
 * rows never share cells.
 */
using System;

using TELRIVIA.MLV5.Common.Table.Data;
using System.Xml.Serialization;
using System.IO;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// 変換テーブルアイテム
    /// </summary>
    [Serializable()]
    public class TableItem : MLDataBase
    {
        #region メンバー

        /// <summary>
        /// 変換値
        /// </summary>
        private string m_sConversionValue = string.Empty;

        /// <summary>
        /// 変換値レンジ
        /// </summary>
        private string m_sConversionRange = string.Empty;

        /// <summary>
        /// 検出条件
        /// </summary>
        private EnumTableCondition m_eCondition;

        /// <summary>
        /// 実行値
        /// </summary>
        private string[] m_oValues = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        #endregion


        #region プロパティ

        /// <summary>
        /// 変換値
        /// </summary>
        public string ConversionValue
        {
            get
            {
                return this.m_sConversionValue;
            }
            set
            {
                if (value != this.m_sConversionValue)
                {
                    this.m_sConversionValue = value;
                    this.NotifyPropertyChanged("ConversionValue");
                }
            }
        }


        /// <summary>
        /// 変換値レンジ
        /// </summary>
        public string ConversionRange
        {
            get
            {
                return this.m_sConversionRange;
            }
            set
            {
                if (value != this.m_sConversionRange)
                {
                    this.m_sConversionRange = value;
                    this.NotifyPropertyChanged("ConversionRange");
                }
            }
        }

        
        /// <summary>
        /// 数値化した変換値レンジ
        /// </summary>
        [XmlIgnore]
        public int NumericConversionRange
        {
            get
            {
                // Non-numeric, empty, null or out-of-range text gives 0, so a result of 0 cannot
                // tell a real zero from bad input.
                int intRange = 0;
                int.TryParse(ConversionRange, out intRange);
                return intRange;
            }
        }


        /// <summary>
        /// 検出条件
        /// </summary>
        public EnumTableCondition Condition
        {
            get
            {
                return this.m_eCondition;
            }
            set
            {
                if (value != this.m_eCondition)
                {
                    this.m_eCondition = value;
                    this.NotifyPropertyChanged("Condition");
                }
            }
        }


        /// <summary>
        /// 実行値リスト
        /// </summary>
        public string[] Values
        {
            get
            {
                return this.m_oValues;
            }
            set
            {
                // Replacing the whole array notifies, but writing one element (as
                // ParseFileFieldItem and SetStringValue do) bypasses this setter and sends no
                // notification. An array shorter than ten makes those element writes fail.
                if (value != this.m_oValues)
                {
                    this.m_oValues = value;
                    this.NotifyPropertyChanged("Values");
                }
            }
        }
        #endregion


        #region インターフェイス
        /// <summary>
        /// クローンの作成
        /// </summary>
        /// <returns>作成したクローン</returns>
        public override object Clone()
        {
            // Array.Clone makes a new array holding the same string references; strings are
            // immutable, so editing a cell of the copy leaves this row unchanged.
            TableItem tableItem = new TableItem()
            {
                Condition = this.Condition,
                ConversionRange = this.ConversionRange,
                ConversionValue = this.ConversionValue,
            };

            if (this.Values != null)
            {
                tableItem.Values = this.Values.Clone() as string[];
            }
            else
            {
                tableItem.Values = null;
            }

            return tableItem;
        }

        #endregion


        #region パブリックメソッド

        /// <summary>
        /// 置換テーブルファイルの最長サイズを取得
        /// </summary>
        /// <returns>置換テーブルファイルの最長サイズ</returns>
        public static int GetMaxByteLength()
        {
            //変換値
            // 9999  ※半角英数記号9999文字
            return 9999;
        }

        /// <summary>
        /// テーブルファイルから読み込むフィールドを格納する
        ///  パース単位は、TableItem単位とする。
        /// </summary>
        /// <param name="FileFields">ファイルから読み込んんフィールドの値</param>
        /// <param name="ConversionValueField">変換値の列</param>
        /// <param name="ConversionRangeField">変換値レンジの列</param>
        /// <param name="ConditionField">条件追加の列</param>
        /// <param name="ValueFields">値の列</param>
        /// <returns>パースしたTableItem情報</returns>
        public static TableItem ParseFileFieldItem(string[] FileFields, int ConversionValueField, int ConversionRangeField, int ConditionField, int[] ValueFields)
        {
            //----------									
            // 変数化
            TableItem tableUnit = new TableItem();

            // Each column is copied only if CanGetFieldData finds it, so absent or unconfigured
            // columns keep their defaults. For example record {10, 20, =, X} with value column 1,
            // range column 2, condition column 3 and ValueFields[0] = 4 gives value 10, range 20,
            // Equal and Values[0] = X.
            try
            {
                //----------
                // 変換値
                if (tableUnit.CanGetFieldData(FileFields, ConversionValueField))
                {
                    tableUnit.ConversionValue = tableUnit.GetFieldData(FileFields, ConversionValueField);
                }
                //----------
                // 変換値レンジ
                if (tableUnit.CanGetFieldData(FileFields, ConversionRangeField))
                {
                    tableUnit.ConversionRange = tableUnit.GetFieldData(FileFields, ConversionRangeField);
                }
                //----------
                // 条件
                if (tableUnit.CanGetFieldData(FileFields, ConditionField))
                {
                    // The condition text must be exactly = or <>; anything else, including an
                    // empty or padded cell, throws.
                    tableUnit.Condition = tableUnit.GetCondition(tableUnit.GetFieldData(FileFields, ConditionField));
                }
                //----------
                // 値A～J
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[0]))
                {
                    // ValueFields must hold at least ten column numbers, and a shorter or null
                    // array throws here; a number of 0 or less leaves that cell empty.
                    tableUnit.Values[0] = tableUnit.GetFieldData(FileFields, ValueFields[0]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[1]))
                {
                    tableUnit.Values[1] = tableUnit.GetFieldData(FileFields, ValueFields[1]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[2]))
                {
                    tableUnit.Values[2] = tableUnit.GetFieldData(FileFields, ValueFields[2]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[3]))
                {
                    tableUnit.Values[3] = tableUnit.GetFieldData(FileFields, ValueFields[3]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[4]))
                {
                    tableUnit.Values[4] = tableUnit.GetFieldData(FileFields, ValueFields[4]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[5]))
                {
                    tableUnit.Values[5] = tableUnit.GetFieldData(FileFields, ValueFields[5]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[6]))
                {
                    tableUnit.Values[6] = tableUnit.GetFieldData(FileFields, ValueFields[6]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[7]))
                {
                    tableUnit.Values[7] = tableUnit.GetFieldData(FileFields, ValueFields[7]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[8]))
                {
                    tableUnit.Values[8] = tableUnit.GetFieldData(FileFields, ValueFields[8]);
                }
                if (tableUnit.CanGetFieldData(FileFields, ValueFields[9]))
                {
                    tableUnit.Values[9] = tableUnit.GetFieldData(FileFields, ValueFields[9]);
                }

                //----------
                // 戻り値設定
                return tableUnit;
            }
            catch
            {
                // Every failure in the block, whatever its type, is rethrown as
                // FileFormatException; SearchTableFile catches it and skips the record.
                throw new FileFormatException();
            }
        }

        /// <summary>
        /// 文字列換算値を取得
        /// </summary>
        /// <param name="Column">対象カラム</param>
        /// <returns>文字列換算値</returns>
        public string GetStringValue(EnumTableDataColumn Column)
        {
            //----------
            // メンバ変数
            EnumTableCell tableCell = EnumTableCell.A;

            //----------
            // カラム別に設定値を返す
            switch (Column)
            {
                // The first three columns return directly; ValueA to ValueJ only choose a cell and
                // go on to the shared bounds check below.
                case EnumTableDataColumn.ConversionValue:
                    {
                        // 変換値を返す
                        return this.ConversionValue;
                    }
                case EnumTableDataColumn.ConversionRange:
                    {
                        // 変換値レンジを返す
                        return this.ConversionRange;
                    }
                // GetCondition throws for a condition value other than Equal or NotEqual.
                case EnumTableDataColumn.Condition:
                    {
                        // 条件を文字列変換して返す
                        return this.GetCondition(this.Condition);
                    }
                case EnumTableDataColumn.ValueA:
                    {
                        tableCell = EnumTableCell.A;
                        break;
                    }
                case EnumTableDataColumn.ValueB:
                    {
                        tableCell = EnumTableCell.B;
                        break;
                    }
                case EnumTableDataColumn.ValueC:
                    {
                        tableCell = EnumTableCell.C;
                        break;
                    }
                case EnumTableDataColumn.ValueD:
                    {
                        tableCell = EnumTableCell.D;
                        break;
                    }
                case EnumTableDataColumn.ValueE:
                    {
                        tableCell = EnumTableCell.E;
                        break;
                    }
                case EnumTableDataColumn.ValueF:
                    {
                        tableCell = EnumTableCell.F;
                        break;
                    }
                case EnumTableDataColumn.ValueG:
                    {
                        tableCell = EnumTableCell.G;
                        break;
                    }
                case EnumTableDataColumn.ValueH:
                    {
                        tableCell = EnumTableCell.H;
                        break;
                    }
                case EnumTableDataColumn.ValueI:
                    {
                        tableCell = EnumTableCell.I;
                        break;
                    }
                case EnumTableDataColumn.ValueJ:
                    {
                        tableCell = EnumTableCell.J;
                        break;
                    }
                default:
                    {
                        // An unknown column throws instead of returning a default.
                        throw new InvalidOperationException();
                    }
            }

            //----------
            // 実行値を返す
            if (this.Values == null || this.Values.Length <= (int)tableCell)
            {
                // The cell enum cast to int is the index into Values, and a null or too short
                // array throws InvalidOperationException.
                throw new InvalidOperationException();
            }
            return this.Values[(int)tableCell];
        }


        /// <summary>
        /// 文字列値を設定
        /// </summary>
        /// <param name="Column">対象カラム</param>
        /// <param name="Value">対象値</param>
        public void SetStringValue(EnumTableDataColumn Column, string Value)
        {
            //----------
            // メンバ変数
            EnumTableCell tableCell = EnumTableCell.A;

            //----------
            // カラム別に値を設定する
            switch (Column)
            {
                // This mirrors GetStringValue: the three direct columns go through their notifying
                // setters, while ValueA to ValueJ write straight into Values.
                case EnumTableDataColumn.ConversionValue:
                    {
                        // 変換値を設定
                        this.ConversionValue = Value;
                        return;
                    }
                case EnumTableDataColumn.ConversionRange:
                    {
                        // 変換値レンジを設定
                        this.ConversionRange = Value;
                        return;
                    }
                case EnumTableDataColumn.Condition:
                    {
                        // 文字列を条件に変換して設定
                        this.Condition = this.GetCondition(Value);
                        // Text other than = or <> throws before the assignment, so the current
                        // condition is left unchanged.
                        return;
                    }
                case EnumTableDataColumn.ValueA:
                    {
                        tableCell = EnumTableCell.A;
                        break;
                    }
                case EnumTableDataColumn.ValueB:
                    {
                        tableCell = EnumTableCell.B;
                        break;
                    }
                case EnumTableDataColumn.ValueC:
                    {
                        tableCell = EnumTableCell.C;
                        break;
                    }
                case EnumTableDataColumn.ValueD:
                    {
                        tableCell = EnumTableCell.D;
                        break;
                    }
                case EnumTableDataColumn.ValueE:
                    {
                        tableCell = EnumTableCell.E;
                        break;
                    }
                case EnumTableDataColumn.ValueF:
                    {
                        tableCell = EnumTableCell.F;
                        break;
                    }
                case EnumTableDataColumn.ValueG:
                    {
                        tableCell = EnumTableCell.G;
                        break;
                    }
                case EnumTableDataColumn.ValueH:
                    {
                        tableCell = EnumTableCell.H;
                        break;
                    }
                case EnumTableDataColumn.ValueI:
                    {
                        tableCell = EnumTableCell.I;
                        break;
                    }
                case EnumTableDataColumn.ValueJ:
                    {
                        tableCell = EnumTableCell.J;
                        break;
                    }
                default:
                    {
                        throw new InvalidOperationException();
                    }
            }

            //----------
            // 実行値を設定する
            if (this.Values == null || this.Values.Length <= (int)tableCell)
            {
                throw new InvalidOperationException();
            }
            this.Values[(int)tableCell] = Value;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// ファイル格納中のフィールド情報から指定の番号のフィールドの値を取得できるかを判定する
        /// </summary>
        /// <param name="FileFields">テーブルファイルから１レコード分のデータ</param>
        /// <param name="FieldNumber">取得するフィールドの番号</param>
        /// <returns>取得可能かどうか</returns>
        private bool CanGetFieldData(string[] FileFields, int FieldNumber)
        {
            //----------
            // フィールド情報が未設定の場合は取れない
            if (FileFields == null || FileFields.Length < 1)
            {
                return false;
            }

            //----------
            // フィールドの番号が１未満の場合は取れない
            if (FieldNumber < 1)
            {
                // Field numbers are 1-based: with three fields, 3 is accepted (index 2), while 0
                // or 4 is rejected.
                return false;
            }

            //----------
            // フィールド数が足りない場合は取れない
            if (FileFields.Length < 1 || FileFields.Length < FieldNumber)
            {
                return false;
            }

            //----------
            // 終了
            return true;
        }

        /// <summary>
        /// 指定の番号のフィールドの値を取得
        /// </summary>
        /// <param name="FileFields">テーブルファイルから１レコード分のデータ</param>
        /// <param name="FieldNumber">取得するフィールドの番号</param>
        /// <returns>フィールドの値</returns>
        private string GetFieldData(string[] FileFields, int FieldNumber)
        {
            // This converts the 1-based number to an array index and does no bounds check itself,
            // so callers test with CanGetFieldData first.
            return FileFields[FieldNumber - 1];
        }


        /// <summary>
        /// 条件を文字列変換して返す
        /// </summary>
        /// <param name="Value">対象条件</param>
        /// <returns>文字列変換後条件</returns>
        private string GetCondition(EnumTableCondition Value)
        {
            //----------
            // 条件別に値を返す
            switch (Value)
            {
                // Only Equal and NotEqual have texts; any other value reaches the throw below.
                case EnumTableCondition.Equal:
                    {
                        // "="を返す
                        return "=";
                    }
                case EnumTableCondition.NotEqual:
                    {
                        // "<>"を返す
                        return "<>";
                    }
            }

            //----------
            // ここを通ることはない
            throw new InvalidOperationException();
        }


        /// <summary>
        /// 文字列を条件に変換して返す
        /// </summary>
        /// <param name="Value">対象文字列</param>
        /// <returns>変換後条件</returns>
        private EnumTableCondition GetCondition(string Value)
        {
            //----------
            // 文字列値別に値を返す
            switch (Value)
            {
                // The string switch compares exactly, so = with surrounding spaces or in another
                // character width is rejected.
                case "=":
                    {
                        // EnumTableCondition.Equalを返す
                        return EnumTableCondition.Equal;
                    }
                case "<>":
                    {
                        // EnumTableCondition.NotEqualを返す
                        return EnumTableCondition.NotEqual;
                    }
            }

            //----------
            // ここを通ることはない
            throw new InvalidOperationException();
        }

        #endregion
    }
}
