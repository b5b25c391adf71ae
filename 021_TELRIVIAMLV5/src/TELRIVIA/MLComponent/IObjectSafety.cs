/*
 * Declares the standard COM IObjectSafety interface under its fixed interface ID as an
 * IUnknown-based interface, for getting and setting safety options per interface ID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLComponent
{
    //IObjectSafetyインターフェースの定義
    [ComImport(),
#pragma warning disable 0618
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
#pragma warning restore 0618
     Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig returns the COM HRESULT as a UInt32 instead of turning a failure into an
        /// exception, so the caller must check it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(10001)]
        UInt32 GetInterfaceSafetyOptions(ref Guid riid,
                                         [MarshalAs(UnmanagedType.U4)] ref Int32 pdwSupportedOptions,
                                         [MarshalAs(UnmanagedType.U4)] ref Int32 pdwEnabledOptions);
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(10002)]
        UInt32 SetInterfaceSafetyOptions(ref Guid riid,
                                         [MarshalAs(UnmanagedType.U4)] int dwOptionSetMask,
                                         [MarshalAs(UnmanagedType.U4)] Int32 dwEnabledOptions);
    }
}
