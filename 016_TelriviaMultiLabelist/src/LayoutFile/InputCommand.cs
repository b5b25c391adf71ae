/*
 * Presents a native CInputCommand, one kind of input object, through read-only properties for its
 * number, command type, text, font, graphic settings and size. Plain fields are read on every
 * call. Text and ByteText both read the same native text member, one as a string and one as a byte
 * array. The font and bitmap wrappers are created on first access and kept until explicit
 * disposal, while CommandSize is converted anew on every read.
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
    public class InputCommand : InputObject
    {
        /// <summary>
        /// InputObject takes the pointer, and both child caches start empty. A failure before
        /// success is set disposes the base immediately.
        /// </summary>
        unsafe internal InputCommand(CInputCommand* pInputCommand)
            : base((CInputObject*)pInputCommand)
        {
            bool success = false;
            try
            {
                _font = null;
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
        unsafe public uint No 
        { 
            get 
            {  
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (uint)(pObject->m_No);//()
            } 
        }

        // CommandType, Member variable: 
        unsafe public CommandTypes CommandType 
        { 
            get 
            {  
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                // Cast without a check, so undefined native numbers come through as unnamed
                // CommandTypes values.
                return (CommandTypes)(pObject->m_CommandType);//()
            } 
        }

        // Text, Member variable: 
        unsafe public string Text
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CInputCommand.getClstrText(&(pObject->m_Text)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // ByteText, Member variable: 
        unsafe public byte[] ByteText
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Reads the same native text member as Text, converted to a byte array instead of
                // a string.
                var __result_value = Convert.ToArray(CInputCommand.getClstrText(&(pObject->m_Text)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // Font, Member variable: 
        unsafe public FontEx Font
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Created once from the embedded font member's address, then returned on every
                // later read.
                if (_font == null) _font = new FontEx(&(pObject->m_Font));
                return _font;
            }
        }

        // GraphicType, Member variable: 
        unsafe public InputGraphicTypes GraphicType 
        { 
            get 
            {  
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (InputGraphicTypes)(pObject->m_InputGraphicType);//()
            } 
        }

        // GraphicFileName, Member variable: 
        unsafe public string GraphicFileName
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                var __result_value = Convert.ToString(CInputCommand.getClstrGraphicFile(&(pObject->m_GraphicFile)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // BitmapData, Member variable: 
        unsafe public BitmapEx BitmapData
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Same lazy, cached wrapping, here for the embedded bitmap member.
                if (_bitmapData == null) _bitmapData = new BitmapEx(&(pObject->m_BMP));
                return _bitmapData;
            }
        }

        private FontEx _font;
        private BitmapEx _bitmapData;

        /// <summary>
        /// Not cached: a new Size is built from the native member on every read.
        /// </summary>
        unsafe public System.Drawing.Size CommandSize
        {
            get
            {
                CInputCommand* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                return Convert.ToSize(&(pObject->m_CommandSize));
            }
        }

        /// <summary>
        /// Hides the base Pointer with the command-specific type while reading the same stored
        /// pointer.
        /// </summary>
        unsafe internal CInputCommand* Pointer { get { return (CInputCommand*) base.Pointer; } }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Each child is disposed and its field cleared. The base disposal in finally
                    // still runs if either child's Dispose throws.
                    if (_font != null) _font.Dispose();
                    _font = null;
                    if (_bitmapData != null) _bitmapData.Dispose();
                    _bitmapData = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path leaves the child wrappers alone and runs only the base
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
