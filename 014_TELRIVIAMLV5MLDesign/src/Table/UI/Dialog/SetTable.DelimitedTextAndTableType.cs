/*
 * Converts table rows to and from delimited text, and keeps the dialog's menus, undo buffer and
 * grid in line when the table type changes. LoadTextFile, SaveTextFile and the clipboard builder
 * SaveDataObject go through ParseTableItem, ToStringTableHeader and ToStringTableItem. These all
 * read MyData.ColumnSelection, so a file's columns are always the visible ones, in one fixed
 * order. ChangeTableType backs up each value and records it in the undo item before it changes it.
 * The ODBC and file-field dialogs then replace MyData.DataRows and rebind grdCtrl.ItemsSource to
 * the new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
	{
		/// <summary>
		/// Reads a delimited file into a new row list, dropping its first line as a header. Fields
		/// are mapped by position to the visible columns, not by header names. More data lines than
		/// Manager.Table.MaxRecordCount throw a FileFormatException carrying the over-limit
		/// message.
		/// </summary>
		public void LoadTextFile(string sFilePath, char cDelimitedChar, System.Text.Encoding eEncoding, out ArrayOfTableItem oDataRows)
		{
			oDataRows = new ArrayOfTableItem();

			using (CustomStreamReader cStream = new CustomStreamReader(sFilePath, eEncoding))
			{
				// Fields may be wrapped in double quotes, and surrounding spaces are kept as part
				// of the value.
				cStream.DelimiteredCharacter = cDelimitedChar;
				cStream.QuotedCharacter = '\"';
				cStream.HasFieldsEnclosedInQuotes = true;
				cStream.TrimWhiteSpace = false;

				int iLine = 0;

				while (!cStream.EndOfData)
				{
					iLine++;

					// The header written by SaveTextFile is read here only to move past it.
					if (iLine == 1)
					{
						cStream.ReadFields();
						continue;
					}

					if (iLine > Manager.Table.MaxRecordCount + 1)
					{
						throw new FileFormatException(this.GetString("MessageBoxText.W_OverMaxRecord", Manager.Table.MaxRecordCount));
					}

					oDataRows.Add(ParseTableItem(cStream.ReadFields()));
				}
			}
		}

		/// <summary>
		/// Builds clipboard text with one tab-separated line per row in the order given. It adds no
		/// header line and no trailing newline.
		/// </summary>
		private void SaveDataObject(IEnumerable<TableItem> oTableItems, out DataObject oDataObject)
		{
			oDataObject = new DataObject();
			StringBuilder oSb = new StringBuilder();
			foreach (TableItem item in oTableItems)
			{
				// Adding the newline only before each later row keeps a trailing newline off the
				// text. For example, two rows give "r1" + NewLine + "r2".
				if (oSb.Length > 0)
				{
					oSb.Append(Environment.NewLine);
				}
				oSb.Append(ToStringTableItem(item, '\t', '\"', true, false));
			}
			// Storing the same string as both UnicodeText and Text lets a reader asking for either
			// format get the rows.
			oDataObject.SetText(oSb.ToString(), TextDataFormat.UnicodeText);
			oDataObject.SetText(oSb.ToString(), TextDataFormat.Text);
		}

		/// <summary>
		/// Returns true when the object holds Unicode or plain text; a null object gives false.
		/// </summary>
		private bool CanSaveDataObject(IDataObject oDataObject)
		{
			if (oDataObject == null)
			{
				return false;
			}

			if (oDataObject.GetDataPresent(DataFormats.UnicodeText))
			{
				return true;
			}
			else if (oDataObject.GetDataPresent(DataFormats.Text))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Overwrites the file (append is false) with a header line and then one line per row. Null
		/// rows are skipped. Both lines use the current column selection, so LoadTextFile can skip
		/// the header and map fields back by position.
		/// </summary>
		public void SaveTextFile(string sFilePath, char cDelimitedChar, System.Text.Encoding eEncoding, ArrayOfTableItem oDataRow)
		{
			using (StreamWriter cWriter = new StreamWriter(sFilePath, false, eEncoding))
			{
				cWriter.WriteLine(ToStringTableHeader(cDelimitedChar, '\"', true, false));
				foreach (TableItem oTableItem in oDataRow)
				{
					if (oTableItem != null)
					{
						cWriter.WriteLine(ToStringTableItem(oTableItem, cDelimitedChar, '\"', true, false));
					}
				}
			}
		}

		/// <summary>
		/// Emits the display names of the visible columns in a fixed order: ConversionValue,
		/// ConversionRange, Condition, then ValueA to ValueJ. ToStringTableItem and ParseTableItem
		/// use the same order. Reordering one of the three without the others would shift every
		/// field under the wrong header or into the wrong column.
		/// </summary>
		private string ToStringTableHeader(char cDelimitedChar, char cQuotedChar, bool bHasFieldsEnclosedInQuotes, bool bAddQuateMarkAllField)
		{
			List<string> listItems = new List<string>();
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ConversionValue));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ConversionRange));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.Condition));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueA))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueA));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueB))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueB));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueC))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueC));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueD))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueD));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueE))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueE));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueF))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueF));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueG))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueG));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueH))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueH));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueI))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueI));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueJ))
			{
				listItems.Add(DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableDataColumn), EnumTableDataColumn.ValueJ));
			}

			// The quote character and both quoting flags are passed through unchanged, so the
			// header is quoted by the same rules as the data lines.
			return LibString.MakeSeparatorText<string>(listItems, cDelimitedChar, cQuotedChar, bHasFieldsEnclosedInQuotes, bAddQuateMarkAllField);
		}

		/// <summary>
		/// Same column order and visibility test as ToStringTableHeader. A hidden column is left
		/// out of the line rather than written as an empty field.
		/// </summary>
		private string ToStringTableItem(TableItem oTableItem, char cDelimitedChar, char cQuotedChar, bool bHasFieldsEnclosedInQuotes, bool bAddQuateMarkAllField)
		{
			List<string> listItems = new List<string>();
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ConversionValue));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ConversionRange));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.Condition));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueA))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueA));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueB))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueB));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueC))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueC));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueD))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueD));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueE))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueE));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueF))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueF));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueG))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueG));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueH))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueH));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueI))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueI));
			}
			if (MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueJ))
			{
				listItems.Add(oTableItem.GetStringValue(EnumTableDataColumn.ValueJ));
			}

			return LibString.MakeSeparatorText<string>(listItems, cDelimitedChar, cQuotedChar, bHasFieldsEnclosedInQuotes, bAddQuateMarkAllField);
		}

		/// <summary>
		/// Fills a new TableItem from the fields of one parsed line. A null array yields an empty
		/// item. Fields past the last visible column are ignored. A short line leaves the remaining
		/// visible columns unset; with three visible columns and two fields, the third column gets
		/// nothing.
		/// </summary>
		private TableItem ParseTableItem(string[] oFields)
		{
			int index = 0;

			TableItem oItem = new TableItem();
			if (oFields == null)
			{
				return oItem;
			}

			// index only advances when a visible column consumes a field. For example, with only
			// ConversionValue and ValueA visible, field 0 goes to ConversionValue and field 1 goes to ValueA.
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
			{
				oItem.SetStringValue(EnumTableDataColumn.ConversionValue, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
			{
				oItem.SetStringValue(EnumTableDataColumn.ConversionRange, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition))
			{
				oItem.SetStringValue(EnumTableDataColumn.Condition, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueA))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueA, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueB))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueB, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueC))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueC, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueD))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueD, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueE))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueE, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueF))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueF, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueG))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueG, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueH))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueH, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueI))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueI, oFields[index]); index++;
			}
			if (index < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueJ))
			{
				oItem.SetStringValue(EnumTableDataColumn.ValueJ, oFields[index]); index++;
			}
			return oItem;
		}

		/// <summary>
		/// Marks the menu item that matches MyData.Type. An item is set only when it is not already
		/// checked, and a type without a case here changes no menu item.
		/// </summary>
		private void NotifyMenuItemTableTypeChanged()
		{
			if (MyData != null)
			{
				switch (MyData.Type)
				{
					case EnumTableType.ML:
						if (MenuItemMlTable.IsChecked != true) MenuItemMlTable.IsChecked = true;
						break;

					case EnumTableType.Comma:
						if (MenuItemCsvTable.IsChecked != true) MenuItemCsvTable.IsChecked = true;
						break;

					case EnumTableType.Tab:
						if (MenuItemTabTable.IsChecked != true) MenuItemTabTable.IsChecked = true;
						break;

					case EnumTableType.Compatible:
						if (MenuItemCompatibleTable.IsChecked != true) MenuItemCompatibleTable.IsChecked = true;
						break;

					case EnumTableType.Odbc:
						if (MenuItemOdbcTable.IsChecked != true) MenuItemOdbcTable.IsChecked = true;
						break;

					case EnumTableType.Excel:
						if (MenuItemExcelTable.IsChecked != true) MenuItemExcelTable.IsChecked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Applies the side effects of a new MyData.Type and records each one into oUndo. Nothing
		/// happens while m_bUndoRedoRun is set, so replaying an undo or redo does not record fresh
		/// entries. Each step runs Backup, then the change, then SetUndoBuffre, in that order, so
		/// the buffer can keep the value from before the change.
		/// </summary>
		private void ChangeTableType(BufferItem oUndo)
		{
			if (MyData == null || m_bUndoRedoRun)
			{
				return;
			}

			switch (MyData.Type)
			{
				case EnumTableType.Odbc:
					// For an external source, the input type is forced to Char and the rows are
					// cleared before the settings dialog opens. If the dialog is not confirmed,
					// the method returns early. Those two changes are then already recorded in
					// oUndo, but the settings entry is not.
					BackupInputType(); MyData.InputType = EnumInputType.Char; this.SetUndoBuffre(EnumBufferType.InputType, oUndo);
					BackupDataRows(); MyData.DataRows = new ArrayOfTableItem(); this.SetUndoBuffre(EnumBufferType.DataRows, oUndo); this.grdCtrl.ItemsSource = MyData.DataRows;
					BackupOdbcSettings(); if (this.ShowOdbcSettingDialog() != EnumResult.OK) return; this.SetUndoBuffre(EnumBufferType.OdbcSettings, oUndo);
					break;

				case EnumTableType.Comma:
				case EnumTableType.Tab:
					BackupInputType(); MyData.InputType = EnumInputType.Char; this.SetUndoBuffre(EnumBufferType.InputType, oUndo);
					// Rebinding ItemsSource is needed because a new list object replaces the old
					// one, and the grid would otherwise keep showing the discarded rows.
					BackupDataRows(); MyData.DataRows = new ArrayOfTableItem(); this.SetUndoBuffre(EnumBufferType.DataRows, oUndo); this.grdCtrl.ItemsSource = MyData.DataRows;
					BackupFieldSettings(); if (this.ShowFieldSettingDialog() != EnumResult.OK) return; this.SetUndoBuffre(EnumBufferType.FieldSettings, oUndo);
					break;

				case EnumTableType.Excel:
					BackupInputType(); MyData.InputType = EnumInputType.Char; this.SetUndoBuffre(EnumBufferType.InputType, oUndo);
					BackupDataRows(); MyData.DataRows = new ArrayOfTableItem(); this.SetUndoBuffre(EnumBufferType.DataRows, oUndo); this.grdCtrl.ItemsSource = MyData.DataRows;
					BackupExcelSettings(); if (this.ShowExcelSettingDialog() != EnumResult.OK) return; this.SetUndoBuffre(EnumBufferType.ExcelSettings, oUndo);
					break;

				// Covers ML, Compatible and any other type without a case above. ODBC and field
				// settings are reset to fresh objects. Rows are backed up each time, but they are
				// cleared and recorded in oUndo only when the user answers Yes.
				// AddNullRowToTableData runs after either answer.
				default:
					BackupOdbcSettings(); MyData.OdbcSettings = new OdbcSettings(); this.SetUndoBuffre(EnumBufferType.OdbcSettings, oUndo);
					BackupFieldSettings(); MyData.FieldSettings = new FieldSettings(); this.SetUndoBuffre(EnumBufferType.FieldSettings, oUndo);
					BackupDataRows();
					if (MessageBoxBase.ShowQuestionLevelMessage( this.GetString("MessageBoxText.Q_IsClearData"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						MyData.DataRows = new ArrayOfTableItem(); this.grdCtrl.ItemsSource = MyData.DataRows;
						this.SetUndoBuffre(EnumBufferType.DataRows, oUndo);
					}
					AddNullRowToTableData();
					break;
			}
		}

		/// <summary>
		/// Marks the menu item matching MyData.InputType. Only Numeric and Char have items, and an
		/// item already checked is not set again.
		/// </summary>
		private void NotifyMenuItemInputTypeChanged()
		{
			if (MyData != null)
			{
				switch (MyData.InputType)
				{
					case EnumInputType.Numeric:
						if (MenuItemNumeric.IsChecked != true) MenuItemNumeric.IsChecked = true;
						break;

					case EnumInputType.Char:
						if (MenuItemString.IsChecked != true) MenuItemString.IsChecked = true;
						break;
				}
			}
		}

		/// <summary>
		/// Lets the user edit a clone of the ODBC settings, so cancelling leaves
		/// MyData.OdbcSettings as it was. On OK the edited clone replaces the settings.
		/// MyData.DataRows is then rebuilt, either from a preview query when IsShowData is set or
		/// as an empty list otherwise.
		/// </summary>
		private EnumResult ShowOdbcSettingDialog()
		{
			string cErrorMessage = string.Empty;
			EnumResult enumResult = EnumResult.Cancel;

			if (MyData.OdbcSettings == null)
			{
				MyData.OdbcSettings = new OdbcSettings();
			}

			SetODBCField dialog = new SetODBCField
			{
				DataContext = MyData.OdbcSettings.Clone(),
				InputType = MyData.InputType
			};

			enumResult = dialog.ShowDialog(out cErrorMessage);
			// The type test also rules out null, since "is" is false for null. The dialog result
			// is returned whatever happened to the data.
			if (enumResult == EnumResult.OK && dialog.DataContext is OdbcSettings && dialog.DataContext != null)
			{
				ArrayOfTableItem oDataRows = new ArrayOfTableItem();
				MyData.OdbcSettings = dialog.DataContext as OdbcSettings;

				// EndDataUpdate sits in the finally block, so the grid leaves its batched-update
				// state even if an exception escapes the inner catch.
				this.grdCtrl.BeginDataUpdate();
				try
				{
					if (dialog.IsShowData)
					{
						try
						{
							DataSet oDataSet = new DataSet();
							string sCmd = Library.CreateQueryStringForPreview(MyData.OdbcSettings.TableName, MyData.OdbcSettings.OdbcFields, MyData.OdbcSettings.IsExcel, MyData.OdbcSettings.QuoteText);
							// The connection is disposed by the using block once the reader is
							// closed. The rows are already copied into oDataSet, which is read
							// after the connection is gone.
							using (OdbcConnection oConn = new OdbcConnection(LibOdbc.CreateConnectionString(MyData.OdbcSettings.DataSource, MyData.OdbcSettings.UserName, MyData.OdbcSettings.Password)))
							{
								OdbcCommand oCmd = new OdbcCommand(sCmd, oConn);
								oConn.Open();
								OdbcDataReader dataReader = oCmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess);
								DataTable dataTable = LibOdbc.GetRowsDistinctColumns(dataReader, MyData.OdbcSettings.TableName, 10000);
								oDataSet.Tables.Add(dataTable);

								dataReader.Close();
							}

							// An empty result only warns. The rows stay an empty list, and the
							// finally block still assigns them.
							if (oDataSet.Tables[0].Rows.Count < 1)
							{
								MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_OdbcDataNoRecord"), MessageBoxButton.OK);
							}
							else
							{
								for (int iRow = 0; iRow < oDataSet.Tables[0].Rows.Count; iRow++)
								{
									// Checked before each row is copied. With MaxRecordCount 100
									// and 150 result rows, rows 0 to 99 are added, and at iRow 100
									// one warning is shown and the loop stops.
									if (iRow >= TELRIVIA.MLV5.MLDesign.Manager.Table.MaxRecordCount)
									{
										MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_OdbcDataOverMaxRecord", TELRIVIA.MLV5.MLDesign.Manager.Table.MaxRecordCount), MessageBoxButton.OK);
										break;
									}

									TableItem oTableItem = null;
									Manager.Table.GetTableItemFromDataTable(oDataSet.Tables[0], iRow, MyData.OdbcSettings.OdbcFields, out oTableItem);

									oDataRows.Add(oTableItem);
								}
							}
						}
						catch (System.Exception exception)
						{
							// Any failure while querying or copying discards the rows gathered so
							// far. The grid then shows an empty table instead of a partial one.
							this.HandleException(exception, false);
							MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_OdbcDataGetError"), MessageBoxButton.OK);
							oDataRows = new ArrayOfTableItem();
						}
					}
				}
				finally
				{
					// Runs for every OK result, so with IsShowData off the grid is bound to a new
					// empty list.
					MyData.DataRows = oDataRows;
					this.grdCtrl.ItemsSource = MyData.DataRows;
					this.grdCtrl.EndDataUpdate();
				}
			}

			return enumResult;
		}

		/// <summary>
		/// Lets the user edit a clone of the field settings together with the current table type.
		/// MyData.FieldSettings must be non-null here, since Clone is called on it directly. A
		/// result other than OK leaves the rows and settings untouched.
		/// </summary>
		private EnumResult ShowFieldSettingDialog()
		{
			SetFileField dialog = new SetFileField(MyData.FieldSettings.Clone() as FieldSettings, MyData.Type);
			EnumResult enumResult = dialog.ShowDialog();

			if (enumResult != EnumResult.OK)
			{
				return enumResult;
			}

			// On OK the existing rows are dropped and the grid is rebound before the new field
			// settings are stored. Old rows are not kept under a changed field layout.
			MyData.DataRows = new ArrayOfTableItem();
			this.grdCtrl.ItemsSource = MyData.DataRows;

			MyData.FieldSettings = dialog.GetDialogData();

			return enumResult;
		}
	}
}
