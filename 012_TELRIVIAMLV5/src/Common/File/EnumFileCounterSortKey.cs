using System;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Sort key of history
    /// </summary>
    public enum EnumFileCounterSortKey
    {
        /// <summary>
        /// File type
        /// </summary>
        Type,

        /// <summary>
        /// Count
        /// </summary>
        Count
    }
}
