namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// フィルタ条件
    /// </summary>
    public enum EnumFilterCondition
    {
        /// <summary>
        /// かつ 
        /// </summary>
        [DisplayString(ResourceKey = "EnumFilterCondition.ANDCondition")]
        ANDCondition,

        /// <summary>
        /// または
        /// </summary>
        [DisplayString(ResourceKey = "EnumFilterCondition.ORCondition")]
        ORCondition,
    }
}
