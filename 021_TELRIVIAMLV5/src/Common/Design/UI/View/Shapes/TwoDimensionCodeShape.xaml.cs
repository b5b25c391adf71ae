/*
 * Renders a two-dimensional barcode symbol (QR family, PDF417 or MicroPDF, DataMatrix or MaxiCode)
 * as a WPF image and keeps the model's area size in step with what is drawn. Placement, refresh,
 * printer changes and property-change events all lead to Show(), which builds a symbol through
 * CreateSymbolWithErrorCheck and GetSymbol, falls back to a default symbol when that fails, and
 * hands the result to Show(symbol, error) to be measured, drawn with GDI+, recoloured and turned
 * into a BitmapSource. OptimizeSymbolSize runs before some redraws and lets the symbol library fit
 * the module size to the current area, then writes that size back into the settings.
 * m_oDrawingSymbol is shared by both paths as an in-progress marker, so a refresh started from
 * inside another refresh returns at once. Each build resolves its text encoding again, from the
 * printer codepage or from a QR DataEncoding override. GetPrintUIElement builds a throwaway
 * instance to produce the same image for printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanbeVo.Designer.Drawing;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using Brush = System.Windows.Media.Brush;
using Image = System.Windows.Controls.Image;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class TwoDimensionCodeShape : AreaShapeBase, IDisposable
    {
        /// <summary>
        /// Pixel size last reported by a MaxiSymbol in Show(symbol, error). OnPrinterChanged reuses
        /// it to recompute the MaxiCode area for the new printer's Dpm. Until a MaxiCode has been
        /// drawn on this instance it is still the default 0 by 0.
        /// </summary>
        private Size m_oMaxiCodeDefaultSize;
        /// <summary>
        /// Symbol currently being built or drawn, used as a busy marker. Show() and
        /// OptimizeSymbolSize() set it while they work and clear it in finally. Both return at once
        /// when it is non-null, so a notification raised during a build (for example by a settings
        /// write) cannot start a nested build that overwrites this one.
        /// </summary>
        private object m_oDrawingSymbol;
        /// <summary>
        /// Reverse flag from the previous draw. Show(symbol, error) ORs it with the new flag before
        /// calling ShowOverlay, so the back-object overlay is still refreshed on the draw that
        /// turns reversal off, and only then stores the new flag.
        /// </summary>
        private bool m_bReverse;
        /// <summary>
        /// One lock object shared by every instance; it serialises InitializeComponent in the
        /// constructor so no two shapes load their XAML at the same time.
        /// </summary>
        private static object m_oLockObject;

        /// <summary>
        /// Construction fails with InvalidOperationException before any XAML is loaded when the
        /// symbol library cannot create symbol objects. GetPrintUIElement uses this constructor, so
        /// a print build then fails in the same way. The shape subscribes to the current settings
        /// object and, for QR-family settings, picks a default data encoding from the printer
        /// codepage.
        /// </summary>
        public TwoDimensionCodeShape(TwoDimensionCodeViewModelBase oTwoDimensionCodeViewModel, DesignViewModelBase oViewModel) : base(EnumShapeType.TwoDimensionCode, oTwoDimensionCodeViewModel, oViewModel, EnumEffectType.None)
        {
            if (!Library.CanCreateSymbolObject())
            {
                throw new InvalidOperationException();
            }

            // The lock is static, so it serialises XAML loading across every
            // TwoDimensionCodeShape, not only within one shape.
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            m_oDrawingSymbol = null;
            m_bReverse       = false;

            // Changes to individual settings (cell size, version and so on) reach Show() through
            // this handler. Dispose detaches it again, and Data_PropertyChanged subscribes any
            // replacement settings object.
            if (this.ViewModel.MyData.TwoDimensionCodeSettings is INotifyPropertyChanged oInfo)
            {
                oInfo.PropertyChanged += this.TwoDimensionCodeSettings_PropertyChanged;
            }

            // Variables may be dropped onto the shape, and it may move horizontally and rotate.
            this.CanDropVariable = true;

            this.CanMoveX  = true;
            this.CanRotate = true;

            // Only a printer with a non-blank codepage can seed the encoding. Because the codepage
            // is lower-cased first, "IBM00858" and "ibm00858" both map. Any other codepage leaves
            // DataEncoding null, and the encoding helpers then use the codepage encoding itself.
            if (oViewModel.Printer.BasicInfo != null && !string.IsNullOrWhiteSpace(oViewModel.Printer.BasicInfo.Codepage))
            {
                if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.Base.BaseQRSettings oSettings)
                {
                    // An encoding already set in the settings is never overwritten, so reopening a
                    // saved object keeps its choice even after the printer changes.
                    if (!oSettings.DataEncoding.HasValue)
                    {
                        string sCodePage = oViewModel.Printer.BasicInfo.Codepage.ToLowerInvariant();
                        if (sCodePage == "ibm00858")
                        {
                            oSettings.DataEncoding = EnumDataEncoding.IBM00858;
                        }
                        else if (sCodePage == "shift_jis")
                        {
                            oSettings.DataEncoding = EnumDataEncoding.ShiftJIS;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the HBITMAP that Bitmap.GetHbitmap allocates in Show(symbol, error). Each such
        /// handle has to be deleted explicitly, or GDI handles pile up with every redraw.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// True in edit mode or when the data can be previewed. When it is false, Show() hides an
        /// image that was already drawn, returns early if there is none, and GetAreaShapeBrush
        /// returns null.
        /// </summary>
        public override bool IsEnableObject
        {
            get
            {
                return this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview;
            }
        }

        /// <summary>
        /// Recoloured GDI+ bitmap of the last drawn symbol. The shape owns it: each draw disposes
        /// the old one before replacing it, and Dispose releases the last one. GetPrintUIElement
        /// reads it to build the print image. It is null when the last symbol had an empty drawing
        /// size.
        /// </summary>
        public Bitmap SymbolBitmap { get; private set; }

        static TwoDimensionCodeShape()
        {
            m_oLockObject = new object();
        }

        /// <summary>
        /// Typed view of the DataContext. The as-cast gives null for any other DataContext type,
        /// and the members below dereference it without a check.
        /// </summary>
        private TwoDimensionCodeViewModelBase ViewModel
        {
            get
            {
                return this.DataContext as TwoDimensionCodeViewModelBase;
            }
        }

        /// <summary>
        /// True for QR-family settings in Binary input mode, and for GS1 QR and rMQR settings in
        /// any mode. Only when it is true can a chosen DataEncoding override the printer codepage.
        /// PDF417, DataMatrix and MaxiCode settings are not BaseQRSettings, so for them it is
        /// false.
        /// </summary>
        public bool IsBinaryModeOrGs1QRCode
        {
            get
            {
                if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.Base.BaseQRSettings oSettings)
                {
                    if (oSettings.InputMode == EnumInputMode.Binary)
                    {
                        return true;
                    }

                    if (oSettings is Data.GS1QRSettings)
                    {
                        return true;
                    }

                    if (oSettings is Data.RMQRSettings)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the encoding from QR-family settings. Every caller in this class reads it only
        /// after IsBinaryModeOrGs1QRCode is true, and that guarantees the settings are
        /// BaseQRSettings, so the cast does not yield null there.
        /// </summary>
        public EnumDataEncoding? DataEncoding
        {
            get
            {
                return (this.ViewModel.MyData.TwoDimensionCodeSettings as Data.Base.BaseQRSettings).DataEncoding;
            }
        }

        /// <summary>
        /// Error messages from the most recent symbol build. CreateSymbolWithErrorCheck clears the
        /// list and refills it on each build; CheckValidOverlayColorPrinter adds the colour-overlay
        /// message or removes it.
        /// </summary>
        private UniqueList<string> m_oErrorList = new UniqueList<string>();

        /// <summary>
        /// Builds a print-only Grid holding the symbol image, using a temporary shape that the
        /// using block disposes on return. Order: validate the preview bytes, place the shape at
        /// the origin with the object's rectangle and rotation, refresh to draw SymbolBitmap,
        /// compute the placement, optionally shrink the shape, then convert the GDI bitmap with the
        /// sheet rotation and mirror flags applied.
        /// </summary>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Data.TwoDimensionCode ObjectData, bool bIsRevision, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            using (TwoDimensionCodeShape oShape = new TwoDimensionCodeShape(new TwoDimensionCodeViewModelBase(ObjectData), oDesignViewModel))
            {
                // Runs before Place and OnRefresh, against the same preview bytes the symbol will
                // be built from. If it throws, nothing is drawn and neither out value is assigned.
                LibUI.ValidateSymbolData(ObjectData.GetPreviewDataByte(false), ObjectData.Name, ObjectData, ObjectData.PreviewDataEncoding);

                // Place must come before OnRefresh: Show() returns without drawing while IsPlaced
                // is false, and SymbolBitmap would then stay null for the conversion below.
                oShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oShape.OnRefresh();
                oRelativeShapePlace = oShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                // When revision is requested, both Width and Height shrink by the same Dpm-derived
                // value. This happens before PixelRectWithRotation is read to size the grid.
                double dRevision = 0.0f;
                if (bIsRevision)
                {
                    dRevision       = AreaShapeBase.GetRevisionValue(oDesignViewModel.Dpm);
                    oShape.Height   = oShape.Height - dRevision;
                    oShape.Width    = oShape.Width - dRevision;
                }

                // The grid and the image share one pixel rectangle, and Stretch.Fill scales the
                // bitmap to it whatever the bitmap's own pixel size is.
                Grid oGrid = new Grid()
                {
                    Height = oShape.PixelRectWithRotation.Height,
                    Width  = oShape.PixelRectWithRotation.Width,
                };
                oGrid.BeginInit();

                // Rotation and mirroring go to the bitmap conversion instead of being applied as a
                // WPF transform on the grid.
                var oQrBitmap = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, oShape.SymbolBitmap);

                Image oQrImage = new Image()
                {
                    Height  = oGrid.Height,
                    Width   = oGrid.Width,
                    Stretch = Stretch.Fill,
                    Source  = oQrBitmap,
                };
                oGrid.Children.Add(oQrImage);
                oGrid.EndInit();

                oUI = oGrid;
                return;
            }
        }

        /// <summary>
        /// Recomputes the clip geometry on every call. The previous clip and the red overlays are
        /// cleared first so regions from an earlier draw do not linger; then the new symbol clip is
        /// set and red overlays are shown only for regions that exist. Back-object and
        /// front-reverse overlays follow, as the flags request.
        /// </summary>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            this.baseSymbolImage.Clip = null;
            this.HideRedOverlay();
            this.HideRedErrorOverlay();
            {
                Geometry oClip, oClipBackRed, oClipBackRedBack, oClipBackRedError, oClipBackRedErrorBack;
                this.GetOverlayClip(out oClip, out oClipBackRed, out oClipBackRedBack, out oClipBackRedError, out oClipBackRedErrorBack);
                this.baseSymbolImage.Clip = oClip;
                if (oClipBackRedBack != null)
                {
                    this.ShowRedOverlay(oClipBackRedBack);
                }
                if (oClipBackRedError != null)
                {
                    this.ShowRedErrorOverlay(oClipBackRedError);
                }
                
                // On a colour printer, edit mode re-runs the colour-overlay check, which updates
                // m_oErrorList. Preview mode instead clips the whole shape to the red-error back
                // region; a null region removes that clip.
                var bIsColor = (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter);
                if (this.ObjectViewModel.IsEditMode && bIsColor) this.CheckValidOverlayColorPrinter();
                if (!this.ObjectViewModel.IsEditMode && bIsColor) this.Clip = oClipBackRedErrorBack;
            }
            if (bBack) this.ShowBackObjectsOverlay();
            if (bFrontReverse) this.ShowFrontReverseObjects();
        }

        /// <summary>
        /// Brush the base class uses for the area. It is null when the object is disabled, so
        /// nothing is painted, and it wraps the current image source, which is itself null before
        /// the first successful draw.
        /// </summary>
        public override Brush GetAreaShapeBrush()
        {
            if (IsEnableObject == false) return null;
            return new ImageBrush(this.baseSymbolImage.Source);
        }

        /// <summary>
        /// カラーを判定し、エラー文言の表示が必要な場合は表示する
        /// </summary>
        public override void CheckValidOverlayColorPrinter()
        {
            string strMessage;
            // The check returns its message through the out parameter; the message is used only
            // when the result is invalid.
            var bValid = IsValidOverlayColorPrinter(out strMessage);

            // A valid result removes an ERROR_COLOR_OVERLAY entry already in the list; an invalid
            // result adds the message returned by the check. A valid result with no stored entry
            // changes nothing.
            if (m_oErrorList.Count > 0)
            {
                if (m_oErrorList.Contains(ERROR_COLOR_OVERLAY))
                {
                    if (bValid)
                    {
                        m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                    }
                }
            }
            if (!bValid)
            {
                m_oErrorList.AddItem(strMessage);
            }
        }


        /// <summary>
        /// For a newly created shape, all defaulting runs between BeginInit and EndInit.
        /// Show(symbol, error) returns while IsBeginingInit is set, so the fitting below changes
        /// settings without drawing, and the Show() after EndInit draws the final state once. Paste
        /// objects first get placeholder data sized to the current input.
        /// </summary>
        protected override void OnPlaced(bool bCreatingNew)
        {
            if (bCreatingNew)
            {
                // EndInit is in finally: if defaulting threw and IsBeginingInit stayed set, every
                // later Show() would return without drawing.
                this.ViewModel.MyData.BeginInit();
                try
                {
                    int iDotX0p25;

                    // Only Paste data gets a placeholder; other data types keep their existing
                    // content.
                    if (this.ViewModel.MyData.DataType == EnumDataType.Paste)
                    {
                        Encoding oEncoding;
                        // Uses the printer codepage unless a QR binary, GS1 or rMQR encoding is
                        // chosen. An unknown codepage, or a missing printer or BasicInfo, throws
                        // into the bare catch, which uses Encoding.Default.
                        try
                        {
                            oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                            if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                            {
                                switch (DataEncoding.Value)
                                {
                                    case EnumDataEncoding.UTF8:
                                        oEncoding = Encoding.UTF8;
                                        break;

                                    case EnumDataEncoding.IBM00858:
                                        oEncoding = Encoding.GetEncoding("IBM00858");
                                        break;

                                    case EnumDataEncoding.ShiftJIS:
                                        oEncoding = Encoding.GetEncoding("shift_jis");
                                        break;
                                }
                            }
                        }
                        catch
                        {
                            oEncoding = Encoding.Default;
                        }
                        {
                            // The placeholder is a run of '0' characters as long as the current
                            // input's byte count, clamped to the symbol type's limits by
                            // GetDefaultValue, then decoded with the encoding chosen above. Both
                            // helpers resolve their own encoding and fall back to ASCII rather
                            // than Encoding.Default.
                            int iDataByteCount = this.GetInputDataByteCount();
                            byte[] aDefaultValue = this.GetDefaultValue(iDataByteCount);
                            this.ViewModel.MyData.PasteData = oEncoding.GetString(aDefaultValue);
                        }
                    }
                    {
                        double dDpm = m_oViewModel.Dpm;
                        // Returns without any change when the shape is not placed yet. Otherwise
                        // any draw it attempts returns early because init is still in progress.
                        this.OptimizeSymbolSize(); //設定されたコードに見合ったサイズにします。

                        // コードサイズを0.25mmよりも大きくする。(仕様変更により追加)
                        iDotX0p25 = (int)Math.Round(dDpm * 0.25, 0, MidpointRounding.AwayFromZero);
                        // Dpm is taken as dots per millimetre, so the minimum is a quarter
                        // millimetre in dots, rounded away from zero: 12 dots/mm gives 3, 8 gives
                        // 2, and 10 gives 2.5, which becomes 3 rather than 2.
                        var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                        // Each settings family stores its module size in different properties.
                        // Each is raised to at least the quarter-millimetre value after fitting,
                        // so a fitted size below it is overridden. PDF417-style settings raise
                        // both pitch and width, DataMatrix both axes. Settings matching none of
                        // the branches are left unchanged.
                        if (oSymbolSettings is Data.Base.BaseQRModelSettings oQRModelSettings)
                        {
                            oQRModelSettings.CellSize = Math.Max(oQRModelSettings.CellSize, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.MicroQRSettings oMicroQrCodeSettings)
                        {
                            oMicroQrCodeSettings.CellSize = Math.Max(oMicroQrCodeSettings.CellSize, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.RMQRSettings oRMQRSettings)
                        {
                            oRMQRSettings.CellSize = Math.Max(oRMQRSettings.CellSize, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.SecurityQRSettings oSecurityQRSettings)
                        {
                            oSecurityQRSettings.CellSize = Math.Max(oSecurityQRSettings.CellSize, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.PDF417Settings oPDF417Settings)
                        {
                            oPDF417Settings.MinModulePitch = Math.Max(oPDF417Settings.MinModulePitch, iDotX0p25);
                            oPDF417Settings.MinModuleWidth = Math.Max(oPDF417Settings.MinModuleWidth, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.MicroPDFSettings oMicroPDFSettings)
                        {
                            oMicroPDFSettings.MinModulePitch = Math.Max(oMicroPDFSettings.MinModulePitch, iDotX0p25);
                            oMicroPDFSettings.MinModuleWidth = Math.Max(oMicroPDFSettings.MinModuleWidth, iDotX0p25);
                        }
                        else if (oSymbolSettings is Data.Base.BaseDataMatrixSettings oBaseDataMatrixSettings)
                        {
                            oBaseDataMatrixSettings.CellSizeH = Math.Max(oBaseDataMatrixSettings.CellSizeH, iDotX0p25);
                            oBaseDataMatrixSettings.CellSizeV = Math.Max(oBaseDataMatrixSettings.CellSizeV, iDotX0p25);
                        }
                    }
                }
                finally
                {
                    this.ViewModel.MyData.EndInit();
                }
            }

            // Runs for new and existing placements alike, after EndInit, so the final settings are
            // drawn once before the base class completes placement.
            this.Show();

            base.OnPlaced(bCreatingNew);
        }

        /// <summary>
        /// A refresh is a full rebuild through the guarded Show(), so it does nothing while another
        /// build is in progress or before placement.
        /// </summary>
        public override void OnRefresh()
        {
            this.Show();
        }

        // プリンタ定義を変更されたときに呼ばれる. be called when change the printer definition.
        protected override void OnPrinterChanged()
        {
            // Without a view model or printer nothing is recomputed, but the base handling still
            // runs.
            if (base.m_oViewModel != null)
            {
                if (base.m_oViewModel.Printer != null)
                {
                    // MaxiCode is drawn at a fixed pixel size, so its area in dots is recomputed
                    // from the stored pixel size and the new Dpm. Until a MaxiCode has been drawn,
                    // that stored size is still 0 by 0.
                    if (this.ViewModel.MyData.TwoDimensionCodeType == EnumSymbolTypes.MaxiCode)
                    {
                        this.ViewModel.MyData.AreaShapeWidth  = this.ViewModel.MyData.GetMaxiCodeWidth(m_oMaxiCodeDefaultSize, base.m_oViewModel.Dpm);
                        this.ViewModel.MyData.AreaShapeHeight = this.ViewModel.MyData.GetMaxiCodeHeight(m_oMaxiCodeDefaultSize, base.m_oViewModel.Dpm);
                    }

                    Show();
                }
            }

            base.OnPrinterChanged();
        }

        /// <summary>
        /// Detaches from the current settings object and releases the owned GDI+ bitmap before the
        /// base class disposes, so print-time shapes built in GetPrintUIElement do not keep a
        /// bitmap alive.
        /// </summary>
        public override void Dispose()
        {
            // マネージ リソースを解放します。
            if (this.ViewModel.MyData.TwoDimensionCodeSettings is INotifyPropertyChanged oInfo)
            {
                oInfo.PropertyChanged -= this.TwoDimensionCodeSettings_PropertyChanged;
            }
            if (this.SymbolBitmap != null)
            {
                this.SymbolBitmap.Dispose();
                this.SymbolBitmap = null;
            }
            base.Dispose();
        }

        // 入力データの文字数をByte単位で返却する。
        private Int32 GetInputDataByteCount()
        {
            // Same encoding resolution as the other helpers, except that a failed lookup falls
            // back to ASCII rather than Encoding.Default; GetDefaultValue does the same, so both
            // use one encoding in that case.
            Encoding oEncoding;
            try
            {
                oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                {
                    switch (DataEncoding.Value)
                    {
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;

                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;

                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = Encoding.ASCII;
            }
            return this.ViewModel.GetDataByteCount(oEncoding);
        }

        // 既定の入力データを作成し、バイト配列で返却する。
        private byte[] GetDefaultValue(int dataByteCount = 0)
        {
            Encoding oEncoding;
            try
            {
                oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                {
                    switch (DataEncoding.Value)
                    {
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;

                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;

                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = Encoding.ASCII;
            }
            // Builds a string of '0' characters whose length is dataByteCount clamped per symbol
            // type: at least 1, and at most a cap chosen by type, error-correction level and input
            // mode. Example: QR Model 2 at M_15 in Auto mode with 6000 input bytes gives 5596
            // zeros. With the default argument 0 every type yields one '0', except MaxiCode modes
            // 4 and 5, which yield 12.
            string sSymbolData = string.Empty;
            switch (this.ViewModel.MyData.TwoDimensionCodeType)
            {
                // PDF417 uses one cap regardless of settings; 3000 input bytes become 2681 zeros.
                case EnumSymbolTypes.Pdf417:
                    int iLengthPdf417 = dataByteCount;
                    iLengthPdf417 = Math.Max(iLengthPdf417, 1);
                    iLengthPdf417 = Math.Min(iLengthPdf417, 2681);
                    sSymbolData = new string('0', iLengthPdf417);
                    break;

                // MicroPDF also has a single cap; 500 bytes become 366 zeros.
                case EnumSymbolTypes.MicroPdf:
                    int iLengthMicroPdf = dataByteCount;
                    iLengthMicroPdf = Math.Max(iLengthMicroPdf, 1);
                    iLengthMicroPdf = Math.Min(iLengthMicroPdf, 366);
                    sSymbolData = new string('0', iLengthMicroPdf);
                    break;

                // Plain and GS1 DataMatrix share the same single cap.
                case EnumSymbolTypes.DataMatrix:
                case EnumSymbolTypes.Gs1_DataMatrix:
                    int iLengthDataMatrix = dataByteCount;
                    iLengthDataMatrix = Math.Max(iLengthDataMatrix, 1);
                    iLengthDataMatrix = Math.Min(iLengthDataMatrix, 3116);
                    sSymbolData = new string('0', iLengthDataMatrix);
                    break;

                // Model 1 caps depend on level and input mode, and Auto uses the Numeric cap.
                // Example: H_30 with Binary mode and 300 bytes gives 207 zeros. When the settings
                // are not QRModelOneSettings, only the lower bound of 1 applies.
                case EnumSymbolTypes.QrCode_Model1:
                    int iLengthQrCodeModelOne = dataByteCount;
                    iLengthQrCodeModelOne = Math.Max(iLengthQrCodeModelOne, 1);
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.QRModelOneSettings oQrCodeModelOneSettings)
                    {
                        switch (oQrCodeModelOneSettings.ErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (oQrCodeModelOneSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 1167);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 707);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 299);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 486);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (oQrCodeModelOneSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 877);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 531);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 225);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 365);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (oQrCodeModelOneSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 738);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 447);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 189);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 307);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (oQrCodeModelOneSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 498);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 302);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 127);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthQrCodeModelOne, 207);
                                        break;
                                }
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthQrCodeModelOne);
                    break;

                // Model 2 and SecurityQR share one table. Settings are read only when their class
                // matches the symbol type: Model 2 needs QRModelTwoSettings and SecurityQR needs
                // SecurityQRSettings. Any other pairing leaves the flag false, and the length then
                // keeps only the minimum of 1.
                case EnumSymbolTypes.QrCode_Model2:
                case EnumSymbolTypes.SecurityQr:
                    int iLengthQrCode = dataByteCount;
                    iLengthQrCode = Math.Max(iLengthQrCode, 1);
                    EnumErrorCorrectionLevel eErrorCorrectionLevel = EnumErrorCorrectionLevel.L_7;
                    EnumInputMode eInputMode = EnumInputMode.Auto;
                    bool bIsSettingsTypeMatched = false;
                    if (this.ViewModel.MyData.TwoDimensionCodeType == EnumSymbolTypes.QrCode_Model2)
                    {
                        if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.QRModelTwoSettings oQrCodeModelTwoSettings)
                        {
                            eErrorCorrectionLevel = oQrCodeModelTwoSettings.ErrorCorrectionLevel;
                            eInputMode = oQrCodeModelTwoSettings.InputMode;
                            bIsSettingsTypeMatched = true;
                        }
                    }
                    else if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.SecurityQRSettings oSecurityQrCodeModelTwoSettings)
                    {
                        eErrorCorrectionLevel = oSecurityQrCodeModelTwoSettings.ErrorCorrectionLevel;
                        eInputMode = oSecurityQrCodeModelTwoSettings.InputMode;
                        bIsSettingsTypeMatched = true;
                    }
                    if (bIsSettingsTypeMatched == true)
                    {
                        switch (eErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 7089);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 4296);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1817);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 2953);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 5596);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 3391);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1435);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 2331);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 3993);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 2420);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1024);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1663);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 3057);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1852);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 784);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCode = Math.Min(iLengthQrCode, 1273);
                                        break;
                                }
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthQrCode);
                    break;

                // GS1 QR stores its result in the Model 1 length variable declared in the case
                // above. That variable starts at the clamped input length, so unmatched settings
                // still give at least one zero. Several caps here sit slightly below the Model 2
                // table, for example 7087 instead of 7089 for L_7 Numeric.
                case EnumSymbolTypes.Gs1_QrCode:
                    int iLengthGs1QrCodeModel = dataByteCount;
                    iLengthGs1QrCodeModel = Math.Max(iLengthGs1QrCodeModel, 1);
                    iLengthQrCodeModelOne = iLengthGs1QrCodeModel;
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.GS1QRSettings oGs1QrCodeModelSettings)
                    {
                        switch (oGs1QrCodeModelSettings.ErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (oGs1QrCodeModelSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 7087);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 4295);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1817);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 2953);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (oGs1QrCodeModelSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 5595);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 3391);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1434);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 2331);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (oGs1QrCodeModelSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 3391);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 2419);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1023);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1663);
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (oGs1QrCodeModelSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 3055);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1852);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 783);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthQrCodeModelOne = Math.Min(iLengthGs1QrCodeModel, 1273);
                                        break;
                                }
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthQrCodeModelOne);
                    break;

                // Micro QR is capped only for L_7, M_15 and Q_25; any other level value keeps only
                // the lower bound. Example: M_15 in AlphaNumeric mode with 40 bytes gives 18
                // zeros.
                case EnumSymbolTypes.MicroQr:
                    int iLengthMicroQrCode = dataByteCount;
                    iLengthMicroQrCode = Math.Max(iLengthMicroQrCode, 1);
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.MicroQRSettings oMicroQrCodeSettings)
                    {
                        switch (oMicroQrCodeSettings.ErrorCorrectionLevel)
                        {
                            case EnumMicroQRErrorCorrectionLevel.L_7:
                                switch (oMicroQrCodeSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 35);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 21);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 9);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 15);
                                        break;
                                }
                                break;
                            case EnumMicroQRErrorCorrectionLevel.M_15:
                                switch (oMicroQrCodeSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 30);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 18);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 8);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 13);
                                        break;
                                }
                                break;
                            case EnumMicroQRErrorCorrectionLevel.Q_25:
                                switch (oMicroQrCodeSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 21);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 13);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 5);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthMicroQrCode = Math.Min(iLengthMicroQrCode, 9);
                                        break;
                                }
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthMicroQrCode);
                    break;

                // rMQR is capped only for M_15 and H_30; other levels keep only the lower bound of
                // 1.
                case EnumSymbolTypes.RmQr:
                    int iLengthRmQrCode = dataByteCount;
                    iLengthRmQrCode = Math.Max(iLengthRmQrCode, 1);
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.RMQRSettings oRmQrCodeSettings)
                    {
                        switch (oRmQrCodeSettings.ErrorCorrectionLevel)
                        {
                            case EnumRMQRErrorCorrectionLevel.M_15:
                                switch (oRmQrCodeSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 361);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 219);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 92);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 150);
                                        break;
                                }
                                break;
                            case EnumRMQRErrorCorrectionLevel.H_30:
                                switch (oRmQrCodeSettings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 178);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 108);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 46);
                                        break;
                                    case EnumInputMode.Binary:
                                        iLengthRmQrCode = Math.Min(iLengthRmQrCode, 74);
                                        break;
                                }
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthRmQrCode);
                    break;

                // Modes 2 and 3 cap at 123. Modes 4 and 5 cap at 138 and also raise the length to
                // at least 12, so a 5-byte input becomes 12 zeros. Other modes keep the input
                // length with a minimum of 1.
                case EnumSymbolTypes.MaxiCode:
                    int iLengthMaxi = dataByteCount;
                    iLengthMaxi = Math.Max(iLengthMaxi, 1);
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.MAXICodeSettings oMaxiSettings)
                    {
                        switch (oMaxiSettings.Mode)
                        {
                            case EnumMAXICodeMode.Mode2:
                            case EnumMAXICodeMode.Mode3:
                                iLengthMaxi = Math.Min(iLengthMaxi, 123);
                                break;
                            case EnumMAXICodeMode.Mode4:
                            case EnumMAXICodeMode.Mode5:
                                iLengthMaxi = Math.Min(iLengthMaxi, 138);
                                iLengthMaxi = Math.Max(iLengthMaxi, 12);
                                break;
                        }
                    }
                    sSymbolData = new string('0', iLengthMaxi);
                    break;
            }
            // In ASCII-compatible encodings each '0' is one byte, so the array length then equals
            // the chosen length.
            return oEncoding.GetBytes(sSymbolData);
        }

        // シンボルのサイズを最適化する。
        private void OptimizeSymbolSize()
        {
            // Fits the symbol to the current area. It builds the symbol with error checking, or
            // the default symbol on failure, lets the library choose a module size for the area,
            // writes any changed size back to the settings with an upper cap, then draws. While
            // m_oDrawingSymbol is set, Show() calls triggered by those settings writes return at
            // once. Every exception is caught, so a failed fit leaves the settings as far as they
            // were updated.
            try
            {
                // Returns before any work when the shape is unplaced or another build is in
                // progress.
                if (!this.IsPlaced) return;
                if (m_oDrawingSymbol != null) return;
                byte[] aData = this.GetSymbolData();
                m_oDrawingSymbol = this.GetSymbol(aData);
                try
                {
                    bool bDataError;
                    try
                    {
                        // When the checked build rethrows (no symbol or no drawable size), the
                        // catch builds from the type's default settings and default data, so there
                        // is still a symbol to fit.
                        m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                    }
                    catch
                    {
                        byte[] aDefaultData = this.GetDefaultValue();
                        m_oDrawingSymbol = this.GetSymbol(aDefaultData, bDefaultSymbolData: true);
                    }

                    if (m_oDrawingSymbol is QRSymbol oQRSymbol)
                    {
                        // The target is the current area in dots.
                        Size oSize = new Size(this.ViewModel.MyData.AreaShapeWidth, this.ViewModel.MyData.AreaShapeHeight);
                        if (this.ViewModel.MyData.TwoDimensionCodeSettings is Data.RMQRSettings)
                        {
                            oSize.Height = oSize.Width; // RMQRコードの場合はHeightを無視する。
                        }
                        // The library picks a cell size for the area. The settings are written
                        // only when it differs, capped at 99, so a fitted size of 120 is stored as
                        // 99, and an unchanged value raises no settings write at all.
                        oQRSymbol.OptimizeSize(oSize);
                        var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                        if (oSymbolSettings is Data.Base.BaseQRModelSettings oQRModelSettings)
                        {
                            if (oQRModelSettings.CellSize != oQRSymbol.CellSize)
                            {
                                oQRModelSettings.CellSize = Math.Min(oQRSymbol.CellSize, 99);
                            }
                        }
                        else if (oSymbolSettings is Data.MicroQRSettings oMicroQrCodeSettings)
                        {
                            if (oMicroQrCodeSettings.CellSize != oQRSymbol.CellSize)
                            {
                                oMicroQrCodeSettings.CellSize = Math.Min(oQRSymbol.CellSize, 99);
                            }
                        }
                        else if (oSymbolSettings is Data.RMQRSettings oRMQRSettings)
                        {
                            if (oRMQRSettings.CellSize != oQRSymbol.CellSize)
                            {
                                oRMQRSettings.CellSize = Math.Min(oQRSymbol.CellSize, 99);
                            }
                        }
                        else if (oSymbolSettings is Data.SecurityQRSettings oSecurityQRSettings)
                        {
                            if (oSecurityQRSettings.CellSize != oQRSymbol.CellSize)
                            {
                                oSecurityQRSettings.CellSize = Math.Min(oQRSymbol.CellSize, 99);
                            }
                        }
                    }
                    else if (m_oDrawingSymbol is Pdf417Symbol oPDF417Symbol)
                    {
                        // PDF417 and MicroPDF both fit through Pdf417Symbol. Width is then capped
                        // at 9 and pitch at 24, so a fitted pitch of 30 is stored as 24.
                        Size oSize = new Size(this.ViewModel.MyData.AreaShapeWidth, this.ViewModel.MyData.AreaShapeHeight);
                        oPDF417Symbol.OptimizeSize(oSize);
                        var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;
                        if (oSymbolSettings is Data.PDF417Settings oPDF417Settings)
                        {
                            if (oPDF417Settings.MinModuleWidth != oPDF417Symbol.MinModuleWidth)
                            {
                                oPDF417Settings.MinModuleWidth = Math.Min(oPDF417Symbol.MinModuleWidth, 9);
                            }
                            if (oPDF417Settings.MinModulePitch != oPDF417Symbol.MinModulePitch)
                            {
                                oPDF417Settings.MinModulePitch = Math.Min(oPDF417Symbol.MinModulePitch, 24);
                            }
                        }
                        else if (oSymbolSettings is Data.MicroPDFSettings oMicroPDFSettings)
                        {
                            if (oMicroPDFSettings.MinModuleWidth != oPDF417Symbol.MinModuleWidth)
                            {
                                oMicroPDFSettings.MinModuleWidth = Math.Min(oPDF417Symbol.MinModuleWidth, 9);
                            }
                            if (oMicroPDFSettings.MinModulePitch != oPDF417Symbol.MinModulePitch)
                            {
                                oMicroPDFSettings.MinModulePitch = Math.Min(oPDF417Symbol.MinModulePitch, 24);
                            }
                        }
                    }
                    else if (m_oDrawingSymbol is DataMatrixSymbol oDataMatrixSymbol)
                    {
                        // DataMatrix fits both axes independently, and each is capped at 16 before
                        // it is stored.
                        Size oSize = new Size(this.ViewModel.MyData.AreaShapeWidth, this.ViewModel.MyData.AreaShapeHeight);
                        oDataMatrixSymbol.OptimizeSize(oSize);
                        Data.Base.BaseDataMatrixSettings oSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.Base.BaseDataMatrixSettings;
                        if (oSettings.CellSizeH != oDataMatrixSymbol.HorizontalCellSize)
                        {
                            oSettings.CellSizeH = Math.Min(oDataMatrixSymbol.HorizontalCellSize, 16);
                        }
                        if (oSettings.CellSizeV != oDataMatrixSymbol.VerticalCellSize)
                        {
                            oSettings.CellSizeV = Math.Min(oDataMatrixSymbol.VerticalCellSize, 16);
                        }
                    }
                    else if (m_oDrawingSymbol is MaxiSymbol)
                    {
                        // シンボルは原寸大固定なので変更しない。
                    }
                    // Draws with the data-error state the view model reports after the build.
                    // While OnPlaced holds BeginInit, this draw returns without effect and the
                    // final draw happens later.
                    bDataError = this.ViewModel.IsDataError;
                    this.Show(m_oDrawingSymbol, bDataError);
                }
                finally
                {
                    // Always cleared, including after an exception, so a later Show() or
                    // OptimizeSymbolSize() is not blocked by a failed build.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                ;
            }
        }

        // 図形を描画する。 Draws a figure.
        private void Show()
        {
            // Rebuilds and redraws the symbol. It returns early during init, before placement, or
            // while another build is active. A failed checked build falls back to the default
            // symbol. Drawing can rewrite the area size, so after a successful build whose drawing
            // changed the size, the symbol is checked again against the new size, and the image is
            // redrawn only if the error state changed. No exception reaches the caller.
            try
            {
                if (this.ViewModel.MyData.IsBeginingInit) return;
                if (!this.IsPlaced) return;

                if (m_oDrawingSymbol != null) return;
                // Made visible first; the disabled case below overrides this.
                this.Visibility = Visibility.Visible;
                if (this.IsEnableObject == false)
                {
                    // A disabled object with no image yet returns here, visible but empty, without
                    // building anything. With an image it is hidden and the rebuild goes on;
                    // GetSymbolData then throws, so the checked build fails and the default symbol
                    // is drawn.
                    if (this.baseSymbolImage.Source == null) return;
                    this.Visibility = Visibility.Hidden;
                }
                try
                {
                    bool bDataError;
                    bool bSizeChanged;
                    try
                    {
                        // From here on m_oDrawingSymbol is set, so notifications raised while
                        // drawing cannot start a nested Show().
                        m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                        bSizeChanged     = false;
                    }
                    catch
                    {
                        byte[] aDefaultData = this.GetDefaultValue();
                        m_oDrawingSymbol    = this.GetSymbol(aDefaultData, bDefaultSymbolData: true);
                        // Marked as a size change so the re-check after drawing is skipped for a
                        // default symbol.
                        bSizeChanged        = true;
                    }
                    // Area size before drawing; Show(symbol, error) may write a new width and
                    // height taken from the symbol.
                    IntSize oOldSize = this.ViewModel.MyData.AreaShapeSize;
                    if (!this.ViewModel.IsEditMode)
                    {
                        // Outside edit mode the tooltip shows the preview data decoded with the
                        // resolved encoding.
                        this.ViewModel.ToolTip = this.GetSymbolDataString();
                    }
                    bDataError = this.ViewModel.IsDataError;
                    this.Show(m_oDrawingSymbol, bDataError);
                    if (!bSizeChanged)
                    {
                        IntSize oNewSize = this.ViewModel.MyData.AreaShapeSize;
                        // Example: a 100×100 area drawn at 105×105 triggers a second checked build
                        // against the new size. If that build throws, the outer catch ends the
                        // refresh, and the image from the first draw stays in place.
                        if (oOldSize.Width != oNewSize.Width || oOldSize.Height != oNewSize.Height)
                        {
                            m_oDrawingSymbol = this.CreateSymbolWithErrorCheck();
                            bool bNewError = this.ViewModel.IsDataError;
                            if (bDataError != bNewError)
                            {
                                this.Show(m_oDrawingSymbol, bNewError);
                            }
                        }
                    }
                }
                finally
                {
                    // Released even when drawing throws, so the shape can still redraw later.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Renders a built symbol into baseSymbolImage. It picks colours for the device, measures
        /// the symbol with the module settings, writes positive differing dimensions to the area,
        /// draws black on white with GDI+, remaps those two colours to the chosen foreground and
        /// background, converts the result to a WPF BitmapSource and refreshes the overlays. An
        /// unrecognised symbol object or an empty size clears the image.
        /// </summary>
        private void Show(object symbol, bool error)
        {
            // Skipped during init so that batched settings changes are drawn once, after EndInit.
            if (this.ViewModel.MyData.IsBeginingInit) return;
            bool bReverce;
            Bitmap oBitmap;
            BitmapSource oImageSource;
            System.Windows.Media.Color oForeColor, oBackColor, oErrorForeColor, oErrorBackColor;
            bReverce = false;

            // Colour printers get the colours and the reverse flag from the base class. Other
            // devices use fixed black on white with no reversal, and only their object attributes
            // are updated.
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                base.GetColor(error, this.ViewModel.MyData.HasGlobalDataReference, out oForeColor, out oBackColor, out oErrorForeColor, out oErrorBackColor, out bReverce);
            }
            else
            {
                bReverce = false;
                base.GetObjectAttribute(error, this.ViewModel.MyData.HasGlobalInfoReference);

                oForeColor = Colors.Black;
                oErrorForeColor = Colors.Black;
                oBackColor = Colors.White;
                oErrorBackColor = Colors.White;
            }
            // The WPF colours are converted channel by channel, alpha included, for the GDI+ remap
            // table below.
            Color oDataForeColor  = System.Drawing.Color.FromArgb((int)oForeColor.A, (int)oForeColor.R, (int)oForeColor.G, (int)oForeColor.B);
            Color oDataBackgroundColor  = System.Drawing.Color.FromArgb((int)oBackColor.A, (int)oBackColor.R, (int)oBackColor.G, (int)oBackColor.B);

            if (symbol is QRSymbol oQRSymbol)
            {
                int iCellSize, iVersion;
                var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                // Settings types not listed fall back to cell size 1 and version 0.
                // CreateSymbolWithErrorCheck uses the same ladder for its measurements, so a new
                // QR settings type has to be added in both places to be measured and drawn the
                // same way.
                if (oSymbolSettings is Data.QRModelOneSettings oQRModelOneSettings)
                {
                    iCellSize = oQRModelOneSettings.CellSize;
                    iVersion = (int)oQRModelOneSettings.Version;
                }
                else if (oSymbolSettings is Data.QRModelTwoSettings oQRModelTwoSettings)
                {
                    iCellSize = oQRModelTwoSettings.CellSize;
                    iVersion = (int)oQRModelTwoSettings.Version;
                }
                else if (oSymbolSettings is Data.MicroQRSettings oMicroQRSettings)
                {
                    iCellSize = oMicroQRSettings.CellSize;
                    iVersion = (int)oMicroQRSettings.Version;
                }
                else if (oSymbolSettings is Data.SecurityQRSettings oSecurityQRSettings)
                {
                    iCellSize = oSecurityQRSettings.CellSize;
                    iVersion = (int)oSecurityQRSettings.Version;
                }
                else if (oSymbolSettings is Data.GS1QRSettings oGS1QRSettings)
                {
                    iCellSize = oGS1QRSettings.CellSize;
                    iVersion = (int)oGS1QRSettings.Version;
                }
                else if (oSymbolSettings is Data.RMQRSettings oRMQRSettings)
                {
                    iCellSize = oRMQRSettings.CellSize;
                    iVersion = (int)oRMQRSettings.Version;
                }
                else
                {
                    iCellSize = 1;
                    iVersion = 0;
                }
                // An empty size means nothing can be drawn, and the image is cleared. Otherwise
                // positive dimensions that differ are written back to the area;
                // Data_PropertyChanged ignores the AreaShapeWidth and AreaShapeHeight
                // notifications this raises.
                Size size = oQRSymbol.GetDrawingSize(iCellSize, iVersion);
                if( size.IsEmpty == false)
                {
                    if (size.Width > 0 && this.ViewModel.MyData.AreaShapeWidth != size.Width)
                        this.ViewModel.MyData.AreaShapeWidth = size.Width;
                    if (size.Height > 0 && this.ViewModel.MyData.AreaShapeHeight != size.Height)
                        this.ViewModel.MyData.AreaShapeHeight = size.Height;
                    // Drawn in pure black on a white fill because the remap step below recolours
                    // exactly those two colours; any other colour drawn here would keep its value
                    // in the final image.
                    oBitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                    using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                    {
                        using (System.Drawing.Brush oBackBrush = new SolidBrush(System.Drawing.Color.White))
                        {
                            oGraphics.FillRectangle(oBackBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }
                        // The same cell size and version used for measuring are passed again, so
                        // the drawing fills exactly the bitmap just sized.
                        oQRSymbol.Draw(iCellSize, oGraphics, System.Drawing.Color.Black, iVersion);
                    }
                }
                else
                {
                    oBitmap = null;
                }
            }
            else if (symbol is Pdf417Symbol oPDF417Symbol)
            {
                // Same steps as QR, using module width and pitch; settings of any other type fall
                // back to 1 and 1.
                int iMinModuleWidth, iMinModulePitch;
                var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                if (oSymbolSettings is Data.PDF417Settings oPDF417Settings)
                {
                    iMinModuleWidth = oPDF417Settings.MinModuleWidth;
                    iMinModulePitch = oPDF417Settings.MinModulePitch;
                }
                else if (oSymbolSettings is Data.MicroPDFSettings oMicroPDFSettings)
                {
                    iMinModuleWidth = oMicroPDFSettings.MinModuleWidth;
                    iMinModulePitch = oMicroPDFSettings.MinModulePitch;
                }
                else
                {
                    iMinModuleWidth = 1;
                    iMinModulePitch = 1;
                }
                // As with QR, an empty measured size clears the image, and positive sizes are
                // written back to the area.
                Size size = oPDF417Symbol.GetDrawingSize(iMinModuleWidth, iMinModulePitch);
                if (size.IsEmpty == false)
                {
                    if (size.Width > 0 && this.ViewModel.MyData.AreaShapeWidth != size.Width)
                        this.ViewModel.MyData.AreaShapeWidth = size.Width;
                    if (size.Height > 0 && this.ViewModel.MyData.AreaShapeHeight != size.Height)
                        this.ViewModel.MyData.AreaShapeHeight = size.Height;
                    oBitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                    using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                    {
                        using (System.Drawing.Brush oBackBrush = new SolidBrush(System.Drawing.Color.White))
                        {
                            oGraphics.FillRectangle(oBackBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }
                        oPDF417Symbol.Draw(iMinModuleWidth, iMinModulePitch, oGraphics, System.Drawing.Color.Black);
                    }
                }
                else
                {
                    oBitmap = null;
                }
            }
            else if (symbol is DataMatrixSymbol oDataMatrixSymbol)
            {
                // Horizontal and vertical cell sizes come from the settings, or 1 each when the
                // settings are not DataMatrix settings.
                int iHorizontalCellSize, iVerticalCellSize;
                Data.Base.BaseDataMatrixSettings oDataMatrixSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.Base.BaseDataMatrixSettings;
                if (oDataMatrixSettings == null)
                {
                    iHorizontalCellSize = 1;
                    iVerticalCellSize = 1;
                }
                else
                {
                    iHorizontalCellSize = oDataMatrixSettings.CellSizeH;
                    iVerticalCellSize = oDataMatrixSettings.CellSizeV;
                }
                Size size = oDataMatrixSymbol.GetDrawingSize(iHorizontalCellSize, iVerticalCellSize);
                if (size.IsEmpty == false)
                {
                    if (size.Width > 0 && this.ViewModel.MyData.AreaShapeWidth != size.Width)
                        this.ViewModel.MyData.AreaShapeWidth = size.Width;
                    if (size.Height > 0 && this.ViewModel.MyData.AreaShapeHeight != size.Height)
                        this.ViewModel.MyData.AreaShapeHeight = size.Height;
                    oBitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                    using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                    {
                        using (System.Drawing.Brush oBackBrush = new SolidBrush(System.Drawing.Color.White))
                        {
                            oGraphics.FillRectangle(oBackBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }
                        oDataMatrixSymbol.Draw(iHorizontalCellSize, iVerticalCellSize, oGraphics, System.Drawing.Color.Black);
                    }
                }
                else
                {
                    oBitmap = null;
                }
            }
            else if (symbol is MaxiSymbol oMaxiSymbol)
            {
                // MaxiCode's pixel size does not depend on any module setting. It is stored for
                // OnPrinterChanged and converted to area dots with the current Dpm, so the area
                // can differ from the bitmap, which keeps the symbol's own pixel size.
                Size size = oMaxiSymbol.GetDrawingSize();
                if (size.IsEmpty)
                {
                    oBitmap = null;
                }
                else
                {
                    m_oMaxiCodeDefaultSize.Width  = size.Width;
                    m_oMaxiCodeDefaultSize.Height = size.Height;
                    int iWidthDot  = this.ViewModel.MyData.GetMaxiCodeWidth(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                    // The guard tests the pixel width for being positive, while the value compared
                    // and stored is the converted dot width; the height below works the same way.
                    if (size.Width > 0 && this.ViewModel.MyData.AreaShapeWidth != iWidthDot)
                        this.ViewModel.MyData.AreaShapeWidth = iWidthDot;
                    int iHeightDot = this.ViewModel.MyData.GetMaxiCodeHeight(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                    if (size.Height > 0 && this.ViewModel.MyData.AreaShapeHeight != iHeightDot)
                        this.ViewModel.MyData.AreaShapeHeight = iHeightDot;
                    oBitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                    using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                    {
                        using (System.Drawing.Brush oBackBrush = new SolidBrush(System.Drawing.Color.White))
                        {
                            oGraphics.FillRectangle(oBackBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }
                        oMaxiSymbol.Draw(oGraphics, System.Drawing.Color.Black);
                    }
                }
            }
            else
            {
                oBitmap = null;
            }
            // The previous bitmap is disposed before it is replaced, and SymbolBitmap stays null
            // if this draw produced nothing.
            if (this.SymbolBitmap != null)
            {
                this.SymbolBitmap.Dispose();
            }
            this.SymbolBitmap = null;
            if (oBitmap == null)
            {
                oImageSource = null;
            }
            else
            {
                // The black-on-white bitmap is copied through a colour remap: white becomes the
                // background colour and black the foreground colour, so one drawing routine serves
                // every colour scheme. Example: with a red foreground, every black module is
                // painted red.
                this.SymbolBitmap = new Bitmap(oBitmap.Width, oBitmap.Height, PixelFormat.Format32bppArgb);
                using (Graphics oGraphics = Graphics.FromImage(this.SymbolBitmap))
                {
                    System.Drawing.Imaging.ImageAttributes oImageAttributes;
                    System.Drawing.Imaging.ColorMap oColorMap;
                    System.Drawing.Imaging.ColorMap oColorMapBack;
                    System.Drawing.Imaging.ColorMap[] aColorMaps;
                    oImageAttributes = new System.Drawing.Imaging.ImageAttributes();
                    oColorMap = new System.Drawing.Imaging.ColorMap();
                    oColorMap.OldColor = System.Drawing.Color.White;
                    oColorMap.NewColor = oDataBackgroundColor;
                    oColorMapBack = new System.Drawing.Imaging.ColorMap();
                    oColorMapBack.OldColor = System.Drawing.Color.Black;
                    oColorMapBack.NewColor = oDataForeColor;
                    aColorMaps = new System.Drawing.Imaging.ColorMap[] {
                        oColorMap,
                        oColorMapBack};
                    // The remap table is registered for bitmap drawing, which is the kind of
                    // drawing DrawImage does below.
                    oImageAttributes.SetRemapTable(aColorMaps, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                    System.Drawing.Rectangle oDestRectangle = new System.Drawing.Rectangle(0, 0, oBitmap.Width, oBitmap.Height);
                    oGraphics.DrawImage(oBitmap, oDestRectangle, 0, 0, oBitmap.Width, oBitmap.Height, GraphicsUnit.Pixel, oImageAttributes);
                }
                // The HBITMAP is deleted in finally even when conversion throws; DeleteObject gets
                // IntPtr.Zero only if GetHbitmap itself failed.
                IntPtr hBitmap = IntPtr.Zero;
                try
                {
                    hBitmap = this.SymbolBitmap.GetHbitmap();
                    oImageSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
            // Set to null when nothing was drawn, which clears the previous image.
            this.baseSymbolImage.Source = oImageSource;
            // The back-object overlay is shown when either this draw or the previous one is
            // reversed; the new flag is stored afterwards for the next draw.
            this.ShowOverlay(bReverce || m_bReverse, bFrontReverse : true);
            m_bReverse = bReverce;
        }

        // 2次元シンボルを構築してエラーメッセージリストを作成する。 Create a two-dimensional symbol and create an error message list.
        private object CreateSymbolWithErrorCheck()
        {
            // Builds the symbol from the current data and validates it, recording the first
            // failing check's message in m_oErrorList. A failure is rethrown only when there is no
            // symbol or no drawable size; otherwise the symbol is returned despite the error, and
            // callers draw it. Paste data checks bytes, fixed version, size and paste content;
            // Variable data checks the variable binding first.
            Encoding oEncoding;
            object oSymbol = null;
            Size oSize = Size.Empty;
            // Cleared first, so the list holds only this build's messages.
            m_oErrorList.Clear();
            // A positive QR version in the settings is treated as fixed and checked against the
            // built symbol; version 0 skips that check.
            bool bIsVersionFixed = false;
            int iVersion = 0;
            try
            {
                // The encoding is used only for validation here; GetSymbol resolves its own, with
                // the same Encoding.Default fallback.
                oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                {
                    switch (DataEncoding.Value)
                    {
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;

                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;

                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }
            try
            {
                // Outside edit mode with no preview possible, GetSymbolData throws. oSymbol is
                // still null then, so the message is recorded and rethrown.
                byte[] aSymbolData = this.GetSymbolData();
                oSymbol = this.GetSymbol(aSymbolData);
                if (oSymbol is QRSymbol oQRSymbol)
                {
                    int iCellSize;
                    var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                    if (oSymbolSettings is Data.QRModelOneSettings oQRModelOneSettings)
                    {
                        iCellSize = oQRModelOneSettings.CellSize;
                        iVersion = (int)oQRModelOneSettings.Version;
                    }
                    else if (oSymbolSettings is Data.QRModelTwoSettings oQRModelTwoSettings)
                    {
                        iCellSize = oQRModelTwoSettings.CellSize;
                        iVersion = (int)oQRModelTwoSettings.Version;
                    }
                    else if (oSymbolSettings is Data.MicroQRSettings oMicroQRSettings)
                    {
                        iCellSize = oMicroQRSettings.CellSize;
                        iVersion = (int)oMicroQRSettings.Version;
                    }
                    else if (oSymbolSettings is Data.SecurityQRSettings oSecurityQRSettings)
                    {
                        iCellSize = oSecurityQRSettings.CellSize;
                        iVersion = (int)oSecurityQRSettings.Version;
                    }
                    else if (oSymbolSettings is Data.GS1QRSettings oGS1QRSettings)
                    {
                        iCellSize = oGS1QRSettings.CellSize;
                        iVersion = (int)oGS1QRSettings.Version;
                    }
                    else if (oSymbolSettings is Data.RMQRSettings oRMQRSettings)
                    {
                        iCellSize = oRMQRSettings.CellSize;
                        iVersion = (int)oRMQRSettings.Version;
                    }
                    else
                    {
                        iCellSize = 1;
                        iVersion = 0;
                    }
                    // Only the QR branch sets bIsVersionFixed, so the QRSymbol casts in the
                    // version checks below run only for QR symbols.
                    bIsVersionFixed = iVersion > 0;
                    oSize = oQRSymbol.GetDrawingSize(iCellSize, iVersion);
                }
                else if (oSymbol is Pdf417Symbol oPDF417Symbol)
                {
                    int iMinModuleWidth, iMinModulePitch;
                    var oSymbolSettings = this.ViewModel.MyData.TwoDimensionCodeSettings;

                    if (oSymbolSettings is Data.PDF417Settings oPDF417Settings)
                    {
                        iMinModuleWidth = oPDF417Settings.MinModuleWidth;
                        iMinModulePitch = oPDF417Settings.MinModulePitch;
                    }
                    else if (oSymbolSettings is Data.MicroPDFSettings oMicroPDFSettings)
                    {
                        iMinModuleWidth = oMicroPDFSettings.MinModuleWidth;
                        iMinModulePitch = oMicroPDFSettings.MinModulePitch;
                    }
                    else
                    {
                        iMinModuleWidth = 1;
                        iMinModulePitch = 1;
                    }
                    oSize = oPDF417Symbol.GetDrawingSize(iMinModuleWidth, iMinModulePitch);
                }
                else if (oSymbol is DataMatrixSymbol oDataMatrixSymbol)
                {
                    int iHorizontalCellSize, iVerticalCellSize;
                    Data.Base.BaseDataMatrixSettings oDataMatrixSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.Base.BaseDataMatrixSettings;
                    if (oDataMatrixSettings == null)
                    {
                        iHorizontalCellSize = 1;
                        iVerticalCellSize = 1;
                    }
                    else
                    {
                        iHorizontalCellSize = oDataMatrixSettings.CellSizeH;
                        iVerticalCellSize = oDataMatrixSettings.CellSizeV;
                    }
                    oSize = oDataMatrixSymbol.GetDrawingSize(iHorizontalCellSize, iVerticalCellSize);
                }
                else if (oSymbol is MaxiSymbol oMaxiSymbol)
                {
                    oSize = oMaxiSymbol.GetDrawingSize();
                }
                else
                {
                    oSize = Size.Empty;
                }

                // Data types other than Paste and Variable get no validation beyond building the
                // symbol.
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        string sDataName;
                        sDataName = "Paste Data";
                        // Validates the same bytes the symbol was built from, under the label that
                        // appears in messages.
                        LibUI.ValidateSymbolData(this.GetSymbolData(), sDataName, this.ViewModel.MyData, oEncoding);
                        // Example: the settings fix version 5 but the built symbol reports version
                        // 7, so the build records "Invalid Version Data" while the symbol is still
                        // returned for drawing.
                        if (bIsVersionFixed && iVersion != ((QRSymbol)oSymbol).Version)
                        {
                            throw new InvalidOperationException("Invalid Version Data");
                        }
                        if (oSize.IsEmpty)
                        {
                            throw new InvalidOperationException("Invalid Paste Data");
                        }
                        if (this.ViewModel.CheckPasteData(oEncoding) == false)
                        {
                            throw new InvalidOperationException("Invalid Paste Data");
                        }
                        break;

                    case EnumDataType.Variable:
                        string sMessage;
                        // The variable binding is checked before version and data, so when the
                        // variable is invalid its message is the one recorded.
                        if (!this.ViewModel.CheckVariable(out sMessage))
                        {
                            throw new InvalidOperationException(sMessage);
                        }
                        if (bIsVersionFixed && iVersion != ((QRSymbol)oSymbol).Version)
                        {
                            throw new InvalidOperationException("Invalid Version Data");
                        }
                        string sDataName2 = "Variable Data";
                        LibUI.ValidateSymbolData(this.GetSymbolData(), sDataName2, this.ViewModel.MyData, oEncoding);
                        if (oSize.IsEmpty)
                        {
                            throw new InvalidOperationException("Invalid Variable Data");
                        }
                        break;
                }
            }
            catch (Exception oError)
            {
                // Each build records at most one message, because the first throw leaves the try.
                // A symbol with a drawable size is still returned after the error.
                m_oErrorList.AddItem(oError.Message);
                if (oSymbol == null || oSize.IsEmpty)
                {
                    throw;
                }
            }
            return oSymbol;
        }

        // 2次元シンボルを構築する。 Create a 2-dimensional symbol.
        private object GetSymbol(byte[] data, bool bDefaultSymbolData = false)
        {
            // Tries each symbol family in a fixed order: QR, PDF417, DataMatrix, MaxiCode. It
            // moves on whenever construction throws InvalidOperationException, so the first family
            // that constructs without it wins, and other exception types propagate. For PDF417,
            // DataMatrix and MaxiCode, bDefaultSymbolData swaps the user's settings for library
            // defaults. Returns null when all four fail.
            Encoding oEncoding;
            object oSymbol = null;
            try
            {
                oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                {
                    switch (DataEncoding.Value)
                    {
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;

                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;

                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }
            if (oSymbol == null)
            {
                try
                {
                    byte[] aData, aSecurityKey, aExtendData;
                    // QR parameters come from the model data whatever bDefaultSymbolData says.
                    QRSymbol.SymbolTypes eType = this.ViewModel.MyData.GetQRSymbolType();
                    QRSymbol.ErrorCorrectionLevelTypes eEccLevel = this.ViewModel.MyData.GetQRErrorCorrectionLevel();
                    QRSymbol.ModeTypes eMode = this.ViewModel.MyData.GetQRMode();
                    int iRowFixed = this.ViewModel.MyData.GetRowFixed();
                    if (eType == QRSymbol.SymbolTypes.SecurityQR)
                    {
                        eType = QRSymbol.SymbolTypes.QR2;       // セキュリティーQRはQR2として扱う。(SecurityQR is handled as QR2)
                    }
                    if (eType == QRSymbol.SymbolTypes.SecurityQR)
                    {
                        Data.SecurityQRSettings oSecurityQRSettings = null;
                        if (bDefaultSymbolData == true)
                        {
                            oSecurityQRSettings = Data.SecurityQRSettings.GetDefaultData(m_oViewModel.Dpm);
                        }
                        else
                        {
                            oSecurityQRSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.SecurityQRSettings;
                        }
                        if (oSecurityQRSettings == null)
                        {
                            throw new InvalidOperationException();
                        }
                        aSecurityKey = oEncoding.GetBytes(oSecurityQRSettings.EncryptionKey);
                        string securitySeparatorSymbol = oSecurityQRSettings.SeparatorSymbol;
                        string correctionData = oEncoding.GetString(data);
                        int index = correctionData.IndexOf(securitySeparatorSymbol);
                        if (index >= 0)
                        {
                            string correctionHead = correctionData.Substring(0, index);
                            aExtendData = oEncoding.GetBytes(correctionHead);

                            if (index + 1 < data.Length)
                            {
                                string correctionTail = correctionData.Substring(index + 1);
                                aData = oEncoding.GetBytes(correctionTail);
                            }
                            else
                            {
                                aData = new byte[0];
                            }
                        }
                        else
                        {
                            aData = data;
                            aExtendData = new byte[0];
                        }
                    }
                    else
                    {
                        // The data goes to the constructor unchanged, with no key and no extension
                        // data.
                        aData = data;
                        aSecurityKey = null;
                        aExtendData = null;
                    }
                    oSymbol = new QRSymbol(eType, eEccLevel, eMode, aData, aSecurityKey, aExtendData, iRowFixed);
                }
                catch (InvalidOperationException)
                {
                    oSymbol = null;
                }
            }
            if (oSymbol == null)
            {
                try
                {
                    Pdf417Symbol.SymbolTypes eType = this.ViewModel.MyData.GetPdf417SymbolType();
                    object _settings = null;
                    // Default settings are picked per PDF417 subtype; any other subtype leaves
                    // _settings null, and the getters below receive null.
                    if (bDefaultSymbolData == true)
                    {
                        switch (eType)
                        {
                            case Pdf417Symbol.SymbolTypes.Pdf417:
                                _settings = Data.PDF417Settings.GetDefaultData();
                                break;

                            case Pdf417Symbol.SymbolTypes.MicroPdf417:
                                _settings = Data.MicroPDFSettings.GetDefaultData();
                                break;
                        }
                    }
                    else
                    {
                        _settings = this.ViewModel.MyData.TwoDimensionCodeSettings;
                    }

                    int iSecurityLevel = this.ViewModel.MyData.GetPdf417SecurityLevel(_settings);
                    int iDataCodeWord = this.ViewModel.MyData.GetPdf417DataCodeWord(_settings);
                    int iSymbolLineCount = this.ViewModel.MyData.GetPdf417SymbolLineCount(_settings);
                    bool bIsReduced = this.ViewModel.MyData.GetPdf417Reduced(_settings);
                    bool bIsBinaryMode = this.ViewModel.MyData.GetPdf417BinaryMode(_settings);
                    // Module width and pitch are not part of construction; they are applied only
                    // when measuring and drawing.
                    oSymbol = new Pdf417Symbol(eType, iSecurityLevel, iDataCodeWord, iSymbolLineCount, bIsReduced, bIsBinaryMode, data);
                }
                catch (InvalidOperationException)
                {
                    oSymbol = null;
                }
            }
            if (oSymbol == null)
            {
                try
                {
                    DataMatrixSymbol.SymbolTypes eType = this.ViewModel.MyData.GetDataMatrixSymbolType();
                    Data.Base.BaseDataMatrixSettings oSettings = null;
                    
                    // DataMatrix defaults come from the base settings class. Settings of another
                    // type give null, which counts as a failed attempt and moves on to MaxiCode.
                    if (bDefaultSymbolData == true)
                    {
                        oSettings = Data.Base.BaseDataMatrixSettings.GetDefaultData();
                    }
                    else
                    {
                        oSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.Base.BaseDataMatrixSettings;
                    }
                    if (oSettings == null)
                    {
                        throw new InvalidOperationException();
                    }
                    // Cells per line, line count and auto-null count are fixed at construction;
                    // cell sizes come in later, when measuring and drawing.
                    oSymbol = new DataMatrixSymbol(eType, oSettings.CellParLine, oSettings.LineCount, data, oSettings.AutoNullCount);
                }
                catch (InvalidOperationException)
                {
                    oSymbol = null;
                }
            }
            if (oSymbol == null)
            {
                try
                {
                    MaxiSymbol.ModeTypes eMode = this.ViewModel.MyData.GetMaxiMode();
                    Data.MAXICodeSettings oMaxiSettings = null;
                    if (bDefaultSymbolData == true)
                    {
                        oMaxiSettings = Data.MAXICodeSettings.GetDefaultData();
                    }
                    else
                    {
                        oMaxiSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as Data.MAXICodeSettings;
                    }
                    if (oMaxiSettings == null)
                    {
                        throw new InvalidOperationException();
                    }
                    // The postal code is encoded with the same resolved encoding as the symbol
                    // data.
                    byte[] aPostalCode = oEncoding.GetBytes(oMaxiSettings.PostCode);
                    oSymbol = new MaxiSymbol(eMode, aPostalCode, oMaxiSettings.ServiceClass, oMaxiSettings.CountryCode, data);
                }
                catch (InvalidOperationException)
                {
                    oSymbol = null;
                }
            }
            // Null here means no family accepted the data; the Show paths then treat the size as
            // empty and clear the image.
            return oSymbol;
        }

        // 2次元シンボルを構築するためのデータをbyte配列で返却する。  Return data to build two-dimensional symbol as byte array.
        private byte[] GetSymbolData()
        {
            // Edit mode builds from null data, so the symbol constructors receive null rather than
            // an empty array. Outside edit mode the preview bytes are used; when no preview is
            // possible it throws, which CreateSymbolWithErrorCheck records and the Show paths
            // answer with a default symbol.
            byte[] aSymbolData;
            if (this.ViewModel.IsEditMode)
            {
                aSymbolData = null;
            }
            else
            {
                if (this.ViewModel.MyData.CanPreview)
                {
                    aSymbolData = this.ViewModel.MyData.GetPreviewDataByte(false);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            return aSymbolData;
        }

        /// <summary>
        /// Decodes the symbol data with the same encoding choice as the builders, falling back to
        /// Encoding.Default. Within this class it is called only outside edit mode, where the data
        /// is non-null or GetSymbolData has already thrown.
        /// </summary>
        public string GetSymbolDataString()
        {
            Encoding oEncoding;
            byte[] aSymbolData = this.GetSymbolData();
            try
            {
                oEncoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);
                if (IsBinaryModeOrGs1QRCode && DataEncoding.HasValue)
                {
                    switch (DataEncoding.Value)
                    {
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;

                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;

                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }
            return oEncoding.GetString(aSymbolData);
        }

        /// <summary>
        /// Base handling runs first. Type, area size and settings-object changes refit the module
        /// size and then redraw. Width, height and mouse-capability changes are ignored, and every
        /// other property only redraws.
        /// </summary>
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "TwoDimensionCodeType":
                    this.OptimizeSymbolSize();
                    this.Show();
                    break;

                case "AreaShapeSize":
                    this.OptimizeSymbolSize();
                    this.Show();
                    break;

                case "TwoDimensionCodeSettings":
                    // The new settings object is subscribed so that changes to its own properties
                    // redraw the shape.
                    if (this.ViewModel.MyData.TwoDimensionCodeSettings is INotifyPropertyChanged oInfo)
                    {
                        oInfo.PropertyChanged += this.TwoDimensionCodeSettings_PropertyChanged;
                    }
                    this.OptimizeSymbolSize();
                    this.Show();
                    break;

                case "CanMouseOperation":
                case "AreaShapeWidth":
                case "AreaShapeHeight":
                    // これらは図形描画には無関係なので処理しない。
                    break;

                default:
                    this.Show();
                    break;
            }
        }

        /// <summary>
        /// Any settings property change redraws without refitting, so module sizes are used as set.
        /// Notifications raised by the settings writes in OptimizeSymbolSize arrive while
        /// m_oDrawingSymbol is set, and Show() then returns at once.
        /// </summary>
        private void TwoDimensionCodeSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                default:
                    this.Show();
                    break;
            }
        }
    }
}
