using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Bluetooth-LE link: the BLE service (a process of its own, started from the BLE folder's .bat) reaches the robot over
    /// Bluetooth and bridges it to the virtual serial port pair COM101/COM102; this link reads and writes COM101 as a ComPort.
    /// Scan, Connect and Disconnect ask the service over plain HTTP on this machine, answered in text lines. They run on the
    /// connection thread and the client's: a service that cannot be reached is logged and finds no device.
    /// </summary>
    public class BLE : ComPort
    {
        private const string BLE_SERVICE_URL = "http://localhost:8490/";
        private const int SCAN_TIME = 1000; // the service scans this long; it also paces the connection thread's scan loop
        private const int REQUEST_TIMEOUT = 3000;

        public BLE(AutoResetEvent incoming_auto_reset_event) : base(incoming_auto_reset_event)
        {
        }

        /// <summary>
        /// Scan, the names of the BLE devices in range.
        /// </summary>
        public List<string> Scan()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            try
            {
                return Service_request("Scan?time=" + SCAN_TIME, SCAN_TIME + REQUEST_TIMEOUT).Split('\n').Select(name => name.Trim()).Where(name => name != string.Empty).ToList();
            }
            catch (Exception e)
            {
                Manager.Add_line_to_log_file("BLE Scan", e.Message);
                if (stopwatch.ElapsedMilliseconds < SCAN_TIME)
                    Thread.Sleep(SCAN_TIME - (int)stopwatch.ElapsedMilliseconds);
                return new List<string>();
            }
        }

        /// <summary>
        /// Connect, the service connects to the device; the robot behind it then answers on COM101.
        /// </summary>
        public void Connect(string device_name)
        {
            try
            {
                Manager.Add_line_to_log_file("BLE Connect", device_name + ", " + Service_request("Connect?device=" + Uri.EscapeDataString(device_name), REQUEST_TIMEOUT));
            }
            catch (Exception e)
            {
                Manager.Add_line_to_log_file("BLE Connect", device_name + ", " + e.Message);
            }
        }

        public void Disconnect()
        {
            try
            {
                Manager.Add_line_to_log_file("BLE Disconnect", Service_request("Disconnect", REQUEST_TIMEOUT));
            }
            catch (Exception e)
            {
                Manager.Add_line_to_log_file("BLE Disconnect", e.Message);
            }
        }

        private static string Service_request(string command, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BLE_SERVICE_URL + command);
            request.Timeout = timeout;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
