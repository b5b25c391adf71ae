/*
 * Shows the layout list in a docked grid, with keyword search, column sorting and double-click
 * page moves. SearchNext and SearchPrev read the search box text and start from the focused row,
 * or from the grid's first or last row when no row has focus. They compare each row's Name,
 * case-insensitively, against the text, wrapping past the end or start of the list. They focus the
 * first match, or show a warning dialog when nothing matches. Sorting and page moves are not done
 * here: the view passes them to Manager.LayoutList and to the view model's command.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.LayoutList.Data;

//----------------------------------------------------------------------
// <summary>
//   レイアウトリスト画面ビュー
// </summary>
//----------------------------------------------------------------------
namespace TELRIVIA.MLV5.MLPrint.LayoutList.UI.View
{
	using Manager = TELRIVIA.MLV5.MLPrint.Manager;
	#region -- 定数定義クラス --

	public partial class LayoutListView
	{
		/// <summary>
		/// Holds the resource key that both search methods pass to GetString to get the text of the
		/// no-match warning.
		/// </summary>
		private class Const
		{
			#region -- 参照キー --

			/// <summary> 参照キー </summary>
			public struct ResourceKeys
			{
				#region -- MessageBoxText参照キー --

				/// <summary> MessageBoxText参照キー </summary>
				public struct MessageBoxText
				{
					/// <summary> 検索に該当するデータが見つからない </summary>
					public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
				}

				#endregion // -- MessageBoxText参照キー --
			}

			#endregion // -- 参照キー --
		}
	}

	#endregion

	#region -- メイン処理 --

	/// <summary>
	/// レイアウトリスト画面ビュークラス
	/// </summary>
	public partial class LayoutListView : DockWindowView
	{
		#region -- プロパティ --

		/// <summary>
		/// ViewModel取得
		/// </summary>
		public LayoutListViewModel ViewModel
		{
			get
			{
				// Gives null when no DataContext is set or it is of another type, so callers such
				// as the double-click handler must check for null first.
				return this.DataContext as LayoutListViewModel;
			}
		}

		#endregion // -- プロパティ --

		#region -- 生成 --

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LayoutListView()
		{
			// コンポーネントの初期化
			this.InitializeComponent();
		}

		#endregion // -- 生成 --

		#region -- メソッド --

		/// <summary>
		/// 選択されているレイアウトアイテムを取得
		/// </summary>
		/// <returns>選択されているレイアウトアイテム / 取得失敗時は null</returns>
		public LayoutItem GetSelectedLayoutItem()
		{
			object oItem;

			// GetSelectedItem reports through its return value whether a row is selected, and
			// hands the row object back through the out parameter.
			if ( this.grdView.GetSelectedItem( out oItem ) == false )
			{
				// No selection yields null rather than an exception, so callers must handle null.
				return null;
			}

			// The as cast also gives null if the selected row object is not a LayoutItem.
			return oItem as LayoutItem;
		}

		/// <summary>
		/// サーチングのフォーカスを移動
		/// </summary>
		public void MoveSeachFocus()
		{
			( this.BarItemSearch.Links[ 0 ] as BarEditItemLink ).Editor.Focus();
		}

		/// <summary>
		/// 前を検索
		/// </summary>
		public void SearchPrev()
		{
			// 入力検索テキストを変数に格納する
			string sSearchText = this.BarItemSearch.EditValue.ToString();
			// 現在選択されている行を変数に格納
			int iCurrentFocusedRowHandle = this.grdView.FocusedRowHandle;

			// グリッド終端
			if ( iCurrentFocusedRowHandle < 0 )
			{
				// グリッドの現在の最大行数を始点に後方に検索をかける
				for ( int i = ( this.grdCtrl.VisibleRowCount - 1 ) ; i >= 0 ; i-- )
				{
					// 取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトアイテムの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
			}
			else
			{
				// 現在選択されている行の一個前を始点に後方に検索をかける
				for ( int i = ( iCurrentFocusedRowHandle - 1 ) ; i >= 0 ; i-- )
				{
					//取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトアイテムの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
				// 先頭より選択されているTemplateの行までを後方に検索をかける
				for ( int i = ( this.grdCtrl.VisibleRowCount - 1 ) ; i >= iCurrentFocusedRowHandle ; i-- )
				{
					//取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトアイテムの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
			}

			// 検索でヒットする項目が無い場合
			// 警告ダイアログ
			MessageBoxBase.ShowWarnningLevelMessage(
				this.GetString( Const.ResourceKeys.MessageBoxText.W_SearchNotFound )
				, MessageBoxButton.OK
			);
		}

		/// <summary>
		/// 次を検索
		/// </summary>
		public void SearchNext()
		{
			// 入力検索テキストを変数に格納する
			string sSearchText = this.BarItemSearch.EditValue.ToString();
			// 現在選択されている行を変数に格納
			int iCurrentFocusedRowHandle = this.grdView.FocusedRowHandle;

			// グリッド始端
			if ( iCurrentFocusedRowHandle < 0 )
			{
				// グリッド始端から検索をかける
				for ( int i = 0 ; i < this.grdCtrl.VisibleRowCount ; i++ )
				{
					// 取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトアイテムの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
			}
			else
			{
				// 現在選択されている行の一個先を始点に検索をかける
				for ( int i = ( iCurrentFocusedRowHandle + 1 ) ; i < this.grdCtrl.VisibleRowCount ; i++ )
				{
					//取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトテンプレの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
				// 先頭より選択されているTemplateの行までを検索をかける
				for ( int i = 0 ; i <= iCurrentFocusedRowHandle ; i++ )
				{
					//取得したレイアウトアイテムを変数に格納する
					LayoutItem oItem = this.grdCtrl.GetRow( i ) as LayoutItem;
					// レイアウトアイテムの名称に検索テキストが含まれているか確認 含まれていたらフォーカス
					if ( oItem.Name.ToLower().IndexOf( sSearchText.ToLower() ) >= 0 )
					{
						// 一致したアイテムにフォーカスを移動 
						this.grdView.SetGridFocus( oItem );
						// 検索に成功したということなので、後続の処理を行わず抜ける
						return;
					}
				}
			}

			// 検索でヒットする項目が無い場合
			// 警告ダイアログ
			MessageBoxBase.ShowWarnningLevelMessage( 
				this.GetString( Const.ResourceKeys.MessageBoxText.W_SearchNotFound ) 
				, MessageBoxButton.OK );
		}

		/// <summary>
		/// カラム名称 -> ソートキー変換
		/// </summary>
		/// <param name="sName">カラム名称</param>
		/// <returns>ソートキー</returns>
		private EnumLayoutListSortKey ColumnNameToSortKey( string sName )
		{
			// Maps a grid column's Name to the sort key used by Manager.LayoutList.Sort; the case
			// strings must match the column names exactly.
			switch ( sName )
			{
			case "colPage":
				return EnumLayoutListSortKey.Page;

			case "colName":
				return EnumLayoutListSortKey.Name;

			case "colFullPath":
				return EnumLayoutListSortKey.FullPath;

			// Any other column name, including an empty one, sorts by Page; for example "colOther"
			// gives EnumLayoutListSortKey.Page.
			default:
				return EnumLayoutListSortKey.Page;
			}
		}

		#endregion // -- メソッド --

		#region -- イベント処理 --

		/// <summary>
		/// リクエストソート
		/// </summary>
		/// <param name="eOldSortOrder">旧ソートオーダー</param>
		/// <param name="oOldSortedColumn">旧ソートカラム</param>
		/// <param name="eNewSortOrder">新ソートオーダー</param>
		/// <param name="oNewSortedColumn">新ソートカラム</param>
		private void grdView_RequestSort( EnumSortOrder eOldSortOrder , MlGridColumn oOldSortedColumn , EnumSortOrder eNewSortOrder , MlGridColumn oNewSortedColumn )
		{
			// Name is the key passed for a side that has no sort order or no column, so Sort
			// always gets a defined key for both sides.
			EnumLayoutListSortKey eOldKey = EnumLayoutListSortKey.Name;
			EnumLayoutListSortKey eNewKey = EnumLayoutListSortKey.Name;

			// The old column is mapped only when it was actually sorted; a cleared sort (None)
			// keeps the Name default.
			if ( eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null )
			{
				eOldKey = ColumnNameToSortKey( oOldSortedColumn.Name );
			}

			// The same rule applies to the new column; for example, if the new order is None,
			// eNewKey stays Name whatever column was clicked.
			if ( eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null )
			{
				eNewKey = ColumnNameToSortKey( oNewSortedColumn.Name );
			}

			// Both the previous and the requested order go to the manager, which does the sorting;
			// the grid itself does not reorder rows here.
			Manager.LayoutList.Sort( eOldSortOrder , eOldKey , eNewSortOrder , eNewKey );
		}

		#endregion // -- イベント処理 --

		/// <summary>
		/// Double-clicking a data row moves to that layout's page through the view model's command.
		/// </summary>
		private void grdView_MouseDoubleClick( object sender , MouseButtonEventArgs e )
		{
			// Only the left button counts; right or middle double-clicks do nothing.
			if ( e.ChangedButton != MouseButton.Left )
			{
				return;
			}

			//--------------------------------------------------
			// ダブルクリックでページ移動
			//--------------------------------------------------
			if ( this.ViewModel == null )
			{
				// Without a LayoutListViewModel there is no command to run.
				return;
			}

			// Double-clicks on headers, empty space or other non-data rows are ignored, because
			// the row handle under the mouse must be a data row.
			if ( !MlGridView.IsDataRowHandle( this.grdView.GetRowHandleByMouseEventArgs( e ) ) )
			{
				return;
			}

			// Both the sender and the grid view are passed to the command, so it can read the
			// focused row from the grid.
			ViewModel.MovePageCommand.Execute( sender , grdView );
		}

		/// <summary>
		/// Writes to shared application state in Manager.App; the as cast stores null if the sender
		/// is not a ButtonEdit.
		/// </summary>
		private void BarItemSearch_GotFocus( object sender , RoutedEventArgs e )
		{
			//--------------------------------------------------
			// フォーカス取得時に対象の Control を記憶
			// (コントロールを再生成するのでこの処理が必要)
			//--------------------------------------------------
			Manager.App.LastFocusedElement = sender as DevExpress.Xpf.Editors.ButtonEdit;
		}
	}

	#endregion
}
