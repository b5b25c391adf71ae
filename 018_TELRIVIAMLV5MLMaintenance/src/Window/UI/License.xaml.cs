/*
 * Shows the license state of the maintenance tool. ReloadLicenseSettings loads the license file,
 * the authentication settings, the server connection settings and the device info into fields. It
 * may then run HASP and online authentication, and finally fills the edition label, the license
 * type label and a multi-line details text from those fields. The details text mixes license data
 * with version and OS support data. The Get, Add and Refresh helpers read only the fields, so they
 * show whatever the last reload loaded. The Update, launch-tool, proxy and serial-number commands
 * end by reloading; the proxy and serial-number commands reload only after their dialog returns
 * OK. The Update and proxy reloads run authentication on a worker thread behind a progress
 * message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLMaintenance.App;

using App = TELRIVIA.MLV5.MLMaintenance.App;
using DC = TELRIVIA.MLV5.Common.App.Data;
using DT = TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    using static TELRIVIA.MLV5.MLMaintenance.Manager;
    using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

    /// <summary>
    /// License category user control.
    /// </summary>
    public partial class License : LingualUserControl
    {
        #region Public Properties
        /// <summary>
        /// The command is the update information command.
        /// </summary>
        public static RoutedCommand UpdateInfoCommand = new RoutedCommand();
        /// <summary>
        /// The command is the launch tool command.
        /// </summary>
        public static RoutedCommand LaunchToolCommand = new RoutedCommand();
        /// <summary>
        /// The command is the proxy settings command.
        /// </summary>
        public static RoutedCommand ProxySettingsCommand = new RoutedCommand();

        /// <summary>
        /// Routed command for the serial-number settings button.
        /// SerialNumberSettingsCommandExecuted handles it by editing the authentication settings
        /// and reloading on OK; ReloadLicenseSettings makes the button visible only for HASP
        /// licenses.
        /// </summary>
        public static RoutedCommand SerialNumberSettingsCommand = new RoutedCommand();

        /// <summary>
        /// License Edition.
        /// </summary>
        public EnumOperateEdition Edition { get; set; }

        /// <summary>
        /// License information is being authenticated.
        /// </summary>
        public bool IsAuthenticating { get; private set; } = false;

        #endregion // Public Properties

        #region Member Variables
        /// <summary>
        /// License file data
        /// </summary>
        private LicenseSettings m_oLicenseSettings = null;

        /// <summary>
        /// Configure registration data
        /// </summary>
        private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings = null;

        /// <summary>
        /// Server connection settings, replaced on every reload. The company, login and device name
        /// lines read them only when they hold SASConnectionSettings.
        /// </summary>
        private ServerConnectionSettings m_oServerConnectionSettings = null;

        #endregion // Member Variables

        #region Constructors
        /// <summary>
        /// License category initialization processing.
        /// </summary>
        public License()
        {
            // Must run before the reload, because the reload writes to the labels, buttons and
            // text editor that InitializeComponent creates.
            this.InitializeComponent();

            // bConstructor makes the reload skip online authentication, so constructing the
            // control never contacts the server. HASP authentication and the UI refresh still run
            // synchronously here.
            this.ReloadLicenseSettings(bConstructor: true);

        }
        #endregion // Constructors
        #region Member Functions
        /// <summary>
        /// Device info, reloaded with the other settings. AddTextDeviceId reads only its
        /// DeviceSerialNo.
        /// </summary>
        private DT.DeviceInfo m_oDeviceInfo = null;

        /// <summary>
        /// Reload the license information file and the configuration information file.
        /// </summary>
        private void ReloadLicenseSettings(bool bConstructor = false, bool bOnlineAuthMultiThread = false)
        {
            // Stays null when no license file exists or loading fails; the finally block then
            // substitutes an empty LicenseSettings, so later helpers never see a null license.
            LicenseSettings oLicenseSettings = null;
            // Set only when Load throws. An error returned through the out parameter is handled
            // but does not count as a failed license file.
            bool bIsLicenseFileFailed = false;
            // Captured by the authentication delegate and read later by the GUI delegate. It stays
            // false whenever online authentication is skipped or throws.
            bool bIsOnlineLicenseFailed = false;
            // Stays true while authentication runs. It is cleared at the end of the synchronous
            // path, or on the worker thread in the threaded path.
            this.IsAuthenticating = true;

            try
            {
                System.Exception oException = null;

                if (LicenseSettings.Exists())
                {
                    oLicenseSettings = LicenseSettings.Load(out oException);
                }

                // Load reports some errors through oException instead of throwing. Those are only
                // shown to the user, and the returned settings are still used.
                if (oException != null)
                {
                    base.HandleException(oException, false);
                }
            }
            catch (System.Exception ex)
            {
                base.HandleException(ex, false);
                bIsLicenseFileFailed = true;
            }
            finally
            {
                // The finally block runs on success and on failure alike. The fields are therefore
                // replaced and the UI refreshed even when the license file could not be read.
                if (oLicenseSettings == null)
                {
                    oLicenseSettings = new LicenseSettings();
                }
                m_oLicenseSettings = oLicenseSettings;
                // The other settings are re-read from disk on every reload. This is how changes
                // written by the proxy dialog, the serial-number dialog or the external
                // authentication tool become visible.
                m_oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                m_oServerConnectionSettings = DC.ServerConnectionSettings.Load();
                m_oDeviceInfo = DeviceInfo.Load();

                // HASP authentication runs synchronously on the calling thread on every reload,
                // including from the constructor. Its result value is not used here.
                if (LicenseAuthenticationSettings.IsFileExists())
                {
                    if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
                    {
                        EnumLicenseAuthResult enumLicenseAuthResult;
                        Manager.App.AuthenticateHASP(true, out enumLicenseAuthResult);
                    }
                }

                // Runs online authentication only when the authentication settings file exists,
                // its type is Online and this is not the constructor call. Any exception is
                // swallowed, which leaves bIsOnlineLicenseFailed false.
                Action delegateSasAuthenticate = () =>
                {
                    if (LicenseAuthenticationSettings.IsFileExists())
                    {
                        if ((m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
                            && !bConstructor)
                        {
                            Manager.App.SetSasTransfer();

                            try
                            {
                                EnumLicenseAuthResult enumLicenseAuthResult;
                                AuthenticationErrorData authenticationErrorData;

                                // The product key prefix is the thread ID prefix followed by
                                // SasThreadIDCharacter.
                                string productKeyPrefix
                                    = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;

                                Manager.App.AuthenticateOnline(
                                    true,
                                    productKeyPrefix,
                                    out enumLicenseAuthResult,
                                    out authenticationErrorData);

                                // Any result other than OK counts as failure. GetOnlineEdition
                                // then returns empty, so the edition label shows the bracketed
                                // no-license text.
                                bIsOnlineLicenseFailed
                                    = (enumLicenseAuthResult != EnumLicenseAuthResult.OK);

                                // Re-read after authenticating, so the online edition and offline
                                // expiry shown come from the file as it is after authentication,
                                // not from the copy loaded before it.
                                m_oLicenseAuthenticationSettings
                                    = LicenseAuthenticationSettings.Load();
                            }
                            catch
                            {
                            }
                        }
                    }
                };

                // Touches controls, so it must run on the UI thread; the threaded path reaches it
                // through the dispatcher. RefreshLicenseInformation must come before
                // RefreshLicenseSpecification, because AddOffline reads the edition label that
                // SetTextEdition writes.
                Action delegateGuiUpdate = () =>
                {
                    RefreshLicenseInformation(bIsLicenseFileFailed, bIsOnlineLicenseFailed);
                    RefreshLicenseSpecification();

                    // Button choice: HASP shows only the serial-number button. Online, or the
                    // NoOnlineAuthRestrictions debug setting, shows only the proxy button.
                    // Anything else shows neither. Hidden keeps each button's layout space, unlike
                    // Collapsed.
                    if (LicenseAuthenticationSettings.IsFileExists()
                        && (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP))
                    {
                        btnProxySettings.Visibility = Visibility.Hidden;
                        btnSerialNumberSettings.Visibility = Visibility.Visible;
                    }
                    else if ((LicenseAuthenticationSettings.IsFileExists()
                            && (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online))
                        || Manager.App.MaintenanceSettings.DebugSettings.NoOnlineAuthRestrictions)
                    {
                        btnProxySettings.Visibility = Visibility.Visible;
                        btnSerialNumberSettings.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        btnProxySettings.Visibility = Visibility.Hidden;
                        btnSerialNumberSettings.Visibility = Visibility.Hidden;
                    }
                };

                // Threaded path, used by the Update and proxy commands, so that a slow online
                // authentication does not block the UI thread.
                if (bOnlineAuthMultiThread)
                {
                    // Disable buttons in title bar
                    ((Main)TELRIVIA.MLV5.MLMaintenance.Manager.App.MainWindow).UpdateButtonEnabled(false);

                    // Cancelled when the progress window closes. Because the token is also passed
                    // to Task.Run, a task that has not started yet by then is not run at all.
                    var cancellationTokenSource = new System.Threading.CancellationTokenSource();
                    var cancellationToken = cancellationTokenSource.Token;

                    // Show progress message
                    var oProgressMessage =
                        new ProgressMessage(
                            Manager.App.Name,
                            GetString("ProgressMessage.Message"));

                    // Closed fires both when the user closes the progress window and when the
                    // worker's queued code closes it. Either way the token is cancelled and the
                    // title-bar buttons are re-enabled.
                    oProgressMessage.Closed += (s, ea) =>
                    {
                        cancellationTokenSource.Cancel();

                        // Enable buttons in title bar
                        ((Main)TELRIVIA.MLV5.MLMaintenance.Manager.App.MainWindow).UpdateButtonEnabled(true);
                    };

                    // Authentication runs on a thread-pool thread. Only the captured locals and
                    // the authentication settings field are written from here.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        delegateSasAuthenticate();

                        // If the user closed the progress window during authentication, the labels
                        // are not refreshed and keep their previous text, although the fields have
                        // already been reloaded.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // BeginInvoke only queues the UI work; the worker continues without
                        // waiting for it.
                        Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Closing raises the Closed handler, which cancels the token (already
                            // checked above) and re-enables the buttons before the refresh runs.
                            oProgressMessage.Close();

                            delegateGuiUpdate();

                            // Enable buttons in title bar
                            ((Main)TELRIVIA.MLV5.MLMaintenance.Manager.App.MainWindow).UpdateButtonEnabled(true);
                        }));

                        // Cleared on the worker thread right after the UI work is queued, not
                        // after that work has run.
                        this.IsAuthenticating = false;
                    }, cancellationToken);

                    // The UI thread is busy in this method until Show returns. Work the task
                    // queues through BeginInvoke therefore cannot close the window before it has
                    // been shown.
                    oProgressMessage.Show();
                }
                else
                {
                    // Synchronous path, used by the constructor, the launch-tool and serial-number
                    // commands, and ReloadLicense. Online authentication, when it applies, runs on
                    // the calling thread.
                    delegateSasAuthenticate();

                    delegateGuiUpdate();

                    this.IsAuthenticating = false;
                }
            }
        }

        /// <summary>
        /// Update the license details.
        /// </summary>
        private void RefreshLicenseInformation(bool bIsLicenseFileFailed, bool bIsOnlineLicenseFailed)
        {
            // edition: Update
            this.SetTextEdition(bIsLicenseFileFailed, bIsOnlineLicenseFailed);
            // License Type: Update
            this.SetTextLicenseType();
        }

        /// <summary>
        /// Edition: set text
        /// </summary>
        private void SetTextEdition(bool bIsLicenseFileFailed, bool bIsOnlineLicenseFailed)
        {
            // Stays empty when the authentication settings file is missing or the license type
            // matches no case. Empty text is what selects the no-license display below.
            string strTextEdition = string.Empty;
            string strActivationStatus = string.Empty;
            // Built from the current license file data. The failed-load flag is passed along with
            // it.
            ValidateSoftwareKeys oValidateSoftwareKeys = new ValidateSoftwareKeys(m_oLicenseSettings, bIsLicenseFileFailed);
            // Set true only for Trial and SoftwareKey. It selects the stricter colour rules that
            // check the software key state.
            bool bIsActivated = false;

            if (LicenseAuthenticationSettings.IsFileExists())
            {
                switch (m_oLicenseAuthenticationSettings.License)
                {
                    case LicenseAuthenticationType.Trial:
                        {
                            // Trial: when the status message equals the activated resource string,
                            // the product and install edition name are shown. Otherwise the status
                            // message itself is shown as the edition text.
                            var strStatus = oValidateSoftwareKeys.GetStatusMessage(true);
                            if (StringResource.ActivationStatus.Activated.activated.Equals(strStatus))
                            {
                                strTextEdition = GetTrialEdition();
                            }
                            else
                            {
                                strTextEdition = strStatus;
                            }
                            bIsActivated = true;
                        }
                        break;

                    case LicenseAuthenticationType.SoftwareKey:
                        {
                            // SoftwareKey that is activated: the edition comes from the license
                            // file, which GetSoftwareEdition can still leave empty.
                            if (oValidateSoftwareKeys.IsActivated() == true)
                            {
                                strTextEdition = GetSoftwareEdition();
                            }
                            else
                            {
                                // SoftwareKey that is not activated falls back to the trial rule:
                                // the product plus install edition name when the status reads
                                // activated, otherwise the status text.
                                var strStatus = oValidateSoftwareKeys.GetStatusMessage(false);
                                if (StringResource.ActivationStatus.Activated.activated.Equals(strStatus))
                                {
                                    strTextEdition = GetTrialEdition();
                                }
                                else
                                {
                                    strTextEdition = oValidateSoftwareKeys.GetStatusMessage(false);
                                }
                            }
                            bIsActivated = true;
                        }
                        break;

                    case LicenseAuthenticationType.HASP:
                        {
                            // HASP and Online editions never set bIsActivated, so their colour
                            // depends only on whether the edition text is empty.
                            strTextEdition = GetHASPEdition();
                        }
                        break;

                    case LicenseAuthenticationType.Online:
                        {
                            strTextEdition = GetOnlineEdition(bIsOnlineLicenseFailed);
                        }
                        break;
                }
            }

            var bIsEditionEmpty = string.IsNullOrEmpty(strTextEdition);

            // The parenthesis labels appear only around the no-license text; a real edition is
            // shown without brackets. GetLicenseInformationText reads this visibility to reproduce
            // the brackets in its output.
            lblEditionLeftParenthesis.Visibility = bIsEditionEmpty ? Visibility.Visible : Visibility.Collapsed;
            lblEditionRightParenthesis.Visibility = bIsEditionEmpty ? Visibility.Visible : Visibility.Collapsed;
            lblEdition.Content = bIsEditionEmpty
                ? GetString("Label.NoLicense.Content")
                : strTextEdition;

            Color tColor;

            // Not Trial or SoftwareKey: empty text gets the not-activated colour and any edition
            // text gets the licensed colour.
            if (bIsActivated == false)
            {
                tColor = bIsEditionEmpty
                    ? Const.NotActivatedTextTextColor
                    : Const.LicensedTextTextColor;
            }
            else
            {
                if (bIsEditionEmpty == true)
                {
                    tColor = Const.NotActivatedTextTextColor;
                }
                else
                {
                    // Non-empty Trial or SoftwareKey text starts as licensed and is then narrowed.
                    // For example, a Trial status message that is not the activated string is
                    // still non-empty, but it is coloured not-activated unless IsEvaluation is
                    // true and IsFalsificated is false.
                    tColor = Const.LicensedTextTextColor;

                    if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.SoftwareKey)
                    {
                        tColor = oValidateSoftwareKeys.IsActivated()
                            ? Const.LicensedTextTextColor
                            : Const.NotActivatedTextTextColor;
                    }
                    else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Trial)
                    {
                        tColor =
                            (oValidateSoftwareKeys.IsEvaluation() && !oValidateSoftwareKeys.IsFalsificated())
                            ? Const.LicensedTextTextColor
                            : Const.NotActivatedTextTextColor;
                    }
                }
            }
            this.lblEdition.Foreground = new SolidColorBrush(tColor);


            // In the no-license case, the left and right padding of the brackets and the label is
            // zeroed, so the brackets sit directly against the text.
            if (bIsEditionEmpty)
            {
                var tThickness = this.lblEditionLeftParenthesis.Padding;

                tThickness.Left = 0;
                tThickness.Right = 0;

                this.lblEditionLeftParenthesis.Padding = tThickness;
                this.lblEditionRightParenthesis.Padding = tThickness;
                this.lblEdition.Padding = tThickness;

            }
        }

        /// <summary>
        /// Get install edisino
        /// </summary>
        /// <returns></returns>
        private string GetInstallEdition()
        {
            string strInstallEdition = string.Empty;
            AssemblyProductAttribute productAttribute =
(AssemblyProductAttribute)AssemblyProductAttribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));

            // Product name from the executing assembly's AssemblyProduct attribute, a space, then
            // the application's install edition name.
            return productAttribute.Product + " " + Manager.App.InstallEditionName;
        }
        /// <summary>
        /// Get install edition (Trial)
        /// </summary>
        /// <returns></returns>
        private string GetTrialEdition()
        {
            string strInstallEdition = string.Empty;
            AssemblyProductAttribute productAttribute =
(AssemblyProductAttribute)AssemblyProductAttribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));

            // Same composition as GetInstallEdition. It is used for Trial licenses and as the
            // fallback when a software key status reads activated.
            return productAttribute.Product + " " + Manager.App.InstallEditionName;
        }

        /// <summary>
        /// Get install edition (SDL)
        /// </summary>
        /// <returns></returns>
        private string GetSoftwareEdition()
        {
            string strSdlEdition = string.Empty;

            // Branches on ActualStatus, while the inner check reads the stored Status. Every
            // status other than Activated returns empty, which SetTextEdition shows as no license.
            switch (this.m_oLicenseSettings.ActualStatus)
            {
                case Status.Activated:
                    {
                        // An Activated actual status still yields no edition when the stored
                        // Status is Published and no evaluation history exists.
                        if ((m_oLicenseSettings.Status == Status.Published) &&
                            (m_oLicenseSettings.EvaluationHistory == null))
                        {
                            return strSdlEdition;
                        }

                        AssemblyProductAttribute productAttribute =
                            (AssemblyProductAttribute)AssemblyProductAttribute.GetCustomAttribute(
                                    Assembly.GetExecutingAssembly(),
                                    typeof(AssemblyProductAttribute));

                        strSdlEdition = productAttribute.Product;

                        // For example, product name plus the license file's Edition enum name,
                        // joined by a space.
                        strSdlEdition = strSdlEdition + " " + m_oLicenseSettings.Edition.ToString();
                    }
                    break;

                case Status.Deactivated:
                case Status.Initialized:
                default:
                    break;
            }

            return strSdlEdition;
        }

        /// <summary>
        /// Get install edition (HASP)
        /// </summary>
        /// <returns></returns>
        private string GetHASPEdition()
        {
            string strHaspEdition = string.Empty;
            // The edition is taken only when the HASP support info has an ID; otherwise the empty
            // result shows as no license.
            if (TELRIVIA.MLV5.Common.App.ManagerBase.HASPSupportInfo.sHasp_id != null)
            {
                LibHASP.strHASPInfo oHASPInfo = TELRIVIA.MLV5.Common.App.ManagerBase.HASPSupportInfo;
                strHaspEdition = oHASPInfo.eHaspEdition.ToString();
            }
            return strHaspEdition;
        }

        /// <summary>
        /// Get edition (Online)
        /// </summary>
        /// <returns></returns>
        private string GetOnlineEdition(bool bIsOnlineLicenseFailed)
        {
            string strSasEdition = string.Empty;

            // Yields the SAS edition name only when the settings file exists, authentication did
            // not fail and SASEditionType has a value. From the constructor the failed flag is
            // always false, so the edition comes straight from the stored settings.
            if (LicenseAuthenticationSettings.IsFileExists())
            {
                //sas認証成功
                if (!bIsOnlineLicenseFailed)
                {
                    if (m_oLicenseAuthenticationSettings != null)
                    {
                        if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType.HasValue)
                            {
                                // ToString on the nullable gives the name of the enum value it
                                // holds.
                                strSasEdition = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType.ToString();
                            }
                        }
                    }
                }
            }
            return strSasEdition;
        }

        /// <summary>
        /// License Type: set text
        /// </summary>
        private void SetTextLicenseType()
        {
            string strTextLicenseType = string.Empty;

            // A missing settings file shows the not-set text. A present file with an unlisted type
            // leaves the label empty.
            if (LicenseAuthenticationSettings.IsFileExists())
            {
                switch (m_oLicenseAuthenticationSettings.License)
                {
                    case LicenseAuthenticationType.Trial:
                        strTextLicenseType = this.GetString("Label.Evaluation.Content");
                        break;
                    case LicenseAuthenticationType.SoftwareKey:
                        strTextLicenseType = this.GetString("Label.SoftwareKey.Content");
                        break;
                    case LicenseAuthenticationType.HASP:
                        strTextLicenseType = this.GetString("Label.HASP.Content");
                        break;
                    case LicenseAuthenticationType.Online:
                        strTextLicenseType = this.GetString("Label.Online.Content");
                        break;
                }
            }
            else
            {
                strTextLicenseType = this.GetString("Label.NotSet.Content");
            }

            this.lblLicenseType.Content = strTextLicenseType;
        }

        /// <summary>
        /// Update the license details.
        /// </summary>
        private void RefreshLicenseSpecification()
        {
            this.txtLicenseSpecification.EditValue = this.GetLicenseSpecificationText();
        }

        /// <summary>
        /// Get the text of license information on the interface.
        /// </summary>
        /// <returns>Text of license information</returns>
        public string GetLicenseInformationText()
        {
            // Built from the labels' current contents rather than from the settings, so it
            // reflects the last refresh. Any exception is swallowed and the text built so far is
            // returned.
            StringBuilder strbText = new StringBuilder();

            try
            {
                strbText.AppendLine(this.GetString("Label.LicenseTitle.Content"));

                // License Type
                strbText.AppendLine(string.Format("{0}{1}",
                    this.GetString("Label.LicenseType.Content"), this.lblLicenseType.Content));

                // Brackets are written only when the parenthesis labels are visible, which happens
                // only in the no-license case.
                var tChars1 = (this.lblEditionLeftParenthesis.Visibility == Visibility.Visible) ? "(": "";
                var tChars2 = (this.lblEditionRightParenthesis.Visibility == Visibility.Visible) ? ")" : "";

                // edition
                strbText.AppendLine(string.Format("{0}{1}{2}{3}",
                    this.GetString("Label.Edition.Content"), tChars1, this.lblEdition.Content, tChars2));
            }
            catch
            {
            }

            return strbText.ToString();
        }
        /// <summary>
        /// Extract the text of the License details on the interface.
        /// </summary>
        /// <returns>Text of license details</returns>
        public string GetLicenseSpecificationText()
        {
            // Each Add helper appends a label and value with no line break; the callers insert
            // AppendLine between items. The license section appears only when the authentication
            // settings file exists, while the support section always appears.
            StringBuilder strbText = new StringBuilder();

            if (LicenseAuthenticationSettings.IsFileExists())
            {
                // License Tag
                this.AddTextLicenseTag(ref strbText);

                switch (m_oLicenseAuthenticationSettings.License)
                {
                    case LicenseAuthenticationType.Trial:

                        this.RefreshTrialSpecification(ref strbText);
                        break;

                    case LicenseAuthenticationType.SoftwareKey:

                        this.RefreshSoftwareSpecification(ref strbText);
                        break;

                    case LicenseAuthenticationType.HASP:

                        this.RefreshHASPSpecification(ref strbText);
                        break;

                    case LicenseAuthenticationType.Online:

                        this.RefreshOnlineSpecification(ref strbText);
                        break;

                    default:
                        break;
                }

                // newline * 2
                strbText.AppendLine();
                strbText.AppendLine();
            }

            // Support Information Tag
            this.AddTextSupportInformationTag(ref strbText);
            strbText.AppendLine();

            this.AddTextVersion(ref strbText);
            strbText.AppendLine();

            this.AddTextOSVersion(ref strbText);
            strbText.AppendLine();

            this.AddTextDotNetFrameworkVersion(ref strbText);

            return strbText.ToString();
        }

        /// <summary>
        /// Refresh trial specification.
        /// </summary>
        private void RefreshTrialSpecification(ref StringBuilder oTextParagraph)
        {
            // 'new line
            oTextParagraph.AppendLine();

            // Evaluation Expire Day
            this.AddTextEvaluationExpirationDate(ref oTextParagraph);
        }

        /// <summary>
        /// Refresh software specification.
        /// </summary>
        private void RefreshSoftwareSpecification(ref StringBuilder oTextParagraph)
        {
            // 'new line
            oTextParagraph.AppendLine();

            // ProductCode
            this.AddTextProductCode(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // InstallCode
            this.AddTextInstallCode(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // ActivationKey
            this.AddTextActivationKey(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // DeactivationKey
            this.AddTextDeactivationKey(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // ActivationDate
            this.AddTextActivationDate(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            //DeactivationDate
            this.AddTextDeactivationDate(ref oTextParagraph);

            // Expiration is listed only for timed licenses that are not evaluation licenses,
            // because the activation and deactivation dates already cover the others.
            if (m_oLicenseSettings.IsTimedLicense && !m_oLicenseSettings.IsEvaluationLicense)
            {
                // 'new line
                oTextParagraph.AppendLine();
                // Expiration Date
                this.AddTextExpirationDate(ref oTextParagraph);
            }

            // 'new line
            oTextParagraph.AppendLine();

            // Seruial Number
            this.AddTextSerialNumber(ref oTextParagraph);
        }

        /// <summary>
        /// Refresh HASP specification.
        /// </summary>
        private void RefreshHASPSpecification(ref StringBuilder oTextParagraph)
        {
            // 'new line
            oTextParagraph.AppendLine();

            // Seruial Number
            this.AddTextSerialNumber(ref oTextParagraph);
        }

        /// <summary>
        /// Refresh Online specification.
        /// </summary>
        private void RefreshOnlineSpecification(ref StringBuilder oTextParagraph)
        {
            // 'new line
            oTextParagraph.AppendLine();

            // CompanyId
            this.AddTextCompanyId(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // LoginId
            this.AddTextLoginId(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // DeviceName
            this.AddTextDeviceName(ref oTextParagraph);
            // 'new line
            oTextParagraph.AppendLine();

            // DeviceId
            this.AddTextDeviceId(ref oTextParagraph);

            //オフライン時
            this.AddOffline(ref oTextParagraph);
        }

        /// <summary>
        /// License Tag: add
        /// </summary>
        private void AddTextLicenseTag(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.LicenseTag.Content"));
        }

        /// <summary>
        /// Product Code: Add.
        /// </summary>
        private void AddTextProductCode(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.ProductCode.Content"));
            // The value is appended as stored; a null string appends nothing, leaving the label
            // alone.
            oText.Append(m_oLicenseSettings.ProductCode);
        }

        /// <summary>
        /// Install Code: Add.
        /// </summary>
        private void AddTextInstallCode(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.InstallCode.Content"));
            oText.Append(m_oLicenseSettings.InstallCode);
        }

        /// <summary>
        /// Activation Key: Add.
        /// </summary>
        private void AddTextActivationKey(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.ActivationKey.Content"));
            oText.Append(m_oLicenseSettings.ActivationKey);
        }

        /// <summary>
        /// Deactivation Key: Add.
        /// </summary>
        private void AddTextDeactivationKey(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.DeactivationKey.Content"));
            oText.Append(m_oLicenseSettings.DeactivationKey);
        }

        /// <summary>
        /// Activation Date: Add.
        /// </summary>
        private void AddTextActivationDate(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.ActivationDate.Content"));

            // DateTime.MinValue marks a date that was never set. Activated and Deactivated show
            // the activation date. Published or Initialized evaluation licenses show the
            // evaluation start date. A Published license with both dates set shows its activation
            // date. Any other case leaves the label without a value.
            switch (m_oLicenseSettings.Status)
            {
                case Status.Activated:
                case Status.Deactivated:
                    oText.Append(m_oLicenseSettings.ActivationDate.ToShortDateString());
                    break;

                case Status.Published:
                case Status.Initialized:
                    if (m_oLicenseSettings.IsEvaluationLicense)
                    {
                        oText.Append(m_oLicenseSettings.EvaluationHistory.StartDate.ToShortDateString());
                        break;
                    }

                    if ((m_oLicenseSettings.Status == Status.Published)
                     && (m_oLicenseSettings.ActivationDate != System.DateTime.MinValue)
                     && (m_oLicenseSettings.DeactivationDate != System.DateTime.MinValue))
                    {
                        oText.Append(m_oLicenseSettings.ActivationDate.ToShortDateString());
                        break;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Deactivation Date: Add.
        /// </summary>
        private void AddTextDeactivationDate(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.DeactivationDate.Content"));

            // Published shows the deactivation date only when it is set, and under the Trial type
            // only for a non-evaluation license. Deactivated always shows it. Every other status
            // shows none.
            switch (m_oLicenseSettings.Status)
            {
                case Status.Published:
                    if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Trial)
                    {
                        if ((m_oLicenseSettings.DeactivationDate != System.DateTime.MinValue) &&
                            !this.m_oLicenseSettings.IsEvaluationLicense)
                        {
                            oText.Append(m_oLicenseSettings.DeactivationDate.ToShortDateString());
                        }
                        break;
                    }

                    if (m_oLicenseSettings.DeactivationDate != System.DateTime.MinValue)
                    {
                        oText.Append(m_oLicenseSettings.DeactivationDate.ToShortDateString());
                    }
                    break;

                case Status.Deactivated:
                    oText.Append(m_oLicenseSettings.DeactivationDate.ToShortDateString());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Expiration Date: Add.
        /// </summary>
        private void AddTextExpirationDate(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.ExpirationDate.Content"));

            // Only Activated and Deactivated licenses carry an expiration date worth showing;
            // other statuses leave the label empty.
            switch (m_oLicenseSettings.Status)
            {
                case Status.Activated:
                case Status.Deactivated:
                    oText.Append(m_oLicenseSettings.ExpirationDate.ToShortDateString());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Evaluation Expiration Date: Add.
        /// </summary>
        private void AddTextEvaluationExpirationDate(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.EvaluationExpirationDate.Content"));

            // Without an evaluation history the label is written with no date.
            if (m_oLicenseSettings.EvaluationHistory != null)
            {
                oText.Append(m_oLicenseSettings.EvaluationHistory.EndDate.ToShortDateString());
            }
        }

        /// <summary>
        /// Company ID: Add.
        /// </summary>
        private void AddTextCompanyId(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.CompanyId.Content"));
            string strCompanyId = string.Empty;
            // The file check is made now, while the settings object was loaded at the last reload.
            // Any connection type other than SAS leaves the company ID empty; the login and device
            // name lines below follow the same rule.
            if (DC.ServerConnectionSettings.IsFileExists()) 
            {
                if (m_oServerConnectionSettings != null) {
                    if (m_oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                    {
                        strCompanyId = (m_oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).SasCompanyId;
                    }
                }
            }
            oText.Append(strCompanyId);
        }

        /// <summary>
        /// Login ID: Add.
        /// </summary>
        private void AddTextLoginId(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.LoginId.Content"));
            string strLoginId = string.Empty;
            if (DC.ServerConnectionSettings.IsFileExists())
            {
                if (m_oServerConnectionSettings != null)
                {
                    if (m_oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                    {
                        strLoginId = (m_oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).LoginId;
                    }
                }
            }
            oText.Append(strLoginId);
        }

        /// <summary>
        /// Device Name: Add.
        /// </summary>
        private void AddTextDeviceName(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.DeviceName.Content"));
            string strDeviceName = string.Empty;
            if (DC.ServerConnectionSettings.IsFileExists())
            {
                if (m_oServerConnectionSettings != null)
                {
                    if (m_oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                    {
                        strDeviceName = (m_oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).DeviceName;
                    }
                }
            }
            oText.Append(strDeviceName);
        }

        /// <summary>
        /// Device ID: Add.
        /// </summary>
        private void AddTextDeviceId(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.DeviceId.Content"));
            string strDeviceId = string.Empty;
            // Likewise checks the device info file now and uses the instance from the last reload.
            // Only the device serial number is shown.
            if (DT.DeviceInfo.Exists())
            {
                if (m_oDeviceInfo != null)
                {
                    strDeviceId = m_oDeviceInfo.DeviceSerialNo;

                }
            }
            oText.Append(strDeviceId);
        }

        /// <summary>
        /// Offline Expiration Date: Add.
        /// </summary>
        private void AddOffline(ref StringBuilder oText)
        {
            // True when the no-license resource text contains the edition label's text, i.e. when
            // the label shows the no-license text because online authentication failed or returned
            // no edition. This relies on SetTextEdition having run first.
            if (GetString("Label.NoLicense.Content").Contains(lblEdition.Content.ToString())){

                if(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                {

                    // Without a recorded last authentication time no offline line is added.
                    if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.HasValue)
                    {
                        try
                        {
                            string dateString = string.Empty;

                            DateTime dateTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;

                            //offline:3日
                            dateString = dateTime.AddHours(72).ToString("g");

                            oText.AppendLine();
                            oText.Append(this.GetString("Label.OfflineExpirartionDate.Content"));
                            oText.Append(dateString);
                        }
                        catch
                        {

                        }
                    }


                }
            }
        }

        /// <summary>
        /// Support Information Tag: Add.
        /// </summary>
        private void AddTextSupportInformationTag(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.SupportInformationTag.Content"));
        }

        /// <summary>
        /// SerialNumber: Add.
        /// </summary>
        private void AddTextSerialNumber(ref StringBuilder oText)
        {
            string strSerialNo = string.Empty;
            // Only HASP and SoftwareKey licenses get a serial number line; other types append
            // nothing, not even the label.
            if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                strSerialNo = m_oLicenseAuthenticationSettings.SerialNumber;
                if (string.IsNullOrEmpty(strSerialNo))
                {
                    strSerialNo = "";
                }
                oText.Append(this.GetString("Label.SerialNumber.Content"));
                oText.Append(strSerialNo);
            }
            else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.SoftwareKey)
            {
                try
                {
                    var strProductKey = m_oLicenseSettings.ProductCode;
                    // A serial number is derived only from a product code exactly 19 characters
                    // long. Any other length, or an exception from the derivation, shows an empty
                    // serial number.
                    if (!string.IsNullOrEmpty(strProductKey) && strProductKey.Length == 19)
                    {
                        strSerialNo = SerialNumber.GetSerialNumber(strProductKey);
                    }
                    else
                    {
                        strSerialNo = "";
                    }
                }
                catch
                {
                    strSerialNo = "";
                }

                oText.Append(this.GetString("Label.SerialNumber.Content"));
                oText.Append(strSerialNo);
            }
        }

        /// <summary>
        /// Version: Add.
        /// </summary>
        private void AddTextVersion(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.Version.Content"));

            // The executing assembly's version as Version.ToString formats it.
            string strVersion = 
                string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);

            oText.Append(strVersion);
        }

        /// <summary>
        /// OS version: Add.
        /// </summary>
        private void AddTextOSVersion(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.OSVersion.Content"));

            string strOSInformation = SupportInformation.GetOSInfo();

            oText.Append(strOSInformation);
        }

        /// <summary>
        /// .Net Framework version: Add.
        /// </summary>
        private void AddTextDotNetFrameworkVersion(ref StringBuilder oText)
        {
            oText.Append(this.GetString("Label.DotNetFrameworkVersion.Content"));

            string strDotNetFramework = SupportInformation.GetDotNetFrameworkInfo();

            oText.Append(strDotNetFramework);
        }
        /// <summary>
        /// Hide & show the unnecessary Menu items.
        /// </summary>
        private void UpdateCategory()
        {
            // Delegates to the main window, which toggles the online-license menu features after a
            // possible license type change.
            TELRIVIA.MLV5.MLMaintenance.Manager.Window.Main.ToggleOnlineLicenseFeaturesIsEnabledProperty();
        }
        #endregion // Member Functions

        #region Event Handler Delegates

        /// <summary>
        /// Click the "Update" button.
        /// </summary>
        private void UpdateInfoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //license file and app.config read
            ReloadLicenseSettings(bOnlineAuthMultiThread: true);
        }

        /// <summary>
        /// Determine the click of the "Update" button.
        /// </summary>
        private void UpdateInfoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable; the Update button is never disabled by this command. The other
            // CanExecute handlers below do the same.
            var bCanExecute = true;

            e.CanExecute = bCanExecute;
        }

        /// <summary>
        /// Click the "LaunchTool" button.
        /// </summary>
        private void LaunchToolCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs MLLicenseAuthentication.exe from this assembly's folder and blocks the UI
            // thread until it exits, so the reload in finally sees the files the tool wrote.
            try
            {
                // mlLicenseAuthentication.exe: Runs.

                var oProcess = new Process();

                // EscapedCodeBase is converted through Uri to a local path, which decodes escaped
                // characters such as spaces in the folder name.
                var strAppPath =
                    Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                oProcess.StartInfo.FileName = Path.Combine(strAppPath, "MLLicenseAuthentication.exe");
                oProcess.Start();
                oProcess.WaitForExit();
            }
            catch (Exception ex)
            {
                // A launch failure is shown as a warning, and the finally block still reloads the
                // license data.
                base.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
            finally
            {
                // license file and app.config read
                ReloadLicenseSettings();

                // Hide & show the unnecessary Menu items.
                UpdateCategory();

                // After an Online license change, the flag file asks for the maintenance window to
                // be reloaded. The flag is deleted in a finally block, so it is consumed once even
                // if the reload throws.
                if (m_oLicenseAuthenticationSettings != null)
                {
                    if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
                    {
                        if (System.IO.File.Exists(Manager.App.RestoreOptionFilesFromServerFlagFile))
                        {
                            try
                            {
                                Manager.Window.ReloadMLMaintenance();
                            }
                            finally
                            {
                                LibIo.DeleteFile(Manager.App.RestoreOptionFilesFromServerFlagFile);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Determine the click of the "Launch tool" button.
        /// </summary>
        private void LaunchToolCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var bCanExecute = true;

            e.CanExecute = bCanExecute;
        }

        /// <summary>
        /// Click the "Proxy setting" button.
        /// </summary>
        private void ProxySettingsCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Re-read from disk so the dialog edits the file's current content. The dialog binds
            // to this shared application object, not to the control's own
            // m_oServerConnectionSettings copy.
            Manager.App.ServerConnectionSettings = ServerConnectionSettings.Load();

            var oProxyDialog = new TELRIVIA.MLV5.Common.App.UI.Dialog.Proxy();
            oProxyDialog.DataContext = Manager.App.ServerConnectionSettings;

            var oWindow = System.Windows.Window.GetWindow(this);
            //Show Dialog
            if (oProxyDialog.ShowDialog(System.Windows.Window.GetWindow(oWindow)) == EnumResult.OK)
            {
                // Saved first, so the threaded reload loads the new settings and retries online
                // authentication with them.
                Manager.App.ServerConnectionSettings.Save();

                ReloadLicenseSettings(bOnlineAuthMultiThread: true);
            }
        }

        /// <summary>
        /// Determine the click of the "Proxy setting" button.
        /// </summary>
        private void ProxySettingsCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var bCanExecute = true;

            e.CanExecute = bCanExecute;
        }

        /// <summary>
        /// Click the "Serial Number setting" button.
        /// </summary>
        private void SerialNumberSettingsCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_oLicenseAuthenticationSettings != null)
            {
                // The field is passed by ref, so the dialog may replace the instance. The result
                // is saved and then re-read by the synchronous reload.
                if (Manager.Window.SerialNumberSettng(ref m_oLicenseAuthenticationSettings) == EnumResult.OK)
                {
                    m_oLicenseAuthenticationSettings.Save();

                    ReloadLicenseSettings();
                }
            }
        }

        /// <summary>
        /// Determine the click of the "SerialNumber setting" button.
        /// </summary>
        private void SerialNumberSettingsCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var bCanExecute = true;

            e.CanExecute = bCanExecute;
        }

        #endregion // Event Handler Delegates

        /// <summary>
        /// Public entry for a synchronous reload. For an Online license this runs online
        /// authentication on the calling thread.
        /// </summary>
        public void ReloadLicense()
        {
            ReloadLicenseSettings();
        }
    }
}
