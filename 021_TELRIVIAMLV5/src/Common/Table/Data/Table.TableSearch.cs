/*
 * Represents one replacement table and looks up values in it. SearchTable picks a strategy by the
 * table's Type and returns a match status plus the text of a chosen result cell. ML tables scan
 * the in-memory DataRows and Compatible tables compare fixed 4096-byte padded strings. Comma and
 * Tab tables stream rows from a delimited file, Odbc tables query a database and Excel tables read
 * a worksheet. The ML and file paths share SearchTableItem, which applies InputType, the mask flag
 * and each row's condition; the first matching row wins, so row order decides the result. Clone
 * copies each settings object through its own Clone.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;


using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// テーブルデータ
    /// </summary>
    [Serializable()]
    public class Table : MLDataBase
    {
        #region メンバー

        /// <summary>
        /// テーブル名
        /// </summary>
        private string m_sName = string.Empty;

        /// <summary>
        /// テーブルタイプ
        /// </summary>
        private EnumTableType m_eType;

        /// <summary>
        /// 入力タイプ
        /// </summary>
        private EnumInputType m_eInputType;

        /// <summary>
        /// テーブルデータリスト
        /// </summary>
        private ArrayOfTableItem m_oDataRows = new ArrayOfTableItem();

        /// <summary>
        /// 検索に使用する列
        /// </summary>
        private ColumnSelection m_oColumnSelection = new ColumnSelection();

        /// <summary>
        /// ODBCデータベース設定
        /// </summary>
        private OdbcSettings m_oOdbcSettings = new OdbcSettings();

        /// <summary>
        /// 任意のファイル設定
        /// </summary>
        private FieldSettings m_oFieldSettings = new FieldSettings();

        /// <summary>
        /// 任意のファイルの文字解除フラグ
        /// </summary>
        private bool m_bIsMaskCharDisable;

        /// <summary>
        /// 任意のファイルの行末空白解除フラグ
        /// </summary>
        private bool m_bIsEndCharWhiteSpaceTrimmable;

        /// <summary>
        /// 任意のファイル(Microsoft Excel形式)の設定
        /// </summary>
        private ExcelSettings m_oExcelSettings = new ExcelSettings();

        #endregion

        #region プロパティ

        /// <summary>
        /// テーブル名
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// テーブルタイプ
        /// </summary>
        public EnumTableType Type
        {
            get
            {
                return this.m_eType;
            }
            set
            {
                if (value != this.m_eType)
                {
                    this.m_eType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }


        /// <summary>
        /// 入力タイプ
        /// </summary>
        public EnumInputType InputType
        {
            get
            {
                return this.m_eInputType;
            }
            set
            {
                if (value != this.m_eInputType)
                {
                    this.m_eInputType = value;
                    this.NotifyPropertyChanged("InputType");
                }
            }
        }


        /// <summary>
        /// 任意のファイルの文字解除フラグ
        /// </summary>
        public bool IsMaskCharDisable
        {
            get
            {
                return this.m_bIsMaskCharDisable;
            }
            set
            {
                if (value != this.m_bIsMaskCharDisable)
                {
                    this.m_bIsMaskCharDisable = value;
                    this.NotifyPropertyChanged("IsMaskCharDisable");
                }
            }
        }


        /// <summary>
        /// 任意のファイルの行末空白解除フラグ
        /// </summary>
        public bool IsEndCharWhiteSpaceTrimmable
        {
            get
            {
                return this.m_bIsEndCharWhiteSpaceTrimmable;
            }
            set
            {
                if (value != this.m_bIsEndCharWhiteSpaceTrimmable)
                {
                    this.m_bIsEndCharWhiteSpaceTrimmable = value;
                    this.NotifyPropertyChanged("IsEndCharWhiteSpaceTrimmable");
                }
            }
        }


        /// <summary>
        /// テーブルデータリスト
        /// </summary>
        public ArrayOfTableItem DataRows
        {
            get
            {
                return this.m_oDataRows;
            }
            set
            {
                if (value != this.m_oDataRows)
                {
                    this.m_oDataRows = value;
                    this.NotifyPropertyChanged("DataRows");
                }
            }
        }

        /// <summary>
        /// 設定されているレコード数
        /// </summary>
        [XmlIgnore]
        public int RecordCount
        {
            get
            {
                int iRow = 0;

                // A null row list counts as zero records instead of throwing; XmlIgnore keeps this
                // derived count out of serialized data.
                if (this.DataRows != null)
                {
                    iRow = this.DataRows.Count;
                }

                return iRow;
            }
        }

        /// <summary>
        /// 検索に使用する列
        /// </summary>
        public ColumnSelection ColumnSelection
        {
            get
            {
                return this.m_oColumnSelection;
            }
            set
            {
                if (value != this.m_oColumnSelection)
                {
                    this.m_oColumnSelection = value;
                    this.NotifyPropertyChanged("ColumnSelection");
                }
            }
        }
        
        /// <summary>
        /// ODBCデータベース設定
        /// </summary>
        public OdbcSettings OdbcSettings
        {
            get
            {
                return this.m_oOdbcSettings;
            }
            set
            {
                if (value != this.m_oOdbcSettings)
                {
                    this.m_oOdbcSettings = value;
                    this.NotifyPropertyChanged("OdbcSettings");
                }
            }
        }

        /// <summary>
        /// 任意のファイル設定
        /// </summary>
        public FieldSettings FieldSettings
        {
            get
            {
                return this.m_oFieldSettings;
            }
            set
            {
                if (value != this.m_oFieldSettings)
                {
                    this.m_oFieldSettings = value;
                    this.NotifyPropertyChanged("FieldSettings");
                }
            }
        }

        /// <summary>
        /// 任意のファイル(Microsoft Excel形式)　設定
        /// </summary>
        public ExcelSettings ExcelSettings
        {
            get
            {
                return this.m_oExcelSettings;
            }
            set
            {
                if (value != this.m_oExcelSettings)
                {
                    this.m_oExcelSettings = value;
                    this.NotifyPropertyChanged("ExcelSettings");
                }
            }
        }

        /// <summary>
        /// XmlSerializerの出力制御。
        /// </summary>
        public bool ShouldSerializeExcelSettings()
        {
            // XmlSerializer calls ShouldSerializeExcelSettings before writing ExcelSettings, and
            // false means the Excel settings are never written to XML. After deserialization the
            // table therefore holds the fresh ExcelSettings from the field initializer.
            return false;
        }

        #endregion

        #region 定数
        /// <summary>
        /// 定数の定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキーの定義
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// レコード数
                /// </summary>
                public struct RecordCount
                {
                    /// <summary>
                    /// なし
                    /// </summary>
                    public const string None = "RecordCount.None.Content";
                }
            }
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// クローンの作成
        /// </summary>
        /// <returns>作成したクローン</returns>
        public override object Clone()
        {
            // Scalar settings go through the new table's setters. Each reference member below is
            // then replaced by a copy from its own Clone instead of being shared, and a null
            // member stays null.
            Table table = new Table()
            {
                IsMaskCharDisable = this.IsMaskCharDisable,
                IsEndCharWhiteSpaceTrimmable = this.IsEndCharWhiteSpaceTrimmable,
                Name = this.Name,
                Type = this.Type,
                InputType = this.InputType
            };

            if (this.DataRows != null)
            {
                table.DataRows = this.DataRows.Clone() as ArrayOfTableItem;
            }
            else
            {
                table.DataRows = null;
            }

            if (this.ColumnSelection != null)
            {
                table.ColumnSelection = this.ColumnSelection.Clone() as ColumnSelection;
            }
            else
            {
                table.ColumnSelection = null;
            }

            if (this.OdbcSettings != null)
            {
                table.OdbcSettings = this.OdbcSettings.Clone() as OdbcSettings;
            }
            else
            {
                table.OdbcSettings = null;
            }

            if (this.FieldSettings != null)
            {
                table.FieldSettings = this.FieldSettings.Clone() as FieldSettings;
            }
            else
            {
                table.FieldSettings = null;
            }

            if (this.ExcelSettings != null)
            {
                table.ExcelSettings = this.ExcelSettings.Clone() as ExcelSettings;
            }
            else
            {
                table.ExcelSettings = null;
            }

            return table;
        }


        #region 変換処理

        /// <summary>
        /// 置換テーブルを走査して値を検索します
        /// </summary>
        /// <param name="sTableFileFullPath">置換テーブルファイルのフルパス名</param>
        /// <param name="eTableCell">取得先のセル</param>
        /// <param name="sCompareValue">検索対象ベース値</param>
        /// <param name="oMLEncoding">制御コードの検出に使用するエンコード</param>
        /// <param name="sValue">検索対象ベース値がマッチした場合、取得先のセルで定義された値が返されます。それ以外の場合は、検索対象ベース値がそのまま返されます。</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTable(string sTableFileFullPath, EnumTableCell eTableCell, string sCompareValue, MLEncoding oMLEncoding, out string sValue)
        {
            // If IsEndCharWhiteSpaceTrimmable is set, trailing half-width spaces are removed before
            // any lookup; otherwise nothing is trimmed. For example "AB\t " becomes "AB\t" with the
            // flag and stays "AB\t " without it.
            if (!string.IsNullOrEmpty(sCompareValue))
            {
                sCompareValue = IsEndCharWhiteSpaceTrimmable ? sCompareValue.TrimEnd(' ') : sCompareValue;
            }

            // The output starts as the trimmed search value; when nothing matches, the ML,
            // Compatible and file branches leave it unchanged, so the caller gets its input back.
            sValue = sCompareValue;
            TableItem item;
            // This initial Error is returned as is only by the default branch, for a Type none of
            // the cases handle.
            EnumSearchResult intRtn = EnumSearchResult.Error;

            // 基準タイプの判定
            switch (this.Type)
            {
                // -----------------
                // ML置換テーブルの場合
                // -----------------
                case EnumTableType.ML:
                    // SearchTableML returns the first row of DataRows that SearchTableItem
                    // accepts.
                    intRtn = SearchTableML(sCompareValue, oMLEncoding, out item);

                    // 変換テーブルでマッチした場合は、対象セルの値を取得して返却する
                    if (intRtn == EnumSearchResult.Match)
                    {
                        // The cell enum is cast to an index into the row's Values array, which
                        // holds ten cells by default.
                        sValue = item.Values[(int)eTableCell];

                    }
                    return intRtn;

                // -------------------
                // 互換置換テーブルの場合
                // -------------------
                case EnumTableType.Compatible:
                    // The Compatible path uses its own padded-string comparison instead of
                    // SearchTableItem.
                    intRtn = SearchTableCompatible(sCompareValue, oMLEncoding, out item);

                    // 変換テーブルでマッチした場合は、対象セルの値を取得して返却する
                    if (intRtn == EnumSearchResult.Match)
                    {
                        sValue = item.Values[(int)eTableCell];
                    }

                    return intRtn;

                // -------------------
                // ODBCの場合
                // -------------------
                case EnumTableType.Odbc:
                    // The ODBC and Excel lookups write sValue themselves and start it as an empty
                    // string, so on any non-match the caller gets an empty string rather than the
                    // search value.
                    return SearchTableOdbc(eTableCell, sCompareValue, out sValue);

                // -------------------
                // カンマ区切りテーブル・タブ区切りの場合
                // -------------------
                case EnumTableType.Comma:
                case EnumTableType.Tab:
                    // Comma and Tab tables share one reader; SearchTableFile asks
                    // FieldSettings.GetDelimiteredCharacter for the separator that fits Type.
                    intRtn = SearchTableFile(sTableFileFullPath, sCompareValue, oMLEncoding, out item);

                    // 変換テーブルでマッチした場合は、対象セルの値を取得して返却する
                    if (intRtn == EnumSearchResult.Match)
                    {
                        sValue = item.Values[(int)eTableCell];
                    }

                    return intRtn;

                // -------------------
                // エクセルファイルの場合
                // -------------------
                case EnumTableType.Excel:
                    // Like the file path, the Excel path resolves a relative workbook path against
                    // sTableFileFullPath.
                    return SearchTableExcel(sTableFileFullPath, eTableCell, sCompareValue, out sValue);

                // -------------------
                // 定義なし
                // -------------------
                default:

                    // 変換テーブルでマッチせず
                    return intRtn;
            }
        }

        /// <summary>
        /// ML置換テーブルを走査して条件がマッチするテーブルを検索します
        /// </summary>
        /// <param name="sCompareValue">検索ベース値</param>
        /// <param name="oByteEncoding">マルチリンガル拡張文字セットを動作させているWindows PC上で動くWindows .NETアプリケーションの文字コードを取り扱うエンコード</param>
        /// <param name="oTableItem">条件がマッチする変換テーブル</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTableML(string sCompareValue, MLEncoding oByteEncoding, out TableItem oTableItem)
        {
            //----------										
            // 変数化
            oTableItem = null;

            //----------
            // テーブル数分ループ
            foreach (TableItem item in this.DataRows)
            {
                // Rows are tried in list order and the loop stops at the first Match, so an
                // earlier NotEqual row can take a value before a later Equal row is reached. An
                // empty list returns Unmatch.
                EnumSearchResult intRtn = SearchTableItem(item, sCompareValue, oByteEncoding);
                if (intRtn == EnumSearchResult.Match)
                {
                    oTableItem = item;
                    return intRtn;
                }
            }
            //----------
            // 戻り値設定
            return EnumSearchResult.Unmatch;
        }

        /// <summary>
        /// 互換タイプの変換テーブルを走査して条件がマッチするテーブルを検索します
        /// </summary>
        /// <param name="sCompareValue">検索ベース値</param>
        /// <param name="oMLEncoding">マルチリンガル拡張文字セットを動作させているWindows PC上で動くWindows .NETアプリケーションの文字コードを取り扱うエンコード</param>
        /// <param name="oTableItem">条件がマッチする変換テーブル</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTableCompatible(string sCompareValue, MLEncoding oMLEncoding, out TableItem oTableItem)
        {
            //----------										
            // 変数化
            oTableItem = null;
            // This stays empty for an InputType other than Numeric or Char; the item loop then
            // matches nothing and the method returns Unmatch.
            string sCompareValueDirect = string.Empty;

            //----------
            // 入力タイプ別に検索ベース値を編集
            switch (InputType)
            {
                case EnumInputType.Numeric:
                    {
                        //---------- 
                        // 数値の場合、 
                        // 検索ベース値がNULLの場合は、空文字をセットする
                        string sValueWork = sCompareValue;
                        // Numeric input is not rejected when empty: it becomes an empty string
                        // that pads to all spaces and fails to parse later, so it compares as 0.
                        // For example, an Equal row covering 0 to 5 matches an empty search.
                        if (string.IsNullOrEmpty(sValueWork))
                        {
                            sValueWork = string.Empty;
                        }

                        // 行末と行頭のスペースを除去
                        sValueWork = sValueWork.Trim(' ');
                        // 0 ～ 9 の数値以外を除去
                        sValueWork = LibString.SpanIncluding(sValueWork, "0123456789");
                        // 文字列数値を互換用の文字配列に変換
                        sCompareValueDirect = GetCompatibleData(sValueWork, oMLEncoding);
                    }
                    break;
                case EnumInputType.Char:
                    // NULLの場合は不一致
                    if (string.IsNullOrEmpty(sCompareValue))
                    {
                        return EnumSearchResult.Unmatch;
                    }

                    // 文字列数値を互換用の文字配列に変換
                    sCompareValueDirect = GetCompatibleData(sCompareValue, oMLEncoding);
                    break;
                default:
                    break;
            }

            //---------- 
            // テーブル数分ループ
            foreach (TableItem item in this.DataRows)
            {
                // 変換値と変換値レンジを互換用の文字配列に変換
                string sConversionValueDirect = GetCompatibleData(item.ConversionValue, oMLEncoding);
                // Padding makes every string 4096 bytes long, which is why the blank checks below
                // trim spaces first.
                string sConversionRangeDirect = GetCompatibleData(item.ConversionRange, oMLEncoding);

                //変換値が未設定の場合は、変換レンジをセットする
                if (string.IsNullOrEmpty(sConversionValueDirect.Trim(' ')))
                {
                    // Either bound left blank copies the other, so a row with only 5 as its value
                    // covers exactly 5 to 5.
                    sConversionValueDirect = sConversionRangeDirect;
                }
                // 変換レンジが未設定の場合は、変換値をセットする
                if (string.IsNullOrEmpty(sConversionRangeDirect.Trim(' ')))
                {
                    sConversionRangeDirect = sConversionValueDirect;
                }

                //---------- 
                // 入力タイプ別に検索区間を算出
                switch (InputType)
                {
                    case EnumInputType.Numeric:
                        {
                            //---------- 
                            // 数値の場合、 
                            // マスク文字をワイルドカード変換する

                            if (!IsMaskCharDisable)
                            {
                                // With masking on, each ? widens the bounds digit by digit: value
                                // 1? becomes 10 and range 1? becomes 19, so a search for 15 falls
                                // inside.
                                sConversionValueDirect = sConversionValueDirect.Replace('?', '0');
                                sConversionRangeDirect = sConversionRangeDirect.Replace('?', '9');
                            }

                            double dblConvValue;
                            double dblConvRange;
                            double dblCompareVal;

                            // The padded strings end in spaces, which double.TryParse accepts as
                            // trailing white space; text that still fails to parse leaves the
                            // variable at 0.
                            double.TryParse(sConversionValueDirect, out dblConvValue);
                            double.TryParse(sConversionRangeDirect, out dblConvRange);
                            double.TryParse(sCompareValueDirect, out dblCompareVal);

                            //---------- 
                            //  数値に変換値が含まれる場合
                            if (dblCompareVal >= dblConvValue && dblCompareVal <= dblConvRange)
                            {
                                //  条件が一致の場合
                                if (item.Condition == EnumTableCondition.Equal)
                                {
                                    // Equal rows match inside the inclusive range and NotEqual
                                    // rows match outside it. A row whose condition does not fit
                                    // lets the loop go on to the next row.
                                    oTableItem = item;
                                    return EnumSearchResult.Match;
                                }

                            }
                            //---------- 
                            // 区間外の場合 
                            else
                            {
                                //  条件が不一致の場合
                                if (item.Condition == EnumTableCondition.NotEqual)
                                {
                                    oTableItem = item;
                                    return EnumSearchResult.Match;
                                }
                            }

                            //----------
                            // END
                        }
                        break;
                    case EnumInputType.Char:
                        {
                            //---------- 
                            // 文字列の場合、 
                            // マスク文字をワイルドカード変換する

                            if (!IsMaskCharDisable)
                            {
                                // With masking on, ? in the lower bound becomes a space and in the
                                // upper bound becomes ﾟ, so A? covers A followed by any character
                                // from space up to that end character.
                                sConversionValueDirect = sConversionValueDirect.Replace('?', ' ');
                                //  文字の場合、終わりは255が仕様上のAscii文字(ﾟ)
                                sConversionRangeDirect = sConversionRangeDirect.Replace('?', 'ﾟ');
                            }

                            //---------- 
                            // 連続文の検索区間に含まれる場合
                            if ((oMLEncoding.CompareShiftJis(sCompareValueDirect, sConversionValueDirect) >= 0) &&
                                (oMLEncoding.CompareShiftJis(sCompareValueDirect, sConversionRangeDirect) <= 0))
                            {
                                //  条件が一致の場合
                                if (item.Condition == EnumTableCondition.Equal)
                                {
                                    // Both sides are padded to the same byte width before
                                    // CompareShiftJis. The bounds are inclusive, so a value equal
                                    // to either bound counts as inside.
                                    oTableItem = item;
                                    return EnumSearchResult.Match;
                                }
                            }
                            //---------- 
                            // 区間外の場合 
                            else
                            {
                                //  条件が不一致の場合
                                if (item.Condition == EnumTableCondition.NotEqual)
                                {
                                    oTableItem = item;
                                    return EnumSearchResult.Match;
                                }
                            }

                            //----------
                            // END
                        }
                        break;
                    default:
                        break;
                }
            }

            //----------
            // 戻り値設定
            return EnumSearchResult.Unmatch;
        }

        /// <summary>
        /// 取得先を走査して値をODBC経由で取得し、条件がマッチした項目を検索します
        /// </summary>
        /// <param name="eTableCell">取得先のセル</param>
        /// <param name="sCompareValue">検索対象ベース値</param>
        /// <param name="sValue">検索対象ベース値を元に取得した値</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTableOdbc(EnumTableCell eTableCell, string sCompareValue, out string sValue)
        {
            // sValue is empty on every exit except Match, including the Unmatch for an empty
            // search value.
            sValue = string.Empty;

            var odbcSetting = this.OdbcSettings;
            //----------									
            // 検索値がnullの場合には不一致
            if (String.IsNullOrEmpty(sCompareValue))
            {
                return EnumSearchResult.Unmatch;
            }
            
            //----------
            // ODBC経由でスキーマを読み込む
            DataSet oSchemaTable = new DataSet();
            // This flag is set when the ODBC call throws OdbcException, so that failure is
            // reported as ErrorODBC below. Other exception types are not caught and leave the
            // method once the finally block disposes the DataSet.
            bool isOdbcException = false;

            // GetFieldItem maps eTableCell to the configured column whose value is returned.
            // LibOdbc.CreateConnectionString assembles the connection from DataSource, UserName
            // and Password.
            try
            {
                // 取得対象先の項目を取得する。
                var fieldItem = odbcSetting.OdbcFields.GetFieldItem(eTableCell);

                // 接続文字列の作成
                var connString = LibOdbc.CreateConnectionString(odbcSetting.DataSource, odbcSetting.UserName, odbcSetting.Password);

                // SQLコマンドの作成（検索値の単一引用符はエスケープする）
                var sqlCommand = odbcSetting.SqlCommand.Replace("%1", sCompareValue.Replace("'", "''"));


                // Before this, every %1 in the SQL text was replaced by the search value with
                // single quotes doubled, so O'Neil becomes O''Neil. The using block closes the
                // connection even when the query throws.
                using (OdbcConnection connection = new OdbcConnection(connString))
                {
                    try
                    {
                        OdbcCommand odbcCommand = new OdbcCommand(sqlCommand, connection);

                        connection.Open();
                        // SequentialAccess reads each row's columns in order.
                        // LibOdbc.GetRowsDistinctColumns turns the reader into a DataTable named
                        // after OdbcSettings.TableName, and only then is the reader closed.
                        OdbcDataReader dataReader = odbcCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                        DataTable targetRows = LibOdbc.GetRowsDistinctColumns(dataReader, odbcSetting.TableName, -1);
                        
                        oSchemaTable.Tables.Add(targetRows);
                        dataReader.Close();
                    }
                    catch (OdbcException)
                    {
                        // When OdbcException is absorbed here, the DataSet holds no table and the
                        // check below yields ErrorODBC.
                        isOdbcException = true;
                    }
                }

                // A Match needs a query that did not fail, exactly one result table and a column
                // named as the mapped field.
                if (!isOdbcException && oSchemaTable.Tables.Count == 1 && oSchemaTable.Tables[0].Columns.Contains(fieldItem.FieldName))
                {

                    // Only the first returned row is used, in whatever order the query gives; an
                    // empty result gives ErrorODBC rather than Unmatch. A database NULL in that
                    // cell becomes an empty string through ToString.
                    if (oSchemaTable.Tables[0].Rows.Count >= 1)
                    {
                        // 値にする。
                        sValue = oSchemaTable.Tables[0].Rows[0][fieldItem.FieldName].ToString();

                        return EnumSearchResult.Match;
                    }
                    else
                    {
                        // 該当するデータが見つかりませんでした。
                        return EnumSearchResult.ErrorODBC;
                    }
                }
                else
                {
                    // データを取得できませんでした。
                    return EnumSearchResult.ErrorODBC;
                }
            }
            finally
            {
                // Disposing in finally covers every return and any exception that gets past the
                // inner catch.
                oSchemaTable.Dispose();
            }
        }

        /// <summary>
        /// 互換タイプ・非互換タイプ共通のテーブルを走査して条件がマッチするテーブルを検索します
        /// </summary>
        /// <param name="sTableFileFullPath">置換テーブルファイルのフルパス名</param>
        /// <param name="sCompareValue">検索ベース値</param>
        /// <param name="oByteEncoding">マルチリンガル拡張文字セットを動作させているWindows PC上で動くWindows .NETアプリケーションの文字コードを取り扱うエンコード</param>
        /// <param name="oTableItem">条件がマッチする変換テーブル</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTableFile(string sTableFileFullPath, string sCompareValue, MLEncoding oByteEncoding, out TableItem oTableItem)
        {
            //----------										
            // 変数化
            oTableItem = null;
            // Any exception not handled per record, for example while resolving the path or
            // opening the reader, becomes Error.
            try
            {
                //----------
                // ファイル名の取得
                string stableFileName = this.FieldSettings.FileName;
                // 取得したファイル名がドライブからのフルパス名ではない
                if (!Path.IsPathRooted(stableFileName))
                {
                    //----------
                    // フルパス名を求める
                    stableFileName = LibString.GetRootedPathFromBasePath(sTableFileFullPath, stableFileName);
                }
                //----------
                // ファイルが存在するかどうか
                if (!System.IO.File.Exists(stableFileName))
                {
                    //----------
                    // 存在しない
                    return EnumSearchResult.NotExistTable;
                }

                // A relative FieldSettings.FileName was resolved against sTableFileFullPath above,
                // and a missing file gives NotExistTable before anything is opened. The file is
                // read again from the top on every call.
                using (CustomStreamReader oCsvReader = new CustomStreamReader(stableFileName, LibString.GetEncoding(this.FieldSettings.EncodingType)))
                {
                    oCsvReader.DelimiteredCharacter = FieldSettings.GetDelimiteredCharacter(this.Type);
                    oCsvReader.QuotedCharacter = '"';
                    oCsvReader.HasFieldsEnclosedInQuotes = true;
                    // With TrimWhiteSpace off, spaces around a cell are kept, so a condition cell
                    // such as " =" is not one of the accepted texts. ParseFileFieldItem then
                    // throws for it and that record is skipped.
                    oCsvReader.TrimWhiteSpace = false;

                    // lineNo counts records read, not physical lines; with IsHeaderRecord set,
                    // only the first record is read and discarded.
                    int lineNo = 0;
                    //----------
                    // ループ
                    while (!oCsvReader.EndOfData)
                    {
                        lineNo++;
                        if (lineNo < 2 && this.FieldSettings.IsHeaderRecord)
                        {
                            // ヘッダレコードの場合は、スキップする
                            oCsvReader.ReadFields();
                        }
                        else
                        {
                            // ParseFileFieldItem turns the record into a TableItem using the
                            // 1-based column numbers from FieldSettings. A record that fails to
                            // parse throws and the catch below skips it, so one bad line does not
                            // stop the scan.
                            try
                            {
                                //----------
                                // 変換ファイルから１行切り出して変換テーブルに格納
                                TableItem item = TableItem.ParseFileFieldItem(
                                    oCsvReader.ReadFields(),
                                    this.FieldSettings.ConversionValueField,
                                    this.FieldSettings.ConversionRangeField,
                                    this.FieldSettings.ConditionField,
                                    this.FieldSettings.ValueFields);


                                //----------
                                // 条件テーブルサーチ
                                EnumSearchResult intRtn = this.SearchTableItem(item, sCompareValue, oByteEncoding);
                                // The first matching record ends the scan and the using block
                                // disposes the reader; if no record matches, the whole file is
                                // read and Unmatch is returned.
                                if (intRtn == EnumSearchResult.Match)
                                {
                                    oTableItem = item;
                                    return intRtn;
                                }
                            }
                            catch (Exception)
                            {
                                //----------
                                // 書式エラーの行は読み飛ばす
                            }
                        }
                    }
                }
                //----------
                // 戻り値設定
                return EnumSearchResult.Unmatch;

            }
            catch (Exception)
            {
                //----------
                // 戻り値設定
                return EnumSearchResult.Error;
            }
        }

        /// <summary>
        /// 置換テーブルを走査して値をMicrosoft Excel形式で取得し、条件がマッチした項目を検索します
        /// </summary>
        /// <param name="sTableFileFullPath">テーブルファイルのフルパス名</param>
        /// <param name="eTableCell">取得先のセル</param>
        /// <param name="sCompareValue">検索対象ベース値</param>
        /// <param name="sValue">検索対象ベース値を元に取得した値</param>
        /// <returns>条件がマッチするかどうか</returns>
        public EnumSearchResult SearchTableExcel(string sTableFileFullPath, EnumTableCell eTableCell, string sCompareValue, out string sValue)
        {
            //----------										
            // 変数化
            sValue = string.Empty;

            //---------- 
            // 空文字だったら検索を行わない。
            if (string.IsNullOrEmpty(sCompareValue))
            {
                // An empty search value returns before the workbook is opened.
                return EnumSearchResult.Unmatch;
            }

            DataTable dataTable = new DataTable();
            // dataRows stays null if reading or filtering fails, which the check below reports as
            // ErrorExcel.
            DataRow[] dataRows = null;

            bool isException = false;

            // GetFieldItem runs outside the inner catch, so an exception there leaves the method
            // once finally has disposed the table.
            try
            {               
                // 取得対象先の項目を取得する。
                var fieldItem = this.ExcelSettings.ExcelFields.GetFieldItem(eTableCell);

                try
                {
                    //----------
                    // ファイル名の取得
                    string filePath = this.ExcelSettings.FileName;

                    // 取得したファイルパスがドライブからのフルパスではないならば
                    if (!Path.IsPathRooted(filePath))
                    {
                        // 元になるファイルパスからのパスを作る。
                        filePath = LibString.GetRootedPathFromBasePath(sTableFileFullPath, filePath);
                    }

                    // ExcelSettings.TableName and SetFirstRowDataAsFieldName are passed through
                    // unchanged to LibExcelReader.GetDataTable.
                    dataTable = LibExcelReader.GetDataTable(filePath, this.ExcelSettings.TableName, this.ExcelSettings.SetFirstRowDataAsFieldName);

                    if (dataTable != null)
                    {
                        // The key column is the Excel field whose Number is ConversionValue; the
                        // ?. operator leaves the name null when no such field is configured.
                        var conversionValueField = this.ExcelSettings.ExcelFields.FirstOrDefault(f => f.Number == EnumTableFieldNumber.ConversionValue);

                        var conversionValueFieldName = conversionValueField?.FieldName;


                        dataRows = dataTable.Select();

                        // Matching is an exact ordinal comparison of the key cell's text with the
                        // search value, so case and spaces matter and ranges, masks and conditions
                        // do not apply. For example a key cell 100 matches 100 but not 0100.
                        dataRows = dataRows.Where(o => string.Equals(o[conversionValueFieldName].ToString(), sCompareValue)).ToArray();
                    }
                }
                catch (Exception)
                {
                    //----------
                    // 見つからない
                    isException = true;
                }

                // A Match also needs the mapped result column to exist in the table.
                if (!isException && dataTable != null && dataTable.Columns.Contains(fieldItem.FieldName) && dataRows != null)
                {
                    // Only the first matching row is used; no matching row gives ErrorExcel, not
                    // Unmatch.
                    if (dataRows.Length > 0)
                    {
                        // 値にする。
                        var fieldValue = dataRows[0][fieldItem.FieldName];

                        // A DBNull cell becomes an empty string through ToString.
                        sValue = fieldValue.ToString();

                        // A result column may have a companion column named with the
                        // ___#FormatString#___ suffix. A non-blank format string there replaces
                        // the raw text with the result of LibExcelReader.GetFormattedValue on the
                        // cell value.
                        var formattedStringField = dataRows[0][fieldItem.FieldName + "___#FormatString#___"].ToString();

                        if (!string.IsNullOrWhiteSpace(formattedStringField))
                        {
                            sValue = LibExcelReader.GetFormattedValue(fieldValue, formattedStringField);
                        }

                        return EnumSearchResult.Match;
                    }
                    else
                    {
                        // 該当するデータが見つかりませんでした。
                        return EnumSearchResult.ErrorExcel;
                    }
                }
                else
                {
                    // データを取得できませんでした。
                    return EnumSearchResult.ErrorExcel;
                }
            }
            finally
            {
                // dataTable starts as an empty DataTable and may be replaced by the reader's
                // result or by null; the null-conditional call disposes whichever one is current.
                dataTable?.Dispose();
            }
        }

        #endregion

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 互換タイプ・非互換タイプ共通の互換データ値を取得
        ///  互換データが用意に対応していない為、任意長分の文字を埋める
        ///  互換データが4096Byte分あるので、４０９６Byteの配列を作成する
        /// </summary>
        /// <param name="sValue">対象値</param>
        /// <param name="oMLEncoding">エンコード</param>
        /// <returns></returns>
        private string GetCompatibleData(string sValue, MLEncoding oMLEncoding)
        {
            // Length is counted in bytes by the encoding, not in characters. A 3-byte value gets
            // 4093 spaces to reach 4096 bytes, and MidB then takes 4096 bytes from position 1, so
            // a longer value is cut to that size. The equal widths let CompareShiftJis compare any
            // two values position by position.
            int length = oMLEncoding.LenB(sValue);
            if (length < 4096)
            {
                sValue += new string(' ', 4096 - length);
            }
            return oMLEncoding.MidB(sValue, 1, 4096);
        }

        /// <summary>
        /// 互換タイプ・非互換タイプ共通の検索処理
        /// </summary>
        /// <param name="oItem">対象アイテム</param>
        /// <param name="sCompareValue">検索ベース値</param>
        /// <param name="oByteEncoding">バイトエンコーディング</param>
        /// <returns></returns>
        private EnumSearchResult SearchTableItem(TableItem oItem, string sCompareValue, MLEncoding oByteEncoding)
        {
            // Used by the ML and delimited-file paths: a blank ConversionRange means a
            // single-value test, otherwise LibString performs a range test.
            switch (InputType)
            {
                case EnumInputType.Numeric:
                    {
                        // Numeric rows do not reject an empty search value here; LibString decides
                        // how it compares.
                        if (string.IsNullOrEmpty(oItem.ConversionRange))
                        {
                            bool isEqual = LibString.CompareNumberEqual(sCompareValue, oItem.ConversionValue, oByteEncoding, true, true);

                            // Equal accepts a hit and NotEqual accepts a miss, and any other
                            // condition value never matches. For example a NotEqual row with value
                            // 5 matches a search for 7.
                            if ((oItem.Condition == EnumTableCondition.Equal && isEqual) ||
                                (oItem.Condition == EnumTableCondition.NotEqual && isEqual == false))
                            {
                                return EnumSearchResult.Match;
                            }
                        }
                        else
                        {
                            bool isWithin = LibString.CompareNumberWithinRange(sCompareValue, oItem.ConversionValue, oItem.ConversionRange, oByteEncoding, true, true);

                            if ((oItem.Condition == EnumTableCondition.Equal && isWithin) ||
                                (oItem.Condition == EnumTableCondition.NotEqual && isWithin == false))
                            {
                                return EnumSearchResult.Match;
                            }
                        }

                        return EnumSearchResult.Unmatch;
                    }
                case EnumInputType.Char:
                    {
                        // For character input an empty search value never matches, even against a
                        // NotEqual row.
                        if (string.IsNullOrEmpty(sCompareValue))
                        {
                            return EnumSearchResult.Unmatch;
                        }

                        if (string.IsNullOrEmpty(oItem.ConversionRange))
                        {
                            // Passing !IsMaskCharDisable turns mask-character handling on in
                            // LibString unless the table disables it.
                            bool isEqual = LibString.CompareStringEqual(sCompareValue, oItem.ConversionValue, !this.IsMaskCharDisable, oByteEncoding);

                            if ((oItem.Condition == EnumTableCondition.Equal && isEqual) ||
                                (oItem.Condition == EnumTableCondition.NotEqual && isEqual == false))
                            {
                                return EnumSearchResult.Match;
                            }
                        }
                        else
                        {
                            bool isWithin = LibString.CompareStringWithinRange(sCompareValue, oItem.ConversionValue, oItem.ConversionRange, !this.IsMaskCharDisable, oByteEncoding);

                            if ((oItem.Condition == EnumTableCondition.Equal && isWithin) ||
                                (oItem.Condition == EnumTableCondition.NotEqual && isWithin == false))
                            {
                                return EnumSearchResult.Match;
                            }
                        }

                        return EnumSearchResult.Unmatch;
                    }
                default:
                    // Any other InputType matches no row.
                    return EnumSearchResult.Unmatch;
            }
        }

        #endregion
    }
}
