/*
 * Renders a GS1 composite symbol, a linear part plus a 2D part, as a design shape and as a print
 * element. Show builds the symbol from preview bytes through CreateSymbolWithErrorCheck. When that
 * throws, it falls back to zero-filled data from GetDefaultValue. Show(symbol, error) then draws
 * into a white GDI bitmap, recolors it and passes a BitmapSource to baseSymbolImage.
 * OptimizeSymbolSize fits magnification and composite height to the stored size, and
 * Data_PropertyChanged picks between it and Show for each changed property. m_oDrawingSymbol is
 * set only while a symbol is being built and makes nested calls return, because drawing writes the
 * area size back into the data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Runtime.InteropServices;

using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class CompositeSymbolShape : AreaShapeBase, IDisposable
    {
        /// <summary>
        /// Frees the GDI handle made by GetHbitmap in Show(symbol, error); that handle belongs to
        /// the caller, so skipping this call would leak one handle per redraw.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        //--------------------------------------
        private readonly UniqueList<string> m_oErrorList = new UniqueList<string>();

        /// <summary>
        /// The symbol being built by Show or OptimizeSymbolSize, cleared in their finally blocks.
        /// Both methods return at once while it is set, so a size write made during drawing cannot
        /// start a nested rebuild.
        /// </summary>
        private object m_oDrawingSymbol = null;

        /// <summary>
        /// Recolored bitmap from the last draw, or null when nothing could be drawn. Each draw
        /// disposes and replaces it, and GetPrintUIElement reads it after OnRefresh.
        /// </summary>
        public System.Drawing.Bitmap SymbolBitmap { get; private set; } = null;

        /// <summary>
        /// Reverse flag from the previous draw, kept so that the draw which turns reverse off still
        /// refreshes the back-object overlay.
        /// </summary>
        private bool m_bReverse = false;

        /// <summary>
        /// Static, so InitializeComponent runs for only one instance at a time.
        /// </summary>
        private static object m_oLockObject = new object();

        //静的ローカルオブジェクト生成
        static CompositeSymbolShape()
        {
            //何もしない
        }

        /// <summary>
        /// Throws InvalidOperationException before any UI is built when
        /// Library.CanCreateSymbolObject returns false.
        /// </summary>
        public CompositeSymbolShape(CompositeSymbolViewModelBase oCompositeSymbolViewModel, DesignViewModelBase oViewModel) : base(EnumShapeType.CompositeSymbol, oCompositeSymbolViewModel, oViewModel)
        {
            if (!Library.CanCreateSymbolObject()) throw new InvalidOperationException();

            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            // ViewModel reads DataContext, so it is null until this assignment and would become
            // null if DataContext were replaced by another type.
            DataContext = oCompositeSymbolViewModel;
            m_oDrawingSymbol = null;
            m_bReverse = false;
            CanDropVariable = true;
            CanMoveX = true;
            CanRotate = true;
        }

        public CompositeSymbolViewModelBase ViewModel { get { return DataContext as CompositeSymbolViewModelBase; } }

        /// <summary>
        /// The shape is drawn in edit mode and, in preview, only when the data allows a preview;
        /// Show collapses the control when this is false and an image already exists.
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                return ViewModel.IsEditMode || ViewModel.MyData.CanPreview;
            }
        }

        /// <summary>
        /// DPに印刷出力を行う為のUIElementの取得
        /// </summary>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, CompositeSymbol ObjectData, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // The shape is disposed when this block ends, so the place and the BitmapSource made
            // from its SymbolBitmap are taken before then.
            using (CompositeSymbolShape SymbolShape = new CompositeSymbolShape(new CompositeSymbolViewModelBase(ObjectData), oDesignViewModel))
            {
                byte[] byteData = ObjectData.PreviewDataByte1;

                // For Variable data with last-byte removal, a 16-character value starting with
                // "01" is cut to the 13 bytes after the prefix, dropping the final character. For
                // example, "0104912345678904" becomes "0491234567890". The length test runs on the
                // decoded text, but the copy works on the raw bytes.
                if (LibUI.IsRemoveLastByte(ObjectData))
                {
                    if (ObjectData.DataType == EnumDataType.Variable)
                    {
                        Encoding encoding;

                        // Text is decoded with the printer codepage. When there is no design view
                        // model or printer, or GetEncoding throws for the codepage,
                        // Encoding.Default is used; OnPlaced, CreateSymbolWithErrorCheck and
                        // GetDefaultValue repeat this fallback.
                        try
                        {
                            if (oDesignViewModel == null || oDesignViewModel.Printer == null)
                            {
                                encoding = Encoding.Default;
                            }
                            else
                            {
                                encoding = Encoding.GetEncoding(oDesignViewModel.Printer.BasicInfo.Codepage);
                            }
                        }
                        catch
                        {
                            encoding = Encoding.Default;
                        }

                        //印刷時に削除するターゲットの値のみを削除する
                        string data = encoding.GetString(byteData);
                        if (!string.IsNullOrEmpty(data) && data.Length == 16 && data.StartsWith("01"))
                        {
                            byte[] bytesForGtin = new byte[13];
                            Array.Copy(byteData, 2, bytesForGtin, 0, 13);
                            byteData = bytesForGtin;
                        }
                    }
                }

                // Only this validation sees the trimmed bytes; the draw done by OnRefresh rereads
                // PreviewDataByte1 through GetSymbolData and does its own trimming in
                // CreateSymbolWithErrorCheck.
                LibUI.ValidateSymbolData(byteData, ObjectData.PreviewDataByte2, ObjectData.Name, ObjectData.Name, ObjectData, ObjectData.PreviewDataEncoding);

                // Show draws nothing unless IsPlaced is true, so the shape is placed at the origin
                // with the stored rectangle and rotation before OnRefresh fills SymbolBitmap.
                SymbolShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                SymbolShape.OnRefresh();

                oRelativeShapePlace = SymbolShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                // Grid and Image take the rotated pixel size, and Stretch.Fill scales the bitmap
                // to exactly that size. GetBitmapSourceFromGDI builds the bitmap for the sheet,
                // mirror and object rotation.
                Grid oGrid = new Grid()
                {
                    Height = SymbolShape.PixelRectWithRotation.Height,
                    Width = SymbolShape.PixelRectWithRotation.Width,
                };

                oGrid.BeginInit();
                var bitmap = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, SymbolShape.SymbolBitmap);
                Image img = new Image()
                {
                    Height = oGrid.Height,
                    Width = oGrid.Width,
                    Stretch = Stretch.Fill,
                    Source = bitmap
                };

                oGrid.Children.Add(img);
                oGrid.EndInit();

                oUI = oGrid;
            }
        }

        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // Clip and both red overlays are cleared first, so nothing from the previous call
            // remains when GetOverlayClip returns null geometries.
            baseSymbolImage.Clip = null;
            HideRedOverlay();
            HideRedErrorOverlay();

            Geometry ClipGeometry;
            Geometry RedOverlayGeometry;
            Geometry RedErrorOverlayGeometry;
            Geometry BackGroundClip;
            Geometry BackObjectClip;

            GetOverlayClip(out ClipGeometry, out BackGroundClip, out RedOverlayGeometry, out RedErrorOverlayGeometry, out BackObjectClip);

            baseSymbolImage.Clip = ClipGeometry;

            if (RedOverlayGeometry != null) ShowRedOverlay(RedOverlayGeometry);
            if (RedErrorOverlayGeometry != null) ShowRedErrorOverlay(RedErrorOverlayGeometry);

            // On a color printer, edit mode checks the overlay color and records any error in
            // m_oErrorList. Preview instead clips the whole control to the back-object geometry.
            bool colorPrinter = m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter;
            if (ObjectViewModel.IsEditMode && colorPrinter)
            {
                CheckValidOverlayColorPrinter();
            }
            if (!ObjectViewModel.IsEditMode && colorPrinter)
            {
                //プレビューモードの場合、オーバーレイから背景オーバーレイの通りに色を変更
                Clip = BackObjectClip;
            }

            // Show(symbol, error) passes bBack as true when the symbol is or was reversed, and
            // passes bFrontReverse as true every time.
            if (bBack) ShowBackObjectsOverlay();

            if (bFrontReverse) ShowFrontReverseObjects();
        }

        public override Brush GetAreaShapeBrush()
        {
            // Returns null for a shape not drawn in the current mode; otherwise paints with the
            // image now shown, which is null until a draw has produced one.
            if (!IsEnableObject) return null;

            return new ImageBrush(baseSymbolImage.Source);
        }

        public override void CheckValidOverlayColorPrinter()
        {
            //オーバーレイ色切替対象外のIMG_XXXXより前の機種を使用している時
            // -> エラーチェックを行なわない
            bool blnValidOverlayColor;
            string strErrorMsg;
            // ERROR_COLOR_OVERLAY is removed once the overlay color is valid. While the color is
            // invalid, the message returned by IsValidOverlayColorPrinter is added. Other entries
            // in the list are left as they are.
            blnValidOverlayColor = IsValidOverlayColorPrinter(out strErrorMsg);

            //オーバーレイ色切替処理を行うIMG_XXXXへの選択切替に有効な場合
            if (this.m_oErrorList.Count > 0 && this.m_oErrorList.Contains(ERROR_COLOR_OVERLAY))
            {
                if (blnValidOverlayColor)
                {
                    //有効なオーバーレイ色が設定されたのでエラーは解除する
                    this.m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                }
            }

            //オーバーレイ色切替対象のIMG_XXXXを使用時のエラー
            if (!blnValidOverlayColor)
            {
                //オーバーレイ色が黒色でないため、エラーとしてエラーリストへ追加
                this.m_oErrorList.AddItem(strErrorMsg);
            }
        }

        //AreaShapeBaseの関数のオーバーライド
        public override void Dispose()
        {
            base.Dispose();
        }

        //AreaShapeBaseの関数のオーバーライド
        protected override void OnPlaced(bool bCreatingNew)
        {
            // Defaults are applied only to a newly created shape. EndInit sits in finally, so it
            // runs even when a step throws.
            if (bCreatingNew)
            {
                ViewModel.MyData.BeginInit();

                try
                {
                    //サイズ指定の有無
                    bool bHasSize = true;
                    // Read before OptimizeSymbolSize, which can overwrite the area size; a width
                    // or height of zero or less means no size was given.
                    if (ViewModel.MyData.AreaShapeHeight <= 0 || ViewModel.MyData.AreaShapeWidth <= 0)
                    {
                        bHasSize = false;
                    }

                    // Paste data starts as the zero-filled defaults from GetDefaultValue. For
                    // example, an EAN-13 composite gets twelve "0" characters for the first part
                    // and one "0" for a second part that was empty.
                    if (ViewModel.MyData.DataType == EnumDataType.Paste)
                    {
                        Encoding encoding;

                        try
                        {
                            if (m_oViewModel == null || m_oViewModel.Printer == null)
                            {
                                encoding = Encoding.Default;
                            }
                            else
                            {
                                encoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                            }
                        }
                        catch
                        {
                            encoding = Encoding.Default;
                        }

                        byte[][] defaultValue = GetDefaultValue();

                        ViewModel.MyData.PasteData1 = encoding.GetString(defaultValue[0]);
                        ViewModel.MyData.PasteData2 = encoding.GetString(defaultValue[1]);
                    }

                    OptimizeSymbolSize(true, true);

                    //サイズ指定がない場合は、拡大率を1mmに設定
                    if (!bHasSize)
                    {
                        // With no size given, magnification is raised to the number of dots in
                        // 0.25 mm, rounded half away from zero: Dpm 8 gives 2, and Dpm 11.8 gives
                        // 2.95, so 3. A larger existing value is kept.
                        if (m_oViewModel != null && m_oViewModel.Printer != null)
                        {
                            //Dpm:ドット数/mm 0.25mmサイズ
                            int dotSize025 = (int)Math.Round(m_oViewModel.Dpm * 0.25, 0, MidpointRounding.AwayFromZero);
                            //拡大率
                            ViewModel.MyData.Magnification = Math.Max(ViewModel.MyData.Magnification, dotSize025);
                        }
                    }
                    else
                    {
                        // With a size given, magnification is only held at 1 or more.
                        ViewModel.MyData.Magnification = Math.Max(ViewModel.MyData.Magnification, 1);
                    }
                }
                finally
                {
                    ViewModel.MyData.EndInit();
                }
            }

            // Show is called after EndInit; it returns without drawing whenever IsBeginingInit is
            // true.
            Show();
            base.OnPlaced(bCreatingNew);
        }

        //AreaShapeBaseの関数のオーバーライド
        protected override void OnPrinterChanged()
        {
            // Redraws only when a printer exists, since the codepage and symbol limits come from
            // it; the base handler runs in either case.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                Show();
            }
            base.OnPrinterChanged();
        }

        //AreaShapeBaseの関数のオーバーライド
        public override void OnRefresh()
        {
            // A refresh is a plain redraw and does not rerun size optimization.
            Show();
        }

        //2D横幅・縦幅の最適化を行う
        private void OptimizeSymbolSize(bool optimizeWidth, bool optimizeHeight)
        {
            // Every exception is swallowed, including one from the default-value fallback, and
            // values already written to the data stay in place.
            try
            {
                // Skipped when the shape is not placed, when a build is already under way, or when
                // there is no printer to take limits from.
                if (!IsPlaced) return;

                if (m_oDrawingSymbol != null) return;

                if (m_oViewModel == null || m_oViewModel.Printer == null) return;

                byte[][] symdata = GetSymbolData();

                //シンボルの生成
                m_oDrawingSymbol = ViewModel.MyData.GetSymbol(symdata[0], symdata[1], 0, m_oViewModel?.Printer);

                try
                {
                    // If the checked build throws, the symbol is built from GetDefaultValue's
                    // zero-filled data with 4 as the third argument, so sizing still has a symbol
                    // to work from.
                    try
                    {
                        m_oDrawingSymbol = CreateSymbolWithErrorCheck();
                    }
                    catch
                    {
                        byte[][] defaultValue = GetDefaultValue();

                        m_oDrawingSymbol = ViewModel.MyData.GetSymbol(defaultValue[0], defaultValue[1], 4, m_oViewModel?.Printer);
                    }

                    int width = ViewModel.MyData.AreaShapeWidth;
                    int height = ViewModel.MyData.AreaShapeHeight;
                    // OptimizeSize receives the currently stored area size, and its results are
                    // then read back through BarWidth and BarHeight.
                    var sizeBefore = new System.Drawing.Size(width, height);

                    if (m_oDrawingSymbol is LanbeVo.Designer.Drawing.GS1CompositeSymbol oGS1Symbol)
                    {
                        var commands = m_oViewModel.Printer.PrinterInfo.SymbolCommand;

                        oGS1Symbol.OptimizeSize(sizeBefore);

                        // Width optimization copies BarWidth into Magnification, capped at
                        // BarcodeZoomMax. On a color printer, the seven GS1 DataBar composite
                        // types use a cap of 12 instead. For example, BarWidth 15 with a cap of 12
                        // stores 12.
                        if (optimizeWidth && ViewModel.MyData.Magnification != oGS1Symbol.BarWidth)
                        {
                            int CompositeZoomMax = commands.BarcodeZoomMax;

                            //シロキャノンのみ特殊対応
                            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
                            {
                                var eCompositeType = ViewModel.MyData.CompositeType;

                                //シロキャノンは最大12で描画を行わないとU+00FFで描画エラーを起こす為
                                switch (eCompositeType)
                                {
                                    case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                                    case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                                    case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                                    case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                                        CompositeZoomMax = 12;
                                        break;
                                }
                            }
                            ViewModel.MyData.Magnification = Math.Min(oGS1Symbol.BarWidth, CompositeZoomMax);
                        }

                        // CompositeHeight is kept in two units. For STACKED and EXPANDED_STACKED
                        // it is BarHeight itself; for other types it is BarHeight times
                        // magnification, so BarHeight 3 at magnification 4 gives 12. Show(symbol,
                        // error) divides by magnification again for those other types.
                        int compositeHeightMinValue = 1;
                        var symbolType = oGS1Symbol.SymbolType;
                        switch (symbolType)
                        {
                            case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.EXPANDED_STACKED:
                            case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.STACKED:
                                compositeHeightMinValue = oGS1Symbol.BarHeight;
                                break;
                            default:
                                compositeHeightMinValue = oGS1Symbol.BarHeight * ViewModel.MyData.Magnification;
                                break;
                        }

                        // The stored height is capped at CompositeHeightMax from the printer's
                        // symbol commands.
                        if (optimizeHeight && ViewModel.MyData.CompositeHeight != compositeHeightMinValue)
                        {
                            ViewModel.MyData.CompositeHeight = Math.Min(compositeHeightMinValue, commands.CompositeHeightMax);
                        }
                    }
                    // Drawing writes the resulting area size back into the data; any nested Show
                    // or OptimizeSymbolSize this causes returns early while m_oDrawingSymbol is
                    // still set.
                    Show(m_oDrawingSymbol, ViewModel.IsDataError);
                }
                finally
                {
                    // Cleared in finally, so a failure cannot leave the guard set and block every
                    // later draw.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                //何もしない
            }
        }

        //コントロールの描画を行う
        // -> シンボル2Dの生成を行っている為、データ更新時には呼び出されない様に制御している
        private void Show()
        {
            try
            {
                // Returns during data init, before placement, and while a build is in progress;
                // the last check stops the reentry caused by Show(symbol, error) writing the area
                // size.
                if (ViewModel.MyData.IsBeginingInit) return;
                if (!IsPlaced) return;
                if (m_oDrawingSymbol != null) return;

                // If the shape is not drawn in this mode and has no image yet, it returns here
                // still visible. If it already has an image, it is collapsed but redrawn so the
                // image stays current.
                Visibility = Visibility.Visible;

                if (!IsEnableObject)
                {
                    if (baseSymbolImage.Source == null) return;

                    Visibility = Visibility.Collapsed;
                }

                try
                {
                    bool bCreateSymbolDefault;

                    // bCreateSymbolDefault records whether the zero-filled fallback symbol was
                    // used; in that case the size-change recheck below is skipped.
                    try
                    {
                        m_oDrawingSymbol = CreateSymbolWithErrorCheck();
                        bCreateSymbolDefault = false;
                    }
                    catch
                    {
                        byte[][] defaultValue = GetDefaultValue();
                        //シンボルの生成
                        m_oDrawingSymbol = ViewModel.MyData.GetSymbol(defaultValue[0], defaultValue[1], 4, m_oViewModel?.Printer);
                        bCreateSymbolDefault = true;
                    }

                    //元のサイズ取得
                    var OldSize = ViewModel.MyData.AreaShapeSize;

                    // In preview, the tooltip lists the first and second preview texts on two
                    // lines, prefixed "1D:" and "2D:".
                    if (!ViewModel.IsEditMode)
                    {
                        var text_1 = ViewModel.MyData.PreviewDataText1;
                        var text_2 = ViewModel.MyData.PreviewDataText2;
                        ViewModel.ToolTip = $"1D:{text_1}\r\n2D:{text_2}";
                    }

                    //強制的にシンボル再描画
                    var error = ViewModel.IsDataError;
                    Show(m_oDrawingSymbol, error);

                    // If the first draw changed AreaShapeSize, the symbol is built and checked
                    // again with the new size in place. It is drawn again only when IsDataError
                    // now differs; an exception here is caught below and the first draw remains.
                    if (!bCreateSymbolDefault)
                    {
                        var NewSize = ViewModel.MyData.AreaShapeSize;
                        if (OldSize.Width != NewSize.Width || OldSize.Height != NewSize.Height)
                        {
                            m_oDrawingSymbol = CreateSymbolWithErrorCheck();

                            //エラーの有無が変わった時は、再描画
                            var NewError = ViewModel.IsDataError;
                            if (error != NewError)
                            {
                                Show(m_oDrawingSymbol, NewError);
                            }
                        }
                    }
                }
                finally
                {
                    // Releases the guard exactly as OptimizeSymbolSize does.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                //何もしない
            }
        }

        //シンボル2Dの描画を行う
        private void Show(object symbol, bool error)
        {
            if (ViewModel.MyData.IsBeginingInit) return;

            bool bReverse;
            System.Windows.Media.Color cBarDelColor;
            System.Windows.Media.Color cBarColor;
            System.Windows.Media.Color cSpaceDelColor;
            System.Windows.Media.Color cSpaceColor;

            // On a color printer, GetColor supplies the colors and the reverse flag. Other devices
            // call GetObjectAttribute with the error and global-info reference state, then use
            // black bars on white with no reverse.
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                GetColor(error, ViewModel.MyData.HasGlobalDataReference, out cBarDelColor, out cSpaceDelColor, out cBarColor, out cSpaceColor, out bReverse);
            }
            else
            {
                GetObjectAttribute(error, ViewModel.MyData.HasGlobalInfoReference);

                bReverse = false;
                cBarDelColor = System.Windows.Media.Colors.Black;
                cBarColor = System.Windows.Media.Colors.Black;
                cSpaceDelColor = System.Windows.Media.Colors.White;
                cSpaceColor = System.Windows.Media.Colors.White;
            }

            // Only the two deletion colors are converted to System.Drawing; they become the
            // replacement colors in the remap below.
            System.Drawing.Color cBDC = System.Drawing.Color.FromArgb(cBarDelColor.A, cBarDelColor.R, cBarDelColor.G, cBarDelColor.B);
            System.Drawing.Color cSDC = System.Drawing.Color.FromArgb(cSpaceDelColor.A, cSpaceDelColor.R, cSpaceDelColor.G, cSpaceDelColor.B);

            //背景を白色に塗る
            System.Drawing.Bitmap objSymbolBitmap;
            if (symbol is LanbeVo.Designer.Drawing.GS1CompositeSymbol oGS1Symbol)
            {
                int magnification = ViewModel.MyData.Magnification;
                // Row height for the symbol: stacked types use CompositeHeight as is, while others
                // divide it by magnification with integer division and a floor of 1. For example,
                // 12 / 4 gives 3, and 3 / 4 gives 0, which is raised to 1.
                int height;
                var symbolType = oGS1Symbol.SymbolType;
                switch (symbolType)
                {
                    case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.EXPANDED_STACKED:
                    case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.STACKED:
                        height = Math.Max(ViewModel.MyData.CompositeHeight, 1);
                        break;
                    default:
                        height = Math.Max(ViewModel.MyData.CompositeHeight / ViewModel.MyData.Magnification, 1);
                        break;
                }

                var sizeNew = oGS1Symbol.GetDrawingSize(magnification, height);
                // An empty drawing size means the symbol cannot be drawn, which leaves
                // SymbolBitmap and the shown image null.
                if (sizeNew.IsEmpty)
                {
                    //描画不可
                    objSymbolBitmap = null;
                }
                else
                {
                    //最適化したサイズを、自分自身に反映する
                    if (sizeNew.Width > 0 && ViewModel.MyData.AreaShapeWidth != sizeNew.Width)
                    {
                        ViewModel.MyData.AreaShapeWidth = sizeNew.Width;
                    }
                    if (sizeNew.Height > 0 && ViewModel.MyData.AreaShapeHeight != sizeNew.Height)
                    {
                        ViewModel.MyData.AreaShapeHeight = sizeNew.Height;
                    }

                    // The symbol is drawn in pure black over a pure white fill, so the color remap
                    // below can find bar and space pixels by exact color.
                    objSymbolBitmap = new System.Drawing.Bitmap(sizeNew.Width, sizeNew.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (var g = System.Drawing.Graphics.FromImage(objSymbolBitmap))
                    {
                        using (var bg = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                        {
                            g.FillRectangle(bg, 0, 0, objSymbolBitmap.Width, objSymbolBitmap.Height);
                        }

                        //2Dシンボルを描画
                        oGS1Symbol.Draw(magnification, height, g, System.Drawing.Color.Black);
                    }
                }
            }
            else
            {
                objSymbolBitmap = null;
            }

            // The previous bitmap is disposed before it is replaced, even when nothing new is
            // drawn.
            if (this.SymbolBitmap != null)
            {
                this.SymbolBitmap.Dispose();
            }
            this.SymbolBitmap = null;

            BitmapSource src;

            if (objSymbolBitmap == null)
            {
                src = null;
            }
            else
            {
                // A second 32-bit bitmap receives the drawing with white remapped to the space
                // deletion color and black to the bar deletion color. On devices other than color
                // printers, both maps keep black and white.
                this.SymbolBitmap = new System.Drawing.Bitmap(objSymbolBitmap.Width, objSymbolBitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var g = System.Drawing.Graphics.FromImage(this.SymbolBitmap))
                using (var atr = new System.Drawing.Imaging.ImageAttributes())
                {
                    // Color Maps for color change 
                    var oMapWhite = new System.Drawing.Imaging.ColorMap
                    {
                        OldColor = System.Drawing.Color.White,
                        NewColor = cSDC
                    };

                    var oMapBlack = new System.Drawing.Imaging.ColorMap
                    {
                        OldColor = System.Drawing.Color.Black,
                        NewColor = cBDC
                    };

                    System.Drawing.Imaging.ColorMap[] colorMaps = { oMapWhite, oMapBlack };
                    // Set Color Mapping for ImageAttributes 
                    atr.SetRemapTable(colorMaps, System.Drawing.Imaging.ColorAdjustType.Bitmap);

                    var destRect = new System.Drawing.Rectangle(0, 0, objSymbolBitmap.Width, objSymbolBitmap.Height);
                    g.DrawImage(objSymbolBitmap,
                                 destRect,
                                 0, 0, objSymbolBitmap.Width, objSymbolBitmap.Height, System.Drawing.GraphicsUnit.Pixel,
                                 atr);
                }

                // GetHbitmap creates a GDI bitmap owned by the caller; DeleteObject in finally
                // frees it once WPF has made its BitmapSource.
                var hSymbolBitmap = IntPtr.Zero;
                try
                {
                    hSymbolBitmap = this.SymbolBitmap.GetHbitmap();
                    src = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hSymbolBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hSymbolBitmap);
                }
            }

            baseSymbolImage.Source = src;

            // Back objects are refreshed when the symbol is reversed now or was on the previous
            // draw, so going from true to false still refreshes once. The new state is stored
            // afterwards for the next call.
            ShowOverlay(bReverse || m_bReverse, true);

            m_bReverse = bReverse;
        }

        //シンボル2Dのエラーチェックを行う
        private object CreateSymbolWithErrorCheck()
        {
            Encoding encoding;

            object newSymbol = null;
            System.Drawing.Size sizeNew = System.Drawing.Size.Empty;

            // Each build starts with an empty error list, so m_oErrorList holds only this build's
            // errors plus any overlay-color error added afterwards.
            m_oErrorList.Clear();

            try
            {
                if (m_oViewModel == null || m_oViewModel.Printer == null)
                {
                    encoding = Encoding.Default;
                }
                else
                {
                    encoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                encoding = Encoding.Default;
            }

            try
            {
                //シンボル用サイズの取得
                byte[][] symdata = GetSymbolData();

                // For Variable data with last-byte removal, the first part is cut to a 13-byte
                // GTIN before the symbol is built. In edit mode the bytes come from IsAIGTINData's
                // AI data after its first two bytes. In preview, a 16-character value starting
                // with "01" loses its last character and the prefix.
                if (ViewModel.MyData.DataType == EnumDataType.Variable)
                {
                    if (LibUI.IsRemoveLastByte(ViewModel.MyData))
                    {
                        if (ViewModel.IsEditMode)
                        {
                            byte[] aiData = null;
                            string[] strType = null;

                            if (ViewModel.IsAIGTINData(out aiData, out strType))
                            {
                                //GetSymbolDataで取得するとAIの01で始まる処理がされているので、1文字目が01でなくても
                                //先頭のAIを取り除く必要がある
                                byte[] bytesForGtin = new byte[13];
                                Array.Copy(aiData, 2, bytesForGtin, 0, 13);
                                symdata[0] = bytesForGtin;
                            }
                        }
                        else if (symdata[0] != null)
                        {
                            string data = encoding.GetString(symdata[0]);

                            //1文字目が01で始まる16桁のデータ
                            //最後の1桁(チェックデジット)と先頭の2桁(01)を取り除く
                            if (!string.IsNullOrEmpty(data) && data.Length == 16 && data.StartsWith("01"))
                            {
                                data = data.Substring(0, 15);
                                data = data.Substring(2, 13);
                                symdata[0] = encoding.GetBytes(data);
                            }
                        }
                    }
                }

                // Built with 0 as the third argument, whereas the fallback builds pass 4.
                newSymbol = ViewModel.MyData.GetSymbol(symdata[0], symdata[1], 0, m_oViewModel?.Printer);

                // The size uses the same height units as Show(symbol, error); a result that is not
                // a composite symbol, or an empty size, marks the data as not drawable.
                if (newSymbol is LanbeVo.Designer.Drawing.GS1CompositeSymbol oGS1Symbol)
                {
                    int magnification = ViewModel.MyData.Magnification;
                    int height = 1;

                    var symbolType = oGS1Symbol.SymbolType;
                    switch (symbolType)
                    {
                        case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.EXPANDED_STACKED:
                        case LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.STACKED:
                            height = Math.Max(ViewModel.MyData.CompositeHeight, 1);
                            break;
                        default:
                            height = Math.Max(ViewModel.MyData.CompositeHeight / ViewModel.MyData.Magnification, 1);
                            break;
                    }

                    sizeNew = oGS1Symbol.GetDrawingSize(magnification, height);
                }
                else
                {
                    sizeNew = System.Drawing.Size.Empty;
                }

                // Validation runs per data type on arrays freshly read from GetSymbolData,
                // separate from the symdata used to build; every exception it throws goes to the
                // catch below.
                switch (ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        //エラーチェック
                        string dataName1 = "Paste Data1";
                        string dataName2 = "Paste Data2";

                        // Paste data is validated under the names "Paste Data1" and "Paste Data2".
                        // It is then rejected if the drawing size is empty or CheckPasteData
                        // returns false.
                        byte[][] symbolData = GetSymbolData();

                        // -> エラーチェックでArgumentOutOfRangeExceptionが発生する為、変数を作成して、エラーメッセージだけを変更
                        LibUI.ValidateSymbolData(symbolData[0], symbolData[1], dataName1, dataName2, ViewModel.MyData, encoding);

                        if (sizeNew.IsEmpty)
                        {
                            throw new InvalidOperationException("Invalid Paste Data");
                        }

                        if (!ViewModel.CheckPasteData(encoding, symbolData[0], symbolData[1]))
                        {
                            throw new InvalidOperationException("Invalid Paste Data");
                        }
                        break;
                    // Variable data is first checked against the drawing size. It is then trimmed
                    // and validated under the names "Variable Data1" and "Variable Data2", and
                    // rejected on an empty size.
                    case EnumDataType.Variable:
                        ViewModel.ErrorCheckVariable(sizeNew, encoding);

                        string dataName1_1 = "Variable Data1";
                        string dataName2_1 = "Variable Data2";

                        byte[][] symbolData_1 = GetSymbolData();

                        if (LibUI.IsRemoveLastByte(ViewModel.MyData))
                        {
                            if (ViewModel.IsEditMode)
                            {

                                // In edit mode, trimming applies only to a 16-byte first part.
                                // Without a GTIN AI, any AI type other than "01" in strType makes
                                // the data invalid.
                                if (symbolData_1[0] != null && symbolData_1[0].Length == 16)
                                {
                                    byte[] aiData = null;
                                    string[] strType = null;

                                    if (ViewModel.IsAIGTINData(out aiData, out strType))
                                    {
                                        //GetSymbolDataで取得するとAIの01で始まる処理がされているので、1文字目が01でなくても
                                        //先頭のAIを取り除く必要がある
                                        byte[] bytesForGtin = new byte[13];
                                        Array.Copy(aiData, 2, bytesForGtin, 0, 13);
                                        symbolData_1[0] = bytesForGtin;
                                    }
                                    else
                                    {
                                        if (strType != null)
                                        {
                                            foreach (string strTmpType in strType)
                                            {
                                                if (strTmpType.Equals("01") == false)
                                                {
                                                    throw new InvalidOperationException("Invalid Variable Data");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //プレビューモードの場合はGetPreviewDataTextでデータを取得
                                //共通大域情報を参照しているため
                                var tmpText = ViewModel.MyData.GetPreviewDataText(false);

                                // In preview, the first '|'-separated field must be 16 characters
                                // starting with "01". Removing index 15 and then the first two
                                // characters leaves 13, and any other value throws. An empty first
                                // field clears the first part.
                                if (!string.IsNullOrEmpty(tmpText))
                                {
                                    var texts = tmpText.Split('|');
                                    if (texts != null && !string.IsNullOrEmpty(texts[0]))
                                    {
                                        //1文字目が01で始まる16桁のデータ
                                        //01を1つ取り除くため15桁 ※最後の1桁はチェックデジットのため
                                        //加えて、先頭の2桁(01)を取り除く
                                        if (texts[0].StartsWith("01") && texts[0].Length == 16)
                                        {
                                            texts[0] = texts[0].Remove(15, 1);
                                            texts[0] = texts[0].Remove(0, 2);
                                            symbolData_1[0] = encoding.GetBytes(texts[0]);
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException("Invalid Variable Data");
                                        }
                                    }
                                    else
                                    {
                                        symbolData_1[0] = null;
                                    }
                                }
                            }
                        }

                        // -> エラーチェックでArgumentOutOfRangeExceptionが発生する為、変数を作成して、エラーメッセージだけを変更
                        LibUI.ValidateSymbolData(symbolData_1[0], symbolData_1[1], dataName1_1, dataName2_1, ViewModel.MyData, encoding);

                        if (sizeNew.IsEmpty)
                        {
                            throw new InvalidOperationException("Invalid Variable Data");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The message is always recorded, but the exception propagates only when there is
                // no symbol or no drawable size. A drawable symbol with invalid data is therefore
                // still returned for drawing.
                m_oErrorList.AddItem(ex.Message);

                if (newSymbol == null || sizeNew.IsEmpty)
                {
                    throw;
                }
            }

            return newSymbol;
        }

        //シンボルのDataを取得する
        private byte[][] GetSymbolData()
        {
            byte[] byteData1;
            byte[] byteData2;
            // Edit mode passes no bytes for either part, and preview passes the stored preview
            // bytes. Callers read [0] for the first part and [1] for the second.
            if (ViewModel.IsEditMode)
            {
                byteData1 = null;
                byteData2 = null;
            }
            else
            {
                byteData1 = ViewModel.MyData.PreviewDataByte1;
                byteData2 = ViewModel.MyData.PreviewDataByte2;
            }

            return new byte[][] { byteData1, byteData2 };
        }

        //一定のエラーが発生した時にバーコード領域に代わりに表示する内容を取得
        private byte[][] GetDefaultValue()
        {
            Encoding encoding;

            try
            {
                if (m_oViewModel == null || m_oViewModel.Printer == null)
                {
                    encoding = Encoding.Default;
                }
                else
                {
                    encoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                encoding = Encoding.Default;
            }

            // Data lengths size the zero-filled default. For Paste these are byte counts under the
            // codepage, where an empty first part counts 0 and an empty second part counts 1. For
            // Variable they come from GetDesignBarcodeValue1 and GetDesignBarcodeValue2.
            int pasteDataDefaultLength1, pasteDataDefaultLength2;
            string valueDefault_1 = string.Empty;
            string valueDefault_2 = string.Empty;

            switch (ViewModel.MyData.DataType)
            {
                case EnumDataType.Paste:
                    string pasteData1 = ViewModel.MyData.PasteData1;
                    string pasteData2 = ViewModel.MyData.PasteData2;

                    if (string.IsNullOrEmpty(pasteData1))
                    {
                        pasteDataDefaultLength1 = 0;
                    }
                    else
                    {
                        pasteDataDefaultLength1 = encoding.GetByteCount(pasteData1);
                    }

                    if (string.IsNullOrEmpty(pasteData2))
                    {
                        pasteDataDefaultLength2 = 1;
                    }
                    else
                    {
                        pasteDataDefaultLength2 = encoding.GetByteCount(pasteData2);
                    }
                    break;
                case EnumDataType.Variable:
                    byte[] prev1;
                    ViewModel.GetDesignBarcodeValue1(out prev1);
                    if (prev1 == null)
                    {
                        pasteDataDefaultLength1 = 0;
                    }
                    else
                    {
                        pasteDataDefaultLength1 = prev1.Length;
                    }

                    byte[] prev2;
                    ViewModel.GetDesignBarcodeValue2(out prev2);
                    if (prev2 == null)
                    {
                        pasteDataDefaultLength2 = 0;
                    }
                    else
                    {
                        pasteDataDefaultLength2 = prev2.Length;
                    }
                    break;
                default:
                    pasteDataDefaultLength1 = 0;
                    pasteDataDefaultLength2 = 0;
                    break;
            }

            // The first part has a fixed length per type, or a clamped data length for the
            // Expanded and GS1-128 types. The second part is that many "0" characters up to a
            // per-type cap; for example, a 500-byte second part for an omnidirectional DataBar
            // composite gives 338 zeros.
            switch (ViewModel.MyData.CompositeType)
            {
                case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                    valueDefault_1 = new string('0', 13);
                    int maxLength78 = Math.Min(pasteDataDefaultLength2, 338);
                    valueDefault_2 = new string('0', maxLength78);
                    break;
                case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                    valueDefault_1 = new string('0', 13);
                    int maxLength7 = Math.Min(pasteDataDefaultLength2, 95);
                    valueDefault_2 = new string('0', maxLength7);
                    break;
                case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                    valueDefault_1 = new string('0', 13);
                    int maxLength5 = Math.Min(pasteDataDefaultLength2, 219);
                    valueDefault_2 = new string('0', maxLength5);
                    break;
                case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                    // Expanded types clamp the length to 16 through 74 and start with "01": length
                    // 0 gives "01" plus 14 zeros, and length 100 gives 74 characters.
                    int pasteDataDefaultLength1Working = pasteDataDefaultLength1;
                    pasteDataDefaultLength1Working = Math.Max(pasteDataDefaultLength1Working, 16);
                    pasteDataDefaultLength1Working = Math.Min(pasteDataDefaultLength1Working, 76 - 2);
                    valueDefault_1 = "01";
                    valueDefault_1 += new string('0', pasteDataDefaultLength1Working - valueDefault_1.Length);
                    int maxLength1 = Math.Min(pasteDataDefaultLength2, 338);
                    valueDefault_2 = new string('0', maxLength1);
                    break;
                case EnumSymbolTypes.UpcA_Composite:
                    valueDefault_1 = new string('0', 11);
                    int maxLength4 = Math.Min(pasteDataDefaultLength2, 338);
                    valueDefault_2 = new string('0', maxLength4);
                    break;
                case EnumSymbolTypes.UpcE_Composite:
                    valueDefault_1 = new string('0', 10);
                    int maxLength2 = Math.Min(pasteDataDefaultLength2, 95);
                    valueDefault_2 = new string('0', maxLength2);
                    break;
                case EnumSymbolTypes.Ean13_Composite:
                    valueDefault_1 = new string('0', 12);
                    int maxLength6 = Math.Min(pasteDataDefaultLength2, 338);
                    valueDefault_2 = new string('0', maxLength6);
                    break;
                case EnumSymbolTypes.Ean8_Composite:
                    valueDefault_1 = new string('0', 7);
                    int maxLength71 = Math.Min(pasteDataDefaultLength2, 219);
                    valueDefault_2 = new string('0', maxLength71);
                    break;
                case EnumSymbolTypes.Gs1_128_CompositeCCAB:
                    // GS1-128 types clamp the first part to 7 through 48 zeros.
                    // Gs1_128_CompositeCCC allows up to 436 second-part zeros, and
                    // Gs1_128_CompositeCCAB allows 338.
                    int pasteDataDefaultLength1_1 = pasteDataDefaultLength1;
                    pasteDataDefaultLength1_1 = Math.Max(pasteDataDefaultLength1_1, 7);
                    pasteDataDefaultLength1_1 = Math.Min(pasteDataDefaultLength1_1, 48);
                    valueDefault_1 = new string('0', pasteDataDefaultLength1_1);
                    int maxLength3 = Math.Min(pasteDataDefaultLength2, 338);
                    valueDefault_2 = new string('0', maxLength3);
                    break;
                case EnumSymbolTypes.Gs1_128_CompositeCCC:
                    int pasteDataDefaultLength1_2 = pasteDataDefaultLength1;
                    pasteDataDefaultLength1_2 = Math.Max(pasteDataDefaultLength1_2, 7);
                    pasteDataDefaultLength1_2 = Math.Min(pasteDataDefaultLength1_2, 48);
                    valueDefault_1 = new string('0', pasteDataDefaultLength1_2);
                    int maxLength75 = Math.Min(pasteDataDefaultLength2, 436);
                    valueDefault_2 = new string('0', maxLength75);
                    break;
            }

            // A composite type outside these cases leaves both strings empty, giving two empty
            // arrays.
            byte[] bytesDefault1 = encoding.GetBytes(valueDefault_1);
            byte[] bytesDefault2 = encoding.GetBytes(valueDefault_2);

            return new byte[][] { bytesDefault1, bytesDefault2 };
        }

        //AreaShapeBaseの関数のオーバーライド
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first. A CompositeType change refits magnification and height,
            // an AreaShapeWidth change refits only magnification, and an AreaShapeHeight change
            // refits only CompositeHeight, each followed by Show. CanMouseOperation causes no
            // redraw; any other property redraws.
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "CompositeType":
                    OptimizeSymbolSize(true, true);
                    Show();
                    break;
                case "AreaShapeWidth":
                    OptimizeSymbolSize(true, false);
                    Show();
                    break;
                case "AreaShapeHeight":
                    OptimizeSymbolSize(false, true);
                    Show();
                    break;
                case "CanMouseOperation":
                    break;
                default:
                    Show();
                    break;
            }
        }
    }
}
