/*
 * Dock-window view for the sort item grid. It binds the grid to an item list and turns add, copy,
 * paste, batch-create, delete, search and help commands into calls on Manager.Input and
 * Manager.Sort, usually followed by Refresh to redraw the grid and restore focus and selection.
 * Each command has an Executed handler and a CanExecute handler, and most CanExecute handlers
 * check the 9999-item cap, the bound list and the current selection. Handlers that change the list
 * open an UndoObject before changing anything and commit it afterward, so one user action becomes
 * one undo step. Clipboard changes reported by the main window force a command requery, and Ctrl+C
 * and Ctrl+V are routed to the same commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.MLSort.Sort.Converters;
using static TELRIVIA.MLV5.MLSort.Sort.UI.Dialog.SetItemBatch;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort;
using static TELRIVIA.MLV5.Common.Sort.ManagerBase;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.MLSort.Sort.UI.View
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
	/// <summary>
	/// SortItemView.xaml の相互作用ロジック
	/// </summary>
	public partial class SortItemView : DockWindowView
	{
		#region Const

		/// <summary>
		/// 定数定義
		/// </summary>
		private class Const
		{
			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// メッセージボックスの文言
				/// </summary>
				public struct MessageBoxText
				{
					/// <summary>
					/// Resource keys that GetString turns into message box text; calls that pass
					/// extra arguments supply the item name, the selected count or the 9999 cap to
					/// the message.
					/// </summary>
					public const string W_NotSelected = "MessageBoxText.W_NotSelected";
					public const string Q_DeleteSingle = "MessageBoxText.Q_DeleteSingle";
					public const string Q_DeleteMultiple = "MessageBoxText.Q_DeleteMultiple";
					public const string W_GetClipboard = "MessageBoxText.W_GetClipboard";
					public const string W_ClipboardItem = "MessageBoxText.W_ClipboardItem";
					public const string W_ObjectOverError = "MessageBoxText.W_ObjectOverError";
					public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// SortItemView クラスのインスタンスを表します （シングルトン パターン）
		/// </summary>
		private static volatile SortItemView m_oInstance;

		/// <summary>
		/// インスタンス生成時の排他制御に使用するオブジェクト
		/// </summary>
		private static object m_oSyncRoot = new object();

		/// <summary>
		/// 処理の結果セクションの表示に使用するコンバータクラスのインスタンス
		/// </summary>
		private SortItemSectionTextConverter m_oSortItemSectionTextConverter = new SortItemSectionTextConverter();

		
		#endregion

		#region Constructors
		/// <summary>
		/// SortItemView クラスのインスタンスを初期化する
		/// </summary>
		public SortItemView()
		{
			// Creates the XAML-defined controls (grdCtrl, grdView, barManager1, beiSearchEdit)
			// before any handler touches them.
			this.InitializeComponent();

			//クリップボードのデータ更新時のイベントを登録
			Manager.Window.ClipboardChanged += new EventHandler(this.ClipboardChanged);

			// Every constructed view replaces the shared instance, so Instance returns the most
			// recently constructed view even when something other than Instance created it.
			m_oInstance = this;

		}
		#endregion

		#region Properties

		/// <summary>
		/// SortItemView クラスのインスタンスを取得する
		/// </summary>
		public static SortItemView Instance
		{
			get
			{
				// Double-checked locking: the unlocked test skips the lock once an instance
				// exists, and the test inside the lock stops two threads from both constructing a
				// view; the field is volatile so other threads see the published reference.
				if (m_oInstance == null)
				{
					lock (m_oSyncRoot)
					{
						if (m_oInstance == null)
						{
							m_oInstance = new SortItemView();
						}
					}
				}

				return m_oInstance;
			}
		}

		/// <summary>
		/// ビルド項目リストを取得、設定する
		/// </summary>
		public ArrayOfInputObject InputObjects
		{
			get
			{
				// Yields null when nothing is bound or the grid source is another type, so callers
				// must test for null before using it.
				return this.grdCtrl.ItemsSource as ArrayOfInputObject;
			}
			set
			{
				this.grdCtrl.ItemsSource = value;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// ドックウィンドウ表示時の処理
		/// </summary>
		public override void OnActivated()
		{
			// Base handling runs first, then the ribbon is switched to this view's sort item
			// state.
			base.OnActivated();

			//リボンの状態を更新
			Manager.Window.ActiveChangedSortItemRibbon();

		}

		/// <summary>
		/// ドックウィンドウ非表示時の処理
		/// </summary>
		public override void OnDeactivated()
		{
			// Base handling runs first, then the ribbon is told that this view is no longer
			// active.
			base.OnDeactivated();

			//リボンの状態を更新
			Manager.Window.DeActiveRibbon();

		}

		/// <summary>
		/// データを更新する
		/// </summary>
		public void Refresh()
		{
			// 項目リストが存在する場合
			if (this.grdCtrl.ItemsSource is ArrayOfInputObject)
			{
				// 全面描画
				this.grdCtrl.RefreshData();
			}

			// Gridに項目が存在する場合
			if (this.grdCtrl.VisibleRowCount >= 0)
			{
				// フォーカス行がない場合
				if (this.grdView.FocusedRow == null)
				{
					// 行が選択されていない場合
					if (this.grdView.SelectedRows.Count == 0)
					{
						//先頭行をフォーカスに変更する
						this.grdView.FocusedRow = this.grdCtrl.GetRow(0);

						// 選択行を設定する
						this.grdView.SelectRow(this.grdView.FocusedRowHandle);
					}
					// 行が選択されている場合
					else
					{
						// 先頭選択行をフォーカスに変更する
						this.grdView.FocusedRow = grdView.SelectedRows[0];
					}
				}
				else
				{
					// 行が選択されていない場合
					if (this.grdView.SelectedRows.Count == 0)
					{
						// 選択行を設定する
						this.grdView.SelectRow(this.grdView.FocusedRowHandle);
					}
				}
			}
		}

		/// <summary>
		/// Contextメニューが開いている場合閉じる
		/// </summary>
		private void CloseContextMenu()
		{
			// Closes any open bar popup, so a command started from a popup menu does not leave it
			// open behind the dialogs and message boxes that follow.
			this.barManager1.CloseAllPopups();
		}

		#region Command

		#region 追加

		/// <summary>新規作成を実行する時に発生します</summary>
		private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// One undo step is opened for the whole add loop, so every item added across repeated
			// prompts is undone together.
			this.CloseContextMenu();
			UndoObject oUndoObject = null;
			// Records whether at least one item was added; the finally block commits only then, so
			// cancelling the first dialog leaves no empty undo entry.
			bool bAdd = false;
			try
			{
				// アンドゥオブジェクトの初期化
				oUndoObject = UndoObject.Begin(Manager.Input.GetBaseString("UndoOperation.AddObject"), EnumObjectEditType.Add);

				// 項目追加実行（規定数未満で、続けて追加する場合は繰り返す）
				do
				{

					// 項目追加
					Input oSetInput;
					// SetItem hands back the new item through oSetInput; a Cancel result ends the
					// loop at once, including on the first pass, before anything is added.
					if (Manager.Sort.SetItem(EnumRegistSortMode.HeaderOrRow, Manager.Input.GetInputObjects(), out oSetInput) == EnumResult.Cancel)
					{
						break;
					}

					// 追加した項目を設定する。
					Manager.Input.AddInputSort(oSetInput, oUndoObject.Buffer);

					// Set before Refresh and SetGridFocus, so a failure in either still commits
					// the item already added. The loop repeats only while the list holds fewer
					// than 9999 items, and the count is tested first, so at the cap the continue
					// question is never asked.
					bAdd = true;

					// データを更新
					this.Refresh();

					// 追加した項目へフォーカスを移動する
					this.grdView.SetGridFocus(oSetInput);

				}
				while (Manager.Input.GetInputObjects().GetInputItemCount() < 9999 && Manager.Sort.RegistSortQuestionContinue());
			}
			catch (System.Exception ex)
			{
				// Errors go to HandleException; the finally block still commits any items added
				// before the failure.
				this.HandleException(ex, true);
			}
			finally
			{
				// アンドゥ情報を保存する
				if (bAdd)
				{
					UndoObject.Commit(oUndoObject);
				}
			}
		}

		/// <summary>
		/// 新規作成が実行可能なことを判断する時に発生します
		/// </summary>
		private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Add is disabled once the list holds 9999 items, the same cap the add loop checks
			// before repeating.
			if (Manager.Input.GetInputObjects().GetInputItemCount() >= 9999)
			{
				e.CanExecute = false;
			}
			else
			{
				e.CanExecute = true;
			}
		}

		#region RoutedCommand
		/// <summary>項目追加のコマンド</summary>
		public static RoutedCommand AddCommand = new RoutedCommand();
		#endregion

		#endregion

		#region コピー

		/// <summary>コピーを実行する時に発生します</summary>
		private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			// Only selected rows that are Input objects are copied. They go to the clipboard as a
			// List<Input>, the type the paste handlers look for, and the true argument keeps the
			// data on the clipboard after the application exits.
			try
			{
				// クリップボードに選択した項目一覧を設定する
				System.Collections.Generic.List<Input> InputObjects = grdView.SelectedRows.OfType<Input>().ToList();

				// 選択行が存在しない場合
				if (InputObjects.Count <= 0)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected), MessageBoxButton.OK, null, "#AppName#");
					return;
				}

				// 選択行が存在する場合
				else
				{
					// クリップボードへ設定する
					Clipboard.SetDataObject(InputObjects, true);
				}
			}
			catch (System.Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		/// <summary>
		/// コピーが実行可能なことを判断する時に発生します
		/// </summary>
		private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// ビルド項目リストを取得
			ArrayOfInputObject oInputObjects = grdCtrl.ItemsSource as ArrayOfInputObject;
			// Copy needs a bound item list and at least one selected row.
			if (oInputObjects == null)
			{
				e.CanExecute = false;
			}
			else
			{
				// 項目が存在し、選択があれば可能
				if (oInputObjects.Count >= 0 && grdView.SelectedRows.Count > 0)
				{
					e.CanExecute = true;
				}
				else
				{
					e.CanExecute = false;
				}
			}
		}

		#region RoutedCommand
		/// <summary>コピーのコマンド</summary>
		public static RoutedCommand CopyCommand = new RoutedCommand();
		#endregion

		#endregion

		#region 貼付

		/// <summary>貼付を実行する時に発生します</summary>
		private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			UndoObject oUndoObject = null;
			try
			{
				// The finally block resets the wait cursor, so it is restored on every exit,
				// including the early returns for clipboard problems.
				Mouse.OverrideCursor = Cursors.Wait;

				// アンドゥオブジェクトの初期化
				oUndoObject = UndoObject.Begin(Manager.Input.GetBaseString("UndoOperation.PasteObject"), EnumObjectEditType.Add);

				// クリップボードからデータを取得
				IDataObject oIDataObject = Clipboard.GetDataObject();

				// クリップボードが取得できなかった場合
				if (oIDataObject == null)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GetClipboard), MessageBoxButton.OK, null, "#AppName#");
					return;
				}

				// クリップボードのデータを取得
				List<Input> InputObjects;
				// Only a List<Input> on the clipboard is accepted; any other format gets a warning
				// and nothing is pasted.
				if (oIDataObject.GetDataPresent(typeof(List<Input>)) == true)
				{
					InputObjects = oIDataObject.GetData(typeof(List<Input>)) as List<Input>;
				}
				else
				{
					// 正しいフォーマットではない場合
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ClipboardItem), MessageBoxButton.OK, null, "#AppName#");
					return;
				}

				// 既存の項目と貼り付けた項目の合計が9999個を超える場合
				if (Manager.Input.GetInputObjects().GetInputItemCount() + InputObjects.Count() > 9999)
				{
					// The whole paste is refused if it would take the list past 9999 items. For
					// example, 9990 existing items plus 10 copied gives 10000 and nothing is
					// pasted, while 9 copied gives exactly 9999 and is allowed.
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ObjectOverError,9999), MessageBoxButton.OK, null, "#AppName#");
					return;
				}

				// クリップボードに取得した項目一覧分回す
				Input oPasteInput = null;
				// Each pasted item takes a new ObjectID from GetNewObjectID in place of the ID it
				// was copied with, before its name is checked.
				foreach (Input Input in InputObjects)
				{
					// IDを再設定して貼り付けを行う
					Input.ObjectID = Manager.Input.GetInputObjects().GetNewObjectID();

					// 名前が重複している場合
					if (Manager.Input.GetInputObjects().ContainsName(Input.Name))
					{
						// 貼り付け名称を作成
						string NewName;
						// When the name is already in the list, GetPasteName builds another one
						// from the existing names. If it reports failure, only this item is
						// skipped and the rest are still pasted.
						if (!LibString.GetPasteName(Manager.Input.GetInputObjects().GetNames(), Input.Name, 128, out NewName))
						{
							continue;
						}

						Input.Name = NewName;
					}

					//IsPrintNumber共有されたtempに反映させないため
					Input.IsPrintNumber = false;
					// 項目を追加した際に行うイベント
					Manager.Input.AddInputSort(Input, oUndoObject.Buffer);

					// Keeps the last pasted item so focus moves to it after the refresh; if every
					// item was skipped it stays null and focus is left where it was.
					oPasteInput = Input;
				}

				// データを更新
				this.Refresh();

				// 貼り付けた項目へフォーカスを移動する
				if (oPasteInput != null)
				{
					this.grdView.SetGridFocus(oPasteInput);
				}
			}
			catch (System.Exception ex)
			{
				this.HandleException(ex, true);
			}
			finally
			{
				// アンドゥ情報を保存する
				UndoObject.Commit(oUndoObject);

				// カーソルを元に戻す
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// 貼付が実行可能なことを判断する時に発生します
		/// </summary>
		private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// 規定数以上ある場合
			if (Manager.Input.GetInputObjects().GetInputItemCount() >= 9999)
			{
				e.CanExecute = false;
				return;
			}

			// ビルド項目リストを取得
			if (grdCtrl.ItemsSource as ArrayOfInputObject == null)
			{
				e.CanExecute = false;
				return;
			}

			// クリップボードからデータを取得
			IDataObject oIDataObject = Clipboard.GetDataObject();
			// Paste is also disabled when the clipboard cannot be read or holds no List<Input>.
			// ClipboardChanged forces these checks to run again whenever the clipboard changes.
			if (oIDataObject == null)
			{
				e.CanExecute = false;
				return;
			}

			// クリップボードのデータを取得
			if (oIDataObject.GetDataPresent(typeof(List<Input>)) == false)
			{
				e.CanExecute = false;
				return;
			}

			e.CanExecute = true;
		}

		#region RoutedCommand
		/// <summary>貼付のコマンド</summary>
		public static RoutedCommand PasteCommand = new RoutedCommand();
		#endregion

		#endregion

		#region 一括作成

		/// <summary>一括作成を実行する時に発生します</summary>
		private void BatchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// No undo step or wait cursor is set up until the batch dialog returns OK, so
			// cancelling changes nothing.
			this.CloseContextMenu();

			// 一括作成ダイアログを開いて、作成件数と長さをListに詰めて受け取る。
			int AddCount = 9999 - Manager.Input.GetInputObjects().GetInputItemCount();
			// AddCount is the room left under the 9999 cap and is passed to SetItemBatch; for
			// example, with 9950 items it is 49.
			List<BatchCreateItem> SetInput;
			if (Manager.Sort.SetItemBatch(AddCount , out SetInput) == EnumResult.OK)
			{
				// カーソルを待機マークにする
				Mouse.OverrideCursor = Cursors.Wait;

				// アンドゥオブジェクトの初期化
				UndoObject oUndoObject = UndoObject.Begin(Manager.Input.GetBaseString("UndoOperation.AddObject"), EnumObjectEditType.Add);

				// 作成したItemをListに突っ込んでいく
				foreach (BatchCreateItem Item in SetInput)
				{
					// 作成項目分回して、項目リストを作る。
					Input AddInput = new Input();
					// Each batch entry becomes a row item whose input, maximum and variable
					// lengths all take the single length from the dialog.
					AddInput.Name = Item.Name;
					AddInput.InputLength = Item.Length;
					AddInput.InputMaxLength = Item.Length;
					AddInput.VariableLength = Item.Length;
					AddInput.IsRow = true;
					// A new ObjectID is taken for each item in turn, after the previous item has
					// been added to the list.
					AddInput.ObjectID = Manager.Input.GetInputObjects().GetNewObjectID();
					Manager.Input.AddInputSort(AddInput, oUndoObject.Buffer);
				}

				// データを更新
				this.Refresh();

				// アンドゥ情報を保存する
				TELRIVIA.MLV5.Common.Sort.ManagerBase.UndoObject.Commit(oUndoObject);

				// カーソルを元に戻す
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// 一括作成が実行可能なことを判断する時に発生します
		/// </summary>
		private void BatchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (Manager.Input.GetInputObjects().GetInputItemCount() < 9999)
			{
				e.CanExecute = true;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		#region RoutedCommand
		/// <summary>一括作成のコマンド</summary>
		public static RoutedCommand BatchCommand = new RoutedCommand();
		#endregion

		#endregion

		#region 削除

		/// <summary>削除を実行する時に発生します</summary>
		private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			// アンドゥ用オブジェクト
			UndoObject oUndoObject = null;

			try
			{
				// 選択項目数が1件の場合の確認
				if (grdView.SelectedRows.Count == 1)
				{
					// When the single selected row is not an Input, no prompt is shown and
					// deletion goes ahead.
					Input SelectObj = grdView.SelectedRows[0] as Input;
					if (SelectObj != null)
					{
						if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.Q_DeleteSingle, SelectObj.Name), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
						{
							return;
						}
					}
				}
				// 選択項目数が複数件の場合の確認
				else
				{
					// Any selected count other than one gets the multiple-item prompt showing that
					// count.
					if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.Q_DeleteMultiple, grdView.SelectedRows.Count.ToString()), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
					{
						return;
					}
				}

				// アンドゥオブジェクトの初期化
				oUndoObject = UndoObject.Begin(Manager.Input.GetBaseString("UndoOperation.RemoveObject"), EnumObjectEditType.Remove);

				// 削除対象項目リスト
				List<Input> oItems = new List<Input>();

				// For each selected item, its judge value and every layout assignment referring to
				// its ObjectID are removed first, each recorded in the same undo step, before the
				// row itself is deleted.
				foreach (object obj in grdView.SelectedRows)
				{
					Input target = obj as Input;
					if (target != null)
					{
						// 判定設定削除
						Manager.Sort.SortSettings.LayoutJudgeInfo.ClearJudgeValue(target.ObjectID,oUndoObject);

						// 削除対象項目リストの一覧から、削除する項目を検索
						foreach (LayoutInfo Layout in Manager.Sort.SortSettings.LayoutInfos)
						{
							// Loops over a copy because matching assignments are removed from
							// Layout.AssignmentItems inside the loop, so the removals do not
							// disturb the enumeration.
							List<AssignmentItem> oAssignmentItems = Layout.AssignmentItems.ToList<AssignmentItem>();
							foreach (AssignmentItem Assign in oAssignmentItems)
							{
								if (Assign.SortObjectID == target.ObjectID)
								{
									// The index is recorded before Remove, so undo can put the
									// assignment back at its old position.
									oUndoObject.Add(Layout.FullPath, Layout.AssignmentItems.IndexOf(Assign), Assign);
									Layout.AssignmentItems.Remove(Assign);
								}
							}
						}

						// Undoリストに追加
						oItems.Add(target);
					}
				}

				// Records the removed items in the undo buffer before DeleteRow takes them out of
				// the grid's source.
				Manager.Input.CreateSortUndoInfos(EnumObjectEditType.Remove, oItems, oUndoObject.Buffer);

				// 選択行を削除
				this.grdView.DeleteRow(this.grdView.SelectedRows);

				// After the rows are gone, the remaining items' Z order and input order are
				// renumbered.
				Manager.File.MLFile.InputSettings.InputObjects.RenumberZOrder();
				Manager.File.MLFile.InputSettings.InputObjects.RenumberInputOrder();

			}
			catch (Exception ex)
			{
				this.HandleException(ex, true);
			}
			finally
			{
				// アンドゥ情報を保存する
				if(oUndoObject != null)
				{
					// oUndoObject is non-null only once a delete has been confirmed, so cancelling
					// either prompt leaves no undo entry and skips UpdateEdit.
					UndoObject.Commit(oUndoObject);
					Manager.File.UpdateEdit();
				}
			}
		}

		/// <summary>
		/// 削除が実行可能なことを判断する時に発生します
		/// </summary>
		private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// ビルド項目リストを取得
			ArrayOfInputObject oInputObjects = grdCtrl.ItemsSource as ArrayOfInputObject;
			// Delete needs a bound, non-empty list and at least one selected row.
			if (oInputObjects == null)
			{
				e.CanExecute = false;
			}
			else
			{
				// 項目が存在し、選択があれば可能
				if (oInputObjects.Count > 0 && grdView.SelectedRows.Count > 0)
				{
					e.CanExecute = true;
				}
				else
				{
					e.CanExecute = false;
				}
			}
		}

		#region RoutedCommand
		/// <summary>削除のコマンド</summary>
		public static RoutedCommand DeleteCommand = new RoutedCommand();
		#endregion

		#endregion

		#region 検索

		/// <summary>検索を実行する時に発生します</summary>
		private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			// Search only moves keyboard focus into the editor of the search bar item's first
			// link; the actual search runs through SearchPrev and SearchNext.
			DevExpress.Xpf.Bars.BarEditItemLink oBarEditItemLink = this.beiSearchEdit.Links[0] as DevExpress.Xpf.Bars.BarEditItemLink;
			oBarEditItemLink.Editor.Focus();
		}

		/// <summary>
		/// 検索が実行可能なことを判断する時に発生します
		/// </summary>
		private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			// Enabled only when that first link exists and is a BarEditItemLink, the type
			// SearchCommandExecuted casts it to.
			if (this.beiSearchEdit.Links != null && this.beiSearchEdit.Links.Count > 0 && this.beiSearchEdit.Links[0] is DevExpress.Xpf.Bars.BarEditItemLink)
			{
				e.CanExecute = true;
			}

		}

		/// <summary>検索（前）を実行する時に発生します</summary>
		private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			try
			{
				if (beiSearchEdit.EditValue == null || InputObjects == null)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK, null, "#AppName#");
				}

				// Matching is a case-sensitive, culture-sensitive substring test with IndexOf on
				// each row's Name.
				string keyword = beiSearchEdit.EditValue.ToString();
				int index = grdView.FocusedRowHandle;
				Input objectInput;

				// With no focused row (a negative handle), the search starts from the last visible
				// row and moves upward.
				if (index < 0)
				{
					for (int i = grdCtrl.VisibleRowCount - 1; i >= 0; i--)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}
				}
				else
				{
					// Otherwise it scans upward from the row above the focused one, then wraps to
					// the bottom and ends at the focused row itself. For example, with 5 rows and
					// focus on row 2, rows 1, 0, 4, 3 and 2 are tried in that order.
					for (int i = index - 1; i >= 0; i--)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}

					for (int i = grdCtrl.VisibleRowCount - 1; i >= index; i--)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}
				}

				// Reached only when no row name contains the keyword.
				MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK, null, "#AppName#");
			}
			catch (System.Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		/// <summary>
		/// 検索（前）が実行可能なことを判断する時に発生します
		/// </summary>
		private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// ビルド項目リストを取得
			ArrayOfInputObject oInputObjects = grdCtrl.ItemsSource as ArrayOfInputObject;
			// Both search directions need a non-empty bound list and a non-null search value.
			if (oInputObjects == null)
			{
				e.CanExecute = false;
			}
			else
			{
				// 項目が存在し、入力があれば可能
				if (oInputObjects.Count > 0 && beiSearchEdit.EditValue != null)
				{
					e.CanExecute = true;
				}
				else
				{
					e.CanExecute = false;
				}
			}
		}

		/// <summary>検索（次）を実行する時に発生します</summary>
		private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			try
			{
				if (beiSearchEdit.EditValue == null || InputObjects == null)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK, null, "#AppName#");
				}

				string keyword = beiSearchEdit.EditValue.ToString();
				int index = grdView.FocusedRowHandle;
				Input objectInput;

				if (index < 0)
				{

					// With no focused row, the search starts from the top row.
					for (int i = 0; i < grdCtrl.VisibleRowCount; i++)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}

				}
				else
				{
					// Scans down from the row below the focused one, then wraps to the top and
					// ends at the focused row. For example, with 5 rows and focus on row 2, rows
					// 3, 4, 0, 1 and 2 are tried.
					for (int i = index + 1; i < grdCtrl.VisibleRowCount; i++)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}

					for (int i = 0; i <= index; i++)
					{
						objectInput = grdCtrl.GetRow(i) as Input;
						if (objectInput.Name.IndexOf(keyword) >= 0)
						{
							this.grdView.SetGridFocus(objectInput);
							return;
						}
					}


				}

				MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK, null, "#AppName#");
			}
			catch (System.Exception ex)
			{
				this.HandleException(ex, true);
			}
		}

		/// <summary>
		/// 検索（次）が実行可能なことを判断する時に発生します
		/// </summary>
		private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// ビルド項目リストを取得
			ArrayOfInputObject oInputObjects = grdCtrl.ItemsSource as ArrayOfInputObject;
			if (oInputObjects == null)
			{
				e.CanExecute = false;
			}
			else
			{
				// 項目が存在し、入力があれば可能
				if (oInputObjects.Count > 0 && beiSearchEdit.EditValue != null)
				{
					e.CanExecute = true;
				}
				else
				{
					e.CanExecute = false;
				}
			}
		}

		#region RoutedCommand
		/// <summary>検索のコマンド</summary>
		public static RoutedCommand SearchCommand = new RoutedCommand();
		/// <summary>検索（前）のコマンド</summary>
		public static RoutedCommand SearchPrevCommand = new RoutedCommand();
		/// <summary>検索（次）のコマンド</summary>
		public static RoutedCommand SearchNextCommand = new RoutedCommand();
		#endregion

		#endregion

		#region ヘルプ

		/// <summary>ヘルプを実行する時に発生します</summary>
		private void HelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.CloseContextMenu();
			// Opens help at the topic key for the sort item list.
			Manager.App.ShowHelp("MLSort_List_SortItem");
		}

		/// <summary>
		/// ヘルプが実行可能なことを判断する時に発生します
		/// </summary>
		private void HelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Help is never disabled.
			e.CanExecute = true;
		}

		#region RoutedCommand
		/// <summary>ヘルプのコマンド</summary>
		public static RoutedCommand HelpCommand = new RoutedCommand();
		#endregion

		#endregion

		#endregion

		/// <summary>
		/// キー押下時の処理
		/// </summary>
		private void DockWindowView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Cを押した場合
			if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{

				// コピーコマンドの実行可否を判定し、可能ならば実行
				if (CopyCommand.CanExecute(sender, this.grdView))
				{
					// Keys are caught in the preview phase and marked handled only when the
					// command actually ran, so a disabled copy or paste lets the key event
					// continue to the focused control.
					CopyCommand.Execute(sender, this.grdView);
					e.Handled = true;
				}
			}

			// Ctrl+Vを押した場合
			if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{

				// ペーストコマンドの実行可否を判定し、可能ならば実行
				if (PasteCommand.CanExecute(sender, this.grdView))
				{
					PasteCommand.Execute(sender, this.grdView);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// 独自列のデータ取得時の処理
		/// </summary>
		private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
		{
			// 取得列が"No."の場合
			if (e.Column.Name == "colNo" && e.IsGetData)
			{
				// The No. column shows the 1-based position in the list source; for example,
				// source index 0 shows "1".
				e.Value = (e.ListSourceRowIndex + 1).ToString();
			}

			// The section column's text comes from SortItemSectionTextConverter applied to the
			// row's Input; a row that is not an Input leaves the value unset.
			if (e.Column.Name == "colSection" && e.IsGetData)
			{
				// データを取得する
				TELRIVIA.MLV5.Common.Input.Data.Input oInputObject = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as TELRIVIA.MLV5.Common.Input.Data.Input;
				if (oInputObject != null)
				{
					// 処理結果の表示処理へデータを渡して、内容を取得する
					e.Value = m_oSortItemSectionTextConverter.Convert(oInputObject, typeof(string), null, null);
				}
			}
		}

		/// <summary>
		/// クリップボードのデータ更新時の処理
		/// </summary>
		private void ClipboardChanged(object sender, EventArgs e)
		{
			// Makes WPF run every CanExecute handler again, so paste becomes enabled or disabled
			// as soon as the clipboard content changes.
			CommandManager.InvalidateRequerySuggested();
		}
		#endregion
	}
}
