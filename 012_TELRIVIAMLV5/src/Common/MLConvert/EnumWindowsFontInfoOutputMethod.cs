/*
 * Lists the font info output choices, WPF or GDI, each with a display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumWindowsFontInfoOutputMethod
{
    [DisplayStringAttribute(ResourceKey="EnumWindowsFontInfoOutputMethod.WPF")]
    WPF,
    [DisplayStringAttribute(ResourceKey="EnumWindowsFontInfoOutputMethod.GDI")]
    GDI 
}
