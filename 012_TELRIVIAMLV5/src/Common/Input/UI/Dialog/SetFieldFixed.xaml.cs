/*
 * Runs a modal dialog that edits a FixedFileSettings object taken from DataContext. The dialog has
 * three grids: fixed-width field items with start and end positions, extraction conditions, and
 * sort conditions. Grid events and unbound-column handlers write user edits into the data items,
 * then Library refresh calls update each field's CanExtract, IsExtract and CanSortSetting flags.
 * ConditionItems and SortItems may each hold one trailing null element, which the grids show as an
 * empty new-entry row marked "*"; handlers usually remove it before calling Library and add it
 * back in a finally block. Routed commands add, delete and move rows on the selected tab, and OK
 * validates, strips the null rows, re-sorts the fields by InputOrder and closes with DialogResult
 * true.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// SetFieldFixed.xaml の相互作用ロジック
    /// </summary>
    public partial class SetFieldFixed : ThemedWindowBase
    {
        #region Const

        /// <summary>
        /// Resource keys passed to GetString. The nesting of the structs mirrors the dotted key
        /// text, so ResourceKeys.IsRowString.Row holds "IsRowString.Row".
        /// </summary>
        private class Const
        {
            #region ResourceKeys

            // ReSharper disable InconsistentNaming
            public struct ResourceKeys
            {
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                /// <summary>
                /// Labels for the IsRow flag of a field item: GetStringIsRowContent returns the
                /// Header text for false and the Row text for true.
                /// </summary>
                public struct IsRowString
                {
                    public const string Header = "IsRowString.Header";
                    public const string Row = "IsRowString.Row";
                }
            }
            // ReSharper restore InconsistentNaming
            #endregion
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// bIsAuto turns the dialog into a read-only view, because OkCommandCanExecute disables OK
        /// when CanSettings is false. sFileName is only shown in beFile. The file-version check
        /// decides whether the sort tab header is enabled.
        /// </summary>
        public SetFieldFixed(bool bIsAuto, string sFileName)
        {
            // InitializeComponent must run first, because the lines below use named XAML elements
            // such as beFile and txtTabSortHeader.
            InitializeComponent();

            // ウィンドウタイトルの初期化
            this.Title = GetString(Const.ResourceKeys.Window.Title);

            this.beFile.Text = sFileName;
            // Auto mode (bIsAuto true) gives CanSettings false; OkCommandCanExecute reads
            // CanSettings, so in auto mode OK stays disabled and only Cancel can close the dialog.
            this.CanSettings = !bIsAuto;
            // The same arguments (3, MLV6) go to the version check and to the enable or disable
            // call, so the sort tab header state always matches CanSort.
            this.CanSort = TELRIVIA.MLV5.Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6);
            if (this.CanSort)
            {
                TELRIVIA.MLV5.Manager.App.SetUIComponentEnabled(this.txtTabSortHeader, 3, EnumMLFileFormat.MLV6);
            }
            else
            {
                TELRIVIA.MLV5.Manager.App.SetUIComponentDisabled(this.txtTabSortHeader, 3, EnumMLFileFormat.MLV6);
            }

            // ヘルプIDの初期化
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                // Only these three application types set HelpId. For any other type HelpId keeps
                // the value it already has, and btnHelp_Click passes that value unchanged.
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_Input_SetFieldFixed";
                    break;
                case EnumApplicationType.MLSort:
                    this.HelpId = "MLSort_Dialog_Input_SetFieldFixed";
                    break;
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_Data_SetFieldFixed";
                    break;
            }
        }

        #endregion

        #region コマンド

        // 追加コマンド用のインスタンス
        public static RoutedCommand AddCommand = new RoutedCommand();
        // 削除コマンド用のインスタンス
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        // 上へコマンド用のインスタンス
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        // 下へコマンド用のインスタンス
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        // 追加コマンド用のインスタンス
        public static RoutedCommand Sort_AddCommand = new RoutedCommand();
        // 削除コマンド用のインスタンス
        public static RoutedCommand Sort_DeleteCommand = new RoutedCommand();
        // 上へコマンド用のインスタンス
        public static RoutedCommand Sort_MoveUpCommand = new RoutedCommand();
        // 下へコマンド用のインスタンス
        public static RoutedCommand Sort_MoveDownCommand = new RoutedCommand();

        // OKコマンド用のインスタンス
        public static RoutedCommand OkCommand = new RoutedCommand();
        // キャンセルコマンド用のインスタンス
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region DependencyProperty/Property

        /// <summary>
        /// The settings being edited, read from DataContext on every access. It is null while
        /// DataContext is unset or is not a FixedFileSettings, which is why the helpers and
        /// CanExecute handlers check it before use.
        /// </summary>
        private FixedFileSettings MyData
        {
            get { return this.DataContext as FixedFileSettings; }
        }
        
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> ConditionTypeItems
        {
            get { return this.GetValue(ConditionTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { this.SetValue(ConditionTypeItemsProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty ConditionTypeItemsProperty
            = System.Windows.DependencyProperty.Register("ConditionTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetFieldFixed), new PropertyMetadata(null));

        /// <summary>
        /// Handed as ItemsSource to the compare-type combo editor of the extraction grid each time
        /// that editor opens (grdViewExtract_ShownEditor).
        /// </summary>
        private List<string> CompareTypeStringItems
        {
            get { return this.GetValue(CompareTypeStringItemsProperty) as List<string>; }
            set { this.SetValue(CompareTypeStringItemsProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty CompareTypeStringItemsProperty
            = System.Windows.DependencyProperty.Register("CompareTypeStringItems", typeof(List<string>), typeof(SetFieldFixed), new PropertyMetadata(null));

        /// <summary>
        /// Shared by the extraction grid and the sort grid. ChangeInputItemNameItemsOfExtract and
        /// ChangeInputItemNameItemsOfSort each replace it with a differently filtered list, so each
        /// grid rebuilds it just before handing it to its own combo editor.
        /// </summary>
        private List<ComboBoxContent> InputNameStringItems
        {
            get { return this.GetValue(InputNameStringItemsProperty) as List<ComboBoxContent>; }
            set { this.SetValue(InputNameStringItemsProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty InputNameStringItemsProperty
            = System.Windows.DependencyProperty.Register("InputNameStringItems", typeof(List<ComboBoxContent>), typeof(SetFieldFixed), new PropertyMetadata(null));

        /// <summary>
        /// ItemsSource for the DataType combo editors in both the extraction grid and the sort
        /// grid.
        /// </summary>
        private List<string> DataTypeStringItems
        {
            get { return this.GetValue(DataTypeStringItemsProperty) as List<string>; }
            set { this.SetValue(DataTypeStringItemsProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty DataTypeStringItemsProperty
            = System.Windows.DependencyProperty.Register("DataTypeStringItems", typeof(List<string>), typeof(SetFieldFixed), new PropertyMetadata(null));

        /// <summary>
        /// ItemsSource for the sort-order combo editor in the sort grid. It is registered under the
        /// name "SortOdrderType" with a null default.
        /// </summary>
        private List<string> SortOrderTypeStringItems
        {
            get { return this.GetValue(SortOdrderTypeProperty) as List<string>; }
            set { this.SetValue(SortOdrderTypeProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty SortOdrderTypeProperty
            = System.Windows.DependencyProperty.Register("SortOdrderType", typeof(List<string>), typeof(SetFieldFixed), new PropertyMetadata(null));

        // 自動設定モード
        private bool CanSettings
        {
            // The cast to bool is valid before the constructor runs because the property is
            // registered with a default of false.
            get { return (bool)this.GetValue(CanSettingsProperty); }
            set {this.SetValue(CanSettingsProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty CanSettingsProperty
            = System.Windows.DependencyProperty.Register("CanSettings", typeof(bool), typeof(SetFieldFixed), new PropertyMetadata(false));

        /// <summary>
        /// True only when the version check in the constructor passes; it is also set together with
        /// the enabled state of the sort tab header.
        /// </summary>
        private bool CanSort
        {
            get { return (bool)this.GetValue(CanSortProperty); }
            set { this.SetValue(CanSortProperty, value); }
        }
        private static readonly System.Windows.DependencyProperty CanSortProperty
            = System.Windows.DependencyProperty.Register("CanSort", typeof(bool), typeof(SetFieldFixed), new PropertyMetadata(false));

        #endregion
  
        #region EventHandler

        #region 共通イベント

        #region メッセージボックス表示

        /// <summary>
        /// Validates the settings and, on the first problem found, shows a warning and returns
        /// true. Callers treat true as "stay open" (OkCommandExecuted returns early). Field items
        /// are always checked; conditions are checked only when TargetSelection is not All. False
        /// means nothing was reported.
        /// </summary>
        private bool ShowMessageBox()
        {
            try
            {
                EnumInvalidFixedFieldItem eInvalidFixedFieldItem;
                FixedFieldItem oInvalidFix;
                // When this returns true, the out values name the kind of problem (used for the
                // message text and for the focus choice below) and the offending field item.
                if (Library.IsInvalidSettingOfFixedFieldItems(this.MyData, out eInvalidFixedFieldItem, out oInvalidFix))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidFixedFieldItem), eInvalidFixedFieldItem), MessageBoxButton.OK, null);

                    // For the four position-related problems the user is taken to the bad cell:
                    // start-position problems focus clmFldStartPos, end-position problems focus
                    // clmFldEndPos, and the editor opens there. Other field problems only show the
                    // message.
                    if(eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.OutOfRangeOnStartPos || eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.StartPosOverEndPos ||
                        eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.InvalidValueOnEndPos || eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.OutOfRangeOnEndPos)
                    {
                        var oOldKey = Keyboard.Focus(this.grdViewField);
                        // The column is set and the editor opened only when SetGridFocus reports
                        // it found the row; otherwise only the message and the keyboard focus
                        // change remain.
                        var bFocus = this.grdViewField.SetGridFocus(oInvalidFix);
                        if (bFocus)
                        {
                            if (eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.OutOfRangeOnStartPos || eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.StartPosOverEndPos)
                            {
                                this.grdViewField.FocusedColumn = this.clmFldStartPos;
                            }
                            else if (eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.InvalidValueOnEndPos || eInvalidFixedFieldItem == EnumInvalidFixedFieldItem.OutOfRangeOnEndPos)
                            {
                                this.grdViewField.FocusedColumn = this.clmFldEndPos;
                            }

                            this.grdViewField.ShowEditor();
                        }
                    }

                    return true;
                }
                
                // Conditions matter only when extraction is restricted. With TargetSelection All
                // the condition list is never validated, so incomplete condition rows do not block
                // OK.
                if (this.MyData.FixedFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All)
                {
                    // The trailing null row is removed first so the condition check sees only real
                    // ConditionItem entries; the finally block below adds it back.
                    this.DeleteNullRowFromConditionItems();
                    EnumInvalidConditionItem eInvalidConditionItem;
                    ConditionItem oInvalidCondition;
                    if (Library.IsInvalidSettingOfFixedConditionItems(this.MyData, out eInvalidConditionItem, out oInvalidCondition))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidConditionItem), eInvalidConditionItem), MessageBoxButton.OK, null);

                        // Only an invalid input item gets cell navigation: the condition row is
                        // focused and its input-item-name editor opened. Other condition problems
                        // only show the message.
                        if(eInvalidConditionItem == EnumInvalidConditionItem.InvalidInputItem)
                        {
                            if(oInvalidCondition != null && oInvalidCondition != null)
                            {
                                var oOldKey = Keyboard.Focus(this.grdViewExtract);
                                var bFocus = this.grdViewExtract.SetGridFocus(oInvalidCondition);
                                if (bFocus)
                                {
                                    this.grdViewExtract.FocusedColumn = this.clmExtInputItemName;
                                    this.grdViewExtract.ShowEditor();
                                }
                            }
                        }

                        return true;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early returns, so the grids get their
                // new-entry rows back whether validation failed or passed. Each Add call does
                // nothing if a null row is already there.
                this.AddNullRowToConditionItems();
                this.AddNullRowToSortItems();
            }

            return false;
        }
        
        #endregion
        #region 抽出条件項目操作
        /// <summary>
        /// Appends the null placeholder that the grid shows as the "*" new-entry row. It adds
        /// nothing if settings are missing, a null is already present, or the list has reached
        /// MaxConditionItem. Example: with MaxConditionItem 5, four real items get a fifth, null
        /// entry; five real items get none, so the grid then offers no new-entry row. Returns
        /// whether a null was added.
        /// </summary>
        private bool AddNullRowToConditionItems()
        {
            if (this.MyData != null &&
                this.MyData.FixedFieldSettings != null &&
                this.MyData.FixedFieldSettings.ConditionItems != null &&
                !this.MyData.FixedFieldSettings.ConditionItems.Contains(null) &&
                (this.MyData.FixedFieldSettings.ConditionItems.Count < TELRIVIA.MLV5.Manager.Input.MaxConditionItem))
            {
                this.MyData.FixedFieldSettings.ConditionItems.Add(null);
                return true;
            }
                        
            return false;
        }
        /// <summary>
        /// Removes the placeholder before list contents go to Library or are saved. Remove(null)
        /// takes out only the first null, which is enough because AddNullRowToConditionItems never
        /// adds a second one.
        /// </summary>
        private bool DeleteNullRowFromConditionItems()
        {
            if (this.MyData != null &&
                this.MyData.FixedFieldSettings != null &&
                this.MyData.FixedFieldSettings.ConditionItems != null &&                
                this.MyData.FixedFieldSettings.ConditionItems.Contains(null))
            {
                return this.MyData.FixedFieldSettings.ConditionItems.Remove(null);
            }

            return false;
        }

        /// <summary>
        /// Builds the input-item choices for the extraction grid from field items whose CanExtract
        /// is set. Each choice carries the field's ObjectID and InputItemName. The property is
        /// first reset to an empty list, so a failure in the query leaves it empty rather than
        /// holding the sort grid's list.
        /// </summary>
        private void ChangeInputItemNameItemsOfExtract()
        {
            this.InputNameStringItems = new List<ComboBoxContent>();

            var of = from oLinqItem in this.MyData.FixedFieldSettings.FieldItems
                     where oLinqItem.CanExtract
                     select new ComboBoxContent(oLinqItem.ObjectID, oLinqItem.InputItemName);

            if(of != null)
            {
                this.InputNameStringItems = of.ToList<ComboBoxContent>();
            }
        }
        #endregion
        #region ソート条件項目操作
        /// <summary>
        /// Sort-list counterpart of AddNullRowToConditionItems, bounded by MaxSortItem instead of
        /// MaxConditionItem; it still adds nothing if a null is already present.
        /// </summary>
        private bool AddNullRowToSortItems()
        {
            if (this.MyData != null &&
                this.MyData.FixedFieldSettings != null &&
                this.MyData.FixedFieldSettings.SortItems != null &&
                !this.MyData.FixedFieldSettings.SortItems.Contains(null) &&
                (this.MyData.FixedFieldSettings.SortItems.Count < TELRIVIA.MLV5.Manager.Input.MaxSortItem))
            {
                this.MyData.FixedFieldSettings.SortItems.Add(null);
                return true;
            }

            return false;
        }
        /// <summary>
        /// Sort-list counterpart of DeleteNullRowFromConditionItems; only the single placeholder
        /// null is expected, so one Remove clears it.
        /// </summary>
        private bool DeleteNullRowFromSortItems()
        {
            if (this.MyData != null &&
                this.MyData.FixedFieldSettings != null &&
                this.MyData.FixedFieldSettings.SortItems != null &&
                this.MyData.FixedFieldSettings.SortItems.Contains(null))
            {
                return this.MyData.FixedFieldSettings.SortItems.Remove(null);
            }

            return false;
        }

        /// <summary>
        /// Fills the same InputNameStringItems property as ChangeInputItemNameItemsOfExtract, but
        /// from fields with CanSortSetting set. Each grid rebuilds the list for itself when its
        /// input item editor opens.
        /// </summary>
        private void ChangeInputItemNameItemsOfSort()
        {
            this.InputNameStringItems = new List<ComboBoxContent>();

            var of = from oLinqItem in this.MyData.FixedFieldSettings.FieldItems
                     where oLinqItem.CanSortSetting
                     select new ComboBoxContent(oLinqItem.ObjectID, oLinqItem.InputItemName);

            if (of != null)
            {
                this.InputNameStringItems = of.ToList<ComboBoxContent>();
            }
        }

        #endregion

        /// <summary>
        /// 「一行か否か」の値を文字列で返します。
        /// </summary>
        /// <param name="bIsRow"></param>
        /// <returns></returns>
        private string GetStringIsRowContent(bool bIsRow)
        {
            // grdViewFieldRequestSort sorts the IsRow column by these strings, so the order
            // follows the text of the two resources rather than false before true.
            string strRowContent = string.Empty;

            if (bIsRow == false)
            {
               strRowContent = this.GetString(Const.ResourceKeys.IsRowString.Header);
            }
            else
            {
                strRowContent = this.GetString(Const.ResourceKeys.IsRowString.Row);
            }

            return strRowContent;
        }

        private void CloseContextMenu()
        {
            // Every command handler calls this first, so a context menu owned by dxbManager that
            // started the command is dismissed before rows change or the dialog closes.
            this.dxbManager.CloseAllPopups();
        }

        #endregion

        #region ThemedWindowBaseイベント

        /// <summary>
        /// データコンテキストが変更された時のイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Nothing can be prepared without settings; the finally block still runs but both
                // Add helpers return false when MyData is null.
                if (this.MyData == null)
                {
                    return;
                }

                // 設定が存在しない場合
                if (this.MyData.FixedFieldSettings == null)
                {
                    // 初期化する
                    this.MyData.FixedFieldSettings = new FixedFieldSettings();
                }

                if (this.MyData.FixedFieldSettings.FieldItems == null)
                {
                    this.MyData.FixedFieldSettings.FieldItems = new ArrayOfFixedFieldItem();
                }

                if (this.MyData.FixedFieldSettings.FieldItems != null)
                {
                    // Each non-null field item has its CanExtract flag refreshed from HeaderSize
                    // and LineSize, and its CanSortSetting flag from the current SortItems. This
                    // runs before the placeholders are added in finally, so SortItems holds no
                    // null here unless the incoming data had one.
                    for (var i = 0; i < this.MyData.FixedFieldSettings.FieldItems.Count; ++i)
                    {
                        var oItem = this.MyData.FixedFieldSettings.FieldItems[i];
                        if (oItem != null)
                        {
                            Library.RefreshCanExtractOfFixedFieldItem(this.MyData.HeaderSize, this.MyData.LineSize, oItem);
                            Library.RefreshCanSortSettingOfFixedFieldItem(this.MyData.FixedFieldSettings.SortItems, oItem);
                        }
                    }
                }

                // The field-level IsExtract flags are recomputed last, after every item's
                // CanExtract is up to date, using TargetSelection and ConditionItems.
                Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);
            }
            finally 
            {
                // Adds the new-entry rows after loading, so a freshly opened dialog shows an empty
                // "*" row in both condition grids while there is room below the maximum.
                this.AddNullRowToConditionItems();
                this.AddNullRowToSortItems();
            }
        }

        #endregion

        #region フィールド一覧コントロールイベント

        private void grdViewFieldShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Limits the start and end spin editors to 0 through the size of the area the field
            // lies in: HeaderSize when IsRow is false, LineSize when true. Example: a header field
            // with HeaderSize 80 can take values 0 to 80. The limits are set each time an editor
            // opens, so a later change to IsRow takes effect on the next edit.
            var oFixedFieldItem = e.Row as FixedFieldItem;
            if (e.Column.Name == clmFldStartPos.Name &&
                e.Row is FixedFieldItem &&
                e.Editor is SpinEditBase)
            {
                var dMaxSize = 0L;
                if (!oFixedFieldItem.IsRow)
                {
                    dMaxSize = this.MyData.HeaderSize;
                }
                else
                {
                    dMaxSize = this.MyData.LineSize;
                }

                (e.Editor as SpinEditBase).MaxValue = dMaxSize;
                (e.Editor as SpinEditBase).MinValue = 0;
            }
            else if (e.Column.Name == clmFldEndPos.Name &&
                e.Row is FixedFieldItem &&
                e.Editor is SpinEditBase)
            {
                var dMaxSize = 0L;
                if (!oFixedFieldItem.IsRow)
                {
                    dMaxSize = this.MyData.HeaderSize;
                }
                else
                {
                    dMaxSize = this.MyData.LineSize;
                }

                (e.Editor as SpinEditBase).MaxValue = dMaxSize;
                (e.Editor as SpinEditBase).MinValue = 0;
            }
        }

        private void grdViewField_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Runs while a start or end position is being edited. Once the value really differs,
            // PostEditor commits the editor value and RefreshData makes the grid re-read the
            // unbound columns at once, instead of waiting for the editor to close.
            if (e.Column == this.clmFldStartPos || e.Column == this.clmFldEndPos)
            {
                if (e.Row != null && e.Row is FixedFieldItem && e.OldValue != e.Value)
                {
                    // e.OldValue != e.Value compares object references, so two boxed values such
                    // as 5 and 5 still count as different there. These Equals checks catch that
                    // case and skip the commit when the number has not changed.
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }

                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    this.grdViewField.PostEditor();
                    this.grdCtrlField.RefreshData();
                }
            }
        }

        private void grdViewField_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            try
            {
                // After a position edit has been stored, everything that depends on positions is
                // recomputed in order. First the item's CanExtract, then the extraction input-name
                // list, then IsExtract across all fields with the condition placeholder removed,
                // then CanSortSetting with the sort placeholder removed.
                if (e.Column == this.clmFldStartPos || e.Column == this.clmFldEndPos)
                {
                    if (e.Row != null && e.Row is FixedFieldItem && e.OldValue != e.Value)
                    {
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        // The position may now lie outside the extractable area, so CanExtract is
                        // refreshed for this item alone before the input-name list, which filters
                        // on it, is rebuilt.
                        var oFixedFieldItem = e.Row as FixedFieldItem;
                        Library.RefreshCanExtractOfFixedFieldItem(this.MyData.HeaderSize, this.MyData.LineSize, oFixedFieldItem);
                        this.ChangeInputItemNameItemsOfExtract();
                        this.DeleteNullRowFromConditionItems();
                        Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);

                        this.DeleteNullRowFromSortItems();
                        Library.RefreshCanSortSettingOfFixedFieldItems(this.MyData.FixedFieldSettings.SortItems, this.MyData.FixedFieldSettings.FieldItems);
                    }
                }
            }
            finally
            {
                // Both placeholders come back even if a refresh above throws or an early return is
                // taken.
                this.AddNullRowToConditionItems();
                this.AddNullRowToSortItems();
            }
        }

        private void grdCtrlFieldCustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Reads and writes the unbound columns of the field grid. Get requests return item
            // values, and set requests parse the edited position back into the item. The Range
            // column is derived text. The row is looked up by list index and may be null.
            var oFixedFieldItem = ((DevExpress.Xpf.Grid.GridControl)sender).GetRowByListIndex(e.ListSourceRowIndex) as FixedFieldItem;
            if (e.Column.Name == this.clmFldInputOder.Name && e.IsGetData)
            {
                e.Value = oFixedFieldItem.InputOrder;
            }
            else if (e.Column.Name == this.clmFldStartPos.Name && e.IsGetData)
            {
                if (oFixedFieldItem == null)
                {
                    e.Value = null;
                    return;
                }

                e.Value = oFixedFieldItem.StartPos;
            }
            else if (e.Column.Name == this.clmFldStartPos.Name && e.IsSetData)
            {
                if (oFixedFieldItem != null)
                {
                    int iStartPos;
                    // If the text does not parse, TryParse leaves the out value at 0 and 0 is
                    // stored. Example: "12" stores 12; an empty or non-numeric value stores 0.
                    int.TryParse(e.Value.ToString(), out iStartPos);
                    oFixedFieldItem.StartPos = iStartPos;
                }
            }
            else if (e.Column.Name == this.clmFldEndPos.Name && e.IsGetData)
            {
                if (oFixedFieldItem == null)
                {
                    e.Value = null;
                    return;
                }

                e.Value = oFixedFieldItem.EndPos;
            }
            else if (e.Column.Name == this.clmFldEndPos.Name && e.IsSetData)
            {
                if (oFixedFieldItem != null)
                {
                    int iEndPos;
                    int.TryParse(e.Value.ToString(), out iEndPos);
                    oFixedFieldItem.EndPos = iEndPos;
                }
            }
            else if (e.Column.Name == this.clmFldRange.Name && e.IsGetData)
            {
                if (oFixedFieldItem == null)
                {
                    e.Value = null;
                    return;
                }

                // The Range column shows the same limits that grdViewFieldShownEditor sets on the
                // spin editors: 0 up to HeaderSize for header fields or up to LineSize for row
                // fields, formatted with the "SettingRange.Format" resource.
                var dMaxSize = 0L;
                if (!oFixedFieldItem.IsRow)
                {
                    dMaxSize = this.MyData.HeaderSize;
                }
                else
                {
                    dMaxSize = this.MyData.LineSize;
                }

                e.Value = GetString("SettingRange.Format", 0, dMaxSize);
            }
        }

        /// <summary>
        /// Reorders the FieldItems collection itself rather than only the view. The new order is
        /// built with LINQ and applied through FieldItems.Sort, which reports failure with an error
        /// message. Only the input-order, extract, IsRow and input-name columns are handled; other
        /// columns leave the order unchanged.
        /// </summary>
        private void grdViewFieldRequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            var sErrorMessage = string.Empty;
            var bResult = true;

            if (oNewSortedColumn.Name == clmFldInputOder.Name)
            {
                // MlSortOrder None sorts ascending and Descending sorts descending; any other
                // MlSortOrder value leaves the list as it is. The same mapping is repeated for
                // each column below.
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.InputOrder ascending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.InputOrder descending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == clmFldIsExtract.Name)
            {
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // IsExtract is a bool here, so ascending puts false before true.
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.IsExtract ascending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.IsExtract descending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == clmFldIsRow.Name)
            {
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // Sorts by the display text of IsRow, not by the bool, so the order depends on
                    // how the Header and Row resources compare as strings.
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby this.GetStringIsRowContent(oSortItem.IsRow) ascending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby this.GetStringIsRowContent(oSortItem.IsRow) descending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == clmFldInputItemName.Name)
            {
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.InputItemName ascending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oSortItems = (from oSortItem in this.MyData.FixedFieldSettings.FieldItems
                                      orderby oSortItem.InputItemName descending
                                      select oSortItem);

                    bResult = this.MyData.FixedFieldSettings.FieldItems.Sort(oSortItems.ToList(), out sErrorMessage);
                }
            }

            // bResult stays true when no branch ran, so only a failed FieldItems.Sort shows its
            // message.
            if (!bResult)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null);
            }
        }

        #endregion

        #region 抽出条件項目一覧コントロールイベント

        private void grdViewExtractShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            // Compare type, compare data and data type cannot be edited on the "*" placeholder
            // row, or on a row whose ObjectID is empty. The user must pick an input item first;
            // the input-item column itself stays editable so new rows can start there.
            if (e.Row == null)
            {
                if (e.Column.Name == this.clmExtCompareType.Name ||
                    e.Column.Name == this.clmExtCompareData.Name ||
                    e.Column.Name == this.clmExtDataType.Name)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                if (e.Column.Name == this.clmExtCompareType.Name ||
                    e.Column.Name == this.clmExtCompareData.Name ||
                    e.Column.Name == this.clmExtDataType.Name)
                {
                    if(string.IsNullOrEmpty((e.Row as ConditionItem).ObjectID))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void grdViewExtract_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if(e.Column == null || e.Editor == null)
            {
                return;
            }

            // The input-name list is rebuilt right before the combo opens, because the sort grid
            // writes the same property with a different filter. Without this step the extraction
            // combo could offer fields chosen by CanSortSetting.
            if (e.Column.FieldName == "CustomInputItemName" && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
            {
                this.ChangeInputItemNameItemsOfExtract();
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = this.InputNameStringItems;
            }
            else if (e.Column.FieldName == "CustomCompareType" && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
            {
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = this.CompareTypeStringItems;
            }
            else if (e.Column.Name == this.clmExtDataType.Name)
            {
                var oComboBoxEditBase = e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBoxEditBase != null)
                {
                    oComboBoxEditBase.ItemsSource = this.DataTypeStringItems;
                }
            }
        }

        private void grdViewExtract_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return ;
            }

            // Typing into the "*" placeholder (old value null, row null, focus on the last visible
            // row) turns it into a real row. While below MaxConditionItem, a new ConditionItem is
            // inserted just before the trailing null, so the null stays last. At the limit the
            // null itself is replaced by a ConditionItem, which leaves no new-entry row.
            if (e.OldValue == null &&
                e.Value != null && 
                e.Row == null && 
                this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem &&
                this.grdViewExtract.FocusedRowHandle >= this.grdCtrlExtract.VisibleRowCount - 1)
            {
                //ベースの高さがオーバーする場合もスクロールするように修正                  
                if(this.grdCtrlExtract.VisibleRowCount < TELRIVIA.MLV5.Manager.Input.MaxConditionItem)
                {
                    // Insert at Count - 1 places the item ahead of the null placeholder. Example:
                    // [A, null] becomes [A, new, null].
                    this.MyData.FixedFieldSettings.ConditionItems.Insert(this.MyData.FixedFieldSettings.ConditionItems.Count - 1, new ConditionItem());
                    this.grdViewExtract.ClearSelection();
                    this.grdViewExtract.SelectRow(this.grdCtrlExtract.VisibleRowCount - 2);
                }
                else if(this.MyData.FixedFieldSettings.ConditionItems.Contains(null))
                {
                    // At the limit the placeholder is swapped for a real item. Example with
                    // MaxConditionItem 3: [A, B, null] becomes [A, B, new], and
                    // AddNullRowToConditionItems will not add a null again at that count.
                    this.MyData.FixedFieldSettings.ConditionItems.Remove(null);
                    this.MyData.FixedFieldSettings.ConditionItems.Add(new ConditionItem());
                    this.grdViewExtract.ClearSelection();
                    this.grdViewExtract.SelectRow(this.grdCtrlExtract.VisibleRowCount - 1);
                }
            }

            // Input item and compare type decide what the other columns show (empty until ObjectID
            // is set), so their edits are committed and the grid refreshed at once. The
            // boxed-value Equals checks skip unchanged values, as in the field grid.
            if (e.Column == this.clmExtInputItemName || e.Column == this.clmExtCompareType)
            {
                if (e.Row != null && e.Row is ConditionItem && e.OldValue != e.Value)
                {
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }

                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    this.grdViewExtract.PostEditor();
                    this.grdCtrlExtract.RefreshData();
                }
            }
        }

        private void grdViewExtract_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            try
            {
                // IsLoaded guards against edits raised while the window is still building its
                // grids; the finally block still restores the condition placeholder.
                if (!this.IsLoaded)
                {
                    return;
                }

                if (e.Column == this.clmExtInputItemName || e.Column == this.clmExtCompareType)
                {
                    if (e.OldValue != e.Value)
                    {
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        // A new input item or compare type can change which fields are marked for
                        // extraction, so IsExtract is recomputed over the list with the
                        // placeholder removed.
                        this.DeleteNullRowFromConditionItems();
                        Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);
                    }
                }
            }
            finally
            {
                this.AddNullRowToConditionItems();
            }
        }

        private void grdViewExtract_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With no cell editor open, Delete runs DeleteCommand with the grid as both parameter
            // and target, and marks the key handled so the grid does not act on it as well. With
            // an editor open, the key goes to the editor as usual.
            if (e.Key == Key.Delete)
            {
                if (this.grdViewExtract.ActiveEditor != null)
                {
                    return;
                }

                SetFieldFixed.DeleteCommand.Execute(this.grdCtrlExtract, this.grdCtrlExtract);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Return on the last visible column moves the selection to the next row, except on
                // the last row. Example: four visible rows with focus on row handle 1 selects row
                // 2; with focus on handle 3 nothing moves.
                var oGridViewBase = sender as MlTableView;
                if (oGridViewBase != null && oGridViewBase.VisibleColumns.Last() == oGridViewBase.Grid.CurrentColumn)
                {
                    if (oGridViewBase.Grid.VisibleRowCount != oGridViewBase.FocusedRowHandle + 1)
                    {
                        //ベースの高さがオーバーする場合もスクロールするように修正                                     
                        this.grdViewExtract.ClearSelection();
                        this.grdViewExtract.SelectRow(oGridViewBase.FocusedRowHandle + 1);
                    }
                }
            }
        }

        private void grdCtrlExtractCustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Unbound-column handler for the extraction grid. It translates between ConditionItem
            // fields and the text shown in the cells. Enum columns round-trip through display
            // strings, and cells of rows without ObjectID show empty.
            var oConditionItem = ((DevExpress.Xpf.Grid.GridControl)sender).GetRowByListIndex(e.ListSourceRowIndex) as ConditionItem;

            if (e.Column.Name == this.clmExtListNumber.Name && e.IsGetData)
            {
                if (oConditionItem != null)
                {
                    // The list number is the row's visible index plus one, so it follows the
                    // on-screen order. Example: the third visible row shows 3; the placeholder row
                    // shows "*".
                    e.Value = (((DevExpress.Xpf.Grid.GridControl)sender).GetRowVisibleIndexByHandle(((DevExpress.Xpf.Grid.GridControl)sender).GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1);
                }
                else
                {
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == "clmExtObjectID" && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                e.Value = oConditionItem.ObjectID;
            }
            else if (e.Column.Name == this.clmExtInputItemName.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                // Only ObjectID is stored; the cell text is looked up from it on every read, so
                // renaming a field item changes what existing condition rows display.
                e.Value = TELRIVIA.MLV5.Manager.Input.GetInputItemName(oConditionItem.ObjectID);
            }
            else if (e.Column.Name == this.clmExtInputItemName.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    // When the edit comes from the combo editor, ObjectID is taken from the
                    // selected ComboBoxContent, built from the field's ObjectID and InputItemName.
                    // A negative SelectedIndex or another item type clears ObjectID to null.
                    if(this.grdViewExtract.ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit)
                    {
                        var oComboBoxEdit = this.grdViewExtract.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                        if (oComboBoxEdit.SelectedIndex >= 0 && oComboBoxEdit.SelectedItem is ComboBoxContent)
                        {
                            var oCompboContent = oComboBoxEdit.SelectedItem as ComboBoxContent;
                            oConditionItem.ObjectID = oCompboContent.GetValue() as string;
                        }
                        else
                        {
                            oConditionItem.ObjectID = null;
                        }

                        try
                        {
                            this.DeleteNullRowFromConditionItems();
                            Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);
                        }
                        finally
                        {
                            this.AddNullRowToConditionItems();
                        }                            
                    }
                    else
                    {
                        // When the edit does not come from a combo, the entered text is matched
                        // against each field's InputItemName. The last match wins, and no match
                        // stores an empty string. Example: two fields both named "Code" give the
                        // ObjectID of the later one.
                        var sValue = string.Empty;
                        if(this.MyData.FixedFieldSettings.FieldItems.Count > 0)
                        {
                            foreach (FixedFieldItem oFixedFieldItem in this.MyData.FixedFieldSettings.FieldItems)
                            {
                                if (!string.IsNullOrEmpty(oFixedFieldItem.InputItemName) && !string.IsNullOrEmpty(e.Value.ToString()) && oFixedFieldItem.InputItemName.Equals(e.Value.ToString()))
                                {
                                    sValue = oFixedFieldItem.ObjectID;
                                }
                            }
                        }

                        oConditionItem.ObjectID = sValue;

                        try
                        {
                            this.DeleteNullRowFromConditionItems();
                            Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);
                        }
                        finally
                        {
                            this.AddNullRowToConditionItems();
                        }      
                    }
                }
            }
            else if (e.Column.Name == this.clmExtCompareType.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                // Compare type is blank until an input item is chosen, which matches
                // grdViewExtractShowingEditor refusing to edit it on such rows.
                if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                {
                    e.Value = null;
                    return;
                }

                e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumRelationalOperator), oConditionItem.CompareType);
            }
            else if (e.Column.Name == this.clmExtCompareType.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    // The edited display string is turned back into an EnumRelationalOperator
                    // through DisplayStringAttributeInput, the reverse of the GetEnumDisplayString
                    // call used when reading.
                    oConditionItem.CompareType = (EnumRelationalOperator)TELRIVIA.MLV5.Common.Input.DisplayStringAttributeInput.GetEnumValue(typeof(EnumRelationalOperator), e.Value as string);
                }
            }
            else if (e.Column.Name == this.clmExtCompareData.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                {
                    e.Value = null;
                    return;
                }

                e.Value = oConditionItem.CompareData;
            }
            else if (e.Column.Name == this.clmExtCompareData.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    // Compare data is stored as text; a value that is not a string becomes null
                    // through the as cast.
                    oConditionItem.CompareData = e.Value as string;
                }
            }
            else if (e.Column.Name == this.clmExtDataType.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                {
                    e.Value = null;
                    return;
                }

                e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCaptureDataType), oConditionItem.DataType);
            }
            else if (e.Column.Name == this.clmExtDataType.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    // Same display-string round trip as compare type, using EnumCaptureDataType.
                    oConditionItem.DataType = (EnumCaptureDataType)DisplayStringAttributeInput.GetEnumValue(typeof(EnumCaptureDataType), e.Value as string);
                }
            }
        }

        #endregion

        #region 並べ替え条件一覧コントロールイベント

        private void grdViewSort_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void grdViewSort_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            // Sort-grid version of the editor gate: sort order and data type stay locked on the
            // placeholder row and on rows without ObjectID.
            if (e.Row == null)
            {
                if (e.Column.Name == this.clmSrtSortOrder.Name ||
                    e.Column.Name == this.clmSrtDataType.Name)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                if (e.Column.Name == this.clmSrtSortOrder.Name ||
                    e.Column.Name == this.clmSrtDataType.Name)
                {
                    if (string.IsNullOrEmpty((e.Row as SortItem).ObjectID))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void grdViewSort_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // The input-name list is rebuilt from CanSortSetting fields every time the sort combo
            // opens, replacing whatever list the extraction grid left in the shared property.
            if (e.Column.Name == this.clmSrtInputItemName.Name)
            {
                var oComboBoxEditBase = e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBoxEditBase != null)
                {
                    this.ChangeInputItemNameItemsOfSort();
                    oComboBoxEditBase.ItemsSource = this.InputNameStringItems;
                }
            }
            else if (e.Column.Name == this.clmSrtSortOrder.Name)
            {
                var oComboBoxEditBase = e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBoxEditBase != null)
                {
                    oComboBoxEditBase.ItemsSource = this.SortOrderTypeStringItems;
                }
            }
            else if (e.Column.Name == this.clmSrtDataType.Name)
            {
                var oComboBoxEditBase = e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBoxEditBase != null)
                {
                    oComboBoxEditBase.ItemsSource = this.DataTypeStringItems;
                }
            }
        }

        private void grdViewSort_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            // Turns typing in the sort grid's "*" row into a real SortItem, with the same steps as
            // the extraction grid but bounded by MaxSortItem: insert before the trailing null
            // while below the limit, otherwise replace the null.
            if (e.OldValue == null &&
                e.Value != null &&
                e.Row == null &&
                this.grdCtrlSort.ItemsSource is ArrayOfSortItem &&
                this.grdViewSort.FocusedRowHandle >= this.grdCtrlSort.VisibleRowCount - 1)
            {
                //ベースの高さがオーバーする場合もスクロールするように修正                 
                if (this.grdCtrlSort.VisibleRowCount < TELRIVIA.MLV5.Manager.Input.MaxSortItem)
                {
                    this.MyData.FixedFieldSettings.SortItems.Insert(this.MyData.FixedFieldSettings.SortItems.Count - 1, new SortItem());
                    this.grdViewSort.ClearSelection();
                    this.grdViewSort.SelectRow(this.grdCtrlSort.VisibleRowCount - 2);
                }
                else if (this.MyData.FixedFieldSettings.SortItems.Contains(null))
                {
                    this.MyData.FixedFieldSettings.SortItems.Remove(null);
                    this.MyData.FixedFieldSettings.SortItems.Add(new SortItem());
                    this.grdViewSort.ClearSelection();
                    this.grdViewSort.SelectRow(this.grdCtrlSort.VisibleRowCount - 1);
                }
            }

            // Input item and sort order edits are committed and refreshed at once, with the same
            // boxed-value Equals filtering as the other grids.
            if (e.Column == this.clmSrtInputItemName || e.Column == this.clmSrtSortOrder)
            {
                if (e.Row != null && e.Row is SortItem && e.OldValue != e.Value)
                {
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }

                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    this.grdViewSort.PostEditor();
                    this.grdCtrlSort.RefreshData();
                }
            }
        }

        private void grdViewSort_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            try
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                if (e.Column == this.clmSrtInputItemName || e.Column == this.clmSrtSortOrder)
                {
                    if (e.Row != null && e.Row is SortItem && e.OldValue != e.Value)
                    {
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        // The sort input-name list is rebuilt and CanSortSetting is recomputed
                        // with the placeholder removed, so the fields offered for sorting reflect
                        // the new choice.
                        this.ChangeInputItemNameItemsOfSort();
                        this.DeleteNullRowFromSortItems();
                        Library.RefreshCanSortSettingOfFixedFieldItems(this.MyData.FixedFieldSettings.SortItems, this.MyData.FixedFieldSettings.FieldItems);
                    }
                }
            }
            finally
            {
                this.AddNullRowToSortItems();
            }
        }

        private void grdViewSort_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete with no editor open runs Sort_DeleteCommand on the sort grid; Return on the
            // last column moves to the next row, as in grdViewExtract_PreviewKeyDown.
            if (e.Key == Key.Delete)
            {
                if (this.grdViewSort.ActiveEditor != null)
                {
                    return;
                }

                SetFieldFixed.Sort_DeleteCommand.Execute(this.grdCtrlSort, this.grdCtrlSort);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                var oGridViewBase = sender as MlTableView;
                if (oGridViewBase != null && oGridViewBase.VisibleColumns.Last() == oGridViewBase.Grid.CurrentColumn)
                {
                    if (oGridViewBase.Grid.VisibleRowCount != oGridViewBase.FocusedRowHandle + 1)
                    {
                        //ベースの高さがオーバーする場合もスクロールするように修正           
                        this.grdViewSort.ClearSelection();
                        this.grdViewSort.SelectRow(oGridViewBase.FocusedRowHandle + 1);
                    }
                }
            }
        }

        private void grdCtrlSort_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Unbound-column handler for the sort grid. oConditionItem here holds a SortItem. The
            // handler mirrors grdCtrlExtractCustomUnboundColumnData: row numbers, input names
            // looked up from ObjectID, and enum columns as display strings.
            var oConditionItem = ((DevExpress.Xpf.Grid.GridControl)sender).GetRowByListIndex(e.ListSourceRowIndex) as SortItem;

            if (e.Column.Name == this.clmSrtListNumber.Name && e.IsGetData)
            {
                if (oConditionItem != null)
                {
                    e.Value = (((DevExpress.Xpf.Grid.GridControl)sender).GetRowVisibleIndexByHandle(((DevExpress.Xpf.Grid.GridControl)sender).GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1);
                }
                else
                {
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == this.clmSrtInputItemName.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                e.Value = TELRIVIA.MLV5.Manager.Input.GetInputItemName(oConditionItem.ObjectID);
            }
            else if (e.Column.Name == this.clmSrtInputItemName.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    // Combo edits take ObjectID from the selected ComboBoxContent or clear it to
                    // null; other edits match the entered text to InputItemName, last match wins
                    // and no match stores an empty string. Either way CanSortSetting is then
                    // recomputed without the placeholder.
                    if (this.grdViewSort.ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit)
                    {
                        var oComboBoxEdit = this.grdViewSort.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                        if (oComboBoxEdit.SelectedIndex >= 0 && oComboBoxEdit.SelectedItem is ComboBoxContent)
                        {
                            var oCompboContent = oComboBoxEdit.SelectedItem as ComboBoxContent;
                            oConditionItem.ObjectID = oCompboContent.GetValue() as string;
                        }
                        else
                        {
                            oConditionItem.ObjectID = null;
                        }

                        try
                        {
                            this.DeleteNullRowFromSortItems();
                            Library.RefreshCanSortSettingOfFixedFieldItems(this.MyData.FixedFieldSettings.SortItems, this.MyData.FixedFieldSettings.FieldItems);
                        }
                        finally
                        {
                            this.AddNullRowToSortItems();
                        }
                    }
                    else
                    {
                        var sValue = string.Empty;
                        if (this.MyData.FixedFieldSettings.FieldItems.Count > 0)
                        {
                            foreach (FixedFieldItem oFixedFieldItem in this.MyData.FixedFieldSettings.FieldItems)
                            {
                                if (!string.IsNullOrEmpty(oFixedFieldItem.InputItemName) && !string.IsNullOrEmpty(e.Value.ToString()) && oFixedFieldItem.InputItemName.Equals(e.Value.ToString()))
                                {
                                    sValue = oFixedFieldItem.ObjectID;
                                }
                            }
                        }

                        oConditionItem.ObjectID = sValue;

                        try
                        {
                            this.DeleteNullRowFromSortItems();
                            Library.RefreshCanSortSettingOfFixedFieldItems(this.MyData.FixedFieldSettings.SortItems, this.MyData.FixedFieldSettings.FieldItems);
                        }
                        finally
                        {
                            this.AddNullRowToSortItems();
                        }
                    }
                }
            }
            else if (e.Column.Name == this.clmSrtSortOrder.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                {
                    e.Value = null;
                    return;
                }
                // Sort order is shown through EnumSortOrderInput display strings and stays blank
                // until the row has an ObjectID.
                e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumSortOrderInput), oConditionItem.SortOrderType);
            }
            else if (e.Column.Name == this.clmSrtSortOrder.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    oConditionItem.SortOrderType = (EnumSortOrderInput)TELRIVIA.MLV5.Common.Input.DisplayStringAttributeInput.GetEnumValue(typeof(EnumSortOrderInput), e.Value as string);
                }
            }
            else if (e.Column.Name == this.clmSrtDataType.Name && e.IsGetData)
            {
                if (oConditionItem == null)
                {
                    e.Value = null;
                    return;
                }

                if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                {
                    e.Value = null;
                    return;
                }

                e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCaptureDataType), oConditionItem.DataType);
            }
            else if (e.Column.Name == this.clmSrtDataType.Name && e.IsSetData)
            {
                if (oConditionItem != null)
                {
                    oConditionItem.DataType = (EnumCaptureDataType)DisplayStringAttributeInput.GetEnumValue(typeof(EnumCaptureDataType), e.Value as string);
                }
            }
        }
        #endregion

        #region 抽出条件設定イベント

        /// <summary>
        /// Runs when the TargetSelection binding writes to the settings. The extraction mode
        /// affects IsExtract, so IsExtract and CanSortSetting are recomputed over the lists with
        /// their placeholders removed. Changes raised before the window is loaded are ignored.
        /// </summary>
        private void TargetSelection_SourceUpdated(object oSender, DataTransferEventArgs e)
        {
            try
            {
                if (!this.IsLoaded)
                {
                    return;
                }

                if (this.MyData != null)
                {
                    this.DeleteNullRowFromConditionItems();
                    Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);

                    this.DeleteNullRowFromSortItems();
                    Library.RefreshCanSortSettingOfFixedFieldItems(this.MyData.FixedFieldSettings.SortItems, this.MyData.FixedFieldSettings.FieldItems);
                }
            }
            finally
            {
                this.AddNullRowToConditionItems();
                this.AddNullRowToSortItems();
            }
        }

        #endregion

        #region 抽出条件設定コマンドイベント

        /// <summary>
        /// 抽出条件項目一覧に行を追加します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void AddCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Open editors are closed first so a pending cell edit is not lost when the row list
            // changes.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }
            
            // VisibleRowCount includes the "*" placeholder row. Below MaxConditionItem a new
            // ConditionItem row is inserted through the view. At the limit the placeholder itself
            // is replaced by a real item. Example with MaxConditionItem 5: four items plus
            // placeholder give 5 visible rows, so the else branch turns the null into the fifth
            // item.
            if (this.grdCtrlExtract.VisibleRowCount < TELRIVIA.MLV5.Manager.Input.MaxConditionItem)
            {
                var oConditionItem = new ConditionItem();
                this.grdViewExtract.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oConditionItem);
            }
            else
            {
                if(this.MyData.FixedFieldSettings.ConditionItems.Contains(null))
                {
                    this.MyData.FixedFieldSettings.ConditionItems.Remove(null);
                    this.MyData.FixedFieldSettings.ConditionItems.Add(new ConditionItem());
                }
            }
        }

        /// <summary>
        /// 抽出条件項目一覧に行を追加できるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void AddCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Starts false and enables only when the window is loaded, settings exist, the grid is
            // bound to ArrayOfConditionItem, the selected row is the focused row, and the
            // extraction tab is selected. The tab check keeps the condition command inactive while
            // the sort tab is shown.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.ConditionItems == null)
            {
                return;
            }

            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabExtract.IsSelected)
            {
                return;
            }

            // Counts include the placeholder when present. Without a null, Count must be below
            // MaxConditionItem. With a null, Count may equal the maximum, since the null is not a
            // real item. Example with maximum 5: 5 real items disable Add, while 4 items plus null
            // (Count 5) enable it.
            if (!this.MyData.FixedFieldSettings.ConditionItems.Contains(null))
            {
                if (this.MyData.FixedFieldSettings.ConditionItems.Count < TELRIVIA.MLV5.Manager.Input.MaxConditionItem)
                {
                    oEventArgs.CanExecute = true;
                    return;
                }
            }
            else if (this.MyData.FixedFieldSettings.ConditionItems.Count <= TELRIVIA.MLV5.Manager.Input.MaxConditionItem)
            {
                oEventArgs.CanExecute = true;
                return;
            }
        }

        /// <summary>
        /// 抽出条件項目一覧から選択された行を削除します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void DeleteCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Deletes every selected condition row, works out which row should take focus next,
            // recomputes IsExtract without the placeholder, then restores the placeholder and
            // moves focus.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            object oSelectedKey = null;
            int iFocusedItemIndex = int.MinValue;
            try
            {
                var oDeleteConditionItems = new List<ConditionItem>();
                var oSelectedRows = this.grdViewExtract.SelectedRows;
                // Each selected row is cast to ConditionItem and collected before DeleteRow is
                // called, so the selection is not enumerated while rows are being removed.
                foreach (ConditionItem oConditionItem in oSelectedRows)
                {
                    if (oDeleteConditionItems != null)
                    {
                        oDeleteConditionItems.Add(oConditionItem);
                    }
                }

                // 削除
                this.grdViewExtract.DeleteRow(oDeleteConditionItems);

                // 新しくフォーカスできる行を取得
                this.grdViewExtract.GetFocusedItem(out iFocusedItemIndex, out oSelectedKey);

                this.DeleteNullRowFromConditionItems();
                Library.RefreshIsExtractOfFixedFieldItems(this.MyData.FixedFieldSettings.TargetSelection, this.MyData.FixedFieldSettings.ConditionItems, this.MyData.FixedFieldSettings.FieldItems);
            }
            finally
            {
                this.AddNullRowToConditionItems();

                this.grdViewExtract.SetGridFocus(oSelectedKey);
                // With no row left to focus, assigning null and then the old column makes the grid
                // apply its column focus again, because assigning the same column again would be
                // no change.
                if (oSelectedKey == null)
                {
                    var oOldColumn = this.grdViewExtract.FocusedColumn;
                    this.grdViewExtract.FocusedColumn = null;
                    this.grdViewExtract.FocusedColumn = oOldColumn;
                }
            }
        }

        /// <summary>
        /// 抽出条件項目一覧から選択された行を削除できるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void DeleteCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Delete needs a loaded window, a bound ArrayOfConditionItem, a selected data row as
            // reported by IsSelectedDataRow(false), and the extraction tab selected.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }
            
            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.ConditionItems == null)
            {
                return;
            }

            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            if (!this.grdViewExtract.IsSelectedDataRow(false))
            {
                return;
            }

            if (!this.tabExtract.IsSelected)
            {
                return;
            }

            oEventArgs.CanExecute = true;
        }

        /// <summary>
        /// 抽出条件項目一覧から選択された行を持つ行を１つ上へシフトします。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void MoveUpCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // The move itself is delegated to the collection's Up with the selected row;
            // MoveUpCommandCanExecute has already ruled out the first row.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            object oSelectedItem;
            var bResult = this.grdViewExtract.GetSelectedItem(out oSelectedItem);
            if (bResult)
            {
                this.MyData.FixedFieldSettings.ConditionItems.Up(oSelectedItem as ConditionItem);
            }
        }

        /// <summary>
        /// 抽出条件項目一覧から選択された行を持つ行を１つ上へシフトできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void MoveUpCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Enabled under the same grid and tab conditions as Add, plus a selected, non-null
            // item that is not the first element of ConditionItems.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.ConditionItems == null)
            {
                return;
            }

            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabExtract.IsSelected)
            {
                return;
            }

            object oSelectedItem;
            var bResult = this.grdViewExtract.GetSelectedItem(out oSelectedItem);
            if (!bResult)
            {
                return;
            }

            if (oSelectedItem == null)
            {
                return;
            }

            if (oSelectedItem.Equals(this.MyData.FixedFieldSettings.ConditionItems[0]))
            {
                return;
            }

            oEventArgs.CanExecute = true;
        }

        /// <summary>
        /// 抽出条件項目一覧から選択された行を持つ行を１つ下へシフトします。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void MoveDownCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Delegates to the collection's Down; MoveDownCommandCanExecute keeps this off for the
            // last real row, so a row is never moved below the placeholder.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            object oSelectedItem;
            var bResult = this.grdViewExtract.GetSelectedItem(out oSelectedItem);
            if (bResult)
            {
                this.MyData.FixedFieldSettings.ConditionItems.Down(oSelectedItem as ConditionItem);
            }
        }
        
        /// <summary>
        /// 抽出条件項目一覧から選択された行を持つ行を１つ下へシフトできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void MoveDownCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Enabled under the same grid and tab conditions as MoveUp, plus a selected, non-null
            // item that is not the last real condition.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }
            
            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.ConditionItems == null)
            {
                return;
            }

            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabExtract.IsSelected)
            {
                return;
            }

            object oSelectedItem;
            var bResult = this.grdViewExtract.GetSelectedItem(out oSelectedItem);
            if (!bResult)
            {
                return;
            }

            if (oSelectedItem == null)
            {
                return;
            }

            // 最後尾(追加用行を考慮する必要がある)がnullでない条件に下へ移動しようとしていないか 
            if (this.MyData.FixedFieldSettings.ConditionItems.Contains(null))
            {
                // With a placeholder at the end, the last real item sits at Count - 2. Example:
                // [A, B, null] has Count 3, so B (index 1) cannot move down but A can. A list
                // holding only the null (Count 1) never enables the command.
                if (this.MyData.FixedFieldSettings.ConditionItems.Count >= 2)
                {
                    if (!oSelectedItem.Equals(this.MyData.FixedFieldSettings.ConditionItems[this.MyData.FixedFieldSettings.ConditionItems.Count - 2]))
                    {
                        oEventArgs.CanExecute = true;
                        return;
                    }
                }
            }
            else
            {
                // Without a placeholder the last real item is at Count - 1 and is the only one
                // that cannot move down.
                if (!oSelectedItem.Equals(this.MyData.FixedFieldSettings.ConditionItems[this.MyData.FixedFieldSettings.ConditionItems.Count - 1]))
                {
                    oEventArgs.CanExecute = true;
                    return;
                }
            }
        }

        #endregion

        #region 並べ替え条件コマンドイベント

        /// <summary>
        /// 並べ替え条件項目一覧に行を追加します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_AddCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Same steps as AddCommandExecuted for the sort list: below MaxSortItem insert a new
            // SortItem row, at the limit replace the null placeholder with a real item.
            this.CloseContextMenu();
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            if (this.grdCtrlSort.VisibleRowCount < TELRIVIA.MLV5.Manager.Input.MaxSortItem)
            {
                var oSortItem = new SortItem();
                this.grdViewSort.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oSortItem);
            }
            else
            {
                if (this.MyData.FixedFieldSettings.SortItems.Contains(null))
                {
                    this.MyData.FixedFieldSettings.SortItems.Remove(null);
                    this.MyData.FixedFieldSettings.SortItems.Add(new SortItem());
                }
            }
        }

        /// <summary>
        /// 並べ替え条件項目一覧に行を追加できるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_AddCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Mirrors AddCommandCanExecute for SortItems and the sort tab. Example with
            // MaxSortItem 3: two items plus null (Count 3) enable Add; three real items disable
            // it.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.SortItems == null)
            {
                return;
            }

            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabSort.IsSelected)
            {
                return;
            }

            if (!this.MyData.FixedFieldSettings.SortItems.Contains(null))
            {
                if (this.MyData.FixedFieldSettings.SortItems.Count < TELRIVIA.MLV5.Manager.Input.MaxSortItem)
                {
                    oEventArgs.CanExecute = true;
                    return;
                }
            }
            else if (this.MyData.FixedFieldSettings.SortItems.Count <= TELRIVIA.MLV5.Manager.Input.MaxSortItem)
            {
                oEventArgs.CanExecute = true;
                return;
            }
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を削除します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_DeleteCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Deletes the selected sort rows and moves focus. Unlike condition deletion, no
            // Library refresh runs here; only the placeholder is removed and added back.
            this.CloseContextMenu();
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            object oSelectedKey = null;
            int iFocusedItemIndex = int.MinValue;
            try
            {
                var oDeleteItems = new List<SortItem>();
                var oSelectedRows = this.grdViewSort.SelectedRows;
                foreach (SortItem oSortItem in oSelectedRows)
                {
                    // Null entries, such as the placeholder row, are skipped before the list goes
                    // to DeleteRow.
                    if (oSortItem != null)
                    {
                        oDeleteItems.Add(oSortItem);
                    }
                }

                // 削除
                this.grdViewSort.DeleteRow(oDeleteItems);

                // 新しくフォーカスできる行を取得
                this.grdViewSort.GetFocusedItem(out iFocusedItemIndex, out oSelectedKey);

                this.DeleteNullRowFromSortItems();
            }
            finally
            {
                this.AddNullRowToSortItems();

                // Focus handling matches DeleteCommandExecuted: focus goes to the key chosen after
                // deletion, and when there is none the column focus is re-applied through a null
                // assignment.
                this.grdViewSort.SetGridFocus(oSelectedKey);
                if (oSelectedKey == null)
                {
                    var oOldColumn = this.grdViewSort.FocusedColumn;
                    this.grdViewSort.FocusedColumn = null;
                    this.grdViewSort.FocusedColumn = oOldColumn;
                }
            }
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を削除できるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_DeleteCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Same rules as DeleteCommandCanExecute, but for the sort grid, ArrayOfSortItem and
            // the sort tab.
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.SortItems == null)
            {
                return;
            }

            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            if (!this.grdViewSort.IsSelectedDataRow(false))
            {
                return;
            }

            if (!this.tabSort.IsSelected)
            {
                return;
            }

            oEventArgs.CanExecute = true;
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を持つ行を１つ上へシフトします。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_MoveUpCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Delegates to SortItems.Up; Sort_MoveUpCommandCanExecute excludes the first element.
            this.CloseContextMenu();
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            object oSelectedItem;
            var bResult = this.grdViewSort.GetSelectedItem(out oSelectedItem);
            if (bResult)
            {
                this.MyData.FixedFieldSettings.SortItems.Up(oSelectedItem as SortItem);
            }
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を持つ行を１つ上へシフトできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_MoveUpCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.SortItems == null)
            {
                return;
            }

            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabSort.IsSelected)
            {
                return;
            }

            object oSelectedItem;
            var bResult = this.grdViewSort.GetSelectedItem(out oSelectedItem);
            if (!bResult)
            {
                return;
            }

            if (oSelectedItem == null)
            {
                return;
            }

            // The first element of SortItems cannot move up; every other selected, non-null sort
            // row can.
            if (oSelectedItem.Equals(this.MyData.FixedFieldSettings.SortItems[0]))
            {
                return;
            }

            oEventArgs.CanExecute = true;
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を持つ行を１つ下へシフトします。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_MoveDownCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Delegates to SortItems.Down; Sort_MoveDownCommandCanExecute excludes the last real
            // sort row.
            this.CloseContextMenu();
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            object oSelectedItem;
            var bResult = this.grdViewSort.GetSelectedItem(out oSelectedItem);
            if (bResult)
            {
                this.MyData.FixedFieldSettings.SortItems.Down(oSelectedItem as SortItem);
            }
        }

        /// <summary>
        /// 並べ替え条件項目一覧から選択された行を持つ行を１つ下へシフトできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void Sort_MoveDownCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            oEventArgs.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null ||
                this.MyData.FixedFieldSettings == null ||
                this.MyData.FixedFieldSettings.SortItems == null)
            {
                return;
            }

            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!this.tabSort.IsSelected)
            {
                return;
            }

            object oSelectedItem;
            var bResult = this.grdViewSort.GetSelectedItem(out oSelectedItem);
            if (!bResult)
            {
                return;
            }

            if (oSelectedItem == null)
            {
                return;
            }

            // 最後尾(追加用行を考慮する必要がある)がnullでない条件に下へ移動しようとしていないか 
            if (this.MyData.FixedFieldSettings.SortItems.Contains(null))
            {
                // Same end-of-list rule as the condition list. With a trailing null the last real
                // item is at Count - 2. Example: [X, null] leaves X unable to move down, so the
                // command stays off.
                if (this.MyData.FixedFieldSettings.SortItems.Count >= 2)
                {
                    if (!oSelectedItem.Equals(this.MyData.FixedFieldSettings.SortItems[this.MyData.FixedFieldSettings.SortItems.Count - 2]))
                    {
                        oEventArgs.CanExecute = true;
                        return;
                    }
                }
            }
            else
            {
                // Without a placeholder the element at Count - 1 is the one that cannot move down.
                if (!oSelectedItem.Equals(this.MyData.FixedFieldSettings.SortItems[this.MyData.FixedFieldSettings.SortItems.Count - 1]))
                {
                    oEventArgs.CanExecute = true;
                    return;
                }
            }
        }
        #endregion

        #region OKコマンドイベント

        /// <summary>
        /// OKボタンをクリックされた時のイベントです。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void OkCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Both grids' editors are closed before validation, so values still being typed into a
            // cell are included in the checks and in the saved data.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // ShowMessageBox returns true after reporting a problem; the dialog then stays open
            // with focus on the offending cell where one applies.
            if (this.ShowMessageBox())
            {
                return;
            }

            // 念のためnull要素削除
            this.DeleteNullRowFromConditionItems();

            // 念のためnull要素削除
            this.DeleteNullRowFromSortItems();

            // 入力項目の順番でsortして保存する
            string sErrorMessage;
            // FieldItems is put back into InputOrder ascending before saving, undoing any column
            // sort applied through grdViewFieldRequestSort. The error message from Sort is not
            // shown here.
            var oPageItems = from oPageItem in this.MyData.FixedFieldSettings.FieldItems orderby oPageItem.InputOrder ascending select oPageItem;
            this.MyData.FixedFieldSettings.FieldItems.Sort(oPageItems.ToList(), out sErrorMessage);

            // DialogResult true tells the caller to keep the edited DataContext; by now both lists
            // have had their null placeholders removed.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// OKボタンをクリックできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void OkCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // In auto mode (CanSettings false) OK is disabled; otherwise it is always enabled and
            // validation happens only on execute.
            if (this.CanSettings == false)
            {
                oEventArgs.CanExecute = false;
                return;
            }

            oEventArgs.CanExecute = true;
        }

        #endregion

        #region キャンセルコマンドイベント

        /// <summary>
        /// キャンセルボタンをクリックされた時のイベントです。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void CancelCommandExecuted(object oSender, ExecutedRoutedEventArgs oEventArgs)
        {
            // Editors are closed so no pending cell edit is left open, then the dialog returns
            // false without validation or placeholder cleanup.
            this.CloseContextMenu();
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンをクリックできるか否かを返します。
        /// </summary>
        /// <param name="oSender"></param>
        /// <param name="oEventArgs"></param>
        private void CancelCommandCanExecute(object oSender, CanExecuteRoutedEventArgs oEventArgs)
        {
            // Cancel is always available, including in auto mode where it is the only way to close
            // with a result.
            oEventArgs.CanExecute = true;
        }
        #endregion

        #region 個別コントロールイベント

        private void FieldItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // The refresh is queued on the dispatcher instead of run inside the change
            // notification, so the grid re-reads the field list only after the current
            // modification has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.grdCtrlField.RefreshData();
            }));
        }
        private void ConditionItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // Deferred refresh of the extraction grid, as for FieldItems, so list numbers and the
            // "*" row are recomputed once the change completes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.grdCtrlExtract.RefreshData();
            }));
        }
        private void SortItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // Deferred refresh of the sort grid after a SortItems change.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.grdCtrlSort.RefreshData();
            }));
        }
        #endregion

        #region Helpイベント

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId was chosen in the constructor by application type; any exception from
                // showing help is passed to HandleException with true instead of leaving this
                // handler.
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        #endregion

        #endregion
    }
}
