/*
 * Holds one layout file and its print data file together with the span of pages and lines it
 * covers, a printed flag and a flag for the first label sheet. The constructor sets the start and
 * end to the same position. UpdatePageLineRange then moves only the end as records are added, and
 * JudgePageLineRange tests whether a page and line fall inside that span.
 */
using System.IO;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintMultiLayoutDataInfo
    {
        private string m_sLayoutPath;
        private string m_sPrintDataPath;
        /// <summary>
        /// The start page and line are set once in the constructor and never change; the end page
        /// and line are moved by UpdatePageLineRange.
        /// </summary>
        private int m_nSPage;
        private int m_nSLine;
        private int m_nEPage;
        private int m_nELine;
        private bool m_bIsPrinted;
        //パラメータ設定で先頭ラベルカット指定がある場合に、最初に印字を行うラベルシートかどうかを判定するためのプロパティ
        private bool m_bIsSortCutOnFirstRecord;

        public PrintMultiLayoutDataInfo(string sLayoutPath, string sPrintDataPath, int nPage, int nLine, bool bIsSortCutOnFirstRecord)
        {
            m_sLayoutPath = sLayoutPath;
            m_sPrintDataPath = sPrintDataPath;
            m_nSPage = nPage;
            m_nSLine = nLine;
            // The end starts equal to the start, so a new range covers exactly that one position
            // until UpdatePageLineRange is called.
            m_nEPage = nPage;
            m_nELine = nLine;
            m_bIsPrinted = false;
            m_bIsSortCutOnFirstRecord = bIsSortCutOnFirstRecord;
        }

        public string LayoutPath
        {
            get { return m_sLayoutPath; }
        }

        public string LayoutName
        {
            // Path.GetFileName drops the folder part and keeps the name with its extension.
            get { return Path.GetFileName(m_sLayoutPath); }
        }

        public string PrintDataPath
        {
            get { return m_sPrintDataPath; }
        }

        public bool IsPrinted
        {
            get { return m_bIsPrinted; }
            // The flag starts false and can be set from outside.
            set { m_bIsPrinted = value; }
        }

        public bool IsSortCutOnFirstRecord
        {
            get { return m_bIsSortCutOnFirstRecord; }
        }

        public int StartPageNumber
        {
            get { return m_nSPage; }
        }

        public int EndPageNumber
        {
            get { return m_nEPage; }
        }

        /// <summary>
        /// 印刷領域を更新する　追加されるたびに更新する
        /// </summary>
        /// <param name="nPage"></param>
        /// <param name="nLine"></param>
        public void UpdatePageLineRange(int nPage, int nLine)
        {
            // The end is overwritten with the given position without comparing it to the old end
            // or to the start.
            m_nEPage = nPage;
            m_nELine = nLine;
        }

        /// <summary>
        /// 指定される行が当LayoutDataが担当する範囲かを判定する
        /// </summary>
        /// <param name="nPage"></param>
        /// <param name="nLine"></param>
        /// <returns></returns>
        public bool JudgePageLineRange(int nPage, int nLine)
        {
            // Page and line are checked together as one combined position, page first, then line.
            // With start (1,5) and end (2,3), page 1 line 8 gives true,
            // because it lies between (1,5) and (2,3).
            if ((m_nSPage < nPage || (m_nSPage == nPage && m_nSLine <= nLine))
                && (m_nEPage > nPage || (m_nEPage == nPage && m_nELine >= nLine)))
            {
                return true;
            }
            return false;
        }

    }
}
