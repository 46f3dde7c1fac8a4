using System;
using System.Collections.Generic;
using System.Data;

namespace Server.Data_History
{
    /// <summary>
    /// A robot's work history (operations, stop / departure-disable / near-wire-end reasons, zone areas) for the
    /// history screen, read from SW_DATA_GENERAL through Manager.Database_api. The base class itself stands for a robot
    /// model without history (Robot_type None): Manager publishes it unfilled. The per-model loaders
    /// (RsDataHistoryAPI, RcDataHistoryAPI, RkDataHistoryAPI) set the model whose operations are read.
    /// </summary>
    public class DataHistoryAPI
    {
        /// <summary>One DataRow of [Robot Operations] per operation of this robot, oldest first.</summary>
        public List<object> History_parameters = new List<object>();

        /// <summary>Reason id -> description.</summary>
        public Dictionary<int, string> Departure_disable_reasons = new Dictionary<int, string>();
        public Dictionary<int, string> Near_wire_end_reasons = new Dictionary<int, string>();
        public Dictionary<int, string> Stop_reasons = new Dictionary<int, string>();

        /// <summary>The robot's zones: Zone Id, Zone Name, Zone Area.</summary>
        public DataTable Zones_area = new DataTable();

        protected string robot_serial_number;
        protected GlobalVariables.RobotType robot_type = GlobalVariables.RobotType.None;

        public DataHistoryAPI(string robot_serial_number)
        {
            this.robot_serial_number = robot_serial_number;
        }

        public virtual void Get_departure_disable_reasons()
        {
            Departure_disable_reasons = Get_reasons("Departure Disable Reasons", "departure disable reason");
        }

        public virtual void Get_near_wire_end_reasons()
        {
            Near_wire_end_reasons = Get_reasons("Edge Near Wire End Reasons", "edge near wire end reason");
        }

        public virtual void Get_stop_reasons()
        {
            Stop_reasons = Get_reasons("Stop Reasons", "stop reason");
        }

        public virtual void Get_zones_area()
        {
            Zones_area = Manager.Database_api.Send_query(
                "SELECT [Zone Id], [Zone Name], [Zone Area] FROM [SW_DATA_GENERAL].[dbo].[Robot Zones] WHERE [Robot Serial Number] = @serial ORDER BY [Zone Id]",
                new Dictionary<string, object> { { "@serial", robot_serial_number } });
        }

        public virtual void Get_robot_operations()
        {
            History_parameters = new List<object>();
            DataTable operations = Manager.Database_api.Send_query(
                "SELECT * FROM [SW_DATA_GENERAL].[dbo].[Robot Operations] WHERE [Robot Serial Number] = @serial AND [Robot Type] = @robot_type ORDER BY [Start Time]",
                new Dictionary<string, object> { { "@serial", robot_serial_number }, { "@robot_type", (int)robot_type } });
            foreach (DataRow row in operations.Rows)
                History_parameters.Add(row);
        }

        private Dictionary<int, string> Get_reasons(string table_name, string column_prefix)
        {
            var reasons = new Dictionary<int, string>();
            DataTable table = Manager.Database_api.Send_query(
                "SELECT [" + column_prefix + " id], [" + column_prefix + " description] FROM [SW_DATA_GENERAL].[dbo].[" + table_name + "]",
                new Dictionary<string, object>());
            foreach (DataRow row in table.Rows)
                if (row[0] != DBNull.Value)
                    reasons[(int)row[0]] = row[1].ToString();
            return reasons;
        }
    }
}
