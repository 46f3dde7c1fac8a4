using Microsoft.Win32;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using static Server.GlobalVariables;
using static Server.ExcelAPI;
using static Server.Events.DebugFileAnalizeEvent;
using static Server.Manager;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Sets the robot date and time. if the date_time is null the current time will be sent to the robot
        /// </summary>
        /// <param name="date_time">if the date_time is null the current time will be sent to the robot. otherwise the time sent to the robot is what we get in date_time</param>
        public static void Set_robot_date_time(DateTime? date_time = null) 
        {
            Robot_api.Set_robot_date_time(date_time);
            if (Robot_info.Robot_type == RobotType.RC_robot)
            {
                Thread.Sleep(200);
                Robot_fake_button_press((byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop_cancel"));
            }
        }

        /// <summary>
        /// Sets the debug misc bitmap parameters according to the param_value input
        /// </summary>
        /// <param name="param_value">a bitmap that composed of all debug parameters. each bit is param id</param>
        public static void Set_robot_debug_misc_bitmap(uint param_value) 
        {
            Robot_api.Robot_set_debug_misc_bitmap(param_value); 
        }

        /// <summary>
        /// mange the debug parameters 
        /// </summary>
        /// <param name="start_debug">true will enable the robot debug and false will disable</param>
        /// <param name="add_debug_timestamp">relevant for some type of COM port. will determine if to add time stamp to the row</param>
        /// <param name="debug_selection_enable">if debug_selection_enable == true then the application will send new debug row to debug selection window</param>
        /// <param name="debug_graph_enable">if debug_graph_enable == true then the application will send new debug row to debug graph window</param>
        /// <param name="clear_all">clears the debug info table</param>
        public static void Set_debug_parameters(bool? start_debug = null, bool? add_debug_timestamp = null, bool? debug_selection_enable = null, bool? debug_graph_enable = null, bool clear_all = false)
        {
            if (start_debug != null)
                Robot_debug_enable((bool)start_debug,"Set_debug_parameters"); 
            if (Robot_api != null && add_debug_timestamp != null)
                Robot_api.Add_timestamp = (bool)add_debug_timestamp;
            if (Robot_api != null && debug_selection_enable != null)
                Robot_api.Debug_selection_enable = (bool)debug_selection_enable;
            if (Robot_api != null && debug_graph_enable != null)
                Robot_api.Debug_graph_enable = (bool)debug_graph_enable;
            if (clear_all)
            {
                var shown_debug_types = Debug_info_Table.FindAll(current_debug_type => current_debug_type.Robot_type == Robot_info.Robot_type && (current_debug_type.Debug_data.Where(x => x.Show_param ).Count() > 0 ));
                foreach (var debug_type in shown_debug_types)
                    foreach (var param in debug_type.Debug_data.FindAll(current_param => current_param.Show_param))
                    {
                        param.Show_param = false;
                    }
            }
        }

        /// <summary>
        /// filters the debug data to view only the debug that we want
        /// </summary>
        /// <param name="start_with"> filters the debug data to contain x in the first character</param>
        /// <param name="index">filter the row number of the debug data</param>
        /// <param name="is_enable">if true will enable the row to be filtered, otherwise will disable</param>
        /// <param name="clear_all">clears the filters </param>
        public static void Add_debug_raw_data_filter(string start_with = null, int? index = null, bool? is_enable = null, bool? clear_all = null)
        {
            if (start_with != null)
                Robot_api.Debug_Raw_data_filter = start_with;
            if (index != null)
                Robot_api.Debug_Raw_data_index_filter[(int)index] = (bool)is_enable;
            if (clear_all != null)
            {
                Robot_api.Debug_Raw_data_filter = string.Empty;
                Robot_api.Debug_Raw_data_index_filter = new List<bool>();
            }
        }

        /// <summary>
        /// Sets the robot gebug parameter visibility.
        /// </summary>
        /// <param name="debug_type">Type of the debug.</param>
        /// <param name="param_name">Name of the parameter.</param>
        /// <param name="is_enable">if set to <c>true</c> [is enable].</param>
        public static void Set_robot_gebug_parameter_visibility(int debug_type, string param_name, bool is_enable)
        {
            try
            {
                var debug = Debug_info_Table.FindAll(current_debug_type => current_debug_type.Robot_type == Robot_info.Robot_type && current_debug_type.Debug_id == debug_type);
                var debug_source = debug.Where(current_row => current_row.Debug_data.Find(current_param => current_param.Name == param_name) != null).ToList()[0];
                debug_source.Debug_data.Find(current_param => current_param.Name == param_name).Show_param = is_enable;
            }
            catch (Exception exception)
            {
                Catch_exception(exception, MethodInfo.GetCurrentMethod().Name, 1055);
            }
        }

        /// <summary>
        /// Gets the debug bitmap.
        /// </summary>
        /// <returns></returns>
        public static uint Get_debug_bitmap()
        {
            uint debug_bitmap = 0;
            Robot_api.Eeprom_params_received.Reset(); // before the request: a quick reply must not be cleared
            Get_robot_debug_misc_bitmap();
            if (Robot_api.Eeprom_params_received.WaitOne(LONG_TIME_FOR_ROBOT_RESPONSE))
            {
                debug_bitmap = (uint)RobotAPI.Requested_eeprom_param_value;
                Add_line_to_log_file(MethodInfo.GetCurrentMethod().Name, debug_bitmap.ToString());
                Publish(new EepromParameterResponseEvent((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"), (int)debug_bitmap, "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"));
            }
            else
                Add_line_to_log_file(MethodInfo.GetCurrentMethod().Name, "Debug Bitmap Not Found");

            return debug_bitmap;
        }

        /// <summary>
        /// Adding new debug info line to excel file. use this function only to that process and not to create a new excel
        /// </summary>
        /// <param name="debug_info">Information about the debug type.</param>
        public static void Add_new_debug_line_to_excel_file (DebugInfoType debug_info)
        {
            if (debug_info != null && Debug_selection_data_to_save != null) // a copy: RobotAPI refills the same table entry with each new row
                Debug_selection_data_to_save.Add(new DebugInfoType { Debug_name = debug_info.Debug_name, Debug_row_number = debug_info.Debug_row_number, Time_stamp = debug_info.Time_stamp,
                    Debug_data = debug_info.Debug_data.Select(param => new DebugInfoType.DebugParametersType { Name = param.Name, Value = param.Value, Show_param = param.Show_param }).ToList() });
            if (Enable_excel_file)
                Robot_background_thread_pause_event.Set();
        }

        /// <summary>
        /// Initialise the debug excel parameters. this function should be called once
        /// </summary>
        public static void Init_debug_excel_param()
        {
            try
            {
                if (Enable_excel_file)
                {
                    Release_excel_file();
                    Debug_excel = new ExcelAPI();
                    Sheets_name = new Dictionary<string, int>();
                    Debug_selection_data_to_save = new List<DebugInfoType>();
                    var sheet_index = Debug_excel.Create_excel_application("User Selection");
                    Sheets_name.Add("User Selection", sheet_index);
                    Debug_user_selection_table = new DataTable();
                    Debug_user_selection_table.Columns.Add("Time Stamp");
                    Excel_file_empty = true;
                }

                File.Delete(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt");
                File.Delete(Application_local_folder_path + "Temp\\unfiltered_" + Start_application_date_time + ".txt");                  
            }
            catch (Exception exception)
            {
                Catch_exception(exception, MethodInfo.GetCurrentMethod().Name, 1111);
            }
        }

        /// <summary>
        /// Imports the content from excel. 
        /// </summary>
        /// <param name="file_path">The file location and file name.</param>
        /// <param name="sheet_name">The name of the sheet of the excel file that you want to import.</param>
        public static void Import_from_excel(string file_path, string sheet_name)
        {
            try
            {
                var data_table = new DataTable();
                var excel = new ExcelAPI();
                excel.Create_excel_application("sheet1");
                data_table = excel.Get_sheet_data_to_data_table(file_path, sheet_name);
                excel.Release_excel();
                Publish(new LanguageTableEvent(data_table));
            }
            catch (Exception e)
            {
                Catch_exception(e, MethodInfo.GetCurrentMethod().Name, 1129);
            }
        }

        /// <summary>
        /// Exports the data table to excel. The table header will be as the first excel row 
        /// </summary>
        /// <param name="data_table">The data table to export to excel.</param>
        /// <param name="sheet_name">Name of the sheet.</param>
        /// <param name="file_path">The file path where the excel will be.</param>
        /// <param name="file_name">Name of the file.</param>
        /// <returns></returns>
        public static bool Export_to_excel(DataTable data_table, string sheet_name, string file_path, string file_name)
        {
            try
            {
                var excel = new ExcelAPI();
                excel.Create_excel_application(sheet_name);
                excel.Add_table(data_table, 1, sheet_name, bold_first_line: true);
                excel.Save_excel(file_path, file_name, true);
                excel.Release_excel();
            }
            catch (Exception e)
            {
                Catch_exception(e, MethodInfo.GetCurrentMethod().Name, 1147);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the debug file.
        /// </summary>
        /// <param name="file_path">The file path where the excel will be.</param>
        /// <param name="file_name">Name of the file.</param>
        /// <param name="override_file">if set to <c>true</c> [override file].</param>
        public static void Save_debug_file(string file_path, string file_name, bool override_file)
        {
            Set_debug_parameters(start_debug: false);
            var message = string.Empty;

            try
            {
                if (File.Exists(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt"))
                {
                    Move_File(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", file_path + "\\" + file_name + ".txt", false);
                    message = "Text File Saved";
                }
                else
                    message += "There is no text file to save.";
            }
            catch (Exception)
            {
                message = "Error, Text File Not Saved";
            }


            if (Enable_excel_file && !Excel_file_empty)
            {
                while (Debug_selection_data_to_save.Count() != 0)
                {
                    Robot_background_thread_pause_event.Set(); // the background thread pauses after every 10 rows; with debug off no new row wakes it
                    Publish(new UpdateProgressBarEvent(ProcesState.in_process, double.NaN, "Left Rows: " + Debug_selection_data_to_save.Count().ToString()));
                }

                Debug_excel.Add_table(Debug_user_selection_table, Sheets_name["User Selection"], "User Selection", bold_first_line: true);
                Debug_excel.Save_excel(Path.GetDirectoryName(file_path + "\\" + file_name), Path.GetFileName(file_path + "\\" + file_name), override_file);
                Debug_excel.Release_excel();
                message += Environment.NewLine + "Excel File Saved";
            }

            Publish(new UpdateProgressBarEvent(ProcesState.finish, double.NaN, message));
        }

        /// <summary>
        /// releases the debug excel file.
        /// </summary>
        public static void Release_excel_file()
        {
            if (Debug_excel != null)
            {
                Debug_excel.Release_excel();
                Excel_file_empty = true;
            }
        }

        /// <summary>
        /// Gets all robot debug parameters names in a list 
        /// </summary>
        /// <param name="debug_type">selected same debug type</param>
        /// <returns></returns>
        public static List<string> Get_robot_all_debug_parameters(int debug_type)
        {
            if (Debug_info_Table != null)
                return Debug_info_Table.FindAll(selected_debug => (selected_debug.Robot_type == Robot_info.Robot_type && selected_debug.Debug_id == debug_type)).SelectMany(debug_data => debug_data.Debug_data.Select(names => names.Name)).ToList();
            else
                return new List<string>();
        }

        /// <summary>
        /// Adds the debug row to text file. the data will be unfiltered. both files contain the same information except the weather the data is filtered or not  
        /// </summary>
        /// <param name="row_data">filtered row data</param>
        /// <param name="unfiltered_raw_data">unfiltered row data</param>
        public static void Add_debug_row_to_text_file(string row_data, string unfiltered_raw_data)
        {
            if (!File.Exists(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt"))
                File.AppendAllText(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", "Robot S/N " + Robot_info.Robot_serial_number + Environment.NewLine + "Date " + DateTime.Now.ToString("d/M/yyyy HH:mm:ss") + Environment.NewLine + Environment.NewLine);
            try
            {
                File.AppendAllText(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", row_data);
                File.AppendAllText(Application_local_folder_path + "Temp\\unfiltered_" + Start_application_date_time + ".txt", unfiltered_raw_data);
            }
            catch (Exception exception)
            {
                Catch_exception(exception, MethodInfo.GetCurrentMethod().Name, 1223);
            }
        }

        /// <summary>
        /// Adds the debug row to excel.
        /// </summary>
        /// <param name="debug_info_type">Type of the debug info.</param>
        public static void Add_debug_row_to_excel(DebugInfoType debug_info_type)
        {
            try
            {
                if (debug_info_type == null)
                    return;
                Excel_file_empty = false;
                var row_values = new List<string>();
                var sheet_name = debug_info_type.Debug_name + "_" + debug_info_type.Debug_row_number;

                if (!Sheets_name.ContainsKey(sheet_name))
                {
                    Sheets_name.Add(sheet_name, Debug_excel.Create_new_sheet(sheet_name));
                    row_values.Add("Time Stamp");
                    row_values.AddRange(debug_info_type.Debug_data.Select(param => param.Name));
                    Debug_excel.Add_row(Sheets_name[sheet_name], row_values, true);
                    row_values = new List<string>();
                }

                row_values.Add(debug_info_type.Time_stamp);

                foreach (var param in debug_info_type.Debug_data)
                {
                    row_values.Add((param.Value));
                    if (param.Show_param)
                    {
                        if ((Debug_user_selection_table.Rows.Count == 0) || !((string)Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1]["Time Stamp"] == debug_info_type.Time_stamp))
                        {
                            Debug_user_selection_table.Rows.Add();
                            Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1]["Time Stamp"] = debug_info_type.Time_stamp;
                        }

                        if (!Debug_user_selection_table.Columns.Contains(param.Name))
                            Debug_user_selection_table.Columns.Add(param.Name);
                        Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1][param.Name] = param.Value;
                    }
                }
                Debug_excel.Add_row(Sheets_name[sheet_name], row_values, true);
            }
            catch (Exception exception)
            {
                Catch_exception(exception, MethodInfo.GetCurrentMethod().Name, 1268);
                return;
            }
        }

        /// <summary>
        /// Sets the debug window view configuration - which windows will be visible.
        /// </summary>
        /// <param name="debug_show_params_window">true will show the params window</param>
        /// <param name="debug_show_raw_data_window">true will show the raw data window</param>
        /// <param name="debug_show_selection_window">true will show the selection window</param>
        /// <param name="debug_show_graph_window">true will show the graph window</param>
        public static void Set_debug_window_view_configuration(bool debug_show_params_window, bool debug_show_raw_data_window, bool debug_show_selection_window, bool debug_show_graph_window)
        {
            Debug_show_params_window = debug_show_params_window;
            Debug_show_raw_data_window = debug_show_raw_data_window;
            Debug_show_selection_window = debug_show_selection_window;
            Debug_show_graph_window = debug_show_graph_window;
            Server.Properties.Settings.Default.Debug_window_show_params = debug_show_params_window;
            Server.Properties.Settings.Default.Debug_window_show_raw_data = debug_show_raw_data_window;
            Server.Properties.Settings.Default.Debug_window_show_selection = debug_show_selection_window;
            Server.Properties.Settings.Default.Debug_window_show_graph = debug_show_graph_window;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
        }

        /// <summary>
        /// Enables the debug excel file creation and change the options for excel file. this will not create a new excel file
        /// </summary>
        /// <param name="enable">if set to <c>true</c> then excel file will be enable.</param>
        public static void Enable_debug_excel_file(bool enable)
        {
            if (Enable_excel_file == enable)
                return;
            Enable_excel_file = enable;
            Server.Properties.Settings.Default.Enable_excel_file = enable;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
            if (enable)
                Init_debug_excel_param();
            else
                Release_excel_file();
        }

        /// <summary>
        /// Enables the debug automatic start.
        /// </summary>
        /// <param name="enable">if set to <c>true</c>  the system will start debug automatically when the system start.</param>
        public static void Enable_debug_auto_start(bool enable)
        {
            if (Debug_auto_start_enable == enable)
                return;
            Debug_auto_start_enable = enable;
            Server.Properties.Settings.Default.debug_auto_start_enable = enable;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
            Publish(new DebugWindowConfigurationEvent(Debug_show_params_window, Debug_show_raw_data_window, Debug_show_selection_window, Debug_show_graph_window, Enable_excel_file, Debug_auto_start_enable, Robot_sleep_mode_enable));
        }

        /// <summary>
        /// Enables the robot sleep mode.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> the robot will use sleep mode to limit the robot idle time.</param>
        public static void Enable_robot_sleep_mode(bool enable)
        {
            if (Robot_sleep_mode_enable == enable)
                return;
            Robot_sleep_mode_enable = enable;
            Server.Properties.Settings.Default.Robot_sleep_mode_enable = enable;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
        }

        /// <summary>
        /// Serach_stop_operation - Serach for auto oper stop error in the file provides
        /// </summary>
        /// <param name="file_path">The file path.</param>
        /// <returns>string list with all the lines that contains auto oper stop</returns>
        public static List<string> Serach_stop_operation(string file_path)
        {
            var lines = File.ReadAllLines(file_path);
            var stop_lines = lines.Where(l => l.Contains("auto oper stop 1:")).ToList();
            var stop_indexes = lines.Select((s, i) => new { Str = s, Index = i }).Where(x => x.Str.Contains("auto oper stop 1:")).Select(x => x.Index).ToList();
            
            for (int i = 0; i < stop_lines.Count(); i++) // joining the timestamp with debug values
            {
                if (stop_lines[i].Contains("T"))
                    stop_lines[i] = (Path.GetFileName(file_path) + " " + stop_lines[i]);
                else
                    stop_lines[i] = (Path.GetFileName(file_path) + " " + stop_lines[i] + lines[stop_indexes[i] + 1]);
            }

            return stop_lines;
        }

        /// <summary>
        /// Load_debug_file - read SD card debug or standard debug and analaize the data
        /// </summary>
        /// <param name="robot_type">Type of the robot</param>
        /// <param name="file_path">The file path.</param>
        /// <param name="time_span">The time span for debug analize</param>
        public static void Load_debug_file(RobotType robot_type, string file_path = null, TimeSpan? time_span = null, int time_range = 5)
        {
            if (file_path == null)
            {
                var open_file_dialog = new OpenFileDialog();
                var desktop_path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                DirectoryInfo desktop_directory = new DirectoryInfo(desktop_path);

                if (desktop_directory.Exists)
                {
                    open_file_dialog.InitialDirectory = desktop_path;
                }
                open_file_dialog.Filter = "Log files (*.txt)|*.txt|SD files (*.sd)|*.sd|All files (*.*)|*.*";
                open_file_dialog.ShowDialog();
                if (open_file_dialog.FileName != null && open_file_dialog.FileName != string.Empty)
                    file_path = open_file_dialog.FileName;
            }
            if (file_path != null)
            {
                var debug_file_analize_event = new DebugFileAnalizeEvent();
                var standard_debug_file_data = new List<DebugFileDataType>();
                var debug_parameters = new List<DebugFileParamType>();
                var sd_card_date = new DateTime();

                var debug_names = from debug_type in Debug_info_Table
                                  where debug_type.Robot_type == robot_type
                                  select debug_type.Debug_string;
                var known_debug_names = debug_names.ToList();

                string pattern = "^\\s+$[\r\n]*";
                var text = File.ReadAllText(file_path);
                text = Regex.Replace(text, pattern, string.Empty, RegexOptions.Multiline);
                text = text.Replace("\r\r\n", "\r\n");
                var debug_lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).ToList();
                var fixed_debugs = debug_lines.FindAll(f => f.Split(new string[] { " T*" }, StringSplitOptions.None).Count() < 2);

                var unfixed_debugs = new List<string>();

                fixed_debugs.Insert(0, "Fixed Rows");
                unfixed_debugs.Add("Unfixed Rows");

                Fix_sd_card_debug(ref fixed_debugs, ref debug_lines, ref sd_card_date, ref unfixed_debugs);

                var standard_debugs = debug_lines.Where(debug => debug.StartsWith("100 ")).ToList();
                var probably_false_standard_debugs = debug_lines.Except(standard_debugs).ToList().Where(debug => debug != string.Empty && !known_debug_names.Any(header => debug != string.Empty && header == (debug.Contains(" T*") ? debug.Remove(debug.IndexOf(" T*")) : debug))).ToList();
                var freestyle_timestamps = probably_false_standard_debugs.Select(freestyle => DateTime.ParseExact(freestyle.Split(new string[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None)).ToList();

                if (sd_card_date != new DateTime()) //when SD card file, there is no date so this is for negative check to update timestamp
                {
                    if (time_span != new TimeSpan() && time_span != null)
                    {
                        for (int i = 0; i < freestyle_timestamps.Count; i++)
                        {
                            if (freestyle_timestamps[i].TimeOfDay.TotalMinutes < time_span.Value.TotalMinutes + time_range && freestyle_timestamps[i].TimeOfDay.TotalMinutes > time_span.Value.TotalMinutes - time_range)
                            {
                                freestyle_timestamps[i] = sd_card_date.Add(freestyle_timestamps[i].TimeOfDay);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < freestyle_timestamps.Count; i++)
                        {
                            freestyle_timestamps[i] = sd_card_date.Add(freestyle_timestamps[i].TimeOfDay);
                        }
                    }
                }

                var description_codes =
                                  from freestyle_line in probably_false_standard_debugs
                                  let description_code = freestyle_line.Split(new string[] { " T*" }, StringSplitOptions.None)[0]
                                  select ((description_code.Contains("auto oper stop:") && Stop_reasons != null && Stop_reasons.Find(stop => (stop.Robot_type == robot_type && stop.Stop_reason_id == int.Parse(description_code.Substring(15).Replace(" ", "")))) != null) ? ("auto oper stop: " + Stop_reasons.Find(stop => (stop.Robot_type == robot_type && stop.Stop_reason_id == int.Parse(description_code.Substring(15).Replace(" ", "")))).User_message) : description_code);

                var freestyle_debug_data = EnumerableEx.ZipAll(freestyle_timestamps, description_codes, (timestamp, description) => new DateTimeStringPair(timestamp, description)).ToList();

                if (time_span != null)
                    if (sd_card_date != new DateTime())
                        freestyle_debug_data.RemoveAll(x => x.DateTime.Date != sd_card_date);

                if (standard_debugs.Count > 0) //making sure that there are standard debugs
                {
                    var debug_types = standard_debugs.Select(types => types.Split(' ')[1]).Distinct().ToList();

                    foreach (var debug_type_id in debug_types)
                    {

                        if (!int.TryParse(debug_type_id, out var debug_id))
                            continue;

                        debug_parameters = new List<DebugFileParamType>();
                        var debug_file_data = new DebugFileDataType();
                        var debug_info_data = Debug_info_Table.FindAll((debug => (debug.Robot_type == robot_type) && (debug.Debug_id == debug_id)));


                        debug_file_data.Debug_name = (debug_info_data.Count > 0) ? debug_info_data[0].Debug_name : "New debug";

                        var previous_timestamp = new DateTime();
                        int current_day_debug_offset = 0;

                        foreach (string standard_debug in standard_debugs.FindAll(type => type.Split(' ')[1] == debug_type_id))
                        {
                            try
                            {
                                var debug_parts = standard_debug.Split(new string[] { " T*" }, StringSplitOptions.None).ToList();
                                if (debug_parts.Count < 2)
                                    continue;
                                if (debug_parts[0].EndsWith(" ")) debug_parts[0] = debug_parts[0].Remove(debug_parts[0].Length - 1);
                                var parameters = debug_parts[0].Split(' ').ToList();
                                DateTime.TryParseExact(debug_parts[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None, out DateTime parsedDateTime);
                                if (parsedDateTime < previous_timestamp)
                                    current_day_debug_offset++;

                                if (sd_card_date != new DateTime()) //when SD card file, there is no date so this is for negative check to update timestamp
                                    parsedDateTime = sd_card_date.Add(parsedDateTime.TimeOfDay);
                                previous_timestamp = parsedDateTime;
                                var param = new DebugFileParamType();
                                for (int i = 3; i < parameters.Count; i++)
                                {
                                    var param_value = new DebugFileParamvaluesType();
                                    param_value.Timestamp = parsedDateTime.AddDays(current_day_debug_offset);
                                    param_value.Value_string = parameters[i];
                                    double.TryParse(parameters[i], out param_value.Value);
                                    param = debug_parameters.Find(parameter => (parameter.Row_id == parameters[2]) && (parameter.Param_id == i));
                                    if (param == null)
                                    {
                                        param = new DebugFileParamType();
                                        var debug_info = debug_info_data.Find(name => name.Debug_row_number.ToString() == parameters[2]);
                                        param.Name = ((debug_info != null) && (debug_info.Debug_data.Count() > i - 3)) ? debug_info.Debug_data[i - 3].Name : "Param " + (i - 2).ToString();
                                        param.Row_id = parameters[2];
                                        param.Param_id = i;
                                        param.Values.Add(param_value);
                                        debug_parameters.Add(param);
                                    }
                                    else
                                    {
                                        param.Values.Add(param_value);
                                    }
                                }
                                debug_file_data.Debug_parameters = debug_parameters;
                            }
                            catch(Exception)
                            {
                                continue;
                            }
                        }

                        standard_debug_file_data.Add(debug_file_data);
                    }
                }

                debug_file_analize_event.Undefined_debug_file_data = freestyle_debug_data;
                debug_file_analize_event.Standard_debug_file_data = standard_debug_file_data;
                debug_file_analize_event.Fixed_debugs = fixed_debugs;
                debug_file_analize_event.Unfixed_debugs = unfixed_debugs;
                if (time_span == null)
                    time_span = TimeSpan.Zero;
                if (time_span != TimeSpan.Zero)
                    debug_file_analize_event.auto_stop_time_span = (TimeSpan)time_span;
                Publish(debug_file_analize_event);
            }
        }
    }
}
