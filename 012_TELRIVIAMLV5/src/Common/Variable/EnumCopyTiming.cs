namespace TELRIVIA.MLV5.Common.Variable
{
    #region フォント結合(コピー開始位置)
    /// <summary>
    /// フォント結合 コピー開始位置
    /// </summary>
    public enum EnumCopyTiming
    {
        /// <summary>
        /// コピー開始位置 前から
        /// </summary>
        [DisplayString(ResourceKey = "EnumCopyTiming.Before")]
        Before = 0,
        /// <summary>
        /// コピー開始位置 後ろから
        /// </summary>
        [DisplayString(ResourceKey = "EnumCopyTiming.After")]
        After = 1,
    }
    #endregion
}
