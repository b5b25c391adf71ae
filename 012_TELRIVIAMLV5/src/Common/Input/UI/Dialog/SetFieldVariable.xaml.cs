/*
 * Edits a VariableFileSettings object held in DataContext through three DevExpress grids: the
 * field list, the extraction conditions and the sort items. The condition and sort lists keep one
 * trailing null entry as the blank entry row. Most handlers that recompute flags through Library
 * remove that null row first and restore it in a finally block, and it is re-added only while the
 * list is below its Manager.Input maximum. Unbound-column handlers convert stored IDs and enum
 * values to and from cell display strings. Routed commands add, delete and move rows, and OK
 * validates, removes the null rows, reorders fields by InputOrder and closes with DialogResult
 * true.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.UI;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// 印字設定ダイアログ
    /// </summary>
    public partial class SetFieldVariable : ThemedWindowBase
    {
        #region Const

        /// <summary>
        /// 定数の定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースのキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// ヘッダ/行表示
                /// </summary>
                public struct IsRowString
                {
                    /// <summary>
                    /// ヘッダ
                    /// </summary>
                    public const string Header = "IsRowString.Header";

                    /// <summary>
                    /// 行
                    /// </summary>
                    public const string Row = "IsRowString.Row";
                }
                /// <summary>
                /// Window
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// タイトル
                    /// </summary>
                    public const string Title = "Window.Title";
                }
            }
        }
        #endregion

        #region コマンド定義

        /// <summary>
        /// 追加コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 削除コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// 上に移動コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// 下に移動コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// 並び替え行追加コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand Sort_AddCommand = new RoutedCommand();

        /// <summary>
        /// 並び替え行削除コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand Sort_DeleteCommand = new RoutedCommand();


        /// <summary>
        /// 並び替え行上に移動コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand Sort_MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// 並び替え行下に移動コマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand Sort_MoveDownCommand = new RoutedCommand();


        /// <summary>
        /// OKコマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// キャンセルコマンド定義(ManipulatePlusはDevExpressのコマンドを利用するので使わない。)
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region 依存関係プロパティ定義

        /// <summary>
        /// 比較タイプ一覧
        /// </summary>
        private static readonly DependencyProperty ConditionTypeItemsProperty = DependencyProperty.Register("ConditionTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetFieldVariable), new PropertyMetadata(null));

        /// <summary>
        /// 比較文字列一覧
        /// </summary>
        private static readonly DependencyProperty CompareTypeStringItemsProperty = DependencyProperty.Register("CompareTypeStringItems", typeof(List<string>), typeof(SetFieldVariable), new PropertyMetadata(null));

        /// <summary>
        /// データ文字列一覧
        /// </summary>
        private static readonly DependencyProperty DataTypeStringItemsProperty = DependencyProperty.Register("DataTypeStringItems", typeof(List<string>), typeof(SetFieldVariable), new PropertyMetadata(null));

        /// <summary>
        /// 入力名称文字列一覧
        /// </summary>
        private static readonly DependencyProperty InputNameStringItemsProperty = DependencyProperty.Register("InputNameStringItems", typeof(List<ComboBoxContent>), typeof(SetFieldVariable), new PropertyMetadata(null));

        /// <summary>
        /// ソート文字列一覧
        /// </summary>
        private static readonly DependencyProperty SortOdrderTypeProperty = DependencyProperty.Register("SortOdrderType", typeof(List<string>), typeof(SetFieldVariable), new PropertyMetadata(null));

        /// <summary>
        /// 設定可否(使用不可状題の追加。印刷中でも押すと警告になるのが不自然なのでソフト的に封止)
        /// </summary>
        private static readonly DependencyProperty CanSettingsProperty = DependencyProperty.Register("CanSettings", typeof(bool), typeof(SetFieldVariable), new PropertyMetadata(false));

        /// <summary>
        /// ソート処理が可能かどうか
        /// </summary>
        private static readonly DependencyProperty CanSortProperty = DependencyProperty.Register("CanSort", typeof(bool), typeof(SetFieldVariable), new PropertyMetadata(false));

        #endregion

        // 20200904 Add Sta (a)
        #region 関数
        private void FieldItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // Runs the refresh later on the UI dispatcher rather than inside the change
            // notification, so the field grid re-reads its rows after the collection change has
            // finished instead of while the collection is still raising its event.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                grdCtrlField.RefreshData();
            }));
        }
        private void ConditionItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // Same deferral for the condition grid. Null-row removal and re-insertion raise
            // several notifications in a row, and each one only queues a refresh instead of
            // rebuilding the grid immediately.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                grdCtrlExtract.RefreshData();
            }));
        }
        private void SortItems_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEventArgs)
        {
            // Sort-grid counterpart of the two handlers above; the queued RefreshData lets the
            // grid pick up null-row removals and additions made by the helpers.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                grdCtrlSort.RefreshData();
            }));
        }
        #endregion
        // 20200904 Add End (a)

        #region 初期化処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetFieldVariable(bool bIsAuto, string sFileName)
        {

            // InitializeComponent must run first: it creates beFile, txtTabSortHeader and the
            // grids that the rest of the constructor and all the handlers use.
            InitializeComponent();
            // The title comes from the window's resource key rather than a literal, so it follows
            // whatever resource set GetString reads.
            this.Title = this.GetString(Const.ResourceKeys.Window.Title);

            // The file name is only displayed; no other code here reads beFile back.
            this.beFile.Text = sFileName;
            // 設定可否
            this.CanSettings = !bIsAuto;
            // Sorting is offered only when the loaded file passes IsMLFileVersionAtLeast(3, MLV6).
            // The result feeds the CanSort dependency property and decides whether the sort tab
            // header is enabled or disabled. CanSettings, set just above as the inverse of
            // bIsAuto, later blocks OK through OkCommandCanExecute.
            this.CanSort = Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6);
            if (this.CanSort)
            {
                // The enable and disable helpers receive the same version pair as the check, so
                // the header's state tracks CanSort.
                Manager.App.SetUIComponentEnabled(this.txtTabSortHeader, 3, EnumMLFileFormat.MLV6);
            }
            else
            {
                Manager.App.SetUIComponentDisabled(this.txtTabSortHeader, 3, EnumMLFileFormat.MLV6);
            }

            // Picks the help topic from the running application type. For any other type, HelpId
            // keeps whatever the base window already holds, and btnHelp_Click passes it to
            // ShowHelp unchanged.
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_Input_SetFieldVariable";
                    break;
                case EnumApplicationType.MLSort:
                    this.HelpId = "MLSort_Dialog_Input_SetFieldVariable";
                    break;
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_Data_SetFieldVariable";
                    break;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// データ
        /// </summary>
        private VariableFileSettings MyData
        {
            get
            {
                // Uses an as-cast, so a DataContext of any other type, or none, yields null.
                // DataContextChanged and the null-row helpers check for that. The grid and command
                // handlers that reach MyData.VariableFieldSettings directly rely on the data
                // already being set.
                return this.DataContext as VariableFileSettings;
            }
        }

        /// <summary>
        /// 比較タイプ一覧
        /// </summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> ConditionTypeItems
        {
            get
            {
                // A direct cast; because the property is registered for this list type, it returns
                // either the stored list or the null default.
                return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(ConditionTypeItemsProperty);
            }
            set
            {
                SetValue(ConditionTypeItemsProperty, value);
            }
        }

        /// <summary>
        /// 比較文字列一覧
        /// </summary>
        private List<string> CompareTypeStringItems
        {
            get
            {
                // The as-cast returns null while the property still holds its null default, and
                // ShownEditor then assigns that null as the combo's ItemsSource.
                return GetValue(CompareTypeStringItemsProperty) as List<string>;
            }
            set
            {
                SetValue(CompareTypeStringItemsProperty, value);
            }
        }

        /// <summary>
        /// データ文字列一覧
        /// </summary>
        private List<string> DataTypeStringItems
        {
            get
            {
                return GetValue(DataTypeStringItemsProperty) as List<string>;
            }
            set
            {
                SetValue(DataTypeStringItemsProperty, value);
            }
        }

        /// <summary>
        /// 入力名称一覧
        /// </summary>
        private List<ComboBoxContent> InputNameStringItems
        {
            get
            {
                // Shared by the input-name combo boxes of both the condition grid and the sort
                // grid. ChangeInputItemNameItemsOfExtract and ChangeInputItemNameItemsOfSort each
                // replace it, so the list shown in either grid is whichever of the two ran last.
                return GetValue(InputNameStringItemsProperty) as List<ComboBoxContent>;
            }
            set
            {
                SetValue(InputNameStringItemsProperty, value);
            }
        }

        /// <summary>
        /// ソート文字列一覧
        /// </summary>
        private List<string> SortOrderTypeStringItems
        {
            get
            {
                // Reads the property registered as SortOdrderType; XAML bindings must use that
                // registered name, not this wrapper's name.
                return GetValue(SortOdrderTypeProperty) as List<string>;
            }
            set
            {
                SetValue(SortOdrderTypeProperty, value);
            }
        }

        /// <summary>
        /// 設定可否(使用不可状題の追加。印刷中でも押すと警告になるのが不自然なのでソフト的に封止)
        /// </summary>
        private bool CanSettings
        {
            get
            {
                // The unboxing cast never meets null because the property's metadata default is
                // false; OkCommandCanExecute reads this value to allow or block OK.
                return (bool)GetValue(CanSettingsProperty);
            }
            set
            {
                SetValue(CanSettingsProperty, value);
            }
        }

        /// <summary>
        /// ソート処理が可能かどうか
        /// </summary>
        private bool CanSort
        {
            get
            {
                // Holds the version check made in the constructor; nothing else in this code
                // changes it afterwards.
                return (bool)GetValue(CanSortProperty);
            }
            set
            {
                SetValue(CanSortProperty, value);
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns>trueは警告 falseは正常</returns>
        private bool ShowMessageBox()
        {
            // The try/finally ensures that every exit, including the early returns after a
            // warning, puts back the condition null row removed below, so the grid keeps its entry
            // row. The sort call only adds a row when none is present.
            try
            {
                // 項目情報から不正項目を検索する
                VariableFieldItem oInvalidFieldItem = null;
                // These initial values are overwritten by the out parameters; Library decides
                // which item and reason, if any, are reported.
                EnumInvalidVariableFieldItem eInvalidReson = EnumInvalidVariableFieldItem.NullObject;
                // Field items are checked first, and any failure returns at once, so condition
                // problems are reported only once the field list passes.
                if (Library.IsInvalidSettingOfVariableFieldItems(this.MyData, out eInvalidReson, out oInvalidFieldItem))
                {
                    // 警告を表示し、メソッドを抜ける
                    MessageBoxBase.ShowWarnningLevelMessage(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidVariableFieldItem), eInvalidReson));
                    // 不正項目またはNULLのセルへカーソルを持って行くため、特定する
                    // 範囲外入力
                    if (eInvalidReson == EnumInvalidVariableFieldItem.OutOfRangeOnFieldNumber)
                    {
                        // Only the out-of-range field-number reason moves the cursor; other
                        // reasons just show the warning. Focus goes to the view first, then
                        // SetGridFocus selects the bad row. Only if that succeeds is the
                        // field-number column focused and its editor opened.
                        if (oInvalidFieldItem != null && oInvalidFieldItem is VariableFieldItem)
                        {
                            // グリッドコントロールに移動しないとペーストできないので先に移動する
                            Keyboard.Focus(this.grdViewField);

                            // 指定されたオブジェクトの指定された列へカーソルを移動する
                            if (this.grdViewField.SetGridFocus(oInvalidFieldItem))
                            {
                                this.grdViewField.FocusedColumn = this.clmFldFieldNumber;
                                this.grdViewField.ShowEditor();
                            }
                        }
                    }
                    // True tells OkCommandExecuted to keep the dialog open; the finally block
                    // still runs before the value is returned.
                    return true;
                }

                // 抽出処理の指定が「すべて」以外ならば
                if (this.MyData.VariableFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All)
                {
                    // null行を除去した抽出条件で不正項目を検索する
                    DeleteNullRowFromConditionItems();

                    // The null row was just removed, so Library sees only real conditions.
                    // Conditions are validated only when TargetSelection is not All.
                    ConditionItem oInvalidConditionItem = null;
                    EnumInvalidConditionItem eConditionInvalidReson = EnumInvalidConditionItem.NullObject;
                    if (Library.IsInvalidSettingOfVariableConditionItems(this.MyData, out eConditionInvalidReson, out oInvalidConditionItem))
                    {
                        // 警告を表示し、メソッドを抜ける
                        MessageBoxBase.ShowWarnningLevelMessage(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInvalidConditionItem), eConditionInvalidReson));
                        // 不正項目またはNULLのセルへカーソルを持って行くため、特定する
                        // 入力項目不正
                        if (eConditionInvalidReson == EnumInvalidConditionItem.InvalidInputItem)
                        {
                            // As with fields, only the invalid-input-item reason moves the cursor,
                            // here to the input item name column of the offending condition.
                            if (oInvalidConditionItem != null && oInvalidConditionItem is ConditionItem)
                            {
                                // グリッドコントロールに移動しないとペーストできないので先に移動する
                                Keyboard.Focus(this.grdViewExtract);

                                // 指定されたオブジェクトの指定された列へカーソルを移動する
                                if (this.grdViewExtract.SetGridFocus(oInvalidConditionItem))
                                {
                                    this.grdViewExtract.FocusedColumn = this.clmExtInputItemName;
                                    this.grdViewExtract.ShowEditor();
                                }
                            }
                        }
                        // Returns true; the finally block restores the condition null row that was
                        // removed for this check.
                        return true;
                    }
                }
            }
            finally
            {
                // グリッドのnull行を追加
                AddNullRowToConditionItems();
                AddNullRowToSortItems();
            }
            // False means no warning was shown and OK may proceed.
            return false;
        }

        /// <summary>
        /// 抽出条件にnull行を追加します。
        /// </summary>
        private bool AddNullRowToConditionItems()
        {
            // データがあり、null行が存在せず、かつ最大数未満の場合
            if (this.MyData != null && this.MyData.VariableFieldSettings != null
                && this.MyData.VariableFieldSettings.ConditionItems != null
                && !this.MyData.VariableFieldSettings.ConditionItems.Contains(null)
                && this.MyData.VariableFieldSettings.ConditionItems.Count < Manager.Input.MaxConditionItem)
            {
                // null行を末尾に追加する
                this.MyData.VariableFieldSettings.ConditionItems.Add(null);
                // True reports that a null row was appended. Example with a maximum of 10: nine
                // real conditions give Count 9 < 10, so a tenth, null row is added. With ten real
                // conditions the list is full and no entry row appears.
                return true;
            }
            // False when data is missing, a null row already exists or the list is full; every
            // caller in this file ignores the result.
            return false;
        }

        /// <summary>
        /// 抽出条件のnull行を削除します。
        /// </summary>
        private bool DeleteNullRowFromConditionItems()
        {
            // データが存在し、null行がある場合
            return this.MyData != null && this.MyData.VariableFieldSettings != null
                && this.MyData.VariableFieldSettings.ConditionItems != null
                && this.MyData.VariableFieldSettings.ConditionItems.Contains(null)
                // null行を削除する
                && this.MyData.VariableFieldSettings.ConditionItems.Remove(null);
        }

        /// <summary>
        /// 抽出条件の入力項目名称コンボボックスの項目を変更します。
        /// </summary>
        private void ChangeInputItemNameItemsOfExtract()
        {
            // Resets the list first, then replaces it with the fields whose CanExtract is true,
            // each paired as ObjectID value and InputItemName text. A query expression never
            // yields null, so the filtered list always replaces the empty one.
            this.InputNameStringItems = new List<ComboBoxContent>();
            IEnumerable<ComboBoxContent> oInputNameStringItems = from oLinqItem in this.MyData.VariableFieldSettings.FieldItems
                                                                 where oLinqItem.CanExtract
                                                                 select new ComboBoxContent(oLinqItem.ObjectID, oLinqItem.InputItemName);
            if (oInputNameStringItems != null)
            {
                // ToList takes a snapshot, so later changes to FieldItems or to CanExtract do not
                // reach the combo box until this method runs again.
                this.InputNameStringItems = oInputNameStringItems.ToList();
            }
        }

        /// <summary>
        /// ソートリストにnull行を追加します。
        /// </summary>
        private bool AddNullRowToSortItems()
        {
            // データがあり、null行が存在せず、かつ最大数未満の場合
            if (this.MyData != null && this.MyData.VariableFieldSettings != null
                && this.MyData.VariableFieldSettings.SortItems != null
                && !this.MyData.VariableFieldSettings.SortItems.Contains(null)
                && this.MyData.VariableFieldSettings.SortItems.Count < Manager.Input.MaxSortItem)
            {
                // null行を末尾に追加する
                this.MyData.VariableFieldSettings.SortItems.Add(null);
                // Same rule as the condition helper, bounded by Manager.Input.MaxSortItem instead,
                // and likewise refusing a second null row.
                return true;
            }
            return false;
        }

        /// <summary>
        /// ソートリストのnull行を削除します。
        /// </summary>
        private bool DeleteNullRowFromSortItems()
        {
            // データが存在し、null行がある場合
            return this.MyData != null && this.MyData.VariableFieldSettings != null
                && this.MyData.VariableFieldSettings.SortItems != null
                && this.MyData.VariableFieldSettings.SortItems.Contains(null)
                // null行を削除する
                && this.MyData.VariableFieldSettings.SortItems.Remove(null);
        }

        /// <summary>
        /// ソートリストの入力項目名称コンボボックスの項目を変更します。
        /// </summary>
        private void ChangeInputItemNameItemsOfSort()
        {
            // Mirror of the extract version, but it filters on CanSortSetting. It overwrites the
            // same InputNameStringItems that the condition grid's editor shows.
            this.InputNameStringItems = new List<ComboBoxContent>();
            IEnumerable<ComboBoxContent> oInputNameStringItems = from oLinqItem in this.MyData.VariableFieldSettings.FieldItems
                                                                 where oLinqItem.CanSortSetting
                                                                 select new ComboBoxContent(oLinqItem.ObjectID, oLinqItem.InputItemName);

            if (oInputNameStringItems != null)
            {
                this.InputNameStringItems = oInputNameStringItems.ToList();
            }
        }

        /// <summary>
        /// 文字列「ヘッダ」「行」を取得します。
        /// </summary>
        /// <param name="bIsRow">文字列判別の入力。</param>
        /// <returns>「ヘッダ」「行」の文字列。</returns>
        private string GetStringIsRowContent(bool bIsRow)
        {
            // Returns the localised Header text for false and the Row text for true. The
            // field-list sort uses these strings as keys, so header/row order follows the text of
            // the current resources, not the boolean.
            string sIsRowString = string.Empty;
            if (!bIsRow)
            {
                sIsRowString = this.GetString(Const.ResourceKeys.IsRowString.Header);
            }
            else
            {
                sIsRowString = this.GetString(Const.ResourceKeys.IsRowString.Row);
            }
            return sIsRowString;
        }
        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes any open popup of the bar manager, such as a context menu, so it does not
            // stay open while rows change. Every Executed command handler below calls this first.
            dxbManager.CloseAllPopups();
        }

        #endregion

        #region イベントハンドラー
        /// <summary>
        /// Windowの初期化。
        /// </summary>
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Prepares a newly assigned data object: it fills in missing settings and a missing
            // field list, then refreshes each field's derived flags. The finally block adds the
            // entry null rows, and it also runs after the null-data return, where both helpers do
            // nothing.
            try
            {
                if (this.MyData == null)
                {
                    return;
                }

                // 追加修正 Sta (m)
                if (this.MyData.VariableFieldSettings == null)
                {
                    // A new empty settings object lets the grids bind even when the data carries
                    // no variable-field settings.
                    this.MyData.VariableFieldSettings = new VariableFieldSettings();
                }

                if (this.MyData.VariableFieldSettings.FieldItems == null)
                {
                    this.MyData.VariableFieldSettings.FieldItems = new ArrayOfVariableFieldItem();
                }

                // 入力項目リストの抽出可否を設定
                if (this.MyData.VariableFieldSettings.FieldItems != null)
                {
                    // Each non-null field gets CanExtract from the header and line item counts and
                    // CanSortSetting from the current sort items. These flags decide which names
                    // the condition and sort combo boxes can list.
                    for (int i = 0; i < this.MyData.VariableFieldSettings.FieldItems.Count; i++)
                    {
                        VariableFieldItem oFieldItem = this.MyData.VariableFieldSettings.FieldItems[i];
                        if (oFieldItem != null)
                        {
                            Library.RefreshCanExtractOfVariableFieldItem(
                                this.MyData.HeaderItemCount,
                                this.MyData.LineItemCount,
                                oFieldItem);
                            Library.RefreshCanSortSettingOfVariableFieldItem(
                                 this.MyData.VariableFieldSettings.SortItems,
                                oFieldItem);
                        }
                    }
                }
                // 入力項目リストの抽出情報を設定
                // 追加修正 End (m)
                Library.RefreshIsExtractOfVariableFieldItems(
                    this.MyData.VariableFieldSettings.TargetSelection,
                    this.MyData.VariableFieldSettings.ConditionItems,
                    this.MyData.VariableFieldSettings.FieldItems);
            }
            finally
            {
                // グリッドのnull行を追加
                AddNullRowToConditionItems();
                AddNullRowToSortItems();
            }
        }

        // 入力項目リスト
        /// <summary>
        /// グリッド[入力項目リスト]のテキストボックスまたはコンボボックスの編集が始まる前に実行されます。
        /// </summary>
        private void grdViewField_ShownEditor(object sender, EditorEventArgs e)
        {
            // Only the spin editor of the field-number column is adjusted. The upper bound is
            // HeaderItemCount for header items (IsRow false) and LineItemCount for row items, the
            // lower bound is 0, and empty input is refused. With HeaderItemCount 5, a header item
            // accepts 0 to 5.
            if (e.Column.Name == "clmFldFieldNumber"
                && e.Row is VariableFieldItem
                && e.Editor is SpinEditBase)
            {
                VariableFieldItem row = e.Row as VariableFieldItem;

                long lItemCount = 0;
                if (!row.IsRow)
                {
                    lItemCount = this.MyData.HeaderItemCount;
                }
                else
                {
                    lItemCount = this.MyData.LineItemCount;
                }
                (e.Editor as SpinEditBase).MaxValue = lItemCount;
                (e.Editor as SpinEditBase).MinValue = 0;
                (e.Editor as SpinEditBase).AllowNullInput = false;
            }
        }

        /// <summary>
        /// グリッド[入力項目リスト]のフィールド番号セルの値が変更される直前に実行されます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdViewField_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // 列がフィールド番号列で、行がない場合何もしない
            if (e.Column != this.clmFldFieldNumber || e.Row == null || !(e.Row is VariableFieldItem))
            {
                // Any other column, a missing row or a row of another type is ignored.
                return;
            }

            // 前後の値が同じ場合は変更がないとみなし処理しない
            if (e.OldValue != e.Value)
            {
                // The != above compares object references, so two boxed copies of the same number
                // pass it. These Equals checks, tried from whichever side is not null, then treat
                // equal values as no change. Example: an old boxed 3 and a new boxed 3 are
                // different objects, but Equals returns true, so the method returns.
                if (e.OldValue != null
                    && e.OldValue.Equals(e.Value))
                {
                    return;
                }

                if (e.Value != null
                    && e.Value.Equals(e.OldValue))
                {
                    return;
                }

                // PostEditor pushes the editor value into the row before RefreshData re-reads all
                // rows, so dependent cells and buttons see the new field number while the editor
                // is still open.
                this.grdViewField.PostEditor();

                // チェック用ボタンがすぐさま活性に切り替わるようここで明示的にデータバインドする
                this.grdCtrlField.RefreshData();
            }
        }

        /// <summary>
        /// グリッド[入力項目リスト]のフィールド番号セルの値が変更された後に実行されます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdViewField_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The finally block restores both null rows whichever branch returns, matching the
            // removals made below.
            try
            {
                // 列がフィールド番号列で、行がない場合何もしない
                if (e.Column != this.clmFldFieldNumber || e.Row == null || !(e.Row is VariableFieldItem))
                {
                    return;
                }

                // 前後の値が同じ場合は変更がないとみなし処理しない
                if (e.OldValue != e.Value)
                {
                    // Same boxed-value no-change test as in CellValueChanging.
                    if (e.OldValue != null
                        && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }

                    if (e.Value != null
                        && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    // イベント引数から項目情報を抽出
                    VariableFieldItem oFieldItem = e.Row as VariableFieldItem;

                    // The field number changed, so this row's CanExtract is recomputed from the
                    // header and line counts first. The condition name list is then rebuilt from
                    // the new flags. Both null rows are removed before Library recomputes
                    // IsExtract and CanSortSetting, so it works over real items only.
                    Library.RefreshCanExtractOfVariableFieldItem(
                        this.MyData.HeaderItemCount,
                        this.MyData.LineItemCount,
                        oFieldItem);
                    // 抽出条件の入力項目名称コンボボックスの項目を変更
                    ChangeInputItemNameItemsOfExtract();
                    DeleteNullRowFromConditionItems();
                    Library.RefreshIsExtractOfVariableFieldItems(
                        this.MyData.VariableFieldSettings.TargetSelection,
                        this.MyData.VariableFieldSettings.ConditionItems,
                        this.MyData.VariableFieldSettings.FieldItems);
                    DeleteNullRowFromSortItems();
                    Library.RefreshCanSortSettingOfVariableFieldItems(
                         this.MyData.VariableFieldSettings.SortItems,
                        this.MyData.VariableFieldSettings.FieldItems);
                }
            }
            finally
            {
                // グリッドのnull行を追加
                AddNullRowToConditionItems();
                AddNullRowToSortItems();
            }
        }

        /// <summary>
        /// グリッド[入力項目リスト]の非バインド列のデータが指定された場合に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCustomUnboundColumnData イベントの情報。</param>
        private void grdCtrlFieldCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // GetRowByListIndex maps the data-source index to the row object; the as-cast gives
            // null for an entry that is not a VariableFieldItem, and the field-number branches
            // test for that.
            VariableFieldItem oFieldItem = this.grdCtrlField.GetRowByListIndex(e.ListSourceRowIndex)
                as VariableFieldItem;

            #region ヘッダ、行

            // Input order is shown as stored; it is also the key that OK uses to restore the field
            // order after any grid sort.
            if (e.Column.Name == "clmFldInputOder" && e.IsGetData)
            {
                // 入力順(データバインド)
                e.Value = oFieldItem.InputOrder;
            }
            else if (e.Column.Name == "clmFldFieldNumber" && e.IsGetData)
            {
                // フィールド番号取得
                if (oFieldItem == null)
                {
                    // A missing row shows an empty cell and stops here.
                    e.Value = null;
                    return;
                }
                e.Value = oFieldItem.FieldNumber;
            }
            else if (e.Column.Name == "clmFldFieldNumber" && e.IsSetData)
            {
                // フィールド番号設定
                if (oFieldItem != null)
                {
                    int iValue;
                    // TryParse leaves iValue at 0 when the text is not a whole number, so for
                    // example "abc" stores field number 0. That is also the minimum the spin
                    // editor allows.
                    Int32.TryParse(e.Value.ToString(), out iValue);
                    oFieldItem.FieldNumber = iValue;
                }
            }
            else if (e.Column.Name == "clmFldRange" && e.IsGetData)
            {
                // 設定範囲の表示(データ無し)
                if (oFieldItem == null)
                {
                    e.Value = null;
                }

                // The range text is formatted from the SettingRange.Format resource with 0 and the
                // header or line item count, the same bounds grdViewField_ShownEditor gives the
                // spin editor. With LineItemCount 12, a row item shows the range 0 to 12.
                long lItemCount = 0;
                if (!oFieldItem.IsRow)
                {
                    lItemCount = this.MyData.HeaderItemCount;
                }
                else
                {
                    lItemCount = this.MyData.LineItemCount;
                }
                e.Value = this.GetString("SettingRange.Format", 0, lItemCount);
            }

            #endregion
        }

        /// <summary>
        /// ソート状態がリクエストされた場合に実行されます。
        /// </summary>
        private void grdViewFieldRequestSort(
            EnumSortOrder eOldSortOrder,
            MlGridColumn oOldSortedColumn,
            EnumSortOrder eNewSortOrder,
            MlGridColumn oNewSortedColumn)
        {
            // 入力項目リストを指定されたソート状態でソートします。
            string sErrorMessage = string.Empty;
            // bResult stays true when the column matches no branch, so no warning is shown.
            bool bResult = true;

            // For each sortable column, the column's own MlSortOrder, not the eNewSortOrder
            // argument, picks the branch. None reorders ascending by that column's key, Descending
            // reorders descending, and any other state leaves the list as it is.
            if (oNewSortedColumn.Name == "clmFldInputOder")
            {
                // 入力順

                // ソートなしの場合
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // ToList materialises the ordered copy before FieldItems.Sort rearranges the
                    // collection, so the query is not still reading the list it is reordering.
                    // Sort reports failure through its bool and message.
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.InputOrder
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.InputOrder descending
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == "clmFldIsExtract")
            {
                // 抽出
                // ソートなしの場合
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // Booleans order false before true, so the None state puts non-extracted
                    // fields first.
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.IsExtract
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.IsExtract descending
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == "clmFldIsRow")
            {
                // ヘッダ/行
                // ソートなしの場合
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // Orders by the localised Header/Row text from GetStringIsRowContent rather
                    // than by the raw flag.
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby GetStringIsRowContent(oSortItem.IsRow)
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby GetStringIsRowContent(oSortItem.IsRow) descending
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
            }
            else if (oNewSortedColumn.Name == "clmFldInputItemName")
            {
                // 入力項目名
                // ソートなしの場合
                if (oNewSortedColumn.MlSortOrder == EnumSortOrder.None)
                {
                    // Orders by InputItemName with LINQ's default string ordering.
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.InputItemName
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
                else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                {
                    var oLinqSortItem = from oSortItem in this.MyData.VariableFieldSettings.FieldItems
                                        orderby oSortItem.InputItemName descending
                                        select oSortItem;
                    bResult = this.MyData.VariableFieldSettings.FieldItems.Sort(oLinqSortItem.ToList(), out sErrorMessage);
                }
            }

            // Any failed Sort shows its message as a warning.
            if (!bResult)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
            }
        }

        // 抽出条件一覧
        /// <summary>
        /// グリッド[抽出]の編集フォームが表示される前に実行されます。
        /// </summary>
        private void grdViewExtractShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // On the entry null row, the comparison type, comparison data and data type cells
            // cannot be opened, so the first value entered there must be the input item name.
            if (e.Row == null)
            {
                if (e.Column.Name == "clmExtCompareType"
                    || e.Column.Name == "clmExtCompareData"
                    || e.Column.Name == this.clmExtDataType.Name)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // On a real row, the same three cells stay locked until ObjectID is set. An empty
                // string counts as unset, which covers the typed-name path that stores an empty ID
                // when no field matches.
                if (e.Column.Name == "clmExtCompareType" ||
                    e.Column.Name == "clmExtCompareData" ||
                    e.Column.Name == this.clmExtDataType.Name)
                {
                    if (string.IsNullOrEmpty((e.Row as ConditionItem).ObjectID))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[抽出]のテキストボックスまたはコンボボックスの編集が始まる前に実行されます。
        /// </summary>
        private void grdViewExtract_ShownEditor(object sender, EditorEventArgs e)
        {
            // ItemsSource is assigned each time an editor opens, so the combo shows the current
            // contents of the backing list. For the input name this is the shared
            // InputNameStringItems, whose entries carry the ObjectID used by the unbound set
            // handler.
            if (e.Column.Name == "clmExtInputItemName")
            {
                // 入力項目名予測コンボボックス(一覧にない文字入力防止)
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.InputNameStringItems;
                }
            }
            else if (e.Column.Name == "clmExtCompareType")
            {
                // 変数比較タイプ (<=,=,>=等)
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.CompareTypeStringItems;
                }
            }
            else if (e.Column.Name == this.clmExtDataType.Name)
            {
                // タイプ(回数、時刻、日付)
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.DataTypeStringItems;
                }
            }
        }

        /// <summary>
        /// グリッド[抽出]のセルの値が変更される直前に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCellValueChanging イベントの情報。</param>
        private void grdViewExtract_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // 画面の起動が終わるまでは、抽出条件の入力項目またはNULLのセルへカーソルを移動しないように
            // 行削除時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (this.IsLoaded)
            {
                // null行を選択して、値が入力された場合
                if (e.OldValue == null && e.Value != null && e.Row == null
                    && this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem 
                    && grdViewExtract.FocusedRowHandle >= this.grdCtrlExtract.VisibleRowCount - 1)
                {
                    // 入力された行の次の行を作成
                    if (this.grdCtrlExtract.VisibleRowCount < Manager.Input.MaxConditionItem)
                    {
                        // Entering a value in the entry row at the bottom turns it into data.
                        // Below the maximum, a new ConditionItem is inserted just before the null
                        // row at index Count - 1, so [a, b, null] becomes [a, b, new, null].
                        this.MyData.VariableFieldSettings.ConditionItems.Insert(
                            this.MyData.VariableFieldSettings.ConditionItems.Count - 1,
                            new ConditionItem());
                        // VisibleRowCount - 2 addresses the row above the last one; once the grid
                        // lists four rows, that is the new item at index 2.
                        grdViewExtract.ClearSelection();
                        grdViewExtract.SelectRow(this.grdCtrlExtract.VisibleRowCount - 2);
                    }
                    else
                    {
                        // At the maximum there is no room for both a new row and an entry row. The
                        // null row is swapped for a real item at the end and the last row is
                        // selected. No new null row follows, because AddNullRowToConditionItems
                        // refuses a full list.
                        if (this.MyData.VariableFieldSettings.ConditionItems.Contains(null))
                        {
                            this.MyData.VariableFieldSettings.ConditionItems.Remove(null);
                            this.MyData.VariableFieldSettings.ConditionItems.Add(new ConditionItem());
                            grdViewExtract.ClearSelection();
                            grdViewExtract.SelectRow(this.grdCtrlExtract.VisibleRowCount - 1);
                        }
                    }
                }

                // 列が「入力項目名」「比較タイプ」かつ、null行でない場合のみ処理を行う
                if ((e.Column == this.clmExtInputItemName || e.Column == this.clmExtCompareType)
                    && e.Row != null && e.Row is ConditionItem)
                {
                    // 前後の値が同じ場合は変更がないとみなし処理しない
                    if (e.OldValue != e.Value)
                    {
                        // Same boxed-value no-change test as the field grid; only the input item
                        // name and comparison type columns post and refresh here.
                        if (e.OldValue != null
                            && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null
                            && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        // PostEditor commits the pending value into the row before RefreshData, so
                        // buttons bound to the row state react while the editor is still open.
                        this.grdViewExtract.PostEditor();

                        // チェック用ボタンがすぐさま活性に切り替わるようここで明示的にデータバインドする
                        this.grdCtrlExtract.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[抽出]のセルの値が変更された後に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCellValueChanged イベントの情報。</param>
        private void grdViewExtract_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The finally block re-adds the condition null row even before the dialog is loaded,
            // or when the column is not one that triggers the refresh; the add helper does nothing
            // when a null row is already present.
            try
            {
                if (this.IsLoaded)
                {

                    // 列が「入力項目名」「比較タイプ」かつ、null行でない場合のみ処理を行う
                    if ((e.Column == this.clmExtInputItemName || e.Column == this.clmExtCompareType)
                        && e.Row != null && e.Row is ConditionItem)
                    {
                        // 前後の値が同じ場合は変更がないとみなし処理しない
                        if (e.OldValue != e.Value)
                        {
                            if (e.OldValue != null
                                && e.OldValue.Equals(e.Value))
                            {
                                return;
                            }

                            if (e.Value != null
                                && e.Value.Equals(e.OldValue))
                            {
                                return;
                            }

                            // The entry row is removed before IsExtract is recomputed, so Library
                            // receives only real conditions.
                            DeleteNullRowFromConditionItems();
                            Library.RefreshIsExtractOfVariableFieldItems(
                                this.MyData.VariableFieldSettings.TargetSelection,
                                this.MyData.VariableFieldSettings.ConditionItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                    }
                }
            }
            finally
            {
                AddNullRowToConditionItems();
            }
        }

        /// <summary>
        /// グリッド[抽出]のプレビューキーダウンイベント
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">プレビューキーダウンイベントの情報。</param>
        void grdViewExtract_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete with no open editor routes DeleteCommand with the grid as both parameter and
            // target, then marks the key handled so the grid does not process it too. While an
            // editor is open, the key is left to the editor.
            if (e.Key == Key.Delete)
            {
                // 編集中の場合は削除しない
                if (this.grdViewExtract.ActiveEditor != null)
                {
                    return;
                }

                DeleteCommand.Execute(this.grdCtrlExtract, this.grdCtrlExtract);
                e.Handled = true;
                return;

            }
            else if (e.Key == Key.Return)
            {
                // 最終列、最終行でない場合に行移動するようにしている
                MlTableView oSender = sender as MlTableView;
                if (oSender != null)
                {
                    // Enter advances only from the last visible column. With four rows and focused
                    // handle 2, 4 != 3, so row 3 is selected; on handle 3 nothing happens. The key
                    // is not marked handled, so the grid's own Enter handling still runs.
                    if (oSender.VisibleColumns.Last() == oSender.Grid.CurrentColumn)
                    {
                        if (oSender.Grid.VisibleRowCount != oSender.FocusedRowHandle + 1)
                        {
                            // 次行を選択する
                            this.grdViewExtract.ClearSelection();
                            this.grdViewExtract.SelectRow(oSender.FocusedRowHandle + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[抽出]の非バインド列のデータが指定された場合に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCustomUnboundColumnData イベントの情報。</param>
        private void grdCtrlExtractCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // A null result marks the entry null row, which every branch below treats as empty
            // except the number column.
            ConditionItem oConditionItem = this.grdCtrlExtract.GetRowByListIndex(e.ListSourceRowIndex)
                as ConditionItem;

            #region No.

            // Numbers follow the visible index, which is 0-based, hence the + 1, so the column
            // counts 1, 2, 3 from the top in display order; the null row shows an asterisk
            // instead.
            if (e.Column.Name == "clmExtListNumber" && e.IsGetData)
            {
                // No.
                if (oConditionItem != null)
                {
                    // null行出ない場合
                    e.Value = this.grdCtrlExtract.GetRowVisibleIndexByHandle(
                        this.grdCtrlExtract.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    // null行の場合
                    e.Value = "*";
                }
            }

            #endregion
            #region 入力項目名称

            else if (e.Column.Name == "clmExtInputItemName" && e.IsGetData)
            {
                // 入力項目名称(ID→入力項目名称) 取得
                if (oConditionItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    // The cell shows the name looked up from the stored ObjectID through
                    // Manager.Input.
                    e.Value = Manager.Input.GetInputItemName(oConditionItem.ObjectID);
                }
            }
            else if (e.Column.Name == "clmExtInputItemName" && e.IsSetData)
            {
                // 入力項目名称(ID→入力項目名称) 設定
                if (oConditionItem != null)
                {
                    // When the combo editor is active, the selected ComboBoxContent's value
                    // becomes the ObjectID; a cleared selection stores null.
                    if (this.grdViewExtract.ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit)
                    {
                        DevExpress.Xpf.Editors.ComboBoxEdit oInputItemNameCombo
                            = this.grdViewExtract.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                        if (oInputItemNameCombo.SelectedIndex >= 0
                            && oInputItemNameCombo.SelectedItem is ComboBoxContent)
                        {
                            ComboBoxContent oContents
                                = oInputItemNameCombo.SelectedItem as ComboBoxContent;
                            oConditionItem.ObjectID = oContents.GetValue() as string;
                        }
                        else
                        {
                            oConditionItem.ObjectID = null;
                        }

                        // The null row is removed around the IsExtract refresh and restored in
                        // finally, the same pattern as the cell-changed handlers.
                        try
                        {
                            DeleteNullRowFromConditionItems();
                            Library.RefreshIsExtractOfVariableFieldItems(
                                this.MyData.VariableFieldSettings.TargetSelection,
                                this.MyData.VariableFieldSettings.ConditionItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                        finally
                        {
                            AddNullRowToConditionItems();
                        }
                    }
                    else
                    {
                        string sInputName = string.Empty;
                        // Without the combo editor, the text is matched exactly against each
                        // field's InputItemName. The last matching field's ObjectID wins. No match
                        // stores an empty string, which keeps the other cells of the row locked.
                        if (this.MyData.VariableFieldSettings.FieldItems.Count > 0)
                        {
                            foreach (VariableFieldItem oItems in this.MyData.VariableFieldSettings.FieldItems)
                            {
                                if (!string.IsNullOrEmpty(oItems.InputItemName) &&
                                    !string.IsNullOrEmpty(e.Value.ToString()) &&
                                    oItems.InputItemName.Equals(e.Value.ToString()))
                                {
                                    sInputName = oItems.ObjectID;
                                }
                            }
                        }
                        oConditionItem.ObjectID = sInputName;
                        try
                        {
                            DeleteNullRowFromConditionItems();
                            Library.RefreshIsExtractOfVariableFieldItems(
                                this.MyData.VariableFieldSettings.TargetSelection,
                                this.MyData.VariableFieldSettings.ConditionItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                        finally
                        {
                            AddNullRowToConditionItems();
                        }
                    }
                }
            }

            #endregion

            #region 比較タイプ

            else if (e.Column.Name == "clmExtCompareType" && e.IsGetData)
            {
                // 比較タイプ 取得
                if (oConditionItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    // The comparison type stays blank until an input item is chosen, matching the
                    // editor lock in grdViewExtractShowingEditor.
                    if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                    {
                        e.Value = null;
                        return;
                    }
                    // Converts the stored EnumRelationalOperator into its display string, the same
                    // text the set branch converts back through GetEnumValue.
                    e.Value = DisplayStringAttributeInput
                            .GetEnumDisplayString(
                                typeof(EnumRelationalOperator),
                                oConditionItem.CompareType);
                }
            }
            else if (e.Column.Name == "clmExtCompareType" && e.IsSetData)
            {
                // 比較タイプ 設定
                if (oConditionItem != null)
                {
                    // The chosen text is turned back into the enum by matching its display string
                    // through GetEnumValue.
                    oConditionItem.CompareType = (EnumRelationalOperator)DisplayStringAttributeInput
                        .GetEnumValue(
                                    typeof(EnumRelationalOperator),
                                    e.Value as string);
                }
            }

            #endregion

            #region 比較データ

            else if (e.Column.Name == "clmExtCompareData" && e.IsGetData)
            {
                // 比較データ 取得
                if (oConditionItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                    {
                        e.Value = null;
                        return;
                    }
                    // Comparison data is kept as the raw text entered; no conversion by DataType
                    // happens here.
                    e.Value = oConditionItem.CompareData;
                }
            }
            else if (e.Column.Name == "clmExtCompareData" && e.IsSetData)
            {
                // 比較データ 設定
                if (oConditionItem != null)
                {
                    oConditionItem.CompareData = (string)e.Value;
                }
            }

            #endregion

            #region データタイプ

            else if (e.Column.Name == this.clmExtDataType.Name && e.IsGetData)
            {
                // データタイプ 取得
                if (oConditionItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(oConditionItem.ObjectID))
                    {
                        e.Value = null;
                        return;
                    }
                    // Data type uses the EnumCaptureDataType display strings in both directions,
                    // like the comparison type.
                    e.Value = DisplayStringAttributeInput
                            .GetEnumDisplayString(
                                typeof(EnumCaptureDataType),
                                oConditionItem.DataType);
                }
            }
            else if (e.Column.Name == this.clmExtDataType.Name && e.IsSetData)
            {
                // データタイプ 設定
                if (oConditionItem != null)
                {
                    oConditionItem.DataType = (EnumCaptureDataType)DisplayStringAttributeInput
                        .GetEnumValue(
                                    typeof(EnumCaptureDataType),
                                    e.Value as string);
                }
            }

            #endregion
        }

        // 並び替え
        /// <summary>
        /// グリッドコントロールがロードされるときに実行します。
        /// </summary>
        private void grdViewSort_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// グリッド[並び替え]の編集フォームが表示される前に実行されます。
        /// </summary>
        private void grdViewSort_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Mirrors the condition grid: on the entry null row, the sort order and data type
            // cells stay closed, so an input item must be picked first.
            if (e.Row == null)
            {
                if (e.Column.Name == this.clmSrtSortOrder.Name
                    || e.Column.Name == this.clmSrtDataType.Name)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                if (e.Column.Name == this.clmSrtSortOrder.Name ||
                    e.Column.Name == this.clmSrtDataType.Name)
                {
                    // A real sort row keeps those cells locked while ObjectID is null or empty.
                    if (string.IsNullOrEmpty((e.Row as SortItem).ObjectID))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[並び替え]のテキストボックスまたはコンボボックスの編集が始まる前に実行されます。
        /// </summary>
        private void grdViewSort_ShownEditor(object sender, EditorEventArgs e)
        {
            // Editor lists are assigned as each editor opens. Input names come from the shared
            // InputNameStringItems, sort orders from the SortOdrderType property, and data types
            // from the same list the condition grid uses.
            if (e.Column.Name == this.clmSrtInputItemName.Name)
            {
                // 入力項目名予測コンボボックス(一覧にない文字入力防止)
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.InputNameStringItems;
                }
            }
            else if (e.Column.Name == this.clmSrtSortOrder.Name)
            {
                // 並び順
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.SortOrderTypeStringItems;
                }
            }
            else if (e.Column.Name == this.clmSrtDataType.Name)
            {
                // タイプ(回数、時刻、日付)
                DevExpress.Xpf.Editors.ComboBoxEdit oComboBox =
                    e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oComboBox != null)
                {
                    oComboBox.ItemsSource = this.DataTypeStringItems;
                }
            }
        }

        /// <summary>
        /// グリッド[並び替え]のセルの値が変更される直前に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCellValueChanging イベントの情報。</param>
        private void grdViewSort_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // 画面の起動が終わるまでは、並び替え条件の入力項目またはNULLのセルへカーソルを移動しないように
            // 行削除時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (this.IsLoaded)
            {
                // null行を選択して、値が入力された場合
                if (e.OldValue == null && e.Value != null && e.Row == null
                    && this.grdCtrlSort.ItemsSource is ArrayOfSortItem 
                    && grdViewSort.FocusedRowHandle >= this.grdCtrlSort.VisibleRowCount - 1)
                {
                    // 入力された行の次の行を作成
                    if (this.grdCtrlSort.VisibleRowCount < Manager.Input.MaxSortItem)
                    {
                        // Same entry-row conversion as the condition grid, bounded by MaxSortItem.
                        // Below the maximum, a new SortItem goes in just before the null row; at
                        // the maximum, the null row becomes a real item at the end.
                        this.MyData.VariableFieldSettings.SortItems.Insert(
                            this.MyData.VariableFieldSettings.SortItems.Count - 1,
                            new SortItem());
                        grdViewSort.ClearSelection();
                        grdViewSort.SelectRow(this.grdCtrlSort.VisibleRowCount - 2);
                    }
                    else
                    {
                        if (this.MyData.VariableFieldSettings.SortItems.Contains(null))
                        {
                            this.MyData.VariableFieldSettings.SortItems.Remove(null);
                            this.MyData.VariableFieldSettings.SortItems.Add(new SortItem());
                            grdViewSort.ClearSelection();
                            grdViewSort.SelectRow(this.grdCtrlSort.VisibleRowCount - 1);
                        }
                    }
                }

                // 列が「入力項目名」「並び順」かつ、null行でない場合のみ処理を行う
                if ((e.Column == this.clmSrtInputItemName || e.Column == this.clmSrtSortOrder)
                    && e.Row != null && e.Row is SortItem)
                {
                    // 前後の値が同じ場合は変更がないとみなし処理しない
                    if (e.OldValue != e.Value)
                    {
                        // Only input item name and sort order changes post and refresh; equal
                        // boxed values count as no change.
                        if (e.OldValue != null
                            && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null
                            && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        this.grdViewSort.PostEditor();
                        // チェック用ボタンがすぐさま活性に切り替わるようここで明示的にデータバインドする
                        this.grdCtrlSort.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[並び替え]のセルの値が変更された後に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCellValueChanged イベントの情報。</param>
        private void grdViewSort_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The finally block always restores the sort null row, even before the dialog is
            // loaded.
            try
            {
                if (this.IsLoaded)
                {
                    // 列が「入力項目名」「並び順」かつ、null行でない場合のみ処理を行う
                    if ((e.Column == this.clmSrtInputItemName || e.Column == this.clmSrtSortOrder)
                        && e.Row != null && e.Row is SortItem)
                    {
                        // 前後の値が同じ場合は変更がないとみなし処理しない
                        if (e.OldValue != e.Value)
                        {
                            if (e.OldValue != null
                                && e.OldValue.Equals(e.Value))
                            {
                                return;
                            }

                            if (e.Value != null
                                && e.Value.Equals(e.OldValue))
                            {
                                return;
                            }

                            // 並び替え条件の入力項目名称コンボボックスの項目を変更
                            ChangeInputItemNameItemsOfSort();
                            // Order matters: the name list rebuilt just above comes from
                            // CanSortSetting values as they stood before the recompute below. The
                            // null row is removed so Library receives only real sort items.
                            DeleteNullRowFromSortItems();
                            Library.RefreshCanSortSettingOfVariableFieldItems(
                                 this.MyData.VariableFieldSettings.SortItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                    }
                }
            }
            finally
            {
                AddNullRowToSortItems();
            }
        }

        /// <summary>
        /// グリッド[並び替え]のプレビューキーダウンイベント
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">プレビューキーダウンイベントの情報。</param>
        void grdViewSort_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete routes Sort_DeleteCommand to the sort grid unless an editor is open, and then
            // marks the key handled.
            if (e.Key == Key.Delete)
            {
                // 編集中の場合は削除しない
                if (this.grdViewSort.ActiveEditor != null)
                {
                    return;
                }

                Sort_DeleteCommand.Execute(this.grdCtrlSort, this.grdCtrlSort);
                e.Handled = true;
                return;

            }
            else if (e.Key == Key.Return)
            {
                // 最終列、最終行でない場合に行移動するようにしている
                MlTableView oSender = sender as MlTableView;
                if (oSender != null)
                {
                    // Enter on the last visible column moves selection to the next row unless the
                    // focused row is already the last; the key is left unhandled.
                    if (oSender.VisibleColumns.Last() == oSender.Grid.CurrentColumn)
                    {
                        if (oSender.Grid.VisibleRowCount != oSender.FocusedRowHandle + 1)
                        {
                            // 次行を選択する
                            this.grdViewSort.ClearSelection();
                            this.grdViewSort.SelectRow(oSender.FocusedRowHandle + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// グリッド[並び替え]の非バインド列のデータが指定された場合に実行されます。
        /// </summary>
        /// <param name="sender">イベントの発生源を表す、System.Object型の値。</param>
        /// <param name="e">グリッドコントロールのCustomUnboundColumnData イベントの情報。</param>
        private void grdCtrlSort_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Null marks the sort grid's entry row.
            SortItem oSortItem = this.grdCtrlSort.GetRowByListIndex(e.ListSourceRowIndex)
                as SortItem;

            #region No.

            // Numbering is the visible index plus one; the null row shows an asterisk.
            if (e.Column.Name == "clmSrtListNumber" && e.IsGetData)
            {
                // No.
                if (oSortItem != null)
                {
                    // null行出ない場合
                    e.Value = this.grdCtrlSort.GetRowVisibleIndexByHandle(
                        this.grdCtrlSort.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    // null行の場合
                    e.Value = "*";
                }
            }

            #endregion
            #region 入力項目名称

            else if (e.Column.Name == "clmSrtInputItemName" && e.IsGetData)
            {
                // 入力項目名称(ID→入力項目名称) 取得
                if (oSortItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    e.Value = Manager.Input.GetInputItemName(oSortItem.ObjectID);
                }
            }
            else if (e.Column.Name == "clmSrtInputItemName" && e.IsSetData)
            {
                // 入力項目名称(ID→入力項目名称) 設定
                if (oSortItem != null)
                {
                    // With the combo editor active, the selected entry's value becomes ObjectID,
                    // or null if nothing is selected. The CanSortSetting refresh runs with the
                    // null row removed and restored in finally.
                    if (this.grdViewSort.ActiveEditor is DevExpress.Xpf.Editors.ComboBoxEdit)
                    {
                        DevExpress.Xpf.Editors.ComboBoxEdit oInputItemNameCombo
                            = this.grdViewSort.ActiveEditor as DevExpress.Xpf.Editors.ComboBoxEdit;
                        if (oInputItemNameCombo.SelectedIndex >= 0
                            && oInputItemNameCombo.SelectedItem is ComboBoxContent)
                        {
                            ComboBoxContent oContents
                                = oInputItemNameCombo.SelectedItem as ComboBoxContent;
                            oSortItem.ObjectID = oContents.GetValue() as string;
                        }
                        else
                        {
                            oSortItem.ObjectID = null;
                        }

                        try
                        {
                            DeleteNullRowFromSortItems();
                            Library.RefreshCanSortSettingOfVariableFieldItems(
                                 this.MyData.VariableFieldSettings.SortItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                        finally
                        {
                            AddNullRowToSortItems();
                        }

                    }
                    else
                    {
                        // Without a combo editor, the typed text is matched exactly against field
                        // names. The last match supplies ObjectID, and no match stores an empty
                        // string, which keeps the order and type cells locked.
                        string sInputName = string.Empty;
                        if (this.MyData.VariableFieldSettings.FieldItems.Count > 0)
                        {
                            foreach (VariableFieldItem oItems in this.MyData.VariableFieldSettings.FieldItems)
                            {
                                if (!string.IsNullOrEmpty(oItems.InputItemName) &&
                                    !string.IsNullOrEmpty(e.Value.ToString()) &&
                                    oItems.InputItemName.Equals(e.Value.ToString()))
                                {
                                    sInputName = oItems.ObjectID;
                                }
                            }
                        }
                        oSortItem.ObjectID = sInputName;
                        try
                        {
                            DeleteNullRowFromSortItems();
                            Library.RefreshCanSortSettingOfVariableFieldItems(
                                 this.MyData.VariableFieldSettings.SortItems,
                                this.MyData.VariableFieldSettings.FieldItems);
                        }
                        finally
                        {
                            AddNullRowToSortItems();
                        }
                    }
                }
            }

            #endregion

            #region 並び順タイプ

            else if (e.Column.Name == "clmSrtSortOrder" && e.IsGetData)
            {
                // 並び順タイプ 取得
                if (oSortItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(oSortItem.ObjectID))
                    {
                        e.Value = null;
                        return;
                    }
                    // Sort order is shown through EnumSortOrderInput display strings and stays
                    // blank until an input item is chosen.
                    e.Value = DisplayStringAttributeInput
                            .GetEnumDisplayString(
                                typeof(EnumSortOrderInput),
                                oSortItem.SortOrderType);
                }
            }
            else if (e.Column.Name == "clmSrtSortOrder" && e.IsSetData)
            {
                // 並び順タイプ 設定
                if (oSortItem != null)
                {
                    // The chosen text is mapped back to EnumSortOrderInput by its display string.
                    oSortItem.SortOrderType = (EnumSortOrderInput)DisplayStringAttributeInput
                        .GetEnumValue(
                                    typeof(EnumSortOrderInput),
                                    e.Value as string);
                }
            }

            #endregion

            #region データタイプ

            else if (e.Column.Name == this.clmSrtDataType.Name && e.IsGetData)
            {
                // データタイプ 取得
                if (oSortItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(oSortItem.ObjectID))
                    {
                        e.Value = null;
                        return;
                    }
                    // Data type is read and written with the EnumCaptureDataType display strings,
                    // as in the condition grid.
                    e.Value = DisplayStringAttributeInput
                            .GetEnumDisplayString(
                                typeof(EnumCaptureDataType),
                                oSortItem.DataType);
                }
            }
            else if (e.Column.Name == this.clmSrtDataType.Name && e.IsSetData)
            {
                // データタイプ 設定
                if (oSortItem != null)
                {
                    oSortItem.DataType = (EnumCaptureDataType)DisplayStringAttributeInput
                        .GetEnumValue(
                                    typeof(EnumCaptureDataType),
                                    e.Value as string);
                }
            }

            #endregion
        }

        /// <summary>
        /// 抽出処理の指定が変更された際に実行されます。
        /// </summary>
        private void TargetSelection_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs after the target-selection binding writes to the source. The null rows are
            // dropped while IsExtract and CanSortSetting are recomputed for the new selection,
            // then re-added in finally, which also runs before the dialog is loaded.
            try
            {
                if (this.IsLoaded)
                {
                    if (this.MyData != null)
                    {
                        DeleteNullRowFromConditionItems();
                        Library.RefreshIsExtractOfVariableFieldItems(
                            this.MyData.VariableFieldSettings.TargetSelection,
                            this.MyData.VariableFieldSettings.ConditionItems,
                            this.MyData.VariableFieldSettings.FieldItems);
                        // 並び替え
                        DeleteNullRowFromSortItems();
                        Library.RefreshCanSortSettingOfVariableFieldItems(
                             this.MyData.VariableFieldSettings.SortItems,
                            this.MyData.VariableFieldSettings.FieldItems);
                    }
                }
            }
            finally
            {
                AddNullRowToConditionItems();
                AddNullRowToSortItems();
            }
        }
        #endregion

        #region コマンド呼び出し先

        /// <summary>
        /// 追加
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing the editor commits a value still being typed before the row set changes.
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            // グリッドの行数が最大お数未満の場合のみ行追加する
            if (this.grdCtrlExtract.VisibleRowCount < Manager.Input.MaxConditionItem)
            {
                // VisibleRowCount includes the entry row. With a maximum of 10 and nine real rows
                // plus the null row, the count is 10. The else branch then swaps the null row for
                // a real item instead of inserting, leaving ten real rows and no entry row.
                ConditionItem oItem = new ConditionItem();

                // InsertRow is the table view's own insertion, called with text-input and
                // insert-trigger modes; the view decides where the row goes.
                this.grdViewExtract.InsertRow(
                    MlTableView.EnumNewRowType.TextInput,
                    MlTableView.EnumInsertRowTrigger.Insert,
                    oItem);
            }
            else
            {
                // null行を削除し、新規行を追加する
                if (this.MyData.VariableFieldSettings.ConditionItems.Contains(null))
                {
                    this.MyData.VariableFieldSettings.ConditionItems.Remove(null);
                    this.MyData.VariableFieldSettings.ConditionItems.Add(new ConditionItem());
                }
            }
        }

        /// <summary>
        /// 追加
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled and becomes enabled only when every check below passes.
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.ConditionItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // タブで「抽出」が選択されていない場合は使用不可
            if (!tabExtract.IsSelected)
            {
                return;
            }

            // Without a null row, a slot is free only when Count is below the maximum. With one,
            // the null row occupies a slot the add can take, so Count may equal the maximum.
            // Maximum 10: [9 real, null] has Count 10 and is allowed; [10 real] is not.
            if (!this.MyData.VariableFieldSettings.ConditionItems.Contains(null))
            {
                if (this.MyData.VariableFieldSettings.ConditionItems.Count < Manager.Input.MaxConditionItem)
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                if (this.MyData.VariableFieldSettings.ConditionItems.Count <= Manager.Input.MaxConditionItem)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            // The focus target starts as null, so if anything below throws, the finally block
            // still runs the no-row focus recovery.
            object oBeforeFocusedRow = null;
            int iRowHandle = Int32.MinValue;
            try
            {
                // 対象のリストを作成する
                List<ConditionItem> oList = new List<ConditionItem>();
                // Only real rows are collected; a selected null row is skipped, so it is never
                // passed to DeleteRow.
                foreach (ConditionItem oItem in this.grdViewExtract.SelectedRows)
                {
                    if (oItem != null)
                    {
                        oList.Add(oItem);
                    }
                }
                // 選択した行を全てリストから削除する(全て削除してそれ以上行がない場合はnull行まで削除する場合もある)
                this.grdViewExtract.DeleteRow(oList);

                // 削除後のカレント行を取得しておく(行なしの場合はnull)
                this.grdViewExtract.GetFocusedItem(out iRowHandle, out oBeforeFocusedRow);

                // null行を削除
                DeleteNullRowFromConditionItems();

                // With the null row removed, IsExtract is recomputed over the remaining real
                // conditions.
                Library.RefreshIsExtractOfVariableFieldItems(
                    this.MyData.VariableFieldSettings.TargetSelection,
                    this.MyData.VariableFieldSettings.ConditionItems,
                    this.MyData.VariableFieldSettings.FieldItems);
            }
            finally
            {
                // 追加行の追加
                AddNullRowToConditionItems();

                // インデックスが最終行を超えた場合があるので、最終行にする。
                this.grdViewExtract.SetGridFocus(oBeforeFocusedRow);
                // When no data row is left to focus, setting FocusedColumn to null and back makes
                // the grid re-establish a focused cell.
                if (oBeforeFocusedRow == null)
                {
                    // 行なしの場合、フォーカスがなくなり全く使用不可になるのでカーソルを移動する。
                    GridColumn oCurrentClm = this.grdViewExtract.FocusedColumn;
                    this.grdViewExtract.FocusedColumn = null;
                    this.grdViewExtract.FocusedColumn = oCurrentClm;
                }
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Defaults to disabled; each failed check returns before the final assignment.
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.ConditionItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            // null行以外の行が選択されていない場合は使用不可
            if (!this.grdViewExtract.IsSelectedDataRow(false))
            {
                return;
            }

            // タブで「抽出」が選択されていない場合は使用不可
            if (!tabExtract.IsSelected)
            {
                return;
            }

            // 上記全て問題のない場合は実行可能
            e.CanExecute = true;
        }

        /// <summary>
        /// 上に移動
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            // 選択行（複数存在しても最新の選択行のみ取得される）
            object selectedItem;
            // GetSelectedItem reports only the most recent selection, so a multi-row selection
            // moves one row; Up on the collection performs the move.
            if (this.grdViewExtract.GetSelectedItem(out selectedItem))
            {
                this.MyData.VariableFieldSettings.ConditionItems.Up(selectedItem as ConditionItem);
            }
        }

        /// <summary>
        /// 上に移動
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.ConditionItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // タブで「抽出」が選択されていない場合は使用不可
            if (!tabExtract.IsSelected)
            {
                return;
            }

            // 現在の選択行を取得する
            object selectedItem;
            if (!this.grdViewExtract.GetSelectedItem(out selectedItem))
            {
                return;
            }
            // 未選択
            if (selectedItem == null)
            {
                return;
            }

            // 一番上の場合は使用不可
            if (selectedItem.Equals(this.MyData.VariableFieldSettings.ConditionItems[0]))
            {
                // A selection equal to the first item cannot move up. A null-row selection never
                // gets here, because a null selectedItem returns earlier.
                return;
            }

            // 上記全て問題のない場合は実行可能
            e.CanExecute = true;
        }

        /// <summary>
        /// 下に移動
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            // 選択行（複数存在しても最新の選択行のみ取得される）
            object selectedItem;
            // Down moves the single most recent selection one place in the collection.
            if (this.grdViewExtract.GetSelectedItem(out selectedItem))
            {
                this.MyData.VariableFieldSettings.ConditionItems.Down(selectedItem as ConditionItem);
            }
        }

        /// <summary>
        /// 下に移動
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // アクティブ化が終わってからコマンドを使用可能とする
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.ConditionItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlExtract.ItemsSource is ArrayOfConditionItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }


            // タブで「抽出」が選択されていない場合は使用不可
            if (!tabExtract.IsSelected)
            {
                return;
            }

            // 現在の選択行を取得する
            object selectedItem;
            if (!this.grdViewExtract.GetSelectedItem(out selectedItem))
            {
                return;
            }
            // 未選択
            if (selectedItem == null)
            {
                return;
            }

            // The last real row is at Count - 2 when a null row trails the list, and at Count - 1
            // otherwise. Example: [a, b, null] gives Count 3, so b at index 1 cannot move down.
            // The Count >= 2 test keeps the index from becoming -1 when the list holds only the
            // null row.
            if (this.MyData.VariableFieldSettings.ConditionItems.Contains(null))
            {
                // null行が含まれている場合、最終行ではない場合使用可能
                if (this.MyData.VariableFieldSettings.ConditionItems.Count >= 2
                    && !selectedItem.Equals(this.MyData.VariableFieldSettings.ConditionItems[
                        this.MyData.VariableFieldSettings.ConditionItems.Count - 2]))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                // null行が含まれていない場合、最終行ではない場合使用可能
                if (!selectedItem.Equals(this.MyData.VariableFieldSettings.ConditionItems[
                    this.MyData.VariableFieldSettings.ConditionItems.Count - 1]))
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// 並び替え行追加
        /// </summary>
        private void Sort_AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // グリッドの行数が最大お数未満の場合のみ行追加する
            if (this.grdCtrlSort.VisibleRowCount < Manager.Input.MaxSortItem)
            {
                // Same add rule as the condition grid, bounded by MaxSortItem: insert below the
                // maximum, otherwise swap the null row for a real SortItem.
                SortItem oItem = new SortItem();

                this.grdViewSort.InsertRow(
                    MlTableView.EnumNewRowType.TextInput,
                    MlTableView.EnumInsertRowTrigger.Insert,
                    oItem);
            }
            else
            {
                // null行を削除し、新規行を追加する
                if (this.MyData.VariableFieldSettings.SortItems.Contains(null))
                {
                    this.MyData.VariableFieldSettings.SortItems.Remove(null);
                    this.MyData.VariableFieldSettings.SortItems.Add(new SortItem());
                }
            }
        }

        /// <summary>
        /// 並び替え行追加
        /// </summary>
        private void Sort_AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.SortItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // タブで「並び替え」が選択されていない場合は使用不可
            if (!this.tabSort.IsSelected)
            {
                return;
            }

            // Null-row-aware limit as for conditions: Count < MaxSortItem without a null row,
            // Count <= MaxSortItem with one.
            if (!this.MyData.VariableFieldSettings.SortItems.Contains(null))
            {
                if (this.MyData.VariableFieldSettings.SortItems.Count < Manager.Input.MaxSortItem)
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                if (this.MyData.VariableFieldSettings.SortItems.Count <= Manager.Input.MaxSortItem)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// 並び替え行削除
        /// </summary>
        private void Sort_DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            object oBeforeFocusedRow = null;
            int iRowHandle = Int32.MinValue;
            try
            {
                // 対象のリストを作成する
                List<SortItem> oList = new List<SortItem>();
                // Only non-null selected items are deleted, so the entry row is kept out of
                // DeleteRow. The null row is then removed and restored in finally, with the same
                // focus recovery as the condition delete.
                foreach (SortItem oItem in this.grdViewSort.SelectedRows)
                {
                    if (oItem != null)
                    {
                        oList.Add(oItem);
                    }
                }
                // 選択した行を全てリストから削除する(全て削除してそれ以上行がない場合はnull行まで削除する場合もある)
                this.grdViewSort.DeleteRow(oList);

                // 削除後のカレント行を取得しておく(行なしの場合はnull)
                this.grdViewSort.GetFocusedItem(out iRowHandle, out oBeforeFocusedRow);

                // null行を削除
                DeleteNullRowFromSortItems();
            }
            finally
            {
                // 追加行の追加
                AddNullRowToSortItems();

                // インデックスが最終行を超えた場合があるので、最終行にする。
                this.grdViewSort.SetGridFocus(oBeforeFocusedRow);
                if (oBeforeFocusedRow == null)
                {
                    // 行なしの場合、フォーカスがなくなり全く使用不可になるのでカーソルを移動する。
                    GridColumn oCurrentClm = this.grdViewSort.FocusedColumn;
                    this.grdViewSort.FocusedColumn = null;
                    this.grdViewSort.FocusedColumn = oCurrentClm;
                }
            }
        }

        /// <summary>
        /// 並び替え行削除
        /// </summary>
        private void Sort_DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.SortItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            // null行以外の行が選択されていない場合は使用不可
            if (!this.grdViewSort.IsSelectedDataRow(false))
            {
                return;
            }

            // タブで「並び替え」が選択されていない場合は使用不可
            if (!this.tabSort.IsSelected)
            {
                return;
            }

            // 上記全て問題のない場合は実行可能
            e.CanExecute = true;
        }

        /// <summary>
        /// 上に移動
        /// </summary>
        private void Sort_MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // 選択行（複数存在しても最新の選択行のみ取得される）
            object selectedItem;
            // Moves the most recent selection up by one place in SortItems.
            if (this.grdViewSort.GetSelectedItem(out selectedItem))
            {
                this.MyData.VariableFieldSettings.SortItems.Up(selectedItem as SortItem);
            }
        }

        /// <summary>
        /// 上に移動
        /// </summary>
        private void Sort_MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // 画面の起動が終わるまでは新規条件入力の行移動をしないように
            // 行が削除された時の画面リフレッシュは、DevExpress側の暗黙データバインドで行われるので
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.SortItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            // タブで「並び替え」が選択されていない場合は使用不可
            if (!this.tabSort.IsSelected)
            {
                return;
            }

            // 現在の選択行を取得する
            object selectedItem;
            if (!this.grdViewSort.GetSelectedItem(out selectedItem))
            {
                return;
            }
            // 未選択
            if (selectedItem == null)
            {
                return;
            }

            // 一番上の場合は使用不可
            if (selectedItem.Equals(this.MyData.VariableFieldSettings.SortItems[0]))
            {
                return;
            }

            // 上記全て問題のない場合は実行可能
            e.CanExecute = true;
        }

        /// <summary>
        /// 下に移動
        /// </summary>
        private void Sort_MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // 選択行（複数存在しても最新の選択行のみ取得される）
            object selectedItem;
            if (this.grdViewSort.GetSelectedItem(out selectedItem))
            {
                this.MyData.VariableFieldSettings.SortItems.Down(selectedItem as SortItem);
            }
        }

        /// <summary>
        /// 下に移動
        /// </summary>
        private void Sort_MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            // アクティブ化が終わってからコマンドを使用可能とする
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.MyData == null || this.MyData.VariableFieldSettings == null
                || this.MyData.VariableFieldSettings.SortItems == null)
            {
                return;
            }

            // ItemsSourceが設定されていない場合は使用不可
            if (!(this.grdCtrlSort.ItemsSource is ArrayOfSortItem))
            {
                return;
            }

            // グリッドフォーカス位置にカーソルがない場合は、使用不可
            if (!this.grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }


            // タブで「並び替え」が選択されていない場合は使用不可
            if (!tabSort.IsSelected)
            {
                return;
            }

            // 現在の選択行を取得する
            object selectedItem;
            if (!this.grdViewSort.GetSelectedItem(out selectedItem))
            {
                return;
            }
            // 未選択
            if (selectedItem == null)
            {
                return;
            }

            // The last real sort row is at Count - 2 with a trailing null row and at Count - 1
            // without, as in the condition version.
            if (this.MyData.VariableFieldSettings.SortItems.Contains(null))
            {
                // null行が含まれている場合、最終行ではない場合使用可能
                if (this.MyData.VariableFieldSettings.SortItems.Count >= 2
                    && !selectedItem.Equals(this.MyData.VariableFieldSettings.SortItems[
                        this.MyData.VariableFieldSettings.SortItems.Count - 2]))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                // null行が含まれていない場合、最終行ではない場合使用可能
                if (!selectedItem.Equals(this.MyData.VariableFieldSettings.SortItems[
                    this.MyData.VariableFieldSettings.SortItems.Count - 1]))
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 項目リストが編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                // Both grids' editors are closed so values still being typed are committed before
                // validation.
                this.grdViewExtract.CloseEditor();
            }

            // 並び替えリストが編集中の場合にエンドイディング入力を行う
            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // 入力内容の妥当性チェックを行い、警告が表示された場合は終了しない
            if (this.ShowMessageBox())
            {
                // The dialog stays open on a warning. ShowMessageBox has already restored the null
                // rows in its finally block, which is why they are removed again just below.
                return;
            }

            // 行削除
            DeleteNullRowFromConditionItems();
            // Both null rows are removed so MyData is left with only real conditions and sort
            // items when the dialog closes.
            DeleteNullRowFromSortItems();

            // 入力項目リストを入力順に並べ直す
            string errmsg;
            // Field items are reordered by InputOrder, so any column sort applied in the field
            // grid does not change the saved order; the errmsg from Sort is not inspected.
            var linqorder = from order in this.MyData.VariableFieldSettings.FieldItems
                            orderby order.InputOrder
                            select order;
            var sortlist = linqorder.ToList();

            this.MyData.VariableFieldSettings.FieldItems.Sort(sortlist, out errmsg);

            // ダイアログを閉じる。
            this.DialogResult = true;
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            this.Close();
        }

        /// <summary>
        /// OK is disabled whenever CanSettings is false, that is, when the dialog was built with
        /// bIsAuto true; Cancel has no such check.
        /// </summary>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 変数設定が不可能な場合は終了不可
            if (!this.CanSettings)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // 編集中の場合にエンドイディング入力を行う
            if (this.grdViewExtract.ActiveEditor != null)
            {
                this.grdViewExtract.CloseEditor();
            }

            if (this.grdViewSort.ActiveEditor != null)
            {
                this.grdViewSort.CloseEditor();
            }

            // ダイアログを閉じる
            this.DialogResult = false;
            // Cancel commits open editors and returns false. Nothing here reverts edits already
            // written into MyData, so what the caller does with a false DialogResult decides
            // whether they are kept.
            this.Close();
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is available in every state.
            e.CanExecute = true;
        }

        /// <summary>
        /// ヘルプ
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for the topic chosen in the constructor; any exception goes to
                // HandleException instead of escaping the click handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
