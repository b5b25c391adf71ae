using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 数値入力
    #region 丸め処理方式
    /// <summary>
    /// 丸め処理方式
    /// </summary>
    public enum EnumRoundType
    {
        /// <summary>
        /// 有効数字
        /// </summary>
        [DisplayString(ResourceKey = "EnumRoundType.Exponent")]
        Exponent,
        /// <summary>
        /// 小数点以下
        /// </summary>
        [DisplayString(ResourceKey = "EnumRoundType.Digit")]
        Digit,
    };
    #endregion
    #endregion
}
