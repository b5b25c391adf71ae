namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates character pitch type
    /// </summary>
    public enum EnumCharPitchType
    {
        /// <summary>
        /// Fixed
        /// </summary>
        Fixed,
        /// <summary>
        /// Uniform
        /// </summary>
        Uniform
    }
}
