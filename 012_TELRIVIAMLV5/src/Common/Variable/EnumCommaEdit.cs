namespace TELRIVIA.MLV5.Common.Variable
{
    #region フォント結合(小数点・カンマ)
    /// <summary>
    /// 計算(小数点・カンマ編集)
    /// </summary>
    public enum EnumCommaEdit
    {
        /// <summary>
        /// 編集無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.None")]
        None = 0,
        /// <summary>
        /// 半角
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Half")]
        Half = 1,
        /// <summary>
        /// 全角
        /// </summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Full")]
        Full = 2,
    };
    #endregion
}
