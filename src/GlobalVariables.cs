using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Global constants, shared enums and process-wide state (tables loaded from SQL, robot
    /// EEPROM/telemetry name-to-index dictionaries, BIT results, translation cache).
    /// The DTO classes nested in GlobalVariables are in GlobalVariables.Types.cs.
    /// </summary>
    public static partial class GlobalVariables
    {
        #region Communication constants
        /// <summary>
        /// Size of the buffer a whole incoming frame is collected in; a frame that reaches it is dropped.
        /// </summary>
        public const int MAX_INCOMING_PACKET_SIZE = 1024;

        /// <summary>
        /// Size of the cyclic receive buffer of a communication device (CommunicationType.Incomming_buffer).
        /// </summary>
        public const int PC_BUFFER_SIZE = 4096;

        /// <summary>
        /// First byte of every frame (0xAA).
        /// </summary>
        public const byte PACKET_START = 0xAA;

        /// <summary>
        /// Packet type of a debug text frame.
        /// </summary>
        public const int DEBUG_SIZE_PACKET_TYPE = 1;

        /// <summary>
        /// Packet type of a debug numbers frame (element type in byte 3, see DebugDataType).
        /// </summary>
        public const int DEBUG_DATA_PACKET_TYPE = 2;
        #endregion Communication constants

        #region Robot data
        public static List<StopReasonType> Stop_reasons = new List<StopReasonType>();
        public static bool Received_all_robot_settings;
        public static int Number_of_eeproms_in_robot;
        public static Dictionary<string, int> Telemetry_data_dictionary = new Dictionary<string, int>();
        public static Dictionary<string, int> Eeprom_string_dictionary = new Dictionary<string, int>();
        public static Dictionary<string, int> Analog_data_dictionary = new Dictionary<string, int>();
        public static List<APIEepromParameterType> Eeprom_param_values = new List<APIEepromParameterType>();
        public static List<UserSettingType> User_settings_dictionary = new List<UserSettingType>();
        public static List<DebugInfoType> Debug_info_Table = new List<DebugInfoType>();
        public static List<RobotUserMessageType> Robot_user_messages = new List<RobotUserMessageType>();
        public static List<RobotEdgeEndReasonType> Robot_edge_end_reasons = new List<RobotEdgeEndReasonType>();
        public static List<RobotModel> Robot_models_table = new List<RobotModel>();
        public static List<SdFileType> Sd_files = new List<SdFileType>();
        #endregion Robot data

        #region Tests and software versions
        public static List<TestType> Tests_type_table = new List<TestType>();
        public static List<SoftwareVerions> Software_version_table = new List<SoftwareVerions>();
        #endregion Tests and software versions

        #region BIT
        public static List<BitMessagesType> Bit_messages = new List<BitMessagesType>();
        public static List<BitTestInputParam> Bit_input_params_table = new List<BitTestInputParam>();
        public static List<BitTestOutputParam> Bit_output_params_table = new List<BitTestOutputParam>();
        public static List<BitTestErrorMessage> Bit_error_messages_table = new List<BitTestErrorMessage>();
        public static List<string> Bit_errors_messages = new List<string>();
        public static List<string> Bit_warnings_messages = new List<string>();
        public static List<int> Bit_test_errors_bit = new List<int>();
        #endregion BIT

        #region Translations and settings
        public static List<TranslationRowType> New_translation_keys = new List<TranslationRowType>();
        public static LanguagesType Selected_language = LanguagesType.English;
        public static ServerSettingsInfo Server_settings;
        public static Dictionary<TranslationRowType, string> Languages_dictionary = new Dictionary<TranslationRowType, string>();
        #endregion Translations and settings

        #region Name tables
        /// <summary>
        /// Marker names indexed by marker id (RobotAPI.Markers); the last entry is used for any id out of range.
        /// </summary>
        public static string[] marker_name = new string[]
        {
            "DS Zone Main",
            "DS Zone A",
            "DS Zone B",
            "Misc 1",
            "Misc 2",
            "Misc 3",
            "Misc 4",
            "Misc 5",
            "Misc 6",
            "Misc 7",
            "Misc 8",
            "Misc 9",
            "Misc 10",
            "Unknown"
        };

        /// <summary>
        /// Zone names indexed by Zones.
        /// </summary>
        public static string[] Zone_name = new string[]
        {
            "Main Zone",
            "Zone A",
            "Zone B",
            "Subzone 1",
            "Subzone 2",
            "Subzone 3",
            "Subzone 4"
        };

        /// <summary>
        /// Operation stop reason names indexed by the stop reason id of the operation events log.
        /// </summary>
        public static string[] Operation_stop_reason_type_name = new string[]
        {
            "None",
            "Finished",
            "User stop",
            "Rain",
            "Low battery",
            "Timeout",
            "Error"
        };
        #endregion Name tables

        #region Enums
        /// <summary>
        /// Robot family; the value is the robot type byte of a configuration reply and the DB product family id.
        /// </summary>
        public enum RobotType
        {
            None = 0,
            RS_robot = 1,
            RC_robot = 2,
            RX_robot = 3,
            RK_robot = 4,
        }

        /// <summary>
        /// Kind of attached device; index into Manager.Devices.
        /// </summary>
        public enum DeviceType
        {
            Robot = 0,
            Ate = 1,
            Mulitimeter = 2,
            Battery_simulator = 3,
            Docking_station = 4,
            Open_wheel = 5,
        }

        public enum ConnectionType
        {
            No_connection,
            Serial_port,
            Ble,
            Http_client,
        }

        /// <summary>
        /// States of the background task loop. The declaration order is the priority order:
        /// the first valid state is run (Start is never valid, Finish always is).
        /// </summary>
        public enum BackgroundThreadState
        {
            Start,
            Search_robot_configuration,
            Get_settings,
            Renew_network_connection,
            Insert_new_traslations,
            Download_files,
            Download_files_tamlates,
            Download_loacl_db,
            Download_stm_files,
            Install_ble_drivers,
            Install_dongle_drivers,
            Save_debug_param,
            Build_api_message,
            Finish,
        }

        /// <summary>
        /// Buttons of the test dialog; parsed by name from the DB, None when no button.
        /// </summary>
        public enum DialogsUserButton
        {
            None,
            Ok,
            Cancel,
        }

        public enum TestState
        {
            Unknown,
            InProgress,
            Pass,
            Fail,
            Finish_Success,
            Finish_Fail,
            Canceled,
        }

        public enum ProcesState
        {
            in_process,
            finish,
            file_download,
            burn,
        }

        /// <summary>
        /// Element type of a debug numbers frame (byte 3); the value is the element size in bytes.
        /// </summary>
        public enum DebugDataType
        {
            Byte = 1,
            Int = 2,
            Long = 4,
        }

        public enum SdCardCommand
        {
            Get_files_name = 1,
            Get_file_content = 2,
            Delete_all_files = 3,
        }

        /// <summary>
        /// UI language; the name is the column name of the Translations table.
        /// </summary>
        public enum LanguagesType
        {
            English,
            German,
            Danish,
            French,
            Italian,
            Norwegian,
            Swedish,
            Dutch,
        }

        public enum RobotMessageType
        {
            User_message = 0x00,
            System_failure = 0x02,
            Stop_reason = 0x05,
        }

        public enum SearchRobotComPortMode
        {
            all_ports,
            singel_port,
        }

        public enum ProjectType
        {
            Robotools,
            Robotest,
            Devtools,
        }

        public enum UserType
        {
            User,
            Dev,
        }

        public enum CommandFunctions
        {
            Api,
            User_message,
            User_question,
            Sub_test,
            Save_configuration_parameter,
        }

        /// <summary>
        /// How a test result is judged; Between_Thresholds unless the result has expected values.
        /// </summary>
        public enum TestResultFunctions
        {
            Between_Thresholds,
            Equal_to_value,
        }

        public enum ResultAnalizeFunction
        {
            None,
            Added_value,
        }

        /// <summary>
        /// MCU flash size in KB; the value is passed to the firmware programmer.
        /// </summary>
        public enum RobotCpuMemorySize
        {
            Unknown = 0,
            Kb_128 = 128,
            Kb_256 = 256,
            Kb_512 = 512,
            Kb_1024 = 1024,
        }

        public enum MailFeedbackType
        {
            General,
            Bug,
            Suggestion,
        }

        public enum DealerDetails
        {
            Logo_path,
        }

        public enum APIMowCycleIntervalParameterTypes
        {
            high,
            medium,
            low,
        }

        [Flags]
        public enum robot_bumper_state_enum
        {
            clear = 0x01,
            left = 0x02,
            right = 0x04,
            front = 0x08,
            rear = 0x10,
        }

        /// <summary>
        /// Column indexes of the operation events log table (columns of RkAPI's operation_events_log_table_columns).
        /// </summary>
        public enum OperationEventLogColumns
        {
            index,
            date,
            day_count,
            time,
            operation_stop_reason,
            zone_percent,
            operation_mode,
            current_zone,
        }

        /// <summary>
        /// Week days as bits of the inactive day bitmap, Sunday first.
        /// </summary>
        [Flags]
        public enum Days
        {
            Sunday = 0x01,
            Monday = 0x02,
            Tuesday = 0x04,
            Wednesday = 0x08,
            Thursday = 0x10,
            Friday = 0x20,
            Saturday = 0x40,
        }

        public enum Zones
        {
            Main_Zone,
            Zone_A,
            Zone_B,
            Subzone_1,
            Subzone_2,
            Subzone_3,
            Subzone_4,
        }

        #endregion Enums
    }
}
