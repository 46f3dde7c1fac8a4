/*
 * Event arguments carrying seven independent boolean switches for the debug window display, the
 * Excel file, automatic debug start and robot sleep mode. The constructor takes them positionally
 * in field order. Because every parameter is a bool, two swapped arguments still compile and set
 * the wrong switch, so positional calls must follow the signature exactly.
 */
namespace Server.Events
{
    public class DebugWindowConfigurationEvent : BaseEventArgs
    {
        public bool Debug_window_show_params;
        public bool Debug_window_show_raw_data;
        public bool Debug_window_show_selection;
        public bool Debug_window_show_graph;
        public bool Enable_excel_file;
        public bool Debug_auto_start_enable;
        public bool Robot_sleep_mode_enable;

        public DebugWindowConfigurationEvent(bool debug_window_show_params, bool debug_window_show_raw_data, bool debug_window_show_selection, bool debug_window_show_graph,
            bool enable_excel_file, bool debug_auto_start_enable, bool robot_sleep_mode_enable)
        {
            Debug_window_show_params = debug_window_show_params;
            Debug_window_show_raw_data = debug_window_show_raw_data;
            Debug_window_show_selection = debug_window_show_selection;
            Debug_window_show_graph = debug_window_show_graph;
            Enable_excel_file = enable_excel_file;
            Debug_auto_start_enable = debug_auto_start_enable;
            Robot_sleep_mode_enable = robot_sleep_mode_enable;
        }
    }
}
