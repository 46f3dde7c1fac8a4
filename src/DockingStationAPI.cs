namespace Server
{
    /// <summary>
    /// Client of the docking (charging) station. A RobotAPI: Manager reaches every test device through
    /// (Devices[i] as RobotAPI). The station commands are still to be written: each answers false.
    /// </summary>
    public class DockingStationAPI : RobotAPI
    {
        public enum WireSignalType
        {
        }

        public DockingStationAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Docking_station, GlobalVariables.RobotType.None, com_port)
        {
        }

        public bool Get_docking_station_parameters()
        {
            return false;
        }

        public bool Set_signal_type(WireSignalType wire_signal)
        {
            return false;
        }
    }
}
