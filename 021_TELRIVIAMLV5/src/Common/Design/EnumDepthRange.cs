using System;
using System.Windows;
namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the depth characteristics of rewritable RFID media
    /// </summary>
    public enum EnumDepthRange
    {
        /// <summary>
        /// Range A
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.A")]
        A,
        /// <summary>
        /// Range B
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.B")]
        B,
        /// <summary>
        /// Range C
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.C")]
        C,
        /// <summary>
        /// Range D
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.D")]
        D,
        /// <summary>
        /// Range E
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.E")]
        E,
        /// <summary>
        /// Range F
        /// </summary>
        [DisplayString(ResourceKey="EnumDepthRange.F")]
        F,
    }
}
