namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 03:配置幅(幅/行or列数)
    /// </summary>
    public enum EnumArrangement
    {
        /// <summary>
        /// 幅
        /// </summary>
        [DisplayString(ResourceKey = "EnumArrangement.Size")]
        Size,

        /// <summary>
        /// 行or列数
        /// </summary>
        [DisplayString(ResourceKey = "EnumArrangement.Number")]
        Number,
        // Named by MLDesign (014)
    }
}
