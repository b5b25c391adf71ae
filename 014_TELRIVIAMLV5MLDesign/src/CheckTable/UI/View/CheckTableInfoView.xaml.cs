/*
 * Shows the check tables of the open file in a docked grid and turns the user's grid actions into
 * calls on Manager.CheckTable. The table list is bound as the grid's ItemsSource through
 * CheckTableList, and every command reads that same list. Each routed command has a CanExecute
 * handler that starts at false and enables only when its checks pass. Each Executed handler closes
 * any open popup menu and then hands the work to the manager. Search walks the visible rows and
 * wraps around, and row dragging is driven by one flag shared by several mouse handlers, so those
 * handlers must reset it in step.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// メニュー入力テーブル情報ビュー
	/// </summary>
	public partial class CheckTableInfoView : DockWindowView
	{
		#region 定数

		/// <summary>
		/// Holds the resource keys for this view. W_SearchNotFound is read through GetString when a
		/// previous or next search finds no match.
		/// </summary>
		private class Const
		{
			/// <summary>リソース参照用のキー</summary>
			public struct ResourceKeys
			{
				/// <summary>メッセージボックスのテキストに参照するキー</summary>
				public struct MessageBoxText
				{
					/// <summary>検索文字列が見つからなかった場合</summary>
					public const string W_SearchNotFound	= "MessageBoxText.W_SearchNotFound";
				}
			}
		}

		#endregion

		#region コマンド

		/// <summary>
		/// 追加コマンド
		/// </summary>
		public static RoutedCommand AddCommand				= new RoutedCommand();

		/// <summary>
		/// 変更コマンド
		/// </summary>
		public static RoutedCommand EditCommand				= new RoutedCommand();

		/// <summary>
		/// コピーコマンド
		/// </summary>
		public static RoutedCommand CopyCommand				= new RoutedCommand();

		/// <summary>
		/// 貼り付けコマンド
		/// </summary>
		public static RoutedCommand PasteCommand			= new RoutedCommand();

		/// <summary>
		/// 削除コマンド
		/// </summary>
		public static RoutedCommand DeleteCommand			= new RoutedCommand();

		/// <summary>
		/// インポートコマンド
		/// </summary>
		public static RoutedCommand ImportCommand			= new RoutedCommand();

		/// <summary>
		/// エクスポートコマンド
		/// </summary>
		public static RoutedCommand ExportCommand			= new RoutedCommand();

		/// <summary>
		/// 検索文字列設定コマンド
		/// </summary>
		public static RoutedCommand SearchCommand			= new RoutedCommand();

		/// <summary>
		/// 前へ検索コマンド
		/// </summary>
		public static RoutedCommand SearchPrevCommand		= new RoutedCommand();

		/// <summary>
		/// 次へ検索コマンド
		/// </summary>
		public static RoutedCommand SearchNextCommand		= new RoutedCommand();

		/// <summary>
		/// ヘルプコマンド
		/// </summary>
		public static RoutedCommand HelpCommand				= new RoutedCommand();

		#endregion

		#region フィールド

		/// <summary>
		/// Declared volatile so the first check in Instance, which runs outside the lock, sees a
		/// view that another thread has already published.
		/// </summary>
		private static volatile CheckTableInfoView m_oInstance	= null;
		/// <summary>
		/// Lock object used only by the Instance getter while it creates the shared view.
		/// </summary>
		private static object m_oSyncRoot					= new object();

		/// <summary>
		/// Set by a left-button press on a data row that is not a column header or an expand
		/// toggle. The next mouse move reads it to start a drag. Header hits, button release, a
		/// cancelled drag and every drag attempt clear it again.
		/// </summary>
		bool m_bDragStarted;
		
		#endregion

		#region コンストラクタ

		/// <summary>
		/// [構築]
		/// </summary>
		public CheckTableInfoView()
		{
			// Loads the XAML that creates the named controls used throughout this class, such as
			// grdCtrl, grdView, BarItemSearch, dxbManager and the columns.
			InitializeComponent();
		}
		
		#endregion

		#region プロパティ


		/// <summary>
		///  [静的][取得] メニュー入力テーブル情報ビューのシングルトンインスタンス
		/// </summary>
		public static CheckTableInfoView Instance
		{
			get
			{
				// Double-checked creation. The outer test skips the lock once the view exists, and
				// the inner test stops two threads that both passed the outer test from each
				// building a view.
				if ( m_oInstance == null )
				{
					lock ( m_oSyncRoot )
					{
						if ( m_oInstance == null ) m_oInstance = new CheckTableInfoView();
					}
				}

				return m_oInstance;
			}
		}

		/// <summary>
		/// メニュー入力テーブルリスト
		/// </summary>
		public ArrayOfCheckTable CheckTableList
		{
			// The as cast yields null when no list is bound or the source is another type. Every
			// CanExecute handler treats that null as "no list yet".
			get
			{
				return grdCtrl.ItemsSource as ArrayOfCheckTable;
			}
			set
			{
				// The grid is bound only if it exists, but the search text is cleared either way.
				// Because EditValue becomes null, previous and next search stay disabled for a new
				// list until text is entered again.
				if ( grdCtrl != null )
				{
					grdCtrl.ItemsSource = value;
				}

				// 検索文字列の初期化
				BarItemSearch.EditValue = null;
			}
		}

		#endregion

		#region publicメソッド

		/// <summary>
		/// ビューの状態を更新
		/// </summary>
		public void Refresh()
		{
			// RefreshData re-reads rows from the bound list before focus and selection are
			// reconciled, so the row handles read next reflect the current data.
			grdCtrl.RefreshData();

			if ( 0 <= grdCtrl.VisibleRowCount )
			{
				int[] nRows = grdView.GetSelectedRowHandles();
				// When no data row has focus, focus and selection are aligned; with nothing
				// selected, the top visible row is focused and selected.
				if ( !MlGridView.IsDataRowHandle( grdView.FocusedRowHandle ) )
				{
					// If nothing is selected, the row at visible index 0 becomes focused and
					// selected. If rows are selected, focus moves to the first handle returned, so
					// a selection of {4, 1} focuses handle 4.
					if ( nRows == null || nRows.Length < 1 )
					{
						// フォーカスが当たって無ければ、一番上を選択状態にする
						grdView.FocusedRowHandle = grdCtrl.GetRowHandleByVisibleIndex( 0 );
						grdView.SelectRow( grdView.FocusedRowHandle );
					}
					else
					{
						// 選択中の行に対しフォーカスを合わせ直す
						grdView.FocusedRowHandle = nRows[ 0 ];
						grdView.SelectRow( grdView.FocusedRowHandle );
					}
				}
				else
				{
					// 選択行が無ければ、フォーカス行を選択状態にする
					if ( nRows == null || nRows.Length < 1 )
					{
						// With a data row focused and no selection, the focused row is
						// selected as it stands.
						grdView.SelectRow( grdView.FocusedRowHandle );
					}
				}
			}
		}

		/// <summary>
		/// 指定した列が「ソート」状態であることを示すマークを表示する
		/// </summary>
		/// <param name="eSortedOrder">指定した列の並び順</param>
		/// <param name="eSortedKey">指定する列</param>
		public void SetMlSortSymbol( EnumSortOrder eSortedOrder, EnumCheckTableListSortKey eSortedKey )
		{
			// すべての列の「ソート」状態であることを示すマークをクリアする
			grdView.AllClearMlSortSymbol();

			// 指定した列の「ソート」状態であることを示すマークを表示する
			switch ( eSortedKey )
			{
				// Only these three keys show a mark, and any other value leaves every column
				// cleared. DataRows corresponds to the record-count column, the reverse of the
				// mapping used in grdView_RequestSort.
				case EnumCheckTableListSortKey.Name:
					colName.MlSortOrder = eSortedOrder;
					break;
				case EnumCheckTableListSortKey.InputType:
					colInputType.MlSortOrder = eSortedOrder;
					break;
				case EnumCheckTableListSortKey.DataRows:
					colRecordCount.MlSortOrder = eSortedOrder;
					break;
			}
		}

		#endregion

		#region privateメソッド

		/// <summary>
		/// 選択中のメニュー入力テーブルを取得
		/// </summary>
		/// <returns>メニュー入力テーブルリスト</returns>
		private List<Common.CheckTable.Data.CheckTable> GetSelectedCheckTables()
		{
			// Returns a new list, empty when nothing is selected. The copy and delete handlers
			// pass that list to the manager even when it is empty.
			List<Common.CheckTable.Data.CheckTable> oCheckTableList = new List<Common.CheckTable.Data.CheckTable>();
			int[] nSelectedRows = grdView.GetSelectedRowHandles();

			// 何も選ばれていない場合は何もしない
			if ( nSelectedRows == null || nSelectedRows.Length < 1 ) return oCheckTableList;

			// 選択されているメニュー入力テーブルを取得
			foreach ( int nRowHandle in nSelectedRows )
			{
				// Skips handles that are not data rows, such as group rows, so only real table
				// entries are collected.
				if ( MlGridView.IsDataRowHandle( nRowHandle ) )
				{
					int nListIndex = grdCtrl.GetListIndexByRowHandle( nRowHandle );
					// A list index is used only if it lies in 0..Count-1. With three tables, index
					// 3 or -1 is dropped, and a valid index picks the entry straight from the
					// bound list.
					if ( 0 <= nListIndex && CheckTableList.Count - 1 >= nListIndex )
						oCheckTableList.Add( CheckTableList[ nListIndex ] );
				}
			}

			return oCheckTableList;
		}

		/// <summary>
		/// 「前へ」検索処理
		/// </summary>
		/// <param name="sSearchText">検索文字列</param>
		/// <param name="nStartVisibleRowIndex">検索開始Visibleインデックス</param>
		/// <param name="nEndVisibleRowIndex">検索終了Visibleインデックス</param>
		/// <returns>true=合致する文字列を検出できた、false=合致する文字列が無かった</returns>
		private bool SearchPrevRow( int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText )
		{
			// A null or empty list returns false before the grid is touched.
			if ( CheckTableList == null || CheckTableList.Count < 1 ) return false;

			// 現在位置から前方に合致する文字列を検索
			for ( int i = nStartVisibleRowIndex; i >= nEndVisibleRowIndex; i-- )
			{
				// The loop runs from start down to end inclusive. When start is below end, for
				// example start -1 after focus on visible index 0, the body never runs and the
				// result is false.
				int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex( i );
				if ( !MlGridView.IsDataRowHandle( nRowHandle ) ) continue;

				int nListIndex = grdCtrl.GetListIndexByRowHandle( nRowHandle );
				if ( nListIndex < 0 || CheckTableList.Count - 1 < nListIndex ) continue;

				// 文字列比較
				Common.CheckTable.Data.CheckTable oData = CheckTableList[ nListIndex ];
				if ( oData == null ) continue;
				// The match is a substring test with String.IndexOf(string), which is
				// case-sensitive and compares in the current culture. An empty search string
				// matches the first row examined.
				if ( 0 <= oData.Name.IndexOf( sSearchText ) )
				{
					// 見つかったら検索結果の行へスクロールしてフォーカスを当てて終了
					grdView.SetGridFocus( oData );
					return true;
				}
			}

			// 見つからなかった場合はfalseで返す
			return false;
		}

		/// <summary>
		/// 「次へ」検索処理
		/// </summary>
		/// <param name="sSearchText">検索文字列</param>
		/// <param name="nStartVisibleRowIndex">検索開始Visibleインデックス</param>
		/// <param name="nEndVisibleRowIndex">検索終了Visibleインデックス</param>
		/// <returns>true=合致する文字列を検出できた、false=合致する文字列が無かった</returns>
		private bool SearchNextRow( int nStartVisibleRowIndex, int nEndVisibleRowIndex, string sSearchText )
		{
			// Mirrors SearchPrevRow but scans forward. A null or empty list returns false at once.
			if ( CheckTableList == null || CheckTableList.Count < 1 ) return false;

			// 現在位置から後方に合致する文字列を検索
			for ( int i = nStartVisibleRowIndex; i <= nEndVisibleRowIndex; i++ )
			{
				// When start is past end, for example start equals VisibleRowCount after focus on
				// the last row, no row is examined and the wrap-around pass in
				// SearchNextCommandExecuted does the searching.
				int nRowHandle = grdCtrl.GetRowHandleByVisibleIndex( i );
				if ( !MlGridView.IsDataRowHandle( nRowHandle ) ) continue;

				int nListIndex = grdCtrl.GetListIndexByRowHandle( nRowHandle );
				if ( nListIndex < 0 || CheckTableList.Count - 1 < nListIndex ) continue;

				// 文字列比較
				Common.CheckTable.Data.CheckTable oData = CheckTableList[ nListIndex ];
				if ( oData == null ) continue;
				// Uses the same case-sensitive, culture-based substring test as the backward
				// search.
				if ( 0 <= oData.Name.IndexOf( sSearchText ) )
				{
					// 見つかったら検索結果の行へスクロールしてフォーカスを当てて終了
					grdView.SetGridFocus( oData );
					return true;
				}
			}

			// 見つからなかった場合はfalseで返す
			return false;
		}

		/// <summary>
		/// コンテキストメニューを閉じる
		/// </summary>
		private void CloseContextMenu()
		{
			// Every Executed handler calls this first, so a context menu that issued the command
			// is closed before dialogs or focus changes happen.
			dxbManager.CloseAllPopups();
		}

		/// <summary>
		/// データを作成する
		/// </summary>
		private CheckTableDragDrop CreateDataObject()
		{
			// Builds the drag payload from grdView.SelectedRows. The foreach casts each selected
			// item to a check table.
			CheckTableDragDrop obj;
			List<Common.CheckTable.Data.CheckTable> checkTableList = new List<Common.CheckTable.Data.CheckTable>();
			foreach (Common.CheckTable.Data.CheckTable checkTable in grdView.SelectedRows) 
			{
				checkTableList.Add (checkTable);
			}

			// For a global check-table file, the file path goes with the dragged tables; otherwise only the
			// tables are carried.
			if( MLDesign.Manager.File.FileType == EnumFileType.GlobalCheckTable )
			{
				// Only a global check-table file sends its file path with the dragged tables. Any
				// other file type carries the tables alone.
				obj = new CheckTableDragDrop( MLDesign.Manager.File.FilePath, checkTableList );
			}
			else
			{
				obj = new CheckTableDragDrop( checkTableList );
			}
			// Returns an object in both branches. The mouse-move handler checks only its item
			// count before dragging.
			return obj;
		}

		#endregion

		#region イベントハンドラ
		
		/// <summary>
		/// このウィンドウ内で押されたキーを取得する
		/// </summary>
		/// <param name="sender">イベント発行者</param>
		/// <param name="e">イベントの引数</param>
		private void DockWindowView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// コピー
			if ( e.Key == Key.C && ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control && CopyCommand.CanExecute( sender, grdView ) )
			{
				// The modifier test masks the Control bit, so Ctrl+Shift+C also copies. Setting
				// Handled in this preview handler stops the key from travelling on to the grid's
				// own handling.
				CopyCommand.Execute( sender, grdView );
				e.Handled = true;
				return;
			}
			
			// 貼り付け
			if ( e.Key == Key.V && ( Keyboard.Modifiers & ModifierKeys.Control ) == ModifierKeys.Control && PasteCommand.CanExecute( sender, grdView ) )
			{
				// Ctrl+V is handled the same way, and only while PasteCommand can execute for the
				// grid.
				PasteCommand.Execute( sender, grdView );
				e.Handled = true;
				return;
			}
		}
		
		/// <summary>
		/// ソート要求(MLソート)イベント
		/// </summary>
		/// <param name="eOldSortOrder">古いソート順</param>
		/// <param name="oOldSortedColumn">古いソートされている列（ソートしていない場合は、Null）</param>
		/// <param name="eNewSortOrder">新しいソート順</param>
		/// <param name="oNewSortedColumn">新しいソートされる列（ソートしていない場合は、Null）</param>
		private void grdView_RequestSort( EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn )
		{
			// 元のソートカラム
			EnumCheckTableListSortKey	oldSortedKey	= EnumCheckTableListSortKey.Name;
			// The old sort key stays Name when there was no previous sort, no old column, or a
			// column name outside the three listed. The manager receives both the old and the new
			// order and key.
			if ( eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null )
			{
				switch ( oOldSortedColumn.Name )
				{
					case "colName":
						oldSortedKey = EnumCheckTableListSortKey.Name;
						break;
					case "colInputType":
						oldSortedKey = EnumCheckTableListSortKey.InputType;
						break;
					case "colRecordCount":
						oldSortedKey = EnumCheckTableListSortKey.DataRows;
						break;
				}
			}

			// 移動先のソートカラム
			EnumCheckTableListSortKey	newSortedKey	= EnumCheckTableListSortKey.Name;
			// The new key uses the same column-name mapping, with Name as the fallback for no sort
			// or an unknown column.
			if ( eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null )
			{
				switch ( oNewSortedColumn.Name )
				{
					case "colName":
						newSortedKey = EnumCheckTableListSortKey.Name;
						break;
					case "colInputType":
						newSortedKey = EnumCheckTableListSortKey.InputType;
						break;
					case "colRecordCount":
						newSortedKey = EnumCheckTableListSortKey.DataRows;
						break;
				}
			}

			// -------------------------
			// ソート順にリストを整列する
			// -------------------------
			Manager.CheckTable.SortCheckTableList( eOldSortOrder, oldSortedKey, eNewSortOrder, newSortedKey );
		}

		/// <summary>
		/// グリッドのダブルクリックイベント
		/// </summary>
		/// <param name="sender">イベント発行者</param>
		/// <param name="e">イベントの引数</param>
		private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// 左クリック以外は処理をしない
			if ( e.ChangedButton != MouseButton.Left ) return;
			// The row handle comes from the mouse position, so a double-click on a header or an
			// empty area does not request an edit.
			int rowHandle = this.grdView.GetRowHandleByMouseEventArgs( e );
			if (!MlGridView.IsDataRowHandle(rowHandle)) 
			{
				return;
			}
			EditCommand.Execute(sender, this.grdView);		
		}

        // DataGridドラッグ＆ドロップ概要
		// http://msdn.microsoft.com/ja-jp/library/ms742938.aspx
		private void grdView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//GridコントロールのPreviewMouseLeftButtonDownイベントを捕捉する
			TableViewHitInfo hitInfo = this.grdView.CalcHitInfo(e.OriginalSource as DependencyObject);
			// A click on a column header clears the flag and returns. This keeps a header drag or
			// resize from being taken as the start of a row drag.
			if (hitInfo.HitTest == DevExpress.Xpf.Grid.TableViewHitTest.ColumnHeader)
			{
				//この段階でこうしておかないとヘッダ部を動かした後、次のドロップに失敗する
				this.m_bDragStarted = false;
				return;
			}

            //左ボタンのクリックであることを確認する
			if (this.grdView.GetRowHandleByMouseEventArgs(e) != int.MinValue)
			{
				// add check for expanded row toggle button
				DependencyObject d = e.OriginalSource as DependencyObject;
				// Walks up through the ancestors of the clicked element. If one of them is the
				// ToggleButton named tglExpanded, the handler returns before setting the flag, so
				// expanding a row never starts a drag.
				while ( d != null )
				{
					d = VisualTreeHelper.GetParent( d );
					if ( d is System.Windows.Controls.Primitives.ToggleButton
						&& ( d as System.Windows.Controls.Primitives.ToggleButton ).Name == "tglExpanded" )
					{
						// stop start drag
						return;
					}
				}

				// ドラッグ開始フラグをオンにする
				this.m_bDragStarted = true;
			}
		}

        /// <summary>
        /// マウス移動イベントの処理
        /// </summary>
        /// <param name="sender">イベント発行者</param>
        /// <param name="e">イベントの引数</param>
        private void grdView_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// ヘッダ部が動かされたらドラッグを中止する
			TableViewHitInfo hitInfo = this.grdView.CalcHitInfo(e.OriginalSource as DependencyObject);
			// Moving over a column header drops any pending row drag.
			if (hitInfo.HitTest == DevExpress.Xpf.Grid.TableViewHitTest.ColumnHeader)
			{
				this.m_bDragStarted = false;
				return;
			}

            // ドラッグ開始がオンならば
			if ( this.m_bDragStarted )
			{
				// データオブジェクトを作成する
				var dataObject = this.CreateDataObject();
				// A drag starts only if at least one table is selected. DoDragDrop does not return
				// until the drag ends, and the flag is cleared afterwards so the next mouse move
				// does not start a second drag.
				if ( 0 < dataObject.CheckTableItemList.Count )
				{
					// ドラッグ開始
					DragDrop.DoDragDrop( grdView, dataObject, DragDropEffects.Copy | DragDropEffects.Move );
				}
				this.m_bDragStarted = false;
			}
		}

		//ドラッグ途中でマウスの左ボタンが離されたら、ドラッグを終了する
		private void grdView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Releasing the button clears the flag, so a plain click with no movement leaves no
			// drag pending.
			this.m_bDragStarted = false;
		}

        // ドラッグに関するイベントハンドラ
        // http://msdn.microsoft.com/ja-jp/library/ms743620.aspx
        private void grdView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            //左ボタンが押されていなければドラッグを終了する
            if ( ( e.KeyStates & DragDropKeyStates.LeftMouseButton ) != DragDropKeyStates.LeftMouseButton )
            {
                //ドラッグを終了する
                this.m_bDragStarted = false;
                // The left-button state is read as a bit inside KeyStates, so modifier keys held
                // during the drag do not affect this test.
                e.Action = DragAction.Cancel;
            }
        }

		/// <summary>
		/// Gridの列情報を作成するイベント
		/// </summary>
		/// <param name="sender">イベント発行者</param>
		/// <param name="e">イベントの引数</param>
		private void grdCtrl_CustomUnboundColumnData( object sender, GridColumnDataEventArgs e )
		{
			// Fills the unbound number column from the data-source index plus one, so the third
			// item of the bound list shows "3". Because sorting reorders the list in the manager,
			// the numbers follow the list order.
			if ( e.Column.Name == colNo.Name && e.IsGetData )
			{
				e.Value = ( e.ListSourceRowIndex + 1 ).ToString();
			}
		}

		#endregion

		#region コマンドイベントハンドラ

		/// <summary>
		/// 追加コマンド実行
		/// </summary>
		private void AddCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();

			// メニュー入力テーブルを追加する
			Common.CheckTable.Data.CheckTable cheackTable;
			// The manager returns the new table through the out parameter, but this view does not
			// use it.
			Manager.CheckTable.AddCheckTable( out cheackTable );
		}

		/// <summary>
		/// 追加コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void AddCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Adding needs a bound list with fewer entries than MaxCheckTableCount. Once the list
			// reaches that count, adding is disabled.
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 最大数に達している場合は実行できない
			if ( CheckTableList.Count >= Manager.CheckTable.MaxCheckTableCount ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// 変更コマンド実行
		/// </summary>
		private void EditCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();
			
			//フォーカスされた行が選択されている場合
			if ( !grdView.IsEqualSelectedRowFocusedRow() )
			{
				// Editing goes ahead only when the focused row is also the selected row. Otherwise
				// the command returns without doing anything.
				return;
			}
			Common.CheckTable.Data.CheckTable selectedItem;
			object selectedItemObject;
			if ( grdView.GetSelectedItem( out selectedItemObject ) )
			{
				if ( selectedItemObject != null )
				{
					// メニュー入力テーブルを編集する
					Common.CheckTable.Data.CheckTable selectedCheckTable = selectedItemObject as Common.CheckTable.Data.CheckTable;
					// The updated table returned through selectedItem is not used here.
					Manager.CheckTable.UpdateCheckTable( selectedCheckTable, out selectedItem );
				}
			}
		}

		/// <summary>
		/// 編集コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void EditCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Follows the same single-row rule as EditCommandExecuted, so the command is enabled
			// exactly when the executed handler would act.
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			//フォーカスされた行が選択されている場合に実行できる
			if ( !grdView.IsEqualSelectedRowFocusedRow() )
			{
				return;
			}
			e.CanExecute = true;
		}
		
		/// <summary>
		/// コピーコマンド実行
		/// </summary>
		private void CopyCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// Any exception from gathering the selection or from the manager's copy goes to
			// HandleException instead of leaving the command handler.
			try
			{
				// コンテキストメニューを閉じる
				CloseContextMenu();
			
				// 選択中のメニュー入力テーブルを取得
				List<Common.CheckTable.Data.CheckTable> oSelectedCheckTables = GetSelectedCheckTables();

				// メニュー入力テーブルをコピーする
				Manager.CheckTable.CopyCheckTable( oSelectedCheckTables );
			}
			catch ( Exception ex )
			{
				HandleException( ex, true );
			}
		}

		/// <summary>
		/// コピーコマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void CopyCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null && !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 選択する項目がなければ実行できない
			if ( !grdView.IsSelectedDataRow( false ) ) return;

			e.CanExecute = true;
		}
		
		/// <summary>
		/// 貼り付けコマンド実行
		/// </summary>
		private void PasteCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// Paste failures are routed to HandleException in the same way as copy failures.
			try
			{
				// コンテキストメニューを閉じる
				CloseContextMenu();

				// 表示中のクリップボードデータがメニュー入力テーブルのデータならメニュー入力テーブルを貼り付ける
				Common.CheckTable.Data.CheckTable oSelectedCheckTable = null;
				// With an empty list, null is passed as the paste target. With rows present, the
				// paste needs the focused row to be the selected row and a readable selected item,
				// and returns silently if either is missing.
				if ( CheckTableList.Count > 0 )
				{
					if ( !grdView.IsEqualSelectedRowFocusedRow() ) return;
					object oItem;
					if ( !grdView.GetSelectedItem( out oItem ) ) return;
					oSelectedCheckTable = oItem as Common.CheckTable.Data.CheckTable;
				}

				// メニュー入力テーブルを貼り付ける
				Manager.CheckTable.PasteCheckTable( oSelectedCheckTable );
			}
			catch ( Exception ex )
			{
				HandleException( ex, true );
			}
		}

		/// <summary>
		/// 貼り付けコマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void PasteCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 最大数に達している場合は実行できない
			if ( CheckTableList.Count >= Manager.CheckTable.MaxCheckTableCount ) return;
			
			// Paste is enabled only if the clipboard holds data whose format is the List of check
			// tables type. GetDataPresent(Type) looks that format up by the type's full name.
			IDataObject oDataObject = Clipboard.GetDataObject();
			if ( oDataObject == null ) return;

			// クリップボードにメニュー入力テーブル情報が無ければ実行できない
			if ( !oDataObject.GetDataPresent( typeof( List<Common.CheckTable.Data.CheckTable> ) ) ) return;

			// 一覧が空なら貼り付けできる
			if ( CheckTableList.Count == 0 )
			{
				e.CanExecute = true;
				return;
			}
			
			// フォーカスされている行が選択されている場合に実行できる
			if ( !grdView.IsEqualSelectedRowFocusedRow() ) return;

			e.CanExecute = true;
		}
		
		/// <summary>
		/// 削除コマンド実行
		/// </summary>
		private void DeleteCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();
			
			// 選択中のメニュー入力テーブルを取得
			List<Common.CheckTable.Data.CheckTable> oSelectedCheckTables = GetSelectedCheckTables();

			// メニュー入力テーブルを削除する
			Manager.CheckTable.RemoveCheckTable( oSelectedCheckTables );
		}

		/// <summary>
		/// 削除コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void DeleteCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Delete uses the same gating as copy: a bound list and a selected data row.
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 選択する項目がなければ実行できない
			if ( !grdView.IsSelectedDataRow( false ) ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// インポートコマンド実行
		/// </summary>
		private void ImportCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();

			// インポート
			Manager.CheckTable.ImportCheckTable();
		}

		/// <summary>
		/// インポートコマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void ImportCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// The manager's HasCheckTables is checked before the local list, and the local list
			// must also be bound and below the maximum count.
			e.CanExecute = false;
				
			// インポートするデータが存在しなければ実行できない
			if ( !Manager.CheckTable.HasCheckTables ) return;

			// 情報が作成されていない場合は実行できない
			if ( CheckTableList == null ) return;

			// 最大数に達している場合は実行できない
			if ( CheckTableList.Count >= Manager.CheckTable.MaxCheckTableCount ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// エクスポートコマンド実行
		/// </summary>
		private void ExportCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();

			// エクスポート
			Manager.CheckTable.ExportCheckTable();
		}

		/// <summary>
		/// エクスポートコマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void ExportCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Export needs a bound list holding at least one table.
			e.CanExecute = false;
			
			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) )  return;

			// 一覧に項目がなければ実行できない
			if ( CheckTableList.Count == 0 ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// 検索文字列設定コマンド実行
		/// </summary>
		private void SearchCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();

			// 検索文字列入力領域にフォーカスを当てる
			( ( BarEditItemLink )BarItemSearch.Links[ 0 ] ).Editor.Focus();
		}

		/// <summary>
		/// 検索文字列設定コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void SearchCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Enables the command only when the first link is a BarEditItemLink, which is the cast
			// SearchCommandExecuted relies on to focus the editor.
			e.CanExecute = false;

			// 検索文字列入力領域が見つかっている場合は実行可能
			if ( BarItemSearch.Links != null && BarItemSearch.Links.Count > 0 && BarItemSearch.Links[ 0 ] is BarEditItemLink )
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// 前へ検索コマンド実行
		/// </summary>
		private void SearchPrevCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();
		
			// 検索文字列
			string sSearchText = BarItemSearch.EditValue.ToString();
			// With no focused data row, the whole grid is scanned from the last visible row up to
			// the first.
			if ( !MlGridView.IsDataRowHandle( grdView.FocusedRowHandle ) )
			{
				// １．データ行にフォーカスが無い場合には、最終行から先頭行までを検索する。
				if ( SearchPrevRow( grdCtrl.VisibleRowCount - 1, 0, sSearchText ) ) return;
			}
			else
			{
				// ２．データ行にフォーカスがある場合には、
				//		選択されている行の前の行から先頭行に対して検索する。
				int nVisibleRowIndex = grdCtrl.GetRowVisibleIndexByHandle( grdView.FocusedRowHandle );
				// With ten visible rows and focus at visible index 4, the first pass scans 3 down
				// to 0 and the second scans 9 down to 4. The focused row itself is checked last.
				if ( SearchPrevRow( nVisibleRowIndex - 1, 0, sSearchText ) ) return;

				// ３．選択されている行から検索して該当文字列が見つからなかった場合には、
				//		最下層の行から選択されている行に対して、再検索を行う。
				if ( SearchPrevRow( grdCtrl.VisibleRowCount - 1, nVisibleRowIndex, sSearchText ) ) return;
			}

			// 見つからなかったら警告メッセージを表示
			MessageBoxBase.ShowWarnningLevelMessage( GetString( Const.ResourceKeys.MessageBoxText.W_SearchNotFound ) );
		}

		/// <summary>
		/// 前へ検索コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void SearchPrevCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Needs a non-empty bound list and search text. EditValue is reset to null whenever a
			// new list is assigned.
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 一覧に項目がなければ実行できない
			if ( CheckTableList.Count == 0 ) return;

			// 検索文字列が設定されていなければ実行できない
			if ( BarItemSearch.EditValue == null ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// 次へ検索コマンド実行
		/// </summary>
		private void SearchNextCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();
		
			// 検索文字列
			string sSearchText = BarItemSearch.EditValue.ToString();
			// With no focused data row, the whole grid is scanned from the first visible row to
			// the last.
			if ( !MlGridView.IsDataRowHandle( grdView.FocusedRowHandle ) )
			{
				// １．データ行にフォーカスが無い場合には、先頭行から最終行まで検索する。
				if ( SearchNextRow( 0, grdCtrl.VisibleRowCount - 1, sSearchText ) ) return;
			}
			else
			{
				// ２．データ行にフォーカスがある場合には、
				//		選択されている行の次の行から最終行に対して検索する。
				int nVisibleRowIndex = grdCtrl.GetRowVisibleIndexByHandle( grdView.FocusedRowHandle );
				// With ten visible rows and focus at visible index 9, the first pass covers 10..9
				// and examines nothing, so the second pass scans 0 through 9, ending at the
				// focused row.
				if ( SearchNextRow( nVisibleRowIndex + 1, grdCtrl.VisibleRowCount - 1, sSearchText ) ) return;
				
				// ３．選択されている行から検索して該当文字列が見つからなかった場合には、
				//		先頭行から選択されている行に対して、再検索を行う。
				if ( SearchNextRow( 0, nVisibleRowIndex, sSearchText ) ) return;
			}

			// 見つからなかったら警告メッセージを表示
			MessageBoxBase.ShowWarnningLevelMessage( GetString( Const.ResourceKeys.MessageBoxText.W_SearchNotFound ) );
		}

		/// <summary>
		/// 次へ検索コマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void SearchNextCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Uses the same conditions as the previous-search command, so both directions are
			// enabled or disabled together.
			e.CanExecute = false;

			// 一覧が作成されていない場合は実行できない
			if ( CheckTableList == null || !( grdCtrl.ItemsSource is ArrayOfCheckTable ) ) return;

			// 一覧に項目がなければ実行できない
			if ( CheckTableList.Count == 0 ) return;

			// 検索文字列が設定されていなければ実行できない
			if ( BarItemSearch.EditValue == null ) return;

			e.CanExecute = true;
		}

		/// <summary>
		/// ヘルプコマンド実行
		/// </summary>
		private void HelpCommandExecuted( object sender, ExecutedRoutedEventArgs e )
		{
			// コンテキストメニューを閉じる
			CloseContextMenu();

			// ヘルプ表示
			Manager.App.ShowHelp("MLDesign_List_CheckTable");
		}

		/// <summary>
		/// ヘルプコマンド実行可能状態判定
		/// </summary>
		/// <param name="sender">コマンドの発行元</param>
		/// <param name="e">イベントの引数</param>
		private void HelpCommandCanExecute( object sender, CanExecuteRoutedEventArgs e )
		{
			// Help does not depend on the list or the selection, so it is enabled whenever this
			// handler runs.
			e.CanExecute = true;
		}
		#endregion
	}
}
