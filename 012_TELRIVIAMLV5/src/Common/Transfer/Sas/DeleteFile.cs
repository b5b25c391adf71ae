/*
 * Asks the server to delete one file, named by DeleteFileRequest.FileId, through a POST to the
 * delete_file endpoint. SetRequest stores the request and rejects null. Execute then builds the
 * POST with HttpWebRequestBuilder.BuildPost, which adds the access-token and session headers,
 * writes the request as the JSON body, logs it and sends it. A successful reply parses into
 * DeleteFileResponse. An error reply becomes an ErrorResponse inside a SasException.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/delete_file(POST)
    public class DeleteFile : Resource
    {
        private DeleteFileRequest _request;

        public void SetRequest(DeleteFileRequest request)
        {
            // Rejecting null here makes a missing request fail at SetRequest rather than in the
            // builder. Calling Execute with no SetRequest at all still reaches the builder with
            // null.
            if (request == null)
            {
                throw new System.ArgumentNullException();
            }

            _request = request;
        }

        /// <summary>
        /// There is no try/catch here, so a SasException or WebException from GetResponse reaches
        /// the caller with no further logging.
        /// </summary>
        public DeleteFileResponse Execute()
        {
            var httpWebRequest = BuildRequest();
            var deleteFileResponse = GetResponse(httpWebRequest);
            return deleteFileResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            var request = HttpWebRequestBuilder.BuildPost(_request, "api/v2.0/delete_file");
            var jsonBodyBuilder = new JsonBodyBuilder<DeleteFileRequest>(request);
            jsonBodyBuilder.JsonObject = _request;
            jsonBodyBuilder.Build();

            base.LogRequest(request, _request);

            return request;
        }

        private DeleteFileResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The body is parsed before the using block disposes the response.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<DeleteFileResponse>();
                    var deleteFileResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    deleteFileResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, deleteFileResponse);

                    return deleteFileResponse;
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
                    // If reading the error reply throws, the original WebException is logged and
                    // rethrown instead of a SasException.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This is thrown after the inner try, so the inner catch cannot swap it for the
                // WebException.
                throw SASException;
            }
        }
    }
}
