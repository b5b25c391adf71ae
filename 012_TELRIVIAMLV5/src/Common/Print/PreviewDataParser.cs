/*
 * Indexes PreviewData.csv in the preview folder into a list of entries (details), each holding a
 * page number, a line number on that page and the 1-based row numbers of the CSV records it
 * covers. Callers can then step through the entries by detail or by page. Parse builds the index
 * and must run before the navigation members or GetPreviewData. GetPreviewData reads the file
 * again and returns the raw fields of the rows of the current or a given entry. m_nCurrent is the
 * 0-based position in the index shared by every navigation member; each Move method checks its
 * matching Can property and returns false without moving when it is false.
 */
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プレビューデータ解析クラス
    /// </summary>
    public class PreviewDataParser
    {
        /// <summary>
        /// ページと行の情報
        /// </summary>
        private class PageLineInfo
        {
            /// <summary>
            /// Page and Line are 1-based, and Line restarts at 1 on each new page; Records holds
            /// CSV row numbers counted from 1, the same count GetPreviewData uses to find them.
            /// </summary>
            public int Page { get; set; }
            public int Line { get; set; }
            public List<long> Records { get; set; }
        }

        /// <summary>
        /// 処理中の明細
        /// </summary>
        int m_nCurrent;
        /// <summary>
        /// プレビューデータ情報
        /// </summary>
        PreviewDataFileInfo m_oPreviewDataFileInfo;
        /// <summary>
        /// ページと行の情報
        /// </summary>
        List<PageLineInfo> m_oPageLineInfos;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oInfo">プレビューデータ情報</param>
        /// <param name="oPrinterManager">プリンタマネージャ</param>
        public PreviewDataParser(PreviewDataFileInfo oInfo, Printer.ManagerBase oPrinterManager)
        {
            m_oPreviewDataFileInfo = oInfo;
            PrinterManager = oPrinterManager;
        }

        /// <summary>
        /// 現在の明細
        /// </summary>
        public int Current
        {
            get
            {
                return m_nCurrent;
            }
        }

        /// <summary>
        /// 明細数
        /// </summary>
        public int MaxCount
        {
            get
            {
                if (m_oPageLineInfos != null)
                {
                    return m_oPageLineInfos.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// 現在のページ
        /// </summary>
        public int Page
        {
            get
            {
                if (m_oPageLineInfos != null)
                {
                    // Returns 0 only before Parse; after Parse it reads the page of the entry at
                    // m_nCurrent.
                    return m_oPageLineInfos[m_nCurrent].Page;
                }
                return 0;
            }
        }

        /// <summary>
        /// ページ数
        /// </summary>
        public int MaxPage
        {
            get
            {
                if (m_oPageLineInfos != null)
                {
                    // Parse adds entries in increasing page order, so the last entry holds the
                    // highest page number.
                    return m_oPageLineInfos.Last().Page;
                }
                return 0;
            }
        }

        /// <summary>
        /// プレビューデータフォルダ
        /// </summary>
        public string PreviewDataFolder
        {
            get
            {
                if (m_oPreviewDataFileInfo != null)
                {
                    return m_oPreviewDataFileInfo.PreviewDataFolder;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 先頭へ可能か
        /// </summary>
        public bool CanMoveTop
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                // False at index 0 and also whenever the current entry is on page 1, so MoveTop
                // does nothing from a later line of the first page; CanMovePrevPage applies the
                // same three tests.
                if (m_nCurrent <= 0)
                {
                    return false;
                }
                if (m_oPageLineInfos[m_nCurrent].Page <= 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 前のページへ可能か
        /// </summary>
        public bool CanMovePrevPage
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                if (m_nCurrent <= 0)
                {
                    return false;
                }
                if (m_oPageLineInfos[m_nCurrent].Page <= 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 前の明細へ可能か
        /// </summary>
        public bool CanMovePrevDetail
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                if (m_nCurrent <= 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 次の明細へ可能か
        /// </summary>
        public bool CanMoveNextDetail
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                // m_nCurrent is 0-based, so MaxCount - 1 is the last entry.
                if (m_nCurrent >= MaxCount - 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 次のページへ可能か
        /// </summary>
        public bool CanMoveNextPage
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                if (m_nCurrent >= m_oPageLineInfos.Count - 1)
                {
                    return false;
                }
                // Page numbers never decrease along the list, so an entry on the last page has no
                // later page to move to.
                if (m_oPageLineInfos[m_nCurrent].Page >= m_oPageLineInfos.Last().Page)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 最終へ可能か
        /// </summary>
        public bool CanMoveLast
        {
            get
            {
                if (MaxCount <= 0)
                {
                    return false;
                }
                // Same tests as CanMoveNextPage: false once on the last page, even if later
                // entries of that page remain.
                if (m_nCurrent >= m_oPageLineInfos.Count - 1)
                {
                    return false;
                }
                if (m_oPageLineInfos[m_nCurrent].Page >= m_oPageLineInfos.Last().Page)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// プリンタマネージャ
        /// </summary>
        private Printer.ManagerBase PrinterManager { get; set; }

        /// <summary>
        /// 解析
        /// </summary>
        /// <returns></returns>
        public bool Parse()
        {
            // The index is rebuilt from scratch on every call, while m_nCurrent keeps its old
            // value.
            m_oPageLineInfos = new List<PageLineInfo>();
            try
            {
                // These reader settings match those in GetPreviewData, because both count rows the
                // same way to pair row numbers with records.
                using (CustomStreamReader oReader = new CustomStreamReader(Path.Combine(m_oPreviewDataFileInfo.PreviewDataFolder, "PreviewData.csv"), Encoding.UTF8))
                {
                    oReader.DelimiteredCharacter = ',';
                    oReader.QuotedCharacter = '"';
                    oReader.HasFieldsEnclosedInQuotes = true;
                    oReader.TrimWhiteSpace = false;
                    oReader.IsUseCrCodeNewLineOnReadFields = false;
                    int nCurrentPage = 0;
                    int nCurrentLine = 0;
                    // Starting at -1 makes the first row open page 1 unless its RecordNum is
                    // itself -1.
                    int nCurrentRecordNum = -1;
                    int nRecord = 0;
                    string sCurrentLayoutFilePath = string.Empty;
                    while (!oReader.EndOfData)
                    {
                        // nRecord counts every row read, starting at 1, and is the number stored
                        // in Records.
                        nRecord++;
                        RecordHead oRecordHead = new RecordHead(oReader.ReadFields());
                        // Multi-setting rows with the same RecordNum in a row are gathered into
                        // one entry on its own page; for example RecordNums 5, 5, 6 give page 1
                        // with records [1, 2] and page 2 with [3].
                        if (oRecordHead.IsMultiSetting)
                        {
                            if (oRecordHead.RecordNum != nCurrentRecordNum)
                            {
                                nCurrentPage++;
                                nCurrentLine = 1;
                                m_oPageLineInfos.Add(new PageLineInfo() { Page = nCurrentPage, Line = nCurrentLine, Records = new List<long>() { nRecord } });
                            }
                            else
                            {
                                m_oPageLineInfos.Last().Records.Add(nRecord);
                            }
                        }
                        else
                        {
                            if (oRecordHead.RecordNum != nCurrentRecordNum || !TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(oRecordHead.LayoutFilePath, sCurrentLayoutFilePath))
                            {
                                nCurrentPage++;
                                nCurrentLine = 1;
                                m_oPageLineInfos.Add(new PageLineInfo() { Page = nCurrentPage, Line = nCurrentLine, Records = new List<long>() { nRecord } });
                            }
                            else
                            {
                                nCurrentLine++;
                                m_oPageLineInfos.Add(new PageLineInfo() { Page = nCurrentPage, Line = nCurrentLine, Records = new List<long>() { nRecord } });
                            }
                        }
                        // The next row is compared with this row's number and layout, whichever
                        // branch was taken.
                        nCurrentRecordNum = oRecordHead.RecordNum;
                        sCurrentLayoutFilePath = oRecordHead.LayoutFilePath;
                    }
                }
                return true;
            }
            catch (Exception oException)
            {
                // A failure opening or reading the file goes to the printer manager when one is
                // set and yields false; entries added before the failure remain in the index.
                if (PrinterManager != null)
                {
                    PrinterManager.HandleException(oException, false);
                }
            }
            return false;
        }

        /// <summary>
        /// プレビューデータ取得
        /// </summary>
        /// <returns></returns>
        public List<string[]> GetPreviewData()
        {
            return GetPreviewData(m_nCurrent);
        }

        /// <summary>
        /// プレビューデータ取得
        /// ※オーバーロード版
        /// </summary>
        /// <returns></returns>
        public List<string[]> GetPreviewData(int nCurrent)
        {
            try
            {
                List<String[]> list = new List<string[]>();
                using (CustomStreamReader oReader = new CustomStreamReader(Path.Combine(m_oPreviewDataFileInfo.PreviewDataFolder, "PreviewData.csv"), Encoding.UTF8))
                {
                    oReader.DelimiteredCharacter = ',';
                    oReader.QuotedCharacter = '"';
                    oReader.HasFieldsEnclosedInQuotes = true;
                    oReader.TrimWhiteSpace = false;
                    oReader.IsUseCrCodeNewLineOnReadFields = false;
                    int nGetCounter = 0;
                    int nRecord = 0;
                    while (!oReader.EndOfData)
                    {
                        nRecord++;
                        // Rows outside the entry are still read with ReadFields so the reader
                        // advances and nRecord keeps the same row count Parse used.
                        if (m_oPageLineInfos[nCurrent].Records.Contains(nRecord))
                        {
                            list.Add(oReader.ReadFields());
                            nGetCounter++;
                            // Stops once all the entry's rows are collected, so later rows are not
                            // read; rows come back in file order.
                            if (nGetCounter >= m_oPageLineInfos[nCurrent].Records.Count)
                            {
                                break;
                            }
                        }
                        else
                        {
                            oReader.ReadFields();
                        }
                    }
                }
                return list;
            }
            catch (Exception oException)
            {
                // Any exception, including an out-of-range nCurrent once a row has been read, goes
                // to the handler and the method returns null instead of a list.
                if (PrinterManager != null)
                {
                    PrinterManager.HandleException(oException, false);
                }
            }
            return null;
        }

        /// <summary>
        /// テンポラリファイルパス取得
        /// </summary>
        /// <param name="sFilePath">ファイルパス</param>
        public PreviewFileRelation GetTempFilePath(string sFilePath)
        {
            if (m_oPreviewDataFileInfo != null && m_oPreviewDataFileInfo.TempMLFileInfo != null)
            {
                // Paths are compared with ==, an exact case-sensitive string match, unlike the
                // file path comparison in Parse; the first match is returned, and null when none
                // matches or no info is set.
                IEnumerable<PreviewFileRelation> oEnumerable = m_oPreviewDataFileInfo.TempMLFileInfo.Where(oItem => oItem.FilePath == sFilePath);
                if (oEnumerable != null && oEnumerable.Count() >= 1)
                {
                    return oEnumerable.First();
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 先頭へ
        /// </summary>
        /// <returns></returns>
        public bool MoveTop()
        {
            if (!CanMoveTop)
            {
                return false;
            }
            m_nCurrent = 0;
            return true;
        }

        /// <summary>
        /// 前のページへ
        /// </summary>
        /// <returns></returns>
        public bool MovePrevPage()
        {
            if (!CanMovePrevPage)
            {
                return false;
            }
            int nCurrentPage = m_oPageLineInfos[m_nCurrent].Page;
            for (int i = m_nCurrent; i >= 0; i--)
            {
                if (m_oPageLineInfos[i].Page < nCurrentPage && m_oPageLineInfos[i].Line == 1)
                {
                    m_nCurrent = i;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// 前の明細へ
        /// </summary>
        /// <returns></returns>
        public bool MovePrevDetail()
        {
            if (!CanMovePrevDetail)
            {
                return false;
            }
            m_nCurrent--;
            return true;
        }

        /// <summary>
        /// 次の明細へ
        /// </summary>
        /// <returns></returns>
        public bool MoveNextDetail()
        {
            if (!CanMoveNextDetail)
            {
                return false;
            }
            m_nCurrent++;
            return true;
        }

        /// <summary>
        /// 次のページへ
        /// </summary>
        /// <returns></returns>
        public bool MoveNextPage()
        {
            if (!CanMoveNextPage)
            {
                return false;
            }
            int nCurrentPage = m_oPageLineInfos[m_nCurrent].Page;
            for (int i = m_nCurrent; i < m_oPageLineInfos.Count; i++)
            {
                if (m_oPageLineInfos[i].Page > nCurrentPage && m_oPageLineInfos[i].Line == 1)
                {
                    m_nCurrent = i;
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// 最終へ
        /// </summary>
        /// <returns></returns>
        public bool MoveLast()
        {
            if (!CanMoveLast)
            {
                return false;
            }
            // Stops at the first entry on the last page, so the result is the start of that page,
            // not the final entry; with pages 1, 2, 2 it lands on index 1.
            int nLastPage = m_oPageLineInfos.Last().Page;
            for (int i = m_nCurrent; i < m_oPageLineInfos.Count; i++)
            {
                if (m_oPageLineInfos[i].Page >= nLastPage)
                {
                    m_nCurrent = i;
                    break;
                }
            }
            return true;
        }
    }
}
