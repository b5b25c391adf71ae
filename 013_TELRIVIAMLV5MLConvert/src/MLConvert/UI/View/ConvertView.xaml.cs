/*
 * Code-behind for a view that lists files to convert in a grid and shows how many there are.
 * Header clicks on the grid go through dxgtbvSerch_RequestSort to SortExecute, which builds an
 * ordered copy of the ViewModel's ConvertList, hands it to the list's own Sort and then renumbers
 * each row. Folder-browse buttons write the chosen paths into the ViewModel. Checkbox edits are
 * committed at once so the start command's can-execute state follows the selection.
 * StatusCellTemplateSelector picks per-row cell templates from each item's status and file type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.MLConvert.MLConvert.Data;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.File;


namespace TELRIVIA.MLV5.MLConvert.MLConvert.UI.View
{
    /// <summary>
    /// ConvertView.xaml の相互作用ロジック
    /// </summary>
    public partial class ConvertView : LingualUserControl
    {
        /// <summary>出力形式</summary>
        public static readonly DependencyProperty OutPutFolderItemsProperty = DependencyProperty.Register("OutPutFolderItems", typeof(List<ComboBoxEditItem>), typeof(ConvertView), new PropertyMetadata(null));

        /// <summary>
        /// ツール名
        /// </summary>
        public string Title { get; set; }

        /// <summary>出力形式</summary>
        public List<ComboBoxEditItem> OutPutFolderItems
        {
            // Reads the dependency property, so XAML bindings on OutPutFolderItems see the list
            // that the constructor assigns.
            get { return (List<ComboBoxEditItem>)GetValue(OutPutFolderItemsProperty); }
            // The setter is private: the items are assigned in the constructor and not replaced
            // elsewhere in this class.
            private set { SetValue(OutPutFolderItemsProperty, value); }
        }


        /// <summary>
        /// ViewModel
        /// </summary>
        public ConvertViewModel ViewModel
        {
            get
            {
                // Falls back to a new ConvertViewModel when DataContext is null or of another
                // type, so callers never get null; that fallback is created on each access and is
                // not stored.
                return (this.DataContext as ConvertViewModel) ?? new ConvertViewModel();
            }
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertView()
        {
            // InitializeComponent creates the named elements such as beditNum and the grid
            // columns, so it has to run before any of them are touched below.
            InitializeComponent();
            // Builds one combo item per value of EnumOutputType and uses the display strings
            // defined for that enum.
            this.OutPutFolderItems = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumOutputType));
            // Sets the first file-count text. After this, the count is refreshed by
            // ConvertList_CollectionChanged once LingualUserControl_DataContextChanged has hooked
            // the list.
            beditNum.Content = GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
        }

        /// <summary>
        /// グリットのカラムサイズ調整
        /// </summary>
        public void BestFitConvertList()
        {
            // Sizes every column of the grid view to fit its current content.
            dxgtbvSerch.BestFitColumns();
        }

        /// <summary>
        /// グリットの編集 切り替え
        /// </summary>
        /// <param name="bIsEnable"></param>
        public void EditingChangeConvertList(Boolean bIsEnable)
        {
            // AllowEditing takes a DevExpress DefaultBoolean rather than a bool, so the flag is
            // mapped by hand; the focus and sorting flags below take the bool directly.
            if (bIsEnable)
            {
                this.grdColSelect.AllowEditing = DefaultBoolean.True;
            }
            else
            {
                this.grdColSelect.AllowEditing = DefaultBoolean.False;
            }
            // Passing false to all of these locks the list as one switch. The checkbox column can
            // then be neither edited nor focused, and none of the six columns reacts to
            // header-click sorting.
            this.grdColSelect.AllowFocus = bIsEnable;
            this.grdColSelect.AllowMlSorting = bIsEnable;
            this.grdColFileName.AllowMlSorting = bIsEnable;
            this.grdColFileType.AllowMlSorting = bIsEnable;
            this.grdColCreateDateTime.AllowMlSorting = bIsEnable;
            this.grdColUpdateDateTime.AllowMlSorting = bIsEnable;
            this.grdColConvertStatus.AllowMlSorting = bIsEnable;
        }

        /// <summary>
        /// grd 指定行にカーソルセットする
        /// </summary>
        /// <param name="oItem"></param>
        public void SetGridFocus(ConvertItem oItem)
        {
            // Delegates to the grid view, which moves the focused row to the given item.
            dxgtbvSerch.SetGridFocus(oItem);
        }

        /// <summary>
        /// 昇順降順符号クリア
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            // Clears the sort direction marks from every column header of the grid view.
            this.dxgtbvSerch.AllClearMlSortSymbol();
        }

        /// <summary>
        /// 変換状態のソート順取得
        /// </summary>
        /// <param name="eConvertStatus"></param>
        /// <returns></returns>
        private int GetConvertStatusSortOrder(EnumConvertStatus eConvertStatus)
        {
            // Any status not listed below, such as Converting, keeps 0. It sorts ahead of BeforeConvert when
            // ascending and after Cancel when descending.
            int nSortOrder = 0;
            // Returns a rank that only the status-column sort in SortExecute uses, because
            // ordering by this number gives a custom order instead of the enum's own.
            switch (eConvertStatus)
            {
                case EnumConvertStatus.BeforeConvert:
                    {
                        // The ascending order is BeforeConvert(1), ConvertedError(2), ConvertedOK(3),
                        // ConvertedInfo(4). For example, rows OK, before and error come out as before, error, OK.
                        nSortOrder = 1;
                        break;
                    }
                case EnumConvertStatus.ConvertedError:
                    {
                        nSortOrder = 2;
                        break;
                    }
                case EnumConvertStatus.ConvertedOK:
                    {
                        nSortOrder = 3;
                        break;
                    }
                case EnumConvertStatus.ConvertedInfo:
                    {
                        nSortOrder = 4;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return nSortOrder;

        }

        /// <summary>
        /// ヘッダ列クリックによるソート
        /// </summary>
        /// <param name="bAscending"></param>
        /// <param name="sSortColumnName"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(EnumSortOrder bAscending, String sSortColumnName, out String sMessage)
        {
            // The message starts out empty and the result starts out false. An unlisted column
            // name leaves lbsSort null, so the method then returns false with an empty message.
            sMessage = String.Empty;
            Boolean bResult = false;

            // 待機カーソル
            var oOldCursor = Cursor;
            // A wait cursor is shown for the whole sort, and the finally block restores the
            // previous one even if sorting throws.
            Cursor = Cursors.Wait;
            try
            {
                // Suspends grid refreshes while the list is reordered and renumbered, so the grid
                // redraws once. EndDataUpdate in the finally block keeps this call paired even on
                // failure.
                this.grdCtrl.BeginDataUpdate();

                // ソートリスト生成
                List<ConvertItem> lbsSort = null;
                // The switch keys on the column control's Name as set in XAML, not on its
                // FieldName. A column renamed in XAML without updating these cases is silently not
                // sorted.
                switch (sSortColumnName)
                {
                    case "grdColSelect":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // 昇順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.IsSelect select oSortItem;
                                // ToList takes the ordered snapshot before ConvertList is changed,
                                // because the deferred query reads ConvertList itself.
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                // 降順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.IsSelect descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }
                    case "grdColFileName":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // 昇順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.FileName select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                // 降順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.FileName descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }
                    case "grdColFileType":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // 昇順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.FileType select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                // 降順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.FileType descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }
                    case "grdColCreateDateTime":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // 昇順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.CreateDateTime select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                // 降順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.CreateDateTime descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }
                    case "grdColUpdateDateTime":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // 昇順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.UpdateDateTime select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                // 降順
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby oSortItem.UpdateDateTime descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }
                    case "grdColConvertStatus":
                        {
                            // カスタムソート
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                // Orders rows by the rank from GetConvertStatusSortOrder rather
                                // than by the enum value.
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby GetConvertStatusSortOrder(oSortItem.ConvertStatus) select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            else
                            {
                                var oSortedList = from oSortItem in this.ViewModel.ConvertList orderby GetConvertStatusSortOrder(oSortItem.ConvertStatus) descending select oSortItem;
                                lbsSort = oSortedList.ToList();
                            }
                            break;
                        }

                    default:
                        break;
                }

                // 並び替え実施
                if (lbsSort != null)
                {
                    // ConvertList's own Sort applies the ordered snapshot, reports success and
                    // fills sMessage, which the caller shows on failure.
                    bResult = ViewModel.ConvertList.Sort(lbsSort, out sMessage);

                    // ソートしたので番号を再設定
                    int i = 1;
                    foreach (var oConvertItem in this.ViewModel.ConvertList)
                    {
                        oConvertItem.No = i;
                        i++;
                    }
                }
            }
            finally
            {
                // 更新再開
                this.grdCtrl.EndDataUpdate();

                // コーソル戻し
                Cursor = oOldCursor;
            }
            // False means either an unlisted column or a failure reported by ConvertList.Sort.
            return bResult;
        }


        /// <summary>
        /// フォルダ参照　対象フォルダ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFolderSerch_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The search folder dialog hides the new-folder button because only an existing folder
            // makes sense as a source, while the output dialog below allows creating one.
            CustomOpenFolderDialog dialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);
            dialog.Title = GetString("convertFolder.Description");
            dialog.ShowNewFolderButton = false;

            // SearchFolder is assigned only when the dialog returns OK; cancelling keeps the
            // previous value.
            if (dialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                ViewModel.SearchFolder = dialog.FilePath;
            }

        }

        /// <summary>
        /// フォルダ参照　変換後フォルダ指定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFolderOutput_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            var oCustomOpenFolderDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileConvertFolder);
            oCustomOpenFolderDialog.Title = GetString("outputFolder.Description");
            oCustomOpenFolderDialog.ShowNewFolderButton = true;

            // Like the search dialog, this writes OutPutFolder only on OK, so cancelling leaves
            // the current output path unchanged.
            if (oCustomOpenFolderDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                ViewModel.OutPutFolder = oCustomOpenFolderDialog.FilePath;
            }
        }

        /// <summary>
        /// データコンテキストが変更になった
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Removing the handler before adding it keeps a repeated DataContext change from
            // attaching ConvertList_CollectionChanged twice to the same list.
            if (ViewModel != null)
            {
                ViewModel.ConvertList.CollectionChanged -= ConvertList_CollectionChanged;
                ViewModel.ConvertList.CollectionChanged += ConvertList_CollectionChanged;
            }
        }

        /// <summary>
        /// ファイル一覧のデータが変更になった
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ConvertList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add, remove or reset of ConvertList and rewrites the localized count
            // text with the current number of items.
            beditNum.Content = GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
        }

        /// <summary>
        /// ソート要求
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void dxgtbvSerch_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // With no new sort column there is nothing to order by, so the request is ignored and
            // the list keeps its order.
            if (oNewSortedColumn == null)
            {
                return;
            }

            String sMessage = String.Empty;
            // On failure the user sees the message that ConvertList.Sort reported; the grid has
            // still been renumbered inside SortExecute.
            if (!SortExecute(eNewSortOrder, oNewSortedColumn.Name, out sMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }
        }

        /// <summary>
        /// grid セル値 変更前イベント
        /// セル値変更対象カラム：チェックボックスのみ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxgtbvSerch_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // チェック対象カラムのみ即時更新を行う
            if (e.Column.Name == grdColSelect.Name)
            {
                // PostEditor writes the checkbox value to the row at once instead of when the cell
                // loses focus. The change then reaches CellValueChanged, and so the command
                // refresh, on the click itself.
                dxgtbvSerch.PostEditor();
            }
        }

        /// <summary>
        /// グリッドのセル値変更後に変換開始コマンドの実行可否を更新する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxgtbvSerch_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Asks the start command to re-evaluate whether conversion can run. For example,
            // checking the first box can enable the start button right away.
            ViewModel.ConvertStartCommand.UpdateCanExecute();
        }

    }

    #region グリッドのセルテンプレートを動的に切り替える
    /// <summary>
    /// グリッドのセルテンプレートを動的に切り替える
    /// </summary>
    public class StatusCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// WPF calls this for each cell that uses the selector. Returning null or the base result
        /// leaves the column's default display in place.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only DevExpress grid cell data and a framework element container are handled. The
            // element is needed because templates are looked up as resources starting from it.
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if ((cellData != null) && (element != null))
            {
                // セルがコンバートアイテムの場合
                ConvertItem oConvertItem = cellData.RowData.Row as ConvertItem;
                if (oConvertItem != null)
                {
                    // カラム名判定
                    if (cellData.Column.FieldName == "ConvertStatusString")
                    {
                        // The progress template is used only while a row is Converting. Returning
                        // null lets the column fall back to its default text display for every
                        // other status.
                        if (oConvertItem.ConvertStatus == EnumConvertStatus.Converting)
                        {
                            // TryFindResource searches up from the cell element and returns null
                            // when the key is missing, so a missing template shows the default
                            // display instead of throwing.
                            return (DataTemplate)element.TryFindResource("PROGRESS");
                        }
                        return null;
                    }
                    else if (cellData.Column.FieldName == "FileName")
                    {
                        // FileName cells of Layout rows get V4LAYOUT and Sort rows get V4SORT. Any
                        // other file type falls through to the base selector below.
                        if (oConvertItem.FileType == Common.MLConvert.EnumFileType.Layout)
                        {
                            return (DataTemplate)element.TryFindResource("V4LAYOUT");
                        }
                        else if (oConvertItem.FileType == Common.MLConvert.EnumFileType.Sort)
                        {
                            return (DataTemplate)element.TryFindResource("V4SORT");
                        }
                    }
                }
            }
            // Reached for every cell not handled above, including unknown columns and FileName
            // cells whose file type is neither Layout nor Sort.
            return base.SelectTemplate(item, container);
        }
    }
    #endregion
}
