/*
 * Carries telemetry values as a name-to-int dictionary together with the API response buffers.
 * Both are stored as the references the sender passed.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class TelemetryResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Telemetry_data_dictionary;

        public TelemetryResponseEvent(List<ResponseInfoType> response_info, Dictionary<string, int> telemetry_data_dictionary)
        {
            Response_info = response_info;
            Telemetry_data_dictionary = telemetry_data_dictionary;
        }
    }
}
