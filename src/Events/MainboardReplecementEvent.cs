/*
 * Carries a single text message about a mainboard replacement.
 */
namespace Server.Events
{
    public class MainboardReplecementEvent : BaseEventArgs
    {
        public string Message;

        public MainboardReplecementEvent(string message)
        {
            Message = message;
        }
    }
}
