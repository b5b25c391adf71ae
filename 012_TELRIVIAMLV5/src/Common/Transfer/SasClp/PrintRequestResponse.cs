using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷依頼の開始結果（アップロード先）
    /// </summary>
    [JsonObject]
    public class PrintRequestResponse : Response
    {
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }

        /// <summary>
        /// directory_url and shared_access_signature together give the upload target.
        /// RefreshUrlRequest asks for them again, using print_req_id.
        /// </summary>
        [JsonProperty("directory_url")]
        public string directory_url { get; set; }

        [JsonProperty("shared_access_signature")]
        public string shared_access_signature { get; set; }

        [JsonProperty("saved_type")]
        public int saved_type { get; set; }
    }
}
