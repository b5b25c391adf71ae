/*
 * Exposes a native CFuriwakeMainData record to managed callers as read-only properties. Scalar
 * getters read and convert the native fields on every access, and most string getters go through
 * static native accessor calls. The collection getters walk native linked lists and return a fresh
 * list of wrappers on each read, drawing them from per-list caches so that a native node keeps the
 * same wrapper across reads; wrappers whose nodes have left the list are disposed on the next
 * read. The two embedded structures are wrapped once and wrapped again only if their address
 * changes. Dispose runs a managed or unmanaged cleanup step and then the base disposal with the
 * same flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.Drawing.Printing;

using Telrivia.MultiLabelist.LayoutFile.NativeAccess;

namespace Telrivia.MultiLabelist.LayoutFile
{
    public partial class FuriwakeMainData : ObjectWrapper
    {
        /// <summary>
        /// The base takes the native pointer first. If any cache setup step throws before success
        /// is set, the finally disposes the base at once rather than leaving a half-built wrapper.
        /// All four caches start empty and are filled lazily by their getters.
        /// </summary>
        unsafe protected FuriwakeMainData(CFuriwakeMainData* pFuriwakeMainData)
            : base((CObject*)pFuriwakeMainData)
        {
            bool success = false;
            try
            {
                _inputObjects = null;
                _furiwakeLayoutMain = null;
                _judgeMain = null;
                _furiwakePrintMain = null;
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

        // CreatorName, Member function: 
        unsafe public string CreatorName
        {
            get
            {
                // Each getter rereads the typed pointer and throws NullReferenceException when no
                // native object is attached.
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CFuriwakeMainData.getCreatorName(&(pObject->m_Creator)));//() 
                // Keeps this wrapper reachable until the native call has returned, so it cannot be
                // collected and finalized while its pointer is still being read.
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // CreateDate, Member variable: 
        unsafe public System.DateTime CreateDate
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToDateTime(pObject->m_CreateDate);//()
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // UpdateDate, Member variable: 
        unsafe public System.DateTime UpdateDate
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToDateTime(pObject->m_UpdateDate);//()
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // ExeVersion, Member variable: 
        unsafe public string ExeVersion
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CFuriwakeMainData.getExeVersion(&(pObject->m_ExeVersion)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // AutoSave, Member variable: 
        unsafe public bool AutoSave 
        { 
            get 
            {  
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return Convert.ToBoolean(pObject->m_bAutoSave);//()
            } 
        }

        // FullPath, Member variable: 
        unsafe public bool FullPath 
        { 
            get 
            {  
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return Convert.ToBoolean(pObject->m_bFullPath);//()
            } 
        }

        // AutoSaveCycle, Member variable: 
        unsafe public uint AutoSaveCycle 
        { 
            get 
            {  
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (uint)(pObject->m_AutoSavecycle);//()
            } 
        }

        // InputGridInterval, Member variable: 
        unsafe public InputGridIntervals InputGridInterval 
        { 
            get 
            {  
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                // The cast does not check the value, so a native number outside InputGridIntervals
                // comes through as an unnamed enum value.
                return (InputGridIntervals)(pObject->m_FieldSeparate);//()
            } 
        }

        // DataSourceName, Member function: 
        unsafe public string DataSourceName
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // The field's storage is reread as a TCHAR pointer, and that pointer, not the
                // field's address as in CreatorName, is passed to the native accessor.
                var __result_value = Convert.ToString(CFuriwakeMainData.getDataBaseTable(*(TCHAR**)&(pObject->m_DataSourceName)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // ComparisonOperator, Member function: 
        unsafe public ComparisonOperators ComparisonOperator
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // The native operator arrives as text. ParseLeadingInt keeps only its leading
                // integer, so "12abc" becomes 12 and text with no leading digits becomes 0. The
                // result is then cast to the enum without a check.
                var __result_value = (ComparisonOperators)ParseLeadingInt(Convert.ToString(CFuriwakeMainData.getDataBaseComparisonOperator(*(TCHAR**)&(pObject->m_DataBaseComparisonOperator))));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // LogicalOperator, Member function: 
        unsafe public LogicalOperators LogicalOperator
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Same text-to-integer parsing as ComparisonOperator, applied to the logical
                // operator text.
                var __result_value = (LogicalOperators)ParseLeadingInt(Convert.ToString(CFuriwakeMainData.getDataBaseLogicalOperator(*(TCHAR**)&(pObject->m_DataBaseLogicalOperator))));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // OdbcTableName, Member function: 
        unsafe public string OdbcTableName
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CFuriwakeMainData.getOdbcTable(*(TCHAR**)&(pObject->m_DataSourceTable)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // OdbcSqlText, Member function: 
        unsafe public string OdbcSqlText
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CFuriwakeMainData.getODBCSql(*(TCHAR**)&(pObject->m_OdbcSql)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // InputObjects, Member variable: 
        unsafe public System.Collections.Generic.IList<InputObject> InputObjects
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();

                // The cache outlives each call, so repeated reads return the same wrapper object
                // for the same native node.
                if (_inputObjects == null) _inputObjects = new System.Collections.Generic.List<InputObject>();

                // A new list is built on every read, so changing it touches neither the native
                // list nor the cache.
                var __list = new System.Collections.Generic.List<InputObject>();
                {
                    // Walks the native list from its head. The next position is saved before the
                    // node is processed, and the loop stops when that position is null.
                    var pos =pObject->m_InputData.GetHeadPosition();
                    if(pos != null)
                    {
                        do
                        {
                            var pNode = pos;
                            pos = pNode->pNext;
                            var pElement = (CInputObject*)pNode->data;                            
                            // A node with a null data pointer still adds a null entry, so the
                            // returned list keeps the native count and order.
                            InputObject __element = null;
                            if(pElement != null )
                            {
                                // Matches by native address, so an existing wrapper for this
                                // element is reused rather than created again.
                                __element = _inputObjects.FirstOrDefault( o => o != null && o.Pointer == pElement );
                                if( __element == null ){
                                    // New elements are wrapped through the LayoutData factory. If
                                    // it returns null, nothing is cached and a null entry goes
                                    // into the result.
                                    __element = LayoutData.CreateInputObject((CObject*)pElement);
                                    if(__element != null)
                                        _inputObjects.Add(__element);
                                }
                            }
                            __list.Add(__element);
                        } while (pos != null);
                    }
                }

                {
                    // Stale wrappers are collected first and removed afterwards, because removing
                    // from _inputObjects inside its own foreach would throw. Example: the cache
                    // holds A and B, and the native list now holds A and a new C. The result is
                    // [A, C], C is cached, and B is removed and disposed.
                    var list = new System.Collections.Generic.List<InputObject>();
                    foreach (var __element in _inputObjects)
                    {
                        if (! __list.Any(a => a == __element)) list.Add(__element);
                    }
                    foreach (var __element in list)
                    {
                        _inputObjects.Remove(__element);
                        // Callers that kept this wrapper from an earlier read now hold a disposed
                        // object.
                        if (__element != null) __element.Dispose();
                    }
                }

                GC.KeepAlive(this);
                return __list;
            }
        }

        // FuriwakeLayoutMain, Member variable: 
        unsafe public System.Collections.Generic.IList<FuriwakeLayoutData> FuriwakeLayoutMain
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();

                if (_furiwakeLayoutMain == null) _furiwakeLayoutMain = new System.Collections.Generic.List<FuriwakeLayoutData>();

                // Same reconcile as InputObjects, applied to the layout pointer list.
                var __list = new System.Collections.Generic.List<FuriwakeLayoutData>();
                {
                    var pos =pObject->m_FuriwakeLayoutMainPtrList.GetHeadPosition();
                    if(pos != null)
                    {
                        do
                        {
                            var pNode = pos;
                            pos = pNode->pNext;
                            var pElement = (CFuriwakeLayoutData*)pNode->data;                            
                            FuriwakeLayoutData __element = null;
                            if(pElement != null )
                            {
                                __element = _furiwakeLayoutMain.FirstOrDefault( o => o != null && o.Pointer == pElement );
                                if( __element == null ){
                                    // Built directly with the constructor, so unlike InputObjects
                                    // every non-null element ends up in the cache.
                                    __element = new FuriwakeLayoutData(pElement);
                                    _furiwakeLayoutMain.Add(__element);
                                }
                            }
                            __list.Add(__element);
                        } while (pos != null);
                    }
                }

                {
                    // Wrappers whose native layouts are no longer listed are dropped from the
                    // cache and disposed here.
                    var list = new System.Collections.Generic.List<FuriwakeLayoutData>();
                    foreach (var __element in _furiwakeLayoutMain)
                    {
                        if (! __list.Any(a => a == __element)) list.Add(__element);
                    }
                    foreach (var __element in list)
                    {
                        _furiwakeLayoutMain.Remove(__element);
                        if (__element != null) __element.Dispose();
                    }
                }

                GC.KeepAlive(this);
                return __list;
            }
        }

        // JudgeMain, Member variable: 
        unsafe public JudgeData JudgeMain
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // The structure is embedded in the native object, so its address is this object's
                // pointer plus a fixed offset and changes only when that pointer does.
                var __value = &(pObject->m_JudgeMain_Data);
                {
                    var __element = _judgeMain;
                    // A cached wrapper for a different address is disposed and dropped, so the
                    // wrapper returned always matches the current native structure.
                    if (__element != null && __element.Pointer != __value)
                    {
                        if (__element != null) __element.Dispose();
                        _judgeMain = null;
                    }
                }
                // Created on first read, then returned unchanged for as long as the address stays
                // the same.
                if( _judgeMain == null && __value != null) _judgeMain = new JudgeData(__value);
                return _judgeMain;
            }
        }

        // FuriwakePrintMain, Member variable: 
        unsafe public LayoutPrintSettings FuriwakePrintMain
        {
            get
            {
                CFuriwakeMainData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Same address-checked caching as JudgeMain, here for the embedded print settings
                // structure.
                var __value = &(pObject->m_FuriwakePrintMain_Data);
                {
                    var __element = _furiwakePrintMain;
                    if (__element != null && __element.Pointer != __value)
                    {
                        if (__element != null) __element.Dispose();
                        _furiwakePrintMain = null;
                    }
                }
                if( _furiwakePrintMain == null && __value != null) _furiwakePrintMain = new LayoutPrintSettings(__value);
                return _furiwakePrintMain;
            }
        }

        /// <summary>
        /// Skips leading whitespace, takes an optional sign, then reads decimal digits up to the
        /// first other character. Null, empty or digit-free text yields 0, and "  -12ab" yields
        /// -12.
        /// </summary>
        private static int ParseLeadingInt(string text)
        {
            if (text == null) return 0;
            int index = 0;
            while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
            int sign = 1;
            if (index < text.Length && (text[index] == '+' || text[index] == '-'))
            {
                if (text[index] == '-') sign = -1;
                index++;
            }
            int result = 0;
            while (index < text.Length && text[index] >= '0' && text[index] <= '9')
            {
                // Overflow wraps silently instead of throwing. For "2147483648", result goes from
                // 2147483640 plus 8 to -2147483648.
                result = unchecked(result * 10 + (text[index] - '0'));
                index++;
            }
            return unchecked(sign * result);
        }

        /// <summary>
        /// Wrapper caches owned by this object. The collection getters add and dispose entries to
        /// keep each cache in step with its native list.
        /// </summary>
        private System.Collections.Generic.List<InputObject> _inputObjects;
        private System.Collections.Generic.List<FuriwakeLayoutData> _furiwakeLayoutMain;
        private JudgeData _judgeMain;
        private LayoutPrintSettings _furiwakePrintMain;

        /// <summary>
        /// Reinterprets the base's pointer as this native type. The getters treat null as "no
        /// attached object".
        /// </summary>
        unsafe internal CFuriwakeMainData* Pointer { get { return (CFuriwakeMainData*) base.Pointer; } }

        /// <summary>
        /// The attribute lets this method handle corrupted-state exceptions raised from native
        /// code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true for an explicit Dispose call and false from the finalizer. Each
            // path runs its own cleanup step and then the base version with the same flag.
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    // In a finally so that the base disposal still runs if DisposeManaged throws.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    // In a finally so that the base disposal still runs if DisposeUnmanaged
                    // throws.
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
