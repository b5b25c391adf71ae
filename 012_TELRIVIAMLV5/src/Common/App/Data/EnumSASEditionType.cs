namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// SASEditionType
    /// </summary>
    public enum EnumSASEditionType
    {
        /// <summary>
        /// Lite
        /// </summary>
        Lite = 1,
        /// <summary>
        /// Standard
        /// </summary>
        Standard = 2,
        /// <summary>
        /// Plus 
        /// </summary>
        Plus = 3,
        /// <summary>
        /// Enterprise 
        /// </summary>
        Enterprise = 4,
        /// <summary>
        /// Component 
        /// </summary>
        Component = 5,
    }
}
