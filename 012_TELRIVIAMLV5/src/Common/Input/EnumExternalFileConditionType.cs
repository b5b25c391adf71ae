namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 置換条件AND/OR指定
    /// </summary>
    public enum EnumExternalFileConditionType
    {
        /// <summary>
        /// OR
        /// </summary>
        [DisplayString(ResourceKey = "EnumExternalFileConditionType.OR")]
        OR,

        /// <summary>
        /// AND
        /// </summary>
        [DisplayString(ResourceKey = "EnumExternalFileConditionType.AND")]
        AND,
    }
}
