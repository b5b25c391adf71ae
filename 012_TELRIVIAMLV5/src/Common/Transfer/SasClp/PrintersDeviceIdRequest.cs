using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンター詳細（ジョブ一覧）の取得条件
    /// </summary>
    [JsonObject]
    public class PrintersDeviceIdRequest : Request
    {
        /// <summary>
        /// The device whose details and job list (print_reqs) are wanted.
        /// </summary>
        [JsonProperty("clp_device_id")]
        public int clp_device_id { get; set; }
    }
}
