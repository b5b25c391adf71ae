/*
 * Renders one text object of a design as a WPF shape in the editor, and builds a separate element
 * for printing it. Show is the central routine: it configures ctlCustomText from the Windows,
 * printer or Windows GDI font settings through TextShapeDrawing, sizes canvas1, border1 and
 * cnvBackGround, picks colors, builds the area brush through CreateBrush, and then refreshes
 * overlays, resize handles and the vertical print position. OnRefresh, OnPlaced, OnPrinterChanged
 * and the two PropertyChanged handlers all drive Show; the handlers are attached in OnPlaced and
 * TextShape_Loaded and detached in TextShape_Unloaded. m_bCanShowPropertyChanged is cleared around
 * internal DotSize writes, so the handlers ignore the notifications those writes raise.
 * GetPrintUIElement builds a temporary shape, renders it once, and hands out its parts as vector
 * content or as a bitmap image.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using SD = System.Drawing;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class TextShape : AreaShapeBase
    {
        #region コンストラクター

        /// <summary>
        /// Creates the one lock object shared by every instance. The editing constructor holds it
        /// while InitializeComponent loads the XAML, so that step never runs for two instances at
        /// the same time.
        /// </summary>
        static TextShape()
        {
            m_oLockObject = new object();
        }

        /// <summary>
        /// デザイン印刷用コンストラクター
        /// </summary>
        public TextShape()
            : base(EnumShapeType.Text, null, null, EnumEffectType.None)
        {
        }

        /// <summary>
        /// デザインの編集時使用するコンストラクター
        /// </summary>
        /// <param name="oTextViewModel"></param>
        /// <param name="oViewModel"></param>
        /// <param name="oEffectType"></param>
        public TextShape(TextViewModelBase oTextViewModel, DesignViewModelBase oViewModel, EnumEffectType oEffectType = EnumEffectType.None)
            : base(EnumShapeType.Text, oTextViewModel, oViewModel, oEffectType)
        {
            lock (m_oLockObject)
            {
                // InitializeComponent creates the named parts (ctlCustomText, canvas1, border1,
                // cnvBackGround, the transforms). Everything below and every Show call depends on
                // it having run.
                InitializeComponent();
            }

            // Merges the shared shape strings and then the text-shape strings into this control's
            // resources. With WPF merged dictionaries the one added later wins on a duplicate key.
            // GetString("Error.Text"), used in Show and CreateBrush, reads from these resources.
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/MLCommon;component/Common/Design/UI/View/Shapes/ShapeBaseString.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/MLCommon;component/Common/Design/UI/View/Shapes/TextShapeString.xaml", UriKind.Relative) });

            // A printer font cannot stay selected when the device is a color printer. The data
            // object itself is switched to a Windows font with default settings, so the change
            // stays in the model and not just in this view. It happens before any PropertyChanged
            // handler is attached here, so no refresh is triggered by it.
            if (oTextViewModel.MyData.FontType == EnumFontType.Printer && oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                oTextViewModel.MyData.FontType = EnumFontType.Windows;
                oTextViewModel.MyData.FontTypeSettings = Design.Data.WindowsFontSettings.CreateDefaultDataInstance();
            }

            // m_bReverse starts false, so the first Show passes bBack to ShowOverlay only if that
            // pass itself needs real-time rendering.
            m_bReverse = false;
            m_oColor = Colors.Black;
            // Capability flags read by the base shape: variables may be dropped on the text, and
            // it may be moved horizontally and rotated.
            this.CanDropVariable = true;
            this.CanMoveX = true;
            this.CanRotate = true;

            // Fills in missing colors: black text, transparent line and background. OnPlaced and
            // TextShape_Loaded subscribe to these three objects and Show reads their PrintColor,
            // so none of them may be null.
            if (oTextViewModel.MyData.ForeGroundColor == null) { oTextViewModel.MyData.ForeGroundColor = new ObjectColorSettings(Colors.Black); }
            if (oTextViewModel.MyData.LineColor == null) { oTextViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Transparent); }
            if (oTextViewModel.MyData.BackGroundColor == null) { oTextViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent); }
        }

        #endregion // コンストラクター

        #region 内部変数

        /// <summary>
        /// While true, ShowSelectedAdorner returns without drawing the selection adorner. The value
        /// is also passed to the render-error status and color-status calls in Show.
        /// </summary>
        public bool IsEditing;
        /// <summary>
        /// Line or text color chosen by the last Show. It feeds the reverse overlay,
        /// GetIntersectReverse and CreateBrush.
        /// </summary>
        private Color m_oColor;
        /// <summary>
        /// Background ("off") color chosen by the last Show. It is used as the reverse-overlay off
        /// color and as the brush background except on Telrivia printers.
        /// </summary>
        private Color m_oOffColor;
        /// <summary>
        /// Holds the real-time render flag from the previous Show. The next Show passes bBack as
        /// true when either that flag or the new one is set, so back objects are redrawn once more
        /// on the pass that turns the flag off. TextShape_Loaded also forces a refresh when it is
        /// set.
        /// </summary>
        private bool m_bReverse;
        /// <summary>
        /// The font settings object this shape is currently subscribed to. It is kept so the
        /// handler can be detached from the old instance when FontTypeSettings is replaced or the
        /// control unloads.
        /// </summary>
        private MLDataBase m_oFontTypeSettings;
        /// <summary>
        /// Brush built by CreateBrush from the text drawing. SetRenderErrorStatus sets it to null,
        /// and GetAreaShapeBrush returns it only while the object is enabled.
        /// </summary>
        private Brush m_oBrush;
        /// <summary>
        /// Foreground and background colors that m_oBrush was last built with. CreateBrush compares
        /// against them to skip rebuilding when only overlays are refreshed.
        /// </summary>
        private Color m_oBrushColor;
        private Color m_oBrushOffColor;
        private static readonly object m_oLockObject;
        /// <summary>
        /// Set by GetPrintUIElement on its temporary shape. Show then rethrows rendering exceptions
        /// instead of switching to the on-screen error state.
        /// </summary>
        protected bool m_bIsPrintUIElement = false;
        /// <summary>
        /// Cleared only for the length of an internal DotSize assignment. Both PropertyChanged
        /// handlers return at once while it is false, so size notifications caused by Show or
        /// SetRenderErrorStatus do not start another Show.
        /// </summary>
        [NonSerialized]
        protected bool m_bCanShowPropertyChanged = true;

        #endregion // 内部変数

        #region プロパティ

        public TextViewModelBase ViewModel
        {
            // Null whenever DataContext is not a TextViewModelBase. Most members below dereference
            // it without checking.
            get { return this.DataContext as TextViewModelBase; }
        }

        public override bool IsEnableObject
        {
            get
            {
                // True in edit mode or when the data allows preview. When false, GetAreaShapeBrush
                // returns null, border1 is hidden and the background brush is removed in Show.
                return (ViewModel.IsEditMode || ViewModel.MyData.CanPreview);
            }
        }

        public bool CanEditText
        {
            get { return ViewModel.MyData.CanEditText; }
        }

        public string EditText
        {
            // EditText is a direct pass-through to the data's PasteText; nothing is cached here.
            get { return ViewModel.MyData.PasteText; }
            set { ViewModel.MyData.PasteText = value; }
        }

        public int PrinterVerticalWidth
        {
            get
            {
                // Returns 0 when there is no view model or printer, when the font type is not
                // Printer, when the printer lists no font with a matching model name, or when the
                // settings are not PrinterFontSettings. Otherwise the printer font settings
                // compute the real vertical width for the matched font.
                int nPrinterVerticalWidth = 0;

                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    return nPrinterVerticalWidth;
                }

                if (ViewModel.MyData.FontType == EnumFontType.Printer)
                {
                    // The printer font is found by comparing each listed font's model with the
                    // data's FontName; the first match is used.
                    Font oPrinterFont = this.m_oViewModel.Printer.PrinterInfo.Fonts.Where(
                        oFont => oFont.FontBasic.Model == ViewModel.MyData.FontName.ToString()).FirstOrDefault();

                    if (oPrinterFont != null)
                    {
                        PrinterFontSettings oFontTypeSettings = ViewModel.MyData.FontTypeSettings as PrinterFontSettings;
                        if (oFontTypeSettings == null)
                        {
                            return nPrinterVerticalWidth;
                        }

                        nPrinterVerticalWidth = oFontTypeSettings.GetVerticalFontRealWidth(oPrinterFont);
                    }
                }

                return nPrinterVerticalWidth;
            }
        }

        public override int DotX
        {
            get
            {
                int nDotX = base.DotX;

                // Only vertical printer-font text is shifted, and only along the axis the rotation
                // maps to X. For example, base.DotX 100 with an offset of 30 gives 70 at 0° and
                // 130 at 180°. At 90° and 270° X stays unchanged and DotY takes the shift.
                if (ViewModel.MyData.FontType == EnumFontType.Printer && IsVerticalLine())
                {
                    int nDotXOffset = this.DotXOffset;
                    switch (this.Rotation)
                    {
                        case EnumRotation.Rotation0:
                            nDotX = base.DotX - nDotXOffset;
                            break;
                        case EnumRotation.Rotation90:
                            break;
                        case EnumRotation.Rotation180:
                            nDotX = base.DotX + nDotXOffset;
                            break;
                        case EnumRotation.Rotation270:
                            break;
                    }
                }

                return nDotX;
            }
        }

        public override int DotXOffset
        {
            get
            {
                // Offset is the area width minus the real vertical width of the printer font. For
                // example, an area width of 80 and a vertical width of 50 give 30. When
                // PrinterVerticalWidth falls back to 0, the offset equals the whole area width.
                if (ViewModel.MyData.FontType == EnumFontType.Printer && IsVerticalLine())
                {
                    return ViewModel.MyData.AreaShapeWidth - this.PrinterVerticalWidth;
                }

                return 0;
            }
        }

        public override int DotY
        {
            get
            {
                int nDotY = base.DotY;

                // Mirror of DotX for the quarter turns. With base.DotY 200 and an offset of 30,
                // the result is 230 at 90° and 170 at 270°. At 0° and 180° Y is unchanged.
                if (ViewModel.MyData.FontType == EnumFontType.Printer && IsVerticalLine())
                {
                    int nDotXOffset = this.DotXOffset;
                    switch (this.Rotation)
                    {
                        case EnumRotation.Rotation0:
                            break;
                        case EnumRotation.Rotation90:
                            nDotY = base.DotY + nDotXOffset;
                            break;
                        case EnumRotation.Rotation180:
                            break;
                        case EnumRotation.Rotation270:
                            nDotY = base.DotY - nDotXOffset;
                            break;
                    }
                }

                return nDotY;
            }
        }

        private bool IsRenderedDisplayResolution
        {
            get
            {
                // True for printer font settings or a color-printer device. Show then keeps the
                // text scale at 1.0 instead of deriving it from Dpm, and the Windows and GDI
                // parameter setters receive the same flag.
                if (ViewModel.MyData.FontTypeSettings is PrinterFontSettings)
                {
                    return true;
                }

                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// プリント用のUIElementを取得する。
        /// </summary>
        /// <returns></returns>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Data.Text ObjectData, double dDpi, Input.EnumWindowsFontPrintType eWindowsFontPrintType, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // Builds a throwaway editing shape around a new view model for the given data. It is
            // disposed when this block ends, after its background canvas and border have been
            // moved into the grid that is handed out.
            using (TextShape oPrintUI = new TextShape(new TextViewModelBase(ObjectData), oDesignViewModel, EnumEffectType.None))
            {
                bool bIsBmp = (eWindowsFontPrintType == Input.EnumWindowsFontPrintType.Bitmap);
                // Set before OnRefresh, so any failure in Show is rethrown to the caller instead
                // of being shown as a render-error state.
                oPrintUI.m_bIsPrintUIElement = true;
                // Places the shape at the origin with the data's own rectangle and rotation, then
                // renders it once through OnRefresh and Show.
                oPrintUI.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oPrintUI.OnRefresh();

                // The relative place is taken while the shape still owns its parts and transforms,
                // before anything is detached below.
                oRelativeShapePlace = oPrintUI.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);
                Grid oCanvasGrid = new Grid()
                {
                    Height = oPrintUI.Height,
                    Width = oPrintUI.Width
                };
                oCanvasGrid.BeginInit();
                // Empties the shape's content collection before cnvBackGround and border1 are
                // added to the new grid, since a WPF element can have only one parent panel at a
                // time.
                oPrintUI.ShapeContents.Clear();
                oCanvasGrid.Children.Add(oPrintUI.cnvBackGround);
                oCanvasGrid.Children.Add(oPrintUI.border1);

                // Copies the shape's own layout and render transforms into groups. The render
                // group then gets a 180° turn for a rotated sheet and a horizontal flip for a
                // mirrored one, applied in that order after the shape's transform.
                TransformGroup oLayoutTransform = new TransformGroup();
                if (oPrintUI.LayoutTransform != null)
                {
                    oLayoutTransform.Children.Add(oPrintUI.LayoutTransform);
                }

                TransformGroup oRenderTransform = new TransformGroup();
                if (oPrintUI.RenderTransform != null)
                {
                    oRenderTransform.Children.Add(oPrintUI.RenderTransform);
                }

                if (bIsSheetRotated)
                {
                    oRenderTransform.Children.Add(new RotateTransform(180));
                }

                if (bIsMirrorRotated)
                {
                    oRenderTransform.Children.Add(new ScaleTransform(-1, 1));
                }

                // In the vector case the transforms go straight onto the grid. In the bitmap case
                // the grid is rendered untransformed and the same groups are put on the image grid
                // instead, so the bitmap captures the text upright.
                if (!bIsBmp)
                {
                    oCanvasGrid.LayoutTransform = oLayoutTransform;
                    oCanvasGrid.RenderTransform = oRenderTransform;
                }

                oCanvasGrid.EndInit();

                // BMP印刷の場合、下付きの文字が消えないようにCanvas上にこのShapeを配置し、指定DPIで拡大してビットマップ化する。
                if (bIsBmp)
                {
                    // Bitmap printing: the grid is placed on a root canvas with the same
                    // background, so that subscript glyphs below the baseline are still captured.
                    Grid oTextGrid = oCanvasGrid;
                    SolidColorBrush cnvBackGroundBrush = (SolidColorBrush)oPrintUI.cnvBackGround.Background;
                    Canvas oRootCanvas = new Canvas()
                    {
                        Background = cnvBackGroundBrush,
                        Height = oTextGrid.Height,
                        MaxHeight = oTextGrid.Height,
                        Width = oTextGrid.Width,
                        MaxWidth = oTextGrid.Width,
                    };

                    oRootCanvas.BeginInit();
                    Canvas.SetTop(oTextGrid, 0);
                    Canvas.SetLeft(oTextGrid, 0);
                    oRootCanvas.Children.Add(oTextGrid);
                    oRootCanvas.EndInit();

                    // Measure and Arrange are needed because the canvas is not hosted in a window;
                    // without a layout pass it would have no size and would render nothing into
                    // the bitmap.
                    Size oPageSize = new Size(oRootCanvas.Width, oRootCanvas.Height);
                    oRootCanvas.Measure(oPageSize);
                    oRootCanvas.Arrange(new Rect(oPageSize));

                    // Pixel size is the layout size scaled from 96 dpi to the target dpi. For
                    // example, 300 dpi gives a scale of 3.125, so a width of 100 becomes 312.5 and
                    // rounds away from zero to 313 pixels.
                    double nScale = dDpi / 96;
                    int nBmpWidth = (int)Math.Round(oTextGrid.Width * nScale, 0, MidpointRounding.AwayFromZero);
                    int nBmpHeight = (int)Math.Round(oTextGrid.Height * nScale, 0, MidpointRounding.AwayFromZero);
                    RenderTargetBitmap i_bmp = new RenderTargetBitmap(nBmpWidth, nBmpHeight, dDpi, dDpi, PixelFormats.Pbgra32);
                    i_bmp.Render(oRootCanvas); // BMPデータを作設定

                    using (MemoryStream memStream = new MemoryStream())
                    {
                        // PNG形式でデータを保存
                        PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                        // The rendered frame is encoded as PNG into memory and then loaded as a
                        // System.Drawing bitmap.
                        pngEncoder.Frames.Add(BitmapFrame.Create(i_bmp));
                        pngEncoder.Save(memStream);

                        // PNG形式のデータからBitmapを作成
                        using (SD.Bitmap finalBitmap = new SD.Bitmap(memStream))
                        {
                            var newGrid = new Grid()
                            {
                                Height = oTextGrid.Height,
                                Width = oTextGrid.Width,
                            };
                            newGrid.BeginInit();

                            // The image is sized to the rounded layout size, not the pixel size,
                            // so the high-dpi bitmap occupies the same layout area as the vector
                            // text would.
                            Image oImage4Print = new Image()
                            {
                                Height = Math.Round(oTextGrid.Height, 0, MidpointRounding.AwayFromZero),
                                Width = Math.Round(oTextGrid.Width, 0, MidpointRounding.AwayFromZero),
                            };

                            BitmapSource imgSource = null;
                            using (MemoryStream imgStream = new MemoryStream())
                            {
                                // The bitmap is saved back to PNG in a second stream and decoded
                                // with OnLoad caching. OnLoad reads all pixels at once, so the
                                // stream can be disposed when the using block ends.
                                finalBitmap.Save(imgStream, ImageFormat.Png);

                                // メモリストリームを始点に戻す
                                imgStream.Seek(0, SeekOrigin.Begin);

                                imgSource = BitmapFrame.Create(imgStream,
                                                                  BitmapCreateOptions.None,
                                                                  BitmapCacheOption.OnLoad);
                            }
                            BitmapFrame image = BitmapFrame.Create(imgSource);

                            oImage4Print.Source = image;
                            newGrid.Children.Add(oImage4Print);

                            // The layout and render transforms built above are applied to the
                            // image grid, so the bitmap gets the same rotation and mirroring as
                            // the vector path.
                            newGrid.LayoutTransform = oLayoutTransform;
                            newGrid.RenderTransform = oRenderTransform;

                            newGrid.EndInit();
                            oUI = newGrid;
                        }
                    }
                }
                else
                {
                    // Vector printing hands out the transformed grid holding the shape's own
                    // background canvas and border.
                    oUI = oCanvasGrid;
                }
            }
        }


        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // Clears the clip and both red overlays first, so every call rebuilds overlay state
            // from scratch.
            this.Clip = null;
            base.HideRedOverlay();
            base.HideRedErrorOverlay();
            Geometry oNormalClipPath;
            Geometry oReverseClipPath;
            Geometry oRedClipPath;
            Geometry oRedErrorClipPath;
            Geometry oDisplayClipPath;
            // The base shape supplies five clip geometries: normal, reverse, red, red-error and
            // display. Any of them may be null, and the red branches below check for that.
            base.GetOverlayClip(out oNormalClipPath, out oReverseClipPath, out oRedClipPath, out oRedErrorClipPath, out oDisplayClipPath);

            // For reverse print color, an enabled object draws the reverse overlay in the current
            // color and off color and hides border1. A disabled object only collapses an existing
            // reverse shape. Any other print color clips the shape to the normal path.
            if (this.ObjectData.PrintColor == EnumPrintColor.Reverse)
            {
                if (this.IsEnableObject)
                {
                    base.ShowReverseOverlay(bBack, bFrontReverse, m_oColor, m_oOffColor, oReverseClipPath);
                    this.border1.Visibility = Visibility.Hidden;
                }
                else if (m_oReverseShape != null)
                {
                    m_oReverseShape.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.Clip = oNormalClipPath;
            }

            // REDオーバーレイの描画
            if (this.m_oEffectType != EnumEffectType.Red)
            {
                if (oRedClipPath == null)
                {
                    this.HideRedOverlay();
                }
                else if (oNormalClipPath == null)
                {
                    this.ShowRedOverlay(oRedClipPath);
                }
                else
                {
                    PathGeometry mergeredClipPath = Geometry.Combine(oNormalClipPath, oRedClipPath, GeometryCombineMode.Intersect, null);
                    this.ShowRedOverlay(mergeredClipPath);
                }

                if (oRedErrorClipPath == null)
                {
                    this.HideRedErrorOverlay();
                }
                else if (oNormalClipPath == null)
                {
                    this.ShowRedErrorOverlay(oRedErrorClipPath);
                }
                else
                {
                    PathGeometry mergeredClipPath = Geometry.Combine(oNormalClipPath, oRedErrorClipPath, GeometryCombineMode.Intersect, null);
                    this.ShowRedErrorOverlay(mergeredClipPath);
                }
            }

            // 着色プリンターで編集モード以外の時、表示用のClipを設定する
            if (this.ObjectViewModel.IsEditMode == false && m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                this.Clip = oDisplayClipPath;
            }

            // Back objects and front reverse objects are redrawn only when the caller asks for
            // them.
            if (bBack)
            {
                base.ShowBackObjectsOverlay();
            }

            if (bFrontReverse)
            {
                base.ShowFrontReverseObjects();
            }
        }

        public override System.Windows.Media.Brush GetAreaShapeBrush()
        {
            // A disabled object contributes no brush. An enabled one returns m_oBrush, which is
            // still null before the first CreateBrush or after SetRenderErrorStatus.
            if (this.IsEnableObject == false)
            {
                return null;
            }

            return m_oBrush;
        }

        /// <summary>
        /// 文字の枠罫線無しのDrawingGroupを取得する。
        /// </summary>
        /// <param name="oDrawingBorder"></param>
        /// <returns></returns>
        public DrawingGroup GetTextDrawingWithoutBorder(out DrawingGroup oDrawingBorder)
        {
            // 枠罫線のDrawingを取り出しておく。
            oDrawingBorder = VisualTreeHelper.GetDrawing(border1);

            // 内部の文字のDrawingGroupを取り出して、枠罫線のDrawingを削除する。
            DrawingBrush oVisualBrush = this.GetAreaShapeBrush() as DrawingBrush;
            // Returns null when there is no brush, when the brush is not a DrawingBrush, or when
            // its drawing is not a DrawingGroup. oDrawingBorder is set in every case.
            if (oVisualBrush == null)
            {
                return null;
            }
            DrawingGroup oDrawingGroup = oVisualBrush.Drawing as DrawingGroup;
            if (oDrawingGroup == null)
            {
                return null;
            }

            // 枠罫のDrawingを削除する。
            // 枠罫線のDrawingはGeometryDrawing型かつ、Penが設定されていることがわかっているので、それで判断して削除する。
            System.Windows.Media.Drawing oDeleteDrawing = null;
            // Only the first GeometryDrawing that has a pen is taken as the border. The search
            // stops there, and the removal happens after the loop so the collection is not changed
            // while it is being enumerated.
            foreach (System.Windows.Media.Drawing oDrawing in oDrawingGroup.Children)
            {
                if (oDrawing is GeometryDrawing)
                {
                    if ((oDrawing as GeometryDrawing).Pen != null)
                    {
                        oDeleteDrawing = oDrawing;
                        break;
                    }
                }
            }
            if (oDeleteDrawing != null)
            {
                // The group comes from the brush itself, so removing the child changes that
                // brush's drawing.
                oDrawingGroup.Children.Remove(oDeleteDrawing);
            }

            return oDrawingGroup;
        }

        public override void OnRefresh()
        {
            // A full redraw with no height or width change, so no font fitting runs.
            this.Show(false, false, m_oViewModel.Dpm, true, true);
        }

        protected override void OnPrinterChanged()
        {
            // Redraws only when a printer is present, because Show reads the printer's code page
            // and fonts; the base handler runs in either case.
            if (this.m_oViewModel != null && this.m_oViewModel.Printer != null)
            {
                this.Show(false, false, m_oViewModel.Dpm, true, true);
            }
            base.OnPrinterChanged();
        }

        public override void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle)
        {
            // No selection adorner is drawn while the text is being edited.
            if (IsEditing)
            {
                return;
            }

            base.ShowSelectedAdorner(nScale, eRotation, eHandle);
            // After the base draws the adorner, its print-position marker is moved for vertical
            // printer-font text.
            this.UpdateSelectedAdornerPosition();
        }

        protected override void OnPlaced(bool bCreatingNew)
        {
            // Handlers are detached before Show and attached again after it, so notifications
            // raised while Show resizes or refits the font are not handled. Removing first also
            // keeps them from being attached twice, since -= with a new delegate removes one with
            // the same target and method.
            ViewModel.MyData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            ViewModel.MyData.ForeGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.LineColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            Show(false, false, m_oViewModel.Dpm, true, true);
            ViewModel.MyData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            ViewModel.MyData.ForeGroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.LineColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
        }

        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
        {
            // oColor is always set to m_oColor. The rectangle is non-empty only for reverse print
            // color. For example, a base rectangle from 0 to 100 and a DotRect from 50 to 150 give
            // 50 to 100 and true.
            oColor = m_oColor;

            if (ViewModel.MyData.PrintColor != EnumPrintColor.Reverse)
            {
                oIntersectRect = IntRect.Empty;
                return false;
            }

            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return oIntersectRect.IsEmpty == false;
        }

        public override void Dispose()
        {
            // Adds nothing beyond the base disposal.
            base.Dispose();
        }

        protected override void IsRefreshSape(string sPropertyName, out bool bIsRefreshShape, out bool bIsRefreshOverlay)
        {
            // Shapeを更新しない項目はここで更新しない事を明示する。
            // その他のケースはこのメソッドの呼び出し元で記述する
            base.IsRefreshSape(sPropertyName, out bIsRefreshShape, out bIsRefreshOverlay);

            // The three color properties need only an overlay redraw and no shape rebuild. Show
            // then calls CreateBrush with bIsRefreshShape false, and the brush is rebuilt only if
            // the resulting colors differ. Other property names keep the base's answer.
            switch (sPropertyName)
            {
                case "ForeGroundColor":
                    bIsRefreshShape = false;
                    bIsRefreshOverlay = true;
                    break;

                case "BackGroundColor":
                    bIsRefreshShape = false;
                    bIsRefreshOverlay = true;
                    break;

                case "LineColor":
                    bIsRefreshShape = false;
                    bIsRefreshOverlay = true;
                    break;
            }
        }

        protected override void ClearRenderErrorStatus(bool bIsEditing)
        {
            base.ClearRenderErrorStatus(bIsEditing);
            // Shows the text control again after SetRenderErrorStatus collapsed it.
            this.ctlCustomText.Visibility = Visibility.Visible;
        }

        protected override void SetRenderErrorStatus(Exception oException)
        {
            base.SetRenderErrorStatus(oException);

            // Hides the text and, for text without an area definition, shrinks canvas1, border1
            // and cnvBackGround to a default IntSize. DotSize is written inside the guard so the
            // handlers ignore the resulting notification.
            this.ctlCustomText.Visibility = Visibility.Collapsed;
            // Both steps swallow every exception, so setting the error state from Show's catch
            // block cannot throw again.
            try
            {
                if (ViewModel.MyData.HasAreaDefinition == false)
                {
                    IntSize oTextSizeDot = new IntSize();
                    this.canvas1.Height = oTextSizeDot.Height;
                    this.canvas1.Width = oTextSizeDot.Width;
                    this.border1.Height = oTextSizeDot.Height;
                    this.border1.Width = oTextSizeDot.Width;
                    this.cnvBackGround.Height = oTextSizeDot.Height;
                    this.cnvBackGround.Width = oTextSizeDot.Width;
                    m_bCanShowPropertyChanged = false;
                    this.DotSize = oTextSizeDot;
                    m_bCanShowPropertyChanged = true;
                }
            }
            catch
            {
            }
            try
            {
                // Drops the brush so GetAreaShapeBrush returns null, then redraws overlays
                // including back and front reverse objects.
                m_oBrush = null;
                this.ShowOverlay(true, true);
            }
            catch
            {
            }
        }

        private void UpdateResizeHandle()
        {
            Data.Text oData = ViewModel.MyData;

            // Nothing changes when the base does not allow handle updates; the handle then keeps
            // its previous value.
            if (CanUpdateSelectedHandle == false)
            {
                return;
            }

            // Printer fonts get every handle. For GDI and Windows fonts at angle 0, fixed width
            // gives every handle. Auto width allows only the dimension that sets font height:
            // Height for horizontal text, and Width for vertical Windows text. A non-zero angle
            // gives no handles. Windows text with an area definition always gets every handle.
            switch (oData.FontType)
            {
                case EnumFontType.Printer:
                    ResizeHandle = EnumResizeHandle.All;
                    break;

                case EnumFontType.WindowsGDI:
                    if (oData.FontTypeSettings is Design.Data.WindowsFontGDISettings oWindowsGDI
                        && oWindowsGDI != null)
                    {
                        if (oWindowsGDI.Angle == 0)
                        {
                            if (oWindowsGDI.IsAutoFontWidth)
                            {
                                ResizeHandle = EnumResizeHandle.Height;
                            }
                            else
                            {
                                ResizeHandle = EnumResizeHandle.All;
                            }
                        }
                        else
                        {
                            ResizeHandle = EnumResizeHandle.None;
                        }
                    }
                    break;
                
                case EnumFontType.Windows:
                    if (oData.HasAreaDefinition)
                    {
                        ResizeHandle = EnumResizeHandle.All;
                    }
                    else if (oData.FontTypeSettings is Design.Data.WindowsFontSettings oWindows
                        && oWindows != null)
                    {
                        if (oWindows.Angle == 0)
                        {
                            if (oWindows.IsAutoFontWidth)
                            {
                                //縦向き
                                if (oWindows.IsVertical)
                                {
                                    ResizeHandle = EnumResizeHandle.Width;
                                }
                                else
                                {
                                    ResizeHandle = EnumResizeHandle.Height;
                                }
                            }
                            else
                            {
                                ResizeHandle = EnumResizeHandle.All;
                            }
                        }
                        else
                        {
                            ResizeHandle = EnumResizeHandle.None;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 縦書き時の印刷位置を更新する
        /// </summary> 
        private void UpdateVerticalLinePrintPosition()
        {
            // Recomputes DotX and DotY, which include the vertical printer-font offset, and moves
            // the adorner marker only when an adorner exists.
            this.UpdateDotX();
            this.UpdateDotY();
            if (this.m_oSelectedAdorner != null)
            {
                this.UpdateSelectedAdornerPosition();
            }
        }

        private void UpdateSelectedAdornerPosition()
        {
            // For vertical printer-font text the marker goes to the pixel form of DotXOffset, for
            // example 30 dots converted to pixels. Otherwise it sits at the origin. The adorner is
            // used without a null check, so callers must ensure it exists.
            if (ViewModel.MyData.FontType == EnumFontType.Printer && IsVerticalLine())
            {
                Point oTargetPoint = new Point(this.GetPixelX(this.DotXOffset), 0);
                m_oSelectedAdorner.UpdatePrintPosition(oTargetPoint);
                return;
            }

            m_oSelectedAdorner.UpdatePrintPosition(new Point(0, 0));
        }

        /// <summary>
        /// Windows Fontのテキスト用のコントロールの設定
        /// </summary>
        private void SetWindowsFontParameter(Data.Text oText, Printer.Printer oPrinter)
        {
            // Without a font name the text control keeps its previous settings.
            if (string.IsNullOrEmpty(ViewModel.MyData.FontName))
            {
                return;
            }

            FontFamily oFontFamily;
            // If the display data parses, the chosen font family is used; otherwise the design
            // typeface is used so that the substitute text can still be drawn.
            if (ViewModel.TryParseDisplayData(out string oTextData, out string oPitchData))
            {
                // 文字種類が選択されている場合
                oFontFamily = new FontFamily(ViewModel.MyData.FontName);  // 文字種類名をFontFamilyに変換
            }
            else
            {
                // （文字種類が選択されていない場合は、デザイン用のフォントを利用する）
                oFontFamily = new FontFamily(App.Data.WindowsFontTypeFaces.GetInstance().DesignTypeface.FontFamilyName);
            }

            TextDrawingParam oTextDrawingParam = new TextDrawingParam();
            oTextDrawingParam.IsHandleException = false;
            // TextShapeDrawing fills oTextDrawingParam, and every field is then copied to
            // ctlCustomText. The flags set to false afterwards select WPF drawing with no
            // compatibility, multilingual, scalable or proportional handling.
            TextShapeDrawing.SetWindowsFontParameter(oFontFamily, oText, oPrinter, oTextDrawingParam, this.IsRenderedDisplayResolution);

            ctlCustomText.IsPrinterFont = oTextDrawingParam.IsPrinterFont;
            ctlCustomText.IsMultiBytePrinterFont = oTextDrawingParam.IsMultiBytePrinterFont;
            ctlCustomText.FontFamilySource = oTextDrawingParam.FontFamilySource;
            ctlCustomText.Win32FamilyName = oTextDrawingParam.Win32FamilyName;
            ctlCustomText.FontFamily = oTextDrawingParam.FontFamily;
            ctlCustomText.FontStyle = oTextDrawingParam.FontStyle;
            ctlCustomText.FontWeight = oTextDrawingParam.FontWeight;
            ctlCustomText.FontStretch = oTextDrawingParam.FontStretch;
            ctlCustomText.FontSize = oTextDrawingParam.FontSize;
            ctlCustomText.FontWidth = oTextDrawingParam.FontWidth;
            ctlCustomText.FontWidthMultiple = oTextDrawingParam.FontWidthMultiple;
            ctlCustomText.FontHeightMultiple = oTextDrawingParam.FontHeightMultiple;
            ctlCustomText.IsFontSizeFixed = oTextDrawingParam.IsFontSizeFixed;
            ctlCustomText.IsSideway = oTextDrawingParam.IsSideway;
            ctlCustomText.UnderlineSpecified = oTextDrawingParam.UnderlineSpecified;
            ctlCustomText.StrikeThroughSpecified = oTextDrawingParam.StrikeThroughSpecified;
            ctlCustomText.IsBreakLine = oTextDrawingParam.IsBreakLine;
            ctlCustomText.IsSharp = oTextDrawingParam.IsSharp;
            ctlCustomText.IsLigature = oTextDrawingParam.IsLigature;
            ctlCustomText.IsRightToLeft = oTextDrawingParam.IsRightToLeft;
            ctlCustomText.IsDpiAwareness = oTextDrawingParam.IsDpiAwareness;
            ctlCustomText.GdiCharSet = oTextDrawingParam.GdiCharSet;
            ctlCustomText.CharPitch = oTextDrawingParam.CharPitch;
            ctlCustomText.LinePitch = oTextDrawingParam.LinePitch;
            ctlCustomText.LineBreakWidth = oTextDrawingParam.LineBreakWidth;
            ctlCustomText.LineBreakCharCount = oTextDrawingParam.LineBreakCharCount;
            ctlCustomText.LineBreakChar = oTextDrawingParam.LineBreakChar;
            ctlCustomText.LineBreakableChar = oTextDrawingParam.LineBreakableChar;
            ctlCustomText.IsUseDataAsTags = oTextDrawingParam.IsUseDataAsTags;
            ctlCustomText.IsDrawGDI = false;
            ctlCustomText.MLPROCompatible = false;
            ctlCustomText.IsMultilingual = false;
            ctlCustomText.IsScalableFont = false;
            ctlCustomText.IsProportional = false;
        }

        /// <summary>
        /// プリンタフォントのテキスト用のコントロールの設定
        /// </summary>
        private void SetPrinterFontParameter(Data.Text oText, Printer.Printer oPrinter, ref string sPitchData)
        {
            TextDrawingParam oTextDrawingParam = new TextDrawingParam();
            oTextDrawingParam.IsHandleException = false;

            // The callbacks let TextShapeDrawing call back into this shape for the font family,
            // the display text and the variable length. sPitchData comes back by reference, and
            // Show uses it to pick the text.
            Func<bool, Font, FontFamily> fnGetFontFamilyPrint = (bool bIsProportional, Font oFont) => GetPrinterFontFamily(bIsProportional, oFont);
            Func<string> fnGetTextData = () => GetTextData();
            Func<int> fnGetVariableLength = () => GetVariableLength();

            TextShapeDrawing.SetPrinterFontParameter(oText, oPrinter, fnGetFontFamilyPrint, fnGetTextData, fnGetVariableLength, oTextDrawingParam, ref sPitchData);

            ctlCustomText.IsPrinterFont = oTextDrawingParam.IsPrinterFont;
            ctlCustomText.IsMultiBytePrinterFont = oTextDrawingParam.IsMultiBytePrinterFont;
            ctlCustomText.FontFamilySource = oTextDrawingParam.FontFamilySource;
            ctlCustomText.Win32FamilyName = oTextDrawingParam.Win32FamilyName;
            ctlCustomText.FontFamily = oTextDrawingParam.FontFamily;
            ctlCustomText.FontStyle = oTextDrawingParam.FontStyle;
            ctlCustomText.FontWeight = oTextDrawingParam.FontWeight;
            ctlCustomText.FontSize = oTextDrawingParam.FontSize;
            ctlCustomText.FontWidth = oTextDrawingParam.FontWidth;
            ctlCustomText.FontWidthMultiple = oTextDrawingParam.FontWidthMultiple;
            ctlCustomText.FontHeightMultiple = oTextDrawingParam.FontHeightMultiple;
            ctlCustomText.IsFontSizeFixed = oTextDrawingParam.IsFontSizeFixed;
            ctlCustomText.IsSideway = oTextDrawingParam.IsSideway;
            ctlCustomText.UnderlineSpecified = oTextDrawingParam.UnderlineSpecified;
            ctlCustomText.StrikeThroughSpecified = oTextDrawingParam.StrikeThroughSpecified;
            ctlCustomText.IsBreakLine = oTextDrawingParam.IsBreakLine;
            ctlCustomText.IsSharp = oTextDrawingParam.IsSharp;
            ctlCustomText.IsLigature = oTextDrawingParam.IsLigature;
            ctlCustomText.IsRightToLeft = oTextDrawingParam.IsRightToLeft;
            ctlCustomText.IsDpiAwareness = oTextDrawingParam.IsDpiAwareness;
            ctlCustomText.GdiCharSet = oTextDrawingParam.GdiCharSet;
            ctlCustomText.CharPitch = oTextDrawingParam.CharPitch;
            ctlCustomText.LinePitch = oTextDrawingParam.LinePitch;
            ctlCustomText.LineBreakWidth = oTextDrawingParam.LineBreakWidth;
            ctlCustomText.LineBreakCharCount = oTextDrawingParam.LineBreakCharCount;
            ctlCustomText.LineBreakChar = oTextDrawingParam.LineBreakChar;
            ctlCustomText.LineBreakableChar = oTextDrawingParam.LineBreakableChar;
            ctlCustomText.IsUseDataAsTags = oTextDrawingParam.IsUseDataAsTags;
            ctlCustomText.IsDrawGDI = false;
            ctlCustomText.MLPROCompatible = false;
            // Unlike the two Windows paths, this one takes the multilingual, scalable and
            // proportional flags and ScalableFontSize from the computed parameters.
            ctlCustomText.IsMultilingual = oTextDrawingParam.IsMultilingual;
            ctlCustomText.IsScalableFont = oTextDrawingParam.IsScalableFont;
            ctlCustomText.IsProportional = oTextDrawingParam.IsProportional;
            ctlCustomText.ScalableFontSize = oTextDrawingParam.ScalableFontSize;
        }

        /// <summary>
        /// Windows フォント（GDI版）のテキスト用のコントロールの設定
        /// </summary>
        private void SetWindowsFontGDIParameter(Data.Text oText, Printer.Printer oPrinter, bool bMLPROCompatible)
        {
            // Without a font name the text control keeps its previous settings.
            if (string.IsNullOrEmpty(ViewModel.MyData.FontName))
            {
                return;
            }

            TextDrawingParam oTextDrawingParam = new TextDrawingParam();
            // A fresh LOGFONT is supplied before the call, and the call fills it through the
            // parameter object.
            oTextDrawingParam.GdiLogfont = new Win32APIs.GDI32.LOGFONT();
            oTextDrawingParam.IsHandleException = false;
            TextShapeDrawing.SetWindowsFontGDIParameter(ViewModel.MyData.FontName, oText, oPrinter, oTextDrawingParam, this.IsRenderedDisplayResolution);

            ctlCustomText.IsPrinterFont = oTextDrawingParam.IsPrinterFont;
            ctlCustomText.IsMultiBytePrinterFont = oTextDrawingParam.IsMultiBytePrinterFont;
            ctlCustomText.FontFamilySource = oTextDrawingParam.FontFamilySource;
            ctlCustomText.FontFamily = oTextDrawingParam.FontFamily;
            ctlCustomText.FontStyle = oTextDrawingParam.FontStyle;
            ctlCustomText.FontWeight = oTextDrawingParam.FontWeight;
            ctlCustomText.FontStretch = oTextDrawingParam.FontStretch;
            ctlCustomText.FontSize = oTextDrawingParam.FontSize;
            ctlCustomText.FontWidth = oTextDrawingParam.FontWidth;
            ctlCustomText.FontWidthMultiple = oTextDrawingParam.FontWidthMultiple;
            ctlCustomText.FontHeightMultiple = oTextDrawingParam.FontHeightMultiple;
            ctlCustomText.IsFontSizeFixed = oTextDrawingParam.IsFontSizeFixed;
            ctlCustomText.IsSideway = oTextDrawingParam.IsSideway;
            ctlCustomText.UnderlineSpecified = oTextDrawingParam.UnderlineSpecified;
            ctlCustomText.StrikeThroughSpecified = oTextDrawingParam.StrikeThroughSpecified;
            ctlCustomText.IsBreakLine = oTextDrawingParam.IsBreakLine;
            ctlCustomText.IsSharp = oTextDrawingParam.IsSharp;
            ctlCustomText.IsLigature = oTextDrawingParam.IsLigature;
            ctlCustomText.IsRightToLeft = oTextDrawingParam.IsRightToLeft;
            ctlCustomText.IsDpiAwareness = oTextDrawingParam.IsDpiAwareness;
            ctlCustomText.GdiCharSet = oTextDrawingParam.GdiCharSet;
            ctlCustomText.CharPitch = oTextDrawingParam.CharPitch;
            ctlCustomText.LinePitch = oTextDrawingParam.LinePitch;
            ctlCustomText.LineBreakWidth = oTextDrawingParam.LineBreakWidth;
            ctlCustomText.LineBreakCharCount = oTextDrawingParam.LineBreakCharCount;
            ctlCustomText.LineBreakChar = oTextDrawingParam.LineBreakChar;
            ctlCustomText.LineBreakableChar = oTextDrawingParam.LineBreakableChar;
            ctlCustomText.IsUseDataAsTags = oTextDrawingParam.IsUseDataAsTags;
            // Switches the control to GDI drawing and passes the angle, LOGFONT, base font sizes,
            // compatibility flag and the printer's dots per millimetre. oPrinter must therefore
            // not be null here.
            ctlCustomText.IsDrawGDI = true;
            ctlCustomText.FontAngle = oTextDrawingParam.FontAngle;
            ctlCustomText.GdiLogfont = oTextDrawingParam.GdiLogfont;
            ctlCustomText.BaseFontHeight = oTextDrawingParam.BaseFontHeight;
            ctlCustomText.BaseFontWidth = oTextDrawingParam.BaseFontWidth;
            ctlCustomText.MLPROCompatible = bMLPROCompatible;
            ctlCustomText.PrinterDeviceDpm = oPrinter.PrinterInfo.Device.Dpm;
            ctlCustomText.IsMultilingual = false;
            ctlCustomText.IsScalableFont = false;
            ctlCustomText.IsProportional = false;
        }

        /// <summary>
        /// プリンターフォント用のFontFamilyを取得する
        /// </summary>
        /// <returns></returns>
        private FontFamily GetPrinterFontFamily(bool bIsProportional, Font oFont)
        {
            // In edit mode, parsable data uses the font's proportional or fixed face name and
            // unparsable data uses the design typeface. Outside edit mode the family is taken from
            // TextShapeDrawing's print mapping.
            if (ViewModel.IsEditMode == true)
            {
                if (ViewModel.TryParseDisplayData(out string sTempTextData, out string sTempPitchData))
                {
                    if (bIsProportional)
                    {
                        return new FontFamily(oFont.LogFont.FaceNameProportional);
                    }
                    return new FontFamily(oFont.LogFont.FaceName);
                }
                else
                {
                    return new FontFamily(App.Data.WindowsFontTypeFaces.GetInstance().DesignTypeface.FontFamilyName);
                }
            }

            return TextShapeDrawing.GetPrinterFontFamilyPrint(bIsProportional, oFont);
        }
        private string GetTextData()
        {
            // Returns the parsed text whether or not parsing succeeded.
            ViewModel.TryParseDisplayData(out string sTextData, out string sTempPitchData);
            return sTextData;
        }

        private int GetVariableLength()
        {
            int nLength = 0;
            // In edit mode the length is the referenced variable item's Length, or 0 when the
            // group or item is missing. Otherwise it is the byte count of the display text in the
            // printer's code page. For example, "ABC" is 3 bytes in a single-byte code page, and
            // one full-width character is 2 in a double-byte code page.
            if (ViewModel.IsEditMode == true)
            {
                ArrayOfVariable oTempVarGroup = Manager.Variable.GetVariables(ViewModel.MyData.VariableReference);
                if (oTempVarGroup != null)
                {
                    VariableItem oTempVarItem = oTempVarGroup.GetVariable(ViewModel.MyData.VariableNumber);
                    if (oTempVarItem != null)
                    {
                        nLength = oTempVarItem.Length;
                    }
                }
            }
            else
            {
                ViewModel.TryParseDisplayData(out string sTextData, out string sTempPitchData);
                nLength = System.Text.Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage).GetByteCount(sTextData);
            }
            return nLength;
        }

        private void Show(bool bHeightChanged, bool bWidthChanged, double nPrintingDpm, bool bIsRefreshShape = true, bool bIsRefreshOverlay = true)
        {
            // Does nothing before the element is initialized, while the data is inside a
            // begin-init phase, or when neither the shape nor the overlay needs refreshing. These
            // checks run before the try, so those early exits skip ShowRenderErrorStatus.
            if (this.IsInitialized == false)
            {
                return;
            }

            try
            {
                Data.Text oData = ViewModel.MyData;

                if (oData.IsBeginingInit)
                {
                    return;
                }

                if (bIsRefreshShape == false && bIsRefreshOverlay == false)
                {
                    return;
                }

                // Text is scaled by a fixed constant divided by Dpm unless it is rendered at
                // display resolution. If Dpm equals that constant the scale is 1; at twice that
                // Dpm it is 0.5.
                double nDpiScale = (this.IsRenderedDisplayResolution ? 1.0 : (3.7795276641845703 / m_oViewModel.Dpm));
                this.trfTextScale.ScaleX = nDpiScale;
                this.trfTextScale.ScaleY = nDpiScale;

                // bIsNeedRealtimeRender stays false unless the Telrivia-printer color path sets
                // it.
                bool bIsReverse, bIsNeedRealtimeRender = false;
                Color oColor;
                Color oOffColor;
                Color oPrintColor;
                Color oPrintOffColor;
                Color oForeColor;

                // Rebuilding the shape starts by clearing any earlier error state and setting the
                // border. Text with an area definition gets the chosen line style in black, with
                // its dot thickness converted to pixels. Text without one has no border at all.
                if (bIsRefreshShape)
                {
                    ClearRenderErrorStatus(this.IsEditing);

                    if (oData.HasAreaDefinition)
                    {
                        border1.DashStyle = TextShapeDrawing.ConvertLineStyle(oData.BorderLineType);
                        border1.BorderBrush = System.Windows.Media.Brushes.Black;
                        border1.CornerRadius = new CornerRadius(0, 0, 0, 0);
                        if ((oData.BorderLineType == EnumBorderLineType.None))
                        {
                            border1.Thickness = new Thickness(0);
                        }
                        else
                        {
                            var nBorderThickness = Library.DotToPixel(m_oViewModel.Dpm, oData.BorderThickness, LibImage.DpiX);
                            border1.Thickness = new Thickness(nBorderThickness);
                        }
                    }
                    else
                    {
                        border1.DashStyle = null;
                        border1.BorderBrush = null;
                        border1.CornerRadius = new CornerRadius(0, 0, 0, 0);
                        border1.Thickness = new Thickness(0);
                    }

                    // canvas1 sits inside the border thickness, and the background canvas is inset
                    // by half the top thickness. For example, a 4-pixel border gives a 2-pixel
                    // margin.
                    canvas1.Margin = this.border1.Thickness;
                    this.cnvBackGround.Margin = new Thickness(this.border1.Thickness.Top / 2);

                    // The font parameters depend on the concrete settings type. Any other type
                    // returns from Show before colors, brush and overlays are touched, though the
                    // finally block still updates the error status.
                    object obj = oData.FontTypeSettings;
                    bool bIsForceNotRotateAngle = false;
                    string sTempPitchData = string.Empty;
                    double nFontAngle;

                    if (obj is Design.Data.WindowsFontSettings)
                    {
                        // (Dpi可変)
                        // （フォント未選択時、回転角度0を返すため、nAngleは角度を反映する。）
                        Design.Data.WindowsFontSettings oTempFont = oData.FontTypeSettings as Design.Data.WindowsFontSettings;
                        SetWindowsFontParameter(ViewModel.MyData, m_oViewModel.Printer);
                        // Windows fonts with an area definition draw without the font angle.
                        // Without one, the negated Angle is added to the rotation later.
                        if (oData.HasAreaDefinition)
                        {
                            nFontAngle = 0;
                        }
                        else
                        {
                            nFontAngle = -oTempFont.Angle;
                        }
                    }
                    else if (obj is Design.Data.PrinterFontSettings)
                    {
                        this.SetPrinterFontParameter(ViewModel.MyData, m_oViewModel.Printer, ref sTempPitchData);
                        // フォント作成時に角度を加味するのでDraw時に加味する必要ない
                        nFontAngle = 0;
                        PrinterFontSettings oFontTypeSettings = (oData.FontTypeSettings as PrinterFontSettings);
                        // With uniform pitch and either a positive character pitch or pitch data
                        // returned, bIsForceNotRotateAngle makes the pitch text, if any, be shown
                        // instead of the plain text.
                        if (oFontTypeSettings.CharPitchType == EnumCharPitchType.Uniform)
                        {
                            if (ctlCustomText.CharPitch > 0 || (!string.IsNullOrEmpty(sTempPitchData)))
                            {
                                bIsForceNotRotateAngle = true;
                            }
                        }
                    }
                    else if (obj is Design.Data.WindowsFontGDISettings)
                    {
                        // Windows Font(GDI)の場合は、この（Dpi固定の）分岐に入る
                        // （フォント未選択時、回転角度0を返すため、nAngleは0になる。）
                        Design.Data.WindowsFontGDISettings oTempFont = oData.FontTypeSettings as Design.Data.WindowsFontGDISettings;

                        SetWindowsFontGDIParameter(ViewModel.MyData, m_oViewModel.Printer, oTempFont.IsCompatibility);
                        // フォント作成時に角度を加味するのでDraw時に加味する必要ない
                        nFontAngle = 0;
                    }
                    else
                    {
                        return;
                    }

                    try
                    {
                        // GetEncoding throws for a code page it cannot provide, and the system
                        // default encoding is used instead.
                        ctlCustomText.Encoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                    }
                    catch
                    {
                        ctlCustomText.Encoding = System.Text.Encoding.Default;
                    }

                    // Parsed data is shown as is, or as the pitch text when that flag is set.
                    // Unparsable data shows the error string on Telrivia printers and nothing on
                    // other devices.
                    if (ViewModel.TryParseDisplayData(out string sTextData, out _))
                    {
                        if (bIsForceNotRotateAngle)
                        {
                            if (!string.IsNullOrEmpty(sTempPitchData))
                            {
                                ctlCustomText.UserText = sTempPitchData.TrimEnd("".ToArray());
                            }
                            else
                            {
                                ctlCustomText.UserText = sTextData.TrimEnd("".ToArray());
                            }
                        }
                        else
                        {
                            ctlCustomText.UserText = sTextData;
                        }
                    }
                    else
                    {
                        if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                        {
                            ctlCustomText.UserText = GetString("Error.Text");
                        }
                        else
                        {
                            ctlCustomText.UserText = string.Empty;
                        }
                    }

                    // Infinite size means the control is measured at its natural size, with no
                    // constraint.
                    Size specifiedSizeNone = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

                    double nAngle;
                    if (ctlCustomText.IsSideway)
                    {
                        nAngle = 90;
                    }
                    else
                    {
                        nAngle = 0;
                    }

                    // Total angle in radians, negated. For example, sideways text with a font
                    // angle of 0 gives -π/2. A Windows Angle of 30 without an area definition
                    // gives nFontAngle -30 and radians of +π/6.
                    double nAngleRadian = -((nAngle + nFontAngle)) / 180 * Math.PI; // 逆回転を回転しない反対の角度で補正

                    // With an area definition the shape's size is fixed and the text fits inside
                    // it. For sideways text the area's vertical and horizontal alignments are
                    // swapped, because the text is turned 90°.
                    if (oData.HasAreaDefinition)
                    {
                        // Shapeの表示サイズ設定を行う
                        canvas1.VerticalAlignment = TextShapeDrawing.ConvertToVerticalAlignment(oData.AreaVerticalAlignment);
                        canvas1.HorizontalAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(oData.AreaHorizontalAlignment);

                        if (ctlCustomText.IsSideway)
                        {
                            ctlCustomText.HorizontalTextAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(oData.AreaVerticalAlignment);
                            ctlCustomText.VerticalTextAlignment = TextShapeDrawing.ConvertToVerticalAlignment(oData.AreaHorizontalAlignment);
                        }
                        else
                        {
                            ctlCustomText.HorizontalTextAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(oData.AreaHorizontalAlignment);
                            ctlCustomText.VerticalTextAlignment = TextShapeDrawing.ConvertToVerticalAlignment(oData.AreaVerticalAlignment);
                        }

                        // CharControl selects at most one of wrap, scale to area, shrink or shrink
                        // width; every other value leaves all four off.
                        ctlCustomText.CharacterWrap = (oData.CharControl == EnumCharControl.Wrap);
                        ctlCustomText.ScaleToFit = (oData.CharControl == EnumCharControl.Area);
                        ctlCustomText.ShrinkToFit = (oData.CharControl == EnumCharControl.Shrink);
                        ctlCustomText.ShrinkWidthToFit = (oData.CharControl == EnumCharControl.ShrinkWidth);

                        // Shape化してしまった場合の回転角の考え方
                        // 回転後のShapeの置いてある場所の長方形が、UIの長方形の回転後ならShapeをUIにぴったりはめることができる。
                        // UIの大きさをどうするか？
                        // 縦方向に広げる場合と横方向に広げる場合がある。
                        // どちらでもいいので、ここでは横方向に広げることにする。
                        // ただ、UIの高さはShapeの高さに収まっていないといけない。
                        int nHeightDot = Library.PixelToDot(m_oViewModel.Dpm, this.Height, LibImage.DpiX);
                        int nWidthDot = Library.PixelToDot(m_oViewModel.Dpm, this.Width, LibImage.DpiX);

                        // A new area shape is 2 by 2 dots until resized. In that case the natural
                        // text size is measured and the shape is set to the bounding box of the
                        // rotated text, plus one dot each way. For example, 100 by 20 at 90° gives
                        // 20 by 100, then 21 by 101.
                        if (nHeightDot <= 2 && nWidthDot <= 2)
                        {
                            // プロパティ反映（高さ・幅のサイズ調整）の操作のタイミング直後などは、
                            // （編集中にサイズ変更するまでは、エリア設定ありは規定値の幅と高さ2dotになっている）
                            // 回転後のShapeのLTに、回転前のTextのLTを合わせる
                            ctlCustomText.SpecifiedSize = Size.Empty;
                            ctlCustomText.Measure(specifiedSizeNone);
                            System.Windows.Size desiredSizeStep1 = ctlCustomText.DesiredSize;
                            double nDesiredWidth2Step2 = Math.Abs(desiredSizeStep1.Width * Math.Cos(nAngleRadian)) + Math.Abs(desiredSizeStep1.Height * Math.Sin(nAngleRadian));
                            double nDesiredHeight2Step2 = Math.Abs(desiredSizeStep1.Width * Math.Sin(nAngleRadian)) + Math.Abs(desiredSizeStep1.Height * Math.Cos(nAngleRadian));
                            int nFinalDesiredHeightDotStep2 = Library.PixelToDot(m_oViewModel.Dpm, nDesiredHeight2Step2, LibImage.DpiX);
                            int nFinalDesiredWidthDotStep2 = Library.PixelToDot(m_oViewModel.Dpm, nDesiredWidth2Step2, LibImage.DpiX);
                            m_bCanShowPropertyChanged = false;
                            // DotSize is written inside the guard, so the AreaShapeWidth and
                            // AreaShapeHeight notifications it may raise do not start another
                            // Show.
                            this.DotSize = new IntSize(nFinalDesiredWidthDotStep2 + 1, nFinalDesiredHeightDotStep2 + 1);
                            m_bCanShowPropertyChanged = true;
                        }

                        this.border1.Height = this.Height;
                        this.border1.Width = this.Width;
                        // Inner size is the border size minus its thickness, divided by the text
                        // scale so it is in the text control's own units. For example, a height of
                        // 50 with 2-pixel borders at scale 0.5 gives 92. Max keeps it at 0 when
                        // the border is larger than the shape.
                        double nBorderInnerHeight = Math.Max(0, this.border1.Height - this.border1.Thickness.Top - this.border1.Thickness.Bottom) / nDpiScale;
                        double nBorderInnerWidth = Math.Max(0, this.border1.Width - this.border1.Thickness.Left - this.border1.Thickness.Right) / nDpiScale;

                        // Sideways text receives the inner size with width and height swapped,
                        // matching the swapped alignments above.
                        if (ctlCustomText.IsSideway)
                        {
                            // 縦書き指定の場合、高さ／幅を入替え
                            ctlCustomText.SpecifiedSize = new Size(nBorderInnerHeight, nBorderInnerWidth);
                        }
                        else
                        {
                            ctlCustomText.SpecifiedSize = new Size(nBorderInnerWidth, nBorderInnerHeight);
                        }

                        ctlCustomText.Measure(specifiedSizeNone);
                        Size desiredSize = ctlCustomText.DesiredSize;
                        this.canvas1.Height = desiredSize.Height;
                        this.canvas1.Width = desiredSize.Width;
                        this.cnvBackGround.Height = this.border1.Height - this.border1.Thickness.Bottom;
                        this.cnvBackGround.Width = this.border1.Width - this.border1.Thickness.Right;
                    }
                    else
                    {
                        // （エリア未設定の場合の）印刷エリアを調整するので、
                        ctlCustomText.SpecifiedSize = Size.Empty;
                        canvas1.VerticalAlignment = VerticalAlignment.Top;
                        canvas1.HorizontalAlignment = HorizontalAlignment.Left;
                        ctlCustomText.VerticalTextAlignment = VerticalAlignment.Top;
                        ctlCustomText.HorizontalTextAlignment = HorizontalAlignment.Left;
                        ctlCustomText.CharacterWrap = false;
                        ctlCustomText.ScaleToFit = false;
                        ctlCustomText.ShrinkToFit = false;
                        ctlCustomText.ShrinkWidthToFit = false;

                        // Only a height or width change made through the properties, with no font
                        // angle, refits the font. The natural size is measured, the font is scaled
                        // to the new shape size, and the parameters are applied again so the
                        // measurement below uses the new font.
                        if ((bHeightChanged || bWidthChanged) && nFontAngle == 0)
                        {
                            // 高さ、横幅を変更した場合、文字列のサイズを変更する
                            ctlCustomText.Measure(specifiedSizeNone);
                            Size desiredSizeStep1 = ctlCustomText.DesiredSize;

                            if (oData.FontTypeSettings is Design.Data.WindowsFontSettings)
                            {
                                Design.Data.WindowsFontSettings oTempFont = oData.FontTypeSettings as Design.Data.WindowsFontSettings;
                                FitWindowsFontSize(oTempFont, bHeightChanged, bWidthChanged, desiredSizeStep1);
                                SetWindowsFontParameter(ViewModel.MyData, m_oViewModel.Printer);
                            }
                            else if (oData.FontTypeSettings is Design.Data.PrinterFontSettings)
                            {
                                PrinterFontSettings oTempFont = (oData.FontTypeSettings as PrinterFontSettings);
                                FitPrinterFontSize(oTempFont, bHeightChanged, bWidthChanged, desiredSizeStep1);
                                SetPrinterFontParameter(ViewModel.MyData, m_oViewModel.Printer, ref sTempPitchData);
                            }
                            else if (oData.FontTypeSettings is Design.Data.WindowsFontGDISettings)
                            {
                                Design.Data.WindowsFontGDISettings oTempFont = oData.FontTypeSettings as Design.Data.WindowsFontGDISettings;
                                FitWindowsFontGDISize(oTempFont, bHeightChanged, bWidthChanged, desiredSizeStep1);
                                SetWindowsFontGDIParameter(ViewModel.MyData, m_oViewModel.Printer, oTempFont.IsCompatibility);
                            }
                        }

                        ctlCustomText.Measure(specifiedSizeNone);
                        Size desiredSize = ctlCustomText.DesiredSize;

                        // Border and background take the bounding box of the rotated text, while
                        // canvas1 keeps the unrotated size. For example, 100 by 20 rotated by 30°
                        // gives about 96.6 by 67.3.
                        double nCalcWidth = Math.Abs(desiredSize.Width * Math.Cos(nAngleRadian)) + Math.Abs(desiredSize.Height * Math.Sin(nAngleRadian));
                        double nCalcHeight = Math.Abs(desiredSize.Width * Math.Sin(nAngleRadian)) + Math.Abs(desiredSize.Height * Math.Cos(nAngleRadian));

                        this.canvas1.Height = desiredSize.Height;
                        this.canvas1.Width = desiredSize.Width;

                        this.border1.Height = nCalcHeight;
                        this.border1.Width = nCalcWidth;

                        this.cnvBackGround.Height = nCalcHeight;
                        this.cnvBackGround.Width = nCalcWidth;

                        int nNewDotWidth = Library.PixelToDot(m_oViewModel.Dpm, this.border1.Width, LibImage.DpiX);
                        int nNewDotHeight = Library.PixelToDot(m_oViewModel.Dpm, this.border1.Height, LibImage.DpiX);

                        m_bCanShowPropertyChanged = false;
                        // The shape's dot size follows the new border size; it is written inside
                        // the guard for the same reason as above.
                        this.DotSize = new IntSize(nNewDotWidth, nNewDotHeight);
                        m_bCanShowPropertyChanged = true;
                    }

                    // canvas1's rotation is the sideways angle plus the Windows font angle,
                    // matching the angle used for the bounding box.
                    this.trfRotate.Angle = nAngle + nFontAngle;
                }

                bIsReverse = false;
                // Only in edit mode is the object checked for errors; CheckError also sets or
                // clears the tooltip, and an error is drawn in the reverse or red state.
                if (this.ViewModel.IsEditMode)
                {
                    // プロパティ画面で編集中は赤色表示
                    bIsReverse = this.CheckError();
                }

                // FEATURE#8243：粉体転写型で「反転色なし」⇔「周囲着色30%」に変更すると、画面全体赤色表示になる不具合対応
                if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // Telrivia printers take colors and the real-time render flag from GetColor,
                    // and the text uses the line color. Other devices read line, background and
                    // text colors straight from the data, paint the background canvas and show the
                    // attribute status.
                    this.GetColor(bIsReverse, oData.HasGlobalDataReference, out oColor, out oOffColor, out oPrintColor, out oPrintOffColor, out bIsNeedRealtimeRender);
                    oForeColor = oColor;
                }
                else
                {
                    EnumAttributeType eAttributeType = this.GetObjectAttribute(bIsReverse, oData.HasGlobalInfoReference);
                    oColor = oData.LineColor.PrintColor;
                    oPrintColor = oData.LineColor.PrintColor;
                    oOffColor = oData.BackGroundColor.PrintColor;
                    oPrintOffColor = oData.BackGroundColor.PrintColor;
                    oForeColor = oData.ForeGroundColor.PrintColor;
                    cnvBackGround.Background = new SolidColorBrush(oOffColor);
                    this.DisplayColorObjectStatus(eAttributeType, this.IsEditing, false);
                }

                // Stored before CreateBrush and ShowOverlay, which both read these fields.
                m_oColor = oColor;
                m_oOffColor = oOffColor;
                canvas1.Background = null;

                if (this.IsEnableObject)
                {
                    this.border1.Visibility = Visibility.Visible;
                }
                else
                {
                    // A disabled object shows neither border nor background.
                    this.border1.Visibility = Visibility.Hidden;
                    cnvBackGround.Background = null;
                }

                // For any print color other than reverse, an existing reverse shape is removed and
                // the text and border are painted directly. Reverse drawing is left to
                // ShowOverlay.
                if (ViewModel.ObjectData.PrintColor != EnumPrintColor.Reverse)
                {
                    if (m_oReverseShape != null)
                    {
                        ShapeContents.Remove(m_oReverseShape);
                        m_oReverseShape = null;
                    }

                    ctlCustomText.Foreground = new SolidColorBrush(oForeColor);
                    border1.BorderBrush = new SolidColorBrush(oColor);
                }

                CreateBrush(bIsRefreshShape);

                // bBack is true if this pass or the previous one needed real-time rendering. For
                // example, previous true and current false still redraws back objects once, then
                // the stored flag becomes false.
                ShowOverlay(bIsNeedRealtimeRender || m_bReverse, true);
                m_bReverse = bIsNeedRealtimeRender;
                // Resize handles and the vertical print position are updated after DotSize may
                // have changed above.
                UpdateResizeHandle();
                this.UpdateVerticalLinePrintPosition();

                this.ctlCustomText.InvalidateVisual();
                this.border1.InvalidateVisual();
            }
            catch (Exception ex)
            {
                // A print element rethrows so GetPrintUIElement's caller sees the failure. An
                // on-screen shape records the error state and hands the exception to the base
                // handler.
                if (this.m_bIsPrintUIElement)
                {
                    throw;
                }

                this.SetRenderErrorStatus(ex);
                base.HandleException(m_oRenderException, false);
            }
            finally
            {
                // Runs after every path through the try, including its early returns, so the error
                // display always matches the last attempt.
                this.ShowRenderErrorStatus(this.IsEditing);
            }
        }

        // エリア指定を行っていない場合、高さ／幅の変更時フォントサイズ変更あり
        private void FitWindowsFontSize(Design.Data.WindowsFontSettings oWindowsFontSettings, bool bHeightChanged, bool bWidthChanged, Size oCurrentDesiredSize)
        {
            // Vertical text is turned, so a width change scales FontHeight by the new width over
            // the measured height. A height change scales FontWidth by the new height over the
            // measured width, and only when the width is not automatic. Results are clamped to 1
            // through 1638.
            if (oWindowsFontSettings.IsVertical)
            {
                if (bWidthChanged == true)
                {
                    int nWidthDot = (int)Math.Round(oWindowsFontSettings.FontHeight * (this.Width / oCurrentDesiredSize.Height), 0, MidpointRounding.AwayFromZero);
                    nWidthDot = Math.Max(nWidthDot, 1);
                    nWidthDot = Math.Min(nWidthDot, 1638);
                    oWindowsFontSettings.FontHeight = nWidthDot;
                }

                if (bHeightChanged == true && oWindowsFontSettings.IsAutoFontWidth == false)
                {
                    int nHeightDot = (int)Math.Round(oWindowsFontSettings.FontWidth * (this.Height / oCurrentDesiredSize.Width), 0, MidpointRounding.AwayFromZero);
                    nHeightDot = Math.Max(nHeightDot, 1);
                    nHeightDot = Math.Min(nHeightDot, 1638);
                    oWindowsFontSettings.FontWidth = nHeightDot;
                }
            }
            else
            {
                if (bHeightChanged == true)
                {
                    // Horizontal text scales each font dimension by the matching ratio. For
                    // example, FontHeight 24 with the shape grown from a measured 40 to a Height
                    // of 60 gives 24 × 1.5 = 36.
                    int nHeightDot = (int)Math.Round(oWindowsFontSettings.FontHeight * (this.Height / oCurrentDesiredSize.Height), 0, MidpointRounding.AwayFromZero);
                    nHeightDot = Math.Max(nHeightDot, 1);
                    nHeightDot = Math.Min(nHeightDot, 1638);
                    oWindowsFontSettings.FontHeight = nHeightDot;
                }

                if (bWidthChanged == true && oWindowsFontSettings.IsAutoFontWidth == false)
                {
                    int nWidthDot = (int)Math.Round(oWindowsFontSettings.FontWidth * (this.Width / oCurrentDesiredSize.Width), 0, MidpointRounding.AwayFromZero);
                    nWidthDot = Math.Max(nWidthDot, 1);
                    nWidthDot = Math.Min(nWidthDot, 1638);
                    oWindowsFontSettings.FontWidth = nWidthDot;
                }
            }
        }

        //NI1回 M2_ST1-#43625 AreaShapeの桁数変更ロジック変更
        // エリア指定を行っていない場合、高さ／幅の変更時フォントサイズ変更あり
        private void FitPrinterFontSize(PrinterFontSettings oPrinterFontSettings, bool bHeightChanged, bool bWidthChanged, Size oCurrentDesiredSize)
        {
            PrinterInfo oPrinterInfo = m_oViewModel.Printer.PrinterInfo;
            Font oFont = null;
            // The printer font is found by model name; if the printer lists none, no size is
            // changed.
            foreach (Font oItem in oPrinterInfo.Fonts)
            {
                if (oItem.FontBasic.Model == oPrinterFontSettings.FontName)
                {
                    oFont = oItem;
                    break;
                }
            }

            if (oFont != null)
            {
                // The text is treated as vertical only when the printer supports vertical text for
                // this font and the setting asks for it. Vertical text swaps which measured
                // dimension each ratio divides by.
                bool bIsVertical = (oPrinterInfo.CanVertical(oFont.FontBasic.Model) && oPrinterFontSettings.IsVertical);
                // Each font kind scales different fields within its own range. Printer fonts
                // change FontHeight and FontWidth within 1 through the printer's maximum zoom.
                // Outline fonts change the outline sizes within 24 through 999. Multilingual and
                // scalable fonts change the outline sizes within 20 through 999.
                if (oFont.IsPrinterFont)
                {
                    int nBaseSize = 1;
                    int nMaxSize = oPrinterInfo.FontCommand.ZoomMax; // 固定倍率で見るとズーム最大が256等の例もあるので、上端はズーム最大で見る。

                    if (bHeightChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Height / oCurrentDesiredSize.Width;
                        }
                        else
                        {
                            nScale = this.Height / oCurrentDesiredSize.Height;
                        }

                        // For example, FontHeight 2 with the shape grown from a measured 30 to a
                        // Height of 45 gives 3, which is then clamped to the zoom range.
                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontHeight * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, nBaseSize);
                        nSizeDot = Math.Min(nSizeDot, nMaxSize);
                        oPrinterFontSettings.FontHeight = nSizeDot;
                    }

                    if (bWidthChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Width / oCurrentDesiredSize.Height;
                        }
                        else
                        {
                            nScale = this.Width / oCurrentDesiredSize.Width;
                        }

                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontWidth * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, nBaseSize);
                        nSizeDot = Math.Min(nSizeDot, nMaxSize);
                        oPrinterFontSettings.FontWidth = nSizeDot;
                    }
                }
                else if (oFont.IsOutlineFont)
                {
                    // アウトラインフォント
                    if (bHeightChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Height / oCurrentDesiredSize.Width;
                        }
                        else
                        {
                            nScale = this.Height / oCurrentDesiredSize.Height;
                        }

                        // For example, an outline height of 40 halved by the resize gives 20,
                        // which is raised to the lower bound of 24.
                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontOutlineHeight * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, 24);
                        nSizeDot = Math.Min(nSizeDot, 999);
                        oPrinterFontSettings.FontOutlineHeight = nSizeDot;
                    }

                    if (bWidthChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Width / oCurrentDesiredSize.Height;
                        }
                        else
                        {
                            nScale = this.Width / oCurrentDesiredSize.Width;
                        }

                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontOutlineWidth * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, 24);
                        nSizeDot = Math.Min(nSizeDot, 999);
                        oPrinterFontSettings.FontOutlineWidth = nSizeDot;
                    }
                }
                else if (oFont.IsMultilingualFont || oFont.IsScalableFont)
                {
                    // 多言語フォント・スケ－ラブルフォント
                    if (bHeightChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Height / oCurrentDesiredSize.Width;
                        }
                        else
                        {
                            nScale = this.Height / oCurrentDesiredSize.Height;
                        }

                        // Same scaling as outline fonts, but with a lower bound of 20.
                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontOutlineHeight * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, 20);
                        nSizeDot = Math.Min(nSizeDot, 999);
                        oPrinterFontSettings.FontOutlineHeight = nSizeDot;
                    }

                    if (bWidthChanged == true)
                    {
                        double nScale;
                        if (bIsVertical)
                        {
                            nScale = this.Width / oCurrentDesiredSize.Height;
                        }
                        else
                        {
                            nScale = this.Width / oCurrentDesiredSize.Width;
                        }

                        int nSizeDot = (int)Math.Round(oPrinterFontSettings.FontOutlineWidth * nScale, 0, MidpointRounding.AwayFromZero);
                        nSizeDot = Math.Max(nSizeDot, 20);
                        nSizeDot = Math.Min(nSizeDot, 999);
                        oPrinterFontSettings.FontOutlineWidth = nSizeDot;
                    }
                }
            }
        }

        // エリア指定を行っていない場合、高さ／幅の変更時フォントサイズ変更あり
        private void FitWindowsFontGDISize(Design.Data.WindowsFontGDISettings oWindowsFontSettings, bool bHeightChanged, bool bWidthChanged, Size oCurrentDesiredSize)
        {
            if (bHeightChanged == true)
            {
                // Besides FontHeight, the LOGFONT height is stored as a negative number; in GDI a
                // negative height asks for the character height. Adding 0.5 and truncating rounds
                // the value, so a GDI size of 35.6 becomes -36.
                int nHeightDot = (int)Math.Round(oWindowsFontSettings.FontHeight * (this.Height / oCurrentDesiredSize.Height), 0, MidpointRounding.AwayFromZero);
                nHeightDot = Math.Max(nHeightDot, 1);
                nHeightDot = Math.Min(nHeightDot, 1638);
                oWindowsFontSettings.LFHeight = (int)((FontService.ToDotGDI(nHeightDot, true) + 0.5) * -1);
                oWindowsFontSettings.FontHeight = nHeightDot;
            }

            if (bWidthChanged == true && oWindowsFontSettings.IsAutoFontWidth == false)
            {
                // Width changes apply only with a fixed width. LFWidth is stored as a positive,
                // rounded GDI size alongside FontWidth.
                int nWidthDot = (int)Math.Round(oWindowsFontSettings.FontWidth * (this.Width / oCurrentDesiredSize.Width), 0, MidpointRounding.AwayFromZero);
                nWidthDot = Math.Max(nWidthDot, 1);
                nWidthDot = Math.Min(nWidthDot, 1638);
                oWindowsFontSettings.LFWidth = (int)(FontService.ToDotGDI(nWidthDot, true) + 0.5);
                oWindowsFontSettings.FontWidth = nWidthDot;
            }
        }

        private bool CheckError()
        {
            string sErrorMessage;

            // Gathers the message of each failed check. Variable data checks its location against
            // the print area and other data checks its rectangle; color printers also check color
            // variables.
            UniqueList<string> oErrorList = new UniqueList<string>();
            // 文字列のテキスト変換エラー
            if (!ViewModel.TryParseDisplayData(out _, out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            // 固定文字フラグにバリアブル設定してないとエラー表示
            if (!ViewModel.CheckVariableAsDataTag(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            // CDコードにバリアブル設定してないとエラー表示
            if (!ViewModel.CheckCdWithDataTag(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            // 文字幅自動にバリアブル設定してないとエラー表示
            if (!ViewModel.CheckFontWidthDataTag(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            // プリンタカウンタ
            if (!ViewModel.CheckPrinterCounter(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            if (ViewModel.MyData.DataType == EnumDataType.Variable)
            {
                // バリアブルの場合(Location)
                if (!CheckLocationInPrintArea(out sErrorMessage))
                {
                    oErrorList.AddItem(sErrorMessage);
                }
            }
            else
            {
                // バリアブル以外(Area)
                if (!CheckRectInPrintArea(out sErrorMessage))
                {
                    oErrorList.AddItem(sErrorMessage);
                }
            }

            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // 着色プリンタの場合
                if (!ViewModel.CheckColorVariable(out sErrorMessage))
                {
                    oErrorList.AddItem(sErrorMessage);
                }
            }

            if (!ViewModel.CheckPrintCondition(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            if (!ViewModel.CheckDisableMLPROCompatibility(out sErrorMessage))
            {
                oErrorList.AddItem(sErrorMessage);
            }

            // Any message makes the object an error, with the collected messages as its tooltip.
            // No message clears the tooltip.
            if (oErrorList.Count > 0)
            {
                ViewModel.ToolTip = CreateErrorTip(oErrorList.ToString());
                return true;
            }
            else
            {
                ViewModel.ToolTip = null;
                return false;
            }
        }

        private bool IsVerticalLine()
        {
            // GDI fonts are never treated as vertical. Windows fonts follow their own IsVertical
            // setting. Printer fonts need a printer, a font listed under the chosen model, the
            // vertical setting, and a font attribute that allows vertical text.
            if (ViewModel.MyData.FontType == EnumFontType.WindowsGDI)
            {
                return false;
            }

            if (ViewModel.MyData.FontType == EnumFontType.Windows)
            {
                return (ViewModel.MyData.FontTypeSettings as Design.Data.WindowsFontSettings).IsVertical;
            }

            if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
            {
                return false;
            }

            Font oPrinterFont = this.m_oViewModel.Printer.PrinterInfo.Fonts.Where(
                oFont => oFont.FontBasic.Model == ViewModel.MyData.FontName.ToString()).FirstOrDefault();
            if (oPrinterFont != null && (ViewModel.MyData.FontTypeSettings as Design.Data.PrinterFontSettings).IsVertical == true)
            {
                // プリンタフォントを選択している場合のみ有効
                if (oPrinterFont.Attribute.Vertical == true)
                {
                    return true;
                }
            }

            return false;
        }

        private void CreateBrush(bool bIsRefreshShape)
        {
            double i_ttflen_dot;
            double i_ttfhgt_dot;
            string sTextData;
            string sErrorMessage;

            // キャッシュから取得したBrushの色を利用する
            Color oForeColor = m_oColor;
            Color oBackColor;
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                oBackColor = Colors.Transparent;
            }
            else
            {
                oBackColor = m_oOffColor;
            }

            // テキストデータが変換できない場合はエラー文字を表示
            if (ViewModel.TryParseDisplayData(out sTextData, out sErrorMessage) == false)
            {
                sTextData = GetString("Error.Text");
                oForeColor = Colors.Orange;
            }
            else if (ViewModel.CheckDisableMLPROCompatibility(out sErrorMessage) == false)
            {
                // ベタ印字以外かつScalableフォントを互換性OFFで使用していたらチェック 
                oForeColor = Colors.Orange;
            }

            // 反転色
            if (ViewModel.MyData.PrintColor == EnumPrintColor.Reverse)
            {
                if (ViewModel.IsEditMode)
                {
                    if (m_oOffColor != Colors.Black)
                    {
                        oForeColor = m_oOffColor;
                    }
                    else
                    {
                        oForeColor = Colors.Black;
                    }
                }
                else
                {
                    oForeColor = Colors.Black;
                }
            }

            // The brush is reused when no shape rebuild was requested and both colors equal the
            // ones it was built with. For example, a color notification that leaves black on
            // transparent unchanged builds nothing.
            if (bIsRefreshShape == false && m_oBrushColor == oForeColor && m_oBrushOffColor == oBackColor)
            {
                return;
            }

            m_oBrushColor = oForeColor;
            m_oBrushOffColor = oBackColor;

            // TextShapeDrawing builds the brush from the data, printer, text and colors; the
            // measured length and height it returns are not used here.
            m_oBrush = TextShapeDrawing.GetBrush(
                                ViewModel.MyData, m_oViewModel.Printer, sTextData, out i_ttflen_dot, out i_ttfhgt_dot,
                                oForeColor, oBackColor, false, out _, out _,
                                false, 0, false, out _);
        }

        #endregion // メソッド

        #region イベントハンドラ

        private void TextShape_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the previously tracked font settings, then removes and re-adds every
            // handler. Loading the control more than once therefore still leaves exactly one
            // subscription of each.
            if (m_oFontTypeSettings != null)
            {
                m_oFontTypeSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            }

            ViewModel.MyData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            ViewModel.MyData.ForeGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.LineColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);

            ViewModel.MyData.ForeGroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.LineColor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);

            // Tracks the current font settings so its changes reach TextData_PropertyChanged, and
            // so it can be detached later.
            m_oFontTypeSettings = ViewModel.MyData.FontTypeSettings as MLDataBase;
            if (m_oFontTypeSettings != null)
            {
                m_oFontTypeSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            }

            // A full redraw happens on load only in edit mode or when real-time rendering was in
            // use; otherwise only the error status display is refreshed.
            if (m_bReverse || ViewModel.IsEditMode)
            {
                this.OnRefresh();
            }
            else
            {
                this.ShowRenderErrorStatus(this.IsEditing);
            }
        }

        private void TextShape_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches every handler attached in TextShape_Loaded or OnPlaced and forgets the font
            // settings, so the data objects stop calling into an unloaded shape.
            if (m_oFontTypeSettings != null)
            {
                m_oFontTypeSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            }
            m_oFontTypeSettings = null;

            ViewModel.MyData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
            ViewModel.MyData.ForeGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.BackGroundColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
            ViewModel.MyData.LineColor.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextColor_PropertyChanged);
        }

        private void TextData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Notifications are ignored while the control is unloaded, while an internal DotSize
            // write is in progress, or while the data reports that it should not be shown.
            if (this.IsLoaded == false)
            {
                return;
            }

            //FEATURE#15943- M2_ST1 #31296 クローンオブジェクト未挿入ノードからのPrint面切替対応1
            if (this.m_bCanShowPropertyChanged == false)
            {
                return;
            }

            if (this.ViewModel == null || this.ViewModel.MyData == null || this.ViewModel.MyData.CanShowPropertyChanged == false)
            {
                return;
            }

            // FontType changes cause no redraw from this handler.
            if (e.PropertyName == "FontType")
            {
                return;
            }

            // This handler receives notifications from both the text data and its font settings
            // object. Height and width changes pass their flag to Show, which lets text without an
            // area definition refit its font.
            switch (e.PropertyName)
            {
                case "AreaShapeHeight":
                    this.Show(true, false, m_oViewModel.Dpm);
                    break;

                case "AreaShapeWidth":
                    this.Show(false, true, m_oViewModel.Dpm);
                    break;

                // When the settings object is replaced, the handler is detached from the old one
                // before Show and attached to the new one after it.
                case "FontTypeSettings":
                    if (m_oFontTypeSettings != null)
                    {
                        m_oFontTypeSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
                    }
                    this.Show(false, false, m_oViewModel.Dpm);
                    m_oFontTypeSettings = ViewModel.MyData.FontTypeSettings as MLDataBase;
                    if (m_oFontTypeSettings != null)
                    {
                        m_oFontTypeSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TextData_PropertyChanged);
                    }
                    break;

                default:
                    bool bIsRefreshShape;
                    bool bIsRefreshOverlay;
                    // Other properties ask IsRefreshSape whether the shape, the overlay, or both
                    // need refreshing.
                    this.IsRefreshSape(e.PropertyName, out bIsRefreshShape, out bIsRefreshOverlay);
                    this.Show(false, false, m_oViewModel.Dpm, bIsRefreshShape, bIsRefreshOverlay);
                    break;
            }
        }

        private void TextColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            //FEATURE#16024- M2_ST1 #31620 クローンオブジェクト未挿入ノードからのPrint面切替対応2
            if (this.m_bCanShowPropertyChanged == false)
            {
                return;
            }

            if (this.ViewModel == null || this.ViewModel.MyData == null || this.ViewModel.MyData.CanShowPropertyChanged == false)
            {
                return;
            }
            // Color changes redraw overlays without rebuilding the shape; CreateBrush rebuilds the
            // brush only if the resulting colors differ.
            this.Show(false, false, m_oViewModel.Dpm, false);
        }
        #endregion // イベントハンドラ
    }
}
