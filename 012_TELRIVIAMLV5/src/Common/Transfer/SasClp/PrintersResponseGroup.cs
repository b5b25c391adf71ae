using System.Collections.Generic;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// グループとその配下のプリンター・子グループ
    /// </summary>
    [JsonObject]
    public class PrintersResponseGroup
    {
        [JsonProperty("group_id")]
        public int group_id { get; set; }

        [JsonProperty("group_name1")]
        public string group_name1 { get; set; }

        [JsonProperty("devices")]
        public List<PrintersResponseDevice> devices { get; set; }

        /// <summary>
        /// Recursive: every child is a PrintersResponseGroup, so a full walk needs recursion.
        /// Either list stays null when its key is absent.
        /// </summary>
        [JsonProperty("children_groups")]
        public List<PrintersResponseGroup> children_groups { get; set; }
    }
}
