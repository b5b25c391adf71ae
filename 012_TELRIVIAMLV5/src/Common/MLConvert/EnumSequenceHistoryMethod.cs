/*
 * Lists whether sequence history is kept, Enabled (0, the default) or Disabled, each with a
 * display string.
 */
namespace TELRIVIA.MLV5.Common.MLConvert;

public enum EnumSequenceHistoryMethod
{
    [DisplayStringAttribute(ResourceKey="EnumSequenceHistoryMethod.Enabled")]
    Enabled,
    [DisplayStringAttribute(ResourceKey="EnumSequenceHistoryMethod.Disabled")]
    Disabled 
}
