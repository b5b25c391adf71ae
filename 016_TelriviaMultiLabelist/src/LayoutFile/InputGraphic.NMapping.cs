/*
 * Exposes a native input-graphic record as read-only properties, and each getter throws
 * NullReferenceException when the base pointer is null. GraphicType is the 32-bit value at offset
 * 20 and FileName is the string slot at offset 24. BitmapData is a cached wrapper over the
 * embedded record at offset 36, and GraphicSize is the record's size field. Dispose frees the
 * cached bitmap wrapper before handing off to the base cleanup.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	
	public partial class InputGraphic :
		InputObject
	{
		public unsafe InputGraphicTypes GraphicType
		{
			get
			{
				CInputGraphic* pNative = (CInputGraphic*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return (InputGraphicTypes)(*(Int32*)((byte*)pNative + 20));
			}
		}
		public unsafe String FileName
		{
			get
			{
				CInputGraphic* pNative = (CInputGraphic*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				String retRefNative = Convert.ToString(AtlStringHelper.GetString((CAtlString*)((byte*)pNative + 24)));
				// Keeps the wrapper reachable until the string at offset 24 has been converted.
				GC.KeepAlive(this);
				return retRefNative;
			}
		}
		public unsafe BitmapEx BitmapData
		{
			get
			{
				CInputGraphic* pNative = (CInputGraphic*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				if (_bitmapData == null)
				{
					// Wraps the address of offset 36 inside this record rather than a pointer read
					// from it. One cached wrapper therefore serves every later read.
					_bitmapData = new BitmapEx((CBitmapEx*)((byte*)pNative + 36));
				}
				return _bitmapData;
			}
		}
		public unsafe System.Drawing.Size GraphicSize
		{
			get
			{
				CInputGraphic* pNative = (CInputGraphic*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// This address comes from the struct's declared field layout, unlike the
				// hand-written byte offsets in the other getters.
				return Convert.ToSize(&pNative->GraphicSize);
			}
		}
		internal unsafe CInputGraphic* Pointer
		{
			get
			{
				return (CInputGraphic*) base.Pointer;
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
					// Runs in finally so the base object is released even when bitmap disposal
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
