using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// サーバー上のファイル情報（get_list の data 要素）。
    /// Cached / IsOffline はクライアント側でキャッシュ状態を示すための値。
    /// </summary>
    [DataContract]
    [JsonObject]
    public class SasFile
    {
        /// <summary>
        /// The server key is file_id, the same key put_begin and put_complete send.
        /// </summary>
        [DataMember]
        [JsonProperty("file_id")]
        public string Id { get; set; }

        [DataMember]
        [JsonProperty("name")]
        public string Name { get; set; }

        [DataMember]
        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [DataMember]
        [JsonProperty("extension")]
        public string Extension { get; set; }

        [DataMember]
        [JsonProperty("directory")]
        public string Directory { get; set; }

        [DataMember]
        [JsonProperty("full_directory")]
        public string FullDirectory { get; set; }

        [DataMember]
        [JsonProperty("file_size")]
        public int FileSize { get; set; }

        [DataMember]
        [JsonProperty("md5")]
        public string MD5CheckSum { get; set; }

        /// <summary>
        /// Defaults to an empty array so the value can be enumerated when the field is absent; an
        /// explicit JSON null still sets it to null.
        /// </summary>
        [DataMember]
        [JsonProperty("delivery_group_id")]
        public string[] DeliveryGroupId { get; set; } = new string[0];

        /// <summary>
        /// Nullable so that a missing or null timestamp deserializes without error.
        /// </summary>
        [DataMember]
        [JsonProperty("registered_at")]
        public DateTime? RegisteredAt { get; set; }

        [DataMember]
        [JsonProperty("updated_at")]
        public DateTime? UpdateAt { get; set; }

        [DataMember]
        [JsonProperty("updated_by")]
        public string UpdateBy { get; set; }

        /// <summary>ローカルのキャッシュに存在する</summary>
        [DataMember]
        [JsonIgnore]
        public bool Cached { get; set; }

        /// <summary>オフライン時にキャッシュから作成された</summary>
        [DataMember]
        [JsonIgnore]
        public bool IsOffline { get; set; }
    }
}
