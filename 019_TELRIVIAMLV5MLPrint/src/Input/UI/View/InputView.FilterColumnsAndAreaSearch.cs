/*
 * Builds the filter-row grid that mirrors the row grid's columns, sets up the filter toggle and
 * height, and moves keyboard focus by key or by text search across the header area and the body
 * rows. CreateFilterColumns first clears the old filter columns through DeleteFilterColumns, and
 * each new filter column follows its source column's width and cell style through one-way
 * bindings. The four Search methods walk input orders, and for the body also visible row indexes,
 * in one direction and focus the first value matching ViewModel.SearchText. MoveFocusWithKey asks
 * GetFocusTargetObjectWithKey for source and target, moves focus, then may start an automatic ODBC
 * or Excel read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using DevExpress.Xpf.About;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Native;
using DevExpress.Xpf.Layout.Core;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Controls;
using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
	/// <summary>
	/// InputView.xaml の相互作用ロジック
	/// </summary>
	public partial class InputView : WorkWindowView
	{
		#region Private メソッド

		/// <summary>
		/// Builds a two-way binding to the EditValue of the nearest CustomPopupBase ancestor
		/// (AncestorLevel 1), so an editor inside a popup writes each keystroke straight back to
		/// the popup's value.
		/// </summary>
		private System.Windows.Data.Binding CreateBindingForTableListInputValue(Common.Input.Data.Input oInput)
		{
			return new System.Windows.Data.Binding
			{
				RelativeSource = new System.Windows.Data.RelativeSource(
									System.Windows.Data.RelativeSourceMode.FindAncestor,
									typeof(CustomPopupBase), 1),
				Path = new System.Windows.PropertyPath(
									DevExpress.Xpf.Editors.BaseEdit.EditValueProperty),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
			};
		}

		/// <summary>
		/// Binds to the PopupContentData of the nearest CustomPopupBase ancestor; with the default
		/// mode, popup content follows the popup's data.
		/// </summary>
		private System.Windows.Data.Binding CreateBindingForTableListDataContext(Common.Input.Data.Input oInput)
		{
			return new System.Windows.Data.Binding
			{
				RelativeSource = new System.Windows.Data.RelativeSource(
									System.Windows.Data.RelativeSourceMode.FindAncestor,
									typeof(CustomPopupBase), 1),
				Path = new System.Windows.PropertyPath(
									CustomPopupBase.PopupContentDataProperty),
			};
		}

		/// <summary>
		/// Same ancestor lookup as the value binding, but targets the popup's InputKey two-way and
		/// updates on every property change.
		/// </summary>
		private System.Windows.Data.Binding CreateBindingForTableListInputKey(Common.Input.Data.Input oInput)
		{
			return new System.Windows.Data.Binding
			{
				RelativeSource = new System.Windows.Data.RelativeSource(
									System.Windows.Data.RelativeSourceMode.FindAncestor,
									typeof(CustomPopupBase), 1),
				Path = new System.Windows.PropertyPath(
									CustomPopupBase.InputKeyProperty),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
			};
		}

		/// <summary>
		/// TextEditにDateデータの表示・入力桁数制限の設定をおこないます。
		/// </summary>
		/// <param name="oInputField"></param>
		/// <param name="oInputItem"></param>
		private void SetPropertyForMask(DevExpress.Xpf.Editors.TextEdit oInputField, Common.Input.Data.Input oInputItem)
		{
			// The mask type depends only on whether the item is a date/time input; the mask string
			// comes from the item's format together with the current file's code page name.
			oInputField.MaskType = Common.Input.DateTimeFormat.GetMaskType(oInputItem.IsInputDateTime);
			oInputField.Mask = Common.Input.DateTimeFormat.GetMaskString(oInputItem.InputDateTimeFormat, TELRIVIA.MLV5.MLPrint.Manager.File.CodePageName);
		}

		/// <summary>
		/// Rebuilds the filter grid so it has one filter column for each row-grid column except the
		/// row-number column, in the same visible order. BeginInit/EndInit batch the column
		/// changes, and the finally block runs EndInit even when an unsupported column type throws
		/// partway through.
		/// </summary>
		private void CreateFilterColumns()
		{
			try
			{
				// Old filter columns must go first; otherwise every rebuild would add a second set
				// of columns.
				this.DeleteFilterColumns();

				this.grdCtrlFilter.BeginInit();

				for (int i = 0; i < this.grdCtrlRow.Columns.Count; i++)
				{
					MlGridColumn oFilterColumn = new MlGridColumn();
					GridColumn oRowColumn = this.grdCtrlRow.Columns[i];

					// The row-number column has no filter counterpart; the filter grid keeps its
					// own colFilterNumber column, which DeleteFilterColumns never removes.
					if (this.colRowNumber.Name == oRowColumn.Name)
					{
						continue;
					}

					// Names are derived from the source column, e.g. a row column named colA gives
					// a filter column named colFiltercolA with field fldFiltercolA.
					oFilterColumn.Name = string.Format("colFilter{0}", oRowColumn.Name);
					oFilterColumn.FieldName = string.Format("fldFilter{0}", oRowColumn.Name);
					if (oRowColumn is ColumnInputControl)
					{
						// FieldInfo is looked up by the input item's ObjectID; its FieldIndex
						// selects the slot in CurrentFilterValues that this filter column edits.
						Common.Input.Data.InputData.FieldInfo oFieldInfo =
							this.ViewModel.CurrentFieldInfos[(oRowColumn as ColumnInputControl).InputItem.ObjectID];

						DevExpress.Xpf.Editors.Settings.TextEditSettings settings =
							new DevExpress.Xpf.Editors.Settings.TextEditSettings();
						settings.NullText = base.GetString("Filter.NullText");
						oFilterColumn.EditSettings =
							settings;
						oFilterColumn.AllowFocus =
							true;
						oFilterColumn.AllowEditing =
							DevExpress.Utils.DefaultBoolean.True;

						// The path has no Source, so it is resolved against the filter column's
						// data context; index 3, for example, gives the path
						// CurrentFilterValues[3]. TwoWay with PropertyChanged pushes each typed
						// character to the view model at once.
						Binding autoFilterValueBindingObject =
							new Binding(string.Format("CurrentFilterValues[{0}]", oFieldInfo.FieldIndex));
						autoFilterValueBindingObject.Mode =
							BindingMode.TwoWay;
						autoFilterValueBindingObject.UpdateSourceTrigger =
							UpdateSourceTrigger.PropertyChanged;
						oFilterColumn.SetBinding(
							DevExpress.Xpf.Grid.ColumnBase.AutoFilterValueProperty,
							autoFilterValueBindingObject);

						oFilterColumn.AutoFilterRowDisplayTemplate =
							this.grdCtrlFilter.TryFindResource("FilterControlTemplete") as ControlTemplate;
					}
					else if (oRowColumn is Common.InputSetting.UI.ViewControls.ColumnInputEditControl)
					{
						// Columns backed by ColumnInputEditControl show an edit template in the
						// filter row instead of a text filter, and cannot take focus there.
						oFilterColumn.AutoFilterRowEditTemplate =
							this.grdCtrlFilter.TryFindResource("FilterEditControlTemplete") as ControlTemplate;

						oFilterColumn.AllowFocus =
							false;
					}
					else
					{
						// Every row-grid column other than the row-number column must be one of
						// the two input column types; any other type aborts the rebuild.
						throw new InvalidOperationException();
					}

					// Visibility and visible index are copied once, not bound, so they only match
					// the row grid as of this rebuild.
					oFilterColumn.Visible = oRowColumn.Visible;
					oFilterColumn.VisibleIndex = oRowColumn.VisibleIndex;

					// Binding the filter column's Width to the row column's ActualWidth keeps both
					// grids aligned when the user resizes a column in the row grid.
					Binding widthBinding = new Binding();
					widthBinding.Source = oRowColumn;
					widthBinding.Path = new PropertyPath
						(DevExpress.Xpf.Grid.BaseColumn.ActualWidthProperty.Name);
					widthBinding.Mode =
						BindingMode.OneWay;

					oFilterColumn.SetBinding(
						DevExpress.Xpf.Grid.BaseColumn.WidthProperty,
						widthBinding);

					// The filter row cells take the row column's actual cell style, so both grids
					// show matching cell formatting.
					Binding cellStyleBinding = new Binding();
					cellStyleBinding.Source = oRowColumn;
					cellStyleBinding.Path = new PropertyPath
						(ColumnBase.ActualCellStyleProperty.Name);
					cellStyleBinding.Mode =
						BindingMode.OneWay;

					oFilterColumn.SetBinding(
						DevExpress.Xpf.Grid.ColumnBase.AutoFilterRowCellStyleProperty,
						cellStyleBinding);

					this.grdCtrlFilter.Columns.Add(oFilterColumn);
				}
			}
			finally
			{
				this.grdCtrlFilter.EndInit();
			}
		}

		/// <summary>
		/// Removes every filter column except colFilterNumber, clearing its bindings first so a
		/// removed column no longer follows its row column or writes to CurrentFilterValues.
		/// </summary>
		private void DeleteFilterColumns()
		{
			try
			{
				this.grdCtrlFilter.BeginInit();

				List<DevExpress.Xpf.Grid.GridColumn> deleteObjectList;

				// Columns to remove are collected first, because removing from
				// grdCtrlFilter.Columns while it is being enumerated would break the foreach.
				deleteObjectList = new List<DevExpress.Xpf.Grid.GridColumn>();
				foreach (GridColumn oColumn in this.grdCtrlFilter.Columns)
				{
					if (null == oColumn)
					{
						continue;
					}

					if (oColumn.Name == this.colFilterNumber.Name)
					{
						continue;
					}

					deleteObjectList.Add(oColumn);
				}

				foreach (GridColumn oColumn in deleteObjectList)
				{
					if (System.Windows.Data.BindingOperations.IsDataBound(
								oColumn, DevExpress.Xpf.Grid.ColumnBase.AutoFilterValueProperty))
					{
						System.Windows.Data.BindingOperations.ClearBinding(
								oColumn, DevExpress.Xpf.Grid.ColumnBase.AutoFilterValueProperty);
					}

					if (System.Windows.Data.BindingOperations.IsDataBound(
								oColumn, DevExpress.Xpf.Grid.BaseColumn.WidthProperty))
					{
						System.Windows.Data.BindingOperations.ClearBinding(
								oColumn, DevExpress.Xpf.Grid.BaseColumn.WidthProperty);
					}

					if (System.Windows.Data.BindingOperations.IsDataBound(
								oColumn, DevExpress.Xpf.Grid.ColumnBase.AutoFilterRowCellStyleProperty))
					{
						System.Windows.Data.BindingOperations.ClearBinding(
								oColumn, DevExpress.Xpf.Grid.ColumnBase.AutoFilterRowCellStyleProperty);
					}

					this.grdCtrlFilter.Columns.Remove(oColumn);
				}
			}
			finally
			{
				this.grdCtrlFilter.EndInit();
			}
		}

		/// <summary>
		/// Binds the filter menu item's check state one-way to IsFilterVisible, resolved against
		/// the item's data context. A binding that already exists is left alone, so repeated calls
		/// do not replace it.
		/// </summary>
		private void ResetFilterViewButtonBinding()
		{
			// チェック状態をバインドしていない場合のみ
			if (!System.Windows.Data.BindingOperations.IsDataBound(this.MenuItemFilter, DevExpress.Xpf.Bars.BarCheckItem.IsCheckedProperty))
			{
				System.Windows.Data.Binding b = new System.Windows.Data.Binding();
				b.Path = new PropertyPath("IsFilterVisible");
				b.Mode = BindingMode.OneWay;
				this.MenuItemFilter.SetBinding(
						DevExpress.Xpf.Bars.BarCheckItem.IsCheckedProperty,
						b);

				// バインド反映
				System.Windows.Data.BindingExpression oBindingExpression;
				// UpdateTarget pushes the current IsFilterVisible value into the check box now,
				// instead of waiting for the next property change notification.
				oBindingExpression = this.MenuItemFilter.GetBindingExpression(
								DevExpress.Xpf.Bars.BarCheckItem.IsCheckedProperty);
				if (oBindingExpression != null)
				{
					oBindingExpression.UpdateTarget();
				}
			}
		}

		private void SetFilterMaxHeight()
		{
			// Searches the row grid's visual tree for the header element whose data context is the
			// row-number column; its height is used as the ceiling for the filter grid.
			DevExpress.Xpf.Grid.GridColumnHeader oColumnHeader =
				DevExpress.Xpf.Core.Native.LayoutHelper.FindElement(this.grdViewRow, el => el is DevExpress.Xpf.Grid.GridColumnHeader && el.DataContext == this.colRowNumber) as DevExpress.Xpf.Grid.GridColumnHeader;

			if (oColumnHeader != null)
			{
				// Before layout the header height is 0; applying it would collapse the filter
				// grid, so the previous MaxHeight is kept until the header has a real height.
				if (oColumnHeader.ActualHeight != 0)
				{
					this.grdCtrlFilter.MaxHeight = oColumnHeader.ActualHeight;
				}
			}
		}

		/// <summary>
		/// 指定したinput_orderの値に一致するヘッダ領域の項目にフォーカスを設定します。
		/// </summary>
		/// <param name="nStartInputOrder">送り方向の先頭の入力項目の順番。</param>
		/// <param name="nEndInputOrder">送り方向の最後の入力項目の順番。</param>
		/// <param name="bIsSearchingInPrevPage">検索範囲が前ページにまで達した際にtrue、それ以外にfalse</param>
		/// <returns>フォーカス設定に成功した場合はtrue ; 失敗した場合は false 。 </returns>
		private bool SearchPrevHeaderArea(int nStartInputOrder, int nEndInputOrder, bool bIsSearchingInPrevPage = false)
		{
			// Walks the header items from nStartInputOrder downward and focuses the first item
			// whose current-page header value matches the search text. The end order is inclusive:
			// with orders {1,3,5,7}, start 6 and end 3, orders 5 and 3 are checked, then false is
			// returned.
			Common.InputSetting.UI.ViewControls.IInputViewControl oTargetObject = null;

			SortedList<int, string> visibleInputItemObjectIDs;
			// Passing false requests the header-area items, keyed and sorted by input order.
			visibleInputItemObjectIDs = this.GetVisibleInputItemObjectIDs(false); // ヘッダ領域として取得
			if (visibleInputItemObjectIDs == null || visibleInputItemObjectIDs.Count < 1)
			{
				return false;
			}

			foreach (int nInputOrder in visibleInputItemObjectIDs.Keys.OrderByDescending(n => n))
			{
				if (nInputOrder > nStartInputOrder)
				{
					continue;
				}

				string targetValue;
				string objectID_Target = visibleInputItemObjectIDs[nInputOrder];
				targetValue = ViewModel.CurrentPageInfo.HeaderValues.Values[ViewModel.CurrentFieldInfos[objectID_Target].FieldIndex];

				// A null value never matches. With SearchMatchCase the whole value must equal
				// SearchText; otherwise the value matches when it contains SearchText anywhere,
				// through a string IndexOf.
				bool isMatch_Value = targetValue != null;

				if (this.ViewModel.SearchMatchCase)
				{
					isMatch_Value = isMatch_Value && (targetValue == this.ViewModel.SearchText);
				}
				else
				{
					isMatch_Value = isMatch_Value && (targetValue.IndexOf(this.ViewModel.SearchText) >= 0);
				}

				// A matching value still fails when no input control exists for the item, and the
				// search then continues to the next lower order.
				if (isMatch_Value && this.GetInputObjectControl(objectID_Target, out oTargetObject, false))
				{
					this.SetKeyboardFocusToHeaderObject(oTargetObject);
					return true;
				}

				// The end check comes after the match test, so the item at nEndInputOrder itself
				// is still searched.
				if (nInputOrder <= nEndInputOrder)
				{
					return false;
				}
			}

			return false;
		}

		private bool SearchNextHeaderArea(int nStartInputOrder, int nEndInputOrder, bool IsSearchingInNextPage = false)
		{
			// Forward counterpart of SearchPrevHeaderArea: walks header input orders upward from
			// nStartInputOrder and stops after nEndInputOrder.
			Common.InputSetting.UI.ViewControls.IInputViewControl oTargetObject = null;

			SortedList<int, string> visibleInputItemObjectIDs;
			visibleInputItemObjectIDs = this.GetVisibleInputItemObjectIDs(false); // ヘッダ領域として取得
			if (visibleInputItemObjectIDs == null || visibleInputItemObjectIDs.Count < 1)
			{
				return false;
			}

			foreach (int order in visibleInputItemObjectIDs.Keys.OrderBy(n => n))
			{
				if (order < nStartInputOrder)
				{
					continue;
				}

				string objectID = visibleInputItemObjectIDs[order];

				string targetValue;
				targetValue = ViewModel.CurrentPageInfo.HeaderValues.Values[ViewModel.CurrentFieldInfos[objectID].FieldIndex];

				bool isMatch_Value = targetValue != null;

				if (this.ViewModel.SearchMatchCase)
				{
					isMatch_Value = isMatch_Value && (targetValue == this.ViewModel.SearchText);
				}
				else
				{
					isMatch_Value = isMatch_Value && (targetValue.IndexOf(this.ViewModel.SearchText) >= 0);
				}

				if (isMatch_Value && this.GetInputObjectControl(objectID, out oTargetObject, false))
				{
					// m_oFocusMovedHeaderOnNextPageObjectIDs records each header order this search
					// has focused. When the search has wrapped onto the next page of a multi-page
					// input, an order already recorded is refused, so the search does not keep
					// landing on the same header item on each page.
					if (this.m_oFocusMovedHeaderOnNextPageObjectIDs.Contains(order) && IsSearchingInNextPage &&
								 TELRIVIA.MLV5.MLPrint.Manager.Input.TotalPageNumber > 1)
					{

						return false;
					}

					this.m_oFocusMovedHeaderOnNextPageObjectIDs.Add(order);

					// BeginInvoke queues the focus change at Render priority and returns at once,
					// so true is returned before the control actually has focus.
					this.Dispatcher.BeginInvoke(new Action(() => this.SetKeyboardFocusToHeaderObject(oTargetObject)), System.Windows.Threading.DispatcherPriority.Render);

					return true;
				}

				if (order >= nEndInputOrder)
				{
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// 指定したinput_orderの値に一致するボディ領域の項目のうち表示インデックス一致項目にフォーカスを設定します。
		/// </summary>
		/// <param name="nStartVisibleRowIndex">送り方向の先頭の表示インデックス。</param>
		/// <param name="nEndVisibleRowIndex">送り方向の最後の表示インデックス。</param>
		/// <param name="nStartInputOrder">送り方向の先頭の入力項目の順番。</param>
		/// <param name="nEndInputOrder">送り方向の最後の入力項目の順番。</param>
		/// <param name="bIsSearchingInPrevPage">検索範囲が前ページにまで達した際にtrue、それ以外にfalse</param>
		/// <returns>フォーカス設定に成功した場合はtrue ; 失敗した場合は false 。 </returns>
		private bool SearchPrevRowArea(int nStartVisibleRowIndex, int nEndVisibleRowIndex, int nStartInputOrder, int nEndInputOrder, bool bIsSearchingInPrevPage = false)
		{
			// Walks visible rows from nStartVisibleRowIndex down to nEndVisibleRowIndex and, in
			// each row, input orders from high to low, focusing the first matching cell. A visible
			// index without a data row ends the search with false.
			Common.InputSetting.UI.ViewControls.IInputViewControl oTargetObject = null;

			int nInputOrder = nStartInputOrder;

			SortedList<int, string> visibleInputItemObjectIDs;
			visibleInputItemObjectIDs = this.GetVisibleInputItemObjectIDs(true); // ボディ領域として取得
			if (visibleInputItemObjectIDs == null || visibleInputItemObjectIDs.Count < 1)
			{
				return false;
			}

			for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex >= nEndVisibleRowIndex; --nVisibleRowIndex)
			{
				int nRowHandle;
				nRowHandle = this.grdCtrlRow.GetRowHandleByVisibleIndex(nVisibleRowIndex);
				if (MlGridView.IsDataRowHandle(nRowHandle) == false)
				{
					return false;
				}

				// The row value is taken by list index, not visible index, so sorting or filtering
				// of the grid does not pick the wrong row.
				Common.Input.Data.InputData.RowValueItem targetRow =
					this.ViewModel.CurrentPageInfo.RowValues[this.grdCtrlRow.GetListIndexByRowHandle(nRowHandle)];
				if (targetRow == null)
				{
					continue;
				}

				foreach (int order in visibleInputItemObjectIDs.Keys.OrderByDescending(n => n))
				{
					if (order > nInputOrder)
					{
						continue;
					}

					string objectID = visibleInputItemObjectIDs[order];

					string targetValue = targetRow.Values[this.ViewModel.CurrentFieldInfos[objectID].FieldIndex];

					bool isMatch_Value = targetValue != null;

					if (this.ViewModel.SearchMatchCase)
					{
						isMatch_Value = isMatch_Value && (targetValue == this.ViewModel.SearchText);
					}
					else
					{
						isMatch_Value = isMatch_Value && (targetValue.IndexOf(this.ViewModel.SearchText) >= 0);
					}

					if (isMatch_Value && this.GetInputObjectControl(objectID, out oTargetObject, false))
					{
						// As with the header search, an order already focused is refused once the
						// search reaches into the previous page of a multi-page input, so it does
						// not cycle back to the same column.
						if (this.m_oFocusMovedRowOnPreviousPageObjectIDs.Contains(order) && bIsSearchingInPrevPage &&
								TELRIVIA.MLV5.MLPrint.Manager.Input.TotalPageNumber > 1)
						{
							return false;
						}

						this.m_oFocusMovedRowOnPreviousPageObjectIDs.Add(order);

						// Invoke runs the focus change at Render priority and waits for it, so the
						// lambda still sees this row's loop index when it runs.
						base.Dispatcher.Invoke(new Action(() => this.SetKeyboardFocusToRowObject(oTargetObject, nVisibleRowIndex)), System.Windows.Threading.DispatcherPriority.Render);

						return true;
					}
					// Stops only in the final row, once the end order has been checked; earlier
					// rows are always searched to their lowest order.
					if (order <= nEndInputOrder && nVisibleRowIndex <= nEndVisibleRowIndex)
					{
						return false;
					}
				}
				nInputOrder = TELRIVIA.MLV5.MLPrint.Manager.Input.GetInputObjects().GetInputOrderMaximun();
			}

			return false;
		}
		/// <summary>
		/// 指定したinput_orderの値に一致するボディ領域の項目のうち表示インデックス一致項目にフォーカスを設定します。
		/// </summary>
		/// <param name="nStartVisibleRowIndex">送り方向の先頭の表示インデックス。</param>
		/// <param name="nEndVisibleRowIndex">送り方向の最後の表示インデックス。</param>
		/// <param name="nStartInputOrder">送り方向の先頭の入力項目の順番。</param>
		/// <param name="nEndInputOrder">送り方向の最後の入力項目の順番。</param>
		/// <returns>フォーカス設定に成功した場合はtrue ; 失敗した場合は false 。 </returns>
		private bool SearchNextRowArea(int nStartVisibleRowIndex, int nEndVisibleRowIndex, int nStartInputOrder, int nEndInputOrder)
		{
			// Forward row search: visible rows increase from start to end, and orders increase
			// within each row. Unlike the backward search, no record of focused orders is kept.
			Common.InputSetting.UI.ViewControls.IInputViewControl oTargetObject = null;

			int nInputOrder = nStartInputOrder;

			SortedList<int, string> visibleInputItemObjectIDs;
			visibleInputItemObjectIDs = this.GetVisibleInputItemObjectIDs(true); // ボディ領域として取得
			if (visibleInputItemObjectIDs == null || visibleInputItemObjectIDs.Count < 1)
			{
				return false;
			}

			for (int nVisibleRowIndex = nStartVisibleRowIndex; nVisibleRowIndex <= nEndVisibleRowIndex; ++nVisibleRowIndex)
			{
				int nRowHandle;
				nRowHandle = this.grdCtrlRow.GetRowHandleByVisibleIndex(nVisibleRowIndex);
				if (MlGridView.IsDataRowHandle(nRowHandle) == false)
				{
					return false;
				}

				Common.Input.Data.InputData.RowValueItem targetRow =
					this.ViewModel.CurrentPageInfo.RowValues[this.grdCtrlRow.GetListIndexByRowHandle(nRowHandle)];
				if (targetRow == null)
				{
					continue;
				}

				foreach (int order in visibleInputItemObjectIDs.Keys.OrderBy(n => n))
				{
					if (order < nInputOrder)
					{
						continue;
					}

					string objectID = visibleInputItemObjectIDs[order];

					string targetValue = targetRow.Values[this.ViewModel.CurrentFieldInfos[objectID].FieldIndex];

					bool isMatch_Value = targetValue != null;

					if (this.ViewModel.SearchMatchCase)
					{
						isMatch_Value = isMatch_Value && (targetValue == this.ViewModel.SearchText);
					}
					else
					{
						isMatch_Value = isMatch_Value && (targetValue.IndexOf(this.ViewModel.SearchText) >= 0);
					}

					if (isMatch_Value && this.GetInputObjectControl(objectID, out oTargetObject, false))
					{
						base.Dispatcher.Invoke(new Action(() => this.SetKeyboardFocusToRowObject(oTargetObject, nVisibleRowIndex)),
							System.Windows.Threading.DispatcherPriority.Render);

						return true;
					}
					if (order >= nEndInputOrder && nVisibleRowIndex >= nEndVisibleRowIndex)
					{
						return false;
					}
				}

				// Rows after the first restart just above the highest header order. Example:
				// header orders reach 4, body orders are 5 to 8, and the search runs from row 2
				// order 7 to row 3 order 6. Row 2 checks 7 and 8, row 3 checks 5 and 6, then false
				// is returned.
				nInputOrder = TELRIVIA.MLV5.MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun() + 1;
			}

			return false;
		}

		/// <summary>
		/// 指定したフォーカス移動種別に対してフォーカス位置を移動します。
		/// </summary>
		/// <param name="eTrigger">フォーカス移動種別。
		/// 左上の項目から順にフォーカスを合わせる場合は、 EnumFocusTrigger.TabKey 。
		/// 右下の項目から逆順にフォーカスを合わせる場合は、 EnumFocusTrigger.ShiftTabKey 。</param>
		/// <returns>フォーカス移動に成功した場合は true ; 失敗した場合は false 。</returns>
		private bool MoveFocusWithKey(EnumFocusTrigger eTrigger)
		{
			// Focus moves in three steps: find source and target, move focus, then run an
			// auto-read when the field just left is the configured read trigger.
			Common.InputSetting.UI.ViewControls.IInputViewControl oSourceObject, oTargetObject;
			int nSourceRowVisibleIndex, nTargetRowVisibleIndex;

			// 移動元オブジェクトのビジュアルコントロールより
			// 移動先オブジェクトのビジュアルコントロールを取得
			if (this.GetFocusTargetObjectWithKey(eTrigger, out oSourceObject, out oTargetObject, out nSourceRowVisibleIndex, out nTargetRowVisibleIndex) == false)
			{
				return false;
			}

			// フォーカス移動
			if (MoveFocusWithKey(eTrigger, oSourceObject, oTargetObject, nSourceRowVisibleIndex, nTargetRowVisibleIndex) == false)
			{
				return false;
			}

			// ODBC auto-read takes precedence; Excel auto-read is only considered when ODBC
			// auto-read is off.
			if (TELRIVIA.MLV5.MLPrint.Manager.Input.GetOdbcSettings().IsAutoRead)
			{
				// 移動元が読み取り対象項目の場合ならデータベース読み取り実行
				string targetInputItemID = string.Empty;
				// Only HeaderInputControl and ColumnInputControl supply an ObjectID; any other
				// source leaves the ID empty, so no read starts.
				if (oSourceObject is HeaderInputControl)
				{
					targetInputItemID = (oSourceObject as HeaderInputControl).InputItem.ObjectID;
				}
				else if (oSourceObject is ColumnInputControl)
				{
					targetInputItemID = (oSourceObject as ColumnInputControl).InputItem.ObjectID;
				}
				if (!string.IsNullOrEmpty(targetInputItemID)
							 && targetInputItemID == TELRIVIA.MLV5.MLPrint.Manager.Input.GetOdbcSettings().AutoReadObjectID)
				{
					// The target and its row are stored before the read starts, so focus can be
					// restored to them after the read; the flag is set for Excel reads as well.
					this.IsReadingOdbcWithLostFocus = true;
					this.OdbcNextFocusRowVisibleIndex = nTargetRowVisibleIndex;
					this.OdbcNextFocusObject = oTargetObject;

					TELRIVIA.MLV5.MLPrint.Manager.Input.ReadOdbc();
				}
			}
			else if (TELRIVIA.MLV5.MLPrint.Manager.Input.GetExcelSettings().IsAutoRead)
			{
				// 移動元が読み取り対象項目の場合ならデータベース読み取り実行
				string targetInputItemID = string.Empty;
				if (oSourceObject is HeaderInputControl)
				{
					targetInputItemID = (oSourceObject as HeaderInputControl).InputItem.ObjectID;
				}
				else if (oSourceObject is ColumnInputControl)
				{
					targetInputItemID = (oSourceObject as ColumnInputControl).InputItem.ObjectID;
				}
				if (!string.IsNullOrEmpty(targetInputItemID)
							 && targetInputItemID == TELRIVIA.MLV5.MLPrint.Manager.Input.GetExcelSettings().AutoReadObjectID)
				{
					this.IsReadingOdbcWithLostFocus = true;
					this.OdbcNextFocusRowVisibleIndex = nTargetRowVisibleIndex;
					this.OdbcNextFocusObject = oTargetObject;

					// The method returns true once focus has moved, whether or not an auto-read
					// was started.
					TELRIVIA.MLV5.MLPrint.Manager.Input.ReadExcel(false);
				}
			}

			return true;
		}

		/// <summary>
		/// 指定したフォーカス移動種別に対して移動元のオブジェクトと移動先のオブジェクトを取得し、インスタンスを返します。
		/// </summary>
		/// <param name="eTrigger">フォーカス移動種別。</param>
		/// <param name="oSourceObject">移動元のビジュアルコントロール。</param>
		/// <param name="oTargetObject">移動先のビジュアルコントロール。</param>
		/// <param name="nSourceRowVisibleIndex"></param>
		/// <param name="nTargetRowVisibleIndex"></param>
		/// <returns>取得成功の場合は true ; 失敗の場合は false 。</returns>
		private bool GetFocusTargetObjectWithKey(EnumFocusTrigger eTrigger,
										out Common.InputSetting.UI.ViewControls.IInputViewControl oSourceObject,
										out Common.InputSetting.UI.ViewControls.IInputViewControl oTargetObject,
										out int nSourceRowVisibleIndex, out int nTargetRowVisibleIndex)
		{
			// Finds the source and target for a key. Tab, Right, Enter and Down move forward from
			// the header into the body; ShiftTab, Left, Up and ShiftEnter move backward. Any other
			// trigger returns false.
			oTargetObject = null;
			nSourceRowVisibleIndex = 0;
			nTargetRowVisibleIndex = 0;

			bool bIsInputCheck;
			bIsInputCheck = TELRIVIA.MLV5.MLPrint.Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck;

			// 現在のフォーカス対象を取得
			this.GetKeyboardFocusedObject(out oSourceObject, out nSourceRowVisibleIndex, false);

			// A null source (nothing focused) is allowed; any focused control other than the five
			// input control types throws.
			if (oSourceObject != null
				 && (oSourceObject is HeaderInputControl == false)
				 && (oSourceObject is HeaderInputEditControl == false)
				 && (oSourceObject is HeaderButtonControl == false)
				 && (oSourceObject is ColumnInputControl == false)
				 && (oSourceObject is ColumnInputEditControl == false))
			{
				throw new InvalidOperationException();
			}

			// フォーカス対象の項目から次にフォーカス対象とする項目を取得する
			Common.InputSetting.UI.ViewControls.IInputViewControl oSourceControl;

			// Action page down
			if (eTrigger == EnumFocusTrigger.TabKey
						 || eTrigger == EnumFocusTrigger.RightKey
						 || eTrigger == EnumFocusTrigger.EnterKey
						 || eTrigger == EnumFocusTrigger.DownKey)
			{
				// With no source or a header source, the search starts at input order 0 or at the
				// source's order, and falls into the body only when the header has no next item.
				bool hasSourceObject = oSourceObject != null;
				if (hasSourceObject == false
					 || (oSourceObject is HeaderInputControl)
					 || (oSourceObject is HeaderInputEditControl)
					 || (oSourceObject is HeaderButtonControl)
					)
				{
					int iStartInputOrder = 0;
					if (hasSourceObject == true)
					{
						iStartInputOrder = oSourceObject.InputObject.InputOrder;
					}

					if (eTrigger == EnumFocusTrigger.EnterKey)
					{
						// Enter pressed while the search box was the last focused element runs the
						// next search instead of moving focus.
						if ((beiSearchEdit.Editor == TELRIVIA.MLV5.MLPrint.Manager.App.LastFocusedElement)
							&& TELRIVIA.MLV5.MLPrint.Manager.Input.CanSearchNext())
						{
							TELRIVIA.MLV5.MLPrint.Manager.Input.SearchNext();
							return true;
						}
					}

					// ヘッダの次を取得
					if (GetNextFocusableHeaderObjectWithKey(eTrigger, iStartInputOrder, out oTargetObject))
					{
						return true;
					}
					else
					{
						// No later header item and no row area means there is nowhere to move.
						if (TELRIVIA.MLV5.MLPrint.Manager.Input.HasRowArea == false)
						{
							return false;
						}
					}
				}

				// ヘッダになければボディの最初を取得
				// ボディ部が無い場合は false を返す
				if ((grdCtrlRow).VisibleRowCount < 1)
				{
					return false;
				}

				if (oSourceObject is ColumnInputControl)
				{
					oSourceControl = oSourceObject as ColumnInputControl;
				}
				else if (oSourceObject is ColumnInputEditControl)
				{
					oSourceControl = oSourceObject as ColumnInputEditControl;
				}
				else
				{
					oSourceControl = null;
				}

				// Coming from the header (or from nothing), focus goes to the first focusable
				// column of visible row 0.
				if (oSourceControl == null)
				{
					// 最初を取得
					if (GetFirstFocusableColumnWithKey(out oTargetObject) == false)
					{
						return false;
					}
					nTargetRowVisibleIndex = 0;
					return true;
				}
				else
				{
					// The source row comes from the grid's focused row handle; a non-data handle
					// counts as row 0.
					if (MlGridView.IsDataRowHandle(this.grdViewRow.FocusedRowHandle) == false)
					{
						nSourceRowVisibleIndex = 0;
					}
					else
					{
						nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);
					}

					if (eTrigger != EnumFocusTrigger.DownKey)
					{
						if (GetNextFocusableColumnWithKey(eTrigger, oSourceControl, nSourceRowVisibleIndex, out oTargetObject, out nTargetRowVisibleIndex) == false)
						{
							return false;
						}
						return true;
					}
					else
					{
						// Down keeps the same column and only changes the row, so the target is
						// the source control itself with a new row index.
						if (CanMoveFocusLowerRow(eTrigger, oSourceControl, out nSourceRowVisibleIndex, out nTargetRowVisibleIndex) == false)
						{
							return false;
						}
						oTargetObject = oSourceControl;
						return true;
					}
				}
			}
			// Action page up
			else if (eTrigger == EnumFocusTrigger.ShiftTabKey
						 || eTrigger == EnumFocusTrigger.LeftKey
						 || eTrigger == EnumFocusTrigger.UpKey
						 || eTrigger == EnumFocusTrigger.ShiftEnterKey)
			{
				// A body source tries to move within the body first. When Left or ShiftTab finds
				// no earlier column, control falls through to the header search below.
				if (((oSourceObject is ColumnInputControl) || (oSourceObject is ColumnInputEditControl)))
				{
					if ((grdCtrlRow).VisibleRowCount >= 1)
					{
						if (oSourceObject is ColumnInputControl)
						{
							oSourceControl = oSourceObject as ColumnInputControl;
						}
						else if (oSourceObject is ColumnInputEditControl)
						{
							oSourceControl = oSourceObject as ColumnInputEditControl;
						}
						else
						{
							oSourceControl = null;
						}

						if (oSourceControl == null)
						{
							// 取得元がない場合はボディ部の最初を取得
							if (GetFirstFocusableColumnWithKey(out oSourceControl) == false)
							{
								return false;
							}

							nTargetRowVisibleIndex = 0;
							oTargetObject = oSourceControl;
							return true;
						}

						if (MlGridView.IsDataRowHandle(this.grdViewRow.FocusedRowHandle) == false)
						{
							nSourceRowVisibleIndex = 0;
						}
						else
						{
							nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);
						}

						if (eTrigger != EnumFocusTrigger.UpKey)
						{
							if (GetPrevFocusableColumnWithKey(eTrigger, oSourceControl, nSourceRowVisibleIndex, out oTargetObject, out nTargetRowVisibleIndex))
							{
								return true;
							}
						}
						else
						{
							// Up moves to the row above in the same column; from the top row it
							// goes to the header's first focusable item, and otherwise returns
							// false.
							if (CanMoveFocusUpperRow(eTrigger, oSourceControl, out nSourceRowVisibleIndex, out nTargetRowVisibleIndex))
							{
								oTargetObject = oSourceControl;
								return true;
							}
							else
							{
								if (GetFirstFocusableHeaderObjectWithKey(eTrigger, out oTargetObject))
								{
									return true;
								}
							}

							return false;
						}

					}
				}

				if (eTrigger == EnumFocusTrigger.ShiftEnterKey)
				{
					// ShiftEnter pressed while the search box was the last focused element runs
					// the previous search instead of moving focus.
					if ((beiSearchEdit.Editor == TELRIVIA.MLV5.MLPrint.Manager.App.LastFocusedElement)
						&& TELRIVIA.MLV5.MLPrint.Manager.Input.CanSearchPrev())
					{
						TELRIVIA.MLV5.MLPrint.Manager.Input.SearchPrev();
						return true;
					}
				}

				// ボディ表示が最終行の場合、ボディの前を取得
				int nInputOrderHeaderLast =
					TELRIVIA.MLV5.MLPrint.Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun() + 1;


				// Without a source, the header search starts one past the highest header order, so
				// the last header item is a candidate.
				if (oSourceObject != null)
				{
					nInputOrderHeaderLast = oSourceObject.InputObject.InputOrder;
				}

				if (GetPrevFocusableHeaderObjectWithKey(eTrigger, nInputOrderHeaderLast, out oTargetObject))
				{
					return true;
				}

				// Only Up may go on into the body when no earlier header item exists.
				if (eTrigger != EnumFocusTrigger.UpKey)
				{
					return false;
				}
				// ボディ部が無い場合は false を返す
				if (GetFirstFocusableColumnWithKey(out oTargetObject))
				{
					if ((grdCtrlRow).VisibleRowCount < 1)
					{
						return false;
					}
					nTargetRowVisibleIndex = 0;
					return true;
				}
			}

			return false;
		}
		#endregion
	}
}
