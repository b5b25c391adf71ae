/*
 * Draws a GS1 composite barcode (a linear part plus a two-dimensional part) as an image on the
 * design surface, and builds the same image for printing. GetSymbolData supplies two byte arrays:
 * in edit mode from the paste text or the designer variable values, in preview from the preview
 * bytes. CreateSymbolWithErrorCheck turns them into a symbol object and collects the error
 * tooltip. Show(object, bool) renders the symbol to a GDI bitmap, recolours it and hands a WPF
 * BitmapSource to baseSymbolImage. OptimizeSymbolSize first fits Magnification and CompositeHeight
 * to the area, and GetDefaultValue supplies zero-filled placeholder data when the real data cannot
 * be drawn. m_oDrawingSymbol is non-null only while a draw is running, so a nested call to Show or
 * OptimizeSymbolSize returns at once; one such call is the property-change handler reacting when
 * Show writes back the area size.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using LanbeVo.Designer.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;
using Brush = System.Windows.Media.Brush;
using Color = System.Drawing.Color;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class CompositeSymbolShape : AreaShapeBase
    {
        /// <summary>
        /// Holds the symbol object only for the span of one draw. Show() and OptimizeSymbolSize set
        /// it and clear it in a finally block, and both return at entry while it is non-null. Any
        /// nested redraw during a draw therefore does nothing.
        /// </summary>
        private object m_oDrawingSymbol;
        /// <summary>
        /// The recoloured bitmap from the last draw. Show(object, bool) disposes the previous one
        /// before replacing it, and sets it to null when the symbol has no drawing size.
        /// GetPrintUIElement reads it to build the print image.
        /// </summary>
        public Bitmap SymbolBitmap { get; private set; }
        /// <summary>
        /// Keeps the bOverlayRedIgnore value from the previous draw. The next ShowOverlay call then
        /// still asks for back objects once after that value turns from true to false.
        /// </summary>
        private bool m_bReverse;
        #region variable

        /// <summary>
        /// Static, so it is shared by every instance; only one instance at a time runs
        /// InitializeComponent, whether the shape is built for the designer or by
        /// GetPrintUIElement.
        /// </summary>
        private static object m_oLockObject = new object();
        /// <summary>
        /// Messages gathered by CreateSymbolWithErrorCheck and CheckValidOverlayColorPrinter. Its
        /// ToString() text becomes the error tooltip, and an empty list clears the tooltip.
        /// </summary>
        private UniqueList<string> m_oErrorList = new UniqueList<string>();

        #endregion

        /// <summary>
        /// Frees the GDI bitmap handle returned by Bitmap.GetHbitmap. The caller must release that
        /// handle, so Show(object, bool) calls this in a finally block after the WPF conversion.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #region constructor

        /// <summary>
        /// Throws InvalidOperationException when Library.CanCreateSymbolObject() is false, before
        /// any UI is built. The constructor sets up the shape but does not draw the symbol; drawing
        /// starts with OnPlaced or OnRefresh.
        /// </summary>
        public CompositeSymbolShape( CompositeSymbolViewModelBase oCompositeSymbolViewModel, DesignViewModelBase oViewModel)
            : base( EnumShapeType.CompositeSymbol, oCompositeSymbolViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {
            if (Library.CanCreateSymbolObject() == false) throw new System.InvalidOperationException();
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            // Must be set before UpdateResizeHandle runs, because ViewModel reads the view model
            // back from DataContext.
            this.DataContext = oCompositeSymbolViewModel;
            m_oDrawingSymbol = null;
            m_bReverse = false;
            this.CanDropVariable = true;
            this.CanMoveX = true;
            this.CanRotate = true;
            // Chooses which resize handles appear, based on CompositeType.
            this.UpdateResizeHandle();
        }
        #endregion

        #region method

        /// <summary>
        /// Casts DataContext back to the view model. It gives null if DataContext holds another
        /// type, and most members use the result without checking.
        /// </summary>
        public CompositeSymbolViewModelBase ViewModel
        {
            get
            {
                return this.DataContext as CompositeSymbolViewModelBase;
            }
        }

        /// <summary>
        /// True in edit mode, and in preview only when the data can be previewed. When it is false,
        /// Show() collapses the shape and GetAreaShapeBrush returns null.
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                return this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview;
            }
        }

        /// <summary>
        /// Builds a temporary shape for a CompositeSymbol, places it at the origin, draws it, and
        /// returns a Grid holding the rotated or mirrored bitmap together with the placement from
        /// GetPrintUIElementPlace. The temporary shape is disposed when the using block ends.
        /// </summary>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated
            , bool bIsMirrorRotated, CompositeSymbol ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            using (var oShape = new CompositeSymbolShape(new CompositeSymbolViewModelBase(ObjectData), oDesignViewModel))
            {
                // A local copy of the reference. Trimming below changes only the array passed to
                // ValidateSymbolData, not ObjectData.PreviewDataByte1. Drawing re-reads the
                // preview bytes and trims them separately in CreateSymbolWithErrorCheck.
                var previewData1 = ObjectData.PreviewDataByte1;

                if (LibUI.IsRemoveLastByte(ObjectData) && ObjectData.DataType == EnumDataType.Variable)
                {
                    //2次元コードの性状に応じてバーコードのコンテンツデータを修正する
                    Encoding oEncoding;

                    try
                    {
                        // Uses the printer's code page. It falls back to Encoding.Default when
                        // there is no view model or printer, or when GetEncoding throws for that
                        // code page. The same fallback is repeated in OnPlaced,
                        // CreateSymbolWithErrorCheck, GetSymbolData and GetDefaultValue.
                        if ((oDesignViewModel == null) || (oDesignViewModel.Printer == null)) oEncoding = Encoding.Default;
                        else oEncoding = Encoding.GetEncoding(oDesignViewModel.Printer.BasicInfo.Codepage);
                    }
                    catch
                    {
                        oEncoding = Encoding.Default;
                    }

                    var b1 = previewData1[0];
                    var s1 = oEncoding.GetString(previewData1);
                    // Only a 16-character value that starts with "01" is trimmed. Example:
                    // "0104912345678904" keeps the 13 bytes from index 2, giving "0491234567890";
                    // this drops the "01" prefix and the last character. Any other value is
                    // validated unchanged.
                    if (!string.IsNullOrEmpty(s1) && s1.Length == 16 && s1.StartsWith("01"))
                    {
                        var newByte = new byte[13];
                        //AI(01)の末尾に付与されているチェックコードを除外してスキャン
                        Array.Copy(previewData1, 2, newByte, 0, 13);
                        previewData1 = newByte;
                    }
                }
                // Both data labels are the object's Name, and the object's own preview encoding is
                // used instead of the printer code page.
                LibUI.ValidateSymbolData(previewData1, ObjectData.PreviewDataByte2, ObjectData.Name, ObjectData.Name, ObjectData, ObjectData.PreviewDataEncoding);

                // Placing must come first, because Show() returns early while IsPlaced is false.
                // OnRefresh then runs the full draw that fills SymbolBitmap.
                oShape.Place(new Point(0, 0), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oShape.OnRefresh();

                oRelativeShapePlace = oShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);
                // The Grid takes the rotated pixel bounds, and the Image stretches to fill them.
                // The rotated bitmap from GetBitmapSourceFromGDI therefore covers the whole
                // bounding box.
                var oGrid = new Grid()
                {
                    Height = oShape.PixelRectWithRotation.Height,
                    Width = oShape.PixelRectWithRotation.Width
                };
                // BeginInit and EndInit bracket the child being added, so the Grid finishes
                // initialising once, with its image in place.
                oGrid.BeginInit();
                var oBitmapSource = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, oShape.SymbolBitmap);
                var oImage = new Image()
                {
                    Height = oGrid.Height,
                    Width = oGrid.Width,
                    Stretch = Stretch.Fill,
                    Source = oBitmapSource
                };
                oGrid.Children.Add(oImage);
                oGrid.EndInit();
                oUI = oGrid;
            }
        }

        /// <summary>
        /// Clears the old clip and both red overlays first, so overlays from an earlier call do not
        /// remain, then applies the clips from GetOverlayClip. On colour printer devices, edit mode
        /// rechecks overlay validity, while preview mode clips the whole shape to the reserve clip.
        /// Back and front-reverse objects are shown only when the flags ask for them.
        /// </summary>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            this.baseSymbolImage.Clip = null;
            this.HideRedOverlay();
            this.HideRedErrorOverlay();

            Geometry oClip, oOverlayClip, oRedOverlayClip, oErrorOverlayClip, oClipRsv;
            this.GetOverlayClip(out oClip, out oOverlayClip, out oRedOverlayClip, out oErrorOverlayClip, out oClipRsv);

            this.baseSymbolImage.Clip = oClip;

            // Each red overlay appears only when GetOverlayClip returned a geometry for it.
            if (oRedOverlayClip != null) this.ShowRedOverlay(oRedOverlayClip);

            if (oErrorOverlayClip != null) this.ShowRedErrorOverlay(oErrorOverlayClip);

            var bIsColorPrinter = (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter);
            if (this.ObjectViewModel.IsEditMode && bIsColorPrinter) this.CheckValidOverlayColorPrinter();
            if (!this.ObjectViewModel.IsEditMode && bIsColorPrinter) this.Clip = oClipRsv;
            if (bBack) this.ShowBackObjectsOverlay();
            if (bFrontReverse) this.ShowFrontReverseObjects();
        }

        /// <summary>
        /// Wraps the current symbol image in a new brush each call. It returns null while the
        /// object is disabled, even if an image exists.
        /// </summary>
        public override Brush GetAreaShapeBrush()
        {
            if (this.IsEnableObject == false) return null;
            return new ImageBrush(this.baseSymbolImage.Source);
        }

        /// <summary>
        /// Changes the tooltip and colour status only when the overlay state changed. An overlay
        /// error already listed is removed once the overlay is valid again, and a new message is
        /// added while it is invalid. Example: the list holds only ERROR_COLOR_OVERLAY and the
        /// overlay is now valid, so the entry is removed, the tooltip is cleared and the status is
        /// drawn as not invalid. When the overlay is valid and no overlay error was listed, nothing
        /// is redrawn.
        /// </summary>
        public override void CheckValidOverlayColorPrinter()
        {
            var bDisplay = false;
            var bValid = false;

            var sToolTipText = string.Empty;
            bValid = this.IsValidOverlayColorPrinter(out sToolTipText);
            if (this.m_oErrorList.Count > 0)
            {
                if (this.m_oErrorList.Contains(ERROR_COLOR_OVERLAY))
                {
                    if (bValid)
                    {
                        this.m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                        bDisplay = true;
                    }
                }
            }

            if (!bValid)
            {
                // The message comes from IsValidOverlayColorPrinter, so the added text is whatever
                // that check reported this time.
                this.m_oErrorList.AddItem(sToolTipText);
                bDisplay = true;
            }

            if (bDisplay == false) return;

            bool bIsInvalid;
            // The shape counts as invalid while any error remains, including errors from
            // CreateSymbolWithErrorCheck that are not about the overlay.
            if (this.m_oErrorList.Count <= 0)
            {
                this.ViewModel.ToolTip = null;
                bIsInvalid = false;
            }
            else
            {
                this.ViewModel.ToolTip = CreateErrorTip(this.m_oErrorList.ToString());
                bIsInvalid = true;
            }
            var eAttr = this.GetObjectAttribute(bIsInvalid, this.ViewModel.MyData.HasGlobalInfoReference);
            this.DisplayColorObjectStatus(eAttr, false, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// For a newly created shape, the setup runs between BeginInit and EndInit. Show(object,
        /// bool) and Show() both return while IsBeginingInit holds, so nothing is drawn until the
        /// Show() call after EndInit. Shapes that are not new go straight to that Show().
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            if (bCreatingNew)
            {
                this.ViewModel.MyData.BeginInit();
                try
                {
                    var oResult = true;
                    // A zero or negative width or height means the area has no size yet. oResult
                    // is captured here, before OptimizeSymbolSize can change the area.
                    if (this.ViewModel.MyData.AreaShapeHeight <= 0 || this.ViewModel.MyData.AreaShapeWidth <= 0) oResult = false;

                    // A new paste object gets zero-filled placeholder text sized from its current
                    // paste data. Example: for an Ean13_Composite with empty paste data,
                    // PasteData1 becomes twelve zeros and PasteData2 becomes a single "0".
                    if (this.ViewModel.MyData.DataType == EnumDataType.Paste)
                    {
                        Encoding oEncoding;

                        try
                        {
                            if ((m_oViewModel == null) || (m_oViewModel.Printer == null)) oEncoding = Encoding.Default;
                            else oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                        }
                        catch
                        {
                            oEncoding = Encoding.Default;
                        }

                        var oData = this.GetDefaultValue();
                        this.ViewModel.MyData.PasteData1 = oEncoding.GetString(oData[0]);
                        this.ViewModel.MyData.PasteData2 = oEncoding.GetString(oData[1]);
                    }
                    // Runs inside the init bracket, so it may adjust Magnification and
                    // CompositeHeight, but any drawing it tries returns at the IsBeginingInit
                    // check.
                    this.OptimizeSymbolSize(true, true);
                    if (!oResult)
                    {
                        if ((m_oViewModel != null) && (m_oViewModel.Printer != null))
                        {
                            // Lower bound for an area with no size, rounded half away from zero.
                            // Example: Dpm 10 gives 2.5, which rounds to 3; Dpm 8 gives exactly 2.
                            var minMagnification = (int)Math.Round(m_oViewModel.Dpm * 0.25, 0, MidpointRounding.AwayFromZero);
                            this.ViewModel.MyData.Magnification = Convert.ToInt32(Math.Max(this.ViewModel.MyData.Magnification, minMagnification));
                        }
                    }
                    else
                    {
                        // An area with a size only needs Magnification to be at least 1. This also
                        // keeps the later CompositeHeight / Magnification divisions from using
                        // zero once this path has run.
                        this.ViewModel.MyData.Magnification = Convert.ToInt32(Math.Max(this.ViewModel.MyData.Magnification, 1));
                    }
                }
                finally
                {
                    // In a finally block, so the data never stays in init state when a step above
                    // throws.
                    this.ViewModel.MyData.EndInit();
                }
            }
            this.Show();
            base.OnPlaced(bCreatingNew);
        }

        /// <summary>
        /// Redraws only when a printer is present, because the encoding, the symbol and the size
        /// limits all come from the printer.
        /// </summary>
        protected override void OnPrinterChanged()
        {
            if ((m_oViewModel != null) && (m_oViewModel.Printer != null)) this.Show();
            base.OnPrinterChanged();
        }

        public override void OnRefresh()
        {
            this.Show();
        }

        #endregion

        #region private method

        /// <summary>
        /// Fits the symbol to the area size. GS1CompositeSymbol.OptimizeSize picks bar width and
        /// height for the limit, and the results are copied into Magnification (when optimizeWidth
        /// is set) and CompositeHeight (when optimizeHeight is set), then the symbol is drawn. It
        /// returns at once when the shape is not placed, a draw is already running, or there is no
        /// printer. Any exception ends it silently, and changes already written stay in place.
        /// </summary>
        private void OptimizeSymbolSize(bool optimizeWidth, bool optimizeHeight)
        {
            try
            {
                if (this.IsPlaced == false) return;
                if (this.m_oDrawingSymbol != null) return;
                if ((this.m_oViewModel == null) || (this.m_oViewModel.Printer == null)) return;

                var oData = this.GetSymbolData();
                // The symbol built here is replaced straight away by CreateSymbolWithErrorCheck or
                // by the fallback below. It sits in m_oDrawingSymbol while they run, so nested
                // redraws return early.
                this.m_oDrawingSymbol = this.ViewModel.MyData.GetSymbol(oData[0], oData[1], 0, this.m_oViewModel?.Printer);
                try
                {
                    try
                    {
                        this.m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                    }
                    catch
                    {
                        var oDefaultData = this.GetDefaultValue();
                        this.m_oDrawingSymbol = this.ViewModel.MyData.GetSymbol(oDefaultData[0], oDefaultData[1], 4, this.m_oViewModel?.Printer);
                    }

                    var width = this.ViewModel.MyData.AreaShapeWidth;
                    var height = this.ViewModel.MyData.AreaShapeHeight;
                    var limitSize = new Size(width, height);
                    if (this.m_oDrawingSymbol is GS1CompositeSymbol)
                    {
                        var oCompositeSymbol = this.m_oDrawingSymbol as GS1CompositeSymbol;
                        var symbolCommand = this.m_oViewModel.Printer.PrinterInfo.SymbolCommand;
                        oCompositeSymbol.OptimizeSize(limitSize);

                        // Magnification follows the fitted BarWidth, capped at BarcodeZoomMax. For
                        // the listed GS1 DataBar composite types on the
                        // EnumDeviceType.TelriviaPrinter device, the cap is 12 instead. Example: a
                        // StackedComposite fitted to BarWidth 15 on that device gets Magnification
                        // 12.
                        if (optimizeWidth && this.ViewModel.MyData.Magnification != oCompositeSymbol.BarWidth)
                        {
                            var compositeWidthMax = symbolCommand.BarcodeZoomMax;
                            if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                            {
                                //2次元コード部のサイズ拡大率は12以下であること（CX3シリーズの場合）
                                var compositeType = this.ViewModel.MyData.CompositeType;
                                switch (compositeType)
                                {
                                    case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                                    case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                                    case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                                        compositeWidthMax = 12;
                                        break;
                                }
                            }
                            this.ViewModel.MyData.Magnification = Math.Min(oCompositeSymbol.BarWidth, compositeWidthMax);
                        }

                        // For GS1-128 CC-A/B and CC-C, CompositeHeight is taken directly from
                        // BarHeight in dots. For other types it is BarHeight times Magnification,
                        // using the value possibly just changed above. Example: BarHeight 3 with
                        // Magnification 4 gives 12, capped at CompositeHeightMax. Show(object,
                        // bool) undoes this scaling by dividing by Magnification.
                        var compositeHeight = 1;
                        var symbolType = oCompositeSymbol.SymbolType;
                        switch (symbolType)
                        {
                            case GS1CompositeSymbol.SymbolTypes.GS1128CCAB:
                            case GS1CompositeSymbol.SymbolTypes.GS1128CCC:
                                //合成シンボルが一次元（CC-A/C単体）の場合は、ハイトサイズは一次元コードの縦幅（ドット）。
                                compositeHeight = oCompositeSymbol.BarHeight;
                                break;
                            default:
                                //2次元コードの高さ（ドット）＝　モジュールドット数×　シンボルの拡大率。
                                compositeHeight = oCompositeSymbol.BarHeight * this.ViewModel.MyData.Magnification;
                                break;
                        }
                        if (optimizeHeight && this.ViewModel.MyData.CompositeHeight != compositeHeight)
                        {
                            this.ViewModel.MyData.CompositeHeight = Math.Min(compositeHeight, symbolCommand.CompositeHeightMax);
                        }
                    }

                    // Draws with the newly fitted values, using the view model's current
                    // data-error state.
                    var bIsDataError = this.ViewModel.IsDataError;
                    this.Show(this.m_oDrawingSymbol, bIsDataError);
                }
                finally
                {
                    // Cleared in finally, so the re-entrancy guard is released even when drawing
                    // throws.
                    this.m_oDrawingSymbol = null;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Redraws from the current data. It tries the real data first; if
        /// CreateSymbolWithErrorCheck throws, it uses placeholder data and records that in bSet.
        /// When the real data was used and drawing changed the area size, the symbol is rebuilt,
        /// because print-area checks depend on that size, and it is redrawn only if the data-error
        /// state flipped. Any exception is swallowed, so a failed draw leaves the previous image.
        /// </summary>
        private void Show()
        {
            try
            {
                // Returns while the data is initialising, while the shape is not placed, and while
                // another draw holds m_oDrawingSymbol.
                if (this.ViewModel.MyData.IsBeginingInit) return;
                if (this.IsPlaced == false) return;
                if (this.m_oDrawingSymbol != null) return;

                this.Visibility = Visibility.Visible;
                if (this.IsEnableObject == false)
                {
                    // A disabled object with no image yet stops here and stays visible; one with an
                    // image is collapsed and still redrawn, as the other symbol shapes do.
                    if (this.baseSymbolImage.Source == null) return;
                    this.Visibility = Visibility.Collapsed;
                }

                try
                {
                    bool bSet;
                    try
                    {
                        this.m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                        bSet = false;
                    }
                    catch
                    {
                        var oData = this.GetDefaultValue();
                        this.m_oDrawingSymbol = this.ViewModel.MyData.GetSymbol(oData[0], oData[1], 4, this.m_oViewModel?.Printer);
                        bSet = true;
                    }

                    // Area size before drawing. Show(object, bool) may write the symbol's drawing
                    // size back into AreaShapeWidth and AreaShapeHeight.
                    var oSize1 = this.ViewModel.MyData.AreaShapeSize;

                    // In preview, the tooltip shows the two preview texts. In edit mode it is set
                    // instead by the finally block of CreateSymbolWithErrorCheck.
                    if (!this.ViewModel.IsEditMode)
                    {
                        this.ViewModel.ToolTip = string.Format(GetString("PreviewTip.CompositeSymbol"), this.ViewModel.MyData.PreviewDataText1, this.ViewModel.MyData.PreviewDataText2);
                    }
                    var bIsDataError = this.ViewModel.IsDataError;
                    this.Show(this.m_oDrawingSymbol, bIsDataError);
                    // Placeholder drawings are not rechecked, because their size says nothing
                    // about the real data.
                    if (!bSet)
                    {
                        var oSize2 = this.ViewModel.MyData.AreaShapeSize;
                        if (oSize1.Width != oSize2.Width || oSize1.Height != oSize2.Height)
                        {
                            this.m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                            var bNewError = this.ViewModel.IsDataError;
                            if (bIsDataError != bNewError)
                            {
                                this.Show(this.m_oDrawingSymbol, bNewError);
                            }
                        }
                    }
                }
                finally
                {
                    this.m_oDrawingSymbol = null;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Renders the symbol and sets baseSymbolImage. The symbol is drawn black on white into a
        /// GDI bitmap and copied through a colour remap into SymbolBitmap, white becoming the back
        /// colour and black the bar colour; the copy is then converted to a BitmapSource through an
        /// HBITMAP. Colours come from GetColor on the EnumDeviceType.TelriviaPrinter device, and
        /// are fixed black on white for other devices. When the symbol is not a GS1CompositeSymbol
        /// or has no drawing size, the image is cleared. It returns without drawing while the data
        /// is initialising.
        /// </summary>
        private void Show(object symbol, bool error)
        {
            if (this.ViewModel.MyData.IsBeginingInit) return;
            var bOverlayRedIgnore = false;
            System.Windows.Media.Color oBarColor, oBackColor, oTextColor, oLineColor;
            if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.GetColor(error
                                , this.ViewModel.MyData.HasGlobalDataReference
                                , out oBarColor
                                , out oBackColor
                                , out oTextColor
                                , out oLineColor
                                , out bOverlayRedIgnore);
            }
            else
            {
                bOverlayRedIgnore = false;
                // Other devices show error state through DisplayColorObjectStatus instead of
                // through colours.
                var oAttribute = this.GetObjectAttribute(error, this.ViewModel.MyData.HasGlobalInfoReference);
                oBarColor = Colors.Black;
                oTextColor = Colors.Black;
                oBackColor = Colors.White;
                oLineColor = Colors.White;
                this.DisplayColorObjectStatus(oAttribute, false, false);
                if (this.ViewModel.IsEditMode)
                {
                    // Redrawing this shape can change how it overlaps others, so in edit mode each
                    // other shape rechecks its colour overlay. Shapes are matched by Name, so this
                    // shape skips itself.
                    foreach (AreaShapeBase oAreaShape in this.m_oViewModel.AreaShapes)
                    {
                        if (this.ObjectData.Name == oAreaShape.ObjectData.Name) continue;
                        oAreaShape.CheckValidOverlayColorPrinter();
                    }
                }
            }

            var oColorBar = Color.FromArgb(oBarColor.A, oBarColor.R, oBarColor.G, oBarColor.B);
            var oColorBack = Color.FromArgb(oBackColor.A, oBackColor.R, oBackColor.G, oBackColor.B);
            var oColorText = Color.FromArgb(oTextColor.A, oTextColor.R, oTextColor.G, oTextColor.B);
            var oColorLine = Color.FromArgb(oLineColor.A, oLineColor.R, oLineColor.G, oLineColor.B);

            Bitmap oGdiBitmap = null;
            if (symbol is GS1CompositeSymbol)
            {
                var oCompositeSymbol = symbol as GS1CompositeSymbol;
                var magnification = this.ViewModel.MyData.Magnification;
                // Converts the stored CompositeHeight back into the unit that GetDrawingSize
                // takes, with at least 1. For 2D types this uses integer division. Example:
                // CompositeHeight 12 with Magnification 4 gives 3; CompositeHeight 10 with
                // Magnification 4 gives 2.
                int compositeHeight = 1;
                var symbolType = oCompositeSymbol.SymbolType;
                switch (symbolType)
                {
                    case GS1CompositeSymbol.SymbolTypes.GS1128CCAB:
                    case GS1CompositeSymbol.SymbolTypes.GS1128CCC:
                        //合成シンボルが一次元（CC-A/C単体）の場合は、ハイトサイズは一次元コードの縦幅（ドット）。
                        compositeHeight = Math.Max(this.ViewModel.MyData.CompositeHeight, 1);
                        break;
                    default:
                        //2次元コードの高さ（ドット）＝　モジュールドット数×　シンボルの拡大率。
                        compositeHeight = Math.Max(this.ViewModel.MyData.CompositeHeight / this.ViewModel.MyData.Magnification, 1);
                        break;
                }

                var oDrawingSize = oCompositeSymbol.GetDrawingSize(magnification, compositeHeight);
                if (oDrawingSize.IsEmpty)
                {
                    oGdiBitmap = null;
                }
                else
                {
                    // Writes the drawn size back into the data, only for positive values that
                    // differ. Show() compares the area size before and after this step to decide
                    // whether to rebuild the symbol.
                    if (oDrawingSize.Width > 0 && this.ViewModel.MyData.AreaShapeWidth != oDrawingSize.Width) this.ViewModel.MyData.AreaShapeWidth = oDrawingSize.Width;
                    if (oDrawingSize.Height > 0 && this.ViewModel.MyData.AreaShapeHeight != oDrawingSize.Height) this.ViewModel.MyData.AreaShapeHeight = oDrawingSize.Height;

                    oGdiBitmap = new Bitmap(oDrawingSize.Width, oDrawingSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (var graphics = Graphics.FromImage(oGdiBitmap))
                    {
                        // The white fill comes first, so the background is exactly the White that
                        // the remap table below looks for.
                        using (var oBackBrush = new SolidBrush(Color.White))
                            graphics.FillRectangle(oBackBrush, 0, 0, oGdiBitmap.Width, oGdiBitmap.Height);

                        oCompositeSymbol.Draw(magnification, compositeHeight, graphics, Color.Black);
                    }
                }
            }
            else
            {
                oGdiBitmap = null;
            }

            // The previous bitmap is disposed before the field is replaced, and the field stays
            // null when there is no new drawing.
            if (this.SymbolBitmap != null) this.SymbolBitmap.Dispose();
            this.SymbolBitmap = null;
            BitmapSource oBitmapSource;
            if (oGdiBitmap == null)
                oBitmapSource = null;
            else
            {
                this.SymbolBitmap = new Bitmap(oGdiBitmap.Width, oGdiBitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var graphics = Graphics.FromImage(this.SymbolBitmap))
                {
                    // The remap matches exact colours, so only pixels that are exactly White or
                    // exactly Black take the back and bar colours.
                    var oImageAttribute = new System.Drawing.Imaging.ImageAttributes();
                    var oColorMapNormal = new System.Drawing.Imaging.ColorMap();
                    oColorMapNormal.OldColor = Color.White;
                    oColorMapNormal.NewColor = oColorBack;
                    var oColorMapColor = new System.Drawing.Imaging.ColorMap();
                    oColorMapColor.OldColor = Color.Black;
                    oColorMapColor.NewColor = oColorBar;
                    var oMappingColor = new System.Drawing.Imaging.ColorMap[2] { oColorMapNormal, oColorMapColor };
                    oImageAttribute.SetRemapTable(oMappingColor, System.Drawing.Imaging.ColorAdjustType.Bitmap);

                    var oDrawingRect = new System.Drawing.Rectangle(0, 0, oGdiBitmap.Width, oGdiBitmap.Height);
                    graphics.DrawImage(oGdiBitmap
                                        , oDrawingRect
                                        , 0
                                        , 0
                                        , oGdiBitmap.Width
                                        , oGdiBitmap.Height
                                        , GraphicsUnit.Pixel
                                        , oImageAttribute);
                    oImageAttribute.Dispose();
                }

                // Starts at IntPtr.Zero, so the finally block still has a defined handle to pass
                // when GetHbitmap throws.
                var hBitmap = IntPtr.Zero;
                try
                {
                    hBitmap = this.SymbolBitmap.GetHbitmap();
                    oBitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap
                        , IntPtr.Zero
                        , System.Windows.Int32Rect.Empty
                        , BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
            // The source bitmap is no longer needed once its remapped copy and the BitmapSource
            // exist.
            if (oGdiBitmap != null) oGdiBitmap.Dispose();
            this.baseSymbolImage.Source = oBitmapSource;
            // Back objects are shown when this draw or the previous one asked for them. Example:
            // the previous draw set m_bReverse true and this one gives false, so back objects are
            // shown once more, then m_bReverse becomes false.
            this.ShowOverlay(bOverlayRedIgnore || this.m_bReverse, true);
            this.m_bReverse = bOverlayRedIgnore;
        }
        /// <summary>
        /// GS1-128 composites (CC-A/B and CC-C) can be resized in both directions. All other types
        /// resize by width only, and their height follows from the symbol. Nothing changes while
        /// CanUpdateSelectedHandle is false.
        /// </summary>
        private void UpdateResizeHandle()
        {
            if (!this.CanUpdateSelectedHandle) return;

            switch (this.ViewModel.MyData.CompositeType)
            {
                case EnumSymbolTypes.Gs1_128_CompositeCCC:
                case EnumSymbolTypes.Gs1_128_CompositeCCAB:
                    this.ResizeHandle = EnumResizeHandle.All;
                    break;
                default:
                    this.ResizeHandle = EnumResizeHandle.Width;
                    break;
            }
        }


        /// <summary>
        /// Builds the symbol from GetSymbolData and validates it, collecting messages in
        /// m_oErrorList, which is cleared first. Variable data of the AI(01) form has its "01"
        /// prefix and last check digit removed before the symbol is built. A validation failure is
        /// recorded but rethrown only when there is no symbol or the drawing size is empty;
        /// otherwise the symbol is returned and drawn with the message in the tooltip. In edit mode
        /// the finally block adds print-area, print-condition and overlay checks and sets the
        /// tooltip, even when the exception is rethrown.
        /// </summary>
        private object CreateSymbolWithErrorCheck()
        {
            Encoding oEncoding;
            object oSymbol = null;
            var oDrawingSize = Size.Empty;
            this.m_oErrorList.Clear();

            try
            {
                if ((m_oViewModel == null) || (m_oViewModel.Printer == null)) oEncoding = Encoding.Default;
                else oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            try
            {
                //データ取得
                byte[] oData1, oData2;
                var oData = this.GetSymbolData();
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:

                        oData1 = oData[0];
                        oData2 = oData[1];

                        break;
                    case EnumDataType.Variable:
                        if (LibUI.IsRemoveLastByte(this.ViewModel.MyData))
                        {
                            if (this.ViewModel.IsEditMode)
                            {
                                // Edit mode takes the GTIN bytes from IsAIGTINData and keeps the
                                // 13 bytes after "01", dropping the last check byte.
                                if (this.ViewModel.IsAIGTINData(out var bufferGS1AIData, out var sEachAIPrefix) == true)
                                {
                                    var newByte = new byte[13];
                                    //AI(01)の末尾に付与されているチェックコードを除外してスキャン
                                    Array.Copy(bufferGS1AIData, 2, newByte, 0, 13);
                                    oData[0] = newByte;
                                }
                            }
                            else
                            {
                                // Preview mode works on decoded text instead. Example:
                                // "0104912345678904" becomes "010491234567890" after Substring(0,
                                // 15), then "0491234567890" after Substring(2, 13), which is
                                // encoded back to bytes.
                                if (oData[0] != null)
                                {
                                    var prevData = oEncoding.GetString(oData[0]);
                                    if (!string.IsNullOrEmpty(prevData) && prevData.Length == 16 && prevData.StartsWith("01"))
                                    {
                                        //AI(01)の末尾に付与されているチェックコードを削除して表示
                                        prevData = prevData.Substring(0, 15);
                                        prevData = prevData.Substring(2, 13);
                                        oData[0] = oEncoding.GetBytes(prevData);
                                    }
                                }
                            }
                        }
                        oData1 = oData[0];
                        oData2 = oData[1];

                        break;
                    default:
                        oData1 = oData[0];
                        oData2 = oData[1];
                        break;
                }

                // Built with a third argument of 0; the fallbacks elsewhere use 4 with placeholder
                // data.
                oSymbol = this.ViewModel.MyData.GetSymbol(oData1, oData2, 0, this.m_oViewModel?.Printer);

                if (oSymbol is GS1CompositeSymbol)
                {
                    var oCompositeSymbol = oSymbol as GS1CompositeSymbol;
                    var magnification = this.ViewModel.MyData.Magnification;
                    var compositeHeight = 1;
                    var symbolType = oCompositeSymbol.SymbolType;
                    switch (symbolType)
                    {
                        case GS1CompositeSymbol.SymbolTypes.GS1128CCAB:
                        case GS1CompositeSymbol.SymbolTypes.GS1128CCC:
                            //合成シンボルが一次元（CC-A/C単体）の場合は、ハイトサイズは一次元コードの縦幅（ドット）。
                            compositeHeight = Math.Max(this.ViewModel.MyData.CompositeHeight, 1);
                            break;
                        default:
                            compositeHeight = Math.Max(this.ViewModel.MyData.CompositeHeight / this.ViewModel.MyData.Magnification, 1);
                            break;
                    }
                    // GetDrawingSize uses the same Magnification and height conversion as
                    // Show(object, bool), so an empty size here means Show would draw nothing.
                    oDrawingSize = oCompositeSymbol.GetDrawingSize(magnification, compositeHeight);
                }
                else
                {
                    oDrawingSize = Size.Empty;
                }

                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        var sParam1 = GetString("ErrorTip.PasteData1Name");
                        var sParam2 = GetString("ErrorTip.PasteData2Name");
                        // Validation re-reads the data with GetSymbolData, so it checks the
                        // untrimmed paste text rather than the arrays used to build the symbol.
                        var oPasteData = this.GetSymbolData();
                        LibUI.ValidateSymbolData(oPasteData[0], oPasteData[1], sParam1, sParam2, this.ViewModel.MyData, oEncoding);
                        // Paste data is invalid when the symbol has no drawing size or
                        // CheckPasteData rejects the two parts.
                        if (oDrawingSize.IsEmpty) throw new InvalidOperationException(GetString("ErrorTip.PasteInvalid"));
                        if (this.ViewModel.CheckPasteData(oEncoding, oPasteData[0], oPasteData[1]) == false) throw new InvalidOperationException(GetString("ErrorTip.PasteInvalid"));
                        break;
                    case EnumDataType.Variable:
                        //バーコードを２次元コードのデータキャパシティで自動切り捨てを行った場合は再度データが可能かチェックする。
                        this.ViewModel.ErrorCheckVariable(oDrawingSize, oEncoding);
                        var sParam11 = GetString("ErrorTip.VariableData1Name");
                        var sParam21 = GetString("ErrorTip.VariableData2Name");

                        // Re-read here for validation; the trimming below repeats the earlier
                        // trimming on this fresh copy.
                        var oVariableData = GetSymbolData();
                        if (LibUI.IsRemoveLastByte(this.ViewModel.MyData))
                        {
                            if (this.ViewModel.IsEditMode)
                            {
                                // In edit mode only a 16-byte first part is examined. A GTIN is
                                // trimmed; if it is not a GTIN and any reported AI prefix is other
                                // than "01", the data is rejected.
                                if ((oVariableData[0] != null) && (oVariableData[0].Length == 16))
                                {
                                    if (this.ViewModel.IsAIGTINData(out var bufferGS1AIData, out var sEachAIPrefix) == true)
                                    {
                                        var newByte = new byte[13];
                                        //AI(01)の末尾に付与されているチェックコードを除外してスキャン
                                        Array.Copy(bufferGS1AIData, 2, newByte, 0, 13);
                                        oVariableData[0] = newByte;
                                    }
                                    else if (sEachAIPrefix != null)
                                    {
                                        foreach (var sAIPrefix in sEachAIPrefix)
                                        {
                                            if (!sAIPrefix.Equals("01"))
                                            {
                                                throw new InvalidOperationException(GetString("ErrorTip.VariableInvalid"));
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Preview mode checks the preview text instead. The part before
                                // the first '|' must be 16 characters starting with "01",
                                // otherwise the data is rejected. An empty first part leaves the
                                // first data as null.
                                var dataText = this.ViewModel.MyData.GetPreviewDataText(false);
                                if (!string.IsNullOrEmpty(dataText))
                                {
                                    var splitedData = dataText.Split('|');
                                    if (splitedData != null && string.IsNullOrEmpty(splitedData[0]) == false)
                                    {
                                        if (splitedData[0].StartsWith("01") && splitedData[0].Length == 16)
                                        {
                                            //AI(01)の末尾に付与されているチェックコードを除外してスキャン
                                            splitedData[0] = splitedData[0].Remove(15, 1);
                                            splitedData[0] = splitedData[0].Remove(0, 2);
                                            oVariableData[0] = oEncoding.GetBytes(splitedData[0]);
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException(GetString("ErrorTip.VariableInvalid"));
                                        }
                                    }
                                    else
                                    {
                                        oVariableData[0] = null;
                                    }
                                }
                            }
                        }
                        LibUI.ValidateSymbolData(oVariableData[0], oVariableData[1], sParam11, sParam21, this.ViewModel.MyData, oEncoding);
                        if (oDrawingSize.IsEmpty) throw new InvalidOperationException(GetString("ErrorTip.VariableInvalid"));
                        break;
                }
            }
            catch (Exception oException)
            {
                // Every failure is recorded for the tooltip. A symbol that can still be drawn is
                // returned rather than thrown, so Show keeps the real data and does not fall back
                // to the placeholder.
                this.m_oErrorList.AddItem(oException.Message);
                if ((oSymbol == null) || (oDrawingSize.IsEmpty)) throw;
            }
            finally
            {
                if (this.ViewModel.IsEditMode)
                {
                    string sTip;
                    if (this.ViewModel.MyData.DataType == EnumDataType.Variable)
                    {
                        // Variable objects check only their location against the print area; other
                        // data types check the whole rectangle.
                        if (this.CheckLocationInPrintArea(out sTip) == false) this.m_oErrorList.AddItem(sTip);
                    }
                    else
                    {
                        if (this.CheckRectInPrintArea(out sTip) == false) this.m_oErrorList.AddItem(sTip);
                    }

                    if (this.ViewModel.CheckPrintCondition(out sTip) == false) this.m_oErrorList.AddItem(sTip);
                    if (this.IsValidOverlayColorPrinter(out sTip) == false) this.m_oErrorList.AddItem(sTip);
                    if (this.m_oErrorList.Count <= 0)
                    {
                        this.ViewModel.ToolTip = null;
                    }
                    else
                    {
                        this.ViewModel.ToolTip = CreateErrorTip(this.m_oErrorList.ToString());
                    }
                }
            }
            return oSymbol;
        }


        /// <summary>
        /// Returns the two data parts as byte arrays. In edit mode, paste text is encoded with the
        /// printer code page (null counts as empty) and variable data comes from the designer
        /// values; any other data type throws. Preview returns the preview bytes unchanged, with no
        /// splitting or trimming.
        /// </summary>
        private byte[][] GetSymbolData()
        {
            Encoding oEncoding;
            try
            {
                if ((m_oViewModel == null) || (m_oViewModel.Printer == null)) oEncoding = Encoding.Default;
                else oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            byte[] oData1;
            byte[] oData2;

            if (this.ViewModel.IsEditMode)
            {
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        var sData1 = this.ViewModel.MyData.PasteData1 == null ? string.Empty : this.ViewModel.MyData.PasteData1;
                        var sData2 = this.ViewModel.MyData.PasteData2 == null ? string.Empty : this.ViewModel.MyData.PasteData2;
                        oData1 = oEncoding.GetBytes(sData1);
                        oData2 = oEncoding.GetBytes(sData2);
                        break;
                    case EnumDataType.Variable:
                        this.ViewModel.GetDesignBarcodeValue1(out oData1);
                        this.ViewModel.GetDesignBarcodeValue2(out oData2);
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // Assumes both arrays are non-null here. When only the first part has data, it is
                // split at its first '|'. Example: "0104912345678904|10ABC" gives
                // "0104912345678904" and "10ABC". Without a '|' both parts stay unchanged.
                if (oData1.Length > 0 && oData2.Length == 0)
                {
                    int iSlashPos = -1;
                    int iData1Count = -1;
                    int iData2Count = -1;

                    for (int i = 0; i < oData1.Length; i++)
                    {
                        if (oData1[i] == '|')
                        {
                            iSlashPos = i;
                            iData1Count = i;
                            iData2Count = (oData1.Length - (i + 1));
                            break;
                        }
                    }

                    if (iData1Count >= 0 && iData2Count >= 0)
                    {
                        byte[] newBuffer = new byte[oData1.Length];
                        oData1.CopyTo(newBuffer, 0);

                        oData1 = new byte[iData1Count];
                        Array.Copy(newBuffer, oData1, oData1.Length);

                        oData2 = new byte[iData2Count];
                        Array.Copy(newBuffer, iSlashPos + 1, oData2, 0, iData2Count);
                    }
                }

                // The symbol definition is looked up through Manager.Printer, not through the view
                // model's printer.
                var oSymbolObject = Manager.Printer.Symbols[this.ViewModel.MyData.CompositeType];
                if (oSymbolObject != null)
                {
                    if ((oSymbolObject.VariableLength == true) && (this.ViewModel.MyData.IsRemoveTrailingSpaces == true))
                    {
                        // Trailing spaces are removed from the second part only for
                        // variable-length symbols with IsRemoveTrailingSpaces set. The byte count
                        // comes from the number of spaces times the encoded size of one space.
                        // Example: "ABC  " loses 2 bytes with a one-byte space and keeps 3.
                        var sData = oEncoding.GetString(oData2);
                        var sDataRsv = sData.TrimEnd(' ');
                        if (sDataRsv.Length < sData.Length)
                        {
                            var iSpaceByteLength = sData.Length - sDataRsv.Length;
                            var iSpaceNeedByteLength = oEncoding.GetByteCount(" ") * iSpaceByteLength;
                            byte[] oData2Rsv = new byte[oData2.Length - iSpaceNeedByteLength];
                            Array.Copy(oData2, oData2Rsv, oData2Rsv.Length);
                            oData2 = oData2Rsv;
                        }
                    }
                }
            }
            else
            {
                oData1 = this.ViewModel.MyData.PreviewDataByte1;
                oData2 = this.ViewModel.MyData.PreviewDataByte2;
            }
            return new byte[][] { oData1, oData2 };
        }

        /// <summary>
        /// Builds zero-filled placeholder data in the printer encoding, so a symbol can be drawn
        /// when the real data fails. The current data supplies the lengths, which are then fixed or
        /// clamped per CompositeType. Types not listed give two empty arrays.
        /// </summary>
        private byte[][] GetDefaultValue()
        {
            Encoding oEncoding;
            try
            {
                if ((m_oViewModel == null) || (m_oViewModel.Printer == null)) oEncoding = Encoding.Default;
                else oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            int length1, length2;
            var sData1 = string.Empty;
            var sData2 = string.Empty;
            switch (this.ViewModel.MyData.DataType)
            {
                case EnumDataType.Paste:
                    var s1 = this.ViewModel.MyData.PasteData1;
                    var s2 = this.ViewModel.MyData.PasteData2;

                    if (string.IsNullOrEmpty(s1)) length1 = 0;
                    else length1 = oEncoding.GetByteCount(s1);

                    // An empty second paste part counts as length 1, so the placeholder still has
                    // one digit in the composite part. Variable data with no value counts as 0.
                    if (string.IsNullOrEmpty(s2))
                        length2 = 1;
                    else
                        length2 = oEncoding.GetByteCount(s2);
                    break;
                case EnumDataType.Variable:
                    var oBuffer = new byte[0];
                    this.ViewModel.GetDesignBarcodeValue1(out oBuffer);
                    if (oBuffer == null) length1 = 0;
                    else length1 = oBuffer.Length;
                    oBuffer = new byte[0];
                    this.ViewModel.GetDesignBarcodeValue2(out oBuffer);
                    if (oBuffer == null) length2 = 0;
                    else length2 = oBuffer.Length;
                    break;
                default:
                    length1 = 0;
                    length2 = 0;
                    break;
            }

            switch (this.ViewModel.MyData.CompositeType)
            {
                case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                    // DataBar types use a fixed 13-digit first part; only the composite part
                    // follows the current data, capped per type.
                    sData1 = new string('0', 13);

                    {
                        var iLength = Math.Min(length2, 338);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                    sData1 = new string('0', 13);
                    {
                        var iLength = Math.Min(length2, 95);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                    sData1 = new string('0', 13);
                    {
                        var iLength = Math.Min(length2, 219);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                    {
                        // The first part is clamped between 16 and 74 characters and starts with
                        // "01". Example: current length 5 gives "01" plus 14 zeros, and length 100
                        // gives 74 characters.
                        var iLength = length1;
                        iLength = Math.Max(iLength, 16);
                        iLength = Math.Min(iLength, 74);

                        sData1 = "01";
                        sData1 += new string('0', iLength - sData1.Length);

                        iLength = Math.Min(length2, 338);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.UpcA_Composite:
                    sData1 = new string('0', 11);

                    {
                        var iLength = Math.Min(length2, 338);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.UpcE_Composite:
                    sData1 = new string('0', 10);
                    {
                        var iLength = Math.Min(length2, 95);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Ean13_Composite:
                    sData1 = new string('0', 12);

                    {
                        var iLength = Math.Min(length2, 338);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Ean8_Composite:
                    sData1 = new string('0', 7);
                    {
                        var iLength = Math.Min(length2, 219);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Gs1_128_CompositeCCAB:
                    {
                        // GS1-128 first parts keep their current length clamped between 7 and 48.
                        // Example: length 3 gives seven zeros.
                        var iLength = length1;
                        iLength = Math.Max(iLength, 7);
                        iLength = Math.Min(iLength, 48);

                        sData1 = new string('0', iLength);

                        iLength = Math.Min(length2, 338);
                        sData2 = new string('0', iLength);
                    }
                    break;
                case EnumSymbolTypes.Gs1_128_CompositeCCC:
                    {
                        {
                            var iLength = length1;
                            iLength = Math.Max(iLength, 7);
                            iLength = Math.Min(iLength, 48);

                            sData1 = new string('0', iLength);

                            // CC-C has a higher composite cap than CC-A/B.
                            iLength = Math.Min(length2, 436);
                            sData2 = new string('0', iLength);
                        }
                    }
                    break;
            }

            var oData1 = oEncoding.GetBytes(sData1);
            var oData2 = oEncoding.GetBytes(sData2);

            return new byte[][] { oData1, oData2 };
        }
        #endregion

        #region event

        /// <summary>
        /// The base handler runs first. A CompositeType change updates the resize handles, refits
        /// width and height, and redraws. A width change refits only width-derived values and a
        /// height change only height-derived ones, then both redraw. CanMouseOperation is ignored,
        /// and any other property redraws. While a draw is running, the guard checks in
        /// OptimizeSymbolSize and Show() make these calls return at once.
        /// </summary>
        protected override void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "CompositeType":
                    this.UpdateResizeHandle();
                    this.OptimizeSymbolSize(true, true);
                    this.Show();
                    break;
                case "AreaShapeWidth":
                    this.OptimizeSymbolSize(true, false);
                    this.Show();
                    break;
                case "AreaShapeHeight":
                    this.OptimizeSymbolSize(false, true);
                    this.Show();
                    break;
                case "CanMouseOperation":
                    break;
                default:
                    this.Show();
                    break;
            }
        }

        #endregion
    }
}
