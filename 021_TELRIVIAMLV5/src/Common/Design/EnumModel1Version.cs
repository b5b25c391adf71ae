namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the Sysmbol size of QRCode
    /// </summary>
    public enum EnumModel1Version
    {
        /// <summary>
        /// Auto
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Auto")]
        Auto,
        /// <summary>
        /// Version1
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version1")]
        Version1,
        /// <summary>
        /// Version2
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version2")]
        Version2,
        /// <summary>
        /// Version3
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version3")]
        Version3,
        /// <summary>
        /// Version4
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version4")]
        Version4,
        /// <summary>
        /// Version5
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version5")]
        Version5,
        /// <summary>
        /// Version6
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version6")]
        Version6,
        /// <summary>
        /// Version7
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version7")]
        Version7,
        /// <summary>
        /// Version8
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version8")]
        Version8,
        /// <summary>
        /// Version9
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version9")]
        Version9,
        /// <summary>
        /// Version10
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version10")]
        Version10,
        /// <summary>
        /// Version11
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version11")]
        Version11,
        /// <summary>
        /// Version12
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version12")]
        Version12,
        /// <summary>
        /// Version13
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version13")]
        Version13,
        /// <summary>
        /// Version14
        /// </summary>
        [DisplayString(ResourceKey="EnumVersion.Version14")]
        Version14
    }
}
