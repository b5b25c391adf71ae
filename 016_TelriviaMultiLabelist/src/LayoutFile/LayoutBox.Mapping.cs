/*
 * Wraps a native layout box record through the layout-object base, with no state of its own.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class LayoutBox :
		LayoutObject
	{
		internal unsafe LayoutBox(CLayoutBox* pLayoutBox)
			: base((CLayoutObject*) pLayoutBox)
		{
		}
	}
}
