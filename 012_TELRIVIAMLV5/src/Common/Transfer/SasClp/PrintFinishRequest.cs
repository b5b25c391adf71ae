using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷依頼の終了通知
    /// </summary>
    [JsonObject]
    public class PrintFinishRequest : Request
    {
        /// <summary>
        /// Same key as PrintRequestResponse.print_req_id; it names the print request that has
        /// finished.
        /// </summary>
        [JsonProperty("print_req_id")]
        public int print_req_id { get; set; }
    }
}
