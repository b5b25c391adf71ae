/*
 * Tag error handling setting: None, AutoRetry or Number, valued 0 to 2.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumTagErrorIgnore
	{
		[DisplayString(ResourceKey = "EnumTagErrorIgnore.None")]
		None,
		[DisplayString(ResourceKey = "EnumTagErrorIgnore.AutoRetry")]
		AutoRetry,
		[DisplayString(ResourceKey = "EnumTagErrorIgnore.Number")]
		Number
	}
}
