/*
 * Sorts, deletes and pastes rows of the table dialog's grid, all acting on MyData.DataRows.
 * SortExecute and DeleteRow bracket their changes with grdCtrl.BeginDataUpdate and EndDataUpdate,
 * so the grid refreshes once per operation rather than once per row. SortExecute builds an ordered
 * list by one column key and hands it to DataRows.Sort, and SetMlSortSymbol shows an order as the
 * header mark of at most one column. DeleteRow removes chosen rows, records each removal for undo
 * and moves focus to a surviving row. LoadDataObject turns clipboard text into table items by
 * reading tab-separated fields that may be quoted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.PrintingCore.Native;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using IDataObject = System.Windows.IDataObject;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog;

/// <summary>
/// SetTable.xaml の相互作用ロジック
/// </summary>
public partial class SetTable : TELRIVIA.MLV5.Controls.ThemedWindowBase, TELRIVIA.MLV5.Controls.IDialogUndoRedo
{
	/// <summary>
	/// ソート実行
	/// </summary>
	/// <param name="bAscending">昇順フラグ</param>
	/// <param name="eNewKey">ソートキー</param>
	/// <param name="sMessage">メッセージ</param>
	private bool SortExecute(bool bAscending, EnumTableDataColumn eNewKey, out string sMessage)
	{
		// Both outputs start at their success values, so a key with no branch below (Condition,
		// for example) leaves the rows unchanged and returns true with an empty message.
		sMessage = string.Empty;
		bool result = true;
		// The update batch is closed in the finally block, so the grid leaves batch mode even if
		// building the ordering or DataRows.Sort throws.
		grdCtrl.BeginDataUpdate();
		try
		{
			if (eNewKey == EnumTableDataColumn.ConversionValue)
			{
				if (bAscending)
				{
					// LINQ orderby is a stable sort, so rows with equal ConversionValue keep their
					// current relative order, and ToList evaluates the whole query over DataRows
					// before Sort is called with the result.
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source = from oSortItem in MyData.DataRows
						orderby oSortItem.ConversionValue
						select oSortItem;
					// The return value and message come straight from DataRows.Sort, so a refusal
					// there reaches the caller as false with its message.
					result = MyData.DataRows.Sort(source.ToList(), out sMessage);
				}
				else
				{
					// Descending reverses the key order only; rows with equal keys still keep
					// their existing order.
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source2 = from oSortItem in MyData.DataRows
						orderby oSortItem.ConversionValue descending
						select oSortItem;
					result = MyData.DataRows.Sort(source2.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ConversionRange)
			{
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source3 = from oSortItem in MyData.DataRows
						orderby oSortItem.ConversionRange
						select oSortItem;
					result = MyData.DataRows.Sort(source3.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source4 = from oSortItem in MyData.DataRows
						orderby oSortItem.ConversionRange descending
						select oSortItem;
					result = MyData.DataRows.Sort(source4.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueA)
			{
                // ValueA to ValueJ map to Values indexes 0 to 9, so ValueD reads Values[3]; every
                // row's Values needs at least nIndex + 1 entries, or the ordering throws when
                // ToList enumerates it.
                var nIndex = 0;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source5 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source5.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source6 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source6.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueB)
			{
                var nIndex = 1;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source7 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source7.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source8 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source8.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueC)
			{
                var nIndex = 2;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source9 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source9.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source10 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source10.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueD)
			{
                var nIndex = 3;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source11 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source11.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source12 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source12.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueE)
			{
                var nIndex = 4;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source13 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source13.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source14 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source14.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueF)
			{
                var nIndex = 5;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source15 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source15.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source16 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source16.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueG)
			{
                var nIndex = 6;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source17 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source17.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source18 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source18.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueH)
			{
                var nIndex = 7;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source19 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source19.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source20 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source20.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueI)
			{
                var nIndex = 8;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source21 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source21.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source22 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source22.ToList(), out sMessage);
				}
			}
			else if (eNewKey == EnumTableDataColumn.ValueJ)
			{
                var nIndex = 9;
				if (bAscending)
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source23 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex]
						select oSortItem;
					result = MyData.DataRows.Sort(source23.ToList(), out sMessage);
				}
				else
				{
					IOrderedEnumerable<TELRIVIA.MLV5.Common.Table.Data.TableItem> source24 = from oSortItem in MyData.DataRows
						orderby oSortItem.Values[nIndex] descending
						select oSortItem;
					result = MyData.DataRows.Sort(source24.ToList(), out sMessage);
				}
			}
		}
		finally
		{
			// Runs on both success and exception, keeping Begin/EndDataUpdate paired.
			grdCtrl.EndDataUpdate();
		}
		return result;
	}

	/// <summary>
	/// ソート記号設定
	/// </summary>
	/// <param name="eSortedOrder">ソート記号</param>
	/// <param name="eSortedKey">ソートキー</param>
	private void SetMlSortSymbol(EnumSortOrder eSortedOrder, EnumTableDataColumn eSortedKey)
	{
		// All column marks are cleared first, so only the column matching eSortedKey ends up
		// marked; a key outside the cases leaves every column unmarked.
		grdView.AllClearMlSortSymbol();
		switch (eSortedKey)
		{
			case EnumTableDataColumn.ConversionValue:
				colConversionValue.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ConversionRange:
				colConversionRange.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.Condition:
				colCondition.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueA:
				colValueA.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueB:
				colValueB.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueC:
				colValueC.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueD:
				colValueD.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueE:
				colValueE.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueF:
				colValueF.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueG:
				colValueG.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueH:
				colValueH.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueI:
				colValueI.MlSortOrder = eSortedOrder;
				break;
			case EnumTableDataColumn.ValueJ:
				colValueJ.MlSortOrder = eSortedOrder;
				break;
		}
	}

	/// <summary>
	/// Removes the given items from DataRows as one undoable step and moves focus to a row that
	/// survives.
	/// </summary>
	private void DeleteRow(List<TELRIVIA.MLV5.Common.Table.Data.TableItem> oRemoveItems)
	{
		TELRIVIA.MLV5.Common.Table.Data.TableItem oItem = null;
		// The next focus target is picked before anything is removed: scanning from the focused
		// handle down, the first row not in oRemoveItems wins. With focus on handle 2 and rows 2
		// and 3 removed, focus goes to the item at handle 4; with no focus, or no survivor below
		// it, oItem stays null.
		if (grdView.GetFocusedItem(out var nFocusRowHandle, out var _))
		{
			for (int i = nFocusRowHandle; i < MyData.DataRows.Count; i++)
			{
				TELRIVIA.MLV5.Common.Table.Data.TableItem item = grdCtrl.GetRow(i) as TELRIVIA.MLV5.Common.Table.Data.TableItem;
				if (!oRemoveItems.Contains(item))
				{
					oItem = item;
					break;
				}
			}
		}
		// A new undo-info list is made for each deletion and filled in the order of oRemoveItems.
		m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
		CreateUndoBuffre(out var oUndoBuf);
		try
		{
			grdCtrl.BeginDataUpdate();
			foreach (TELRIVIA.MLV5.Common.Table.Data.TableItem oRemoveItem in oRemoveItems)
			{
				// The index is looked up again after each earlier removal, so it is the position
				// at that moment. Removing the rows at 1 and then 2 records index 1 twice, because
				// the second row has already shifted up.
				int nIndex = MyData.DataRows.IndexOf(oRemoveItem);
				m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Remove, nIndex, MyData.DataRows[nIndex]));
				MyData.DataRows.RemoveAt(nIndex);
			}
		}
		finally
		{
			// Called in the finally block, so it runs even if a removal throws, and still inside
			// the update batch before EndDataUpdate.
			AddNullRowToTableData();
			grdCtrl.EndDataUpdate();
			// The grid data is refreshed once, after the batch ends, so it shows the final row
			// set.
			grdCtrl.RefreshData();
		}
		// The old selection referred to removed rows; focus then goes to the item found before
		// removal, which may be null.
		grdView.ClearSelection();
		grdView.SetGridFocus(oItem);
		// The undo buffer was created before the removals and is filled and registered only after
		// the grid is updated; if a removal throws, these lines are not reached.
		SetUndoBuffre(EnumBufferType.DataRowItem, oUndoBuf);
		RegisterUndoBufferItem(oUndoBuf);
	}
	/// <summary>
	/// クリップボードからデータを復元
	/// </summary>
	private void LoadDataObject(IDataObject oDataObject, out ArrayOfTableItem oDataRows)
	{
		// The list is created first, so empty clipboard text yields an empty list rather than an
		// error.
		oDataRows = new ArrayOfTableItem();
		string s = string.Empty;
		// Data that CanSaveDataObject rejects, or that has neither UnicodeText nor Text, ends in
		// ArgumentException, so callers must be ready to catch it.
		if (!CanSaveDataObject(oDataObject))
		{
			throw new ArgumentException();
		}
		// UnicodeText is preferred and plain Text is only a fallback.
		if (oDataObject.GetDataPresent(DataFormats.UnicodeText))
		{
			s = oDataObject.GetData(DataFormats.UnicodeText).ToString();
		}
		else
		{
			if (!oDataObject.GetDataPresent(DataFormats.Text))
			{
				throw new ArgumentException();
			}
			s = oDataObject.GetData(DataFormats.Text).ToString();
		}
		if (string.IsNullOrEmpty(s))
		{
			return;
		}
		// The string is encoded as UTF-16 and read back with the same Encoding.Unicode, so its
		// characters come back unchanged for the field reader.
		using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(s)))
		{
			stream.Seek(0L, SeekOrigin.Begin);
			using CustomStreamReader oCSR = new CustomStreamReader(stream, Encoding.Unicode);
			// Tab separates fields, double quotes enclose fields, and whitespace is not trimmed,
			// so leading or trailing spaces in a cell are kept.
			oCSR.DelimiteredCharacter = '\t';
			oCSR.QuotedCharacter = '"';
			oCSR.HasFieldsEnclosedInQuotes = true;
			oCSR.TrimWhiteSpace = false;
			while (!oCSR.EndOfData)
			{
				// Each record's field array becomes one TableItem through ParseTableItem, and
				// reading stops at EndOfData.
				oDataRows.Add(ParseTableItem(oCSR.ReadFields()));
			}
		}
	}
}
