/*
 * Event arguments pairing a DeviceType with a list of ResponseInfoType entries; the constructor
 * takes the list first and the device type second.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class DeviceResponseEvent : BaseEventArgs
    {
        public DeviceType Device_type;
        public List<ResponseInfoType> Response_info;

        public DeviceResponseEvent(List<ResponseInfoType> response_info, DeviceType device_type)
        {
            Device_type = device_type;
            Response_info = response_info;
        }
    }
}
