using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/put_complete(POST)
    internal class PutComplete : Resource
    {
        /// <summary>
        /// No null check in SetRequest; BuildRequest requires it to be set first.
        /// </summary>
        private PutCompleteRequest mPutCompleteRequest;

        /// <summary>
        /// Only the reference is stored; nothing is checked until BuildRequest serializes it.
        /// </summary>
        public void SetRequest(PutCompleteRequest putCompleteRequest)
        {
            mPutCompleteRequest = putCompleteRequest;
        }

        /// <summary>
        /// Finishes an upload started with put_begin.
        /// </summary>
        public PutCompleteResponse Execute()
        {
            // BuildRequest is not wrapped, so failures while building or writing the body
            // propagate unlogged; only send failures reach GetResponse's handler.
            var httpWebRequest = BuildRequest();
            var putCompleteResponse = GetResponse(httpWebRequest);
            return putCompleteResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // A POST with access token and session id headers, built by the shared builder.
            var request = HttpWebRequestBuilder.BuildPost(mPutCompleteRequest, "api/v2.0/put_complete");
            var jsonBodyBuilder = new JsonBodyBuilder<PutCompleteRequest>(request);
            jsonBodyBuilder.JsonObject = mPutCompleteRequest;
            jsonBodyBuilder.Build();

            // Logged after the body is written, so the log shows the request as it will be sent.
            base.LogRequest(request, mPutCompleteRequest);

            return request;
        }

        private PutCompleteResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<PutCompleteResponse>();
                    var putCompleteResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    putCompleteResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, putCompleteResponse);

                    return putCompleteResponse;
                }
            }
            catch (System.Net.WebException webException)
            {
                // Built inside a try so that an unreadable error reply falls back to rethrowing
                // the original WebException.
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
                catch (Exception ex)
                {
                    LogExceptionError(webException);
                    throw webException;
                }
                // Thrown outside the inner try so the fallback handler does not catch the
                // SasException itself.
                throw SASException;
            }
        }
    }
}
