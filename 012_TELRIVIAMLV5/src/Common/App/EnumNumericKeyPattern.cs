namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 01:テンキー数字配列
    /// </summary>
    public enum EnumNumericKeyPattern
    {
        /// <summary>
        /// 電話タイプ
        /// </summary>
        Telephone,

        /// <summary>
        /// 電卓タイプ
        /// </summary>
        Calculator
    }
}
