/*
 * Holds the page count, line count, copy count and sort/cut flag parsed from one set of string
 * fields, with setters to change each of them after parsing.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// その他情報
    /// </summary>
    public class PrintInputFileHead
    {
        #region 変数
        /// <summary>
        /// 頁数
        /// </summary>
        private int m_nPageNum;

        /// <summary>
        /// 行数
        /// </summary>
        private int m_nLineNum;

        /// <summary>
        /// 部数
        /// </summary>
        private int m_nPrintQty;

        /// <summary>
        /// ソート/カット
        /// </summary>
        private bool m_bSortCut;
        #endregion

        #region メソッド
        /// <summary>
        /// その他情報
        /// </summary>
        /// <param name="sFieldData">データフィールド</param>
        public PrintInputFileHead(string[] sFieldData)
        {
            // Fields 0 to 3 must all be present. Int32.Parse uses the current culture and throws
            // on non-numeric text, so one bad field fails the whole construction.
            this.m_nPageNum = Int32.Parse(sFieldData[0]);
            this.m_nLineNum = Int32.Parse(sFieldData[1]);
            this.m_nPrintQty = Int32.Parse(sFieldData[2]);
            // Boolean.Parse accepts "True" or "False" in any letter case, surrounding spaces
            // allowed, and throws on anything else.
            this.m_bSortCut = Boolean.Parse(sFieldData[3]);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 頁数
        /// </summary>
        public int PageNum
        {
            get { return this.m_nPageNum; }
            set { this.m_nPageNum = value; }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int LineNum
        {
            get { return this.m_nLineNum; }
            set { this.m_nLineNum = value; }
        }

        /// <summary>
        /// 部数
        /// </summary>
        public int PrintQty
        {
            get { return this.m_nPrintQty; }
            set { this.m_nPrintQty = value; }
        }

        /// <summary>
        /// ソート/カット
        /// </summary>
        public bool SortCut
        {
            get { return this.m_bSortCut; }
            set { this.m_bSortCut = value; }
        }
        #endregion
    }
}
