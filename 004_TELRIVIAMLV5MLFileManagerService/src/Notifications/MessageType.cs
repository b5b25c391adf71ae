namespace TELRIVIA.MLV5.MLFileManagerService.Notifications
{
    /// <summary>
    /// Buttons of a message shown in the user's session (values are the Win32 message-box styles).
    /// </summary>
    public enum MessageType : uint
    {
        YesNo = 0x00000004
    }
}
