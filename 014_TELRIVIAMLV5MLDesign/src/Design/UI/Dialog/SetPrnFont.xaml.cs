/*
 * Edits printer-font settings for one or more text objects at once, using a list of
 * PrinterFontSettings held as the DataContext. The constructor sets spinner ranges and unit labels
 * from the design's printer info. The Loaded handler first runs the view updaters, then copies the
 * list into the controls, showing a blank, zero or indeterminate state wherever elements disagree.
 * UpdateView, UpdateLineFeedView and UpdatePropotionalView enable, hide or collapse controls
 * according to the chosen font's kind, the printer's capabilities and the toggle states, and
 * control events run them again. On OK, Validate checks the enabled inputs, then each control
 * value is written into every list element, except where a control still shows the mixed state;
 * linked objects' relative settings are cleared when vertical text was confirmed in
 * tglFontVertical_Click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;
using Library = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetPrnFont.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPrnFont : ThemedWindowBase
    {
        #region Declare

        #region [Const]

        /// <summary>
        /// Resource keys for message texts: each constant is a key string, not display text. The
        /// same literals are passed to GetString in Validate and tglFontVertical_Click.
        /// </summary>
        private class Const
        {
            #region Message

            internal struct Message
            {
                internal struct FontVerticalWarn
                {
                    internal const string RelativeSettingsText = "FontVerticalWarning.RelativeSettingsText";
                }
            }

            #endregion

            #region ValidateMessage

            /// <summary>
            /// 検証(バリデート)メッセージ
            /// </summary>
            internal struct ValidateMessage
            {
                /// <summary>フォントの高さ</summary>
                internal const string FontOutlineHeight = "FontOutlineHeight.ValidateMessage";
                /// <summary>フォントの幅</summary>
                internal const string FontOutlineWidth = "FontOutlineWidth.ValidateMessage";
            }

            #endregion
        }

        #endregion

        /// <summary>単位変換クラス</summary>
        private UnitConverter m_oConverter = new UnitConverter();
        /// <summary>単位変換クラスのパラメータ</summary>
        private UnitConverter.ConvertParam m_oParameter = new UnitConverter.ConvertParam();
        /// <summary>
        /// Set in the constructor from the first outline font's SizeMin; stays 0 when the printer
        /// lists no outline font whose Item is an OutlineFont.
        /// </summary>
        private int m_nOutlineFontSizeMin = 0;
        private bool m_bWindowLoadCompleted = false;
        /// <summary>
        /// Armed in tglFontVertical_Click when vertical is checked and the warning is accepted (now
        /// or earlier), and cleared when vertical is unchecked. btnOK_Click clears relative
        /// settings only while this is true and the vertical toggle is checked.
        /// </summary>
        private bool m_bIsInitRelativeSettings = false;
        /// <summary>
        /// Texts found on the first accepted warning whose names have underlying objects in
        /// DesignObjects. Null until then; once set it is not reset, so later checks of vertical
        /// skip the search and the warning.
        /// </summary>
        private List<DesignObject> m_oTargetInitRelativeSettings = null;

        /// <summary>
        /// Dependency properties backing OutlineShapeItems and PrinterFontItems, both with a null
        /// default. The setters are private, so only this window fills them.
        /// </summary>
        public static readonly DependencyProperty OutlineShapeItemsProperty =
            DependencyProperty.Register("OutlineShapeItems", typeof(List<ComboBoxEditItem>), typeof(SetPrnFont), new PropertyMetadata(null));
        public static readonly DependencyProperty PrinterFontItemsProperty =
            DependencyProperty.Register("PrinterFontItems", typeof(List<Font>), typeof(SetPrnFont), new PropertyMetadata(null));

        #region Accessor

        /// <summary>
        /// 外字登録用アウトラインテキストの図形種別一覧を取得または設定します
        /// </summary>
        public List<ComboBoxEditItem> OutlineShapeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(OutlineShapeItemsProperty); }
            private set { SetValue(OutlineShapeItemsProperty, value); }
        }

        /// <summary>
        /// Printer fonts copied in the constructor from PrinterInfo.Fonts; stays null when
        /// PrinterInfo is null.
        /// </summary>
        public List<Font> PrinterFontItems
        {
            get { return (List<Font>)GetValue(PrinterFontItemsProperty); }
            private set { SetValue(PrinterFontItemsProperty, value); }
        }
        /// <summary>
        /// プリンタ文字設定を行うテキスト一覧を取得または設定します
        /// </summary>
        public List<Text> TargetTexts { get; set; }
        /// <summary>
        /// プリンタ文字設定を行うデザインオブジェクト一覧を取得または設定します
        /// </summary>
        public ArrayOfDesignObject DesignObjects { get; set; }

        /// <summary>
        /// フォントプロポーショナル入力チェックを取得します
        /// </summary>
        private bool IsFontProportinalValid
        {
            get
            {
                // A disabled toggle counts as off even if it is checked; a null IsChecked, which
                // means mixed, also counts as off.
                if (!tglFontProportinal.IsEnabled) return false;
                return tglFontProportinal.IsChecked == true;
            }
        }

        /// <summary>
        /// 行送りの入力チェックを取得します
        /// </summary>
        private bool IsFontLineFeedValid
        {
            get
            {
                // Same rule as IsFontProportinalValid: disabled is off, and null is off.
                if (!tglFontLineFeed.IsEnabled) return false;
                return tglFontLineFeed.IsChecked == true;
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetPrnFont()
        {
            // Lower bound for the magnification spinners; the Loaded handler drops it to 0 when
            // the elements' heights or widths differ.
            int nMin = 1;
            // Must run first, because the named controls used below are created here.
            InitializeComponent();

            // Windowのタイトルを表示します
            Title = GetString("Window.Title");

            // 座標単位文字列
            string sCoordinateUnitString = Manager.Design.CoordinateUnitString;
            // 座標単位
            EnumCoordinateUnit unit = Manager.Design.CoordinateUnit;
            // ドット密度
            double dDensity = Manager.Design.DotDensity;

            // プリンタ情報が Null でないかをチェックします
            if (Manager.Design.PrinterInfo != null)
            {
                // プリンタフォント一覧をリストに変換して格納します
                PrinterFontItems = Manager.Design.PrinterInfo.Fonts.ToList();
            }

            // Magnification height and width both range from 1 to the printer's ZoomMax; these are
            // plain spinner values, not dot values.
            spnFontHeight.MinValue = nMin;
            spnFontHeight.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;
            spnFontWidth.MinValue = nMin;
            spnFontWidth.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;

            // アウトラインフォントサイズを初期化します
            string sFormat = GetString("OutlineFontSize.Header");
            grpOutlineFontSize.Header = string.Format(sFormat, sCoordinateUnitString);
            // The first outline font in the printer's list, if any, supplies the dot range for the
            // outline size spinners. Its Item must be an OutlineFont; otherwise these spinner
            // limits are not set here.
            Font oFont = PrinterFontItems.FirstOrDefault(oElement => oElement.IsOutlineFont);
            if (oFont != null)
            {
                OutlineFont oOutlineFont = oFont.Item as OutlineFont;
                if (oOutlineFont != null)
                {
                    m_nOutlineFontSizeMin = oOutlineFont.SizeMin;

                    // The outline spinners display the design's coordinate unit but are bounded in
                    // dots, from 1 to the font's SizeMax. The Loaded handler lowers DotMinValue to
                    // 0 for mixed values.
                    spnFontOutlineHeight.CoordinateUnit = unit;
                    spnFontOutlineHeight.Density = dDensity;
                    spnFontOutlineHeight.IsDotMinMaxEnabled = true;
                    spnFontOutlineHeight.DotMinValue = 1;
                    spnFontOutlineHeight.DotMaxValue = oOutlineFont.SizeMax;
                    spnFontOutlineWidth.CoordinateUnit = unit;
                    spnFontOutlineWidth.Density = dDensity;
                    spnFontOutlineWidth.IsDotMinMaxEnabled = true;
                    spnFontOutlineWidth.DotMinValue = 1;
                    spnFontOutlineWidth.DotMaxValue = oOutlineFont.SizeMax;
                }
            }

            // アウトラインテキストの図形一覧を取得し、コントロールのアイテムソースに設定します
            OutlineShapeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumOutlineShape));

            // 固定ピッチ
            spnFixedPitch.CoordinateUnit = unit;
            // Fixed pitch is bounded from 0 dots to the printer's PitchMax. The unit label inserts
            // the coordinate unit string into a resource format.
            spnFixedPitch.Density = dDensity;
            spnFixedPitch.IsDotMinMaxEnabled = true;
            spnFixedPitch.DotMinValue = 0;
            spnFixedPitch.DotMaxValue = Manager.Design.PrinterInfo.FontCommand.PitchMax;
            sFormat = GetString("FixedPitchUnit.Content");
            lblFixedPitchUnit.Content = string.Format(sFormat, sCoordinateUnitString);
            
            // 行送りピッチ
            spnLineFeedPitch.CoordinateUnit = unit;
            // Line-feed pitch ranges from 0 dots to the printer's LinePitchMax.
            spnLineFeedPitch.Density = dDensity;
            spnLineFeedPitch.IsDotMinMaxEnabled = true;
            spnLineFeedPitch.DotMinValue = 0;
            spnLineFeedPitch.DotMaxValue = Manager.Design.PrinterInfo.FontCommand.LinePitchMax;
            sFormat = GetString("LineFeedPitchUnit.Content");
            lblLineFeedPitchUnit.Content = string.Format(sFormat, sCoordinateUnitString);

            // 行送りキャラクタ長
            spnLineFeedCharLength.CoordinateUnit = unit;
            // Char length has no printer limit. Its maximum comes from density alone, on the next
            // lines but one.
            spnLineFeedCharLength.Density = dDensity;
            spnLineFeedCharLength.IsDotMinMaxEnabled = true;
            spnLineFeedCharLength.DotMinValue = 0;
            // The limit is 1000 × DotDensity − 1 dots, computed in double and then cast to
            // decimal. For example, a density of 8 gives 7999.
            spnLineFeedCharLength.DotMaxValue = (decimal)((1000 * dDensity) - 1);
            sFormat = GetString("LineFeedCharLengthUnit.Content");
            lblLineFeedCharLengthUnit.Content = string.Format(sFormat, sCoordinateUnitString);
        }

        #endregion

        #region Details

        /// <summary>
        /// 初期表示を行います
        /// </summary>
        private void ShowInitial()
        {
            // Runs from the Loaded handler before the element values are copied in, so enablement
            // here follows the controls' state at that moment.
            if (!IsInitialized) { return; }

            UpdateView();
            // IsChecked.Value throws when the radio button is null, so this relies on it holding
            // true or false here.
            spnFixedPitch.IsEnabled = rdoFixedPitch.IsChecked.Value.Equals(true);

            UpdateLineFeedView(tglFontLineFeed.IsChecked.Value.Equals(true));

            // Runs last because it rewrites the char-length and char-number enablement that
            // UpdateLineFeedView just set.
            UpdatePropotionalView();
        }

        /// <summary>
        /// 入力状態を更新します
        /// </summary>
        private void UpdateView()
        {
            try
            {
                // Resets all controls to a baseline: magnification row shown, outline row
                // collapsed, shape picker hidden, style toggles disabled. It then re-enables what
                // the selected font, or the list when no font is selected, allows. Exceptions go
                // to HandleException.
                if (!IsInitialized) { return; }

                // A default GridLength is Auto, so the row sizes to its content, while
                // GridLength(0) collapses a row to zero pixels. The magnification and size rows
                // swap this way.
                rowSizeMagnify.Height = new GridLength();
                spnFontHeight.IsEnabled = true;
                spnFontWidth.IsEnabled = true;

                rowSizeMm.Height = new GridLength(0);
                spnFontOutlineHeight.IsEnabled = false;
                spnFontOutlineWidth.IsEnabled = false;
                lblOutlineShape.Visibility = Visibility.Hidden;
                drpOutlineShape.Visibility = Visibility.Hidden;

                // All style toggles start disabled. Each is enabled again below only if the
                // printer supports it for the selected font.
                tglFontBold.IsEnabled = false;
                tglFontSmoothing.IsEnabled = false;
                tglFontProportinal.IsEnabled = false;
                tglFontVertical.IsEnabled = false;
                tglFontItalic.IsEnabled = false;

                lblFontPointSizeHeight.Visibility = Visibility.Hidden;
                lblFontPointSizeWidth.Visibility = Visibility.Hidden;
                // A null selection happens, for example, when the Loaded handler found differing
                // font names and set the index to -1. The layout then comes from the list in the
                // else branch.
                if (drpFontName.SelectedItem != null)
                {
                    Font targetFont = drpFontName.SelectedItem as Font;
                    // Outline fonts show the size row and the shape picker, without point labels.
                    if (targetFont.IsOutlineFont)
                    {
                        lblOutlineShape.Visibility = Visibility.Visible;
                        drpOutlineShape.Visibility = Visibility.Visible;
                        rowSizeMagnify.Height = new GridLength(0);
                        spnFontHeight.IsEnabled = false;
                        spnFontWidth.IsEnabled = false;
                        rowSizeMm.Height = new GridLength();
                        spnFontOutlineHeight.IsEnabled = true;
                        spnFontOutlineWidth.IsEnabled = true;
                        lblFontPointSizeHeight.Visibility = Visibility.Hidden;
                        lblFontPointSizeWidth.Visibility = Visibility.Hidden;
                    }
                    else if (targetFont.IsMultilingualFont || targetFont.IsScalableFont)
                    {
                        lblOutlineShape.Visibility = Visibility.Hidden;
                        drpOutlineShape.Visibility = Visibility.Hidden;
                        rowSizeMagnify.Height = new GridLength(0);
                        spnFontHeight.IsEnabled = false;
                        spnFontWidth.IsEnabled = false;
                        rowSizeMm.Height = new GridLength();
                        spnFontOutlineHeight.IsEnabled = true;
                        spnFontOutlineWidth.IsEnabled = true;
                        lblFontPointSizeHeight.Visibility = Visibility.Visible;
                        lblFontPointSizeWidth.Visibility = Visibility.Visible;
                    }

                    // Bold is enabled if either the size-specific check for the current
                    // magnification or the model-only check passes. The single | evaluates both
                    // calls, and spinner values are truncated to int.
                    if (Manager.Design.PrinterInfo.CanBold(targetFont.FontBasic.Model, (int)spnFontWidth.Value, (int)spnFontHeight.Value)
                        | Manager.Design.PrinterInfo.CanBold(targetFont.FontBasic.Model))
                    {
                        tglFontBold.IsEnabled = true;
                    }
                    // Smoothing support depends on the current magnification. This is why both
                    // magnification spinners' change handlers call UpdateView.
                    if (Manager.Design.PrinterInfo.CanSmoothing(targetFont.FontBasic.Model, (int)spnFontWidth.Value, (int)spnFontHeight.Value))
                    {
                        tglFontSmoothing.IsEnabled = true;
                    }
                    // For these fonts proportional is forced on and locked. Because the toggle is
                    // disabled, IsFontProportinalValid then reads it as off.
                    if (targetFont.IsMultilingualFont || targetFont.IsScalableFont)
                    {
                        tglFontProportinal.IsChecked = true;
                        tglFontProportinal.IsEnabled = false;
                    }
                    else if (Manager.Design.PrinterInfo.CanProportional(targetFont.FontBasic.Model))
                    {
                        tglFontProportinal.IsEnabled = true;
                    }
                    // Vertical support depends on the font model only.
                    if (Manager.Design.PrinterInfo.CanVertical(targetFont.FontBasic.Model))
                    {
                        tglFontVertical.IsEnabled = true;
                    }
                    // Italic needs a file of at least format MLV6, version 1. Below that, the
                    // toggle's state is left to Manager.App.SetUIComponentEnabled with the same
                    // version arguments; otherwise printer support decides.
                    if (!MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                    {
                        Manager.App.SetUIComponentEnabled(tglFontItalic, 1, EnumMLFileFormat.MLV6, false);
                    }
                    else if (Manager.Design.PrinterInfo.CanItalic(targetFont.FontBasic.Model))
                    {
                        tglFontItalic.IsEnabled = true;
                    }

                    
                    // Refreshes the point labels now that their visibility is settled.
                    UpdateFontPointSize();
                }
                else
                {
                    // With no font selected, the list decides the layout, and the style toggles
                    // stay disabled from the baseline. Without a list the baseline layout remains.
                    List<PrinterFontSettings> oList = DataContext as List<PrinterFontSettings>;
                    if (oList == null) { return; }

                    EnumMultiPrinterFontType type = Manager.Design.GetMultiPrinterFontType(oList);
                    // Other collapses the magnification row while the size row stays collapsed
                    // from the baseline, so neither size input is usable. Any type not tested here
                    // keeps the baseline magnification layout.
                    if (type == EnumMultiPrinterFontType.Other)
                    {
                        rowSizeMagnify.Height = new GridLength(0);
                        spnFontHeight.IsEnabled = false;
                        spnFontWidth.IsEnabled = false;
                    }
                    else if (type == EnumMultiPrinterFontType.OutlineFont)
                    {
                        // An OutlineFont list type uses the same layout as a single selected
                        // outline font.
                        lblOutlineShape.Visibility = Visibility.Visible;
                        drpOutlineShape.Visibility = Visibility.Visible;
                        rowSizeMagnify.Height = new GridLength(0);
                        spnFontHeight.IsEnabled = false;
                        spnFontWidth.IsEnabled = false;
                        rowSizeMm.Height = new GridLength();
                        spnFontOutlineHeight.IsEnabled = true;
                        spnFontOutlineWidth.IsEnabled = true;
                        lblFontPointSizeHeight.Visibility = Visibility.Hidden;
                        lblFontPointSizeWidth.Visibility = Visibility.Hidden;
                    }
                    else if (type == EnumMultiPrinterFontType.MultilingualFont
                        || type == EnumMultiPrinterFontType.ScalableFont)
                    {
                        // Multilingual or scalable list types match the single-font case,
                        // including the point-size labels.
                        lblOutlineShape.Visibility = Visibility.Hidden;
                        drpOutlineShape.Visibility = Visibility.Hidden;
                        rowSizeMagnify.Height = new GridLength(0);
                        spnFontHeight.IsEnabled = false;
                        spnFontWidth.IsEnabled = false;
                        rowSizeMm.Height = new GridLength();
                        spnFontOutlineHeight.IsEnabled = true;
                        spnFontOutlineWidth.IsEnabled = true;
                        lblFontPointSizeHeight.Visibility = Visibility.Visible;
                        lblFontPointSizeWidth.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                // 例外ハンドラを呼出します
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// フォントの幅、高さ(point)を更新します
        /// </summary>
        private void UpdateFontPointSize()
        {
            // Does work only when a point label is visible, which UpdateView allows for
            // multilingual and scalable layouts.
            if (lblFontPointSizeHeight.Visibility == Visibility.Visible || lblFontPointSizeWidth.Visibility == Visibility.Visible)
            {
                // ポイントの値に変換
                double dHeight = Library.DotToPoint(Manager.Design.DotDensity, spnFontOutlineHeight.DotValue);
                // 小数点以下1位で四捨五入して[pt]を付加
                dHeight = Math.Round(dHeight, 1);
                // The outline DotValue was converted to points at the design's DotDensity.
                // Math.Round with one digit rounds halves to even, so 12.25 becomes 12.2 and 12.75
                // becomes 12.8. ToString then formats with the current culture.
                string sHeight = dHeight.ToString();
                string sFormat = GetString("FontPointSize.Content");
                // 格納されているフォント情報から見出し(サイズ）に表示する文字列を設定します
                lblFontPointSizeHeight.Content = string.Format(sFormat, sHeight);

                // ポイントの値に変換
                double dWidth = Library.DotToPoint(Manager.Design.DotDensity, spnFontOutlineWidth.DotValue);
                // 小数点以下1位で四捨五入して[pt]を付加
                dWidth = Math.Round(dWidth, 1);
                // Width goes through the same dot-to-point conversion and rounding as height.
                string sWidth = dWidth.ToString();
                sFormat = GetString("FontPointSize.Content");
                // 格納されているフォント情報から見出し(サイズ）に表示する文字列を設定します
                lblFontPointSizeWidth.Content = string.Format(sFormat, sWidth);
            }
        }

        /// <summary>
        /// 行送りエリアの状態を更新します
        /// </summary>
        /// <param name="bEnable">行送りエリア入力状態</param>
        private void UpdateLineFeedView(bool bEnable)
        {
            // 行送りピッチ
            spnLineFeedPitch.IsEnabled = bEnable;

            // 可変ピッチ
            if (!IsFontProportinalValid && IsFontLineFeedValid)
            {
                // The char-number input is used only when line feed is on and proportional is off.
                spnLineFeedCharNumber.IsEnabled = true;
            }
            else
            {
                spnLineFeedCharNumber.IsEnabled = false;
            }

            // 行送りキャラクタ長
            if (IsFontProportinalValid && IsFontLineFeedValid)
            {
                // The char-length input is the proportional counterpart, so both toggles must be
                // on.
                spnLineFeedCharLength.IsEnabled = true;
            }
            else
            {
                spnLineFeedCharLength.IsEnabled = false;
            }

            // 多言語フォント(プリンタ側にプロポーショナルが登録されていないため)
            bool isMultil = false;
            // Multilingual and scalable fonts take a character count instead of a length when both
            // toggles read as on.
            if (drpFontName.SelectedItem != null)
            {
                Font font = drpFontName.SelectedItem as Font;
                isMultil = (font.IsMultilingualFont || font.IsScalableFont);
            }
            if (isMultil && IsFontProportinalValid && IsFontLineFeedValid)
            {
                spnLineFeedCharNumber.IsEnabled = true;
                spnLineFeedCharLength.IsEnabled = false;
            }

            // 行送りストリング
            cmbLineFeedString.IsEnabled = bEnable;
        }

        /// <summary>
        /// プロポーショナルエリアを更新します
        /// </summary>
        private void UpdatePropotionalView()
        {
            // The guard ignores calls made before initialization ends, when the rows and spinners
            // may not be ready.
            if (!IsInitialized) { return; }

            // 多言語フォント(プリンタ側にプロポーショナルが登録されていないため)
            bool isMultil = false;
            if (drpFontName.SelectedItem != null)
            {
                Font font = drpFontName.SelectedItem as Font;
                isMultil = (font.IsMultilingualFont || font.IsScalableFont);
            }

            // プロポーショナル
            if (IsFontProportinalValid && isMultil == false)
            {
                // Proportional with a non-multilingual font shows the char-length row and
                // collapses the char-number row. The visible spinner is enabled only while line
                // feed reads as on. The else branch is the mirror image and also covers
                // multilingual or scalable fonts.
                rowLineFeedCharLength.Height = new GridLength();
                spnLineFeedCharLength.IsEnabled = IsFontLineFeedValid;
                rowLineFeedCharNumber.Height = new GridLength(0);
                spnLineFeedCharNumber.IsEnabled = false;
            }
            else
            {
                rowLineFeedCharLength.Height = new GridLength(0);
                spnLineFeedCharLength.IsEnabled = false;
                rowLineFeedCharNumber.Height = new GridLength();
                spnLineFeedCharNumber.IsEnabled = IsFontLineFeedValid;
            }
        }

        /// <summary>
        /// 全コントロールの妥当性を検証します
        /// </summary>
        /// <param name="sMessage">検証に失敗したときのメッセージの内容</param>
        /// <returns>
        /// true:妥当性の検証に成功. false:妥当性の検証に失敗
        /// </returns>
        private bool Validate(out string sMessage)
        {
            // Configures the converter with dot as the base unit and the design's coordinate unit
            // as the target, for the outline bounds below.
            m_oParameter.BaseUnit = EnumCoordinateUnit.Dot;
            m_oParameter.Unit = Manager.Design.CoordinateUnit;
            m_oParameter.Density = Manager.Design.DotDensity;

            Font oPrinterFont = null;
            List<PrinterFontSettings> oList = null;
            EnumMultiPrinterFontType type = EnumMultiPrinterFontType.Other;
            // The multilingual test uses the selected font. With no Font selected, it uses the
            // combined type of the list instead.
            if (drpFontName.SelectedItem is Font)
            {
                oPrinterFont = drpFontName.SelectedItem as Font;
            }
            else
            {
                oList = DataContext as List<PrinterFontSettings>;
                if (oList != null)
                {
                    type = Manager.Design.GetMultiPrinterFontType(oList);
                }
            }

            bool isMultil = false;
            if (oPrinterFont is Font) isMultil = (oPrinterFont.IsMultilingualFont || oPrinterFont.IsScalableFont);
            // |= keeps a true result from the selected font. With neither a font nor a list, type
            // stays Other.
            isMultil |= (type == EnumMultiPrinterFontType.MultilingualFont || type == EnumMultiPrinterFontType.ScalableFont);

            // Checks run in a fixed order, and the first failure returns its message. Disabled
            // controls are skipped, so a collapsed size input never blocks OK.
            if (spnFontHeight.HasValidationError && spnFontHeight.IsEnabled)
            {
                sMessage = GetString("FontHeightIsRangeOver.ValidationError");
                return false;
            }

            if (spnFontWidth.HasValidationError && spnFontWidth.IsEnabled)
            {
                sMessage = GetString("FontWidthIsRangeOver.ValidationError");
                return false;
            }

            // Outline sizes are checked only when enabled and not blank; blank is the mixed state,
            // which the OK handler leaves unwritten. Bounds are given in dots: 20 to 999 for
            // multilingual or scalable fonts and 24 to 999 otherwise. Each bound is converted
            // before use.
            if (spnFontOutlineHeight.IsEnabled && spnFontOutlineHeight.Text != string.Empty)
            {
                object minVal, maxVal;
                if (isMultil)
                {
                    minVal = m_oConverter.Convert(20, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    maxVal = m_oConverter.Convert(999, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    minVal = m_oConverter.Convert(24, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    maxVal = m_oConverter.Convert(999, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }

                // ValidateNumber fills sMessage itself, so no message is set here when it fails.
                if (LibUI.ValidateNumber(spnFontOutlineHeight.Value, null, null, Convert.ToDecimal(minVal), Convert.ToDecimal(maxVal),
                    GetString("FontOutlineHeight.ValidateMessage"), out sMessage) != EnumValidateResult.OK)
                {
                    return false;
                }
            }
            // Width uses the same bounds and rules as height.
            if (spnFontOutlineWidth.IsEnabled && spnFontOutlineWidth.Text != string.Empty)
            {
                object minVal, maxVal;
                if (isMultil)
                {
                    minVal = m_oConverter.Convert(20, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    maxVal = m_oConverter.Convert(999, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    minVal = m_oConverter.Convert(24, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    maxVal = m_oConverter.Convert(999, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }

                if (LibUI.ValidateNumber(spnFontOutlineWidth.Value, null, null, Convert.ToDecimal(minVal), Convert.ToDecimal(maxVal),
                    GetString("FontOutlineWidth.ValidateMessage"), out sMessage) != EnumValidateResult.OK)
                {
                    return false;
                }
            }

            // The char-number spinner is judged by its own validation error and only while
            // enabled.
            if (spnLineFeedCharNumber.HasValidationError && spnLineFeedCharNumber.IsEnabled)
            {
                sMessage = GetString("LineFeedCharNumberIsRangeOver.ValidationError");
                return false;
            }

            // Success always leaves an empty message.
            sMessage = string.Empty;
            return true;
        }

        #endregion

        #region Events

        #region UIComponent

        private void drpFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A new font changes both the size layout and whether proportional applies, so both
            // updaters run.
            UpdateView();
            UpdatePropotionalView();
        }

        private void btnFontProportinal_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked both rerun the proportional area. The WPF indeterminate state
            // raises neither event.
            UpdatePropotionalView();
        }

        private void btnFontProportinal_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdatePropotionalView();
        }

        private void btnFontLineFeed_Checked(object sender, RoutedEventArgs e)
        {
            // IsInitialized stays false until the window's initialization ends, so events raised
            // while InitializeComponent applies XAML values are ignored.
            if (!IsInitialized) { return; }
            UpdateLineFeedView(true);
        }

        private void btnFontLineFeed_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) { return; }
            UpdateLineFeedView(false);
        }

        private void rdoFixedPitch_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) { return; }
            // The fixed-pitch spinner and its unit label are usable only while fixed pitch is
            // chosen.
            spnFixedPitch.IsEnabled = true;
            lblFixedPitchUnit.IsEnabled = true;
        }

        private void rdoFixedPitch_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!IsInitialized) { return; }
            spnFixedPitch.IsEnabled = false;
            lblFixedPitchUnit.IsEnabled = false;
        }

        private void tglFontVertical_Click(object sender, RoutedEventArgs e)
        {
            // Acts only for variable labels with DesignObjects supplied; otherwise the click has
            // no side effects.
            if (!Manager.Design.IsVariableLabel()
                 || DesignObjects == null) 
            {
                return; 
            }

            // The first time vertical is checked, the handler finds the target texts whose
            // FontTypeSettings object is in this dialog's list. It keeps those whose names have
            // underlying objects in DesignObjects and asks the user to confirm. OK remembers them
            // and arms the clearing; Cancel unchecks the toggle.
            if (tglFontVertical.IsChecked == true)
            {
                // 対象文字図形のうちすべてが関連する図形設定を行なわれていないかを確認し、
                // こっちの文字設定でこの文字図形と関連する図形登録用の文字図形は注意必要
                // そしたら、警告を表示します
                if (m_oTargetInitRelativeSettings == null)
                {
                    List<PrinterFontSettings> oList = DataContext as List<PrinterFontSettings>;
                    // There is nothing to match against an empty or missing list.
                    if (oList == null || oList.Count == 0) { return; }
                    // Null entries and texts whose settings are not PrinterFontSettings are
                    // dropped. Contains compares against the dialog's own list elements.
                    var texts = TargetTexts.Where(n => {
                        if (n != null){
                            Text text = n;
                            PrinterFontSettings setting = text.FontTypeSettings as PrinterFontSettings;
                            if (setting != null){
                                return oList.Contains(setting);
                            }
                        }
                        return false; 
                    });

                    List<DesignObject> targetObjs = new List<DesignObject>(); 
                    foreach (Text text in texts)
                    {
                        // A text counts only if at least one object is registered under its name.
                        if (this.DesignObjects.GetAsUnderlyingObjects(text.Name).Count > 0)
                        {
                            targetObjs.Add(text);
                        }
                    }
                    // With no linked texts, nothing is armed and the stored list stays null, so
                    // the next check repeats the search.
                    if (targetObjs.Count > 0)
                    {
                        string text = GetString("FontVerticalWarning.RelativeSettingsText");
                        List<string> names = targetObjs.Select(oObj => oObj.Name).ToList();
                        // Names are joined with "],[": for example, A and B give "A],[B", which is
                        // inserted into the resource format.
                        if (MessageBoxBase.ShowWarnningLevelMessage(string.Format(text, string.Join("],[", names)),
                            MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            m_oTargetInitRelativeSettings = targetObjs;
                            m_bIsInitRelativeSettings = true;
                        }
                        else
                        {
                            // Setting IsChecked in code does not raise Click, so this handler is
                            // not re-entered.
                            tglFontVertical.IsChecked = false;
                        }
                        return;
                    }
                }
                else
                {
                    // Already confirmed earlier, so the flag is re-armed without asking again.
                    this.m_bIsInitRelativeSettings = true;
                    return;
                }
            }
            else if (tglFontVertical.IsChecked == false)
            {
                // Unchecking disarms the clearing. An indeterminate state matches neither branch
                // and leaves the flag unchanged.
                m_bIsInitRelativeSettings = false;
            }
        }

        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // コントロールの妥当性を検証
                string sMessage;
                // A failed check shows its message and keeps the dialog open.
                if (!Validate(out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                    return;
                }

                // Without a list nothing is written, yet the dialog still closes with a true
                // result.
                List<PrinterFontSettings> oList = DataContext as List<PrinterFontSettings>;

                if (oList != null)
                {
                    // Exists never calls the predicate on an empty list, so oList[0] is read only
                    // when the list has elements.
                    bool bLineFeedStringMixed = oList.Exists(oItem => oList[0].LineFeedString != oItem.LineFeedString);
                    // オブジェクトリストに入った要素の数繰り返します
                    foreach (PrinterFontSettings oElement in oList)
                    {
                        // Every element gets the same values. A control still showing the mixed
                        // state from Loaded is skipped, so each element keeps its own value. The
                        // font name is written only when a non-empty model is selected.
                        if (drpFontName.SelectedModel != null &&
                            !LibString.IsEmpty(drpFontName.SelectedModel.ToString()))
                        {
                            oElement.FontName = drpFontName.SelectedModel.ToString();
                        }

                        // 0 is the mixed marker set in Loaded. Normal input has a minimum of 1, so
                        // the marker never overwrites a value.
                        if (spnFontHeight.Value != 0)
                        {
                            oElement.FontHeight = (int)spnFontHeight.Value;
                        }
                        if (spnFontWidth.Value != 0)
                        {
                            oElement.FontWidth = (int)spnFontWidth.Value;
                        }

                        // Outline sizes and pitches are stored in dots through DotValue; an empty
                        // text is the mixed state.
                        if (spnFontOutlineHeight.Text != string.Empty)
                        {
                            oElement.FontOutlineHeight = spnFontOutlineHeight.DotValue;
                        }
                        if (spnFontOutlineWidth.Text != string.Empty)
                        {
                            oElement.FontOutlineWidth = spnFontOutlineWidth.DotValue;
                        }

                        // -1 means mixed shapes. Otherwise the index is cast to EnumOutlineShape,
                        // so the item order in OutlineShapeItems must match the enum's values, as
                        // the reverse cast in Loaded assumes.
                        if (drpOutlineShape.SelectedIndex != -1)
                        {
                            oElement.OutlineShape = (EnumOutlineShape)drpOutlineShape.SelectedIndex;
                        }

                        // 直近のトグルボタンの状態NULLチェック処理を行います
                        if (tglFontBold.IsChecked != null)
                        {
                            // A null toggle means the elements disagreed on load and the user did
                            // not choose. In that case each element keeps its own flag.
                            oElement.IsBold = tglFontBold.IsChecked.Equals(true);
                        }

                        // 直近のトグルボタンの状態NULLチェック処理を行います
                        if (tglFontSmoothing.IsChecked != null)
                        {
                            oElement.IsSmoothing = tglFontSmoothing.IsChecked.Equals(true);
                        }

                        // 直近のトグルボタンの状態NULLチェック処理を行います
                        if (tglFontProportinal.IsChecked != null)
                        {
                            oElement.IsProportional = tglFontProportinal.IsChecked.Equals(true);
                        }

                        if (tglFontVertical.IsChecked != null)
                        {
                            // With vertical checked and clearing armed, every front-side design
                            // object under each confirmed target's name gets InitRelativeSettings.
                            // This sits inside the element loop, so it runs once per list element.
                            if ((bool)tglFontVertical.IsChecked && this.m_bIsInitRelativeSettings)
                            {
                                // 文字群の関連する図形設定をクリアします
                                foreach (DesignObject oTargetObj in this.m_oTargetInitRelativeSettings)
                                {
                                    foreach (DesignObject oObjecToInit in MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oTargetObj.Name))
                                    {
                                        oObjecToInit.InitRelativeSettings();
                                    }
                                }
                            }

                            // 直近のトグルボタンの状態NULLチェック処理を行います
                            oElement.IsVertical = tglFontVertical.IsChecked.Equals(true);
                        }

                        // 直近のトグルボタンの状態NULLチェック処理を行います
                        if (tglFontLineFeed.IsChecked != null)
                        {
                            // Line feed and italic follow the same null-skipping rule as the other
                            // toggles.
                            oElement.IsLineFeed = tglFontLineFeed.IsChecked.Equals(true);
                        }

                        // 直近のトグルボタンの状態NULLチェック処理を行います
                        if (tglFontItalic.IsChecked != null)
                        {
                            oElement.IsItalic = tglFontItalic.IsChecked.Equals(true);
                        }

                        // 固定ピッチラジオボタンにてIsChecked==Trueの時の処理を行います
                        if (rdoFixedPitch.IsChecked == true)
                        {
                            // When neither radio is checked (mixed pitch types on load),
                            // CharPitchType is left unchanged.
                            oElement.CharPitchType = EnumCharPitchType.Fixed;
                        }

                        if (rdoUniformPitch.IsChecked == true)
                        {
                            oElement.CharPitchType = EnumCharPitchType.Uniform;
                        }

                        if (spnFixedPitch.Text != string.Empty)
                        {
                            oElement.FixedPitch = spnFixedPitch.DotValue;
                        }

                        if (spnLineFeedPitch.Text != string.Empty)
                        {
                            oElement.LineFeedPitch = spnLineFeedPitch.DotValue;
                        }

                        if (spnLineFeedCharLength.Text != string.Empty)
                        {
                            oElement.LineFeedCharLength = spnLineFeedCharLength.DotValue;
                        }

                        // The char number is a count, taken from Value rather than DotValue.
                        if (spnLineFeedCharNumber.Text != string.Empty)
                        {
                            oElement.LineFeedCharNumber = (int)spnLineFeedCharNumber.Value;
                        }

                        // Mixed strings left empty are not written back.
                        if (!bLineFeedStringMixed || cmbLineFeedString.Text != string.Empty)
                        {
                            oElement.LineFeedString = cmbLineFeedString.Text;
                        }
                    }
                }

                // After all elements are written, Manager.Design.InitRelativeSettings is also
                // given DesignObjects and the confirmed targets.
                if (tglFontVertical.IsChecked == true && this.m_bIsInitRelativeSettings)
                {
                    // 文字群の関連する図形設定をクリアします
                    Manager.Design.InitRelativeSettings(this.DesignObjects, this.m_oTargetInitRelativeSettings);
                }
            }
            catch (Exception ex)
            {
                // 例外ハンドラを呼出します
                HandleException(ex, true);
            }

            //ウィンドウを閉じます
            DialogResult = true;
        }

        private void spnFontHeight_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Magnification changes can change bold and smoothing support, so the layout is
            // recomputed.
            UpdateView();
        }

        private void spnFontWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            UpdateView();
        }

        private void spnFontOutlineHeight_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Outline size edits only refresh the point labels.
            UpdateFontPointSize();
        }

        private void spnFontOutlineWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            UpdateFontPointSize();
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The layout is set first from the current controls; the values loaded below then
                // fill them.
                ShowInitial();

                // オブジェクトリストデータを取り出します
                List<PrinterFontSettings> oList = DataContext as List<PrinterFontSettings>;

                // Each property is compared with the first element, and Exists reports whether any
                // element differs. Differing values give a blank or indeterminate control and, for
                // sizes, a visible warning button; equal values give the shared value. A
                // one-element list is never mixed.
                if (oList != null && oList.Count > 0)
                {
                    bool isSomeValueExist;
                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].FontName != oElement.FontName;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // -1 leaves no font selected, which UpdateView and Validate treat as a
                        // mixed font.
                        drpFontName.SelectedIndex = -1;
                    }
                    else
                    {
                        // The shared font is selected by model, so the picker's selection drives
                        // UpdateView through its change handler.
                        drpFontName.SelectedModel = oList[0].FontName;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].FontHeight != oElement.FontHeight;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // For mixed heights, the minimum drops to 0 and null input maps to 0. The
                        // blank spinner therefore holds 0, which the OK handler skips.
                        spnFontHeight.MinValue = 0;
                        spnFontHeight.AllowNullInput = true;
                        spnFontHeight.NullValue = 0;
                        spnFontHeight.NullText = "0";
                        spnFontHeight.EditValue = 0;
                        spnFontHeight.Text = string.Empty;
                        btnFontHeightWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnFontHeight.AllowNullInput = false;
                        // Null input is turned off again so a shared value cannot be blanked.
                        spnFontHeight.Value = oList[0].FontHeight;
                        btnFontHeightWarn.Visibility = Visibility.Hidden;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].FontWidth != oElement.FontWidth;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // Mixed widths use the same 0-marker scheme as heights.
                        spnFontWidth.MinValue = 0;
                        spnFontWidth.AllowNullInput = true;
                        spnFontWidth.NullValue = 0;
                        spnFontWidth.NullText = "0";
                        spnFontWidth.EditValue = 0;
                        spnFontWidth.Text = string.Empty;
                        btnFontWidthWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnFontWidth.AllowNullInput = false;
                        spnFontWidth.Value = oList[0].FontWidth;
                        btnFontWidthWarn.Visibility = Visibility.Hidden;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].FontOutlineHeight != oElement.FontOutlineHeight;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // Mixed outline heights use the same scheme in dots, with decimal values.
                        // The blank text is what the OK handler tests.
                        spnFontOutlineHeight.DotMinValue = 0;
                        spnFontOutlineHeight.AllowNullInput = true;
                        spnFontOutlineHeight.NullValue = 0m;
                        spnFontOutlineHeight.NullText = "0";
                        spnFontOutlineHeight.EditValue = 0m;
                        spnFontOutlineHeight.Text = string.Empty;
                        btnFontOutlineHeightWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnFontOutlineHeight.AllowNullInput = false;
                        // A shared outline size is loaded in dots, and the spinner shows it in the
                        // coordinate unit.
                        spnFontOutlineHeight.DotValue = oList[0].FontOutlineHeight;
                        btnFontOutlineHeightWarn.Visibility = Visibility.Hidden;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].FontOutlineWidth != oElement.FontOutlineWidth;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        spnFontOutlineWidth.DotMinValue = 0;
                        spnFontOutlineWidth.AllowNullInput = true;
                        spnFontOutlineWidth.NullValue = 0m;
                        spnFontOutlineWidth.NullText = "0";
                        spnFontOutlineWidth.EditValue = 0m;
                        spnFontOutlineWidth.Text = string.Empty;
                        btnFontOutlineWidthWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnFontOutlineWidth.AllowNullInput = false;
                        spnFontOutlineWidth.DotValue = oList[0].FontOutlineWidth;
                        btnFontOutlineWidthWarn.Visibility = Visibility.Hidden;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].OutlineShape != oElement.OutlineShape;
                        }
                    );

                    // -1 marks mixed shapes; otherwise the enum value is used as the item index.
                    drpOutlineShape.SelectedIndex = isSomeValueExist ? -1 : (int)oList[0].OutlineShape;

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsBold != oElement.IsBold;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // Null puts the toggle in its indeterminate state, which OK leaves
                        // unwritten.
                        tglFontBold.IsChecked = null;
                    }
                    else
                    {
                        tglFontBold.IsChecked = oList[0].IsBold;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsSmoothing != oElement.IsSmoothing;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        tglFontSmoothing.IsChecked = null;
                    }
                    else
                    {
                        tglFontSmoothing.IsChecked = oList[0].IsSmoothing;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsProportional != oElement.IsProportional;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        tglFontProportinal.IsChecked = null;
                    }
                    else
                    {
                        tglFontProportinal.IsChecked = oList[0].IsProportional;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsVertical != oElement.IsVertical;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        tglFontVertical.IsChecked = null;
                    }
                    else
                    {
                        tglFontVertical.IsChecked = oList[0].IsVertical;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsLineFeed != oElement.IsLineFeed;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        tglFontLineFeed.IsChecked = null;
                    }
                    else
                    {
                        tglFontLineFeed.IsChecked = oList[0].IsLineFeed;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].IsItalic != oElement.IsItalic;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        tglFontItalic.IsChecked = null;
                    }
                    else
                    {
                        tglFontItalic.IsChecked = oList[0].IsItalic;
                    }

                    isSomeValueExist = oList.Exists(
                        delegate(PrinterFontSettings oElement)
                        {
                            return oList[0].CharPitchType != oElement.CharPitchType;
                        }
                    );

                    if (isSomeValueExist)
                    {
                        // For mixed pitch types neither radio is checked. The pitch and line-feed
                        // values nested below are then not loaded, so those controls keep their
                        // earlier contents.
                        rdoFixedPitch.IsChecked = false;
                        rdoUniformPitch.IsChecked = false;
                    }
                    else
                    {
                        // Any pitch type other than Fixed selects the uniform radio.
                        if (oList[0].CharPitchType == EnumCharPitchType.Fixed)
                        {
                            rdoFixedPitch.IsChecked = true;
                        }
                        else
                        {
                            rdoUniformPitch.IsChecked = true;
                        }

                        isSomeValueExist = oList.Exists(
                            delegate(PrinterFontSettings oElement)
                            {
                                return oList[0].FixedPitch != oElement.FixedPitch;
                            }
                        );

                        if (isSomeValueExist)
                        {
                            // For mixed fixed pitches, null input maps to -1 and the text is
                            // blank. OK writes the value only when the text is not empty.
                            spnFixedPitch.AllowNullInput = true;
                            spnFixedPitch.NullValue = -1;
                            spnFixedPitch.NullText = "";
                            spnFixedPitch.EditValue = -1;
                            spnFixedPitch.Text = string.Empty;
                        }
                        else
                        {
                            spnFixedPitch.AllowNullInput = false;
                            spnFixedPitch.DotValue = oList[0].FixedPitch;
                        }

                        isSomeValueExist = oList.Exists(
                            delegate(PrinterFontSettings oElement)
                            {
                                return oList[0].LineFeedPitch != oElement.LineFeedPitch;
                            }
                        );

                        if (isSomeValueExist)
                        {
                            // Mixed line-feed pitches use the same -1 and blank-text scheme.
                            spnLineFeedPitch.AllowNullInput = true;
                            spnLineFeedPitch.NullValue = -1;
                            spnLineFeedPitch.NullText = "";
                            spnLineFeedPitch.EditValue = -1;
                            spnLineFeedPitch.Text = string.Empty;
                        }
                        else
                        {
                            spnLineFeedPitch.AllowNullInput = false;
                            spnLineFeedPitch.DotValue = oList[0].LineFeedPitch;
                        }

                        isSomeValueExist = oList.Exists(
                            delegate(PrinterFontSettings oElement)
                            {
                                return oList[0].LineFeedCharLength != oElement.LineFeedCharLength;
                            }
                        );

                        if (isSomeValueExist)
                        {
                            // Mixed char lengths use the same -1 and blank-text scheme.
                            spnLineFeedCharLength.AllowNullInput = true;
                            spnLineFeedCharLength.NullValue = -1;
                            spnLineFeedCharLength.NullText = "";
                            spnLineFeedCharLength.EditValue = -1;
                            spnLineFeedCharLength.Text = string.Empty;
                        }
                        else
                        {
                            spnLineFeedCharLength.AllowNullInput = false;
                            spnLineFeedCharLength.DotValue = oList[0].LineFeedCharLength;
                        }

                        isSomeValueExist = oList.Exists(
                            delegate(PrinterFontSettings oElement)
                            {
                                return oList[0].LineFeedCharNumber != oElement.LineFeedCharNumber;
                            }
                        );

                        if (isSomeValueExist)
                        {
                            spnLineFeedCharNumber.AllowNullInput = true;
                            spnLineFeedCharNumber.NullValue = -1;
                            spnLineFeedCharNumber.NullText = "";
                            spnLineFeedCharNumber.EditValue = -1;
                            spnLineFeedCharNumber.Text = string.Empty;
                        }
                        else
                        {
                            spnLineFeedCharNumber.AllowNullInput = false;
                            // The char number is a count, so it is set through Value rather than
                            // DotValue.
                            spnLineFeedCharNumber.Value = oList[0].LineFeedCharNumber;
                        }

                        isSomeValueExist = oList.Exists(
                            delegate(PrinterFontSettings oElement)
                            {
                                return oList[0].LineFeedString != oElement.LineFeedString;
                            }
                        );

                        // An empty string marks mixed line-feed strings; the OK handler leaves
                        // mixed values untouched while this text stays empty.
                        cmbLineFeedString.Text = isSomeValueExist ? string.Empty : oList[0].LineFeedString;
                    }

                    // Point labels are refreshed after the outline sizes are loaded.
                    UpdateFontPointSize();
                }
            }
            catch (Exception ex)
            {
                // 例外ハンドラを呼出します
                HandleException(ex, true);
            }

            // Runs after the try/catch, so focus moves even when loading threw.
            drpFontName.Focus();     // 逆ﾚﾌﾚｸｼｮﾝ対策（ 文字サイズ : W= 0, H= 0 の時。フォーカスを文字サイズに持っていくとエラーが発生する ）
            m_bWindowLoadCompleted = true;
        }

        private void PrinterWarn_Click(object sender, RoutedEventArgs e)
        {
            // Shows the same multi-font-size warning whichever sender raised the click.
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_MultiFontSize"), MessageBoxButton.OK);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId comes from the base window, and failures go to HandleException.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // 例外ハンドラを呼出します
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
