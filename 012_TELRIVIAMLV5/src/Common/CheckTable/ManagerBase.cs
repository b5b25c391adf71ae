/*
 * Abstract base for the check-table manager. It holds the loaded check-table list, exposes fixed
 * limits on table count, record count and name length, and answers whether a named table exists.
 * Building an instance registers it as Manager.CheckTable, and the base constructor is given the
 * string resource path for this area.
 */
using System;

namespace TELRIVIA.MLV5.Common.CheckTable
{
    public abstract class ManagerBase : CommonManagerBase
    {
        #region Constant
        private class Const
        {
            public struct LimitValue
            {
                /// <summary>
                /// Fixed limits reported through the Max* properties below. Nothing in this class
                /// enforces them.
                /// </summary>
                public const int MaxCheckTableCount = 999;
                public const int MaxRecordCount = 9999;
                public const int MaxCheckTableNameLength = 128;
            }
        }
        #endregion

        /// <summary>
        /// Stays null until a derived class assigns it. The Has* members below test for that null.
        /// </summary>
        protected Data.ArrayOfCheckTable m_oCheckTableList;

        /* コンストラクタ */
        protected ManagerBase() : base("Common/CheckTable/String.xaml")
        {
            // Each new instance replaces whatever Manager.CheckTable held before, so the most
            // recently constructed manager is the one in use.
            Manager.CheckTable = this; 
        }
        /* Property */
        public bool HasCheckTables { 
            // This is true for any non-null list, even an empty one.
            get { 
                return (this.m_oCheckTableList != null); } }
        public int MaxCheckTableCount { 
            get { 
                return Const.LimitValue.MaxCheckTableCount; } }
        public int MaxRecordCount { 
            get { 
                return Const.LimitValue.MaxRecordCount; } }
        public int MaxCheckTableNameLength { 
            get { 
                return Const.LimitValue.MaxCheckTableNameLength; } }
        public string TypeName { 
            get { 
                return "UndoRedoTypeName_CheckTableList"; } }

        /* メソッド */ 
        public override bool Initialize(out string sError)
        {
            // The base version always succeeds with an empty error text.
            sError = string.Empty;
            return true;
        }
        public Data.ArrayOfCheckTable GetCheckTables()
        {
            return this.m_oCheckTableList;
        }
        /// <summary>
        /// Returns false both when no list is loaded and when no table has this exact,
        /// case-sensitive name.
        /// </summary>
        public bool HasCheckTable(string sCheckTableName)
        {
            if (this.m_oCheckTableList == null)
            {
                return false;
            }
            else
            {
                return (this.m_oCheckTableList.GetCheckTable(sCheckTableName) != null);
            }
        }
    }
}
