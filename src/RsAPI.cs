/*
 * Turns two kinds of incoming robot reply packets into data the manager uses. A test-result reply
 * is read as 16-bit words into Response_info[3]. Those words are regrouped into labelled
 * name/value lists, using the input and output parameter tables that match the current Bit_test_id
 * and robot type, and the lists are passed to Manager.Test_result_handler. An EEPROM string reply
 * is handled by the base class first, and then three strings from Response_info[9] are copied into
 * Manager.Robot_info.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Server
{
    public partial class RsAPI : RobotAPI
    {
        public override void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The word at byte offset 6 is the status value. It is kept both in slot 0 and in
            // Robot_bit_test_result, and it is the only result reported when the packet carries no
            // further data.
            Response_info[3].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
            Robot_bit_test_result = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
            // Byte 1 holds a length, and one less than it is compared with 8 to tell whether
            // parameter words follow the header.
            Int32 packet_data_size = incoming_packet[1] - 1;
            if (packet_data_size > 8) //data also in incoming packet
            {
                Int32 total_bit_parameters = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);
                // The bound is inclusive and the first pass reads offset 8 itself, so slot 1
                // receives the count word. Slots up to total+1 are filled from consecutive words,
                // each reinterpreted as a signed short.
                for (Int32 packet_index = 0; packet_index <= total_bit_parameters; packet_index++)
                {
                    // A failed read or store for one index is swallowed, and the loop continues
                    // with the next index.
                    try
                    {
                        Response_info[3].api_parameters[packet_index + 1].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8 + packet_index * 2));
                    }
                    catch
                    {
                    }
                }

                Int64 number_of_output_params = Response_info[3].api_parameters[1].parameter;
                Int64 number_of_input_params = Response_info[3].api_parameters[2].parameter;
                // Slots 3 and 4 are joined as the high and low halves. The mask undoes sign
                // extension, so 0x0001 and -1 give 0x0001FFFF, which is 131071.
                Int64 test_result = ((Response_info[3].api_parameters[3].parameter & 0xFFFF) << 16) |
                    (Response_info[3].api_parameters[4].parameter & 0xFFFF);
                Int64 number_of_test_warnings = ((Response_info[3].api_parameters[5].parameter & 0xFFFF) << 16) |
                    (Response_info[3].api_parameters[6].parameter & 0xFFFF);
                List<String> parameter_names = new List<String>();
                List<String> parameter_values = new List<String>();
                parameter_names.Add("Number of output parameters");
                parameter_names.Add("Number of input parameters");
                parameter_names.Add("Test Errors");
                parameter_names.Add("Test Warnings");
                parameter_values.Add(number_of_output_params.ToString());
                parameter_values.Add(number_of_input_params.ToString());
                parameter_values.Add(test_result.ToString());
                parameter_values.Add(number_of_test_warnings.ToString());
                Int32 api_parameter_count = Response_info[3].api_parameters.Count();
                // Every table entry matching both the test id and the robot type appends its
                // names. With no match, only the four summary entries are sent.
                foreach (GlobalVariables.BitTestInputParam bit_input_param in GlobalVariables.Bit_input_params_table)
                {
                    if ((bit_input_param.test_id == Bit_test_id) && (bit_input_param.robot_type == (Int32)Manager.Robot_info.Robot_type))
                    {
                        Int32 input_param_name_count = bit_input_param.input_params.Count();
                        // Input values start at slot 7 and names start at entry 1 of input_params.
                        // The loop stops at whichever of the reported count, the name list or the
                        // slot array runs out first.
                        for (Int32 input_param = 0; (input_param < number_of_input_params) && (input_param + 1 < input_param_name_count) && (7 + input_param < api_parameter_count); input_param++)
                        {
                            parameter_names.Add(bit_input_param.input_params[input_param + 1].param_name);
                            parameter_values.Add((Response_info[3].api_parameters[7 + input_param].parameter).ToString());
                        }
                    }
                }
                foreach (GlobalVariables.BitTestOutputParam bit_output_param in GlobalVariables.Bit_output_params_table)
                {
                    if ((bit_output_param.test_id == Bit_test_id) && (bit_output_param.robot_type == (Int32)Manager.Robot_info.Robot_type))
                    {
                        for (Int32 output_param = 0; output_param < bit_output_param.output_param_names.Count; output_param++)
                        {
                            // Output values follow the inputs, so with 2 inputs the first output
                            // is read from slot 9. The loop breaks at the first index outside the
                            // array.
                            Int64 output_param_index = output_param + number_of_input_params + 7;
                            if ((output_param_index < 0) || (output_param_index >= api_parameter_count))
                            {
                                break;
                            }
                            parameter_names.Add(bit_output_param.output_param_names[output_param]);
                            parameter_values.Add((Response_info[3].api_parameters[output_param_index].parameter).ToString());
                        }
                    }
                }
                // The final flag tells the handler that the name and value lists are filled.
                Manager.Test_result_handler(Bit_test_id, parameter_names, parameter_values, test_result, number_of_test_warnings, true);
            }
            else
            {
                // No names, values or warnings are passed here, only the status word from offset
                // 6.
                Manager.Test_result_handler(Bit_test_id, null, null, Response_info[3].api_parameters[0].parameter, 0, false);
            }
        }

        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, Int32 message_size, Int32 packet_type, Int32 message_id, Int32 indication_byte_1, Int32 indication_byte_2)
        {
            // The base handler runs before the robot info is updated from the strings in slot 9.
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[1].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[2].parameter_string;
            Manager.Robot_info.Mainboard_version_name = Response_info[9].api_parameters[0].parameter_string;
        }
    }
}
