using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 転送用 URL の再発行依頼
    /// </summary>
    [JsonObject]
    public class RefreshUrlRequest : Request
    {
        /// <summary>
        /// Same key as PrintRequestResponse.print_req_id; the request whose upload target is
        /// renewed.
        /// </summary>
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }
    }
}
