using System.Collections.Generic;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Bluetooth-LE link: a local helper process bridges the robot to the virtual serial port COM101, which this
    /// link reads and writes as a ComPort. Scan/Connect/Disconnect (talking to the helper) are still to be written.
    /// </summary>
    public class BLE : ComPort
    {
        public BLE(AutoResetEvent incoming_auto_reset_event) : base(incoming_auto_reset_event)
        {
        }

        public List<string> Scan()
        {
            return new List<string>();
        }

        public void Connect(string device_name)
        {
        }

        public void Disconnect()
        {
        }
    }
}
