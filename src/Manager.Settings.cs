/*
 * Keeps the static Manager's persisted user settings and per-project configuration in step with
 * its global fields, and builds the queue of remote files to download. At startup,
 * Check_for_user_setting_exist fills in defaults for missing settings, copies them into globals
 * and writes a text snapshot of every setting to the Logs folder. Get/Set_server_settings move a
 * ServerSettingsInfo object to and from the settings store. Set_project_type fills the server
 * lists, local folder path and download subfolders that Check_for_new_files_to_download and
 * Is_inside_local_folder later read. Remote_access switches the robot link between the serial port
 * and an HTTP client session.
 */
using Server.API;
using Server.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Server.GlobalVariables;
using Newtonsoft.Json;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Runs in two independent try blocks. The first gives each null or empty setting a
        /// default, saves it, and then copies the values into globals. If it fails,
        /// delete_user_config resets a corrupt store, the error is reported, and globals not yet
        /// assigned keep their earlier values. The second block runs either way and rewrites the
        /// settings snapshot file, ignoring any error.
        /// </summary>
        private static void Check_for_user_setting_exist()
        {
            // Receives the first saved port, which becomes the starting entry of
            // Search_robot_com_ports.
            string com_port = string.Empty;
            try
            {
                // A null or empty baud rate becomes "19200". Any non-empty stored value is kept as
                // it is, even if it is not numeric.
                if (string.IsNullOrEmpty(Server.Properties.Settings.Default.update_version_baud_rate))
                {
                    Server.Properties.Settings.Default.update_version_baud_rate = "19200";
                    Server.Properties.Settings.Default.Save();
                }

                // A null collection is replaced with an empty one first, so the Count check below
                // cannot dereference null.
                if (Server.Properties.Settings.Default.Last_used_com_ports == null)
                {
                    Server.Properties.Settings.Default.Last_used_com_ports = new System.Collections.Specialized.StringCollection();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                // An empty list gets exactly one entry. That is the first port the communication
                // device reports, or "COM1" when Robot_api is null or reports no ports. This
                // guarantees that index 0 exists on the next read.
                if (Server.Properties.Settings.Default.Last_used_com_ports.Count == 0)
                {
                    if (Robot_api != null && Robot_api.Communication_device.Get_ports_name().Count > 0)
                        Server.Properties.Settings.Default.Last_used_com_ports.Add(Robot_api.Communication_device.Get_ports_name()[0].ToString());
                    else
                        Server.Properties.Settings.Default.Last_used_com_ports.Add("COM1");

                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                // Only the first saved port seeds the search list. Any later entries stay in the
                // settings unused here.
                com_port = Server.Properties.Settings.Default.Last_used_com_ports[0];
                Search_robot_com_ports.Add(com_port);

                if (Server.Properties.Settings.Default.Dealer_logo_image_path == null)
                {
                    Server.Properties.Settings.Default.Dealer_logo_image_path = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                // These value-type settings are tested through the object indexer, because a typed
                // int or bool property can never compare to null.
                if (Server.Properties.Settings.Default["Remote_access_session_id"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_session_id = 0;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Remote_access_staion_name"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_staion_name = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Remote_access_robot_serial_number"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_robot_serial_number = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Enable_excel_file"] == null)
                {
                    Server.Properties.Settings.Default.Enable_excel_file = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["debug_auto_start_enable"] == null)
                {
                    Server.Properties.Settings.Default.debug_auto_start_enable = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Robot_sleep_mode_enable"] == null)
                {
                    Server.Properties.Settings.Default.Robot_sleep_mode_enable = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Debug_window_show_raw_data"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_raw_data = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Debug_window_show_selection"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_selection = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Debug_window_show_graph"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_graph = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Selected_language"] == null)
                {
                    // Settings store the language as an int. GetHashCode on an int-based enum
                    // returns its underlying value, and the cast further down turns it back into
                    // LanguagesType.
                    Server.Properties.Settings.Default.Selected_language = LanguagesType.English.GetHashCode();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Com0com_driver_install"] == null)
                {
                    Server.Properties.Settings.Default.Com0com_driver_install = false;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["Ble_dongle_driver_install"] == null)
                {
                    Server.Properties.Settings.Default.Ble_dongle_driver_install = false;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                if (Server.Properties.Settings.Default["User_connection_type"] == null)
                {
                    Server.Properties.Settings.Default.User_connection_type = ConnectionType.Serial_port.GetHashCode();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                // When the stored connection type equals Ble's integer value, the existing BLE
                // script process is stopped and the service batch file is run. The cast requires
                // the setting to hold an int.
                if ((int)Server.Properties.Settings.Default["User_connection_type"] == ConnectionType.Ble.GetHashCode())
                {
                    Kill_ble_java_script_process();
                    if (File.Exists("C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat"))
                    {
                        Process p = new Process();
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.WindowStyle = ProcessWindowStyle.Hidden;
                        psi.FileName = "C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat";
                        p.StartInfo = psi;
                        p.Start();
                        // Startup blocks here until the hidden batch process exits. A batch file
                        // that never ends stalls this method.
                        p.WaitForExit();
                    }
                }

                Selected_language = (LanguagesType)Server.Properties.Settings.Default.Selected_language;
                // With a debugger attached, Excel output is forced off whatever the stored value
                // is.
                Enable_excel_file = Get_debug_mode() ? false : Server.Properties.Settings.Default.Enable_excel_file;
                Debug_auto_start_enable = Server.Properties.Settings.Default.debug_auto_start_enable;
                Robot_sleep_mode_enable = Server.Properties.Settings.Default.Robot_sleep_mode_enable;
                Debug_show_params_window = Server.Properties.Settings.Default.Debug_window_show_params;
                Debug_show_raw_data_window = Server.Properties.Settings.Default.Debug_window_show_raw_data;
                Debug_show_selection_window = Server.Properties.Settings.Default.Debug_window_show_selection;
                Debug_show_graph_window = Server.Properties.Settings.Default.Debug_window_show_graph;
            }
            catch (Exception e)
            {
                // Any exception in the default-filling steps resets the user configuration. The
                // remaining globals are then skipped for this run.
                delete_user_config();
                Catch_exception(e, "Check_for_user_setting_exist", 4460, "");
            }
            try
            {
                string user_settings_text = string.Empty;
                // Walks every defined setting. Collection values print as the name on one line,
                // then the items joined with no separator, then a newline. For example, ports
                // {"COM3","COM4"} give "Last_used_com_ports:" followed by "COM3COM4". Every other
                // setting prints as "Name: value".
                foreach (SettingsProperty setting in Server.Properties.Settings.Default.Properties)
                {
                    ICollection setting_as_collection = Server.Properties.Settings.Default[setting.Name] as ICollection;
                    if (setting_as_collection != null)
                    {
                        user_settings_text += setting.Name + ":";
                        user_settings_text += Environment.NewLine;
                        foreach (var item in setting_as_collection)
                        {
                            user_settings_text += item.ToString();
                        }
                        user_settings_text += Environment.NewLine;
                    }
                    else
                    {
                        user_settings_text += setting.Name + ": " + Server.Properties.Settings.Default[setting.Name];
                        user_settings_text += Environment.NewLine;
                    }

                }
                // Only null is replaced. An empty path, as left by Set_project_type for an
                // unlisted project type, stays empty and makes the log path relative to the
                // working directory.
                if (Application_local_folder_path == null)
                    Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";
                // Deleting before appending leaves just the current snapshot in the file rather
                // than a growing history. A missing Logs folder throws, and the empty catch
                // swallows it.
                File.Delete(Application_local_folder_path + @"Logs\User Settings.txt");
                // The header reads hour.minute.second.ten-thousandths, then the day of the month.
                // For example, 14:05:09.1234 on the 7th gives "14.05.09.1234 - 07".
                File.AppendAllText(Application_local_folder_path + @"Logs\User Settings.txt", DateTime.Now.ToString("HH.mm.ss.ffff - dd") + Environment.NewLine + user_settings_text);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reads the stored settings into a new ServerSettingsInfo. The port collection is copied
        /// through an array sized to its Count, so the returned list is separate from the
        /// StringCollection. On any error the store is reset and an object from the default
        /// constructor is returned instead.
        /// </summary>
        private static ServerSettingsInfo Get_server_settings_info()
        {
            try
            {
                ServerSettingsInfo new_settings = new ServerSettingsInfo();
                string[] str_list = new string[Server.Properties.Settings.Default.Last_used_com_ports.Count];
                new_settings.update_version_baud_rate = Server.Properties.Settings.Default.update_version_baud_rate;
                Server.Properties.Settings.Default.Last_used_com_ports.CopyTo(str_list, 0);
                new_settings.Last_used_com_ports = str_list.ToList();
                new_settings.distance_format_feet = Server.Properties.Settings.Default.distance_format_feet;
                new_settings.time_format_twelve_hours = Server.Properties.Settings.Default.time_format_twelve_hours;
                new_settings.Dealer_logo_image_path = Server.Properties.Settings.Default.Dealer_logo_image_path;
                return new_settings;
            }
            catch (Exception)
            {
                delete_user_config();
                return new ServerSettingsInfo();
            }
        }

        /// <summary>
        /// Returns the cached object last assigned to Server_settings. It does not reread the
        /// settings store.
        /// </summary>
        public static ServerSettingsInfo Get_server_settings()
        {
            return Server_settings;
        }

        /// <summary>
        /// Writes every field back to the store and replaces the port collection with a fresh
        /// StringCollection. Last_used_com_ports must not be null, because ToArray is called on it.
        /// Reload after Save makes the in-memory values reflect the saved file.
        /// </summary>
        private static void Set_server_settings_info(ServerSettingsInfo new_settings)
        {
            Server.Properties.Settings.Default.update_version_baud_rate = new_settings.update_version_baud_rate;
            System.Collections.Specialized.StringCollection list = new System.Collections.Specialized.StringCollection();
            list.AddRange(new_settings.Last_used_com_ports.ToArray());
            Server.Properties.Settings.Default.Last_used_com_ports = list;
            Server.Properties.Settings.Default.distance_format_feet = new_settings.distance_format_feet;
            Server.Properties.Settings.Default.time_format_twelve_hours = new_settings.time_format_twelve_hours;
            Server.Properties.Settings.Default.Dealer_logo_image_path = new_settings.Dealer_logo_image_path;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Reload();
        }

        /// <summary>
        /// The cache is updated before the store is written. If persisting throws,
        /// Get_server_settings already returns the new values.
        /// </summary>
        public static void Set_server_settings(ServerSettingsInfo new_settings)
        {
            Server_settings = new_settings;
            Set_server_settings_info(Server_settings);
        }

        /// <summary>
        /// Does nothing while Network_connection is false. Otherwise it rebuilds
        /// Remote_server_files_to_download, which maps HTTP source URLs to local target paths. File
        /// listings come over FTP, but the dictionary keys are built from Http_server_folder_path,
        /// so whatever performs the downloads fetches over HTTP. The first pass covers the
        /// top-level listing and the second covers each folder in
        /// Folders_to_download_from_remote_server.
        /// </summary>
        private static void Check_for_new_files_to_download(ProjectType project_type)
        {
            if (Network_connection)
            {
                FtpAPI ftp_api = new FtpAPI("<user>", "<password>");
                // A new dictionary is created on every call, so earlier entries are dropped.
                // Because it is assigned before the try, a failure partway through leaves only the
                // entries added before the error.
                Remote_server_files_to_download = new Dictionary<string, string>();
                List<FtpFileInfoType> files_list = new List<FtpFileInfoType>();
                try
                {
                    files_list = ftp_api.Get_info_files(Ftp_server_folder_path);
                    foreach (var file in files_list)
                    {
                        // Both the slash-trimmed form and the backslash form of the remote path
                        // must resolve inside the local folder. Otherwise the entry is skipped and
                        // nothing is deleted or queued for it.
                        if (!Is_inside_local_folder(Application_local_folder_path + file.Path.Trim('/')) ||
                            !Is_inside_local_folder(Application_local_folder_path + file.Path.Replace('/', '\\')))
                        {
                            continue;
                        }
                        FileInfo local_file = new FileInfo(Application_local_folder_path + file.Path.Trim('/'));
                        // A file named web.config is never replaced or queued, whatever its date
                        // or size.
                        if (local_file.Name == "web.config")
                        {
                            continue;
                        }

                        // A file missing locally is queued with no date or size comparison.
                        if (!File.Exists(Application_local_folder_path + file.Path.Replace('/', '\\')))
                        {
                            Remote_server_files_to_download.Add(Http_server_folder_path + file.Path, Application_local_folder_path + file.Path.Replace('/', '\\'));
                        }
                        else if (local_file.LastWriteTime < file.Date_time || local_file.Length != file.Size)
                        {
                            // A local copy that is older than the remote one or differs in size is
                            // deleted at once, before the download happens. For example, remote
                            // Size 2048 against a local Length of 2000 deletes the file and queues
                            // it.
                            local_file.Delete();
                            Remote_server_files_to_download.Add(Http_server_folder_path + file.Path, Application_local_folder_path + file.Path.Replace('/', '\\'));
                            // Replacing the database template zip also empties the whole Local DB
                            // folder.
                            if (file.Path == "Local DB Tamplate.zip")
                            {
                                Delete_all_files(Application_local_folder_path + @"Local DB\");
                            }
                        }
                        else if (file.Path == "Robotools Ble.zip" && Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\"))
                        {
                            // The BLE zip matches in date and size, but its extracted folder is
                            // checked too. All file lengths under it are summed recursively, and
                            // any total other than the fixed byte count queues the zip again.
                            var size = new DirectoryInfo(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\").GetFiles("*", SearchOption.AllDirectories).Sum(t => t.Length);
                            if (size != 54076756)
                                Remote_server_files_to_download.Add(Http_server_folder_path + file.Path, Application_local_folder_path + file.Path.Replace('/', '\\'));
                        }
                    }

                    // Subfolder paths are relative to the subfolder, so each local path becomes
                    // base + subfolder + "\" + file path. Unlike the first pass, stale local files
                    // here are not deleted before queuing. Dictionary.Add throws on a URL already
                    // present, which lands in the catch below.
                    foreach (var sub_folder in Folders_to_download_from_remote_server)
                    {
                        files_list = ftp_api.Get_all_files(Ftp_server_folder_path + sub_folder + "/");
                        foreach (var file in files_list)
                        {
                            if (!Is_inside_local_folder(Application_local_folder_path + sub_folder + "\\" + file.Path.Trim('/')) ||
                                !Is_inside_local_folder(Application_local_folder_path + sub_folder + "\\" + file.Path.Replace('/', '\\')))
                            {
                                continue;
                            }
                            FileInfo local_file = new FileInfo(Application_local_folder_path + sub_folder + "\\" + file.Path.Trim('/'));
                            if ((!File.Exists(Application_local_folder_path + sub_folder + "\\" + file.Path.Trim('/'))) ||
                                ((local_file.LastWriteTime < file.Date_time) || (local_file.Length != file.Size)))
                            {
                                Remote_server_files_to_download.Add(Http_server_folder_path + sub_folder + "/" + file.Path, Application_local_folder_path + sub_folder + "\\" + file.Path.Replace('/', '\\'));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any listing or queuing error marks the network offline and publishes the
                    // failure message with the current tables and offline flag.
                    Network_connection = false;
                    Publish(new ServerPropertiesEvent(
                        Tests_type_table, Software_version_table, "FTP connection failed", Network_connection, Work_offline));
                }
                // Signalled after success or failure alike, so the robot background thread waiting
                // on this event is not left paused. This happens only when Network_connection was
                // true on entry.
                Robot_background_thread_pause_event.Set();
            }
        }

        /// <summary>
        /// Returns true when local_path resolves to a location under the application folder,
        /// comparing case-insensitively. A null or empty base folder means the current directory.
        /// Paths such as base + "..\x.txt" resolve above the base and return false.
        /// </summary>
        private static bool Is_inside_local_folder(string local_path)
        {
            // '\' is no separator under Mono on Linux: both paths are compared with '/', which either platform reads.
            string base_path = Path.GetFullPath((string.IsNullOrEmpty(Application_local_folder_path) ? "." : Application_local_folder_path).Replace('\\', '/'));
            // The trailing separator stops a sibling folder sharing the same prefix from passing.
            // For example, base "C:\Files\" rejects "C:\Files2\a.txt", which a bare "C:\Files"
            // prefix would accept.
            if (!base_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                base_path += Path.DirectorySeparatorChar;
            return Path.GetFullPath(local_path.Replace('\\', '/')).StartsWith(base_path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Debug mode here means a debugger is attached at run time, not the build configuration.
        /// </summary>
        public static bool Get_debug_mode() 
        {
            return Debugger.IsAttached;
        }   

        /// <summary>
        /// Forces the user configuration to load by opening it and reading one setting. If the file
        /// is malformed, the ConfigurationErrorsException names the bad file, which is deleted
        /// before the settings are reset to their defaults. Exceptions of other types are not
        /// caught here.
        /// </summary>
        public static void delete_user_config()
        {
            try
            {
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                // The discarded read is there only to make the settings class load the file and
                // throw if it is corrupt.
                _ = Server.Properties.Settings.Default.update_version_baud_rate;
            }
            catch (ConfigurationErrorsException ex)
            {
                File.Delete(ex.Filename);
                Thread.Sleep(100);
                Server.Properties.Settings.Default.Reset();
            }
        }
        /// <summary>
        /// Clears every per-project list and path, then refills them for the given project type. An
        /// unlisted project type leaves all lists empty and the local path empty. Each DbTablesType
        /// pairs a database name, a table name and the delegate that loads its rows.
        /// </summary>
        public static void Set_project_type(ProjectType project_type)
        {
            Project_type = project_type;
            Db_tables = new List<DbTablesType>();
            Http_server_dns_list = new List<HttpParamType>();
            Ftp_server_dns_list = new List<FtpParamType>();
            Sql_server_dns_list = new List<SqlParamType>();
            // Holds six empty strings until a case below assigns the local database entry.
            Local_sql_server_path = new SqlParamType("", "", "", "", "", "");
            Folders_to_download_from_remote_server = new List<string>();
            Application_local_folder_path = string.Empty;
            switch (project_type)
            {
                case ProjectType.Robotools:
                    // The three HTTP entries, and the FTP and SQL entries that follow, are listed
                    // main first and then two backups.
                    Http_server_dns_list.Add(new HttpParamType("http://files-main.example/rt/Files/", "Remote server HTTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Http_server_dns_list.Add(new HttpParamType("http://files-backup1.example/rt/Files/", "Remote server HTTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Http_server_dns_list.Add(new HttpParamType("http://files-backup2.example/rt/Files/", "Remote server HTTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Ftp_server_dns_list.Add(new FtpParamType("ftp://files-main.example:2120/Files/", "Remote server FTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Ftp_server_dns_list.Add(new FtpParamType("ftp://files-backup1.example:2120/Files/", "Remote server FTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Ftp_server_dns_list.Add(new FtpParamType("ftp://files-backup2.example:2120/Files/", "Remote server FTP connection test success." + Environment.NewLine, "<user>", "<password>"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-main.example", "SQL server connection test success." + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup1.example", "SQL server connection test success." + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup2.example", "SQL server connection test success." + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Local_sql_server_path = new SqlParamType(@"C:\RenbeLio\Robotools\Project\Files\Local DB", "", "<user>", "<password>", "", "SW_ROBOTOOLS");
                    Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";
                    // These subfolders are the ones the second pass of
                    // Check_for_new_files_to_download mirrors. Only this case fills them.
                    Folders_to_download_from_remote_server.Add("Test Images");
                    Folders_to_download_from_remote_server.Add("Software Versions");
                    Folders_to_download_from_remote_server.Add("Buttons Icon");
                    Db_tables.Add(new DbTablesType("SW_PRODUCT_LINE", "Model", Insert_model_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions]", Insert_software_versions_table_to_list));
                    // Only this table passes an extra list, naming three columns.
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Debug Parameters]", Insert_debug_info_table_to_list, new List<string>() { "Debug Type", "Row Prefix", "Debug Row Number" }));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Test Types]", Insert_tests_type_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Test Commands]", Insert_test_commands_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Test Results]", Insert_test_results_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Bit Messages]", Insert_bit_messages_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Test Input Param]", Insert_bit_input_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Output Param Name]", Insert_bit_output_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Tests Error Messages]", Insert_bit_error_messages_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Robot Messages]", Insert_robot_user_messages_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Mail Configuration]", Get_mail_configurations));
                    Db_tables.Add(new DbTablesType("SW_DATA_GENERAL", "[Edge End Reasons]", Insert_robot_edge_end_reasons_table_to_list));
                    break;
                // Fills only SQL entries, the local database and tables. With no HTTP, FTP or
                // download folder entries, the subfolder pass of the download check has nothing to
                // iterate.
                case ProjectType.Robotest:
                    Sql_server_dns_list.Add(new SqlParamType("sql-main.example", "SQL connection error" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTESTS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup1.example", "SQL Connection Forword to Backup Line 1" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup2.example", "SQL Connection Forword to Backup Line 2" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Local_sql_server_path = new SqlParamType(@"C:\RenbeLio\Robotests\Project\Files\Local DB", "", "<user>", "<password>", "", "SW_ROBOTESTS");
                    Application_local_folder_path = @"C:\RenbeLio\Robotests\Project\Files\";
                    Db_tables.Add(new DbTablesType("SW_ROBOTESTS", "[Test Types]", Insert_tests_type_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTESTS", "[Test Devices]", Insert_test_devices_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTESTS", "[Test Commands]", Insert_test_commands_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTESTS", "[Test Results]", Insert_test_results_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions]", Insert_software_versions_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Test Input Param]", Insert_bit_input_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Output Param Name]", Insert_bit_output_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Tests Error Messages]", Insert_bit_error_messages_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Bit Messages]", Insert_bit_messages_table_to_list));
                    break;
                // Like the previous case, it sets no HTTP, FTP or download folders. The local path
                // is assigned after the tables, which has the same effect as assigning it first.
                case ProjectType.Devtools:
                    Sql_server_dns_list.Add(new SqlParamType("sql-main.example", "SQL connection error" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTESTS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup1.example", "SQL Connection Forword to Backup Line 1" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new SqlParamType("sql-backup2.example", "SQL Connection Forword to Backup Line 2" + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Local_sql_server_path = new SqlParamType(@"C:\RenbeLio\RndTools\Project\Files\Local DB", "", "<user>", "<password>", "", "SW_RNDTOOLS");
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions]", Insert_software_versions_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Test Input Param]", Insert_bit_input_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Output Param Name]", Insert_bit_output_param_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOT_BIT_TESTS", "[Tests Error Messages]", Insert_bit_error_messages_table_to_list));
                    Db_tables.Add(new DbTablesType("SW_ROBOTOOLS", "[Robotools Translate Users]", Get_robotools_translate_users));
                    Application_local_folder_path = @"C:\RenbeLio\RndTools\Project\Files\";
                    break;
            }
        }
        /// <summary>
        /// An async void method, so callers cannot await it or catch its exceptions. Starting a
        /// session suspends robot search, keep-alive and the sleep counter, swaps the link to an
        /// HTTP client and tries to open it. On success the serial, station and new session id are
        /// saved and a success event is published. On failure the link reverts to the serial port
        /// and a failure event is published. Stopping closes the link, restores serial mode and
        /// clears the robot type.
        /// </summary>
        public static async void Remote_access(bool start_connection, string robot_serial, string station_name) 
        {
            if (start_connection)
            {
                // Only empty strings are rejected. A null serial or station name passes this
                // check.
                if (robot_serial == string.Empty || station_name == string.Empty)
                {
                    Show_user_message("Remote Access", "Please enter a vaild robot serial and station name");
                    return;
                }
                // Search stays off across both awaits and is turned back on only once the switch
                // has succeeded or been reverted.
                Search_robot_enable = false;
                Robot_enable_keep_alive(false);
                Robot_reset_sleep_counter(false);
                if (Robot_api.Communication_device.Is_open())
                    Robot_api.Communication_device.Close("Remote_access");
                Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Http_client;
                Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type);
                // Waits a fixed time after changing the connection type before reading or opening
                // the new device.
                await Task.Delay(LONG_TIME_FOR_ROBOT_RESPONSE);
                // The session id saved by the last successful connection is passed on. It is 0
                // when none has been stored.
                int session_id = Server.Properties.Settings.Default.Remote_access_session_id;
                // The cast requires Set_Connection_Type to have installed an HttpClientDevice.
                // Otherwise it throws an InvalidCastException.
                Add_line_to_log_file("Remote Access", "Robot Serial: " + robot_serial + ", station: " + station_name + ", session ID: " + session_id + ", server type: " + ((HttpClientDevice)Robot_api.Communication_device).Get_http_server_type().ToString());
                Robot_api.Communication_device.Update_port_parameters(robot_serial, station_name, session_id, true);
                if (Robot_api.Communication_device.Open(5, true))
                {
                    Server.Properties.Settings.Default.Remote_access_robot_serial_number = robot_serial;
                    // Stores the id the device reports after opening, so the next start passes it
                    // back through Update_port_parameters.
                    Server.Properties.Settings.Default.Remote_access_session_id = ((HttpClientDevice)Robot_api.Communication_device).Get_Session_id();
                    Server.Properties.Settings.Default.Remote_access_staion_name = station_name;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Reload();
                    Publish(new RemoteAccessEvent(true, station_name, Server.Properties.Settings.Default.Remote_access_session_id, robot_serial));
                    await Task.Delay(SHORT_TIME_FOR_ROBOT_RESPONSE);
                }
                else
                {
                    Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Serial_port;
                    Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type);
                    Robot_enable_keep_alive(true);
                    Robot_reset_sleep_counter(true);
                    // The failure event carries the session id already stored, because nothing was
                    // saved on this path.
                    Publish(new RemoteAccessEvent(false, station_name, Server.Properties.Settings.Default.Remote_access_session_id, robot_serial));
                }
                Search_robot_enable = true;
            }
            else
            {
                // The stop path closes the device without first checking whether it is open.
                Robot_api.Communication_device.Close("Remote_access"); 
                Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Serial_port;
                Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type);
                Robot_enable_keep_alive(true);
                Robot_reset_sleep_counter(true);
                // Clearing the robot type makes the next search treat the robot as unidentified.
                Set_robot_type(RobotType.None);
                Search_robot_enable = true;
            }
        }
        /// <summary>
        /// Each -1 default is forwarded unchanged, and the device decides how to treat it. The cast
        /// requires the robot link to be an HttpClientDevice.
        /// </summary>
        public static void Set_incoming_timer_interval(int http_server_type = -1, int robot_get_configuration_wait_time = -1, int pull_data_interval = -1) 
        {
            ((HttpClientDevice)Robot_api.Communication_device).Set_client_setting(http_server_type, robot_get_configuration_wait_time, pull_data_interval);
        }
        /// <summary>
        /// Returns true only when configurations contains Robot_info.Robot_configuration. A null or
        /// empty list returns false. For example, [3, 7] against configuration 7 gives true. The
        /// loop keeps scanning after a match, which does not change the result.
        /// </summary>
        public static bool Check_robot_validation(List<int> configurations = null, int? software_version = null, int? software_test_version = null, int? api_version = null)
        {
            var configuration_matches = false;
            if (configurations != null)
            {
                foreach (var configuration in configurations)
                {
                    if (configuration == Robot_info.Robot_configuration)
                        configuration_matches = true;
                }
            }
            return configuration_matches;
        }
        /// <summary>
        /// Publishes whatever event Get_Software_Update_Event builds for the given selection. A
        /// null selection is passed through unchanged.
        /// </summary>
        public static void Check_for_software_update(string selected_esb = null)
        {
            Publish(Get_Software_Update_Event(selected_esb));
        }
    }
}
