using System.Net;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// SAS API レスポンスの基底クラス。HTTP ステータスと次回のセッションIDはヘッダーから取得する。
    /// </summary>
    [DataContract]
    [JsonObject]
    public class Response
    {
        /// <summary>HTTP ステータスコード</summary>
        [DataMember]
        [JsonIgnore]
        public int Status { get; set; }

        /// <summary>次のリクエストで送るセッションID</summary>
        [DataMember]
        [JsonIgnore]
        public string NextSessionId { get; set; }

        /// <summary>
        /// レスポンスヘッダーの情報を設定する
        /// </summary>
        public void SetHeaderValues(HttpWebResponse httpWebResponse)
        {
            // With a null response, Status stays 0 and NextSessionId stays null.
            if (httpWebResponse == null)
            {
                return;
            }
            this.Status = (int)httpWebResponse.StatusCode;
            // Null when the server sends no session_id header; RequestHeaderBuilder then omits
            // that header on the next request.
            this.NextSessionId = httpWebResponse.Headers[RequestHeaderBuilder.HeaderName.SessionId];
        }
    }
}
