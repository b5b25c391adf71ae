using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンターの一時停止
    /// </summary>
    [JsonObject]
    public class PrintPauseRequest : Request
    {
        /// <summary>
        /// Pause works on the whole printer, so the request is keyed by device, not by print
        /// request.
        /// </summary>
        [JsonProperty("clp_device_id")]
        public int clp_device_id { get; set; }
    }
}
