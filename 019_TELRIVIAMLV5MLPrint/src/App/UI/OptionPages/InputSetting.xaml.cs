using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App.Data;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.MLPrint.App.UI.OptionPages
{
    /// <summary>
    /// オプション設定画面の「入力」画面
    /// </summary>
    public partial class InputSetting : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        // --------------------------------------------------
        // Constructors
        // --------------------------------------------------
        #region Constructors
        public InputSetting()
        {
            this.InitializeComponent();
        }
        #endregion

        // --------------------------------------------------
        // Properties
        // --------------------------------------------------
        #region Properties

        /// <summary>
        /// Gets or sets the input filter condition. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty FilterConditionProperty =
            DependencyProperty.Register("FilterCondition", typeof(EnumFilterCondition), typeof(InputSetting));

        /// <summary>
        /// Gets or sets the FilterCondition. This property just uses the FilterConditionProperty dependency property
        /// as its backing store.
        /// </summary>
        public EnumFilterCondition FilterCondition
        {
            get { return (EnumFilterCondition)this.GetValue(FilterConditionProperty); }
            set { this.SetValue(FilterConditionProperty, value); }
        }

        /// <summary>
        /// The item lists are filled only in Loaded and have private setters. The XAML reaches them
        /// by a RelativeSource binding to this control.
        /// </summary>
        public static readonly DependencyProperty FilterConditionItemsProperty =
            DependencyProperty.Register("FilterConditionItems", typeof(List<ComboBoxEditItem>), typeof(InputSetting));

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> FilterConditionItems
        {
            get { return (List<ComboBoxEditItem>)this.GetValue(FilterConditionItemsProperty); }
            private set { this.SetValue(FilterConditionItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the SortDataType. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty SortDataTypeProperty =
            DependencyProperty.Register("SortDataType", typeof(EnumCaptureDataType), typeof(InputSetting));

        /// <summary>
        /// Gets or sets the sort data type. This property just uses the SortDataTypeProperty dependency property
        /// as its backing store.
        /// </summary>
        public EnumCaptureDataType SortDataType
        {
            get { return (EnumCaptureDataType)this.GetValue(SortDataTypeProperty); }
            set { this.SetValue(SortDataTypeProperty, value); }
        }

        /// <summary>
        /// This follows the same pattern as FilterConditionItems, but the items are built with
        /// DisplayStringAttributeInput.
        /// </summary>
        public static readonly DependencyProperty SortDataTypeItemsProperty =
            DependencyProperty.Register("SortDataTypeItems", typeof(List<ComboBoxEditItem>), typeof(InputSetting));

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> SortDataTypeItems
        {
            get { return (List<ComboBoxEditItem>)this.GetValue(SortDataTypeItemsProperty); }
            private set { this.SetValue(SortDataTypeItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NumericKeyPattern.
        /// </summary>
        public EnumNumericKeyPattern NumericKeyPattern
        {
            // This is a plain property, not a dependency property, so bindings get no change
            // notice. The owner must set it before Loaded for the matching radio button to start
            // checked. Values other than Calculator and Telephone leave both buttons unchecked.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the numeric key action. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty NumericKeyActionProperty =
            DependencyProperty.Register("NumericKeyAction", typeof(EnumNumericKeyAction), typeof(InputSetting));

        /// <summary>
        /// Gets or sets the NumericKeyAction. This property just uses the NumericKeyActionProperty dependency property
        /// as its backing store.
        /// </summary>
        public EnumNumericKeyAction NumericKeyAction
        {
            get { return (EnumNumericKeyAction)this.GetValue(NumericKeyActionProperty); }
            set { this.SetValue(NumericKeyActionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NumericKeyActionItems. This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty NumericKeyActionItemsProperty =
            DependencyProperty.Register("NumericKeyActionItems", typeof(List<ComboBoxEditItem>), typeof(InputSetting));

        /// <summary>
        /// Gets or sets the NumericKeyActionItems. This property just uses the NumericKeyActionItemsProperty dependency property
        /// as its backing store.
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> NumericKeyActionItems
        {
            // The `as` cast returns null while the property is unset. Unlike the other item lists,
            // the setter is public.
            get { return this.GetValue(NumericKeyActionItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(NumericKeyActionItemsProperty, value); }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Loaded can fire again when the page is shown again, and each time new item lists replace
        /// the old ones. The radio state is set last, from the current NumericKeyPattern.
        /// </summary>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup comboboxes
            this.FilterConditionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumFilterCondition));

            this.SortDataTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumCaptureDataType));

            this.NumericKeyActionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumNumericKeyAction));

            // Set numeric keypad pattern indicator
            this.SetNumericKeyPattern();
        }

        /// <summary>
        /// テンキーパターン ラジオボタンのチェック時イベント
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is matched by reference against the named buttons. A radio button added
            // to the group needs its own branch here, or checking it changes nothing. Only Checked
            // is handled, because the shared GroupName unchecks the other button.
            if (sender == this.rbNumericKeyPatternCalculator)
            {
                this.NumericKeyPattern = EnumNumericKeyPattern.Calculator;
            }
            else if (sender == this.rbNumericKeyPatternTelephone)
            {
                this.NumericKeyPattern = EnumNumericKeyPattern.Telephone;
            }
        }

        #endregion

        // --------------------------------------------------
        // Private methods
        // --------------------------------------------------
        #region Private methods
        /// <summary>
        /// テンキーのパターン表示
        /// </summary>
        private void SetNumericKeyPattern()
        {
            // 電卓型
            if (NumericKeyPattern == EnumNumericKeyPattern.Calculator)
            {
                // Setting IsChecked raises Checked, which calls RadioButton_Checked and writes the
                // same value back.
                this.rbNumericKeyPatternCalculator.IsChecked = true;
            }
            else if (NumericKeyPattern == EnumNumericKeyPattern.Telephone)
            {
                this.rbNumericKeyPatternTelephone.IsChecked = true;
            }
        }
        #endregion
    }
}
