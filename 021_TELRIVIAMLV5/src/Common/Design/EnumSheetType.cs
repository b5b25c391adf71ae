/*
 * Sheet kind: Label, Tag or Journal, valued 0 to 2; Label is the default.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumSheetType
	{
		[DisplayString(ResourceKey = "EnumSheetType.Label")]
		Label,
		[DisplayString(ResourceKey = "EnumSheetType.Tag")]
		Tag,
		[DisplayString(ResourceKey = "EnumSheetType.Journal")]
		Journal
	}
}
