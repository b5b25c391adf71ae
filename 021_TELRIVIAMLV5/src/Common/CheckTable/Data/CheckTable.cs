/*
 * Stores one named check table, with its input type, mask and trim flags, rows of condition items
 * and column selection, and tests an input value against it. Each setter calls
 * NotifyPropertyChanged only when the new value differs from the stored one. SearchCheckTable
 * first trims the input if the table is set to do so. It then walks DataRows in order, takes the
 * item at nConditionNumber in each row and compares by InputType with the LibString helpers. It
 * returns Match at the first item whose Equal or NotEqual condition holds. Clone copies the flags
 * and deep-copies DataRows and ColumnSelection, keeping a null as a null.
 */
using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// チェック表データクラス
    /// </summary>
    [Serializable]
    public class CheckTable : MLDataBase
    {
        #region private members

        /// <summary>チェック表名</summary>
        private string m_sName = string.Empty;
        /// <summary>入力種類</summary>
        private EnumInputType m_eInputType;
        /// <summary>マスク文字 使う／使わない</summary>
        private bool m_bIsMaskCharDisable;
        /// <summary>行末の半角スぺ－ス（0x20）の自動トリム有り／ 無し</summary>
        private bool m_bIsEndCharWhiteSpaceTrimmable;
        /// <summary>チェック表明細レコード</summary>
        private ArrayOfDataRow m_oDataRows = new ArrayOfDataRow();
        /// <summary>記録列設定情報</summary>
        private ColumnSelection m_oColumnSelection = new ColumnSelection();

        #endregion

        #region Properties

        /// <summary>
        /// チェック表名を取得/設定
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                // String != compares text, so setting the same name again raises no notification.
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// 入力種類を取得/設定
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
        /// マスク文字 使う／使わない（チェックあり）／（チェックなし）を取得/設定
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
        /// 行末の空白の自動トリム有り／無しを取得/設定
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
        /// チェック表明細レコードを取得/設定
        /// </summary>
        public ArrayOfDataRow DataRows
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
        /// チェック表レコード数を取得
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int RecordCount
        {
            // Worked out from DataRows on each read. The XmlIgnore attribute keeps it out of XML
            // output.
            get
            {
                int result = 0;
                // A null DataRows, which the setter or Clone can leave behind, counts as 0 rows.
                // The count is of rows, not items: a row of five items counts once.
                if (this.DataRows != null)
                {
                    result = this.DataRows.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// 記録列設定情報を取得/設定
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
        #endregion

        #region Public Methods

        /// <summary>
        /// このオブジェクトのディープコピーを実行します。
        /// </summary>
        /// <returns>このオブジェクトのディープコピー</returns>
        public override object Clone()
        {
            // In an object initializer, names on the right bind to this instance, so the
            // unqualified IsEndCharWhiteSpaceTrimmable still copies from the source table. Each
            // assignment goes through the setter, so NotifyPropertyChanged runs on the new object
            // for every value that differs from its defaults.
            CheckTable oClone = new CheckTable()
                                    {
                                        Name = this.Name,
                                        InputType = this.InputType,
                                        IsMaskCharDisable = this.IsMaskCharDisable,
                                        IsEndCharWhiteSpaceTrimmable = IsEndCharWhiteSpaceTrimmable
                                    };

            // The new CheckTable already holds a new ArrayOfDataRow from its field initializer.
            // The else branch must therefore assign null explicitly, so that a null source stays
            // null in the copy.
            if (this.DataRows != null)
            {
                // ArrayOfDataRow.Clone clones each row, and each row clones its items, so editing
                // the clone's rows leaves the source unchanged.
                oClone.DataRows = DataRows.Clone() as ArrayOfDataRow;
            }
            else
            {
                oClone.DataRows = null;
            }

            // Follows the same null-keeping rule as DataRows, because the field initializer also
            // creates a ColumnSelection.
            if (this.ColumnSelection != null)
            {
                oClone.ColumnSelection = ColumnSelection.Clone() as ColumnSelection;
            }
            else
            {
                oClone.ColumnSelection = null;
            }

            return oClone;
        }

        /// <summary>
        /// チェック表を検索する
        /// </summary>
        /// <param name="nConditionNumber">比較箇所</param>
        /// <param name="sCompareValue">比較対象</param>
        /// <param name="oByteEncoding">バイト指定エンコード Ｕｔｆ－８／  ＪＩＳ</param>
        /// <returns>見つからない場合はUnmatch。見つかった場合はMatch。そもそものTableが無い場合などはError</returns>
        public EnumSearchResult SearchCheckTable(int nConditionNumber, string sCompareValue, MLEncoding oByteEncoding)
        {
            #region 比較対象の文字列を整形
            // When IsEndCharWhiteSpaceTrimmable is true, only trailing half-width spaces (0x20)
            // are removed, so a value like "12 \t" keeps its tab. Otherwise nothing is trimmed.
            // Null or empty values are not changed.
            if (!string.IsNullOrEmpty(sCompareValue))
            {
                // Trimming only runs on non-empty input. With trimming on, an all-space value such
                // as three spaces becomes empty, which the Char branch then reports as Unmatch.
                sCompareValue = this.IsEndCharWhiteSpaceTrimmable ? sCompareValue.TrimEnd(' ') : sCompareValue;
            }
            #endregion

            // Rows are tested in list order and the first satisfied item ends the search, so rows
            // act as alternatives joined by OR. DataRows must be non-null here, because foreach
            // over a null collection throws NullReferenceException.
            foreach (ArrayOfCheckTableDataItem oCheckTableDataItems in this.DataRows)
            {
                // A null row is skipped rather than stopping the search.
                if (oCheckTableDataItems != null)
                {
                    // Rows shorter than the requested position are skipped: with nConditionNumber
                    // 3, a row of two items is passed over. The number counts from 1 and must be
                    // at least 1, because 0 passes this test but asks for index -1.
                    if (oCheckTableDataItems.Count >= nConditionNumber)
                    {
                        // Only this one item of the row is compared. The row's other items play no
                        // part in this search.
                        CheckTableDataItem oItem = oCheckTableDataItems[nConditionNumber - 1];

                        // Only Numeric and Char are checked. Any other InputType never
                        // matches, so the result is Unmatch.
                        switch (this.InputType)
                        {
                            #region NumberIndex
                            case EnumInputType.Numeric:
                                {
                                    #region 範囲無し値
                                    // An empty Range means a single-value comparison. Any
                                    // non-empty Range switches to a range test that uses Value and
                                    // Range together.
                                    if (string.IsNullOrEmpty(oItem.Range))
                                    {
                                        bool bEqual = LibString.CompareNumberEqual(sCompareValue, oItem.Value, oByteEncoding, true, true);
                                        // Equal matches when the numbers compare equal, NotEqual
                                        // when they do not. Any other Condition value never
                                        // matches, and the loop moves on to the next row. Example:
                                        // Value 100 with Condition NotEqual and input 200 gives
                                        // Match when CompareNumberEqual reports them unequal.
                                        if ((oItem.Condition == EnumCheckTableCondition.Equal && bEqual)
                                            || (oItem.Condition == EnumCheckTableCondition.NotEqual && !bEqual))
                                        {
                                            return EnumSearchResult.Match;
                                        }
                                    }
                                    #endregion

                                    #region 数字の範囲指定
                                    else
                                    {
                                        // Both Value and Range go to CompareNumberWithinRange,
                                        // which decides whether the input falls inside them.
                                        bool bWithin = LibString.CompareNumberWithinRange(sCompareValue, oItem.Value, oItem.Range, oByteEncoding, true, true);
                                        // NotEqual inverts the range test, so a NotEqual item
                                        // matches every input that the helper finds outside the
                                        // range.
                                        if ((oItem.Condition == EnumCheckTableCondition.Equal && bWithin)
                                            || (oItem.Condition == EnumCheckTableCondition.NotEqual && !bWithin))
                                        {
                                            return EnumSearchResult.Match;
                                        }
                                    }
                                    #endregion
                                }
                                // No match from this row: break leaves the switch and the loop
                                // goes on with the next row.
                                break;
                            #endregion

                            #region Char
                            case EnumInputType.Char:
                                {
                                    // An empty or null input ends the whole search as Unmatch at
                                    // the first non-null row that has enough items, even when a
                                    // NotEqual item in this or a later row would accept it.
                                    // Numeric input has no such early exit and goes to LibString
                                    // as it is.
                                    if (string.IsNullOrEmpty(sCompareValue))
                                    {
                                        return EnumSearchResult.Unmatch;
                                    }

                                    #region 文字列で厳密な値のみを使う
                                    if (string.IsNullOrEmpty(oItem.Range))
                                    {
                                        // The third argument is true when IsMaskCharDisable is
                                        // false: the property turns masking off, not on.
                                        bool bEqual = LibString.CompareStringEqual(sCompareValue, oItem.Value, !this.IsMaskCharDisable, oByteEncoding);
                                        // Same Equal/NotEqual rule as the numeric branch, applied
                                        // to the string comparison.
                                        if ((oItem.Condition == EnumCheckTableCondition.Equal && bEqual)
                                            || (oItem.Condition == EnumCheckTableCondition.NotEqual && !bEqual))
                                        {
                                            return EnumSearchResult.Match;
                                        }
                                    }
                                    #endregion

                                    #region 文字列の範囲指定
                                    else
                                    {
                                        // Range test for strings, using the same mask flag and
                                        // encoding as the exact comparison above.
                                        bool bWithin = LibString.CompareStringWithinRange(sCompareValue, oItem.Value, oItem.Range, !this.IsMaskCharDisable, oByteEncoding);
                                        if ((oItem.Condition == EnumCheckTableCondition.Equal && bWithin)
                                            || (oItem.Condition == EnumCheckTableCondition.NotEqual && !bWithin))
                                        {
                                            return EnumSearchResult.Match;
                                        }
                                    }
                                    #endregion
                                }
                                break;
                            #endregion
                        }
                    }
                }
            }
            // Reached when no row gave a match, which includes an empty DataRows. This method
            // returns only Match or Unmatch. In this code, EnumSearchResult.Error comes from
            // ArrayOfCheckTable.SearchCheckTable when the table is missing.
            return EnumSearchResult.Unmatch;
        }
        #endregion
    }
}
