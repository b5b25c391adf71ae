/*
 * Exposes a native record that holds a linked list of external-character entries as a list of
 * EudcObject wrappers. EudcDatas walks the native list on every read. It reuses a cached wrapper
 * whose Pointer matches a node's data, creates one otherwise, and then disposes cached wrappers
 * that are no longer listed. The _eudcDatas cache belongs to this object: Dispose(true) disposes
 * every cached wrapper before releasing the base, while the finalizer path only releases the base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 外字配置情報を照会します。
    /// </summary>
    /// <remarks>
    /// 指定した外字配置情報を照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Gaiji Data
    public class EudcData : ObjectWrapper
    {
        /// <summary>
        /// Cache of the wrappers handed out by EudcDatas; it is null until the first read and is
        /// set back to null by DestroyFields.
        /// </summary>
        List<EudcObject> _eudcDatas = null;

        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal EudcData(CGaijiData* pGaijiData)
            : base((CObject*)pGaijiData)
        {
            // If the body throws, the base is disposed before the exception is rethrown, so it is
            // released before the exception leaves the constructor.
            try
            {
                _eudcDatas = null;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        private void DestroyFields()
        {
            // Disposes each cached wrapper, skipping null entries, then drops the cache so that a
            // later EudcDatas read starts from an empty list.
            List<EudcObject> vecFields = _eudcDatas;
            if (vecFields != null)
            {
                foreach (EudcObject field in vecFields)
                {
                    if (field != null)
                    {
                        field.Dispose();
                    }
                }
                IDisposable destroyable = vecFields as IDisposable;
                if (destroyable != null)
                {
                    destroyable.Dispose();
                }
                _eudcDatas = null;
            }
        }

        private void CreateFields()
        {
        }

        /// <summary>
        /// 外字情報を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - Gaiji Data - Gaiji Objects
        [CLSCompliant(false)]
        unsafe public IList<EudcObject> EudcDatas
        {
            get
            {
                CGaijiData* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The cache is created lazily and kept across reads, so repeated reads return the
                // same wrapper for the same native entry.
                if (_eudcDatas == null) { _eudcDatas = new List<EudcObject>(); }
                List<EudcObject> newFields = new List<EudcObject>();
                // The position value is used as a list node, and the loop moves to csNextPointer
                // before reading the node's data. A null head skips the loop, so the result is
                // empty and every cached wrapper is pruned below.
                __POSITION* ptr = self->csGaijiObjectPointers.csHead;
                if (ptr != null) do
                    {
                        CObList.CNode* node = (CObList.CNode*)ptr;
                        if (ptr != null) { ptr = node->csNextPointer; }
                        else { ModuleStatic.AfxThrowInvalidArgException(); }
                        CGaijiObject* pdata = (CGaijiObject*)node->csDataPointer;
                        EudcObject field = null;
                        // A node with null data adds a null entry, which keeps positions aligned
                        // with the native list; an entry listed twice maps to the same wrapper
                        // twice.
                        if (pdata != null)
                        {
                            foreach (EudcObject iter in _eudcDatas)
                            {
                                EudcObject field2 = iter;
                                if (field2 != null && field2.Pointer == pdata) { field = field2; break; }
                            }
                            if (field == null)
                            {
                                field = new EudcObject(pdata);
                                _eudcDatas.Add(field);
                            }
                        }
                        newFields.Add(field);
                    } while (ptr != null);
                // Example: the cache holds wrappers for entries A and B, and the native list is
                // now B, C. B is reused, C is created and cached, A is removed and disposed here,
                // and the result is [B, C].
                List<EudcObject> deleteFields = new List<EudcObject>();
                foreach (EudcObject field in _eudcDatas)
                {
                    bool create = false;
                    foreach (EudcObject ifield in newFields)
                    {
                        if (field == ifield) { create = true; break; }
                    }
                    if (!create) { deleteFields.Add(field); }
                }
                foreach (EudcObject field in deleteFields)
                {
                    _eudcDatas.Remove(field);
                    if (field != null)
                    {
                        field.Dispose();
                    }
                }
                GC.KeepAlive(this);
                return newFields;
            }
        }


        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Gaiji Data
        unsafe internal CGaijiData* Pointer
        {
            get
            {
                return (CGaijiData*)base.Pointer;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Child wrappers are disposed first, and the finally releases the base even if a
            // child's Dispose throws; the finalizer path leaves the children alone.
            if (disposing)
            {
                try
                {
                    DestroyFields();
                }
                finally { base.Dispose(true); }
            }
            else
            {
                try { }
                finally { base.Dispose(false); }
            }
        }
    }

}
