/*
 * Drives the license authentication application: it sets the application type, name and string
 * resources, reads the command line for a "/url" activation argument, maps operating editions to
 * authentication editions, and restores option and settings XML files from the server after
 * authentication. The restore path runs PromptRestoreOptionSettingsFiles. That method calls
 * GetOptionSettingsFiles to list the account's server folders once, asks the user, requests a
 * download URL for each matched file, fetches the files into a temporary folder and copies them
 * into local ApplicationData or CommonApplicationData folders. Each server request carries the
 * session id returned by the previous response, so the requests must run in sequence.
 * ForceUpdateUI pumps the dispatcher so the progress window can render while this synchronous work
 * runs.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    /// <summary>
    /// Holds the application's state flags and the LicenseTransfer. The restore methods get
    /// connection settings, the main window and the flag file path through
    /// MLLicenseAuthentication.Manager.App.
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.App.ManagerBase
    {
        #region Const

        private class Const
        {
            /// <summary>
            /// "/url" is both the substring CheckCommandLineArgs searches for and the exact token
            /// CheckActivation looks for before taking the next argument as its value.
            /// </summary>
            public const string CmdParamUrlActivation = "/url";
        }

        #endregion
        #region DataField

        private TELRIVIA.MLV5.Common.Transfer.LicenseTransfer m_oLicenseTransfer;

        #endregion


        #region Constructor

        public Manager()
        {
            // The application type is set first because the next line looks up the display name
            // from it.
            ApplicationType = Common.App.EnumApplicationType.LicenseAuthentication;
            {
                this.Name = Common.App.DisplayStringAttributeApp.GetEnumDisplayString(typeof(Common.App.EnumApplicationType), ApplicationType);
                FrameworkElement oApplication = new FrameworkElement();
                // String resources from App/String.xaml are placed in a new element's resource
                // dictionary and handed to the base through SetRecource.
                oApplication.Resources = LibResource.GetDictionary("App/String.xaml");
                this.SetRecource(oApplication);
            }
        }
        #endregion


        #region Public Property

        public bool IsAuthenticated { get; set; }
        public bool IsSaveSASConnectionSettings { get; set; }
        public bool IsRebootService { get; set; }
        public bool CommandLineActivation { get; set; }
        public bool IsIssuePasscode { get; set; }
        public bool IsProccessing { get; set; }
        public LicenseAuthenticationType BeforeLicenseType { get; set; }

        /// <summary>
        /// A constant true, so callers cannot turn this behaviour off.
        /// </summary>
        public bool IsUseLicenceSimplify
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region Property

        public LicenseTransfer LicenseTransfer
        {
            get { return m_oLicenseTransfer; }
            set { m_oLicenseTransfer = value; }
        }
        #endregion


        #region MLV5.Common.App.ManagerBaseのメソッド

        /// <summary>
        /// Adds nothing to the base initialization: sError and the result come straight from
        /// base.Initialize.
        /// </summary>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;


            if(!(base.Initialize(out sError)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// コマンドラインにパラメーターがあるかどうか
        /// </summary>
        public bool CheckCommandLineArgs(string sContainText)
        {
            // Index 0 of GetCommandLineArgs is the program path, so the scan starts at 1 and a
            // command line with only the program path returns false. The match is a case-sensitive
            // substring test, so with "/url" both "/url" and "/urlx" count. Errors are logged,
            // shown in an error box and reported as false.
            try
            {
                string[] arrArgsString = System.Environment .GetCommandLineArgs();
                int iLength = arrArgsString.Length;
                if(iLength <= 1)
                {
                    return false;
                }

                for(int i = 1; i <= iLength - 1; i++)
                {
                    if(arrArgsString[i].Contains(sContainText))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch(Exception ex)
            {
                HandleException(ex);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever any argument contains "/url", even if no value follows it. A value
        /// is captured only for an argument equal to "/url" ignoring case, and that value is the
        /// following argument. For example, with args "app.exe /url abc", sArgument becomes "/url
        /// abc". If "/url" is the last argument, or the match was only a substring, sArgument stays
        /// empty.
        /// </summary>
        public bool CheckActivation(out string sArgument, out bool bUrlActivation)
        {
            bool bIsCommandLineActivation = false;
           
            sArgument = string.Empty;
            bUrlActivation = false;

            try
            {
                bUrlActivation = CheckCommandLineArgs(Const.CmdParamUrlActivation);

                if(bUrlActivation == true )
                {
                    bIsCommandLineActivation = true;

                    string[] arrArgs = System.Environment.GetCommandLineArgs();

                    for(int i = 0; i < arrArgs.Length; i++)
                    {
                        if(string.Equals(arrArgs[i], Const.CmdParamUrlActivation, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A trailing "/url" has no value to take, so the loop stops with
                            // sArgument still empty.
                            if(i == arrArgs.Length - 1)
                            {
                                break;
                            }
                            // The value is built as the flag, one space, then the next argument.
                            if(bUrlActivation == true )
                            {
                                sArgument = Const.CmdParamUrlActivation;
                            }
                            if(!string.IsNullOrEmpty(sArgument))
                            {
                                sArgument = sArgument + " ";
                            }
                            sArgument = sArgument + arrArgs[i + 1];

                            break;
                        }
                    }
                }
                

                return bIsCommandLineActivation;
            }
            catch(Exception ex)
            {
                // The flag may already be set when an exception occurs. In that case the method
                // still returns true after reporting the error.
                HandleException(ex);
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(ex.Message);

            }
            return bIsCommandLineActivation;
        }
        #endregion

        /// <summary>
        /// Maps the four editions by name. Any other value throws InvalidOperationException.
        /// </summary>
        public Authenticate.Edition GetEdition(TELRIVIA.MLV5.EnumOperateEdition operateEdition)
        {
            switch (operateEdition )
            {
                case EnumOperateEdition.Enterprise:
                    return Authenticate.Edition.Enterprise;
                case EnumOperateEdition.Plus:
                    return Authenticate.Edition.Plus ;
                case EnumOperateEdition.Standard:
                    return Authenticate.Edition.Standard;
                case EnumOperateEdition.Lite:
                    return Authenticate.Edition.Lite ;
                default:
                    throw new InvalidOperationException();
            }

        }

        /// <summary>
        /// Offers to restore the account's option and settings files. It returns without doing
        /// anything when the edition type is the enum's default value, when listing fails (the
        /// error is handled first), when the server has none of the expected files, or when the
        /// user declines. Otherwise the outer do-while runs whole passes. Each pass gets a fresh
        /// temp folder, collects a URL per file, downloads the files, copies them locally, and
        /// deletes the folder in its finally block. bIsPasscode is only passed on to the
        /// re-sign-in.
        /// </summary>
        public void PromptRestoreOptionSettingsFiles(TELRIVIA.MLV5.Common.App.Data.EnumSASEditionType eSASEditionType, Common.Transfer.Sas.AuthenticateResponse oResponse,  bool bIsPasscode)
        {
            if(eSASEditionType == default(EnumSASEditionType) )
            {
                return;
            }

           SasFile[] arrOptionFilesForServer;
            GetListResponse oGetListResponse;
            try
            {
                // The list response is kept because its NextSessionId starts the session chain for
                // the downloads.
                arrOptionFilesForServer = GetOptionSettingsFiles(oResponse, out oGetListResponse);    
            }
            catch(Exception ex)
            {
                HandleException(ex, true );
                return;
            }


            // An empty array means the server holds none of the expected files, so the user is not
            // asked anything.
            if(arrOptionFilesForServer != null && !(arrOptionFilesForServer.Any()))
            {
                return;
            }

            if(TELRIVIA.MLV5.Controls.MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_RestoreOptionFilesFromServer")) != MessageBoxResult.Yes)
            {
                return;
            }




            // Main window buttons are disabled and a progress window without a close button is
            // shown before any network work. ForceUpdateUI then pumps the dispatcher for about a
            // second so the window paints before the synchronous work below begins.
            DispatcherFrame oDispatcherFrame = new DispatcherFrame();
            ((Windows.UI.Main)MLLicenseAuthentication.Manager.App.MainWindow).UpdateButtonEnabled(false);
            ProgressMessage oProgress = new ProgressMessage(MLLicenseAuthentication.Manager.App.Name, GetString("ProgressMessage.Message"));
            oProgress.UpdateCloseButtonVisibility( false  );
            oProgress.Show();
            ForceUpdateUI(oDispatcherFrame);
           
            try
            {
                // The flag file is created once, before any download. A failure to create it is
                // ignored, so the restore still runs.
                if(!(System.IO.File.Exists(MLLicenseAuthentication.Manager.App.RestoreOptionFilesFromServerFlagFile)))
                {
                    try
                    {
                      CommonIO.CreateEmptyFile(MLLicenseAuthentication.Manager.App.RestoreOptionFilesFromServerFlagFile);
                    }
                    catch(Exception )
                    {
                    }
                }
                

                // Download requests and the re-sign-in use this combined thread id. The list
                // request in GetOptionSettingsFiles uses SasThreadIDCharacter alone.
                string sThreadIDPrefix = MLLicenseAuthentication.Manager.App.GetSasThreadIDPrefix() + MLLicenseAuthentication.Manager.App.SasThreadIDCharacter;

                bool bRetryDownload = false;
                // sSessionID and oRetryResponse start from the listing and the original sign-in. A
                // retry pass replaces both.
                string sSessionID = oGetListResponse.NextSessionId;
                AuthenticateResponse oRetryResponse = oResponse;
                do
                {
                    // Each pass uses a new temp folder. If it cannot be created, the exception
                    // reaches the outer handler and ends the restore.
                    string sNewTempFolder = Common.File.Library.GetNewTempFolder();
                    if (  !( Common.File.Library.CreateFolder(sNewTempFolder)))
                    {
                        throw new InvalidOperationException();
                    }
                    if(!(Directory.Exists(sNewTempFolder)))
                    {
                        throw new InvalidOperationException();
                    }

                    DirectoryInfo oTempFolder = new DirectoryInfo(sNewTempFolder);

                    // On a retry pass, a fresh sign-in supplies a new access token and session. If
                    // that sign-in throws, the temp folder is removed and the error ends the
                    // restore through the outer handler.
                    if(bRetryDownload )
                    {
                        try
                        {
                            oRetryResponse = SASAccess.SASAuthentication(sThreadIDPrefix, 
                                MLLicenseAuthentication.Manager.App.ServerConnectionSettings, bIsPasscode);
                            sSessionID = oRetryResponse.NextSessionId;
                            bRetryDownload = false;
                        }
                        catch(Exception)
                        {
                            if(oTempFolder.Exists)
                            {
                                oTempFolder.Delete(true);
                            }
                            throw;
                        }

                    }
                    try
                    {
                        int iDownloadedCount = 0;
                        // First phase: for each file, a DownloadBegin request on the current
                        // session yields a URL. Only status 200 responses add a URL. Other
                        // statuses are skipped silently but still advance the session id.
                        Dictionary<SasFile, string> dicDownloadUrlList = new Dictionary<SasFile, string>();

                        bool bDownloadError = false;
                        foreach(SasFile f in arrOptionFilesForServer)
                        {
                            try
                            {
                                // Transfer settings and device info are reloaded for every file.
                                SASTransferSettings oSASTransferSettings = SASAccess.GetSASTransferSettings(MLLicenseAuthentication.Manager.App.ServerConnectionSettings,false   );
                                DeviceInfo oDeviceInfo = DeviceInfo.Load();
                                DownloadBeginRequest oDownloadBeginRequest = new DownloadBeginRequest();
                                oDownloadBeginRequest.SetValues(oSASTransferSettings, oDeviceInfo);
                                oDownloadBeginRequest.AccessToken = oRetryResponse.AccessToken;
                                oDownloadBeginRequest.SessionId = sSessionID;
                                oDownloadBeginRequest.FileId = f.Id;
                                oDownloadBeginRequest.CreateUrl = "1";

                                DownloadBegin oDownloadBegin = new DownloadBegin();

                                oDownloadBegin.SetRequest(oDownloadBeginRequest);
                                oDownloadBegin.ThreadId = sThreadIDPrefix;

                                DownloadBeginResponse oDownloadBeginResponse = oDownloadBegin.Execute();

                                if(oDownloadBeginResponse.Status == 200)
                                {
                                    dicDownloadUrlList.Add(f, oDownloadBeginResponse.Url);
                                }
                                // Each response's NextSessionId must feed the next request, so the
                                // id is updated whether or not a URL came back.
                                sSessionID = oDownloadBeginResponse.NextSessionId;
                            }
                            catch(Exception ex)
                            {
                                bDownloadError = true;
                                // After a failure, the session continues from the error response's
                                // NextSessionId when the exception is a SasException; the id
                                // becomes null if that exception has no error response. The
                                // remaining files are not requested.
                                SasException oSasException = ex as SasException;
                                if(oSasException != null)
                                {
                                    sSessionID  = oSasException.ErrorResponse?.NextSessionId;

                                }

                                break;
                            }
                        }


                        // A first-phase failure asks whether to retry. No ends the outer loop. Yes
                        // empties the temp folder, and continue jumps to the do-while test, where
                        // bRetryDownload true starts a new pass with a fresh sign-in.
                        if(bDownloadError == true )
                        {
                            if(TELRIVIA.MLV5.Controls.MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_RetryDownload"))
                                !=  MessageBoxResult.Yes )
                            {
                                bRetryDownload = false;
                                break;
                            }
                            foreach(FileInfo f in oTempFolder.GetFiles() )
                            {
                                f.Delete();
                            }

                            bRetryDownload = true;
                            continue;
                        }

                        // The download phase runs on the first pass, or on a retry pass whose
                        // sign-in succeeded. A failed re-sign-in never reaches this point.
                        if(!(bRetryDownload))
                        {

                           
                            // Second phase: every collected URL is downloaded with a WebClient
                            // built from the configured proxy settings.
                            WebClient oWebClient = TELRIVIA.MLV5.Common.MLFileManager.IO.NetworkIO.GetWebClient(MLLicenseAuthentication.Manager.App.ServerConnectionSettings.ProxyInfoSettings);
                            bool bCancelDownload = false;
                            // This inner loop retries only the downloads, reusing the same URLs
                            // without a new sign-in. A failure on one file does not stop the
                            // others, and any number of failures leads to a single prompt.
                            do
                            {
                                bDownloadError = false;
                               
                                foreach(KeyValuePair<SasFile,string > kvp in dicDownloadUrlList )
                                {
                                    try
                                    {
                                        // Files are saved as Name.Extension in the temp folder.
                                        // For example, a SasFile named "MLSort.Option" with
                                        // extension "xml" becomes MLSort.Option.xml.
                                        string sFileName = kvp.Key.Name + "." + kvp.Key.Extension;
                                        string sUrl = kvp.Value;
                                        string sLocalFilePath = Path.Combine(sNewTempFolder, sFileName);
                                        oWebClient.DownloadFile(sUrl, sLocalFilePath);
                                        iDownloadedCount ++;

                                    }
                                    catch(Exception)
                                    {
                                        bDownloadError = true;
                                    }
                                }

                                if(bDownloadError == true)
                                {

                                    // Declining sets bCancelDownload, so the pass ends with
                                    // nothing copied. Accepting empties the folder and repeats
                                    // this inner loop.
                                    if(TELRIVIA.MLV5.Controls.MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_RetryDownload"))
                                        != MessageBoxResult.Yes )
                                    {
                                        bRetryDownload = false;
                                        bCancelDownload = true;
                                        break;
                                    }
                                    foreach(FileInfo f in oTempFolder.GetFiles() )
                                    {
                                        f.Delete();
                                    }

                                    bRetryDownload = true;
                                    continue;
                                }
                                break;
                            } while(true);

                            // bRetryDownload is false here, so continue reaches the outer test and
                            // exits. The finally block still removes the temp folder.
                            if(bCancelDownload == true)
                            {
                                continue;
                            }

                            // Third phase: downloaded files are copied into the local settings
                            // folders, overwriting existing files.
                            DirectoryInfo di = new DirectoryInfo(sNewTempFolder);
                            foreach(FileInfo exportFile in di.EnumerateFiles())
                            {


                                // The destination roots are recomputed for each file.
                                string sLocalCommonApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                                string sLocalApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                                string sLocalCommonApplicationPath = Path.Combine(sLocalCommonApplicationDataPath, "TELRIVIA\\MLV6");
                                string sLocalApplicationPath = Path.Combine(sLocalApplicationDataPath, "TELRIVIA\\MLV6");
                                string sDestinationFilePath = string.Empty;
                                // Names ending in "option.xml" go to the per-user folder, other
                                // ".xml" files go to the machine-wide folder, and anything else is
                                // skipped. For example, "MLPrint.Option.xml" is copied to
                                // ApplicationData\TELRIVIA\MLV6\MLPrint.Option.xml, and
                                // "PresetSettings.xml" to
                                // CommonApplicationData\TELRIVIA\MLV6\PresetSettings.xml.
                                if(exportFile.Name.ToLowerInvariant().EndsWith("option.xml"))
                                {
                                    sDestinationFilePath = Path.Combine(sLocalApplicationPath, exportFile.Name);
                                }
                                else if(exportFile.Name.ToLowerInvariant().EndsWith(".xml"))
                                {
                                    sDestinationFilePath = Path.Combine(sLocalCommonApplicationPath, exportFile.Name);

                                }
                                if(!(string.IsNullOrWhiteSpace(sDestinationFilePath)))
                                {
                                    try
                                    {
                                        // Copy failures, such as a missing destination folder, are
                                        // swallowed file by file.
                                        exportFile.CopyTo(sDestinationFilePath, true);
                                    }
                                    catch(Exception ) { };

                                }
                            }
                            // Clearing the flag ends the outer loop after the copy, even if the
                            // inner loop set it during a download retry.
                            bRetryDownload = false;
                        }


                    }
                    finally
                    {
                        // The temp folder is removed at the end of every pass, including on break,
                        // continue and exceptions.
                        if(oTempFolder.Exists)
                        {
                            oTempFolder.Delete(true);
                        }
                    }
                } while(bRetryDownload == true);





            }
            catch(Exception ex)
            {
                // Any exception ends the restore. The finally block below still runs.
                HandleException(ex, true);
                return;
            }
            finally
            {
                // Cleanup pumps the dispatcher again, re-enables the main window buttons and
                // closes the progress window, whatever the outcome.
                ForceUpdateUI(oDispatcherFrame );
                ((Windows.UI.Main)MLLicenseAuthentication.Manager.App.MainWindow).UpdateButtonEnabled(true);
                oProgress.Close();
            }

        }
        /// <summary>
        /// Pushes a nested dispatcher frame, so queued UI work such as rendering gets processed. It
        /// returns once a background task clears Continue after about 1000 ms. The caller is held
        /// for roughly that second no matter how little UI work is queued.
        /// </summary>
        public void ForceUpdateUI(DispatcherFrame oDispatcherFrame)
        {

            Task.Run(async () =>
             {
                 await Task.Delay(TimeSpan.FromMilliseconds(1000));
                 oDispatcherFrame.Continue = false;
             });

            Dispatcher.PushFrame(oDispatcherFrame);
        }


        /// <summary>
        /// Lists the account's server files once and picks out the known option and settings files.
        /// The list response is returned through oGetListResponse so the caller can continue its
        /// session. Missing files are skipped, so the result may be empty.
        /// </summary>
        private SasFile[] GetOptionSettingsFiles(AuthenticateResponse oResponse, out GetListResponse oGetListResponse)
        {
            oGetListResponse = null;
            DeviceInfo oDeviceInfo = DeviceInfo.Load();
            Common.Transfer.Sas.SASTransferSettings oSASTransferSettings = SASAccess.GetSASTransferSettings(MLLicenseAuthentication.Manager.App.ServerConnectionSettings,false );


            GetListRequest oGetListRequest = new GetListRequest();
            oGetListRequest.SetValues(oSASTransferSettings, oDeviceInfo);
            oGetListRequest.AccessToken = oResponse.AccessToken;
            oGetListRequest.SessionId = oResponse.NextSessionId;

            GetList oGetList = new GetList();
            oGetList.SetRequest(oGetListRequest);
            oGetList.ThreadId = SasThreadIDCharacter;

            GetListResponse oResult = oGetList.Execute();
            oGetListResponse = oResult;

            string sConfigFolder = "Config";
            string sOptionsFolder = "Options";
            string sSettingsFolder = "Settings";

            var OptionFiles =  new List<SasFile>();
            string[] optionFileNames = GetOptionFileNames();

            for(int i = 0; i < optionFileNames.Length; i++)
            {
                string sOptionFile = optionFileNames[i];
                SasFile sasFileOption = null;
                string sOptionFileDirectory_Server = "/" + sConfigFolder + "/" + oResponse.LoginId + "/" + sOptionsFolder + "/";
                // The directory must equal "/Config/<LoginId>/Options/" exactly and
                // case-sensitively, while Name + "." + Extension is compared ignoring case. For
                // example, with LoginId "u1", a file in "/Config/u1/Options/" named
                // "mlsort.option" with extension "XML" matches "MLSort.Option.xml".
                var oSasFileOptionX = oResult.Files.Where(f => { return string.Equals(f.Directory, sOptionFileDirectory_Server) && string.Equals(f.Name + "." + f.Extension, sOptionFile, StringComparison.InvariantCultureIgnoreCase); });
                // When several server entries match, only the first is kept. When none match, the
                // name is left out.
                if(oSasFileOptionX.Count() > 0)
                {
                    sasFileOption = oSasFileOptionX.ElementAt(0);
                }
                if(sasFileOption != null)
                {
                    OptionFiles.Add(sasFileOption);
                }
            }
            
            var SettingsFiles = new List<SasFile>();
            string[] settingsFileNames = GetSettingsFileNames();
            for(int i = 0; i < settingsFileNames.Length; i++)
            {
                string sSettingsFile = settingsFileNames[i];
                SasFile oSasFileSettings = null;
                // Settings files follow the same matching rule under
                // "/Config/<LoginId>/Settings/".
                string sSettingsFileDirectory_Server = "/" + sConfigFolder + "/" + oResponse.LoginId + "/" + sSettingsFolder + "/";
                var oSasFileSettingsX = oResult.Files.Where(f => { return string.Equals(f.Directory, sSettingsFileDirectory_Server) && string.Equals(f.Name + "." + f.Extension, sSettingsFile, StringComparison.InvariantCultureIgnoreCase); });
                if(oSasFileSettingsX.Count() > 0 )
                {
                    oSasFileSettings = oSasFileSettingsX.ElementAt(0);
                }

                if(oSasFileSettings != null )
                {
                    SettingsFiles.Add(oSasFileSettings);
                }

            }
            // Option files come before settings files in the result, each group in the order of
            // its name list.
            var returnFiles = new List<SasFile>();
            returnFiles.AddRange(OptionFiles);
            returnFiles.AddRange(SettingsFiles);
            return returnFiles.ToArray();
        }
        /// <summary>
        /// Fixed option file names looked for under the Options folder. Each ends in "option.xml",
        /// so the copy step sends them to the per-user folder.
        /// </summary>
        private string[] GetOptionFileNames()
        {
            return new string[]{
                "MLDesign.Option.xml",
                "MLPrint.Option.xml",
                "MLPresetMaintenance.Option.xml",
                "MLPresetPrint.Option.xml",
                "MLSort.Option.xml",
            };
        }
        /// <summary>
        /// Fixed settings file names looked for under the Settings folder. They end in ".xml" but
        /// not "option.xml", so the copy step sends them to the machine-wide folder.
        /// </summary>
        private string[] GetSettingsFileNames()
        {
            return new string[]{
                "MaintenanceSettings.xml",
                "MLWatchSettings.xml",
                "PresetSettings.xml",
            };
        }
    }
}
