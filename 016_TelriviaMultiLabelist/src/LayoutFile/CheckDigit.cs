/*
 * Gives a read-only view of a native check-digit setting. Four enum fields and a modulus sit at
 * offsets 4 to 20, and the weight is a string at 24. The getters throw NullReferenceException when
 * the wrapped pointer is null.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
	public class CheckDigit : ObjectWrapper
	{
		public unsafe CheckDigitTypes CheckDigitType
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(CheckDigitTypes*)((sbyte*)ptr + 4);
			}
		}

		public unsafe CheckDigitAdditionTypes AdditionType
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(CheckDigitAdditionTypes*)((sbyte*)ptr + 8);
			}
		}

		/// <summary>
		/// The modulus is returned as stored, with no range check, so 0 passes through unchanged.
		/// </summary>
		public unsafe uint Modulus
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(uint*)((sbyte*)ptr + 12);
			}
		}

		public unsafe CheckDigitComplementTypes ComplementType
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(CheckDigitComplementTypes*)((sbyte*)ptr + 16);
			}
		}

		public unsafe CheckDigitReplacementTypes ReplacementType
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				return *(CheckDigitReplacementTypes*)((sbyte*)ptr + 20);
			}
		}

		/// <summary>
		/// The weight is returned as text and copied into a new managed string; no parsing happens
		/// here.
		/// </summary>
		public unsafe string Weight
		{
			get
			{
				UnsafeNative.CCheckDigit* ptr = Pointer;
				if (ptr == null)
				{
					throw new global::System.NullReferenceException();
				}
				// The copy finishes before GC.KeepAlive lets the wrapper become collectable.
				string result = Telrivia.MultiLabelist.Convert.ToString(Module1.GetStringPointer((ATL.CString*)((sbyte*)ptr + 24)));
				global::System.GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// This typed cast of the base pointer is what all six getters read through.
		/// </summary>
		internal unsafe new UnsafeNative.CCheckDigit* Pointer => (UnsafeNative.CCheckDigit*)base.Pointer;

		internal unsafe CheckDigit(UnsafeNative.CCheckDigit* pCheckDigit)
			: base((UnsafeNative.CObject*)pCheckDigit)
		{
		}
	}
}
