/*
 * A settings page that edits a PrintOperationSettings object taken from its data context. When the
 * data context changes, it makes sure an InputOperationSettings instance exists so the nested
 * input settings always have an object to edit. When loaded, it fills two combo-box item lists
 * from enums and enables or disables the input-check-import checkbox, depending on the format
 * version of the currently open file. The constructor records the application type once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    /// <summary>
    /// SetInputPage.xaml 的互動邏輯
    /// </summary>
    public partial class SetInputPage : LingualUserControl
    {
        //===========================================================================
        #region << メンバ >>
        /// <summary>アプリケーション タイプ</summary>
        private static readonly DependencyProperty ApplicationTypeProperty
            = DependencyProperty.Register("ApplicationType",
                                          typeof(EnumApplicationType),
                                          typeof(SetInputPage),
                                          new PropertyMetadata(EnumApplicationType.MLDesign));

        /// <summary>主供給 初期値items</summary>
        private static readonly DependencyProperty InitialValueHeadItemsProperty
            = DependencyProperty.Register("InitialValueHeadItems",
                                          typeof(List<ComboBoxEditItem>),
                                          typeof(SetInputPage),
                                          new PropertyMetadata(null));

        /// <summary>副供給 初期値items</summary>
        private static readonly DependencyProperty InitialValueRowItemsItemsProperty
            = DependencyProperty.Register("InitialValueRowItems",
                                          typeof(List<ComboBoxEditItem>),
                                          typeof(SetInputPage),
                                          new PropertyMetadata(null));
        #endregion

        //===========================================================================
        #region << プロパティ >>
        /// <summary>
        /// オペレーション設定エンティティを取得します。
        /// </summary>
        private PrintOperationSettings MyData { get { return this.DataContext as PrintOperationSettings; } }

        /// <summary>アプリケーション タイプを取得または設定します。</summary>
        private EnumApplicationType ApplicationType
        {
            // Unboxes the stored value. Until the constructor assigns it, this returns the
            // registered default, MLDesign.
            get { return (EnumApplicationType)this.GetValue(ApplicationTypeProperty); }
            set { this.SetValue(ApplicationTypeProperty, value); }
        }

        /// <summary>主供給 初期値items</summary>
        private List<ComboBoxEditItem> InitialValueHeadItems
        {
            // Returns null until the Loaded handler assigns a list, because the registered default
            // is null.
            get { return this.GetValue(InitialValueHeadItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(InitialValueHeadItemsProperty, value); }
        }

        /// <summary>副供給 初期値items</summary>
        private List<ComboBoxEditItem> InitialValueRowItems
        {
            // The backing field is InitialValueRowItemsItemsProperty, but it is registered under
            // the name "InitialValueRowItems", and that registered name is what property lookups
            // use.
            get { return this.GetValue(InitialValueRowItemsItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(InitialValueRowItemsItemsProperty, value); }
        }
        #endregion

        //===========================================================================
        #region << コンストラクタ >>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetInputPage()
        {
            // Must run first so the named elements from the XAML, such as chkIsInputCheckImport,
            // exist before any handler touches them.
            this.InitializeComponent();
            // Copies the application-wide type a single time, so later changes to
            // Manager.App.ApplicationType are not reflected here.
            this.ApplicationType = Manager.App.ApplicationType;
        }
        #endregion

        //===========================================================================
        #region << パブリック メソッド >>
        /// <summary>
        /// この動作ページの設定値に互換性がない時に、確認メッセージを画面に表示するかどうか。
        /// </summary>
        public bool ShowMessageBox() { return false; }
        #endregion

        //===========================================================================
        #region << イベント ハンドラ >>
        /// <summary>
        /// Loadedイベント
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // With no PrintOperationSettings context, nothing is built: both item lists stay null
            // and the checkbox keeps its XAML state.
            if (this.MyData == null) { return; }

            // Skipped at design time, so the designer never builds the lists or reads
            // Manager.File.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                //主供給 初期値items
                this.InitialValueHeadItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumInitialValueHead));

                //副供給 初期値items
                this.InitialValueRowItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumInitialValueRow));

                //MLVファイルの場合、使用可能
                if ((Manager.File.MLFile != null) 
                        && Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false))
                {
                    // Reached only when a file is open and IsFileVersionAtLeast(3,
                    // EnumMLFileFormat.MLV6, false) holds.
                    this.chkIsInputCheckImport.IsEnabled = true;

                    // Passes the same version 3 and MLV6 arguments that were used in the check
                    // above.
                    Manager.App.SetUIComponentEnabled(
                        this.chkIsInputCheckImport, 3, EnumMLFileFormat.MLV6);
                }
                else
                {
                    // Covers both cases where no file is open and where the open file fails the
                    // version check.
                    this.chkIsInputCheckImport.IsEnabled = false;

                    // Mirrors the enabled branch with the same version arguments.
                    Manager.App.SetUIComponentDisabled(
                        this.chkIsInputCheckImport, 3, EnumMLFileFormat.MLV6);
                }
            }
        }

        /// <summary>
        /// DataContextChangedイベント
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // MyData uses an "as" cast, so a null data context or one of another type ends up here
            // and is ignored.
            if (this.MyData == null) { return; }

            //オペレーション設定エンティティがない場合
            if (this.MyData.InputOperationSettings == null)
            {
                // Creates the nested settings only when they are missing, so any existing
                // InputOperationSettings and its values are kept.
                this.MyData.InputOperationSettings = new InputOperationSettings();
            }
        }
        #endregion
    }
}
