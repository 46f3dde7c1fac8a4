using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Server
{
    /// <summary>
    /// Base of every device API (robots, ATE rig, docking station, multimeter); Manager.Devices holds them.
    /// Every concrete subclass has a (ConnectionType, string com_port) ctor, Manager.Get_api_messges creates them by reflection.
    /// </summary>
    public abstract class DeviceTypeAPI
    {
        public GlobalVariables.ConnectionType Connection_type;
        public GlobalVariables.DeviceType Device_type;
        public GlobalVariables.RobotType Robot_type;

        public DeviceTypeAPI(GlobalVariables.ConnectionType connection_type, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            Connection_type = connection_type;
            Device_type = device_type;
            Robot_type = robot_type;
        }

        public abstract void Incoming_communication_handler();

        public abstract void Outgoing_communication_handler();

        public virtual List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            return new List<GlobalVariables.ApiMessageCommandType>();
        }

        public virtual Dictionary<int, bool> Get_calibrations_state()
        {
            return new Dictionary<int, bool>();
        }

        public virtual void debug_enable_disable(bool enable)
        {
        }

        public virtual void Get_sd_card_files_name()
        {
        }

        public virtual void Get_sd_card_files_content(List<string> files_name)
        {
        }

        public virtual void Delete_sd_card_file(List<string> files_name)
        {
        }

        /// <summary>
        /// Init_parameters of a robot API: one Response_info entry per ApiMessageId value (0..max) and the global
        /// name->index tables, all taken from the enums nested in the API class (ApiMessageId, TelemetryIndex,
        /// EepromStringId, A2dIndex, EepromParameterId), as RkAPI.Init_parameters does.
        /// </summary>
        protected void Init_parameters(List<GlobalVariables.ResponseInfoType> response_info)
        {
            GlobalVariables.Telemetry_data_dictionary = Get_enum_dictionary("TelemetryIndex");
            GlobalVariables.Eeprom_string_dictionary = Get_enum_dictionary("EepromStringId");
            GlobalVariables.Analog_data_dictionary = Get_enum_dictionary("A2dIndex");
            GlobalVariables.Eeprom_param_values = Get_enum_dictionary("EepromParameterId").Select(param => new GlobalVariables.APIEepromParameterType(param.Key, param.Value)).ToList();
            GlobalVariables.User_settings_dictionary = new List<GlobalVariables.UserSettingType>();
            GlobalVariables.Received_all_robot_settings = false;

            response_info.Clear();
            for (int i = 0; i <= Get_enum_dictionary("ApiMessageId").Values.Max(); i++)
            {
                response_info.Add(new GlobalVariables.ResponseInfoType() { api_message_id = i });
            }
        }

        private Dictionary<string, int> Get_enum_dictionary(string enum_name)
        {
            Type enum_type = GetType().GetNestedType(enum_name);
            if (enum_type == null)
                return new Dictionary<string, int>();
            return Enum.GetValues(enum_type).Cast<int>().ToDictionary(value => Enum.GetName(enum_type, value), value => value);
        }

        /// <summary>
        /// A test device's frame (docking station, ATE): the header, then the parameters as they are (fresh random
        /// packet ids unless given), then the checksum.
        /// </summary>
        protected static byte[] Device_packet(int message_id, byte packet_id1, byte packet_id2, List<byte> parameters, byte uart_type_id)
        {
            if (packet_id1 == 0 && packet_id2 == 0)
            {
                byte[] id = new byte[2];
                new Random().NextBytes(id);
                packet_id1 = id[0];
                packet_id2 = id[1];
            }
            List<byte> packet = new List<byte> { GlobalVariables.PACKET_START, 0, uart_type_id, (byte)message_id, packet_id1, packet_id2 };
            if (parameters != null)
                packet.AddRange(parameters);
            packet[1] = (byte)(packet.Count + 1);
            packet.Add(GlobalFunctions.Check_sum(packet.ToArray(), packet[1]));
            return packet.ToArray();
        }

        /// <summary>
        /// Sends a test device's request and waits for the reply that echoes its packet ids.
        /// </summary>
        protected bool Send_and_wait_for_reply(Enum message_id, List<byte> parameters, int max_waiting_time = Manager.SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            RobotAPI device = (RobotAPI)this;
            int id = Convert.ToInt32(message_id);
            byte[] packet = device.Robot_prepare_packet_to_send(id, 0, 0, parameters);
            Stopwatch stop_watch = Stopwatch.StartNew();
            device.Api_params_returned.Reset();
            device.Robot_packet_send(packet);
            while (device.Api_params_returned.WaitOne(Math.Max(0, max_waiting_time - (int)stop_watch.ElapsedMilliseconds)))
            {
                if (device.Response_info[id].packet_id[0] == packet[4] && device.Response_info[id].packet_id[1] == packet[5])
                    return true;
            }
            return false;
        }
    }
}
