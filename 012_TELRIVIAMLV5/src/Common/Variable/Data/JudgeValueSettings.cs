/*
 * Matches variable data against a table of condition values. JudgeValueSettings holds three
 * JudgeItem columns, each with an enable flag, a variable number and a compare mode, plus an
 * ArrayOfJudgeValue of rows whose Values line up with those columns by index. SearchJudgeValue
 * walks the rows in order and returns the first one whose every enabled column compares equal to
 * the data at the same index. CopyValueToTemp copies each row's saved value into its temporary
 * slot, and Clone on all three types copies deeply.
 */
using System;
using System.Linq;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    #region ArrayOfJudgeValue
    /// <summary>
    ///     条件値リスト
    /// </summary>
    [Serializable]
    public class ArrayOfJudgeValue : MLDataCollectionBase<JudgeValue>
    {
        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Null rows are kept as null and the order is unchanged, so row positions in the copy
            // match the source.
            ArrayOfJudgeValue oClone = new ArrayOfJudgeValue();

            foreach (JudgeValue oJudgeValue in this)
            {
                if (oJudgeValue == null)
                {
                    oClone.Add(null);
                }
                else
                {
                    oClone.Add(oJudgeValue.Clone() as JudgeValue);
                }
            }

            return oClone;
        }

        #endregion
    }
    #endregion

    #region JudgeItem
    /// <summary>
    ///     条件値（条件項目の1つ）
    /// </summary>
    [Serializable]
    public class JudgeItem : MLDataBase
    {
        #region Fields
        private bool m_bIsEnabled;
        private VariableNumber m_oVariable = new VariableNumber();
        private EnumJudgeCondition m_eCondition;
        #endregion

        #region Properties
        /// <summary>
        ///     有効
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        ///     変数
        /// </summary>
        public VariableNumber Variable
        {
            get
            {
                return m_oVariable;
            }
            set
            {
                if (value != m_oVariable)
                {
                    m_oVariable = value;
                    NotifyPropertyChanged("Variable");
                }
            }
        }
        /// <summary>
        ///     条件
        /// </summary>
        public EnumJudgeCondition Condition
        {
            get
            {
                return m_eCondition;
            }
            set
            {
                if (value != m_eCondition)
                {
                    m_eCondition = value;
                    NotifyPropertyChanged("Condition");
                }
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            JudgeItem oClone = new JudgeItem()
            {
                Condition = this.Condition,
                IsEnabled = this.IsEnabled
            };

            if (this.Variable != null)
            {
                // The VariableNumber is cloned so the copy's column can be renumbered without
                // changing this one.
                oClone.Variable = this.Variable.Clone() as VariableNumber;
            }
            else
            {
                oClone.Variable = null;
            }

            return oClone;
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// 条件値の設定（条件項目＋条件値リスト）データクラス
    /// </summary>
    [Serializable]
    public class JudgeValueSettings : MLDataBase
    {
        #region Fields
        /// <summary>
        /// Three columns by default, matching the three entries of a new JudgeValue.Values.
        /// SearchJudgeValue reads Values and the data array with the same column index.
        /// </summary>
        private JudgeItem[] m_oJudgeItems = new JudgeItem[] { new JudgeItem(), new JudgeItem(), new JudgeItem() };
        private ArrayOfJudgeValue m_oJudgeValues = new ArrayOfJudgeValue();
        #endregion

        #region Properties
        /// <summary>
        ///     条件項目
        /// </summary>
        public JudgeItem[] JudgeItems
        {
            get
            {
                return m_oJudgeItems;
            }
            set
            {
                if (value != m_oJudgeItems)
                {
                    m_oJudgeItems = value;
                    NotifyPropertyChanged("JudgeItems");
                }
            }
        }
        /// <summary>
        ///     条件値
        /// </summary>
        public ArrayOfJudgeValue JudgeValues
        {
            get
            {
                return m_oJudgeValues;
            }
            set
            {
                if (value != m_oJudgeValues)
                {
                    m_oJudgeValues = value;
                    NotifyPropertyChanged("JudgeValues");
                }
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            JudgeValueSettings oClone = new JudgeValueSettings();
            if (this.JudgeItems != null)
            {
                // Array.Clone copies only the references, so the loop then replaces each slot with
                // a clone of that item. Both steps are needed for a copy that shares no JudgeItem.
                oClone.JudgeItems = this.JudgeItems.Clone() as JudgeItem[];
                for (int i = 0; i < this.JudgeItems.Count(); i++)
                {
                    oClone.JudgeItems[i] = this.JudgeItems[i].Clone() as JudgeItem;
                }
            }
            else
            {
                oClone.JudgeItems = null;
            }

            if (this.JudgeValues != null)
            {
                oClone.JudgeValues = this.JudgeValues.Clone() as ArrayOfJudgeValue;
            }
            else
            {
                oClone.JudgeValues = null;
            }

            return oClone;
        }
        #endregion

        #region Method
        /// <summary>
        /// 保存用一時値に現在の保存値をコピーする
        /// </summary>
        public void CopyValueToTemp()
        {
            // Reads the field directly, so JudgeValues must be non-null when this is called.
            foreach (JudgeValue oData in m_oJudgeValues)
            {
                oData.SaveValueTemp = oData.SaveValue;
            }
        }
        /// <summary>
        /// 変数データから条件判定を行い、合致する条件値を返す
        /// </summary>
        /// <param name="sArrayJudgeData">対象のフォーマットの変数データ配列</param>
        /// <returns>条件値（合致する条件値がなければ null）</returns>
        public JudgeValue SearchJudgeValue(string[] sArrayJudgeData, MLEncoding oByteEncoding)
        {
            // 引数チェック
            if (this.m_oJudgeItems == null) { return null; }
            // With no columns or no rows nothing can match, so the search reports no match.
            if (this.m_oJudgeValues == null) { return null; }


            // 条件値ループ
            foreach (JudgeValue oJudgeValue in this.m_oJudgeValues)
            {
                // 条件項目ループ
                bool bJudgeOK = true;
                // sArrayJudgeData and each row's Values must have at least as many entries as
                // JudgeItems, because the same index reads all three. A failed column is only
                // noticed at the start of the next pass, which then leaves the loop and skips the
                // remaining columns.
                for (int iIndex = 0; iIndex < this.m_oJudgeItems.Length; iIndex++)
                {
                    // 判定 NG ならループ抜け
                    if (!bJudgeOK) { break; }

                    // 条件項目
                    JudgeItem oJudgeItem = this.m_oJudgeItems[iIndex];

                    // 条件項目が 無効 なら判定はスキップ
                    if (!oJudgeItem.IsEnabled) { continue; }

                    // 条件値取得
                    string sCompareData = oJudgeValue.Values[iIndex];
                    // Trailing whitespace is removed on both sides before comparing, so a row
                    // value "A  " is compared as "A"; leading whitespace is kept. Null and empty
                    // strings are passed on unchanged.
                    if (!string.IsNullOrEmpty(sCompareData))
                    {
                        sCompareData = sCompareData.TrimEnd();
                    }

                    // 変数取得
                    string sData = sArrayJudgeData[iIndex];
                    if (!string.IsNullOrEmpty(sData))
                    {
                        sData = sData.TrimEnd();
                    }

                    // 条件判定
                    switch (oJudgeItem.Condition)
                    {
                        case EnumJudgeCondition.Numeric:
                        {
                            // Numeric columns are compared by LibString.CompareNumberEqual with
                            // the encoding; a false result fails the whole row.
                            bool bIsNumber = LibString.CompareNumberEqual(sCompareData, sData, oByteEncoding, true, true);
                            if (!bIsNumber)
                            {
                                bJudgeOK = false;
                            }
                        }
                        break;
                        case EnumJudgeCondition.Char:
                        {
                            // Char columns are compared as strings by LibString.CompareStringEqual
                            // with the encoding.
                            bool bIsNumber = LibString.CompareStringEqual(sCompareData, sData, false, oByteEncoding);
                            if (!bIsNumber)
                            {
                                bJudgeOK = false;
                            }
                        }
                        break;
                        // A condition other than Numeric or Char checks nothing, so that column
                        // always passes.
                        default:
                            break;
                    }
                }

                // 判定OKならクラス返す
                if (bJudgeOK)
                {
                    // Rows are tried in list order and the first full match wins. Example: columns
                    // 0 and 2 are enabled (Char, Numeric), column 1 is disabled, and the data is
                    // {"A", "x", "10"}. A first row whose column 0 is "B" fails on that column. A
                    // second row {"A ", "zz", "10"} passes column 0 after trimming, skips column
                    // 1, and is returned if column 2 compares equal. With every column disabled,
                    // the first row is returned.
                    return oJudgeValue;
                }
            }

            // 結局条件に合致するものがなかった
            return null;
        }
        #endregion
    }
}
