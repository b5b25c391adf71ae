// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the MFC, ATL and Win32 types its wrappers read.
// Layouts follow the 32-bit native build, whose byte offsets the wrappers read.
using System.Runtime.InteropServices;

public static unsafe partial class UnsafeNative
{
    /// <summary>MFC CObject. The stand-in keeps the object's runtime class in the first word, where MFC keeps its vtable.</summary>
    public struct CObject { public CRuntimeClass* m_pClass; }

    public struct __POSITION { }

    /// <summary>MFC CObList; the wrappers walk it from its head by three names.</summary>
    public struct CObList
    {
        public struct CNode
        {
            public CNode* pNext;
            public CNode* pPrev;
            public CObject* data;
            public __POSITION* _Next => (__POSITION*)pNext;
            public __POSITION* csNextPointer => (__POSITION*)pNext;
            public CObject* _Data => data;
            public CObject* csDataPointer => data;
        }

        public void* vfptr;
        public CNode* m_pNodeHead;
        public CNode* m_pNodeTail;
        public int m_nCount;
        public CNode* m_pNodeFree;
        public void* m_pBlocks;
        public int m_nBlockSize;

        public CNode* GetHeadPosition() => m_pNodeHead;
        public __POSITION* _FirstNode() => (__POSITION*)m_pNodeHead;
        public __POSITION* csHead => (__POSITION*)m_pNodeHead;
    }

    public struct CGdiObject { public void* vfptr; public void* m_hObject; }
}

/// <summary>MFC CRuntimeClass: what CObject::IsKindOf compares.</summary>
public unsafe struct CRuntimeClass
{
    public CRuntimeClass* m_pBaseClass;

    /// <summary>One class record per native type, made on first use.</summary>
    internal static class Of<T> where T : unmanaged
    {
        public static readonly CRuntimeClass* Value = (CRuntimeClass*)Marshal.AllocHGlobal(sizeof(CRuntimeClass)).ToPointer();
        static Of() { Value->m_pBaseClass = null; }
    }
}

/// <summary>MFC CPtrList, laid out as CObList.</summary>
public unsafe struct CPtrList
{
    public void* vfptr;
    public CObList.CNode* m_pNodeHead;
    public CObList.CNode* m_pNodeTail;
    public int m_nCount;
    public CObList.CNode* m_pNodeFree;
    public void* m_pBlocks;
    public int m_nBlockSize;
}

/// <summary>MFC CObArray, the base of the typed pointer arrays.</summary>
public unsafe struct CObArray
{
    public void* vfptr;
    public CObject** m_pData;
    public int m_nSize;
    public int m_nMaxSize;
    public int m_nGrowBy;
}

/// <summary>MFC CString (multi-byte build): one pointer to its characters.</summary>
public unsafe struct CString { public sbyte* m_pszData; }

/// <summary>ATL CAtlString: one pointer to its characters.</summary>
public unsafe struct CAtlString { public sbyte* m_pszData; }

/// <summary>The string class that Module1.ajx reads: one pointer to its characters.</summary>
public unsafe struct at { public sbyte* m_pszData; }

public struct TCHAR { public sbyte Value; }

public struct CTime { public long m_time; }

public struct CSize { public int cx, cy; }

public struct CRect { public int left, top, right, bottom; }

public unsafe struct CBitmap { public UnsafeNative.CGdiObject Base; }

public unsafe struct CFont { public UnsafeNative.CGdiObject Base; }

public struct HBITMAP__ { public int unused; }

public struct HFONT__ { public int unused; }

public unsafe struct tagLOGFONTA
{
    public int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
    public byte lfItalic, lfUnderline, lfStrikeOut, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
    public fixed sbyte lfFaceName[32];
}

namespace ATL
{
    /// <summary>ATL CString: one pointer to its characters.</summary>
    public unsafe struct CString { public sbyte* m_pszData; }
}
