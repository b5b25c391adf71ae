/*
 * Wraps one native CGraphicObject and exposes its number, name, size, bitmap and memory card
 * settings as read-only properties. Each scalar getter reads the native field at call time, so
 * values follow later native changes. The bitmap is the only child wrapper. It is created on first
 * access, reused afterwards, and disposed when this object is disposed explicitly.
 */
using System;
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
    public class GraphicObject : ObjectWrapper
    {
        /// <summary>
        /// The success flag makes the base dispose itself if setup fails before the constructor
        /// finishes.
        /// </summary>
        unsafe internal GraphicObject(CGraphicObject* pGraphicObject)
            : base((CObject*)pGraphicObject)
        {
            bool success = false;
            try
            {
                _bitmapData = null;
                success = true;
            }
            finally
            {
                if (!success)
                    base.Dispose(true);
            }
        }

        // No, Member variable: 
        unsafe public string No
        {
            get
            {
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Passes the address of the native string member to a static accessor and converts
                // the result. KeepAlive holds this wrapper until that call is done.
                var __result_value = Convert.ToString(CGraphicObject.getClstrNo(&(pObject->m_strNo)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // Name, Member variable: 
        unsafe public string Name
        {
            get
            {
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CGraphicObject.getClstrName(&(pObject->m_strName)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // Height, Member variable: 
        unsafe public double Height
        {
            get
            {
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                // Height and Width are returned straight from the native doubles, with no
                // conversion.
                return pObject->m_Height;//()
            }
        }

        // Width, Member variable: 
        unsafe public double Width
        {
            get
            {
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return pObject->m_Width;//()
            }
        }

        // BitmapData, Member variable: 
        unsafe public BitmapEx BitmapData
        {
            get
            {
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Wraps the embedded bitmap member's address once. Later reads return the cached
                // BitmapEx, but the pointer is still checked first, so a detached object throws
                // instead of returning it.
                if (_bitmapData == null) _bitmapData = new BitmapEx(&(pObject->m_Bmp));
                return _bitmapData;
            }
        }

        // MemoryCardUse, Member variable: 
        unsafe public bool MemoryCardUse 
        { 
            get 
            {  
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return Convert.ToBoolean(pObject->m_bMemoryCardUse);//()
            } 
        }

        // MemoryCardSlotNo, Member variable: 
        unsafe public uint MemoryCardSlotNo 
        { 
            get 
            {  
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (uint)(pObject->m_lMemoryCardSlotNo);//()
            } 
        }

        // MemoryNo, Member variable: 
        unsafe public uint MemoryNo 
        { 
            get 
            {  
                CGraphicObject* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (uint)(pObject->m_lMemoryNo);//()
            } 
        }

        /// <summary>
        /// Owned by this wrapper and disposed with it.
        /// </summary>
        private BitmapEx _bitmapData;

        /// <summary>
        /// Reinterprets the base's pointer as CGraphicObject. Null means no native object is
        /// attached.
        /// </summary>
        unsafe internal CGraphicObject* Pointer { get { return (CGraphicObject*) base.Pointer; } }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Explicit disposal releases the cached bitmap and clears the field before the
                    // base disposal in finally.
                    if (_bitmapData != null)
                    {
                        _bitmapData.Dispose();
                        _bitmapData = null;
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path leaves the bitmap wrapper alone and runs only the base
                // cleanup.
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
