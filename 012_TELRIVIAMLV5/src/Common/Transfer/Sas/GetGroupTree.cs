/*
 * Fetches the group hierarchy by POSTing a GetGroupTreeRequest to the get_group_tree endpoint.
 * SetRequest stores the request, and Execute builds the POST with the access-token and session
 * headers through HttpWebRequestBuilder.BuildPost, writes the request as JSON, logs it and sends
 * it. A success reply parses into GetGroupTreeResponse, whose Group nodes nest through
 * ChildGroups. An error reply becomes a SasException around the parsed ErrorResponse. If handling
 * that reply throws, the original WebException is rethrown instead.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/get_group_tree (POST)
    public class GetGroupTree : Resource
    {
        /// <summary>
        /// Written by SetRequest with no null check. BuildRequest reads Address and the header
        /// fields from it.
        /// </summary>
        private GetGroupTreeRequest mGetGroupTreeRequest;

        public void SetRequest(GetGroupTreeRequest request)
        {
            mGetGroupTreeRequest = request;
        }

        /// <summary>
        /// There is no catch here, so GetResponse's SasException or WebException is passed straight
        /// to the caller.
        /// </summary>
        public GetGroupTreeResponse Execute()
        {
            // Build a http request.
            var httpWebRequest = BuildRequest();

            var getGroupTreeResponse = GetResponse(httpWebRequest);
            return getGroupTreeResponse;
        }

        //
        // 前提条件：SetRequest()でRequestが設定されている必要がある。
        //
        private System.Net.HttpWebRequest BuildRequest()
        {
            // The request has no fields of its own, so the body carries only what the base Request
            // contributes when serialized.
            var request = HttpWebRequestBuilder.BuildPost(mGetGroupTreeRequest, "api/v2.0/get_group_tree");
            var jsonBodyBuilder = new JsonBodyBuilder<GetGroupTreeRequest>(request);
            jsonBodyBuilder.JsonObject = mGetGroupTreeRequest;
            jsonBodyBuilder.Build();

            base.LogRequest(request, mGetGroupTreeRequest);

            return request;
        }

        private GetGroupTreeResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // The tree is parsed before the response is disposed at the end of the using
                // block.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<GetGroupTreeResponse>();
                    var getGroupTreeResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    getGroupTreeResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, getGroupTreeResponse);

                    return getGroupTreeResponse;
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
                    // If parsing or logging the error reply throws, the original WebException is
                    // logged and rethrown instead.
                    LogExceptionError(webException);
                    throw webException;
                }
                // This stays outside the inner try, so only failures in building it fall back to
                // the WebException.
                throw SASException;
            }
        }
    }
}
