/*
 * Turns license-service failures into message strings for the error dialog, choosing text from
 * numeric response status, detail message text or WebException status. The authentication
 * converter picks between OnlineLicenseError and OnlineLicenseAppError text with isLicenseAuthApp,
 * and fills the messages with address, login, device and proxy values taken from a
 * ConvertAuthenticationErrorData. GetDeviceNameAndDeviceId pulls the device name and serial number
 * out of an account-in-use detail message, so a caller can place them in that data object before
 * converting. ConvertLicenseError maps SoftwareLicenseAPI status codes and exceptions in the same
 * way, using only SoftwareLicenseAPIError text.
 */
using System;
using System.Net;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.Error
{
    /// <summary>
    /// Class for converting authentication errors in MLv6.
    /// </summary>
    public class ConvertAuthenticationError
    {
        #region exception conversion
        /// <summary>
        /// Use from 6.2.3.
        /// Convert exception to message for error message dialog.
        /// It must be called in a catch block.
        /// </summary>
        /// <param name="sasException">SimpleAPIService exception</param>
        /// <param name="convertData">Parameters required for conversion</param>
        /// <param name="isLicenseAuthApp">True if called from the license authentication app. False is called from the license transfer app.</param>
        /// <returns></returns>
        public static string ConvertSASExceptionToErrorMessage(
            SasException sasException,
            ConvertAuthenticationErrorData convertData,
            bool isLicenseAuthApp)
        {
            // An empty string is the result whenever no branch below assigns a message.
            string message = string.Empty;

            // A missing exception or missing ErrorResponse returns the empty string, so the caller
            // gets no dialog text rather than an exception.
            if (sasException == null || sasException.ErrorResponse == null)
            {
                return message;
            }

            // Status is compared as an integer against HTTP codes. Only 403, 404, 500 and 503 get
            // specific text; any other value, 502 for example, falls to default and becomes
            // Unknown.
            switch (sasException.ErrorResponse.Status)
            {
                // A 403 is split further by DetailMessage. The first two tests require an exact
                // match of the whole text, and the CLP-E codes are found as substrings. The tests
                // run in order and the first match wins, so a message containing both CLP-E0002
                // and CLP-E0004 is reported as account-in-use.
                case 403:
                    // This is Equals, not Contains, so the same words with any surrounding text
                    // fall through to the later checks.
                    if (sasException.DetailMessage.Equals("error : The account doesn't exist."))
                    {
                        if (isLicenseAuthApp)
                        {
                            message = StringResource.OnlineLicenseError.NoAccount;                            
                        }
                        else
                        {
                            message = StringResource.OnlineLicenseAppError.NoAccount;
                        }
                    }
                    else if (sasException.DetailMessage.Equals("error : Authenticated\u00A0information\u00A0and\u00A0accessed\u00A0information\u00A0are\u00A0different"))
                    {
                        // The phrase tested just above separates its words with non-breaking
                        // spaces (U+00A0). The same words with ordinary spaces do not match, but
                        // they still end in Unknown through the final else.
                        message = StringResource.OnlineLicenseError.Unknown;
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0001"))
                    {
                        // Only the login ID goes into this message, and the same
                        // OnlineLicenseError text is used for both apps.
                        message = StringResource.OnlineLicenseError.NoMLLicense(convertData.LoginId);                        
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0002"))
                    {
                        if (isLicenseAuthApp)
                        {
                            // Needs DeviceName and DeviceId in convertData.
                            // GetDeviceNameAndDeviceId can extract them from this same CLP-E0002
                            // detail message.
                            message = StringResource.OnlineLicenseError.AccountUsed(convertData.LoginId, convertData.DeviceName, convertData.DeviceId);
                        }
                        else
                        {
                            message = StringResource.OnlineLicenseAppError.AccountUsed(convertData.LoginId, convertData.DeviceName, convertData.DeviceId);
                        }
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0003"))
                    {
                        message = StringResource.OnlineLicenseError.DailyLimit;
                    }
                    else if (sasException.DetailMessage.Contains("CLP-E0004"))
                    {
                        message = StringResource.OnlineLicenseError.Expired;
                    }
                    else
                    {
                        message = StringResource.OnlineLicenseError.Unknown;
                    }
                    break;
                case 404:
                    // The configured server address from convertData is placed into the not-found
                    // message.
                    message = StringResource.OnlineLicenseError.StatusCode404(convertData.Address);
                    break;
                case 500:
                // 500 and 503 share one message that takes no parameters and does not depend on
                // the calling app.
                case 503:
                    message = StringResource.OnlineLicenseError.StatusCode5XX;
                    break;
                default:
                    message = StringResource.OnlineLicenseError.Unknown;
                    break;
            }

            return message;        
        }

        /// <summary>
        /// Use from 6.2.3
        /// Convert exception to message for error message dialog.
        /// It must be called in a catch block.
        /// </summary>
        /// <param name="exception">Exception</param>
        /// <param name="convertData">Parameters required for conversion</param>
        /// <param name="isLicenseAuthApp">True if called from the license authentication app. False is called from the license transfer app.</param>
        /// <returns></returns>
        public static string ConvertExceptionToErrorMessage(
            Exception exception,
            ConvertAuthenticationErrorData convertData,
            bool isLicenseAuthApp)
        {
            // For anything other than a WebException this method assigns nothing and returns the
            // empty string.
            string message = string.Empty;

            if (exception is WebException)
            {
                WebException webException = exception as WebException;

                switch (webException.Status)
                {
                    // A direct connection failure and a proxy refusal produce the same text, which
                    // includes the server address and the proxy address and port, since either
                    // might be the setting at fault.
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        if (isLicenseAuthApp)
                        {
                            message = StringResource.OnlineLicenseError.ConnectionFailed(convertData.Address, convertData.ProxyAddress, convertData.ProxyPort);
                        }
                        else
                        {
                            message = StringResource.OnlineLicenseAppError.ConnectionFailed(convertData.Address, convertData.ProxyAddress, convertData.ProxyPort);
                        }
                        break;
                    // DNS lookup failed, so the message shows the address that could not be
                    // resolved.
                    case WebExceptionStatus.NameResolutionFailure:
                        if (isLicenseAuthApp)
                        {
                            message = StringResource.OnlineLicenseError.NoAddress(convertData.Address);
                        }
                        else
                        {
                            message = StringResource.OnlineLicenseAppError.NoAddress(convertData.Address);
                        }
                        break;
                    // A protocol error means the server answered with an HTTP error, so the HTTP
                    // status code selects the message instead of the transport status.
                    case WebExceptionStatus.ProtocolError:
                        try
                        {
                            // If Response is null or not an HttpWebResponse, this line throws. The
                            // empty catch then leaves the message as the empty string.
                            HttpStatusCode code = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (code)
                            {
                                // Forbidden and NotFound are both reported as the SAS server not
                                // being found at the address.
                                case HttpStatusCode.Forbidden:
                                case HttpStatusCode.NotFound:
                                    if (isLicenseAuthApp)
                                    {
                                        message = StringResource.OnlineLicenseError.NoSASServer(convertData.Address);
                                    }
                                    else
                                    {
                                        message = StringResource.OnlineLicenseAppError.NoSASServer(convertData.Address);
                                    }
                                    break;
                                // These six 5xx codes share the parameterless StatusCode5XX text
                                // for both apps. Any other code becomes Unknown.
                                case HttpStatusCode.InternalServerError:
                                case HttpStatusCode.NotImplemented:
                                case HttpStatusCode.BadGateway:
                                case HttpStatusCode.ServiceUnavailable:
                                case HttpStatusCode.GatewayTimeout:
                                case HttpStatusCode.HttpVersionNotSupported:
                            
                                    message = StringResource.OnlineLicenseError.StatusCode5XX;
                                    break;
                                default:
                                    message = StringResource.OnlineLicenseError.Unknown;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    // Success is listed with default, so a WebException that reports Success still
                    // produces Unknown and not an empty string.
                    case WebExceptionStatus.Success:
                    default:
                        message = StringResource.OnlineLicenseError.Unknown;
                        break;
                }
            }

            return message;
        }

        /// <summary>
        /// Gets the device name and device ID from the SasException ErrorResponse's DetailMessage property.
        /// </summary>
        /// <param name="sasException">SimpleAPIService exception</param>
        /// <param name="sDeviceName">Device name.</param>
        /// <param name="sDeviceId">Device ID.</param>
        public static void GetDeviceNameAndDeviceId(
            SasException sasException,
            out string sDeviceName,
            out string sDeviceId
            )
        {
            // Both outputs start empty, and they stay empty whenever parsing cannot find a value.
            sDeviceName = string.Empty;
            sDeviceId = string.Empty;

            // Nothing is extracted unless DetailMessage exists and contains CLP-E0002; for any
            // other message both outputs stay empty.
            if (sasException == null || sasException.DetailMessage == null)
            {
                return;
            }

            // Create message (using DeviceName and DeviceId).
            if (sasException.DetailMessage.Contains("CLP-E0002"))
            {
                StringBuilder stringBuilder = new StringBuilder();
                // AppendLine on an empty builder yields Environment.NewLine, which is used here as
                // a line separator for the split.
                string newLine = stringBuilder.AppendLine().ToString();

                string[] separatedStrings = {newLine, " : "};
                // Splitting on both the line break and " : " turns "key : value" lines into
                // alternating tokens. For example, "device_name : PC01" and "device_serialno : X9"
                // on two lines give ["device_name", "PC01", "device_serialno", "X9"].
                string[] strArray = sasException.DetailMessage.Split(separatedStrings, StringSplitOptions.None);

                if (strArray.Length == 0)
                {
                    return;
                }
                    
                // IndexOf returns -1 when the key is absent, which becomes 0 after adding 1 and
                // fails the > 0 test. The upper-bound test covers a key that is the last token and
                // has no value after it. Using the example above, device_name is at 0, so index 1
                // gives "PC01".
                int indexOfDeviceName = Array.IndexOf(strArray, "device_name") + 1;
                sDeviceName = indexOfDeviceName > 0 && indexOfDeviceName < strArray.Length ? strArray[indexOfDeviceName] : string.Empty;

                // The device_serialno value is returned as sDeviceId; in the example above it is
                // at index 2, so index 3 gives "X9".
                int indexOfDeviceSerialNo = Array.IndexOf(strArray, "device_serialno") + 1;
                sDeviceId = indexOfDeviceSerialNo > 0 && indexOfDeviceSerialNo < strArray.Length ? strArray[indexOfDeviceSerialNo] : string.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Data class to convert authentication errors in MLv6.
    /// </summary>
    public class ConvertAuthenticationErrorData
    {
        /// <summary>
        /// Field of Address property.
        /// </summary>
        private string m_sAddress;

        /// <summary>
        /// Field of LoginId property.
        /// </summary>
        private string m_sLoginId;

        /// <summary>
        /// Field of DeviceName property.
        /// </summary>
        private string m_sDeviceName;

        /// <summary>
        /// Field of DeviceId property.
        /// </summary>
        private string m_sDeviceId;

        /// <summary>
        /// Field of ProxyAddress property.
        /// </summary>
        private string m_sProxyAddress;

        /// <summary>
        /// Field of ProxyPort property.
        /// </summary>
        private string m_sProxyPort;

        /// <summary>
        /// Address
        /// </summary>
        public string Address
        {
            get
            {
                return m_sAddress;
            }
            set
            {
                m_sAddress = value;
            }
        }

        /// <summary>
        /// LoginId
        /// </summary>
        public string LoginId
        {
            get
            {
                return m_sLoginId;
            }
            set
            {
                m_sLoginId = value;
            }
        }

        /// <summary>
        /// DeviceName
        /// </summary>
        public string DeviceName
        {
            get
            {
                return m_sDeviceName;
            }
            set
            {
                m_sDeviceName = value;
            }
        }

        /// <summary>
        /// DeviceID
        /// </summary>
        public string DeviceId
        {
            get
            {
                return m_sDeviceId;
            }
            set
            {
                m_sDeviceId = value;
            }
        }

        /// <summary>
        /// ProxyAddress
        /// </summary>
        public string ProxyAddress
        {
            get
            {
                return m_sProxyAddress;
            }
            set
            {
                m_sProxyAddress = value;
            }
        }

        /// <summary>
        /// ProxyPort
        /// </summary>
        public string ProxyPort
        {
            get
            {
                return m_sProxyPort;
            }
            set
            {
                m_sProxyPort = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ConvertAuthenticationErrorData()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Address">Address</param>
        /// <param name="LoginId">LoginId</param>
        /// <param name="DeviceName">DeviceName</param>
        /// <param name="DeviceId">DeviceId</param>
        /// <param name="ProxyAddress">ProxyAddress</param>
        /// <param name="ProxyPort">ProxyPort</param>
        public ConvertAuthenticationErrorData(string Address, 
            string LoginId,
            string DeviceName,
            string DeviceId,
            string ProxyAddress,
            string ProxyPort)
        {
            m_sAddress = Address;
            m_sLoginId = LoginId;
            m_sDeviceName = DeviceName;
            m_sDeviceId = DeviceId;
            m_sProxyAddress = ProxyAddress;
            m_sProxyPort = ProxyPort;
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public ConvertAuthenticationErrorData Clone()
        {
            // Copies all six string properties into a new instance.
            return new ConvertAuthenticationErrorData()
            {
                Address = Address,
                LoginId = LoginId,
                DeviceName = DeviceName,
                DeviceId = DeviceId,
                ProxyAddress = ProxyAddress,
                ProxyPort = ProxyPort
            };
        }
    }

    /// <summary>
    /// Class for converting errors relating to SoftwareLicenseAPI.
    /// </summary>
    public class ConvertLicenseError
    {
        /// <summary>
        /// Convert an error response from SoftwareLicenseAPI to a message.
        /// </summary>
        /// <param name="nStatusCode">StatusCode</param>
        /// <param name="sMessage">Message</param>
        /// <returns></returns>
        public static string ConvertSoftwareLicenseAPIErrorToErrorMessage(int nStatusCode, string sMessage)
        {
            string message;

            // Only 400 and 500 get special handling. All other codes, including 503, map to the
            // parameterless Unknown text.
            switch (nStatusCode)
            {
                case 400:
                    // For 400 the server's own message is returned unchanged, with no localized
                    // wrapper.
                    message = sMessage;
                    break;
                case 500:
                    // For 500 the server message is embedded in the InternalServerError template.
                    message = StringResource.SoftwareLicenseAPIError.InternalServerError(sMessage);
                    break;
                default:
                    message = StringResource.SoftwareLicenseAPIError.Unknown;
                    break;
            }

            return message;
        }

        /// <summary>
        /// Convert Exception to error message.
        /// </summary>
        /// <param name="exception">Exception</param>
        /// <returns></returns>
        public static string ConvertExceptionToErrorMessage(Exception exception)
        {
            // Unknown is the starting value, so unlike the authentication converter this method
            // never returns an empty string. A non-WebException, Success, or a failure while
            // reading the response all give Unknown.
            string message = StringResource.SoftwareLicenseAPIError.Unknown;

            if (exception is WebException)
            {
                WebException webException = exception as WebException;

                switch (webException.Status)
                {
                    case WebExceptionStatus.Success:
                        break;
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.RequestProhibitedByProxy:
                        message = StringResource.SoftwareLicenseAPIError.ConnectionFailed;
                        break;
                    case WebExceptionStatus.NameResolutionFailure:
                        message = StringResource.SoftwareLicenseAPIError.NoAddress;
                        break;
                    case WebExceptionStatus.ProtocolError:
                        // If Response is null or not an HttpWebResponse, the cast or property
                        // access throws. The empty catch then keeps the Unknown text set at the
                        // start.
                        try
                        {
                            HttpStatusCode code = ((HttpWebResponse)webException.Response).StatusCode;
                            switch (code)
                            {
                                // Forbidden and NotFound are reported as a connection failure
                                // here, not as a missing server.
                                case HttpStatusCode.Forbidden:
                                case HttpStatusCode.NotFound:
                                    message = StringResource.SoftwareLicenseAPIError.ConnectionFailed;
                                    break;
                                // The same six 5xx codes as in the authentication converter map to
                                // the single ServerError text.
                                case HttpStatusCode.InternalServerError:
                                case HttpStatusCode.NotImplemented:
                                case HttpStatusCode.BadGateway:
                                case HttpStatusCode.ServiceUnavailable:
                                case HttpStatusCode.GatewayTimeout:
                                case HttpStatusCode.HttpVersionNotSupported:
                                    message = StringResource.SoftwareLicenseAPIError.ServerError;
                                    break;
                                default:
                                    message = StringResource.SoftwareLicenseAPIError.Unknown;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    default:
                        message = StringResource.SoftwareLicenseAPIError.Unknown;
                        break;
                }
            }

            return message;
        }

    }
}
