namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 演算処理の優先順位（Operator Precedence）
    /// </summary>
    public enum EnumPrecedence
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE,
        /// <summary>
        /// カッコ
        /// </summary>
        LEVEL0,
        /// <summary>
        /// ビット単位 AND演算子
        /// </summary>
        LEVEL1,
        /// <summary>
        /// ビット単位 排他的OR演算子
        /// </summary>
        LEVEL2,
        /// <summary>
        /// ビット単位 OR演算子
        /// </summary>
        LEVEL3,
        /// <summary>
        /// 乗除算
        /// </summary>
        LEVEL4,
        /// <summary>
        /// 加減算
        /// </summary>
        LEVEL5,
        /// <summary>
        /// シフト演算子
        /// </summary>
        LEVEL6,
        /// <summary>
        /// 関数
        /// </summary>
        LEVEL7
    }


    /// <summary>
    /// トークンの型
    /// </summary>
    public enum EnumTokenClass
    {
        /// <summary>
        /// キーワード
        /// </summary>
        KEYWORD = 1,
        /// <summary>
        /// 数字
        /// </summary>
        NUMBER,
        /// <summary>
        /// 演算子
        /// </summary>
        OPERATOR,
        /// <summary>
        /// 文字列
        /// </summary>
        STRING,
        /// <summary>
        /// 変数
        /// </summary>
        VARIABLE
    }
}
