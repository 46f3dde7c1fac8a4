/*
 * Carries one node of the test-progress tree together with its loop index and four flags: Flag_3,
 * whether the node shows under tests, whether it shows under calibrations, and Command_end. All
 * are given to the constructor.
 */
using static Server.GlobalVariables;

namespace Server.Events
{
    public class UpdateTestTreeEvent : BaseEventArgs
    {
        public TestTreeType Tree_item;
        public int Loop_index;
        public bool Flag_3;
        public bool Show_in_tests;
        public bool Show_in_calibrations;
        public bool Command_end;

        public UpdateTestTreeEvent(TestTreeType tree_item, int loop_index, bool flag_3, bool show_in_tests, bool show_in_calibrations, bool command_end)
        {
            Tree_item = tree_item;
            Loop_index = loop_index;
            Flag_3 = flag_3;
            Show_in_tests = show_in_tests;
            Show_in_calibrations = show_in_calibrations;
            Command_end = command_end;
        }
    }
}
