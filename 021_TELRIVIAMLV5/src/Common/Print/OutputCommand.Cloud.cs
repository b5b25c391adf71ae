using TELRIVIA.MLV5.Common.CloudPrinter;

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
    }
}
