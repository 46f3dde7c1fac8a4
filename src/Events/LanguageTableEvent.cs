/*
 * Event arguments bundling several DataTables of translations and reasons, plus a list of
 * RobotoolsTranslateUserType entries. Every constructor parameter defaults to null, so a sender
 * fills only what it has and receivers must check each field for null.
 */
using System.Data;
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class LanguageTableEvent : BaseEventArgs
    {
        public DataTable Admin_table;
        public DataTable Language_table;
        public DataTable Stop_reasons;
        public DataTable Departure_disable_reasons;
        public DataTable Robot_messages;
        public DataTable Edge_end_reasons_table;
        public DataTable Edge_near_wire_end_reasons;
        public DataTable Operation_stop_states;
        public DataTable Operation_stop_event_types;
        

        public List<RobotoolsTranslateUserType> Robotools_translate_user;        

        /// <summary>
        /// Parameter order differs from field order: language_table comes before admin_table, and
        /// the third positional argument is the RobotoolsTranslateUserType list, not a DataTable,
        /// so positional calls must follow this signature.
        /// </summary>
        public LanguageTableEvent(DataTable language_table = null, DataTable admin_table = null,
            List<RobotoolsTranslateUserType> robotools_translate_user = null, DataTable stop_reasons = null,
            DataTable departure_disable_reasons = null, DataTable robot_messages = null, 
            DataTable edge_end_reasons_table = null, DataTable edge_near_wire_end_reasons = null,DataTable operation_stop_states = null,
            DataTable operation_stop_event_types = null)
        {
            Language_table = language_table;
            Admin_table = admin_table;
            Stop_reasons = stop_reasons;
            Departure_disable_reasons = departure_disable_reasons;
            Robotools_translate_user = robotools_translate_user;
            Robot_messages = robot_messages;
            Edge_end_reasons_table = edge_end_reasons_table;
            Edge_near_wire_end_reasons = edge_near_wire_end_reasons;
            Operation_stop_states = operation_stop_states;
            Operation_stop_event_types = operation_stop_event_types;
        }
    }
}
