/*
 * Code-behind for a print-detail settings page that adapts its controls to the device type (a
 * Telrivia printer or a color printer driver), the sheet type and whether the sheet is a variable
 * label. The constructor keeps the design settings, printer info, coordinate unit and file version
 * data in fields, then sets visibility, unit, density and range for each control; the update
 * methods and event handlers read the same fields later. The speed and depth sliders hold indexes
 * into the printer's Speeds and Depths lists: DataContextChanged turns the stored values into
 * indexes, and ShowMessageBox writes the selected entries back before it checks gaps, margins,
 * paper feed and the background image. Background image validation caches the last path and its
 * error, so repeated validations of an unchanged path skip reloading the image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using DesignLibrary = TELRIVIA.MLV5.Common.Design.Library;
using FileLibrary = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SetPrintDetailPages {
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class Front {
        // == Properties, Indexers ==========

        #region Public DependencyProperty
        public static readonly DependencyProperty DepthRangeItemsProperty = DependencyProperty.Register("DepthRangeItems", typeof(List<ComboBoxEditItem>), typeof(Front), new PropertyMetadata(null));
        /// <summary>
        /// Each of these dependency properties holds a list of ComboBoxEditItem built from an enum,
        /// and it stays null until the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty ImageEntryMethodItemsProperty = DependencyProperty.Register("ImageEntryMethodItems", typeof(List<ComboBoxEditItem>), typeof(Front), new PropertyMetadata(null));
        public static readonly DependencyProperty SheetDirectionItemsProperty = DependencyProperty.Register("SheetDirectionItems", typeof(List<ComboBoxEditItem>), typeof(Front), new PropertyMetadata(null));
        public static readonly DependencyProperty PrinterKanjiCodeItemsProperty = DependencyProperty.Register("PrinterKanjiCodeItems", typeof(List<ComboBoxEditItem>), typeof(Front), new PropertyMetadata(null));
        #endregion

        #region Public - プロパティ
        /// <summary>
        /// The setter is private, so only this class replaces the list; the constructor assigns it
        /// once, and the getter casts whatever value the dependency property holds.
        /// </summary>
        public List<ComboBoxEditItem> DepthRangeItems {
            get { return (List<ComboBoxEditItem>)GetValue(DepthRangeItemsProperty); }
            private set { SetValue(DepthRangeItemsProperty, value); }
        }

        public List<ComboBoxEditItem> ImageEntryMethodItems {
            get { return (List<ComboBoxEditItem>)GetValue(ImageEntryMethodItemsProperty); }
            private set { SetValue(ImageEntryMethodItemsProperty, value); }
        }

        public List<ComboBoxEditItem> SheetDirectionItems {
            get { return (List<ComboBoxEditItem>)GetValue(SheetDirectionItemsProperty); }
            private set { SetValue(SheetDirectionItemsProperty, value); }
        }

        public List<ComboBoxEditItem> PrinterKanjiCodeItems {
            get { return (List<ComboBoxEditItem>)GetValue(PrinterKanjiCodeItemsProperty); }
            private set { SetValue(PrinterKanjiCodeItemsProperty, value); }
        }

        // その他

        /// <summary>
        /// プロパティへアクセスします
        /// </summary>
        private PrintDetailSettings MyData {
            // Returns null when DataContext is absent or is not a PrintDetailSettings; the
            // validation handlers test for that before reading it, while ShowMessageBox reads it
            // directly in the multiple-layout and background-image checks.
            get { return DataContext as PrintDetailSettings; }
        }

        #endregion

        // == Publicメソッド ==========

        #region Public - 入力チェック

        /// <summary>
        /// ツールバーの保存ボタンをクリックした時の入力チェック
        /// </summary>
        /// <returns>trueの場合、処理を中止します</returns>
        public bool ShowMessageBox() {
            // Returns true to stop the save and false to let it go on. Telrivia printers check
            // label gaps or journal paper feed in dots; every other device type checks margins
            // against the printer model's minimums. Both paths end with the background image
            // check.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                var oPrintDetailSettings = DataContext as PrintDetailSettings;
                if (oPrintDetailSettings != null) {
                    // The slider value is an index into Speeds; ElementAtOrDefault gives null for
                    // an index outside the list, such as the -1 set when the stored speed was not
                    // found, and the stored Speed is then left unchanged.
                    var oSpeed = m_oPrinterInfo.Speeds.ElementAtOrDefault((int)sldSpeed.Value);
                    if (oSpeed != null) {
                        oPrintDetailSettings.Speed = oSpeed.Speed;
                    }

                    // Same index lookup for Depths; an out-of-range slider value leaves Depth as
                    // it was.
                    var oDepth = m_oPrinterInfo.Depths.ElementAtOrDefault((int)sldDepth.Value);
                    if (oDepth != null) {
                        oPrintDetailSettings.Depth = oDepth.Depth;
                    }
                }

                if (m_oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label) {
                    // Spare space is the largest sheet size (expanded when print-area expansion is
                    // on) minus the sheet's own size in dots. The vertical check uses spnLabelGapV
                    // alone, the horizontal check adds the left and right gaps. Example: maximum
                    // height 1000 dots and sheet height 800 dots leave 200 dots, so a vertical gap
                    // of 201 fails.
                    var oSheetSize = m_oPrinterInfo.Area.GetSheetSizeMax(m_oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion);
                    int iSheetHeightDot = m_oPrinterInfo.Device.MM2Dot(m_oDesignSettings.SheetSettings.SheetHeight);
                    int iSheetWidthDot = m_oPrinterInfo.Device.MM2Dot(m_oDesignSettings.SheetSettings.SheetWidth);

                    // 余白(上)と余白(下)の合計
                    if (spnLabelGapV.DotValue > (oSheetSize.Height - iSheetHeightDot)) {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("LabelGapIsRangeOver.ValidationError"));
                        return true;
                    }
                    // 余白(左)と余白(右)の合計
                    if ((spnLabelGapL.DotValue + spnLabelGapR.DotValue) > (oSheetSize.Width - iSheetWidthDot)) {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("LabelGapIsRangeOver.ValidationError"));
                        return true;
                    }

                } else if (m_oDesignSettings.SheetSettings.SheetType == EnumSheetType.Journal) {
                    // 送り量(縦)
                    if (spnPaperFeedV.ValidationError != null) {
                        // The error left by spnPaperFeedV's own validation is shown as it is; this
                        // step does not recompute the feed limit.
                        MessageBoxBase.ShowWarnningLevelMessage(spnPaperFeedV.ValidationError.ErrorContent.ToString());
                        return true;
                    }
                }

            } else {
                // The minimums stay 0 when the printer model settings are invalid, so in that case
                // any non-negative margin passes.
                decimal dMarginTopMin = 0;     // 上マージン最小値(mm)
                decimal dMarginBottomMin = 0;  // 下マージン最小値(mm)
                decimal dMarginLeftMin = 0;    // 左マージン最小値(mm)
                decimal dMarginRightMin = 0;   // 右マージン最小値(mm)

                // GetMarginSize fills the four minimums for the current printer model and the
                // default paper size of the created settings.
                var oGraphData = m_oDesignSettings.CreatePrinterModelSettings();
                if (oGraphData.IsValid) {
                    m_oDesignSettings.GetMarginSize(m_oDesignSettings.PrinterModel, oGraphData.DefaultPageSettings.PaperSize, out dMarginTopMin, out dMarginBottomMin, out dMarginLeftMin, out dMarginRightMin);
                }

                // In landscape the minimums rotate: top takes left, bottom takes right, left takes
                // the old bottom and right the old top. Example: top 5, bottom 6, left 3, right 4
                // become top 3, bottom 4, left 6, right 5. The two temporaries are needed because
                // top and bottom are overwritten first.
                if (m_oDesignSettings.ColorPrinterSettings.LandScape) {
                    var dWork = dMarginTopMin;
                    var dWork2 = dMarginBottomMin;
                    dMarginTopMin = dMarginLeftMin;
                    dMarginBottomMin = dMarginRightMin;
                    dMarginLeftMin = dWork2;
                    dMarginRightMin = dWork;
                }

                // Only the first margin below its minimum is reported, in the order top, bottom,
                // left, right, and the message includes that minimum.
                if (spnMarginTop.Value < dMarginTopMin) {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MarginTopRangeOver.ValidationError", dMarginTopMin));
                    return true;
                } else if (spnMarginBottom.Value < dMarginBottomMin) {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MarginBottomRangeOver.ValidationError", dMarginBottomMin));
                    return true;
                } else if (spnMarginLeft.Value < dMarginLeftMin) {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MarginLeftRangeOver.ValidationError", dMarginLeftMin));
                    return true;
                } else if (spnMarginRight.Value < dMarginRightMin) {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MarginRightRangeOver.ValidationError", dMarginRightMin));
                    return true;
                }

                // 帳票の分割数が２以上の場合はチェックする
                if (m_oDesignSettings.MultipleSettings.IsMultiple) {
                    // The printable width, sheet width minus the bound left and right margins,
                    // must reach GetSheetWidthMin. Example: width 100, margins 5 and 5, minimum 95
                    // gives 90 < 95, and the message shows 100 - 95 = 5, rounded to four decimals,
                    // as the largest total margin.
                    var dSheetWidthMin = m_oDesignSettings.GetSheetWidthMin(false);
                    if (m_oDesignSettings.SheetSettings.SheetWidth - MyData.MarginLeft - MyData.MarginRight < dSheetWidthMin) {
                        MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MarginWidthMin.ValidationError"),System.Math.Round(m_oDesignSettings.SheetSettings.SheetWidth - dSheetWidthMin, 4)));
                        return true;
                    }

                    // Height follows the same rule with the top and bottom margins against
                    // GetSheetHeightMin.
                    var dSheetHeightMin = m_oDesignSettings.GetSheetHeightMin(false);
                    if (m_oDesignSettings.SheetSettings.SheetHeight - MyData.MarginTop - MyData.MarginBottom < dSheetHeightMin) {
                        MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MarginHeightMin.ValidationError"),System.Math.Round(m_oDesignSettings.SheetSettings.SheetHeight - dSheetHeightMin, 4)));
                        return true;
                    }
                }
            }

            // 背景用画像ファイル
            if (chkHasBackgroundImage.IsChecked == true) {
                // 画像ファイル
                if (bteImageFileName.ShowMessageBox()) {
                    // A true result from the editor's own ShowMessageBox stops the save; otherwise
                    // an empty ImageFileName in the bound data is reported below.
                    return true;
                } else if (string.IsNullOrEmpty(MyData.ImageFileName)) {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotInputFilePath"));
                    return true;

                }
            }

            // Reached only when every check for this device and sheet type passed.
            return false;
        }
        #endregion

        // == Publicメソッド ==========

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oDesignSettings">帳票に関する情報</param>
        /// <param name="oPrinterInfo">プリンターに関する情報</param>
        /// <param name="eUnit">単位</param>
        /// <param name="oFormatFileVersionData">フォーマットファイルのバージョン情報</param>
        public Front(
            DesignSettings oDesignSettings,
            PrinterInfo oPrinterInfo,
            EnumCoordinateUnit eUnit,
            FormatFileVersionData oFormatFileVersionData
        ) {
            // The controls must exist before anything below touches them, so InitializeComponent
            // runs first; the four arguments are then kept in fields that the handlers and
            // ShowMessageBox read later.
            InitializeComponent();

            m_oDesignSettings = oDesignSettings;
            m_oPrinterInfo = oPrinterInfo;
            m_oFormatFileVersionData = oFormatFileVersionData;
            m_eUnit = eUnit;

            // サイズ表示用などの文字列を取得しておく
            m_sUnusedValue = GetString("UnusedValue.Content");
            // The speed and depth texts are format strings with one slot for an entry description;
            // the unused text replaces the value when the matching checkbox is off.
            m_sSpeedValueContent = GetString("SpeedValue.Content");
            m_sDepthValueContent = GetString("DepthValue.Content");

            var sCoordinateUnitString = Manager.Design.GetCoordinateUnitString(eUnit);
            // Device.Dpm is the density passed to every spinner below and to MmToDot, so all dot
            // ranges here scale with it.
            var dDevicePpm = oPrinterInfo.Device.Dpm;

            //-------------
            // 映像エリア
            //-------------
            string sContent = string.Empty;

            // Telrivia printers only relabel the label-gap group; other devices get the margin
            // header and the driver texts, and only this driver branch makes the K comment
            // visible.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                sContent = GetString("LabelGap.Header");
                grpLabelGap.Header = string.Format(sContent, sCoordinateUnitString);
            } else {
                sContent = GetString("Margin.Header");
                grpMargin.Header = string.Format(sContent, sCoordinateUnitString);
                chkHasAreaFillDisplay.Content = GetString("HasAreaFillDisplayDrv.Content");
                chkHasAreaFillDisplayRange.Content = GetString("AreaFillTopRangeDrv.Content");
                chkHasPerforatedLineDisplay.Content = GetString("HasPerforatedLineDisplayDrv.Content");
                chkHasPerforatedLineDisplayPos.Content = GetString("PerforatedLinePosDrv.Content");

                txtAComment.Text = GetString("TextACommentDrv.Text");
                txtBComment.Text = GetString("TextBCommentDrv.Text");
                txtCComment.Text = GetString("TextCCommentDrv.Text");
                txtKComment.Text = GetString("TextKCommentDrv.Text");
                txtKComment.Visibility = Visibility.Visible;
                txtDComment.Text = GetString("TextDCommentDrv.Text");
                txtEComment.Text = GetString("TextECommentDrv.Text");
                txtFComment.Text = GetString("TextFCommentDrv.Text");
                txtGComment.Text = GetString("TextGCommentDrv.Text");
                txtHComment.Text = GetString("PaperSizeDrv.Text");
                txtIComment.Text = GetString("BoardSizeDrv.Text");
            }

            // Each list is built once from its enum's display strings and exposed through the
            // dependency properties for binding.
            DepthRangeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDepthRange));
            ImageEntryMethodItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumImageEntryMethod));
            SheetDirectionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumSheetDirection));
            PrinterKanjiCodeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrinterKanjiCode));

            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                // スピードの設定
                chkHasSpeed.IsEnabled = oPrinterInfo.SpeedSupport;
                // The slider works on indexes, so its range is 0 to Count - 1; with three speeds
                // it runs from 0 to 2.
                if (oPrinterInfo.SpeedSupport) {
                    sldSpeed.Minimum = 0;
                    sldSpeed.Maximum = oPrinterInfo.Speeds.Count() - 1;
                }

                // デプスの設定
                chkHasDepth.IsEnabled = oPrinterInfo.DepthSupport;
                if (oPrinterInfo.DepthSupport) {
                    sldDepth.Minimum = 0;
                    sldDepth.Maximum = oPrinterInfo.Depths.Count() - 1;
                }

                // デプスレンジの設定
                if (oPrinterInfo.DepthRangeSupport) {
                    // The depth range choices come from the printer's DepthRanges, one Range value
                    // per entry; without support the dropdown is disabled.
                    drpDepthRange.ItemsSource = oPrinterInfo.DepthRanges.Select(oElement => oElement.Range);
                }else {
                    drpDepthRange.IsEnabled = false;
                }
            } else {
                // Non-Telrivia devices hide the speed and depth grid and disable the vertical
                // label gap and cut position spinners.
                grdSpeedDepth.Visibility = Visibility.Collapsed;
                chkHasSpeed.IsEnabled = false;
                chkHasDepth.IsEnabled = false;
                spnLabelGapV.IsEnabled = false;
                spnCutPos.IsEnabled = false;
            }


            // Label gaps are set up only for a Telrivia printer with label sheets. All three gap
            // spinners work in dots from 0 to 100 times the density, for example 800 dots at a
            // density of 8.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter && 
                oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label) {
                // ラベルプリンタ
                grpLabelGap.Visibility = Visibility.Visible;

                // 単位の設定
                spnLabelGapV.CoordinateUnit = eUnit;
                spnLabelGapL.CoordinateUnit = eUnit;
                spnLabelGapR.CoordinateUnit = eUnit;

                // 解像度の設定
                spnLabelGapV.Density = dDevicePpm;
                spnLabelGapL.Density = dDevicePpm;
                spnLabelGapR.Density = dDevicePpm;

                // 入力範囲の設定
                spnLabelGapV.IsDotMinMaxEnabled = true;
                spnLabelGapV.DotMinValue = 0;
                spnLabelGapV.DotMaxValue = (decimal)(100 * dDevicePpm);

                spnLabelGapL.IsDotMinMaxEnabled = true;
                spnLabelGapL.DotMinValue = 0;
                spnLabelGapL.DotMaxValue = (decimal)(100 * dDevicePpm);

                spnLabelGapR.IsDotMinMaxEnabled = true;
                spnLabelGapR.DotMinValue = 0;
                spnLabelGapR.DotMaxValue = (decimal)(100 * dDevicePpm);
            } else {
                grpLabelGap.Visibility = Visibility.Collapsed;
            }

            // プリンタードライバー
            if (m_oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) {
                // Margins are bounded from 0 to the sheet height for top and bottom and to the
                // sheet width for left and right; the printer model's minimums are checked only in
                // ShowMessageBox.
                grpMargin.Visibility = Visibility.Visible;

                spnMarginTop.MinValue   = 0;
                spnMarginTop.MaxValue   = oDesignSettings.SheetSettings.SheetHeight;

                spnMarginBottom.MinValue= 0;
                spnMarginBottom.MaxValue= oDesignSettings.SheetSettings.SheetHeight;

                spnMarginLeft.MinValue  = 0;
                spnMarginLeft.MaxValue  = oDesignSettings.SheetSettings.SheetWidth;

                spnMarginRight.MinValue = 0;
                spnMarginRight.MaxValue = oDesignSettings.SheetSettings.SheetWidth;

            } else {
                grpMargin.Visibility = Visibility.Collapsed;
            }

            // 可変ラベルの場合にグループ全体の表示切替えをする
            if (m_oDesignSettings.SheetSettings.IsVariableLabel) {
                // This block runs after the label-gap and margin blocks, so for a variable label
                // it hides those groups even when they were just shown, and shows the paper feed
                // group instead.
                grpPaperFeed.Visibility = Visibility.Visible;

                grpLabelGap.Visibility = Visibility.Collapsed;
                grpMargin.Visibility = Visibility.Collapsed;

                spnPaperFeedV.CoordinateUnit = eUnit;

                sContent = GetString("PaperFeedVRangeUnit.Content");
                lblPaperFeedVRangeUnit.Content = string.Format(sContent, sCoordinateUnitString);

                // 解像度の設定
                spnPaperFeedV.Density = dDevicePpm;

                // 送り量(縦)の最大値
                decimal dMaxValue = 0;
                // The feed limit is the printable height (the expanded height when expansion is on
                // and the printer reports one) minus the sheet height in dots, plus the feed
                // already stored. Example: height 2000 dots, a sheet of 80 at density 8 giving 640
                // dots, stored feed 40: 2000 - 640 + 40 = 1400.
                if (oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion && oPrinterInfo.Area.ExpandHeight != 0) {
                    dMaxValue = oPrinterInfo.Area.ExpandHeight - DesignLibrary.MmToDot(dDevicePpm, oDesignSettings.SheetSettings.SheetHeight);
                } else {
                    dMaxValue = oPrinterInfo.Area.Height - DesignLibrary.MmToDot(dDevicePpm, oDesignSettings.SheetSettings.SheetHeight);
                }
                dMaxValue += oDesignSettings.PrintDetailSettings.PaperFeedV;

                spnPaperFeedV.IsDotMinMaxEnabled = true;
                spnPaperFeedV.DotMinValue = 0;
                spnPaperFeedV.DotMaxValue = dMaxValue;

                // Validates the initial feed once the range is set; ValidatePaperFeedV returns at
                // once while IsInitialized is false.
                ValidatePaperFeedV();
            } else {
                grpPaperFeed.Visibility = Visibility.Collapsed;
            }

            // カットポジション対応プリンターの判定
            var bCutPos = false;
            // Cut position applies only to Telrivia printers whose sheet uses one of the four tag
            // sensor types; any other sensor type or device hides the cut position grid.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                switch (oDesignSettings.SheetSettings.SensorType) {
                case EnumSensorTypes.CenterHoleTag:
                case EnumSensorTypes.SideHoleTag:
                case EnumSensorTypes.RoundRectTag:
                case EnumSensorTypes.IMarkTag:
                    bCutPos = true;
                    break;
                }
            }

            // カットポジションの設定
            if (bCutPos) {
                sContent = GetString("CutPosUnit.Content");
                lblCutPosUnit.Content = string.Format(sContent, sCoordinateUnitString);

                // CutPosMax gives a symmetric range: 24 allows -24 to 24 dots. A value of 0
                // disables the label, spinner and unit label but leaves them visible.
                int iVal = m_oPrinterInfo.Print.CutPosMax;
                var bEnable = (iVal != 0);
                lblCutPos.IsEnabled = bEnable;
                spnCutPos.IsEnabled = bEnable;
                lblCutPosUnit.IsEnabled = bEnable;

                // 単位の設定
                spnCutPos.CoordinateUnit = eUnit;

                // 解像度の設定
                spnCutPos.Density = dDevicePpm;

                // 入力範囲の設定
                spnCutPos.IsDotMinMaxEnabled = true;
                spnCutPos.DotMinValue = -(iVal);
                spnCutPos.DotMaxValue = iVal;

            } else {
                grdCutPos.Visibility = Visibility.Collapsed;
            }

            // 可変ラベル時は、塗りつぶし／ミシン目表示が無効
            if (m_oDesignSettings.SheetSettings.IsVariableLabel) {
                // Variable labels hide the area fill and perforated line controls and the
                // separator; otherwise every one of them is shown.
                chkHasAreaFillDisplay.Visibility = Visibility.Collapsed;
                chkHasAreaFillDisplayRange.Visibility = Visibility.Collapsed;
                spnAreaFillTopRange.Visibility = Visibility.Collapsed;
                lblAreaFillTopRangeUnit.Visibility = Visibility.Collapsed;
                chkHasPerforatedLineDisplay.Visibility = Visibility.Collapsed;
                chkHasPerforatedLineDisplayPos.Visibility = Visibility.Collapsed;
                spnPerforatedLinePos.Visibility = Visibility.Collapsed;
                lblPerforatedLinePosUnit.Visibility = Visibility.Collapsed;

                sepCategory.Visibility = Visibility.Collapsed;
            }else {
                chkHasAreaFillDisplay.Visibility = Visibility.Visible;
                chkHasAreaFillDisplayRange.Visibility = Visibility.Visible;
                spnAreaFillTopRange.Visibility = Visibility.Visible;
                lblAreaFillTopRangeUnit.Visibility = Visibility.Visible;
                chkHasPerforatedLineDisplay.Visibility = Visibility.Visible;
                chkHasPerforatedLineDisplayPos.Visibility = Visibility.Visible;
                spnPerforatedLinePos.Visibility = Visibility.Visible;
                lblPerforatedLinePosUnit.Visibility = Visibility.Visible;

                sepCategory.Visibility = Visibility.Visible;
            }


            // 表示範囲
            sContent = GetString("AreaFillTopRangeUnit.Content");
            // The area fill range and perforated line position are configured for every device,
            // even when hidden above; both are capped at the sheet height times the density, for
            // example 50 × 8 = 400 dots.
            lblAreaFillTopRangeUnit.Content = string.Format(sContent, sCoordinateUnitString);

            // 単位の設定
            spnAreaFillTopRange.CoordinateUnit = eUnit;

            // 解像度の設定
            spnAreaFillTopRange.Density = dDevicePpm;

            // 入力範囲の設定
            spnAreaFillTopRange.IsDotMinMaxEnabled = true;
            spnAreaFillTopRange.DotMinValue = 0;
            spnAreaFillTopRange.DotMaxValue = oDesignSettings.SheetSettings.SheetHeight * (decimal)dDevicePpm;

            // ミシン目位置
            sContent = GetString("PerforatedLinePosUnit.Content");
            lblPerforatedLinePosUnit.Content = string.Format(sContent, sCoordinateUnitString);

            // 単位の設定
            spnPerforatedLinePos.CoordinateUnit = eUnit;

            // 解像度の設定
            spnPerforatedLinePos.Density = dDevicePpm;

            // 入力範囲の設定
            spnPerforatedLinePos.IsDotMinMaxEnabled = true;
            spnPerforatedLinePos.DotMinValue = 0;
            spnPerforatedLinePos.DotMaxValue = (decimal)((double)oDesignSettings.SheetSettings.SheetHeight * dDevicePpm);

            // 印刷方向の表示切替え
            UpdateSheetDirection();

            // For Telrivia printers the right-flow checkbox is first shown and then set again from
            // Device.RightFeed, so RightFeed decides; print area expansion is shown and enabled
            // only when the area can expand. Other devices hide right flow, sheet size correction
            // and expansion.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                // 右送り対応プリンターの表示切替え
                chkRightFlow.Visibility = Visibility.Visible;

                chkPrintAreaExpansion.Visibility = Visibility.Visible;

                if (oPrinterInfo.Device.RightFeed) {
                    chkRightFlow.Visibility = Visibility.Visible;
                }else {
                    chkRightFlow.Visibility = Visibility.Collapsed;
                }

                chkPrintAreaExpansion.IsEnabled = oPrinterInfo.Area.CanExpand;
            } else {
                chkRightFlow.Visibility = Visibility.Collapsed;
                chkDisabledCorrectingSheetSize.Visibility = Visibility.Collapsed;
                chkPrintAreaExpansion.Visibility = Visibility.Collapsed;
            }
            // 横位置合わせを解除の表示切替え
            UpdateClearingHorizontalAlignment();

            // 鏡像印刷対応プリンターの表示切替え
            chkMillarRotation.Visibility = oPrinterInfo.Device.MirrorImage ? Visibility.Visible : Visibility.Collapsed;

            // The kanji code dropdown appears only for Telrivia printers whose
            // FontCommand.JisToShiftJis is set.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                // プリンターに送る漢字コードドロップダウンの表示切替え
                grdPrinterKanjiCode.Visibility = oPrinterInfo.FontCommand.JisToShiftJis ? Visibility.Visible : Visibility.Collapsed;
            }else {
                grdPrinterKanjiCode.Visibility = Visibility.Collapsed;

            }
            
            // MLV5 files, or files before MLV6 version 1 when there is no version data,
            // leave this checkbox shown but disabled through SetUIComponentEnabled.
            if (oPrinterInfo.Device.SensorTypeCommand) {
                // With version data only the MLV5 format counts as old; without it the open file
                // decides, and with no file manager or no file the checkbox is shown as supported.
                bool bTempInvalidMode = false;
                if (oFormatFileVersionData != null) {
                    bTempInvalidMode = (oFormatFileVersionData.FileFormat == EnumMLFileFormat.MLV5);
                }else {
                    bTempInvalidMode =  (Manager.File != null && Manager.File.MLFile != null && !Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6));
                }

                if (bTempInvalidMode) {
                    // データのフォーマットが、旧バージョンの場合（エディタで開いている）は、コンポーネント自体を有効にしない
                    Manager.App.SetUIComponentEnabled(chkSendSensorTypeCommand, 1, EnumMLFileFormat.MLV6, false);

                }else {
                    // センサータイプ命令あり
                    chkSendSensorTypeCommand.Visibility = Visibility.Visible;
                }
            }else {
                // Printers without the sensor type command hide the checkbox and also clear its
                // value.
                chkSendSensorTypeCommand.Visibility = Visibility.Collapsed;
                chkSendSensorTypeCommand.IsChecked = false;
            }

            // 設定に応じて、背景に表示するイメージを切り替える
            UriKind enUriKind = UriKind.Relative;
            Uri oUri;
            // The guide image depends on device and sheet type: label, journal or tag for Telrivia
            // printers (tag for any other sheet type) and the driver image otherwise; the paths
            // are relative pack URIs from Const.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label) {
                    oUri = new Uri(Const.Setting.Image.Label, enUriKind);
                } else if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Journal) {
                    oUri = new Uri(Const.Setting.Image.Journal, enUriKind);
                } else {
                    oUri = new Uri(Const.Setting.Image.Tag, enUriKind);
                }
            } else {
                oUri = new Uri(Const.Setting.Image.PrinterDriver, enUriKind);
            }
            imgSettingImage.Source = new BitmapImage(oUri);

            // 設定に応じて注記を表示する
            if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label) {
                txtAComment.Visibility = Visibility.Visible;
                txtBComment.Visibility = Visibility.Visible;
                txtCComment.Visibility = Visibility.Visible;
                txtDComment.Visibility = Visibility.Visible;
                txtEComment.Visibility = Visibility.Visible;
                txtFComment.Visibility = Visibility.Visible;
                txtGComment.Visibility = Visibility.Visible;
                txtHComment.Visibility = Visibility.Visible;
                txtIComment.Visibility = Visibility.Visible;
                txtJComment.Visibility = Visibility.Collapsed;

            } else if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Journal) {
                txtAComment.Visibility = Visibility.Collapsed;
                txtBComment.Visibility = Visibility.Collapsed;
                txtCComment.Visibility = Visibility.Collapsed;
                txtDComment.Visibility = Visibility.Collapsed;
                txtEComment.Visibility = Visibility.Collapsed;
                txtFComment.Visibility = Visibility.Collapsed;
                txtGComment.Visibility = Visibility.Collapsed;
                txtHComment.Visibility = Visibility.Visible;
                txtIComment.Visibility = Visibility.Collapsed;
                txtJComment.Visibility = Visibility.Visible;
            } else {
                txtAComment.Visibility = Visibility.Collapsed;
                txtBComment.Visibility = Visibility.Collapsed;
                txtCComment.Visibility = Visibility.Collapsed;
                txtDComment.Visibility = Visibility.Visible;
                txtEComment.Visibility = Visibility.Visible;
                txtFComment.Visibility = Visibility.Visible;
                txtGComment.Visibility = Visibility.Visible;
                txtHComment.Visibility = Visibility.Collapsed;
                txtIComment.Visibility = Visibility.Collapsed;
                txtJComment.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        // == Privateメソッド ==========

        #region スピードに関する処理
        /// <summary>
        /// スピードの値コントロールを更新します。
        /// </summary>
        private void UpdateSpeedValueContent() {
            // Skipped before initialization. With speed on, the label shows the selected entry's
            // description; a slider value of -1, set when the stored speed was not in the list,
            // shows the first entry instead.
            if (IsInitialized) {
                if (chkHasSpeed.IsChecked.Equals(true)) {
                    var oSpeed = m_oPrinterInfo.Speeds.ElementAtOrDefault((int)sldSpeed.Value);
                    if ((int)sldSpeed.Value == -1) {
                        oSpeed = m_oPrinterInfo.Speeds.ElementAtOrDefault(0);
                    }

                    if (oSpeed != null) {
                        lblSpeedValue.Content = string.Format(m_sSpeedValueContent, oSpeed.Description);
                    }

                    // 警告マーク表示
                    var bWarning = DesignLibrary.IsSpeedWarningModel(m_oPrinterInfo);
                    // Speeds取得
                    int iSpeed = 0;
                    // Speed is a string; when it does not parse or no entry was found, the
                    // exception is swallowed and iSpeed stays 0, which does not trigger the
                    // warning.
                    try {
                        iSpeed = int.Parse(oSpeed.Speed);
                    } catch {
                    }

                    // モデルと値の判定
                    // 10以上のスピードだったら警告アイコンを表示
                    if (bWarning && iSpeed > 10) {
                        // The warning button appears only for a model flagged by
                        // IsSpeedWarningModel with a parsed speed above 10; a speed of exactly 10
                        // does not show it.
                        btnSpeedWarning.Visibility = Visibility.Visible;
                    } else {
                        btnSpeedWarning.Visibility = Visibility.Collapsed;
                    }

                } else {
                    // With speed off the label shows the unused text and the warning button is
                    // hidden.
                    lblSpeedValue.Content = m_sUnusedValue;
                    btnSpeedWarning.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region デプスに関する処理
        /// <summary>
        /// 印加エネルギーの値コントロールを更新します。
        /// </summary>
        private void UpdateDepthValueContent() {
            // Works like the speed update without a warning: -1 falls back to the first depth, and
            // an unchecked box shows the unused text.
            if (IsInitialized) {
                if (chkHasDepth.IsChecked.Equals(true)) {
                    var oDepth = m_oPrinterInfo.Depths.ElementAtOrDefault((int)sldDepth.Value);
                    if ((int)sldDepth.Value == -1) {
                        oDepth = m_oPrinterInfo.Depths.ElementAtOrDefault(0);
                    }
                    if (oDepth != null) {
                        lblDepthValue.Content = string.Format(m_sDepthValueContent, oDepth.Description);
                    }
                } else {
                    lblDepthValue.Content = m_sUnusedValue;
                }
            }
        }
        #endregion

        #region 印刷方向に関する処理
        /// <summary>
        /// 印刷方向
        /// </summary>
        private void UpdateSheetDirection() {
            if (!IsInitialized) {
                return;
            }

            // Index 1 of the sheet direction needs MLV6 version 8 or later. For older files a
            // warning button is shown instead of blocking the choice.
            if (drpSheetDirection.SelectedIndex == 1) {
                bool bAvailable;
                // With version data the file must be MLV6 with MLFileVersion at least 8; for
                // example MLV6 version 7 shows the warning.
                if (m_oFormatFileVersionData != null) {
                    bAvailable = (m_oFormatFileVersionData.FileFormat == EnumMLFileFormat.MLV6
                        && (int)m_oFormatFileVersionData.MLFileVersion >= 8);   
                }else {
                    // With no version data this reads Manager.File.MLFile directly. With no file
                    // open, as for a new layout, it counts as available.
                    bAvailable = (Manager.File == null || Manager.File.MLFile == null || Manager.File.MLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6));
                }

                btnSheetDirectionWarn.Visibility = bAvailable ? Visibility.Collapsed : Visibility.Visible;
            } else {
                btnSheetDirectionWarn.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region 左右位置合わせ解除
        /// <summary>
        /// 左右位置合わせ解除
        /// </summary>
        private void UpdateClearingHorizontalAlignment() {
            // Shown only for leftmost-base printers. It is enabled only with direction index 1 on
            // a MLV6 version 8 or later file.
            if (!IsInitialized) {
                return;
            }            

            // The visibility decision returns early for devices that are not Telrivia or not
            // left-base, so the version check below runs only while the checkbox is visible.
            if (m_oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter) {
                if (m_oPrinterInfo.Device.BasePoint == EnumBasePointTypes.Left) {
                    // プリンターが左ベースだった場合
                    chkClearingHorizontalAlignment.Visibility = Visibility.Visible;
                } else {
                    // プリンターが左ベース以外だった場合
                    chkClearingHorizontalAlignment.Visibility = Visibility.Collapsed;
                    return;
                }
            } else {
                chkClearingHorizontalAlignment.Visibility = Visibility.Collapsed;
                return;
            }

            bool bAvailable;
            // Availability follows the same rule as UpdateSheetDirection: MLV6 version 8 or later,
            // or no open file when there is no version data.
            if (m_oFormatFileVersionData != null) {
                bAvailable = (m_oFormatFileVersionData.FileFormat == EnumMLFileFormat.MLV6
                     && (int)m_oFormatFileVersionData.MLFileVersion >= 8);
            } else {
                bAvailable = (Manager.File == null || Manager.File.MLFile == null || Manager.File.MLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6));
            }

            Manager.App.SetUIComponentEnabled(chkClearingHorizontalAlignment, 8, EnumMLFileFormat.MLV6, bAvailable);

            // This assignment runs after SetUIComponentEnabled and sets IsEnabled from both the
            // direction index and availability, so switching the direction from index 1 to another
            // index disables the checkbox.
            if (drpSheetDirection.SelectedIndex == 1 && bAvailable) {
                chkClearingHorizontalAlignment.IsEnabled = true;
            } else {
                chkClearingHorizontalAlignment.IsEnabled = false;
            }
        }
        #endregion

        #region 送り量の検証処理
        /// <summary>
        /// 送り量の検証を行います。
        /// </summary>
        private void ValidatePaperFeedV() {
            // Called from the constructor and after a direction change; it triggers the spinner's
            // validation only for variable labels, whose paper feed group is the one shown, and
            // does nothing when settings are missing.
            if (!IsInitialized) {
                return;
            }

            if (m_oDesignSettings == null || m_oDesignSettings.SheetSettings == null) {
                return;
            }

            if (m_oDesignSettings.SheetSettings.IsVariableLabel) {
                spnPaperFeedV.DoValidate();
            }
        }
        #endregion

        #region イベント
        #region ユーザーコントロールイベント
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var oPrintDetailSettings = DataContext as PrintDetailSettings;
            if (oPrintDetailSettings != null) {
                // Maps the stored speed to its slider index by equal Speed values; FindIndex gives
                // -1 when nothing matches, and that -1 is handled by the value updates and by
                // ShowMessageBox.
                var iIndex = m_oPrinterInfo.Speeds.ToList().FindIndex(o => o.Speed == oPrintDetailSettings.Speed);
                sldSpeed.Value = iIndex;

                // Depth is mapped to its slider index the same way.
                var iIndex2 = m_oPrinterInfo.Depths.ToList().FindIndex(o => o.Depth == oPrintDetailSettings.Depth);
                sldDepth.Value = iIndex2;
            }

            // The labels are refreshed after every DataContext change, including a change to null.
            UpdateSpeedValueContent();
            UpdateDepthValueContent();
        }
        #endregion
        #region 印刷方向
        private void drpSheetDirection_SelectedIndexChanged(object sender, RoutedEventArgs e) {
            // The direction affects the warning button, the horizontal alignment checkbox and the
            // paper feed limit, which spnPaperFeedV_Validate applies only for the Cross direction.
            UpdateSheetDirection();
            UpdateClearingHorizontalAlignment();
            ValidatePaperFeedV();
        }
        #endregion
        #region 背景用画像ファイル(ファイル参照)
        /// <summary>
        /// 背景用画像ファイルのダイアログを表示する処理
        /// </summary>
        private void bteImageFileName_DefaultButtonClick(object sender, RoutedEventArgs e) {
            // The dialog starts from the editor's current text; only an OK result writes the
            // chosen path into the editor and pushes it to the binding source with
            // UpdateSource(false).
            var oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectImage);
            oCustomOpenFileDialog.Title = GetString("ImageFileOpenDialog.Title");
            oCustomOpenFileDialog.Filter = LibUI.GetLoadImageFileFilterString();
            oCustomOpenFileDialog.FileName = bteImageFileName.Text;

            if (oCustomOpenFileDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK) {
                bteImageFileName.EditValue = oCustomOpenFileDialog.FileName;
                bteImageFileName.UpdateSource(false);
            }
        }
        #endregion

        #region - 背景用画像ファイル

        #region 背景イメージファイルの検証
        /// <summary>
        /// 背景イメージファイルの検証をします。
        /// 連続した実行と、検証エラーから復旧しない場合の検証結果は同一でありメモリキャッシュをします。
        /// </summary>
        private void bteImageFileName_Validate(object sender, ValidationEventArgs e) {
            #region 早期リターン
            if (!IsLoaded) {
                // DevExpress(XPF)のバグ？？？
                // ツールバーの「画像選択」ボタンを押下後、プレビュー標示前に起動した場合、
                // 当⇒参照⇒当の流れとなる。一旦非表示となり、表示されてから初めて
                // 当対象ウインドウが検証される。
                // つまり、表示されていない当対象ウインドウが、以下の処理が実行する。
                // (DevExpressのコードやIsVisibleのcoerceを一通り調べたが原因不明)
                // その場合にエラーとならないように、上記の疑いのある場合は処理しない。
                return;
            }

            if (MyData == null) {
                // 初回のツールバーの「帳票設定」ボタンを押下後、プレビュー標示前の場合、
                // DataContextがNULLのため処理しない
                return;
            }

            // Nothing is validated while the background image is off;
            // chkHasBackgroundImage_Updated asks for validation again when the box changes.
            if (!MyData.HasBackgroundImage) {
                return;
            }

            // Capture entry is validated only once a capture-driven update has set the flag.
            // Typing alone does not load the image.
            if (MyData.ImageEntryMethod == EnumImageEntryMethod.Capture && !m_bIsDoValidateFilePathOnCapture) {
                return;
            }
            #endregion

            // The entered value goes through GetRelativeFilePath and then GetAbsoluteFilePath, and
            // that absolute form is what is validated, loaded and cached.
            var sImageFileName = Manager.File.GetRelativeFilePath(e.Value as string);
            var sImageFilePath = Manager.File.GetAbsoluteFilePath(sImageFileName);

            var bIsSameNameAsBefore = FileLibrary.EqualsFilePath(sImageFilePath, m_sOldDoValidateFilePath);
            // The last path is replaced before validation, so the next call compares against this
            // one whatever its result.
            m_sOldDoValidateFilePath = sImageFilePath;

            var iResult = LibUI.ValidateString(sImageFilePath, false, null, null, EnumValidateType.ExistedFilePath, GetString("ItemName.ImageFile"), out string sErrorMsg);
            // An empty path is valid and clears the cached error, so a later retry of a path that
            // failed to load loads it again.
            if (iResult == EnumValidateResult.Empty) {
                // 連続した呼び出しで画像読み込み時に発生したエラーは復旧不可とする
                m_sOldFilePathValidationError = string.Empty;
                e.IsValid = true;

            } else if (iResult == EnumValidateResult.OK) {
                // For the same path as last time with an OK check, the cached result is replayed
                // without calling SetImage again. Example: a file that failed to load keeps
                // showing the same warning on repeated validations until another path or an empty
                // one is validated.
                if (bIsSameNameAsBefore) {
                    if (string.IsNullOrEmpty(m_sOldFilePathValidationError)) {
                        e.IsValid = true;
                    } else {
                        e.IsValid = false;
                        e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
                    }
                    return;
                }
                m_sOldFilePathValidationError = string.Empty;

                // Loading through SetImage is the actual check; on failure the formatted message
                // is cached for the replay above.
                if (MyData.SetImage(sImageFilePath, out sErrorMsg)) {
                    e.IsValid = true;

                } else {
                    e.IsValid = false;
                    m_sOldFilePathValidationError = GetString("ImageFileName.W_ImageReadFailed", sErrorMsg);
                    e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
                }

            } else {
                // Any other result from ValidateString caches the checker's own message, which the
                // replay above does not reach because it runs only on an OK result.
                e.IsValid = false;
                m_sOldFilePathValidationError = sErrorMsg;
                e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
            }
        }
        #endregion

        #region 送信直前の入力コントロールからの値反映イベント
        /// <summary>
        /// 送信直前の入力コントロールからの値反映のイベントを受ける処理
        /// キャプチャによる画像ファイルのみ検証を行うためのフラグをセット
        /// </summary>
        private void bteImageFileName_Updated(object sender, System.EventArgs e) {
            // Sets the capture flag before validating so that a Capture entry is checked, then
            // shows any resulting message. Nothing in this class clears the flag afterwards, so
            // Capture entries are validated on every later call.
            if (!IsLoaded) {
                // loadedしていない場合は抜ける
                return;
            }

            if (MyData == null) {
                // 初回のツールバーの「帳票設定」ボタンを押下後、プレビュー標示前の場合、
                // DataContextがNULLのため処理しない
                return;
            }

            // キャプチャによる検証フラグを立てる
            m_bIsDoValidateFilePathOnCapture = true;

            // 入力検査実行
            bteImageFileName.DoValidate();

            // メッセージボックス表示
            bteImageFileName.ShowMessageBox();
        }
        /// <summary>
        /// 画像取得方法
        /// </summary>
        private void drpImageEntryMethod_Updated(object sender, System.EventArgs e) {
            // Changing the entry method validates the file name again with the capture flag set;
            // the null MyData case is left to bteImageFileName_Validate, which returns early for
            // it.
            if (!IsLoaded) {
                return;
            }

            // キャプチャによる検証フラグを立てる
            m_bIsDoValidateFilePathOnCapture = true;

            // 入力検査実行
            bteImageFileName.DoValidate();

            // メッセージボックス表示
            bteImageFileName.ShowMessageBox();
        }
        #endregion

        #region チェックボックスのイベント
        /// <summary>
        /// 背景に画像を表示する（チェックボックスがチェックされたら）
        /// </summary>
        private void chkHasBackgroundImage_Updated(object sender, EventArgs e) {
            // チェック時に入力検査を実行
            bteImageFileName.DoValidate();
        }
        #endregion

        #endregion

        #region デザイナータブ
        #region スピードに関するイベント
        /// <summary>
        /// Both checkbox states refresh the label, which then shows either the unused text or the
        /// selected entry.
        /// </summary>
        private void chkHasSpeed_Checked(object sender, RoutedEventArgs e) {
            UpdateSpeedValueContent();
        }
        private void chkHasSpeed_Unchecked(object sender, RoutedEventArgs e) {
            UpdateSpeedValueContent();
        }
        private void btnSpeedWarning_Click(object sender, RoutedEventArgs e) {
            // The message combines the label's current text with the model name from
            // GetSpeedWarningPrinterName.
            var sModelName = DesignLibrary.GetSpeedWarningPrinterName(m_oPrinterInfo);

            MessageBoxBase.ShowWarnningLevelMessage(GetString("SpeedWarning.Text", lblSpeedValue.Content.ToString(), sModelName));
        }
        #endregion

        #region デプスに関するイベント
        private void chkHasDepth_Checked(object sender, RoutedEventArgs e) {
            UpdateDepthValueContent();
        }
        private void chkHasDepth_Unchecked(object sender, RoutedEventArgs e) {
            UpdateDepthValueContent();
        }
        #endregion

        #region 印刷方向に関するイベント
        /// <summary>
        /// 印刷方向の製本を用紙保存の仕方が変わったことへの警告
        /// </summary>
        private void btnSheetDirectionWarn_Click(object sender, RoutedEventArgs e) {
            MessageBoxBase.ShowWarnningLevelMessage(GetString("SheetDirectionWarning.Text"));
        }
        #endregion

        #region TrackBarEditイベント
        /// <summary>
        /// スピードのトラックバーのイベントを処理します。
        /// </summary>
        private void sldSpeed_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            // Each slider move refreshes the description text and, for speed, the warning button.
            UpdateSpeedValueContent();
        }

        /// <summary>
        /// デプスのトラックバーのイベントを処理します。
        /// </summary>
        private void sldDepth_EditValueChanged(object sender, EditValueChangedEventArgs e) {
            UpdateDepthValueContent();
        }
        #endregion
        #endregion

        #region 送り量(縦)に関するイベント
        private void spnPaperFeedV_Validate(object sender, ValidationEventArgs e) {
            // Missing data returns without touching IsValid, so the spinner keeps whatever result
            // the event already carried.
            try {
                if (MyData == null) {
                    return;
                }

                if (!(m_oPrinterInfo != null && m_oDesignSettings != null && m_oDesignSettings.SheetSettings != null && m_oDesignSettings.PrintDetailSettings != null)) {
                    return;
                }

                // 指定した値の状態で出力した時に、かすれが少ない状態で出力可能な範囲
                if (m_oDesignSettings.SheetSettings.IsEnableVariableInvalidHeight && m_oDesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Cross) {
                    // 指定した値の状態で出力した時に、かすれが少ない状態で出力可能な範囲
                    decimal dMaxValue = m_oPrinterInfo.Area.VariableLabel ? m_oPrinterInfo.Area.VariableInvalidHeight : 0;

                    // The limit applies only when the sheet allows a variable invalid height and
                    // the stored direction is Cross; it is VariableInvalidHeight in dots when the
                    // area supports variable labels, else 0, and is converted to the spinner's
                    // unit so it can be compared with e.Value.
                    var dDevicePpm = m_oPrinterInfo.Device.Dpm;

                    // An unknown unit returns without a verdict; for Inch the dot count is cast to
                    // int first, dropping any fraction before conversion.
                    switch (m_eUnit) {
                    case EnumCoordinateUnit.Mm:
                        dMaxValue = DesignLibrary.DotToMm(dDevicePpm, dMaxValue);
                        break;

                    case EnumCoordinateUnit.Inch:
                        dMaxValue = (decimal)DesignLibrary.DotToInch(dDevicePpm, (int)dMaxValue);
                        break;

                    case EnumCoordinateUnit.Dot:
                        break;

                    default:
                        return;
                    }

                    // Any result other than OK fails the check with the checker's message as a
                    // warning; other directions or settings fall through to valid.
                    var bResult = LibUI.ValidateNumber(e.Value, null, null, dMaxValue, null, GetString("PaperFeedV.Content"), out string sErrorMsg);
                    if (bResult != EnumValidateResult.OK) {
                        e.IsValid = false;
                        e.SetError(sErrorMsg, ErrorType.Warning);
                        return;
                    }
                }

                e.IsValid = true;

            } catch (System.Exception oException) {
                // Exceptions go to HandleException and are also reported on the spinner, so a
                // failure marks the input invalid rather than leaving it unchecked.
                HandleException(oException);
                e.IsValid = false;
                e.SetError(oException.Message, ErrorType.Warning);
            }
        }
        #endregion

        #endregion

        // == 変数定義 ==========

        #region 変数定義
        private string m_sUnusedValue = string.Empty;
        /// <summary>
        /// Loaded once in the constructor by GetString and used as format strings by the value
        /// updates.
        /// </summary>
        private string m_sSpeedValueContent = string.Empty;
        private string m_sDepthValueContent = string.Empty;

        /// <summary>
        /// These three fields form the image validation cache: the flag gates Capture entries, the
        /// path is the last absolute path validated, and the error is the message replayed for that
        /// path, with an empty string meaning the last result was valid.
        /// </summary>
        private bool m_bIsDoValidateFilePathOnCapture = false;        // キャプチャの場合にTrue、ユーザの手入力の場合にFalse
        private string m_sOldDoValidateFilePath = string.Empty;       // 検証済み画像ファイルパス
        private string m_sOldFilePathValidationError = string.Empty;  // 前回の画像ファイルパスの検証で発生したエラー

        /// <summary>
        /// Set once by the constructor; the paper feed checks test them for null, while the other
        /// update methods and handlers use them directly.
        /// </summary>
        private DesignSettings m_oDesignSettings = null;
        private PrinterInfo m_oPrinterInfo = null;
        private FormatFileVersionData m_oFormatFileVersionData = null;
        #endregion

        /// <summary>
        /// 単位
        /// </summary>
        private EnumCoordinateUnit m_eUnit;

        #region 定数定義
        /// <summary>
        /// 定数
        /// </summary>
        private class Const {
            /// <summary>
            /// Relative pack URI paths for the guide images that the constructor chooses by device
            /// and sheet type.
            /// </summary>
            internal struct Setting {
                /// <summary>
                /// 設定説明用のイメージ
                /// </summary>
                internal struct Image {
                    internal const string Label = "/MLDesign;component/Images/Design/LabelGuide.png";
                    internal const string Tag = "/MLDesign;component/Images/Design/TagGuide.png";
                    internal const string Journal = "/MLDesign;component/Images/Design/JournalGuide.png";
                    internal const string PrinterDriver = "/MLDesign;component/Images/Design/PrinterDriverGuide.png";
                }
            }
        }
        #endregion
    }
}
