namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Alignment applied when editing input data; None is 0 and is the default, so an unset value
    /// means no alignment.
    /// </summary>
    public enum EnumAlignmentEdit
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.None")]
        None,

        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Right")]
        Right,

        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Left")]
        Left,

        /// <summary>
        /// 中央
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Center")]
        Center,
    }
}
