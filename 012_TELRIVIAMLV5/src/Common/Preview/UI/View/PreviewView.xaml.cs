/*
 * Drives the print-preview pane. Refresh copies page state from the shared preview data parser
 * into the view model with property-change handling switched off, then queues ShowPreview on the
 * dispatcher. ShowPreview builds a list of PreviewWorkInfo, either from a realtime preview run or
 * by walking the parsed records and loading their layout and global files through a per-refresh
 * cache. It then hands that list to the MLPrintPreviewController and shows or hides the preview
 * grids. Page, zoom and rotation changes come back in through ViewModel_PropertyChanged and the UI
 * handlers. CreateImageCanvas and CreateCanvasAreaImage temporarily force zoom 100, a fixed
 * scroll-viewer size and plain backgrounds, render the canvases, and restore everything in
 * finally; ExecuteExcelAutomation uses the second to write PNGs into a temp folder for the Excel
 * specifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using static TELRIVIA.MLV5.Common.App.ExcelSpecification;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Design.UI.View.Controls;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print;

using TELRIVIA.MLV5.Controls;

using LibFile = TELRIVIA.MLV5.Common.File.Library;
using LibDesign = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.Common.Preview.UI.View
{
    /// <summary>
    /// Preview画面を表すView層クラスです。
    /// </summary>
    public partial class PreviewView : DockWindowView
    {
        #region Const

        /// <summary>
        /// Resource keys for the error texts that are passed to GetString and shown through
        /// MessageBoxBase.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string E_ShowPreview = "MessageBoxText.E_ShowPreview";
                    public const string E_CreateExcelSpecification = "MessageBoxText.E_CreateExcelSpecification";
                    public const string E_CreateFormatSpecification = "MessageBoxText.E_CreateFormatSpecification";
                    public const string E_CreateLocateSpecification = "MessageBoxText.E_CreateLocateSpecification";
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// プレビューに表示された入力データファイルが変更した場合に発生します。
        /// </summary>
        public event EventHandler<OnInputItemFileChangedEventArgs> OnInputItemFileChanged;

        /// <summary>
        /// 用紙の回転を行った際に発生します。
        /// </summary>
        public event EventHandler OnSheetRotated;

        #endregion

        #region Fields

        /// <summary>
        /// Cache of loaded MLFile objects, keyed by the layout or global path exactly as it appears
        /// in a record, so each file is loaded once per Refresh. Refresh clears it first.
        /// SortedList.Add throws on a duplicate key, which is why ShowPreview checks ContainsKey
        /// before adding.
        /// </summary>
        private SortedList<string, MLFile> m_oLoadedMLFiles = new SortedList<string, MLFile>();
        /// <summary>
        /// Last input item file path that was reported. OnInputItemFileChanged fires only when a
        /// new preview yields a different value. Because it starts empty, a first preview with an
        /// empty path raises nothing.
        /// </summary>
        private string m_sInputItemFilePath = string.Empty;
        /// <summary>
        /// True while ShowZoom writes the zoom editor, so that dxbedtZoomRatio_EditValueChanged
        /// ignores the programmatic edit instead of passing it back to Manager.Preview.UpdateZoom.
        /// </summary>
        private bool m_bShowZoom;
        /// <summary>
        /// Set for the span of Refresh's view-model writes, so ViewModel_PropertyChanged does not
        /// run ShowPage or ShowPreview for each property. Refresh calls them once itself
        /// afterwards.
        /// </summary>
        private bool m_bDisablePropertyChanged;
        /// <summary>
        /// Controller that the preview build, area layout, zoom, rotation and cut sorting are
        /// delegated to.
        /// </summary>
        private MLPrintPreviewController m_oMLPrintPreviewController;
        /// <summary>
        /// True once a full realtime ShowPreview has built the design objects, so later realtime
        /// refreshes take the incremental UpdateRealTimePreview path. It is reset by a failed
        /// preview and by Close.
        /// </summary>
        private bool m_bIsCreateRealTimeDesignObject;

        #endregion

        #region Constructors

        /// <summary>
        /// 引数で指定されたビューモデルをバインドするコンストラクタです。
        /// </summary>
        /// <param name="ViewModel">ビューモデル</param>
        public PreviewView(PreviewViewModelBase ViewModel)
        {
            // InitializeComponent must run first, because the lines below use the named controls
            // trkZoom, cnvFrontArea and cnvBackArea.
            InitializeComponent();
            // The ViewModel property reads DataContext, so this assignment makes ViewModel usable
            // for the rest of the constructor.
            this.DataContext = ViewModel;
            ViewModel.SetCommandBindings(this);

			trkZoom.StyleSettings = new DevExpress.Xpf.Editors.TrackBarZoomStyleSettings();
            ViewModel.PropertyChanged += new PropertyChangedEventHandler(this.ViewModel_PropertyChanged);

            // Front and back design view models share the printer and differ only in their third
            // argument. Each is bound to its canvas so the canvases draw from them.
            ViewModel.FrontViewModel = new DesignViewModelBase(Manager.Printer, false, false, true);
            cnvFrontArea.ViewModel = ViewModel.FrontViewModel;
            ViewModel.BackViewModel = new DesignViewModelBase(Manager.Printer, false, true, true);
            cnvBackArea.ViewModel = ViewModel.BackViewModel;

            // プレビュー用コントローラ
            m_oMLPrintPreviewController = new MLPrintPreviewController(this);

            // Initial display; it relies on the view model and the controller assigned above.
            this.Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// プレビュー表示に使用するモデル層クラスを取得します。
        /// </summary>
        public PreviewViewModelBase ViewModel
        {
            // Null when DataContext is not a PreviewViewModelBase. ShowPage checks for that, while
            // most other members assume a non-null view model.
            get { return this.DataContext as PreviewViewModelBase; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// プレビュー画面の再描画を行います。
        /// </summary>
        /// <param name="bCanMessage">メッセージを出力するか、true：出力する、false：出力しない。</param>
        public void Refresh(bool bCanMessage = true)
        {
            // Page, MaxPage and IsPreview are set below without triggering
            // ViewModel_PropertyChanged; ShowPage and ShowPreview then run once after the flag is
            // cleared.
            m_bDisablePropertyChanged = true;

            // 一時画像ファイルを参照しているMLFileを破棄
            m_oLoadedMLFiles.Clear();

            // リアルタイムの場合
            if (this.ViewModel.PreviewType == EnumPreviewType.RealTime)
            {
                // Realtime preview is always marked as previewing and defaults to page 1 of 1 when
                // there is no parser yet.
                this.ViewModel.IsPreview = true;
                this.ViewModel.Page = Manager.Preview.PreviewDataParser != null ? Manager.Preview.PreviewDataParser.Page : 1;
                this.ViewModel.MaxPage = Manager.Preview.PreviewDataParser != null ? Manager.Preview.PreviewDataParser.MaxPage : 1;
            }
            // マニュアルバック印刷の場合
            else
            {
                // Manual preview without a parser is marked as not previewing and shows page 0 of
                // 0.
                this.ViewModel.IsPreview = Manager.Preview.PreviewDataParser != null ? true : false;
                this.ViewModel.Page = Manager.Preview.PreviewDataParser != null ? Manager.Preview.PreviewDataParser.Page : 0;
                this.ViewModel.MaxPage = Manager.Preview.PreviewDataParser != null ? Manager.Preview.PreviewDataParser.MaxPage : 0;
            }

            m_bDisablePropertyChanged = false;

            // The page label and zoom are updated synchronously, while the heavier preview build
            // below is deferred.
            this.ShowPage();
            this.ShowZoom();

            // プレビュー
            Application.Current.Dispatcher.BeginInvoke(new Action(new Action(() => { this.ShowPreview(bCanMessage); })));
        }

        /// <summary>
        /// Swaps width and height for quarter turns. For example, 800x600 at Rotation90 or
        /// Rotation270 becomes 600x800; any other rotation returns the size unchanged.
        /// </summary>
        private Size GetRotateSize(Size oSize, EnumRotation eRotation)
        {
            if (eRotation == EnumRotation.Rotation90 || eRotation == EnumRotation.Rotation270)
                return new Size(oSize.Height, oSize.Width);

            return new Size(oSize.Width, oSize.Height);
        }

        /// <summary>
        /// 引数で指定されたキャンバスエリアの画像ファイルを保存します。
        /// </summary>
        /// <param name="oCanvas">キャンバスエリア</param>
        /// <param name="oSize">出力イメージの大きさ</param>
        /// <returns>画像ファイル</returns>
        public Image GetCanvasAreaImage(CanvasArea oCanvas, Size oSize)
        {
            // The bitmap's pixel size is the given size truncated to int at 96 DPI, so one WPF
            // unit equals one pixel; for example, 400.7 becomes 400. Render captures the canvas as
            // it is currently laid out.
            RenderTargetBitmap oRenderTargetBitmap = new RenderTargetBitmap
            ((int)(oSize.Width), (int)(oSize.Height), 96, 96, PixelFormats.Default);
            oRenderTargetBitmap.Render(oCanvas);
            return new Image() { Source = BitmapFrame.Create(oRenderTargetBitmap) };
        }

        /// <summary>
        /// 表面と裏面を別々にキャンバスエリアにプレビュー表示します。
        /// </summary>
        public System.Windows.Controls.Canvas CreateImageCanvas()
        {
            // Builds a detached canvas holding bitmaps of the front side and, when the back
            // preview is enabled, the back side placed to its right. Zoom, auto zoom, backgrounds
            // and the scroll-viewer layout are changed for the capture and restored in finally,
            // even if rendering throws.
            Image oImage;
            int iTempZoomRatio = this.ViewModel.ZoomRatio;
            bool bTempIsAutoZoom = this.ViewModel.IsAutoZoom;
            try
            {
                // The front side's rotation is also applied to the back side's sizes.
                EnumRotation eSheetRotation = ViewModel.FrontViewModel.Settings.FrontDisplaySettings.SheetRotation;
                // Auto zoom is turned off and the ratio fixed at 100, so the canvases render at
                // their natural size for the capture.
                ViewModel.IsAutoZoom = false;
                ViewModel.ZoomRatio = 100;

                cnvFrontArea.Background = Brushes.White;
                cnvBackArea.Background = Brushes.White;

                scvArea.VerticalAlignment = VerticalAlignment.Center;
                scvArea.HorizontalAlignment = HorizontalAlignment.Center;
                // Each side gets its shapes rectangle plus 60. For example, a front of 500x300 and
                // a back of 400x350 give a width of 560+460=1020 and a height of max(360,410)=410;
                // at 90 or 270 degrees this becomes 410x1020.
                Size oCanvasSize = new Size((60 + cnvFrontArea.ViewModel.ShapesPixelRect.Width) * 1, (60 + cnvFrontArea.ViewModel.ShapesPixelRect.Height) * 1);
                if (this.ViewModel.BackViewModel.EnablePrintPreview)
                {
                    oCanvasSize.Width += (60 + cnvBackArea.ViewModel.ShapesPixelRect.Width) * 1;
                    double dHeight = (60 + cnvBackArea.ViewModel.ShapesPixelRect.Height) * 1;
                    if (oCanvasSize.Height < dHeight)
                        oCanvasSize.Height = dHeight;
                }
                oCanvasSize = GetRotateSize(oCanvasSize, eSheetRotation);
                scvArea.Width = oCanvasSize.Width;
                scvArea.Height = oCanvasSize.Height;
                // UpdateLayout forces measure and arrange now, so the ActualWidth and ActualHeight
                // read below reflect the new size before the controller recomputes its area.
                scvArea.UpdateLayout();
                this.m_oMLPrintPreviewController.UpdateArea();

                Canvas oImageCanvas = new Canvas();
                // The canvas's actual size, swapped for quarter turns, becomes the bitmap size for
                // the front image.
                Size oMarkSize = new Size(cnvFrontArea.ActualWidth, cnvFrontArea.ActualHeight);
                oMarkSize = GetRotateSize(oMarkSize, eSheetRotation);
                oImage = this.GetCanvasAreaImage(this.cnvFrontArea, oMarkSize);
                oImageCanvas.Children.Add(oImage);
                Canvas.SetTop(oImage, 0);
                Canvas.SetLeft(oImage, 0);

                if (this.ViewModel.BackViewModel.EnablePrintPreview)
                {
                    Size oBackMarkSize = new Size(cnvBackArea.ActualWidth, cnvBackArea.ActualHeight);
                    oBackMarkSize = GetRotateSize(oBackMarkSize, eSheetRotation);
                    oImage = this.GetCanvasAreaImage(this.cnvBackArea, oBackMarkSize);
                    oImageCanvas.Children.Add(oImage);
                    Canvas.SetTop(oImage, 0);
                    // The back image starts at the front image's width, and the composite width is
                    // the sum of both. The height stays the front image's height.
                    Canvas.SetLeft(oImage, oMarkSize.Width);
                    oMarkSize.Width += oBackMarkSize.Width;
                }

                oImageCanvas.Width = oMarkSize.Width;
                oImageCanvas.Height = oMarkSize.Height;
                return oImageCanvas;
            }
            finally
            {
                // 変更したズームを戻す。
                ViewModel.IsAutoZoom = bTempIsAutoZoom;
                // The saved ratio is written back only when auto zoom was off before the call.
                if (!bTempIsAutoZoom)
                    ViewModel.ZoomRatio = iTempZoomRatio;

                // Backgrounds are reset to DimGray rather than to the values they had before the
                // call.
                cnvFrontArea.Background = Brushes.DimGray;
                cnvBackArea.Background = Brushes.DimGray;

                this.m_oMLPrintPreviewController.UpdateArea();
                // NaN returns Width and Height to automatic, and Stretch lets the scroll viewer
                // fill the window again.
                scvArea.Width = double.NaN;
                scvArea.Height = double.NaN;
                scvArea.VerticalAlignment = VerticalAlignment.Stretch;
                scvArea.HorizontalAlignment = HorizontalAlignment.Stretch;
                scvArea.UpdateLayout();
            }
        }

        /// <summary>
        /// 引数で指定された種類のExcel仕様書を作成します。
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        public bool ExecuteExcelAutomation(EnumAutomationType AutomationType)
        {
            // Renders the sheet images into a new temp folder, fills a FormatLocateInfo with their
            // paths, DPI and sheet positions, and asks ExcelSpecification to create the format
            // and/or locate specification. Every failure shows an error message and returns false,
            // and the finally block removes the temp files on every exit path.
            string sMessage;
            string sTempImageFolderPath = null;
            string sFrontSideImageFilePath = null;
            string sBackSideImageFilePath = null;
            try
            {
                // Only these three types are accepted; any other type returns false without a
                // message, before anything is created.
                if (AutomationType != EnumAutomationType.AllSpecifications && AutomationType != EnumAutomationType.FormatSpecification && AutomationType != EnumAutomationType.LocateSpecification)
                    return false; // ERROR.

                // This is fetched before the temp folder exists, so a failure here reaches the
                // outer catch while the paths are still null, and the finally block has nothing to
                // delete.
                FormatLocateInfo oFormatLocateInfo = m_oMLPrintPreviewController.GetExcelFormatLocateInfo();

                //－－－－－－－－－－－－－－－－－－－－
                // Temp File生成
                //－－－－－－－－－－－－－－－－－－－－
                sTempImageFolderPath = LibFile.GetNewTempFolder();
                if (LibFile.CreateFolder(sTempImageFolderPath, out sMessage) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateFormatSpecification, sMessage), MessageBoxButton.OK, null, "#AppName#");
                    return false; // ERROR.
                }
                // Fixed file names are safe here because the folder was newly created for this
                // call.
                sFrontSideImageFilePath = Path.Combine(sTempImageFolderPath, "FrontSideFormatImage.png");
                sBackSideImageFilePath = Path.Combine(sTempImageFolderPath, "BackSideFormatImage.png");

                // The same DPI is used to render the PNGs and is stored in the info, so the images
                // and their recorded scale agree.
                double dDpiX = LibImage.DpiX;
                double dDpiY = LibImage.DpiY;
                Point oFrontSheetPosPx;
                Point oBackSheetPosPx;

                // When printing is single-sided, no back PNG is written and BackSheetPosPx stays
                // at (0,0), but BackImageFilePath below is still set to the unwritten path.
                CreateCanvasAreaImage(sFrontSideImageFilePath, sBackSideImageFilePath, dDpiX, dDpiY, oFormatLocateInfo.SheetSettings.SheetWidth, oFormatLocateInfo.IsMirrorRotation, out oFrontSheetPosPx, out oBackSheetPosPx);
                oFormatLocateInfo.ImageDpiX = dDpiX;
                oFormatLocateInfo.ImageDpiY = dDpiY;
                oFormatLocateInfo.FrontImageFilePath = sFrontSideImageFilePath;
                oFormatLocateInfo.BackImageFilePath = sBackSideImageFilePath;
                oFormatLocateInfo.FrontImageSheetPoint = oFrontSheetPosPx;
                oFormatLocateInfo.BackImageSheetPoint = oBackSheetPosPx;

                try
                {
                    // For AllSpecifications, the format specification is created first; if it
                    // fails, the method returns before the locate specification is attempted.
                    if (AutomationType == EnumAutomationType.FormatSpecification || AutomationType == EnumAutomationType.AllSpecifications)
                        App.ExcelSpecification.CreateExcelFormatSpecification(oFormatLocateInfo);
                }
                catch (Exception ex)
                {		
					this.HandleException(ex, false);
                    //－－－－－－－－－－－－－－－－－－－－
                    // メッセージ出力(ERROR)
                    //－－－－－－－－－－－－－－－－－－－－
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateFormatSpecification, ex.Message), MessageBoxButton.OK, null, "#AppName#");
                    return false; // ERROR.
                }

                try
                {
                    if (AutomationType == EnumAutomationType.LocateSpecification || AutomationType == EnumAutomationType.AllSpecifications)
                        App.ExcelSpecification.CreateExcelLocateSpecification(oFormatLocateInfo);
                    // Also reached for FormatSpecification alone, where the locate step is
                    // skipped.
                    return true; // OK.
                }
                catch (Exception ex)
                {		
					this.HandleException(ex, false);
                    //－－－－－－－－－－－－－－－－－－－－
                    // メッセージ出力(ERROR)
                    //－－－－－－－－－－－－－－－－－－－－
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateLocateSpecification, ex.Message), MessageBoxButton.OK, null, "#AppName#");
                    return false; // ERROR.
                }
            }
            catch (Exception ex)
            {		
				// Catches failures outside the two inner try blocks, such as getting the info,
				// rendering the images or an unexpected error while creating the folder.
				this.HandleException(ex, false);
                //－－－－－－－－－－－－－－－－－－－－
                // メッセージ出力(ERROR)
                //－－－－－－－－－－－－－－－－－－－－
                MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateExcelSpecification, ex.Message), MessageBoxButton.OK, null, "#AppName#");
                return false; // ERROR.
            }
            finally
            {
                //－－－－－－－－－－－－－－－－－－－－
                // Temp File削除
                //－－－－－－－－－－－－－－－－－－－－
                if (string.IsNullOrEmpty(sFrontSideImageFilePath) == false
                    && System.IO.File.Exists(sFrontSideImageFilePath) == true
                    && LibFile.DeleteFile(sFrontSideImageFilePath, out sMessage) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateFormatSpecification, sMessage), MessageBoxButton.OK, null, "#AppName#");
                }
                if (string.IsNullOrEmpty(sBackSideImageFilePath) == false
                    && System.IO.File.Exists(sBackSideImageFilePath) == true
                    && LibFile.DeleteFile(sBackSideImageFilePath, out sMessage) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateFormatSpecification, sMessage), MessageBoxButton.OK, null, "#AppName#");
                }
                // The folder is removed after its two files.
                if (string.IsNullOrEmpty(sTempImageFolderPath) == false
                    && Directory.Exists(sTempImageFolderPath) == true
                    && LibFile.DeleteFolder(sTempImageFolderPath, out sMessage) == false)
                {
                    MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_CreateFormatSpecification, sMessage), MessageBoxButton.OK, null, "#AppName#");
                }
            }
        }

        /// <summary>
        /// プレビューの終了処理を行います。
        /// </summary>
        public void Close()
        {
            // Clearing the flag makes the next realtime ShowPreview do a full build instead of an
            // incremental update.
            this.m_bIsCreateRealTimeDesignObject = false;
            this.m_oMLPrintPreviewController.Close();
        }

        /// <summary>
        /// プレビューの回転を取得します。
        /// </summary>
        public EnumRotation GetSheetRotation()
        {
            // The rotation is read from the controller, not from the view model's display
            // settings.
            return this.m_oMLPrintPreviewController.GetSheetRotation();
        }

        /// <summary>
        /// プレビューの回転を指定します。
        /// </summary>
        public void SetSheetRotation(EnumRotation Rotation)
        {
            // Only stores the rotation on the controller. ShowPreview reapplies it through
            // SetSheetRotation after the next build.
            this.m_oMLPrintPreviewController.Rotation = Rotation;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Formats the page label from the LblPageNumber.Content resource with the current page and
        /// maximum page.
        /// </summary>
        private void ShowPage()
        {
            // With no view model, or a manual preview without data, the label shows 0 and 0
            // whatever Page holds.
            if (this.ViewModel == null
                || (this.ViewModel.PreviewType == EnumPreviewType.Manual && Manager.Preview.HasPreviewData == false))
            {
                dxbstcPage.Content = string.Format(GetString("LblPageNumber.Content"), 0,0);
                return;
            }

            dxbstcPage.Content = string.Format(GetString("LblPageNumber.Content"), this.ViewModel.Page, this.ViewModel.MaxPage);
        }

        /// <summary>
        /// Pushes ViewModel.ZoomRatio to the zoom editor, the controller and both canvases.
        /// m_bShowZoom keeps the editor's change event from feeding the value back.
        /// </summary>
        private void ShowZoom()
        {
            m_bShowZoom = true;
            dxbedtZoomRatio.EditValue = this.ViewModel.ZoomRatio;
            m_oMLPrintPreviewController.UpdateZoomRatio();
            cnvFrontArea.ZoomRatio = this.ViewModel.ZoomRatio;
            cnvBackArea.ZoomRatio = this.ViewModel.ZoomRatio;
            m_bShowZoom = false;
        }

        /// <summary>
        /// Collects the work items for the current page, marks failure in bIsPrintOK, reports
        /// changes to the input file, and then either hides the preview or shows it through the
        /// controller. bCanMessage only controls whether the error dialogs appear.
        /// </summary>
        private void ShowPreview(bool bCanMessage = true)
        {
            // OKが現れるまで、OKが現れても他のファイルがNGの場合はNGとします。
            bool bIsPrintOK = true;
            // Stays null on the realtime path, which fills oPreviewWorkInfos directly.
            List<string[]> oPreviewDataRecords = null;
            List<PreviewWorkInfo> oPreviewWorkInfos = new List<PreviewWorkInfo>();

            PreviewDataParser oPreviewDataParser = Manager.Preview.PreviewDataParser;
            try
            {
                // A forced collection runs before the build, and the finally block runs another
                // after it.
                LibSystemResource.ExecuteGcCollectForced();

                // Realtime preview on a page that is not opened from data runs the realtime
                // preview through Manager. Error collection is switched off for that call and
                // switched back on in finally. A nonzero result counts as failure.
                if (this.ViewModel.PreviewType == EnumPreviewType.RealTime && this.ViewModel.IsRealtimeOpenPage == false)
                {
                    if (Manager.Error != null)
                        Manager.Error.AllowAddError = false;

                    if (Manager.Preview.OnExecuteRealtimePreview(out oPreviewWorkInfos) != 0)
                    {
                        bIsPrintOK = false;
                    }
                }
                else
                {
                    // Every other case reads the parsed records; without a parser there is nothing
                    // to show.
                    if (oPreviewDataParser == null)
                    {
                        bIsPrintOK = false;
                    }
                    else
                    {
                        oPreviewDataRecords = oPreviewDataParser.GetPreviewData();
                        // A null record list is a failure. An empty list is not: it leaves no work
                        // items, yet the preview still goes through the success path.
                        if (oPreviewDataRecords == null)
                        {
                            bIsPrintOK = false;
                            if (bCanMessage)
                                MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_ShowPreview), MessageBoxButton.OK, null, "#AppName#");
                        }
                        else
                        {
                            foreach (string[] sRecord in oPreviewDataRecords)
                            {
                                // The record's header gives the layout path and the optional
                                // global path.
                                RecordHead oRecordHead = new RecordHead(sRecord);

                                string sLayoutFilePath;
                                string sBodyLayoutFilePath;
                                string sBodyCodePage;
                                string sGlobalFilePath;
                                string sErrorMessage;

                                MLFile mLFile = null;
                                MLFile mLFile2 = null;

                                sLayoutFilePath = oRecordHead.LayoutFilePath;

                                // The temp-file relation is looked up for every record, even when
                                // the layout is already cached, because its paths feed the work
                                // item.
                                PreviewFileRelation previewFileRelation = oPreviewDataParser.GetTempFilePath(sLayoutFilePath);
                                // Only successful loads are cached, so a layout that failed to
                                // load is tried again on each later record that names it.
                                if (!m_oLoadedMLFiles.ContainsKey(sLayoutFilePath))
                                {
                                    if (previewFileRelation != null)
                                    {
                                        mLFile = LibFile.LoadMLFile(previewFileRelation.TemporaryFilePath, out sErrorMessage);
                                    }
                                    if (mLFile != null)
                                    {
                                        m_oLoadedMLFiles.Add(sLayoutFilePath, mLFile);
                                    }
                                }
                                else
                                {
                                    mLFile = m_oLoadedMLFiles[sLayoutFilePath];
                                }

                                // A missing layout or relation ends the loop after one message.
                                // Work items collected before it still reach UpdateInputItemFile.
                                if (mLFile == null || previewFileRelation == null)
                                {
                                    bIsPrintOK = false;

                                    if (bCanMessage)
                                    {
                                        MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_ShowPreview), MessageBoxButton.OK, null, "#AppName#");
                                    }
                                    break;
                                }

                                sBodyLayoutFilePath = previewFileRelation.BodyLayoutPath;
                                sBodyCodePage = previewFileRelation.BodyLayoutCodePage;

                                sGlobalFilePath = oRecordHead.GlobalFilePath;
                                // The global file is optional. When present, it is loaded through
                                // the same cache, and a failure stops the loop in the same way.
                                if (!string.IsNullOrEmpty(sGlobalFilePath))
                                {
                                    PreviewFileRelation globalPr = oPreviewDataParser.GetTempFilePath(sGlobalFilePath);
                                    if (!m_oLoadedMLFiles.ContainsKey(sGlobalFilePath))
                                    {
                                        if (globalPr != null)
                                        {
                                            mLFile2 = LibFile.LoadMLFile(globalPr.TemporaryFilePath, out sErrorMessage);
                                        }
                                        if (mLFile2 != null)
                                        {
                                            m_oLoadedMLFiles.Add(sGlobalFilePath, mLFile2);
                                        }
                                    }
                                    else
                                    {
                                        mLFile2 = m_oLoadedMLFiles[sGlobalFilePath];
                                    }

                                    if (mLFile2 == null)
                                    {
                                        bIsPrintOK = false;

                                        if (bCanMessage)
                                        {
                                            MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.E_ShowPreview), MessageBoxButton.OK, null, "#AppName#");
                                        }
                                        break;
                                    }
                                }

                                // Global stays null for records without a global path. Each record
                                // keeps its raw fields, for use by the controller.
                                PreviewWorkInfo oPreviewWorkInfo = new PreviewWorkInfo()
                                {
                                    Fields = sRecord,
                                    SortFilePath = previewFileRelation.SortFilePath,
                                    LayoutFilePath = sLayoutFilePath,
                                    BodyLayoutFilePath = sBodyLayoutFilePath,
                                    BodyLayoutCodePage = sBodyCodePage,
                                    Layout = mLFile,
                                    Global = mLFile2
                                };
                                oPreviewWorkInfos.Add(oPreviewWorkInfo);
                            }
                        }
                    }
                }

                // Called before the success check, so the input file change event can fire even
                // when the preview is then hidden.
                UpdateInputItemFile(oPreviewWorkInfos);

                // On failure, the preview, rotation button and cut-sorting grids are hidden, and
                // the realtime flag is reset so the next success does a full build.
                if (!bIsPrintOK)
                {
                    m_bIsCreateRealTimeDesignObject = false;
                    grdPreview.Visibility = Visibility.Hidden;
                    btnSheetRotation.Visibility = Visibility.Hidden;
                    grdCutSorting.Visibility = Visibility.Hidden;
                    return;
                }

                grdPreview.Visibility = Visibility.Visible;
                btnSheetRotation.Visibility = Visibility.Visible;
                // The incremental update is used only for realtime preview not opened from a page,
                // after a full build has already happened, and when the sheet is not a variable
                // label. Every other case rebuilds fully, and a realtime full build sets the flag.
                if (this.ViewModel.PreviewType == EnumPreviewType.RealTime && this.ViewModel.IsRealtimeOpenPage == false
                    && m_bIsCreateRealTimeDesignObject == true
                    && this.ViewModel.FrontViewModel.Settings.SheetSettings.IsVariableLabel == false)
                {
                    m_oMLPrintPreviewController.UpdateRealTimePreview(oPreviewWorkInfos);
                }
                else
                {
                    m_oMLPrintPreviewController.ShowPreview(oPreviewWorkInfos);
                    if (this.ViewModel.PreviewType == EnumPreviewType.RealTime && this.ViewModel.IsRealtimeOpenPage == false)
                    {
                        m_bIsCreateRealTimeDesignObject = true;
                    }
                }

                // The back grid follows the back view model's EnablePrintPreview.
                if (this.ViewModel.BackViewModel.EnablePrintPreview)
                {
                    grdBack.Visibility = Visibility.Visible;
                }
                else
                {
                    grdBack.Visibility = Visibility.Collapsed;
                }
                // Reapplies the rotation stored on the controller to the new content, then
                // refreshes the rotation button icon.
                this.m_oMLPrintPreviewController.SetSheetRotation(this.m_oMLPrintPreviewController.Rotation);
                imgSheetRotation.Source = this.m_oMLPrintPreviewController.GetSheetRotationImage();

                // The cut-sorting position is updated, and the controller's area is recomputed
                // after all visibility changes.
                UpdateCutSortingImage();
                m_oMLPrintPreviewController.UpdateArea();
            }
            finally
            {
                LibSystemResource.ExecuteGcCollectForced();
                // Restores error collection on every path, including failures and exceptions.
                if (Manager.Error != null)
                    Manager.Error.AllowAddError = true;
            }
        }

        /// <summary>
        /// カットソーティングイメージを更新します。
        /// </summary>
        private void UpdateCutSortingImage()
        {
            // The cut-sorting grid appears only when a parser exists and the controller reports
            // IsCut. It is pinned to the right edge of the visible viewport by a left margin; for
            // example, a viewport of 900 and a grid width of 120 give a margin of 780.
            if (Manager.Preview.PreviewDataParser != null && this.m_oMLPrintPreviewController.IsCut)
            {
                // カットソーティングイメージを表示する
                this.grdCutSorting.Visibility = Visibility.Visible;
                this.grdCutSorting.HorizontalAlignment = HorizontalAlignment.Left;
                this.grdCutSorting.Margin = new Thickness(this.scvArea.ViewportWidth - this.grdCutSorting.Width, 0, 0, 0);
            }
            else
            {
                // カットソーティングイメージを非表示にする
                this.grdCutSorting.Visibility = Visibility.Hidden;
                return;
            }
        }

        /// <summary>
        /// Like CreateImageCanvas, but it also forces rotation 0 and transparent backgrounds,
        /// decides on the back side by PrinterBothSide instead of EnablePrintPreview, writes image
        /// files through LibDesign at the given DPI, and restores the exact previous backgrounds.
        /// </summary>
        private void CreateCanvasAreaImage(string FrontSideImageFilePath, string BackSideImageFilePath, double DpiX, double DpiY, decimal SheetWidth, bool IsMirrorRotation, out Point FrontSheetPosPx, out Point BackSheetPosPx)
        {
            // The out values start at (0,0), which is what the caller gets for a side that is not
            // rendered.
            FrontSheetPosPx = new Point();
            BackSheetPosPx = new Point();

            EnumRotation eTempRotation = ViewModel.FrontViewModel.Settings.FrontDisplaySettings.SheetRotation;
            int iTempZoomRatio = ViewModel.ZoomRatio;
            bool bTempIsAutoZoom = ViewModel.IsAutoZoom;
            Brush tempFrontBackground = cnvFrontArea.Background;
            Brush tempBackBackground = cnvBackArea.Background;
            try
            {
                // The images are always produced unrotated; the saved rotation is written back in
                // finally.
                ViewModel.FrontViewModel.Settings.FrontDisplaySettings.SheetRotation = EnumRotation.Rotation0;
                ViewModel.IsAutoZoom = false;
                ViewModel.ZoomRatio = 100;
                cnvFrontArea.Background = Brushes.Transparent;
                cnvBackArea.Background = Brushes.Transparent;
                scvArea.VerticalAlignment = VerticalAlignment.Center;
                scvArea.HorizontalAlignment = HorizontalAlignment.Center;
                // Same sizing as CreateImageCanvas: each side gets its shapes rectangle plus 60,
                // widths are added, and the taller height is kept.
                Size oCanvasSize = new Size((60 + cnvFrontArea.ViewModel.ShapesPixelRect.Width) * 1, (60 + cnvFrontArea.ViewModel.ShapesPixelRect.Height) * 1);
                if (ViewModel.FrontViewModel.Settings.PrinterBothSide)
                {
                    oCanvasSize.Width += (60 + cnvBackArea.ViewModel.ShapesPixelRect.Width) * 1;
                    double dHeight = (60 + cnvBackArea.ViewModel.ShapesPixelRect.Height) * 1;
                    if (oCanvasSize.Height < dHeight)
                        oCanvasSize.Height = dHeight;
                }
                // With Rotation0, GetRotateSize returns the size unchanged.
                oCanvasSize = this.GetRotateSize(oCanvasSize, EnumRotation.Rotation0);

                scvArea.Width = oCanvasSize.Width;
                scvArea.Height = oCanvasSize.Height;
                scvArea.UpdateLayout();
                this.m_oMLPrintPreviewController.UpdateArea();

                Size oMarkSize = new Size(cnvFrontArea.ActualWidth, cnvFrontArea.ActualHeight);
                oMarkSize = this.GetRotateSize(oMarkSize, EnumRotation.Rotation0);
                // LibDesign writes the front PNG from the canvas and the front sheet, using the
                // DPI, sheet width and mirror flag, and returns the sheet's pixel position within
                // the image.
                LibDesign.CreateCanvasAreaImage(cnvFrontArea, ViewModel.FrontViewModel.Sheet, oMarkSize
                    , FrontSideImageFilePath, DpiX, DpiY, SheetWidth, IsMirrorRotation
                    , out FrontSheetPosPx);

                if (ViewModel.FrontViewModel.Settings.PrinterBothSide)
                {
                    Size oBackMarkSize = new Size(cnvBackArea.ActualWidth, cnvBackArea.ActualHeight);
                    oBackMarkSize = this.GetRotateSize(oBackMarkSize, EnumRotation.Rotation0);
                    LibDesign.CreateCanvasAreaImage(cnvBackArea, ViewModel.BackViewModel.Sheet, oBackMarkSize
                        , BackSideImageFilePath, DpiX, DpiY, SheetWidth, IsMirrorRotation
                        , out BackSheetPosPx);
                }
            }
            finally
            {
                // 変更したの回転と、ズームを戻す。
                ViewModel.FrontViewModel.Settings.FrontDisplaySettings.SheetRotation = eTempRotation;
                ViewModel.IsAutoZoom = bTempIsAutoZoom;
                if (!bTempIsAutoZoom)
                    ViewModel.ZoomRatio = iTempZoomRatio;

                cnvFrontArea.Background = tempFrontBackground;
                cnvBackArea.Background = tempBackBackground;

                m_oMLPrintPreviewController.UpdateArea();
                scvArea.Width = double.NaN;
                scvArea.Height = double.NaN;
                scvArea.VerticalAlignment = VerticalAlignment.Stretch;
                scvArea.HorizontalAlignment = HorizontalAlignment.Stretch;
                scvArea.UpdateLayout();
            }
        }

        /// <summary>
        /// 入力データファイルパスを更新します。
        /// </summary>
        /// <param name="oPreviewWorkInfos">プレビュー情報</param>
        private void UpdateInputItemFile(List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            // Only the first work item's path counts; a null or empty list gives an empty path.
            // The event fires only on a change, for example from "a" to "" when a preview produces
            // no items.
            string inputItemFilePath = string.Empty;
            if (oPreviewWorkInfos != null && 0 < oPreviewWorkInfos.Count)
            {
                inputItemFilePath = oPreviewWorkInfos[0].InputItemFilePath;
            }

            if (m_sInputItemFilePath != inputItemFilePath)
            {
                m_sInputItemFilePath = inputItemFilePath;

                // イベントを呼び出す
                if (OnInputItemFileChanged != null)
                {
                    OnInputItemFileChangedEventArgs eventArgs = new OnInputItemFileChangedEventArgs(m_sInputItemFilePath);
                    OnInputItemFileChanged(this, eventArgs);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignored while Refresh writes the view model. A Page change redraws the label and
        /// rebuilds the preview synchronously; MaxPage only redraws the label; IsAutoZoom goes to
        /// the controller; ZoomRatio reapplies the zoom. Other properties are ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.m_bDisablePropertyChanged)
                return;

            switch (e.PropertyName)
            {
                case "Page":
                    {
                        this.ShowPage();
                        this.ShowPreview();
                        break;
                    }
                case "MaxPage":
                    {
                        this.ShowPage();
                        break;
                    }
                case "IsAutoZoom":
                    {
                        this.m_oMLPrintPreviewController.CheckAutoZoom();
                        break;
                    }
                case "ZoomRatio":
                    {
                        this.ShowZoom();
                        break;
                    }
            }
        }

        /// <summary>
        /// Skips programmatic edits made by ShowZoom and empty values. Text that does not parse
        /// becomes -1, and that value is still passed to UpdateZoom.
        /// </summary>
        private void dxbedtZoomRatio_EditValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_bShowZoom || dxbedtZoomRatio.EditValue == null || dxbedtZoomRatio.EditValue.ToString().Length <= 0)
                return;

            int iRatio = LibString.ToInt(dxbedtZoomRatio.EditValue.ToString(), -1);
            Manager.Preview.UpdateZoom(iRatio);
        }

        /// <summary>
        /// Any size change recomputes the preview area. The cut-sorting margin depends on the
        /// viewport width, so it is updated only when the width changes.
        /// </summary>
        private void scvArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.m_oMLPrintPreviewController.UpdateArea();
            if (e.WidthChanged)
            {
                this.UpdateCutSortingImage();
            }
        }

        /// <summary>
        /// Scrolling changes the viewport, so the cut-sorting grid is repositioned.
        /// </summary>
        private void scvArea_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // カットソーティングイメージを更新
            this.UpdateCutSortingImage();
        }

        /// <summary>
        /// Ctrl plus the wheel changes zoom in steps of 10; for example, 100 becomes 110 on scroll
        /// up and 90 on scroll down. The event is marked handled only when UpdateZoom returns true;
        /// otherwise, and whenever Ctrl is not held, the scroll viewer scrolls as usual.
        /// </summary>
        private void scvArea_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (LibUI.HasModifierKeys(System.Windows.Input.ModifierKeys.Control))
            {
                if (0 < e.Delta)
                {
                    int iZoomRatio = this.ViewModel.ZoomRatio + 10;
                    if (Manager.Preview.UpdateZoom(iZoomRatio))
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    int iZoomRatio = this.ViewModel.ZoomRatio - 10;
                    if (Manager.Preview.UpdateZoom(iZoomRatio))
                    {
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Rotates the preview through the controller, refreshes the button icon, repositions the
        /// cut-sorting grid and then raises OnSheetRotated with empty arguments.
        /// </summary>
        private void btnRotate_Click(object sender, RoutedEventArgs e)
        {
            // プレビューを回転する。
            this.m_oMLPrintPreviewController.PreviewRotate();
            imgSheetRotation.Source = this.m_oMLPrintPreviewController.GetSheetRotationImage();

            // カットソーティング部分を回転
            this.UpdateCutSortingImage();

            if (OnSheetRotated != null)
                OnSheetRotated(this, new EventArgs());
        }
    }
}
