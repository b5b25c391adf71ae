/*
 * Alignment edit: None 0, Right 1, Left 2, Center 3; Right precedes Left in value order.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumAlignmentEdit
	{
		[DisplayString(ResourceKey = "EnumAlignmentEdit.None")]
		None,
		[DisplayString(ResourceKey = "EnumAlignmentEdit.Right")]
		Right,
		[DisplayString(ResourceKey = "EnumAlignmentEdit.Left")]
		Left,
		[DisplayString(ResourceKey = "EnumAlignmentEdit.Center")]
		Center
	}
}
