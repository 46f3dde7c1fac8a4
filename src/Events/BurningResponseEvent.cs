/*
 * Reports whether a burning operation succeeded, with an optional message that stays null unless
 * one is given.
 */
namespace Server.Events
{
    public class BurningResponseEvent : BaseEventArgs
    {
        public bool Success;
        public string Message;

        public BurningResponseEvent(bool success, string message = null)
        {
            Success = success;
            Message = message;
        }
    }
}
