using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンターに登録されている印刷依頼
    /// </summary>
    [JsonObject]
    public class PrintRequestResponsePrintReq
    {
        /// <summary>
        /// Not derived from Response: this is one item of PrintersDeviceIdResponse.print_reqs, not
        /// a reply of its own.
        /// </summary>
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }

        [JsonProperty("document_name")]
        public string document_name { get; set; }

        [JsonProperty("print_status")]
        public int print_status { get; set; }
    }
}
