/*
 * Carries server settings for the UI. Every constructor parameter is optional and defaults to
 * null, so one event can carry just a version table, a version list, a connection type or a list
 * of BLE device names.
 */
using System.Collections.Generic;
using System.Data;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class ServerSettingEvent : BaseEventArgs
    {
        public DataTable Software_version_data_table;
        public List<SoftwareVerions> Software_version_list;
        public ConnectionType? Connection_type;
        public List<string> Ble_devices;
        /// <summary>
        /// Has no constructor parameter, so it stays null unless a caller assigns it after
        /// construction.
        /// </summary>
        public List<string> Server_com_ports;

        public ServerSettingEvent(DataTable software_version_data_table = null, List<SoftwareVerions> software_version_list = null, ConnectionType? connection_type = null, List<string> ble_devices = null)
        {
            Software_version_data_table = software_version_data_table;
            Software_version_list = software_version_list;
            Connection_type = connection_type;
            Ble_devices = ble_devices;
        }
    }
}
