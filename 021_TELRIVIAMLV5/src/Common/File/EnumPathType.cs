/*
 * Path kind: Relative 0 as the default, or Absolute 1, each with a display resource key.
 */
namespace TELRIVIA.MLV5.Common.File
{
	/// <summary>
	/// パスの種別
	/// </summary>
	public enum EnumPathType
	{
		[DisplayString(ResourceKey = "EnumPathType.Relative")]
		Relative,
		[DisplayString(ResourceKey = "EnumPathType.Absolute")]
		Absolute
	}
}
