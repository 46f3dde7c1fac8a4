/*
 * Carries what to show the user for a test step: the test, a message, an image path and the two
 * dialog button labels. Flag_6 and Flag_7 are plain booleans passed through from the constructor
 * unchanged.
 */
using static Server.GlobalVariables;

namespace Server.Events
{
    public class TestResultEvent : BaseEventArgs
    {
        public TestType Test;
        public string Message;
        public string Image_path;
        public DialogsUserButton Ok_button_text;
        public DialogsUserButton Cancel_button_text;
        public bool Flag_6;
        public bool Flag_7;

        public TestResultEvent(TestType test, string message, string image_path, DialogsUserButton ok_button_text, DialogsUserButton cancel_button_text, bool flag_6, bool flag_7)
        {
            Test = test;
            Message = message;
            Image_path = image_path;
            Ok_button_text = ok_button_text;
            Cancel_button_text = cancel_button_text;
            Flag_6 = flag_6;
            Flag_7 = flag_7;
        }
    }
}
