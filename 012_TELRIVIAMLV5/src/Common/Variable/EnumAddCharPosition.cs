namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 文字・文字列の付与の際に付与する位置(前方、後方)
    /// </summary>
    public enum EnumAddCharPosition
    {
        /// <summary>
        /// 前方
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumAddCharPosition.Prefix")]
        Prefix = 0,
        /// <summary>
        /// 後方
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumAddCharPosition.Suffix")]
        Suffix = 1
    }
}
