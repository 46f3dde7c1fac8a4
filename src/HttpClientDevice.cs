using System.Threading;

namespace Server
{
    /// <summary>
    /// Remote-access link relayed through an HTTP server. The relay itself is still to be written: the link
    /// never opens (Open/Is_open answer false), so Manager.Remote_access reports the session as failed.
    /// </summary>
    public class HttpClientDevice : CommunicationType
    {
        public HttpClientDevice(AutoResetEvent incoming_auto_reset_event) : base(incoming_auto_reset_event)
        {
        }

        public int Get_http_server_type()
        {
            return 0;
        }

        public int Get_Session_id()
        {
            return 0;
        }

        /// <summary>
        /// Set_client_setting, -1 keeps a setting.
        /// </summary>
        public void Set_client_setting(int http_server_type, int robot_get_configuration_wait_time, int pull_data_interval)
        {
            if (robot_get_configuration_wait_time != -1)
                Robot_get_configuration_wait_time = robot_get_configuration_wait_time;
        }
    }
}
