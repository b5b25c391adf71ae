/*
 * Loads and prepares the ML files a print run needs and settles the print operation settings that
 * govern cutting, headers, tails and error handling. Init builds encodings and empty table caches,
 * SetPrnPropObject merges the layout, sort file, preset and ML component settings into one cloned
 * settings object, and LoadHeadFile and LoadTailFile then read the header and tail files that
 * those settings enable. LoadGlobalFile runs after them, because it checks that their global
 * information file matches the layout's and resolves their paths against m_sHeadPath and
 * m_sTailPath. Table lookups, variable binding and input object updates read m_sGlobalPath, so
 * they depend on the global file step. Loaded files are shared across runs through
 * m_oGlobalFileInfos and MLComponentPrintInfo.GlobalHeadTailFileInfos, and
 * UpdateColorDesignSettings must be paired with RestoreColorDesignSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Script;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{

    /// <summary>
    /// プリンタコマンドを生成する。
    /// </summary>
    public partial class CreatePrinterCommandProc
    {

        #region Method



        #region 初期化

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="sMLFilePath">MLファイルパス。</param>
        /// <param name="oMLFile">MLファイル。</param>
        private void Init(string sMLFilePath, MLFile oMLFile)
        {

            // メンバの初期化
            m_oMLEncoding = new MLEncoding(oMLFile.CodePageName);
            // The printer encoding comes from m_oPrinter, so the printer must be set before Init
            // runs; its code page can differ from the ML file's, which is why two separate
            // MLEncoding instances are kept.
            m_oPrinterEncoding = new MLEncoding(m_oPrinter.BasicInfo.Codepage);
            m_oMLEdit = new MLEdit(oMLFile.CodePageName);
            m_oMLCheck = new MLCheck(oMLFile.CodePageName);
            // Only the bare file name is kept as the layout name, e.g. "D:\forms\Label01.xyz"
            // becomes "Label01".
            m_sLayoutName = Path.GetFileNameWithoutExtension(sMLFilePath);
            // Both table caches are recreated here, so any table or check table files that
            // GetTableFile or GetCheckTableFile loaded before this call are dropped and will be
            // read again on next use.
            m_oGlobalTableFileInfos = new ArrayOfMLFileInfo();
            m_oGlobalCheckTableFileInfos = new ArrayOfMLFileInfo();

            // Print field infos are built only for layout-type files; for any other file type the
            // field keeps whatever value it already had.
            if (oMLFile.FileType == EnumMLFileType.Layout)
            {
                m_oPrintFieldInfos = PrintFieldInfos.Create(oMLFile.InputSettings.InputObjects);
            }

            // 印刷中エラー関連の初期化
            InitIncidentArgs();

        }

        /// <summary>
        /// プロパティODBCライブラリベースオブジェクトを生成する。
        /// </summary>
        private void SetPrnPropObject()
        {
            // The settings are cloned so the overrides below never change the layout file's own
            // settings; with no layout file a default settings object is used and the method
            // returns before any of the flags below are set.
            if (m_oLayoutFile != null)
            {
                m_oPrintOperationSettings = (PrintOperationSettings)m_oLayoutFile.InputSettings.PrintOperationSettings.Clone();
            }
            else
            {
                m_oPrintOperationSettings = new PrintOperationSettings();
                return;
            }

            // These flags get fixed starting values, and ejection cut starts from the layout's own
            // setting; the sort file, preset and ML component blocks below may override them in
            // that order.
            m_bIsWinFontGDIDrawing = true;
            m_bIsPreviousCommandDiversion = true;
            m_bIsEjectionCut = m_oPrintOperationSettings.OtherSettings.IsEjectionCut;
            m_bIsGlobalSequenceShare = false;

            // 定数印字データファイルが出力データファイルの場合、動作設定を優先する。
            if (m_oSortFile != null)
            {
                // When a sort file is present, its cut type, print number, data type, data unit
                // and job division replace the layout's values wholesale.
                m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType;
                m_oPrintOperationSettings.PrintSettings.PrintNumber = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintNumber;
                m_oPrintOperationSettings.PrintSettings.PrintDataType = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataType;
                m_oPrintOperationSettings.PrintSettings.PrintDataUnit = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit;
                m_oPrintOperationSettings.PrintSettings.DividePrintJob = m_oSortFile.InputSettings.PrintOperationSettings.PrintSettings.DividePrintJob;

                // エラー設定関係はそろえておく(SaveMLFile_Txtが原因)
                m_oPrintOperationSettings.ErrorSettings = (ErrorSettings)m_oSortFile.InputSettings.PrintOperationSettings.ErrorSettings.Clone();
                // The error settings are cloned rather than shared, so the real-time preview step
                // below can disable them without touching the sort file's own settings.
                m_oPrintOperationSettings.OtherSettings.IsSequenceHistory = m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsSequenceHistory;

                // 複数ﾚｲｱｳﾄのｼｰｹﾝｽ共有関連の情報取得
                if (m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsLastLayoutEjectionCut)
                {
                    // With last-layout ejection cut enabled on the sort file, ejection cut is
                    // switched on only for the final page file and off for all others, replacing
                    // the layout's value; when that option is off the layout's value stays.
                    if (m_bFinalPageFile)
                    {
                        m_bIsEjectionCut = true;
                    }
                    else
                    {
                        m_bIsEjectionCut = false;
                    }
                }

                // The sort file decides global sequence sharing first; a preset, when present,
                // overrides it just below.
                m_bIsGlobalSequenceShare = m_oSortFile.InputSettings.PrintOperationSettings.OtherSettings.IsGlobalSequenceShare;
            }

            // 複数ﾚｲｱｳﾄﾌﾟﾘｾｯﾄ印刷に関して連番を共有するか判定を行う。
            if (PrintPresetData != null)
            {
                // Preset data wins over the sort file here, because this assignment runs after the
                // sort file block.
                m_bIsGlobalSequenceShare = PrintPresetData.IsGlobalSequenceShare;
            }

            // 複数ﾚｲｱｳﾄ設定の場合は複数ｶｯﾄのみ設定する。
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple == true)
            {
                // 複数印刷する場合は、Printerしか残し得る
                if (m_oPrintOperationSettings.CanMultiple() == false)
                {
                    // When the current settings cannot run as a multiple layout, the cut type
                    // falls back to Printer cut; otherwise the chosen cut type stays.
                    m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.Printer;
                }
                // 複数印刷時の独自機能ヘッダー出力をjob単位に変更
                if (m_oPrintOperationSettings.HeaderTailSettings.HasHeaderOutput == true && m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming == EnumHeaderOutputTiming.SortingCut)
                {
                    // A header emitted at each sorting cut is moved to once per operation in
                    // multiple layout printing; headers with any other timing are left as they
                    // are.
                    m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming = EnumHeaderOutputTiming.Operation;
                }
                // 複数印刷時の独自機能テイル出力をjob単位に変更
                if (m_oPrintOperationSettings.HeaderTailSettings.HasTailOutput == true && m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming == EnumTailOutputTiming.SortingCut)
                {
                    // The tail is handled the same way as the header: only the SortingCut timing
                    // is changed to Operation.
                    m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming = EnumTailOutputTiming.Operation;
                }
            }

            // ML-Component設定
            if (IsMLComponent)
            {
                // オーバーレイ印刷をオートにしている場合はここでオーバーレイ印刷にする。
                if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Auto)
                {
                    // Only the Auto overlay type forces form overlay on; any other type leaves the
                    // layout's IsFormOverlay setting unchanged.
                    m_oPrintOperationSettings.OtherSettings.IsFormOverlay = true;
                }

                // ソートカット指定
                switch (MLComponentPrintInfo.MultiCut)
                {
                    // MultiCut chooses the cut type: -1 gives Printer, 0 gives Disable or
                    // PrintNumber, -2 keeps the earlier choice, and every other value gives
                    // PrintNumber with that value as the count.
                    case -1:
                        m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.Printer;
                        break;
                    case 0:
                        // Example: EjectCut false with OutCut 2 gives Disable; EjectCut true, or
                        // any OutCut other than 2, gives PrintNumber.
                        m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = ((this.MLComponentPrintInfo.EjectCut == false) && this.MLComponentPrintInfo.OutCut == 2) ? EnumSortingMarkCutType.Disable : EnumSortingMarkCutType.PrintNumber;
                        break;
                    case -2:
                        //本設定はレイアウト想定の為、なにもしない⇒runtime
                        break;
                    // The default case also catches negative values other than -1 and -2; for
                    // example MultiCut 3 sets PrintNumber with a count of 3.
                    default:
                        m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.PrintNumber;
                        m_oPrintOperationSettings.PrintSettings.PrintNumber = MLComponentPrintInfo.MultiCut;
                        break;
                }

                // 単票切断時後端部カットの指定
                if (this.MLComponentPrintInfo.MultiCut >= 0)
                {
                    // Trace: EjectCut true gives true; EjectCut false with OutCut 1 gives true;
                    // EjectCut false with OutCut 2 gives false. MultiCut -2 and other negatives
                    // below -2 leave the earlier ejection cut value unchanged.
                    m_bIsEjectionCut = ((this.MLComponentPrintInfo.EjectCut == false) && this.MLComponentPrintInfo.OutCut == 1) | this.MLComponentPrintInfo.EjectCut;
                }
                else if (MLComponentPrintInfo.MultiCut == -1)
                {
                    m_bIsEjectionCut = false;
                }
            }

            // リアルタイム印刷の場合は全てのエラー設定をなくす
            if (m_bRealTimePreview == true)
            {
                // This runs after the sort file's error settings were copied, so real-time preview
                // always ends with every error setting disabled.
                m_oPrintOperationSettings.ErrorSettings.AllDisabled();
            }

            // カラープリンタ設定の場合、カット動作は「プリンタカット」設定。
            if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // The color printer check comes after the multiple layout and ML component blocks,
                // so Printer cut wins over any cut type they chose.
                m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.Printer;
            }

            // MLComponentからMLWatchを呼ばれた場合は関数実行して変更することが出来ないためソート条件をなくしておく。
            if (IsMLComponent && m_oPrintOperationSettings.PrintSettings.DividePrintJob == EnumDividePrintJob.Row)
            {
                // Row job division is turned off only for ML component printing; other callers
                // keep Row.
                m_oPrintOperationSettings.PrintSettings.DividePrintJob = EnumDividePrintJob.Disable;
            }
        }

        /// <summary>
        /// ヘッダーファイルを読み込む。
        /// </summary>
        /// <returns>読み込み成功か否か。</returns>
		private bool LoadHeadFile()
        {
            // The stream is set only when the header is read from disk, and the finally block
            // closes it on both success and failure; the loaded MLFile stays in m_oHeadFile
            // without an open stream.
            FileStream oFileStream = null;
            try
            {
                // When header output is off, the method returns true and leaves m_oHeadFile and
                // m_sHeadPath as they were.
                if (m_oPrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                {
                    // ヘッダーファイル情報を取得する。
                    bool bAsMLComponent = false;
                    string sHeadTailPath = m_oPrintOperationSettings.HeaderTailSettings.HeaderFileName;
                    if (Path.IsPathRooted(sHeadTailPath) == false)
                    {
                        // A relative header path is resolved against the layout file's path, not
                        // against the working directory.
                        sHeadTailPath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sHeadTailPath);
                    }

                    if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                    {
                        // A header already loaded into the ML component's shared list is reused
                        // without opening the file again.
                        MLFileInfo fileInfo = MLComponentPrintInfo.GlobalHeadTailFileInfos.GetAndValidateMLFileInfo(sHeadTailPath);
                        if (fileInfo != null)
                        {
                            m_sHeadPath = sHeadTailPath;
                            m_oHeadFile = fileInfo.MLFile;
                            bAsMLComponent = true;
                        }
                    }
                    if (!bAsMLComponent)
                    {
                        string sError = string.Empty;
                        if (!LoadMLFile(sHeadTailPath, EnumOpenMode.Refer, false, out oFileStream, out m_oHeadFile, out sError))
                        {
                            // The numeric result is recorded for the ML component before the
                            // message is shown, so component callers can read why loading stopped.
                            SetMLComponentResult(810);
                            ShowError("Err03010001", sHeadTailPath);
                            return false;
                        }
                    }
                    EnumMLFileFormat enteredFormat;
                    // オブジェクト互換エラーチェック
                    Enum.TryParse<EnumMLFileFormat>(m_oHeadFile.CreatorProductName, out enteredFormat);

                    int applicationFileVersion = MLFile.ApplicationFileVersion;
                    int openFileVersion = m_oHeadFile.FileVersion;

                    // Files created as MLV6 are compared by MLFileVersion against the MLV6
                    // application version; all other files are compared by FileVersion.
                    if (enteredFormat == EnumMLFileFormat.MLV6)
                    {
                        applicationFileVersion = MLFile.ApplicationFileVersionMLV6;
                        openFileVersion = m_oHeadFile.MLFileVersion;
                    }

                    // Example: an application version of 10 and a file version of 11 fail here
                    // only when ML component info is present and its forward-compatibility flag is
                    // set; in every other case the newer file is accepted.
                    if (applicationFileVersion < openFileVersion && MLComponentPrintInfo != null && MLComponentPrintInfo.IsFileForwardCompatibleError)
                    {
                        ShowError("Cmp00000063");
                        return false;
                    }

                    if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                    {
                        // The entry is stored with no stream because the stream is closed in the
                        // finally block; later runs use the in-memory MLFile.
                        MLComponentPrintInfo.GlobalHeadTailFileInfos.Add(new MLFileInfo(sHeadTailPath, m_oHeadFile, null));
                    }

                    // デバイスチェック
                    if (m_oLayoutFile.DesignSettings.DeviceType != m_oHeadFile.DesignSettings.DeviceType)
                    {
                        // The header must share the layout's device type; a mismatch stops the run
                        // with an error message.
                        ShowError("Err03010101", sHeadTailPath);
                        return false;
                    }
                    // LoadGlobalFile resolves a relative global information path in the header
                    // against this value.
                    m_sHeadPath = sHeadTailPath;
                }
                return true;
            }
            finally
            {
                if (oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// テイルファイルを読み込む。
        /// </summary>
        /// <returns>読み込み成功か否か。</returns>
        private bool LoadTailFile()
        {
            // The same flow as LoadHeadFile, using the tail settings, result 811 and the
            // tail-specific messages, and filling m_oTailFile and m_sTailPath.
            FileStream oFileStream = null;
            try
            {
                if (m_oPrintOperationSettings.HeaderTailSettings.HasTailOutput)
                {
                    // テイルファイル情報を取得する。
                    bool bAsMLComponent = false;
                    string sHeadTailPath = m_oPrintOperationSettings.HeaderTailSettings.TailFileName;
                    if (Path.IsPathRooted(sHeadTailPath) == false)
                    {
                        // As for the header, a relative tail path is resolved against the layout
                        // file's path.
                        sHeadTailPath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sHeadTailPath);
                    }

                    if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                    {
                        MLFileInfo fileInfo = MLComponentPrintInfo.GlobalHeadTailFileInfos.GetAndValidateMLFileInfo(sHeadTailPath);
                        if (fileInfo != null)
                        {
                            m_sTailPath = sHeadTailPath;
                            m_oTailFile = fileInfo.MLFile;
                            bAsMLComponent = true;
                        }
                    }
                    if (!bAsMLComponent)
                    {
                        string sError = string.Empty;
                        if (!LoadMLFile(sHeadTailPath, EnumOpenMode.Refer, false, out oFileStream, out m_oTailFile, out sError))
                        {
                            SetMLComponentResult(811);
                            ShowError("Err03020001", sHeadTailPath);
                            return false;
                        }
                    }
                    EnumMLFileFormat enteredFormat;
                    // オブジェクト互換エラーチェック
                    Enum.TryParse<EnumMLFileFormat>(m_oTailFile.CreatorProductName, out enteredFormat);

                    int applicationFileVersion = MLFile.ApplicationFileVersion;
                    int openFileVersion = m_oTailFile.FileVersion;

                    if (enteredFormat == EnumMLFileFormat.MLV6)
                    {
                        applicationFileVersion = MLFile.ApplicationFileVersionMLV6;
                        openFileVersion = m_oTailFile.MLFileVersion;
                    }

                    if (applicationFileVersion < openFileVersion && MLComponentPrintInfo != null && MLComponentPrintInfo.IsFileForwardCompatibleError)
                    {
                        // A tail newer than the application is refused only under the same ML
                        // component forward-compatibility flag used for the header.
                        ShowError("Cmp00000064");
                        return false;
                    }

                    if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                    {
                        MLComponentPrintInfo.GlobalHeadTailFileInfos.Add(new MLFileInfo(sHeadTailPath, m_oTailFile, null));
                    }

                    // デバイスチェック
                    if (m_oLayoutFile.DesignSettings.DeviceType != m_oTailFile.DesignSettings.DeviceType)
                    {
                        // The tail must have the layout's device type as well.
                        ShowError("Err03020101", sHeadTailPath);
                        return false;
                    }
                    m_sTailPath = sHeadTailPath;
                }
                return true;
            }
            finally
            {
                if (oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// MLFileを読み込む。
        /// </summary>
        /// <param name="sFilePath">ファイルパス。</param>
        /// <param name="eOpenMode">オープンモード。</param>
        /// <param name="bTryReferMode">参照モードで開くか否か</param>
        /// <param name="oFileStream">ファイルストリーム。</param>
        /// <param name="oGlobalFile">グローバルファイル。</param>
        /// <param name="sError">エラー。</param>
        /// <returns>読み込み成功か否か。</returns>
        private bool LoadMLFile(string sFilePath, EnumOpenMode eOpenMode, bool bTryReferMode, out FileStream oFileStream, out MLFile oGlobalFile, out string sError)
        {
            // The stream and file outputs are set on every path; on success the caller owns the
            // still-open stream and must close it.
            bool bResult = false;
            oFileStream = null;
            oGlobalFile = null;
            sError = string.Empty;

            try
            {
                // A missing file returns false without an exception and leaves both outputs null.
                if (!System.IO.File.Exists(sFilePath))
                {
                    return bResult;
                }

                // The error text from opening is overwritten by the error text from loading, so
                // sError holds only the last step's message.
                oFileStream = File.Library.OpenMLFile(sFilePath, eOpenMode, bTryReferMode, out sError);
                oGlobalFile = File.Library.LoadMLFile(oFileStream, out sError);
                if (oGlobalFile == null)
                {
                    return bResult;
                }

                bResult = true;
                return bResult;

            }
            catch (UnauthorizedAccessException)
            {
                // On an access failure the file is opened again in Refer mode through the overload
                // without the try-refer flag; an exception raised by this retry is not caught by
                // the catch clause below and goes to the caller after finally runs.
                oFileStream = File.Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                oGlobalFile = File.Library.LoadMLFile(oFileStream, out sError);
                if (oGlobalFile == null)
                {
                    return false;
                }
                bResult = true;
                return bResult;
            }
            catch (Exception)
            {
                // Any other exception is turned into a false result; sError keeps whatever the
                // last completed call put in it.
                return false;
            }
            finally
            {
                // The stream is closed only when loading failed, so a successful load hands the
                // open stream to the caller.
                if (!bResult && oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// グローバルファイルを読み込む。
        /// </summary>
        /// <returns>読み込み成功か否か。</returns>
        private bool LoadGlobalFile()
        {
            // When none of the layout, header or tail uses global objects, no global file is
            // needed and loading counts as successful.
            if (!m_oLayoutFile.HasGlobalObject() &&
                (m_oHeadFile == null || !m_oHeadFile.HasGlobalObject()) &&
                (m_oTailFile == null || !m_oTailFile.HasGlobalObject()))
            {
                return true;
            }

            // グローバル情報ファイルのファイル名
            string sGlobalPath = m_oLayoutFile.DesignSettings.GlobalInformationFile;
            // The layout must name the global information file even when only the header or tail
            // uses global objects.
            if (string.IsNullOrEmpty(m_oLayoutFile.DesignSettings.GlobalInformationFile))
            {
                ShowError("Err04010101");
                return false;
            }

            if (!Path.IsPathRooted(sGlobalPath))
            {
                sGlobalPath = LibString.GetRootedPathFromBasePath(m_sLayoutPath, sGlobalPath);
            }

            // ﾛｰｶﾙgiと親のgiが一致しているか確認する。
            if (m_oHeadFile != null && m_oHeadFile.HasGlobalObject())
            {
                string sLocalGlobalPath = m_oHeadFile.DesignSettings.GlobalInformationFile;
                if (!Path.IsPathRooted(sLocalGlobalPath))
                {
                    // The header's own global path is resolved against the header file's path and
                    // must match the layout's; two different global files are refused.
                    sLocalGlobalPath = LibString.GetRootedPathFromBasePath(m_sHeadPath, sLocalGlobalPath);
                }
                if (File.Library.EqualsFilePath(sGlobalPath, sLocalGlobalPath) == false)
                {
                    ShowError("Err04010102");
                    return false;
                }
            }
            // ﾛｰｶﾙgiと親のgiが一致しているか確認する。
            if (m_oTailFile != null && m_oTailFile.HasGlobalObject())
            {
                string sLocalGlobalPath = m_oTailFile.DesignSettings.GlobalInformationFile;
                if (!Path.IsPathRooted(sLocalGlobalPath))
                {
                    // The tail's global path is resolved against m_sTailPath, so LoadTailFile must
                    // have run first.
                    sLocalGlobalPath = LibString.GetRootedPathFromBasePath(m_sTailPath, sLocalGlobalPath);
                }
                if (File.Library.EqualsFilePath(sGlobalPath, sLocalGlobalPath) == false)
                {
                    ShowError("Err04010102");
                    return false;
                }
            }

            // グローバル情報ファイルを開く。
            if (m_oGlobalFileInfos != null)
            {
                // m_oGlobalFileInfos is a shared cache keyed by path whose entries keep their file
                // streams open.
                MLFileInfo oFileInfo = m_oGlobalFileInfos.GetMLFileInfo(sGlobalPath);
                if (oFileInfo != null)
                {
                    // ファイルストリームを閉じなかったり、単独のGlobalファイル印刷はデータが更新されるのでグローバルデータ共有＝全体から見て、最新のGlobalファイルを参照する可能性を保持する。
                    if ((PrintPresetData != null && m_bIsGlobalSequenceShare == false) ||
                        (m_oSortFile != null && m_bIsGlobalSequenceShare == false))
                    {
                        // だがプリセット印刷ではwatch単独では連番を持たず、サーバのテンポラリファイルに持つため、
                        // 前回印刷で保存してしまったメモリ上のファイルを参照しないようファイルの更新を強制する。
                        // 同じ理由でsortファイル印刷も同じことする
                        string sError;
                        // Reading again from the kept-open stream replaces the in-memory data, and
                        // storing it back into the entry means later lookups see the fresh copy.
                        m_oGlobalFile = File.Library.LoadMLFile(oFileInfo.FileStream, out sError);
                        if (m_oGlobalFile == null)
                        {
                            ShowError("Err04010103", sGlobalPath);
                            return false;
                        }

                        oFileInfo.MLFile = m_oGlobalFile;
                    }
                    else
                    {
                        // 通常時はそのまま使用する
                        m_oGlobalFile = oFileInfo.MLFile;
                        m_oGlobalStream = oFileInfo.FileStream;
                    }
                }
                else
                {
                    string sError = string.Empty;
                    // A first load uses the configured open mode with try-refer enabled; the
                    // stream stays open and is handed to the cache entry below.
                    if (!LoadMLFile(sGlobalPath, this.GlobalInfomationFileOpenMode, true, out m_oGlobalStream, out m_oGlobalFile, out sError))
                    {
                        ShowError("Err04010103", sGlobalPath);
                        return false;
                    }
                    m_oGlobalFileInfos.Add(new MLFileInfo(sGlobalPath, m_oGlobalFile, m_oGlobalStream));
                }
            }
            else
            {
                string sError = string.Empty;
                EnumMLFileFormat enteredFormat;
                if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                {
                    // A global file found in the ML component's shared list returns early and
                    // skips the version check below.
                    MLFileInfo fileInfo = MLComponentPrintInfo.GlobalHeadTailFileInfos.GetAndValidateMLFileInfo(sGlobalPath);
                    if (fileInfo != null)
                    {
                        m_sGlobalPath = sGlobalPath;
                        m_oGlobalFile = fileInfo.MLFile;
                        return true;
                    }
                }
                // Outside the shared cache the file is opened in Refer mode; on success its stream
                // remains open in m_oGlobalStream.
                if (!LoadMLFile(sGlobalPath, EnumOpenMode.Refer, false, out m_oGlobalStream, out m_oGlobalFile, out sError))
                {
                    ShowError("Err04010103", sGlobalPath);
                    return false;
                }

                // オブジェクト互換エラーチェック
                Enum.TryParse<EnumMLFileFormat>(m_oGlobalFile.CreatorProductName, out enteredFormat);

                int applicationFileVersion = MLFile.ApplicationFileVersion;
                int openFileVersion = m_oGlobalFile.FileVersion;

                if (enteredFormat == EnumMLFileFormat.MLV6)
                {
                    applicationFileVersion = MLFile.ApplicationFileVersionMLV6;
                    openFileVersion = m_oGlobalFile.MLFileVersion;
                }

                if (applicationFileVersion < openFileVersion && MLComponentPrintInfo != null && MLComponentPrintInfo.IsFileForwardCompatibleError)
                {
                    ShowError("Cmp00000062");
                    return false;
                }

                if (MLComponentPrintInfo != null && MLComponentPrintInfo.GlobalHeadTailFileInfos != null)
                {
                    // The ML component list holds the global file without a stream, so later runs
                    // fetch it through the lookup above.
                    MLComponentPrintInfo.GlobalHeadTailFileInfos.Add(new MLFileInfo(sGlobalPath, m_oGlobalFile, null));
                }
            }

            // グローバル情報ファイルのファイル名
            m_sGlobalPath = sGlobalPath;
            // GetFullPath and the input object updates read m_sGlobalPath, so they depend on this
            // step having succeeded.
            return true;
        }

        /// <summary>
        /// ﾚｲｱｳﾄﾀｲﾌﾟからﾚｲｱｳﾄﾌｧｲﾙのﾊﾟｽをﾛｰｶﾙ化して取得する。
        /// </summary>
        /// <param name="nLayoutType">ﾚｲｱｳﾄﾀｲﾌﾟ</param>
        /// <returns>ﾚｲｱｳﾄに対応したﾌｧｲﾙのﾊﾟｽ</returns>
        private string GetBasePathFromLayoutType(int nLayoutType)
        {
            // Layout type 0 maps to the layout path, 1 to the header path and 2 to the tail path;
            // any other value yields an empty string.
            switch (nLayoutType)
            {
                case 0: //988000:全体
                    return m_sLayoutPath;
                case 1: //988001:ヘッダー
                    return m_sHeadPath;
                case 2: //988002:テイル
                    return m_sTailPath;
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// レイアウトファイルを取得する。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ。</param>
        /// <returns>レイアウトファイル。</returns>
        private MLFile GetLayoutFile(int nLayoutType)
        {
            // This uses the same mapping as GetBasePathFromLayoutType; an unknown type, or a
            // header or tail that was never loaded, yields null.
            switch (nLayoutType)
            {
                case 0: //988000:全体
                    return m_oLayoutFile;
                case 1: //988001:ヘッダー
                    return m_oHeadFile;
                case 2: //988002:テイル
                    return m_oTailFile;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// テーブルファイルを取得する。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ。</param>
        /// <param name="bLocal">bLocal</param>
        /// <param name="sFilePath">ファイルパス。</param>
        /// <returns>テーブルファイル。</returns>
        private MLFile GetTableFile(int nLayoutType, bool bLocal, string sFilePath)
        {
            // The path is made absolute before the cache lookup, so the same table reached through
            // different relative paths shares one cache entry.
            sFilePath = GetFullPath(nLayoutType, bLocal, sFilePath);

            // すでに読み込んでいたら、そのMLFileを返す
            MLFileInfo oMLFileInfo = m_oGlobalTableFileInfos.GetAndValidateMLFileInfo(sFilePath);
            // A table already in the cache is returned without touching the disk.
            if (oMLFileInfo != null)
            {
                return oMLFileInfo.MLFile;
            }

            // 読み込んでいなかったらオープンして、読み込む
            FileStream oFileStream = null;
            try
            {
                string sError = string.Empty;
                MLFile oMLFile;
                // A missing or unreadable table gives null rather than an exception, and nothing
                // is cached, so the next call tries the disk again.
                if (!LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out oMLFile, out sError))
                {
                    return null;
                }

                // オブジェクト互換エラーチェック
                EnumMLFileFormat enteredFormat;

                Enum.TryParse<EnumMLFileFormat>(oMLFile.CreatorProductName, out enteredFormat);

                int applicationFileVersion = MLFile.ApplicationFileVersion;
                int openFileVersion = oMLFile.FileVersion;

                if (enteredFormat == EnumMLFileFormat.MLV6)
                {
                    applicationFileVersion = MLFile.ApplicationFileVersionMLV6;
                    openFileVersion = oMLFile.MLFileVersion;
                }

                if (applicationFileVersion < openFileVersion && MLComponentPrintInfo != null && MLComponentPrintInfo.IsFileForwardCompatibleError)
                {
                    // A table that is too new throws instead of returning null; the finally block
                    // still closes the stream, and nothing is cached.
                    throw new ApplicationException("Invalid TableFile Version");
                }

                // The table is cached without a stream because its stream is closed in the finally
                // block.
                m_oGlobalTableFileInfos.Add(new MLFileInfo(sFilePath, oMLFile, null));

                return oMLFile;
            }
            finally
            {
                if (oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// フルパスを取得する。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ。</param>
        /// <param name="bLocal">bLocal</param>
        /// <param name="sFilePath">ファイルパス。</param>
        /// <returns>フルパス。</returns>
        private string GetFullPath(int nLayoutType, bool bLocal, string sFilePath)
        {
            // Local paths are resolved against the file named by the layout type, and non-local
            // paths against m_sGlobalPath.
            string sBasePath = GetBasePathFromLayoutType(nLayoutType);
            if (bLocal)
            {
                sBasePath = GetBasePathFromLayoutType(nLayoutType);
            }
            else
            {
                sBasePath = m_sGlobalPath;
            }

            if (!Path.IsPathRooted(sFilePath))
            {
                sFilePath = LibString.GetRootedPathFromBasePath(sBasePath, sFilePath);
            }

            return sFilePath;
        }

        /// <summary>
        /// 照合情報テーブルファイルを取得する。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ。</param>
        /// <param name="sFilePath">ファイルパス。</param>
        /// <returns>照合情報テーブルファイル。</returns>
        private MLFile GetCheckTableFile(int nLayoutType, string sFilePath)
        {
            // Check tables are always resolved against the layout-type base path; there is no
            // global option here.
            string sBasePath = GetBasePathFromLayoutType(nLayoutType);

            if (!Path.IsPathRooted(sFilePath))
            {
                sFilePath = LibString.GetRootedPathFromBasePath(sBasePath, sFilePath);
            }

            // すでに読み込んでいたら、そのMLFileを返す
            MLFileInfo oMLFileInfo = m_oGlobalCheckTableFileInfos.GetAndValidateMLFileInfo(sFilePath);
            if (oMLFileInfo != null)
            {
                return oMLFileInfo.MLFile;
            }

            // 読み込んでいなかったらオープンして、読み込む
            FileStream oFileStream = null;
            try
            {
                string sError = string.Empty;
                MLFile oMLFile;
                // The flow from here on matches GetTableFile, but uses the separate check table
                // cache.
                if (!LoadMLFile(sFilePath, EnumOpenMode.Refer, false, out oFileStream, out oMLFile, out sError))
                {
                    return null;
                }

                // オブジェクト互換エラーチェック
                EnumMLFileFormat enteredFormat;

                Enum.TryParse<EnumMLFileFormat>(oMLFile.CreatorProductName, out enteredFormat);

                int applicationFileVersion = MLFile.ApplicationFileVersion;
                int openFileVersion = oMLFile.FileVersion;

                if (enteredFormat == EnumMLFileFormat.MLV6)
                {
                    applicationFileVersion = MLFile.ApplicationFileVersionMLV6;
                    openFileVersion = oMLFile.MLFileVersion;
                }

                if (applicationFileVersion < openFileVersion && MLComponentPrintInfo != null && MLComponentPrintInfo.IsFileForwardCompatibleError)
                {
                    throw new ApplicationException("Invalid CheckTableFile Version");
                }

                m_oGlobalCheckTableFileInfos.Add(new MLFileInfo(sFilePath, oMLFile, null));

                return oMLFile;
            }
            finally
            {
                if (oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        #endregion

        /// <summary>
        /// ローカル変数、オブジェクト情報を更新する。
        /// </summary>
        /// <returns>エラーがなければtrue。</returns>
        private bool UpdateMLFileSettings()
        {
            // Layout, header and tail are updated in that order, and the first failure stops the
            // rest.
            if (UpdateMLFileSettings(m_oLayoutFile, m_oGlobalFile) == false)
            {
                return false;
            }
            if (UpdateMLFileSettings(m_oHeadFile, m_oGlobalFile) == false)
            {
                return false;
            }
            if (UpdateMLFileSettings(m_oTailFile, m_oGlobalFile) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ローカル変数、オブジェクト情報を更新する。
        /// </summary>
        /// <param name="oLocal">ローカルファイル。</param>
        /// <param name="oGlobal">グローバルファイル。</param>
        /// <returns>成功可否。</returns>
        private bool UpdateMLFileSettings(MLFile oLocal, MLFile oGlobal)
        {
            // A missing header or tail counts as success, so callers can pass unset files.
            if (oLocal == null)
            {
                return true;
            }

            ArrayOfVariable oLocalVariables = (oLocal != null) ? oLocal.Variables : null;
            // Without a global file, objects are updated against the local variables and a null
            // global list.
            ArrayOfVariable oGlobalVariables = (oGlobal != null) ? oGlobal.Variables : null;
            // デザインオブジェクトの更新
            if (oLocal.DesignSettings != null)
            {
                if (oLocal.DesignSettings.FrontSettings != null
                    && oLocal.DesignSettings.FrontSettings.DesignObjects != null)
                {
                    // Design objects on the front side are bound to the local and global variables
                    // before their fonts are checked.
                    oLocal.DesignSettings.FrontSettings.DesignObjects.UpdateVariableSetting(oLocalVariables, oGlobalVariables);

                    foreach (DesignObject oDesignObject in oLocal.DesignSettings.FrontSettings.DesignObjects)
                    {
                        // A Windows font error is recovered only for ML component printing that
                        // allows alternative fonts; otherwise the method fails at that object, and
                        // the objects before it keep their updates.
                        if (oDesignObject.IsWindowsFontError)
                        {
                            // MLComponent印刷(ただし、FASTの場合は代替フォントが無いので)
                            if (IsMLComponent && m_oMLComponentPrintInfo.CanAlternativeFont)
                            {
                                //ML-cに限って、論のため用のフォントにする。
                                oDesignObject.WindowsFontRecovery();
                            }
                            else
                            {
                                ShowError("Err09020003", oDesignObject.Name);
                                return false;
                            }
                        }
                        // MLComponent印刷(ただし、FASTの場合は代替フォントが無いので)
                        // 実際の印刷では不要な文字データに対してリカバリを行う
                        if (oDesignObject.IsWindowsFontErrorOnNotUse)
                        {
                            // Font errors on data that printing does not use are always recovered,
                            // whatever the caller.
                            oDesignObject.WindowsFontRecovery();
                        }
                    }
                }
                if (oLocal.DesignSettings.BackSettings != null
                    && oLocal.DesignSettings.BackSettings.DesignObjects != null)
                {
                    // The back side gets the same variable binding and font handling as the front
                    // side.
                    oLocal.DesignSettings.BackSettings.DesignObjects.UpdateVariableSetting(
                        oLocalVariables, oGlobalVariables);

                    foreach (DesignObject oDesignObject in oLocal.DesignSettings.BackSettings.DesignObjects)
                    {
                        if (oDesignObject.IsWindowsFontError)
                        {
                            // MLComponent印刷(ただし、FASTの場合は代替フォントが無いので)
                            if (IsMLComponent && m_oMLComponentPrintInfo.CanAlternativeFont)
                            {
                                //ML-cに限って、論のため用のフォントにする。
                                oDesignObject.WindowsFontRecovery();
                            }
                            else
                            {
                                ShowError("Err09020003", oDesignObject.Name);
                                return false;
                            }
                        }
                        // MLComponent印刷(ただし、FASTの場合は代替フォントが無いので)
                        // 実際の印刷では不要な文字データに対してリカバリを行う
                        if (oDesignObject.IsWindowsFontErrorOnNotUse)
                        {
                            oDesignObject.WindowsFontRecovery();
                        }
                    }
                }
            }

            // 入力オブジェクトの更新
            if (oLocal.InputSettings != null && oLocal.InputSettings.InputObjects != null)
            {
                // Input objects also receive m_sGlobalPath, which LoadGlobalFile sets.
                oLocal.InputSettings.InputObjects.UpdateVariableSetting(oLocalVariables, m_sGlobalPath, oGlobalVariables);
            }
            return true;
        }

        /// <summary>
        /// カラーデザイン設定を設定する。
        /// </summary>
        private void UpdateColorDesignSettings()
        {
            // プリンタデバイス設定を変更するのはカラープリンタデバイスのみ
            if (m_oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
            {
                // Only color printer layouts have their design settings converted here.
                return;
            }

            // ファイル出力の場合、カラーデザイン情報の更新処理は実施しない。
            if (m_bIsOutputFile == true)
            {
                // File output keeps the layout's design settings unchanged.
                return;
            }

            // カラーデザイン印刷時のデザイン情報を保持する
            m_oOriginalColorLayDesign = m_oLayoutFile.DesignSettings.Clone() as DesignSettings;

            System.Drawing.Printing.PrinterSettings oPrinterSettings = null;

            // 初回作成の場合は、カレントドライバー設定からの設定と作成し、それ以外は作成済みの情報から設定する
            if (m_oLayoutFile.DesignSettings.OutputPrintTicket == null)
            {
                // The first run builds printer settings from the current driver and stores a print
                // ticket in the design settings; later runs rebuild the settings from that ticket.
                // The restore copy was taken before the ticket was stored, so restoring also
                // removes it.
                oPrinterSettings =
                    m_oLayoutFile.DesignSettings.CreateOutputPrinterSettings(m_sPrinterName,
                        this.m_oPrinterManager.GetDriverName(m_sPrinterName));

                // プリントチケットを作って保持する
                m_oLayoutFile.DesignSettings.OutputPrintTicket = m_oPrinterManager.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
            }
            else
            {
                //プリンター情報から解像度設定を作る
                oPrinterSettings = m_oPrinterManager.ConvertPrintTicketToPrinterSettigns(m_sPrinterName, m_oLayoutFile.DesignSettings.OutputPrintTicket);
            }

            //プリンタ情報
            PrinterInfo oPrinterInfo = m_oPrinterManager.Printers[m_sPrinterName].PrinterInfo;

            //DPMの取得
            int nDot = oPrinterSettings.DefaultPageSettings.PrinterResolution.X;
            // The resolution is in dots per inch, and dividing by 25.4 mm per inch gives dots per
            // millimetre rounded to two places, e.g. 203 gives 7.99, 305 gives 12.01 and 609 gives
            // 23.98.
            double dDPM = Math.Round((nDot / 25.4), 2);

            //作り変えたプリンタ設定値をDLLに渡す  GDIのdpm情報を作成
            m_oPrinterManager.UpdatePrinterDriverDpm(oPrinterSettings.PrinterName, dDPM);

            //カラー印刷でコマンド通り印刷できない解像度の場合、位置補正処理を行う。
            switch (nDot)
            {
                // Only these three resolutions turn on position correction; the flag is never set
                // back to false here.
                case 203:
                case 305:
                case 609:    //256-composite以外のカラープリンタの解像度

                    //コマンド通りに印刷されない解像度の場合、GDI印刷位置をコマンド印刷位置に補正する。
                    m_bIsSizeRevisionOnColorPrint = true;
                    break;
                default:
                    break;
            }


            //置き換える前のレイアウト情報を渡す為
            List<string> oMessage = null;
            // The header and tail are converted with the layout's variables, not their own.
            ArrayOfVariable oVariables = m_oLayoutFile.Variables;


            // Each file's design settings are converted to the printer driver's layout, and then
            // its printer driver is updated with the same printer settings.
            m_oLayoutFile.DesignSettings.PrinterModel = m_sPrinterName;
            //仮情報位置を補正したデザイン情報(伝達用)
            Design.Library.ConvertPrinterDriverLayoutParameter(m_oLayoutFile.DesignSettings,
                m_oLayoutFile.DesignSettings.LayoutOriginalDpm,
                false, oPrinterInfo,
                oPrinterSettings,
                m_oPrinterManager.Fonts,
                true,
                GetDummyString,
                oVariables,
                true,
                m_oLayoutFile,
                ref oMessage,
                true);//PackedFontsで可変印刷もウインドウズフォントを含む。


            //ここでもrpp変更すればマルチの修正も入る
            m_oLayoutFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings,
                this.m_oPrinterManager.GetDriverName(m_sPrinterName), true);

            // The header gets its own restore copy before it is converted.
            if (m_oHeadFile != null)
            {
                m_oOriginalColorHeadDesign = m_oHeadFile.DesignSettings.Clone() as DesignSettings;

                m_oHeadFile.DesignSettings.PrinterModel = m_sPrinterName;
                Design.Library.ConvertPrinterDriverLayoutParameter(m_oHeadFile.DesignSettings,
                                    m_oHeadFile.DesignSettings.LayoutOriginalDpm, false,
                                    oPrinterInfo, oPrinterSettings, m_oPrinterManager.Fonts, true,
                                    GetDummyString, oVariables, true, m_oHeadFile, ref oMessage, true);
                m_oHeadFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings,
                    this.m_oPrinterManager.GetDriverName(m_sPrinterName), true);
            }

            // A tail that is the same object as the header is skipped, so one file is never
            // converted twice.
            if (m_oTailFile != null && (!ReferenceEquals(m_oTailFile, m_oHeadFile)))
            {
                m_oOriginalColorTailDesign = m_oTailFile.DesignSettings.Clone() as DesignSettings;
                m_oTailFile.DesignSettings.PrinterModel = m_sPrinterName;
                Design.Library.ConvertPrinterDriverLayoutParameter(m_oTailFile.DesignSettings,
                                    m_oTailFile.DesignSettings.LayoutOriginalDpm, false,
                                    oPrinterInfo, oPrinterSettings, m_oPrinterManager.Fonts, true,
                                    GetDummyString, oVariables, true, m_oTailFile, ref oMessage, true);
                m_oTailFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings,
                    this.m_oPrinterManager.GetDriverName(m_sPrinterName), true);
            }
        }

        /// <summary>
        /// カラーデザイン設定情報を元に戻す。
        /// </summary>
        private void RestoreColorDesignSettings()
        {
            // Each saved copy replaces the file's design settings only when both the copy and the
            // file exist.
            if (m_oOriginalColorLayDesign != null && m_oLayoutFile != null)
            {
                m_oLayoutFile.DesignSettings = m_oOriginalColorLayDesign;
            }
            // The saved copies are always cleared, so a second restore without a new update does
            // nothing.
            m_oOriginalColorLayDesign = null;

            if (m_oOriginalColorHeadDesign != null && m_oHeadFile != null)
            {
                m_oHeadFile.DesignSettings = m_oOriginalColorHeadDesign;
            }
            m_oOriginalColorHeadDesign = null;

            if (m_oOriginalColorTailDesign != null && m_oTailFile != null)
            {
                m_oTailFile.DesignSettings = m_oOriginalColorTailDesign;
            }
            m_oOriginalColorTailDesign = null;
        }
        #endregion


    }

}
