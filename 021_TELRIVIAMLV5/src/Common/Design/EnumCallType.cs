namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the calling type of preset, local and global.
    /// </summary>
    public enum EnumCallType
    {
        /// <summary>
        /// Preset
        /// </summary>
        [DisplayString(ResourceKey="EnumCallType.Preset")]
        Preset,
        /// <summary>
        /// Local
        /// </summary>
        [DisplayString(ResourceKey="EnumCallType.Local")]
        Local,
        /// <summary>
        /// Global
        /// </summary>
        [DisplayString(ResourceKey="EnumCallType.Global")]
        Global
    }
}
