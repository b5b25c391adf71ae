namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates how to apply print offset to print data
    /// </summary>
    public enum EnumConvertPrintOffsetType
    {
        /// <summary>
        /// replace label layout position
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertPrintOffsetType.ReplaceLayout")]
        ReplaceLayout,
        /// <summary>
        /// offset label layout position
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertPrintOffsetType.OffsetLayout")]
        OffsetLayout,
        /// <summary>
        /// offset current object position
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertPrintOffsetType.OffsetObject")]
        OffsetObject
    }
}
