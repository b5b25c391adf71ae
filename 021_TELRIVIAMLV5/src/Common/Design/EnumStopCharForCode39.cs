/*
 * Single member Aster, matching EnumStartCharForCode39; both hold value 0.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStopCharForCode39
	{
		[DisplayString(ResourceKey = "EnumStopCharForCode39.Aster")]
		Aster
	}
}
