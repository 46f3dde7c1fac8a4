namespace Server.Data_History
{
    /// <summary>
    /// History loader for RS robots. Not implemented yet: loads nothing (the base class's empty loaders).
    /// </summary>
    public class RsDataHistoryAPI : DataHistoryAPI
    {
        public RsDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
        }
    }
}
