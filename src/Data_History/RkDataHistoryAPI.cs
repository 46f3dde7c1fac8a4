namespace Server.Data_History
{
    /// <summary>
    /// History loader for RK robots: the base class's loaders, reading the operations of RK robots.
    /// </summary>
    public class RkDataHistoryAPI : DataHistoryAPI
    {
        public RkDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
            robot_type = GlobalVariables.RobotType.RK_robot;
        }
    }
}
