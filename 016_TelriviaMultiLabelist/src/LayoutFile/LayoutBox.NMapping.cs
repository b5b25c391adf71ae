/*
 * Reads a box's height, width, vertical line width and horizontal line width as consecutive 8-byte
 * doubles at offsets 136, 144, 152 and 160. Each getter throws NullReferenceException when the
 * base pointer is null. Nothing is cached, so the class needs no cleanup.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	using System;
	
	public partial class LayoutBox :
		LayoutObject
	{
		public unsafe Double Height
		{
			get
			{
				CLayoutBox* pNative = (CLayoutBox*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Double*)((byte*)pNative + 136);
			}
		}
		public unsafe Double Width
		{
			get
			{
				CLayoutBox* pNative = (CLayoutBox*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Double*)((byte*)pNative + 144);
			}
		}
		public unsafe Double VerticalLineWidth
		{
			get
			{
				CLayoutBox* pNative = (CLayoutBox*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				return *(Double*)((byte*)pNative + 152);
			}
		}
		public unsafe Double HorizontalLineWidth
		{
			get
			{
				CLayoutBox* pNative = (CLayoutBox*)base.Pointer;
				if (pNative == null)
				{
					throw new NullReferenceException();
				}
				// The last double, at offset 160, ending the box fields at byte 168.
				return *(Double*)((byte*)pNative + 160);
			}
		}
		internal unsafe CLayoutBox* Pointer
		{
			get
			{
				return (CLayoutBox*) base.Pointer;
			}
		}
	}
}
