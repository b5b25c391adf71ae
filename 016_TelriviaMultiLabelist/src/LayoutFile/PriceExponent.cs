/*
 * Wraps a native CPriceMarume record and exposes its length, reverse flag, exponent position,
 * error replacement text and rounding priority type as read-only properties. Every getter reads
 * the native field at call time. There are no cached child wrappers and no Dispose override, so
 * disposal is left entirely to ObjectWrapper.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
using System.Drawing.Printing;

using Telrivia.MultiLabelist.LayoutFile.NativeAccess;

namespace Telrivia.MultiLabelist.LayoutFile
{
    public class PriceExponent : ObjectWrapper
    {
        /// <summary>
        /// Passes the pointer straight to the base. With nothing else to set up, no cleanup guard
        /// is needed.
        /// </summary>
        unsafe internal PriceExponent(CPriceMarume* pPriceMarume)
            : base((CObject*)pPriceMarume)
        {
        }

        // Length, Member variable: 
        unsafe public uint Length 
        { 
            get 
            {  
                CPriceMarume* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (uint)(pObject->m_lLength);//()
            } 
        }

        // Reverse, Member variable: 
        unsafe public bool Reverse 
        { 
            get 
            {  
                CPriceMarume* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return Convert.ToBoolean(pObject->m_bReverse);//()
            } 
        }

        // ExponentPosition, Member variable: 
        unsafe public ExponentPositions ExponentPosition 
        { 
            get 
            {  
                CPriceMarume* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                // m_Jogen is cast to ExponentPositions without a check, so values outside the enum
                // pass through unchanged.
                return (ExponentPositions)(pObject->m_Jogen);//()
            } 
        }

        // ErrorReplaceCharacter, Member variable: 
        unsafe public string ErrorReplaceCharacter
        {
            get
            {
                CPriceMarume* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();
                // Reads the text through a static native accessor and keeps this wrapper alive
                // until the call returns.
                var __result_value = Convert.ToString(CPriceMarume.getClstrErrorReplaceText(&(pObject->m_strErrorReplaceText)));//() 
                GC.KeepAlive(this);
                return __result_value;
            }
        }

        // RoundingPriorityType, Member variable: 
        unsafe public ExponentRoundingPriorityTypes RoundingPriorityType 
        { 
            get 
            {  
                CPriceMarume* pObject = this.Pointer;
                if (pObject == null) throw new NullReferenceException();                                
                return (ExponentRoundingPriorityTypes)(pObject->m_RoundingPriorityType);//()
            } 
        }

        /// <summary>
        /// Reinterprets the base's pointer as CPriceMarume. Every getter throws when it is null.
        /// </summary>
        unsafe internal CPriceMarume* Pointer { get { return (CPriceMarume*) base.Pointer; } }
    }
}
