/*
 * Reads and writes one page's data as UTF-8 CSV files in a page folder. Header_{n}.csv holds the
 * page-level field values and Row_{n}.csv holds one line per row item. The optional
 * InputCheckHeader_{n}.csv and InputCheckRow_{n}.csv hold input-check values in the same layout.
 * Fields are split by IsRow, and a file group is read or written only when at least one field of
 * that kind exists. Saving writes a fixed Temp*.csv file, deletes any existing numbered file and
 * then moves the temp file into its place. Static writers take the column title and a name lookup
 * as arguments; the instance wrappers fill these from GetBaseString and GetInputItemName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    public partial class ManagerBase: CommonManagerBase
    {
        /// <summary>
        /// Fills oPageInfo from the numbered files of page nPageNumber. Each file's first line
        /// holds column titles and is skipped. In the data lines, the first column is parsed with
        /// bool.Parse into IsPrintExecuted and the rest are appended to Values, while input-check
        /// lines go whole into HasInputErrors. Returns Cancel as soon as the worker asks for it,
        /// and oPageInfo then holds only what was read so far.
        /// </summary>
        public EnumResult LoadPageInfoFile(BackgroundWorker oWorker, string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, out InputData.PageInfo oPageInfo) {
            // The row limits count the title line, so the header file may hold one title line and
            // one data line; a third line makes nRow 3 > 2 and throws.
            int nPageHeaderMaxRow = 1 + 1;
            int nPageRecordMaxRow = 350000 + 1;
            string sHeaderFilePath = Path.Combine(sPageInfoFolder, string.Format("Header_{0}.csv", nPageNumber));
            string sRowDataFilePath = Path.Combine(sPageInfoFolder, string.Format("Row_{0}.csv", nPageNumber));
            string sInputCheckHeaderFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckHeader_{0}.csv", nPageNumber));
            string sInputCheckRowDataFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckRow_{0}.csv", nPageNumber));

            // Header and row counts decide which file groups are read; with zero header fields,
            // neither header file is opened, even if it exists on disk.
            int nPageHeaderInfoCount = oFieldInfos.Where(oInfo => !oInfo.Value.IsRow).Count();
            int nPageRowInfoCount = oFieldInfos.Where(oInfo => oInfo.Value.IsRow).Count();
            // Assigned before any reading so the out parameter is set on every return path,
            // including Cancel; an exception leaves the caller's variable unassigned.
            oPageInfo = new InputData.PageInfo();

            /// ヘッダー情報
            /// ↓ここから↓
            if (nPageHeaderInfoCount > 0) {
                // The header data file is opened whenever header fields exist; only the
                // input-check files are guarded by File.Exists. All readers use the same settings:
                // comma-separated, double-quote enclosed, untrimmed.
                using (CustomStreamReader oReader = new CustomStreamReader(sHeaderFilePath, Encoding.UTF8)) {
                    oReader.DelimiteredCharacter = ',';
                    oReader.QuotedCharacter = '\"';
                    oReader.HasFieldsEnclosedInQuotes = true;
                    oReader.TrimWhiteSpace = false;
                    oReader.IsUseCrCodeNewLineOnReadFields = false;

                    int nRow = 0;
                    while (!oReader.EndOfData) {
                        nRow++;
                        // The first line holds the column titles written by CreateHeaderFile, so
                        // it is read and discarded without a row-limit check.
                        if (nRow == 1)
                        {   /// [ヘッダー情報]
                            oReader.ReadFields();
                            continue;
                        }

                        // The limit is checked before the line is read, so exceeding it throws
                        // even if that extra line would have parsed.
                        if (nRow > nPageHeaderMaxRow) throw new InvalidOperationException(GetBaseString("MessageBoxText.E_DataCountOver"));
                        string[] asValues = oReader.ReadFields();
                        int nCount = asValues.Length;
                        for (int i = 0; i < nCount; i++) {
                            // Example: the data line True,A,B gives IsPrintExecuted = true and
                            // Values = [A, B]. A first column other than a bool text such as True
                            // or False makes bool.Parse throw a FormatException.
                            if (i == 0) { oPageInfo.HeaderValues.IsPrintExecuted = bool.Parse(asValues[i]); }
                            else { oPageInfo.HeaderValues.Values.Add(asValues[i]); }
                        }
                        // Cancellation is polled once per data line, after that line's values are
                        // stored.
                        if (oWorker != null && oWorker.CancellationPending) {
                            return EnumResult.Cancel;
                        }
                    }   /// while (!oReader.EndOfData)
                }   /// using
                // A missing input-check header file is not an error; HasInputErrors then stays as
                // PageInfo created it.
                if (System.IO.File.Exists(sInputCheckHeaderFilePath)) {
                    using (CustomStreamReader oReader = new CustomStreamReader(sInputCheckHeaderFilePath, Encoding.UTF8)) {
                        oReader.DelimiteredCharacter = ',';
                        oReader.QuotedCharacter = '\"';
                        oReader.HasFieldsEnclosedInQuotes = true;
                        oReader.TrimWhiteSpace = false;
                        oReader.IsUseCrCodeNewLineOnReadFields = false;

                        int nRow = 0;
                        while (!oReader.EndOfData) {
                            nRow++;
                            if (nRow == 1) {   /// [ヘッダー情報]
                                oReader.ReadFields();
                                continue;
                            }

                            if (nRow > nPageHeaderMaxRow) throw new InvalidOperationException(GetBaseString("MessageBoxText.E_DataCountOver"));
                            string[] asValues = oReader.ReadFields();
                            int nCount = asValues.Length;

                            for (int i = 0; i < nCount; i++) {
                                // Unlike the header data file, there is no print-executed column
                                // here, so every column including the first goes into
                                // HasInputErrors, matching CreateInputCheckHeaderFile's layout.
                                oPageInfo.HeaderValues.HasInputErrors.Add(asValues[i]);
                            }
                            if (oWorker != null && oWorker.CancellationPending) {
                                return EnumResult.Cancel;
                            }
                        }   /// while (!oReader.EndOfData)
                    }   /// using
                }
            }
            /// ヘッダー情報
            /// ↑ここまで↑
            
            /// 行情報
            /// ↓ここから↓
            if (nPageRowInfoCount > 0) {
                // Each data line becomes a new RowValueItem appended to RowValues, so the row
                // order in the file becomes the list order.
                using (CustomStreamReader oReader = new CustomStreamReader(sRowDataFilePath, Encoding.UTF8)) {
                    oReader.DelimiteredCharacter = ',';
                    oReader.QuotedCharacter = '\"';
                    oReader.HasFieldsEnclosedInQuotes = true;
                    oReader.TrimWhiteSpace = false;
                    oReader.IsUseCrCodeNewLineOnReadFields = false;

                    int nRow = 0;
                    while (!oReader.EndOfData) {
                        nRow++;
                        if (nRow == 1)
                        {   /// [ヘッダー情報]
                            oReader.ReadFields();
                            continue;
                        }

                        // nPageRecordMaxRow counts the title line, so up to 350000 row items can
                        // be loaded before this throws.
                        if (nRow > nPageRecordMaxRow) throw new InvalidOperationException(GetBaseString("MessageBoxText.E_DataCountOver"));
                        string[] asValues = oReader.ReadFields();
                        int nCount = asValues.Length;

                        /// [行データ情報]
                        InputData.RowValueItem oRowData = new InputData.RowValueItem();
                        for (int i = 0; i < nCount; i++) {
                            // Same split as the header line: column 0 must be a bool text, the
                            // remaining columns are appended to Values in file order.
                            if (i == 0) { oRowData.IsPrintExecuted = bool.Parse(asValues[i]); }
                            else { oRowData.Values.Add(asValues[i]); }
                        }
                        oPageInfo.RowValues.Add(oRowData);

                        if (oWorker != null && oWorker.CancellationPending) {
                            return EnumResult.Cancel;
                        }
                    }
                }   /// using
                // Input-check rows are matched to already loaded rows by position, so the row data
                // file must be read first, as it is above.
                if (System.IO.File.Exists(sInputCheckRowDataFilePath)) {
                    using (CustomStreamReader oReader = new CustomStreamReader(sInputCheckRowDataFilePath, Encoding.UTF8)) {
                        oReader.DelimiteredCharacter = ',';
                        oReader.QuotedCharacter = '\"';
                        oReader.HasFieldsEnclosedInQuotes = true;
                        oReader.TrimWhiteSpace = false;
                        oReader.IsUseCrCodeNewLineOnReadFields = false;

                        int nRow = 0;
                        while (!oReader.EndOfData) {
                            nRow++;
                            if (nRow == 1) {   /// [ヘッダー情報]
                                oReader.ReadFields();
                                continue;
                            }

                            if (nRow > nPageRecordMaxRow) throw new InvalidOperationException(GetBaseString("MessageBoxText.E_DataCountOver"));
                            string[] asValues = oReader.ReadFields();
                            int nCount = asValues.Length;

                            /// [行データ情報]
                            if (oPageInfo.RowValues.Count > nRow - 2) {
                                for (int i = 0; i < nCount; i++) {
                                    oPageInfo.RowValues[nRow - 2].HasInputErrors.Add(asValues[i]);
                                }
                                // This cancellation check sits inside the position-match branch,
                                // so it runs only for lines that matched a loaded row.
                                if (oWorker != null && oWorker.CancellationPending) {
                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }   /// using
                }
            }
            /// ↑ここまで↑
            /// 行情報
            return EnumResult.OK;
        }

        /// <summary>
        /// Convenience overload with no worker. It passes a throwaway counter and ignores the
        /// result, since without a worker the call cannot return Cancel.
        /// </summary>
        public void SavePageInfoFile(string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, bool bSaveInputCheck = false) {
            long nTotal = 0;
            SavePageInfoFile(null, ref nTotal, sPageInfoFolder, nPageNumber, oFieldInfos, oPageInfo, bSaveInputCheck);
        }
        /// <summary>
        /// Writes the page's files and adds to nTotal, a running count shared across calls: one per
        /// non-null row written, or one for the whole page when there are no row fields. Progress
        /// is reported with percent 0 and nTotal as the user state, so the caller derives its own
        /// percentage. With bSaveInputCheck set, the input-check files are written too.
        /// </summary>
        public EnumResult SavePageInfoFile(BackgroundWorker oWorker, ref long nTotal, string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, bool bSaveInputCheck = false) {

            // Temp names carry no page number, so every save into the same folder reuses these
            // four paths and each is moved away before the next page is saved.
            string sHeaderFilePath = Path.Combine(sPageInfoFolder, string.Format("TempHeader.csv"));
            string sRowDataFilePath = Path.Combine(sPageInfoFolder, string.Format("TempRow.csv"));

            string sInputCheckHeaderFilePath = Path.Combine(sPageInfoFolder, string.Format("TempInputCheckHeader.csv"));
            string sInputCheckRowDataFilePath = Path.Combine(sPageInfoFolder, string.Format("TempInputCheckRow.csv"));

            int nPageHeaderInfoCount = oFieldInfos.Where(oFieldInfo => !oFieldInfo.Value.IsRow).Count();

            /// [フォルダの存在チェック]
            string sErrorInfo;
            // The folder is created on demand; if File.Library.CreateFolder reports failure, its
            // error text becomes the exception message.
            if (!Directory.Exists(sPageInfoFolder)) {
                if (!File.Library.CreateFolder(sPageInfoFolder, out sErrorInfo))
                    throw new InvalidOperationException(sErrorInfo);
            }

            /// ページ情報
            if (nPageHeaderInfoCount > 0) {
                //レコードNoごとのページ情報が既に存在している場合は削除
                this.CreateHeaderFile(sHeaderFilePath, oFieldInfos, oPageInfo);
                string sFilePath = Path.Combine(sPageInfoFolder, string.Format("Header_{0}.csv", nPageNumber));
                if (System.IO.File.Exists(sFilePath)) {
                    File.Library.DeleteFile(sFilePath);
                }
                // The old numbered file is deleted first because File.Move does not overwrite an
                // existing destination; the new content exists only as the temp file until this
                // move succeeds.
                System.IO.File.Move(sHeaderFilePath, sFilePath);

                // The input-check header is written only on request; otherwise any existing
                // InputCheckHeader_{n}.csv is left as it was.
                if (bSaveInputCheck) {
                    //レコードNoごとのページ情報が既に存在している場合は削除
                    this.CreateInputCheckHeaderFile(sInputCheckHeaderFilePath, oFieldInfos, oPageInfo);
                    string sInputCheckFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckHeader_{0}.csv", nPageNumber));
                    if (System.IO.File.Exists(sInputCheckFilePath)) {
                        File.Library.DeleteFile(sInputCheckFilePath);
                    }
                    System.IO.File.Move(sInputCheckHeaderFilePath, sInputCheckFilePath);
                }
            }
            /// 行情報
            int nPageRowInfoCount = oFieldInfos.Where(oFieldInfo => oFieldInfo.Value.IsRow).Count();
            // The row file is written through the instance WriteRowHead and WriteRowData, giving
            // the title line and then one line per non-null row item.
            if (nPageRowInfoCount > 0) {
                using (StreamWriter oWriter = new StreamWriter(sRowDataFilePath, false, Encoding.UTF8)) {
                    this.WriteRowHead(oWriter, oFieldInfos);
                    foreach (var oInfo in oPageInfo.RowValues) {
                        if( oInfo == null) continue;
                        WriteRowData(oWriter, oInfo);
                        // Null row items are skipped and not counted, so nTotal reflects lines
                        // actually written.
                        nTotal++;
                        if (oWorker != null) {
                            if (oWorker.CancellationPending) {
                                // Returning here disposes the writer but leaves TempRow.csv in the
                                // folder. The previous Row_{n}.csv stays unchanged, while the
                                // header files above have already been replaced.
                                return EnumResult.Cancel;
                            }
                            oWorker.ReportProgress(0, nTotal);
                        }
                    }   /// foreach
                }       /// using
                {
                    //レコードNoごとの行情報が既に存在している場合は削除
                    string sNewFilePath = Path.Combine(sPageInfoFolder, string.Format("Row_{0}.csv", nPageNumber));
                    if (System.IO.File.Exists(sNewFilePath)) {
                        File.Library.DeleteFile(sNewFilePath);
                    }
                    // Same delete-then-move step as the header, so Row_{n}.csv is replaced only
                    // after the whole row file was written without cancellation.
                    System.IO.File.Move(sRowDataFilePath, sNewFilePath);
                }

                // Input-check rows are written in the same order and with the same null skipping
                // as the row file, so line positions still line up with RowValues when loaded.
                if (bSaveInputCheck) {
                    using (StreamWriter oWriter = new StreamWriter(sInputCheckRowDataFilePath, false, Encoding.UTF8)) {
                        this.WriteInputCheckRowHead(oWriter, oFieldInfos);
                        foreach (var oInfo in oPageInfo.RowValues) {
                            if (oInfo == null) continue;
                            WriteInputCheckRowData(oWriter, oInfo);
                        }   /// foreach
                        // In this loop, cancellation is checked and progress reported once after
                        // all rows, and nTotal is not incremented, so input-check lines add
                        // nothing to the count.
                        if (oWorker != null) {
                            if (oWorker.CancellationPending) {
                                return EnumResult.Cancel;
                            }
                            oWorker.ReportProgress(0, nTotal);
                        }
                    }       /// using
                    {
                        //レコードNoごとの行情報が既に存在している場合は削除
                        string sNewInputCheckFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckRow_{0}.csv", nPageNumber));
                        if (System.IO.File.Exists(sNewInputCheckFilePath)) {
                            File.Library.DeleteFile(sNewInputCheckFilePath);
                        }
                        System.IO.File.Move(sInputCheckRowDataFilePath, sNewInputCheckFilePath);
                    }
                }
            } else {
                // A page without row fields still counts as one unit of progress, so callers
                // summing nTotal over pages see every page advance the count.
                nTotal++;
                if (oWorker != null) {
                    oWorker.ReportProgress(0, nTotal);
                }
            }
            return EnumResult.OK;
        }
        /// <summary>
        /// Convenience overload without a worker; the counter is local and the result is ignored.
        /// </summary>
        public void SaveInputCheckPageInfoFile(string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo) {
            long nTotal = 0;
            SaveInputCheckPageInfoFile(null, ref nTotal, sPageInfoFolder, nPageNumber, oFieldInfos, oPageInfo);
        }
        /// <summary>
        /// Writes only the input-check files for the page. It uses the same temp-then-move steps as
        /// SavePageInfoFile and the same temp names as its input-check branch. nTotal grows by one
        /// per non-null row, or by one for the page when there are no row fields.
        /// </summary>
        public EnumResult SaveInputCheckPageInfoFile(BackgroundWorker oWorker, ref long nTotal, string sPageInfoFolder, int nPageNumber, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo) {

            string sHeaderFilePath = Path.Combine(sPageInfoFolder, string.Format("TempInputCheckHeader.csv"));
            string sRowDataFilePath = Path.Combine(sPageInfoFolder, string.Format("TempInputCheckRow.csv"));

            int nPageHeaderInfoCount = oFieldInfos.Where(oFieldInfo => !oFieldInfo.Value.IsRow).Count();

            /// [フォルダの存在チェック]
            string sErrorInfo;
            if (!Directory.Exists(sPageInfoFolder)) {
                if (!File.Library.CreateFolder(sPageInfoFolder, out sErrorInfo))
                    throw new InvalidOperationException(sErrorInfo);
            }

            /// ページ情報
            if (nPageHeaderInfoCount > 0) {
                //レコードNoごとのページ情報が既に存在している場合は削除
                this.CreateInputCheckHeaderFile(sHeaderFilePath, oFieldInfos, oPageInfo); 
                string sFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckHeader_{0}.csv", nPageNumber));
                if (System.IO.File.Exists(sFilePath)) {
                    File.Library.DeleteFile(sFilePath);
                }
                // Replaces InputCheckHeader_{n}.csv only after the temp file is complete, deleting
                // the old one first since File.Move will not overwrite.
                System.IO.File.Move(sHeaderFilePath, sFilePath);
            }
            /// 行情報
            int nPageRowInfoCount = oFieldInfos.Where(oFieldInfo => oFieldInfo.Value.IsRow).Count();
            if (nPageRowInfoCount > 0) {
                using (StreamWriter oWriter = new StreamWriter(sRowDataFilePath, false, Encoding.UTF8)) {
                    this.WriteInputCheckRowHead(oWriter, oFieldInfos);
                    foreach (var oInfo in oPageInfo.RowValues) {
                        if (oInfo == null) continue;
                        WriteInputCheckRowData(oWriter, oInfo);
                        nTotal++;
                        if (oWorker != null) {
                            if (oWorker.CancellationPending) {
                                return EnumResult.Cancel;
                            }
                            oWorker.ReportProgress(0, nTotal);
                        }
                    }   /// foreach
                }       /// using
                {
                    //レコードNoごとの行情報が既に存在している場合は削除
                    string sNewFilePath = Path.Combine(sPageInfoFolder, string.Format("InputCheckRow_{0}.csv", nPageNumber));
                    if (System.IO.File.Exists(sNewFilePath)) {
                        File.Library.DeleteFile(sNewFilePath);
                    }
                    // Reached only when the loop finished without cancellation; a cancel leaves
                    // TempInputCheckRow.csv behind and the old InputCheckRow_{n}.csv in place.
                    System.IO.File.Move(sRowDataFilePath, sNewFilePath);
                }
            } else {
                nTotal++;
                if (oWorker != null) {
                    oWorker.ReportProgress(0, nTotal);
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// ヘッダファイル作成
        /// </summary>
        /// <param name="sHeaderFilePath">フルパス</param>
        public static void CreateHeaderFile(string sHeaderFilePath, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, string sPrintExecutedTitle, Func<string, string> fGetInputItemName) {
            // Writes exactly two lines: a title line and one data line, which is the most
            // LoadPageInfoFile accepts for a header file. The file is overwritten if it exists.
            using (StreamWriter oWriter = new StreamWriter(sHeaderFilePath, false, Encoding.UTF8)) {
                /// 固定ヘッダー行
                List<string> aList = new List<string>();
                // The print-executed column comes first in both lines, matching LoadPageInfoFile,
                // which parses column 0 as a bool.
                aList.Add(sPrintExecutedTitle);
                // Title columns list only header fields (IsRow false), ordered by FieldIndex, and
                // are named through the supplied lookup.
                foreach (string sObjectID in from oFieldInfo in oFieldInfos where !oFieldInfo.Value.IsRow orderby oFieldInfo.Value.FieldIndex select oFieldInfo.Key) {
                    aList.Add(fGetInputItemName(sObjectID));
                }
                string sLine = LibString.MakeSeparatorText<string>(aList, ',', '\"', true, false);
                oWriter.WriteLine(sLine);
                
                /// データ行
                aList = new List<string>();
                // bool.ToString gives True or False, which bool.Parse reads back on load.
                aList.Add(oPageInfo.HeaderValues.IsPrintExecuted.ToString());
                // Values are written in their list order; they line up with the FieldIndex-ordered
                // titles only if the list already follows that order.
                foreach (string sValue in oPageInfo.HeaderValues.Values) {
                    aList.Add(sValue);
                }
                sLine = LibString.MakeSeparatorText<string>(aList, ',', '\"', true, true);
                oWriter.WriteLine(sLine);
            }
        }
        //インスタンスメソッド(UI側から呼び出す)
        public void CreateHeaderFile(string sHeaderFilePath, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo) {
            // Supplies GetInputItemName and the localized print-executed title to the static
            // overload, so callers only pass paths and data.
            Func<string, string> fGetInputItemName = (sObjectID) => { return GetInputItemName(sObjectID); };
            string sPrintExecutedTitle = GetBaseString("InputData.PageFile.IsPrintExecuted");
            CreateHeaderFile(sHeaderFilePath, oFieldInfos, oPageInfo, sPrintExecutedTitle, fGetInputItemName);
        }
        /// <summary>
        /// Same two-line layout as CreateHeaderFile, but without the print-executed column, so each
        /// HasInputErrors entry sits under its header field title.
        /// </summary>
        public static void CreateInputCheckHeaderFile(string sHeaderFilePath, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, string sPrintExecutedTitle, Func<string, string> fGetInputItemName) {
            using (StreamWriter oWriter = new StreamWriter(sHeaderFilePath, false, Encoding.UTF8)) {
                /// 固定ヘッダー行
                List<string> aList = new List<string>();
                foreach (string sObjectID in from oFieldInfo in oFieldInfos where !oFieldInfo.Value.IsRow orderby oFieldInfo.Value.FieldIndex select oFieldInfo.Key) {
                    aList.Add(fGetInputItemName(sObjectID));
                }
                string sLine = LibString.MakeSeparatorText<string>(aList, ',', '\"', true, false);
                oWriter.WriteLine(sLine);

                /// データ行
                aList = new List<string>();
                // All HasInputErrors entries are written in list order; on load every column of
                // the data line is appended back to HasInputErrors.
                foreach (string sValue in oPageInfo.HeaderValues.HasInputErrors) {
                    aList.Add(sValue);
                }
                sLine = LibString.MakeSeparatorText<string>(aList, ',', '\"', true, true);
                oWriter.WriteLine(sLine);
            }
        }
        //インスタンスメソッド(UI側から呼び出す)
        public void CreateInputCheckHeaderFile(string sHeaderFilePath, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo) {
            // Passes the localized title and the item-name lookup to the static overload; the
            // input-check layout itself has no print-executed column.
            Func<string, string> fGetInputItemName = (sObjectID) => { return GetInputItemName(sObjectID); };
            string sPrintExecutedTitle = GetBaseString("InputData.PageFile.IsPrintExecuted");
            CreateInputCheckHeaderFile(sHeaderFilePath, oFieldInfos, oPageInfo, sPrintExecutedTitle, fGetInputItemName);
        }

        /// <summary>
        /// 行データファイル作成
        /// </summary>
        public static void CreateRowDataFile(string sRowDataFilePath, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, string sPrintExecutedTitle, Func<string, string> fGetInputItemName) {
            // Writes the title line and then one line per non-null row item directly to the target
            // path. Unlike SavePageInfoFile, there is no temp file and no progress or
            // cancellation.
            using (StreamWriter oWriter = new StreamWriter(sRowDataFilePath, false, Encoding.UTF8)) {
                WriteRowHead(oWriter, oFieldInfos, sPrintExecutedTitle, fGetInputItemName);
                foreach (var oInfo in oPageInfo.RowValues) {
                    if (oInfo == null) continue;
                    WriteRowData(oWriter, oInfo);
                }
                return;
            }
        }
        /// <summary>
        /// The title line starts with the print-executed column, followed by the names of row
        /// fields (IsRow true) ordered by FieldIndex. This is the line LoadPageInfoFile skips as
        /// the first line of Row_{n}.csv.
        /// </summary>
        public static void WriteRowHead(StreamWriter oWriter, SortedList<string, InputData.FieldInfo> oFieldInfos, string sPrintExecutedTitle, Func<string, string> fGetInputItemName) { 
            List<string> aList = new List<string>();
            aList.Add(sPrintExecutedTitle);
            // Only row fields are listed here; header fields appear in Header_{n}.csv instead.
            foreach (string sObjectID in from oFieldInfo in oFieldInfos where oFieldInfo.Value.IsRow orderby oFieldInfo.Value.FieldIndex select oFieldInfo.Key) {
                aList.Add(fGetInputItemName(sObjectID));
            }
            string sLine = LibString.MakeSeparatorText<string>(aList, ',', '\"', true, false);
            oWriter.WriteLine(sLine);
        }
        //インスタンスメソッド(UI側から呼び出す)
        public void WriteRowHead( StreamWriter oWriter, SortedList<string, InputData.FieldInfo> oFieldInfos) {
            // Resolves the print-executed title through GetBaseString and field names through
            // GetInputItemName, then delegates, so the row titles match those in the header file.
            Func<string, string> fGetInputItemName = (sObjectID) => { return GetInputItemName(sObjectID); };
            string sPrintExecutedTitle = GetBaseString("InputData.PageFile.IsPrintExecuted");
            WriteRowHead(oWriter, oFieldInfos, sPrintExecutedTitle, fGetInputItemName);

        }
    }
}
