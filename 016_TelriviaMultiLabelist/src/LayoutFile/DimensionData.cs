/*
 * Gives a read-only view of a native dimension object: four unsigned values at offsets 4 to 16 and
 * a signed NullLength at 20.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class DimensionData : ObjectWrapper
	{
		public unsafe uint CellWidth
		{
			// Each getter throws NullReferenceException on a null pointer rather than reading at
			// address zero plus the offset.
			get
			{
				UnsafeNative.CDimensionDATA* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 4);
			}
		}

		public unsafe uint CellHeight
		{
			get
			{
				UnsafeNative.CDimensionDATA* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 8);
			}
		}

		public unsafe uint LineCellSize
		{
			get
			{
				UnsafeNative.CDimensionDATA* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 12);
			}
		}

		public unsafe uint CellLineCount
		{
			get
			{
				UnsafeNative.CDimensionDATA* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 16);
			}
		}

		/// <summary>
		/// NullLength is the only signed field here, so a negative stored value is returned as
		/// negative instead of wrapping to a large unsigned number.
		/// </summary>
		public unsafe int NullLength
		{
			get
			{
				UnsafeNative.CDimensionDATA* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(int*)((sbyte*)ptr + 20);
			}
		}

		/// <summary>
		/// This typed cast is used by all five getters.
		/// </summary>
		internal unsafe new UnsafeNative.CDimensionDATA* Pointer => (UnsafeNative.CDimensionDATA*)base.Pointer;

		internal unsafe DimensionData(UnsafeNative.CDimensionDATA* pDimensionDATA)
			: base((UnsafeNative.CObject*)pDimensionDATA)
		{
		}
	}
}
