/*
 * Lets the user choose where an input table or field is shown and passes font editing to a nested
 * SetInputFont control. It reads an EditDisplaySettings object from its DataContext, and whenever
 * the DataContext changes it hands that object's InputFontSettings to the nested control. The host
 * sets IsRow, IsNameDisplay, NameDisplayPos and IsTableDisplay from outside; only this class can
 * read them. ShowMessageBox runs the overlap question and then the nested font check, and returns
 * true when the caller should stop. ClearAllBinding detaches the bindings of the position controls
 * and of the font control's IsEnabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetEditDisplayLayout.xaml の相互作用ロジック
    /// </summary>
    public partial class SetEditDisplayLayout : LingualUserControl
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
            /// ReSouceKy定義クラス
            /// </summary>
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const String Q_OverlapDisp = "MessageBoxText.Q_OverlapDisp";
                }
            }
        }

        #endregion

        #region Constracter
        public SetEditDisplayLayout()
        {
            InitializeComponent();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Backed by IsRowProperty, so a host can bind it; it is false unless set. Only
        /// ShowMessageBox reads it, and a row layout skips the overlap question there.
        /// </summary>
        public bool IsRow
        {
            private get { return (bool)GetValue(IsRowProperty); }
            set { SetValue(IsRowProperty, value); }
        }
        private bool m_bIsNameDisplay = false;        
        /// <summary>
        /// Plain field-backed property, so it cannot be a binding target; the host must assign it
        /// before ShowMessageBox runs. It defaults to false, which also skips the overlap question.
        /// </summary>
        public bool IsNameDisplay
        {
            private get { return m_bIsNameDisplay; }
            set
            {
                if (value != m_bIsNameDisplay)
                {
                    m_bIsNameDisplay = value;
                }
            }
        }
        private EnumNameDisplayPos m_eNameDisplayPos = EnumNameDisplayPos.Top;        
        /// <summary>
        /// Compared with EditDisplaySettings.DisplayPos in the overlap check; it starts at Top.
        /// </summary>
        public EnumNameDisplayPos NameDisplayPos
        {
            private get { return m_eNameDisplayPos; }
            set
            {
                if (value != m_eNameDisplayPos)
                {
                    m_eNameDisplayPos = value;
                }
            }
        }
        private bool m_bIsTableDisplay = false;        
        /// <summary>
        /// Read only by ShowgrpPosiHeader, which runs on Loaded, so it must be set before the
        /// control loads for the group header to match.
        /// </summary>
        public bool IsTableDisplay
        {
            private get { return m_bIsTableDisplay; }
            set
            {
                if (value != m_bIsTableDisplay)
                {
                    m_bIsTableDisplay = value;
                }
            }
        }

        /// <summary>
        /// DataContext(EditDisplaySettings)を取得します
        /// </summary>        
        private EditDisplaySettings MyData
        {
            get
            {
                // Evaluates to null when the DataContext is not an EditDisplaySettings; the Loaded
                // and DataContextChanged handlers guard against that case.
                return (this.DataContext as EditDisplaySettings);
            }
        }
        #endregion

        #region Public Method        
        /// <summary>
        /// Returns true when a question was cancelled or the font control raised a warning, meaning
        /// the caller should not continue; false means everything passed. The checks run in a fixed
        /// order, and the first one that returns true ends the method.
        /// </summary>
        public bool ShowMessageBox()
        {
            EditDisplaySettings oDisplaySettings = MyData;

            // With the field-inside display, the method returns false at once, so neither the
            // overlap question nor the nested font check runs.
            if (oDisplaySettings.IsFieldInsideDisplay)
            {//入力フィールド内に表示する場合
                return false;
            }

            // The overlap question is only relevant when this is not a row layout and the item
            // name table is shown.
            if (false == IsRow && true == IsNameDisplay)
            {//行で無い且つ項目名Tableが表示する場合

                if (Library.IsOverlapDisplayPositionOfNameAndEdit(NameDisplayPos, oDisplaySettings.DisplayPos))
                {//項目名Tableと入力Tableの表示位置が重なる場合

                    // OKCancel with Cancel as the default result, so any answer other than OK,
                    // including closing the box, counts as a cancel.
                    if (MessageBoxResult.OK != MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_OverlapDisp), MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#"))
                    {//Cancel選択
                        return true;
                    }
                }
            }
            // Only reached when no overlap was reported or the user confirmed with OK; the nested
            // control shows its own warning and returns true if the font is invalid.
            if (this.SetInputFont.ShowMessageBox())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each ClearBinding runs only after IsDataBound confirms a binding exists on that
        /// property. For SetInputFont, only its IsEnabled binding is cleared here; the bindings
        /// inside it are left to its own ClearAllBinding.
        /// </summary>
        public void ClearAllBinding()
        {
            if (System.Windows.Data.BindingOperations.IsDataBound(chkIsFieldInsideDisplay, CheckBoxBase.IsCheckedProperty))
            {//【IsFieldInsideDisplay】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(chkIsFieldInsideDisplay, CheckBoxBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(grdDisplayPos, Control.IsEnabledProperty))
            {//【grdDisplayPos】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(grdDisplayPos, Control.IsEnabledProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(rdoDisplayPosTop, RadioButtonBase.IsCheckedProperty))
            {//【rdoDisplayPosTop】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(rdoDisplayPosTop, RadioButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(rdoDisplayPosLeft, RadioButtonBase.IsCheckedProperty))
            {//【rdoDisplayPosLeft】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(rdoDisplayPosLeft, RadioButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(rdoDisplayPosRight, RadioButtonBase.IsCheckedProperty))
            {//【rdoDisplayPosRight】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(rdoDisplayPosRight, RadioButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(rdoDisplayPosBottom, RadioButtonBase.IsCheckedProperty))
            {//【rdoDisplayPosBottom】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(rdoDisplayPosBottom, RadioButtonBase.IsCheckedProperty);
            }
            if (System.Windows.Data.BindingOperations.IsDataBound(this.SetInputFont, Control.IsEnabledProperty))
            {//【SetInputFont】へのバインドチェック
                System.Windows.Data.BindingOperations.ClearBinding(this.SetInputFont, Control.IsEnabledProperty);
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Registered with a default of false, which is the value IsRow returns until a host sets
        /// or binds it.
        /// </summary>
        public static readonly DependencyProperty IsRowProperty =
            DependencyProperty.Register("IsRow", typeof(bool), typeof(SetEditDisplayLayout), new PropertyMetadata(false));

        /// <summary>
        /// Chooses between the table-position and edit-position header texts by IsTableDisplay and
        /// looks the text up through GetString.
        /// </summary>
        private void ShowgrpPosiHeader()
        {
            if (this.IsTableDisplay == true)
            {
                const String ResourceKey = "TablePosi.Header";
                this.grpPosi.Header = GetString(ResourceKey);
            }
            else
            {
                const String ResourceKey = "EditPosi.Header";
                this.grpPosi.Header = GetString(ResourceKey);
            }
        }
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            EditDisplaySettings oEditDisplaySettings = MyData;
            // Without EditDisplaySettings data, the header keeps whatever the XAML gave it.
            if (oEditDisplaySettings == null)
            {
                return;
            }

            this.ShowgrpPosiHeader();
        }
        /// <summary>
        /// Setting the child's DataContext explicitly overrides the inherited EditDisplaySettings,
        /// so the font control works on the InputFontSettings sub-object instead.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EditDisplaySettings oEditDisplaySettings = MyData;
            // When the new DataContext is not EditDisplaySettings, the child keeps the last
            // InputFontSettings it was given.
            if (oEditDisplaySettings == null)
            {
                return;
            }

            this.SetInputFont.DataContext = oEditDisplaySettings.InputFontSettings;
        }
        #endregion
    }
}
