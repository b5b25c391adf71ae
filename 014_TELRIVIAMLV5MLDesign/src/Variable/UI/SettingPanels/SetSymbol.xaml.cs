/*
 * A WPF panel for editing a VariableItem's symbol settings, taken from the DataContext. It shows
 * the AI tab when the selected symbol type is AI. Loaded and DataContextChanged share the
 * m_bInitialLoad flag so that setup runs once, only after the control has loaded and a
 * VariableItem is present. Setup fills the symbol type list, collapses the type combo box and
 * calls ShowTab. The combo box's selection handler ignores changes until that flag is set.
 * Updating and Updated call the undo manager's Backup and Commit.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    /// <summary>
    /// SetSymbol.xaml 的互動邏輯
    /// </summary>
    public partial class SetSymbol : LingualUserControl
    {
        //--------------------------------------------------------------------------------

        #region Declaration Dependency Properties


        public static readonly DependencyProperty IsSymbolConfigurationProperty =
            DependencyProperty.Register("IsSymbolConfiguration", typeof(bool), typeof(SetSymbol), new PropertyMetadata(true));

        /// <summary>
        /// Filled during setup from the display strings of EnumSymbolType; the setter is private,
        /// so only this control replaces the list.
        /// </summary>
        public static readonly DependencyProperty SymbolTypeItemsProperty =
            DependencyProperty.Register("SymbolTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetSymbol), new PropertyMetadata(null));


        #endregion Declaration Dependency Properties
        //--------------------------------------------------------------------------------

        #region Declaration Routed Events

        #endregion Declaration Routed Events
        //--------------------------------------------------------------------------------

        #region Declaration Variables

        public bool m_bInitialLoad = false;

        #endregion Declaration Variables
        //--------------------------------------------------------------------------------

        #region Constructors & Destructor

        public SetSymbol()
        {
            InitializeComponent();
        }

        #endregion Constructors & Destructor
        //--------------------------------------------------------------------------------

        #region Declaration Custom Events

        #endregion Declaration Custom Events
        //--------------------------------------------------------------------------------

        #region Declaration Event Handlers

        #endregion Declaration Event Handlers
        //--------------------------------------------------------------------------------

        #region Declaration Properties

        public bool IsSymbolConfiguration
        {
            get
            {
                return (bool)GetValue(IsSymbolConfigurationProperty);
            }
            set
            {
                SetValue(IsSymbolConfigurationProperty, value);
            }
        }

        public List<ComboBoxEditItem> SymbolTypeItems
        {
            get
            {
                // The default value is null, so this returns null until setup has run.
                return GetValue(SymbolTypeItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                SetValue(SymbolTypeItemsProperty, value);
            }
        }

        private VariableItem MyData
        {
            get
            {
                // Null when the DataContext is absent or is not a VariableItem, which is why
                // Loaded and DataContextChanged check it before doing anything.
                return this.DataContext as VariableItem;
            }
        }

        #endregion Declaration Properties
        //--------------------------------------------------------------------------------

        #region Methods

        private void ShowTab()
        {
            // The is-test is false for a null selection as well as for any other type, so an empty
            // combo box exits quietly.
            if (!(cmbSymbolType.SelectedValue is EnumSymbolType))
            {
                return;
            }

            EnumSymbolType type = (EnumSymbolType)cmbSymbolType.SelectedValue;
            // Only AI changes the tabs; other types leave the tab's visibility and the current
            // selection as they are, so this never hides tabItemAI.
            if (type != EnumSymbolType.AI)
            {
                return;
            }

            tabItemAI.Visibility = Visibility.Visible;
            tabCtrl.SelectedValue = tabItemAI;
        }

        public bool ShowMessageBox()
        {
            // Expects MyData and its SymbolSettings to be set, which DataContextChanged
            // guarantees. Returns true only for an AI symbol whose AI sub-panel reports true; any
            // other type gives false without asking the sub-panel.
            if (MyData.SymbolSettings.SymbolType == EnumSymbolType.AI &&
                SetSymbolAI.ShowMessageBox())
            {
                return true;
            }

            return false;
        }
        #endregion Methods
        //--------------------------------------------------------------------------------

        #region Event Handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitialLoad)
                {
                    // With no VariableItem yet, the flag stays unset and DataContextChanged runs
                    // the setup once the item is assigned.
                    if (MyData == null) return;

                    // Builds the items before ShowTab reads the selected value, so the AI tab can
                    // appear on first load when the stored type is already AI.
                    SymbolTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSymbolType));
                    cmbSymbolType.Visibility = Visibility.Collapsed;
                    ShowTab();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                // Set even when loading fails, so selection changes are acted on from here on and
                // the setup never runs twice.
                if (MyData != null) m_bInitialLoad = true;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (MyData == null) return;

                // Creating empty settings here means ShowMessageBox and the panel's bindings can
                // read SymbolType on a freshly assigned item.
                if (MyData.SymbolSettings == null) MyData.SymbolSettings = new SymbolSettings();

                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded) UserControl_Loaded(this, null);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        private void cmbSymbolType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes raised while data is still being bound are dropped, so ShowTab
            // does not run before setup.
            if (!m_bInitialLoad)
            {
                return;
            }

            ShowTab();
        }
        #endregion Event Handlers

        /// <summary>
        /// Backup here and Commit in Updated give the undo manager the state before and after each
        /// edit.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Backup(this);//實作 Undo Redo
        }

        private void Updated(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);//實作 Undo Redo
        }
    }
}
