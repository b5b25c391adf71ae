using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// プリンター一覧の取得条件（グループで絞り込む場合）
    /// </summary>
    [JsonObject]
    public class PrintersRequest : Request
    {
        [JsonProperty("group_id")]
        public int group_id { get; set; }

        /// <summary>
        /// An int flag, not a bool. Child groups come back nested under children_groups.
        /// </summary>
        [JsonProperty("include_child_group")]
        public int include_child_group { get; set; }
    }
}
