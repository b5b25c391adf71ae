using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Transfer.SasClp;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class OutputCommand
    {
        /// <summary>
        /// クラウドプリントの印刷要求を取り消す。
        /// このドキュメントで受け付けた印刷要求（CloudPrintReqID）をすべてクラウドプリンタに取り消し依頼する。
        /// </summary>
        public void CancelCloudPrint()
        {
            if (m_lstCloudPrintReqID == null)
            {
                return;
            }
            foreach (int nPrintReqId in m_lstCloudPrintReqID)
            {
                SasClpManager.GetInstance.PrintCancel(m_sThreadId, nPrintReqId);
            }
        }

        /// <summary>
        /// クラウドプリントを開始する。
        /// 一時フォルダにSBPLファイルを作成して開き、クラウドプリンタに印刷要求を出して印刷要求IDを記録する。
        /// The request is made here, as MLWatch's CommunicationCloudPrinter does in Open, so that a
        /// job cancelled part way can be withdrawn through CancelCloudPrint.
        /// </summary>
        private void StartCloudPrint()
        {
            string sMsg;
            string sTempFolder = Library.GetNewTempFolder();
            if (!Library.CreateFolder(sTempFolder, out sMsg))
            {
                throw new IOException(sMsg);
            }
            m_sTempSBPLFileDirectory = sTempFolder;
            // Read sharing lets the upload read the file while this stream still holds it; End
            // closes the stream and deletes the folder.
            m_oCloudPrintFileStream = new FileStream(Path.Combine(sTempFolder, m_sLayoutFileName), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

            SasClpManager oManager = SasClpManager.GetInstance;
            // A printer given by name comes with device id -1; its id is taken from the printer list
            // by name and group, where the auto-print check found it.
            if (m_nCloudPrintDeviceID == -1)
            {
                m_nCloudPrintDeviceID = oManager.Data.Printers.Where(o => o.PrinterName == m_sCloudPrintAccountName && (string.IsNullOrEmpty(m_sCloudPrintGroupName) || o.GroupName == m_sCloudPrintGroupName)).Select(o => o.DeviceId).DefaultIfEmpty(-1).First();
            }
            oManager.PrintRequest(m_sThreadId, 1, m_nCloudPrintDeviceID, m_sLayoutFileName);
            ThrowCloudPrintError(oManager);

            PrintRequestResponse oResponse = oManager.Data.PrintRequestResponse;
            m_oULCompleteData = new ULCompleteData(oResponse.print_req_id, oResponse.directory_url, oResponse.shared_access_signature, oResponse.saved_type);
            m_lstCloudPrintReqID = new List<int> { oResponse.print_req_id };
        }

        /// <summary>
        /// 作成したSBPLファイルをクラウドプリンタにアップロードし、アップロード完了・印刷要求完了を通知する。
        /// </summary>
        private void CompleteCloudPrint()
        {
            m_oCloudPrintFileStream.Flush();
            string sFilePath = m_oCloudPrintFileStream.Name;
            string sFileName = Path.GetFileName(sFilePath);
            var oFileInfo = new UploadCompleteResponseFileInfo { file_name = sFileName, md5_checksum = CheckSum.MD5(m_oCloudPrintFileStream, sFilePath) };

            SasClpManager oManager = SasClpManager.GetInstance;
            oManager.UploadFile(m_sThreadId, m_oULCompleteData.DirectoryUrl + sFileName + m_oULCompleteData.SharedAccessSignature, sFilePath);
            ThrowCloudPrintError(oManager);
            oManager.UploadCompleteRequest(m_sThreadId, m_oULCompleteData.PrintReqId, new List<UploadCompleteResponseFileInfo> { oFileInfo });
            ThrowCloudPrintError(oManager);
            oManager.PrintRequestComplete(m_sThreadId, m_oULCompleteData.PrintReqId, 1);
            ThrowCloudPrintError(oManager);
        }

        /// <summary>
        /// SasClpManager keeps a failed or unreachable server call as GetSasAccessException instead
        /// of throwing; the print is stopped with it, as the printer output stops with its
        /// Win32Exception.
        /// </summary>
        private static void ThrowCloudPrintError(SasClpManager oManager)
        {
            if (oManager.GetSasAccessException != null)
            {
                throw oManager.GetSasAccessException;
            }
        }
    }
}
