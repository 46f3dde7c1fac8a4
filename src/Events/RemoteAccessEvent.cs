/*
 * Reports the state of a remote access session: connection state, station name, session id and
 * robot serial number. The progress fields default to not in progress, no message, and zero for
 * both maximum and value. A caller that reports only the connection therefore passes four
 * arguments.
 */
namespace Server.Events
{
    public class RemoteAccessEvent : BaseEventArgs
    {
        public bool Is_connected;
        public string Station_name;
        public int Session_id;
        public string Robot_serial_number;
        public bool In_progress;
        public string Progress_message;
        public int Progress_maximum;
        public int Progress_value;

        public RemoteAccessEvent(bool is_connected, string station_name, int session_id, string robot_serial_number, bool in_progress = false, string progress_message = null, int progress_maximum = 0, int progress_value = 0)
        {
            Is_connected = is_connected;
            Station_name = station_name;
            Session_id = session_id;
            Robot_serial_number = robot_serial_number;
            In_progress = in_progress;
            Progress_message = progress_message;
            Progress_maximum = progress_maximum;
            Progress_value = progress_value;
        }
    }
}
