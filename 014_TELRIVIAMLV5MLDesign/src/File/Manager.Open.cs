/*
 * Implements the create and open commands of the label-definition file manager. Each public entry
 * point except OpenFromSas holds the auto-save lock and calls Wait before touching any state. It
 * then runs licence and edition checks (Activation, CanStartUpEdition, IsCompactEdition) and shows
 * a file dialog, repeating it while a trial edition picks a path outside the allowed trial folder.
 * The chosen path and a concrete file type go to the eight-argument Open overload. Global variable
 * and graphic list files, and a new global check table while a file is already open, are handed to
 * StartMLDesign instead. Server files go through OpenFromSas, which can fall back to a local-only
 * Open(true) when the server cannot be reached.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.Data;
using static TELRIVIA.MLV5.MLDesign.Manager;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// 分割類別-非同名（標籤功能定義檔管理類別）
    /// </summary>
    public partial class Manager : ManagerBase
    {
        #region 新增

        #region Public 新增全域核對條件表

        /// <summary>
        /// 新增全域核對條件表
        /// </summary>
        public EnumResult CreateGlobalCheckTable()
        {
            try
            {
                // Every entry point in this file except OpenFromSas takes this same lock. Wait is
                // called while holding it, before any open-file state is checked or replaced, so
                // auto-save work and these commands are serialized.
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 啟動功能
                    if (IsOpened)
                    {
                        // When a file is already open, no new file is built in this instance.
                        // After the compact-edition refusal, the request goes to StartMLDesign
                        // with the CreateGlobalCheckTable type, and its result is returned
                        // unchanged.
                        if (MLDesign.Manager.App.IsCompactEdition)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                            return EnumResult.Error;
                        }
                        // The path and the remaining arguments are empty or default because
                        // creating a new table needs no source file.
                        EnumResult eResult = StartMLDesign(EnumStartMLDesignType.CreateGlobalCheckTable, string.Empty, default, string.Empty, out string sMessage);
                        if (eResult == EnumResult.Error)
                        {
                            // Only Error shows a message, built from the text StartMLDesign
                            // returned. Any other result is returned silently.
                            MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_StartMLDesign", sMessage), MessageBoxButton.OK);
                        }
                        return eResult;
                    }
                    // Activation's return value is not inspected here. CanStartUpEdition and the
                    // compact check below decide whether creation goes on.
                    Activation(false);
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // This compact check runs after Activation and CanStartUpEdition, so it sees
                    // the edition state as those calls leave it.
                    if (MLDesign.Manager.App.IsCompactEdition)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // A fresh MLFile is recorded as the current file in CreateNew state, with a
                    // backup path derived for its type. Its default version is applied before the
                    // referenced files are loaded.
                    MLFile oMLFile = new MLFile(EnumFileType.GlobalCheckTable);
                    SetMyField(EnumOpenState.CreateNew, GetCreateBackUpFilePath(EnumFileType.GlobalCheckTable), EnumFileType.GlobalCheckTable, oMLFile);
                    ApplyDefaultFileVersion(oMLFile);
                    LoadReferFiles();
                    // The edit buffer is cleared before listeners are notified, so they never see
                    // edit history left over from the previous file.
                    MLDesign.Manager.Edit.ClearBuffer();
                    NotifyCreated(EnumFileType.GlobalCheckTable, oMLFile);
                    // Auto-save is started only after the new file's fields, references and buffer
                    // are fully set up. It then adds one check table. Both the out value and the
                    // return value of AddCheckTable are discarded, and OK is returned either way.
                    m_oAutoSave.Start();
                    MLDesign.Manager.CheckTable.AddCheckTable(out _);
                    return EnumResult.OK;
                }
            }
            catch (Exception e)
            {
                // Any exception is passed to HandleException with true and reported as Error.
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        #endregion Public 新增全域核對條件表


        #endregion 新增

        #region 開啟

        #region Public 取得檔案參照位置

        /// <summary>
        /// 取得檔案參照位置
        /// </summary>
        /// <param name="eFileReferenceLocation"></param>
        /// <returns></returns>
        public override EnumResult GetFileReferenceLocation(out EnumFileReferenceLocation eFileReferenceLocation)
        {
            // The base result comes first. If it is already Local or Server, which is the case
            // after the prompt dialog was answered, that value is returned with OK.
            base.GetFileReferenceLocation(out eFileReferenceLocation);
            if (EnumFileReferenceLocation.NotSpecified != eFileReferenceLocation) return EnumResult.OK; // 出現提示對話框後之選項
            // Next comes the location saved in the option data. Once a choice has been saved at
            // the step below, later calls stop here and show no dialog.
            if (MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation != EnumFileReferenceLocation.NotSpecified)
            {
                eFileReferenceLocation = MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation;
                return EnumResult.OK;
            }
            // With nothing decided yet, the user is asked through the save-browse dialog in Open
            // mode.
            SaveBrowseDialog oSaveReferenceLocationDialog = new SaveBrowseDialog(SasDialogType.Open);
            oSaveReferenceLocationDialog.ShowDialog();
            // When the user asks for the choice to be remembered, it is written to the option data
            // and persisted, and it is also returned. If the dialog reports NotSpecified in this
            // branch, that value is stored and OK is still returned.
            if (oSaveReferenceLocationDialog.SaveReferenceLocation == true)
            {
                MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation = oSaveReferenceLocationDialog.FileReferenceLocation;
                eFileReferenceLocation = oSaveReferenceLocationDialog.FileReferenceLocation;
                MLDesign.Manager.App.SaveOptionData();
            }
            else
            {
                // Without saving, the choice applies to this call only. NotSpecified means the
                // dialog was dismissed and gives Cancel. Any value not listed leaves the out value
                // as base set it.
                switch (oSaveReferenceLocationDialog.FileReferenceLocation)
                {
                    case EnumFileReferenceLocation.NotSpecified:
                        return EnumResult.Cancel;
                    case EnumFileReferenceLocation.Local:
                        eFileReferenceLocation = EnumFileReferenceLocation.Local;
                        break;
                    case EnumFileReferenceLocation.Server:
                        eFileReferenceLocation = EnumFileReferenceLocation.Server;
                        break;
                }
            }
            return EnumResult.OK;
        }

        #endregion Public 取得檔案參照位置

        /// <summary>
        /// bOpenLocalFileOnly = true, 用於檔案伺服器連線發生異常時檢查是否開啟本機檔案
        /// <para>eFileTypeArg = -1表示可以開啟一般档、整頁表頭、共用檔</para>
        /// </summary>
        /// <param name="eFileReferenceLocationArg">一般檔是的檔案參照位置</param>
        /// <returns></returns>
        public EnumResult Open(bool bOpenLocalFileOnly = false, EnumFileReferenceLocation? eFileReferenceLocationArg = null)
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // The location is resolved in order of increasing precedence: the option data
                    // first, then a forced Local when the licence is not online, then an explicit
                    // argument. Example: an offline licence with Server passed in resolves to
                    // Server.
                    EnumFileReferenceLocation eFileReferenceLocation = MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation;
                    if (!MLDesign.Manager.App.IsOnlineLicense)
                    {
                        eFileReferenceLocation = EnumFileReferenceLocation.Local;
                    }
                    if (eFileReferenceLocationArg.HasValue)
                    {
                        eFileReferenceLocation = eFileReferenceLocationArg.Value;
                    }
                    // The user is prompted only when the location is still unresolved and the call
                    // is not local-only. In local-only mode an unresolved location skips both
                    // branches below, so the dialog stays as Create left it.
                    if (eFileReferenceLocation == EnumFileReferenceLocation.NotSpecified && !bOpenLocalFileOnly)
                    {
                        EnumResult eResult = GetFileReferenceLocation(out eFileReferenceLocation);
                        if (eResult == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }
                    string sFilePath = string.Empty;
                    // The dialog is created before the branch so that the local path and the
                    // edition loop share the same instance.
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenMLFile);
                    if (eFileReferenceLocation == EnumFileReferenceLocation.Local)
                    {
                        oCustomOpenFileDialog.Title = GetString("FileDialogTitle.Open");
                        oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.Unknown);
                        oCustomOpenFileDialog.IsMultiSelect = false;
                        // FileName is read before the dialog has been shown. If this value is
                        // non-blank it is what gets opened at the end; otherwise the name picked
                        // in the dialog is used.
                        sFilePath = oCustomOpenFileDialog.FileName;
                    }
                    else if (eFileReferenceLocation == EnumFileReferenceLocation.Server && !bOpenLocalFileOnly)
                    {
                        // Server opens are delegated entirely, and their result is returned.
                        // Because OpenFromSas falls back to Open(true), and local-only mode skips
                        // this branch, that fallback cannot come back here.
                        return MLDesign.Manager.File.OpenFromSas(EnumFileType.Unknown);
                    }
                    // The current edition is remembered before Activation(true). If activation
                    // does not yield an operate edition, the previous edition is restored so the
                    // app's edition is left unchanged.
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    // The start-up check runs on the edition as it stands after activation. A
                    // failure shows the returned message and gives Error.
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // The dialog repeats until it is cancelled, which gives Cancel, or until an
                    // acceptable file is picked. A trial edition is sent back to the dialog
                    // whenever the path fails CheckTrialFilePath.
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            oCustomOpenFileDialog.FileName = null;
                            // For the trial edition the file name is cleared on every pass, and
                            // the dialog starts in the shared documents folder under the
                            // TELRIVIA\MLV6 subfolder.
                            oCustomOpenFileDialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6");
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    if (string.IsNullOrWhiteSpace(sFilePath))
                    {
                        sFilePath = oCustomOpenFileDialog.FileName;
                    }
                    // The file type is Unknown, so every kind of file the filter allows can be
                    // opened. This call differs from Open(string) only in the third argument,
                    // which is false here and true there.
                    return Open(sFilePath, EnumFileType.Unknown, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（根據檔案路徑）
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public EnumResult Open(string sFilePath)
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // The path is opened directly. No dialog, edition or trial-path check runs
                    // before delegation, and the third argument is true.
                    return Open(sFilePath, EnumFileType.Unknown, true, false, false, false, null, false);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（變數列表檔或圖形列表檔）
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <param name="eGlobalWindowType"></param>
        public EnumResult OpenGlobalList(string sFilePath, EnumGlobalWindowType eGlobalWindowType)
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 得先判斷指定檔案是否存在，再進行啟動指定檔案對應功能的動作
                    if (!System.IO.File.Exists(sFilePath))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_FileNotFound"), MessageBoxButton.OK);
                        return EnumResult.Cancel;
                    }
                    EnumResult eResult = EnumResult.Error;
                    string sMessage = string.Empty;
                    // Variable lists go to StartMLDesign as ListVariable and graphic lists as
                    // ListGraphic, each with the file path. Any other window type returns Cancel
                    // without starting anything.
                    switch (eGlobalWindowType)
                    {
                        case EnumGlobalWindowType.Variable:
                            eResult = StartMLDesign(EnumStartMLDesignType.ListVariable, sFilePath, null, string.Empty, out sMessage);
                            break;
                        case EnumGlobalWindowType.Graphic:
                            eResult = StartMLDesign(EnumStartMLDesignType.ListGraphic, sFilePath, null, string.Empty, out sMessage);
                            break;
                        default:
                            return EnumResult.Cancel;
                    }
                    // Only Error is reported, with the text StartMLDesign returned. OK and other
                    // results pass through silently.
                    if (eResult == EnumResult.Error)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_StartMLDesign", sMessage), MessageBoxButton.OK);
                    }
                    return eResult;
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（畫面配置檔）
        /// </summary>
        public EnumResult OpenLayout()
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // This dialog is set up before the edition checks, unlike the head-tail and
                    // global openers, which check the edition first.
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenLayout);
                    oCustomOpenFileDialog.Title = GetString("FileDialogTitle.OpenLayout");
                    // Both ordinary label files and MLV4 layout files can be picked, and the result
                    // is opened as Layout (an MLV4 layout goes through the ML conversion).
                    oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.Layout) + "|" + Library.GetFilter(EnumFileType.V4Layout);
                    oCustomOpenFileDialog.IsMultiSelect = false;
                    // The edition is saved and restored around Activation(true) in the same way as
                    // in Open. Layout opening has no compact-edition refusal.
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            // On every pass the trial edition pre-fills the trial default path for
                            // layouts, so after a rejected pick the dialog starts at that default
                            // again.
                            oCustomOpenFileDialog.FileName = Library.GetTrialFilePath(EnumFileType.Layout);
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    // The file is opened as Layout whichever of the two filters the file matched.
                    return Open(oCustomOpenFileDialog.FileName, EnumFileType.Layout, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（整頁表頭檔）
        /// </summary>
        public EnumResult OpenHeadTail()
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 為了判斷是否已授權“整頁表頭編輯功能”，此處需先判斷授權鎖。
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    // If activation does not yield an operate edition, the edition saved just
                    // above is restored before the start-up check.
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // Compact editions are refused before any dialog is shown, so the user is
                    // never asked to pick a file that cannot be opened.
                    if (MLDesign.Manager.App.IsCompactEdition)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenHeadTail);
                    oCustomOpenFileDialog.Title = GetString("FileDialogTitle.OpenHeadTail");
                    oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.HeadTail);
                    oCustomOpenFileDialog.IsMultiSelect = false;
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            // The trial default path for head-tail files is set again on each pass
                            // of the loop.
                            oCustomOpenFileDialog.FileName = Library.GetTrialFilePath(EnumFileType.HeadTail);
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    // The chosen file is opened with the HeadTail type rather than Unknown, so the
                    // type comes from this command and not from the file.
                    return Open(oCustomOpenFileDialog.FileName, EnumFileType.HeadTail, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（共用標籤變數檔）
        /// </summary>
        public EnumResult OpenGlobal()
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 為了判斷是否已授權“共用標籤變數編輯功能”，此處需先判斷授權鎖。
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    // This is the same save and restore of the edition around Activation(true) as
                    // in the other openers.
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // The compact refusal comes after the start-up check, so a start-up failure
                    // shows its own message first.
                    if (MLDesign.Manager.App.IsCompactEdition)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenGlobal);
                    oCustomOpenFileDialog.Title = GetString("FileDialogTitle.OpenGlobal");
                    oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.Global);
                    oCustomOpenFileDialog.IsMultiSelect = false;
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            // Trial users start from the default Global file path on every pass.
                            oCustomOpenFileDialog.FileName = Library.GetTrialFilePath(EnumFileType.Global);
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    // The file is opened as Global with the same flags as the other dialog
                    // openers.
                    return Open(oCustomOpenFileDialog.FileName, EnumFileType.Global, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（共用標籤變數格線檔）
        /// </summary>
        public EnumResult OpenGlobalTable()
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 為了判斷是否已授權“共用標籤變數編輯功能”，此處需先判斷授權鎖。
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    // The edition is remembered and restored if activation does not produce an
                    // operate edition.
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // Compact editions cannot open global table files.
                    if (MLDesign.Manager.App.IsCompactEdition)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenGlobalTable);
                    oCustomOpenFileDialog.Title = GetString("FileDialogTitle.OpenGlobalTable");
                    oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.GlobalTable);
                    oCustomOpenFileDialog.IsMultiSelect = false;
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            // Trial users start from the default GlobalTable file path on every
                            // pass.
                            oCustomOpenFileDialog.FileName = Library.GetTrialFilePath(EnumFileType.GlobalTable);
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    // The file is opened as GlobalTable.
                    return Open(oCustomOpenFileDialog.FileName, EnumFileType.GlobalTable, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（共用核對條件表）
        /// </summary>
        /// <returns></returns>
        public EnumResult OpenGlobalCheckTable()
        {
            try
            {
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();
                    // 為了判斷是否已授權“共用核對條件編輯功能”，此處需先判斷授權鎖。
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    // The edition is restored if activation does not give an operate edition.
                    if (!AuthenticateBase.IsOperateEdition(Activation(true)))
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                    if (!MLDesign.Manager.App.CanStartUpEdition(out string message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(message, MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    // Compact editions cannot open global check tables. This matches
                    // CreateGlobalCheckTable.
                    if (MLDesign.Manager.App.IsCompactEdition)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Compact"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenGlobalCheckTable);
                    oCustomOpenFileDialog.Title = GetString("FileDialogTitle.OpenGlobalCheckTable");
                    oCustomOpenFileDialog.Filter = Library.GetFilter(EnumFileType.GlobalCheckTable);
                    oCustomOpenFileDialog.IsMultiSelect = false;
                    while (true)
                    {
                        if (MLDesign.Manager.App.IsTrialEdition)
                        {
                            Library.CreateTrielFolder();
                            // Trial users start from the default GlobalCheckTable file path on
                            // every pass.
                            oCustomOpenFileDialog.FileName = Library.GetTrialFilePath(EnumFileType.GlobalCheckTable);
                        }
                        if (oCustomOpenFileDialog.ShowDialog(Application.Current.MainWindow).Equals(EnumResult.OK))
                        {
                            if (MLDesign.Manager.App.IsTrialEdition)
                            {
                                if (!Library.CheckTrialFilePath(oCustomOpenFileDialog.FileName))
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                                    continue;
                                }
                            }
                            break;
                        }
                        return EnumResult.Cancel;
                    }
                    // The file is opened as GlobalCheckTable.
                    return Open(oCustomOpenFileDialog.FileName, EnumFileType.GlobalCheckTable, false, false, false, false, null, false);
                }
            }
            catch (Exception e)
            {
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 開啟（從檔案伺服器）
        /// </summary>
        /// <param name="eFileType"></param>
        public EnumResult OpenFromSas(EnumFileType eFileType = EnumFileType.Unknown)
        {
            // This method takes no auto-save lock itself. When reached from Open it runs while
            // that caller still holds the lock.
            try
            {
                // The file-manager service must be running before any server access, or Error is
                // returned.
                if (!Common.MLFileManager.ServiceManager.IsRunning())
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"), MessageBoxButton.OK);
                    return EnumResult.Error;
                }
                // The offline prompt appears only when server settings exist, offline access is
                // disabled and the server is unreachable. If the settings are missing, the check
                // is skipped.
                if (MLDesign.Manager.App.MaintenanceSettings != null && MLDesign.Manager.App.MaintenanceSettings.ServerSettings != null
                    && MLDesign.Manager.App.MaintenanceSettings.ServerSettings.DisableOfflineAccess
                    && !Common.MLFileManager.IO.NetworkIO.CanConnectToServer())
                {
                    MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(
                        GetString("MessageBoxText.Q_CannotConnectToServerOpenLocalFile"),
                        MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Yes reopens in local-only mode. That skips the reference-location prompt
                        // and the server branch of Open.
                        return Open(true);
                    }
                    return EnumResult.Cancel;
                }
                // The server pick returns a tuple. Only the item and the local open path are used,
                // and the other two values are discarded.
                var (SasItem, OpenFilePath, _, _) = OpenFileOnServer(eFileType, false);
                // A blank path from the server pick is treated as a cancellation.
                if (string.IsNullOrWhiteSpace(OpenFilePath))
                {
                    return EnumResult.Cancel;
                }
                // OpenFileFromSas gets the server item, and OK is returned without inspecting its
                // outcome.
                OpenFileFromSas(SasItem);
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // Exceptions are passed to HandleException and reported as Error, as in the other
                // entry points.
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        #endregion 開啟
    }
}
