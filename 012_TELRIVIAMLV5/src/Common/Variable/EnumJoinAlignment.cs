using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region フォント結合
    #region アイテム結合:項目間の配置
    /// <summary>
    /// アイテム結合:項目間の配置
    /// </summary>
    public enum EnumJoinAlignment
    {
        /// <summary>
        /// 左詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Left")]
        Left = 0,
        /// <summary>
        /// 中央
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Center")]
        Center = 1,
        /// <summary>
        /// 右詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Right")]
        Right = 2,
        /// <summary>
        /// 切り捨て
        /// </summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Cut")]
        Cut = 3
    };
    #endregion
    #endregion
}
