/*
 * Signs in against the auth endpoint and returns the parsed token reply. A caller stores an
 * AuthenticateRequest with SetRequest, usually filled first by AuthenticateRequest.SetValues, and
 * then calls Execute. Execute builds a POST through HttpWebRequestBuilder.BuildAuthenticate,
 * writes the request object as the JSON body, logs a copy with the password masked, and sends it.
 * A successful body parses into an AuthenticateResponse. An HTTP error body parses into an
 * ErrorResponse and is thrown inside a SasException. This call goes through the builder's auth
 * branch, so it sends the alternative-machine and software-version headers instead of an access
 * token and session id.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v4.0/auth (POST)
    public class Authenticate : Resource
    {
        /// <summary>
        /// Written by SetRequest and read by BuildRequest. There is no null check, so Execute
        /// without a stored request first fails inside the builder when it reads Address.
        /// </summary>
        private AuthenticateRequest mAuthenticateRequest;

        public void SetRequest(AuthenticateRequest authenticateRequest)
        {
            mAuthenticateRequest = authenticateRequest;
        }

        /// <summary>
        /// Building has to come first because GetResponse sends the request whose body BuildRequest
        /// has already written. Every exception is logged here and rethrown with the bare throw,
        /// which keeps its stack. That includes a SasException that GetResponse has already logged.
        /// </summary>
        public AuthenticateResponse Execute()
        {
            System.Net.HttpWebRequest httpWebRequest = null;
            AuthenticateResponse authenticateResponse = null;

            try
            {
                httpWebRequest = BuildRequest();
                authenticateResponse = GetResponse(httpWebRequest);
            }
            catch (Exception ex)
            {
                LogExceptionError(ex);
                throw;
            }

            return authenticateResponse;
        }

        /// <summary>
        /// The body carries the real password; only the copy passed to LogRequest is masked.
        /// </summary>
        private System.Net.HttpWebRequest BuildRequest()
        {
            var request = HttpWebRequestBuilder.BuildAuthenticate(mAuthenticateRequest, "api/v4.0/auth");
            var jsonBodyBuilder = new JsonBodyBuilder<AuthenticateRequest>(request);
            jsonBodyBuilder.JsonObject = mAuthenticateRequest;
            jsonBodyBuilder.Build();

            // The log gets a clone so the live request keeps its password for any later use.
            // Masking keeps the length, so a seven-character password is logged as seven
            // asterisks. Password must not be null here, because its Length is read.
            var parameterRequest = mAuthenticateRequest.Clone();
            parameterRequest.Password = new string('*', parameterRequest.Password.Length);
            base.LogRequest(request, parameterRequest);

            return request;
        }

        /// <summary>
        /// Any status that HttpWebRequest reports as a WebException goes to the catch block. Other
        /// statuses parse as AuthenticateResponse.
        /// </summary>
        private AuthenticateResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The body is parsed inside the using block, so it is read before the response is
                // disposed.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<AuthenticateResponse>();
                    var authenticateResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    authenticateResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, authenticateResponse);

                    return authenticateResponse;
                }
            }
            catch (System.Net.WebException webException)
            {
                SasException SASException;
                try
                {
                    // Response is null when no HTTP reply arrived, for example when the connection
                    // failed.
                    var response = webException.Response as System.Net.HttpWebResponse;
                    var jsonBodyParser = new JsonBodyParser<ErrorResponse>();
                    var errorResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    errorResponse.SetHeaderValues(response);

                    LogErrorResponse(response, errorResponse);

                    SASException = new SasException(response, webException, errorResponse);
                }
                catch (Exception ex)
                {
                    // If any step of reading or wrapping the error reply throws, that exception is
                    // dropped. The original WebException is logged and rethrown instead, so the
                    // caller then sees a WebException rather than a SasException.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This throw sits outside the inner try, so the inner catch cannot replace the
                // SasException with the WebException.
                throw SASException;
            }
        }
    }

    /// <summary>
    /// JSON body of the auth call. Each JsonProperty maps a property to the server's snake_case
    /// key.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class AuthenticateRequest : Request
    {
        [Newtonsoft.Json.JsonProperty("company_id")]
        public string CompanyId { get; set; }

        [Newtonsoft.Json.JsonProperty("login_id")]
        public string LoginId { get; set; }

        [Newtonsoft.Json.JsonProperty("password")]
        public string Password { get; set; }

        [Newtonsoft.Json.JsonProperty("receive_file_notifications")]
        public int receive_file_notifications { get; set; }

        [Newtonsoft.Json.JsonProperty("receive_print_histories_notifications")]
        public int receive_print_histories_notifications { get; set; }

        [Newtonsoft.Json.JsonProperty("receive_cloud_printings_notifications")]
        public int receive_cloud_printings_notifications { get; set; }

        [Newtonsoft.Json.JsonProperty("passcode")]
        public string passcode { get; set; }

        [Newtonsoft.Json.JsonProperty("thread_id")]
        public string thread_id { get; set; }

        /// <summary>
        /// The connection and header fields come through the base call, then the login fields come
        /// from the settings. The three notification flags are always sent as 1 and thread_id as an
        /// empty string, whatever the settings hold.
        /// </summary>
        public override void SetValues(SASTransferSettings transferSettigs, DeviceInfo deviceInfo)
        {
            base.SetValues(transferSettigs, deviceInfo);

            this.CompanyId  = transferSettigs.CompanyId;
            this.LoginId    = transferSettigs.LoginId;
            this.Password   = transferSettigs.Password;
            this.receive_file_notifications = 1;
            this.receive_print_histories_notifications = 1;
            this.receive_cloud_printings_notifications = 1;
            this.passcode = transferSettigs.Passcode;
            this.thread_id = string.Empty;
        }

        /// <summary>
        /// Field-by-field copy, used only for the masked log. It copies the address, proxy and
        /// header fields plus all eight properties of this class. Other base members, such as
        /// AccessToken and SessionId, keep their defaults in the copy. A new field must be added
        /// here to show up in the log.
        /// </summary>
        public AuthenticateRequest Clone()
        {
            var clone = new AuthenticateRequest();

            // Request.
            clone.Address = Address;
            clone.ProxyType = ProxyType;
            clone.ProxyAddress = ProxyAddress;
            clone.ProxyPortNumber = ProxyPortNumber;
            clone.IsEnabledProxyAuthentication = IsEnabledProxyAuthentication;
            clone.ProxyUser = ProxyUser;
            clone.ProxyPassword = ProxyPassword;
            clone.HeaderDeviceName = HeaderDeviceName;
            clone.HeaderOS = HeaderOS;
            clone.HeaderOSVersion = HeaderOSVersion;
            clone.HeaderDeviceSerialNo = HeaderDeviceSerialNo;
            clone.HeaderApps = HeaderApps;
            clone.HeaderSoftware = HeaderSoftware;
            clone.HeaderSoftwareVersion = HeaderSoftwareVersion;
            clone.CompanyId = CompanyId;
            clone.LoginId = LoginId;
            clone.Password = Password;
            clone.receive_file_notifications = this.receive_file_notifications;
            clone.receive_print_histories_notifications = this.receive_print_histories_notifications;
            clone.receive_cloud_printings_notifications = this.receive_cloud_printings_notifications;
            clone.passcode = this.passcode;
            clone.thread_id = this.thread_id;

            return clone;
        }
    }

    /// <summary>
    /// Parsed from a successful auth reply. Integer flags the server leaves out stay 0.
    /// </summary>
    [Newtonsoft.Json.JsonObject]
    public class AuthenticateResponse : Response
    {
        [Newtonsoft.Json.JsonProperty("login_id")]
        public string LoginId { get; set; }

        [Newtonsoft.Json.JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [Newtonsoft.Json.JsonProperty("connection_string")]
        public string ConnectionString { get; set; }

        [Newtonsoft.Json.JsonProperty("use_file_notifications")]
        public int UseFileNotifications { get; set; }

        [Newtonsoft.Json.JsonProperty("use_print_histories")]
        public int UsePrintHistories { get; set; }

        [Newtonsoft.Json.JsonProperty("use_cloud_printings")]
        public int UseCloudPrintings { get; set; }

        [Newtonsoft.Json.JsonProperty("edition")]
        public int edition { get; set; }
    }
}
