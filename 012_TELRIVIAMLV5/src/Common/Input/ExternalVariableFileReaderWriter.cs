using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input
{
    using TELRIVIA.MLV5.Common.Input.Data;

    /// <summary>
    /// 外部可変ファイルと入力データ（ページ情報）の変換。
    /// A record (one line of the file) holds HeaderItemCount header fields followed by the
    /// detail lines, LineItemCount fields each: LineCount lines, or as many as the record holds
    /// when IsReadFieldEnd is set. A field item's FieldNumber counts from 1 within the header
    /// part or within one detail line. The page's values are addressed through the field infos,
    /// keyed by input object ID.
    /// </summary>
    public class ExternalVariableFileReaderWriter : ExternalVariableFileReaderWriterBase
    {
        /// <summary>
        /// Keyed by input object ID. Each FieldInfo gives the slot (FieldIndex) in the header
        /// values or in a row's values, and IsRow says which of the two it is.
        /// </summary>
        private readonly SortedList<string, InputData.FieldInfo> m_oFieldInfos;
        private readonly ArrayOfInputObject m_oInputObjects;
        private List<VariableFieldItem> m_oHeaderItems = new List<VariableFieldItem>();
        private List<VariableFieldItem> m_oRowItems = new List<VariableFieldItem>();
        private int m_nHeaderFieldCount;
        private int m_nRowObjectCount;
        private int m_nHeaderObjectCount;
        private readonly List<IDisposable> m_oOpened = new List<IDisposable>();

        public ExternalVariableFileReaderWriter(string FilePath, VariableFileSettings Settings,
            SortedList<string, InputData.FieldInfo> FieldInfos, ArrayOfInputObject InputObjects)
            : base(FilePath, Settings)
        {
            // A null argument becomes an empty list, so TryGetValue still works and every field
            // item is then skipped.
            m_oFieldInfos = FieldInfos ?? new SortedList<string, InputData.FieldInfo>();
            m_oInputObjects = InputObjects;
        }

        /// <summary>
        /// 設定から文字の扱いと項目の並びを決める。
        /// </summary>
        public void Initialize()
        {
            if (m_oSettings == null)
            {
                m_oSettings = new VariableFileSettings();
            }
            m_oDataSourceEncoding = LibString.GetEncoding(m_oSettings.EncodingType);
            m_bHasFieldsEnclosedInQuotes = m_oSettings.IsRemoveQuateMark;
            m_sDelimitedChar = GetDelimitedChar(m_oSettings);
            // Only the first character of QuateMark is used. A double quote is used when it is
            // unset.
            m_sQuotedChar = string.IsNullOrEmpty(m_oSettings.QuateMark) ? '"' : m_oSettings.QuateMark[0];

            // Items with FieldNumber below 1 are dropped because FieldNumber - 1 is used as an
            // array index everywhere below.
            IEnumerable<VariableFieldItem> oItems = (m_oSettings.VariableFieldSettings != null && m_oSettings.VariableFieldSettings.FieldItems != null)
                ? m_oSettings.VariableFieldSettings.FieldItems.Where(oItem => oItem != null && oItem.FieldNumber >= 1)
                : Enumerable.Empty<VariableFieldItem>();
            m_oHeaderItems = oItems.Where(oItem => !oItem.IsRow).OrderBy(oItem => oItem.FieldNumber).ToList();
            m_oRowItems = oItems.Where(oItem => oItem.IsRow).OrderBy(oItem => oItem.FieldNumber).ToList();
            // A negative HeaderItemCount is treated as 0, so detail lines start at field 0.
            m_nHeaderFieldCount = Math.Max(m_oSettings.HeaderItemCount, 0);

            int nCountH, nCountR;
            // These counts size the header value array in NewPage and each detail row's value
            // array.
            Library.ParseFieldInfos(m_oFieldInfos, out nCountH, out nCountR);
            m_nHeaderObjectCount = nCountH;
            m_nRowObjectCount = nCountR;
        }

        /// <summary>読み込み用のストリーム（呼出元で閉じる）</summary>
        public CustomStreamReader CreateStreamReader()
        {
            CustomStreamReader oReader = new CustomStreamReader(m_sFilePath, m_oDataSourceEncoding);
            oReader.DelimiteredCharacter = m_sDelimitedChar;
            oReader.QuotedCharacter = m_sQuotedChar;
            oReader.HasFieldsEnclosedInQuotes = m_bHasFieldsEnclosedInQuotes;
            oReader.TrimWhiteSpace = false;
            oReader.IsUseCrCodeNewLineOnReadFields = false;
            // Tracked so that disposing this object also disposes every stream it created.
            m_oOpened.Add(oReader);
            return oReader;
        }

        /// <summary>書き込み用のストリーム（上書き、呼出元で閉じる）</summary>
        public StreamWriter CreateStreamWriter()
        {
            // false: an existing file is overwritten, not appended to.
            StreamWriter oWriter = new StreamWriter(m_sFilePath, false, m_oDataSourceEncoding);
            m_oOpened.Add(oWriter);
            return oWriter;
        }

        /// <summary>
        /// 1 レコードのフィールドからページ情報を作る。値の無い明細行は作らない。
        /// </summary>
        public EnumResult ParseFields(BackgroundWorker oWorker, string[] oFields, out InputData.PageInfo oPageInfo)
        {
            // The out page is created before any early return, so callers always get a page,
            // including on Cancel.
            oPageInfo = NewPage();
            if (oFields == null)
            {
                return EnumResult.OK;
            }
            if (oWorker != null && oWorker.CancellationPending)
            {
                return EnumResult.Cancel;
            }

            foreach (VariableFieldItem oItem in m_oHeaderItems)
            {
                InputData.FieldInfo oInfo;
                // Values are stored at the FieldInfo's FieldIndex, not at the file position.
                // Unknown IDs and items whose FieldInfo is a row field are skipped.
                if (!m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) || oInfo.IsRow || oPageInfo.HeaderValues == null)
                {
                    continue;
                }
                int nIndex = oItem.FieldNumber - 1;
                // A record shorter than the item's position leaves that value null.
                // SetUndefinedFieldValue turns it into an empty string later.
                if (nIndex < oFields.Length)
                {
                    oPageInfo.HeaderValues.Values[oInfo.FieldIndex] = oFields[nIndex] ?? string.Empty;
                }
            }

            int nLineItemCount = m_oSettings.LineItemCount;
            // Without detail objects, line width or detail items, the page keeps its header values
            // and no rows.
            if (m_nRowObjectCount < 1 || nLineItemCount < 1 || m_oRowItems.Count < 1)
            {
                return EnumResult.OK;
            }
            int nLineCount = m_oSettings.LineCount;
            if (m_oSettings.IsReadFieldEnd)
            {
                int nRest = oFields.Length - m_nHeaderFieldCount;
                // With IsReadFieldEnd the line count follows the record length, rounded up.
                // Example: 10 fields, 2 header fields, 3 per line gives (8 + 2) / 3 = 3 lines, and
                // the last line holds 2 fields.
                nLineCount = nRest <= 0 ? 0 : (nRest + nLineItemCount - 1) / nLineItemCount;
            }
            for (int nLine = 0; nLine < nLineCount; nLine++)
            {
                int nLineStart = m_nHeaderFieldCount + nLine * nLineItemCount;
                // A record with fewer than LineCount lines stops here instead of producing empty
                // rows.
                if (nLineStart >= oFields.Length)
                {
                    break;
                }
                InputData.RowValueItem oRow = InputData.RowValueItem.CreateRowValueItem(m_nRowObjectCount);
                bool bHasValue = false;
                foreach (VariableFieldItem oItem in m_oRowItems)
                {
                    InputData.FieldInfo oInfo;
                    // FieldNumber beyond LineItemCount would read into the next line, so such
                    // items are ignored.
                    if (oItem.FieldNumber > nLineItemCount || !m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) || !oInfo.IsRow)
                    {
                        continue;
                    }
                    int nIndex = nLineStart + oItem.FieldNumber - 1;
                    // Empty fields do not count as a value. A line whose fields are all empty is
                    // not added.
                    if (nIndex < oFields.Length && !string.IsNullOrEmpty(oFields[nIndex]))
                    {
                        oRow.Values[oInfo.FieldIndex] = oFields[nIndex];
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
            if (oPageInfo == null)
            {
                oPageInfo = NewPage();
            }
            FillUndefined(oPageInfo, m_nHeaderObjectCount, m_nRowObjectCount);
        }

        /// <summary>ヘッダ（項目名の行）を書く</summary>
        public EnumResult WriteFileHeader(BackgroundWorker oWorker, StreamWriter oWriter)
        {
            if (oWorker != null && oWorker.CancellationPending)
            {
                return EnumResult.Cancel;
            }
            // The name line has the same field count as a data record, so columns line up.
            string[] oNames = new string[this.GetRecordFieldCount()];
            foreach (VariableFieldItem oItem in m_oHeaderItems)
            {
                if (oItem.FieldNumber <= m_nHeaderFieldCount)
                {
                    oNames[oItem.FieldNumber - 1] = GetItemName(oItem);
                }
            }
            // Detail item names repeat once for each of the LineCount lines.
            for (int nLine = 0; nLine < Math.Max(m_oSettings.LineCount, 0); nLine++)
            {
                foreach (VariableFieldItem oItem in m_oRowItems)
                {
                    if (oItem.FieldNumber <= m_oSettings.LineItemCount)
                    {
                        oNames[m_nHeaderFieldCount + nLine * m_oSettings.LineItemCount + oItem.FieldNumber - 1] = GetItemName(oItem);
                    }
                }
            }
            oWriter.WriteLine(LibString.MakeSeparatorText(oNames.Select(s => s ?? string.Empty).ToList(), m_sDelimitedChar, m_sQuotedChar, m_bHasFieldsEnclosedInQuotes, true));
            return EnumResult.OK;
        }

        /// <summary>
        /// ページ情報をレコードにして書く。明細は LineCount 行ずつ 1 レコードにし、各レコードにヘッダ項目を繰り返す。
        /// </summary>
        public EnumResult WriteFields(BackgroundWorker oWorker, StreamWriter oWriter, InputData.PageInfo oPageInfo)
        {
            if (oPageInfo == null)
            {
                return EnumResult.OK;
            }
            int nLinesPerRecord = Math.Max(m_oSettings.LineCount, 0);
            List<InputData.RowValueItem> oRows = oPageInfo.RowValues == null
                ? new List<InputData.RowValueItem>()
                : oPageInfo.RowValues.Where(oRow => oRow != null).ToList();
            // Rows are split into records of LineCount lines, rounded up. Example: 5 rows with
            // LineCount 2 give 3 records. With no rows, or LineCount below 1, one record holds
            // only header values.
            int nRecordCount = (nLinesPerRecord < 1 || oRows.Count < 1) ? 1 : (oRows.Count + nLinesPerRecord - 1) / nLinesPerRecord;

            for (int nRecord = 0; nRecord < nRecordCount; nRecord++)
            {
                // Checked per record. Records already written stay in the writer.
                if (oWorker != null && oWorker.CancellationPending)
                {
                    return EnumResult.Cancel;
                }
                string[] oValues = new string[this.GetRecordFieldCount()];
                foreach (VariableFieldItem oItem in m_oHeaderItems)
                {
                    InputData.FieldInfo oInfo;
                    if (oItem.FieldNumber <= m_nHeaderFieldCount && oPageInfo.HeaderValues != null
                        && m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) && !oInfo.IsRow)
                    {
                        // Header values are repeated in every record of the page.
                        oValues[oItem.FieldNumber - 1] = oPageInfo.HeaderValues.Values[oInfo.FieldIndex];
                    }
                }
                for (int nLine = 0; nLine < nLinesPerRecord; nLine++)
                {
                    int nRowIndex = nRecord * nLinesPerRecord + nLine;
                    if (nRowIndex >= oRows.Count)
                    {
                        break;
                    }
                    foreach (VariableFieldItem oItem in m_oRowItems)
                    {
                        InputData.FieldInfo oInfo;
                        if (oItem.FieldNumber <= m_oSettings.LineItemCount
                            && m_oFieldInfos.TryGetValue(oItem.ObjectID ?? string.Empty, out oInfo) && oInfo.IsRow)
                        {
                            // nLine is the position within this record. nRowIndex is the position
                            // within the page.
                            oValues[m_nHeaderFieldCount + nLine * m_oSettings.LineItemCount + oItem.FieldNumber - 1] = oRows[nRowIndex].Values[oInfo.FieldIndex];
                        }
                    }
                }
                oWriter.WriteLine(LibString.MakeSeparatorText(oValues.Select(s => s ?? string.Empty).ToList(), m_sDelimitedChar, m_sQuotedChar, m_bHasFieldsEnclosedInQuotes, true));
            }
            return EnumResult.OK;
        }

        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                foreach (IDisposable oStream in m_oOpened)
                {
                    oStream.Dispose();
                }
                m_oOpened.Clear();
            }
            base.Dispose(bDisposing);
        }

        /// <summary>空のページ（明細は行なし）</summary>
        private InputData.PageInfo NewPage()
        {
            InputData.PageInfo oPageInfo = new InputData.PageInfo();
            oPageInfo.HeaderValues = InputData.HeaderValues.CreateHeaderValues(m_nHeaderObjectCount);
            oPageInfo.RowValues = new System.Collections.ObjectModel.ObservableCollection<InputData.RowValueItem>();
            return oPageInfo;
        }

        /// <summary>
        /// 未設定の値を空文字にする（外部固定ファイルと共用）。
        /// </summary>
        internal static void FillUndefined(InputData.PageInfo oPageInfo, int nHeaderObjectCount, int nRowObjectCount)
        {
            // Header values are created only when header objects exist.
            if (oPageInfo.HeaderValues == null && nHeaderObjectCount > 0)
            {
                oPageInfo.HeaderValues = InputData.HeaderValues.CreateHeaderValues(nHeaderObjectCount);
            }
            if (oPageInfo.HeaderValues != null)
            {
                for (int i = 0; i < oPageInfo.HeaderValues.Values.Count; i++)
                {
                    if (oPageInfo.HeaderValues.Values[i] == null)
                    {
                        oPageInfo.HeaderValues.Values[i] = string.Empty;
                    }
                }
            }
            // With no detail objects, rows are left as they are.
            if (nRowObjectCount < 1)
            {
                return;
            }
            if (oPageInfo.RowValues == null)
            {
                oPageInfo.RowValues = new System.Collections.ObjectModel.ObservableCollection<InputData.RowValueItem>();
            }
            for (int nRow = 0; nRow < oPageInfo.RowValues.Count; nRow++)
            {
                if (oPageInfo.RowValues[nRow] == null)
                {
                    oPageInfo.RowValues[nRow] = InputData.RowValueItem.CreateRowValueItem(nRowObjectCount);
                    continue;
                }
                for (int i = 0; i < oPageInfo.RowValues[nRow].Values.Count; i++)
                {
                    if (oPageInfo.RowValues[nRow].Values[i] == null)
                    {
                        oPageInfo.RowValues[nRow].Values[i] = string.Empty;
                    }
                }
            }
            // When detail objects exist, a page always ends up with at least one detail row.
            if (oPageInfo.RowValues.Count < 1)
            {
                oPageInfo.RowValues.Add(InputData.RowValueItem.CreateRowValueItem(nRowObjectCount));
            }
        }

        private int GetRecordFieldCount()
        {
            // Example: 2 header fields plus 3 lines of 4 fields give 14 fields per record.
            return m_nHeaderFieldCount + Math.Max(m_oSettings.LineItemCount, 0) * Math.Max(m_oSettings.LineCount, 0);
        }

        /// <summary>項目名（入力項目の名前、無ければ設定の項目名）</summary>
        private string GetItemName(VariableFieldItem oItem)
        {
            // Matched by ObjectID. InputItemName is the fallback when no object matches or the
            // object's name is empty.
            InputObject oObject = m_oInputObjects == null ? null : m_oInputObjects.FirstOrDefault(o => o != null && o.ObjectID == oItem.ObjectID);
            return oObject != null && !string.IsNullOrEmpty(oObject.Name) ? oObject.Name : oItem.InputItemName;
        }
    }
}
