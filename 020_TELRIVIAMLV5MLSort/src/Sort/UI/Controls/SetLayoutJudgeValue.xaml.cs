/*
 * Edits a grid of layout judge values. Each row names a layout file and holds five value, range
 * and condition slots that match the five judge items of the LayoutJudgeInfo in DataContext. The
 * grid cells are unbound, so dxgGrid_CustomUnboundColumnData copies values between cells and
 * MyData.JudgeValues in both directions. The hosting SetJudge window calls the public command
 * methods; insert, cut, paste and delete record the affected rows with
 * ParentWindow.BackupDataRowItem before calling Commit. A null entry at the end of JudgeValues
 * serves as the new-row line; it is added on load, after delete and after sort, and removed before
 * sorting and by OKCommand.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.Sort.UI.Dialog;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    public partial class SetLayoutJudgeValue : LingualUserControl
    {
        #region 定数

        /// <summary>
        /// Resource keys for the warning and error texts that GetString resolves for the message
        /// boxes shown by the row commands and the search.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_OverMaxRecord = "MessageBoxText.W_OverMaxRecord";
                    public const string E_SetClipboard = "MessageBoxText.E_SetClipboard";
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }
            }
        }

        #endregion 定数

        #region フィールド

        /// <summary>
        /// Whether layout names show as full paths. It starts false, matching the list built in the
        /// constructor, and is flipped by ShowChangeCommandExecuted, which pushes the new value
        /// into every LayoutString in LayoutNameItems.
        /// </summary>
        private bool m_bIsFilePathDisplay;
        /// <summary>
        /// Set true only at the end of the Loaded handler. Until then grdView_CellValueChanged
        /// returns at once, so values written while the control is being filled create no backup
        /// entries and no Commit.
        /// </summary>
        private bool m_bInitialLoad;
        /// <summary>
        /// Copy of the row as it was when an editor opened on the focused cell.
        /// grdView_CellValueChanged hands it to BackupDataRowItem as the before-state of an Edit.
        /// It is null when the edited row is the null new-row line, and that case is recorded as an
        /// Add.
        /// </summary>
        private LayoutJudgeValue m_oEditObject;

        #endregion フィールド

        #region 依存関係プロパティ

        /// <summary>
        /// Registered as dependency properties so that bindings on the control see changes. Each
        /// has a private setter and is only written from code in this class.
        /// </summary>
        public static readonly DependencyProperty LayoutNameItemsProperty = DependencyProperty.Register("LayoutNameItems", typeof(List<LayoutString>), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        /// <summary>
        /// Judge slots 1 to 5 each get six properties: value enabled, upper header text, lower
        /// header text, maximum length, range enabled and range focusable. The defaults of false,
        /// null and 0 leave a slot disabled and without header text until Loaded or Update fills it
        /// in through the Set… helpers.
        /// </summary>
        public static readonly DependencyProperty IsEnableValue1Property = DependencyProperty.Register("IsEnableValue1", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty TxtUpperValue1Property = DependencyProperty.Register("TxtUpperValue1", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty TxtLowerValue1Property = DependencyProperty.Register("TxtLowerValue1", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty MaxLength1Property = DependencyProperty.Register("MaxLength1", typeof(int), typeof(SetLayoutJudgeValue), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEnableRange1Property = DependencyProperty.Register("IsEnableRange1", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowFocus1Property = DependencyProperty.Register("AllowFocus1", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnableValue2Property = DependencyProperty.Register("IsEnableValue2", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty TxtUpperValue2Property = DependencyProperty.Register("TxtUpperValue2", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty TxtLowerValue2Property = DependencyProperty.Register("TxtLowerValue2", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty MaxLength2Property = DependencyProperty.Register("MaxLength2", typeof(int), typeof(SetLayoutJudgeValue), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEnableRange2Property = DependencyProperty.Register("IsEnableRange2", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowFocus2Property = DependencyProperty.Register("AllowFocus2", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnableValue3Property = DependencyProperty.Register("IsEnableValue3", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty TxtUpperValue3Property = DependencyProperty.Register("TxtUpperValue3", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty TxtLowerValue3Property = DependencyProperty.Register("TxtLowerValue3", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty MaxLength3Property = DependencyProperty.Register("MaxLength3", typeof(int), typeof(SetLayoutJudgeValue), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEnableRange3Property = DependencyProperty.Register("IsEnableRange3", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowFocus3Property = DependencyProperty.Register("AllowFocus3", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnableValue4Property = DependencyProperty.Register("IsEnableValue4", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty TxtUpperValue4Property = DependencyProperty.Register("TxtUpperValue4", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty TxtLowerValue4Property = DependencyProperty.Register("TxtLowerValue4", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty MaxLength4Property = DependencyProperty.Register("MaxLength4", typeof(int), typeof(SetLayoutJudgeValue), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEnableRange4Property = DependencyProperty.Register("IsEnableRange4", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowFocus4Property = DependencyProperty.Register("AllowFocus4", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty IsEnableValue5Property = DependencyProperty.Register("IsEnableValue5", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty TxtUpperValue5Property = DependencyProperty.Register("TxtUpperValue5", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty TxtLowerValue5Property = DependencyProperty.Register("TxtLowerValue5", typeof(string), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));
        public static readonly DependencyProperty MaxLength5Property = DependencyProperty.Register("MaxLength5", typeof(int), typeof(SetLayoutJudgeValue), new PropertyMetadata(0));
        public static readonly DependencyProperty IsEnableRange5Property = DependencyProperty.Register("IsEnableRange5", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowFocus5Property = DependencyProperty.Register("AllowFocus5", typeof(bool), typeof(SetLayoutJudgeValue), new PropertyMetadata(false));
        /// <summary>
        /// Display strings for EnumCondition. The unbound cell code treats a string's position in
        /// this list as the numeric enum value: reading shows ConditionItems[(int)condition], and
        /// writing maps the picked string back through IndexOf.
        /// </summary>
        public static readonly DependencyProperty ConditionItemsProperty = DependencyProperty.Register("ConditionItems", typeof(List<string>), typeof(SetLayoutJudgeValue), new PropertyMetadata(null));

        #endregion 依存関係プロパティ

        #region プロパティ

        public string Title { get; set; }

        public List<LayoutString> LayoutNameItems
        {
            get { return (List<LayoutString>)GetValue(LayoutNameItemsProperty); }
            private set { SetValue(LayoutNameItemsProperty, value); }
        }

        public List<string> ConditionItems
        {
            get { return (List<string>)GetValue(ConditionItemsProperty); }
            private set { SetValue(ConditionItemsProperty, value); }
        }

        /// <summary>
        /// Returns DataContext as a LayoutJudgeInfo. When DataContext is null, each call builds a
        /// new empty LayoutJudgeInfo, so nothing written through it is kept between calls. A
        /// DataContext of any other type gives null from the as-cast.
        /// </summary>
        public LayoutJudgeInfo MyData
        {
            get
            {
                if (DataContext == null)
                    return new LayoutJudgeInfo();
                else
                    return (this.DataContext as LayoutJudgeInfo);
            }
        }

        /// <summary>
        /// Wrappers for the slot 1 dependency properties; slots 2 to 5 below repeat the same
        /// pattern with their own registered properties.
        /// </summary>
        public bool IsEnableValue1
        {
            get { return (bool)GetValue(IsEnableValue1Property); }
            private set { SetValue(IsEnableValue1Property, value); }
        }
        public string TxtUpperValue1
        {
            get { return (string)GetValue(TxtUpperValue1Property); }
            private set { SetValue(TxtUpperValue1Property, value); }
        }
        public string TxtLowerValue1
        {
            get { return (string)GetValue(TxtLowerValue1Property); }
            private set { SetValue(TxtLowerValue1Property, value); }
        }
        public int MaxLength1
        {
            get { return (int)GetValue(MaxLength1Property); }
            private set { SetValue(MaxLength1Property, value); }
        }
        public bool IsEnableRange1
        {
            get { return (bool)GetValue(IsEnableRange1Property); }
            private set { SetValue(IsEnableRange1Property, value); }
        }
        public bool AllowFocus1
        {
            get { return (bool)GetValue(AllowFocus1Property); }
            private set { SetValue(AllowFocus1Property, value); }

        }

        public bool IsEnableValue2
        {
            get { return (bool)GetValue(IsEnableValue2Property); }
            private set { SetValue(IsEnableValue2Property, value); }
        }
        public string TxtUpperValue2
        {
            get { return (string)GetValue(TxtUpperValue2Property); }
            private set { SetValue(TxtUpperValue2Property, value); }
        }
        public string TxtLowerValue2
        {
            get { return (string)GetValue(TxtLowerValue2Property); }
            private set { SetValue(TxtLowerValue2Property, value); }
        }
        public int MaxLength2
        {
            get { return (int)GetValue(MaxLength2Property); }
            private set { SetValue(MaxLength2Property, value); }
        }
        public bool IsEnableRange2
        {
            get { return (bool)GetValue(IsEnableRange2Property); }
            private set { SetValue(IsEnableRange2Property, value); }
        }
        public bool AllowFocus2
        {
            get { return (bool)GetValue(AllowFocus2Property); }
            private set { SetValue(AllowFocus2Property, value); }
        }

        public bool IsEnableValue3
        {
            get { return (bool)GetValue(IsEnableValue3Property); }
            private set { SetValue(IsEnableValue3Property, value); }
        }
        public string TxtUpperValue3
        {
            get { return (string)GetValue(TxtUpperValue3Property); }
            private set { SetValue(TxtUpperValue3Property, value); }
        }
        public string TxtLowerValue3
        {
            get { return (string)GetValue(TxtLowerValue3Property); }
            private set { SetValue(TxtLowerValue3Property, value); }
        }
        public int MaxLength3
        {
            get { return (int)GetValue(MaxLength3Property); }
            private set { SetValue(MaxLength3Property, value); }
        }
        public bool IsEnableRange3
        {
            get { return (bool)GetValue(IsEnableRange3Property); }
            private set { SetValue(IsEnableRange3Property, value); }
        }
        public bool AllowFocus3
        {
            get { return (bool)GetValue(AllowFocus3Property); }
            private set { SetValue(AllowFocus3Property, value); }
        }

        public bool IsEnableValue4
        {
            get { return (bool)GetValue(IsEnableValue4Property); }
            private set { SetValue(IsEnableValue4Property, value); }
        }
        public string TxtUpperValue4
        {
            get { return (string)GetValue(TxtUpperValue4Property); }
            private set { SetValue(TxtUpperValue4Property, value); }
        }
        public string TxtLowerValue4
        {
            get { return (string)GetValue(TxtLowerValue4Property); }
            private set { SetValue(TxtLowerValue4Property, value); }
        }
        public int MaxLength4
        {
            get { return (int)GetValue(MaxLength4Property); }
            private set { SetValue(MaxLength4Property, value); }
        }
        public bool IsEnableRange4
        {
            get { return (bool)GetValue(IsEnableRange4Property); }
            private set { SetValue(IsEnableRange4Property, value); }
        }
        public bool AllowFocus4
        {
            get { return (bool)GetValue(AllowFocus4Property); }
            private set { SetValue(AllowFocus4Property, value); }
        }

        public bool IsEnableValue5
        {
            get { return (bool)GetValue(IsEnableValue5Property); }
            private set { SetValue(IsEnableValue5Property, value); }
        }

        public string TxtUpperValue5
        {
            get { return (string)GetValue(TxtUpperValue5Property); }
            private set { SetValue(TxtUpperValue5Property, value); }
        }

        public string TxtLowerValue5
        {
            get { return (string)GetValue(TxtLowerValue5Property); }
            private set { SetValue(TxtLowerValue5Property, value); }
        }

        public int MaxLength5
        {
            get { return (int)GetValue(MaxLength5Property); }
            private set { SetValue(MaxLength5Property, value); }
        }

        public bool IsEnableRange5
        {
            get { return (bool)GetValue(IsEnableRange5Property); }
            private set { SetValue(IsEnableRange5Property, value); }
        }
        public bool AllowFocus5
        {
            get { return (bool)GetValue(AllowFocus5Property); }
            private set { SetValue(AllowFocus5Property, value); }
        }

        /// <summary>
        /// Looks up the hosting window on every access and returns null unless it is a SetJudge.
        /// The row commands call BackupDataRowItem and Commit on it without a null check, so they
        /// need the control to sit inside a SetJudge window.
        /// </summary>
        private SetJudge ParentWindow
        {
            get
            {
                Window oWindow = Window.GetWindow(this);
                if (oWindow is SetJudge)
                    return oWindow as SetJudge;
                else
                    return null;
            }
        }

        #endregion プロパティ

        #region ラインデータコマンド処理

        /// <summary>
        /// Adds one blank LayoutJudgeValue at the focused row's position, which pushes the focused
        /// row and those below it down by one. The order is: limit check, backup, insert, Commit,
        /// then focus the new row.
        /// </summary>
        public void InsertCommandExecuted()
        {
            Cursor oCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                // Ends any cell edit in progress so the editor no longer holds a value for a row
                // whose position is about to change.
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                // The count includes the null new-row line when it is present. With a maximum of
                // 100 and 99 real rows plus the null line, Count is 100, 101 > 100, and the
                // warning shows with no insert.
                if (MyData.JudgeValues.Count + 1 > Manager.Sort.MaxLayoutJudgeValueCount)
                {
                    //上限件数を超える場合はエラー
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_OverMaxRecord", Manager.Sort.MaxLayoutJudgeValueCount));
                    return;
                }

                int nFocusedRowIndex;
                object oFocusedRow;
                LayoutJudgeValue oSelectRow = null;

                // BeginDataUpdate and EndDataUpdate hold off grid refreshes while the list
                // changes, so the grid redraws once after the insert.
                dxgGrid.BeginDataUpdate();
                // When GetFocusedItem reports no focused item, no row is inserted, but Commit and
                // the refocus below still run with the returned index.
                if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow))
                {
                    // A negative focus index is raised to 0, so the new row goes to the top: -1
                    // becomes 0 and the insert lands before every existing row.
                    if (nFocusedRowIndex < 0)
                        nFocusedRowIndex = 0;

                    oSelectRow = new LayoutJudgeValue(true);

                    // The new row is backed up as an Add with the index it is about to take,
                    // before the list changes.
                    ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Add
                                                    , nFocusedRowIndex, oSelectRow);

                    MyData.JudgeValues.Insert(nFocusedRowIndex, oSelectRow);
                }
                dxgGrid.EndDataUpdate();

                // JudgeValueOnly is the operation type passed after every row change in this
                // class; grid sorting commits with SortJudgeValue instead.
                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);

                // After Insert, the index that was focused now holds the new row. With focus on
                // row 3, the blank row takes index 3, the old row 3 moves to 4, and focus goes to
                // the blank row.
                LayoutJudgeValue oFocusingRow = MyData.JudgeValues[nFocusedRowIndex];
                dxgGrid.Focus();
                grdView.ClearSelection();
                grdView.SetGridFocus(oFocusingRow);
            }
            finally
            {
                Cursor = oCursor;
            }
        }

        /// <summary>
        /// An empty grid always allows insert, so the first row can be added. Otherwise the grid
        /// view's check that the selection and the focused row agree must pass, and a focused item
        /// must exist.
        /// </summary>
        public bool InsertCommandCanExecute()
        {
            //データ件数が0件の場合は常に○
            if (dxgGrid.VisibleRowCount == 0)
            {
                return true;
            }

            // When this check fails, insert is refused before the focused item is even read.
            if (!grdView.IsEqualSelectedRowFocusedRow())
            {
                return false;
            }

            int nFocusedRowIndex;
            object oFocusedRow;
            if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the selected rows that have a file name and places them on the clipboard. It
        /// works out the focus target before removing anything, records a Remove for each row
        /// bottom-up, removes the rows, fills the clipboard, moves focus, and commits last.
        /// </summary>
        public void CutCommandExecuted()
        {
            Cursor oCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                LayoutJudgeValue focusAfterRow = null;
                ArrayOfLayoutJudgValue oArray = new ArrayOfLayoutJudgValue();

                // Null entries and rows with an empty FileName are skipped, so the new-row line
                // and blank rows are neither removed nor cut.
                foreach (LayoutJudgeValue oRow in grdView.SelectedRows)
                {
                    if (oRow != null && !LibString.IsEmpty(oRow.FileName))
                    {
                        oArray.Add(oRow);
                    }
                }

                // With nothing to cut, the method returns before any backup, removal, clipboard
                // change or Commit.
                if (oArray.Count == 0)
                {
                    return;
                }

                int nFocusedRowIndex;
                object oFocusedRow;
                // Scans from the focused row downward for the first row not being cut. With rows
                // A, B, C, D, focus on B and B and C selected: i=1 is B (cut), i=2 is C (cut), i=3
                // is D, so focus goes to D. GetRow(i) reads grid row handle i, so this pairs grid
                // order with list order.
                if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow))
                {
                    //カレント行以降の行データを走査し、除去対象以外の一番目の行データを反転後のフォーカス行データに設定する。
                    for (int i = nFocusedRowIndex; i < MyData.JudgeValues.Count; i++)
                    {
                        LayoutJudgeValue oItem = dxgGrid.GetRow(i) as LayoutJudgeValue;
                        if (!oArray.Contains(oItem))
                        {
                            focusAfterRow = oItem;
                            break;
                        }
                    }
                }

                // Recording from the bottom keeps every recorded index valid if the removals are
                // applied in recorded order, because removing a later row never shifts an earlier
                // one. Each index comes from the list before anything is removed.
                foreach (LayoutJudgeValue oItem in MyData.JudgeValues.Reverse())
                {
                    if (oArray.Contains(oItem))
                    {
                        int nIndex = MyData.JudgeValues.IndexOf(oItem);
                        ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Remove
                                                      , nIndex, oItem);
                    }
                }

                // Rows are removed by reference inside one data update. The null line is not in
                // oArray, so it stays in the list.
                dxgGrid.BeginDataUpdate();
                foreach (LayoutJudgeValue item in oArray)
                {
                    MyData.JudgeValues.Remove(item);
                }
                dxgGrid.EndDataUpdate();


                // The ArrayOfLayoutJudgValue object goes on the clipboard under its own type, and
                // PasteCommandExecuted looks for exactly that type. The second argument asks that
                // the data outlive the application.
                Clipboard.SetDataObject(oArray, true);

                // When no unselected row follows the focus, focus goes to the last list entry.
                // That entry can be the null new-row line.
                if (MyData.JudgeValues.Count > 0 && focusAfterRow == null)
                {
                    //未設定の場合最終行を再設定する
                    focusAfterRow = MyData.JudgeValues[MyData.JudgeValues.Count - 1];
                }

                dxgGrid.Focus();
                grdView.ClearSelection();
                grdView.SetGridFocus(focusAfterRow);

                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);
            }
            catch (Exception ex)
            {
                // Any exception in the sequence, including from the clipboard, is reported through
                // HandleException with the clipboard error key.
                HandleException("MessageBoxText.E_SetClipboard", ex, true);

            }
            finally
            {
                Cursor = oCursor;
            }
        }

        /// <summary>
        /// Only the focused row is checked: it must exist, have a non-negative index, be a
        /// LayoutJudgeValue and have a file name. The null new-row line fails the as-cast, so
        /// focusing it disables cut.
        /// </summary>
        public bool CutCommandCanExecute()
        {
            if (this.grdView.Grid.VisibleRowCount <= 0)
            {
                return false;
            }

            int nFocusedRowIndex;
            object oFocusedRow;
            // Both conditions are needed: GetFocusedItem must succeed and the index must not be
            // negative.
            if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow) && nFocusedRowIndex >= 0)
            {
                LayoutJudgeValue oValue = oFocusedRow as LayoutJudgeValue;
                if (oValue != null && !LibString.IsEmpty(oValue.FileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the selected rows that have a file name to the clipboard without changing the
        /// list. It records no backup and makes no Commit. An empty result leaves the clipboard as
        /// it was.
        /// </summary>
        public void CopyCommandExecuted()
        {
            Cursor oCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                ArrayOfLayoutJudgValue oArray = new ArrayOfLayoutJudgValue();
                foreach (LayoutJudgeValue oRow in grdView.SelectedRows)
                {
                    if (oRow != null && !LibString.IsEmpty(oRow.FileName))
                    {
                        oArray.Add(oRow);
                    }
                }
                // The clipboard is only replaced when at least one row qualified, so copying a
                // selection of blank rows keeps the earlier clipboard content.
                if (oArray.Count > 0)
                    Clipboard.SetDataObject(oArray, true);
            }
            catch (Exception ex)
            {
                HandleException("MessageBoxText.E_SetClipboard", ex, true);
            }
            finally
            {
                Cursor = oCursor;
            }
        }

        /// <summary>
        /// Uses the same test as CutCommandCanExecute: a focused, non-null row with a file name.
        /// </summary>
        public bool CopyCommandCanExecute()
        {
            if (this.grdView.Grid.VisibleRowCount <= 0)
            {
                return false;
            }

            int nFocusedRowIndex;
            object oFocusedRow;
            if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow) && nFocusedRowIndex >= 0)
            {
                LayoutJudgeValue oValue = oFocusedRow as LayoutJudgeValue;
                if (oValue != null && !LibString.IsEmpty(oValue.FileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inserts the clipboard's ArrayOfLayoutJudgValue rows in their clipboard order, just after
        /// the focused row or just above the new-row line when nothing is focused. Each insert is
        /// recorded as an Add with its target index, the grid is refreshed and focused, and Commit
        /// runs last.
        /// </summary>
        public void PasteCommandExecuted()
        {
            Cursor oCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                // Each of the next three checks ends the paste quietly when the clipboard has no
                // data of the expected type.
                IDataObject oDataObject = Clipboard.GetDataObject();
                if (oDataObject == null)
                {
                    return;
                }

                if (!oDataObject.GetDataPresent(typeof(ArrayOfLayoutJudgValue)))
                {
                    return;
                }

                ArrayOfLayoutJudgValue oArray = oDataObject.GetData(typeof(ArrayOfLayoutJudgValue)) as ArrayOfLayoutJudgValue;
                if (oArray == null)
                {
                    return;
                }

                // A paste is all or nothing. With a maximum of 100, 98 entries in the list and 3
                // rows on the clipboard, 101 > 100, so the warning shows and nothing is inserted.
                if (MyData.JudgeValues.Count + oArray.Count > Manager.Sort.MaxLayoutJudgeValueCount)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_OverMaxRecord", Manager.Sort.MaxLayoutJudgeValueCount));
                    return;
                }

                // By default focus goes to the last pasted row.
                LayoutJudgeValue oSelectRow = oArray[oArray.Count - 1];

                // With no focused row and room left after the paste, the focus target is cleared.
                // Example: maximum 100, Count 50, pasting 3 gives 52 < 100, so SetGridFocus
                // receives null.
                if (grdView.FocusedRow == null
                    && MyData.JudgeValues.Count + oArray.Count - 1 < Manager.Sort.MaxLayoutJudgeValueCount)
                {
                    oSelectRow = null;
                }

                dxgGrid.BeginDataUpdate();
                // With no focused row, IndexOf(null) finds the new-row line, so the pasted rows go
                // in just above it. With a focused row, the increment below places them after it:
                // focus at index 2 puts three rows at 3, 4 and 5.
                int nFocusedRowIndex = MyData.JudgeValues.IndexOf(grdView.FocusedRow as LayoutJudgeValue);
                if (grdView.FocusedRow != null)
                {
                    //未選択でない場合貼付ける
                    nFocusedRowIndex++;
                }
                // Advancing the index after each insert keeps the clipboard order. Each backup
                // records the position the row takes at that moment.
                foreach (LayoutJudgeValue item in oArray)
                {
                    ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Add
                                                    , nFocusedRowIndex, item);
                    MyData.JudgeValues.Insert(nFocusedRowIndex, item);

                    nFocusedRowIndex++;
                }
                dxgGrid.EndDataUpdate();
                // RefreshData after EndDataUpdate makes the grid read the unbound cells of the new
                // rows again.
                dxgGrid.RefreshData();
                grdView.ClearSelection();
                grdView.SetGridFocus(oSelectRow);

                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);
            }
            finally
            {
                Cursor = oCursor;
            }
        }

        /// <summary>
        /// Paste needs the selection-focus check to pass and clipboard data of the
        /// ArrayOfLayoutJudgValue type. Clipboard calls can throw while another process holds the
        /// clipboard, so any exception is handled without a message and gives false.
        /// </summary>
        public bool PasteCommandCanExecute()
        {
            try
            {
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return false;
                }

                IDataObject oDataObject = Clipboard.GetDataObject();
                if (oDataObject == null)
                {
                    return false;
                }

                // Only the presence of the type is checked here; the row limit is checked when the
                // paste runs.
                return oDataObject.GetDataPresent(typeof(ArrayOfLayoutJudgValue));
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Works like CutCommandExecuted but leaves the clipboard untouched. It also removes rows
        /// without a file name and adds the new-row line again before the grid refreshes.
        /// </summary>
        public void DeleteCommandExecuted()
        {
            Cursor oCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                LayoutJudgeValue focusAfterRow = null;
                ArrayOfLayoutJudgValue oArray = new ArrayOfLayoutJudgValue();

                // Unlike cut and copy, rows with an empty FileName are included, so blank rows can
                // be deleted. Only null entries are skipped.
                foreach (LayoutJudgeValue oRow in grdView.SelectedRows)
                {
                    if (oRow != null)
                    {
                        oArray.Add(oRow);
                    }
                }

                int nFocusedRowIndex;
                object oFocusedRow;
                // Same focus-target scan as in cut: the first row at or below the focus that is
                // not being deleted.
                if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow))
                {
                    //カレント行以降の行データを走査し、除去対象以外の一番目の行データを反転後のフォーカス行データに設定する。
                    for (int i = nFocusedRowIndex; i < MyData.JudgeValues.Count; i++)
                    {
                        LayoutJudgeValue oItem = dxgGrid.GetRow(i) as LayoutJudgeValue;
                        if (!oArray.Contains(oItem))
                        {
                            focusAfterRow = oItem;
                            break;
                        }
                    }
                }

                // Removals are recorded bottom-up with indexes taken from the unchanged list, as
                // in cut.
                foreach (LayoutJudgeValue item in MyData.JudgeValues.Reverse())
                {
                    if (oArray.Contains(item))
                    {
                        int nIndex = MyData.JudgeValues.IndexOf(item);
                        ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Remove
                                                      , nIndex, item);
                    }
                }

                dxgGrid.BeginDataUpdate();
                foreach (LayoutJudgeValue item in oArray)
                {
                    MyData.JudgeValues.Remove(item);
                }
                // Runs inside the same data update. The null line was never in oArray, so this
                // only adds one when none is present and the 9999-entry cap is not reached.
                AddNullRowToJudgeValueData();
                dxgGrid.EndDataUpdate();

                if (MyData.JudgeValues.Count > 0 && focusAfterRow == null)
                {
                    //未設定の場合最終行を再設定する
                    focusAfterRow = MyData.JudgeValues[MyData.JudgeValues.Count - 1];
                }

                dxgGrid.Focus();
                grdView.ClearSelection();
                grdView.SetGridFocus(focusAfterRow);

                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);
            }
            catch (Exception ex)
            {
                HandleException("Message.E_SetClipboard", ex, true);
            }
            finally
            {
                Cursor = oCursor;
            }
        }

        /// <summary>
        /// Reports the number of selected rows through nRowCount and allows delete whenever at
        /// least one row is selected. Unlike cut and copy, it does not look at the focused row or
        /// at file names.
        /// </summary>
        public bool DeleteCommandCanExecute(out int nRowCount)
        {
            nRowCount = grdView.SelectedRows.Count;
            if (nRowCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches backward for the first cell containing the word. If the focus is not in the
        /// first column, it first steps one cell left. Pass one runs from the base row up to row 0;
        /// on the base row it starts at the start column and moves left. Pass two wraps from the
        /// last row up to the base row and ends on the base row at the column before the start
        /// column. The warning appears only when both passes fail.
        /// </summary>
        public void SearchPrevCommandExecuted(string sSearchWord)
        {
            Cursor oCursorBefore = Cursor;
            try
            {
                Cursor = Cursors.Wait;

                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();

                // 指定した文字列を含む以下の範囲内の行を逆順検索し、指定した文字を含むセルを見つける。
                // ① 指定した文字列を含む左以外の項目なら、同一行の左側の項目
                // ② カレント行以前の全ての行
                // ③ 指定した文字列を含む列データに到達した場合でも、同一行のカレント項目より左の部分はまだ検索していないので再度検索

                int nFindBaseRowIndex = 0;
                // The search base is the focused row handle when it is positive; handles of 0 or
                // below start at row 0.
                int nStartColumnIndex = 0;

                if (grdView.FocusedRowHandle > 0)
                {
                    nFindBaseRowIndex = grdView.FocusedRowHandle;
                }

                // MovePrevCell moves the real grid focus before the search, so a failed search
                // leaves focus one cell to the left. With focus on column 3, the search starts at
                // column 2.
                if (grdView.FocusedColumn.VisibleIndex > 0)
                {
                    grdView.MovePrevCell();
                    nStartColumnIndex = grdView.FocusedColumn.VisibleIndex;
                }


                // Pass one: rows from the base row down to index 0, columns from the start column
                // to 0. Pass two below runs from the last visible row to the base row, with its
                // end column one left of the start. Example: base row 5, start column 2: pass one
                // checks row 5 columns 2..0, then rows 4..0; pass two checks rows last..6, then
                // row 5 from the right down to column 1.
                if (SearchDescendingRowData(nFindBaseRowIndex, 0, nStartColumnIndex, 0, sSearchWord))
                {
                    return;
                }

                // ② カレント行以下の全ての行
                if (SearchDescendingRowData(dxgGrid.VisibleRowCount - 1, nFindBaseRowIndex, grdView.VisibleColumns.Count - 1, nStartColumnIndex - 1, sSearchWord))
                {
                    return;
                }

                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"));
            }
            finally
            {
                Cursor = oCursorBefore;
            }
        }

        /// <summary>
        /// Searches forward for the first cell containing the word, mirroring
        /// SearchPrevCommandExecuted. Pass one runs from the base row to the last row, starting on
        /// the base row at the start column. Pass two wraps from row 0 to the base row and stops on
        /// the base row one column before the start column. BeginInit is paired with EndInit in the
        /// finally block, so the grid is released on every return path.
        /// </summary>
        public void SearchNextCommandExecuted(string sSearchWord)
        {
            Cursor oCursorBefore = Cursor;
            try
            {
                Cursor = Cursors.Wait;
                if (grdView.ActiveEditor != null)
                    grdView.CloseEditor();

                Focus();
                dxgGrid.BeginInit();

                // 指定した文字列を含む以下の範囲内の行を順検索し、指定したセル範囲を検索後、カレント行以前の行の左側から指定したセル範囲を再度検索し、指定した文字を含むセルを見つける。
                // ① カレント行
                // ② 指定した文字列を含む左以外の項目なら、同一行の右側の項目
                // ③ カレント行以下の全ての行
                // ④ 指定した文字列を含む列データに到達した場合でも、同一行のカレント項目より左の部分はまだ検索していないので再度検索

                int nFindBaseRowIndex = 0;
                int nStartColumnIndex = 0;

                if (grdView.FocusedRowHandle > 0)
                {
                    nFindBaseRowIndex = grdView.FocusedRowHandle;
                }

                // MoveNextCell moves the grid focus one cell right before searching, so the cell
                // that was focused is not matched first.
                if (grdView.FocusedColumn.VisibleIndex > 0)
                {
                    grdView.MoveNextCell();
                    nStartColumnIndex = grdView.FocusedColumn.VisibleIndex;
                }

                // ① カレント行
                if (SearchAscendingRowData(nFindBaseRowIndex, dxgGrid.VisibleRowCount - 1, nStartColumnIndex, grdView.VisibleColumns.Count - 1, sSearchWord))
                {
                    // Pass one above covered the base row up to the last visible row, columns from
                    // the start column to the last one. Pass two below covers rows 0 to the base
                    // row, ending at column start-1. Example: 10 rows, base row 4, start column 3:
                    // pass one checks row 4 from column 3, then rows 5..9; pass two checks rows
                    // 0..3, then row 4 up to column 2.
                    return;
                }

                // ④ 列要素の左側
                if (SearchAscendingRowData(0, nFindBaseRowIndex, 0, nStartColumnIndex - 1, sSearchWord))
                {
                    return;
                }

                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SearchNotFound"));
            }
            finally
            {
                dxgGrid.EndInit();
                Cursor = oCursorBefore;
            }
        }

        /// <summary>
        /// Toggles between file-path display and plain name display for the layout column. The
        /// LayoutString objects change in place, so the grid needs an explicit refresh to show them
        /// again.
        /// </summary>
        public void ShowChangeCommandExecuted()
        {
            if (m_bIsFilePathDisplay)
            {
                m_bIsFilePathDisplay = false;
            }
            else
            {
                m_bIsFilePathDisplay = true;
            }

            ChangeDisplayLayoutNameList(m_bIsFilePathDisplay);
            UpdateDisplay();
        }

        /// <summary>
        /// The toggle is always allowed.
        /// </summary>
        public bool ShowChangeCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Moves each row's value slot from one zero-based position to another, so the stored
        /// values follow a judge item that was moved to a new position. Then it refreshes the range
        /// enabling and both header lines for the two judge numbers involved. Example: from 0 to 2
        /// moves every row's Values[0] to index 2 and refreshes judge numbers 1 and 3.
        /// </summary>
        public void MoveJudgeItemCommandExecuted(int nMoveFromIndex, int nMoveToIndex)
        {
            try
            {
                dxgGrid.BeginInit();
                dxgGrid.BeginDataUpdate();
                foreach (var item in MyData.JudgeValues)
                {
                    if (item != null)
                    {
                        // Null entries, such as the new-row line, and rows whose Values list is
                        // too short for either index are skipped, so out-of-range indexes change
                        // nothing.
                        if (item.Values.Count > nMoveFromIndex && item.Values.Count > nMoveToIndex)
                            item.Values.Move(nMoveFromIndex, nMoveToIndex);
                    }
                }

                // Values indexes are zero-based and judge numbers one-based, so 1 is added before
                // the JUDGE_NO1..JUDGE_NO5 checks and 1 is subtracted again to index JudgeItems.
                int nFromJudgeNo = nMoveFromIndex + 1;
                int nToJudgeNo = nMoveToIndex + 1;

                if (nFromJudgeNo >= MlSortConfig.JUDGE_NO1 && nFromJudgeNo <= MlSortConfig.JUDGE_NO5)
                {
                    JudgeItem oJudgeItem = MyData.JudgeItems[nFromJudgeNo - 1];
                    SetEnableRange(nFromJudgeNo, oJudgeItem.IsRange);
                    SetHeaderUpperValue(nFromJudgeNo);
                    SetHeaderLowerValue(nFromJudgeNo, oJudgeItem.RangeString);
                }

                if (nToJudgeNo >= MlSortConfig.JUDGE_NO1 && nToJudgeNo <= MlSortConfig.JUDGE_NO5)
                {
                    JudgeItem oJudgeItem = MyData.JudgeItems[nToJudgeNo - 1];
                    SetEnableRange(nToJudgeNo, oJudgeItem.IsRange);
                    SetHeaderUpperValue(nToJudgeNo);
                    SetHeaderLowerValue(nToJudgeNo, oJudgeItem.RangeString);
                }
            }
            finally
            {
                dxgGrid.EndDataUpdate();
                dxgGrid.EndInit();
            }
        }

        #endregion ラインデータコマンド処理

        #region コンストラクタ

        /// <summary>
        /// Builds the layout name choices with path display off and the condition strings in enum
        /// order. The cell getters and setters rely on both lists being ready before the grid asks
        /// for data.
        /// </summary>
        public SetLayoutJudgeValue()
        {
            InitializeComponent();

            this.LayoutNameItems = CreateLayoutNameList(false);
            this.ConditionItems = DisplayStringAttributeSort.CreateStringsForEnum(typeof(EnumCondition));
        }

        #endregion コンストラクタ

        #region Poオブジェクトメソッド

        /// <summary>
        /// Removes the new-row line so that the list handed back holds only real rows.
        /// </summary>
        public void OKCommand()
        {
            this.DeleteNullRowFromJudgeValueData();
        }

        /// <summary>
        /// Clears one judge slot in every row and hides that slot's three columns. Each row is
        /// recorded as an Edit at its current index before it is cleared. This method does not call
        /// Commit.
        /// </summary>
        public void Clear(int nJudgeNo)
        {
            try
            {
                dxgGrid.BeginDataUpdate();

                foreach (var item in MyData.JudgeValues)
                {
                    if (item != null)
                    {
                        int nIndex = MyData.JudgeValues.IndexOf(item);
                        ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Edit, nIndex, item);
                        item.Clear(nJudgeNo);
                    }
                }

                this.SetColumnVisible(nJudgeNo, false);
            }
            finally
            {
                dxgGrid.EndDataUpdate();
            }
        }

        /// <summary>
        /// Refreshes every slot from the JudgeItems in the same way as the Loaded handler, without
        /// subscribing to events. A valid item enables its range and sets its lower header and
        /// maximum length. An invalid item keeps its columns visible only while some row still
        /// holds data in that slot. Column widths are fitted again at the end.
        /// </summary>
        public void Update()
        {
            int nIndex = 0;
            bool bIsValid = false;

            foreach (JudgeItem item in MyData.JudgeItems)
            {
                bIsValid = false;
                // Items whose judge number is not positive are skipped entirely.
                nIndex = MyData.JudgeItems.JudgeNoOf(item);
                if (nIndex > 0)
                {
                    if (item.IsValid)
                    {
                        bIsValid = true;
                        this.SetEnableRange(nIndex, item.IsRange);
                        this.SetHeaderLowerValue(nIndex, item.RangeString);
                        // The maximum length is the inclusive width of the item's position range:
                        // StartPos 5 and EndPos 12 give 12 - 5 + 1 = 8 characters.
                        this.SetMaxLengthRange(nIndex, item.EndPos - item.StartPos + 1);
                    }
                    else
                    {
                        bIsValid = this.HasLayoutJudgeValue(nIndex);
                    }
                    this.SetColumnVisible(nIndex, bIsValid);
                    this.SetEnableValue(nIndex, item.IsValid);
                    this.SetHeaderUpperValue(nIndex);
                }
            }

            this.SetColumnBestFit();
        }

        /// <summary>
        /// Appends the single null new-row line when the list exists, holds no null yet and has
        /// fewer than 9999 entries. It returns whether a line was added, so repeated calls never
        /// add a second null.
        /// </summary>
        public bool AddNullRowToJudgeValueData()
        {
            if (MyData != null && MyData.JudgeValues != null && !MyData.JudgeValues.Contains(null)
                                            && MyData.JudgeValues.Count < 9999)
            {
                MyData.JudgeValues.Add(null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the first null entry and returns whether one was removed. Since
        /// AddNullRowToJudgeValueData allows only one null, this clears the new-row line.
        /// </summary>
        public bool DeleteNullRowFromJudgeValueData()
        {
            if (MyData != null && MyData.JudgeValues != null && MyData.JudgeValues.Contains(null))
            {
                return MyData.JudgeValues.Remove(null);
            }

            return false;
        }

        #endregion Poオブジェクトメソッド

        #region privteメソッド

        /// <summary>
        /// 削除対象行と以降の削除対象以外の最初であるレイアウト判定値情報のリストを返す
        /// </summary>
        /// <returns></returns>
        private ArrayOfLayoutJudgValue GetDeleteRows(out LayoutJudgeValue oDeleteAfterRow)
        {
            // Collects the selected non-null rows and finds the first later row that is neither
            // selected nor lacking a file name. Unlike the inline scan in DeleteCommandExecuted, a
            // row with an empty FileName cannot become the focus target here.
            oDeleteAfterRow = null;
            ArrayOfLayoutJudgValue oArray = new ArrayOfLayoutJudgValue();

            foreach (LayoutJudgeValue oRow in grdView.SelectedRows)
            {
                if (oRow != null)
                {
                    oArray.Add(oRow);
                }
            }

            int nFocusedRowIndex;
            object oFocusedRow;
            if (grdView.GetFocusedItem(out nFocusedRowIndex, out oFocusedRow))
            {
                //カレント行以降の行データを走査し、除去対象以外の一番目の行データを反転後のフォーカス行データに設定する。
                for (int i = nFocusedRowIndex; i < MyData.JudgeValues.Count; i++)
                {
                    LayoutJudgeValue oItem = dxgGrid.GetRow(i) as LayoutJudgeValue;
                    if (!LibString.IsEmpty(oItem.FileName) &&
                    !oArray.Contains(oItem))
                    {
                        oDeleteAfterRow = oItem;
                        break;
                    }
                }
            }

            return oArray;
        }

        private bool HasLayoutJudgeValue(int nJudgeItemNo)
        {
            // A negative slot number gives false before any row is examined.
            bool bResult = false;
            if (nJudgeItemNo < 0)
            {
                return bResult;
            }

            // A judge value counts as present if its value or range is not empty, or its condition
            // differs from Equal. Equal is treated as the untouched default.
            // nJudgeItemNo is one-based, so a value of 0 passes the guard and is then used at
            // index -1.
            if (MyData.JudgeValues.Where(row => row != null)
                                  .Where(oInfo => !LibString.IsEmpty(oInfo.Values[nJudgeItemNo - 1].Value) ||
                                                  !LibString.IsEmpty(oInfo.Values[nJudgeItemNo - 1].Range) ||
                                                  !oInfo.Values[nJudgeItemNo - 1].Condition.Equals(EnumCondition.Equal)).Count() > 0)
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Shows or hides the value, range and condition columns of one judge slot, then renumbers
        /// VisibleIndex for every visible column in a fixed order. Example: slots 1 and 3 visible,
        /// slot 2 hidden gives Name 0, Value1 1, Range1 2, Condition1 3, Value3 4, Range3 5,
        /// Condition3 6. A number outside 1..5 changes no visibility but still renumbers.
        /// </summary>
        private void SetColumnVisible(int nJudgeItemNo, bool bVisible)
        {
            // BeginInit and EndInit group the visibility and index changes, so the grid lays out
            // once at the end.
            dxgGrid.BeginInit();

            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.grdColValue1.Visible = bVisible;
                this.grdColRange1.Visible = bVisible;
                this.grdColCondition1.Visible = bVisible;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.grdColValue2.Visible = bVisible;
                this.grdColRange2.Visible = bVisible;
                this.grdColCondition2.Visible = bVisible;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.grdColValue3.Visible = bVisible;
                this.grdColRange3.Visible = bVisible;
                this.grdColCondition3.Visible = bVisible;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.grdColValue4.Visible = bVisible;
                this.grdColRange4.Visible = bVisible;
                this.grdColCondition4.Visible = bVisible;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.grdColValue5.Visible = bVisible;
                this.grdColRange5.Visible = bVisible;
                this.grdColCondition5.Visible = bVisible;
            }

            int nIndex = 0;
            // The layout name column always keeps index 0; the counter then gives consecutive
            // indexes to the visible slot columns only, so hidden columns leave no gaps.
            this.grdColName.VisibleIndex = nIndex++;
            if (this.grdColValue1.Visible)
            {
                this.grdColValue1.VisibleIndex = nIndex++;
            }
            if (this.grdColRange1.Visible)
            {
                this.grdColRange1.VisibleIndex = nIndex++;
            }
            if (this.grdColCondition1.Visible)
            {
                this.grdColCondition1.VisibleIndex = nIndex++;
            }
            if (this.grdColValue2.Visible)
            {
                this.grdColValue2.VisibleIndex = nIndex++;
            }
            if (this.grdColRange2.Visible)
            {
                this.grdColRange2.VisibleIndex = nIndex++;
            }
            if (this.grdColCondition2.Visible)
            {
                this.grdColCondition2.VisibleIndex = nIndex++;
            }
            if (this.grdColValue3.Visible)
            {
                this.grdColValue3.VisibleIndex = nIndex++;
            }
            if (this.grdColRange3.Visible)
            {
                this.grdColRange3.VisibleIndex = nIndex++;
            }
            if (this.grdColCondition3.Visible)
            {
                this.grdColCondition3.VisibleIndex = nIndex++;
            }
            if (this.grdColValue4.Visible)
            {
                this.grdColValue4.VisibleIndex = nIndex++;
            }
            if (this.grdColRange4.Visible)
            {
                this.grdColRange4.VisibleIndex = nIndex++;
            }
            if (this.grdColCondition4.Visible)
            {
                this.grdColCondition4.VisibleIndex = nIndex++;
            }
            if (this.grdColValue5.Visible)
            {
                this.grdColValue5.VisibleIndex = nIndex++;
            }
            if (this.grdColRange5.Visible)
            {
                this.grdColRange5.VisibleIndex = nIndex++;
            }
            if (this.grdColCondition5.Visible)
            {
                this.grdColCondition5.VisibleIndex = nIndex++;
            }

            dxgGrid.EndInit();
        }

        /// <summary>
        /// Sets the value-enabled flag of one slot inside a grid init block; numbers outside 1..5
        /// change nothing.
        /// </summary>
        private void SetEnableValue(int nJudgeItemNo, bool bIsEnable)
        {
            dxgGrid.BeginInit();

            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.IsEnableValue1 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.IsEnableValue2 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.IsEnableValue3 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.IsEnableValue4 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.IsEnableValue5 = bIsEnable;
            }

            dxgGrid.EndInit();
        }

        /// <summary>
        /// Sets the upper header text of a slot to the judge item's name. When the name is empty,
        /// the fallback is the default header text followed by the number, so slot 3 gets that text
        /// with 3 appended. JudgeItems is indexed with nJudgeItemNo - 1, so the number must lie
        /// within the list.
        /// </summary>
        private void SetHeaderUpperValue(int nJudgeItemNo)
        {
            string sHeader = string.Empty;
            sHeader = MyData.JudgeItems[nJudgeItemNo - 1].Name;
            if (LibString.IsEmpty(sHeader))
                sHeader = string.Format("{0}{1}", GetString("HeaderDefaultName.Text"), nJudgeItemNo);

            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.TxtUpperValue1 = sHeader;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.TxtUpperValue2 = sHeader;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.TxtUpperValue3 = sHeader;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.TxtUpperValue4 = sHeader;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.TxtUpperValue5 = sHeader;
            }
        }

        /// <summary>
        /// Sets the lower header text of a slot, which callers fill with the judge item's
        /// RangeString.
        /// </summary>
        private void SetHeaderLowerValue(int nJudgeItemNo, string sHeaderString)
        {
            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.TxtLowerValue1 = sHeaderString;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.TxtLowerValue2 = sHeaderString;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.TxtLowerValue3 = sHeaderString;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.TxtLowerValue4 = sHeaderString;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.TxtLowerValue5 = sHeaderString;
            }
        }

        /// <summary>
        /// Range enabling and range focus always change together, so a disabled range column cannot
        /// take focus either.
        /// </summary>
        private void SetEnableRange(int nJudgeItemNo, bool bIsEnable)
        {
            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.IsEnableRange1 = bIsEnable;
                this.AllowFocus1 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.IsEnableRange2 = bIsEnable;
                this.AllowFocus2 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.IsEnableRange3 = bIsEnable;
                this.AllowFocus3 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.IsEnableRange4 = bIsEnable;
                this.AllowFocus4 = bIsEnable;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.IsEnableRange5 = bIsEnable;
                this.AllowFocus5 = bIsEnable;
            }
        }

        /// <summary>
        /// Sets the maximum input length of one slot, computed by the callers as EndPos - StartPos
        /// + 1.
        /// </summary>
        private void SetMaxLengthRange(int nJudgeItemNo, int nMaxLength)
        {
            if (nJudgeItemNo == MlSortConfig.JUDGE_NO1)
            {
                this.MaxLength1 = nMaxLength;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO2)
            {
                this.MaxLength2 = nMaxLength;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO3)
            {
                this.MaxLength3 = nMaxLength;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO4)
            {
                this.MaxLength4 = nMaxLength;
            }
            else if (nJudgeItemNo == MlSortConfig.JUDGE_NO5)
            {
                this.MaxLength5 = nMaxLength;
            }
        }

        /// <summary>
        /// Runs the grid's best fit first, then sets each visible value and range column to its
        /// header width plus a 10-unit margin, so these columns follow their header text rather
        /// than their contents. A header 80 wide gives a column 90 wide. The name and condition
        /// columns keep their best-fit widths.
        /// </summary>
        private void SetColumnBestFit()
        {
            int nMarginWidth = 10;
            grdView.BestFitColumns();
            if (this.grdColValue1.Visible)
            {
                this.grdColValue1.Width = grdColValue1.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColRange1.Visible)
            {
                this.grdColRange1.Width = grdColRange1.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColValue2.Visible)
            {
                this.grdColValue2.Width = grdColValue2.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColRange2.Visible)
            {
                this.grdColRange2.Width = grdColRange2.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColValue3.Visible)
            {
                this.grdColValue3.Width = grdColValue3.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColRange3.Visible)
            {
                this.grdColRange3.Width = grdColRange3.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColValue4.Visible)
            {
                this.grdColValue4.Width = grdColValue4.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColRange4.Visible)
            {
                this.grdColRange4.Width = grdColRange4.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColValue5.Visible)
            {
                this.grdColValue5.Width = grdColValue5.ActualHeaderWidth + nMarginWidth;
            }
            if (this.grdColRange5.Visible)
            {
                this.grdColRange5.Width = grdColRange5.ActualHeaderWidth + nMarginWidth;
            }
        }

        #endregion privteメソッド

        #region private static関数
        /// <summary>
        /// Builds one LayoutString per entry in the sort settings' LayoutInfos, in their order,
        /// keyed by full path. Without sort settings, the list is empty and no layout can be
        /// picked. TrimExcess shrinks the list's capacity to its count.
        /// </summary>
        private static List<LayoutString> CreateLayoutNameList(bool bIsFilePathDisplay)
        {
            List<LayoutString> layoutStrings = new List<LayoutString>();

            if (Manager.Sort.SortSettings == null)
            {
                return layoutStrings;
            }

            foreach (var item in Manager.Sort.SortSettings.LayoutInfos)
            {
                layoutStrings.Add(new LayoutString
                {
                    FullPathName = item.FullPath,
                    IsFilePathDisplay = bIsFilePathDisplay
                });
            }

            layoutStrings.TrimExcess();

            return layoutStrings;
        }

        /// <summary>
        /// Changes the display flag in place. LayoutNameItems itself is not replaced, so callers
        /// must refresh the grid to show the change.
        /// </summary>
        private void ChangeDisplayLayoutNameList(bool bIsFilePathDisplay)
        {
            foreach (var layoutString in LayoutNameItems)
            {
                layoutString.IsFilePathDisplay = bIsFilePathDisplay;
            }
        }

        /// <summary>
        /// Maps a grid column to its sort key. Null, the layout name column and any column without
        /// a branch, such as the condition columns, all map to Name.
        /// </summary>
        private EnumLayoutJudgeValueColumn GetSortKey(MlGridColumn oSortColumn)
        {
            EnumLayoutJudgeValueColumn eResult = EnumLayoutJudgeValueColumn.Name;
            if (oSortColumn != null)
            {
                if (oSortColumn.Equals(grdColName))
                {
                    eResult = EnumLayoutJudgeValueColumn.Name;
                }
                else if (oSortColumn.Equals(grdColValue1))
                {
                    eResult = EnumLayoutJudgeValueColumn.Value1;
                }
                else if (oSortColumn.Equals(grdColRange1))
                {
                    eResult = EnumLayoutJudgeValueColumn.Range1;
                }
                else if (oSortColumn.Equals(grdColValue2))
                {
                    eResult = EnumLayoutJudgeValueColumn.Value2;
                }
                else if (oSortColumn.Equals(grdColRange2))
                {
                    eResult = EnumLayoutJudgeValueColumn.Range2;
                }
                else if (oSortColumn.Equals(grdColValue3))
                {
                    eResult = EnumLayoutJudgeValueColumn.Value3;
                }
                else if (oSortColumn.Equals(grdColRange3))
                {
                    eResult = EnumLayoutJudgeValueColumn.Range3;
                }
                else if (oSortColumn.Equals(grdColValue4))
                {
                    eResult = EnumLayoutJudgeValueColumn.Value4;
                }
                else if (oSortColumn.Equals(grdColRange4))
                {
                    eResult = EnumLayoutJudgeValueColumn.Range4;
                }
                else if (oSortColumn.Equals(grdColValue5))
                {
                    eResult = EnumLayoutJudgeValueColumn.Value5;
                }
                else if (oSortColumn.Equals(grdColRange5))
                {
                    eResult = EnumLayoutJudgeValueColumn.Range5;
                }
            }

            return eResult;
        }

        /// <summary>
        /// Sorts the rows by layout name or by one slot's value or range, using LINQ's stable
        /// OrderBy, so rows with equal keys keep their relative order. The ordered copy is handed
        /// to JudgeValues.Sort, whose result and message are returned. The lambdas read each
        /// entry's members directly, so the null new-row line must be removed first, as
        /// grdView_RequestSort does.
        /// </summary>
        public bool SortExecute(bool bAscending, EnumLayoutJudgeValueColumn eNewKey, out string sMessage)
        {
            sMessage = string.Empty;

            bool bResult = false;

            dxgGrid.BeginDataUpdate();
            try
            {
                // Maps Value and Range keys to their zero-based slot: Value3 and Range3 become 2.
                // For Name, the index stays -1 and is not used.
                int nIndex = -1;
                switch (eNewKey)
                {
                    case EnumLayoutJudgeValueColumn.Value1:
                    case EnumLayoutJudgeValueColumn.Range1:
                        nIndex = 0;
                        break;
                    case EnumLayoutJudgeValueColumn.Value2:
                    case EnumLayoutJudgeValueColumn.Range2:
                        nIndex = 1;
                        break;
                    case EnumLayoutJudgeValueColumn.Value3:
                    case EnumLayoutJudgeValueColumn.Range3:
                        nIndex = 2;
                        break;
                    case EnumLayoutJudgeValueColumn.Value4:
                    case EnumLayoutJudgeValueColumn.Range4:
                        nIndex = 3;
                        break;
                    case EnumLayoutJudgeValueColumn.Value5:
                    case EnumLayoutJudgeValueColumn.Range5:
                        nIndex = 4;
                        break;
                }

                List<LayoutJudgeValue> sortedValues = null;
                switch (eNewKey)
                {
                    case EnumLayoutJudgeValueColumn.Name:
                        if (bAscending)
                        {
                            sortedValues = MyData.JudgeValues.OrderBy(oSortItem => oSortItem.Name).ToList();
                        }
                        else
                        {
                            sortedValues = MyData.JudgeValues.OrderByDescending(oSortItem => oSortItem.Name).ToList();
                        }
                        break;
                    case EnumLayoutJudgeValueColumn.Value1:
                    case EnumLayoutJudgeValueColumn.Value2:
                    case EnumLayoutJudgeValueColumn.Value3:
                    case EnumLayoutJudgeValueColumn.Value4:
                    case EnumLayoutJudgeValueColumn.Value5:
                        if (bAscending)
                        {
                            sortedValues = MyData.JudgeValues.OrderBy(oSortItem => oSortItem.Values[nIndex].Value).ToList();
                        }
                        else
                        {
                            sortedValues = MyData.JudgeValues.OrderByDescending(oSortItem => oSortItem.Values[nIndex].Value).ToList();
                        }
                        break;
                    case EnumLayoutJudgeValueColumn.Range1:
                    case EnumLayoutJudgeValueColumn.Range2:
                    case EnumLayoutJudgeValueColumn.Range3:
                    case EnumLayoutJudgeValueColumn.Range4:
                    case EnumLayoutJudgeValueColumn.Range5:
                        if (bAscending)
                        {
                            sortedValues = MyData.JudgeValues.OrderBy(oSortItem => oSortItem.Values[nIndex].Range).ToList();
                        }
                        else
                        {
                            sortedValues = MyData.JudgeValues.OrderByDescending(oSortItem => oSortItem.Values[nIndex].Range).ToList();
                        }
                        break;
                    default:
                        break;
                }

                // For any key not handled above, nothing is sorted and false is returned with an
                // empty message.
                if (sortedValues == null)
                {
                    return bResult;
                }


                //リストのソート実行
                bResult = MyData.JudgeValues.Sort(sortedValues, out sMessage);
            }
            finally
            {
                dxgGrid.EndDataUpdate();
            }

            return bResult;
        }

        /// <summary>
        /// Clears every column's sort symbol, then marks only the column that matches the key; keys
        /// without a column leave none marked.
        /// </summary>
        public void SetMlSortSymbol(EnumSortOrder eSortedOrder, EnumLayoutJudgeValueColumn eSortedKey)
        {
            grdView.AllClearMlSortSymbol();

            switch (eSortedKey)
            {
                case EnumLayoutJudgeValueColumn.Name:
                    grdColName.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Value1:
                    grdColValue1.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Value2:
                    grdColValue2.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Value3:
                    grdColValue3.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Value4:
                    grdColValue4.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Value5:
                    grdColValue5.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Range1:
                    grdColRange1.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Range2:
                    grdColRange2.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Range3:
                    grdColRange3.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Range4:
                    grdColRange4.MlSortOrder = eSortedOrder;
                    break;
                case EnumLayoutJudgeValueColumn.Range5:
                    grdColRange5.MlSortOrder = eSortedOrder;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region MultiColumnSearch

        /// <summary>
        /// 引数行・引数列の順で昇順検索し、引数検索文字列を見つけた場合はフォーカスを移して、true を返します。
        /// 見つからない場合は、false を返します。
        /// </summary>
        /// <param name="nStartRowIndex"></param>
        /// <param name="nEndRowIndex"></param>
        /// <param name="nStartColumnIndex"></param>
        /// <param name="nEndColumnIndex"></param>
        /// <param name="sSearchWord"></param>
        /// <returns></returns>
        private bool SearchAscendingRowData(int nStartRowIndex, int nEndRowIndex, int nStartColumnIndex, int nEndColumnIndex, string sSearchWord)
        {
            // The guards reject ranges that lie wholly outside the rows or columns, or that run
            // backward. Partly out-of-range values pass and are narrowed later by Skip and Take.
            if (nStartRowIndex < 0 && nEndRowIndex < 0)
            {
                return false;
            }

            if (nStartRowIndex >= dxgGrid.VisibleRowCount && nEndRowIndex >= dxgGrid.VisibleRowCount)
            {
                return false;
            }

            if (nStartRowIndex > nEndRowIndex)
            {
                return false;
            }

            if (nStartColumnIndex < 0 && nEndColumnIndex < 0)
            {
                return false;
            }

            if (nStartColumnIndex >= grdView.VisibleColumns.Count && nEndColumnIndex >= grdView.VisibleColumns.Count)
            {
                return false;
            }

            if (nStartColumnIndex > nEndColumnIndex)
            {
                return false;
            }

            // Narrows the non-null rows to the row range by position, then keeps rows where any of
            // the ten value or range strings contains the word. This covers all five slots, hidden
            // ones included, so a row can pass here and still match no visible column below.
            var rows = MyData.JudgeValues.Where(row => row != null)
                                            .Skip(nStartRowIndex)
                                            .Take(nEndRowIndex - nStartRowIndex + 1)
                                            .Where(val => (val.Values[0].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[0].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[1].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[1].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[2].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[2].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[3].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[3].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[4].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[4].Range.IndexOf(sSearchWord) >= 0));

            if (rows == null)
            {
                return false;
            }

            List<LayoutJudgeValue> listRows = rows.ToList();

            if (listRows.Count() > 0)
            {
                LayoutJudgeValue currentRowData = listRows.First();
                // When the first match is the start row, only its columns from the start column to
                // the end column are checked first. If none match, the next matching row is taken.
                // Example: matches at rows 4 and 7 with start row 4 check row 4 from the start
                // column, then row 7.
                if (nStartRowIndex == MyData.JudgeValues.IndexOf(currentRowData))
                {
                    // 最初の１行目の場合は、フォーカス列から検索後、１行目の行全体内を検索。２行目以下のデータが存在する場合は以下の処理を行う。
                    for (int i = nStartColumnIndex; i <= nEndColumnIndex; i++)
                    {
                        // VisibleColumns includes the layout name column at position 0.
                        // SearchColumnData has no branch for name or condition columns, so they
                        // never match.
                        GridColumn oColumn = grdView.VisibleColumns[i];
                        if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                        {
                            return true;
                        }
                    }

                    // A single match that was the start row ends the search here.
                    if (listRows.Count() == 1)
                    {
                        // 2行目以下が存在しない場合は検索終了
                        return false;
                    }
                    else
                    {
                        // ２行目のデータから先の処理を行う
                        currentRowData = listRows[1];
                    }
                }

                if (currentRowData != null)
                {
                    // Only one further matching row is examined. If it is the last match in the
                    // range, its columns stop at the end column, which keeps the wrap-around pass
                    // from running past the cell where the search began.
                    if (currentRowData.Equals(listRows.Last()))
                    {
                        // 最終行の場合は終了列まで検索する。
                        for (int i = 0; i <= nEndColumnIndex; i++)
                        {
                            GridColumn oColumn = grdView.VisibleColumns[i];
                            if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // 最終行以外なら、行すべて
                        for (int i = 0; i < grdView.VisibleColumns.Count; ++i)
                        {
                            // Any other matching row is checked across every visible column, left
                            // to right.
                            GridColumn oColumn = grdView.VisibleColumns[i];
                            if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 引数行・引数列の順で降順検索し、引数検索文字列を見つけた場合はフォーカスを移して、true を返します。
        /// 見つからない場合は、false を返します。
        /// </summary>
        /// <param name="nStartRowIndex"></param>
        /// <param name="nEndRowIndex"></param>
        /// <param name="nStartColumnIndex"></param>
        /// <param name="nEndColumnIndex"></param>
        /// <param name="sSearchWord"></param>
        /// <returns></returns>
        private bool SearchDescendingRowData(int nStartRowIndex, int nEndRowIndex, int nStartColumnIndex, int nEndColumnIndex, string sSearchWord)
        {
            // Mirror image of the ascending search: the start row and column must be at or after
            // the end row and column. Fully out-of-range ranges give false.
            if (nStartRowIndex < 0 && nEndRowIndex < 0)
            {
                return false;
            }

            if (nStartRowIndex >= dxgGrid.VisibleRowCount && nEndRowIndex >= dxgGrid.VisibleRowCount)
            {
                return false;
            }

            if (nStartRowIndex < nEndRowIndex)
            {
                return false;
            }

            if (nStartColumnIndex < 0 && nEndColumnIndex < 0)
            {
                return false;
            }

            if (nStartColumnIndex >= grdView.VisibleColumns.Count && nEndColumnIndex >= grdView.VisibleColumns.Count)
            {
                return false;
            }

            if (nStartColumnIndex < nEndColumnIndex)
            {
                return false;
            }

            // Skip and Take select the rows from the end row to the start row, in list order,
            // among the non-null entries. The same ten-string filter as in the ascending search is
            // applied.
            var rows = MyData.JudgeValues.Where(row => row != null)
                                            .Skip(nEndRowIndex)
                                            .Take(nStartRowIndex-nEndRowIndex+1)
                                            .Where(val => (val.Values[0].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[0].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[1].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[1].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[2].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[2].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[3].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[3].Range.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[4].Value.IndexOf(sSearchWord) >= 0) ||
                                                             (val.Values[4].Range.IndexOf(sSearchWord) >= 0));

            if (rows == null)
            {
                return false;
            }

            List<LayoutJudgeValue> listRows = rows.ToList();

            if (listRows.Count() > 0)
            {
                // The last match in list order is the one nearest the start row when moving
                // upward.
                LayoutJudgeValue currentRowData = listRows.Last();
                if (nStartRowIndex == MyData.JudgeValues.IndexOf(currentRowData))
                {
                    // 開始行は開始列から左方向に検索し、見つけた場合はフォーカスを移して、true を返します。
                    for (int i = nStartColumnIndex; i >= 0; i--)
                    {
                        // On the start row the columns are checked from the start column leftward
                        // to 0. When none match, the match just above it, listRows[Count - 2], is
                        // examined next.
                        GridColumn oColumn = grdView.VisibleColumns[i];
                        if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                        {
                            return true;
                        }
                    }

                    // A single match that was the start row ends the search.
                    if (listRows.Count() == 1)
                    {
                        // 他の行が存在しない場合は検索終了
                        return false;
                    }
                    else
                    {
                        // 1つ前の行のデータから先の処理を行う
                        currentRowData = listRows[listRows.Count - 2];
                    }

                }

                if (currentRowData != null)
                {
                    // If the row being checked is the topmost match in the range, the columns run
                    // right to left only down to the end column. This stops the wrap-around pass
                    // just right of where the search began.
                    if (currentRowData.Equals(listRows.First()))
                    {
                        // 先頭行の場合は終了列まで検索する。
                        for (int i = grdView.VisibleColumns.Count-1; i >= nEndColumnIndex; i--)
                        {
                            GridColumn oColumn = grdView.VisibleColumns[i];
                            if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // 先頭行以外なら、行すべて

                        for (int i = grdView.VisibleColumns.Count - 1; i > 0; --i)
                        {
                            // For any other matching row, the columns run from the rightmost down
                            // to index 1; index 0, the layout name column, is never checked.
                            GridColumn oColumn = grdView.VisibleColumns[i];
                            if (SearchColumnData(currentRowData, oColumn, sSearchWord))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the column to one slot's value or range string and uses string.IndexOf, which
        /// compares with the current culture. Any other column keeps -1 and never matches. An empty
        /// search word gives 0, so it matches the first value or range column checked.
        /// </summary>
        private bool SearchColumnData(LayoutJudgeValue oRowData, GridColumn oColumn, string sSearchData)
        {
            var data = -1;
            if (oColumn.Equals(this.grdColValue1))
            {
                data = oRowData.Values[0].Value.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColRange1))
            {
                data = oRowData.Values[0].Range.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColValue2))
            {
                data = oRowData.Values[1].Value.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColRange2))
            {
                data = oRowData.Values[1].Range.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColValue3))
            {
                data = oRowData.Values[2].Value.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColRange3))
            {
                data = oRowData.Values[2].Range.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColValue4))
            {
                data = oRowData.Values[3].Value.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColRange4))
            {
                data = oRowData.Values[3].Range.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColValue5))
            {
                data = oRowData.Values[4].Value.IndexOf(sSearchData);
            }
            else if (oColumn.Equals(this.grdColRange5))
            {
                data = oRowData.Values[4].Range.IndexOf(sSearchData);
            }

            if (data >= 0)
            {
                // A match moves focus and opens the editor on that cell before true is returned,
                // so callers only stop searching.
                SetFocusJudgeValueData(oRowData, oColumn);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keyboard focus goes to the view first. The column is only set and the editor opened when
        /// SetGridFocus succeeds in focusing the row.
        /// </summary>
        private void SetFocusJudgeValueData(LayoutJudgeValue oItem, GridColumn oColumn)
        {
            Keyboard.Focus(grdView);
            if (grdView.SetGridFocus(oItem))
            {
                grdView.FocusedColumn = oColumn;
                grdView.ShowEditor();
            }
        }

        #endregion  MultiColumnSearch

        #region 文字列表示
        /// <summary>
        /// RefreshData makes the grid request the unbound cell values again through
        /// dxgGrid_CustomUnboundColumnData.
        /// </summary>
        private void UpdateDisplay()
        {
            dxgGrid.RefreshData();
        }
        #endregion 文字列表示

        #region イベントハンドラ

        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the slot properties from the judge items, subscribes to each item's changes,
            // adds the new-row line, and subscribes to list changes. Then it fits the columns and
            // only at the end allows cell-change backups.
            int nIndex = 0;
            bool bIsValid = false;

            //アイテムに設定されている値を画面のコントロールに挙げる
            foreach (JudgeItem item in MyData.JudgeItems)
            {
                bIsValid = false;
                nIndex = MyData.JudgeItems.JudgeNoOf(item);
                if (nIndex > 0)
                {
                    if (item.IsValid)
                    {
                        bIsValid = true;
                        this.SetEnableRange(nIndex, item.IsRange);
                        this.SetHeaderLowerValue(nIndex, item.RangeString);
                        this.SetMaxLengthRange(nIndex, item.EndPos - item.StartPos + 1);
                    }
                    else
                    {
                        // An invalid item's columns stay visible while some row still holds a
                        // value, a range or a condition other than Equal in that slot.
                        bIsValid = this.HasLayoutJudgeValue(nIndex);
                    }
                    this.SetColumnVisible(nIndex, bIsValid);
                    this.SetEnableValue(nIndex, item.IsValid);
                    this.SetHeaderUpperValue(nIndex);

                    // Only items with a positive judge number are subscribed; Unloaded
                    // unsubscribes all items, and removing a handler that was never added has no
                    // effect.
                    item.PropertyChanged += oItem_PropertyChanged;
                }
            }

            // The new-row line is added before the CollectionChanged subscription, so adding it
            // does not trigger a refresh.
            this.AddNullRowToJudgeValueData();

            MyData.JudgeValues.CollectionChanged += JudgeValues_CollectionChanged;

            // Widths depend on the header texts set in the loop above, so fitting has to come
            // after them.
            SetColumnBestFit();

            // From here on, cell edits are recorded and committed by grdView_CellValueChanged.
            m_bInitialLoad = true;
        }

        private void LingualUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Loaded and Unloaded can each fire more than once in WPF. Removing the handlers here
            // keeps a later Loaded from subscribing them twice. The new-row line is left in the
            // list.
            MyData.JudgeValues.CollectionChanged -= JudgeValues_CollectionChanged;

            foreach (JudgeItem oItem in MyData.JudgeItems)
            {
                oItem.PropertyChanged -= oItem_PropertyChanged;
            }
        }

        /// <summary>
        /// レイアウト判定条件のプロパティが変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the slot columns in step with edits to a judge item, by property name.
            // Example: an item set to an invalid object whose slot still holds data in some row
            // keeps its columns visible but disables value entry.
            JudgeItem oItem = sender as JudgeItem;
            if (oItem == null)
                return;

            int nJudgeNo = MyData.JudgeItems.JudgeNoOf(oItem);
            bool bVisible = true;

            switch (e.PropertyName)
            {
                case "SortObjectID":
                    if (!oItem.IsValid)
                        bVisible = HasLayoutJudgeValue(nJudgeNo);
                    // Visibility changes before the header and length updates. Those updates run
                    // only while the slot is visible.
                    SetColumnVisible(nJudgeNo, bVisible);
                    SetEnableValue(nJudgeNo, oItem.IsValid);
                    if (bVisible)
                    {
                        SetEnableRange(nJudgeNo, oItem.IsRange);
                        SetHeaderUpperValue(nJudgeNo);
                        SetHeaderLowerValue(nJudgeNo, oItem.RangeString);
                        SetMaxLengthRange(nJudgeNo, oItem.EndPos - oItem.StartPos + 1);
                    }
                    this.SetColumnBestFit();
                    break;

                case "StartPos":
                case "EndPos":
                    // A changed position range changes both the lower header text and the maximum
                    // length: StartPos 1 and EndPos 4 give a length of 4.
                    SetHeaderLowerValue(nJudgeNo, oItem.RangeString);
                    SetMaxLengthRange(nJudgeNo, oItem.EndPos - oItem.StartPos + 1);
                    break;

                case "ItemType":
                    SetHeaderLowerValue(nJudgeNo, oItem.RangeString);
                    break;

                case "IsRange":
                    SetEnableRange(nJudgeNo, oItem.IsRange);
                    break;
            }
        }

        /// <summary>
        /// リストが変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JudgeValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions and removals redraw the grid. Replace, Move and Reset are left to the
            // grid's own handling.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    UpdateDisplay();
                    break;
                //情報の置き換えでは全データを再呼び出しする必要がない
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 文字にバインドされていないレイアウト名欄の値をカスタム編集する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dxgGrid_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Rows are looked up by list index, so cells follow the order of MyData.JudgeValues.
            // The null new-row line yields null, and its cells are neither read nor written here.
            LayoutJudgeValue oItem = dxgGrid.GetRowByListIndex(e.ListSourceRowIndex) as LayoutJudgeValue;

            if (oItem == null)
                return;

            // Rows holding fewer than JUDGE_NO5 slots are skipped, since the branches below index
            // Values[0] to Values[4].
            if (oItem.Values.Count < MlSortConfig.JUDGE_NO5)
                return;

            if (e.IsGetData)
            {
                if (e.Column.Name == "grdColName")
                {
                    // The name cell shows the LayoutString whose full path equals the row's
                    // FullPath. A path not in the list leaves the cell empty.
                    var layout = LayoutNameItems.FirstOrDefault(name => name.FullPathName == oItem.FullPath);
                    if (layout != null)
                    {
                        e.Value = layout;
                    }
                }
                else if (e.Column.Name == "grdColValue1")
                {
                    e.Value = oItem.Values[0].Value;
                }
                else if (e.Column.Name == "grdColRange1")
                {
                    e.Value = oItem.Values[0].Range;
                }
                else if (e.Column.Name == "grdColCondition1")
                {
                    var conditionEnum = oItem.Values[0].Condition;
                    // The enum's integer picks the display string: a condition with value 2 shows
                    // ConditionItems[2]. Values outside the list leave the cell empty.
                    if (0 <= (int)conditionEnum && (int)conditionEnum < ConditionItems.Count)
                    {
                        e.Value = ConditionItems[(int)conditionEnum];
                    }
                }
                else if (e.Column.Name == "grdColValue2")
                {
                    e.Value = oItem.Values[1].Value;
                }
                else if (e.Column.Name == "grdColRange2")
                {
                    e.Value = oItem.Values[1].Range;
                }
                else if (e.Column.Name == "grdColCondition2")
                {
                    var conditionEnum = oItem.Values[1].Condition;
                    if (0 <= (int)conditionEnum && (int)conditionEnum < ConditionItems.Count)
                    {
                        e.Value = ConditionItems[(int)conditionEnum];
                    }
                }
                else if (e.Column.Name == "grdColValue3")
                {
                    e.Value = oItem.Values[2].Value;
                }
                else if (e.Column.Name == "grdColRange3")
                {
                    e.Value = oItem.Values[2].Range;
                }
                else if (e.Column.Name == "grdColCondition3")
                {
                    var conditionEnum = oItem.Values[2].Condition;
                    if (0 <= (int)conditionEnum && (int)conditionEnum < ConditionItems.Count)
                    {
                        e.Value = ConditionItems[(int)conditionEnum];
                    }
                }
                else if (e.Column.Name == "grdColValue4")
                {
                    e.Value = oItem.Values[3].Value;
                }
                else if (e.Column.Name == "grdColRange4")
                {
                    e.Value = oItem.Values[3].Range;
                }
                else if (e.Column.Name == "grdColCondition4")
                {
                    var conditionEnum = oItem.Values[3].Condition;
                    if (0 <= (int)conditionEnum && (int)conditionEnum < ConditionItems.Count)
                    {
                        e.Value = ConditionItems[(int)conditionEnum];
                    }
                }
                else if (e.Column.Name == "grdColValue5")
                {
                    e.Value = oItem.Values[4].Value;
                }
                else if (e.Column.Name == "grdColRange5")
                {
                    e.Value = oItem.Values[4].Range;
                }
                else if (e.Column.Name == "grdColCondition5")
                {
                    var conditionEnum = oItem.Values[4].Condition;
                    if (0 <= (int)conditionEnum && (int)conditionEnum < ConditionItems.Count)
                    {
                        e.Value = ConditionItems[(int)conditionEnum];
                    }
                }
            }

            if (e.IsSetData)
            {
                // A null edit value becomes an empty string, so the ToString calls below always
                // have an object and cleared cells store empty text.
                if (e.Value == null)
                {
                    e.Value = String.Empty;
                }
                if (e.Column.Name == "grdColName")
                {
                    // Picking a layout writes its full path into FileName, which the copy and cut
                    // checks test. Any value that is not a LayoutString clears FileName.
                    if (e.Value is LayoutString)
                    {
                        oItem.FileName = (e.Value as LayoutString).FullPathName;
                    }
                    else
                    {
                        oItem.FileName = String.Empty;
                    }
                }
                else if (e.Column.Name == "grdColValue1")
                {
                    oItem.Values[0].Value = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColRange1")
                {
                    oItem.Values[0].Range = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColCondition1")
                {
                    if (e.Value is string && ConditionItems.Contains(e.Value as string))
                    {
                        EnumCondition eValue;
                        // The picked text is turned back into the enum through its position in
                        // ConditionItems. This relies on the list following the enum's numeric
                        // order. Text that is not in the list sets Non.
                        if (Enum.TryParse(ConditionItems.IndexOf(e.Value as string).ToString(), out eValue))
                        {
                            oItem.Values[0].Condition = eValue;
                            return;
                        }
                    }
                    // Reached when the text is not in ConditionItems or cannot be parsed; the
                    // slot's condition is then set to Non.
                    oItem.Values[0].Condition = EnumCondition.Non;
                }
                else if (e.Column.Name == "grdColValue2")
                {
                    oItem.Values[1].Value = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColRange2")
                {
                    oItem.Values[1].Range = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColCondition2")
                {
                    if (e.Value is string && ConditionItems.Contains(e.Value as string))
                    {
                        EnumCondition eValue;
                        if (Enum.TryParse(ConditionItems.IndexOf(e.Value as string).ToString(), out eValue))
                        {
                            oItem.Values[1].Condition = eValue;
                            return;
                        }
                    }
                    oItem.Values[1].Condition = EnumCondition.Non;
                }
                else if (e.Column.Name == "grdColValue3")
                {
                    oItem.Values[2].Value = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColRange3")
                {
                    oItem.Values[2].Range = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColCondition3")
                {
                    if (e.Value is string && ConditionItems.Contains(e.Value as string))
                    {
                        EnumCondition eValue;
                        if (Enum.TryParse(ConditionItems.IndexOf(e.Value as string).ToString(), out eValue))
                        {
                            oItem.Values[2].Condition = eValue;
                            return;
                        }
                    }
                    oItem.Values[2].Condition = EnumCondition.Non;
                }
                else if (e.Column.Name == "grdColValue4")
                {
                    oItem.Values[3].Value = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColRange4")
                {
                    oItem.Values[3].Range = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColCondition4")
                {
                    if (e.Value is string && ConditionItems.Contains(e.Value as string))
                    {
                        EnumCondition eValue;
                        if (Enum.TryParse(ConditionItems.IndexOf(e.Value as string).ToString(), out eValue))
                        {
                            oItem.Values[3].Condition = eValue;
                            return;
                        }
                    }
                    oItem.Values[3].Condition = EnumCondition.Non;
                }
                else if (e.Column.Name == "grdColValue5")
                {
                    oItem.Values[4].Value = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColRange5")
                {
                    oItem.Values[4].Range = e.Value.ToString();
                }
                else if (e.Column.Name == "grdColCondition5")
                {
                    if (e.Value is string && ConditionItems.Contains(e.Value as string))
                    {
                        EnumCondition eValue;
                        if (Enum.TryParse(ConditionItems.IndexOf(e.Value as string).ToString(), out eValue))
                        {
                            oItem.Values[4].Condition = eValue;
                            return;
                        }
                    }
                    oItem.Values[4].Condition = EnumCondition.Non;
                }
            }
        }

        #region 編集関連
        /// <summary>
        /// エディター表示要求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            //設定前にコントロールに設定されていた値を取得する
            if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
            {
                // Keeps a copy of the row only when the editor opens on the focused cell. Opening
                // on the new-row line stores null, which grdView_CellValueChanged treats as a
                // newly added row.
                if (e.Row != null && e.Row is LayoutJudgeValue)
                {
                    //編集前の行状態を保持する
                    m_oEditObject = (e.Row as LayoutJudgeValue).Clone() as LayoutJudgeValue;
                }
                else
                {
                    //編集前の行状態を保持する
                    m_oEditObject = null;
                }
            }
        }

        /// <summary>
        /// セルの値が変更される前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Handles the first keystroke on the new-row line, and commits combo edits at once on
            // existing rows. Nothing happens while the control is not loaded.
            if (this.IsLoaded)
            {
                // A value arriving on a cell with no row object means typing has started in the
                // null new-row line.
                if (e.OldValue == null && e.Value != null && e.Row == null)
                {
                    // Below the 9999-row cap, a real row is inserted just above the null line and
                    // selected. Example: 5 rows plus the null line give 6 visible rows; the new
                    // row goes to index 5 and row handle 7 - 2 = 5 is selected.
                    if (dxgGrid.VisibleRowCount < 9999)
                    {
                        bool bIsIMEValidateCell = false;
                        string sMessageValue = string.Empty;

                        // Text still being composed by the IME is captured before the list
                        // changes. The editor is shown again with that text, so composition
                        // continues on the new row.
                        if (grdView.ActiveEditor != null &&
                            grdView.ActiveEditor is TextEditBase)
                        {
                            TextEditBase editor = grdView.ActiveEditor as TextEditBase;
                            if (editor != null && editor.IgnoreIMEValidate)
                            {
                                bIsIMEValidateCell = true;
                                sMessageValue = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                            }
                        }

                        MyData.JudgeValues.Insert(MyData.JudgeValues.Count - 1, new LayoutJudgeValue(true));
                        grdView.ClearSelection();
                        grdView.SelectRow(dxgGrid.VisibleRowCount - 2);

                        //  IME入力中の場合、一度編集状態を解除して再度編集要求して続きの編集状態にする。
                        if (bIsIMEValidateCell && !string.IsNullOrEmpty(sMessageValue))
                        {
                            grdView.ShowEditor();
                            if (grdView.ActiveEditor != null)
                            {
                                grdView.ActiveEditor.EditValue = sMessageValue;
                            }
                        }

                        // PostEditor writes the editor's value into the row through the unbound
                        // setter, and RefreshData then shows it.
                        grdView.PostEditor();
                        dxgGrid.RefreshData();
                    }
                    else
                    {
                        // At the cap, the null line itself is replaced by a real row at the end,
                        // so the list does not grow past the limit and no new-row line remains.
                        if (MyData.JudgeValues.Contains(null))
                        {
                            bool bIsIMEValidateCell = false;
                            string sMessageValue = string.Empty;

                            if (grdView.ActiveEditor != null &&
                                grdView.ActiveEditor is TextEditBase)
                            {
                                TextEditBase editor = grdView.ActiveEditor as TextEditBase;
                                if (editor != null && editor.IgnoreIMEValidate)
                                {
                                    bIsIMEValidateCell = true;
                                    sMessageValue = editor.EditValue != null ? editor.EditValue.ToString() : string.Empty;
                                }
                            }

                            MyData.JudgeValues.Remove(null);
                            MyData.JudgeValues.Add(new LayoutJudgeValue(true));
                            grdView.ClearSelection();
                            grdView.SelectRow(dxgGrid.VisibleRowCount - 1);

                            //  IME入力中の場合、一度編集状態を解除して再度編集要求して続きの編集状態にする。
                            if (bIsIMEValidateCell && !string.IsNullOrEmpty(sMessageValue))
                            {
                                grdView.ShowEditor();
                                if (grdView.ActiveEditor != null)
                                {
                                    grdView.ActiveEditor.EditValue = sMessageValue;
                                }
                            }

                            grdView.PostEditor();
                            dxgGrid.RefreshData();
                        }
                    }
                }
                //行が存在し、値の変更が発生した場合
                else if (e.Row != null && e.OldValue != e.Value)
                {
                    // OldValue and Value are objects, so != compares references. These two Equals
                    // checks stop boxed or equal strings from counting as a change.
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }

                    if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    // Combo-style columns post their value as soon as it is picked, so the row
                    // updates without leaving the cell. Text columns wait for the normal end of
                    // editing.
                    if (e.Column == this.grdColName ||
                        e.Column == this.grdColCondition1 ||
                        e.Column == this.grdColCondition2 ||
                        e.Column == this.grdColCondition3 ||
                        e.Column == this.grdColCondition4 ||
                        e.Column == this.grdColCondition5)
                    {
                        grdView.PostEditor();
                        dxgGrid.RefreshData();
                    }
                }
            }
        }

        /// <summary>
        /// セルの値が変更された後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Records every committed cell change so the window can undo it. Changes made before
            // the Loaded handler finished are ignored.
            if (!m_bInitialLoad)
                return;

            // With no snapshot, the edit began on the new-row line. It is recorded as an Add at
            // the row's list index and committed. A fresh snapshot is then taken for the focused
            // cell, so further edits to the same row are recorded as Edits.
            if (m_oEditObject == null && e.Value != null && e.Value != e.OldValue)
            {
                ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Add
                                              , dxgGrid.GetListIndexByRowHandle(e.RowHandle)
                                              , m_oEditObject);
                //データ更新後のバックアップ実行
                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);

                if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
                {
                    if (e.Row != null && e.Row is LayoutJudgeValue)
                    {
                        //編集前の行状態を保持する
                        m_oEditObject = (e.Row as LayoutJudgeValue).Clone() as LayoutJudgeValue;
                    }
                    else
                    {
                        //編集前の行状態を保持する
                        m_oEditObject = null;
                    }
                }
                return;
            }

            //値が変更された場合
            if (e.OldValue != e.Value)
            {
                if (e.OldValue != null && e.OldValue.Equals(e.Value))
                {
                    return;
                }

                if (e.Value != null && e.Value.Equals(e.OldValue))
                {
                    return;
                }

                // The Edit records the snapshot taken when the editor opened. The index is
                // converted from row handle to list index, so it matches positions in JudgeValues.
                ParentWindow.BackupDataRowItem(SetJudge.EnumObjectEditType.Edit
                                              , dxgGrid.GetListIndexByRowHandle(e.RowHandle)
                                              , m_oEditObject);

                //データ更新後のバックアップ実行
                ParentWindow.Commit(SetJudge.EnumOperationType.JudgeValueOnly);
            }
        }

        /// <summary>
        /// ソートが実行されたときのイベントを通知する
        /// </summary>
        /// <param name="eOldSortOrder">前回の並び順</param>
        /// <param name="oOldSortedColumn">前回のソートキー</param>
        /// <param name="eNewSortOrder">ソート後の並び順</param>
        /// <param name="oNewSortedColumn">ソート後のソートキー</param>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // Turns a header click into a list sort: it maps the old and new columns to keys,
            // records the sort for undo, removes the new-row line, sorts and commits. The finally
            // block adds the new-row line back on every exit, including a None order, a failed
            // sort or an exception.
            bool bAscending = true;
            string sMessage = string.Empty;

            try
            {
                //前回ソートキー
                EnumLayoutJudgeValueColumn eOldKey = EnumLayoutJudgeValueColumn.Name;
                //ソート後のソートキー
                EnumLayoutJudgeValueColumn eNewKey = EnumLayoutJudgeValueColumn.Name;
                // When no sort was active before, the old key stays Name.
                if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
                {
                    eOldKey = GetSortKey(oOldSortedColumn);
                }
                if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
                {
                    eNewKey = GetSortKey(oNewSortedColumn);
                }

                // A None order returns before any backup or list change; any order other than the
                // three listed sorts ascending.
                switch (eNewSortOrder)
                {
                    case EnumSortOrder.None:
                        //なし設定時はソートされない
                        return;
                    case EnumSortOrder.Ascending:
                        bAscending = true;
                        break;
                    case EnumSortOrder.Descending:
                        bAscending = false;
                        break;
                    default:
                        break;
                }

                // The sort is recorded before the list is touched, so the backup holds the state
                // from before the sort.
                ParentWindow.BackupSortInfo(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);

                //最後の「新規行」以外のデータを抽出してソート対象データを初期化
                DeleteNullRowFromJudgeValueData();

                //グリッドのソート処理
                if (!SortExecute(bAscending, eNewKey, out sMessage))
                {
                    // A failed sort shows the message from JudgeValues.Sort and skips Commit; the
                    // finally block still restores the new-row line.
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    return;
                }

                ParentWindow.Commit(SetJudge.EnumOperationType.SortJudgeValue);
            }
            finally
            {
                AddNullRowToJudgeValueData();
            }
        }

        #endregion

        /// <summary>
        /// PreviewKeyDownイベント
        /// </summary>
        private void grdView_PreviewKeyDown(
            object sender,
            System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl + C
            if (e.Key == Key.C
             && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // 編集中の場合は、nullが入達するため除外する
                if (grdView.ActiveEditor != null)
                    return;

                // Ctrl+C, Ctrl+V, Ctrl+X and Delete are sent to SetJudge's commands with this
                // control as target, and the key is marked handled. The mask test lets other
                // modifiers pass, so Ctrl+Shift+C also copies rows. While a cell editor is open,
                // these keys are left to the editor.
                SetJudge.CopyCommand.Execute(null, this);
                e.Handled = true;
            }
            // Ctrl + V
            else if (e.Key == Key.V
             && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // 編集中の場合は、nullが入達するため除外する
                if (grdView.ActiveEditor != null)
                    return;

                SetJudge.PasteCommand.Execute(null, this);
                e.Handled = true;
            }
            // Ctrl + X
            else if (e.Key == Key.X
             && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // 編集中の場合は、nullが入達するため除外する
                if (grdView.ActiveEditor != null)
                    return;

                SetJudge.CutCommand.Execute(null, this);
                e.Handled = true;
            }
            // Delete
            else if (e.Key == Key.Delete)
            {
                // 編集中の場合は、nullが入達するため除外する
                if (grdView.ActiveEditor != null)
                    return;

                SetJudge.DeleteCommand.Execute(null, this);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                MlTableView tableView = sender as MlTableView;
                if (tableView != null)
                {
                    // Enter on the last visible column of any row but the last selects the next
                    // row. Example: 5 rows, focus on handle 2: isLastRow is false because 5 is not
                    // 2 + 1, so row 3 is selected.
                    bool isLastColumn = tableView.VisibleColumns.Last() == tableView.Grid.CurrentColumn;
                    bool isLastRow = tableView.Grid.VisibleRowCount == tableView.FocusedRowHandle + 1;

                    if (isLastColumn && !isLastRow)
                    {
                        grdView.ClearSelection();
                        grdView.SelectRow(tableView.FocusedRowHandle + 1);
                    }
                }
            }
        }
        #endregion イベントハンドラ
    }
}
