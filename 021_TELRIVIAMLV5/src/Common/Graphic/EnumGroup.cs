/*
 * Three groups whose values match their numbers: Group0 is 0 and Group2 is 2.
 */
namespace TELRIVIA.MLV5.Common.Graphic
{
	public enum EnumGroup
	{
		[DisplayString(ResourceKey = "EnumGroup.Group0")]
		Group0,
		[DisplayString(ResourceKey = "EnumGroup.Group1")]
		Group1,
		[DisplayString(ResourceKey = "EnumGroup.Group2")]
		Group2
	}
}
