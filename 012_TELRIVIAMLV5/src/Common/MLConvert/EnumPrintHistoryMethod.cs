/*
 * Lists whether print history is kept; Enabled is fixed at 0 and Disabled at 1, so Enabled is the
 * default value.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumPrintHistoryMethod
{
    [DisplayStringAttribute(ResourceKey="EnumPrintHistoryMethod.Enabled")]
    Enabled = 0,
    [DisplayStringAttribute(ResourceKey="EnumPrintHistoryMethod.Disabled")]
    Disabled = 1
}
