namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 印刷先種類 (V6)
    /// </summary>
    public enum EnumPrintDestination
    {
        /// <summary>
        /// LocalPrinter
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDestination.LocalPrinter")]
        LocalPrinter,

        /// <summary>
        /// CloudPrinter
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDestination.CloudPrinter")]
        CloudPrinter,
    }
}
