namespace Server.Data_History
{
    /// <summary>
    /// History loader for RC robots: the base class's loaders, reading the operations of RC robots.
    /// </summary>
    public class RcDataHistoryAPI : DataHistoryAPI
    {
        public RcDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
            robot_type = GlobalVariables.RobotType.RC_robot;
        }
    }
}
