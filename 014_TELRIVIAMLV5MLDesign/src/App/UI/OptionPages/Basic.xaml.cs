/*
 * Provides the page for the basic option category. The constructor builds combo-box item lists
 * from two enums and stores them in dependency properties for the XAML to bind to. Without an
 * online license, it disables the file-reference-location drop-down and gives it a tooltip that
 * still shows while the drop-down is disabled.
 */
using ML = TELRIVIA.MLV5.MLDesign;

using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.App.UI.OptionPages
{
    /// <summary>オプションパレット[共通]ページ</summary>
    public partial class Basic : System.Windows.Controls.UserControl
    {
        //! ========================================================================================
        //! 依存プロパティ

        #region OperationModeTypeItems(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>型)プロパティ

        /// <summary>運転種別アイテム依存プロパティ</summary>
        public static readonly System.Windows.DependencyProperty OperationModeTypeItemsProperty =
            System.Windows.DependencyProperty.Register("OperationModeTypeItems",
            typeof(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(Basic),
            new System.Windows.PropertyMetadata(null));

        /// <summary>運転種別アイテム</summary>
        public System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> OperationModeTypeItems
        {
            // A direct cast throws if the stored value is not this list type. The default null
            // passes the cast.
            get { return (System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(OperationModeTypeItemsProperty); }
            private set { SetValue(OperationModeTypeItemsProperty, value); }
        }
        #endregion

        #region FileReferenceLocationItems(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>型)プロパティ

        /// <summary>ファイル参照場所アイテム依存プロパティ</summary>
        public static readonly System.Windows.DependencyProperty FileReferenceLocationItemsProperty =
            System.Windows.DependencyProperty.Register("FileReferenceLocationItems",
            typeof(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(Basic),
            new System.Windows.PropertyMetadata(null));

        /// <summary>ファイル参照場所アイテム</summary>
        public System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> FileReferenceLocationItems
        {
            // Unlike the operation-mode getter, `as` returns null for a value of the wrong type
            // instead of throwing.
            get { return GetValue(FileReferenceLocationItemsProperty) as System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(FileReferenceLocationItemsProperty, value); }
        }
        #endregion

        //! ========================================================================================
        //! ウィンドウ処理

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public Basic()
        {
            // InitializeComponent must run first, because drpFileReferenceLocation is used below.
            this.InitializeComponent();

            // リストボックスアイテムを作成する。
            OperationModeTypeItems = Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof
                    (Common.App.EnumOperationMode));
            // Each item comes from one value of the enum, so the drop-down lists exactly that
            // enum's values.
            FileReferenceLocationItems = Common.App.DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof
                    (Common.App.EnumFileReferenceLocation));

            // オンラインライセンスでない場合
            if (!ML.Manager.App.IsOnlineLicense)
            {
                // ファイル参照場所を非活性にする。
                drpFileReferenceLocation.IsEnabled = false;
                drpFileReferenceLocation.ToolTip = ML.Manager.App.GetBaseString("ToolTip.OnlineLicenseOnly");
                // A disabled control normally shows no tooltip. This call makes the explanation
                // visible anyway.
                ToolTipService.SetShowOnDisabled(drpFileReferenceLocation, true);
            }
        }
        #endregion
    }
}
