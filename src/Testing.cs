/*
 * Runs scripted diagnostic tests against a device and reports each step through events published
 * on Manager. Start_test looks up a test definition and picks its first command, then runs a loop
 * on a pool thread that performs the command, samples and grades its results, publishes test-tree
 * rows and picks the next command from the pass or fail branch. All state is held in static fields
 * (current test, loop index, acknowledgement flag, cancel flag, last dialog button, BIT results),
 * so only one run is tracked at a time. Outside code steers a run through User_response_ready,
 * Bit_result_handler and Diagnostic_bit_result_handler, which clear the Manager wait flags that
 * the polling loops here spin on. Set_Device_under_test must run before Start_bit_test, which
 * calls through the stored robot API.
 */
using Server.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Server.GlobalVariables;
using System.Diagnostics;


namespace Server
{
    public static class Testing
    {


        /// <summary>
        /// Assigned only by Set_Device_under_test and used only by the Start_bit_test overloads;
        /// until it is set, those overloads throw NullReferenceException.
        /// </summary>
        static RobotAPI Robot_api;
        /// <summary>
        /// Compared against the numeric Pass_next_command to mark a terminal pass; the string
        /// Fail_next_command is compared against the literal "-1" instead.
        /// </summary>
        public const int TEST_END_SIGN = -1;
        /// <summary>
        /// Starts as an empty TestType so that Start_test can set its state before any lookup;
        /// swapped to the child definition while a sub-test runs and restored afterwards.
        /// </summary>
        private static TestType Current_test = new TestType();
        /// <summary>
        /// The top-level test of the run, captured after the lookup; Update_test_tree takes
        /// Show_in_tests from it, so rows from sub-tests follow the parent's flag.
        /// </summary>
        private static TestType First_diagnostic_test;
        /// <summary>
        /// Set by User_response_ready when Cancel is pressed on a command that allows stopping;
        /// polled by both wait loops and the resampling loop, and cleared by Start_test and at the
        /// end of a canceled finish.
        /// </summary>
        public static bool Test_canceled = false;
        /// <summary>
        /// Written by the BIT result handlers and by a BIT timeout; read by Analyze_command_results
        /// to grade a Bit command.
        /// </summary>
        public static bool Bit_test_pass = false;
        /// <summary>
        /// The last dialog button reported by User_response_ready; it becomes the result value of
        /// User_message and User_question commands.
        /// </summary>
        private static DialogsUserButton User_selected_button;
        public static string System_failure = "";
        /// <summary>
        /// Chooses which rows of Bit_error_messages_table apply when error bits are turned into
        /// messages; set when a Bit command is sent and again when a BIT result arrives.
        /// </summary>
        private static int Current_bit_test_id = 0;
        /// <summary>
        /// Values saved by Save_configuration_parameter commands, keyed by the command's Parameters
        /// string; a later save under the same key overwrites the earlier one, and Start_test
        /// replaces the whole dictionary.
        /// </summary>
        private static Dictionary<string, Object> Configuration_parameters = new Dictionary<string, Object>();
        /// <summary>
        /// One-based pass number of a looped test; commands are matched only when their Loop_id
        /// equals it, and it grows on Finish_Success until Required_loops is reached.
        /// </summary>
        private static Int32 Loop_index = 1;
        /// <summary>
        /// Restarted by each Start_test call.
        /// </summary>
        private static Stopwatch Test_time = new Stopwatch();
        /// <summary>
        /// Restarted before each command is performed and resumed, not restarted, for each result,
        /// so a result's response time also includes the time taken by the earlier results of the
        /// same command.
        /// </summary>
        private static Stopwatch Response_time_stopwatch = new Stopwatch();

        /// <summary>
        /// True once the last send was acknowledged; it ends the retry loop, and when it is false
        /// at sampling time the result is set to null, which grades the command as Fail.
        /// </summary>
        private static bool Get_response = false;
        /// <summary>
        /// True only while a nested sub-test runs; Send_test_message_event reads it to present the
        /// sub-test as in progress.
        /// </summary>
        private static bool Is_sub_test = false;


        /// <summary>
        /// The BIT message lists are GlobalVariables members reached through the static import;
        /// they start empty so that handlers can Add to them before any test has run.
        /// </summary>
        static Testing()
        {
            Bit_errors_messages = new List<string>();
            Bit_warnings_messages = new List<string>();
        }

   

        /// <summary>
        /// Only DeviceType.Robot is handled, and any other type leaves the stored API unchanged;
        /// the cast throws InvalidCastException when the object is not a RobotAPI.
        /// </summary>
        public static void Set_Device_under_test(DeviceTypeAPI tested_robot, GlobalVariables.DeviceType deviceType)
        {
            switch (deviceType)
            {
                case (DeviceType.Robot):
                    Robot_api = (RobotAPI)tested_robot;
                    break;
            }

        }

        /// <summary>
        /// Returns the command of the given loop whose Command_id equals the smallest id found
        /// across all loops of the current test.
        /// </summary>
        public static GlobalVariables.TestCommandType Find_first_command(int loop_id)
        {
            // The minimum is taken over every command, not just those of loop_id. With ids 1 to 4
            // on loop 1 and ids 5 to 8 on loop 2, loop 2 finds no match, FindIndex gives -1 and
            // the indexer throws ArgumentOutOfRangeException.
            var index = Current_test.Test_commands.FindIndex(command => command.Command_id == Current_test.Test_commands.Min(id => id.Command_id) && command.Loop_id == loop_id);
            return Current_test.Test_commands[index];
        }

