namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// ストレッチ方法
    /// </summary>
    public enum EnumStretchMode
    {
        /// <summary>
        /// 標準
        /// </summary>
        [DisplayString(ResourceKey = "EnumStretchMode.Standard")]
        Standard = 0,

        /// <summary>
        /// GDI
        /// </summary>
        [DisplayString(ResourceKey = "EnumStretchMode.GDI")]
        GDI
    }
}
