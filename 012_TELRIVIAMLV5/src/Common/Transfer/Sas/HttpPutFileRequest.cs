/*
 * Holds the local file path and target URL for HttpPutFile and writes the file into the request
 * body.
 */
using TELRIVIA.MLV5.Common.Transfer.Data;
using System.IO;

namespace TELRIVIA.MLV5.Common.Transfer.Sas
{
    public class HttpPutFileRequest : Request
    {
        public string LocalFilePath { get; set; }

        public string UploadUrl { get; set; }

        /// <summary>
        /// Fills only the base fields. LocalFilePath and UploadUrl must be set by the caller before
        /// HttpPutFile runs.
        /// </summary>
        public override void SetValues(
            SASTransferSettings transferSettings,
            DeviceInfo deviceInfo)
        {
            base.SetValues(transferSettings, deviceInfo);
        }

        public void BuildStreamContent(System.Net.HttpWebRequest httpWebRequest)
        {
            // FileShare.ReadWrite lets the file be opened for upload while another process still
            // holds it open for writing.
            using (FileStream fileStream = new FileStream(LocalFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    CopyTo(fileStream, stream);
                }
            }
        }

        /// <summary>
        /// Copies in 16384-byte chunks until Read returns 0. A 40000-byte file, for example, is
        /// written as 16384, 16384 and 7232 bytes.
        /// </summary>
        public void CopyTo(Stream input, Stream output)
        {
            byte[] buffer = new byte[16384];
            int n;

            while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, n);
            }
        }
    }
}
