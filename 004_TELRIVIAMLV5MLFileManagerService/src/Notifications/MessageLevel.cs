namespace TELRIVIA.MLV5.MLFileManagerService.Notifications
{
    /// <summary>
    /// Icon of a message shown in the user's session (values are the Win32 message-box styles).
    /// </summary>
    public enum MessageLevel : uint
    {
        Question = 0x00000020
    }
}
