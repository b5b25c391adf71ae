/*
 * Code-behind for a grid that lists design objects with their X/Y positions, bound to a
 * TableViewModel for the front or back sheet. The constructor builds the view model, binds the
 * grid to its items and subscribes to its settings, printer and selection-end events. Those
 * handlers keep the column unit headers, the coordinate limits and the grid selection in step with
 * it. Cell edits and spin-box edits record undo data through Manager.Design, and in variable-label
 * mode a Y change also records the related objects. Selection changes are widened to whole groups
 * under a reentrancy flag, and key handlers send clipboard, delete, undo and redo to commands.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Windows;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Window = System.Windows.Window;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// Table.xaml の相互作用ロジック
	/// </summary>
	public partial class Table : WorkWindowView
	{
		#region Field

		/// <summary>
		/// Backing store for ViewModel; it is set once by the constructor.
		/// </summary>
		private TableViewModel m_oTableViewModel;
		/// <summary>
		/// Set by XY_Spin and cleared by the X/Y edit handlers, so only a value change that follows
		/// a spin updates the selected objects. Typed or pasted edits are skipped.
		/// </summary>
		private bool m_bIsSpined;

		/// <summary>
		/// Reentrancy guard for dxgTable_SelectionChanged, whose own SelectRow/UnselectRow calls
		/// raise the selection event again.
		/// </summary>
		private bool m_bSelectionChange;

		#endregion


		#region Constructor
		/// <summary>
		/// コンストラクタ
		/// </summary>
		///
		/// <param name="bIsBackSheet">裏面ならtrue</param>
		public Table(Boolean bIsBackSheet)
		{
			//コンポーネントを初期化
			InitializeComponent();


			//表ビューモデルを生成
			ViewModel = new TableViewModel(bIsBackSheet);
			//データコンテクストを作成
			base.DataContext = ViewModel;

			// データソースを設定
			if (ViewModel != null)
			{
				// Binding is skipped when there is no item collection, so the grid then shows
				// nothing.
				if (ViewModel.TableViewItems != null)
				{
					// Any add, remove or reset in the collection forces a full grid refresh so the
					// rows match the view model.
					ViewModel.TableViewItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) => { dxgGrid.RefreshData(); };
					dxgGrid.ItemsSource = ViewModel.TableViewItems;
				}
			}
			// These handlers update the unit headers, the coordinate limits and the grid selection
			// whenever the view model reports a change.
			ViewModel.SettingsChanged += this.ViewModel_SettingsChanged;
			ViewModel.PrinterChanged += this.ViewModel_PrinterChanged;
			ViewModel.SelectedChangeEnd += this.ViewModel_SelectedChangeEnd;
		}
		#endregion


		#region Property

		//表のビューモデル

		public TableViewModel ViewModel
		{
			get
			{
				return m_oTableViewModel;
			}
			set
			{
				m_oTableViewModel = value;
			}
		}
		#endregion

		#region Event Handler

		/// <summary>
		/// ワークウィンドウのアクティブ時にコールされます
		/// </summary>
		public override void OnActivated()
		{
			base.OnActivated();

			Manager.Design.ShowObjectBar(false);	//基本の表示を設定(画像、文字列、バーコード、ライン、フレームorテーブル)

			//リボンを表に変更して、選択項目の色などを更新す
			Manager.Design.ActiveChangedTableRibbon(this.ViewModel);
			
			//表の選択情報を更新する
			this.UpdateSelectedObject();
		}

		/// <summary>
		/// Counterpart of OnActivated: after the base call, the table ribbon state is released.
		/// </summary>
		public override void OnDeactivated()
		{
			base.OnDeactivated();
			Manager.Design.DeActiveRibbon();
		}

		#endregion

		#region Method

		/// <summary>
		/// 選択情報を更新する
		/// </summary>
		public void UpdateSelectedObject()
		{
			//データビューに表示しているオブジェクトを取得
			this.ViewModel.UpdateSelectedObjectList();

			//選択オブジェクトを未選択状態にする
			this.ViewModel.TableViewSelectItems.Clear();
			//表示されているオブジェクト情報の先頭を選択状態にする
			if (this.ViewModel.TableViewItems.Count > 0)
			{
				// Only the first row enters the view model selection. With an empty table nothing
				// is selected and SelectRowChanged is not called.
				this.ViewModel.TableViewSelectItems.Add(this.ViewModel.TableViewItems[0]);
				this.ViewModel.SelectRowChanged();
			}

			//ツリーの選択情報を更新する
			this.dxgTable.ClearSelection();
			// The grid selection is reset to row 0 on its own, whether or not the item check above
			// found any rows.
			this.dxgTable.SelectRow(0);

			this.dxgTable.MoveFirstRow();

			// Keyboard focus goes to the grid so the preview key handlers below receive Ctrl
			// shortcuts right after activation.
			this.dxgGrid.Focus();

			//編集データを表示する
			Manager.Design.ShowDataPanel(this.ViewModel.SelectedObjects, false, false, null, false);
		}
		#endregion

		#region method

		/// <summary>
		/// 座標単位の表示を更新する
		/// </summary>
		private void UpdateCoordinateUnit()
		{
			// IsCommandExecuting stays true while the headers are rebuilt. The finally block
			// resets it even if formatting or resource lookup throws.
			try
			{
				//コマンドの実行を不可にする
				this.ViewModel.IsCommandExecuting = true;

				// The display string of the current unit is inserted into the localized header
				// templates. The fixed indices 2 (Y) and 3 (X) depend on the column order in the
				// XAML.
				string strCoordUnit = DisplayStringAttributeDesign.GetEnumDisplayString(this.ViewModel.CoordinateUnit.GetType(), this.ViewModel.CoordinateUnit);
				this.dxgGrid.Columns[2].Header = string.Format(base.GetString("PosY.Header"), strCoordUnit);
				this.dxgGrid.Columns[3].Header = string.Format(base.GetString("PosX.Header"), strCoordUnit);

				// An empty Begin/EndDataUpdate pair makes the grid re-read every cell, so values
				// show in the new unit.
				this.dxgGrid.BeginDataUpdate();
				this.dxgGrid.EndDataUpdate();
			}
			finally
			{
				//コマンドの実行を可能にする
				this.ViewModel.IsCommandExecuting = false;
			}
		}

		/// <summary>
		/// ツールバーのX座標、Y座標の値が変更された時に選択中のオブジェクトのX、Yを更新する
		/// </summary>
		/// <param name="oNewValue"></param>
		private void UpdateXYObject(Object oNewValue, bool bIsX)
		{
			// A null spin value is ignored, and so is an empty selection below; no undo entry is
			// created in either case.
			if (oNewValue == null)
			{
				return;
			}
			if (this.ViewModel.TableViewSelectItems.Count > 0)
			{
				//アンドゥ用の情報を作成
				bool bIsFront = false;
				// Edits count as front-sheet edits when the active work window is Work or Table;
				// otherwise the back-sheet undo buffer is used.
				if (Manager.Window.ActiveWorkWindow == EnumWorkWindow.Work ||
					Manager.Window.ActiveWorkWindow == EnumWorkWindow.Table)
				{
					bIsFront = true;
				}

				int nIndex = -1;
				DesignUndoBufferInfo oUndo = Manager.Design.UndoBufferInfo(
					bIsFront, EnumOperationMode.EditProperty);
				// Each selected item goes into the undo record with its row index before its X or
				// Y is set, so the record holds the state before the change.
				foreach (TableViewModel.TableItem oItem in this.ViewModel.TableViewSelectItems)
				{
					nIndex = this.ViewModel.TableViewItems.IndexOf(oItem);
					// False marks the object itself; related objects added below are flagged true
					// so undo/redo can tell them apart.
					oItem.SourceDesignObject.UndoRedoRelativeRelationObject = false;
					oUndo.Add(nIndex, oItem.SourceDesignObject);

					//可変時は関係系オブジェクトも情報が変更されるので、追加しておく
					if (Manager.Design.Settings.SheetSettings.IsVariableLabel && !bIsX)
					{
						//選択項目に、関係系オブジェクトが移動した時に移動する関係オブジェクトを取得
						foreach (DesignObject oRelativeObj in this.ViewModel.DesignObjects.GetAllRelativeRelationObjects(oItem.SourceDesignObject.Name))
						{
							//オブジェクトが見つかるか
							TableViewModel.TableItem oSelItem = this.ViewModel.TableViewItems.Where(item => item.Name.Equals(oRelativeObj.Name)).FirstOrDefault();
							if (oSelItem != null && oSelItem != null)
							{
								TableViewModel.TableItem oSelItem2 = oSelItem;
								int nSelIndex = this.ViewModel.TableViewItems.IndexOf(oSelItem2);
								if (nSelIndex != -1)
								{
									// For related objects, a clone with the related flag set to
									// true is what is added to the undo record, under that row's
									// index.
									oSelItem2 = oSelItem.Clone() as TableViewModel.TableItem;
									oSelItem2.SourceDesignObject.UndoRedoRelativeRelationObject = true;
									oUndo.Add(nSelIndex, oSelItem2.SourceDesignObject);
								}
							}
						}
					}

					//選択中のオブジェクトのXまたはYに値を設定する
					if (bIsX)
					{
						// nIndex was found with IndexOf above, and setting XObject/YObject on that
						// row changes the underlying design object through the item.
						this.ViewModel.TableViewItems[nIndex].XObject = oNewValue;
					}
					else
					{
						this.ViewModel.TableViewItems[nIndex].YObject = oNewValue;
					}
				}
				//アンドゥ用の情報を登録
				oUndo.Regist();
			}
		}

		/// <summary>
		/// コンテキストメニューを閉じる
		/// </summary>
		private void CloseContextMenu()
		{
			// Every open popup of the bar manager is closed; this is called after any context-menu
			// item click.
			this.dxbManager.CloseAllPopups();
		}
		#endregion



		#region EventHandler

		/// <summary>
		/// 表がロードされた時にコールされます
		/// </summary>
		private void Table_Loaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// 表がUnLoadされた時にコールされます
		/// </summary>
		private void Table_UnLoaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// ビューモデルの環境設定が変更された時に呼ばれます
		/// </summary>
		private void ViewModel_SettingsChanged(Object sender, EventArgs e)
		{
			// Settings may be null, in which case headers, limits and the property subscription
			// are left unchanged.
			if (this.ViewModel.Settings != null)
			{
				//座標単位を更新
				if (this.ViewModel.TableViewItems != null)
				{
					this.UpdateCoordinateUnit();
				}

				//プロパティの最大最小を変更する
				this.ViewModel.UpdateCoordinateMinMax();

				//設定があれば、先に解除してから、設定
				this.ViewModel.Settings.PropertyChanged -= Settings_PropertyChanged;
				// Removing first keeps repeated SettingsChanged events from attaching the handler
				// twice; removing a handler that is not attached does nothing.
				this.ViewModel.Settings.PropertyChanged += Settings_PropertyChanged;
			}
		}

		/// <summary>
		/// ビューモデルのプリンタドライバが変更された時に呼ばれます
		/// </summary>
		private void ViewModel_PrinterChanged(Object sender, EventArgs e)
		{
			//プロパティの最大最小を変更する
			if (this.ViewModel.Settings != null)
			{
				// Limits are updated before the headers, and here the headers are rebuilt without
				// checking TableViewItems.
				this.ViewModel.UpdateCoordinateMinMax();

				//単位表記を変更する
				this.UpdateCoordinateUnit();
			}
		}

		/// <summary>
		/// プロパティコントローラで選択されていたオブジェクトが変更された時にコールされます
		/// </summary>
		private void ViewModel_SelectedChangeEnd(Object sender, EventArgs e)
		{
			// Grid selection mirrors the view model only while a command is running. Each selected
			// item that is still in the list has its row selected.
			if (this.ViewModel.IsCommandExecuting)
			{
				dxgTable.ClearSelection();
				int nIndex = -1;
				foreach (TableViewModel.TableItem ti in this.ViewModel.TableViewSelectItems)
				{
					nIndex = this.ViewModel.TableViewItems.IndexOf(ti);
					if (nIndex >= 0)
					{
						dxgTable.SelectRow(nIndex);
					}
				}
				// Focus goes to the index of the last item in the loop. For example, selected
				// items at rows 3 and 7 focus row 7; if the last one is not found, -1 is passed.
				dxgTable.MoveFocusedRow(nIndex);
			}
		}

		/// <summary>
		/// 設定が変更された時にコールされます
		/// </summary>
		void Settings_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			// Only a CoordinateUnit change triggers updates; other setting names are ignored.
			if (e.PropertyName.Equals("CoordinateUnit"))
			{
				//プロパティの最大最小を変更する
				this.ViewModel.UpdateCoordinateMinMax();

				//座標単位を更新する
				this.UpdateCoordinateUnit();
			}
		}

		/// <summary>
		/// 表のエディタが表示中の時にコールされます
		/// </summary>
		private void dxgTable_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			// Editing is refused for objects whose position is locked. Unlocked objects that
			// belong to a group (GroupId > 0) are refused as well.
			TableViewModel.TableItem oItem = e.Row as TableViewModel.TableItem;
			if (oItem != null)
			{
				e.Cancel = oItem.SourceDesignObject.CanEditPos.Equals(false);
				if (!e.Cancel)
				{
					e.Cancel = oItem.GroupId > 0;       //グループ化されているオブジェクトは編集できない
				}
				// Text rows have no editable X; cancel without marking the cell as editing.
				if (oItem.SourceDesignObject.ObjectType == EnumObjectType.Text)
				{
					// On Text rows the X column is cancelled and the method returns before
					// IsCellEditing is set. All other rows reach the flag.
					if (e.Column.FieldName.Equals("XObject"))
					{
						e.Cancel = true;
						return;
					}
				}
				// dxgTable_HiddenEditor clears this flag when the editor closes.
				this.ViewModel.IsCellEditing = true;
			}
		}

		/// <summary>
		/// 表のプレビューKeyDown時にコールされます
		/// </summary>
		private void dxgTable_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Modifiers must equal Control exactly, so for example Ctrl+Shift+V does not match.
			// Handled is set only when the command ran, so otherwise the grid's default key
			// handling continues.
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V)
			{
				//貼り付けることができる場合は貼り付ける
				if (this.ViewModel.PasteCanExecute())
				{
					this.ViewModel.PasteExecute(null);

					e.Handled = true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C)
			{
				//コピーできる場合はコピーする
				if (this.ViewModel.CopyCanExecute())
				{
					this.ViewModel.CopyExecute(null);

					e.Handled = true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.X)
			{
				//切り取れる場合は切り取る
				if (this.ViewModel.CutCanExecute())
				{
					this.ViewModel.CutExecute(null);

					e.Handled = true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A)
			{
				//すべてのオブジェクトを選択できる場合はすべてのオブジェクトを選択する
				if (this.ViewModel.SelectAllCanExecute())
				{
					this.ViewModel.SelectAllExecute(null);
					e.Handled = true;
				}
			}
			else if (e.Key == Key.Delete)
			{
				//削除できる場合は削除する
				if (this.ViewModel.DeleteCanExecute())
				{
					// Delete is checked without any modifier test, so Shift+Delete or Ctrl+Delete
					// also reach it.
					this.ViewModel.DeleteExecute(null);

					e.Handled = true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
			{
				//アンドゥできる場合はアンドゥする
				if (Manager.Window.Main.ViewModel.HomeCommand.UndoCanExecute())
				{
					// Undo and redo run through the main window's home command, not through the
					// table view model.
					Manager.Window.Main.ViewModel.HomeCommand.UndoExecute(null);
					e.Handled = true;
				}
			}
			else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
			{
				//リドゥできる場合はリドゥする
				if (Manager.Window.Main.ViewModel.HomeCommand.RedoCanExecute())
				{
					Manager.Window.Main.ViewModel.HomeCommand.RedoExecute(null);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// 表のプレビューKeyUp時にコールされます
		/// </summary>
		private void dxgTable_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			// Ctrl+Enter is caught on key up and refreshes the property controller.
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Return)
			{
				//プロパティコントローラの表示を更新する
				this.ViewModel.PropertyExecute(null);
				e.Handled = true;
			}
		}

		/// <summary>
		/// 表のセルの値が変更された時にコールされます
		/// </summary>
		private void dxgTable_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			// An unchanged value skips undo registration; if either value is null, processing
			// continues.
			if (e.Value != null && e.OldValue != null
				&& e.Value.Equals(e.OldValue))
			{
				return;
			}
			//モデルチェンジ時にドラッグを終了する対応
			if (e.Row == null)
			{
				return;
			}

			//アンドゥバッファにデータを保存する
			TableViewModel.TableItem oItem = (TableViewModel.TableItem)((e.Row as TableViewModel.TableItem).Clone());
			// Related objects are keyed by row index, and the ContainsKey check below keeps one
			// entry per row.
			Dictionary<int, DesignObject> dicRelativeObj = new Dictionary<int, DesignObject>();

			//可変設定か
			if (Manager.Design.Settings.SheetSettings.IsVariableLabel)
			{
				//Y座標の変更か

				if (e.Column.FieldName.Equals("YObject"))
				{
					//選択項目に、関係系オブジェクトが移動した時に移動する関係オブジェクトを取得
					foreach (DesignObject oRelativeObj in this.ViewModel.DesignObjects.GetAllRelativeRelationObjects(oItem.Name))
					{
						//オブジェクトが見つかるか
						TableViewModel.TableItem oSelItem = this.ViewModel.TableViewItems.Where(item => item.Name.Equals(oRelativeObj.Name)).FirstOrDefault();
						if (oSelItem != null && oSelItem != null)
						{
							TableViewModel.TableItem oSelItem2 = oSelItem;
							int nSelIndex = this.ViewModel.TableViewItems.IndexOf(oSelItem2);
							if (nSelIndex != -1)
							{
								oSelItem2 = oSelItem.Clone() as TableViewModel.TableItem;
								oSelItem2.SourceDesignObject.UndoRedoRelativeRelationObject = true;
								//アンドゥ情報を作成
								if (!dicRelativeObj.ContainsKey(nSelIndex))
								{
									try
									{
										//差分のYを最終結果に足す
										double dValue = Convert.ToDouble(e.Value) - Convert.ToDouble(e.OldValue);
										int nY;
										switch (Manager.Design.CoordinateUnit)
										{
											case EnumCoordinateUnit.Mm:
												nY = Library.MmToDot(Manager.Design.DotDensity, dValue);
												dValue = Library.DotToMm(Manager.Design.DotDensity, oSelItem2.SourceDesignObject.Y - nY);
												break;
											case EnumCoordinateUnit.Inch:
												nY = Library.InchToDot(Manager.Design.DotDensity, dValue);
												dValue = Library.DotToInch(Manager.Design.DotDensity, oSelItem2.SourceDesignObject.Y - nY);
												break;
											case EnumCoordinateUnit.Dot:
												nY = (int)dValue;
												dValue = (oSelItem2.SourceDesignObject.Y - nY);
												break;
											default:
												// An unknown unit throws, and the empty catch below
												// then drops only that related object from the undo
												// data.
												throw new InvalidOperationException();
										}
										// Reflection sets the property named by the column, which
										// is YObject in this branch, on the related clone.
										oSelItem2.GetType().GetProperty(e.Column.FieldName).SetValue(oSelItem2, dValue, null);
										dicRelativeObj.Add(nSelIndex, oSelItem2.SourceDesignObject);
									}
									catch
									{
									}
								}
							}
						}
					}
				}
			}


			//値を戻す
			if (oItem != null)
			{
				// Reflection restores the old value on the clone. The clone, the row handle and
				// the related objects are then registered as one EditProperty undo entry.
				oItem.GetType().GetProperty(e.Column.FieldName).SetValue(oItem, e.OldValue, null);
			}

			//アンドゥ/リドゥ用の情報を登録
			Manager.Design.RegistUndoBuffer(
				this.ViewModel.IsFrontSheet, EnumOperationMode.EditProperty, e.RowHandle, oItem.SourceDesignObject, dicRelativeObj);
		}

		/// <summary>
		/// スピン開始時にフラグを立てる
		/// </summary>
		private void XY_Spin(object sender, SpinEventArgs e)
		{
			// Fires before the edit value changes, so the next EditValueChanged can tell a spin
			// from typing.
			this.m_bIsSpined = true;
		}

		/// <summary>
		/// Xを編集した時
		/// </summary>
		private void X_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			// X is updated after any spin, with no focus check, unlike Y below.
			if (this.m_bIsSpined)
			{
				//X座標を更新する
				this.UpdateXYObject(e.NewValue, true);
				this.m_bIsSpined = false;
			}
		}

		/// <summary>
		/// Yを編集した時
		/// </summary>
		private void Y_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (this.m_bIsSpined &&
				sender is SpinEditBase && (sender as SpinEditBase).IsKeyboardFocusWithin)      //項目の編集時はフォーカスがコントロール内にあるので移動量で設定されたものは無視する
			{
				//Y座標を更新する
				this.UpdateXYObject(e.NewValue, false);
				this.m_bIsSpined = false;
			}
		}

		/// <summary>
		/// FocusedColumnが変更になった時
		/// </summary>
		private void dxgTable_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
		{
			//移動してきたとき
			if ((Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Enter)) ||
				(Keyboard.Modifiers == ModifierKeys.Shift && Keyboard.IsKeyDown(Key.Tab)))
			{
				// Runs only when focus arrived by Enter or Shift+Tab. A Text row's X column is
				// then skipped in the direction of travel: forward for Enter, back for Shift+Tab.
				object oItem;
				int itemindex;
				if (e.NewColumn != null)
				{
					if (this.dxgTable.GetFocusedItem(out itemindex, out oItem))
					{
						TableViewModel.TableItem oTableItem = oItem as TableViewModel.TableItem;
						if (oTableItem != null)
						{
							//文字列オブジェクトは、双方向で飛ばす
							if (oTableItem.SourceDesignObject.ObjectType == EnumObjectType.Text &&
								e.NewColumn.FieldName == "XObject")
							{
								//下に移動させる
								if (Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Enter))
								{
									this.dxgTable.MoveNextCell();
								}
								else if (Keyboard.Modifiers == ModifierKeys.Shift && Keyboard.IsKeyDown(Key.Tab))
								{
									//上に移動
									this.dxgTable.MovePrevCell();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// FocusedRowHandleが変更になった時
		/// </summary>
		private void dxgTable_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
		{
			//移動してきたとき
			if ((Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Enter)) ||
				(Keyboard.Modifiers == ModifierKeys.Shift && Keyboard.IsKeyDown(Key.Tab)))
			{
				// Runs only for Enter or Shift+Tab. A row whose position is locked is skipped by
				// moving focus and selection one row further in the direction of travel.
				object oItem;
				int itemindex;
				if (this.dxgTable.GetFocusedItem(out itemindex, out oItem))
				{
					TableViewModel.TableItem oTableItem = oItem as TableViewModel.TableItem;
					if (oTableItem != null)
					{
						//選択できないオブジェクトは、強制的に飛ばす
						if (!oTableItem.SourceDesignObject.CanEditPos)
						{
							//下に移動させる
							if (Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Enter))
							{
								//表移動
								this.dxgTable.MoveFocusedRow(itemindex + 1);
								//選択状態を移動させる
								this.dxgTable.ClearSelection();
								this.dxgTable.SelectRow(itemindex + 1);
							}
							else if (Keyboard.Modifiers == ModifierKeys.Shift && Keyboard.IsKeyDown(Key.Tab))
							{
								//上に移動
								this.dxgTable.MoveFocusedRow(itemindex - 1);
								//選択状態を移動させる
								this.dxgTable.ClearSelection();
								this.dxgTable.SelectRow(itemindex - 1);
							}
							return;
						}
					}
				}

				//Enterの時、新しく行が作成された時、それが選択済みの項目でなければ選択状態にする
				if (Keyboard.Modifiers == ModifierKeys.None && Keyboard.IsKeyDown(Key.Enter))
				{
					// Enter onto a row that is not already selected replaces the selection with
					// that single row.
					if (e.RowData != null)
					{
						if (e.RowData.Row is TableViewModel.TableItem)
						{
							if (!this.dxgTable.SelectedRows.Contains(e.RowData.Row))
							{
								this.dxgTable.ClearSelection();
								this.dxgTable.SelectRow(this.dxgTable.FocusedRowHandle);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Editorがなくなった時
		/// </summary>
		private void dxgTable_HiddenEditor(object sender, EditorEventArgs e)
		{
			// Clears the flag set in dxgTable_ShowingEditor, so the view model knows no cell
			// editor is open.
			this.ViewModel.IsCellEditing = false;
		}



		#region ContextMenuEventHandler

		/// <summary>
		/// バーアイテムのクリック時にコールされます
		/// </summary>
		private void BarItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			//コンテキストメニューを閉じる
			this.CloseContextMenu();
		}
		#endregion


		//2016.07.07 ADD START @%@%@
		/// <summary>
		/// 表選択オブジェクトが変更時イベント
		/// </summary>
		private void dxgTable_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			try
			{
				if (m_bSelectionChange)
				{
					return;
				}

				// Set before the early returns below; the finally block always clears it.
				m_bSelectionChange = true;

				//初期化処理から呼ばれた場合は、スルー
				if (!this.IsLoaded || ViewModel == null)
				{
					// Selection events raised while the view is loading or has no view model are
					// ignored.
					return;
				}

				//select rows
				var lis = this.dxgTable.GetSelectedRowHandles().ToList();
				if (lis.Count == 0)
				{
					return;
				}

				var rowhandle = -1;

				//add rows with same group id
				for (int i = 0; i < lis.Count; i++)
				{
					rowhandle = lis[i];
					int id = ViewModel.TableViewItems[rowhandle].GroupId;
					if (id > 0)
					{
						var objs = ViewModel.TableViewItems.Where(obj => obj.GroupId == id);
						if (objs != null)
						{
							foreach (var item in objs)
							{
								var index = ViewModel.TableViewItems.IndexOf(item);
								if (index < 0)
								{
									continue;
								}

								// On a deselect, the group members of rows that are still selected
								// are removed and unselected. With rows 2 and 4 grouped,
								// deselecting row 2 also deselects row 4.
								if (e.Action == CollectionChangeAction.Remove)
								{
									if (lis.Contains(index))
									{
										lis.Remove(index);
										this.dxgTable.UnselectRow(index);
									}
								}
								else
								{
									if (!lis.Contains(index))
									{
										this.dxgTable.SelectRow(index);
										lis.Add(index);
									}
								}
							}
						}
					}

				}

				// The final row list, including any group additions or removals, is passed to the
				// view model as the new selection.
				ViewModel.UpdateSelectedObjectList(lis);
			}
			finally
			{
				m_bSelectionChange = false;
			}
		}
		//2016.07.07 ADD END @%@%@

		#endregion
	}
}
