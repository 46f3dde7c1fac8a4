/*
 * Holds the application-wide state and coordinates communication with the robot through a single
 * static class. Field initializers create two background threads, pause events, timing defaults
 * and a device table indexed by DeviceType, and the static constructor then resets some of those
 * events, starts both threads and loads folders, user settings, dealer info and server settings.
 * The public Robot_* setters store enable flags and intervals and start per-task stopwatches, all
 * held as shared static state. Most request methods follow one pattern: reset a wait handle on
 * Robot_api, send a request, wait with a timeout, then read Robot_api.Response_info and publish an
 * event. Get_robot_settings reads the robot's settings in a fixed order: strings, then default
 * parameters, then current parameters.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Diagnostics;
using System.Threading;
using System.IO.Ports;
using Microsoft.Win32;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Windows.Forms;
using Server.Events;
using static Server.GlobalVariables;
using System.Net.NetworkInformation;
using System.Security.AccessControl;

namespace Server
{
	public static partial class Manager
	{
		#region Constants
		/// <summary>
		/// Timeouts in milliseconds passed to WaitOne. The 200 ms value is used for
		/// single-parameter reads and analog data, the 500 ms value for telemetry and the
		/// robot-type probe, and the 1000 ms value for each batch of EEPROM parameters and each
		/// EEPROM string.
		/// </summary>
		public const int TIME_FOR_ROBOT_RESPONSE = 200;
		public const int SHORT_TIME_FOR_ROBOT_RESPONSE = 500;
		public const int LONG_TIME_FOR_ROBOT_RESPONSE = 1000;
		public const int MAX_LOST_CONNECTION_TO_ROBOT = 7;
		/// <summary>
		/// Interval used by Robot_check_connection when it is given -1 while the robot is
		/// connected. The remote-access value below is currently equal to it, so both connected
		/// links poll every 2000 ms.
		/// </summary>
		const int ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME = 2000;
		const int ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME_REMOTE_ACCESS = 2000;
		/// <summary>
		/// When the robot is disconnected, -1 selects this shorter 100 ms interval, so checks run
		/// twenty times as often as on a connected link.
		/// </summary>
		const int ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME = 100;
		/// <summary>
		/// Defaults that the Robot_enable_* methods restore when they receive -1: keep-alive every
		/// 10 s, sleep-counter reset every 60 s, telemetry and analog reads every 200 ms, and
		/// message polls every 5 s.
		/// </summary>
		const int ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME = 10000;
		const int ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME = 60000;
		const int ROBOT_TELEMETRY_DEFAULT_TIME = 200;
		const int ROBOT_ANALOG_DATA_DEFAULT_TIME = 200;
		const int ROBOT_GET_MESSAGES_DEFAULT_TIME = 5000;
		#endregion Constants

		#region Threads and Events
		#region Threads
		/// <summary>
		/// Background thread, so it does not keep the process alive on exit. It is started only in
		/// the static constructor, which runs once, so Start is never called on it twice.
		/// </summary>
		static Thread Connection_handler_thread = new Thread(() => Connection_handler())
		{ IsBackground = true, Name = "Manager connection thread" };

		static Thread Background_tasks_handler_thread = new Thread(() => Background_tasks_handler())
		{ IsBackground = true, Name = "Manager Background thread" }; 
		#endregion Threads

		/// <summary>
		/// Pause events are created signaled. The static constructor resets the connection and
		/// client events, while the background event stays signaled until something resets it.
		/// Robot_enable_periodic_communication and Robot_enable_get_settings set these events.
		/// </summary>
		static ManualResetEvent Robot_connection_thread_pause_event = new ManualResetEvent(true);
		static ManualResetEvent Robot_background_thread_pause_event = new ManualResetEvent(true);
		static ManualResetEvent Client_up_pause_event = new ManualResetEvent(true);
		/// <summary>
		/// Created signaled, then reset in the static constructor, so a wait on it blocks until
		/// some code sets it.
		/// </summary>
		public static AutoResetEvent Close_app_auto_reset_event = new AutoResetEvent(true);
		#endregion Threads and Events

		#region Global variables

		#region User info
		public static ProjectType Project_type = ProjectType.Robotools;
		public static UserType User_type;
		#endregion User info

		#region Thread
		/// <summary>
		/// 0 = Idle, 1 = Communicating with robot, 2 = Checking robot info, 3 = File downloading, 4 - db dump
		/// </summary>
		static BackgroundThreadState Background_thread_state;
		static List<BackgroundThreadState> Un_handeled_background_thread_state;
		static int Backgrownd_thread_state_max_retry = 0;

		public static int Robot_connection_thread_delay_time = 0;
		#endregion Thread

		#region Log & Notification system
		/// <summary>
		/// Captured once, when the type is initialized. The fixed year-first pattern makes these
		/// strings sort in time order.
		/// </summary>
		static string Start_application_date_time = DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss.ffff");
		static List<string> Notification_messages;
		static List<string> Log_file_messages = new List<string>();
		#endregion Log & Notification system

		#region Devices
		/// <summary>
		/// Contains a configuration of devices for the application: 1-Robot, 2-Ate, 3-Multimeter, 4-BaterySimulator, 5-DockingStation, 6-OpenWheel
		/// </summary>
		static string App_name = string.Empty;
		public static string App_version;
		public static DealerInfoType Dealer_info;
		/// <summary>
		/// Sized to the largest DeviceType value plus one, so any (int)DeviceType can index it
		/// directly. For example, if the largest value is 6, the array has 7 slots. The slots start
		/// null until devices are assigned.
		/// </summary>
		public static DeviceTypeAPI[] Devices = new DeviceTypeAPI[Enum.GetValues(typeof(DeviceType)).Cast<int>().Max() + 1];
		/// <summary>
		/// Lookup keyed first by device type and then by robot type, giving the list of API message
		/// commands for that pair.
		/// </summary>
		public static TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> Api_messages = new TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>>();
		public static RobotAPI Robot_api;
		public static RobotConfigurationInfo Robot_info = new RobotConfigurationInfo();
        public static string Ble_selected_device = string.Empty;
        public static bool Ble_dongle_driver_install = false;
        public static bool Wait_for_user_response = true;
        public static bool Wait_for_bit_result = false;
        public static bool Bit_time_out_reached = false;
        public static bool Is_bit_test = false;
        static SearchRobotComPortMode Saerch_mode = SearchRobotComPortMode.all_ports;
		#endregion Devices

		#region APIs
		public static AteAPI Ate_api;
		public static DockingStationAPI Docking_station_api;
		public static MultimeterAPI Multimeter_api;
		#endregion APIs

		#region Others
		public static Stopwatch Debuger_stopwatch = new Stopwatch();
		public static int Check_ftp_connection_timeout = 0;
		const int MAX_FTP_CONNECTION_TIMEOUT = 5;
		#endregion Others

		#region Mails
		public static List<MailConfigurationType> Mails_configuration;
		public static MailConfigurationType Selected_mail_configuration;
		public static MailAPI Send_feedback_mail_api;
		public static List<RobotoolsTranslateUserType> Robotools_translate_users;
		#endregion Mails

		#region Databases
		public static DatabaseAPI Database_api;
		public static string Application_local_folder_path;
		public static string Http_server_folder_path;
		public static string Ftp_server_folder_path;
		static List<DbTablesType> Db_tables;
		static List<HttpParamType> Http_server_dns_list;
		static List<FtpParamType> Ftp_server_dns_list;
		static List<SqlParamType> Sql_server_dns_list;
		static SqlParamType Local_sql_server_path;
		static List<string> Folders_to_download_from_remote_server;
		public static Dictionary<string, string> Remote_server_files_to_download = new Dictionary<string, string>();
		public static bool Stm_files_exist = true;
		public static bool Local_db_tamplates_exist = true;
		const int RENEW_COMMUNICATION_RETRY_MAX = 3;
		const int RENEW_COMMUNICATION_TIME_INTERVAL = 30000;
		public static bool Network_connection = false;
		public static bool Work_offline = false;
		public static int Renew_communication_retry = 0;
		public static bool Remote_files_server_connection = false;
		public static bool Remote_sql_server_connection = false;
		public static bool Local_sql_server_connection = false;
		public static bool Priotity_connection = false;
		static Stopwatch Renew_network_communication_stopwatch = new Stopwatch();
		public static List<LocalDatabaseBackupType> Remote_sql_server_tables_to_backup = new List<LocalDatabaseBackupType>();
		#endregion Databases

		#region Debug & Feedback

		#region Debug

		#region Debug user selection
		static ExcelAPI Debug_excel;
		static DataTable Debug_user_selection_table;
		static Dictionary<string, int> Sheets_name;
		public static List<DebugInfoType> Debug_selection_data_to_save;
		public static bool Excel_file_empty = true;
		public static bool Enable_excel_file = false;
		#endregion Debug user selection

		#region Debug screen
		public static bool Debug_auto_start_enable = false;
		public static bool Debug_show_params_window = false;
		public static bool Debug_show_raw_data_window = false;
		public static bool Debug_show_selection_window = false;
		public static bool Debug_show_graph_window = false;
		#endregion Debug screen 

		#endregion Debug

		#endregion Debug & Feedback

		#region Robot related
		private static string software_version_local_full_path;
		public static bool Search_robot_enable = false;
		public static bool Robot_connector_keep_alive_enable = false;
		public static bool Robot_reset_sleep_counter_enable = false;
		public static bool Robot_connection_enable = false;
		public static bool Robot_telemetry_enable = false;
		public static bool Robot_analog_data_enable = false;
		public static bool Robot_get_eeprom_params_enable = false;
		public static bool Robot_get_eeprom_strings_enable = false;
		public static bool Robot_get_setting_enable = false;
		public static bool Robot_get_debug_enable = false;
		public static bool Robot_get_messages_enable = false;
		/// <summary>
		/// Starts at the connected default of 2000 ms. Robot_check_connection replaces it according
		/// to the connection state.
		/// </summary>
		public static int Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME;
		public static int Robot_connector_keep_alive_time = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME;
		public static int Robot_reset_sleep_counter_time = ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME;
		public static int Robot_get_messages_time;
		public static int Robot_telemetry_time;
		public static int Robot_analog_data_time;
		public static bool Robot_sleep_mode_enable = false;
		public static string last_mainboard_serial = null;
        public static bool Download_ble_files_success = true;

		static List<string> Robot_messages;
		static List<string> Search_robot_com_ports = new List<string>();

		static List<string> Robot_system_failures;
		static List<string> Robot_stop_resons;
		#endregion Robot related

		#endregion Global variables

		#region Local variables
		static int robot_lost_connection = 0;
        /// <summary>
        /// Each stopwatch is started by the matching enable method when it is passed true. Nothing
        /// in this class stops or resets them.
        /// </summary>
        static Stopwatch check_connection_stopwatch = new Stopwatch();
        static Stopwatch keep_alive_connector_connection_stopwatch = new Stopwatch();
		static Stopwatch reset_sleep_counter_stopwatch = new Stopwatch();
		static Stopwatch telemetry_connection_stopwatch = new Stopwatch();
		static Stopwatch analog_reading_connection_stopwatch = new Stopwatch();
		static Stopwatch get_robot_messages_stopwatch = new Stopwatch();


		/// <summary>
		/// Static field initializers run on whichever thread first touches Manager, so this records
		/// that thread's id, which is not necessarily the UI thread.
		/// </summary>
		public static int main_thread_id = Thread.CurrentThread.ManagedThreadId;

        #endregion Local variables

		/// <summary>
		/// Runs once, after all static field initializers, so the threads and events already exist
		/// here. The events are reset before the threads start, so the threads first see them
		/// unsignaled. The remaining initialization steps run while both threads are already
		/// running.
		/// </summary>
		static Manager()
		{
			Robot_connection_thread_pause_event.Reset();
			Close_app_auto_reset_event.Reset();
			Client_up_pause_event.Reset();
			Connection_handler_thread.Start();
			Background_tasks_handler_thread.Start();
			Clear_notification();
			Validate_local_Folders();
			Check_for_user_setting_exist();
			Load_dealer_info();
			GlobalVariables.Server_settings = Get_server_settings_info();
			GlobalVariables.New_translation_keys = new List<TranslationRowType>();
			GlobalVariables.RobotState.Robot_sensors_state = new Dictionary<int, double>();
		}

        #region Robot State

	
		/// <summary>
		/// The interval argument selects the mode. A value of -1 picks a default from the
		/// connection state, 0 runs an immediate probe and leaves the interval unchanged, and any
		/// other value becomes the new interval. Passing false clears the flag but leaves the
		/// stopwatch running.
		/// </summary>
		public static void Robot_check_connection(bool check_connection_enable, int check_connection_time = -1)
		{
			Robot_connection_enable = check_connection_enable;
			if (check_connection_enable)
				check_connection_stopwatch.Start();
			if (check_connection_time == -1)
			{
				// Robot_api is dereferenced only on the connected branch. A robot connected over
				// Http_client gets the remote-access default, and any other link gets the normal
				// connected default.
				if (Robot_info.Is_connected)
					if (Robot_api.Get_robot_connection_type() == ConnectionType.Http_client)
						Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME_REMOTE_ACCESS;
					else
						Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME;
				else
					Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME;
			}
			else if (check_connection_time == 0)
			{
				// Immediate probe: asks for the robot type with a 500 ms wait. If no type comes
				// back, the stored robot type is cleared to None.
				if (Robot_get_type(true, SHORT_TIME_FOR_ROBOT_RESPONSE) == RobotType.None)
				{
					Set_robot_type(RobotType.None);
				}
			}
			else
				Robot_Check_connection_time = check_connection_time;
		}

		/// <summary>
		/// Passing true signals the connection pause event and passing false resets it. The delay
		/// is stored either way, and 0 is stored when the argument is omitted.
		/// </summary>
		public static void Robot_enable_periodic_communication(bool robot_communication_disable, int disable_time = 0)
		{
			if (robot_communication_disable)
				Robot_connection_thread_pause_event.Set();
			else
				Robot_connection_thread_pause_event.Reset();
			Robot_connection_thread_delay_time = disable_time;
		}

		/// <summary>
		/// Same -1 / 0 / other scheme as Robot_check_connection. A value of 0 sends one keep-alive
		/// now through Robot_api without changing the stored interval.
		/// </summary>
		public static void Robot_enable_keep_alive(bool connector_keep_alive_enable, int connector_keep_alive_time = -1)
		{
			Robot_connector_keep_alive_enable = connector_keep_alive_enable;
			if (connector_keep_alive_enable)
				keep_alive_connector_connection_stopwatch.Start();
			if (connector_keep_alive_time == -1)
				Robot_connector_keep_alive_time = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME;
			else if (connector_keep_alive_time == 0)
				Robot_api.Robot_connector_keep_alive();
			else
				Robot_connector_keep_alive_time = connector_keep_alive_time;
		}

		/// <summary>
		/// A value of 0 resets the robot's sleep counter once, right away. A value of -1 restores
		/// the 60 s default.
		/// </summary>
		public static void Robot_reset_sleep_counter(bool reset_sleep_enable, int reset_sleep_time = -1)
		{
			Robot_reset_sleep_counter_enable = reset_sleep_enable;
			if (reset_sleep_enable)
				reset_sleep_counter_stopwatch.Start();
			if (reset_sleep_time == -1)
				Robot_reset_sleep_counter_time = ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME;
			else if (reset_sleep_time == 0)
				Robot_api.Robot_reset_sleep_counter();
			else
				Robot_reset_sleep_counter_time = reset_sleep_time;
		}

		/// <summary>
		/// A null flag leaves the enable state untouched, so a caller can change only the interval,
		/// or pass 0 to trigger one synchronous telemetry read.
		/// </summary>
		public static void Robot_enable_telemetry(bool? telemetry_enable = null, int telemetry_time = -1)
		{
			if (telemetry_enable != null)
			{
				Manager.Robot_telemetry_enable = telemetry_enable.Value;
				if (telemetry_enable.Value)
					telemetry_connection_stopwatch.Start();
			}
			if (telemetry_time == -1)
                Robot_telemetry_time = ROBOT_TELEMETRY_DEFAULT_TIME;
			else if (telemetry_time == 0)
				Get_robot_telemetry();
			else
				Robot_telemetry_time = telemetry_time;
		}

		/// <summary>
		/// A value of 0 performs one analog read right away through Get_robot_analog_data, which
		/// blocks for up to 200 ms.
		/// </summary>
		public static void Robot_enable_analog_data(bool analog_data_enable, int analog_data_time = -1)
		{
			Robot_analog_data_enable = analog_data_enable;
			if (analog_data_enable)
				analog_reading_connection_stopwatch.Start();
			if (analog_data_time == -1)
				Robot_analog_data_time = ROBOT_ANALOG_DATA_DEFAULT_TIME;
			else if (analog_data_time == 0)
				Get_robot_analog_data();
			else
				Robot_analog_data_time = analog_data_time;
		}

		/// <summary>
		/// Raises the settings flag and signals the background pause event. The flag is cleared
		/// again only in Get_robot_settings, after all three reads succeed.
		/// </summary>
		public static void Robot_enable_get_settings()
		{
			Robot_get_setting_enable = true;
			Robot_background_thread_pause_event.Set();
		}

		/// <summary>
		/// CallerMemberName fills caller_name with the calling method's name for the log. The event
		/// is published even when the robot is disconnected, but the robot is told and the change
		/// logged only while it is connected.
		/// </summary>
		public static void Robot_debug_enable(bool robot_get_debug_enable, [System.Runtime.CompilerServices.CallerMemberName] string caller_name = null)
		{
			Robot_get_debug_enable = robot_get_debug_enable;
			Publish(new GeneralEvent(Robot_get_debug_enable));
			if (Robot_info.Is_connected)
			{
				Robot_api.debug_enable_disable(robot_get_debug_enable);
				Add_line_to_log_file("Set Robot Debug Bitmap", "caller_name - " + caller_name + ",Robot Type = " + Robot_info.Robot_type.ToString() + " ,Value = " + robot_get_debug_enable.ToString());
			}
		}

		/// <summary>
		/// Checks 0 before -1, unlike the other setters, but the outcome is the same. A value of 0
		/// requests messages once, -1 restores the 5 s default, and anything else becomes the
		/// interval.
		/// </summary>
		public static void Robot_get_user_messages_enable(bool? robot_get_user_messages_enable = null, int get_user_messages_time = -1)
		{
			if (robot_get_user_messages_enable != null)
			{
				Robot_get_messages_enable = robot_get_user_messages_enable.Value;
				if (robot_get_user_messages_enable.Value)
					get_robot_messages_stopwatch.Start();
			}
			if (get_user_messages_time == 0)
				Robot_api.Robot_get_user_messages();
			else if (get_user_messages_time == -1)
                Robot_get_messages_time = ROBOT_GET_MESSAGES_DEFAULT_TIME;
			else
				Robot_get_messages_time = get_user_messages_time;
		}

		/// <summary>
		/// Records the new link in the device slot, closes the current communication device and
		/// applies the type to Robot_api. Robot_api is used whatever device_type is passed. On BLE
		/// it runs the BLE setup steps, and on any other link it stops the BLE process and
		/// enumerates ports. Finally it logs, publishes the change and persists it in user
		/// settings.
		/// </summary>
		public static void Set_connection_type(ConnectionType connection_type, DeviceType device_type = DeviceType.Robot)
		{
			Devices[(int)device_type].Connection_type = connection_type;
			Robot_api.Communication_device?.Close("Set_connection_type"); // the link switched from lets its port go (as Remote_access does), or it stays held
			Robot_api.Set_Connection_Type(Devices[(int)device_type].Connection_type);
			if (connection_type == ConnectionType.Ble)
			{
				try
				{
					if (device_type == DeviceType.Robot)
						((BLE)((RobotAPI)Devices[(int)device_type]).Communication_device).Disconnect();
					Ble_selected_device = string.Empty;
					Kill_ble_java_script_process();
					if (File.Exists("C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat"))
					{
						using Process process = new Process();
						ProcessStartInfo startInfo = new ProcessStartInfo();
						startInfo.WindowStyle = ProcessWindowStyle.Hidden;
						startInfo.FileName = @"C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat";
						process.StartInfo = startInfo;
						process.Start();
						// Blocks the calling thread until the batch script exits, so
						// Set_connection_type does not return while the script is still running.
						process.WaitForExit();
					}
				}
				catch (Exception ex)
				{
					Catch_exception(ex, "Set_connection_type", 550);
				}
			}
			else
			{
				Kill_ble_java_script_process();
				Get_all_ports();
			}
			Add_line_to_log_file("Set Connection Type", connection_type.ToString());
			Publish(new ServerSettingEvent(null,null,connection_type,null));
            // The connection type is saved as its integer value. Get_connection_type reads this
            // value back when the robot slot in Devices is null.
            Server.Properties.Settings.Default.User_connection_type = (int)connection_type;
			Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
		}

		public static ConnectionType Get_connection_type(DeviceType device_type = DeviceType.Robot)
		{
			// Because of operator precedence, the null case logs "NULL" followed directly by the
			// saved integer, for example "NULL2".
			Add_line_to_log_file("Get Connection Type", Devices[(int)device_type] != null ? Devices[(int)device_type].Connection_type.ToString() : "NULL" + Properties.Settings.Default.User_connection_type.ToString());
			if (Devices[(int)device_type]!=null)
				return Devices[(int)device_type].Connection_type;
			else
				return (ConnectionType)Properties.Settings.Default.User_connection_type;
		}

		/// <summary>
		/// Sends no request. It reads the string cached from the most recent Eeprom_string_get
		/// response, so it reflects the last Get_robot_eeprom_strings run.
		/// </summary>
		public static string Get_robot_eeprom_string_value_by_id(int parameter_id)
		{
			return Robot_api.Response_info[Get_api_message_id("Eeprom_string_get", DeviceType.Robot)].api_parameters[parameter_id].parameter_string;
		}

		/// <summary>
		/// Makes up to two attempts of 200 ms each and returns the value stored in
		/// RobotAPI.Requested_eeprom_param_value, or -1 when both attempts time out.
		/// </summary>
		public static long Get_robot_eeprom_parameter_value_by_index(Int16 param_index, bool get_default = false)
		{
			if (Get_robot_eeprom_parameter_by_index(param_index, 2, get_default))
			{
				return RobotAPI.Requested_eeprom_param_value;
			}
			return -1;
		}

		/// <summary>
		/// Each attempt resets the handle before sending, so an earlier signal is not taken as this
		/// answer. With the default of 2 and no reply, it spends about 400 ms and returns false. A
		/// max_retries value of 0 or less sends nothing and returns false.
		/// </summary>
		public static bool Get_robot_eeprom_parameter_by_index(Int16 param_index, int max_retries = 2, bool get_default = false)
		{
			bool param_received = false;
			while (!param_received && max_retries > 0)
			{
				Robot_api.Eeprom_params_received.Reset();
				if (get_default)
					Robot_api.Robot_get_eeprom_default_param(param_index);
				else
					Robot_api.Robot_get_eeprom_param(param_index);
				if (Robot_api.Eeprom_params_received.WaitOne(TIME_FOR_ROBOT_RESPONSE))
				{
					string param_name;
					// The name lookup is only for the event. Indices without a name are published
					// with an empty string.
					if (Get_robot_eeprom_param_names().ContainsKey(param_index))
						param_name = Get_robot_eeprom_param_names()[param_index];
					else
						param_name = string.Empty;
					Publish(new EepromParameterResponseEvent(param_index, RobotAPI.Requested_eeprom_param_value, param_name));
					
					param_received = true;
					break;

				}
				max_retries--;
			}
			return param_received;
		}

		/// <summary>
		/// Reads a range of EEPROM parameters, current or default, in batches of up to 36 indices.
		/// The default last index of -1 asks the robot how many parameters it has. Each reply's
		/// first parameter is the count, followed by that many values, which are stored by
		/// Parameter_id into Eeprom_param_values. A timeout or a short batch costs one retry, and
		/// the run stops when all are received or retries reach 0.
		/// </summary>
		public static bool Get_robot_eeprom_parameters(bool get_default_params = false, Int16 first_param_index = 0, Int16 last_param_index = -1, int max_retries = 20, int wait_for_param_recive = TIME_FOR_ROBOT_RESPONSE)
		{
			bool get_parameters_status = true;
			int api_id;
            Int16 number_of_params_received = 0;
            Int16 cur_default_last_param_index = last_param_index;
			int cur_max_retries = max_retries;
			
			Add_line_to_log_file("Get EEprom Param", "Start, get default = " + get_default_params.ToString());

			//If last index is -1 -> ask robot for number of eeproms that received from it
			if (last_param_index == -1)
			{
				Robot_api.Api_params_returned.Reset();
				Robot_miscellaneous("eeprom_param_id_number", null, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
				if (Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
				{
					// The count comes back in the Miscellaneous response, at the position of
					// eeprom_param_number in MiscellaneousEepromParameterType. It is also stored
					// globally in Number_of_eeproms_in_robot.
					cur_default_last_param_index = (Int16)Robot_api.Response_info[Get_api_message_id("Miscellaneous", DeviceType.Robot)].api_parameters[Get_index_of_enum_value("MiscellaneousEepromParameterType", "eeprom_param_number")].parameter;
					Number_of_eeproms_in_robot = cur_default_last_param_index;
				}
				else
				{
					// Without an answer within 500 ms, the largest EepromParameterId value is used
					// as the last index instead.
					cur_default_last_param_index = (Int16)Get_max_value_of_enum("EepromParameterId");
				}
			}
			// The message id also selects which Response_info entry holds the reply. Default
			// values use a separate get message.
			api_id = Get_api_message_id("eeprom_params_get");
			if (get_default_params)
			{
				api_id = Get_api_message_id("eeprom_default_params_get");
			}
			while ((number_of_params_received < ((cur_default_last_param_index - first_param_index + 1))) && (cur_max_retries != 0))
			{
				// The window starts at the next unread index and spans at most 36 indices. For
				// example, with first 0 and last 100, full replies produce the windows 0–35, 36–71
				// and 72–100.
				Int16 cur_last_index_to_get = (Int16)Math.Min((first_param_index + number_of_params_received + 35), cur_default_last_param_index);
				Robot_api.Eeprom_params_received.Reset();
				Robot_api.Robot_get_eeprom_params(api_id, (Int16)(first_param_index + number_of_params_received), cur_last_index_to_get, get_default_params, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
				if (Robot_api.Eeprom_params_received.WaitOne(LONG_TIME_FOR_ROBOT_RESPONSE))
				{
					// Slot 0 of the reply is the number of values. The values themselves follow in
					// slots 1 through that count.
					Int32 params_received_from_robot = (Int32)Robot_api.Response_info[api_id].api_parameters[0].parameter;
					if (Devices[(int)DeviceType.Robot].Connection_type == ConnectionType.Http_client)
					{
						var cur_params_string = get_default_params ? "Get EEprom Default Param: " : "Get EEprom Param: ";
                        // Over Http_client, progress is reported after each batch as "window end \
                        // total last index".
                        Publish(new RemoteAccessEvent(Robot_api.Communication_device.Is_open(), "", 0, "", true, cur_params_string + cur_last_index_to_get + "\\" + cur_default_last_param_index, cur_default_last_param_index, cur_last_index_to_get));
					}
					// A batch counts as short when the count is below window end minus values
					// already read. For the first window 0–35 that threshold is 35, so 36 values
					// pass. Even a short batch is still stored below.
					if (params_received_from_robot < (cur_last_index_to_get - number_of_params_received))
					{
						cur_max_retries--;

					}
					for (Int32 parameter_index = 0; parameter_index < params_received_from_robot; parameter_index++)
					{
						Int32 parameter_value = (Int32)Robot_api.Response_info[api_id].api_parameters[parameter_index + 1].parameter;
						// The slot index is matched to Parameter_id. A value whose id has no entry
						// in Eeprom_param_values is skipped, although it still counts toward
						// number_of_params_received.
						int param_value_index = Eeprom_param_values.FindIndex(x => x.Parameter_id == first_param_index + number_of_params_received + parameter_index);
						if (param_value_index == -1)
							continue;
						if (get_default_params)
						{
							Eeprom_param_values[param_value_index].Parameter_default_value = parameter_value;
                        }
						else
						{
							Eeprom_param_values[param_value_index].Parameter_value = parameter_value;
                        }
					}
					number_of_params_received += (Int16)params_received_from_robot;
					// Waits 20 ms before requesting the next window.
					Thread.Sleep(20);
				}
				else
				{
					cur_max_retries--;
				}
			}
			// Success means at least (last − first + 1) values arrived. For example, 0–100 needs
			// 101 values.
			if (number_of_params_received <= (cur_default_last_param_index - first_param_index))
				get_parameters_status = false;
			Add_line_to_log_file("Get EEprom String", "Get Param Finish - " + get_parameters_status.ToString());
			return get_parameters_status;
		}

		/// <summary>
		/// Does nothing while disconnected. Otherwise it publishes a start event, then reads
		/// strings, default parameters and current parameters, with 30 ms gaps, and saves user
		/// settings. It publishes a finish event at the end. Received_all_robot_settings turns
		/// true, and the request flag is cleared, only when all three reads succeed.
		/// </summary>
		static void Get_robot_settings(int wait_for_param_recive = TIME_FOR_ROBOT_RESPONSE, int wait_for_string_recive = LONG_TIME_FOR_ROBOT_RESPONSE)
		{
			if (!Robot_info.Is_connected)
				return;
			Received_all_robot_settings = false;
			Publish(new EepromParametersResponseEvent(Robot_api.Response_info, Eeprom_param_values, Received_all_robot_settings, true, true));
			Thread.Sleep(30);
			bool get_string_status = Get_robot_eeprom_strings(0, -1, wait_for_string_recive);
			Thread.Sleep(30);
			bool get_param_default_status = Get_robot_eeprom_parameters(true, 0, -1, 20, wait_for_param_recive);
			Thread.Sleep(30);
			bool get_param_status = Get_robot_eeprom_parameters(false, 0, -1, 20, wait_for_param_recive);
			Thread.Sleep(30);
			bool save_user_setting = Save_user_setting();
			// The non-short-circuit & only combines results that have already been computed,
			// because each read above has already run.
			if (get_string_status & get_param_status & get_param_default_status)
			{
				Received_all_robot_settings = true;
				Robot_get_setting_enable = false;
			}
			Publish(new EepromParametersResponseEvent(Robot_api.Response_info, Eeprom_param_values, Received_all_robot_settings, true, false));
		}

		/// <summary>
		/// Waits up to 200 ms for the reply, then publishes whether or not it arrived, so after a
		/// timeout the event carries whatever Response_info already held.
		/// </summary>
		static void Get_robot_analog_data()
		{
			Robot_api.Api_params_returned.Reset();
			Robot_api.Robot_get_analog_data();
			Robot_api.Api_params_returned.WaitOne(TIME_FOR_ROBOT_RESPONSE);
			Publish(new AnalogDataResponseEvent(Robot_api.Response_info, Analog_data_dictionary));
		}

		/// <summary>
		/// With a fresh request, it makes up to ten Get_robot_telemetry attempts of up to 500 ms
		/// each, so about 5 s at worst, and returns -1 if all ten fail. Without one, it returns the
		/// cached telemetry slot at index.
		/// </summary>
		public static long Get_robot_telemetry_by_index(int index, bool send_new_request_to_robot = false)
        {
			if (send_new_request_to_robot)
            {
				int wait_for_telemtry = 0;
				while (!Get_robot_telemetry() && wait_for_telemtry < 10)
                {
					wait_for_telemtry++;
                }
				if (wait_for_telemtry == 10)
                {
					return -1;
                }
			}
			return Robot_api.Response_info[Manager.Get_index_of_enum_value("ApiMessageId", "Telemetry")].api_parameters[index].parameter;
        }

		/// <summary>
		/// Returns false, and publishes nothing, when the robot is disconnected, when no reply
		/// comes within 500 ms, or when reading the test id throws. For example, this happens if
		/// software_version_test_id is missing from the dictionary.
		/// </summary>
		public static bool Get_robot_telemetry()
		{
			if (Robot_info.Is_connected)
			{
				Robot_api.Api_params_returned.Reset();
				Robot_api.Robot_get_telemetry();
				if (Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
				{
					try
					{
						// Reads Response_info at the fixed index 2, at the slot that
						// Telemetry_data_dictionary maps to the software test id.
						Robot_info.Software_test_id = (int)Robot_api.Response_info[2].api_parameters[Telemetry_data_dictionary["software_version_test_id"]].parameter;
						Publish(new TelemetryResponseEvent(Robot_api.Response_info, Telemetry_data_dictionary));
						return true;
					}
					catch (Exception)
					{
						return false;
					}
				}
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Requests each string index in turn, inclusive of both ends. A last index of -1 means the
		/// largest EepromStringId value. Each index is resent while the wait times out or the
		/// reply's string id does not match, which filters out an answer to another request. That
		/// allows up to five waits of 1000 ms per string. The loop stops early if the robot
		/// disconnects.
		/// </summary>
		static bool Get_robot_eeprom_strings(int first_string_index = 0, int last_string_index = -1, int wait_for_string_recive = LONG_TIME_FOR_ROBOT_RESPONSE)
		{
			Add_line_to_log_file("Get EEprom String", "Start");
			bool status = true;
			if (last_string_index == -1)
			{
				last_string_index = Get_max_value_of_enum("EepromStringId");
			}

			for (int string_index = first_string_index; string_index <= last_string_index; string_index++)
			{
				int max_retries = 4;
				if (!Robot_info.Is_connected)
				{
					break;
				}
				Robot_api.Api_params_returned.Reset();
				Robot_api.Robot_get_eeprom_string(string_index, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
				while ((Robot_api.Api_params_returned.WaitOne(wait_for_string_recive) == false || Robot_api.Received_string_id != string_index) && max_retries > 0)
				{
					Robot_api.Api_params_returned.Reset();
					Robot_api.Robot_get_eeprom_string(string_index, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
					max_retries--;
				}
				if (Devices[(int)DeviceType.Robot].Connection_type == ConnectionType.Http_client)
                {
                    Publish(new RemoteAccessEvent(Robot_api.Communication_device.Is_open(), "", 0, "", true, "Recive EEprom Strings: " + string_index + "/" + last_string_index, last_string_index, string_index));
				}
				// A string is marked failed once all four resends have been used. The loop still
				// moves on to the next index.
				if (max_retries == 0)
				{
					Add_line_to_log_file("Get EEprom string", "Get string number " + string_index + " - Fail");
					status = false;
				}
			}
			// The serial number is copied from the cached string response after the loop, whether
			// or not every string was read.
			Robot_info.Robot_serial_number = Robot_api.Response_info[Get_api_message_id("Eeprom_string_get", DeviceType.Robot)].api_parameters[Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string;
			Publish(new EepromStringResponseEvent(Robot_api.Response_info, Eeprom_string_dictionary, status));
			Add_line_to_log_file("Get EEprom String", "Get String Finish - " + status.ToString());
			return status;
		}

		/// <summary>
		/// Returns null while disconnected, so callers must null-check the result.
		/// </summary>
		public static RobotConfigurationInfo Get_robot_info()
		{
			if (Robot_info.Is_connected)
				return Robot_info;
			else
				return null;
		}

		public static int Get_robot_configuration()
		{
			return Robot_info.Robot_configuration;
		}

		public static void Get_robot_debug_misc_bitmap()
		{
			Robot_api.Robot_get_debug_misc_bitmap();
		}

		/// <summary>
		/// Uses reflection to find the nested ApiMessageId enum of the API object in the device's
		/// slot, then parses name into its integer. On an enum, GetHashCode gives the underlying
		/// value. Enum.Parse throws if the name is not a member, and the slot must not be null.
		/// </summary>
		public static int Get_api_message_id(string name, DeviceType device_type = DeviceType.Robot)
		{
			return (int)Enum.Parse(Type.GetType(Devices[device_type.GetHashCode()].GetType().FullName + "+ApiMessageId"), name);
		}

		/// <summary>
		/// The reverse lookup. Enum.GetName returns null for a value that the enum does not define.
		/// </summary>
		public static string Get_api_message_id(int value, DeviceType device_type = DeviceType.Robot)
		{
			return Enum.GetName(Type.GetType(Devices[device_type.GetHashCode()].GetType().FullName + "+ApiMessageId"), value);
		}

		public static Dictionary<int, string> Get_robot_eeprom_param_names()
		{
			return Robot_api.Get_eeprom_param_names();
			
		}

		public static Dictionary<int, string> Get_robot_eeprom_string_names()
		{
			return Robot_api.Get_eeprom_string_names();
		}

		public static Dictionary<int, string> Get_robot_miscellaneous_names()
		{
			return Robot_api.Get_miscellaneous_names();
		}

		public static Dictionary<int, string> Get_robot_api_messages_names()
		{
			return Robot_api.Get_api_messages_names();
		}

		/// <summary>
		/// Lists the member names of the BitNormalType enum for the given robot type. Any other
		/// type, including None, gives an empty list.
		/// </summary>
		public static List<string> Get_robot_bits(RobotType robot_type)
		{
			List<string> Return_value = new List<string>();
			switch (robot_type)
			{
				case RobotType.RS_robot:
					foreach (RsAPI.BitNormalType item in Enum.GetValues(typeof(RsAPI.BitNormalType)))
					{
						Return_value.Add(item.ToString());
					}
					break;
				case RobotType.RC_robot:
					foreach (RcAPI.BitNormalType item in Enum.GetValues(typeof(RcAPI.BitNormalType)))
					{
						Return_value.Add(item.ToString());
					}
					break;
				case RobotType.RX_robot:
					foreach (RxAPI.BitNormalType item in Enum.GetValues(typeof(RxAPI.BitNormalType)))
					{
						Return_value.Add(item.ToString());
					}
					break;
				case RobotType.RK_robot:
					foreach (RkAPI.BitNormalType item in Enum.GetValues(typeof(RkAPI.BitNormalType)))
					{
						Return_value.Add(item.ToString());
					}
					break;
				default:
					break;
			}
			return Return_value;
		}

		public static bool Get_robot_debug_enable()
		{
			return Robot_get_debug_enable;
		}

		/// <summary>
		/// Passes wait_for_ack and the wait limit through to Robot_api and returns its result
		/// unchanged.
		/// </summary>
		public static bool Set_robot_eeprom_param(int param_id, uint param_value, bool wait_for_ack = false, int max_waiting_time = LONG_TIME_FOR_ROBOT_RESPONSE)
		{
			if (Robot_api.Robot_set_eeprom_param(param_id, param_value, wait_for_ack, max_waiting_time))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// After a successful write, it reads that single string back, which refreshes the cache
		/// and publishes an event. It returns true regardless of whether the read-back succeeded.
		/// </summary>
		public static bool Set_robot_eeprom_string(int eeprom_string_id, string eeprom_string_value)
		{
			if (Robot_api.Robot_set_eeprom_string(eeprom_string_id, eeprom_string_value))
			{
				Get_robot_eeprom_strings(eeprom_string_id, eeprom_string_id, LONG_TIME_FOR_ROBOT_RESPONSE);
				return true;
			}
			return false;
		}

		#endregion Robot State
	}
}
