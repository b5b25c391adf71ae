/*
 * Builds the preview and dummy data used for printing a layout, and decides how print records are
 * split into print jobs. CreatePreviewDataFile reads the records held in m_oCurrentMappedFile and
 * appends them to PreviewData.csv. On first use, it saves each layout, head, tail and global file
 * it meets as a temporary copy. CreateDummyFile builds one placeholder record from the layout's
 * front and back design objects and installs it as m_oCurrentMappedFile, the same field the
 * preview writer reads. It gets each object's placeholder value from SetDesignObjectDummyData and
 * the per-type Get*DummyData helpers. The remaining methods decide whether print history is
 * written, write per-object history values, and append counter history to a tab-separated file
 * that may also be copied to a local cache for upload.
 */
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    /// <summary>
    /// レイアウト情報からプリンターコマンドを生成する機能を提供します。
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region プライベート メソッド

        /// <summary>
        /// 分割印刷JOBが必要かどうか判定します。
        /// </summary>
        /// <param name="oRecordHead">印刷レコードのヘッダ情報</param>
        /// <param name="nPreviouseRecordNumber">前回出力時のレコード番号</param>
        /// <param name="bIsDividePrintJob">分割印刷JOBの要否</param>
        /// <param name="nPrintJobCopyCount">印刷JOBの部数</param>
        /// <param name="nSheetCopyCount">シートの印刷部数</param>
        private void IsDividePrintJob(RecordHead oRecordHead, int nPreviouseRecordNumber, out bool bIsDividePrintJob,
                                      out int? nPrintJobCopyCount, out int nSheetCopyCount)
        {
            // Defaults mean no job split, no job-level copy count, and every copy printed as
            // sheets within one job. The cases below override these.
            bIsDividePrintJob = false;
            nPrintJobCopyCount = null;
            nSheetCopyCount = oRecordHead.PrintQty;

            // MLWatchにより部数指定されているか
            if (IsMLComponent && m_oMLComponentPrintInfo.MLWatchDividePrintJob != EnumMLWatchDividePrintJob.Layout)
            {
                switch (m_oMLComponentPrintInfo.MLWatchDividePrintJob)
                {
                    // For the File mode nothing is changed here, so the defaults set above stand.
                    case EnumMLWatchDividePrintJob.Layout:
                    case EnumMLWatchDividePrintJob.File:
                        break;

                    case EnumMLWatchDividePrintJob.CopyCount:
                        //  部数指定の場合は常に行毎にJOBを分割する。
                        bIsDividePrintJob = true;
                        // Copies move from the sheet to the job. For example, PrintQty 3 gives
                        // three job copies of a single sheet each, instead of one job printing
                        // three sheets.
                        nPrintJobCopyCount = oRecordHead.PrintQty;
                        nSheetCopyCount = 1;
                        break;

                    case EnumMLWatchDividePrintJob.Record:
                        // MLWatchでレコード毎にJOBを分割する場合はレコードのみチェックする.
                        if (nPreviouseRecordNumber != oRecordHead.RecordNum)
                        {
                            bIsDividePrintJob = true;
                        }
                        break;
                }
            }
            else
            {
                // This branch is also taken when the component mode is Layout.
                switch (m_oPrintOperationSettings.PrintSettings.DividePrintJob)
                {
                    case EnumDividePrintJob.Disable:
                        break;

                    case EnumDividePrintJob.Row:
                        //  行毎の場合は、レコード番号も確認する。
                        //  行毎＋部数のみ指定でも動作させる為、部数は見ない。
                        // ※行毎＋レコード番号＋部数は存在しない。
                        if (nPreviouseRecordNumber != oRecordHead.RecordNum)
                        {
                            bIsDividePrintJob = true;
                        }
                        break;

                    case EnumDividePrintJob.CopyCount:
                        // This mirrors the MLWatch CopyCount case: every row is its own job, and
                        // the quantity becomes the job copy count with one sheet per job.
                        bIsDividePrintJob = true;
                        nPrintJobCopyCount = oRecordHead.PrintQty;
                        nSheetCopyCount = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// プレビュー用のデータファイルを作成します。
        /// </summary>
        /// <returns>処理結果</returns>
        private EnumResult CreatePreviewDataFile()
        {
            // This check runs before the try block, so the InvalidOperationException reaches the
            // caller and is not turned into an EnumResult.Error.
            if (!TELRIVIA.MLV5.Common.Design.Library.CanCreateSymbolObject())
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Holds the last renumbered record number. It is saved back to
                // PreviewRecordCounter only when the loop finishes without error or cancel.
                int nNumber = 0;
                // This is the offset left by earlier calls that appended to the same preview
                // folder.
                int nPreviewRecordCounter = m_oPreviewDataFileInfo.PreviewRecordCounter;

                // MODE G/GraphP対策
                LibSystemResource.IsRunOnlyOnceGcCollect = false;

                // The file is opened in append mode. Each call adds rows after those already
                // written for the same preview folder instead of replacing them.
                using (StreamWriter sw = new StreamWriter(Path.Combine(m_oPreviewDataFileInfo.PreviewDataFolder, "PreviewData.csv"), true, System.Text.Encoding.UTF8))
                using (MemoryMappedViewStream oStream = m_oCurrentMappedFile.CreateViewStream())
                {
                    // Each pass reads one record's fields from the memory-mapped view, rewrites
                    // its head, and writes the fields out as one CSV line.
                    while (!MemoryMappedStreamController.EndOfData(oStream))
                    {
                        string[] sData = MemoryMappedStreamController.ReadFields(oStream);
                        RecordHead oRecordHead = new RecordHead(sData);

                        // 重複するレコード番号を回避するため、通し番号にする
                        nNumber = oRecordHead.RecordNum + nPreviewRecordCounter;
                        // For example, with a counter of 10, records numbered 1, 2 and 3 become
                        // 11, 12 and 13, and 13 is stored as the new counter.
                        oRecordHead.RecordNum = nNumber;

                        // 表題
                        if (oRecordHead.HeadLayout > 0)
                        {
                            // Head records point at the head layout path, tail records at the tail
                            // path, and all others at the main layout path. That path is also the
                            // key used to save each file only once per preview folder.
                            oRecordHead.LayoutFilePath = m_sHeadPath;
                            if (!m_oPreviewDataFileInfo.ContainsTempMLFileInfo(m_sHeadPath))
                            {
                                string sHeadFile = TELRIVIA.MLV5.Common.File.Library.GetNewTempFileName(m_oPreviewDataFileInfo.PreviewDataFolder);

                                // 設計情報を書き換えて、表題情報を保存する
                                m_oHeadFile.DesignSettings.SheetSettings = m_oLayoutFile.DesignSettings.SheetSettings;
                                m_oHeadFile.DesignSettings.MultipleSettings = m_oLayoutFile.DesignSettings.MultipleSettings;
                                m_oHeadFile.DesignSettings.PrintDetailSettings = m_oLayoutFile.DesignSettings.PrintDetailSettings;
                                m_oHeadFile.DesignSettings.BackPrintDetailSettings = m_oLayoutFile.DesignSettings.BackPrintDetailSettings;

                                string sError;
                                // A failed save stops the whole method with Error. Rows already
                                // written stay in the CSV, and the counter is not updated.
                                if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sHeadFile, m_oHeadFile, out sError))
                                {
                                    ShowError("Err10000001", sError);
                                    return EnumResult.Error;
                                }
                                // The temporary copy is registered under the head's own path.
                                // Later head records find it through ContainsTempMLFileInfo and
                                // skip saving.
                                m_oPreviewDataFileInfo.AddTempMLFileInfo(EnumFileType.HeadTail, m_sHeadPath, sHeadFile, m_sLayoutPath, m_oLayoutFile.CodePageName, m_sSortFilePath);
                            }
                        }
                        // 終了
                        else if (oRecordHead.TailLayout > 0)
                        {
                            oRecordHead.LayoutFilePath = m_sTailPath;
                            if (!m_oPreviewDataFileInfo.ContainsTempMLFileInfo(m_sTailPath))
                            {
                                string sTailFile = TELRIVIA.MLV5.Common.File.Library.GetNewTempFileName(m_oPreviewDataFileInfo.PreviewDataFolder);

                                // 設計情報を書き換えて、終了情報を保存する
                                m_oTailFile.DesignSettings.SheetSettings = m_oLayoutFile.DesignSettings.SheetSettings;
                                m_oTailFile.DesignSettings.MultipleSettings = m_oLayoutFile.DesignSettings.MultipleSettings;
                                m_oTailFile.DesignSettings.PrintDetailSettings = m_oLayoutFile.DesignSettings.PrintDetailSettings;
                                m_oTailFile.DesignSettings.BackPrintDetailSettings = m_oLayoutFile.DesignSettings.BackPrintDetailSettings;

                                string sError;
                                if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sTailFile, m_oTailFile, out sError))
                                {
                                    ShowError("Err10000001", sError);
                                    return EnumResult.Error;
                                }
                                // The entry is registered as HeadTail, like the head entry, and is
                                // keyed by the tail's own path.
                                m_oPreviewDataFileInfo.AddTempMLFileInfo(EnumFileType.HeadTail, m_sTailPath, sTailFile, m_sLayoutPath, m_oLayoutFile.CodePageName, m_sSortFilePath);
                            }
                        }
                        // 表題・終了以外
                        else
                        {
                            oRecordHead.LayoutFilePath = m_sLayoutPath;
                            if (!m_oPreviewDataFileInfo.ContainsTempMLFileInfo(m_sLayoutPath))
                            {
                                // The main layout is saved unchanged. Only the head and tail files
                                // have their settings overwritten.
                                string sLayoutFile = TELRIVIA.MLV5.Common.File.Library.GetNewTempFileName(m_oPreviewDataFileInfo.PreviewDataFolder);

                                string sError;
                                if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sLayoutFile, m_oLayoutFile, out sError))
                                {
                                    ShowError("Err10000001", sError);
                                    return EnumResult.Error;
                                }
                                m_oPreviewDataFileInfo.AddTempMLFileInfo(EnumFileType.Layout, m_sLayoutPath, sLayoutFile, m_sLayoutPath, m_oLayoutFile.CodePageName, m_sSortFilePath);
                            }
                        }

                        // 大域変数
                        if (m_oGlobalFile != null)
                        {
                            oRecordHead.GlobalFilePath = m_sGlobalPath;
                            if (!m_oPreviewDataFileInfo.ContainsTempMLFileInfo(m_sGlobalPath))
                            {
                                string sGlobalFile = TELRIVIA.MLV5.Common.File.Library.GetNewTempFileName(m_oPreviewDataFileInfo.PreviewDataFolder);

                                string sError;
                                if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sGlobalFile, m_oGlobalFile, out sError))
                                {
                                    ShowError("Err10000001", sError);
                                    return EnumResult.Error;
                                }
                                m_oPreviewDataFileInfo.AddTempMLFileInfo(EnumFileType.Global, m_sGlobalPath, sGlobalFile, m_sLayoutPath, m_oLayoutFile.CodePageName, m_sSortFilePath);
                            }
                        }

                        // The head, with its renumbered record and new file paths, is passed to
                        // SetField together with the field array before that array is joined into
                        // the line written below.
                        oRecordHead.SetField(sData);
                        // The fields are joined with commas and quoted with double quotes, in the
                        // same form CreateDummyFile uses for its single record line.
                        string sDataLine = LibString.MakeSeparatorText(sData, ',', '"', true, true);
                        sw.WriteLine(sDataLine);

                        // Cancellation is checked only after a row is written. A cancelled run
                        // keeps the rows already appended, but the counter is not advanced.
                        if (m_oCancelToken.HasValue)
                        {
                            if (m_oCancelToken.Value.IsCancellationRequested)
                            {
                                ShowError("Wrn99000001");
                                return EnumResult.Cancel;
                            }
                        }
                        // けど、実際に Mode-GにてGCCollectを必要とするのは Print中のみ、 GraphP では、毎回必要とする
                        // MODE G / GraphP 対策
                        LibSystemResource.ExecuteOnlyOnceGcCollect();
                    }
                }

                // The counter is only written here, on the success path. Error and cancel returns
                // leave it at its earlier value.
                m_oPreviewDataFileInfo.PreviewRecordCounter = nNumber;
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception while reading, writing or saving is logged and reported, and the
                // method then falls through to return Error.
                PutExceptionLog(ex);
                ShowError("Err10000001", ex.Message);
            }
            return EnumResult.Error;
        }

        /// <summary>
        /// 印刷履歴を出力するかどうかを判別します。
        /// </summary>
        /// <param name="commandType">コマンド種別</param>
        /// <param name="designObject">デザインオブジェクト</param>
        /// <returns>最終出力状態による出力判別</returns>
        private bool IsOutputPrintHistory(EnumBaseCommandType commandType, DesignObject designObject)
        {
            // With no handler attached there is nowhere to send history, so output is skipped
            // whatever the command or object.
            if (!this.HasPrintHistoryHandler)
            {
                return false;
            }

            // Formoverlay and expanded save commands never produce print history. Every other
            // command defers to the object's IsActualHistorySave flag.
            if (commandType == EnumBaseCommandType.FormoverlaySave || commandType == EnumBaseCommandType.ExpandedSave)
            {
                return false;
            }

            return designObject.IsActualHistorySave;
        }

        /// <summary>
        /// 印刷履歴を出力する。
        /// </summary>
        /// <param name="layoutType">レイアウトファイルタイプ</param>
        /// <param name="designObject">デザインオブジェクト定義情報</param>
        /// <param name="value">データ</param>
        private void OutputPrintHistory(int layoutType, DesignObject designObject, string value)
        {
            string designObjectValue;
            // This marker is the value SetDesignObjectDummyData puts on objects set never to
            // print. Such objects are recorded with an empty history value.
            if (value == "@NOT_PRINT_ITEM@")
            {
                designObjectValue = string.Empty;
            }
            else
            {
                // Each object type converts the raw value itself. Text uses the edit helper, the
                // code types use the encoding helper, and Graphic needs the layout file and base
                // path for the given layout type.
                switch (designObject.ObjectType)
                {
                    case EnumObjectType.Text:
                        designObjectValue = (designObject as Text).GetPrintHistoryValue(value, this.m_oMLEdit);
                        break;

                    case EnumObjectType.Barcode:
                        designObjectValue = (designObject as Barcode).GetPrintHistoryValue(value, this.m_oMLEncoding);
                        break;

                    case EnumObjectType.TwoDimensionCode:
                        designObjectValue = (designObject as TwoDimensionCode).GetPrintHistoryValue(value, this.m_oMLEncoding);
                        break;

                    case EnumObjectType.CompositeSymbol:
                        designObjectValue = (designObject as CompositeSymbol).GetPrintHistoryValue(value, this.m_oMLEncoding);
                        break;

                    case EnumObjectType.Graphic:
                        MLFile oLayoutFile = GetLayoutFile(layoutType);
                        string sBasePath = GetBasePathFromLayoutType(layoutType);
                        designObjectValue = (designObject as Graphic).GetPrintHistoryValue(value, sBasePath, oLayoutFile, this.m_oGlobalFile);
                        break;

                    case EnumObjectType.Command:
                        designObjectValue = (designObject as TELRIVIA.MLV5.Common.Design.Data.Command).GetPrintHistoryValue(value, this.m_oMLEncoding);
                        break;

                    case EnumObjectType.Rfid:
                        designObjectValue = (designObject as TELRIVIA.MLV5.Common.Design.Data.Rfid).GetPrintHistoryValue(value, this.m_oMLEncoding);
                        break;

                    default:
                        // Types without a history conversion, such as shapes and tables, throw
                        // here. Callers must only pass the types listed above.
                        throw new ArgumentException();
                }
            }

            PrintHistoryDesignData printHistoryDesignData = new PrintHistoryDesignData();
            printHistoryDesignData.Value = designObjectValue;
            // Exactly one history entry is added per call, even when the value is empty because of
            // the marker.
            this.PrintHistoryHandler.AddDesginData(printHistoryDesignData);
        }

        /// <summary>
        /// 通し番号:更新履歴を記憶します
        /// </summary>
        /// <returns>true：成功 , false：失敗</returns>
        private bool AppendCounterHistory()
        {
            // Returning true when history is disabled or empty means "nothing to do", not a
            // failure. Only an exception during writing gives false.
            if (!m_oPrintOperationSettings.OtherSettings.IsSequenceHistory)
                return true;

            int iHistoryCount = m_oCounterHistoryArray.GetCounterHistoryCount();
            if (iHistoryCount == 0)
                return true;

            // The sequence folder is created on demand so the append below has a folder to write
            // into.
            if (!Directory.Exists(Manager.App.MaintenanceSettings.PrintHistoryInfo.SequenceFolder))
                TELRIVIA.MLV5.Common.File.Library.CreateFolder(Manager.App.MaintenanceSettings.PrintHistoryInfo.SequenceFolder);

            // The file name comes from m_dtSystemTime, while the time column below uses the
            // current clock at the moment of writing.
            string path = Manager.App.MaintenanceSettings.PrintHistoryInfo.GetSequenceHistory(m_dtSystemTime);

            //file format
            string time = DateTime.Now.ToString("g");

            string data;
            int k, j, len;
            var builder = new StringBuilder();
            // Each counter adds two lines. The first is an H line with time, layout name, global
            // or local label and item name. The second is a D line with its values separated by
            // tabs.
            for (k = 0; k < iHistoryCount; k++)
            {
                CounterHistory counHistory = m_oCounterHistoryArray.GetCounterHistory(k);

                data = string.Format("H\t{0}\t{1}\t{2}\t{3}", time, m_sLayoutName,
                    counHistory.IsGlobal ? Manager.Print.SequenceHistoryStringResources.GlobalVariable : Manager.Print.SequenceHistoryStringResources.LocalVariable,
                    counHistory.ItemName);

                builder.AppendLine(data);

                for (j = 0, len = counHistory.GetValueCount(); j < len; j++)
                {
                    // The D prefix is written only before the first value. For example, values 5
                    // and 6 give "D\t5\t6", while a counter with no values leaves just an empty
                    // line.
                    if (j == 0)
                        builder.Append("D");
                    builder.Append("\t" + counHistory.GetCounterValue(j));
                }
                builder.AppendLine();
            }

            var result = true;
            try
            {
                // The text is appended as UTF-16, so every write to the same file must keep that
                // encoding.
                System.IO.File.AppendAllText(path, builder.ToString(), System.Text.Encoding.Unicode);
                var isRunning = false;
                try
                {
                    // A failure while checking the service is treated as not running. The local
                    // history file is then still written, and only the cache copy is skipped.
                    isRunning = ServiceManager.IsRunning();
                }
                catch (Exception)
                {
                    isRunning = false; // masking
                }
                if (isRunning)
                {
                    var maintSettings = MaintenanceSettings.Load();
                    var loginId = string.Empty;
                    // When no connection settings are read, the login id stays empty. Path.Combine
                    // skips empty segments, so the file then goes directly under the Histories
                    // folder.
                    if (maintSettings != null)
                    {
                        try
                        {
                            var connSettings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
                            if (connSettings != null)
                                loginId = connSettings.LoginId;
                        }
                        catch (Exception)
                        { }
                    }
                    var source = path;
                    // The cache root sits under the user's application-data folder and gets a
                    // long-path prefix so deep paths can be used.
                    var localCachePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TELRIVIA\\MLV6", "Cache");
                    localCachePath = CommonIO.GetPathWithLongPathPrefix(localCachePath);
                    var historyFilePathOnLocalCache = Path.Combine(localCachePath, "Histories", loginId, Path.GetFileName(source));
                    // The freshly appended history file is copied into the per-login Histories
                    // folder of the local cache under the same file name.
                    CommonIO.TransferFileToDestination(source, historyFilePathOnLocalCache);
                    var uploadFilePathOnLocalCache = historyFilePathOnLocalCache + ".upload";
                    if (System.IO.File.Exists(historyFilePathOnLocalCache))
                    {
                        CommonIO.MarkFileForUpload(historyFilePathOnLocalCache);
                    }
                    // The upload sync runs only if a companion ".upload" file exists next to the
                    // cached copy. It starts on a background task that is not awaited, so its
                    // outcome does not change the result.
                    if (System.IO.File.Exists(uploadFilePathOnLocalCache))
                    {
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            SasIO.SyncItem(historyFilePathOnLocalCache, EnumSyncType.Upload);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from writing or caching makes the method report failure after
                // logging. The history text may already have been appended by then.
                result = false;
                PutExceptionLog(ex);
            }

            return result;
        }

        /// <summary>
        /// ダミーのメモリマップドファイルを作成します。
        /// </summary>
        /// <returns>処理結果</returns>
        private EnumResult CreateDummyFile()
        {
            try
            {
                int nFrontObjCount = 0;
                int nBackObjCount = 0;
                ArrayOfDesignObject oFrontObjects = null;
                ArrayOfDesignObject oBackObjects = null;

                // The front side is always read. The back side is optional, and its count stays 0
                // when it is missing.
                oFrontObjects = m_oLayoutFile.DesignSettings.FrontSettings.DesignObjects;
                nFrontObjCount = oFrontObjects.Count;

                if (m_oLayoutFile.DesignSettings.BackSettings != null)
                {
                    oBackObjects = m_oLayoutFile.DesignSettings.BackSettings.DesignObjects;
                    nBackObjCount = oBackObjects.Count;
                }

                // Design objects are prepared for printing before their placeholder values are
                // built.
                this.PrintReadyDesignObject();

                List<string> sDesignObjectData = new List<string>();
                // The record starts with 14 empty slots ahead of the objects, followed by one slot
                // per front object and then one per back object. For example, 3 front and 2 back
                // objects give 19 slots.
                sDesignObjectData.AddRange(new string[14 + nFrontObjCount + nBackObjCount]);

                // A single placeholder record is built with a print quantity of 1.
                RecordHead oRecordHead = new RecordHead(1);
                oRecordHead.PrintQty = 1;
                int nStartIndex = 14;

                // Front objects fill slots from index 14. Layout type 0 is passed for both sides.
                if (!SetDesignObjectDummyData(0, oFrontObjects, oRecordHead, nStartIndex, sDesignObjectData))
                {
                    return EnumResult.Error;
                }
                if (nBackObjCount > 0)
                {
                    // Back objects start right after the front ones. In the 3-front example they
                    // fill slots 17 and 18.
                    nStartIndex = 14 + nFrontObjCount;
                    if (!SetDesignObjectDummyData(0, oBackObjects, oRecordHead, nStartIndex, sDesignObjectData))
                    {
                        return EnumResult.Error;
                    }
                }

                oRecordHead.SetField(sDesignObjectData);
                // The whole record, including the per-object fields that are already quoted CSV,
                // is joined into one line in the same form the preview writer reads back.
                string recordLine = LibString.MakeSeparatorText(sDesignObjectData, ',', '"', true, true);

                MemoryMappedFile oMemoryMappedFile = null;
                MemoryMappedViewStream oStream = null;
                try
                {
                    // A new, unnamed-on-disk memory-mapped file of 1,024,000 bytes is created
                    // under a random name for this one record.
                    oMemoryMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024 * 1000);
                    oStream = oMemoryMappedFile.CreateViewStream();

                    // The file and view are passed by reference, so the finally block disposes and
                    // keeps whatever instances they hold after the call.
                    MemoryMappedStreamController.WriteLine(ref oMemoryMappedFile, ref oStream, recordLine);

                    // On cancel the method returns Cancel, but the finally block below still
                    // replaces the current mapped file with the new one.
                    if (m_oCancelToken.HasValue)
                    {
                        if (m_oCancelToken.Value.IsCancellationRequested)
                        {
                            ShowError("Wrn99000001");
                            return EnumResult.Cancel;
                        }
                    }
                }
                finally
                {
                    // The view is always closed. The earlier current mapped file is disposed
                    // before the new one takes its place, so only one stays open in this field.
                    if (oStream != null)
                    {
                        oStream.Dispose();
                    }
                    if (m_oCurrentMappedFile != null)
                    {
                        m_oCurrentMappedFile.Dispose();
                    }

                    // If creating the file throws, this assigns null, which leaves no current
                    // mapped file.
                    m_oCurrentMappedFile = oMemoryMappedFile;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                PutExceptionLog(ex);
                // Exceptions from building or writing the record are logged and reported with this
                // error code, and the method returns Error.
                ShowError("Err07010001", ex.Message);
            }
            return EnumResult.Error;
        }

        /// <summary>
        /// メモリマップドファイルにダミーデータの書き込みを行います。
        /// </summary>
        /// <param name="nLayoutType">レイアウトのファイルタイプ</param>
        /// <param name="oObjects">配置オブジェクトコレクション情報</param>
        /// <param name="oRecordHead">印刷レコードのヘッダ情報</param>
        /// <param name="nStartIndex">カンマ区切り情報の開始位置</param>
        /// <param name="sDesignObjectData">出力する印刷レコードのカンマ区切り情報</param>
        /// <returns>true：成功 , false：失敗</returns>
        private bool SetDesignObjectDummyData(int nLayoutType, ArrayOfDesignObject oObjects, RecordHead oRecordHead, int nStartIndex, List<string> sDesignObjectData)
        {
            // Each object writes exactly one slot, in collection order, starting at nStartIndex.
            int nDataIndex = nStartIndex;

            foreach (DesignObject oObject in oObjects)
            {
                string[] sData = null;

                // Each supported type fills sData through its own helper. A helper that returns
                // false stops the method at once and leaves later slots empty.
                switch (oObject.ObjectType)
                {
                    case EnumObjectType.Text:
                        Text oText = oObject as Text;
                        if (!GetTextDummyData(nLayoutType, oText, out sData)) { return false; }
                        break;

                    case EnumObjectType.Barcode:
                        Barcode oBarcode = oObject as Barcode;
                        if (!GetBarcodeDummyData(nLayoutType, oBarcode, out sData)) { return false; }
                        break;

                    case EnumObjectType.TwoDimensionCode:
                        TwoDimensionCode oTwoDCode = oObject as TwoDimensionCode;
                        if (!GetTwoDimensionCodeDummyData(nLayoutType, oTwoDCode, out sData)) { return false; }
                        break;

                    case EnumObjectType.CompositeSymbol:
                        CompositeSymbol oCompSymbol = oObject as CompositeSymbol;
                        if (!GetCompositeSymbolDummyData(nLayoutType, oCompSymbol, out sData)) { return false; }
                        break;

                    case EnumObjectType.Graphic:
                        Graphic oGraphic = oObject as Graphic;
                        if (!GetGraphicDummyData(nLayoutType, oGraphic, out sData)) { return false; }
                        break;

                    case EnumObjectType.Line:
                        Line oLine = oObject as Line;
                        if (!GetLineDummyData(nLayoutType, oLine, out sData)) { return false; }
                        break;

                    case EnumObjectType.Rectangle:
                        Rectangle oRectangle = oObject as Rectangle;
                        if (!GetRectangleDummyData(nLayoutType, oRectangle, out sData)) { return false; }
                        break;


                    case EnumObjectType.Triangle:
                        Triangle oTriangle = oObject as Triangle;
                        if (!GetTriangleDummyData(nLayoutType, oTriangle, out sData)) { return false; }
                        break;
                    case EnumObjectType.Circle:
                        Circle oCircle = oObject as Circle;
                        if (!GetCircleDummyData(nLayoutType, oCircle, out sData)) { return false; }
                        break;

                    case EnumObjectType.AutoShape:
                        AutoShape oPolygon = oObject as AutoShape;
                        if (!GetAutoShapeDummyData(nLayoutType, oPolygon, out sData)) { return false; }
                        break;


                    case EnumObjectType.Table:
                        Table oTable = oObject as Table;
                        if (!GetTableDummyData(nLayoutType, oTable, out sData)) { return false; }
                        break;

                    case EnumObjectType.Reverse:
                        Reverse oReverse = oObject as Reverse;
                        if (!GetReverseDummyData(nLayoutType, oReverse, out sData)) { return false; }
                        break;

                    case EnumObjectType.RedArea:
                        RedArea oRedArea = oObject as RedArea;
                        if (!GetRedAreaDummyData(nLayoutType, oRedArea, out sData)) { return false; }
                        break;

                    case EnumObjectType.Command:
                        TELRIVIA.MLV5.Common.Design.Data.Command oCommand = oObject as TELRIVIA.MLV5.Common.Design.Data.Command;
                        if (!GetCommandDummyData(nLayoutType, oCommand, out sData)) { return false; }
                        break;

                    case EnumObjectType.Rfid:
                        Common.Design.Data.Rfid oRfid = oObject as Common.Design.Data.Rfid;
                        if (!GetRfidDummyData(nLayoutType, oRfid, out sData)) { return false; }
                        break;

                    default:
                        // Types without a helper get a one-element array holding null, so the
                        // marker and join steps below still have an element to work on.
                        sData = new string[1];
                        break;
                }

                // Objects set never to print replace their first value with the marker that
                // OutputPrintHistory turns into an empty history value.
                if (oObject.PrintMode == EnumPrintMode.NotPrint)
                {
                    sData[0] = "@NOT_PRINT_ITEM@";  // 常時印字しない場合は印字しないマーカ
                }

                SetEmptyDataToNotPrint(oObject, ref sData);

                // The object's own fields are joined into one quoted CSV string. This string later
                // becomes a single field of the outer record line.
                sDesignObjectData[nDataIndex] = LibString.MakeSeparatorText(sData, ',', '"', true, true);

                nDataIndex++;
            }
            return true;
        }     
        /// <summary>
        /// プレビューファイルに必要なオブジェクトの文字列情報を返します。
        /// </summary>
        /// <param name="nLayoutType">ファイルタイプ</param>
        /// <param name="oText">テキスト情報</param>
        /// <param name="oData">テキスト情報　文字列</param>
        /// <returns>true：成功 , false：失敗</returns>
        private bool GetTextDummyData(int nLayoutType, Common.Design.Data.Text oText, out string[] oData)
        {
            //  エラーが発生して、処理が中断された時にデフォルトの空の情報だと問題が発生するのでエラーが発生する可能性がある箇所で情報を設定しています。
            oData = new string[4];
            string sData = string.Empty;

            try
            {
                // The three extra fields are filled first so they are already empty strings if the
                // method returns early.
                oData[1] = string.Empty;    // バーコードタイプ
                oData[2] = string.Empty;    // 明示的PCM
                oData[3] = string.Empty;    // 直接指定フォグラの縦幅
                // Pasted text is used as typed. Variable text is replaced by a placeholder string
                // whose length follows the variable's defined length.
                if (oText.DataType == EnumDataType.Paste)
                {
                    sData = oText.PasteText;
                    if (oText.FontType == EnumFontType.Printer && oText.HasAreaDefinition)
                    {
                        // エリアが定義してあるスケーラブルは末尾の空白を落とす
                        sData = sData.TrimEnd();
                    }
                }
                else
                {
                    int nDataIndex;
                    VariableItem oVariable;
                    // The variable is resolved from the layout type and the object's reference and
                    // number. If it cannot be found, the object is reported and the record fails.
                    if (!GetVariableItem(nLayoutType, oText.VariableReference, oText.VariableNumber, out nDataIndex,out oVariable))
                    {
                        ShowError("Err07010101", oText.Name);
                        return false;
                    }

                    int nLength = oVariable.Length;

                    // 文字数算出
                    if (oText.FontType == EnumFontType.Printer)
                    {
                        // The printer font is matched by comparing each font's model with the
                        // text's font name.
                        Font oPrinterFont = m_oPrinter.PrinterInfo.Fonts.Where(oFont => { return oFont.FontBasic.Model == oText.FontName.ToString(); }).FirstOrDefault();
                        if (oPrinterFont == null)
                        {
                            ShowError("Err07020101", oText.Name);
                            return false;
                        }
                        if (oPrinterFont.FontBasic.Type == EnumFontTypes.Kanji ||
                            oPrinterFont.FontBasic.Type == EnumFontTypes.OutlineKanji ||
                            oPrinterFont.FontBasic.Type == EnumFontTypes.Multilingual ||
                            oPrinterFont.FontBasic.Type == EnumFontTypes.Scalable)
                        {
                            // Double-width fonts get full-width characters, half as many as the
                            // length. For example, a length of 10 gives 5 characters, and 7 gives
                            // 3 because of integer division.
                            sData = new string('Ｎ', nLength / 2);  // 漢字、多言語、アウトライン（漢字）、スケーラブル等はNで初期化する。
                        }
                        else
                        {
                            // Single-byte fonts use '?' when the font can print it in the
                            // printer's code page, and '9' otherwise. Either way the character
                            // count matches the variable length.
                            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(m_oPrinter.BasicInfo.Codepage);
                            if (oPrinterFont.InCharRange("?", encoding))
                                sData = new string('?', nLength);
                            else
                                sData = new string('9', nLength);
                        }
                    }
                    else
                    {
                        sData = new string('?', nLength);   // プリンタフォント以外は'?'で初期化する。
                    }

                    if (oText.FontType == EnumFontType.Printer && oText.HasAreaDefinition)
                    {
                        // エリアが定義してあるスケーラブルは末尾の空白を落とす
                        sData = sData.TrimEnd();
                    }

                    // The shared string builder is cleared before each use, because the other
                    // helpers here reuse it.
                    m_oStringBuilder.Length = 0;
                    m_oStringBuilder.Append(oText.VariablePrefix);
                    m_oStringBuilder.Append(sData);
                    m_oStringBuilder.Append(oText.VariableSuffix);
                    sData = m_oStringBuilder.ToString();
                }

                // Printer fonts are looked up again here because this part also handles pasted
                // text, which skipped the lookup above.
                if (oText.FontType == EnumFontType.Printer)
                {
                    Font oPrinterFont = m_oPrinter.PrinterInfo.Fonts.Where(oFont => { return oFont.FontBasic.Model == oText.FontName.ToString(); }).FirstOrDefault();
                    if (oPrinterFont == null)
                    {
                        ShowError("Err07020101", oText.Name);
                        return false;
                    }

                    PrinterFontSettings oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
                    if (oText.IsLineFeed())
                    {
                        // 改行位置を置き換え
                        if (!string.IsNullOrEmpty(oPrinterFontSettings.LineFeedString))
                        {
                            // The layout's custom line-feed string and CRLF are both turned into a
                            // single CR before lines are re-wrapped.
                            sData = sData.Replace(oPrinterFontSettings.LineFeedString, "\r");
                        }
                        sData = sData.Replace("\r\n", "\r");

                        // アウトライン文字のみ文字幅チェックを行う
                        if (oPrinterFont.IsOutlineFont && oPrinterFont.Attribute.Proportional && oPrinterFontSettings.IsProportional)
                        {
                            if (oPrinterFontSettings.LineFeedCharLength > 0)
                            {
                                // Existing line breaks are packed and trailing spaces trimmed
                                // before new breaks are inserted, so the wrap starts from a single
                                // line.
                                sData = m_oMLEdit.PackNewLine(sData, false);
                                sData = sData.TrimEnd();
                                sData = m_oMLEdit.InsertNewlineLength(sData, oPrinterFontSettings.LineFeedCharLength,
                                    oPrinterFontSettings.FontWidth, oPrinterFontSettings.FixedPitch,oPrinterFontSettings.FontOutlineWidth, oPrinterFont);
                            }
                        }
                        else if (oPrinterFont.FontBasic.Type == default(EnumFontTypes) && oPrinterFontSettings.IsProportional)
                        {
                            if (oPrinterFontSettings.LineFeedCharLength > 0)
                            {
                                sData = m_oMLEdit.PackNewLine(sData, false);
                                sData = sData.TrimEnd();
                                sData = m_oMLEdit.InsertNewlineLength(sData, oPrinterFontSettings.LineFeedCharLength,
                                    oPrinterFontSettings.FontWidth, oPrinterFontSettings.FixedPitch, oPrinterFontSettings.FontOutlineWidth, oPrinterFont);
                            }
                        }
                        else
                        {
                            if (oPrinterFontSettings.LineFeedCharNumber >= 1)
                            {
                                sData = m_oMLEdit.PackNewLine(sData, false);
                                sData = sData.TrimEnd();
                                sData = m_oMLEdit.InsertNewline(sData, oPrinterFontSettings.LineFeedCharNumber, true);
                            }
                        }
                    }
                    else
                    {
                        // Text without line feeds still has its line breaks packed. With uniform
                        // pitch, both ends are trimmed to drop the spaces that packing adds.
                        sData = m_oMLEdit.PackNewLine(sData, false);
                        if (oPrinterFontSettings.CharPitchType == EnumCharPitchType.Uniform)
                        {
                            sData = sData.Trim();   //　単位文字幅時は改行文字追加で末尾にスペースが足されるので取る。
                        }
                    }
                }

                // STX,ETX付与
                if (oText.CanStartStop())
                {
                    // The start and stop characters are each added only when they are set. They
                    // wrap the text, including any prefix and suffix.
                    m_oStringBuilder.Length = 0;
                    if (!string.IsNullOrEmpty(oText.StartChar))
                        m_oStringBuilder.Append(oText.StartChar);
                    m_oStringBuilder.Append(sData);
                    if (!string.IsNullOrEmpty(oText.StopChar))
                        m_oStringBuilder.Append(oText.StopChar);
                    sData = m_oStringBuilder.ToString();
                }

                // チェックディジット付与
                if (oText.CdAutomaticSettings != null && oText.CheckDigitType != Design.EnumCheckDigitType.None)
                {
                    // A check digit that cannot be added is an error only when the error settings
                    // require it. Otherwise a warning is shown and the text is kept without the
                    // digit.
                    if (!AddCheckDigit(oText.CheckDigitType, oText.CdAutomaticSettings, ref sData))
                    {
                        if (m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                        {
                            ShowError("Err07020102", oText.Name);
                            return false;
                        }
                        else
                        {
                            ShowError("Wrn07020102", oText.Name);
                        }
                    }
                }

                return true;
            }
            finally
            {
                // The finally block always stores the current text. A failed call still returns
                // whatever value was built up to that point instead of null.
                oData[0] = sData;
            }
        }

        /// <summary>
        /// プレビューファイルに必要なオブジェクトの文字列情報を返します。
        /// </summary>
        /// <param name="nLayoutType">ファイルタイプ</param>
        /// <param name="oBarcode">バーコード情報</param>
        /// <param name="oData">バーコード情報　文字列</param>
        /// <returns>true：成功 , false：失敗</returns>
        private bool GetBarcodeDummyData(int nLayoutType, Common.Design.Data.Barcode oBarcode, out string[] oData)
        {
            oData = new string[1];
            string sData = string.Empty;

            try
            {
                // The barcode type must exist among the printer's symbols. That symbol's
                // VariableLength flag decides whether trailing spaces are trimmed below.
                Symbol oSymbol = m_oPrinter.PrinterInfo.Symbols.Where(oItem => { return oItem.SymbolBasic.Type == oBarcode.BarcodeType; }).FirstOrDefault();
                if (oSymbol == null)
                {
                    ShowError("Err07030101", oBarcode.Name);
                    return false;
                }

                if (oBarcode.DataType == EnumDataType.Paste)
                {
                    sData = oBarcode.PasteData;
                }
                else
                {
                    int nDataIndex;
                    VariableItem oVariable;
                    if (!GetVariableItem(nLayoutType, oBarcode.VariableReference, oBarcode.VariableNumber, out nDataIndex,out oVariable))
                    {
                        ShowError("Err07010101", oBarcode.Name);
                        return false;
                    }

                    int nLength = oVariable.Length;
                    // Binary variables get U+0004, then "30" once per byte of the length, then
                    // U+0005. For example, a length of 3 gives U+0004 "303030" U+0005.
                    if (oVariable.IsBinaryData)
                    {
                        m_oStringBuilder.Length = 0;
                        m_oStringBuilder.Append('\u0004');
                        for (int i = 0; i < oVariable.Length; i++)
                        {
                            m_oStringBuilder.Append("30");  // 0x30 = '0' の文字コード
                        }
                        m_oStringBuilder.Append('\u0005');
                        sData = m_oStringBuilder.ToString();
                    }
                    else
                    {
                        // Non-binary variables are filled with '0', one per character of the
                        // defined length.
                        sData = new string('0', nLength);
                    }

                    m_oStringBuilder.Length = 0;
                    // The prefix and suffix are added around both the binary and the plain
                    // placeholder.
                    m_oStringBuilder.Append(oBarcode.VariablePrefix);
                    m_oStringBuilder.Append(sData);
                    m_oStringBuilder.Append(oBarcode.VariableSuffix);
                    sData = m_oStringBuilder.ToString();
                }

                // 印刷時にデータの右側のスペースを追加で削除する
                if (oSymbol.VariableLength && oBarcode.IsRemoveTrailingSpaces)
                {
                    // Trailing spaces are dropped only when the symbol has variable length and the
                    // barcode asks for it. Fixed-length symbols keep the padding.
                    sData = sData.TrimEnd();
                }

                // STX,ETX付与
                if (oBarcode.CanStartStop())
                {
                    // Start and stop characters are handled as for text, each added only when set.
                    m_oStringBuilder.Length = 0;
                    if (!string.IsNullOrEmpty(oBarcode.StartChar))
                        m_oStringBuilder.Append(oBarcode.StartChar);
                    m_oStringBuilder.Append(sData);
                    if (!string.IsNullOrEmpty(oBarcode.StopChar))
                        m_oStringBuilder.Append(oBarcode.StopChar);
                    sData = m_oStringBuilder.ToString();
                }

                // チェックディジット付与
                if (oBarcode.CdAutomaticSettings != null && oBarcode.CheckDigitType != Design.EnumCheckDigitType.None)
                {
                    // Check digit failures follow the same error-or-warning rule as text, using
                    // the barcode's own message codes.
                    if (!AddCheckDigit(oBarcode.CheckDigitType, oBarcode.CdAutomaticSettings, ref sData))
                    {
                        if (m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                        {
                            ShowError("Err07030102", oBarcode.Name);
                            return false;
                        }
                        else
                        {
                            ShowError("Wrn07030102", oBarcode.Name);
                        }
                    }
                }
                return true;
            }
            finally
            {
                // The same finally rule as for text applies: oData[0] always holds the current
                // value. If the symbol lookup fails it is the empty string.
                oData[0] = sData;
            }
        }
        #endregion プライベート メソッド
    }
}
