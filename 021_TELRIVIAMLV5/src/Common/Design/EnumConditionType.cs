namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which indicates condition type for printing table cell
    /// </summary>
    public enum EnumConditionType
    {
        /// <summary>
        /// Exist
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.Exist")]
        Exist,
        /// <summary>
        /// NotExist
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.NotExist")]
        NotExist,
        /// <summary>
        /// Expression true
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.ExpressionTrue")]
        ExpressionTrue,
        /// <summary>
        /// Expression false
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.ExpressionFalse")]
        ExpressionFalse,
        /// <summary>
        /// Condition reference local check table
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.LocalCheckTable")]
        LocalCheckTable,
        /// <summary>
        /// Condition reference global check table
        /// </summary>
        [DisplayString(ResourceKey="EnumConditionType.GlobalCheckTable")]
        GlobalCheckTable
    }
}
