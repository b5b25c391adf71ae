/*
 * Handles the routed commands of the check-table editing dialog: pasting clipboard rows into the
 * grid, deleting selected rows, importing and exporting delimited text files, searching cells
 * backward and forward, choosing visible columns, running a test check, and closing with OK or
 * Cancel. Most handlers first close the context menu and any open cell editor, so pending cell
 * input is committed before the data list changes. DataRows can hold a null placeholder, the "+"
 * row. It is stripped before snapshots, undo, redo and OK, and undo and redo add it back
 * afterwards. Edits are recorded for undo either as per-row infos (paste) or as a backup followed
 * by Commit. The IDialogUndoRedo members replay them by buffer type, while a flag stops new
 * recording during the replay.
 */
namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog;

using Manager = TELRIVIA.MLV5.MLDesign.Manager;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using UI;
using ColumnSelection = TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection;

/// <summary>
///	特殊検査チェック条件設定ダイアログ(SetCheckTable.xaml)を実装した
///	SetCheckTableクラスのコード ビハインドファイルです。
/// </summary>
public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
{
	#region クリップボードから貼り付け処理

	/// <summary>
	/// クリップボードから貼り付けコマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// The whole paste runs in one try, so a failure while reading the clipboard or inserting
		// rows is shown as a paste warning with the exception message instead of leaving the
		// command handler.
		try
		{
			// ContextMenuを閉じる
			CloseContextMenu();

			// Gridのセルエディタを閉じる
			if (grdView.ActiveEditor != null)
			{
				// Closing the editor first commits any value being typed, so the row positions
				// used below reflect the edited data.
				grdView.CloseEditor();
			}

			// Focusを移動する
			Focus();

			// No clipboard object means nothing to paste; return before the data or the undo
			// buffer are touched.
			IDataObject? oDataObject = Clipboard.GetDataObject();
			if (oDataObject == null)
			{
				return;
			}
			// LoadDataObject turns the clipboard content into rows; a null or empty result also
			// ends the paste without changes.
			LoadDataObject(oDataObject, out var oWork);
			if (oWork == null || oWork.Count < 1)
			{
				return;
			}


			// 貼り付けテストデータ行の有無確認
			if (MyData.DataRows!.Contains(null))
			{
				// 既に１行 "+" 行がある場合
				if (MyData.DataRows.Count + oWork.Count - 1 > Manager.CheckTable.MaxRecordCount)
				{
					//10,000行以下になるように PasteItems を制御
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_OverMaxRecord", Manager.CheckTable.MaxRecordCount));
					// The "+" placeholder is counted in DataRows but holds no data, so one is
					// subtracted. If MaxRecordCount were 100, then 95 entries including the
					// placeholder plus 6 pasted rows give 95 + 6 - 1 = 100 and are allowed. Seven
					// pasted rows give 101 and are refused before anything changes.
					return;
				}
			}
			else
			{
				// "+" 行がない場合
				if (MyData.DataRows.Count + oWork.Count > Manager.CheckTable.MaxRecordCount)
				{
					//10,000行以下になるように PasteItems を制御
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_OverMaxRecord", Manager.CheckTable.MaxRecordCount));
					// Without a placeholder every entry counts: 95 rows plus 6 pasted give 101 and
					// are refused with the same warning.
					return;
				}
			}


			// 貼り付け編集行
			// 選択フォーカスあり			self.PasteItem	は選択位置
			// 選択フォーカスなし	＆	　　10000行未満	self.PasteItem	は末尾追加(下部へ追加)
			// 選択フォーカスなし	＆	　　10000行以下	self.PasteItem	はフォーカスを null にして表示を リセット

			// 貼り付けアイテムの末尾アイテム
			ArrayOfCheckTableDataItem? oLastFocusRow = oWork[oWork.Count - 1];

			// 選択フォーカスなし	＆	　　10000行以下	self.PasteItem	はフォーカスを null にして表示を リセット
			if (grdView.FocusedRow == null && MyData.DataRows.Count + oWork.Count - 1 < Manager.CheckTable.MaxRecordCount)
			{
				// When nothing is focused and the result stays below the limit, the focus target
				// becomes null. In every other case the grid focuses the last pasted item. With
				// the placeholder, 95 + 6 - 1 = 100 is not below a limit of 100, so the last item
				// is kept as the target.
				oLastFocusRow = null;
			}

			// Undo/Redo情報作成
			m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();

			// CreateUndoBuffre yields the buffer item that SetUndoBuffre fills later. Each insert
			// below appends its info to the freshly reset m_oUndoDataRowItemInfos.
			CreateUndoBuffre(out var oUndoBufferItem);


			try
			{
				// 高速化処理 “Start”
				grdCtrl.BeginDataUpdate();

				// 貼り付け更新行(貼り付け開始番号)
				int nFocusedRowIndex = MyData.DataRows.IndexOf(grdView.FocusedRow as ArrayOfCheckTableDataItem);
				// With no focused row, the cast gives null and IndexOf finds the placeholder, so
				// pasted rows go just in front of the "+" row. Without a placeholder IndexOf
				// returns -1, which the loop clamps to 0, so rows go to the top. A focused data
				// row is stepped past, so pasting starts directly below it.
				if (grdView.FocusedRow != null)
				{
					nFocusedRowIndex++;
				}

				// Rows are inserted at increasing indexes, so their clipboard order is kept. Each
				// insert is recorded as an Add with its index for undo.
				foreach (ArrayOfCheckTableDataItem oTestData in oWork)
				{
					if (nFocusedRowIndex < 0)
					{
						nFocusedRowIndex = 0;
					}

					// 貼り付け行減算判断(10000行を超えないか)
					if (MyData.DataRows.Count < Manager.CheckTable.MaxRecordCount)
					{
						// 10000行を超えない場合
						m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nFocusedRowIndex, oTestData));
						MyData.DataRows.Insert(nFocusedRowIndex, oTestData);
						nFocusedRowIndex++;
					}
					else
					{
						// 10000行を超えない場合 “+” 行の次の行以降は超えるため

						// 貼り付けテストデータ行
						if (MyData.DataRows.Contains(null))
						{
							// 先頭 1 行 "+" 行がある場合
							int nReplaceRowIndex = MyData.DataRows.IndexOf(null);

							// Undo/Redo情報作成
							m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nFocusedRowIndex, MyData.DataRows[nReplaceRowIndex]));
							// Once DataRows reaches MaxRecordCount, the next row can only take the
							// placeholder's slot, at the placeholder's index rather than the paste
							// position. The limit check above lets this happen only for the last
							// pasted row. For example, 95 entries with the placeholder and 6
							// pasted rows: five inserts reach 100, then the sixth replaces the "+"
							// row and the loop ends.
							MyData.DataRows[nReplaceRowIndex] = oTestData;
						}
						else
						{
							// "+" がないなら貼り付け終了
						}
						// ブレイク
						break;
					}
				}
			}
			finally
			{
				// EndDataUpdate sits in finally, so the grid leaves its batched-update state even
				// when an insert throws. RefreshData then shows every change made in the batch.
				grdCtrl.EndDataUpdate();
				grdCtrl.RefreshData();
			}

			grdView.ClearSelection();
			// Selection is cleared first so only the target row remains marked; the target is the
			// last pasted item or null, as chosen above.
			grdView.SetGridFocus(oLastFocusRow);

			// Undo/Redo情報登録
			SetUndoBuffre(EnumBufferType.DataRowItem, oUndoBufferItem);
			// The undo entry is registered only after every insert and the grid update have
			// finished.
			RegisterUndoBufferItem(oUndoBufferItem);
		}
		catch (Exception ex)
		{
			HandleException(ex, false);

			MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ClipBoardPaste", ex.Message));
		}
	}

	/// <summary>
	/// クリップボードから貼り付けコマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		if (!IsLoaded)
		{
			return;
		}

		if ((MyData == null) || (MyData.DataRows == null))
		{
			return;
		}
		// Paste is offered only when the selected and focused rows agree, since the Executed
		// handler positions the paste by the focused row.
		if (!grdView!.IsEqualSelectedRowFocusedRow())
		{
			return;
		}

		IDataObject? oDataObject = Clipboard.GetDataObject();
		if (oDataObject == null)
		{
			return;
		}
		// The clipboard content is tested with CanSaveDataObject here; turning it into rows is
		// left to LoadDataObject in the Executed handler.
		if (!CanSaveDataObject(oDataObject))
		{
			return;
		}


		// 貼り付けテストデータ行の有無確認
		if (MyData.DataRows.Contains(null))
		{
			// Both branches require room for at least one more data row. With the placeholder,
			// Count up to MaxRecordCount means at most MaxRecordCount - 1 data rows; without it,
			// Count must stay below MaxRecordCount. The fit of the whole clipboard content is
			// checked again on execute.
			if (MyData.DataRows.Count > Manager.CheckTable.MaxRecordCount)
			{
				return;
			}
		}
		else
		{
			// "+" 行がない場合
			if (MyData.DataRows.Count >= Manager.CheckTable.MaxRecordCount)
			{
				return;
			}
		}



		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion クリップボードから貼り付け処理

	#region 削除処理

	/// <summary>
	/// 削除コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Focusを移動する
		Focus();

		List<ArrayOfCheckTableDataItem> oListWork = new List<ArrayOfCheckTableDataItem>();
		// SelectedRows can contain the placeholder as null; only real items are collected, so the
		// "+" row is not handed to DeleteRow.
		foreach (ArrayOfCheckTableDataItem? oArrayEventItem in (ICollection)grdView.SelectedRows)
		{
			if (oArrayEventItem != null)
			{
				oListWork.Add(oArrayEventItem);
			}
		}
		DeleteRow(oListWork);
	}

	/// <summary>
	/// 削除コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		if (!IsLoaded)
		{
			return;
		}

		if ((MyData == null) || (MyData.DataRows == null))
		{
			return;
		}
		if (!grdView.IsSelectedDataRow(false))
		{
			return;
		}

		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion 削除処理

	#region ファイルから取込処理

	/// <summary>
	/// 取込コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Focusを移動する
		Focus();

		// [開く]ダイアログボックスの作成
		var oFileDialog = CustomOpenFileDialog.Create(Common.File.EnumFileDialogType.SelectCsvOrTxt);
		oFileDialog.Title = GetString("FileDialog.OpenFile.Title");
		oFileDialog.Filter = GetString("FileDialog.OpenFile.Filter");
		oFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;

		// [開く]ダイアログボックスを開く
		EnumResult eResult = oFileDialog.ShowDialog(GetWindow(this));
		if (eResult == EnumResult.OK)
		{
			// デリミタを作成
			char cDelim = ',';
			// Any extension other than .txt, including .csv or none, is read comma-delimited; .txt
			// is read tab-delimited. Both are compared case-insensitively.
			string strFileExt = Path.GetExtension(oFileDialog.FileName);
			if (string.Equals(strFileExt, ".csv", StringComparison.CurrentCultureIgnoreCase))
			{
				cDelim = ',';
			}
			else if (string.Equals(strFileExt, ".txt", StringComparison.CurrentCultureIgnoreCase))
			{
				cDelim = '\t';
			}
			// エンコード作成
			System.Text.Encoding oFileEncode = LibString.GetEncoding(oFileDialog.EncodeType);

			ArrayOfDataRow? oWork;
			try
			{
				// コマンドの処理
				LoadTextFile(oFileDialog.FileName, cDelim, oFileEncode, out oWork);
			}
			catch (Exception ex)
			{
				// A read failure warns and returns before BackupDataRows, so the current rows and
				// the undo history stay as they were.
				HandleException(ex, false);

				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_LoadFileError", ex.Message));
				return;
			}

			// 置換前のデーターを保存
			BackupDataRows();

			// 全置換
			MyData.DataRows = oWork!;
			// “+”行を追加
			AddNullRowToCheckTableData();

			// ソース変更
			grdCtrl.ItemsSource = MyData.DataRows;
			// The steps run in order for undo. BackupDataRows captures the old rows before
			// DataRows is replaced. The new list gets its placeholder and is bound as ItemsSource,
			// since it is a different list object. Commit(DataRows) then records the change.
			grdCtrl.RefreshData();

			// Commit処理
			Commit(EnumBufferType.DataRows);
		}
	}

	/// <summary>
	/// 取込コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		// Import is unavailable in the compact edition and whenever no data is loaded.
		if (MLDesign.Manager.App.IsCompactEdition)
		{
			return;
		}

		if (MyData == null)
		{
			return;
		}

		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion ファイルから取込処理

	#region ファイルへ出力処理

	/// <summary>
	/// 出力コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Focusを移動する
		Focus();

		// [名前を付けて保存]ダイアログボックスの作成
		var oFileDialog = CustomSaveFileDialog.Create(Common.File.EnumFileDialogType.SaveCheckTableData);
		oFileDialog.Title = GetString("FileDialog.SaveFile.Title");
		oFileDialog.Filter = GetString("FileDialog.SaveFile.Filter");
		oFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;

		// [名前を付けて保存]ダイアログボックスを開く
		EnumResult eResult = oFileDialog.ShowDialog(GetWindow(this));
		if (eResult == EnumResult.OK)
		{
			// デリミタを作成
			// デリミタ
			// 		カンマ区切り	,
			// 		タブ区切り	\t
			char cDelim = ',';
			// Same delimiter rule as import: tab for .txt, comma otherwise.
			string strFileExt = Path.GetExtension(oFileDialog.FileName);
			if (string.Equals(strFileExt, ".csv", StringComparison.CurrentCultureIgnoreCase))
			{
				cDelim = ',';
			}
			else if (string.Equals(strFileExt, ".txt", StringComparison.CurrentCultureIgnoreCase))
			{
				cDelim = '\t';
			}
			// エンコード作成
			System.Text.Encoding oFileEncode = LibString.GetEncoding(oFileDialog.EncodeType);

			// コマンドの処理
			try
			{
				SaveTextFile(oFileDialog.FileName, cDelim, oFileEncode, MyData.DataRows!);
			}
			catch (Exception ex)
			{
				// A write failure is only reported; export changes neither the rows nor the undo
				// state.
				HandleException(ex, false);

				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SaveFileError", ex.Message));
			}
		}
	}

	/// <summary>
	/// 出力コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		// Export follows the same availability rule as import.
		if (MLDesign.Manager.App.IsCompactEdition)
		{
			return;
		}

		if (MyData == null)
		{
			return;
		}

		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion ファイルへ出力処理

	#region 検索処理

	/// <summary>
	/// 検索コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// Moves keyboard focus into the editor of the search box's first link, closing menus and
		// cell editors first. Nothing happens when the bar item has no links.
		if ((BarSearchEdit.Links != null) && (BarSearchEdit.Links.Count > 0))
		{
			if (BarSearchEdit.Links[0] != null)
			{
				// ContextMenuを閉じる
				CloseContextMenu();

				// Gridのセルエディタを閉じる
				if (grdView.ActiveEditor != null)
				{
					grdView.CloseEditor();
				}
				((BarSearchEdit.Links[0] as BarEditItemLink)!.Editor)!.Focus();
			}
		}
	}

	/// <summary>
	/// 検索コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = true;
		e.CanExecute = true;
	}

	/// <summary>
	/// 前へコマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// 検索文字列
		string strSearchString = BarSearchEdit.EditValue.ToString();

		// 行選択の場合はカレントにて検索
		if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
		{
			// Without a focused data row, the grid is scanned backward from the last visible row
			// to row 0 and from the last visible column down to column 1. Visible column 0 is not
			// part of the range.
			if (SearchPrevRow(grdCtrl.VisibleRowCount - 1, 0, grdView.VisibleColumns.Count - 1, 1, strSearchString))
			{
				return;
			}
		}
		else
		{
			// フォーカスしているセル検索
			int nFocusedRowIndex = grdCtrl!.GetRowVisibleIndexByHandle(grdView.FocusedRowHandle);
			int nFocusedColIndex = 1;
			if (grdView.FocusedColumn != null)
			{
				// The search starts one column left of the focused cell: focus in visible column 3
				// starts at column 2. With no focused column it starts at column 1.
				nFocusedColIndex = grdView.FocusedColumn.VisibleIndex - 1;
			}

			if (SearchPrevRow(nFocusedRowIndex, 0, nFocusedColIndex, 1, strSearchString))
			{
				return;
			}

			// The second pass wraps around from the bottom row back to the focused row, so cells
			// after the focused one are reached last.
			if (SearchPrevRow(grdCtrl.VisibleRowCount - 1, nFocusedRowIndex, grdView.VisibleColumns.Count - 1, nFocusedColIndex, strSearchString))
			{
				return;
			}
		}
		// 検索できない場合
		MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"));
	}

	/// <summary>
	/// 前へコマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		// EditValue must be non-null because the Executed handler calls ToString on it; an empty
		// or missing row list also disables the command.
		if ((MyData == null)
			|| (MyData.DataRows == null) || (MyData.DataRows.Count == 0)
			|| (BarSearchEdit.EditValue == null))
		{
			return;
		}

		// CanExecute = true
		e.CanExecute = true;
		return;
	}

	/// <summary>
	/// 次へコマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		Focus();

		// 検索文字列
		string strSearchString = BarSearchEdit.EditValue.ToString();
		// 行選択の場合はカレントにて検索
		if (!MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
		{
			if (SearchNextRow(0, grdCtrl.VisibleRowCount - 1, 1, grdView.VisibleColumns.Count - 1, strSearchString))
			{
				return;
			}
		}
		else
		{
			// フォーカスしているセル検索
			int nFocusedRowIndex = grdCtrl!.GetRowVisibleIndexByHandle(grdView.FocusedRowHandle);
			int nFocusedColIndex = 1;
			if (grdView.FocusedColumn != null)
			{
				// The mirror of the backward search: focus in visible column 3 starts the forward
				// search at column 4.
				nFocusedColIndex = grdView.FocusedColumn.VisibleIndex + 1;
			}

			if (SearchNextRow(nFocusedRowIndex, grdCtrl.VisibleRowCount - 1, nFocusedColIndex, grdView.VisibleColumns.Count - 1, strSearchString))
			{
				return;
			}

			// The wrap-around pass runs from row 0 and column 1 up to the focused row and column,
			// so the cells before the focused one come last.
			if (SearchNextRow(0, nFocusedRowIndex, 1, nFocusedColIndex, strSearchString))
			{
				return;
			}
		}
		// 検索できない場合
		MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"));
	}

	/// <summary>
	/// 次へコマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = false
		e.CanExecute = false;

		// Same conditions as the backward search, for the same ToString call on EditValue.
		if ((MyData == null)
			|| (MyData.DataRows == null) || (MyData.DataRows.Count == 0)
			|| (BarSearchEdit.EditValue == null))
		{
			return;
		}

		// CanExecute = true
		e.CanExecute = true;
		return;
	}

	#endregion 検索処理

	#region 表示列設定処理

	/// <summary>
	/// 表示列設定コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void SetColumnVisibilityCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Focusを移動する
		Focus();

		try
		{
			// The dialog gets a Clone of the current selection; on any result but OK the handler
			// returns before backing up or assigning anything.
			var oSetColumnVisibility = new SetColumnVisibility((MyData.ColumnSelection!.Clone() as ColumnSelection)!);
			if (oSetColumnVisibility.ShowDialog() != EnumResult.OK)
			{
				return;
			}

			// 列情報のバックアップ
			BackupColumnVisibility();

			// 値を設定する
			MyData.ColumnSelection = oSetColumnVisibility.GetData();

			// Commit処理
			Commit(EnumBufferType.ColumnVisibility);

			// 表示列設定
			UpdateColumnVisibility();
		}
		catch (Exception ex)
		{
			HandleException(ex, false);

			MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
		}
	}

	/// <summary>
	/// 表示列設定コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void SetColumnVisibilityCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		e.CanExecute = MyData != null;
	}

	#endregion 表示列設定処理

	#region テスト実行処理

	/// <summary>
	/// テスト実行コマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void TestCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// コンテキストメニューを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// TestResult is cleared first, so a search result outside the three handled cases leaves
		// it empty rather than showing the previous outcome.
		TestResult = string.Empty;
		// The test condition and data are checked against the table using the code page name from
		// Manager.File. Match is shown with the NG text and Unmatch with the OK text.
		var eResult = MyData.SearchCheckTable(TestCheckCondition, TestData, new MLEncoding(Manager.File.CodePageName));
		switch (eResult)
		{
			case Common.CheckTable.EnumSearchResult.Unmatch:
				TestResult = GetString("TestResult.OK");
				break;
			case Common.CheckTable.EnumSearchResult.Match:
				TestResult = GetString("TestResult.NG");
				break;
			case Common.CheckTable.EnumSearchResult.Error:
				TestResult = GetString("TestResult.Error");
				break;
		}
	}

	/// <summary>
	/// テスト実行コマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void TestCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		e.CanExecute = true;
	}

	#endregion テスト実行処理

	#region OK処理

	/// <summary>
	/// OKコマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Focusを移動する
		Focus();

		// MessageBox表示
		if (ShowMessageBox())
		{
			// A true result from ShowMessageBox keeps the dialog open with its placeholder row
			// still in DataRows.
			return;
		}

		// 検査データの"↓"行を削除
		DeleteNullRowFromCheckTableData();

		// 非表示列の情報を初期化
		InitializeHiddenColumnData();

		// Before closing with true, the placeholder row is removed and the hidden-column data
		// initialized, so MyData holds no "+" row once the dialog returns.
		DialogResult = true;
		Close();
	}

	/// <summary>
	/// OKコマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion OK処理

	#region キャンセル処理

	/// <summary>
	/// キャンセルコマンド実行処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">ExecutedRoutedEventArgs</param>
	private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		// ContextMenuを閉じる
		CloseContextMenu();

		// Gridのセルエディタを閉じる
		if (grdView!.ActiveEditor != null)
		{
			grdView.CloseEditor();
		}

		// Cancel closes with DialogResult null and, unlike OK, neither removes the placeholder nor
		// initializes hidden-column data.
		DialogResult = null;
		Close();
	}

	/// <summary>
	/// キャンセルコマンド実行可否判断処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">CanExecuteRoutedEventArgs</param>
	private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
	{
		// CanExecute = true
		e.CanExecute = true;
	}

	#endregion キャンセル処理

	#region ヘルプ処理

	/// <summary>
	/// ヘルプボタン処理をおこないます。
	/// </summary>
	/// <param name="sender">Object</param>
	/// <param name="e">RoutedEventArgs</param>
	private void btnHelp_Click(object sender, RoutedEventArgs e)
	{
		// Help errors go to HandleException with true, whereas the other handlers pass false and
		// show their own warning.
		try
		{
			// ヘルプ表示
			MLDesign.Manager.App.ShowHelp(HelpId);
		}
		catch (Exception ex)
		{
			// エラー処理
			HandleException(ex, true);
		}
	}

	#endregion ヘルプ処理

	#region IDialogUndoRedo メンバー

	/// <summary>
	/// UNDO処理、REDO処理の実行中かどうかを取得します。<para/>
	/// </summary>
	/// <returns><see langword="true">アクティブな際</see><br/><see langword="false"/>非アクティブな際<br/></returns>
	public bool IsRun() => m_bUndoRedoRun;

	/// <summary>
	/// バックアップ処理をおこないます。<para/>
	/// </summary>
	public void Backup()
	{
		// The snapshot is taken with the placeholder removed, so undo restores data rows only. The
		// finally adds the placeholder back even when cloning throws.
		try
		{
			if (MyData != null)
			{
				// No snapshot is made while an undo or redo is replaying, or without an undo
				// manager, so replayed changes are not recorded again.
				if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
				{
					// 検査データの"↓"行を削除
					DeleteNullRowFromCheckTableData();

					// Undoの情報を作成
					m_oUndoAllInfos = new ArrayOfUndoAllInfo();
					// m_oUndoAllInfos is replaced on each call, so only the most recent Backup is
					// what the next Commit stores.
					m_oUndoAllInfos.Add(UndoAllInfo.Create(MyData.Clone() as Common.CheckTable.Data.CheckTable));
				}
			}
		}
		finally
		{
			// 検査データの"↓"行を追加
			AddNullRowToCheckTableData();
		}
	}

	/// <summary>
	/// Commit処理をおこないます。<para/>
	/// </summary>
	public void Commit()
	{
		// Commit does nothing until m_bInitialLoad is set, so changes made while the dialog is
		// first filled are not recorded.
		if (!m_bInitialLoad)
		{
			return;
		}

		if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
		{
			// The latest Backup snapshot is wrapped under the TypeName key, the same key Undo and
			// Redo use to fetch their items; Backup therefore has to run before each Commit.
			var oBufferItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
			oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAllInfos));
			m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oBufferItem);
		}
	}

	/// <summary>
	/// Undo処理をおこないます。
	/// </summary>
	/// <param name="oUndoItem">Undo実行のための値</param>
	/// <param name="oRedoItem">Redo実行のための値</param>
	/// <param name="nUndoLoop">Undo繰り返し回数</param>
	/// <param name="nUndoCount">Undo実行回数</param>
	public void Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
	{
		// Undo/Redo処理中
		m_bUndoRedoRun = true;

		// m_bUndoRedoRun is set before the try, so Backup and Commit triggered during the replay
		// record nothing. The finally re-adds the placeholder and clears the flag even if a
		// handler throws.
		try
		{
			// 検査データの"↓"行を削除
			DeleteNullRowFromCheckTableData();

			// Items are fetched by TypeName and dispatched on their buffer type; types not listed
			// are ignored, and every handler receives oRedoItem.
			var oUndoObj = oUndoItem.GetFunctionItems(TypeName);
			foreach (MyUndoRedoItem oWork in oUndoObj!)
			{
				switch (oWork.Type)
				{
					case EnumBufferType.All:
						ExecuteUndoAll((oWork.Data as ArrayOfUndoAllInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.Name:
						ExecuteUndoTableName((oWork.Data as ArrayOfUndoCheckTableNameInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.InputType:
						ExecuteUndoInputType((oWork.Data as ArrayOfUndoInputTypeInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
						ExecuteUndoIsEndCharWhiteSpaceTrimmable((oWork.Data as ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.DataRows:
						ExecuteUndoDataRows((oWork.Data as ArrayOfUndoDataRowsInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.DataRowItem:
						ExecuteUndoDataRowItem((oWork.Data as ArrayOfUndoDataRowItemInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.ColumnVisibility:
						ExecuteUndoColumnVisibility((oWork.Data as ArrayOfUndoColumnVisibilityInfo)!.Clone(), oRedoItem);
						break;

					case EnumBufferType.Sort:
						ExecuteUndoSort((oWork.Data as ArrayOfUndoSortInfo)!.Clone(), oRedoItem);
						break;
				}
			}
		}
		finally
		{
			// 検査データの"↓"行を追加
			AddNullRowToCheckTableData();

			// Undo/Redo処理終了
			m_bUndoRedoRun = false;
		}
	}

	/// <summary>
	/// Redo処理をおこないます。
	/// </summary>
	/// <param name="oBufferItem">Redo実行のための値</param>
	/// <param name="nRedoLoop">Redo繰り返し回数</param>
	/// <param name="nRedoCountt">Redo実行回数</param>
	public void Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCountt)
	{
		// Undo/Redo処理中
		m_bUndoRedoRun = true;

		try
		{
			// 検査データの"↓"行を削除
			DeleteNullRowFromCheckTableData();

			// Unlike Undo, the stored info is passed without Clone, and the
			// IsEndCharWhiteSpaceTrimmable and ColumnVisibility handlers get no buffer item.
			foreach (MyUndoRedoItem oWork in oBufferItem.GetFunctionItems(TypeName)!)
			{
				switch (oWork.Type)
				{
					case EnumBufferType.All:
						ExecuteRedoAll(oWork.Data as ArrayOfUndoAllInfo, oBufferItem);
						break;

					case EnumBufferType.Name:
						ExecuteRedoTableName(oWork.Data as ArrayOfUndoCheckTableNameInfo, oBufferItem);
						break;

					case EnumBufferType.InputType:
						ExecuteRedoInputType(oWork.Data as ArrayOfUndoInputTypeInfo, oBufferItem);
						break;

					case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
						ExecuteRedoIsEndCharWhiteSpaceTrimmable(oWork.Data as ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo);
						break;

					case EnumBufferType.DataRows:
						ExecuteRedoDataRows(oWork.Data as ArrayOfUndoDataRowsInfo, oBufferItem);
						break;

					case EnumBufferType.DataRowItem:
						ExecuteRedoDataRowItem(oWork.Data as ArrayOfUndoDataRowItemInfo, oBufferItem);
						break;

					case EnumBufferType.ColumnVisibility:
						ExecuteRedoColumnVisibility(oWork.Data as ArrayOfUndoColumnVisibilityInfo);
						break;

					case EnumBufferType.Sort:
						ExecuteRedoSort(oWork.Data as ArrayOfUndoSortInfo, oBufferItem);
						break;
				}
			}
		}
		finally
		{
			// 検査データの"↓"行を追加
			AddNullRowToCheckTableData();

			// Undo/Redo処理終了
			m_bUndoRedoRun = false;
		}
	}

	#endregion IDialogUndoRedo メンバー

	#region プロパティ

	/// <summary>
	/// The runtime type's full name is the key under which Commit stores this dialog's buffer items
	/// and Undo and Redo look them up.
	/// </summary>
	private string TypeName
	{
		get { return GetType().ToString(); }
	}

	#endregion プロパティ
}
