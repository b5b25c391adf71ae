namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants of the character set specified by the font.
    /// </summary>
    [System.ComponentModel.DefaultValue(EnumFontCharSetTypes.Default)]
    public enum EnumFontCharSetTypes : byte
    {
        /// <summary>
        /// ANSI
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.ANSI")]
        ANSI = 0,
        /// <summary>
        /// Default
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Default")]
        Default = 1,
        /// <summary>
        /// Symbol
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Symbol")]
        Symbol = 2,
        /// <summary>
        /// ShiftJIS
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.ShiftJIS")]
        ShiftJIS = 128,
        /// <summary>
        /// Hangeul
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Hangeul")]
        Hangeul = 129,
        /// <summary>
        /// GB2312
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.GB2312")]
        GB2312 = 134,
        /// <summary>
        /// ChineseBig5
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.ChineseBig5")]
        ChineseBig5 = 136,
        /// <summary>
        /// OEM
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.OEM")]
        OEM = 255,
        /// <summary>
        /// Johab
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Johab")]
        Johab = 130,
        /// <summary>
        /// Hebrew
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Hebrew")]
        Hebrew = 177,
        /// <summary>
        /// Arabic
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Arabic")]
        Arabic = 178,
        /// <summary>
        /// Greek
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Greek")]
        Greek = 161,
        /// <summary>
        /// Turkish
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Turkish")]
        Turkish = 162,
        /// <summary>
        /// Vietnamese
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Vietnamese")]
        Vietnamese = 163,
        /// <summary>
        /// Thai
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Thai")]
        Thai = 222,
        /// <summary>
        /// EastEurope
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.EastEurope")]
        EastEurope = 238,
        /// <summary>
        /// Russian
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Russian")]
        Russian = 204,
        /// <summary>
        /// Mac
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Mac")]
        Mac = 77,
        /// <summary>
        /// Baltic
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontCharSetTypes.Baltic")]
        Baltic = 186,
    }
}
