using TELRIVIA.MLV5.Common;
namespace TELRIVIA.MLV5.Common.Variable
{
    #region 帳票
    #region 変数の入力種別
    /// <summary>
    /// 変数の入力種別
    /// </summary>
    public enum EnumVariableInputType
    {
        /// <summary>
        /// 文字列
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Char")]
        Char,
        /// <summary>
        /// 16進数
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Hex")]
        Hex,
        /// <summary>
        /// グラフィック
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Graphic")]
        Graphic,
        // Named by MLDesign (014)
        Random,
    };
    #endregion
    #endregion
}
