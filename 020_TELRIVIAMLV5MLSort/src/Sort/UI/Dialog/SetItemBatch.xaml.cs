/*
 * Runs a dialog where the user builds a list of items, each a name and a byte length, by typing
 * into a grid or importing a CSV file. The grid is bound to one collection whose null entry stands
 * for the blank input row. Adding, deleting, importing and editing keep that null at the end while
 * the count is under the limit, and drop it once the limit is reached. The add, delete and move
 * handlers close popups and any open cell editor before changing the collection. On OK the names
 * are validated, the null is removed and the items are handed back through DataContext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    /// <summary>
    /// 項目一括作成ダイアログ
    /// </summary>
    public partial class SetItemBatch : ThemedWindowBase
    {
        //KEY
        private class Const
        {
            /// <summary>
            /// Keys passed to GetString for the dialog's texts: the import dialog title and filter,
            /// the item-name label used in validation messages, and the window title.
            /// </summary>
            public struct ResourceKey
            {
                public struct Dialog
                {
                    public const string Title = "Dialog.Title";
                    public const string Filter = "Dialog.Filter";
                }
                public struct ItemName
                {
                    public const string ObjectName = "ItemName.ObjectName";
                }
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }

        /// <summary>
        /// 新規行追加コマンド
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 行削除コマンド
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// 上へ移動コマンド
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// 下へ移動コマンド
        /// </summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        #region フィールド
        /// <summary>
        /// Upper limit on entries in the collection, the null placeholder included. It is set once
        /// by the constructor and compared with Count by the add, delete, import and edit handlers.
        /// </summary>
        private int m_nMaxItemCount = 0;
        /// <summary>
        /// Backing list of the grid: non-null entries are items, and a null entry is the blank
        /// input row, which the number column shows as "*".
        /// </summary>
        private ArrayOfBatchCreateItem m_oArrayOfBatchCreateItem = new ArrayOfBatchCreateItem();
        #endregion

        /// <summary>
        /// 項目編集列グリッドの1行分を表すクラス
        /// </summary>
        public class BatchCreateItem : MLDataBase
        {
            #region プロパティ(public)
            /// <summary>
            /// 名称を取得/設定します
            /// </summary>
            public string Name
            {
                get { return m_sName; }
                set
                {
                    // PropertyChanged is raised only on a real change, so assigning the same name
                    // again does not notify the grid.
                    if (value != m_sName)
                    {
                        m_sName = value;
                        NotifyPropertyChanged("Name");
                    }
                }
            }

            /// <summary>
            /// 長さを取得/設定します
            /// </summary>
            public int Length
            {
                get { return m_nLength; }
                set
                {
                    if (value != m_nLength)
                    {
                        m_nLength = value;
                        NotifyPropertyChanged("Length");
                    }
                }
            }
             #endregion
            #region 変数
            private string m_sName = string.Empty;
            /// <summary>
            /// Starts at 1, so a CSV column whose values are all empty still gets length 1; the
            /// import only ever raises it.
            /// </summary>
            private int m_nLength = 1;
            #endregion

            #region インターフェイスの実装(public)
            /// <summary>
            /// コピーを作成します
            /// </summary>
            /// <returns>複製されたインスタンス</returns>
            public override object Clone()
            {
                BatchCreateItem oBatchCreateItem = new BatchCreateItem();
                {
                    // Fields are written directly rather than through the setters, so the copy
                    // raises no PropertyChanged while it is being built.
                    oBatchCreateItem.m_sName = this.Name;
                    oBatchCreateItem.m_nLength = this.Length;
                }
                return oBatchCreateItem;
            }
            #endregion
        }

        /// <summary>
        /// 項目編集列グリッドのクラス
        /// </summary>
        public class ArrayOfBatchCreateItem : MLDataCollectionBase<BatchCreateItem>
        {
            #region インターフェイスの実装(public)
            /// <summary>
            /// コピーを作成します
            /// </summary>
            /// <returns>複製されたインスタンス</returns>
            public override object Clone()
            {
                ArrayOfBatchCreateItem oArrayOfBatchCreateItem = new ArrayOfBatchCreateItem();
                foreach (BatchCreateItem oBatchCreateItem in this)
                {
                    // Each item is cloned, so edits to the copy leave this collection's items
                    // untouched.
                    oArrayOfBatchCreateItem.Add((BatchCreateItem)oBatchCreateItem.Clone());
                }

                return oArrayOfBatchCreateItem;
            }
            #endregion
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetItemBatch(int nMaxItemCount)
        {
            InitializeComponent();

            //タイトル
            this.Title = GetString(Const.ResourceKey.Window.Title);

            //Gridに項目数+1行分のリストを作成しセット
            m_nMaxItemCount = nMaxItemCount;

            // The list starts with only the null placeholder, so the grid opens with one blank
            // input row.
            m_oArrayOfBatchCreateItem.Add(null);

            grdCtrl.ItemsSource = m_oArrayOfBatchCreateItem;
        }

        #region メソッド(private)

        #region helper
        private void CloseContextMenu()
        {
            dxbManager.CloseAllPopups();
        }
        #endregion

        #region イベント
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //グリッドの列幅を設定する
            grdView.BestFitColumn(colNumber);
        }
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Bar項目メニューを閉じる
                CloseContextMenu();

                //編集中のセルの編集状態を解除する
                if (grdView.ActiveEditor != null)
                {
                    // The active cell edit is ended first so no value is still held in an open
                    // editor while rows are inserted, removed or moved.
                    grdView.CloseEditor();
                }

                BatchCreateItem oTmpBatchCreateItem = new BatchCreateItem();

                grdView.InsertRow(MlTableView.EnumNewRowType.DialogInput,
                                    MlTableView.EnumInsertRowTrigger.Add,
                                    oTmpBatchCreateItem);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // While the selected row and the focused row differ, the handler returns and
                // CanExecute stays at its default false.
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                if (!(grdCtrl.ItemsSource is ArrayOfBatchCreateItem))
                {
                    e.CanExecute = false;
                    return;
                }

                // Count includes the null placeholder: with a limit of 3, [a, null] has count 2
                // and allows adding, while [a, b, null] disables it.
                if (m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount)
                {
                    e.CanExecute = true;
                    return;
                }

                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                // After an error the command is left enabled.
                e.CanExecute = true;
                return;
            }
        }
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Bar項目メニューを閉じる
                CloseContextMenu();

                //編集中のセルの編集状態を解除する
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                //削除する前に選択行を保持する
                List<BatchCreateItem> listBatchCreateItem = new List<BatchCreateItem>();
                // The selected rows are collected into a separate list before DeleteRow changes
                // the grid.
                foreach (BatchCreateItem oBatchCreateItem in grdView.SelectedRows)
                {
                    listBatchCreateItem.Add(oBatchCreateItem);
                }

                grdView.DeleteRow(listBatchCreateItem);

                //先頭行以外が削除されて空行がなければ空行追加
                if (!m_oArrayOfBatchCreateItem.Contains(null) && m_oArrayOfBatchCreateItem.Count <= m_nMaxItemCount)
                {
                    // A full list carries no placeholder, so a deletion brings the blank row back:
                    // with limit 3 and [a, b, c], deleting b leaves [a, c] with count 2, and null
                    // is appended to give [a, c, null].
                    m_oArrayOfBatchCreateItem.Add(null);
                }

            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return;
            }
        }
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                //1行も選択していない場合
                if (!grdView.IsSelectedDataRow(false))
                {
                    // With no data row selected, CanExecute stays at its default false.
                    return;
                }
                e.CanExecute = true;
                return;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.CanExecute = false;
                return;
            }
        }
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Bar項目メニューを閉じる
                CloseContextMenu();

                //編集中のセルの編集状態を解除する
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                object misValue;
                // Up runs only when GetSelectedItem reports a selection. The cast relies on the
                // CanExecute handler, which disables the command for a null selection and for the
                // first element. RefreshData runs either way so the grid redraws the list.
                if (grdView.GetSelectedItem(out misValue))
                {
                    //グリッドビューのデータ行
                    this.m_oArrayOfBatchCreateItem.Up((BatchCreateItem)misValue);
                }
                grdCtrl.RefreshData();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                object oData;

                // Any non-null selection except the first element can move up; the blank row is
                // excluded because its data is null.
                if (grdView.GetSelectedItem(out oData) && oData != null && !oData.Equals(this.m_oArrayOfBatchCreateItem[0]))
                {
                    e.CanExecute = true;
                    return;
                }
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            e.CanExecute = false;
        }
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Bar項目メニューを閉じる
                CloseContextMenu();

                //編集中のセルの編集状態を解除する
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                object misValue;
                // Same flow as moving up, using Down on the selected item.
                if (grdView.GetSelectedItem(out misValue))
                {
                    //グリッドビューのデータ行
                    this.m_oArrayOfBatchCreateItem.Down((BatchCreateItem)misValue);
                }
                grdCtrl.RefreshData();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                object oData;

                // With a placeholder present, the last real item sits at Count - 2. For [a, b,
                // null], selecting b disables the command and selecting a enables it. The Count >=
                // 2 check keeps that index in range.
                if (grdView.GetSelectedItem(out oData) && oData != null)
                {
                    //空白行がある場合
                    if (m_oArrayOfBatchCreateItem.Contains(null))
                    {
                        //グリッドビューのデータ行
                        if (m_oArrayOfBatchCreateItem.Count >= 2 && !oData.Equals(this.m_oArrayOfBatchCreateItem[m_oArrayOfBatchCreateItem.Count - 2]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                    else if (!oData.Equals(this.m_oArrayOfBatchCreateItem[m_oArrayOfBatchCreateItem.Count - 1]))
                    {
                        // Without a placeholder, the item at Count - 1 is the one that cannot move
                        // down.
                        e.CanExecute = true;
                        return;
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            // Reached after the try falls through or fails, leaving the command disabled.
            e.CanExecute = false;
        }

        /// <summary>
        /// csvからインポート
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Asks for a single CSV file together with an encoding. The chosen encoding is used
            // both to read the file and to measure byte lengths.
            CustomOpenFileDialog oFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectCsv);
            oFileDialog.Title = GetString(Const.ResourceKey.Dialog.Title);
            oFileDialog.Filter = GetString(Const.ResourceKey.Dialog.Filter);

            //ファイルを1個のみを選択できるように設定
            oFileDialog.IsMultiSelect = false;

            // FileDialogを表示
            oFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;

            // Any result other than OK cancels the import and leaves the list unchanged.
            if (!oFileDialog.ShowDialog(this).Equals(EnumResult.OK))
            {
                return;
            }

            List<BatchCreateItem> listBatchCreateItem = new List<BatchCreateItem>();
            //ファイル読込
            Encoding oEncode = LibString.GetEncoding(oFileDialog.EncodeType);
            try
            {
                using (CustomStreamReader oStreamReader = new CustomStreamReader(oFileDialog.FileName, oEncode))
                {
                    // Fields are comma separated and may be enclosed in double quotes. Surrounding
                    // whitespace is kept, so it counts toward the byte lengths.
                    oStreamReader.DelimiteredCharacter = ',';
                    oStreamReader.QuotedCharacter = '\"';
                    oStreamReader.HasFieldsEnclosedInQuotes = true;
                    oStreamReader.TrimWhiteSpace = false;

                    while (!oStreamReader.EndOfData)
                    {
                        string[] strData = oStreamReader.ReadFields();
                        // The first row read becomes the items, one per field, named by the field
                        // text with CR and LF removed; later rows only widen lengths. If the first
                        // row yields no fields, the list stays empty and the next row is read as
                        // names instead.
                        if (listBatchCreateItem.Count() == 0)
                        {
                            //最初の行はなまえのみ
                            foreach (string sData in strData)
                            {
                                string sName = sData;

                                if (!string.IsNullOrEmpty(sName))
                                {
                                    sName = sName.Replace("\r", "");
                                    sName = sName.Replace("\n", "");
                                }

                                listBatchCreateItem.Add(new BatchCreateItem()
                                {
                                    Name = sName,
                                    Length = 1,
                                });
                            }
                            continue;
                        }
                        else
                        {
                            int nIndex = 0;
                            foreach (string sData in strData)
                            {
                                // Length becomes the largest byte count seen in that column under
                                // the chosen encoding. For example, values "ab" then "abcd" in
                                // UTF-8 give 2 and then 4, so Length ends at 4.
                                int nLen = oEncode.GetByteCount(sData);
                                // Fields are matched to items by position. A row with more fields
                                // than the first row indexes past the list and throws, which lands
                                // in the catch below. The grid list is only changed after the
                                // whole file is read, so a failure while reading leaves it as it
                                // was.
                                if (nLen > listBatchCreateItem[nIndex].Length)
                                {
                                    listBatchCreateItem[nIndex].Length = nLen;
                                }
                                nIndex++;
                            }
                        }
                    }
                }
                //リストを追加
                //空行があれば、削除しておく
                if (m_oArrayOfBatchCreateItem.Contains(null))
                {
                    // The placeholder is removed first so the imported items follow the existing
                    // real items instead of the blank row.
                    m_oArrayOfBatchCreateItem.Remove(null);
                }
                foreach (BatchCreateItem oBatchCreateItem in listBatchCreateItem)
                {
                    // Items past the limit are dropped. With limit 5 and [a, null] plus six
                    // imported names, the result is [a, n1, n2, n3, n4], and no placeholder is
                    // added back because the count has reached 5.
                    if (m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount)
                    {
                        m_oArrayOfBatchCreateItem.Add(oBatchCreateItem);
                    }
                }
                if (m_oArrayOfBatchCreateItem.Count < m_nMaxItemCount)
                {
                    m_oArrayOfBatchCreateItem.Add(null);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported with the Message.Ex_ImportFromFile text rather
                // than going through HandleException.
                Manager.App.OutputExceptionLog(ex);
                MessageBoxBase.ShowErrorLevelMessage(GetString("Message.Ex_ImportFromFile"));
                return;
            }
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sErrorMessage;
            // Only real items are checked. The first failing name shows its warning and returns,
            // leaving the dialog open and the list unchanged.
            foreach (BatchCreateItem oBatchCreateItem in m_oArrayOfBatchCreateItem.Where(oElement => oElement != null))
            {
                //Name
                if (LibUI.ValidateString(oBatchCreateItem.Name, false, 1, 128, EnumValidateType.Half, GetString(Const.ResourceKey.ItemName.ObjectName), out sErrorMessage) != EnumValidateResult.OK)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                    return;
                }
                // A name that passes the string check is then tested by
                // Manager.Input.IsSpaceObjectName, and a true result rejects it with the message
                // returned.
                if (Manager.Input.IsSpaceObjectName(oBatchCreateItem.Name, out sErrorMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                    return;
                }
            }
            //空白を削除しておく
            if (m_oArrayOfBatchCreateItem.Contains(null))
            {
                m_oArrayOfBatchCreateItem.Remove(null);
            }
            // The items, without the placeholder, are stored in DataContext as a separate List.
            // Setting DialogResult then ends the modal dialog.
            DataContext = m_oArrayOfBatchCreateItem.ToList();
            DialogResult = true;
        }
        /// <summary>
        /// Acts when a value is first typed into the blank input row (row data null, old value
        /// null, new value set) and adds a BatchCreateItem to the list for it.
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            //未入力→入力されたとき（新規行の更新）
            if (   e.OldValue == null
                && e.Value != null
                && e.Row == null)
            {
                //現在のセル状態が編集中の場合は、空行を削除できないので以下処理を行う
                //また、編集状態を保ち続ける必要があるため、
                //ShowEditorメソッドにより、もう1回入力状態にする。
                bool bIsKeepEdit = false;
                string sEditValue = string.Empty;
                // Below the limit, and only when the focused row is the last visible one, a new
                // item is inserted just before the trailing null so the blank row stays last. For
                // example, with limit 3, [a, null] becomes [a, new, null].
                if (grdCtrl.VisibleRowCount < m_nMaxItemCount)
                {
                    if (grdView.FocusedRowHandle >= grdCtrl.VisibleRowCount - 1)
                    {
                        if (grdView.ActiveEditor != null && grdView.ActiveEditor is TextEditBase)
                        {
                            TextEditBase txtEditBase = grdView.ActiveEditor as TextEditBase;
                            // When the active editor is a TextEditBase with IgnoreIMEValidate set,
                            // its current text is saved so it can be written back after the list
                            // changes and the editor is reopened.
                            if (txtEditBase != null && txtEditBase.IgnoreIMEValidate)
                            {
                                bIsKeepEdit = true;
                                sEditValue = (txtEditBase.EditValue != null) ? txtEditBase.EditValue.ToString() : string.Empty;
                            }
                        }
                        m_oArrayOfBatchCreateItem.Insert(m_oArrayOfBatchCreateItem.Count - 1, new BatchCreateItem());
                    }
                }
                else if (m_oArrayOfBatchCreateItem.Contains(null))
                {
                    if (grdView.ActiveEditor != null && grdView.ActiveEditor is TextEditBase)
                    {
                        TextEditBase txtEditBase = grdView.ActiveEditor as TextEditBase;
                        if (txtEditBase != null && txtEditBase.IgnoreIMEValidate)
                        {
                            bIsKeepEdit = true;
                            sEditValue = (txtEditBase.EditValue != null) ? txtEditBase.EditValue.ToString() : string.Empty;
                        }
                    }
                    // At the limit, the placeholder is replaced by a new item instead, so no blank
                    // row remains. For example, with limit 2, [a, null] becomes [a, new].
                    m_oArrayOfBatchCreateItem.Remove(null);
                    m_oArrayOfBatchCreateItem.Add(new BatchCreateItem());
                }
                // The saved text is written back only when it is non-empty.
                if (bIsKeepEdit && !string.IsNullOrEmpty(sEditValue))
                {
                    grdView.ShowEditor();
                    if (grdView.ActiveEditor != null)
                    {
                        grdView.ActiveEditor.EditValue = sEditValue;
                    }
                }

                // Posts the edit, refreshes the grid to show the changed list, and reopens the
                // editor so typing continues in the cell.
                grdView.PostEditor();
                grdCtrl.RefreshData();
                grdView.ShowEditor();
            }
        }
        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //セルの編集を優先とする。（Deleteコマンドより優先される）
            //編集中はBarManager側の処理を行わないように
            if (e.Key == Key.Delete)
            {
                // While a cell editor is open, Delete is left to the editor for editing text.
                if (grdView.ActiveEditor != null)
                {
                    return;
                }
                // Otherwise Delete runs DeleteCommand against the grid and is marked handled so it
                // goes no further.
                DeleteCommand.Execute(null, grdCtrl);
                e.Handled = true;
            }
        }
        /// <summary>
        /// NO列にテキストセット
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // In the number column, data rows show their visible index plus one, so the third
            // visible row shows 3. The null placeholder is not a BatchCreateItem and shows "*".
            if (e.Column.Name == "colNumber" && e.IsGetData)
            {
                if (grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) is BatchCreateItem)
                {
                    e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    e.Value = "*";
                }
            }
        }
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        #endregion


        #endregion
    }
}
