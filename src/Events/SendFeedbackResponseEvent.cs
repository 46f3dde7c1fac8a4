/*
 * Event arguments carrying a success flag and a message, copied as given.
 */
namespace Server.Events
{
    public class SendFeedbackResponseEvent : BaseEventArgs
    {
        public bool Success;
        public string Message;
        
        public SendFeedbackResponseEvent(bool success, string message)
        {
            Success = success;
            Message = message;
        }
    }
}
