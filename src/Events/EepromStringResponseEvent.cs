/*
 * Carries EEPROM string results as a name-to-int dictionary, together with the API response
 * buffers and a success flag. The dictionary is stored by reference, so the sender and the handler
 * share the same instance.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class EepromStringResponseEvent : BaseEventArgs
    {
        public List<ResponseInfoType> Response_info;
        public Dictionary<string, int> Eeprom_string_dictionary;
        public bool Success;

        public EepromStringResponseEvent(List<ResponseInfoType> response_info, Dictionary<string, int> eeprom_string_dictionary, bool success)
        {
            Response_info = response_info;
            Eeprom_string_dictionary = eeprom_string_dictionary;
            Success = success;
        }
    }
}
