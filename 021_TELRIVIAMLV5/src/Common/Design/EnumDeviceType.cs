namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the class of TELRIVIA Printer and Color Printer
    /// </summary>
    public enum EnumDeviceType
    {
        /// <summary>
        /// TELRIVIA Printer
        /// </summary>
        [DisplayString(ResourceKey="EnumDeviceType.TelriviaPrinter")]
        TelriviaPrinter,
        /// <summary>
        /// Color Printer
        /// </summary>
        [DisplayString(ResourceKey="EnumDeviceType.ColorPrinter")]
        ColorPrinter
    }
}
