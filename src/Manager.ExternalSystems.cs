/*
 * Static Manager operations that sit between the tool's screens and its back ends: translation and
 * reason tables in SQL Server, the business system reached through PriorityAPI, per-model
 * work-history loaders, the docking station and test rig clients, and driver setup on the PC.
 * Results go back as published events (LanguageTableEvent, RobotHistoryEvent, DeviceResponseEvent
 * and others) rather than as return values, so callers must subscribe before calling.
 * Languages_dictionary, Database_api, Docking_station_api, Ate_api and Robot_info are shared
 * global state. Most methods swallow exceptions and answer with false, None or nothing instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.Threading;
using Server.API;
using Server.Data_History;
using Server.Events;
using Server.Properties;
using static Server.AteAPI;
using static Server.DockingStationAPI;
using static Server.GlobalVariables;

namespace Server
{
    public static partial class Manager
    {
        #region DataBase

        /// <summary>
        /// Writes a translation row only when no dictionary key already has both the same
        /// Source_string and Controller_name. The key is added to Languages_dictionary with an
        /// empty value only after the database call returns, so repeat calls for the same pair stop
        /// at the first check. If Add_row throws, the exception is swallowed and the dictionary is
        /// left unchanged.
        /// </summary>
        public static void Insert_new_traslations(GlobalVariables.TranslationRowType new_translation_key)
        {
            try
            {
                //Check this translation aren't in the dictionary
                if (Languages_dictionary.Keys.FirstOrDefault(key =>
                    key.Source_string == new_translation_key.Source_string &&
                    key.Controller_name == new_translation_key.Controller_name) != null) return;

                // Add_row takes a bare table name, so the catalog must be set before it.
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                // A missing width (Infinity or NaN) is stored as an empty string. For example, 120
                // is stored as "120" and NaN as "". Unlike the update path, zero is kept here and
                // stored as "0".
                var max_width_text = double.IsInfinity(new_translation_key.Max_witdh) ||
                                 double.IsNaN(
                                     new_translation_key.Max_witdh) //Check if max witdh exist in translation table
                    ? ""
                    : new_translation_key.Max_witdh.ToString();

                // Column names and values are matched by position, so both arrays must keep the
                // same order. The id_indexes 0 and 2 point at the English and Controller Name
                // entries of these arrays.
                Database_api.Add_row("Translations",
                    new[] {
                        GlobalVariables.LanguagesType.English.ToString(),
                        "Max Width",
                        "Controller Name",
                        "Font Weight",
                        "Font Family",
                        "Font Style",
                        "Font Stretch",
                        "Font Size"
                    },
                    new[] {
                        new_translation_key.Source_string,
                        max_width_text,
                        new_translation_key.Controller_name,
                        new_translation_key.Font_weight,
                        new_translation_key.Font_family,
                        new_translation_key.Font_style,
                        new_translation_key.Font_stretch,
                        new_translation_key.Font_size.ToString()
                    },
                    show_exception: false, add_valid: true, id_indexes: new List<int> { 0, 2 });

                Languages_dictionary.Add(new_translation_key, "");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only looks for an existing key with the same Source_string; Controller_name plays no
        /// part in this check. The row to change is then found by the English text together with
        /// Controller Name. Every exception, including one from the dictionary Add below, is
        /// swallowed.
        /// </summary>
        private static void Update_traslation_data_base(GlobalVariables.TranslationRowType new_translation_key)
        {
            try
            {
                if (Languages_dictionary.Keys.FirstOrDefault(key =>
                    key.Source_string == new_translation_key.Source_string) != null) //Check this translation is in the data base
                {
                    Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                    // Here a zero width is also written as empty, so both 0 and NaN give "".
                    var max_width_text = double.IsInfinity(new_translation_key.Max_witdh) ||
                                     double.IsNaN(new_translation_key.Max_witdh) ||
                                     new_translation_key.Max_witdh == 0 //Check if max witdh exist in translation table
                        ? ""
                        : new_translation_key.Max_witdh.ToString();

                    string[] update_row = {
                            GlobalVariables.LanguagesType.English.ToString(),
                            "Max Width",
                            "Controller Name",
                            "Font Weight",
                            "Font Family",
                            "Font Style",
                            "Font Stretch",
                            "Font Size"
                        };

                    string[] values_row = {
                            new_translation_key.Source_string, max_width_text,
                            new_translation_key.Controller_name, new_translation_key.Font_weight,
                            new_translation_key.Font_family, new_translation_key.Font_style,
                            new_translation_key.Font_stretch,
                            new_translation_key.Font_size.ToString()
                        };
                    // The key columns and key values are matched by position: the English column
                    // takes Source_string and Controller Name takes Controller_name.
                    List<string> key_row = new List<string> { GlobalVariables.LanguagesType.English.ToString(), "Controller Name" };
                    List<string> key_values = new List<string> { new_translation_key.Source_string, new_translation_key.Controller_name };

                    Database_api.Update_row("Translations", update_row, values_row, key_row, key_values);

                    Languages_dictionary.Add(new_translation_key, "");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The condition is appended straight after the table name, so it must start with a space.
        /// For example, " WHERE [Controller Name] = 'x'" gives "...[Translations] WHERE ...". The
        /// table goes in the first argument of LanguageTableEvent.
        /// </summary>
        public static void Get_language_table(string columns = "*", string condition = "")
        {
            var language_data_table = Database_api.Send_query($"SELECT {columns} FROM [SW_ROBOTOOLS].[dbo].[Translations]" + condition);
            Publish(new LanguageTableEvent(language_data_table));
        }

        /// <summary>
        /// The table name is fully qualified, so the current catalog does not matter. The result
        /// goes in the fourth constructor argument and the others are null. The argument position
        /// is what separates the tables that the Get_* methods share one event type for.
        /// </summary>
        public static void Get_stop_reasons_table(string columns = "*", string condition = "")
        {
            var stop_reasons_table = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Stop Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, stop_reasons_table));
        }

        /// <summary>
        /// Passed as the sixth LanguageTableEvent argument.
        /// </summary>
        public static void Get_robot_messages_table(string columns = "*", string condition = "")
        {
            var robot_messages_table = Database_api.Send_query($"SELECT {columns} FROM [SW_ROBOTOOLS].[dbo].[Robot Messages]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, robot_messages_table));
        }

        /// <summary>
        /// Passed as the eighth LanguageTableEvent argument.
        /// </summary>
        public static void Get_edge_near_wire_end_reasons_table(string columns = "*", string condition = "")
        {
            var edge_near_wire_end_reasons_table = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Edge Near Wire End Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, edge_near_wire_end_reasons_table));
        }

        /// <summary>
        /// Passed as the seventh LanguageTableEvent argument.
        /// </summary>
        public static void Get_edge_end_reasons_table(string columns = "*", string condition = "")
        {
            var edge_end_reasons_table = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Edge End Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, edge_end_reasons_table));
        }

        /// <summary>
        /// Passed as the fifth LanguageTableEvent argument.
        /// </summary>
        public static void Get_departure_disable_reasons_table(string columns = "*", string condition = "")
        {
            var departure_disable_reasons = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Departure Disable Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, departure_disable_reasons));
        }

        /// <summary>
        /// Passed as the ninth LanguageTableEvent argument.
        /// </summary>
        public static void Get_operation_stop_states_table(string columns = "*", string condition = "")
        {
            var operation_stop_states = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Operation Stop States]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, null, operation_stop_states));
        }

        /// <summary>
        /// Passed as the tenth LanguageTableEvent argument.
        /// </summary>
        public static void Get_operation_stop_event_types_table(string columns = "*", string condition = "")
        {
            var operation_event_types = Database_api.Send_query($"SELECT {columns} FROM [SW_DATA_GENERAL].[dbo].[Operation Stop Event Types]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, null, null, operation_event_types));
        }


        /// <summary>
        /// Unlike the other queries, this one uses an unqualified table name. It only works because
        /// the catalog is set to SW_ROBOTOOLS just before. The result is published as a
        /// ServerSettingEvent, not a LanguageTableEvent.
        /// </summary>
        public static void Get_software_version_table(string columns = "*", string condition = "")
        {
            Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
            var software_version_data_table = Database_api.Send_query($"SELECT {columns} FROM [Software Versions]" + condition);
            Publish(new ServerSettingEvent(software_version_data_table));
        }

        //Check connection
        public static bool Check_history_data_connection()
        {
            try
            {
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                // Connects with a timeout of "3" and logs the outcome. Any exception counts as not
                // connected.
                var isConnected = Database_api.Connect(timeout: "3");
                Add_line_to_log_file("Data History check Connection", isConnected.ToString());
                return isConnected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region priority

        /// <summary>
        /// Asks PriorityAPI about a fixed serial number and reads only the first response entry. It
        /// returns false when the text after the first '=' is 220 or 250. Any exception, including
        /// an entry with no '=' that makes Split(...)[1] go out of range, also returns false.
        /// </summary>
        public static bool Check_priority_connection()
        {
            try
            {
                var robot_record = PriorityAPI.Get_all_robot_data_from_priority("RC1751024068", 3000);
                Add_line_to_log_file("Data History priority Connection", robot_record[0]);
                if (robot_record[0].Split('=')[1] == "220") return false;
                if (robot_record[0].Split('=')[1] == "250") return false;
                if (robot_record[0] == "The remote name could not be resolved: 'priority-gateway.example'") return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no serial given, it falls back to the connected robot's serial number. It returns
        /// false when no robot is connected.
        /// </summary>
        public static bool Check_robot_serial_vs_priority(string robot_serial_number = null)
        {
            try
            {
                if (robot_serial_number == null)
                {
                    if (Robot_info.Is_connected) robot_serial_number = Robot_info.Robot_serial_number;
                    else return false;
                }

                var robot_record = PriorityAPI.Get_all_robot_data_from_priority(robot_serial_number, 3000);
                if (robot_record[0] == "The remote name could not be resolved: 'priority-gateway.example'")
                    return false;
                // The second response entry holds the error text. Only the three messages listed
                // below mark the robot as unknown or refused. Any other text, including an empty
                // one, counts as a match.
                var error_code = robot_record[1];
                return error_code != "ErrorMsg=No Data Found" &&
                       error_code != "ErrorMsg=Parameter input is not valid" &&
                       error_code !=
                       "ErrorMsg=You are not authorized to use this service,please contact LanviRel .";
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Prefers the platform field from the business system and falls back to letters in the
        /// serial number. A null serial throws inside the try, so the method returns None.
        /// </summary>
        public static GlobalVariables.RobotType Check_robot_type_vs_priority(string robot_serial_number = null)
        {
            GlobalVariables.RobotType robot_type = GlobalVariables.RobotType.None;
            try
            {
                var robot_record = PriorityAPI.Get_all_robot_data_from_priority(robot_serial_number);
                // The platform is read only from index 19, so the response needs at least 20
                // entries.
                if (robot_record.Count() > 19)
                {
                    switch (robot_record[19])
                    {
                        case "Platform=RS Robot":
                            robot_type = GlobalVariables.RobotType.RS_robot;
                            break;
                        case "Platform=RC Robot":
                            robot_type = GlobalVariables.RobotType.RC_robot;
                            break;
                        case "Platform=RX Robot":
                            robot_type = GlobalVariables.RobotType.RX_robot;
                            break;
                        case "Platform=RK Robot":
                            robot_type = GlobalVariables.RobotType.RK_robot;
                            break;
                        default:
                            // Fallback when the platform text is not recognised. "RS" is tested
                            // first and ends the switch at once. Here, unlike the short-response
                            // branch, leading letters are not checked.
                            if (robot_serial_number.Contains("RS")) { robot_type = GlobalVariables.RobotType.RS_robot; break; }
                            if (robot_serial_number.Contains("RC")) robot_type = GlobalVariables.RobotType.RC_robot;
                            else if (robot_serial_number.Contains("RX")) robot_type = GlobalVariables.RobotType.RX_robot;
                            else if (robot_serial_number.Contains("RK")) robot_type = GlobalVariables.RobotType.RK_robot;
                            break;
                    }
                }
                else
                {
                    // Short or failed response: the serial number is tested against the pairs in
                    // order, RS then RC, RX and RK. A serial containing "RS" wins even if it also
                    // contains "RC". For example, "C12345" has none of the pairs but starts with
                    // "C", so it gives RC_robot, and a serial matching nothing stays None.
                    if (robot_serial_number.Contains("RS") || robot_serial_number.StartsWith("S"))
                    {
                        robot_type = GlobalVariables.RobotType.RS_robot;
                    }
                    else if (robot_serial_number.Contains("RC") || robot_serial_number.StartsWith("C"))
                    {
                        robot_type = GlobalVariables.RobotType.RC_robot;
                    }
                    else if (robot_serial_number.Contains("RX") || robot_serial_number.StartsWith("X"))
                    {
                        robot_type = GlobalVariables.RobotType.RX_robot;
                    }
                    else if (robot_serial_number.Contains("RK") || robot_serial_number.StartsWith("K"))
                    {
                        robot_type = GlobalVariables.RobotType.RK_robot;
                    }
                }
                Add_line_to_log_file("priority Check Robot type", $"robot_serial_number = {robot_serial_number}, robot_type = {robot_type.ToString()}");
                return robot_type;
            }
            catch (Exception)
            {
                return robot_type;
            }
        }

        #endregion

        #region Data History

        /// <summary>
        /// Picks the history loader for the model, fills it and publishes it. RX_robot and None
        /// have no loader, so they publish an empty DataHistoryAPI with the false flag and stop. On
        /// an exception, Catch_exception handles it and no RobotHistoryEvent is published.
        /// </summary>
        public static void Get_history_data(string robot_serial_number, GlobalVariables.RobotType robot_type)
        {
            try
            {
                Add_line_to_log_file("Get_history_data", $"robot_serial_number = {robot_serial_number}, Robot Type = {robot_type.ToString()}");
                DataHistoryAPI data_history_API;
                switch (robot_type)
                {
                    case GlobalVariables.RobotType.RS_robot:
                        data_history_API = new RsDataHistoryAPI(robot_serial_number);
                        break;
                    case GlobalVariables.RobotType.RC_robot:
                        data_history_API = new RcDataHistoryAPI(robot_serial_number);
                        break;
                    case GlobalVariables.RobotType.RK_robot:
                        data_history_API = new RkDataHistoryAPI(robot_serial_number);
                        break;
                    default:
                        Publish(new RobotHistoryEvent(new DataHistoryAPI(robot_serial_number), false));
                        return;
                }

                // The four reason and zone loads run before Get_robot_operations, and the
                // operation count is logged from History_parameters afterwards.
                data_history_API.Get_departure_disable_reasons();
                data_history_API.Get_near_wire_end_reasons();
                data_history_API.Get_stop_reasons();
                data_history_API.Get_zones_area();
                data_history_API.Get_robot_operations();

                Add_line_to_log_file("Get_history_data", $"Finished, {data_history_API.History_parameters.Count} Operations");
                Publish(new RobotHistoryEvent(data_history_API));
            }
            catch (Exception e)
            {
                Catch_exception(e, "Get_history_data");
            }
        }

        #endregion

        #region docking Station API

        /// <summary>
        /// Returns false when no docking station client exists. Parameters are published as a
        /// DeviceResponseEvent only when the read succeeds.
        /// </summary>
        public static bool Get_docking_station_parameters()
        {
            if (Docking_station_api == null) return false;
            var isDocking_parameters = Docking_station_api.Get_docking_station_parameters();
            if (isDocking_parameters) Publish(new DeviceResponseEvent(Docking_station_api.Response_info, GlobalVariables.DeviceType.Docking_station));
            return isDocking_parameters;
        }

        /// <summary>
        /// Unlike the parameter read, a successful signal change publishes no event.
        /// </summary>
        public static bool Docking_station_Set_signal_type(WireSignalType wires_signal)
        {
            if (Docking_station_api == null) return false;
            return Docking_station_api.Set_signal_type(wires_signal);
        }

        #endregion

        #region Ate device API

        /// <summary>
        /// Returns false when no test rig client exists. Otherwise it hands the garden, length, wire and
        /// open settings to Ate_config_garden and returns its result.
        /// </summary>
        public static bool Set_garden_parameters(GardenType garden_type, GardenLength garden_length, WireThickness wire_thicknes = WireThickness.One_ohm, bool open = true)
        {
            if (Ate_api == null) return false;
            return Ate_api.Ate_config_garden(garden_type, garden_length, wire_thicknes, open);
        }
        
        /// <summary>
        /// Direction and PWM are cast to byte without a range check. Values from 0 to 255 pass
        /// unchanged, and in the default unchecked context 300 becomes 44. It returns true whenever
        /// a client exists, whatever the rig does with the command.
        /// </summary>
        public static bool Motor_parameters(MotorDirection Motor_left_direction, MotorDirection motor_right_direction, int Left_pwm, int Right_pwm)
        {
            
            if (Ate_api == null) return false;
            Ate_api.Drive_motors_enable((byte)Motor_left_direction, (byte)motor_right_direction, (byte)Left_pwm, (byte)Right_pwm);
            return true;
        }
        /// <summary>
        /// bit_map selects LEDs by bit and is passed through unchanged with the on/off state.
        /// </summary>
        public static bool Led_state(int bit_map, bool state)
        {
            
            if (Ate_api == null) return false;
            return Ate_api.Open_leds(bit_map, state);
        }

        public static bool Garden_dirct(bool state)
        {
            if (Ate_api == null) return false;
            return Ate_api.capsize_garden(state);
        }

        /// <summary>
        /// Publishes the rig's Response_info as a DeviceResponseEvent only when Get_ate_parameters
        /// succeeds.
        /// </summary>
        public static bool Get_ate_parameter()
        {
            if (Ate_api == null) return false;
            var isAte_parameters = Ate_api.Get_ate_parameters();
            if (isAte_parameters) Publish(new DeviceResponseEvent(Ate_api.Response_info, GlobalVariables.DeviceType.Ate));
            return isAte_parameters;
        }

        #endregion

        #region BLE PC Setting

        /// <summary>
        /// Kills every process with this name. An exception on one process ends the loop, so any
        /// later processes are left running.
        /// </summary>
        public static void Kill_ble_java_script_process()
        {
            try
            {
                var processes = Process.GetProcessesByName("RobotoolsJavaScriptBle");
                foreach (var process in processes)
                {
                    process.Kill();
                }
            }
            catch (Exception e)
            {
                Catch_exception(e, "Kill BLE Process Failed");
            }
        }

        /// <summary>
        /// Sets the shared Ble_dongle_driver_install flag first. It starts a device-change watcher
        /// whose handler records success in settings, then runs the port setup through a hidden cmd
        /// shell. On an exception the saved flag is set to false.
        /// </summary>
        public static void Install_com0com_driver()
        {
            try
            {
                Ble_dongle_driver_install = true;
                //Event
                var watcher_thread = new Thread(
                    o =>
                    {
                        // The query matches any Win32_DeviceChangeEvent, so any device change
                        // while the watcher runs sets the flag, not only the new ports.
                        var watcher = new ManagementEventWatcher("Select * from Win32_DeviceChangeEvent");
                        //Start checking for the device change event.

                        watcher.EventArrived += Install_com0com_event;

                        watcher.Start();
                    });

                watcher_thread.Start();
                //Process
                var process = new Process();
                process.StartInfo.FileName = "cmd.exe";
                // The setup command below uses a full path, so it runs the same way whatever this
                // directory resolves to.
                process.StartInfo.WorkingDirectory = "C:\\\\RenbeLio\\\\Robotools\\\\Project\\\\Files\\\\Robotools Ble\\\\com0com";
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                // Asks the setup tool to install a virtual port pair named COM101 and COM102.
                process.StandardInput.WriteLine("\"C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\com0com\\setupc.exe\" --silent install PortName=COM101 PortName=COM102");
                process.StandardInput.Flush();
                // Closing standard input gives cmd end of input, so it exits after running the
                // command line.
                process.StandardInput.Close();
                // Close frees the Process handle without waiting for the shell or the installer to
                // finish.
                process.Close();
                watcher_thread.Abort();
            }
            catch (Exception e)
            {
                Set_Com0com_driver_install_flag(false);
                Catch_exception(e, "Install_com0com_driver");
            }

        }

        /// <summary>
        /// Same pattern as Install_com0com_driver: a device-change watcher sets the saved flag, and
        /// a hidden cmd shell runs the USB driver installer. On an exception the saved flag is set
        /// to false. This method does not set Ble_dongle_driver_install.
        /// </summary>
        public static void Install_ble_dongle_driver()
        {
            try
            {
                //Event
                var thread = new Thread(
                    o =>
                    {
                        var watcher = new ManagementEventWatcher("Select * from Win32_DeviceChangeEvent");
                        //Start checking for the device change event.

                        watcher.EventArrived += Install_ble_driver_event;

                        watcher.Start();
                    });

                thread.Start();
                //process
                var process = new Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                process.StandardInput.WriteLine("\"C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\USBDriver\\USBdriver.exe");
                process.StandardInput.Flush();
                process.StandardInput.Close();
                process.Close();
                thread.Abort();
            }
            catch (Exception e)
            {
                Set_ble_dongle_driver_flag(false);
                Catch_exception(e, "Install_ble_dongle_driver");
            }
        }

        /// <summary>
        /// Extracts only when the target directory already exists. Otherwise it returns false
        /// without extracting. Errors are passed to Catch_exception and also return false.
        /// </summary>
        public static bool Extract_ble_zip()
        {
            try
            {
                if (Directory.Exists("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\"))
                {
                    Extract_zip_file("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble.zip", "C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\");
                }
                else return false;
            }
            catch (Exception e)
            {
                Catch_exception(e, "Extract_ble_zip");
                return false;
            }
            return true;
        }

        #region Event Watchers

        /// <summary>
        /// Called by WMI on the watcher's thread for any device change. It marks the port driver as
        /// installed in saved settings.
        /// </summary>
        private static void Install_com0com_event(object sender, EventArrivedEventArgs e)
        {
            Set_Com0com_driver_install_flag(true);
        }

        /// <summary>
        /// Same as Install_com0com_event, but for the BLE dongle driver flag.
        /// </summary>
        private static void Install_ble_driver_event(object sender, EventArrivedEventArgs e)
        {
            Set_ble_dongle_driver_flag(true);
        }

        #endregion

        #region Settings

        /// <summary>
        /// Saves the flag to user settings so it is still there on the next start. Reload then
        /// reads the saved settings back.
        /// </summary>
        public static void Set_Com0com_driver_install_flag(bool enable)
        {
            Properties.Settings.Default.Com0com_driver_install = enable;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Reload(); //Cose i changed the app data
        }

        /// <summary>
        /// Saved the same way as the port driver flag in Set_Com0com_driver_install_flag.
        /// </summary>
        public static void Set_ble_dongle_driver_flag(bool enable)
        {
            Properties.Settings.Default.Ble_dongle_driver_install = enable;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Reload();  //Cose i changed the app data
        }

        #endregion

        #endregion
    }
}
