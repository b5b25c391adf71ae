/*
 * Lists the history save choices, Enabled or MLV4, each with a resource-keyed display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumHistorySaveMethod
{
    [DisplayStringAttribute(ResourceKey="EnumHistorySaveMethod.Enabled")]
    Enabled,
    [DisplayStringAttribute(ResourceKey="EnumHistorySaveMethod.MLV4")]
    MLV4 
}
