namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 各比較記号を列挙
    /// </summary>
    public enum EnumRelationalOperator
    {
        /// <summary>
        /// ＝
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.Equal")]
        Equal = 0,

        /// <summary>
        /// ＜
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.LessThan")]
        LessThan = 1,

        /// <summary>
        /// ≦
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.LessThanOrEqual")]
        LessThanOrEqual = 2,

        /// <summary>
        /// ≧
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.GreaterThanOrEqual")]
        GreaterThanOrEqual = 3,

        /// <summary>
        /// ＞
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.GreaterThan")]
        GreaterThan = 4,

        /// <summary>
        /// Like
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.Like")]
        Like = 5
    }
}
