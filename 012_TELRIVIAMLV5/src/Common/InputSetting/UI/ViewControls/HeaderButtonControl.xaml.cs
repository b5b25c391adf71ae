/*
 * Renders a Button input object on a designer canvas as a WPF button: its text goes through a
 * custom text control, and an optional background image is laid out in one of four ways. The
 * constructor casts the input object and subscribes to change events on the object, its font
 * settings and its image settings. It loads the image from file only for the Path entry method,
 * then calls ShowAll. Every later change notification ends in ShowContent or LoadImage, and both
 * rebuild the text and background from the current settings. The text control's update event
 * resizes the text canvas, and Dispose removes the control from the canvas and unsubscribes its
 * handlers.
 */
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Button = TELRIVIA.MLV5.Common.Input.Data.Button;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// HeaderButtonControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HeaderButtonControl : HeaderSelectionShapeBase, IInputViewControl
    {
        #region フィールド

        /// <summary>
        /// Designer canvas also passed to the base constructor; it is kept so Dispose can remove
        /// this control from its Children.
        /// </summary>
        private Canvas m_oCanvas;

        /// <summary>
        /// Set with an as cast, so the constructor needs a Button: any other InputObject leaves
        /// this null and the subscription after the cast throws.
        /// </summary>
        private Button m_oInputObject;
        /// <summary>
        /// The font and image settings instances that currently carry this control's handlers; they
        /// are kept so a handler can be removed from the same instance after the input object swaps
        /// in a new one.
        /// </summary>
        private InputFontSettings m_oInputFontSettings;
        private ButtonImageSettings m_oButtonImageSettings;

        /// <summary>
        /// Image last read from ButtonImageSettings.ImageData by LoadImage; null makes ShowContent
        /// hide both background elements even when an image background is chosen.
        /// </summary>
        private ImageSource m_oImageSource;

        #endregion

        #region プロパティ
        /// <summary> インプットNoの表示・非表示設定</summary>
        public bool IsShowInputOrder
        {
            // Only Visible counts as shown, so a Hidden label reads as false; the setter uses
            // Collapsed so the hidden label takes no layout space.
            get { return this.lblInputOrder.Visibility == Visibility.Visible; }
            set
            {
                if (value)
                    this.lblInputOrder.Visibility = Visibility.Visible;
                else
                    this.lblInputOrder.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary> ボタンコントロール</summary>
        public System.Windows.Controls.Button ButtonControl
        {
            get { return this.btnMain; }
        }

        /// <summary> ボタンインプットオブジェクト</summary>
        public Button InputButton
        {
            get { return this.m_oInputObject; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HeaderButtonControl(Canvas oCanvas, InputObject oInputObject)
            : base(oCanvas)
        {
            // Must run before anything else so the named XAML elements (lblInputOrder, txtContent,
            // btnMain and the others) exist.
            InitializeComponent();

            this.m_oCanvas = oCanvas;

            this.m_oInputObject = oInputObject as Button;
            // The Button becomes the binding source for the XAML.
            this.DataContext = this.m_oInputObject;

            this.m_oInputObject.PropertyChanged += PropertyChanged;

            this.m_oInputFontSettings = this.m_oInputObject.InputFontSettings;
            this.m_oInputFontSettings.PropertyChanged += InputFontSettingsPropertyChanged;

            this.m_oButtonImageSettings = this.m_oInputObject.ButtonImageSettings;
            this.m_oButtonImageSettings.PropertyChanged += ButtonImageSettingsPropertyChanged;

            // PathのときのみLoadImage-->画像読み込んだときに画像の値を保持しにくい
            if (this.m_oButtonImageSettings.EntryMethod == EnumEntryMethod.Path)
            {
                string sMessage;
                // The message is discarded. Other entry methods rely on the ImageData already held
                // by the settings.
                this.m_oButtonImageSettings.LoadImage(out sMessage, null);
            }

            // Each text update re-measures the text and resizes cnvText to fit; see
            // CustomTextControl_UpdatedEvent.
            txtContent.TextUpdated += new EventHandler(CustomTextControl_UpdatedEvent);

            // 印刷データ設定画面中はインプット順序は表示しない
            if (Manager.App.ApplicationType == App.EnumApplicationType.MLPrint)
            {
                // In the MLPrint application the order label is hidden, the tooltip is copied onto
                // the button and the button leaves the tab order; the IsShowInputOrder setter can
                // still show the label later.
                this.lblInputOrder.Visibility = Visibility.Collapsed;

                // Make sure Tooltip is displayed
                if (InputButton.HasToolTip && !string.IsNullOrEmpty(InputButton.ToolTipContent))
                {
                    // Copied only when HasToolTip is set and the content is non-empty.
                    this.ButtonControl.ToolTip = InputButton.ToolTipContent;
                }
                this.ButtonControl.IsTabStop = false;
            }

            // Runs last, after the subscriptions and the path image load, so the first render uses
            // the loaded image.
            ShowAll();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// マウス操作開始判定
        /// </summary>
        public override Rect GetRect()
        {
            // The input object is null only after Dispose, so a disposed control reports no area.
            if (this.m_oInputObject == null)
                return Rect.Empty;
            // The rotated bounds of the input object, used by the base class to decide where a
            // mouse operation may start.
            return new Rect(this.m_oInputObject.RotatedLeft, this.m_oInputObject.RotatedTop, this.m_oInputObject.RotatedWidth, this.m_oInputObject.RotatedHeight);
        }
        /// <summary>
        /// 表示設定
        /// </summary>
        private void ShowAll()
        {
            // A null input object collapses the control instead of rendering it.
            if (this.m_oInputObject == null)
            {
                // オブジェクト削除
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Load image
                LoadImage();

                // ZOrder設定
                SetZOrder();

                // マウス操作抑止
                this.CanMouseOperation = this.m_oInputObject.CanMouseOperation;
            }
        }

        /// <summary>
        /// Only re-reads ImageData and never reloads the file itself, then redraws everything
        /// through ShowContent, including the text.
        /// </summary>
        private void LoadImage()
        {
            // 画像名からまたは直接画像を設定
            this.m_oImageSource = this.m_oInputObject.ButtonImageSettings.ImageData;

            // 表示
            ShowContent();
        }

        /// <summary>
        /// Show Button Content
        /// </summary>
        private void ShowContent()
        {
            // GetFontSetting fills these from the font settings; only the font, the text, the
            // foreground colour and the vertical flag come from the input object, and every other
            // text option below is a fixed value.
            System.Windows.Media.FontFamily oFontFamily;
            double dFontSize;
            FontStyle eFontStyle;
            FontWeight eFontWeight;
            FontStretch eFontStretch;
            TextDecorationCollection trcc;
            this.m_oInputObject.InputFontSettings.GetFontSetting(out oFontFamily, out dFontSize, out eFontStyle, out eFontWeight, out eFontStretch, out trcc);

            // Text Property
            this.txtContent.FontFamilySource = this.m_oInputObject.InputFontSettings.FontName;
            this.txtContent.Win32FamilyName = this.m_oInputObject.InputFontSettings.Win32FamilyName;
            this.txtContent.FontFamily = oFontFamily;
            this.txtContent.FontSize = dFontSize;
            this.txtContent.FontWidth = 0;
            this.txtContent.IsFontSizeFixed = false;
            this.txtContent.FontWeight = eFontWeight;
            this.txtContent.FontStyle = eFontStyle;
            this.txtContent.FontStretch = eFontStretch;
            this.txtContent.UnderlineSpecified = this.m_oInputObject.InputFontSettings.IsUnderLine;
            this.txtContent.StrikeThroughSpecified = this.m_oInputObject.InputFontSettings.IsStrikethrough;
            this.txtContent.IsSideway = this.m_oInputObject.InputFontSettings.IsVertical;
            // Vertical text rotates the text canvas by 90 degrees; the 0-degree transform resets
            // an earlier vertical setting.
            if (this.m_oInputObject.InputFontSettings.IsVertical)
            {
                this.cnvText.LayoutTransform = new RotateTransform(90);
            }
            else
            {
                this.cnvText.LayoutTransform = new RotateTransform(0);
            }
            this.txtContent.CharPitch = 0;
            this.txtContent.IsBreakLine = true;
            this.txtContent.IsSharp = false;
            this.txtContent.IsLigature = false;
            this.txtContent.IsRightToLeft = false;
            this.txtContent.IsDpiAwareness = false;
            this.txtContent.GdiCharSet = Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET;
            this.txtContent.CharacterWrap = true;
            this.txtContent.ScaleToFit = false;
            this.txtContent.ShrinkToFit = false;
            this.txtContent.ShrinkWidthToFit = false;
            this.txtContent.LinePitch = 0;
            this.txtContent.LineBreakWidth = 0;
            this.txtContent.LineBreakCharCount = 0;
            // The verbatim string is the two characters backslash and n, not a newline character.
            this.txtContent.LineBreakChar = @"\n"; //Line Break Character: \n
            this.txtContent.LineBreakableChar = string.Empty;
            this.txtContent.UserText = this.m_oInputObject.Content;
            this.cnvText.VerticalAlignment = VerticalAlignment.Center;
            this.cnvText.HorizontalAlignment = HorizontalAlignment.Center;
            this.txtContent.VerticalTextAlignment = VerticalAlignment.Center;
            this.txtContent.HorizontalTextAlignment = HorizontalAlignment.Center;
            // The rotated canvas needs width and height swapped: a 120x40 grid gives a
            // SpecifiedSize of 40x120. Before the first layout ActualWidth and ActualHeight are 0;
            // grdMain_SizeChanged repeats this once the grid has a size.
            if (this.txtContent.IsSideway)
            {
                this.txtContent.SpecifiedSize = new Size(this.grdMain.ActualHeight, this.grdMain.ActualWidth);
            }
            else
            {
                this.txtContent.SpecifiedSize = new Size(this.grdMain.ActualWidth, this.grdMain.ActualHeight);
            }
            this.txtContent.IsUseDataAsTags = false;

            // A new brush is built on every redraw.
            this.txtContent.Foreground = new SolidColorBrush(this.m_oInputObject.ForeColor);

            // コントロールの内部状態を更新し、クライアント更新要求
            this.txtContent.InvalidateVisual();

            // Button Property
            btnMain.Background = new SolidColorBrush(this.m_oInputObject.BackColor);
            // Set background
            if (this.m_oInputObject.BackgroundType == EnumBackgroundType.Color)
            {
                // With a Color background only the BackColor brush on btnMain shows.
                rctTile.Visibility = Visibility.Collapsed;
                imgBackground.Visibility = Visibility.Collapsed;
            }
            // BackgroundTypeが画像選択で画像が空の場合
            else if (this.m_oImageSource == null)
            {
                // An image background with no image falls back to the plain BackColor.
                rctTile.Visibility = Visibility.Collapsed;
                imgBackground.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The layouts use cells of a grid of at least three rows and three columns, with
                // row 1, column 1 in the middle. A value not listed below leaves the image
                // elements as they were last set.
                EnumPosAndSizeType eCalcMethod = this.m_oInputObject.ButtonImageSettings.PosAndSizeType;

                switch (eCalcMethod)
                {
                    // Fills the middle cell, stretched to the button; NaN clears any fixed width
                    // and height left by Custom mode.
                    case EnumPosAndSizeType.Button:
                        // ボタンサイズに合わせる
                        {
                            this.imgBackground.VerticalAlignment = VerticalAlignment.Stretch;
                            this.imgBackground.HorizontalAlignment = HorizontalAlignment.Stretch;

                            this.rctTile.Visibility = Visibility.Collapsed;
                            this.imgBackground.Visibility = Visibility.Visible;
                            Grid.SetRow(imgBackground, 1);
                            Grid.SetColumn(imgBackground, 1);
                            this.imgBackground.Width = double.NaN;
                            this.imgBackground.Height = double.NaN;
                            this.imgBackground.Source = this.m_oImageSource;
                            this.imgBackground.Stretch = Stretch.Fill;
                            this.imgBackground.Margin = new Thickness(0, 0, 0, 0);
                        }
                        break;

                    // Tiles through rctTile rather than the Image element. The brush viewport is
                    // the image's own size in absolute units, so a 32x16 image repeats in 32x16
                    // tiles from the top-left corner.
                    case EnumPosAndSizeType.Arrange:
                        // 並べる
                        {
                            // 表示はRectangle使用
                            this.imgBackground.VerticalAlignment = VerticalAlignment.Stretch;
                            this.imgBackground.HorizontalAlignment = HorizontalAlignment.Stretch;

                            this.rctTile.Visibility = Visibility.Visible;
                            this.imgBackground.Visibility = Visibility.Collapsed;

                            ImageBrush fill = new ImageBrush(this.m_oImageSource);
                            fill.Viewport = new Rect(0, 0, this.m_oImageSource.Width, this.m_oImageSource.Height);
                            fill.ViewportUnits = BrushMappingMode.Absolute;
                            fill.TileMode = TileMode.Tile;
                            this.rctTile.Fill = fill;
                        }
                        break;

                    // Center mode keeps the natural size (Stretch.None). NaN clears any fixed
                    // size left by Custom mode.
                    case EnumPosAndSizeType.Center:
                        // ボタン中央表示
                        {
                            // Centred at the image's natural size in the middle cell.
                            this.imgBackground.VerticalAlignment = VerticalAlignment.Center;
                            this.imgBackground.HorizontalAlignment = HorizontalAlignment.Center;

                            this.rctTile.Visibility = Visibility.Collapsed;
                            this.imgBackground.Visibility = Visibility.Visible;

                            Grid.SetRow(imgBackground, 1);
                            Grid.SetColumn(imgBackground, 1);
                            this.imgBackground.Width = double.NaN;
                            this.imgBackground.Height = double.NaN;
                            this.imgBackground.Source = this.m_oImageSource;
                            this.imgBackground.Stretch = Stretch.None;
                            this.imgBackground.Margin = new Thickness(0, 0, 0, 0);
                        }
                        break;

                    // Uses the explicit width and height, the cell chosen by ImageAlignment, the
                    // fill mode and the margins from ImageCustomSettings.
                    case EnumPosAndSizeType.Custom:
                        // 個別設定
                        {
                            this.imgBackground.VerticalAlignment = VerticalAlignment.Stretch;
                            this.imgBackground.HorizontalAlignment = HorizontalAlignment.Stretch;

                            this.rctTile.Visibility = Visibility.Collapsed;
                            this.imgBackground.Visibility = Visibility.Visible;
                            this.imgBackground.Width = this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.Width;
                            this.imgBackground.Height = this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.Height;
                            // Top is row 0, Bottom is row 2, Left is column 0 and Right is column
                            // 2, with the other index kept at 1. A value not listed keeps the
                            // previous cell.
                            switch (this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.ImageAlignment)
                            {
                                case EnumImageAlignment.Top:
                                    Grid.SetRow(imgBackground, 0);
                                    Grid.SetColumn(imgBackground, 1);
                                    break;
                                case EnumImageAlignment.Bottom:
                                    Grid.SetRow(imgBackground, 2);
                                    Grid.SetColumn(imgBackground, 1);
                                    break;
                                case EnumImageAlignment.Left:
                                    Grid.SetRow(imgBackground, 1);
                                    Grid.SetColumn(imgBackground, 0);
                                    break;
                                case EnumImageAlignment.Right:
                                    Grid.SetRow(imgBackground, 1);
                                    Grid.SetColumn(imgBackground, 2);
                                    break;
                                case EnumImageAlignment.Center:
                                    Grid.SetRow(imgBackground, 1);
                                    Grid.SetColumn(imgBackground, 1);
                                    break;
                            }

                            this.imgBackground.Source = this.m_oImageSource;
                            // 歪み防止
                            if (this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.IsFinenessRatio)
                            {
                                // Keeps the aspect ratio and crops whatever overflows the custom
                                // size; Fill would stretch it to the exact size.
                                this.imgBackground.Stretch = Stretch.UniformToFill;
                            }
                            else
                            {
                                this.imgBackground.Stretch = Stretch.Fill;
                            }

                            // Thickness takes left, top, right, bottom in that order.
                            this.imgBackground.Margin = new Thickness(
                                this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.MarginLeft,
                                this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.MarginTop,
                                this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.MarginRight,
                                this.m_oInputObject.ButtonImageSettings.ImageCustomSettings.MarginBottom);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ZOrder設定
        /// </summary>
        private void SetZOrder()
        {
            // The Z-index orders this control among its siblings on the canvas.
            Panel.SetZIndex(this, this.m_oInputObject.ZOrder);
        }

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names not listed are ignored.
            switch (e.PropertyName)
            {
                // Unsubscribes from the old font settings, redraws, then subscribes to the
                // object's current instance, so the replaced instance no longer triggers redraws
                // and the handler is never attached twice.
                case "InputFontSettings":
                    // フォント設定変更通知抑止
                    if (this.m_oInputFontSettings != null)
                    {
                        this.m_oInputFontSettings.PropertyChanged -= InputFontSettingsPropertyChanged;
                    }

                    // 文字位置, 表示文字更新
                    ShowContent();

                    // フォント設定変更通知復帰
                    this.m_oInputFontSettings = this.m_oInputObject.InputFontSettings;
                    if (this.m_oInputFontSettings != null)
                    {
                        this.m_oInputFontSettings.PropertyChanged += InputFontSettingsPropertyChanged;
                    }
                    break;

                // Text, colour, background and size changes all redraw the whole content.
                case "Content":
                case "ForeColor":
                case "BackColor":
                case "BackgroundType":
                case "ButtonColorSettings":
                case "Height":
                case "Width":
                    ShowContent();
                    break;

                // The same swap as for font settings. LoadImage reads ImageData from the input
                // object directly, so it already sees the new settings before the field is
                // reassigned.
                case "ButtonImageSettings":
                    // 画像の変化を動的に画像リストから取得。画像ファイル保存のとき画像ファイル名で上書きされる
                    // 画像設定変更通知抑止
                    if (this.m_oButtonImageSettings != null)
                    {
                        this.m_oButtonImageSettings.PropertyChanged -= ButtonImageSettingsPropertyChanged;
                    }

                    LoadImage();

                    // 画像設定変更通知復帰
                    this.m_oButtonImageSettings = this.m_oInputObject.ButtonImageSettings;
                    if (this.m_oButtonImageSettings != null)
                    {
                        this.m_oButtonImageSettings.PropertyChanged += ButtonImageSettingsPropertyChanged;
                    }
                    break;

                case "ZOrder":
                    // ZOrder
                    SetZOrder();
                    break;

                // Rotated bounds need no redraw; GetRect reads them when asked.
                case "RotatedLeft":
                case "RotatedTop":
                case "RotatedWidth":
                case "RotatedHeight":
                    break;
                case "CanMouseOperation":
                    this.CanMouseOperation = this.m_oInputObject.CanMouseOperation;
                    break;
            }
        }

        /// <summary>
        /// フォント設定プロパティ変更通知
        /// </summary>
        private void InputFontSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every font property change redraws the whole content.
            switch (e.PropertyName)
            {
                default:
                    // 文字サイズ, 表示文字更新
                    ShowContent();
                    break;
            }
        }

        /// <summary>
        /// 画像設定プロパティ変更通知
        /// </summary>
        private void ButtonImageSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // These three re-read ImageData, BindFileName changes nothing, and any other image
                // setting redraws the layout with the image already held.
                case "EntryMethod":      // format .ml4などの設定でentrymethod=pathのときに処理。
                case "FileName":
                case "ImageUpdated":
                    LoadImage();
                    break;

                case "BindFileName":
                    break;              // 何もしない

                default:
                    ShowContent();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// CustomTextControl : Update etvent.
        /// Invoke when properties were updated.
        /// </summary>
        private void CustomTextControl_UpdatedEvent(object sender, EventArgs e)
        {
            CustomTextControl oTextControl = sender as CustomTextControl;
            if (oTextControl == null)
                return;

            // Measuring with infinite space makes DesiredSize the text's natural size; the canvas
            // takes that size and is centred by the alignment set in ShowContent.
            Size size = new Size(double.PositiveInfinity, double.PositiveInfinity);
            this.txtContent.Measure(size);
            Size oFitSize = oTextControl.DesiredSize;

            this.cnvText.Height = oFitSize.Height;
            this.cnvText.Width = oFitSize.Width;
            this.cnvText.InvalidateArrange();
        }

        /// <summary>
        /// Recomputes SpecifiedSize with the same width and height swap as ShowContent, then
        /// redraws the text.
        /// </summary>
        private void grdMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.txtContent.IsSideway)
            {
                this.txtContent.SpecifiedSize = new Size(this.grdMain.ActualHeight, this.grdMain.ActualWidth);
            }
            else
            {
                this.txtContent.SpecifiedSize = new Size(this.grdMain.ActualWidth, this.grdMain.ActualHeight);
            }
            this.txtContent.InvalidateVisual();
        }

        #region I入力ビューコントロール メンバ

        /// <summary>
        /// Both IsHead and IsMain are constant true for this control.
        /// </summary>
        public bool IsHead { get { return true; } }

        /// <summary> 入力設定領域のビューコントロールであるかを取得します。</summary>
        /// <returns>入力設定領域のビューコントロールである場合はtrue 、それ以外はfalse 。</returns>
        public bool IsMain
        {
            get { return true; }
        }

        /// <summary>インプットオブジェクトを取得します。</summary>
        /// <returns>インプットオブジェクト。</returns>
        public InputObject InputObject { get { return this.m_oInputObject; } }

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Removes the control from the canvas, unsubscribes, then nulls the fields so GetRect
        /// returns Rect.Empty. A second call finds every field null and does nothing.
        /// </summary>
        public void Dispose()
        {
            // キャンバスから削除
            if (this.m_oCanvas != null && this.m_oCanvas.Children.Contains(this))
            {
                this.m_oCanvas.Children.Remove(this);
            }

            if (this.m_oInputObject != null)
            {
                // イベント削除
                txtContent.TextUpdated -= CustomTextControl_UpdatedEvent;
                this.m_oInputObject.PropertyChanged -= PropertyChanged;
            }

            if (this.m_oInputFontSettings != null)
            {
                this.m_oInputFontSettings.PropertyChanged -= InputFontSettingsPropertyChanged;
            }

            if (this.m_oButtonImageSettings != null)
            {
                this.m_oButtonImageSettings.PropertyChanged -= ButtonImageSettingsPropertyChanged;
            }

            m_oCanvas = null;
            this.m_oInputObject = null;
            this.m_oInputFontSettings = null;
            this.m_oButtonImageSettings = null;
            m_oImageSource = null;
        }

        #endregion
    }
}
