/*
 * One undo/redo history entry. It holds a function name and an operation label, both with change
 * notification, plus any number of saved data objects, each tagged with a function name. Handlers
 * add saved state with SetBufferItems and read it back by name with GetFunctionItems.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.UndoRedo.Data
{
    public class BufferItem : MLDataBase
    {
        #region Type

        /// <summary>
        /// 対象機能に対する構造体を宣言しています。
        /// </summary>
        public struct FunctionItem
        {
            /// <summary>
            /// Tag that GetFunctionItems compares against the requested name using ordinal string
            /// equality.
            /// </summary>
            public string Name;
            public object Data;
        }

        #endregion


        #region Property

        /// <summary>
        /// 対象機能名
        /// </summary>
        public string FunctionName
        {
            get { return this.m_sFunctionName; }
            set
            {
                // Notification is raised only when the string value actually changes, so assigning
                // the same text twice raises nothing.
                if (value != this.m_sFunctionName)
                {
                    this.m_sFunctionName = value;
                    NotifyPropertyChanged("FunctionName");
                }
            }
        }

        /// <summary>
        /// 操作名
        /// </summary>
        public string Operation
        {
            get { return this.m_sOperation; }
            set
            {
                if (value != this.m_sOperation)
                {
                    this.m_sOperation = value;
                    NotifyPropertyChanged("Operation");
                }
            }
        }

        #endregion


        #region Field

        /// <summary>
        /// 対象機能名
        /// </summary>
        private string m_sFunctionName = string.Empty;
        /// <summary>
        /// 操作名
        /// </summary>
        private string m_sOperation = string.Empty;
        /// <summary>
        /// 対象機能のバッファ
        /// </summary>
        private List<FunctionItem> m_oFunctionItems
                                            = new List<FunctionItem>();

        #endregion


        #region Method
        public sealed override object Clone()
        {
            return null;
        }

        /// <summary>
        /// 指定した機能バッファのリストを取得します。
        /// </summary>
        /// <param name="sFunctionName">対象機能名</param>
        public List<object> GetFunctionItems(
                                                string sFunctionName)
        {
            // Returns a new list each time, holding the data of every entry whose name matches, in
            // the order they were added. An unknown name gives an empty list, not null.
            List<object> oResult = new List<object>();

            foreach (FunctionItem oFunctionItem in this.m_oFunctionItems)
            {
                if (oFunctionItem.Name == sFunctionName)
                {
                    oResult.Add(oFunctionItem.Data);
                }
            }
            return oResult;
        }
        /// <summary>
        /// 指定した機能バッファのリストを設定します。
        /// </summary>
        /// <param name="sFunctionName">対象機能名</param>
        public void SetBufferItems(
                            string sFunctionName, List<object> oDatas)
        {
            // Appends rather than replaces, so two calls with the same name accumulate both
            // batches and GetFunctionItems returns all of them. A null list throws
            // NullReferenceException from the foreach.
            foreach (object oData in oDatas)
            {
                this.m_oFunctionItems.Add(
                        new FunctionItem()
                        {
                            Name = sFunctionName,
                            Data = oData,
                        });
            }
        }

        #endregion
    }
}
