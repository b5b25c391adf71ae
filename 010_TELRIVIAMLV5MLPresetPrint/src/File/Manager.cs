/*
 * Manages the preset files that this print application keeps open and the other files they refer
 * to. OpenOnStartup opens every enabled preset layout file, then every enabled sort file, through
 * OpenFile. Each one becomes a PresetPrintFileResource keyed by its upper-cased path, and its data
 * records are appended to the shared MasterRecords list. Lookups such as GetReferFile,
 * SetReferFile and OpenEditMode try these preset resources first, then a cache of other loaded
 * files, then the disk. ChangeCurrentMLFile picks which resource the MLFile, MLEdit and FilePath
 * properties expose. Close saves any resource marked as edited before disposing them all.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.FontRecovery.UI.Dialog;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetPrint;
using TELRIVIA.MLV5.MLPresetPrint.Windows.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using SATOLIB = TELRIVIA.MLV5.Common;
using FILELIB = TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLPresetPrint.File
{
    public class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
    {
        /// <summary>
        /// Set once Dispose(bool) has run, so a second Dispose or the finalizer does no work.
        /// </summary>
        private bool m_bIsDisposed;
        /// <summary>
        /// The resource picked by ChangeCurrentMLFile; null means no current file, and the
        /// file-related properties then return null, empty or -1.
        /// </summary>
        private PresetPrintFileResource m_oCurrentFileResource;
        /// <summary>
        /// Field settings of the most recent file opened by OpenFile; each successful open
        /// overwrites it.
        /// </summary>
        private FieldSettings m_oFieldSettings;
        /// <summary>
        /// Whether the status bar was visible when saving began, so UpdateSavingFileStatus can
        /// restore that state when saving ends.
        /// </summary>
        private bool m_bOldIsShowStatusBar;
        /// <summary>
        /// Open preset resources keyed by ParseComparedFilePath, so "c:\a\b" and "C:\A\B" share the
        /// key "C:\A\B". DisposePresetFileResources sets this to null, after which OpenState
        /// reports Closed and every lookup by path fails.
        /// </summary>
        private SortedList<string, PresetPrintFileResource> m_oPresetFileResources = new SortedList<string, PresetPrintFileResource>();
        /// <summary>
        /// Cache of files loaded by GetReferFile that are not preset resources; later calls for the
        /// same path reuse the entry.
        /// </summary>
        private ArrayOfMLFileInfo m_oReferFiles = new ArrayOfMLFileInfo();
        /// <summary>
        /// Records from the data files of every opened preset, added by each OpenFile call in turn
        /// rather than replaced.
        /// </summary>
        private ArrayOfReserveRecord m_oMasterRecords = new ArrayOfReserveRecord();
        public Manager()
        {
            m_bIsDisposed = false;
            // Stays false until Initialize succeeds.
            base.IsInitialized = false;
        }
        ~Manager()
        {
            Dispose(false);
        }
        #region "Properties"
        public override bool IsOpened
        {
            // Opened whenever the preset dictionary exists, even when it holds no entries.
            get { return this.OpenState != FILELIB.EnumOpenState.Closed; }
        }
        public override FILELIB.EnumOpenState OpenState
        {
            get
            {
                // Never reports an editable state: any live dictionary counts as opened for
                // reference only.
                if (m_oPresetFileResources == null)
                {
                    return FILELIB.EnumOpenState.Closed;
                }
                else
                {
                    return FILELIB.EnumOpenState.OpenedReferOnly;
                }
            }
        }
        public override string FilePath
        {
            get
            {
                if (m_oCurrentFileResource == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_oCurrentFileResource.MLFilePath;
                }
            }
        }
        public override EnumFileType FileType
        {
            get
            {
                if (this.MLFile == null)
                {
                    // No current file yields -1, a value outside the named members of the enum.
                    return (EnumFileType)(-1);
                }
                else
                {
                    return this.MLFile.FileType;
                }
            }
        }

        public override string Folder
        {
            get
            {
                string sFilePath = this.FilePath;

                // An empty path would make Path.GetDirectoryName fail, so an empty folder is
                // returned instead.
                if (!string.IsNullOrEmpty(sFilePath))
                {
                    return Path.GetDirectoryName(sFilePath);
                }
                return string.Empty;
            }
        }
        public override FILELIB.Data.MLFile MLFile
        {
            get
            {
                if (m_oCurrentFileResource == null)
                {
                    return null;
                }
                else
                {
                    return m_oCurrentFileResource.MLFile;
                }
            }
        }
        public MLEdit MLEdit
        {
            get
            {
                if (m_oCurrentFileResource == null)
                {
                    return null;
                }
                else
                {
                    return m_oCurrentFileResource.MLEdit;
                }
            }
        }
        public override FILELIB.Data.MLFile GlobalFile
        {
            get
            {
                // Only a layout file that names a global information file has one; every other
                // case returns null.
                if (this.MLFile == null)
                {
                    return null;
                }
                else if (this.MLFile.FileType != EnumFileType.Layout)
                {
                    return null;
                }
                else if (string.IsNullOrEmpty(this.MLFile.DesignSettings.GlobalInformationFile))
                {
                    return null;
                }
                else
                {
                    FILELIB.Data.MLFile oGlobalFile;
                    string sError;
                    // The stored name is turned into a load path by the base class and then
                    // fetched through the preset, cache and disk lookup; the error text is
                    // dropped, so a failed load just returns null.
                    oGlobalFile = this.GetReferFile(this.GetLoadSaveFilePath(this.MLFile.DesignSettings.GlobalInformationFile), out sError);

                    return oGlobalFile;
                }
            }
        }
        /// <summary>
        /// Comes from the current resource and so follows ChangeCurrentMLFile, unlike
        /// FieldSettings, which holds whatever the last opened file set.
        /// </summary>
        public FieldSettings PresetDataFieldSettings
        {
            get
            {
                if (m_oCurrentFileResource == null)
                {
                    return null;
                }
                else
                {
                    return m_oCurrentFileResource.FieldSettings;
                }
            }
        }
        public FieldSettings FieldSettings
        {
            get { return m_oFieldSettings; }
        }
        public ArrayOfReserveRecord MasterRecords
        {
            get { return m_oMasterRecords; }
        }
        protected override string RecentFilePath
        {
            get { return Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetPrint.RecentFiles.xml"); }
        }
        protected override string InitialFolderFilePath
        {
            get { return Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetPrint.InitialFolder.xml"); }
        }
        protected override Version InitialFolderAppVersion
        {
            get { return new Version(1, 0, 0, 0); }
        }
        protected override string SavingFilePath
        {
            get;
            set;
        }
        protected override string SavingFolder
        {
            get
            {
                try
                {
                    // Null or empty means no file is being saved, and a null folder is returned.
                    if (string.IsNullOrEmpty(this.SavingFilePath))
                    {
                        return null;
                    }
                    return Path.GetDirectoryName(SavingFilePath);
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion

        #region "Functions"
        public void Dispose()
        {
            Dispose(true);

            // Resources are already released here, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        public override bool Initialize(out string sError)
        {
            bool bSuccess;

            // The base initialization must succeed before the save-status callback is wired up and
            // the manager is marked initialized.
            bSuccess = base.Initialize(out sError);

            if (!bSuccess)
            {
                return false;
            }

            // The base class calls this action with true when saving starts and false when it
            // ends, which drives the status bar text.
            UpdateSavingFileStatusAction = UpdateSavingFileStatus;

            base.IsInitialized = true;

            return true;
        }
        /// <summary>
        /// 起動時にフォルダから設定されたプリセットデータファイルを読込みます。
        /// </summary>
        public EnumResult OpenOnStartup()
        {
            EnumResult eResult;
            string sError;
            EnumFileType eFileType;
            PresetMLFile oPresetMLFile;
            bool bAllowForwardCompatible;
            bool bAllowFollbackFont;

            // Starts as Error so that an exception before the end leaves a non-OK result, and the
            // finally block then disposes whatever was opened.
            eResult = EnumResult.Error;
            sError = string.Empty;
            // Both flags are passed by ref to every OpenFile call, so consent given for one file
            // carries over to the files opened after it.
            bAllowForwardCompatible = false;
            bAllowFollbackFont = false;

            try
            {
                eFileType = EnumFileType.Layout;
                // Layout files are opened before sort files.
                foreach (PresetMLFile oPresetMLFile_loopVariable in TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetSettings.PresetLayoutFiles)
                {
                    oPresetMLFile = oPresetMLFile_loopVariable;
                    try
                    {
                        eResult = OpenFile(eFileType, oPresetMLFile, ref bAllowForwardCompatible, ref bAllowFollbackFont);
                        // A Cancel or Error from one file stops the whole startup at once; the
                        // finally below then disposes every resource opened so far.
                        if (eResult != EnumResult.OK)
                        {
                            return eResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from one file is logged and the loop moves on to the next
                        // file, so one unreadable file does not stop the others from loading.
                        HandleException(ex, false);
                    }
                    finally
                    {
                        // Shows the splash screen again after each file if it is no longer active.
                        if (!DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                        {
                            DevExpress.Xpf.Core.DXSplashScreen.Show<MLSplashScreenWindow>(WindowStartupLocation.CenterScreen);
                        }
                    }
                }

                eFileType = EnumFileType.Sort;
                foreach (PresetMLFile oPresetMLFile_loopVariable in TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetSettings.PresetSortFiles)
                {
                    oPresetMLFile = oPresetMLFile_loopVariable;
                    try
                    {
                        eResult = OpenFile(eFileType, oPresetMLFile, ref bAllowForwardCompatible, ref bAllowFollbackFont);
                        if (eResult != EnumResult.OK)
                        {
                            return eResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, false);
                    }
                    finally
                    {
                        if (!DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                        {
                            DevExpress.Xpf.Core.DXSplashScreen.Show<MLSplashScreenWindow>(WindowStartupLocation.CenterScreen);
                        }
                    }
                }

                // Even when every file opened, startup fails if no data records were loaded from
                // any of them.
                if (m_oMasterRecords.Count < 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(Common.Preset.StringResource.MessageBoxText.AllPresetDataCountIsZero);

                    return EnumResult.Cancel;
                }

                eResult = EnumResult.OK;

                return eResult;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
                eResult = EnumResult.Error;
                return eResult;
            }
            finally
            {
                // Any non-OK result, including Cancel, releases all preset resources, so a failed
                // startup leaves no files open.
                if (eResult != EnumResult.OK)
                {
                    DisposePresetFileResources();
                }
            }
        }
        public EnumResult Close()
        {
            try
            {
                foreach (KeyValuePair<string, PresetPrintFileResource> oItem in m_oPresetFileResources)
                {
                    string sKey = oItem.Key;
                    PresetPrintFileResource oResource = oItem.Value;

                    // Only resources marked by UpdateIsEditingMLFile are written back.
                    if (oResource.IsEditingMLFile)
                    {
                        EnumResult eResult = this.SaveMLFile(oResource);
                        if (eResult != EnumResult.OK)
                        {
                            // A Cancel or Error from saving returns at once, before disposal, so
                            // every resource stays open and Close can be tried again.
                            return eResult;
                        }
                    }
                }
                DisposePresetFileResources();

                // Cleared so the saving folder reports null once nothing is open.
                this.SavingFilePath = string.Empty;

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
                return EnumResult.Error;
            }
        }
        public void UpdateIsEditingMLFile()
        {
            // Marks the current resource so that Close saves it; with no current file the call
            // does nothing.
            if (IsOpened && m_oCurrentFileResource != null)
            {
                m_oCurrentFileResource.IsEditingMLFile = true;
            }
        }
        /// <summary>
        /// 参照ファイルを表現するMLFileオブジェクトを取得します。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public override FILELIB.Data.MLFile GetReferFile(string sFilePath)
        {
            string sError;

            return this.GetReferFile(sFilePath, out sError);
        }
        /// <summary>
        /// 参照ファイルを表現するMLFileオブジェクトを取得します。
        /// プリセット配下のファイルではない場合は、ファイルから読込んで保持します。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public FILELIB.Data.MLFile GetReferFile(string sFilePath, out string sError)
        {
            PresetPrintFileResource oResource;
            MLFileInfo oReferFileInfo;
            FILELIB.Data.MLFile oReferFile;
            FileStream oFileStream;

            sError = string.Empty;

            // プリセット配下のファイルの場合
            if (this.GetPresetFileResource(sFilePath, out oResource))
            {
                return oResource.MLFile;
            }

            oReferFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);
            if (oReferFileInfo != null)
            {
                return oReferFileInfo.MLFile;
            }

            // A missing file returns null with a not-found message in sError and adds nothing to
            // the cache.
            if (!System.IO.File.Exists(sFilePath))
            {
                sError = FILELIB.StringResource.MessageBoxText.GetReferFileNotFound(sFilePath);
                return null;
            }

            oReferFile = null;
            // The file is opened in refer mode, and the stream is closed in the finally below
            // whether or not loading succeeds, so the returned object holds no open stream.
            oFileStream = FILELIB.Library.OpenMLFile(sFilePath, FILELIB.EnumOpenMode.Refer, out sError);
            if (oFileStream == null)
            {
                return null;
            }

            try
            {
                oReferFile = FILELIB.Library.LoadMLFile(oFileStream, out sError);
                if (oReferFile == null)
                {
                    return null;
                }
            }
            finally
            {
                FILELIB.Library.CloseMLFile(oFileStream);
            }

            // A file written by a newer format than this application supports is still returned
            // and cached; the only effect is a warning entry added to the shared error list. For
            // MLV6 files MLFileVersion is compared, for MLV5 files FileVersion.
            if (oReferFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString()
                && oReferFile.MLFileVersion > FILELIB.Data.MLFile.ApplicationFileVersionMLV6
                || oReferFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString()
                && oReferFile.FileVersion > FILELIB.Data.MLFile.ApplicationFileVersion)
            {
                TELRIVIA.MLV5.MLPresetPrint.Manager.Error.Add("Wrn00000001", sFilePath);
            }

            // Cached so that later calls for this path take the earlier branch and do not read the
            // disk again.
            m_oReferFiles.Add(new MLFileInfo(sFilePath, oReferFile, null));

            return oReferFile;
        }
        /// <summary>
        /// 参照ファイルを表現するMLFileオブジェクトを置き換えます。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="oMLFile"></param>
        /// <returns></returns>
        public override bool SetReferFile(string sFilePath, FILELIB.Data.MLFile oMLFile)
        {
            PresetPrintFileResource oResource;
            MLFileInfo oReferFileInfo;

            // プリセット配下のファイルの場合
            if (this.GetPresetFileResource(sFilePath, out oResource))
            {
                // Replaces the object held by the preset resource, so GetReferFile and MLFile
                // return the new object from now on.
                oResource.MLFile = oMLFile;
                return true;
            }

            oReferFileInfo = m_oReferFiles.GetAndValidateMLFileInfo(sFilePath);
            if (oReferFileInfo != null)
            {
                oReferFileInfo.MLFile = oMLFile;
                return true;
            }

            // A path that is neither a preset resource nor already cached is not loaded; the call
            // just reports false.
            return false;
        }
        public override FILELIB.EnumLoadResult LoadReferFiles()
        {
            // Reports success without loading anything; referred files are loaded on demand by
            // GetReferFile.
            return FILELIB.EnumLoadResult.OK;
        }
        /// <summary>
        /// 現在のファイルを切り替えます。
        /// </summary>
        /// <param name="MLFilePath"></param>
        public void ChangeCurrentMLFile(string MLFilePath)
        {
            PresetPrintFileResource oResource;

            // Choosing the file that is already current does nothing, and input settings are not
            // refreshed.
            if (FILELIB.Library.EqualsFilePath(this.FilePath, MLFilePath))
            {
                return;
            }

            // A path that is not an open preset clears the current file and the saving path rather
            // than leaving the old file current.
            if (!this.GetPresetFileResource(MLFilePath, out oResource))
            {
                m_oCurrentFileResource = null;
                this.SavingFilePath = string.Empty;
            }
            else
            {
                m_oCurrentFileResource = oResource;
                this.SavingFilePath = MLFilePath;
            }

            // Input settings are rebuilt for the new current file, including when it was just
            // cleared.
            TELRIVIA.MLV5.MLPresetPrint.Manager.Input.UpdateInputSettings();
        }
        /// <summary>
        /// レイアウトファイルを表現するMLFileオブジェクトを取得します。
        /// 対象となるファイルがレイアウトファイルではない場合はnullを返却します
        /// </summary>
        /// <returns></returns>
        public FILELIB.Data.MLFile GetCurrentLayoutFile()
        {
            if (MLFile == null)
            {
                return null;
            }

            switch (MLFile.FileType)
            {
                case EnumFileType.Layout:
                    return MLFile;
                // For a sort file, the layout comes from the record focused in the preset data
                // view; with no focused layout path the result is null.
                case EnumFileType.Sort:
                    string sLayoutFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
                    if (string.IsNullOrEmpty(sLayoutFilePath))
                    {
                        return null;
                    }
                    return TELRIVIA.MLV5.MLPresetPrint.Manager.File.GetReferFile(sLayoutFilePath);
                default:
                    return null;
            }
        }
        /// <summary>
        /// ファイルを編集モードで開いて、全てのオブジェクトを読込んでいなMLFileオブジェクトを返却します。
        /// 参照ファイルによっては、ファイル内のオブジェクトを全て表現したMLFileオブジェクトが必要な場合に使用してください。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="oFileStream"></param>
        /// <param name="bAllowDisposeFileStream">この値がfalseの場合は、返却値のFileStreamをDisposeしてはいけません</param>
        /// <param name="oMLFile"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public override bool OpenEditMode(string sFilePath, out FileStream oFileStream, out bool bAllowDisposeFileStream, out FILELIB.Data.MLFile oMLFile, out string sError, out OpenEditModeError eError)
        {
            PresetPrintFileResource oResource;
            bool bSuccess;


            // プリセット配下のファイルの場合は、開いているFileStreamを返却する
            if (this.GetPresetFileResource(sFilePath, out oResource))
            {
                oFileStream = oResource.MLFileStream;
                bAllowDisposeFileStream = false;
                oMLFile = oResource.MLFile;
                sError = string.Empty;
                eError = OpenEditModeError.OK;
                return true;
            }

            // Any other path goes to the base class, which opens the file itself and reports
            // through bAllowDisposeFileStream whether the caller must dispose the stream.
            bSuccess = base.OpenEditMode(sFilePath, out oFileStream, out bAllowDisposeFileStream, out oMLFile, out sError, out eError);

            return bSuccess;
        }
        #endregion

        #region 結合順序設定用処理
        /// <summary>
        /// 結合順序設定するレイアウトを開きます。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="oFileStream"></param>
        /// <param name="oMLFile"></param>
        /// <returns></returns>
        public EnumResult OpenSortedLayout(out string sLayoutFilePath, out FileStream oLayoutFileStream, out bool bAllowDisposeFileStream, out FILELIB.Data.MLFile oLayoutFile)
        {
            EnumResult eResult;
            string sAttribute;

            // Starts as Error so the finally block closes the stream if an exception escapes
            // before the checks pass.
            eResult = EnumResult.Error;
            sLayoutFilePath = string.Empty;
            oLayoutFileStream = null;
            bAllowDisposeFileStream = true;
            oLayoutFile = null;

            try
            {
                // The layout to reorder is the one named by the record currently focused in the
                // preset data view.
                sLayoutFilePath = TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
                string sError;
                OpenEditModeError eError = OpenEditModeError.OK;

                if (!this.OpenEditMode(sLayoutFilePath, out oLayoutFileStream, out bAllowDisposeFileStream, out oLayoutFile, out sError, out eError))
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetOpenFileFailed(sLayoutFilePath, sError));
                    eResult = EnumResult.Error;
                    return eResult;
                }
                // The file opened but is not a layout, which is an error.
                if (oLayoutFile.FileType != EnumFileType.Layout)
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetLayoutMismatch(sLayoutFilePath));
                    eResult = EnumResult.Error;
                    return eResult;
                }

                // The layout must also be allowed in the edition the application is running;
                // sAttribute carries the message shown when it is not.
                if (!oLayoutFile.DovalidateEditionFileType(TELRIVIA.MLV5.MLPresetPrint.Manager.App.OperateEdition, out sAttribute))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sAttribute);
                    eResult = EnumResult.Error;
                    return eResult;
                }

                eResult = EnumResult.OK;
                return eResult;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                eResult = EnumResult.Error;
                return eResult;
            }
            finally
            {
                // On any failure, the stream opened above is closed here so a failed open leaves
                // nothing open; on success the caller receives it.
                if (eResult != EnumResult.OK && oLayoutFileStream != null)
                {
                    FILELIB.Library.CloseMLFile(oLayoutFileStream);
                }
            }
        }
        /// <summary>
        /// 結合順序調整したレイアウトを保存します。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="oFileStream"></param>
        /// <param name="oMLFile"></param>
        /// <returns></returns>
        public EnumResult SaveSortedLayout(string sFilePath, FileStream oFileStream, FILELIB.Data.MLFile oMLFile)
        {
            try
            {
                PresetPrintFileResource oResource;
                bool bSuccess;
                string sError;

                // プリセット配下のファイルの場合
                if (this.GetPresetFileResource(sFilePath, out oResource))
                {
                    oResource.MLFile = oMLFile;
                    oResource.SaveMLFile();

                    return EnumResult.OK;
                }

                // Any other file is written partially to the caller's stream, which this method
                // does not close.
                bSuccess = FILELIB.Library.SaveMLFilePartially(oFileStream, oMLFile, out sError) == FILELIB.EnumSaveResult.OK;
                if (!bSuccess)
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(sError));
                    return EnumResult.Error;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(ex.Message));
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 結合順序調整したレイアウトを保存します。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="oFileStream"></param>
        /// <param name="oMLFile"></param>
        /// <returns></returns>
        public EnumResult SaveSortedLayoutDetach(string sFilePath, FileStream oFileStream, FILELIB.Data.MLFile oMLFile, FILELIB.Data.MLFile oBackupMLFile)
        {
            try
            {
                PresetPrintFileResource oResource;


                FILELIB.Data.MLFileSettings oTempPrintingInfo;

                //印刷情報をファイルから分離する
                if (TELRIVIA.MLV5.MLPresetPrint.Manager.File.DetachPrintingInfo(oMLFile, sFilePath, out oTempPrintingInfo) != EnumResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(""));
                    return EnumResult.Error;
                }

                //既定のプリンタ
                oMLFile.DefaultPrinter = oBackupMLFile.DefaultPrinter;
                //クラウドプリンタ
                oMLFile.CloudPrinterName = oBackupMLFile.CloudPrinterName;
                oMLFile.CloudPrinterDeviceName = oBackupMLFile.CloudPrinterDeviceName;
                oMLFile.CloudPrinterDeviceID = oBackupMLFile.CloudPrinterDeviceID;
                //印刷先の設定
                oMLFile.PrintDestination = oBackupMLFile.PrintDestination;
                oMLFile.CloudPrinterGroupID = oBackupMLFile.CloudPrinterGroupID;
                oMLFile.CloudPrinterGroupFilter = oBackupMLFile.CloudPrinterGroupFilter;
                oMLFile.CloudPrinterGroupName = oBackupMLFile.CloudPrinterGroupName;


                // プリセット配下のファイルの場合
                if (this.GetPresetFileResource(sFilePath, out oResource))
                {
                    oResource.MLFile = oMLFile;
                    oResource.SaveMLFile();

                    return EnumResult.OK;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(Common.Print.StringResource.MessageBoxText.GetSaveFailed(ex.Message));
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// レイアウトの設定を変更できるかどうかを判断します。
        /// </summary>
        /// <returns></returns>
        public bool CanModifyLayoutSettings()
        {
            // Each check returns false as soon as a needed object is missing or the application is
            // not in its default status; only a current layout file, found directly or through the
            // focused sort record, allows changes.
            if (TELRIVIA.MLV5.MLPresetPrint.Manager.App == null)
            {
                return false;
            }

            if (TELRIVIA.MLV5.MLPresetPrint.Manager.App.ApplicationStatus != TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default)
            {
                return false;
            }

            if (TELRIVIA.MLV5.MLPresetPrint.Manager.Preset == null)
            {
                return false;
            }

            if (TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.PresetDataViewModel == null)
            {
                return false;
            }

            if (GetCurrentLayoutFile() == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 任意のプリセットデータファイルに対する項目情報を返します。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public FieldSettings GetFieldSettings(string sFilePath)
        {
            PresetPrintFileResource oResource;

            // A path that is not an open preset returns null.
            bool bGetOK = GetPresetFileResource(sFilePath, out oResource);
            if (!bGetOK)
                return null;

            return oResource.FieldSettings;
        }

        #region "Private functions"
        /// <summary>
        /// Matches by the upper-cased path, so lookups ignore case; once the dictionary has been
        /// disposed every lookup returns false.
        /// </summary>
        public bool GetPresetFileResource(string PresetMLFilePath, out PresetPrintFileResource FileResource)
        {
            FileResource = null;

            if (m_oPresetFileResources == null)
            {
                return false;
            }

            string sFilePath = this.ParseComparedFilePath(PresetMLFilePath);
            if (m_oPresetFileResources.ContainsKey(sFilePath))
            {
                FileResource = m_oPresetFileResources[sFilePath];
                return true;
            }

            return false;
        }
        private void Dispose(bool bDisposing)
        {
            if (m_bIsDisposed) return;

            // The preset resources are released only on an explicit Dispose; the finalizer path
            // just sets the flag.
            if (bDisposing)
            {
                if (m_oPresetFileResources != null)
                {
                    DisposePresetFileResources();
                }
            }

            m_bIsDisposed = true;
        }
        private void DisposePresetFileResources()
        {
            string sKey = string.Empty;

            if (m_oPresetFileResources == null)
            {
                return;
            }

            // Entries are taken one at a time from the front and removed after disposal, which
            // avoids changing the dictionary while a foreach is enumerating it.
            while (true)
            {
                if (m_oPresetFileResources == null)
                {
                    break;
                }
                else if (m_oPresetFileResources.Count < 1)
                {
                    // When empty, the dictionary itself is set to null, which makes OpenState
                    // report Closed.
                    m_oPresetFileResources = null;
                    break;
                }

                KeyValuePair<string, PresetPrintFileResource> oResourceKeyValue = m_oPresetFileResources.First();
                string sResourceKey = oResourceKeyValue.Key;

                try
                {
                    // A failure to dispose one resource is swallowed so the rest are still
                    // disposed and removed.
                    oResourceKeyValue.Value.Dispose();
                }
                catch
                {
                    // dispose error.
                }

                m_oPresetFileResources.Remove(sResourceKey);
            }
        }
        /// <summary>
        /// ファイルパスのパス文字列を比較するために使用される文字列を返します。
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        private string ParseComparedFilePath(string FilePath)
        {
            // A null or empty path maps to the empty string, so such paths all share one key.
            if (string.IsNullOrEmpty(FilePath))
            {
                return string.Empty;
            }
            else
            {
                // Upper-casing is the only normalization; two spellings of the same file, such as
                // a relative and an absolute path, still give different keys.
                return FilePath.ToUpper();
            }
        }
        /// <summary>
        /// プリセットデータを開きます。
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        /// <remarks>すでに同じファイルパスのプリセットデータを開いている場合は、Successを返します。</remarks>
        private EnumResult OpenFile(EnumFileType FileType, PresetMLFile PresetMLFile, ref bool AllowForwardCompatible, ref bool AllowFollbackFont)
        {
            string sFilePath;
            string sKey;
            PresetPrintFileResource oResource;
            ArrayOfVariable oReferVariables;
            ArrayOfVariable oMasterVariables;
            string sHasGlocalMasterFilePath = string.Empty;
            bool bUsedWindowsFont;
            bool bRecoveryWindowsFont;
            IEnumerable<SATOLIB.Design.Data.DesignObject> oErrorObjects;
            IEnumerable<SATOLIB.Input.Data.InputObject> oErrorInputObjects;
            FILELIB.Data.MLFile oMasterMLFile;
            string sError;

            sFilePath = string.Empty;

            // A disabled preset file is skipped and reported as success, so it neither stops
            // startup nor adds records.
            if (!PresetMLFile.IsEnabled)
            {
                return EnumResult.OK;
            }

            sKey = ParseComparedFilePath(PresetMLFile.MLFilePath);
            // A path already open, in any letter case, is not opened a second time.
            if (m_oPresetFileResources.ContainsKey(sKey))
            {
                return EnumResult.OK;
            }

            oResource = new PresetPrintFileResource(PresetMLFile.MLFilePath, FileType);
            oResource.OpenMLFile();
            // Any exception from opening or loading propagates to the caller before the resource
            // is added to the dictionary.
            oResource.LoadMLFile();

            oReferVariables = oResource.MLFile.Variables;
            oMasterVariables = null;

            // If the input objects use global data, the master file named in the design settings
            // supplies extra variables; a relative name is resolved against this preset file's own
            // path.
            if (oResource.MLFile.InputSettings.InputObjects.HasGlocal())
            {
                sHasGlocalMasterFilePath = oResource.MLFile.DesignSettings.GlobalInformationFile;
                if (!Path.IsPathRooted(sHasGlocalMasterFilePath))
                {
                    sHasGlocalMasterFilePath = LibString.GetRootedPathFromBasePath(oResource.MLFilePath, sHasGlocalMasterFilePath);
                }

                oMasterMLFile = null;
                oMasterMLFile = GetReferFile(sHasGlocalMasterFilePath, out sError);
                // If the master file cannot be loaded, the master variables stay null and the
                // update below runs with this file's variables alone.
                if (oMasterMLFile != null)
                {
                    oMasterVariables = oMasterMLFile.Variables;
                }
            }

            oResource.MLFile.InputSettings.InputObjects.UpdateVariableSetting(oReferVariables, sHasGlocalMasterFilePath, oMasterVariables);

            // Same newer-version test as in GetReferFile, but here the user must confirm before
            // the file is used.
            if (oResource.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString()
                && oResource.MLFile.MLFileVersion > FILELIB.Data.MLFile.ApplicationFileVersionMLV6
                || oResource.MLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString()
                && oResource.MLFile.FileVersion > FILELIB.Data.MLFile.ApplicationFileVersion)
            {
                // Once the user has accepted a newer file, later files with the flag set are not
                // asked about again.
                if (!AllowForwardCompatible)
                {
                    // The version shown is FileVersion for MLV5 files and MLFileVersion for MLV6
                    // files, matching the field compared above.
                    int iVer = oResource.MLFile.FileVersion;

                    if (oResource.MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        iVer = oResource.MLFile.MLFileVersion;
                    }

                    MessageBoxForwardCompatible oMessageBox = new MessageBoxForwardCompatible(string.Format(FILELIB.StringResource.MessageBoxText.NewVersion, oResource.MLFile.GetLastUpdateApplicationVersion(), iVer, oResource.MLFile.CreatorProductName))
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                    if (oMessageBox.ShowDialog() == EnumResult.Cancel)
                    {
                        // Declining releases the half-opened resource and returns Cancel, which
                        // ends startup.
                        oResource.Dispose();
                        oResource = null;
                        return EnumResult.Cancel;
                    }

                    AllowForwardCompatible = true;
                }
            }


            // The first call, with true, reports whether Windows fonts are used and which design
            // objects have font errors; a dialog appears only when it fails and such fonts are in
            // use.
            if (!oResource.MLFile.WindowsFontRecovery(true, out bUsedWindowsFont, out bRecoveryWindowsFont, out oErrorObjects, out oErrorInputObjects))
            {
                if (bUsedWindowsFont)
                {
                    string[] sMessages = GetListOfDesignItemsWithWindowsFontErrors(oErrorObjects);
                    string sTitle = FILELIB.StringResource.MessageBoxText.FontRecovery;
                    string sMessage = string.Join(Environment.NewLine, sMessages);

                    FontRecovery oDialog = new FontRecovery(TELRIVIA.MLV5.MLPresetPrint.Manager.App.Name, sTitle, string.Join(Environment.NewLine, sMessage));

                    // Cancel on this first dialog returns Cancel at once.
                    if (oDialog.ShowDialog() == EnumResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }

                    // If AllowFollbackFont is still false, the dialog is shown again; Cancel there
                    // disposes the resource, and any other answer sets the flag so this second
                    // prompt is skipped for later files.
                    if (!AllowFollbackFont && oDialog.ShowDialog() == EnumResult.Cancel)
                    {
                        oResource.Dispose();
                        oResource = null;
                        return EnumResult.Cancel;
                    }
                    else
                    {
                        AllowFollbackFont = true;
                    }
                }
            }

            // The second call, with false, runs whether or not a dialog appeared, and its result
            // is ignored.
            oResource.MLFile.WindowsFontRecovery(false, out bUsedWindowsFont, out bRecoveryWindowsFont, out oErrorObjects, out oErrorInputObjects);

            oResource.OpenDataFile();
            // The data file's records are appended to the shared master records, which
            // OpenOnStartup checks for at least one record.
            oResource.LoadDataFile(ref m_oMasterRecords);

            // Added only after every check and load has passed, so a cancelled or failed file
            // never appears as open.
            m_oPresetFileResources.Add(sKey, oResource);

            // Overwritten by each successful open, so after startup it holds the field settings of
            // the last enabled file opened.
            m_oFieldSettings = oResource.FieldSettings;

            return EnumResult.OK;
        }
        private EnumResult SaveMLFile(PresetPrintFileResource oResource)
        {
            EnumResult iReturn;

            try
            {
                // Keeps retrying the save for as long as the user answers Yes to the failure
                // prompt.
                while (true)
                {
                    try
                    {
                        oResource.SaveMLFile();
                        // The edited mark is cleared only after a successful save.
                        oResource.IsEditingMLFile = false;
                        iReturn = EnumResult.OK;
                        break;
                    }
                    catch (Exception ex)
                    {
                        this.HandleException(ex, false);

                        MessageBoxResult oMessageBoxResult = MessageBoxBase.ShowWarnningLevelMessage(FILELIB.StringResource.MessageBoxText.GetSaveMLFileFailedPrompt(oResource.MLFilePath, ex.Message), MessageBoxButton.YesNoCancel, MessageBoxResult.Yes);

                        if (oMessageBoxResult == MessageBoxResult.Yes)
                        {
                            continue;
                        }
                        else if (oMessageBoxResult == MessageBoxResult.Cancel)
                        {
                            // Cancel is passed back so Close stops and leaves every file open.
                            iReturn = EnumResult.Cancel;
                            break;
                        }
                        else
                        {
                            // No gives up the save but still returns OK, so Close goes on and
                            // disposes the resource with its edits unsaved.
                            iReturn = EnumResult.OK;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions raised outside the retry loop, such as from the prompt
                // itself, and reports them as Error.
                HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
                iReturn = EnumResult.Error;
            }

            return iReturn;
        }
        private void UpdateSavingFileStatus(bool bSaving)
        {
            // Does nothing until the main window and both view models exist.
            if (TELRIVIA.MLV5.MLPresetPrint.Manager.App.MainWindow == null || TELRIVIA.MLV5.MLPresetPrint.Manager.Window.MainViewModel == null || TELRIVIA.MLV5.MLPresetPrint.Manager.Window.StatusBarViewModel == null)
            {
                return;
            }

            // State is recorded only when the saving text is not yet shown, so a second start call
            // while saving does not overwrite the stored status bar visibility with the
            // forced-visible state.
            if (bSaving && !TELRIVIA.MLV5.MLPresetPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible)
            {
                // The visibility is read through the dispatcher, which runs the read on the UI
                // thread when this is called from another thread.
                m_bOldIsShowStatusBar = Application.Current.Dispatcher.Invoke(() => ((Main)TELRIVIA.MLV5.MLPresetPrint.Manager.App.MainWindow).StatusBar.Visibility == Visibility.Visible);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    TELRIVIA.MLV5.MLPresetPrint.Manager.Window.MainViewModel.ViewCommand.ShowStatusViewCommand.Execute(null);
                    TELRIVIA.MLV5.MLPresetPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible = true;
                });
            }
            else if (!bSaving)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // When saving ends, the status bar is hidden again only if it was hidden
                    // before saving began.
                    if (!m_bOldIsShowStatusBar)
                    {
                        TELRIVIA.MLV5.MLPresetPrint.Manager.Window.MainViewModel.ViewCommand.CloseStatusViewCommand.Execute(null);
                    }
                    TELRIVIA.MLV5.MLPresetPrint.Manager.Window.StatusBarViewModel.IsSavingTextVisible = false;
                });
            }
        }
        #endregion
    }
}
