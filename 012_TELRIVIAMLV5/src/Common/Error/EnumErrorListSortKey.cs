using System;

namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// Sort key of the error list
    /// </summary>
    public enum EnumErrorListSortKey
    {
        /// <summary>
        /// Column used to order the error list; values follow declaration order.
        /// </summary>
        Type,
        Time,
        Description,
        Code,
        FileName
    }
}
