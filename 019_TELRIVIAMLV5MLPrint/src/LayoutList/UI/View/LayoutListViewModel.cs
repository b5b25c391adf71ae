/*
 * Backs the layout list panel with six routed commands: search, search previous, search next,
 * create list, move to page and set layout. The constructor creates each command and registers its
 * execute and can-execute handlers in m_oCommandBindings. Every can-execute handler starts from
 * false and enables only when the operation mode is PrintSort, the application status is Default
 * and the panel view exists, with extra conditions for some commands. Every execute handler
 * returns early if the view is gone, closes the view's toolbar popups, then passes the work to
 * Manager.LayoutList or its view.
 */
#region Using
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint;
using TELRIVIA.MLV5.MLPrint.App;
using TELRIVIA.MLV5.MLPrint.Windows;
using TELRIVIA.MLV5.MLPrint.LayoutList.Data;
#endregion

namespace TELRIVIA.MLV5.MLPrint.LayoutList.UI.View
{
	using Manager = TELRIVIA.MLV5.MLPrint.Manager;
	/// <summary>
	/// LayoutListViewModel
	/// </summary>
	public class LayoutListViewModel : InfoWindowViewModelBase
	{
		#region パネル データ
		/// <summary>
		/// Bound list of layouts; it stays null until LayoutList is assigned.
		/// </summary>
		private ArrayOfLayoutItem m_oLayoutList = null;
		public LayoutListViewModel()
		{
			this.SearchCommand = new RoutedCommand();
			this.SearchPrevCommand = new RoutedCommand();
			this.SearchNextCommand = new RoutedCommand();
			this.JudgeCommand = new RoutedCommand();
			this.MovePageCommand = new RoutedCommand();
			this.SetLayoutCommand = new RoutedCommand();

			// The bindings read the command properties, so they must be added after the commands
			// are created above; reversed, every binding would hold a null command.
			this.m_oCommandBindings.Add(new CommandBinding(this.SearchCommand, this.SearchCommandExecuted, this.SearchCommandCanExecute));
			this.m_oCommandBindings.Add(new CommandBinding(this.SearchPrevCommand, this.SearchPrevCommandExecuted, this.SearchPrevCommandCanExecute));
			this.m_oCommandBindings.Add(new CommandBinding(this.SearchNextCommand, this.SearchNextCommandExecuted, this.SearchNextCommandCanExecute));
			this.m_oCommandBindings.Add(new CommandBinding(this.JudgeCommand, this.JudgeCommandExecuted, this.JudgeCommandCanExecute));
			this.m_oCommandBindings.Add(new CommandBinding(this.MovePageCommand, this.MovePageCommandExecuted, this.MovePageCommandCanExecute));
			this.m_oCommandBindings.Add(new CommandBinding(this.SetLayoutCommand, this.SetLayoutCommandExecuted, this.SetLayoutCommandCanExecute));
		}
		#endregion

