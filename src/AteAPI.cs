namespace Server
{
    /// <summary>
    /// Client of the ATE test rig (garden simulator: perimeter wire, drive motors, LEDs). A RobotAPI: Manager reaches
    /// every test device through (Devices[i] as RobotAPI). The rig commands are still to be written: each answers false.
    /// </summary>
    public class AteAPI : RobotAPI
    {
        public enum GardenType
        {
        }

        public enum GardenLength
        {
        }

        public enum WireThickness
        {
            One_ohm,
        }

        public enum MotorDirection
        {
        }

        public AteAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Ate, GlobalVariables.RobotType.None, com_port)
        {
        }

        public bool Ate_config_garden(GardenType garden_type, GardenLength garden_length, WireThickness wire_thickness, bool open)
        {
            return false;
        }

        public bool Open_leds(int bit_map, bool state)
        {
            return false;
        }

        public bool capsize_garden(bool state)
        {
            return false;
        }

        public bool Get_ate_parameters()
        {
            return false;
        }
    }
}
