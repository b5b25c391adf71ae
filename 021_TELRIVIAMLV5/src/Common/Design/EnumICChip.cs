namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify typical IC chip used by non-contact IC media.
    /// </summary>
    public enum EnumICChip
    {
        /// <summary>
        /// No IC chip
        /// </summary>
        [DisplayString(ResourceKey="EnumICChip.None")]
        None,
        /// <summary>
        /// Monza R6
        /// </summary>
        [DisplayString(ResourceKey="EnumICChip.MonzaR6")]
        MonzaR6,
        /// <summary>
        /// M730
        /// </summary>
        [DisplayString(ResourceKey="EnumICChip.M730")]
        M730,
        /// <summary>
        /// M750
        /// </summary>
        [DisplayString(ResourceKey="EnumICChip.M750")]
        M750
    }
}
