/*
 * Carries one debug record: its raw text, the UI selection it belongs to, its time, whether it is
 * a text row, and a list of named, timestamped graph samples. The list is stored as the same
 * reference the sender passed.
 */
using System;
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class DebugEvent : BaseEventArgs
    {
        public string Debug_raw_data;
        public string Debug_ui_selection;
        public DateTime Date_time;
        public bool Is_text_row;
        public List<DebugGraphParameterType> Debug_graph_parameters;

        public DebugEvent(string debug_raw_data, string debug_ui_selection, DateTime date_time, bool is_text_row, List<DebugGraphParameterType> debug_graph_parameters)
        {
            Debug_raw_data = debug_raw_data;
            Debug_ui_selection = debug_ui_selection;
            Date_time = date_time;
            Is_text_row = is_text_row;
            Debug_graph_parameters = debug_graph_parameters;
        }
    }
}
