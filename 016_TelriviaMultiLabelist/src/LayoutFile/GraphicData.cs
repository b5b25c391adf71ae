/*
 * Wraps a native CGraphicData whose exposed content is a linked list of graphic objects.
 * GraphicDatas walks that list on each read and returns a fresh list of GraphicObject wrappers. It
 * reuses cached wrappers matched by native address and disposes those whose nodes have left the
 * list. Explicit disposal disposes every cached wrapper before the base disposal runs.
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
    public class GraphicData : ObjectWrapper
    {
        /// <summary>
        /// If setup throws before success is set, the base is disposed at once, so no half-built
        /// wrapper remains.
        /// </summary>
        unsafe internal GraphicData(CGraphicData* pGraphicData)
            : base((CObject*)pGraphicData)
        {
            bool success = false;
            try
            {
                _graphicDatas = null;
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

        // GraphicDatas, Member variable: 
        unsafe public System.Collections.Generic.IList<GraphicObject> GraphicDatas
        {
            get
            {
                CGraphicData* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();

                if (_graphicDatas == null) _graphicDatas = new System.Collections.Generic.List<GraphicObject>();

                // Same reconcile as FuriwakeMainData.InputObjects. Results follow native order, a
                // null data pointer gives a null entry, and each non-null element gets a cached
                // wrapper that is reused while its address stays listed.
                var __list = new System.Collections.Generic.List<GraphicObject>();
                {
                    var pos =pObject->m_GraphicDataPtrList.GetHeadPosition();
                    if(pos != null)
                    {
                        do
                        {
                            var pNode = pos;
                            pos = pNode->pNext;
                            var pElement = (CGraphicObject*)pNode->data;                            
                            GraphicObject __element = null;
                            if(pElement != null )
                            {
                                __element = _graphicDatas.FirstOrDefault( o => o != null && o.Pointer == pElement );
                                if( __element == null ){
                                    __element = new GraphicObject(pElement);
                                    _graphicDatas.Add(__element);
                                }
                            }
                            __list.Add(__element);
                        } while (pos != null);
                    }
                }

                {
                    // Stale wrappers are collected first and removed afterwards, so the cache is
                    // not changed during its own foreach.
                    var list = new System.Collections.Generic.List<GraphicObject>();
                    foreach (var __element in _graphicDatas)
                    {
                        if (! __list.Any(a => a == __element)) list.Add(__element);
                    }
                    foreach (var __element in list)
                    {
                        _graphicDatas.Remove(__element);
                        if (__element != null) __element.Dispose();
                    }
                }

                // Keeps this wrapper alive until the native list walk is finished.
                GC.KeepAlive(this);
                return __list;
            }
        }

        private System.Collections.Generic.List<GraphicObject> _graphicDatas;

        unsafe internal CGraphicData* Pointer { get { return (CGraphicData*) base.Pointer; } }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Every cached wrapper is disposed, so lists returned by earlier reads now
                    // hold disposed elements.
                    if (_graphicDatas != null)
                    {
                        foreach (var __element in _graphicDatas)
                        {
                            if (__element != null) __element.Dispose();
                        }
                        var disposable = _graphicDatas as IDisposable;
                        if (disposable != null) disposable.Dispose();
                        _graphicDatas = null;
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path leaves the cached wrappers alone, since they may already have
                // been finalized themselves, and runs only the base cleanup.
                try
                {
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
