using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.Dialog
{
    using static TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// SetEditableItem.xaml の相互作用ロジック
    /// </summary>
    public partial class SetEditableItem : ThemedWindowBase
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

        /// <summary>
        /// The fields item.
        /// </summary>
        private class FieldItem
        {
            /// <summary>
            /// The item name.
            /// </summary>
            [System.ComponentModel.ReadOnly(true)]
            public string ItemName { get; set; }

            /// <summary>
            /// The is editabled.
            /// </summary>
            public bool IsEditable { get; set; }

            /// <summary>
            /// The is visible.
            /// </summary>
            public bool IsVisible { get; set; }

            /// <summary>
            /// The item.
            /// </summary>
            [Display(Order = -1)]
            public FieldInformation Item { get; set; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SetEditableItem"/> class.
        /// </summary>
        public SetEditableItem()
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
            // Filling the grid waits for Loaded because FieldInformation is set by the caller
            // after construction; it must be non-null by then or the loop throws.
            SetContents();
        }

        /// <summary>
        /// Sets the contents.
        /// </summary>
        private void SetContents()
        {
            // Only input fields become rows, so non-input fields keep their editable and visible
            // flags untouched when OK is pressed.
            List<FieldItem> itemList = new List<FieldItem>();
            foreach (FieldInformation field in m_oFieldInformation)
            {
                if (field.FieldType != EnumFieldType.Input)
                {
                    continue;
                }
                FieldItem item = new FieldItem()
                {
                    ItemName = field.Name,
                    IsEditable = field.IsEditable,
                    IsVisible = field.IsVisible,
                    Item = field,
                };
                itemList.Add( item );
            }
            // The grid is bound to this List, and OK casts ItemsSource back to List<FieldItem>, so
            // the source type must stay a List of FieldItem.
            this.grdInputItems.ItemsSource = itemList;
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
            List<string> lstEditables = new List<string>();
            List<string> lstVisibles = new List<string>();
            
            // Checkbox edits in the grid write straight into these FieldItem objects, so their
            // flags are the user's current choices.
            foreach ( FieldItem item in this.grdInputItems.ItemsSource as List<FieldItem> )
            {
                // Rows without a FieldInformation are skipped; a field can be visible without
                // being editable, since each flag is read on its own.
                if ( null != item.Item )
                {
                    if ( item.IsVisible )
                    {
                        lstVisibles.Add( item.Item.ObjectID );
                    }
                    if ( item.IsEditable )
                    {
                        lstEditables.Add( item.Item.ObjectID );
                    }
                }
            }

            // Both lists are rebuilt in full from the checked rows, so an unchecked field drops
            // out and an empty list clears every flag.
            m_oFieldInformation.SetEditableFields( lstEditables );
            m_oFieldInformation.SetVisibleFields( lstVisibles );

            // Setting DialogResult on a dialog shown with ShowDialog already closes it; Close is
            // kept as well.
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
