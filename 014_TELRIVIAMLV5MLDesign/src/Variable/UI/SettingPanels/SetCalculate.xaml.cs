/*
 * Edits the calculation settings of the VariableItem held in the data context, showing one tab per
 * calculation type picked in a combo box. When the data context changes, any missing settings
 * objects are created so each sub-panel has something to edit. If the control is already loaded,
 * the Loaded setup is then run directly. That setup builds the combo items once, disabling or
 * hiding types by mode and VariableAddType, hands the variable to the parameter editor and shows
 * the matching tab. ShowMessageBox delegates a check to the sub-panel of the stored type, and
 * Updating/Updated wrap edits in an undo backup and commit.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetCalculate : LingualUserControl
    {
        /// <summary>
        /// Backs CalculateTypeItems; it stays null until the first load with a VariableItem fills
        /// it from the enum.
        /// </summary>
        public static readonly DependencyProperty CalculateTypeItemsProperty =
            DependencyProperty.Register("CalculateTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetCalculate), new PropertyMetadata(null));

        /// <summary>
        /// Set in the finally block of the first Loaded that has data, so one-time setup runs once even if it
        /// throws, and combo changes before then do not switch tabs.
        /// </summary>
        public bool m_bInitialLoad = false;
        /// <summary>
        /// Read only during the first setup in UserControl_Loaded, so changing it after that does
        /// not rebuild or re-filter the combo items.
        /// </summary>
        private EnumVariableAddType m_oVariableAddType;

        public SetCalculate()
        {
            InitializeComponent();
            // In basic mode four edit options of the parameter editor are switched off here,
            // before any data context arrives.
            if (Manager.App.IsBasicMode)
            {
                this.SetEditParameter.IsRemoveLineFeed = false;
                this.SetEditParameter.IsRemoveCharacter = false;
                this.SetEditParameter.IsAddCharacter = false;
                this.SetEditParameter.IsReplace = false;
            }
        }

        public EnumVariableAddType VariableAddType
        {
            get { return m_oVariableAddType; }
            set { m_oVariableAddType = value; }
        }

        public List<ComboBoxEditItem> CalculateTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(CalculateTypeItemsProperty); }
            private set { SetValue(CalculateTypeItemsProperty, value); }
        }

        /// <summary>
        /// Null whenever the data context is missing or is not a VariableItem; ShowMessageBox
        /// dereferences it without a check, so it needs a VariableItem with CalculateSettings,
        /// which DataContextChanged creates.
        /// </summary>
        private VariableItem MyData
        {
            get
            {
                return this.DataContext as VariableItem;
            }
        }

        /// <summary>
        /// Chooses the sub-panel from the stored CalculateType rather than the combo, and returns
        /// true as soon as one panel returns true. For Expression the parameter editor is asked
        /// only if the expression panel returned false. Types with no case here return false.
        /// </summary>
        public bool ShowMessageBox()
        {
            switch (this.MyData.CalculateSettings.CalculateType)
            {
                case EnumCalculateType.Expression:
                    if (SetExpression.ShowMessageBox(false))
                        return true;
                    if (SetEditParameter.ShowMessageBox())
                        return true;
                    break;
                case EnumCalculateType.CheckDigit:
                    if (SetCheckDigit.ShowMessageBox())
                        return true;
                    break;
                case EnumCalculateType.PriceCheckCode:
                    if (SetCalculatePriceCd.ShowMessageBox())
                        return true;
                    break;
                case EnumCalculateType.PriceRound:
                    if (SetCalculatePriceRound.ShowMessageBox())
                        return true;
                    break;
            }
            return false;
        }

        private void ShowTab()
        {
            // Nothing happens while the combo holds no enum value, for example before the item
            // list exists.
            if (!(this.cmbCalcType.SelectedValue is EnumCalculateType))
                return;

            switch ((EnumCalculateType)(this.cmbCalcType.SelectedValue))
            {
                // Each case makes its own type's tab visible, collapses the other type tabs and
                // selects it; the edit-parameter tab is visible only for Expression.
                case EnumCalculateType.Expression:
                    this.tabItemExpression.Visibility = System.Windows.Visibility.Visible;
                    this.tabItemCheckDigit.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceCd.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceRound.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemEditPram.Visibility = System.Windows.Visibility.Visible;
                    this.tabCtrl.SelectedItem = this.tabItemExpression;
                    break;
                case EnumCalculateType.CheckDigit:
                    this.tabItemExpression.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemCheckDigit.Visibility = System.Windows.Visibility.Visible;
                    this.tabItemPriceCd.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceRound.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemEditPram.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabCtrl.SelectedItem = this.tabItemCheckDigit;
                    break;
                case EnumCalculateType.PriceCheckCode:
                    this.tabItemExpression.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemCheckDigit.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceCd.Visibility = System.Windows.Visibility.Visible;
                    this.tabItemPriceRound.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemEditPram.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabCtrl.SelectedItem = this.tabItemPriceCd;
                    break;
                case EnumCalculateType.PriceRound:
                    this.tabItemExpression.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemCheckDigit.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceCd.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabItemPriceRound.Visibility = System.Windows.Visibility.Visible;
                    this.tabItemEditPram.Visibility = System.Windows.Visibility.Collapsed;
                    this.tabCtrl.SelectedItem = this.tabItemPriceRound;
                    break;
                // Other values leave tab visibility and selection as they were.
                default:
                    break;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitialLoad)
                {
                    // With no data yet the flag stays unset, so setup runs once the data context
                    // is assigned or on a later load.
                    if (this.MyData == null)
                        return;

                    // The list is built once per control; later loads skip this block because the
                    // flag is already set.
                    CalculateTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumCalculateType));

                    if (Manager.App.IsBasicMode)
                    {
                        // Price types stay in the list in basic mode but cannot be chosen.
                        LibUI.SetIsEnabledItemSource(CalculateTypeItems, EnumCalculateType.PriceCheckCode, false);
                        LibUI.SetIsEnabledItemSource(CalculateTypeItems, EnumCalculateType.PriceRound, false);
                    }

                    if (VariableAddType == EnumVariableAddType.Color)
                    {
                        // For a Color variable the check digit and both price types are hidden
                        // from the combo.
                        LibUI.SetVisibilityItemSource(CalculateTypeItems, EnumCalculateType.CheckDigit, Visibility.Collapsed);
                        LibUI.SetVisibilityItemSource(CalculateTypeItems, EnumCalculateType.PriceCheckCode, Visibility.Collapsed);
                        LibUI.SetVisibilityItemSource(CalculateTypeItems, EnumCalculateType.PriceRound, Visibility.Collapsed);
                    }

                    // The parameter editor gets a two-element array: the edit object type followed
                    // by the variable itself.
                    this.SetEditParameter.ThisItem = new object[] { EnumEditObjectType.Variable, MyData };

                    // Called directly because cmbCalcType_SelectedIndexChanged ignores changes
                    // until the flag is set in the finally block below.
                    ShowTab();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                if (this.MyData != null)
                    m_bInitialLoad = true;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // A null or non-VariableItem context leaves everything untouched and does not
                // trigger setup.
                if (this.MyData == null)
                    return;

                //変数のダイアログを開いた時、計算設定が存在しなかったら新規生成
                if (this.MyData.CalculateSettings == null)
                    this.MyData.CalculateSettings = new CalculateSettings();


                // All four sub-settings are filled in whatever the current type is, so switching
                // types in the combo finds an object to edit in every tab.
                if (this.MyData.CalculateSettings.ExpressionSettings == null)
                    this.MyData.CalculateSettings.ExpressionSettings = new Common.Input.Data.ExpressionSettings();

                if (this.MyData.CalculateSettings.CheckDigitSettings == null)
                    this.MyData.CalculateSettings.CheckDigitSettings = new CheckDigitSettingsVariable();

                if (this.MyData.CalculateSettings.PriceCheckCodeSettings == null)
                    this.MyData.CalculateSettings.PriceCheckCodeSettings = new PriceCheckCodeSettings();

                if (this.MyData.CalculateSettings.PriceRoundSettings == null)
                    this.MyData.CalculateSettings.PriceRoundSettings = new PriceRoundSettings();

                // Loaded may already have fired with no data and returned early without setting
                // the flag; this replays it now that data exists. The null event args are not read
                // by Loaded.
                if (!m_bInitialLoad && this.IsLoaded)
                    UserControl_Loaded(this, null);
            }
            catch (System.Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void cmbCalcType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!m_bInitialLoad)
                return;

            ShowTab();
        }

        private void Updating(object sender, EventArgs e)
        {
            // Takes an undo backup of this panel before an edit starts.
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e)
        {
            // Commits the edit after it finishes, closing the step opened by Updating.
            DialogUndoRedoManager.Commit(this);
        }
    }
}