		#region パネル データアクセッサ
		//レイアウトリスト
		public ArrayOfLayoutItem LayoutList
		{
			get
			{
				return this.m_oLayoutList;
			}
			set
			{
				// Assigns and notifies without comparing, so assigning the same instance again
				// still refreshes the bindings.
				this.m_oLayoutList = value;
				this.NotifyPropertyChanged("LayoutList");
			}
		}
		/// <summary>
		/// レイアウト検索クリック
		/// </summary>
		public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register("SearchCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand SearchCommand
		{
			get { return GetValue(SearchCommandProperty) as RoutedCommand; }
			set { SetValue(SearchCommandProperty, value); }
		}
		/// <summary>
		/// 検索テキスト
		/// </summary>
		public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string), typeof(LayoutListViewModel));
		/// <summary>
		/// An empty or null search term disables the previous and next commands but not the search
		/// command itself.
		/// </summary>
		public string SearchText
		{
			get { return GetValue(SearchTextProperty) as string; }
			set { SetValue(SearchTextProperty, value); }
		}
		/// <summary>
		/// レイアウト検索前へクリック
		/// </summary>
		public static readonly DependencyProperty SearchPrevCommandProperty = DependencyProperty.Register("SearchPrevCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand SearchPrevCommand
		{
			get { return GetValue(SearchPrevCommandProperty) as RoutedCommand; }
			set { SetValue(SearchPrevCommandProperty, value); }
		}
		/// <summary>
		/// レイアウト検索次へクリック
		/// </summary>
		public static readonly DependencyProperty SearchNextCommandProperty = DependencyProperty.Register("SearchNextCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand SearchNextCommand
		{
			get { return GetValue(SearchNextCommandProperty) as RoutedCommand; }
			set { SetValue(SearchNextCommandProperty, value); }
		}
		/// <summary>
		/// レイアウトリスト作成クリック
		/// </summary>
		public static readonly DependencyProperty JudgeCommandProperty = DependencyProperty.Register("JudgeCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand JudgeCommand
		{
			get { return GetValue(JudgeCommandProperty) as RoutedCommand; }
			set { SetValue(JudgeCommandProperty, value); }
		}
		/// <summary>
		/// ページ移動クリック
		/// </summary>
		public static readonly DependencyProperty MovePageCommandProperty = DependencyProperty.Register("MovePageCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand MovePageCommand
		{
			get { return GetValue(MovePageCommandProperty) as RoutedCommand; }
			set { SetValue(MovePageCommandProperty, value); }
		}
		/// <summary>
		/// レイアウト設定クリック
		/// </summary>
		public static readonly DependencyProperty SetLayoutCommandProperty = DependencyProperty.Register("SetLayoutCommand", typeof(RoutedCommand), typeof(LayoutListViewModel));
		public RoutedCommand SetLayoutCommand
		{
			get { return GetValue(SetLayoutCommandProperty) as RoutedCommand; }
			set { SetValue(SetLayoutCommandProperty, value); }
		}
		#endregion

		#region パネルイベント
		/// <summary>
		/// レイアウト検索クリックイベント
		/// </summary>
		private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Rechecked here because the handler dereferences the view below and would throw if
			// the panel no longer exists.
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//検索＆フォーカスを移動
			Manager.LayoutList.LayoutListView.MoveSeachFocus();
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Starts disabled so that any unmet condition leaves the command off; unlike previous
			// and next, this command needs neither an existing list nor search text.
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//パネルが生成されていること
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.LayoutListView != null)
			{
				e.CanExecute = true;
			}
		}
		/// <summary>
		/// レイアウト検索前へクリックイベント
		/// </summary>
		private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//検索＆フォーカスを移動
			Manager.LayoutList.LayoutListView.SearchPrev();
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Starts disabled; all five conditions below must hold to enable stepping back through
			// results.
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//リストが生成されていること
			//パネルが生成されていること
			//検索文字列が存在する
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.HasList &&
				Manager.LayoutList.LayoutListView != null &&
				!string.IsNullOrEmpty(SearchText))
			{
				e.CanExecute = true;
			}

			// While the layout list is the active panel, the result is also copied into the
			// window's SearchPrev key operation state, so a false result disables it there too.
			if (Manager.Window.ActivePanelType == EnumWindowType.LayoutList)
			{
				Manager.Window.RefreshCanExecute(Common.Windows.EnumKeyOperation.SearchPrev, e.CanExecute);
			}
		}
		/// <summary>
		/// レイアウト検索次へクリックイベント
		/// </summary>
		private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//検索＆フォーカスを移動
			Manager.LayoutList.LayoutListView.SearchNext();
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//リストが生成されていること
			//パネルが生成されていること
			//検索文字列が存在する
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.HasList &&
				Manager.LayoutList.LayoutListView != null &&
				!string.IsNullOrEmpty(SearchText))
			{
				e.CanExecute = true;
			}

			// Same as for previous: when this panel is active, the result is copied into the
			// window's SearchNext key operation state, whether true or false.
			if (Manager.Window.ActivePanelType == EnumWindowType.LayoutList)
			{
				Manager.Window.RefreshCanExecute(Common.Windows.EnumKeyOperation.SearchNext, e.CanExecute);
			}
		}
		/// <summary>
		/// レイアウトリスト作成クリックイベント
		/// </summary>
		private void JudgeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//リスト作成
			Manager.LayoutList.CreateList();
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void JudgeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Creating the list does not require an existing list, so this command can build the
			// first one.
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//パネルが生成されていること
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.LayoutListView != null)
			{
				e.CanExecute = true;
			}
		}
		/// <summary>
		/// ページ移動クリックイベント
		/// </summary>
		private void MovePageCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//選択中のレイアウト情報を取得
			LayoutItem oLayoutItem = Manager.LayoutList.LayoutListView.GetSelectedLayoutItem();
			// With no selection nothing moves; otherwise the view moves to the item's page, e.g. a
			// selected item with Page 3 moves to page 3.
			if (oLayoutItem == null)
			{
				return;
			}

			//同ページに移動
			Manager.LayoutList.MovePage(oLayoutItem.Page);
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void MovePageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The selection is read on each evaluation, and execution reads it again because it
			// may change between the two calls.
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//パネルが生成されていること
			//選択中のレイアウトがあること
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.LayoutListView != null &&
				Manager.LayoutList.LayoutListView.GetSelectedLayoutItem() != null)
			{
				e.CanExecute = true;
			}
		}
		/// <summary>
		/// レイアウト設定クリックイベント
		/// </summary>
		private void SetLayoutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (Manager.LayoutList.LayoutListView == null)
			{
				return;
			}
			//ポップアップを閉じる
			Manager.LayoutList.LayoutListView.barManager.CloseAllPopups();

			//選択中のレイアウト情報を取得
			LayoutItem oLayoutItem = Manager.LayoutList.LayoutListView.GetSelectedLayoutItem();
			// With no selection nothing is set; otherwise the item's full path is applied and the
			// status bar is refreshed afterwards so it shows the new layout.
			if (oLayoutItem == null)
			{
				return;
			}

			// レイアウト設定
			Manager.LayoutList.SetLayout(oLayoutItem.FullPath);
			// レイアウト情報更新
			Manager.Window.SetStatusBarAllInfo();
		}
		/// <summary>
		/// コマンド実行可能
		/// </summary>
		private void SetLayoutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled under the same conditions as the move page command: PrintSort mode, Default
			// status, an existing view and a selected item.
			e.CanExecute = false;

			//動作環境：用紙整理モード
			//操作モード：待機
			//パネルが生成されていること
			//選択中のレイアウトがあること
			if (Manager.App.OperationMode == EnumOperationMode.PrintSort &&
				Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
				Manager.LayoutList.LayoutListView != null &&
				Manager.LayoutList.LayoutListView.GetSelectedLayoutItem() != null)
			{
				e.CanExecute = true;
			}
		}
		#endregion
	}
}
