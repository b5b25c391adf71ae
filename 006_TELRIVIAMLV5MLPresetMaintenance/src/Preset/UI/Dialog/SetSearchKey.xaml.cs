using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.Dialog
{
    using static TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// SetSearchKey.xaml の相互作用ロジック
    /// </summary>
    public partial class SetSearchKey : ThemedWindowBase
    {
        #region Commands

        /// <summary>
        /// The commands.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// The commands.
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region Fields

        /// <summary>
        /// The field information.
        /// </summary>
        ArrayOfFieldInformation m_oFieldInformation = null;

        #endregion

        #region Classes

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetSearchKey"/> class.
        /// </summary>
        public SetSearchKey()
        {
            InitializeComponent();
            SetUIStringResources();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The field information.
        /// </summary>
        public ArrayOfFieldInformation FieldInformation
        {
            get
            {
                return m_oFieldInformation;
            }
            set
            {
                m_oFieldInformation = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the ui string resources.
        /// </summary>
       private void SetUIStringResources()
       {
            // ウィンドウタイトル
            this.Title = GetString("Window.Title");
        }

        #region Controls Events

        /// <summary>
        /// Thes the window base_ loaded.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            SetContents();
        }

        /// <summary>
        /// Sets the contents.
        /// </summary>
        private void SetContents()
        {
            // Items are added by hand rather than bound, so they are cleared first to avoid
            // duplicates if Loaded fires again.
            this.lstInputItems.Items.Clear();

            // Stays -1 when no input field is the search key, which leaves the list with no
            // selection.
            int iKeyIndex = -1;

            foreach (FieldInformation field in m_oFieldInformation)
            {
                if (field.FieldType != EnumFieldType.Input)
                {
                    continue;
                }

                ListBoxEditItem item = new ListBoxEditItem();
                item.Content = field.Name;
                // The ObjectID rides in DataContext so OK can map the selected row back to its
                // field without a name lookup.
                item.DataContext = field.ObjectID;
                this.lstInputItems.Items.Add(item);

                // If several fields claim to be the search key, the last one in the list wins.
                if (field.IsSearchKey)
                {
                    iKeyIndex = this.lstInputItems.Items.Count - 1;
                }
            }

            // Selection and focus are deferred to the dispatcher so they apply after the list has
            // generated its item containers.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lstInputItems.SelectedIndex = iKeyIndex;
                lstInputItems.Focus();
            }));
        }
        #endregion

        #region Commands

        /// <summary>
        /// The ok command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // An empty ID is passed on when nothing valid is selected, clearing the search key
            // rather than keeping the old one.
            string strKeyID = string.Empty;

            // SelectedIndex -1 means no row was chosen.
            if (this.lstInputItems.SelectedIndex >= 0)
            {
                ListBoxEditItem item =
                    this.lstInputItems.Items[this.lstInputItems.SelectedIndex] as ListBoxEditItem;

                if (item != null)
                {
                    if (item.IsSelected == true)
                    {
                        if (item.IsEnabled)
                        {
                            if (item.DataContext != null)
                            {
                                strKeyID = item.DataContext.ToString();
                            }
                        }
                    }
                }
            }

            m_oFieldInformation.SetSearchKey(strKeyID);

            // The key is read back from the field set instead of reusing strKeyID, so PresetRecord
            // follows whatever SetSearchKey actually stored.
            string strNumbarKeyID = m_oFieldInformation.GetSearchKeyId();
            FieldInformation field = m_oFieldInformation.GetFieldInformation(strNumbarKeyID);
            // No matching field means no search key, so the stored record index is cleared rather
            // than left pointing at the old column.
            if (field == null)
            {
                PresetRecord.ClearSearchKeyIndex();
            }
            else
            {
                // The record keeps the field's position in the input values, not its ID.
                PresetRecord.SetSearchKeyIndex(field.InputValuesIndex);
            }

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The ok command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion

        /// <summary>
        /// The cancel command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The cancel command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Handles the btn help_ click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
