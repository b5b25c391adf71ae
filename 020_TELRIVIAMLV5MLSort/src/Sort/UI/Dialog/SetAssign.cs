/*
 * Runs a WPF dialog that links the input fields of layout files to sort items. The left grid lists
 * layout files, the middle grid shows the selected layout's fields with their assigned sort item
 * and character range, and the right grid lists the sort items. The dialog edits the caller's
 * collections of layout infos, judge values and input objects directly. Commands and popup edits
 * change them and record each change as an Add, Edit or Remove entry with its index. Commit
 * bundles the pending entries, in an order set per operation, into one undo step registered with
 * the dialog undo manager, and then clears them. Undo replays a step's entries backwards and
 * builds the matching redo entries, Redo replays those, and a flag keeps either replay from
 * recording new history.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.Sort.UI.Controls;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    /// <summary>
    /// SetAssign.xaml の相互作用ロジック
    /// </summary>
    public partial class SetAssign : ThemedWindowBase, IDialogUndoRedo
    {
        #region Private Const

        /// <summary>
        /// Holds the resource keys passed to GetString. Each constant is a key, not the displayed
        /// text, and the nested regions only group them.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                #region Window

                #region Window
                public const string Title = "Window.Title";
                #endregion

                #endregion

                #region FileDialog

                #region FileDialog
                public const string OpenLayoutTitle = "FileDialog.OpenLayoutTitle";
                #endregion

                #endregion

                #region MessageBoxText

                #region オープンダイアログのメッセージ
                /// <summary>
                /// Warnings used while adding layouts. A wrong extension and an already listed path
                /// take the file name as their format argument, while W_PlusOpen is shown with no
                /// argument when a layout needs a color printer that is not available.
                /// </summary>
                public const string W_UnsupportedFileType = "MessageBoxText.W_UnsupportedFileType";
                public const string W_PlusOpen = "MessageBoxText.W_PlusOpen";
                public const string W_AlreadyAdded = "MessageBoxText.W_AlreadyAdded";
                #endregion

                /// <summary>
                /// The two limit warnings take the limit as their argument: W_LayoutMaxOver gets
                /// Manager.Sort.MaxLayoutInfoCount from AddLayout, and W_SortMaxOver gets 9999 from
                /// the OK button.
                /// </summary>
                public const string W_LayoutMaxOver = "MessageBoxText.W_LayoutMaxOver";
                public const string W_SortMaxOver = "MessageBoxText.W_SortMaxOver";

                /// <summary>
                /// Delete confirmations for layouts. The single form takes the layout's displayed
                /// name, and the multiple form takes the selected row count as a string.
                /// </summary>
                public const string Q_DeleteSingleLayout = "MessageBoxText.Q_DeleteSingleLayout";
                public const string Q_DeleteMultipleLayout = "MessageBoxText.Q_DeleteMultipleLayout";

                /// <summary>
                /// Same pair for sort items. The single form takes the sort item's name, and the
                /// multiple form takes the selected row count.
                /// </summary>
                public const string Q_DeleteSingleSort = "MessageBoxText.Q_DeleteSingleSort";
                public const string Q_DeleteMultipleSort = "MessageBoxText.Q_DeleteMultipleSort";

                #region ダイアログクローズのメッセージ
                /// <summary>
                /// Asked by the Closing handler whenever the dialog closes without DialogResult set
                /// to true.
                /// </summary>
                public const string Q_CancelDialog = "MessageBoxText.Q_CancelDialog";
                #endregion

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Static routed commands, so every instance of the dialog shares the same command objects.
        /// Each has an Executed and CanExecute handler pair below. Undo and Redo are also raised
        /// from the window's Ctrl+Z and Ctrl+Y handling.
        /// </summary>
        public static RoutedCommand UndoCommand = new RoutedCommand();
        public static RoutedCommand RedoCommand = new RoutedCommand();
        public static RoutedCommand AddLayoutCommand = new RoutedCommand();
        public static RoutedCommand DeleteLayoutCommand = new RoutedCommand();
        public static RoutedCommand AlternateViewCommand = new RoutedCommand();
        public static RoutedCommand AutoAssignCommand = new RoutedCommand();
        public static RoutedCommand AutoCopyCommand = new RoutedCommand();
        public static RoutedCommand AllReleaseCommand = new RoutedCommand();
        public static RoutedCommand SelectAssignCommand = new RoutedCommand();
        public static RoutedCommand SelectCopyCommand = new RoutedCommand();
        public static RoutedCommand SelectReleaseCommand = new RoutedCommand();
        public static RoutedCommand AddSortCommand = new RoutedCommand();
        public static RoutedCommand DeleteSortCommand = new RoutedCommand();

        /// <summary>
        /// Working data. These initial objects are replaced in the constructor by the caller's
        /// collections, so every edit below lands in the objects the caller passed in.
        /// </summary>
        private ArrayOfLayoutInfo m_oLayoutInfos = new ArrayOfLayoutInfo();
        private LayoutJudgeInfo m_oLayoutJudgeInfo = new LayoutJudgeInfo();
        private ArrayOfInputObject m_oInputObjects = new ArrayOfInputObject();

        /// <summary>
        /// Null until the DialogUndoRedoManager property is set. While it is null, the Backup
        /// methods and both Commit overloads record nothing.
        /// </summary>
        private DialogUndoRedoManager m_oDialogUndoRedoManager;
        /// <summary>
        /// Read only by the parameterless Commit, which registers it as the single entry of a step.
        /// </summary>
        private object m_oBackUp;

        /// <summary>
        /// True only while Undo or Redo runs, and reset in their finally blocks. While it is set,
        /// the Backup methods and Commit skip recording, so replaying a step never adds history of
        /// its own.
        /// </summary>
        private bool m_bUndoRedoRun = false;

        #region Private Enum

        /// <summary>
        /// Chooses whether a layout row shows its file name without extension or its full path. The
        /// AlternateView command toggles it.
        /// </summary>
        private enum EnumDisplayFormat
        {
            FileName,
            FullPath,
        }

        #endregion

        #region DependencyProperty

        /// <summary>
        /// Defaults to false. When true, AddLayout builds assignments for every listed field of a
        /// newly added layout, creating sort items where no matching one exists, and then rebuilds
        /// the sort grid.
        /// </summary>
        static private readonly DependencyProperty IsAutoCreateSortItemProperty = DependencyProperty.Register(
            "IsAutoCreateSortItem", typeof(bool), typeof(SetAssign), new PropertyMetadata(false));

        private bool IsAutoCreateSortItem
        {
            get
            {
                return (bool)GetValue(IsAutoCreateSortItemProperty);
            }

            set
            {
                SetValue(IsAutoCreateSortItemProperty, value);
            }
        }
        #endregion

        #region LayoutItem

        /// <summary>
        /// One row of the layout grid, built by CreateLayoutItem from a loaded layout file.
        /// FullPath is the key used throughout the dialog to find the matching LayoutInfo, judge
        /// value and undo target for a row.
        /// </summary>
        private class LayoutItem : MLDataBase
        {
            private int m_nAssignCount = 0;

            /// <summary>
            /// Static, so one setting covers every LayoutItem, not just this dialog's rows.
            /// UpdateDisplayFormat must be called on each item for bound views to pick up a change.
            /// </summary>
            static public EnumDisplayFormat DisplayFormat = EnumDisplayFormat.FileName;

            /// <summary>
            /// Computed from DisplayFormat on every read. It raises no change notice of its own,
            /// which is why UpdateDisplayFormat exists.
            /// </summary>
            public string LayoutName
            {
                get
                {
                    if (DisplayFormat.Equals(EnumDisplayFormat.FileName))
                    {
                        return FileName;
                    }
                    else
                    {
                        return FullPath;
                    }
                }
            }

            public string FullPath
            {
                get;
                set;
            }

            public string FileName
            {
                get;
                set;
            }

            /// <summary>
            /// Number of the layout's Input objects whose IsPrintNumber is false, which are the
            /// fields UpdateInputNameView lists.
            /// </summary>
            public int ItemCount
            {
                get;
                set;
            }

            /// <summary>
            /// Number of fields with an assignment, computed by UpdateAssignCount. The setter
            /// raises a change notice so the bound cell refreshes.
            /// </summary>
            public int AssignCount
            {
                get
                {
                    return m_nAssignCount;
                }

                set
                {
                    m_nAssignCount = value;

                    NotifyPropertyChanged("AssignCount");
                }
            }

            public MLFile MLFile
            {
                get;
                set;
            }

            public void UpdateDisplayFormat()
            {
                NotifyPropertyChanged("LayoutName");
            }

            /// <summary>
            /// Copies every field and clones the loaded MLFile, so an undo snapshot built from this
            /// item does not follow later changes to the live item's file object.
            /// </summary>
            public override object Clone()
            {
                LayoutItem oItem = new LayoutItem();

                oItem.FullPath = this.FullPath;
                oItem.FileName = this.FileName;
                oItem.ItemCount = this.ItemCount;
                oItem.AssignCount = this.AssignCount;

                if (this.MLFile != null)
                {
                    oItem.MLFile = this.MLFile.Clone() as MLFile;
                }
                else
                {
                    oItem.MLFile = null;
                }

                return oItem;
            }
        }

        /// <summary>
        /// Deep-copying collection of layout rows; each element is copied through LayoutItem.Clone.
        /// </summary>
        private class ArrayOfLayoutItem : MLDataCollectionBase<LayoutItem>
        {
            public override object Clone()
            {
                ArrayOfLayoutItem oItems = new ArrayOfLayoutItem();

                foreach (LayoutItem oItem in this)
                {
                    oItems.Add(oItem.Clone() as LayoutItem);
                }

                return oItems;
            }
        }

        #endregion

        #region SortItem

        /// <summary>
        /// One row of the sort grid, built by UpdateSortName. Input points at the live object in
        /// m_oInputObjects, and its ObjectID is what assignments store as SortObjectID.
        /// </summary>
        private class SortItem : MLDataBase
        {
            public string Name
            {
                get;
                set;
            }

            public int Length
            {
                get;
                set;
            }

            public Input Input
            {
                get;
                set;
            }

            /// <summary>
            /// Copies Name and Length only; the copy's Input stays null.
            /// </summary>
            public override object Clone()
            {
                SortItem oItem = new SortItem();

                oItem.Name = this.Name;
                oItem.Length = this.Length;

                return oItem;
            }
        }

        #endregion

        #region InputItem

        /// <summary>
        /// One row of the input grid for the selected layout, built by UpdateInputNameView.
        /// ObjectID identifies the layout field, SortObjectID and SortName identify the assigned
        /// sort item, and StartPosValue and EndPosValue hold the character range, where 0 means no
        /// range.
        /// </summary>
        public class InputItem : MLDataBase
        {
            public string InputName
            {
                get;
                set;
            }

            public int Length
            {
                get;
                set;
            }

            public string ObjectID
            {
                get;
                set;
            }

            public string SortObjectID
            {
                get;
                set;
            }

            public string SortName
            {
                get;
                set;
            }

            public int StartPosValue
            {
                get;
                set;
            }

            public int EndPosValue
            {
                get;
                set;
            }

            #region Property for XAML bind

            /// <summary>
            /// Read-only views of the positions for binding. A value of 0 maps to null, so an
            /// unassigned row shows an empty cell instead of 0, while a range of 1 to 8 shows as 1
            /// and 8.
            /// </summary>
            public int? StartPos
            {
                get
                {
                    if (StartPosValue == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return StartPosValue;
                    }
                }
            }

            public int? EndPos
            {
                get
                {
                    if (EndPosValue == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return EndPosValue;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Decided by SortName alone. A row whose SortObjectID is set but whose sort item could
            /// not be found, leaving SortName null in UpdateInputNameView, counts as unassigned.
            /// </summary>
            public bool IsAssigned
            {
                get
                {
                    if (string.IsNullOrEmpty(SortName))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            /// <summary>
            /// Clears only this row. The AssignmentItem in the layout info is removed separately by
            /// RemoveAssignmentItems, which every caller runs right after this.
            /// </summary>
            public void ReleaseAssignment()
            {
                SortObjectID = string.Empty;
                SortName = string.Empty;

                StartPosValue = 0;
                EndPosValue = 0;

                UpdateView();
            }

            /// <summary>
            /// Raises change notices for the three bound columns. Callers must call it after
            /// setting the fields directly, because those auto-properties raise nothing themselves.
            /// </summary>
            public void UpdateView()
            {
                NotifyPropertyChanged("SortName");
                NotifyPropertyChanged("StartPos");
                NotifyPropertyChanged("EndPos");
            }

            /// <summary>
            /// Copies every value field. PART_Editor_PopupOpening works on such a copy so that
            /// popup edits do not touch the grid row before OK.
            /// </summary>
            public override object Clone()
            {
                InputItem oItem = new InputItem();

                oItem.InputName = this.InputName;
                oItem.Length = this.Length;
                oItem.ObjectID = this.ObjectID;
                oItem.SortObjectID = this.SortObjectID;
                oItem.SortName = this.SortName;
                oItem.StartPosValue = this.StartPosValue;
                oItem.EndPosValue = this.EndPosValue;

                return oItem;
            }
        }

        #endregion

        #region Private Enum

        /// <summary>
        /// Kind of change an undo entry records. Undo reverses it: an Add removes at Index, an Edit
        /// puts back the saved object, and a Remove inserts the saved object at Index. Each
        /// reversal records the opposite entry for redo.
        /// </summary>
        private enum EnumObjectEditType
        {
            Add,
            Edit,
            Remove,
        }

        /// <summary>
        /// User operation that one undo step belongs to. Commit uses it to choose which pending
        /// lists go into the step, and Undo and Redo use it to choose how to refresh the grids
        /// afterwards.
        /// </summary>
        private enum EnumOperationType
        {
            AddLayout,
            DeleteLayout,
            AutoAssign,
            AutoCopy,
            AllRelease,
            SelectAssign,
            SelectCopy,
            SelectRelease,
            AddSort,
            DeleteSort,
        }

        /// <summary>
        /// Says which of the five pending lists a Buffer entry carries, so Undo and Redo can send
        /// it to the matching Execute method.
        /// </summary>
        private enum EnumBufferType
        {
            LayoutInfo,
            LayoutJudgeValue,
            LayoutItem,
            AssignmentItem,
            InputObject,
        }

        // 現在見ているレイアウトGrid情報

        private class UndoLayoutInfoInfo
        {
            // 操作種別
            public EnumObjectEditType Type { get; set; }

            // 操作情報
            public LayoutInfo LayoutInfo { get; set; }

            // 配列位置(Addの場合は追加位置、Editは編集位置、Removeは編集前位置)
            public int Index { get; set; }

            /// <summary>
            /// Deep copy, used whenever whole entry lists are cloned before storage or replay.
            /// </summary>
            public UndoLayoutInfoInfo Clone()
            {
                UndoLayoutInfoInfo oNew = new UndoLayoutInfoInfo();
                oNew.Type = this.Type;
                oNew.Index = this.Index;

                if (LayoutInfo != null)
                {
                    oNew.LayoutInfo = LayoutInfo.Clone() as LayoutInfo;
                }
                else
                {
                    oNew.LayoutInfo = null;
                }
                return oNew;
            }

            /// <summary>
            /// Snapshot factory. It clones the given LayoutInfo so later edits to the live object
            /// do not alter the stored entry, and keeps null as null for Add entries, which need
            /// only the index.
            /// </summary>
            public static UndoLayoutInfoInfo Create(EnumObjectEditType eType, int nIndex, LayoutInfo oLayoutInfo)
            {
                UndoLayoutInfoInfo oNew = new UndoLayoutInfoInfo();
                oNew.Type = eType;
                oNew.Index = nIndex;

                if (oLayoutInfo != null)
                {
                    oNew.LayoutInfo = oLayoutInfo.Clone() as LayoutInfo;
                }
                else
                {
                    oNew.LayoutInfo = null;
                }
                return oNew;
            }
        }

        /// <summary>
        /// Clone copies each entry through its own Clone, so a stored list shares no entry objects
        /// with the list it came from. The other ArrayOfUndo lists below work the same way.
        /// </summary>
        private class ArrayOfUndoLayoutInfoInfo : List<UndoLayoutInfoInfo>
        {
            public ArrayOfUndoLayoutInfoInfo Clone()
            {
                ArrayOfUndoLayoutInfoInfo oNewArray = new ArrayOfUndoLayoutInfoInfo();

                foreach (UndoLayoutInfoInfo item in this)
                {
                    oNewArray.Add(item.Clone());
                }

                return oNewArray;
            }
        }

        // 現在見ているレイアウトジャッジ情報
        private class UndoLayoutJudgeValueInfo
        {
            // 操作種別
            public EnumObjectEditType Type { get; set; }

            // 操作情報
            public LayoutJudgeValue LayoutJudgeValue { get; set; }

            // 配列位置(Addの場合は追加位置、Editは編集位置、Removeは編集前位置)
            public int Index { get; set; }

            /// <summary>
            /// Deep copy of the entry, including its judge value.
            /// </summary>
            public UndoLayoutJudgeValueInfo Clone()
            {
                UndoLayoutJudgeValueInfo oNew = new UndoLayoutJudgeValueInfo();
                oNew.Type = this.Type;
                oNew.Index = this.Index;

                if (LayoutJudgeValue != null)
                {
                    oNew.LayoutJudgeValue = LayoutJudgeValue.Clone() as LayoutJudgeValue;
                }
                else
                {
                    oNew.LayoutJudgeValue = null;
                }
                return oNew;
            }

            /// <summary>
            /// Clones the given judge value at the moment of the call. DeleteLayoutCommandExecuted
            /// calls it before removing the value.
            /// </summary>
            public static UndoLayoutJudgeValueInfo Create(EnumObjectEditType eType, int nIndex, LayoutJudgeValue oLayoutJudgeValue)
            {
                UndoLayoutJudgeValueInfo oNew = new UndoLayoutJudgeValueInfo();
                oNew.Type = eType;
                oNew.Index = nIndex;

                if (oLayoutJudgeValue != null)
                {
                    oNew.LayoutJudgeValue = oLayoutJudgeValue.Clone() as LayoutJudgeValue;
                }
                else
                {
                    oNew.LayoutJudgeValue = null;
                }
                return oNew;
            }
        }

        private class ArrayOfUndoLayoutJudgeValueInfo : List<UndoLayoutJudgeValueInfo>
        {
            public ArrayOfUndoLayoutJudgeValueInfo Clone()
            {
                ArrayOfUndoLayoutJudgeValueInfo oNewArray = new ArrayOfUndoLayoutJudgeValueInfo();

                foreach (UndoLayoutJudgeValueInfo item in this)
                {
                    oNewArray.Add(item.Clone());
                }

                return oNewArray;
            }
        }

        // 現在見ているレイアウト情報
        private class UndoLayoutItemInfo
        {
            // 操作種別
            public EnumObjectEditType Type { get; set; }

            // 操作情報
            public LayoutItem LayoutItem { get; set; }

            // 配列位置(Addの場合は追加位置、Editは編集位置、Removeは編集前位置)
            public int Index { get; set; }

            /// <summary>
            /// Deep copy; LayoutItem.Clone also clones the row's loaded MLFile.
            /// </summary>
            public UndoLayoutItemInfo Clone()
            {
                UndoLayoutItemInfo oNew = new UndoLayoutItemInfo();
                oNew.Type = this.Type;
                oNew.Index = this.Index;

                if (this.LayoutItem != null)
                {
                    oNew.LayoutItem = this.LayoutItem.Clone() as LayoutItem;
                }
                else
                {
                    oNew.LayoutItem = null;
                }
                return oNew;
            }

            /// <summary>
            /// Clones the row at call time. For Remove entries, this snapshot is what undo inserts
            /// back into m_oLayoutItems.
            /// </summary>
            public static UndoLayoutItemInfo Create(EnumObjectEditType eType, int nIndex, LayoutItem oLayoutItem)
            {
                UndoLayoutItemInfo oNew = new UndoLayoutItemInfo();
                oNew.Type = eType;
                oNew.Index = nIndex;

                if (oLayoutItem != null)
                {
                    oNew.LayoutItem = oLayoutItem.Clone() as LayoutItem;
                }
                else
                {
                    oNew.LayoutItem = null;
                }
                return oNew;
            }
        }

        private class ArrayOfUndoLayoutItemInfo : List<UndoLayoutItemInfo>
        {
            public ArrayOfUndoLayoutItemInfo Clone()
            {
                ArrayOfUndoLayoutItemInfo oNewArray = new ArrayOfUndoLayoutItemInfo();

                foreach (UndoLayoutItemInfo item in this)
                {
                    oNewArray.Add(item.Clone());
                }

                return oNewArray;
            }
        }

        // 現在見ているアサイン情報
        private class UndoAssignmentItemInfo
        {
            // 操作種別
            public EnumObjectEditType Type { get; set; }

            // レイアウトファイルフルパス
            public string LayoutFilePath { get; set; }

            // 操作情報
            public AssignmentItem AssignmentItem { get; set; }

            // 配列位置(Addの場合は追加位置、Editは編集位置、Removeは編集前位置)
            public int Index { get; set; }

            /// <summary>
            /// Also copies LayoutFilePath, which undo and redo use to find the owning LayoutInfo
            /// again by FullPath.
            /// </summary>
            public UndoAssignmentItemInfo Clone()
            {
                UndoAssignmentItemInfo oNew = new UndoAssignmentItemInfo();
                oNew.Type = this.Type;
                oNew.Index = this.Index;
                oNew.LayoutFilePath = this.LayoutFilePath;

                if (AssignmentItem != null)
                {
                    oNew.AssignmentItem = AssignmentItem.Clone() as AssignmentItem;
                }
                else
                {
                    oNew.AssignmentItem = null;
                }
                return oNew;
            }

            /// <summary>
            /// Clones the assignment at call time and records the path of its layout. Edit entries
            /// must therefore be created before the live item is changed, as UpdateAssignmentItems
            /// does.
            /// </summary>
            public static UndoAssignmentItemInfo Create(EnumObjectEditType eType, int nIndex, AssignmentItem oAssignmentItem, string sLayoutFilePath)
            {
                UndoAssignmentItemInfo oNew = new UndoAssignmentItemInfo();
                oNew.Type = eType;
                oNew.Index = nIndex;
                oNew.LayoutFilePath = sLayoutFilePath;

                if (oAssignmentItem != null)
                {
                    oNew.AssignmentItem = oAssignmentItem.Clone() as AssignmentItem;
                }
                else
                {
                    oNew.AssignmentItem = null;
                }
                return oNew;
            }
        }

        private class ArrayOfUndoAssignmentItemInfo : List<UndoAssignmentItemInfo>
        {
            public ArrayOfUndoAssignmentItemInfo Clone()
            {
                ArrayOfUndoAssignmentItemInfo oNewArray = new ArrayOfUndoAssignmentItemInfo();

                foreach (UndoAssignmentItemInfo item in this)
                {
                    oNewArray.Add(item.Clone());
                }

                return oNewArray;
            }
        }

        // 現在見ている入力物体情報
        private class UndoInputObjectInfo
        {
            // 操作種別
            public EnumObjectEditType Type { get; set; }

            // 操作情報
            public Input Input { get; set; }

            // 配列位置(Addの場合は追加位置、Editは編集位置、Removeは編集前位置)
            public int Index { get; set; }

            /// <summary>
            /// Deep copy of the entry, including its Input.
            /// </summary>
            public UndoInputObjectInfo Clone()
            {
                UndoInputObjectInfo oNew = new UndoInputObjectInfo();

                oNew.Type = this.Type;
                oNew.Index = this.Index;

                if (this.Input != null)
                {
                    oNew.Input = this.Input.Clone() as Input;
                }
                else
                {
                    oNew.Input = null;
                }
                return oNew;
            }

            /// <summary>
            /// Accepts any InputObject but keeps it only as an Input: the clone is cast with as, so
            /// a clone of another type is stored as null.
            /// </summary>
            public static UndoInputObjectInfo Create(EnumObjectEditType eType, int nIndex, InputObject oInputObject)
            {
                UndoInputObjectInfo oNew = new UndoInputObjectInfo();

                oNew.Type = eType;
                oNew.Index = nIndex;

                if (oInputObject != null)
                {
                    oNew.Input = oInputObject.Clone() as Input;
                }
                else
                {
                    oNew.Input = null;
                }
                return oNew;
            }
        }

        /// <summary>
        /// Deep-copying list of sort item entries.
        /// </summary>
        private class ArrayOfUndoInputObjectInfo : List<UndoInputObjectInfo>
        {
            public ArrayOfUndoInputObjectInfo Clone()
            {
                ArrayOfUndoInputObjectInfo oNewArray = new ArrayOfUndoInputObjectInfo();

                foreach (UndoInputObjectInfo item in this)
                {
                    oNewArray.Add(item.Clone());
                }

                return oNewArray;
            }
        }

        /// <summary>
        /// Operation entries carry only the target layout used to refresh the views. Buffer entries
        /// carry a list of data changes to replay.
        /// </summary>
        private enum EnumUndoRedoItemType
        {
            Operation,
            Buffer,
        }

        /// <summary>
        /// Element stored in a BufferItem under TypeName. Undo and Redo cast every element read
        /// under that key back to this type.
        /// </summary>
        private class MyUndoRedoItem
        {
            public EnumUndoRedoItemType UndoRedoItemType
            {
                get;
                set;
            }

            public EnumOperationType OperationType
            {
                get;
                set;
            }

            public EnumBufferType BufferType
            {
                get;
                set;
            }

            public object Data
            {
                get;
                set;
            }

            /// <summary>
            /// Every overload wraps one element in a new list, the shape SetBufferItems receives.
            /// This overload builds an Operation entry without a target layout, as AddSort uses.
            /// </summary>
            public static List<object> CreateBufferItem(EnumOperationType eOperationType)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Operation;
                oNewItem.OperationType = eOperationType;
                oNewItem.Data = null;

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            /// <summary>
            /// Operation entry holding the layout the operation worked on. The LayoutItem reference
            /// is stored as given, not cloned, and null makes Undo and Redo skip their focus
            /// handling.
            /// </summary>
            public static List<object> CreateBufferItem(EnumOperationType eOperationType, LayoutItem oLayoutItem)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Operation;
                oNewItem.OperationType = eOperationType;
                oNewItem.Data = oLayoutItem;

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            /// <summary>
            /// Buffer entry for layout info changes. The list is cloned here, so Commit can reset
            /// its pending list right afterwards without affecting the stored step. The four
            /// overloads below do the same for their lists.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoLayoutInfoInfo oUndoLayoutInfoInfos)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Buffer;
                oNewItem.BufferType = EnumBufferType.LayoutInfo;
                oNewItem.Data = oUndoLayoutInfoInfos.Clone();

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoLayoutJudgeValueInfo oUndoLayoutJudgeValueInfos)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Buffer;
                oNewItem.BufferType = EnumBufferType.LayoutJudgeValue;
                oNewItem.Data = oUndoLayoutJudgeValueInfos.Clone();

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoLayoutItemInfo oUndoLayoutItemInfos)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Buffer;
                oNewItem.BufferType = EnumBufferType.LayoutItem;
                oNewItem.Data = oUndoLayoutItemInfos.Clone();

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoAssignmentItemInfo oUndoAssignmentItemInfos)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Buffer;
                oNewItem.BufferType = EnumBufferType.AssignmentItem;
                oNewItem.Data = oUndoAssignmentItemInfos.Clone();

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoInputObjectInfo oUndoInputObjectInfos)
            {
                List<object> oBufferItem = new List<object>();

                MyUndoRedoItem oNewItem = new MyUndoRedoItem();
                oNewItem.UndoRedoItemType = EnumUndoRedoItemType.Buffer;
                oNewItem.BufferType = EnumBufferType.InputObject;
                oNewItem.Data = oUndoInputObjectInfos.Clone();

                oBufferItem.Add(oNewItem);

                return oBufferItem;
            }
        }

        /// <summary>
        /// Rows of the layout grid. They are matched to m_oLayoutInfos by FullPath, not by index,
        /// because sorting the grid reorders only this list.
        /// </summary>
        ArrayOfLayoutItem m_oLayoutItems = new ArrayOfLayoutItem();

        /// <summary>
        /// Pending undo entries, one list per kind of data. Backup methods append to them during an
        /// operation, and Commit copies them into one step and replaces them with empty lists.
        /// </summary>
        ArrayOfUndoLayoutInfoInfo m_oUndoLayoutInfoInfos = new ArrayOfUndoLayoutInfoInfo();
        ArrayOfUndoLayoutJudgeValueInfo m_oUndoLayoutJudgeValueInfos = new ArrayOfUndoLayoutJudgeValueInfo();
        ArrayOfUndoLayoutItemInfo m_oUndoLayoutItemInfos = new ArrayOfUndoLayoutItemInfo();
        ArrayOfUndoAssignmentItemInfo m_oUndoAssignmentItemInfos = new ArrayOfUndoAssignmentItemInfo();
        ArrayOfUndoInputObjectInfo m_oUndoInputObjectInfos = new ArrayOfUndoInputObjectInfo();

        #endregion

        /// <summary>
        /// The out flag tells the caller that a stored layout needs a color printer that is not
        /// available, in which case loading of the layout rows stops at that layout.
        /// InitializeComponent has to run first because both update calls assign grid sources.
        /// </summary>
        public SetAssign(ArrayOfLayoutInfo oLayoutInfos, LayoutJudgeInfo oLayoutJudgeInfo, ArrayOfInputObject oInputObjects, out bool bIsContainColorLayout)
        {
            InitializeComponent();

            Title = GetString(Const.ResourceKeys.Title);

            m_oLayoutInfos = oLayoutInfos;
            m_oLayoutJudgeInfo = oLayoutJudgeInfo;
            m_oInputObjects = oInputObjects;

            // Builds a row for each stored layout, in order, until the first one that fails the
            // color printer check. Layouts whose file cannot be opened or read get no row.
            UpdateLayoutName(out bIsContainColorLayout);

            UpdateSortName();
        }

        /// <summary>
        /// 設定画面の操作を元に戻す/やり直す機能を提供する機能で用いる情報の参照/設定を行います。
        /// </summary>
        public DialogUndoRedoManager DialogUndoRedoManager
        {
            get
            {
                return m_oDialogUndoRedoManager;
            }
            set
            {
                // Setting the manager also registers this dialog as its Dialog. Until it is set,
                // no change is recorded for undo, and the Undo and Redo CanExecute handlers need
                // it to be non-null.
                m_oDialogUndoRedoManager = value;
                if (m_oDialogUndoRedoManager != null)
                {
                    m_oDialogUndoRedoManager.Dialog = this;
                }
            }
        }

        #region Layout

        private void AddLayout(IEnumerable<string> oFileNames)
        {
            // The limit is checked against the number of files offered, before any of them is
            // filtered out. With a limit of 10, 8 rows and 3 dropped files, 11 > 10 rejects all
            // three, even if one of them would be skipped later.
            if (m_oLayoutItems.Count + oFileNames.Count() > Manager.Sort.MaxLayoutInfoCount)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.W_LayoutMaxOver, Manager.Sort.MaxLayoutInfoCount), MessageBoxButton.OK, null, "#AppName#");

                return;
            }

            // Row count before the loop. If it is unchanged at the end, nothing was added and
            // focus stays where it was.
            int nFocusedRowHandle = m_oLayoutItems.Count;

            foreach (string sFileName in oFileNames)
            {
                // Compares the extension without its leading dot, ignoring case, with the
                // registered layout extension. A mismatch warns and skips only this file.
                string sExt = Path.GetExtension(sFileName).TrimStart(new char[] { '.' });
                string sRegExt = Library.GetFileExt(EnumFileType.Layout);
                if (!sExt.Equals(sRegExt, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.W_UnsupportedFileType, sFileName), MessageBoxButton.OK, null, "#AppName#");
                    continue;
                }
                // A file is a duplicate when a stored layout has exactly the same FullPath string,
                // compared with the ordinal, case-sensitive string equality of ==.
                if (m_oLayoutInfos.Any(oElement => oElement.FullPath == sFileName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.W_AlreadyAdded, sFileName), MessageBoxButton.OK, null, "#AppName#");
                    continue;
                }

                bool bIsContainColorLayout;
                LayoutItem oNewLayoutItem = CreateLayoutItem(sFileName, out bIsContainColorLayout);

                // A color layout ends the whole batch at once, with no grid refresh and no Commit.
                // Layouts added earlier in this loop stay in the collections, and their pending
                // entries wait for the next Commit.
                if (bIsContainColorLayout)
                {
                    return;
                }

                if (oNewLayoutItem != null)
                {
                    LayoutInfo oLayoutInfo;

                    // The backup comes before Add and uses the current count as its index, so
                    // undoing this Add removes exactly the row appended here.
                    int nItemInfoIndex = m_oLayoutItems.Count;
                    BackupLayoutItem(EnumObjectEditType.Add, nItemInfoIndex, null);
                    m_oLayoutItems.Add(oNewLayoutItem);

                    // The new info starts with an empty assignment list, which CreateAssignments
                    // fills before the info is added to m_oLayoutInfos.
                    oLayoutInfo = new LayoutInfo() { FileName = sFileName, AssignmentItems = new ArrayOfAssignmentItem() };

                    if (IsAutoCreateSortItem)
                    {
                        CreateAssignments(oNewLayoutItem, oLayoutInfo);
                    }

                    // Same pattern as for the row: record the index the info will take, then
                    // append it.
                    int nInfoIndex = m_oLayoutInfos.Count;
                    BackupLayoutInfo(EnumObjectEditType.Add, nInfoIndex, null);
                    m_oLayoutInfos.Add(oLayoutInfo);

                    // This runs after the info is in m_oLayoutInfos because UpdateAssignCount
                    // looks it up there. The count set inside CreateLayoutItem was taken before
                    // that, so it is 0 for a new layout.
                    if (IsAutoCreateSortItem)
                    {
                        UpdateAssignCount(oNewLayoutItem);
                    }
                }
            }

            // Reassigned after the loop so the grid is bound to the row list even if it had no
            // source before.
            grdLayoutName.ItemsSource = m_oLayoutItems;
            if (m_oLayoutItems.Count != nFocusedRowHandle)
            {
                grdLayoutNameView.SetGridFocus(m_oLayoutItems.Last());
            }

            // Runs even when every file was rejected, so the step may hold empty lists. Besides
            // the pending lists, the step records the selected row as its target.
            Commit(EnumOperationType.AddLayout);

            // Auto-created assignments may have added sort items, so the sort grid is rebuilt.
            if (IsAutoCreateSortItem)
            {
                UpdateSortName();
            }
        }

        /// <summary>
        /// For each listed field of the layout, reuses the first sort item with the same name whose
        /// InputMaxLength equals the field's InputLength, and otherwise creates one. Every match or
        /// creation adds an assignment covering the whole field. For example, a field Code of
        /// length 8 with no sort item Code of maximum length 8 gets a new sort item Code and an
        /// assignment from 1 to 8.
        /// </summary>
        private void CreateAssignments(LayoutItem oLayoutItem, LayoutInfo oLayoutInfo)
        {
            foreach (Input oInput in oLayoutItem.MLFile.InputSettings.InputObjects.OfType<Input>().Where(oElement => oElement.IsPrintNumber == false))
            {
                // Names are compared with ordinal string equality, and a sort item with the same
                // name but a different maximum length does not match.
                Input oSortInput = m_oInputObjects.OfType<Input>().FirstOrDefault(oElement => oElement.Name == oInput.Name && oElement.InputMaxLength == oInput.InputLength);

                if (oSortInput == null)
                {
                    oSortInput = CreateInput(oInput.Name, oInput.InputLength);

                    if (oSortInput != null)
                    {
                        // Recorded as an Add at the end of m_oInputObjects before the item is
                        // added, so undo removes the item created here.
                        int nInputIndex = m_oInputObjects.Count;
                        BackupInputObject(EnumObjectEditType.Add, nInputIndex, null);
                        m_oInputObjects.AddNewObject(oSortInput);
                    }
                }

                if (oSortInput != null)
                {
                    AssignmentItem oAssignItem = new AssignmentItem();
                    oAssignItem.ObjectID = oInput.ObjectID;
                    // If CreateInput could not produce a unique name it returns null, and the
                    // field is then left unassigned.
                    oAssignItem.SortObjectID = oSortInput.ObjectID;
                    // The range always starts at the first character and runs to the field's full
                    // InputLength.
                    oAssignItem.StartPos = 1;
                    oAssignItem.EndPos = oInput.InputLength;

                    oLayoutInfo.AssignmentItems.Add(oAssignItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds rows for the layouts already in m_oLayoutInfos, in their order. It stops at the
        /// first layout that needs an unavailable color printer, which leaves that layout and all
        /// later ones without rows and leaves the grid source unset.
        /// </summary>
        private void UpdateLayoutName(out bool bIsContainColorLayout)
        {
            bIsContainColorLayout = false;
            foreach (LayoutInfo oInfo in m_oLayoutInfos)
            {
                LayoutItem oNewLayoutItem = CreateLayoutItem(oInfo.FullPath, out bIsContainColorLayout);

                if (bIsContainColorLayout)
                {
                    return;
                }

                if (oNewLayoutItem != null)
                {
                    m_oLayoutItems.Add(oNewLayoutItem);
                }
            }

            grdLayoutName.ItemsSource = m_oLayoutItems;
        }

        /// <summary>
        /// Opens the file for reference and loads it, and any failure returns null with the flag
        /// false. A layout whose device type is the color printer while no color printer is
        /// available shows W_PlusOpen, sets the flag and also returns null.
        /// </summary>
        private LayoutItem CreateLayoutItem(string sFileName, out bool bIsContainColorLayout)
        {
            bIsContainColorLayout = false;
            FileStream oStream;
            MLFile oMLFile;
            string sMessage;

            //oStreamは、中で開いたストリームが返ってくる。戻り値がNULLの場合は失敗。
            oStream = Library.OpenMLFile(sFileName, EnumOpenMode.Refer, out sMessage);
            // A null stream means opening failed, and the message text in sMessage is not shown by
            // this method.
            if (oStream == null)
            {
                return null;
            }
            oMLFile = Library.LoadMLFile(oStream, out sMessage);

            if (oMLFile == null)
            {
                return null;
            }

            if ((Manager.App.IsAvailableColorPrinter == false) && 
                (oMLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter) )
            {
                bIsContainColorLayout = true;
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.W_PlusOpen), MessageBoxButton.OK, null, "#AppName#");

                return null;
            }

            LayoutItem oLayoutItem = new LayoutItem();
            oLayoutItem.FullPath = sFileName;
            oLayoutItem.FileName = Path.GetFileNameWithoutExtension(sFileName);
            // Print-number inputs are left out of ItemCount, matching the rows UpdateInputNameView
            // lists.
            oLayoutItem.ItemCount = oMLFile.InputSettings.InputObjects.OfType<Input>().Count(oElement => oElement.IsPrintNumber == false);
            oLayoutItem.MLFile = oMLFile;

            // Looks up this path in m_oLayoutInfos, so a layout that has not been added yet gets a
            // count of 0.
            UpdateAssignCount(oLayoutItem);

            return oLayoutItem;
        }

        /// <summary>
        /// Counts the layout's Input objects that have an assignment with the same ObjectID in the
        /// LayoutInfo found by FullPath. Unlike ItemCount, this count does not skip print-number
        /// inputs. With no matching info the count is 0. For example, fields A, B and C with
        /// assignments for A and C give 2.
        /// </summary>
        private void UpdateAssignCount(LayoutItem oLayoutItem)
        {
            int nCount = 0;

            LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);
            if (oLayoutInfo != null)
            {
                foreach (Input oInput in oLayoutItem.MLFile.InputSettings.InputObjects.OfType<Input>())
                {
                    if (oLayoutInfo.AssignmentItems.Any((oElement) => oElement.ObjectID == oInput.ObjectID))
                    {
                        nCount++;
                    }
                }
            }

            oLayoutItem.AssignCount = nCount;
        }
        #endregion

        #region Sort

        /// <summary>
        /// Builds a new collection on each call, ordered by InputOrder, and replaces the sort
        /// grid's source. It must be called after any change to m_oInputObjects for the grid to
        /// show that change.
        /// </summary>
        private void UpdateSortName()
        {
            ObservableCollection<SortItem> oItems = new ObservableCollection<SortItem>();

            foreach (Input oInput in m_oInputObjects.OfType<Input>().OrderBy(oElement => oElement.InputOrder))
            {
                oItems.Add(new SortItem() { Name = oInput.Name, Length = oInput.InputMaxLength, Input = oInput });
            }

            grdSortName.ItemsSource = oItems;
        }

        #endregion

        #region InputItem

        /// <summary>
        /// Uses the row's field name and length.
        /// </summary>
        private Input CreateInput(InputItem oInputItem)
        {
            return CreateInput(oInputItem.InputName, oInputItem.Length);
        }

        /// <summary>
        /// Returns a new sort Input with a fresh ObjectID from m_oInputObjects, or null when the
        /// name is taken and GetPasteName returns false. The item is not added here; callers back
        /// it up and add it. Both InputLength and InputMaxLength get the given length, so
        /// CreateAssignments later matches the item for the same name and length.
        /// </summary>
        private Input CreateInput(string sInputName, int nInputLength)
        {
            Input oInput = new Input();
            oInput.ObjectID = m_oInputObjects.GetNewObjectID();
            // A free name is used as it is. A name already in use is replaced by the one
            // GetPasteName returns from the list of current names, with 128 as its third argument.
            if (m_oInputObjects.ContainsName(sInputName))
            {
                string sPasteName;
                if (LibString.GetPasteName(m_oInputObjects.GetNames(), sInputName, 128, out sPasteName))
                {
                    oInput.Name = sPasteName;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                oInput.Name = sInputName;
            }

            oInput.InputLength = nInputLength;
            oInput.InputMaxLength = nInputLength;

            // input対象のフィールドではないのでis_rowはNGにしておく
            oInput.VariableLength = nInputLength;
            oInput.IsRow = false;

            oInput.IsPrintNumber = false;

            return oInput;
        }
        #endregion

        #region AssignmentItem

        /// <summary>
        /// Works only on the first selected layout row and only if that row has a LayoutInfo. When
        /// the field has no assignment there, nothing changes and nothing is recorded.
        /// </summary>
        private void RemoveAssignmentItems(InputItem oInputItem)
        {
            if (grdLayoutNameView.SelectedRows.Count > 0)
            {
                LayoutItem oLayoutItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;
                if (oLayoutItem != null)
                {
                    LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);
                    if (oLayoutInfo != null)
                    {
                        AssignmentItem oDeleteItem = oLayoutInfo.AssignmentItems.FirstOrDefault((oElement) => oElement.ObjectID == oInputItem.ObjectID);
                        if (oDeleteItem != null)
                        {
                            // The index is read before removal so undo can insert the item back at
                            // the same place.
                            int nAssignmentIndex = oLayoutInfo.AssignmentItems.IndexOf(oDeleteItem);
                            BackupAssignmentItem(EnumObjectEditType.Remove, nAssignmentIndex, oDeleteItem, oLayoutItem.FullPath);
                            oLayoutInfo.AssignmentItems.Remove(oDeleteItem);
                            UpdateAssignCount(oLayoutItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes, from every layout, each assignment that points at the deleted sort item. It
        /// loops over a copy of each list so that removing entries does not break the loop, and
        /// reads each index after the previous removal. For example, matches at 1 and 3 are
        /// recorded as Remove 1 and then Remove 2, and undo replays 2 and then 1, which puts both
        /// back in their places.
        /// </summary>
        private void RemoveAssignmentItems(SortItem oSortItem)
        {
            foreach (LayoutInfo oLayoutInfo in m_oLayoutInfos)
            {
                foreach (AssignmentItem oDeleteItem in oLayoutInfo.AssignmentItems.ToList())
                {
                    if (oDeleteItem.SortObjectID == oSortItem.Input.ObjectID)
                    {
                        int nAssignmentIndex = oLayoutInfo.AssignmentItems.IndexOf(oDeleteItem);
                        BackupAssignmentItem(EnumObjectEditType.Remove, nAssignmentIndex, oDeleteItem, oLayoutInfo.FullPath);
                        oLayoutInfo.AssignmentItems.Remove(oDeleteItem);
                    }
                }
            }

            //表示中のInputItemのうち、削除したソート項目にアサインされているものを解除する
            ObservableCollection<InputItem> oItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
            // Only rows of the layout shown in the input grid are cleared, since other layouts
            // have no rows on screen.
            if (oItems != null)
            {
                foreach (InputItem element in oItems.Where(oElement => oElement.IsAssigned == true && oElement.SortObjectID == oSortItem.Input.ObjectID))
                {
                    element.ReleaseAssignment();
                }
             }
            // Counts are recomputed for every layout, since any of them may have lost assignments.
            foreach (LayoutItem oLayoutItem in m_oLayoutItems)
            {
                UpdateAssignCount(oLayoutItem);
            }
        }

        /// <summary>
        /// Writes the row's sort item and range into the selected layout's assignment for that
        /// field. It edits an existing AssignmentItem in place or appends a new one, so callers
        /// must set the InputItem fields first.
        /// </summary>
        private void UpdateAssignmentItems(InputItem oInputItem)
        {
            if (grdLayoutNameView.SelectedRows.Count > 0)
            {
                LayoutItem oLayoutItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;
                if (oLayoutItem != null)
                {
                    LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);
                    if (oLayoutInfo != null)
                    {
                        AssignmentItem oAssignmentItem = oLayoutInfo.AssignmentItems.FirstOrDefault((oElement) => oElement.ObjectID == oInputItem.ObjectID);

                        if (oAssignmentItem != null)
                        {
                            int nIndex = oLayoutInfo.AssignmentItems.IndexOf(oAssignmentItem);
                            // The snapshot is taken before the three fields change. Taken after
                            // them, it would hold the new values and undo would restore nothing.
                            BackupAssignmentItem(EnumObjectEditType.Edit, nIndex, oAssignmentItem, oLayoutItem.FullPath);

                            oAssignmentItem.SortObjectID = oInputItem.SortObjectID;
                            oAssignmentItem.StartPos = oInputItem.StartPosValue;
                            oAssignmentItem.EndPos = oInputItem.EndPosValue;
                        }
                        else
                        {
                            // Only a new assignment raises the layout's assignment count, so only
                            // this branch recounts.
                            int nIndex = oLayoutInfo.AssignmentItems.Count;
                            BackupAssignmentItem(EnumObjectEditType.Add, nIndex, null, oLayoutItem.FullPath);

                            oAssignmentItem = new AssignmentItem();

                            oAssignmentItem.ObjectID = oInputItem.ObjectID;
                            oAssignmentItem.SortObjectID = oInputItem.SortObjectID;
                            oAssignmentItem.StartPos = oInputItem.StartPosValue;
                            oAssignmentItem.EndPos = oInputItem.EndPosValue;

                            oLayoutInfo.AssignmentItems.Add(oAssignmentItem);

                            UpdateAssignCount(oLayoutItem);
                        }
                    }
                }
            }
        }
        #endregion

        #region Private  Methods

        /// <summary>
        /// Each of these reset methods replaces one pending list with a new empty one. Commit calls
        /// all five after copying the lists into the step.
        /// </summary>
        private void InitUndoLayoutInfo()
        {
            // Undo用に保持している情報をクリアする
            m_oUndoLayoutInfoInfos = new ArrayOfUndoLayoutInfoInfo();
        }

        private void InitUndoLayoutJudgeValue()
        {
            // Undo用に保持している情報をクリアする
            m_oUndoLayoutJudgeValueInfos = new ArrayOfUndoLayoutJudgeValueInfo();
        }

        private void InitUndoLayoutItem()
        {
            // Undo用に保持している情報をクリアする
            m_oUndoLayoutItemInfos = new ArrayOfUndoLayoutItemInfo();
        }

        private void InitUndoAssignmentItem()
        {
            // Undo用に保持している情報をクリアする
            m_oUndoAssignmentItemInfos = new ArrayOfUndoAssignmentItemInfo();
        }

        private void InitUndoInputObject()
        {
            // Undo用に保持している情報をクリアする
            m_oUndoInputObjectInfos = new ArrayOfUndoInputObjectInfo();
        }

        //----------------------------------

        private void BackupLayoutInfo(EnumObjectEditType eEditType, int nIndex, LayoutInfo oLayoutInfo)
        {
            // Records only outside Undo and Redo and only when a manager is set. Entries build up
            // until the next Commit, so every Backup call of one operation lands in the same undo
            // step. The other Backup methods follow the same rule.
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oUndoLayoutInfoInfos.Add(UndoLayoutInfoInfo.Create(eEditType, nIndex, oLayoutInfo));
            }
        }

        private void BackupLayoutJudgeValue(EnumObjectEditType eEditType, int nIndex, LayoutJudgeValue oLayoutJudgeValue)
        {
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oUndoLayoutJudgeValueInfos.Add(UndoLayoutJudgeValueInfo.Create(eEditType, nIndex, oLayoutJudgeValue));
            }
        }

        private void BackupLayoutItem(EnumObjectEditType eEditType, int nIndex, LayoutItem oLayoutItem)
        {
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oUndoLayoutItemInfos.Add(UndoLayoutItemInfo.Create(eEditType, nIndex, oLayoutItem));
            }
        }

        private void BackupAssignmentItem(EnumObjectEditType eEditType, int nIndex, AssignmentItem oAssignmentItem, string sLayoutFilePath)
        {
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oUndoAssignmentItemInfos.Add(UndoAssignmentItemInfo.Create(eEditType, nIndex, oAssignmentItem, sLayoutFilePath));
            }
        }

        private void BackupInputObject(EnumObjectEditType eEditType, int nIndex, InputObject oInputObject)
        {
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oUndoInputObjectInfos.Add(UndoInputObjectInfo.Create(eEditType, nIndex, oInputObject));
            }
        }

        /// <summary>
        /// BackupInfoの内容を元に戻す機能のバッファに登録します。
        /// </summary>
        private void Commit(EnumOperationType eOperationType)
        {
            // 選択中のレイアウトを操作対象として登録する
            LayoutItem oSelectingLayoutItem;

            // Uses the first selected layout row as the step's target. With no view or no
            // selection the target is null, and Undo and Redo then skip their focus handling.
            if (grdLayoutNameView != null && grdLayoutNameView.SelectedRows.Count >= 1)
            {
                oSelectingLayoutItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;
            }
            else
            {
                oSelectingLayoutItem = null;
            }

            Commit(eOperationType, oSelectingLayoutItem);
        }

        private void Commit(EnumOperationType eOperationType, LayoutItem oSelectingLayoutItem)
        {
            // 内部でIsRun==falseの場合
            // DialogUndoRedoManagerがnullでない場合のみ実行
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                // Creates one new step per call, keyed by TypeName in both arguments. Entries are
                // added below, and the step is registered only at the end.
                BufferItem oBufferItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);

                //ここで上記メソッドで取得したBufferのセッター
                //※このセットする順序でUndo・Redoされる順序が決まるため、設計どおりの順序でセットすること。
                switch (eOperationType)
                {
                    #region AddLayout
                    // AddLayout stores input objects first, then layout infos, then layout rows,
                    // then the Operation entry. Undo handles the entries in this order, replaying
                    // each list from its last entry back to its first.
                    case EnumOperationType.AddLayout:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputObjectInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoLayoutInfoInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoLayoutItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));
                        
                        break;
                    #endregion

                    #region DeleteLayout
                    // DeleteLayout includes judge values because DeleteLayoutCommandExecuted
                    // removes the layout's judge value as well. The layout rows are recorded as
                    // removed before DeleteRow is called.
                    case EnumOperationType.DeleteLayout:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoLayoutInfoInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoLayoutJudgeValueInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoLayoutItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region AutoAssign
                    // Operations that only change assignments store just the assignment list and
                    // the target layout.
                    case EnumOperationType.AutoAssign:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion
                        
                        #region AutoCopy
                    // AutoCopy and SelectCopy create sort items as well as assignments, so the
                    // sort item list is stored first.
                    case EnumOperationType.AutoCopy:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputObjectInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region AllRelease
                    case EnumOperationType.AllRelease:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region SelectAssign
                    case EnumOperationType.SelectAssign:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region SelectCopy
                    case EnumOperationType.SelectCopy:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputObjectInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region SelectRelease
                    case EnumOperationType.SelectRelease:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion

                    #region AddSort
                    // The AddSort step carries no target layout, and its undo and redo only
                    // rebuild the sort grid.
                    case EnumOperationType.AddSort:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputObjectInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType));

                        break;
                    #endregion

                    #region DeleteSort
                    // DeleteSort stores the removed sort items first, then the assignments removed
                    // from every layout.
                    case EnumOperationType.DeleteSort:
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputObjectInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAssignmentItemInfos));
                        oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(eOperationType, oSelectingLayoutItem));

                        break;
                    #endregion
                }

                // undo/redo用のバッファをクリア
                InitUndoLayoutItem();
                // Every pending list is reset, including the ones this operation did not store, so
                // entries left over from earlier cannot spill into a later step.
                InitUndoInputObject();
                InitUndoLayoutInfo();
                InitUndoLayoutJudgeValue();
                InitUndoAssignmentItem();

                // バッファを行列に格納する
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oBufferItem);
            }
        }

        /// <summary>
        /// コンテンツに対してUndoの操作を行います。
        /// </summary>
        /// <param name="oUndoInfo">編集前の情報に戻すことができるinfo</param>
        /// <param name="oRedoItem">redoするためのinfo</param>
        private void ExecuteUndoLayoutInfo(ArrayOfUndoLayoutInfoInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Undo for layout infos. Entries are replayed from last to first, undoing the latest
            // change first. For each one, the opposite entry is appended to oRedoInfos, so the
            // redo list ends up in reverse order.
            ArrayOfUndoLayoutInfoInfo oRedoInfos = new ArrayOfUndoLayoutInfoInfo();

            // 編集前に戻す
            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                // An Add is undone by removing the item at Index and saving it for redo. An Edit
                // is undone by saving the current item and putting back the stored copy. A Remove
                // is undone by inserting the stored copy at Index. For example, an Add at index 4
                // removes m_oLayoutInfos[4] and records Add 4 with that info for redo.
                UndoLayoutInfoInfo oInfo = oUndoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    LayoutInfo oLayoutInfo = m_oLayoutInfos[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutInfoInfo.Create(oInfo.Type, oInfo.Index, oLayoutInfo));

                    m_oLayoutInfos.RemoveAt(oInfo.Index);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    LayoutInfo oLayoutInfo = m_oLayoutInfos[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutInfoInfo.Create(oInfo.Type, oInfo.Index, oLayoutInfo));

                    m_oLayoutInfos[oInfo.Index] = oInfo.LayoutInfo;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    oRedoInfos.Add(UndoLayoutInfoInfo.Create(oInfo.Type, oInfo.Index, null));

                    m_oLayoutInfos.Insert(oInfo.Index, oInfo.LayoutInfo);
                }
            }

            // Redo用の情報を登録する
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// コンテンツに対してUndoの操作を行います。
        /// </summary>
        /// <param name="oUndoInfo">編集前の情報に戻すことができるinfo</param>
        /// <param name="oRedoItem">redoするためのinfo</param>
        private void ExecuteUndoLayoutJudgeValue(ArrayOfUndoLayoutJudgeValueInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Same replay for judge values, working on m_oLayoutJudgeInfo.JudgeValues.
            ArrayOfUndoLayoutJudgeValueInfo oRedoInfos = new ArrayOfUndoLayoutJudgeValueInfo();

            // 編集前に戻す
            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                UndoLayoutJudgeValueInfo oInfo = oUndoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    LayoutJudgeValue oLayoutJudgeValue = m_oLayoutJudgeInfo.JudgeValues[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutJudgeValueInfo.Create(oInfo.Type, oInfo.Index, oLayoutJudgeValue));

                    m_oLayoutJudgeInfo.JudgeValues.RemoveAt(oInfo.Index);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    LayoutJudgeValue oLayoutJudgeValue = m_oLayoutJudgeInfo.JudgeValues[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutJudgeValueInfo.Create(oInfo.Type, oInfo.Index, oLayoutJudgeValue));

                   m_oLayoutJudgeInfo.JudgeValues[oInfo.Index] = oInfo.LayoutJudgeValue;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    oRedoInfos.Add(UndoLayoutJudgeValueInfo.Create(oInfo.Type, oInfo.Index, null));

                    m_oLayoutJudgeInfo.JudgeValues.Insert(oInfo.Index, oInfo.LayoutJudgeValue);
                }
            }

            // Redo用の情報を登録する
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }
        /// <summary>
        /// コンテンツに対してUndoの操作を行います。
        /// </summary>
        /// <param name="oUndoInfo">編集前の情報に戻すことができるinfo</param>
        /// <param name="oRedoItem">redoするためのinfo</param>
        private void ExecuteUndoLayoutItem(ArrayOfUndoLayoutItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            #region InfoのlayoutItem要素参照方法
            
            //ここでのLayoutItemはコントロールに表示されるLayout要素（名前など）を指す。

            #endregion

            ArrayOfUndoLayoutItemInfo oRedoInfos = new ArrayOfUndoLayoutItemInfo();
            
            // 編集前に戻す
            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                // Same replay for layout rows in m_oLayoutItems, which is the layout grid's
                // ItemsSource.
                UndoLayoutItemInfo oInfo = oUndoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    LayoutItem oLayoutItem = m_oLayoutItems[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutItemInfo.Create(EnumObjectEditType.Add, oInfo.Index, oLayoutItem));

                    m_oLayoutItems.RemoveAt(oInfo.Index);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    LayoutItem oLayoutItem = m_oLayoutItems[oInfo.Index];

                    oRedoInfos.Add(UndoLayoutItemInfo.Create(EnumObjectEditType.Edit, oInfo.Index, oLayoutItem));

                    m_oLayoutItems[oInfo.Index] = oInfo.LayoutItem;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    oRedoInfos.Add(UndoLayoutItemInfo.Create(EnumObjectEditType.Remove, oInfo.Index, null));
                    m_oLayoutItems.Insert(oInfo.Index, oInfo.LayoutItem);
                }
            }

            // Redo用の情報を登録する
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// コンテンツに対してUndoの操作を行います。
        /// </summary>
        /// <param name="oUndoInfo">編集前の情報に戻すことができるinfo</param>
        /// <param name="oRedoItem">redoするためのinfo</param>
        private void ExecuteUndoAssignmentItem(ArrayOfUndoAssignmentItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoAssignmentItemInfo oRedoInfos = new ArrayOfUndoAssignmentItemInfo();

            //編集前に戻す
            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                // Each entry finds its LayoutInfo through LayoutFilePath. If that layout is no
                // longer in m_oLayoutInfos, the entry is skipped and no redo entry is made for it.
                UndoAssignmentItemInfo oInfo = oUndoInfos[i];

                LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oInfo.LayoutFilePath);

                if (oLayoutInfo != null)
                {
                    if (oInfo.Type == EnumObjectEditType.Add)
                    {
                        AssignmentItem oAssignmentItem = oLayoutInfo.AssignmentItems[oInfo.Index];

                        oRedoInfos.Add(UndoAssignmentItemInfo.Create(oInfo.Type, oInfo.Index, oAssignmentItem, oInfo.LayoutFilePath));

                        oLayoutInfo.AssignmentItems.RemoveAt(oInfo.Index);
                    }
                    else if (oInfo.Type == EnumObjectEditType.Edit)
                    {
                        AssignmentItem oAssignmentItem = oLayoutInfo.AssignmentItems[oInfo.Index];

                        oRedoInfos.Add(UndoAssignmentItemInfo.Create(oInfo.Type, oInfo.Index, oAssignmentItem, oInfo.LayoutFilePath));

                        oLayoutInfo.AssignmentItems[oInfo.Index] = oInfo.AssignmentItem;
                    }
                    else if (oInfo.Type == EnumObjectEditType.Remove)
                    {
                        oRedoInfos.Add(UndoAssignmentItemInfo.Create(oInfo.Type, oInfo.Index, null, oInfo.LayoutFilePath));

                        oLayoutInfo.AssignmentItems.Insert(oInfo.Index, oInfo.AssignmentItem);
                    }
                }
            }

            // Redo用の情報を登録する
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// コンテンツに対してUndoの操作を行います。
        /// </summary>
        /// <param name="oUndoInfo">編集前の情報に戻すことができるinfo</param>
        /// <param name="oRedoItem">redoするためのinfo</param>
        private void ExecuteUndoInputObject(ArrayOfUndoInputObjectInfo oUndoInfos, BufferItem oRedoItem)
        {
            #region InfoのInput要素参照方法

            //物体情報それ事態（コントロールの名前・サイズを含んだ属性）

            #endregion

            ArrayOfUndoInputObjectInfo oRedoInfos = new ArrayOfUndoInputObjectInfo();

            // 編集前に戻す
            for (int i = oUndoInfos.Count - 1; i >= 0; i--)
            {
                // Same replay for sort items. After each removal or insertion the collection's
                // RenumberInputOrder is called, while an Edit replaces the item in place without
                // that call.
                UndoInputObjectInfo oInfo = oUndoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    InputObject oInputObject = m_oInputObjects[oInfo.Index];

                    oRedoInfos.Add(UndoInputObjectInfo.Create(oInfo.Type, oInfo.Index, oInputObject));

                    m_oInputObjects.RemoveAt(oInfo.Index);
                    m_oInputObjects.RenumberInputOrder();
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    InputObject oInputObject = m_oInputObjects[oInfo.Index];

                    oRedoInfos.Add(UndoInputObjectInfo.Create(oInfo.Type, oInfo.Index, oInputObject));

                    m_oInputObjects[oInfo.Index] = oInfo.Input;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    oRedoInfos.Add(UndoInputObjectInfo.Create(oInfo.Type, oInfo.Index, null));

                    m_oInputObjects.Insert(oInfo.Index, oInfo.Input);
                    m_oInputObjects.RenumberInputOrder();
                }
            }

            // Redo用の情報を登録する
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// コンテンツに対してRedoの操作を行います。
        /// </summary>
        /// <param name="oRedoInfo">１回Undoを行うことによって編集後となった情報</param>
        private void ExecuteRedoLayoutInfo(ArrayOfUndoLayoutInfoInfo oRedoInfos)
        {
            // Redo walks the list built by undo from its end, which gives the order of the
            // original changes. For example, changes a0, a1 and a2 are undone as a2, a1, a0 and
            // stored in that order, and redo reads them backwards to replay a0, a1 and a2. The
            // stored objects are inserted as they are, without cloning.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoLayoutInfoInfo oInfo = oRedoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    m_oLayoutInfos.Insert(oInfo.Index, oInfo.LayoutInfo);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    m_oLayoutInfos[oInfo.Index] = oInfo.LayoutInfo;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    m_oLayoutInfos.RemoveAt(oInfo.Index);
                }
            }
        }

        /// <summary>
        /// コンテンツに対してRedoの操作を行います。
        /// </summary>
        /// <param name="oRedoInfo">１回Undoを行うことによって編集後となった情報</param>
        private void ExecuteRedoLayoutJudgeValue(ArrayOfUndoLayoutJudgeValueInfo oRedoInfos)
        {
            // Same forward replay for judge values.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoLayoutJudgeValueInfo oInfo = oRedoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    m_oLayoutJudgeInfo.JudgeValues.Insert(oInfo.Index, oInfo.LayoutJudgeValue);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    m_oLayoutJudgeInfo.JudgeValues[oInfo.Index] = oInfo.LayoutJudgeValue;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    m_oLayoutJudgeInfo.JudgeValues.RemoveAt(oInfo.Index);
                }
            }
        }

        /// <summary>
        /// コンテンツに対してRedoの操作を行います。
        /// </summary>
        /// <param name="oRedoInfo">１回Undoを行うことによって編集後となった情報</param>
        private void ExecuteRedoLayoutItem(ArrayOfUndoLayoutItemInfo oRedoInfos)
        {

            // Same forward replay for layout rows.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoLayoutItemInfo oInfo = oRedoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    m_oLayoutItems.Insert(oInfo.Index, oInfo.LayoutItem);
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    m_oLayoutItems[oInfo.Index] = oInfo.LayoutItem;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    m_oLayoutItems.RemoveAt(oInfo.Index);
                }
            }
        }

        /// <summary>
        /// コンテンツに対してRedoの操作を行います。
        /// </summary>
        /// <param name="oRedoInfo">１回Undoを行うことによって編集後となった情報</param>
        private void ExecuteRedoAssignmentItem(ArrayOfUndoAssignmentItemInfo oRedoInfos)
        {
            // Same forward replay for assignments, skipping entries whose layout is no longer in
            // m_oLayoutInfos.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoAssignmentItemInfo oInfo = oRedoInfos[i];

                LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oInfo.LayoutFilePath);

                if (oLayoutInfo != null)
                {
                    if (oInfo.Type == EnumObjectEditType.Add)
                    {
                        oLayoutInfo.AssignmentItems.Insert(oInfo.Index, oInfo.AssignmentItem);
                    }
                    else if (oInfo.Type == EnumObjectEditType.Edit)
                    {
                        oLayoutInfo.AssignmentItems[oInfo.Index] = oInfo.AssignmentItem;
                    }
                    else if (oInfo.Type == EnumObjectEditType.Remove)
                    {
                        oLayoutInfo.AssignmentItems.RemoveAt(oInfo.Index);
                    }
                }
            }
        }

        /// <summary>
        /// コンテンツに対してRedoの操作を行います。
        /// </summary>
        /// <param name="oRedoInfo">１回Undoを行うことによって編集後となった情報</param>
        private void ExecuteRedoInputObject(ArrayOfUndoInputObjectInfo oRedoInfos)
        {
            // Same forward replay for sort items, calling RenumberInputOrder after each insertion
            // or removal.
            for (int i = oRedoInfos.Count - 1; i >= 0; i--)
            {
                UndoInputObjectInfo oInfo = oRedoInfos[i];

                if (oInfo.Type == EnumObjectEditType.Add)
                {
                    m_oInputObjects.Insert(oInfo.Index, oInfo.Input);
                    m_oInputObjects.RenumberInputOrder();
                }
                else if (oInfo.Type == EnumObjectEditType.Edit)
                {
                    m_oInputObjects[oInfo.Index] = oInfo.Input;
                }
                else if (oInfo.Type == EnumObjectEditType.Remove)
                {
                    m_oInputObjects.RemoveAt(oInfo.Index);
                    m_oInputObjects.RenumberInputOrder();
                }
            }
        }

        #endregion

        #region IDialogUndoRedo メンバ

        private string TypeName
        {
            get
            {
                // Full type name of the dialog. Every BufferItem this dialog creates is keyed by
                // it, and Undo and Redo read their entries back under the same key.
                return this.GetType().ToString();
            }
        }

        /// <summary>
        /// buppikuの変更状態の取り消し処理を実行中かを返します。
        /// </summary>
        public bool IsRun()
        {
            // True while Undo or Redo is running.
            return m_bUndoRedoRun;
        }

        /// <summary>
        /// Backup処理を実行します。
        /// </summary>
        public void Backup()
        {
        }

        /// <summary>
        /// 変更状態を取り消す機能のバッファに登録します。
        /// </summary>
        public void Commit()
        {
            // Registers whatever m_oBackUp holds as the single entry of a step, under the same
            // conditions as the other Commit.
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                BufferItem oBufferItem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);

                oBufferItem.SetBufferItems(TypeName, new List<object>() { m_oBackUp });

                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oBufferItem);
            }
        }

        /// <summary>
        /// Undo（元の表示状況に戻す）処理を実行します。
        /// </summary>
        public void Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            // The flag is set before any change and cleared in finally, so edits made after a
            // failed replay are recorded again.
            m_bUndoRedoRun = true;

            try
            {
                // Entries come in the order Commit stored them. Each list is cloned before replay
                // because the Execute methods insert the entry objects themselves into the live
                // collections, and without the clone later edits would change the stored step.
                foreach (MyUndoRedoItem item in oUndoItem.GetFunctionItems(TypeName))
                {
                    if (item.UndoRedoItemType == EnumUndoRedoItemType.Buffer)
                    {
                        switch (item.BufferType)
                        {
                            case EnumBufferType.LayoutInfo:
                                ExecuteUndoLayoutInfo((item.Data as ArrayOfUndoLayoutInfoInfo).Clone(), oRedoItem);
                                break;
                            case EnumBufferType.LayoutJudgeValue:
                                ExecuteUndoLayoutJudgeValue((item.Data as ArrayOfUndoLayoutJudgeValueInfo).Clone(), oRedoItem);
                                break;
                            case EnumBufferType.LayoutItem:
                                ExecuteUndoLayoutItem((item.Data as ArrayOfUndoLayoutItemInfo).Clone(), oRedoItem);
                                break;
                            case EnumBufferType.AssignmentItem:
                                ExecuteUndoAssignmentItem((item.Data as ArrayOfUndoAssignmentItemInfo).Clone(), oRedoItem);
                                break;
                            case EnumBufferType.InputObject:
                                ExecuteUndoInputObject((item.Data as ArrayOfUndoInputObjectInfo).Clone(), oRedoItem);
                                break;
                        }
                    }
                    else if (item.UndoRedoItemType == EnumUndoRedoItemType.Operation)
                    {
                        // Operation entries come after the data entries of their step and refresh
                        // the views. Each one also stores a matching Operation entry in oRedoItem
                        // so that Redo can refresh the same way.
                        LayoutItem oTarget = null;

                        switch (item.OperationType)
                        {
                            case EnumOperationType.AddLayout:
                                // Undoing AddLayout may have removed sort items that the layout
                                // created, so the sort grid is rebuilt.
                                UpdateSortName();

                                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(item.OperationType, (item.Data as LayoutItem)));
                                break;

                            case EnumOperationType.DeleteLayout:
                                // The layout row brought back by undoing a delete is found by path
                                // and focused.
                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    LayoutItem oLayoutItem = m_oLayoutItems.FirstOrDefault((oElement) => oElement.FullPath == oTarget.FullPath);

                                    grdLayoutNameView.SetGridFocus(oLayoutItem);
                                }

                                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(item.OperationType, (item.Data as LayoutItem)));
                                break;

                            case EnumOperationType.AutoAssign:
                            case EnumOperationType.AutoCopy:
                            case EnumOperationType.AllRelease:
                            case EnumOperationType.SelectAssign:
                            case EnumOperationType.SelectCopy:
                            case EnumOperationType.SelectRelease:
                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    // Reads the first selected layout row. If it is the step's
                                    // target, its input grid and count are rebuilt in place;
                                    // otherwise the target row is focused and recounted.
                                    LayoutItem oLayoutItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;

                                    if (oLayoutItem != null && oTarget.FullPath == oLayoutItem.FullPath)
                                    {
                                        UpdateInputNameView(oLayoutItem);

                                        UpdateAssignCount(oLayoutItem);

                                    }
                                    else
                                    {
                                        LayoutItem oTargetForAssign = m_oLayoutItems.FirstOrDefault((oElement) => oElement.FullPath == oTarget.FullPath);

                                        grdLayoutNameView.SetGridFocus(oTargetForAssign);

                                        UpdateAssignCount(oTargetForAssign);
                                    }
                                }

                                UpdateSortName();

                                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(item.OperationType, oTarget));
                                break;

                            case EnumOperationType.AddSort:
                                UpdateSortName();

                                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(item.OperationType));
                                break;

                            case EnumOperationType.DeleteSort:
                                // Undoing DeleteSort brings assignments back in any layout, so
                                // every count is recomputed. The input grid is rebuilt only when
                                // the target is the selected layout.
                                foreach (LayoutItem oElement in m_oLayoutItems)
                                {
                                    UpdateAssignCount(oElement);
                                }

                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    LayoutItem oTargetForSort = grdLayoutNameView.SelectedRows[0] as LayoutItem;

                                    if (oTargetForSort != null && oTarget.FullPath == oTargetForSort.FullPath)
                                    {
                                        UpdateInputNameView(oTargetForSort);
                                    }
                                }

                                UpdateSortName();

                                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(item.OperationType, oTarget));
                                break;
                        }
                    }
                }
            }
            finally
            {
                m_bUndoRedoRun = false;
            }
        }

        /// <summary>
        /// Redo（Undoを無かった事にする）処理を実行します。
        /// </summary>
        public void Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCountt)
        {
            // Same flag handling as Undo. Redo builds no new entries of its own; it replays the
            // entries Undo stored.
            m_bUndoRedoRun = true;

            try
            {
                // Buffer entries come in the order Undo added them to the redo item, which is the
                // order Commit used.
                foreach (MyUndoRedoItem item in oBufferItem.GetFunctionItems(TypeName))
                {
                    if (item.UndoRedoItemType == EnumUndoRedoItemType.Buffer)
                    {
                        switch (item.BufferType)
                        {
                            case EnumBufferType.LayoutInfo:
                                ExecuteRedoLayoutInfo(item.Data as ArrayOfUndoLayoutInfoInfo);
                                break;
                            case EnumBufferType.LayoutJudgeValue:
                                ExecuteRedoLayoutJudgeValue(item.Data as ArrayOfUndoLayoutJudgeValueInfo);
                                break;
                            case EnumBufferType.LayoutItem:
                                ExecuteRedoLayoutItem(item.Data as ArrayOfUndoLayoutItemInfo);
                                break;
                            case EnumBufferType.AssignmentItem:
                                ExecuteRedoAssignmentItem(item.Data as ArrayOfUndoAssignmentItemInfo);
                                break;
                            case EnumBufferType.InputObject:
                                ExecuteRedoInputObject(item.Data as ArrayOfUndoInputObjectInfo);
                                break;
                        }
                    }
                    else if (item.UndoRedoItemType == EnumUndoRedoItemType.Operation)
                    {
                        LayoutItem oTarget = null;

                        switch (item.OperationType)
                        {
                            case EnumOperationType.AddLayout:
                                UpdateSortName();

                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    // The redone layout row is found by path in the rebuilt list.
                                    LayoutItem oLayoutItem = m_oLayoutItems.FirstOrDefault((oElement) => oElement.FullPath == oTarget.FullPath);

                                    // Redo時にはフォーカス行が切り替わらないため明示的にフォーカスを切り替えないと
                                    // 画面が追従しないため対応を実施
                                    grdLayoutNameView.SetGridFocus(oLayoutItem);
                                }
                                break;

                            case EnumOperationType.AutoAssign:
                            case EnumOperationType.AutoCopy:
                            case EnumOperationType.AllRelease:
                            case EnumOperationType.SelectAssign:
                            case EnumOperationType.SelectCopy:
                            case EnumOperationType.SelectRelease:
                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    LayoutItem oLayoutItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;

                                    if (oLayoutItem != null && oTarget.FullPath == oLayoutItem.FullPath)
                                    {
                                        UpdateInputNameView(oLayoutItem);

                                        UpdateAssignCount(oLayoutItem);
                                    }
                                    else
                                    {
                                        LayoutItem oTargetForAssign = m_oLayoutItems.FirstOrDefault((oElement) => oElement.FullPath == oTarget.FullPath);

                                        grdLayoutNameView.SetGridFocus(oTargetForAssign);

                                        UpdateAssignCount(oTargetForAssign);
                                    }
                                }

                                UpdateSortName();
                                break;

                            case EnumOperationType.AddSort:
                                UpdateSortName();
                                break;

                            // Same refresh as in Undo: every layout is recounted, the input grid
                            // is rebuilt if the target is selected, and the sort grid is rebuilt.
                            case EnumOperationType.DeleteSort:
                                foreach (LayoutItem oElement in m_oLayoutItems)
                                {
                                    UpdateAssignCount(oElement);
                                }

                                oTarget = item.Data as LayoutItem;

                                if (oTarget != null)
                                {
                                    LayoutItem oTargetForSort = grdLayoutNameView.SelectedRows[0] as LayoutItem;

                                    if (oTargetForSort != null && oTarget.FullPath == oTargetForSort.FullPath)
                                    {
                                        UpdateInputNameView(oTargetForSort);
                                    }
                                }

                                UpdateSortName();
                                break;
                        }
                    }
                }
            }
            finally
            {
                m_bUndoRedoRun = false;
            }
        }

        #endregion

        #region Grid Events

        /// <summary>
        /// Keeps the group header and the input grid in step with the focused layout row. With no
        /// row, the header returns to its default text and the input grid is emptied.
        /// </summary>
        private void grdLayoutNameView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (e.NewRow == null)
            {
                grpLayout.Header = GetString("grpLayoutDefault.Header");
                grdInputName.ItemsSource = null;

                return;
            }
            else if (e.NewRow is LayoutItem)
            {
                LayoutItem oLayoutItem = e.NewRow as LayoutItem;
                // The header uses the file name whatever DisplayFormat the grid uses.
                grpLayout.Header = string.Format(GetString("grpLayoutSelected.Header"), oLayoutItem.FileName);

                UpdateInputNameView(oLayoutItem);
            }
        }

        /// <summary>
        /// Rebuilds the input grid from the layout file's non-print-number fields, in file order,
        /// and fills each row from the assignment whose ObjectID matches the field. A layout
        /// without a LayoutInfo shows an empty grid.
        /// </summary>
        private void UpdateInputNameView(LayoutItem oLayoutItem)
        {
            LayoutInfo oLayoutInfo = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);

            if (oLayoutInfo == null)
            {
                grdInputName.ItemsSource = null;
                return;
            }

            ObservableCollection<InputItem> oItems = new ObservableCollection<InputItem>();
            foreach (Input oInput in oLayoutItem.MLFile.InputSettings.InputObjects.OfType<Input>().Where(oElement => oElement.IsPrintNumber == false))
            {
                InputItem oInputItem = new InputItem();
                oInputItem.InputName = oInput.Name;
                oInputItem.Length = oInput.InputLength;
                oInputItem.ObjectID = oInput.ObjectID;

                AssignmentItem oAssignmentItem = oLayoutInfo.AssignmentItems.FirstOrDefault((oElement) => oElement.ObjectID == oInput.ObjectID);
                if (oAssignmentItem != null)
                {
                    oInputItem.SortObjectID = oAssignmentItem.SortObjectID;

                    // The sort name is looked up by SortObjectID in m_oInputObjects. If the sort
                    // item is gone, SortName stays null while SortObjectID and the range are still
                    // copied, so the row counts as unassigned.
                    InputObject oSortInput = m_oInputObjects.FirstOrDefault((oElement) => oElement.ObjectID == oAssignmentItem.SortObjectID);
                    if (oSortInput != null)
                    {
                        oInputItem.SortName = oSortInput.Name;
                    }

                    oInputItem.StartPosValue = oAssignmentItem.StartPos;
                    oInputItem.EndPosValue = oAssignmentItem.EndPos;
                }

                oItems.Add(oInputItem);
            }

            grdInputName.ItemsSource = oItems;
        }

        /// <summary>
        /// Sorts m_oLayoutItems itself when the LayoutName column is sorted. BeginDataUpdate is
        /// paired with EndDataUpdate in the finally block, so every early return still ends the
        /// update.
        /// </summary>
        private void grdLayoutNameView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            try
            {
                string sError = string.Empty;
                bool bResult = true;

                grdLayoutName.BeginDataUpdate();

                if (m_oLayoutItems == null || m_oLayoutItems.Count < 1)
                {
                    return;
                }

                // Other columns fall through with bResult true, and nothing happens. The ordering
                // reads LayoutName, so it sorts by file name or by full path according to the
                // current DisplayFormat.
                if (oNewSortedColumn == LayoutName)
                {
                    if (eNewSortOrder == EnumSortOrder.Ascending)
                    {
                        bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderBy(oItem => oItem.LayoutName).ToList(), out sError);
                    }
                    else if (eNewSortOrder == EnumSortOrder.Descending)
                    {
                        bResult = m_oLayoutItems.Sort(m_oLayoutItems.OrderByDescending(oItem => oItem.LayoutName).ToList(), out sError);
                    }
                    else
                    {
                        return;
                    }
                }

                // A warning appears only when Sort reports failure together with a message.
                if (bResult == false && !string.IsNullOrEmpty(sError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                }
            }
            finally
            {
                grdLayoutName.EndDataUpdate();
            }
        }

        #endregion

        #region Cell Popup Events

        /// <summary>
        /// Fills the assignment popup before it opens, using a copy of the focused input row. An
        /// assigned row preloads its sort item and range, and an unassigned row preloads only
        /// EndPos.
        /// </summary>
        private void PART_Editor_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            CustomPopupBase oEditor = grdInputName.View.ActiveEditor as CustomPopupBase;
            int nRowHandle;
            object oSelectedRow;

            // Requires the active editor to be a CustomPopupBase and the focused item to be an
            // InputItem. Otherwise the popup opens with whatever data it already has.
            if (oEditor != null && grdInputNameView.GetFocusedItem(out nRowHandle, out oSelectedRow) && oSelectedRow is InputItem)
            {
                InputItem oInputItem = (oSelectedRow as InputItem).Clone() as InputItem;

                EditData oEditData = new EditData();
                oEditData.Mode = EditData.EnumMode.Assign;
                oEditData.ArrayOfInputObject = m_oInputObjects;

                if (oInputItem.IsAssigned)
                {
                    oEditData.SortObjectID = oInputItem.SortObjectID;
                    oEditData.StartPos = oInputItem.StartPosValue;
                    oEditData.EndPos = oInputItem.EndPosValue;
                }
                else
                {
                    if (oEditData.ArrayOfInputObject.Count > 0)
                    {
                        // The default end position comes from the first sort item in collection
                        // order, not from the row's own length.
                        oEditData.EndPos = oEditData.ArrayOfInputObject[0].InputLength;
                    }
                }

                oEditor.PopupContentData = oEditData;
            }
        }

        /// <summary>
        /// Applies the popup result. An error text from the popup reopens it, and a range that
        /// fails Validate against the field's Length shows the message and reopens it. Otherwise
        /// the row, the layout's assignment and the undo step are updated, in that order.
        /// </summary>
        private void PART_Editor_OnOK(object sender, EventArgs e)
        {
            CustomPopupBase oEditor = null;

            if (!(grdInputName.View.ActiveEditor is CustomPopupBase))
            {
                return;
            }
            else
            {
                oEditor = (CustomPopupBase)grdInputName.View.ActiveEditor;
            }

            if (!string.IsNullOrEmpty(oEditor.PopupContentError))
            {
                oEditor.ShowPopup();
                return;
            }

            //OKボタンで確定したEditDataをエディタのPopupContentDataプロパティから取得する

            EditData oEditData = oEditor.PopupContentData as EditData;
            if (oEditData != null)
            {
                InputItem oInputItem = null;
                int nRowHandle;
                object oSelectedRow;

                if (grdInputNameView.GetFocusedItem(out nRowHandle, out oSelectedRow))
                {
                    oInputItem = oSelectedRow as InputItem;

                    string sMsg;
                    string sRow;
                    if (!oEditData.Validate(out sMsg, out sRow, oInputItem.Length))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sMsg, MessageBoxButton.OK, null, "#AppName#");
                        oEditor.ShowPopup();
                        return;
                    }

                    oInputItem.SortName = oEditData.Name;
                    oInputItem.SortObjectID = oEditData.SortObjectID;
                    oInputItem.StartPosValue = oEditData.StartPos;
                    oInputItem.EndPosValue = oEditData.EndPos;

                    oInputItem.UpdateView();

                    // UpdateAssignmentItems reads the row's new values, so the row is updated
                    // before it runs, and Commit comes last so the step includes the backup it
                    // made.
                    UpdateAssignmentItems(oInputItem);

                    Commit(EnumOperationType.SelectAssign);
                }

                // Puts the cell back into edit mode and shows the chosen sort name as the editor
                // value before the popup closes.
                grdInputName.View.ShowEditor();
                oEditor.EditValue = oInputItem.SortName;
            }

            oEditor.ClosePopup();
        }
        #endregion

        #region Context Menu Commands

        #region - Add Layout

        /// <summary>
        /// ファイル選択ダイアログを表示し、選択されたレイアウトを追加します。
        /// </summary>
        private void AddLayoutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes any open popup or context menu first, as every command handler here does.
            CloseContextMenu();

            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.OpenLayout);

            oDialog.Title = GetString(Const.ResourceKeys.OpenLayoutTitle);
            oDialog.Filter = Library.GetFilter(EnumFileType.Layout);
            // Several files can be picked at once, and AddLayout checks the whole batch against
            // the layout limit.
            oDialog.IsMultiSelect = true;

            if (!oDialog.ShowDialog(this).Equals(EnumResult.OK))
            {
                return;
            }

            AddLayout(oDialog.FileNames);
        }

        /// <summary>
        /// Enabled while there are fewer rows than MaxLayoutInfoCount. AddLayout still rejects a
        /// batch that would go past the limit.
        /// </summary>
        private void AddLayoutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_oLayoutItems.Count < Manager.Sort.MaxLayoutInfoCount)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - Delete Layout

        /// <summary>
        /// 選択された行を削除します。
        /// </summary>
        private void DeleteLayoutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // One selected row is confirmed with its displayed name, and any other selection count
            // is confirmed with the count.
            if (grdLayoutNameView.SelectedRows.Count == 1)
            {
                //LayoutItem削除リスト
                LayoutItem oItem = grdLayoutNameView.SelectedRows[0] as LayoutItem;

                if (oItem != null)
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.Q_DeleteSingleLayout, oItem.LayoutName), MessageBoxButton.OKCancel, null, "#AppName#")
                        == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }
            else
            {

                if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.Q_DeleteMultipleLayout, grdLayoutNameView.SelectedRows.Count.ToString()),
                    MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // Walks the rows from last to first and records each selected one. For example, rows
            // A, B and C with A and C selected record C at 2 and then A at 0. Undo replays these
            // in reverse, inserting A at 0 and then C at 2, which rebuilds A, B, C from B.
            foreach (LayoutItem oLayoutItem in m_oLayoutItems.Reverse())
            {
                if (grdLayoutNameView.SelectedRows.Contains(oLayoutItem))
                {
                    #region m_oLayoutInfo

                    // The layout info and the judge value are removed right away, each after a
                    // backup holding the index it had at that moment.
                    LayoutInfo oDeleteItem = m_oLayoutInfos.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);
                    if (oDeleteItem != null)
                    {
                        int n = m_oLayoutInfos.IndexOf(oDeleteItem);
                        BackupLayoutInfo(EnumObjectEditType.Remove, n, oDeleteItem);
                        m_oLayoutInfos.Remove(oDeleteItem);
                    }

                    #endregion

                    #region m_oLayoutJudgeInfo

                    LayoutJudgeValue oJudgeDeleteItem = m_oLayoutJudgeInfo.JudgeValues.FirstOrDefault((oElement) => oElement.FullPath == oLayoutItem.FullPath);
                    if (oJudgeDeleteItem != null)
                    {
                        int n = m_oLayoutJudgeInfo.JudgeValues.IndexOf(oJudgeDeleteItem);
                        BackupLayoutJudgeValue(EnumObjectEditType.Remove, n, oJudgeDeleteItem);
                        m_oLayoutJudgeInfo.JudgeValues.Remove(oJudgeDeleteItem);
                    }

                    #endregion

                    #region m_oLayoutItems

                    // This loop backs up the row but does not remove it from m_oLayoutItems. The
                    // selected rows are passed to DeleteRow after the commit.
                    int nItemIndex = m_oLayoutItems.IndexOf(oLayoutItem);
                    BackupLayoutItem(EnumObjectEditType.Remove, nItemIndex, oLayoutItem);

                    #endregion
                }
            }

            // Commit runs while the rows are still listed, with the last selected row as the
            // target. Undoing the step later focuses that layout once it is back.
            if (grdLayoutNameView.SelectedRows.Count > 0)
            {
                int nLastIndex = grdLayoutNameView.SelectedRows.Count - 1;
                Commit(EnumOperationType.DeleteLayout, grdLayoutNameView.SelectedRows[nLastIndex] as LayoutItem);
            }

            grdLayoutNameView.DeleteRow(grdLayoutNameView.SelectedRows);
        }

        private void DeleteLayoutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdLayoutNameView != null && grdLayoutNameView.SelectedRows.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - AlternateView

        private void AlternateViewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Flips the static format shared by all rows.
            if (LayoutItem.DisplayFormat.Equals(EnumDisplayFormat.FileName))
            {
                LayoutItem.DisplayFormat = EnumDisplayFormat.FullPath;
            }
            else
            {
                LayoutItem.DisplayFormat = EnumDisplayFormat.FileName;
            }

            // The notifications run on PLINQ worker threads. Each worker is first given the
            // calling thread's culture and UI culture.
            CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo oUICulture = Thread.CurrentThread.CurrentUICulture;

            m_oLayoutItems.AsParallel().ForAll(oElement =>
            {
                Thread.CurrentThread.CurrentCulture = oCulture;
                Thread.CurrentThread.CurrentUICulture = oUICulture;

                oElement.UpdateDisplayFormat();
            });
        }

        private void AlternateViewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when there is at least one layout row to redraw.
            if (m_oLayoutItems != null && m_oLayoutItems.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - AutoAssign

        /// <summary>
        /// 未アサインの入力項目に、名前と桁数が一致するソート項目を
        /// 自動アサインします。
        /// </summary>
        private void AutoAssignCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Reads both grids' current collections, so it works on the selected layout's rows and
            // the sort items on screen.
            CloseContextMenu();

            ObservableCollection<InputItem> oInputItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
            ObservableCollection<SortItem> oSortItems = grdSortName.ItemsSource as ObservableCollection<SortItem>;

            if (oInputItems != null && oSortItems != null)
            {
                // Only rows without a sort item are changed. A match needs the same name and the
                // same length, and the first such sort item in grid order wins, with the range set
                // to 1 through the sort item's length.
                foreach (InputItem oInputItem in oInputItems.Where(oElement => oElement.IsAssigned == false))
                {
                    SortItem oSortItem = oSortItems.FirstOrDefault(oElement => oElement.Name == oInputItem.InputName && oElement.Length == oInputItem.Length);

                    if (oSortItem != null)
                    {
                        oInputItem.SortObjectID = oSortItem.Input.ObjectID;
                        oInputItem.SortName = oSortItem.Name;
                        oInputItem.StartPosValue = 1;
                        oInputItem.EndPosValue = oSortItem.Length;

                        oInputItem.UpdateView();

                        UpdateAssignmentItems(oInputItem);
                    }
                }

                // Committed even when nothing matched, which gives a step with an empty assignment
                // list.
                Commit(EnumOperationType.AutoAssign);

            }
        }

        private void AutoAssignCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdInputName != null && grdSortName != null)
            {
                ObservableCollection<InputItem> oInputItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
                ObservableCollection<SortItem> oSortItems = grdSortName.ItemsSource as ObservableCollection<SortItem>;

                // Enabled only when both grids have at least one row.
                if (oInputItems != null && oInputItems.Count >= 1 && oSortItems != null && oSortItems.Count >= 1)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }
        #endregion

        #region - AutoCopy

        /// <summary>
        /// Creates a sort item from each unassigned row of the selected layout and assigns it with
        /// the range 1 through the field's length. Rows whose name cannot be made unique are
        /// skipped.
        /// </summary>
        private void AutoCopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            ObservableCollection<InputItem> oInputItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
            if (oInputItems != null)
            {
                foreach (InputItem oInputItem in oInputItems.Where(oElement => oElement.IsAssigned == false))
                {
                    Input oInput = CreateInput(oInputItem);

                    if (oInput != null)
                    {
                        // Each new item is backed up as an Add at the current end before
                        // AddNewObject, so undo removes them from the end backwards.
                        int nInputIndex = m_oInputObjects.Count;
                        BackupInputObject(EnumObjectEditType.Add, nInputIndex, null);
                        m_oInputObjects.AddNewObject(oInput);

                        oInputItem.SortObjectID = oInput.ObjectID;
                        oInputItem.SortName = oInput.Name;
                        oInputItem.StartPosValue = 1;
                        oInputItem.EndPosValue = oInputItem.Length;

                        oInputItem.UpdateView();

                        UpdateAssignmentItems(oInputItem);
                    }
                }

                // The sort grid is rebuilt once, after all items have been added.
                UpdateSortName();

                Commit(EnumOperationType.AutoCopy);
            }
        }

        private void AutoCopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdInputName != null)
            {
                ObservableCollection<InputItem> oItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
                if (oItems != null && oItems.Count >= 1)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }
        #endregion

        #region - AllRelease

        private void AllReleaseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Releases every assigned row of the selected layout. ReleaseAssignment clears the
            // row, and RemoveAssignmentItems then deletes and backs up its AssignmentItem.
            ObservableCollection<InputItem> oItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
            if (oItems != null)
            {
                foreach (InputItem oInputItem in oItems.Where(oElement => oElement.IsAssigned == true))
                {
                    oInputItem.ReleaseAssignment();

                    //下記メソッドにおいて、アサインの解除および
                    //レイアウトリストファイルのアサインリストクリアを行う
                    RemoveAssignmentItems(oInputItem);
                }

                Commit(EnumOperationType.AllRelease);
            }
        }

        private void AllReleaseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdInputName != null)
            {
                ObservableCollection<InputItem> oItems = grdInputName.ItemsSource as ObservableCollection<InputItem>;
                if (oItems != null && oItems.Count >= 1)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }
        #endregion

        #region - Select Assign

        private void SelectAssignCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // An empty selection makes SelectedRows[0] throw. The exception goes to
            // HandleException and nothing is committed.
            try
            {
                InputItem oInputItem = grdInputNameView.SelectedRows[0] as InputItem;
                SortItem oSortItem = grdSortNameView.SelectedRows[0] as SortItem;

                //該当レイアウトの更新
                oInputItem.SortObjectID = oSortItem.Input.ObjectID;
                oInputItem.SortName = oSortItem.Name;
                // A 0 in either position means no range yet, so the range becomes 1 through the
                // shorter of the two lengths. A range already set is kept unless its span or its
                // end goes past either length. For example, with field length 10, sort length 6
                // and range 3 to 8, the span of 6 fits both lengths and the end of 8 fits 10 but
                // not 6, so the range resets to 1 to 6.
                if (oInputItem.StartPosValue == 0 || oInputItem.EndPosValue == 0)
                {
                    oInputItem.StartPosValue = 1;
                    oInputItem.EndPosValue = Math.Min(oInputItem.Length, oSortItem.Length);
                }
                // 印字位置が入力項目またはソート項目の桁数を超える場合は初期化する
                else if (oInputItem.EndPosValue - oInputItem.StartPosValue + 1 > oInputItem.Length ||
                        oInputItem.EndPosValue - oInputItem.StartPosValue + 1 > oSortItem.Length ||
                        oInputItem.EndPosValue                                > oInputItem.Length ||
                        oInputItem.EndPosValue                                > oSortItem.Length)
                {
                    oInputItem.StartPosValue = 1;
                    oInputItem.EndPosValue = Math.Min(oInputItem.Length, oSortItem.Length);
                }

                oInputItem.UpdateView();

                UpdateAssignmentItems(oInputItem);

                Commit(EnumOperationType.SelectAssign);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Needs a selected row in both the input grid and the sort grid.
        /// </summary>
        private void SelectAssignCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //入力物体リスト
            //↓＋
            //ソートリスト

            if (grdInputNameView.SelectedRows.Count >= 1 && grdSortNameView.SelectedRows.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - Select Copy

        /// <summary>
        /// Copies the selected field into a new sort item, adds it, and assigns it to the field
        /// with the range 1 through the field's length. Nothing happens when the name cannot be
        /// made unique.
        /// </summary>
        private void SelectCopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            try
            {
                InputItem oInputItem = grdInputNameView.SelectedRows[0] as InputItem;
                if (oInputItem != null)
                {
                    Input oInput = CreateInput(oInputItem);

                    if (oInput != null)
                    {
                        int nInputIndex = m_oInputObjects.Count;
                        BackupInputObject(EnumObjectEditType.Add, nInputIndex, null);
                        m_oInputObjects.AddNewObject(oInput);

                        // Rebuilding the sort grid here shows the new item before the row is
                        // updated.
                        UpdateSortName();

                        //もとアイテム
                        oInputItem.SortObjectID = oInput.ObjectID;
                        oInputItem.SortName = oInput.Name;
                        oInputItem.StartPosValue = 1;
                        oInputItem.EndPosValue = oInputItem.Length;
                        oInputItem.UpdateView();

                        UpdateAssignmentItems(oInputItem);

                        Commit(EnumOperationType.SelectCopy);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void SelectCopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdInputNameView.SelectedRows.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - Select Release

        /// <summary>
        /// Clears the first selected row and deletes its assignment in the selected layout, then
        /// commits. Exceptions, such as the one from an empty selection, go to HandleException.
        /// </summary>
        private void SelectReleaseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            try
            {
                InputItem oInputItem = grdInputNameView.SelectedRows[0] as InputItem;
                oInputItem.ReleaseAssignment();

                RemoveAssignmentItems(oInputItem);

                Commit(EnumOperationType.SelectRelease);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void SelectReleaseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdInputNameView.SelectedRows.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #region - Add Sort

        /// <summary>
        /// Repeats until stopped. Manager.Sort.SetItem asks for one sort item, and Cancel ends the
        /// loop. Each accepted item is backed up, added and committed on its own, so every item
        /// becomes a separate undo step. The loop continues while fewer than 9999 items exist and
        /// RegistSortQuestionContinue returns true.
        /// </summary>
        private void AddSortCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            do
            {
                Input oInput;
                if (Manager.Sort.SetItem(EnumRegistSortMode.HeaderOrRow, m_oInputObjects, out oInput) == EnumResult.Cancel)
                {
                    break;
                }

                int nIndex = m_oInputObjects.Count;
                BackupInputObject(EnumObjectEditType.Add, nIndex, null);
                m_oInputObjects.AddNewObject(oInput);

                Commit(EnumOperationType.AddSort);

                UpdateSortName();

                // Finds the new item's row in the rebuilt collection by ObjectID and focuses it.
                ObservableCollection<SortItem> oItems = grdSortName.ItemsSource as ObservableCollection<SortItem>;
                if (oItems != null)
                {
                    SortItem oTarget = oItems.FirstOrDefault(oElement => oElement.Input.ObjectID == oInput.ObjectID);
                    if (oTarget != null)
                    {
                        grdSortNameView.SetGridFocus(oTarget);
                    }
                }
            } while (m_oInputObjects.Count < 9999 && Manager.Sort.RegistSortQuestionContinue());
        }

        /// <summary>
        /// Disabled at 9999 sort items, the same count the loop and the OK button check.
        /// </summary>
        private void AddSortCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (m_oInputObjects.Count >= 9999)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }
        #endregion

        #region - Delete Sort

        private void DeleteSortCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // One selected row is confirmed with its name, and any other selection count is
            // confirmed with the count.
            if (grdSortNameView.SelectedRows.Count == 1)
            {
                SortItem oItem = grdSortNameView.SelectedRows[0] as SortItem;

                if (oItem != null)
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.Q_DeleteSingleSort, oItem.Name),  MessageBoxButton.OKCancel, null, "#AppName#")
                        == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }
            }
            else
            {
                if (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.Q_DeleteMultipleSort, grdSortNameView.SelectedRows.Count.ToString()),
                    MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            // For each selected sort item: its judge values are cleared, its assignments are
            // removed from every layout with backups, and its Input is collected for removal.
            List<Input> oDeleteInputs = new List<Input>();
            foreach (object row in grdSortNameView.SelectedRows)
            {
                SortItem oSortItem = row as SortItem;
                if (oSortItem != null && oSortItem.Input != null)
                {
                    oDeleteInputs.Add(oSortItem.Input);

                    m_oLayoutJudgeInfo.ClearJudgeValue(oSortItem.Input.ObjectID, null);
                    RemoveAssignmentItems(oSortItem);
                }
            }

            // Backups are recorded in descending InputOrder with indexes read before anything is
            // removed, and undo replays them in ascending order, so each insertion lands before
            // the higher ones. This assumes InputOrder follows position in m_oInputObjects. For
            // example, items at 1 and 3 are recorded as 3 and then 1, and undo inserts at 1 and
            // then at 3.
            foreach (Input oInput in oDeleteInputs.OrderByDescending(oElement => oElement.InputOrder))
            {
                int nIndex = m_oInputObjects.IndexOf(oInput);
                BackupInputObject(EnumObjectEditType.Remove, nIndex, oInput);
            }
            // The whole set is removed in one call after all the backups.
            m_oInputObjects.RemoveInputObjects(oDeleteInputs);

            grdSortNameView.DeleteRow(grdSortNameView.SelectedRows);

            // Committed last, after the grid rows are deleted. The step's target is the selected
            // layout row.
            Commit(EnumOperationType.DeleteSort);
        }

        private void DeleteSortCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (grdSortNameView != null && grdSortNameView.SelectedRows.Count >= 1)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion

        #endregion

        #region Bar Item Events

        /// <summary>
        /// "OK"ボタンをクリックすると、呼び出されます。
        /// ソート項目数が上限以内であれば、ダイアログを閉じます。
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Same 9999 limit as AddSort. Setting DialogResult to true closes the dialog, and the
            // Closing handler then skips its question.
            if (m_oInputObjects.Count > 9999)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.W_SortMaxOver, 9999), MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            this.DialogResult = true;
        }

        #endregion

        #region Grid Drag&Drop

        /// <summary>
        /// Accepts any drag that carries files. Extension and duplicate checks happen in AddLayout
        /// after the drop.
        /// </summary>
        private void grdLayoutName_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.All;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void grdLayoutName_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Dropped paths go through the same checks and undo step as paths chosen in the
                // open dialog.
                string[] fileName = e.Data.GetData(DataFormats.FileDrop) as string[];

                if (fileName != null)
                {
                    AddLayout(fileName);
                }
            }
        }
        #endregion

        #region PreviewKeyDown
        private void grdLayoutName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void grdSortName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Ctrl+Z and Ctrl+Y run the static Undo and Redo commands with this window as the target,
        /// and each is marked handled.
        /// </summary>
        private void ThemedWindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // アクセラレータは効かないので、ダイアログへのPreviewKeyDownでキーを見ることにします。

            // Ctrl + Z
            if (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // PreviewKeyDownだとこの後に出てくるPreviewKeyDownが起きない対策です。
                SetAssign.UndoCommand.Execute(sender, this);
                e.Handled = true;
            }

            // Ctrl + Y
            if (e.Key == Key.Y && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // PreviewKeyDownだとこの後に出てくるPreviewKeyDownが起きない対策です。
                SetAssign.RedoCommand.Execute(sender, this);
                e.Handled = true;
            }
        }
        #endregion

        #region Close Dialog

        /// <summary>
        /// ダイアログクローズ確認
        /// </summary>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Closing with DialogResult not true asks for confirmation, and only the answer No
            // cancels the close.
            if ((this.DialogResult != true) &&
                (MessageBoxBase.ShowQuestionLevelMessage(GetString(Const.ResourceKeys.Q_CancelDialog), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#") == MessageBoxResult.No))
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Help

        /// <summary>
        /// ヘルプボタンをクリックした時の動作です。
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Help failures go to HandleException with true as its second argument, while the
            // command handlers pass false.
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #region リボンバーClick

        /// <summary>
        /// 取り消し前の状態に戻します。
        /// </summary>
        private void UndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のエディタがある場合のみ閉じる
            if (grdLayoutNameView.ActiveEditor != null)
            {
                // Any open cell editor is closed first so no edit is left open while the data
                // under it changes.
                grdLayoutNameView.CloseEditor();
            }
            if (grdInputNameView.ActiveEditor != null)
            {
                grdInputNameView.CloseEditor();
            }
            if (grdSortNameView.ActiveEditor != null)
            {
                grdSortNameView.CloseEditor();
            }

            //(*Undo・Redoの場合、画面表示上のフォーカス設定を明示的に行わなければならないケースを考慮して下記行を記述)
            this.Focus();
            // Needs DialogUndoRedoManager to be set; the step itself is carried out through the
            // manager's UndoRedo object.
            m_oDialogUndoRedoManager.UndoRedo.DoUndo();

            CloseContextMenu();
        }

        /// <summary>
        /// Reads CanUndo from the manager, so the manager must be set before the command system
        /// queries this handler.
        /// </summary>
        private void UndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_oDialogUndoRedoManager.UndoRedo.CanUndo;
        }

        /// <summary>
        /// やり直しできる状態(取り消し済みの履歴が有り)であれば、
        /// 取り消しの前の状態に戻します。
        /// </summary>
        private void RedoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のエディタがある場合のみ閉じる
            if (grdLayoutNameView.ActiveEditor != null)
            {
                grdLayoutNameView.CloseEditor();
            }
            if (grdInputNameView.ActiveEditor != null)
            {
                grdInputNameView.CloseEditor();
            }
            if (grdSortNameView.ActiveEditor != null)
            {
                grdSortNameView.CloseEditor();
            }

            //(*Undo・Redoの場合、画面表示上のフォーカス設定を明示的に行わなければならないケースを考慮して下記行を記述)
            this.Focus();
            // Same as Undo: the redo step is carried out through the manager's UndoRedo object.
            m_oDialogUndoRedoManager.UndoRedo.DoRedo();

            CloseContextMenu();
        }

        private void RedoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reads CanRedo, with the same need for a manager as the Undo check.
            e.CanExecute = m_oDialogUndoRedoManager.UndoRedo.CanRedo;
        }
        #endregion

        /// <summary>
        /// Closes every popup of the bar manager, including any open context menu.
        /// </summary>
        private void CloseContextMenu()
        {
            dxbManager.CloseAllPopups();
        }
    }
}
