/*
 * Shows preset ML file entries in a grid bound to the view model passed to the constructor, and
 * sets toolbar hints and column behaviour from that view model's file type and editability. Grid
 * events keep ViewModel.SelectedMLFile in step with the selection, save settings when an entry's
 * enabled checkbox really changes, reorder the view model's list in memory when a column header
 * asks for a sort, and forward double-clicks on data rows to OpenCommand. Delete asks once for the
 * whole batch, then for each entry may remove the preset data file on disk before removing its
 * grid row.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System;

namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    /// <summary>
    /// MLファイル一覧画面
    /// </summary>
    public partial class MLFileListView : DockWindowView
    {
        #region コンストラクタ

        /// <summary>
        /// MLファイル一覧画面のコンストラクタ
        /// </summary>
        /// <param name="ViewModel">ViewModel</param>
        public MLFileListView(MLFileListViewModelBase ViewModel)
        {
            InitializeComponent();
            // DataContext must be set before the next two calls, because both read ViewModel,
            // which is a cast of DataContext, and dereference it without a null check.
            DataContext = ViewModel;
            SetUIString();
            SetIsEditable();
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 削除コマンドが実行可能かの判定
        /// </summary>
        public bool IsDeleteCommandCanExecute
        {
            // Both command checks share IsExistSelectedData, so delete and the enabled toggle are
            // always available under exactly the same conditions.
            get { return IsExistSelectedData(); }
        }

        /// <summary>
        /// 利用設定変更コマンドが実行可能かの判定
        /// </summary>
        public bool IsIsEnabeledCommandCanExecute
        {
            get { return IsExistSelectedData(); }
        }

        /// <summary>
        /// 利用設定列AllowFocusアクセサ
        /// </summary>
        /// <value>
        /// 編集フラグがtrueの場合は、true。<br />
        /// 編集フラグがfalseの場合は、falseを返します。
        /// </value>
        public bool IsColIsEnabledAllowFocus
        {
            // Passes straight through to the enabled column, whose focus flag SetIsEditable first
            // sets from ViewModel.IsEditable.
            get { return colIsEnabled.AllowFocus; }
            set { colIsEnabled.AllowFocus = value; }
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        private MLFileListViewModelBase ViewModel
        {
            // Yields null when DataContext is unset or of another type, which is why the event
            // handlers below check for null before doing any work.
            get { return DataContext as MLFileListViewModelBase; }
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 選ばれているMLファイル情報の取得
        /// </summary>
        /// <returns>
        ///選ばれているMLファイル情報のlist<br />
        /// </returns>
        public List<PresetMLFile> GetSelectedRowMLFiles()
        {

            #region 入力値を取得する

            //入力値を決定する
            if (grdView.ActiveEditor != null)
            {
                // Closes an open cell editor first so that an edit still in progress is ended
                // before the selected row objects are read.
                grdView.CloseEditor();
            }

            //選択行のMLファイル情報のlistを作成する
            List<PresetMLFile> lstSelectedMLFiles = new List<PresetMLFile>();
            // Each selected item is cast to PresetMLFile by the foreach; null entries are skipped,
            // so the result never contains null and is an empty list when nothing is selected.
            foreach (PresetMLFile oSelectedRow in grdView.SelectedRows)
            {
                //MLファイルがnullではなければ、
                if (oSelectedRow != null)
                {
                    //listに格納する
                    lstSelectedMLFiles.Add(oSelectedRow);
                }

            }

            #endregion

            return lstSelectedMLFiles;
        }

        /// <summary>
        /// 選ばれているMLファイル情報を削除する
        /// </summary>
        /// <returns>
        /// EnumResult値<br />
        /// </returns>
        /// <param name="lstDelMLFiles">削除対象MLファイル情報</param>
        public EnumResult Delete(List<PresetMLFile> lstDelMLFiles)
        {
            //削除対象のMLファイルがながい場合は終了する
            if (lstDelMLFiles == null || lstDelMLFiles.Count == 0)
            {
                // A null or empty list returns Cancel before any prompt is shown or the editor is
                // touched.
                return EnumResult.Cancel;
            }

            #region 入力値を取得する

            //入力値を決定する
            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            #endregion

            #region 選択状態を保持する

            // Holds the item the grid focuses after a row is removed; it stays null until the
            // first DeleteRow succeeds, and the finally block passes it to SetGridFocus either
            // way.
            object oSelectedMLFile = null;

            int nFocusedRow = int.MinValue;

            #endregion

            #region 削除を行う

            //プリセットデータファイルを削除する確認メッセージを表示する
            MessageBoxResult msgResult = MessageBoxBase.ShowQuestionLevelMessage(
                StringResource.MessageBoxText.DeletePresetDataFilePrompt,       // ---:プリセットデータファイルを削除しますか？\n
                MessageBoxButton.YesNoCancel,                                   // ---:「はい(Y)」「いいえ(N)」「キャンセル」ボタンを表示
                MessageBoxResult.No,                                            // ---:初期フォーカスを「いいえ」ボタンに設定
                "#AppName#");                                                   // ---:システム名

            //キャンセルされた場合は、終了する
            if (msgResult == MessageBoxResult.Cancel)
            {
                // Cancel leaves files and rows untouched; Yes deletes both the preset data files
                // and the rows, while No only removes the rows from the grid.
                return EnumResult.Cancel;
            }

            #region 各変数定義

            string sMLFilePath = string.Empty;      //MLファイルフルパス

            #endregion

            //削除対象MLファイル件数分、処理を繰り返す
            foreach (PresetMLFile oDelMLFile in lstDelMLFiles)
            {
                sMLFilePath = oDelMLFile.MLFilePath;
                #region プリセットデータファイルの削除を行う

                //「はい」が選ばれた場合、プリセットデータファイルの削除を行う
                if (msgResult == MessageBoxResult.Yes)
                {
                    // On Yes the disk file is removed before its row, and a failure stops the loop
                    // with Error: entries handled earlier stay deleted, this row and all later
                    // rows remain, and DeletePresetDataFile has already shown the error message.
                    if (DeletePresetDataFile(sMLFilePath) != EnumResult.OK)
                        return EnumResult.Error;
                }
                #endregion


                #region 行の削除を行う
                // Deleting the row and then reading the newly focused item lets the finally block
                // put focus back on a real row; finally also runs after the catch returns,
                // restoring whatever item was last captured.
                try
                {
                    //行の削除
                    grdView.DeleteRow(oDelMLFile);

                    //削除前に選択されていたデータが無いので次行を選択するように
                    grdView.GetFocusedItem(out nFocusedRow, out oSelectedMLFile);
                }
                catch (Exception ex)
                {
                    // A failed row removal is passed to HandleException and shown to the user, and
                    // Error is returned without processing the remaining entries.
                    HandleException(ex, false);

                    // メッセージを表示する
                    MessageBoxBase.ShowErrorLevelMessage(
                        ex.Message,                                 // ---:例外メッセージ
                        MessageBoxButton.OK,                        // ---:「OK」ボタンを表示
                        null,
                        "#AppName#");                               // ---:システム名

                    return EnumResult.Error;
                }
                finally
                {
                    //選択状態を復元する
                    grdView.SetGridFocus(oSelectedMLFile);
                }
                #endregion
            }
            // OK is reached only after every entry in the list has been processed without failure.
            return EnumResult.OK;
            #endregion
        }

        /// <summary>
        /// 選ばれているMLファイルの利用設定を変更する
        /// </summary>
        public void ChangeIsEnabeledState()
        {
            //選択行のMLファイル情報のlistを作成する
            List<PresetMLFile> lstSelectedMLFiles = GetSelectedRowMLFiles();
            foreach (PresetMLFile oMLFile in lstSelectedMLFiles)
            {
                // Each entry is flipped on its own rather than all set to one value, so a
                // selection of [true, false] becomes [false, true].
                oMLFile.IsEnabled = !oMLFile.IsEnabled;
            }
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// UI文言の設定を行う
        /// </summary>
        private void SetUIString()
        {
            // プリセット種別による置き換え名称
            string sPresetMLFileType = DisplayStringAttributePreset.GetEnumDisplayString(typeof(EnumPresetMLFileList), ViewModel.PresetMLFileType);

            // ツールバーBarItemのHint文字列を作成します。
            BarItemAdd.Hint = GetString("ToolBarAdd.Hint", sPresetMLFileType);
            // Every toolbar hint combines a resource key with the display string of the view
            // model's PresetMLFileType, so the same view reads correctly for each preset list
            // type.
            BarItemDelete.Hint = GetString("ToolBarDelete.Hint", sPresetMLFileType);
            BarItemIsEnabled.Hint = GetString("ToolBarIsEnabled.Hint", sPresetMLFileType);
            BarItemOpen.Hint = GetString("ToolBarOpen.Hint", sPresetMLFileType);
        }

        /// <summary>
        /// 画面編集不可状態の設定を行う
        /// </summary>
        private void SetIsEditable()
        {
            // 編集不可の場合は、ツールバーを折りたたむ
            ToolBarContainer.Visibility = ViewModel.IsEditable ? Visibility.Visible : Visibility.Collapsed;

            // グリッド状態の設定

            // 行番
            colRowNumber.Visible = true;
            // Column order is fixed as row number, file name, file path, enabled; only the enabled
            // column's visibility depends on IsEditable.
            colRowNumber.VisibleIndex = 0;
            colMLFileName.Visible = true;
            colMLFileName.VisibleIndex = 1;
            colMLFilePath.Visible = true;
            colMLFilePath.VisibleIndex = 2;
            colIsEnabled.Visible = ViewModel.IsEditable;
            colIsEnabled.VisibleIndex = 3;

            // フォーカス
            colRowNumber.AllowFocus = false;
            colMLFileName.AllowFocus = false;
            colMLFilePath.AllowFocus = false;
            // Only the enabled column can ever take focus, and only when editable; a read-only
            // view also switches to cell navigation and turns off the row cell menu.
            colIsEnabled.AllowFocus = ViewModel.IsEditable;

            // ソート
            colRowNumber.AllowMlSorting = false;
            // The row number column cannot be sorted because its value is computed from the source
            // index in grdCtrl_CustomUnboundColumnData rather than stored on the item.
            colMLFileName.AllowMlSorting = true;
            colMLFilePath.AllowMlSorting = true;
            colIsEnabled.AllowMlSorting = true;

            // 選択時の動作
            grdView.NavigationStyle = ViewModel.IsEditable ? GridViewNavigationStyle.Row : GridViewNavigationStyle.Cell;

            // コンテキストメニュー
            grdView.IsRowCellMenuEnabled = ViewModel.IsEditable;
        }

        /// <summary>
        /// プロパティ「Selected MLFile」を最新の状態に更新する
        /// </summary>
        private void SetSelectedMLFile()
        {
            // Called from both the focus and selection events; with no view model there is nothing
            // to update.
            if (ViewModel == null)
            {
                return;
            }

            // 複数行が選択されている場合は、「Selected MLFile」にnullをセットする
            if (!grdView.IsEqualSelectedRowFocusedRow())
            {
                // When the grid reports that the selected rows and the focused row differ, as with
                // a multi-row selection, no single file is published to the view model.
                ViewModel.SelectedMLFile = null;
                return;
            }

            #region 選択行のデータを取得する

            object oSelectedDataRow = null;
            grdView.GetSelectedItem(out oSelectedDataRow);

            #endregion

            // 「Selected MLFile」に反映する
            ViewModel.SelectedMLFile = oSelectedDataRow as PresetMLFile;
        }

        /// <summary>
        /// プリセットデータファイルを削除する
        /// </summary>
        /// <param name="sMLFilePath">MLファイルのフルパス</param>
        private EnumResult DeletePresetDataFile(string sMLFilePath)
        {
            string sPresetDataFilePath = string.Empty;

            // File.Delete does not throw when the file is absent, so a missing preset data file
            // still returns OK as long as its directory exists.
            try
            {
                // プリセットデータファイルのフルパスを取得する
                if (ViewModel.PresetMLFileType == EnumPresetMLFileList.LayoutFiles)
                {
                    // Layout lists use the layout file path; every other PresetMLFileType falls
                    // through to the sort file path.
                    sPresetDataFilePath = PresetDataFile.GetPresetLayoutFilePath(sMLFilePath);
                }
                else
                {
                    sPresetDataFilePath = PresetDataFile.GetPresetSortFilePath(sMLFilePath);
                }

                // プリセットデータファイルを削除する
                System.IO.File.Delete(sPresetDataFilePath);
            }
            catch (Exception ex)
            {
                // Any exception from building the path or from deleting is reported with its
                // message embedded in the failure text and turned into Error, which the caller
                // treats as a reason to stop.
                HandleException(ex, false);

                // メッセージを表示する
                MessageBoxBase.ShowErrorLevelMessage(
                    StringResource.MessageBoxText.GetDeletePresetDataFailed(ex.Message),  // ---:プリセットデータファイルを削除するのに失敗しました。\n{0}
                    MessageBoxButton.OK,                        // ---:「OK」ボタンを表示
                    null,
                    "#AppName#");                               // ---:システム名

                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 選択行のデータが存在するか判定を行う
        /// </summary>
        /// <returns>
        /// true：存在する<br />
        /// false：存在しない<br />
        /// </returns>
        /// <remark>
        /// 一覧にデータがないにもかかわらず削除ボタンにてExceptionが出ることがある<br />　
        /// 上記の原因となっているのは、RowCountが追加した分だけ増えないため<br />
        /// ※RowCountはリビルド時のみ増える<br />
        /// そのためリビルド時のみ有効なIsSelectedDataRow_AtCurrentdataSource()を使用して<br />
        /// 一覧にデータがない場合は、削除できないようにした<br />　
        /// </remark>
        private bool IsExistSelectedData()
        {
            // ローディング中は、falseを返す
            if (!this.IsLoaded)
            {
                // The checks run in order and the first failing one returns false; a view that is
                // not loaded yet never enables delete or the enabled toggle.
                return false;
            }

            // ViewModelが取れない場合は、falseを返す
            if (ViewModel == null)
            {
                return false;
            }

            // 一覧にDataがない場合は
            // (オンメモリのDataSourceを参照するので行追加だけだと、ぬけてるので特別処理）
            if (!(grdCtrl.ItemsSource is ArrayOfPresetMLFile))
            {
                // Any items source other than ArrayOfPresetMLFile, including null, counts as
                // having no data.
                return false;
            }

            // 選択行がデータ行でない場合は、falseを返す。
            if (!grdView.IsSelectedDataRow(false))
            {
                // The grid itself must report a data row as selected; without one the buttons stay
                // disabled.
                return false;
            }

            // 各ボタンを使用可能状態にする
            return true;
        }
        #endregion

        #region イベントメソッド（グリッド）

        /// <summary>
        /// カスタム非バインド列の取得
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.Column == colRowNumber && e.IsGetData)
            {
                // ListSourceRowIndex is zero-based, so the first source row shows 1; numbers
                // follow the order of the source list, which is what grdView_RequestSort reorders.
                e.Value = e.ListSourceRowIndex + 1;
            }
        }

        /// <summary>
        /// 行値変更前イベントの取得
        /// </summary>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            //画面が表示されていないとフォーカスエラーとなる為、return
            if (ViewModel == null)
            {
                return;
            }

            // イベント発生列が「利用設定」の時だけ、処理を行う
            if (e.Column != colIsEnabled)
            {
                // Only edits in the enabled column are posted at once, so the checkbox value
                // reaches the row without waiting for focus to leave the cell.
                return;
            }

            //行の値を更新する。（利用設定を変更しても保存ボタンが使用可能にならない）
            grdView.PostEditor();
        }

        /// <summary>
        /// 行値変更後イベントの取得
        /// </summary>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //画面が表示されていないとフォーカスエラーとなる為、return
            if (ViewModel == null)
            {
                return;
            }

            // イベント発生列が「利用設定」の時だけ、処理を行う
            if (e.Column != colIsEnabled)
            {
                return;
            }

            #region 利用設定欄以外の情報を取得する

            // 利用設定の変更前と変更後が異なっているか
            if (!(e.OldValue is bool) || !(e.Value is bool))
            {
                // A null or non-bool old or new value is ignored rather than cast, so no save
                // happens for it.
                return;
            }

            bool blOldValue = (bool)e.OldValue;         // 変更前
            bool blChangeValue = (bool)e.Value;         // 変更後

            // 利用設定に変更がない場合は、処理を行わない。
            if (blOldValue == blChangeValue)
            {
                // Only a real flip, such as false to true, reaches SavePresetSettings; writing
                // back the same value does not save.
                return;
            }
            #endregion

            // 保存処理
            ViewModel.SavePresetSettings();

        }

        /// <summary>
        /// データ列のソートの取得
        /// </summary>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            #region データソートを行う

            bool blIsAscending;

            // Only Ascending and Descending lead to a sort; any other order returns without
            // touching the data.
            switch (eNewSortOrder)
            {
                //新しいソート順タイプが昇順の時
                case EnumSortOrder.Ascending:
                    blIsAscending = true;
                    break;

                //新しいソート順タイプが降順の時
                case EnumSortOrder.Descending:
                    blIsAscending = false;
                    break;

                //それ以外の時
                default:
                    return;
            }

            // Stays null unless the column is one of the three data columns, and is a lazy query
            // over PresetMLFiles until it is materialised.
            IOrderedEnumerable<PresetMLFile> oSortedPresetMLFiles = null;

            #region switch文

            // 現在のソート順を基に、「データ」をソートする
            if (oNewSortedColumn == colMLFileName)
            {
                if (blIsAscending)
                {
                    // OrderBy is stable, so rows with equal names keep their previous relative
                    // order.
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderBy(oRowItem => oRowItem.MLFileName);
                }
                else
                {
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderByDescending(oRowItem => oRowItem.MLFileName);
                }
            }
            else if (oNewSortedColumn == colMLFilePath)
            {
                if (blIsAscending)
                {
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderBy(oRowItem => oRowItem.MLFilePath);
                }
                else
                {
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderByDescending(oRowItem => oRowItem.MLFilePath);
                }
            }
            else if (oNewSortedColumn == colIsEnabled)
            {
                if (blIsAscending)
                {
                    // For booleans, false sorts before true in ascending order, so disabled
                    // entries come first.
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderBy(oRowItem => oRowItem.IsEnabled);
                }
                else
                {
                    oSortedPresetMLFiles = ViewModel.PresetMLFiles.OrderByDescending(oRowItem => oRowItem.IsEnabled);
                }
            }
            #endregion

            // A sort request on any other column, such as the row number, ends here with the data
            // unchanged.
            if (oSortedPresetMLFiles == null)
            {
                return;
            }
            #endregion

            #region ソートしたデータで差分保持型データが置き換える

            string sException;
            // ToList runs before Sort is called, so the lazy query has read PresetMLFiles
            // completely before Sort changes that list; a failed sort reports its message as a
            // warning.
            if (!ViewModel.PresetMLFiles.Sort(oSortedPresetMLFiles.ToList<PresetMLFile>(), out sException))
            {
                // 変更に失敗した場合は、
                MessageBoxBase.ShowWarnningLevelMessage(
                    sException,                                     // ---:例外メッセージ
                    MessageBoxButton.OK,                            // ---:「OK」ボタンを表示
                    null,
                    "#AppName#");                                   // ---:システム名

            }
            #endregion
        }

        /// <summary>
        /// フォーカス変更イベント
        /// キャンセルボタンなしモードの時のみ使用可能
        /// </summary>
        private void grdView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The focus and selection events both refresh SelectedMLFile, so the view model is
            // kept up to date whichever of the two the grid raises in its current mode.
            SetSelectedMLFile();
        }

        /// <summary>
        /// 選択内容変更イベント
        /// キャンセルボタンありモードの時のみ使用可能
        /// </summary>
        private void grdView_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Same refresh as the focus event, so a selection change without a focus change still
            // updates SelectedMLFile.
            SetSelectedMLFile();
        }

        /// <summary>
        /// マウスダブルクリックイベント
        /// </summary>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            #region 初期判定

            //左クリック以外は抜ける
            if (e.ChangedButton != MouseButton.Left)
            {
                // Only the left button opens a file; other buttons are ignored.
                return;
            }

            //画面が表示されていないとフォーカスエラーとなる為、return
            if (ViewModel == null)
            {
                return;
            }

            //ダブルクリックされていない箇所は抜ける
            if (!MlGridView.IsDataRowHandle(grdView.GetRowHandleByMouseEventArgs(e)))
            {
                // Double-clicks that do not land on a data row, such as on headers or empty space,
                // are ignored.
                return;
            }

            //ダブルクリック時に実行する処理が無い場合は抜ける
            if (!ViewModel.OpenCommand.CanExecute(sender, grdView))
            {
                // CanExecute receives the same sender and grid as Execute, so opening is only
                // attempted when the command accepts those same arguments.
                return;
            }
            #endregion

            // 「開く」ボタンをクリックしたことと同じ動作をする
            ViewModel.OpenCommand.Execute(sender, grdView);
        }
        #endregion

    }
}
