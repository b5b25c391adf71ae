/*
 * Two error correction levels for RMQR, keyed under EnumErrorCorrectionLevel resources.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumRMQRErrorCorrectionLevel
	{
		[DisplayString(ResourceKey = "EnumErrorCorrectionLevel.M_15")]
		M_15,
		[DisplayString(ResourceKey = "EnumErrorCorrectionLevel.H_30")]
		H_30
	}
}
