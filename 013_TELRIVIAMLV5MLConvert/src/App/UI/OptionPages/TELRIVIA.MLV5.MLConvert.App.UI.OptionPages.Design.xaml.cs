/*
 * Code-behind for the drawing settings page. Four read-only dependency properties hold
 * ComboBoxEditItem lists for the shape conversion, Windows font conversion, font info output and
 * graphic stretch mode choices, and the markup can bind to them. The lists stay null until the
 * Loaded handler builds each one from its enum with
 * DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum. That handler does nothing when
 * the DataContext is not a DesignParam, or when the page runs in the designer.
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
    /// 描画設定
    /// </summary>
    public partial class Design : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region ShapeConvertMethods

        /// <summary>
        /// ShapeConvertMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ShapeConvertMethodsProperty =
            DependencyProperty.Register("ShapeConvertMethods", typeof(List<ComboBoxEditItem>), typeof(Design), new PropertyMetadata(null));

        /// <summary>
        /// 画像変換方式一覧
        /// </summary>
        public List<ComboBoxEditItem> ShapeConvertMethods
        {
            // Reads from the dependency property store. The as cast yields null until Loaded has
            // assigned a list.
            get { return this.GetValue(ShapeConvertMethodsProperty) as List<ComboBoxEditItem>; }
            // The private setter stops outside code from replacing the list. SetValue still
            // notifies bindings, so a bound combo box picks up the list that Loaded assigns.
            private set { this.SetValue(ShapeConvertMethodsProperty, value); }
        }

        #endregion

        #region WindowsFontConvertMethods

        /// <summary>
        /// WindowsFontConvertMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty WindowsFontConvertMethodsProperty =
            DependencyProperty.Register("WindowsFontConvertMethods", typeof(List<ComboBoxEditItem>), typeof(Design), new PropertyMetadata(null));

        /// <summary>
        /// フォント変換方式一覧
        /// </summary>
        public List<ComboBoxEditItem> WindowsFontConvertMethods
        {
            // Same pattern as ShapeConvertMethods: null before Loaded, and a fresh list after each
            // successful Loaded.
            get { return this.GetValue(WindowsFontConvertMethodsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(WindowsFontConvertMethodsProperty, value); }
        }

        #endregion

        #region WindowsFontInfoOutputMethods

        /// <summary>
        /// WindowsFontInfoOutputMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty WindowsFontInfoOutputMethodsProperty =
            DependencyProperty.Register("WindowsFontInfoOutputMethods", typeof(List<ComboBoxEditItem>), typeof(Design), new PropertyMetadata(null));

        /// <summary>
        /// フォント変換情報記録方法一覧
        /// </summary>
        public List<ComboBoxEditItem> WindowsFontInfoOutputMethods
        {
            // Returns null if the stored value is not a List of ComboBoxEditItem, because as does
            // not throw.
            get { return this.GetValue(WindowsFontInfoOutputMethodsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(WindowsFontInfoOutputMethodsProperty, value); }
        }

        #endregion

        #region GraphicStretchModeMethods

        /// <summary>
        /// GraphicStretchModeMethodsの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty GraphicStretchModeMethodsProperty =
            DependencyProperty.Register("GraphicStretchModeMethods", typeof(List<ComboBoxEditItem>), typeof(Design), new PropertyMetadata(null));

        /// <summary>
        /// 画像拡大方式一覧
        /// </summary>
        public List<ComboBoxEditItem> GraphicStretchModeMethods
        {
            // Bound lists are replaced whole, never edited in place, so a change only reaches the
            // UI through this setter.
            get { return this.GetValue(GraphicStretchModeMethodsProperty) as List<ComboBoxEditItem>; }
            private set { this.SetValue(GraphicStretchModeMethodsProperty, value); }
        }

        #endregion

        /// <summary>
        /// CombboBoxの項目はXAML側にも書かれているが、切り替えによってはこの変更が反映されなかったので、コードbehind側で登録する
        /// </summary>
        public Design()
        {
            // Builds the content defined in markup. No list is created here, so all four
            // properties are still null after construction.
            InitializeComponent();
        }

        /// <summary>
        /// データコンテキストクラス
        /// </summary>
        private DesignParam MyData
        {
            // Gives null when DataContext is unset or holds another type, which makes the Loaded
            // handler skip all its work.
            get { return this.DataContext as DesignParam; }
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
                // Leaving here keeps the four lists as they were, which is null on a first load.
                return;
            }

            // Checked after the DataContext test, so even a valid DesignParam in the designer gets
            // no lists built.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // デサインモードの場合は処理しない
                return;
            }

            // ComboBoxの設定
            this.ShapeConvertMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumShapeConvertMethod));
            // Each call creates a new list, so a second Loaded, for example after the page is
            // shown again, swaps in new item objects.
            this.WindowsFontConvertMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumWindowsFontConvertMethod));
            // The enum type passed here decides which items the font info combo box can offer.
            this.WindowsFontInfoOutputMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumWindowsFontInfoOutputMethod));
            // The four assignments do not depend on one another, so their order does not matter.
            this.GraphicStretchModeMethods = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumGraphicStretchModeMethod));
        }
    }
}
