/*
 * Runs the robot jobs end to end. Each test calls Manager, then waits on the events BackendFixture
 * records or reads Manager's cached values, and compares them with what the robot process answers.
 * Every test first calls Robot_ready. Tests that change the robot's state write the old values
 * back in a finally, because all tests of the Backend collection share one connected robot. The
 * robot's SD folder and pid file are found under the RUN folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot jobs through Manager, against the robot stand-in (stubs/robot) on the serial link.
    /// </summary>
    [Collection("Backend")]
    public class RobotTests
    {
        /// <summary>
        /// One minute, in milliseconds, for connection waits.
        /// </summary>
        const int WAIT = 60000;
        static readonly string Run = Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run";

        /// <summary>
        /// Once a wait for the robot has failed this stays true, so later tests fail at the first
        /// assert instead of waiting again.
        /// </summary>
        static bool robot_missing;

        /// <summary>
        /// Gives the numeric value of a named enum member, or -1 for an unknown name, as the last
        /// test checks.
        /// </summary>
        static int Index(string type, string name) => Manager.Get_index_of_enum_value(type, name);
        /// <summary>
        /// Reads a cached telemetry value by its key in Telemetry_data_dictionary; it is only
        /// current after a Get_robot_telemetry call.
        /// </summary>
        static int Telemetry(string name) => (int)Manager.Get_robot_telemetry_by_index(Telemetry_data_dictionary[name]);

        /// <summary>
        /// Waits (bounded) until the robot is connected and its settings are read, as after the fixture's start.
        /// </summary>
        static void Robot_ready()
        {
            Assert.False(robot_missing, "no robot found: is the robot line open in another program?");
            // Half of WAIT (30 s) is given to the connection event, which also needs the robot
            // info to be set; after that the settings get up to the full WAIT.
            robot_missing = BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && Manager.Get_robot_info() != null, WAIT / 2) == null;
            Assert.False(robot_missing, "no robot found: is the robot line open in another program?");
            var watch = Stopwatch.StartNew();
            while (!Received_all_robot_settings && watch.ElapsedMilliseconds < WAIT)
                Thread.Sleep(50);
            Assert.True(Received_all_robot_settings);
        }

        [Fact]
        public void Find_robot_connects_and_reads_the_robot_identity()
        {
            Robot_ready();
            RobotConfigurationInfo info = Manager.Get_robot_info();
            Assert.Equal(RobotType.RK_robot, info.Robot_type);
            Assert.NotEqual(0, info.Software_release_id);
            Assert.False(string.IsNullOrEmpty(info.Robot_serial_number));
            Assert.False(string.IsNullOrEmpty(info.Mainboard_serial_number));
            // The serial number in the robot info must match the EEPROM string with the
            // serial-number id.
            Assert.Equal(info.Robot_serial_number, Manager.Get_robot_eeprom_string_value_by_id(Index("EepromStringId", "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER")));
        }

        [Fact]
        public void Telemetry_is_read_and_published()
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            // The true result and a response event within 1 s after since show a fresh reply, not
            // cached values; the bounds below are the robot's reported ranges.
            Assert.True(Manager.Get_robot_telemetry());
            Assert.NotNull(BackendFixture.Wait_for<TelemetryResponseEvent>(null, 1000, since));
            Assert.InRange(Telemetry("battery_voltage"), 20000, 26000);
            Assert.InRange(Telemetry("battery_percent"), 1, 100);
            Assert.InRange(Telemetry("battery_current"), -5000, 5000);
            Assert.NotEqual(0, Telemetry("system_switch_voltage"));
        }

        [Fact]
        public void Eeprom_parameter_written_is_read_back()
        {
            Robot_ready();
            short id = (short)Index("EepromParameterId", "API_EEPROM_PARAM_ID_DS_BLE_RSSI_WIRE_ACQUISITION_THR");
            long old_value = Manager.Get_robot_eeprom_parameter_value_by_index(id);
            try
            {
                // The value is read back from Manager's cache and must also be published in a
                // response event. That wait has no since, so any recorded event with this index
                // and value counts.
                Assert.True(Manager.Set_robot_eeprom_param(id, (uint)(old_value + 7), true));
                Assert.Equal(old_value + 7, Manager.Get_robot_eeprom_parameter_value_by_index(id));
                Assert.NotNull(BackendFixture.Wait_for<EepromParameterResponseEvent>(e => e.Parameter_index == id && e.Parameter_value == old_value + 7, 1000));
            }
            finally
            {
                // Restores the value read before the test, even when an assertion fails.
                Manager.Set_robot_eeprom_param(id, (uint)old_value, true);
            }
        }

        [Fact]
        public void Eeprom_string_written_is_read_back()
        {
            Robot_ready();
            const int id = 4;
            DateTime since = DateTime.Now;
            try
            {
                // String id 4 is written and read back from the cache; the finally blanks it with
                // an empty string.
                Assert.True(Manager.Set_robot_eeprom_string(id, "TEST-STRING"));
                Assert.Equal("TEST-STRING", Manager.Get_robot_eeprom_string_value_by_id(id));
                Assert.NotNull(BackendFixture.Wait_for<EepromStringResponseEvent>(e => e.Success, 1000, since));
            }
            finally
            {
                Manager.Set_robot_eeprom_string(id, "");
            }
        }

        [Fact]
        public void Settings_saved_to_csv_are_loaded_back_into_the_robot()
        {
            Robot_ready();
            short id = (short)Index("EepromParameterId", "API_EEPROM_PARAM_ID_DS_BLE_RSSI_WIRE_ACQUISITION_THR");
            long old_value = Manager.Get_robot_eeprom_parameter_value_by_index(id);
            try
            {
                Assert.True(Manager.Set_robot_eeprom_param(id, 41, true));
                // Reads just this one parameter (range id..id) so that the cache holds 41 before
                // the save.
                Assert.True(Manager.Get_robot_eeprom_parameters(false, id, id));
                // Registers the parameter under a name, so the saved CSV is expected to hold the
                // line "id,rssi threshold,41".
                User_settings_dictionary.Add(new UserSettingType() { Param_index = id, Param_name = "rssi threshold" });
                Assert.True(Manager.Save_user_setting());
                Assert.True(Manager.Save_robot_setting());
                // The newest saved file is taken as the last one in key order.
                string path = Manager.Get_robot_settings_List().OrderBy(file => file.Key).Last().Value;
                Assert.Contains(id + ",rssi threshold,41", File.ReadAllText(path));

                // Writing 42 first gives the load a visible effect: the value must go back to 41
                // from the file.
                Assert.True(Manager.Set_robot_eeprom_param(id, 42, true));
                DateTime since = DateTime.Now;
                Manager.Load_robot_settings(path);
                Assert.True(BackendFixture.Wait_for<LoadSettingsResultEvent>(null, 1000, since).Sucess);
                Assert.Equal(41, Manager.Get_robot_eeprom_parameter_value_by_index(id));
            }
            finally
            {
                // The added user setting is removed so that later saves do not include it.
                User_settings_dictionary.RemoveAll(setting => setting.Param_index == id);
                Manager.Set_robot_eeprom_param(id, (uint)old_value, true);
            }
        }

        [Fact]
        public void Motor_and_miscellaneous_commands_reach_the_robot()
        {
            Robot_ready();
            try
            {
                // The 200 ms pause lets the robot apply the command before telemetry is read, and
                // the PWM values must come back as sent.
                Manager.Robot_drive_motors_enable(0, 0, 40, 60);
                Thread.Sleep(200);
                Assert.True(Manager.Get_robot_telemetry());
                Assert.Equal(40, Telemetry("drive_left_pwm"));
                Assert.Equal(60, Telemetry("drive_right_pwm"));
            }
            finally
            {
                // Motors are stopped even when an assertion fails.
                Manager.Robot_drive_motors_enable(0, 0, 0, 0);
            }
            try
            {
                Manager.Robot_mow_motors_enable(0, 30, 50, 0, 0);
                Thread.Sleep(200);
                Assert.True(Manager.Get_robot_telemetry());
                // The measured rpm is 12 times the commanded value: 30 gives 360 and 50 gives 600.
                Assert.Equal(30 * 12, Telemetry("mow_left_measured_rpm"));
                Assert.Equal(50 * 12, Telemetry("mow_right_measured_rpm"));
            }
            finally
            {
                // The mow motors are stopped in the finally as well.
                Manager.Robot_mow_motors_enable(0, 0, 0, 0, 0);
            }

            Manager.Robot_enable_periodic_communication(false); // no keep-alive answer overwrites the miscellaneous result
            try
            {
                // The pause gives any keep-alive reply already under way time to arrive before the
                // command is sent.
                Thread.Sleep(300);
                Assert.True(Manager.Robot_miscellaneous("eeprom_param_id_number", null, true));
                int misc = Index("ApiMessageId", "Miscellaneous");
                // The shared Miscellaneous slot of Response_info holds the misc type in parameter
                // 0 and the answer in parameter 1. Here the answer is the EEPROM count, which
                // Manager also keeps in Number_of_eeproms_in_robot.
                Assert.Equal(Index("MiscellaneousType", "eeprom_param_id_number"), Manager.Robot_api.Response_info[misc].api_parameters[0].parameter);
                Assert.Equal((long)Number_of_eeproms_in_robot, Manager.Robot_api.Response_info[misc].api_parameters[1].parameter);
            }
            finally
            {
                // Periodic communication is turned back on for the following tests.
                Manager.Robot_enable_periodic_communication(true, 0);
            }
        }

        [Fact]
        public void Reset_and_factory_default_are_acknowledged()
        {
            Robot_ready();
            Assert.True(Manager.Robot_reset(true, true, 1000));
            DateTime since = DateTime.Now;
            // The outcome of the factory default is not returned here; it arrives as a
            // GeneralEvent with Factory_default set.
            Manager.Robot_factory_default(RobotAPI.FactoryDefaultType.Factory_default_software, true, 1000);
            Assert.True(BackendFixture.Wait_for<GeneralEvent>(e => e.Factory_default != null, 1000, since).Factory_default);
        }

        [Fact]
        public void Calibration_state_and_rom_crc_are_read()
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            Manager.Robot_check_calibration_state();
            var calibration = BackendFixture.Wait_for<CalibrationStateEvent>(null, 1000, since);
            // The calibration state must have exactly the keys 2, 4 and 5, with at least one of
            // them true.
            Assert.Equal(new[] { 2, 4, 5 }, calibration.Calibrations_state.Keys.OrderBy(k => k));
            Assert.Contains(true, calibration.Calibrations_state.Values);

            Manager.Robot_get_rom_crc();
            // The same since is reused, so the CRC event may arrive after either call; it must
            // carry a non-zero CRC.
            var crc = BackendFixture.Wait_for<GeneralEvent>(e => e.Send_rom_crc == true, 1000, since);
            Assert.NotNull(crc.Rom_crc);
            Assert.NotEqual(0, crc.Rom_crc);
        }

        [Fact]
        public void Sd_card_files_are_listed_read_and_deleted()
        {
            Robot_ready();
            string folder = Environment.GetEnvironmentVariable("ROBOT_SD_DIR") ?? Path.Combine(Run, "robot-sd");
            const string name = "TEST.TXT";
            // The text is 7 + 7 + 450 + 1 = 465 one-byte characters, so its length equals the file
            // size the robot lists.
            string text = "line 1\nline 2 " + new string('x', 450) + "\n";
            File.WriteAllText(Path.Combine(folder, name), text);

            DateTime since = DateTime.Now;
            Manager.Get_sd_card_files_name();
            // Waits up to 5 s for the listing marked Proccess_end, then looks for the file by name
            // and size.
            var list = BackendFixture.Wait_for<SdCardEvent>(e => e.Sd_card_command == SdCardCommand.Get_files_name && e.Proccess_end, 5000, since);
            Assert.Contains(list.Sd_files, file => file.File_name == name && file.File_size == text.Length);

            Manager.Get_sd_card_files_content(new List<string> { name });
            var content = BackendFixture.Wait_for<SdCardEvent>(e => e.Sd_card_command == SdCardCommand.Get_file_content, 1000, since);
            Assert.Equal(name, content.File_name);
            Assert.Equal(text, content.File_content);

            Manager.Delete_sd_card_files(new List<string> { name });
            // Deletion is reported with the Delete_all_files command and the file name. The file
            // must leave both the folder and the global Sd_files list.
            Assert.NotNull(BackendFixture.Wait_for<SdCardEvent>(e => e.Sd_card_command == SdCardCommand.Delete_all_files && e.File_name == name, 1000, since));
            Assert.False(File.Exists(Path.Combine(folder, name)));
            Assert.DoesNotContain(Sd_files, file => file.File_name == name);
        }

        [Fact]
        public void Operation_and_battery_logs_are_built_and_erased()
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            Manager.Get_operation_log_data();
            var logs = BackendFixture.Wait_for<OperationLogResponseEvent>(null, 1000, since);
            // Both tables must have 10 rows, with at least one operation row dated.
            Assert.Equal(10, logs.Operation_events_log_table.Rows.Count);
            Assert.Equal(10, logs.Battery_run_time_log_table.Rows.Count);
            Assert.Contains(logs.Operation_events_log_table.Rows.Cast<System.Data.DataRow>(), row => (string)row["Operation Date"] != "Not Set");
            long volt = Manager.Get_robot_eeprom_parameter_value_by_index(111);
            // The battery voltage in row 0 mirrors parameter 111 and shows "Not Set" when the
            // parameter holds 65535.
            Assert.Equal(volt == 65535 ? "Not Set" : volt.ToString(), logs.Battery_run_time_log_table.Rows[0]["Battery Voltage"]);

            // an unset stop reason and zone (read as -1) leave the table whole
            var unset = Eeprom_param_values.Where(p => p.Parameter_id == 230 || p.Parameter_id == 240).ToDictionary(p => p, p => p.Parameter_value);
            // Parameters 230 and 240 must both be in the cache. Only the cached copies are set to
            // -1, nothing is written to the robot, and the finally puts the cached values back.
            Assert.Equal(2, unset.Count);
            try
            {
                foreach (var cell in unset.Keys)
                    cell.Parameter_value = -1;
                since = DateTime.Now;
                Manager.Get_operation_log_data();
                Assert.Equal(10, BackendFixture.Wait_for<OperationLogResponseEvent>(null, 1000, since).Operation_events_log_table.Rows.Count);
            }
            finally
            {
                foreach (var cell in unset)
                    cell.Key.Parameter_value = cell.Value;
            }

            // the battery log cells (81..130), to be written back after the erase
            var battery_log = Eeprom_param_values.Where(p => p.Parameter_id >= 81 && p.Parameter_id <= 130).ToDictionary(p => p.Parameter_id, p => p.Parameter_value);
            try
            {
                since = DateTime.Now;
                // The erase publishes a rebuilt log in which every battery row reads "Not Set",
                // and parameter 111 reads 65535, the unset value from the check above.
                Manager.Erase_battery_run_time_log_data();
                logs = BackendFixture.Wait_for<OperationLogResponseEvent>(null, 1000, since);
                Assert.All(logs.Battery_run_time_log_table.Rows.Cast<System.Data.DataRow>(), row => Assert.Equal("Not Set", row["Battery Voltage"]));
                Assert.Equal(65535, Manager.Get_robot_eeprom_parameter_value_by_index(111));
            }
            finally
            {
                // Each saved cell from 81 to 130 found in the cache is written back to the robot.
                foreach (var cell in battery_log)
                    Manager.Set_robot_eeprom_param(cell.Key, (uint)cell.Value, true);
            }

            // The since value still dates from before the erase, so any lawn options event
            // carrying alternative info after it counts.
            Manager.Get_lawn_options_data();
            Assert.NotNull(BackendFixture.Wait_for<LawnOptionsResponseEvent>(e => e.Lawn_options_alternative_info != null, 1000, since));
        }

        [Fact]
        public void Lost_connection_is_reported_and_the_robot_found_again()
        {
            Robot_ready();
            // The pid of the robot process, read from the RUN folder.
            string pid = File.ReadAllText(Path.Combine(Run, "robot.pid")).Trim();
            DateTime since = DateTime.Now;
            try
            {
                // A STOP signal pauses the process. Manager must then report RobotType.None and
                // drop the robot info within WAIT.
                Process.Start("kill", "-STOP " + pid).WaitForExit(); // the stand-in stops answering
                Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.None, WAIT, since));
                Assert.Null(Manager.Get_robot_info());
            }
            finally
            {
                // The process is resumed in the finally, so a failed wait does not leave it paused
                // for later tests.
                Process.Start("kill", "-CONT " + pid).WaitForExit();
            }
            // The same since also covers the reconnection, and Robot_ready then waits for the
            // settings again.
            Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot, WAIT, since));
            Robot_ready();
        }

        [Fact]
        public void Harmless_mistakes_leave_the_robot_connected()
        {
            Robot_ready();
            DateTime since = DateTime.Now;
            // An unknown misc name has index -1, yet Robot_miscellaneous still returns true.
            // Find_robot with an empty or null name must not drop the link either: no connection
            // change event may appear since the start, and the robot info stays set.
            Assert.Equal(-1, Index("MiscellaneousType", "no_such_command"));
            Assert.True(Manager.Robot_miscellaneous("no_such_command", null));
            Manager.Find_robot(true, "");
            Manager.Find_robot(true, null);
            Thread.Sleep(300);
            Assert.Null(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(null, 0, since));
            Assert.NotNull(Manager.Get_robot_info());
        }
    }
}
