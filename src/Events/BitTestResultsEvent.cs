/*
 * Carries one BIT test outcome. The constructor sets the error texts, the warning texts and the
 * pass flag. The test name and the parallel input and output name and value lists start null and
 * are assigned by the caller afterwards.
 */
using System.Collections.Generic;

namespace Server.Events
{
    public class BitTestResultsEvent : BaseEventArgs
    {
        public List<string> Errors_messages;
        public List<string> Warnings_messages;
        public bool Test_pass;
        public List<string> Output_names;
        public List<string> Output_values;
        public List<string> Input_names;
        public List<string> Input_values;
        public string Test_name;

        public BitTestResultsEvent(List<string> errors_messages, List<string> warnings_messages, bool test_pass)
        {
            Errors_messages = errors_messages;
            Warnings_messages = warnings_messages;
            Test_pass = test_pass;
        }
    }
}
