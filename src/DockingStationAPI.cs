using System;
using System.Collections.Generic;
using System.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Client of the docking (charging) station, which drives the perimeter-wire signal, on its own serial line. A RobotAPI:
    /// Manager reaches every test device through (Devices[i] as RobotAPI). It speaks the robot's framing (short
    /// form: AA, length, type 30, message id, two packet ids, payload, checksum) with its own ApiMessageId. The station answers
    /// every request with the same message id, the packet ids echoed and its parameters as payload: [signal type], kept in
    /// Response_info[message id].api_parameters[0].
    /// </summary>
    public class DockingStationAPI : RobotAPI
    {
        public enum ApiMessageId
        {
            Get_parameters = 1,
            Set_signal_type = 2, // payload [WireSignalType]
        }

        /// <summary>
        /// Perimeter-wire signal (A/B/C as GlobalFunctions.Convert_robot_wire_signal_type_to_string names them).
        /// </summary>
        public enum WireSignalType
        {
            A = 0,
            B = 1,
            C = 2,
        }

        public DockingStationAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Docking_station, GlobalVariables.RobotType.None, com_port)
        {
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
                Response_info.Add(new ResponseInfoType() { api_message_id = i });
        }

        public override List<ApiMessageCommandType> Build_api_messages()
        {
            return new List<ApiMessageCommandType>
            {
                new ApiMessageCommandType(ApiMessageId.Get_parameters.ToString(), (int)ApiMessageId.Get_parameters, new List<string> { "Signal_type" }),
                new ApiMessageCommandType(ApiMessageId.Set_signal_type.ToString(), (int)ApiMessageId.Set_signal_type, new List<string> { "Signal_type" },
                    new List<ApiMessageParameterType> { new ApiMessageParameterType("Signal_type", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(WireSignalType)).ToList(), Enum.GetValues(typeof(WireSignalType)).Cast<int>().ToList()) }),
            };
        }

        public bool Get_docking_station_parameters()
        {
            return Send_and_wait_for_reply(ApiMessageId.Get_parameters, new List<byte>());
        }

        public bool Set_signal_type(WireSignalType wire_signal)
        {
            return Send_and_wait_for_reply(ApiMessageId.Set_signal_type, new List<byte> { (byte)wire_signal });
        }

        /// <summary>
        /// The station's frame: the header, then the parameters as they are (fresh random packet ids unless given).
        /// </summary>
        public override byte[] Robot_prepare_packet_to_send(int message_id, byte packet_id1 = 0, byte packet_id2 = 0, List<byte> parameters = null, int parameter_id = 0, byte bitmap = 0, byte uart_type_id = 30)
        {
            return Device_packet(message_id, packet_id1, packet_id2, parameters, uart_type_id);
        }

        public override void Analyze_incoming_communication_packet(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (packet_type != 30 || !Enum.IsDefined(typeof(ApiMessageId), message_id) || message_size < 8)
                return;
            Response_info[message_id].api_parameters[0].parameter = incoming_packet[6];
            Response_info[message_id].packet_id[0] = incoming_packet[4];
            Response_info[message_id].packet_id[1] = incoming_packet[5];
            Api_params_returned.Set();
        }
    }
}
