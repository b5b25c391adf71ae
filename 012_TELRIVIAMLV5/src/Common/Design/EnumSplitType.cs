namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 分割画像種類
    /// </summary>
    public enum EnumSplitType
    {
        /// <summary>
        /// 自動
        /// </summary>
        Auto = 0,

        /// <summary>
        /// サイズ
        /// </summary>
        Size
    }
}
