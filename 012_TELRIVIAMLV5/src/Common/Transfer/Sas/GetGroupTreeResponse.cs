/*
 * Reply for get_group_tree. It lists the top-level groups, each holding its subgroups through
 * Group.ChildGroups.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class GetGroupTreeResponse : Response
    {
        [JsonProperty("group_tree")]
        public Group[] GroupTree { get; set; }
    }
}
