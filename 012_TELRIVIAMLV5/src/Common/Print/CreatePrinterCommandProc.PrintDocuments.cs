/*
 * Renders each record read from a memory-mapped print data stream onto fixed pages and sends them
 * to a printer or an output file, starting a new output document whenever a record calls for a
 * divided job, and keeps a per-record success or failure entry in
 * m_lstListDividePrintJobFilePrintData. CreatePrintDocumentDividePrintJobFile drives the loop: it
 * takes page geometry from GetPrintDocumentPageSize once, builds a clipped Canvas for each group
 * of records, and hands it to CreateFixedDocument. That method lays the faces of a
 * multiple-impression sheet out in a grid and passes each face to the per-record overload. The
 * overload clones every front-side design object of the layout chosen by the head or tail flags,
 * applies the record's data and colour values, builds its UI element, and places it through a
 * rotation and mirror matrix. All of them read the layout file, printer manager, cancel token and
 * print history handler held on the partial class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Brushes = System.Windows.Media.Brushes;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using Table = TELRIVIA.MLV5.Common.Design.Data.Table;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using Library = TELRIVIA.MLV5.Common.Design.Library;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// Returns OK when every record group was output, Cancel when cancellation is requested
        /// between copies, and Error when at least one group failed; a failing group does not stop
        /// the loop, so later groups are still printed before Error is returned. Exceptions raised
        /// outside the per-group handler cancel the open output document and are rethrown, and the
        /// finally block ends whatever document is still open on every path.
        /// </summary>
        private EnumResult CreatePrintDocumentDividePrintJobFile()
        {
            // Precondition: symbol objects must be creatable before any page is built; otherwise
            // nothing is output and the result list is not reset.
            if (!Library.CanCreateSymbolObject())
            {
                throw new InvalidOperationException();
            }
            OutputDocument outputDocument = null;
            // The result list is rebuilt on each call and holds at most one entry per record
            // number; entries for repeated record numbers are updated in place below.
            m_lstListDividePrintJobFilePrintData = new List<DividePrintJobFilePrintData>();

            try
            {
                Size stPageSize;
                Thickness stPageContentMargin;
                Size stPageContentSize;
                Point stPrintOffset;
                // Page size, margins, content size and print offset are computed once here and
                // reused for every page of the job.
                this.GetPrintDocumentPageSize(out stPageSize, out stPageContentMargin, out stPageContentSize, out stPrintOffset);

                // 各要素を表示するデザインビュー
                using (DesignViewModelBase oDesignViewModel = new DesignViewModelBase(m_oPrinterManager, true, false, m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings))
                {
                    oDesignViewModel.BodyLayoutFullPath = m_sLayoutPath;
                    oDesignViewModel.BodyLayoutCodePage = m_oLayoutFile.CodePageName;
                    // 必要な時に、堅牢印字処理を実行する
                    LibSystemResource.IsRunOnlyOnceGcCollect = false;

                    // Record numbers whose group has already failed; a later group carrying the
                    // same record number is skipped without being output or recorded again.
                    var ExceptionID = new List<int>();

                    // 印刷ドキュメント
                    using (MemoryMappedViewStream oViewStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // -1 means no record has been output yet; IsDividePrintJob compares the
                        // current record against this value.
                        int nPreRecordNum = -1;
                        List<string[]> objectDataList;
                        // Set when any group fails; checked only after the stream is exhausted, so
                        // one failure turns the overall result into Error without aborting the
                        // remaining records.
                        bool err = false;

                        // Each pass yields one list of object data arrays, one array per face when
                        // multiple impressions are used; the loop ends when the stream has no more
                        // records.
                        while (this.GetLayoutObjectDataForCreateCommand(oViewStream, out objectDataList))
                        {
                            // Only the first face's header is used to identify the group, so
                            // record number checks, job division and result entries all follow the
                            // first face.
                            RecordHead stRecordHead = new RecordHead(objectDataList.First());
                            try
                            {
                                // 改ページされたとき、配置された印刷イメージを格納するシートページ
                                Canvas oSheetPage = new Canvas()
                                {
                                    Background = Brushes.Transparent,
                                    Clip = new RectangleGeometry(new Rect(stPageContentSize)),
                                    Height = stPageContentSize.Height,
                                    MaxHeight = stPageContentSize.Height,
                                    Width = stPageContentSize.Width,
                                    MaxWidth = stPageContentSize.Width
                                };
                                // The canvas is filled by CreateFixedDocument between BeginInit
                                // and EndInit, including the optional caption added in its finally
                                // block.
                                oSheetPage.BeginInit();
                                // シートページの座標原点補正
                                var resultCreateFixedDocument = this.CreateFixedDocument(oDesignViewModel, objectDataList, stPrintOffset, ref oSheetPage);
                                oSheetPage.EndInit();
                                // A successful build is still discarded when the same record
                                // number failed earlier, so a record is never printed after one of
                                // its groups has failed.
                                if (resultCreateFixedDocument == EnumResult.OK)
                                {
                                    if (ExceptionID.Count > 0 && ExceptionID.Contains(stRecordHead.RecordNum))
                                        continue;
                                }
                                else
                                {
                                    // On the first failure of a record the number is registered
                                    // and an exception is thrown so the catch below stores a
                                    // failure entry; a repeated failure is skipped silently and
                                    // keeps the existing entry.
                                    if (ExceptionID.Count > 0 && ExceptionID.Contains(stRecordHead.RecordNum))
                                        continue;

                                    ExceptionID.Add(stRecordHead.RecordNum);
                                    // This exception carries the failure into the per-group catch,
                                    // where it is stored on the result entry.
                                    throw new InvalidOperationException("The CreatePrinterCommandProc.Run method is failed, but the causes are not detected.");
                                }

                                // プリントページ（プリンタジョブ単位）
                                FixedPage oPrintPage = new FixedPage()
                                {
                                    Background = Brushes.Transparent,
                                    Height = stPageSize.Height,
                                    MaxHeight = stPageSize.Height,
                                    Width = stPageSize.Width,
                                    MaxWidth = stPageSize.Width,
                                    Margin = stPageContentMargin
                                };
                                // The full-size FixedPage carries the content margins, and the
                                // sheet canvas, sized to the content area, sits inside them.
                                oPrintPage.BeginInit();
                                oPrintPage.Children.Add(oSheetPage);
                                oPrintPage.EndInit();
                                // Measure, Arrange and UpdateLayout run the WPF layout pass now,
                                // so the page has its final size and position before it is handed
                                // to the output document.
                                oPrintPage.Measure(stPageSize);
                                oPrintPage.Arrange(new Rect(new Point(), stPageSize));
                                oPrintPage.UpdateLayout();

                                // プリンタジョブ作成
                                ContainerVisual oJobPage = new ContainerVisual();
                                // The page is wrapped in a ContainerVisual, and that visual is
                                // what each Output call receives.
                                oJobPage.Children.Add(oPrintPage);

                                // 分割印刷の場合、ドキュメント分割指定
                                bool bDivision;
                                int? nPrintQty;
                                int nPrintCount;
                                // From the header and the previous record number this decides
                                // whether a new document must start, the quantity to give the
                                // printer document, and how many times the page is output.
                                this.IsDividePrintJob(stRecordHead, nPreRecordNum, out bDivision, out nPrintQty, out nPrintCount);
                                // The current document is closed before a divided job begins, so
                                // each division becomes its own output document.
                                if ((outputDocument != null) && bDivision)
                                {
                                    outputDocument.End();
                                    outputDocument = null;
                                }
                                // Updated only after the division check, so the next group is
                                // compared with this record rather than with itself.
                                nPreRecordNum = stRecordHead.RecordNum;
                                ///////////////////////////
                                // 出力ドキュメント開始
                                ///////////////////////////
                                if (outputDocument == null)
                                {
                                    // A printer document gets the layout's print ticket and the
                                    // quantity from IsDividePrintJob; a file document needs only
                                    // the target path.
                                    if (!m_bIsOutputFile)
                                    {
                                        outputDocument = new OutputDocument(m_sPrinterName, m_oLayoutFile.DesignSettings.OutputPrintTicket, nPrintQty, m_sLayoutPath);
                                    }
                                    else
                                    {
                                        outputDocument = new OutputDocument(m_sOutputFilePath);
                                    }
                                    outputDocument.Start();
                                }
                                // The same visual is output nPrintCount times; when the count is
                                // zero the loop does not run, yet the group is still recorded
                                // below as output.
                                for (int nIndex = 1; nIndex <= nPrintCount; nIndex++)
                                {
                                    // The cancel token is nullable and is checked before every
                                    // copy, so cancellation can stop a group partway through its
                                    // copies.
                                    if (this.m_oCancelToken != null)
                                    {
                                        if (this.m_oCancelToken.Value.IsCancellationRequested)
                                        {
                                            try
                                            {
                                                // Showing the message in finally means it appears
                                                // even when Cancel throws; outputDocument stays
                                                // non-null, so the outer finally still calls End
                                                // after this return.
                                                outputDocument.Cancel(false);
                                            }
                                            finally
                                            {
                                                this.ShowError("Wrn99000001");
                                            }
                                            return EnumResult.Cancel;
                                        }
                                    }
                                    outputDocument.Output(oJobPage, false);
                                }
                                oJobPage = null;
                                oPrintPage = null;
                                // One timestamp is shared by the result entry and the print
                                // history notification for this group.
                                DateTime dProcessEndSystemDateTime = DateTime.Now;

                                /////////////////////////
                                // 分割印刷の場合の印刷結果格納
                                /////////////////////////
                                int nListPrintQty = 1;
                                // The quantity is looked up with RecordNum - 1 as a zero-based
                                // index and falls back to 1 when the list is missing, empty or too
                                // short; for example RecordNum 3 with quantities [2, 5, 4] reads
                                // index 2 and gives 4, while RecordNum 0 keeps 1.
                                if (ListDividePrintJobPrintQtys != null && ListDividePrintJobPrintQtys.Count > 0 &&
                                    (stRecordHead.RecordNum - 1) >= 0 && (ListDividePrintJobPrintQtys.Count > (stRecordHead.RecordNum - 1)))
                                {
                                    nListPrintQty = ListDividePrintJobPrintQtys[stRecordHead.RecordNum - 1];
                                }
                                
                                // Entries are keyed by record number: a new record adds an entry,
                                // and a repeated one updates the entry that already exists.
                                if (m_lstListDividePrintJobFilePrintData.Count == 0)
                                {
                                    DividePrintJobFilePrintData dividePrintJobFilePrintData = new DividePrintJobFilePrintData(stRecordHead.RecordNum, nListPrintQty, dProcessEndSystemDateTime, null, true);
                                    m_lstListDividePrintJobFilePrintData.Add(dividePrintJobFilePrintData);
                                }
                                else
                                {
                                    // Linear search; when a match is found, nListIndex is left at
                                    // the matching entry's position.
                                    bool bIsExsit = false;
                                    int nListIndex = 0;
                                    foreach (DividePrintJobFilePrintData oDividePrintJob in m_lstListDividePrintJobFilePrintData)
                                    {
                                        if (oDividePrintJob.RecordNum == stRecordHead.RecordNum)
                                        {
                                            bIsExsit = true;
                                            break;
                                        }
                                        nListIndex++;
                                    }
                                    if (!bIsExsit)
                                    {
                                        DividePrintJobFilePrintData dividePrintJobFilePrintData = new DividePrintJobFilePrintData(stRecordHead.RecordNum, nListPrintQty, dProcessEndSystemDateTime, null, true);
                                        m_lstListDividePrintJobFilePrintData.Add(dividePrintJobFilePrintData);
                                    }
                                    else
                                    {
                                        // An existing entry keeps its original quantity; only its
                                        // print time and output flag are refreshed.
                                        m_lstListDividePrintJobFilePrintData[nListIndex].PrintedSystemDateTime = dProcessEndSystemDateTime;
                                        m_lstListDividePrintJobFilePrintData[nListIndex].IsOutput = true;
                                    }
                                }
                                ///////////////////////
                                // 印刷履歴へ送信を通知
                                ///////////////////////
                                if (HasPrintHistoryHandler)
                                {
                                    // History is notified once per group, not once per copy.
                                    this.PrintHistoryHandler.OnSentPrinter(dProcessEndSystemDateTime, m_dtBaseTime);
                                }
                                LibSystemResource.ExecuteOnlyOnceGcCollect();
                            }
                            catch (Exception ex)
                            {
                                // Any failure while building or outputting this group lands here;
                                // the record number is registered so later groups with the same
                                // number are skipped.
                                if (!ExceptionID.Contains(stRecordHead.RecordNum))
                                {
                                    ExceptionID.Add(stRecordHead.RecordNum);
                                }

                                /////////////////////////
                                // 分割印刷の場合の印刷結果格納
                                /////////////////////////
                                if (m_lstListDividePrintJobFilePrintData.Count == 0)
                                {
                                    // A failure entry has quantity 1, no print time, the caught
                                    // exception and IsOutput false.
                                    DividePrintJobFilePrintData dividePrintJobFilePrintData = new DividePrintJobFilePrintData(stRecordHead.RecordNum, 1, null, ex, false);
                                    m_lstListDividePrintJobFilePrintData.Add(dividePrintJobFilePrintData);
                                }
                                else
                                {
                                    bool bIsExsit = false;
                                    int nListIndex = 0;
                                    foreach (DividePrintJobFilePrintData oDividePrintJob in m_lstListDividePrintJobFilePrintData)
                                    {
                                        if (oDividePrintJob.RecordNum == stRecordHead.RecordNum)
                                        {
                                            bIsExsit = true;
                                            break;
                                        }
                                        nListIndex++;
                                    }
                                    if (!bIsExsit)
                                    {
                                        DividePrintJobFilePrintData dividePrintJobFilePrintData = new DividePrintJobFilePrintData(stRecordHead.RecordNum, 1, null, ex, false);
                                        m_lstListDividePrintJobFilePrintData.Add(dividePrintJobFilePrintData);
                                    }
                                    else
                                    {
                                        // When the record already has an entry, it keeps its
                                        // earlier print time but now carries the exception and is
                                        // marked as not output.
                                        m_lstListDividePrintJobFilePrintData[nListIndex].Exception = ex;
                                        m_lstListDividePrintJobFilePrintData[nListIndex].IsOutput = false;
                                    }
                                }

                                err = true;
                                // Moves on to the next group; the output document stays open for
                                // it.
                                continue;
                            }
                        }

                        // Reached only after every group has been read, so Error can be returned
                        // even when most records printed.
                        if (err)
                        {
                            return EnumResult.Error;
                        }
                    }
                }
            }
            catch
            {
                // Handles failures outside the per-group catch, such as creating the view model or
                // reading the stream; the document is cancelled before the exception is rethrown,
                // and the finally below still calls End on it.
                if (outputDocument != null)
                {
                    outputDocument.Cancel(false);
                }
                throw;
            }
            finally
            {
                // Runs after OK, Error, Cancel and rethrown exceptions alike, closing whichever
                // document is still open.
                if (outputDocument != null)
                {
                    outputDocument.End();
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// 改ページされたとき、配置された印刷イメージを格納するシートページを、シートページサイズ毎に作成する処理
        /// </summary>
        /// <param name="oDesignViewModel"></param>
        /// <param name="oObjectDataList">複数面印字対応に伴い、プリントデータ領域分のオブジェクトデータリスト</param>
        /// <param name="oPrintOffset"></param>
        /// <param name="oSheetPage"></param>
        /// <returns></returns>
        private EnumResult CreateFixedDocument(DesignViewModelBase oDesignViewModel, List<string[]> oObjectDataList, Point oPrintOffset, ref Canvas oSheetPage)
        {
            // 用紙移動方向
            bool bIsSheetRotated = (m_oLayoutFile.DesignSettings.PrintDetailSettings.SheetDirection != EnumSheetDirection.Forward);
            // 表裏回転
            bool bIsMirrorRotated = m_oLayoutFile.DesignSettings.PrintDetailSettings.IsMillarRotation;
            // シートページの描画オブジェクトに対して用紙移動方向と表裏回転の座標を行う描画情報を作成する
            Matrix oRenderPointMatrix = new Matrix();
            // The matrix maps object positions onto the sheet. Rotation by 180 degrees about the
            // centre applies whenever the direction is not Forward, and mirroring maps x to Width
            // - x. With width 400 and both enabled, x = 100 becomes 300 after rotation and 100
            // again after mirroring, so the pair flips only vertically.
            try
            {
                if (bIsSheetRotated) // 用紙移動方向＝後方の場合、シートページ全体を回転する
                {
                    // Append makes each operation apply after the earlier ones, so the rotation
                    // happens before any mirroring.
                    oRenderPointMatrix.RotateAt(180, new PointF((float)(oSheetPage.Width / 2), (float)(oSheetPage.Height / 2)), MatrixOrder.Append);
                }
                if (bIsMirrorRotated) // 表裏回転あり
                {
                    // Scaling by -1 and then translating by the width maps x into the same range;
                    // with width 400, x = 100 becomes -100 and then 300.
                    oRenderPointMatrix.Scale(-1, 1, MatrixOrder.Append);
                    oRenderPointMatrix.Translate((float)(oSheetPage.Width), 0, MatrixOrder.Append);
                }

                // 複数面に対応
                int nVQty = 1;
                // Without multiple impressions the grid is 1 by 1 and holds exactly one face.
                int nHQty = 1;
                int nNum = 1;
                if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                {
                    // Holds the sheet height minus the top and bottom margins, converted to dots,
                    // which GetSheetAll uses to work out how many faces fit.
                    int nMarginBottom = Library.MmToDot(m_oLayoutFile.DesignSettings.PrinterDpm, 
                        m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight - 
                        m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop -
                        m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom);

                    nNum = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(nMarginBottom);
                    // For Vertical orientation the inner loop runs over the vertical count and
                    // moves down the Y axis, so faces fill a column before moving right; otherwise
                    // the counts swap and faces fill a row left to right before moving down.
                    if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                    {
                        nVQty = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                        nHQty = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                    }
                    else
                    {
                        nVQty = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                        nHQty = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                    }
                }

                // More face data than the sheet can hold is rejected; the finally block still
                // runs, disposing the matrix and adding any caption.
                if (oObjectDataList.Count > nNum)
                {
                    // 複数面設定エラー
                    throw new ArgumentException();
                }

                // プリントドキュメント作成
                int nIndex = 0;
                // nIndex walks the face list in grid order; when the data runs out, both loops
                // stop and the remaining grid slots stay empty.
                for (int i = 0; i < nHQty; i++)
                {
                    for (int j = 0; j < nVQty; j++)
                    {
                        if (oObjectDataList == null || oObjectDataList.Count <= nIndex)
                        {
                            break;
                        }

                        string[] sObjectData = oObjectDataList[nIndex];

                        // レコード情報
                        RecordHead stRecordHead = new RecordHead(sObjectData);

                        // 印刷履歴のレコード位置設定
                        if (HasPrintHistoryHandler)
                        {
                            // Moving the history to this record makes history written by the
                            // per-record overload apply to it.
                            this.PrintHistoryHandler.SeekRecord(stRecordHead.RecordNum);
                        }
                        // Each face starts from a copy of the base offset, so shifts from earlier
                        // faces do not accumulate.
                        Point stPrintOffsetForMultiple = new Point(oPrintOffset.X, oPrintOffset.Y);
                        if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                        {
                            if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                            {
                                // Vertical orientation shifts X by column i and Y by row j, each
                                // as whole face size plus gap; for example with SheetWidth 400 and
                                // GapWidth 16 dots, i = 2 shifts X by 2*400 + 2*16 = 832 dots
                                // before conversion to pixels.
                                stPrintOffsetForMultiple.Offset(
                                    Library.DotToPixel(
                                        m_oLayoutFile.DesignSettings.PrinterDpm,
                                        i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth + i * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth,
                                        LibImage.DpiX),
                                    Library.DotToPixel(
                                        m_oLayoutFile.DesignSettings.PrinterDpm,
                                        j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight + j * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight,
                                        LibImage.DpiY));
                            }
                            else
                            {
                                stPrintOffsetForMultiple.Offset(
                                    Library.DotToPixel(
                                        m_oLayoutFile.DesignSettings.PrinterDpm,
                                        j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth + j * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth,
                                        LibImage.DpiX),
                                    Library.DotToPixel(
                                        m_oLayoutFile.DesignSettings.PrinterDpm,
                                        i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight + i * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight,
                                        LibImage.DpiY));
                            }
                        }

                        // A positive head layout selects type 1, otherwise a positive tail layout
                        // selects type 2, and anything else selects type 0; head wins when both
                        // are set. The type picks the layout file and is passed on to print
                        // history.
                        int nLayoutType;
                        if (stRecordHead.HeadLayout > 0)
                        {
                            nLayoutType = 1;
                        }
                        else if (stRecordHead.TailLayout > 0)
                        {
                            nLayoutType = 2;
                        }
                        else
                        {
                            nLayoutType = 0;
                        }

                        // A false result from a face stops the whole sheet at once, and faces
                        // after it are not placed.
                        if (!this.CreateFixedDocument(oDesignViewModel, oRenderPointMatrix, bIsSheetRotated, bIsMirrorRotated, stPrintOffsetForMultiple, nLayoutType, sObjectData, ref oSheetPage))
                        {
                            return EnumResult.Error;
                        }

                        nIndex++;
                    }

                    if (oObjectDataList == null || oObjectDataList.Count <= nIndex)
                    {
                        break;
                    }
                }

                return EnumResult.OK;
            }
            finally
            {
                // The matrix is disposed and the caption is added on every path, including errors,
                // and anything thrown here is swallowed so that it does not replace the method's
                // own result or exception.
                try
                {
                    if (oRenderPointMatrix != null)
                    {
                        oRenderPointMatrix.Dispose();
                    }

                    if (m_bIsShownSampleCaption)
                    {
                        // サンプル印字（キャプション）
                        Viewbox oCaption = new Viewbox()
                        {
                            Child = new TextBlock() { Text = "SAMPLE", Opacity = 0.4, Foreground = Brushes.Black },
                            Height = oSheetPage.Height,
                            Width = oSheetPage.Width
                        };
                        Canvas.SetTop(oCaption, 0);
                        Canvas.SetLeft(oCaption, 0);
                        oSheetPage.Children.Add(oCaption);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Places one record's objects on the sheet and returns false only after reporting an error
        /// that the operation settings make fatal (an object outside the colour layout, or an input
        /// graphic that could not be converted). Objects whose shape builder throws are skipped,
        /// and other exceptions propagate to the caller.
        /// </summary>
        private bool CreateFixedDocument(DesignViewModelBase oDesignViewModel, Matrix oRenderPointMatrix, bool bIsSheetRotated, bool bIsMirrorRotated, Point oPrintOffset, int nLayoutType, string[] oObjectData, ref Canvas oSheetPage)
        {
            bool bSuccess = true;

            // The head, tail or body layout is chosen by nLayoutType, and its front-side objects
            // decide how many data fields are read.
            MLFile oFile = this.GetLayoutFile(nLayoutType);

            // Object fields begin at position 14 of the record array and follow the order of the
            // layout's front design objects; the index moves on in finally, so skipped objects
            // still use up their field.
            int nIndex = 14;
            ArrayOfDesignObject frontDesignObjects = oFile.DesignSettings.FrontSettings.DesignObjects;
            for (int intn = 0; intn < frontDesignObjects.Count; intn++)
            {
                // Garbage collection is forced before and after each object.
                LibSystemResource.ExecuteGcCollectForced();

                // Working on a clone keeps preview data and colour values set for this record off
                // the layout's own objects, which are reused for every record.
                DesignObject oDesignObject = frontDesignObjects[intn].Clone() as DesignObject;
                string sPrintData = string.Empty;
                try
                {
                    // プリンタ用データ
                    string[] sTmp;
                    // The field is split as delimited text: element 0 is the print data, and
                    // elements 1 to 3 hold colour variable values that some object types read
                    // below.
                    LibString.AnalyzeDelimitedText(oObjectData[nIndex], ',', '"', true, false, out sTmp);
                    sPrintData = sTmp[0];

                    // Fields holding this marker leave the object off the sheet; the finally block
                    // still advances to the next field.
                    if (sPrintData == "@NOT_PRINT_ITEM@")
                    {
                        continue;
                    }
                    // Preview data is set only when it differs from what the object already holds.
                    if (!oDesignObject.IsEqualPreviewData(sPrintData))
                    {
                        // エンコーディング情報のセット（エンコーディングの指定可２次元コード対応）
                        Encoding oEncroding = m_oPrinterEncoding.Encoding;
                        // The printer encoding is the default; only QR settings in binary mode,
                        // GS1 QR or rMQR with an explicit data encoding override it, and any other
                        // encoding value keeps the printer's.
                        if (oDesignObject is TwoDimensionCode)
                        {
                            if ((oDesignObject as TwoDimensionCode).TwoDimensionCodeSettings is BaseQRSettings)
                            {
                                BaseQRSettings tQR = (oDesignObject as TwoDimensionCode).TwoDimensionCodeSettings as BaseQRSettings;
                                if (tQR != null)
                                {
                                    if (tQR.InputMode == EnumInputMode.Binary || tQR is GS1QRSettings || tQR is RMQRSettings)
                                    {
                                        if (tQR.DataEncoding.HasValue)
                                        {
                                            switch (tQR.DataEncoding.Value)
                                            {
                                                case EnumDataEncoding.ShiftJIS:
                                                    oEncroding = Encoding.GetEncoding("shift_jis");
                                                    break;
                                                case EnumDataEncoding.IBM00858:
                                                    oEncroding = Encoding.GetEncoding("IBM00858");
                                                    break;
                                                case EnumDataEncoding.UTF8:
                                                    oEncroding = Encoding.UTF8; 
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        oDesignObject.SetPreviewData(sPrintData, oEncroding);
                        

                        // 印刷データから画像データの生成
                        if (oDesignObject.ObjectType == EnumObjectType.Graphic)
                        {
                            Graphic oGraphic = oDesignObject as Graphic;
                            if (oGraphic.GraphicType == EnumGraphicType.Input)
                            {
                                try
                                {
                                    // Input graphics are built from the print data; on failure the
                                    // graphic data is reset, and the later HasPrintGraphic check
                                    // decides between an error and a skip.
                                    CommandBuilder.SetPrintInputGraphicData(oGraphic, sPrintData, oFile, m_oGlobalFile);
                                }
                                catch
                                {
                                    oGraphic.InitPrintGraphicData();
                                }
                            }
                        }
                    }

                    // Objects whose position falls outside the printable area are either fatal or
                    // skipped with a warning, depending on the error settings.
                    if (this.IsOutPlaceOnColorLayout(oDesignObject))
                    {
                        if (m_oPrintOperationSettings.ErrorSettings.IsOutsidePaper)
                        {
                            //印刷条件設定（既定色）より、はみ出し可でない場合
                            this.ShowError("Err09020009", new object[] { oDesignObject.Name });
                            //オブジェクト {0} が色切替レイアウト内に配置されていません。
                            bSuccess = false;
                            return bSuccess;
                        }
                        // はみ出し可とはいえ、既定色側とのずれを検証した場合は、警告を出す
                        this.ShowError("Wrn09020010", new object[] { oDesignObject.Name });
                        // オブジェクト {0} が色切替レイアウト内に配置されていません。はみ出し可に設定されているため、印刷は継続されます。
                        continue;
                    }

                    UIElement oObjectUIElement;
                    // Every shape builder below returns the element and its position in dots,
                    // which is converted and transformed after the switch.
                    IntPoint stObjectIntPoint = new IntPoint();
                    switch (oDesignObject.ObjectType)
                    {
                        case EnumObjectType.Text:
                            Text oText = oDesignObject as Text;
                            if (oText.ForeGroundColor != null)
                            {
                                // For text, elements 1, 2 and 3 supply the foreground, background
                                // and line colour values, each applied only when that colour is
                                // defined on the object.
                                oText.ForeGroundColor.VariableValue = sTmp[1];
                            }
                            if (oText.BackGroundColor != null)
                            {
                                oText.BackGroundColor.VariableValue = sTmp[2];
                            }
                            if (oText.LineColor != null)
                            {
                                oText.LineColor.VariableValue = sTmp[3];
                            }
                            // Device dots per millimetre times 25.4 gives dots per inch; for
                            // example 8 dots/mm gives 203.2, which rounds to 203.
                            int nRealDpipPixel = (int)Math.Round(m_oPrinterManager.Printers[m_sPrinterName].PrinterInfo.Device.Dpm * 25.4);
                            var nWindowsFontPrintType = m_oPrintOperationSettings.PrintSettings.WindowsFontPrintType;
                            TextShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oText, nRealDpipPixel, nWindowsFontPrintType, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Barcode:
                            Barcode oBarcode = oDesignObject as Barcode;
                            try
                            {
                                // An exception from the barcode builder skips only this object;
                                // the sheet and the record carry on.
                                BarcodeShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oBarcode, m_bIsSizeRevisionOnColorPrint, out oObjectUIElement, out stObjectIntPoint);
                            }
                            catch
                            {
                                // バーコード条件エラー検出伴い、実際のデータの情報をUI要素に反映できなかった
                                continue;
                            }
                            break;
                        case EnumObjectType.TwoDimensionCode:
                            TwoDimensionCode oTwoDimensionCode = oDesignObject as TwoDimensionCode;
                            try
                            {
                                TwoDimensionCodeShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oTwoDimensionCode, m_bIsSizeRevisionOnColorPrint, out oObjectUIElement, out stObjectIntPoint);
                            }
                            catch
                            {
                                // QRコード条件エラー検出伴い、実際のデータの情報をUI要素に反映できなかった
                                continue;
                            }
                            break;
                        case EnumObjectType.CompositeSymbol:
                            CompositeSymbol oCompositeSymbol = oDesignObject as CompositeSymbol;
                            try
                            {
                                CompositeSymbolShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oCompositeSymbol, out oObjectUIElement, out stObjectIntPoint);
                            }
                            catch
                            {
                                // 合成シンボルでした条件エラー検出伴い、実際のデータの情報をUI要素に反映できなかった
                                continue;
                            }
                            break;
                        case EnumObjectType.Graphic:
                            Graphic oGraphic = oDesignObject as Graphic;
                            // A graphic without print data is an error only for input graphics
                            // when the settings make conversion failure fatal; in every other case
                            // the object is skipped.
                            if (!oGraphic.HasPrintGraphic)
                            {
                                if (oGraphic.GraphicType == EnumGraphicType.Input &&
                                    m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                                {
                                    //印刷条件設定より、図形変換失敗をエラーとする場合
                                    this.ShowError("Err07060102", new object[] { oGraphic.Name });
                                    //図形 {0} をビットマップに変換できませんでした。
                                    bSuccess = false;
                                    return bSuccess;
                                }
                                // 印刷図形データが無い場合、図形配置オブジェクトが印刷対象外に配置されているオブジェクトである場合が存在する
                                continue;
                            }
                            GraphicShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oGraphic, m_bIsSizeRevisionOnColorPrint, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Line:
                            Line oLine = oDesignObject as Line;
                            if (oLine.LineColor != null)
                            {
                                oLine.LineColor.VariableValue = sTmp[1];
                            }
                            // Lines read only element 1, as their line colour.
                            LineShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oLine, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Rectangle:
                            Rectangle oRectangle = oDesignObject as Rectangle;
                            if (oRectangle.LineColor != null)
                            {
                                oRectangle.LineColor.VariableValue = sTmp[1];
                            }
                            if (oRectangle.BackGroundColor != null)
                            {
                                oRectangle.BackGroundColor.VariableValue = sTmp[2];
                            }
                            // Rectangles, triangles, circles and tables read element 1 as line
                            // colour and element 2 as background colour.
                            RectangleShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oRectangle, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Triangle:
                            Triangle oTriangle = oDesignObject as Triangle;
                            if (oTriangle.LineColor != null)
                            {
                                oTriangle.LineColor.VariableValue = sTmp[1];
                            }
                            if (oTriangle.BackGroundColor != null)
                            {
                                oTriangle.BackGroundColor.VariableValue = sTmp[2];
                            }
                            TriangleShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oTriangle, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Circle:
                            Circle oCircle = oDesignObject as Circle;
                            if (oCircle.LineColor != null)
                            {
                                oCircle.LineColor.VariableValue = sTmp[1];
                            }
                            if (oCircle.BackGroundColor != null)
                            {
                                oCircle.BackGroundColor.VariableValue = sTmp[2];
                            }
                            CircleShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oCircle, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        case EnumObjectType.Table:
                            Table oTable = oDesignObject as Table;
                            if (oTable.LineColor != null)
                            {
                                oTable.LineColor.VariableValue = sTmp[1];
                            }
                            if (oTable.BackGroundColor != null)
                            {
                                oTable.BackGroundColor.VariableValue = sTmp[2];
                            }
                            TableShape.GetPrintUIElement(oDesignViewModel, bIsSheetRotated, bIsMirrorRotated, oTable, out oObjectUIElement, out stObjectIntPoint);
                            break;
                        default:
                            // An unknown object type throws, and the catch below rethrows it to
                            // the caller.
                            throw new InvalidOperationException();
                    }

                    // オブジェクトのＵＩを座標からピクセル値に変換して印刷データ領域の差し込みの差分を与える
                    Point oObjectRenderPoint = new Point
                    (
                        Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, stObjectIntPoint.X, LibImage.DpiX) + oPrintOffset.X,
                        Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, stObjectIntPoint.Y, LibImage.DpiY) + oPrintOffset.Y
                    );
                    
                    // 用紙移動方向と表裏回転の値からプリント上の描画ポイントに変換する
                    PointF[] fp = new PointF[] { new PointF((float)oObjectRenderPoint.X, (float)oObjectRenderPoint.Y) };
                    // Only the anchor point passes through the matrix; the shape builders receive
                    // the same rotation and mirror flags themselves.
                    oRenderPointMatrix.TransformPoints(fp);

                    // 変換後のポイントをシートページに追加する
                    Canvas.SetTop(oObjectUIElement, (double)fp[0].Y);
                    // The transformed point is used as the element's top-left position on the
                    // sheet canvas.
                    Canvas.SetLeft(oObjectUIElement, (double)fp[0].X);
                    oSheetPage.Children.Add(oObjectUIElement);

                    continue;
                }
                catch
                {
                    // Clearing bSuccess stops the finally block from writing history for the
                    // failed object before the exception propagates.
                    bSuccess = false;
                    throw;
                }
                finally
                {
                    // History is written only while bSuccess is still true, which includes objects
                    // left out by continue but not the error returns, since those clear the flag
                    // first.
                    if (bSuccess)
                    {
                        if (this.IsOutputPrintHistory(EnumBaseCommandType.FrontSide, oDesignObject))
                        {
                            this.OutputPrintHistory(nLayoutType, oDesignObject, sPrintData);
                        }
                    }
                    // Advancing here on every path keeps the field index lined up with the object
                    // index.
                    nIndex++;

                    LibSystemResource.ExecuteGcCollectForced();
                }
            }
            return bSuccess;
        }

        /// <summary>
		/// ページサイズと余白、オフセットを考慮したプリント領域の幅、高さ及び、描画オフセット座標を求める
		/// </summary>
        /// <param name="oPageSize">ページサイズ</param>
        /// <param name="oPageContentMargin">ページの余白</param>
        /// <param name="oPageContentSize">プリント領域のサイズ</param>
        /// <param name="oPrintOffset">描画オフセット座標</param>
        private void GetPrintDocumentPageSize(out Size oPageSize, out Thickness oPageContentMargin, out Size oPageContentSize, out Point oPrintOffset)
		{
            // The page size is the sheet size converted from millimetres to pixels at the image
            // DPI.
            oPageSize = new Size(Library.MmToPixel(m_oLayoutFile.DesignSettings.SheetSettings.SheetWidth, LibImage.DpiX), Library.MmToPixel(m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight, LibImage.DpiY));
            // For Backward direction left swaps with right and top with bottom, matching a sheet
            // turned 180 degrees.
            if (m_oLayoutFile.DesignSettings.PrintDetailSettings.SheetDirection != EnumSheetDirection.Backward)
            {
                oPageContentMargin = new Thickness(Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginLeft, LibImage.DpiX), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop, LibImage.DpiY), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginRight, LibImage.DpiX), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom, LibImage.DpiY));
            }
            else
            {
                oPageContentMargin = new Thickness(Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginRight, LibImage.DpiX), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom, LibImage.DpiY), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginLeft, LibImage.DpiX), Library.MmToPixel(m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop, LibImage.DpiY));
            }
            // Content size is the page minus the margins; for example a page 400 pixels wide with
            // left 20 and right 10 leaves 370.
            oPageContentSize = new Size(oPageSize.Width - oPageContentMargin.Left - oPageContentMargin.Right, oPageSize.Height - oPageContentMargin.Top - oPageContentMargin.Bottom);
            oPrintOffset = new Point();
            // Outside the ML component the layout's offsets, stored in dots, are always used.
            if (!this.IsMLComponent)
            {
                oPrintOffset.X = Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.PrintDetailSettings.OffsetH, LibImage.DpiX);
                oPrintOffset.Y = Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.PrintDetailSettings.OffsetV, LibImage.DpiY);
                return;
            }
            // For the ML component each axis uses its own offset in millimetres unless that value
            // exceeds 5000.0, in which case the layout's offset in dots is used instead.
            if (this.MLComponentPrintInfo.OffsetY > 5000.0)
            {
                oPrintOffset.Y = Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.PrintDetailSettings.OffsetV, LibImage.DpiY);
            }
            else
            {
                oPrintOffset.Y = Library.MmToPixel(this.MLComponentPrintInfo.OffsetY, LibImage.DpiY);
            }
            if (this.MLComponentPrintInfo.OffsetX > 5000.0)
            {
                oPrintOffset.X = Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.PrintDetailSettings.OffsetH, LibImage.DpiX);
                return;
            }
            oPrintOffset.X = Library.MmToPixel(this.MLComponentPrintInfo.OffsetX, LibImage.DpiY);
        }

        /// <summary>
        /// オブジェクトを配置したポイントが、色切替後のレイアウトにのらないポイントか判定する処理
        /// </summary>
        /// <param name="oObject"></param>
        /// <returns></returns>
        private bool IsOutPlaceOnColorLayout(DesignObject oObject)
        {
            // The printable area starts at 0,0 and is as large as the sheet minus its margins, in
            // dots; only the object's X,Y point is tested, not its full extent.
            IntRect stColorLayoutPrintRect = new IntRect(0, 0, Library.MmToDot(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetWidth - m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginLeft - m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginRight), Library.MmToDot(m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight - m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop - m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom));
            return !stColorLayoutPrintRect.Contains(oObject.X, oObject.Y);
        }


        #region <カスタムファンクション用の情報作成処理>
        private string GetDummyString(string sKey)
        {
            return string.Empty;
        }
        #endregion
    }
}
