/*
 * Focus after printing: MoveToTop 0 by default, MoveToSpecifiedItem 1, or DontMove 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumFocusPositionAfterPrint
	{
		[DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.MoveToTop")]
		MoveToTop,
		[DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.MoveToSpecifiedItem")]
		MoveToSpecifiedItem,
		[DisplayString(ResourceKey = "EnumFocusPositionAfterPrint.DontMove")]
		DontMove
	}
}
