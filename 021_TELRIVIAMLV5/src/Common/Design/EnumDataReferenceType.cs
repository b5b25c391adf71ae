using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates how label data reference
    /// </summary>
    public enum EnumDataReferenceType
    {
        /// <summary>
        /// local
        /// </summary>
        Local,
        /// <summary>
        /// global
        /// </summary>
        Global,
        /// <summary>
        /// local(invalid)
        /// </summary>
        LocalInValid,
        /// <summary>
        /// global(invalid)
        /// </summary>
        GlobalInValid,
        /// <summary>
        /// other
        /// </summary>
        Other
    }
}
