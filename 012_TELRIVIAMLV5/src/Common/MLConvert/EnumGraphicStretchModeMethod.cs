/*
 * Lists the two graphic stretch modes, Standard and GDI, each shown through a resource-keyed
 * display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumGraphicStretchModeMethod
{
    [DisplayStringAttribute(ResourceKey="EnumGraphicStretchModeMethod.Standard")]
    Standard,
    [DisplayStringAttribute(ResourceKey="EnumGraphicStretchModeMethod.GDI")]
    GDI
}
