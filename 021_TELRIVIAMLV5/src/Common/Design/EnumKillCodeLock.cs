namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicates mode of destruction lock for RFID tag
    /// </summary>
    public enum EnumKillCodeLock
    {
        /// <summary>
        /// Password Lock
        /// </summary>
        [DisplayString(ResourceKey="EnumKillCodeLock.PasswordLock")]
        PasswordLock,
        /// <summary>
        /// Permanent Lock
        /// </summary>
        [DisplayString(ResourceKey="EnumKillCodeLock.PermanentLock")]
        PermanentLock
    }
}
