/*
 * Event arguments holding a dictionary from int keys to bool states, stored by reference as
 * passed.
 */
using System.Collections.Generic;

namespace Server.Events
{
    public class CalibrationStateEvent : BaseEventArgs
    {
        public Dictionary<int, bool> Calibrations_state;        
        
        public CalibrationStateEvent(Dictionary<int, bool> calibrations_state)
        {
            Calibrations_state = calibrations_state;
        }
    }
}
