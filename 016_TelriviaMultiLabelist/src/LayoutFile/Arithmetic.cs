/*
 * Gives a read-only view of a native calculation object. Each property throws
 * NullReferenceException when the wrapped pointer is null; otherwise it reads the field at a fixed
 * offset of 4, 8, 12 or 16.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class Arithmetic : ObjectWrapper
	{
		public unsafe ArithmeticOperators ArithmeticOperator
		{
			get
			{
				UnsafeNative.CCalculate* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(ArithmeticOperators*)((sbyte*)ptr + 4);
			}
		}

		public unsafe ArithmeticRoundingPointTypes RoundingPointTypes
		{
			get
			{
				UnsafeNative.CCalculate* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(ArithmeticRoundingPointTypes*)((sbyte*)ptr + 8);
			}
		}

		public unsafe RoundingTypes RoundingType
		{
			get
			{
				UnsafeNative.CCalculate* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(RoundingTypes*)((sbyte*)ptr + 12);
			}
		}

		public unsafe uint DecimalPosition
		{
			get
			{
				UnsafeNative.CCalculate* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 16);
			}
		}

		/// <summary>
		/// This typed cast of the base pointer is what all four getters read through.
		/// </summary>
		internal unsafe new UnsafeNative.CCalculate* Pointer => (UnsafeNative.CCalculate*)base.Pointer;

		/// <summary>
		/// The native object goes to the base wrapper as a plain CObject pointer.
		/// </summary>
		internal unsafe Arithmetic(UnsafeNative.CCalculate* pCalculate)
			: base((UnsafeNative.CObject*)pCalculate)
		{
		}
	}
}
