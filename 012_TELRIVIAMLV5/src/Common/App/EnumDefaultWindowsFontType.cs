namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 標準のWindowsフォント種類
    /// </summary>
    public enum EnumDefaultWindowsFontType
    {
        /// <summary>
        /// WPF
        /// </summary>
        [DisplayString(ResourceKey = "EnumDefaultWindowsFontType.WPF")]
        WPF = 0,

        /// <summary>
        /// GDI
        /// </summary>
        [DisplayString(ResourceKey = "EnumDefaultWindowsFontType.GDI")]
        GDI = 1,
    }
}
