/*
 * Edits, in a modal WPF dialog, the list of key and ML file path pairs and the compare option of a
 * JudgeMLFileSettings object. The constructor wraps the caller's settings in a ViewModel
 * collection that serves as both DataContext and grid source. While the list is below MaxCount, a
 * single null entry is kept at its end as the row the user types into to create a record. Commands
 * and grid events add, delete, reorder, sort and validate entries, taking that null row out where
 * it would get in the way and putting it back afterwards. OK validates every record before
 * closing, and GetData then writes the edited list and compare option back into the same settings
 * object and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// JudgeMLFileSettings.xaml の相互作用ロジック
    /// </summary>
    public partial class JudgeMLFileSettings : ThemedWindowBase
    {
        #region "コマンド属性"

        /// <summary>
        /// Four routed commands shared by every instance of the dialog. Each is served by the
        /// matching Executed and CanExecute handler pair below. Every Executed handler first closes
        /// popup menus and any open cell editor, so pending edits are settled before the list
        /// changes.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        public static RoutedCommand DeleteCommand = new RoutedCommand();

        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        #endregion

        #region "コマンド処理"

        /// <summary>
        /// Adds a record. Below the limit, the grid's InsertRow creates the row through its
        /// dialog-input path. At the limit, the trailing null row is swapped for an empty record so
        /// the last free slot is used. With a limit of 3, [A, null] has Count 2 and goes through
        /// InsertRow, while [A, B, null] has Count 3 and becomes [A, B, new].
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.CloseContextMenu();
            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }
            if (this.MyData.Count < this.MaxCount)
            {
                JudgeMLFileSettings.ViewModelInfo newRecord = new JudgeMLFileSettings.ViewModelInfo();
                this.grdView.InsertRow(MlTableView.EnumNewRowType.DialogInput, MlTableView.EnumInsertRowTrigger.Add, newRecord);
            }
            else
            {
                // At the limit, a list without a null row has no slot to fill, so nothing is
                // added.
                if (this.MyData.Contains(null))
                {
                    this.MyData.Remove(null);
                    this.MyData.Add(new JudgeMLFileSettings.ViewModelInfo());
                }
            }
        }

        /// <summary>
        /// Enables Add only when the window is loaded, the grid shows this ViewModel and the
        /// selected row matches the focused row, and then only while real records are below
        /// MaxCount.
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
                        
            if (!this.IsLoaded)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.grdCtrl.ItemsSource is JudgeMLFileSettings.ViewModel == false)
            {
                return;
            }

            if (!this.grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // Count includes the null row when present, so the bound moves by one. With a limit of
            // 3, [A, B, null] (Count 3, two records) is enabled, while [A, B, C] (Count 3, three
            // records) is disabled.
            if (!this.MyData.Contains(null))
            {
                if (this.MyData.Count < this.MaxCount)
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                if (this.MyData.Count <= this.MaxCount)
                {
                    e.CanExecute = true;
                }
            }
         }

        /// <summary>
        /// Deletes every selected record, skipping the null row, which this command never removes.
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.CloseContextMenu();

            #region エディタが表示されている場合はエディタを閉じます

            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }

            #endregion

            #region フォーカス行削除処理

            // Declared outside the try so the finally block can pass on whatever item the grid
            // reports as focused after deletion; if deletion throws first, focusedItem is still
            // null when it is passed on.
            object focusedItem = null;
            int rowHandle = int.MinValue;
            try
            {
                System.Collections.Generic.List<JudgeMLFileSettings.ViewModelInfo> deleteItems =
                    new System.Collections.Generic.List<JudgeMLFileSettings.ViewModelInfo>();
                // Null entries in the selection are dropped here, so the null row survives a
                // delete that includes it.
                foreach (JudgeMLFileSettings.ViewModelInfo it in this.grdView.SelectedRows)
                {
                    if (it != null)
                    {
                        deleteItems.Add(it);
                    }
                }
                this.grdView.DeleteRow(deleteItems);
                // Reads the row the grid focuses after deletion, so focus can be restored once the
                // null row is back in place.
                this.grdView.GetFocusedItem(out rowHandle, out focusedItem);

            }
            finally
            {
                // Runs even if deletion throws. It re-appends the null row when it was absent and
                // the deletion made room below MaxCount, for example when a list at the limit
                // loses a record, then restores focus.
                this.AddNullRow();
                this.grdView.SetGridFocus(focusedItem);
            }

            #endregion
        }

        /// <summary>
        /// Enabled only when the window is loaded, the grid is bound to this ViewModel and the grid
        /// reports a selected data row.
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
                        
            if (!this.IsLoaded)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.grdCtrl.ItemsSource is JudgeMLFileSettings.ViewModel == false)
            {
                return;
            }

            if (!this.grdView.IsSelectedDataRow(false))
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Moves the selected record one position up through the collection's Up method, then
        /// refreshes the grid so order and row numbers redraw. CanExecute disables this for the
        /// first record and for a null selection.
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.CloseContextMenu();

            #region エディタが表示されている場合はエディタを閉じます

            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }

            #endregion

            object selectedItem;
            if (this.grdView.GetSelectedItem(out selectedItem))
            {
                this.MyData.Up(selectedItem as JudgeMLFileSettings.ViewModelInfo);
            }
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// Enabled only for a single selection that matches the focused row, is a real record and
        /// is not already first in the list.
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.grdCtrl.ItemsSource is JudgeMLFileSettings.ViewModel == false)
            {
                return;
            }

            if (!this.grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            object selectedItem;
            if (!this.grdView.GetSelectedItem(out selectedItem))
            {
                return;
            }

            // A null selection, such as the null row, has no position to move from.
            if (selectedItem == null)
            {
                return;
            }
            if (selectedItem.Equals(this.MyData[0]))
            {
                return;
            }

            e.CanExecute = true;

        }

        /// <summary>
        /// Moves the selected record one position down through the collection's Down method, then
        /// refreshes the grid so order and row numbers redraw.
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.CloseContextMenu();

            #region エディタが表示されている場合はエディタを閉じます

            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }

            #endregion

            object selectedItem;
            if (this.grdView.GetSelectedItem(out selectedItem))
            {
                this.MyData.Down(selectedItem as JudgeMLFileSettings.ViewModelInfo);
            }
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// Enabled only for a single selected real record that is not already the last real record.
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }
            if (this.MyData == null)
            {
                return;
            }

            if (this.grdCtrl.ItemsSource is JudgeMLFileSettings.ViewModel == false)
            {
                return;
            }

            if (!this.grdView.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            object selectedItem;
            if (!this.grdView.GetSelectedItem(out selectedItem))
            {
                return;
            }
            if (selectedItem == null)
            {
                return;
            }

            // With the null row at the end, the last real record sits at Count - 2, so that record
            // is excluded: in [A, B, null], only A can move down. The Count >= 2 check keeps the
            // index from going negative when the list holds only the null row.
            if (this.MyData.Contains(null))
            {
                if (this.MyData.Count >= 2)
                {
                    if (!selectedItem.Equals(this.MyData[this.MyData.Count - 2]))
                    {
                        e.CanExecute = true;
                    }
                }
            }
            else
            {
                // Without a null row, the last record is at Count - 1: in [A, B, C], A and B can
                // move down.
                if (!selectedItem.Equals(this.MyData[this.MyData.Count - 1]))
                {
                    e.CanExecute = true;
                }
            }
        }
        



        #endregion


        #region "コンストラクタ"

        /// <summary>
        /// MyData is assigned before InitializeComponent, so the DataContext already holds the
        /// ViewModel when the XAML content is built. SetUiString must follow InitializeComponent
        /// because it writes to named controls created there. The null row is appended last, after
        /// the grid is bound.
        /// </summary>
        public JudgeMLFileSettings(EnumOperateEdition OperateEdition, 
            TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileSettings Settings)
        {
            this.m_eOperateEdition = OperateEdition;
            this.m_oJudgeMLFileSettings = Settings;
            // ViewModel.Create copies each entry into an editable record but keeps the settings'
            // CompareOption object itself rather than a copy.
            this.MyData = JudgeMLFileSettings.ViewModel.Create(this.m_oJudgeMLFileSettings);
            this.InitializeComponent();
            this.SetUiString();
            this.grdCtrl.ItemsSource = this.MyData;
            this.AddNullRow();
        }

        #endregion

        #region "公開メソッド"

        /// <summary>
        /// Writes the edited records (without the null row) and the compare option back into the
        /// settings object passed to the constructor, and returns that same object. The caller's
        /// instance is therefore changed even if the return value is ignored. DialogResult is not
        /// checked, so the result reflects whatever the grid currently holds.
        /// </summary>
        public TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileSettings GetData()
        {
            this.m_oJudgeMLFileSettings.JudgeMLFileInfos = this.MyData.GetData();
            this.m_oJudgeMLFileSettings.CompareOption = this.MyData.CompareOption;
            return this.m_oJudgeMLFileSettings;
        }


        #endregion

        #region "プロパティ"

        /// <summary>
        /// The ViewModel is kept in DataContext rather than in a field. The getter returns null if
        /// DataContext holds anything else, and the CanExecute handlers return early in that case.
        /// </summary>
        private JudgeMLFileSettings.ViewModel MyData
        {
            get { return this.DataContext as JudgeMLFileSettings.ViewModel; }
            set { this.DataContext = value; }
        }

        
        /// <summary>
        /// Upper bound on list entries, read from the settings class; the add, null-row, drop-in
        /// and OK checks all compare MyData.Count against it.
        /// </summary>
        private int MaxCount
        {
            get
            {
                return TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileSettings.JudgeMLFileInfoApplicationMaxCount;
            }
        }
        #endregion

        #region "プライベートメソッド"

        /// <summary>
        /// Loads every visible text from the dialog's string resources and sets the help topic that
        /// the Help button opens.
        /// </summary>
        private void SetUiString()
        {
            this.Title = MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.Title;
            this.ctlContent.GuideText =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.GuideText;
            this.BarItemAdd.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemAddContent;
            this.BarItemAdd.Description =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemAddDescription;
            this.BarItemDelete.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemDeleteContent;
            this.BarItemDelete.Description =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemDeleteDescription;
            this.BarItemMoveUp.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemMoveUpContent;
            this.BarItemMoveUp.Description =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemMoveUpDescription;
            this.BarItemMoveDown.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemMoveDownContent;
            this.BarItemMoveDown.Description =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.BarItemMoveDownDescription;
            this.colNumber.Header =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.GridColumnNumberHeader;
            this.colKey.Header =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.GridColumnKeyHeader;
            this.colMLFilePath.Header =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.GridColumnLayoutHeader;
            this.expAdvancedSettings.Header =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.AdvancedSettingsExpanderHeader;
            this.chkIsIgnoreLeadingAndTrailingWhiteSpace.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent;
            this.chkIsIgnoreCase.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.IsIgnoreCaseCheckBoxContent;
            this.btnAdd.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.AddButtonContent;
            this.btnDelete.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.DeleteButtonContent;
            this.btnUp.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.MoveUpButtonContent;
            this.btnDown.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.MoveDownButtonContent;
            this.btnOK.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.OkButtonContent;
            this.btnCancel.Content =
                MLWatchSettingTool.Windows.UI.Dialog.JudgeMLFileSettingsString.CancelButtonContent;
            this.HelpId = TELRIVIA.MLV5.MLWatchUILibrary.Application.HelpIdDictionary.JudgeMLFileSettingsDialog;
        }

        /// <summary>
        /// Joins validation messages one per line and returns an empty string for null input. ["x",
        /// "y"] gives x, a newline, then y, with no trailing newline, because AppendLine runs only
        /// before the second and later items.
        /// </summary>
        private string BuildInvalidMessage(IEnumerable<string> InvalidNameMessage)
        {
            if (InvalidNameMessage == null)
            {
                return string.Empty;
            }
            StringBuilder string_Temp = new StringBuilder();
            foreach (var it in InvalidNameMessage)
            {
                if (string_Temp.Length > 0)
                {
                    string_Temp.AppendLine();
                }
                string_Temp.Append(it);
            }
            return string_Temp.ToString();
        }

        /// <summary>
        /// Appends the single null row that the grid shows as the new-entry line. It does so only
        /// when no null row exists and the count (which then holds only real records) is below
        /// MaxCount, so the list never exceeds the limit. Returns whether a row was added.
        /// </summary>
        private bool AddNullRow()
        {
            if (this.MyData != null && this.MyData != null &&
                !this.MyData.Contains(null) && this.MyData.Count < this.MaxCount)
            {
                this.MyData.Add(null);
                return true;
            }
            return false;
        }
        
        private void CloseContextMenu()
        {
            this.dxbManager.CloseAllPopups();
        }
    
        #endregion

        #region "イベント処理"

        /// <summary>
        /// Fills the unbound number column. Real records show their visible position plus one, so
        /// the first visible row reads 1 and numbering follows the current order. The null row,
        /// which is not a JudgeMLFileInfo, shows an asterisk.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            var rowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as
                TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo;

            if (e.Column == this.colNumber &&
                e.IsGetData)
            {
                if (rowData != null)
                {
                    e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(
                        this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    e.Value = "*";
                }
            }
        }
        
        /// <summary>
        /// Caps typing length when a cell editor opens: the key text box gets KeyMaxLength and the
        /// path button editor gets FilePathMaxLength. Other columns keep their editor's default.
        /// </summary>
        private void grdView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if (e.Column == this.colKey)
            {
                var editBox = e.Editor as DevExpress.Xpf.Editors.TextEdit;
                if (editBox != null)
                {
                    editBox.MaxLength = TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo.KeyMaxLength;
                }
            }
            else if (e.Column == this.colMLFilePath)
            {
                var editBox = e.Editor as DevExpress.Xpf.Editors.ButtonEdit;
                if (editBox != null)
                {
                    editBox.MaxLength = TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo.FilePathMaxLength;
                }
            }
        }

        /// <summary>
        /// Turns the first edit in the null row into a real record. Edits on existing rows
        /// (non-null e.Row) and non-data row handles are ignored.
        /// </summary>
        private void grdView_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            if (e.Row != null)
            {
                return;
            }

            if (!TELRIVIA.MLV5.Controls.MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle))
            {
                return;
            }

            // When the active editor has IgnoreIMEValidate set, its current text is captured here
            // so it can be written back into the editor reopened on the new record.
            bool ignoreIMEValidate = false;
            string imeInputText = string.Empty;

            // Below the limit, the new record is inserted just above the null row so the null row
            // stays last: [A, null] has Count 2 and insertIndex 1, giving [A, new, null].
            if (this.MyData.Count < this.MaxCount)
            {
                JudgeMLFileSettings.ViewModelInfo newRecord =
                    new JudgeMLFileSettings.ViewModelInfo();
                // DoValidate runs on the still empty record, so its validation state is already
                // set when the grid first asks it for errors.
                newRecord.DoValidate(this.m_eOperateEdition);
                int insertIndex = this.MyData.Count - 1;

                if (this.grdView.ActiveEditor != null)
                {
                    if (this.grdView.ActiveEditor is ButtonEditBase)
                    {
                        var editor = this.grdView.ActiveEditor as ButtonEditBase;
                        if (editor != null)
                        {
                            if (editor.IgnoreIMEValidate)
                            {
                                ignoreIMEValidate = true;
                                imeInputText = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                            }
                        }
                    }
                    else if (this.grdView.ActiveEditor is TextEditBase)
                    {
                        var editor = this.grdView.ActiveEditor as TextEditBase;
                        if (editor != null)
                        {
                            if (editor.IgnoreIMEValidate)
                            {
                                ignoreIMEValidate = true;
                                imeInputText = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                            }
                        }
                    }
                }
                
                // After the insert, selection is cleared and moved to the new row alone.
                this.MyData.Insert(insertIndex, newRecord);
                this.grdView.ClearSelection();
                var rowHandle = this.grdCtrl.GetRowHandleByListIndex(insertIndex);
                this.grdView.SelectRow(rowHandle);
            }
            else
            {
                if (this.grdView.ActiveEditor != null)
                {
                    if (this.grdView.ActiveEditor is ButtonEditBase)
                    {
                        var editor = this.grdView.ActiveEditor as ButtonEditBase;
                        if (editor != null)
                        {
                            if (editor.IgnoreIMEValidate)
                            {
                                ignoreIMEValidate = true;
                                imeInputText = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                            }
                        }
                    }
                    else if (this.grdView.ActiveEditor is TextEditBase)
                    {
                        var editor = this.grdView.ActiveEditor as TextEditBase;
                        if (editor != null)
                        {
                            if (editor.IgnoreIMEValidate)
                            {
                                ignoreIMEValidate = true;
                                imeInputText = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                            }
                        }
                    }
                }

                // At the limit, the null row itself is replaced. With a limit of 3, [A, B, null]
                // becomes [A, B, new], and no null row remains because the list now holds MaxCount
                // records.
                this.MyData.Remove(null);
                JudgeMLFileSettings.ViewModelInfo newRecord =
                    new JudgeMLFileSettings.ViewModelInfo();
                newRecord.DoValidate(this.m_eOperateEdition);
                this.MyData.Add(newRecord);
                this.grdView.ClearSelection();
                var rowHandle =
                    this.grdCtrl.GetRowHandleByListIndex(this.MyData.Count - 1);
                this.grdView.SelectRow(rowHandle);
            }

            // Captured text is restored only when there is some. The editor is reopened first so
            // an active editor exists to receive it.
            if (ignoreIMEValidate &&
                string.IsNullOrEmpty(imeInputText) == false)
            {
                this.grdView.ShowEditor();
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.ActiveEditor.EditValue = imeInputText;
                }
            }

            // Commits the editor value to the record, redraws the grid including row numbers, and
            // reopens the editor so typing continues in the new row.
            this.grdView.PostEditor();
            this.grdCtrl.RefreshData();
            this.grdView.ShowEditor();
        }

        /// <summary>
        /// Revalidates a real record after any cell change and redraws only that row, so its error
        /// indicators update; the null row is skipped.
        /// </summary>
        private void grdView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            var viewRow =  e.Row as JudgeMLFileSettings.ViewModelInfo;
            if (viewRow == null)
            {
                return;
            }
            viewRow.DoValidate(this.m_eOperateEdition);
            this.grdCtrl.RefreshRow(e.RowHandle);
        }

        /// <summary>
        /// Handles the path editor's browse button. It reads the cell's current path to seed the
        /// file dialog, and on OK writes the chosen file into the editor and commits it. Cancelling
        /// leaves the cell unchanged.
        /// </summary>
        private void MLFilePathEdit_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            string currentPath = string.Empty;
            this.grdCtrl.View.ShowEditor();
            if (this.grdCtrl.View.ActiveEditor != null)
            {
                // The as cast yields null for a non-string value, and that null is then passed on
                // as the dialog's FileName.
                currentPath = this.grdCtrl.View.ActiveEditor.EditValue as string;
            }
            var File = TELRIVIA.MLV5.Controls.CustomOpenFileDialog.Create(
                EnumFileDialogType.SelectLayout);
            File.Title = TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.FolderSettingsString.MLFilePathFileDialogTitle;
            File.Filter = TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls.FolderSettingsString.MLFilePathFileDialogFilter;
            File.FileName = currentPath;
            if (File.ShowDialog(this) != EnumResult.OK)
            {
                return;
            }
            // ShowEditor is called again so an active editor is present to take the chosen file
            // name before it is posted into the record.
            this.grdCtrl.View.ShowEditor();
            if (this.grdCtrl.View.ActiveEditor != null)
            {
                this.grdCtrl.View.ActiveEditor.EditValue = File.FileName;
            }
            this.grdView.PostEditor();
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// Sorts the collection itself, so list order, row numbers and the order GetData saves all
        /// follow the chosen column. The null row is removed first because the LINQ orderby would
        /// read Key or MLFilePath on it and throw. It is appended again in finally so it stays
        /// last.
        /// </summary>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder,
            TELRIVIA.MLV5.Controls.MlGridColumn oOldSortedColumn,
            EnumSortOrder eNewSortOrder,
            TELRIVIA.MLV5.Controls.MlGridColumn oNewSortedColumn)
        {
            bool containsNull = false;
            string errorMessage = string.Empty;
            bool sortResult = true;
            try
            {
                if (this.MyData.Contains(null))
                {
                    this.MyData.Remove(null);
                    containsNull = true;
                }

                // Only the key and path columns sort, in the direction given by the column's own
                // MlSortOrder. Any other column or order leaves sortResult true and the record
                // order as it was.
                if (oNewSortedColumn == this.colKey)
                {
                    if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Ascending)
                    {
                        var SortData =
                            from oSortItem in this.MyData
                            orderby oSortItem.Key
                            select oSortItem;
                        sortResult = this.MyData.Sort(SortData.ToList(), out errorMessage);
                    }
                    else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                    {
                        var SortData =
                            from oSortItem in this.MyData
                            orderby oSortItem.Key descending
                            select oSortItem;
                        sortResult = this.MyData.Sort(SortData.ToList(), out errorMessage);
                    }
                }
                else if (oNewSortedColumn == this.colMLFilePath)
                {
                    if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Ascending)
                    {
                        var SortData =
                            from oSortItem in this.MyData
                            orderby oSortItem.MLFilePath
                            select oSortItem;
                        sortResult = this.MyData.Sort(SortData.ToList(), out errorMessage);
                    }
                    else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                    {
                        var SortData =
                            from oSortItem in this.MyData
                            orderby oSortItem.MLFilePath descending
                            select oSortItem;
                        sortResult = this.MyData.Sort(SortData.ToList(), out errorMessage);
                    }
                }
                // Sort reports failure through its return value, and the text it places in
                // errorMessage is shown as a warning.
                if (!sortResult)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(errorMessage,
                        MessageBoxButton.OK, null,
                        "#AppName#");
                }
            }
            finally
            {
                // The null row is re-added only if it was removed here and is still absent, so a
                // second null row is never created.
                if (containsNull && !this.MyData.Contains(null))
                {
                    this.MyData.Add(null);
                }
            }
            
        }

        #endregion

        #region "OKボタン"

        /// <summary>
        /// Validates before closing. The null row is removed first so it neither counts toward
        /// MaxCount nor reaches validation. The finally block restores it on every exit, including
        /// the early returns and a successful close.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            bool containNull = false;
            try
            {
                if (this.MyData.Contains(null))
                {
                    this.MyData.Remove(null);
                    containNull = true;
                }

                // More real records than MaxCount block closing with a range warning, and keyboard
                // focus returns to the grid.
                if (MaxCount < this.MyData.Count)                    
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                        TELRIVIA.MLV5.MLWatchLibrary.String.InvalidMLWatchSettings.JudgeMLFileSettingsJudgeMLFileInfoCountOutOfRange,
                        MessageBoxButton.OK, null,
                        "#AppName#");
                    Keyboard.Focus(this.grdView);
                    return;
                }
                foreach (JudgeMLFileSettings.ViewModelInfo it in this.MyData)
                {
                    if (it != null)
                    {
                        // Stops at the first invalid record and shows its messages. It then
                        // focuses that row and opens the editor on the failing column, preferring
                        // Key over MLFilePath and falling back to the number column when neither
                        // type is reported.
                        if (!it.DoValidate(this.m_eOperateEdition))
                        {
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(
                                BuildInvalidMessage(it.GetInvalidMessage()),
                                MessageBoxButton.OK, null,
                                "#AppName#");
                            TELRIVIA.MLV5.Controls.MlGridColumn col = this.colNumber;
                            if (it.HasInvalidData(new List<JudgeMLFileInfo.EnumValidateType>() { JudgeMLFileInfo.EnumValidateType.Key }))
                            {
                                col = this.colKey;
                            }
                            else if (it.HasInvalidData(new List<JudgeMLFileInfo.EnumValidateType>() { JudgeMLFileInfo.EnumValidateType.MLFilePath }))
                            {
                                col = this.colMLFilePath;
                            }
                            Keyboard.Focus(this.grdView);
                            // The column is focused and the editor opened only if the grid managed
                            // to focus the record.
                            if (this.grdView.SetGridFocus(it))
                            {
                                this.grdView.FocusedColumn = col;
                                this.grdView.ShowEditor();
                            }
                            return;
                        }
                    }
                }
                this.DialogResult = true;
                this.Close();
                return;
            }
            finally
            {
                if (containNull && !this.MyData.Contains(null))
                {
                    this.MyData.Add(null);
                }
            }
        }

        #endregion

        #region ヘルプボタン

        /// <summary>
        /// Opens the help topic set in SetUiString; any exception is shown as a warning rather than
        /// propagated.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TELRIVIA.MLV5.Common.App.Data.HelpInfo.ShowHelp(this.HelpId);
            }
            catch (Exception err)
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(err.Message,
                        MessageBoxButton.OK, null,
                        "#AppName#");
            }
        }

        #endregion

        #region "メンバ変数"

        /// <summary>
        /// Edition passed to every DoValidate call, so validation follows the edition chosen by the
        /// caller.
        /// </summary>
        private readonly EnumOperateEdition m_eOperateEdition;

        /// <summary>
        /// The caller's settings object; GetData overwrites its list and compare option in place.
        /// </summary>
        private TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileSettings m_oJudgeMLFileSettings;

        #endregion

        #region "インナークラス"

        /// <summary>
        /// UI表示用レコードのクラス
        /// </summary>
        private class ViewModelInfo : TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo, 
            DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
        {
            #region "公開メソッド"

            /// <summary>
            /// Copies Key and MLFilePath into a new editable record, so edits in the grid leave the
            /// caller's entries untouched until GetData builds fresh ones.
            /// </summary>
            public static JudgeMLFileSettings.ViewModelInfo Create(
                TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo JudgeMLFileInfo)
            {
                JudgeMLFileSettings.ViewModelInfo NewData =
                    new JudgeMLFileSettings.ViewModelInfo()
                    {
                        Key = JudgeMLFileInfo.Key,
                        MLFilePath = JudgeMLFileInfo.MLFilePath
                    };
                return NewData;

            }

            /// <summary>
            /// Returns a new plain JudgeMLFileInfo carrying the record's Key and MLFilePath, so the
            /// saved list holds no ViewModelInfo instances.
            /// </summary>
            public TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo GetData()
            {
                return new TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo()
                {
                    Key = base.Key,
                    MLFilePath = base.MLFilePath
                };
            }

            public override object Clone()
            {
                return base.Clone();
            }

            #endregion

            #region "IDXDataErrorInfo 実装"

            /// <summary>
            /// Supplies per-cell error text to the grid. The property name selects which validation
            /// type to check. Only when that check finds invalid data is a warning with the
            /// combined messages written into info; otherwise info is left unchanged.
            /// </summary>
            void DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo.GetPropertyError(string propertyName,
                DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
            {
                // Stays null for property names other than Key and MLFilePath.
                List<JudgeMLFileInfo.EnumValidateType> PropcessTypes = null;
                if (propertyName == TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo.KeyPropertyName)
                {
                    PropcessTypes = new List<JudgeMLFileInfo.EnumValidateType>()
                    {
                        JudgeMLFileInfo.EnumValidateType.Key
                    };
                }
                else if (propertyName == TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileInfo.MLFilePathPropertyName)
                {
                    PropcessTypes = new List<JudgeMLFileInfo.EnumValidateType>()
                    {
                        JudgeMLFileInfo.EnumValidateType.MLFilePath
                    };
                }
                if (!base.HasInvalidData(PropcessTypes))
                {
                    return;
                }
                SetErrorInfo(info,
                   TELRIVIA.MLV5.MLWatchLibrary.Incident.InvalidMessageFormat.Conbine(base.GetInvalidMessage(PropcessTypes)),
                    DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }

            /// <summary>
            /// Empty, so no row-level error is reported; errors appear only per cell.
            /// </summary>
            void DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo.GetError(
                DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
            {

            }

            private void SetErrorInfo(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info, string errorText,
                DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType)
            {
                info.ErrorText = errorText;
                info.ErrorType = errorType;
            }

            #endregion
        }

        /// <summary>
        /// UI表示用データクラス
        /// </summary>
        private class ViewModel : 
            TELRIVIA.MLV5.Common.MLDataCollectionBase<JudgeMLFileSettings.ViewModelInfo>
        {
            #region "公開メソッド"

            /// <summary>
            /// Wraps each stored entry in a ViewModelInfo, leaving the collection empty when the
            /// stored list is null. It keeps a reference to the settings' CompareOption, replacing
            /// the default created by the field initializer.
            /// </summary>
            public static ViewModel Create(TELRIVIA.MLV5.MLWatchLibrary.Application.Data.JudgeMLFileSettings Settings)
            {
                JudgeMLFileSettings.ViewModel NewData = new JudgeMLFileSettings.ViewModel();
                if (Settings.JudgeMLFileInfos != null)
                {
                    foreach (var it in Settings.JudgeMLFileInfos)
                    {
                        NewData.Add(JudgeMLFileSettings.ViewModelInfo.Create(it));
                    }
                }
                NewData.m_oCompareOption = Settings.CompareOption;
                return NewData;

            }
            /// <summary>
            /// Builds the list for saving in current display order, skipping null entries such as
            /// the new-entry row.
            /// </summary>
            public TELRIVIA.MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeMLFileInfo GetData()
            {
                TELRIVIA.MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeMLFileInfo NewData =
                    new TELRIVIA.MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeMLFileInfo();
                foreach (JudgeMLFileSettings.ViewModelInfo it in this)
                {
                    if (it != null)
                    {
                        NewData.Add(it.GetData());
                    }
                }
                return NewData;
            }

            /// <summary>
            /// Has no setter; it returns the object held since Create, which GetData assigns back
            /// to the settings.
            /// </summary>
            public TELRIVIA.MLV5.MLWatchLibrary.Application.Data.CompareOption CompareOption
            {
                get { return this.m_oCompareOption; }
            }
            #endregion

            #region "オーバーライド"

            /// <summary>
            /// Builds a new collection from clones of each record and, when present, a clone of the
            /// compare option. A null compare option leaves the new instance with its field
            /// default.
            /// </summary>
            public override object Clone()
            {
                JudgeMLFileSettings.ViewModel NewData = new JudgeMLFileSettings.ViewModel();
                foreach (var it in this)
                {
                    NewData.Add(it.Clone() as JudgeMLFileSettings.ViewModelInfo);
                }
                if (this.m_oCompareOption != null)
                {
                    NewData.m_oCompareOption = this.m_oCompareOption.Clone() 
                        as TELRIVIA.MLV5.MLWatchLibrary.Application.Data.CompareOption;
                }
                return NewData;
            }

            #endregion

            #region "メンバ変数"

            /// <summary>
            /// Starts as a fresh CompareOption and is replaced in Create by the settings' own
            /// object.
            /// </summary>
            private TELRIVIA.MLV5.MLWatchLibrary.Application.Data.CompareOption 
                m_oCompareOption = new TELRIVIA.MLV5.MLWatchLibrary.Application.Data.CompareOption();

            #endregion
        }

        #endregion
    }
}
