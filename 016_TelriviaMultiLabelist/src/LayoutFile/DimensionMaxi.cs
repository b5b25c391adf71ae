/*
 * Gives a read-only view of a native Maxi dimension object: a symbol number and count, a mode,
 * postal code text, and country and service values, read at offsets 4 to 24.
 */
using System;
using ATL;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class DimensionMaxi : ObjectWrapper
	{
		public unsafe uint SymbolNo
		{
			// The numeric getters throw NullReferenceException on a null pointer and return the
			// stored value with no range check.
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 4);
			}
		}

		public unsafe uint SymbolCount
		{
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 8);
			}
		}

		public unsafe MaxiModes Mode
		{
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(MaxiModes*)((sbyte*)ptr + 12);
			}
		}

		/// <summary>
		/// PostCode is stored natively as a string, unlike the numeric CountryCode and
		/// ServiceClass, so its characters come back exactly as stored, including any leading
		/// zeros.
		/// </summary>
		public unsafe string PostCode
		{
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				// GC.KeepAlive keeps the wrapper alive until the native string has been copied.
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 16)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		public unsafe uint CountryCode
		{
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 20);
			}
		}

		public unsafe uint ServiceClass
		{
			get
			{
				UnsafeNative.CDimensionMAXI* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 24);
			}
		}

		internal unsafe new UnsafeNative.CDimensionMAXI* Pointer => (UnsafeNative.CDimensionMAXI*)base.Pointer;

		internal unsafe DimensionMaxi(UnsafeNative.CDimensionMAXI* pDimensionMAXI)
			: base((UnsafeNative.CObject*)pDimensionMAXI)
		{
		}
	}
}
