/*
 * Edits the sequence settings of the VariableItem in DataContext. The sequence-type combo box
 * decides which of the layout, printer, character and edit-parameter tabs appear.
 * DataContextChanged fills in every missing nested settings object and gives the layout and
 * character pages one shared detail-settings instance. The first Loaded with data does setup once,
 * and only at run time for the item lists. That setup builds the type items, disabled in basic
 * mode and trimmed for Color adds, then sets the edit-parameter item and loads the link-variable
 * choices. ShowMessageBox checks the pages for the saved sequence type, and Updating and Updated
 * bracket edits with undo backup and commit.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.InputSetting;
using static TELRIVIA.MLV5.Common.MLDataBase;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// シーケンス-データ設定画面
    /// </summary>
    public partial class SetSequence : LingualUserControl
    {
        #region #01 メンバプロパティ/列挙型

        /// <summary>初期ロードフラグ</summary>
        public bool m_bInitialLoad = false;
        /// <summary>
        /// This is read only during the first Loaded with data, so it has to be assigned before
        /// then to hide the Printer choice.
        /// </summary>
        private EnumVariableAddType m_oVariableAddType;
        /// <summary>
        /// Starts as Layout and changes only when ShowTab finds an EnumSequenceType in the combo
        /// box.
        /// </summary>
        private EnumSequenceType m_eSequenceType = EnumSequenceType.Layout;


        /// <summary>
        /// Registered as a dependency property so XAML can bind the combo box to it. The private
        /// setter lets only this control replace the list.
        /// </summary>
        public static readonly DependencyProperty SequenceTypeItemsProperty = DependencyProperty.Register(
            "SequenceTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetSequence), new PropertyMetadata());

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> SequenceTypeItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(SequenceTypeItemsProperty); }
            private set { SetValue(SequenceTypeItemsProperty, value); }
        }

        /// <summary>
        /// 変数を追加する種別
        /// </summary>
        public EnumVariableAddType VariableAddType
        {
            get { return m_oVariableAddType; }
            set { m_oVariableAddType = value; }
        }

        public EnumSequenceType SequenceType
        {
            get { return m_eSequenceType; }
        }

        /// <summary>
        /// Holds the link-variable choices built by GetLinkVariableItems, bindable from XAML like
        /// SequenceTypeItems.
        /// </summary>
        public static readonly DependencyProperty LinkVariableItemsProperty = DependencyProperty.Register(
            "LinkVariableItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetSequence), new PropertyMetadata());

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> LinkVariableItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(LinkVariableItemsProperty); }
            private set { SetValue(LinkVariableItemsProperty, value); }
        }
        #endregion // メンバプロパティ

        #region MyData
        /// <summary>
        /// <see cref="VariableItem"/>オブジェクト取得用独自プロパティ
        /// </summary>
        private VariableItem MyData
        {
            get { return this.DataContext as VariableItem; }
        }
        #endregion // MyData

        #region #04 メソッド

        /// <summary>
        /// タブ制御
        /// </summary>
        private void ShowTab()
        {
            // SelectedValue can be null or another type before the items bind. Returning here
            // leaves both the tabs and m_eSequenceType as they were.
            if (!(cmbSequenceType.SelectedValue is EnumSequenceType)) { return; }
            m_eSequenceType = (EnumSequenceType)cmbSequenceType.SelectedValue;
            // Values other than the three cases leave visibility unchanged, since there is no
            // default branch.
            switch ((EnumSequenceType)cmbSequenceType.SelectedValue)
            {
                // Layout and Char both keep the edit-parameter tab, matching ShowMessageBox, which
                // checks SetEditParameter for those two types.
                case EnumSequenceType.Layout:
                    this.tabItemLayout.Visibility = Visibility.Visible;
                    this.tabItemPrinter.Visibility = Visibility.Collapsed;
                    this.tabItemCharacter.Visibility = Visibility.Collapsed;
                    this.tabItemEditPram.Visibility = Visibility.Visible;
                    tabCtrl.SelectedItem = tabItemLayout;
                    break;

                // Printer is the only type that hides the edit-parameter tab.
                case EnumSequenceType.Printer:
                    this.tabItemLayout.Visibility = Visibility.Collapsed;
                    this.tabItemPrinter.Visibility = Visibility.Visible;
                    this.tabItemCharacter.Visibility = Visibility.Collapsed;
                    this.tabItemEditPram.Visibility = Visibility.Collapsed;
                    tabCtrl.SelectedItem = tabItemPrinter;
                    break;

                case EnumSequenceType.Char:
                    this.tabItemLayout.Visibility = Visibility.Collapsed;
                    this.tabItemPrinter.Visibility = Visibility.Collapsed;
                    this.tabItemCharacter.Visibility = Visibility.Visible;
                    this.tabItemEditPram.Visibility = Visibility.Visible;
                    tabCtrl.SelectedItem = tabItemCharacter;
                    break;
            }
        }

        /// <summary>
        /// リンク変数情報の取得
        /// </summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> GetLinkVariableItems()
        {
            List<DevExpress.Xpf.Editors.ComboBoxEditItem> oItems = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();
            try
            {
                // Candidates come from the manager, keyed by this panel's variable type and
                // number.
                List<VariableItem> oLinkVariableItems = Manager.Variable.GetSequenceLinkVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
                foreach (VariableItem oVarItem in oLinkVariableItems)
                {
                    // Tag holds the result of Clone on the item's Number, and Content holds the
                    // name shown in the list.
                    oItems.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
                    {
                        Tag = oVarItem.Number.Clone(),
                        Content = oVarItem.Name
                    });
                }
            }
            catch (Exception)
            {
                // On any exception the items already added are dropped, so the combo box receives
                // an empty list instead of a partial one.
                oItems.Clear();
            }

            return oItems;
        }

        /// <summary>
        /// messagebox表示
        /// </summary>
        public bool ShowMessageBox()
        {
            // Uses the saved SequenceType, so pages for other types are not checked. A type
            // outside the three cases returns false.
            switch (MyData.SequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:
                    if (SetSequenceLayout.ShowMessageBox()) { return true; }
                    if (SetEditParameter.ShowMessageBox()) { return true; }
                    break;
                case EnumSequenceType.Printer:
                    if (SetSequencePrinter.ShowMessageBox()) { return true; }
                    break;
                case EnumSequenceType.Char:
                    if (SetSequenceCharacter.ShowMessageBox()) { return true; }
                    if (SetEditParameter.ShowMessageBox()) { return true; }
                    break;

            }
            return false;
        }

        #endregion // メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSequence()
        {
            InitializeComponent();

            // Basic mode switches off seven options here. The set differs from the date-time
            // panel: table conversion is included, while comma edit and zero filling stay on.
            if (MLDesign.Manager.App.IsBasicMode) // 小バイト以外なら設定を無効化させる
            {
                SetEditParameter.IsTableConvert = false;
                SetEditParameter.IsRemoveLineFeed = false;
                SetEditParameter.IsRemoveCharacter = false;
                SetEditParameter.IsTaxEdit = false;
                SetEditParameter.IsPriceSymbolEdit = false;
                SetEditParameter.IsAddCharacter = false;
                SetEditParameter.IsReplace = false;
            }
        }

        #region #08 イベントハンドラ
        /// <summary>
        /// UserControl Loaded イベントハンドラ
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs only on the first Loaded with data. The finally block sets the flag
                // once MyData is set, even when an exception is thrown, so a later Loaded does not
                // repeat setup.
                if (!m_bInitialLoad)
                {
                    if (MyData == null) return;

                    // In the designer the lookups are skipped, but ShowTab still runs.
                    if (!DesignerProperties.GetIsInDesignMode(this))
                    {
                        SequenceTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSequenceType));
                        if (MLDesign.Manager.App.IsBasicMode) // 小バイト以外なら設定を無効化させる
                        {
                            // In basic mode Printer and Char stay listed but disabled, so only
                            // Layout can be chosen.
                            SequenceTypeItems.SetIsEnabledItemSource(EnumSequenceType.Printer, false);
                            SequenceTypeItems.SetIsEnabledItemSource(EnumSequenceType.Char, false);
                        }
                        if (VariableAddType == EnumVariableAddType.Color) // 色魔改造したものを使った関係でPrinterページは消してある
                        {
                            // Printer is hidden rather than disabled for Color adds. It is still
                            // disabled as well when basic mode also applies.
                            SequenceTypeItems.SetVisibilityItemSource(EnumSequenceType.Printer, Visibility.Collapsed);
                        }
                        // The edit-parameter panel receives the item, tagged as a variable, before
                        // the link list loads.
                        SetEditParameter.ThisItem = new object[] { EnumEditObjectType.Variable, MyData };
                        LinkVariableItems = GetLinkVariableItems();
                    }

                    ShowTab();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                if (MyData != null) m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// UserControl DataContextChanged イベントハンドラ
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (MyData == null) return;

                // Every nested settings object is created when missing, so the child pages and
                // ShowMessageBox never read a null section.
                if (MyData.SequenceSettings == null) MyData.SequenceSettings = new SequenceSettings();
                if (MyData.SequenceSettings.SequenceLayoutSettings == null) MyData.SequenceSettings.SequenceLayoutSettings = new SequenceLayoutSettings();
                if (MyData.SequenceSettings.SequencePrinterSettings == null) MyData.SequenceSettings.SequencePrinterSettings = new SequencePrinterSettings();
                if (MyData.SequenceSettings.SequenceCharSettings == null) MyData.SequenceSettings.SequenceCharSettings = new SequenceCharSettings();
                if (MyData.SequenceSettings.SequenceDetailSettings == null) MyData.SequenceSettings.SequenceDetailSettings = new SequenceDetailSettings();

                // Both pages get the same instance, so a detail change made on one page shows on
                // the other.
                this.SetSequenceLayout.SequenceDetailSettings = MyData.SequenceSettings.SequenceDetailSettings;
                this.SetSequenceCharacter.SequenceDetailSettings = MyData.SequenceSettings.SequenceDetailSettings;

                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded) UserControl_Loaded(this, null);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// シーケンス種別
        /// </summary>
        private void cmbSequenceType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes raised while the combo box first fills are ignored. The first
            // Loaded with data calls ShowTab itself.
            if (!m_bInitialLoad) return;

            ShowTab();
        }

        private void Updating(object sender, System.EventArgs e)
        {
            // Records the state before a child page changes a value, and Updated commits it as one
            // undo step.
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, System.EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }
        #endregion // #08 イベントハンドラ
        #endregion // コンストラクタ
    }
}
