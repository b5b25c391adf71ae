using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the import method of graph data
    /// </summary>
    public enum EnumGraphicType
    {
        /// <summary>
        /// Direct input
        /// </summary>
        [DisplayString(ResourceKey="EnumGraphicType.Paste")]
        Paste,
        /// <summary>
        /// Call from Preset/Local file
        /// </summary>
        [DisplayString(ResourceKey="EnumGraphicType.Call")]
        Call,
        /// <summary>
        /// Input from program memory
        /// </summary>
        [DisplayString(ResourceKey="EnumGraphicType.Input")]
        Input
    }
}
