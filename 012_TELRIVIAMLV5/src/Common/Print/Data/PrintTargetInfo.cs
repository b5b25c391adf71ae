using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// This holds what will be printed from one data folder: the pages, each with its rows and copy
    /// counts, plus a total that callers set. Nothing here keeps TotalPrintNumber in step with the
    /// sum of the page counts.
    /// </summary>
    public class PrintTargetInfo
    {
        /// <summary>
        /// 印刷対象のデータフォルダ名
        /// </summary>
        private string m_sDataFolder;

        /// <summary>
        /// 印刷ページ情報
        /// </summary>
        private List<PrintTargetPageInfo> m_oPrintTargetPageInfos;

        /// <summary>
        /// This name contains a full-width 'ｎ', so it is a different identifier from one spelled
        /// with an ASCII 'n'.
        /// </summary>
        private int m_ｎTotalPrintNumber;

        /// <summary>
        /// PrintTargetInfoのコンストラクタ
        /// </summary>
        /// <param name="sDataFolder"></param>
        public PrintTargetInfo(string sDataFolder)
        {
            m_sDataFolder = sDataFolder;
            m_oPrintTargetPageInfos = new List<PrintTargetPageInfo>();
            m_ｎTotalPrintNumber = 0;
        }

        /// <summary>
        /// 印刷対象のデータフォルダ名
        /// </summary>
        public string DataFolder
        {
            get { return m_sDataFolder; }
        }

        /// <summary>
        /// 印刷ページ
        /// </summary>
        public List<PrintTargetPageInfo> Pages
        {
            // The live list is returned, not a copy, so callers add pages straight into it.
            get { return m_oPrintTargetPageInfos; }
        }

        public int TotalPrintNumber
        {
            get { return m_ｎTotalPrintNumber; }
            set { m_ｎTotalPrintNumber = value; }
        }

    }

    /// <summary>
    /// 印刷対象行および印刷対象印刷枚数
    /// </summary>
    public class PrintTargetPageInfo
    {
        /// <summary>
        /// 印刷ページ
        /// </summary>
        private int m_nPage;

        /// <summary>
        /// 印刷行情報
        /// </summary>
        private List<PrintTargetRowInfo> m_oRowInfos;

        /// <summary>
        /// 印刷枚数
        /// </summary>
        private int m_nPrintNumber;

        /// <summary>
        /// PrintTargetPageInfoのコンストラクタ
        /// </summary>
        /// <param name="nPage"></param>
        /// <param name="oRowInfos"></param>
        /// <param name="nPrintNumber"></param>
        public PrintTargetPageInfo(int nPage, List<PrintTargetRowInfo> oRowInfos, int nPrintNumber)
        {
            m_nPage = nPage;
            // The row list is stored by reference, so later changes to the caller's list show up
            // here.
            m_oRowInfos = oRowInfos;
            m_nPrintNumber = nPrintNumber;
        }

        /// <summary>
        /// 印刷ページ
        /// </summary>
        public int Page
        {
            get { return m_nPage; }
        }

        /// <summary>
        /// 印刷行情報
        /// </summary>
        public List<PrintTargetRowInfo> RowInfos
        {
            get { return m_oRowInfos; }
        }

        /// <summary>
        /// 印刷枚数
        /// </summary>
        public int PrintNumber
        {
            get { return m_nPrintNumber; }
        }

    }

    /// <summary>
    /// 印刷対象行および印刷対象印刷枚数
    /// </summary>
    public class PrintTargetRowInfo
    {
        /// <summary>
        /// 印刷行
        /// </summary>
        private int m_nRow;

        /// <summary>
        /// 印刷枚数
        /// </summary>
        private int m_nPrintNumber;

        /// <summary>
        /// PrintTargetRowInfoのコンストラクタ
        /// </summary>
        /// <param name="nRow"></param>
        /// <param name="nPrintNumber"></param>
        public PrintTargetRowInfo(int nRow, int nPrintNumber)
        {
            m_nRow = nRow;
            m_nPrintNumber = nPrintNumber;
        }

        /// <summary>
        /// 印刷行
        /// </summary>
        public int Row
        {
            get { return m_nRow; }
        }

        /// <summary>
        /// 印刷枚数
        /// </summary>
        public int PrintNumber
        {
            get { return m_nPrintNumber; }
        }

    }

}
