/*
 * Sends already-built printer command bytes to one of three destinations, fixed by the constructor
 * used: a Windows spooler printer handle, a local command file, or a cloud print stream. The
 * expected call order is Start once, Output once per page, then Complete and End. Cancel may be
 * called before End to push a byte straight to an open printer handle. Output type, printer handle
 * and file streams are instance fields shared across these calls, so an instance serves one
 * document at a time. Start and Complete hand the cloud case to StartCloudPrint and
 * CompleteCloudPrint, and End closes whichever handle or streams are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Permissions;
using System.Management;
using System.Windows;
using System.Windows.Threading;
using System.Drawing.Printing;

using TELRIVIA.MLV5.Win32APIs;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷コマンドを出力先に出力するネーティブコードをラップしたクラス。
    /// ネイティブコードを使用しないと速度遅延が大きすぎるため、、、
    /// </summary>
    public partial class OutputCommand
    {
        private string m_sPrinterName = string.Empty;     //印刷先プリンタ名
        private string m_sLayoutFilePath = string.Empty;  //ファイル名
        /// <summary>
        /// Stays IntPtr.Zero until Start opens the printer; Cancel and End use that value to decide
        /// whether a printer handle exists.
        /// </summary>
        private IntPtr m_hPrinter = IntPtr.Zero;          //プリンタハンドル
        /// <summary>
        /// Set once by each constructor and never changed afterwards; every switch in Start and
        /// Output branches on it.
        /// </summary>
        private EnumOutputType m_eOutputType;
        private string m_sCommandFilePath = string.Empty;  //ファイル名
        /// <summary>
        /// Created by Start only for CommandFile output and set back to null by End.
        /// </summary>
        private FileStream m_oFileStream;
        /// <summary>
        /// Written by Output for cloud output. End closes it and then deletes
        /// m_sTempSBPLFileDirectory.
        /// </summary>
        private FileStream m_oCloudPrintFileStream;

        /// <summary>
        /// When non-empty, End removes this directory after closing the cloud stream.
        /// </summary>
        private string m_sTempSBPLFileDirectory;

        private string m_sCloudPrintAccountName;
        private string m_sCloudPrintGroupName;
        private string m_sCloudPrintGroupId;
        private int m_nCloudPrintDeviceID;

        private List<int> m_lstCloudPrintReqID;
        /// <summary>
        /// Changed only by UpdatePageNumber, which keeps it between 0 and 1000000.
        /// </summary>
        private int m_nPageNumber;

        private string m_sCloudPrintDocumentName = string.Empty;

        private string m_sLayoutFileName = string.Empty;

        private string m_sThreadId;

        private bool m_bAutoPrint;

        private bool m_bCloudPrintTestPrintName;

        private ULCompleteData m_oULCompleteData;


        /// <summary>
        /// ネイティブコード印刷前提の出力コマンド生成クラス
        /// </summary>
        /// <param name="sPrinterName"></param>
        /// <param name="sLayoutFilePath"></param>
        public OutputCommand(string sPrinterName, string sLayoutFilePath)
        {
            // Printer output: the layout path later becomes the spooler document name in Start.
            m_eOutputType = EnumOutputType.Printer;
            m_sPrinterName = sPrinterName;
            m_sLayoutFilePath = sLayoutFilePath;
        }

        /// <summary>
        /// コマンドファイルにコマンドを出力するクラス。
        /// </summary>
        /// <param name="sCommandFilePath">出力コマンドファイル名</param>
        public OutputCommand(string sCommandFilePath)
        {
            // Command file output; the file is created only when Start runs, not here.
            m_eOutputType = EnumOutputType.CommandFile;
            m_sCommandFilePath = sCommandFilePath;
        }

        /// <summary>
        /// クラウドプリントにコマンドを出力するクラス。
        /// </summary>
        /// <param name="sLayoutName">出力レイアウト名</param>
        /// <param name="sLayoutFilePath">データベースのファイル名</param>
        /// <param name="sAccountName">クラウドプリントアカウント名</param>
        /// <param name="sGroupName">クラウドプリントグループ名</param>
        /// <param name="sGroupId">クラウドプリント用のグループID</param>
        /// <param name="nDeviceId">クラウドプリント用のデバイスID</param>
        public OutputCommand(string sLayoutName,
                                string sLayoutFilePath,
                                string sAccountName,
                                string sGroupName,
                                string sGroupId,
                                int nDeviceId,
                                string sThreadId,
                                bool bAutoPrint,
                                bool bCloudPrintTestPrintName)
        {
            // Cloud output stores account, group, device and flags for the cloud print methods.
            // The printer name stays empty and no printer handle is ever opened for this type.
            m_eOutputType = EnumOutputType.CloudPrinter;
            m_sLayoutFileName = sLayoutName;
            m_sLayoutFilePath = sLayoutFilePath;
            m_sCloudPrintAccountName = sAccountName;
            m_sCloudPrintGroupName = sGroupName;
            m_sCloudPrintGroupId = sGroupId;
            m_nCloudPrintDeviceID = nDeviceId;
            m_sThreadId = sThreadId;
            m_bAutoPrint = bAutoPrint;
            m_bCloudPrintTestPrintName = bCloudPrintTestPrintName;
        }

        /// <summary>
        /// 出力コマンドの出力先の種別
        /// </summary>
        public EnumOutputType OutputType
        {
            get
            {
                return m_eOutputType;
            }
        }

        /// <summary>
        /// Returns the list reference itself, so callers see later changes to it. It is null until
        /// something assigns m_lstCloudPrintReqID.
        /// </summary>
        public List<int> CloudPrintReqID
        {
            get
            {
                return m_lstCloudPrintReqID;
            }
        }

        /// <summary>
        /// ドキュメントを作成開始にプリンタドライバに伝える
        /// </summary>
        public void Start()
        {
            // Start must run before Output, since it creates the handle or stream that Output
            // writes to.
            switch (m_eOutputType)
            {
                case EnumOutputType.Printer:

                    WinSpool.DOC_INFO oDocInfo = new WinSpool.DOC_INFO();
                    oDocInfo.pDocName = m_sLayoutFilePath;
                    // The RAW data type makes the spooler pass the bytes to the printer without
                    // rendering, which lets Output send native printer commands directly.
                    oDocInfo.pDataType = "RAW";

                    //プリンタをオープンする
                    if (!WinSpool.OpenPrinter(m_sPrinterName, out m_hPrinter, IntPtr.Zero))
                    {
                        // The Win32 error code of the failed call is read immediately and carried
                        // in the exception.
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                    //ドキュメント印刷を開始する
                    if (!WinSpool.StartDocPrinter(m_hPrinter, 1, oDocInfo))
                    {
                        // If StartDocPrinter fails, the printer handle is already stored in
                        // m_hPrinter, so End can still close it.
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                    break;

                case EnumOutputType.CommandFile:
                    // FileMode.Create truncates any existing file, and FileShare.None keeps other
                    // opens out until End closes the stream.
                    m_oFileStream = new FileStream(m_sCommandFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                    break;

                case EnumOutputType.CloudPrinter:
                    StartCloudPrint();
                    break;
                default:
                    // Any other value, such as the XpsPrinter and XpsFile types that
                    // OutputDocument uses, lands here and throws.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// ドキュメントに指定したバイト配列を１ページ分出力する
        /// </summary>
        /// <param name="HeaderCommandList">ヘッダのコマンド</param>
        /// <param name="BodyCommandList">本体のコマンド</param>
        /// <param name="FooterCommandList">フッタのコマンド</param>
        public void Output(IList<byte[]> HeaderCommandList, IList<byte[]> BodyCommandList, IList<byte[]> FooterCommandList)
        {
            // Each call emits exactly one page made of the header, body and footer lists in that
            // order. A null list throws NullReferenceException when iterated.
            switch (m_eOutputType)
            {
                case EnumOutputType.Printer:
                    //ページ印刷開始を伝える
                    if (!WinSpool.StartPagePrinter(m_hPrinter))
                    {
                        // A failed page start throws before any bytes are sent, leaving the
                        // document open for Cancel and End.
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }

                    SendCommand(HeaderCommandList);
                    SendCommand(BodyCommandList);
                    SendCommand(FooterCommandList);

                    //ページ印刷終了を伝える
                    WinSpool.EndPagePrinter(m_hPrinter);
                    break;

                case EnumOutputType.CommandFile:
                    // Throws NullReferenceException if Start was not called, because m_oFileStream
                    // is still null.
                    WriteFile(HeaderCommandList);
                    WriteFile(BodyCommandList);
                    WriteFile(FooterCommandList);
                    break;

                case EnumOutputType.CloudPrinter:
                    WriteFileForCloudPrint(HeaderCommandList);
                    WriteFileForCloudPrint(BodyCommandList);
                    WriteFileForCloudPrint(FooterCommandList);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// ドキュメント作成完了を伝える
        /// </summary>
        public void Complete()
        {
            // Printer and command file output need no completion step here: their bytes are
            // already written page by page, and End finishes the document.
            if (m_eOutputType == EnumOutputType.CloudPrinter)
            {
                CompleteCloudPrint();
            }
        }


        /// <summary>
        /// ドキュメント作成中断を伝える。
        /// </summary>
        public void Cancel()
        {
            // Only acts on an opened printer handle. For command file and cloud output Cancel does
            // nothing, and End is still needed to close the document.
            if (m_hPrinter != IntPtr.Zero)
            {

                //強制的にドキュメント印刷を中断させる。
                byte[] bReset = new byte[1] { 24 };
                // Marshal.SizeOf of a byte is 1, so iSize is 1 for this one-element array.
                int iSize = Marshal.SizeOf(bReset[0]) * bReset.Length;
                // Unmanaged memory holds the byte for WritePrinter, and the finally block frees it
                // even if the write throws.
                IntPtr pUnmanagedData = Marshal.AllocHGlobal(iSize);
                try
                {
                    Marshal.Copy(bReset, 0, pUnmanagedData, bReset.Length);
                    int iWriteOut;
                    // Cancel ignores the return value and iWriteOut, so a failed write raises no
                    // exception here.
                    WinSpool.WritePrinter(m_hPrinter, pUnmanagedData, iSize, out iWriteOut);
                }
                finally
                {
                    Marshal.FreeHGlobal(pUnmanagedData);
                }
            }
        }

        /// <summary>
        /// ドキュメント作成の終了を伝える。
        /// </summary>
        public void End()
        {
            //プリンタを閉じる
            if (m_hPrinter != IntPtr.Zero)
            {
                // Ends the spooler document before releasing the handle, the reverse of the
                // OpenPrinter then StartDocPrinter order in Start.
                WinSpool.EndDocPrinter(m_hPrinter);
                WinSpool.ClosePrinter(m_hPrinter);
            }

            //　ファイルを閉じる
            if (m_oFileStream != null)
            {
                // Close errors are swallowed and the field is cleared in finally. End therefore
                // always continues to the cloud stream, and a second End skips this block.
                try
                {
                    m_oFileStream.Close();
                }
                catch
                {
                }
                finally
                {
                    m_oFileStream = null;
                }
            }

            //クラウドプリンタを閉じる
            if (m_oCloudPrintFileStream != null)
            {
                try
                {
                    m_oCloudPrintFileStream.Close();

                    // The folder is deleted only after the stream closes without error, since both
                    // steps share one try block. A failure in either step is ignored.
                    if (!string.IsNullOrEmpty(this.m_sTempSBPLFileDirectory))
                    {
                        Library.DeleteFolder(m_sTempSBPLFileDirectory);
                    }
                }
                catch
                {
                }
                finally
                {
                    m_oCloudPrintFileStream = null;
                }
            }
        }

        /// <summary>
        /// ページ数更新を行う
        /// </summary>
        public void UpdatePageNumber()
        {
            // Counts up and wraps. At 999999 the next value is 1000000, because 999999 is not
            // greater than 999999. From 1000000 it drops to 0.
            m_nPageNumber = m_nPageNumber > 999999 ? 0 : m_nPageNumber + 1;
        }

        /// <summary>
        /// プリンタにネイティブコードを送信する。（実際の印刷処理）
        /// </summary>
        /// <param name="oCommandList">プリンタドライバに送る印刷コマンド</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private unsafe void SendCommand(IList<byte[]> oCommandList)
        {
            // Null or empty arrays are skipped, so WritePrinter is never called with a zero
            // length.
            foreach (byte[] oCommandData in oCommandList)
            {
                if (oCommandData != null && oCommandData.Length >= 1)
                {
                    // fixed pins the array so the garbage collector cannot move it while native
                    // code reads through the pointer.
                    fixed (byte* pByteData = oCommandData)
                    {

                        //プリンタへ送信
                        int nWriteSize = oCommandData.Length; //送信するサイズ
                        int nWritten = 0;                     //送信済みのサイズ
                        // WritePrinter may accept fewer bytes than requested, so the loop resends
                        // the rest from the offset. For a 100-byte command, if the first call
                        // writes 60, the next call starts at pointer + 60 with length 40.
                        while (nWritten < nWriteSize)
                        {
                            int iWrittenOut = 0; //WritePrinter()で送信したサイズ
                            IntPtr pByteData_Value = new IntPtr(pByteData + nWritten);
                            if (!WinSpool.WritePrinter(m_hPrinter, pByteData_Value, nWriteSize - nWritten, out iWrittenOut))
                            {
                                // A failed write aborts the remaining commands of this page; bytes
                                // already sent are not taken back here.
                                throw new Win32Exception(Marshal.GetLastWin32Error());
                            }
                            nWritten += iWrittenOut; //送信済みのサイズを加算する
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command file counterpart of SendCommand: each non-empty array goes to the stream in one
        /// Write call, and null or empty entries are skipped.
        /// </summary>
        private void WriteFile(IList<byte[]> oCommandList)
        {
            foreach (byte[] oCommandData in oCommandList)
            {
                if (oCommandData != null && oCommandData.Length >= 1)
                {
                    m_oFileStream.Write(oCommandData, 0, oCommandData.Length);
                }
            }
        }

        /// <summary>
        /// Same as WriteFile but targets m_oCloudPrintFileStream; write exceptions propagate to the
        /// caller of Output.
        /// </summary>
        private void WriteFileForCloudPrint(IList<byte[]> oCommandList)
        {
            try
            {
                foreach (byte[] oCommandData in oCommandList)
                {
                    if (oCommandData != null && oCommandData.Length >= 1)
                    {
                        m_oCloudPrintFileStream.Write(oCommandData, 0, oCommandData.Length);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// エラーをメッセージ出力する
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        private void ShowError(string sCode)
        {
        }

        /// <summary>
        /// エラーをメッセージ出力する
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        /// <param name="oArgs">インデックス付の文字配列</param>
        private void ShowError(string sCode, object[] oArgs)
        {
        }

        /// <summary>
        /// 中断・完了データのドキュメント
        /// <para name="clsProg_ULCompleteData">2023.02.23</para>
        /// </summary>
        public class ULCompleteData
        {
            /// <summary>
            /// ULCompleteData holds four read-only values fixed in its constructor. It has no
            /// setters, so changing any value needs a new instance.
            /// </summary>
            private int m_nPrintReqId;

            private string m_sDirectoryUrl;

            private string m_sSharedAccessSignature;

            private int m_nSavedType;
            /// <summary>
            /// コンストラクタ
            /// <para name="clsProg_ULCompleteData">2023.02.23</para>
            /// </summary>
            /// <param name="nPrintReqId">クラウドプリント連携用ID</param>
            /// <param name="sDirectoryUrl">ディレクトリURL</param>
            /// <param name="sSharedAccessSignature">SharedAccessSignature</param>
            /// <param name="nSaveType">マップフラグ</param>
            public ULCompleteData(int nPrintReqId, string sDirectoryUrl, string sSharedAccessSignature, int nSaveType)
            {
                this.m_nPrintReqId = nPrintReqId;
                this.m_sDirectoryUrl = sDirectoryUrl;
                this.m_sSharedAccessSignature = sSharedAccessSignature;
                this.m_nSavedType = nSaveType;
            }

            /// <summary>
            /// プリントリクエストID(ホード提供のID)
            /// <para name="clsProg_ULCompleteData">2023.02.23</para>
            /// </summary>
            public int PrintReqId
            {
                get
                {
                    return this.m_nPrintReqId;
                }
            }

            /// <summary>
            /// ディレクトリURL
            /// <para name="clsProg_ULCompleteData">2023.02.23</para>
            /// </summary>
            public string DirectoryUrl
            {
                get
                {
                    return this.m_sDirectoryUrl;
                }
            }

            /// <summary>
            /// SharedAccessSignature
            /// <para name="clsProg_ULCompleteData">2023.02.23</para>
            /// </summary>
            public string SharedAccessSignature
            {
                get
                {
                    return this.m_sSharedAccessSignature;
                }
            }

            /// <summary>
            /// 保存フラグ
            /// <para name="clsProg_ULCompleteData">2023.02.23</para>
            /// </summary>
            public int SavedType
            {
                get
                {
                    return this.m_nSavedType;
                }
            }
        }
    }
}
