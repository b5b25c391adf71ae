namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 表示単位
    /// </summary>
    public enum EnumDisplayUnit : int
    {
        /// <summary>mm</summary>
        [DisplayString(ResourceKey = "EnumDisplayUnit.Mm")]
        Mm,

        /// <summary>inch</summary>
        [DisplayString(ResourceKey = "EnumDisplayUnit.Inch")]
        Inch,

        /// <summary>pixel</summary>
        [DisplayString(ResourceKey = "EnumDisplayUnit.Pixel")]
        Pixel,

        /// <summary>Dot</summary>
        [DisplayString(ResourceKey = "EnumDisplayUnit.Dot")]
        Dot,
    }
}
