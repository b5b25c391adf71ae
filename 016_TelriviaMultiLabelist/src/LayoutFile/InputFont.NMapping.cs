/*
 * Exposes a native input-font record as read-only properties. Each getter takes the base native
 * pointer, throws NullReferenceException when it is null, and reads at a fixed byte offset. Text
 * and ByteText convert the same string slot at offset 20 in two ways. ForeColor reads the 32-bit
 * value at offset 24. Font wraps the embedded record at offset 28 once and caches it. Dispose
 * releases that cached font before the base object.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	
	public partial class InputFont :
		InputObject
	{
		public unsafe String Text
		{
			get
			{
				CInputFont* pNative = (CInputFont*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 20)));
				// Keeps this wrapper reachable until the native string has been converted, so it
				// cannot be collected while the string is still being read.
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		public unsafe Byte[] ByteText
		{
			get
			{
				CInputFont* pNative = (CInputFont*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				Byte[] retRefNative = Convert.ToArray(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 20)));
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		public unsafe FontEx Font
		{
			get
			{
				CInputFont* pNative = (CInputFont*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				if (_font == null)
				{
					// The wrapper is given the address of offset 28 inside this record, not a
					// pointer stored there. One wrapper is made on the first read and returned on
					// every later read.
					_font = new FontEx((CFontEx*)((byte*)pNative + 28));
				}
				return _font;
			}
		}
		public unsafe Color ForeColor
		{
			get
			{
				CInputFont* pNative = (CInputFont*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The signed 32-bit value is reinterpreted as unsigned before colour conversion,
				// with no range check.
				return Convert.ToColor((UInt32)(*(Int32*)((byte*)pNative + 24)));
			}
		}
		internal unsafe CInputFont* Pointer
		{
			get
			{
				return (CInputFont*) base.Pointer;
			}
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeManagedResource();
				}
				finally
				{
					// Sits in finally so the base cleanup still runs if disposing the cached font
					// throws.
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					DisposeNativeResource();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
