/*
 * Backs the error panel by keeping the error and warning count texts in step with the shared
 * ArrayOfErrorItem and by defining the help and save commands. Its handlers call back into the
 * manager through Manager.Error. ManagerBase.CreateUIElement creates the model and assigns Errors,
 * which subscribes to the collection and fills the counts at once. Help acts on the item selected
 * in ErrorView, and saving is enabled exactly when CanSave is true. Every handler that touches the
 * view returns early when no ErrorView exists.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Error.Data;

namespace TELRIVIA.MLV5.Common.Error.UI.View
{
	/// <summary>
	/// エラー情報の表示領域のビューモデルクラスです。
	/// </summary>
	public class ErrorViewModel : InfoWindowViewModelBase
	{
		/// <summary>
		/// エラー情報のコレクションです。
		/// </summary>
		private ArrayOfErrorItem m_oErrors;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ErrorViewModel()
		{
			//----------------------------------------
			// コマンド
			//----------------------------------------
			ShowHelpCommand = new RoutedCommand();
			SaveCommand = new RoutedCommand();

			// コマンドバインディング
			m_oCommandBindings.Add(new CommandBinding(ShowHelpCommand, ShowHelpCommandExecuted, ShowHelpCommandCanExecute));
			// Each command pairs an Executed handler with a CanExecute handler.
			// ManagerBase.CreateUIElement passes the view to SetCommandBindings when it creates
			// one.
			m_oCommandBindings.Add(new CommandBinding(SaveCommand, SaveCommandExecuted, SaveCommandCanExecute));

		}

		#region プロパティ定義

		/// <summary>
		/// コレクションを取得します。
		/// </summary>
		public ArrayOfErrorItem Errors
		{
			get
			{
				return m_oErrors;
			}
			set
			{
				// The counts follow the collection: the handler moves to the new one.
				if (m_oErrors != null) { m_oErrors.CollectionChanged -= Errors_CollectionChanged; }
				m_oErrors = value;
				if (m_oErrors != null) { m_oErrors.CollectionChanged += Errors_CollectionChanged; }
				// This runs on every assignment, null included, so the texts are set before any
				// change event; with null, both counts show 0.
				ShowCount();
			}
		}

		/// <summary>
		/// エラー件数表示文字列を取得、設定します。
		/// </summary>
		public static readonly DependencyProperty ErrorContentProperty =
            DependencyProperty.Register("ErrorContent", typeof(string), typeof(ErrorViewModel));

        /// <summary>
        /// This is a dependency property, so bindings on it update whenever ShowCount assigns new
        /// text.
        /// </summary>
        public string ErrorContent
        {
            get { return GetValue(ErrorContentProperty) as string; }
            set { SetValue(ErrorContentProperty, value); }
        }

        /// <summary>
        /// 警告件数表示文字列を取得、設定します。
        /// </summary>
        public static readonly DependencyProperty WarningContentProperty =
        DependencyProperty.Register("WarningContent", typeof(string), typeof(ErrorViewModel));

        public string WarningContent
        {
            get { return GetValue(WarningContentProperty) as string; }
            set { SetValue(WarningContentProperty, value); }
        }

        /// <summary>
        /// ヘルプを表示を取得、設定します。
        /// </summary>
        public static readonly DependencyProperty ShowHelpCommandProperty =
        DependencyProperty.Register("ShowHelpCommand", typeof(RoutedCommand), typeof(ErrorViewModel));

        /// <summary>
        /// The commands are dependency properties too, so the view can bind to the instances
        /// created in the constructor.
        /// </summary>
        public RoutedCommand ShowHelpCommand
        {
            get { return GetValue(ShowHelpCommandProperty) as RoutedCommand; }
            set { SetValue(ShowHelpCommandProperty, value); }
        }

        /// <summary>
        /// 保存する取得、設定します。
        /// </summary>
        public static readonly DependencyProperty SaveCommandProperty =
        DependencyProperty.Register("SaveCommand", typeof(RoutedCommand), typeof(ErrorViewModel));

        public RoutedCommand SaveCommand
        {
            get { return GetValue(SaveCommandProperty) as RoutedCommand; }
            set { SetValue(SaveCommandProperty, value); }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
		/// エラー件数を表示する。
		/// </summary>
		private void ShowCount()
        {
            if (null == m_oErrors)
            {
                ErrorContent = string.Format(Manager.Error.GetBaseString(Const.ResourceKeys.ToolBar.ErrorContent), 0);
                WarningContent = string.Format(Manager.Error.GetBaseString(Const.ResourceKeys.ToolBar.WarningContent), 0);
            }
            else
            {
                // Each resource text is used as a format string with one argument. For example,
                // with two errors and one warning in the list, ErrorContent gets 2 and
                // WarningContent gets 1.
                ErrorContent = string.Format(Manager.Error.GetBaseString(Const.ResourceKeys.ToolBar.ErrorContent), m_oErrors.ErrorCount);
                WarningContent = string.Format(Manager.Error.GetBaseString(Const.ResourceKeys.ToolBar.WarningContent), m_oErrors.WarningCount);
            }
        }

		/// <summary>
		/// リストが変更された場合の処理を行います。
		/// </summary>
		/// <param name="oSender"></param>
		/// <param name="oEvent"></param>
		private void Errors_CollectionChanged(object oSender, NotifyCollectionChangedEventArgs oEvent)
		{
			// The counts refresh on each raised change. While ArrayOfErrorItem's events are
			// disabled, as during ManagerBase's batch AddBackground, the counts wait for the next
			// raised event.
			ShowCount();
		}

		/// <summary>
		/// ヘルプを表示するコマンドが実行される場合に発生します。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ShowHelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// No view exists when the application creates no UI elements, so there is no selection
			// to read.
			if (Manager.Error.ErrorView == null)
			{
				return;
			}

			//コンテキストメニュー起動中にF1が押されると、コンテキストメニューが残ったままになるのを防止するために、コンテキストメニューは閉じる。
			CloseContextMenu();

			// エラー情報が選択されていない場合
			ErrorItem oItem = Manager.Error.ErrorView.GetSelectedErrorItem();
			// Without a selected item there is no help id. Otherwise the item's HelpId goes
			// through the manager to Manager.App.ShowHelp.
			if (null == oItem)
			{
				return;
			}

			Manager.Error.ShowHelp(oItem.HelpId);
		}

		/// <summary>
		/// ヘルプを表示するコマンドが現在のターゲットで実行できるかを決定するときに発生します。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ShowHelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The command starts disabled and becomes enabled only after three checks pass: a view
			// exists, IsCommandEnabled is true and an item is selected.
			e.CanExecute = false;

			if (Manager.Error.ErrorView == null)
			{
				return;
			}

			// コマンドが有効でない場合
			if (Manager.Error.IsCommandEnabled == false)
			{
				return;
			}

			// エラー情報が選択されていない場合
			if (Manager.Error.ErrorView.GetSelectedErrorItem() == null)
			{
				return;
			}

			e.CanExecute = true;
		}

		/// <summary>
		/// 保存するコマンドが実行される場合に発生します。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Save repeats the CanSave test that SaveCommandCanExecute uses, so an empty list
			// still ends in Cancel with no dialog.
			if (Manager.Error.ErrorView == null)
			{
				return;
			}

			//コンテキストメニュー起動中にForm上のSaveボタンが押されたときにコンテキストメニューも表示するのを防止する。
			CloseContextMenu();

			// エラー情報を保存
			Manager.Error.Save();
		}

		/// <summary>
		/// 保存するコマンドが現在のターゲットで実行できるかを決定するときに発生します。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SaveCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// このコマンドを実行してもよいときに、実行可能にする。
			e.CanExecute = Manager.Error.CanSave;
		}

		/// <summary>
		/// エラーの表示領域のコンテキストメニューを閉じます。
		/// </summary>
		private void CloseContextMenu()
		{
			// Both Executed handlers call this first; it closes all popups held by the view's
			// barManager.
			if (Manager.Error.ErrorView == null)
			{
				return;
			}

			// エラーの表示領域のポップアップを閉じる
			Manager.Error.ErrorView.barManager.CloseAllPopups();
		}

		#endregion

		#region 非公開クラス

		/// <summary>
		/// 定数定義
		/// </summary>
		private class Const
		{
			/// <summary>
			/// リソースキーを定義します。
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// ツールバー
				/// </summary>
				public struct ToolBar
				{
					/// <summary>
					/// エラー件数
					/// </summary>
					public const string ErrorContent = "ToolBarError.Content";
					/// <summary>
					/// 警告件数
					/// </summary>
					public const string WarningContent = "ToolBarWarning.Content";
				}

			}
		}
		#endregion
	}
}
