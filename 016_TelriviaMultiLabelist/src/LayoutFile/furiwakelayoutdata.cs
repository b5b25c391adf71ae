/*
 * Exposes a native distribution-print record: its layout file path and its linked list of variable
 * items, shown as FuriwakeLayoutItem wrappers. Items walks the native list on every read. It
 * reuses a cached wrapper whose Pointer matches a node's data, creates one otherwise, and disposes
 * cached wrappers that no longer appear. The _items cache belongs to this object and is disposed
 * with it on the managed dispose path only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// 振り分け情報リストを照会します。
    /// </summary>
    /// <remarks>
    /// 指定した 振り分け情報リストを照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Furiwake Layout Data
    public class FuriwakeLayoutData : ObjectWrapper
    {
        /// <summary>
        /// Wrappers previously returned by Items; null until the first read and reset to null by
        /// DestroyFields.
        /// </summary>
        List<FuriwakeLayoutItem> _items = null;

        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal FuriwakeLayoutData(CFuriwakeLayoutData* pFuriwakeLayoutData)
            : base((CObject*)pFuriwakeLayoutData)
        {
            // A failure in the body disposes the base before the exception is rethrown.
            try
            {
                _items = null;
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        private void DestroyFields()
        {
            // Disposes every non-null cached wrapper, then clears the cache; wrappers that callers
            // still hold from earlier Items reads are disposed along with it.
            List<FuriwakeLayoutItem> vecFields = _items;
            if (vecFields != null)
            {
                foreach (FuriwakeLayoutItem field in vecFields)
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
                _items = null;
            }
        }

        private void CreateFields()
        {
        }

        /// <summary>
        /// レイアウトファイル名を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - レイアウトファイル名
        public unsafe string LayoutPath
        {
            get
            {
                CFuriwakeLayoutData* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The path is converted from the native field at call time; KeepAlive holds this
                // wrapper reachable until that read is done, so the finalizer cannot release the
                // base partway through.
                string returnValue = Convert.ToString(&self->csLayoutPath);
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// レイアウトの可変情報を取得します。
        /// </summary>
        // [PROPERTY] C/C++ API - 振り分け印刷情報 - 可変情報一覧
        public unsafe IList<FuriwakeLayoutItem> Items
        {
            get
            {
                CFuriwakeLayoutData* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Lazy creation keeps the cache alive across reads, which lets the same native
                // item map to the same wrapper instance every time.
                if (_items == null) { _items = new List<FuriwakeLayoutItem>(); }
                List<FuriwakeLayoutItem> newFields = new List<FuriwakeLayoutItem>();
                // The position value is used as a node pointer. The loop advances to csNextPointer
                // before reading the node's data, and a null head leaves the result empty, which
                // causes every cached wrapper to be disposed below.
                __POSITION* ptr = self->csFuriwakeLayoutItems.csHead;
                if (ptr != null) do
                    {
                        CObList.CNode* node = (CObList.CNode*)ptr;
                        if (ptr != null) { ptr = node->csNextPointer; }
                        else { ModuleStatic.AfxThrowInvalidArgException(); }
                        CFuriwakeLayoutItem* pdata = (CFuriwakeLayoutItem*)node->csDataPointer;
                        FuriwakeLayoutItem field = null;
                        // A null data pointer still adds a null entry, so the result has one
                        // element per native node.
                        if (pdata != null)
                        {
                            foreach (FuriwakeLayoutItem iter in _items)
                            {
                                FuriwakeLayoutItem field2 = iter;
                                if (field2 != null && field2.Pointer == pdata) { field = field2; break; }
                            }
                            if (field == null)
                            {
                                field = new FuriwakeLayoutItem(pdata);
                                _items.Add(field);
                            }
                        }
                        newFields.Add(field);
                    } while (ptr != null);
                // Example: the cache holds wrappers for items X and Y, and the native list now
                // holds Y only. Y is reused, X is found missing from newFields and is removed and
                // disposed, and [Y] is returned.
                List<FuriwakeLayoutItem> deleteFields = new List<FuriwakeLayoutItem>();
                foreach (FuriwakeLayoutItem field in _items)
                {
                    bool create = false;
                    foreach (FuriwakeLayoutItem ifield in newFields)
                    {
                        if (field == ifield) { create = true; break; }
                    }
                    if (!create) { deleteFields.Add(field); }
                }
                foreach (FuriwakeLayoutItem field in deleteFields)
                {
                    _items.Remove(field);
                    if (field != null)
                    {
                        field.Dispose();
                    }
                }
                // Keeps this wrapper reachable until the whole native walk has finished.
                GC.KeepAlive(this);
                return newFields;
            }
        }


        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Furiwake Layout Data
        unsafe internal CFuriwakeLayoutData* Pointer
        {
            get
            {
                return (CFuriwakeLayoutData*)base.Pointer;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The children are disposed before the base, and the finally still releases the base
            // if a child throws; the finalizer path releases only the base.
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
