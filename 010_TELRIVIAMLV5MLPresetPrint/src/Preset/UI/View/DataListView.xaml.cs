using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Controls.PopupCalendarContent;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput;
using static TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Windows.Controls;
using DevExpress.Xpf.Editors.Validation;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// DataListView.xaml 的互動邏輯
    /// </summary>
    public partial class DataListView : WorkWindowView
    {
        #region Const

        /// <summary>
        /// Name constants for the seven grid columns, from the row number through the cut quantity.
        /// </summary>
        public static class Const
        {
            public static class ColumnName
            {
                public const string RowNumber = "colRowNumber";
                public const string CallKey = "colCallKey";
                public const string SearchKey = "colSearchKey";
                public const string LayoutFileName = "colLayoutFileName";
                public const string SortFileName = "colSortFileName";
                public const string PrintQuantity = "colPrintQuantity";
                public const string CutQuantity = "colCutQuantity";
            }
        }

        #endregion

        #region Field

        /// <summary>
        /// Reset and possibly set by grdView_ValidateRow on every row validation, and read by
        /// Commit straight after CommitEditing, so Commit returns Error exactly when the latest
        /// validation rejected the call key.
        /// </summary>
        private bool m_bHadValidateError;
        /// <summary>
        /// Set true in grdView_CellValueChanging when a call-key or search-key edit really changed
        /// the text. It is handed to the Enter handling in grdCtrl_PreviewKeyDown and cleared
        /// there, and it is also cleared whenever an editor hides or a search popup opens or
        /// closes.
        /// </summary>
        private bool m_bIsNeedSearchOnPressEnterKey;

        #endregion

        #region ViewModel

        /// <summary>
        /// Typed access to DataContext; the as cast yields null when DataContext holds another
        /// type, which the editor-showing handlers test for while most other members use the view
        /// model directly.
        /// </summary>
        public PresetDataViewModel ViewModel
        {
            get { return this.DataContext as PresetDataViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataListView"/> class.
        /// </summary>
        public DataListView()
        {
            this.InitializeComponent();

            // Each editable column carries its editor settings in Tag, and DeactivateEditor reads
            // the focused column's Tag back. The row-number and file-name columns get no tag, so
            // DeactivateEditor returns null when one of them is focused, and SetFocusCollumn then
            // falls back to the call-key column.
            this.colCallKey.Tag = new PresetDataEditorSettings(EnumEditorType.CallKey);
            this.colSearchKey.Tag = new PresetDataEditorSettings(EnumEditorType.SearchKey);
            this.colPrintQuantity.Tag = new PresetDataEditorSettings(EnumEditorType.PrintQuantity);
            this.colCutQuantity.Tag = new PresetDataEditorSettings(EnumEditorType.CutQuantity);
        }

        #endregion

        #region Method

        /// <summary>
        /// 啟動編輯的事件。
        /// </summary>
        /// <param name="ActiveEditorSettings">編輯器的設定檔。</param>
        public void ActivateEditor(PresetDataEditorSettings ActiveEditorSettings)
        {
            // Focus is synced from the view model before FocusedRowHandleChanged is attached, so
            // this first move does not write an index back into the view model.
            this.RefreshRowSelection();

            // Each handler attached here is detached in DeactivateEditor; calling ActivateEditor
            // twice without a DeactivateEditor in between would attach every handler twice and run
            // it twice per event.
            this.grdCtrl.PreviewKeyDown += this.grdCtrl_PreviewKeyDown;
            this.grdView.InvalidRowException += this.grdView_InvalidRowException;
            this.grdView.ValidateRow += this.grdView_ValidateRow;
            this.grdView.CellValueChanging += this.grdView_CellValueChanging;
            this.grdView.CellValueChanged += this.grdView_CellValueChanged;
            this.grdCtrl.CustomUnboundColumnData += this.grdCtrl_CustomUnboundColumnData;
            this.grdView.SelectionChanged += this.grdView_SelectionChanged;
            this.grdView.RowUpdated += this.grdView_RowUpdated;
            this.grdView.FocusedRowHandleChanged += this.grdView_FocusedRowHandleChanged;
            this.grdView.ShowingEditor += this.grdView_ShowingEditor;
            this.grdView.ShownEditor += this.grdView_ShownEditor;
            this.grdView.HiddenEditor += this.grdView_HiddenEditor;
            this.grdCtrl.GotKeyboardFocus += this.grdCtrl_GotKeyboardFocus;
            this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;

            // The rest waits for Loaded priority so the grid has laid out its rows before
            // selection, column focus and the editor are set; the row selection is taken from the
            // view model again at that later point.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                this.RefreshRowSelection();

                //移到新的資料列
                this.grdView.ClearSelection();
                // Only the focused row stays selected, which turns any earlier multi-row selection
                // into a single row.
                this.grdView.SelectRow(this.grdView.FocusedRowHandle);

                // Opens the editor on the column named by the settings passed in, with the
                // call-key column as the default.
                this.SetFocusCollumn(ActiveEditorSettings);

                //強行進編輯塊
                this.grdCtrl.SetCellValue(this.grdView.FocusedRowHandle, this.grdView.FocusedColumn, this.grdCtrl.GetCellValue(this.grdView.FocusedRowHandle, this.grdView.FocusedColumn));
                return;
            }));
        }

        /// <summary>
        /// 結束編輯事件。
        /// </summary>
        /// <returns>編輯器設定檔。</returns>
        public PresetDataEditorSettings DeactivateEditor()
        {
            // Detaches the same fourteen handlers that ActivateEditor attached. After this the
            // unbound row-number and print-quantity cells get no data from
            // grdCtrl_CustomUnboundColumnData until the next activation.
            this.ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            this.grdView.HiddenEditor -= this.grdView_HiddenEditor;
            this.grdView.ShownEditor -= this.grdView_ShownEditor;
            this.grdView.ShowingEditor -= this.grdView_ShowingEditor;
            this.grdView.FocusedRowHandleChanged -= this.grdView_FocusedRowHandleChanged;
            this.grdView.RowUpdated -= this.grdView_RowUpdated;
            this.grdView.SelectionChanged -= this.grdView_SelectionChanged;
            this.grdCtrl.CustomUnboundColumnData -= this.grdCtrl_CustomUnboundColumnData;
            this.grdCtrl.PreviewKeyDown -= this.grdCtrl_PreviewKeyDown;
            this.grdView.CellValueChanged -= this.grdView_CellValueChanged;
            this.grdView.CellValueChanging -= this.grdView_CellValueChanging;
            this.grdView.ValidateRow -= this.grdView_ValidateRow;
            this.grdView.InvalidRowException -= this.grdView_InvalidRowException;
            this.grdCtrl.GotKeyboardFocus -= this.grdCtrl_GotKeyboardFocus;

            PresetDataEditorSettings EditorSettings = null;

            // The result lets a later ActivateEditor reopen the same column; it is null when no
            // column is focused or the focused column has no settings in its Tag.
            if (this.grdView.FocusedColumn != null)
            {
                EditorSettings = this.grdView.FocusedColumn.Tag as PresetDataEditorSettings;
            }

            return EditorSettings;
        }

        /// <summary>
        /// 更新編輯器的顯示。
        /// </summary>
        public void RefreshEditor()
        {
            // When the view model has a focused record whose list index maps to a data row, its
            // call key is written into that cell and the row becomes the only selection. The
            // editor is then closed, the data refreshed so unbound columns are recomputed, and the
            // editor reopened on the same column.
            if (this.ViewModel.FocusedRecordIndex != null)
            {
                // Row handles and list indexes differ once the grid is sorted or filtered, so the
                // view model's list index must always go through this mapping.
                int nContentRowHandle = this.grdCtrl.GetRowHandleByListIndex(this.ViewModel.FocusedRecordIndex.Value);
                if (MlGridView.IsDataRowHandle(nContentRowHandle))
                {
                    this.grdCtrl.SetCellValue(nContentRowHandle, this.colCallKey, this.ViewModel.FocusedRecord.CallKey);

                    this.grdView.ClearSelection();
                    this.grdView.SelectRow(nContentRowHandle);
                }
            }

            // The editor is closed before RefreshData so the refresh does not work against a value
            // still held in the open editor.
            this.grdView.CloseEditor();
            this.grdCtrl.RefreshData();
            
            this.ShowGridEditor();
        }

        /// <summary>
        /// Post編輯器，但不結束編輯狀況。
        /// </summary>
        public void PostEditor()
        {
            // Pushes the editor's text into the cell but leaves the editor open; Commit and
            // CallRecordFromSearch call this before they read or replace record data.
            this.grdView.PostEditor();
        }

        /// <summary>
        /// 關閉編輯器。
        /// </summary>
        public void CloseEditor()
        {
            this.grdView.CloseEditor();
        }

        /// <summary>
        /// 更新輸入項目的內容。
        /// </summary>
        /// <param name="RecordIndex">預約項目索引。</param>
        /// <param name="Field"></param>
        /// <param name="InputItem">輸入項目。</param>
        /// <param name="IsRefreshData">是否要重新整理欄位內容。</param>
        /// <param name="IsHandleFocus">不使用。</param>
        public void RefreshInputEditField(int RecordIndex, FieldInformation Field, TELRIVIA.MLV5.Common.Input.Data.Input InputItem, bool IsRefreshData = true, bool IsHandleFocus = true)
        {
            // Int32.MinValue marks no row. The catch and the IsDataRowHandle check together turn
            // an unknown index into a silent return, and when IsRefreshData is false the method
            // has nothing further to do.
            int nContentRowHandle = Int32.MinValue;

            try
            {
                nContentRowHandle = this.grdCtrl.GetRowHandleByListIndex(RecordIndex);
            }
            catch
            {
                // 如果不存在此索引，則是 DataRowHandle.InvalidRow 或 DataRowHandle.UnspecifiedRow。如果不存在，就不會往下執行。
                nContentRowHandle = Int32.MinValue;
            }

            if (!MlGridView.IsDataRowHandle(nContentRowHandle))
            {
                return;
            }

            if (IsRefreshData)
            {
                // Redraws the row so its bound and unbound cells are read again from the record.
                this.grdCtrl.RefreshRow(nContentRowHandle);
            }
        }

        /// <summary>
        /// 將焦點移往編集器。
        /// </summary>
        public void SetFocus()
        {
            // Brings the preset data window forward first. The deferred part then focuses the
            // call-key cell of list index 0 and opens its editor; list index 0 is the first record
            // in the source list, which is not always the top row shown when the grid is sorted.
            TELRIVIA.MLV5.MLPresetPrint.Manager.Window.ActivePresetDataWindow();

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                this.grdView.FocusedColumn = this.colCallKey;
                this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByListIndex(0);

                this.grdView.ClearSelection();
                this.grdView.SelectRow(this.grdView.FocusedRowHandle);

                this.ShowGridEditor();
            }));
        }

        /// <summary>
        /// 強行輸入代號。
        /// </summary>
        public void CallEditor()
        {
            // A focused record that is mid-edit is committed first. When Commit reports Error,
            // which follows a failed call-key validation, nothing moves and the user stays on the
            // invalid row.
            if (this.ViewModel.FocusedRecord != null )
                if ( this.ViewModel.FocusedRecord.IsStatusEditing )
                    if (this.Commit() != EnumResult.OK)
                        return;

            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                // Keyboard focus goes to the view before the row and column are set, so the editor
                // opened below can receive input.
                Keyboard.Focus(this.grdView);

                // ReserveCount is used as a list index, so this targets the row just past the
                // reserved records, the trailing New row added when a record leaves New
                // status.
                this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByListIndex(this.ViewModel.ReserveCount);
                this.grdView.ClearSelection();
                this.grdView.SelectRow(this.grdView.FocusedRowHandle);

                this.grdView.FocusedColumn = this.colCallKey;
                this.ShowGridEditor();

                // Opens the drop-down of the call-key editor so the user lands straight in it;
                // nothing happens when the active editor is not a popup editor.
                CustomPopupBase oEditor = this.grdView.ActiveEditor as CustomPopupBase;
                if (oEditor != null)
                {
                    oEditor.IsPopupOpen = true;
                }
            }));
        }

        /// <summary>
        /// 確定編輯的後續處理。
        /// </summary>
        /// <returns>若有編輯錯誤，就回傳失敗。</returns>
        public EnumResult Commit()
        {
            // PostEditor pushes the cell text, and CommitEditing ends the row edit, which goes
            // through grdView_ValidateRow and sets m_bHadValidateError. The flag is read only
            // after that. On success the focused record's status is committed, and the view model
            // is told to refresh the status display, the reserve count and command availability.
            this.PostEditor();
            this.grdView.CommitEditing();

            if (this.m_bHadValidateError) return EnumResult.Error;

            this.ViewModel.FocusedRecord.CommitStatus();

            this.ViewModel.NotifyFocusedRecordStatusChanged();
            this.ViewModel.NotifyReserveCountChanged();
            this.ViewModel.AllCommandCanExecute();

            return EnumResult.OK;
        }

        /// <summary>
        /// 當輸入項目顯示檢查錯誤時，設定錯誤並跳轉至預約項目。
        /// </summary>
        /// <param name="oInput">輸入項目。</param>
        /// <param name="oRecord">預約項目。</param>
        /// <param name="oFieldSettings">欄位設定檔。</param>
        /// <param name="nReserveRecordIndex">跳轉至預約項目的索引。</param>
        public void DoInputCheckError(
            TELRIVIA.MLV5.Common.Input.Data.Input oInput,
            ReserveRecord oRecord,
            FieldSettings oFieldSettings,
            int nReserveRecordIndex)
        {
            // Marks the failing input's flag as "1" and clears every earlier flag to "0", leaving
            // later flags unchanged. For example, with four flags and the failing input at index
            // 2, flags 0 and 1 become "0", flag 2 becomes "1" and flag 3 keeps its value. An input
            // that has no slot in the list changes no flags.
            if (oInput == null || oRecord == null || oFieldSettings == null) return;

            ///設定輸入項目的檢查結果。
            int nInputIndex = oFieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
            if (nInputIndex != -1 && oRecord.HasInputErrors.Count > nInputIndex)
            {
                oRecord.HasInputErrors[nInputIndex] = "1";
                for (int nHasErrorIndex = 0; nHasErrorIndex < oRecord.HasInputErrors.Count && nHasErrorIndex < nInputIndex; nHasErrorIndex++)
                {
                    oRecord.HasInputErrors[nHasErrorIndex] = "0";
                }
            }

            ///跳轉至預約項目。
            if (nReserveRecordIndex > 0)
            {
                // nReserveRecordIndex is 1-based: 0 or less means no jump, and 3 focuses list
                // index 2. The move is deferred to Loaded priority and leaves only that row
                // selected.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByListIndex(nReserveRecordIndex - 1);
                    this.grdView.ClearSelection();
                    this.grdView.SelectRow(this.grdView.FocusedRowHandle);
                }));
            }
        }

        /// <summary>
        /// 當輸入項目顯示檢查錯誤時，清除檢查錯誤的資料。
        /// </summary>
        /// <param name="oRecord">目前的預約項目。</param>
        public void ClearInputCheckError(ReserveRecord oRecord)
        {
            // Resets every flag to "0"; a record with an empty flag list is left as it is.
            if (oRecord == null) return;

            for (int nIndex = 0; nIndex < oRecord.HasInputErrors.Count; nIndex++)
            {
                oRecord.HasInputErrors[nIndex] = "0";
            }
        }

        #endregion

        #region Event Method

        #region EditSearchControl

        /// <summary>
        /// 試著解析搜尋控制項。
        /// </summary>
        private bool TryParseSearchControl(object sender, out CustomPopupBase oEditor,out SearchViewModel.EnumSearchType eSearchType)
        {
            // Returns true only when sender is a popup editor and the focused column is call key
            // or search key, reporting which kind of search to run. When it returns false, oEditor
            // still holds the cast result and eSearchType is CallKey.
            oEditor = sender as CustomPopupBase;
            eSearchType = SearchViewModel.EnumSearchType.CallKey;

            if (oEditor == null) return false;

            if (this.grdView.FocusedColumn == this.colCallKey)
            {
                eSearchType = SearchViewModel.EnumSearchType.CallKey;
                return true;
            }
            else if (this.grdView.FocusedColumn == this.colSearchKey)
            {
                eSearchType = SearchViewModel.EnumSearchType.SearchKey;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 進行搜尋呼出預約項目。
        /// </summary>
        /// <param name="oSearchViewModel">搜尋的 ViewModel。</param>
        private void CallRecordFromSearch(SearchViewModel oSearchViewModel)
        {
            // Puts a clone of the selected search result into the focused row. Its input values
            // are filled in against the clone's own file, a rollback copy is taken if the row was
            // not already being edited, the clone's status is derived from the old row's status,
            // and the print-quantity cell is focused. The outer finally always resets the current
            // file, disposes the search view model, refreshes the editor and sends the view-model
            // notifications, even when nothing was selected.
            try
            {
                ReserveRecord oSearchItem = oSearchViewModel.SelectedItem as ReserveRecord;
                if (oSearchItem == null) return;

                ReserveRecord oRecord = this.ViewModel.FocusedRecord;
                if (oRecord == null) return;

                // A clone, not the search item itself, is stored in the reserve list below.
                ReserveRecord oNewRecord = oSearchItem.Clone() as ReserveRecord;

                ///依MLFile取得輸入內容。
                string sNowFilePath = Manager.File.FilePath;
                // The current file is switched to the clone's file so that file's field settings,
                // variables and date replacement info fill the input values. The inner finally
                // switches back even if the replacement throws.
                try
                {
                    Manager.File.ChangeCurrentMLFile(oNewRecord.MLFilePath);
                    FieldSettings oFieldSettings = Manager.File.PresetDataFieldSettings;
                    ReplaceDateTime oBase = Manager.Preset.GetDataSourceValueReplaceInfo();
                    ArrayOfVariable oVariableMLFile = Manager.File.MLFile != null ? Manager.File.MLFile.Variables : null;
                    ArrayOfVariable oVariableGlobal = Manager.File.GlobalFile != null ? Manager.File.GlobalFile.Variables : null;

                    Manager.Input.ReplaceDataSourceValue(
                        this.ViewModel.FocusedRecordIndex.Value,
                        oFieldSettings,
                        oNewRecord.InputValues,
                        oBase,
                        IsSetTableConvert: true,
                        IsSetInitialValue: true,
                        LocalVariables: oVariableMLFile,
                        GlobalVariables: oVariableGlobal);
                }
                finally
                {
                    Manager.File.ChangeCurrentMLFile(sNowFilePath);
                }

                ///如果狀態不是編輯中則紀錄為 Rollback 資料。
                if (oRecord.IsStatusEditing == false)
                {
                    this.ViewModel.CopyFocusedRecordToRollback();
                }

                //Post 結束編輯狀態後將狀態從 Editing 轉回正確的狀態在繼續做後面的設定。
                this.PostEditor();

                // Status is carried over onto the clone. The trailing New row becomes NewEditing
                // and appends a fresh New row while under MaxRecordCount. NewEditing keeps its
                // status. Import, ReservedModified and Reserved become ReservedModified.
                switch (oRecord.Status)
                {
                    case EnumReserveRecordStatus.New:
                        oNewRecord.Status = EnumReserveRecordStatus.NewEditing;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;

                        // At MaxRecordCount no fresh New row is appended, so the list stops
                        // growing and its last row is a real record.
                        if (this.ViewModel.ReserveRecords.Count < PresetRecordBase.MaxRecordCount)
                        {
                            this.ViewModel.ReserveRecords.Add(new ReserveRecord { Status = EnumReserveRecordStatus.New });
                        }
                        break;

                    case EnumReserveRecordStatus.NewEditing:
                        oNewRecord.Status = oRecord.Status;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;
                        break;

                    case EnumReserveRecordStatus.Import:
                    case EnumReserveRecordStatus.ReservedModified:
                    case EnumReserveRecordStatus.Reserved:
                        oNewRecord.Status = EnumReserveRecordStatus.ReservedModified;
                        this.ViewModel.ReserveRecords[this.ViewModel.FocusedRecordIndex.Value] = oNewRecord;

                        break;
                }

                ///聚焦，避免點擊事件會關閉資料編輯器。
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    //搜尋的窗口關閉後，把工作窗口的焦點找回來
                    Keyboard.Focus(this.grdCtrl);

                    //[017-0001237] 把焦點移至次按鍵。
                    this.grdView.FocusedColumn = this.colPrintQuantity;

                    // Reopens the editor on the print-quantity column once the popup has closed
                    // and keyboard focus is back in the grid.
                    this.ShowGridEditor();
                }));
            }
            finally
            {
                // Sets the current file to the file of the record now focused, not to the path
                // saved before the inner switch.
                Manager.File.ChangeCurrentMLFile(Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                if (oSearchViewModel != null)
                {
                    oSearchViewModel.Dispose();
                    oSearchViewModel = null;
                }

                //解決在搜尋屬性被改變時，最後一頁的編輯屬性也被改變到
                this.RefreshEditor();

                // These notifications run whether or not a record was replaced, so status, count
                // and command state always reflect the list after the search.
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                this.ViewModel.NotifyReserveCountChanged();
                this.ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// A null index sets Int32.MinValue, which no data row has, so no data row stays focused.
        /// </summary>
        private void RefreshRowSelection()
        {
            if (this.ViewModel.FocusedRecordIndex == null)
            {
                this.grdView.FocusedRowHandle = Int32.MinValue;
            }
            else
            {
                this.grdView.FocusedRowHandle = this.grdCtrl.GetRowHandleByListIndex(this.ViewModel.FocusedRecordIndex.Value);
            }
        }

        /// <summary>
        /// Maps the editor type to its column, focuses the grid and opens the editor there. Null
        /// settings, CallKey, and any type without its own branch all land on the call-key column.
        /// </summary>
        private void SetFocusCollumn(PresetDataEditorSettings ActiveEditorSettings)
        {
            Keyboard.Focus(this.grdView);

            if (ActiveEditorSettings == null
                || ActiveEditorSettings.EditorType == EnumEditorType.CallKey || ActiveEditorSettings.EditorType == EnumEditorType.CallKey)
            {
                this.grdView.FocusedColumn = this.colCallKey;
                this.ShowGridEditor();
                return;
            }

            if (ActiveEditorSettings.EditorType == EnumEditorType.SearchKey)
            {
                this.grdView.FocusedColumn = this.colSearchKey;
                this.ShowGridEditor();
                return;
            }

            if (ActiveEditorSettings.EditorType == EnumEditorType.PrintQuantity)
            {
                this.grdView.FocusedColumn = this.colPrintQuantity;
                this.ShowGridEditor();
                return;
            }

            if (ActiveEditorSettings.EditorType == EnumEditorType.CutQuantity)
            {
                this.grdView.FocusedColumn = this.colCutQuantity;
                this.ShowGridEditor();
                return;
            }

            this.grdView.FocusedColumn = this.colCallKey;
            this.ShowGridEditor();
            return;
        }

        /// <summary>
        /// 強制顯示編輯欄位。
        /// </summary>
        private void ShowGridEditor()
        {
            // Clearing FocusedColumn and setting it back makes the column count as newly focused,
            // so the focus change is processed again even when that column was already focused.
            GridColumn oColumn = this.grdView.FocusedColumn;
            this.grdView.FocusedColumn = null;
            this.grdView.FocusedColumn = oColumn;
        }

        /// <summary>
        /// 一覧で編集中のセルのエディタ（編集中でなければ null）
        /// </summary>
        private TextEdit ActiveEditor
        {
            // Null both when no cell is being edited and when the active editor is not a TextEdit.
            get { return this.grdView.ActiveEditor as TextEdit; }
        }

        /// <summary>
        /// 判斷是否可換頁。
        /// </summary>
        /// <param name="eKey">目前按下的按鍵。</param>
        /// <param name="oEditor">目前的編輯器。</param>
        /// <returns>判斷結果，true:可換頁；false:不可換頁。</returns>
        private bool BeforeMovingCell(Key eKey, TextEdit oEditor)
        {
            // Answers whether the key will leave the current cell, so the print-quantity check
            // runs only then. Enter and Tab count with no modifier or with Shift alone, and Up and
            // Down count only with no modifier. A null editor always answers false.
            if (oEditor == null) return false;

            if (eKey == Key.Enter || eKey == Key.Tab)
            {
                return Keyboard.Modifiers == ModifierKeys.None || (Keyboard.Modifiers == ModifierKeys.Shift);
            }

            if (eKey == Key.Up || eKey == Key.Down)
            {
                return Keyboard.Modifiers == ModifierKeys.None;
            }

            // Plain Right counts with the caret at the end or the whole text selected; with a
            // modifier that is not Alt it counts only with the caret at the end. Example: text
            // "12" with the caret at 2 gives true, and the caret at 1 gives false.
            if (eKey == Key.Right)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == oEditor.Text.Length;
                }
            }

            // Plain Left counts with the caret at 0 or the whole text selected; with a modifier
            // that is not Alt it needs the caret at 0 and an empty selection. Any Alt combination
            // and any other key give false.
            if (eKey == Key.Left)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == 0 || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    return oEditor.CaretIndex == 0 && oEditor.SelectionLength == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// 在按鍵時進行輸入項目檢查。
        /// </summary>
        /// <param name="eKey">目前按下的按鍵。</param>
        /// <param name="bIsKey">是否是由按鍵觸發的。</param>
        /// <param name="sError">檢查過程中的錯誤訊息。</param>
        /// <returns>輸入項目檢查的結果，true:EnumResult.OK；false:EnumResult.Error。</returns>
        private bool CheckingInputValue(Key eKey, bool bIsKey, out string sError)
        {
            sError = String.Empty;

            // Returns true, letting the key through, for any column other than print quantity, for
            // a key that stays inside the cell, and in each early return below: no focused record,
            // no field settings, input checking switched off, or no print-number input.
            if (this.grdView.FocusedColumn != this.colPrintQuantity)
            {
                return true;
            }

            // bIsKey is false when InputField_PopupClosed calls, so the key test is skipped and
            // the value is always checked there.
            if (bIsKey && !BeforeMovingCell(eKey, this.ActiveEditor))
            {
                return true;
            }

            ReserveRecord oRecord = this.grdView.FocusedRow as ReserveRecord;
            if (oRecord == null)
            {
                return true;
            }

            // The check resolves the input through the current file, so it runs inside the
            // record's own file; the path saved here is restored in finally.
            string sNowFilePath = Manager.File.FilePath;
            try
            {
                Manager.File.ChangeCurrentMLFile(oRecord.MLFilePath);

                if (Manager.File.GetFieldSettings(oRecord.MLFilePath) == null)
                {
                    return true;
                }

                if (Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck == false)
                {
                    return true;
                }

                TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                Manager.Input.GetPrintNumberItem(out oInput);
                if (oInput == null) 
                {
                    return true;
                }

                // 原只判斷來自編輯器，若滑鼠點右方按鈕亦會使值沒同步
                string sText = this.grdView.ActiveEditor.EditValue != null?
                    this.grdView.ActiveEditor.EditValue.ToString(): string.Empty;

                // The check receives the 1-based visible position; with no focused handle the
                // position stays 0 and 1 is passed. For example, the third visible row has visible
                // index 2 and is checked as row 3.
                int nIndex = 0;
                int nHandle = this.grdView.GetFocusedRowHandle();
                if (nHandle != Int32.MinValue)
                {
                    nIndex = this.grdCtrl.GetRowVisibleIndexByHandle(nHandle);
                }

                DateTime oBaseDateTime;
                DateTime oNowDateTime;
                // Supplies the base date that the input check works from.
                Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oNowDateTime);

                string sMessage = null;
                bool bSuccess = Manager.Input.CheckInputData(
                    sText,
                    oInput,
                    Manager.File.MLFile,
                    Manager.File.GlobalFile,
                    Manager.File.PresetDataFieldSettings,
                    oRecord.InputValues,
                    oBaseDateTime,
                    nIndex + 1,
                    out sError,
                    out sMessage);

                // The record's error flag for this input follows the result, "0" on success and
                // "1" on failure, so a later good value clears an earlier error. The flag is left
                // unchanged when the input has no slot in the list.
                FieldSettings oFieldSettings = Manager.File.PresetDataFieldSettings;
                if (oFieldSettings != null)
                {
                    int nInputIndex = oFieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
                    if (nInputIndex != -1 && oRecord.HasInputErrors.Count > nInputIndex)
                    {
                        oRecord.HasInputErrors[nInputIndex] = bSuccess ? "0" : "1";
                    }
                }

                return bSuccess;
            }
            finally
            {
                // Runs on every exit, including the early returns inside the try, so the status
                // display is refreshed before the previous file is restored.
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                Manager.File.ChangeCurrentMLFile(sNowFilePath);
            }
        }

        /// <summary>
        /// 取得 DataGrid 左方 Rowindex 的顯示內容，會變則在此更新。
        /// </summary>
        /// <param name="RowValue">目前的預約項目。</param>
        /// <param name="e">顯示資料的事件參數。</param>
        private void GetUnboundNumberColumn(ReserveRecord RowValue, GridColumnDataEventArgs e)
        {
            // The row-number column is read-only, so a set request throws;
            // grdCtrl_CustomUnboundColumnData routes only get requests here.
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            // The trailing New row shows "*" instead of a number. Other rows show their 1-based
            // visible position, so the numbers follow sorting and filtering.
            if (RowValue.Status == EnumReserveRecordStatus.New)
            {
                e.Value = "*";
                return;
            }

            // Example: a record at list index 5 that shows as the second row after sorting has
            // visible index 1 and displays 2.
            int rowHandle = this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex);
            e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(rowHandle) + 1;
        }

        /// <summary>
        /// 取得資料輸入項目的顯示內容。
        /// </summary>
        /// <param name="RowValue">目前的預約項目。</param>
        /// <param name="e">顯示資料的事件參數。</param>
        private void GetUnboundInputItemColumn(ReserveRecord RowValue, GridColumnDataEventArgs e)
        {
            // Reads the print quantity from the record's input values at the slot the field
            // settings give for the print-quantity field. Missing field settings leave e.Value
            // untouched, and a negative or out-of-range slot shows an empty string.
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            if (RowValue == null) return;

            //在編輯與取得資料前，仍需先切換 MLFile，否則項目設定的欄位會找不到。
            FieldSettings oFieldSettings = Manager.File.GetFieldSettings(RowValue.MLFilePath);
            if (oFieldSettings == null)
            {
                return;
            }

            //因為資料會直接綁在預約項目中，所以直接取用 ViewModel 所有的。
            int nIndex = oFieldSettings.FieldInformations.GetPrintQuantity().InputValuesIndex;

            // Example: with three input values, a slot of 3 or -1 shows empty, and a slot of 1
            // shows the second value.
            if (nIndex < 0 || RowValue.InputValues.Count <= nIndex)
            {
                e.Value = string.Empty;
                return;
            }

            e.Value = RowValue.InputValues[nIndex];
        }


        /// <summary>
        /// 當輸入項目的值有變更時，更新回資料庫。
        /// </summary>
        /// <param name="RowValue">目前的預約項目。</param>
        /// <param name="e">顯示資料的事件參數。</param>
        private void SetUnboundInputItemColumn(ReserveRecord RowValue, GridColumnDataEventArgs e)
        {
            // Writes into the same slot that GetUnboundInputItemColumn reads. A slot outside the
            // list is skipped without error, and a value that is not a string is stored as null.
            if (e.IsGetData)
            {
                throw new InvalidOperationException();
            }

            if (RowValue == null) return;

            //在編輯與取得資料前，仍需先切換 MLFile，否則項目設定的欄位會找不到。
            FieldSettings oFieldSettings = Manager.File.GetFieldSettings(RowValue.MLFilePath);
            if (oFieldSettings == null)
            {
                return;
            }

            //因為資料會直接綁在預約項目中，所以直接取用 ViewModel 所有的。
            int nIndex = oFieldSettings.FieldInformations.GetPrintQuantity().InputValuesIndex;

            if (nIndex < 0 || RowValue.InputValues.Count <= nIndex)
            {
                return;
            }

            RowValue.InputValues[nIndex] = e.Value as string;
        }

        #endregion

        #region Event Method

        /// <summary>
        /// Grid Editor 有開始顯示在格子呈現時觸發以設定依目前 Row 本身的打開權限限制。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Every editor is cancelled while no view model is bound.
            if (this.ViewModel == null)
            {
                e.Cancel = true;
                return;
            }

            ReserveRecord oRecord = e.Row as ReserveRecord;
            // Quantity cells cannot be edited on the trailing New row, which has no call key and no
            // defined inputs yet.
            if (oRecord == null || oRecord.IsStatusNew)
            {
                // References are compared as object so that only these two column instances are
                // matched.
                if ((object)e.Column == (object)this.colPrintQuantity
                    || (object)e.Column == (object)this.colCutQuantity)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// When a cell editor appears, sets its limits inside the row's own file. Call key, search
        /// key and cut quantity use fixed byte maxima, print quantity uses the print-number input's
        /// length, and any other column gets 0. The IME is switched on only for print quantity when
        /// the input asks for it, a date-time mask is applied when the input shows a calendar or
        /// takes a date, and all text is selected.
        /// </summary>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            ReserveRecord oRecord = e.Row as ReserveRecord;
            if (oRecord == null)
            {
                return;
            }

            //先保留顯示中的 MLFile 位置
            string sNowFilePath = Manager.File.FilePath;

            try
            {
                //切換到每個 Row 各自存放的 MLFile
                Manager.File.ChangeCurrentMLFile(oRecord.MLFilePath);

                TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                Manager.Input.GetPrintNumberItem(out oInput);

                // The byte-length limit, maximum length and mask set here are reset in
                // grdView_HiddenEditor, so they hold only while this cell is being edited.
                if (e.Editor is IByteLengthLimit)
                {
                    (e.Editor as IByteLengthLimit).IsByteLengthLimit = true;
                }

                if (e.Editor is TextEditBase)
                {
                    // Stays 0 for columns without a branch, and for print quantity when there is
                    // no print-number input; grdView_HiddenEditor writes the same 0 back when the
                    // editor closes.
                    int nMaxBytes = 0;
                    if ((object)e.Column == (object)this.colCallKey)
                    {
                        nMaxBytes = PresetRecordBase.CallKeyMaxBytes;
                    }
                    else if ((object)e.Column == (object)this.colSearchKey)
                    {
                        nMaxBytes = PresetRecordBase.SearchKeyMaxBytes;
                    }
                    else if ((object)e.Column == (object)this.colPrintQuantity && oInput != null)
                    {
                        nMaxBytes = oInput.InputLength;
                    }
                    else if ((object)e.Column == (object)this.colCutQuantity)
                    {
                        nMaxBytes = PresetRecordBase.CutQuantityMaxBytes;
                    }

                    (e.Editor as TextEditBase).MaxLength = nMaxBytes;
                }

                //設定輸入法啟始狀態
                if ((object)e.Column == (object)this.colPrintQuantity && oInput != null && oInput.IsIMEStart)
                {
                    // The IME state is set on every editor show, so leaving print quantity for
                    // another column turns it back off.
                    InputMethod.Current.ImeState = InputMethodState.On;
                }
                else
                {
                    InputMethod.Current.ImeState = InputMethodState.Off;
                }

                if ((object)e.Column == (object)this.colPrintQuantity && oInput != null)
                {
                    if (oInput.IsShownCalendar(true) || oInput.IsInputDateTime)
                    {
                        TextEdit oEditor = e.Editor as TextEdit;
                        if (oEditor != null)
                        {
                            oEditor.MaskType = DateTimeFormat.GetMaskType(oInput.IsInputDateTime);
                            oEditor.Mask = DateTimeFormat.GetMaskString(oInput.InputDateTimeFormat, Manager.File.CodePageName);
                        }
                    }
                }

                if (e.Editor != null)
                {
                    // Selecting all makes the first keystroke replace the old value instead of
                    // appending to it.
                    e.Editor.SelectAll();
                    e.Handled = true;
                }
            }
            finally
            {
                //切換回顯示中的 MLFile
                Manager.File.ChangeCurrentMLFile(sNowFilePath);
            }
        }

        private void grdView_HiddenEditor(object sender, EditorEventArgs e)
        {
            // Cleared before any early return, so a hidden editor never leaves a pending Enter
            // search behind.
            this.m_bIsNeedSearchOnPressEnterKey = false;

            if (this.ViewModel == null)
            {
                return;
            }

            ReserveRecord oRecord = e.Row as ReserveRecord;
            if (oRecord == null)
            {
                return;
            }

            //先保留顯示中的 MLFile 位置
            string sNowFilePath = Manager.File.FilePath;

            try
            {
                //切換到每個 Row 各自存放的 MLFile
                Manager.File.ChangeCurrentMLFile(oRecord.MLFilePath);

                TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                Manager.Input.GetPrintNumberItem(out oInput);

                if (e.Editor is IByteLengthLimit)
                {
                    (e.Editor as IByteLengthLimit).IsByteLengthLimit = false;
                }

                if (e.Editor is TextEditBase)
                {
                    // Resets the maximum length to the same 0 that unmatched columns receive in
                    // grdView_ShownEditor.
                    int nMaxBytes = 0;
                    (e.Editor as TextEditBase).MaxLength = nMaxBytes;
                }

                if ((object)e.Column == (object)this.colPrintQuantity && oInput != null)
                {
                    if (oInput.IsShownCalendar(true) || oInput.IsInputDateTime)
                    {
                        TextEdit oEditor = e.Editor as TextEdit;
                        if (oEditor != null)
                        {
                            oEditor.MaskType = MaskType.None;
                            oEditor.Mask = String.Empty;
                        }
                    }
                }
            }
            finally
            {
                //切換回顯示中的 MLFile
                Manager.File.ChangeCurrentMLFile(sNowFilePath);
            }
        }

        /// <summary>
        /// 按下PopupButton啟動輸入編輯器。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void InputField_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // Only print quantity can open this popup. Its content depends on the print-number
            // input: a parsed date for a calendar, a graphic registration for a graphic list, or a
            // table layout for a table list. Any other column, a missing input, or an input with
            // none of these displays cancels the popup.
            CustomPopupBase oEditor = sender as CustomPopupBase;
            if (oEditor == null)
            {
                e.Cancel = true;
                return;
            }

            //只有印刷筆數可開啟PopupButton
            if (this.grdView.FocusedColumn != this.colPrintQuantity)
            {
                e.Cancel = true;
                return;
            }

            TELRIVIA.MLV5.Common.Input.Data.Input oInput;
            // The print-number input is taken from whatever file is current; unlike the editor
            // handlers, this method does not switch to the row's file first.
            Manager.Input.GetPrintNumberItem(out oInput);
            if (oInput == null)
            {
                e.Cancel = true;
                return;
            }

            if (oInput.IsShownCalendar(true))
            {
                DateTimeStringToDateTime oDateTime = new DateTimeStringToDateTime(oEditor.Text, oInput.InputDateTimeFormat, Manager.File.CodePageName);
                oEditor.PopupContentData = oDateTime;
            }
            else if (oInput.IsShownGraphicList(true))
            {
                EnumGraphicRegistration eEditMarkGraphic = EnumGraphicRegistration.Local;
                // Global graphics are chosen when the input is marked as global or reads global
                // variables; otherwise the list shows local graphics.
                if (oInput.IsGlobalGraphic || oInput.VariableReference == EnumVariableReference.Global)
                {
                    eEditMarkGraphic = EnumGraphicRegistration.Global;
                }
                oEditor.PopupContentData = eEditMarkGraphic;
            }
            else if (oInput.IsShownTableList(true))
            {
                //table layout setting
                oEditor = TableListInputDataExtensions.DefinePopUpWithLayoutFromTableDisplaySettings(new TableListInputData(), oInput, oEditor, Manager.File.UpdateIsEditingMLFile);
            }
            else
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// InputField_PopupClosed
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void InputField_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // Saves the table popup's layout through its callback. On a normal close, not a
            // cancel, it reruns the print-quantity check without the key test and shows a warning
            // when the picked value fails, but leaves the value in place.
            CustomPopupBase oEditor = sender as CustomPopupBase;
            if (oEditor == null)
            {
                return;
            }

            if (oEditor.PopupContentData is TableListInputData)
            {
                TableListInputData oTableData = oEditor.PopupContentData as TableListInputData;
                if (oTableData.UpdatePopUpLayoutSettings != null)
                {
                    oTableData.UpdatePopUpLayoutSettings();
                }
            }

            string sError;
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (!this.CheckingInputValue(Key.Enter, false, out sError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null);
                }
            }
        }

        /// <summary>
        /// InputField_PopupContentDataChanged
        /// </summary>
        /// <param name="Sender">事件起始者。</param>
        /// <param name="OldValue">舊資料。</param>
        /// <param name="NewValue">新資料。</param>
        void InputField_PopupContentDataChanged(object Sender, object OldValue, object NewValue)
        {
            // Copies the date string back into the editor when the calendar content changes. This
            // is ignored until the editor is loaded, and other content types are not copied.
            CustomPopupBase oEditor = Sender as CustomPopupBase;
            if (oEditor == null) return;

            if (oEditor.IsLoaded == false) return;

            if (NewValue is DateTimeStringToDateTime)
            {
                oEditor.EditValue = (NewValue as DateTimeStringToDateTime).DateTimeStirng;
            }
        }

        #endregion

        #region SearchControl

        /// <summary>
        /// 按下PopupButton啟動搜尋編輯器。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void Search_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // Reuses a search view model already stored on the editor, or creates one over the
            // master records. In synchronous mode it searches at once with the editor's current
            // text; in asynchronous mode searching is left to the view model. In both cases the
            // popup size comes from the saved layout settings in the app options.
            this.m_bIsNeedSearchOnPressEnterKey = false;

            CustomPopupBase oEditor;
            SearchViewModel.EnumSearchType eSearchType;
            if (!TryParseSearchControl(sender, out oEditor, out eSearchType))
            {
                e.Cancel = true;
                return;
            }

            bool bIsSearchAsynchronous = Manager.Preset.IsSearchAsynchronous;
            EnumMatchingPreference eSearchMatchingPreference = Manager.Preset.SearchMatchingPreference;
            SearchViewModel oSearchViewModel = oEditor.PopupContentData as SearchViewModel;
            if (oSearchViewModel == null)
            {
                oSearchViewModel = new SearchViewModel(bIsSearchAsynchronous, eSearchType, eSearchMatchingPreference, this.ViewModel.MasterRecords);
                if (bIsSearchAsynchronous == false)
                {
                    oSearchViewModel.Search(oEditor.EditValue as string);
                }
                oEditor.PopupContentData = oSearchViewModel;
            }

            oSearchViewModel.SearchPopUpLayoutSettings = TELRIVIA.MLV5.MLPresetPrint.Manager.App.OptionData.SearchPopUpLayoutSettings;
            oSearchViewModel.SearchPopUpLayoutSettings.SetSizeToEditor(oEditor);
        }

        /// <summary>
        /// 搜尋編輯器確認繼續。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void Search_OnOK(object sender, EventArgs e)
        {
            CustomPopupBase oEditorBase = sender as CustomPopupBase;
            if (oEditorBase == null)
            {
                return;
            }

            oEditorBase.ClosePopup();
        }

        /// <summary>
        /// 搜尋編輯器關閉後所做的動作。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void Search_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // Every close, including Cancel, ends in CallRecordFromSearch unless the keypad helper
            // claims the cancel; CallRecordFromSearch then returns early when nothing is selected.
            SearchViewModel oSearchViewModel = null;
            try
            {
                this.m_bIsNeedSearchOnPressEnterKey = false;

                CustomPopupBase oEditorBase = sender as CustomPopupBase;
                if (oEditorBase == null)
                {
                    return;
                }

                oSearchViewModel = oEditorBase.PopupContentData as SearchViewModel;
                if (oSearchViewModel == null)
                {
                    return;
                }

                /// 更新畫面狀態
                if (oSearchViewModel.UpdateSearchPopUpLayoutSettings != null)
                {
                    oSearchViewModel.UpdateSearchPopUpLayoutSettings();
                }

                // Clearing the content makes the next Search_PopupOpening build a new search view
                // model instead of reusing this one, which is disposed in finally.
                oEditorBase.PopupContentData = null;

                /// 若為Enter特殊關閉則取消Close動作改進行搜尋動作。
                if (e.CloseMode == PopupCloseMode.Cancel)
                {
                    if (NumericKeyViewEx.OnNumericKeyEnterPressPopupBase(
                        TELRIVIA.MLV5.MLPresetPrint.Manager.NumericKey.NumericKeyView.KeyCollections,
                        TELRIVIA.MLV5.MLPresetPrint.Manager.NumericKey.NumericKeyView.EnterKey,
                        TELRIVIA.MLV5.MLPresetPrint.Manager.NumericKey.NumericKeyView.ViewModel.KeyInputCommand,
                        this.Dispatcher))
                    {
                        NumericKeyViewEx.ProcessNumericKeyInputIfAny(
                            TELRIVIA.MLV5.MLPresetPrint.Manager.NumericKey.NumericKeyView.KeyCollections,
                            TELRIVIA.MLV5.MLPresetPrint.Manager.NumericKey.NumericKeyView.ViewModel.KeyInputCommand,
                            this.Dispatcher);
                        return;
                    }
                }

                // Replaces the focused row with the selected result, or only refreshes state when
                // nothing is selected.
                CallRecordFromSearch(oSearchViewModel);
            }
            finally
            {
                if (oSearchViewModel != null)
                {
                    oSearchViewModel.Dispose();
                    oSearchViewModel = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// 當編輯器編輯文字內容時，若需要搜尋則進行搜尋。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Runs while the editor's value changes, before it is posted. Null counts as empty, so
            // a change from null to empty is not a content change.
            string sOldValue = e.OldValue as string;
            string sNewValue = e.Value as string;

            if (sOldValue == null) sOldValue = String.Empty;
            if (sNewValue == null) sNewValue = String.Empty;

            bool bIsContentChanged = sOldValue != sNewValue;

            // Changes on rows that are not data rows are ignored.
            if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle))
            {
                return;
            }

            if (!(e.Row is ReserveRecord))
            {
                return;
            }

            ReserveRecord oRecord = e.Row as ReserveRecord;
            if (oRecord == null)
            {
                return;
            }

            //用槍直接掃描時（沒有經過中間的編輯器），此編輯器為預約項目，而非呼叫的預約項目。

            //若是預約項目屬於未編輯的狀態，則做 Rollback 紀錄。
            if (oRecord.IsStatusEditing == false)
            {
                // The rollback copy is taken before the status changes below, so it holds the
                // record's state from before this edit.
                this.ViewModel.CopyFocusedRecordToRollback();
            }

            if (e.Column == this.colCallKey || e.Column == this.colSearchKey)
            {
                try
                {
                    switch (oRecord.Status)
                    {
                        // A barcode scan can write into the trailing New row directly. That row
                        // becomes NewEditing, and a new New row is appended while under MaxRecordCount.
                        case EnumReserveRecordStatus.New:
                            {
                                //依據條碼掃描器的狀態，會直接編輯這格，而非一定是按下有判斷的按鍵才會編輯。
                                oRecord.Status = EnumReserveRecordStatus.NewEditing;
                                if (this.ViewModel.ReserveRecords.Count < PresetRecordBase.MaxRecordCount)
                                {
                                    this.ViewModel.ReserveRecords.Add(new ReserveRecord { Status = EnumReserveRecordStatus.New });
                                }
                                break;
                            }

                        case EnumReserveRecordStatus.NewEditing:
                            {
                                break;
                            }

                        case EnumReserveRecordStatus.Import:
                        case EnumReserveRecordStatus.Reserved:
                            {
                                // ReservedModified and any other status fall to no change, so an
                                // already modified row stays as it is.
                                oRecord.Status = EnumReserveRecordStatus.ReservedModified; 
                                break;
                            }

                        default:
                            break;
                    }
                }
                finally
                {
                    this.ViewModel.NotifyFocusedRecordStatusChanged();
                    this.ViewModel.NotifyReserveCountChanged();
                    this.ViewModel.AllCommandCanExecute();

                    // A real change to the key text marks that Enter should search, and in
                    // asynchronous mode the popup is opened at once so results appear while
                    // typing. Opening the editor without changing its value triggers neither.
                    CustomPopupBase oEditor = this.grdView.ActiveEditor as CustomPopupBase;
                    //若只有呼出編輯器沒有改變值，不會開啟搜尋。
                    if (oEditor != null && bIsContentChanged)
                    {
                        this.m_bIsNeedSearchOnPressEnterKey = true;

                        if (Manager.Preset.IsSearchAsynchronous
                            && oEditor.IsPopupOpen == false)
                        {
                            oEditor.IsPopupOpen = true;
                        }
                    }
                }
            }
            else
            {
                try
                {
                    switch (oRecord.Status)
                    {
                        // For non-key columns the trailing New row keeps its status, and a row
                        // whose key is already called but not yet committed stays NewEditing.
                        case EnumReserveRecordStatus.New:
                        case EnumReserveRecordStatus.NewEditing:
                            break;

                        case EnumReserveRecordStatus.Import:
                        case EnumReserveRecordStatus.Reserved:
                            oRecord.Status = EnumReserveRecordStatus.ReservedModified;
                            break;

                        default:
                            break;
                    }
                }
                finally
                {
                    this.ViewModel.NotifyFocusedRecordStatusChanged();
                    this.ViewModel.NotifyReserveCountChanged();
                    this.ViewModel.AllCommandCanExecute();
                }
            }
        }

        /// <summary>
        /// 當編輯完成，並移轉到下一個格子時，判斷是否需要刪除其他在 New 或 Editing 狀態的預約項目，並更新底下顯示的預約內容。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // After a value is posted, and inside the row's own file, recomputes the layout file
            // for sort-driven records. For print quantity it also refreshes direct-table converted
            // values and notifies the input manager of the change at the row's list index.
            if (!MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle))
            {
                return;
            }

            ReserveRecord oRecord = e.Row as ReserveRecord;
            if (oRecord == null)
            {
                return;
            }

            //先保留顯示中的 MLFile 位置
            string sNowFilePath = Manager.File.FilePath;
            try
            {
                //切換到每個 Row 各自存放的 MLFile
                Manager.File.ChangeCurrentMLFile(oRecord.MLFilePath);

                FieldSettings oFieldSettings = Manager.File.GetFieldSettings(oRecord.MLFilePath);
                if (oFieldSettings == null)
                {
                    return;
                }

                if (oRecord.IsPresetSortData)
                {
                    string sLayoutFilePath = String.Empty;
                    // A failed layout judgement stores an empty layout path rather than a partial
                    // result, and the view model is told the layout file name changed.
                    if (PresetRecordBase.JudgeLayout(oRecord.SortFilePath, Manager.File.MLFile, oFieldSettings, this.ViewModel.FocusedRecord.InputValues, out sLayoutFilePath) == false)
                    {
                        sLayoutFilePath = string.Empty;
                    }
                    oRecord.LayoutFilePath = sLayoutFilePath;
                    this.ViewModel.NotifyFocusedRecordLayoutFileNameChanged();
                }

                //印刷數量欄位，直接取用最資料庫所有的值。
                if ((object)e.Column == (object)this.colPrintQuantity)
                {
                    TELRIVIA.MLV5.Common.Input.Data.Input oInput;
                    Manager.Input.GetPrintNumberItem(out oInput);
                    if (oInput == null)
                    {
                        return;
                    }
                    if (oInput.IsDirectTable && !oInput.TableDisplaySettings.IsConverKey)
                    {
                        // 若值沒變更，重抓listIndex顯示值可能會發生變化(ex.DirectTable新增可選筆數)。
                        // 需刷一次直通欄位的值，使轉碼吻合目前的運作。
                        Manager.Input.SetDirectTableConvertedValue(oFieldSettings, oRecord.InputValues, oInput, false);
                    }
                    // The list index, not the row handle, identifies the record for the input
                    // manager.
                    int nCurrnetPosition = this.grdCtrl.GetListIndexByRowHandle(e.RowHandle);

                    Manager.Input.NotifyInputValueChanging(oFieldSettings, oRecord.InputValues, oInput, nCurrnetPosition, true);
                }
            }
            finally
            {
                this.ViewModel.NotifyFocusedRecordStatusChanged();

                //切換回顯示中的 MLFile
                Manager.File.ChangeCurrentMLFile(sNowFilePath);
            }
        }

        /// <summary>
        /// 當發生資料需求的事件時，調整左邊的數字與資料輸入項目的顯示。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Unbound columns have no matching property on the record, so the grid asks here for
            // each of their cells. The row number is computed, and print quantity is read from or
            // written to the record's input values; other columns, and set requests on the row
            // number, fall through untouched.
            int nRecordIndex = e.ListSourceRowIndex;
            ReserveRecord oRecord = grdCtrl.GetRowByListIndex(nRecordIndex) as ReserveRecord;

            //新增編號，採動態方式運作。
            if ((object)e.Column == this.colRowNumber && e.IsGetData)
            {
                this.GetUnboundNumberColumn(oRecord, e);
                return;
            }

            //列印數量
            if ((object)e.Column == this.colPrintQuantity)
            {
                if (e.IsGetData)
                {
                    this.GetUnboundInputItemColumn(oRecord, e);
                    return;
                }

                if (e.IsSetData)
                {
                    this.SetUnboundInputItemColumn(oRecord, e);
                    return;
                }
            }
        }

        private void grdView_ValidateRow(object sender, GridRowValidationEventArgs e)
        {
            // The flag is reset on every validation, so one failed attempt does not block a later
            // Commit. A row fails only when its call key does not pass DoValidateCallKey against
            // the pre-edit record, and the message becomes the row's warning.
            this.m_bHadValidateError = false;

            ReserveRecord oRecord = e.Row as ReserveRecord;
            if (oRecord == null) return;

            string sError;
            if (!oRecord.DoValidateCallKey(
                this.ViewModel.PreEditFocusedRecord,
                out sError))
            {
                this.m_bHadValidateError = true;

                e.ErrorType = ErrorType.Warning;
                e.IsValid = false;
                e.ErrorContent = sError;
                return;
            }
        }

        private void grdView_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // Ignore stops the grid's own handling of the invalid row. The message is shown here
            // instead, and the focused record is rolled back.
            e.ExceptionMode = ExceptionMode.Ignore;
            MessageBoxBase.ShowWarnningLevelMessage(e.ErrorText, MessageBoxButton.OK, null);

            // The index is captured before the rollback. Afterwards focus returns to the same list
            // index, or to the last record when the list is now shorter. Example: index 7 in a
            // list that now holds 5 records goes to 4.
            int? nFocusedRecordIndex = this.ViewModel.FocusedRecordIndex;
            this.ViewModel.RollbackFocusedRecord();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                int nNewFocusedRecordIndex = (nFocusedRecordIndex != null && (nFocusedRecordIndex.Value < this.ViewModel.ReserveRecords.Count)) ? nFocusedRecordIndex.Value : this.ViewModel.ReserveRecords.Count - 1;
                this.ViewModel.FocusedRecordIndex = nNewFocusedRecordIndex;

                this.RefreshEditor();

                this.grdView.FocusedColumn = this.colCallKey;
                this.ShowGridEditor();
            }));
        }

        /// <summary>
        /// 當 grdView.FocusedRowHandle 有變更時，更新 Viewmodel 的目前資料筆的紀錄索引。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            try
            {
                // A non-data handle sets the view model's index to null; otherwise the handle is
                // turned into its list index.
                int nRowHandle = this.grdView.GetFocusedRowHandle();
                if (!MlGridView.IsDataRowHandle(nRowHandle))
                {
                    this.ViewModel.FocusedRecordIndex = null;
                }
                else
                {
                    int nListIndex = this.grdCtrl.GetListIndexByRowHandle(nRowHandle);
                    this.ViewModel.FocusedRecordIndex = nListIndex;
                }
            }
            finally
            {
                // Runs on both paths, so command availability always follows the focused row.
                this.ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// 確認是否更新之後只有新增導致的更新資料同步
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_RowUpdated(object sender, RowEventArgs e)
        {
            // Any completed row update commits that record's status, whatever column changed.
            try
            {
                if (!(e.Row is ReserveRecord))
                {
                    return;
                }

                ReserveRecord oRecord = e.Row as ReserveRecord;
                oRecord.CommitStatus();
            }
            finally
            {
                this.ViewModel.NotifyFocusedRecordStatusChanged();
                this.ViewModel.NotifyReserveCountChanged();
                this.ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// 追蹤選取內容有改變時，更新目前被選取的 Record。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdView_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                // Turns selected handles into list indexes and drops non-data handles; a null
                // array sets the view model's selection to null. The finally refreshes commands
                // even on that early return.
                int[] arrSelectedHandle = this.grdView.GetSelectedRowHandles();
                if (arrSelectedHandle == null)
                {
                    this.ViewModel.SelectedRecordIndexes = null;
                    return;
                }

                List<int> lsSelectedRecordIndexes = new List<int>();
                foreach (int nRowHandle in arrSelectedHandle)
                {
                    if (MlGridView.IsDataRowHandle(nRowHandle))
                    {
                        int nListIndex = this.grdCtrl.GetListIndexByRowHandle(nRowHandle);
                        lsSelectedRecordIndexes.Add(nListIndex);
                    }
                }

                this.ViewModel.SelectedRecordIndexes = lsSelectedRecordIndexes;
            }
            finally
            {
                this.ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// 當ViewModel屬性變更時發生的事件。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FocusedRecordIndex is mirrored back to the grid.
            if (e.PropertyName == "FocusedRecordIndex")
            {
                this.RefreshRowSelection();
            }
        }

        /// <summary>
        /// Grid 在編輯狀態下，預先關閉不想讓編輯狀態結束的按鍵。
        /// </summary>
        /// <param name="sender">事件起始者。</param>
        /// <param name="e">事件參數。</param>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Grid內有Popup，如果Popup關閉並把焦點鎖定再Grid裡時，Esc按鍵會直接跳回上一頁訊息檢視。
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                return;
            }

            string sError;
            // A failed print-quantity check blocks the key that would leave the cell and shows the
            // error, so the user stays in the cell.
            if (!this.CheckingInputValue(e.Key, true, out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null);
                e.Handled = true;
                return;
            }

            if (this.grdView.ActiveEditor != null)
            {
                CustomPopupBase oEditor = this.grdView.ActiveEditor as CustomPopupBase;
                if (oEditor != null)
                {
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            // With the popup open, plain Up or Down is handed to the popup through
                            // InputKey and marked handled, so the grid does not change rows;
                            // InputKey is cleared afterwards on both paths.
                            if (oEditor.IsPopupOpen)
                            {
                                //可上下移動游標。
                                oEditor.InputKey = e.Key;
                                e.Handled = true;
                                oEditor.InputKey = null;
                                return;
                            }
                            oEditor.InputKey = null;
                        }
                    }

                    if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.None)
                    {
                        //檢查是否為搜尋框。
                        SearchViewModel.EnumSearchType eSearchType;
                        // For a popup editor that is not a search box, Enter on the last visible
                        // column selects the next row ahead of the grid's own move.
                        // VisibleRowCount != FocusedRowHandle + 1 means the focused row is not the
                        // last one. Example: with five rows, handle 3 selects handle 4, and handle
                        // 4 selects nothing.
                        if (!TryParseSearchControl(oEditor, out _, out eSearchType))
                        {
                            if (sender as GridControl is GridControl griCtrl)
                            {
                                if (griCtrl.View is MlTableView tableView)
                                {
                                    if (tableView.VisibleColumns.Last() == griCtrl.CurrentColumn &&
                                        griCtrl.VisibleRowCount != tableView.FocusedRowHandle + 1)
                                    {
                                        this.grdView.ClearSelection();
                                        this.grdView.SelectRow(tableView.FocusedRowHandle + 1);
                                    }
                                }
                            }
                            if (oEditor.IsPopupOpen)
                            {
                                //繼續往下一個欄位前進。
                                oEditor.ClosePopup();
                                e.Handled = true;
                                return;
                            }
                        }
                        else
                        {
                            // Enter in a search box is handed to the shared search helper together
                            // with the pending-search flag, which is then cleared; the grid's own
                            // Enter handling runs only if the helper did not handle the key.
                            bool bIsSearchAsynchronous = Manager.Preset.IsSearchAsynchronous;
                            EnumMatchingPreference eMatchingPreference = Manager.Preset.SearchMatchingPreference;
                            DataView.OnKeyDownEnterSearchPopupBase(e, this.m_bIsNeedSearchOnPressEnterKey, oEditor, eSearchType, eMatchingPreference, bIsSearchAsynchronous, this.ViewModel.MasterRecords, CallRecordFromSearch);
                            this.m_bIsNeedSearchOnPressEnterKey = false;
                            if (e.Handled) return;
                        }
                    }
                }

                // The same next-row selection applies to every other active editor, and the key is
                // not marked handled, so the grid still performs its own Enter move.
                if (e.Key == Key.Enter)
                {
                    if (sender as GridControl is GridControl griCtrl)
                    {
                        if (griCtrl.View is MlTableView tableView)
                        {
                            if (tableView.VisibleColumns.Last() == griCtrl.CurrentColumn &&
                                griCtrl.VisibleRowCount != tableView.FocusedRowHandle + 1)
                            {
                                this.grdView.ClearSelection();
                                this.grdView.SelectRow(tableView.FocusedRowHandle + 1);
                            }
                        }
                    }
                }

                // With an editor active the shortcuts below never run, so Ctrl+C and similar keys
                // go to the editor's text instead.
                return;
            }

            //當不接收任何的輸入時（沒有編輯器），可讓快捷鍵管用。
            switch (e.Key)
            {
                // The letter shortcuts need Ctrl alone; Delete runs the delete command with any
                // modifier and is always marked handled.
                case Key.C:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        this.ViewModel.CopyCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case Key.V:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        this.ViewModel.PasteCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case Key.X:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        this.ViewModel.CutCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case Key.A:
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        this.ViewModel.SelectAllCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case Key.Delete:
                    this.ViewModel.DeleteCommand.Execute(null);
                    e.Handled = true;
                    break;

                default:
                    break;
            }

            
        }

        private void grdCtrl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Records the grid as the application's last focused element whenever it gains
            // keyboard focus.
            MLV5.MLPresetPrint.Manager.App.LastFocusedElement = this.grdCtrl;
        }

        #endregion
    }
}
