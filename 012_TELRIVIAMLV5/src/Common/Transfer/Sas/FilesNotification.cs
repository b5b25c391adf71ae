/*
 * Sends a file-notification update by POSTing a FilesNotificationRequest to the files_notification
 * endpoint. SetRequest stores the request without a null check, and Execute builds, logs and sends
 * the POST with the token and session headers from HttpWebRequestBuilder.BuildPost. The reply
 * declares no fields of its own. The operation succeeds by returning it, or fails with a
 * SasException that wraps the parsed ErrorResponse. If the error reply itself cannot be handled,
 * the original WebException is rethrown.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    // Source: /api/v2.0/files_notification(POST)
    [Newtonsoft.Json.JsonObject]
    public class FilesNotification : Resource
    {
        /// <summary>
        /// Null until SetRequest is called. A null value first fails inside the builder when
        /// Address is read.
        /// </summary>
        private FilesNotificationRequest _filesNotificationRequest;

        public void SetRequest(FilesNotificationRequest filesNotificationRequest)
        {
            _filesNotificationRequest = filesNotificationRequest;
        }

        /// <summary>
        /// Any exception from building or sending reaches the caller unchanged, because there is no
        /// catch at this level.
        /// </summary>
        public FilesNotificationResponse Execute()
        {
            var httpWebRequest = BuildRequest();
            var downloadResponse = GetResponse(httpWebRequest);
            return downloadResponse;
        }

        private System.Net.HttpWebRequest BuildRequest()
        {
            // The URL comes from the stored request's Address joined with the relative API path,
            // and the headers come from its header fields.
            var request = HttpWebRequestBuilder.BuildPost(_filesNotificationRequest, "api/v2.0/files_notification");
            var jsonBodyBuilder = new JsonBodyBuilder<FilesNotificationRequest>(request);
            jsonBodyBuilder.JsonObject = _filesNotificationRequest;
            jsonBodyBuilder.Build();

            base.LogRequest(request, _filesNotificationRequest);

            return request;
        }

        private FilesNotificationResponse GetResponse(System.Net.HttpWebRequest httpWebRequest)
        {
            try
            {
                // Parsing and logging happen before the using block disposes the response.
                using (var response = httpWebRequest.GetResponse() as System.Net.HttpWebResponse)
                {
                    var jsonBodyParser = new JsonBodyParser<FilesNotificationResponse>();
                    var filesNotificationResponse = jsonBodyParser.Parse(response);

                    // Set the response header information.
                    filesNotificationResponse.SetHeaderValues(response);

                    LogSuccessfulResponse(response, filesNotificationResponse);

                    return filesNotificationResponse;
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
                    // Reading the error reply failed, so the WebException is logged and rethrown
                    // rather than a SasException.
                    LogExceptionError(webException);
                    throw webException;
                }
                // Placed after the inner try so that its catch does not replace the SasException.
                throw SASException;
            }
        }
    }
}
