using System;
using System.Collections.Generic;
using System.Linq;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// Client of the ATE test rig (garden simulator: perimeter wire, drive motors, LEDs) on its own serial line. A RobotAPI:
    /// Manager reaches every test device through (Devices[i] as RobotAPI). It speaks the robot's framing (short
    /// form: AA, length, type 30, message id, two packet ids, payload, checksum) with its own ApiMessageId. The rig answers every
    /// request with the same message id, the packet ids echoed and its whole state as payload, kept in
    /// Response_info[message id].api_parameters (index: AteParameterIndex): garden type, garden length, wire thickness, wire open,
    /// garden capsized, left and right motor direction, left and right motor PWM (a byte each), then the LED bitmap (16 bit).
    /// </summary>
    public class AteAPI : RobotAPI
    {
        public enum ApiMessageId
        {
            Get_parameters = 1,
            Config_garden = 2,  // payload [GardenType, GardenLength, WireThickness, open]
            Drive_motors = 3,   // payload [left direction, right direction, left PWM, right PWM]
            Leds = 4,           // payload [bitmap high, bitmap low, on]
            Capsize_garden = 5, // payload [capsized]
        }

        public enum AteParameterIndex
        {
            Garden_type = 0,
            Garden_length = 1,
            Wire_thickness = 2,
            Wire_open = 3,
            Garden_capsized = 4,
            Left_motor_direction = 5,
            Right_motor_direction = 6,
            Left_motor_pwm = 7,
            Right_motor_pwm = 8,
            Leds_bitmap = 9,
        }

        public enum GardenType
        {
            Perimeter = 0,
            Island = 1,
            Narrow_passage = 2,
        }

        public enum GardenLength
        {
            Short = 0,
            Medium = 1,
            Long = 2,
        }

        public enum WireThickness
        {
            One_ohm = 0,
            Two_ohm = 1,
            Four_ohm = 2,
        }

        public enum MotorDirection
        {
            Stop = 0,
            Forward = 1,
            Backward = 2,
        }

        public AteAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Ate, GlobalVariables.RobotType.None, com_port)
        {
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
                Response_info.Add(new ResponseInfoType() { api_message_id = i });
        }

        public override List<ApiMessageCommandType> Build_api_messages()
        {
            List<string> state = Enum.GetNames(typeof(AteParameterIndex)).ToList();
            return new List<ApiMessageCommandType>
            {
                new ApiMessageCommandType(ApiMessageId.Get_parameters.ToString(), (int)ApiMessageId.Get_parameters, state),
                new ApiMessageCommandType(ApiMessageId.Config_garden.ToString(), (int)ApiMessageId.Config_garden, state, new List<ApiMessageParameterType>
                {
                    Byte_list("Garden_type", typeof(GardenType)),
                    Byte_list("Garden_length", typeof(GardenLength)),
                    Byte_list("Wire_thickness", typeof(WireThickness)),
                    new ApiMessageParameterType("Open", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bool),
                }),
                new ApiMessageCommandType(ApiMessageId.Drive_motors.ToString(), (int)ApiMessageId.Drive_motors, state, new List<ApiMessageParameterType>
                {
                    Byte_list("Left_Drive_Direction", typeof(MotorDirection)),
                    Byte_list("Right_drive_direction", typeof(MotorDirection)),
                    new ApiMessageParameterType("Left_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, null, 255),
                    new ApiMessageParameterType("Right_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, null, 255),
                }),
                new ApiMessageCommandType(ApiMessageId.Leds.ToString(), (int)ApiMessageId.Leds, state, new List<ApiMessageParameterType>
                {
                    new ApiMessageParameterType("Leds", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Bitmap),
                    new ApiMessageParameterType("On_off", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bool),
                }),
                new ApiMessageCommandType(ApiMessageId.Capsize_garden.ToString(), (int)ApiMessageId.Capsize_garden, state, new List<ApiMessageParameterType>
                {
                    new ApiMessageParameterType("Capsized", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bool),
                }),
            };
        }

        private static ApiMessageParameterType Byte_list(string name, Type enum_type)
        {
            return new ApiMessageParameterType(name, ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(enum_type).ToList(), Enum.GetValues(enum_type).Cast<int>().ToList());
        }

        public bool Ate_config_garden(GardenType garden_type, GardenLength garden_length, WireThickness wire_thickness, bool open)
        {
            return Send_and_wait_for_reply(ApiMessageId.Config_garden, new List<byte> { (byte)garden_type, (byte)garden_length, (byte)wire_thickness, (byte)(open ? 1 : 0) });
        }

        /// <summary>
        /// Sent without waiting: Manager.Motor_parameters answers true whatever the rig does.
        /// </summary>
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Drive_motors, 0, 0, new List<byte> { left_direction, right_direction, left_pwm, right_pwm }));
        }

        /// <summary>
        /// Turns the LEDs of bit_map (bit 0 = first LED, 16 LEDs) on or off; the others keep their state.
        /// </summary>
        public bool Open_leds(int bit_map, bool state)
        {
            return Send_and_wait_for_reply(ApiMessageId.Leds, new List<byte> { (byte)(bit_map >> 8), (byte)bit_map, (byte)(state ? 1 : 0) });
        }

        public bool capsize_garden(bool state)
        {
            return Send_and_wait_for_reply(ApiMessageId.Capsize_garden, new List<byte> { (byte)(state ? 1 : 0) });
        }

        public bool Get_ate_parameters()
        {
            return Send_and_wait_for_reply(ApiMessageId.Get_parameters, new List<byte>());
        }

        /// <summary>
        /// The rig's frame: the header, then the parameters as they are (fresh random packet ids unless given).
        /// </summary>
        public override byte[] Robot_prepare_packet_to_send(int message_id, byte packet_id1 = 0, byte packet_id2 = 0, List<byte> parameters = null, int parameter_id = 0, byte bitmap = 0, byte uart_type_id = 30)
        {
            return Device_packet(message_id, packet_id1, packet_id2, parameters, uart_type_id);
        }

        public override void Analyze_incoming_communication_packet(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (packet_type != 30 || !Enum.IsDefined(typeof(ApiMessageId), message_id) || message_size < 18)
                return;
            ApiParameterType[] parameters = Response_info[message_id].api_parameters;
            for (int i = (int)AteParameterIndex.Garden_type; i < (int)AteParameterIndex.Leds_bitmap; i++)
                parameters[i].parameter = incoming_packet[6 + i];
            parameters[(int)AteParameterIndex.Leds_bitmap].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6 + (int)AteParameterIndex.Leds_bitmap);
            Response_info[message_id].packet_id[0] = incoming_packet[4];
            Response_info[message_id].packet_id[1] = incoming_packet[5];
            Api_params_returned.Set();
        }
    }
}
