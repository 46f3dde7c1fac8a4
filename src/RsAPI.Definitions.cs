/*
 * Sets up the RS robot's API object as one shared instance and declares the numeric ids it uses
 * with the robot: message types, EEPROM parameter and string slots, miscellaneous sub-commands,
 * telemetry positions, and calibration and self-test kinds. Instance builds the object on the
 * first call under a lock. Later calls reuse it, resetting its parameters from Response_info and
 * switching its connection. The constructor also stores itself as the shared instance, so
 * constructing directly replaces what Instance returns. The column arrays give header text for the
 * two tables, and DataTableFieldName gives the matching column positions.
 */
namespace Server
{
    /// <summary>
    /// RsAPI: constructor, singleton and the enums the RS code and Manager's reflection look up by name.
    /// Message ids, miscellaneous sub-ids and shared names take RkAPI's values; RS EEPROM ids
    /// follow the ids RcAPI.Commands.cs reads for the same settings (RsAPI.Commands.cs:300 compares with RETURN_TO_MISSION_ZONE_1 where RcAPI.Commands.cs:276 compares with 509).
    /// </summary>
    public partial class RsAPI : RobotAPI
    {
        /// <summary>
        /// Volatile so that the unlocked null check in Instance sees a fully published reference
        /// written by another thread.
        /// </summary>
        private static volatile RsAPI instance;
        /// <summary>
        /// Guards only the creation branch of Instance; the reuse branch runs without taking it.
        /// </summary>
        private static readonly object lockObj = new object();
        public int Robot_bit_test_result;
        /// <summary>
        /// Returns the array held by GlobalVariables on each access instead of keeping a reference
        /// of its own, so a replacement array there is seen here.
        /// </summary>
        private static string[] Operation_stop_reason_type_name { get { return GlobalVariables.Operation_stop_reason_type_name; } }

        /// <summary>
        /// Ten headers whose positions must match the lawn-options members of DataTableFieldName:
        /// Zone is 0, Station is 6 and Disturbance is 9.
        /// </summary>
        private readonly string[] lawn_options_table_columns = new string[] { "Zone", "Active", "Area", "Start Battery", "Time Interval", "Return To Station",
                                                                               "Station", "Cutter", "Obstacles", "Disturbance" };
        /// <summary>
        /// Seven headers in the same order as DataTableFieldName id (0) through zone_in_progress
        /// (6).
        /// </summary>
        private readonly string[] operation_events_log_table_columns = new string[] { "Index", "Date", "Time", "Battery Before", "Cutting Height", "Reason", "Zone In Progress" };

        /// <summary>
        /// Hands out the array itself, not a copy, so a caller that writes into it changes the
        /// headers for every later caller.
        /// </summary>
        public override string[] Lawn_options_table_columns { get { return lawn_options_table_columns; } }
        public override string[] Operation_events_log_table_columns { get { return operation_events_log_table_columns; } }

        /// <summary>
        /// On the first call, the arguments go to the constructor. On later calls, the same object
        /// is reset and switched to the new connection_type and com_port. For example, a first call
        /// with one connection type creates the object, and a second call with another type
        /// re-initialises it and moves it to the second type.
        /// </summary>
        public static RsAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Second check inside the lock. If two threads both passed the first check,
                    // the one that waits returns the object built by the other. That thread skips
                    // the reset branch, so the connection_type it passed is ignored.
                    if (instance == null)
                    {
                        instance = new RsAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                instance.Init_parameters(instance.Response_info);
                instance.Set_Connection_Type(connection_type, com_port);
            }
            return instance;
        }

