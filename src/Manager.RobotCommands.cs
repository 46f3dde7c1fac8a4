/*
 * Wraps the robot command API for the rest of the program. Most methods turn a name into a numeric
 * id, pass the call on to Robot_api, and report results through Publish events rather than return
 * values. Some methods hold their own logic. Fix_sd_card_debug repairs timestamps in SD card debug
 * logs. Robot_mainboard_replacement runs an ordered procedure that writes EEPROM values, branches
 * by robot type and waits for the link to come back. Robot_set_gsm_enable_flag writes a parameter
 * and reads it back to verify it. Shared state lives in Robot_info, GlobalVariables and
 * Robot_api's wait handles, and many calls block the thread with Thread.Sleep and robot timeouts.
 */
using Server.API;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Gives a " T*" timestamp to each row named in fixed_debugs, editing log_data in place.
        /// Each handled entry of fixed_debugs is rewritten as "entry =&gt; result", so the caller
        /// gets a report. Rows are found by value with IndexOf, so a duplicated row resolves to its
        /// first copy. Rows that cannot be timed are moved to unfixed_debugs and removed from
        /// log_data. date_time is set from the Date header row.
        /// </summary>
        public static void Fix_sd_card_debug(ref List<string> fixed_debugs, ref List<string> log_data, ref DateTime date_time, ref List<String> unfixed_debugs)
        {
            // Starts at 1, so the first entry of fixed_debugs is never processed or rewritten.
            for (int i = 1 ; i < fixed_debugs.Count ; i++ )
            {
                bool removed = false;
                string debug = fixed_debugs[i];
                int fixed_index = i; // the Date header row moves i past the Robot/File/Reset Info rows it fixes
                // Taken before any removal in this pass. The report step at the end reads log_data
                // at this index only when the row was kept.
                int debug_index = log_data.IndexOf(debug);

                // Serial-number header at row 0: it gets the time token of the Date row below it
                // plus ":00". Row 1 is expected as space-separated "Date d/m/y time", so data[2]
                // is the time. A shorter row throws, and the exception is only logged.
                if (log_data.IndexOf(debug) == 0 && (debug.StartsWith("Robot S/N ")))
                {
                    try
                    {
                        string[] data = log_data[1].Split(' ');
                        string[] dmy = data[1].Split('/');
                        log_data[0] = log_data[0] + "  T*" + data[2] + ":00";
                    }
                    catch (Exception e1)
                    {
                        Catch_exception(e1, "Fix_sd_card_debug", 1597, "");
                    }
                }
                else if (log_data.IndexOf(debug) == 1 && (debug.StartsWith("Date ")))
                {
                    try
                    {
                        string[] data = log_data[1].Split(' ');
                        string[] dmy = data[1].Split('/');
                        log_data[1] = log_data[1] + " T*" + data[2] + ":01";
                        if (log_data[2].Contains("Robot Info") && !log_data[2].Contains(" T*")) { log_data[2] = log_data[2] + " T*" + data[2] + ":02"; i++; }
                        if (log_data[3].Contains("File Info") && !log_data[3].Contains(" T*")) { log_data[3] = log_data[3] + " T*" + data[2] + ":03"; i++; }
                        if (log_data[4].Contains("Reset Info") && !log_data[4].Contains(" T*")) { log_data[4] = log_data[4] + " T*" + data[2] + ":03"; i++; }
                        date_time = new DateTime((Convert.ToInt16(dmy[2])), (Convert.ToInt16(dmy[1])), (Convert.ToInt16(dmy[0])));
                    }
                    catch (Exception e1)
                    {
                        Catch_exception(e1, "Fix_sd_card_debug", 1632, "");
                    }
                }
                else if (debug.StartsWith(" T*") || (debug.StartsWith(" T*".Replace(" ", "")) && debug.Length < 14) || debug == string.Empty || debug == " ")
                {
                    log_data.Remove(debug);
                    removed = true;
                }
                else if (debug.Split(new[] { " T*".Replace(" ", "") }, StringSplitOptions.None).Count() == 2)
                {
                    log_data[debug_index] = debug.Replace(" T*".Replace(" ", ""), " T*");
                }
                else if (!debug.Contains(" T*"))
                {
                    try
                    {
                        // Last row: nothing follows it, so it takes the midpoint of the two rows
                        // before it. For example, 10:00:00:00 and 10:00:02:00 give 10:00:01:00.
                        if ((debug_index + 1) == log_data.Count)
                        {
                            DateTime befor = DateTime.ParseExact(log_data[debug_index - 2].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime after = DateTime.ParseExact(log_data[debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[debug_index] = log_data[debug_index] + " T*" + ((befor + new TimeSpan((after - befor).Ticks / 2))).ToString("HH:mm:ss:ff");
                        }
                        else if (!log_data[debug_index + 1].Contains("T"))
                        {
                            string[] previous_row_parts = log_data[debug_index - 1].Split('*');
                            log_data[debug_index] = log_data[debug_index] + " T*" + previous_row_parts[1];
                        }
                        else if (log_data[debug_index + 1].StartsWith("T"))
                        {
                            DateTime befor = DateTime.ParseExact(log_data[debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime after = DateTime.ParseExact(log_data[debug_index + 1].Remove(0, 2), "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[debug_index] = log_data[debug_index] + " T*" + (((befor + new TimeSpan((after - befor).Ticks / 2)))).ToString("HH:mm:ss:ff");
                        }
                        else
                        {
                            DateTime befor = DateTime.ParseExact(log_data[debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime after = DateTime.ParseExact(log_data[debug_index + 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[debug_index] = log_data[debug_index] + " T*" + (((befor + new TimeSpan((after - befor).Ticks / 2)))).ToString("HH:mm:ss:ff");
                        }
                    }
                    catch (Exception)
                    {
                        unfixed_debugs.Add(debug);
                        log_data.Remove(debug);
                        removed = true;
                    }
                }
                else
                {
                    unfixed_debugs.Add(debug);
                    log_data.Remove(debug);
                    removed = true;
                }

                // Writes into the entry at fixed_index, which the Date case's i++ does not shift.
                // For kept rows, debug_index still points at the row because nothing was removed
                // in this pass.
                if (removed)
                    fixed_debugs[fixed_index] = fixed_debugs[fixed_index] + " => " + "Removed.";
                else
                    fixed_debugs[fixed_index] = fixed_debugs[fixed_index] + " => " + log_data[debug_index];
            }
        }

        /// <summary>
        /// Reads every line of the file and returns all of them as a list. The index search calls
        /// First, which throws InvalidOperationException when no line contains auto_stop, so in
        /// that case the caller gets an exception instead of a list.
        /// </summary>
        public static List<string> Cut_debug_by_time_stamp(string file_path, string auto_stop, int time_range = 5)
        {
            var debug_list = System.IO.File.ReadAllLines(file_path);
            int first_match = debug_list.Select((s, i) => new { Str = s, Index = i }).Where(x => x.Str.Contains(auto_stop)).Select(x => x.Index).ToList().First();

            return debug_list.ToList();
        }
        /// <summary>
        /// Sends miscellaneous command 66 with a single byte, 1 to enable and 0 to disable, without
        /// waiting for an ack. It is sent only when the robot link is BLE and the robot is RX or
        /// RK; otherwise nothing happens.
        /// </summary>
        public static void Enable_ble_debug(bool enable)
        {
            if (Get_connection_type(GlobalVariables.DeviceType.Robot) == GlobalVariables.ConnectionType.Ble && (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot || Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot))
                Robot_api.Robot_send_miscellaneous(66, new List<byte>() { Convert.ToByte(enable) }, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
        }
        /// <summary>
        /// Replaces Robot_sensors_state with a new dictionary mapping keys 0 to 14 to the first 15
        /// values of robot_state. The new dictionary is assigned before it is filled. A list
        /// shorter than 15 throws ArgumentOutOfRangeException part way through and leaves it partly
        /// filled. Values past index 14 are ignored. Code holding the old dictionary reference
        /// keeps the old values.
        /// </summary>
        public static void Analayze_navigation_debug(List<double> robot_state)
        {

            GlobalVariables.RobotState.Robot_sensors_state = new Dictionary<int, double>();
            GlobalVariables.RobotState.Robot_sensors_state.Add(0, robot_state[0]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(1, robot_state[1]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(2, robot_state[2]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(3, robot_state[3]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(4, robot_state[4]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(5, robot_state[5]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(6, robot_state[6]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(7, robot_state[7]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(8, robot_state[8]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(9, robot_state[9]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(10, robot_state[10]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(11, robot_state[11]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(12, robot_state[12]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(13, robot_state[13]);
            GlobalVariables.RobotState.Robot_sensors_state.Add(14, robot_state[14]);
        }
        /// <summary>
        /// Accepts a MiscellaneousType member name or a decimal string. When the name lookup gives
        /// -1 and the text parses as an int, that number is the id; "66" sends type 66. Text that
        /// is neither is forwarded as -1. With wait_for_ack false, the send result is ignored and
        /// true is returned.
        /// </summary>
        public static bool Robot_miscellaneous(string miscellaneous_type, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            int misc_type_parameter = Get_index_of_enum_value("MiscellaneousType", miscellaneous_type);
            if (misc_type_parameter == -1 && int.TryParse(miscellaneous_type, out int misc_int)) misc_type_parameter = misc_int;
            bool result = Robot_api.Robot_send_miscellaneous(misc_type_parameter, parameters, wait_for_ack, max_waiting_time);
            if (wait_for_ack)
                return result;
            else
                return true;
        }
        /// <summary>
        /// Runs a factory default and reports it. With show_message_to_user, a FactoryDefaultEvent
        /// carries a success or failure message built from the enum name. Otherwise a GeneralEvent
        /// carries only the result. The outcome is logged in both cases.
        /// </summary>
        public static void Robot_factory_default(RobotAPI.FactoryDefaultType factory_default_type, bool wait_for_ack = false, int max_waiting_time = LONG_TIME_FOR_ROBOT_RESPONSE, bool show_message_to_user = false)
        {
            bool result = Robot_api.Factory_default_performe(factory_default_type, wait_for_ack, max_waiting_time);
            if (show_message_to_user)
            {
                string message = string.Empty;
                if (result)
                    message = GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()) + " success.";
                else
                    message = GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()) + " failed.";

                Publish(new FactoryDefaultEvent(result, message, factory_default_type));
            }
            else
                Publish(new GeneralEvent(factory_default: result));

            Add_line_to_log_file("Factory default " + GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()), result.ToString());
        }
        /// <summary>
        /// Sends a reset and returns that call's result. With wait_for_wake_up it sleeps
        /// SHORT_TIME_FOR_ROBOT_RESPONSE and then makes one 3000 ms dummy poll to give the robot
        /// time to come back. The poll's result is not returned, so a robot that stays silent still
        /// yields the reset result.
        /// </summary>
        public static bool Robot_reset(bool wait_for_wake_up, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            bool result = Robot_api.Reset(wait_for_ack, max_waiting_time);
            if (wait_for_wake_up)
            {
                Thread.Sleep(SHORT_TIME_FOR_ROBOT_RESPONSE);
                Robot_dummy(3000);
            }
            return result;
        }
        /// <summary>
        /// Liveness probe: reports whether the robot answered a dummy message within
        /// max_waiting_time. Robot_reset and Wait_for_robot_response use it.
        /// </summary>
        public static bool Robot_dummy(int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            return Robot_api.Dummy(max_waiting_time);
        }
        public static void Final_test_enable()
        {
            Robot_api.Final_test_enable();
        }
        public static GlobalVariables.RobotType Robot_get_type(bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            return (Robot_api.Robot_get_type(wait_for_ack, max_waiting_time));
        }
        public static void Robot_fake_button_press(byte button_index)
        {
            Robot_api.Robot_fake_button_press(button_index);
        }
        public static void Robot_mow_motors_enable(Int16 time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            Robot_api.Mow_motors_enable(time, left_pwm, right_pwm, left_direction, right_direction);
        }
        public static void Robot_drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            Robot_api.Drive_motors_enable(left_direction, right_direction, left_pwm, right_pwm);
        }
        /// <summary>
        /// Moves a robot's identity onto a new mainboard. Steps run in order and stop at the first
        /// failure, which publishes a MainboardReplecementEvent with a message. The steps are: read
        /// the board serial number, register the replacement with PriorityAPI, write the robot
        /// serial number and software version to EEPROM, refresh RX telemetry, apply the
        /// type-specific step, then wait for BLE reconnection. The return value is always null;
        /// callers learn the outcome only from the event.
        /// </summary>
        public static Task Robot_mainboard_replacement(string serial_number)
        {
            string return_message = string.Empty;
            try
            {
                Add_line_to_log_file("Mainboard Replacement",
                    "Start, " + "Robot serial- " + serial_number + ", " +
                    "Mainboard_serial_number - " + Robot_info.Mainboard_serial_number);

                int eeprom_index = Get_index_of_enum_value("EepromStringId", "API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER");
                // Reads only the mainboard serial-number string (same start and end index), so
                // Robot_info.Mainboard_serial_number is current before it is checked and sent on.
                if (!Get_robot_eeprom_strings(eeprom_index, eeprom_index, LONG_TIME_FOR_ROBOT_RESPONSE) || Robot_info.Mainboard_serial_number == string.Empty)
                {
                    return_message = "The mainboard replacement process has failed due to a missing mainboard serial number.";

                    Add_line_to_log_file("Mainboard Replacement", "can't get mainboard serial number");
                    Publish(new MainboardReplecementEvent(return_message));
                    return null;
                }
                // A serial number equal to this fixed literal is rejected with the same message as
                // a missing one.
                if (Robot_info.Mainboard_serial_number == "ÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿ")
                {
                    return_message = "The mainboard replacement process has failed due to a missing mainboard serial number.";

                    Add_line_to_log_file("Mainboard Replacement", "can't get mainboard serial number");
                    Publish(new MainboardReplecementEvent(return_message));
                    return null;
                }

                // The reply is used twice. If it is empty or reports an unsuccessful procedure,
                // the procedure stops here. Otherwise it is parsed below as the software version,
                // so it must be a plain unsigned integer. Any other text makes UInt32.Parse throw,
                // and the catch then publishes this reply as the message.
                return_message = PriorityAPI.Update_priority_parameters(serial_number, (int)Robot_info.Robot_type, Robot_info.Mainboard_version, Robot_info.Mainboard_serial_number, API.PriorityAPI.PriorityUpadateParamsProcedure.Mainboard_replacement);
                Add_line_to_log_file("Mainboard Replacement", "Mainboard_replacement_result - " + return_message);
                if (return_message == string.Empty || (return_message.Contains("Replacement procedure was: Unsuccessful")))
                {
                    Publish(new MainboardReplecementEvent(return_message));
                    return null;
                }

                eeprom_index = Get_index_of_enum_value("EepromStringId", "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER");
                // Writes the caller's robot serial number into the new board's robot serial EEPROM
                // string.
                if (!Robot_api.Robot_set_eeprom_string(eeprom_index, serial_number))
                {
                    return_message = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";

                    Add_line_to_log_file("Mainboard Replacement", "Set eeprom string fail 1");
                    Publish(new MainboardReplecementEvent(return_message));
                    return null;
                }

                eeprom_index = Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_SOFTWARE_VERSION");
                uint software_version = UInt32.Parse(return_message);
                Add_line_to_log_file("Mainboard Replacement", "software_version - " + software_version);

                // Stores the parsed version in the software-version EEPROM parameter, with
                // wait_for_ack false and the long timeout. A false result stops the procedure.
                if (!Robot_api.Robot_set_eeprom_param((byte)eeprom_index, software_version, false, LONG_TIME_FOR_ROBOT_RESPONSE))
                {
                    return_message = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                    Add_line_to_log_file("Mainboard Replacement", "Set eeprom string fail 2");

                    Publish(new MainboardReplecementEvent(return_message));
                    return null;
                }

                // RX robots must answer a telemetry request before continuing. The handle is reset
                // before the request so that a signal left from an earlier reply cannot satisfy
                // the wait.
                if (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                {
                    Robot_api.Api_params_returned.Reset();
                    Robot_api.Robot_get_telemetry();
                    if (!Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
                    {
                        return_message = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";

                        Add_line_to_log_file("Mainboard Replacement", "RX get telemetry failed");
                        Publish(new MainboardReplecementEvent(return_message));
                        return null;
                    }
                }
                // RS and RC robots get a hardware factory default followed by a further
                // LONG_TIME_FOR_ROBOT_RESPONSE pause; that factory default's result is not checked
                // here. RX robots get a model id. Any other type, RK included, ends the procedure
                // with "Invalid Robot Type".
                switch (Robot_info.Robot_type)
                {
                    case GlobalVariables.RobotType.RS_robot:
                    case GlobalVariables.RobotType.RC_robot:
                        Robot_factory_default(RobotAPI.FactoryDefaultType.Factory_default_hardware, true, LONG_TIME_FOR_ROBOT_RESPONSE * 1 + 500);
                        Thread.Sleep(LONG_TIME_FOR_ROBOT_RESPONSE);
                        break;
                    case GlobalVariables.RobotType.RX_robot:
                        eeprom_index = Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ROBOT_MODEL_ID");
                        uint robot_model = 0;
                        // The model id equals the version up to 3 and is one less above it:
                        // version 3 gives 3, version 5 gives 4.
                        if (software_version <= 3)
                            robot_model = software_version;
                        else
                            robot_model = software_version - 1;

                        if (!Robot_api.Robot_set_eeprom_param(eeprom_index, robot_model, false, LONG_TIME_FOR_ROBOT_RESPONSE))
                        {
                            return_message = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";

                            Publish(new MainboardReplecementEvent(return_message));
                            return null;
                        }
                        break;
                    case GlobalVariables.RobotType.RK_robot:
                    case GlobalVariables.RobotType.None:
                    default:
                        return_message = "Invalid Robot Type";
                        Publish(new MainboardReplecementEvent(return_message));
                        return null;
                }

                // Three rounds follow: the first sends bluetooth_mainboard_serial_number, the next
                // two send bluetooth_device_name. Each round sends its command, then makes up to
                // 20 checks, each sleeping 250 ms and waiting up to 250 ms for BLE, so up to about
                // 10 s. A round ends when BLE connects. Otherwise it repeats while UART is not
                // connected and the robot is not RX, so an RX robot gets one try per round.
                Add_line_to_log_file("Mainboard Replacement", " set ble device name start");
                int millis_to_wait = 250;
                int attempts = 20;
                bool ble_connected = false;
                do
                {
                    Thread.Sleep(millis_to_wait);
                    Robot_miscellaneous("bluetooth_mainboard_serial_number", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                    for (int i = 0; i < attempts; i++)
                    {
                        Thread.Sleep(millis_to_wait);
                        if (Robot_api.Wait_for_ble_connection(millis_to_wait))
                        {
                            ble_connected = true;
                            break;
                        }
                    }
                    if (ble_connected)
                        break;
                    Thread.Sleep(millis_to_wait);
                } while (!Robot_api.Wait_for_uart_connection(millis_to_wait) && (Robot_info.Robot_type != GlobalVariables.RobotType.RX_robot));

                Thread.Sleep(millis_to_wait);
                ble_connected = false;
                // Second round, same pattern, sending bluetooth_device_name.
                do
                {
                    Thread.Sleep(millis_to_wait);
                    Robot_miscellaneous("bluetooth_device_name", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                    for (int i = 0; i < attempts; i++)
                    {
                        Thread.Sleep(millis_to_wait);
                        if (Robot_api.Wait_for_ble_connection(millis_to_wait))
                        {
                            ble_connected = true;
                            break;
                        }
                    }
                    if (ble_connected)
                        break;
                    Thread.Sleep(millis_to_wait);
                } while (!Robot_api.Wait_for_uart_connection(millis_to_wait) && (Robot_info.Robot_type != GlobalVariables.RobotType.RX_robot));
                Thread.Sleep(millis_to_wait);
                ble_connected = false;
                // Third round, identical to the second.
                do
                {
                    Thread.Sleep(millis_to_wait);
                    Robot_miscellaneous("bluetooth_device_name", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                    for (int i = 0; i < attempts; i++)
                    {
                        Thread.Sleep(millis_to_wait);
                        if (Robot_api.Wait_for_ble_connection(millis_to_wait))
                        {
                            ble_connected = true;
                            break;
                        }
                    }
                    if (ble_connected)
                        break;
                    Thread.Sleep(millis_to_wait);
                } while (!Robot_api.Wait_for_uart_connection(millis_to_wait) && (Robot_info.Robot_type != GlobalVariables.RobotType.RX_robot));
                Add_line_to_log_file("Mainboard Replacement", " set ble device name finished");


                // Success text listing the calibrations to run. Only RS, RC and RX robots reach
                // this point, and each gets its own list.
                return_message = "Mainboard Replacement procedure Finished Successfully." + Environment.NewLine +
                                 "Factory default hardware was done." + Environment.NewLine +
                                 "Note: These Calibrations must be executed:" + Environment.NewLine;
                if (Robot_info.Robot_type == GlobalVariables.RobotType.RS_robot)
                {
                    return_message += "1. Wire Calibration." + Environment.NewLine +
                                      "2. Front Wheel Calibration." + Environment.NewLine +
                                      "3. Bumper Calibration." + Environment.NewLine +
                                      "4. Tilt Calibration.";
                }
                else if (Robot_info.Robot_type == GlobalVariables.RobotType.RC_robot)
                {
                    return_message += "1. Wire Calibration." + Environment.NewLine +
                                      "2. Front Wheel Calibration." + Environment.NewLine +
                                      "3. Tilt Calibration.";
                }
                else if (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                {
                    return_message += "1. Drive Calibration." + Environment.NewLine;
                }

                // Resets the robot and waits for it to wake before the success event is published
                // and the calibration state is reported.
                Robot_reset(true);

                Publish(new MainboardReplecementEvent(return_message));

                Robot_check_calibration_state();

                // Re-reads EEPROM strings from index 0 with -1 as the end argument, so Robot_info
                // is refreshed after the reset.
                Get_robot_eeprom_strings(0, -1, LONG_TIME_FOR_ROBOT_RESPONSE);


            }
            catch (Exception exception)
            {
                Publish(new MainboardReplecementEvent(return_message));
                Catch_exception(exception, "Robot_mainboard_replacement", 2048, "");
                return null;
            }
            return null;
        }
        /// <summary>
        /// Burns robot software. As an async void method, the caller cannot await it or catch its
        /// exceptions. When path is null, the file named by Robot_info.Software_update_version_path
        /// is taken from the local "Software Versions" folder and is first downloaded over HTTP if
        /// no local copy exists.
        /// </summary>
        public async static void Robot_burnning(GlobalVariables.RobotType robot_type, string baud_rate, string path = null, string com_port = null, bool verify = false)
        {
            if (path == null)
            {
                // Only the file name of the server path is kept. The local full path is stored in
                // the shared software_version_local_full_path field.
                string software_version_file_name = Path.GetFileName(Robot_info.Software_update_version_path);
                software_version_local_full_path = Application_local_folder_path + "Software Versions\\" + software_version_file_name;
                if (!(File.Exists(software_version_local_full_path)))
                {
                    long server_software_version_size = 0;
                    try
                    {
                        await File_download_http(Robot_info.Software_update_version_path, software_version_local_full_path);
                        server_software_version_size = new FileInfo(software_version_local_full_path).Length;
                    }
                    catch (Exception) { } // a failed download counts as no file on the server
                    // A size of 0, from a failed download or an empty file, is reported as not
                    // found on the server. path is still set to the local location, and the burn
                    // runs either way.
                    if (server_software_version_size == 0)
                        Publish(new UpdateProgressBarEvent(GlobalVariables.ProcesState.file_download, 0, "Can't find the file in the server, Please check your FTP connection."));
                    else
                        Publish(new UpdateProgressBarEvent(GlobalVariables.ProcesState.file_download, 0, "Download burning file"));
                }
                path = software_version_local_full_path;
            }

            await Burn_new_software_verion(robot_type, baud_rate, path, com_port, verify);
            // After burning, periodic communication is switched back on with 0 as its second
            // argument, and EEPROM strings 0 to 3 are read.
            Robot_enable_periodic_communication(true, 0);
            Get_robot_eeprom_strings(0, 3, LONG_TIME_FOR_ROBOT_RESPONSE);
        }
        public static void Robot_remote_control(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            Robot_api.Remote_control_enable(mow_enable, down_enable, up_enable, right_enable, left_enable);
        }
        /// <summary>
        /// Writes the GSM enable flag as 0 or 1 and checks it by reading it back. Each attempt
        /// waits 400 ms after the write and resets Eeprom_params_received before the read request,
        /// so an older signal cannot pass the wait. An attempt succeeds only when the value read
        /// equals the value written. Returns false after max_retry failed attempts, and at once
        /// when max_retry is 0 or less.
        /// </summary>
        public static bool Robot_set_gsm_enable_flag(bool gsm_enable, int max_retry = 3)
        {
            uint gsm_enable_value = Convert.ToUInt32(gsm_enable);
            short eeprom_param = (short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_GSM");
            for (int retry = 0; retry < max_retry; retry++)
            {
                Robot_api.Robot_set_eeprom_param(eeprom_param, gsm_enable_value, false, LONG_TIME_FOR_ROBOT_RESPONSE);
                Thread.Sleep(400);
                Robot_api.Eeprom_params_received.Reset();
                Robot_api.Robot_get_eeprom_param(eeprom_param);
                if (Robot_api.Eeprom_params_received.WaitOne(TIME_FOR_ROBOT_RESPONSE) && RobotAPI.Requested_eeprom_param_value == gsm_enable_value)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Compares the robot's ROM CRC with the expected Robot_info.Rom_crc and publishes a
        /// RomCrcTestEvent. With no expected value, it reports failure without contacting the
        /// robot. The request is tried up to three times.
        /// </summary>
        public static void Robot_check_rom_crc()
        {
            if (!Robot_info.Rom_crc.HasValue)
            {
                Publish(new RomCrcTestEvent(false, 0, "Unknown Rom CRC", false));
                return;
            }

            bool robot_connected = false;
            for (int i = 0; i < 3; i++)
            {
                if (Robot_api.Robot_get_rom_crc(true, ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME))
                {
                    robot_connected = true;
                    break;
                }
            }
            // The CRC is read from the stored response table even when all three requests failed.
            // In that case it comes from whatever response is already stored, and the
            // no-connection event still carries it.
            int rom_crc = (int)Robot_api.Response_info[Get_api_message_id("rom_memory_test", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter;

            if (!robot_connected)
                Publish(new RomCrcTestEvent(false, rom_crc, "No Connection to Robot", robot_connected));
            else
            {
                if (Robot_info.Rom_crc == rom_crc)
                    Publish(new RomCrcTestEvent(true, rom_crc, "", robot_connected));
                else
                    Publish(new RomCrcTestEvent(false, rom_crc, "", robot_connected));
            }
        }
        /// <summary>
        /// Publishes a GeneralEvent with Send_rom_crc set. Rom_crc stays null when none of the
        /// three requests succeeds, so receivers can tell a missing reply from a CRC of 0.
        /// </summary>
        public static void Robot_get_rom_crc()
        {
            GeneralEvent general_event = new GeneralEvent();
            general_event.Send_rom_crc = true;
            general_event.Rom_crc = null;

            for (int i = 0; i < 3; i++)
            {
                if (Robot_api.Robot_get_rom_crc(true, ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME))
                {
                    general_event.Rom_crc = (int)Robot_api.Response_info[Get_api_message_id("rom_memory_test", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter;
                    break;
                }
            }

            Publish(general_event);
        }
        /// <summary>
        /// Sends an API message by name and returns the byte array from Robot_send_api_message. For
        /// Eeprom_param_set, each value is expanded by Convert_long_value_to_byte_array. For every
        /// other message only the low byte is kept, so 300 becomes 44. A null parameter list sends
        /// no parameter bytes.
        /// </summary>
        public static byte[] Robot_api_message(string api_message_name, List<uint> parameters = null, int parameter_id = 0, byte bitmap = 0, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            List<byte> parameter_bytes = new List<byte>();
            int api_message_id = Get_index_of_enum_value("ApiMessageId", api_message_name);
            foreach (uint param in parameters ?? new List<uint>())
            {
                if (api_message_name == "Eeprom_param_set")
                {
                    parameter_bytes.AddRange(GlobalFunctions.Convert_long_value_to_byte_array(param).ToList());
                }
                else
                {
                    parameter_bytes.Add((byte)param);
                }
            }
            return Robot_api.Robot_send_api_message(api_message_id, parameter_bytes, parameter_id, bitmap, wait_for_ack, max_waiting_time);
        }

        public static void Robot_check_calibration_state()
        {
            Publish(new CalibrationStateEvent(Robot_api.Get_calibrations_state()));
        }
        public static void Robot_set_mow_pwm(double pwm, int direction)
        {
            Robot_api.Robot_set_mow_pwm(pwm, direction);
        }
        public static void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            Robot_api.Robot_set_drive_pwm(pwm_left, pwm_right, direction_left, direction_right);
        }
        /// <summary>
        /// Turns periodic communication on, with 25000 as its second argument, before asking for
        /// the file list. The content request below does the same; deletion does not.
        /// </summary>
        public static void Get_sd_card_files_name()
        {
            Robot_enable_periodic_communication(true, 25000);
            Robot_api.Get_sd_card_files_name();
        }
        public static void Get_sd_card_files_content(List<string> files_name)
        {
            Robot_enable_periodic_communication(true, 25000);
            Robot_api.Get_sd_card_files_content(files_name);
        }
        public static void Delete_sd_card_files(List<string> files_name)
        {
            Robot_api.Delete_sd_card_file(files_name);
        }

        /// <summary>
        /// Polls with dummy messages until one is answered or max_waiting_time ms pass; -1 means no
        /// limit. Each failed poll can block up to SHORT_TIME_FOR_ROBOT_RESPONSE before the 10 ms
        /// delay. The limit is checked only between polls, so the wait can overrun it by about one
        /// poll. RobotResponseEvent is published whether the loop ended by an answer or a timeout.
        /// </summary>
        public async static void Wait_for_robot_response(bool publish_response = true, int max_waiting_time = -1)
        {
            Stopwatch waiting_time = new Stopwatch();
            waiting_time.Restart();

            while (!(Robot_dummy(SHORT_TIME_FOR_ROBOT_RESPONSE)) && (max_waiting_time == -1 || waiting_time.ElapsedMilliseconds < max_waiting_time))
            {
                await Task.Delay(10);
            }
            waiting_time.Stop();

            if (publish_response)
                Publish(new RobotResponseEvent());
        }

        /// <summary>
        /// Never returns null: callers get an empty list when the table is not loaded, and the
        /// shared table itself when it is.
        /// </summary>
        public static List<GlobalVariables.SoftwareVerions> Get_software_version_table()
        {
            if (GlobalVariables.Software_version_table != null)
                return GlobalVariables.Software_version_table;
            else
                return new List<GlobalVariables.SoftwareVerions>();
        }

        /// <summary>
        /// Re-reads the EEPROM parameters after the erase, so the event is built after the
        /// read-back. Both log tables are published, not only the erased one.
        /// </summary>
        public static void Erase_operation_log_data()
        {
            Robot_api.Erase_operation_log();
            Get_robot_eeprom_parameters(false, 0, -1, -1, 200);
            Publish(new OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }
        /// <summary>
        /// Same sequence as the operation-log erase, applied to the battery run-time log.
        /// </summary>
        public static void Erase_battery_run_time_log_data()
        {
            Robot_api.Erase_battery_run_time_log();
            Get_robot_eeprom_parameters(false, 0, -1, -1, 200);
            Publish(new OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }
        public static void Get_lawn_options_data()
        {
            Publish(new LawnOptionsResponseEvent(Robot_api.Get_lawn_options_table(), Robot_api.Get_lawn_options_info(), Robot_api.Get_lawn_options_alternative_info()));
        }
        public static void Get_operation_log_data()
        {
            Publish(new OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }

        /// <summary>
        /// The two overloads choose Robot_api's matching overload by the type of the info object.
        /// </summary>
        public static bool Send_lawn_options_data(GlobalVariables.LawnOptionsInfo lawn_options_info)
        {
            return Robot_api.Send_lawn_options_info(lawn_options_info);
        }
        public static bool Send_lawn_options_data(GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alt_info)
        {
            return Robot_api.Send_lawn_options_info(lawn_options_alt_info);
        }
        /// <summary>
        /// Copies each user setting's current EEPROM value into Param_value, matching Param_index
        /// against Parameter_id. Any exception is logged and gives false. Settings updated before
        /// the failure keep their new values.
        /// </summary>
        public static bool Save_user_setting()
        {
            try
            {
                for (int i = 0; i < GlobalVariables.User_settings_dictionary.Count(); i++)
                {
                    GlobalVariables.User_settings_dictionary[i].Param_value =
                        GlobalVariables.Eeprom_param_values.Find(eeprom => eeprom.Parameter_id == GlobalVariables.User_settings_dictionary[i].Param_index).Parameter_value;
                }
                return true;
            }
            catch (Exception exception)
            {
                Catch_exception(exception, "Save_user_setting", 2285, "");
                return false;
            }
        }

        /// <summary>
        /// Sets Robot_info.Robot_configuration from the first software-version entry whose robot
        /// type and mainboard-version list match the connected robot, then publishes it. Returns
        /// false without publishing when the table is missing, the robot is not connected, or the
        /// lookup throws.
        /// </summary>
        static bool Find_robot_configuration()
        {
            if (GlobalVariables.Software_version_table != null && Robot_info.Is_connected)
            {
                try
                {
                    Robot_info.Robot_configuration = GlobalVariables.Software_version_table.Find(software_version => software_version.Robot_type == (int)Robot_info.Robot_type && software_version.Mainboard_versions.Contains(Robot_info.Mainboard_version)).Configuration;
                    Publish(new RobotConfigurationEvent(Robot_info.Robot_type, Robot_info.Robot_configuration));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Flattens the selected message's parameters into byte positions and values for
        /// Convert_db_complex_list_to_string. range1 holds running byte offsets across the whole
        /// message, and range2 holds the bytes of each calculated value. For example, parameters
        /// Byte, Short, Long get offsets [0], [1, 2] and [3, 4, 5, 6]. Any other type adds an entry
        /// with both ranges empty and does not advance the offset.
        /// </summary>
        public static string Get_testing_param_to_change(int api_message_id, GlobalVariables.ApiMessageCommandType Selected_api_message)
        {
            List<GlobalVariables.DBComplexStringParse> api_message_params = new List<GlobalVariables.DBComplexStringParse>();
            GlobalVariables.DBComplexStringParse testing_param;
            int range1_index = 0;
            foreach (GlobalVariables.ApiMessageParameterType api_param in Selected_api_message.Parameters)
            {
                testing_param = new GlobalVariables.DBComplexStringParse();
                switch (api_param.Type)
                {
                    case GlobalVariables.ApiMessageParameterType.ParameterType.Byte:
                        testing_param.range1.Add(range1_index);
                        testing_param.range2.Add(api_param.Calculated_value);
                        range1_index++;
                        break;
                    case GlobalVariables.ApiMessageParameterType.ParameterType.Short:
                        // A Short takes two offsets and the two bytes from its conversion.
                        for (int i = 0; i < sizeof(short); i++)
                        {
                            testing_param.range1.Add(range1_index);
                            range1_index++;
                        }
                        byte[] short_byte = GlobalFunctions.Convert_short_value_to_byte_array((short)api_param.Calculated_value);
                        testing_param.range2.Add(short_byte[0]);
                        testing_param.range2.Add(short_byte[1]);
                        break;
                    case GlobalVariables.ApiMessageParameterType.ParameterType.Long:
                        // sizeof(int) is 4, matching the four bytes taken from the Long conversion
                        // below.
                        for (int i = 0; i < sizeof(int); i++)
                        {
                            testing_param.range1.Add(range1_index);
                            range1_index++;
                        }
                        byte[] long_byte = GlobalFunctions.Convert_long_value_to_byte_array((uint)api_param.Calculated_value);
                        testing_param.range2.Add(long_byte[0]);
                        testing_param.range2.Add(long_byte[1]);
                        testing_param.range2.Add(long_byte[2]);
                        testing_param.range2.Add(long_byte[3]);
                        break;
                    default:
                        break;
                }
                api_message_params.Add(testing_param);
            }
            return GlobalFunctions.Convert_db_complex_list_to_string(api_message_params);
        }
    }
}
