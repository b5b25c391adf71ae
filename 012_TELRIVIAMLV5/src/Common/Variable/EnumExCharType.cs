using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 拡張文字列
    #region 数値入力データの格納先
    /// <summary>
    /// 数値入力データの格納先
    /// </summary>
    public enum EnumExCharType
    {
        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumExCharType.Fixed")]
        Fixed,
        /// <summary>
        /// 可変値
        /// </summary>
        [DisplayString(ResourceKey = "EnumExCharType.Variable")]
        Variable
    };
    #endregion
    #endregion
}
