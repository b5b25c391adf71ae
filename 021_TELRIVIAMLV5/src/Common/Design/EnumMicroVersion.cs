namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the maximum symbol size of QRCode
    /// </summary>
    public enum EnumMicroVersion
    {
        /// <summary>
        /// Auto
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroVersion.Auto")]
        Auto,
        /// <summary>
        /// Version1
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroVersion.Version1")]
        Version1,
        /// <summary>
        /// Version2
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroVersion.Version2")]
        Version2,
        /// <summary>
        /// Version3
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroVersion.Version3")]
        Version3,
        /// <summary>
        /// Version4
        /// </summary>
        [DisplayString(ResourceKey="EnumMicroVersion.Version4")]
        Version4
    }
}
