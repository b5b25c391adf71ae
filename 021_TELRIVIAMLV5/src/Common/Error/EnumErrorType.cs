/*
 * Severity order is Error 0, Warning 1, Message 2; each has a display resource key.
 */
namespace TELRIVIA.MLV5.Common.Error
{
	/// <summary>
	/// エラーの種類
	/// </summary>
	public enum EnumErrorType
	{
		[DisplayString(ResourceKey = "EnumErrorType.Error")]
		Error,
		[DisplayString(ResourceKey = "EnumErrorType.Warning")]
		Warning,
		[DisplayString(ResourceKey = "EnumErrorType.Message")]
		Message
	}
}
