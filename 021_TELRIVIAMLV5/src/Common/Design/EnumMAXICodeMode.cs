namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the MAXI Code mode.
    /// </summary>
    public enum EnumMAXICodeMode
    {
        /// <summary>
        /// Mode2/3 Structured Carrier Message:Numeric
        /// </summary>
        [DisplayString(ResourceKey="EnumMAXICodeMode.Delivery_Numeric")]
        Delivery_Numeric,
        /// <summary>
        /// Mode2/3 Structured Carrier Message:Numeric & Alphabetic
        /// </summary>
        [DisplayString(ResourceKey="EnumMAXICodeMode.Delivery_AlphaNumeric")]
        Delivery_AlphaNumeric,
        /// <summary>
        /// Mode4: Standard Symbol
        /// </summary>
        [DisplayString(ResourceKey="EnumMAXICodeMode.Standard")]
        Standard,
        /// <summary>
        /// Mode 5: Full EEC
        /// </summary>
        [DisplayString(ResourceKey="EnumMAXICodeMode.Reader")]
        Reader
    }
}
