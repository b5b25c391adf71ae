namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// チェックテーブル入力種類
    /// </summary>
    public enum EnumInputType
    {
        /// 数値
        [DisplayString(ResourceKey = "EnumInputType.Numeric")]
        Numeric,

        /// 文字
        [DisplayString(ResourceKey = "EnumInputType.Char")]
        Char,
    }
}
