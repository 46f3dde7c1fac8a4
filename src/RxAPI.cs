/*
 * Builds the RX robot's RobotAPI as one shared object and turns the robot's EEPROM-string reply
 * into serial numbers for the back end. The first call to Instance constructs it under a lock.
 * Later calls keep that object, reset its response parameters and switch it to the requested
 * connection. The constructor also stores itself as the shared instance, so whichever object was
 * built last is the one Instance returns. The EEPROM-string handler lets the base class process
 * the packet, then copies two strings out of Response_info into Manager.Robot_info.
 */
namespace Server
{
    /// <summary>
    /// Robot API of the RX robots: constructor, singleton and the enums Manager looks up by name.
    /// Message ids and shared names take RkAPI's values.
    /// </summary>
    public class RxAPI : RobotAPI
    {
        /// <summary>
        /// volatile so that the unlocked first check in Instance sees a reference that another
        /// thread published only after its construction finished.
        /// </summary>
        private static volatile RxAPI instance;
        private static readonly object lockObj = new object();

        /// <summary>
        /// Only the arguments of the call that creates the object reach the constructor. Every
        /// later call goes through the else branch and applies connection_type and com_port to the
        /// existing object.
        /// </summary>
        public static RxAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock because two threads can both pass the outer
                    // check. Only the first one to enter the lock constructs the object; the
                    // second then finds it set.
                    if (instance == null)
                    {
                        instance = new RxAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                // The parameters are reset from Response_info before the connection type changes,
                // so a reused object starts from the same state as a new one.
                instance.Init_parameters(instance.Response_info);
                instance.Set_Connection_Type(connection_type, com_port);
            }
            return instance;
        }

        public RxAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RX_robot, com_port)
        {
            // The constructor assigns the shared field without taking the lock, so a direct `new
            // RxAPI(...)` also replaces the object that Instance hands out.
            instance = this;
            Init_parameters(Response_info);
        }

        /// <summary>
        /// The base reads the string; then, as RcAPI/RsAPI do, the robot's serial numbers are taken from it (RX string slots).
        /// </summary>
        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
            // Index 9 of Response_info equals ApiMessageId.Eeprom_string_get, so this reads that
            // message's reply. Within it, the parameter slot is chosen by EepromStringId: slot 2
            // gives the robot serial number and slot 3 the mainboard serial number.
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[(int)EepromStringId.API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[(int)EepromStringId.API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER].parameter_string;
        }

        /// <summary>
        /// The ids run without gaps from 1 to 34. Response_info is indexed by these values, as the
        /// EEPROM-string handler above shows with index 9.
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
        }

        /// <summary>
        /// Only the parameters the back end asks for by name are listed here; the ids are sparse,
        /// not a full range.
        /// </summary>
        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_SOFTWARE_VERSION = 1,
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 0x37,
            API_EEPROM_PARAM_ID_ENABLE_GSM = 0x131,
            API_EEPROM_PARAM_ID_ROBOT_MODEL_ID = 0x156,
        }

        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 2,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 3,
        }

        /// <summary>
        /// The numbers are sub-types sent inside a Miscellaneous message. They are not contiguous,
        /// so no value may be inferred between them.
        /// </summary>
        public enum MiscellaneousType
        {
            eeprom_param_id_number = 3,
            bluetooth_mainboard_serial_number = 15,
            bluetooth_device_name = 16,
            audio_test = 59,
        }

        public enum MiscellaneousEepromParameterType
        {
            eeprom_param_number = 1,
        }

        public enum ExternalDataType
        {
            current_date_and_time = 1,
        }

        public enum TelemetryIndex
        {
            battery_state = 37,
            software_version_test_id = 55, // Manager.Get_robot_telemetry reads it (RK's value)
        }

        public enum FakeButtonPressType
        {
            button_ok = 0,
            button_stop = 1,
        }

        // as RkAPI.BitNormalType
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
    }
}
