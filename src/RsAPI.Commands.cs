/*
 * Bridges the robot's API and the PC-side tool. Robot-specific ids such as miscellaneous types and
 * EEPROM parameter ids are filled in before the base RobotAPI methods are called. Bit tests and
 * motor commands are packed into byte payloads and sent through Robot_prepare_packet_to_send and
 * Robot_packet_send. Lawn options and the operation log are read from and written to the cached
 * GlobalVariables.Eeprom_param_values, which GlobalFunctions.Get_eeprom_value_by_id looks up, and
 * turned into a LawnOptionsInfo or DataTables. Get_calibrations_state runs one bit test per
 * calibration through Robot_start_bit, waits on the shared Bit_results_received event, and then
 * reads the shared Response_info.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Linq;
using System.IO.Compression;
using System.Reflection;

namespace Server
{
    public partial class RsAPI : RobotAPI
    {
        /// <summary>
        /// EEPROM parameter id of the inactive-days bitmask. Send_lawn_options_info and
        /// Get_lawn_options_info both use it with the same layout: array index 0 is bit 6 (value
        /// 64), and indices 1 to 6 are bits 0 to 5.
        /// </summary>
        private const int INACTIVE_DAYS_EEPROM_PARAM_ID = 220;

        #region Robot

        /// <summary>
        /// The parameter_id argument is ignored. The base keep-alive always gets the id of
        /// MiscellaneousType.connector_communication_keep_alive, whose GetHashCode is used as the
        /// numeric id, as elsewhere in this file.
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive(MiscellaneousType.connector_communication_keep_alive.GetHashCode());
        }

        /// <summary>
        /// Like the keep-alive override, this ignores the caller's parameter_id and passes the id
        /// of MiscellaneousType.reset_sleep_counter to the base method.
        /// </summary>
        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            base.Robot_reset_sleep_counter(MiscellaneousType.reset_sleep_counter.GetHashCode());
        }

        #endregion

        #region Bit

        /// <summary>
        /// Runs one bit test per RobotCalibration member, in enum order. The result maps each
        /// member's id to true only when a bit result arrives within 1000 ms and its first
        /// parameter is 0. A timeout or a nonzero value gives false. Any exception, including a
        /// duplicate key from Add, ends the loop silently, and the entries gathered so far are
        /// returned. The worst case is about one second per calibration.
        /// </summary>
        public override Dictionary<int, bool> Get_calibrations_state()
        {
            Dictionary<int, bool> robot_calibrations = new Dictionary<int, bool>();
            try
            {
                foreach (RobotCalibration calib_id in Enum.GetValues(typeof(RobotCalibration))) // IO,CI,LI,MO
                {
                    // The event is reset before the request goes out. Without this, a signal left
                    // over from the previous calibration could satisfy the wait below at once and
                    // give a stale result.
                    Bit_results_received.Reset();
                    // Bit type 2 is used for every calibration, and the calibration's id is the
                    // test id. The call goes through Manager.Robot_api, not this instance
                    // directly.
                    Manager.Robot_api.Robot_start_bit(2, calib_id.GetHashCode()); // Bit_Normal_Stop_Type
                    // The && short-circuits, so Response_info[3] is read only after the event was
                    // signalled. On a timeout the entry becomes false without touching the
                    // response data.
                    if ((Bit_results_received.WaitOne(1000)) && ((Response_info[3].api_parameters[0].parameter) == 0))
                    {
                        robot_calibrations.Add(calib_id.GetHashCode(), true);
                    }
                    else
                    {
                        robot_calibrations.Add(calib_id.GetHashCode(), false);
                    }
                }
            }
            catch
            {
            }
            return robot_calibrations;
        }

        /** \brief  start robot comunicate bit
            \param bit_test_type 
            \param test_id
            \param params_to_change
            \param wait_for_ack - wait for bit ack or not
            \param max_waiting_time - if wait for ack is true- the max wait 
            \param max_retry - if wait for ack is true- the max retry 
            */
        public override void Robot_start_bit(byte bit_test_type, int test_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 10)
        {
            // The test id is stored in the static RobotAPI.Bit_test_id before the packet is built.
            // Anything reading that field afterwards sees the most recently started test, not
            // necessarily the one a pending response belongs to.
            RobotAPI.Bit_test_id = test_id;
            // Payload layout: byte 0 is the test type, byte 1 the test id, byte 2 the input
            // parameter count, then two bytes per input parameter. Byte 2 and the parameters are
            // present only when a matching table entry exists. Without one the payload is just the
            // two header bytes.
            List<byte> bit_payload = new List<byte>();


            // add bit test type parameter
            bit_payload.Add(bit_test_type);
            // add bit id parameter
            bit_payload.Add((byte)test_id);
            // add bit input parameters
            foreach (var bit_params_table in GlobalVariables.Bit_input_params_table)
            {
                // An entry matches on both the connected robot's type and the test id. Only the
                // first match is used, because of the break below.
                if ((bit_params_table.robot_type == (int)Manager.Robot_info.Robot_type) && (bit_params_table.test_id == test_id))
                {
                    // The count is cast to a byte, so it stays correct only up to 255 parameters.
                    bit_payload.Add((byte)bit_params_table.input_params.Count());
                    foreach (var bit_input_params in bit_params_table.input_params)
                    {
                        // Each parameter value is cast to short before conversion, so values
                        // outside -32768 to 32767 wrap instead of failing. Two bytes are appended
                        // per parameter, in the order the converter returns them.
                        var param_byte_arry = GlobalFunctions.Convert_short_value_to_byte_array((short)bit_input_params.param_value);
                        bit_payload.Add(param_byte_arry[0]);
                        bit_payload.Add(param_byte_arry[1]);
                    }
                    break;
                }
            }

            // Overrides replace already-appended parameter bytes by index. The key is the
            // zero-based position of the parameter, and the value is a decimal string.
            if (params_to_change != null)
            {
                foreach (var param in params_to_change)
                {
                    // short.Parse throws on a non-numeric value or on one outside the short range,
                    // for example "40000". The packet is then never sent.
                    byte[] param_byte_arry = GlobalFunctions.Convert_short_value_to_byte_array(short.Parse(param.Value));
                    // Parameter k sits at byte 3 + 2k. Key 0 writes bytes 3 and 4; key 2 writes
                    // bytes 7 and 8. A key beyond the table's parameter count, or any key when no
                    // table entry matched, indexes past the list and throws
                    // ArgumentOutOfRangeException.
                    bit_payload[(param.Key * sizeof(short)) + 3] = param_byte_arry[0];
                    bit_payload[(param.Key * sizeof(short)) + 4] = param_byte_arry[1];
                }
            }

            // The first request is sent unconditionally, so a caller that does not wait for an
            // acknowledgement still gets exactly one send.
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit, 80, 80, bit_payload));            // send init bit mode

            if (wait_for_ack == true)
            {
                // Trace with the defaults max_retry = 10 and max_waiting_time = 1000: each failed
                // wait sleeps 100 ms, resends and decrements. Once max_retry reaches 0, the next
                // failed wait breaks out. That is at most 11 sends and 11 waits. If each wait
                // lasts its full time, that is roughly 12 seconds. The method returns nothing, so
                // the caller cannot tell whether an acknowledgement ever arrived.
                while (Wait_for_bit_acknowledge(max_waiting_time) != true)
                {
                    if (max_retry <= 0)
                        break;
                    Thread.Sleep(100);
                    // The resend reuses the same payload, including any overridden parameters, so
                    // each retry carries the same request.
                    Robot_packet_send(Robot_prepare_packet_to_send((int)RsAPI.ApiMessageId.Bit, 80, 80, bit_payload));            // send init bit mode
                    max_retry--;
                }
            }
        }

        /** \brief  start robot comunicate bit
            \param bit_test_type 
            \param test_id
            \param params_to_change
            \param wait_for_ack - wait for bit ack or not
            \param max_waiting_time - if wait for ack is true- the max wait 
            \param max_retry - if wait for ack is true- the max retry 
            */
        public override void Robot_start_bit(byte bit_test_type, string test_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            // Converts a BitNormalType member name to its numeric id and delegates. Enum.Parse
            // throws ArgumentException for an unknown name and also accepts a numeric string such
            // as "5". The default max_retry here is 3, not 10.
            Robot_start_bit(bit_test_type, (int)Enum.Parse(typeof(BitNormalType), test_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }

        /// <summary>
        /// Uses the same name-to-id lookup as the string overload of Robot_start_bit, so both
        /// resolve a given name to the same id. An unknown name throws.
        /// </summary>
        public override int Get_bit_test_id(string test_name)
        {
            return (int)Enum.Parse(typeof(BitNormalType), test_name);
        }
        #endregion

        #region Debug

        /// <summary>
        /// Ignores parameter_id and always requests the debug misc bitmap EEPROM parameter from the
        /// base implementation.
        /// </summary>
        public override void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            base.Robot_get_debug_misc_bitmap(EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }

        /// <summary>
        /// Writes param_value to the debug misc bitmap EEPROM parameter, again ignoring the
        /// caller's parameter_id.
        /// </summary>
        public override void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            base.Robot_set_debug_misc_bitmap(param_value, EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }

        /// <summary>
        /// Builds a six-byte payload: the run time as two bytes, then the left and right PWM, then
        /// the left and right direction. The receiver depends on this byte order, which differs
        /// from the order of the method's parameters.
        /// </summary>
        public override void Mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            List<byte> payload = new List<byte>();
            byte[] time_arry = GlobalFunctions.Convert_short_value_to_byte_array(time);
            payload.Add(time_arry[0]);
            payload.Add(time_arry[1]);
            payload.Add(left_pwm);
            payload.Add(right_pwm);
            payload.Add(left_direction);
            payload.Add(right_direction);

            // The two numeric arguments here are 0 and 0, where the bit request passes 80 and 80.
            Robot_packet_send(Robot_prepare_packet_to_send((int)RsAPI.ApiMessageId.Mow_motor, 0, 0, payload)); 
        }

        /// <summary>
        /// The parameters arrive as both directions, then both PWM values, but the payload is
        /// grouped per side.
        /// </summary>
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            // Wire order is left direction, left PWM, right direction, right PWM.
            // Mow_motors_enable instead sends both PWM values before both directions, so the two
            // payloads must not be built the same way.
            List<byte> payload = new List<byte> { left_direction, left_pwm, right_direction, right_pwm };

            // This sends one four-byte drive command with no acknowledgement wait or retry.
            Robot_packet_send(Robot_prepare_packet_to_send((int)RsAPI.ApiMessageId.drive_motor, 0, 0, payload));
        }
        #endregion

        #region Get info
        /// <summary>
        /// Maps each EepromParameterId member's numeric id to its name. If two members share a
        /// value, Enum.GetValues lists both and Add throws ArgumentException, since nothing here
        /// catches it.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_param_names()
        {
            Dictionary<int, string> eeprom_param_names = new Dictionary<int, string>();
            foreach (EepromParameterId eep_param in Enum.GetValues(typeof(EepromParameterId)))
            {
                eeprom_param_names.Add(eep_param.GetHashCode(), eep_param.ToString());
            }
            return eeprom_param_names;
        }

        /// <summary>
        /// Builds the same id-to-name map for EepromStringId, with the same exception if two
        /// members share a value.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_string_names()
        {
            Dictionary<int, string> eeprom_str_names = new Dictionary<int, string>();
            foreach (EepromStringId eep_param in Enum.GetValues(typeof(EepromStringId)))
            {
                eeprom_str_names.Add(eep_param.GetHashCode(), eep_param.ToString());
            }
            return eeprom_str_names;
        }

        /// <summary>
        /// Builds the id-to-name map for MiscellaneousType, the same enum whose values the
        /// keep-alive and sleep-counter overrides pass to the base.
        /// </summary>
        public override Dictionary<int, string> Get_miscellaneous_names()
        {
            Dictionary<int, string> miscellaneous_names = new Dictionary<int, string>();
            foreach (MiscellaneousType miscellaneous in Enum.GetValues(typeof(MiscellaneousType)))
            {
                miscellaneous_names.Add(miscellaneous.GetHashCode(), miscellaneous.ToString());
            }
            return miscellaneous_names;
        }

        /// <summary>
        /// Builds the id-to-name map for ApiMessageId, the same ids passed to
        /// Robot_prepare_packet_to_send in this file.
        /// </summary>
        public override Dictionary<int, string> Get_api_messages_names()
        {
            Dictionary<int, string> api_messages_names = new Dictionary<int, string>();
            foreach (ApiMessageId api_msg in Enum.GetValues(typeof(ApiMessageId)))
            {
                api_messages_names.Add(api_msg.GetHashCode(), api_msg.ToString());
            }
            return api_messages_names;
        }

        /// <summary>
        /// Writes a LawnOptionsInfo back to the robot. program_enable is written unconditionally.
        /// Every other field is compared with the cached EEPROM value and written only when it
        /// differs. The result is the AND of all Update_eeprom results, so it is true when every
        /// attempted write succeeded or none was needed. The &amp;= does not short-circuit, so a
        /// failed write does not stop later ones.
        /// </summary>
        public override bool Send_lawn_options_info(GlobalVariables.LawnOptionsInfo lawn_options_info)
        {
            bool result_update = true;
            result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_GENERIC_PROGRAMS, Convert.ToUInt32(lawn_options_info.program_enable));

            int inactive_days_val = 0;
            // Packs the seven flags into the inactive-days bitmask. For example, flags set at
            // indices 0 and 1 give 64 | 1 = 65, and only index 2 set gives 2.
            inactive_days_val |= ((lawn_options_info.inactive_days[0] == true) ? 1 << 6 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[1] == true) ? 1 << 0 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[2] == true) ? 1 << 1 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[3] == true) ? 1 << 2 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[4] == true) ? 1 << 3 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[5] == true) ? 1 << 4 : 0);
            inactive_days_val |= ((lawn_options_info.inactive_days[6] == true) ? 1 << 5 : 0);
            // The bitmask is compared with the cached value, so an unchanged week costs no EEPROM
            // write.
            if (inactive_days_val != GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values))
            {
                result_update &= Update_eeprom(INACTIVE_DAYS_EEPROM_PARAM_ID, (uint)inactive_days_val);
            }

            // incative_time1_enable
            if ((Convert.ToInt64(lawn_options_info.incative_time1_enable) != GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_OFFSET, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_OFFSET, Convert.ToUInt32(lawn_options_info.incative_time1_enable));
            }

            // incative_time2_enable
            if ((Convert.ToInt64(lawn_options_info.incative_time2_enable) != GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_MULTIPLEX, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_MULTIPLEX, Convert.ToUInt32(lawn_options_info.incative_time2_enable));
            }

            // inactive_hour_from_1
            if ((lawn_options_info.inactive_hour_from_1.TotalMinutes != (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_1, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_1, Convert.ToUInt32(lawn_options_info.inactive_hour_from_1.TotalMinutes));
            }

            // inactive_hour_to_1
            if ((lawn_options_info.inactive_hour_to_1.TotalMinutes != (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_1, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_1, Convert.ToUInt32(lawn_options_info.inactive_hour_to_1.TotalMinutes));
            }

            // inactive_hour_from_2
            if ((lawn_options_info.inactive_hour_from_2.TotalMinutes != (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_2, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_2, Convert.ToUInt32(lawn_options_info.inactive_hour_from_2.TotalMinutes));
            }

            // inactive_hour_to_2
            if ((lawn_options_info.inactive_hour_to_2.TotalMinutes != (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_2, GlobalVariables.Eeprom_param_values)))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_2, Convert.ToUInt32(lawn_options_info.inactive_hour_to_2.TotalMinutes));
            }

            // program_zones_enabled
            if (lawn_options_info.program_zones_enabled[0] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_1, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_1, Convert.ToUInt32(lawn_options_info.program_zones_enabled[0]));
            }
            if (lawn_options_info.program_zones_enabled[1] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_4, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_4, Convert.ToUInt32(lawn_options_info.program_zones_enabled[1]));
            }
            if (lawn_options_info.program_zones_enabled[2] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_5, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_5, Convert.ToUInt32(lawn_options_info.program_zones_enabled[2]));
            }
            if (lawn_options_info.program_zones_enabled[3] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_6, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_6, Convert.ToUInt32(lawn_options_info.program_zones_enabled[3]));
            }
            if (lawn_options_info.program_zones_enabled[4] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_7, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_7, Convert.ToUInt32(lawn_options_info.program_zones_enabled[4]));
            }
            if (lawn_options_info.program_zones_enabled[5] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_8, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_8, Convert.ToUInt32(lawn_options_info.program_zones_enabled[5]));
            }
            if (lawn_options_info.program_zones_enabled[6] != (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_9, GlobalVariables.Eeprom_param_values) != 0))
            {
                result_update &= Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_9, Convert.ToUInt32(lawn_options_info.program_zones_enabled[6]));
            }

            return result_update;
        }

        /// <summary>
        /// Builds a LawnOptionsInfo only from the cached EEPROM values, with no robot traffic. Its
        /// result is only as current as the last EEPROM read that filled
        /// GlobalVariables.Eeprom_param_values.
        /// </summary>
        public override GlobalVariables.LawnOptionsInfo Get_lawn_options_info()
        {
            var lawn_options_info = new GlobalVariables.LawnOptionsInfo();
            lawn_options_info.program_enable = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_GENERIC_PROGRAMS, GlobalVariables.Eeprom_param_values) == 0) ? false : true;
            // The program options are shown only when the robot reports more EEPROM parameters
            // than the numeric id of RETURN_TO_MISSION_ZONE_1.
            lawn_options_info.show_program_enable = (GlobalVariables.Number_of_eeproms_in_robot > (int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_1) ? true : false;
            // Each day tests one bit of the mask that Send_lawn_options_info writes. Sunday is 64
            // and Monday through Saturday are 1, 2, 4, 8, 16 and 32. A cached value of 65 marks
            // Sunday and Monday inactive.
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Sunday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 64)) == 64;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Monday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 1)) == 1;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Tuesday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 2)) == 2;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Wednesday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 4)) == 4;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Thursday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 8)) == 8;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Friday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 16)) == 16;
            lawn_options_info.inactive_days[(int)InactiveWeakDays.Saturday] = ((GlobalFunctions.Get_eeprom_value_by_id(INACTIVE_DAYS_EEPROM_PARAM_ID, GlobalVariables.Eeprom_param_values) & 32)) == 32;
            // Any nonzero cached value counts as enabled, while Send_lawn_options_info writes only
            // 0 or 1.
            lawn_options_info.incative_time1_enable = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_OFFSET, GlobalVariables.Eeprom_param_values) == 0) ? false : true;
            lawn_options_info.incative_time2_enable = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_MULTIPLEX, GlobalVariables.Eeprom_param_values) == 0) ? false : true;
            // The cached minute count becomes a TimeSpan, so 510 gives 08:30. The long is cast to
            // int first, and values of 1440 or more produce spans longer than a day.
            lawn_options_info.inactive_hour_from_1 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_1, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_to_1 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_1, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_from_2 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_2, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_to_2 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_2, GlobalVariables.Eeprom_param_values), 0);
            // Zone 0 depends only on its return-to-mission value. The other zones also need a
            // defined companion parameter.
            lawn_options_info.program_zones_enabled[0] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_1, GlobalVariables.Eeprom_param_values) == 0) ? false : true;
            // Zones 1 to 6 read false when either their return-to-mission value is 0 or the
            // matching companion parameter is -1. For zones 1 to 4 and 6 the companion is the
            // SUB_ZONE_n_TYPE parameter.
            lawn_options_info.program_zones_enabled[1] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_4, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_1_TYPE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;
            lawn_options_info.program_zones_enabled[2] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_5, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_2_TYPE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;
            lawn_options_info.program_zones_enabled[3] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_6, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_3_TYPE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;
            lawn_options_info.program_zones_enabled[4] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_7, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_4_TYPE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;
            // For zone 5 the companion check reads DEFINE_SENSIBLE_ZONE instead of a sub-zone type
            // parameter.
            lawn_options_info.program_zones_enabled[5] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_8, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_DEFINE_SENSIBLE_ZONE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;
            lawn_options_info.program_zones_enabled[6] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_9, GlobalVariables.Eeprom_param_values) == 0 || GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_6_TYPE, GlobalVariables.Eeprom_param_values) == -1) ? false : true;

            return lawn_options_info;
        }

        /// <summary>
        /// Builds a seven-row display table, in order: main zone, zone A, zone B, then sub-zones 1
        /// to 4. Each value is read from the cache and turned into display text. Zero flags become
        /// "Inactive", "No" or "Disable". Battery gets a percent sign, so 30 becomes "30%". Cutter
        /// is shown one higher than stored, so 0 becomes "1".
        /// </summary>
        public override DataTable Get_lawn_options_table()
        {
            DataTable all_programs = GlobalFunctions.Get_table_with_columns(Lawn_options_table_columns);
            DataRow new_row;

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Main_Zone];
            // Active status and area come from the same PROGRAM_ZONE_n value. A zone reads
            // "Inactive" exactly when that value is 0, and the area column is that value converted
            // by Convert_area_robot_to_pc.
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_1, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_1, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_1, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // The main zone's time interval and cutter come from the ZONE_1 parameters.
            new_row[(int)DataTableFieldName.time_interval] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_1, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.return_to_station] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_1, GlobalVariables.Eeprom_param_values) == 0) ? "No" : "Yes";
            new_row[(int)DataTableFieldName.disturbance] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_1, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_1, GlobalVariables.Eeprom_param_values) + 1).ToString();
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_1, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Zone_A];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_2, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_2, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_2, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // Zone A reads its time interval and cutter from the ZONE_4 parameters, while its
            // other fields use ZONE_2 ids.
            new_row[(int)DataTableFieldName.time_interval] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_4, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.return_to_station] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_2, GlobalVariables.Eeprom_param_values) == 0) ? "No" : "Yes";
            new_row[(int)DataTableFieldName.disturbance] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_2, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_4, GlobalVariables.Eeprom_param_values) + 1).ToString();
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_2, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Zone_B];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_3, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_3, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_3, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // Zone B reads its time interval from the ZONE_2 parameter and its cutter from ZONE_5,
            // while its other fields use ZONE_3 ids.
            new_row[(int)DataTableFieldName.time_interval] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_2, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.return_to_station] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_3, GlobalVariables.Eeprom_param_values) == 0) ? "No" : "Yes";
            new_row[(int)DataTableFieldName.disturbance] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_3, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_5, GlobalVariables.Eeprom_param_values) + 1).ToString();
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_3, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Subzone_1];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_4, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_4, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_4, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // Sub-zone rows put the station-enable flag into column 6. They do not set the
            // time-interval, return-to-station or disturbance columns, so those keep the new row's
            // default values.
            new_row[6] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_1_STACTION_ENABLE, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_6, GlobalVariables.Eeprom_param_values) + 1).ToString();
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_4, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Subzone_2];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_5, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_5, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_5, GlobalVariables.Eeprom_param_values).ToString() + "%";
            new_row[6] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_2_STACTION_ENABLE, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            // The cutter value is assigned here as a number, not a string, and the DataTable
            // converts it to the column's type.
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_7, GlobalVariables.Eeprom_param_values) + 1);
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_5, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Subzone_3];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_6, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_6, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_6, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // This sub-zone reads its station flag from SUB_ZONE_3_STACTION_ENABLE.
            new_row[6] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_3_STACTION_ENABLE, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_8, GlobalVariables.Eeprom_param_values) + 1);
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_6, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            new_row = all_programs.NewRow();
            new_row[0] = GlobalVariables.Zone_name[(int)GlobalVariables.Zones.Subzone_4];
            new_row[(int)DataTableFieldName.active] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_7, GlobalVariables.Eeprom_param_values) == 0) ? "Inactive" : "Active";
            new_row[(int)DataTableFieldName.area] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_ZONE_7, GlobalVariables.Eeprom_param_values));
            new_row[(int)DataTableFieldName.start_battery] = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_7, GlobalVariables.Eeprom_param_values).ToString() + "%";
            // The last sub-zone reads station, cutter and obstacle values from the SUB_ZONE_4,
            // ZONE_9 and ZONE_7 parameters.
            new_row[6] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_SUB_ZONE_4_STACTION_ENABLE, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            new_row[(int)DataTableFieldName.cutter] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_9, GlobalVariables.Eeprom_param_values) + 1);
            new_row[(int)DataTableFieldName.obstacles] = (GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_7, GlobalVariables.Eeprom_param_values) == 0) ? "Disable" : "Enable";
            all_programs.Rows.Add(new_row);

            return all_programs;
        }

        /// <summary>
        /// Reads ten operation-log records from the cache, sorts them by date then time, and
        /// renumbers them 1 to 10 in that order. Any exception, such as a zone value beyond the
        /// Zone_name array, is passed to Manager.Catch_exception and the method returns null, so
        /// callers must handle null.
        /// </summary>
        public override DataTable Get_operation_events_log_table()
        {
            try
            {
                DataTable operation_events_log = GlobalFunctions.Get_table_with_columns(Operation_events_log_table_columns);
                // Each log field takes ten consecutive EEPROM ids. Record n reads the field's base
                // id plus n, so record 3 reads FILEINFO_DATE + 3.
                for (int detail_id = 0; detail_id < 10; detail_id++)
                {
                    DataRow new_row;
                    new_row = operation_events_log.NewRow();

                    long date = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_DATE + detail_id), GlobalVariables.Eeprom_param_values);
                    long time_minutes = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_END_TIME + detail_id), GlobalVariables.Eeprom_param_values);
                    long battery_before_mowing = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_BATTERY_VOLTAGE_BEFORE_MOWING + detail_id), GlobalVariables.Eeprom_param_values);
                    long cutting_height = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_CUTTING_HEIGHT + detail_id), GlobalVariables.Eeprom_param_values);
                    long stop_reason_type = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_STOP_REASON_TYPE + detail_id), GlobalVariables.Eeprom_param_values);
                    long last_zone_in_progress = GlobalFunctions.Get_eeprom_value_by_id(((int)EepromParameterId.API_EEPROM_PARAM_ID_FILEINFO_LAST_ZONE_IN_PROGRESS + detail_id), GlobalVariables.Eeprom_param_values);

                    // Sentinel values mark unset fields. A date of -1 and a time of 65535 show as
                    // empty. A battery of 65535 and a height of 255 show as "Not Set".
                    new_row[(int)DataTableFieldName.date] = (date != -1) ? GlobalFunctions.Convert_date_robot_to_pc(date) : "";
                    new_row[(int)DataTableFieldName.time] = (time_minutes != 65535) ? GlobalFunctions.Convert_time_minutes_robot_to_pc(time_minutes).ToString() : "";
                    new_row[(int)DataTableFieldName.battery_before] = (battery_before_mowing != 65535) ? battery_before_mowing.ToString() : "Not Set";
                    new_row[(int)DataTableFieldName.cutting_height] = (cutting_height != 255) ? cutting_height.ToString() : "Not Set";
                    // A stop reason outside the name array, including negatives, shows as empty
                    // instead of throwing.
                    new_row[(int)DataTableFieldName.reason] = (stop_reason_type >= 0 && stop_reason_type < Operation_stop_reason_type_name.Length) ? Operation_stop_reason_type_name[stop_reason_type] : "";
                    // Zones from 0 to 254 are looked up by index, and anything else shows "None".
                    // A value inside that range but past the end of Zone_name throws and sends
                    // control to the catch.
                    new_row[(int)DataTableFieldName.zone_in_progress] = (last_zone_in_progress >= 0 && last_zone_in_progress < 255) ? GlobalVariables.Zone_name[last_zone_in_progress] : "None";


                    operation_events_log.Rows.Add(new_row);
                }
                var view = new DataView(operation_events_log);
                // DataColumn.ToString returns the column name when no expression is set, so this
                // builds an ascending sort on the date column and then the time column.
                view.Sort = operation_events_log.Columns[(int)DataTableFieldName.date] + "," + operation_events_log.Columns[(int)DataTableFieldName.time];
                // ToTable copies the rows in sorted order into a new table, which replaces the
                // unsorted one.
                operation_events_log = view.ToTable();

                int i = 0;
                foreach (DataRow row in operation_events_log.Rows)
                {
                    // Ids are assigned after sorting, so id 1 is the first row in date and time
                    // order, not the first record read.
                    row[(int)DataTableFieldName.id] = ++i;
                }
                return operation_events_log;
            }
            catch (Exception e)
            {
                // Logging goes through the manager with this method's name, and the null return
                // replaces the table.
                Manager.Catch_exception(e, MethodInfo.GetCurrentMethod().Name);
                return null;
            }
        }
    }
}
#endregion
