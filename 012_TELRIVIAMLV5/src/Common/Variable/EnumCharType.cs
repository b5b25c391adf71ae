/*
 * Lists character widths, SingleByte at 0 and MultiByte at 1, each with a display string.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    public enum EnumCharType
    {
        [DisplayStringAttribute(ResourceKey="EnumCharType.SingleByte")]
        SingleByte = 0,
        [DisplayStringAttribute(ResourceKey="EnumCharType.MultiByte")]
        MultiByte = 1,
    }
}