        /// <summary>
        /// Resets the run state, makes the requested test current, clears the first command's
        /// results and then awaits the command loop on a pool thread, returning the state the test
        /// finished in.
        /// </summary>
        public async static Task<GlobalVariables.TestState> Start_test(int test_id)
        {
            Loop_index = 1;

            Test_time = new Stopwatch();
            Test_time.Start();
            // Setting Canceled makes a loop still running on the same Current_test object fail its
            // while check. The 150 ms Thread.Sleep blocks the calling thread, because no await has
            // happened yet.
            Current_test.Test_state = GlobalVariables.TestState.Canceled;
            System.Threading.Thread.Sleep(150);
            Current_test.Test_state = GlobalVariables.TestState.InProgress;
            Test_canceled = false;
            System_failure = string.Empty;
            // A fresh dictionary keeps values saved by an earlier test from being read back by
            // this one.
            Configuration_parameters = new Dictionary<string, object>();        

            TestType test = Tests_type_table.Find(Test => Test.Test_id == test_id);
            if (test == null) return GlobalVariables.TestState.Unknown;   // no such test: the last one stays current
            Current_test = test;
            Current_test.Current_command = Find_first_command(Loop_index);

            // Only the first command's results have their values and times cleared here.
            for (int i = 0; i < Current_test.Current_command.Test_Results.Count; ++i)
            {
                Current_test.Current_command.Test_Results[i].Result_values = "";
                Current_test.Current_command.Test_Results[i].Response_time = "";
            }

            Current_test.Test_state = GlobalVariables.TestState.InProgress;
            // Captured after the lookup and before the loop starts, so sub-tests that later
            // replace Current_test do not change it.
            First_diagnostic_test = Current_test;
            
            // Task.Run moves the loop onto the thread pool; the returned task completes with the
            // state the loop left when it exited.
            return await Task.Run(() => Start_test());




        }

        /// <summary>
        /// Runs commands one after another while the current test stays InProgress; it is also
        /// called recursively for sub-tests, and it ends when Finish_diagnostic_test sets a final
        /// state. Any exception is reported and turned into Unknown.
        /// </summary>
        private async static Task<GlobalVariables.TestState> Start_test()
        {
            try
            {
                while (Current_test.Test_state == GlobalVariables.TestState.InProgress)
                {
                    Current_test.Current_command.Command_state = TestState.InProgress;

                    // Publishes the command as in progress before anything is sent, so its row
                    // appears while the command is still running.
                    Update_test_tree(Current_test.Current_command, false);

                    // Cleared before each perform; the send branches set it again, and
                    // Get_command_results relies on it being current for this command.
                    Get_response = false;

                    // Read before the perform because handle_diagnostic_find_next_command replaces
                    // Current_command; the delay used belongs to the command that just ran.
                    int command_sleep = Current_test.Current_command.Delay;

                    // Restarted so that response times count from the start of the perform,
                    // including retries and any user dialog.
                    Response_time_stopwatch.Restart();

                    await Test_command_performe(Current_test.Current_command);

                    await Get_command_results(Current_test.Current_command);
                    
                    // Sets Command_state to Pass, Fail, Finish_Success or Finish_Fail, and the
                    // next step branches on that state.
                    Analyze_command_results(Current_test.Current_command);

                    Update_test_tree(Current_test.Current_command, true);

                    // Either points Current_command at the next command or ends the test through
                    // Finish_diagnostic_test. If no next command matches, Current_command becomes
                    // null and the next pass throws, which the catch turns into Unknown.
                    await handle_diagnostic_find_next_command(Current_test.Current_command);
                    await Task.Delay(command_sleep);
                }
                return Current_test.Test_state;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Start_test");
                return GlobalVariables.TestState.Unknown;
            }
        }


