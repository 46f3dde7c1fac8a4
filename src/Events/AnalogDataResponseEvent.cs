/*
 * Event payload that pairs a list of response entries with an analog name-to-index table; both are
 * kept as the references passed in.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class AnalogDataResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Analog_data_dictionary;

        public AnalogDataResponseEvent(List<ResponseInfoType> response_info, Dictionary<string, int> analog_data_dictionary)
        {
            Response_info = response_info;
            Analog_data_dictionary = analog_data_dictionary;
        }
    }
}
