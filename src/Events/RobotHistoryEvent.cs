/*
 * Event arguments carrying a DataHistoryAPI instance and a validity flag, which defaults to true
 * when omitted.
 */
using Server.Data_History;

namespace Server.Events
{
    public class RobotHistoryEvent : BaseEventArgs
    {
        public DataHistoryAPI Data_history_api;
        public bool Valid_robot;

        public RobotHistoryEvent(DataHistoryAPI data_history_api, bool valid_robot = true)
        {
            Data_history_api = data_history_api;
            Valid_robot = valid_robot;
        }
    }
}
