namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 文字装飾で利用する文字指定情報で利用する情報の値種別ENUM値を保持するEnumクラス
    /// </summary>
    public enum EnumCharacterType
    {
        /// <summary>アスキー文字</summary>
        [DisplayStringAttribute(ResourceKey="EnumCharacterType.Ascii")]
        Ascii = 0,
        /// <summary>CODE128文字</summary>
        [DisplayStringAttribute(ResourceKey="EnumCharacterType.Code128")]
        Code128 = 1,
        /// <summary>記号文字</summary>
        [DisplayStringAttribute(ResourceKey="EnumCharacterType.Symbol")]
        Symbol = 2,
    }
}
