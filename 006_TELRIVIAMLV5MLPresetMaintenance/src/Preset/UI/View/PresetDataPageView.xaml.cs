/*
 * Drives a page that edits one preset record at a time. It has a call-key popup editor and a
 * DevExpress grid whose rows are PresetDataEditorSettings: one per input item, plus a trailing
 * cut-quantity row. The caption, input-value and edit-display cells are unbound and are filled or
 * written back through CustomUnboundColumnData against ViewModel.FocusedRecord. AddInputItems
 * builds the rows, and ActivateEditor and DeactivateEditor attach and detach every handler. Page
 * moves, commits and call-key updates change the focused record, then RefreshEditor re-reads the
 * grid and restores focus from m_oActiveEditorSettings. Input-check markers live both in each
 * record's HasInputErrors list and on each row's HasInputError, as "0"/"1" strings copied by list
 * position.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput;
using static TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using static TELRIVIA.MLV5.Common.Preset.StringResource;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    public partial class PresetDataPageView : WorkWindowView
    {
        /// <summary>
        /// Constants for the grid. Each ColumnName value is compared with GridColumn.Name, so it
        /// has to equal the name the matching column carries. AddInputItems styles the InputValue
        /// column and UpdateViewFromLayoutSettings styles the EditValue column.
        /// </summary>
        public static class Const
        {
            public static class ColumnName
            {
                public const string Caption = "colCaption";
                public const string InputValue = "colInputValue";
                public const string EditValue = "colEditValue";
            }
        }

        /// <summary>
        /// Registered under the name "CallKey" with an empty-string default. RefreshEditor pushes
        /// it into popCallKey with UpdateTarget. PostEditor and CloseEditor pull the control's text
        /// back with UpdateSource before copying it into the focused record.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CallKeyKeyProperty = System.Windows.DependencyProperty.Register("CallKey", typeof(string), typeof(PresetDataPageView),
                                                                                                                                                                new System.Windows.PropertyMetadata(string.Empty));

        /// <summary>
        /// Holds the value CallKey had when popCallKey raised Updating, so popCallKey_Updated can
        /// put it back when it refuses the new key.
        /// </summary>
        private string m_sPreUpdatingCallKey = string.Empty;
        /// <summary>
        /// True only while RefreshEditor reloads the grid. The focus handlers check it and skip
        /// overwriting m_oActiveEditorSettings, so focus changes caused by the reload do not
        /// replace the remembered editor.
        /// </summary>
        private bool m_bIsRefreshingGridData = false;
        /// <summary>
        /// The editor settings of whatever last took keyboard focus: popCallKey's Tag or the
        /// focused grid row. RefreshEditor refocuses it, and DeactivateEditor returns it so a
        /// caller can hand it back to ActivateEditor later.
        /// </summary>
        private PresetDataEditorSettings m_oActiveEditorSettings;
        /// <summary>
        /// Grid rows in display order: input items sorted by InputOrder, then the cut-quantity row
        /// last. Row i lines up with position i of a record's HasInputErrors when markers are
        /// copied. It is null before AddInputItems and after DeleteInputItems, and most methods
        /// return early in that state.
        /// </summary>
        private List<PresetDataEditorSettings> m_oItemsSource;

        public PresetDataPageView()
        {
            InitializeComponent();
            // Enumerates grdCtrl.Columns, so it has to run after InitializeComponent has created
            // the columns.
            AddCollumnWidthChangedEvent();
            // The call-key box counts bytes rather than characters, with the limit taken from
            // PresetRecordBase.CallKeyMaxBytes.
            popCallKey.IsByteLengthLimit = true;
            popCallKey.MaxLength = PresetRecordBase.CallKeyMaxBytes;
            // Each column's Tag gets its own settings object. The caption and input-value columns
            // use the Input field type, and the edit-display column uses EditDisplay.
            colCaption.Tag = new PresetDataEditorSettings(EnumEditorType.InputValue, null, null, EnumInputFieldType.Input);
            colInputValue.Tag = new PresetDataEditorSettings(EnumEditorType.InputValue, null, null, EnumInputFieldType.Input);
            colEditValue.Tag = new PresetDataEditorSettings(EnumEditorType.InputValue, null, null, EnumInputFieldType.EditDisplay);
        }

        public PresetDataViewModel ViewModel
        {
            // The as-cast yields null when DataContext holds anything else. The methods here
            // dereference ViewModel directly, so the DataContext has to be set before they run.
            get { return DataContext as PresetDataViewModel; }
            set { DataContext = value; }
        }

        public string CallKey
        {
            get { return GetValue(CallKeyKeyProperty) as string; }
            set { SetValue(CallKeyKeyProperty, value); }
        }

        /// <summary>
        /// Tears the rows down and leaves the view with no rows and no active editor, ready for
        /// AddInputItems.
        /// </summary>
        public void DeleteInputItems()
        {
            // BeginInit/EndInit batch the grid changes. The finally block runs EndInit and forgets
            // the active editor even if a step throws.
            grdCtrl.BeginInit();
            try
            {
                // Handlers come off first, so none of the popup or grid callbacks run while the
                // rows are being removed.
                DeactivateEditor();
                popCallKey.Tag = null;
                grdCtrl.ItemsSource = null;

                if (m_oItemsSource != null)
                {
                    // Clearing before dropping the reference empties the list object itself, so
                    // any other holder of that same list also sees it empty.
                    m_oItemsSource.Clear();
                    m_oItemsSource = null;
                }
            }
            finally
            {
                m_oActiveEditorSettings = null;
                grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// Builds the rows and assigns them as ItemsSource inside one BeginInit/EndInit batch. It
        /// replaces m_oItemsSource without clearing the old list, so it is meant to follow
        /// DeleteInputItems.
        /// </summary>
        public void AddInputItems()            // 項目追加処理
        {
            grdCtrl.BeginInit();
            try
            {
                // This Tag is what the focus handler copies into m_oActiveEditorSettings when the
                // call-key box gains focus. SetFocus then treats it as the call-key field.
                popCallKey.Tag = new PresetDataEditorSettings(EnumEditorType.CallKey, ViewModel.FieldSettings.FieldInformations.GetCallKey());
                m_oItemsSource = new List<PresetDataEditorSettings>();
                // Every input item, sorted by InputOrder. For example, items with InputOrder 3, 1
                // and 2 become rows 0, 1 and 2 in the order 1, 2, 3.
                IOrderedEnumerable<Common.Input.Data.Input> oInputItems = Manager.Input.GetInputItems(EnumGetInputItemsMask.All).OrderBy(oItem => oItem.InputOrder);
                if (oInputItems != null)
                {
                    foreach (Common.Input.Data.Input oInputItem in oInputItems)
                    {
                        // Print-number items get the PrintQuantity editor type, and all other
                        // items get InputValue.
                        EnumEditorType
                            eEditorType = oInputItem.IsPrintNumber ? EnumEditorType.PrintQuantity : EnumEditorType.InputValue;

                        // The row's field information is looked up by the item's ObjectID in the
                        // view model's field settings.
                        m_oItemsSource.Add(new PresetDataEditorSettings(eEditorType, ViewModel.FieldSettings.FieldInformations.GetFieldInformation(oInputItem.ObjectID), oInputItem, EnumInputFieldType.Input));
                    }
                }

                // 数量の項目はインプットアイテムではないので、ここで無理矢理入れる。
                m_oItemsSource.Add(new PresetDataEditorSettings(EnumEditorType.CutQuantity , ViewModel.FieldSettings.FieldInformations.GetCutQuantity()));

                // 不正入力の項目を追加
                if (oInputItems != null)
                {
                    // The style derives from the theme's default cell style, so cells keep the
                    // theme look and only the triggers below are added.
                    var tHighlighter = new Style(typeof(CellContentPresenter), FindResource(new GridRowThemeKeyExtension { ResourceKey = GridRowThemeKeys.CellStyle }) as Style);
                    var tTrigger1 = new System.Windows.DataTrigger();
                    var tTrigger2 = new System.Windows.DataTrigger();
                    // One binding serves both error triggers. It reads the row's HasInputError
                    // through the converter, and each trigger fires when the result equals "True".
                    var tBinding = new Binding();
                    tBinding.Path = new PropertyPath("Data.HasInputError");
                    tBinding.Converter = new InputCheckErrorToBoolean();
                    tTrigger1.Binding = tBinding;
                    tTrigger1.Value = "True";
                    tTrigger2.Binding = tBinding;
                    tTrigger2.Value = "True";
                    // Background and foreground are set by two triggers with the same condition,
                    // each carrying one setter. An erroneous cell gets both the fixed background
                    // brush and red text.
                    tTrigger1.Setters.Add(new Setter()
                    {
                        Property = BackgroundProperty,
                        Value = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xC0))
                    });
                    tTrigger2.Setters.Add(new Setter()
                    {
                        Property = ForegroundProperty,
                        Value = System.Windows.Media.Brushes.Red
                    });

                    // Marks the selected row with its own background. It is added before the error
                    // triggers, and WPF lets a later trigger win on the same property, so a
                    // selected erroneous cell keeps the error background.
                    var tTriggerFocus = new System.Windows.DataTrigger();
                    var tBindingFocus = new Binding();
                    tBindingFocus.Path = new PropertyPath("RowData.IsSelected");
                    tTriggerFocus.Binding = tBindingFocus;
                    tTriggerFocus.Value = "True";

                    tTriggerFocus.Setters.Add(new Setter()
                    {
                        Property = BackgroundProperty,
                        Value = new SolidColorBrush(Color.FromArgb(0xFF, 0xF0, 0xF8, 0xFD))
                    });

                    if (tHighlighter != null)
                    {
                        tHighlighter.Triggers.Add(tTriggerFocus);
                        tHighlighter.Triggers.Add(tTrigger1);
                        tHighlighter.Triggers.Add(tTrigger2);
                    }

                    // Only the InputValue column gets this style, so only entered values show the
                    // error and selection colours.
                    foreach (GridColumn column in grdCtrl.Columns)
                    {
                        if (column.Name == Const.ColumnName.InputValue)
                        {
                            if (tHighlighter != null)
                            {
                                column.CellStyle = tHighlighter;
                            }
                        }
                    }
                }

                // The source is assigned last, inside the init batch, so the grid loads the
                // finished list once.
                grdCtrl.ItemsSource = m_oItemsSource;
            }
            finally
            {
                grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// Attaches every view handler, copies the focused record's error markers onto the rows,
        /// and defers focus restore and refresh. Each call adds the handlers again, so calls must
        /// alternate with DeactivateEditor or each event would run its handler twice.
        /// </summary>
        public void ActivateEditor(PresetDataEditorSettings ActiveEditorSettings)
        {
            // イベントを追加
            popCallKey.PopupOpening += new OpenPopupEventHandler(popCallKey_PopupOpening);
            popCallKey.PopupClosed += new ClosePopupEventHandler(popCallKey_PopupClosed);
            popCallKey.PreviewKeyDown += new KeyEventHandler(popCallKey_PreviewKeyDown);
            popCallKey.KeyDown += new KeyEventHandler(popCallKey_KeyDown);
            popCallKey.Updating += new EventHandler(popCallKey_Updating);
            popCallKey.Updated += new EventHandler(popCallKey_Updated);
            grdView.CellValueChanging += new CellValueChangedEventHandler(grdView_CellValueChanging);
            grdView.CellValueChanged += new CellValueChangedEventHandler(grdView_CellValueChanged);
            grdCtrl.CustomUnboundColumnData += new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            grdCtrl.PreviewKeyDown += new KeyEventHandler(grdCtrl_PreviewKeyDown);
            grdView.ShownEditor += new EditorEventHandler(grdView_ShownEditor);
            // popCallKey and grdView share one focus handler, which branches on the sender.
            popCallKey.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(PresetDataPageView_IsKeyboardFocusWithinChanged);
            grdView.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(PresetDataPageView_IsKeyboardFocusWithinChanged);
            grdView.FocusedRowHandleChanged += new FocusedRowHandleChangedEventHandler(grdView_FocusedRowHandleChanged);

            // フォーカス復元
            if (ActiveEditorSettings != null && ViewModel.FocusedRecord != null)
            {
                // 追加入力情報設定
                for (int i = 0; i < ViewModel.FocusedRecord.HasInputErrors.Count && i < m_oItemsSource.Count; i++)
                {
                    // Markers are copied by position and stop at the shorter list. For example, 5
                    // stored markers and 4 rows copy positions 0 to 3.
                    m_oItemsSource[i].HasInputError = ViewModel.FocusedRecord.HasInputErrors[i];
                }
            }
            // Runs at Loaded priority so focus and refresh happen after pending layout work.
            // ActiveEditorSettings is captured by the lambda.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                SetFocus(ActiveEditorSettings);
                RefreshEditor();
            }));

            // 表示中データページに保持しているindex情報を集約(有効データページ表示時の動作のため)
            ViewModel?.SetSelectedRecordIndexesForPageView();
        }

        /// <summary>
        /// Removes the handlers ActivateEditor added. Removal works with new delegate instances
        /// because delegate equality compares target and method. It returns the last active editor
        /// settings so the caller can restore focus on reactivation.
        /// </summary>
        public PresetDataEditorSettings DeactivateEditor()
        {
            // イベントを削除
            grdView.FocusedRowHandleChanged -= new FocusedRowHandleChangedEventHandler(grdView_FocusedRowHandleChanged);
            grdView.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(PresetDataPageView_IsKeyboardFocusWithinChanged);
            popCallKey.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(PresetDataPageView_IsKeyboardFocusWithinChanged);
            grdView.ShownEditor -= new EditorEventHandler(grdView_ShownEditor);
            grdCtrl.CustomUnboundColumnData -= new GridColumnDataEventHandler(grdCtrl_CustomUnboundColumnData);
            grdCtrl.PreviewKeyDown -= new KeyEventHandler(grdCtrl_PreviewKeyDown);
            grdView.CellValueChanged -= new CellValueChangedEventHandler(grdView_CellValueChanged);
            grdView.CellValueChanging -= new CellValueChangedEventHandler(grdView_CellValueChanging);
            popCallKey.Updated -= new EventHandler(popCallKey_Updated);
            popCallKey.Updating -= new EventHandler(popCallKey_Updating);
            popCallKey.KeyDown -= new KeyEventHandler(popCallKey_KeyDown);
            popCallKey.PreviewKeyDown -= new KeyEventHandler(popCallKey_PreviewKeyDown);
            popCallKey.PopupClosed -= new ClosePopupEventHandler(popCallKey_PopupClosed);
            popCallKey.PopupOpening -= new OpenPopupEventHandler(popCallKey_PopupOpening);

            return m_oActiveEditorSettings;
        }

        /// <summary>
        /// Reloads what the page shows from ViewModel.FocusedRecord. CallKey goes into popCallKey,
        /// every grid row is re-queried (which runs CustomUnboundColumnData per cell), and focus
        /// returns to m_oActiveEditorSettings.
        /// </summary>
        public void RefreshEditor()
        {
            // 表示エディタ更新
            CallKey = ViewModel.FocusedRecord != null ? ViewModel.FocusedRecord.CallKey : string.Empty;
            popCallKey.UpdateTarget();
            // The open cell editor is closed before RefreshData so the refreshed cells show record
            // values rather than a stale editor.
            grdView.CloseEditor();

            try
            {
                m_bIsRefreshingGridData = true;
                grdCtrl.RefreshData();
                grdView.ShowEditor();
            }
            finally
            {
                // 念のためtryfinally
                m_bIsRefreshingGridData = false;
                // In the finally block, so focus is restored even if RefreshData throws. The flag
                // is cleared first, so focus events raised from here can record the active editor
                // again.
                SetFocus(m_oActiveEditorSettings);
            }
        }

        /// <summary>
        /// Flushes both editors into the focused record. The popup's text goes through CallKey into
        /// FocusedRecord.CallKey. Closing and reopening the grid editor posts a pending cell edit
        /// through SetUnboundInputValueColumn while leaving a cell editor open. FocusedRecord must
        /// not be null.
        /// </summary>
        public void PostEditor()
        {
            // 表示エディタ更新
            popCallKey.ClosePopup();
            popCallKey.UpdateSource(false);
            ViewModel.FocusedRecord.CallKey = CallKey;

            grdView.CloseEditor();
            grdView.ShowEditor();
        }

        /// <summary>
        /// Same flush as PostEditor, but leaves the grid cell editor closed.
        /// </summary>
        public void CloseEditor()
        {
            // 表示エディタ更新
            popCallKey.ClosePopup();
            popCallKey.UpdateSource(false);
            ViewModel.FocusedRecord.CallKey = CallKey;
            grdView.CloseEditor();
        }

        /// <summary>
        /// Refreshes the one grid row whose input item is InputItem, so its edit-display cell is
        /// recomputed. It returns quietly when there are no rows or no row matches.
        /// </summary>
        public void RefreshInputEditField(int RecordIndex, FieldInformation Field, Common.Input.Data.Input InputItem, bool IsRefreshData = true, bool IsHandleFocus = true)
        {            // 編集項目を更新
            if (m_oItemsSource == null)
            {
                return;
            }

            int? nTargetRow = null;
            for (int i = 0; i < m_oItemsSource.Count; i++)
            {
                PresetDataEditorSettings oSetting = m_oItemsSource[i];
                // Matched with == against the given Input, whereas DoInputCheckError matches rows
                // by ObjectID.
                if (oSetting.MLFileInputItem != null && oSetting.MLFileInputItem == InputItem)
                {
                    nTargetRow = i;
                    break;
                }
            }

            if (!nTargetRow.HasValue)
            {
                return;
            }

            // The list position is converted to a grid row handle because RefreshRow works on
            // handles, not list indexes.
            int nRowHandle = grdCtrl.GetRowHandleByListIndex(nTargetRow.Value);
            if (IsRefreshData)
            {
                grdCtrl.RefreshRow(nRowHandle);
            }
        }

        /// <summary>
        /// Brings the preset data window to the front, then gives popCallKey keyboard focus at
        /// Loaded priority so the focus lands after activation and layout.
        /// </summary>
        public void SetFocus()
        {
            // MLP 画面をアクティブにする
            Manager.Window.ActivePresetDataWindow();

            // キーボードのフォーカスを CallKey に設定する
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                Keyboard.Focus(popCallKey);
            }));
        }

        /// <summary>
        /// Does nothing while the popup is open. Otherwise it focuses the call-key box and opens
        /// its popup, which raises PopupOpening and builds a fresh search view model.
        /// </summary>
        public void CallEditor()
        {
            if (popCallKey.IsPopupOpen)
            {
                return;
            }

            Keyboard.Focus(popCallKey);
            popCallKey.IsPopupOpen = true;
        }

        /// <summary>
        /// Flushes the editors, validates the call key against all records and the file's code
        /// page, then marks the record as an entry. On a validation failure it warns and returns
        /// Error with the status untouched. When a new record is committed with IsMoveNewPage, it
        /// moves to the blank new page and clears all row markers. It returns OK even if that move
        /// does not happen.
        /// </summary>
        public EnumResult Commit(bool IsMoveNewPage = false)
        {
            PostEditor();

            // CallKeyの整合性をチェック
            if (!ViewModel.FocusedRecord.DoValidateCallKey(Manager.File.CodePageName, ViewModel.PresetRecords, out string sErrorMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                return EnumResult.Error;
            }

            // The old status is captured before it is overwritten, because the branch below needs
            // to know whether this record was new.
            EnumPresetRecordStatus eStatus = ViewModel.FocusedRecord.Status;
            ViewModel.FocusedRecord.Status = EnumPresetRecordStatus.Entry;

            if (eStatus == EnumPresetRecordStatus.New || eStatus == EnumPresetRecordStatus.NewEditing)
            {
                // 新規ページ移動
                if (IsMoveNewPage)
                {
                    if (CanMovePage(EnumMovePageTarget.New))
                    {
                        // MovePage's finally block has already copied the destination's markers
                        // and refreshed. The loop below then resets every row to "0" and refreshes
                        // again, so the new page starts without markers.
                        if (MovePage(EnumMovePageTarget.New) == EnumResult.OK)
                        {
                            // 追加入力情報
                            if (m_oItemsSource != null)
                            {
                                for (int i = 0; i < m_oItemsSource.Count; i++)
                                {
                                    m_oItemsSource[i].HasInputError = "0";
                                }
                            }

                            RefreshEditor();
                            SetFocus();
                        }
                    }
                }
            }

            // The status, the entry count and the command states all change after a commit, so
            // every binding that depends on them is notified.
            ViewModel.NotifyFocusedRecordStatusChanged();
            ViewModel.NotifyRecordEntryCountChanged();
            ViewModel.AllCommandCanExecute();

            return EnumResult.OK;
        }

        /// <summary>
        /// The public overloads funnel into the private CanMovePage and MovePage with exactly one
        /// of target kind or 1-based page number set.
        /// </summary>
        public bool CanMovePage(EnumMovePageTarget TargetPage)
        {
            return CanMovePage(TargetPage, null);
        }

        public bool CanMovePage(int TargetPageNumber)
        {
            return CanMovePage(null, TargetPageNumber);
        }

        public EnumResult MovePage(EnumMovePageTarget TargetPage)
        {
            return MovePage(TargetPage, null);
        }

        public EnumResult MovePage(int TargetPageNumber)
        {
            return MovePage(null, TargetPageNumber);
        }

        /// <summary>
        /// Returns null both for a null row and for a row object that is not
        /// PresetDataEditorSettings.
        /// </summary>
        public static PresetDataEditorSettings GetRowSetting(object RowValue)
        {
            if (RowValue == null)
            {
                return null;
            }

            return RowValue as PresetDataEditorSettings;
        }

        /// <summary>
        /// Rebuilds the stored page layout from the grid's columns. Each column keeps its stored
        /// width when a same-named entry exists, otherwise its current ActualWidth. The new
        /// settings are saved to OptionData and applied. For example, a stored colCaption of 120
        /// with an actual width of 80 yields 120. The EditValue column also gets a highlight style.
        /// </summary>
        public void UpdateViewFromLayoutSettings()
        {
            LayoutSettings oPageLayoutSettings = Manager.App.OptionData.PageLayoutSettings;
            LayoutSettings newPageLayoutSettings = new LayoutSettings();
            // The changed flag is carried over so rebuilding the layout does not hide an earlier
            // unsaved width change.
            newPageLayoutSettings.DidFieldValuesChange = oPageLayoutSettings.DidFieldValuesChange;
            // The highlight style derives from the theme cell style and adds a fixed background
            // brush.
            Style hightLightStyle = new Style(typeof(CellContentPresenter), FindResource(new GridRowThemeKeyExtension { ResourceKey = GridRowThemeKeys.CellStyle }) as Style);
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(0xFF, 0xC0, 0xFF, 0xFF));
            hightLightStyle.Setters.Add(new Setter(Panel.BackgroundProperty, brush));
            foreach (GridColumn column in grdCtrl.Columns)
            {
                ColumnProperty newColumn = new ColumnProperty { Name = column.Name, ColumnWidth = column.ActualWidth };
                newPageLayoutSettings.Columns.Add(newColumn);

                if (oPageLayoutSettings != null)
                {
                    if (oPageLayoutSettings.Columns != null)
                    {
                        var applicableColumns = oPageLayoutSettings.Columns.Where(oldColumn => oldColumn.Name == newColumn.Name);
                        if (applicableColumns != null && applicableColumns.Any())
                        {
                            newColumn.ColumnWidth = applicableColumns.First().ColumnWidth;
                        }
                    }
                }

                if (column.Name == Const.ColumnName.EditValue)
                {
                    column.CellStyle = hightLightStyle;
                }
            }

            // OnColumnSizeChanged reads PageLayoutSettings from OptionData, so later column
            // resizes update this new instance.
            Manager.App.OptionData.PageLayoutSettings = newPageLayoutSettings;

            foreach (GridColumn gridColumn in grdCtrl.Columns)
            {
                var applicableColumns = newPageLayoutSettings.Columns.Where(column => column.Name == gridColumn.Name);
                if (applicableColumns != null || applicableColumns.Any())
                {
                    double size = applicableColumns.First().ColumnWidth;
                    // Widths of 0 or less are skipped, so a column that was never measured keeps
                    // its current width.
                    if (size > 0)
                    {
                        gridColumn.Width = size;
                    }
                }
            }
        }

        /// <summary>
        /// Marks one input item of oRecord as erroneous and focuses its row. It walks the layout
        /// file's input items in order and clears the row marker of each item before the target,
        /// stopping at the target. For example, with a third-item target, rows for items one and
        /// two are cleared, item three is marked, and later rows keep their markers.
        /// </summary>
        public void DoInputCheckError(MLFile oLayoutFile, Common.Input.Data.Input oInput, PresetRecord oRecord)
        {
            if (oLayoutFile == null || oInput == null || oRecord == null)
            {
                return;
            }

            if (m_oItemsSource == null)
            {
                return;
            }

            // 編集対象のインプットアイテムとセルを取り出して他のインプットアイテムを全部無しに設定
            PresetDataEditorSettings oSetting = null;
            // The order of the layout file's items decides which rows count as "before" the
            // target.
            foreach (Common.Input.Data.Input oInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
            {
                bool isTarget = false;
                if (oInputItem.ObjectID == oInput.ObjectID)
                {
                    isTarget = true;
                }

                foreach (PresetDataEditorSettings oItem in m_oItemsSource)
                {
                    if (oItem.InputFieldType == EnumInputFieldType.Input)
                    {
                        if (oItem.MLFileInputItem != null && oItem.MLFileInputItem.ObjectID == oInputItem.ObjectID)
                        {
                            if (isTarget)
                            {
                                oSetting = oItem;
                            }
                            else
                            {
                                oItem.HasInputError = "0";
                            }
                            // Only the first Input-type row matching an item is considered.
                            break;
                        }
                    }
                }

                if (isTarget)
                {
                    break;
                }
            }

            // 不正なインプットアイテムの場合
            if (oSetting == null)
            {
                // When the target has no Input row, the rows before it have already been cleared,
                // but the record, focus and display stay as they were.
                return;
            }

            // すべて不正で上書き
            int nIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID);
            // GetInputValueIndex gives -1 when the item has no position. Positions beyond the
            // record's marker list are also skipped.
            if (nIndex != -1 && oRecord.HasInputErrors.Count > nIndex)
            {
                oRecord.HasInputErrors[nIndex] = "1";

                // Only positions before the target are cleared. For example, with nIndex 2,
                // positions 0 and 1 become "0", position 2 becomes "1", and 3 onward keep their
                // values.
                for (int i = 0; i < oRecord.HasInputErrors.Count && i < nIndex; i++)
                {
                    oRecord.HasInputErrors[i] = "0";
                }
            }

            oSetting.HasInputError = "1"; // 今回分
            // Passing true defers ShowEditor, so it runs after the RefreshEditor call that
            // follows.
            SetFocus(oSetting, true);
            RefreshEditor();
        }

        /// <summary>
        /// Checks imported records for input errors, using oWorker for cancellation and progress.
        /// Each added record within the entry count gets a full data check, and its failing
        /// positions in HasInputErrors are set to "1". Rows are also marked when that record is the
        /// focused one. Existing "1" markers are never cleared here, and an exception for one
        /// record skips only that record.
        /// </summary>
        public void DoInputCheckErrorAfterImport(ArrayOfPresetRecord oPresetRecords, int nRecordEntryCount, FieldSettings oFieldSettings, ArrayOfFieldInformation oFieldInformations, PresetRecord oFocusedRecord, ArrayOfPresetRecord oAddedPresetRecords, System.ComponentModel.BackgroundWorker oWorker)
        {
            bool bDoInputCheckErrorAfterImport = false;
            try
            {
                // Any exception while reading the option is treated as the check being switched
                // off.
                bDoInputCheckErrorAfterImport = Manager.App.OptionData.ExternalFileSettings.IsInputCheck;
            }
            catch (Exception) { }

            // 設定不許可の場合は何もしない
            if (!bDoInputCheckErrorAfterImport)
            {
                return;
            }

            // インポートされていない場合、処理しない
            if (oAddedPresetRecords == null)
            {
                return;
            }

            if (m_oItemsSource == null)
            {
                return;
            }

            // 処理数
            long lCount = 0;
            foreach (PresetRecord oRecord in oAddedPresetRecords)
            {
                try
                {
                    // キャンセルするかどうか
                    if (oWorker.CancellationPending)
                    {
                        // On cancel, records processed so far keep their markers and later ones
                        // are left unchecked.
                        return;
                    }

                    // 通番の場合、その通番を設定して確認する
                    int nPreferenceNumber = 0;
                    // A record number is passed only outside page view: the record's 1-based
                    // position in oPresetRecords, or 0 when it is not found. For example, a record
                    // at index 4 is checked as number 5.
                    if (!Manager.Preset.IsPageView())
                    {
                        int index = oPresetRecords.IndexOf(oRecord);
                        nPreferenceNumber = index != -1 ? index + 1 : 0;
                    }

                    // 追加レコードが保持しても表示されないレコードの場合、確認する必要がない。
                    if (oAddedPresetRecords.IndexOf(oRecord) + 1 > nRecordEntryCount)
                    {
                        // The position counted is within the added list, not all records. With
                        // nRecordEntryCount 3, the fourth added record and later are skipped and
                        // not counted for progress.
                        continue;
                    }

                    // 不正入力を確認する
                    List<CheckInputDataErrorItem> checkInputDataErrorItems = Manager.Input.CheckInputDataErrors(
                                                                        Manager.File.MLFile, 
                                                                        Manager.File.GlobalFile, 
                                                                        oFieldSettings, 
                                                                        oRecord.InputValues, 
                                                                        DateTime.Now, 
                                                                        nPreferenceNumber);

                    // Progress carries the running count of checked records as its user state,
                    // with the percentage always 0.
                    lCount++;

                    // 進捗を通知する
                    oWorker.ReportProgress(0, lCount);

                    // 不正なエラーのあった項目の取り出し
                    var items = new List<KeyValuePair<PresetRecord, PresetDataEditorSettings>>();
                    // A row is collected once for each error whose input has the same ObjectID, so
                    // one row can appear more than once.
                    var inputItems = new List<Common.Input.Data.Input>();
                    foreach (PresetDataEditorSettings setting in m_oItemsSource)
                    {
                        foreach (CheckInputDataErrorItem item in checkInputDataErrorItems)
                        {
                            if (setting.MLFileInputItem != null && setting.MLFileInputItem.ObjectID == item.Input.ObjectID)
                            {
                                items.Add(new KeyValuePair<PresetRecord, PresetDataEditorSettings>(oRecord, setting));
                                inputItems.Add(item.Input);
                            }
                        }
                    }

                    if (!items.Any())
                    {
                        continue;
                    }

                    // 「入力値」のマークアップを行う。
                    foreach (Common.Input.Data.Input inputItem in inputItems)
                    {
                        // Uses the passed-in oFieldInformations rather than the view model's, so
                        // positions match the field information supplied by the caller.
                        int nIndex = oFieldInformations.GetInputValueIndex(inputItem.ObjectID);
                        if (nIndex != -1 && oRecord.HasInputErrors.Count > nIndex)
                        {
                            oRecord.HasInputErrors[nIndex] = "1";
                        }
                    }

                    // フォーカス中のレコードの場合、エディタのマークアップを行う。
                    if (items.Any(kvp => kvp.Key == oFocusedRecord))
                    {
                        // Every pair's key is oRecord, so the test above is whether the current
                        // record is the focused one, and only then are the rows marked.
                        foreach (KeyValuePair<PresetRecord, PresetDataEditorSettings> item in items)
                        {
                            item.Value.HasInputError = "1";
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Resets every row marker and every position of oRecord's markers to "0", then redraws. It
        /// does nothing when the record is null or no rows exist.
        /// </summary>
        public void ClearInputCheckError(PresetRecord oRecord)
        {
            if (oRecord == null)
            {
                return;
            }
            if (m_oItemsSource == null)
            {
                return;
            }
            foreach (PresetDataEditorSettings oItem in m_oItemsSource)
            {
                oItem.HasInputError = "0";
            }
            for (int i = 0; i < oRecord.HasInputErrors.Count; i++)
            {
                oRecord.HasInputErrors[i] = "0";
            }
            RefreshEditor();
        }

        // グリッド 列幅変更イベント追加 
        private void AddCollumnWidthChangedEvent()
        {
            // Watches ActualHeaderWidth on each column present when the constructor runs and
            // reports changes to OnColumnSizeChanged, which stores the new width.
            DependencyPropertyDescriptor ActualWidthProperty = DependencyPropertyDescriptor.FromProperty(BaseColumn.ActualHeaderWidthProperty, typeof(GridColumn));
            foreach (GridColumn column in grdCtrl.Columns)
            {
                ActualWidthProperty.AddValueChanged(column, OnColumnSizeChanged);
            }
        }

        /// <summary>
        /// Moves keyboard focus to the editor described by ActiveEditorSettings. No settings, or
        /// the call-key field, focuses the call-key box. The cut-quantity field focuses the first
        /// cut-quantity row. An input or print-quantity field focuses the first row with the same
        /// ObjectID. Any other field leaves focus unchanged.
        /// </summary>
        private void SetFocus(PresetDataEditorSettings ActiveEditorSettings, bool bDispatcher = false)
        {            // フォーカス復元
            FieldInformation oFieldInfo = ActiveEditorSettings != null ? ActiveEditorSettings.FieldInformation : null;
            if (oFieldInfo == null || oFieldInfo.IsCallKeyField) // 開始時 or CallKey
            {
                Keyboard.Focus(popCallKey);
                grdView.CloseEditor();
                grdView.ClearSelection();
                // InvalidRowHandle leaves no grid row focused, so only the call-key box appears
                // active.
                grdView.FocusedRowHandle = DevExpress.Xpf.Grid.DataControlBase.InvalidRowHandle;
                return;
            }

            if (oFieldInfo.IsCutQuantityField)
            {
                if (m_oItemsSource != null)
                {
                    // The first row whose field is the cut-quantity field is focused and its
                    // editor opened.
                    IEnumerable<PresetDataEditorSettings> oItems = m_oItemsSource.Where(oItem => oItem.FieldInformation != null && oItem.FieldInformation.IsCutQuantityField);
                    if (oItems != null)
                    {
                        if (oItems.Count() > 0)
                        {
                            Keyboard.Focus(grdView);
                            grdView.SetGridFocus(oItems.First());
                            grdView.ShowEditor();
                            return;
                        }
                    }
                }
            }
            else if (oFieldInfo.IsInputOrPrintQuantityField)
            {
                // Rows are matched on FieldInformation.ObjectID, so focus returns to the same
                // field even when the rows were rebuilt.
                IEnumerable<PresetDataEditorSettings> oItems = m_oItemsSource.Where(oItem => oItem.FieldInformation != null && oItem.FieldInformation.ObjectID == oFieldInfo.ObjectID);
                if (oItems != null)
                {
                    if (oItems.Count() > 0)
                    {
                        Keyboard.Focus(grdView);
                        grdView.SetGridFocus(oItems.First());
                        if (!bDispatcher)
                        {
                            grdView.ShowEditor();
                        }
                        else
                        {
                            // The deferred ShowEditor lets a caller such as DoInputCheckError
                            // refresh the grid before the cell editor opens.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                grdView.ShowEditor();
                            }), System.Windows.Threading.DispatcherPriority.Loaded);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a move target into a 1-based page number: Top is 1, Previous and Next are one
        /// below and above FocusedRecordNumber, Last is RecordEntryCount, and New is
        /// PresetRecords.Count. For example, focused number 4 gives Previous 3 and Next 5. It
        /// returns false without a focused number for Previous and Next, without a new record for
        /// New, or for unknown targets. Range is checked by CanMovePage.
        /// </summary>
        private bool ParseMovePageNumber(EnumMovePageTarget TargetPage, out int TagetPageNumber)
        {
            TagetPageNumber = -1;

            switch (TargetPage)
            {
                case EnumMovePageTarget.Top: // 先頭レコード
                    TagetPageNumber = 1;
                    break;

                case EnumMovePageTarget.Previous: // 前レコード
                    if (ViewModel.FocusedRecordNumber == null)
                    {
                        return false;
                    }
                    TagetPageNumber = ViewModel.FocusedRecordNumber.Value - 1;
                    break;

                case EnumMovePageTarget.Next: // 次レコード
                    if (ViewModel.FocusedRecordNumber == null)
                    {
                        return false;
                    }
                    TagetPageNumber = ViewModel.FocusedRecordNumber.Value + 1;
                    break;

                case EnumMovePageTarget.Last: // 最終レコード
                    TagetPageNumber = ViewModel.RecordEntryCount;
                    break;

                case EnumMovePageTarget.New: // 新規レコード
                    if (!ViewModel.HasNewRecord)
                    {
                        return false;
                    }
                    TagetPageNumber = ViewModel.PresetRecords.Count;
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether a move is allowed, working with a 0-based index. The upper bound is
        /// PresetRecords.Count - 1 for New, RecordEntryCount when a new record exists, and
        /// RecordEntryCount - 1 otherwise. The current index, and anything out of range, is
        /// refused. Next is also refused when it would land exactly on the bound.
        /// </summary>
        private bool CanMovePage(EnumMovePageTarget? TargetPage, int? TargetPageNumber)
        {
            int nTargetIndex = 0;
            if (TargetPage.HasValue)
            {
                if (!ParseMovePageNumber(TargetPage.Value, out int nTagetPageNumber))
                {
                    return false;
                }
                nTargetIndex = nTagetPageNumber - 1;
            }
            else if (TargetPageNumber.HasValue)
            {
                nTargetIndex = TargetPageNumber.Value - 1;
            }
            else
            {
                return false;
            }

            int nMaxIndex = 0;
            if (TargetPage != null && TargetPage == EnumMovePageTarget.New)
            {
                // For the New target, the bound is the last list position, where the blank new
                // record sits.
                nMaxIndex = ViewModel.PresetRecords.Count - 1;
            }
            else if (ViewModel.HasNewRecord)
            {
                // ベースは0始まり(recordEntryCount)なので、あえて引かず -1を行う。
                nMaxIndex = ViewModel.RecordEntryCount;
            }
            else
            {
                nMaxIndex = ViewModel.RecordEntryCount - 1;
            }

            // Already at the target
            if (nTargetIndex == ViewModel.FocusedRecordIndex)
            {
                // Moving to the page already shown is refused. popCallKey_Updated treats this as a
                // rollback case too.
                return false;
            }

            // Out of range
            if (nTargetIndex < 0 || nTargetIndex > nMaxIndex)
            {
                return false;
            }

            // Example: 5 entries plus a new record give a bound of 5. From index 4, Next targets
            // 5, equal to the bound, so it is refused, while the New target reaches index 5.
            if (TargetPage != null && TargetPage == EnumMovePageTarget.Next)
            {
                if (nTargetIndex < 0 || nTargetIndex == nMaxIndex)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves to another record. If the focused record is being edited, the user is first asked
        /// to commit, roll back or cancel. The finally block runs on every path, including a
        /// cancelled or refused move. It copies the now-focused record's markers to the rows,
        /// refreshes the editors and command states, and tells the preview about the move.
        /// </summary>
        private EnumResult MovePage(EnumMovePageTarget? TargetPage, int? TargetPageNumber)
        {
            try
            {
                if (ViewModel.FocusedRecord.IsStatusEditing)
                {
                    // Yes commits without moving to a new page, so a failed validation returns
                    // Error and stops the move. No rolls the record back. Cancel returns Cancel.
                    EnumResult ePromptResult = ShowUpdateEditingPrompt();
                    if (ePromptResult != EnumResult.OK)
                    {
                        return ePromptResult;
                    }
                }

                int? nTargetPageNumber = 0;
                if (TargetPage != null)
                {
                    if (!CanMovePage(TargetPage.Value))
                    {
                        return EnumResult.Error;
                    }

                    // Parsing again after CanMovePage yields the same page number, since both read
                    // the same view model state.
                    if (!ParseMovePageNumber(TargetPage.Value, out int nTagetPageNumber))
                    {
                        return EnumResult.Error;
                    }

                    nTargetPageNumber = nTagetPageNumber;
                }
                else if (TargetPageNumber != null)
                {
                    if (!CanMovePage(TargetPageNumber.Value))
                    {
                        return EnumResult.Error;
                    }
                    nTargetPageNumber = TargetPageNumber.Value;
                }
                else
                {
                    return EnumResult.Error;
                }

                // The page number is 1-based and FocusedRecordIndex is 0-based.
                ViewModel.FocusedRecordIndex = nTargetPageNumber.Value - 1;
                return EnumResult.OK;
            }
            finally
            {
                // 追加入力情報
                if (ViewModel.FocusedRecord != null)
                {
                    // The rows take the destination record's markers by position, as
                    // ActivateEditor does.
                    for (int i = 0; i < ViewModel.FocusedRecord.HasInputErrors.Count && i < m_oItemsSource.Count; i++)
                    {
                        m_oItemsSource[i].HasInputError = ViewModel.FocusedRecord.HasInputErrors[i];
                    }
                }

                RefreshEditor();
                ViewModel.AllCommandCanExecute();
                if (Manager.Preview != null)
                {
                    Manager.Preview.OnMovePresetPage();
                }
            }
        }

        /// <summary>
        /// Asks whether to commit the record being edited, with text chosen by whether it is a new
        /// or an existing entry. Any other status returns Error without asking. Yes is the default
        /// button. A result outside Yes, No and Cancel throws InvalidOperationException.
        /// </summary>
        private EnumResult ShowUpdateEditingPrompt()
        {
            string sText = string.Empty;
            if (ViewModel.FocusedRecord.IsStatusNewEditing)
            {
                sText = MessageBoxText.CommitNewEntryRecordPrompt;
            }
            else if (ViewModel.FocusedRecord.IsStatusEntryEditing)
            {
                sText = MessageBoxText.CommitExistedEntryRecordPrompt;
            }
            else
            {
                return EnumResult.Error;
            }

            switch (MessageBoxBase.ShowQuestionLevelMessage(sText, MessageBoxButton.YesNoCancel, MessageBoxResult.Yes))
            {
                case MessageBoxResult.Cancel:
                    return EnumResult.Cancel;
                case MessageBoxResult.Yes:
                    return Commit();
                case MessageBoxResult.No:
                    ViewModel.RollbackFocusedRecord();
                    return EnumResult.OK;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 一覧で編集中のセルのエディタ（編集中でなければ null）
        /// </summary>
        private TextEdit ActiveEditor
        {
            // Also null when the active editor is not a TextEdit.
            get { return this.grdView.ActiveEditor as TextEdit; }
        }

        /// <summary>
        /// Decides whether a key press would leave the current cell, which is when input is
        /// validated. Enter and Tab count with no modifier or Shift alone. Up and Down count with
        /// no modifier. Right and Left count only when the caret is already at the matching edge.
        /// For example, in "abc" with the caret at 3, Right counts, while with the caret at 1 it
        /// only moves the caret.
        /// </summary>
        private bool BeforeMovingCell(Key eKey, TextEdit oEditor)
        {
            // no editor
            if (oEditor == null)
            {
                return false;
            }

            // 左右上下のカーソル移動とタブ移動が可能かどうかのチェック
            // return で返すのでelse不要
            if (eKey == Key.Return || eKey == Key.Tab)
            {
                return Keyboard.Modifiers == ModifierKeys.None || Keyboard.Modifiers == ModifierKeys.Shift;
            }
            else if (eKey == Key.Up || eKey == Key.Down)
            {
                return Keyboard.Modifiers == ModifierKeys.None;
            }
            else if (eKey == Key.Right)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    // Without modifiers, a fully selected text also counts, since the arrow would
                    // only collapse the selection.
                    return oEditor.CaretIndex == oEditor.Text.Length || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    // With modifiers other than Alt, Right counts only at the end of the text. Any
                    // Alt combination falls through to false.
                    return oEditor.CaretIndex == oEditor.Text.Length;
                }
            }
            else if (eKey == Key.Left)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    return oEditor.CaretIndex == 0 || oEditor.SelectionLength == oEditor.Text.Length;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                {
                    // With modifiers other than Alt, Left counts only when the caret is at 0 and
                    // nothing is selected.
                    return oEditor.CaretIndex == 0 && oEditor.SelectionLength == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates the open cell's value and updates both marker stores. It reports success
        /// without checking when input checking is off, when a key stays inside the cell, when the
        /// row has no input item, or when there is no focused record. Otherwise the result sets the
        /// record position and the row marker to "0" or "1", and sError receives the message from
        /// CheckInputData.
        /// </summary>
        private bool CheckingInputValue(Key eKey, bool bIsKey, out string sError)
        {
            // 初期化
            sError = string.Empty;

            // The global input-check setting comes from the print operation settings. When it is
            // off, every value passes.
            if (!Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck)
            {
                return true;
            }

            // bIsKey = true: キー入力による場合
            // bIsKey = false : ポップアップやクリック、テキストエディット、数字エディット
            if (bIsKey && !BeforeMovingCell(eKey, ActiveEditor))
            {
                // Keys that stay inside the cell pass unchecked. Popup closes call with bIsKey
                // false and are always checked.
                return true;
            }

            // 入力項目を取得する。
            var pPresetDataEditorSettings = GetRowSetting(grdView.FocusedRow);
            Common.Input.Data.Input pInputItem = pPresetDataEditorSettings?.MLFileInputItem;
            if (pInputItem == null)
            {
                return true;
            }

            PresetRecord pFocusedRecord = ViewModel.FocusedRecord;
            if (pFocusedRecord == null)
            {
                return true;
            }

            // 不正入力を確認する
            string sActiveEditValue = grdView.ActiveEditor.EditValue != null ? grdView.ActiveEditor.EditValue.ToString() : string.Empty;
            string sErrorDetail = null;
            // The value is checked against the record's current values at the current time, with
            // record number 0.
            bool bCheck = Manager.Input.CheckInputData(sActiveEditValue, pInputItem, Manager.File.MLFile, Manager.File.GlobalFile, ViewModel.FieldSettings, pFocusedRecord.InputValues, DateTime.Now, 0, out sError, out sErrorDetail);

            int nIndex = ViewModel.FieldSettings.FieldInformations.GetInputValueIndex(pInputItem.ObjectID);
            if (nIndex != -1)
            {
                if (pFocusedRecord.HasInputErrors.Count > nIndex)
                {
                    // The record's marker is set only when the item has a position within the
                    // marker list.
                    pFocusedRecord.HasInputErrors[nIndex] = bCheck ? "0" : "1";
                }
            }

            // 追加入力情報の設定
            string sHasInputError = pPresetDataEditorSettings.HasInputError;
            // The row's previous marker was read above. RefreshEditor runs below only when the
            // marker flips, for example from "0" to "1", so the cell style triggers redraw.
            if (pPresetDataEditorSettings != null)
            {
                pPresetDataEditorSettings.HasInputError = bCheck ? "0" : "1";
            }

            // 表示も更新するかどうか
            if (!sHasInputError.Equals(pPresetDataEditorSettings.HasInputError))
            {
                // 再更新
                RefreshEditor();
            }

            return bCheck;
        }

        /// <summary>
        /// Fills the caption cell with the field name, plus a resource suffix for search-key
        /// fields. The caption is read-only, so a write request throws InvalidOperationException.
        /// </summary>
        private void GetUnboundCaptionColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            StringBuilder oBuilder = new StringBuilder(oFieldInformation.Name);
            if (oFieldInformation.IsSearchKey)
            {
                oBuilder.Append(base.GetString("RowItemSearchKey.Suffix"));
            }

            e.Value = oBuilder.ToString();
        }

        /// <summary>
        /// Fills the input-value cell from the focused record. It is empty when there is no record
        /// or for the call-key field. The cut-quantity row shows CutQuantity. Other rows show
        /// InputValues at InputValuesIndex, and an index outside the list gives empty, e.g. index 2
        /// with two values.
        /// </summary>
        private void GetUnboundInputValueColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            PresetRecord oCurrentRow = ViewModel.FocusedRecord;
            if (oCurrentRow == null)
            {
                e.Value = string.Empty;
                return;
            }

            if (oFieldInformation.IsCallKeyField)
            {
                e.Value = string.Empty;
                return;
            }

            if (oFieldInformation.IsCutQuantityField)
            {
                e.Value = oCurrentRow.CutQuantity;
                return;
            }

            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oCurrentRow.InputValues.Count <= nIndex)
            {
                e.Value = string.Empty;
                return;
            }

            e.Value = oCurrentRow.InputValues[nIndex];
        }

        /// <summary>
        /// Writes an edited input-value cell back into the focused record, mirroring the getter's
        /// cases. The value is stored with an as-cast, so a non-string value is written as null.
        /// Writes with no record, for the call-key field, or with an out-of-range index are
        /// dropped.
        /// </summary>
        private void SetUnboundInputValueColumn(FieldInformation oFieldInformation, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                throw new InvalidOperationException();
            }

            PresetRecord oCurrentRow = ViewModel.FocusedRecord;
            if (oCurrentRow == null)
            {
                return;
            }

            if (oFieldInformation.IsCallKeyField)
            {
                return;
            }

            if (oFieldInformation.IsCutQuantityField)
            {
                oCurrentRow.CutQuantity = e.Value as string;
                return;
            }

            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oCurrentRow.InputValues.Count <= nIndex)
            {
                return;
            }

            oCurrentRow.InputValues[nIndex] = e.Value as string;
        }

        private void GetUnboundInputEditValueColumn(FieldInformation oFieldInformation, Common.Input.Data.Input oInputItem, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }

            PresetRecord oCurrentRow = ViewModel.FocusedRecord;
            if (oCurrentRow == null)
            {
                e.Value = string.Empty;
                return;
            }

            // Rows that are neither input nor print quantity return without setting e.Value.
            if (!oFieldInformation.IsInputOrPrintQuantityField)
            {
                return;
            }

            // New records show nothing in this column, and e.Value is left unset.
            if (ViewModel.FocusedRecord == null || ViewModel.FocusedRecord.IsStatusNew)
            {
                return;
            }

            // Items without an edit display type show an empty string.
            if (oInputItem.EditDisplayType == EnumEditDisplayType.None)
            {
                e.Value = string.Empty;
                return;
            }

            int nIndex = oFieldInformation.InputValuesIndex;
            if (nIndex < 0 || oCurrentRow.InputValues.Count <= nIndex)
            {
                e.Value = string.Empty;
                return;
            }

            string sValue = oCurrentRow.InputValues[nIndex];
            // The shown text is built from the raw value together with the file, global file,
            // field settings, all the record's values and the current time.
            e.Value = Manager.Input.GetEditDisplayText(Manager.File.MLEdit, sValue, oInputItem, Manager.File.FilePath, Manager.File.MLFile, Manager.File.GlobalFile, ViewModel.FieldSettings, oCurrentRow.InputValues, DateTime.Now);
        }

        /// <summary>
        /// Records which editor took keyboard focus. When the call-key box gains it, IME is
        /// switched off and the grid is left with no editor, selection or focused row. When the
        /// grid gains it, the focused row is recorded unless a refresh is running. Losing focus
        /// changes nothing.
        /// </summary>
        private void PresetDataPageView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender == popCallKey && popCallKey.IsKeyboardFocusWithin)
            {
                // The call-key box always starts with the IME off. Grid cells set their own IME
                // state in grdView_ShownEditor.
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
                m_oActiveEditorSettings = popCallKey.Tag as PresetDataEditorSettings;
                grdView.CloseEditor();
                grdView.ClearSelection();
                grdView.FocusedRowHandle = DevExpress.Xpf.Grid.DataControlBase.InvalidRowHandle;
            }
            else if (sender == grdView && grdView.IsKeyboardFocusWithin)
            {
                if (m_bIsRefreshingGridData)
                {
                    return;
                }
                m_oActiveEditorSettings = grdView.FocusedRow as PresetDataEditorSettings;
            }
        }

        private void popCallKey_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // 前処理
            CustomPopupBase oCtrl = sender as CustomPopupBase;

            // Openings from anything that is not a CustomPopupBase are ignored.
            if (oCtrl == null)
            {
                return;
            }

            // ViewModel からデータを複製して渡す
            bool bDidFieldValueChanged = true;
            SearchViewModel.EnumSearchType eSearchType = SearchViewModel.EnumSearchType.CallKey;
            EnumMatchingPreference eMatchingPreference = EnumMatchingPreference.PrefixMatch;
            // A fresh search view model is built on each opening: a call-key prefix search over
            // the view model's PresetRecords.
            SearchViewModel pSearchViewModel = new SearchViewModel(bDidFieldValueChanged, eSearchType, eMatchingPreference, ViewModel.PresetRecords);

            // The popup's layout settings come from the application options and are sized to the
            // editor before the content is assigned.
            pSearchViewModel.SearchPopUpLayoutSettings = Manager.App.OptionData.SearchPopUpLayoutSettings;
            pSearchViewModel.SearchPopUpLayoutSettings.SetSizeToEditor(oCtrl);
            oCtrl.PopupContentData = pSearchViewModel;
        }

        /// <summary>
        /// Closes the sending popup. Senders that are not a CustomPopupBase are ignored.
        /// </summary>
        private void popCallKey_OnOK(object sender, EventArgs e)
        {
            // 前処理
            CustomPopupBase oCtrl = sender as CustomPopupBase;
            if (oCtrl == null)
            {
                return;
            }

            // Popupを閉める
            oCtrl.ClosePopup();
        }

        /// <summary>
        /// Finishes a call-key search. It saves the popup layout, detaches the content, and on a
        /// non-cancel close with a chosen record copies that record's CallKey into the box and
        /// pushes it to CallKey. The finally block disposes the search view model on every path.
        /// </summary>
        private void popCallKey_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            SearchViewModel oContext = popCallKey.PopupContentData as SearchViewModel;

            try
            {
                if (oContext == null)
                {
                    return;
                }

                // ポップ・アップ設定の保持
                if (oContext.UpdateSearchPopUpLayoutSettings != null)
                {
                    oContext.UpdateSearchPopUpLayoutSettings();
                }

                // The content is detached before the view model is disposed in the finally block,
                // so the popup does not keep a disposed object.
                popCallKey.PopupContentData = null;

                // Cancel
                if (e.CloseMode == PopupCloseMode.Cancel)
                {
                    return;
                }

                PresetRecord oSelectedItem = oContext.SelectedItem as PresetRecord;
                if (oSelectedItem == null)
                {
                    return;
                }

                // Setting EditValue and then UpdateSource(false) moves the chosen key from the
                // control into the bound CallKey.
                popCallKey.EditValue = oSelectedItem.CallKey;
                popCallKey.UpdateSource(false);
            }
            finally
            {
                if (oContext != null)
                {
                    oContext.Dispose();
                    oContext = null;
                }
            }
        }

        /// <summary>
        /// Routes keys to the open search popup. Up and Down without modifiers are handed over
        /// through InputKey and swallowed. Enter while the popup is open closes it and is
        /// swallowed, so popCallKey_KeyDown does not also move focus into the grid.
        /// </summary>
        private void popCallKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // ポップアップでのキー操作
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    if (popCallKey.IsPopupOpen)
                    {
                        // Setting InputKey is what passes the key to the popup. It is reset in the
                        // same call so a later key does not repeat it.
                        popCallKey.InputKey = e.Key;
                        e.Handled = true;
                        popCallKey.InputKey = null;
                    }
                    else
                    {
                        popCallKey.InputKey = null;
                    }
                }
            }

            // ポップアップを開いている場合はポップアップを閉じる
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None && popCallKey.IsPopupOpen)
            {
                popCallKey.ClosePopup();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Handles grid keys in three steps. First, a key that would leave an invalid cell is
        /// blocked with a warning and the caret restored. Second, a cell editor with a popup gets
        /// the same Up, Down and Enter routing as the call-key box. Third, with no editor open,
        /// Delete runs the view model's delete command.
        /// </summary>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string sError = string.Empty;
            if (!CheckingInputValue(e.Key, true, out sError))
            {
                // エディタ取得
                int nError_CaretIndex = -1;
                // Reading and restoring the caret sit in empty catches, so a failure there never
                // stops the warning or the swallowing of the key.
                try
                {
                    nError_CaretIndex = ActiveEditor != null ? ActiveEditor.CaretIndex : -1;
                }
                catch
                {
                }

                // Showing the message box can move the caret, which is why its position was saved
                // first.
                MessageBoxBase.ShowWarnningLevelMessage(sError);

                // エディタ取得
                try
                {
                    // The caret is put back only if the text is still long enough. For example, a
                    // caret at 3 in "12a" that moved to 0 returns to 3.
                    if (nError_CaretIndex != -1 && ActiveEditor.EditText.Length >= nError_CaretIndex && ActiveEditor.CaretIndex != nError_CaretIndex)
                    {
                        ActiveEditor.CaretIndex = nError_CaretIndex;
                    }
                }
                catch
                {
                }

                // The key is swallowed so focus stays in the invalid cell.
                e.Handled = true;
                return;
            }

            // While any cell editor is open, keys other than the routed ones pass through to the
            // grid unchanged.
            if (grdView.ActiveEditor != null)
            {
                CustomPopupBase oEditor = grdView.ActiveEditor as CustomPopupBase;
                if (oEditor != null)
                {
                    // ポップアップでのキー操作
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            if (oEditor.IsPopupOpen)
                            {
                                oEditor.InputKey = e.Key;
                                e.Handled = true;
                                oEditor.InputKey = null;
                            }
                            else
                            {
                                oEditor.InputKey = null;
                            }
                        }
                    }

                    // ポップアップを開いている場合はポップアップを閉じる
                    if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None && oEditor.IsPopupOpen)
                    {
                        oEditor.ClosePopup();
                        e.Handled = true;
                        return;
                    }
                }
                return;
            }
            else
            {
                if (e.Key == Key.Delete)
                {
                    ViewModel.DeleteCommand.Execute(null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Runs before the call-key value is committed and saves the old value for a possible
        /// rollback in popCallKey_Updated.
        /// </summary>
        private void popCallKey_Updating(object sender, EventArgs e)
        {
            m_sPreUpdatingCallKey = CallKey;
        }

        /// <summary>
        /// Reacts to a committed call key. If a record already has that key, it moves to that
        /// record's page. Otherwise it turns the focused record into a new record carrying the key.
        /// Refusals roll the box back to the value saved in Updating, and the finally block always
        /// refreshes statuses, counts and commands.
        /// </summary>
        private void popCallKey_Updated(object sender, EventArgs e)
        {
            bool bRollback = false;
            try
            {
                // The first record with an equal key is the one moved to.
                List<PresetRecord> oPresetRecords = ViewModel.PresetRecords.GetEqualCallKeyRecords(CallKey);
                if (oPresetRecords != null && oPresetRecords.Count > 0) // 既存レコードがある場合
                {
                    PresetRecord oPresetRecord = oPresetRecords.First();

                    // The page is the record's list position plus one, e.g. index 2 gives page 3.
                    int nTargetPageNumber = ViewModel.PresetRecords.IndexOf(oPresetRecord) + 1;

                    // Refusal includes the record already being focused, so retyping the focused
                    // record's own key restores the text saved in Updating.
                    if (!CanMovePage(nTargetPageNumber))
                    {
                        bRollback = true;
                        return;
                    }

                    // ページ移動
                    if (MovePage(nTargetPageNumber) != EnumResult.OK)
                    {
                        bRollback = true;
                    }
                    return;
                }
                else // 新規
                {
                    // 編集中でない場合、ロールバック用に保持する
                    if (!ViewModel.FocusedRecord.IsStatusEditing)
                    {
                        // A copy is saved for rollback only at the start of editing, so repeated
                        // key changes keep the pre-edit state.
                        ViewModel.CopyFocusedRecordToRollback();
                    }

                    Manager.File.UpdateIsEditingPresetDataFile();
                    Keyboard.Focus(grdCtrl);
                    // Focus moves to the first grid row so input continues in the grid after a new
                    // key.
                    grdView.MoveFocusedRow(0);

                    switch (ViewModel.FocusedRecord.Status)
                    {
                        case EnumPresetRecordStatus.NewEditing:
                            // A record already being created just takes the new key.
                            ViewModel.FocusedRecord.CallKey = CallKey;
                            return;
                        case EnumPresetRecordStatus.New:
                        case EnumPresetRecordStatus.EntryEditing:
                        default:
                            // Below the record limit, a copy of the focused record receives the
                            // key as a NewEditing record. The focused record itself gets
                            // RollbackFocusedRecord.
                            if (ViewModel.PresetRecords.Count < PresetRecordBase.MaxRecordCount)
                            {
                                PresetRecord oEditPresetRecord = ViewModel.FocusedRecord.Clone() as PresetRecord;
                                oEditPresetRecord.CallKey = CallKey;
                                oEditPresetRecord.Status = EnumPresetRecordStatus.NewEditing;

                                ViewModel.RollbackFocusedRecord();
                                int index = ViewModel.PresetRecords.Count - 1;
                                // Inserting at Count - 1 puts the copy before the trailing record.
                                // For example, 3 entries plus a blank give Count 4, so the copy
                                // goes to index 3 and the blank moves to 4.
                                ViewModel.PresetRecords.Insert(index, oEditPresetRecord);
                                ViewModel.FocusedRecordIndex = index;

                                RefreshEditor();
                            }
                            else if (ViewModel.PresetRecords.Count == PresetRecordBase.MaxRecordCount && ViewModel.PresetRecords.Last().IsStatusNew)
                            {
                                // At the limit, a trailing New record is reused in place instead
                                // of inserting.
                                PresetRecord oEditPresetRecord = ViewModel.PresetRecords.Last();
                                oEditPresetRecord.CallKey = CallKey;
                                oEditPresetRecord.Status = EnumPresetRecordStatus.NewEditing;

                                ViewModel.RollbackFocusedRecord();
                                int index = ViewModel.PresetRecords.Count - 1;
                                ViewModel.PresetRecords[index] = oEditPresetRecord;
                                ViewModel.FocusedRecordIndex = index;

                                RefreshEditor();
                            }
                            else
                            {
                                // At the limit with no blank record to reuse, the user is warned
                                // and the key is rolled back.
                                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetOutOfRangeEntryRecordCount(PresetRecordBase.MaxRecordCount));
                                bRollback = true;
                            }
                            return;
                    }
                }
            }
            finally
            {
                // The saved value is written back and pushed into the box with UpdateTarget.
                if (bRollback)
                {
                    // 戻す
                    CallKey = m_sPreUpdatingCallKey;
                    popCallKey.UpdateTarget();
                }

                ViewModel.NotifyFocusedRecordStatusChanged();
                ViewModel.NotifyRecordEntryCountChanged();
                ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// Enter without modifiers moves focus to the first grid row and opens its editor.
        /// Exceptions there are swallowed.
        /// </summary>
        private void popCallKey_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enterでグリッドへ移動する
                if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.None)
                {
                    Keyboard.Focus(grdCtrl);
                    grdView.MoveFocusedRow(0);
                    grdView.ShowEditor();
                    e.Handled = true;
                }
            }
            catch
            {
            }
        }

        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            // 操作
            PresetDataEditorSettings oRowSetting = GetRowSetting(e.Row);
            // Rows without an input item, such as cut quantity, get no IME or mask handling. The
            // IME is then switched off.
            Common.Input.Data.Input oInputItem = oRowSetting?.MLFileInputItem;

            // バイト長制限を有効にする
            if (e.Editor is IByteLengthLimit)
            {
                (e.Editor as IByteLengthLimit).IsByteLengthLimit = true;
            }

            // エディタに最大文字数を設定
            if (oRowSetting != null)
            {
                // The row settings decide the editor's maximum length, applied together with the
                // byte-length limit above.
                if (e.Editor is TextEditBase)
                {
                    (e.Editor as TextEditBase).MaxLength = oRowSetting.GetMaxLength();
                }
            }

            // The IME is on only for items flagged to start with it, so each cell sets the state
            // explicitly.
            if (oInputItem != null && oInputItem.IsIMEStart)
            {
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.On;
            }
            else
            {
                System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
            }

            // マスク
            if (oInputItem != null)
            {
                // Calendar and date-time items get a mask whose type depends on IsInputDateTime.
                // The mask string comes from the item's format and the file's code page.
                if (oInputItem.IsShownCalendar(true) || oInputItem.IsInputDateTime)
                {
                    TextEdit oEditor = e.Editor as TextEdit;
                    if (oEditor != null)
                    {
                        oEditor.MaskType = Common.Input.DateTimeFormat.GetMaskType(oInputItem.IsInputDateTime);
                        oEditor.Mask = Common.Input.DateTimeFormat.GetMaskString(oInputItem.InputDateTimeFormat, Manager.File.CodePageName);
                    }
                }
            }

            // グリッドエディタの場合のみ全選択を行う
            if (e.Editor != null)
            {
                // Text is fully selected on opening, so typing replaces the value.
                // BeforeMovingCell treats a full selection as ready to move with an arrow key.
                e.Editor.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Picks what a cell popup shows, based on the focused row's input item. A calendar gets
        /// the cell text parsed with the item's date format. A graphic list gets Global or Local
        /// registration. A table list is set up from its display settings. Rows without an input
        /// item, or any other kind of item, cancel the opening.
        /// </summary>
        private void InputField_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // 前処理
            CustomPopupBase oCtrl = sender as CustomPopupBase;
            if (oCtrl == null)
            {
                e.Cancel = true;
                return;
            }

            // 編集対象フィールド取得
            PresetDataEditorSettings oRowSetting = GetRowSetting(grdView.FocusedRow);
            Common.Input.Data.Input oInput = null;
            if (oRowSetting == null || oRowSetting.MLFileInputItem == null)
            {
                e.Cancel = true;
                return;
            }

            oInput = oRowSetting.MLFileInputItem;

            if (oInput == null)
            {
                e.Cancel = true;
                return;
            }

            if (oInput.IsShownCalendar(true))
            {
                PopupCalendarContent.DateTimeStringToDateTime oInitData = new PopupCalendarContent.DateTimeStringToDateTime(oCtrl.Text, oInput.InputDateTimeFormat, Manager.File.CodePageName);
                oCtrl.PopupContentData = oInitData;
                return;
            }

            // グラフィック一覧
            if (oInput.IsShownGraphicList(true))
            {
                EnumGraphicRegistration oRegistrationType = EnumGraphicRegistration.Local;
                // Either a global graphic flag or a global variable reference selects the global
                // registration.
                if (oInput.IsGlobalGraphic || oInput.VariableReference == EnumVariableReference.Global)
                {
                    oRegistrationType = EnumGraphicRegistration.Global;
                }
                oCtrl.PopupContentData = oRegistrationType;
                return;
            }

            // 表一覧
            if (oInput.IsShownTableList(true))
            {
                // The table popup is defined by TableListInputData, which is passed
                // Manager.File.UpdateIsEditingMLFile.
                oCtrl = new TableListInputData().DefinePopUpWithLayoutFromTableDisplaySettings(oInput, oCtrl, Manager.File.UpdateIsEditingMLFile);
                return;
            }

            // Items with no calendar, graphic list or table list get no popup.
            e.Cancel = true;
        }

        /// <summary>
        /// After a cell popup closes, the table popup's layout is saved. On a normal close, the new
        /// value is checked with bIsKey false, so the check runs whatever key is passed, and a
        /// failure shows a warning.
        /// </summary>
        private void InputField_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // 前処理
            CustomPopupBase oCtrl = sender as CustomPopupBase;
            if (oCtrl == null)
            {
                return;
            }

            // ポップ・アップ設定の保持
            if (oCtrl.PopupContentData is TableListInputData)
            {
                // Only table popups keep a layout, saved when their update callback is set.
                TableListInputData oInitData = oCtrl.PopupContentData as TableListInputData;
                if (oInitData.UpdatePopUpLayoutSettings != null)
                {
                    oInitData.UpdatePopUpLayoutSettings();
                }
            }

            // 入力チェック
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                string sError = string.Empty;
                if (!CheckingInputValue(Key.Enter, false, out sError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sError);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies a calendar popup's chosen date string into the control's EditValue. Controls that
        /// are not loaded, and any other content types, are ignored.
        /// </summary>
        private void InputField_PopupContentDataChanged(object Sender, object OldValue, object NewValue)
        {
            // 前処理
            CustomPopupBase oCtrl = Sender as CustomPopupBase;
            if (oCtrl == null)
            {
                return;
            }

            if (!oCtrl.IsLoaded)
            {
                return;
            }

            if (!(NewValue is PopupCalendarContent.DateTimeStringToDateTime))
            {
                return;
            }

            oCtrl.EditValue = (NewValue as PopupCalendarContent.DateTimeStringToDateTime).DateTimeStirng;
        }

        /// <summary>
        /// Routes each unbound-cell request to its getter or setter by column and direction. Rows
        /// without settings or field information are left alone. Only the input-value column
        /// accepts writes.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 行設定取得
            int nListIndex = e.ListSourceRowIndex;
            // The grid passes a list index, which is turned into the row object and then its
            // settings.
            var pPresetDataEditorSettings = GetRowSetting(grdCtrl.GetRowByListIndex(nListIndex));
            Common.Input.Data.Input oInputItem = pPresetDataEditorSettings?.MLFileInputItem;
            FieldInformation oCurrentRow = pPresetDataEditorSettings?.FieldInformation;

            if (pPresetDataEditorSettings == null)
            {
                return;
            }

            if (oCurrentRow == null)
            {
                return;
            }

            if (e.Column == colCaption && e.IsGetData)
            {
                GetUnboundCaptionColumn(oCurrentRow, e);
                return;
            }

            if (e.Column == colInputValue && e.IsGetData)
            {
                GetUnboundInputValueColumn(oCurrentRow, e);
                return;
            }

            if (e.Column == colInputValue && e.IsSetData)
            {
                SetUnboundInputValueColumn(oCurrentRow, e);
                return;
            }

            if (e.Column == colEditValue && e.IsGetData)
            {
                GetUnboundInputEditValueColumn(oCurrentRow, oInputItem, e);
                return;
            }
        }

        /// <summary>
        /// Runs when a cell starts changing on a data row. It marks the file as edited, saves a
        /// rollback copy on the first edit, and moves the record into an editing status. The
        /// finally block refreshes statuses, counts and commands.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (!TELRIVIA.MLV5.Controls.MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                return;
            }

            // The file is marked as edited before the record checks, so it is flagged even when no
            // record is focused.
            Manager.File.UpdateIsEditingPresetDataFile();

            if (ViewModel.FocusedRecord == null)
            {
                return;
            }

            if (!ViewModel.FocusedRecord.IsStatusEditing)
            {
                ViewModel.CopyFocusedRecordToRollback();
            }

            try
            {
                // 編集状態へ変更
                switch (ViewModel.FocusedRecord.Status)
                {
                    case EnumPresetRecordStatus.Entry:
                        ViewModel.FocusedRecord.Status = EnumPresetRecordStatus.EntryEditing;
                        break;

                    case EnumPresetRecordStatus.New:
                        ViewModel.FocusedRecord.Status = EnumPresetRecordStatus.NewEditing;
                        // Starting a new record appends a fresh blank New record while under
                        // MaxRecordCount, so a blank one stays at the end. At the limit none is
                        // added, and popCallKey_Updated reuses a trailing blank instead.
                        if (ViewModel.PresetRecords.Count < PresetRecordBase.MaxRecordCount)
                        {
                            ViewModel.PresetRecords.Add(PresetRecord.Create(ViewModel.FieldSettings, EnumPresetRecordStatus.New));
                        }
                        break;

                    case EnumPresetRecordStatus.EntryEditing:
                    case EnumPresetRecordStatus.NewEditing:
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                ViewModel.NotifyFocusedRecordStatusChanged();
                ViewModel.NotifyRecordEntryCountChanged();
                ViewModel.AllCommandCanExecute();
            }
        }

        /// <summary>
        /// After a cell value changes on an input row of the focused record, it updates dependent
        /// data and notifies the preview. For layout files, the judged layout path is recomputed
        /// and is empty when judging fails. Direct tables without a convert key recompute their
        /// converted value. Input listeners are notified, and edit-display fields refresh their
        /// row. The preview is notified on every path, including early returns.
        /// </summary>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            try
            {
                if (!TELRIVIA.MLV5.Controls.MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
                {
                    return;
                }

                // 前処理
                var pPresetDataEditorSettings = GetRowSetting(e.Row);
                Common.Input.Data.Input oInput = pPresetDataEditorSettings?.MLFileInputItem;
                FieldInformation oField = pPresetDataEditorSettings?.FieldInformation;

                if (oInput == null)
                {
                    return;
                }

                FieldSettings oFieldSettings = ViewModel.FieldSettings;

                if (!ViewModel.FocusedRecordIndex.HasValue)
                {
                    return;
                }

                int nFocusedRecordIndex = ViewModel.FocusedRecordIndex.Value;
                PresetRecord oFocusedRecord = ViewModel.FocusedRecord;

                // レイアウト判定
                if (Manager.File.FileType == EnumFileType.Layout)
                {
                    // A failed judgement stores an empty path rather than the out value.
                    if (!TELRIVIA.MLV5.Common.Preset.Data.PresetRecordBase.JudgeLayout(Manager.File.FilePath, Manager.File.MLFile, ViewModel.FieldSettings, oFocusedRecord.InputValues, out string sJudgeLayoutFilePath))
                    {
                        sJudgeLayoutFilePath = string.Empty;
                    }

                    oFocusedRecord.SortJudgeLayoutFilePath = sJudgeLayoutFilePath;

                    ViewModel.NotifyFocusedRecordLayoutFileNameChanged();
                }

                // 直接表の場合は、表からの値を再取得
                if (oInput.IsDirectTable && !oInput.TableDisplaySettings.IsConverKey)
                {
                    // 変換した値を取得する（行は内部で変更）
                    Manager.Input.SetDirectTableConvertedValue(oFieldSettings, oFocusedRecord.InputValues, oInput, false);
                }

                // 値変更通知
                Manager.Input.NotifyInputValueChanging(oFieldSettings, oFocusedRecord.InputValues, oInput, nFocusedRecordIndex, true);

                // Both edit-display kinds refresh only this item's row, so its edit-display cell
                // shows the new value.
                if (oInput.IsInsideEditDisplayFiled)
                {
                    RefreshInputEditField(nFocusedRecordIndex, oField, oInput);
                    return;
                }

                if (oInput.IsEditDisplayFiled)
                {
                    RefreshInputEditField(nFocusedRecordIndex, oField, oInput);
                    return;
                }
            }
            finally
            {
                // プレビュー更新処理
                if (Manager.Preview != null)
                {
                    Manager.Preview.OnModifyPresetData();
                }
            }
        }

        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // Focus moves caused by a refresh are ignored, as in the keyboard-focus handler.
            if (m_bIsRefreshingGridData)
            {
                return;
            }

            if (!TELRIVIA.MLV5.Controls.MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                return;
            }

            // Only data rows are recorded, so special row handles never become the active editor.
            m_oActiveEditorSettings = grdView.FocusedRow as PresetDataEditorSettings;
        }

        private void OnColumnSizeChanged(object sender, EventArgs e)
        {
            GridColumn column = sender as GridColumn;
            LayoutSettings oPageLayoutSettings = Manager.App.OptionData.PageLayoutSettings;

            // Only columns already in the stored layout are updated. A width that is unchanged or
            // not positive is ignored, otherwise it is stored and the layout is flagged as
            // changed.
            ColumnProperty oldColumnProperty = oPageLayoutSettings.Columns.FirstOrDefault(optionDataColumn => optionDataColumn.Name == column.Name);
            if (oldColumnProperty != null)
            {
                if (oldColumnProperty.ColumnWidth != column.ActualWidth && 0 < column.ActualWidth)
                {
                    oldColumnProperty.ColumnWidth = column.ActualWidth;
                    oPageLayoutSettings.DidFieldValuesChange = true;
                }
            }
        }
    }
}
