/*
 * Reports the end of a download by POSTing a DownloadCompleteRequest, which carries the file id,
 * request session id and status kind, to the dl_complete endpoint. SetRequest throws on null and
 * stores the request. Execute builds the POST through HttpWebRequestBuilder.BuildPost, so the
 * access token and session id go into the headers, then serializes the request as the JSON body,
 * logs it and sends it. The success reply parses into DownloadCompleteResponse. An error reply is
 * parsed into an ErrorResponse and thrown as a SasException, and the raw WebException is rethrown
 * if that parsing step throws.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/dl_complete(POST)
    public class DownloadComplete : Request
    {
        /// <summary>
        /// Set only through SetRequest, which never stores null.
        /// </summary>
        private DownloadCompleteRequest _request;

        public void SetRequest(DownloadCompleteRequest request)
        {
            if (request == null)
            {
                throw new System.ArgumentNullException();
            }

            _request = request;
        }

        /// <summary>
        /// GetResponse needs the request that BuildRequest returns, with its body already written,
        /// so the two calls cannot be swapped.
        /// </summary>
        public DownloadCompleteResponse Execute()
        {
            var httpWebRequest = BuildRequest();
            var downloadCompleteResponse = GetResponse(httpWebRequest);
            return downloadCompleteResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // The builder reads Address and the header fields from _request, so those must be
            // filled before Execute.
            var request = HttpWebRequestBuilder.BuildPost(_request, "api/v2.0/dl_complete");
            var jsonBodyBuilder = new JsonBodyBuilder<DownloadCompleteRequest>(request);
            jsonBodyBuilder.JsonObject = _request;
            jsonBodyBuilder.Build();

            base.LogRequest(request, _request);

            return request;
        }

        private DownloadCompleteResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The body is parsed inside the using block so that the stream is still open.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<DownloadCompleteResponse>();
                    var downloadCompleteResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    downloadCompleteResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, downloadCompleteResponse);

                    return downloadCompleteResponse;
                }
            }
            catch (System.Net.WebException webException)
            {
                SasException SASException;
                try
                {
                    var response = webException.Response as System.Net.HttpWebResponse;
                    var jsonBodyParser = new JsonBodyParser<ErrorResponse>();
                    var errorResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    errorResponse.SetHeaderValues(response);

                    LogErrorResponse(response, errorResponse);

                    SASException = new SasException(response, webException, errorResponse);
                }
                catch (System.Exception ex)
                {
                    // Reached when reading the error reply throws; the WebException itself is
                    // logged and rethrown.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This throw lies outside the inner try so the inner catch never sees it.
                throw SASException;
            }
        }
    }
}
