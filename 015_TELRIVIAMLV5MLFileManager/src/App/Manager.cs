/*
 * Hosts the file manager application's manager: on construction it sets the application type and
 * display name, loads its string resources and prepares server connection settings. It exposes the
 * option file path and cache folders under the roaming AppData folder, and shows warning boxes
 * whose text comes from string resource keys. The Option settings are read from and written to an
 * XML file in the shared data folder. ShowOption clones the current Option before opening the
 * dialog, saves when the result differs, and restores the clone on cancel. Until LoadOption runs,
 * a default-constructed Option is in use.
 */
#region using
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLFileManager.App.Data;
using TELRIVIA.MLV5.MLFileManager.App.UI.Dialog;
using ManagerBase = TELRIVIA.MLV5.Common.App.ManagerBase;
using Library = TELRIVIA.MLV5.Common.File.Library;
using StringResource = TELRIVIA.MLV5.Common.App.StringResource;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
#endregion

namespace TELRIVIA.MLV5.MLFileManager.App
{
    #region 시스템 관리
    public partial class Manager : ManagerBase
    {
        #region 멤버 변수
        private FileManagerSettings _fileManagerInformation = new FileManagerSettings();
        private Data.Option _option = new Data.Option();
        #endregion

        #region 속성 정의
        private string OptionFilePath
        {
            // The option file sits in the shared data folder, so LoadOption and SaveOption always
            // point at the same file.
            get { return Path.Combine(ManagerBase.DataFolder, "MLFileManager.Option.xml"); }
        }

        public FileManagerSettings FileManagerSettings
        {
            get { return _fileManagerInformation; }
            set
            {
                // The value is stored only when it compares unequal to the current one; nothing
                // else happens in the setter, so no change notification is raised.
                if (_fileManagerInformation != value)
                {
                    _fileManagerInformation = value;
                }
            }
        }

        public Data.Option Option
        {
            get { return _option; }
            set
            {
                if (_option != value)
                {
                    _option = value;
                }
            }
        }
        /// <summary>
        /// The root is the roaming AppData folder plus TELRIVIA\MLV6, prefixed so that deep paths
        /// beyond the classic path length limit can still be used.
        /// </summary>
        public string BaseRootPath => CommonIO.GetPathWithLongPathPrefix(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6"));
        public string CacheRootPath => CommonIO.GetPathWithLongPathPrefix(Path.Combine(BaseRootPath, "Cache"));
        public string CachePendingPath => CommonIO.GetPathWithLongPathPrefix(Path.Combine(BaseRootPath, "CachePending"));
        public string CacheFolderName => "Cache";
        #endregion

        #region 생성자
        public Manager()
        {
            this.ApplicationType = EnumApplicationType.MLFileManager;
            this.Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), this.ApplicationType);

            //리소스 적용
            FrameworkElement recourceElement = new FrameworkElement() { Resources = LibResource.GetDictionary("App/String.xaml") };
            // String resources must be applied here, before any GetString call made by the message
            // box methods.
            this.SetRecource(recourceElement);

            string error;
            // Any error text from loading the server connection settings is discarded, so
            // construction never fails on it.
            this.InitServerConnectionSettings(out error);
        }
        #endregion

        #region Public 함수
        #region 메시지 박스
        public void ShowLicenseNotRegisteredMessageBox()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_LicenseNotRegistered"));
        }

        public void ShowCannotLoadServerConnectionSettingsWithErrorMessageBox(string errorMessage)
        {
            // Blank or whitespace-only text is rejected as well as null, all with
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                throw new ArgumentNullException("errorMessage");
            }

            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CannotLoadServerConnectionSettingsWithError", errorMessage));
        }

        public void ShowDeviceInfoNotFoundMessageBox()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_DeviceInfoNotFound"));
        }

        public void ShowLicenseAuthenticationNotCompleteMessageBox()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_LicenseAuthenticationNotComplete"));
        }

        public void ShowLicenseTypeIsNotOnlineMessageBox(LicenseAuthenticationType licenseAuthenticationType)
        {
            // The enum value's name builds the resource key, so a value named X looks up
            // "LicenseAuthenticationType.X" in the base strings.
            string licenseAuthenticationTypeString = GetBaseString(string.Format("LicenseAuthenticationType.{0}", licenseAuthenticationType));
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_LicenseTypeIsNotOnline", licenseAuthenticationTypeString));
        }

        public void ShowServiceNotRunningMessageBox()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ServiceNotRunning"));
        }

        public void ShowServiceStoppedMessageBox()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ServiceStopped"));
        }

        public void ShowCannotLaunchApplicationWhileOfflineMessage()
        {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CannotLaunchApplicationWhileOffline"));
        }
        #endregion

        #region 환경 설정
        public bool LoadOption(out string error)
        {
            error = string.Empty;

            try
            {
                // A missing file counts as success and leaves the current Option in place, which
                // lets a first run start with defaults.
                if (File.Exists(OptionFilePath) == false) { return true; }
                using (FileStream reader = new FileStream(OptionFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Data.Option));
                    _option = xmlSerializer.Deserialize(reader) as Data.Option;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // On any failure the message is passed back in error and false is returned. If the
                // exception happened before assignment, _option keeps its previous value.
                error = ex.Message;
                return false;
            }
        }
        private bool SaveOption()
        {
            try
            {
                string directory = Path.GetDirectoryName(OptionFilePath);
                // The folder is created first because the data folder may not exist yet on a first
                // save.
                if (Directory.Exists(directory) == false) { Library.CreateFolder(directory); }

                string error;
                // A non-OK save result is reported to the user with the error text that
                // Library.SaveFile returned.
                if (Library.SaveFile(OptionFilePath, _option, out error, FileShare.ReadWrite) != EnumSaveResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveOptionFile(error));
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are both passed to HandleException and shown to the user,
                // and the method returns false.
                this.HandleException(ex);

                MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveOptionFile(ex.Message));
                return false;
            }
        }

        public void ShowOption()
        {
            // The clone is taken before the dialog opens because the dialog receives the live
            // Option, and the cancel path needs an untouched copy to restore.
            Data.Option oldOption = Option.Clone() as Data.Option;
            UI.Dialog.Option optionDialog = new UI.Dialog.Option(Option);
            if (optionDialog.ShowDialog(this.MainWindow) == EnumResult.OK)
            {
                // Saving is skipped when the dialog's DataContext compares equal to the clone
                // taken before the dialog.
                if ((optionDialog.DataContext as Data.Option) != oldOption)
                {
                    this.SaveOption();
                }
                Option = optionDialog.DataContext as Data.Option;
            }
            else //취소
            {
                // On cancel the pre-dialog clone replaces Option, discarding any edits the dialog
                // made to the instance it was given.
                Option = oldOption;
            }
        }
        #endregion

        public void ShowVersionInfo()
        {
            UI.Dialog.Version versionDlg = new UI.Dialog.Version();
            // The version dialog is modal over the main window, and its result is ignored.
            versionDlg.ShowDialog(this.MainWindow);
        }
        #endregion
    }
    #endregion
}
