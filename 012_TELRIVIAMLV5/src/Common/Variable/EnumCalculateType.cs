namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 特殊文字列　科学式種別
    /// </summary>
    public enum EnumCalculateType
    {
        /// <summary>科学式</summary>
        [DisplayStringAttribute(ResourceKey="EnumCalculateType.Expression")]
        Expression = 0,
        /// <summary>チェックデジット</summary>
        [DisplayStringAttribute(ResourceKey="EnumCalculateType.CheckDigit")]
        CheckDigit = 1,
        /// <summary>価格チェックコード</summary>
        [DisplayStringAttribute(ResourceKey="EnumCalculateType.PriceCheckCode")]
        PriceCheckCode = 2,
        /// <summary>価格算出</summary>
        [DisplayStringAttribute(ResourceKey="EnumCalculateType.PriceRound")]
        PriceRound = 3,
        // Named by MLDesign (014)
        Pass,
    }
}
