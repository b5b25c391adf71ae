using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Popups;
using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    /// <summary>
    /// SearchView.xaml の相互作用ロジック
    /// </summary>
    public partial class SearchView : LingualUserControl
    {
        #region Public Event Handler
        public delegate void SearchThreadCompletedEvent(SearchViewModel.SearchResult e);
        /// <summary>
        /// The event is passed to SearchStart as the completion callback, and the constructor
        /// always subscribes SearchThreadCompleted, so a finished search always reaches that
        /// handler.
        /// </summary>
        public event SearchThreadCompletedEvent SearchCompleted;
        #endregion

        #region "DependencyProperty"
        /// <summary>
        /// Defaults: file names are shown, the input is empty, OK is disabled and no key is
        /// pending.
        /// </summary>
        public static readonly DependencyProperty IsShownFileNameProperty  = DependencyProperty.Register("IsShownFileName", typeof(bool), typeof(SearchView), new PropertyMetadata(true));
        public static readonly DependencyProperty InputValueProperty       = DependencyProperty.Register("InputValue", typeof(string), typeof(SearchView), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty CanOkButtonProperty      = DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SearchView), new PropertyMetadata(false));
        /// <summary>
        /// A key is sent to this view by setting InputKey. The view clears it after handling so
        /// that pressing the same key again is still a value change.
        /// </summary>
        public static readonly DependencyProperty InputKeyProperty         = DependencyProperty.Register("InputKey", typeof(Key?), typeof(SearchView), new PropertyMetadata(null));
        #endregion

        #region privateメンバ
        bool m_bIsFocusedRowHandleChangedEventRegisterd = false;
        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SearchView()
        {
            // 初期化処理
            InitializeComponent();
            // イベントハンドラ登録
            SearchCompleted += SearchThreadCompleted;
        }

        /// <summary>
        /// ファイル名表示/非表示切替
        /// </summary>
        public bool IsShownFileName
        {
            get { return (bool)GetValue(IsShownFileNameProperty); }
            set { SetValue(IsShownFileNameProperty, value); }
        }
        /// <summary>
        /// 入力値
        /// </summary>
        public string InputValue
        {
            get { return GetValue(InputValueProperty) as string; }
            set { SetValue(InputValueProperty, value); }
        }
        /// <summary>
        /// OKボタン制御
        /// </summary>
        public bool CanOkButton
        {
            get { return (bool)GetValue(CanOkButtonProperty); }
            set { SetValue(CanOkButtonProperty, value); }
        }
        /// <summary>
        /// 入力キー
        /// </summary>
        public Key? InputKey
        {
            get { return GetValue(InputKeyProperty) as Key?; }
            set { SetValue(InputKeyProperty, value); }
        }

        /// <summary>
        /// プロパティ変更確認処理
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Null and empty are treated as the same value, so a change from null to empty does
            // not start a search.
            if (e.Property.Name == InputValueProperty.Name)
            {
                string sOldValue = e.OldValue as string;
                string sNewValue = e.NewValue as string;
                if (sOldValue == null) { sOldValue = string.Empty; }
                if (sNewValue == null) { sNewValue = string.Empty; }

                // 実質の値に変化がない場合は処理終了
                if (sOldValue == sNewValue) { return; }

                // Searching on each input change happens only in asynchronous mode. Otherwise
                // typing never starts a search from here.
                if (ViewModel != null)
                {
                    // 非同期処理ではない場合は処理終了
                    if (false == ViewModel.IsAsynchronous)
                    {
                        return;
                    }
                    
                    Trace.WriteLine("【OnPropertyChanged】");
                    ViewModel.SearchStart(InputValue, SearchCompleted);
                }
            }

            // Clearing InputKey to null comes back through this branch and stops at the HasValue
            // check, so the reset cannot recurse.
            if (e.Property.Name == InputKeyProperty.Name)
            {
                // 入力が空白の場合は処理終了
                if (!InputKey.HasValue) { return; }
                // 入力されたキーに従って選択行を変更
                ChangeSelectedRowByInputKey();
            }
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        SearchViewModel ViewModel
        {
            // This is null whenever DataContext is not a SearchViewModel, so every handler checks
            // it first.
            get { return DataContext as SearchViewModel; }
        }

        #region "外部イベント"
        /// <summary>
        /// An exception message is shown, but ItemSource is replaced only on Success. On any other
        /// result the previous list stays on screen.
        /// </summary>
        public void SearchThreadCompleted(SearchViewModel.SearchResult e)
        {
            // 結果が空白の場合は処理終了
            if (e == null) { return; }
            // 例外発生時はメッセ－ジ表示
            if (e.Exception != null) { MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message); }

            // 正常終了の場合は検索結果を取得
            if (e.Result == EnumRemoteResult.Success)
            {
                // ViewModelが存在する場合画面に検索結果リストを反映
                if (ViewModel != null) { ViewModel.ItemSource = e.ResultData; }
            }
        }
        #endregion

        #region "privateメンバ"
        /// <summary>
        /// [呼出名][検索名]にてソート
        /// </summary>
        private IOrderedEnumerable<PresetRecord> GetSortedReserveRecord(bool bIsAscending, ArrayOfPresetRecord oItemSource, MlGridColumn oNewSortedColumn)
        {
            // Only the call name and search name columns sort preset records. Any other column
            // returns null, and the caller then leaves the list unsorted.
            IOrderedEnumerable<PresetRecord> oSortResult = null;

            // 呼出名
            if (oNewSortedColumn == this.colCallKey)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.CallKey);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.CallKey);
                }
            }
            // 検索名
            else if (oNewSortedColumn == this.colSearchKey)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.SearchKey);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.SearchKey);
                }
            }
            return oSortResult;
        }

        /// <summary>
        /// 予約情報リストを任意の列で並び替え
        /// </summary>
        private IOrderedEnumerable<ReserveRecord> GetSortedReserveRecord(bool bIsAscending, ArrayOfReserveRecord oItemSource, MlGridColumn oNewSortedColumn)
        {
            // Reserve records also sort by layout and sort file name. The row number column
            // returns null.
            IOrderedEnumerable<ReserveRecord> oSortResult = null;

            // 呼出名
            if (oNewSortedColumn == this.colCallKey)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.CallKey);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.CallKey);
                }
            }
            // 検索名
            else if (oNewSortedColumn == this.colSearchKey)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.SearchKey);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.SearchKey);
                }
            }
            // ラベル
            else if (oNewSortedColumn == this.colLayoutFileName)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.LayoutFileName);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.LayoutFileName);
                }
            }
            // 帳票
            else if (oNewSortedColumn == this.colSortFileName)
            {
                if (bIsAscending)
                {
                    oSortResult = oItemSource.OrderBy((oRowItem) => oRowItem.SortFileName);
                }
                else
                {
                    oSortResult = oItemSource.OrderByDescending((oRowItem) => oRowItem.SortFileName);
                }
            }

            return oSortResult;
        }

        /// <summary>
        /// ポップアップを閉じる 
        /// </summary>
        private void ClosePopupControl()
        {
            // 現在のコントロールのコンテナを取得してポップアップのコンテンツコントロール取得
            PopupContentControl oPopupControl = this.TemplatedParent as PopupContentControl;
            // This does nothing unless the view is hosted as the template content of a popup that
            // has an editor.
            if (oPopupControl != null && oPopupControl.Editor != null)
            {
                oPopupControl.Editor.ClosePopup();
            }
        }

        /// <summary>
        /// カラム幅設定
        /// </summary>
        private void SetGridColumnWidth()
        {
            // Saved widths are matched to grid columns by Name. Unknown names and widths of zero
            // or less are skipped, so those columns keep their XAML width.
            if (ViewModel != null && ViewModel.SearchPopUpLayoutSettings != null && ViewModel.SearchPopUpLayoutSettings.Columns != null && ViewModel.SearchPopUpLayoutSettings.Columns.Count > 0)
            {
                ViewModel.SearchPopUpLayoutSettings.Columns.ForEach(column =>
                {
                    var o = this.grdCtrl.Columns.ToList().FirstOrDefault(grdCtrlColumn => grdCtrlColumn.Name == column.Name);
                    if (o != null && column.ColumnWidth > 0)
                    {
                        o.Width = column.ColumnWidth;
                    }
                });
            }
        }

        /// <summary>
        /// レイアウト情報をメモリに保存
        /// </summary>
        private void SaveLayoutToMemory()
        {
            if (ViewModel == null) { return; }

            // 現在のコントロールのコンテナを取得してポップアップのコンテンツコントロール取得
            PopupContentControl oPopupControl = this.TemplatedParent as PopupContentControl;
            if (oPopupControl != null && oPopupControl.Editor != null)
            {
                // The popup size is stored only when the view is inside a popup editor. Column
                // widths are stored either way.
                ViewModel.SearchPopUpLayoutSettings.SetSizeFromEditor(oPopupControl.Editor);
            }


            List<ColumnProperty> oColumnProperties = new List<ColumnProperty>();
            this.grdCtrl.Columns.ToList().ForEach(column =>
                                    {
                                        // ActualHeaderWidth is the width as drawn, so columns the
                                        // user resized are stored at their current size.
                                        oColumnProperties.Add(new ColumnProperty() { Name = column.Name, ColumnWidth = column.ActualHeaderWidth });
                                    });
            // The whole list is replaced, so it always holds every grid column in grid order.
            ViewModel.SearchPopUpLayoutSettings.Columns = oColumnProperties;
        }

        /// <summary>
        /// 入力されたキーに従って選択行を変更
        /// </summary>
        private void ChangeSelectedRowByInputKey()
        {
            // 入力キーが空白の場合は処理終了
            if (!InputKey.HasValue) { return; }

            // With no data row focused, Down selects the first visible row. From the last row it
            // does nothing. For example, with 5 rows and focus on visible index 4, the check 4 + 1
            // < 5 fails and focus stays put. An empty grid runs no loop.
            if (InputKey.Value == Key.Down)
            {
                // Cleared before the focus moves. Moving focus raises FocusedRowHandleChanged,
                // which updates SelectedItem.
                InputKey = null;
                // グリッドの行数分ループ
                for (int i = grdCtrl.VisibleRowCount, nCnt = 0; nCnt < i; nCnt++)
                {
                    // 選択中のデータ行がない場合は最上位行を選択
                    if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nCnt);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                    // 現在カーソルがある行の場合
                    else if (grdView.FocusedRowHandle == grdCtrl.GetRowHandleByVisibleIndex(nCnt) && (nCnt + 1) < i)
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nCnt + 1);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                }
            }
            else if (InputKey.Value == Key.Up)
            {
                // With no data row focused, Up selects the last visible row. At the top row it
                // does nothing.
                InputKey = null;
                // グリッドの行数分ループ
                for (int i = grdCtrl.VisibleRowCount - 1, nCnt = i; nCnt >= 0; nCnt--)
                {
                    if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nCnt);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                    else if (grdView.FocusedRowHandle == grdCtrl.GetRowHandleByVisibleIndex(nCnt) && (nCnt - 1) >= 0)
                    {
                        grdView.ClearSelection();
                        grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex(nCnt - 1);
                        grdView.SelectRow(grdView.FocusedRowHandle);
                        break;
                    }
                }
            }

            // 入力キーのリセット(何かしらの値が残っていると再利用できない)
            InputKey = null;
        }

        /// <summary>
        /// 入力項目を設定
        /// </summary>
        private bool SetInputValue(int nRowHandle, EnumTextChangingTrigger eTrigger)
        {
            // A false return keeps the popup open on Enter.
            if (ViewModel == null) { return false; }

            // データ行以外は選択させない
            if (!MlGridView.IsDataRowHandle(nRowHandle))
            {
                ViewModel.SelectedItem    = null;
                return false;
            }
            else
            {
                if (ViewModel.ItemSource is ArrayOfPresetRecord)
                {
                    // The row handle is mapped back to the list index, so the record taken is the
                    // one shown in that row.
                    ViewModel.SelectedItem = (ViewModel.ItemSource as ArrayOfPresetRecord)[grdCtrl.GetListIndexByRowHandle(nRowHandle)];
                    return true;
                }
                if (ViewModel.ItemSource is ArrayOfReserveRecord)
                {
                    ViewModel.SelectedItem = (ViewModel.ItemSource as ArrayOfReserveRecord)[grdCtrl.GetListIndexByRowHandle(nRowHandle)];
                    return true;
                }

                // Any other ItemSource type clears the selection and returns false.
                ViewModel.SelectedItem = null;
                return false;
            }
        }
        #endregion

        #region "コントロールイベント処理"

        #region "ユーザーコントロールイベント処理"
        /// <summary>
        /// ポップアップメニューの沸きたし
        /// </summary>
        private void PopupContent_Loaded(object sender, RoutedEventArgs e)
        {
            // 検索用のViewModelが存在する場合のみ処理
            if (ViewModel != null)
            {
                // The search is restarted from the current input each time the popup opens, and
                // only in asynchronous mode.
                if (ViewModel.IsAsynchronous)
                {
                    Trace.WriteLine("【PopupContent_Loaded】");
                    ViewModel.SearchStart(InputValue, SearchCompleted); // 入力値を元に検索を開始する
                }

                // This shows the already focused row at once. FocusedRowHandleChanged is
                // registered in grdView_Loaded and fires only on later changes.
                SetInputValue(grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput); // ユーザーの選択行位置から表示項目を初回更新
            }
        }
        #endregion

        #region "検索結果コントロールイベント制御"


        /// <summary>
        /// 表示先の入力項目を設定
        /// </summary>
        private void grdView_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // 検索結果行にフォーカスが変更された場合に表示を行う
            SetInputValue(grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput);
        }

        /// <summary>
        /// キー押下確認
        /// </summary>
        private void grdView_KeyDown(object sender, KeyEventArgs e)
        {
            // キーボードのハンドルキーを制御
            if (e.Key == Key.Return)
            {
                // 入力項目を設定 表示に反映させてから次の処理
                if (!SetInputValue(grdView.FocusedRowHandle, EnumTextChangingTrigger.ListInput)) { return; }
                // ポップアップを閉じる
                ClosePopupControl();
            }
        }

        /// <summary>
        /// マウス左クリック押下確認
        /// </summary>
        private void grdView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 入力項目を設定
            SetInputValue(grdView.GetRowHandleByMouseEventArgs(e), EnumTextChangingTrigger.ListInput);
        }

        /// <summary>
        /// マウス左ダブルクリック判定
        /// </summary>
        private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // マウスの左クリック以外の場合は終了
            if (e.ChangedButton != MouseButton.Left) { return; }
            // データではない場合は処理終了
            if (!MlGridView.IsDataRowHandle(grdView.GetRowHandleByMouseEventArgs(e))) { return; }
            // メニューを閉じる
            ClosePopupControl();
        }

        /// <summary>
        /// グリッドの行番号付与
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            
            // 行番号列を対象とする
            if ( e.Column == colRowNumber && e.IsGetData == true )
            {
                // [行番号 = データ行位置+1]
                e.Value = grdCtrl.GetRowVisibleIndexByHandle(grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
            }
        }

        /// <summary>
        /// グリッドのソート処理
        /// </summary>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // 検索結果リストが存在しない場合は処理終了
            if (ViewModel == null || ViewModel.ItemSource == null) { return; }

            // 昇順の場合
            bool bIsAscending = false;
            // Only Ascending and Descending reorder the list. Any other order returns and leaves
            // the current order as it is.
            switch (eNewSortOrder)
            {
                case EnumSortOrder.Ascending:
                    bIsAscending = true;
                    break;
                case EnumSortOrder.Descending:
                    bIsAscending = false;
                    break;
                default:
                    return;
            }

            bool bSortResult = false;
            string sErrMessage = string.Empty;

            if (ViewModel.ItemSource is ArrayOfPresetRecord)
            {
                // ユーザー選択行を基準に新しく並び替えた表示順の結果を取得
                IOrderedEnumerable<PresetRecord> oSortResult = GetSortedReserveRecord(bIsAscending, ViewModel.ItemSource as ArrayOfPresetRecord, oNewSortedColumn);
                // ソート結果が無効な場合は処理終了
                if (oSortResult == null)
                {
                    return;
                }
                // ソートを実施してリストも同時に並び替え
                bSortResult = (ViewModel.ItemSource as ArrayOfPresetRecord).Sort(oSortResult.ToList(), out sErrMessage);
            }
            else if (ViewModel.ItemSource is ArrayOfReserveRecord)
            {
                // ユーザー選択行を基準に新しく並び替えた表示順の結果を取得
                IOrderedEnumerable<ReserveRecord> oSortResult = GetSortedReserveRecord(bIsAscending, ViewModel.ItemSource as ArrayOfReserveRecord, oNewSortedColumn);
                // ソート結果が無効な場合は処理終了
                if (oSortResult == null)
                {
                    return;
                }
                // ソートを実施してリストも同時に並び替え
                bSortResult = (ViewModel.ItemSource as ArrayOfReserveRecord).Sort(oSortResult.ToList(), out sErrMessage);
            }
            else
            {
                return;
            }

            // エラー発生時はメッセージ表示
            if (!bSortResult)
            {
                // The list's own error message is shown as a warning, and the grid keeps whatever
                // order Sort left.
                MessageBoxBase.ShowWarnningLevelMessage(sErrMessage);
            }

        }

        /// <summary>
        /// IsKeyboardFocusWithin変更確認
        /// </summary>
        private void PopupContent_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not bool count as false, so only a real change from unfocused to
            // focused continues past this point.
            if (e.Property.Name != IsKeyboardFocusWithinProperty.Name)
            {
                return;
            }

            bool isFocusWithin   = false;
            bool isNewFocusWithin = false;
            if (e.OldValue is bool) { isFocusWithin = (bool)e.OldValue; }
            if (e.NewValue is bool) { isNewFocusWithin = (bool)e.NewValue; }

            // This runs only when keyboard focus first enters the popup, not on moves inside it.
            if (!isFocusWithin && isNewFocusWithin)
            {
                LibUI.SetFocusByHwnSource(this);

                // 付け替えたらフォーカスを強制移行
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        // Posted through the dispatcher so the grid takes focus after the current
                        // focus change has finished.
                        this.grdCtrl.Focus();
                    })
                );
            }
        }
        #endregion

        #region "コントロールイベント制御"
        /// <summary>
        /// 全体リスト更新イベント設定
        /// </summary>
        private void grdView_Loaded(object sender, RoutedEventArgs e)
        {
            // イベントが未登録の場合のみ一回登録する
            if (!m_bIsFocusedRowHandleChangedEventRegisterd)
            {
                // 選択行変更イベント登録
                grdView.FocusedRowHandleChanged += grdView_FocusedRowHandleChanged;
                // Loaded can fire more than once, for example when the popup opens again. The flag
                // stops the handler from being attached twice, which would make SetInputValue run
                // twice per move.
                m_bIsFocusedRowHandleChangedEventRegisterd = true;
            }

            // カラムサイズ取得
            SetGridColumnWidth();

            if (ViewModel != null)
            {
                // レイアウト情報更新イベント呼び出し元設定
                ViewModel.UpdateSearchPopUpLayoutSettings = SaveLayoutToMemory;
            }
        }

        /// <summary>
        /// 全体リストのイベント解除
        /// </summary>
        private void grdView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching here pairs with the subscription in grdView_Loaded and resets the flag, so
            // the next load attaches the handler again.
            if(m_bIsFocusedRowHandleChangedEventRegisterd)
            {
                // 選択行変更イベント解除
                grdView.FocusedRowHandleChanged -= grdView_FocusedRowHandleChanged;
                m_bIsFocusedRowHandleChangedEventRegisterd = false;
            }
        }
        #endregion

        #endregion

    }
}
