using System;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// Attribute of Shape
    /// </summary>
    public enum EnumAttributeType
    {
        /// <summary>
        /// Error
        /// </summary>
        Error,

        /// <summary>
        /// NotPrint
        /// </summary>
        NotPrint,

        /// <summary>
        /// Global
        /// </summary>
        Global,

        /// <summary>
        /// Nomal
        /// </summary>
        Nomal
    }
}
