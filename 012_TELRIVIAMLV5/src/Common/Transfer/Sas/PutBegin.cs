using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/put_begin(POST)
    internal class PutBegin : Request
    {
        /// <summary>
        /// No null check in SetRequest; BuildRequest requires it to be set first.
        /// </summary>
        private PutBeginRequest mPutBeginRequest;

        public void SetRequest(PutBeginRequest putBeginRequest)
        {
            mPutBeginRequest = putBeginRequest;
        }

        /// <summary>
        /// Starts an upload. The response is expected to give the target used later by HttpPutFile.
        /// </summary>
        public PutBeginResponse Execute()
        {
            var httpWebRequest = BuildRequest();
            var putBeginResponse = GetResponse(httpWebRequest);
            return putBeginResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // A POST with access token and session id headers, built by the shared builder.
            var request = HttpWebRequestBuilder.BuildPost(mPutBeginRequest, "api/v2.0/put_begin");
            var jsonBodyBuilder = new JsonBodyBuilder<PutBeginRequest>(request);
            jsonBodyBuilder.JsonObject = mPutBeginRequest;
            jsonBodyBuilder.Build();

            base.LogRequest(request, mPutBeginRequest);

            return request;
        }

        private PutBeginResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<PutBeginResponse>();
                    var putBeginResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    putBeginResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, putBeginResponse);

                    return putBeginResponse;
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
                catch (Exception ex)
                {
                    LogExceptionError(webException);
                    throw webException;
                }
                throw SASException;
            }
        }
    }
}
