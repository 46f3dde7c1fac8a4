/*
 * Carries server-side state for the UI: the test type and software version lists, a message, and
 * fields for network, offline mode, downloading, file count, connection message and local database
 * backup.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class ServerPropertiesEvent : BaseEventArgs
    {
        public List<TestType> Tests_type_table;
        public List<SoftwareVerions> Software_version_table;
        public string Message;
        /// <summary>
        /// The bool? and int? fields use null for "not reported", so a receiver can tell an omitted
        /// value apart from false or zero. The last four constructor parameters default to null, so
        /// a caller names only what it sets.
        /// </summary>
        public bool? Network_connection;
        public bool? Work_offline;
        public bool? Is_downloading;
        public int? Files_count;
        public string Connection_message;
        public bool? Is_local_db_backup;

        public ServerPropertiesEvent(List<TestType> tests_type_table, List<SoftwareVerions> software_version_table, string message, bool? network_connection, bool? work_offline, bool? is_downloading = null, int? files_count = null, string connection_message = null, bool? is_local_db_backup = null)
        {
            Tests_type_table = tests_type_table;
            Software_version_table = software_version_table;
            Message = message;
            Network_connection = network_connection;
            Work_offline = work_offline;
            Is_downloading = is_downloading;
            Files_count = files_count;
            Connection_message = connection_message;
            Is_local_db_backup = is_local_db_backup;
        }
    }
}
