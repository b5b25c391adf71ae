/*
 * Options page for the basic settings, which expects its DataContext to be a BasicParam. On load
 * it fills the LogLevelMethods dependency property with combo box items built from
 * EnumLogLevelMethod, so the XAML can bind a log level selector to that list.
 */
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Controls;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.MLConvert.App.UI.OptionPages
{
    /// <summary>
    /// 基本設定画面
    /// </summary>
    public partial class Basic : Controls.LingualUserControl
    {
        #region membervalue
        // <ログ出力レベルをDependencyPropertyに登録
        public static readonly DependencyProperty LogLevelMethodsProperty =
            DependencyProperty.Register
            (
            "LogLevelMethods",
            typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
            typeof(Basic),
            new PropertyMetadata(null));
        #endregion

        #region property
        /// <summary>
        /// ログ出力レベル
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> LogLevelMethods
        {
            get { return this.GetValue(LogLevelMethodsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { this.SetValue(LogLevelMethodsProperty, value); }
        }
        // 基本設定マスタ
        private MLV5.MLConvert.App.Data.Option.BasicParam MyData
        {
            get { return this.DataContext as MLV5.MLConvert.App.Data.Option.BasicParam; }
        }
        #endregion

        /// <summary>
        /// 基本設定画面
        /// </summary>
        public Basic()
        {
            this.InitializeComponent();
        }
        #region event
        /// <summary>
        /// ロード時処理
        /// </summary>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list is built only when the DataContext is a BasicParam and the control is not
            // in the designer; otherwise LogLevelMethods stays at its registered default of null.
            if (MyData == null)
                return;

            // DesignMode中はなにもしない
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                return;

            this.LogLevelMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumLogLevelMethod));
        }
        #endregion
    }
}
