/*
 * Carries a batch of EEPROM parameter values together with the API response buffers
 * (ResponseInfoType). Three flags come with them: whether all robot settings have been received,
 * whether the robot is connected, and whether the operation is still in progress.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class EepromParametersResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public List<APIEepromParameterType> Eeprom_param_values;
        public bool Received_all_robot_settings;
        public bool Is_connected;
        public bool In_progress;

        public EepromParametersResponseEvent(List<ResponseInfoType> response_info, List<APIEepromParameterType> eeprom_param_values, bool received_all_robot_settings, bool is_connected, bool in_progress)
        {
            Response_info = response_info;
            Eeprom_param_values = eeprom_param_values;
            Received_all_robot_settings = received_all_robot_settings;
            Is_connected = is_connected;
            In_progress = in_progress;
        }
    }
}
