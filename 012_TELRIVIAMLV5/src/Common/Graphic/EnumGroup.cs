/*
 * Offers three group choices, each with display text looked up by its resource key.
 */
namespace TELRIVIA.MLV5.Common.Graphic
{
    public enum EnumGroup
    {
        [DisplayString(ResourceKey = "EnumGroup.Group0")]
        Group0,
        [DisplayString(ResourceKey = "EnumGroup.Group1")]
        Group1,
        [DisplayString(ResourceKey = "EnumGroup.Group2")]
        Group2
    }
}
