using System.Collections.Generic;

namespace Server.API
{
    /// <summary>
    /// Client of the Priority ERP web service: robot data and mainboard updates.
    /// Not implemented yet: the service is not called; the update methods return an empty message (which the
    /// callers read as a failure) and the data query returns an empty list.
    /// </summary>
    public static class PriorityAPI
    {
        public enum PriorityUpadateParamsProcedure
        {
            Mainboard_replacement
        }

        public static string Update_priority_parameters(string serial_number, int robot_type, int mainboard_version, string mainboard_serial_number,
            PriorityUpadateParamsProcedure procedure)
        {
            return string.Empty;
        }

        public static string Update_priority_mainboard_version(string robot_serial_number, int robot_type, string mainboard_serial_number, int mainboard_version)
        {
            return string.Empty;
        }

        /// <summary>
        /// The robot's ERP record as "Key=Value" entries (entry 1 holds "ErrorMsg=...", entry 19 "Platform=...").
        /// </summary>
        public static List<string> Get_all_robot_data_from_priority(string robot_serial_number, int timeout = 0)
        {
            return new List<string>();
        }
    }
}
