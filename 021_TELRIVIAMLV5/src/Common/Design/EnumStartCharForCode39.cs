/*
 * Only Aster is defined, so every named value is 0.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStartCharForCode39
	{
		[DisplayString(ResourceKey = "EnumStartCharForCode39.Aster")]
		Aster
	}
}
