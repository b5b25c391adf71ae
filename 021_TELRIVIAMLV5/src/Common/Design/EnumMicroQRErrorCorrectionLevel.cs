namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// Enumerated constants which specify error correction level for QRCode or Micro QRCode
	/// </summary>
    public enum EnumMicroQRErrorCorrectionLevel
	{
		/// <summary>
		/// L 7%
		/// </summary>
        [DisplayString(ResourceKey="EnumErrorCorrectionLevel.L_7")]
        L_7,
		/// <summary>
		/// M 15%
		/// </summary>
        [DisplayString(ResourceKey="EnumErrorCorrectionLevel.M_15")]
        M_15,
		/// <summary>
		/// Q 25%
		/// </summary>
        [DisplayString(ResourceKey="EnumErrorCorrectionLevel.Q_25")]
        Q_25
	}
}
