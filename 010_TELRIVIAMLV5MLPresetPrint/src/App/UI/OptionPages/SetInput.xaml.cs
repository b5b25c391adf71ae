/*
 * Option page for input settings. The constructor fills the matching-preference and
 * numeric-key-action dropdowns from their enums, and the DataContext supplies an InputSettings
 * view model. The two numeric keypad pattern radio buttons are kept in step with its
 * NumericKeyPattern by hand: the value is shown in the buttons on Loaded and written back on
 * Checked.
 */
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.App.UI.OptionPages
{
    /// <summary>
    /// 入力設定ページビューです。
    /// </summary>
    public partial class SetInput : LingualUserControl
    {
        #region 構築/消滅
        public SetInput()
        {
            InitializeComponent();
            // The dropdown item lists are filled here in the constructor, right after
            // InitializeComponent has created the XAML elements.
            SetMatchingPreferenceDropdownItemsSource();
            SetNumericKeyActionDropdownItemsSource();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ビューモデル情報を取得します。
        /// </summary>
        public TELRIVIA.MLV5.MLPresetPrint.App.Data.InputSettings ViewModel
        {
            // Returns null when DataContext is unset or is not an InputSettings; the handlers
            // below then do nothing.
            get { return DataContext as TELRIVIA.MLV5.MLPresetPrint.App.Data.InputSettings; }
            set { DataContext = value; }
        }

        /// <summary>
        /// オプションページ選択領域に表示する文字列を取得します。
        /// </summary>
        public string OptionPageSelectorContent
        {
            get { return GetString("OptionPage.SelectorContent"); }
        }

        /// <summary>
        /// オプションページガイド領域に表示するべき文字列を取得します。
        /// </summary>
        public string OptionPageGuideText
        {
            get { return GetString("OptionPage.GuideText"); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 入力値の検証を行います。
        /// </summary>
        /// <returns>[True]異常なし/[False]異常あり</returns>
        public bool DoValidate()
        {
            // No checks are made, so this page always reports its input as valid.
            return true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// マッチモードのドロップダウン項目を作ります。
        /// </summary>
        private void SetMatchingPreferenceDropdownItemsSource()
        {
            this.drpMatchingPreference.ItemsSource = TELRIVIA.MLV5.Common.Preset.DisplayStringAttributePreset.CreateComboBoxEditItemsForEnum(typeof(TELRIVIA.MLV5.Common.Preset.EnumMatchingPreference));
        }

        /// <summary>
        /// 数値キーパッド設定のドロップダウン項目を作ります。
        /// </summary>
        private void SetNumericKeyActionDropdownItemsSource()
        {
            this.drpNumericKeyAction.ItemsSource = TELRIVIA.MLV5.Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(TELRIVIA.MLV5.Common.App.EnumNumericKeyAction));
        }
        #endregion

        #region RadioButton_Checked
        /// <summary>
        /// ラジオボタンで数値キーパッドのパターンを保存します
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        private void RadioButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checked events raised before a view model is attached are ignored.
            if (ViewModel == null)
            {
                return;
            }

            // The two ifs compare sender with each named radio button, so a Checked event from any
            // other control changes nothing.
            if (sender == this.rbNumericKeyPatternCalculator)
            {
                ViewModel.NumericKeyPattern = EnumNumericKeyPattern.Calculator;
            }
            if (sender == this.rbNumericKeyPatternTelephone)
            {
                ViewModel.NumericKeyPattern = EnumNumericKeyPattern.Telephone;
            }
        }

        /// <summary>
        /// 数値キーパッド設定の状態を表示更新。
        /// </summary>
        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // Only Calculator and Telephone select a button; any other pattern value leaves both
            // radio buttons as they were. Setting IsChecked on an unchecked button raises Checked,
            // which writes the same pattern back through RadioButton_Checked.
            if (ViewModel.NumericKeyPattern == EnumNumericKeyPattern.Calculator)
            {
                this.rbNumericKeyPatternCalculator.IsChecked = true;

            }
            else if (ViewModel.NumericKeyPattern == EnumNumericKeyPattern.Telephone)
            {
                this.rbNumericKeyPatternTelephone.IsChecked = true;
            }
        }
        #endregion
    }
}
