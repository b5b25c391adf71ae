/*
 * Prints the records chosen from a sort file, where each record can go to a different layout.
 * CreatePrintFile asks the sort file's layout judge which layout each page or row belongs to,
 * opens each layout once and writes the records as CSV lines into temp files, grouped into ordered
 * blocks. Run then takes the blocks in order, picks and checks a destination for each, and hands
 * each block to CreatePrinterCommandProc, carrying page and record counters from one block to the
 * next. Afterwards it writes changed settings and sequences back to the layouts, and SetPrintFlag
 * saves a flagged copy of the input data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Drawing.Printing;
using System.Windows;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using StringResource = TELRIVIA.MLV5.Common.Print.StringResource;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using System.Windows.Threading;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;
using CounterItem = TELRIVIA.MLV5.Common.Print.Data.CounterItem;
using JudgeValue = TELRIVIA.MLV5.Common.Variable.Data.JudgeValue;


namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Every setting arrives through the constructor. Run is the entry point and resets its per-run
    /// lists and counters when it starts, so after a call the state fields describe only that call.
    /// NewDataFolder and PreviewDataFileInfo expose what the last Run produced.
    /// </summary>
    public class PrintMultiLayout
    {
        /// <summary>
        /// Chooses the message ShowLog writes. The same values label both the run as a whole and
        /// each layout block.
        /// </summary>
        enum EnumLogType
        {
            Start,
            NoramlEnd,
            AbnormalEnd,
            PrintCancel
        }

        /// <summary>
        /// Outcome of choosing a destination for one block. OK prints the block. Skip leaves it
        /// unprinted and moves on to the next block. Stop makes Run end with Cancel.
        /// </summary>
        enum EnumShowPrintSortResult
        {
            OK,
            Skip,
            Stop
        }

        /// <summary>
        /// Passed unchanged to every CreatePrinterCommandProc; nothing in this class reads it.
        /// </summary>
        private CancellationToken? m_oCancelToken;

        /// <summary>
        /// The sort file's path. Its file name labels every error reported, and relative layout
        /// paths returned by the judge are resolved against it.
        /// </summary>
        private string m_sSortPath;
        /// <summary>
        /// Supplies the layout judge, the layout list with field assignments and print tickets, the
        /// input objects and the print operation settings that are read throughout.
        /// </summary>
        private MLFile m_oSortFile;
        /// <summary>
        /// Maps an input object ID to its field info. IsRow picks whether a value comes from the
        /// page's header values or from a row's values, and FieldIndex gives the position inside
        /// that array.
        /// </summary>
        private SortedList<string, InputData.FieldInfo> m_oFieldInfos;
        /// <summary>
        /// Data folder plus the target pages, each with its target rows. SetPrintFlag walks Pages
        /// and each page's RowInfos with one forward index apiece, so both must be in ascending
        /// order.
        /// </summary>
        private PrintTargetInfo m_oPrintTargetInfo;
        /// <summary>
        /// Both times are passed to each CreatePrinterCommandProc. m_dtSystemTime also selects the
        /// history file to open and decides which old histories count as expired.
        /// </summary>
        private DateTime m_dtBaseTime;
        private DateTime m_dtSystemTime;

        /// <summary>
        /// When non-empty and not previewing, every block goes to this local printer with no
        /// dialog, unless validation fails and forces the dialog.
        /// </summary>
        private string m_sPrinterName;
        /// <summary>
        /// Local printer names keyed by layout path. An entry here beats an entry for the same
        /// layout in m_oCloudPrintDestination. Keys are matched against the rooted layout path
        /// exactly as written.
        /// </summary>
        private SortedList<string, string> m_oDestination;
        /// <summary>
        /// A preview never shows the dialog, creates a preview folder and skips every write-back:
        /// no layout or sequence saving, and no SetPrintFlag.
        /// </summary>
        private bool m_bPreview;
        /// <summary>
        /// In trial mode Run stops after the first block that prints OK. The licence check during
        /// auto-print can also switch it on partway through a run.
        /// </summary>
        private bool m_bIsTrial;
        private bool m_bCanDefaultPrinter;
        /// <summary>
        /// Read-only printing opens layouts in Refer mode and skips saving layouts and global
        /// sequences. SetPrintFlag still writes its new data folder.
        /// </summary>
        private bool m_bIsPrintReadOnlyAccess;

        /// <summary>
        /// Destination type that goes with the argument cloud printer. In the dialog branch it also
        /// replaces the layout's own type during auto-print when layout destinations are turned
        /// off.
        /// </summary>
        private EnumPrintDestination m_ePrintDestination;
        /// <summary>
        /// Cloud printer given as an argument. It applies when it has a name or a device ID other
        /// than -1 and neither preview, a local printer argument nor the per-layout maps apply.
        /// </summary>
        private string m_sCloudPrinterName;
        private string m_sCloudPrinterDeviceName;
        private int m_nCloudPrinterDeviceID;
        private string m_sCloudGroupID;
        private string m_sCloudPrinterGroupName;
        /// <summary>
        /// Cloud destinations per layout path. A non-empty AccountName names the printer and may
        /// carry a leading slash-separated group path. DeviceId is used only when AccountName is
        /// empty.
        /// </summary>
        private SortedList<string, AutoPrintCloudDstFileData> m_oCloudPrintDestination;
        private string m_sCloudPrinterThreadID;
        /// <summary>
        /// Auto-print validates cloud printers with IsValidCloudPrinterForAutoPrint, which also
        /// reports a usable printer, and may store that printer back into the layout's settings.
        /// </summary>
        private bool m_bIsAutoPrint;
        /// <summary>
        /// Passed on as the reload flag of the auto-print cloud validation.
        /// </summary>
        private bool m_bIsCloudPrintReload; // A-00010808 対応
        /// <summary>
        /// Decides whether the dialog opens when the destination comes from the per-layout maps or
        /// from the argument cloud printer.
        /// </summary>
        private bool m_bIsCloudPrintShowDialog; // A-00011075 対応
        /// <summary>
        /// When false during auto-print, the dialog branch takes the destination type from
        /// m_ePrintDestination. When true, auto-print without a dialog runs the licence check
        /// before printing.
        /// </summary>
        private bool m_bIsUseLayoutPrintDestination;

        // CreatePrintFile()
        private string m_sSortName = string.Empty;
        private string m_sLayoutName = string.Empty;
        /// <summary>
        /// Layout path of the block being handled. ShowLog formats it into every log entry, so
        /// run-level entries name whichever layout Run assigned last.
        /// </summary>
        private string m_sLayoutPath = string.Empty;
        /// <summary>
        /// Rebuilt at the start of each Run from the sort file's code page. Its encoding cuts field
        /// values by byte position in SendData, and the layout judge receives it.
        /// </summary>
        private MLEdit m_oMLEdit;
        /// <summary>
        /// Temp folder holding one CSV file per block. Run's finally deletes it whenever a path was
        /// assigned.
        /// </summary>
        private string m_sPrintDataFolder;
        /// <summary>
        /// Ordered blocks of consecutive records that share one layout. A layout appears in several
        /// blocks when records for other layouts come between its records. The block order is the
        /// record order.
        /// </summary>
        private List<PrintMultiLayoutDataInfo> m_oPrintMultiLayoutDataInfos;
        /// <summary>
        /// Each distinct layout opened by CreatePrintFile, together with its open stream. The
        /// streams stay open so sequences and destinations can be written back through them after
        /// printing; Run's finally closes them.
        /// </summary>
        private ArrayOfMLFileInfo m_oLayoutFileInfos;
        /// <summary>
        /// Shared by every CreatePrinterCommandProc in the run. Afterwards Run saves the sequences
        /// of whatever entries it holds and closes their streams.
        /// </summary>
        private ArrayOfMLFileInfo m_oGlobalFileInfos;
        /// <summary>
        /// Break-key values of the last record written. It starts empty on each CreatePrintFile, so
        /// the first record counts as a break whenever the sort file defines at least one break
        /// key.
        /// </summary>
        private List<string> m_oBackSiwakeCutValues;
        /// <summary>
        /// Both record lists are passed to every block's CreatePrinterCommandProc, so they build up
        /// across blocks within one run.
        /// </summary>
        private List<int> m_oArrayNewPageRecord;
        private List<int> m_oArraySortCutRecord;
        /// <summary>
        /// End page and record numbers read back from each block's processor and fed into the next,
        /// so numbering continues across layouts.
        /// </summary>
        private int m_nEndPageNumer;
        private int m_nEndRecordNumber;

        // Run()
        private string m_sNewDataFolder;
        /// <summary>
        /// One entry per block that reached printing or was skipped, in block order: a handler, or
        /// null when history is off or the block was skipped.
        /// </summary>
        private List<PrintHistoryHandler> m_oPrintHistoryHandlers = new List<PrintHistoryHandler>();

        /// <summary>
        /// Created only for previews. Run deletes its folder when the result is not OK, so callers
        /// get a usable folder only from a successful preview.
        /// </summary>
        private PreviewDataFileInfo m_oPreviewDataFileInfo;

        /// <summary>
        /// Only stores its arguments; nothing is opened or checked until Run.
        /// </summary>
        public PrintMultiLayout(CancellationToken? oCancelToken, string sSortPath, MLFile oSortFile, SortedList<string, InputData.FieldInfo> oFieldInfos, PrintTargetInfo oPrintTargetInfo,
        DateTime dtBaseTime, DateTime dtSystemTime, string sPrinterName, SortedList<string, string> oDestination, bool bPreview, bool bIsTrial, bool bCanDefaultPrinter,
        string sCloudPrinterName, string sCloudPrinterDeviceName, int nCloudPrinterDeviceID,  EnumPrintDestination ePrintDestination,string sCloudPrinterGroupID, string sCloudPrinterGroupName ,
        SortedList<string, AutoPrintCloudDstFileData> oCloudPrintDestination, string sCloudPrinterThreadId, bool bIsAutoPrint,bool bIsCloudPrintReload, bool bIsCloudPrintShowDialog, bool bIsUseLayoutPrintDestination
        , bool bIsPrintReadOnlyAccess = false)
        {
            m_oCancelToken = oCancelToken;

            m_sSortPath = sSortPath;
            m_oSortFile = oSortFile;
            m_oFieldInfos = oFieldInfos;
            m_oPrintTargetInfo = oPrintTargetInfo;
            m_dtBaseTime = dtBaseTime;
            m_dtSystemTime = dtSystemTime;

            m_sPrinterName = sPrinterName;
            m_oDestination = oDestination;
            m_bPreview = bPreview;
            m_bIsTrial = bIsTrial;
            m_bCanDefaultPrinter = bCanDefaultPrinter;

            m_sCloudPrinterName = sCloudPrinterName;
            m_sCloudPrinterDeviceName = sCloudPrinterDeviceName;
            m_nCloudPrinterDeviceID = nCloudPrinterDeviceID;
            m_ePrintDestination = ePrintDestination;
            m_sCloudGroupID = sCloudPrinterGroupID;
            m_sCloudPrinterGroupName = sCloudPrinterGroupName;
            m_oCloudPrintDestination = oCloudPrintDestination;
            m_sCloudPrinterThreadID = sCloudPrinterThreadId;

            m_bIsAutoPrint = bIsAutoPrint;
            m_bIsCloudPrintReload = bIsCloudPrintReload;
            m_bIsCloudPrintShowDialog = bIsCloudPrintShowDialog;
            m_bIsUseLayoutPrintDestination = bIsUseLayoutPrintDestination;
            m_bIsPrintReadOnlyAccess = bIsPrintReadOnlyAccess;
        }

        /// <summary>
        /// Folder written by SetPrintFlag with the flagged copy of the input data. It stays empty
        /// after a preview, a run that was not OK, or a failed SetPrintFlag.
        /// </summary>
        public string NewDataFolder
        {
            get { return m_sNewDataFolder; }
        }

        /// <summary>
        /// Null unless the last Run was a preview. After a failed preview the object is still
        /// returned, but its folder has been deleted.
        /// </summary>
        public PreviewDataFileInfo PreviewDataFileInfo
        {
            get { return m_oPreviewDataFileInfo; }
        }

        /// <summary>読み取り専用データ開く場合のファイルオープンモード</summary>
        /// <value>読み取り専用印刷なら Refer、それ以外は Edit</value>
        private EnumOpenMode ReferenceFileOpenMode
        {
            get
            {
                 return m_bIsPrintReadOnlyAccess ? EnumOpenMode.Refer : EnumOpenMode.Edit;
            }
         }

        #region Run

        /// <summary>
        /// Returns OK, Error or Cancel. In order it creates the temp folders, builds the block
        /// files, then for each block loads per-user counter settings, resolves and validates a
        /// destination, optionally shows the dialog and prints. A failure inside the loop breaks
        /// out but still reaches the write-back of layouts that printed, and of global sequences.
        /// SetPrintFlag runs only on full success. The finally closes every layout and global
        /// stream and deletes the temp data.
        /// </summary>
        public EnumResult Run()
        {
            // 印刷実行結果
            EnumResult eResult = EnumResult.OK;

            // 初期化
            m_sNewDataFolder = string.Empty;

            // Layout paths of blocks that printed OK. Only these layouts are written back
            // afterwards; a path repeats once per printed block.
            List<string> oPrintLayout = new List<string>();
            m_oLayoutFileInfos = new ArrayOfMLFileInfo();
            m_oGlobalFileInfos = new ArrayOfMLFileInfo();
            // The per-run state is cleared here so counters, record lists and handler positions
            // from an earlier Run on the same instance cannot leak into this one.
            m_oPreviewDataFileInfo = null;
            m_oArrayNewPageRecord = new List<int>();
            m_oArraySortCutRecord = new List<int>();
            m_nEndPageNumer = 0;
            m_nEndRecordNumber = 0;
            m_oPrintHistoryHandlers.Clear();

            try
            {
                // 開始ログ
                ShowLog(true, EnumLogType.Start);

                // フォルダ名生成
                m_sSortName = Path.GetFileName(m_sSortPath);

                m_oMLEdit = new MLEdit(m_oSortFile.CodePageName);
                m_sPrintDataFolder = string.Empty;
                m_oLayoutFileInfos = new ArrayOfMLFileInfo();
                m_oPrintMultiLayoutDataInfos = new List<PrintMultiLayoutDataInfo>();

                // Each stage runs only while eResult is still OK. The first failure skips the
                // later stages but still reaches the final log switch and the finally cleanup.
                if (eResult == EnumResult.OK)
                {
                    // The data folder must be created before any block file is written. If
                    // creation fails, eResult becomes Error and CreatePrintFile is never called.
                    m_sPrintDataFolder = File.Library.GetNewTempFolder();
                    if (!File.Library.CreateFolder(m_sPrintDataFolder))
                    {
                        ShowError(m_sSortName, "Err01000001");
                        eResult = EnumResult.Error;
                    }
                }

                // Preview output gets its own folder, which outlives Run on success; the
                // print-data folder is always deleted.
                if (eResult == EnumResult.OK && m_bPreview)
                {
                    m_oPreviewDataFileInfo = new PreviewDataFileInfo();
                    m_oPreviewDataFileInfo.PreviewDataFolder = File.Library.GetNewTempFolder();
                    if (!File.Library.CreateFolder(m_oPreviewDataFileInfo.PreviewDataFolder))
                    {
                        ShowError(m_sSortName, "Err01000001");
                        eResult = EnumResult.Error;
                    }
                }

                // 印刷用データ作成
                if (eResult == EnumResult.OK && !CreatePrintFile())
                {
                    // CreatePrintFile reports its own errors, so only the result is recorded here.
                    eResult = EnumResult.Error;
                }
                // Lower-cased layout paths whose local printer, destination type or cloud printer
                // changed this run. The save loop later writes only those fields, and only for
                // those layouts. Lower-casing lets one layout count once whatever the casing of
                // its path, and the Contains checks mean the first block of a layout to change a
                // value decides it.
                List<string> printListModify = new List<string>();
                List<string> listDefaultPrinterModify = new List<string>();
                List<string> listCloudPrinterModify = new List<string>();

                if (eResult == EnumResult.OK)
                {
                    // 印刷処理
                    for (int i = 0; i < m_oPrintMultiLayoutDataInfos.Count; i++)
                    {
                        // Blocks are handled in creation order, which follows page and row order.
                        // The counters handed from block to block rely on that order.
                        PrintMultiLayoutDataInfo oPrintMultiLayoutDataInfo = m_oPrintMultiLayoutDataInfos[i];

                        // Whether the destination dialog opens for this block. Each branch below
                        // sets it, and a failed validation later forces it on.
                        bool bIsPrintDialogIni = true;

                        EnumShowPrintSortResult eShowPrintSortResult = EnumShowPrintSortResult.OK;
                        string sPrinterName = string.Empty;
                        string sCloudPrinterName = string.Empty;
                        string sCloudPrinterDeviceName = string.Empty;
                        // -1 means no cloud device was chosen. The no-destination test and the
                        // cloud change test both rely on it.
                        int nCloudPrinterDeviceID = -1;
                        string sCloudPrinterGroupID = string.Empty;
                        string sCloudPrinterGroupName = string.Empty;
                        string sCloudPrinterGroupFilter = string.Empty;
                        EnumPrintDestination ePrintDestination = EnumPrintDestination.LocalPrinter;
                        bool bIsOutputFile = false;
                        string sOutputFilePath = string.Empty;

                        m_sLayoutPath = oPrintMultiLayoutDataInfo.LayoutPath;
                        m_sLayoutName = Path.GetFileNameWithoutExtension(m_sLayoutPath);
                        // Each block's LayoutPath is the FilePath of an info that CreatePrintFile
                        // added, so this lookup finds the layout that is already open and its
                        // stream.
                        MLFileInfo oLayoutMLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(m_sLayoutPath);
                        var oLayoutFile = oLayoutMLFileInfo.MLFile;
                        bool bNotSetPrintDestination = false;
                        bool bHasCloudPrintDestination = false;

                        // ローカルユーザーの場合はユーザーファイルを開く。
                        #region ユーザーファイルを開く

                        string version = string.Empty;
                        // When the connection settings are SASConnectionSettings, their LoginId
                        // becomes the key passed to MLFileSettings.Load. Otherwise, or if reading
                        // them throws, the key stays empty.
                        try
                        {
                            SASConnectionSettings settings = Manager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                            if (settings != null)
                            {
                                version = settings.LoginId;
                            }
                        }
                        catch (Exception)
                        {
                            version = string.Empty;
                        }
                        Exception ex;
                        // A null result means no per-user settings are stored for this layout and
                        // key.
                        MLFileSettings oLayoutMLFileSettings = MLFileSettings.Load(oPrintMultiLayoutDataInfo.LayoutPath, version, out ex);
                        // When the layout keeps its printing info detached, counters and
                        // destinations for this block are read from and written to
                        // oLayoutMLFileSettings instead of the layout itself.
                        bool bIsSaveCounterItemsOnUsers = oLayoutFile.IsDetachPrintingInfo();
                        // On first use for this key, settings are built from the layout and saved
                        // at once, so later runs load them instead of rebuilding them.
                        if (bIsSaveCounterItemsOnUsers && oLayoutMLFileSettings == null)
                        {
                            oLayoutMLFileSettings = new MLFileSettings(oLayoutFile, oPrintMultiLayoutDataInfo.LayoutPath, version);
                            string sErrorCode;
                            oLayoutMLFileSettings.Save(out sErrorCode);
                        }
                        if (oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers)
                        {
                            // Attached to the file info so the save loop after printing can copy
                            // changed destinations out of it.
                            oLayoutMLFileInfo.MLFileSettings = oLayoutMLFileSettings;

                            var itemsFileLayout = oLayoutFile.Variables;
                            // Copies each saved counter onto the layout variable with the same
                            // name and number. The counter's SequenceSettings object replaces the
                            // variable's, and the saved values are applied in order. Example: with
                            // two JudgeValueItems and three JudgeValues, the first two values are
                            // set. The third read fails on the index, the empty catch swallows it,
                            // and that value stays unchanged.
                            foreach (VariableItem item in itemsFileLayout)
                            {
                                foreach (CounterItem counter in oLayoutMLFileSettings.CounterItems)
                                {
                                    if (item.Name == counter.VariableItem.Name && item.Number.Equals(counter.VariableItem.Number))
                                    {
                                        item.SequenceSettings = counter.VariableItem.SequenceSettings;
                                        item.SequenceSettings.SaveValue = counter.Value;
                                        if (counter.CanJudgeValue)
                                        {
                                            int judgeIndex = 0;
                                            foreach (JudgeValue jv in item.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues)
                                            {
                                                try
                                                {
                                                    jv.SaveValue = counter.JudgeValueItems[judgeIndex].Value;
                                                    judgeIndex++;
                                                }
                                                catch (Exception) { }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        #endregion

                        // Set before validation and the dialog, and set the same way again in
                        // ShowPrintSort's finally. The driver is enabled for every device type
                        // except one.
                        Manager.Printer.EnablePrinterDriver = oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;

                        //プリンタのカラーを搭載しているかどうか
                        if (Manager.App.IsAvailableColorPrinter == false && oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                        {
                            if (m_bPreview == true)
                                this.ShowError(m_sSortName, "Err10000001");
                            else
                                ShowError(m_sSortName, "Err02000001");
                            eResult = EnumResult.Error;
                            break;
                        }

                        //プレビュー実行
                        if (m_bPreview)
                        {
                            // プレビューの場合は確認画面無しで値を取得する。
                            bIsPrintDialogIni = false;

                            // Preview takes each value from the per-user settings whenever they
                            // were loaded, otherwise from the layout. It does not check
                            // bIsSaveCounterItemsOnUsers as the dialog branch does.
                            sPrinterName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.DefaultPrinter : oLayoutFile.DefaultPrinter;
                            sCloudPrinterName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterName : oLayoutFile.CloudPrinterName;
                            sCloudPrinterDeviceName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterDeviceName : oLayoutFile.CloudPrinterDeviceName;
                            nCloudPrinterDeviceID = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterDeviceID : oLayoutFile.CloudPrinterDeviceID;
                            ePrintDestination =  oLayoutMLFileSettings != null ? oLayoutMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
                            sCloudPrinterGroupID = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterGroupID : oLayoutFile.CloudPrinterGroupID;
                            sCloudPrinterGroupName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterGroupName : oLayoutFile.CloudPrinterGroupName;
                            bIsOutputFile = false;
                            sOutputFilePath = string.Empty;
                            eShowPrintSortResult = EnumShowPrintSortResult.OK;
                        }
                        //ローカルプリンタを引数から指定している場合の出力
                        else if (!string.IsNullOrEmpty(m_sPrinterName))
                        {
                            // A printer argument outranks every source except preview. It forces a
                            // local destination and skips the dialog unless validation below
                            // fails.
                            bIsPrintDialogIni = false;
                            sPrinterName = m_sPrinterName;
                            sCloudPrinterName = string.Empty;
                            sCloudPrinterDeviceName = string.Empty;
                            nCloudPrinterDeviceID = -1;
                            ePrintDestination = EnumPrintDestination.LocalPrinter;
                            sCloudPrinterGroupID = string.Empty;
                            sCloudPrinterGroupName = string.Empty;
                            bIsOutputFile = false;
                            sOutputFilePath = string.Empty;
                            eShowPrintSortResult = EnumShowPrintSortResult.OK;
                        }
                        //レイアウトごとの出力先が指定されている場合の出力
                        else if ((m_oDestination != null && m_oDestination.Count > 0) ||
                            (m_oCloudPrintDestination != null && m_oCloudPrintDestination.Count > 0))
                        {
                            // This branch applies when either per-layout map has any entry. A
                            // layout in the local map prints locally. A layout only in the cloud
                            // map prints to cloud. A layout in neither falls back to its stored
                            // local printer, device ID and destination type, but not its cloud
                            // name.
                            bIsPrintDialogIni = m_bIsCloudPrintShowDialog;

                            sPrinterName = string.Empty;
                            sCloudPrinterName = string.Empty;
                            sCloudPrinterDeviceName = string.Empty;
                            nCloudPrinterDeviceID = -1;
                            ePrintDestination = EnumPrintDestination.LocalPrinter;
                            sCloudPrinterGroupID = string.Empty;
                            sCloudPrinterGroupName = string.Empty;

                            if (m_oDestination != null && m_oDestination.ContainsKey(m_sLayoutPath))
                            {
                                // ローカル出力
                                sPrinterName = m_oDestination[m_sLayoutPath];
                                ePrintDestination = EnumPrintDestination.LocalPrinter;
                            }
                            else if (m_oCloudPrintDestination != null && m_oCloudPrintDestination.ContainsKey(m_sLayoutPath))
                            {
                                // クラウド出力
                                if (!string.IsNullOrEmpty(m_oCloudPrintDestination[m_sLayoutPath].AccountName))
                                {
                                    sCloudPrinterName = m_oCloudPrintDestination[m_sLayoutPath].AccountName;
                                    //グループ分けあり
                                    if (!string.IsNullOrEmpty(sCloudPrinterName) && sCloudPrinterName.StartsWith("/"))
                                    {
                                        // Splits a grouped account name. Example:
                                        // "/GroupA/Sub/Printer1" (20 chars) splits into "",
                                        // "GroupA", "Sub", "Printer1", so the name is "Printer1".
                                        // Substring(0, 20 - 8 - 1) gives "/GroupA/Sub", and
                                        // removing the leading slash gives group "GroupA/Sub".
                                        // "/Printer1" yields an empty group. A name without a
                                        // leading slash is used whole with no group.
                                        string checkName = sCloudPrinterName;
                                        string[] splitNames = sCloudPrinterName.Split('/');
                                        sCloudPrinterName = splitNames[splitNames.Length - 1];
                                        sCloudPrinterGroupName = checkName.Substring(0, checkName.Length - sCloudPrinterName.Length - 1);
                                        sCloudPrinterGroupName = !string.IsNullOrEmpty(sCloudPrinterGroupName) && sCloudPrinterGroupName.Length > 0 ? sCloudPrinterGroupName.Remove(0, 1) : sCloudPrinterGroupName;
                                        sCloudPrinterGroupID = string.Empty;
                                    }
                                }
                                else
                                {
                                    // 名前が指定されていなければIDを使う
                                    nCloudPrinterDeviceID = m_oCloudPrintDestination[m_sLayoutPath].DeviceId;
                                }

                                // bHasCloudPrintDestination later stops auto-print from
                                // overwriting the layout's stored cloud printer with the validated
                                // one.
                                ePrintDestination = EnumPrintDestination.CloudPrinter;
                                bHasCloudPrintDestination = true;
                            }
                            else
                            {
                                // 指定が無いレイアウトはレイアウトの設定を使う
                                sPrinterName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.DefaultPrinter : oLayoutFile.DefaultPrinter;
                                nCloudPrinterDeviceID = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.CloudPrinterDeviceID : oLayoutFile.CloudPrinterDeviceID;
                                ePrintDestination = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
                            }

                            bIsOutputFile = false;
                            sOutputFilePath = string.Empty;
                            eShowPrintSortResult = EnumShowPrintSortResult.OK;
                            // No destination means an empty local name, an empty cloud name and
                            // device ID -1. The flag goes to ShowPrintSort, which then shows no
                            // trial-licence warning.
                            bNotSetPrintDestination = string.IsNullOrEmpty(sPrinterName) && string.IsNullOrEmpty(sCloudPrinterName) && nCloudPrinterDeviceID == -1;
                        }
                        // クラウド出力設定が指定されている場合の出力
                        else if (!string.IsNullOrEmpty(m_sCloudPrinterName) || m_nCloudPrinterDeviceID != -1)
                        {
                            // Cloud values come from the constructor arguments, while the local
                            // printer name still comes from the layout's stored settings.
                            bIsPrintDialogIni = m_bIsCloudPrintShowDialog;

                            sPrinterName = oLayoutMLFileSettings != null ? oLayoutMLFileSettings.DefaultPrinter : oLayoutFile.DefaultPrinter;
                            sCloudPrinterName = m_sCloudPrinterName;
                            sCloudPrinterDeviceName = m_sCloudPrinterDeviceName;
                            nCloudPrinterDeviceID = m_nCloudPrinterDeviceID;
                            ePrintDestination = m_ePrintDestination;
                            sCloudPrinterGroupID = m_sCloudGroupID;
                            sCloudPrinterGroupName = m_sCloudPrinterGroupName;
                            bIsOutputFile = false;
                            sOutputFilePath = string.Empty;
                            eShowPrintSortResult = EnumShowPrintSortResult.OK;
                        }
                        // 確認ダイアログを表示させる場合の出力
                        else
                        {
                            //印刷確認ダイアログを表示
                            bIsPrintDialogIni = m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog;

                            sPrinterName = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.DefaultPrinter
                                : oLayoutFile.DefaultPrinter;
                            sCloudPrinterName = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.CloudPrinterName
                                : oLayoutFile.CloudPrinterName;
                            sCloudPrinterDeviceName = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.CloudPrinterDeviceName
                                : oLayoutFile.CloudPrinterDeviceName;
                            nCloudPrinterDeviceID = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.CloudPrinterDeviceID
                                : oLayoutFile.CloudPrinterDeviceID;
                            // Auto-print with layout destinations turned off takes the type from
                            // the arguments. Otherwise the type comes from per-user settings when
                            // they apply, else from the layout.
                            ePrintDestination = m_bIsAutoPrint && !m_bIsUseLayoutPrintDestination //クラウド自動印刷でレイアウトの出力先自動入力がOFFの時
                                ? m_ePrintDestination
                                : oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers ? oLayoutMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
                            sCloudPrinterGroupID = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.CloudPrinterGroupID
                                : oLayoutFile.CloudPrinterGroupID;
                            sCloudPrinterGroupName = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers
                                ? oLayoutMLFileSettings.CloudPrinterGroupName
                                : oLayoutFile.CloudPrinterGroupName;
                            bIsOutputFile = false;
                            sOutputFilePath = string.Empty;
                            eShowPrintSortResult = EnumShowPrintSortResult.OK;

                            bNotSetPrintDestination = string.IsNullOrEmpty(sPrinterName) && string.IsNullOrEmpty(sCloudPrinterName) && nCloudPrinterDeviceID == -1;
                        }

                        // Each validation runs through the application dispatcher with Invoke,
                        // which waits until it finishes, so the captured locals are set before
                        // they are read below.
                        bool bIsValidPriter = false;
                        var validPrinterName = string.Empty;
                        var validPrinterDeviceName = string.Empty;
                        var validPrinterGroupName = string.Empty;
                        int validDeviceId = -1;
                        var validPrinterGroupId = string.Empty;
                        // Local validation is used whenever cloud printing is unavailable, even if
                        // the resolved destination says cloud.
                        if (Manager.App.IsAvailableCloudPrinter == false || ePrintDestination != EnumPrintDestination.CloudPrinter )
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                bIsValidPriter = Manager.Print.IsValidPrinter(sPrinterName, oLayoutFile.DesignSettings.DeviceType);
                            }));
                        }
                        else if (!m_bIsAutoPrint)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                bIsValidPriter = Manager.Print.IsValidCloudPrinter(sCloudPrinterName, oLayoutFile.DesignSettings.DeviceType, nCloudPrinterDeviceID, false);
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // The auto-print check also returns a printer it considers usable.
                                // Those outputs are used only by the overwrite step further down.
                                bIsValidPriter = Manager.Print.IsValidCloudPrinterForAutoPrint(
                                    sCloudPrinterName, sCloudPrinterGroupName, oLayoutFile.DesignSettings.DeviceType,
                                    nCloudPrinterDeviceID, m_bIsCloudPrintReload, out validPrinterName, out validPrinterDeviceName, out validDeviceId, out validPrinterGroupName, out validPrinterGroupId);
                            }));
                        }
                        #region 認証

                        bool bAuthError = false;
                        bool bAuthTrial = false;
                        // プレビューの場合は ShowPrintDialog() が呼ばれないので強制的に印刷する。
                        if (m_bPreview)
                        {
                            bIsPrintDialogIni = false;

                            // Preview never opens the dialog, so the licence check happens here
                            // instead.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ShowAuthenticateErrorMessage(ePrintDestination, out bAuthError, out bAuthTrial);
                            }
                            ));
                        }
                        else if (bIsPrintDialogIni == true ||            //印刷ダイアログを表示させる
                            bIsValidPriter == false)             //出力先がない（プリンタ未設定のとき）
                        {
                            // A destination that fails validation forces the dialog so the user
                            // can choose one, even when no dialog was asked for.
                            bIsPrintDialogIni = true;
                        }
                        else
                        {
                            // Auto-print using layout destinations without a dialog checks the
                            // licence here. A trial edition printing to cloud ends the run with an
                            // error. A trial edition printing locally with an expired local
                            // licence switches to trial mode, which stops after the first printed
                            // block.
                            if (m_bIsAutoPrint == true && bIsPrintDialogIni == false && m_bIsUseLayoutPrintDestination == true )
                            {
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    ShowAuthenticateErrorMessage(ePrintDestination, out bAuthError, out bAuthTrial);
                                }));

                                if (bAuthError == true)
                                {
                                    eResult = EnumResult.Error;
                                    break;
                                }
                                else if (bAuthTrial == true)
                                {
                                    m_bIsTrial = true;
                                }
                            }
                        }

                        #endregion

                        //プリントチケット
                        if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && bIsValidPriter)
                        {
                            // A color layout with a valid printer takes the print ticket stored on
                            // the sort file's layout entry and applies it to the layout's driver
                            // settings before printing. ShowPrintSort stores a ticket there, so
                            // later blocks of the same layout reuse it.
                            LayoutInfo oLayoutInfo = m_oSortFile.SortSettings.LayoutInfos.FirstOrDefault(_o => File.Library.EqualsFilePath(_o.FullPath, m_sLayoutPath));
                            if (oLayoutInfo != null && oLayoutInfo.PrintTicket != null)
                            {
                                PrinterSettings oPrinterSettings = Manager.Printer.ConvertPrintTicketToPrinterSettigns(sPrinterName, oLayoutInfo.PrintTicket);
                                oLayoutFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings, Manager.Printer.GetDriverName(oPrinterSettings.PrinterName), true);
                                oLayoutFile.DesignSettings.OutputPrintTicket = oLayoutInfo.PrintTicket;
                            }
                            // A stored value of zero or less keeps the layout's own
                            // LayoutOriginalDpm.
                            if (oLayoutInfo != null && oLayoutInfo.LayoutOriginalDpm > 0) {
                                oLayoutFile.DesignSettings.LayoutOriginalDpm = oLayoutInfo.LayoutOriginalDpm;
                            }
                        }

                        // 自動印刷の場合に無効なプリンタ設定の場合実効プリンタを返すようにする

                        if (m_bIsAutoPrint == true &&
                            oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter &&
                            ePrintDestination == EnumPrintDestination.CloudPrinter
                        &&
                    bIsPrintDialogIni == true &&
                    !bHasCloudPrintDestination
                            )
                        {
                             
                                // Applies to auto-print to cloud on the driverless device type,
                                // with the dialog about to open and no per-layout cloud entry. The
                                // validated printer then replaces the stored cloud printer. An
                                // empty group filter becomes "(ALL_Groups)", and in both cases the
                                // filter is read from the layout.
                                if (bIsSaveCounterItemsOnUsers)
                                {
                                    oLayoutMLFileSettings.CloudPrinterName = validPrinterName;
                                    oLayoutMLFileSettings.CloudPrinterDeviceName = validPrinterDeviceName;
                                    oLayoutMLFileSettings.CloudPrinterDeviceID = validDeviceId;
                                    oLayoutMLFileSettings.CloudPrinterGroupID = validPrinterGroupId;
                                    oLayoutMLFileSettings.CloudPrinterGroupName = validPrinterGroupName;
                                    oLayoutMLFileSettings.CloudPrinterGroupFilter = string.IsNullOrEmpty(oLayoutFile.CloudPrinterGroupFilter) ? "(ALL_Groups)" : oLayoutFile.CloudPrinterGroupFilter;
                                }
                                else
                                {
                                    oLayoutFile.CloudPrinterName = validPrinterName;
                                    oLayoutFile.CloudPrinterDeviceName = validPrinterDeviceName;
                                    oLayoutFile.CloudPrinterDeviceID = validDeviceId;
                                    oLayoutFile.CloudPrinterGroupID = validPrinterGroupId;
                                    oLayoutFile.CloudPrinterGroupName = validPrinterGroupName;
                                    oLayoutFile.CloudPrinterGroupFilter = string.IsNullOrEmpty(oLayoutFile.CloudPrinterGroupFilter) ? "(ALL_Groups)" : oLayoutFile.CloudPrinterGroupFilter;
                                }
                        }
                        //印刷ダイアログ表示
                        if ( bIsPrintDialogIni)
                        {
                            // The resolved type is stored on the layout object before the dialog
                            // opens. For layouts without per-user settings, the change test below
                            // therefore compares the user's choice with this pre-dialog value, not
                            // with the value loaded from file.
                            oLayoutFile.PrintDestination = ePrintDestination;

                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // The dialog is a WPF window, so it runs through the dispatcher.
                                // Skipping is always allowed here, and the choices come back
                                // through the out and ref arguments.
                                eShowPrintSortResult = ShowPrintSort(m_sLayoutPath, oLayoutFile, true, m_bIsAutoPrint, bNotSetPrintDestination, out sPrinterName, out bIsOutputFile, out sOutputFilePath, out sCloudPrinterName,
                                    out sCloudPrinterDeviceName, out nCloudPrinterDeviceID, out sCloudPrinterGroupName, out sCloudPrinterGroupFilter, out sCloudPrinterGroupID, ref ePrintDestination);
                            }));
                        }

                        // Only OK prints. Skip adds a null history handler so handler positions
                        // still match block positions. Any other result cancels the run.
                        if (eShowPrintSortResult == EnumShowPrintSortResult.OK)
                        {
                            if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                            {
                                // A color layout needs an enabled driver for the chosen local
                                // printer. Without one the run stops with an error before any data
                                // is copied.
                                if (!Manager.Printer.HasEnablePrinterDriver(Manager.Printer.GetDriverName(sPrinterName)))
                                {
                                    ShowError( m_sSortName , "Err02000201");
                                    eResult = EnumResult.Error;
                                    break;
                                }
                            }
                            // The stored type is read from the same place the write below updates:
                            // per-user settings when they apply, else the layout.
                            EnumPrintDestination oPrintDestination = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers ? oLayoutMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
                            // 印刷出力先
                            if (!bIsOutputFile)
                            {
                                // A type change is recorded once per layout and only for printer
                                // output; choosing file output leaves stored settings untouched.
                                if (oPrintDestination != ePrintDestination && !listDefaultPrinterModify.Contains(m_sLayoutPath.ToLower()))
                                {
                                    listDefaultPrinterModify.Add(m_sLayoutPath.ToLower());
                                    if (oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers)
                                    {
                                        oLayoutMLFileSettings.PrintDestination = ePrintDestination;
                                    }
                                    else
                                    {
                                        oLayoutFile.PrintDestination = ePrintDestination;
                                    }
                                }
                            }

                            // デフォルトプリンタ
                            if (ePrintDestination != EnumPrintDestination.CloudPrinter)
                            {
                                    // A non-empty local printer that differs from the stored one
                                    // is written into the in-memory settings, once per layout.
                                    // Nothing reaches disk until the save loop after printing.
                                    if (!bIsOutputFile)
                                    {
                                        var currentDefaultPrinter = oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers ? oLayoutMLFileSettings.DefaultPrinter : oLayoutFile.DefaultPrinter;
                                        if (!string.IsNullOrEmpty(sPrinterName) && currentDefaultPrinter != sPrinterName)
                                        {
                                            if (!printListModify.Contains(m_sLayoutPath.ToLower()))
                                            {
                                                printListModify.Add(m_sLayoutPath.ToLower());
                                                if (oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers)
                                                {
                                                    oLayoutMLFileSettings.DefaultPrinter = sPrinterName;
                                                }
                                                else
                                                {
                                                    oLayoutFile.DefaultPrinter = sPrinterName;
                                                }
                                            }
                                        }
                                    }
                            }
                            else
                            {
                                //クラウドの出力先
                                string llSrc, llGpName, llGroupID, llGroupName, llGroupFilter;
                                // The stored cloud values are read from per-user settings or the
                                // layout so they can be compared field by field.
                                int llDst;
                                if (oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers)
                                {
                                    llSrc = oLayoutMLFileSettings.CloudPrinterName;
                                    llGpName = oLayoutMLFileSettings.CloudPrinterDeviceName;
                                    llDst = oLayoutMLFileSettings.CloudPrinterDeviceID;
                                    llGroupID = oLayoutMLFileSettings.CloudPrinterGroupID;
                                    llGroupName = oLayoutMLFileSettings.CloudPrinterGroupName;
                                    llGroupFilter = oLayoutMLFileSettings.CloudPrinterGroupFilter;
                                }
                                else
                                {
                                    llSrc = oLayoutFile.CloudPrinterName;
                                    llGpName = oLayoutFile.CloudPrinterDeviceName;
                                    llDst = oLayoutFile.CloudPrinterDeviceID;
                                    llGroupID = oLayoutFile.CloudPrinterGroupID;
                                    llGroupName = oLayoutFile.CloudPrinterGroupName;
                                    llGroupFilter = oLayoutFile.CloudPrinterGroupFilter;
                                }
                                // Any non-empty chosen value (a positive number for the ID) that
                                // differs from the stored one marks the layout. Then all six
                                // stored fields are overwritten, empty ones included.
                                if (!bIsOutputFile && ((!string.IsNullOrEmpty(sCloudPrinterName) && llSrc !=sCloudPrinterName) ||
                                 (nCloudPrinterDeviceID > 0 && llDst != nCloudPrinterDeviceID) ||
                                 (!string.IsNullOrEmpty(sCloudPrinterGroupName) && llGroupName != sCloudPrinterGroupName) ||
                                 (!string.IsNullOrEmpty(sCloudPrinterGroupFilter) && llGroupFilter != sCloudPrinterGroupFilter) ||
                                 (!string.IsNullOrEmpty(sCloudPrinterGroupID) && llGroupID != sCloudPrinterGroupID) ||
                                 (!string.IsNullOrEmpty(sCloudPrinterDeviceName) && llGpName != sCloudPrinterDeviceName)))
                                { 
                                    if (!listCloudPrinterModify.Contains(m_sLayoutPath.ToLower()))
                                    {
                                        listCloudPrinterModify.Add(m_sLayoutPath.ToLower());
                                        if (oLayoutMLFileSettings != null && bIsSaveCounterItemsOnUsers)
                                        {
                                            oLayoutMLFileSettings.CloudPrinterName = sCloudPrinterName;
                                            oLayoutMLFileSettings.CloudPrinterDeviceName = sCloudPrinterDeviceName;
                                            oLayoutMLFileSettings.CloudPrinterDeviceID = nCloudPrinterDeviceID;
                                            oLayoutMLFileSettings.CloudPrinterGroupID = sCloudPrinterGroupID;
                                            oLayoutMLFileSettings.CloudPrinterGroupName = sCloudPrinterGroupName;
                                            oLayoutMLFileSettings.CloudPrinterGroupFilter = sCloudPrinterGroupFilter;
                                        }
                                        else
                                        {
                                            oLayoutFile.CloudPrinterName = sCloudPrinterName;
                                            oLayoutFile.CloudPrinterDeviceName = sCloudPrinterDeviceName;
                                            oLayoutFile.CloudPrinterDeviceID = nCloudPrinterDeviceID;
                                            oLayoutFile.CloudPrinterGroupID = sCloudPrinterGroupID;
                                            oLayoutFile.CloudPrinterGroupName = sCloudPrinterGroupName;
                                            oLayoutFile.CloudPrinterGroupFilter = sCloudPrinterGroupFilter;
                                        }
                                    }
                                }
                            }

                            // Per-block start entry; false selects the layout form of the log
                            // event text.
                            ShowLog(false, EnumLogType.Start);

                            MemoryMappedFile oMemoryMappedFile = null;
                            MemoryMappedViewStream oMemoryMappedViewStream = null;

                            //oMemoryMappedFileが確実にリリースされるようにFinallyエリアでコードを記載
                            try
                            {
                                try
                                {
                                    // The block's CSV is parsed again and each row rejoined with
                                    // comma and quote before being written line by line into a new
                                    // memory-mapped file with a random name and a 1024000-byte
                                    // starting capacity. WriteLine takes both handles by ref and
                                    // can replace them, so the finally disposes whatever they
                                    // point to at the end.
                                    oMemoryMappedFile = MemoryMappedFile.CreateNew(System.IO.Path.GetRandomFileName(), 1024000);
                                    oMemoryMappedViewStream = oMemoryMappedFile.CreateViewStream();

                                    using (CustomStreamReader oStreamReader = new CustomStreamReader(oPrintMultiLayoutDataInfo.PrintDataPath, Encoding.UTF8))
                                    {
                                        while (!oStreamReader.EndOfData)
                                        {
                                            string[] sFields = oStreamReader.ReadFields();
                                            if (sFields != null)
                                            {
                                                string sData = LibString.MakeSeparatorText(sFields, ',', '"', true, true);
                                                MemoryMappedStreamController.WriteLine(ref oMemoryMappedFile, ref oMemoryMappedViewStream, sData);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any failure while creating, reading or copying ends the run
                                    // with an error; the outer finally still releases the mapping.
                                    this.ShowError(m_sSortName, "Err02000001");
                                    eResult = EnumResult.Error;
                                    break;
                                }

                                // 次のレイアウトと連続した編集用連番を使うかどうかのフラグ
                                bool bIsNextLayoutLinkCounter = true;
                                if (i + 1 < m_oPrintMultiLayoutDataInfos.Count)
                                {
                                    // Example: this block ends on page 3. If the next starts on
                                    // page 4 the flag is true; if it also starts on page 3,
                                    // because a page was split between layouts, it is false. The
                                    // last block always keeps true.
                                    bIsNextLayoutLinkCounter = (oPrintMultiLayoutDataInfo.EndPageNumber != m_oPrintMultiLayoutDataInfos[i + 1].StartPageNumber); // 印刷用データが連続しない場合は連続印刷用連番機能は動かさないように修正
                                }

                                //次のレイアウト印刷データが紙間切れ
                                bool bIsNextLayoutIsSortCut = false;
                                if (i + 1 < m_oPrintMultiLayoutDataInfos.Count)
                                {
                                    // True when the next block's first record was flagged as a
                                    // break in WritePrintFile.
                                    bIsNextLayoutIsSortCut = m_oPrintMultiLayoutDataInfos[i + 1].IsSortCutOnFirstRecord;
                                }

                                //モデル名を取得
                                string sPrinterModelTemp;
                                // The key into Manager.Printer.Printers is the layout's
                                // PrinterModel for the driverless device type, and the chosen
                                // local printer name otherwise.
                                if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                                {
                                    sPrinterModelTemp = oLayoutFile.DesignSettings.PrinterModel;
                                }
                                else
                                {
                                    sPrinterModelTemp = sPrinterName;
                                }

                                // The first and last flags compare this block with the two ends of
                                // the list using Equals. The global file infos, record lists and
                                // end counters are what carry state from one block to the next.
                                CreatePrinterCommandProc oCreatePrinterCommandProc = new CreatePrinterCommandProc(m_oCancelToken, oPrintMultiLayoutDataInfo.LayoutPath, oLayoutFile, m_sSortPath, m_oSortFile, oMemoryMappedFile, m_dtBaseTime, m_dtSystemTime, sPrinterName, Manager.Printer, Manager.Printer.Printers[sPrinterModelTemp],
                                    bIsOutputFile, sOutputFilePath, m_bPreview, m_oPreviewDataFileInfo, oPrintMultiLayoutDataInfo.Equals(m_oPrintMultiLayoutDataInfos[0]), oPrintMultiLayoutDataInfo.Equals(m_oPrintMultiLayoutDataInfos[m_oPrintMultiLayoutDataInfos.Count - 1]),
                                    m_oGlobalFileInfos, m_bIsTrial, false, bIsNextLayoutLinkCounter, bIsNextLayoutIsSortCut, m_nEndPageNumer, m_nEndRecordNumber, m_oArrayNewPageRecord, m_oArraySortCutRecord,
                                    sCloudPrinterName, sCloudPrinterDeviceName, nCloudPrinterDeviceID, ePrintDestination, sCloudPrinterGroupName, m_sCloudGroupID, m_sCloudPrinterThreadID, m_bIsAutoPrint, false, 
                                    m_bIsPrintReadOnlyAccess);
                                // Created before printing starts, so the handler list gains this
                                // block's entry even if the print fails.
                                oCreatePrinterCommandProc.PrintHistoryHandler = CreatePrintHistoryHandler();

                                try
                                {
                                    eResult = oCreatePrinterCommandProc.Run();
                                }
                                finally
                                {
                                    // The counters are read back in finally, so the next block's
                                    // starting state is updated even when Run throws and the
                                    // exception propagates.
                                    m_nEndPageNumer = oCreatePrinterCommandProc.EndPageNumer;
                                    m_nEndRecordNumber = oCreatePrinterCommandProc.EndRecordNumber;
                                }
                            }
                            finally
                            {
                                if (oMemoryMappedViewStream != null)
                                {
                                    oMemoryMappedViewStream.Dispose();
                                }
                                if (oMemoryMappedFile != null)
                                {
                                    oMemoryMappedFile.Dispose();
                                }
                            }

                            if (eResult == EnumResult.OK)
                            {
                                ShowLog(false, EnumLogType.NoramlEnd);

                                // IsPrinted decides which records SetPrintFlag marks and writes to
                                // the print history.
                                oPrintMultiLayoutDataInfo.IsPrinted = true;
                                oPrintLayout.Add(oPrintMultiLayoutDataInfo.LayoutPath);

                                // トライアル
                                if (m_bIsTrial)
                                {
                                    // Trial mode prints one block only, so only that layout is
                                    // written back and only its records are flagged.
                                    break;
                                }
                            }
                            else if (eResult == EnumResult.Error)
                            {
                                ShowLog(false, EnumLogType.AbnormalEnd);

                                break;
                            }
                            else if (eResult == EnumResult.Cancel)
                            {
                                ShowLog(false, EnumLogType.PrintCancel);

                                break;
                            }
                        }
                        else if (eShowPrintSortResult != EnumShowPrintSortResult.Skip)
                        {
                            //印刷ダイアログでESCされた場合
                            eResult = EnumResult.Cancel;
                            break;
                        }
                        else
                        {
                            // Null placeholder keeps the handler list aligned with block positions
                            // for a skipped layout.
                            m_oPrintHistoryHandlers.Add(null);
                        }
                    }
                }

                // ファイルストリームを閉じる前に書き込みます
                if (!m_bPreview && !m_bIsPrintReadOnlyAccess)
                {
                    // 引用ファイルを保存する
                    foreach (MLFileInfo oMLFileInfo in m_oLayoutFileInfos)
                    {
                        // Only layouts that printed at least once are written. Each layout is
                        // visited once because CreatePrintFile adds each path only once.
                        if (oPrintLayout.Contains(oMLFileInfo.FilePath))
                        {
                            // Reports whether this layout keeps its settings in the per-user
                            // folder. That decides between writing through the layout's open
                            // stream and copying values into settings that are saved once at the
                            // end.
                            MLFileSettings settings = Manager.File.GetMLFileSettings(oMLFileInfo.MLFile, oMLFileInfo.FilePath, out bool bIsSaveOnUsersFolder);
                            if (oMLFileInfo.MLFile.Variables.HasSaveSequenceItem() || oMLFileInfo.MLFile.HasGlobalObject())
                            {
                                // Sequences are written through the layout stream when the layout
                                // has saved sequences or global objects. For per-user layouts the
                                // counter items are also rebuilt from the layout's current
                                // variables.
                                if (!File.Library.SaveSequence(oMLFileInfo.FileStream, oMLFileInfo.MLFile, "Err12010002", out string sErrorCode))
                                {
                                    this.ShowError(m_sSortName, "Err12010002", new object[] { oMLFileInfo.FilePath });
                                }
                                if (bIsSaveOnUsersFolder == true)
                                {
                                    settings.CounterItems = ArrayOfCounterItem.Create(Path.GetDirectoryName(oMLFileInfo.FilePath), oMLFileInfo.MLFile);
                                }
                            }

                            // Destination type is written only when a block changed it during this
                            // run.
                            if (listDefaultPrinterModify.Contains(oMLFileInfo.FilePath.ToLower()))
                            {
                                if (bIsSaveOnUsersFolder == false)
                                {
                                    if (!File.Library.SavePrintDestination(oMLFileInfo.FileStream, oMLFileInfo.MLFile, out string sErrorCode))
                                    {
                                        this.ShowError(m_sSortName, "Wrn12010001", new object[] { oMLFileInfo.FilePath });
                                    }
                                }
                                else if (oMLFileInfo.MLFileSettings != null)
                                {
                                    settings.PrintDestination = oMLFileInfo.MLFileSettings.PrintDestination;
                                }
                            }
                            // The type chosen here decides whether the local printer or the cloud
                            // printer fields are written back.
                            EnumPrintDestination oPrintDestination = bIsSaveOnUsersFolder == false ? oMLFileInfo.MLFile.PrintDestination : oMLFileInfo.MLFileSettings.PrintDestination;
                            // デフォルトプリンタ
                            if (oPrintDestination != EnumPrintDestination.CloudPrinter)
                            {
                                if (printListModify.Contains(oMLFileInfo.FilePath.ToLower()))
                                {
                                    if (bIsSaveOnUsersFolder == false)
                                    {
                                        if (!File.Library.SaveDefaultPrinter(oMLFileInfo.FileStream, oMLFileInfo.MLFile, out string sErrorCode))
                                        {
                                            this.ShowError(m_sSortName, "Wrn12010001", new object[] { oMLFileInfo.FilePath });
                                        }
                                    }
                                    else if (oMLFileInfo.MLFileSettings != null)
                                    {
                                        settings.DefaultPrinter = oMLFileInfo.MLFileSettings.DefaultPrinter;
                                    }
                                }
                            }
                            else
                            {
                                //クラウドの出力先
                                if (listCloudPrinterModify.Contains(oMLFileInfo.FilePath.ToLower()))
                                {
                                    if (bIsSaveOnUsersFolder == false)
                                    {
                                        if (!File.Library.SaveCloudPrinterSetting(oMLFileInfo.FileStream, oMLFileInfo.MLFile, true, true, true, true, true, true, out string sErrorCode))
                                        {
                                            this.ShowError(m_sSortName, "Wrn12010001", new object[] { oMLFileInfo.FilePath });
                                        }
                                    }
                                    else if (oMLFileInfo.MLFileSettings != null)
                                    {
                                        settings.CloudPrinterName = oMLFileInfo.MLFileSettings.CloudPrinterName;
                                        settings.CloudPrinterDeviceID = oMLFileInfo.MLFileSettings.CloudPrinterDeviceID;
                                        settings.CloudPrinterDeviceName = oMLFileInfo.MLFileSettings.CloudPrinterDeviceName;
                                        settings.CloudPrinterGroupID = oMLFileInfo.MLFileSettings.CloudPrinterGroupID;
                                        settings.CloudPrinterGroupName = oMLFileInfo.MLFileSettings.CloudPrinterGroupName;
                                        settings.CloudPrinterGroupFilter = oMLFileInfo.MLFileSettings.CloudPrinterGroupFilter;
                                    }
                                }
                            }
                            // Per-user settings are saved once per layout after every change has
                            // been copied in.
                            if (bIsSaveOnUsersFolder == true)
                            {
                                settings.Save(out string sErrorCode);
                            }
                        }
                    }
                }

                // 連番設定の保存
                if (!m_bPreview)
                {
                    // Global sequence files are written only when global sequence sharing is off
                    // and access is not read-only.
                    if (!m_bIsPrintReadOnlyAccess && (m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsGlobalSequenceShare == false))   
                    {
                        // 個別ファイルではグローバル連番は含まれないので個別ファイルの保存とは別に保存する
                        foreach (MLFileInfo oMLFileInfo in m_oGlobalFileInfos)
                        {
                            if (oMLFileInfo.MLFile.Variables.HasSaveSequenceItem())
                            {
                                if (!File.Library.SaveSequence(oMLFileInfo.FileStream, oMLFileInfo.MLFile, "Err12020002", out string sErrorCode))
                                {
                                    this.ShowError(m_sSortName, "Err12020002", new object[] { oMLFileInfo.FilePath });
                                }
                            }
                        }
                    }

                    // SetPrintFlag runs only after a fully successful run. Its failure shows only
                    // as a warning and an empty NewDataFolder; eResult stays OK.
                    if (eResult == EnumResult.OK)
                    {
                        // 印刷済み入力データの編集および保存
                        string sRetNewDataFolder;
                        if (SetPrintFlag(out sRetNewDataFolder))
                        {
                            m_sNewDataFolder = sRetNewDataFolder;
                        }

                        // 保持期間を過ぎた印刷履歴を削除します。
                        DeleteExpiredPrintHistories();
                    }
                }

                // Run-level end entry; true selects the multi-layout form of the log event text.
                switch (eResult)
                {
                    case EnumResult.OK:
                        ShowLog(true, EnumLogType.NoramlEnd);
                        break;
                    case EnumResult.Error:
                        ShowLog(true, EnumLogType.AbnormalEnd);
                        break;
                    case EnumResult.Cancel:
                        ShowLog(true, EnumLogType.PrintCancel);
                        break;
                }
                return eResult;
            }
            finally
            {
                // Close failures are swallowed so every remaining layout and global stream still
                // gets closed.
                foreach (MLFileInfo oMLFileInfo in m_oLayoutFileInfos)
                {
                    try
                    {
                        oMLFileInfo.FileStream.Close();
                        oMLFileInfo.FileStream.Dispose();
                    }
                    catch { }
                }
                foreach (MLFileInfo oMLFileInfo in m_oGlobalFileInfos)
                {
                    try
                    {
                        oMLFileInfo.FileStream.Close();
                        oMLFileInfo.FileStream.Dispose();
                    }
                    catch { }
                }
                // The block CSV folder is removed whatever the result. The preview folder is kept
                // only after an OK preview, for the caller to read.
                if (!string.IsNullOrEmpty(m_sPrintDataFolder))
                {
                    File.Library.DeleteFolder(m_sPrintDataFolder);
                }

                // Clearing the preview folder on Error or Cancel means a failed preview leaves
                // nothing on disk.
                if (eResult != EnumResult.OK && m_oPreviewDataFileInfo != null && !string.IsNullOrEmpty(m_oPreviewDataFileInfo.PreviewDataFolder))
                {
                    File.Library.DeleteFolder(m_oPreviewDataFileInfo.PreviewDataFolder);
                }
            }
        }
        #endregion Run

        #region CreatePrintFile

        /// <summary>
        /// Turns the target pages into per-layout CSV blocks and returns true when every page was
        /// handled. Header-only input judges one layout per page; otherwise each target row is
        /// judged on its own, with its page's header values. A record whose layout cannot be
        /// judged, is not listed or has no file is reported as a warning and skipped. A layout file
        /// that exists but cannot be opened or loaded fails the whole build. Exceptions are logged
        /// and reported as an error.
        /// </summary>
        public bool CreatePrintFile()
        {
            try
            {
                // (入力項目で定義されている)見出し項目数、明細項目数
                int nHeaderFieldCount;
                int nRowlFieldCount;
                // The field counts choose the mode: header fields with no row fields make one
                // record per page.
                Input.Library.ParseFieldInfos(m_oFieldInfos, out nHeaderFieldCount, out nRowlFieldCount);

                // Reset so the first record of this build compares against an empty list.
                m_oBackSiwakeCutValues = new List<string>();
                // ページ毎に処理
                foreach (PrintTargetPageInfo oTargetPageInfo in m_oPrintTargetInfo.Pages)
                {
                    InputData.PageInfo oPageInfo;
                    // A page that cannot be loaded stops the build with an error.
                    try
                    {
                        Manager.Input.LoadPageInfoFile(m_oPrintTargetInfo.DataFolder, oTargetPageInfo.Page, m_oFieldInfos, out oPageInfo);
                    }
                    catch
                    {
                        ShowError(m_sSortName, "Err02000001");
                        return false;
                    }

                    if (nHeaderFieldCount > 0 && nRowlFieldCount == 0)
                    {
                        // 見出しのみの場合
                        SortedList<string, string> oJudgeValues;
                        // In header-only mode the judge values are built with row index 0.
                        Input.Library.CreateJudgeValues(m_oSortFile.SortSettings.LayoutJudgeInfo.JudgeItems, m_oFieldInfos, oPageInfo, 0, out oJudgeValues);

                        SortedList<string, int> oJudgeInputs = Input.Library.CreateJudgeInputInfos(m_oSortFile.InputSettings.InputObjects);

                        string sFileName;

                        //印刷データ中のイメージパスが判定レイアウトＩＤとなっているためレイアウト名に置換
                        if (!m_oSortFile.SortSettings.LayoutJudgeInfo.JudgeLayout(m_oMLEdit, oJudgeInputs, oJudgeValues, out sFileName))
                        {
                            // The warning names the page number, and the page produces no record.
                            string sPageLen = string.Format("{0}", oTargetPageInfo.Page);
                            ShowError(m_sSortName, "Wrn02000002", new object[] { sPageLen });
                        }
                        else
                        {
                            // Relative paths from the judge are resolved against the sort file's
                            // path, so the same layout always maps to one rooted path.
                            if (!Path.IsPathRooted(sFileName)) sFileName = LibString.GetRootedPathFromBasePath(m_sSortPath, sFileName);

                            // The sort file must list the layout. Its entry supplies the field
                            // assignments used by SendData.
                            LayoutInfo oSortLayoutInfo = m_oSortFile.SortSettings.LayoutInfos.GetLayoutInfo(m_sSortPath, sFileName);
                            if (oSortLayoutInfo == null)
                            {
                                string sPageLen = string.Format("{0}", oTargetPageInfo.Page);
                                ShowError(m_sSortName, "Wrn02000002", new object[] { sPageLen });
                            }
                            else
                            {
                                // Layouts are opened once and cached. Later records for the same
                                // path reuse the open stream and loaded file.
                                MLFileInfo oMLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(sFileName);
                                if (oMLFileInfo == null)
                                {
                                    // A missing layout file skips this page with a warning and
                                    // does not fail the build.
                                    if (!System.IO.File.Exists(sFileName))
                                    {
                                        ShowError(m_sSortName, "Wrn02000003", new object[] { sFileName });
                                        continue;
                                    }

                                    string sErrorCode;
                                    FileStream oFileStream;
                                    try
                                    {
                                        // Opens with the run's open mode. If access is denied the
                                        // open is retried in Refer mode; any other exception goes
                                        // to the outer catch and fails the build.
                                        oFileStream = File.Library.OpenMLFile(sFileName, this.ReferenceFileOpenMode, true, out sErrorCode);
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                        oFileStream = File.Library.OpenMLFile(sFileName, EnumOpenMode.Refer, out sErrorCode);
                                    }
                                    catch
                                    {
                                        throw;
                                    }

                                    // A null stream or a failed load leaves oMLFileInfo null,
                                    // which aborts the build below with an error naming the file.
                                    if (oFileStream != null)
                                    {
                                        MLFile oMLFile = File.Library.LoadMLFile(oFileStream, out sErrorCode);
                                        if (oMLFile != null)
                                        {
                                            oMLFileInfo = new MLFileInfo(sFileName, oMLFile, oFileStream);
                                            m_oLayoutFileInfos.Add(oMLFileInfo);
                                        }
                                    }
                                }

                                if (oMLFileInfo == null)
                                {
                                    ShowError(m_sSortName, "Err02000004", new object[] { sFileName });
                                    return false;
                                }

                                // Built from the layout's own input objects. Its field count fixes
                                // the record width, and each field's index fixes its column.
                                PrintFieldInfos oPrintFieldInfos = PrintFieldInfos.Create(oMLFileInfo.MLFile.InputSettings.InputObjects);

                                WritePrintFile(oTargetPageInfo.Page, 0, oTargetPageInfo.PrintNumber, oPageInfo.HeaderValues, null, oSortLayoutInfo.AssignmentItems, oPrintFieldInfos, oMLFileInfo.FilePath);
                            }
                        }
                    }
                    else
                    {
                        // RowInfos rows are 1-based and become 0-based indices into RowValues.
                        // Only target rows produce records.
                        foreach (PrintTargetRowInfo oTargetRowInfo in oTargetPageInfo.RowInfos)
                        {
                            SortedList<string, string> oJudgeValues;
                            // Judge values use the row's 0-based index, so each row can pick a
                            // different layout.
                            Input.Library.CreateJudgeValues(m_oSortFile.SortSettings.LayoutJudgeInfo.JudgeItems, m_oFieldInfos, oPageInfo, oTargetRowInfo.Row - 1, out oJudgeValues);

                            SortedList<string, int> oJudgeInputs = Input.Library.CreateJudgeInputInfos(m_oSortFile.InputSettings.InputObjects);

                            string sFileName;
                            //印刷データ中のイメージパスが判定レイアウトＩＤとなっているためレイアウト名に置換
                            if (!m_oSortFile.SortSettings.LayoutJudgeInfo.JudgeLayout(m_oMLEdit, oJudgeInputs, oJudgeValues, out sFileName))
                            {
                                // Row warnings label the record as page-row; for example row 5 of
                                // page 3 is "3-5".
                                string sLen = string.Format("{0}-{1}", oTargetPageInfo.Page, oTargetRowInfo.Row);
                                ShowError(m_sSortName, "Wrn02000002", new object[] { sLen });
                            }
                            else
                            {
                                if (!Path.IsPathRooted(sFileName)) sFileName = LibString.GetRootedPathFromBasePath(m_sSortPath, sFileName);

                                LayoutInfo oSortLayoutInfo = m_oSortFile.SortSettings.LayoutInfos.GetLayoutInfo(m_sSortPath, sFileName);
                                if (oSortLayoutInfo == null)
                                {
                                    string sLen = string.Format("{0}-{1}", oTargetPageInfo.Page, oTargetRowInfo.Row);
                                    ShowError(m_sSortName, "Wrn02000002", new object[] { sLen });
                                }
                                else
                                {
                                    MLFileInfo oMLFileInfo = m_oLayoutFileInfos.GetMLFileInfo(sFileName);
                                    if (oMLFileInfo == null)
                                    {
                                        if (!System.IO.File.Exists(sFileName))
                                        {
                                            ShowError(m_sSortName, "Wrn02000003", new object[] { sFileName });
                                            // A missing layout file skips only this row; the
                                            // page's other rows are still judged.
                                            continue;
                                        }

                                        string sErrorCode;
                                        FileStream oFileStream;

                                        try
                                        {
                                            oFileStream = File.Library.OpenMLFile(sFileName, this.ReferenceFileOpenMode, true, out sErrorCode);
                                        }
                                        catch (UnauthorizedAccessException)
                                        {
                                            oFileStream = File.Library.OpenMLFile(sFileName, EnumOpenMode.Refer, out sErrorCode);
                                        }
                                        catch
                                        {
                                            throw;
                                        }

                                        if (oFileStream != null)
                                        {
                                            MLFile oMLFile = File.Library.LoadMLFile(oFileStream, out sErrorCode);
                                            if (oMLFile != null)
                                            {
                                                oMLFileInfo = new MLFileInfo(sFileName, oMLFile, oFileStream);
                                                m_oLayoutFileInfos.Add(oMLFileInfo);
                                            }
                                        }
                                    }
                                    if (oMLFileInfo == null)
                                    {
                                        ShowError(m_sSortName, "Err02000004", new object[] { sFileName });
                                        return false;
                                    }

                                    PrintFieldInfos oPrintFieldInfos = PrintFieldInfos.Create(oMLFileInfo.MLFile.InputSettings.InputObjects);

                                    // Each row record carries its page's header values and its own
                                    // row values.
                                    WritePrintFile(oTargetPageInfo.Page, oTargetRowInfo.Row, oTargetRowInfo.PrintNumber, oPageInfo.HeaderValues, oPageInfo.RowValues[oTargetRowInfo.Row - 1], oSortLayoutInfo.AssignmentItems, oPrintFieldInfos, oMLFileInfo.FilePath);
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                PutExceptionLog(ex);
                ShowError(m_sSortName, "Err02000001");
            }

            return false;
        }

        /// <summary>
        /// Builds one CSV record. Column 0 is the page, 1 the line, 2 the print quantity, 3 the
        /// break flag as "True" or "False", then one column per layout field at 4 plus its index,
        /// left null when nothing is assigned. Example: a layout with 3 fields gives a 7-column
        /// record. The record joins the last block when that block is for the same layout,
        /// otherwise it starts a new block.
        /// </summary>
        private void WritePrintFile(int nPage, int nLine, int nPrintQty, InputData.HeaderValues oHeaderValues, InputData.RowValueItem oRowValueItem, ArrayOfAssignmentItem oAssignmentItems, PrintFieldInfos oPrintFieldInfos, string sLayoutPath)
        {
            List<string> sFieldData = new List<string>();
            sFieldData.AddRange(new string[4 + oPrintFieldInfos.Fields.Count]);

            sFieldData[0] = nPage.ToString();
            sFieldData[1] = nLine.ToString();
            sFieldData[2] = nPrintQty.ToString();

            //印刷データとして吐き出している紙間切れ情報の作成
            bool bIsSortCut = false;
            // The break test compares with the previous record written, whatever layout that
            // record went to, so a break can be flagged on the first record of a new block.
            List<string> businessComparisonValues = CreateSiwakeCutItems(oHeaderValues, oRowValueItem);
            if (!CompareSiwakeCutItems(businessComparisonValues, m_oBackSiwakeCutValues))
            {
                bIsSortCut = true;
            }
            // Stored even when unchanged, so the next record always compares against this one.
            m_oBackSiwakeCutValues = businessComparisonValues;

            sFieldData[3] = bIsSortCut.ToString();

            //印刷データをつくる際に入力画面の情報以外のもの
            SendData(oHeaderValues, oRowValueItem, oAssignmentItems, oPrintFieldInfos, sFieldData);

            //各ファイルの印刷データ(改行コード)
            string sData = LibString.MakeSeparatorText(sFieldData, ',', '"', true, true);

            // 過去のページ情報と同じ帳票の場合、印刷用データファイルに追記する
            if (m_oPrintMultiLayoutDataInfos.Count > 0 && File.Library.EqualsFilePath(m_oPrintMultiLayoutDataInfos[m_oPrintMultiLayoutDataInfos.Count - 1].LayoutPath, sLayoutPath))
            {
                // ファイル出力
                using (System.IO.StreamWriter oSw = new System.IO.StreamWriter(m_oPrintMultiLayoutDataInfos[m_oPrintMultiLayoutDataInfos.Count - 1].PrintDataPath, true,Encoding.UTF8))
                {
                    oSw.WriteLine(sData);
                }

                // Widening the block's page and line range lets GetPrintMultiLayoutDataInfo find
                // this record's block later.
                m_oPrintMultiLayoutDataInfos[m_oPrintMultiLayoutDataInfos.Count - 1].UpdatePageLineRange(nPage, nLine);
            }
            else
            {
                string sFile;
                do
                {
                    // Random names are drawn until one is unused, so a new block never overwrites
                    // an earlier block's file.
                    sFile = System.IO.Path.Combine(m_sPrintDataFolder, System.IO.Path.GetRandomFileName());
                }
                while (System.IO.File.Exists(sFile));

                using (System.IO.StreamWriter oSw = new System.IO.StreamWriter(sFile, false,Encoding.UTF8))
                {
                    oSw.WriteLine(sData);
                }

                // The block records its layout, file, starting page and line, and whether its
                // first record was a break.
                m_oPrintMultiLayoutDataInfos.Add(new PrintMultiLayoutDataInfo(sLayoutPath, sFile, nPage, nLine, bIsSortCut));
            }
        }

        /// <summary>
        /// 紙間切れの業務的判定値を作成する。
        /// 先にこの処理を行っているので紙間切れ優先となっている。
        /// 紙間切れキー（見出し/明細）が複数設定されている場合は配列を用いて判定する。
        /// </summary>
        /// <param name="oHeaderValues"></param>
        /// <param name="oRowValueItem"></param>
        /// <returns></returns>
        private List<string> CreateSiwakeCutItems(InputData.HeaderValues oHeaderValues, InputData.RowValueItem oRowValueItem)
        {
            // One entry per break-key input, in the sort file's input order. A key with no field
            // info, or whose header or row values are not supplied, adds an empty string, so the
            // list length depends only on the sort file. Example: key A in the header and key B in
            // a row, in header-only mode, gives [value of A, ""].
            List<string> businessComparisonValues = new List<string>();
            foreach (InputObject oInputObject in m_oSortFile.InputSettings.InputObjects)
            {
                if (oInputObject.InputObjectType == InputSetting.EnumInputObjectType.Input)
                {
                    Input.Data.Input oInput = oInputObject as Input.Data.Input;
                    if (oInput.IsSortingCutHeaderTailKey)
                    {
                        string sValue = string.Empty;
                        if (m_oFieldInfos.ContainsKey(oInput.ObjectID))
                        {
                            if (!m_oFieldInfos[oInput.ObjectID].IsRow)
                            {
                                if (oHeaderValues != null)
                                {
                                    sValue = oHeaderValues.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex];
                                }
                            }
                            else
                            {
                                if (oRowValueItem != null)
                                {
                                    sValue = oRowValueItem.Values[m_oFieldInfos[oInput.ObjectID].FieldIndex];
                                }
                            }
                        }
                        businessComparisonValues.Add(sValue);
                    }
                }
            }
            return businessComparisonValues;
        }

        /// <summary>
        /// 紙間切れの配列を比較して同じかどうかを確認する。
        /// </summary>
        /// <param name="oData"></param>
        /// <param name="oBack"></param>
        /// <returns></returns>
        private bool CompareSiwakeCutItems(List<string> oData, List<string> oBack)
        {
            // 配列カウント数
            if (oData.Count != oBack.Count) { return false; }
            // 配列の値比較
            for (int i = 0; i < oData.Count; i++)
            {
                // Plain string equality, so any difference in case or spacing counts as a break.
                if (oData[i] != oBack[i]) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Fills each layout field that has an assignment. The assignment's SortObjectID chooses a
        /// header or row value, and StartPos and EndPos are byte positions cut with MidB in the
        /// sort file's code page. Example: StartPos 3 and EndPos 6 take 6 - 3 + 1 = 4 bytes from
        /// position 3. Fields without an assignment, with an unknown ID, or without the needed
        /// values stay null.
        /// </summary>
        private void SendData(InputData.HeaderValues oHeaderValues, InputData.RowValueItem oRowValueItem, ArrayOfAssignmentItem oAssignmentItems, PrintFieldInfos oPrintFieldInfos, List<string> sFieldData)
        {
            foreach (string sFieldName in oPrintFieldInfos.Fields.Keys)
            {
                AssignmentItem oAssignmentItem = oAssignmentItems.GetItemFromLayout(sFieldName);
                if (oAssignmentItem != null)
                {
                    if (m_oFieldInfos.ContainsKey(oAssignmentItem.SortObjectID))
                    {
                        if (!m_oFieldInfos[oAssignmentItem.SortObjectID].IsRow)
                        {
                            if (oHeaderValues != null)
                            {
                                // The column is 4 plus the field's index, matching the layout
                                // WritePrintFile reserved.
                                string sValue = oHeaderValues.Values[m_oFieldInfos[oAssignmentItem.SortObjectID].FieldIndex];
                                // Byte単位に修正
                                sFieldData[4 + oPrintFieldInfos.GetFieldIndex(sFieldName)] = m_oMLEdit.MLEncoding.MidB(sValue, oAssignmentItem.StartPos, oAssignmentItem.EndPos - oAssignmentItem.StartPos + 1);
                            }
                        }
                        else
                        {
                            if (oRowValueItem != null)
                            {
                                string sValue = oRowValueItem.Values[m_oFieldInfos[oAssignmentItem.SortObjectID].FieldIndex];
                                // Byte単位に修正
                                sFieldData[4 + oPrintFieldInfos.GetFieldIndex(sFieldName)] = m_oMLEdit.MLEncoding.MidB(sValue, oAssignmentItem.StartPos, oAssignmentItem.EndPos - oAssignmentItem.StartPos + 1);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region 印刷ダイアログ表示

        /// <summary>
        /// Shows the shared PrintSort dialog for one layout and returns OK, Skip or Stop. The outs
        /// start out empty, with group filter "(ALL_Groups)" and device ID -1, and a Skip or Stop
        /// returns those. ePrintDestination changes only when the dialog returns OK without skip.
        /// Choosing file output also requires picking a file, and cancelling that gives Stop. The
        /// finally clears the dialog's DataContext and restores EnablePrinterDriver.
        /// </summary>
        private EnumShowPrintSortResult ShowPrintSort(string sLayoutPath, MLFile oLayoutFile, bool bCanSkip, bool bIsAutoPrint, bool bNotSetPrintDestination,
            out string sPrinterName, out bool bIsOutPutFile, out string sOutputFilePath, out string sCloudPrinterName, out string sCloudPrinterDeviceName, out int nCloudPrinterDeviceID, out string sCloudPrinterGroupName, out string sCloudPrinterGroupFilter, out string sCloudPrinterGroupID, ref EnumPrintDestination ePrintDestination)
        {
            sPrinterName = string.Empty;
            bIsOutPutFile = false;
            sOutputFilePath = string.Empty;
            sCloudPrinterName = string.Empty;
            sCloudPrinterDeviceName = string.Empty;
            nCloudPrinterDeviceID = -1;
            sCloudPrinterGroupName = string.Empty;
            sCloudPrinterGroupFilter = "(ALL_Groups)";
            sCloudPrinterGroupID = string.Empty;


            try
            {
                //プリンターが設定されていないときは警告を出して終了
                bool b = false;
                // With no installed printers, or if listing them throws, a warning is shown and
                // the dialog never opens, even for a cloud destination.
                try
                {
                    if (PrinterSettings.InstalledPrinters.Count < 1)
                    {
                        b = true;
                    }
                }
                catch
                {
                    b = true;
                }
                if (b)
                {
                    MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.InstalledPrintersNotFound);
                    return EnumShowPrintSortResult.Stop;
                }


                var printSortParam = PrintSortParam.Create(sLayoutPath, oLayoutFile, bCanSkip, ePrintDestination,bIsAutoPrint, bNotSetPrintDestination);
                
                // An online licence that is not in trial start warns about trial-edition limits
                // but still opens the dialog. No warning appears when no destination was set.
                if (Manager.App.IsOnlineLicense && !Manager.App.IsStartTrial)
                {
                    if (printSortParam.PrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        if (AuthenticateBase.IsTrialEdition(Manager.App.OperateEditionPrintSort) && bNotSetPrintDestination == false)
                        {
                            MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.AuthenticateCloudPrintNotAllow);
                        }
                    }
                    else
                    {
                        if (AuthenticateBase.IsTrialEdition(Manager.App.OperateEditionPrintSort) && bNotSetPrintDestination == false && Manager.App.IsLicenseExpiredLocalPrinter)
                        {
                            MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.AuthenticateLocalPrintNotAllow);
                        }
                    }
                }

                // PrintSort is one shared instance. This call's param becomes its DataContext, and
                // it appears in the taskbar only when printing was started from the command line.
                PrintSort.GetInstance().DataContext = printSortParam;
                PrintSort.GetInstance().ShowInTaskbar = Manager.Print.FromCommandLine;

                EnumResult eResult = PrintSort.GetInstance().ShowPrintSortDialog();

                if (eResult == EnumResult.OK && !printSortParam.IsSkip)
                {
                    // A color layout stores the dialog's print ticket and DPM on the sort file's
                    // layout entry. Run applies them before later blocks of the same layout.
                    if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        LayoutInfo oLayoutInfo = m_oSortFile.SortSettings.LayoutInfos.FirstOrDefault(_o => File.Library.EqualsFilePath(_o.FullPath, sLayoutPath));
                        if (oLayoutInfo != null)
                        {
                            oLayoutInfo.PrintTicket = printSortParam.DesignSettings.OutputPrintTicket;
                            oLayoutInfo.LayoutOriginalDpm = printSortParam.DesignSettings.LayoutOriginalDpm;
                        }
                    }

                    sPrinterName = printSortParam.PrinterName;
                    bIsOutPutFile = printSortParam.IsOutputFile;

                    sCloudPrinterName = printSortParam.CloudPrinterName;
                    sCloudPrinterDeviceName = printSortParam.CloudPrinterDeviceName;
                    nCloudPrinterDeviceID = printSortParam.CloudPrinterDeviceID;

                    ePrintDestination = printSortParam.PrintDestination;
                    sCloudPrinterGroupID = printSortParam.CloudPrinterGroupID;
                    sCloudPrinterGroupName = printSortParam.CloudPrinterGroupName;
                    sCloudPrinterGroupFilter = printSortParam.CloudPrinterGroupFilter;

                    // Printer output needs no further step once the choices are copied out.
                    if (!bIsOutPutFile)
                    {
                        return EnumShowPrintSortResult.OK;
                    }

                    // File output asks for a target file. A cancel or failure returns Stop, which
                    // Run treats as a cancel of the whole run.
                    EnumResult eRes = Manager.Print.SelectOutputFile(oLayoutFile.DesignSettings.DeviceType, out sOutputFilePath);
                    if (eRes != EnumResult.OK)
                    {
                        return EnumShowPrintSortResult.Stop;
                    }

                    return EnumShowPrintSortResult.OK;
                }
                else if (eResult == EnumResult.OK && printSortParam.IsSkip)
                {
                    return EnumShowPrintSortResult.Skip;
                }
                else
                {
                    return EnumShowPrintSortResult.Stop;
                }
            }
            finally
            {
                PrintSort.GetInstance().DataContext = null;
                Manager.Printer.EnablePrinterDriver = oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;
            }
        }

        /// <summary>
        /// Warns only for an online licence not in trial start on a trial edition. For cloud it
        /// sets bError. For local it sets bTrial, and only when the local licence has expired. Both
        /// outs stay false in every other case.
        /// </summary>
        private void ShowAuthenticateErrorMessage(EnumPrintDestination ePrintDestination, out bool bError, out bool bTrial)
        {
            bError = false;
            bTrial = false;
            if (Manager.App.IsOnlineLicense && !Manager.App.IsStartTrial)
            {
                if (ePrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    if (AuthenticateBase.IsTrialEdition(Manager.App.OperateEditionPrintSort))
                    {
                        MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.AuthenticateCloudPrintNotAllow);
                        bError = true;
                        return;
                    }
                }
                else
                {
                    if (AuthenticateBase.IsTrialEdition(Manager.App.OperateEditionPrintSort) && Manager.App.IsLicenseExpiredLocalPrinter)
                    {
                        MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.AuthenticateLocalPrintNotAllow);
                        bTrial = true;
                        return;
                    }
                }
            }
        }
        #endregion


        #region 印刷履歴

        /// <summary>
        /// Adds exactly one entry per call, null when history is off. It must run once per printed
        /// block, in block order, so list positions match block positions.
        /// </summary>
        private PrintHistoryHandler CreatePrintHistoryHandler()
        {
            PrintHistoryHandler handler = null;
            if (m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintHistory)
            {
                handler = new PrintHistoryHandler();
            }
            m_oPrintHistoryHandlers.Add(handler);

            return handler;
        }

        /// <summary>
        /// 入力データの印刷済みフラグを付加したデータを新規で保存します。
        /// </summary>
        /// <param name="sNewDataFolder">新規で保存を行ったフォルダ。保存に失敗した場合は空文字列。</param>
        /// <returns>true:フォルダの作成、ファイルの保存を含んで処理に成功.false:中断.</returns>
        public bool SetPrintFlag(out string sNewDataFolder)
        {
            // Writes the whole input data folder into a new temp folder. Pages are scanned from 1
            // upward until a page has neither a Header nor a Row file, with 350000 as the upper
            // bound. Pages that are not targets are copied unchanged. Target pages get printed
            // records flagged, history written, clear-after-print inputs emptied and error flags
            // reset, then are saved.
            bool bIsOK = false;
            sNewDataFolder = string.Empty;

            bool bInitWriteFileError = false;
            PrintHistoryFile oPrintHistoryFile = null;

            try
            {
                sNewDataFolder = File.Library.GetNewTempFolder();
                File.Library.CreateFolder(sNewDataFolder);

                // If the history file cannot be opened, this call writes no history and the
                // warning is raised in finally.
                if (m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintHistory)
                {
                    // 履歴ファイルを開けない場合、以降は出力を行わない
                    bInitWriteFileError = !this.TryOpenPrintHistoryFile(out oPrintHistoryFile);
                }

                // Inputs marked for history are passed in InputOrder to each history write.
                var historyItem = m_oSortFile.InputSettings.InputObjects
                    .Where(oItem => oItem.InputObjectType == InputSetting.EnumInputObjectType.Input &&
                        (oItem as Input.Data.Input).IsHistorySave)
                    .OrderBy(oItem => oItem.InputOrder)
                    .Select(oItem => oItem as Input.Data.Input).ToList();

                // Inputs marked for clearing after printing, in InputOrder; they are emptied only
                // for records whose block printed.
                var removeItem = m_oSortFile.InputSettings.InputObjects.Where(oItem => oItem.InputObjectType == InputSetting.EnumInputObjectType.Input &&
                        (oItem as Input.Data.Input).IsClearAfterPrint).OrderBy(oItem => oItem.InputOrder).Select(oItem => oItem as Input.Data.Input).ToList();

                int nHeaderFieldCount;
                int nRowlFieldCount;
                Input.Library.ParseFieldInfos(m_oFieldInfos, out nHeaderFieldCount, out nRowlFieldCount);
                int nIndex = 0;
                // Each page has up to four files: header and row data, and header and row check
                // files. The check files only affect the flag passed when the page is saved.
                for (int nPage = 1; nPage <= 350000; nPage++)
                {
                    // チェックファイルあり
                    bool bInputCheckHeader = false;
                    string sInputCheckHeaderPath = System.IO.Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("InputCheckHeader_{0}.csv", nPage));
                    if (System.IO.File.Exists(sInputCheckHeaderPath))
                    {
                        bInputCheckHeader = true;
                    }

                    // データファイルあり
                    bool bHeaderPathExist = false;
                    string sHeaderPath = System.IO.Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("Header_{0}.csv", nPage));
                    if (System.IO.File.Exists(sHeaderPath))
                    {
                        bHeaderPathExist = true;
                    }

                    // チェックファイルあり
                    bool bInputCheckRow = false;
                    string sInputCheckRowPath = System.IO.Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("InputCheckRow_{0}.csv", nPage));
                    if (System.IO.File.Exists(sInputCheckRowPath))
                    {
                        bInputCheckRow = true;
                    }

                    // データファイルあり
                    bool bRowPathExist = false;
                    string sRowPath = System.IO.Path.Combine(m_oPrintTargetInfo.DataFolder, string.Format("Row_{0}.csv", nPage));
                    if (System.IO.File.Exists(sRowPath))
                    {
                        bRowPathExist = true;
                    }

                    // ファイルがない場合、最終ページまで処理したものとして抜ける。
                    if (!bHeaderPathExist && !bRowPathExist)
                    {
                        // The first page with neither data file counts as the end of the data, so
                        // later numbered pages are never scanned.
                        break;
                    }

                    // 指定ページの場合
                    if (nIndex < m_oPrintTargetInfo.Pages.Count && nPage == m_oPrintTargetInfo.Pages[nIndex].Page)
                    {
                        // The target pages are consumed by one forward index, so a target listed
                        // out of ascending order is never matched and that page is just copied.
                        PrintTargetPageInfo oTargetPageInfo = m_oPrintTargetInfo.Pages[nIndex];
                        nIndex++;

                        // ページ情報ファイルを読み込む。
                        InputData.PageInfo oPageInfo;
                        Manager.Input.LoadPageInfoFile(m_oPrintTargetInfo.DataFolder, nPage, m_oFieldInfos, out oPageInfo);

                        if (nHeaderFieldCount > 0 && nRowlFieldCount == 0)
                        {
                            // 見出しのみの場合
                            PrintMultiLayoutDataInfo oPrintMultiLayoutDataInfo = this.GetPrintMultiLayoutDataInfo(nPage, 0);

                            if ((oPrintMultiLayoutDataInfo != null) && oPrintMultiLayoutDataInfo.IsPrinted)
                            {
                                // 見出し
                                if (oPageInfo.HeaderValues != null)
                                {
                                    //印刷履歴ｸﾛｰﾙ時にﾌﾗｸﾞを設定する為ここで設定する
                                    oPageInfo.HeaderValues.IsPrintExecuted = true;

                                    // A failed history write sets the warning flag and processing
                                    // continues; the warning appears once, in finally.
                                    if (oPrintHistoryFile != null && !this.TryWriteFilePrintHistory(oPrintHistoryFile, oPrintMultiLayoutDataInfo, oTargetPageInfo.PrintNumber, historyItem, oPageInfo, null))
                                    {
                                        bInitWriteFileError = true;
                                    }

                                    // input clear
                                    if (removeItem.Count > 0)
                                    {
                                        foreach (var oEditInput in removeItem)
                                        {
                                            if (m_oFieldInfos.ContainsKey(oEditInput.ObjectID))
                                            {
                                                if (!m_oFieldInfos[oEditInput.ObjectID].IsRow)
                                                {
                                                    oPageInfo.HeaderValues.Values[m_oFieldInfos[oEditInput.ObjectID].FieldIndex] = string.Empty;
                                                }
                                            }
                                        }
                                    }
                                }
                                // エラーがあればリセットする（印刷実行済みの情報を保持しない）。
                                int nInputErrrorCnt = oPageInfo.HeaderValues.HasInputErrors.Count();
                                // Error flags are set to "0" so the saved page no longer shows
                                // input errors.
                                if (nInputErrrorCnt > 0)
                                {
                                    for (int i = 0; i < oPageInfo.HeaderValues.HasInputErrors.Count(); i++)
                                    {
                                        oPageInfo.HeaderValues.HasInputErrors[i] = "0";
                                    }
                                }
                            }
                        }
                        else if (oPageInfo.RowValues != null && oPageInfo.RowValues.Count > 0)
                        {
                            // 明細がある場合
                            int nRow = 1;
                            // nTarget advances with the 1-based nRow, so target rows must be in
                            // ascending order. Rows that are not targets are saved unchanged.
                            int nTarget = 0;
                            foreach (InputData.RowValueItem oRowValueItem in oPageInfo.RowValues)
                            {
                                if (nTarget < oTargetPageInfo.RowInfos.Count && oTargetPageInfo.RowInfos[nTarget].Row == nRow)
                                {
                                    // Each target row finds its own block, because rows of one
                                    // page can belong to different layouts.
                                    PrintMultiLayoutDataInfo oPrintMultiLayoutDataInfo = this.GetPrintMultiLayoutDataInfo(nPage, nRow);

                                    if ((oPrintMultiLayoutDataInfo != null) && oPrintMultiLayoutDataInfo.IsPrinted)
                                    {
                                        //印刷履歴ｸﾛｰﾙ時にﾌﾗｸﾞを設定する為ここで設定する
                                        oRowValueItem.IsPrintExecuted = true;

                                        if (oPrintHistoryFile != null && !this.TryWriteFilePrintHistory( oPrintHistoryFile,oPrintMultiLayoutDataInfo, oTargetPageInfo.RowInfos[nTarget].PrintNumber, historyItem, oPageInfo, oRowValueItem))
                                        {
                                            bInitWriteFileError = true;
                                        }
                                    }

                                    // エラーがあればリセットする（印刷実行済みの情報を保持しない）
                                    int nInputErrrorCnt = oRowValueItem.HasInputErrors.Count();
                                    // Unlike header-only mode, a target row's error flags are
                                    // reset even when its block did not print.
                                    if (nInputErrrorCnt > 0)
                                    {
                                        for (int i = 0; i < oRowValueItem.HasInputErrors.Count(); i++)
                                        {
                                            oRowValueItem.HasInputErrors[i] = "0";
                                        }
                                    }

                                    nTarget++;
                                }
                                nRow++;
                            }

                            // input clear
                            if (removeItem.Count > 0)
                            {
                                // The clearing pass runs after all history for the page is
                                // written, so history still sees the values. A header field is
                                // cleared as soon as any printed target row of the page lists it.
                                nRow = 1;
                                nTarget = 0;
                                foreach (InputData.RowValueItem oRowValueItem in oPageInfo.RowValues)
                                {
                                    if (nTarget < oTargetPageInfo.RowInfos.Count && oTargetPageInfo.RowInfos[nTarget].Row == nRow)
                                    {
                                        PrintMultiLayoutDataInfo oPrintMultiLayoutDataInfo = this.GetPrintMultiLayoutDataInfo(nPage, nRow);
                                        if ((oPrintMultiLayoutDataInfo != null) && oPrintMultiLayoutDataInfo.IsPrinted)
                                        {
                                            foreach (var oEditInput in removeItem)
                                            {
                                                if (m_oFieldInfos.ContainsKey(oEditInput.ObjectID))
                                                {
                                                    if (m_oFieldInfos[oEditInput.ObjectID].IsRow)
                                                    {
                                                        oRowValueItem.Values[m_oFieldInfos[oEditInput.ObjectID].FieldIndex] = string.Empty;
                                                    }
                                                    else
                                                    {
                                                        oPageInfo.HeaderValues.Values[m_oFieldInfos[oEditInput.ObjectID].FieldIndex] = string.Empty;
                                                    }
                                                }
                                            }
                                        }
                                        nTarget++;
                                    }
                                    nRow++;
                                }
                            }

                            // エラーがあればリセットする（印刷実行済みの情報を保持しない）
                            int nHeaderInputErrrorCnt = oPageInfo.HeaderValues.HasInputErrors.Count();
                            // For pages with rows, header error flags are reset whether or not any
                            // row printed.
                            if (nHeaderInputErrrorCnt > 0)
                            {
                                for (int i = 0; i < oPageInfo.HeaderValues.HasInputErrors.Count(); i++)
                                {
                                    oPageInfo.HeaderValues.HasInputErrors[i] = "0";
                                }
                            }
                        }

                        // 対象ページの場合、変更後のデータを出力先フォルダに保存します。
                        Manager.Input.SavePageInfoFile(sNewDataFolder, nPage, m_oFieldInfos, oPageInfo, (bInputCheckHeader || bInputCheckRow));
                    }
                    else
                    {
                        // 対象ページでない場合、出力先フォルダにコピーするのみで変更は行わない。
                        if (bHeaderPathExist)
                        {
                            // Copies overwrite, so the new folder holds exactly what the source
                            // had for this page.
                            string sNewHeaderPath = System.IO.Path.Combine(sNewDataFolder, string.Format("Header_{0}.csv", nPage));
                            System.IO.File.Copy(sHeaderPath, sNewHeaderPath, true);
                        }
                        if (bRowPathExist)
                        {
                            string sNewRowPath = System.IO.Path.Combine(sNewDataFolder, string.Format("Row_{0}.csv", nPage));
                            System.IO.File.Copy(sRowPath, sNewRowPath, true);
                        }
                        if (bInputCheckHeader)
                        {
                            string sNewInputCheckHeaderPath = System.IO.Path.Combine(sNewDataFolder, string.Format("InputCheckHeader_{0}.csv", nPage));
                            System.IO.File.Copy(sInputCheckHeaderPath, sNewInputCheckHeaderPath, true);
                        }
                        if (bInputCheckRow)
                        {
                            string sNewInputCheckRowPath = System.IO.Path.Combine(sNewDataFolder, string.Format("InputCheckRow_{0}.csv", nPage));
                            System.IO.File.Copy(sInputCheckRowPath, sNewInputCheckRowPath, true);
                        }
                    }
                }

                // Marks success before returning, so the finally keeps the folder.
                bIsOK = true;
                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and reported as a warning. The finally then deletes the
                // partial folder and empties the out value.
                PutExceptionLog(ex);
                //エラーの出力のみ実施し、続行する。
                ShowError(m_sSortName, "Wrn13000001");
                return false;
            }
            finally
            {
                // 必ずファイルを閉じます。
                this.DisposeHistoryFile(oPrintHistoryFile);

                // Deleting on failure means callers get either a complete folder or an empty
                // string.
                if (!bIsOK && !string.IsNullOrEmpty(sNewDataFolder))
                {
                    // 失敗した場合はフォルダを削除します。
                    File.Library.DeleteFolder(sNewDataFolder);
                    sNewDataFolder = string.Empty;
                }

                // One warning covers every failed history open or write in this call.
                if (bInitWriteFileError)
                {
                    ShowError(m_sSortName, "Wrn13000002");
                }
            }
        }

        /// <summary>
        /// 指定された位置が含まれる印刷レイアウト情報を検索します。
        /// </summary>
        /// <param name="nPage"></param>
        /// <param name="nLine"></param>
        /// <returns></returns>
        private PrintMultiLayoutDataInfo GetPrintMultiLayoutDataInfo(int nPage, int nLine)
        {
            return m_oPrintMultiLayoutDataInfos.Where(oInfo => oInfo.JudgePageLineRange(nPage, nLine)).FirstOrDefault();
        }

        /// <summary>
        /// 印刷履歴ファイルを開きます。
        /// 失敗した場合はエラーを出力し、現在のファイルを閉じます。
        /// </summary>
        /// <param name="oPrintHistoryFile"></param>
        /// <returns></returns>
        private bool TryOpenPrintHistoryFile(out PrintHistoryFile oPrintHistoryFile)
        {
            oPrintHistoryFile = null;

            try
            {
                // The history file is chosen from the system time. On failure the partly opened
                // file is disposed and false is returned.
                oPrintHistoryFile = new PrintHistoryFile();
                oPrintHistoryFile.Open(Manager.App.MaintenanceSettings.PrintHistoryInfo.GetSortHistory(this.m_dtSystemTime));

                return true;
            }
            catch (Exception ex)
            {
                Manager.File.HandleException(ex);

                // 失敗した場合、ファイルを全て閉じる。
                this.DisposeHistoryFile(oPrintHistoryFile);
                oPrintHistoryFile = null;
                return false;
            }
        }

        /// <summary>
        /// 見出しまたは明細の印刷履歴を履歴ファイルに出力します。
        /// </summary>
        /// <param name="oPrintHistoryFile">出力先のファイル。</param>
        /// <param name="oPrintMultiLayoutDataInfo">対象となる印刷情報。</param>
        /// <param name="nPrintQuantity">印刷枚数。</param>
        /// <param name="oHistoryItem">履歴のキーに設定するオブジェクト。</param>
        /// <param name="oPageInfo">見出し、明細の情報。</param>
        /// <param name="oRowValueItem">null可能な明細情報。見出しの場合はnullを指定します。</param>
        /// <returns>true:出力に成功した場合。<para/>
        /// false:出力中にエラーが発生した場合。</returns>
        private bool TryWriteFilePrintHistory(PrintHistoryFile oPrintHistoryFile, PrintMultiLayoutDataInfo oPrintMultiLayoutDataInfo, int nPrintQuantity, List<Input.Data.Input> oHistoryItem, InputData.PageInfo oPageInfo, InputData.RowValueItem oRowValueItem)
        {
            try
            {
                int position = m_oPrintMultiLayoutDataInfos.IndexOf(oPrintMultiLayoutDataInfo);
                // The position of the data block in m_oPrintMultiLayoutDataInfos is used as the
                // index into m_oPrintHistoryHandlers. This works because Run appends exactly one
                // handler for each block it hands to CreatePrinterCommandProc and a null for each
                // skipped block, in the same loop order.
                var oPrintHistoryHandler = m_oPrintHistoryHandlers[position];
                // Each call dequeues one record from this block's handler, so records are consumed
                // in the order SetPrintFlag visits the block's pages and rows.
                var report = oPrintHistoryHandler.DequeueRecord();

                oPrintHistoryFile.WriteFile(report, oPrintMultiLayoutDataInfo.LayoutName, nPrintQuantity, oHistoryItem, this.m_oFieldInfos, oPageInfo, oRowValueItem);
                return true;
            }
            catch (Exception ex)
            {
                Manager.File.HandleException(ex);

                return false;
            }
        }

        /// <summary>
        /// 印刷履歴ファイルを閉じます。
        /// </summary>
        /// <param name="oPrintHistoryFile"></param>
        private void DisposeHistoryFile(PrintHistoryFile oPrintHistoryFile)
        {
            // ファイルを取得
            if (oPrintHistoryFile != null)
            {
                // ファイルを閉じる
                oPrintHistoryFile.Dispose();
                oPrintHistoryFile = null;
            }
        }

        /// <summary>
        /// 保持期間を過ぎた印刷履歴を削除を行います。
        /// </summary>
        private void DeleteExpiredPrintHistories()
        {
            // The two retention kinds are handled independently: a failure in one still lets the
            // other run, and either failure ends in one warning.
            bool success = true;
            var info = Manager.App.MaintenanceSettings.PrintHistoryInfo;
            if (info.IsEnableSortRetention)
            {
                try
                {
                    // Paths come from GetSortHistories with true and the system time, and every
                    // returned existing file is deleted.
                    string[] oPrintHistoryFilePaths = info.GetSortHistories(true,this.m_dtSystemTime);
                    DeletePrintHistories(oPrintHistoryFilePaths);
                }
                catch (Exception ex)
                {
                    Manager.File.HandleException(ex);
                    success = false;
                }
            }

            if (info.IsEnableSequenceRetention)
            {
                try
                {
                    string[] oPrintHistoryFilePaths = info.GetSequenceHistories(true, this.m_dtSystemTime);
                    DeletePrintHistories(oPrintHistoryFilePaths);
                }
                catch (Exception ex)
                {
                    Manager.File.HandleException(ex);
                    success = false;
                }
            }

            if (!success)
            {
                ShowError(this.m_sSortName, "Wrn13000002");
            }
        }

        /// <summary>
        /// 指定されたパスの印刷履歴ファイルを削除します。
        /// </summary>
        /// <param name="oHistories"></param>
        private void DeletePrintHistories(string[] oHistories)
        {
            // Files that no longer exist are skipped. A delete that throws stops the rest of that
            // list and reaches the caller's catch.
            foreach (string sOldFilePath in oHistories)
            {
                // ファイルの存在の確認
                if (System.IO.File.Exists(sOldFilePath))
                {
                    // ファイルを削除する。
                    System.IO.File.Delete(sOldFilePath);
                }
            }
        }
        #endregion

        #region ログ
        /// <summary>
        /// ログを表示する。
        /// </summary>
        /// <param name="bSort">true：帳票の場合 ／ false：レイアウトの場合</param>
        /// <param name="eLogType">出力処理区分</param>
        private void ShowLog(bool bSort, EnumLogType eLogType)
        {
            // Does nothing unless both the log and print managers exist. Paths on the server are
            // converted to their server form before formatting.
            if (Manager.Log != null && Manager.Print != null)
            {
                // Run-level and per-layout entries both use m_sLayoutPath; only the format string
                // differs.
                string sPath = m_sLayoutPath;
                if (CommonIO.IsItemInServer(sPath))
                {
                    sPath = CommonIO.GetServerPath(sPath);
                }
                string sLogEvent = string.Empty;
                if (!bSort)
                {
                    sLogEvent = string.Format(Manager.Print.LogEvent.Layout, sPath);
                }
                else
                {
                    sLogEvent = string.Format(Manager.Print.LogEvent.MultiLayout, sPath);
                }

                string sLogMessage = string.Empty;
                switch (eLogType)
                {
                    case PrintMultiLayout.EnumLogType.Start:
                        sLogMessage = Manager.Print.LogMessage.Start;
                        break;
                    case PrintMultiLayout.EnumLogType.NoramlEnd:
                        sLogMessage = Manager.Print.LogMessage.NoramlEnd;
                        break;
                    case PrintMultiLayout.EnumLogType.AbnormalEnd:
                        sLogMessage = Manager.Print.LogMessage.AbnormalEnd;
                        break;
                    case PrintMultiLayout.EnumLogType.PrintCancel:
                        sLogMessage = Manager.Print.LogMessage.PrintCancel;
                        break;

                }
                // Entries are stamped with the current clock, not with m_dtSystemTime.
                Manager.Log.Add(new LogData(DateTime.Now, sLogEvent, sLogMessage));
            }
        }

        private void ShowError(string sFileName, string sCode)
        {
            // Errors are only collected in Manager.Error under a code and file name, and nothing
            // is thrown. Callers set eResult themselves.
            if (Manager.Error != null)
            {
                Manager.Error.Add(sCode, sFileName);
            }
        }

        private void ShowError(string sFileName, string sCode, object[] oArgs)
        {
            if (Manager.Error != null)
            {
                Manager.Error.Add(sCode, sFileName, oArgs);
            }
        }

        public void PutExceptionLog(Exception eException)
        {
            // Exceptions go to the application's handler when there is one, and are otherwise
            // dropped.
            if (Manager.App != null)
            {
                Manager.App.HandleException(eException);
            }
        }

        #endregion ログ
    }

}
