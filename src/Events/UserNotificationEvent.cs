/*
 * Carries notification texts for the user. Every parameter is optional: the strings default to
 * empty rather than null, and Clear_all defaults to false, so a caller names only the parts it
 * sets.
 */
namespace Server.Events
{
    public class UserNotificationEvent : BaseEventArgs
    {
        public string User_notification;
        public string User_message;
        public string System_failure;
        public string Stop_reason;
        public bool Clear_all;
        public string Action;

        public UserNotificationEvent(string user_notification = "", string user_message = "", string system_failure = "", string stop_reason = "", bool clear_all = false, string action = "")
        {
            User_notification = user_notification;
            User_message = user_message;
            System_failure = system_failure;
            Stop_reason = stop_reason;
            Clear_all = clear_all;
            Action = action;
        }
    }
}
