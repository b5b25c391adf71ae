/*
 * Printing mode choice: Command is 0 and the default, Graphic is 1.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumPrintingMode
	{
		Command,
		Graphic
	}
}
