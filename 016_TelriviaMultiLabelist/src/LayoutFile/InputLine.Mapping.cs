/*
 * Builds a line wrapper by handing the native input-line pointer to the base.
 */
namespace Telrivia.MultiLabelist.LayoutFile
{
	public partial class InputLine :
		InputObject
	{
		internal unsafe InputLine(CInputLine* pInputLine)
			: base((CInputObject*) pInputLine)
		{
		}
	}
}
