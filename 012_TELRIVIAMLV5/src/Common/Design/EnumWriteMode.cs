namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 書込みモード
    /// </summary>
    public enum EnumWriteMode
    {
        /// <summary>
        /// 書込む
        /// </summary>
        [DisplayString(ResourceKey = "EnumWriteMode.Write")]
        Write,

        /// <summary>
        /// 条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumWriteMode.Condition")]
        Condition,

        /// <summary>
        /// 書込まない
        /// </summary>
        [DisplayString(ResourceKey = "EnumWriteMode.NotWrite")]
        NotWrite,
    }
}
