namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 条件の結合種別列挙型
    /// </summary>
    public enum EnumOdbcConditionType
    {
        /// <summary>
        /// AND
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcConditionType.AND")]
        AND = 0,

        /// <summary>
        /// OR
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcConditionType.OR")]
        OR = 1
    }
}
