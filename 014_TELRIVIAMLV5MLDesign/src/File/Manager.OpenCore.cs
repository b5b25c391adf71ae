/*
 * Opens a designer file and makes it the current document. It first checks the file's existence
 * and the edition, and hands the path to another designer when a document is already open. It then
 * gets a stream in edit or refer mode, loads the file, and falls back to an external conversion
 * when loading fails. Type, version, printer, font, global-information and mode checks follow,
 * before SetMyField commits the result. Dialogs run on the main window's dispatcher. Streams are
 * closed in finally unless they were handed to SetMyField, and a queued dispatcher callback
 * refreshes the commands afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TELRIVIA.MLV5.MLDesign.File
{
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.Transfer.Sas;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.Common.MLFileManager.Data;
    using TELRIVIA.MLV5.Common.FontRecovery.UI.Dialog;
    using System.Xml.Serialization;
    using StringResource = TELRIVIA.MLV5.Common.File.StringResource;
    using Library = TELRIVIA.MLV5.Common.File.Library;

    public partial class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
    {
        /// <summary>現在のファイルが、そのファイル形式で基準のバージョン以上であるか確認します。</summary>
        /// <param name="nFileVersion">基準とするレイアウトファイルのバージョン。</param>
        public bool IsMLFileVersionAtLeast(int nFileVersion)
        {
            // The format argument comes from the currently loaded file's FileInfoSettings. The
            // overload therefore compares nFileVersion against that file's own format.
            return IsMLFileVersionAtLeast(nFileVersion, MLFile.FileInfoSettings.FileFormat);
        }

        /// <summary>
        /// Returns OK only when the file was committed. Cancel means the user or a check stopped
        /// the open quietly, and Error means a failure. eFileType is the expected type, and Unknown
        /// skips the mismatch prompt. bBackup loads the file and then deletes it. bAsCreateNew uses
        /// the file as a template. oSasFile is dereferenced whenever bIsOpenedFromSas is true, so
        /// it must be supplied then.
        /// </summary>
        private EnumResult Open(string sFilePath, EnumFileType eFileType, bool bActivation, bool bBackup, bool bAsCreateNew, bool bIsOpenedFromSas = false, SasFile oSasFile = null, bool bRestoreFromBackup = false)
        {
            string sError;
            DateTime? dtGlobalWriteTime = null;
            // Owned here until passed to SetMyField. The finally block closes it whenever it is
            // still non-null, so paths that hand it over set it to null.
            FileStream oFileStream = null;
            // Handed to SetMyField together with oFileStream on a normal open, and closed by
            // finally on any other exit.
            FileStream oGlobalStream = null;
            // Starts as editable and is downgraded to OpenedReferOnly whenever only a refer-mode
            // stream could be obtained. It is reset to editable after a successful conversion.
            EnumOpenState eOpenState = EnumOpenState.OpenedEditOK;
            MLFile oGlobalFile = null;
            // Set when the user picks a replacement global information file, so that an
            // information message is shown after the document is committed.
            bool bChangeGlobal = false;
            // Written inside Dispatcher.Invoke lambdas. Invoke runs synchronously, so the value is
            // final when the following check reads it.
            EnumResult eEnumResult = EnumResult.OK;

            // Cleared up front so that every failed or cancelled open leaves the flag false. It is
            // set to bAsCreateNew only after the commit succeeds.
            this.IsOpenedAsCreateNew = false;

            try
            {
                // ファイルの存在を確認する
                if (!System.IO.File.Exists(sFilePath))
                {
                    // While restoring, this and most later messages are suppressed and only the
                    // result code is returned. Some warnings below are shown regardless.
                    if (this.IsRestoring == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_FileNotFound"), MessageBoxButton.OK);
                    }

                    // A missing file is reported as Cancel rather than Error.
                    return EnumResult.Cancel;
                }
                //
                this.IsOffline = false;

                // 既に開いている場合は別のMLDesignで開く
                if (this.IsOpened == true && bIsOpenedFromSas == false && bRestoreFromBackup == false)
                {
                    // With a document already open, this instance keeps it and starts a separate
                    // designer on the path through StartMLDesign. Only an Error result produces a
                    // message, and the result is returned as is.
                    EnumResult eResult = this.StartMLDesign(EnumStartMLDesignType.Open, sFilePath, null, string.Empty, out sError);
                    if (eResult == EnumResult.Error)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLDesign", sError), MessageBoxButton.OK);
                    }

                    return eResult;
                }

                if (bIsOpenedFromSas == true)
                {
                    // The offline state comes from the SAS file, which must therefore be non-null
                    // on this path.
                    this.IsOffline = oSasFile.IsOffline;

                    if (this.IsOffline == true)
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowInformationLevelMessage(this.GetBaseString("MessageBoxText.I_ExecutingCommandInOfflineMode"), MessageBoxButton.OK);
                        }
                    }
                }

                if (bActivation == true)
                {
                    // The current edition is remembered before Activation(true). If the activation
                    // result is not an operate edition, that remembered edition is put back.
                    EnumOperateEdition eOperateEdition = MLDesign.Manager.App.OperateEdition;
                    if (AuthenticateBase.IsOperateEdition(Activation(true)) == false)
                    {
                        MLDesign.Manager.App.SetOperateEdition(eOperateEdition);
                    }
                }

                // 起動エディション制限
                if (MLDesign.Manager.App.CanStartUpEdition(out sError) == false)
                {
                    if (this.IsRestoring == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK);
                    }

                    // The edition check runs after activation, so a successful activation can
                    // change its outcome.
                    return EnumResult.Error;
                }

                // 開く時にTRIALを制限する
                if (bAsCreateNew == false && MLDesign.Manager.App.IsTrialEdition == true && Library.CheckTrialFilePath(sFilePath) == false)
                {
                    // This warning is shown even while restoring. Only opens that are not
                    // create-new, in the trial edition, with a path rejected by
                    // CheckTrialFilePath, reach it.
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_Trial"), MessageBoxButton.OK);
                    return EnumResult.Error;
                }

                if (bAsCreateNew == true)
                {
                    // A template only needs to be read, so refer mode is enough. This stream is
                    // closed again before the new document is committed.
                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                    if (oFileStream == null)
                    {
                        // なにやら失敗
                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_OpenError", sError), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    eOpenState = EnumOpenState.OpenedReferOnly;
                }
                else
                {
                    // For a read-only file, the refer-only question is asked even during a
                    // restore, with Cancel as the default button.
                    if (Library.CheckReadOnly(sFilePath) == true)
                    {
                        MessageBoxResult eMessageBoxResult = MessageBoxResult.OK;
                        // The question runs on the UI thread. Invoke blocks until it is answered,
                        // so eMessageBoxResult holds the answer afterwards.
                        MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                            () =>
                            {
                                // 読み取り専用パターンにつき、常に警告を表示。
                                eMessageBoxResult = MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_OpenReferOnly"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel);
                            });
                        if (eMessageBoxResult == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                        if (oFileStream == null)
                        {
                            // なにやら失敗
                            if (this.IsRestoring == false)
                            {
                                MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_OpenError", sError), MessageBoxButton.OK);
                            }
                            return EnumResult.Error;
                        }
                        // From here on the document is treated as refer-only, which SetMyField
                        // receives on a normal open.
                        eOpenState = EnumOpenState.OpenedReferOnly;
                    }
                    else
                    {
                        // 復元ならTrueにする
                        if (bRestoreFromBackup == true)
                        {
                            // The recovery folder path is the backup's grandparent folder combined
                            // with the file name without its extension. For example,
                            // D:\A\B\Label.ext gives D:\A and then D:\A\Label.
                            BackupFileStateManager.IsOpened = true;
                            string sMainFilename = Path.GetFileNameWithoutExtension(sFilePath);
                            string sRecoveryFolderPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sFilePath)), sMainFilename);
                            BackupFileStateManager.MainMLFilePath = sRecoveryFolderPath;
                        }

                        // Reset before the lambda so that a result left over from an earlier step
                        // can't stop this one.
                        eEnumResult = EnumResult.OK;
                        MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                            () =>
                            {
                                // Edit mode is tried first. Its failure branch and the auto-backup
                                // question both show dialogs, so the whole sequence runs inside
                                // one dispatcher call.
                                oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                                if (oFileStream == null)
                                {
                                    // 読み取り専用で再度開かせて見る
                                    if (MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_OpenReferOnly"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel) == MessageBoxResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                    }

                                    // The refer-mode attempt follows whatever the answer was. Any
                                    // non-OK eEnumResult still ends the open after Invoke returns,
                                    // and finally closes the stream obtained here.
                                    oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Refer, out sError);
                                    if (oFileStream == null)
                                    {
                                        // なにやら失敗
                                        MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_OpenError", sError), MessageBoxButton.OK);
                                        // Error replaces a Cancel set just before, so a failed
                                        // refer-mode open is reported as an error.
                                        eEnumResult = EnumResult.Error;
                                    }
                                    eOpenState = EnumOpenState.OpenedReferOnly;
                                    // Leaves only the lambda. A refer-only stream skips the
                                    // auto-backup check, which runs solely for edit-mode streams.
                                    return;
                                }

                                // バックアップのチェック
                                if (this.IsValidAutoBackupFile(sFilePath) == true)
                                {
                                    // Yes copies the auto-backup through the open edit stream. No
                                    // continues with the file as it is. Cancel stops the open.
                                    MessageBoxResult eResult = MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_OpenAutoBackup"), MessageBoxButton.YesNoCancel);

                                    if (eResult == MessageBoxResult.Yes)
                                    {
                                        // The copy uses the already opened edit stream. A copy
                                        // failure shows its error and ends the open with Error.
                                        if (this.CopyAutoBackupFile(oFileStream, sFilePath, out sError) == false)
                                        {
                                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_CopyAutoBackup", sError), MessageBoxButton.OK);
                                            eEnumResult = EnumResult.Error;
                                            return;
                                        }
                                    }
                                    else if (eResult == MessageBoxResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                    }
                                }
                            });
                        // Cancel or Error from the lambda returns here, and finally closes any
                        // stream that was opened.
                        if (eEnumResult != EnumResult.OK)
                        {
                            return eEnumResult;
                        }
                    }
                }

                // A null result means the stream could not be read as a designer file, and sError
                // holds the reason.
                MLFile oMLFile = Library.LoadMLFile(oFileStream, out sError);
                if (oMLFile == null)
                {
                    // The conversion fallback is only reached when the expected type is Unknown or
                    // Layout, or when opening as create-new. For example, an expected HeadTail
                    // file that fails to load ends here with Error.
                    if (eFileType != EnumFileType.Unknown && eFileType != EnumFileType.Layout && !bAsCreateNew)
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LoadError", sError), MessageBoxButton.OK);
                        }
                        return EnumResult.Error; // バリエーション以外の場合はエラーとする
                    }

                    // TRIAL、コンパクトエディションはML変換できないので、ここで終了。
                    if (MLDesign.Manager.App.IsTrialEdition || MLDesign.Manager.App.IsCompactEdition)
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LoadError", sError), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }

                    // The stream is closed before StartMLConvert is given the same path.
                    oFileStream.Close();

                    // 最新にML変換してみて、ダメだったら諦め
                    bool bMLConvertAvailable;
                    int nExitCode;
                    // Kept because StartMLConvert overwrites sError. The exit-code 10 and 11
                    // branch reports this original load error instead.
                    string sPreMLConvertError = sError;
                    // Branch order matters. A false return is an error. Exit codes 0 and 1 reopen
                    // the converted layout, and 2 and 3 cancel quietly. Only after those is
                    // bMLConvertAvailable consulted, and then codes 10, 11 and 12 are checked.
                    if (StartMLConvert(sFilePath, out bMLConvertAvailable, out nExitCode, out sError) == false)
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_StartMLConvert", sError), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }
                    else if (nExitCode == 0 || nExitCode == 1) // 0:レイアウト、1:ITEMファイルの変換に成功（ITEMファイルは未対応なので、何もなかった場合と同じ扱い）
                    {
                        // 変換後のラベルファイルを開く
                        sFilePath = Path.Combine(Path.GetDirectoryName(sFilePath), Path.GetFileNameWithoutExtension(sFilePath)) + "." + Library.GetFileExt(EnumFileType.Layout);
                        if (!System.IO.File.Exists(sFilePath))
                        {
                            if (this.IsRestoring == false)
                            {
                                MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LoadError", sError), MessageBoxButton.OK);
                            }
                            return EnumResult.Error;
                        }

                        // The converted file is opened in edit mode even when the original open
                        // was a template or refer-only, and the state is reset to editable.
                        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sError);
                        if (oFileStream == null)
                        {
                            if (this.IsRestoring == false)
                            {
                                MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_OpenError", sError), MessageBoxButton.OK);
                            }
                            return EnumResult.Error;
                        }

                        eOpenState = EnumOpenState.OpenedEditOK;

                        // A converted file that still does not load ends the open with the
                        // post-conversion error text.
                        oMLFile = Library.LoadMLFile(oFileStream, out sError);
                        if (oMLFile == null)
                        {
                            if (this.IsRestoring == false)
                            {
                                MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LoadError", sError), MessageBoxButton.OK);
                            }
                            return EnumResult.Error;
                        }

                    }
                    else if (nExitCode == 2 || nExitCode == 3) // 2:変換の必要なし、3:そもそもレイアウトファイルもITEMファイルも見つからなかった場合
                    {
                        // Nothing was converted, so the open is cancelled without a message.
                        return EnumResult.Cancel;
                    }
                    else if (bMLConvertAvailable == false)
                    {
                        // Reached only for exit codes other than 0 to 3 when conversion was
                        // unavailable, and it fails without a message.
                        return EnumResult.Error;
                    }
                    else if (nExitCode == 10 || nExitCode == 11) // 10:変換失敗、11:他のMLDesignが起動中
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_LoadError", sPreMLConvertError), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }
                    else if (nExitCode == 12) // 12:ファイルが見つからなかった
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_MLConvertStartup"), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }
                    else // 未知のエラー
                    {
                        if (this.IsRestoring == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(this.GetString("MessageBoxText.E_MLConvertUnknown"), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }
                }

                // 収集ファイル or MLFileManager用ファイル or UniqueID管理ファイル or KnockOutPatternチェック用ファイルの場合は、エラーとする
                if (oMLFile.FileType == EnumFileType.Unknown ||
                    oMLFile.FileType == EnumFileType.Dat ||
                    oMLFile.FileType == EnumFileType.ReferenceData ||
                    oMLFile.FileType == EnumFileType.ReferenceDataInfoExt ||
                    oMLFile.FileType == EnumFileType.ReferenceDataSystemInfo ||
                    oMLFile.FileType == EnumFileType.UniqueIdManage ||
                    oMLFile.FileType == EnumFileType.KnockOutPatternCheck
                    )
                {
                    // Collection, file-manager, unique-ID and knockout-check files are rejected
                    // with a warning that is shown even while restoring.
                    MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.Unsupported, MessageBoxButton.OK);
                    return EnumResult.Error;
                }

                // ファイルタイプが既知の場合のみ確認する
                if (eFileType != EnumFileType.Unknown)
                {
                    // ファイルタイプが一致しない
                    if (eFileType != oMLFile.FileType)
                    {
                        // On a type mismatch, OK continues with the type stored in the loaded
                        // file, which is what is committed later. Cancel stops the open.
                        MessageBoxResult eMessageBoxResult = MessageBoxResult.OK;
                        MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                            () =>
                            {
                                // 続行しますか？
                                eMessageBoxResult = MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.Q_FileTypeMismatch"), MessageBoxButton.OKCancel, MessageBoxResult.Cancel);
                            });
                        if (eMessageBoxResult == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }
                }

                // ファイルがアプリより新しいバージョンか
                bool bIsVersionup = false;
                EnumMLFileFormat eMLFileFormat;
                // If TryParse fails, eMLFileFormat is left at its default value and is then
                // compared as that format. Format order decides everything first: a format older
                // than the application's is never treated as newer, whatever its version numbers.
                // Within the same format, the MLV5 format compares FileVersion and the
                // MLV6 format compares MLFileVersion.
                Enum.TryParse(oMLFile.CreatorProductName, out eMLFileFormat);
                if (eMLFileFormat < MLFile.ApplicationFileFormat)
                {
                    // バージョンアップする必要がない
                    bIsVersionup = false;
                }
                else if (eMLFileFormat == EnumMLFileFormat.MLV5 && oMLFile.FileVersion > MLFile.ApplicationFileVersion) // MLDesignファイルフォーマットの後方バージョンアップ
                {
                    bIsVersionup = true;
                }
                else if (eMLFileFormat == EnumMLFileFormat.MLV6 && oMLFile.MLFileVersion > MLFile.ApplicationFileVersionMLV6) // MLDesignV6ファイルフォーマットの後方バージョンアップ
                {
                    bIsVersionup = true;
                }

                // ファイルがアプリより古いバージョンか
                bool bIsVersiondown = false;
                // The checks mirror the newer-file checks. At most one of the two flags ends up
                // true, and both stay false when format and version match the application's.
                if (eMLFileFormat > MLFile.ApplicationFileFormat)
                {
                    bIsVersiondown = false;
                }
                else if (eMLFileFormat < MLFile.ApplicationFileFormat)
                {
                    // ファイルフォーマット種別が異なると古い
                    bIsVersiondown = true;
                }
                else if (eMLFileFormat == EnumMLFileFormat.MLV5 && oMLFile.FileVersion < MLFile.ApplicationFileVersion) // MLDesignファイルフォーマットの前方バージョンアップ
                {
                    bIsVersiondown = true;
                }
                else if (eMLFileFormat == EnumMLFileFormat.MLV6 && oMLFile.MLFileVersion < MLFile.ApplicationFileVersionMLV6) // MLDesignV6ファイルフォーマットの前方バージョンアップ
                {
                    bIsVersiondown = true;
                }

                // Version prompts are skipped for create-new, because the format and version are
                // overwritten from the default layout settings further down.
                if (bAsCreateNew == false)
                {
                    if (bIsVersionup)
                    {
                        // MLFile形式に渡すバージョンはMLDesignもMLDesignV6も更新日のバージョンとする
                        int nFileVersion = oMLFile.FileVersion;
                        if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                        {
                            nFileVersion = oMLFile.MLFileVersion;
                        }
                        string sMsg = string.Format(StringResource.MessageBoxText.NewVersion, oMLFile.GetLastUpdateApplicationVersion(), nFileVersion, oMLFile.CreatorProductName);
                        MessageBoxForwardCompatible oDialog = new MessageBoxForwardCompatible(sMsg);
                        oDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                        eEnumResult = EnumResult.OK;
                        MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                            () =>
                            {
                                // Only a Cancel result aborts. Any other result continues with the
                                // newer file as loaded.
                                eEnumResult = oDialog.ShowDialog();
                            });
                        if (eEnumResult == EnumResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }
                    else if (bIsVersiondown)
                    {
                        // MLFile形式に渡すバージョンはMLDesignもMLDesignV6も更新日のバージョンとする
                        int nFileVersion = oMLFile.FileVersion;
                        if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                        {
                            nFileVersion = oMLFile.MLFileVersion;
                        }
                        string sMsg = string.Format(StringResource.MessageBoxText.OldVersion, oMLFile.GetLastUpdateApplicationVersion(), nFileVersion, oMLFile.CreatorProductName);

                        // 旧バージョンに戻すか
                        Enum.TryParse(oMLFile.CreatorProductName, out eMLFileFormat);
                        eEnumResult = EnumResult.OK;
                        // With the confirmation option turned off, no dialog appears and the
                        // result is Cancel. That path keeps the file in its old format rather than
                        // aborting.
                        if (MLDesign.Manager.App.OptionData.BasicSetting.DisplayFileVersionConfirmationMessage == true)
                        {
                            MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                               () =>
                               {
                                   MessageBoxBackwardCompatible oDialog = new MessageBoxBackwardCompatible(sMsg, nFileVersion, eMLFileFormat);
                                   oDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                                   oDialog.Topmost = true;
                                   eEnumResult = oDialog.ShowDialog();
                               });
                        }
                        else
                        {
                            // Cancel here means "keep the old version", not "stop opening". Only
                            // results other than OK and Cancel abort.
                            eEnumResult = EnumResult.Cancel;
                        }

                        if (eEnumResult == EnumResult.OK)
                        {
                            // MLDesignV6に変換する
                            List<string> lstWarn;
                            // OK converts the loaded file in memory to MLV6 at the application's
                            // MLV6 version, replacing oMLFile through ref.
                            Library.ChangeFileVersion(EnumMLFileFormat.MLV6, MLFile.ApplicationFileVersionMLV6, true, null, ref oMLFile, out lstWarn);
                        }
                        else if (eEnumResult == EnumResult.Cancel)
                        {
                            // The old version is chosen the same way as for the message:
                            // MLFileVersion for MLV6 and FileVersion otherwise.
                            int nOldFileVersion = oMLFile.FileVersion;
                            if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                            {
                                nOldFileVersion = oMLFile.MLFileVersion;
                            }
                            EnumMLFileFormat oOldMLFileFormat;
                            Enum.TryParse(oMLFile.CreatorProductName, out oOldMLFileFormat);
                            // The file's own format and version are written back, so a later save
                            // keeps the older format. For MLV5 files, the settings are then
                            // made compatible with the current designer.
                            Library.SetFileVersion(oOldMLFileFormat, nOldFileVersion, ref oMLFile);

                            if (oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString())
                            {
                                Library.ExecuteDesignSettingsCompatible(ref oMLFile);
                                Library.ExecuteIsExcelDialogSettingsCompatible(ref oMLFile);
                                Library.ExecuteVariableSettingsForwardCompatible(ref oMLFile);
                            }
                            // Records that the document was opened in its older format.
                            this.IsOpenedAsOldVersion = true;
                        }
                        else
                        {
                            return EnumResult.Cancel;
                        }
                    }
                }

                // サポート終了プリンターのチェック
                if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail)
                {
                    // End-of-support printers are only checked when they are hidden by option and
                    // the design targets a TelriviaPrinter device. The Printers lookup may return
                    // null, which skips the check.
                    if (MLDesign.Manager.App.OptionData.BasicSetting.DisplayEndOfSupportPrinterModel == false &&
                    oMLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                    {
                        Printer oPrinter = MLDesign.Manager.Printer.Printers[oMLFile.DesignSettings.PrinterModel];

                        if (oPrinter != null && oPrinter.BasicInfo.EndOfSupport == true)
                        {
                            string sMsg = string.Format(StringResource.MessageBoxText.EndOfSupportPrinter, oPrinter.BasicInfo.Name);
                            // The dialog receives the loaded file and the create-new flag.
                            UI.MessageBoxEndOfSupportPrinter oDialog = new UI.MessageBoxEndOfSupportPrinter(oMLFile, sMsg, bAsCreateNew);
                            oDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                            eEnumResult = EnumResult.OK;
                            MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                                () =>
                                {
                                    eEnumResult = oDialog.ShowDialog();
                                });

                            // A non-OK result lifts the edition restriction for end-of-support
                            // printers for this session and continues. OK marks the document as
                            // edited.
                            if (eEnumResult != EnumResult.OK)
                            {
                                // エディション条件を無視する
                                MLDesign.Manager.App.TemporaryEnableEndOfSupportPrinter = true;
                            }
                            else
                            {
                                this.m_bIsEditing = true;
                            }
                        }
                    }
                }

                // Color-printer designs can't be opened when the color printer is unavailable.
                if (MLDesign.Manager.App.IsAvailableColorPrinter == false && oMLFile.DesignSettings != null && oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    if (this.IsRestoring == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.PlusOpen, MessageBoxButton.OK);
                    }
                    return EnumResult.Error;
                }

                // ｺﾝﾊﾟｸﾄﾄｴﾝｼﾞﾝﾁｪｯｸ
                if (MLDesign.Manager.App.IsCompactEdition == true)
                {
                    // The compact edition accepts only layout files whose settings pass
                    // CanCompactSettings. Both failures show the same warning, even while
                    // restoring.
                    if (oMLFile.FileType != EnumFileType.Layout)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CompactOpen"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                    else if (oMLFile.CanCompactSettings == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_CompactOpen"), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }
                }

                if (oMLFile.FileType == EnumFileType.Layout || oMLFile.FileType == EnumFileType.HeadTail)
                {
                    eEnumResult = EnumResult.OK;
                    // The printer check, global information path handling and font recovery share
                    // one dispatcher call. Any non-OK eEnumResult set inside ends the open after
                    // Invoke returns.
                    MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                        () =>
                        {
                            // 使用プリンターチェック
                            EnumResult eInnerResult = this.CheckDesignPrinter(oMLFile);

                            if (eInnerResult != EnumResult.OK)
                            {
                                eEnumResult = eInnerResult;
                                return;
                            }

                            string sGlobalInfoPath = oMLFile.DesignSettings.GlobalInformationFile;

                            if (string.IsNullOrEmpty(sGlobalInfoPath) == false)
                            {
                                bool bIsNeedToMove = false;

                                // Relative global paths are resolved from the file's folder. For a
                                // restore, they are resolved from the parent of the backup's
                                // folder.
                                string sMLFolder = System.IO.Path.GetDirectoryName(sFilePath);
                                // 復元作業作業中は1階層上にしてください
                                if (bRestoreFromBackup == true)
                                {
                                    sMLFolder = System.IO.Path.GetDirectoryName(sMLFolder);
                                }
                                if (System.IO.Path.IsPathRooted(sGlobalInfoPath) == false)
                                {
                                    if (sGlobalInfoPath.StartsWith("ml-file-manager:///"))
                                    {
                                        sGlobalInfoPath = Common.MLFileManager.CommonIO.GetFullPath(sGlobalInfoPath.Replace("ml-file-manager:///", string.Empty).Replace('/', '\\'));
                                    }
                                    else
                                    {
                                        // Any other relative path is resolved against sMLFolder.
                                        sGlobalInfoPath = LibString.GetRootedPathFromBaseFolder(sMLFolder, sGlobalInfoPath);
                                    }
                                }

                                if (System.IO.File.Exists(sGlobalInfoPath) == false)
                                {
                                    // The answers are Yes to browse for a replacement, No to
                                    // continue with the missing path unchanged, and Cancel to stop
                                    // the open.
                                    MessageBoxResult eInnerMessageBoxResult = MessageBoxBase.ShowWarnningLevelMessage(string.Format(this.GetString("MessageBoxText.Q_GlobalFileNotFound"), sGlobalInfoPath), MessageBoxButton.YesNoCancel);
                                    if (eInnerMessageBoxResult == MessageBoxResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                        return;
                                    }
                                    else if (eInnerMessageBoxResult == MessageBoxResult.Yes)
                                    {
                                        CustomOpenFileDialog customOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenGlobal);
                                        customOpenFileDialog.Title = this.GetString("FileDialogTitle.OpenGlobal");
                                        customOpenFileDialog.Filter = Library.GetFilter(EnumFileType.Global);
                                        customOpenFileDialog.IsMultiSelect = false;

                                        // Closing the file dialog without choosing a file cancels
                                        // the whole open, not just the replacement.
                                        eInnerResult = customOpenFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow);

                                        if (eInnerResult.Equals(EnumResult.OK) == false)
                                        {
                                            eEnumResult = EnumResult.Cancel;
                                            return;
                                        }

                                        // The new path is stored in the form the file's PathType
                                        // asks for: relative to sMLFolder, or absolute.
                                        if (oMLFile.FileInfoSettings.PathType == EnumPathType.Relative)
                                        {
                                            oMLFile.DesignSettings.GlobalInformationFile = LibString.GetRelativePathFromBaseFolder(sMLFolder, customOpenFileDialog.FileName);
                                        }
                                        else
                                        {
                                            oMLFile.DesignSettings.GlobalInformationFile = customOpenFileDialog.FileName;
                                        }

                                        // The replaced path counts as an edit, and the change is
                                        // announced after the document is committed.
                                        this.m_bIsEditing = true;
                                        bChangeGlobal = true;
                                    }
                                    else
                                    {
                                        bIsNeedToMove = false;
                                    }
                                }

                                if (bIsNeedToMove == true)
                                {
                                    // 共通情報のロード
                                    string sError2;
                                    string sSaveFilePath = this.GetLoadSaveFilePath(oMLFile.DesignSettings.GlobalInformationFile);
                                    dtGlobalWriteTime = Library.TryGetLastWriteTime(sSaveFilePath);
                                    eInnerResult = LoadGlobalInformationFile(sSaveFilePath, EnumOpenMode.Refer, out oGlobalStream, out oGlobalFile, out sError2);
                                    if (eInnerResult != EnumResult.OK)
                                    {
                                        // 共通情報ファイルのロードエラー
                                        MessageBoxBase.ShowErrorLevelMessage(sError2, MessageBoxButton.OK);
                                        eEnumResult = eInnerResult;
                                        return;
                                    }
                                }
                            }

                            bool bIsDesignFontError;
                            bool bIsInputFontError;
                            IEnumerable<DesignObject> aDesignObject;
                            IEnumerable<InputObject> aInputObject;
                            // A false return means some fonts could not be recovered. The two
                            // flags say whether design objects, input objects or both are
                            // affected, and decide which dialog follows.
                            if (oMLFile.WindowsFontRecovery(true, out bIsDesignFontError, out bIsInputFontError, out aDesignObject, out aInputObject) == false)
                            {
                                // リカバリーかからダイアログ表示
                                // リカバリーできないフォント情報があった場合
                                if (bIsDesignFontError == true && bIsInputFontError == true)
                                {
                                    // When both sides are affected, one dialog lists the design
                                    // items first and then the input items.
                                    string[] sErrInputMessagesMain = this.GetListOfInputItemsWithWindowsFontErrors(aInputObject);
                                    string[] sErrDesignMessagesMain = this.GetListOfDesignItemsWithWindowsFontErrors(aDesignObject);

                                    string sTitle = StringResource.MessageBoxText.FontRecovery;
                                    string sText = string.Join(Environment.NewLine, new string[]
                                    {
                                            string.Join(Environment.NewLine, sErrDesignMessagesMain),
                                            string.Join(Environment.NewLine, sErrInputMessagesMain)
                                    });

                                    // Cancel in the font dialog stops the open. Any other result
                                    // continues.
                                    if (new FontRecovery(MLDesign.Manager.App.Name, sTitle, sText).ShowDialog() == EnumResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                        return;
                                    }
                                }
                                else if (bIsInputFontError == true)
                                {
                                    string[] sErrInputMessages = this.GetListOfInputItemsWithWindowsFontErrors(aInputObject);

                                    string sTitle = StringResource.MessageBoxText.FontRecoveryInput;
                                    string sText = string.Join(Environment.NewLine, new string[]
                                    {
                                            string.Join(Environment.NewLine, sErrInputMessages)
                                    });
                                    if (new FontRecovery(MLDesign.Manager.App.Name, sTitle, sText).ShowDialog() == EnumResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                        return;
                                    }
                                }
                                else
                                {
                                    string[] sErrDesignMessages = this.GetListOfDesignItemsWithWindowsFontErrors(aDesignObject);

                                    string sTitle = StringResource.MessageBoxText.FontRecoveryDesign;
                                    string sText = string.Join(Environment.NewLine, new string[]
                                    {
                                            string.Join(Environment.NewLine, sErrDesignMessages)
                                    });
                                    if (new FontRecovery(MLDesign.Manager.App.Name, sTitle, sText).ShowDialog() == EnumResult.Cancel)
                                    {
                                        eEnumResult = EnumResult.Cancel;
                                        return;
                                    }
                                }
                            }

                            // フォントのリカバリーにより変更が発生していた場合
                            this.m_bIsEditing = oMLFile.WindowsFontRecovery(false, out bIsDesignFontError, out bIsInputFontError, out aDesignObject, out aInputObject) == false || this.m_bIsEditing;
                        });

                    // Printer, global-file and font checks that cancelled or failed end the open
                    // here.
                    if (eEnumResult != EnumResult.OK)
                    {
                        return eEnumResult;
                    }
                }

                // 強制ベーシック、強制アドバンスモードのチェック
                if (IsBasic == true && oMLFile.CanBasicSetting == false)
                {
                    MessageBoxResult eMessageBoxResult = MessageBoxResult.OK;
                    MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                        () =>
                        {
                            // アドバンスモードに変更するか確認する
                            eMessageBoxResult = MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_ForceAdvanceMode"), MessageBoxButton.OKCancel);
                        });
                    if (eMessageBoxResult == MessageBoxResult.Cancel)
                    {
                        return EnumResult.Cancel;
                    }

                    if (MLDesign.Manager.App.ChangeTemporaryAdvanceMode(true, out sError) == false && IsRestoring == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_ChangeAdvanceMode", sError), MessageBoxButton.OK);
                    }
                }

                if (oMLFile.DesignSettings != null &&
                    string.IsNullOrEmpty(oMLFile.DesignSettings.GlobalInformationFile) == false &&
                    MLDesign.Manager.Variable != null)
                {
                    // A file with a global information file makes Global the last selected
                    // variable reference, provided the variable manager exists.
                    MLDesign.Manager.Variable.LastSelectVariableReferrence = EnumVariableReference.Global;
                }

                // 履歴ファイルにファイルパスを保存する
                if (bBackup == false && bAsCreateNew == false && bRestoreFromBackup == false)
                {
                    // The recent-files list is updated only for ordinary opens. Any error it
                    // reports is ignored, and the path may be the converted one.
                    this.UpdateRecentFiles(sFilePath, out sError);
                }

                if (bAsCreateNew == true)
                {
                    // The template stream is closed here, so the new document holds no handle on
                    // the template file.
                    Library.CloseMLFile(oFileStream);
                    oFileStream = null;

                    // 新規作成時のFileTypeはMLDesignで作られる型式とする
                    EnumMLFileFormat eFormat = MLDesign.Manager.App.OptionData.DefaultLayout.FileFormat;
                    EnumMLFileVersion eVersion = MLDesign.Manager.App.OptionData.DefaultLayout.FileVersion;

                    oMLFile.CreatorProductName = eFormat.ToString();
                    if (eFormat == EnumMLFileFormat.MLV5)
                    {
                        oMLFile.FileVersion = (int)eVersion;
                        oMLFile.MLFileVersion = MLFile.ApplicationFileVersionMLV6;
                    }
                    else
                    {
                        oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                        oMLFile.MLFileVersion = (int)eVersion;
                    }

                    // Code page and creator version come from the running application rather than
                    // the template.
                    oMLFile.CodePageName = MLDesign.Manager.App.MaintenanceSettings.CodePageName;
                    oMLFile.CreatorProductVersion = MLDesign.Manager.App.ProductVersion;

                    // この値はそのまま引き継がないようにクリアしておく
                    oMLFile.DefaultPrinter = string.Empty;

                    // 情報をクリアする
                    if (oMLFile.FileInfoSettings != null)
                    {
                        // Comment and title are emptied, and the user name is taken from the
                        // current Windows user.
                        oMLFile.FileInfoSettings.Comment = string.Empty;
                        oMLFile.FileInfoSettings.Title = string.Empty;
                        oMLFile.FileInfoSettings.UserName = Environment.UserName;

                        // 新規作成時は作成されるバージョン幅のファイルとして設定する
                        var version = oMLFile.GetFileFormatFileVersion();
                        oMLFile.FileInfoSettings.FileFormat = version.Item1;
                        oMLFile.FileInfoSettings.OutputFileVersion = (EnumMLFileVersion)version.Item3;
                    }
                    if (oMLFile.UpdateHistory != null)
                    {
                        // Creation and log entries are cleared so the new document's update
                        // history starts empty.
                        oMLFile.UpdateHistory.Create = null;
                        if (oMLFile.UpdateHistory.Logs != null)
                        {
                            oMLFile.UpdateHistory.Logs.Clear();
                        }
                    }

                    // Committed as a new, unmodified document under a path from
                    // GetCreateBackUpFilePath, with no stream or global file attached.
                    SetMyField(EnumOpenState.CreateNew, this.GetCreateBackUpFilePath(oMLFile.FileType), oMLFile.FileType, oMLFile, false, null, null, null);
                }
                else if (bBackup == true)
                {
                    Library.CloseMLFile(oFileStream);
                    oFileStream = null;

                    // The backup file itself is deleted once it has been loaded. The document is
                    // then committed as new and modified under GetCreateBackUpFilePath's path.
                    Library.DeleteFile(sFilePath);

                    SetMyField(EnumOpenState.CreateNew, this.GetCreateBackUpFilePath(oMLFile.FileType), oMLFile.FileType, oMLFile, true, null, null, null);
                    oGlobalStream = null; // 共通情報ファイルはここで解放されている
                }
                else
                {
                    // Both streams pass to SetMyField, and nulling them here stops finally from
                    // closing streams the manager now holds.
                    SetMyField(eOpenState, sFilePath, oMLFile.FileType, oMLFile, this.m_bIsEditing, oFileStream, oGlobalFile, oGlobalStream);
                    oFileStream = null;
                    oGlobalStream = null;
                }

                // Stores the global file's write time captured during this open, or null when none
                // was taken.
                this.m_dtGlobalWriteTime = dtGlobalWriteTime;

                // 参照ファイルはここで読み込む。
                this.LoadReferFiles();

                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                    () =>
                    {
                        // The edit buffer is cleared on the UI thread once the new document is in
                        // place.
                        MLDesign.Manager.Edit.ClearBuffer();
                    });

                // Set only after a successful commit, which is why it was cleared at the start.
                this.IsOpenedAsCreateNew = bAsCreateNew;

                // プリンターの解像度によるデザイン設定値の変換処理を行う（現在の解像度で開いた場合）
                if (MLFile.DesignSettings != null && MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    // Uses the committed document's printer model and DPM, so it must come after
                    // SetMyField.
                    MLDesign.Manager.Printer.UpdatePrinterDriverDpm(MLFile.DesignSettings.PrinterModel, MLFile.DesignSettings.PrinterDpm);
                }

                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                    () =>
                    {
                        // Listeners are notified with the committed path, type and file, after
                        // reference files are loaded and the buffer is cleared.
                        this.NotifyOpened(this.FilePath, this.FileType, this.MLFile);
                    });

                // 共通情報ファイルパスを変更した場合はお知らせを出す
                if (bChangeGlobal)
                {
                    MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                        () =>
                        {
                            // Tells the user that the global information path stored in the file
                            // was replaced.
                            MessageBoxBase.ShowInformationLevelMessage(this.GetString("MessageBoxText.I_GlobalChanged"), MessageBoxButton.OK);
                        });
                }

                // 印刷情報を分離していた場合
                if (this.MLFile.IsDetachPrintingInfo() == true)
                {
                    // 印刷情報をロードする
                    this.MLFileSettings = this.LoadDetachedPrintingInfo(this.MLFile, this.FilePath, this.GlobalFile);
                }

                if (MLDesign.Manager.App.OptionData.BasicSetting.UpdateGlobalInformationOnStart == true && this.FileType == EnumFileType.Layout && string.IsNullOrEmpty(MLDesign.Manager.Design.GetGlobalInformationPath()) == false)
                {
                    // 起動時に最新の共通情報に合わせて更新する
                    ArrayOfInputObject oInputObjects = (MLDesign.Manager.Input.GetInputSettings()?.InputObjects?.Clone()) as ArrayOfInputObject;
                    MLDesign.Manager.Input.UpdateGlobalInputItems(oInputObjects);
                }

                // Auto-save starts only after every check has passed and the document is
                // committed.
                this.m_oAutoSave.Start();

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // Exceptions are reported on the UI thread and turned into Error, and finally
                // still runs.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(
                    () =>
                    {
                        this.HandleException(oException, true);
                    });

                return EnumResult.Error;
            }
            finally
            {
                if (oFileStream != null)
                {
                    // Closes a stream that was never handed over, whether the open returned early
                    // or threw.
                    Library.CloseMLFile(oFileStream);
                }

                if (oGlobalStream != null)
                {
                    Library.CloseMLFile(oGlobalStream);
                }

                // BeginInvoke queues this work without waiting, and it is queued on every exit
                // path, including Cancel and Error.
                MLDesign.Manager.App.MainWindow.Dispatcher.BeginInvoke(
                    new Action(
                        () =>
                        {
                            try
                            {
                                // コモンコマンドのＣａｎＥｘｅｃｕｔｅ判定
                                MLDesign.Manager.Window.Main.ViewModel.FileCommand.AllCommandCanExecute();

                                // 復元時は保存する
                                if (bRestoreFromBackup == true)
                                {
                                    // Restore flags are set before saving. Files found on the
                                    // server through IsItemInServer also skip the backup step on
                                    // restore.
                                    this.m_bIsRestoreFromBackup = true;
                                    if (Common.MLFileManager.CommonIO.IsItemInServer(this.FilePath))
                                    {
                                        this.SkipBackupOnRestore = true;
                                    }
                                    // The restored document is saved only when the save command
                                    // reports that it can run.
                                    if (MLDesign.Manager.Window.Main.ViewModel.FileCommand.FileSaveCommand.CanExecute(null))
                                        MLDesign.Manager.Window.Main.ViewModel.FileCommand.FileSaveCommand.Execute(null);
                                }
                            }
                            catch { }
                        }));
            }
        }
    }
}
