namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 01:追加文字＿追加種別
    /// </summary>
    public enum EnumAddType
    {
        /// <summary>
        /// 分割
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddType.Division")]
        Division,

        /// <summary>
        /// 一括
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddType.Batch")]
        Batch,

        /// <summary>
        /// 最下位
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddType.LastDigit")]
        LastDigit,

        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumAddType.Numeric")]
        Numeric,
    }
}
