using System;
using System.Collections.Generic;
using System.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Client of a lab multimeter on its own serial line. A RobotAPI: Manager reaches every test device through
    /// (Devices[i] as RobotAPI); scripted tests send it their API messages (Manager.Device_send_api_message). It speaks the
    /// robot's framing (short form) with its own ApiMessageId. The meter answers Get_reading with the same
    /// message id, the packet ids echoed and its reading (signed 32 bit, in thousandths of the unit of its range, e.g. mV),
    /// kept in Response_info[Get_reading].api_parameters[0].
    /// </summary>
    public class MultimeterAPI : RobotAPI
    {
        public enum ApiMessageId
        {
            Get_reading = 1,
        }

        public MultimeterAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Mulitimeter, GlobalVariables.RobotType.None, com_port)
        {
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
                Response_info.Add(new ResponseInfoType() { api_message_id = i });
        }

        public override List<ApiMessageCommandType> Build_api_messages()
        {
            return new List<ApiMessageCommandType>
            {
                new ApiMessageCommandType(ApiMessageId.Get_reading.ToString(), (int)ApiMessageId.Get_reading, new List<string> { "Reading" }),
            };
        }

        public override void Analyze_incoming_communication_packet(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (packet_type != 30 || message_id != (int)ApiMessageId.Get_reading || message_size < 11)
                return;
            Response_info[message_id].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);
            Response_info[message_id].packet_id[0] = incoming_packet[4];
            Response_info[message_id].packet_id[1] = incoming_packet[5];
            Api_params_returned.Set();
        }
    }
}
