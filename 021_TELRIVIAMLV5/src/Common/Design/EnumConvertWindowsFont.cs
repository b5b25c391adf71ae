namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicate the conversion direction for Windows fonts
    /// </summary>
    public enum EnumConvertWindowsFont
    {
        /// <summary>
        /// WPF -> GDI
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertWindowsFont.WPFtoGDI")]
        WPFtoGDI,
        /// <summary>
        /// GDI -> WPF
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertWindowsFont.GDItoWPF")]
        GDItoWPF,
    }
}
