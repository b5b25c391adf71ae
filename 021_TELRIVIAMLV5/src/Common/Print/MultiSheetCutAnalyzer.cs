/*
 * Decides after which sheet numbers a multi-sheet print is cut. Analyze is called for each record
 * in print order. When the MultiSheetNumber changes, it judges the sheet just finished by whether
 * it held head, tail or layout records and by the settings, then adds that sheet, the one before
 * it, or nothing to CutSheets, or moves an earlier cut. Final must run after the last record to
 * add the last sheet, and SetCutQty calls Final itself before switching to a new quantity. A cut
 * quantity of 0 turns off both Analyze and Final.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 多面付カット判定クラス。
    /// </summary>
    public class MultiSheetCutAnalyzer
    {
        /// <summary>
        /// 多面付カットの設定数
        /// </summary>
        private int m_nCutQty;

        /// <summary>
        /// 多面付で１レイアウトずつ印刷する場合 true
        /// </summary>
        private bool m_bIsSplitSheetPerItem;

        /// <summary>
        /// ヘッダ・テイルは別紙設定 
        /// [True] 「ヘッダテイルを別紙でカットする」機能を使用する。
        /// [False] 「ヘッダーテイルを別紙でカットする機能を使用する」機能を使用しない。
        /// </summary>
        private bool m_bIsHeaderTailAnotherSheet;

        /// <summary>
        /// シートカットの対象となるレコード数
        /// </summary>
        private int m_nSheetCount;

        /// <summary>
        /// シートカットの対象となるレコードの直前のMultiSheetNumber
        /// </summary>
        private int m_nSheetNoOld;

        /// <summary>
        /// 直前のシートにヘッダーのレコードが存在する場合は、true。無ければ、false。
        /// </summary>
        private bool m_bHead;

        /// <summary>
        /// 直前のシートにテールのレコードが存在する場合、true。無ければ、false。
        /// </summary>
        private bool m_bTail;

        /// <summary>
        /// 直前のシートにレイアウトのレコードが存在する場合は、true。無ければ、false。
        /// </summary>
        private bool m_bLayout;

        /// <summary>
        /// 直前のレコードのリカード番号。
        /// </summary>
        private Int32 m_nRecordNumOld;

        /// <summary>
        /// シートカットの対象となるSheetNoのリスト
        /// </summary>
        private List<int> m_oCutSheets;


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="nCutQty">多面付カットの設定数</param>
        /// <param name="bIsSplitSheetPerItem">多面付で１レイアウトずつ印字をする場合 true</param>
        /// <param name="bIsHeaderTailAnotherSheet">ヘッダテイルを別紙でカットする機能を使用する場合 true</param>
        public MultiSheetCutAnalyzer(int nCutQty, bool bIsSplitSheetPerItem, bool bIsHeaderTailAnotherSheet)
        {
            // m_nSheetNoOld starts at 1, so the first record on sheet 1 is not seen as a sheet
            // change. m_nRecordNumOld set to -1 means no record has been seen yet.
            m_nCutQty = nCutQty;
            m_bIsSplitSheetPerItem = bIsSplitSheetPerItem;
            m_bIsHeaderTailAnotherSheet = bIsHeaderTailAnotherSheet;

            m_nSheetCount = 0;
            m_nSheetNoOld = 1;
            m_bHead = false;
            m_bTail = false;
            m_bLayout = false;
            m_nRecordNumOld = -1;
            m_oCutSheets = new List<int>();
        }

        /// <summary>
        /// 多面付カット設定値
        /// </summary>
        public List<int> CutSheets
        {
            // Returns the live list, so its contents keep changing with later Analyze and Final
            // calls.
            get { return m_oCutSheets; }
        }

        /// <summary>
        /// カット設定値変更。
        /// </summary>
        public void SetCutQty(int nCutQty)
        {
            // 以前の設定で、最後に印刷したシートをカットリストに入れる
            this.Final();

            m_nCutQty = nCutQty;

            m_nSheetCount = 0;
            m_bHead = false;
            m_bTail = false;
            m_bLayout = false;
        }

        /// <summary>
        /// 解析を行う
        /// </summary>
        /// <param name="oRecordHead">レコードのヘッダー情報</param>
        public void Analyze(RecordHead oRecordHead)
        {
            if (m_nCutQty == 0)
            {
                return;
            }

            int nSheetNoNew = oRecordHead.MultiSheetNumber;
            if (nSheetNoNew != m_nSheetNoOld)
            {
                // When the finished sheet held only header records and the separate-sheet option
                // is on, a cut is added after the sheet before it so the header starts a new cut.
                // If old sheet 4 was head-only, 3 is added unless it is already present.
                if (m_bHead == true && m_bLayout == false && m_bTail == false)
                {
                    if (m_bIsHeaderTailAnotherSheet && m_nSheetNoOld > 1 && m_oCutSheets.Contains(m_nSheetNoOld - 1) == false)
                    {
                        m_oCutSheets.Add(m_nSheetNoOld - 1);
                        m_nSheetCount = 0;
                    }
                }
                else if (m_bTail == true && m_bLayout == false && m_bHead == false)
                {
                    // When the finished sheet held only tail records and the sheet before it was
                    // cut, that cut moves to this sheet, so the tail stays with the preceding
                    // sheet. Cuts [3] with tail-only sheet 4 become [4].
                    if (m_nSheetNoOld > 1 && m_oCutSheets.Contains(m_nSheetNoOld - 1))
                    {
                        m_oCutSheets.Remove(m_nSheetNoOld - 1);
                        m_oCutSheets.Add(m_nSheetNoOld);
                        m_nSheetCount = 0;
                    }
                }
                else if (m_bIsSplitSheetPerItem && m_nRecordNumOld != -1 && m_nRecordNumOld != oRecordHead.RecordNum)
                {
                    m_oCutSheets.Add(m_nSheetNoOld);
                    m_nSheetCount = 0;
                }
                else if (m_bIsHeaderTailAnotherSheet && (oRecordHead.HeadLayout > 0 || oRecordHead.TailLayout > 0))
                {
                    m_oCutSheets.Add(m_nSheetNoOld);
                    m_nSheetCount = 0;
                }
                else
                {
                    // The default path counts finished sheets and cuts every m_nCutQty of them.
                    // With quantity 3 and plain layout sheets 1 to 7, cuts fall at 3 and 6, and
                    // Final then adds 7.
                    m_nSheetCount++;
                    if (m_nSheetCount >= m_nCutQty)
                    {
                        m_oCutSheets.Add(m_nSheetNoOld);
                        m_nSheetCount = 0;
                    }
                }

                // The flags are cleared so they describe only the records of the new sheet.
                m_bHead = false;
                m_bTail = false;
                m_bLayout = false;
                m_nSheetNoOld = nSheetNoNew;
            }

            // A record with HeadLayout above 0 counts as head even if TailLayout is also set. Tail
            // is checked next, and anything else counts as layout.
            if (oRecordHead.HeadLayout > 0)
            {
                m_bHead = true;
            }
            else if (oRecordHead.TailLayout > 0)
            {
                m_bTail = true;
            }
            else
            {
                m_bLayout = true;
            }

            // 直前のレコード番号をセットする
            m_nRecordNumOld = oRecordHead.RecordNum;
        }

        /// <summary>
        /// 終了後のまとめを行う
        /// </summary>
        public void Final()
        {
            if (m_nCutQty == 0)
            {
                return;
            }

            // A last sheet with a tail and no layout takes over the cut of the sheet before it, as
            // Analyze does for tail-only sheets. Cuts [3] with a tail-only last sheet 4 end as
            // [4]. Remove does nothing when that sheet is not in the list.
            if ((m_bLayout == false) && (m_bTail == true))
            {
                m_oCutSheets.Remove(m_nSheetNoOld - 1);
            }

            // 最後のシートの追加
            m_oCutSheets.Add(m_nSheetNoOld);
        }
    }
}
