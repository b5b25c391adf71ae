using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Input
{
    using TELRIVIA.MLV5.Common.Input.Data;

    /// <summary>
    /// 外部固定長ファイルと入力データ（ページ情報）の変換。
    /// A record is RecordSize bytes: the header part (HeaderSize bytes) followed by LineCount
    /// detail lines of LineSize bytes, or as many lines as fit in the record when IsRangeOverRead
    /// is set. A field item's StartPos and EndPos count bytes from 1 within the header part or
    /// within one detail line. Values are read in the settings' encoding with trailing blanks and
    /// NULs removed, and written padded with blanks to the field's size.
    /// </summary>
    public class ExternalFixedFileReaderWriter : IDisposable
    {
        private readonly string m_sFilePath;
        private readonly FixedFileSettings m_oSettings;
        private readonly SortedList<string, InputData.FieldInfo> m_oFieldInfos;
        /// <summary>
        /// Streams opened here are tracked so Dispose closes any the caller left open. Disposing a
        /// FileStream twice does no harm.
        /// </summary>
        private readonly List<IDisposable> m_oOpened = new List<IDisposable>();
        /// <summary>
        /// Until Initialize runs, the default encoding and empty item lists are used, and
        /// ParseFields and WriteFields then read and write no fields.
        /// </summary>
        private Encoding m_oEncoding = Encoding.Default;
        private List<FixedFieldItem> m_oHeaderItems = new List<FixedFieldItem>();
        private List<FixedFieldItem> m_oRowItems = new List<FixedFieldItem>();
        private int m_nHeaderObjectCount;
        private int m_nRowObjectCount;
        private bool m_bDisposed;

        /// <param name="InputObjects">レイアウトの入力項目（固定長の項目は位置で決まるので参照しない）</param>
        public ExternalFixedFileReaderWriter(string FilePath, FixedFileSettings Settings,
            SortedList<string, InputData.FieldInfo> FieldInfos, ArrayOfInputObject InputObjects)
        {
            // Null settings and field infos are replaced with empty ones. InputObjects is not
            // kept.
            m_sFilePath = FilePath;
            m_oSettings = Settings ?? new FixedFileSettings();
            m_oFieldInfos = FieldInfos ?? new SortedList<string, InputData.FieldInfo>();
        }

        /// <summary>ファイルパス</summary>
        public string FilePath
        {
            get { return m_sFilePath; }
        }

        /// <summary>
        /// 設定からエンコードと項目の並びを決める。
        /// </summary>
        public void Initialize()
        {
            // Encoding.GetEncoding throws for a name it does not know. An empty name uses the
            // system default.
            m_oEncoding = string.IsNullOrEmpty(m_oSettings.EncodingName) ? Encoding.Default : Encoding.GetEncoding(m_oSettings.EncodingName);
            // StartPos and EndPos are 1-based and inclusive. Items with StartPos below 1 or after
            // EndPos are dropped. For example, 3..5 becomes the bytes [2, 5), which is 3 bytes.
            IEnumerable<FixedFieldItem> oItems = (m_oSettings.FixedFieldSettings != null && m_oSettings.FixedFieldSettings.FieldItems != null)
                ? m_oSettings.FixedFieldSettings.FieldItems.Where(oItem => oItem != null && oItem.StartPos >= 1 && oItem.StartPos <= oItem.EndPos)
                : Enumerable.Empty<FixedFieldItem>();
            // Header items must end within HeaderSize and row items within LineSize. Items that
            // run past are ignored without a message. Both lists are sorted by StartPos.
            m_oHeaderItems = oItems.Where(oItem => !oItem.IsRow && oItem.EndPos <= m_oSettings.HeaderSize).OrderBy(oItem => oItem.StartPos).ToList();
            m_oRowItems = oItems.Where(oItem => oItem.IsRow && oItem.EndPos <= m_oSettings.LineSize).OrderBy(oItem => oItem.StartPos).ToList();

            int nCountH, nCountR;
            // These counts size the header and row value arrays created in ParseFields.
            Library.ParseFieldInfos(m_oFieldInfos, out nCountH, out nCountR);
            m_nHeaderObjectCount = nCountH;
            m_nRowObjectCount = nCountR;
        }

        /// <summary>読み込み用のストリーム（呼出元で閉じる）</summary>
        public FileStream CreateStreamReader()
        {
            FileStream oStream = new FileStream(m_sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_oOpened.Add(oStream);
            return oStream;
        }

        /// <summary>書き込み用のストリーム（上書き、呼出元で閉じる）</summary>
        public FileStream CreateStreamWriter()
        {
            // FileMode.Create truncates an existing file. FileShare.None blocks other opens until
            // the stream is closed.
            FileStream oStream = new FileStream(m_sFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
            m_oOpened.Add(oStream);
            return oStream;
        }

        /// <summary>
        /// 1 レコードのバイト列からページ情報を作る。読めた長さを超える項目は空、値の無い明細行は作らない。
        /// </summary>
        public EnumResult ParseFields(BackgroundWorker oWorker, int nReadCount, byte[] oRecord, out InputData.PageInfo oPageInfo)
        {
            // The page is always created, so the out value is set even for a null record.
            oPageInfo = new InputData.PageInfo();
            oPageInfo.HeaderValues = InputData.HeaderValues.CreateHeaderValues(m_nHeaderObjectCount);
            oPageInfo.RowValues = new System.Collections.ObjectModel.ObservableCollection<InputData.RowValueItem>();
            if (oRecord == null)
            {
                return EnumResult.OK;
            }
            if (oWorker != null && oWorker.CancellationPending)
            {
                return EnumResult.Cancel;
            }
            // Negative read counts become 0, and counts larger than the buffer are capped. Bytes
            // past nLength count as missing, so a field crossing it is cut there.
            int nLength = Math.Min(Math.Max(nReadCount, 0), oRecord.Length);

            foreach (FixedFieldItem oItem in m_oHeaderItems)
            {
                InputData.FieldInfo oInfo;
                // A null ObjectID is looked up as "". FieldIndex must be below the header count
                // from ParseFieldInfos.
                if (oPageInfo.HeaderValues != null && m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) && !oInfo.IsRow)
                {
                    oPageInfo.HeaderValues.Values[oInfo.FieldIndex] = this.ReadValue(oRecord, nLength, oItem.StartPos - 1, oItem.EndPos);
                }
            }

            int nLineSize = m_oSettings.LineSize;
            // With no row fields or no line size, no rows are read.
            if (m_nRowObjectCount < 1 || nLineSize < 1 || m_oRowItems.Count < 1)
            {
                return EnumResult.OK;
            }
            int nLineCount = m_oSettings.LineCount;
            if (m_oSettings.IsRangeOverRead)
            {
                // The larger of RecordSize and the read length is used. For example, with
                // RecordSize 100, HeaderSize 20, LineSize 16 and 120 bytes read, 100 / 16 gives 6
                // lines.
                int nRest = Math.Max(m_oSettings.RecordSize, nLength) - m_oSettings.HeaderSize;
                nLineCount = nRest <= 0 ? 0 : nRest / nLineSize;
            }
            for (int nLine = 0; nLine < nLineCount; nLine++)
            {
                int nLineStart = m_oSettings.HeaderSize + nLine * nLineSize;
                // The first line that starts past the read bytes ends the loop. A partly read line
                // is still parsed, with its fields cut at nLength.
                if (nLineStart >= nLength)
                {
                    break;
                }
                InputData.RowValueItem oRow = InputData.RowValueItem.CreateRowValueItem(m_nRowObjectCount);
                bool bHasValue = false;
                foreach (FixedFieldItem oItem in m_oRowItems)
                {
                    InputData.FieldInfo oInfo;
                    if (!m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) || !oInfo.IsRow)
                    {
                        continue;
                    }
                    string sValue = this.ReadValue(oRecord, nLength, nLineStart + oItem.StartPos - 1, nLineStart + oItem.EndPos);
                    // Blank values are not stored. A line with only blank values is dropped, so
                    // later rows move up.
                    if (sValue.Length > 0)
                    {
                        oRow.Values[oInfo.FieldIndex] = sValue;
                        bHasValue = true;
                    }
                }
                if (bHasValue)
                {
                    oPageInfo.RowValues.Add(oRow);
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// ファイルから値を受けない項目を空の値にする。明細項目がある場合、明細行が無ければ空の 1 行を置く。
        /// </summary>
        public void SetUndefinedFieldValue(ref InputData.PageInfo oPageInfo)
        {
            // A null page is replaced, so the caller's reference always ends up set.
            if (oPageInfo == null)
            {
                oPageInfo = new InputData.PageInfo();
            }
            ExternalVariableFileReaderWriter.FillUndefined(oPageInfo, m_nHeaderObjectCount, m_nRowObjectCount);
        }

        /// <summary>
        /// ページ情報をレコードにして書く。明細は LineCount 行ずつ 1 レコードにし、各レコードにヘッダ項目を繰り返す。
        /// </summary>
        public EnumResult WriteFields(BackgroundWorker oWorker, Stream oWriter, InputData.PageInfo oPageInfo)
        {
            if (oPageInfo == null)
            {
                return EnumResult.OK;
            }
            // The record is at least header plus LineSize × LineCount. For example, with
            // RecordSize 0, HeaderSize 20, LineSize 16 and LineCount 5, the size is 100.
            int nRecordSize = Math.Max(m_oSettings.RecordSize, m_oSettings.HeaderSize + Math.Max(m_oSettings.LineSize, 0) * Math.Max(m_oSettings.LineCount, 0));
            int nLinesPerRecord = Math.Max(m_oSettings.LineCount, 0);
            List<InputData.RowValueItem> oRows = oPageInfo.RowValues == null
                ? new List<InputData.RowValueItem>()
                : oPageInfo.RowValues.Where(oRow => oRow != null).ToList();
            // The row count is divided by LineCount, rounding up: 7 rows at 5 per record make 2
            // records. With no rows or a LineCount of 0, one header-only record is still written.
            int nRecordCount = (nLinesPerRecord < 1 || oRows.Count < 1) ? 1 : (oRows.Count + nLinesPerRecord - 1) / nLinesPerRecord;
            // The first byte of the encoded space fills every byte no field writes.
            byte yBlank = m_oEncoding.GetBytes(" ")[0];

            for (int nRecord = 0; nRecord < nRecordCount; nRecord++)
            {
                if (oWorker != null && oWorker.CancellationPending)
                {
                    return EnumResult.Cancel;
                }
                // Each record starts as all blanks, so missing values and gaps between fields come
                // out blank.
                byte[] oRecord = Enumerable.Repeat(yBlank, nRecordSize).ToArray();
                foreach (FixedFieldItem oItem in m_oHeaderItems)
                {
                    InputData.FieldInfo oInfo;
                    if (oPageInfo.HeaderValues != null && m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) && !oInfo.IsRow)
                    {
                        // The header values are repeated in every record.
                        this.WriteValue(oRecord, oItem.StartPos - 1, oItem.EndPos, oPageInfo.HeaderValues.Values[oInfo.FieldIndex]);
                    }
                }
                for (int nLine = 0; nLine < nLinesPerRecord; nLine++)
                {
                    int nRowIndex = nRecord * nLinesPerRecord + nLine;
                    if (nRowIndex >= oRows.Count)
                    {
                        break;
                    }
                    // With a LineCount of 0 this loop never runs, so no rows are written.
                    int nLineStart = m_oSettings.HeaderSize + nLine * m_oSettings.LineSize;
                    foreach (FixedFieldItem oItem in m_oRowItems)
                    {
                        InputData.FieldInfo oInfo;
                        if (m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) && oInfo.IsRow)
                        {
                            this.WriteValue(oRecord, nLineStart + oItem.StartPos - 1, nLineStart + oItem.EndPos, oRows[nRowIndex].Values[oInfo.FieldIndex]);
                        }
                    }
                }
                // Records are written back to back with no separator.
                oWriter.Write(oRecord, 0, oRecord.Length);
            }
            return EnumResult.OK;
        }

        public void Dispose()
        {
            // Dispose may be called more than once; only the first call closes streams.
            if (m_bDisposed)
            {
                return;
            }
            m_bDisposed = true;
            foreach (IDisposable oStream in m_oOpened)
            {
                oStream.Dispose();
            }
            m_oOpened.Clear();
        }

        /// <summary>[nStart, nEnd) のバイトを文字列にする（読めた長さまで）</summary>
        private string ReadValue(byte[] oRecord, int nLength, int nStart, int nEnd)
        {
            // nEnd is exclusive, so EndPos can be used directly. It is then capped at the read
            // length.
            nEnd = Math.Min(nEnd, nLength);
            if (nStart < 0 || nStart >= nEnd)
            {
                return string.Empty;
            }
            // Trailing spaces, NULs and full-width spaces are removed. Leading blanks are kept.
            return m_oEncoding.GetString(oRecord, nStart, nEnd - nStart).TrimEnd(' ', '\0', '\u3000');
        }

        /// <summary>値を [nStart, nEnd) に書く。入りきらない文字は書かない（文字の途中で切らない）。</summary>
        private void WriteValue(byte[] oRecord, int nStart, int nEnd, string sValue)
        {
            // Null or empty values and fields outside the record are skipped, leaving blanks,
            // instead of throwing.
            if (string.IsNullOrEmpty(sValue) || nStart < 0 || nEnd > oRecord.Length || nStart >= nEnd)
            {
                return;
            }
            int nPos = nStart;
            // Whole text elements are encoded, so a surrogate pair or combining sequence is never
            // split. The first element that does not fit stops the write. For example, three
            // two-byte characters in a 5-byte field write 4 bytes, and the last byte stays blank.
            System.Globalization.TextElementEnumerator oChars = System.Globalization.StringInfo.GetTextElementEnumerator(sValue);
            while (oChars.MoveNext())
            {
                byte[] oBytes = m_oEncoding.GetBytes(oChars.GetTextElement());
                if (nPos + oBytes.Length > nEnd)
                {
                    break;
                }
                Buffer.BlockCopy(oBytes, 0, oRecord, nPos, oBytes.Length);
                nPos += oBytes.Length;
            }
        }
    }
}
