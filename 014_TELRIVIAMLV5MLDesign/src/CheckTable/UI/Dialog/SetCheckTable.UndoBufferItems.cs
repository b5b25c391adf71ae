/*
 * Defines the snapshot records that SetCheckTable's undo/redo buffer holds, one kind per edit
 * category: data rows, column visibility and sort, plus the array types of the other categories
 * that MyUndoRedoItem accepts. Each Create method stores the result of the data object's own Clone
 * rather than the caller's instance, and each array type clones item by item.
 * MyUndoRedoItem.CreateBufferItem clones a whole array, tags it with the matching EnumBufferType
 * and returns it as a one-element List<object>. Code reading an entry back must use Type to know
 * which array type to cast Data to.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Data;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Properties;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using ColumnSelection = TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region UndoDataRowItemInfo(Undo Items)
        /// <summary>
        /// Snapshot of one data-row edit: the kind of edit (EnumObjectEditType), an int Index and a
        /// copy of the row content.
        /// </summary>
        private class UndoDataRowItemInfo
        {
            #region Interface

            public EnumObjectEditType Type
            {
                get;
                set;
            }

            public ArrayOfCheckTableDataItem DataRowItem
            {
                get;
                set;
            }

            public int Index
            {
                get;
                set;
            }

            /// <summary>
            /// Type and Index are value copies. DataRowItem goes through its own Clone, and "as"
            /// turns a result of any other type into null. A null DataRowItem stays null, so a
            /// record may carry an edit kind and index with no row data.
            /// </summary>
            public UndoDataRowItemInfo Clone()
            {
                var oInfo = new UndoDataRowItemInfo();

                oInfo.Type = this.Type;

                oInfo.Index = this.Index;

                if (this.DataRowItem != null)
                {
                    oInfo.DataRowItem = this.DataRowItem.Clone() as ArrayOfCheckTableDataItem;
                }
                else
                {
                    oInfo.DataRowItem = null;
                }

                return oInfo;
            }

            /// <summary>
            /// Same copying rules as Clone, applied to the caller's arguments. Changing the passed
            /// row afterwards affects the record only as far as that row's Clone shares state with
            /// it.
            /// </summary>
            public static UndoDataRowItemInfo Create(EnumObjectEditType eType,
                                                     int nIndex,
                                                     ArrayOfCheckTableDataItem oDataRowItem)
            {
                var oInfo = new UndoDataRowItemInfo();

                oInfo.Type = eType;

                oInfo.Index = nIndex;

                if (oDataRowItem != null)
                {
                    oInfo.DataRowItem = oDataRowItem.Clone() as ArrayOfCheckTableDataItem;
                }
                else
                {
                    oInfo.DataRowItem = null;
                }

                return oInfo;
            }

            #endregion
        }

        #endregion

        #region ArrayOfUndoDataRowItemInfo(Undo Items)
        private class ArrayOfUndoDataRowItemInfo : List<UndoDataRowItemInfo>
        {
            #region Interface

            /// <summary>
            /// Clones each element in order into a new list. An empty list gives an empty list, and
            /// a null element throws NullReferenceException at item.Clone().
            /// </summary>
            public ArrayOfUndoDataRowItemInfo Clone()
            {
                var arrayInfo = new ArrayOfUndoDataRowItemInfo();

                foreach (var item in this)
                {
                    arrayInfo.Add(item.Clone());
                }

                return arrayInfo;
            }

            #endregion
        }

        #endregion

        #region UndoColumnVisibilityInfo
        /// <summary>
        /// Snapshot of a ColumnSelection, copied through its Clone. Null is kept as null.
        /// </summary>
        private class UndoColumnVisibilityInfo
        {
            #region Interface

            public ColumnSelection ColumnSelection
            {
                get;
                set;
            }

            public UndoColumnVisibilityInfo Clone()
            {
                var oInfo = new UndoColumnVisibilityInfo();

                if (this.ColumnSelection != null)
                {
                    oInfo.ColumnSelection = this.ColumnSelection.Clone() as ColumnSelection;
                }
                else
                {
                    oInfo.ColumnSelection = null;
                }

                return oInfo;
            }

            /// <summary>
            /// Null input yields a record whose ColumnSelection is null, not a null record.
            /// </summary>
            public static UndoColumnVisibilityInfo Create(ColumnSelection oColumnSelection)
            {
                var oInfo = new UndoColumnVisibilityInfo();

                if (oColumnSelection != null)
                {
                    oInfo.ColumnSelection = oColumnSelection.Clone() as ColumnSelection;
                }
                else
                {
                    oInfo.ColumnSelection = null;
                }

                return oInfo;
            }

            #endregion
        }

        #endregion

        #region ArrayOfUndoColumnVisibilityInfo(Undo Items)
        private class ArrayOfUndoColumnVisibilityInfo : List<UndoColumnVisibilityInfo>
        {
            #region Interface

            /// <summary>
            /// Element-wise clone in the same order as the source. An empty list gives an empty
            /// list.
            /// </summary>
            public ArrayOfUndoColumnVisibilityInfo Clone()
            {
                var arrayInfo = new ArrayOfUndoColumnVisibilityInfo();

                foreach (var item in this)
                {
                    arrayInfo.Add(item.Clone());
                }

                return arrayInfo;
            }

            #endregion
        }

        #endregion

        #region UndoSortInfo(Undo Items)
        /// <summary>
        /// Records the sort key and order both before and after a sort, together with a copy of the
        /// CheckTable taken before sorting. One record therefore carries both states of the sort.
        /// </summary>
        private class UndoSortInfo
        {
            #region Interface

            public EnumSortOrder OldSortOrder
            {
                get;
                set;
            }

            public EnumCheckTableDataColumn OldSortKey
            {
                get;
                set;
            }

            public EnumSortOrder NewSortOrder
            {
                get;
                set;
            }

            public EnumCheckTableDataColumn NewSortKey
            {
                get;
                set;
            }

            /// <summary>
            /// Full copy of the table, not just the key/order pair, so each sort record can be as
            /// large as the table itself.
            /// </summary>
            public TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable NonSortedCheckTable
            {
                get;
                set;
            }

            public UndoSortInfo Clone()
            {
                var oInfo = new UndoSortInfo();

                oInfo.OldSortOrder = this.OldSortOrder;

                oInfo.OldSortKey = this.OldSortKey;

                oInfo.NewSortOrder = this.NewSortOrder;

                oInfo.NewSortKey = this.NewSortKey;

                if (this.NonSortedCheckTable != null)
                {
                    // Fully qualified because the enclosing namespace also contains a CheckTable
                    // segment, which would make the bare name CheckTable ambiguous here.
                    oInfo.NonSortedCheckTable = this.NonSortedCheckTable.Clone() as TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable;
                }
                else
                {
                    oInfo.NonSortedCheckTable = null;
                }

                return oInfo;
            }

            /// <summary>
            /// Parameters come in old-order, old-key, new-order, new-key order. Order and key are
            /// different enum types, so mixing them up fails to compile, but swapping old with new
            /// compiles silently and inverts the record.
            /// </summary>
            public static UndoSortInfo Create(EnumSortOrder eOldSortOrder,
                                              EnumCheckTableDataColumn eOldSortKey,
                                              EnumSortOrder eNewSortOrder,
                                              EnumCheckTableDataColumn eNewSortKey,
                                              TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable oNonSortedCheckTable)
            {
                var oInfo = new UndoSortInfo();

                oInfo.OldSortKey = eOldSortKey;

                oInfo.OldSortOrder = eOldSortOrder;

                oInfo.NewSortKey = eNewSortKey;

                oInfo.NewSortOrder = eNewSortOrder;

                if (oNonSortedCheckTable != null)
                {
                    oInfo.NonSortedCheckTable = oNonSortedCheckTable.Clone() as TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable;
                }
                else
                {
                    oInfo.NonSortedCheckTable = null;
                }

                return oInfo;
            }

            #endregion
        }

        #endregion

        #region ArrayOfUndoSortInfo(Undo Items)
        private class ArrayOfUndoSortInfo : List<UndoSortInfo>
        {
            #region Interface

            /// <summary>
            /// Element-wise clone. Each UndoSortInfo.Clone clones its table too, so cloning N
            /// records clones up to N tables.
            /// </summary>
            public ArrayOfUndoSortInfo Clone()
            {
                var arrayInfo = new ArrayOfUndoSortInfo();

                foreach (var item in this)
                {
                    arrayInfo.Add(item.Clone());
                }

                return arrayInfo;
            }

            #endregion
        }

        #endregion

        #region MyUndoRedoItem
        /// <summary>
        /// One undo/redo buffer entry. Data is typed object, and Type is the only indication of
        /// which array class it holds.
        /// </summary>
        private class MyUndoRedoItem
        {
            #region Interface

            public EnumBufferType Type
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
            /// Every overload follows the same pattern: it clones the argument, tags it and wraps
            /// it in a new one-element list. For example, an ArrayOfUndoSortInfo with three records
            /// gives a list holding one item whose Type is Sort and whose Data is a three-record
            /// copy. A null argument throws NullReferenceException at Clone.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoAllInfo oUndoAllInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.All;

                oItem.Data = oUndoAllInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoCheckTableNameInfo oUndoCheckTableNameInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.Name;

                oItem.Data = oUndoCheckTableNameInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoInputTypeInfo oUndoInputTypeInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.InputType;

                oItem.Data = oUndoInputTypeInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oUndoIsEndCharWhiteSpaceTrimmableInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.IsEndCharWhiteSpaceTrimmable;

                oItem.Data = oUndoIsEndCharWhiteSpaceTrimmableInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoDataRowsInfo oUndoDataRowsInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.DataRows;

                oItem.Data = oUndoDataRowsInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// The tag is DataRowItem, distinct from DataRows used by the overload above. A reader
            /// that confuses the two will fail when casting Data.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoDataRowItemInfo oUndoDataRowItemInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.DataRowItem;

                oItem.Data = oUndoDataRowItemInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            public static List<object> CreateBufferItem(ArrayOfUndoColumnVisibilityInfo oUndoColumnVisibilityInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.ColumnVisibility;

                oItem.Data = oUndoColumnVisibilityInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// This is the last of the eight overloads. Each EnumBufferType value has exactly one
            /// overload producing it.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoSortInfo oUndoSortInfos)
            {
                List<object> oItems = new List<object>();

                MyUndoRedoItem oItem = new MyUndoRedoItem();

                oItem.Type = EnumBufferType.Sort;

                oItem.Data = oUndoSortInfos.Clone();

                oItems.Add(oItem);

                return oItems;
            }

            #endregion
        }

        #endregion

        #region EnumBufferType
        /// <summary>
        /// Tags which array type MyUndoRedoItem.Data holds; each value corresponds to one
        /// CreateBufferItem overload. A new undo category needs a value here and an overload that
        /// sets it.
        /// </summary>
        private enum EnumBufferType
        {
            All,
            Name,
            InputType,
            IsEndCharWhiteSpaceTrimmable,
            DataRows,
            DataRowItem,
            ColumnVisibility,
            Sort
        }
        #endregion

        #region EnumObjectEditType
        /// <summary>
        /// Stored in UndoDataRowItemInfo.Type to record the kind of edit made to a row.
        /// </summary>
        private enum EnumObjectEditType
        {
            Add,
            Edit,
            Remove
        }
        #endregion
    }
}