        /// <summary>
        /// Shows the command's user message when asked to, then sends the command until it is
        /// acknowledged or the retries run out, and marks the test canceled if cancel was pressed
        /// meanwhile. Exceptions inside are swallowed, leaving Get_response as it was.
        /// </summary>
        private async static  Task Test_command_performe(TestCommandType command, bool show_user_message = true)
        { 
            // The do-while sends first and then tests --retries > 0, so Max_communication_retry 3
            // allows three sends, and 1, 0 or a negative value allows exactly one.
            int retries = command.Max_communication_retry;
            try
            {

                if (show_user_message)
                {
                    // Waits for the user's button when a message or image is shown, because the
                    // command's buttons are passed on and the waiting starts whenever either is
                    // not None.
                    await Send_test_message_event(command.User_message, command.Image_path, command.Ok_button_text, command.Cancel_button_text);
                }
                
                do
                {
                        switch (command.Command_function)
                        {
                            // Marks the command acknowledged, runs its internal command, then
                            // swaps Current_test to the child test and runs the loop recursively
                            // on this thread. The child's final state is stored in
                            // Internal_test_result and the parent is restored.
                            case CommandFunctions.Sub_test:
                                Get_response = true;
                                Is_sub_test = true;
                                await Check_for_internal_command(command);
                                TestType parent_test = Current_test;
                                TestType sub_test =       Tests_type_table.Find(Test => Test.Test_id == command.Internal_test_id);
                                Current_test = sub_test;
                                Current_test.Current_command = Find_first_command(1);
                                Current_test.Test_state = GlobalVariables.TestState.InProgress;
                                // The nested loop returns only after the child reaches a final
                                // state; Finish_diagnostic_test then shows the child's end message
                                // before control comes back here.
                                TestState state = await Start_test();
                                command.Internal_test_result = state;
                                Is_sub_test = false;
                                Current_test = parent_test;
                                

                                break;
                            case CommandFunctions.User_message:
                            // The dialog was already shown above and the user's answer is in
                            // User_selected_button, so there is nothing to send; these commands
                            // count as acknowledged.
                            case CommandFunctions.User_question:
                                Get_response = true;
                                await Check_for_internal_command(command);
                                break;
                            case CommandFunctions.Api:
                                // The API message id is resolved to a name for the device type,
                                // and that name chooses how parameters are built and which Manager
                                // send is used.
                                switch (Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type))
                                {

                                    case ("Telemetry"):
                                        await Check_for_internal_command(command);
                                        // The boolean returned by the send becomes the
                                        // acknowledgement that the retry loop tests.
                                        Get_response = Manager.Telemetry_send(command.Device_type, false);
                                        break;
                                    case ("Miscellaneous"):
                                        List<byte> parameters = null;
                                        // Parameters is parsed into ranges; for each entry of
                                        // range1 the value at the same position in range2 becomes
                                        // one byte. The cast drops high bits, so 300 is sent as
                                        // 44.
                                        List<DBComplexStringParse> Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            parameters = new List<byte>();
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    parameters.Add((byte)range.range2[i]);
                                                }
                                            }
                                        }
                                        await Check_for_internal_command(command);
                                        // parameters stays null when the Parameters string yields
                                        // no ranges.
                                        Get_response = Manager.Miscellaneous_send(command.Device_type, command.Api_message_type, parameters);

                                        break;
                                    case ("Factory_default"):
                                        parameters = new List<byte>();
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    parameters.Add((byte)range.range2[i]);
                                                }
                                            }
                                        }
                                        await Check_for_internal_command(command);
                                        // Only the first parsed byte is sent; with no parameters
                                        // the [0] access throws ArgumentOutOfRangeException, which
                                        // the catch below swallows.
                                        Get_response = Manager.Factory_defualt(command.Device_type, parameters[0]);
                                        break;
                                    case ("Eeprom_param_set"): 
                                        parameters = new List<byte>();
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    parameters.Add((byte)range.range2[i]);
                                                }
                                            }
                                        }
                                        await Check_for_internal_command(command);
                                        // The id comes from bytes 0 and 1, and the value from
                                        // bytes 2 and 3 through the same 16-bit converter, so at
                                        // least four parameter bytes are needed.
                                        Int32 parameter_id = GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 0);
                                        UInt32 parameter_value = GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 2);
                                        Get_response = Manager.Eeprom_param_set(command.Device_type, parameter_id, parameter_value);
                                        break;
                                    case ("Eeprom_param_get"):
                                    case ("Eeprom_param_get_default"):
                                        // Get and get-default send null parameters when the
                                        // Parameters string parses to nothing.
                                        parameters = null;
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            parameters = new List<byte>();
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    parameters.Add((byte)range.range2[i]);
                                                }
                                            }
                                        }
                                        await Check_for_internal_command(command);
                                        Get_response = Manager.Eeprom_param_get(command.Device_type, command.Api_message_id, parameters);
                                        break;
                                    case ("Bit"):
                                        // Each range1 entry becomes a key whose range2 value is
                                        // passed as text; Dictionary.Add throws on a repeated key.
                                        Dictionary<int, string> param_to_change = null;
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            param_to_change = new Dictionary<int, string>();
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    param_to_change.Add(range.range1[i], range.range2[i].ToString());
                                                }
                                            }
                                        }

                                        Current_bit_test_id = command.Api_message_type;
                                        // The wait flag is raised before the BIT request goes out,
                                        // so a result handler that clears it quickly is not missed
                                        // by Waiting_for_bit_result.
                                        Manager.Wait_for_bit_result = true;
                                        Manager.Bit_send(command.Device_type, command.Sub_api_message_type, command.Api_message_type, param_to_change, false, 500);
                                        await Check_for_internal_command(command);
                                        // Counted as acknowledged at once, because the BIT outcome
                                        // arrives later through the result handlers and is
                                        // collected while results are sampled.
                                        Get_response = true;
                                        break;
                                    default:
                                        parameters = new List<byte>();
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int i = 0; i < range.range1.Count; i++)
                                                {
                                                    parameters.Add((byte)range.range2[i]);
                                                }
                                            }
                                        }
                                        await Check_for_internal_command(command);
                                        // Any other API name is sent as a raw message of the
                                        // parsed bytes; an empty list is sent when there are no
                                        // parameters.
                                        Get_response = Manager.Device_send_api_message(command.Device_type, command.Api_message_id, parameters);
                                        break;

                                }
                                break;
                            case CommandFunctions.Save_configuration_parameter:
                                // Reads the EEPROM value named by Parameters and stores it under
                                // that same name for a later read-back.
                                Configuration_parameters[command.Parameters] = Get_configuration_param_value(command);
                                Get_response = true;
                                break;

                        }
                }
                while (!Get_response && --retries > 0);
                // Checked after the sends so that a cancel pressed during a dialog or a nested
                // sub-test stops the current test at this command.
                if (Test_canceled)
                {
                    Current_test.Test_state = GlobalVariables.TestState.Canceled;
                    Current_test.Current_command.Command_state = GlobalVariables.TestState.Canceled;
                }
            }
            catch (Exception){ }
        }

        /// <summary>
        /// Looks up the position of the Parameters name in the EepromParameterId enum, narrows it
        /// to short and reads the robot EEPROM value at that index.
        /// </summary>
        private static long Get_configuration_param_value(TestCommandType command)
        {
            return Manager.Get_robot_eeprom_parameter_value_by_index((short)(Manager.Get_index_of_enum_value("EepromParameterId", command.Parameters, "")), false);
        }

        /// <summary>
        /// For each result it waits Sampling_delay, reads a value according to the command function
        /// and API name, and for numeric values resends the command and reads again until the value
        /// meets the required range and expected list, Sampling_timeout elapses or the test is
        /// canceled. The elapsed time is stored as text.
        /// </summary>
        private async static Task Get_command_results(TestCommandType command)
        {
            try
            {


                // Baseline for Added_value telemetry results; it is read once per call and shared
                // by all of this command's results.
                long? first_measured_value = null;
                for (int i = 0; i < command.Test_Results.Count(); ++i)
                {
                    // Start resumes the stopwatch, so the first result counts from the restart
                    // made before the perform and each later result adds to that total.
                    Response_time_stopwatch.Start();
                    await Task.Delay(command.Test_Results[i].Sampling_delay);

                    if (!Get_response)
                    {
                        // An unacknowledged command leaves no value; the null result grades the
                        // command as Fail and is published as an empty row.
                        command.Test_Results[i].Result_values = null;
                        continue;
                    }



                    bool continue_sampling_condition = false;

                    do
                    {
                        // A retry re-sends the command without its dialog and publishes an
                        // intermediate row, so the tree shows each resample.
                        if (continue_sampling_condition)
                        {
                            continue_sampling_condition = false;
                            Update_test_tree(command);
                            Get_response = false;
                            await Test_command_performe(command, false);
                        }

                        switch (command.Command_function)
                        {

                            case CommandFunctions.Sub_test:
                                command.Test_Results[i].Result_values = command.Internal_test_result;
                                break;

                            case CommandFunctions.User_message:
                                command.Test_Results[i].Result_values = User_selected_button;
                                break;
                            case CommandFunctions.User_question:
                                command.Test_Results[i].Result_values = User_selected_button;
                                break;

                            case CommandFunctions.Api:
                                switch (Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type))
                                {
                                    case ("Bit"):
                                        // When Wait_for_result is set, polls until the BIT handler
                                        // answers or the sampling timeout passes; the value stored
                                        // is the number of BIT error messages.
                                        if (command.Wait_for_result)  await Waiting_for_bit_result(command.Test_Results[i].Sampling_timeout);
                                        command.Test_Results[i].Result_values = GlobalVariables.Bit_errors_messages.Count();
                                        break;
                                    case ("Telemetry"):
                                       if ( command.Test_Results[i].Analize_function == GlobalVariables.ResultAnalizeFunction.Added_value)
                                        {
                                            // Added_value reports the change from the baseline: a
                                            // baseline of 120 and a reading of 135 give 15.
                                            if (first_measured_value == null)              first_measured_value = Manager.Get_robot_telemetry_by_index(command.Test_Results[i].Result_index, false);
                                            command.Test_Results[i].Result_values = Manager.Get_telemetry_result(command.Device_type, command.Test_Results[i].Result_index) - first_measured_value;
                                        }
                                        else command.Test_Results[i].Result_values = Manager.Get_telemetry_result(command.Device_type, command.Test_Results[i].Result_index);
                                        break;
                                    case ("Miscellaneous"):
                                        command.Test_Results[i].Result_values = Manager.Get_miscellaneous_result(command.Device_type, command.Test_Results[i].Result_index);
                                        break;
                                    case ("A2d"):
                                        command.Test_Results[i].Result_values = Manager.Get_A2d_result(command.Device_type, command.Test_Results[i].Result_index);
                                        break;
                                    case ("Eeprom_param_get"):
                                        List<byte> parameters = null;
                                        List<DBComplexStringParse> Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            parameters = new List<byte>();
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int j = 0; j < range.range1.Count; j++)
                                                {
                                                    parameters.Add((byte)range.range2[j]);
                                                }
                                            }
                                        }
                                        // The parameter id is taken from parsed bytes 0 and 1, the
                                        // same layout used when the get was sent.
                                        command.Test_Results[i].Result_values = Manager.Get_eeprom_param_result(command.Device_type, GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 0));
                                        break;
                                    case ("Eeprom_param_set"):
                                        // Records the value that was written (bytes 2 and 3 of the
                                        // parameters) rather than reading it back.
                                        if (Get_response == true)
                                        {
                                            parameters = null;
                                            Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (Data.Count() > 0)
                                            {
                                                parameters = new List<byte>();
                                                foreach (DBComplexStringParse range in Data)
                                                {
                                                    for (int j = 0; j < range.range1.Count; j++)
                                                    {
                                                        parameters.Add((byte)range.range2[j]);
                                                    }
                                                }
                                            }
                                            command.Test_Results[i].Result_values = (UInt32)GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 2);
                                        }
                                        break;
                                    case ("Eeprom_param_get_default"):
                                        parameters = null;
                                        Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                        if (Data.Count() > 0)
                                        {
                                            parameters = new List<byte>();
                                            foreach (DBComplexStringParse range in Data)
                                            {
                                                for (int j = 0; j < range.range1.Count; j++)
                                                {
                                                    parameters.Add((byte)range.range2[j]);
                                                }
                                            }
                                        }
                                        command.Test_Results[i].Result_values = Manager.Get_default_eeprom_param_result(command.Device_type, GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 0));
                                        break;
                                    case ("Factory_default"):
                                        if (Get_response == true)
                                        {
                                            parameters = null;
                                            Data = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (Data.Count() > 0)
                                            {
                                                parameters = new List<byte>();
                                                foreach (DBComplexStringParse range in Data)
                                                {
                                                    for (int j = 0; j < range.range1.Count; j++)
                                                    {
                                                        parameters.Add((byte)range.range2[j]);
                                                    }
                                                }
                                            }
                                            // Records the first parameter byte that was sent.
                                            command.Test_Results[i].Result_values = parameters[0];
                                        }
                                        break;
                                    case ("Automatic_operation"):
                                    case ("drive_motor"):
                                    case ("Mow_motor"):
                                        // These APIs have nothing to read back, so 0 is recorded.
                                        command.Test_Results[i].Result_values = 0;
                                        break;

                                }
                                break;
                            case CommandFunctions.Save_configuration_parameter:
                                // FirstOrDefault on a missing key gives a default pair whose Value
                                // is null, which ends sampling and fails the command.
                                command.Test_Results[i].Result_values = Configuration_parameters.FirstOrDefault(param => param.Key == command.Parameters).Value;
                                break;

                        }

                        int result_int = 0;

                        // Only values that parse as int are checked for resampling; null, text,
                        // lists and numbers outside the int range stop after one sample.
                        if (command.Test_Results[i].Result_values == null || int.TryParse(command.Test_Results[i].Result_values.ToString(), out result_int) == false)
                            break;

                        // Resamples while the value lies outside Required_value_min and
                        // Required_value_max, or is missing from a non-empty Expected_values, and
                        // the stopwatch is still under Sampling_timeout. With bounds 10 to 20, a
                        // reading of 25 at 800 ms of a 2000 ms timeout resamples. A null bound
                        // makes its comparison false, so it never forces a resample.
                        if ((result_int < command.Test_Results[i].Required_value_min || result_int > command.Test_Results[i].Required_value_max || !(command.Test_Results[i].Expected_values.Count() <= 0 || command.Test_Results[i].Expected_values.Contains(result_int)))
                            && Response_time_stopwatch.ElapsedMilliseconds < command.Test_Results[i].Sampling_timeout)
                        {
                            continue_sampling_condition = true;
                        }
                    }
                    while (continue_sampling_condition && !Test_canceled);
                    Response_time_stopwatch.Stop();
                    // The custom format keeps only the seconds field and ten-thousandths, so
                    // 1.2345 s becomes "01:2345" and 65 s shows as "05:…".
                    command.Test_Results[i].Response_time = Response_time_stopwatch.Elapsed.ToString(@"ss\:ffff");

                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// Grades the command from its results, stopping at the first failing or null result. It
        /// then turns Pass or Fail into a terminal state when the matching next-command field is
        /// the end sign. An exception inside grading marks the command Finish_Fail.
        /// </summary>
        private static void  Analyze_command_results(TestCommandType command)
        {
            try
            {
                // Keeps the Canceled state set during the perform instead of overwriting it with a
                // grade.
                if (Current_test.Test_state == TestState.Canceled) return;
                TestState result = TestState.Pass;

                // API names without a case below leave the verdict as it was, so a command that
                // has only such results passes.
                foreach (TestResultType res in command.Test_Results)
                {
                    if (res.Result_values == null)
                    {
                        result = TestState.Fail;
                        break;
                    }
                    if (result == TestState.Fail)
                    {
                        break;

                    }
                    switch (command.Command_function)
                    {
                        case (CommandFunctions.Sub_test):
                            // A sub-test passes only when its nested run ended in Finish_Success;
                            // Finish_Fail, Canceled and Unknown all fail.
                            if (command.Internal_test_result == GlobalVariables.TestState.Finish_Success) result = TestState.Pass;
                            else result = TestState.Fail;
                            break;
                        case (CommandFunctions.User_message):
                        case CommandFunctions.User_question:
                                // Passes only when the pressed button equals the command's
                                // Ok_button_text.
                                if (User_selected_button == command.Ok_button_text)
                                result = TestState.Pass;
                            else result = TestState.Fail;
                                break;


                        case (CommandFunctions.Api):
                            switch (Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type))
                            {

                                case ("Bit"):
                                    // The numeric error count is replaced by a message list, which
                                    // Update_test_tree later joins into one line per message.
                                    if (Bit_test_pass)
                                    {
                                        result = TestState.Pass;
                                        res.Result_values = new List<string> { "Test Pass" };
                                    }
                                    else
                                    {
                                        result = TestState.Fail;
                                        res.Result_values = Bit_errors_messages;
                                    }
                                    break;
                                case ("Automatic_operation"):
                                case ("Eeprom_param_get_default"):
                                case ("Telemetry"):
                                    // Between_Thresholds fails outside Min_expected_value to
                                    // Max_expected_value, and Equal_to_value fails when the value
                                    // is not in Expected_values.
                                    if ((res.Result_function == TestResultFunctions.Between_Thresholds && (res.Result_values < res.Min_expected_value || res.Result_values > res.Max_expected_value)) ||
                                        ((res.Result_function == TestResultFunctions.Equal_to_value) && !res.Expected_values.Contains((int)res.Result_values)))
                                        result = TestState.Fail;
                                    else result = TestState.Pass;
                                    break;
                                case ("Miscellaneous"):
                                case ("A2d"):
                                    // For these APIs the threshold test applies only when at least
                                    // one bound is set, so a result with no bounds passes
                                    // Between_Thresholds.
                                    if ((res.Result_function == TestResultFunctions.Between_Thresholds && (res.Min_expected_value.HasValue || res.Max_expected_value.HasValue) && ((res.Result_values < res.Min_expected_value) || (res.Result_values > res.Max_expected_value))) ||
                                        ((res.Result_function == TestResultFunctions.Equal_to_value) && !res.Expected_values.Contains((int)res.Result_values)))
                                        result = TestState.Fail;
                                    else result = TestState.Pass;
                                    break;
                                case ("Factory_default"):
                                // These pass when the send was acknowledged, whatever value was
                                // recorded.
                                case ("Eeprom_param_set"): if (Get_response == true) result = TestState.Pass; else result = TestState.Fail; break;

                        }
                            break;
                        case CommandFunctions.Save_configuration_parameter:
                            // -1 is taken as a failed configuration read.
                            if (res.Result_values == -1) result = TestState.Fail;
                            else result = TestState.Pass;
                            break;

                    }

                }

                // Example: a passing command whose Pass_next_command is -1 becomes Finish_Success
                // and ends the pass; with 7 it becomes Pass and the run jumps to command 7.
                if (result == TestState.Pass) 
                {
                    if (command.Pass_next_command == Testing.TEST_END_SIGN) command.Command_state = GlobalVariables.TestState.Finish_Success;
                    else command.Command_state = GlobalVariables.TestState.Pass;
                }
                if (result == TestState.Fail) 
                { 
                    if (command.Fail_next_command == "-1") command.Command_state = GlobalVariables.TestState.Finish_Fail;
                    else command.Command_state = GlobalVariables.TestState.Fail;
                }

            }
            catch (Exception) { command.Command_state = GlobalVariables.TestState.Finish_Fail; }
        }

        
        /// <summary>
        /// Chooses what runs next from the command's state. Pass and numeric Fail jump within the
        /// current loop, and a non-numeric Fail chooses a branch from the BIT error bits.
        /// Finish_Success starts the next loop or ends the test, and Finish_Fail or Canceled end
        /// the test. Exceptions are swallowed.
        /// </summary>
        private static async Task handle_diagnostic_find_next_command(TestCommandType command)
        {
            try
            {
                // A cancel pressed during sampling overrides whatever grade the command was given.
                if (Test_canceled) command.Command_state = TestState.Canceled;
               
                
                DialogsUserButton second_user_button;
                switch (command.Command_state)
                {
                    case (GlobalVariables.TestState.Pass):
                        // The second button is Ok only when both a message and an image exist, and
                        // None otherwise; the first button is always Ok, so a shown message always
                        // waits for the user.
                        second_user_button = ((command.Pass_user_message != string.Empty) && command.Pass_Image_Path != string.Empty) ? DialogsUserButton.Ok : DialogsUserButton.None;
                        await Send_test_message_event(command.Pass_user_message, command.Pass_Image_Path, DialogsUserButton.Ok, second_user_button);
                        // Find returns null when no command has that id in the current loop, and
                        // the main loop then throws on the next pass.
                        Current_test.Current_command =  Current_test.Test_commands.Find(next_command => next_command.Command_id == command.Pass_next_command && next_command.Loop_id == Loop_index);
break;
                    case TestState.Fail: second_user_button = ((command.Fail_user_message != string.Empty) && command.Fail_Image_Path != string.Empty) ? DialogsUserButton.Ok : DialogsUserButton.None;
                        int next_command_id;
                        // Fail_next_command holds either a single command id or a range list that
                        // maps BIT error bits to command ids.
                        if (Int32.TryParse(command.Fail_next_command, out next_command_id))
                        {
                            await Send_test_message_event(command.Fail_user_message, command.Fail_Image_Path, DialogsUserButton.Ok, second_user_button);
                            Current_test.Current_command = Current_test.Test_commands.Find(next_command => next_command.Command_id == next_command_id && next_command.Loop_id == Loop_index);
                        }
                        else
                        {
                            List<DBComplexStringParse> ranges = GlobalFunctions.Convert_db_complex_string_to_list(command.Fail_next_command);
                            bool test_end = true;

                            // Ranges and bits are tried in order and the first error bit reported
                            // by the last BIT wins. For example, with range1 [3, 5], range2 [12,
                            // 14] and error bit 5 set, the run jumps to command 14.
                            foreach (DBComplexStringParse range in ranges)
                            {
                                foreach (int errorId in range.range1)
                                {
                                    if (Bit_test_errors_bit.Contains(errorId))
                                    {
                                        // range1 and range2 are read as parallel lists: the
                                        // position of the error bit in range1 picks the command id
                                        // in range2.
                                        next_command_id = range.range2[range.range1.FindIndex(a => a == errorId)];

                                        Current_test.Current_command = Current_test.Test_commands.Find(next_command => next_command.Command_id == next_command_id && next_command.Loop_id == Loop_index);
                                        test_end = false;
                                        break;
                                    }
                                }
                                if (!test_end) break;

                            }
                            // When no listed bit was reported, the test ends as Finish_Fail;
                            // otherwise the fail message is shown after the jump.
                            if (test_end) await Finish_diagnostic_test(TestState.Finish_Fail);
                            else await Send_test_message_event(command.Fail_user_message, command.Fail_Image_Path, DialogsUserButton.Ok, second_user_button);
                        }
                        break;

                    case (GlobalVariables.TestState.Finish_Success):
                        // With Required_loops 3, finishing loops 1 and 2 restarts at the first
                        // command of the next loop, and finishing loop 3 ends the test.
                        if (Current_test.Required_loops > Loop_index)
                        {
                            ++Loop_index;
                            Current_test.Current_command = Find_first_command(Loop_index);

                        }
                        else await Finish_diagnostic_test(command.Command_state);

                        break;

                    case (GlobalVariables.TestState.Finish_Fail):
                    case (GlobalVariables.TestState.Canceled):
                        await Finish_diagnostic_test(command.Command_state);
                            break;
                };

            }
            catch (Exception) { }
        }
        /// <summary>
        /// Sets the test's final state, which stops the command loop, publishes the last command's
        /// row and shows the pass or fail end message of the current command, then waits for the
        /// user. A canceled test also gets an extra result event, and its cancel flag is cleared
        /// only after that wait.
        /// </summary>
        private async static Task Finish_diagnostic_test( GlobalVariables.TestState test_state)
        {
            try
            {
                Current_test.Test_state = test_state;
                // Runs after the state is set, so for Canceled the tree update returns at once and
                // no final row is published.
                Update_test_tree(Current_test.Current_command, false);
                string test_tree = "Test Diagram:" + Environment.NewLine;
                string end_message = string.Empty;
                string end_image_path = string.Empty;

                switch (test_state)
                {
                    case TestState.Finish_Fail:
                        end_message = Current_test.Current_command.Fail_user_message;
                        end_image_path = Current_test.Current_command.Fail_Image_Path;
                        break;
                    case TestState.Finish_Success:
                        end_message = Current_test.Current_command.Pass_user_message;
                        end_image_path = Current_test.Current_command.Pass_Image_Path;
                        break;
                    case TestState.Canceled:
                        // For Canceled no end message is chosen; this event carries Ok and Cancel
                        // buttons with empty text and image.
                        Manager.Publish(new TestResultEvent(Current_test, string.Empty, string.Empty, DialogsUserButton.Ok, DialogsUserButton.Cancel, false, false));
                        break;
                }
                // Publishes even with an empty message, because the test is no longer InProgress;
                // on a cancel the still-set Test_canceled makes the user wait return at once.
                await Send_test_message_event(end_message, end_image_path, DialogsUserButton.Ok, DialogsUserButton.None, test_tree);

                // Cleared only after the wait above, so that wait is not left waiting for a
                // button.
                if (test_state == TestState.Canceled) Test_canceled = false;

            }
            catch (Exception) { }
        }

        /// <summary>
        /// When the command names an internal command, it is found by id in any loop, its Delay is
        /// waited and it is performed in full, including its dialog and retries, before the caller
        /// sends its own message. Failed lookups surface as NullReferenceException in the caller's
        /// catch.
        /// </summary>
        private async static Task Check_for_internal_command(TestCommandType command)
        {
            if (command.Internal_command_id != 0) 
            {
                var internal_command = Current_test.Test_commands.Find(test_command => test_command.Command_id == command.Internal_command_id);
                await Task.Delay(internal_command.Delay);
                await Test_command_performe(internal_command);
            }
        }

        /// <summary>
        /// Publishes one tree row per result of the command and adds rows with a value to
        /// Current_test.Test_tree; it does nothing once the test is canceled, and exceptions are
        /// swallowed.
        /// </summary>
        private static void Update_test_tree(TestCommandType command, bool command_end = false)
        {
            try
            {
                if (Current_test.Test_state == TestState.Canceled) return;
                List<TestResultType> results = command.Test_Results;
                // The test name is looked up by the command's own Test_id, so rows from a sub-test
                // carry the sub-test's name.
                string test_name = Tests_type_table.Find(test => test.Test_id == command.Test_id).Test_name;
                TestTreeType tree_item;
                string min_value, max_value;
                bool show_in_tests = First_diagnostic_test.Show_in_tests;
                // Calibration visibility comes from the current test, which may be a sub-test,
                // while test visibility comes from the top-level run.
                bool show_in_calibrations = Current_test.Show_in_calibrations;

                foreach (TestResultType result in results)
                {
                    if (result.Result_values == null)
                    {
                        // A null result is published with an empty value and the expected bounds,
                        // and is not added to Test_tree.
                        tree_item = new TestTreeType(command.Test_id, result.Command_id, result.Result_index, command.Command_state, test_name, command.Command_name, result.Result_name, "", result.Min_expected_value.ToString(), result.Max_expected_value.ToString());
                        tree_item.Response_time = result.Response_time;
                        Manager.Publish(new UpdateTestTreeEvent(tree_item, Loop_index, false, show_in_tests, show_in_calibrations, command_end));
                    }
                    else if (result.Result_values.GetType().IsGenericType)
                    {
                        string values = string.Empty;
                        foreach (var value in result.Result_values)
                        {
                            values += value.ToString() + Environment.NewLine;
                        }
                        // Drops the final separator, so ["A", "B"] becomes "A" and "B" on two
                        // lines.
                        if (values.EndsWith(Environment.NewLine)) values = values.Remove(values.Length - Environment.NewLine.Length);
                        // Stored back as a string, so later updates publish it through the scalar
                        // branch.
                        result.Result_values = values;
                        tree_item = new TestTreeType(command.Test_id, result.Command_id, result.Result_index, command.Command_state, test_name, command.Command_name, result.Result_name, result.Result_values.ToString(), result.Min_expected_value.ToString(), result.Max_expected_value.ToString());
                        tree_item.Response_time = result.Response_time;
                        Current_test.Test_tree.Add(tree_item);
                        Manager.Publish(new UpdateTestTreeEvent(tree_item, Loop_index, false, show_in_tests, show_in_calibrations, command_end));
                    }
                    else
                    {
                        // Required bounds, when set, are shown in place of the expected bounds.
                        min_value = result.Required_value_min.HasValue ? result.Required_value_min.ToString() : result.Min_expected_value.ToString();
                        max_value = result.Required_value_max.HasValue ? result.Required_value_max.ToString() : result.Max_expected_value.ToString();
                        tree_item = new TestTreeType(command.Test_id, result.Command_id, result.Result_index, command.Command_state, test_name, command.Command_name, result.Result_name, result.Result_values.ToString(), min_value, max_value);
                        tree_item.Response_time = result.Response_time;
                        Current_test.Test_tree.Add(tree_item);
                        Manager.Publish(new UpdateTestTreeEvent(tree_item, Loop_index, false, show_in_tests, show_in_calibrations, command_end));
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Publishes a dialog event for the current test when there is a message or image, when
        /// cancel is pending or when the test is no longer InProgress, and then waits for a button
        /// if either button is not None.
        /// </summary>
        public async static Task Send_test_message_event(string message, string image_path = null, DialogsUserButton ok_button_text = DialogsUserButton.Ok, DialogsUserButton cancel_button_text = DialogsUserButton.Cancel, string test_tree_string = null, List<TestTreeType> test_tree = null)
        {
            // Turns the two-character sequence backslash-n stored in texts into real line breaks;
            // a null message stays null.
            message = message?.Replace("\\n", Environment.NewLine);
            if (((message != null && message != string.Empty) || (image_path != null && image_path != string.Empty) || Test_canceled) || Current_test.Test_state != TestState.InProgress)
            {
                if (Is_sub_test)
                {
                    // A finishing sub-test is shown as InProgress while its event is built, and
                    // its real state is restored straight after.
                    TestState state = Current_test.Test_state;
                    Current_test.Test_state = TestState.InProgress;

                    Manager.Publish(new TestResultEvent(Current_test, message, image_path, ok_button_text, cancel_button_text, false, false));
                    Current_test.Test_state = state;
                }
                else Manager.Publish(new TestResultEvent(Current_test, message, image_path, ok_button_text, cancel_button_text, false, false));

                if (ok_button_text != DialogsUserButton.None || cancel_button_text != DialogsUserButton.None) await Waiting_for_user_resonse();

            }
        }
        /// <summary>
        /// Raises the user-wait flag and polls every 500 ms until User_response_ready clears it or
        /// a cancel arrives, resetting the robot's sleep counter on each poll.
        /// </summary>
        public async static Task Waiting_for_user_resonse()
        {
            try
            {
                Manager.Wait_for_user_response = true;
                while (Manager.Wait_for_user_response)
                {
                    await Task.Delay(500);
                    Manager.Robot_api.Robot_reset_sleep_counter();
                    if (Test_canceled)
                    {
                        Manager.Wait_for_user_response = false;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Polls every 50 ms until a result handler or a cancel clears the BIT wait flag. When the
        /// optional timeout in milliseconds passes first, it adds a timeout message, marks the BIT
        /// as failed and sets Manager.Bit_time_out_reached; a null timeout waits with no limit.
        /// </summary>
        public async static Task Waiting_for_bit_result(int? time_out = null)
        {
            try
            {
                Manager.Bit_time_out_reached = false;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Restart();
                while (Manager.Wait_for_bit_result)
                {
                    if (time_out != null && stopwatch.ElapsedMilliseconds > time_out)
                    {
                        Bit_errors_messages.Add("Failed due to timeout");
                        Bit_test_pass = false;
                        Manager.Bit_time_out_reached = true;
                        break;
                    }
                    await Task.Delay(50);
                    if (Test_canceled)
                    {
                        Manager.Wait_for_bit_result = false;
                    }
                }
                // Cleared on every exit path, so a timed-out BIT no longer counts as pending.
                Manager.Wait_for_bit_result = false;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Records the pressed button and always releases the user wait. Cancel stops the test only
        /// when the current command allows it, and Ok while a BIT is pending is passed to the robot
        /// as a fake button_ok press.
        /// </summary>
        public static void User_response_ready(DialogsUserButton user_selected_button)
        {
            User_selected_button = user_selected_button;
            if (user_selected_button == DialogsUserButton.Cancel && Current_test.Current_command.Is_cancel_button_stop_test)
            {
                Test_canceled = true;
            }
            else if (Manager.Wait_for_bit_result && user_selected_button == DialogsUserButton.Ok)
            {
                Manager.Robot_fake_button_press((byte)Manager.Get_index_of_enum_value("FakeButtonPressType", "button_ok", ""));
            }
            Manager.Wait_for_user_response = false;
        }

        /// <summary>
        /// Resets the BIT message and error-bit lists and turns the robot's BIT report into a
        /// results event, which is published only for smart tests. It sets Bit_test_pass only when
        /// there are no errors and does not clear the BIT wait flag.
        /// </summary>
        public static void Bit_result_handler(int bit_test_id, List<string> output_names, List<string> output_values, long bit_errors, long bit_warnings, bool smart_test, string test_name = "", List<string> input_values = null, List<string> input_names = null)
        {
                Current_bit_test_id = bit_test_id;
            BitTestResultsEvent e = new BitTestResultsEvent(null, null, true);
            Bit_errors_messages = new List<string>();
            Bit_warnings_messages = new List<string>();
            Bit_test_errors_bit = new List<int>();
            e.Output_names = output_names;
            e.Output_values = output_values;
            e.Input_values = input_values;
            e.Input_names = input_names;
            e.Test_name = test_name;
            if (bit_errors != 0)
            {
                e.Test_pass = false;
                // The error bits chosen here drive the fail branch in
                // handle_diagnostic_find_next_command.
                Bit_test_errors_bit = Get_bit_error_ids(Current_bit_test_id, Manager.Robot_info.Robot_type, bit_errors);
                e.Errors_messages = Manager.Get_bit_error_messages(Current_bit_test_id, Manager.Robot_info.Robot_type, bit_errors);


                // Ensures a failed BIT always carries at least one message.
                if (e.Errors_messages.Count() == 0) e.Errors_messages.Add("Unknown error");
            }
            else
            {
                Bit_test_pass = true;
            }
            if (bit_warnings != 0)
            {
                // The warnings list was replaced by an empty one a few lines above, so the event
                // receives an empty list.
                e.Warnings_messages = Bit_warnings_messages;
            }
            if (smart_test)  Manager.Publish(e);
        }

        /// <summary>
        /// Grades a diagnostic BIT, appends messages to the current error list, lets an explicit
        /// pass value override the grade, and finally clears the BIT wait flag so that
        /// Waiting_for_bit_result returns.
        /// </summary>
        public static void Diagnostic_bit_result_handler(long bit_errors, long bit_warnings, bool smart_test, bool? pass = null)
        {
                Bit_test_pass = false;
                if (smart_test)
                {
                    // A timeout already recorded by Waiting_for_bit_result adds a second message
                    // and forces a fail.
                    if (Manager.Bit_time_out_reached)
                    {
                        Bit_errors_messages.Add("Timeout reached");
                        Bit_test_pass = false;
                    }
                    else if (bit_errors != 0)
                    {
                        // Only the low 32 bits are scanned. For example, bit_errors 10 sets bits 1
                        // and 3, and each bit with a table entry adds its message and bit number;
                        // when none match, "error number: 10" is added.
                        long mask = 1;
                        int bit_count = 32;
                        Dictionary<int, string> errors_messages_temp = new Dictionary<int, string>();

                        foreach (var err in Bit_error_messages_table)
                        {
                            if (err.test_id == Current_bit_test_id && err.robot_type == (int)Manager.Robot_info.Robot_type)
                            {
                                // Dictionary.Add throws on a repeated bit number for the same test
                                // and robot type, and there is no catch in this method.
                                errors_messages_temp.Add(err.error_bit_number, err.message);
                            }
                        }
                        for (int i = 0; i < bit_count; ++i)
                        {
                            if ((bit_errors & mask) != 0)
                            {
                                if (errors_messages_temp.ContainsKey(i))
                                {
                                    Bit_errors_messages.Add(errors_messages_temp[i]);
                                    Bit_test_errors_bit.Add(i);
                                }
                            }
                            mask <<= 1;
                        }
                        if (Bit_errors_messages.Count() == 0) Bit_errors_messages.Add("error number: " + bit_errors.ToString());
                    }
                    else
                    {
                        Bit_test_pass = true;
                    }
                }
                else
                {
                    // Without smart test mode no table lookup is done: any non-zero value fails,
                    // with its raw number as the message.
                    if (bit_errors != 0) Bit_errors_messages.Add("error number: " + bit_errors.ToString());
                    Bit_test_pass = bit_errors == 0;
                }
            // An explicit pass value wins over everything computed above, including a timeout.
            if (pass != null )  Bit_test_pass = (bool) pass;

                
            Manager.Wait_for_bit_result = false;
        }

        /// <summary>
        /// Starts a BIT by name after clearing the error messages and error bits, so results from
        /// an earlier BIT are not mixed in.
        /// </summary>
        public static void Start_bit_test(byte test_type, string test_name, Dictionary<int, string> param_to_change = null)
        {
            Bit_errors_messages = new List<string> ();
            Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_name, param_to_change);
        }
        /// <summary>
        /// Same as the name overload, but the BIT is chosen by numeric id.
        /// </summary>
        public static void Start_bit_test(byte test_type, int test_id, Dictionary<int, string> param_to_change = null)
        {
            Bit_errors_messages = new List<string>();
            Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_id, param_to_change);
        }

        /// <summary>
        /// Returns the bit numbers that are set in error_number and have a table entry for this BIT
        /// and robot type. For example, 5 gives [0, 2] when both bits are listed; a missing table
        /// gives an empty list, and a repeated table entry makes Add throw.
        /// </summary>
        public static List<int> Get_bit_error_ids(int bit_test_id, RobotType robot_type, long error_number)

        {
            if (Bit_error_messages_table == null) return new List<int>();
            long mask = 1;
            int bit_count = 32;
            Dictionary<int, string> errors_messages_all = new Dictionary<int, string>();
            List<int> error_bits = new List<int>();

            foreach (var err in Bit_error_messages_table)
            {
                if (err.test_id == bit_test_id && err.robot_type == (int)robot_type)
                {
                    errors_messages_all.Add(err.error_bit_number, err.message);
                }
            }
            for (int i = 0; i < bit_count; ++i)
            {
                if ((error_number & mask) != 0)
                {
                    if (errors_messages_all.ContainsKey(i))
                    {
                        error_bits.Add(i);
                    }
                }
                mask <<= 1;
            }
            return error_bits;
        }
    }


}
