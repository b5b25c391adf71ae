namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 日時指定
    /// </summary>
    public enum EnumDateDesignation
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.None")]
        None,
        
        /// <summary>
        /// 作成日時
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.Create")]
        Create,

        /// <summary>
        /// 更新日時
        /// </summary>
        [DisplayString(ResourceKey = "EnumDateDesignation.Update")]
        Update,
    }
}
