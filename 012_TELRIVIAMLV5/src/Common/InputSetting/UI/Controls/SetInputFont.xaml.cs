/*
 * Edits an InputFontSettings object taken from the DataContext: font name, size, bold, italic,
 * underline, strikeout and direction. When the user changes the font name or toggles bold or
 * italic, the code looks up a matching typeface in WindowsFontTypeFaces and writes all of its name
 * and style fields back through SetFont. The font button copies the current values into a separate
 * MultiBindingInputFontSettings, edits that copy in the SetFont dialog and writes selected values
 * back afterwards. ShowMessageBox checks the font name and then the size, and ClearAllBinding
 * detaches the editor bindings. Three dependency properties, each true by default, control which
 * of the optional settings are shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetInputFont.xaml の相互作用ロジック
    /// </summary>
    public partial class SetInputFont : LingualUserControl
    {
        #region Const

        /// <summary>
        /// 定数定義クラス
        /// </summary>    
        private class Const
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Const() : base() { }

            /// <summary>
            /// フォントに関する数値定義
            /// </summary>
            public struct Font
            {
                /// <summary>
                /// フォントサイズの最小値です
                /// </summary>
                public const Int32 MinValue = 1;

                /// <summary>
                /// フォントサイズの最大値です
                /// </summary>
                public const Int32 MaxValue = 1638;
            }

            /// <summary>
            /// ReSouceKy定義クラス
            /// </summary>
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const String FontSize = "ItemName.FontSize";
                }
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Resource key for the warning shown when the current Win32 family name
                    /// matches no entry in the font name list.
                    /// </summary>
                    public const String W_FontNameNoSelectedError = "MessageBoxText.W_FontNameNoSelectedError";
                }
            }
        }

        #endregion

        #region Constracter

        public SetInputFont()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Defaults to true, as do IsShownStrikeOutSetting and IsShownDirectionSetting, so a host
        /// only sets these to hide a setting.
        /// </summary>
        public static readonly DependencyProperty IsShownUnderLineSettingProperty =
            DependencyProperty.Register("IsShownUnderLineSetting", typeof(Boolean), typeof(SetInputFont),
                                        new PropertyMetadata(true));
        public Boolean IsShownUnderLineSetting
        {
            get { return (Boolean)this.GetValue(IsShownUnderLineSettingProperty); }
            set { this.SetValue(IsShownUnderLineSettingProperty, value); }
        }

        public static readonly DependencyProperty IsShownStrikeOutSettingProperty =
            DependencyProperty.Register("IsShownStrikeOutSetting", typeof(Boolean), typeof(SetInputFont),
                                        new PropertyMetadata(true));
        public Boolean IsShownStrikeOutSetting
        {
            get { return (Boolean)this.GetValue(IsShownStrikeOutSettingProperty); }
            set { this.SetValue(IsShownStrikeOutSettingProperty, value); }
        }

        public static readonly DependencyProperty IsShownDirectionSettingProperty =
            DependencyProperty.Register("IsShownDirectionSetting", typeof(Boolean), typeof(SetInputFont),
                                        new PropertyMetadata(true));
        public Boolean IsShownDirectionSetting
        {
            get { return (Boolean)this.GetValue(IsShownDirectionSettingProperty); }
            set { this.SetValue(IsShownDirectionSettingProperty, value); }
        }

        /// <summary>
        /// DataContext(InputFontSettings)を取得します
        /// </summary>        
        private InputFontSettings MyData
        {
            get
            {
                // Evaluates to null when the DataContext is not InputFontSettings; the two change
                // handlers return early in that case.
                return (this.DataContext as InputFontSettings);
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Returns true after showing a warning and moving focus to the invalid editor, so the
        /// caller can stop; false means both checks passed. The font name is checked before the
        /// size, and the first failure ends the method.
        /// </summary>
        public bool ShowMessageBox()
        {
            // The name check runs only when ItemsSource is a sequence of ComboBoxEditItem; each
            // item's Tag holds a Win32 family name. For example, with items tagged FamilyA and
            // FamilyB and Win32FamilyName set to FamilyC, no Tag matches, the count is 0, which is
            // below 1, and the warning is shown.
            if ((null != this.drpFontName.ItemsSource) &&
                this.drpFontName.ItemsSource is System.Collections.Generic.IEnumerable<DevExpress.Xpf.Editors.ComboBoxEditItem> &&
                (this.drpFontName.ItemsSource as System.Collections.Generic.IEnumerable<DevExpress.Xpf.Editors.ComboBoxEditItem>).Where(oFont => oFont.Tag as String == MyData.Win32FamilyName).Count() < 1)
            {
                // A single OK button with no default result; the return value is ignored because
                // the outcome is always the same.
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FontNameNoSelectedError),
                                                    MessageBoxButton.OK,
                                                    null,
                                                    "#AppName#");
                this.drpFontName.Focus();
                return true;
            }

            // The size editor runs its own check and shows its own message; true means it has
            // already warned.
            if (this.cmbFontSize.ShowMessageBox())
            {
                this.cmbFontSize.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each ClearBinding runs only after IsDataBound confirms a binding exists on that
        /// property.
        /// </summary>
        public void ClearAllBinding()
        {
            if (System.Windows.Data.BindingOperations.IsDataBound(this.drpFontName, ComboBoxEditEx.SelectedValueProperty))
            {//【drpFontName】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.drpFontName, ComboBoxEditEx.SelectedValueProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.cmbFontSize, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty))
            {//【cmbFontSize】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.cmbFontSize, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.btnFontBold, ToggleButtonBase.IsCheckedProperty))
            {//【btnFontBold】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.btnFontBold, ToggleButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.btnFontItalic, ToggleButtonBase.IsCheckedProperty))
            {//【btnFontItalic】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.btnFontItalic, ToggleButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.btnFontUnderline, ToggleButtonBase.IsCheckedProperty))
            {//【btnFontUnderline】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.btnFontUnderline, ToggleButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.btnFontStrikeout, ToggleButtonBase.IsCheckedProperty))
            {//【btnFontStrikeout】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.btnFontStrikeout, ToggleButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.btnFontDirection, ToggleButtonBase.IsCheckedProperty))
            {//【btnFontDirection】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.btnFontDirection, ToggleButtonBase.IsCheckedProperty);
            }
        }

        #endregion

        #region Private Method

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (null == MyData)
            {
                return;
            }
        }
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (null == MyData)
            {
                return;
            }
        }

        private void drpFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes made while the control is loading, such as the initial binding
            // filling the list, are ignored so they do not rewrite the stored font.
            if (!this.IsLoaded)
            {
                return;
            }

            if (null == MyData)
            {
                return;
            }

            // Looks up the typeface for the current family with the current bold and italic flags;
            // if none is found, the stored font stays unchanged.
            TELRIVIA.MLV5.Common.App.Data.TypeFaceItem typeFaceImformation = App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(MyData.Win32FamilyName, MyData.IsBold, MyData.IsItalic, false);
            if (null != typeFaceImformation)
            {
                // Stores the resolved family, culture, style, weight, stretch and Win32 names in
                // one call, so all of these fields describe the same typeface.
                MyData.SetFont(typeFaceImformation.FontFamilyName,
                               typeFaceImformation.FontFamilyNameCulture,
                               typeFaceImformation.FontStyle,
                               typeFaceImformation.FontWeight,
                               typeFaceImformation.FontStretch,
                               typeFaceImformation.Win32FamilyName,
                               typeFaceImformation.Win32FamilyNameCulture,
                               true);
            }
        }

        /// <summary>
        /// SourceUpdated fires after a binding has written the toggle into MyData, so IsBold and
        /// IsItalic already hold the new values here. For example, turning bold on for a family
        /// makes the lookup ask for that family with bold true, and the weight of the resolved
        /// typeface is then stored.
        /// </summary>
        private void FontBoldItalic_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (null == MyData)
            {
                return;
            }

            TELRIVIA.MLV5.Common.App.Data.TypeFaceItem typeFaceImformation = App.Data.WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(MyData.Win32FamilyName, MyData.IsBold, MyData.IsItalic, false);
            if (null != typeFaceImformation)
            {
                MyData.SetFont(typeFaceImformation.FontFamilyName,
                               typeFaceImformation.FontFamilyNameCulture,
                               typeFaceImformation.FontStyle,
                               typeFaceImformation.FontWeight,
                               typeFaceImformation.FontStretch,
                               typeFaceImformation.Win32FamilyName,
                               typeFaceImformation.Win32FamilyNameCulture,
                               true);
            }
        }

        private void btnSetFont_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits this copy rather than MyData, so nothing reaches the bound settings
            // until the values are copied back below.
            Common.Input.Data.MultiBindingInputFontSettings oFontSettings = new Common.Input.Data.MultiBindingInputFontSettings()
            {
                FontName = MyData.FontName,
                FontStyle = MyData.FontStyle,
                Weight = MyData.Weight,
                Stretch = MyData.Stretch,
                Win32FamilyName = MyData.Win32FamilyName,
                Win32FamilyNameCulture = MyData.Win32FamilyNameCulture,
                FontSize = MyData.FontSize,
                IsStrikethrough = MyData.IsStrikethrough,
                IsUnderLine = MyData.IsUnderLine,
                IsVertical = MyData.IsVertical
            };

            SetFont oDlg = new SetFont()
            {
                DataContext = oFontSettings
            };
            // Gives the modal dialog the window that hosts this control as its owner.
            oDlg.Owner = Window.GetWindow(this);
            // Copies the visibility of the underline, strikeout and direction buttons to the
            // dialog, so the dialog offers the same options as this control.
            oDlg.SetInputFontMulti.btnFontUnderline.Visibility = this.btnFontUnderline.Visibility;
            oDlg.SetInputFontMulti.btnFontStrikeout.Visibility = this.btnFontStrikeout.Visibility;
            oDlg.SetInputFontMulti.btnFontDirection.Visibility = this.btnFontDirection.Visibility;
            var iDlgResult = oDlg.ShowDialog();
            if (iDlgResult == default)
            {
                MyData.SetFont(oFontSettings.FontName,
                               oFontSettings.FontNameCulture,
                               oFontSettings.FontStyle,
                               oFontSettings.Weight,
                               oFontSettings.Stretch,
                               oFontSettings.Win32FamilyName,
                               oFontSettings.Win32FamilyNameCulture,
                               true);
                // The copied-back fields are nullable; only those with a value overwrite MyData,
                // and a null leaves the current setting as it is.
                if (oFontSettings.FontSize.HasValue)
                {
                    MyData.FontSize = oFontSettings.FontSize.Value;
                }
                if (oFontSettings.IsStrikethrough.HasValue)
                {
                    MyData.IsStrikethrough = oFontSettings.IsStrikethrough.Value;
                }
                if (oFontSettings.IsUnderLine.HasValue)
                {
                    MyData.IsUnderLine = oFontSettings.IsUnderLine.Value;
                }
                if (oFontSettings.IsVertical.HasValue)
                {
                    MyData.IsVertical = oFontSettings.IsVertical.Value;
                }
            }
        }
        #endregion
    }
}
