/*
 * Lists server files matching a name, extension and directory by POSTing a GetListRequest to the
 * get_list endpoint. The request is usually filled by GetListRequest.SetValues, which splits the
 * configured file name, and is then stored with SetRequest. Execute builds the POST with the token
 * and session headers, writes it as JSON, logs it and sends it. The reply parses into
 * GetListResponse with a count and an array of files. An error reply is thrown as a SasException
 * holding the parsed ErrorResponse.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/get_list (POST)
    public class GetList : Resource
    {
        /// <summary>
        /// Stored by SetRequest without a null check. A null value fails first in the builder.
        /// </summary>
        private GetListRequest mGetListRequest;

        public void SetRequest(GetListRequest getListRequest)
        {
            mGetListRequest = getListRequest;
        }

        /// <summary>
        /// Errors from GetResponse are not caught at this level and reach the caller as thrown.
        /// </summary>
        public GetListResponse Execute()
        {
            var httpWebRequest = BuildRequest();

            var getListResponse = GetResponse(httpWebRequest);
            return getListResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // The search fields go into the JSON body; the address and header fields shape the URL
            // and the headers.
            var request = HttpWebRequestBuilder.BuildPost(mGetListRequest, "api/v2.0/get_list");
            var jsonBodyBuilder = new JsonBodyBuilder<GetListRequest>(request);
            jsonBodyBuilder.JsonObject = mGetListRequest;
            jsonBodyBuilder.Build();

            base.LogRequest(request, mGetListRequest);

            return request;
        }

        private GetListResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The file list is parsed while the response is still open, inside the using
                // block.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<GetListResponse>();
                    var getListResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    getListResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, getListResponse);

                    return getListResponse;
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
                    // Handling the error reply failed, so the original WebException is logged and
                    // rethrown.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This throw is outside the inner try, so the SasException is not swapped for the
                // WebException.
                throw SASException;
            }
        }
    }
}
