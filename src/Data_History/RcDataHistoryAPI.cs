namespace Server.Data_History
{
    /// <summary>
    /// History loader for RC robots. Not implemented yet: loads nothing (the base class's empty loaders).
    /// </summary>
    public class RcDataHistoryAPI : DataHistoryAPI
    {
        public RcDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
        }
    }
}
