/*
 * Shows a graphic's bitmap as a shape on the design surface, recolored, sized and aligned to match
 * the object's data, and builds a separate element for printing. The constructor loads the bitmap
 * through the view model, pushes its pixel size back to the data, sets the resize handles and then
 * calls Show. Show decides the on/off colors from the device type and error state, rebuilds a
 * two-color copy of the bitmap when needed, sets stretch and alignment, and draws overlays. Data
 * property changes reload or resize the bitmap and then call Show again. The static print path
 * builds a temporary shape, copies its bitmap through GDI and wraps it in a Grid with
 * rotation-aware alignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using Drawing = System.Drawing;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes {
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    public partial class GraphicShape : AreaShapeBase, IDisposable {

        # region Members
        /// <summary>
        /// Error text returned by the view model's bitmap load. UpdateBitmap clears it on every
        /// reload, and CheckError adds it to the error list when it is not empty.
        /// </summary>
        private string m_sBitmapError;
        /// <summary>
        /// Set by UpdateBitmap so the next Show rebuilds the recolored image even if the colors are
        /// unchanged; Show clears it once it has run.
        /// </summary>
        private bool m_bChangeColor;
        /// <summary>
        /// Last on/off colors used for recoloring. Show compares new colors against them to skip a
        /// rebuild, and CreateBrush, GetIntersectReverse and the reverse overlay read them.
        /// </summary>
        private Color m_oOnColor;
        private Color m_oOffColor;
        /// <summary>
        /// Current error messages for this shape. CheckError rebuilds it and
        /// CheckValidOverlayColorPrinter adjusts it; its ToString text becomes the tooltip.
        /// </summary>
        private UniqueList<string> m_oErrorList = new UniqueList<string>();
        /// <summary>
        /// Inversion flag from the previous Show. Show passes the previous flag OR the current one
        /// as bBack. For example, previous true and now false still redraws the back objects once,
        /// and then this is set to false.
        /// </summary>
        private bool m_bReverse;

        /// <summary>
        /// Source bitmap from the view model, or null when loading failed. While it is null, Show
        /// draws no overlays, CreateBrush leaves the brush null and size updates do nothing.
        /// </summary>
        private BitmapSource m_oBitmap;
        /// <summary>
        /// DrawingBrush built by CreateBrush and handed out by GetAreaShapeBrush.
        /// </summary>
        private Brush m_oBrush;
        /// <summary>
        /// Lock shared by every instance. It serializes InitializeComponent, including for the
        /// temporary shapes built by GetPrintUIElement.
        /// </summary>
        private static object m_oLockObject;
        #endregion

        # region Constructors
        static GraphicShape() {
            m_oLockObject = new object();
        }

        /// <summary>
        /// Order matters here: DataContext must be set before UpdateBitmap, because the ViewModel
        /// property reads DataContext. UpdateBitmapSize must follow UpdateBitmap, because it reads
        /// the loaded bitmap's pixel size.
        /// </summary>
        public GraphicShape(GraphicViewModelBase oGraphicViewModel, DesignViewModelBase oViewModel) : base(EnumShapeType.Graphic, oGraphicViewModel, oViewModel) {
            lock (m_oLockObject) {
                InitializeComponent();
            }

            this.DataContext = oGraphicViewModel;

            m_bReverse = false;

            this.CanDropVariable = true;
            this.CanDropGraphic = true;
            this.CanDropImage = true;

            this.CanMoveX = true;
            this.CanRotate = true;

            this.UpdateBitmap();
            this.UpdateBitmapSize();
            this.UpdateResizeHandle();

            // Show returns at once while the data is in its begin-init state or the shape is not
            // placed; OnPlaced calls it again once the shape is placed.
            this.Show();
        }

        #endregion

        #region Properties
        public GraphicViewModelBase ViewModel {
            // Returns null if DataContext holds something other than a GraphicViewModelBase.
            get { return this.DataContext as GraphicViewModelBase; }
        }

        public BitmapSource Bitmap {
            get { return this.m_oBitmap; }
        }

        /// <summary>
        /// True in edit mode, or outside edit mode when the data allows preview. When false, Show
        /// collapses the shape once it has an image, and GetAreaShapeBrush returns null.
        /// </summary>
        public override bool IsEnableObject {
            get { return (this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview); }
        }
        #endregion

        #region Static
        /// <summary>
        /// Builds the print element by reusing the normal bitmap loading in a disposable temporary
        /// shape. It outputs a Grid sized to the rotated pixel rectangle plus the shape's place
        /// relative to the sheet.
        /// </summary>
        public static void GetPrintUIElement(
            DesignViewModelBase oDesignViewModel,
            bool bIsSheetRotated,
            bool bIsMirrorRotated,
            Graphic ObjectData,
            bool bIsRevision,
            out UIElement oUI,
            out IntPoint oRelativeShapePlace) {
            using (GraphicShape oGraphicShape = new GraphicShape(new GraphicViewModelBase(ObjectData), oDesignViewModel)) {
                // Placing at the origin triggers OnPlaced and therefore Show; OnRefresh runs Show
                // again so the shape reflects its placed state before the print place is read.
                oGraphicShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oGraphicShape.OnRefresh();
                oRelativeShapePlace = oGraphicShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                double dbRevisionValue = 0;
                // For a revision print, both sides shrink by the same amount. For example, a
                // revision value of 2 turns a 100x50 shape into 98x48. The Grid below is sized
                // from PixelRectWithRotation, not from these properties.
                if (bIsRevision) {
                    dbRevisionValue = AreaShapeBase.GetRevisionValue(oDesignViewModel.Dpm);
                    oGraphicShape.Height = oGraphicShape.Height - dbRevisionValue;
                    oGraphicShape.Width = oGraphicShape.Width - dbRevisionValue;
                }

                Grid oGrid = new Grid() { Height = oGraphicShape.PixelRectWithRotation.Height, Width = oGraphicShape.PixelRectWithRotation.Width };
                // BeginInit/EndInit bracket the setup so the Grid is initialized once, after its
                // child is added.
                oGrid.BeginInit();

                #region Bitmap
                BitmapSource oBitmap = null;

                #region Get Bitmap
                // With no bitmap, oBitmap stays null and the print Image has no source.
                if (oGraphicShape.Bitmap != null)
                using (MemoryStream stream = new MemoryStream()) {
                    // A BlackWhite WPF bitmap maps to a 1-bit indexed GDI bitmap; any other format
                    // is copied as 32-bit ARGB.
                    Drawing.Imaging.PixelFormat oPixelFormat = oGraphicShape.Bitmap.Format == PixelFormats.BlackWhite ?
                        Drawing.Imaging.PixelFormat.Format1bppIndexed : Drawing.Imaging.PixelFormat.Format32bppArgb;
                    using (Drawing.Bitmap oGDIBitmap = new Drawing.Bitmap(
                        oGraphicShape.Bitmap.PixelWidth, oGraphicShape.Bitmap.PixelHeight, oPixelFormat)) {
                        // LockBits gives a writable buffer at Scan0. CopyPixels fills the whole
                        // image (Int32Rect.Empty) into a buffer of Height*Stride bytes, using the
                        // GDI stride. UnlockBits must run before the GDI bitmap is read again.
                        Drawing.Imaging.BitmapData oGDIData = oGDIBitmap.LockBits(
                            new Drawing.Rectangle(Drawing.Point.Empty, oGDIBitmap.Size),
                            Drawing.Imaging.ImageLockMode.WriteOnly,
                            oPixelFormat
                            );
                        oGraphicShape.Bitmap.CopyPixels(Int32Rect.Empty, oGDIData.Scan0, oGDIData.Height * oGDIData.Stride, oGDIData.Stride);
                        oGDIBitmap.UnlockBits(oGDIData);

                        // Library.GetBitmapSourceFromGDI turns the GDI bitmap back into a
                        // BitmapSource, given the rotation and the sheet and mirror flags.
                        oBitmap = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, oGDIBitmap);
                    }
                }
                #endregion Get Bitmap

                #endregion Bitmap

                #region Alignment
                Image oPrintImage;
                // An Area print with fineness ratio keeps the aspect ratio (Uniform) and places
                // the image inside the Grid with the reversal-aware alignment. Every other case
                // stretches the image to fill the Grid.
                if (ObjectData.PrintMethod == EnumPrintMethod.Area && ObjectData.IsFinenessRatio) {
                    VerticalAlignment oPrintVerticalAlignment = VerticalAlignment.Top;
                    HorizontalAlignment oPrintHorizontalAlignment = HorizontalAlignment.Left;
                    GetPrintGraphicAlignment(bIsSheetRotated, bIsMirrorRotated, ObjectData, out oPrintVerticalAlignment, out oPrintHorizontalAlignment);

                    oPrintImage = new Image() {
                        Height = oGrid.Height,
                        Width = oGrid.Width,
                        Stretch = System.Windows.Media.Stretch.Uniform,
                        Source = oBitmap,
                        VerticalAlignment = oPrintVerticalAlignment,
                        HorizontalAlignment = oPrintHorizontalAlignment
                    };
                } else {
                    oPrintImage = new Image() {
                        Height = oGrid.Height,
                        Width = oGrid.Width,
                        Stretch = System.Windows.Media.Stretch.Fill,
                        Source = oBitmap,
                    };
                }
                #endregion Alignment

                oGrid.Children.Add(oPrintImage);
                oGrid.EndInit();
                oUI = oGrid;
            }
        }

        /// <summary>
        /// Get Graphic Print Alignment
        /// </summary>
        /// <param name="bIsSheetRotated">True if sheet is rotated</param>
        /// <param name="bIsMirrorRotated">True if Mirror is rotated</param>
        /// <param name="ObjectData">ObjectData</param>
        /// <param name="verticalAlignment">Out Alignment Vertical </param>
        /// <param name="horizontalAlignment">Out Alignment Horizontal</param>
        public static void GetPrintGraphicAlignment(bool bIsSheetRotated, bool bIsMirrorRotated, Graphic ObjectData, out VerticalAlignment verticalAlignment, out HorizontalAlignment horizontalAlignment) {
            // For 90 and 270 degrees, the area's vertical and horizontal settings swap axes. Each
            // rotation then reverses the axes that end up mirrored: 90 reverses vertical, 180
            // reverses both, 270 reverses horizontal.
            switch (ObjectData.Rotation) {
                case EnumRotation.Rotation0:
                    verticalAlignment = TextShapeDrawing.ConvertToVerticalAlignment(ObjectData.AreaVerticalAlignment);
                    horizontalAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(ObjectData.AreaHorizontalAlignment);
                    break;
                case EnumRotation.Rotation90:
                    verticalAlignment = TextShapeDrawing.ConvertToVerticalAlignment(ObjectData.AreaHorizontalAlignment);
                    horizontalAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(ObjectData.AreaVerticalAlignment);
                    verticalAlignment = ReverseVerticalAlignment(verticalAlignment);
                    break;
                case EnumRotation.Rotation180:
                    verticalAlignment = TextShapeDrawing.ConvertToVerticalAlignment(ObjectData.AreaVerticalAlignment);
                    horizontalAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(ObjectData.AreaHorizontalAlignment);
                    verticalAlignment = ReverseVerticalAlignment(verticalAlignment);
                    horizontalAlignment = ReverseHorizontalAlignment(horizontalAlignment);
                    break;
                case EnumRotation.Rotation270:
                    verticalAlignment = TextShapeDrawing.ConvertToVerticalAlignment(ObjectData.AreaHorizontalAlignment);
                    horizontalAlignment = TextShapeDrawing.ConvertToHorizontalAlignment(ObjectData.AreaVerticalAlignment);
                    horizontalAlignment = ReverseHorizontalAlignment(horizontalAlignment);
                    break;
                default:
                    // An unrecognized rotation falls back to Top/Left; the sheet and mirror flags
                    // below still apply to it.
                    verticalAlignment = VerticalAlignment.Top;
                    horizontalAlignment = HorizontalAlignment.Left;
                    break;
            }
            // The sheet and mirror flags apply a second reversal. Sheet only reverses both axes,
            // mirror only reverses horizontal, and both reverse vertical. For example,
            // Bottom/Right becomes Top/Left, Bottom/Left or Top/Right in those three cases.
            if (bIsSheetRotated == true && bIsMirrorRotated == false) {
                verticalAlignment = ReverseVerticalAlignment(verticalAlignment);
                horizontalAlignment = ReverseHorizontalAlignment(horizontalAlignment);
            } else if (bIsSheetRotated == false && bIsMirrorRotated == true) {
                horizontalAlignment = ReverseHorizontalAlignment(horizontalAlignment);
            } else if (bIsSheetRotated == true && bIsMirrorRotated == true) {
                verticalAlignment = ReverseVerticalAlignment(verticalAlignment);
            }
        }
        /// <summary>
        /// Reverse Vertical Alignment
        /// </summary>
        /// <param name="verticalAlignment">Alignment Vertical</param>
        /// <returns>Out Reverse Vertical Alignment</returns>
        public static VerticalAlignment ReverseVerticalAlignment(VerticalAlignment verticalAlignment) {
            // Swaps Top and Bottom and keeps Center and Stretch. Any other value gives Top, so
            // applying this twice restores Top and Bottom.
            switch (verticalAlignment) {
                case VerticalAlignment.Top:
                    return VerticalAlignment.Bottom;
                case VerticalAlignment.Center:
                    return verticalAlignment;
                case VerticalAlignment.Stretch:
                    return verticalAlignment;
                case VerticalAlignment.Bottom:
                    return VerticalAlignment.Top;
                default:
                    return VerticalAlignment.Top;
            }
        }
        /// <summary>
        /// Reverse Horizontal Alignment
        /// </summary>
        /// <param name="horizontalAlignment">Alignment Horizontal</param>
        /// <returns>Out Reverse Horizontal Alignment</returns>
        public static HorizontalAlignment ReverseHorizontalAlignment(HorizontalAlignment horizontalAlignment) {
            // Swaps Left and Right and keeps Center and Stretch. Any other value gives Left.
            switch (horizontalAlignment) {
                case HorizontalAlignment.Left:
                    return HorizontalAlignment.Right;
                case HorizontalAlignment.Center:
                    return horizontalAlignment;
                case HorizontalAlignment.Stretch:
                    return horizontalAlignment;
                case HorizontalAlignment.Right:
                    return HorizontalAlignment.Left;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        #endregion

        #region Methods

        #region Override
        public override bool GetIntersectReverse(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor) {
            // oColor is always the current on color, even when false is returned.
            oColor = m_oOnColor;
            // Only shapes printed in Reverse color report an overlap. Otherwise the rectangle is
            // empty and the result is false.
            if (this.ViewModel.MyData.PrintColor != EnumPrintColor.Reverse) {
                oIntersectRect = IntRect.Empty;
                return false;
            }

            // Returns true only when the given rectangle and this shape's DotRect actually
            // overlap.
            oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
            return !oIntersectRect.IsEmpty;
        }

        public override void Dispose() {
            base.Dispose();
        }

        protected override void OnPlaced(bool bCreatingNew) {
            this.Show();
        }
        public override void OnRefresh() {
            this.Show();
        }

        protected override void OnPrinterChanged() {
            // Redraws only when both the design view model and its printer are set; the base
            // handler always runs afterwards.
            if (this.m_oViewModel != null && this.m_oViewModel.Printer != null) {
                this.Show();
            }
            base.OnPrinterChanged();
        }

        /// <summary>
        /// Show Graphic Shape
        /// </summary>
        private void Show() {
            try {
                // Skipped while the data is in begin-init, so a batch of property changes does not
                // redraw once per change.
                if (this.ViewModel.MyData.IsBeginingInit == true) {
                    return;
                }

                if (this.IsPlaced == false) {
                    return;
                }

                this.Visibility = Visibility.Visible;

                // A disabled shape with no image yet returns here and stays visible. A disabled
                // shape that already has an image is collapsed, but the color, stretch and overlay
                // steps below still run.
                if (this.IsEnableObject == false) {
                    if (this.imgBaseContent.Source == null) {
                        return;
                    }
                    this.Visibility = Visibility.Collapsed;
                }

                bool bError = false;
                // Errors are checked only in edit mode; outside it bError stays false.
                if (this.ViewModel.IsEditMode == true) {
                    bError = this.CheckError();
                }

                Color oOnColor;
                Color oOffColor;
                Color oColorInverted;
                Color oColorChange;

                bool bCheckInvert;

                // A Telrivia printer takes all colors and the inversion flag from GetColor. Any
                // other device uses black on, transparent off when there is no conversion and
                // white off otherwise, and never inverts.
                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                    this.GetColor(bError, this.ViewModel.MyData.HasGlobalDataReference, out oOnColor, out oOffColor, out oColorInverted, out oColorChange, out bCheckInvert);
                } else {
                    bCheckInvert = false;
                    EnumAttributeType oEnumAttributeType = this.GetObjectAttribute(bError, this.ViewModel.MyData.HasGlobalInfoReference);

                    oOnColor = Colors.Black;
                    oColorInverted = Colors.Black;
                    oOffColor = (this.ViewModel.MyData.ActualConvertMethod == EnumConvertMethod.None) ? Colors.Transparent : Colors.White;
                    oColorChange = Colors.Transparent;

                    this.DisplayColorObjectStatus(oEnumAttributeType, false, false);

                    // In edit mode, every other shape re-checks its color-printer overlay
                    // validity. Shapes are matched by Name, so any shape sharing this name is
                    // skipped too.
                    if (this.ViewModel.IsEditMode == true) {
                        foreach (AreaShapeBase oArea in this.m_oViewModel.AreaShapes) {
                            if (this.ObjectData.Name == oArea.ObjectData.Name) {
                                continue;
                            }
                            oArea.CheckValidOverlayColorPrinter();
                        }
                    }
                }

                // With no conversion, the original bitmap is shown as it is. Otherwise a 1-bit
                // copy is rebuilt only after a reload or a color change.
                if (this.ViewModel.MyData.ActualConvertMethod == EnumConvertMethod.None) {
                    this.imgBaseContent.Source = this.m_oBitmap;
                } else {
                    if (this.m_bChangeColor == true || oOnColor.Equals(this.m_oOnColor) == false || oOffColor.Equals(this.m_oOffColor) == false) {
                        this.m_oOnColor = oOnColor;
                        this.m_oOffColor = oOffColor;

                        BitmapSource oBitmapSource = null;
                        if (this.m_oBitmap != null) {
                            try {
                                LibSystemResource.ExecuteGcCollectForced();

                                // In this palette, index 0 is the off color and index 1 is the on
                                // color. The converted copy is frozen when possible.
                                BitmapPalette oBitmapPalette = new BitmapPalette(new List<Color> { oOffColor, oOnColor });
                                oBitmapSource = new FormatConvertedBitmap(this.m_oBitmap, PixelFormats.Indexed1, oBitmapPalette, 0);
                                if (oBitmapSource.CanFreeze == true) {
                                    oBitmapSource.Freeze();
                                }

                                LibSystemResource.ExecuteGcCollectForced();
                            } catch (Exception ex) {
                                Manager.App.OutputExceptionLog(ex);
                                oBitmapSource = null;
                            }
                        }
                        this.imgBaseContent.Source = oBitmapSource;
                        this.CreateBrush();
                    }
                }


                //add diffusion check Case convertmethod = standard
                this.CreateBrush();

                this.m_bChangeColor = false;

                // Check size
                if (this.ViewModel.MyData.PrintMethod == EnumPrintMethod.Area && this.ViewModel.MyData.IsFinenessRatio) {
                    this.imgBaseContent.Stretch = System.Windows.Media.Stretch.Uniform;
                    switch (this.ViewModel.MyData.AreaVerticalAlignment) {
                        case EnumAreaVerticalAlignment.Top:
                            this.imgBaseContent.VerticalAlignment = VerticalAlignment.Top;
                            break;
                        case EnumAreaVerticalAlignment.Middle:
                            this.imgBaseContent.VerticalAlignment = VerticalAlignment.Center;
                            break;
                        case EnumAreaVerticalAlignment.Bottom:
                            this.imgBaseContent.VerticalAlignment = VerticalAlignment.Bottom;
                            break;
                    }
                    switch (this.ViewModel.MyData.AreaHorizontalAlignment) {
                        case EnumAreaHorizontalAlignment.Left:
                            this.imgBaseContent.HorizontalAlignment = HorizontalAlignment.Left;
                            break;
                        case EnumAreaHorizontalAlignment.Center:
                            this.imgBaseContent.HorizontalAlignment = HorizontalAlignment.Center;
                            break;
                        case EnumAreaHorizontalAlignment.Right:
                            this.imgBaseContent.HorizontalAlignment = HorizontalAlignment.Right;
                            break;
                    }
                } else {
                    this.imgBaseContent.Stretch = System.Windows.Media.Stretch.Fill;
                }

                // In Reverse print color, the base image is hidden and ShowOverlay draws the
                // reverse shape. Otherwise any leftover reverse shape is removed from
                // ShapeContents and cleared.
                if (this.ViewModel.ObjectData.PrintColor == EnumPrintColor.Reverse) {
                    this.imgBaseContent.Visibility = Visibility.Collapsed;
                } else {
                    this.imgBaseContent.Visibility = Visibility.Visible;

                    if (m_oReverseShape != null) {
                        this.ShapeContents.Remove(m_oReverseShape);
                        m_oReverseShape = null;
                    }
                }

                // Check m_oBitmap
                if (this.m_oBitmap != null) {
                    // Overlays are drawn only when a bitmap exists. The previous inversion flag is
                    // ORed in so the back objects are redrawn when inversion switches off.
                    this.ShowOverlay(bCheckInvert | this.m_bReverse, true);
                }

                this.m_bReverse = bCheckInvert;
            } catch (Exception ex) {
                Manager.App.OutputExceptionLog(ex);
            }
        }

        public override void ShowOverlay(bool bBack, bool bFrontReverse) {
            // The clip and both red overlays are cleared first. GetOverlayClip then supplies the
            // clip for the image, the clip for the reverse overlay, the two error areas and the
            // container clip.
            this.imgBaseContent.Clip = null;

            this.HideRedOverlay();
            this.HideRedErrorOverlay();

            Geometry oPosition1;
            Geometry oPosition2;
            Geometry oErrorGeometry;
            Geometry oErrorGeometryPrintGeometry;
            Geometry oContainerGeometry;
            this.GetOverlayClip(out oPosition1, out oPosition2, out oErrorGeometry, out oErrorGeometryPrintGeometry, out oContainerGeometry);

            // A Reverse shape draws its reverse overlay with the last on/off colors, clipped to
            // oPosition2, only when enabled; when disabled the existing reverse shape is hidden.
            // Any other shape clips its image to oPosition1.
            if (this.ObjectData.PrintColor == EnumPrintColor.Reverse) {
                if (this.IsEnableObject == true) {
                    this.ShowReverseOverlay(bBack, bFrontReverse, this.m_oOnColor, this.m_oOffColor, oPosition2);
                } else {
                    if (m_oReverseShape != null) {
                        m_oReverseShape.Visibility = Visibility.Collapsed;
                    }
                }
            } else {
                this.imgBaseContent.Clip = null;

                this.HideRedOverlay();
                this.HideRedErrorOverlay();

                this.imgBaseContent.Clip = oPosition1;
            }

            // Each error geometry that GetOverlayClip returns is shown as its own red overlay.
            if (oErrorGeometry != null) {
                this.ShowRedOverlay(oErrorGeometry);
            }

            if (oErrorGeometryPrintGeometry != null) {
                this.ShowRedErrorOverlay(oErrorGeometryPrintGeometry);
            }

            // On a color printer, edit mode re-checks overlay validity. Outside edit mode, the
            // whole shape is clipped to the container geometry instead.
            bool bIsColorPrinter = (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter);
            if (this.ObjectViewModel.IsEditMode && bIsColorPrinter) {
               CheckValidOverlayColorPrinter();
            }
            if (!this.ObjectViewModel.IsEditMode && bIsColorPrinter) {
                this.Clip = oContainerGeometry;
            }
            // bBack redraws the objects behind this one, and bFrontReverse redraws the reverse
            // objects in front of it.
            if (bBack) {
                ShowBackObjectsOverlay();
            }
            if (bFrontReverse) {
                ShowFrontReverseObjects();
            }
        }

        public override Brush GetAreaShapeBrush() {
            // A disabled shape contributes no brush.
            if (this.IsEnableObject == false) {
                return null;
            }
            return this.m_oBrush;
        }

        public override void CheckValidOverlayColorPrinter() {
            bool bUpdate = false;
            bool bIsError = false;

            string sError;
            // The result is true when the overlay check passes; CheckError treats false as a
            // failure.
            bIsError = this.IsValidOverlayColorPrinter(out sError);

            // Get Old Last Status.
            if (m_oErrorList.Count > 0 && m_oErrorList.Contains(ERROR_COLOR_OVERLAY)) {
                if (bIsError == true) {
                    m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                    bUpdate = true;
                }
            }
            if (bIsError == false) {
                m_oErrorList.AddItem(sError);
                bUpdate = true;
            }

            if (bUpdate == false) {
                return;
            }

            bool bError;
            // With an empty list the tooltip is cleared; otherwise it shows all messages. The
            // attribute display is then refreshed with the resulting error state.
            if (m_oErrorList.Count <= 0) {
                this.ViewModel.ToolTip = null;
                bError = false;
            } else {
                this.ViewModel.ToolTip = this.CreateErrorTip(m_oErrorList.ToString());
                bError = true;
            }

            EnumAttributeType oEnumAttributeType = this.GetObjectAttribute(bError, this.ViewModel.MyData.HasGlobalInfoReference);
            this.DisplayColorObjectStatus(oEnumAttributeType, false, false);
        }

        private void UpdateResizeHandle() {
            // Nothing changes while the base class disallows handle updates.
            if (this.CanUpdateSelectedHandle == false) {
                return;
            }

            // Area, Size and Rate allow every handle, and Printer allows none; any other print
            // method leaves the handles as they are.
            switch (this.ViewModel.MyData.PrintMethod) {
                case EnumPrintMethod.Area:
                case EnumPrintMethod.Size:
                case EnumPrintMethod.Rate:
                    this.ResizeHandle = EnumResizeHandle.All;
                    break;
                case EnumPrintMethod.Printer:
                    this.ResizeHandle = EnumResizeHandle.None;
                    break;
            }
        }

        private bool UpdateBitmap() {
            // State is reset before loading, so a failed load leaves a null bitmap and sets
            // m_bChangeColor, which makes the next Show rebuild its image.
            this.m_sBitmapError = string.Empty;
            this.m_oBitmap = null;
            this.m_bChangeColor = true;

            LibSystemResource.ExecuteGcCollectForced();

            bool bResult = false;
            try {
                // The view model writes the bitmap and the error text straight into the fields
                // through the out arguments.
                bResult = this.ViewModel.UpdateBitmap(out this.m_oBitmap, out this.m_sBitmapError);
            } catch (Exception ex) {
                // An exception is passed to HandleException and the bitmap is left null; the
                // forced collection in finally runs either way.
                this.HandleException(ex, false);
                this.m_oBitmap = null;
            } finally {
                LibSystemResource.ExecuteGcCollectForced();
            }
            return bResult;
        }

        private void UpdateBitmapSize(bool bResize = false) {
            try {
                if (this.m_oBitmap == null) {
                    return;
                }
                // Does nothing without a bitmap or while the data is still being created. Any
                // exception is silently ignored.
                if (this.ViewModel.MyData.IsCreating == true) {
                    return;
                }

                IntSize oNewSize = new IntSize(m_oBitmap.PixelWidth, m_oBitmap.PixelHeight);
                // The bitmap's pixel size is pushed to the view model. bResize is true only for
                // the BitmapUpdated, IsFinenessRatio and alignment property changes.
                this.ViewModel.UpdateGraphicSize(oNewSize, bResize);
            } catch {
            }
        }

        private void UpdatePrintMethod() {
            try {
                if (this.m_oBitmap == null) {
                    return;
                }

                IntSize oSize;
                // Printer mode sizes from the data's DefaultSize; every other mode uses the
                // explicit SizeWidth/SizeHeight. Any exception is silently ignored.
                if (this.ViewModel.MyData.PrintMethod == EnumPrintMethod.Printer) {
                    oSize = new IntSize(this.ViewModel.MyData.DefaultSize.Width, this.ViewModel.MyData.DefaultSize.Height);
                } else {
                    oSize = new IntSize(this.ViewModel.MyData.SizeWidth, this.ViewModel.MyData.SizeHeight);
                }
                this.ViewModel.UpdatePrintMethod(oSize);
            } catch {
            }
        }

        private bool CheckError() {
            // The list is rebuilt from scratch on every edit-mode Show.
            this.m_oErrorList.Clear();

            // For Input Case (Only Left-Top) in Print Area.
            string sError;
            // An Input graphic checks only its location (top-left) against the print area; every
            // other type checks its whole rectangle.
            if (this.ViewModel.MyData.GraphicType == EnumGraphicType.Input) {
                if (this.CheckLocationInPrintArea(out sError) == false) {
                    m_oErrorList.AddItem(sError);
                }
            } else {
                if (this.CheckRectInPrintArea(out sError) == false) {
                    m_oErrorList.AddItem(sError);
                }
            }

            // Check Bitmap Error
            if (String.IsNullOrEmpty(this.m_sBitmapError) == false) {
                m_oErrorList.AddItem(this.m_sBitmapError);
            }

            // Check Print Condition
            if (this.ViewModel.CheckPrintCondition(out sError) == false) {
                m_oErrorList.AddItem(sError);
            }

            string sOverlayPrinterError;
            if (this.IsValidOverlayColorPrinter(out sOverlayPrinterError) == false) {
                m_oErrorList.AddItem(sOverlayPrinterError);
            }

            // Returns true when any error was collected, and sets or clears the tooltip to match.
            if (m_oErrorList.Count <= 0) {
                this.ViewModel.ToolTip = null;
                return false;
            } else {
                this.ViewModel.ToolTip = this.CreateErrorTip(m_oErrorList.ToString());
                return true;
            }
        }

        /// <summary>
        /// Create Brush
        /// </summary>
        private void CreateBrush() {
            // The brush stays null when there is no bitmap.
            m_oBrush = null;
            if (this.m_oBitmap != null) {
                Color oOnColor = this.m_oOnColor;
                Color oOffColor = this.m_oOffColor;
                // Outside edit mode, a non-transparent off color is replaced by black; a
                // transparent off color is kept.
                if (this.ViewModel.IsEditMode == false && oOffColor != Colors.Transparent) {
                    oOffColor = Colors.Black;
                }

                LibSystemResource.ExecuteGcCollectForced();

                // In this palette, index 0 is the on color and index 1 is the off color.
                BitmapPalette oBitmapPalette = new BitmapPalette(new List<Color> { oOnColor, oOffColor });
                BitmapSource oBitmapSource = new FormatConvertedBitmap(this.m_oBitmap, PixelFormats.Indexed1, oBitmapPalette, 0);
                if (oBitmapSource.CanFreeze == true) {
                    oBitmapSource.Freeze();
                }

                IntSize oSize = this.ViewModel.MyData.AreaShapeSize;
                int nWidth, nHeight;
                // Check size
                if (ViewModel.MyData.PrintMethod == EnumPrintMethod.Area && ViewModel.MyData.IsFinenessRatio) {
                    // Fineness ratio scales by the smaller axis ratio and rounds half away from
                    // zero. For example, a 200x100 area and a 400x100 bitmap give min(0.5, 1.0) =
                    // 0.5, so the image is 200x50. Every other case fills the whole area size.
                    double dbRatio = Math.Min((double)oSize.Width / oBitmapSource.PixelWidth, (double)oSize.Height / oBitmapSource.PixelHeight);

                    nWidth = (int)Math.Round(oBitmapSource.PixelWidth * dbRatio, 0, MidpointRounding.AwayFromZero);
                    nHeight = (int)Math.Round(oBitmapSource.PixelHeight * dbRatio, 0, MidpointRounding.AwayFromZero);
                } else {
                    nWidth = oSize.Width;
                    nHeight = oSize.Height;
                }

                // The image is offset by the absolute base X/Y position from the data.
                Rect oImageRect = new Rect(
                    Math.Abs(this.ViewModel.MyData.GetGraphicDataBasePosX(false)),
                    Math.Abs(this.ViewModel.MyData.GetGraphicDataBasePosY(false)),
                    nWidth,
                    nHeight);
                DrawingGroup oDrawingGroup = new DrawingGroup();
                using (DrawingContext oDrawingContext = oDrawingGroup.Open()) {
                    // Draw Rect of Print Size.
                    oDrawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, oSize.Width, oSize.Height));

                    // Draw Bitmap.
                    oDrawingContext.DrawImage(oBitmapSource, oImageRect);
                }
                this.m_oBrush = new DrawingBrush(oDrawingGroup);

                LibSystemResource.ExecuteGcCollectForced();
            }
        }
        #endregion

        #region EventHandler
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            base.Data_PropertyChanged(sender, e);
            // The properties listed first return without redrawing. Properties that change the
            // bitmap reload it, and some also resize it; PrintMethod updates size and handles.
            // Every other name, including unlisted ones, only falls through to Show.
            switch (e.PropertyName) {
                case "CanMouseOperation":
                case "DataString":
                case "GraphicType":
                case "FileName":
                case "GraphicData":
                case "EntryMethod":
                case "CallType":
                case "CallName":
                case "VariableReference":
                case "VariableNumber":
                case "SizeHeight":
                case "SizeWidth":
                case "RatioHeight":
                case "RatioWidth":
                case "DefaultSize":
                    return;

                case "BitmapUpdated":
                case "IsFinenessRatio":
                case "AreaVerticalAlignment":
                case "AreaHorizontalAlignment":
                    // These changes reload the bitmap and resize the shape from the bitmap's new
                    // pixel size.
                    this.UpdateBitmap();
                    this.UpdateBitmapSize(true);
                    break;

                case "UpdateShape":
                case "CanPreview":
                    this.UpdateBitmap();
                    this.UpdateBitmapSize();
                    break;

                case "PrintMethod":
                    // Size is updated before the handles, and both read the new PrintMethod.
                    this.UpdatePrintMethod();
                    this.UpdateResizeHandle();
                    break;

                case "PrintGraphicData":
                    this.UpdateBitmap();
                    this.UpdateBitmapSize();
                    break;
            }

            this.Show();
        }
        #endregion
        #endregion
    }
}
