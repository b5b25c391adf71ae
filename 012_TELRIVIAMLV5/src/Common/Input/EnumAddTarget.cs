namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Date part that an addition is applied to, one of year, month or day, each shown through its
    /// resource key.
    /// </summary>
    public enum EnumAddTarget
    {
        /// <summary>
        /// 年
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddTarget.Year")]
        Year,

        /// <summary>
        /// 月
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddTarget.Month")]
        Month,

        /// <summary>
        /// 日
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddTarget.Day")]
        Day
    }
}
