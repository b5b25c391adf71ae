/*
 * Handles the maintenance tool's window-level work: it lazily builds and shows the main window,
 * and runs settings dialogs that edit a clone and copy it back only on OK. It also raises a
 * clipboard-change event and reloads the maintenance settings. Environment settings are exported
 * by copying selected files from the shared data folder and the roaming folder into a fresh temp
 * folder, writing system and license text files there, and zipping the folder to a chosen path.
 * Import unzips an archive into another temp folder and mirrors its Settings and Options
 * subfolders onto those two folders. Both export and import delete their temp folder in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLMaintenance.Window.UI;
using TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog;
using System.IO;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using Library = TELRIVIA.MLV5.Common.File.Library;
using StringResource = TELRIVIA.MLV5.Common.Windows.StringResource;

namespace TELRIVIA.MLV5.MLMaintenance.Window
{
    /// <summary>
    /// Derives from CommonManagerBase, which supplies SetRecource, GetString and the
    /// HandleException overloads used throughout.
    /// </summary>
    public class Manager : CommonManagerBase
    {
        /// <summary>
        /// クリップボードが変更されたときに発生します。
        /// </summary>
        public event EventHandler ClipboardChanged;

        /// <summary>
        /// Cached main window: null until the Main getter first succeeds, and left null when
        /// construction throws, so the next access tries again.
        /// </summary>
        private Main m_oMain;
        /// <summary>
        /// Loads the window string dictionary into a throwaway FrameworkElement and passes it to
        /// the base class. This is done once per manager, before any GetString call made by the
        /// export and import code.
        /// </summary>
        public Manager()
        {
            FrameworkElement oBase = new FrameworkElement ();
            oBase.Resources = LibResource.GetDictionary("Window/String.xaml");
            SetRecource(oBase);
        }
        public Main Main
        {
            // Lazy creation: the window is built on first access and the same instance is returned
            // afterwards.
            get
            {
                //中身が無い場合、作り直す
                if (m_oMain == null)
                {
                    // On a construction failure the exception is reported to the application and
                    // shown as an error box, then the getter returns null; callers must cope with
                    // a null window.
                    try
                    {
                        m_oMain = new Main();
                    }
                    catch (Exception ex)
                    {
                        global::TELRIVIA.MLV5.MLMaintenance.Manager.App.HandleException(ex, false);
                        MessageBoxBase.ShowErrorLevelMessage(
                            StringResource.MessageBoxText.GetShowMainFailed(ex), MessageBoxButton.OK,
                            null, "#AppName#");
                    }
                }
                return m_oMain;
            }
        }


        /// <summary>
        /// アプリケーション別情報表示の App Version を取得します。<para />
        /// 別バージョンで過去のデータと互換性がない場合は、値を変更します。
        /// </summary>
        public string WindowLayoutAppVersion { get { return Const.WindowLayoutAppVersion; } }
        /// <summary>
        /// メインウィンドウを表示します。
        /// </summary>
        public bool ShowMain()
        {
            try
            {
                // If the Main getter returned null, this call throws, and the catch below turns
                // that into a false result.
                Main.Show();
                return true;
            }
            catch (Exception ex)
            {
                global::TELRIVIA.MLV5.MLMaintenance.Manager.App.HandleException(ex, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    StringResource.MessageBoxText.GetShowMainFailed(ex), MessageBoxButton.OK,
                    null, "#AppName#");
                return false;
            }
        }


        /// <summary>
        /// 管理者モードの切り替えパスワードを登録して、ダイアルログを表示します。
        /// </summary>
        /// <param name="oMaintenanceSettings">保守・設定データ</param>
        /// <returns>設定の処理結果</returns>
        public EnumResult SetAdminPassword(ref MaintenanceSettings oMaintenanceSettings)
        {
            // Any exception from cloning or from showing the dialog is reported under the same
            // resource key as a dialog error, and the method returns EnumResult.Error.
            try
            {
                // The dialog binds to a clone, so edits made before a cancel never reach the
                // caller's object.
                MaintenanceSettings getAnswer =
                    oMaintenanceSettings.Clone() as MaintenanceSettings;

                Exception exception;
                var oWindow = new UI.Dialog.SetAdminPassword() { DataContext = getAnswer };
                // The dialog reports its own failures through the out parameter instead of
                // throwing, and that exception is handled only in the Error case below.
                EnumResult enumResult = oWindow.ShowDialog(out exception);


                // Results other than OK and Error fall through, and the caller's reference is
                // returned unchanged.
                switch (enumResult)
                {
                    case EnumResult.OK:
                        // Replaces the caller's reference with the edited clone rather than
                        // copying values into the original object.
                        oMaintenanceSettings = getAnswer;
                        break;
                    case EnumResult.Error:
                        HandleException("Message.Ex_SetAdminPassword", exception, true);
                        break;
                }

                return enumResult;
            }
            catch (Exception e)
            {
                HandleException("Message.Ex_SetAdminPassword", e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ライセンス登録情報を登録して、ダイアルログを表示します。
        /// </summary>
        /// <param name="oLicenseAuthenticationSettings">ライセンス認証情報</param>
        /// <returns>設定の処理結果</returns>
        public EnumResult SerialNumberSettng(ref LicenseAuthenticationSettings oLicenseAuthenticationSettings)
        {
            // Same clone, show and copy-back pattern as SetAdminPassword, reported under the user
            // registration message key.
            try
            {
                LicenseAuthenticationSettings getAnswer = oLicenseAuthenticationSettings.Clone() as LicenseAuthenticationSettings;
                Exception exception;
                var oWindow = new UI.Dialog.SerialNumber() { DataContext = getAnswer };
                EnumResult enumResult = oWindow.ShowDialog(out exception);


                switch (enumResult)
                {
                    case EnumResult.OK:
                        oLicenseAuthenticationSettings = getAnswer;
                        break;
                    case EnumResult.Error:
                        HandleException("Message.Ex_UserRegistration", exception, true);
                        break;
                }

                return enumResult;
            }
            catch (Exception e)
            {
                HandleException("Message.Ex_UserRegistration", e, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// パブリッシュパスワードを登録して、ダイアルログを表示します。
        /// </summary>
        /// <param name="oServerSettings">サーバー設定</param>
        /// <returns>設定の処理結果</returns>
        public EnumResult SetPublishPassword(ref ServerSettings oServerSettings)
        {
            // Unlike the two methods above, this method has no try/catch, so exceptions from Clone
            // or the dialog reach the caller. The overload used here has no out exception.
            var answer = oServerSettings.Clone() as ServerSettings;

            var dialog = new UI.Dialog.PublishPassword() { DataContext = answer };
            var ret = dialog.ShowDialog();
            if (ret == EnumResult.OK)
            {
                // Only on OK does the caller's reference point to the edited clone; for any other
                // result the caller keeps its original object.
                oServerSettings = answer;
            }
            return ret;
        }
        /// <summary>
        /// 管理者モード切替パスワードを登録して、ダイアルログを表示します。
        /// </summary>
        /// <param name="oServerSettings">サーバー設定</param>
        /// <returns>設定の処理結果</returns>
        public EnumResult SetAdminModePassword(ref ServerSettings oServerSettings)
        {
            // Same pattern as SetPublishPassword, using the AdminModePassword dialog. Exceptions
            // also propagate to the caller here.
            var answer = oServerSettings.Clone() as ServerSettings;

            var dialog = new AdminModePassword() { DataContext = answer };
            var ret = dialog.ShowDialog();
            if (ret == EnumResult.OK)
            {
                oServerSettings = answer;
            }
            return ret;
        }

        /// <summary>
        /// クリップボードの変更を通知します。
        /// </summary>
        public void NotifyClipboardChanged()
        {
            // With no subscribers the event field is null, so this guard is needed before raising
            // it. The sender is this manager.
            if (ClipboardChanged != null)
            {
                ClipboardChanged(this, EventArgs.Empty);
            }
        }
        #region 環境設定のコピー

        /// <summary>
        /// 環境設定をエクスポートをします。
        /// </summary>
        /// <param name="owner">ダイアログのオーナー</param>
        /// <returns>true:正常終了 false:エラー</returns>
        public bool ExportEnvironmentSettings(System.Windows.Window owner)
        {
            // The temp path is fetched before the try block so that the finally block can delete
            // it on every exit path, including a cancel.
            string tempFolder = Library.GetNewTempFolder();

            try
            {
                #region ファイルコピー
                // Tempフォルダ配下にサブフォルダを作る
                if (!Library.CreateFolder(tempFolder))
                {
                    // Fails the export when the root temp folder can't be created. The catch below
                    // shows the warning box, so nothing is zipped.
                    throw new InvalidOperationException();
                }

                // Creates a layout inside the archive of four subfolders named Settings, Log,
                // Options and HistoryFiles. Their creation results are not checked.
                string copySettingsFolder = Path.Combine(tempFolder, EnvironmentSettings.SETTINGS_FOLDER);
                string copyLogFolder = Path.Combine(tempFolder, EnvironmentSettings.LOG_FOLDER);
                string copyOptionFolder = Path.Combine(tempFolder, EnvironmentSettings.OPTIONS_FOLDER);
                string copyHistoryFilesFolder = Path.Combine(tempFolder, EnvironmentSettings.HISTORYFILES_FOLDER);
                Library.CreateFolder(copySettingsFolder);
                Library.CreateFolder(copyLogFolder);
                Library.CreateFolder(copyOptionFolder);
                Library.CreateFolder(copyHistoryFilesFolder);

                // データディレクトリからファイルをコピーする
                CopyFilesToFolder(EnvironmentSettings.TargetProgramDataFiles, EnvironmentSettings.ProgramDataFolderPath, copySettingsFolder);

                // Copies the Log and HistoryFiles folders from the data directory. A folder that
                // doesn't exist is skipped. Only files directly inside the folder are copied, so
                // nested subfolders are not exported.
                foreach (var folderName in EnvironmentSettings.TargetProgramDataFolders)
                {
                    string folderPath = Path.Combine(EnvironmentSettings.ProgramDataFolderPath, folderName);
                    DirectoryInfo folderInfo = new DirectoryInfo(folderPath);

                    if (folderInfo.Exists)
                    {
                        var folderFiles = folderInfo.EnumerateFiles().Select(f => f.Name).ToList();
                        // This target path is the same as copyLogFolder or copyHistoryFilesFolder,
                        // built by concatenation rather than with Path.Combine.
                        CopyFilesToFolder(folderFiles, folderPath, tempFolder + "\\" + folderName);
                    }
                }

                // ローミングディレクトリからファイルをコピーする
                CopyFilesToFolder(EnvironmentSettings.TargetRoamingFolderFiles, EnvironmentSettings.RoamingFolderPath, copyOptionFolder);

                // ShowSystemInformationのテキストファイルを出力する
                new Common.App.UI.Dialog.Environment().ExecuteFileSaveContents(Path.Combine(tempFolder, EnvironmentSettings.SYSTEMINFO_FILE));

                // ライセンス情報を出力する
                var license = new UI.License();
                // The license information and specification texts are joined with a single "\n"
                // and written as one file at the archive root.
                string licenseText = license.GetLicenseInformationText();
                string licenseSpecificationText = license.GetLicenseSpecificationText();
                string exportText = licenseText + "\n" + licenseSpecificationText;
                System.IO.File.WriteAllText(Path.Combine(tempFolder, EnvironmentSettings.LICENSEINFO_FILE), exportText);

                #endregion

                #region ファイル出力ダイアログ
                // The save dialog opens on the desktop. The name from the SETTINGS_FILE_NAME
                // pattern fills {0} with the current date as six digits in year, month, day order.
                var saveFileDialog = CustomSaveFileDialog.Create(EnumFileDialogType.ExportEnvironmentSettings);
                saveFileDialog.Title = GetString("DialogExport.Title");
                saveFileDialog.Filter = GetString("Dialog.Filter");
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                saveFileDialog.FileName = string.Format(EnvironmentSettings.SETTINGS_FILE_NAME, DateTime.Now.ToString("yyMMdd"));

                // A cancel returns false without any message. The temp folder is still removed in
                // the finally block.
                if (saveFileDialog.ShowDialog(owner) != EnumResult.OK)
                {
                    return false;
                }

                string filePath = saveFileDialog.FileName;
                // Any existing file at the chosen path is deleted first, so the zip is always
                // written as a new file rather than added to an old one.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                // フォルダごと設定ファイルを圧縮する
                LibZip.CreateZipWithSubdirectories(filePath, tempFolder);

                MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_ExportSuccess"),
                    MessageBoxButton.OK, null, "#AppName#");
                return true;

                #endregion
            }
            catch (Exception e)
            {
                // A failure at any step shows the exception message in a warning box before it is
                // reported; the partly built temp folder is cleaned up in the finally block.
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExportFailed", e.Message),
                    MessageBoxButton.OK, null, "#AppName#");
                HandleException(e, false);
                return false;
            }
            finally
            {
                if (Directory.Exists(tempFolder))
                {
                    LibIo.DeleteDirectory(tempFolder);
                }
            }
        }

        /// <summary>
        /// 環境設定をインポートをします。
        /// </summary>
        /// <returns>true:正常終了 false:エラー</returns>
        public bool ImportEnvironmentSettings(System.Windows.Window owner, string importFileName = "")
        {
            // Tempフォルダ配下にサブフォルダを作る
            string copyFolder = Library.GetNewTempFolder();

            // No disk changes happen until the file is chosen, running applications are checked
            // and the user confirms; a no at any of these returns false.
            try
            {
                #region ファイル入力ダイアログ
                string fileName;

                // オプションファイルが指定されている場合は、ダイアログは出さず、直接ファイルパスをセット
                if (!string.IsNullOrWhiteSpace(importFileName)){
                    fileName = importFileName;
                }
                else
                {
                    if (owner == null)
                    {
                        // Thrown inside the try block, so it ends up as the import-failed warning
                        // box rather than reaching the caller.
                        throw new ArgumentNullException(nameof(owner));
                    }

                    var openFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.ImportEnvironmentSettings);
                    openFileDialog.Title = GetString("DialogImport.Title");
                    openFileDialog.Filter = GetString("Dialog.Filter");
                    openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

                    if (openFileDialog.ShowDialog(owner) != EnumResult.OK)
                    {
                        return false;
                    }

                    fileName = openFileDialog.FileName;
                }

                // If any related application is running, the CheckRunningApplication dialog must
                // return OK before the import continues. With none running, no dialog is shown.
                List<string> processNames = global::TELRIVIA.MLV5.MLMaintenance.Manager.App.CheckRunningMLApplication(out bool isMLServerRunning);
                if (processNames.Count > 0 && new CheckRunningApplication(processNames, isMLServerRunning, EnumCheckRunningApplicationType.EnvironmentSettingsImport).ShowDialog() != EnumResult.OK)
                {

                    return false;

                }

                // 設定取り込みに関するメッセージ
                if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_ImportConfirmation"),
                    MessageBoxButton.YesNo, null, "#AppName#") != MessageBoxResult.Yes)
                {
                    return false;
                }
                #endregion

                #region ファイルコピー
                // Extraction happens only after confirmation. The whole archive goes into the temp
                // folder, including Log, HistoryFiles and the root text files that are ignored
                // later.
                LibZip.ExtractAllWithSubdirectories(fileName, copyFolder);

                DirectoryInfo sourceFolder = new DirectoryInfo(copyFolder);
                // Only top-level subfolders named Settings or Options (case-insensitive) take part
                // in the import. Everything else in the archive is ignored.
                var sourceSubFolders = sourceFolder.GetDirectories()
                    .Where(f => IsSettingsFolder(f) || IsOptionsFolder(f)).ToList();
                DirectoryInfo programDataFolder = new DirectoryInfo(EnvironmentSettings.ProgramDataFolderPath);
                DirectoryInfo roamingDataFolder = new DirectoryInfo(EnvironmentSettings.RoamingFolderPath);


                // Only files directly inside each target folder are listed; subfolders of the data
                // and roaming folders are never touched.
                var existingProgramDataFiles = programDataFolder.GetFiles("*").ToList();
                var existingRoamingDataFiles = roamingDataFolder.GetFiles("*").ToList();
                var existingProgramFilesSettings = new List<string>();
                var existingProgramFilesLog = new List<string>();
                var existingRoamingFilesOption = new List<string>();
                var existingRoamingFilesNotOption = new List<string>();

                // 既存のデータディレクトリに存在するファイルのうち、環境設定フォルダにあるものをリストを作成
                foreach (var file in existingProgramDataFiles)
                {
                    // Collects the known data-directory settings names that are present on disk,
                    // using the casing from TargetProgramDataFiles.
                    foreach (string fileNameBox in EnvironmentSettings.TargetProgramDataFiles)
                    {
                        if (string.Equals(file.Name, fileNameBox, StringComparison.InvariantCultureIgnoreCase))
                        {
                            existingProgramFilesSettings.Add(fileNameBox);
                            break;
                        }
                    }
                }

                // 既存のローミングフォルダに存在するファイルのうち、取り込みフォルダにあるものをリストを作成
                foreach (var file in existingRoamingDataFiles)
                {
                    // Collects the known roaming option files that are present on disk, matched in
                    // the same case-insensitive way.
                    foreach (string fileNameBox in EnvironmentSettings.TargetRoamingFolderFiles)
                    {
                        if (string.Equals(file.Name, fileNameBox, StringComparison.InvariantCultureIgnoreCase))
                        {
                            existingRoamingFilesOption.Add(fileNameBox);
                            break;
                        }
                    }
                }

                // 取り込みフォルダにあるファイルのリストを作成
                foreach (var sourceDir in sourceSubFolders)
                {
                    if (IsSettingsFolder(sourceDir))
                    {
                        foreach (var file in sourceDir.GetFiles())
                        {
                            existingProgramFilesLog.Add(file.Name);
                        }
                    }
                    if (IsOptionsFolder(sourceDir))
                    {
                        foreach (var file in sourceDir.GetFiles())
                        {
                            existingRoamingFilesNotOption.Add(file.Name);
                        }
                    }
                }

                // 既存のデータディレクトリに存在して、取り込みソースに存在しないファイルのリストを作成
                var removeProgramDataFiles = existingProgramFilesSettings.Except(existingProgramFilesLog).ToList();
                var removeRoamingDataFiles = existingRoamingFilesOption.Except(existingRoamingFilesNotOption).ToList();

                // データディレクトリに存在して、取り込みソースに存在しないファイルを削除
                foreach (var file in removeProgramDataFiles)
                {
                    string filePath = Path.Combine(EnvironmentSettings.ProgramDataFolderPath, file);
                    // A file that can't be deleted stays in place and the import carries on; such
                    // failures are never reported.
                    try
                    {
                        if (System.IO.File.Exists(filePath))
                            System.IO.File.Delete(filePath);
                    }
                    catch (Exception)
                    {
                        // ファイル削除の失敗は無視する
                    }
                }
                // ローミングフォルダに存在して、取り込みフォルダに存在しないファイルを削除
                foreach (var file in removeRoamingDataFiles)
                {
                    string filePath = Path.Combine(EnvironmentSettings.RoamingFolderPath, file);
                    try
                    {
                        if (System.IO.File.Exists(filePath))
                            System.IO.File.Delete(filePath);
                    }
                    catch (Exception)
                    {
                        // ファイル削除の失敗は無視する
                    }
                }

                // Copies every file in the archive's Settings and Options folders, not only the
                // names in the target lists, and overwrites existing files.
                foreach (var sourceDir in sourceSubFolders)
                {
                    foreach (var sourceFileInfo in sourceDir.GetFiles())
                    {
                        // After the filter above each folder is either Settings or Options, so one
                        // of the two branches always sets the target path.
                        string targetFolderPath = string.Empty;
                        if (IsSettingsFolder(sourceDir))
                            targetFolderPath = EnvironmentSettings.ProgramDataFolderPath;
                        else if (IsOptionsFolder(sourceDir))
                            targetFolderPath = EnvironmentSettings.RoamingFolderPath;

                        string target = Path.Combine(targetFolderPath, sourceFileInfo.Name);
                        // If a copy throws part way through, deletions and copies already done are
                        // not undone; the catch shows the failure warning.
                        sourceFileInfo.CopyTo(target, true);
                    }
                }

                MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_ImportSuccess"),
                    MessageBoxButton.OK, null, "#AppName#");
                return true;
                #endregion
            }
            catch (Exception e)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ImportFailed", e.Message),
                    MessageBoxButton.OK, null, "#AppName#");
                HandleException(e, false);
                return false;
            }
            finally
            {
                // Runs on success, cancel and failure alike. It removes the extracted archive but
                // never the files already copied into the live folders.
                if (Directory.Exists(copyFolder))
                {
                    LibIo.DeleteDirectory(copyFolder);
                }
            }
        }

        #region コピー処理
        /// <summary>
        /// 指定したファイルリストを指定されたフォルダからコピーする
        /// </summary>
        /// <param name="files">対象ファイルリスト</param>
        /// <param name="sourceFolderPath">対象フォルダパス</param>
        /// <param name="targetFolderPath">コピー先フォルダパス</param>
        private void CopyFilesToFolder(IEnumerable<string> files, string sourceFolderPath, string targetFolderPath)
        {
            // Names whose source file doesn't exist are skipped silently.
            foreach (string fileName in files)
            {
                string filePath = Path.Combine(sourceFolderPath, fileName);
                string copyDestPath = Path.Combine(targetFolderPath, fileName);

                if (System.IO.File.Exists(filePath))
                {
                    try
                    {
                        // File.Copy is called without overwrite, so a destination that already
                        // exists throws. The error is reported and the loop moves on, so a single
                        // failure doesn't stop the rest.
                        System.IO.File.Copy(filePath, copyDestPath);
                    }
                    catch (Exception e)
                    {
                        HandleException(e, false);
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive match on the folder name only, so "settings" or "SETTINGS" from an
        /// archive are both accepted.
        /// </summary>
        internal static bool IsSettingsFolder(DirectoryInfo di)
        {
            return string.Equals(di.Name, EnvironmentSettings.SETTINGS_FOLDER, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Same case-insensitive name match as IsSettingsFolder, but for the Options folder.
        /// </summary>
        internal static bool IsOptionsFolder(DirectoryInfo di)
        {
            return string.Equals(di.Name, EnvironmentSettings.OPTIONS_FOLDER, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion
        /// <summary>
        /// MLMaintenanceの再初期化を行います。
        /// </summary>
        public void ReloadMLMaintenance()
        {
            // 保守設定を再読み込みする
            global::TELRIVIA.MLV5.MLMaintenance.Manager.App.InitMaintenanceSettings(out string errorMessage);
            // A reload error is only shown as a warning; the method still goes on to refresh the
            // main window's bindings.
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    errorMessage, MessageBoxButton.OK,
                    null, "#AppName#");
            }
            // Goes through the Main getter, which first builds the window if it doesn't exist yet.
            Main.UpdateBindings();
        }
        #endregion

        private static class Const
        {
            public static readonly string WindowLayoutAppVersion = "0.4";
        }

        private static class EnvironmentSettings
        {
            /// <summary>
            /// These folder names are used both to lay out the exported archive and to recognise
            /// its subfolders on import. Changing one breaks imports of archives made with the old
            /// name.
            /// </summary>
            public const string SETTINGS_FOLDER = "Settings";
            public const string LOG_FOLDER = "Log";
            public const string OPTIONS_FOLDER = "Options";
            public const string HISTORYFILES_FOLDER = "HistoryFiles";
            /// <summary>
            /// The {0} placeholder is filled with the export date by ExportEnvironmentSettings.
            /// </summary>
            public const string SETTINGS_FILE_NAME = "MLV6EnvironmentSettings_{0}.mlsetx";
            /// <summary>取り込み・エクスポート時のシステム情報のファイル名</summary>
            public const string SYSTEMINFO_FILE = "SystemInformation.txt";
            /// <summary>取り込み・エクスポート時のライセンス情報のファイル名</summary>
            public const string LICENSEINFO_FILE = "LicenseInformation.txt";
            /// <summary>P_PROGAMDATA</summary>
            public static string ProgramDataFolderPath
            {
                // Recomputed on each access under the all-users application data folder, which is
                // the source on export and a target on import.
                get
                {
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6");
                }
            }
            /// <summary>P_ROMAING</summary>
            public static string RoamingFolderPath
            {
                // Recomputed on each access under the current user's roaming application data
                // folder.
                get
                {
                    return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");
                }
            }

            /// <summary>コピーするファイルリスト</summary>
            public static readonly string[] TargetProgramDataFiles = new string[]
            {
                "MaintenanceSettings.xml",
                "MLWatchConfig.xml",
                "MLWatchSettings.xml",
            };

            /// <summary>コピーするサブディレクトリ名リスト</summary>
            public static readonly string[] TargetProgramDataFolders = new string[]
            {
                LOG_FOLDER,
                HISTORYFILES_FOLDER,
            };

            /// <summary>コピーするファイルリスト</summary>
            public static readonly string[] TargetRoamingFolderFiles = new string[]
{
                "MLPrint.Option.xml",
                "MLDesign.Option.xml",
                "MLSort.Option.xml",
                "MLPresetMaintenance.Option.xml",
                "MLPresetPrint.Option.xml",
                "MLConvert.Option.xml",
                "PrinterConvert.Option.xml"
            };
        }
    }
}
