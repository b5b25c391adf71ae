/*
 * Shows a two-dimensional symbol (QR family, PDF417 and MicroPDF, Data Matrix, MaxiCode) as a
 * resizable design shape, and renders the same shape as an image for printing. Changes to the
 * object data or its settings object go to OptimizeSymbolSize and the parameterless Show. These
 * build a symbol through CreateSymbolWithErrorCheck and GetSymbol from the bytes GetSymbolData
 * returns, then pass it to Show(symbol, error), which sizes the area, draws a black-on-white
 * bitmap, recolors it and publishes it to baseSymbolImage. Each encoding block starts from the
 * printer codepage and replaces it with DataEncoding for binary-mode, GS1 QR and rMQR settings.
 * The m_oDrawingSymbol field doubles as a guard, so redraw requests raised while a draw runs
 * return early, and m_oErrorList collects the messages shown in the tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using LanbeVo.Designer.Drawing;

using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Size = System.Drawing.Size;
using Rectangle = System.Drawing.Rectangle;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>二次元シンボルシェイプを表します。</summary>
    public partial class TwoDimensionCodeShape : AreaShapeBase, IDisposable
    {
        #region DLLImport

        /// <summary>
        /// Used by Show(symbol, error) to free the GDI bitmap handle that Bitmap.GetHbitmap
        /// creates; the managed Bitmap does not release that handle itself.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion

        /// <summary>コンストラクタ</summary>
        /// <param name="oTwoDimensionCodeViewModel">シンボルのViewModelを指定します。</param>
        /// <param name="oViewModel">DesignViewModelを指定します。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="oTwoDimensionCodeViewModel"/>にnullを指定しました。</exception>
        /// <exception cref="System.InvalidOperationException">シンボルのViewModelにシンボルのオブジェクトが設定されていません。</exception>
        public TwoDimensionCodeShape(TwoDimensionCodeViewModelBase oTwoDimensionCodeViewModel, DesignViewModelBase oViewModel)
            : base(EnumShapeType.TwoDimensionCode, oTwoDimensionCodeViewModel, oViewModel, EnumEffectType.None)
        {
            // Construction fails with InvalidOperationException when the symbol library cannot
            // create symbol objects. This happens before the UI is built or any handler is hooked,
            // so a failed construction leaves no subscription behind.
            if (!Library.CanCreateSymbolObject())
                throw new InvalidOperationException();

            // The lock object is static, so UI creation through InitializeComponent runs for one
            // instance of this class at a time.
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            // A null drawing symbol means no draw is in progress; Show and OptimizeSymbolSize
            // return at once whenever it is non-null.
            m_oDrawingSymbol = null;
            // Holds the GetColor flag from the previous draw; starting false means the first
            // ShowOverlay call reflects only the current draw.
            m_bReverse = false;

            // Any property change on the settings object redraws the shape through
            // TwoDimensionCodeSettings_PropertyChanged. Dispose removes this handler, and
            // Data_PropertyChanged adds it to a replacement settings object.
            INotifyPropertyChanged oSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as INotifyPropertyChanged;
            if (oSettings != null)
                oSettings.PropertyChanged += new PropertyChangedEventHandler(TwoDimensionCodeSettings_PropertyChanged);

            this.CanDropVariable = true;
            this.CanMoveX = true;
            this.CanRotate = true;

            // An unset DataEncoding on QR-family settings gets a default only when the printer
            // reports a non-blank codepage. Other settings types and an encoding already chosen
            // are left as they are.
            if (oViewModel.Printer.BasicInfo != null && !string.IsNullOrWhiteSpace(oViewModel.Printer.BasicInfo.Codepage))
            {
                // TELRIVIA Color code 対応
                if (this.ViewModel.MyData.TwoDimensionCodeSettings is BaseQRSettings)
                {
                    BaseQRSettings setting = this.ViewModel.MyData.TwoDimensionCodeSettings as BaseQRSettings;

                    if (setting != null)
                    {
                        if (!setting.DataEncoding.HasValue)
                        {
                            // The codepage is lower-cased before matching, so "Shift_JIS" becomes
                            // EnumDataEncoding.ShiftJIS and "IBM00858" becomes
                            // EnumDataEncoding.IBM00858. Any other codepage leaves DataEncoding
                            // null, and the encoding blocks below then keep the printer codepage.
                            switch (oViewModel.Printer.BasicInfo.Codepage.ToLowerInvariant())
                            {
                                case "shift_jis":
                                    setting.DataEncoding = EnumDataEncoding.ShiftJIS;
                                    break;
                                case "ibm00858":
                                    setting.DataEncoding = EnumDataEncoding.IBM00858;
                                    break;
                            }
                        }
                    }
                }
            }

            //　リサイズハンドルの設定
            UpdateResizeHandle();
        }

        #region Properties

        /// <summary>現在の背景色の設定に基づき、オブジェクトを描画すべきかどうかを設定します。</summary>
        public override Boolean IsEnableObject
        {
            // In edit mode the shape is always drawn. Outside edit mode it is drawn only when the
            // object data allows a preview. Show and GetAreaShapeBrush use this to decide whether
            // to hide the image or return no brush.
            get
            { return ((ViewModel.IsEditMode) || (ViewModel.MyData.CanPreview)); }
        }

        /// <summary>シンボルのBitmapを取得します。</summary>
        public Bitmap SymbolBitmap
        {
            // Owned by this shape: Show(symbol, error) disposes the previous bitmap before
            // replacing it, and Dispose releases the last one. A caller must not keep this bitmap
            // past the next redraw.
            get { return m_oSymbolBitmap; }
            private set { m_oSymbolBitmap = value; }
        }

        /// <summary>シンボルのViewModelを取得します。</summary>
        private TwoDimensionCodeViewModelBase ViewModel
        {
            // Null when the DataContext is not a TwoDimensionCodeViewModelBase; the members below
            // dereference it without checking.
            get { return this.DataContext as TwoDimensionCodeViewModelBase; }
        }

        /// <summary>
        /// QRCodeタイプ：Binary
        /// </summary>
        public bool IsBinaryModeOrGs1QRCode
        {
            get
            {
                // The pattern must match BaseQRSettings first. GS1QRSettings and RMQRSettings
                // therefore give true only when they also match that type, and then in any input
                // mode; other QR settings need InputMode Binary. PDF417, Data Matrix and MaxiCode
                // settings give false unless they derive from BaseQRSettings.
                if (ViewModel.MyData.TwoDimensionCodeSettings is BaseQRSettings setting
                    && (setting.InputMode == EnumInputMode.Binary
                    || setting is GS1QRSettings
                    || setting is RMQRSettings))
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Throws NullReferenceException when the settings are not BaseQRSettings. Each caller in
        /// this class reads it only after IsBinaryModeOrGs1QRCode has returned true, which requires
        /// that type. A null value falls into the default switch branches, which keep the printer
        /// codepage encoding.
        /// </summary>
        public EnumDataEncoding? DataEncoding
        {
            get { return (ViewModel.MyData.TwoDimensionCodeSettings as BaseQRSettings).DataEncoding; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a standalone print image for one stored object. A temporary shape is created over
        /// a new view model for ObjectData, drawn, and disposed when the using block ends. oUI
        /// receives a Grid holding an Image of the symbol, and oRelativeShapePlace receives the
        /// position adjusted for the sheet and mirror rotation flags.
        /// </summary>
        public static void GetPrintUIElement(
            DesignViewModelBase oDesignViewModel,
            bool bIsSheetRotated,
            bool bIsMirrorRotated,
            TwoDimensionCode ObjectData,
            bool bIsRevision,
            out UIElement oUI,
            out IntPoint oRelativeShapePlace)
        {
            using (TwoDimensionCodeShape shape = new TwoDimensionCodeShape(new TwoDimensionCodeViewModelBase(ObjectData), oDesignViewModel))
            {
                //変数内に制御文字等が存在しても処理するように、CheckSymbolPreviewValue()ではなくValidateSymbolData()を使用します。
                LibUI.ValidateSymbolData(ObjectData.GetPreviewDataByte(false), ObjectData.Name, ObjectData, ObjectData.PreviewDataEncoding);
                // Place puts the shape at the origin with the stored area rectangle and rotation.
                // OnRefresh then runs Show, which is what fills SymbolBitmap for the image built
                // below.
                shape.Place(new System.Windows.Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                shape.OnRefresh();
                oRelativeShapePlace = shape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);
                double revision = 0;
                if (bIsRevision)
                {
                    // With revision on, the shape's Width and Height each shrink by the same
                    // DPM-dependent amount from GetRevisionValue; without it, nothing is
                    // subtracted.
                    revision = AreaShapeBase.GetRevisionValue(oDesignViewModel.Dpm);
                    shape.Height -= revision;
                    shape.Width -= revision;
                }
                // The grid takes the rotated pixel rectangle of the shape, and the Image inside is
                // stretched to fill it, whatever the bitmap's own size is.
                Grid grid = new Grid() { Height = shape.PixelRectWithRotation.Height, Width = shape.PixelRectWithRotation.Width };
                grid.BeginInit();
                //バーコードゲル用に90°回転対応
                System.Windows.Media.Imaging.BitmapSource src = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, shape.SymbolBitmap);

                // Stretch.Fill makes the image follow the grid size exactly, so aspect ratio is
                // not preserved if the two differ.
                Image image = new Image() { Height = grid.Height, Width = grid.Width, Stretch = Stretch.Fill, Source = src };
                grid.Children.Add(image);
                grid.EndInit();
                oUI = grid;
            }
        }

        /// <summary>
        /// Rebuilds every overlay from scratch. The image clip and both red overlays are cleared
        /// first, so no clip from an earlier call survives; GetOverlayClip then supplies new
        /// geometry. bBack adds the overlay of objects behind this one, and bFrontReverse adds the
        /// reversed front objects; Show(symbol, error) always passes true for the latter.
        /// </summary>
        public override void ShowOverlay(Boolean bBack, Boolean bFrontReverse)
        {
            //透明オーバーレイ
            baseSymbolImage.Clip = null;

            HideRedOverlay();
            HideRedErrorOverlay();

            Geometry oBlackOverlayClip;
            Geometry oReverseOverlayClip;
            Geometry oRedOverlayClip;
            Geometry oRedErrorOverlayClip;
            Geometry oOverlayClipColorPrinter;

            // Any of the returned geometries may be null. The red overlays are shown only for
            // non-null geometry, while a null black clip simply leaves the image unclipped.
            GetOverlayClip(out oBlackOverlayClip, out oReverseOverlayClip, out oRedOverlayClip, out oRedErrorOverlayClip, out oOverlayClipColorPrinter);

            baseSymbolImage.Clip = oBlackOverlayClip;
            if (oRedOverlayClip != null)
                ShowRedOverlay(oRedOverlayClip);
            if (oRedErrorOverlayClip != null)
                ShowRedErrorOverlay(oRedErrorOverlayClip);

            // On a color printer, edit mode re-runs the color overlay check for this object.
            // Outside edit mode, the whole control is clipped to the color-printer geometry
            // instead.
            bool bIsColorPrinter = (m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter);

            // 編集モード（カラー）の場合、オーバーレイ領域をチェック
            if (this.ObjectViewModel.IsEditMode && bIsColorPrinter)
            {
                // カラープリンタで編集モードの場合、オーバーレイをチェック
                this.CheckValidOverlayColorPrinter();
            }
            // Outside edit mode on a color printer, this clip is set on the shape itself, so it
            // applies on top of the image clip set above.
            if (!this.ObjectViewModel.IsEditMode && bIsColorPrinter)
            {
                this.Clip = oOverlayClipColorPrinter;
            }
            if (bBack) //背面
                ShowBackObjectsOverlay();
            if (bFrontReverse) //前面反転
                ShowFrontReverseObjects();
        }

        /// <summary>
        /// Returns null when the object must not be drawn (see IsEnableObject). Otherwise it
        /// returns a new brush over the image currently shown, whose source is null before the
        /// first successful draw.
        /// </summary>
        public override Brush GetAreaShapeBrush()
        {
            if (!IsEnableObject)
            {
                return null;
            }

            return new ImageBrush(this.baseSymbolImage.Source);
        }

        /// <summary>
        /// Refreshes only the color-overlay part of the error state, without rebuilding the symbol.
        /// In edit mode on a color printer, Show(symbol, error) calls this on every other area
        /// shape after drawing this one, and ShowOverlay calls it on this shape.
        /// </summary>
        public override void CheckValidOverlayColorPrinter()
        {
            bool isNeedUpdateObjectAttribute = false;

            bool isValidOverlayColorError = false;
            string sValidOverlayColorMessage;
            // 該当オブジェクトの位置色、色重ねのチェックのみを行う
            isValidOverlayColorError = !this.IsValidOverlayColorPrinter(out sValidOverlayColorMessage);

            // 保持しているエラーメッセージの中に色のエラーが含まれているかをチェック
            if ((m_oErrorList.Count > 0) && m_oErrorList.Contains(ERROR_COLOR_OVERLAY))
            {
                // 適切な位置色、色の重ねが設定されていた場合(エラーリストにカラー設定に関するメッセージが存在している場合を含む)
                // アイテムをカラーエラーリストから取り除く　→ 該当のオブジェクトの色エラーだけを回復させる
                if (!isValidOverlayColorError)
                {
                    // An overlay error recorded earlier is dropped once the check passes; other
                    // messages in the list stay untouched.
                    m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                    isNeedUpdateObjectAttribute = true;
                }
            }

            // 適切な位置色、色の重ねで設定されていない
            if (isValidOverlayColorError)
            {
                // A failing check adds its message and always forces the tooltip and attribute
                // refresh below, even when the same error was listed already.
                m_oErrorList.AddItem(sValidOverlayColorMessage);
                isNeedUpdateObjectAttribute = true;
            }

            // ツールチップに表示するメッセージ文の作成等を行うか否かは
            // エラーリストのカラー情報およびプレビューツールチップの情報によって決める。
            // ※エラーリストにカラー情報が含まれているだけでは判定しない。
            if (!isNeedUpdateObjectAttribute)
            {
                // Nothing changed: a passing check with no earlier overlay error keeps the current
                // tooltip and colors.
                return;
            }

            // どちらかの場合はエラー処理を行う
            // エラーリストに残っているメッセージをアイコンのツールチップに表示
            bool isInvalidType = ((this.m_oErrorList.Count > 0));

            // Any remaining entry, whether overlay-related or not, keeps an error tooltip and
            // marks the object invalid; an empty list clears the tooltip.
            if (m_oErrorList.Count > 0)
            {
                // カーソルがアイコンの上に乗った時にエラーの内容を表示
                ViewModel.ToolTip = CreateErrorTip(m_oErrorList.ToString());
            }
            else
            {
                ViewModel.ToolTip = null;
            }

            // オブジェクトの属性および色を「重なり」エラーならば赤に、設計寸法エラーならば青に設定
            EnumAttributeType ePropertyObjectType = this.GetObjectAttribute(isInvalidType, ViewModel.MyData.HasGlobalInfoReference);
            // GetObjectAttribute picks the attribute from the invalid flag and the global-info
            // reference, and DisplayColorObjectStatus applies the matching color to the object.
            this.DisplayColorObjectStatus(ePropertyObjectType, false, false);
        }
        #endregion

        /// <summary>
        /// For a newly created object, this seeds paste data, fits the symbol to the placed area
        /// and enforces a minimum cell size, all between BeginInit and EndInit. The two-argument
        /// Show returns at once whenever IsBeginingInit is set, and the finally block guarantees
        /// EndInit even if a step throws. Afterwards, Show draws with the final settings and the
        /// base class completes placement.
        /// </summary>
        protected override void OnPlaced(Boolean bCreatingNew)
        {
            if (bCreatingNew)
            {
                ViewModel.MyData.BeginInit();
                try
                {
                    // Paste data is replaced by a run of '0' characters. Its length follows the
                    // current data byte count, clamped to the cap GetDefaultValue applies for this
                    // symbol type and its options.
                    if (ViewModel.MyData.DataType == EnumDataType.Paste)
                    {
                        Encoding encoding;
                        try
                        {
                            // The codepage lookup, the DataEncoding override and every other step
                            // share one try. A failure anywhere in it, including an override
                            // lookup, falls back to Encoding.Default here rather than to the
                            // printer codepage.
                            encoding = Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                            // TELRIVIA Color code 対応
                            if (IsBinaryModeOrGs1QRCode)
                            {
                                switch (DataEncoding)
                                {
                                    case EnumDataEncoding.ShiftJIS:
                                        encoding = Encoding.GetEncoding("shift_jis");
                                        break;
                                    case EnumDataEncoding.UTF8:
                                        encoding = Encoding.UTF8;
                                        break;
                                    case EnumDataEncoding.IBM00858:
                                        encoding = Encoding.GetEncoding("IBM00858");
                                        break;
                                    default:
                                        break;
                                }

                            }
                        }
                        catch
                        {
                            encoding = System.Text.Encoding.Default;
                        }

                        // The count is taken before PasteData is overwritten. A count of 10 gives
                        // "0000000000" unless the cap for the symbol is lower, and a count of 0
                        // still gives "0".
                        int inputDataByteCount = GetInputDataByteCount();
                        byte[] defaultValue = GetDefaultValue(inputDataByteCount);
                        // The zero bytes are decoded back into text with the encoding chosen above
                        // and stored as the new paste data.
                        ViewModel.MyData.PasteData = encoding.GetString(defaultValue);
                    }

                    double dpm = m_oViewModel.Dpm;
                    this.OptimizeSymbolSize();

                    // The minimum cell size is a quarter of the dots per millimetre, rounded half
                    // away from zero: dpm 8 gives 2, dpm 12 gives 3, and dpm 6 gives 1.5, which
                    // rounds to 2. It is applied after OptimizeSymbolSize, so fitting never leaves
                    // a new object with cells below this size.
                    int mimCellSize = (int)(Math.Round(dpm * 0.25, 0, MidpointRounding.AwayFromZero));

                    var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                    // Each settings type stores its module size in different properties, so there
                    // is one branch per type, and the first matching type wins. PDF417 and
                    // MicroPDF raise both module width and pitch, and Data Matrix raises both cell
                    // axes. MAXICodeSettings has no branch and keeps its values.
                    if (setting is BaseQRModelSettings)
                    {
                        BaseQRModelSettings s = (BaseQRModelSettings)setting;
                        s.CellSize = Math.Max(s.CellSize, mimCellSize);
                    }
                    else if (setting is MicroQRSettings)
                    {
                        MicroQRSettings s = (MicroQRSettings)setting;
                        s.CellSize = Math.Max(s.CellSize, mimCellSize);
                    }
                    else if (setting is RMQRSettings)
                    {
                        RMQRSettings s = (RMQRSettings)setting;
                        s.CellSize = Math.Max(s.CellSize, mimCellSize);
                    }
                    else if (setting is SecurityQRSettings)
                    {
                        SecurityQRSettings s = (SecurityQRSettings)setting;
                        s.CellSize = Math.Max(s.CellSize, mimCellSize);
                    }
                    else if (setting is PDF417Settings)
                    {
                        PDF417Settings s = (PDF417Settings)setting;
                        s.MinModulePitch = Math.Max(s.MinModulePitch, mimCellSize);
                        s.MinModuleWidth = Math.Max(s.MinModuleWidth, mimCellSize);
                    }
                    else if (setting is MicroPDFSettings)
                    {
                        MicroPDFSettings s = (MicroPDFSettings)setting;
                        s.MinModulePitch = Math.Max(s.MinModulePitch, mimCellSize);
                        s.MinModuleWidth = Math.Max(s.MinModuleWidth, mimCellSize);
                    }
                    else if (setting is BaseDataMatrixSettings)
                    {
                        BaseDataMatrixSettings s = (BaseDataMatrixSettings)setting;
                        s.CellSizeH = Math.Max(s.CellSizeH, mimCellSize);
                        s.CellSizeV = Math.Max(s.CellSizeV, mimCellSize);
                    }
                }
                finally
                {
                    ViewModel.MyData.EndInit();
                }
            }

            // Show runs after EndInit, so this is the draw that uses the values set above;
            // existing objects skip straight to it.
            this.Show();
            base.OnPlaced(bCreatingNew);
        }

        /// <summary>
        /// A refresh just redraws with the current data; GetPrintUIElement relies on this to fill
        /// SymbolBitmap.
        /// </summary>
        public override void OnRefresh() { this.Show(); }

        protected override void OnPrinterChanged()
        {
            // A printer change can alter the DPM and codepage used for drawing. The redraw happens
            // only when the view model and its printer exist, while the base handler runs in every
            // case.
            if (m_oViewModel != null && m_oViewModel.Printer != null)
            {
                // マキシコードのサイズ変更対応
                if (ViewModel.MyData.TwoDimensionCodeType == EnumSymbolTypes.MaxiCode)
                {
                    // The MaxiCode area is recomputed from the native drawing size stored by the
                    // last draw and the new DPM. Before any MaxiCode draw, that stored size is
                    // still the default 0 × 0.
                    ViewModel.MyData.AreaShapeWidth = ViewModel.MyData.GetMaxiCodeWidth(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                    ViewModel.MyData.AreaShapeHeight = ViewModel.MyData.GetMaxiCodeHeight(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                }
                this.Show();
            }
            base.OnPrinterChanged();
        }

        /// <summary>
        /// Releases the settings handler and the owned bitmap before the base class disposes. The
        /// handler is removed only from the settings object that is current at this moment.
        /// </summary>
        public override void Dispose()
        {
            INotifyPropertyChanged oSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as INotifyPropertyChanged;
            if (oSettings != null)
                oSettings.PropertyChanged -= new PropertyChangedEventHandler(TwoDimensionCodeSettings_PropertyChanged);
            if (SymbolBitmap != null)
            {
                SymbolBitmap.Dispose();
                SymbolBitmap = null;
            }
            base.Dispose();
        }

        #region Private Methods

        /// <summary>
        /// Counts the bytes of the object's data in the encoding the symbol uses. A failed lookup
        /// here falls back to ASCII rather than Encoding.Default.
        /// </summary>
        private Int32 GetInputDataByteCount()
        {
            System.Text.Encoding oEncoding;
            try
            {
                oEncoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                // TELRIVIA Color code 対応
                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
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
                        default:
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = System.Text.Encoding.ASCII;
            }

            // The view model does the counting; this method only chooses the encoding it counts
            // with.
            return this.ViewModel.GetDataByteCount(oEncoding);
        }

        /// <summary>
        /// Builds fallback data made of '0' characters, between 1 and a capacity cap in length. The
        /// cap depends on the symbol type and, for the QR family, on error correction level and
        /// input mode; MaxiCode's depends on its mode. The default argument 0 yields the shortest
        /// value, which Show and OptimizeSymbolSize use for a placeholder when the real data fails,
        /// while OnPlaced passes the current byte count.
        /// </summary>
        private Byte[] GetDefaultValue(Int32 dataByteCount = 0)
        {
            System.Text.Encoding oEncoding;
            try
            {
                oEncoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                // TELRIVIA COLOR code 対応
                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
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
                        default:
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = System.Text.Encoding.ASCII;
            }

            // A symbol type not handled below leaves the string empty, so the method returns an
            // empty byte array.
            String defaultValue = String.Empty;
            switch (ViewModel.MyData.TwoDimensionCodeType)
            {
                // PDF417 example: a count of 0 becomes 1, and a count of 5000 becomes 2681, so the
                // result is between "0" and 2681 zeros.
                case EnumSymbolTypes.Pdf417:
                    int pdf417PasteLength = dataByteCount;
                    pdf417PasteLength = Math.Max(pdf417PasteLength, 1);
                    pdf417PasteLength = Math.Min(pdf417PasteLength, 2681);
                    defaultValue = (new string('0', pdf417PasteLength)).PadRight(pdf417PasteLength);
                    break;
                // MicroPDF uses the same clamp with an upper bound of 366.
                case EnumSymbolTypes.MicroPdf:
                    int microPdfPasteLength = dataByteCount;
                    microPdfPasteLength = Math.Max(microPdfPasteLength, 1);
                    microPdfPasteLength = Math.Min(microPdfPasteLength, 366);
                    defaultValue = (new string('0', microPdfPasteLength)).PadRight(microPdfPasteLength);
                    break;
                // Both Data Matrix variants share the upper bound of 3116.
                case EnumSymbolTypes.DataMatrix:
                case EnumSymbolTypes.Gs1_DataMatrix:
                    int dataMatrixPasteLength = dataByteCount;
                    dataMatrixPasteLength = Math.Max(dataMatrixPasteLength, 1);
                    dataMatrixPasteLength = Math.Min(dataMatrixPasteLength, 3116);
                    defaultValue = (new string('0', dataMatrixPasteLength)).PadRight(dataMatrixPasteLength);
                    break;
                // QR Model 1 caps by error correction level and input mode, with Auto sharing the
                // Numeric cap. The cap applies only when the settings are QRModelOneSettings;
                // otherwise only the lower bound of 1 holds. Example: M_15 with AlphaNumeric and a
                // count of 600 gives 531 zeros.
                case EnumSymbolTypes.QrCode_Model1:
                    int qr1PasteLength = dataByteCount;
                    qr1PasteLength = Math.Max(qr1PasteLength, 1);
                    if (ViewModel.MyData.TwoDimensionCodeSettings is QRModelOneSettings)
                    {
                        var settings = ViewModel.MyData.TwoDimensionCodeSettings as QRModelOneSettings;
                        switch (settings.ErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 1167);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 707);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 299);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 486);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 877);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 531);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 225);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 365);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 738);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 447);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 189);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 307);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 498);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 302);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 127);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr1PasteLength = Math.Min(qr1PasteLength, 207);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                    defaultValue = (new string('0', qr1PasteLength)).PadRight(qr1PasteLength);
                    break;
                // Model 2 and Security QR share one table. The level and mode come from whichever
                // settings type matches the symbol type, and if neither matches, bHit stays false
                // and only the lower bound applies. Example: H_30 with Binary and a count of 2000
                // gives 1273.
                case EnumSymbolTypes.QrCode_Model2:
                case EnumSymbolTypes.SecurityQr:
                    int qr2PasteLength = dataByteCount;
                    qr2PasteLength = Math.Max(qr2PasteLength, 1);
                    EnumErrorCorrectionLevel eErrorCorrectionLevel = EnumErrorCorrectionLevel.L_7;
                    EnumInputMode eInputMode = EnumInputMode.Auto;
                    bool bHit = false;
                    if (ViewModel.MyData.TwoDimensionCodeType == EnumSymbolTypes.QrCode_Model2)
                    {
                        if (ViewModel.MyData.TwoDimensionCodeSettings is QRModelTwoSettings)
                        {
                            QRModelTwoSettings settings = ViewModel.MyData.TwoDimensionCodeSettings as QRModelTwoSettings;
                            eErrorCorrectionLevel = settings.ErrorCorrectionLevel;
                            eInputMode = settings.InputMode;
                            bHit = true;
                        }
                    }
                    else if (ViewModel.MyData.TwoDimensionCodeSettings is SecurityQRSettings)
                    {
                        SecurityQRSettings settings = ViewModel.MyData.TwoDimensionCodeSettings as SecurityQRSettings;
                        eErrorCorrectionLevel = settings.ErrorCorrectionLevel;
                        eInputMode = settings.InputMode;
                        bHit = true;
                    }
                    if (bHit)
                    {
                        switch (eErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 7089);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 4296);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1817);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 2953);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 5596);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 3391);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1435);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 2331);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 3993);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 2420);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1024);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1663);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (eInputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 3057);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1852);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 784);
                                        break;
                                    case EnumInputMode.Binary:
                                        qr2PasteLength = Math.Min(qr2PasteLength, 1273);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                    defaultValue = (new string('0', qr2PasteLength)).PadRight(qr2PasteLength);
                    break;
                // GS1 QR has its own table, and every cap in it is at or below the Model 2 value
                // for the same level and mode. For example, L_7 Numeric allows 7087 where Model 2
                // allows 7089.
                case EnumSymbolTypes.Gs1_QrCode:
                    int gs1QrPasteLength = dataByteCount;
                    gs1QrPasteLength = Math.Max(gs1QrPasteLength, 1);
                    if (ViewModel.MyData.TwoDimensionCodeSettings is GS1QRSettings)
                    {
                        var settings = ViewModel.MyData.TwoDimensionCodeSettings as GS1QRSettings;
                        switch (settings.ErrorCorrectionLevel)
                        {
                            case EnumErrorCorrectionLevel.L_7:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 7087);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 4295);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1817);
                                        break;
                                    case EnumInputMode.Binary:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 2953);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.M_15:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 5595);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 3391);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1434);
                                        break;
                                    case EnumInputMode.Binary:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 2331);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.Q_25:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 3391);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 2419);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1023);
                                        break;
                                    case EnumInputMode.Binary:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1663);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumErrorCorrectionLevel.H_30:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 3055);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1852);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 783);
                                        break;
                                    case EnumInputMode.Binary:
                                        gs1QrPasteLength = Math.Min(gs1QrPasteLength, 1273);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }

                    defaultValue = (new String('0', gs1QrPasteLength)).PadRight(gs1QrPasteLength);
                    break;
                // Micro QR has rows only for L_7, M_15 and Q_25, and any other level keeps just
                // the lower bound. Example: Q_25 Multibyte caps at 5.
                case EnumSymbolTypes.MicroQr:
                    int microQrPasteLength = dataByteCount;
                    microQrPasteLength = Math.Max(microQrPasteLength, 1);
                    if (ViewModel.MyData.TwoDimensionCodeSettings is MicroQRSettings)
                    {
                        var settings = ViewModel.MyData.TwoDimensionCodeSettings as MicroQRSettings;
                        switch (settings.ErrorCorrectionLevel)
                        {
                            case EnumMicroQRErrorCorrectionLevel.L_7:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 35);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 21);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 9);
                                        break;
                                    case EnumInputMode.Binary:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 15);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumMicroQRErrorCorrectionLevel.M_15:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 30);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 18);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 8);
                                        break;
                                    case EnumInputMode.Binary:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 13);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumMicroQRErrorCorrectionLevel.Q_25:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 21);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 13);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 5);
                                        break;
                                    case EnumInputMode.Binary:
                                        microQrPasteLength = Math.Min(microQrPasteLength, 9);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                    defaultValue = (new string('0', microQrPasteLength)).PadRight(microQrPasteLength);
                    break;
                // rMQR handles only the M_15 and H_30 levels. Example: H_30 Numeric with a count
                // of 500 gives 178.
                case EnumSymbolTypes.RmQr:
                    int rmqrPasteLength = dataByteCount;
                    rmqrPasteLength = Math.Max(rmqrPasteLength, 1);
                    if (ViewModel.MyData.TwoDimensionCodeSettings is RMQRSettings)
                    {
                        var settings = ViewModel.MyData.TwoDimensionCodeSettings as RMQRSettings;
                        switch (settings.ErrorCorrectionLevel)
                        {
                            case EnumRMQRErrorCorrectionLevel.M_15:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 361);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 219);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 92);
                                        break;
                                    case EnumInputMode.Binary:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 150);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EnumRMQRErrorCorrectionLevel.H_30:
                                switch (settings.InputMode)
                                {
                                    case EnumInputMode.Auto:
                                    case EnumInputMode.Numeric:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 178);
                                        break;
                                    case EnumInputMode.AlphaNumeric:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 108);
                                        break;
                                    case EnumInputMode.Multibyte:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 46);
                                        break;
                                    case EnumInputMode.Binary:
                                        rmqrPasteLength = Math.Min(rmqrPasteLength, 74);
                                        break;
                                    default:
                                        break;
                                }
                                break;
                        }
                    }
                    defaultValue = (new string('0', rmqrPasteLength)).PadRight(rmqrPasteLength);
                    break;
                // MaxiCode caps depend on the mode. Both delivery modes cap at 123. Standard and
                // Reader cap at 138 and are then raised to at least 12, so a count of 3 gives
                // twelve zeros. Any other mode keeps only the lower bound of 1.
                case EnumSymbolTypes.MaxiCode:
                    int maxiPasteLength = dataByteCount;
                    maxiPasteLength = Math.Max(maxiPasteLength, 1);
                    if (ViewModel.MyData.TwoDimensionCodeSettings is MAXICodeSettings)
                    {
                        var settings = ViewModel.MyData.TwoDimensionCodeSettings as MAXICodeSettings;
                        if (settings != null)
                        {
                            switch (settings.Mode)
                            {
                                case EnumMAXICodeMode.Delivery_Numeric:
                                case EnumMAXICodeMode.Delivery_AlphaNumeric:
                                    maxiPasteLength = Math.Min(maxiPasteLength, 123);
                                    break;
                                case EnumMAXICodeMode.Standard:
                                case EnumMAXICodeMode.Reader:
                                    maxiPasteLength = Math.Min(maxiPasteLength, 138);
                                    // エラーチェッカーで入力文字数がゼロだったらエラーにしているのでゼロにはならない
                                    maxiPasteLength = Math.Max(maxiPasteLength, 12);
                                    break;
                            }
                        }
                    }
                    defaultValue = (new string('0', maxiPasteLength)).PadRight(maxiPasteLength);
                    break;
            }

            // The zero string is encoded with the selected encoding; in the ASCII-compatible
            // encodings chosen here, each '0' is one byte, so the byte length equals the clamped
            // count.
            return oEncoding.GetBytes(defaultValue);
        }

        /// <summary>
        /// Fits the symbol to the current area. The symbol is built, or replaced by a default
        /// placeholder if building throws, and its OptimizeSize works out module sizes for the
        /// area. Those sizes are copied back into the settings under upper caps, and the result is
        /// drawn. Every exception is swallowed, and m_oDrawingSymbol is reset in the finally block
        /// so later draws are not blocked.
        /// </summary>
        private void OptimizeSymbolSize()
        {
            try
            {
                if (!IsPlaced) return;
                // シンボルを描画中（オブジェクトリストボックス等に表示されているオブジェクトをプレビューアイコン等として描画している）場合は最適化しない
                //  オブジェクトリストボックスでスクロールなどした場合に発生する例外が処理されないため
                if (m_oDrawingSymbol != null) return;

                byte[] data = GetSymbolData();
                // Assigning the field here, before the guarded block, already marks a draw as in
                // progress when GetSymbol returns a symbol. CreateSymbolWithErrorCheck then
                // replaces it with the checked build.
                m_oDrawingSymbol = GetSymbol(data);
                try
                {
                    try
                    {
                        m_oDrawingSymbol = CreateSymbolWithErrorCheck();
                    }
                    catch
                    {
                        // A failed build falls back to minimal '0' data with the default settings
                        // of the symbol family, so fitting still has a symbol to work on.
                        byte[] defaultData = GetDefaultValue();
                        m_oDrawingSymbol = GetSymbol(defaultData, true);
                    }

                    if (m_oDrawingSymbol is QRSymbol)
                    {
                        QRSymbol symbol = (QRSymbol)m_oDrawingSymbol;
                        // rMQR gets a square target whose height equals the area width, while the
                        // other QR types use the actual area.
                        Size size = new Size(ViewModel.MyData.AreaShapeWidth, ViewModel.MyData.AreaShapeHeight);
                        if (ViewModel.MyData.TwoDimensionCodeSettings is RMQRSettings)
                            size.Height = size.Width;
                        symbol.OptimizeSize(size);

                        // Any change notification these writes raise reaches Show, which returns
                        // at once because m_oDrawingSymbol is still set.
                        var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                        if (setting is BaseQRModelSettings)
                        {
                            BaseQRModelSettings s = (BaseQRModelSettings)setting;
                            if (s.CellSize != symbol.CellSize)
                            {
                                // QR cell sizes are capped at 99, so a fitted size of 120 is
                                // stored as 99. A value equal to the current one is not written at
                                // all.
                                s.CellSize = Math.Min(symbol.CellSize, 99);
                            }
                        }
                        else if (setting is MicroQRSettings)
                        {
                            MicroQRSettings s = (MicroQRSettings)setting;
                            if (s.CellSize != symbol.CellSize)
                            {
                                s.CellSize = Math.Min(symbol.CellSize, 99);
                            }
                        }
                        else if (setting is RMQRSettings)
                        {
                            RMQRSettings s = (RMQRSettings)setting;
                            if (s.CellSize != symbol.CellSize)
                            {
                                s.CellSize = Math.Min(symbol.CellSize, 99);
                            }
                        }
                        else if (setting is SecurityQRSettings)
                        {
                            SecurityQRSettings s = (SecurityQRSettings)setting;
                            if (s.CellSize != symbol.CellSize)
                            {
                                s.CellSize = Math.Min(symbol.CellSize, 99);
                            }
                        }
                    }
                    else if (m_oDrawingSymbol is Pdf417Symbol)
                    {
                        Pdf417Symbol symbol = (Pdf417Symbol)m_oDrawingSymbol;
                        // PDF417 and MicroPDF fit to the full area, with width and height taken
                        // independently.
                        Size size = new Size(ViewModel.MyData.AreaShapeWidth, ViewModel.MyData.AreaShapeHeight);
                        symbol.OptimizeSize(size);

                        var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                        if (setting is PDF417Settings)
                        {
                            PDF417Settings sets = (PDF417Settings)setting;
                            if (sets.MinModuleWidth != symbol.MinModuleWidth)
                            {
                                // PDF417 and MicroPDF module width is capped at 9 and module pitch
                                // at 24.
                                sets.MinModuleWidth = Math.Min(symbol.MinModuleWidth, 9);
                            }
                            if (sets.MinModulePitch != symbol.MinModulePitch)
                            {
                                sets.MinModulePitch = Math.Min(symbol.MinModulePitch, 24);
                            }
                        }
                        else if (setting is MicroPDFSettings)
                        {
                            MicroPDFSettings sets = (MicroPDFSettings)setting;
                            if (sets.MinModuleWidth != symbol.MinModuleWidth)
                            {
                                sets.MinModuleWidth = Math.Min(symbol.MinModuleWidth, 9);
                            }
                            if (sets.MinModulePitch != symbol.MinModulePitch)
                            {
                                sets.MinModulePitch = Math.Min(symbol.MinModulePitch, 24);
                            }
                        }
                    }
                    else if (m_oDrawingSymbol is DataMatrixSymbol)
                    {
                        DataMatrixSymbol symbol = (DataMatrixSymbol)m_oDrawingSymbol;
                        Size size = new Size(ViewModel.MyData.AreaShapeWidth, ViewModel.MyData.AreaShapeHeight);
                        symbol.OptimizeSize(size);

                        // Data Matrix cell sizes are capped at 16 on each axis. The cast assumes
                        // the settings are BaseDataMatrixSettings whenever the symbol is a
                        // DataMatrixSymbol.
                        var setting = ViewModel.MyData.TwoDimensionCodeSettings as BaseDataMatrixSettings;
                        if (setting.CellSizeH != symbol.HorizontalCellSize)
                        {
                            setting.CellSizeH = Math.Min(symbol.HorizontalCellSize, 16);
                        }
                        if (setting.CellSizeV != symbol.VerticalCellSize)
                        {
                            setting.CellSizeV = Math.Min(symbol.VerticalCellSize, 16);
                        }
                    }
                    else if (m_oDrawingSymbol is MaxiSymbol)
                    {
                        // MaxiCode has no size options to fit, so nothing is written back for it.
                        MaxiSymbol symbol = (MaxiSymbol)m_oDrawingSymbol;
                        // nop
                    }

                    // The error state read after the build decides the colors Show(symbol, error)
                    // uses for this draw.
                    bool isError = this.ViewModel.IsDataError;
                    this.Show(m_oDrawingSymbol, isError);
                }
                finally
                {
                    m_oDrawingSymbol = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Redraws the symbol from the current data. It returns early during initialisation, before
        /// placement, or while another draw holds m_oDrawingSymbol. Otherwise it builds the symbol
        /// with error checking, falls back to a placeholder, updates the preview tooltip outside
        /// edit mode and draws. All exceptions are swallowed, so a failure before the image is
        /// replaced leaves the previous image on screen.
        /// </summary>
        private void Show()
        {
            try
            {
                if (ViewModel.MyData.IsBeginingInit) return;
                if (!IsPlaced) return;
                // シンボルを描画中（オブジェクトリストボックス等に表示されているオブジェクトをプレビューアイコン等として描画している）場合は更新しない
                //  オブジェクトリストボックスでスクロールなどした場合に発生する例外が処理されないため
                if (m_oDrawingSymbol != null) return;

                // The shape is made visible before the checks below, so a shape that may be shown
                // again reappears.
                this.Visibility = Visibility.Visible;
                if (!IsEnableObject)
                {
                    // When preview is not allowed, a shape with no image yet stops here and stays
                    // visible; one with an image is collapsed and still redrawn.
                    if (this.baseSymbolImage.Source == null) return;
                    this.Visibility = Visibility.Collapsed;
                }

                try
                {
                    // Records whether the placeholder had to be drawn; this only decides whether
                    // the second pass below runs.
                    bool defaultUsed;
                    try
                    {
                        m_oDrawingSymbol = CreateSymbolWithErrorCheck();
                        defaultUsed = false;
                    }
                    catch
                    {
                        Byte[] data = this.GetDefaultValue();
                        m_oDrawingSymbol = GetSymbol(data, true);
                        defaultUsed = true;
                    }

                    // The area size is captured before drawing because Show(symbol, error) writes
                    // the drawing size back into AreaShapeWidth and AreaShapeHeight.
                    var beforeSize = ViewModel.MyData.AreaShapeSize;
                    // Outside edit mode, the tooltip shows the data text itself, decoded by
                    // GetSymbolDataString.
                    if (!ViewModel.IsEditMode) ViewModel.ToolTip = GetSymbolDataString();

                    bool isError = this.ViewModel.IsDataError;
                    this.Show(m_oDrawingSymbol, isError);

                    if (!defaultUsed)
                    {
                        // エラー時にシンボル描画サイズやセルサイズが変わるとき、1度で正しい描画をできないことがある。そのため、処理を継続してチェックを行い、2度描画処理を行って正しくする。
                        // エラー時に描画サイズやセルサイズが変わらないのに、2度描画処理を行うと、シンボルの左端と上端の一部が白くなりエラーチェックを何度やっても確定しないため、描画サイズやセルサイズが変わったときのみ処理を行う。
                        var afterSize = ViewModel.MyData.AreaShapeSize;
                        // The second build re-runs every check against the new size. The image is
                        // redrawn only when that changes the error state, so an unchanged state
                        // keeps the first drawing.
                        if (beforeSize.Width != afterSize.Width || beforeSize.Height != afterSize.Height)
                        {
                            m_oDrawingSymbol = CreateSymbolWithErrorCheck();
                            bool afterIsError = this.ViewModel.IsDataError;
                            if (isError != afterIsError)
                            {
                                this.Show(m_oDrawingSymbol, afterIsError);
                            }
                        }
                    }
                }
                finally
                {
                    // Cleared in every case, including an exception from the second build, so the
                    // next Show is not blocked.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Draws a built symbol. It chooses colors, renders black modules on white at the settings'
        /// module sizes, resizes the area to the drawing, recolors the bitmap, and publishes it to
        /// baseSymbolImage and SymbolBitmap. A symbol of an unknown type, or an empty drawing size,
        /// clears the image instead.
        /// </summary>
        private void Show(Object symbol, Boolean error)
        {
            // While IsBeginingInit is set, nothing is drawn, resized or recolored, and the
            // previous image stays.
            if (ViewModel.MyData.IsBeginingInit) { return; }

            bool defaultUsed;
            System.Drawing.Color dark, light;
            Color color1, color2, color3, color4;
            Bitmap bitmap;

            // On the monochrome printer device type, GetColor supplies the colors and the flag
            // later passed to ShowOverlay. Every other device draws black on white, leaves the
            // flag false and updates the color-printer status instead.
            if (m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // モノクロプリンタの場合、背景が黒い場合は逆色を使用する
                GetColor(error, ViewModel.MyData.HasGlobalDataReference, out color1, out color2, out color3, out color4, out defaultUsed);
            }
            else
            {
                defaultUsed = false;
                EnumAttributeType eAttributeType = this.GetObjectAttribute(error, ViewModel.MyData.HasGlobalInfoReference);

                color1 = Colors.Black;
                color2 = Colors.White;
                color3 = Colors.Black;
                color4 = Colors.White;

                this.DisplayColorObjectStatus(eAttributeType, false, false);

                // 編集モード（カラー）の場合、重なる他の色付きオブジェクトをエラーチェック対象にする
                if (this.ViewModel.IsEditMode)
                {
                    // In edit mode, redrawing one object re-checks the color overlay of every
                    // other area shape, skipping this one by name, because the others' overlap
                    // with this object may have changed.
                    foreach (AreaShapeBase item in (m_oViewModel.AreaShapes))
                    {
                        if (this.ObjectData.Name != item.ObjectData.Name) // 自身のオブジェクトはスキップ
                        {
                            item.CheckValidOverlayColorPrinter();
                        }
                    }
                }
            }

            // In the remap below, dark replaces the black modules and light replaces the white
            // background.
            dark = System.Drawing.Color.FromArgb(color1.A, color1.R, color1.G, color1.B); //色は黒でなくてOK
            light = System.Drawing.Color.FromArgb(color2.A, color2.R, color2.G, color2.B); //色は白でなくてOK
            System.Drawing.Color reverseDark = System.Drawing.Color.FromArgb(color3.A, color3.R, color3.G, color3.B); //色は白(前面反転)でなくてOK
            System.Drawing.Color reverseLight = System.Drawing.Color.FromArgb(color4.A, color4.R, color4.G, color4.B); //色は黒(前面反転)でなくてOK

            if (symbol is QRSymbol)
            {
                QRSymbol qrSymbol = (QRSymbol)symbol;
                int cellSize;
                int version;
                var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                // Cell size and version come from whichever QR settings type matches first, and an
                // unmatched type draws with cell size 1 and version 0. CreateSymbolWithErrorCheck
                // holds the same table, so a new QR settings type has to be added in both places.
                if (setting is QRModelOneSettings)
                {
                    cellSize = ((BaseQRModelSettings)setting).CellSize;
                    version = (int)((QRModelOneSettings)setting).Version;
                }
                else if (setting is QRModelTwoSettings)
                {
                    cellSize = ((BaseQRModelSettings)setting).CellSize;
                    version = (int)((QRModelTwoSettings)setting).Version;
                }
                else if (setting is MicroQRSettings)
                {
                    cellSize = ((MicroQRSettings)setting).CellSize;
                    version = (int)((MicroQRSettings)setting).Version;
                }
                else if (setting is SecurityQRSettings)
                {
                    cellSize = ((SecurityQRSettings)setting).CellSize;
                    version = (int)((SecurityQRSettings)setting).Version;
                }
                else if (setting is GS1QRSettings)
                {
                    cellSize = ((BaseQRModelSettings)setting).CellSize;
                    version = (int)((GS1QRSettings)setting).Version;
                }
                else if (setting is RMQRSettings)
                {
                    cellSize = ((RMQRSettings)setting).CellSize;
                    version = (int)((RMQRSettings)setting).Version;
                }
                else
                {
                    cellSize = 1;
                    version = 0;
                }

                // GetDrawingSize gives the pixel dimensions for this cell size and version; an
                // empty result means no bitmap is made.
                Size qrSize = qrSymbol.GetDrawingSize(cellSize, version);
                if (qrSize.IsEmpty)
                {
                    bitmap = null;
                }
                else
                {
                    // The area is forced to the drawing size, so the shape matches the symbol
                    // exactly. Data_PropertyChanged ignores AreaShapeWidth and AreaShapeHeight
                    // changes, so these writes start no further redraw.
                    if (qrSize.Width > 0 && ViewModel.MyData.AreaShapeWidth != qrSize.Width)
                        ViewModel.MyData.AreaShapeWidth = qrSize.Width;
                    if (qrSize.Height > 0 && ViewModel.MyData.AreaShapeHeight != qrSize.Height)
                        ViewModel.MyData.AreaShapeHeight = qrSize.Height;

                    // Every symbol is rendered in pure black on a pure white fill; the color remap
                    // further down depends on these exact colors.
                    bitmap = new Bitmap(qrSize.Width, qrSize.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        using (System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.White))
                        {
                            graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                        }
                        qrSymbol.Draw(cellSize, graphics, System.Drawing.Color.Black, version);
                    }
                }
            }
            else if (symbol is Pdf417Symbol)
            {
                Pdf417Symbol pdf417Symbol = (Pdf417Symbol)symbol;
                int minWidth;
                int minPitch;
                var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                if (setting is PDF417Settings)
                {
                    PDF417Settings s = (PDF417Settings)setting;
                    minWidth = s.MinModuleWidth;
                    minPitch = s.MinModulePitch;
                }
                else if (setting is MicroPDFSettings)
                {
                    MicroPDFSettings s = (MicroPDFSettings)setting;
                    minWidth = s.MinModuleWidth;
                    minPitch = s.MinModulePitch;
                }
                else
                {
                    minWidth = 1;
                    minPitch = 1;
                }
                // The PDF417 drawing size depends on module width and pitch, which default to 1
                // each for unmatched settings.
                Size pdfSize = pdf417Symbol.GetDrawingSize(minWidth, minPitch);
                if (pdfSize.IsEmpty)
                {
                    bitmap = null;
                }
                else
                {
                    if (pdfSize.Width > 0 && ViewModel.MyData.AreaShapeWidth != pdfSize.Width)
                        ViewModel.MyData.AreaShapeWidth = pdfSize.Width;
                    if (pdfSize.Height > 0 && ViewModel.MyData.AreaShapeHeight != pdfSize.Height)
                        ViewModel.MyData.AreaShapeHeight = pdfSize.Height;

                    bitmap = new Bitmap(pdfSize.Width, pdfSize.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        using (System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.White))
                        {
                            graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                        }
                        pdf417Symbol.Draw(minWidth, minPitch, graphics, System.Drawing.Color.Black);
                    }
                }
            }
            else if (symbol is DataMatrixSymbol)
            {
                DataMatrixSymbol dataMatrixSymbol = (DataMatrixSymbol)symbol;
                int cellSizeH;
                int cellSizeV;
                BaseDataMatrixSettings setting = ViewModel.MyData.TwoDimensionCodeSettings as BaseDataMatrixSettings;
                if (setting == null)
                {
                    cellSizeH = 1;
                    cellSizeV = 1;
                }
                else
                {
                    cellSizeH = setting.CellSizeH;
                    cellSizeV = setting.CellSizeV;
                }
                // Data Matrix uses separate horizontal and vertical cell sizes, 1 each when the
                // settings are not BaseDataMatrixSettings.
                Size dataSize = dataMatrixSymbol.GetDrawingSize(cellSizeH, cellSizeV);
                if (dataSize.IsEmpty)
                {
                    bitmap = null;
                }
                else
                {
                    if (dataSize.Width > 0 && ViewModel.MyData.AreaShapeWidth != dataSize.Width)
                        ViewModel.MyData.AreaShapeWidth = dataSize.Width;
                    if (dataSize.Height > 0 && ViewModel.MyData.AreaShapeHeight != dataSize.Height)
                        ViewModel.MyData.AreaShapeHeight = dataSize.Height;

                    bitmap = new Bitmap(dataSize.Width, dataSize.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        using (System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.White))
                        {
                            graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                        }
                        dataMatrixSymbol.Draw(cellSizeH, cellSizeV, graphics, System.Drawing.Color.Black);
                    }
                }
            }
            else if (symbol is MaxiSymbol)
            {
                MaxiSymbol maxiSymbol = (MaxiSymbol)symbol;
                Size maxiSize = maxiSymbol.GetDrawingSize();
                if (maxiSize.IsEmpty)
                {
                    bitmap = null;
                }
                else
                {
                    // The native MaxiCode size is kept for OnPrinterChanged. The area receives the
                    // DPM-scaled size from GetMaxiCodeWidth and GetMaxiCodeHeight rather than the
                    // bitmap size, so the bitmap can differ in size from the area.
                    m_oMaxiCodeDefaultSize.Width = maxiSize.Width;
                    m_oMaxiCodeDefaultSize.Height = maxiSize.Height;

                    // マキシコードのサイズ変更対応
                    int maxiCodeWidth = ViewModel.MyData.GetMaxiCodeWidth(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                    if (maxiSize.Width > 0 && ViewModel.MyData.AreaShapeWidth != maxiCodeWidth)
                        ViewModel.MyData.AreaShapeWidth = maxiCodeWidth;
                    int maxiCodeHeight = ViewModel.MyData.GetMaxiCodeHeight(m_oMaxiCodeDefaultSize, m_oViewModel.Dpm);
                    if (maxiSize.Height > 0 && ViewModel.MyData.AreaShapeHeight != maxiCodeHeight)
                        ViewModel.MyData.AreaShapeHeight = maxiCodeHeight;

                    bitmap = new Bitmap(maxiSize.Width, maxiSize.Height, PixelFormat.Format32bppArgb);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        using (System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.White))
                        {
                            graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                        }
                        maxiSymbol.Draw(graphics, System.Drawing.Color.Black);
                    }
                }
            }
            else
            {
                bitmap = null;
            }

            // The previous bitmap is disposed and cleared before a new one exists, so SymbolBitmap
            // is null whenever this draw produces nothing.
            if (SymbolBitmap != null)
                SymbolBitmap.Dispose();

            this.SymbolBitmap = null;
            BitmapSource src;
            if (bitmap == null)
            {
                src = null;
            }
            else
            {
                SymbolBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
                using (Graphics graphics = Graphics.FromImage(SymbolBitmap))
                {
                    // Recolors in one pass. Pixels that are exactly White become light, and pixels
                    // that are exactly Black become dark; any other shade passes through
                    // unchanged.
                    ImageAttributes attribute = new ImageAttributes();

                    ColorMap backmap = new ColorMap();
                    backmap.OldColor = System.Drawing.Color.White;
                    backmap.NewColor = light;
                    ColorMap darkmap = new ColorMap();
                    darkmap.OldColor = System.Drawing.Color.Black;
                    darkmap.NewColor = dark;
                    ColorMap[] remapTable = { backmap, darkmap };
                    attribute.SetRemapTable(remapTable, ColorAdjustType.Bitmap);
                    Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                    graphics.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, System.Drawing.GraphicsUnit.Pixel, attribute);
                }
                // GetHbitmap creates a GDI bitmap that the caller must free. DeleteObject in the
                // finally block frees it even if CreateBitmapSourceFromHBitmap throws.
                var hBitmap = IntPtr.Zero;
                try
                {
                    hBitmap = SymbolBitmap.GetHbitmap();
                    src = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }

            // A null source empties the image, and Show then treats the shape as not yet drawn
            // when preview is not allowed.
            baseSymbolImage.Source = src;
            // bBack is true when this draw or the previous one got the flag, so the back-object
            // overlay is shown once more after the flag turns off. m_bReverse then remembers this
            // draw's flag.
            ShowOverlay(defaultUsed || m_bReverse, true);
            m_bReverse = defaultUsed;
        }

        /// <summary>
        /// Sets which resize handles the shape offers. PDF417, MicroPDF and both Data Matrix types
        /// get all handles, the QR family gets corner handles only, and MaxiCode and any other type
        /// get none. Nothing changes when CanUpdateSelectedHandle is false.
        /// </summary>
        private void UpdateResizeHandle()
        {
            if (!CanUpdateSelectedHandle)
                return;

            //　オブジェクトのリサイズタイプを設定
            switch (ViewModel.MyData.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.Pdf417:						
                case EnumSymbolTypes.MicroPdf:						
                case EnumSymbolTypes.DataMatrix:					
                case EnumSymbolTypes.Gs1_DataMatrix:				
                    ResizeHandle = EnumResizeHandle.All;
                    break;
                case EnumSymbolTypes.QrCode_Model1:				    
                case EnumSymbolTypes.QrCode_Model2:				    
                case EnumSymbolTypes.Gs1_QrCode:					
                case EnumSymbolTypes.SecurityQr:					
                case EnumSymbolTypes.MicroQr:
                case EnumSymbolTypes.RmQr:
                    ResizeHandle = EnumResizeHandle.Corner;
                    break;
                default:
                    ResizeHandle = EnumResizeHandle.None;
                    break;
            }
        }

        /// <summary>
        /// シンボルを作成時に、エラーチェック用のBitmapも作る
        /// </summary>
        /// <returns></returns>
        private Object CreateSymbolWithErrorCheck()
        {
            // Builds the symbol for the current data and fills m_oErrorList. It clears the list,
            // computes the symbol and its drawing size, and runs the input checks for paste or
            // variable data; in edit mode it adds print-area, print-condition and color-overlay
            // checks and sets the tooltip. A failed check only records its message, and the symbol
            // is still returned. When no symbol or no drawing size could be produced, the
            // exception is rethrown for the caller's placeholder fallback.
            Encoding oEncoding;
            Object symbol = null;
            Size size = Size.Empty;
            // Clearing here gives each build a fresh error list; CheckValidOverlayColorPrinter
            // later edits this same list.
            m_oErrorList.Clear();
            // Set only for QR symbols with a version above 0. It also guards the QRSymbol casts in
            // the version checks below.
            bool isByteDataCheck = false;// シンボルバイトデータが作成されたか
            int version = 0;

            try
            {
                // Uses the same encoding selection and Encoding.Default fallback as GetSymbolData,
                // so validation reads the bytes with the encoding that produced them.
                oEncoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                // TELRIVIA Color code 対応
                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
                    {
                        case EnumDataEncoding.ShiftJIS:
                            oEncoding = Encoding.GetEncoding("shift_jis");
                            break;
                        case EnumDataEncoding.UTF8:
                            oEncoding = Encoding.UTF8;
                            break;
                        case EnumDataEncoding.IBM00858:
                            oEncoding = Encoding.GetEncoding("IBM00858");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                oEncoding = System.Text.Encoding.Default;
            }

            //シンボル作成時は、即実行して処理を行う　
            try
            {
                // GetSymbolData is read here for the symbol and again for validation below. It
                // throws for an unknown data type in edit mode, and when preview is not allowed
                // outside edit mode.
                byte[] data = GetSymbolData();
                symbol = GetSymbol(data);

                if (symbol is QRSymbol)
                {
                    int cellSize;
                    var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                    if (setting is QRModelOneSettings)
                    {
                        cellSize = ((BaseQRModelSettings)setting).CellSize;
                        version = (int)((QRModelOneSettings)setting).Version;
                    }
                    else if (setting is QRModelTwoSettings)
                    {
                        cellSize = ((BaseQRModelSettings)setting).CellSize;
                        version = (int)((QRModelTwoSettings)setting).Version;
                    }
                    else if (setting is MicroQRSettings)
                    {
                        cellSize = ((MicroQRSettings)setting).CellSize;
                        version = (int)((MicroQRSettings)setting).Version;
                    }
                    else if (setting is SecurityQRSettings)
                    {
                        cellSize = ((SecurityQRSettings)setting).CellSize;
                        version = (int)((SecurityQRSettings)setting).Version;
                    }
                    else if (setting is GS1QRSettings)
                    {
                        cellSize = ((BaseQRModelSettings)setting).CellSize;
                        version = (int)((GS1QRSettings)setting).Version;
                    }
                    else if (setting is RMQRSettings)
                    {
                        cellSize = ((RMQRSettings)setting).CellSize;
                        version = (int)((RMQRSettings)setting).Version;
                    }
                    else
                    {
                        cellSize = 1;
                        version = 0;
                    }
                    // Version 0 skips the version comparison; any higher value must equal the
                    // version the built QRSymbol reports.
                    isByteDataCheck = version > 0;
                    size = ((QRSymbol)symbol).GetDrawingSize(cellSize, version);
                }
                else if (symbol is Pdf417Symbol)
                {
                    int minWidth;
                    int minPitch;
                    var setting = ViewModel.MyData.TwoDimensionCodeSettings;
                    if (setting is PDF417Settings)
                    {
                        PDF417Settings s = (PDF417Settings)setting;
                        minWidth = s.MinModuleWidth;
                        minPitch = s.MinModulePitch;
                    }
                    else if (setting is MicroPDFSettings)
                    {
                        MicroPDFSettings s = (MicroPDFSettings)setting;
                        minWidth = s.MinModuleWidth;
                        minPitch = s.MinModulePitch;
                    }
                    else
                    {
                        minWidth = 1;
                        minPitch = 1;
                    }
                    size = ((Pdf417Symbol)symbol).GetDrawingSize(minWidth, minPitch);
                }
                else if (symbol is DataMatrixSymbol)
                {
                    int cellSizeH;
                    int cellSizeV;
                    BaseDataMatrixSettings setting = ViewModel.MyData.TwoDimensionCodeSettings as BaseDataMatrixSettings;
                    if (setting == null)
                    {
                        cellSizeH = 1;
                        cellSizeV = 1;
                    }
                    else
                    {
                        cellSizeH = setting.CellSizeH;
                        cellSizeV = setting.CellSizeV;
                    }
                    size = ((DataMatrixSymbol)symbol).GetDrawingSize(cellSizeH, cellSizeV);
                }
                else if (symbol is MaxiSymbol)
                {
                    size = ((MaxiSymbol)symbol).GetDrawingSize();
                }
                else
                {
                    size = Size.Empty;
                }

                //変数設定の場合、入力フォーマットチェックを行う
                switch (ViewModel.MyData.DataType)
                {
                    // Paste data is validated as bytes first. It then fails when a fixed QR
                    // version differs from the symbol's, when there is no drawing size, or when
                    // CheckPasteData rejects it. Only the first failing check adds a message,
                    // because each one throws.
                    case EnumDataType.Paste:
                        {
                            string name = GetString("ErrorTip.PasteDataName");
                            LibUI.ValidateSymbolData(GetSymbolData(), name,
                                    ViewModel.MyData, oEncoding);
                            //2DSymbolModeを追加したことより、保存バイトとspec.xmlのmin,maxSymbolModeとの合わせチェック
                            if (isByteDataCheck && version != ((QRSymbol)symbol).Version)
                            {
                                // For example, a fixed version 5 with a symbol that reports
                                // version 7 fails with ErrorTip.VersionInvalid.
                                throw new InvalidOperationException(this.GetString("ErrorTip.VersionInvalid"));
                            }

                            if (size.IsEmpty)
                            {
                                throw new InvalidOperationException(this.GetString("ErrorTip.PasteInvalid"));
                            }
                            if (!this.ViewModel.CheckPasteData(oEncoding))
                            {
                                throw new InvalidOperationException(this.GetString("ErrorTip.PasteInvalid"));
                            }
                        }
                        break;
                    // Variable data checks the variable definition first and validates the bytes
                    // after the version check, which reverses the paste order.
                    case EnumDataType.Variable:
                        {
                            string message;
                            if (!this.ViewModel.CheckVariable(out message))
                            {
                                throw new InvalidOperationException(message);
                            }
                            //2DSymbolModeを追加したことより、保存バイトとspec.xmlのmin,maxSymbolModeとの合わせチェック
                            if (isByteDataCheck && version != ((QRSymbol)symbol).Version)
                            {
                                throw new InvalidOperationException(this.GetString("ErrorTip.VersionInvalid"));
                            }

                            // 変数チェックを行う
                            string name = GetString("ErrorTip.VariableDataName");
                            LibUI.ValidateSymbolData(
                                GetSymbolData(), name, ViewModel.MyData, oEncoding);

                            if (size.IsEmpty)
                            {
                                throw new InvalidOperationException(this.GetString("ErrorTip.VariableInvalid"));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The message is kept in every case. When both the symbol and its size exist, the
                // exception is not rethrown and the real data is still drawn.
                this.m_oErrorList.AddItem(ex.Message);
                if (symbol == null || size.IsEmpty)
                    throw;
            }
            finally
            {
                // 編集モードの場合、オーバーレイをチェック
                if (this.ViewModel.IsEditMode)
                {
                    // 編集領域をチェック
                    string locationInPrintAreaErrorMessage;
                    // Runs in the finally block, so placement, print-condition and overlay errors
                    // reach the list even when the exception is rethrown. Variable data is checked
                    // by location only; other data is checked by its whole rectangle.
                    if (ViewModel.MyData.DataType == EnumDataType.Variable) // 可変の場合
                    {
                        if (!this.CheckLocationInPrintArea(out locationInPrintAreaErrorMessage))
                        {
                            this.m_oErrorList.AddItem(locationInPrintAreaErrorMessage);
                        }
                    }
                    else if (!this.CheckRectInPrintArea(out locationInPrintAreaErrorMessage)) // 可変でない場合
                    {
                        this.m_oErrorList.AddItem(locationInPrintAreaErrorMessage);
                    }

                    //印字条件のエラーチェック追加
                    string invalidPrintCondition;
                    if (!ViewModel.CheckPrintCondition(out invalidPrintCondition))
                    {
                        this.m_oErrorList.AddItem(invalidPrintCondition);
                    }

                    string messageDesignOverlay;
                    if (!this.IsValidOverlayColorPrinter(out messageDesignOverlay))
                    {
                        this.m_oErrorList.AddItem(messageDesignOverlay);
                    }

                    // An empty list clears the tooltip; otherwise the tooltip shows every
                    // collected message.
                    if (m_oErrorList.Count <= 0)
                    {
                        ViewModel.ToolTip = null;
                    }
                    else
                    {
                        ViewModel.ToolTip = CreateErrorTip(this.m_oErrorList.ToString());
                    }
                }
            }

            return symbol;
        }

        /// <summary>
        /// シンボルを作成
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Object GetSymbol(Byte[] data, Boolean bDefaultSymbolData = false)
        {
            // Tries each symbol family in turn: QR, then PDF417, then Data Matrix, then MaxiCode,
            // and returns the first one built. An InvalidOperationException inside a block,
            // whether from a type getter or from the explicit null-settings checks, moves on to
            // the next family, while other exceptions propagate. Returns null when no family
            // applies. With bDefaultSymbolData set, the PDF417, Data Matrix and MaxiCode blocks
            // use their family's default settings.
            Encoding encoding;
            try
            {
                encoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                // TELRIVIA Color code 対応
                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
                    {
                        case EnumDataEncoding.ShiftJIS:
                            encoding = Encoding.GetEncoding("shift_jis");
                            break;
                        case EnumDataEncoding.UTF8:
                            encoding = Encoding.UTF8;
                            break;
                        case EnumDataEncoding.IBM00858:
                            encoding = Encoding.GetEncoding("IBM00858");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch { encoding = System.Text.Encoding.Default; }

            Object symbol = null;
            if (symbol == null)
            {
                try
                {
                    QRSymbol.SymbolTypes qrSymbolType = ViewModel.MyData.GetQRSymbolType();
                    QRSymbol.ErrorCorrectionLevelTypes qrErrorCorrectionLevel = ViewModel.MyData.GetQRErrorCorrectionLevel();
                    QRSymbol.ModeTypes qrMode = ViewModel.MyData.GetQRMode();
                    int rowFixed = ViewModel.MyData.GetRowFixed();
                    // Security QR is built as a Model 2 symbol, so from here on it takes the same
                    // path as Model 2.
                    if (qrSymbolType == QRSymbol.SymbolTypes.SecurityQR)
                        qrSymbolType = QRSymbol.SymbolTypes.QR2;

                    Byte[] content1Data;
                    Byte[] content2Data;
                    Byte[] passwordData;
                    if (qrSymbolType == QRSymbol.SymbolTypes.SecurityQR)
                    {
                        SecurityQRSettings settings = null;
                        if (bDefaultSymbolData)
                        {
                            settings = SecurityQRSettings.GetDefaultData(m_oViewModel.Dpm);
                        }
                        else
                        {
                            settings = ViewModel.MyData.TwoDimensionCodeSettings as SecurityQRSettings;
                        }
                        if (settings == null) { throw new InvalidOperationException(); }

                        passwordData = encoding.GetBytes(settings.EncryptionKey);
                        string sep = settings.SeparatorSymbol;
                        string target = encoding.GetString(data);
                        int sepIndex = target.IndexOf(sep);
                        if (sepIndex >= 0)
                        {
                            string content2 = target.Substring(0, sepIndex);
                            content2Data = encoding.GetBytes(content2);
                            if (sepIndex + 1 < data.Length)
                            {
                                string content1 = target.Substring(sepIndex + 1);
                                content1Data = encoding.GetBytes(content1);
                            }
                            else
                            {
                                content1Data = new Byte[0];
                            }
                        }
                        else
                        {
                            content1Data = data;
                            content2Data = new Byte[0];
                        }
                    }
                    else
                    {
                        // The whole data becomes the first content, with no password and no second
                        // content.
                        content1Data = data;
                        passwordData = null;
                        content2Data = null;
                    }

                    symbol = new QRSymbol(
                        qrSymbolType, qrErrorCorrectionLevel, qrMode,
                        content1Data, passwordData, content2Data,
                        rowFixed);
                }
                catch (InvalidOperationException) { }
            }

            if (symbol == null)
            {
                try
                {
                    Pdf417Symbol.SymbolTypes pdf417SymbolType = ViewModel.MyData.GetPdf417SymbolType();

                    Object settings = null;
                    // In default mode, Pdf417 and MicroPdf417 take their own default settings; any
                    // other type leaves settings null for the getters below.
                    if (bDefaultSymbolData)
                    {
                        switch (pdf417SymbolType)
                        {
                            case Pdf417Symbol.SymbolTypes.Pdf417:
                                settings = PDF417Settings.GetDefaultData();
                                break;
                            case Pdf417Symbol.SymbolTypes.MicroPdf417:
                                settings = MicroPDFSettings.GetDefaultData();
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        settings = ViewModel.MyData.TwoDimensionCodeSettings;
                    }

                    // All PDF417 parameters are read through the object data from the chosen
                    // settings object, so default and real settings go through the same getters.
                    int securityLevel = ViewModel.MyData.GetPdf417SecurityLevel(settings);
                    int dataCodeWord = ViewModel.MyData.GetPdf417DataCodeWord(settings);
                    int symbolLineCount = ViewModel.MyData.GetPdf417SymbolLineCount(settings);
                    Boolean reduced = ViewModel.MyData.GetPdf417Reduced(settings);
                    Boolean binaryMode = ViewModel.MyData.GetPdf417BinaryMode(settings);

                    symbol = new Pdf417Symbol(
                        pdf417SymbolType, securityLevel, dataCodeWord, symbolLineCount, reduced, binaryMode, data);
                }
                catch (InvalidOperationException) { }
            }

            if (symbol == null)
            {
                try
                {
                    //2D符号索引対策
                    DataMatrixSymbol.SymbolTypes dataMatrixSymbolType = ViewModel.MyData.GetDataMatrixSymbolType();
                    BaseDataMatrixSettings settings = null;
                    if (bDefaultSymbolData)
                    {
                        settings = BaseDataMatrixSettings.GetDefaultData();
                    }
                    else
                    {
                        settings = ViewModel.MyData.TwoDimensionCodeSettings as BaseDataMatrixSettings;
                    }
                    if (settings == null) { throw new InvalidOperationException(); }

                    // Data Matrix takes cells per line, line count and auto-null count from the
                    // settings, together with the data bytes.
                    symbol = new DataMatrixSymbol(dataMatrixSymbolType, settings.CellParLine, settings.LineCount, data, settings.AutoNullCount);
                }
                catch (InvalidOperationException) { }
            }

            if (symbol == null)
            {
                try
                {
                    MaxiSymbol.ModeTypes maxiMode = ViewModel.MyData.GetMaxiMode();

                    MAXICodeSettings settings = null;
                    if (bDefaultSymbolData)
                    {
                        settings = MAXICodeSettings.GetDefaultData();
                    }
                    else
                    {
                        settings = ViewModel.MyData.TwoDimensionCodeSettings as MAXICodeSettings;
                    }
                    if (settings == null) { throw new InvalidOperationException(); }

                    // The MaxiCode postal code is encoded with the same encoding as the symbol
                    // data.
                    byte[] postCode = encoding.GetBytes(settings.PostCode);

                    symbol = new MaxiSymbol(maxiMode, postCode, settings.ServiceClass, settings.CountryCode, data);
                }
                catch (InvalidOperationException) { }
            }

            return symbol;
        }

        /// <summary>シンボルデータを取得します。</summary>
        private Byte[] GetSymbolData()
        {
            // Returns the bytes the symbol encodes. In edit mode these are the paste text, with
            // null treated as empty, or the variable data, in the selected encoding. Outside edit
            // mode they are the stored preview bytes, when preview is allowed. Throws
            // InvalidOperationException for an unknown data type in edit mode, or when preview is
            // not allowed.
            Encoding encoding;
            byte[] data;
            try
            {
                encoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                // TELRIVIA Color code　対応
                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
                    {
                        case EnumDataEncoding.ShiftJIS:
                            encoding = Encoding.GetEncoding("shift_jis");
                            break;
                        case EnumDataEncoding.UTF8:
                            encoding = Encoding.UTF8;
                            break;
                        case EnumDataEncoding.IBM00858:
                            encoding = Encoding.GetEncoding("IBM00858");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                encoding = System.Text.Encoding.Default;
            }

            // Only edit-mode data is built from the current input, and only this branch can trim
            // trailing spaces.
            if (this.ViewModel.IsEditMode)
            {
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                        {
                            string pasteData = ViewModel.MyData.PasteData == null ?
                                String.Empty : ViewModel.MyData.PasteData;
                            data = encoding.GetBytes(pasteData);
                        }
                        break;
                    case EnumDataType.Variable:
                        {
                            data = this.ViewModel.GetVariableData(encoding);
                        }
                        break;
                    default: throw new InvalidOperationException();
                }

                // 後端のスペース省略判定
                TELRIVIA.MLV5.Common.Printer.Symbol currentProfile = Manager.Printer.Symbols[ViewModel.MyData.TwoDimensionCodeType];
                // Trailing spaces are removed only when the printer's profile for this symbol type
                // allows variable length and the object asks for it. A missing profile leaves the
                // data untouched.
                if (currentProfile != null && currentProfile.VariableLength && ViewModel.MyData.IsRemoveTrailingSpaces)
                {
                    string str = encoding.GetString(data);
                    string trimmedStr = str.TrimEnd(' '); // 変数でない形バーコードは後端のスペースを削除しない
                    if (trimmedStr.Length < str.Length)
                    {
                        // Bytes are cut by the number of trailing spaces times the byte size of
                        // one space, taken from the end of the array. For example, "AB  " in a
                        // single-byte encoding is 4 bytes and trims to 2 characters, so 2 × 1
                        // bytes are dropped, leaving 2.
                        int byteCount = encoding.GetByteCount(" ");
                        int removeLength = (str.Length - trimmedStr.Length) * byteCount;
                        byte[] dataTrimmed = new byte[data.Length - removeLength];
                        System.Array.Copy(data, dataTrimmed, dataTrimmed.Length);
                        data = dataTrimmed;
                    }
                }
            }
            else if (ViewModel.MyData.CanPreview)
            {
                // Outside edit mode, the preview bytes are used as stored, without trimming.
                data = ViewModel.MyData.GetPreviewDataByte(false);
            }
            else
            {
                throw new InvalidOperationException();
            }
            return data;
        }

        /// <summary>シンボルデータを取得します。</summary>
        public string GetSymbolDataString()
        {
            // Decodes GetSymbolData with the same encoding selection to give the tooltip text
            // shown outside edit mode. GetSymbolData is called before the encoding try, so its
            // exceptions propagate to the caller.
            Encoding encoding;
            byte[] data = GetSymbolData();
            try
            {
                encoding = System.Text.Encoding.GetEncoding(m_oViewModel.Printer.BasicInfo.Codepage);

                if (IsBinaryModeOrGs1QRCode)
                {
                    switch (DataEncoding)
                    {
                        case EnumDataEncoding.ShiftJIS:
                            encoding = Encoding.GetEncoding("shift_jis");
                            break;
                        case EnumDataEncoding.UTF8:
                            encoding = Encoding.UTF8;
                            break;
                        case EnumDataEncoding.IBM00858:
                            encoding = Encoding.GetEncoding("IBM00858");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch { encoding = System.Text.Encoding.Default; }

            return encoding.GetString(data);
        }

        #endregion

        #region PropertyChangedEventHandler

        /// <summary>
        /// Handles object-data changes after the base handler has run. A type change resets the
        /// resize handles and refits, a new area size refits, and a new settings object is
        /// subscribed and refit. Width, height and mouse-operation changes are ignored, so the area
        /// writes made while drawing start no redraw; any other property just redraws.
        /// </summary>
        protected override void Data_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "TwoDimensionCodeType":
                    UpdateResizeHandle();
                    this.OptimizeSymbolSize();
                    this.Show();
                    break;
                case "AreaShapeSize":
                    this.OptimizeSymbolSize();
                    this.Show();
                    break;
                case "TwoDimensionCodeSettings":
                    // The new settings object gets the handler so its property changes redraw the
                    // shape; the constructor hooked only the settings object present at that time.
                    INotifyPropertyChanged oSettings = this.ViewModel.MyData.TwoDimensionCodeSettings as INotifyPropertyChanged;
                    if (oSettings != null)
                        oSettings.PropertyChanged += new PropertyChangedEventHandler(TwoDimensionCodeSettings_PropertyChanged);

                    this.OptimizeSymbolSize();
                    this.Show();
                    break;
                case "CanMouseOperation":
                case "AreaShapeWidth":
                case "AreaShapeHeight":
                    break;
                default:
                    this.Show();
                    break;
            }
        }

        /// <summary>
        /// Every property change on the settings object triggers a plain redraw, without refitting
        /// the size.
        /// </summary>
        private void TwoDimensionCodeSettings_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                default:
                    this.Show();
                    break;
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Native MaxiCode drawing size from the last draw, kept so OnPrinterChanged can rescale
        /// the area for a new DPM.
        /// </summary>
        private Size m_oMaxiCodeDefaultSize;
        /// <summary>
        /// Symbol currently being built or drawn; it is non-null only during a draw and serves as
        /// the guard that makes nested Show and OptimizeSymbolSize calls return.
        /// </summary>
        private Object m_oDrawingSymbol;
        /// <summary>
        /// Backing field of SymbolBitmap, the recolored bitmap that this shape owns and disposes.
        /// </summary>
        private Bitmap m_oSymbolBitmap;
        /// <summary>
        /// The flag from the previous draw, ORed into the back-object argument of ShowOverlay.
        /// </summary>
        private Boolean m_bReverse;
        /// <summary>
        /// Messages from the latest build plus later overlay-check edits; its text becomes the
        /// error tooltip.
        /// </summary>
        private UniqueList<String> m_oErrorList = new UniqueList<String>();
        /// <summary>
        /// Shared by every instance; only the constructor locks on it.
        /// </summary>
        private static Object m_oLockObject = new Object();

        #endregion
    }
}
