/*
 * Implements the RK robot's command set on top of RobotAPI. Its methods pack parameters into byte
 * lists, wrap them with Robot_prepare_packet_to_send and send them with Robot_packet_send; other
 * methods turn enums into id-to-name tables and read or erase two ten-slot logs kept in EEPROM
 * parameters. SD-card requests share state with Analyze_incoming_sd_card_message: Sd_card_command,
 * Selected_file_name, Sd_card_proccess_end, sd_file_content and Sd_card_auto_reset_event. A sender
 * resets the event and sends, then blocks on the event while the handler fills that state,
 * publishes an SdCardEvent and sets the event. Get_calibrations_state works the same way, waiting
 * on Bit_results_received after each Robot_start_bit and then reading Response_info.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO.Compression;
using static Server.GlobalVariables;


namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        private static readonly object lockObj = new object();

        #region enumeration

        /// <summary>
        /// Each value goes, through GetHashCode (which gives an int-backed enum's numeric value),
        /// as the first argument of Robot_prepare_packet_to_send. Get_api_messages_names exposes
        /// the values by number.
        /// </summary>
        public enum ApiMessageId
        {
            A2d = 1,
            Telemetry = 2,
            Bit = 3,
            Acknowledge = 4,
            Dummy = 5,
            Eeprom_param_get = 6,
            Eeprom_param_set = 7,
            Factory_default = 8,
            Eeprom_string_get = 9,
            Menu_place_set = 10,
            Fake_button_press = 11,
            Eeprom_param_get_default = 12,
            Final_test_enable = 13,
            Reset = 14,
            Robot_configuration = 15,
            Sleep = 16,
            Charge_prepare = 17,
            Charge_exit = 18,
            Mow_motor = 19,
            Drive_navigation = 20,
            Automatic_operation = 21,
            Miscellaneous = 22,
            eeprom_string_set = 23,
            drive_motor = 24,
            eeprom_params_get = 25,
            remote_control = 26,
            user_message = 27,
            special_information = 28,
            external_data = 29,
            eeprom_default_params_get = 30,
            eeprom_params_set = 31,
            eeprom_params_get_1 = 32,
            robot_operation_information_get = 33,
            rom_memory_test = 34,
            sd_card = 35, // payload [SdCardCommand, file name, 00]; answered by the same id (Analyze_incoming_sd_card_message)
        }

        public enum A2dIndex
        {
            bumper_front_r = 0,
            mainboard_version = 1,
            drive_motor_r_current = 2,
            drive_motor_l_current = 3,
            bumper_front_l = 4,
            lift_rear = 5,
            mow_motor_l_current = 6,
            mow_motor_r_current = 7,
            battery_current = 8,
            drive_motor_temperature_out = 9,
            lift_front_l = 10,
            lift_front_r = 11,
            mow_motor_temperature_r = 12,
            slippage = 13,
            temperature_ambient = 14,
            charge_volt = 15,
            battery_volt = 16,
            mow_motor_temperature_l = 17,
            system_current = 18,
        }

        public enum AutomaticOperationModeParameters
        {
            automatic_operation_stop = 0,
            automatic_operation_edge = 1,
            automatic_operation_scan = 2,
            automatic_operation_go_to_base = 3,
            automatic_operation_learn_subzone_entry_point = 4,
            automatic_operation_learn_zone_edge_distance = 5,
            automatic_operation_edge_terminate_test = 6,
            automatic_operation_follow_wire_near_wire_test = 7
        }

        /// <summary>
        /// Same numbers as AutomaticOperationModeParameters but without the stop value 0, so
        /// enumerating this type never yields 0.
        /// </summary>
        public enum AutomaticOperationMode
        {
            automatic_operation_edge = 1,
            automatic_operation_scan = 2,
            automatic_operation_go_to_base = 3,
            automatic_operation_learn_subzone_entry_point = 4,
            automatic_operation_learn_zone_edge_distance = 5,
            automatic_operation_edge_terminate_test = 6,
            automatic_operation_follow_wire_near_wire_test = 7,
        }

        public enum AutomaticOperationZone
        {
            automatic_operation_zone_main = 0,
            automatic_operation_zone_a = 1,
            automatic_operation_zone_b = 2,
            automatic_operation_zone_main_subzone_1 = 3,
            automatic_operation_zone_main_subzone_2 = 4,
            automatic_operation_zone_main_subzone_3 = 5,
            automatic_operation_zone_main_subzone_4 = 6,
            automatic_operation_zone_current = 255,
        }

        /// <summary>
        /// Positions used as column indexes into rows of Get_battery_run_time_log_table, so they
        /// must match the column order of Battery_run_time_log_table_columns.
        /// </summary>
        public enum BatteryRunTimeLogColumns
        {
            index = 0,
            date = 1,
            day_count = 2,
            time = 3,
            battery_voltage = 4,
            operation_time_minutes = 5
        }

        /// <summary>
        /// get_bit_failure_command turns every member into a Byte table parameter named after the
        /// member.
        /// </summary>
        public enum BitFailureType
        {
            system = 1,
            tilt = 2,
            front_wheel = 3,
            bumper = 4,
            wire = 5,
            drive = 6,
            mow = 7,
            battery = 8,
            litf = 9
        }

        public enum BitFinalTestType
        {
            cpu = 0,
            ram_memory = 2
        }

        /// <summary>
        /// Values are the test ids sent in byte 2 of a BIT payload. Get_bit_test_id and the string
        /// overload of Robot_start_bit map member names to these values with Enum.Parse, so
        /// renaming a member changes which strings callers may pass.
        /// </summary>
        public enum BitNormalType
        {
            none = 0,
            calibrate_wire = 1,
            calibrate_bumper = 2,
            calibrate_tilt = 3,
            test_drive = 4,
            test_mow = 5,
            test_wire = 6,
            test_lift_and_load = 7,
            test_tilt = 8,
            test_front_wheel = 9,
            test_load = 10,
            test_ui = 11,
            test_gsm = 12,
            test_bluetooth = 13,
            test_docking_station = 14,
            test_charge = 15
        }

        /// <summary>
        /// Robot_start_bit sends only for types 1 and 2; a final_test value (3) returns without
        /// sending anything.
        /// </summary>
        public enum BitType
        {
            normal = 1,
            failure,
            final_test
        }

        // option byte of an incoming BIT message: Stop answers a stop/query request (type 2, as sent by Get_calibrations_state)
        public enum BitOption
        {
            Stop = 2,
        }

        // state byte of an incoming BIT message (0..4 like BIT_STATE_IDLE..BIT_STATE_FAILURE: 3 is reported as passed, 4 as failed)
        public enum BitState
        {
            BIT_STANDBY,
            BIT_COMPLETE_SUCCESSFULLY,
            BIT_USER_MESSAGE,
            BIT_FAILED,
            BIT_NOT_FULLY_COMPLETED,
        }

        public enum Bluetooth_operation_mode
        {
            communication_mode = 0,
            marker_detect_mode = 1,
            automatic_mode = 2,
            not_set = 0xff,
        }

        public enum DriveCommandIdType
        {
            drive_command_id_stop = 1,
            drive_command_id_forward = 2,
            drive_command_id_backward = 3,
            drive_command_id_left = 4,
            drive_command_id_right = 5,
            drive_command_id_curve = 6,
        }

        public enum EepromParamIdNumberIndex
        {
            Number_of_eeprom_parameter_id = 0,
            Number_of_eeprom_string_id = 1
        }
        #endregion

        /// <summary>
        /// Builds one command per BitNormalType member, each with a single Short table parameter
        /// listing the input parameter names and default values from the RK entry of
        /// Bit_input_params_table with the same test id.
        /// </summary>
        public List<GlobalVariables.ApiMessageCommandType> get_bit_command()
        {
            List<GlobalVariables.ApiMessageCommandType> commands = new List<GlobalVariables.ApiMessageCommandType>();
            foreach (BitNormalType bit_normal_type in Enum.GetValues(typeof(BitNormalType)))
            {
                try
                {
                    // List.Find returns null when no RK entry matches, so reading input_params
                    // throws, the catch swallows it and that member is left out of the list. The
                    // table is searched twice, once for names and once for values.
                    commands.Add(new GlobalVariables.ApiMessageCommandType(bit_normal_type.ToString(), bit_normal_type.GetHashCode(), null, new List<GlobalVariables.ApiMessageParameterType>(){
                        new GlobalVariables.ApiMessageParameterType(bit_normal_type.ToString(), GlobalVariables.ApiMessageParameterType.ParameterType.Short, GlobalVariables.ApiMessageParameterType.ParameterOptions.Table, GlobalVariables.Bit_input_params_table.Find(bit => bit.robot_type == RobotType.RK_robot.GetHashCode() && bit.test_id == bit_normal_type.GetHashCode()).input_params.Select(param => param.param_name).ToList(), GlobalVariables.Bit_input_params_table.Find(bit => bit.robot_type == RobotType.RK_robot.GetHashCode() && bit.test_id == bit_normal_type.GetHashCode()).input_params.Select(param => param.param_value).ToList(), null, null,null)
                    }, null));
                }
                catch (Exception ex)
                {
                    // ignored
                }
            }

            return commands;
        }

        /// <summary>
        /// Each failure type becomes a Byte table parameter that carries no names or values.
        /// </summary>
        public List<ApiMessageParameterType> get_bit_failure_command()
        {
            List<ApiMessageParameterType> bit_failure_commands = new List<ApiMessageParameterType>();
            foreach (BitFailureType bit_failure_type in Enum.GetValues(typeof(BitFailureType)))
            {
                try
                {
                    bit_failure_commands.Add(new ApiMessageParameterType(bit_failure_type.ToString(), ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Table, null, null, null, null, null));
                }
                catch (Exception ex)
                {
                    // ignored
                }
            }

            return bit_failure_commands;
        }

        /// <summary>
        /// The parameter_id argument is ignored; the RK keep-alive miscellaneous id is always
        /// passed to the base implementation. The next overrides follow the same pattern.
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive(MiscellaneousType.connector_communication_keep_alive.GetHashCode());
        }

        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            base.Robot_reset_sleep_counter(MiscellaneousType.reset_sleep_counter.GetHashCode());
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException for a name that isn't a
        /// BitNormalType member.
        /// </summary>
        public override int Get_bit_test_id(string test_name)
        {
            return (int)Enum.Parse(typeof(BitNormalType), test_name);
        }

        public override void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            base.Robot_get_debug_misc_bitmap(EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }

        public override void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            base.Robot_set_debug_misc_bitmap(param_value, EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }

        /// <summary>
        /// Payload is six bytes: the two bytes of time in the order
        /// Convert_short_value_to_byte_array returns them, then left and right PWM, then left and
        /// right direction. It uses the same message id as Robot_set_mow_pwm but a different
        /// layout.
        /// </summary>
        public override void Mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            List<byte> parameters_to_send = new List<byte>();
            byte[] two_bytes = GlobalFunctions.Convert_short_value_to_byte_array(time);
            parameters_to_send.Add(two_bytes[0]);
            parameters_to_send.Add(two_bytes[1]);
            parameters_to_send.Add(left_pwm);
            parameters_to_send.Add(right_pwm);
            parameters_to_send.Add(left_direction);
            parameters_to_send.Add(right_direction);

            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.Mow_motor.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));
            return;
        }

        /// <summary>
        /// Maps each EepromParameterId value to its member name. Keys are the numeric values, so
        /// Dictionary.Add needs every member value to be distinct; the three methods below work the
        /// same way for their enums.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_param_names()
        {
            Dictionary<int, string> eeprom_param_names = new Dictionary<int, string>();


            foreach (EepromParameterId eeprom_param in Enum.GetValues(typeof(EepromParameterId)))
            {
                eeprom_param_names.Add(eeprom_param.GetHashCode(), eeprom_param.ToString());
            }

            return eeprom_param_names;
        }

        public override Dictionary<int, string> Get_eeprom_string_names()
        {
            Dictionary<int, string> eeprom_string_names = new Dictionary<int, string>();


            foreach (EepromStringId eeprom_string in Enum.GetValues(typeof(EepromStringId)))
            {
                eeprom_string_names.Add(eeprom_string.GetHashCode(), eeprom_string.ToString());
            }

            return eeprom_string_names;
        }

        public override Dictionary<int, string> Get_miscellaneous_names()
        {
            Dictionary<int, string> miscellaneous_names = new Dictionary<int, string>();
            foreach (MiscellaneousType miscellaneous in Enum.GetValues(typeof(MiscellaneousType)))
            {
                miscellaneous_names.Add(miscellaneous.GetHashCode(), miscellaneous.ToString());
            }

            return miscellaneous_names;
        }

        public override Dictionary<int, string> Get_api_messages_names()
        {
            Dictionary<int, string> api_messages_names = new Dictionary<int, string>();
            foreach (ApiMessageId api_message in Enum.GetValues(typeof(ApiMessageId)))
            {
                api_messages_names.Add(api_message.GetHashCode(), api_message.ToString());
            }

            return api_messages_names;
        }

        /// <summary>
        /// Queries each RobotCalibration in turn by sending a type 2 BIT request with the
        /// calibration id, then waits up to 2.5 s for Bit_results_received.
        /// </summary>
        public override Dictionary<int, bool> Get_calibrations_state()
        {
            Dictionary<int, bool> calibrations_state_info = new Dictionary<int, bool>();
            try
            {
                foreach (RobotCalibration robot_calibration in Enum.GetValues(typeof(RobotCalibration)))
                {
                    // Reset before sending so a signal left over from the previous calibration's
                    // reply is not taken as this one's answer.
                    Bit_results_received.Reset();
                    Manager.Robot_api.Robot_start_bit(2, robot_calibration.GetHashCode());
                    // A calibration counts as done only if the reply arrives in time and the first
                    // parameter stored at Response_info[3] (3 is the value of ApiMessageId.Bit) is
                    // 0; a timeout records false.
                    if (Bit_results_received.WaitOne(2500) && Response_info[3].api_parameters[0].parameter == 0)
                    {
                        calibrations_state_info.Add(robot_calibration.GetHashCode(), true);
                    }

                    else
                    {
                        calibrations_state_info.Add(robot_calibration.GetHashCode(), false);
                    }
                }
            }
            catch
            {
                // ignored
            }

            return calibrations_state_info;
        }

        /// <summary>
        /// Payload starts with a zero byte, the BIT type and the test id cast to a byte. Type 1
        /// then adds a parameter count and two bytes per input parameter, type 2 adds a single
        /// zero, and any other type returns before sending.
        /// </summary>
        public override void Robot_start_bit(byte bit_test_type, int test_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 10)
        {
            // Cleared before anything else, so even a rejected type leaves Last_bit_state at 0 and
            // Bit_test_id set.
            Last_bit_state = 0;

            RobotAPI.Bit_test_id = test_id;
            List<byte> parameters_to_send = new List<byte>();
            parameters_to_send.Add(0);
            parameters_to_send.Add(bit_test_type);
            parameters_to_send.Add((byte)RobotAPI.Bit_test_id);


            if (bit_test_type == 1)
            {
                List<BitTestInputParam> bit_tests = GlobalVariables.Bit_input_params_table.FindAll(tests => tests.robot_type == GlobalVariables.RobotType.RK_robot.GetHashCode() && tests.test_id == (byte)test_id);
                if (bit_tests.Count > 0)
                {
                    // The count byte comes from the first matching entry only, while the loop
                    // below writes the parameters of every matching entry.
                    parameters_to_send.Add((byte)bit_tests[0].input_params.Count);

                    foreach (BitTestInputParam test in bit_tests)
                    {
                        foreach (BitTestInputParam.InputParam input_param in test.input_params)
                        {
                            byte[] two_bytes = GlobalFunctions.Convert_short_value_to_byte_array((short)input_param.param_value);
                            parameters_to_send.Add(two_bytes[0]);
                            parameters_to_send.Add(two_bytes[1]);
                        }
                    }

                    // Key k is a zero-based parameter index that overwrites bytes 4+2k and 5+2k,
                    // just past the four header bytes. For example key 1 with value "300" replaces
                    // bytes 6 and 7. A non-numeric or out-of-range value makes Int16.Parse throw,
                    // and a key past the last parameter throws ArgumentOutOfRangeException.
                    if (params_to_change != null)
                    {
                        foreach (KeyValuePair<int, string> changed_param in params_to_change)
                        {
                            byte[] two_bytes = GlobalFunctions.Convert_short_value_to_byte_array(Int16.Parse(changed_param.Value));
                            parameters_to_send[(changed_param.Key * 2) + 4] = two_bytes[0];
                            parameters_to_send[(changed_param.Key * 2) + 5] = two_bytes[1];
                        }
                    }
                }
                else
                {
                    parameters_to_send.Add(0);
                }
            }
            else if (bit_test_type == 2)
            {
                parameters_to_send.Add(0);
            }

            else
            {
                return;
            }

            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.Bit.GetHashCode(), 80, 80, parameters_to_send, 0, 0, 30));
            // Each failed wait is followed by a 100 ms pause and a resend. The wait is tested
            // before the counter, so max_retry = 2 gives three waits and two resends before giving
            // up. Nothing is returned either way.
            if (wait_for_ack)
            {
                while (!Wait_for_bit_acknowledge(max_waiting_time) && max_retry > 0)
                {
                    Thread.Sleep(100);
                    Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.Bit.GetHashCode(), 80, 80, parameters_to_send, 0, 0, 30));

                    max_retry--;
                }
            }
        }

        /// <summary>
        /// Its own max_retry default of 3 is what gets forwarded, overriding the int overload's
        /// default of 10. An unknown name makes Enum.Parse throw before anything is sent.
        /// </summary>
        public override void Robot_start_bit(byte bit_test_type, string test_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            Robot_start_bit(bit_test_type, (int)Enum.Parse(typeof(BitNormalType), test_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }

        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            // Wire order is left direction, left PWM, right direction, right PWM, which differs
            // from the parameter order; Robot_set_drive_pwm sends the same layout.
            List<byte> parameters_to_send = new List<byte> { left_direction, left_pwm, right_direction, right_pwm };
            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.drive_motor.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));
        }

        public override GlobalVariables.LawnOptionsAlternativeInfo Get_lawn_options_alternative_info()
        {
            return new GlobalVariables.LawnOptionsAlternativeInfo();
        }

        public override bool Send_lawn_options_info(GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            return true;
        }

        /// <summary>
        /// Builds ten rows from the cached EEPROM values, using blocks of ten ids per field: date
        /// 190, time 200, mode 210, zone percent 220, stop reason 230, zone 240, day count 250.
        /// Slot i=3 reads ids 193, 203, 213, 223, 233, 243 and 253.
        /// </summary>
        public override DataTable Get_operation_events_log_table()
        {
            DataTable eeprom_log = GlobalFunctions.Get_table_with_columns(Operation_events_log_table_columns);
            for (int i = 0; i < 10; i++)
            {
                DataRow eeprom_log_row = eeprom_log.NewRow();

                long date_robot_type = GlobalFunctions.Get_eeprom_value_by_id(190 + i, GlobalVariables.Eeprom_param_values, false);
                long day_count_robot_type = GlobalFunctions.Get_eeprom_value_by_id((250 + i), GlobalVariables.Eeprom_param_values, false);
                long time_robot_type = GlobalFunctions.Get_eeprom_value_by_id(200 + i, GlobalVariables.Eeprom_param_values, false);

                long operation_mode_robot_type = GlobalFunctions.Get_eeprom_value_by_id(210 + i, GlobalVariables.Eeprom_param_values, false);
                long zone_percent_robot_type = GlobalFunctions.Get_eeprom_value_by_id(220 + i, GlobalVariables.Eeprom_param_values, false);
                long operation_stop_reason_robot_type = GlobalFunctions.Get_eeprom_value_by_id(230 + i, GlobalVariables.Eeprom_param_values, false);
                long current_zone_robot_type = GlobalFunctions.Get_eeprom_value_by_id(240 + i, GlobalVariables.Eeprom_param_values, false);


                // The blank markers tested here (-1, 65535, 255) are the values
                // Erase_operation_log writes, so erased slots show "Not Set", an empty cell or
                // "None".
                eeprom_log_row[(int)OperationEventLogColumns.date] = date_robot_type != -1 ? GlobalFunctions.Convert_date_robot_to_pc(date_robot_type) : "Not Set";
                eeprom_log_row[(int)OperationEventLogColumns.day_count] = day_count_robot_type != -1 ? day_count_robot_type.ToString() : "";
                eeprom_log_row[(int)OperationEventLogColumns.time] = time_robot_type != 65535 ? GlobalFunctions.Convert_time_minutes_robot_to_pc(time_robot_type).ToString() : "";



                eeprom_log_row[(int)OperationEventLogColumns.operation_mode] = operation_mode_robot_type != 65535 ? operation_mode_robot_type.ToString() : "Not Set";
                eeprom_log_row[(int)OperationEventLogColumns.zone_percent] = zone_percent_robot_type != 255 ? zone_percent_robot_type.ToString() : "Not Set";
                // A stop-reason code outside Operation_stop_reason_type_name gives an empty cell
                // instead of an index error.
                eeprom_log_row[(int)OperationEventLogColumns.operation_stop_reason] = operation_stop_reason_robot_type >= 0 && operation_stop_reason_robot_type < GlobalVariables.Operation_stop_reason_type_name.Length ? Operation_stop_reason_type_name[operation_stop_reason_robot_type] : "";
                eeprom_log_row[(int)OperationEventLogColumns.current_zone] = current_zone_robot_type >= 0 && current_zone_robot_type < 255 ? Zone_name[current_zone_robot_type] : "None";
                eeprom_log.Rows.Add(eeprom_log_row);
            }

            string sortColumn_1 = eeprom_log.Columns[(int)OperationEventLogColumns.date].ColumnName;
            string sortColumn_2 = eeprom_log.Columns[(int)OperationEventLogColumns.time].ColumnName;

            // Rows are sorted by date and then time through a DataView, and ToTable copies the
            // sorted rows into a new table.
            DataView dv = new DataView(eeprom_log);
            dv.Sort = sortColumn_1 + "," + sortColumn_2;
            eeprom_log = dv.ToTable();

            int j = 0;

            // Index is assigned after sorting, so it numbers rows 1 to 10 in chronological order,
            // not by EEPROM slot.
            foreach (DataRow row in eeprom_log.Rows)
            {
                row[(int)OperationEventLogColumns.index] = ++j;
            }

            return eeprom_log;
        }

        /// <summary>
        /// Reads ten battery run-time slots whose ids are consecutive from each field's _1
        /// constant. Index is the slot number i+1, and the rows are left unsorted.
        /// </summary>
        public override DataTable Get_battery_run_time_log_table()
        {
            DataTable battery_run_time_log = null;

            battery_run_time_log = GlobalFunctions.Get_table_with_columns(Battery_run_time_log_table_columns);


            for (int i = 0; i < 10; i++)
            {
                DataRow row = battery_run_time_log.NewRow();

                long date_robot_type = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 + i, GlobalVariables.Eeprom_param_values, false);
                long time_robot_type = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 + i, GlobalVariables.Eeprom_param_values, false);
                long day_count_robot_type = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_1 + i, GlobalVariables.Eeprom_param_values, false);
                long battery_voltage_robot_type = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_1 + i, GlobalVariables.Eeprom_param_values, false);
                long operation_time_minutes_robot_type = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_1 + i, GlobalVariables.Eeprom_param_values, false);

                row[(int)BatteryRunTimeLogColumns.index] = i + 1;

                // -1 for date and day count and 65535 for the others mark an empty slot, matching
                // what Erase_battery_run_time_log writes.
                row[(int)BatteryRunTimeLogColumns.date] = date_robot_type != -1 ? GlobalFunctions.Convert_date_robot_to_pc(date_robot_type) : "Not Set";
                row[(int)BatteryRunTimeLogColumns.day_count] = day_count_robot_type != -1 ? day_count_robot_type.ToString() : "Not Set";
                row[(int)BatteryRunTimeLogColumns.time] = time_robot_type != 65535 ? GlobalFunctions.Convert_time_minutes_robot_to_pc(time_robot_type) : "Not Set";
                row[(int)BatteryRunTimeLogColumns.battery_voltage] = battery_voltage_robot_type != 65535 ? battery_voltage_robot_type.ToString() : "Not Set";
                row[(int)BatteryRunTimeLogColumns.operation_time_minutes] = operation_time_minutes_robot_type != 65535 ? GlobalFunctions.Convert_time_minutes_robot_to_pc(operation_time_minutes_robot_type) : "Not Set";

                battery_run_time_log.Rows.Add(row);
            }

            return battery_run_time_log;
        }

        /// <summary>
        /// Writes the blank marker for every field of all ten operation-log slots, between
        /// Robot_check_connection calls with false and then true.
        /// </summary>
        public override void Erase_operation_log()
        {
            Manager.Robot_check_connection(false, -1);
            for (int i = 0; i < 10; i++)
            {
                Update_eeprom(190 + i, -1);
                Update_eeprom(250 + i, -1);
                Update_eeprom(200 + i, 65535);
                Update_eeprom(210 + i, 65535);
                Update_eeprom(220 + i, 255);
                Update_eeprom(230 + i, 255);
                Update_eeprom(240 + i, 255);
            }
            Manager.Robot_check_connection(true, -1);
        }

        /// <summary>
        /// Resets the ten battery run-time slots to the markers Get_battery_run_time_log_table
        /// shows as "Not Set". Unlike Erase_operation_log, it makes no Robot_check_connection
        /// calls.
        /// </summary>
        public override void Erase_battery_run_time_log()
        {
            for (int i = 0; i < 10; i++)
            {
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 + i, -1);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 + i, 65535);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_1 + i, -1);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_1 + i, 65535);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_1 + i, 65535);
            }
        }

        /// <summary>
        /// Replaces Sd_files with an empty list before sending, so name frames from
        /// Analyze_incoming_sd_card_message build a fresh list. It returns at once; the result
        /// arrives as an SdCardEvent once the last frame is handled.
        /// </summary>
        public override void Get_sd_card_files_name()
        {
            Sd_card_command = GlobalVariables.SdCardCommand.Get_files_name;
            GlobalVariables.Sd_files = new List<GlobalVariables.SdFileType>();
            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.sd_card.GetHashCode(), 0, 0, new List<byte>() { (byte)Sd_card_command.GetHashCode() }, 0, 0, 30));
        }

        /// <summary>
        /// Fetches files one at a time. Each request is the command byte, the UTF-8 name and a zero
        /// terminator, and the method blocks until that file's last frame arrives.
        /// </summary>
        public override void Get_sd_card_files_content(List<string> files_name)
        {
            stop_watch.Start();
            stop_watch.Restart();
            Sd_card_command = GlobalVariables.SdCardCommand.Get_file_content;

            RobotAPI.Sd_card_auto_reset_event.Reset();
            foreach (string file_name in files_name)
            {
                Selected_file_name = file_name;
                Sd_card_proccess_end = false;

                List<byte> parameters_to_send = new List<byte>() { (byte)Sd_card_command.GetHashCode() };
                UTF8Encoding encoding = new UTF8Encoding();

                parameters_to_send.AddRange(encoding.GetBytes(Selected_file_name));
                parameters_to_send.Add(0x00);
                // Cleared before sending so the handler appends only this file's bytes.
                sd_file_content.Clear();
                Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.sd_card.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));

                // Each successful wait means one reply frame was handled. The loop ends when the
                // handler raises the end flag or when 4 s pass with no frame, then the next file
                // is requested.
                while (RobotAPI.Sd_card_auto_reset_event.WaitOne(4000))
                {
                    RobotAPI.Sd_card_auto_reset_event.Reset();
                    if (Sd_card_proccess_end)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sends one delete request per name, using the Delete_all_files command byte, and waits up
        /// to 4 s for the reply before sending the next; a timeout just moves on.
        /// </summary>
        public override void Delete_sd_card_file(List<string> files_name)
        {
            stop_watch.Start();
            stop_watch.Restart();
            Sd_card_command = GlobalVariables.SdCardCommand.Delete_all_files;


            foreach (string file_name in files_name)
            {
                Selected_file_name = file_name;

                List<byte> parameters_to_send = new List<byte>() { (byte)Sd_card_command.GetHashCode() };
                UTF8Encoding encoding = new UTF8Encoding();

                parameters_to_send.AddRange(encoding.GetBytes(file_name));
                parameters_to_send.Add(0x00);

                RobotAPI.Sd_card_auto_reset_event.Reset();
                Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.sd_card.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));
                if (!RobotAPI.Sd_card_auto_reset_event.WaitOne(4000))
                {
                }
            }
        }

        /// <summary>
        /// Collects a file's content across reply frames; it is decoded as UTF-8 only when the end
        /// frame arrives.
        /// </summary>
        private readonly List<byte> sd_file_content = new List<byte>();

        /// <summary>
        /// SD-card reply: [8] SdCardCommand, [9] flags (bit 0 last frame of the answer, bit 1 failed), [10..13] u32 (list: the
        /// file's size, content: the offset, delete: the files left), [14 .. N-2] data (list: one file name a frame, content:
        /// the next bytes of the file, delete: the name). The list ends with a frame without a name.
        /// </summary>
        public override void Analyze_incoming_sd_card_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            GlobalVariables.SdCardCommand command = (GlobalVariables.SdCardCommand)incoming_packet[8];
            Sd_card_proccess_end = (incoming_packet[9] & 0x01) != 0;
            bool failed = (incoming_packet[9] & 0x02) != 0;
            // Reads the four bytes starting at offset 10, in the byte order GlobalFunctions uses.
            uint number = GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 10);
            // Drops the 14 header bytes and the final byte. For message_size 20 this keeps bytes
            // 14 to 18 (five bytes); Take with a zero or negative count yields an empty array.
            byte[] data = incoming_packet.Skip(14).Take(message_size - 15).ToArray();
            switch (command)
            {
                case GlobalVariables.SdCardCommand.Get_files_name:
                    // The nameless end frame adds nothing to the list but still publishes it.
                    if (data.Length > 0)
                        GlobalVariables.Sd_files.Add(new GlobalVariables.SdFileType() { File_name = Encoding.UTF8.GetString(data), File_size = number });
                    if (Sd_card_proccess_end)
                        Manager.Publish(new Events.SdCardEvent(command, GlobalVariables.Sd_files, true, GlobalVariables.Sd_files.Count));
                    break;

                case GlobalVariables.SdCardCommand.Get_file_content:
                    // Failed frames add no bytes. If the end frame itself is flagged failed, the
                    // event carries null content.
                    if (!failed)
                        sd_file_content.AddRange(data);
                    if (Sd_card_proccess_end)
                        Manager.Publish(new Events.SdCardEvent(command, GlobalVariables.Sd_files, true, GlobalVariables.Sd_files.Count, Selected_file_name, failed ? null : Encoding.UTF8.GetString(sd_file_content.ToArray())));
                    break;

                case GlobalVariables.SdCardCommand.Delete_all_files:
                    // An empty Selected_file_name matches every entry; otherwise only the entry
                    // with that name is removed. An event is published for each reply, carrying
                    // the end flag and the count from bytes 10 to 13.
                    if (!failed)
                        GlobalVariables.Sd_files.RemoveAll(file => Selected_file_name == string.Empty || file.File_name == Selected_file_name);
                    Manager.Publish(new Events.SdCardEvent(command, GlobalVariables.Sd_files, Sd_card_proccess_end, (int)number, Selected_file_name));
                    break;
            }
            // Set after every reply, whatever the command, so a sender blocked in
            // Get_sd_card_files_content or Delete_sd_card_file wakes for each frame.
            RobotAPI.Sd_card_auto_reset_event.Set();
        }

        public override void debug_enable_disable(bool enable)
        {
            List<byte> parameters_to_send = new List<byte>();
            // Convert.ToByte turns true into 1 and false into 0.
            parameters_to_send.Add(Convert.ToByte(enable));
            Robot_send_miscellaneous(MiscellaneousType.enable_disable_debug.GetHashCode(), parameters_to_send, false, 500);
        }

        /// <summary>
        /// Sends eight bytes. Bytes 4 and 5 are zero when pwm is exactly 0, otherwise fixed nonzero
        /// values; the direction goes in byte 6 and the magnitude in byte 7.
        /// </summary>
        public override void Robot_set_mow_pwm(double pwm, Int32 direction)
        {
            List<byte> parameters_to_send = new List<byte>();
            parameters_to_send.Add(0x00);  //u8_param_0
            parameters_to_send.Add(0x00);  //u8_param_1
            parameters_to_send.Add(0x00);  //u8_param_2
            parameters_to_send.Add(0x00);  //u8_param_3
            parameters_to_send.Add((byte)((pwm == 0) ? 0x00 : 0xff));   //u8_param_4
            parameters_to_send.Add((byte)((pwm == 0) ? 0x00 : 0x05));   //u8_param_5
            parameters_to_send.Add((byte)direction);   //u8_param_6
            // The sign is dropped and the cast truncates, so -37.8 is sent as 37; the direction
            // travels separately in byte 6.
            parameters_to_send.Add((byte)Math.Abs(pwm));   //u8_param_7

            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.Mow_motor.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));
            return;
        }

        public override void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            List<byte> parameters_to_send = new List<byte>();
            parameters_to_send.Add(direction_left);  //u8_param_0
            parameters_to_send.Add(pwm_left);  //u8_param_1
            parameters_to_send.Add(direction_right);  //u8_param_2
            parameters_to_send.Add(pwm_right);  //u8_param_3

            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.drive_motor.GetHashCode(), 0, 0, parameters_to_send, 0, 0, 30));
            return;
        }

        /// <summary>
        /// Turns button states into one direction code and a PWM of 100, or PWM 0 when no direction
        /// button is pressed.
        /// </summary>
        public override void Remote_control_enable(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            int drive_mode = 1;
            byte remote_control_parameter = 0x00;
            byte drive_direction = 0xFF;
            byte pwm_value = 100;
            byte mow_bit = (mow_enable) ? (byte)1 : (byte)0;
            
            // Two-button combinations are tested before single buttons. Among the singles, up wins
            // over down and right wins over left, so up+down sends the up code and left+right
            // sends the right code.
            if (up_enable && right_enable) drive_direction = 0x16;
            else if (up_enable && left_enable) drive_direction = 0x9D;
            else if (down_enable && right_enable) drive_direction = 0x43;
            else if (down_enable && left_enable) drive_direction = 0x70;
            else if (up_enable) drive_direction = 0x00;
            else if (right_enable) drive_direction = 0x2d;
            else if (left_enable) drive_direction = 0x87;
            else if (down_enable) drive_direction = 0x5a;
            if (drive_direction == 0xFF) pwm_value = 0;

                // Bit 0 stays clear. With mow on and the counter at 5, the byte is 0x02 | 0x04 |
                // 0x28 = 0x2E.
                remote_control_parameter |= (byte)(mow_bit << 1); //bit 1
                remote_control_parameter |= (byte)(drive_mode << 2); //bit 2
                remote_control_parameter |= (byte)(Remote_control_safety_counter << 3); //bit 3-7

            List<byte> parameters_to_send = new List<byte>() { remote_control_parameter, drive_direction, pwm_value, 0x00, 0x00 };

            // send command 
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("remote_control", DeviceType.Robot), 0, 0, parameters_to_send, 0, 0, 30));

            // Advanced after each send and wrapped from 15 back to 0, so the counter cycles
            // through 0 to 14 and always fits in bits 3 to 7.
            Remote_control_safety_counter++;
            if (Remote_control_safety_counter >= 15) Remote_control_safety_counter = 0;
        }
    }
}
