using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンターの再開
    /// </summary>
    [JsonObject]
    public class PrintResumeRequest : Request
    {
        /// <summary>
        /// Resume works on the whole printer, so the request is keyed by device, not by print
        /// request.
        /// </summary>
        [JsonProperty("clp_device_id")]
        public int clp_device_id { get; set; }
    }
}
