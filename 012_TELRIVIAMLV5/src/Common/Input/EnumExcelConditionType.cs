namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 置換条件AND/OR指定
    /// </summary>
    public enum EnumExcelConditionType
    {
        /// <summary>
        /// AND
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelConditionType.AND")]
        AND,

        /// <summary>
        /// OR
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelConditionType.OR")]
        OR
    }
}
