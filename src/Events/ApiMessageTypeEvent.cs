/*
 * Event arguments carrying a two-key dictionary that maps a DeviceType and RobotType pair to a
 * list of ApiMessageCommandType values; the dictionary reference is stored as given.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class ApiMessageTypeEvent : BaseEventArgs
    {
        public TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> Api_messages;
        
        public ApiMessageTypeEvent(TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> api_messages)
        {
            Api_messages = api_messages;
        }
    }
}
