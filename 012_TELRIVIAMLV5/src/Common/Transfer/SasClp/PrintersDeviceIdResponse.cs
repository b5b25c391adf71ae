using System.Collections.Generic;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンターの詳細と印刷依頼（ジョブ）一覧
    /// </summary>
    [JsonObject]
    public class PrintersDeviceIdResponse : Response
    {
        [JsonProperty("device_name")]
        public string device_name { get; set; }

        [JsonProperty("device_serialno")]
        public string device_serialno { get; set; }

        [JsonProperty("device_status")]
        public int device_status { get; set; }

        /// <summary>
        /// The pause state is a field of its own beside device_status. PrintPauseRequest and
        /// PrintResumeRequest change it.
        /// </summary>
        [JsonProperty("pause_status")]
        public int pause_status { get; set; }

        [JsonProperty("detail_status")]
        public string detail_status { get; set; }

        /// <summary>
        /// Json.NET leaves this null when the key is absent, so check for null before iterating.
        /// </summary>
        [JsonProperty("print_reqs")]
        public List<PrintRequestResponsePrintReq> print_reqs { get; set; }
    }
}
