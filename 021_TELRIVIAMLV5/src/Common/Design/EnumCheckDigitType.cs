namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify expected value types for checksum characters
    /// </summary>
    public enum EnumCheckDigitType
    {
        /// <summary>
        /// None
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.None")]
        None,
        /// <summary>
        /// JAN / EAN Mod 10
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.JAN_EAN_MOD10")]
        JAN_EAN_MOD10,
        /// <summary>
        /// JAN / EAN Mod 11 1100
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.JAN_EAN_MOD11")]
        JAN_EAN_MOD11,
        /// <summary>
        /// UPC-E Mod 10
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.UPC_E_MOD10")]
        UPC_E_MOD10,
        /// <summary>
        /// CODABAR(NW-7) Mod 16
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODABAR_NW7_MOD16")]
        CODABAR_NW7_MOD16,
        /// <summary>
        /// CODABAR(NW-7) Mod 7
        /// Reversal
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODABAR_NW7_7DR")]
        CODABAR_NW7_7DR,
        /// <summary>
        /// CODABAR(NW-7) Mod 7
        /// Reversal, Flip
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODABAR_NW7_7DSR")]
        CODABAR_NW7_7DSR,
        /// <summary>
        /// CODABAR(NW-7) Mod 9
        /// Reversal
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODABAR_NW7_9DR")]
        CODABAR_NW7_9DR,
        /// <summary>
        /// CODABAR(NW-7) Mod 9
        /// Reversal, Flip
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODABAR_NW7_9DSR")]
        CODABAR_NW7_9DSR,
        /// <summary>
        /// Code 39 Mod 43
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CODE39_MOD43")]
        CODE39_MOD43,
        /// <summary>
        /// Custom Name
        /// </summary>
        [DisplayString(ResourceKey="EnumCheckDigitType.CUSTOM")]
        CUSTOM
    }
}
