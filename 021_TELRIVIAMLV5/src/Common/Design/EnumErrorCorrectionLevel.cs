namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify error correction level for QRCode, micro QRCode and Data Matrix ECC200
    /// </summary>
    public enum EnumErrorCorrectionLevel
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
        Q_25,
        /// <summary>
        /// H 30%
        /// </summary>
        [DisplayString(ResourceKey="EnumErrorCorrectionLevel.H_30")]
        H_30
    }
}
