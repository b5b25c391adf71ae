using System;
using System.Linq;
using System.Net;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS API がエラーレスポンスを返した時の例外
    /// </summary>
    [Serializable]
    public class SasException : Exception
    {
        /// <summary>
        /// The server's error text is preferred for Message, and the WebException stays available
        /// as InnerException.
        /// </summary>
        public SasException(HttpWebResponse response, WebException webException, ErrorResponse errorResponse)
            : base(GetMessage(webException, errorResponse), webException)
        {
            this.Response = response;
            this.ErrorResponse = errorResponse;
            this.DetailMessage = BuildDetailMessage(errorResponse);
        }

        /// <summary>レスポンスの無い失敗（接続の取り合いなど、サーバーの応答を待たずに打ち切った時）</summary>
        public SasException()
            : base()
        {
            this.DetailMessage = string.Empty;
        }

        /// <summary>エラー時の HTTP レスポンス</summary>
        public HttpWebResponse Response { get; private set; }

        /// <summary>エラーレスポンスの内容</summary>
        public ErrorResponse ErrorResponse { get; private set; }

        /// <summary>
        /// エラー詳細。errors の各項目を「キー : 値」の行にして改行でつないだもの
        /// （例 "device_name : PC1\r\ndevice_serialno : X9"）。
        /// </summary>
        public string DetailMessage { get; private set; }

        private static string GetMessage(WebException webException, ErrorResponse errorResponse)
        {
            // An empty server message also falls back to the WebException text, which is itself
            // empty when there is no WebException.
            if (errorResponse != null && !string.IsNullOrEmpty(errorResponse.ErrorMessage))
            {
                return errorResponse.ErrorMessage;
            }
            return webException != null ? webException.Message : string.Empty;
        }

        private static string BuildDetailMessage(ErrorResponse errorResponse)
        {
            if (errorResponse == null || errorResponse.Errors == null)
            {
                return string.Empty;
            }
            // Produces one line per errors entry, in enumeration order; for example {"a":
            // ["x","y"]} gives "a : x, y".
            var lines = errorResponse.Errors.Select(kv => string.Format("{0} : {1}", kv.Key, ValueToString(kv.Value)));
            return string.Join(Environment.NewLine, lines);
        }

        private static string ValueToString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // 配列で返される値はカンマでつなぐ
            var array = value as Newtonsoft.Json.Linq.JArray;
            if (array != null)
            {
                return string.Join(", ", array.Select(o => o.ToString()));
            }
            return value.ToString();
        }
    }
}
