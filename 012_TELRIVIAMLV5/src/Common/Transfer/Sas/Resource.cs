using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS API 呼び出しの基底クラス。呼び出し元スレッドの識別子を持ち、通信内容を SasLog に出力する。
    /// </summary>
    public abstract class Resource
    {
        /// <summary>
        /// 呼び出し元のスレッドID（ログ出力用）
        /// </summary>
        [JsonIgnore]
        public string ThreadId { get; set; }

        /// <summary>
        /// The headers are copied into a dictionary at call time, so the log shows them as they
        /// stand at that moment.
        /// </summary>
        protected void LogRequest(HttpWebRequest httpWebRequest, object body)
        {
            SasLog.OutputHttpRequest(httpWebRequest, ToDictionary(httpWebRequest.Headers), body, this.ThreadId, this.GetType());
        }

        protected void LogSuccessfulResponse(HttpWebResponse httpWebResponse, object body)
        {
            // A WebException may carry no response, for example on a timeout or a name resolution
            // failure, so null is tolerated and nothing is logged.
            if (httpWebResponse == null)
            {
                return;
            }
            SasLog.OutputSuccessfulHttpResponse(httpWebResponse, ToDictionary(httpWebResponse.Headers), body, this.ThreadId, this.GetType());
        }

        protected void LogErrorResponse(HttpWebResponse httpWebResponse, object body)
        {
            if (httpWebResponse == null)
            {
                return;
            }
            SasLog.OutputErrorHttpResponse(httpWebResponse, ToDictionary(httpWebResponse.Headers), body, this.ThreadId, this.GetType());
        }

        protected void LogExceptionError(Exception exception)
        {
            SasLog.OutputException(exception);
        }

        private static Dictionary<string, string> ToDictionary(WebHeaderCollection headers)
        {
            var result = new Dictionary<string, string>();
            // Null headers give an empty dictionary, so logging does not fail.
            if (headers != null)
            {
                foreach (string sKey in headers.AllKeys)
                {
                    result[sKey] = headers[sKey];
                }
            }
            return result;
        }
    }
}
