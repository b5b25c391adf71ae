/*
 * Code-behind for a WPF display-settings dialog. The constructor configures the two grid-interval
 * spinners and the combo box item lists from the design manager's current coordinate unit, dot
 * density, device type and the caller's flag. The OK handler runs Validate, which re-reads the
 * same unit settings, checks the grid intervals and the character count in a fixed order, and
 * stops at the first failure. Only when every enabled check passes is DialogResult set; otherwise
 * a warning is shown and the dialog stays open. The help handler opens help and passes any
 * exception to the base class handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    /// <summary>
    /// 表示設定ダイアログのクラスです
    /// </summary>
    public partial class SetDisplayItem
    {
        /// <summary>
        /// Holds the resource keys that are passed to GetString to build the validation messages.
        /// </summary>
        private class Const
        {
            public Const() { }
            internal struct ValidateMessage
            {
                internal const string GridIntervalVertical = "GridIntervalVertical.ValidateMessage";
                /// <summary>
                /// This key is also used for the character count check in Validate, so that check
                /// reports the horizontal interval message.
                /// </summary>
                internal const string GridIntervalHorizontal = "GridIntervalHorizontal.ValidateMessage";
            }
        }

        #region フィールド

        /// <summary>
        /// 単位変換クラスのインスタンス
        /// </summary>
        private TELRIVIA.MLV5.Common.Converters.UnitConverter m_oConverter =
            new TELRIVIA.MLV5.Common.Converters.UnitConverter();

        /// <summary>
        /// パラメータ
        /// </summary>
        private TELRIVIA.MLV5.Common.Converters.UnitConverter.ConvertParam m_oParameter =
            new TELRIVIA.MLV5.Common.Converters.UnitConverter.ConvertParam();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// SetDisplayItem画面のコンストラクタです
        /// </summary>
        /// <param name="HasOutDesignObjects">印字可能領域外の画像があるか(true:ある、false:ない)</param>
        public SetDisplayItem(bool HasOutDesignObjects)
        {
            this.InitializeComponent();

            // Reads the title from the dialog's string resources instead of the XAML.
            this.Title = this.GetString("Window.Title");

            // One label string is built and shared by both spinners, so both always show the same
            // unit.
            var sUnit = "(" + TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnitString + ")";
            this.lblVerticalUnit.Content = sUnit;
            this.lblHorizontalUnit.Content = sUnit;

            //グリッド線表示間隔の単位設定
            var eUnit = TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnit;

            // The dot density scales the spinner limits below.
            var dDensity = TELRIVIA.MLV5.MLDesign.Manager.Design.DotDensity;

            this.spnGridIntervalVertical.CoordinateUnit = eUnit;
            this.spnGridIntervalVertical.Density = dDensity;
            this.spnGridIntervalVertical.IsDotMinMaxEnabled = true;
            // The limits are given in dots and truncated by the int cast. For example, density 8
            // gives a minimum of 4 and a maximum of 800, while density 3 gives a minimum of 1,
            // because 1.5 is truncated.
            this.spnGridIntervalVertical.DotMinValue = (int)(0.5 * dDensity);
            this.spnGridIntervalVertical.DotMaxValue = (int)(100 * dDensity);

            // The horizontal spinner gets exactly the same unit, density and limits as the
            // vertical one.
            this.spnGridIntervalHorizontal.CoordinateUnit = eUnit;
            this.spnGridIntervalHorizontal.Density = dDensity;
            this.spnGridIntervalHorizontal.IsDotMinMaxEnabled = true;
            this.spnGridIntervalHorizontal.DotMinValue = (int)(0.5 * dDensity);
            this.spnGridIntervalHorizontal.DotMaxValue = (int)(100 * dDensity);

            // For the HT device type, the outside-printable-area setting and the separator above
            // it are hidden.
            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.HT)
            {
                this.lowerSeparator.Visibility = Visibility.Collapsed;
                this.grdOutsidePallete.Visibility = Visibility.Collapsed;
            }

            // The lists are assigned through dependency properties so that XAML bindings to them
            // update.
            this.RangeItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
                typeof(EnumDisplayRangeType));

            this.OutsidePalleteVisibilityItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(
                typeof(EnumOutsidePaletteVisibility));

            // The Collapsed choice is enabled only when HasOutDesignObjects is false. When images
            // outside the printable area exist, that item cannot be picked.
            LibUI.SetIsEnabledItemSource(this.OutsidePalleteVisibilityItems, EnumOutsidePaletteVisibility.Collapsed, !HasOutDesignObjects);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 印字範囲ComboBoxのItems
        /// </summary>
        public System.Collections.Generic.List<ComboBoxEditItem> RangeItems
        {
            // The cast returns null until the constructor assigns a list, because the registered
            // default is null.
            get { return (System.Collections.Generic.List<ComboBoxEditItem>)this.GetValue(RangeItemsProperty); }
            // The setter is private, so only this class can replace a list; in this code that is
            // the constructor.
            private set
            {
                this.SetValue(RangeItemsProperty, value);
            }
        }
        public static readonly DependencyProperty RangeItemsProperty = DependencyProperty.Register(
            "RangeItems", typeof(System.Collections.Generic.List<ComboBoxEditItem>),
            typeof(SetDisplayItem), new PropertyMetadata(null));

        /// <summary>
        /// 印字可能領域外の画像の描画設定ComboBoxのItems
        /// </summary>
        public System.Collections.Generic.List<ComboBoxEditItem> OutsidePalleteVisibilityItems
        {
            get { return (System.Collections.Generic.List<ComboBoxEditItem>)this.GetValue(OutsidePalleteVisibilityItemsProperty); }
            private set
            {
                this.SetValue(OutsidePalleteVisibilityItemsProperty, value);
            }
        }
        public static readonly DependencyProperty OutsidePalleteVisibilityItemsProperty = DependencyProperty.Register(
            "OutsidePalleteVisibilityItems", typeof(System.Collections.Generic.List<ComboBoxEditItem>),
            typeof(SetDisplayItem), new PropertyMetadata(null));
        #endregion

        #region メソッド

        /// <summary>
        /// 入力値のチェックを行います
        /// </summary>
        /// <param name="sMessage">エラーメッセージ</param>
        /// <returns>チェック結果(true：成功、false：失敗)</returns>
        private bool Validate(out string sMessage)
        {
            //現在の単位系を設定
            this.m_oParameter.BaseUnit = EnumCoordinateUnit.Dot;
            // The unit and density are read again on each call, so the converted bounds follow the
            // current design settings rather than the values seen at construction.
            this.m_oParameter.Unit = TELRIVIA.MLV5.MLDesign.Manager.Design.CoordinateUnit;
            this.m_oParameter.Density = TELRIVIA.MLV5.MLDesign.Manager.Design.DotDensity;

            //●グリッド線間隔(縦)入力値チェック
            if (this.chkGridVisibility.IsChecked.Equals(true))
            {
                // The fixed bounds 0.5 and 100 are run through the unit converter with the
                // parameters above, then passed as the minimum and maximum.
                var data1 = this.m_oConverter.Convert(0.5m,
                    typeof(decimal), this.m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                var data2 = this.m_oConverter.Convert(100m,
                    typeof(decimal), this.m_oParameter, System.Globalization.CultureInfo.CurrentCulture);

                // Any result other than OK fails, and ValidateNumber supplies the message through
                // sMessage.
                if (LibUI.ValidateNumber
                    (this.spnGridIntervalVertical.Value, null, null,
                    Convert.ToDecimal(data1), Convert.ToDecimal(data2),
                    this.GetString(Const.ValidateMessage.GridIntervalVertical),
                    out sMessage) != EnumValidateResult.OK)
                {
                    // The early return means only the first failing check is reported; later
                    // checks do not run.
                    return false;
                }
            }

            //●グリッド線間隔(横)入力値チェック
            if (this.chkGridVisibility.IsChecked.Equals(true))
            {
                var data1 = this.m_oConverter.Convert(0.5m,
                    typeof(decimal), this.m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                var data2 = this.m_oConverter.Convert(100m,
                    typeof(decimal), this.m_oParameter, System.Globalization.CultureInfo.CurrentCulture);

                if (LibUI.ValidateNumber(
                    this.spnGridIntervalHorizontal.Value, null, null,
                    Convert.ToDecimal(data1), Convert.ToDecimal(data2),
                    this.GetString(Const.ValidateMessage.GridIntervalHorizontal),
                    out sMessage) != EnumValidateResult.OK)
                {
                    return false;
                }
            }

            //●印字範囲(文字数)入力値チェック
            if (this.chkObjectName.IsChecked.Equals(true) &&
                (DisplayStringAttributeDesign.GetEnumValue(typeof(EnumDisplayRangeType), this.cmbRange.EditValue as string)).Equals(EnumDisplayRangeType.NumberOfText))
            {
                // The character count range of 1 to 128 is fixed and not unit-converted. It is
                // checked only when object names are shown and the range type is NumberOfText.
                var data1 = 1m;
                var data2 = 128m;

                if (LibUI.ValidateNumber(
                    this.dxespnNumber.Value, null, null,
                    Convert.ToDecimal(data1), Convert.ToDecimal(data2),
                    this.GetString(Const.ValidateMessage.GridIntervalHorizontal),
                    out sMessage) != EnumValidateResult.OK)
                {
                    return false;
                }
            }

            // Reached when every check passed or was skipped; the out parameter must still be
            // assigned.
            sMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            //入力値の妥当性の検証行う
            string sMessage;
            // On failure, a warning is shown and the method returns without setting DialogResult,
            // so the dialog stays open for correction.
            if (!this.Validate(out sMessage))
            {
                //エラー時にはエラーメッセージを表示し処理を終了
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            // Setting DialogResult closes a window opened with ShowDialog and reports true to the
            // caller.
            this.DialogResult = true;
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        ///  ThemedWindowBase_Loaded
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives the grid-visibility checkbox keyboard focus when the dialog first appears.
            this.chkGridVisibility.Focus();
        }

        /// <summary>
        /// 範囲 ComboBoxの EditValueChangedに対する処理を行います
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void cmbRange_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Only NumberOfText shows the character count panel. Any other value, or a value that is not a
            // string, collapses it.
            if (DisplayStringAttributeDesign.GetEnumValue(typeof(EnumDisplayRangeType), e.NewValue as string).Equals(EnumDisplayRangeType.NumberOfText))
            {
                this.stkChars.Visibility = Visibility.Visible;
            }
            else
            {
                this.stkChars.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ヘルプボタンのクリック時の処理を行います
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // An exception from showing help goes to HandleException instead of escaping the click
            // handler.
            try
            {
                //ヘルプファイルを表示する
                TELRIVIA.MLV5.MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (System.Exception oException)
            {
                //例外処理
                base.HandleException(oException, true);
            }
        }
        #endregion
    }
}
