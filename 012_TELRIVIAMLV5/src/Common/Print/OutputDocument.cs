/*
 * Sends a sequence of WPF visuals, one per page, either to a named printer's queue or into an XPS
 * file, through one XpsDocumentWriter batch. The constructor picks the target. Start opens the
 * writer and a visuals collator and begins the batch. Output writes each page, and End completes
 * the batch and closes the file. Cancel stops the collator and flags the instance so End skips
 * finishing the batch. Start must run before Output, Cancel or End can reach the collator, and the
 * writer, collator and XPS package live in properties shared across these calls.
 */
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.IO;
using System.Printing;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// ページの出力クラス
    /// </summary>
    public class OutputDocument
    {
        /*********************************************/
        /*               プロパティ                  */
        /*********************************************/
        #region プロパティ

        /// <summary>
        /// ドキュメントの出力先
        /// </summary>
        public EnumOutputType OutputType { get; private set; }

        /// <summary>
        /// ドキュメントの出力先（プリンタ名）
        /// </summary>
        public string OutputPrinterName { get; private set; }

        /// <summary>
        /// ドキュメントの出力先（XPSファイル名）
        /// </summary>
        public string OutputXpsFilePath { get; private set; }

        /// <summary>
        /// ドキュメントの出力先（レイアウトファイル名）
        /// </summary>
        public string OutputLayoutFilePath { get; private set; }

        /// <summary>
        /// プリントチケット
        /// </summary>
        private PrintTicket PrintTicket { get; set; }

        /// <summary>
        /// ドキュメント
        /// </summary>
        private XpsDocument XpsDocumentFile { get; set; }

        /// <summary>
        /// ドキュメント書込
        /// </summary>
        private XpsDocumentWriter XpsWriter { get; set; }
        /// <summary>
        /// Collator created in Start that every page passes through as one batch; it stays null
        /// until Start runs, which Cancel and End test for.
        /// </summary>
        private System.Windows.Documents.Serialization.SerializerWriterCollator WriterCollator { get; set; }

        /// <summary>
        /// 中止
        /// </summary>
        private bool IsCanceled { get; set; }

        /// <summary>
        /// 書込
        /// </summary>
        private bool IsWrote { get; set; }

        #endregion

        /***********************************************/
        /*               パブリックメソッド              */
        /***********************************************/
        #region パブリックメソッド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ（プリンタ出力）
        /// </summary>
        /// <param name="sPrinterName">プリンタ名</param>
        /// <param name="oPrintTicket">プリントチケット</param>
        /// <param name="LayoutFilePath">レイアウトファイルパス</param>
        public OutputDocument(string sPrinterName, PrintTicket oPrintTicket, int? nCopyCount, string LayoutFilePath)
        {
            OutputType = EnumOutputType.XpsPrinter;
            OutputPrinterName = sPrinterName;
            PrintTicket = oPrintTicket;
            // CopyCount is set on the passed-in PrintTicket object itself, so the caller's ticket
            // sees the change; when nCopyCount is null the ticket keeps its own copy count.
            if (nCopyCount.HasValue)
            {
                PrintTicket.CopyCount = nCopyCount;
            }
            OutputLayoutFilePath = LayoutFilePath;
        }

        /// <summary>
        /// コンストラクタ（ファイル出力）
        /// </summary>
        /// <param name="XpsFilePath">XPSファイルパス</param>
        public OutputDocument(string XpsFilePath)
        {
            // No print ticket is set here, so Start creates the collator without tickets and
            // Output writes file pages without one.
            OutputType = EnumOutputType.XpsFile;
            OutputXpsFilePath = XpsFilePath;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ドキュメントの出力を開始する
        /// </summary>
        public void Start()
        {
            switch (OutputType)
            {
                case EnumOutputType.XpsPrinter:
                    {
                        // The queue is looked up by name on the local print server, and the layout
                        // path is put in the job description before the writer is created from
                        // that queue.
                        LocalPrintServer oPrintServer = new LocalPrintServer();
                        PrintQueue oPrintQueue = oPrintServer.GetPrintQueue(OutputPrinterName);
                        oPrintQueue.CurrentJobSettings.Description = OutputLayoutFilePath; // 印刷キューにレイアウトファイルパスを登録しておく
                        XpsWriter = PrintQueue.CreateXpsDocumentWriter(oPrintQueue);
                    }
                    break;

                case EnumOutputType.XpsFile:
                    // Opens the XPS package for writing; it stays open in XpsDocumentFile until
                    // End closes it.
                    XpsDocumentFile = new XpsDocument(OutputXpsFilePath, FileAccess.Write);
                    XpsWriter = XpsDocument.CreateXpsDocumentWriter(XpsDocumentFile);
                    break;

                default:
                    throw new InvalidOperationException();
            }

            // The same ticket is passed as both the document sequence ticket and the document
            // ticket of the collator.
            if (PrintTicket != null)
            {
                WriterCollator = XpsWriter.CreateVisualsCollator(PrintTicket, PrintTicket);
            }
            else
            {
                WriterCollator = XpsWriter.CreateVisualsCollator();
            }
            // Opens the batch that End closes with EndBatchWrite; pages written by Output all fall
            // inside it.
            WriterCollator.BeginBatchWrite();
        }

        /// <summary>
        /// ページを出力する
        /// </summary>
        /// <param name="Page">出力するページ</param>
        /// <param name="Async">非同期か</param>
        public void Output(Visual Page, bool Async)
        {
            try
            {
                switch (OutputType)
                {
                    // Printer pages carry the ticket on every write, while file pages are written
                    // without one; the async variants return without waiting for the write to
                    // finish.
                    case EnumOutputType.XpsPrinter:
                        if (!Async)
                        {
                            WriterCollator.Write(Page, PrintTicket);
                        }
                        else
                        {
                            WriterCollator.WriteAsync(Page, PrintTicket);
                        }
                        break;

                    case EnumOutputType.XpsFile:
                        if (!Async)
                        {
                            WriterCollator.Write(Page);
                        }
                        else
                        {
                            WriterCollator.WriteAsync(Page);
                        }
                        break;

                    default:
                        throw new InvalidOperationException();
                }
                // Set only after a write call returns without throwing; End uses it to skip
                // EndBatchWrite when no page was written.
                IsWrote = true;
            }
            finally
            {
                // Runs after every page, including when the write throws.
                LibSystemResource.ReleaseUIElementOnBackgroundSTA();
            }
        }

        /// <summary>
        /// ドキュメントの出力を終了する
        /// </summary>
        public void End()
        {
            if (WriterCollator != null)
            {
                // EndBatchWrite runs only when at least one page was written and Cancel was not
                // called; the XPS file is closed in either case.
                if (!IsCanceled && IsWrote)
                {
                    WriterCollator.EndBatchWrite();
                }
            }
            if (XpsDocumentFile != null)
            {
                XpsDocumentFile.Close();
                // Nulled so that a second End call does not close the package again.
                XpsDocumentFile = null;
            }
        }

        /// <summary>
        /// ドキュメントの出力を中止する
        /// </summary>
        /// <param name="Async">非同期か</param>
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
                // Set in finally so that End skips EndBatchWrite even when the cancel call throws.
                IsCanceled = true;
            }
        }

        #endregion

        #endregion
    }
}
