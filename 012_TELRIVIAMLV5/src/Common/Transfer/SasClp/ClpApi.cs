using System;
using System.Net;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// クラウドプリンター（CLP）API の呼び出し。
    /// 接続先は設定のアドレス（Request.Address）で、その下の相対パスは下の Const.Api にまとめている
    /// （相対パスはサーバー側の取り決めで、ここではメソッド名に合わせた名前としている）。
    /// 一覧取得は GET（クエリ文字列）、それ以外は POST（JSON ボディ）で送る。
    /// エラーレスポンスは他の SAS API と同じく SasException にする。
    /// </summary>
    public class ClpApi : Resource
    {
        private static class Const
        {
            public static class Api
            {
                public const string Printers = "api/v2.0/clp/printers";
                public const string PrintersDeviceId = "api/v2.0/clp/printers/device";
                public const string PrintRequest = "api/v2.0/clp/print_request";
                public const string UploadComplete = "api/v2.0/clp/upload_complete";
                public const string RequestComplete = "api/v2.0/clp/request_complete";
                public const string DownloadComplete = "api/v2.0/clp/dl_complete";
                public const string RefreshUrl = "api/v2.0/clp/refresh_url";
                public const string PrintFinish = "api/v2.0/clp/print_finish";
                public const string PrintPause = "api/v2.0/clp/print_pause";
                public const string PrintResume = "api/v2.0/clp/print_resume";
                public const string PrintCancel = "api/v2.0/clp/print_cancel";
                public const string Passcode = "api/v2.0/clp/passcode";
            }
        }

        /// <summary>プリンター一覧（全グループ）</summary>
        public PrintersResponse Printers(Request request)
        {
            // The base Request has only JSON-ignored members, so no group filter is sent.
            return ExecuteGet<Request, PrintersResponse>(request, Const.Api.Printers);
        }

        /// <summary>プリンター一覧（グループ指定）</summary>
        public PrintersResponse Printers(PrintersRequest request)
        {
            return ExecuteGet<PrintersRequest, PrintersResponse>(request, Const.Api.Printers);
        }

        public PrintersDeviceIdResponse PrintersDeviceId(PrintersDeviceIdRequest request)
        {
            return ExecuteGet<PrintersDeviceIdRequest, PrintersDeviceIdResponse>(request, Const.Api.PrintersDeviceId);
        }

        public PrintRequestResponse PrintRequest(PrintRequestRequest request)
        {
            return ExecutePost<PrintRequestRequest, PrintRequestResponse>(request, Const.Api.PrintRequest, request);
        }

        public UploadCompleteResponse UploadComplete(UploadCompleteRequest request)
        {
            return ExecutePost<UploadCompleteRequest, UploadCompleteResponse>(request, Const.Api.UploadComplete, request);
        }

        public PrintRequestCompleteResponse RequestComplete(PrintRequestCompleteRequest request)
        {
            return ExecutePost<PrintRequestCompleteRequest, PrintRequestCompleteResponse>(request, Const.Api.RequestComplete, request);
        }

        public DownloadCompleteResponse DownloadComplete(DownloadCompleteRequest request)
        {
            return ExecutePost<DownloadCompleteRequest, DownloadCompleteResponse>(request, Const.Api.DownloadComplete, request);
        }

        public RefreshUrlResponse RefreshUrl(RefreshUrlRequest request)
        {
            return ExecutePost<RefreshUrlRequest, RefreshUrlResponse>(request, Const.Api.RefreshUrl, request);
        }

        public PrintFinishResponse PrintFinish(PrintFinishRequest request)
        {
            return ExecutePost<PrintFinishRequest, PrintFinishResponse>(request, Const.Api.PrintFinish, request);
        }

        public PrintPauseResponse PrintPause(PrintPauseRequest request)
        {
            return ExecutePost<PrintPauseRequest, PrintPauseResponse>(request, Const.Api.PrintPause, request);
        }

        public PrintResumeResponse PrintResume(PrintResumeRequest request)
        {
            return ExecutePost<PrintResumeRequest, PrintResumeResponse>(request, Const.Api.PrintResume, request);
        }

        public PrintCancelResponse PrintCancel(PrintCancelRequest request)
        {
            return ExecutePost<PrintCancelRequest, PrintCancelResponse>(request, Const.Api.PrintCancel, request);
        }

        /// <summary>
        /// パスコード発行。ログにはパスワードを伏せて出力する。
        /// </summary>
        public PasscodeResponse Passcode(PasscodeRequest request)
        {
            // Used only for logging. The password becomes asterisks of the same length ("abc"
            // becomes "***"), and null stays null.
            var logBody = new
            {
                request.company_id,
                request.login_id,
                password = request.password == null ? null : new string('*', request.password.Length)
            };
            // logBody goes only to LogRequest; the body actually sent is the request, including
            // the real password.
            return ExecutePost<PasscodeRequest, PasscodeResponse>(request, Const.Api.Passcode, logBody);
        }

        private TResponse ExecuteGet<TRequest, TResponse>(TRequest request, string api)
            where TRequest : Request
            where TResponse : Response
        {
            // An empty query leaves the bare path, avoiding a trailing "?".
            string query = JsonQueryEncodedString<TRequest>.Parse(request);
            string uri = string.IsNullOrEmpty(query) ? api : api + "?" + query;

            HttpWebRequest httpWebRequest;
            // Build failures are logged and rethrown with "throw;", which keeps the original stack
            // trace.
            try
            {
                httpWebRequest = HttpWebRequestBuilder.BuildGet(request, uri);
                LogRequest(httpWebRequest, request);
            }
            catch (Exception ex)
            {
                LogExceptionError(ex);
                throw;
            }
            // Outside the try, so send failures are logged once by GetResponse's own handler.
            return GetResponse<TResponse>(httpWebRequest);
        }

        private TResponse ExecutePost<TRequest, TResponse>(TRequest request, string api, object logBody)
            where TRequest : Request
            where TResponse : Response
        {
            HttpWebRequest httpWebRequest;
            try
            {
                httpWebRequest = HttpWebRequestBuilder.BuildPost(request, api);
                var jsonBodyBuilder = new JsonBodyBuilder<TRequest>(httpWebRequest);
                jsonBodyBuilder.JsonObject = request;
                jsonBodyBuilder.Build();
                // Logged after the body is written. For every call except Passcode, the logged
                // object is the request itself.
                LogRequest(httpWebRequest, logBody);
            }
            catch (Exception ex)
            {
                LogExceptionError(ex);
                throw;
            }
            return GetResponse<TResponse>(httpWebRequest);
        }

        private TResponse GetResponse<TResponse>(HttpWebRequest httpWebRequest)
            where TResponse : Response
        {
            try
            {
                using (var response = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    // For an empty body, the Activator fallback needs a public parameterless
                    // constructor on TResponse; the where clause does not require one.
                    var jsonBodyParser = new JsonBodyParser<TResponse>();
                    // 本文が空の場合も、ヘッダーの情報（ステータス・次回セッションID）は返す
                    var result = jsonBodyParser.Parse(response) ?? Activator.CreateInstance<TResponse>();

                    result.SetHeaderValues(response);

                    LogSuccessfulResponse(response, result);

                    return result;
                }
            }
            catch (WebException webException)
            {
                SasException sasException;
                try
                {
                    var response = webException.Response as HttpWebResponse;
                    var jsonBodyParser = new JsonBodyParser<ErrorResponse>();
                    // An empty error body still gives an ErrorResponse, so the exception message
                    // falls back to the WebException text.
                    var errorResponse = jsonBodyParser.Parse(response) ?? new ErrorResponse();

                    errorResponse.SetHeaderValues(response);

                    LogErrorResponse(response, errorResponse);

                    sasException = new SasException(response, webException, errorResponse);
                }
                catch (Exception)
                {
                    // If reading the error reply fails, the original WebException is rethrown
                    // instead of a SasException, so callers can receive either type.
                    LogExceptionError(webException);
                    throw webException;
                }
                // Thrown outside the inner try so the catch (Exception) above does not intercept
                // it.
                throw sasException;
            }
        }
    }
}
