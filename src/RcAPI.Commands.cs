/*
 * Supplies the RcAPI-specific parts of the RobotAPI contract: message, EEPROM, miscellaneous and
 * BIT ids taken from RcAPI's own enums, payload layouts for motor and BIT commands, and readers
 * that turn cached EEPROM values into lawn settings. Commands build a byte list, wrap it with
 * Robot_prepare_packet_to_send and hand it to Robot_packet_send. Several overrides only substitute
 * an RcAPI id and defer to the base method. The lawn readers never query the robot; they read
 * GlobalVariables.Eeprom_param_values, so that list must be filled before they are called.
 * Get_calibrations_state and acknowledged BITs block the caller while waiting for replies.
 */
using Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using static Server.GlobalVariables;
using static Server.Manager;

namespace Server
{
    public partial class RcAPI : RobotAPI
    {
        /// <summary>
        /// Replaces ApiMessages with an empty list and returns it, so this robot type offers no
        /// named API messages for scripted tests. Any list built earlier is dropped.
        /// </summary>
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();
            return ApiMessages;
        }

        /// <summary>
        /// Whatever parameter_id the caller passes is ignored. The base keep-alive always receives
        /// RcAPI's connector keep-alive miscellaneous id, and the sleep-counter reset below follows
        /// the same pattern with its own id.
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive(RcAPI.MiscellaneousType.connector_communication_keep_alive.GetHashCode());
        }

        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            base.Robot_reset_sleep_counter(RcAPI.MiscellaneousType.reset_sleep_counter.GetHashCode());
        }

        /// <summary>
        /// Sends a special_information request with no payload. The type argument travels in the
        /// fifth argument of Robot_prepare_packet_to_send, a slot the other commands leave at 0.
        /// </summary>
        public override void Robot_get_special_information(int type)
        {
            Robot_packet_send(Robot_prepare_packet_to_send(RcAPI.ApiMessageId.special_information.GetHashCode(), 0, 0, null, type,
                0, 30));
        }
        /// <summary>
        /// Enum.Parse maps a BitNormalType member name to its number and is case-sensitive. An
        /// unknown name throws ArgumentException rather than returning a default.
        /// </summary>
        public override int Get_bit_test_id(string test_name)
        {
            return (int)Enum.Parse(typeof(RcAPI.BitNormalType), test_name);
        }
        /// <summary>
        /// Both debug-bitmap calls pin the EEPROM id to RcAPI's debug-misc-bitmap parameter, so the
        /// caller's parameter_id has no effect.
        /// </summary>
        public override void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            base.Robot_get_debug_misc_bitmap(RcAPI.EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }
        public override void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            base.Robot_set_debug_misc_bitmap(param_value, RcAPI.EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP.GetHashCode());
        }

        /// <summary>
        /// The payload is four bytes in this order: the two bytes of time as the converter returns
        /// them, then left_pwm, then left_direction. For example, pwm 80 and direction 1 give [t0,
        /// t1, 80, 1].
        /// </summary>
        public override void Mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            List<byte> data = new List<byte>();

            byte[] time_bytes = GlobalFunctions.Convert_short_value_to_byte_array(time);
            data.Add(time_bytes[0]);
            data.Add(time_bytes[1]);
            data.Add(left_pwm);
            data.Add(left_direction);
            Robot_packet_send(Robot_prepare_packet_to_send(RcAPI.ApiMessageId.Mow_motor.GetHashCode(), 0, 0, data,
                0, 0, 30));

        }

        /// <summary>
        /// Each of the four name tables maps an enum member's GetHashCode, used as its numeric id,
        /// to the member's name. If two members of one enum shared a value, Dictionary.Add would
        /// throw on the second.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_param_names()
        {
            Dictionary<int, string> eeprom_param_names = new Dictionary<int, string>();
            foreach (RcAPI.EepromParameterId item in Enum.GetValues(typeof(RcAPI.EepromParameterId)))
            {
                eeprom_param_names.Add(item.GetHashCode(), item.ToString());
            }
            return eeprom_param_names;
        }
        public override Dictionary<int, string> Get_eeprom_string_names()
        {
            Dictionary<int, string> eeprom_string_names = new Dictionary<int, string>();
            foreach (RcAPI.EepromStringId item in Enum.GetValues(typeof(RcAPI.EepromStringId)))
            {
                eeprom_string_names.Add(item.GetHashCode(), item.ToString());
            }
            return eeprom_string_names;
        }
        public override Dictionary<int, string> Get_miscellaneous_names()
        {
            Dictionary<int, string> miscellaneous_names = new Dictionary<int, string>();
            foreach (RcAPI.MiscellaneousType item in Enum.GetValues(typeof(RcAPI.MiscellaneousType)))
            {
                miscellaneous_names.Add(item.GetHashCode(), item.ToString());
            }
            return miscellaneous_names;
        }
        public override Dictionary<int, string> Get_api_messages_names()
        {
            Dictionary<int, string> api_msgs = new Dictionary<int, string>();
            foreach (RcAPI.ApiMessageId item in Enum.GetValues(typeof(RcAPI.ApiMessageId)))
            {
                api_msgs.Add(item.GetHashCode(), item.ToString());
            }
            return api_msgs;
        }
        /// <summary>
        /// Runs one normal BIT per RobotCalibration member, one after another. A member is recorded
        /// as true only when results arrive within 1000 ms and the first parameter of
        /// Response_info[3] is 0; a timeout or any nonzero value gives false. Each member can block
        /// for up to a second.
        /// </summary>
        public override Dictionary<int, bool> Get_calibrations_state()
        {
            Dictionary<int, bool> calibration_states = new Dictionary<int, bool>();
            // The empty catch swallows any exception from sending or reading. The caller then gets
            // whatever entries were added before the failure, possibly fewer than the enum has
            // members.
            try
            {
                foreach (RcAPI.RobotCalibration item in Enum.GetValues(typeof(RcAPI.RobotCalibration)))
                {
                    // The event is reset before sending so that a signal left over from an earlier
                    // BIT cannot count as this test's result.
                    Bit_results_received.Reset();
                    // The request goes through Manager.Robot_api, and BitTestType.normal is
                    // narrowed to a byte to fill the payload's first field.
                    Manager.Robot_api.Robot_start_bit((byte)BitTestType.normal, item.GetHashCode());
                    // Because of short-circuit order, Response_info[3] is read only after the wait
                    // succeeds, so a stale value from a timed-out test is never checked.
                    if (Bit_results_received.WaitOne(1000) && Response_info[3].api_parameters[0].parameter == 0)
                    {
                        calibration_states.Add(item.GetHashCode(), true);
                    }
                    else
                    {
                        calibration_states.Add(item.GetHashCode(), false);
                    }
                }
            }
            catch { }
            return calibration_states;
        }

        /// <summary>
        /// Builds the BIT payload [type, test id, count, p0 byte0, p0 byte1, p1 byte0, ...] from
        /// the first matching row of Bit_input_params_table, then patches any chosen parameters and
        /// sends it. If asked, it resends until the BIT is acknowledged or the retries run out.
        /// </summary>
        public override void Robot_start_bit(byte bit_test_type, int test_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false,
            int max_waiting_time = 1000, int max_retry = 10)
        {
            Bit_test_id = test_id;
            // create BIT payload in case that there are several test parameters to send default 
            List<byte> bit_payload = new List<byte>();
            bit_payload.Add(bit_test_type);
            // The id is cast to one byte, so ids above 255 wrap; for example, 258 is sent as 2.
            bit_payload.Add((byte)Bit_test_id);
            foreach (BitTestInputParam item in Bit_input_params_table)
            {
                // A row must match both the connected robot's type and the test id, and the break
                // below means only the first such row is used. With no match, the payload is just
                // two bytes and no count byte is sent.
                if (item.robot_type == (int)Robot_info.Robot_type && item.test_id == Bit_test_id)
                {
                    // The count is one byte, so more than 255 parameters would wrap.
                    bit_payload.Add((byte)item.input_params.Count());
                    foreach (var param in item.input_params)
                    {
                        // Each value is cast to short before it is split, so it must fit in
                        // -32768..32767 to be sent unchanged.
                        var value_bytes = GlobalFunctions.Convert_short_value_to_byte_array((short)param.param_value);
                        bit_payload.Add(value_bytes[0]);
                        bit_payload.Add(value_bytes[1]);
                    }
                    break;
                }
            }
            // overwrite test parameters in case that there are some params that specified
            if (params_to_change != null)
            {
                // The key is a zero-based parameter index, and its two bytes sit after the three
                // header bytes, at 2*key+3 and 2*key+4; for example, key 1 writes indexes 5 and 6.
                // A key beyond the table's defaults, or any key when no row matched, throws
                // ArgumentOutOfRangeException.
                foreach (var changed_param in params_to_change)
                {
                    // The value must be a decimal short: otherwise short.Parse throws
                    // FormatException or OverflowException, and nothing is sent.
                    var value_bytes = GlobalFunctions.Convert_short_value_to_byte_array(short.Parse(changed_param.Value));
                    bit_payload[changed_param.Key * 2 + 3] = value_bytes[0];
                    bit_payload[changed_param.Key * 2 + 4] = value_bytes[1];
                }
            }
            // The first send always happens; the waiting below only controls the resends.
            Robot_packet_send(Robot_prepare_packet_to_send(RcAPI.ApiMessageId.Bit.GetHashCode(), 80,
                80, bit_payload, 0, 0, 30));

            if (wait_for_ack)
            {
                // Wait_for_bit_acknowledge runs before max_retry is checked, so every pass waits
                // first. With the defaults this means up to 11 sends, with about 11×1000 ms of
                // waiting plus 10×100 ms of sleep. A max_retry of 0 still waits once but never
                // resends.
                while (!Wait_for_bit_acknowledge(max_waiting_time) && max_retry > 0)
                {
                    Thread.Sleep(100);
                    Robot_packet_send(Robot_prepare_packet_to_send(RcAPI.ApiMessageId.Bit.GetHashCode(), 80,
                        80, bit_payload, 0, 0, 30));
                    max_retry--;
                }
            }

        }
        /// <summary>
        /// This name-based overload resolves test_name through BitNormalType and forwards every
        /// other argument. Its default max_retry is 3, so a call that uses the defaults makes at
        /// most 4 sends.
        /// </summary>
        public override void Robot_start_bit(byte bit_test_type, string test_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false,
            int max_waiting_time = 1000, int max_retry = 3)
        {
            Robot_start_bit(bit_test_type, (int)Enum.Parse(typeof(RcAPI.BitNormalType), test_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }

        /// <summary>
        /// The payload is grouped by side, with direction before pwm, which differs from the
        /// parameter order: left_direction, left_pwm, right_direction, right_pwm.
        /// </summary>
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            List<byte> data = new List<byte>
            {
                left_direction,
                left_pwm,
                right_direction,
                right_pwm,
            };
            Robot_packet_send(Robot_prepare_packet_to_send(RcAPI.ApiMessageId.drive_motor.GetHashCode(), 0, 0, data,
                0, 0, 30));

        }
        /// <summary>
        /// Builds one row per zone in a fixed order: Main, A and B, then subzones 1 to 4, all from
        /// cached EEPROM values. Columns follow Lawn_options_table_columns, and each zone reads its
        /// own set of EEPROM ids for the same column.
        /// </summary>
        public override DataTable Get_lawn_options_table()
        {
            DataTable lawn_options_table = GlobalFunctions.Get_table_with_columns(Lawn_options_table_columns);
            DataRow l = lawn_options_table.NewRow();
            // Columns 1 and 2 read the same EEPROM id: a nonzero area marks the zone Active, and
            // the same raw area goes through Convert_area_robot_to_pc.
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Main_Zone.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(199, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(199, GlobalVariables.Eeprom_param_values));
            // Column 3 is the stored value plus 100, so 25 becomes 125. Columns 7 and 8 add 1 and
            // become strings, so a stored 0 shows as "1".
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(226, GlobalVariables.Eeprom_param_values) + 100;
            // Only the main zone and zones A and B fill columns 4 and 5. Subzone rows leave those
            // cells unset, so they hold DBNull.
            l[4] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id(147, GlobalVariables.Eeprom_param_values));
            l[5] = GlobalFunctions.Get_eeprom_value_by_id(291, GlobalVariables.Eeprom_param_values) != 0 ? "Yes" : "No";
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(305, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(272, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(484, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(295, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[10] = GlobalFunctions.Get_eeprom_value_by_id(478, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Zone_A.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(200, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(200, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(227, GlobalVariables.Eeprom_param_values) + 100;
            l[4] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id(148, GlobalVariables.Eeprom_param_values));
            l[5] = GlobalFunctions.Get_eeprom_value_by_id(292, GlobalVariables.Eeprom_param_values) != 0 ? "Yes" : "No";
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(306, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(408, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(485, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(296, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[10] = GlobalFunctions.Get_eeprom_value_by_id(479, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Zone_B.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(201, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(201, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(228, GlobalVariables.Eeprom_param_values) + 100;
            l[4] = GlobalFunctions.Convert_mow_cycle_interval_robot_to_pc((int)GlobalFunctions.Get_eeprom_value_by_id(149, GlobalVariables.Eeprom_param_values));
            l[5] = GlobalFunctions.Get_eeprom_value_by_id(293, GlobalVariables.Eeprom_param_values) != 0 ? "Yes" : "No";
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(307, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(409, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(486, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(297, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[10] = GlobalFunctions.Get_eeprom_value_by_id(480, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Subzone_1.GetHashCode()];
            // A subzone is Active only when both its area id and a second id are nonzero; the
            // second id runs from 14 to 17 for subzones 1 to 4.
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(202, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(14, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(202, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(229, GlobalVariables.Eeprom_param_values) + 100;
            // Subzones take column 6 from ids 449 to 452, instead of the 305 to 307 range used by
            // the three main zones.
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(449, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(410, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(487, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(298, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[10] = GlobalFunctions.Get_eeprom_value_by_id(480, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            // Subzones 2 to 4 set no column 10, so those cells stay DBNull.
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Subzone_2.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(203, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(15, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(203, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(230, GlobalVariables.Eeprom_param_values) + 100;
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(450, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(411, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(488, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(299, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Subzone_3.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(204, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(16, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(204, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(231, GlobalVariables.Eeprom_param_values) + 100;
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(451, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(412, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(489, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(300, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            l = lawn_options_table.NewRow();
            l[0] = GlobalVariables.Zone_name[GlobalVariables.Zones.Subzone_4.GetHashCode()];
            l[1] = GlobalFunctions.Get_eeprom_value_by_id(205, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(17, GlobalVariables.Eeprom_param_values) != 0 ? "Active" : "Inactive";
            l[2] = Convert_area_robot_to_pc(GlobalFunctions.Get_eeprom_value_by_id(205, GlobalVariables.Eeprom_param_values));
            l[3] = GlobalFunctions.Get_eeprom_value_by_id(232, GlobalVariables.Eeprom_param_values) + 100;
            l[6] = GlobalFunctions.Get_eeprom_value_by_id(452, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            l[7] = (GlobalFunctions.Get_eeprom_value_by_id(413, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[8] = (GlobalFunctions.Get_eeprom_value_by_id(490, GlobalVariables.Eeprom_param_values) + 1).ToString();
            l[9] = GlobalFunctions.Get_eeprom_value_by_id(301, GlobalVariables.Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawn_options_table.Rows.Add(l);
            return lawn_options_table;
        }
        /// <summary>
        /// Decodes the schedule from cached EEPROM values into a LawnOptionsInfo; nothing is sent
        /// to the robot.
        /// </summary>
        public override LawnOptionsInfo Get_lawn_options_info()
        {
            LawnOptionsInfo lawn_options_info = new LawnOptionsInfo();
            lawn_options_info.program_enable = GlobalFunctions.Get_eeprom_value_by_id(290, GlobalVariables.Eeprom_param_values) != 0 ? true : false;
            // The program switch is shown only when the robot reports more than 509 EEPROM
            // parameters, but program_enable is read either way.
            lawn_options_info.show_program_enable = GlobalVariables.Number_of_eeproms_in_robot > 509 ? true : false;
            // Id 233 is a day bitmask: bit i (value 1 << i) sets inactive_days[i]. For example,
            // 0x05 marks days 0 and 2 and leaves the rest false. Bit 7 is not read.
            lawn_options_info.inactive_days[0] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x01) == 0x01 ? true : false;
            lawn_options_info.inactive_days[1] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x02) == 0x02 ? true : false;
            lawn_options_info.inactive_days[2] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x04) == 0x04 ? true : false;
            lawn_options_info.inactive_days[3] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x08) == 0x08 ? true : false;
            lawn_options_info.inactive_days[4] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x10) == 0x10 ? true : false;
            lawn_options_info.inactive_days[5] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x20) == 0x20 ? true : false;
            lawn_options_info.inactive_days[6] = (GlobalFunctions.Get_eeprom_value_by_id(233, GlobalVariables.Eeprom_param_values) & 0x40) == 0x40 ? true : false;
            lawn_options_info.incative_time1_enable = GlobalFunctions.Get_eeprom_value_by_id(311, GlobalVariables.Eeprom_param_values) != 0 ? true : false;
            lawn_options_info.incative_time2_enable = GlobalFunctions.Get_eeprom_value_by_id(312, GlobalVariables.Eeprom_param_values) != 0 ? true : false;
            // Times are stored as minutes and become TimeSpan minutes, so 90 gives 01:30. Slot 1
            // uses ids 79 and 81 and slot 2 uses 80 and 82, so the from and to ids are
            // interleaved.
            lawn_options_info.inactive_hour_from_1 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id(79, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_to_1 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id(81, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_from_2 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id(80, GlobalVariables.Eeprom_param_values), 0);
            lawn_options_info.inactive_hour_to_2 = new TimeSpan(0, (int)GlobalFunctions.Get_eeprom_value_by_id(82, GlobalVariables.Eeprom_param_values), 0);
            // Program zone 0 needs only id 509 to be nonzero. Zones 1 to 6 also need a second id
            // that is not -1: 6 and 7, then 14 to 17.
            lawn_options_info.program_zones_enabled[0] = GlobalFunctions.Get_eeprom_value_by_id(509, GlobalVariables.Eeprom_param_values) != 0 ? true : false;
            lawn_options_info.program_zones_enabled[1] = GlobalFunctions.Get_eeprom_value_by_id(510, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(6, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            lawn_options_info.program_zones_enabled[2] = GlobalFunctions.Get_eeprom_value_by_id(511, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(7, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            lawn_options_info.program_zones_enabled[3] = GlobalFunctions.Get_eeprom_value_by_id(512, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(14, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            lawn_options_info.program_zones_enabled[4] = GlobalFunctions.Get_eeprom_value_by_id(513, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(15, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            lawn_options_info.program_zones_enabled[5] = GlobalFunctions.Get_eeprom_value_by_id(514, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(16, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            lawn_options_info.program_zones_enabled[6] = GlobalFunctions.Get_eeprom_value_by_id(515, GlobalVariables.Eeprom_param_values) != 0 && GlobalFunctions.Get_eeprom_value_by_id(17, GlobalVariables.Eeprom_param_values) != -1 ? true : false;
            return lawn_options_info;
        }
    }
}
