/*
 * Static helpers for row focus and selection in a DevExpress grid view. They classify row handles,
 * fetch the focused or single selected item, check the selection state, and move focus to a given
 * item or to the first visible row. The helpers that read rows through View.Grid return false, or
 * do nothing, when Grid is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Controls
{
    public static class MlGridView
    {
        public static bool IsDataRowHandle(int RowHandle)
        {
            // Only the three lowest int values are rejected; every other handle, including other
            // negative ones, counts as a data row. Example: int.MinValue + 1 gives false and -1
            // gives true.
            if (RowHandle == int.MinValue || RowHandle == int.MinValue + 1 || RowHandle == int.MinValue + 2)
            {
                return false;
            }

            return true;
        }

        /* -------------------------------------------------- */
        public static bool SetGridFocus(GridViewBase View, object FocusedItem)
        {
            /* -------------------------------------------------- */
            // NULLチェック
            /* -------------------------------------------------- */
            if (View.Grid == null)
            {
                return false;
            }

            /* -------------------------------------------------- */
            // 型チェック
            /* -------------------------------------------------- */
            if (View.Grid.ItemsSource == null || IsGenericsIList(View.Grid.ItemsSource.GetType()) == false)
            {
                // A null ItemsSource, or one that implements no IList<T>, such as an ArrayList,
                // ends the search before any row is visited.
                return false;
            }

            System.Collections.IList ilist = (System.Collections.IList)View.Grid.ItemsSource;

            /* -------------------------------------------------- */
            // 行
            /* -------------------------------------------------- */
            for (int i = 0; i < View.Grid.VisibleRowCount; i++)
            {
                // Rows are visited in visible order, so among equal items the first visible one
                // wins. SelectRow takes the handle while MoveFocusedRow takes the visible index i.
                int RowHandle = View.Grid.GetRowHandleByVisibleIndex(i);

                Object item = View.Grid.GetRow(RowHandle);

                if (item == null)
                {
                    // A null row item matches only a null FocusedItem; a non-null item is compared
                    // using its own Equals.
                    if (FocusedItem == null)
                    {
                        View.ClearSelection();

                        View.SelectRow(RowHandle);

                        View.MoveFocusedRow(i);

                        return true;
                    }
                }
                else if (item.Equals(FocusedItem))
                {
                    View.ClearSelection();

                    View.SelectRow(RowHandle);

                    View.MoveFocusedRow(i);

                    return true;
                }
            }

            // No visible row matched, so selection and focus are left unchanged.
            return false;
        }
        /* -------------------------------------------------- */
        public static bool IsGenericsIList(Type type)
        {
            // Looks through the implemented interfaces for any closed IList<>: List<string> gives
            // true and ArrayList gives false.
            return type.GetInterfaces().Any(t =>
                t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>)
            );
        }
        /* -------------------------------------------------- */
    
        public static bool IsEqualSelectedRowFocusedRow(GridViewBase View)
        {
            int[] RowHandles;

            RowHandles = View.GetSelectedRowHandles();

            // True only when exactly one row is selected and it is also the focused row; no
            // selection or a multi-row selection gives false.
            if (RowHandles == null || RowHandles.Length != 1)
            {
                return false;
            }

            if (RowHandles[0] != View.FocusedRowHandle)
            {
                return false;
            }

            return true;
        }

        public static bool IsSelectedDataRow(GridViewBase View, bool IsNullRowValid = false)
        {
            if (View.Grid == null)
            {
                return false;
            }

            int[] RowHandles = View.GetSelectedRowHandles();

            if (RowHandles == null)
            {
                return false;
            }
            if (RowHandles.Length < 1)
            {
                return false;
            }
            // A single selected row whose item is null fails unless IsNullRowValid allows it.
            if (RowHandles.Length == 1 && View.Grid.GetRow(RowHandles[0]) == null && IsNullRowValid == false)
            {
                return false;
            }
            if (IsNullRowValid == false)
            {
                // With IsNullRowValid false, at least one selected handle must be a data handle
                // with a non-null row; with it true, any data handle is enough. Example: handles
                // int.MinValue and 3, with row 3 present, pass either way.
                IEnumerable<int> iDataRows = RowHandles.Where(nRowHandle => IsDataRowHandle(nRowHandle) && View.Grid.GetRow(nRowHandle) != null);

                if (iDataRows == null || iDataRows.Count() < 1)
                {
                    return false;
                }
            }
            else 
            {
                IEnumerable<int> iDataRows = RowHandles.Where(nRowHandle => IsDataRowHandle(nRowHandle));

                if (iDataRows == null || iDataRows.Count() < 1)
                {
                    return false;
                }
            }

            return true;
        }

        /* -------------------------------------------------- */
        
        public static bool GetFocusedItem(GridViewBase View, out int RowHandle, out Object FocusedItem)
        {
            // RowHandle is filled even when Grid is null and false is returned. A true result does
            // not guarantee that FocusedItem is non-null.
            RowHandle = View.FocusedRowHandle;

            FocusedItem = null;

            if (View.Grid == null)
            {
                return false;
            }

            FocusedItem = View.Grid.GetRow((int)RowHandle);

            return true;
        }

        /* -------------------------------------------------- */

        public static bool GetSelectedItem(GridViewBase View, out Object SelectedItem)
        {
            SelectedItem = null;

            // Succeeds only with exactly one selected row; the loop just takes that single
            // element.
            if (View.SelectedRows.Count != 1)
            {
                return false;
            }

            foreach (object oRow in View.SelectedRows)
            {
                SelectedItem = oRow;

                return true;
            }

            return false;
        }

        public static int GetFocusedRowHandle(GridViewBase View)
        {
            return View.FocusedRowHandle;
        }

        /* -------------------------------------------------- */

        public static void InitializeFocus(GridViewBase View)
        {
            // Nothing happens when a data row already has focus, when there is no grid, when more
            // than one row is selected or when no row is visible.
            if (IsDataRowHandle((int)View.FocusedRowHandle))
            {
                return;
            }

            /* -------------------------------------------------- */
            // Gridチェック
            /* -------------------------------------------------- */
            if (View.Grid == null)
            {
                return;
            }
            /* -------------------------------------------------- */
            int[] RowHandles = View.GetSelectedRowHandles();

            if (RowHandles != null && RowHandles.Count() > 1)
            {
                return;
            }

            if (View.Grid.VisibleRowCount < 1)
            {
                return;
            }

            /* -------------------------------------------------- */
            View.FocusedRowHandle = View.Grid.GetRowHandleByVisibleIndex(0);
            /* -------------------------------------------------- */
            View.SelectRow((int)View.FocusedRowHandle);

            /* -------------------------------------------------- */
            IEnumerable<GridColumn> iGridColumns = View.VisibleColumns.Where(oColumn => oColumn.AllowFocus == true);

            // The first visible row is now focused and selected. The first visible column that
            // allows focus becomes the focused column, and with none the column focus is left as
            // it was.
            if (iGridColumns == null || iGridColumns.Count() < 1)
            {
                return;
            }

            View.FocusedColumn = iGridColumns.First();
        }
    }
}
