/*
 * Comma editing: None 0 by default, Half 1, Full 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCommaEdit
	{
		[DisplayString(ResourceKey = "EnumCommaEdit.None")]
		None,
		[DisplayString(ResourceKey = "EnumCommaEdit.Half")]
		Half,
		[DisplayString(ResourceKey = "EnumCommaEdit.Full")]
		Full
	}
}
