/*
 * One node of the group tree returned by get_group_tree, mapped from snake_case JSON keys.
 * ChildGroups holds further Group nodes, so the tree is walked recursively. The two timestamps are
 * nullable, so a missing or null date parses without error. Integer fields stay 0 when their key
 * is absent.
 */
using System;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [Newtonsoft.Json.JsonObject]
    public class Group
    {
        [Newtonsoft.Json.JsonProperty("group_id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("group_name_1")]
        public string Name1 { get; set; }

        [Newtonsoft.Json.JsonProperty("group_name_2")]
        public string Name2 { get; set; }

        [Newtonsoft.Json.JsonProperty("company_id")]
        public string CompanyId { get; set; }

        [Newtonsoft.Json.JsonProperty("auth_attribute_id")]
        public int AuthAttributeId { get; set; }

        [Newtonsoft.Json.JsonProperty("post_address")]
        public string PostAddress { get; set; }

        [Newtonsoft.Json.JsonProperty("address")]
        public string Address { get; set; }

        [Newtonsoft.Json.JsonProperty("tel_no")]
        public string TelNo { get; set; }

        [Newtonsoft.Json.JsonProperty("country_id")]
        public int CountryId { get; set; }

        [Newtonsoft.Json.JsonProperty("country_name")]
        public string CountryName { get; set; }

        [Newtonsoft.Json.JsonProperty("time_zone_id")]
        public int TimeZoneId { get; set; }

        [Newtonsoft.Json.JsonProperty("time_zone_name")]
        public string TimeZoneName { get; set; }

        [Newtonsoft.Json.JsonProperty("contact_name")]
        public string ContactName { get; set; }

        [Newtonsoft.Json.JsonProperty("created_at")]
        public System.DateTime? CreatedAt { get; set; }

        [Newtonsoft.Json.JsonProperty("updated_at")]
        public System.DateTime? UpdatedAt { get; set; }

        /// <summary>
        /// Null when the key is absent and empty when the server sends an empty array, so tree
        /// walks must handle both.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("child_groups")]
        public Group[] ChildGroups { get; set; }
    }
}
