using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 固定値
    #region 固定値種別
    /// <summary>
    /// 固定値種別
    /// </summary>
    public enum EnumFixedDataType
    {
        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumFixedDataType.Char")]
        Char,
        /// <summary>
        /// 16進数
        /// </summary>
        [DisplayString(ResourceKey = "EnumFixedDataType.Hex")]
        Hex,
    };
    #endregion
    #endregion
}
