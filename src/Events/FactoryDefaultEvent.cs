/*
 * Event arguments reporting a success flag and a message together with the FactoryDefaultType,
 * from RobotAPI, that they concern.
 */
using static Server.RobotAPI;

namespace Server.Events
{
    public class FactoryDefaultEvent : BaseEventArgs
    {
        public bool Success;
        public string Message;
        public FactoryDefaultType Factory_default_type;

        public FactoryDefaultEvent(bool success, string message, FactoryDefaultType factory_default_type)
        {
            Success = success;
            Message = message;
            Factory_default_type = factory_default_type;
        }
    }
}
