namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 基本日付
    /// </summary>
    public enum EnumBaseDate
    {
        /// <summary>
        /// 指定日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumBaseDate.Base")]
        Base,

        /// <summary>
        /// システム日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumBaseDate.System")]
        System
    }
}
