namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 文字種チェックの種類
    /// </summary>
    public enum EnumInputTypeCheck
    {
        /// <summary>
        /// 無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.None")]
        None = 0,

        /// <summary>
        /// 数字
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Numeric")]
        Numeric = 1,

        /// <summary>
        /// アルファベット
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Alpha")]
        Alpha = 2,

        /// <summary>
        /// アルファベット+数字
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.AlphaNumeric")]
        AlphaNumeric = 3,

        /// <summary>
        /// 半角
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.SingleByte")]
        SingleByte = 4,

        /// <summary>
        /// 全角
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.MultiByte")]
        MultiByte = 5,

        /// <summary>
        /// 日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Date")]
        Date = 6,

        /// <summary>
        /// 16進
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.Hex")]
        Hex = 7,

        /// <summary>
        /// CODE39専用
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.CODE39")]
        CODE39 = 8,

        /// <summary>
        /// CODEBER_NW7専用
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputTypeCheck.CODEBER_NW7")]
        CODEBER_NW7 = 9
    }
}
