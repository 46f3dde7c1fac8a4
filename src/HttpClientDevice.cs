using System;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Remote-access link relayed through an HTTP server: the robot is connected to the relay, which keeps a session
    /// for a robot serial and a station. Open creates the session (or resumes the one whose id is given), frames written
    /// are sent to the relay, and the bytes the relay holds for the session are pulled every pull data interval into the
    /// cyclic buffer. Every request is signed by HttpAPI.Get_command_ross; the relay answers "OK ..." or "ERROR ...".
    /// The session and the client settings belong to the program, not to one link: RobotAPI makes a new link on every
    /// Set_Connection_Type (Set_robot_type), and the new link's Open resumes the session and takes it over.
    /// </summary>
    public class HttpClientDevice : CommunicationType
    {
        private const string RELAY_SERVER_URL = "http://remote-access.example:8480/Relay/";
        private const int RELAY_REQUEST_TIMEOUT = 3000;

        private static int Http_server_type = 0;
        private static int Pull_data_interval = 50;
        private static string Robot_serial;
        private static string Station_name;
        private static int Session_id;
        private static HttpClientDevice Session_holder;
        private volatile bool Session_open;
        private Thread Pull_data_thread;

        public HttpClientDevice(AutoResetEvent incoming_auto_reset_event) : base(incoming_auto_reset_event)
        {
            HttpClientDevice holder = Session_holder;
            if (holder != null && holder.Session_open)
            {
                // this link replaces the one holding the session: that one stops pulling, and this one goes on from its
                // buffer and write index (the reader keeps its read index); the session is resumed when this link opens
                holder.Session_open = false;
                holder.Pull_data_thread.Join(RELAY_REQUEST_TIMEOUT + Pull_data_interval);
                Array.Copy(holder.Incomming_buffer, Incomming_buffer, Incomming_buffer.Length);
                Receive_buffer_cyclic_index = holder.Receive_buffer_cyclic_index;
            }
        }

        public int Get_http_server_type()
        {
            return Http_server_type;
        }

        public int Get_Session_id()
        {
            return Session_id;
        }

        /// <summary>
        /// Set_client_setting, -1 keeps a setting.
        /// </summary>
        public void Set_client_setting(int http_server_type, int robot_get_configuration_wait_time, int pull_data_interval)
        {
            if (http_server_type != -1)
                Http_server_type = http_server_type;
            if (robot_get_configuration_wait_time != -1)
                Robot_get_configuration_wait_time = robot_get_configuration_wait_time;
            if (pull_data_interval != -1)
                Pull_data_interval = pull_data_interval;
        }

        /// <summary>
        /// Robot serial, station and the session to resume (0 for a new one).
        /// </summary>
        public override bool Update_port_parameters(string robot_serial, string station_name, int session_id, bool remote)
        {
            Robot_serial = robot_serial;
            Station_name = station_name;
            Session_id = session_id;
            return true;
        }

        /// <summary>
        /// Opens (or resumes) the session with the relay and starts pulling; throws with the relay's answer when it refuses.
        /// </summary>
        public override bool Open()
        {
            if (string.IsNullOrEmpty(Robot_serial) || string.IsNullOrEmpty(Station_name))
                throw new InvalidOperationException("No robot serial or station name for the remote access session");
            string answer = Relay_request("Open", "Serial=" + Uri.EscapeDataString(Robot_serial) + "&Station=" + Uri.EscapeDataString(Station_name) + "&Session=" + Session_id);
            if (!answer.StartsWith("OK "))
                throw new Exception(answer);
            Session_id = int.Parse(answer.Substring(3).Trim());
            if (Session_holder != null && Session_holder != this)
                Session_holder.Session_open = false; // the link before stops pulling: the session is this link's now
            Session_holder = this;
            Pull_data_thread = new Thread(Pull_data_handler) { IsBackground = true, Name = "Remote access pull" };
            Session_open = true;
            Pull_data_thread.Start();
            return true;
        }

        public override bool Close(string caller_name = null)
        {
            if (Session_open)
            {
                Session_open = false;
                Relay_request("Close", "Session=" + Session_id);
            }
            return true;
        }

        public override bool Is_open()
        {
            return Session_open;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!Session_open)
                return;
            string answer = Relay_request("Send", "Session=" + Session_id + "&Data=" + BitConverter.ToString(buffer, offset, count).Replace("-", ""));
            if (answer.StartsWith("ERROR"))
                Session_open = false;
        }

        /// <summary>
        /// Pull_data_handler, moves the bytes the relay holds for the session into the cyclic buffer until the session ends.
        /// </summary>
        private void Pull_data_handler()
        {
            while (Session_open && Pull_data_thread == Thread.CurrentThread)
            {
                string answer = Relay_request("Receive", "Session=" + Session_id);
                if (answer.StartsWith("OK"))
                {
                    string hex = answer.Substring(2).Trim();
                    byte[] data = new byte[hex.Length / 2];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
                    if (data.Length > 0)
                        Add_incoming_bytes(data, data.Length);
                }
                else if (answer.StartsWith("ERROR")) // the relay ended the session or cannot be reached
                    Session_open = false;
                Thread.Sleep(Pull_data_interval);
            }
        }

        private string Relay_request(string call, string data)
        {
            return HttpAPI.Get_command_ross(RELAY_SERVER_URL + call, data, RELAY_REQUEST_TIMEOUT);
        }
    }
}
