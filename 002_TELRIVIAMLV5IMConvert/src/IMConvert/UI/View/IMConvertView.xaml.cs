/*
 * Code-behind for a WPF user control that lists files to convert in a DevExpress grid and keeps
 * that grid in step with an IMConvertViewModel. The constructor installs the view model as
 * DataContext, fills the output-type combo items and shows the starting row count; after that,
 * CollectionChanged on ConvertList keeps the count label current. A column-header sort request
 * flows from dxgtbvSerch_RequestSort into SortExecute, which builds a sorted copy with LINQ, hands
 * it to ConvertList.Sort and renumbers every item's No. The two folder buttons write the chosen
 * path into the view model, and StatusCellTemplateSelector swaps in a progress template for status
 * cells of rows being converted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.IMConvert.IMConvert.Data;

namespace TELRIVIA.MLV5.IMConvert.IMConvert.UI.View
{
    /// <summary>
    /// IMConvertView.xaml の相互作用ロジック
    /// </summary>
    public partial class IMConvertView : LingualUserControl
    {
        #region DependencyProperty
        /// <summary>
        /// Backing store for OutPutFolderItems so XAML can bind to it; the default is null until
        /// the constructor assigns the list.
        /// </summary>
        public static readonly DependencyProperty OutPutFolderItemsProperty =
            DependencyProperty.Register("OutPutFolderItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(IMConvertView), new PropertyMetadata(null));

        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IMConvertView()
        {
            // Must run first, because the named elements used below, such as beditNum, exist only
            // after it.
            InitializeComponent();

            // ViewModelの設定
            this.DataContext = new IMConvertViewModel();

            // One combo item per EnumOutputType value; the private setter means only this control
            // assigns the list.
            OutPutFolderItems = DisplayStringAttributeMLConvert.CreateComboBoxEditItemsForEnum(typeof(EnumOutputType));

            // 変換一覧表示数の表示
            this.beditNum.Content =
                this.GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
        }

        /// <summary>
        /// IMConvertViewModelの取得
        /// </summary>
        public IMConvertViewModel ViewModel
        {
            // Never returns null, so callers can dereference ViewModel directly.
            get
            {
                // Uses "as" so a DataContext of another type yields null here instead of throwing.
                IMConvertViewModel oDataContext = this.DataContext as IMConvertViewModel;
                if (oDataContext == null)
                {
                    // This fresh instance is not stored in DataContext, so a new one is made on
                    // each such call and any change made to it is not kept.
                    return new IMConvertViewModel();
                }
                return oDataContext;
            }
        }

        /// <summary>
        /// CLR wrapper over OutPutFolderItemsProperty, read through GetValue so bindings and XAML
        /// see the same value.
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> OutPutFolderItems
        {
            get
            {
                return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(OutPutFolderItemsProperty);
            }
            private set
            {
                SetValue(OutPutFolderItemsProperty, value);
            }
        }
        #region 公開メソッド
        /// <summary>
        /// ソートやファイルの追加等の状態により変換ファイル一覧をクリアまたはクリアできないようにする。
        /// </summary>
        /// <param name="bIsEnable"></param>
        public void EditingChangeConvertList(bool bIsEnable)
        {
            // The same flag goes to all four sortable columns, so sorting is either enabled or
            // disabled for the whole grid at once.
            this.grdColFileName.AllowMlSorting = bIsEnable;
            this.grdColCreateDateTime.AllowMlSorting = bIsEnable;
            this.grdColUpdateDateTime.AllowMlSorting = bIsEnable;
            this.grdColConvertStatus.AllowMlSorting = bIsEnable;
        }

        /// <summary>
        /// 引数で指定したアイテムにGridの行項目にフォーカスを合わせる。
        /// </summary>
        /// <param name="oItem"></param>
        public void SetGridFocus(IMConvertItem oItem)
        {
            // Delegates to the grid view; oItem should be a row object held in ConvertList.
            this.dxgtbvSerch.SetGridFocus(oItem);
        }
        /// <summary>
        /// ソートマークの初期化
        /// </summary>
        public void AllClearMlSortSymbol()
        {
            // Delegates to the grid view to clear the sort marks on its column headers.
            this.dxgtbvSerch.AllClearMlSortSymbol();
        }
        #endregion
        #region プライベートメソッド
        /// <summary>
        /// 変換状況のソート順ご序列
        /// </summary>
        /// <param name="eConvertStatus"></param>
        /// <returns></returns>
        private int GetConvertStatusSortOrder(EnumConvertStatus eConvertStatus)
        {
            // Maps each status to a sort rank: Converting 1, ConvertedOK 2, ConvertedWarn 3,
            // ConvertedError 4, anything else 0. Ascending, the rows [ConvertedError, Converting,
            // initial] become initial (0), Converting (1), ConvertedError (4).
            switch (eConvertStatus)
            {
                // 変換中
                case EnumConvertStatus.Converting:
                    return 1;
                // 変換完了
                case EnumConvertStatus.ConvertedOK:
                    return 2;
                // 変換完了ファイル有
                case EnumConvertStatus.ConvertedWarn:
                    return 3;
                // 変換不正
                case EnumConvertStatus.ConvertedError:
                    return 4;
                // 初期化
                default:
                    return 0; ;
            }
        }

        /// <summary>
        /// ソート実行
        /// </summary>
        /// <param name="bAscending"></param>
        /// <param name="sSortColumnName"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(EnumSortOrder bAscending, string sSortColumnName, out string sMessage)
        {
            // The out message starts empty and the result stays false unless ConvertList.Sort
            // reports success.
            sMessage = string.Empty;
            bool bResult = false;

            // The current cursor is saved so the finally block can put it back after the wait
            // cursor.
            Cursor oOldCursor = this.Cursor;
            Cursor = Cursors.Wait;
            try
            {
                // ソートのためフレッシュが始まる前にローディングパネルを表示を開始
                grdCtrl.BeginDataUpdate();

                // ソート結果を格納する変数
                List<IMConvertItem> oSortItem = null;


                // ソート列により該当列を比較したソート実行
                switch (sSortColumnName)
                {
                    // ファイル名
                    case "grdColFileName":
                        // 列ヘッダーのクリック昇順
                        if (bAscending == EnumSortOrder.Ascending)
                        {
                            // LINQ OrderBy is stable, so rows with equal file names keep their
                            // current relative order; ToList builds a separate list that is then
                            // passed to ConvertList.Sort.
                            oSortItem = ViewModel.ConvertList.OrderBy(oItem => oItem.FileName).ToList<IMConvertItem>();
                        }
                        else
                        {
                            oSortItem = ViewModel.ConvertList.OrderByDescending(oItem => oItem.FileName).ToList<IMConvertItem>();
                        }
                        break;
                    // ファイル作成日時
                    case "grdColCreateDateTime":
                        // 列ヘッダークリック昇順
                        if (bAscending == EnumSortOrder.Ascending)
                        {
                            // Sorts by the item's CreateDateTime value itself, not by its
                            // displayed text.
                            oSortItem = ViewModel.ConvertList.OrderBy(oItem => oItem.CreateDateTime).ToList<IMConvertItem>();
                        }
                        else
                        {
                            oSortItem = ViewModel.ConvertList.OrderByDescending(oItem => oItem.CreateDateTime).ToList<IMConvertItem>();
                        }
                        break;
                    // ファイル更新
                    case "grdColUpdateDateTime":
                        // 列ヘッダークリック昇順
                        if (bAscending == EnumSortOrder.Ascending)
                        {
                            // Same pattern as the creation-date column, keyed on UpdateDateTime.
                            oSortItem = ViewModel.ConvertList.OrderBy(oItem => oItem.UpdateDateTime).ToList<IMConvertItem>();
                        }
                        else
                        {
                            oSortItem = ViewModel.ConvertList.OrderByDescending(oItem => oItem.UpdateDateTime).ToList<IMConvertItem>();
                        }
                        break;
                    // 変換状況
                    case "grdColConvertStatus":
                        //  列ヘッダークリック昇順
                        if (bAscending == EnumSortOrder.Ascending)
                        {
                            // The status column sorts by the rank from GetConvertStatusSortOrder,
                            // not alphabetically by the displayed status text.
                            oSortItem = ViewModel.ConvertList.OrderBy(oItem => GetConvertStatusSortOrder(oItem.ConvertStatus)).ToList<IMConvertItem>();
                        }
                        else
                        {
                            oSortItem = ViewModel.ConvertList.OrderByDescending(oItem => GetConvertStatusSortOrder(oItem.ConvertStatus)).ToList<IMConvertItem>();
                        }
                        break;
                }

                // A column name matching no case leaves oSortItem null, so the method returns
                // false with an empty message; the finally block still ends the data update and
                // restores the cursor.
                if (oSortItem == null) return bResult;

                // 新規にソートした結果を出力
                bResult = ViewModel.ConvertList.Sort(oSortItem, out sMessage);

                // Renumbers No from 1 in the list's new order, e.g. three rows become 1, 2, 3 from
                // top to bottom; this runs whatever ConvertList.Sort returned.
                int iAddNo = 1;
                foreach (IMConvertItem oItem in ViewModel.ConvertList)
                {
                    oItem.No = iAddNo;
                    iAddNo = iAddNo + 1;
                }
            }
            finally
            {
                // ソート終わったので、データ更新を終了しローディングパネルを非表示連絡
                grdCtrl.EndDataUpdate();

                // Restored in finally so the wait cursor is cleared even when sorting throws.
                Cursor = oOldCursor;
            }

            return bResult;
        }
        #endregion
        #region イベントハンドラ
        /// <summary>
        /// 変換フォルダを指定するボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFolderSerch_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The search-folder dialog hides the new-folder button, since the folder to search
            // must already exist.
            CustomOpenFolderDialog oCustomOpenFolderDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);

            oCustomOpenFolderDialog.Title = GetString("convertFolder.Description");
            oCustomOpenFolderDialog.ShowNewFolderButton = false;

            //フォルダ選択画面表示
            if (oCustomOpenFolderDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                // SearchFolder changes only when the user confirms with OK; cancelling leaves the
                // previous value.
                ViewModel.SearchFolder = oCustomOpenFolderDialog.FilePath;
            }
        }

        /// <summary>
        /// DataContexChanged発生
        /// 変換リストが変更された時にListCpunt連絡スをにイベント連絡を追加する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Always true, because the ViewModel getter never returns null.
            if (ViewModel != null)
            {
                // Removing before adding keeps exactly one subscription on this list even if
                // DataContextChanged fires more than once for it.
                ViewModel.ConvertList.CollectionChanged -= ConvertList_CollectionChanged;
                ViewModel.ConvertList.CollectionChanged += ConvertList_CollectionChanged;
            }
        }

        /// <summary>
        /// 変換リストが変更された時に一覧表示数を更新する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConvertList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 一覧表示数の表示
            this.beditNum.Content =
                this.GetString("beditFileCount.Content", this.ViewModel.ConvertList.Count);
        }
        /// <summary>
        /// セルの値が変更されたら編集値を確定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxgtbvSerch_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Commits the editor's value while the cell is still changing, so the bound item is
            // updated at once rather than when the cell loses focus.
            this.dxgtbvSerch.PostEditor();
        }
        /// <summary>
        /// ソートが実行されたため、ソート処理を実行
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void dxgtbvSerch_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // Filled by SortExecute and shown only when sorting fails.
            string sMessage = null;

            // A request with no new sort column, such as a cleared sort, leaves the list
            // untouched.
            if (oNewSortedColumn == null) return;

            // ソートの実行
            if (this.SortExecute(eNewSortOrder, oNewSortedColumn.Name, out sMessage) == false)
            {
                // ソートできなかった場合
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// 出力フォルダを指定するボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteFolderOutput_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the search-folder button, this dialog offers a new-folder button so the
            // output folder can be created here.
            CustomOpenFolderDialog oCustomOpenFolderDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileConvertFolder);

            oCustomOpenFolderDialog.Title = GetString("outputFolder.Description");
            oCustomOpenFolderDialog.ShowNewFolderButton = true;
            //フォルダ選択画面表示
            if (oCustomOpenFolderDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                // Written only when the dialog returns OK.
                this.ViewModel.OutPutFolder = oCustomOpenFolderDialog.FilePath;
            }
        }
        #endregion
    }

    /// <summary>
    /// Chooses the cell template per grid cell, based on the row's IMConvertItem and the column.
    /// </summary>
    public class StatusCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts use "as", so an unexpected item or container type falls through to the
            // base selector.
            DevExpress.Xpf.Grid.EditGridCellData oEdit = item as DevExpress.Xpf.Grid.EditGridCellData;
            FrameworkElement oRoot = container as FrameworkElement;

            if (oEdit != null && oRoot != null)
            {
                // 対象列の情報 : ConvertStatusString
                IMConvertItem oItem = oEdit.RowData.Row as IMConvertItem;
                // Applies only to the ConvertStatusString column of rows that are IMConvertItem;
                // other columns fall through to the base selector.
                if (oItem != null && oEdit.Column.FieldName == "ConvertStatusString")
                {
                    if (oItem.ConvertStatus == EnumConvertStatus.Converting)
                    {
                        // TryFindResource looks upward from the cell container for the resource
                        // keyed "PROGRESS" and yields null if it is not found.
                        return oRoot.TryFindResource("PROGRESS") as DataTemplate;
                    }
                    // Null for a status other than Converting leaves the cell to the column's
                    // default display.
                    return null;
                }
                 
            }

            // Used for all cells not handled above, including rows that are not IMConvertItem.
            return base.SelectTemplate(item, container);
        }

    }



}
