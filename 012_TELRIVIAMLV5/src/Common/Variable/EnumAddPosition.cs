/*
 * Lists the date and time fields a character can be added to, fixed at 0 to 4 from Year through
 * Minute, each shown through a resource-keyed display string; there is no member for seconds.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 文字・文字列の付与の際に付与する位置（年、月、日・・・）
    /// </summary>
    public enum EnumAddPosition
    {
        [DisplayStringAttribute(ResourceKey="EnumAddPosition.Year")]
        Year = 0,
        [DisplayStringAttribute(ResourceKey="EnumAddPosition.Month")]
        Month = 1,
        [DisplayStringAttribute(ResourceKey="EnumAddPosition.Day")]
        Day = 2,
        [DisplayStringAttribute(ResourceKey="EnumAddPosition.Hour")]
        Hour = 3,
        [DisplayStringAttribute(ResourceKey="EnumAddPosition.Minute")]
        Minute = 4
    }
}
