/*
 * Runs SAS authentication and passcode issuing through the SasClpManager instance and turns the
 * outcome into the next wizard page of the license-authentication UI. Each public method first
 * copies the SAS fields of a ServerConnectionSettings into SASTransferSettings. It then calls the
 * manager with a thread id and reads back the exception and response the manager holds. A
 * SasException is mapped by status code and CLP error code to an AuthenticationError page through
 * the two private helpers; any other exception goes through ConvertAuthenticationError to build
 * the page texts. When the manager reports no exception, authentication writes the local device
 * serial back into the caller's connection settings.
 */
#region using句

using System;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages;
using faStringRes = TELRIVIA.MLV5.Common.Transfer.StringResource;
using Transfer = TELRIVIA.MLV5.Common.Transfer;

#endregion

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    /// <summary>
    /// Every member is static, so each call works only on its arguments, the manager instance, the
    /// main window and the stored device info.
    /// </summary>
    public class SASAccess
    {
        /// <summary>
        /// The window whose Dispatcher runs page creation on the UI thread; it is read from the
        /// application manager on each use rather than cached.
        /// </summary>
        private static System.Windows.Window MainWindow { get { return MLLicenseAuthentication.Manager.App.MainWindow; } }

        #region  public method

        /// <summary>
        /// SAS転送設定取得
        /// </summary>
        /// <param name="oServerConnectionSettings"></param>
        /// <param name="bIsPasscode"></param>
        /// <returns></returns>
        public static SASTransferSettings GetSASTransferSettings(ServerConnectionSettings oServerConnectionSettings, bool bIsPasscode = false)
        {
            // Returned with default property values when the connection settings are not SAS
            // settings.
            SASTransferSettings oSASTransferSettings = new SASTransferSettings();

            if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                SASConnectionSettings oSASConnectionSettings =
                    oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                oSASTransferSettings.Address = oSASConnectionSettings.Address;
                oSASTransferSettings.CompanyId = oSASConnectionSettings.SasCompanyId;
                oSASTransferSettings.LoginId = oSASConnectionSettings.LoginId;
                oSASTransferSettings.Password = oSASConnectionSettings.Password;
                oSASTransferSettings.DeviceName = oSASConnectionSettings.DeviceName;
                // The proxy settings come from the outer ServerConnectionSettings, not from the
                // SAS-specific part.
                oSASTransferSettings.ProxyInfoSettings = oServerConnectionSettings.ProxyInfoSettings;
                // The passcode is copied only on request, so callers passing false get the default
                // Passcode value.
                if (bIsPasscode)
                {
                    oSASTransferSettings.Passcode = oSASConnectionSettings.Passcode;
                }
            }

            return oSASTransferSettings;
        }


        /// <summary>
        /// SAS認証
        /// </summary>
        /// <param name="sThreadId"></param>
        /// <param name="oServerConnectionSettings"></param>
        /// <param name="bIsPasscode"></param>
        /// <returns></returns>
        public static AuthenticateResponse SASAuthentication(string sThreadId, ServerConnectionSettings oServerConnectionSettings, bool bIsPasscode = false)
        {
            string strLogInfo = string.Empty;
            AuthenticateResponse oAuthenticateRes = null;
            DeviceInfo oDevInfo = null;
            // The transfer settings feed only the error-message data below; the authenticate call
            // itself receives just the thread id and a flag.
            SASTransferSettings oSasTransferSettings = GetSASTransferSettings(oServerConnectionSettings, bIsPasscode);

            // Read before the call so its serial is available for error texts and for the DeviceId
            // written back on success; GetDeviceInfo yields null if the device info could not be
            // loaded or created.
            oDevInfo = GetDeviceInfo();
            SasClpManager objSasClp = SasClpManager.GetInstance;
            // The outcome stays on the manager: the response is fetched per thread id, and a
            // failure is exposed through GetSasAccessException rather than thrown here.
            objSasClp.Autenticate(sThreadId, false);
            oAuthenticateRes = objSasClp.GetAuthenticateResponse(sThreadId);
            // On any failure this overload returns at once with the response the manager holds for
            // this thread id, and produces no page.
            if( objSasClp.GetSasAccessException != null )
            {
                if (!(objSasClp.GetSasAccessException is SasException))
                {
                    if( objSasClp.GetSasAccessException != null )
                    {
                        Exception oException = objSasClp.GetSasAccessException;
                        // Context for the error texts; DeviceId falls back to an empty string when
                        // no device info was obtained.
                        ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                        {
                            Address = oSasTransferSettings.Address,
                            LoginId = oSasTransferSettings.LoginId,
                            DeviceName = oSasTransferSettings.DeviceName,
                            DeviceId = ((DeviceInfo)oDevInfo != null) ? oDevInfo.DeviceSerialNo : string.Empty,
                            ProxyAddress = oSasTransferSettings.ProxyInfoSettings.ProxyAddress,
                            ProxyPort = oSasTransferSettings.ProxyInfoSettings.ProxyPortNumber.ToString()
                        };
                        string sMessage = Transfer.Error.ConvertAuthenticationError.ConvertExceptionToErrorMessage(oException, oSetting, true);
                        Transfer.Error.AuthenticationErrorData.GetDetailDialogMessage(oException, out string sMessage2, out string sSummary);
                        Transfer.Error.AuthenticationErrorData authenticationErrorData = new Transfer.Error.AuthenticationErrorData(sMessage, sMessage2, sSummary);
                    }
                }

                return oAuthenticateRes;
            }

            // Reached only when no exception was reported: the device serial is stored into the
            // caller's SAS settings, so the object passed in is changed by this call.
            if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                (oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).DeviceId = oDevInfo.DeviceSerialNo;
            }

            // A missing response with no exception is handed back as null.
            if (oAuthenticateRes == null)
            {
                return oAuthenticateRes;
            }

            // Editions 1 to 4 count as accepted; this overload returns the response in every case,
            // so callers must check the edition themselves.
            if (oAuthenticateRes.edition > 0 && oAuthenticateRes.edition <= 4)
            {
                return oAuthenticateRes;
            }

            if (oAuthenticateRes.edition == 5)
            {
                string text = StringResource.Message.SAS.EditionFailedComponent;
            }
            else
            {
                _ = StringResource.Message.SAS.EditionFailed(OnlineAuthenticationInfo.convertEdition(oAuthenticateRes.edition).ToString());
            }

            return oAuthenticateRes;
        }

        /// <summary>
        /// SAS認証
        /// </summary>
        /// <param name="sThreadId"></param>
        /// <param name="oServerConnectionSettings"></param>
        /// <param name="oNextPage"></param>
        /// <param name="bIsPasscode"></param>
        /// <returns></returns>
        public static AuthenticateResponse SASAuthentication(string sThreadId, ServerConnectionSettings oServerConnectionSettings,
            ref WizardUserControl oNextPage, bool bIsPasscode = false)
        {
            string strLogInfo = string.Empty;
            AuthenticateResponse oAuthenticateRes = null;
            DeviceInfo oDevInfo = null;
            // Same preparation as the other overload; the transfer settings are used only to build
            // error texts.
            SASTransferSettings oSasTransferSettings = GetSASTransferSettings(oServerConnectionSettings, bIsPasscode);

            oDevInfo = GetDeviceInfo();
            SasClpManager objSasClp = SasClpManager.GetInstance;
            objSasClp.Autenticate(sThreadId, false);
            oAuthenticateRes = objSasClp.GetAuthenticateResponse(sThreadId);
            // Filled inside Dispatcher.Invoke, which runs the delegate on the window's UI thread
            // and returns only after it has finished, so the local is set by the time it is copied
            // to oNextPage.
            WizardUserControl oNextPageInDispathcer = null;
            if (objSasClp.GetSasAccessException != null)
            {
                if (objSasClp.GetSasAccessException is SasException)
                {
                    SasException oSASException = objSasClp.GetSasAccessException as SasException;
                    // Without a passcode, a SasException always yields an error page; in passcode
                    // mode the helper may answer with a message box and return null.
                    if (!bIsPasscode)
                    {
                        MainWindow.Dispatcher.Invoke((Action)delegate
                        {
                            oNextPageInDispathcer = GetSasExceptionNextPage(oServerConnectionSettings, oSASException);
                        });
                        oNextPage = oNextPageInDispathcer;
                    }
                    else
                    {
                        // The caller's incoming page is kept so it can be restored when the
                        // passcode helper returns null, meaning it reported the error through a
                        // message box.
                        WizardUserControl oWizardUserControl = oNextPage;
                        MainWindow.Dispatcher.Invoke((Action)delegate
                        {
                            oNextPageInDispathcer = GetAuthPasscodeSasExceptionNextPage(sThreadId, oServerConnectionSettings, oSASException);
                        });
                        oNextPage = oNextPageInDispathcer;
                        if (oNextPage == null)
                        {
                            oNextPage = oWizardUserControl;
                        }
                    }
                }
                else if (objSasClp.GetSasAccessException != null)
                {
                    // Non-SAS exceptions are turned into texts by ConvertAuthenticationError and
                    // shown on an AuthenticationError page that carries the passcode flag.
                    Exception oException = objSasClp.GetSasAccessException;
                    ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                    {
                        Address = oSasTransferSettings.Address,
                        LoginId = oSasTransferSettings.LoginId,
                        DeviceName = oSasTransferSettings.DeviceName,
                        DeviceId = ((DeviceInfo)oDevInfo != null) ? oDevInfo.DeviceSerialNo : string.Empty,
                        ProxyAddress = oSasTransferSettings.ProxyInfoSettings.ProxyAddress,
                        ProxyPort = oSasTransferSettings.ProxyInfoSettings.ProxyPortNumber.ToString()
                    };
                    string sMessage = Transfer.Error.ConvertAuthenticationError.ConvertExceptionToErrorMessage(oException, oSetting, true);
                    Transfer.Error.AuthenticationErrorData.GetDetailDialogMessage(oException, out string sMessage2, out string sSummary);
                    Transfer.Error.AuthenticationErrorData oErrorData = new Transfer.Error.AuthenticationErrorData(sMessage, sMessage2, sSummary);
                    MainWindow.Dispatcher.Invoke((Action)delegate
                    {
                        oNextPageInDispathcer = new AuthenticationError(oErrorData, bIsPasscode);
                    });
                    oNextPage = oNextPageInDispathcer;
                }
                // After any exception, the response the manager holds is returned alongside the
                // page.
                return oAuthenticateRes;
            }
            if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                (oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).DeviceId = oDevInfo.DeviceSerialNo;
            }
            // No exception but no response: an error page with an empty message is shown.
            if (oAuthenticateRes == null)
            {
                Transfer.Error.AuthenticationErrorData oErrorData = new Transfer.Error.AuthenticationErrorData(string.Empty);
                MainWindow.Dispatcher.Invoke((Action)delegate
                {
                    oNextPageInDispathcer = new AuthenticationError(oErrorData);
                });
                oNextPage = oNextPageInDispathcer;
                return oAuthenticateRes;
            }
            // Success path: a null oNextPage tells the caller that no error page is needed.
            if (oAuthenticateRes.edition >= 1 && oAuthenticateRes.edition <= 4)
            {
                oNextPage = null;
                return oAuthenticateRes;
            }
            // Edition 5 gets a fixed message; any other value outside 1–4 is formatted into
            // EditionFailed using the text convertEdition gives for it, e.g. edition 6 is passed
            // through convertEdition(6).
            string message = oAuthenticateRes.edition != 5
                ? StringResource.Message.SAS.EditionFailed(OnlineAuthenticationInfo.convertEdition(oAuthenticateRes.edition).ToString())
                : StringResource.Message.SAS.EditionFailedComponent;
            Transfer.Error.AuthenticationErrorData oErrorData3 = new Transfer.Error.AuthenticationErrorData(message);
            MainWindow.Dispatcher.Invoke((Action)delegate
            {
                oNextPageInDispathcer = new AuthenticationError(oErrorData3);
            });
            oNextPage = oNextPageInDispathcer;
            return oAuthenticateRes;
        }

        /// <summary>
        /// SASパスコード発行
        /// </summary>
        /// <param name="sThreadId"></param>
        /// <param name="oServerConnectionSettings"></param>
        /// <param name="oNextPage"></param>
        public static PasscodeResponse SASIssuePasscode(string sThreadId, ServerConnectionSettings oServerConnectionSettings, out WizardUserControl oNextPage)
        {
            //初期化
            oNextPage = null;

            //パスコード発行処理
            SASTransferSettings oSasTransferSettings = GetSASTransferSettings(oServerConnectionSettings, false);
            SasClpManager objSasClp = SasClpManager.GetInstance;

            // Company id, login id and password come from the connection settings;
            // GetSASTransferSettings was called with false, so no passcode is copied.
            objSasClp.Passcode(sThreadId, oSasTransferSettings.CompanyId, oSasTransferSettings.LoginId, oSasTransferSettings.Password, false);

            //例外発生時
            if (objSasClp.GetSasAccessException != null)
            {
                if (objSasClp.GetSasAccessException is SasException)
                {
                    //SASパスコード発行処理→SASException→エラー種別に応じて戻る先の画面設定
                    SasException oSASException = objSasClp.GetSasAccessException as SasException;
                    // Same mapping as the non-passcode authentication path: status and CLP code
                    // decide the error page.
                    oNextPage = GetSasExceptionNextPage(oServerConnectionSettings, oSASException);
                }
                else if (objSasClp.GetSasAccessException != null)
                {
                    //SASパスコード発行処理→SASExceptionでない→主に通信エラー（オフライン）の場合
                    Exception oException = objSasClp.GetSasAccessException;
                    // Context for the error texts, built from the transfer settings and their
                    // proxy information.
                    ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                    {
                        Address = oSasTransferSettings.Address,
                        LoginId = oSasTransferSettings.LoginId,
                        DeviceName = oSasTransferSettings.DeviceName,
                        DeviceId = oSasTransferSettings.DeviceId,
                        ProxyAddress = oSasTransferSettings.ProxyInfoSettings.ProxyAddress,
                        ProxyPort = oSasTransferSettings.ProxyInfoSettings.ProxyPortNumber.ToString()
                    };
                    string sMessage = Transfer.Error.ConvertAuthenticationError.ConvertExceptionToErrorMessage(oException, oSetting, true);
                    Transfer.Error.AuthenticationErrorData.GetDetailDialogMessage(oException, out string sMessage2, out string sSummary);
                    Transfer.Error.AuthenticationErrorData oErrorData = new Transfer.Error.AuthenticationErrorData(sMessage, sMessage2, sSummary);
                    oNextPage = new AuthenticationError(oErrorData);
                }
            }

            // The response is read from the manager's Data in every case; callers should judge
            // failure by oNextPage, which stays null only when no exception was reported.
            return objSasClp.Data.PasscodeResponse;
        }

        /// <summary>
        /// Issues a passcode without inspecting errors or building a page; the passcode error
        /// helper calls it to re-issue after the user confirms the CLP-E0004 warning.
        /// </summary>
        public static PasscodeResponse SASIssuePasscode(string sThreadId, ServerConnectionSettings oServerConnectionSettings)
        {

            //パスコード発行処理
            SASTransferSettings oSasTransferSettings = GetSASTransferSettings(oServerConnectionSettings, false);
            SasClpManager objSasClp = SasClpManager.GetInstance;

            objSasClp.Passcode(sThreadId, oSasTransferSettings.CompanyId, oSasTransferSettings.LoginId, oSasTransferSettings.Password, false);

            return objSasClp.Data.PasscodeResponse;
        }

        #endregion

        #region  private method

        /// <summary>
        /// SAS認証用
        /// SASExceptionに対応した異常終了画面取得
        /// </summary>
        /// <param name="oServerConnectionSettings">接続設定（サーバ情報）</param>
        /// <param name="Exception">SASException</param>
        /// <returns>WizardUserControl</returns>
        private static WizardUserControl GetSasExceptionNextPage(ServerConnectionSettings oServerConnectionSettings, SasException Exception)
        {
            // 発生したエラーに対する説明文を初期化
            string sErrorDescription = faStringRes.OnlineLicenseError.Unknown;
            // 詳細メッセージ / サマリー
            string DetailMessage;
            string sSummary;

            // Stays None unless a 403 carries one of the recognised CLP codes, and is handed to
            // the AuthenticationError page.
            EnumAuthenticationErrorType enumAuthenticationErrorType = EnumAuthenticationErrorType.None;
            // Only a 403 with a non-empty detail message is inspected. Codes are matched by
            // substring in the order E0002, E0003, E0004, so the first that appears wins. Statuses
            // other than 403, 404, 500 and 503 leave the description at the Unknown text.
            if (Exception.ErrorResponse.Status == 403 && !(string.IsNullOrEmpty(Exception.DetailMessage)))
            {
                string sLoginId = string.Empty;
                string sDeviceName = string.Empty;
                string sDeviceId = string.Empty;
                if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    SASConnectionSettings sasConnectionSettings = oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                    sLoginId = sasConnectionSettings.LoginId;
                    sDeviceName = sasConnectionSettings.DeviceName;
                    sDeviceId = sasConnectionSettings.DeviceId;
                }
                // SAS認証失敗/SAS認証可能台数オーバーの場合
                if (Exception.DetailMessage.Contains("CLP-E0002"))
                {
                    // For the device-limit case, the device name and id come from the exception
                    // instead of the local settings.
                    Transfer.Error.ConvertAuthenticationError.GetDeviceNameAndDeviceId(Exception, out sDeviceName, out sDeviceId);
                    enumAuthenticationErrorType = EnumAuthenticationErrorType.SAS_CLPE002;
                }
                // SAS認証失敗/指定されたデバイスIDの形式が正しくない場合
                else if (Exception.DetailMessage.Contains("CLP-E0003"))
                {
                    enumAuthenticationErrorType = EnumAuthenticationErrorType.SAS_CLPE003;
                }
                // SAS認証失敗/アカウントまたはパスワードが正しくない場合
                else if (Exception.DetailMessage.Contains("CLP-E0004"))
                {
                    enumAuthenticationErrorType = EnumAuthenticationErrorType.SAS_CLPE004;
                }
                // Only login and device fields are supplied for the 403 message; address and proxy
                // are blank.
                ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                {
                    Address = string.Empty,
                    LoginId = sLoginId,
                    DeviceName = sDeviceName,
                    DeviceId = sDeviceId,
                    ProxyAddress = string.Empty,
                    ProxyPort = string.Empty,
                };
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, oSetting, true);
            }
            else if (Exception.ErrorResponse.Status == 404)
            {
                //サーバに接続できない場合
                string sAddress = string.Empty;
                if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    sAddress = (oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).Address;
                }
                // Only the server address is supplied for the 404 message.
                ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                {
                    Address = sAddress,
                    LoginId = string.Empty,
                    DeviceName = string.Empty,
                    DeviceId = string.Empty,
                    ProxyAddress = string.Empty,
                    ProxyPort = string.Empty,
                };
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, oSetting, true);
            }
            else if (Exception.ErrorResponse.Status == 500 || Exception.ErrorResponse.Status == 503)
            {
                //SASサーバに問題があるか、サービス停止中の場合（メインテナンス中、障害が発生した場合など）
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, new Transfer.Error.ConvertAuthenticationErrorData(), true);
            }

            // Detail and summary are derived from the exception for every status, including
            // unrecognised ones.
            Transfer.Error.AuthenticationErrorData.GetDetailDialogMessage(Exception, out DetailMessage, out sSummary);
            Transfer.Error.AuthenticationErrorData oErrorData = new Transfer.Error.AuthenticationErrorData(sErrorDescription, DetailMessage, sSummary);
            // Always returns a page, created with the passcode flag false.
            return new AuthenticationError(oErrorData, false, enumAuthenticationErrorType);
        }


        /// <summary>
        /// SAS認証_パスコード取得用
        /// SASExceptionに対応した異常終了画面取得
        /// </summary>
        /// <param name="oServerConnectionSettings">接続設定（サーバ情報）</param>
        /// <param name="Exception">SASException</param>
        /// <returns>WizardUserControl</returns>
        private static WizardUserControl GetAuthPasscodeSasExceptionNextPage(string sThreadId, ServerConnectionSettings oServerConnectionSettings, SasException Exception)
        {
            //SAS認証失敗/アカウントまたはパスワードが正しくない場合
            bool hideAuthErrorScreen = false;

            // 発生したエラーに対する説明文を初期化
            string sErrorDescription = faStringRes.OnlineLicenseError.Unknown;

            // 詳細メッセージ / サマリー
            string sDetailMessage;
            string sSummary;

            // Same status mapping as GetSasExceptionNextPage, but no error type is recorded and
            // some 403 cases are answered with a message box instead of a page.
            if (Exception.ErrorResponse.Status == 403 && !(string.IsNullOrEmpty(Exception.DetailMessage)))
            {
                string sLoginId = string.Empty;
                string sDeviceName = string.Empty;
                string sDeviceId = string.Empty;
                if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    SASConnectionSettings sasConnectionSettings = oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                    sLoginId = sasConnectionSettings.LoginId;
                    sDeviceName = sasConnectionSettings.DeviceName;
                    sDeviceId = sasConnectionSettings.DeviceId;
                }
                // SAS認証失敗/SAS認証可能台数オーバーの場合
                if (Exception.DetailMessage.Contains("CLP-E0002"))
                {
                    Transfer.Error.ConvertAuthenticationError.GetDeviceNameAndDeviceId(Exception, out sDeviceName, out sDeviceId);
                }
                
                //SAS認証失敗/保存したパスワードでの認証に失敗した場合
                else if (Exception.DetailMessage.Contains("CLP-E0004"))
                {
                    // The user is warned and, after confirming with OK, a new passcode is issued
                    // at once with the same settings. This helper shows message boxes, and the ref
                    // overload of SASAuthentication calls it inside Dispatcher.Invoke.
                    hideAuthErrorScreen = true;
                    if (MessageBoxBase.ShowWarnningLevelMessage(StringResource.Message.SAS.PasscodeCLPE0004, System.Windows.MessageBoxButton.OK, null, "#AppName#") == System.Windows.MessageBoxResult.OK)
                    {
                        SASIssuePasscode(sThreadId, oServerConnectionSettings);
                    }

                }
                //SAS認証_パスコード取得/登録されていないアカウントを入力した場合
                else if (Exception.DetailMessage.Equals("error : The account doesn't exist."))
                {
                    // Matched by exact string equality, unlike the CLP codes, so any other wording
                    // from the server falls through to the error page.
                    hideAuthErrorScreen = true;
                    MessageBoxBase.ShowWarnningLevelMessage(StringResource.Message.SAS.PasscodeNoAccount, System.Windows.MessageBoxButton.OK, null, "#AppName#");
                }
                ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                {
                    Address = string.Empty,
                    LoginId = sLoginId,
                    DeviceName = sDeviceName,
                    DeviceId = sDeviceId,
                    ProxyAddress = string.Empty,
                    ProxyPort = string.Empty,
                };
                // The description is computed even when the page will be hidden.
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, oSetting, true);
            }
            else if (Exception.ErrorResponse.Status == 404)
            {
                //サーバに接続できない場合
                string sAddress = string.Empty;
                if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    sAddress = (oServerConnectionSettings.ConnectionSettings as SASConnectionSettings).Address;
                }
                ConvertAuthenticationErrorData oSetting = new Transfer.Error.ConvertAuthenticationErrorData()
                {
                    Address = sAddress,
                    LoginId = string.Empty,
                    DeviceName = string.Empty,
                    DeviceId = string.Empty,
                    ProxyAddress = string.Empty,
                    ProxyPort = string.Empty,
                };
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, oSetting, true);
            }
            else if (Exception.ErrorResponse.Status == 500 || Exception.ErrorResponse.Status == 503)
            {
                //SASサーバに問題があるか、サービス停止中の場合（メインテナンス中、障害が発生した場合など）
                sErrorDescription = Transfer.Error.ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(Exception, new Transfer.Error.ConvertAuthenticationErrorData(), true);
            }

            Transfer.Error.AuthenticationErrorData.GetDetailDialogMessage(Exception, out sDetailMessage, out sSummary);
            Transfer.Error.AuthenticationErrorData oErrorData = new Transfer.Error.AuthenticationErrorData(sErrorDescription, sDetailMessage, sSummary);
            // Null means the error was already reported by a message box; the ref overload then
            // keeps the caller's previous page.
            return (hideAuthErrorScreen == false) ? new AuthenticationError(oErrorData, true) : null;
        }

        /// <summary>
        /// デバイス情報取得
        /// </summary>
        /// <returns></returns>
        private static DeviceInfo GetDeviceInfo()
        {
            DeviceInfo oDevInfo = null;

            try
            {
                // Stored device info is reused so the serial stays the same across runs; otherwise
                // a fresh serial is generated.
                if (DeviceInfo.Exists())
                {
                    oDevInfo = DeviceInfo.Load();
                }
                else
                {
                    oDevInfo = new DeviceInfo();
                    oDevInfo.GenerateDeviceSerialNo();
                    try
                    {
                        // A failed save still returns the generated object, so this run uses a
                        // serial that is not persisted.
                        oDevInfo.Save();
                    }
                    catch (Exception)
                    {
                        // メッセージ不要。次回起動時に生成。
                    }
                }
            }
            catch
            {
            }

            // Null when Exists, Load, construction or serial generation threw, since the outer
            // catch swallows everything.
            return oDevInfo;
        }

        #endregion
    }
}
