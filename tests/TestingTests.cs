/*
 * Drives Manager's test machinery end to end against the connected RK robot and the test database.
 * It covers BIT runs by name or id, scripted tests whose dialogs are answered as a client would
 * answer them, temporary tests, test authoring and the helper calls on a device. Each run takes a
 * "since" time before it starts and reads its results from the events BackendFixture recorded
 * after that time, or from SQL rows. Robot_ready gates most tests on the robot being connected and
 * its settings, test list and BIT error table being loaded. Tests that change shared static state
 * put it back in finally blocks: the BIT-wait flag, an EEPROM parameter, the database catalog and
 * the API classes' static fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Built-in tests (BIT), scripted tests and test authoring through Manager, against the robot stand-in and the
    /// SQL Server stand-in (rows tests/data/sql/testing.sql: BIT 4 test_drive, scripted tests 1-4).
    /// </summary>
    [Collection("Backend")]
    public class TestingTests
    {
        /// <summary>
        /// The id of the test_drive BIT in the test database, used where a BIT is started or looked
        /// up by id.
        /// </summary>
        const int DRIVE_BIT = 4;

        /// <summary>
        /// Polls the condition every 50 ms until it holds or the timeout passes, then asserts its
        /// last result. The condition is checked at least once, even with a zero timeout.
        /// </summary>
        static void Until(Func<bool> done, int timeout_ms = 15000)
        {
            var watch = Stopwatch.StartNew();
            bool ok;
            while (!(ok = done()) && watch.ElapsedMilliseconds < timeout_ms)
                Thread.Sleep(50);
            Assert.True(ok);
        }

        /// <summary>
        /// Sleeps and returns true, so a pause can sit inside a &amp;&amp; chain passed to Until.
        /// </summary>
        static bool Wait(int ms)
        {
            Thread.Sleep(ms);
            return true;
        }

        static void Robot_ready()
        {
            // Waits up to 30 s for an RK connection event published while robot info is already
            // available.
            Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && Manager.Get_robot_info() != null, 30000));
            // Test id 3 has to be in the loaded test list and the BIT error messages loaded, or
            // the scripted and BIT tests would start on empty tables.
            Until(() => Received_all_robot_settings && Tests_type_table.Any(t => t.Test_id == 3) && Bit_error_messages_table.Count > 0, 60000);
        }

        /// <summary>
        /// Runs a scripted test as a client does: every dialog it shows (TestResultEvent) is answered with the button.
        /// </summary>
        static List<TestResultEvent> Run_test(int test_id, DialogsUserButton answer = DialogsUserButton.Ok, Action on_first_dialog = null)
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            // Start_test returns a Task. The loop answers dialogs while it runs and stops after 60
            // s at most.
            Task task = Manager.Start_test(test_id);
            var dialogs = new List<TestResultEvent>();
            var watch = Stopwatch.StartNew();
            while (!task.IsCompleted && watch.ElapsedMilliseconds < 60000)
            {
                // Skipping the dialogs already handled leaves only new TestResultEvents, in
                // recorded order. ToList takes a snapshot, since the event list keeps growing
                // while it is read.
                foreach (var e in BackendFixture.Events.OfType<TestResultEvent>().Where(e => e.Publish_time >= since).Skip(dialogs.Count).ToList())
                {
                    dialogs.Add(e);
                    Thread.Sleep(200);  // the test waits for the answer after it published the dialog
                    // The first dialog can be handed to the callback instead of being answered, so
                    // no button reply is sent for it.
                    if (dialogs.Count == 1 && on_first_dialog != null)
                        on_first_dialog();
                    else
                        Manager.User_response_ready(answer);
                }
                Thread.Sleep(50);
            }
            // A test still running after the 60 s loop fails here, not with a timeout inside the
            // helper.
            Assert.True(task.IsCompleted, "the test did not end");
            return dialogs;
        }

        static List<UpdateTestTreeEvent> Tree_since(DateTime since) =>
            BackendFixture.Events.OfType<UpdateTestTreeEvent>().Where(e => e.Publish_time >= since).ToList();

        static BitTestResultsEvent Bit(Action start)
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            start();
            // Only the test_drive results event counts, waited for up to 15 s after the start.
            return BackendFixture.Wait_for<BitTestResultsEvent>(e => e.Test_name == "test_drive", 15000, since);
        }

        [Fact]
        public void Bit_by_name_passes_and_its_row_is_uploaded()
        {
            const string last_row = "SELECT TOP 1 [Index], [Bit Id], [Test Errors], [Param 1], [Robot Type] FROM [SW_ROBOTOOLS].[dbo].[Test Parameters] ORDER BY [Index] DESC";
            Robot_ready();
            // a connection of its own: the upload runs on Manager.Database_api at the same time
            var db = new Server.API.SqlAPI { Database_path = Manager.Database_api.Database_path, Database_username = Manager.Database_api.Database_username, Database_password = Manager.Database_api.Database_password, Database_initial_catalog = "SW_ROBOTOOLS" };
            Func<DataRow> last = () => db.Send_query(last_row, 240).Rows.Cast<DataRow>().FirstOrDefault();
            // The newest row's index before the run, or null if the table is empty.
            string before = last()?["Index"].ToString();
            BitTestResultsEvent e = Bit(() => Manager.Start_bit_test(1, "test_drive"));
            Assert.NotNull(e);
            Assert.True(e.Test_pass);
            Assert.Equal(new List<string> { "Left speed", "Right speed" }, e.Input_names);
            Assert.Equal(new List<string> { "300", "300" }, e.Input_values);
            Assert.Equal(new List<string> { "Left speed reached", "Right speed reached" }, e.Output_names);
            Assert.Equal(new List<string> { "300", "300" }, e.Output_values);
            DataRow row = null;
            // The upload lands after the results event, so the test polls until the newest row's
            // index differs from the one seen before the run.
            Until(() => (row = last()) != null && row["Index"].ToString() != before);
            Assert.Equal("4", row["Bit Id"].ToString());
            Assert.Equal("0", row["Test Errors"].ToString());
            Assert.Equal("300", row["Param 1"].ToString());
            // The robot type is stored as the enum name, not its number.
            Assert.Equal("RK_robot", row["Robot Type"].ToString());
        }

        [Fact]
        public void Bit_by_id_fails_on_a_target_the_robot_cannot_reach()
        {
            // The dictionary overrides input 0 (left speed) with 2000 while the right speed keeps
            // its default of 300. The left motor reaches only 1000, so the BIT fails with the
            // left-motor message.
            BitTestResultsEvent e = Bit(() => Manager.Start_bit_test(1, DRIVE_BIT, new Dictionary<int, string> { { 0, "2000" } }));
            Assert.NotNull(e);
            Assert.False(e.Test_pass);
            Assert.Equal(new List<string> { "2000", "300" }, e.Input_values);
            Assert.Equal(new List<string> { "1000", "300" }, e.Output_values);
            Assert.Equal(new List<string> { "Left drive motor too slow" }, e.Errors_messages);
            // The global list of failed error bits holds bit 0, the left-motor error.
            Assert.Equal(new List<int> { 0 }, Bit_test_errors_bit);
        }

        [Fact]
        public void Bit_lists_inputs_and_error_messages()
        {
            Robot_ready();
            Assert.Contains("test_drive", Manager.Get_robot_bits(RobotType.RK_robot));
            // With a robot type the inputs come back as a name-to-value dictionary. Without one
            // (next call) they are published in a BitTestInputsEvent.
            Assert.Equal(new Dictionary<string, string> { { "Left speed", "300" }, { "Right speed", "300" } }, Manager.Get_bit_test_input_params(DRIVE_BIT, RobotType.RK_robot));
            DateTime since = DateTime.Now;
            Manager.Get_bit_test_input_params(DRIVE_BIT);
            BitTestInputsEvent inputs = BackendFixture.Wait_for<BitTestInputsEvent>(null, 2000, since);
            Assert.Equal(new List<string> { "Left speed", "Right speed" }, inputs.Input_names);
            Assert.Equal(new List<string> { "300", "300" }, inputs.Input_values);
            var both = new List<string> { "Left drive motor too slow", "Right drive motor too slow" };
            // Mask 3 sets bits 0 and 1, giving both motor messages.
            Assert.Equal(both, Manager.Get_bit_error_messages("test_drive", RobotType.RK_robot, 3));
            // 2 | 1 << 20 is 2 | 1048576, because << binds tighter than |. Bit 1 gives the
            // right-motor message, and bit 20 adds nothing to the two defined messages.
            Assert.Equal(both.Skip(1), Manager.Get_bit_error_messages(DRIVE_BIT, RobotType.RK_robot, 2 | 1 << 20));
        }

        [Fact]
        public void Unknown_bit_name_is_refused()
        {
            Robot_ready();
            // An unknown BIT name gives an empty message list, while starting it by that name
            // throws ArgumentException.
            Assert.Empty(Manager.Get_bit_error_messages("test_nothing", RobotType.RK_robot, 3));
            Assert.Throws<ArgumentException>(() => Manager.Start_bit_test(1, "test_nothing"));
        }

        [Fact]
        public void System_failure_stops_the_bit_wait()
        {
            Robot_ready();
            var robot = new TestDeviceType();
            // The parameter id is found by its enum value name and cast to the 16-bit id the
            // EEPROM calls take.
            ushort failure_id = (ushort)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_SYSTEM_FAILURE_ID");
            try
            {
                // Sets the flag as if a BIT result were awaited, and clears the message list so
                // only messages from this test are seen.
                Manager.Wait_for_bit_result = true;
                Bit_errors_messages = new List<string>();
                Assert.True(Manager.Eeprom_param_set(robot, failure_id, 7, true));
                // Asks the robot to read the parameter back. The two bytes are the id's high byte,
                // then its low byte.
                Manager.Eeprom_param_get(robot, Manager.Get_api_message_id("Eeprom_param_get"), new List<byte> { (byte)(failure_id >> 8), (byte)failure_id });
                // Confirms the robot now holds 7 before the user messages are requested.
                Until(() => Manager.Get_eeprom_param_result(robot, failure_id) == 7, 3000);
                Manager.Robot_get_user_messages_enable(null, 0);
                // With the failure id set, the user messages end the BIT wait and add "Drive motor
                // failure" to the error list.
                Until(() => !Manager.Wait_for_bit_result && Bit_errors_messages.Contains("Drive motor failure"));
            }
            finally
            {
                // Clears the flag and sets the parameter back to 0, even when an assert above
                // failed, so later BIT tests run normally.
                Manager.Wait_for_bit_result = false;
                Manager.Eeprom_param_set(robot, failure_id, 0, true);
            }
        }

        [Fact]
        public void Device_helpers_read_a2d_and_miscellaneous()
        {
            Robot_ready();
            var robot = new TestDeviceType();
            int eeprom_id_number = Manager.Get_index_of_enum_value("MiscellaneousType", "eeprom_param_id_number");
            // An A2d request with an empty payload. Its battery voltage reading has to rise above
            // 2100 within 3 s.
            Manager.Device_send_api_message(robot, Manager.Get_api_message_id("A2d"), new List<byte>());
            Until(() => Manager.Get_A2d_result(robot, Manager.Get_index_of_enum_value("A2dIndex", "battery_volt")) > 2100, 3000);
            // the periodic keep-alive answer (also a miscellaneous message) may take the result's place: asked again
            Until(() => Manager.Miscellaneous_send(robot, eeprom_id_number, null) && Wait(100) && Manager.Get_miscellaneous_result(robot, 0) == eeprom_id_number && Manager.Get_miscellaneous_result(robot, 1) > 0, 3000);
        }

        [Fact]
        public void Scripted_test_passes_in_both_loops()
        {
            DateTime since = DateTime.Now;
            // Scripted test 1, with every dialog answered Ok.
            List<TestResultEvent> dialogs = Run_test(1);
            TestResultEvent end = dialogs.Last();
            Assert.Equal("Battery good", end.Message);
            Assert.Equal(TestState.Finish_Success, end.Test.Test_state);
            var tree = Tree_since(since).Where(e => e.Command_end).ToList();
            // Command-end tree updates come once per loop, for loops 1 and 2 in order, each with a
            // battery value between 20000 and 26000.
            Assert.Equal(new[] { 1, 2 }, tree.Select(e => e.Loop_index));
            Assert.All(tree, e => Assert.InRange(int.Parse(e.Tree_item.Result_value), 20000, 26000));
        }

        [Fact]
        public void Scripted_test_fails_on_a_result_limit()
        {
            DateTime since = DateTime.Now;
            TestResultEvent end = Run_test(2).Last();
            Assert.Equal("Battery voltage out of range", end.Message);
            Assert.Equal(TestState.Finish_Fail, end.Test.Test_state);
            // The last command-end update carries the failed limit, whose minimum of 27000 sits
            // above the readings seen in test 1.
            UpdateTestTreeEvent result = Tree_since(since).Last(e => e.Command_end);
            Assert.Equal(TestState.Finish_Fail, result.Tree_item.State);
            Assert.Equal("27000", result.Tree_item.Min_value);
        }

        [Fact]
        public void Scripted_test_with_question_sub_test_and_bit()
        {
            DateTime since = DateTime.Now;
            List<TestResultEvent> dialogs = Run_test(3);
            // The question, the sub-test result and the BIT result dialogs come in this order, all
            // answered Ok.
            Assert.Equal(new[] { "Lift the robot and press Ok", "Battery charged", "Drive good" }, dialogs.Select(e => e.Message));
            Assert.Equal(TestState.Finish_Success, dialogs.Last().Test.Test_state);
            // Filtering on Test_id 3 drops the sub-test's own commands and keeps the three command
            // results of test 3 itself.
            var tree = Tree_since(since).Where(e => e.Command_end && e.Tree_item.Test_id == 3).ToList();
            Assert.Equal(new[] { "Ok", "Finish_Success", "Test Pass" }, tree.Select(e => e.Tree_item.Result_value));
        }

        [Fact]
        public void Scripted_test_answered_with_cancel_fails()
        {
            // Every dialog is answered Cancel, so the first question fails the test with "Not
            // lifted".
            TestResultEvent end = Run_test(3, DialogsUserButton.Cancel).Last();
            Assert.Equal("Not lifted", end.Message);
            Assert.Equal(TestState.Finish_Fail, end.Test.Test_state);
        }

        [Fact]
        public void Scripted_test_cancelled()
        {
            // The run directory is taken from RUN, falling back to /tmp/stubs-run, and holds
            // robot.log.
            string log = Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run";
            DateTime since = DateTime.Now;
            // The first dialog is cancelled instead of answered.
            TestResultEvent end = Run_test(3, on_first_dialog: () => Manager.Cancel_diagnostic_process()).Last();
            Assert.Equal(TestState.Canceled, end.Test.Test_state);
            // The cancel flag is cleared again once the test has ended.
            Assert.False(Testing.Test_canceled);
            // No command after the first finished.
            Assert.DoesNotContain(Tree_since(since), e => e.Command_end && e.Tree_item.Command_id > 1);
            // The cancel shows up on the robot side as a fake button press among the last 200 log
            // lines.
            Assert.Contains(System.IO.File.ReadLines(log + "/robot.log").Reverse().Take(200), l => l.Contains("Fake_button_press"));
        }

        [Fact]
        public void Unknown_test_id_runs_nothing_and_the_next_test_runs()
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            // No test has id 999. The task has to finish within 5 s without publishing any dialog.
            Task run = Manager.Start_test(999);
            Until(() => run.IsCompleted, 5000);
            Assert.Null(BackendFixture.Wait_for<TestResultEvent>(null, 500, since));
            // Test 4 still runs to success afterwards, so the failed start left nothing behind
            // that blocks the next run.
            Assert.Equal(TestState.Finish_Success, Run_test(4).Last().Test.Test_state);
        }

        [Fact]
        public void Temp_test_replaces_and_runs()
        {
            var test = new TestType { Test_id = 90, Test_name = "Temp", Required_loops = 1 };
            var command = new TestCommandType { Test_id = 90, Command_id = 1, Loop_id = 1, Command_function = CommandFunctions.User_message, User_message = "Temporary", Pass_next_command = -1, Fail_next_command = "-1", Pass_user_message = "Done", Ok_button_text = DialogsUserButton.Ok, Max_communication_retry = 1 };
            command.Test_Results.Add(new TestResultType { Test_id = 90, Command_id = 1, Loop_id = 1, Result_name = "Answer" });
            test.Test_commands.Add(command);
            // A bare test 90 is added first, then the full one. The list must then hold one test
            // 90, the same object as the second one, so the second add replaced the first.
            Manager.Add_temp_test(new TestType { Test_id = 90 });
            Manager.Add_temp_test(test);
            Assert.Same(test, Assert.Single(Tests_type_table, t => t.Test_id == 90));
            // The command's own message comes first, then its pass message.
            Assert.Equal(new[] { "Temporary", "Done" }, Run_test(90).Select(e => e.Message));
        }

        [Fact]
        public void Temp_test_saves_a_configuration_parameter_in_every_loop()
        {
            var test = new TestType { Test_id = 91, Test_name = "Saved parameter", Required_loops = 2 };
            for (int loop = 1; loop <= 2; loop++)
            {
                // Each loop has its own command with the same command id, saving the debug bitmap
                // parameter with up to two communication retries.
                var command = new TestCommandType { Test_id = 91, Command_id = 1, Loop_id = loop, Command_function = CommandFunctions.Save_configuration_parameter, Parameters = "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP", Pass_next_command = -1, Fail_next_command = "-1", Ok_button_text = DialogsUserButton.Ok, Max_communication_retry = 2 };
                command.Test_Results.Add(new TestResultType { Test_id = 91, Command_id = 1, Loop_id = loop, Result_name = "Result" });
                test.Test_commands.Add(command);
            }
            Manager.Add_temp_test(test);
            DateTime since = DateTime.Now;
            Assert.Equal(TestState.Finish_Success, Run_test(91).Last().Test.Test_state);
            var tree = Tree_since(since).Where(e => e.Command_end && e.Tree_item.Test_id == 91).ToList();
            Assert.Equal(new[] { 1, 2 }, tree.Select(e => e.Loop_index));
            // Both loops' command-end updates must carry a non-empty result value.
            Assert.All(tree, e => Assert.NotEqual("", e.Tree_item.Result_value));
        }

        [Fact]
        public void Robot_validation_by_configuration()
        {
            Robot_ready();
            int configuration = Manager.Get_robot_info().Robot_configuration;
            // Validation passes when any listed configuration matches the robot's own, fails when
            // none does, and fails when called without a list.
            Assert.True(Manager.Check_robot_validation(new List<int> { configuration + 1, configuration }));
            Assert.False(Manager.Check_robot_validation(new List<int> { configuration + 1 }));
            Assert.False(Manager.Check_robot_validation());
        }

        [Fact]
        public void New_test_inserted_and_read_back()
        {
            Robot_ready();
            // Robot type 4, the same number as the RK models in the SQL tests, with one allowed
            // configuration.
            var test = new TestType { Test_name = "Inserted", Robot_type = 4, Required_loops = 1, Robot_configuration = new List<int> { 3 } };
            test.Devices.Add(new TestDeviceType { Device_id = 1, Device_type = DeviceType.Robot, Robot_type = RobotType.RK_robot, Device_name = "Robot", Default_com = "COM3" });
            var command = new TestCommandType { Command_id = 1, Loop_id = 1, Command_name = "Telemetry", Api_message_id = 2, Parameters = "{0:3}", Pass_next_command = -1, Fail_next_command = "-1", Ok_button_text = DialogsUserButton.Ok, Device_id = 1 };
            command.Test_Results.Add(new TestResultType { Command_id = 1, Loop_id = 1, Result_index = 35, Result_name = "Battery mV", Min_expected_value = 20000, Max_expected_value = 26000, Expected_values = new List<int> { 1, 2 } });
            test.Test_commands.Add(command);
            DateTime since = DateTime.Now;
            try
            {
                // The insert's outcome arrives as an AddNewTestEvent with the new id and an error
                // count.
                Manager.Insert_new_test(new List<TestType> { test });
                AddNewTestEvent added = BackendFixture.Wait_for<AddNewTestEvent>(null, 10000, since);
                Assert.NotNull(added);
                Assert.Equal(0, added.Error_count);
                // The new test holds the highest id, so the next free id is one past it.
                Assert.Equal(added.New_test_id + 1, Manager.Get_last_test_id());
                // The tables are named without a database, so the query runs in the catalog the
                // shared connection has at this point. The finally block sets the catalog back to
                // SW_ROBOTOOLS.
                DataTable rows = Manager.Database_api.Send_query("SELECT t.[Test Name], t.[Robot Configuration], d.[Default Com], c.[Command Name], c.[Parameters], r.[Max Expected Value], r.[Expected Values] FROM [Test Types] t JOIN [Test Devices] d ON d.[Test ID] = t.[Test ID] JOIN [Test Commands] c ON c.[Test Id] = t.[Test ID] JOIN [Test Results] r ON r.[Test Id] = t.[Test ID] WHERE t.[Test ID] = " + added.New_test_id, 240);
                DataRow row = Assert.Single(rows.Rows.Cast<DataRow>());
                // With one device, one command and one result the join gives one row. The
                // configuration list {3} is stored as "3", and the expected values {1, 2} as
                // "1,2".
                Assert.Equal(new object[] { "Inserted", "3", "COM3", "Telemetry", "{0:3}", 26000, "1,2" }, row.ItemArray);

                // a test with no devices and a command with no expected results
                var bare = new TestType { Test_name = "Inserted bare", Robot_type = 4, Required_loops = 1 };
                bare.Test_commands.Add(new TestCommandType { Command_id = 1, Loop_id = 1, Command_name = "Message", Pass_next_command = -1, Fail_next_command = "-1", Ok_button_text = DialogsUserButton.Ok });
                since = DateTime.Now;
                Manager.Insert_new_test(new List<TestType> { bare });
                added = BackendFixture.Wait_for<AddNewTestEvent>(null, 10000, since);
                Assert.Equal(0, added.Error_count);
                Assert.Equal("Message", Manager.Database_api.Send_query("SELECT [Command Name] FROM [Test Commands] WHERE [Test Id] = " + added.New_test_id, 240).Rows[0][0]);
            }
            finally
            {
                Manager.Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
            }
        }

        [Fact]
        public void Testing_param_to_change_is_encoded()
        {
            var message = new ApiMessageCommandType("Bit", 3, null, new List<ApiMessageParameterType>
            {
                new ApiMessageParameterType("Test", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value) { Calculated_value = 4 },
                new ApiMessageParameterType("Speed", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value) { Calculated_value = 300 },
            });
            // Each byte is written as {index:value}. The byte 4 gives {0:4}, and the short 300
            // splits into a high byte 1 and a low byte 44 (1 × 256 + 44 = 300), giving
            // {1:1}{2:44}.
            Assert.Equal("{0:4}{1:1}{2:44}", Manager.Get_testing_param_to_change(3, message));
        }

        /// <summary>
        /// Get_api_messges creates every device API, each of which sets the shared tables up for itself: the tables, the
        /// robot APIs' static fields and instances are put back afterwards for the other tests.
        /// </summary>
        [Fact]
        public void Api_message_catalogue_of_every_device()
        {
            Robot_ready();
            // Collects every static field that can be assigned (not const, not readonly) on
            // GlobalVariables and the robot API classes.
            var fields = new[] { typeof(GlobalVariables), typeof(RobotAPI), typeof(RkAPI), typeof(RsAPI), typeof(RcAPI), typeof(RxAPI) }
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
            var saved = fields.Select(f => f.GetValue(null)).ToList();
            TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> catalogue;
            try
            {
                catalogue = Manager.Get_api_messges();
            }
            finally
            {
                // Every saved value is written back, even if building the catalogue threw.
                for (int i = 0; i < fields.Count; i++)
                    fields[i].SetValue(null, saved[i]);
            }
            Assert.Contains(catalogue[DeviceType.Robot][RobotType.RK_robot], m => m.Name == "Telemetry");
            // The catalogue is keyed first by device type, then by robot type, and includes the
            // ATE and docking-station devices.
            Assert.Contains(DeviceType.Ate, catalogue.Keys);
            Assert.Contains(DeviceType.Docking_station, catalogue.Keys);
            // Four robot types are listed under the robot device.
            Assert.Equal(4, catalogue[DeviceType.Robot].Count);
        }
    }
}
