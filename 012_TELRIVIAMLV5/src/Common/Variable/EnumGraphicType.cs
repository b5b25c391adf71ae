using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Variable
{
    #region グラフィック
    /// <summary>
    /// グラフィック種別
    /// </summary>
    public enum EnumGraphicType
    {
        /// <summary>
        /// ローカル格納先
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Local")]
        Local = 0,
        /// <summary>
        /// グローバル格納先
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Global")]
        Global = 1,
        /// <summary>
        /// パス
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Path")]
        Path = 2,
        /// <summary>
        /// グラフィック
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Graphic")]
        Graphic = 3,
        // Named by MLDesign (014)
        Katakana,
        Alphabet,
        ShiftJIS1Byte,
        UnconvertToKanjiSerial,
        UnconvertToKanji,
    };
    #endregion
}
