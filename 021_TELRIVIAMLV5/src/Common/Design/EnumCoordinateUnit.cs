namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which indicate the units that spatial coordinates
    /// </summary>
    public enum EnumCoordinateUnit
    {
        /// <summary>
        /// mm
        /// </summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Mm")]
        Mm,
        /// <summary>
        /// inch
        /// </summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Inch")]
        Inch,
        /// <summary>
        /// dot
        /// </summary>
        [DisplayString(ResourceKey = "EnumCoordinateUnit.Dot")]
        Dot
    }
}
