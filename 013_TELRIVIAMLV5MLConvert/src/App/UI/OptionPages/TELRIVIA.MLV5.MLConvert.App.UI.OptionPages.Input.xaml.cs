/*
 * Code-behind for the input settings page. Four read-only dependency properties expose
 * ComboBoxEditItem lists for the history save, print history, sequence history and error handling
 * choices, and the markup binds to them. The Loaded handler fills every list from its enum through
 * DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum. It first returns early when the
 * DataContext is not an InputParam or when the page runs in the designer, and in both cases the
 * lists stay unset.
 */
namespace TELRIVIA.MLV5.MLConvert.App.UI.OptionPages
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using DevExpress.Xpf.Editors;
    using static TELRIVIA.MLV5.MLConvert.App.Data.Option;
    using TELRIVIA.MLV5.Common.MLConvert;

    /// <summary>
    /// 入力設定
    /// </summary>
    public partial class Input : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region HistorySaveMethods

        /// <summary>
        /// HistorySaveMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty HistorySaveMethodsProperty =
            DependencyProperty.Register("HistorySaveMethods", typeof(List<ComboBoxEditItem>), typeof(Input), new PropertyMetadata(null));

        /// <summary>
        /// 履歴登録条件一覧
        /// </summary>
        public List<ComboBoxEditItem> HistorySaveMethods
        {
            // The as cast turns an unset value into null, so bindings see no items before Loaded.
            get { return this.GetValue(HistorySaveMethodsProperty) as List<ComboBoxEditItem>; }
            // Private, so only this control sets the list. The dependency property change reaches
            // bound combo boxes.
            private set { this.SetValue(HistorySaveMethodsProperty, value); }
        }

        #endregion

        #region PrintHistoryMethods

        /// <summary>
        /// PrintHistoryMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty PrintHistoryMethodsProperty =
            DependencyProperty.Register("PrintHistoryMethods", typeof(List<ComboBoxEditItem>), typeof(Input), new PropertyMetadata(null));

        /// <summary>
        /// 印刷方式一覧
        /// </summary>
        public List<ComboBoxEditItem> PrintHistoryMethods
        {
            // Null until the Loaded handler passes both of its guards.
            get { return this.GetValue(PrintHistoryMethodsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(PrintHistoryMethodsProperty, value); }
        }

        #endregion

        #region SequenceHistoryMethods

        /// <summary>
        /// SequenceHistoryMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty SequenceHistoryMethodsProperty =
            DependencyProperty.Register("SequenceHistoryMethods", typeof(List<ComboBoxEditItem>), typeof(Input), new PropertyMetadata(null));

        /// <summary>
        /// 履歴連番管理ファイル一覧
        /// </summary>
        public List<ComboBoxEditItem> SequenceHistoryMethods
        {
            // Follows the same getter pattern as the other three lists on this page.
            get { return this.GetValue(SequenceHistoryMethodsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(SequenceHistoryMethodsProperty, value); }
        }

        #endregion

        #region ErrorHandlingMethods

        /// <summary>
        /// ErrorHandlingMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ErrorHandlingMethodsProperty =
            DependencyProperty.Register("ErrorHandlingMethods", typeof(List<ComboBoxEditItem>), typeof(Input), new PropertyMetadata(null));

        /// <summary>
        /// エラー時の動作一覧
        /// </summary>
        public List<ComboBoxEditItem> ErrorHandlingMethods
        {
            // As with the other lists, a mismatched stored type reads as null rather than
            // throwing.
            get { return this.GetValue(ErrorHandlingMethodsProperty) as List<ComboBoxEditItem>; }
            // Each successful Loaded replaces the list object here instead of editing it.
            private set { this.SetValue(ErrorHandlingMethodsProperty, value); }
        }

        #endregion

        /// <summary>
        /// CombboBoxの項目はXAML側にも書かれているが、切り替えによってはこの変更が反映されなかったので、コードbehind側で登録する
        /// </summary>
        public Input()
        {
            // Creates the markup-defined content only; the choice lists are left null for the
            // Loaded handler to fill.
            InitializeComponent();
        }

        /// <summary>
        /// データコンテキストクラス
        /// </summary>
        private InputParam MyData
        {
            // Null when DataContext is missing or is not an InputParam.
            get { return this.DataContext as InputParam; }
        }

        /// <summary>
        /// Callback when loaded datacontext
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event data</param>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // コンテキストが不当の場合何もしない
            if (this.MyData == null)
            {
                // Returning here leaves every list untouched, which is null if Loaded has not
                // filled them before.
                return;
            }

            // Runs after the DataContext check, so in the designer nothing is built even with a
            // valid InputParam.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // デサインモードの場合は処理しない
                return;
            }

            // ComboBoxの設定
            this.HistorySaveMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumHistorySaveMethod));
            // Each enum type passed in decides the items in its combo box, and every call returns
            // a new list.
            this.PrintHistoryMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumPrintHistoryMethod));
            // Assigning a new list on every Loaded means showing the page again rebuilds the items
            // from the enum.
            this.SequenceHistoryMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumSequenceHistoryMethod));
            // None of these assignments reads another list, so their order can change freely.
            this.ErrorHandlingMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumErrorHandlingMethod));
        }
    }
}
