/*
 * Edits Windows GDI font settings for a whole list of WindowsFontGDISettings items taken from
 * DataContext, so several items can be changed at once. On load, each field is filled only when
 * every item agrees with the first one; a field where items differ is left blank, or indeterminate
 * for toggles. The user can type sizes and set decorations, line feed and angle, or open the Win32
 * font chooser, which updates the face name, bold, italic, height and the LOGFONT held in
 * editFont. OK validates the input, then writes each non-blank, determinate field back to every
 * item and closes the dialog. The compatibility-mode checkbox shows or hides a warning button and
 * a print-size preview, and its value is written back only if the user changed it after loading.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using TELRIVIA.MLV5.Common.Design;
    using TELRIVIA.MLV5.Common.Design.Data;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.Win32APIs;

    /// <summary>
    /// WindowsフォントGDI設定画面を表す
    /// </summary>
    public partial class SetWinFontGDI : ThemedWindowBase
    {
        #region 公開プロパティ

        /// <summary>
        /// 表示するデータを取得する
        /// </summary>
        public List<WindowsFontGDISettings> MyData
        {
            // Returns null when DataContext is not a List<WindowsFontGDISettings>; the handlers
            // below read DataContext directly rather than through this property.
            get { return this.DataContext as List<WindowsFontGDISettings>; }
        }
        #endregion 公開プロパティ

        #region 非公開フィールド

        /// <summary>
        /// Bold has no control of its own: Loaded sets it from the items (false when they differ),
        /// a confirmed font chooser replaces it from lfWeight, and OK writes it to every item.
        /// </summary>
        private bool m_bIsBold = false;

        /// <summary>
        /// Works like m_bIsBold: Loaded sets it from the items, a confirmed font chooser replaces
        /// it from lfItalic, and OK writes it to every item.
        /// </summary>
        private bool m_bIsItalic = false;

        /// <summary>
        /// LOGFONT built from the first item on load, adjusted by SetChooseFontParam before each
        /// chooser call and replaced by the chooser's result; OK passes it to the items only when
        /// m_bIsSetChooseFont is set.
        /// </summary>
        private GDI32.LOGFONT editFont;

        /// <summary>
        /// フォント選択ダイアログより書式が変更されたか
        /// </summary>
        private bool m_bIsSetChooseFont = false;

        /// <summary>
        /// MLPROコマンドとの互換モード
        /// </summary>
        private bool m_bIsMLPROCompatibility = false;

        /// <summary>
        /// 初期データと設定後のデータのMLPROコマンドとの互換モードが違う
        /// </summary>
        private bool m_bIsSetMLPROCompatibilityAfterWindowLoad = false;

        /// <summary>
        /// Window_Loadの処理が終わかどうか
        /// </summary>
        private bool m_bWindowLoadCompleted = false;

        #endregion 非公開フィールド

        #region 非公開定数

        /// <summary>
        /// 定数定義クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 解像度(PPI)
            /// </summary>
            public static readonly double Pixels = 96.0d;
        }

        #endregion 非公開定数

        /// <summary>
        /// Localized text of the automatic-width combo entry; Validate, ValidateFontSize, OK and
        /// Loaded compare the width text with it, so the constructor fills it before any of them
        /// can run.
        /// </summary>
        private string m_sFontWItemAuto = string.Empty;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetWinFontGDI()
        {
            // Must run first, because every later line uses controls that are created from the
            // XAML.
            InitializeComponent();

            this.m_sFontWItemAuto = base.GetString(@"FontWItemAuto.Content");
            this.Title = base.GetString(@"Window.Title");

            // Runs before Loaded has set the toggles, so the line-feed spinners start disabled
            // unless the toggle is already checked.
            this.UpdateEnable();

            string zUnitName = Manager.Design.CoordinateUnitString;
            EnumCoordinateUnit zCoordinateUnit = Manager.Design.CoordinateUnit;
            double zDensity = Manager.Design.DotDensity;
            this.spnGDILineFeedPitch.CoordinateUnit = zCoordinateUnit;
            this.spnGDILineFeedPitch.Density = zDensity;
            this.spnGDILineFeedPitch.IsDotMinMaxEnabled = true;
            // Limits are in dots and scale with the dot density; for example a density of 8 gives
            // -800 to 800 dots, whatever display unit is chosen.
            this.spnGDILineFeedPitch.DotMinValue = (int)(-100 * zDensity);
            this.spnGDILineFeedPitch.DotMaxValue = (int)(100 * zDensity);
            string zSettingText = base.GetString(@"LineFeedPitchUnit.Content");
            // The unit label's resource text is a format string that receives the coordinate unit
            // name.
            this.lblGDILineFeedPitchUnit.Content = string.Format(zSettingText, zUnitName);

            this.spnGDILineFeedCharLength.CoordinateUnit = zCoordinateUnit;
            this.spnGDILineFeedCharLength.Density = zDensity;
            this.spnGDILineFeedCharLength.IsDotMinMaxEnabled = true;
            this.spnGDILineFeedCharLength.DotMinValue = (int)(0 * zDensity);
            // Character length cannot be negative; with a density of 8 the range is 0 to 7999
            // dots.
            this.spnGDILineFeedCharLength.DotMaxValue = (int)((1000 * zDensity) - 1);
            zSettingText = base.GetString(@"LineFeedCharLengthUnit.Content");
            this.lblGDILineFeedCharLengthUnit.Content = string.Format(zSettingText, zUnitName);
        }

        #region 非公開メソッド

        /// <summary>
        /// 画面上のコントロールを更新する。
        /// </summary>
        private void UpdateEnable()
        {
            // Comparing with true treats an indeterminate (null) toggle as unchecked, so the
            // spinners stay disabled when the items disagree on line feed.
            this.spnGDILineFeedPitch.IsEnabled = (this.tglGDIFontLineFeed.IsChecked == true);
            this.spnGDILineFeedCharLength.IsEnabled = (this.tglGDIFontLineFeed.IsChecked == true);

            // Setting IsChecked raises the Checked or Unchecked handler whenever the value
            // changes, and those handlers set the field and update the compatibility controls.
            this.chkMLPROCompatibility.IsChecked = (this.m_bIsMLPROCompatibility);
        }

        /// <summary>
        /// 入力値の正当性を検証する。
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>検証結果</returns>
        private bool Validate(out string sError)
        {
            // Empty text means "leave unchanged" (items had different heights), so only non-empty
            // text is parsed and checked against 1 to 1638 inclusive; for example "0.5" fails and
            // "1638" passes.
            if (this.cmbGDIFontHeight.Text != string.Empty)
            {
                double fontHeight;
                if (!double.TryParse(this.cmbGDIFontHeight.Text, out fontHeight))
                {
                    // フォントの高さに数値以外が入力されています。
                    sError = base.GetString(@"FontHeightIsInvalid.ValidationError");
                    return false;
                }

                if (fontHeight < 1d || fontHeight > 1638d)
                {
                    // フォントの高さに値(1〜1638)の範囲外の値が入力されています。
                    sError = base.GetString(@"FontHeightIsRangeOver.ValidationError");
                    return false;
                }
            }

            // The automatic-width entry is not a number, so it skips the width checks just like
            // empty text does.
            if (this.cmbGDIFontWidth.Text != string.Empty && this.cmbGDIFontWidth.Text != m_sFontWItemAuto)
            {
                double fontWidth;
                if (!double.TryParse(this.cmbGDIFontWidth.Text, out fontWidth))
                {
                    // フォントの幅に数値以外が入力されています。
                    sError = base.GetString(@"FontWidthIsInvalid.ValidationError");
                    return false;
                }

                if (fontWidth < 1d || fontWidth > 1638d)
                {
                    // フォントの幅に値(1〜1638)の範囲外の値が入力されています。
                    sError = base.GetString(@"FontWidthIsRangeOver.ValidationError");
                    return false;
                }
            }


            // Relies on the spin editor's own validation state instead of parsing its text.
            if (this.spnGDIAngle.HasValidationError)
            {
                // テキスト角度に値(0〜359)の範囲外の値が入力されています。
                sError = base.GetString(@"AngleIsRangeOver.ValidationError");
                return false;
            }

            // The out parameter must be assigned on every path, so success returns an empty
            // message.
            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// フォントサイズに小数点の入力値の正当性を検証する。
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>フォントサイズに小数点以下が入力されている場合「false」</returns>
        private bool ValidateFontSize(out string sError)
        {
            // Detects a fraction by its first decimal digit: the value is multiplied by 10,
            // truncated to long and taken modulo 10. "12.3" gives 123 % 10 = 3 and fails, while
            // "12.05" gives 120 and passes. double.Parse throws on text that is not a number, so
            // Validate must pass first.
            if (!string.IsNullOrEmpty(this.cmbGDIFontHeight.Text) && ((long)(double.Parse(this.cmbGDIFontHeight.Text) * 10) % 10L) != 0L)
            {
                // フォントの高さに小数点以下の値が入力されています。
                sError = base.GetString(@"FontDecimalPointIsInvalid.ValidationError");
                return false;
            }

            // Uses the same first-decimal test for the width and skips empty text and the
            // automatic entry.
            if (!string.IsNullOrEmpty(this.cmbGDIFontWidth.Text) && this.cmbGDIFontWidth.Text != m_sFontWItemAuto && ((long)(double.Parse(this.cmbGDIFontWidth.Text) * 10) % 10L) != 0L)
            {
                // フォントの幅に小数点以下の値が入力されています。
                sError = base.GetString(@"FontDecimalPointIsInvalid.ValidationError");
                return false;
            }

            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」の警告ボタンの表示する
        /// </summary>
        /// <param name="bEnable">表示しかどうか</param>
        private void ShowMLPROCompatibilityWarningButton(bool bEnable)
        {
            // Collapsed removes the button from the layout instead of only hiding it.
            this.btnMLPROCompatibilityWarning.Visibility = (bEnable) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」の印字サイズを別表示する
        /// </summary>
        /// <param name="bEnable">「MLPROコマンドとの互換モード」のチェックボックスにチェックが入っているかどうか</param>
        private void ShowMLPROCompatibilityPrintSize(bool bEnable)
        {
            // Header and values are shown or hidden together so the preview never appears half
            // drawn.
            this.grdPrintSizeHeader.Visibility = (bEnable) ? Visibility.Visible : Visibility.Collapsed;
            this.grdPrintSize.Visibility = (bEnable) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 印字サイズのラベルを更新する
        /// </summary>
        private void UpdatePrintSizeLabel()
        {
            // The preview is only refreshed while compatibility mode is checked; an indeterminate
            // (null) box counts as unchecked.
            if (this.chkMLPROCompatibility.IsChecked == null || this.chkMLPROCompatibility.IsChecked == false) return;
            try
            {
                string sValueFontHeight;
                bool visiFontHeight = false;
                // With no height the value label is cleared and the "about" marker is hidden;
                // Hidden keeps its layout space, unlike Collapsed.
                if (this.cmbGDIFontHeight.EditValue == null || this.cmbGDIFontHeight.EditValue.ToString().Equals(""))
                {
                    sValueFontHeight = string.Empty;
                }
                else
                {
                    double num = Convert.ToDouble(this.cmbGDIFontHeight.EditValue);
                    //「文字高[mm]」＝「フォント高さ[mm]」×3.75/4.19
                    num = Math.Round(num * 3.75 / 4.19, 1);
                    sValueFontHeight = num.ToString();
                    visiFontHeight = true;
                }

                this.lblHeightMLPROCompatibilityPrintSizePoint.Content = sValueFontHeight;
                this.lblHeightMLPROCompatibilityAboutPrintSize.Visibility = (visiFontHeight)? Visibility.Visible : Visibility.Hidden;

                string sValueFontWidth = string.Empty;
                bool visiFontWidth = false;
                if (this.cmbGDIFontWidth.EditValue == null || this.cmbGDIFontWidth.EditValue.ToString().Equals(""))
                {
                    sValueFontWidth = string.Empty;
                    visiFontWidth = false;
                }

                else if (this.cmbGDIFontWidth.EditValue.ToString().Equals(TELRIVIA.MLV5.Manager.GetString("ItemName.AutoSizeComboBox")))
                {
                    sValueFontWidth = this.cmbGDIFontWidth.EditValue.ToString();
                    visiFontWidth = false;
                }
                else
                {
                    double num = Convert.ToDouble(this.cmbGDIFontWidth.EditValue);
                    //「文字幅[mm]」＝「フォント幅[mm]」×3.75/4.19
                    num = Math.Round(num * 3.75 / 4.19, 1);
                    sValueFontWidth = num.ToString();
                    visiFontWidth = true;
                }

                this.lblWidthMLPROCompatibilityPrintSizePoint.Content = sValueFontWidth;
                this.lblWidthMLPROCompatibilityAboutPrintSize.Visibility = (visiFontWidth) ? Visibility.Visible : Visibility.Hidden;
            }
            catch{ }
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」の警告メッセージを表示する
        /// </summary>
        private void ShowMLPROCompatibilityWarningMessage()
        {
            // Shows the localized compatibility warning with only an OK button.
            MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString(@"MessageBoxText.W_MLPROCompatibility"), MessageBoxButton.OK, null, @"#AppName#");
        }

        #endregion 非公開メソッド

        #region イベントハンドラ

        /// <summary>
        /// コンボボックスの値が変更されたときに呼ばれる
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void cmbFontHeight_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Ignores changes raised while the window is still initializing, so the print-size
            // update does not run against controls that are not yet set up.
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdatePrintSizeLabel();
        }

        /// <summary>
        /// コンボボックスの値が変更されたときに呼ばれる
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void cmbFontWidth_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (!this.IsInitialized)
            {
                return;
            }

            // Also re-syncs the spinner enable state and the compatibility checkbox before
            // refreshing the preview.
            this.UpdateEnable();
            this.UpdatePrintSizeLabel();
        }

        /// <summary>
        /// ラインフィードのチェックが入ったとき、文字列系の項目(行送り 位置、文字送り)のテキストボックスを有効にする
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void tglFontLineFeed_Checked(object sender, RoutedEventArgs e)
        {
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }

        /// <summary>
        /// ラインフィードのチェックが押していないとき、文字列系の項目(行送り 位置、文字送り)のテキストボックスを無効にする
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void tglFontLineFeed_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」のチェックが入ったとき、印字サイズのラベルを表示し、印字サイズのラベルを更新する
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void chkMLPROCompatibility_Checked(object sender, RoutedEventArgs e)
        {
            // The warning is shown, and the mode is marked as changed, only for checks made after
            // Loaded has finished; the initial check made during Loaded does neither, so OK keeps
            // each item's own IsCompatibility.
            if(this.m_bWindowLoadCompleted)
            {
                this.ShowMLPROCompatibilityWarningMessage();
                this.m_bIsSetMLPROCompatibilityAfterWindowLoad = true;
            }
            this.m_bIsMLPROCompatibility = true;
            this.ShowMLPROCompatibilityWarningButton(true);
            this.ShowMLPROCompatibilityPrintSize(true);
            this.UpdatePrintSizeLabel();
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」のチェックが外されたとき、印字サイズのラベルを非表示する
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void chkMLPROCompatibility_Unchecked(object sender, RoutedEventArgs e)
        {
            // An uncheck after loading also marks the mode as changed, so OK writes false to every
            // item.
            if (this.m_bWindowLoadCompleted)
            {
                this.m_bIsSetMLPROCompatibilityAfterWindowLoad = true;
            }
            this.m_bIsMLPROCompatibility = false;
            this.ShowMLPROCompatibilityWarningButton(false);
            this.ShowMLPROCompatibilityPrintSize(false);
            this.UpdatePrintSizeLabel();
        }

        /// <summary>
        /// 「MLPROコマンドとの互換モード」の警告ボタンをクリックしたとき、警告メッセージを表示する
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void btnMLPROCompatibilityWarning_Click(object sender, RoutedEventArgs e)
        {
            // The button is only visible while compatibility mode is on.
            this.ShowMLPROCompatibilityWarningMessage();
        }

        /// <summary>
        /// 「OK」ボタンがクリックされたときに呼ばれる
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string zError;
            // Only the format and range checks run here; a fractional size is not rejected but
            // truncated to one decimal further down.
            if (!this.Validate(out zError))
            {
                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(zError, MessageBoxButton.OK, null, @"#AppName#");
                return;
            }

            // Every item in the list gets the same values, but blank or indeterminate controls
            // leave the matching field of each item as it was.
            var zList = this.DataContext as List<WindowsFontGDISettings>;
            if (zList != null)
            {
                foreach (var zModel in zList)
                {
                    // The label is empty when the items had different font names and no font was
                    // chosen, so each item keeps its own name then.
                    if (!string.IsNullOrEmpty(this.lblGDISetFontName.Content.ToString()))
                    {
                        zModel.FontName = this.lblGDISetFontName.Content.ToString();
                    }
                    if (this.cmbGDIFontHeight.Text != string.Empty)
                    {
                        double fontHeight;
                        if (double.TryParse(this.cmbGDIFontHeight.Text, out fontHeight))
                        {
                            var dFontHeight = LibNumber<double>.ToRoundDown(fontHeight, 1);
                            // Rounds half up by adding 0.5 and truncating, then negates, because a
                            // negative GDI lfHeight asks for a character height instead of a cell
                            // height; for example 13.3 dots becomes 13.8, then 13, then -13.
                            zModel.LFHeight = (int)((FontService.ToDotGDI(dFontHeight, true) + 0.5)*-1);
                            zModel.FontHeight = dFontHeight;
                        }
                    }

                    if (this.cmbGDIFontWidth.Text != string.Empty)
                    {
                        if (this.cmbGDIFontWidth.Text == this.m_sFontWItemAuto)
                        {
                            // A width of 0 in a GDI LOGFONT lets the font mapper pick the width
                            // from the height, so the automatic setting stores 0 in both width
                            // fields.
                            zModel.IsAutoFontWidth = true;
                            zModel.LFWidth = 0;
                            zModel.FontWidth = 0;
                        }
                        else
                        {
                            zModel.IsAutoFontWidth = false;
                            double fontWidth;
                            if (double.TryParse(this.cmbGDIFontWidth.Text, out fontWidth))
                            {
                                var dfontWidth = LibNumber<double>.ToRoundDown(fontWidth, 1);
                                // Width uses the same half-up rounding as the height but stays
                                // positive.
                                zModel.LFWidth = (int)(FontService.ToDotGDI(dfontWidth, true) + 0.5);
                                zModel.FontWidth = dfontWidth;
                            }
                        }
                    }

                    // An indeterminate (null) toggle means the items differed and the user did not
                    // choose, so the field is left as it was.
                    if (this.tglGDIFontUnderline.IsChecked.HasValue)
                    {
                        zModel.IsUnderLine = this.tglGDIFontUnderline.IsChecked.Equals(true);
                    }

                    if (this.tglGDIFontStrikethrough.IsChecked.HasValue)
                    {
                        zModel.IsStrikethrough = this.tglGDIFontStrikethrough.IsChecked.Equals(true);
                    }

                    if (this.tglGDIFontLineFeed.IsChecked.HasValue)
                    {
                        zModel.IsLineFeed = this.tglGDIFontLineFeed.IsChecked.Equals(true);
                    }

                    // The text is empty when pitches differed at load and nothing was typed;
                    // DotValue is stored in dots, not in the display unit.
                    if (this.spnGDILineFeedPitch.Text != string.Empty)
                    {
                        zModel.LineFeedPitch = this.spnGDILineFeedPitch.DotValue;
                    }

                    if (this.spnGDILineFeedCharLength.Text != string.Empty)
                    {
                        zModel.LineFeedCharLength = this.spnGDILineFeedCharLength.DotValue;
                    }

                    if (this.spnGDIAngle.Text != string.Empty)
                    {
                        // The cast to int drops any fractional part of the angle.
                        zModel.Angle = (int)this.spnGDIAngle.Value;
                    }

                    // Written without any check, so when bold or italic differed at load and no
                    // font was chosen, every item receives false.
                    zModel.IsBold = this.m_bIsBold;
                    zModel.IsItalic = this.m_bIsItalic;

                    // Compatibility is written only when the checkbox was toggled after loading,
                    // so items with mixed modes keep their own values otherwise.
                    if (this.m_bIsSetMLPROCompatibilityAfterWindowLoad == true)
                    {
                        zModel.IsCompatibility = this.m_bIsMLPROCompatibility;
                    }

                    // The chooser's LOGFONT is applied only after a chooser call ended with OK.
                    if (this.m_bIsSetChooseFont == true)
                    {
                        zModel.SetDialogLogFont(this.editFont);
                    }
                }
            }

            // Setting DialogResult closes the modal window and reports success to the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// 画面初期表示時に呼ばれる
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // With a missing or empty list the controls keep their defaults and editFont stays a
            // default struct.
            var zList = this.DataContext as List<WindowsFontGDISettings>;
            if (zList != null && zList.Count > 0)
            {
                // Each Exists call compares every item with the first one, and any mismatch blanks
                // the field; for example heights 10, 10 and 12 leave the height box empty.
                if (zList.Exists(oElement => zList[0].FontName != oElement.FontName))
                {
                    this.lblGDISetFontName.Content = string.Empty;
                }
                else
                {
                    this.lblGDISetFontName.Content = zList[0].FontName.Clone() as string;
                }

                if (zList.Exists(oElement => zList[0].FontHeight != oElement.FontHeight))
                {
                    this.cmbGDIFontHeight.Text = string.Empty;
                }
                else
                {
                    this.cmbGDIFontHeight.Text = zList[0].FontHeight.ToString();
                }

                if (zList.Exists(oElement => zList[0].FontWidth != oElement.FontWidth))
                {
                    this.cmbGDIFontWidth.Text = string.Empty;
                }
                else
                {
                    // The automatic flag is read only when all widths match; OK stores 0 as the
                    // width of automatic items.
                    if (zList[0].IsAutoFontWidth)
                    {
                        this.cmbGDIFontWidth.Text = this.m_sFontWItemAuto;
                    }
                    else
                    {
                        this.cmbGDIFontWidth.Text = zList[0].FontWidth.ToString();
                    }
                }

                // A null value puts a toggle into its indeterminate state, which OK treats as
                // "leave unchanged".
                this.tglGDIFontUnderline.IsChecked = zList.Exists(oElement => zList[0].IsUnderLine != oElement.IsUnderLine) ? (bool?)null : zList[0].IsUnderLine;
                this.tglGDIFontStrikethrough.IsChecked = zList.Exists(oElement => zList[0].IsStrikethrough != oElement.IsStrikethrough) ? (bool?)null : zList[0].IsStrikethrough;
                this.tglGDIFontLineFeed.IsChecked = zList.Exists(oElement => zList[0].IsLineFeed != oElement.IsLineFeed) ? (bool?)null : zList[0].IsLineFeed;
                if (zList.Exists(oElement => zList[0].LineFeedPitch != oElement.LineFeedPitch))
                {
                    // Mixed pitches: allowing null input with -1 as the null value lets the
                    // spinner show blank text, and OK skips the field because the text is empty.
                    this.spnGDILineFeedPitch.AllowNullInput = true;
                    this.spnGDILineFeedPitch.NullValue = -1;
                    this.spnGDILineFeedPitch.NullText = "";
                    this.spnGDILineFeedPitch.EditValue = -1;
                    this.spnGDILineFeedPitch.Text = string.Empty;
                }
                else
                {
                    // Matching pitches: null input is turned off and the value is set in dots,
                    // which the spinner shows in the chosen unit.
                    this.spnGDILineFeedPitch.AllowNullInput = false;
                    this.spnGDILineFeedPitch.DotValue = zList[0].LineFeedPitch;
                }
                if (zList.Exists(oElement => zList[0].LineFeedCharLength != oElement.LineFeedCharLength))
                {
                    // Works like the pitch spinner: blank when values differ, otherwise set in
                    // dots.
                    this.spnGDILineFeedCharLength.AllowNullInput = true;
                    this.spnGDILineFeedCharLength.NullValue = -1;
                    this.spnGDILineFeedCharLength.NullText = "";
                    this.spnGDILineFeedCharLength.EditValue = -1;
                    this.spnGDILineFeedCharLength.Text = string.Empty;
                }
                else
                {
                    this.spnGDILineFeedCharLength.AllowNullInput = false;
                    this.spnGDILineFeedCharLength.DotValue = zList[0].LineFeedCharLength;
                }
                if (zList.Exists(oElement => zList[0].Angle != oElement.Angle))
                {
                    // The angle spinner is blanked in the same way when items differ, otherwise
                    // set directly.
                    this.spnGDIAngle.AllowNullInput = true;
                    this.spnGDIAngle.NullValue = -1;
                    this.spnGDIAngle.NullText = "";
                    this.spnGDIAngle.EditValue = -1;
                    this.spnGDIAngle.Text = string.Empty;
                }
                else
                {
                    this.spnGDIAngle.AllowNullInput = false;
                    this.spnGDIAngle.Value = zList[0].Angle;
                }

                // Bold and italic have no indeterminate state; a mixed value becomes false.
                if (zList.Exists(oElement => zList[0].IsBold != oElement.IsBold))
                {
                    this.m_bIsBold = false;
                }
                else
                {
                    this.m_bIsBold = zList[0].IsBold;
                }

                if (zList.Exists(oElement => zList[0].IsItalic != oElement.IsItalic))
                {
                    this.m_bIsItalic = false;
                }
                else
                {
                    this.m_bIsItalic = zList[0].IsItalic;
                }

                // A mixed compatibility mode becomes false; the checkbox itself is only set later,
                // in UpdateEnable.
                if (zList.Exists(oElement => zList[0].IsCompatibility != oElement.IsCompatibility))
                {
                    this.m_bIsMLPROCompatibility = false;
                }
                else
                {
                    this.m_bIsMLPROCompatibility = zList[0].IsCompatibility;
                }

                this.ShowMLPROCompatibilityWarningButton(this.m_bIsMLPROCompatibility);
                this.ShowMLPROCompatibilityPrintSize(this.m_bIsMLPROCompatibility);

                // Built from the first item only, even when the items differ.
                this.editFont = CreateLogFont(zList[0]);
            }

            // Must run before m_bWindowLoadCompleted is set, so that checking the box from the
            // loaded value neither shows the warning nor counts as a user change.
            this.UpdateEnable();
            this.UpdatePrintSizeLabel();
            this.m_bWindowLoadCompleted = true;
        }

        /// <summary>
        /// 「フォント名」ボタンがクリックされたとき、フォント選択ダイアログを表示する
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void btnSetFontFamily_Click(object sender, RoutedEventArgs e)
        {
            string sError;
            // Both checks run first because SetChooseFontParam parses the height text.
            if (!this.Validate(out sError))
            {
                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, @"#AppName#");
                return;
            }

            //フォントサイズに小数点以下の値は、四捨五入せず、切り捨て表示する。
            if (!this.ValidateFontSize(out sError))
            {
                // The user can confirm with OK, in which case the value is truncated later, or
                // stop with Cancel.
                if (MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OKCancel, null, @"#AppName#") == System.Windows.MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // Both pointers start at zero so the finally block can free them on every path;
            // Marshal.FreeHGlobal ignores IntPtr.Zero.
            IntPtr pLogFontBuffer = IntPtr.Zero;
            IntPtr pChooseFontBuffer = IntPtr.Zero;
            try
            {
                //for dialog.

                this.SetChooseFontParam();
                // A copy is used so the unmanaged buffer does not start from the same struct value
                // that is kept in editFont.
                var logFont = FontService.CloneLogFont(this.editFont);

                // The window handle becomes the chooser's owner, so the dialog is modal to this
                // window.
                var window = Window.GetWindow(this);
                var helper = new WindowInteropHelper(window);
                var handle = helper.Handle;

                //null init pointer.
                pLogFontBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(logFont));
                //Create buffer for getting logfont
                Marshal.StructureToPtr(logFont, pLogFontBuffer, false);

                CHOOSEFONT cf = new CHOOSEFONT();
                cf.hwndOwner = handle;
                cf.lStructSize = Marshal.SizeOf(typeof(CHOOSEFONT));
                cf.Flags = 0x41; // CF_SCREENFONTS | CF_INITTOLOGFONTSTRUCT
                // The chooser reads its starting font from this unmanaged buffer and writes the
                // selection back into it.
                cf.lpLogFont = pLogFontBuffer;

                // CHOOSEFONT is copied to unmanaged memory as well, so that the dialog's changes
                // can be read back with PtrToStructure.
                pChooseFontBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(cf));
                Marshal.StructureToPtr(cf, pChooseFontBuffer, false);

                // Returns true only when the user confirms with OK.
                bool ret = Comdlg32.ChooseFont(pChooseFontBuffer);

                if (pChooseFontBuffer == IntPtr.Zero)
                {
                    return;
                }


                if (ret)
                {
                    CHOOSEFONT chooseFont = (CHOOSEFONT)Marshal.PtrToStructure(pChooseFontBuffer, typeof(CHOOSEFONT));
                    GDI32.LOGFONT retFont = (GDI32.LOGFONT)Marshal.PtrToStructure(chooseFont.lpLogFont, typeof(GDI32.LOGFONT));

                    // Looks the returned face name up among the GDI fonts and, if found, shows the
                    // name from that list; otherwise the returned face name is shown.
                    var matchFontData = FontService.GetAllGDIFonts().Where(f => f.LogFont.elfLogFont.lfFaceName == retFont.lfFaceName).Select(f => f.LogFont.elfLogFont.lfFaceName).FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(matchFontData))
                    {
                        this.lblGDISetFontName.Content = matchFontData;
                    }
                    else
                    {
                        this.lblGDISetFontName.Content = retFont.lfFaceName.Clone() as string;
                    }

                    // FontWeights.Bold corresponds to weight 700, so 700 or more counts as bold; a
                    // weight of 600 does not.
                    this.m_bIsBold = (int)retFont.lfWeight >= FontWeights.Bold.ToOpenTypeWeight();
                    this.m_bIsItalic = retFont.lfItalic;

                    // An lfHeight of 0 leaves the height text unchanged; otherwise it is converted
                    // to points, rounded and capped at 1638 to stay inside the range that Validate
                    // accepts.
                    if (retFont.lfHeight != 0)
                    {
                        double fontHeight = Math.Round(FontService.ToPointGDI(retFont.lfHeight, false));
                        if (fontHeight > 1638d)
                        {
                            fontHeight = 1638d;
                        }
                        this.cmbGDIFontHeight.Text = ((int)fontHeight).ToString();
                    }

                    //comboboxにはフォントサイズ(小数点付き)
                    if (!string.IsNullOrEmpty(cmbGDIFontWidth.Text) && this.cmbGDIFontWidth.Text != m_sFontWItemAuto)
                    {
                        double dFontWidth = 0;
                        // A width whose first decimal digit is not zero, such as "10.5", is
                        // replaced by the automatic entry; "10" is kept.
                        if (double.TryParse(cmbGDIFontWidth.Text, out dFontWidth) && ((long)(dFontWidth * 10) % 10L) != 0L)
                        { 
                            this.cmbGDIFontWidth.Text = this.m_sFontWItemAuto; 
                        }
                    }
                    m_bIsSetChooseFont = true; 

                    // Saved for the next chooser call and for OK.
                    editFont = FontService.CloneLogFont(retFont);
                }

                // Returning here still runs the finally block, which frees both buffers.
                return;

            }
            catch (Exception ex)
            {
                // ReSharper disable once RedundantArgumentName
                this.HandleException(ex, bShowMessage: true);
                return;
            }
            finally
            {
                // Runs on success, on cancel and on exception, so neither unmanaged buffer
                // outlives this call.
                Marshal.FreeHGlobal(pChooseFontBuffer);
                Marshal.FreeHGlobal(pLogFontBuffer);
            }
        }

        /// <summary>
        /// LOGFONT構造体に設定を行う
        /// </summary>
        /// <param name="oWindowsFontGDISettings">ウィンドウズフォント値</param>
        /// <returns>LOGFONT</returns>
        private GDI32.LOGFONT CreateLogFont(WindowsFontGDISettings oWindowsFontGDISettings)
        {
            // Maps the item's integer fields to the LOGFONT enum types, and treats a value of 1 as
            // true for italic, underline and strikeout. A blank face name falls back to the label
            // text, which can itself be empty when items differ.
            var logFont = new GDI32.LOGFONT
            {
                lfHeight = oWindowsFontGDISettings.LFHeight,
                lfWidth = oWindowsFontGDISettings.LFWidth,
                lfEscapement = oWindowsFontGDISettings.LFEscapement,
                lfOrientation = oWindowsFontGDISettings.LFOrientation,
                lfWeight = (GDI32.FontWeight)oWindowsFontGDISettings.LFWeight,
                lfItalic = oWindowsFontGDISettings.LFItalic == 1,
                lfUnderline = oWindowsFontGDISettings.LFUnderline == 1,
                lfStrikeOut = oWindowsFontGDISettings.LFStrikeOut == 1,
                lfCharSet = (GDI32.LogFontCharSet)oWindowsFontGDISettings.LFCharSet,
                lfOutPrecision = (GDI32.FontPrecision)oWindowsFontGDISettings.LFOutPrecision,
                lfClipPrecision = (GDI32.FontClipPrecision)oWindowsFontGDISettings.LFClipPrecision,
                lfQuality = (GDI32.FontQuality)oWindowsFontGDISettings.LFQuality,
                lfPitchAndFamily = (GDI32.FontPitchAndFamily)oWindowsFontGDISettings.LFPitchAndFamily,
                lfFaceName = string.IsNullOrWhiteSpace(oWindowsFontGDISettings.LFFaceName) ? lblGDISetFontName.Content as string : oWindowsFontGDISettings.LFFaceName,
            };

            return logFont;
        }

        /// <summary>
        /// 選択ダイアログ用の変数をセットする。
        /// </summary>
        private void SetChooseFontParam()
        {
            double newHeight;
            if (!string.IsNullOrEmpty(this.cmbGDIFontHeight.Text) && double.TryParse(this.cmbGDIFontHeight.Text, out newHeight))
            {
                // Unlike OK, this stores a positive lfHeight; it uses the same half-up rounding by
                // adding 0.5 and truncating.
                this.editFont.lfHeight = (int)(FontService.ToDotGDI(newHeight, false) + 0.5);
            }

            // Indeterminate (null) toggles become false in the LOGFONT given to the chooser.
            this.editFont.lfUnderline = this.tglGDIFontUnderline.IsChecked == true;
            this.editFont.lfStrikeOut = this.tglGDIFontStrikethrough.IsChecked == true;
        }

        /// <summary>
        /// ボタンヘルプがクリックされた時、ヘルプメニュー被さないを表示
        /// </summary>
        /// <param name="sender">イベント生成元</param>
        /// <param name="e">イベント引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure while opening help is passed to HandleException, which shows a
                // message.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // ReSharper disable once RedundantArgumentName
                this.HandleException(ex, bShowMessage: true);
            }
        }

        #endregion イベントハンドラ

    }
}
