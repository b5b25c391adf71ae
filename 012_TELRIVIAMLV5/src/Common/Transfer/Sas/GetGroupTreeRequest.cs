/*
 * Body for get_group_tree; it adds no fields to the base Request.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class GetGroupTreeRequest : Request
    {
    }
}
