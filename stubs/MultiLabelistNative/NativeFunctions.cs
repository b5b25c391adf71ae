// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the module-level native functions the wrappers call
// (string access, MFC run-time class checks, MFC exceptions, GDI objects) and the C++/CLI module-load exception.
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

/// <summary>The module's native functions.</summary>
public static unsafe class Module1
{
    public static class CStringConverter
    {
        public static sbyte* ConvertToManaged(CString* s) => s->m_pszData;
    }

    public static sbyte* GetString(CString* s) => s->m_pszData;
    public static sbyte* GetStringPointer(ATL.CString* s) => s->m_pszData;
    public static sbyte* ajx(at* s) => s->m_pszData;
    public static void AfxThrowInvalidArgException() => ModuleStatic.AfxThrowInvalidArgException();

    /// <summary>MFC CGdiObject::FromHandle: a new object around the handle (MFC frees its temporary objects when idle; nothing frees it here).</summary>
    public static UnsafeNative.CGdiObject* GdiObjectFromHandle(void* handle)
    {
        var p = (UnsafeNative.CGdiObject*)Marshal.AllocHGlobal(sizeof(UnsafeNative.CGdiObject));
        p->vfptr = null;
        p->m_hObject = handle;
        return p;
    }

    /// <summary>Builds the bitmap handle (offset 4) from the stored image data; the image format is not known here, so the handle stays null.</summary>
    public static void CalculateBitmap(UnsafeNative.CBitmapEx* bitmap) { }

    public static sbyte* CLayoutGraphic_GET_FILE_NAME(CLayoutGraphic* p) => p->FileName.m_pszData;
    public static sbyte* CLayoutGraphic_GET_GRAPHIC_NO(CLayoutGraphic* p) => p->GraphicNo.m_pszData;
    public static sbyte* CLayoutGraphic_GET_GRAPHIC_NAME(CLayoutGraphic* p) => p->GraphicName.m_pszData;
    public static sbyte* CLayoutDigitalMark_GET_FIXED(CLayoutDigitalMark* p) => p->Fixed.m_pszData;
    public static sbyte* CLayoutDigitalMark_GET_BMP_NAME(CLayoutDigitalMark* p) => p->BmpName.m_pszData;
    public static sbyte* CLayoutString_GET_FIXED(CLayoutString* p) => p->Fixed.m_pszData;
    public static sbyte* CLayoutString_GET_STRING_ITEM01(CLayoutString* p) => p->StringItem01.m_pszData;
    public static sbyte* CLayoutString_GET_STRING_ITEM02(CLayoutString* p) => p->StringItem02.m_pszData;
    public static sbyte* CMargeItem_GET_VAGNO(CMargeItem* p) => p->VagNo.m_pszData;
    public static sbyte* CMargeItem_GET_FIXED_STRING(CMargeItem* p) => p->FixedString.m_pszData;
    public static sbyte* CReplace_GET_SEARCH_STRING(CReplace* p) => p->SearchString.m_pszData;
    public static sbyte* CReplace_GET_REPLACE_WITH(CReplace* p) => p->ReplaceWith.m_pszData;
}

public static unsafe class NativeMethods
{
    public static sbyte* MarshalClassTCStringFrom(CString* s) => s->m_pszData;
    public static void AfxThrowInvalidArgException() => ModuleStatic.AfxThrowInvalidArgException();

    /// <summary>MFC CObject::IsKindOf: nonzero when the object's class is the given one or derives from it.</summary>
    public static int IsKindOf(CObject* pObject, CRuntimeClass* pClass)
    {
        for (CRuntimeClass* c = pObject->m_pClass; c != null; c = c->m_pBaseClass)
        {
            if (c == pClass) return 1;
        }
        return 0;
    }

    /// <summary>C atoi: optional blanks and sign, then decimal digits up to the first other character.</summary>
    public static int atoi(sbyte* s)
    {
        if (s == null) return 0;
        while (*s == ' ' || (*s >= '\t' && *s <= '\r')) s++;
        int sign = *s == '-' ? -1 : 1;
        if (*s == '-' || *s == '+') s++;
        int n = 0;
        for (; *s >= '0' && *s <= '9'; s++) n = unchecked(n * 10 + (*s - '0'));
        return unchecked(sign * n);
    }
}

public static unsafe class AtlStringHelper
{
    public static sbyte* GetString(CAtlString* s) => s->m_pszData;
}

public static unsafe class ModuleStatic
{
    /// <summary>MFC AfxThrowInvalidArgException; a native exception reaches managed code as an SEHException.</summary>
    public static void AfxThrowInvalidArgException() => throw new SEHException("CInvalidArgException");

    public static sbyte* AfxString(CString* s) => s->m_pszData;
}

/// <summary>The C++/CLI run-time's exception for a failure while the module loads.</summary>
[Serializable]
public class ModuleLoadException : Exception
{
    public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
