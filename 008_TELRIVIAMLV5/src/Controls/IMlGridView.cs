/*
 * Grid focus and selection contract; most methods return a bool, and the Get methods with out
 * parameters return a bool as well as their values.
 */
namespace TELRIVIA.MLV5.Controls;

#region using

#endregion

public interface IMlGridView
{
    bool SetGridFocus(object FocusedItem);
    bool IsEqualSelectedRowFocusedRow();
    bool IsSelectedDataRow(bool IsNullRowValid = false);

    bool GetFocusedItem(out int RowHandle, out object FocusedItem);
    bool GetSelectedItem(out object SelectedItem);
    int GetFocusedRowHandle();
    void InitializeFocus();
}
