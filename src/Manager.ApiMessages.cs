/*
 * Finds enum types nested in the device API classes by name through reflection, and builds the
 * shared Api_messages from every concrete DeviceTypeAPI subclass. It also probes SQL Server, local
 * Access, FTP and HTTP links, and downloads files with a size check and bounded retries. It
 * uploads BIT results, burns robot firmware through external programmers, and turns SQL DataTables
 * into the global lists. The methods share Robot_api, Robot_info, Database_api and the
 * GlobalVariables tables. Sql_server_get_tables hands each configured table to its save function,
 * and the Insert_..._to_list loaders each replace one global list from such a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Server.Events;
using Server.API;
using System.Net;
using System.Configuration;
using System.Reflection;
using static Server.GlobalVariables;
using SW_Version_Programmer;
using System.Management;
using System.IO.Ports;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Returns the numeric value of the member named value in the enum robot_type+"+"+type, or
        /// -1 when no member matches. "+" is the CLR separator for nested types, so "Server.RkAPI"
        /// and "X" look up "Server.RkAPI+X". An unknown type, where Type.GetType gives null, or an
        /// enum whose underlying type is not int, fails inside the try and also ends in -1.
        /// </summary>
        public static int Get_index_of_enum_value(string type, string value, string robot_type = "")
        {
            try
            {
                // An empty robot_type means the API of the current Robot_api. Its runtime type's
                // full name is the outer class name.
                if (robot_type == "")
                    robot_type = Robot_api.GetType().ToString();
                Type enum_type = Type.GetType(robot_type + "+" + type);
                foreach (object e in Enum.GetValues(enum_type))
                {
                    if (e.ToString() == value)
                        return (int)e;
                }
            }
            catch (Exception ex)
            {
                // The original exception is replaced by one that carries the type and value asked
                // for, so the log shows which lookup failed.
                Catch_exception(new Exception("invalid enum index: " + type + "," + value), "Get_index_of_enum_value");
            }
            return -1;
        }

        /// <summary>
        /// Gives the member names of an enum nested in the current Robot_api class. Enum.GetValues
        /// orders them by value, not by declaration. There is no try here, so an unknown enum name
        /// throws to the caller.
        /// </summary>
        public static List<string> Get_enum_as_list(string enum_type, bool get_last_connected_robot = false)
        {
            // With no connected robot the list is empty, unless get_last_connected_robot asks to
            // read the API object that Robot_api still holds.
            if (!Robot_info.Is_connected && !get_last_connected_robot)
                return new List<string>();
            else
            {
                Type type = Type.GetType(Robot_api.GetType().ToString() + "+" + enum_type);
                List<string> enum_names = new List<string>();
                foreach (object e in Enum.GetValues(type))
                {
                    enum_names.Add(e.ToString());
                }
                return enum_names;
            }
        }

        /// <summary>
        /// Resolves the API class from the device and robot type instead of from Robot_api, so it
        /// works with no connection. An unknown device, robot type or enum name gives an empty
        /// dictionary, not an exception.
        /// </summary>
        public static Dictionary<int, string> Get_enum_as_dictionary(DeviceType device_type, RobotType robot_type, string enum_name)
        {
            Dictionary<int, string> enum_values = new Dictionary<int, string>();
            string api_name = Get_api_name_of_device(device_type, robot_type);
            if (api_name == string.Empty)
                return enum_values;
            Type type = Type.GetType(api_name + "+" + enum_name);
            if (type == null)
                return enum_values;
            foreach (object e in Enum.GetValues(type))
            {
                // For an int-backed enum GetHashCode is the member's value, so keys are the
                // numeric values. Two members sharing one value make Add throw on the duplicate
                // key.
                enum_values.Add(e.GetHashCode(), e.ToString());
            }
            return enum_values;
        }

        /// <summary>
        /// Returns the largest member value, not the member count. Values 0, 1, 2 and 4 give 4,
        /// although there are four members. An enum with no members makes Max throw.
        /// </summary>
        public static int Get_max_value_of_enum(string type)
        {
            Type enum_type = Type.GetType(Robot_api.GetType().ToString() + "+" + type);
            return Enum.GetValues(enum_type).Cast<int>().Max();
        }

        /// <summary>
        /// Maps a device (and, for robots, its robot type) to the namespace-qualified API class
        /// name used with Type.GetType. The robot type is ignored for every device but Robot.
        /// Battery_simulator, Open_wheel and RobotType.None give an empty string.
        /// </summary>
        public static string Get_api_name_of_device(DeviceType device_type, RobotType robot_type)
        {
            switch (device_type)
            {
                case DeviceType.Robot:
                    switch (robot_type)
                    {
                        case RobotType.RS_robot:
                            return "Server.RsAPI";
                        case RobotType.RC_robot:
                            return "Server.RcAPI";
                        case RobotType.RX_robot:
                            return "Server.RxAPI";
                        case RobotType.RK_robot:
                            return "Server.RkAPI";
                        default:
                            return "";

                    }
                case DeviceType.Mulitimeter:
                    return "Server.MultimeterAPI";
                case DeviceType.Ate:
                    return "Server.AteAPI";
                case DeviceType.Docking_station:
                    return "Server.DockingStationAPI";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Every concrete subclass of DeviceTypeAPI in its assembly is created with the arguments
        /// (ConnectionType.Serial_port, null). A subclass with no constructor that takes them makes
        /// CreateInstance throw.
        /// </summary>
        public static TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> Get_api_messges()
        {
            var apiTypes = typeof(DeviceTypeAPI).Assembly.GetTypes()
                .Where(t =>
                    t.IsSubclassOf(typeof(DeviceTypeAPI)) // does it inherit DeviceTypeAPI
                    && !t.IsAbstract);                      //is it abstract class

            //instantiate all decandents of DeviceTypeAPI
            var apiInstances = apiTypes.Select(t => (DeviceTypeAPI)Activator.CreateInstance(t, new object[] { ConnectionType.Serial_port, null }));

            // Select is lazy, so each instance is built as this loop reaches it. Its messages are
            // added to the shared Api_messages under its device and robot type, and the method
            // does not clear the dictionary first.
            foreach (DeviceTypeAPI deviceTypeAPI in apiInstances)
            {
                Api_messages.Add(deviceTypeAPI.Device_type, deviceTypeAPI.Robot_type, deviceTypeAPI.Build_api_messages());
            }

            return Api_messages;
        }

        /// <summary>
        /// find string by id in robot_edge_end_reasons list
        /// </summary>
        /// <param name="id">the id of the reason</param>
        /// <returns>Edge_end_reason string</returns>
        public static string Get_Robot_edge_end_reasons(int id)
        {
            //get the Robot_EdgeEndReasonType that has the param id
            var item = Robot_edge_end_reasons.Find(reason => reason.Id == id);
            // Find returns the first reason with the id, so a duplicate id hides the later rows.
            // An unknown id gives an empty string.
            return item != null ? item.Edge_end_reason : string.Empty;
        }

        private static async Task File_download_http(string remote_server_http_path, string local_path)
        {
            await HttpAPI.File_download(remote_server_http_path, local_path,"FTP_USER", "FTP_PASSWORD");
        }
        private static async Task<int> File_size_http(string remote_server_http_path)
        {
           return await HttpAPI.File_size(remote_server_http_path);
        }

        /// <summary>
        /// Sets the shared software_version_local_full_path to the Software Versions folder plus
        /// the file name of the robot's update path. Only when no such file exists does it
        /// download, which leaves an existing local file in use without a size check.
        /// </summary>
        private static void Download_software_verion()
        {
            string software_version_name = Path.GetFileName(Robot_info.Software_update_version_path);
            software_version_local_full_path = Application_local_folder_path + "Software Versions" + @"\" + software_version_name;
            int try_number = 0, source_size = 0, local_size = 0;
            if (!File.Exists(software_version_local_full_path))
            {
                FtpAPI ftpAPI = new FtpAPI("SOFTWARE_FTP_USER", "SOFTWARE_FTP_PASSWORD");
                source_size = ftpAPI.File_size(Robot_info.Software_update_version_path);
                // A reported size of 0 shows the server error text on the progress bar, yet the
                // download loop below still runs.
                if (source_size == 0)
                    Publish(new UpdateProgressBarEvent(ProcesState.file_download, 0, "Can't find the file in the server, Please check your FTP connection and the robot serial number"));
                else
                    Publish(new UpdateProgressBarEvent(ProcesState.file_download, 0, "Download burning file"));
                // Downloads again until the local length equals the reported size, for at most 3
                // attempts. If the sizes never match, try_number reaches 1, 2, 3 and the loop ends
                // with the last download in place.
                do
                {
                    ftpAPI.File_download(Robot_info.Software_update_version_path, software_version_local_full_path, true, source_size);
                    local_size = (int)new FileInfo(software_version_local_full_path).Length;
                    try_number++;
                } while (local_size != source_size && try_number != 3);
            }
        }


        /// <summary>
        /// Tries a SQL Server connection with the given credentials and returns whether it opened.
        /// Any exception counts as false and is not logged.
        /// </summary>
        private static bool Check_sql_connection(string db_path, string user_name, string pass, string port)
        {
            try
            {
                // The port is appended to db_path with nothing between them, so any separator the
                // connection needs must be part of one of the two strings.
                SqlAPI sql_api = new SqlAPI()
                {
                    Database_path = db_path+port,
                    Database_username = user_name,
                    Database_password = pass,
                    Database_initial_catalog = "SW_ROBOTOOLS"
                };
                bool conected = sql_api.Connect(Check_ftp_connection_timeout.ToString());
                sql_api.Disconnect();
                return conected;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Access counterpart of Check_sql_connection with a fixed timeout argument of "3". Unlike
        /// the SQL Server probe, it logs the exception before returning false.
        /// </summary>
        private static bool Check_local_sql_connection(string db_path, string user_name, string pass)
        {
            try
            {
                AccessOleDbAPI access_oledb_api = new AccessOleDbAPI()
                {
                    Database_path = db_path,
                    Database_username = user_name,
                    Database_password = pass,
                    Database_initial_catalog = "SW_ROBOTOOLS"
                };
                bool conected = access_oledb_api.Connect("3");
                access_oledb_api.Disconnect();
                return conected;
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Check_local_sql_connection");
                return false;
            }
        }
        /// <summary>
        /// Probes an FTP server by listing the directory at ftp_path with the given login. Any
        /// failure, including a refused login or an unreachable host, returns false.
        /// </summary>
        private static bool Check_ftp_connection(string ftp_path, string user_name, string pass)
        {
            try
            {
                //create FtpWebRequest object 
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(ftp_path));
                //Set request to do simple list
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(user_name, pass);
                request.UsePassive = true;
                request.UseBinary = true; //set to false for text files
                // FtpWebRequest.Timeout is in milliseconds, so the setting is scaled by
                // LONG_TIME_FOR_ROBOT_RESPONSE. A setting of 3 with a constant of 1000, for
                // instance, would give 3000 ms.
                request.Timeout = Check_ftp_connection_timeout * LONG_TIME_FOR_ROBOT_RESPONSE;
                //create a response instance 
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                if (response != null)
                {
                    response.Close();
                    return true;
                }
                return false;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Sends a HEAD request and is true only for status 200. Other success codes return false,
        /// and error codes make GetResponse throw, which the catches turn into false.
        /// </summary>
        private static bool Check_http_connection(string http_path, string user_name, string pass)
        {
            try
            {
                HttpWebRequest req = WebRequest.Create(http_path) as HttpWebRequest;
                req.Credentials = new NetworkCredential(user_name, pass);
                req.Method = "HEAD";
                HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                resp.Close();
                return resp.StatusCode == HttpStatusCode.OK; //gets the statusCode
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one row to [Test Parameters]: 13 fixed columns, then one "[Param n]" column per
        /// BIT output value, numbered from 1. Three output values give 16 columns, with the last
        /// three being Param 1 to Param 3.
        /// </summary>
        private static void Upload_bit_data_to_sql(int bit_id, List<string> outpot_bit_param, long errors, long warnings)
        {
            try
            {
                List<string> str_par_name = new List<string>
                {
                    "[Date Time]",
                    "[Command Id]",
                    "Platform",
                    "[Bit Id]",
                    "[Robot Type]",
                    "[Robot S/N]",
                    "[Minboard Serial Number]",
                    "[Software Version Release Id]",
                    "[Software Version Test Id]",
                    "[Robot Configuration Id]",
                    "[Robot Model Id]",
                    "[Test Errors]",
                    "[Test Warnings]"
                };

                List<string> str_par_val = new List<string>
                {
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    "3",
                    App_name,
                    bit_id.ToString(),
                    Robot_info.Robot_type.ToString(),
                    Robot_info.Robot_serial_number,
                    Robot_info.Mainboard_serial_number,
                    Robot_info.Software_release_id.ToString(),
                    Robot_info.Software_test_id.ToString(),
                    Robot_info.Robot_configuration.ToString(),
                    Robot_info.Model_id.ToString(),
                    errors.ToString(),
                    warnings.ToString()
                };

                // Add all of the bit results
                for (int i = 0; i < outpot_bit_param.Count; i++)
                {
                    // Names and values are added in pairs, so index i of the name list always
                    // matches index i of the value list. Add_row depends on that match.
                    str_par_name.Add("[Param " + (i + 1) + "]");
                    str_par_val.Add(outpot_bit_param[i]);
                }

                // The catalog is set on the shared Database_api, so it stays SW_ROBOTOOLS for
                // whatever uses Database_api next.
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                Database_api.Add_row("[Test Parameters]", str_par_name.ToArray(), str_par_val.ToArray());

            }
            catch (Exception ex)
            {
                // A failed upload is reported to the user and logged but not thrown, so the BIT
                // flow goes on.
                Catch_exception(ex, "Upload_bit_data_to_sql", "Save BIT results falid.");
            }
        }

        /// <summary>
        /// Downloads one FTP file into destination_path under its own name, creating the folder
        /// when needed. It compares the local length with the server's size after each try.
        /// </summary>
        private static void Download_file_from_ftp(string ftp_file_path, string destination_path)
        {
            int try_number = 0, source_size = 0, local_size = 0;
            string local_full_path = destination_path + @"\" + Path.GetFileName(ftp_file_path);

            if (!Directory.Exists(destination_path))
                Directory.CreateDirectory(destination_path);

            FtpAPI ftpAPI = new FtpAPI("FTP_USER", "FTP_PASSWORD");
            source_size = ftpAPI.File_size(ftp_file_path);
            // The condition try_number <= 3 allows up to 4 attempts, one more than
            // Download_software_verion. After the fourth mismatch try_number is 4 and the loop
            // ends.
            do
            {
                ftpAPI.File_download(ftp_file_path, local_full_path, true, source_size);
                local_size = (int)new FileInfo(destination_path + @"\" + Path.GetFileName(ftp_file_path)).Length;
                try_number++;
            } while (local_size != source_size && try_number <= 3);
        }

        public static List<string> Get_Baud_rate_List()
        {
            return new List<string>()
            {
                "9600",
                "19200",
                "38400",
                "57600",
                "115200"
            };
        }

        /// <summary>
        /// Burns a firmware file into the robot through the serial port. The baud rate is saved to
        /// the user settings first, so it persists even when burning fails. The robot's own port is
        /// closed so the programmer can use it, then reopened after the programmer finishes.
        /// </summary>
        private static async Task Burn_new_software_verion(RobotType robot_type, string baud_rate, string path, string com_port = null, bool verify = false)
        {
            Properties.Settings.Default.update_version_baud_rate = baud_rate;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Reload();
            try
            {
                int update_result = 0;
                string[] update_version_data = new string[8];
                if (com_port == null)
                    com_port = Robot_api.Communication_device.Get_port_name();
                Robot_api.Communication_device.Close();
                Thread.Sleep(200);
                // The first Close and 200 ms pause come before this loop, which retries Close
                // every 50 ms until it reports success. The programmer needs the port free.
                while (!Robot_api.Communication_device.Close()) { Thread.Sleep(50); }
                path.Replace(@"\\", @"\");
                
                // The programmer reads the settings by position: 0 is verify, 1 the file path, 2
                // the port, 5 the baud rate and 6 the flash size.
                update_version_data[0] = verify.ToString(); //verify
                update_version_data[1] = path;
                update_version_data[2] = com_port;
                update_version_data[3] = "True";
                update_version_data[4] = "COMPort";
                update_version_data[5] = baud_rate;
                // For the int-backed RobotCpuMemorySize, GetHashCode is its value, so Kb_256 is
                // passed as "256".
                update_version_data[6] = Robot_info.Cpu_memory_size.GetHashCode().ToString();
                update_version_data[7] = "1";
                Add_line_to_log_file("Start Burning Process", "Robot Type - " + robot_type.ToString() + ", Burning Path - " + path + ", Com - " + com_port + ", baud_rate - " + baud_rate);
                // RS and RK robots use the FormMain programmer, which is polled while it runs. RX
                // robots use the STM programmer, which runs to completion in its call. Any other
                // robot type burns nothing but still gets the closing notification.
                switch (robot_type)
                {
                    case RobotType.RS_robot:
                    case RobotType.RK_robot:
                        try
                        {
                            FormMain software_programer = new FormMain(update_version_data);
                            software_programer.Start_programming();
                            // m_result 1 means busy. Progress is polled once a second as received
                            // pages over total pages in percent, so 150 of 600 gives 25.0. The
                            // division is done in double, so a total of 0 gives infinity or NaN
                            // rather than an exception.
                            while (software_programer.m_result == 1) //while busy
                            {
                                Thread.Sleep(1000);
                                UInt32 received_pages = software_programer.Get_received_pages_number();
                                UInt32 total_pages = software_programer.Get_total_pages_number();
                                double progress = (double)(received_pages * 100) / total_pages;
                                Publish(new UpdateProgressBarEvent(ProcesState.burn, progress));
                            }
                            Thread.Sleep(SHORT_TIME_FOR_ROBOT_RESPONSE);
                            update_result = software_programer.m_result;
                            Robot_api.Communication_device.Open(5, false);
                            Thread.Sleep(300);
                            // A result of 2 is success. Otherwise the programmer's own message is
                            // reported when it has one, and the numeric result when it does not.
                            if (update_result == 2)
                            {
                                Publish(new BurningResponseEvent(true));
                                Add_line_to_log_file("Burning Finish Success");
                            }
                            else if (software_programer.user_info_str != string.Empty)
                            {
                                Publish(new BurningResponseEvent(false, software_programer.user_info_str));
                            }
                            else
                                Publish(new BurningResponseEvent(false, update_result.ToString()));
                        }
                        catch (ThreadAbortException)
                        {
                            // Periodic robot communication is re-enabled only on these failure
                            // paths, not after a normal finish.
                            Publish(new BurningResponseEvent(false));
                        Robot_enable_periodic_communication(true, 0);
                        }
                        catch (Exception ex)
                        {
                            Publish(new BurningResponseEvent(false, update_result.ToString()));
                        Robot_enable_periodic_communication(true, 0);
                    }
                        break;

                    // An exception from the STM programmer is taken as result 1, so it counts as a
                    // failure below.
                    case RobotType.RX_robot:
                        STM_Software_Programmer.FormMain stm_software_programmer = new STM_Software_Programmer.FormMain(null);
                        try
                        {
                            stm_software_programmer.Start(true, update_version_data);
                            stm_software_programmer.Software_version_program_start();
                            update_result = stm_software_programmer.m_result;
                        }
                        catch (Exception ex) { update_result = 1; };
                        bool connection_ok = false;
                        // The port is reopened up to 5 times with a pause between tries. A failure
                        // is published but the method still goes on to read telemetry.
                        for (int i = 0; i < 5; i++)
                        {
                            if (Robot_api.Communication_device.Open(5, false))
                            {
                                connection_ok = true;
                                break;
                            }
                            Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        }
                        if (!connection_ok)
                            Publish(new BurningResponseEvent(false, "Can't Open Comport"));

                        Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        Get_robot_telemetry();
                        Thread.Sleep(1500);
                        // After a successful burn the robot must also answer: up to 3 Robot_dummy
                        // calls of 300 are tried, and the first answer publishes success.
                        if (update_result == 2)
                        {
                            connection_ok = false;
                            Wait_for_robot_response(false, ROBOT_GET_MESSAGES_DEFAULT_TIME);
                            for (int i = 0; i < 3; i++)
                            {
                                if (Robot_dummy(300))
                                {
                                    Add_line_to_log_file("Burning Finish Success");
                                    connection_ok = true;
                                    Publish(new BurningResponseEvent(true));
                                    break;
                                }
                            }
                            if (!connection_ok)
                                Publish(new BurningResponseEvent(false, "Can't Communicate With The Robot"));
                        }
                        else
                            Publish(new BurningResponseEvent(false));
                        break;
                }
                // Sent after whichever robot-type branch ran, including types with no programmer.
                Publish(new UserNotificationEvent("", "", "", "", true));
            }
            catch (Exception ex)
            {
                Add_line_to_log_file("Burning Finish Failed");
                Catch_exception(ex, "Burn_new_software_verion");
            }
        }

        /// <summary>
        /// Copies source into destination converted to T, unwrapping Nullable so int? converts
        /// through int. Null, DBNull or a failed conversion leaves destination unchanged. The
        /// string "12" fills an int? with 12, while "abc" throws a FormatException that is
        /// swallowed, leaving the old value.
        /// </summary>
        public static void Get_object_value<T>(ref T destination, object source)
        {
            if (source == null || source == DBNull.Value)
                return;
            Type type = typeof(T);
            type = Nullable.GetUnderlyingType(type) ?? type;

            try
            {
                destination = (T)Convert.ChangeType(source, type);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// For each configured table, the catalog is set first because one handler serves tables of
        /// different databases. The table is then read sorted and passed to its save function. A
        /// backup entry is recorded with the table and its last update time. Exceptions go to the
        /// caller.
        /// </summary>
        private static void Sql_server_get_tables(DatabaseAPI db_handler)
        {
            DataTable table_data;
            foreach (DbTablesType db_table in Db_tables)
            {
                table_data = new DataTable();
                db_handler.Database_initial_catalog = db_table.Db_name;
                table_data = db_handler.Get_table(db_table.Table_name, db_table.Column_name_for_sorting);
                db_table.Save_table_function(table_data);
                Remote_sql_server_tables_to_backup.Add(new LocalDatabaseBackupType(db_table.Db_name, db_table.Table_name, table_data, db_handler.Get_last_updated_date_time(db_table.Table_name)));
            }
        }

        /// <summary>
        /// Replaces Bit_input_params_table with one entry per row. The list is replaced before
        /// reading, so a failure leaves only the rows read before it. The (int) casts need Int32
        /// columns, and DBNull fields keep the entry's defaults.
        /// </summary>
        public static void Insert_bit_input_param_table_to_list(DataTable data_table)
        {
            Bit_input_params_table = new List<BitTestInputParam>();
            try
            {
                foreach (DataRow data_row in data_table.Rows)
                {
                    BitTestInputParam bit_input = new BitTestInputParam();
                    if (data_row["Product Family ID"] != DBNull.Value) bit_input.robot_type = (int)data_row["Product Family ID"];
                    if (data_row["Test ID"] != DBNull.Value) bit_input.test_id = (int)data_row["Test ID"];
                    if (data_row["Test Name"] != DBNull.Value) bit_input.test_name = data_row["Test Name"].ToString();
                    if (data_row["Software Release ID"] != DBNull.Value) bit_input.software_release_id = (int)data_row["Software Release ID"];
                    if (data_row["Software Test ID"] != DBNull.Value) bit_input.software_test_id = (int)data_row["Software Test ID"];
                    if (data_row["Mainboard ID"] != DBNull.Value) bit_input.mainboard_id = (int)data_row["Mainboard ID"];
                    if (data_row["API version ID"] != DBNull.Value) bit_input.api_version_id = (int)data_row["API version ID"];
                    // Input parameters are read in pairs up to 50 and stop at the first empty
                    // name, so a gap ends the list. A name whose value is DBNull fails the (int)
                    // cast and aborts the whole table. Until that break, every numbered column
                    // must exist.
                    for (int i = 1; i <= 50; i++)
                    {
                        if (data_row["Input Param " + i + " Name"] != DBNull.Value)
                        {
                            BitTestInputParam.InputParam bit_input_param = new BitTestInputParam.InputParam(data_row["Input Param " + i + " Name"].ToString(), (int)data_row["Input Param " + i + " Value"]);
                            bit_input.input_params.Add(bit_input_param);
                        }
                        else
                        {
                            break;
                        }
                    }
                    Bit_input_params_table.Add(bit_input);
                }
            }
            catch (Exception ex)
            {
                // Any failure tells the user, marks the network connection as down and logs,
                // instead of throwing.
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_bit_input_param_table_to_list", "Insert Bit input param table");
            }
        }
        /// <summary>
        /// Same pattern as the input table, with up to 100 output parameter names, stopping at the
        /// first empty one. The list is replaced before reading, so a failure keeps only the rows
        /// read so far.
        /// </summary>
        public static void Insert_bit_output_param_table_to_list(DataTable data_table)
        {
            Bit_output_params_table = new List<BitTestOutputParam>();
            try
            {
                foreach (DataRow data_row in data_table.Rows)
                {
                    BitTestOutputParam bit_output = new BitTestOutputParam();
                    if (data_row["Product Family ID"] != DBNull.Value) bit_output.robot_type = (int)data_row["Product Family ID"];
                    if (data_row["Test ID"] != DBNull.Value) bit_output.test_id = (int)data_row["Test ID"];
                    if (data_row["Test Name"] != DBNull.Value) bit_output.test_name = data_row["Test Name"].ToString();
                    for (int i = 1; i <= 100; i++)
                    {
                        if (data_row["Output Param " + i + " Name"] != DBNull.Value)
                        {
                            bit_output.output_param_names.Add(data_row["Output Param " + i + " Name"].ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    Bit_output_params_table.Add(bit_output);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_bit_output_param_table_to_list", "Insert bit output param table");
            }
        }
        /// <summary>
        /// One entry per error bit, mapping a test's bit number to its message. The list is
        /// replaced before reading, like the other BIT loaders.
        /// </summary>
        public static void Insert_bit_error_messages_table_to_list(DataTable data_table)
        {
            Bit_error_messages_table = new List<BitTestErrorMessage>();
            try
            {
                foreach (DataRow data_row in data_table.Rows)
                {
                    BitTestErrorMessage bit_error = new BitTestErrorMessage();
                    if (data_row["Product Family ID"] != DBNull.Value) bit_error.robot_type = (int)data_row["Product Family ID"];
                    if (data_row["Test ID"] != DBNull.Value) bit_error.test_id = (int)data_row["Test ID"];
                    if (data_row["Error Bit Number"] != DBNull.Value) bit_error.error_bit_number = (int)data_row["Error Bit Number"];
                    if (data_row["Message"] != DBNull.Value) bit_error.message = data_row["Message"].ToString();
                    Bit_error_messages_table.Add(bit_error);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_bit_error_messages_table_to_list", "Insert bit error messages table");
            }
        }
        /// <summary>
        /// Unlike the BIT loaders, each column is checked with Columns.Contains, so a table missing
        /// a column leaves that field at its default instead of failing.
        /// </summary>
        public static void Insert_tests_type_table_to_list(DataTable data_table)
        {
            Tests_type_table = new List<TestType>();
            try
            {
                foreach (DataRow data_row in data_table.Rows)
                {
                    TestType test_info = new TestType();
                    if (data_table.Columns.Contains("Test ID") && (data_row["Test ID"] != DBNull.Value)) test_info.Test_id = (int)data_row["Test ID"];
                    if (data_table.Columns.Contains("Test Name") && (data_row["Test Name"] != DBNull.Value)) test_info.Test_name = data_row["Test Name"].ToString();
                    if (data_table.Columns.Contains("Robot Type") && (data_row["Robot Type"] != DBNull.Value)) test_info.Robot_type = (int)data_row["Robot Type"];
                    // The stored configuration text is turned into a list of configuration ids by
                    // GlobalFunctions.
                    if (data_table.Columns.Contains("Robot Configuration") && (data_row["Robot Configuration"] != DBNull.Value)) test_info.Robot_configuration = GlobalFunctions.Convert_db_string_format_to_List_int(data_row["Robot Configuration"].ToString());
                    // Both software IDs go through ToString and int.Parse, so numeric and text
                    // columns are both accepted.
                    if (data_table.Columns.Contains("Software Release ID") && (data_row["Software Release ID"] != DBNull.Value)) test_info.Software_release_id = int.Parse(data_row["Software Release ID"].ToString());
                    if (data_table.Columns.Contains("Software Test ID") && (data_row["Software Test ID"] != DBNull.Value)) test_info.Software_test_id = int.Parse(data_row["Software Test ID"].ToString());
                    if (data_table.Columns.Contains("Mainboard ID") && (data_row["Mainboard ID"] != DBNull.Value)) test_info.Mainboard_id = (int)data_row["Mainboard ID"];
                    if (data_table.Columns.Contains("API version ID") && (data_row["API version ID"] != DBNull.Value)) test_info.Api_version_id = (int)data_row["API version ID"];
                    if (data_table.Columns.Contains("Button Text") && (data_row["Button Text"] != DBNull.Value)) test_info.Button_text = data_row["Button Text"].ToString();
                    if (data_table.Columns.Contains("Button Image Path") && (data_row["Button Image Path"] != DBNull.Value)) test_info.Button_image_path = data_row["Button Image Path"].ToString();
                    if (data_table.Columns.Contains("Show In Tests") && (data_row["Show In Tests"] != DBNull.Value)) test_info.Show_in_tests = (bool)data_row["Show In Tests"];
                    if (data_table.Columns.Contains("Show In Calibrations") && (data_row["Show In Calibrations"] != DBNull.Value)) test_info.Show_in_calibrations = (bool)data_row["Show In Calibrations"];
                    if (data_table.Columns.Contains("Show In Bit Tests") && (data_row["Show In Bit Tests"] != DBNull.Value)) test_info.Show_in_bit_test = (bool)data_row["Show In Bit Tests"];
                    if (data_table.Columns.Contains("Show In Bit Calibration") && (data_row["Show In Bit Calibration"] != DBNull.Value)) test_info.Show_in_bit_calibration = (bool)data_row["Show In Bit Calibration"];
                    if (data_table.Columns.Contains("Test Image Path") && (data_row["Test Image Path"] != DBNull.Value)) test_info.Test_image_path = data_row["Test Image Path"].ToString();
                    if (data_table.Columns.Contains("Test Message") && (data_row["Test Message"] != DBNull.Value)) test_info.Test_message = data_row["Test Message"].ToString();
                    if (data_table.Columns.Contains("Show On Debug Mode") && (data_row["Show On Debug Mode"] != DBNull.Value)) test_info.Show_on_debug_mode = (bool)data_row["Show On Debug Mode"];
                    if (data_table.Columns.Contains("Required Loops") && (data_row["Required Loops"] != DBNull.Value)) test_info.Required_loops = (int)data_row["Required Loops"];
                    // The cast needs a column whose values are TimeSpan, as an SQL time column
                    // gives.
                    if (data_table.Columns.Contains("Required Time") && (data_row["Required Time"] != DBNull.Value)) test_info.Required_time = (TimeSpan)data_row["Required Time"];
                    if (data_table.Columns.Contains("Show On Beta Version") && (data_row["Show On Beta Version"] != DBNull.Value)) test_info.Show_on_beta_version = (bool)data_row["Show On Beta Version"];
                    if (data_table.Columns.Contains("Show On Release Version") && (data_row["Show On Release Version"] != DBNull.Value)) test_info.Show_on_release_version = (bool)data_row["Show On Release Version"];
                    if (data_table.Columns.Contains("Show On Dev Version") && (data_row["Show On Dev Version"] != DBNull.Value)) test_info.Show_on_dev_version = (bool)data_row["Show On Dev Version"];
                    if (data_table.Columns.Contains("Indication Id") && (data_row["Indication Id"] != DBNull.Value)) test_info.Indication_id = (int)data_row["Indication Id"];
                    Tests_type_table.Add(test_info);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_tests_type_table_to_list", "Insert Test type table");
            }
        }
    }
}
