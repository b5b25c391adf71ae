namespace TELRIVIA.MLV5.Common.Input 
{
    /// <summary>
    /// Check digit method, named by symbology and modulus or rule. Values are implicit in
    /// declaration order, so persisted settings depend on that order: JAN_EAN_MOD10 is 0 and CUSTOM
    /// is 10. Add new members only at the end, because inserting one would remap the stored values
    /// after it. Each member is shown through its resource key.
    /// </summary>
    public enum EnumCheckDigitType
    {
        /// <summary>
        /// JAN/EAN MOD10
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD10")]
        JAN_EAN_MOD10,

        /// <summary>
        /// JAN/EAN MOD11
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.JAN_EAN_MOD11")]
        JAN_EAN_MOD11,

        /// <summary>
        /// UPC-E MOD10
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.UPC_E_MOD10")]
        UPC_E_MOD10,

        /// <summary>
        /// CODABAR/NW-7 MOD16
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_MOD16")]
        CODABAR_NW7_MOD16,

        /// <summary>
        /// CODABAR/NW-7 7DR
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DR")]
        CODABAR_NW7_7DR,

        /// <summary>
        /// CODABAR/NW-7 7DSR
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_7DSR")]
        CODABAR_NW7_7DSR,

        /// <summary>
        /// CODABAR/NW-7 9DR
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DR")]
        CODABAR_NW7_9DR,

        /// <summary>
        /// CODABAR/NW-7 9DSR
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODABAR_NW7_9DSR")]
        CODABAR_NW7_9DSR,

        /// <summary>
        /// CODE-39 MOD43
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CODE39_MOD43")]
        CODE39_MOD43,

        /// <summary>
        /// QRCODE Parity
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.QRParity")]
        QRParity,

        /// <summary>
        /// Custom
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitType.CUSTOM")]
        CUSTOM,
    }
}
