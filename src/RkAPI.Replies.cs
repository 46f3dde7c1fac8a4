/*
 * Decodes incoming RK robot reply packets in the RobotAPI handler overrides. Each handler reads
 * fields at fixed byte offsets and stores them in Response_info[...].api_parameters slots, where
 * callers read them. Some handlers then set a wait handle (acknowledge, BIT, eeprom, robot
 * discovery, ROM CRC) so a blocked sender can continue, and those handlers must finish writing
 * before they signal. BIT reports are forwarded to Manager as test results or user dialogs, with
 * Last_bit_state and Last_bit_user_message kept between packets to suppress repeated dialogs. User
 * messages and eeprom strings also update Manager.Robot_info or send notifications through
 * Manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        #region inherit RobotAPI functions

        /// <summary>
        /// Decodes one BIT report. Header fields come from the BIT_OUTGOING_OF_* offsets, optional
        /// input and output parameters follow, and the handler then either ends the test (Stop
        /// option) or acts on bit_state.
        /// </summary>
        public override void Analyze_incoming_bit_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            try
            {
                byte test_id = incoming_packet[BIT_OUTGOING_OF_TEST_ID_INDEX];
                byte test_option_index = incoming_packet[BIT_OUTGOING_OF_TEST_TYPE_INDEX];
                byte bit_state = incoming_packet[BIT_OUTGOING_OF_BIT_STATE_INDEX];
                byte last_stage = incoming_packet[BIT_OUTGOING_OF_BIT_STAGE_INDEX];
                byte fail_stage = incoming_packet[BIT_OUTGOING_OF_BIT_FAIL_STAGE_INDEX];

                // A 16-bit user message id and an error bitmap read with the ulong converter; the
                // bitmap is passed unchanged into every Test_result_handler call.
                var user_message_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, BIT_OUTGOING_OF_USER_MESSAGE_ID_INDEX);
                var error_code = GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, BIT_OUTGOING_OF_ERROR_BITMAP_INDEX);

                // stage is never changed here, so 0 is reported in every result.
                long stage = 0;

                // error status in task failure
                Response_info[3].api_parameters[0].parameter = error_code;

                // A Stop report skips parameter decoding and passes null lists; the argument after
                // false is true only when the error bitmap is zero.
                if (test_option_index == (byte)BitOption.Stop)
                {
                    Manager.Test_result_handler(Bit_test_id, null, null, error_code,
                        stage, false, error_code == 0, "", null, null);
                }
                else
                {
                    // The counts of signed 16-bit values that follow
                    // BIT_OUTGOING_OF_PARAMS_START_INDEX: input values first, then output values.
                    byte input_param_count = incoming_packet[BIT_OUTGOING_OF_NUMBER_OF_INPUT_PARAMS_INDEX];
                    byte output_param_count = incoming_packet[BIT_OUTGOING_OF_NUMBER_OF_OUTPUT_PARAMS_INDEX];
                    var input_param_names = new List<string>();
                    var input_param_values = new List<string>();
                    var output_param_names = new List<string>();
                    var output_param_values = new List<string>();
                    var test_name = "";

                    // List.FindAll returns an empty list when nothing matches, so the Count check
                    // below decides whether parameters are decoded.
                    var bit_output_param = GlobalVariables.Bit_output_params_table.FindAll(test => test.robot_type
                        == GlobalVariables.RobotType.RK_robot.GetHashCode() && test.test_id == test_id);

                    var bit_input_param = GlobalVariables.Bit_input_params_table.FindAll(test => test.robot_type
                        == GlobalVariables.RobotType.RK_robot.GetHashCode() && test.test_id == test_id);

                    // Decoding needs a matching output-table entry. If the input table has no
                    // entry, bit_input_param[0] throws and the empty catch keeps any values
                    // already added.
                    if (bit_output_param != null && bit_output_param.Count() > 0)
                    {
                        try
                        {
                            // Input value i sits at start + 2i. With 2 inputs, output value 0
                            // begins at start + 4. Each 16-bit value is reinterpreted as signed,
                            // so 0xFFFF becomes "-1".
                            for (int i = 0; i < input_param_count; i++)
                            {
                                input_param_values.Add(GlobalFunctions
                                .Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, BIT_OUTGOING_OF_PARAMS_START_INDEX + i * 2)).ToString());
                            }

                            input_param_names = bit_input_param[0].input_params.Select(param => param.param_name).ToList();
                            test_name = bit_input_param[0].test_name;

                            for (int i = 0; i < output_param_count; i++)
                            {
                                output_param_values.Add(GlobalFunctions
                                .Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, BIT_OUTGOING_OF_PARAMS_START_INDEX + input_param_count * 2 + i * 2)).ToString());
                            }

                            output_param_names = bit_output_param[0].output_param_names;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Standby and complete-successfully take no action here. Only user-message,
                    // failed and not-fully-completed reports reach Manager.
                    switch (bit_state)
                    {
                        case (byte)BitState.BIT_STANDBY:
                            break;
                        case (byte)BitState.BIT_COMPLETE_SUCCESSFULLY:
                            break;
                        case (byte)BitState.BIT_USER_MESSAGE:
                            // A dialog is shown only when the previous report was not a user
                            // message or carried another id, so repeated reports of the same
                            // message show it once.
                            if (Last_bit_state != (byte)BitState.BIT_USER_MESSAGE || Last_bit_user_message != user_message_id)
                            {
                                var bit_messages_pick = GlobalVariables.Bit_messages.Find(
                                    message => message.Robot_type == GlobalVariables.RobotType.RK_robot &&
                                               message.Message_id == user_message_id);

                                // Stored even when no text is found, so an unknown id is not
                                // looked up again on the next identical report.
                                Last_bit_user_message = user_message_id;

                                if (bit_messages_pick != null)
                                    Manager.Test_update_message(
                                        bit_messages_pick.Message, bit_messages_pick.Image_path,
                                        GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel);
                            }
                            break;
                        case (byte)BitState.BIT_FAILED:
                            // Failed and not-fully-completed reports differ only in the second
                            // boolean argument: true for failed, false for not fully completed.
                            Manager.Test_result_handler(Bit_test_id, output_param_names, output_param_values, error_code,
                                stage, true, true, test_name, input_param_values, input_param_names);
                            break;
                        case (byte)BitState.BIT_NOT_FULLY_COMPLETED:
                            Manager.Test_result_handler(Bit_test_id, output_param_names, output_param_values, error_code,
                                stage, true, false, test_name, input_param_values, input_param_names);
                            break;
                    }

                    // Updated after the switch, so the user-message check compares against the
                    // previous report's state.
                    Last_bit_state = bit_state;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the two acknowledged id bytes (offsets 6 and 7) in slots 0 and 1, then wakes
        /// waiters whose ids match.
        /// </summary>
        public override void Analyze_incoming_acknowledge_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)]
                .api_parameters[0].parameter = incoming_packet[6];

            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)]
                .api_parameters[1].parameter = incoming_packet[7];
            // Only an acknowledge whose two bytes equal Packet_id_1 and Packet_id_2 releases the
            // sender's wait; any other acknowledge is recorded but wakes nobody.
            if (incoming_packet[6] == Packet_id_1 && incoming_packet[7] == Packet_id_2)
            {
                Acknowledge_recived_auto_reset_event.Set();
            }

            // The pair 80, 80 separately releases the BIT wait. Both checks run, so if the packet
            // ids are also 80, 80, both events are set.
            if (incoming_packet[6] == 80 && incoming_packet[7] == 80)
            {
                Bit_recived_auto_reset_event.Set();
            }
        }

        /// <summary>
        /// The slot written is Requested_eeprom_param_index, so the caller must set it before
        /// sending the request; the signed value at byte 8 also goes to
        /// Requested_eeprom_param_value.
        /// </summary>
        public override void Analyze_incoming_eeprom_param_get_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // sums are fit to the structure of the answer packed
            Response_info[message_id].api_parameters[Requested_eeprom_param_index].parameter =
                GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 8);
            Requested_eeprom_param_value = (int)GlobalFunctions
                 .Convert_byte_array_to_slong_value(incoming_packet, 8);
            // waiting that message will arrive before we move to next message
            Eeprom_params_received.Set();
        }

        /// <summary>
        /// Reads a block of 4-byte signed values starting at byte 8 into slots 1 upward, with the
        /// value count in slot 0.
        /// </summary>
        public override void Analyze_incoming_eeprom_params_get_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Only packets marked 0x5A 0x5A at bytes 6 and 7 are decoded. Others leave the slots
            // unchanged, but the event is still set.
            if (incoming_packet[6] == 0x5A
                && incoming_packet[7] == 0x5A)
            {
                var next_index = 1;

                // The count leaves out the last byte: message_size 29 gives (29 - 9) / 4 = 5
                // values.
                Response_info[message_id].api_parameters[0].parameter = ((message_size - 8 - 1) / 4);

                // Requested_eeprom_param_value receives the first value of the block.
                Requested_eeprom_param_value = (int)GlobalFunctions
                    .Convert_byte_array_to_slong_value(incoming_packet, 8);

                // With message_size 29, i takes 8, 12, 16, 20 and 24, writing five values into
                // slots 1 to 5 to match the count.
                for (int i = 8; i <= message_size - 5; i = i + 4)
                {
                    // skip the sum compare
                    var temp_value = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, i);

                    Response_info[message_id].api_parameters[next_index].parameter = temp_value;

                    next_index++;
                }
            }
            Eeprom_params_received.Set(); // last: the waiter reads the values at once (Manager.Get_robot_eeprom_parameters)
        }

        /// <summary>
        /// Accepts a configuration reply only when byte 1 is 0x01 and byte 8 is a non-zero, defined
        /// RobotType. Otherwise nothing changes and Find_robot_auto_reset_event is not set by this
        /// packet.
        /// </summary>
        public override void Update_robot_configuration(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (incoming_packet[1] == 0x01
                && incoming_packet[8] != 0
                && Enum.IsDefined(typeof(GlobalVariables.RobotType), (int)incoming_packet[8]))
            {
                found_robot = (GlobalVariables.RobotType)incoming_packet[8];
                Manager.Robot_info.Software_configuration_id = incoming_packet[9];
                // The release id is 16-bit from bytes 10 and 11; the mainboard version is the
                // single byte 12.
                Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                Manager.Robot_info.Mainboard_version = incoming_packet[12];

                // Slots 0 to 3 of the Robot_configuration reply are filled from Manager.Robot_info
                // after the fields above are stored.
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[0].parameter = (int)Manager.Robot_info.Robot_type;

                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[1].parameter = Manager.Robot_info.Software_configuration_id;

                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[2].parameter = Manager.Robot_info.Software_release_id;

                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[3].parameter = Manager.Robot_info.Mainboard_version;
                Find_robot_auto_reset_event.Set(); // last, as the base does: the waiter reads found_robot
            }
        }

        /// <summary>
        /// Byte 7 selects the slot (an EepromStringId value). The text follows from byte 8 with
        /// length message_size - 9, so message_size 20 gives 11 characters from bytes 8 to 18.
        /// </summary>
        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            Received_string_id = incoming_packet[7];
            try
            {
                // The slot is cleared first because characters are appended one by one.
                Response_info[Manager.Get_api_message_id("Eeprom_string_get", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[Received_string_id].parameter_string = string.Empty;

                for (int i = (message_size - 9), j = 0; j < i; j++)
                {
                    // Convert.ToChar maps each byte to the character with the same code, so no
                    // text encoding is applied.
                    Response_info[Manager.Get_api_message_id("Eeprom_string_get", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[Received_string_id].parameter_string += (Convert.ToChar(incoming_packet[8 + j])).ToString();
                }
            }
            catch (Exception ex)
            {
                // Errors such as a string id beyond the slot array are reported through
                // Manager.Catch_exception, and the Robot_info refresh below still runs.
                Manager.Catch_exception(ex, "Analyze_incoming_eeprom_string_get_message", 2039, "");
            }
            // Runs after every string reply, so Robot_info always mirrors slots 2, 3 and 1 of
            // Response_info[9], which are the serial number and version name ids.
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[2].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[3].parameter_string;
            Manager.Robot_info.Mainboard_version_name = Response_info[9].api_parameters[1].parameter_string;
        }

        /// <summary>
        /// RK - Analyze_Incoming_Miscellaneous_Message - function for RK robot, must define all miscellaneous options
        /// </summary>
        public override void Analyze_incoming_miscellaneous_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The subtype is the 16-bit code at bytes 8 and 9, and the payload starts at byte 10.
            // Slot 0 of Response_info[22] receives the code before the switch, so unlisted codes
            // update only slot 0.
            var miscellaneous_type = (MiscellaneousType)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);

            Response_info[22].api_parameters[0].parameter = (int)miscellaneous_type;

            switch (miscellaneous_type)
            {
                default:
                    break;

                case MiscellaneousType.eeprom_param_id_number:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);

                    Response_info[22].api_parameters[2].parameter =
                         GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12);
                    break;

                case MiscellaneousType.mainboard_current_consumption:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                    break;

                case MiscellaneousType.bluetooth_mainboard_serial_number:
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];
                    break;

                case MiscellaneousType.bluetooth_device_name:
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];
                    break;

                case MiscellaneousType.bluetooth_test:
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];

                    Response_info[22].api_parameters[1].parameter_string = string.Empty;

                    for (int i = 0; i < 12; i++)
                    {
                        Response_info[22].api_parameters[1].parameter_string += (Convert.ToChar(incoming_packet[11 + i])).ToString();
                    }
                    break;

                // The payload covers bytes 10 to 16: signed 16-bit values at 10, 12 and 15, with
                // the single byte 14 between them.
                case MiscellaneousType.drive_configuration:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10));

                    Response_info[22].api_parameters[2].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12));

                    Response_info[22].api_parameters[3].parameter =
                        incoming_packet[14];

                    Response_info[22].api_parameters[4].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));
                    break;

                case MiscellaneousType.bluetooth_final_test:
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];
                    break;

                case MiscellaneousType.bluetooth_robot_mac_address:
                    Response_info[22].api_parameters[0].parameter_string = string.Empty;

                    for (int i = 0; i < 12; i++)
                    {
                        Response_info[22].api_parameters[0].parameter_string += (Convert.ToChar(incoming_packet[10 + i])).ToString();
                    }
                    break;

                case MiscellaneousType.eeprom_params_check_default:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                    break;

                case MiscellaneousType.rom_memory_partition_crc:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);

                    Response_info[22].api_parameters[2].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12);
                    break;

                case MiscellaneousType.send_free_text:
                    // Example: message_size 30 gives 19 characters read from bytes 10 to 28.
                    int string_size = message_size - 11;

                    Response_info[22].api_parameters[0].parameter_string = string.Empty;

                    for (int i = 0; i < string_size; i++)
                    {
                        Response_info[22].api_parameters[0].parameter_string += (Convert.ToChar(incoming_packet[10 + i])).ToString();
                    }
                    break;

                case MiscellaneousType.get_wire_history_frequencies_table:
                    // i is the payload length. j steps by 2 while j < i - 1, so an odd trailing
                    // byte is ignored. message_size 51 gives i = 40 and twenty values in slots 1
                    // to 20.
                    if (message_size > 40)
                    {
                        for (int i = (message_size - 11), j = 0; j < i - 1; j = j + 2)
                        {
                            Response_info[22].api_parameters[(j / 2) + 1].parameter =
                                GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10 + j));
                        }
                    }
                    break;

                case MiscellaneousType.coprocessor_get_wire_settings:
                    // Byte 10, then unsigned 16-bit values at 11 and 13, then signed values at 15,
                    // 17 and 19, filling slots 1 to 6.
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];

                    Response_info[22].api_parameters[2].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11);

                    Response_info[22].api_parameters[3].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);

                    Response_info[22].api_parameters[4].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));

                    Response_info[22].api_parameters[5].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 17));

                    Response_info[22].api_parameters[6].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 19));
                    break;

                case MiscellaneousType.coprocessor_get_wire_version:
                    Response_info[22].api_parameters[1].parameter =
                        GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);

                    Response_info[22].api_parameters[2].parameter =
                        incoming_packet[12];
                    break;

                case MiscellaneousType.gsm_uart_test:
                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[10];

                    // Byte 10 sets the value count n. For n = 3, values come from bytes 11, 13 and
                    // 15 into slots 2, 3 and 4, and a count of 0 writes nothing.
                    for (int i = incoming_packet[10], j = 0; j < i; j++)
                    {
                        Response_info[22].api_parameters[j + 2].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11 + (j * 2)));
                    }
                    break;

                case MiscellaneousType.robot_state:
                    // This branch replaces the subtype code in slot 0 with byte 10. Slots 0 to 4
                    // come from bytes 10, 11 and 12 and signed values at 13 and 15.
                    Response_info[22].api_parameters[0].parameter =
                        incoming_packet[10];

                    Response_info[22].api_parameters[1].parameter =
                        incoming_packet[11];

                    Response_info[22].api_parameters[2].parameter =
                        incoming_packet[12];

                    Response_info[22].api_parameters[3].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13));

                    Response_info[22].api_parameters[4].parameter =
                        GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));
                    break;
            }
        }

        public override void Analyze_incoming_special_information_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Two bytes per value after the 8-byte header: message_size 18 gives 5 values.
            int count = (message_size - 8) / 2;

            // Slot 0 holds byte 8 and slot 1 the count. The signed pairs go into slots 2 onward
            // and are read from byte 8 as well, so the first pair includes the byte in slot 0.
            Response_info[(Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot))]
                .api_parameters[0].parameter = incoming_packet[8];

            Response_info[(Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot))]
                .api_parameters[1].parameter = count;

            for (int i = 0; i < count; i++)
            {
                Response_info[(Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot))]
                    .api_parameters[2 + i].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8 + (i * 2)));
            }
        }

        public override void Analyze_incoming_rom_memory_test_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // if rom available memory doesn't = 0, test started, wait for crc result
            if (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8) != 0)
            {
                // The 16-bit value at byte 8 is stored in slot 0. A zero value leaves both the
                // slot and Get_rom_crc_reset_event untouched.
                Response_info[Manager.Get_api_message_id("rom_memory_test", GlobalVariables.DeviceType.Robot)]
                    .api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);

                // idle till end of rom crc calculate
                Thread.Sleep(50);
                // RK robot don't return result
                Get_rom_crc_reset_event.Set();
            }
        }

        /// <summary>
        /// Byte 8 is a bitmap of message kinds. Bit 0 selects the text id at bytes 9 and 10, bit 1
        /// the failure id at 13 and 14, and bit 2 the stop reason at 11 and 12.
        /// </summary>
        public override void Analyze_incoming_user_message(byte[] incoming_packet,
            int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            GlobalVariables.RobotUserMessageType message_found;
            var message = string.Empty;
            long message_type_bit = 1;
            var message_types_count = 3;

            // Nothing is done when the bitmap is empty, the robot type is still None, or no
            // message table is loaded.
            if (incoming_packet[8] == 0 ||
                Manager.Robot_info.Robot_type == GlobalVariables.RobotType.None ||
                GlobalVariables.Robot_user_messages == null)
                return;

            // message_type_bit takes 1, 2 and 4 on the three passes. A bitmap of 5 therefore
            // handles the text message and the stop reason.
            for (int i = 0; i < message_types_count; i++)
            {
                if (i == 0 && ((incoming_packet[8] & message_type_bit) !=0))
                {
                    // Text messages are matched with Message_type 0 and the current robot type.
                    message_found = GlobalVariables.Robot_user_messages.Find(
                        msg => msg.Message_type == 0 && msg.Robot_type == Manager.Robot_info.Robot_type &&
                               msg.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9));

                    if (message_found != null)
                    {
                        message = message_found.Message;
                        Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.User_message);
                    }
                    else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                    {
                        // Without a table entry on an RK robot, the numeric id is sent as the
                        // text, except for id 0.
                        message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9).ToString();
                       if (message != "0") Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.User_message);
                    }
                }
                else if (i == 1 && ((incoming_packet[8] & message_type_bit) != 0))
                {
                    message_found = GlobalVariables.Robot_user_messages.Find(
                        msg => msg.Message_type == GlobalVariables.RobotMessageType.System_failure &&
                               msg.Robot_type == Manager.Robot_info.Robot_type &&
                               msg.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13));

                    if (message_found != null)
                    {
                        message = message_found.Message;
                        Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.System_failure);
                        // stop current test and save result
                        Manager.Stop_test_by_system_failure(message);
                    }
                    else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                    {
                        message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13).ToString();
                       if (message != "0") Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.System_failure);
                    }
                }
                else if (i == 2 && ((incoming_packet[8] & message_type_bit) !=0) &&
                         GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13) == 0)
                {
                    message_found = GlobalVariables.Robot_user_messages.Find(
                        msg => msg.Message_type == GlobalVariables.RobotMessageType.Stop_reason &&
                               msg.Robot_type == Manager.Robot_info.Robot_type &&
                               msg.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11));

                    if (message_found != null)
                    {
                        message = message_found.Message;
                        Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.Stop_reason);
                    }
                    else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                    {
                        message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11).ToString();
                       if (message != "0") Manager.Send_robot_message_Notification(message, GlobalVariables.RobotMessageType.Stop_reason);
                    }
                }

                // Shifted at the end of every pass, including passes whose bit was clear, so pass
                // i always tests bit i.
                message_type_bit <<= 1;
            }
        }
        #endregion
    }
}
