namespace Server.Data_History
{
    /// <summary>
    /// History loader for RK robots. Not implemented yet: loads nothing (the base class's empty loaders).
    /// </summary>
    public class RkDataHistoryAPI : DataHistoryAPI
    {
        public RkDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
        }
    }
}
