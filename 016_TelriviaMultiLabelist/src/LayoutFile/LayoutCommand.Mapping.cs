/*
 * Builds a command wrapper by handing the native layout-command pointer to the layout-object base.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class LayoutCommand :
		LayoutObject
	{
		internal unsafe LayoutCommand(CLayoutCommand* pLayoutCommand)
			: base((CLayoutObject*) pLayoutCommand)
		{
		}
	}
}
