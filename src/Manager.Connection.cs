/*
 * Runs the robot connection side of Manager. A background loop either searches for a robot over
 * serial ports, HTTP or BLE, or, once one is bound, fires timed requests (telemetry, analog data,
 * connection check, keep alive, sleep counter reset, user messages), each gated by its own enable
 * flag and stopwatch. Set_robot_type binds the robot API for a detected type, reads its EEPROM
 * strings, decides whether a different robot arrived and publishes change events, while
 * Robot_lost_connection retries before falling back to search. Other methods check server
 * reachability, register and release devices, configure ports and keep a most-recently-used COM
 * port list. Everything is shared through static fields (Search_robot_enable, Robot_info,
 * Robot_api, Devices), so the order in which they are set matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO.Ports;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Server.API;
using Server.Events;
using static Server.GlobalVariables;
using static Server.GlobalFunctions;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;



namespace Server
{
    public static partial class Manager
    {
        #region Background Threads
        // Main Thred that handles the robot communication
        private static void Connection_handler()
        {
            // The loop never exits. Each pass first blocks on the pause event, so resetting that
            // event (as Close_com_port does) stops all robot traffic from this thread until
            // something sets it again.
            while (true)
            {
                // check for flag of the state timer (resume when the timer times out) and wait for it to timeout
                Robot_connection_thread_pause_event.WaitOne();
                // sleep for a given time in case the client wants to send messages
                Thread.Sleep(Robot_connection_thread_delay_time);
                // The delay is used only once: a caller that sets
                // Robot_connection_thread_delay_time postpones just the next pass, and zeroing it
                // here keeps later passes from sleeping again.
                Robot_connection_thread_delay_time = 0;
                // There are two modes, searching for a robot or polling a bound one. The network
                // renew check after this if/else runs in both modes.
                if (Search_robot_enable) // in case we are searching for a robot
                {
                    // Every non-null slot of Devices is probed according to its own
                    // Connection_type, whatever device kind it holds. The robot found through one
                    // slot ends the search for the remaining slots.
                    foreach (var item in Devices)
                    {
                        if (!Search_robot_enable) break; // the robot was found through an earlier device
                        if (item == null) continue;
                        switch (item.Connection_type)
                        {
                            case ConnectionType.Serial_port:
                                // In all_ports mode the candidate list is rebuilt on every pass
                                // from the ports that exist now, with recently used ports first.
                                // In singel_port mode the one-element list already set is reused.
                                if (Saerch_mode == SearchRobotComPortMode.all_ports)
                                    Get_Comport_list();
                                foreach (string port in Search_robot_com_ports)
                                {
                                    try
                                    {
                                        if (item.Connection_type == ConnectionType.Ble) break;
                                        // try to connect with each com port
                                        var robot_tpye = Robot_api.Find_robot(port);
                                        if (robot_tpye != RobotType.None) // connection established
                                        {

                                            // Locking onto the found port means later searches on
                                            // this path probe only this port until Find_robot is
                                            // called with "Auto", which sets all_ports again.
                                            Saerch_mode = SearchRobotComPortMode.singel_port; // connection established- search mode change to single com port
                                            Search_robot_com_ports = new List<string> { port };
                                            // Set_robot_type clears Search_robot_enable when a
                                            // real type is bound, which is what stops the outer
                                            // device loop on its next check.
                                            Set_robot_type(robot_tpye, port);
                                            Start_robot_communication();
                                            break;
                                        }
                                    }
                                    catch (Exception e) // connection failed (dosen't response as a robot)
                                    {
                                        // Resetting to None publishes an empty EEPROM event and
                                        // keeps search enabled. Because the catch does not break,
                                        // the remaining ports in the list are still tried in this
                                        // same pass.
                                        Set_robot_type(RobotType.None);
                                        Search_robot_enable = true;
                                        Robot_info.Is_connected = false;
                                        Catch_exception(e);
                                    }
                                }
                                break;

                            case ConnectionType.Http_client:
                                try
                                {
                                    // HTTP has no port list, so Find_robot is called without a
                                    // port. Set_robot_type below then receives a null port name.
                                    var robot_tpye = Robot_api.Find_robot();
                                    // This is called even when the result is None, which re-arms
                                    // search and publishes the disconnected EEPROM event on every
                                    // failed HTTP probe.
                                    Set_robot_type(robot_tpye);
                                    if (robot_tpye != RobotType.None) // connection established
                                    {
                                        // This path does not call Start_robot_communication. It
                                        // enables the connection check and sleep counter reset,
                                        // fetches telemetry, waits 30 ms, and then reads settings.
                                        Search_robot_enable = false;
                                        Robot_check_connection(true);
                                        Robot_reset_sleep_counter(true, 0);
                                        Robot_api.Robot_get_telemetry();
                                        Thread.Sleep(30);
                                        Get_robot_settings(2000, 2000);
                                        // Clearing this flag after the direct settings read makes
                                        // the Get_settings background state invalid, so settings
                                        // are not fetched a second time.
                                        Robot_get_setting_enable = false;
                                    }
                                }
                                catch (Exception e) // connection failed (dosen't response as a robot)
                                {
                                    Set_robot_type(RobotType.None);
                                    Search_robot_enable = true;
                                    Robot_info.Is_connected = false;
                                    Catch_exception(e);
                                }
                                break;

                            case ConnectionType.Ble:

                                // The pattern match both tests and binds the BLE device. If the
                                // current robot API does not talk over BLE, this case does
                                // nothing.
                                if (!(Robot_api.Communication_device is BLE ble)) break;
                                //get the device to search robot
                                if (Ble_selected_device == string.Empty)
                                {
                                    // With no device selected, a pass only scans and publishes the
                                    // scan result. Search stays enabled, so the scan repeats every
                                    // pass until Find_robot selects a device.
                                    Publish(new ServerSettingEvent(null, null, null, ble.Scan()));
                                }
                                else //try to find robot type 
                                {
                                    var robot_tpye = Robot_api.Find_robot(Ble_selected_device);
                                    // This fixed wait happens after every probe, whether or not a
                                    // robot answered.
                                    Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                                    if (robot_tpye != RobotType.None)
                                    {
                                        // com port is used to distinguish m between different robot types and configurations
                                        Set_robot_type(robot_tpye, "COM101");
                                        // test audio
                                        switch (Robot_info.Robot_type)
                                        {
                                            // RC and RS robots get a beep command with an empty
                                            // payload, while RK and RX robots get an audio test
                                            // command with a two-byte payload. Other types get no
                                            // audio test.
                                            case RobotType.RC_robot:
                                            case RobotType.RS_robot:
                                                Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", "final_test_beep"), new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                                                break;
                                            case RobotType.RK_robot:
                                            case RobotType.RX_robot:
                                                Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", "audio_test"), new List<byte> { 0x08, 0x06 }, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                                                break;
                                        }

                                        // Start_robot_communication finishes the setup and clears
                                        // Search_robot_enable, which ends the device loop.
                                        Start_robot_communication();
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Intervals are in milliseconds and compared with elapsed stopwatch time. Each
                    // stopwatch is restarted before its request, so request duration counts toward
                    // the next interval. For example, with Robot_telemetry_time 500, a pass at 520
                    // ms fires and restarts the stopwatch, and the next request waits another 500
                    // ms.
                    if (Robot_telemetry_enable && telemetry_connection_stopwatch.ElapsedMilliseconds >= Robot_telemetry_time) // telemetry time
                    {
                        telemetry_connection_stopwatch.Restart();
                        Get_robot_telemetry();
                    }
                    if (Robot_analog_data_enable && analog_reading_connection_stopwatch.ElapsedMilliseconds >= Robot_analog_data_time) // analog data time
                    {
                        analog_reading_connection_stopwatch.Restart();
                        Get_robot_analog_data();
                    }
                    // The keep-alive check asks for the robot type and waits up to the check
                    // interval itself for the answer.
                    if (Robot_connection_enable && check_connection_stopwatch.ElapsedMilliseconds >= Robot_Check_connection_time) // connector connection time
                    {
                        check_connection_stopwatch.Restart();
                        // An answer of None is treated as silence and goes to
                        // Robot_lost_connection, which retries before switching back to search.
                        if (Robot_get_type(true, Robot_Check_connection_time) == RobotType.None)  // no response for keep alive request
                        {
                            // change states to robot disconnction and try to find robot
                            Robot_lost_connection();
                        }
                    }
                    // The connector keep alive is sent with argument 0 on its own interval,
                    // independent of the type check above.
                    if (Robot_connector_keep_alive_enable && keep_alive_connector_connection_stopwatch.ElapsedMilliseconds >= Robot_connector_keep_alive_time)  // connector keep alive time
                    {
                        keep_alive_connector_connection_stopwatch.Restart();
                        Robot_api.Robot_connector_keep_alive(0);
                    }
                    // This is skipped while sleep mode is enabled. Each reset is logged together
                    // with the interval and the current battery telemetry value.
                    if (!Robot_sleep_mode_enable && Robot_reset_sleep_counter_enable && reset_sleep_counter_stopwatch.ElapsedMilliseconds >= Robot_reset_sleep_counter_time)  // connector reset sleep mode counter time
                    {
                        reset_sleep_counter_stopwatch.Restart();
                        Robot_api.Robot_reset_sleep_counter(0);
                        Add_line_to_log_file("Reset Sleep Counter", "Sleep Counter - " + Robot_reset_sleep_counter_time + ", battery State - " + Get_robot_telemetry_by_index(Get_index_of_enum_value("TelemetryIndex", "battery_state")));
                    }
                    // User messages are requested on their own interval while their enable flag is
                    // set.
                    if (Robot_get_messages_enable && get_robot_messages_stopwatch.ElapsedMilliseconds >= Robot_get_messages_time)  // get robot message notification counter time
                    {
                        get_robot_messages_stopwatch.Restart();
                        Robot_api.Robot_get_user_messages();
                    }
                }
                // This only runs after Check_network_connection chose offline mode. Every
                // RENEW_COMMUNICATION_TIME_INTERVAL ms it zeroes the retry count, so the
                // Renew_network_connection state becomes valid again, and it wakes the background
                // thread.
                if (!Network_connection && Work_offline && Renew_network_communication_stopwatch.ElapsedMilliseconds >= RENEW_COMMUNICATION_TIME_INTERVAL)  // try to reconnect net work server after not connected for some time
                {
                    Renew_network_communication_stopwatch.Restart();
                    Renew_communication_retry = 0;
                    Robot_background_thread_pause_event.Set();
                }
            }
        }

        /// <summary>
        /// Decides whether the background thread should run requested_state, and keeps a shared
        /// retry budget. When the requested state equals the current one, the budget is
        /// decremented; otherwise it is reset to that state's budget. For Get_settings requested
        /// repeatedly, the first call sets 10 and later calls count 9 down to 0. The next call then
        /// returns false and resets the budget to 10.
        /// </summary>
        private static bool Backgrownd_thread_state_is_vaild(BackgroundThreadState requsted_state)
        {
            // A state whose budget reached zero is refused once. Resetting the budget to 10 here
            // lets the same state be accepted again on the following call.
            if (Backgrownd_thread_state_max_retry == 0 && requsted_state == Background_thread_state) // skip the state that used up its retries
            {
                Backgrownd_thread_state_max_retry = 10;
                return false;
            }
            switch (requsted_state)
            {
                // Start never passes: the break falls through to return false.
                case BackgroundThreadState.Start: break;
                case BackgroundThreadState.Search_robot_configuration:
                    // Configuration search is valid only while a robot is connected and its
                    // configuration has not been received yet.
                    if (Robot_info.Is_connected && !Robot_info.Robot_configuration_recived)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 20;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Get_settings:
                    if (Robot_get_setting_enable && Robot_info.Is_connected)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Renew_network_connection:
                    if (!Network_connection && Renew_communication_retry < RENEW_COMMUNICATION_RETRY_MAX)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Insert_new_traslations:
                    if (Network_connection && New_translation_keys.Count > 0)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Download_files:
                    // Downloads need the remote files server to be reachable and at least one file
                    // queued. This state has the largest budget, 1000 repeats.
                    if (Remote_files_server_connection && Remote_server_files_to_download.Count() > 0)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 1000;
                        return true;
                    }
                    // When there is nothing to download, a properties event is published as a side
                    // effect on every such check.
                    Publish(new ServerPropertiesEvent(Tests_type_table, Software_version_table, "", Network_connection, Work_offline, false, null));
                    break;
                case BackgroundThreadState.Download_files_tamlates:
                    // Template download is valid only while the local database templates are
                    // marked as missing.
                    if (!Local_db_tamplates_exist)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 50;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Download_loacl_db:
                    // A local database backup is valid only for the Robotools project, with the
                    // remote SQL server reachable and tables listed.
                    if (Remote_sql_server_connection && Remote_sql_server_tables_to_backup.Count() > 0 && Project_type == ProjectType.Robotools)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 50;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Download_stm_files:
                    // Valid only while the STM files are marked as missing.
                    if (!Stm_files_exist)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Install_ble_drivers:
                    try
                    {
                        // Non-dev users never run the driver install states.
                        if (User_type != UserType.Dev) return false;
                        // With neither install flag set, it tries to open the fixed port "COM101".
                        // If that succeeds, the break returns false. If both are unset is not the
                        // case, it waits 2 s and clears the driver-install setting through its
                        // setter, and still returns false.
                        if (!Server.Properties.Settings.Default.Com0com_driver_install && !Ble_dongle_driver_install)
                        {
                            //try to connect
                            SerialPort serial = new SerialPort("COM101");
                            if (!serial.IsOpen)
                            {
                                //install ble driver on first try
                                //open com after driver installed
                                serial.Open();
                                serial.Close();
                            }
                        }
                        else
                        {
                            //update set after 3s because driver installer cost about 2s
                            Thread.Sleep(2000);
                            Set_Com0com_driver_install_flag(false);
                        }
                    }
                    catch (Exception e)
                    {
                        //try to connect
                        if (e.Message == "The port 'COM101' does not exist.")
                        {
                            // The state is valid only when opening fails with exactly this message
                            // text. Any other exception falls through to return false.
                            if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                            else Backgrownd_thread_state_max_retry = 10;
                            return true;
                        }
                    }
                    break;
                case BackgroundThreadState.Install_dongle_drivers:
                {
                    // Dev only. The WMI query lists signed drivers so their device names can be
                    // searched.
                    if (User_type != UserType.Dev) return false;//dev only
                    //get less device name- select only dongle 
                    using ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_PnPSignedDriver");

                    using ManagementObjectCollection devices = searcher.Get();
                    //check dongle driver installation if driver no installed 
                    if (!Server.Properties.Settings.Default.Ble_dongle_driver_install)
                    {
                        // If any driver reports the expected device name, the flag is stored and
                        // the state is refused. Otherwise the state stays valid under its retry
                        // budget. Once the flag is set, the state always returns false.
                        foreach (ManagementObject obj in devices)
                        {
                            if (obj["DeviceName"] != null && obj["DeviceName"].ToString() == "CSR8510 A10")
                            {
                                Set_ble_dongle_driver_flag(true);
                                //no need to run Robot_communcation check what we need again- return
                                return false;
                            }
                        }
                        //install ble driver on next try
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                }
                case BackgroundThreadState.Save_debug_param:
                    // Saving debug parameters needs Excel output enabled and a non-null, non-empty
                    // selection.
                    if (Enable_excel_file && Debug_selection_data_to_save != null && Debug_selection_data_to_save.Count() > 0)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Build_api_message:
                    // API messages are built only for the Robotest project, and only while none
                    // exist yet.
                    if (Project_type == ProjectType.Robotest && Api_messages.Count == 0)
                    {
                        if (Background_thread_state == requsted_state) Backgrownd_thread_state_max_retry--;
                        else Backgrownd_thread_state_max_retry = 10;
                        return true;
                    }
                    break;
                case BackgroundThreadState.Finish:
                    // Finish is always accepted, and it resets the budget to 20.
                    Backgrownd_thread_state_max_retry = 20;
                    return true;
            }
            return false;
        }

        #endregion
        //******************************************Server functions***************************************************
        #region Server functions

        public static void Set_user_type(UserType user_type)
        {
            User_type = user_type;
        }
        /// <summary>
        /// Retries up to MAX_LOST_CONNECTION_TO_ROBOT times. robot_lost_connection_sucess stays
        /// true while the robot is still silent, and any answer clears it and stops the loop. If
        /// every attempt fails, Set_robot_type(None) switches the handler back to search mode.
        /// </summary>
        public static void Robot_lost_connection()
        {
            // try to reconnect
            robot_lost_connection = 0;
            bool robot_lost_connection_sucess = true;
            int extra_time = 150;
            // HTTP robots get 300 ms per query instead of 150.
            if (Robot_api.Get_robot_connection_type() == ConnectionType.Http_client) extra_time = 300;
            while (robot_lost_connection < MAX_LOST_CONNECTION_TO_ROBOT & robot_lost_connection_sucess)
            {
                robot_lost_connection++;
                Add_line_to_log_file("Robot Lost Connection", "index - " + robot_lost_connection + ", check connection time -" + Robot_Check_connection_time);
                // In debug mode each attempt makes up to three queries 30 ms apart instead of one.
                // For example, with a maximum of 3 attempts, a silent robot gets up to 9 queries
                // in debug mode and 3 otherwise.
                if (!Get_robot_debug_enable())
                {
                    if (Robot_get_type(true, extra_time) != RobotType.None)  // error- connection lost- try to find new robot
                    {
                        robot_lost_connection_sucess = false;
                    }
                }
                else
                {
                    for (int i = 0; i < 3; i++) // try few times before declaring connection lost 
                    {
                        if (Robot_get_type(true, extra_time) != RobotType.None)  // error- connection lost- try to find new robot
                        {
                            robot_lost_connection_sucess = false;
                            break;
                        }
                        Thread.Sleep(30);
                    }
                }

            }
            if (robot_lost_connection_sucess)
            {
                Set_robot_type(RobotType.None);
            }
        }

        //set robot type that connected
        private static void Set_robot_type(RobotType robot_type, string port_name = null)
        {
            // robot_change records that a different robot, or a first connection, needs full
            // re-initialisation. connection_state_change records that the stored type differs from
            // the new one.
            bool robot_change = false;
            bool connection_state_change = false;
            switch (robot_type)  // robot api maker from type and port name
            {
                // The Instance factories receive the connection type of whatever currently sits in
                // the robot slot of Devices, so that slot must already hold a device.
                case RobotType.RS_robot: Robot_api = RsAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name); break;
                case RobotType.RC_robot: Robot_api = RcAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name); break;
                case RobotType.RX_robot: Robot_api = RxAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name); break;
                case RobotType.RK_robot: Robot_api = RkAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name); break;
                // For None, Robot_api keeps its previous value. The code below then only marks the
                // robot as disconnected.
                default:
                case RobotType.None:
                    break;
            }
            if (robot_type != Robot_info.Robot_type) // robot chagned
            {
                connection_state_change = true;
            }
            if (robot_type == RobotType.None) // no robot connected
            {
                Robot_info.Robot_type = RobotType.None;
                Robot_info.Is_connected = false;
                Search_robot_enable = true;
                // Published on every transition to None, including each failed probe during
                // search.
                Publish(new EepromParametersResponseEvent(null, null, false, false, true));
            }
            else // robot found
            {
                // The robot slot is replaced by the bound API, so the search loop, Release_device
                // and Get_all_ports(DeviceType) all see the new instance.
                Devices[(int)DeviceType.Robot] = Robot_api;
                Testing.Set_Device_under_test(Robot_api, DeviceType.Robot);
                if (!Robot_api.Communication_device.Is_open())
                {
                    // The device is opened with arguments 5 and false only if it is not already
                    // open.
                    Robot_api.Communication_device.Open(5, false);
                }

                Robot_info.Is_connected = true; // the string read below stops at once while not connected
                Add_line_to_log_file("GET First EEprom String.", "Start");
                //update robot serial number and mainboard serial number
                for (int i = 0; i < 20; i++)
                {
                    // Up to 20 attempts, 50 ms apart. If all of them fail, the code continues
                    // anyway, and the mainboard serial compared below may be stale.
                    if (Get_robot_eeprom_strings(0, 3, LONG_TIME_FOR_ROBOT_RESPONSE))
                    {
                        break;
                    }
                    Thread.Sleep(50);
                    Add_line_to_log_file("GET First EEprom String Failed.", i.ToString());
                }

                // A full re-initialisation is needed when not all settings were received, on the
                // first connection (no stored serial), when the mainboard serial differs, or when
                // the type switched between two real types. A robot that briefly dropped and came
                // back, with the same serial and all settings received, skips the
                // re-initialisation.
                if (!Received_all_robot_settings || last_mainboard_serial == null || last_mainboard_serial != Robot_info.Mainboard_serial_number || robot_type == RobotType.None || (robot_type != Robot_info.Robot_type && robot_type != RobotType.None && Robot_info.Robot_type != RobotType.None))
                {
                    robot_change = true;
                }

                // The connection check is re-armed unless it is already enabled at the connected
                // default interval.
                if (!Robot_connection_enable || !(Robot_Check_connection_time == ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME)) Robot_check_connection(true);

                Robot_info.Robot_type = robot_type; // set current robot type
                Robot_info.Is_connected = true; // connected robot
                robot_lost_connection = 0;
                Search_robot_enable = false;
                if (robot_change)
                {
                    // Only on a robot change: the configuration is rebuilt, notifications are
                    // refreshed, the settings state is enabled and the debug Excel parameters are
                    // initialised. Failures while remembering the port in settings are swallowed.
                    Robot_info.Robot_configuration_recived = Find_robot_configuration(); // build robot version
                    Clear_notification();
                    Check_for_notifications();
                    Robot_enable_get_settings(); // start next state (settings)

                    Init_debug_excel_param();

                    try
                    {
                        Update_setting_last_com();
                    }
                    catch (Exception) { }
                }
                last_mainboard_serial = Robot_info.Mainboard_serial_number;
            }
            if (connection_state_change || robot_change)
            {
                // The event carries the type now stored in Robot_info and the connection type of
                // the robot slot.
                Publish(new ConnectedRobotChangeEvent(Robot_info.Robot_type, Devices[(int)DeviceType.Robot].Connection_type));
            }
            Add_line_to_log_file("Set Robot Type", "Robot type - " + Robot_info.Robot_type + ", robot connection state changed - " + connection_state_change.ToString() + ", robot_change - " + robot_change.ToString());
        }

        /// <summary>
        /// Function that aloo client server communication
        /// </summary>
        /// <param name="project_type"></param>
        /// <param name="app_name"></param>
        /// <param name="version"></param>
        public static void Client_up(ProjectType project_type, string app_name, string version)
        {
            // The name and version are stored before the pause event is released, so threads woken
            // by it already see them.
            App_name = app_name;
            App_version = version;

            Set_project_type(project_type);
            // Periodic communication is enabled before the release as well, so the connection
            // handler starts with it on.
            Robot_enable_periodic_communication(true);

            Client_up_pause_event.Set();  // release all the previous blocked thread(connection, background) and start server working
            Add_line_to_log_file(App_name + ": " + project_type + " Version -", version);
        }

        /// <summary>
        /// Function that try to connect to servers
        /// </summary>
        /// <returns></returns>
        public static bool Check_network_connection()
        {

            // Every flag is cleared first, so the result reflects only this run. Database_api
            // defaults to a plain SqlAPI until a server answers.
            Network_connection = false;
            Remote_files_server_connection = false;
            Remote_sql_server_connection = false;
            Local_sql_server_connection = false;
            Priotity_connection = false;
            Work_offline = false;

            string message = "";
            string to_send = string.Empty;
            Database_api = new SqlAPI();
            // The counter stops growing after it exceeds MAX_FTP_CONNECTION_TIMEOUT. For example,
            // with a maximum of 3 it ends at 4.
            if (Check_ftp_connection_timeout <= MAX_FTP_CONNECTION_TIMEOUT) Check_ftp_connection_timeout++;
            try // check server and robot connection
            {
                // The HTTP server list is optional: when it is null or empty, the files server
                // counts as reachable. In that case the FTP result cannot change the flag and the
                // FTP failure message is never added.
                if (Http_server_dns_list != null && Http_server_dns_list.Count > 0)
                {
                    Http_server_folder_path = string.Empty;
                    foreach (HttpParamType oneServer in Http_server_dns_list)
                    {
                        if (Check_http_connection(oneServer.Dns_path, oneServer.User_name, oneServer.Password))
                        {
                            Http_server_folder_path = oneServer.Dns_path;
                            message += oneServer.Message;
                            Remote_files_server_connection = true;
                            break;
                        }
                    }
                    if (!Remote_files_server_connection) message += "Remote server HTTP connection test fail." + Environment.NewLine;
                }
                else Remote_files_server_connection = true;

                Ftp_server_folder_path = string.Empty;
                // The first FTP server that answers wins. An exception here, such as from a null
                // list, is caught below and marks the files server as unreachable.
                foreach (FtpParamType oneServer in Ftp_server_dns_list)
                {
                    if (Check_ftp_connection(oneServer.Dns_path, oneServer.User_name, oneServer.Password))
                    {
                        Ftp_server_folder_path = oneServer.Dns_path;
                        message += oneServer.Message;
                        Remote_files_server_connection = true;
                        break;
                    }
                }
                if (!Remote_files_server_connection) message += "Remote server FTP connection test fail." + Environment.NewLine;
            }
            catch (Exception) // catch exception 
            {
                Remote_files_server_connection = false;
                Network_connection = false;
            }

            try // check server and robot connection
            {
                foreach (SqlParamType oneServer in Sql_server_dns_list)
                {
                    // The first SQL server that answers wins. Its database path is the DNS path
                    // with the port appended.
                    if (Check_sql_connection(oneServer.Dns_path, oneServer.User_name, oneServer.Password, oneServer.Port))
                    {
                        Database_api = new SqlAPI()
                        {
                            // set database credentials
                            Database_path = oneServer.Dns_path + oneServer.Port,
                            Database_username = oneServer.User_name,
                            Database_password = oneServer.Password,
                            Database_initial_catalog = Local_sql_server_path.Default_db
                        };
                        message += oneServer.Message;
                        Remote_sql_server_connection = true;
                        break;
                    }
                }
                // Without a remote SQL server, a local database reached through AccessOleDbAPI is
                // tried as a fallback.
                if (!Remote_sql_server_connection)
                {
                    message += "SQL server connection test fail." + Environment.NewLine;
                    if (Check_local_sql_connection(Local_sql_server_path.Dns_path, Local_sql_server_path.User_name, Local_sql_server_path.Password))
                    {
                        Local_sql_server_connection = true;
                        Database_api = new AccessOleDbAPI()
                        {
                            // in case of no connection to network database server  
                            Database_path = Local_sql_server_path.Dns_path,
                            Database_username = Local_sql_server_path.User_name,
                            Database_password = Local_sql_server_path.Password,
                            Database_initial_catalog = Local_sql_server_path.Default_db
                        };
                    }
                    else message += "Local SQL connection test fail." + Environment.NewLine;
                }
            }
            catch (Exception) // catch exception 
            {
                Remote_sql_server_connection = false;
                Network_connection = false;
            }

            try
            {
                // A full network connection needs both the remote files server and remote SQL. A
                // local database alone selects offline mode and starts the stopwatch that
                // Connection_handler uses to retry.
                if (Remote_files_server_connection && Remote_sql_server_connection) Network_connection = true; /*** connectet to both remote sql server and remote files directory server*/
                else if (Local_sql_server_connection) { Work_offline = true; Renew_network_communication_stopwatch.Start(); }
                // Tables are loaded whenever remote SQL answered, even if the files server failed,
                // and also in offline mode.
                if (Remote_sql_server_connection || Work_offline)
                {
                    Sql_server_get_tables(Database_api); // get into tables access
                }
            }
            catch (Exception e) // catch exception 
            {
                // When loading the tables fails, both modes are cleared and an event is published
                // before the final connection check runs.
                Network_connection = false;
                Work_offline = false;
                message += "Get sql table error" + Environment.NewLine;
                Catch_exception(e);
                Publish(new ServerPropertiesEvent(Tests_type_table, Software_version_table, to_send, Network_connection, Work_offline));
            }

            // This final check always runs. Its failure forces Network_connection to false even
            // when every other server answered, while Work_offline keeps its value.
            if (!Check_priority_connection())  // test connection to priority
            {
                message += "Priority connection test fail.";
                Network_connection = false;
            }
            else
            {
                message += "Priority connection test success.";
                Priotity_connection = true;
            }

            Add_line_to_log_file("Test Connection", message);
            Publish(new ServerPropertiesEvent(Tests_type_table, Software_version_table, to_send, Network_connection, Work_offline, null, null, message));
            // Only the full network flag is returned. Offline mode and the individual server flags
            // are reported through the published event.
            return Network_connection;
        }
        #endregion
        //******************************************** device connection api ***************************************************      
        #region Robot Connection

        private static void Get_Comport_list()
        {
            // Duplicate names are dropped and the rest sorted before saved ports are moved to the
            // front.
            Search_robot_com_ports = new List<string>(new List<string>(Robot_api.Communication_device.Get_ports_name()).Distinct()); // make unique ports list
            Search_robot_com_ports.Sort();
            // The saved list is walked from last to first, and each present port is inserted at
            // index 0, so the first saved port ends up first. For example, ports [COM1, COM3,
            // COM5] with saved [COM5, COM3] give [COM5, COM3, COM1]. Saved ports that are not
            // present are skipped.
            if (Server.Properties.Settings.Default.Last_used_com_ports != null)
                for (int i = Server.Properties.Settings.Default.Last_used_com_ports.Count; i > 0; i--)
                {
                    if (Search_robot_com_ports.Contains(Server.Properties.Settings.Default.Last_used_com_ports[i - 1]))
                    {
                        string last_used_port = Search_robot_com_ports[Search_robot_com_ports.IndexOf(Server.Properties.Settings.Default.Last_used_com_ports[i - 1])];
                        Search_robot_com_ports.Remove(Search_robot_com_ports[Search_robot_com_ports.IndexOf(Server.Properties.Settings.Default.Last_used_com_ports[i - 1])]);
                        Search_robot_com_ports.Insert(0, last_used_port);
                    }
                }
        }
        /// <summary>
        /// add device to manager
        /// </summary>
        /// <param name="deviceType"> Robot/Ate/Docking Station</param>
        /// <param name="connection_type"> HTTP/Serial Port</param>
        /// <param name="robot_type"> Used to choose the right robot api</param>
        /// <param name="com_port"> Used in case of serial port connection</param>
        public static void Add_new_device(DeviceType deviceType, ConnectionType connection_type, RobotType robot_type, string com_port = null)
        {

            // Each device kind is stored at its DeviceType index in Devices. For a robot of type
            // None, the type is stored, Robot_api is left unchanged and is still written into the
            // slot.
            switch (deviceType)
            {
                case DeviceType.Robot:
                    Robot_info.Robot_type = robot_type;
                    switch (robot_type)
                    {
                        case RobotType.None: break;
                        case RobotType.RS_robot: Robot_api = new RsAPI(connection_type, com_port); break;
                        case RobotType.RC_robot: Robot_api = new RcAPI(connection_type, com_port); break;
                        case RobotType.RX_robot: Robot_api = new RxAPI(connection_type, com_port); break;
                        case RobotType.RK_robot: Robot_api = new RkAPI(connection_type, com_port); break;
                    }
                    Devices[(int)DeviceType.Robot] = Robot_api;
                    break;

                case DeviceType.Docking_station:
                    Docking_station_api = new DockingStationAPI(connection_type, com_port);
                    // Only the docking station API gets its Device_type set here.
                    Docking_station_api.Device_type = deviceType;
                    Devices[(int)DeviceType.Docking_station] = Docking_station_api;
                    break;

                case DeviceType.Ate:
                    Ate_api = new AteAPI(connection_type, com_port);
                    Devices[(int)DeviceType.Ate] = Ate_api;
                    break;

                case DeviceType.Mulitimeter:
                    Multimeter_api = new MultimeterAPI(connection_type, com_port);
                    Devices[(int)DeviceType.Mulitimeter] = Multimeter_api;
                    break;
            }
        }
        /// <summary>
        /// function that removes the connection from the device and erases its connected 
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="connection_type"></param>
        public static void Release_device(DeviceType deviceType, ConnectionType connection_type)
        {
            // The slot is cast to RobotAPI, and its communication device is closed with a reason
            // string when the slot is non-null.
            if (Devices[(int)deviceType] != null) (Devices[(int)deviceType] as RobotAPI).Communication_device.Close("Release_device");
        }

        /// <summary>
        /// function that search robot given search parameters
        /// </summary>
        /// <param name="search_robot"> true- enable search</param>
        /// <param name="com_port"> desired port in case there is one</param>
        /// <param name="connection_type"> connection type- http/ serial port</param>
        public static void Find_robot(bool search_robot, string com_port = null, ConnectionType connection_type = ConnectionType.Serial_port)
        {
            // BLE clears the COM port list and, when a device name is given, stores it and
            // connects. The handler's BLE case then probes that device instead of scanning.
            if (connection_type == ConnectionType.Ble)
            {
                Search_robot_com_ports = new List<string>();//clear com port list for seach only ble
                if (com_port != null)
                {
                    Ble_selected_device = com_port;
                    //update selected device to robot it
                    (Robot_api.Communication_device as BLE).Connect(Ble_selected_device);
                }

            }
            else if (search_robot)// search only idf serial port 
            {
                // A serial search with no port returns early: nothing is published and the search
                // flags stay unchanged.
                if (com_port == null || com_port == string.Empty)
                {
                    return;
                }
                // "Auto" makes the handler rebuild the full port list each pass. Any other name
                // restricts the search to that one port.
                if (com_port == "Auto")
                {
                    Saerch_mode = SearchRobotComPortMode.all_ports;
                }
                else
                {
                    Saerch_mode = SearchRobotComPortMode.singel_port;
                    Search_robot_com_ports = new List<string>() { com_port };
                }

            }
            // Every path that reaches here reports no robot and marks it disconnected. The search
            // flag is then set from the argument, so passing false simply stops searching.
            Publish(new ConnectedRobotChangeEvent(RobotType.None, ConnectionType.Serial_port));

            Robot_info.Is_connected = false; // not connected
            Robot_info.Robot_type = RobotType.None;
            Search_robot_enable = search_robot; // enable search
        }

        /// <summary>
        /// function that setting up robot after connection
        /// </summary>
        public static void Start_robot_communication()
        {
            // The GSM parameter is read first, then the debug bitmap is read and published. The
            // later calls arm the timers that the connection handler's polling mode checks.
            Get_robot_eeprom_parameter_by_index((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_GSM"), 2, false);

            // get debug methods from robot
            int Debug_methods = (int)Get_debug_bitmap();
            Publish(new EepromParameterResponseEvent((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"), Debug_methods, "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"));

            Robot_check_calibration_state();
            Robot_enable_telemetry();

            // set first robot settings
            Robot_check_connection(true);
            Robot_enable_keep_alive(true);
            Robot_reset_sleep_counter(true);
            Robot_api.Robot_get_telemetry(); // get first barcode scanner from telemetry
            Robot_get_user_messages_enable(true);
            // Clearing search here is what ends the BLE and serial search paths in
            // Connection_handler.
            Search_robot_enable = false;

            // Only RK robots get the sensor mode command, with a one-byte payload.
            if (Robot_info.Robot_type == RobotType.RK_robot) Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", "coprocessor_sensors_mode_control"), new List<Byte> { 0x04 }, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
        }

        private static void Update_setting_last_com()
        {
            // Keeps a most-recently-used list of port names in user settings. For [A, B, C, D, E]
            // and a new port F, F is inserted first and the last is dropped, giving [F, A, B, C,
            // D]. A port already first causes no save at all.
            string port_name = Robot_api.Communication_device.Get_port_name(); // get current com name (connection)
            if (Server.Properties.Settings.Default.Last_used_com_ports == null || Server.Properties.Settings.Default.Last_used_com_ports.Count == 0)
            {
                Server.Properties.Settings.Default.Last_used_com_ports = new StringCollection { port_name };
                Server.Properties.Settings.Default.Save();
                Server.Properties.Settings.Default.Reload();
            }

            else if (Server.Properties.Settings.Default.Last_used_com_ports[0] != port_name)
            {
                // A port already in the list is moved to the front, so the list length does not
                // change.
                if (Server.Properties.Settings.Default.Last_used_com_ports.Contains(port_name))
                {
                    Server.Properties.Settings.Default.Last_used_com_ports.Remove(port_name); // remove he current com name from list
                    Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, port_name); // add com name to top of list
                }
                else if (Server.Properties.Settings.Default.Last_used_com_ports.Count == 5)
                {
                    Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, port_name); // add com name to top of list
                    Server.Properties.Settings.Default.Last_used_com_ports.RemoveAt(Server.Properties.Settings.Default.Last_used_com_ports.Count - 1);
                }
                else Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, port_name); // add com name to top of list
                Server.Properties.Settings.Default.Save();
                Server.Properties.Settings.Default.Reload();
            }



        }
        #endregion
        //******************************************** device communcation api ***************************************************
        #region Settings option

        public static string Get_com_setting()
        {
            // Returns the port name of the current robot API's communication device.
            return Robot_api.Communication_device.Get_port_name();
        }

        public static void Get_all_ports()
        {
            // Publishes the port names that the current robot's communication device reports as
            // available.
            Publish(new ServerSettingEvent(null, null, null, null)
            {
                Server_com_ports = Robot_api.Communication_device.Get_available_port_names()
            });
        }
        public static void Get_all_ports(DeviceType device_type)
        {
            ServerSettingEvent serverSettingEvent = new ServerSettingEvent(null, null, null, null);
            // The same as above, but for the device in the given Devices slot, cast to RobotAPI.
            serverSettingEvent.Server_com_ports = (Devices[(int)device_type] as RobotAPI).Communication_device.Get_available_port_names();
            Publish(serverSettingEvent);
        }
        public static void Close_com_port(bool close)
        {
            // Closing also resets the pause event, so Connection_handler blocks until
            // communication is re-enabled.
            if (close)
            {
                Robot_api.Communication_device.Close("Close_com_port");/* close serial port */
                Robot_connection_thread_pause_event.Reset();
            }
            else
            {
                // Periodic communication is re-enabled before the port is opened.
                Robot_enable_periodic_communication(true);/* open serial port */
                if (!Robot_api.Communication_device.Is_open())
                {
                    try
                    {
                        Robot_api.Communication_device.Open(5, false);
                    }
                    catch (Exception e)
                    {
                        // A message is shown only when the exception's type is
                        // UnauthorizedAccessException or one of its base types. Any other failure
                        // to open is ignored.
                        if (e.GetType().IsAssignableFrom(typeof(UnauthorizedAccessException)))
                        {
                            Show_user_message("Open Comport", e.Message);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set up robot params for server current connected robot
        /// </summary>
        /// <param name="robot_type"> RS/RC/RX/RK</param>
        /// <param name="port">com port serial name(in case of http connection put null)</param>
        public static void Set_robot_params(RobotType robot_type, string port)
        {
            // Whatever the connection, a new serial API is built with a null port, and the given
            // port is applied afterwards through Update_port_parameters. For None, the previous
            // Robot_api receives the parameters instead.
            switch (robot_type)
            {
                case RobotType.RS_robot: Robot_api = new RsAPI(ConnectionType.Serial_port, null); break;
                case RobotType.RC_robot: Robot_api = new RcAPI(ConnectionType.Serial_port, null); break;
                case RobotType.RX_robot: Robot_api = new RxAPI(ConnectionType.Serial_port, null); break;
                case RobotType.RK_robot: Robot_api = new RkAPI(ConnectionType.Serial_port, null); break;
                default:
                case RobotType.None:
                    break;
            }
            Robot_api.Communication_device.Update_port_parameters(port, DeviceType.Robot, robot_type);

        }
        /// <summary>
        /// Set connection robot waiting time- in the Current robot configuration
        /// </summary>
        /// <param name="time"> nummer of miliseconds</param>
        public static void Set_connect_robot_wating_time(int time)
        {
            // The value is in milliseconds and is set on the current robot device only.
            Robot_api.Communication_device.Robot_get_configuration_wait_time = time;
        }
        /// <summary>
        /// The new port name is applied first, and then the port is opened through Try_open on the
        /// device in the given slot.
        /// </summary>
        public static void Change_com_port(DeviceType device_type, string port_name)
        {
            (Devices[(int)device_type] as RobotAPI).Communication_device.Update_port_name(port_name); /* find required device by device type */
            (Devices[(int)device_type] as RobotAPI).Communication_device.Try_open(); /* open its com serial port */
        }
        #endregion
        #region Testing
        /// <summary>
        /// Function that check in which order the test will run and activate the right test for the connected robot
        /// </summary>
        /// <param name="test_id"></param>
        /// <returns></returns>
        public static async Task Start_test(int test_id)
        {
            // The BIT flag is cleared before delegating, so this entry point always runs a normal
            // test.
            Is_bit_test = false;
            await Testing.Start_test(test_id);
        }
        #region Temp test

        /// <summary>
        /// Function that check what version were the tested robot version that build from and add test to test list
        /// </summary>
        /// <param name="test"> The test that the robot is using- this with affect order of test</param>
        public static void Add_temp_test(TestType test)
        {
            // The first test with the same Test_id is replaced. The new test is appended, so a
            // replaced entry moves to the end of the table.
            TestType temp_test = Tests_type_table.Find(t => t.Test_id == test.Test_id);
            if (temp_test != null) Tests_type_table.Remove(temp_test);
            Tests_type_table.Add(test);
        }
        #endregion

        #endregion


    }
}
