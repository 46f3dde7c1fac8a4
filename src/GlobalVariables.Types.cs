/*
 * Declares public data types as nested types of the static partial GlobalVariables class. They
 * cover robot state and message rows, API response buffers, the outgoing packet queue, debug,
 * EEPROM and lawn option records, API message descriptions, Robotest test definitions, BIT rows,
 * translation keys and server connection settings. Most are plain field holders. The logic sits in
 * OutgoingPacketsQueue, which guards its list with one lock and wakes a waiting sender through an
 * AutoResetEvent, and in TranslationRowType's two-field equality. TwoKeyDictionary's two-level Add
 * and the Json.NET resolver that writes dictionaries as arrays hold the rest. ResponseInfoType
 * preallocates its parameter slots so any index below its size can be written directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Serialization;

namespace Server
{
    public static partial class GlobalVariables
    {
        #region Robot messages and state

        /// <summary>
        /// Text of an "auto oper stop" reason of a robot type (element of Stop_reasons).
        /// </summary>
        public class StopReasonType
        {
            public RobotType Robot_type;
            public int Stop_reason_id;
            public string User_message;
        }

        /// <summary>
        /// Navigation-debug sensor snapshot.
        /// </summary>
        public static class RobotState
        {
            /// <summary>
            /// Static and given no initializer, so it is null until some code assigns a dictionary;
            /// readers must expect null before then.
            /// </summary>
            public static Dictionary<int, double> Robot_sensors_state;
        }

        /// <summary>
        /// Row of "[Robot Messages]".
        /// </summary>
        public class RobotUserMessageType
        {
            public RobotMessageType Message_type;
            public RobotType Robot_type;
            public int Message_id;
            public string Message;
        }

        /// <summary>
        /// Row of "[Edge End Reasons]".
        /// </summary>
        public class RobotEdgeEndReasonType
        {
            public int Id;
            public string Edge_end_reason;
        }

        /// <summary>
        /// Row of the product-line "Model" table.
        /// </summary>
        public class RobotModel
        {
            /// <summary>
            /// robot_type is an int here, while most types in this file hold a RobotType enum. Code
            /// that compares the two has to convert.
            /// </summary>
            public int robot_type;
            public int model_id;
            public string model_name;
            public string product_line_name;
        }

        /// <summary>
        /// State of the connected robot.
        /// </summary>
        public class RobotConfigurationInfo
        {
            public RobotType Robot_type;
            /// <summary>
            /// No field of this class has an initializer, so a new instance is disconnected, with
            /// zero ids and null strings, until it is filled in.
            /// </summary>
            public bool Is_connected;
            public string Robot_serial_number;
            public string Mainboard_serial_number;
            public string Mainboard_version_name;
            public int Mainboard_version;
            public int Software_configuration_id;
            public int Software_release_id;
            public int Software_test_id;
            public int Model_id;
            public int Robot_configuration;
            /// <summary>
            /// Tells whether Robot_configuration holds a received value. The int field starts at 0
            /// whether or not anything was received, so it cannot show this on its own.
            /// </summary>
            public bool Robot_configuration_recived;
            /// <summary>
            /// Nullable, so null means no CRC has been stored. SoftwareVerions.Rom_crc, by
            /// contrast, is a plain int that starts at 0.
            /// </summary>
            public int? Rom_crc;
            public RobotCpuMemorySize Cpu_memory_size;
            public string Software_update_version_path;
        }

        /// <summary>
        /// Row of "[Software Versions]".
        /// </summary>
        public class SoftwareVerions
        {
            /// <summary>
            /// Robot_type and Configuration are ints here, not the RobotType enum used by
            /// RobotConfigurationInfo.
            /// </summary>
            public int Robot_type;
            public int Configuration;
            /// <summary>
            /// Mainboard_versions and esb start as empty lists, so a row can be filled with Add
            /// without a null check.
            /// </summary>
            public List<int> Mainboard_versions = new List<int>();
            public string Software_version_path;
            public int software_version_release_id;
            public int software_version_test_id;
            public List<string> esb = new List<string>();
            public string comments;
            public int Rom_crc;
            public RobotCpuMemorySize cpu_memory_size;
        }

        #endregion

        #region Robot API response buffers and outgoing queue

        /// <summary>
        /// One response parameter of an API message.
        /// </summary>
        public class ApiParameterType
        {
            /// <summary>
            /// A long can hold any value of the 1, 2 and 4 byte wire sizes listed in
            /// ApiMessageParameterType.ParameterType, signed or unsigned. parameter_string holds a
            /// text value instead.
            /// </summary>
            public long parameter;
            public string parameter_string;
        }

        /// <summary>
        /// Response buffer of one API message of a device (RobotAPI.Response_info[message_id]).
        /// </summary>
        public class ResponseInfoType
        {
            // Indexed by telemetry / a2d index, EEPROM parameter id (RC lawn options read ids up to 515)
            // and EEPROM string id.
            private const int API_PARAMETERS_SIZE = 1024;

            public int api_message_id;
            /// <summary>
            /// Always two bytes, allocated by the constructor.
            /// </summary>
            public byte[] packet_id;
            /// <summary>
            /// Slots are indexed directly by id, so an id must be below API_PARAMETERS_SIZE (1024).
            /// Id 1024 or more throws IndexOutOfRangeException.
            /// </summary>
            public ApiParameterType[] api_parameters;

            public ResponseInfoType()
            {
                packet_id = new byte[2];
                api_parameters = new ApiParameterType[API_PARAMETERS_SIZE];
                // Every slot gets its own ApiParameterType up front, so a writer can set parameter
                // or parameter_string at any index without a null check. Each buffer therefore
                // allocates 1024 objects.
                for (int i = 0; i < api_parameters.Length; i++)
                {
                    api_parameters[i] = new ApiParameterType();
                }
            }
        }

        /// <summary>
        /// Outgoing packets waiting for RobotAPI.Outgoing_communication_handler.
        /// Enqueue may be called from any thread; only the handler thread takes items out, so an index
        /// returned by Index_get_by_priority stays valid until that thread dequeues.
        /// The item with the highest priority value is sent first, items of equal priority in order of arrival.
        /// An item is timed out when it has waited longer than its timeout, in seconds.
        /// </summary>
        public class OutgoingPacketsQueue
        {
            /// <summary>
            /// An item records when it was enqueued, so Item_is_timeout can measure how long it has
            /// waited.
            /// </summary>
            public class OutgoingPacketsQueueItem
            {
                public byte[] Values;
                /// <summary>
                /// Stored as object; the queue never looks inside it and only hands it back with
                /// the item.
                /// </summary>
                public object Communication;
                public int Priority;
                /// <summary>
                /// In seconds. Item_is_timeout compares with a strict &gt;, so an item with Timeout
                /// 0 times out as soon as any time has passed.
                /// </summary>
                public int Timeout;
                public DateTime Enqueue_time;

                public OutgoingPacketsQueueItem(byte[] values, object communication, int priority, int timeout)
                {
                    Values = values;
                    Communication = communication;
                    Priority = priority;
                    Timeout = timeout;
                    // UtcNow, not local time, so a daylight saving change cannot lengthen or
                    // shorten the measured wait.
                    Enqueue_time = DateTime.UtcNow;
                }
            }

            /// <summary>
            /// Set by every Enqueue. An AutoResetEvent releases one waiting thread and then resets
            /// itself, and several Sets before a wait merge into one signal. The woken thread must
            /// therefore drain the queue by checking Count rather than take one item per signal.
            /// </summary>
            public AutoResetEvent m_outgoing_communication_auto_reset_event = new AutoResetEvent(false);
            /// <summary>
            /// A List, not a Queue, so the handler can take an item from any position chosen by
            /// priority.
            /// </summary>
            private readonly List<OutgoingPacketsQueueItem> items = new List<OutgoingPacketsQueueItem>();
            /// <summary>
            /// Every member below takes this lock around each access to items.
            /// </summary>
            private readonly object items_lock = new object();

            public int Count
            {
                get
                {
                    // The count can change as soon as the lock is released, because Enqueue may
                    // run on other threads.
                    lock (items_lock)
                    {
                        return items.Count;
                    }
                }
            }

            /// <summary>
            /// The ref only passes the caller's reference in. The method never assigns
            /// communication, so the caller's variable is unchanged.
            /// </summary>
            public void Enqueue(byte[] values, ref object communication, int priority, int timeout)
            {
                lock (items_lock)
                {
                    items.Add(new OutgoingPacketsQueueItem(values, communication, priority, timeout));
                }
                // Signalled after the lock is released, so the woken thread does not at once block
                // on items_lock.
                m_outgoing_communication_auto_reset_event.Set();
            }

            /// <summary>
            /// Index of the next item to send, -1 when the queue is empty.
            /// </summary>
            public int Index_get_by_priority()
            {
                lock (items_lock)
                {
                    int index = -1;
                    // A linear scan over every item on each call.
                    for (int i = 0; i < items.Count; i++)
                    {
                        // The strict > keeps the first of equal priorities, which gives arrival
                        // order among them. Example: priorities [2, 5, 5, 1] yield index 1, since
                        // the second 5 is not greater than the first.
                        if (index < 0 || items[i].Priority > items[index].Priority)
                        {
                            index = i;
                        }
                    }
                    return index;
                }
            }

            public bool Item_is_timeout(int index)
            {
                lock (items_lock)
                {
                    // An out-of-range index, including -1 from an empty queue, reports no timeout
                    // instead of throwing.
                    if (index < 0 || index >= items.Count)
                    {
                        return false;
                    }
                    // Example: an item with Timeout 5 enqueued 6.2 seconds ago gives 6.2 > 5, so
                    // it is timed out; at exactly 5.0 seconds it is not.
                    return (DateTime.UtcNow - items[index].Enqueue_time).TotalSeconds > items[index].Timeout;
                }
            }

            /// <summary>
            /// Removes and returns the item at index; null for an invalid index.
            /// </summary>
            public OutgoingPacketsQueueItem Dequeue(int index)
            {
                lock (items_lock)
                {
                    // An out-of-range index, including -1, returns null, so callers check the
                    // result before using it.
                    if (index < 0 || index >= items.Count)
                    {
                        return null;
                    }
                    OutgoingPacketsQueueItem item = items[index];
                    // RemoveAt shifts every later item down by one. Any other index taken before
                    // this call no longer points at the same item.
                    items.RemoveAt(index);
                    return item;
                }
            }
        }

        #endregion

        #region Debug

        /// <summary>
        /// Row definition of the robot debug protocol ("[Debug Parameters]").
        /// </summary>
        public class DebugInfoType
        {
            /// <summary>
            /// Value is kept as text. Show_param and Is_duplicated are plain flags that start
            /// false.
            /// </summary>
            public class DebugParametersType
            {
                public string Name;
                public string Value;
                public bool Show_param;
                public bool Is_duplicated;
            }

            public RobotType Robot_type;
            public int Debug_id;
            public string Debug_name;
            public string Row_prefix;
            public int Debug_row_number;
            public int Debug_row_param_count;
            public int Debug_row_count;
            public string Debug_string;
            public string Debug_gruop_name;
            public string Time_stamp;
            /// <summary>
            /// Starts empty, so parameters are appended with Add.
            /// </summary>
            public List<DebugParametersType> Debug_data = new List<DebugParametersType>();
        }

        /// <summary>
        /// A named, timestamped sample for the debug graph.
        /// </summary>
        public class DebugGraphParameterType
        {
            public class GraphValueType
            {
                public DateTime Date_time;
                public double Value;

                public GraphValueType(DateTime date_time, double value)
                {
                    Date_time = date_time;
                    Value = value;
                }
            }

            public string Name;
            /// <summary>
            /// Holds one sample, a single time and number, not a series; a graph line is built from
            /// many instances sharing a Name.
            /// </summary>
            public GraphValueType Value;

            public DebugGraphParameterType(string name, GraphValueType value)
            {
                Name = name;
                Value = value;
            }
        }

        #endregion

        #region EEPROM, settings and lawn options

        /// <summary>
        /// One robot EEPROM parameter.
        /// </summary>
        public class APIEepromParameterType
        {
            public int Parameter_id;
            public string Parameter_name;
            /// <summary>
            /// Value and default are longs, while EepromParameterResponseEvent carries an int
            /// value.
            /// </summary>
            public long Parameter_value;
            public long Parameter_default_value;

            /// <summary>
            /// Sets only name and id; Parameter_value and Parameter_default_value start at 0 until
            /// assigned.
            /// </summary>
            public APIEepromParameterType(string parameter_name, int parameter_id)
            {
                Parameter_name = parameter_name;
                Parameter_id = parameter_id;
            }
        }

        /// <summary>
        /// User-visible robot setting backed by an EEPROM parameter.
        /// </summary>
        public class UserSettingType
        {
            public int Param_index;
            public string Param_name;
            /// <summary>
            /// A long, like APIEepromParameterType.Parameter_value.
            /// </summary>
            public long Param_value;
        }

        /// <summary>
        /// Entry of an SD-card file listing.
        /// </summary>
        public class SdFileType
        {
            public string File_name;
            public long File_size;
        }

        /// <summary>
        /// Lawn options of RS/RC robots.
        /// </summary>
        public class LawnOptionsInfo
        {
            public bool program_enable;
            public bool show_program_enable;
            /// <summary>
            /// Seven flags allocated with the object, all false until set.
            /// </summary>
            public bool[] inactive_days = new bool[7];
            public bool incative_time1_enable;
            public bool incative_time2_enable;
            /// <summary>
            /// Two inactive windows, each a from/to pair of TimeSpan values with its own enable
            /// flag (incative_time1_enable, incative_time2_enable).
            /// </summary>
            public TimeSpan inactive_hour_from_1;
            public TimeSpan inactive_hour_to_1;
            public TimeSpan inactive_hour_from_2;
            public TimeSpan inactive_hour_to_2;
            /// <summary>
            /// Seven zone flags, also all false on a new instance.
            /// </summary>
            public bool[] program_zones_enabled = new bool[7];
        }

        /// <summary>
        /// Alternative lawn options (RK robots).
        /// </summary>
        public class LawnOptionsAlternativeInfo
        {
        }

        #endregion

        #region API message descriptions (Robotest)

        /// <summary>
        /// Description of one API message or sub-command.
        /// </summary>
        public class ApiMessageCommandType
        {
            public string Name;
            public int Id;
            public List<string> Response_names;
            public List<ApiMessageParameterType> Parameters;
            /// <summary>
            /// Nests the same type, so a message can form a tree of sub-commands. This list and the
            /// other two lists stay null when not passed to the constructor.
            /// </summary>
            public List<ApiMessageCommandType> Sub_commands;

            public ApiMessageCommandType(string name, int id, List<string> response_names = null, List<ApiMessageParameterType> parameters = null, List<ApiMessageCommandType> sub_commands = null)
            {
                Name = name;
                Id = id;
                Response_names = response_names;
                Parameters = parameters;
                Sub_commands = sub_commands;
            }
        }

        /// <summary>
        /// Description of one API message parameter.
        /// </summary>
        public class ApiMessageParameterType
        {
            /// <summary>
            /// Wire size of the parameter; the value is its size in bytes.
            /// </summary>
            public enum ParameterType
            {
                /// <summary>
                /// Each enum value equals its byte count, so (int)Type gives the wire size
                /// directly, for example 2 for Short.
                /// </summary>
                Byte = 1,
                Short = 2,
                Long = 4
            }

            public enum ParameterOptions
            {
                Value,
                List,
                Table,
                Bool,
                Bitmap,
                TimeSpan
            }

            public enum ParameterName
            {
                Baud_rate,
                Bumper_fake_event,
                Charge_postpone_time_type_menu_in_second,
                Charge_postpone_time_type_volt_in_second,
                EEPROM_Parameter_ID,
                EEPROM_Parameter_ID_type,
                Eeprom_parameter_fixed_id_to_end,
                Eeprom_parameter_fixed_id_to_start,
                Factory_default,
                Fake_Robot_Button_Press,
                Gsm_on_off,
                Inactive_Time_default,
                Left_Drive_Direction,
                Left_PWM,
                Marker_id,
                Memory_partition_index,
                Menu_place_id,
                Menu_place_id_type,
                On_off,
                Right_PWM,
                Right_drive_direction,
                Slepp_type,
                Sub_zone,
                Test_sequence,
                Time_in_250ms_resolution_the_robot_will_delay_the_response,
                Working_Time,
                Zone_remove,
                enable_disable_debug
            }

            public string Name;
            public ParameterType Type;
            public ParameterOptions Options;
            /// <summary>
            /// Names and Values are two separate lists. This type does not tie them together or
            /// check that their lengths match.
            /// </summary>
            public List<string> Names;
            public List<int> Values;
            /// <summary>
            /// Min_value and Max_value are nullable, so null means no bound was given; both default
            /// to null in the constructor.
            /// </summary>
            public long? Min_value;
            public long? Safety_overlay_size_byte;
            public long? Max_value;
            /// <summary>
            /// Has no constructor parameter and starts at 0 until assigned.
            /// </summary>
            public int Calculated_value;

            public ApiMessageParameterType(string name, ParameterType type, ParameterOptions options, List<string> names = null, List<int> values = null, long? min_value = null, long? safety_overlay_size_byte = null, long? max_value = null)
            {
                Name = name;
                Type = type;
                Options = options;
                Names = names;
                Values = values;
                Min_value = min_value;
                Safety_overlay_size_byte = safety_overlay_size_byte;
                Max_value = max_value;
            }
        }

        /// <summary>
        /// One "{range1:range2}" group of a DB complex string: range2[i] belongs to range1[i]
        /// (GlobalFunctions.Convert_db_complex_string_to_list / Convert_db_complex_list_to_string).
        /// </summary>
        public class DBComplexStringParse
        {
            /// <summary>
            /// Both lists start empty. This type does not check that they stay the same length.
            /// </summary>
            public List<int> range1 = new List<int>();
            public List<int> range2 = new List<int>();
        }

        /// <summary>
        /// Dictionary keyed by two keys: TKey1 -> (TKey2 -> TValue).
        /// </summary>
        public class TwoKeyDictionary<TKey1, TKey2, TValue> : Dictionary<TKey1, Dictionary<TKey2, TValue>>
        {
            /// <summary>
            /// Adds a value under two keys, creating the inner dictionary the first time key1 is
            /// seen and reusing it afterwards.
            /// </summary>
            public void Add(TKey1 key1, TKey2 key2, TValue value)
            {
                Dictionary<TKey2, TValue> inner;
                if (!TryGetValue(key1, out inner))
                {
                    inner = new Dictionary<TKey2, TValue>();
                    // With two arguments this resolves to the inherited Add(TKey1,
                    // Dictionary<TKey2, TValue>), not to this three-argument method.
                    Add(key1, inner);
                }
                // A key2 already present under key1 makes Dictionary.Add throw ArgumentException,
                // while a repeated key1 alone is fine. Example: Add(1, "a", x) then Add(1, "b", y)
                // leaves one inner dictionary with two entries; a following Add(1, "a", z) throws.
                inner.Add(key2, value);
            }
        }

        #endregion

        #region Robotest tests

        public static class SqlServerRobotestTestTypeTableColumnNames
        {
            // Index 0 is the identity column; the INSERT starts at index 1.
            public static string[] Column_names =
            {
                "Test ID",
                "Test Name",
                "Robot Type",
                "Robot Configuration",
                "Required Loops",
                "Required Time",
                "Software Release ID",
                "Software Test ID",
                "Mainboard ID",
                "API version ID"
            };
        }

        public static class SqlServerTestDevicesTableColumnNames
        {
            // Written into the INSERT without added brackets.
            public static string[] Column_names =
            {
                "[Test ID]",
                "[Device ID]",
                "[Device Type]",
                "[Robot Type]",
                "[Device Name]",
                "[Default Com]"
            };
        }

        public static class SqlServerTestCommandsTableColumnNames
        {
            /// <summary>
            /// Plain names without brackets, unlike the device and result column lists.
            /// </summary>
            public static string[] Column_names =
            {
                "Test Id",
                "Command Id",
                "Loop Id",
                "Command Function Id",
                "Command Name",
                "API Message ID",
                "Api Message Type",
                "Sub Api Message Type",
                "Wait For Result",
                "Parameters",
                "User Message",
                "Image Path",
                "Pass Next Command",
                "Fail Next Command",
                "Pass User Message",
                "Fail User Message",
                "Pass Image Path",
                "Fail Image Path",
                "Ok Button Text",
                "Cancel Button Text",
                "Internal Command ID",
                "Internal Test ID",
                "Max Communication Retry",
                "Delay",
                "Is Cancel Button Stop Test",
                "Device Id"
            };
        }

        public static class SqlServerTestResultsTableColumnNames
        {
            // Written into the INSERT without added brackets.
            public static string[] Column_names =
            {
                "[Test Id]",
                "[Command Id]",
                "[Result Index]",
                "[Loop Id]",
                "[Result Name]",
                "[Min Expected Value]",
                "[Max Expected Value]",
                "[Analize Function]",
                "[Sampling Time]",
                "[Sampling Number]",
                "[Sampling Delay]",
                "[Sampling Timeout]",
                "[Required Value Min]",
                "[Required Value Max]",
                "[Expected Values]"
            };
        }

        /// <summary>
        /// A Robotest test definition (row of "[Test Types]") with its devices, commands and run-time state.
        /// </summary>
        public class TestType
        {
            public int Test_id;
            public string Test_name;
            public int Robot_type;
            /// <summary>
            /// A list, so one test can name several robot configurations.
            /// </summary>
            public List<int> Robot_configuration = new List<int>();
            public int Software_release_id;
            public int Software_test_id;
            public int Mainboard_id;
            public int Api_version_id;
            public string Button_text;
            public string Button_image_path;
            public bool Show_in_tests;
            public bool Show_in_calibrations;
            public bool Show_in_bit_test;
            public bool Show_in_bit_calibration;
            public string Test_image_path;
            public string Test_message;
            public bool Show_on_debug_mode;
            public int Required_loops;
            public TimeSpan Required_time;
            public bool Show_on_beta_version;
            public bool Show_on_release_version;
            public bool Show_on_dev_version;
            public int Indication_id;
            /// <summary>
            /// Devices, Test_commands and Test_tree start empty; Current_command starts null.
            /// </summary>
            public List<TestDeviceType> Devices = new List<TestDeviceType>();
            public List<TestCommandType> Test_commands = new List<TestCommandType>();
            public TestCommandType Current_command;
            public TestState Test_state;
            public List<TestTreeType> Test_tree = new List<TestTreeType>();
        }

        /// <summary>
        /// Row of "[Test Devices]".
        /// </summary>
        public class TestDeviceType
        {
            public int Test_id;
            public int Device_id;
            public DeviceType Device_type;
            public RobotType Robot_type;
            public string Device_name;
            public string Default_com;
        }

        /// <summary>
        /// Row of "[Test Commands]" with run-time state.
        /// </summary>
        public class TestCommandType
        {
            public int Test_id;
            public int Command_id;
            public int Loop_id;
            public CommandFunctions Command_function;
            public string Command_name;
            public int Api_message_id;
            public int Api_message_type;
            public byte Sub_api_message_type;
            public bool Wait_for_result;
            public string Parameters;
            public string User_message;
            public string Image_path;
            /// <summary>
            /// Pass_next_command is an int while Fail_next_command is a string, so the two are read
            /// in different ways.
            /// </summary>
            public int Pass_next_command;
            public string Fail_next_command;
            public string Pass_user_message;
            public string Pass_Image_Path;
            public string Fail_user_message;
            public string Fail_Image_Path;
            public DialogsUserButton Ok_button_text;
            public DialogsUserButton Cancel_button_text;
            public int Internal_command_id;
            public int Internal_test_id;
            public TestState Internal_test_result;
            public int Max_communication_retry;
            public int Delay;
            public bool Is_cancel_button_stop_test;
            public int Device_id;
            public TestDeviceType Device_type = new TestDeviceType(); // a command that names no device goes to the robot
            public TestState Command_state;
            /// <summary>
            /// Starts empty, so results are appended with Add.
            /// </summary>
            public List<TestResultType> Test_Results = new List<TestResultType>();
        }

        /// <summary>
        /// Row of "[Test Results]" and the measured value.
        /// </summary>
        public class TestResultType
        {
            public int Test_id;
            public int Command_id;
            public int Loop_id;
            public string Result_name;
            public int Result_index;
            /// <summary>
            /// Nullable, so a missing bound is null rather than 0. Required_value_min and
            /// Required_value_max follow the same rule.
            /// </summary>
            public int? Min_expected_value;
            public int? Max_expected_value;
            /// <summary>
            /// Starts empty, so expected values are appended with Add.
            /// </summary>
            public List<int> Expected_values = new List<int>();
            public TestResultFunctions Result_function;
            public ResultAnalizeFunction Analize_function;
            public int Sampling_time;
            public int Sampling_number;
            public int Sampling_delay;
            public int Sampling_timeout;
            public int? Required_value_min;
            public int? Required_value_max;
            /// <summary>
            /// Declared dynamic, so member access on it is bound only at run time. A wrong member
            /// shows up as a RuntimeBinderException when the code runs, not as a compile error.
            /// </summary>
            public dynamic Result_values;
            public string Response_time;
        }

        /// <summary>
        /// Node of the test-progress tree.
        /// </summary>
        public class TestTreeType
        {
            public int Test_id;
            public int Command_id;
            public int Result_index;
            public TestState State;
            public string Test_name;
            public string Command_name;
            public string Result_name;
            public string Result_value;
            public string Min_value;
            public string Max_value;
            public string Response_time;

            /// <summary>
            /// Response_time has no constructor parameter and stays null until assigned.
            /// </summary>
            public TestTreeType(int test_id, int command_id, int result_index, TestState state, string test_name, string command_name, string result_name, string result_value, string min_value, string max_value)
            {
                Test_id = test_id;
                Command_id = command_id;
                Result_index = result_index;
                State = state;
                Test_name = test_name;
                Command_name = command_name;
                Result_name = result_name;
                Result_value = result_value;
                Min_value = min_value;
                Max_value = max_value;
            }
        }

        #endregion

        #region BIT

        /// <summary>
        /// Row of "[Bit Messages]".
        /// </summary>
        public class BitMessagesType
        {
            public RobotType Robot_type;
            public int Test_id;
            public int Message_id;
            public string Message;
            public string Image_path;
        }

        /// <summary>
        /// Row of "[Test Input Param]".
        /// </summary>
        public class BitTestInputParam
        {
            public class InputParam
            {
                public string param_name;
                public int param_value;

                public InputParam(string param_name, int param_value)
                {
                    this.param_name = param_name;
                    this.param_value = param_value;
                }
            }

            /// <summary>
            /// Fields here are lower case, unlike most types in this file, and robot_type is an
            /// int, not RobotType.
            /// </summary>
            public int robot_type;
            public int test_id;
            public string test_name;
            public int software_release_id;
            public int software_test_id;
            public int mainboard_id;
            public int api_version_id;
            /// <summary>
            /// Starts empty, so parameters are appended with Add.
            /// </summary>
            public List<InputParam> input_params = new List<InputParam>();
        }

        /// <summary>
        /// Row of "[Output Param Name]".
        /// </summary>
        public class BitTestOutputParam
        {
            public int robot_type;
            public int test_id;
            public string test_name;
            /// <summary>
            /// Starts empty, so names are appended with Add.
            /// </summary>
            public List<string> output_param_names = new List<string>();
        }

        /// <summary>
        /// Row of "[Tests Error Messages]".
        /// </summary>
        public class BitTestErrorMessage
        {
            public int robot_type;
            public int test_id;
            public int error_bit_number;
            public string message;
        }

        #endregion

        #region Translation

        /// <summary>
        /// Key of the translation dictionary. Two keys are equal when they name the same row of the
        /// Translations table, that is the same English text (Source_string) and Controller_name.
        /// The constructor parameter names match the field names, so Json.NET can rebuild a key from the cache.
        /// </summary>
        public class TranslationRowType
        {
            /// <summary>
            /// Only Source_string and Controller_name take part in Equals and GetHashCode. A lookup
            /// key built with other font or size values still finds the entry, and the stored key
            /// keeps its own values.
            /// </summary>
            public string Source_string;
            public string Controller_name;
            public double Max_witdh;
            public string Font_weight;
            public string Font_family;
            public string Font_style;
            public string Font_stretch;
            public double Font_size;
            public int Index;
            public bool Is_update;

            public TranslationRowType(string source_string, string controller_name, double max_witdh, string font_weight, string font_family, string font_style, string font_stretch, double font_size, int index, bool is_update)
            {
                Source_string = source_string;
                Controller_name = controller_name;
                Max_witdh = max_witdh;
                Font_weight = font_weight;
                Font_family = font_family;
                Font_style = font_style;
                Font_stretch = font_stretch;
                Font_size = font_size;
                Index = index;
                Is_update = is_update;
            }

            public override bool Equals(object obj)
            {
                // The as cast yields null for a null argument or for another type, so both compare
                // unequal.
                TranslationRowType other = obj as TranslationRowType;
                if (other == null)
                {
                    return false;
                }
                // String == compares by value, ordinal and case-sensitive, and two null strings
                // count as equal.
                return Source_string == other.Source_string && Controller_name == other.Controller_name;
            }

            public override int GetHashCode()
            {
                // unchecked lets the multiplication wrap on overflow rather than throw, even when
                // the project builds with overflow checking.
                unchecked
                {
                    // A null field hashes as 0, consistent with Equals, where two nulls are equal.
                    int hash = Source_string != null ? Source_string.GetHashCode() : 0;
                    // * binds tighter than ^, so this is (hash * 397) ^ controller hash. Keys that
                    // are equal always get equal hashes, because both methods use only these two
                    // fields. Example: hashes 1 and 2 give 397 ^ 2 = 399.
                    return hash * 397 ^ (Controller_name != null ? Controller_name.GetHashCode() : 0);
                }
            }
        }

        /// <summary>
        /// Json.NET contract resolver that writes every dictionary as an array of {"Key": ..., "Value": ...}
        /// pairs and reads it back the same way, so dictionaries with object keys (TranslationRowType) round-trip.
        /// </summary>
        public class DictionaryAsArrayResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                // GetInterfaces lists every interface the type implements, inherited ones
                // included. A class derived from Dictionary<,>, such as TwoKeyDictionary,
                // therefore also matches.
                if (objectType.GetInterfaces().Any(i => i == typeof(IDictionary) ||
                    (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))))
                {
                    // Without this, Json.NET writes dictionary keys as property names, turning an
                    // object key into its string form, which cannot be read back as a
                    // TranslationRowType.
                    return CreateArrayContract(objectType);
                }
                // Every other type keeps Json.NET's default contract.
                return base.CreateContract(objectType);
            }
        }

        /// <summary>
        /// Row of "[Robotools Translate Users]".
        /// </summary>
        public class RobotoolsTranslateUserType
        {
            public string User_name;
            public string Password;
            public bool Active;
            public bool Translate_tab;
            public bool Version_managemant_tab;
            public bool Admin_managment;
            public string Admin_name;
            /// <summary>
            /// One flag per language; the other flags gate tabs and actions.
            /// </summary>
            public bool German;
            public bool Danish;
            public bool French;
            public bool Italian;
            public bool Norwegian;
            public bool Swedish;
            public bool Dutch;
            public bool English_validation;
            public bool Language_option;
            public bool Export_to_excel;
            public bool Controller_column;
            public bool Delete_rows;
            public bool First_validation;
        }

        #endregion

        #region Settings, mail and servers

        /// <summary>
        /// Row of "[Mail Configuration]".
        /// </summary>
        public class MailConfigurationType
        {
            public string Application_type;
            public MailFeedbackType Feedback_type;
            public string Source_mail;
            public string User_name;
            public string Password;
            public int Port;
            public string Smtp;
            /// <summary>
            /// Starts empty, so addresses are appended with Add.
            /// </summary>
            public List<string> Mail_adresses = new List<string>();
            public int Max_size;
        }

        /// <summary>
        /// User settings exchanged with the UI.
        /// </summary>
        public class ServerSettingsInfo
        {
            public string update_version_baud_rate;
            /// <summary>
            /// Starts empty, so ports are appended with Add.
            /// </summary>
            public List<string> Last_used_com_ports = new List<string>();
            public bool distance_format_feet;
            public bool time_format_twelve_hours;
            public string Dealer_logo_image_path;
        }

        /// <summary>
        /// Dealer branding info.
        /// </summary>
        public class DealerInfoType
        {
            public string Logo_image_path;
        }

        /// <summary>
        /// SQL table to download and the loader that stores it.
        /// </summary>
        public class DbTablesType
        {
            public string Db_name;
            public string Table_name;
            /// <summary>
            /// An Action&lt;DataTable&gt; returns nothing, so the loader itself must store the
            /// table it receives.
            /// </summary>
            public Action<DataTable> Save_table_function;
            /// <summary>
            /// Optional; null when the constructor is not given a list.
            /// </summary>
            public List<string> Column_name_for_sorting;

            public DbTablesType(string db_name, string table_name, Action<DataTable> save_table_function, List<string> column_name_for_sorting = null)
            {
                Db_name = db_name;
                Table_name = table_name;
                Save_table_function = save_table_function;
                Column_name_for_sorting = column_name_for_sorting;
            }
        }

        /// <summary>
        /// HTTP file-server candidate.
        /// </summary>
        public class HttpParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;

            /// <summary>
            /// Has the same four fields as FtpParamType. The two types are still distinct, so one
            /// cannot be passed where the other is expected.
            /// </summary>
            public HttpParamType(string dns_path, string message, string user_name, string password)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
            }
        }

        /// <summary>
        /// FTP file-server candidate.
        /// </summary>
        public class FtpParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;

            public FtpParamType(string dns_path, string message, string user_name, string password)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
            }
        }

        /// <summary>
        /// SQL server candidate.
        /// </summary>
        public class SqlParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;
            /// <summary>
            /// The port is kept as a string, not a number.
            /// </summary>
            public string Port;
            public string Default_db;

            public SqlParamType(string dns_path, string message, string user_name, string password, string port, string default_db)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
                Port = port;
                Default_db = default_db;
            }
        }

        /// <summary>
        /// Downloaded SQL table queued for backup into the local database.
        /// </summary>
        public class LocalDatabaseBackupType
        {
            public string Database_initial_catalog;
            public string Table_name;
            /// <summary>
            /// Only the reference is stored, so later changes to the same DataTable are seen
            /// through Table.
            /// </summary>
            public DataTable Table;
            public DateTime Last_modify;

            public LocalDatabaseBackupType(string database_initial_catalog, string table_name, DataTable table, DateTime last_modify)
            {
                Database_initial_catalog = database_initial_catalog;
                Table_name = table_name;
                Table = table;
                Last_modify = last_modify;
            }
        }

        /// <summary>
        /// Remote file entry of an FTP listing.
        /// </summary>
        public class FtpFileInfoType
        {
            public string Path;
            /// <summary>
            /// Parsed from a listing line, so it has at most minute precision (date only for older
            /// Unix entries) and DateTimeKind Unspecified.
            /// </summary>
            public DateTime Date_time;
            /// <summary>
            /// In bytes, as a long; FtpAPI.File_size narrows it to int.
            /// </summary>
            public long Size;
        }

        #endregion
    }
}
