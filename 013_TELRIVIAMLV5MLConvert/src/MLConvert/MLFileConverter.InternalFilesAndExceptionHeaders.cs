/*
 * Converts the legacy internal data files found in a temp folder (Header.idx, gyo.idx, Header.dat,
 * gyo.dat) into per-page Header_N.csv and Row_N.csv files plus an internal data info file, placing
 * each old tab-separated column under the matching MLV5 field. The file also builds an update
 * history entry, converts paths relative to or from m_sConvertOldPath, and builds localized
 * error-message prefixes. The prefixes rely on two shared fields, m_sMLConvertExceptionHeader and
 * m_bIsSetMLConvertExceptionHeader. ClearMLConvertExceptionHeader reopens them, and after that the
 * first SetMLConvertExceptionHeader call fixes the text. GetMLConvertExceptionMessage then puts
 * that text in front of an exception's message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common;
using LayoutObject = Telrivia.MultiLabelist.LayoutFile.LayoutObject;
using CommonInputObject = TELRIVIA.MLV5.Common.Input.Data.InputObject;
using CommonInputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
using CommonInputManagerBase = TELRIVIA.MLV5.Common.Input.ManagerBase;
using InternalDataManagerBase = TELRIVIA.MLV5.Common.InternalData.ManagerBase;
using CommonInputLibrary = TELRIVIA.MLV5.Common.Input.Library;
using CommonFileInfoSettings = TELRIVIA.MLV5.Common.File.Data.FileInfoSettings;
using CommonUpdateHistoryItem = TELRIVIA.MLV5.Common.File.Data.UpdateHistoryItem;
using TELRIVIA.MLV5.Common.File;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.InternalData;
using CommonInternalDataInfoFile = TELRIVIA.MLV5.Common.InternalData.Data.InternalDataInfoFile;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// MLファイル変換クラス
    /// </summary>
    public partial class MLFileConverter
    {
        #region 内部データファイル作成メソッド

        /// <summary>
        /// 内部データ作成
        /// </summary>
        /// <param name="sTempFolder"></param>
        /// <param name="sDataFolder"></param>
        /// <param name="sDataName"></param>
        /// <param name="oInputObjects"></param>
        private void CreateInternalFile(string sTempFolder, string sDataFolder, string sDataName, IList<InputObject> oInputObjects)
        {
            // These lists stay null when their file is absent. Later code reads null as no data:
            // the page count falls back to 1 and the header or row section for each page is
            // skipped.
            List<MLV4HeadIndexInfo> oHeadIdxList = null;
            List<MLV4LineIndexInfo> oLineIdxList = null;
            List<MLV4InternalDataInfo> oHeaderList = null;
            List<MLV4InternalDataInfo> oRowList = null;

            // Field definitions come from the current MLV5 input objects. Their keys are matched
            // below against keys built from each old Edit's VariableType and VariableNo.
            Common.Input.Data.ArrayOfInputObject oArrayOfInputObject = GetCurrentMLV5InputObjects();
            SortedList<string, CommonInputData.FieldInfo> oFields = CommonInputLibrary.CreateInputDataFieldInfos(oArrayOfInputObject);

            int nHeaderCount, nRowCount;
            // Splits the fields into header and row counts. These counts size the index maps, the
            // blank value lists and the per-page loops.
            CommonInputLibrary.ParseFieldInfos(oFields, out nHeaderCount, out nRowCount);

            // ヘッダーと明細のMLV4変数番地保持 ※MLV5.0.0.0では、ヘッダー値が無くても行が有ればヘッダー値にブランク補完して取り込んでいたため
            SortedList<int, int> oHeaderIndexes = new SortedList<int, int>();
            // Every header field starts mapped to -1, meaning no source column. Fields with no
            // matching old Edit are skipped when values are copied, so they stay blank instead of
            // causing an error.
            for (int i = 0; i < nHeaderCount; i++)
            {
                oHeaderIndexes.Add(i, -1);
            }
            SortedList<int, int> oRowIndexes = new SortedList<int, int>();
            // Same -1 initialisation for row fields, for the same reason.
            for (int i = 0; i < nRowCount; i++)
            {
                oRowIndexes.Add(i, -1);
            }

            // These counters give each old Edit its column position within its own data file. Only
            // Edit objects advance them, in list order. For example, the Edit order Header, Row,
            // Header yields header columns 0 and 1 and row column 0.
            int nHeaderIndex = 0, nRowIndex = 0;
            // MLV4変数一覧からV4変数番地での添え字参照を作成
            foreach (InputObject obj in oInputObjects)
            {
                if (obj.ObjectType == InputObjectTypes.Edit)
                {
                    InputEdit edit = obj as InputEdit;

                    // An Edit whose key is missing from oFields gets no mapping, but the counter
                    // below still advances for it. This keeps the following columns aligned with
                    // the old records.
                    string sFieldKey = ConvertInputItemObjectID(edit.VariableType, edit.VariableNo);
                    if (oFields.ContainsKey(sFieldKey)) 
                    {
                        CommonInputData.FieldInfo info = oFields[sFieldKey];
                        if (!info.IsRow) 
                        {
                            oHeaderIndexes[info.FieldIndex] = nHeaderIndex;
                        }else
                        {
                            oRowIndexes[info.FieldIndex] = nRowIndex;
                        }
                    }

                    /// ヘッダー、行データ共に左上を起点とした始点番地で作成されている
                    if (edit.LocationType == InputLocationTypes.Header)
                    {
                        nHeaderIndex++;
                    }else
                    {
                        nRowIndex++;
                    }
                }
            }

            // These file names are fixed. Any of the four files may be missing, and each one is
            // loaded only if it exists.
            string sHeadIdxPath = Path.Combine(sTempFolder, "Header.idx");
            string sHeaderPath = Path.Combine(sTempFolder, "Header.dat");
            string sLineIdxPath = Path.Combine(sTempFolder, "gyo.idx");
            string sRowPath = Path.Combine(sTempFolder, "gyo.dat");

            // Resolves an object ID to its name for the CSV writers. It closes over
            // oArrayOfInputObject, so the CSV files use the same object list as oFields.
            Func<string, string> fn = (string sObjectID) =>
            {
                return oArrayOfInputObject.GetName(sObjectID);
            };

            // The index files give the page/line-to-record mapping, and the .dat files give the
            // values. They are loaded independently.
            if (System.IO.File.Exists(sHeadIdxPath))
            {
                oHeadIdxList = LoadHeadIndex(sHeadIdxPath);
            }
            if (System.IO.File.Exists(sLineIdxPath))
            {
                oLineIdxList = LoadLineIndex(sLineIdxPath);
            }
            if (System.IO.File.Exists(sHeaderPath))
            {
                oHeaderList = LoadInternalData(sHeaderPath);
            }
            if (System.IO.File.Exists(sRowPath))
            {
                oRowList = LoadInternalData(sRowPath);
            }

            // 印刷枚数または単位行ブロック数を取得
            int nHeaderMax = oHeadIdxList != null ? oHeadIdxList.Select(oInfo => oInfo.Page).DefaultIfEmpty(1).Max() : 1;
            int nRowMax = oLineIdxList != null ? oLineIdxList.Select(oInfo => oInfo.Page).DefaultIfEmpty(1).Max() : 1;
            int nMaxPage = Math.Max(nHeaderMax, nRowMax);

            // 内部データ情報ファイル作成
            CommonInternalDataInfoFile oInternalDataInfoFile = new CommonInternalDataInfoFile(sDataName, oFields);
            // The info file is saved once, before any page file is written, from the same oFields
            // that drive the page files.
            InternalDataManagerBase.SaveInternalDataInfoFile(sDataFolder, oInternalDataInfoFile, true);

            // 印刷枚数または単位行ブロック数分、ヘッダー行/明細行を作成
            for (int nPage = 1; nPage <= nMaxPage; nPage++)
            {
                // This becomes true only if a mapped header value on this page is non-empty. It is
                // used solely by the final-page skip check below.
                bool bIsSetValue = false;
                CommonInputData.PageInfo oPageInfo = CommonInputLibrary.CreatePageInfo(oFields);

                // ヘッダー数が存在する場合
                if (nHeaderCount > 0 && oHeadIdxList != null)
                {
                    for (int i = 0; i < nHeaderCount; i++)
                    {
                        // Every header field first gets an empty string, so pages without an index
                        // entry, or with short records, still produce a full set of header values.
                        oPageInfo.HeaderValues.Values.Add(string.Empty);
                    }

                    // 頁番号が一致するヘッダー登録内容を取得
                    IEnumerable<MLV4HeadIndexInfo> oMLV4HeadIndexInfos = oHeadIdxList.Where(oInfo => oInfo.Page == nPage);
                    // If several index entries share this page, only the first one is used.
                    if (oMLV4HeadIndexInfos.Count() > 0)
                    {
                        MLV4HeadIndexInfo oHeadIndexInfo = oMLV4HeadIndexInfos.First();
                        oPageInfo.HeaderValues.IsPrintExecuted = oHeadIndexInfo.Print;
                        // Record is a 1-based line number into Header.dat, as numbered by
                        // LoadInternalData. For example, Record 3 needs at least 3 loaded lines
                        // and reads list index 2.
                        if (oHeaderList != null && oHeaderList.Count >= oHeadIndexInfo.Record)
                        {
                            MLV4InternalDataInfo oHeader = oHeaderList[oHeadIndexInfo.Record - 1];

                            for (int i = 0; i < nHeaderCount; i++) 
                            {
                                int nOldInput = oHeaderIndexes[i];
                                // An unmapped field (-1), or a record with fewer columns than the
                                // mapped position, leaves the blank already placed.
                                if (nOldInput >= 0 && nOldInput < oHeader.Values.Length) 
                                {
                                    oPageInfo.HeaderValues.Values[i] = oHeader.Values[nOldInput];
                                    if (!bIsSetValue && !string.IsNullOrEmpty(oHeader.Values[nOldInput])) 
                                    {
                                        bIsSetValue = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // 明細（行データ）が存在する場合
                if (nRowCount > 0 && oLineIdxList != null)
                {
                    // This is a template with one blank per row field. Every generated row starts
                    // from a Clone of it, so rows with no index entry still have a full set of
                    // values.
                    ArrayOfString oBlankValues = new ArrayOfString();
                    for (int i = 0; i < nRowCount; i++)
                    {
                        oBlankValues.Add(string.Empty);
                    }

                    int nMaxLine = oLineIdxList.Where(oInfo => oInfo.Page == nPage).Select(oInfo => oInfo.Line).DefaultIfEmpty(0).Max();
                    if (nMaxLine > 0)
                    {
                        int nIndex = 0;
                        // The entries are sorted by Line so that the single forward cursor nIndex
                        // can pair them with nLine in one pass.
                        List<MLV4LineIndexInfo> oMLV4MaxLineIndexInfos = oLineIdxList.Where(oInfo => oInfo.Page == nPage).OrderBy(oInfo => oInfo.Line).ToList();
                        // RowValues is cleared only when the page has line entries. Otherwise it
                        // stays as CreatePageInfo returned it.
                        oPageInfo.RowValues.Clear();

                        for (int nLine = 1; nLine <= nMaxLine; nLine++)
                        {
                            CommonInputData.RowValueItem oRowValueItem = new CommonInputData.RowValueItem();
                            oRowValueItem.Values = oBlankValues.Clone() as ArrayOfString;

                            // An entry is used only when the entry under the cursor has exactly
                            // this line number. Otherwise the row stays blank.
                            if (nIndex < oMLV4MaxLineIndexInfos.Count && oMLV4MaxLineIndexInfos[nIndex].Line == nLine)
                            {
                                MLV4LineIndexInfo oMLV4LineIndexInfo = oMLV4MaxLineIndexInfos[nIndex];

                                oRowValueItem.IsPrintExecuted = oMLV4LineIndexInfo.Print;
                                // Same 1-based Record rule as for headers, applied to gyo.dat.
                                if (oRowList != null && oRowList.Count >= oMLV4LineIndexInfo.Record)
                                {
                                    MLV4InternalDataInfo oRow = oRowList[oMLV4LineIndexInfo.Record - 1];
                                    // 指定データ項目を MLV5 InputData.FieldInfo.Index で判断して配置していく

                                    for (int i = 0; i < nRowCount; i ++) 
                                    {
                                        // Row fields map to old columns through oRowIndexes.
                                        // Unmapped fields and short records keep their blanks.
                                        int nOldInput = oRowIndexes[i];
                                        if (nOldInput >= 0 && nOldInput < oRow.Values.Length) 
                                        {
                                            oRowValueItem.Values[i] = oRow.Values[nOldInput];
                                        }                                    
                                    }
                                }

                                while (nIndex < oMLV4MaxLineIndexInfos.Count && oMLV4MaxLineIndexInfos[nIndex].Line <= nLine)
                                {
                                    nIndex++;
                                }
                            }
                            oPageInfo.RowValues.Add(oRowValueItem);
                        }
                        // 最終行に値が無い場合は削除
                        if (oPageInfo.RowValues.Count > 0)
                        {
                            bool bHasValue = false;
                            foreach (string sValue in oPageInfo.RowValues.Last().Values)
                            {
                                if (!string.IsNullOrEmpty(sValue))
                                {
                                    bHasValue = true;
                                    break;
                                }
                            }

                            if (!bHasValue)
                            {
                                oPageInfo.RowValues.RemoveAt(oPageInfo.RowValues.Count - 1);
                            }
                        }
                    }
                }

                // 内部データファイル作成
                // 2ページ目以降の最終ページで、ヘッダー行の値が全て空文字、かつ明細行が無い場合は、内部データファイルを作成しない
                if (!(nPage > 1 && nPage == nMaxPage && !bIsSetValue && oPageInfo.RowValues.Count == 0))
                {
                    if (nHeaderCount > 0)
                    {
                        // The page number goes into the file name, so each page gets its own
                        // header file in sDataFolder.
                        string sHeaderFilePath = Path.Combine(sDataFolder, string.Format("Header_{0}.csv", nPage));
                        // The localized label for the print-executed flag is passed in together
                        // with fn, which supplies object names.
                        CommonInputManagerBase.CreateHeaderFile(sHeaderFilePath, oFields, oPageInfo, GetString("InputData.PageFile.IsPrintExecuted"), fn);
                    }
                    if (nRowCount > 0)
                    {
                        string sRowFilePath = Path.Combine(sDataFolder, string.Format("Row_{0}.csv", nPage));
                        // Row files follow the same per-page naming and use the same label and
                        // name resolver as the header files.
                        CommonInputManagerBase.CreateRowDataFile(sRowFilePath, oFields, oPageInfo, GetString("InputData.PageFile.IsPrintExecuted"), fn);
                    }
                }
            }
        }

        /// <summary>
        /// ヘッダー登録内容一覧取得
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private static List<MLV4HeadIndexInfo> LoadHeadIndex(string sFilePath)
        {
            // Reads fixed 32-byte records made of eight Int32 values, decoded with BitConverter in
            // the machine's byte order. The field offsets are Serial 0, Page 4, Record 8, Print
            // 12, Enabled 16, and reserves 20 to 28.
            List<MLV4HeadIndexInfo> oList = new List<MLV4HeadIndexInfo>();

            using (FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
            {
                long nSize = fs.Length;
                long nRemain = nSize;
                byte[] buff = new byte[32];
                int nReadSize = 0;
                while (nRemain > 0)
                {
                    // The request is capped at the remaining length, so a trailing piece shorter
                    // than 32 bytes is read but produces no entry. For example, a 70-byte file
                    // gives two entries.
                    int nSize1 = fs.Read(buff, 0, (int)Math.Min(32, nRemain));
                    nReadSize += nSize1;
                    nRemain -= nSize1;
                    if (nSize1 == 32)
                    {
                        // Print and Enabled are true for any non-zero value.
                        MLV4HeadIndexInfo oInfo = new MLV4HeadIndexInfo()
                        {
                            Serial = BitConverter.ToInt32(buff, 0),
                            Page = BitConverter.ToInt32(buff, 4),
                            Record = BitConverter.ToInt32(buff, 8),
                            Print = BitConverter.ToInt32(buff, 12) != 0,
                            Enabled = BitConverter.ToInt32(buff, 16) != 0,
                            Reserve1 = BitConverter.ToInt32(buff, 20),
                            Reserve2 = BitConverter.ToInt32(buff, 24),
                            Reserve3 = BitConverter.ToInt32(buff, 28)
                        };
                        oList.Add(oInfo);
                    }
                }
            }

            return oList;
        }

        /// <summary>
        /// 明細登録内容一覧取得
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private static List<MLV4LineIndexInfo> LoadLineIndex(string sFilePath)
        {
            // Uses the same 32-byte layout as LoadHeadIndex, except that Line is at offset 8,
            // which moves Record to 12, Print to 16 and Enabled to 20, leaving only two reserves.
            List<MLV4LineIndexInfo> oList = new List<MLV4LineIndexInfo>();

            using (FileStream fs = new FileStream(sFilePath, FileMode.Open, FileAccess.Read))
            {
                long nSize = fs.Length;
                long nRemain = nSize;
                byte[] buff = new byte[32];
                int nReadSize = 0;
                while (nRemain > 0)
                {
                    // As in LoadHeadIndex, only full 32-byte reads become entries.
                    int nSize1 = fs.Read(buff, 0, (int)Math.Min(32, nRemain));
                    nReadSize += nSize1;
                    nRemain -= nSize1;
                    if (nSize1 == 32)
                    {
                        // Line is the 1-based row within its Page. CreateInternalFile uses it to
                        // place the record's values in that row.
                        MLV4LineIndexInfo oInfo = new MLV4LineIndexInfo()
                        {
                            Serial = BitConverter.ToInt32(buff, 0),
                            Page = BitConverter.ToInt32(buff, 4),
                            Line = BitConverter.ToInt32(buff, 8),
                            Record = BitConverter.ToInt32(buff, 12),
                            Print = BitConverter.ToInt32(buff, 16) != 0,
                            Enabled = BitConverter.ToInt32(buff, 20) != 0,
                            Reserve1 = BitConverter.ToInt32(buff, 24),
                            Reserve2 = BitConverter.ToInt32(buff, 28)
                        };
                        oList.Add(oInfo);
                    }
                }
            }

            return oList;
        }

        /// <summary>
        /// 内部データ取得
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private static List<MLV4InternalDataInfo> LoadInternalData(string sFilePath)
        {
            // Each line of the Shift_JIS file becomes one record, numbered from 1 so that the
            // index files' Record values can address it directly.
            List<MLV4InternalDataInfo> oList = new List<MLV4InternalDataInfo>();

            using (CustomStreamReader sr = new CustomStreamReader(sFilePath, System.Text.Encoding.GetEncoding("shift_jis")))
            {
                // デリミタ、クオートをタブに、クオートを無効に、空白を有効にする
                sr.DelimiteredCharacter = '\t';
                // With quoting disabled, quote characters are kept as literal text and only tabs
                // split the fields.
                sr.QuotedCharacter = '\t';
                sr.HasFieldsEnclosedInQuotes = false;
                sr.TrimWhiteSpace = false; // リストボックスの値がWhiteSpaceトリムされてしまうため
                sr.IsUseCrCodeNewLineOnReadFields = false;

                // The counter advances for every line read, including the null case below, so
                // record numbers stay aligned with the line positions that the index files refer
                // to.
                int nCount = 1;
                while (!sr.EndOfData)
                {
                    //行を分割し、取得する
                    string[] fields = sr.ReadFields();
                    if (fields != null)
                    {
                        MLV4InternalDataInfo oInfo = new MLV4InternalDataInfo()
                        {
                            Record = nCount,
                            Values = fields
                        };
                        oList.Add(oInfo);
                    }else
                    {
                        // When ReadFields returns null, a record holding one empty value is stored
                        // in place of that line. Numbering continues, and the mapping code sees
                        // only blanks for it.
                        MLV4InternalDataInfo oInfo = new MLV4InternalDataInfo()
                        {
                            Record = nCount,
                            Values = new string[] { string.Empty }
                        };
                        oList.Add(oInfo);
                    }

                    nCount++;

                }
            }

            return oList;
        }
        #endregion

        #region 基本設定作成メソッド

        /// <summary>
        /// ファイル情報作成
        /// </summary>
        /// <param name="oFileInfoSettings"></param>
        /// <returns></returns>
        private CommonUpdateHistoryItem CreateUpdateHistoryItem(CommonFileInfoSettings oFileInfoSettings)
        {
            // Builds an update history entry from the given file's title and comment, plus the
            // current local time, the creator name from the option data, machine and OS details,
            // and the application name, edition and version. The flags are set to fixed values.
            CommonUpdateHistoryItem oUpdateHistoryItem = new CommonUpdateHistoryItem();
            oUpdateHistoryItem.UpdateTime = DateTime.Now;                  //保存日時：現在の時間
            oUpdateHistoryItem.Title = oFileInfoSettings.Title;            //タイトル
            oUpdateHistoryItem.Comment = oFileInfoSettings.Comment;        //コメント
            oUpdateHistoryItem.UserName = TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Basic.Creator; // 編集者：オプションファイルの作成者
            oUpdateHistoryItem.ComputerName = Environment.MachineName;     //PC名：システムが動作しているマシン名
            oUpdateHistoryItem.OS = Common.File.Library.GetOSString();     // OS：システムが動作しているOSの種類
            oUpdateHistoryItem.OSVersion = Environment.OSVersion.VersionString;  //OSバージョン：システムバージョン
            oUpdateHistoryItem.IsAutoSave = false;                         //自動保存：既定値[False]
            oUpdateHistoryItem.ApplicationName = TELRIVIA.MLV5.MLConvert.Manager.App.Name;         //名称
            oUpdateHistoryItem.ApplicationEdition = TELRIVIA.MLV5.MLConvert.Manager.App.InstallEdition.ToString(); //エディション
            oUpdateHistoryItem.ApplicationVersion = TELRIVIA.MLV5.MLConvert.Manager.App.ApplicationVersion; // バージョン
            oUpdateHistoryItem.OperationMode = Common.App.EnumOperationMode.Basic; //オペレーションモード：既定値 [Normal]
            oUpdateHistoryItem.IsTrial = false;                            //トライアルフラグ：既定値[False]
            oUpdateHistoryItem.IsCompact = false;                          //コンパクトフラグ：既定値[False]

            return oUpdateHistoryItem;
        }

        #endregion

        #region 共通メソッド

        /// <summary>
        /// 相対パスに置き換え
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public string GetRelativePath(string sPath)
        {
            // Rooted paths are made relative to m_sConvertOldPath. Paths that are already relative
            // are returned unchanged.
            string sNewPath = sPath;
            if (Path.IsPathRooted(sNewPath))
            {
                sNewPath = LibString.GetRelativePathFromBasePath(m_sConvertOldPath, sPath);
            }

            return sNewPath;
        }

        /// <summary>
        /// 絶対パスに置き換え
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public string GetAbsolutePath(string sBasePath, string sPath)
        {
            // The reverse of GetRelativePath: relative paths are resolved against sBasePath, and
            // rooted paths are returned as they are.
            string sNewPath = sPath;
            if (!Path.IsPathRooted(sNewPath))
            {
                sNewPath = LibString.GetRootedPathFromBasePath(sBasePath, sPath);
            }

            return sNewPath;
        }

        /// <summary>
        /// Resolves against m_sConvertOldPath, the same base that GetRelativePath uses, so the two
        /// calls pair up.
        /// </summary>
        public string GetAbsolutePath(string sPath)
        {
            return GetAbsolutePath(m_sConvertOldPath, sPath);
        }

        /// <summary>
        /// フォルダー作成
        /// </summary>
        /// <param name="sFilePath"></param>
        private static void CreateFolder(string sFilePath)
        {
            // ファイルフォルダー作成
            string sUpperFolder = Path.GetDirectoryName(sFilePath);
            // Takes a file path and creates its parent folder, not a folder named by the path
            // itself.
            Common.File.Library.CreateFolder(sUpperFolder);
        }

        /// <summary>
        /// 言語リソース取得
        /// </summary>
        /// <param name="sResourceKey"></param>
        /// <returns></returns>
        private static string GetString(string sResourceKey)
        {
            // When no Convert manager exists, every lookup returns an empty string. The formatted
            // error headers built from these resources then come out empty.
            if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
            {
                return TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString(sResourceKey);
            }

            return string.Empty;
        }

        /// <summary>
        /// レイアウトファイルのオブジェクト種別名称を取得する
        /// </summary>
        /// <param name="eLayoutObjectTypes"></param>
        /// <returns></returns>
        private static string GetLayoutObjectTypeString(LayoutObjectTypes eLayoutObjectTypes)
        {
            // Layout object types not listed here map to an empty name.
            switch (eLayoutObjectTypes)
            {
                case LayoutObjectTypes.String:
                    return GetString("LayoutObjectTypes.String");
                case LayoutObjectTypes.Barcode:
                    return GetString("LayoutObjectTypes.Barcode");
                case LayoutObjectTypes.Graphic:
                    return GetString("LayoutObjectTypes.Graphic");
                case LayoutObjectTypes.Line:
                    return GetString("LayoutObjectTypes.Line");
                case LayoutObjectTypes.Box:
                    return GetString("LayoutObjectTypes.Box");
                case LayoutObjectTypes.Reverse:
                    return GetString("LayoutObjectTypes.Reverse");
                case LayoutObjectTypes.Figure:
                    return GetString("LayoutObjectTypes.Figure");
                case LayoutObjectTypes.Command:
                    return GetString("LayoutObjectTypes.Command");
                case LayoutObjectTypes.Red:
                    return GetString("LayoutObjectTypes.Red");
                case LayoutObjectTypes.DigitalMark:
                    return GetString("LayoutObjectTypes.DigitalMark");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 変数ファイルのオブジェクト種別名称を取得する
        /// </summary>
        /// <param name="eInputObjectTypes"></param>
        /// <returns></returns>
        private static string GetInputObjectTypeString(InputObjectTypes eInputObjectTypes)
        {
            // Input object types not listed here map to an empty name.
            switch (eInputObjectTypes)
            {
                case InputObjectTypes.Edit:
                    return GetString("InputObjectTypes.Edit");
                case InputObjectTypes.Font:
                    return GetString("InputObjectTypes.Font");
                case InputObjectTypes.Graphic:
                    return GetString("InputObjectTypes.Graphic");
                case InputObjectTypes.Line:
                    return GetString("InputObjectTypes.Line");
                case InputObjectTypes.Command:
                    return GetString("InputObjectTypes.Command");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// ML変換エラー時ヘッダー文字列クリア
        /// </summary>
        private void ClearMLConvertExceptionHeader()
        {
            // Resetting the flag lets the next SetMLConvertExceptionHeader call record its text
            // again. Without this reset, the header from an earlier step would stay in place.
            m_bIsSetMLConvertExceptionHeader = false;
            m_sMLConvertExceptionHeader = string.Empty;
        }

        /// <summary>
        /// ML変換エラー時エラーメッセージ取得
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private string GetMLConvertExceptionMessage(Exception exception)
        {
            // The result is the header, a space, then the exception message. For example, header
            // "X" and message "Y" give "X Y". With no header, only the message is returned.
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(m_sMLConvertExceptionHeader))
            {
                sb.Append(m_sMLConvertExceptionHeader);
                sb.Append(" ");
            }
            sb.Append(exception.Message);
            return sb.ToString();
        }

        /// <summary>
        /// ML変換エラー時ヘッダー文字列設定
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType type, object value)
        {
            // The first call after a clear wins, and later calls are ignored until
            // ClearMLConvertExceptionHeader runs again. This holds even when the first call left
            // the header empty.
            if (m_bIsSetMLConvertExceptionHeader) return;
            m_bIsSetMLConvertExceptionHeader = true;

            // A null value still sets the flag and leaves the header empty, so later calls cannot
            // replace it.
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            try
            {
                switch (type)
                {
                    // The value is cast with as to the type each case expects. A mismatched type
                    // becomes null, and the callee's null check then empties the header. Types not
                    // listed leave the header as it was.
                    case EnumMLConverterErrorExceptionHeaderType.DesignObject:
                        SetMLConvertExceptionDesignObjectHeader(value as LayoutObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.InputObject:
                        SetMLConvertExceptionInputObjectHeader(value as InputObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.MLV4FileType:
                        SetMLConvertExceptionMLV4FileTypeHeader(value);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.Graphics:
                        SetMLConvertExceptionGraphicsHeader(value as GraphicObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.CheckTables:
                        SetMLConvertExceptionCheckTablesHeader(value as CheckObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.Tables:
                        SetMLConvertExceptionTablesHeader(value as TableObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.Variables:
                        SetMLConvertExceptionVariablesHeader(value as VariableObject);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.SortedLayoutName:
                        SetMLConvertExceptionSortedLayoutNameHeader(value as string);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.LayoutJudgeItem:
                        SetMLConvertExceptionLayoutJudgeItemHeader(value as string);
                        break;
                    case EnumMLConverterErrorExceptionHeaderType.LayoutJudgeValue:
                        SetMLConvertExceptionLayoutJudgeValueHeader(value as JudgeObject);
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure while building the header is reported through HandleException with
                // false, when a Convert manager exists, and is not rethrown. The header is
                // emptied, but the flag stays set.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }
                m_sMLConvertExceptionHeader = string.Empty;
            }
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定
        /// </summary>
        /// <param name="value"></param>
        private void SetMLConvertExceptionDesignObjectHeader(object value)
        {
            LayoutObject oLayoutObject = value as LayoutObject;
            if (oLayoutObject == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // String, barcode, graphic, command and digital-mark objects get a header that
            // includes their data. All other types, including Box and anything unlisted, get the
            // type-only form.
            switch (oLayoutObject.ObjectType)
            {
                case LayoutObjectTypes.String:
                    SetMLConvertExceptionDesignStringHeader(oLayoutObject as LayoutString);
                    break;
                case LayoutObjectTypes.Barcode:
                    SetMLConvertExceptionDesignBarcodeHeader(oLayoutObject as LayoutBarcode);
                    break;
                case LayoutObjectTypes.Graphic:
                    SetMLConvertExceptionDesignGraphicHeader(oLayoutObject as LayoutGraphic);
                    break;
                case LayoutObjectTypes.Command:
                    SetMLConvertExceptionDesignCommandHeader(oLayoutObject as LayoutCommand);
                    break;
                case LayoutObjectTypes.DigitalMark:
                    SetMLConvertExceptionDesignDigitalMarkHeader(oLayoutObject as LayoutDigitalMark);
                    break;
                case LayoutObjectTypes.Line:
                case LayoutObjectTypes.Figure:
                case LayoutObjectTypes.Reverse:
                case LayoutObjectTypes.Red:
                default:
                    SetMLConvertExceptionDesignObjectHeaderWithoutName(oLayoutObject);
                    break;
            }
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（名前なし）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignObjectHeaderWithoutName(LayoutObject mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // The localized type name is the single argument to the DesignObject format resource.
            string sObjectType = GetLayoutObjectTypeString(mlv4Object.ObjectType);

            string sFormat = GetString("MLConverterErrorExceptionHeader.DesignObject");

            m_sMLConvertExceptionHeader = string.Format(sFormat, sObjectType);
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（名前あり）
        /// </summary>
        /// <param name="mlv4Object"></param>
        /// <param name="dataType"></param>
        /// <param name="pasteValue"></param>
        private void SetMLConvertExceptionDesignObjectHeaderWithName(LayoutObject mlv4Object, DataTypes dataType, string pasteValue)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            string sDataType;

            // Fixed data shows up to 20 bytes of its text. Variable data shows the variable name.
            // Any other data type falls back to the type-only header and returns early.
            switch (dataType)
            {
                case DataTypes.Fixed:
                    if (pasteValue == null)
                    {
                        pasteValue = string.Empty;
                    }
                    MLEncoding oLib = new MLEncoding("shift_jis");
                    // Line breaks are removed before the text is cut with LeftB to 20 under a
                    // shift_jis MLEncoding, so the header stays on one line.
                    string sTemp = pasteValue.Replace("\r", "");
                    sTemp = sTemp.Replace("\n", "");
                    sTemp = oLib.LeftB(sTemp, 20);
                    string sFormat1 = GetString("LayoutObjectDataTypes.Fixed");
                    sDataType = string.Format(sFormat1, sTemp);
                    break;
                case DataTypes.Variable:
                    string sFormat2 = GetString("LayoutObjectDataTypes.VariableWithName");
                    sDataType = string.Format(sFormat2, mlv4Object.VariableName);
                    break;
                default:
                    SetMLConvertExceptionDesignObjectHeaderWithoutName(mlv4Object);
                    return;
            }

            // The object type name and the data description fill the two arguments of the
            // DesignObjectWithName format.
            string sObjectType = GetLayoutObjectTypeString(mlv4Object.ObjectType);

            string sFormat = GetString("MLConverterErrorExceptionHeader.DesignObjectWithName");

            m_sMLConvertExceptionHeader = string.Format(sFormat, sObjectType, sDataType);
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（グラフィックス）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignGraphicHeader(LayoutGraphic mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            string sDataType;

            // Fixed graphics use a resource with no name. Variable graphics use the variable name,
            // and registered graphics use GraphicName. Any other data type falls back to the
            // type-only header.
            switch (mlv4Object.DataType)
            {
                case GraphicDataTypes.Fixed:
                    sDataType = GetString("LayoutObjectDataTypes.FixedGraphic");
                    break;
                case GraphicDataTypes.Variable:
                    string sFormat1 = GetString("LayoutObjectDataTypes.VariableWithName");
                    sDataType = string.Format(sFormat1, mlv4Object.VariableName);
                    break;
                case GraphicDataTypes.Registered:
                    string sFormat2 = GetString("LayoutObjectDataTypes.RegisteredGraphicWithName");
                    sDataType = string.Format(sFormat2, mlv4Object.GraphicName);
                    break;
                default:
                    SetMLConvertExceptionDesignObjectHeaderWithoutName(mlv4Object);
                    return;
            }

            string sObjectType = GetLayoutObjectTypeString(mlv4Object.ObjectType);

            string sFormat = GetString("MLConverterErrorExceptionHeader.DesignObjectWithName");

            m_sMLConvertExceptionHeader = string.Format(sFormat, sObjectType, sDataType);
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（バーコード）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignBarcodeHeader(LayoutBarcode mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // Barcodes pass FixedString as the text shown when their data type is Fixed.
            SetMLConvertExceptionDesignObjectHeaderWithName(mlv4Object, mlv4Object.DataType, mlv4Object.FixedString);
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（コマンド文字列）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignCommandHeader(LayoutCommand mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // Commands pass their Command text as the fixed value to show, instead of FixedString.
            SetMLConvertExceptionDesignObjectHeaderWithName(mlv4Object, mlv4Object.DataType, mlv4Object.Command);
        }

        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（デジタル文字）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignDigitalMarkHeader(LayoutDigitalMark mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // Digital marks pass FixedString, as barcodes and strings do.
            SetMLConvertExceptionDesignObjectHeaderWithName(mlv4Object, mlv4Object.DataType, mlv4Object.FixedString);
        }


        /// <summary>
        /// デザインオブジェクト変換エラーヘッダー文字列設定（文字列）
        /// </summary>
        /// <param name="mlv4Object"></param>
        private void SetMLConvertExceptionDesignStringHeader(LayoutString mlv4Object)
        {
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // String objects pass FixedString, which is shown only when their data type is Fixed.
            SetMLConvertExceptionDesignObjectHeaderWithName(mlv4Object, mlv4Object.DataType, mlv4Object.FixedString);
        }

        /// <summary>
        /// 変数オブジェクト変換エラーヘッダー文字列設定
        /// </summary>
        /// <param name="value"></param>
        private void SetMLConvertExceptionInputObjectHeader(object value)
        {
            InputObject mlv4Object = value as InputObject;

            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // Only Edit objects get the item-specific header. Font, Graphic, Line, Command and any
            // other type use the form without a name.
            switch (mlv4Object.ObjectType)
            {
                case InputObjectTypes.Edit:
                    SetMLConvertExceptionInputItemHeader(mlv4Object as InputEdit);
                    break;
                case InputObjectTypes.Font:
                case InputObjectTypes.Graphic:
                case InputObjectTypes.Line:
                case InputObjectTypes.Command:
                default:
                    SetMLConvertExceptionInputObjectHeaderWithoutName(mlv4Object);
                    break;
            }
        }
        #endregion
    }
}
