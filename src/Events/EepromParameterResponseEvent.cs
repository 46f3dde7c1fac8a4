/*
 * Carries one EEPROM parameter read back: its short index, its value as an int and its name, all
 * set by the constructor.
 */
namespace Server.Events
{
    public class EepromParameterResponseEvent : BaseEventArgs
    {
        public short Parameter_index;
        public int Parameter_value;
        public string Parameter_name;

        public EepromParameterResponseEvent(short parameter_index, int parameter_value, string parameter_name)
        {
            Parameter_index = parameter_index;
            Parameter_value = parameter_value;
            Parameter_name = parameter_name;
        }
    }
}
