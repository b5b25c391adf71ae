/*
 * Holds the rules for sorting files to layouts. A list of judge items says which field and which
 * part of it to examine and how to compare it. For each layout file there is a row of judge values
 * that line up with those items by position. JudgeLayout checks the rows in order and returns the
 * FileName of the first row whose values match every valid item's extracted string.
 * ClearJudgeValue empties one item and its column in every row, optionally recording the old state
 * for undo. Clone copies both lists through their own Clone methods.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// レイアウト振り分け設定情報クラス
	/// </summary>
	[Serializable]
    public class LayoutJudgeInfo : MLDataBase
    {
        // --------------------------------
        // フィールド

        /// <summary>
        /// 互換
        /// </summary>
        private bool m_bIsJudgeCompatible;

        /// <summary>
        /// 編集位置情報リスト
        /// </summary>
        private ArrayOfJudgeItem m_oJudgeItems = new ArrayOfJudgeItem();

        /// <summary>
        /// レイアウトの判定値リスト
        /// </summary>
        private ArrayOfLayoutJudgValue m_oJudgeValues = new ArrayOfLayoutJudgValue();

        // --------------------------------
        // コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsCreateInitData">初期値作成フラグ</param>
        public LayoutJudgeInfo(bool bIsCreateInitData)
            : base()
        {
            // Seeds five empty judge items. LayoutJudgeValue seeds five values in the same way, so
            // items and values pair up by position.
            if (bIsCreateInitData)
            {
                m_oJudgeItems.Add(new JudgeItem());
                m_oJudgeItems.Add(new JudgeItem());
                m_oJudgeItems.Add(new JudgeItem());
                m_oJudgeItems.Add(new JudgeItem());
                m_oJudgeItems.Add(new JudgeItem());
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LayoutJudgeInfo()
            : this(false)
        {
        }

        // --------------------------------
        // プロパティ

        /// <summary>
        /// 互換
        /// </summary>
        public bool IsJudgeCompatible
        {
            get
            {
                return m_bIsJudgeCompatible;
            }
            set
            {
                // A notification is raised only when the value actually changes.
                if (value != m_bIsJudgeCompatible)
                {
                    m_bIsJudgeCompatible = value;
                    NotifyPropertyChanged("IsJudgeCompatible");
                }
            }
        }

        /// <summary>
        /// 編集位置情報リスト
        /// </summary>
        public ArrayOfJudgeItem JudgeItems
        {
            get
            {
                return m_oJudgeItems;
            }
            set
            {
                // Compares by reference, so assigning the same list instance raises no
                // notification.
                if (value != m_oJudgeItems)
                {
                    m_oJudgeItems = value;
                    NotifyPropertyChanged("JudgeItems");
                }
            }
        }

        /// <summary>
        /// レイアウトの判定値リスト
        /// </summary>
        public ArrayOfLayoutJudgValue JudgeValues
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

        // --------------------------------
        // メソッド

        /// <summary>
        /// このインスタンスの複製を作成します。
        /// </summary>
        /// <returns>このインスタンスの複製</returns>
        public override object Clone()
        {
            // Built with the parameterless constructor, so no items are seeded before both lists
            // are replaced below.
            LayoutJudgeInfo oInfo = new LayoutJudgeInfo();

            oInfo.IsJudgeCompatible = this.IsJudgeCompatible;

            // Copies through the list's Clone. A null list stays null in the copy.
            if (this.JudgeItems != null) { oInfo.JudgeItems = this.JudgeItems.Clone() as ArrayOfJudgeItem; }
            else { oInfo.JudgeItems = null; }

            if (this.JudgeValues != null) { oInfo.JudgeValues = this.JudgeValues.Clone() as ArrayOfLayoutJudgValue; }
            else { oInfo.JudgeValues = null; }

            return oInfo;
        }

        /// <summary>
        /// 判定項目の入力値を解除する。
        /// </summary>
        /// <param name="sSortObjectID">処理対象編集位置オブジェクトID</param>
        /// <param name="oUndoObject">Undo用オブジェクト</param>
        public void ClearJudgeValue(string sSortObjectID, ManagerBase.UndoObject oUndoObject = null)
        {
            JudgeItem oClearItem = null;
            {
                // Takes the first item whose SortObjectID equals the given ID. If none matches,
                // nothing is changed and nothing is recorded.
                JudgeItem oItem = JudgeItems.Where(oJudgeItem =>
                {
                    return oJudgeItem.SortObjectID.Equals(sSortObjectID);
                }).FirstOrDefault()
                ;

                if (oItem != null)
                {
                    // The judge number is 1-based. It is turned into an index into each row's
                    // Values as nJudgeNo - 1.
                    int nJudgeNo = JudgeItems.JudgeNoOf(oItem);
                    oClearItem = oItem.Clone() as JudgeItem;   // Undo用にクリア前の設定をコピー

                    oItem.Clear();

                    // Undo用にクリア前の判定値を
                    // レイアウトの判定値リストから取り出す。
                    if (oUndoObject != null)
                    {
                        List<JudgeValue> oClearValues = null;

                        // This count equals the number of layout rows. When there are no rows,
                        // null is passed to the undo object as the value list.
                        int nValueCnt = JudgeValues.Select(oValue => oValue.Values[nJudgeNo - 1]).Count();  // 判定値リスト数
                        if (nValueCnt > 0)
                        {
                            oClearValues = new List<JudgeValue>();
                            // Each row's value at this position is cloned, so the Clear calls
                            // below do not change the undo copy.
                            foreach (JudgeValue value in JudgeValues.Select(oValue => oValue.Values[nJudgeNo - 1]).ToList())
                            {
                                oClearValues.Add(value.Clone() as JudgeValue);
                            }
                        }

                        // Records the judge number, the item as it was before clearing, and the
                        // old values from every row.
                        oUndoObject.Add(nJudgeNo, oClearItem, oClearValues);
                    }

                    // 取得した判定項目を判定項目の判定値リストからクリアする。
                    foreach (LayoutJudgeValue oValue in JudgeValues)
                    {
                        // LayoutJudgeValue.Clear checks the number against its own count, so a row
                        // with too few values is left as it is.
                        oValue.Clear(nJudgeNo);
                    }
                }
            }
        }

        /// <summary>
        /// 指定された文字列でMLファイルを判定し、判定に一致したらそのレイアウトのフルパスを返す。
        /// ※同一レイアウト内のエレメント・フォントなどでディーティブ情報の文字列が実寸幅・高さの異なるものが1つでもあった場合はエラーとする。
        /// </summary>
        /// <param name="oMLEdit">MLEditオブジェクト</param>
        /// <param name="oInputInfos">判定する文字列情報リスト（キー：判定項目ID、値：入力順序番号）</param>
        /// <param name="oValues">判定する文字列リスト（キー：判定項目ID、値：判定する文字列）</param>
        /// <param name="sLayoutPath">判定に一致したレイアウトのフルパス</param>
        /// <returns>true:判定に一致、false:判定に一致していない</returns>
        public bool JudgeLayout(MLEdit oMLEdit, SortedList<string, int> oInputInfos, SortedList<string, string> oValues, out string sLayoutPath)
        {
            // Stays empty when no row matches.
            sLayoutPath = string.Empty;
            // Number of valid items. It is compared below with how many valid items in the row use
            // the "no string" condition.
            int nValidJudgeItems = GetValidJudgeItems();

            // すべての判定項目で判定一致したかで判定する。
            foreach (LayoutJudgeValue oLayoutJudgeValue in this.JudgeValues)
            {
                // nIndex advances for every item, valid or not, so Values[nIndex] stays aligned
                // with the item's position.
                int nIndex = 0;
                int nConField = 0;  // 「文字列なし」で設定を行った個数
                bool bMatch = true;
                // Every item is checked even after a mismatch. bMatch can only change from true to
                // false.
                foreach (JudgeItem oItem in this.JudgeItems)
                {
                    if (oItem.IsValid)
                    {
                        // 「文字列なし」でチェックした個数を加算する。
                        if (oLayoutJudgeValue.Values[nIndex].Condition == EnumCondition.Non) { ++nConField; }
                        string sJudgeString = string.Empty;
                        int nNumber = 0;

                        // 判定する文字列リストから判定する文字列を取得する。
                        if (oValues.ContainsKey(oItem.SortObjectID))
                        {
                            // Takes EndPos - StartPos + 1 units starting at StartPos through MidB.
                            // For example, StartPos 3 and EndPos 5 give a length of 3. A missing
                            // key leaves the string empty.
                            sJudgeString = oMLEdit.MLEncoding.MidB(oValues[oItem.SortObjectID], oItem.StartPos, oItem.EndPos - oItem.StartPos + 1);
                        }

                        // 判定する文字列情報リストから入力順序番号を取得する。
                        if (oInputInfos.ContainsKey(oItem.SortObjectID))
                        {
                            // A missing key leaves the order number at 0.
                            nNumber = oInputInfos[oItem.SortObjectID];
                        }

                        string sMin = string.Empty, sMax = string.Empty, sMinRange = string.Empty;
                        switch (oItem.ItemType)
                        {
                            case EnumItemType.Numeric:
                                // The numeric branch passes the negated compatibility flag to
                                // GetCompareValue but the unnegated flag to JudgeNumeric. The
                                // character branch passes it unnegated to GetCompareValue.
                                oLayoutJudgeValue.Values[nIndex].GetCompareValue(sJudgeString, oMLEdit, nNumber, !this.IsJudgeCompatible, out sMin, out sMax, out sMinRange);
                                // A single comparison is used when no range minimum came back or
                                // the item is not a range. Otherwise the range check uses
                                // sMinRange.
                                if (string.IsNullOrEmpty(sMinRange) || !oItem.IsRange)
                                {
                                    if (!oLayoutJudgeValue.Values[nIndex].JudgeNumeric(oMLEdit, sMin, sMax, this.IsJudgeCompatible))
                                    {
                                        bMatch = false;
                                    }
                                }
                                else
                                {
                                    if (!oLayoutJudgeValue.Values[nIndex].JudgeNumericRange(oMLEdit, sMin, sMax, sMinRange, this.IsJudgeCompatible))
                                    {
                                        bMatch = false;
                                    }
                                }
                                break;
                            case EnumItemType.Char:
                                oLayoutJudgeValue.Values[nIndex].GetCompareValue(sJudgeString, oMLEdit, nNumber, this.IsJudgeCompatible, out sMin, out sMax, out sMinRange);
                                if (string.IsNullOrEmpty(sMinRange) || !oItem.IsRange)
                                {
                                    if (!oLayoutJudgeValue.Values[nIndex].JudgeChar(oMLEdit, sMin, sMax))
                                    {
                                        bMatch = false;
                                    }
                                }
                                else
                                {
                                    if (!oLayoutJudgeValue.Values[nIndex].JudgeCharRange(oMLEdit, sMin, sMax, sMinRange))
                                    {
                                        bMatch = false;
                                    }
                                }
                                break;
                            default:
                                // Any item type other than numeric or character counts as a
                                // mismatch.
                                bMatch = false;
                                break;
                        }
                    }
                    nIndex++;
                }

                // すべての有効な判定項目が「文字列なし」の場合は一致としない。
                if (bMatch && (nConField != nValidJudgeItems))
                {
                    // The first matching row wins and later rows are not examined. With two valid
                    // items both set to "no string", nConField is 2, so the row is skipped. With
                    // no valid items, both counts are 0, so no row can ever match.
                    sLayoutPath = oLayoutJudgeValue.FileName;
                    return true;
                }
            }
            // Reached when there are no rows or none of them matched.
            return false;
        }

        /// <summary>
        /// 有効なルールの判定数
        /// </summary>
        public int GetValidJudgeItems()
        {
            // A null item list gives 0.
            int nCount = 0;
            if(JudgeItems != null)
            {
                foreach(JudgeItem item in JudgeItems)
                {
                    if(item.IsValid)
                    {
                        nCount++;
                    }
                }
            }
            return nCount;
        }

    }
}
