using System.Xml.Serialization;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumeration encompassing the font type
    /// </summary>
    public enum EnumFontType
    {
        /// <summary>
        /// Windows font
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontType.Windows")]
        Windows,
        /// <summary>
        /// Printer font
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontType.Printer")]
        Printer,
        /// <summary>
        /// Windows GDI font
        /// </summary>
        [DisplayString(ResourceKey = "EnumFontType.WindowsGDI")]
        WindowsGDI,
    }
}
