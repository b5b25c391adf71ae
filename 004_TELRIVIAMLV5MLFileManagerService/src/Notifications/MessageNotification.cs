using System;

namespace TELRIVIA.MLV5.MLFileManagerService.Notifications
{
    /// <summary>
    /// A question shown in the logged-on user's session; Result holds the MessageResult name of the answer.
    /// </summary>
    public class MessageNotification : ToastNotification
    {
        private const int IDYES = 6;
        private const int IDNO = 7;

        private readonly MessageType _messageType;
        private readonly MessageLevel _messageLevel;

        public string Result { get; private set; } = MessageResult.Unknown.ToString();

        public MessageNotification(string title, string message, MessageType messageType, MessageLevel messageLevel)
            : base(title, message)
        {
            _messageType = messageType;
            _messageLevel = messageLevel;
        }

        /// <summary>
        /// Shows the question and waits for the user's answer.
        /// </summary>
        public new void Execute(out Exception exception)
        {
            exception = null;
            try
            {
                switch (Send((uint)_messageType | (uint)_messageLevel, true))
                {
                    case IDYES:
                        Result = MessageResult.Yes.ToString();
                        break;
                    case IDNO:
                        Result = MessageResult.No.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }
    }
}
