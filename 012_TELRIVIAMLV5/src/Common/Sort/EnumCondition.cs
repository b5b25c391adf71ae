
/*
 * Lists sort conditions fixed at 0 to 2, Non, Equal and NotEqual, each with a display string.
 */
namespace TELRIVIA.MLV5.Common.Sort
{
    public enum EnumCondition
    {
        [DisplayStringAttribute(ResourceKey="EnumCondition.Non")]
        Non = 0,
        [DisplayStringAttribute(ResourceKey="EnumCondition.Equal")]
        Equal = 1,
        [DisplayStringAttribute(ResourceKey="EnumCondition.NotEqual")]
        NotEqual = 2,
    }
}
