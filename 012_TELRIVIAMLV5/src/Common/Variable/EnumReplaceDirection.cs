using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 文字置換
    /// <summary>
    /// 置換文字の配置
    /// </summary>
    public enum EnumReplaceDirection
    {
        /// <summary>
        /// 左に寄せる
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Left")]
        Left = 0,
        /// <summary>
        /// 右に寄せる
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Right")]
        Right = 1,
        /// <summary>
        /// 全体に寄せる
        /// </summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.All")]
        All = 2,
    };
    #endregion
}
