namespace TELRIVIA.MLV5.MLFileManagerService.Notifications
{
    /// <summary>
    /// The user's answer to a message (MessageNotification.Result holds its name).
    /// </summary>
    public enum MessageResult
    {
        Unknown,
        Yes,
        No
    }
}
