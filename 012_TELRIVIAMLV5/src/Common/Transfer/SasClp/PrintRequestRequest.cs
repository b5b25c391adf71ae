using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// 印刷依頼の開始
    /// </summary>
    [JsonObject]
    public class PrintRequestRequest : Request
    {
        /// <summary>
        /// save_file and scan_virus are ints, not bools, so they go out as JSON numbers; keep the
        /// type int.
        /// </summary>
        [JsonProperty("save_file")]
        public int save_file { get; set; }

        [JsonProperty("clp_device_id")]
        public int clp_device_id { get; set; }

        [JsonProperty("document_name")]
        public string document_name { get; set; }

        [JsonProperty("scan_virus")]
        public int scan_virus { get; set; }
    }
}
