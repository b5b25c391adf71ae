using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷依頼の全ファイル送信完了通知
    /// </summary>
    [JsonObject]
    public class PrintRequestCompleteRequest : Request
    {
        /// <summary>
        /// Both keys must match the server's JSON names exactly; they are not derived from the
        /// property names.
        /// </summary>
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }

        /// <summary>
        /// The number of files sent for this print request.
        /// </summary>
        [JsonProperty("file_count")]
        public int file_count { get; set; }
    }
}
