/*
 * Runs a dialog that edits a MultipleSettings object, taken from the window's DataContext, holding
 * the orientation, the arrangement mode, the vertical and horizontal counts, the sheet size and
 * the gaps for a label, journal or tag sheet. The constructor reads the design settings and the
 * printer density, fills the captions by sheet type and sets the dot ranges of the sheet-size
 * spinners. The Loaded handler then subscribes to MyData's property changes and applies the guide
 * image, the layout, the limits and the first auto-calculation. In Number arrangement the counts
 * are edited and the sheet height and width are derived; in Size arrangement the sheet size is
 * edited, the vertical count is derived and the horizontal count gets a computed maximum. All
 * limits and auto-calculations work in dots through one density value, and OK runs Validate before
 * setting DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Globalization;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Converters;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetMulti.xaml の相互作用ロジック
    /// </summary>
    public partial class SetMulti : ThemedWindowBase
    {
        #region Const
        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            #region Setting
            /// <summary>
            /// 各値の設定定数
            /// </summary>
            public struct Setting
            {
                #region Image
                /// <summary>
                /// 画像
                /// </summary>
                public struct Image
                {
                    #region Label
                    /// <summary>
                    /// ラベル用
                    /// </summary>
                    public const string Label = "/MLDesign;component/Images/Design/MultiLabelGuide.png";
                    #endregion

                    #region LabelVertical
                    /// <summary>
                    /// ラベル用縦
                    /// </summary>
                    public const string LabelVertical = "/MLDesign;component/Images/Design/MultiLabelVerticalGuide.png";
                    #endregion

                    #region Tag
                    /// <summary>
                    /// タグ用
                    /// </summary>
                    public const string Tag = "/MLDesign;component/Images/Design/MultiTagGuide.png";
                    #endregion

                    #region TagVertical
                    /// <summary>
                    /// タグ用縦
                    /// </summary>
                    public const string TagVertical = "/MLDesign;component/Images/Design/MultiTagVerticalGuide.png";
                    #endregion
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region Field

        #region Converter
        /// <summary>
        /// 単位変換を行うConverter
        /// </summary>
        private UnitConverter m_oConverter = new UnitConverter();
        #endregion

        /// <summary>
        /// Design settings given to the constructor. They supply the printer model, coordinate
        /// unit, device type, sheet size and print margins that every limit, auto-calculation and
        /// validation below reads.
        /// </summary>
        private DesignSettings m_oDesignSettings;

        /// <summary>
        /// 用紙タイプ
        /// </summary>
        private EnumSheetType m_eSheetType;

        /// <summary>
        /// 密度
        /// </summary>
        private double m_nDensity;
        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクター
        /// </summary>
        public SetMulti(DesignSettings oDesignSettings)
        {
            #region Init
            // Lower bound in dots that SetDotRange receives for both sheet-size spinners on
            // devices other than TelriviaPrinter.
            const int P_MIN = 1;
            #endregion

            // Must run before any named control such as txtAComment or spnSheetHeight is touched
            // further down.
            InitializeComponent();

            m_oDesignSettings = oDesignSettings;

            // Stays null unless printers exist, the design names a model, that model is found and
            // it carries printer info.
            TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo = null;

            if (MLDesign.Manager.Printer.HasPrinters && !string.IsNullOrEmpty(oDesignSettings.PrinterModel))
            {
                TELRIVIA.MLV5.Common.Printer.Printer oPrinter = MLDesign.Manager.Printer.Printers[oDesignSettings.PrinterModel];
                if (oPrinter != null)
                {
                    if (oPrinter.HasPrinterInfo)
                    {
                        oPrinterInfo = oPrinter.PrinterInfo;
                    }
                }
            }

            // Kept in a field because the captions, the validation messages and the guide images
            // all branch on Label/Journal versus the other sheet types.
            m_eSheetType = oDesignSettings.SheetSettings.SheetType;

            string sSheetType = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType),
                m_eSheetType);

            // Unit text that the group headers below take as their second format argument.
            string sUnit = Manager.Design.GetCoordinateUnitString(oDesignSettings.CoordinateUnit);

            // Both combo lists are built from their enums here; their setters are private, so the
            // constructor is the only place that fills them.
            OrientationItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumOrientation));
            ArrangementItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumArrangement));
            // Each arrangement item gets the sheet type's display name in front of its own display
            // text, so the choices read in terms of the current sheet type.
            foreach (ComboBoxEditItem item in ArrangementItems)
            {
                item.Content = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), m_eSheetType)
                    + item.Content.ToString();
            }
            // The single density used for every dot conversion in this class: spinner ranges, gap
            // and count limits, auto-calculations and Validate.
            m_nDensity = oPrinterInfo.Device.Dpm;

            string sWord;
            sWord = GetString("Window.Title");

            Title = string.Format(sWord, sSheetType);

            // Label and Journal share the label texts; every other sheet type gets the tag
            // texts. The non-short-circuit | is harmless here, because both operands are plain
            // comparisons.
            if (m_eSheetType == EnumSheetType.Label | m_eSheetType == EnumSheetType.Journal)
            {
                txtAComment.Text = GetString("LabelTextAComment.Text");
                txtBComment.Text = GetString("LabelTextBComment.Text");
            }
            else
            {
                txtAComment.Text = GetString("TagTextAComment.Text");
                txtBComment.Text = GetString("TagTextBComment.Text");
            }


            // The remaining captions are resource format strings. Argument {0} is the sheet-type
            // display name, and the three group headers also take the unit string as {1}.
            sWord = GetString("Header.GuideText");
            ctlContent.GuideText = string.Format(sWord, sSheetType);

            sWord = GetString("IsMultiple.Content");
            chkIsMultiple.Content = string.Format(sWord, sSheetType);

            sWord = GetString("Orientation.Content");
            lblOrientation.Content = string.Format(sWord, sSheetType);

            sWord = GetString("Arrangement.Content");
            lblArrangement.Content = string.Format(sWord, sSheetType);

            sWord = GetString("PaperNumber.Header");
            grpNumber.Header = string.Format(sWord, sSheetType, sUnit);


            sWord = GetString("SheetSize.Header");
            grpSheetSize.Header = string.Format(sWord, sSheetType, sUnit);

            sWord = GetString("GapSize.Header");
            grpGapSize.Header = string.Format(sWord, sSheetType, sUnit);

            sWord = GetString("SizeCal.Text");
            txtSizeCal.Text = string.Format(sWord, sSheetType);

            // On TelriviaPrinter the height range covers the whole sheet with no margins taken
            // off: DotMaxValue = SheetHeight * density, e.g. 50 * 8 = 400 dots, with a minimum of
            // 1. The spinner also gets the unit and the density directly.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ///「Dot」単位を追加
                spnSheetHeight.CoordinateUnit = oDesignSettings.CoordinateUnit;
                spnSheetHeight.Density = m_nDensity;
                spnSheetHeight.IsDotMinMaxEnabled = true;
                spnSheetHeight.DotMinValue = 1;
                spnSheetHeight.DotMaxValue = oDesignSettings.SheetSettings.SheetHeight * (decimal)m_nDensity;
            }
            else
            {
                // On other devices the maximum is the printable height, the sheet height minus the
                // top and bottom margins, passed through MmToDot with the density and floored;
                // SetDotRange then applies it with P_MIN as the minimum.
                decimal nMax = Math.Floor
                    (
                        (decimal)TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                               (oDesignSettings.SheetSettings.SheetHeight
                               - oDesignSettings.PrintDetailSettings.MarginTop
                               - oDesignSettings.PrintDetailSettings.MarginBottom))
                    );

                spnSheetHeight.IsDotMinMaxEnabled = true;
                spnSheetHeight.SetDotRange(oDesignSettings.CoordinateUnit,
                    m_nDensity, P_MIN, nMax);
            }

            // Same rule for the width: the full SheetWidth * density on TelriviaPrinter, else the
            // width minus the left and right margins.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                ///「Dot」単位を追加
                spnSheetWidth.CoordinateUnit = oDesignSettings.CoordinateUnit;
                spnSheetWidth.Density = m_nDensity;
                spnSheetWidth.IsDotMinMaxEnabled = true;
                spnSheetWidth.DotMinValue = 1;

                spnSheetWidth.DotMaxValue =
                    oDesignSettings.SheetSettings.SheetWidth * (decimal)m_nDensity;
            }
            else
            {
                decimal nMax = Math.Floor
                    (
                        (decimal)TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                               (oDesignSettings.SheetSettings.SheetWidth
                               - oDesignSettings.PrintDetailSettings.MarginLeft
                               - oDesignSettings.PrintDetailSettings.MarginRight))
                    );

                spnSheetWidth.IsDotMinMaxEnabled = true;
                spnSheetWidth.SetDotRange(oDesignSettings.CoordinateUnit,
                    m_nDensity, P_MIN, nMax);
            }
        }
        #endregion Constructor

        #region DependencyProperty

        #region OrientationItems

        /// <summary>
        /// 向きアイテムズ
        /// </summary>
        public List<ComboBoxEditItem> OrientationItems
        {
            // Orientation choices built from EnumOrientation in the constructor.
            get { return GetValue(OrientationItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(OrientationItemsProperty, value); }
        }

        /// <summary>
        /// 向きアイテムズ用Dependencyプロパティ
        /// </summary>
        public static readonly DependencyProperty OrientationItemsProperty = DependencyProperty.Register(
            "OrientationItems", typeof(List<ComboBoxEditItem>), typeof(SetMulti), new PropertyMetadata(null));

        #endregion OrientationItems

        #region ArrangementItems

        /// <summary>
        /// 並びアイテムズ
        /// </summary>
        public List<ComboBoxEditItem> ArrangementItems
        {
            // Arrangement choices, each already prefixed with the sheet type's display name.
            get { return GetValue(ArrangementItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ArrangementItemsProperty, value); }
        }

        /// <summary>
        /// 並びアイテムズ用Dependencyプロパティ
        /// </summary>
        public static readonly DependencyProperty ArrangementItemsProperty = DependencyProperty.Register(
            "ArrangementItems", typeof(List<ComboBoxEditItem>), typeof(SetMulti), new PropertyMetadata(null));

        #endregion ArrangementItems

        #region SizeGrpRow

        /// <summary>
        /// 用紙サイズグループの行番号
        /// </summary>
        public int SizeGrpRow
        {
            // Row value of the sheet-size group. ShowArrangement swaps it with NumberGrpRow
            // between 1 and 4; the registered default is 0 until then.
            get
            {
                return (int)GetValue(SizeGrpRowProperty);
            }
            private set
            {
                SetValue(SizeGrpRowProperty, value);
            }
        }

        /// <summary>
        /// 用紙サイズグループの行番号用Dependencyプロパティ
        /// </summary>
        public static readonly DependencyProperty SizeGrpRowProperty = DependencyProperty.Register(
           "SizeGrpRow", typeof(int), typeof(SetMulti), new PropertyMetadata(0));

        #endregion SizeGrpRow

        #region NumberGrpRow

        /// <summary>
        /// 面付数指定グループの行番号
        /// </summary>
        public int NumberGrpRow
        {
            // Row value of the count group, always the opposite of SizeGrpRow once ShowArrangement
            // has run.
            get
            {
                return (int)GetValue(NumberGrpRowProperty);
            }
            private set
            {
                SetValue(NumberGrpRowProperty, value);
            }
        }

        /// <summary>
        /// 面付数指定グループの行番号用Dependencyプロパティ
        /// </summary>
        public static readonly DependencyProperty NumberGrpRowProperty = DependencyProperty.Register(
           "NumberGrpRow", typeof(int), typeof(SetMulti), new PropertyMetadata(0));

        #endregion NumberGrpRow

        #endregion DependencyProperty

        #region Properties

        /// <summary>
        /// データの取得
        /// </summary>
        private MultipleSettings MyData
        {
            // Every helper and handler reads the settings through this property. Because of the
            // as-cast it yields null when the DataContext is not a MultipleSettings, so the
            // DataContext has to be set before Loaded.
            get { return DataContext as MultipleSettings; }
        }
        #endregion Properties

        #region Methods

        #region  Method

        /// <summary>
        /// バリデーションを実行する
        /// </summary>
        /// <returns></returns>
        private bool Validate(out string sError)
        {
            // The checks run in order and the first failure wins: the horizontal count's error
            // flag, then the sheet height, then the sheet width. sError holds the message of the
            // failing check.
            if(this.spnHorizontalNumber.HasValidationError)
            {
                sError = GetString("HorizontalNumber.ValidationError");
                return false;
            }

            /// 用紙サイズの高さの範囲を座標単位に変換する
            UnitConverter.ConvertParam oConvertParam = new UnitConverter.ConvertParam();

            // The limits are stored in dots while the spinner Value is compared in the design's
            // coordinate unit, so the limits are converted from Dot into that unit. One parameter
            // object serves both the height and the width checks.
            oConvertParam.BaseUnit = EnumCoordinateUnit.Dot;
            oConvertParam.Unit = m_oDesignSettings.CoordinateUnit;
            oConvertParam.Density = m_nDensity;

            object oMinValue = m_oConverter.Convert(spnSheetHeight.DotMinValue, typeof(decimal),
                oConvertParam, CultureInfo.CurrentCulture);

            object oMaxValue = m_oConverter.Convert(spnSheetHeight.DotMaxValue, typeof(decimal),
                oConvertParam, CultureInfo.CurrentCulture);

            // Label and Journal sheets get the label wording of the message; every other sheet
            // type gets the tag wording.
            string sMessage = string.Empty;
            if (m_eSheetType == EnumSheetType.Label | m_eSheetType == EnumSheetType.Journal)
            {
                sMessage = GetString("LabelSizeHeight.ValidationError");
            }
            else
            {
                sMessage = GetString("TagSizeHeight.ValidationError");
            }
            // Checks the spinner value against the converted bounds. Any result other than OK
            // stops here with sError already filled by ValidateNumber.
            EnumValidateResult eResult = LibUI.ValidateNumber(
                spnSheetHeight.Value,
                null,
                null,
                Convert.ToDecimal(oMinValue),
                Convert.ToDecimal(oMaxValue),
                sMessage,
                out sError);

            if (eResult != EnumValidateResult.OK)
            {
                return false;
            }

            /// 用紙サイズの幅の範囲を座標単位に変換する
            oMinValue = m_oConverter.Convert(spnSheetWidth.DotMinValue, typeof(decimal),
                oConvertParam, CultureInfo.CurrentCulture);

            // The width bounds reuse the same conversion parameters as the height bounds.
            oMaxValue = m_oConverter.Convert(spnSheetWidth.DotMaxValue, typeof(decimal),
                oConvertParam, CultureInfo.CurrentCulture);

            if (m_eSheetType == EnumSheetType.Label | m_eSheetType == EnumSheetType.Journal)
            {
                sMessage = GetString("LabelSizeWidth.ValidationError");
            }
            else
            {
                sMessage = GetString("TagSizeWidth.ValidationError");
            }
            eResult = LibUI.ValidateNumber(
                spnSheetWidth.Value,
                null,
                null,
                Convert.ToDecimal(oMinValue),
                Convert.ToDecimal(oMaxValue),
                sMessage,
                out sError);

            if (eResult != EnumValidateResult.OK)
            {
                return false;
            }

            // On success the message is empty and the caller closes the dialog.
            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// 縦面付数のMINMAXをセット
        /// </summary>
        private void SetVerticalNumberMinMax()
        {
            // Fixed 1..999 range, applied only in Number arrangement. In Size arrangement the
            // earlier limits stay, and ShowArrangement disables this spinner there.
            const int P_MIN = 1;
            const int P_MAX = 999;

            if (MyData.Arrangement == EnumArrangement.Number)
            {
                spnVerticalNumber.MinValue = P_MIN;
                spnVerticalNumber.MaxValue = P_MAX;
            }
        }

        /// <summary>
        /// 横面付数のMINMAXをセット
        /// </summary>
        private void SetHorizontalNumberMinMax()
        {
            const int P_MIN = 1;
            const int P_MAX = 999;

            // Calls made before the window has loaded change nothing; ThemedWindowBase_Loaded
            // calls this method itself.
            if (!IsLoaded)
            {
                return;
            }

            // In Number arrangement the horizontal count is a free input within 1..999.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                spnHorizontalNumber.MinValue = P_MIN;
                spnHorizontalNumber.MaxValue = P_MAX;
            }
            else
            {
                // In Size arrangement the count is capped by how many sheets fit. The available
                // width in dots is the full sheet width on TelriviaPrinter, else the width minus
                // the left and right margins.
                int nWidth = 0;

                if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nWidth = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                        m_oDesignSettings.SheetSettings.SheetWidth);
                }
                else
                {
                    nWidth = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                        (m_oDesignSettings.SheetSettings.SheetWidth
                        - m_oDesignSettings.PrintDetailSettings.MarginLeft
                        - m_oDesignSettings.PrintDetailSettings.MarginRight));
                }

                spnHorizontalNumber.MinValue = P_MIN;

                // Both values zero would make the divisor below zero, so the maximum is cleared to
                // null instead.
                if (spnSheetWidth.DotValue == 0 && spnGapWidth.DotValue == 0)
                {
                    spnHorizontalNumber.MaxValue = null;
                }
                else
                {
                    // N sheets of width w with N-1 gaps g fit when N*w + (N-1)*g <= W, that is N
                    // <= (W + g) / (w + g). E.g. W = 800, w = 200, g = 16 gives 816 / 216 ≈ 3.78:
                    // three fit (632 dots) and four do not (848 dots).
                    spnHorizontalNumber.MaxValue =
                    (nWidth + spnGapWidth.DotValue) / (spnSheetWidth.DotValue + spnGapWidth.DotValue);
                }
            }
        }

        /// <summary>
        /// 隙間（縦）のMINMAXをセット
        /// </summary>
        private void SetGapHeightMinMax()
        {
            // Same load guard as SetHorizontalNumberMinMax; the Loaded handler runs this method
            // again.
            if (!IsLoaded)
            {
                return;
            }
            double nDensity = m_nDensity;

            // The minimum is always 0, so gaps may be zero in either mode.
            decimal nMin = 0;
            decimal nMax = 0;

            // In Number arrangement each of the N sheets keeps at least one dot and the rest is
            // split into N-1 gaps: (available - N) / (N - 1). E.g. 1000 dots with 5 sheets gives
            // 995 / 4 ≈ 248 dots. With one sheet there is no gap, and the N == 1 test also avoids
            // a division by zero.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                // TelriviaPrinter uses the full SheetHeight * density, truncated to int before
                // dividing. Other devices use MmToDot of the height minus the top and bottom
                // margins.
                if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMax =
                        MyData.VerticalNumber == 1 ? 0 :
                        (int)(m_oDesignSettings.SheetSettings.SheetHeight *
                        (decimal)nDensity -
                        MyData.VerticalNumber) / (MyData.VerticalNumber - 1);
                }
                else
                {
                    int nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                        m_oDesignSettings.SheetSettings.SheetHeight
                        - m_oDesignSettings.PrintDetailSettings.MarginTop
                        - m_oDesignSettings.PrintDetailSettings.MarginBottom);

                    nMax = MyData.VerticalNumber == 1 ? 0 :
                        (nHeight - MyData.VerticalNumber) / (MyData.VerticalNumber - 1);
                }
            }
            else
            {
                // In Size arrangement the gap is capped at 100 times the density, whatever the
                // counts are.
                nMax = 100 * (decimal)m_nDensity;
            }

            // The range is given in dots together with the unit and density the spinner needs to
            // show it.
            spnGapHeight.SetDotRange(m_oDesignSettings.CoordinateUnit, nDensity, nMin, nMax);
        }

        /// <summary>
        /// 隙間（横）のMINMAXをセット
        /// </summary>
        private void SetGapWidthMinMax()
        {
            double nDensity = m_nDensity;
            decimal nMin = 0;
            decimal nMax = 0;

            // Horizontal version of the gap-height rule: HorizontalNumber, the sheet width and the
            // left and right margins, with the same N == 1 case giving 0.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMax =
                        MyData.HorizontalNumber == 1 ? 0 :
                        (int)(m_oDesignSettings.SheetSettings.SheetWidth *
                        (decimal)nDensity -
                        MyData.HorizontalNumber) / (MyData.HorizontalNumber - 1);
                }
                else
                {
                    // nHeight here holds the printable width in dots.
                    int nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                        m_oDesignSettings.SheetSettings.SheetWidth
                        - m_oDesignSettings.PrintDetailSettings.MarginLeft
                        - m_oDesignSettings.PrintDetailSettings.MarginRight);

                    nMax = MyData.HorizontalNumber == 1 ? 0 :
                        (nHeight - MyData.HorizontalNumber) / (MyData.HorizontalNumber - 1);
                }
            }
            else
            {
                // Same fixed cap of 100 times the density as the vertical gap.
                nMax = 100 * (decimal)m_nDensity; ;
            }

            spnGapWidth.SetDotRange(m_oDesignSettings.CoordinateUnit, nDensity, nMin, nMax);
        }

        #region ShowOrientation
        /// <summary>
        /// 向きに従ってイメージ表示
        /// </summary>
        private void ShowOrientation()
        {
            Uri oUri;

            // Label and Journal sheets share the label images and all other types use the tag
            // images. Vertical orientation picks the vertical variant; any other value picks the
            // normal one.
            if (m_eSheetType == EnumSheetType.Label | m_eSheetType == EnumSheetType.Journal)
            {
                if (MyData.Orientation == EnumOrientation.Vertical)
                {
                    oUri = new Uri(Const.Setting.Image.LabelVertical, UriKind.Relative);
                }
                else
                {
                    oUri = new Uri(Const.Setting.Image.Label, UriKind.Relative);
                }
            }
            else
            {
                if (MyData.Orientation == EnumOrientation.Vertical)
                {
                    oUri = new Uri(Const.Setting.Image.TagVertical, UriKind.Relative);
                }
                else
                {
                    oUri = new Uri(Const.Setting.Image.Tag, UriKind.Relative);
                }
            }

            // The relative URI is loaded into a new BitmapImage on each call, so the image follows
            // every orientation change.
            imgMain.Source = new BitmapImage(oUri);
        }
        #endregion

        /// <summary>
        /// 縦面付け数の自動計算
        /// </summary>
        private void VerticalNumberAutoCalc()
        {
            int nHeight = 0;

            // The available height in dots is the full sheet on TelriviaPrinter, else the sheet
            // minus the top and bottom margins. MultipleSettings turns it into the vertical count,
            // which is used in Size arrangement.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    m_oDesignSettings.SheetSettings.SheetHeight);
            }
            else
            {
                nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    (m_oDesignSettings.SheetSettings.SheetHeight
                    - m_oDesignSettings.PrintDetailSettings.MarginTop
                    - m_oDesignSettings.PrintDetailSettings.MarginBottom));
            }

            MyData.VerticalNumber = MyData.GetVerticalNumberAutoCalc(nHeight);
        }

        /// <summary>
        /// 用紙の縦サイズ自動計算
        /// </summary>
        private void SheetHeightAutoCalc()
        {
            int nHeight = 0;

            // Same available height as VerticalNumberAutoCalc, but here MultipleSettings derives
            // the sheet height from it, for Number arrangement.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    m_oDesignSettings.SheetSettings.SheetHeight);
            }
            else
            {
                nHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    (m_oDesignSettings.SheetSettings.SheetHeight
                    - m_oDesignSettings.PrintDetailSettings.MarginTop
                    - m_oDesignSettings.PrintDetailSettings.MarginBottom));
            }

            MyData.SheetHeight = MyData.GetSheetHeightAutoCalc(nHeight);
        }

        /// <summary>
        /// 用紙の横サイズ自動計算
        /// </summary>
        private void SheetWidthAutoCalc()
        {
            int nWidth = 0;
            // Available width in dots: the full sheet on TelriviaPrinter, else the sheet minus the
            // left and right margins. The derived sheet width is written back to MyData.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nWidth = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    m_oDesignSettings.SheetSettings.SheetWidth);
            }
            else
            {
                nWidth = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_nDensity,
                    (m_oDesignSettings.SheetSettings.SheetWidth
                    - m_oDesignSettings.PrintDetailSettings.MarginLeft
                    - m_oDesignSettings.PrintDetailSettings.MarginRight));
            }

            MyData.SheetWidth = MyData.GetSheetWidthAutoCalc(nWidth);
        }

        /// <summary>
        /// 並びに従って表示を変更する
        /// </summary>
        private void ShowArrangement()
        {
            #region Init
            // These constants are the row values and tab indexes assigned below.
            const int P_ZERO = 0;
            const int P_ONE = 1;
            const int P_TWO = 2;
            const int P_THREE = 3;
            const int P_FOUR = 4;
            const int P_FIVE = 5;
            const int P_SIX = 6;
            const int P_SEVEN = 7;
            const int P_EIGHT = 8;
            const int P_NINE = 9;
            const int P_TEN = 10;
            const int P_ELEVEN = 11;
            const int P_TWELVE = 12;
            #endregion

            // Number: the count inputs are enabled and the sheet-size inputs are disabled because
            // they are derived. The count group gets row 1 and the size group row 4, and the
            // size-calculation text replaces the vertical-count text. Size is the mirror image.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                NumberGrpRow = P_ONE;
                SizeGrpRow = P_FOUR;
                spnVerticalNumber.IsEnabled = true;
                spnSheetHeight.IsEnabled = false;
                spnSheetWidth.IsEnabled = false;
                txtVerticalCalNumber.Visibility = Visibility.Hidden;
                txtSizeCal.Visibility = Visibility.Visible;
            }
            else
            {
                SizeGrpRow = P_ONE;
                NumberGrpRow = P_FOUR;
                spnVerticalNumber.IsEnabled = false;
                spnSheetHeight.IsEnabled = true;
                spnSheetWidth.IsEnabled = true;
                txtVerticalCalNumber.Visibility = Visibility.Visible;
                txtSizeCal.Visibility = Visibility.Hidden;

            }

            ///各タブインデックスの再配置
            chkIsMultiple.TabIndex = P_ZERO;
            spnOrientation.TabIndex = P_ONE;
            spnArrangement.TabIndex = P_TWO;
            // The tab order follows the active mode. Number: counts 3-4, gaps 5-6. Size: sizes
            // 3-4, gaps 5-6, horizontal count 7. Both end with the two checkboxes, the
            // option-image button, OK and Cancel at 8-12.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                spnVerticalNumber.TabIndex = P_THREE;
                spnHorizontalNumber.TabIndex = P_FOUR;
                spnGapHeight.TabIndex = P_FIVE;
                spnGapWidth.TabIndex = P_SIX;
                chkIsSplitSheetPerItem.TabIndex = P_EIGHT;
                chkIsHeaderTailAnotherSheet.TabIndex = P_NINE;
                btnShowOptionImage.TabIndex = P_TEN;
                btnOK.TabIndex = P_ELEVEN;
                btnCancel.TabIndex = P_TWELVE;

            }
            else
            {
                spnSheetHeight.TabIndex = P_THREE;
                spnSheetWidth.TabIndex = P_FOUR;
                spnGapHeight.TabIndex = P_FIVE;
                spnGapWidth.TabIndex = P_SIX;
                spnHorizontalNumber.TabIndex = P_SEVEN;
                chkIsSplitSheetPerItem.TabIndex = P_EIGHT;
                chkIsHeaderTailAnotherSheet.TabIndex = P_NINE;
                btnShowOptionImage.TabIndex = P_TEN;
                btnOK.TabIndex = P_ELEVEN;
                btnCancel.TabIndex = P_TWELVE;
            }
        }
        #endregion

        #region Event

        #region MyData_PropertyChanged
        /// <summary>
        /// MyDataのプロパティ変更通知を受け取る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Orientation and Arrangement are handled here; every other property name is
            // ignored.
            switch (e.PropertyName)
            {
                case "Orientation":
                    ShowOrientation();
                    break;
                // The layout is switched first and all four limit setters run before the
                // auto-calculation rewrites the derived values, so the new values meet the limits
                // of the new mode.
                case "Arrangement":
                    ShowArrangement();
                    SetVerticalNumberMinMax();
                    SetHorizontalNumberMinMax();
                    SetGapHeightMinMax();
                    SetGapWidthMinMax();
                    // Size derives the vertical count from the sheet height; Number derives the
                    // sheet height and width from the counts.
                    if (MyData.Arrangement == EnumArrangement.Size)
                    {
                        VerticalNumberAutoCalc();
                    }
                    else if (MyData.Arrangement == EnumArrangement.Number)
                    {
                        SheetHeightAutoCalc();
                        SheetWidthAutoCalc();
                    }
                    break;
            }
        }
        #endregion

        #region spnVerticalNumber_EditValueChanged
        /// <summary>
        /// 縦面付増減時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnVerticalNumber_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // In Number mode the vertical count drives both the gap-height limit and the derived
            // sheet height, and the limit is updated first. In Size mode this spinner is disabled.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                SetGapHeightMinMax();
                SheetHeightAutoCalc();
            }
        }
        #endregion

        #region spnHorizontalNumber_EditValueChanged
        /// <summary>
        /// 横面付増減時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnHorizontalNumber_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Horizontal counterpart: the gap-width limit first, then the derived sheet width.
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                SetGapWidthMinMax();
                SheetWidthAutoCalc();
            }
        }
        #endregion

        #region spnSheetHeight_EditValueChanged
        /// <summary>
        /// 用紙の高さの増減時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnSheetHeight_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Only Size mode derives the vertical count from the sheet height; in Number mode the
            // height is itself derived and its spinner is disabled.
            if (MyData.Arrangement == EnumArrangement.Size)
            {
                VerticalNumberAutoCalc();
            }
        }
        #endregion

        #region spnSheetWidth_EditValueChanged
        /// <summary>
        /// 用紙の幅増減時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnSheetWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A width change only moves the horizontal count's maximum; the count itself is not
            // recalculated.
            if (MyData.Arrangement == EnumArrangement.Size)
            {
                SetHorizontalNumberMinMax();
            }
        }
        #endregion

        #region spnGapHeight_EditValueChanged
        /// <summary>
        /// 隙間の縦値変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnGapHeight_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The gap feeds whichever value the current mode derives: the vertical count in Size
            // mode, the sheet height in Number mode.
            switch (MyData.Arrangement)
            {
                case EnumArrangement.Size:
                    VerticalNumberAutoCalc();
                    break;
                case EnumArrangement.Number:
                    SheetHeightAutoCalc();
                    break;
            }
        }
        #endregion

        #region spnGapWidth_EditValueChanged
        /// <summary>
        /// 隙間の横値変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnGapWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Size mode only moves the horizontal count's maximum; Number mode recomputes the
            // sheet width.
            switch (MyData.Arrangement)
            {
                case EnumArrangement.Size:
                    SetHorizontalNumberMinMax();
                    break;
                case EnumArrangement.Number:
                    SheetWidthAutoCalc();
                    break;
            }
        }
        #endregion

        #region btnOK_Click
        /// <summary>
        /// OKボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sError;

            // On failure a warning is shown and DialogResult stays unset, so the dialog stays
            // open. Setting it to true closes a window opened with ShowDialog.
            if (!Validate(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError,
                    MessageBoxButton.OK, null, "#AppName#");
            }
            else
            {
                DialogResult = true;
            }
        }
        #endregion

        #region btnShowOptionImage_Click
        /// <summary>
        /// 分割ラベルオプション画像表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowOptionImage_Click(object sender, RoutedEventArgs e)
        {
            #region Init
            // Image type codes handed to ShowMultiOptionImage.
            const int P_DEFAULT = 1;
            const int P_SPLIT = 2;
            const int P_HEADER_TAIL = 3;
            const int P_SPLIT_HEADER_TAIL = 4;
            #endregion

            // Neither box checked gives 1, split only 2, header/tail only 3, both 4.
            int nType = P_DEFAULT;
            bool bIsSplitSheet = chkIsSplitSheetPerItem.IsChecked.Value.Equals(true);
            bool bIsHeaderTail = chkIsHeaderTailAnotherSheet.IsChecked.Value.Equals(true);

            if (bIsSplitSheet && !bIsHeaderTail)
            {
                nType = P_SPLIT;
            }
            else if (!bIsSplitSheet & bIsHeaderTail)
            {
                nType = P_HEADER_TAIL;
            }
            else if ((bIsSplitSheet & bIsHeaderTail))
            {
                nType = P_SPLIT_HEADER_TAIL;
            }

            // Opened modally with this window as owner.
            new ShowMultiOptionImage(nType, m_eSheetType)
            {
                Owner = this
            }.ShowDialog();
        }
        #endregion

        #region ThemedWindowBase_Loaded
        /// <summary>
        ///  ロード完了時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {

            // Subscribed on load and removed on unload, so the handler is attached only while the
            // window is loaded.
            MyData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);

            // Applies the same steps as an Arrangement change; the vertical count limit is set
            // only in Number mode.
            ShowOrientation();
            ShowArrangement();
            if (MyData.Arrangement == EnumArrangement.Number)
            {
                SetVerticalNumberMinMax();
            }
            SetHorizontalNumberMinMax();
            SetGapHeightMinMax();
            SetGapWidthMinMax();

            // The derived values are recalculated only when IsMultiple is false; when it is
            // already true, the stored counts and sizes are kept as loaded.
            if (MyData.IsMultiple == false)
            {
                if (MyData.Arrangement == EnumArrangement.Size)
                {
                    VerticalNumberAutoCalc();
                }
                else if (MyData.Arrangement == EnumArrangement.Number)
                {
                    SheetHeightAutoCalc();
                    SheetWidthAutoCalc();
                }
            }

            // The multiple checkbox takes focus at start, in line with its tab index 0.
            chkIsMultiple.Focus();

        }
        #endregion

        #region ThemedWindowBase_Unloaded
        /// <summary>
        /// アンロードの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate instance still removes the earlier subscription, because delegates
            // compare equal by target and method.
            MyData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MyData_PropertyChanged);
        }
        #endregion

        #region btnHelp_Click
        /// <summary>
        /// ヘルプボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException with true instead of
                // leaving the click handler.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
