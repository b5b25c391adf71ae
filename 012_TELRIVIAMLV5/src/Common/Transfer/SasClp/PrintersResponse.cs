using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンター一覧（最上位グループ）
    /// </summary>
    [JsonObject]
    public class PrintersResponse : Response
    {
        /// <summary>
        /// A single root group, not a list; devices are found by walking its children_groups.
        /// </summary>
        [JsonProperty("groups")]
        public PrintersResponseGroup groups { get; set; }
    }
}
