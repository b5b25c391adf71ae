/*
 * Writes WPF visuals as the pages of one XPS document, sending them either to a local print queue
 * or to an XPS file, as chosen by the constructor. Start creates an XpsDocumentWriter and a
 * visuals collator and opens a batch, Output adds one page per call, and End closes the batch and
 * the file. Cancel stops the collator. Writer, collator, file and the IsWrote and IsCanceled flags
 * live in private properties shared by these calls, so one instance covers one document. End
 * finishes the batch only when at least one page was written and no cancel happened.
 */
using System;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.IO;

using TELRIVIA.MLV5.Const;
using System.Windows.Markup;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// XpsDocumentWriterクラスをラップしたクラス。
    /// 印刷および、ファイルへの出力に対応
    /// </summary>
    public class OutputDocument
    {

        /// <summary>
        /// XPS文書をプリンタに出力する時に使用するコンストラクタ
        /// </summary>
        /// <param name="sPrinterName">プリンタ名</param>
        /// <param name="oPrintTicket">プリントチケット</param>
        /// <param name="nCopyCount">コピー枚数（null：プリンタドライバの設定にしたがう）</param>
        public OutputDocument(string sPrinterName, PrintTicket oPrintTicket, int? nCopyCount, string LayoutFilePath)
        {
            // When nCopyCount has a value it is written into the PrintTicket passed in, so the
            // caller's ticket object changes too. A null ticket combined with a copy count throws
            // NullReferenceException.
            OutputType = EnumOutputType.XpsPrinter;
            OutputPrinterName = sPrinterName;
            PrintTicket = oPrintTicket;
            if (nCopyCount != null)
            {
                PrintTicket.CopyCount = nCopyCount;
            }
            OutputLayoutFilePath = LayoutFilePath;
        }

        /// <summary>
        /// XPS文書をファイルに出力する時に使用するコンストラクタ
        /// </summary>
        /// <param name="XpsFilePath">XPSファイルパス</param>
        public OutputDocument(string XpsFilePath)
        {
            // File output leaves PrintTicket null, so Start builds the collator without tickets.
            OutputType = EnumOutputType.XpsFile;
            OutputXpsFilePath = XpsFilePath;
        }

        /// <summary>
        /// 出力コマンドの出力先の種別
        /// </summary>
        public EnumOutputType OutputType
        {
            get;
            private set;
        }

        /// <summary>
        /// 印刷先プリンタ名
        /// </summary>
        public string OutputPrinterName
        {
            get;
            private set;
        }

        /// <summary>
        /// XPS文書ファイルパス
        /// </summary>
        public string OutputXpsFilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// レイアウトファイルパス
        /// </summary>
        public string OutputLayoutFilePath
        {
            get;
            private set;
        }

        /// <summary>
        /// プリントチケット
        /// </summary>
        private PrintTicket PrintTicket
        {
            get;
            set;
        }

        /// <summary>
        /// XPSライター
        /// </summary>
        private XpsDocumentWriter XpsWriter
        {
            get;
            set;
        }

        /// <summary>
        /// 出力コレクタ
        /// </summary>
        private SerializerWriterCollator WriterCollator
        {
            get;
            set;
        }

        /// <summary>
        /// キャンセル済みか
        /// true:キャンセル済み false:キャンセル以外
        /// </summary>
        private bool IsCanceled
        {
            get;
            set;
        }

        /// <summary>
        /// 出力中か
        /// </summary>
        private bool IsWrote
        {
            get;
            set;
        }

        /// <summary>
        /// XPSファイル
        /// </summary>
        private XpsDocument XpsDocumentFile
        {
            get;
            set;
        }

        /// <summary>
        /// ドキュメント作成開始を伝える
        /// </summary>
        public void Start()
        {
            switch (OutputType)
            {
                case EnumOutputType.XpsPrinter:
                    // The queue is looked up by name on the local print server each time Start
                    // runs.
                    LocalPrintServer oPrintServer = new LocalPrintServer();
                    PrintQueue oPrintQueue = oPrintServer.GetPrintQueue(OutputPrinterName);
                    //プリントキューは同じインスタンスだが、同時に印刷ジョブを送信すると同じレイアウトで送られることがあるのでディレクトリジョブにMLHパスを代入する
                    oPrintQueue.CurrentJobSettings.Description = OutputLayoutFilePath;
                    XpsWriter = PrintQueue.CreateXpsDocumentWriter(oPrintQueue);
                    break;

                case EnumOutputType.XpsFile:
                    // FileAccess.Write opens the XPS package at the path for writing, and it stays
                    // open until End closes XpsDocumentFile.
                    XpsDocumentFile = new XpsDocument(OutputXpsFilePath, FileAccess.Write);
                    XpsWriter = XpsDocument.CreateXpsDocumentWriter(XpsDocumentFile);
                    break;

                default:
                    throw new System.InvalidOperationException();   //ここには来ない。
            }
            // With a ticket, the same object serves as both the document-level and the page-level
            // ticket. The printer constructor may pass null, which takes the parameterless path.
            if(PrintTicket != null)
            {
                WriterCollator = XpsWriter.CreateVisualsCollator(PrintTicket, PrintTicket);
            }
            else
            {
                WriterCollator = XpsWriter.CreateVisualsCollator();
            }
            // BeginBatchWrite groups the following Write calls into one document, so Output must
            // not run before Start.
            WriterCollator.BeginBatchWrite();
        }

        /// <summary>
        /// ドキュメントに指定したビジュアルを１ページ分出力する
        /// </summary>
        /// <param name="Page">ドキュメントのページ</param>
        public void Output(Visual Page, bool Async)
        {
            try
            {
                switch(OutputType)
                {
                    // Printer pages carry the stored ticket on each page; file pages are written
                    // without one.
                    case EnumOutputType.XpsPrinter:
                        if (!Async)
                            WriterCollator.Write(Page, PrintTicket);
                        else
                            WriterCollator.WriteAsync(Page, PrintTicket);
                        break;

                    case EnumOutputType.XpsFile:
                        if (!Async)
                            WriterCollator.Write(Page);
                        else
                            WriterCollator.WriteAsync(Page);
                        break;

                    default:
                        throw new System.InvalidOperationException();   //ここには来ない。
                }
                // Set only after a write call returns without throwing; End relies on it to skip
                // EndBatchWrite when no page was written.
                IsWrote = true;
            }
            finally
            {
                //ページの出力はバックグラウンドで行われている。
                LibSystemResource.ReleaseUIElementOnBackgroundSTA();
            }
        }

        /// <summary>
        /// ドキュメント作成の終了を伝える
        /// </summary>
        public void End()
        {
            // EndBatchWrite is skipped after Cancel or when no page was written, but the XPS file
            // below is still closed.
            if (WriterCollator != null && !IsCanceled && IsWrote)
                WriterCollator.EndBatchWrite();

            if (XpsDocumentFile != null)
            {
                XpsDocumentFile.Close();
                // Clearing the property makes a repeated End skip the close.
                XpsDocumentFile = null;
            }
        }

        /// <summary>
        /// ドキュメント作成の中断を伝える
        /// </summary>
        /// <param name="Async">true:非同期キャンセル false:それ以外</param>
        public void Cancel(bool Async)
        {
            try
            {
                if (WriterCollator != null)
                {
                    if (!Async)
                    {
                        WriterCollator.Cancel();
                    }
                    else
                    {
                        WriterCollator.CancelAsync();
                    }
                }
            }
            finally
            {
                // Set in finally, so End skips EndBatchWrite even when the collator's cancel
                // throws.
                IsCanceled = true;
            }
        }
    }
}
