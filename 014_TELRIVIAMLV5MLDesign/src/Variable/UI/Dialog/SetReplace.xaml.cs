/*
 * Runs a modal dialog that edits a ReplaceSettings object taken from the DataContext. That object
 * holds a list of one-character replace rules, each with a before character, an after character
 * and a direction, shown in a DevExpress grid through unbound columns. The Items collection
 * carries a trailing null entry that the grid shows as a '*' insert row. DataContextChanged adds
 * it, typing into it turns it into a real ReplaceItem, deleting rows brings it back, and OK
 * removes it. Routed commands for add, delete, move up and move down are gated by CanExecute
 * handlers that read the grid's selection and focus. OK checks each item against the current
 * file's code page before setting DialogResult to true.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// Replace設定画面
    /// </summary>
    public partial class SetReplace : ThemedWindowBase
    {
        #region 定数定義

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Replace設定設定可能数
            /// </summary>
            public const int ReplaceItemMax = 10;

            /// <summary>
            /// メッセージ文
            /// </summary>
            public struct MessageBoxText
            {
                /// <summary>
                /// Replaceが無い
                /// </summary>
                public const string W_NoItem = "MessageBoxText.W_NoItem";

                /// <summary>
                /// 置換文字列が未入力
                /// </summary>
                public const string W_AfterCharEmpty = "MessageBoxText.W_AfterCharEmpty";

                /// <summary>
                /// 置換文字列の文字数が１ではない
                /// </summary>
                public const string W_AfterCharLength = "MessageBoxText.W_AfterCharLength";

                /// <summary>
                /// 置換対象文字列が未入力
                /// </summary>
                public const string W_BeforeCharEmpty = "MessageBoxText.W_BeforeCharEmpty";

                /// <summary>
                /// 置換対象文字列の文字数が１ではない
                /// </summary>
                public const string W_BeforeCharLength = "MessageBoxText.W_BeforeCharLength";

                /// <summary>
                /// 対象文字と置換文字のバイト数が異なる
                /// </summary>
                public const string W_ByteMismatch = "MessageBoxText.W_ByteMismatch";
            }
        }

        #endregion

        #region 変数

        /// <summary>
        /// 初期化済フラグ
        /// </summary>
        public bool m_bInitialLoad = false;

        #endregion

        #region コマンド

        /// <summary>
        /// 追加
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 削除
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// Move Up
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// Move Down
        /// </summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        #endregion

        #region プロパティ

        /// <summary>
        /// 方向項目リスト用の依存関係プロパティ定義
        /// </summary>
        public static readonly DependencyProperty DirectionItemsProperty = DependencyProperty.Register(
            "DirectionItems",
            typeof(List<string>),
            typeof(SetReplace),
            new PropertyMetadata(null));

        /// <summary>
        /// 方向項目リスト
        /// </summary>
        private List<string> DirectionItems
        {
            // Holds the display strings of EnumReplaceDirection; it is set once in the Loaded
            // handler and given to the direction combo editor in grdView_ShownEditor.
            get { return (List<string>)GetValue(DirectionItemsProperty); }
            set { SetValue(DirectionItemsProperty, value); }
        }

        /// <summary>
        /// 取得したリプレイス情報のデータ
        /// </summary>
        private ReplaceSettings MyData
        {
            // Yields null when the DataContext is not a ReplaceSettings; the Loaded and
            // DataContextChanged handlers check for that, while the command and OK handlers use
            // the result directly and so expect a ReplaceSettings to be set.
            get { return this.DataContext as ReplaceSettings; }
        }

        #endregion

        #region 【初期化】

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetReplace()
            : base()
        {
            InitializeComponent();
            // Window.Title is a resource key resolved by the base class's GetString, the same
            // lookup that turns the Const.MessageBoxText keys into warning text.
            this.Title = base.GetString("Window.Title");
        }

        #endregion

        #region 【操作イベント】

        /// <summary>
        /// コンテキストメニュー閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes any open popup of the bar manager, such as a context menu from which a
            // command was invoked, before the command changes the rows.
            this.dxbManager.CloseAllPopups();
        }

        #endregion

        #region 【メインイベント】

        /// <summary>
        /// Load時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時引数</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs on the first Loaded only; the finally block sets the flag even when
                // MyData is null or setup throws, so a later Loaded never retries it.
                if (this.m_bInitialLoad == false)
                {
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // grdView_ShownEditor uses this list as the combo items, and the Direction set
                    // branch of grdCtrl_CustomUnboundColumnData maps the chosen string back to the
                    // enum value.
                    this.DirectionItems = DisplayStringAttributeVariable.CreateStringsForEnum(typeof(EnumReplaceDirection));

                    // コレクションの追加イベント
                    this.MyData.Items.CollectionChanged += (oSender, oEventArgs) =>
                    {
                        // The refresh is queued on the dispatcher instead of running inside the
                        // CollectionChanged callback, so the grid re-reads its rows after the
                        // change that raised the event has returned; this keeps the unbound row
                        // numbers and the '*' row in step with Items.
                        base.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.grdCtrl.RefreshData();
                        }));
                    };

                    // リスト更新
                    this.grdCtrl.ItemsSource = this.MyData.Items;

                    // 行番号列の幅を調整する
                    this.grdView.BestFitColumn(this.colNumber);

                    // 初期フォーカス
                    this.chkReplace.Focus();
                }
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp);
            }
            finally
            {
                this.m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// コンテキスト変更時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時引数</param>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each time the DataContext becomes a ReplaceSettings, a null entry is appended to
            // Items; it is the insert placeholder shown with '*', and the other handlers find it
            // with Contains(null) and treat it as the last entry.
            if (this.MyData == null)
            {
                return;
            }

            // Repalce項目追加
            this.MyData.Items.Add(null);
        }

        /// <summary>
        /// データコントロールのカスタム列データ取得/設定時
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Every column is unbound: a get reads from the ReplaceItem at the row's list index
            // and a set writes back to it, while for the null placeholder gets yield null (or '*'
            // for the number) and sets are dropped.
            if (e.Column.Name == this.colNumber.Name && e.IsGetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex);
                // 挿入行以外、行番号を表示
                if (oRowData is ReplaceItem)
                {
                    // The number follows visible order, not list order: the list index becomes a
                    // row handle and then a visible index, so the first visible row shows 1 (index
                    // 0 + 1) whatever its position in Items.
                    int iIndex = this.grdCtrl.GetRowVisibleIndexByHandle(
                    this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex));

                    e.Value = 1 + iIndex;
                }
                // 挿入行
                else
                {
                    // Any row that is not a ReplaceItem, such as the trailing null placeholder,
                    // shows '*' instead of a number.
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == this.colBeforeChar.Name && e.IsGetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    e.Value = oRowData.BeforeChar;
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colBeforeChar.Name && e.IsSetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    // A string is stored as typed and a null edit value clears the field to an
                    // empty string; other value types leave BeforeChar unchanged. Length is not
                    // checked here but in btnOK_Click.
                    if (e.Value is string)
                    {
                        oRowData.BeforeChar = (string)e.Value;
                    }
                    else if (e.Value == null)
                    {
                        oRowData.BeforeChar = string.Empty;
                    }
                }
            }
            else if (e.Column.Name == this.colAfterChar.Name && e.IsGetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    e.Value = oRowData.AfterChar;
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colAfterChar.Name && e.IsSetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    // Same rule as BeforeChar: a string is stored, null becomes empty, any other
                    // value is ignored.
                    if (e.Value is string)
                    {
                        oRowData.AfterChar = (string)e.Value;
                    }
                    else if (e.Value == null)
                    {
                        oRowData.AfterChar = string.Empty;
                    }
                }
            }
            else if (e.Column.Name == this.colDirection.Name && e.IsGetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    // The cell shows the enum's display string, the same text the combo lists from
                    // DirectionItems.
                    e.Value = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumReplaceDirection), oRowData.Direction);
                }
                else
                {
                    e.Value = null;
                }
            }
            else if (e.Column.Name == this.colDirection.Name && e.IsSetData == true)
            {
                var oRowData = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ReplaceItem;
                if (oRowData != null)
                {
                    // Only a string from the combo is converted back through GetEnumValue; a null
                    // or other value leaves Direction unchanged.
                    if (e.Value is string)
                    {
                        oRowData.Direction = (EnumReplaceDirection)DisplayStringAttributeVariable.GetEnumValue(typeof(EnumReplaceDirection), (string)e.Value);
                    }
                }
            }
        }

        /// <summary>
        /// [編集開始時にエディタを表示する]以外で表示された場合のコントロールのスタイルを修正するイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        /// <remarks>※この機能を使用すると、編集続行モードが無効になるので注意する。</remarks>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            if (e.Column == null || e.Editor == null)
            {
                return;
            }

            // The combo gets its items only when its editor is shown, using the DirectionItems
            // list built on load.
            if (e.Column.Name == this.colDirection.Name && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
            {
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = this.DirectionItems;
            }
        }

        /// <summary>
        /// 【Replaceの値】コントロールの値が" 変更される前"に発生するイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            bool bNeedReinput = false;
            string sWrongInput = string.Empty;
            // A null old value, a non-null new value and no row object mark the first edit in the
            // null placeholder row; that edit turns the placeholder into a real item.
            if (e.OldValue == null && e.Value != null && e.Row == null)
            {
                //以下、挿入行の処理
                if (this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase)
                {
                    var oControl = this.grdView.ActiveEditor as TextEditBase;
                    // When the active text editor reports IgnoreIMEValidate, its current text is
                    // kept in sWrongInput.
                    if (oControl != null && oControl.IgnoreIMEValidate == true)
                    {
                        bNeedReinput = true;
                        sWrongInput = oControl.EditValue != null ? oControl.EditValue.ToString() : string.Empty;
                    }
                }

                // VisibleRowCount includes the placeholder. With 8 items plus the placeholder (9
                // rows) a new item is inserted; with 9 items plus the placeholder (10 rows) the
                // else branch runs instead.
                if (this.grdCtrl.VisibleRowCount < Const.ReplaceItemMax)
                {
                    // Inserts only when the focused row is the last visible one, the placeholder.
                    if (this.grdView.FocusedRowHandle >= this.grdCtrl.VisibleRowCount - 1)
                    {
                        // Count - 1 is the placeholder's index, so the new item lands just above
                        // it; afterwards the placeholder is the last visible row, so
                        // VisibleRowCount - 2 is the new item, which is then selected.
                        this.MyData.Items.Insert(this.MyData.Items.Count - 1, new ReplaceItem());

                        // 選択行の状態をクリアする
                        this.grdView.ClearSelection();
                        // 新規挿入した行を選択する。
                        this.grdView.SelectRow(this.grdCtrl.VisibleRowCount - 2);
                    }
                }
                else
                {
                    // At the limit the placeholder itself is replaced by a new ReplaceItem
                    // appended at the end, so the list ends with ten real items and no insert row;
                    // DeleteCommandExecuted brings the placeholder back once the count drops.
                    if (this.MyData.Items.Contains(null))
                    {
                        this.MyData.Items.Remove(null);
                        this.MyData.Items.Add(new ReplaceItem());

                        // Focus moves to the appended item, now the last entry of Items.
                        this.grdView.SetGridFocus(this.MyData.Items[this.MyData.Items.Count - 1]);
                    }
                }
            }
            else if (e.Row != null && e.OldValue != e.Value)
            {
                // An edit on an existing row is ignored when the values are equal by Equals in
                // either direction; the reference check above treats two boxed equal values as
                // different, so these checks catch them.
                if (e.OldValue != null && e.OldValue.Equals(e.Value))
                {
                    return;
                }

                if (e.Value != null && e.Value.Equals(e.OldValue))
                {
                    return;
                }

                if (bNeedReinput == true && string.IsNullOrEmpty(sWrongInput) == false)
                {
                    this.grdView.ShowEditor();
                    if (this.grdView.ActiveEditor != null)
                    {
                        this.grdView.ActiveEditor.EditValue = sWrongInput;
                    }
                }
                // The edited value is committed, the grid re-reads the unbound cells through
                // grdCtrl_CustomUnboundColumnData, and the editor is reopened so typing can
                // continue.
                this.grdView.PostEditor();
                this.grdCtrl.RefreshData();
                this.grdView.ShowEditor();
            }
        }

        /// <summary>
        /// Gridのキーイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes rows only when no cell editor is open; while editing, the key is left
            // to the editor.
            if (e.Key == Key.Delete)
            {
                if (this.grdView.ActiveEditor != null)
                {
                    return;
                }

                // The command is routed with the grid as parameter and target; marking the key
                // handled stops further processing of it.
                SetReplace.DeleteCommand.Execute(this.grdCtrl, this.grdCtrl);
                e.Handled = true;
            }
        }

        #endregion

        #region 【コマンドイベント】

        /// <summary>
        /// 行追加コマンドイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // コンテキストメニュー閉じる
                this.CloseContextMenu();

                // 選択行の編集状態を解除する
                if (this.grdView.ActiveEditor != null)
                {
                    // An open editor is closed first so editing of the current cell ends before a
                    // row is inserted.
                    this.grdView.CloseEditor();
                }

                ReplaceItem item = new ReplaceItem();
                this.grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, item);
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        /// <summary>
        /// 行追加コマンドイベント(CanExecute)
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Disabled unless the grid is bound to an ArrayOfReplaceItem, which the Loaded
                // handler sets as ItemsSource.
                if (this.grdCtrl.ItemsSource is ArrayOfReplaceItem == false)
                {
                    e.CanExecute = false;
                    return;
                }

                // When the selected row differs from the focused row, the handler returns with
                // CanExecute left at its default false.
                if(this.grdView.IsEqualSelectedRowFocusedRow() == false)
                {
                    return;
                }
                
                // Items.Count includes the null placeholder, so 9 items plus the placeholder give
                // 10 and Add is disabled, while the insert row can still take a tenth item.
                if (this.MyData.Items.Count < Const.ReplaceItemMax)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp);
                // On an error the command is left enabled, unlike Delete, which is disabled on
                // error.
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// 行削除コマンドイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                List<ReplaceItem> selectedItems = new List<ReplaceItem>();
                // Each selected row is cast to ReplaceItem by the foreach; DeleteCommandCanExecute
                // enables the command only when IsSelectedDataRow is true.
                foreach (ReplaceItem item in this.grdView.SelectedRows)
                {
                    selectedItems.Add(item);
                }
                this.grdView.DeleteRow(selectedItems);

                // With ten items and no placeholder, deleting one leaves nine, so a null is
                // appended and the insert row returns; the count check keeps it out when ten
                // entries are still present.
                if (this.MyData.Items.Contains(null) == false && this.MyData.Items.Count < Const.ReplaceItemMax)
                {
                    this.MyData.Items.Add(null);
                }
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        /// <summary>
        /// 行削除コマンドイベント(CanExecute)
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Enabled only when the selection is a data row; returning early leaves CanExecute
                // false.
                if (this.grdView.IsSelectedDataRow() == false)
                {
                    return;
                }

                e.CanExecute = true;
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp);
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// 上移動コマンドイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                // 選択行の編集状態を解除する
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                object selectedItem;
                // The move happens only when GetSelectedItem returns true; Items.Up performs the
                // reorder for that item.
                if (this.grdView.GetSelectedItem(out selectedItem))
                {
                    this.MyData.Items.Up(selectedItem as ReplaceItem);
                }
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        /// <summary>
        /// 上移動コマンドイベント(CanExecute)
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.grdCtrl.ItemsSource is ArrayOfReplaceItem == false)
            {
                e.CanExecute = false;
                return;
            }
            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {

                return;
            }

            object selectedItem;
            if (this.grdView.GetSelectedItem(out selectedItem))
            {
                // Enabled for any selected item other than the first entry of Items; a null
                // selection, such as the placeholder, leaves it disabled.
                if(selectedItem != null && selectedItem.Equals(this.MyData.Items[0]) == false)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// 下移動コマンドイベント
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();

                // 選択行の編集状態を解除する
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.CloseEditor();
                }

                object selectedItem;
                if (this.grdView.GetSelectedItem(out selectedItem))
                {
                    // The move happens only when GetSelectedItem returns true; Items.Down performs
                    // the reorder for that item.
                    this.MyData.Items.Down(selectedItem as ReplaceItem);
                }
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        /// <summary>
        /// 下移動コマンドイベント(CanExecute)
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.grdCtrl.ItemsSource is ArrayOfReplaceItem == false)
            {
                e.CanExecute = false;
                return;
            }
            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                return;
            }

            object selectedItem;
            if (this.grdView.GetSelectedItem(out selectedItem))
            {
                if (selectedItem != null)
                {
                    if (this.MyData.Items.Contains(null))
                    {
                        // With the placeholder present the last real item sits at Count - 2 and
                        // may not move below the null; e.g. for Items [a, b, null] Move Down is
                        // enabled for a but not b. Without the placeholder the last item is at
                        // Count - 1.
                        if (this.MyData.Items.Count >= 2 &&
                            selectedItem.Equals(this.MyData.Items[this.MyData.Items.Count - 2]) == false)
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                    else
                    {
                        if (selectedItem.Equals(this.MyData.Items[this.MyData.Items.Count - 1]) == false)
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                }
            }
            e.CanExecute = false;
        }

        #endregion

        #region 【アクションイベント】

        /// <summary>
        /// OKボタンクリック時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時引数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Validation runs only when the settings are enabled; otherwise the rows are
                // accepted as they are and only the placeholder is removed.
                if (this.MyData.IsEnabled)
                {
                    // 入力チェック
                    if (this.MyData.Items.Count <= 1)
                    {
                        // With the placeholder present, a count of one means no real item exists;
                        // the grid gets focus so the user can add one.
                        MessageBoxBase.ShowWarnningLevelMessage(base.GetString(Const.MessageBoxText.W_NoItem));
                        this.grdCtrl.Focus();
                        return;
                    }

                    // ReplaceItemsのプロパティがstring型なので、
                    // 日本語が入力されても、IMEで入力する文字がバイト数が検査できない、通ってしまう
                    int idx = 0;
                    // idx counts every entry, null included, so it matches the grid row passed to
                    // SelectCell; checks stop at the first failing field in the order before
                    // empty, before length, after empty, after length, byte count.
                    foreach (var oReplaceItem in this.MyData.Items)
                    {
                        if (oReplaceItem != null)
                        {
                            // 置換対象文字列の空欄チェック
                            if (string.IsNullOrEmpty(oReplaceItem.BeforeChar))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.MessageBoxText.W_BeforeCharEmpty));
                                this.grdView.SelectCell(idx, this.colBeforeChar);
                                return;
                            }

                            // 置換対象文字列の長さチェック
                            if (oReplaceItem.BeforeChar.Length != 1)
                            {
                                // Length counts UTF-16 code units, so exactly one unit is
                                // required; a character outside the Basic Multilingual Plane has
                                // length 2 and is rejected.
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.MessageBoxText.W_BeforeCharLength));
                                this.grdView.SelectCell(idx, this.colBeforeChar);
                                return;

                            }

                            // 置換文字列の空欄チェック
                            if (string.IsNullOrEmpty(oReplaceItem.AfterChar))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.MessageBoxText.W_AfterCharEmpty));
                                this.grdView.SelectCell(idx, this.colAfterChar);
                                return;
                            }

                            // 置換文字列の長さチェック
                            if (oReplaceItem.AfterChar.Length != 1)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.MessageBoxText.W_AfterCharLength));
                                this.grdView.SelectCell(idx, this.colAfterChar);
                                return;
                            }

                            // Replace置換対象文字列の文字列とバイト数確認
                            string sCodePageName = Manager.File.CodePageName;
                            // Both characters are measured with LenB of an MLEncoding built from
                            // Manager.File.CodePageName; when the two results differ, e.g. 2 and
                            // 1, the row is rejected and its BeforeChar cell is selected.
                            MLEncoding enc = new MLEncoding(sCodePageName);

                            // 置換対象文字列の対象かをバイト数確認
                            if (enc.LenB(oReplaceItem.BeforeChar) != enc.LenB(oReplaceItem.AfterChar))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.MessageBoxText.W_ByteMismatch));
                                this.grdView.SelectCell(idx, this.colBeforeChar);
                                return;
                            }
                        }
                        idx++;
                    }
                }

                // The null placeholder is removed before closing so ReplaceSettings keeps only
                // real items; Remove drops the first null, the one placeholder the dialog adds.
                if (this.MyData.Items.Contains(null))
                {
                    this.MyData.Items.Remove(null);
                }

                this.DialogResult = true;

                this.Close();
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        /// <summary>
        /// ヘルプボタンクリック時
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生時引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Help is opened for this window's HelpId through the application manager; a
                // failure is passed to HandleException instead of propagating.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oExp)
            {
                base.HandleException(oExp, true);
            }
        }

        #endregion
    }
}
