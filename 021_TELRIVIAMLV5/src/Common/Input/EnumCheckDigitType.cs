/*
 * Eleven check digit schemes valued 0 to 10 in declaration order, with CUSTOM last.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCheckDigitType
	{
		[DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD10")]
		JAN_EAN_MOD10,
		[DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD11")]
		JAN_EAN_MOD11,
		[DisplayString(ResourceKey = "EnumCheckDigitType.UPC_E_MOD10")]
		UPC_E_MOD10,
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_MOD16")]
		CODABAR_NW7_MOD16,
		/// <summary>
		/// CODABAR_NW7_7DR through CODABAR_NW7_9DSR occupy values 4 to 7; MOD16 sits just before
		/// them at 3.
		/// </summary>
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DR")]
		CODABAR_NW7_7DR,
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DSR")]
		CODABAR_NW7_7DSR,
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DR")]
		CODABAR_NW7_9DR,
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DSR")]
		CODABAR_NW7_9DSR,
		/// <summary>
		/// CODE39_MOD43 is 8 and QRParity is 9.
		/// </summary>
		[DisplayString(ResourceKey = "EnumCheckDigitType.CODE39_MOD43")]
		CODE39_MOD43,
		[DisplayString(ResourceKey = "EnumCheckDigitType.QRParity")]
		QRParity,
		/// <summary>
		/// CUSTOM is 10; inserting a scheme before it changes its stored value.
		/// </summary>
		[DisplayString(ResourceKey = "EnumCheckDigitType.CUSTOM")]
		CUSTOM
	}
}
