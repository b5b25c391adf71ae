/*
 * Exposes a native bitmap object as a System.Drawing.Bitmap and builds the native handle the first
 * time it is asked for.
 */
using System;
using System.Drawing;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class BitmapEx : ObjectWrapper
	{
		public unsafe Bitmap Bitmap
		{
			get
			{
				UnsafeNative.CBitmapEx* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				Bitmap result;
				HBITMAP__* hBitmap = *(HBITMAP__**)((sbyte*)ptr + 4);
				// When the handle at offset 4 is null, Module1.CalculateBitmap runs and the field
				// is read again; if it is still null, the getter returns null.
				if (hBitmap == null)
				{
					Module1.CalculateBitmap(ptr);
					hBitmap = *(HBITMAP__**)((sbyte*)ptr + 4);
				}
				if (hBitmap == null)
				{
					result = null;
				}
				else
				{
					// FromHbitmap copies the image, so each call returns a new Bitmap.
					result = Image.FromHbitmap((IntPtr)hBitmap);
				}
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		internal unsafe new UnsafeNative.CBitmapEx* Pointer => (UnsafeNative.CBitmapEx*)base.Pointer;

		internal unsafe BitmapEx(UnsafeNative.CBitmapEx* pBitmapEx)
			: base((UnsafeNative.CObject*)pBitmapEx)
		{
		}
	}
}
