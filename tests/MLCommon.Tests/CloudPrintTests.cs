using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// A print to a cloud printer (CreatePrinterCommandProc: Start, Output per page, Complete, End) through
    /// SasClpManager, whose shared instance the test replaces with one that records the requests.
    /// </summary>
    public class CloudPrintTests
    {
        /// <summary>
        /// Overrides the four server calls so each one only records a line; nothing is sent.
        /// PrintRequest also fills Data.PrintRequestResponse, which the later steps of the job
        /// read.
        /// </summary>
        private sealed class RecordingClpManager : SasClpManager
        {
            public readonly List<string> Requests = new List<string>();
            public string UploadedPath;
            public byte[] UploadedBytes;

            public override void PrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession = false)
            {
                Requests.Add($"PrintRequest {threadId} {deviceId} {documentName}");
                // The job takes the id and upload target from this response: the test expects the
                // upload at directory_url + document name + signature, and id 7 in every later
                // request.
                Data.PrintRequestResponse = new PrintRequestResponse { print_req_id = 7, directory_url = "http://localhost/clp/7/", shared_access_signature = "?sig" };
            }

            public override void UploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession = false)
            {
                Requests.Add($"UploadFile {directoryUrl}");
                UploadedPath = filePath;
                // Read as the uploader (HttpPutFileRequest) reads it, while the job's stream is still open.
                using (var oStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var oCopy = new MemoryStream())
                {
                    // Copies the bytes while the file still exists, because End removes the job's
                    // folder before the assertions run.
                    oStream.CopyTo(oCopy);
                    UploadedBytes = oCopy.ToArray();
                }
            }

            public override void UploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession = false)
            {
                Requests.Add($"UploadCompleteRequest {printReqId} " + string.Join(",", fileInfos.Select(f => f.file_name + ":" + f.md5_checksum)));
            }

            public override void PrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession = false)
            {
                Requests.Add($"PrintRequestComplete {printReqId} {fileCount}");
            }
        }

        private static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

        // Runs the job with the recording server as SasClpManager's shared instance.
        private static void WithServer(RecordingClpManager server, Action job)
        {
            // The shared instance is the private static field "_instance"; renaming that field
            // breaks every test that uses WithServer.
            FieldInfo instance = typeof(SasClpManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            object previous = instance.GetValue(null);
            instance.SetValue(null, server);
            try
            {
                job();
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave the recording server
                // in place for other tests.
                instance.SetValue(null, previous);
            }
        }

        [Fact]
        public void CloudPrintUploadsTheJobsCommandFileAndRemovesItAtTheEnd()
        {
            var server = new RecordingClpManager();
            WithServer(server, () =>
            {
                var output = new OutputCommand("Label", "/layouts/Label.mllay", "Printer1", "Group", "3", 42, "thread1", false, false);
                output.Start();
                foreach (string body in new[] { "\u001bH0100\u001bL0101A", "\u001bH0100\u001bL0101B" })
                {
                    output.UpdatePageNumber();
                    output.Output(new[] { Ascii("\u0002\u001bA") }, new[] { Ascii(body) }, new[] { Ascii("\u001bQ1\u001bZ\u0003") });
                }
                output.Complete();
                // Taken before End because End deletes this folder, and the last assertion checks
                // that it is gone.
                string folder = Path.GetDirectoryName(server.UploadedPath);
                output.End();

                // The uploaded file is every page in order, each one header + body + footer, with
                // no separator between pages.
                string job = "\u0002\u001bA\u001bH0100\u001bL0101A\u001bQ1\u001bZ\u0003\u0002\u001bA\u001bH0100\u001bL0101B\u001bQ1\u001bZ\u0003";
                Assert.Equal(job, Encoding.ASCII.GetString(server.UploadedBytes));
                string md5;
                using (var oMD5 = MD5.Create())
                {
                    // Lowercase hex without dashes (32 characters), the form the
                    // UploadCompleteRequest line carries.
                    md5 = BitConverter.ToString(oMD5.ComputeHash(Ascii(job))).Replace("-", "").ToLower();
                }
                // Two pages still make one command file, so the file count is 1.
                Assert.Equal(new[]
                {
                    "PrintRequest thread1 42 Label",
                    "UploadFile http://localhost/clp/7/Label?sig",
                    "UploadCompleteRequest 7 Label:" + md5,
                    "PrintRequestComplete 7 1",
                }, server.Requests);
                Assert.Equal(new[] { 7 }, output.CloudPrintReqID);
                Assert.False(Directory.Exists(folder));
            });
        }

        // A printer that has never been logged in to has no login id; the printer list is set all the same.
        [Fact]
        public void APrinterWithoutALoginIdStaysInThePrinterList()
        {
            var data = new SasClpData();
            // Device 41 has no login_id and is still listed.
            var devices = new List<PrintersResponseDevice> { new PrintersResponseDevice { clp_device_id = 41 }, new PrintersResponseDevice { clp_device_id = 42, login_id = "user" } };
            data.SetPrintersResponse(new PrintersResponse { groups = new PrintersResponseGroup { group_name1 = "Group", devices = devices } });
            Assert.Equal(new[] { 41, 42 }, data.Printers.Select(p => p.DeviceId));
        }

        // MLPrint /o /clp name=P (and a sort line name=P) passes the printer by name with device id -1.
        [Fact]
        public void CloudPrintToAPrinterGivenByNameRequestsItsDeviceId()
        {
            var server = new RecordingClpManager();
            var printers = new ArrayOfPrinterListItem();
            printers.Add(new PrinterListItem { DeviceId = 41, PrinterName = "Printer1", GroupName = "Other" });
            printers.Add(new PrinterListItem { DeviceId = 42, PrinterName = "Printer2", GroupName = "Group" });
            // Two printers are named Printer1, so only the group tells them apart: 43 is expected,
            // not 41, which comes first.
            printers.Add(new PrinterListItem { DeviceId = 43, PrinterName = "Printer1", GroupName = "Group" });
            server.Data.SetPrintersResponse(printers);
            WithServer(server, () =>
            {
                var output = new OutputCommand("Label", "/layouts/Label.mllay", "Printer1", "Group", string.Empty, -1, "thread1", true, false);
                output.Start();
                // No page is output; only the first request, the print request with the resolved
                // id, is checked.
                output.End();
                Assert.Equal("PrintRequest thread1 43 Label", server.Requests[0]);
            });
        }
    }
}
