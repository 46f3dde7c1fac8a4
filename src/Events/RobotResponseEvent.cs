/*
 * A robot response event that carries no data of its own beyond its base type.
 */
namespace Server.Events
{
    public class RobotResponseEvent : BaseEventArgs
    {
        public RobotResponseEvent()
        {
        }
    }
}
