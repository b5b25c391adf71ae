/*
 * Runs the table dialog's commands: CSV or tab-text import and export, searching the grid in
 * either direction, the settings dialogs for each table type, column visibility, OK, Cancel and
 * Help, and the dialog's undo and redo. Most command handlers first end any in-progress grid edit
 * and then act on MyData and the grid. A change is bracketed by a Backup call before MyData is
 * altered and a Commit or undo-buffer registration after it. While Undo or Redo replays a buffer,
 * m_bUndoRedoRun is set so that Backup and Commit record nothing. Undo, Redo and Backup take the
 * trailing empty grid row off the table while they work and put it back in a finally block, so the
 * stored and restored data never contain it.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml.Schema;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
	/// <summary>
	/// SetTable.xaml の相互作用ロジック
	/// </summary>
	public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
	{
		#region プロパティ

		/// <summary>
		/// タイプの名前を取得します。
		/// </summary>
		private string TypeName
		{
			get
			{
				// Uses the runtime type's full name. Commit stores entries under this key and Undo
				// and Redo read them back with the same key, so the key must not change between
				// those calls.
				return GetType().ToString();
			}
		}
		#endregion

		#region コマンド(ファイル)

		/// <summary>
		/// インポート(ReadFile)状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var defaultDir = string.Empty;

			// Ends any in-progress cell edit so that the grid is not still editing a row when the
			// rows are replaced.
			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			// The dialog offers CSV or text files and lets the user choose an encoding, which is
			// read back from EncodeType below.
			var dialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectCsvOrTxt);
			dialog.Title = GetString("FileDialog.OpenFile.Title");
			dialog.Filter = GetString("FileDialog.OpenFile.Filter");
			dialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;

			var result = dialog.ShowDialog(Window.GetWindow(this));
			if (result == EnumResult.OK)
			{
				var fileName = dialog.FileName;
				// Comma is the default, so any extension other than .txt, including none, is read
				// as comma-separated. For example, "rows.dat" gives ',' and "ROWS.TXT" gives a
				// tab, because the comparison ignores case.
				var delimiter = ',';
				var ext = System.IO.Path.GetExtension(fileName);

				if (string.Equals(ext, ".csv", System.StringComparison.CurrentCultureIgnoreCase))
				{
					delimiter = ',';
				}
				else if (string.Equals(ext, ".txt", System.StringComparison.CurrentCultureIgnoreCase))
				{
					delimiter = '\t';
				}

				var enc = LibString.GetEncoding(dialog.EncodeType);
				var dataRows = new ArrayOfTableItem();
				try
				{
					// If loading throws, the method returns before MyData is touched, so a failed
					// import leaves the table and the undo history as they were.
					LoadTextFile(fileName, delimiter, enc, out dataRows);
				}
				catch (Exception ex)
				{
					HandleException(ex, false);
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_LoadFileError", ex.Message), MessageBoxButton.OK, null, "#AppName#");
					return;
				}
				// BackupDataRows runs before MyData.DataRows is replaced and Commit runs after it,
				// so the two calls bracket the change for undo.
				BackupDataRows();
				MyData.DataRows = dataRows;
				// Puts the trailing empty row back onto the freshly loaded rows before they are
				// bound to the grid.
				AddNullRowToTableData();
				this.grdCtrl.ItemsSource = MyData.DataRows;
				this.grdCtrl.RefreshData();
				Commit(EnumBufferType.DataRows);
			}

			// Reached after a successful import or when the file dialog is cancelled; the error
			// path returns before this line.
			CloseContextMenu();
		}

		/// <summary>
		/// インポート(ReadFile)実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Import is offered only for ML and Compatible tables and never in the compact
			// edition; other table types take their rows from an external source.
			e.CanExecute = false;
			if ((!MLDesign.Manager.App.IsCompactEdition) && (MyData != null))
			{
				switch (MyData.Type)
				{
					case EnumTableType.ML:
					case EnumTableType.Compatible:
						e.CanExecute = true;
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// エクスポート(WriteFile)状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var defaultDir = string.Empty;

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			var dialog = CustomSaveFileDialog.Create(EnumFileDialogType.SaveTableData);
			dialog.Title = GetString("FileDialog.SaveFile.Title");
			dialog.Filter = GetString("FileDialog.SaveFile.Filter");
			dialog.CustomFuncion = EnumFileDialogCustomFuncion.Encoding;

			var result = dialog.ShowDialog(Window.GetWindow(this));
			if (result == EnumResult.OK)
			{
				var fileName = dialog.FileName;
				// Uses the same rule as import: .txt (in any case) gives a tab, and every other
				// extension gives a comma.
				var delimiter = ',';
				var ext = System.IO.Path.GetExtension(fileName);

				if (string.Equals(ext, ".csv", System.StringComparison.CurrentCultureIgnoreCase))
				{
					delimiter = ',';
				}
				else if (string.Equals(ext, ".txt", System.StringComparison.CurrentCultureIgnoreCase))
				{
					delimiter = '\t';
				}

				var enc = LibString.GetEncoding(dialog.EncodeType);
				try
				{
					// SaveTextFile skips the trailing empty row that the grid keeps.
					SaveTextFile(fileName, delimiter, enc, MyData.DataRows);
				}
				catch (Exception ex)
				{
					HandleException(ex, false);
					// On a write failure the user is warned and the method returns without closing
					// the context menu.
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SaveFileError", ex.Message), MessageBoxButton.OK, null, "#AppName#");
					return;
				}
			}

			CloseContextMenu();
		}

		/// <summary>
		/// エクスポート(WriteFile)実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ExportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			// Unlike import, export is allowed for every table type as long as this is not the
			// compact edition.
			if ((!MLDesign.Manager.App.IsCompactEdition) && (MyData != null))
			{
				e.CanExecute = true;
			}
		}

		#endregion

		#region コマンド(編集)

		/// <summary>
		/// 次検索を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Only moves keyboard focus into the toolbar search box; the actual search is done by
			// the Next and Previous commands.
			if ((this.BarItemSearchEdit.Links != null) && (this.BarItemSearchEdit.Links.Count > 0))
			{
				if (this.BarItemSearchEdit.Links[0] is BarEditItemLink)
				{
					CloseContextMenu();

					if (this.grdView.ActiveEditor != null)
					{
						this.grdView.CloseEditor();
					}

					(this.BarItemSearchEdit.Links[0] as BarEditItemLink).Editor.Focus();
				}
			}
		}

		/// <summary>
		/// 次検索実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Always enabled; the focus move needs no data.
			e.CanExecute = true;
		}

		/// <summary>
		/// 前検索を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			// EditValue is not null here because SearchPrevCommandCanExecute disables the command
			// while it is null.
			var str = this.BarItemSearchEdit.EditValue.ToString();

			// When the focus is not on a data row, the whole grid is searched backwards from the
			// last visible row and column.
			if (MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle) == false)
			{
				// 選択中がデータ行でない場合
				if (SearchPrevRow(this.grdCtrl.VisibleRowCount - 1, 0, this.grdView.VisibleColumns.Count - 1, 1, str))
				{
					return;
				}
			}
			else
			{
				// データ行の場合
				var rowIndex = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdView.FocusedRowHandle);
				// Defaults to column 1 when no column is focused.
				var colIndex = 1;
				if (this.grdView.FocusedColumn != null)
				{
					// Starts one column left of the focused one. For example, a focus at visible
					// column 3 starts the first scan at column 2.
					colIndex = this.grdView.FocusedColumn.VisibleIndex - 1;
				}

				// By its arguments, the first call scans from the focused row back to row 0. If
				// that finds nothing, the second wraps around from the last visible row back down
				// to the focused row.
				if (SearchPrevRow(rowIndex, 0, colIndex, 1, str))
				{
					return;
				}

				if (SearchPrevRow(this.grdCtrl.VisibleRowCount - 1, rowIndex, this.grdView.VisibleColumns.Count - 1, colIndex, str))
				{
					return;
				}
			}

			// Reached only when every SearchPrevRow call returned false.
			MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"), MessageBoxButton.OK, null, "#AppName#");
		}

		/// <summary>
		/// 前検索実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			// Disabled unless rows exist, the search box has a value and the grid is bound to an
			// ArrayOfTableItem.
			if ((MyData != null) && (MyData.DataRows != null) && (this.grdCtrl.ItemsSource is ArrayOfTableItem))
			{
				if ((MyData.DataRows.Count > 0) && (this.BarItemSearchEdit.EditValue != null))
				{
					e.CanExecute = true;
				}
			}
		}

		/// <summary>
		/// 次検索を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			// EditValue is not null here because SearchNextCommandCanExecute requires it.
			var str = this.BarItemSearchEdit.EditValue.ToString();

			if (MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle) == false)
			{
				// 選択中がデータ行でない場合
				if (SearchNextRow(0, this.grdCtrl.VisibleRowCount - 1, 1, this.grdView.VisibleColumns.Count - 1, str))
				{
					return;
				}
			}
			else
			{
				// データ行の場合
				var rowIndex = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdView.FocusedRowHandle);
				var colIndex = 1;
				if (this.grdView.FocusedColumn != null)
				{
					// Starts one column right of the focus. For example, with focus at row 5 and
					// column 3, the first call scans from row 5, column 4 to the end, and the
					// second wraps from row 0, column 1 up to row 5, column 4.
					colIndex = this.grdView.FocusedColumn.VisibleIndex + 1;
				}

				if (SearchNextRow(rowIndex, this.grdCtrl.VisibleRowCount - 1, colIndex, this.grdView.VisibleColumns.Count - 1, str))
				{
					return;
				}

				if (SearchNextRow(0, rowIndex, 1, colIndex, str))
				{
					return;
				}
			}

			// Reached only when no SearchNextRow call found a match.
			MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"), MessageBoxButton.OK, null, "#AppName#");
		}

		/// <summary>
		/// 次検索実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if ((MyData != null) && (MyData.DataRows != null) && (this.grdCtrl.ItemsSource is ArrayOfTableItem))
			{
				if ((MyData.DataRows.Count > 0) && (this.BarItemSearchEdit.EditValue != null))
				{
					e.CanExecute = true;
				}
			}
		}

		#endregion

		#region コマンド(テーブル)

		/// <summary>
		/// フィールド設定状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetFieldCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			// Each branch backs up its type's settings and the rows, creates an undo item, and
			// opens that type's dialog. Only when the user presses OK are both buffer entries set
			// and the item registered, so cancelling adds nothing to the undo history.
			switch (MyData.Type)
			{
				case EnumTableType.Odbc:
					{
						BackupOdbcSettings();
						BackupDataRows();
						BufferItem oBufferItem;
						CreateUndoBuffre(out oBufferItem);
						if (this.ShowOdbcSettingDialog() == EnumResult.OK)
						{
							SetUndoBuffre(EnumBufferType.OdbcSettings, oBufferItem);
							SetUndoBuffre(EnumBufferType.DataRows, oBufferItem);
							RegisterUndoBufferItem(oBufferItem);
							// Marks the dialog as edited; this happens only on the OK path.
							if (!m_bIsEdited)
							{
								m_bIsEdited = true;
							}
						}
					}
					break;

				case EnumTableType.Comma:
				case EnumTableType.Tab:
					{
						BackupFieldSettings();
						BackupDataRows();
						BufferItem oBufferItem;
						CreateUndoBuffre(out oBufferItem);
						if (this.ShowFieldSettingDialog() == EnumResult.OK)
						{
							SetUndoBuffre(EnumBufferType.FieldSettings, oBufferItem);
							SetUndoBuffre(EnumBufferType.DataRows, oBufferItem);
							RegisterUndoBufferItem(oBufferItem);
							if (!m_bIsEdited)
							{
								m_bIsEdited = true;
							}
						}
					}
					break;

				case EnumTableType.Excel:
					{
						BackupExcelSettings();
						BackupDataRows();
						BufferItem oBufferItem;
						CreateUndoBuffre(out oBufferItem);
						if (this.ShowExcelSettingDialog() == EnumResult.OK)
						{
							SetUndoBuffre(EnumBufferType.ExcelSettings, oBufferItem);
							SetUndoBuffre(EnumBufferType.DataRows, oBufferItem);
							RegisterUndoBufferItem(oBufferItem);
							if (!m_bIsEdited)
							{
								m_bIsEdited = true;
							}
						}
					}
					break;

				default:
					// SetFieldCommandCanExecute enables this command only for the four types
					// above, so any other type reaching here throws.
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// フィールド設定実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetFieldCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			if (MyData != null)
			{
				switch (MyData.Type)
				{
					case EnumTableType.Comma:
					case EnumTableType.Tab:
					case EnumTableType.Odbc:
					case EnumTableType.Excel:
						e.CanExecute = true;
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// 列表示選択状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetColumnVisibilityCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			try
			{
				// The dialog gets the result of Clone rather than MyData.ColumnSelection itself;
				// MyData is assigned only after OK.
				var dialog = new SetColumnVisibility(MyData.ColumnSelection.Clone() as ColumnSelection);
				if (dialog.ShowDialog() != EnumResult.OK)
				{
					return;
				}

				// The backup happens after OK and before the assignment, so a cancelled dialog
				// leaves no undo entry. Commit records the change, and UpdateColumnVisibility then
				// applies it to the grid.
				BackupColumnVisibility();
				MyData.ColumnSelection = dialog.GetData();
				Commit(EnumBufferType.ColumnVisibility);
				UpdateColumnVisibility();
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
				return;
			}
		}

		/// <summary>
		/// 列表示選択実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SetColumnVisibilityCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled whenever table data exists, whatever its type.
			e.CanExecute = (MyData != null) ? true : false;
		}

		#endregion

		#region コマンド(ツールバー)

		/// <summary>
		/// OK(ヘルプ)状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			this.Focus();
			CloseContextMenu();

			// 書式ﾁｪｯｸ
			if (ShowMessageBox())
			{
				return;
			}

			// ﾃﾞｰﾀ成型
			switch (MyData.Type)
			{
				// For ODBC, the rows are cleared and the SQL command is rebuilt from the table
				// name, the fields, the Excel flag, the input type and the quote text, so it
				// matches the final settings.
				case EnumTableType.Odbc:
					MyData.DataRows = new ArrayOfTableItem();
					MyData.OdbcSettings.SqlCommand = Common.Table.Library.CreateQueryStringForTableSerch(MyData.OdbcSettings.TableName, MyData.OdbcSettings.OdbcFields, MyData.OdbcSettings.IsExcel, MyData.InputType, MyData.OdbcSettings.QuoteText);
					break;

				case EnumTableType.Tab:
				case EnumTableType.Comma:
				case EnumTableType.Excel:
					// Tab, Comma and Excel tables keep no rows in the result; ML and Compatible
					// tables fall to the default case and keep theirs.
					MyData.DataRows = new ArrayOfTableItem();
					break;

				default:
					break;
			}

			// Takes the trailing empty grid row out of the data before the dialog returns it.
			DeleteNullRowFromTableData();
			InitializeHiddenColumnData();
			// A true DialogResult tells the caller that the user confirmed the dialog.
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// OK(ヘルプ)実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		/// <summary>
		/// キャンセル状態を処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			CloseContextMenu();

			if (this.grdView.ActiveEditor != null)
			{
				this.grdView.CloseEditor();
			}

			// Cancel closes the dialog without a true result and without running the data
			// preparation done on OK.
			DialogResult = null;
			Close();
		}

		/// <summary>
		/// キャンセル実行前
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Always enabled, so the dialog can be left at any time.
			e.CanExecute = true;
		}

		/// <summary>
		/// ヘルプを表示します。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Exceptions from showing help are passed to HandleException, here with the flag
				// true rather than false.
				MLDesign.Manager.App.ShowHelp(HelpId);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}
		#endregion

		#region IDialogUndoRedo メンバ

		/// <summary>
		/// Undo / Redo 実行中か取得する。
		/// </summary>
		/// <returns></returns>
		public bool IsRun()
		{
			// True only while Undo or Redo is running; both methods clear it in their finally
			// blocks.
			return m_bUndoRedoRun;
		}

		/// <summary>
		/// データを保存する。
		/// </summary>
		public void Backup()
		{
			try
			{
				// Skipped during a replay or when no undo manager exists. The snapshot is taken
				// with the empty row removed.
				if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
				{
					// NULL行を除去して保存
					DeleteNullRowFromTableData();

					// バッファ保存
					m_oUndoAllInfos = new ArrayOfUndoAllInfo();
					// Replaces m_oUndoAllInfos with a single entry holding a Clone of the whole
					// table; the parameterless Commit reads this field.
					m_oUndoAllInfos.Add(UndoAllInfo.Create(MyData.Clone() as Common.Table.Data.Table));
				}
			}
			finally
			{
				// NULL行を復旧
				AddNullRowToTableData();
			}
		}

		/// <summary>
		/// バッファに登録する。
		/// </summary>
		public void Commit()
		{
			// Nothing is registered until m_bInitialLoad is true.
			if (m_bInitialLoad == false)
			{
				return;
			}

			if ((m_bUndoRedoRun == false) && (m_oDialogUndoRedoManager != null))
			{
				// Builds a buffer item named by TypeName and holding one full-table entry made
				// from the snapshot taken by Backup, so Backup must run first.
				var oBufferItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
				oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAllInfos));
				m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oBufferItem);
			}
		}

		/// <summary>
		/// Undo。
		/// </summary>
		/// <param name="oUndoItem">Undo Buffer</param>
		/// <param name="oRedoItem">Redo Buffer</param>
		/// <param name="nUndoLoop">Undo Loop Count</param>
		/// <param name="nUndoCount">Undo Count</param>
		public void Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
		{
			// Set before any change so that Backup and Commit, which check this flag, record
			// nothing during the replay.
			m_bUndoRedoRun = true;
			try
			{
				// NULL行を除去して正式なデータを処理
				DeleteNullRowFromTableData();

				// Reads the entries stored under TypeName and dispatches each one by its buffer
				// type; a type with no case here is ignored.
				var arrData = oUndoItem.GetFunctionItems(TypeName);
				foreach (MyUndoRedoItem item in arrData)
				{
					switch (item.Type)
					{
						case EnumBufferType.All:
							// Each undo handler gets a Clone of the stored data together with
							// oRedoItem, so the buffer's own copy is not handed over directly.
							ExecuteUndoAll(((ArrayOfUndoAllInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.Name:
							ExecuteUndoTableName(((ArrayOfUndoTableNameInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.Type:
							ExecuteUndoTableType(((ArrayOfUndoTableTypeInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.InputType:
							ExecuteUndoInputType(((ArrayOfUndoInputTypeInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.IsMaskCharDisable:
							ExecuteUndoIsMaskCharDisable(((ArrayOfUndoIsMaskCharDisableInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
							ExecuteUndoIsEndCharWhiteSpaceTrimmable(((ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.DataRows:
							ExecuteUndoDataRows(((ArrayOfUndoDataRowsInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.DataRowItem:
							ExecuteUndoDataRowItem(((ArrayOfUndoDataRowItemInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.ColumnVisibility:
							ExecuteUndoColumnVisibility(((ArrayOfUndoColumnVisibilityInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.OdbcSettings:
							ExecuteUndoOdbcSettings(((ArrayOfUndoOdbcSettingsInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.ExcelSettings:
							ExecuteUndoExcelSettings(((ArrayOfUndoExcelSettingsInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.FieldSettings:
							ExecuteUndoFieldSettings(((ArrayOfUndoFieldSettingsInfo)item.Data).Clone(), oRedoItem);
							break;

						case EnumBufferType.Sort:
							ExecuteUndoSort(((ArrayOfUndoSortInfo)item.Data).Clone(), oRedoItem);
							break;
					}
				}
			}
			finally
			{
				// NULL行を復旧
				AddNullRowToTableData();
				// Runs even if a handler throws: it restores the empty row, refreshes the grid and
				// clears the flag so that later edits are recorded again.
				this.grdCtrl.RefreshData();
				m_bUndoRedoRun = false;
			}
		}

		/// <summary>
		/// Redo。
		/// </summary>
		/// <param name="oBufferItem">Undo / Redo Buffer</param>
		/// <param name="nRedoLoop">Redo Loop Count</param>
		/// <param name="nRedoCountt">Redo Count</param>
		public void Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCountt)
		{
			m_bUndoRedoRun = true;
			try
			{
				// NULL行を除去して正式なデータを処理
				DeleteNullRowFromTableData();

				// Entries are read under the same TypeName key that Commit used.
				var arrData = oBufferItem.GetFunctionItems(TypeName);
				foreach (MyUndoRedoItem item in arrData)
				{
					switch (item.Type)
					{
						case EnumBufferType.All:
							// Unlike Undo, Redo passes the stored data without cloning. The as
							// cast yields null if an entry's data has a different type.
							ExecuteRedoAll(item.Data as ArrayOfUndoAllInfo);
							break;

						case EnumBufferType.Name:
							ExecuteRedoTableName(item.Data as ArrayOfUndoTableNameInfo);
							break;

						case EnumBufferType.Type:
							ExecuteRedoTableType(item.Data as ArrayOfUndoTableTypeInfo);
							break;

						case EnumBufferType.InputType:
							ExecuteRedoInputType(item.Data as ArrayOfUndoInputTypeInfo);
							break;

						case EnumBufferType.IsMaskCharDisable:
							ExecuteRedoIsMaskCharDisable(item.Data as ArrayOfUndoIsMaskCharDisableInfo);
							break;

						case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
							ExecuteRedoIsEndCharWhiteSpaceTrimmable(item.Data as ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo);
							break;

						case EnumBufferType.DataRows:
							ExecuteRedoDataRows(item.Data as ArrayOfUndoDataRowsInfo);
							break;

						case EnumBufferType.DataRowItem:
							ExecuteRedoDataRowItem(item.Data as ArrayOfUndoDataRowItemInfo);
							break;

						case EnumBufferType.ColumnVisibility:
							ExecuteRedoColumnVisibility(item.Data as ArrayOfUndoColumnVisibilityInfo);
							break;

						case EnumBufferType.OdbcSettings:
							ExecuteRedoOdbcSettings(item.Data as ArrayOfUndoOdbcSettingsInfo);
							break;

						case EnumBufferType.ExcelSettings:
							ExecuteRedoExcelSettings(item.Data as ArrayOfUndoExcelSettingsInfo);
							break;

						case EnumBufferType.FieldSettings:
							ExecuteRedoFieldSettings(item.Data as ArrayOfUndoFieldSettingsInfo);
							break;

						case EnumBufferType.Sort:
							ExecuteRedoSort(item.Data as ArrayOfUndoSortInfo);
							break;
					}
				}
			}
			finally
			{
				// NULL行を復旧
				AddNullRowToTableData();
				// As in Undo, the grid is refreshed and the flag cleared even when a redo handler
				// fails.
				this.grdCtrl.RefreshData();
				m_bUndoRedoRun = false;
			}
		}

		#endregion
	}
}
