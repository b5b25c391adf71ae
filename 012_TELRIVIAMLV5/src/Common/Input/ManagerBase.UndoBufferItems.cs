/*
 * Builds undo/redo buffer entries for ManagerBase. Each CreateBufferItem overload tags a
 * MyUndoRedoItem with an EnumBufferType. It stores the result of calling Clone on the given data,
 * records whether input was active, and returns the item in a one-element list. Only the
 * EditObject overload fills the selection, input-order and z-order info and the canvas size. The
 * others leave those null and 0.0.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using DevExpress.Xpf.Ribbon;

using System.Collections;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using System.Data.Common;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.Common.Input
{
    public partial class ManagerBase : CommonManagerBase
    {
        /// <summary>
        /// Tells what Data holds, one value per overload. AllObject pairs with ArrayOfInputObject,
        /// EditObject with ArrayOfUndoObjectInfo, and each settings value with its settings class.
        /// </summary>
        protected enum EnumBufferType
        {
            PrintOperationSettings,
            ExternalFileSettings,
            OdbcSettings,
            DisplaySettings,
            AllObject,
            EditObject,

            /// <summary>
            /// Declared last, so ExcelSettings takes the numeric value 6 and the earlier members
            /// keep 0 through 5.
            /// </summary>
            ExcelSettings,
        }

        protected partial class MyUndoRedoItem
        {
            /// <summary>
            /// The returned list always holds exactly one entry.
            /// </summary>
            public static List<object> CreateBufferItem(PrintOperationSettings oPrintOperationSettings, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.PrintOperationSettings;
                oItem.Data = oPrintOperationSettings.Clone();
                oItem.IsInputActive = bIsInputActive;
                // Selection, order and canvas fields are unused here and stay null or 0.0; only
                // the EditObject overload sets them.
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// Same shape as the overload above, tagged ExternalFileSettings.
            /// </summary>
            public static List<object> CreateBufferItem(ExternalFileSettings oExternalFileSettings, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.ExternalFileSettings;
                oItem.Data = oExternalFileSettings.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }
            
            /// <summary>
            /// Same shape, tagged OdbcSettings.
            /// </summary>
            public static List<object> CreateBufferItem(OdbcSettings oOdbcSettings, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.OdbcSettings;
                oItem.Data = oOdbcSettings.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// Same shape, tagged ExcelSettings.
            /// </summary>
            public static List<object> CreateBufferItem(ExcelSettings oExcelSettings, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.ExcelSettings;
                oItem.Data = oExcelSettings.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// Same shape, tagged DisplaySettings.
            /// </summary>
            public static List<object> CreateBufferItem(DisplaySettings oDisplaySettings, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.DisplaySettings;
                oItem.Data = oDisplaySettings.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// Data here is the Clone of the whole input object array, tagged AllObject.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfInputObject oInputObjects, bool bIsInputActive)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.AllObject;
                oItem.Data = oInputObjects.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = null;
                oItem.UndoInputOrderInfos = null;
                oItem.UndoZOrderInfos = null;
                oItem.CanvasWidth = 0.0;
                oItem.CanvasHeight = 0.0;
                oItems.Add(oItem);

                return oItems;
            }

            /// <summary>
            /// The object infos are cloned, but the selection list and both SortedLists are stored
            /// as the given references. Later changes the caller makes to those collections
            /// therefore show up in the entry.
            /// </summary>
            public static List<object> CreateBufferItem(ArrayOfUndoObjectInfo oUndoObjectInfos, bool bIsInputActive, List<UndoSelectedInfo> oUndoSelectedInfos, SortedList<string, int> oUndoInputOrderInfos, SortedList<string, int> oUndoZOrderInfos, double nCanvasWidth, double nCanvasHeight)
            {
                List<object> oItems = new List<object>();
                MyUndoRedoItem oItem = new MyUndoRedoItem();
                oItem.Type = EnumBufferType.EditObject;
                oItem.Data = oUndoObjectInfos.Clone();
                oItem.IsInputActive = bIsInputActive;
                oItem.UndoSelectedInfos = oUndoSelectedInfos;
                oItem.UndoInputOrderInfos = oUndoInputOrderInfos;
                oItem.UndoZOrderInfos = oUndoZOrderInfos;
                // The canvas size is kept with the edit so an entry records the width and height
                // current at that time.
                oItem.CanvasWidth = nCanvasWidth;
                oItem.CanvasHeight = nCanvasHeight;
                oItems.Add(oItem);

                return oItems;
            }
        }

        public enum EnumObjectEditType
        {
            Add,
            Edit,
            Remove,
        }
    }
}
