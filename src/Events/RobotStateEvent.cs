/*
 * Event arguments with no data; receiving this type is itself the signal.
 */
namespace Server.Events
{
    public class RobotStateEvent : BaseEventArgs
    {        
        public RobotStateEvent()
        {
        }
    }
}
