using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class RcAPI : RobotAPI
    {
        public override void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type,
            int message_id, int indication_byte_1, int indication_byte_2)
        {
            Response_info[3].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);

            var length = incoming_packet[1] - 1; // size of the message data, without the CRC16

            if (length > 8) // More than the base size for a message without a bit test input parameter, add them. 
            {
                var input_params_size = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8); // Parameter size, including the 2 bytes for parameter size itself.

                // Fill in all known response parameters, from the Bit message packet explicit definition.
                for (int i = 0; i <= input_params_size; i++)
                {
                    try
                    {
                        Response_info[3].api_parameters[i + 1].parameter =
                            GlobalFunctions.Convert_ushort_to_short(GlobalFunctions
                                .Convert_byte_array_to_ushort_value(incoming_packet, 8 + i * 2));
                    }
                    catch
                    {
                    }
                }

                var number_of_output_params = Response_info[3].api_parameters[1].parameter;
                var number_of_input_params = Response_info[3].api_parameters[2].parameter;
                var test_errors = (Response_info[3].api_parameters[3].parameter & 0xffffL) << 16 |
                                  Response_info[3].api_parameters[4].parameter & 0xffffL;
                var test_warnings = (Response_info[3].api_parameters[5].parameter & 0xffffL) << 16 |
                                    Response_info[3].api_parameters[6].parameter & 0xffffL;


                // "Tables like names" are the parameters specified in a table type. 
                var tt_names = new List<string>();
                var tt_data = new List<string>();

                tt_names.Add("Number of output parameters");
                tt_names.Add("Number of input parameters");
                tt_names.Add("Test Errors");
                tt_names.Add("Test Warnings");

                tt_data.Add(number_of_output_params.ToString());
                tt_data.Add(number_of_input_params.ToString());
                tt_data.Add(test_errors.ToString());
                tt_data.Add(test_warnings.ToString());

                // Add input parameters names and data
                foreach (var inParamList in GlobalVariables.Bit_input_params_table)
                {
                    if (inParamList.test_id == Bit_test_id && inParamList.robot_type == (int)Manager.Robot_info.Robot_type)
                    {
                        for (int i = 0; i < number_of_input_params; i++)
                        {
                            tt_names.Add(inParamList.input_params[i + 1].param_name);
                            tt_data.Add(Response_info[3].api_parameters[7 + i].parameter.ToString());
                        }
                    }
                }

                // Add output parameters names and data
                foreach (var outParamList in GlobalVariables.Bit_output_params_table)
                {
                    if (outParamList.test_id == Bit_test_id && outParamList.robot_type == (int)Manager.Robot_info.Robot_type)
                    {
                        for (int i = 0; i < outParamList.output_param_names.Count; i++)
                        {
                            tt_names.Add(outParamList.output_param_names[i]);
                            tt_data.Add(Response_info[3].api_parameters[i + number_of_input_params + 7].parameter.ToString());
                        }
                    }
                }
                Manager.Test_result_handler(Bit_test_id, tt_names, tt_data, test_errors,
                    test_warnings, true, null);
            }
            else
            {
                Manager.Test_result_handler(Bit_test_id, null, null, Response_info[3].api_parameters[0].parameter, 0,
                    false, null);
            }
        }

        /// <summary>
        /// This message is processed by all API since they are inherited.
        /// </summary>
        /// <param name="incoming_packet"></param>
        /// <param name="message_size"></param>
        /// <param name="packet_type"></param>
        /// <param name="message_id"></param>
        /// <param name="indication_byte_1"></param>
        /// <param name="indication_byte_2"></param>
        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size,
            int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The code in the base class is executed first
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1,
                indication_byte_2);

            // then we add specific code
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[1].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[2].parameter_string;
            Manager.Robot_info.Mainboard_version_name = Response_info[9].api_parameters[0].parameter_string;
        }
    }
}
