/*
 * Turns license-authentication failures into user-facing messages drawn from
 * ConvertAuthenticationErrorString. A SasException is mapped by its response status and detail
 * text, and any other exception is handled only if it is a WebException.
 * ConvertAuthenticationErrorData supplies the values inserted into the format strings. An empty
 * string is the result whenever no mapping applies. GetDeviceNameAndDeviceId parses the device
 * name and serial from a CLP-E0002 detail message, giving values of the kind the AccountUsed
 * format expects.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;

namespace TELRIVIA.MLV5.Common.Transfer.Error
{
    /// <summary>
    /// ライセンス認証のエラーメッセージ変換クラス
    /// </summary>
    public class ConvertAuthenticationError
    {
        /// <summary>
        /// SASの例外メッセージをエラーメッセージに変換する
        /// </summary>
        /// <param name="sasException">SASの例外</param>
        /// <param name="convertData">変換用データ</param>
        /// <param name="isLicenseAuthApp">ライセンス認証アプリフラグ</param>
        /// <returns>エラーメッセージ</returns>
        public static string ConvertSASExceptionToErrorMessage(Transfer.Sas.SasException sasException, ConvertAuthenticationErrorData convertData, bool isLicenseAuthApp)
        {
            // The result stays empty when the exception or its ErrorResponse is null, and no
            // message table entry is used.
            string sErrorMessage = string.Empty;

            if (sasException == null)
            {
                return sErrorMessage;
            }

            if (sasException.ErrorResponse == null)
            {
                return sErrorMessage;
            }

            switch (sasException.ErrorResponse.Status)
            {
                // The tests run in order and the first match wins. Two exact whole-message
                // comparisons come first, then substring checks for CLP-E0001 to CLP-E0004. For
                // example, a message containing both CLP-E0001 and CLP-E0002 yields NoMLLicense. A
                // null detail message is handled first, so the later Equals and Contains calls
                // never run on null.
                case 403:
                    // A 403 with a null detail message maps to Unknown.
                    if (sasException.DetailMessage == null)
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                    }
                    else if (sasException.DetailMessage.Equals("error : The account doesn't exist."))
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.NoAccount;
                    }
                    else if (sasException.DetailMessage.Equals("error : Authenticated\u00A0information\u00A0and\u00A0accessed\u00A0information\u00A0are\u00A0different"))
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0001"))
                    {
                        // convertData must be non-null on this path and on the AccountUsed and 404
                        // paths. Here LoginId is format argument 0.
                        sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.NoMLLicense, convertData.LoginId);
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0002"))
                    {
                        // Format arguments: LoginId is 0, DeviceName is 1 and DeviceId is 2.
                        sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.AccountUsed, convertData.LoginId, convertData.DeviceName, convertData.DeviceId);
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0003"))
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.DailyLimit;
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0004"))
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Expired;
                    }
                    else
                    {
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                    }
                    break;

                case 404:
                    // Address is format argument 0.
                    sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.StatusCode404, convertData.Address);
                    break;

                // Only 500 and 503 map to StatusCode5XX. Any other status, such as 502, reaches
                // default and yields Unknown.
                case 500:
                case 503:
                    sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.StatusCode5XX;
                    break;

                default:
                    sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                    break;
            }

            return sErrorMessage;
        }

        /// <summary>
        /// 例外メッセージをエラーメッセージに変換する
        /// </summary>
        /// <param name="exception">例外</param>
        /// <param name="convertData">変換用データ</param>
        /// <param name="isLicenseAuthApp">ライセンス認証アプリフラグ</param>
        /// <returns>エラーメッセージ</returns>
        public static string ConvertExceptionToErrorMessage(Exception exception, ConvertAuthenticationErrorData convertData, bool isLicenseAuthApp)
        {
            // Exceptions other than WebException, including null, return the empty string.
            string sErrorMessage = string.Empty;

            if (exception is WebException)
            {
                WebException webException = exception as WebException;

                switch (webException.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        // Format arguments: Address is 0, ProxyAddress is 1 and ProxyPort is 2.
                        // convertData must be non-null here and on the NoAddress and NoSASServer
                        // paths.
                        sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.ConnectionFailed, convertData.Address, convertData.ProxyAddress, convertData.ProxyPort);
                        break;

                    case WebExceptionStatus.NameResolutionFailure:
                        sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.NoAddress, convertData.Address);
                        break;

                    case WebExceptionStatus.ProtocolError:
                        // A null Response, or one that is not an HttpWebResponse, throws inside
                        // this try. The catch swallows it, so the result stays empty rather than
                        // Unknown.
                        try
                        {
                            switch (((HttpWebResponse)(webException.Response)).StatusCode)
                            {
                                // Unlike the SAS path, 403 and 404 are treated alike here, both
                                // meaning the server at Address could not be reached as a SAS
                                // server.
                                case HttpStatusCode.Forbidden:
                                case HttpStatusCode.NotFound:
                                    sErrorMessage = string.Format(MLWatchLibrary.String.ConvertAuthenticationErrorString.NoSASServer, convertData.Address);
                                    break;

                                // These six 5xx codes share the StatusCode5XX message. Any other
                                // HTTP code falls to Unknown.
                                case HttpStatusCode.InternalServerError:
                                case HttpStatusCode.NotImplemented:
                                case HttpStatusCode.BadGateway:
                                case HttpStatusCode.ServiceUnavailable:
                                case HttpStatusCode.GatewayTimeout:
                                case HttpStatusCode.HttpVersionNotSupported:
                                    sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.StatusCode5XX;
                                    break;

                                default:
                                    sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                                    break;
                            }
                        }
                        catch
                        {
                            // 何もしない
                        }
                        break;

                    default:
                        sErrorMessage = MLWatchLibrary.String.ConvertAuthenticationErrorString.Unknown;
                        break;
                }
            }

            return sErrorMessage;
        }

        /// <summary>
        /// SASの例外から、端末名と端末識別情報を取得する
        /// </summary>
        /// <param name="sasException">SASの例外</param>
        /// <param name="sDeviceName">端末名</param>
        /// <param name="sDeviceId">端末識別情報</param>
        public static void GetDeviceNameAndDeviceId(Transfer.Sas.SasException sasException, out string sDeviceName, out string sDeviceId)
        {
            // Both outputs default to empty, and they stay empty for a null exception, a null
            // detail message, or a detail message without CLP-E0002.
            sDeviceName = string.Empty;
            sDeviceId = string.Empty;

            if (sasException == null || sasException.DetailMessage == null)
            {
                return;
            }

            if (sasException.DetailMessage.Contains("CLP-E0002"))
            {
                var sDeviceInfo = new StringBuilder();
                // AppendLine on an empty builder returns just Environment.NewLine. The split
                // therefore breaks the text at line breaks and at " : " separators.
                string sTmp = sDeviceInfo.AppendLine().ToString();
                string[] delimiter = new string[] {
                    sTmp,
                    " : "
                };

                // Example: "error : CLP-E0002" + NewLine + "device_name : PC01" + NewLine +
                // "device_serialno : abc" splits into error, CLP-E0002, device_name, PC01,
                // device_serialno, abc. Keys match only if written exactly as "key : value".
                var output = sasException.DetailMessage.Split(delimiter, StringSplitOptions.None);
                if (output.Length != 0)
                {
                    // The value is the token right after the key. A missing key gives IndexOf -1,
                    // plus 1 equals 0, which fails the > 0 test. A key that is the last token
                    // gives Length, which fails the < test. Both cases yield an empty string.
                    int nPosDeviceName = Array.IndexOf(output, "device_name") + 1;
                    sDeviceName = (nPosDeviceName > 0) && (nPosDeviceName < output.Length) ? output[nPosDeviceName] : string.Empty;

                    int nPosDeviceId = Array.IndexOf(output, "device_serialno") + 1;
                    sDeviceId = (nPosDeviceId > 0) && (nPosDeviceId < output.Length) ? output[nPosDeviceId] : string.Empty;
                }
            }
        }
    }
}
