namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates mode of data protection for crypt function
    /// </summary>
    public enum EnumDataProtectionLock
    {
        /// <summary>
        /// Mask
        /// </summary>
        [DisplayString(ResourceKey="EnumDataProtectionLock.Mask")]
        Mask,
        /// <summary>
        /// Password Lock
        /// </summary>
        [DisplayString(ResourceKey="EnumDataProtectionLock.PasswordLock")]
        PasswordLock,
        /// <summary>
        /// Permanent Lock
        /// </summary>
        [DisplayString(ResourceKey="EnumDataProtectionLock.PermanentLock")]
        PermanentLock
    }
}
