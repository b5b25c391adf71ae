using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.SasClp
{
    /// <summary>
    /// アップロードしたファイルの名前とチェックサム
    /// </summary>
    [JsonObject]
    public class UploadCompleteResponseFileInfo
    {
        [JsonProperty("file_name")]
        public string file_name { get; set; }

        /// <summary>
        /// A string as sent, so its text form is fixed by the sender, not by this class.
        /// </summary>
        [JsonProperty("md5_checksum")]
        public string md5_checksum { get; set; }
    }
}