        /// <summary>
        /// Passes the fixed device type Robot and robot type RS_robot to the base. It then
        /// overwrites the shared instance outside the lock, so every direct construction becomes
        /// what Instance returns.
        /// </summary>
        public RsAPI(GlobalVariables.ConnectionType connection_type, string com_port = null)
        : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RS_robot, com_port)
        {
            instance = this;
            Init_parameters(Response_info);
        }

        /// <summary>
        /// Values run from 1 to 34 without gaps. Because members are looked up by name, renaming
        /// one, including the lower-case ones, breaks that lookup even if its value stays the same.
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
        /// Ids mix decimal and hex: 0x37 is 55 and 0x131 is 305. Zone-numbered ids are not laid out
        /// by zone, so a zone's id cannot be computed from zone 1's id.
        /// </summary>
        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_SOFTWARE_VERSION = 1,
            API_EEPROM_PARAM_ID_SUB_ZONE_1_TYPE = 6,
            API_EEPROM_PARAM_ID_SUB_ZONE_2_TYPE = 7,
            API_EEPROM_PARAM_ID_SUB_ZONE_3_TYPE = 14,
            API_EEPROM_PARAM_ID_SUB_ZONE_4_TYPE = 15,
            API_EEPROM_PARAM_ID_DEFINE_SENSIBLE_ZONE = 16,
            API_EEPROM_PARAM_ID_SUB_ZONE_6_TYPE = 17,
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 0x37,
            API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_1 = 79,
            API_EEPROM_PARAM_ID_PROGRAM_1_START_HOUR_2 = 80,
            API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_1 = 81,
            API_EEPROM_PARAM_ID_PROGRAM_1_END_HOUR_2 = 82,
            /// <summary>
            /// Zone 4 (148) sits between zone 1 (147) and zone 2 (149), so these must be picked by
            /// name, not by adding an offset.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_1 = 147,
            API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_4 = 148,
            API_EEPROM_PARAM_ID_MOW_CUT_MAX_ONE_TIME_ZONE_2 = 149,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_1 = 199,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_2 = 200,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_3 = 201,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_4 = 202,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_5 = 203,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_6 = 204,
            API_EEPROM_PARAM_ID_PROGRAM_ZONE_7 = 205,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_1 = 226,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_2 = 227,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_3 = 228,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_4 = 229,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_5 = 230,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_6 = 231,
            API_EEPROM_PARAM_ID_PROGRAM_START_BATERY_7 = 232,
            /// <summary>
            /// Zone 1 is 272, but zones 4 to 9 start at 408.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_1 = 272,
            API_EEPROM_PARAM_ID_GENERIC_PROGRAMS = 290,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_1 = 291,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_2 = 292,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_STATION_ON_BATTERY_ZONE_3 = 293,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_1 = 295,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_2 = 296,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_3 = 297,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_4 = 298,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_5 = 299,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_6 = 300,
            API_EEPROM_PARAM_ID_OBSTACLE_ENABLE_ZONE_7 = 301,
            API_EEPROM_PARAM_ID_ENABLE_GSM = 0x131,
            API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_OFFSET = 311,
            API_EEPROM_PARAM_ID_MID_NIGHT_HOUR_MULTIPLEX = 312,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_4 = 408,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_5 = 409,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_6 = 410,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_7 = 411,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_8 = 412,
            API_EEPROM_PARAM_ID_PROGRAM_CUTTER_MOTOR_IN_1_ZONE_9 = 413,
            API_EEPROM_PARAM_ID_SUB_ZONE_1_STACTION_ENABLE = 449,
            API_EEPROM_PARAM_ID_SUB_ZONE_2_STACTION_ENABLE = 450,
            API_EEPROM_PARAM_ID_SUB_ZONE_3_STACTION_ENABLE = 451,
            API_EEPROM_PARAM_ID_SUB_ZONE_4_STACTION_ENABLE = 452,
            API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_1 = 478,
            API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_2 = 479,
            API_EEPROM_PARAM_ID_PEBBLE_DETECTION_ENABLE_ZONE_3 = 480,
            /// <summary>
            /// Zone 1 is 509, and zones 4 to 9 follow at 510 to 515.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_1 = 509,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_4 = 510,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_5 = 511,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_6 = 512,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_7 = 513,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_8 = 514,
            API_EEPROM_PARAM_ID_PROGRAM_RETURN_TO_MISSION_ZONE_9 = 515,
            // operation log: 10 entries each (id + 0..9, RsAPI.Commands.cs:419-424)
            API_EEPROM_PARAM_ID_FILEINFO_DATE = 520,
            API_EEPROM_PARAM_ID_FILEINFO_END_TIME = 530,
            API_EEPROM_PARAM_ID_FILEINFO_BATTERY_VOLTAGE_BEFORE_MOWING = 540,
            /// <summary>
            /// Each field block holds ten consecutive ids. Entry 3's cutting height is 550 + 3 =
            /// 553, and entry 9's stop reason is 569, one below the zone block at 570.
            /// </summary>
            API_EEPROM_PARAM_ID_FILEINFO_CUTTING_HEIGHT = 550,
            API_EEPROM_PARAM_ID_FILEINFO_STOP_REASON_TYPE = 560,
            API_EEPROM_PARAM_ID_FILEINFO_LAST_ZONE_IN_PROGRESS = 570,
        }

        // string slots as RsAPI.cs:85-87 reads them
        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 0,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 2,
        }

        /// <summary>
        /// Sub-ids are sparse, so values in the gaps have no named member.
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

        public enum FakeButtonPressType
        {
            button_ok = 0,
        }

        public enum MenuButtonsIndex
        {
            button_cancel = 1,
        }

        // RobotCalibration and BitNormalType take RkAPI's members and values (names shared with RK keep RK's value)
        public enum RobotCalibration
        {
            Wire = 5,
            Bumper = 4,
            Tilt = 2
        }

        /// <summary>
        /// The calibrate members use 1 to 3, while RobotCalibration uses other numbers for the same
        /// targets. For example, wire is 1 here but 5 there, so the two enums cannot be cast into
        /// each other.
        /// </summary>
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

        /// <summary>
        /// Implicit values from Sunday = 0 to Saturday = 6 follow the same order as
        /// System.DayOfWeek, so casting through int maps each day to the same day.
        /// </summary>
        public enum InactiveWeakDays
        {
            Sunday,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday,
        }

        // column indexes of the operation-log table (id..zone_in_progress) and of the lawn-options table (column 0 = zone, 6 = station)
        public enum DataTableFieldName
        {
            id = 0,
            date = 1,
            time = 2,
            battery_before = 3,
            cutting_height = 4,
            reason = 5,
            zone_in_progress = 6,
            active = 1,
            area = 2,
            start_battery = 3,
            time_interval = 4,
            return_to_station = 5,
            cutter = 7,
            obstacles = 8,
            disturbance = 9,
        }
    }
}
