/*
 * Starts the download of one file by POSTing a DownloadBeginRequest to the dl_begin endpoint, and
 * returns the status and URL the server gives back. SetRequest keeps a non-null request. Execute
 * builds the POST with the token and session headers through HttpWebRequestBuilder.BuildPost,
 * writes the request as JSON, logs it and sends it. A success reply parses into
 * DownloadBeginResponse, and an error reply is thrown as a SasException holding the parsed
 * ErrorResponse. The class derives from Request rather than Resource and takes its logging helpers
 * from that base.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/dl_begin(POST)
    public class DownloadBegin : Request
    {
        private DownloadBeginRequest _request;

        public void SetRequest(DownloadBeginRequest request)
        {
            if (request == null)
            {
                throw new System.ArgumentNullException();
            }

            _request = request;
        }

        /// <summary>
        /// Build and send run in this order with no catch. Failures therefore surface exactly as
        /// GetResponse throws them.
        /// </summary>
        public DownloadBeginResponse Execute()
        {
            var httpWebRequest = BuildRequest();
            var downloadBeginResponse = GetResponse(httpWebRequest);
            return downloadBeginResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // The relative path is resolved against the stored request's Address. A trailing slash
            // on Address decides whether its last segment is kept.
            var request = HttpWebRequestBuilder.BuildPost(_request, "api/v2.0/dl_begin");
            var jsonBodyBuilder = new JsonBodyBuilder<DownloadBeginRequest>(request);
            jsonBodyBuilder.JsonObject = _request;
            jsonBodyBuilder.Build();

            base.LogRequest(request, _request);

            return request;
        }

        private DownloadBeginResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The reply is read and logged while the response is still open, inside the using
                // block.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<DownloadBeginResponse>();
                    var downloadBeginResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    downloadBeginResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, downloadBeginResponse);

                    return downloadBeginResponse;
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
                    // A failure while handling the error reply falls back to logging and
                    // rethrowing the original WebException.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This is kept outside the inner try so the SasException is not caught and
                // replaced.
                throw SASException;
            }
        }
    }
}
