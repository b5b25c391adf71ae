/*
 * Reads and writes the cells of the check table grid's unbound columns by answering the DevExpress
 * grid's unbound-column data event. Each grid row is expected to hold an
 * ArrayOfCheckTableDataItem. The five column groups col1 to col5 address its items at positions 0
 * to 4, and each group exposes that item's Value, Range and Condition. Reads copy the item's field
 * into the event, or null when the row or item is missing; writes put the edited cell back into
 * the same item object. A separate number column shows each row's one-based position in the
 * current visible order.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

#region - MLV5 -
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Controls;

using UIControl = TELRIVIA.MLV5.Controls;
using UIData = TELRIVIA.MLV5.Common.CheckTable.Data;
#endregion

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    /// <summary>
    /// SetCheckTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        /// <summary>
        /// The grid calls this for a cell whenever it needs a value (IsGetData) or has a value to
        /// store (IsSetData). The column name and direction pick one branch, and a column name that
        /// no branch matches leaves the event untouched. A new unbound column therefore needs both
        /// its name in the grid and a matching get/set pair here.
        /// </summary>
        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // The row is looked up by its index in the data source, not its on-screen position, so
            // sorting or filtering does not change which item array a cell reads or writes. The
            // as-cast yields null for any row object that is not an item array.
            UIData.ArrayOfCheckTableDataItem array = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as UIData.ArrayOfCheckTableDataItem;

            // The number column has no IsSetData branch, so an edit on it matches none of the
            // branches below and is dropped.
            if (e.Column.Name == "colNumber" && e.IsGetData)
            {
                if (array != null)
                {
                    // The list index is turned into a row handle and then into the zero-based
                    // visible index, hence the +1. For example, a row stored at list index 7 that
                    // the current sort shows third has visible index 2 and is numbered "3". The
                    // number follows the view and changes when rows are sorted or filtered.
                    e.Value = (this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex))+1).ToString();
                    return;
                }
                else
                {
                    // A row whose object is not an item array gets a star instead of a number.
                    e.Value = "*";
                    return;
                }
            }
            else if (e.Column.Name == "col1Value" && e.IsGetData)
            {
                if (array != null)
                {
                    // Column group col1 maps to the item at position 0; groups col2 to col5 use
                    // positions 1 to 4 in the same way.
                    int pos = 0;
                    {
                        // Checking the count before indexing keeps a row with fewer items than
                        // columns from throwing. For example, a row holding two items shows null
                        // in its col3 to col5 cells, because positions 2 to 4 fail this test.
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The stored string is passed through unchanged, so a value cleared
                            // earlier through the grid shows as an empty string rather than null.
                            e.Value = array[pos].Value;
                            return;
                        }
                    }
                }
                // A missing row, short array or null item reaches here and shows as an empty cell,
                // so the event never keeps a value left over from another cell.
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col1Value" && e.IsSetData)
            {
                // Unlike the get branches, the set branches have no fallback. When the row or item
                // is missing, the edit falls out of the method and is discarded without any error.
                if (array != null)
                {
                    int pos = 0;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The as-cast turns a non-string edit value into null, and the next
                            // line turns null into an empty string. A cleared cell therefore
                            // stores "" rather than null.
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            // This writes into the item object held by the row, so the change is
                            // seen by anything else holding that same array, with no separate
                            // commit step here.
                            array[pos].Value = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col1Range" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 0;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // Range is read the same way as Value: position check first, and null
                            // when the item is absent.
                            e.Value = array[pos].Range;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col1Range" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 0;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // Range gets the same null-to-empty substitution as Value, so both
                            // text fields hold a string after any edit made through the grid.
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Range = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col1Condition" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 0;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The grid shows the condition as the display string that the
                            // attribute helper gives for the enum value, not as the raw enum name.
                            // The matching set branch converts that text back.
                            e.Value = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), array[pos].Condition);
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col1Condition" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 0;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The edited text is mapped back to an enum value through the same
                            // display-string helper used by the get branch, then cast to the
                            // condition type. Unlike Value and Range, there is no empty-string
                            // substitute when the cell value is not a string; the null from the
                            // as-cast goes straight to the helper.
                            array[pos].Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), e.Value as string);
                            return;
                        }
                    }
                }
            }
            else if (e.Column.Name == "col2Value" && e.IsGetData)
            {
                if (array != null)
                {
                    // Position 1: the col2 branches repeat the col1 logic. A change to how one
                    // group reads or writes has to be mirrored in all five groups to keep the
                    // columns consistent.
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Value;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col2Value" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            // A row with only one item fails the count check above, so an edit to
                            // its col2 Value is lost without notice.
                            array[pos].Value = value;
                            return;
                        }
                    }
                }
            }
            else if (e.Column.Name == "col2Range" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Range;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col2Range" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Range = value;
                            return;
                        }
                    }
                }
            }
            else if (e.Column.Name == "col2Condition" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The second item's condition is converted to its display string
                            // exactly as for col1.
                            e.Value = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), array[pos].Condition);
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col2Condition" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 1;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The write-back for the second item's condition uses the same
                            // display-string lookup as col1.
                            array[pos].Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), e.Value as string);
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col3Value" && e.IsGetData)
            {
                if (array != null)
                {
                    // Position 2 for col3. A row needs at least three items before these cells
                    // show or accept anything.
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Value;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col3Value" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            // The col3 Value write stores an empty string for a cleared or
                            // non-string edit, as the other groups do.
                            array[pos].Value = value;
                            return;
                        }
                    }
                }
            }
            else if (e.Column.Name == "col3Range" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Range;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col3Range" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Range = value;
                            return;
                        }
                    }
                }
            }
            else if (e.Column.Name == "col3Condition" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // The third item's condition is shown through the same enum
                            // display-string lookup.
                            e.Value = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), array[pos].Condition);
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col3Condition" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 2;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            array[pos].Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), e.Value as string);
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col4Value" && e.IsGetData)
            {
                if (array != null)
                {
                    // Position 3 for col4. A row needs at least four items before these cells show
                    // or accept anything.
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Value;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col4Value" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Value = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col4Range" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Range;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col4Range" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            // The col4 Range write applies the same null-to-empty rule as every
                            // other Range write.
                            array[pos].Range = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col4Condition" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), array[pos].Condition);
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col4Condition" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 3;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            array[pos].Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), e.Value as string);
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col5Value" && e.IsGetData)
            {
                if (array != null)
                {
                    // Position 4 for col5, the last item this grid can display. Items beyond the
                    // fifth in a row have no column here and are neither shown nor changed by this
                    // handler.
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Value;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col5Value" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Value = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col5Range" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            e.Value = array[pos].Range;
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col5Range" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            string value = e.Value as string;
                            if (value == null) value = string.Empty;
                            array[pos].Range = value;
                            return;
                        }
                    }
                }
            }

            else if (e.Column.Name == "col5Condition" && e.IsGetData)
            {
                if (array != null)
                {
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // A fifth-item condition with no matching display string shows
                            // whatever the helper returns for it.
                            e.Value = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), array[pos].Condition);
                            return;
                        }
                    }
                }
                e.Value = null;
                return;
            }
            else if (e.Column.Name == "col5Condition" && e.IsSetData)
            {
                if (array != null)
                {
                    int pos = 4;
                    {
                        if (array.Count > pos && array[pos] != null)
                        {
                            // This is the last branch. After it, an unmatched column, or a set
                            // aimed at a missing item, returns without changing the event or the
                            // row data.
                            array[pos].Condition = (EnumCheckTableCondition)DisplayStringAttributeCheckTable.GetEnumValue(typeof(EnumCheckTableCondition), e.Value as string);
                            return;
                        }
                    }
                }
            }
        }
    }
}
