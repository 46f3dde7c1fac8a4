/*
 * Event arguments pairing a RobotType with an integer configuration value, both copied as given.
 */
using static Server.GlobalVariables;

namespace Server.Events
{
    public class RobotConfigurationEvent : BaseEventArgs
    {
        public RobotType Robot_type;
        public int Robot_configuration;
        
        public RobotConfigurationEvent(RobotType robot_type, int robot_configuration)
        {
            Robot_type = robot_type;
            Robot_configuration = robot_configuration;
        }
    }
}
