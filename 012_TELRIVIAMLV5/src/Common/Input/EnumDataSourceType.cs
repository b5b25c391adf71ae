using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Type of input data source
    /// </summary>
    public enum EnumDataSourceType
    {
        /// <summary>
        /// Internal(Table, List etc.)
        /// </summary>
        InternalData,

        /// <summary>
        /// Comma Separate Value CSV or Text file TXT
        /// </summary>
        ExternalFile,

        /// <summary>
        /// Connected with ODBC Excel or Access ,
        /// </summary>
        ODBC,

        /// <summary>
        /// Any source that is not internal data, an external file or ODBC.
        /// </summary>
        Other
    }
}
