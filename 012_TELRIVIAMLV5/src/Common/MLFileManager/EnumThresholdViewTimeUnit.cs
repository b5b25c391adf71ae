/*
 * Lists the time units, Minutes or Hours, for a threshold view, each with a display string.
 */
namespace TELRIVIA.MLV5.Common.MLFileManager;

public enum EnumThresholdViewTimeUnit
{
    [DisplayStringAttribute(ResourceKey="EnumThresholdViewTimeUnit.Minutes")]
    Minutes,
    [DisplayStringAttribute(ResourceKey="EnumThresholdViewTimeUnit.Hours")]
    Hours
}
