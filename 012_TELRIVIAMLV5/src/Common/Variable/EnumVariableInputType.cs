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
        // 旧形式ファイル変換（MLConvert）が使う名前
        FormattedKeyboard,
        // Named by MLDesign (014)
        GraphicPositioning,
        UserGraphicSelection,
        Random,
        Register,
    };
    #endregion
    #endregion
}
