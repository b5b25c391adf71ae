/*
 * Uploads a local file with an HTTP PUT straight to HttpPutFileRequest.UploadUrl, outside the JSON
 * API. SetRequest stores the request. Execute builds the PUT, streams the file into the body,
 * sends it and returns the raw HttpWebResponse. Unlike the JSON operations, it sets no JSON
 * content type and no access-token or session headers. It sets only the proxy and the header from
 * AddXMsBlobType, and a failure status is logged and rethrown as the WebException itself.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: uploadFile(PUT)
    public class HttpPutFile : Request
    {
        private HttpPutFileRequest mHttpPutFileRequest;

        public void SetRequest(
            HttpPutFileRequest httpPutFileRequest)
        {
            mHttpPutFileRequest = httpPutFileRequest;
        }
        public System.Net.HttpWebResponse Execute()
        {
            System.Net.HttpWebRequest httpWebRequest = BuildRequest();
            System.Net.HttpWebResponse httpWebResponse = GetResponse(httpWebRequest);

            // On .NET Framework the response is closed here before it is returned. On other
            // runtimes it is returned open, and closing it falls to the caller.
            if (System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework", StringComparison.OrdinalIgnoreCase) && httpWebResponse != null)
            {
                httpWebResponse.Close();
            }

            return httpWebResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            var uploadUri = new Uri(mHttpPutFileRequest.UploadUrl);

            // ServicePointManager.SecurityProtocol applies to the whole process, so this also
            // limits later connections made elsewhere to TLS 1.2.
            System.Net.ServicePointManager.SecurityProtocol =
            System.Net.SecurityProtocolType.Tls12;

            System.Net.HttpWebRequest request =
                System.Net.WebRequest.Create(uploadUri) as System.Net.HttpWebRequest;
            var requestBuilder = new RequestBuilder(request);
            requestBuilder.SetMethodToPut();
            requestBuilder.SetProxy(mHttpPutFileRequest);

            var requestHeaderBuilder = new RequestHeaderBuilder(request);
            requestHeaderBuilder.AddXMsBlobType();

            // The file is written only after the method, proxy and headers are set, because
            // HttpWebRequest accepts no header changes once its request stream is opened.
            try
            {
                mHttpPutFileRequest.BuildStreamContent(request);
                LogRequest(request, mHttpPutFileRequest);
            }
            catch (Exception ex)
            {
                LogExceptionError(ex);
                throw;
            }
            return request;
        }

        private System.Net.HttpWebResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse;
                // Null is passed as the parsed body, because the PUT reply is not parsed.
                LogSuccessfulResponse(response, null);
                return response;
            }
            catch (System.Net.WebException wx)
            {
                // Unlike the JSON operations, no ErrorResponse is read here; the WebException is
                // logged and rethrown as it is.
                LogExceptionError(wx);
                throw wx;
            }
        }
    }
}
