namespace Server.Data_History
{
    /// <summary>
    /// History loader for RS robots: the base class's loaders, reading the operations of RS robots.
    /// </summary>
    public class RsDataHistoryAPI : DataHistoryAPI
    {
        public RsDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
            robot_type = GlobalVariables.RobotType.RS_robot;
        }
    }
}
