using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    /// <summary>
    /// put_begin のボディ。LocalFilePath はアップロード元（ボディには載らない）。
    /// </summary>
    [JsonObject]
    public class PutBeginRequest : Request
    {
        [JsonProperty("file_id")]
        public string FileId { get; set; }

        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [JsonProperty("name")]
        public string NameWithoutExtension { get; set; }

        [JsonProperty("directory")]
        public string Directory { get; set; }

        [JsonProperty("login_id")]
        public string LoginId { get; set; }

        [JsonProperty("file_size")]
        public long FileSize { get; set; }

        [JsonIgnore]
        public string LocalFilePath { get; set; }

        /// <summary>
        /// 設定のログインIDと、アップロード元ファイルのサイズを設定する
        /// </summary>
        public override void SetValues(SASTransferSettings transferSettigs, DeviceInfo deviceInfo)
        {
            base.SetValues(transferSettigs, deviceInfo);

            // With null settings, LoginId keeps whatever value it already had.
            if (transferSettigs != null)
            {
                this.LoginId = transferSettigs.LoginId;
            }
            // Without a local path, or when the file no longer exists, FileSize keeps its current
            // value (0 unless set), and put_begin sends that value.
            if (!string.IsNullOrEmpty(this.LocalFilePath) && System.IO.File.Exists(this.LocalFilePath))
            {
                this.FileSize = new System.IO.FileInfo(this.LocalFilePath).Length;
            }
        }
    }
}
