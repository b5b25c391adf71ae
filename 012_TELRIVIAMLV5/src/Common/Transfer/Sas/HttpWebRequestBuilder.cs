/*
 * Creates the HttpWebRequest shared by the JSON operations. It sets the URL from the request's
 * Address plus an API path, TLS 1.2, the method, a JSON content type, the proxy and the device
 * headers. The three public entry points choose the variant: BuildAuthenticate and BuildPost give
 * POST, and BuildGet gives GET. The auth variant adds the alternative-machine and software-version
 * headers. The others add the access token and session id, except for a PasscodeRequest.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class HttpWebRequestBuilder
    {
        public static System.Net.HttpWebRequest BuildAuthenticate(Request request, string apiUriString)
        {
            return Build(request, apiUriString, false, true);
        }

        public static System.Net.HttpWebRequest BuildGet(Request request, string apiUriString)
        {
            return Build(request, apiUriString, true, false);
        }

        public static System.Net.HttpWebRequest BuildPost(Request request, string apiUriString)
        {
            return Build(request, apiUriString, false, false);
        }

        /// <summary>
        /// requestAuth decides which header set is added; requestGet decides only the method.
        /// </summary>
        private static System.Net.HttpWebRequest Build(Request request, string apiUriString, bool requestGet, bool requestAuth = false)
        {
            var uri = new Uri(new Uri(request.Address), apiUriString);

            // This is set again on every build and applies to the whole process.
            System.Net.ServicePointManager.SecurityProtocol =
            System.Net.SecurityProtocolType.Tls12;

            System.Net.HttpWebRequest httpWebRequest =
                System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;

            var requestBuilder = new RequestBuilder(httpWebRequest);
            if (requestGet)
            {
                requestBuilder.SetMethodToGet();
            }
            else
            {
                requestBuilder.SetMethodToPost();
            }
            // The JSON content type is set for GET requests as well.
            requestBuilder.SetContentTypeToJson();

            requestBuilder.SetProxy(request);

            var requestHeaderBuilder = new RequestHeaderBuilder(httpWebRequest);
            requestHeaderBuilder.AddOs(request.HeaderOS);
            requestHeaderBuilder.AddOsVersion(request.HeaderOSVersion);
            requestHeaderBuilder.AddSoftware(request.HeaderSoftware);
            requestHeaderBuilder.AddDeviceName(request.HeaderDeviceName);
            requestHeaderBuilder.AddDeviceSerialNumber(request.HeaderDeviceSerialNo);

            // The auth branch sends no access token or session id.
            if(requestAuth == true) {
                requestHeaderBuilder.AddAlternativeMachine();
                requestHeaderBuilder.AddSoftwareVersion(request.HeaderSoftwareVersion);

            } else {
                // 認証以外では、access_tokenとsession_idを追加する。ただ、通信用設定UIではもともと不要のため、切り分けを行う。
                var isPasscodeRequest = request is TELRIVIA.MLV5.Common.Transfer.SasClp.PasscodeRequest;
                if (isPasscodeRequest == false)
                {
                    requestHeaderBuilder.AddAccessToken(request.AccessToken);
                    requestHeaderBuilder.AddSessionId(request.SessionId);
                }
            }

            return httpWebRequest;
        }
    }
}
