/*
 * Exposes a native input-line record as read-only properties. Each getter throws
 * NullReferenceException when the base pointer is null. It then reads either a 32-bit value at
 * offset 20, 24 or 36, or the record's size field. No child wrappers are cached, so the class
 * needs no cleanup of its own.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	using Convert = Telrivia.MultiLabelist.Convert;
	using System.Drawing;
	
	public partial class InputLine :
		InputObject
	{
		public unsafe InputLineTypes LineType
		{
			get
			{
				CInputLine* pNative = (CInputLine*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return (InputLineTypes)(*(Int32*)((byte*)pNative + 20));
			}
		}
		public unsafe UInt32 LineWidth
		{
			get
			{
				CInputLine* pNative = (CInputLine*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The signed value is reinterpreted, not range-checked. A stored -1 comes back as
				// 4294967295.
				return (UInt32)(*(Int32*)((byte*)pNative + 24));
			}
		}
		public unsafe Color LineColor
		{
			get
			{
				CInputLine* pNative = (CInputLine*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The colour sits at offset 36, leaving a gap after the width at offset 24.
				return Convert.ToColor((UInt32)(*(Int32*)((byte*)pNative + 36)));
			}
		}
		public unsafe System.Drawing.Size LineSize
		{
			get
			{
				CInputLine* pNative = (CInputLine*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return Convert.ToSize(&pNative->LineSize);
			}
		}
		internal unsafe CInputLine* Pointer
		{
			get
			{
				return (CInputLine*) base.Pointer;
			}
		}
	}
}
