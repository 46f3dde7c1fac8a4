namespace Server
{
    /// <summary>
    /// Client of a lab multimeter. A RobotAPI: Manager reaches every test device through (Devices[i] as RobotAPI).
    /// </summary>
    public class MultimeterAPI : RobotAPI
    {
        public MultimeterAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Mulitimeter, GlobalVariables.RobotType.None, com_port)
        {
        }
    }
}
