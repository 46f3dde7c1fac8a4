/*
 * Defines the RC robot's API object and the ids it uses. Instance builds one shared RcAPI under a
 * double-checked lock. Each later call reuses that object, re-running Init_parameters and applying
 * the new connection settings. The nested enums supply message ids, sub-ids, parameter ids and
 * field indexes that other code resolves by member name.
 */
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// RcAPI: constructor, singleton and the enums the RC code and Manager's reflection look up by name.
    /// Message ids, miscellaneous sub-ids and shared names take RkAPI's values.
    /// </summary>
    public partial class RcAPI : RobotAPI
    {
        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a reference published by another
        /// thread only after construction has finished.
        /// </summary>
        private static volatile RcAPI instance;
        private static readonly object lockObj = new object();
        /// <summary>
        /// Static, so one list is shared by every RcAPI object.
        /// </summary>
        public static List<GlobalVariables.ApiMessageCommandType> ApiMessages;

        /// <summary>
        /// The first call creates the object. Every later call keeps that object but applies this
        /// call's connection_type and com_port to it.
        /// </summary>
        public static RcAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock so that two threads which both passed the
                    // outer check still build only one object.
                    if (instance == null)
                    {
                        // The constructor also assigns instance, so this stores the same reference
                        // a second time.
                        instance = new RcAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                // Parameters are reset from the object's current Response_info before the
                // connection is switched, so a reused instance starts from fresh parameters.
                instance.Init_parameters(instance.Response_info);
                instance.Set_Connection_Type(connection_type, com_port);
            }
            return instance;
        }

        /// <summary>
        /// The device type and robot type passed to the base are fixed. Only the connection and
        /// port vary between objects.
        /// </summary>
        public RcAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RC_robot, com_port)
        {
            // Building an RcAPI directly also replaces the shared object, so the next Instance
            // call returns the newest one.
            instance = this;
            Init_parameters(Response_info);
        }

        /// <summary>
        /// Values run 1 to 34 without gaps. Lookups are by name, so renaming a member, including a
        /// change of case, changes what such a lookup finds.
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
        /// Ids are sparse, so code must not walk a numeric range between them.
        /// </summary>
        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_SOFTWARE_VERSION = 1,
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 0x37,
            API_EEPROM_PARAM_ID_ENABLE_GSM = 0x131,
        }

        // string slots as RcAPI.cs:107-109 reads them
        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 0,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 2,
        }

        /// <summary>
        /// Sub-ids carried under the Miscellaneous message; gaps between values are expected.
        /// </summary>
        public enum MiscellaneousType
        {
            eeprom_param_id_number = 3,
            bluetooth_mainboard_serial_number = 15,
            bluetooth_device_name = 16,
            final_test_beep = 20,
            connector_communication_keep_alive = 28,
            reset_sleep_counter = 71,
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

        /// <summary>
        /// No member has value 1, so casting 1 to this enum gives a value Enum.IsDefined rejects.
        /// </summary>
        public enum FakeButtonPressType
        {
            button_ok = 0,
            button_stop_cancel = 2,
        }

        public enum BitTestType
        {
            normal = 1,
        }

        // RobotCalibration and BitNormalType take RkAPI's members and values (names shared with RK keep RK's value)
        public enum RobotCalibration
        {
            Wire = 5,
            Bumper = 4,
            Tilt = 2
        }

        public enum BitNormalType
        {
            /// <summary>
            /// none is 0, so it is the default value of a BitNormalType field.
            /// </summary>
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
