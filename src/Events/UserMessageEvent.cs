/*
 * Carries a header and a message for the user, plus an image path that is null when not given.
 */
namespace Server.Events
{
    public class UserMessageEvent : BaseEventArgs
    {
        public string Header;
        public string Message;
        public string Image_path;

        public UserMessageEvent(string header, string message, string image_path = null)
        {
            Header = header;
            Message = message;
            Image_path = image_path;
        }
    }
}
