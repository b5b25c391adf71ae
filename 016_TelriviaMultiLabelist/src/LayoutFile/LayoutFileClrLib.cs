/*
 * Wraps native layout objects, reached by raw pointers, in managed classes that read native fields
 * on demand. VariableData exposes counts and VariableObject children. TableData lists TableObject
 * children, and each TableObject exposes table settings, TableRecord children and ODBC field
 * wrappers. Each property takes the native pointer from ObjectWrapper, throws
 * NullReferenceException when it is null, and reads the native field at that moment. Child lists
 * are rebuilt from the native list on each read, while a private cache keeps one wrapper per
 * native object so repeated reads return the same instances. Disposing a parent disposes its
 * cached child wrappers before the base releases its own state.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using Microsoft.VisualBasic;

namespace Telrivia.MultiLabelist.LayoutFile
{
    #region VariableData

    /// <summary>
    /// Managed view of a native CItemData that keeps no copies of its counts, so every count
    /// property reads the native field on each call. The VariableObject wrappers it hands out are
    /// cached in _variableDatas and owned by this object.
    /// </summary>
    public class VariableData : ObjectWrapper
    {
        internal unsafe VariableData(CItemData* pItemData)
            : base((CObject*) pItemData)
        {
            // The flag stays false if anything in the try body throws. The finally then calls
            // base.Dispose(true), so the partly built wrapper releases what the base constructor
            // set up before the exception leaves.
            bool initializationSucceeded = false;
            try
            {
                _variableDatas = null;
                initializationSucceeded = true;
            }
            finally
            {
                if (initializationSucceeded == false)
                    base.Dispose(true);
            }
        }

		/// <summary>
		/// Runs only on the disposing path. It disposes each cached child wrapper, then drops the
		/// cache, so any later read of VariableDatas starts from an empty cache.
		/// </summary>
		private void _UnsafeDispose()
		{
			if (_variableDatas != null)
			{
				foreach (var item in _variableDatas)
					if (item != null)
						item.Dispose();
				{
					var disposable = _variableDatas as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				_variableDatas = null;
			}
		}

		/// <summary>
		/// Left empty: on the finalizer path the cached child wrappers are not touched, and only
		/// base.Dispose(false) runs.
		/// </summary>
		private void _UnsafeFinalize()
		{
		}

        #region Member functions

        /// <summary>
        /// Brings the wrapper cache in line with the native list and returns a new list in native
        /// order. Example: the cache holds wrappers for native A and B, and the native list is now
        /// A, C. A's wrapper is reused, a new wrapper for C is created and cached, B's wrapper is
        /// removed and disposed, and [A, C] is returned.
        /// </summary>
        public unsafe IList<VariableObject> VariableDatas
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                // The cache is created on the first read and then kept across reads until
                // disposal.
                if (_variableDatas == null)
                    _variableDatas = new List<VariableObject>();
                var newList = new List<VariableObject>();
                {
                    // Walks the native list from its first node, taking each node's successor
                    // before handling that node's data.
                    var node0 = _->CObList._FirstNode();
                    __POSITION* pos;
                    while ((pos = node0) != null)
                    {
                        var node1 = (CObList.CNode*) pos;
                        // The loop condition already excludes a null position. If the cast still
                        // yields null, Module1.AfxThrowInvalidArgException is called, and the
                        // break ends the walk should that call return.
                        if (node1 == null)
                        {
                            Module1.AfxThrowInvalidArgException();
                            break;
                        }
                        node0 = node1->_Next;
                        var obj = (VariableObject) null;
                        {
                            // A null data slot yields a null element in the result, and nothing is
                            // cached for it.
                            var pObject = (CItemObject*) node1->_Data;
                            if (pObject == null)
                                obj = null;
                            else
                            {
                                obj = null;
                                // Lookup is a linear scan by native pointer identity. If one
                                // native object appears twice, the second lookup finds the wrapper
                                // cached moments earlier, so both positions share one instance.
                                foreach (var item in _variableDatas)
                                    if (item != null && item.Pointer == pObject)
                                    {
                                        obj = item;
                                        break;
                                    }
                                if (obj == null)
                                {
                                    obj = new VariableObject(pObject);
                                    _variableDatas.Add(obj);
                                }
                            }
                            // Nulls are appended too, so the returned list has exactly one element
                            // per native node, in the same order.
                            newList.Add(obj);
                        }
                    }
                }
                // A cached wrapper missing from newList belongs to a native object that has left
                // the list. Such wrappers are collected first and removed afterwards, because a
                // List cannot be changed while it is being enumerated.
                var removeList = new List<VariableObject>();
                foreach (var item in _variableDatas)
                {
                    var found = false;
                    foreach (var removeItem in newList)
                        if (item == removeItem)
                        {
                            found = true;
                            break;
                        }
                    if (!found)
                        removeList.Add(item);
                }
                // Removed wrappers are disposed here, so a list returned by an earlier read may
                // still hold these disposed objects.
                foreach (var removeItem in removeList)
                {
                    _variableDatas.Remove(removeItem);
                    if (removeItem != null)
                        removeItem.Dispose();
                }
                // Keeps this wrapper reachable up to this point, so it cannot be finalized while
                // raw pointers taken from it are still in use.
                GC.KeepAlive(this);
                // The new list is returned rather than the cache, so callers who change it leave
                // the cache intact.
                return newList;
            }
        }

        /// <summary>
        /// Reads the native int directly and throws NullReferenceException when the wrapper holds
        /// no native pointer. The other count properties below follow the same pattern, each with
        /// its own native field.
        /// </summary>
        public unsafe int RecordCounterCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nRecordCounterCount;
            }
        }

        public unsafe int SheetCounterCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nSheetCounterCount;
            }
        }

        public unsafe int ItemCounterCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nItemCounterCount;
            }
        }

        public unsafe int SaveCounterCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nSaveCounterCount;
            }
        }

        public unsafe int DistributionCounterCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nDistributionCounterCount;
            }
        }

        public unsafe int GlobalGraphicCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nGlobalGraphicCount;
            }
        }

        public unsafe int GlobalEudcCount
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return _->m_nGlobalEudcCount;
            }
        }

        /// <summary>
        /// Reinterprets the base's stored pointer as CItemData*. This holds only because the
        /// constructor was given a CItemData*.
        /// </summary>
        internal unsafe CItemData* Pointer
        {
            get { return (CItemData*) (base.Pointer); }
        }

        #endregion

        #region Member variables

            /// <summary>
            /// Cache of child wrappers matched by native pointer. It is null until the first read
            /// of VariableDatas and again after disposal. It never holds null, because only new
            /// wrappers for non-null pointers are added.
            /// </summary>
            List<VariableObject> _variableDatas;

        #endregion

        /// <summary>
        /// With disposing true, the child wrappers are released first, and the finally makes sure
        /// base.Dispose(true) runs even if a child's Dispose throws. With false, only the empty
        /// finalizer step runs before base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
				try
				{
					_UnsafeDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			else
				try
				{
					_UnsafeFinalize();
				}
				finally
				{
					base.Dispose(false);
				}
		}
    }

    #endregion
    #region TableRecord

    /// <summary>
    /// Read-only view of a native CTableRecObject. It owns no child wrappers, so it needs no
    /// Dispose override, and each property converts its native string anew on every read.
    /// </summary>
    public class TableRecord : ObjectWrapper
    {
        internal unsafe TableRecord(CTableRecObject* pTableRecObject)
            : base((CObject*) pTableRecObject)
        {
        }

        #region Member functions

        public unsafe String Key
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                // Passes the address of the native string to
                // Module1.CStringConverter.ConvertToManaged and runs the result through
                // Convert.ToString. GC.KeepAlive then keeps this wrapper reachable until the
                // native string has been read. The other string properties in this file work the
                // same way.
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strKey));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String KeyRange
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strKeyRange));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String DataA
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDataA));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String DataB
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDataB));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String DataC
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDataC));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String DataD
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDataD));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String DataE
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDataE));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        /// <summary>
        /// Reinterprets the base pointer as CTableRecObject*, which matches the type the
        /// constructor received.
        /// </summary>
        internal unsafe CTableRecObject* Pointer
        {
            get { return (CTableRecObject*) (base.Pointer); }
        }

        #endregion

        #region Member variables
        #endregion
    }

    #endregion
    #region TableObject

    /// <summary>
    /// Managed view of a native CTableObject that owns two caches. _records is brought in line with
    /// the native list on each read of Records, while _odbcFields is filled from the native field
    /// list once.
    /// </summary>
    public class TableObject : ObjectWrapper
    {
        internal unsafe TableObject(CTableObject* pTableObject)
            : base((CObject*) pTableObject)
        {
            // Same guard as in VariableData: if the try body throws, the finally disposes the base
            // before the exception propagates.
            bool initializationSucceeded = false;
            try
            {
                _records = null;
                _odbcFields = null;
                initializationSucceeded = true;
            }
            finally
            {
                if (initializationSucceeded == false)
                    base.Dispose(true);
            }
        }

		/// <summary>
		/// Both child caches are released.
		/// </summary>
		private void _UnsafeDispose()
		{
			if (_records != null)
			{
				foreach (var item in _records)
					if (item != null)
						item.Dispose();
				{
					var disposable = _records as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				_records = null;
			}
			if (_odbcFields != null)
			{
				foreach (var item in _odbcFields)
					if (item != null)
						item.Dispose();
				{
					var disposable = _odbcFields as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				_odbcFields = null;
			}
		}

		/// <summary>
		/// Left empty: the finalizer path touches neither cache.
		/// </summary>
		private void _UnsafeFinalize()
		{
		}

        #region Member functions

        public unsafe String No
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strTableNo));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String Name
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strTableName));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        /// <summary>
        /// The native integer is cast to TableKeyTypes without a range check, so a value with no
        /// named member comes through as a bare number.
        /// </summary>
        public unsafe TableKeyTypes KeyType
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return (TableKeyTypes) (_->m_nKeyType);
            }
        }

        /// <summary>
        /// The return value is marshalled as a one-byte boolean, and Convert.ToBoolean turns any
        /// nonzero numeric native value into true. The Boolean properties below follow the same
        /// pattern.
        /// </summary>
        public unsafe Boolean DisableMask
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bDisableMask);
            }
        }

        public unsafe Boolean Compatibility
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bCompatibility);
            }
        }

        public unsafe Boolean OdbcAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bODBCAvailable);
            }
        }

        public unsafe String OdbcDataSourceName
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                // Converted anew on each read, like the other string properties, so a native
                // change shows up on the next call.
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strDSN));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String OdbcUserName
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strUID));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String OdbcUserPassword
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                // The stored password string is returned as is, without further processing.
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strPW));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String OdbcTableName
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strOdbcTableName));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe String OdbcSqlText
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                var __returnValue = Convert.ToString(Module1.CStringConverter.ConvertToManaged(&_->m_strOdbcSQLText));
                GC.KeepAlive(this);
                return __returnValue;
            }
        }

        public unsafe Boolean KeyRangeAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bKeyRangeAvailable);
            }
        }

        public unsafe Boolean DataBAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bDataBAvailable);
            }
        }

        public unsafe Boolean DataCAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bDataCAvailable);
            }
        }

        public unsafe Boolean DataDAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bDataDAvailable);
            }
        }

        public unsafe Boolean DataEAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                return Convert.ToBoolean(_->m_bDataEAvailable);
            }
        }

        /// <summary>
        /// Uses the same pattern as VariableData.VariableDatas: wrappers are reused by native
        /// pointer, new native records get new cached wrappers, and cached records no longer listed
        /// are removed and disposed. Each call returns a new list in native order.
        /// </summary>
        public unsafe IList<TableRecord> Records
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                if (_records == null)
                    _records = new List<TableRecord>();
                var newList = new List<TableRecord>();
                {
                    var node0 = _->CObList._FirstNode();
                    __POSITION* pos;
                    while ((pos = node0) != null)
                    {
                        // A null position is already excluded by the loop condition. On a null
                        // cast result, the invalid-argument helper is called, and the break stops
                        // the walk should it return.
                        var node1 = (CObList.CNode*) pos;
                        if (node1 == null)
                        {
                            Module1.AfxThrowInvalidArgException();
                            break;
                        }
                        node0 = node1->_Next;
                        var obj = (TableRecord) null;
                        {
                            var pObject = (CTableRecObject*) node1->_Data;
                            if (pObject == null)
                                obj = null;
                            else
                            {
                                obj = null;
                                // Compares native pointers, so the same native record keeps the
                                // same TableRecord wrapper across reads.
                                foreach (var item in _records)
                                    if (item != null && item.Pointer == pObject)
                                    {
                                        obj = item;
                                        break;
                                    }
                                if (obj == null)
                                {
                                    obj = new TableRecord(pObject);
                                    _records.Add(obj);
                                }
                            }
                            newList.Add(obj);
                        }
                    }
                }
                // Collected first and removed later, so _records is not changed while it is being
                // enumerated.
                var removeList = new List<TableRecord>();
                foreach (var item in _records)
                {
                    var found = false;
                    foreach (var removeItem in newList)
                        if (item == removeItem)
                        {
                            found = true;
                            break;
                        }
                    if (!found)
                        removeList.Add(item);
                }
                // Records dropped here are disposed, so a list from an earlier read may still
                // refer to them.
                foreach (var removeItem in removeList)
                {
                    _records.Remove(removeItem);
                    if (removeItem != null)
                        removeItem.Dispose();
                }
                // Keeps this wrapper reachable until the raw native pointers used above are no
                // longer needed.
                GC.KeepAlive(this);
                return newList;
            }
        }

        /// <summary>
        /// The ODBC fields of the table, in native order; built on first read.
        /// </summary>
        public unsafe IList<FieldObject> OdbcFields
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                // The list is filled only while the cache is null, so later native changes to the
                // field list are not seen by later reads. The cached list itself is returned, so
                // callers who change it change the cache.
                if (_odbcFields == null)
                {
                    _odbcFields = new List<FieldObject>();
                    // Follows the native node chain from m_pNodeHead through pNext. An empty data
                    // slot gives a null element, so positions match the native list.
                    for (var node = _->m_OdbcFields.m_pNodeHead; node != null; node = node->pNext)
                        _odbcFields.Add(node->data == null ? null : new FieldObject((CFieldObject*) node->data));
                }
                return _odbcFields;
            }
        }

        /// <summary>
        /// Reinterprets the base pointer as CTableObject*, which is the type the constructor
        /// received.
        /// </summary>
        internal unsafe CTableObject* Pointer
        {
            get { return (CTableObject*) (base.Pointer); }
        }

        #endregion

        #region Member variables

        /// <summary>
        /// _records holds wrappers kept across reads of Records. _odbcFields holds the list built
        /// once by OdbcFields. _UnsafeDispose disposes both item by item and sets them to null.
        /// </summary>
        private List<TableRecord> _records;
        private List<FieldObject> _odbcFields;

        #endregion

        /// <summary>
        /// When disposing, both caches are released before base.Dispose(true) runs in the finally.
        /// The finalizer path runs only the empty step and then base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
				try
				{
					_UnsafeDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			else
				try
				{
					_UnsafeFinalize();
				}
				finally
				{
					base.Dispose(false);
				}
		}
    }

    #endregion
    #region TableData

    /// <summary>
    /// Managed view of a native CTableData whose content here is its native list of CTableObject
    /// entries, exposed through TableDatas with one cached wrapper per native table.
    /// </summary>
    public class TableData : ObjectWrapper
    {
        internal unsafe TableData(CTableData* pTableData)
            : base((CObject*) pTableData)
        {
            // If the try body throws, the flag stays false and the finally disposes the base.
            bool initializationSucceeded = false;
            try
            {
                _tableDatas = null;
                initializationSucceeded = true;
            }
            finally
            {
                if (initializationSucceeded == false)
                    base.Dispose(true);
            }
        }

		/// <summary>
		/// Disposing each cached TableObject also releases that table's own record and ODBC field
		/// wrappers through its Dispose override.
		/// </summary>
		private void _UnsafeDispose()
		{
			if (_tableDatas != null)
			{
				foreach (var item in _tableDatas)
					if (item != null)
						item.Dispose();
				{
					var disposable = _tableDatas as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				_tableDatas = null;
			}
		}

		/// <summary>
		/// Left empty: on the finalizer path the cached TableObject wrappers are left alone.
		/// </summary>
		private void _UnsafeFinalize()
		{
		}

        #region Member functions

        /// <summary>
        /// Rebuilds the table list from the native list on each read and reuses cached wrappers by
        /// pointer. Example: a first read over native tables T1 and T2 caches two wrappers. If T2
        /// then leaves the native list, the next read returns a one-element list holding the same
        /// T1 wrapper and disposes T2's wrapper, along with that wrapper's cached records.
        /// </summary>
        public unsafe IList<TableObject> TableDatas
        {
            get
            {
                var _ = this.Pointer;
                if (_ == null)
                    throw new NullReferenceException();
                if (_tableDatas == null)
                    _tableDatas = new List<TableObject>();
                var newList = new List<TableObject>();
                {
                    var node0 = _->CObList._FirstNode();
                    __POSITION* pos;
                    while ((pos = node0) != null)
                    {
                        var node1 = (CObList.CNode*) pos;
                        // The loop condition already excludes a null position. If the cast yields
                        // null anyway, the invalid-argument helper is called, and the break ends
                        // the walk should it return.
                        if (node1 == null)
                        {
                            Module1.AfxThrowInvalidArgException();
                            break;
                        }
                        node0 = node1->_Next;
                        var obj = (TableObject) null;
                        {
                            var pObject = (CTableObject*) node1->_Data;
                            if (pObject == null)
                                obj = null;
                            else
                            {
                                obj = null;
                                foreach (var item in _tableDatas)
                                    if (item != null && item.Pointer == pObject)
                                    {
                                        obj = item;
                                        break;
                                    }
                                if (obj == null)
                                {
                                    obj = new TableObject(pObject);
                                    _tableDatas.Add(obj);
                                }
                            }
                            // Null native entries are kept as null elements, so the result lines
                            // up with the native list one-to-one.
                            newList.Add(obj);
                        }
                    }
                }
                // Stale wrappers are gathered before any removal, because _tableDatas cannot
                // change while it is being enumerated.
                var removeList = new List<TableObject>();
                foreach (var item in _tableDatas)
                {
                    var found = false;
                    foreach (var removeItem in newList)
                        if (item == removeItem)
                        {
                            found = true;
                            break;
                        }
                    if (!found)
                        removeList.Add(item);
                }
                foreach (var removeItem in removeList)
                {
                    _tableDatas.Remove(removeItem);
                    if (removeItem != null)
                        removeItem.Dispose();
                }
                // Keeps this wrapper reachable until the native walk is over, since raw pointers
                // taken from it were in use until here.
                GC.KeepAlive(this);
                return newList;
            }
        }

        /// <summary>
        /// Reinterprets the base pointer as CTableData*, which is valid because the constructor was
        /// given that type.
        /// </summary>
        internal unsafe CTableData* Pointer
        {
            get { return (CTableData*) (base.Pointer); }
        }

        #endregion

        #region Member variables

            /// <summary>
            /// Cache of TableObject wrappers matched by native pointer. It is null before the first
            /// read of TableDatas and after disposal, and it never holds null.
            /// </summary>
            List<TableObject> _tableDatas;

        #endregion

        /// <summary>
        /// When disposing, the cached tables are disposed first, and the finally ensures
        /// base.Dispose(true) still runs if one of them throws. Otherwise only base.Dispose(false)
        /// follows the empty finalizer step.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
				try
				{
					_UnsafeDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			else
				try
				{
					_UnsafeFinalize();
				}
				finally
				{
					base.Dispose(false);
				}
		}
    }

    #endregion
}
