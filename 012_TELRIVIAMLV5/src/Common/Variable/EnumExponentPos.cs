using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 数値入力
    #region 指数の表示位置
    /// <summary>
    /// 指数の表示位置
    /// </summary>
    public enum EnumExponentPos
    {
        /// <summary>
        /// 上部
        /// </summary>
        [DisplayString(ResourceKey = "EnumExponentPos.Top")]
        Top,
        /// <summary>
        /// 文字列の右
        /// </summary>
        [DisplayString(ResourceKey = "EnumExponentPos.End")]
        End,
    };
    #endregion
    #endregion
}
