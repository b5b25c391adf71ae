namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 消費税区分の選択方法を示す列挙型
    /// </summary>
    public enum EnumTaxSelectionType
    {
        /// <summary>
        /// 利用者により選択
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxSelectionType.User")]
        User = 0,

        /// <summary>
        /// アプリケーションにより選択
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxSelectionType.Application")]
        Application = 1,
        
        /// <summary>
        /// 可変データにより選択
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxSelectionType.Variable")]
        Variable = 2
    }
}
