/*
 * Search body for get_list. The name and extension come from the settings' file name, split at its
 * last dot.
 */
using Newtonsoft.Json;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    [JsonObject]
    public class GetListRequest : Request
    {
        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }

        [JsonProperty("directory")]
        public string Directory { get; set; }

        /// <summary>
        /// For example, SasFileName "report.v2.pdf" gives FileName "report.v2" and Extension "pdf",
        /// because only the last dot splits. "README" gives Extension "". Directory is not set
        /// here.
        /// </summary>
        public override void SetValues(SASTransferSettings transferSettigs, Data.DeviceInfo deviceInfo)
        {
            base.SetValues(transferSettigs, deviceInfo);

            this.FileName = System.IO.Path.GetFileNameWithoutExtension(transferSettigs.SasFileName);
            var ext = System.IO.Path.GetExtension(transferSettigs.SasFileName);
            if (string.IsNullOrEmpty(ext) == false)
            {
                // Drops the leading dot that Path.GetExtension keeps. The empty check skips names
                // with no extension.
                ext = ext.Substring(1);
            }
            this.Extension = ext;
        }
    }
}
