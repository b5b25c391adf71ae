using System;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates how to convert image file
    /// </summary>
    public enum EnumConvertMethod
    {
        /// <summary>
        /// None
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertMethod.None")]
        None,
        /// <summary>
        /// Simple
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertMethod.Simple")]
        Simple,
        /// <summary>
        /// Half-tone
        /// </summary>
        [DisplayString(ResourceKey="EnumConvertMethod.HalfTone")]
        HalfTone
    }
}
