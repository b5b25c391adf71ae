namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 01:テンキー動作
    /// </summary>
    public enum EnumNumericKeyAction : int
    {
        /// <summary>
        /// 決定キーのみ
        /// </summary>
        [DisplayString(ResourceKey = "EnumNumericKeyAction.ShowEnterOnly")]
        ShowEnterOnly,
        /// <summary>
        /// 全表示
        /// </summary>
        [DisplayString(ResourceKey = "EnumNumericKeyAction.ShowAll")]
        ShowAll,
    }
}
