/*
 * Static partial Manager that decides from the shared version table whether the connected robot,
 * or a chosen ESB, needs new firmware, and copies the matched version's CRC, memory size, image
 * path and configuration into Robot_info. It also writes the robot's EEPROM values and user
 * settings to timestamped CSV files, and can replay a settings file back to the robot with
 * retries. Results go out as events through Publish. The notification helpers keep per-kind lists
 * so that each message is raised once until Clear_notification resets them. The rest builds the
 * local folder tree, checks and deletes files, appends to the session log, and sends feedback mail
 * with a zipped log attachment kept under the configured size limit.
 */
using Server.Events;
using Server.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Management;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using Server.API;
using static Server.GlobalVariables;
using System.Threading.Tasks;
namespace Server
{
    public static partial class Manager
    {
        #region Software Update_section

        /// <summary>
        /// Picks the target version by release id when Mainboard_version is 0, by robot type and
        /// mainboard version otherwise, or by ESB when no robot is connected. It returns an event
        /// with the error flag, the update flag, an error text and a "release.test" version string.
        /// </summary>
        private static SoftwareUpdatesEvent Get_Software_Update_Event(string selected_esb = null)
        {
            // With no version rows nothing can be matched, so this returns at once and Robot_info
            // is left unchanged.
            if (Software_version_table == null || Software_version_table.Count == 0)
                return new SoftwareUpdatesEvent(errorOccurred: true, haveUpdate: false, error: "there is no Connection to the sql server or local DB", "");
            // Every branch below assigns all four values. The error flag decides whether the
            // matched row is copied into Robot_info at the end.
            bool error = true;
            bool have_update = false;
            string error_result = String.Empty;
            string software_version_str = string.Empty;
            SoftwareVerions current_version = new SoftwareVerions();
            if (Robot_info.Is_connected)
            {
                // A mainboard version of 0 is matched by release id alone, and only the test id
                // decides the update. Example: the robot has release 12 and test 3, and the row
                // has release 12 and test 5, so have_update is true and the version string is
                // "12.5".
                if (Robot_info.Mainboard_version == 0)
                {
                    current_version = Software_version_table.Find(current_version => current_version.software_version_release_id == Robot_info.Software_release_id);
                    // No row carries the robot's release id, so this is reported as an error and
                    // Robot_info is not touched.
                    if (current_version == null)//if no data was found
                    {
                        error = true;
                        have_update = false;
                        error_result = "Unknown path";
                        software_version_str = String.Empty;
                    }
                    else if (Robot_info.Software_test_id != current_version.software_version_test_id)
                    {
                        error = false;
                        have_update = true;
                        error_result = String.Empty;
                        software_version_str = current_version.software_version_release_id + "." + current_version.software_version_test_id;
                    }
                    else
                    {
                        error = false;
                        have_update = false;
                        error_result = String.Empty;
                        software_version_str = String.Empty;
                    }
                }

                else
                {
                    // Collects either the text returned by the mainboard report call or a
                    // validation message. Every branch below passes it on in error_result, so a
                    // failed report never blocks the version decision.
                    string result = string.Empty;
                    if (Network_connection)
                    {
                        // Accepts only ASCII letters, digits and spaces. An empty string also
                        // matches, which is why emptiness is tested separately.
                        Regex serial_pattern = new Regex(@"^[a-zA-Z0-9 ]*$");
                        // The mainboard version is reported only when the robot serial passes the
                        // pattern and the mainboard serial is not empty. Without network access
                        // nothing is reported and result stays empty.
                        if (Robot_info.Robot_serial_number != String.Empty && serial_pattern.IsMatch(Robot_info.Robot_serial_number) && Robot_info.Mainboard_serial_number != string.Empty)
                            result = PriorityAPI.Update_priority_mainboard_version(Robot_info.Robot_serial_number, (int)Robot_info.Robot_type, Robot_info.Mainboard_serial_number, Robot_info.Mainboard_version);
                        else if (Robot_info.Robot_serial_number == String.Empty || !serial_pattern.IsMatch(Robot_info.Robot_serial_number))
                            result += "Invalid Robot Serial Number";
                        else
                            result += "Invalid Mainboard Serial Number";
                    }
                    // Find returns the first row whose robot type equals the robot's type value
                    // and whose mainboard version list holds this mainboard version. Later rows
                    // that also match are ignored.
                    current_version = Software_version_table.Find(current_version => current_version.Robot_type == Robot_info.Robot_type.GetHashCode() && current_version.Mainboard_versions.Contains(Robot_info.Mainboard_version));
                    if (current_version == null)//if no data was found
                    {
                        error = true;
                        have_update = false;
                        error_result = "Unsupported Mainboard Version" + Environment.NewLine + result;
                        software_version_str = String.Empty;
                    }
                    // if the release id is 255 and the release id of the robot dont match so put an update
                    else if (Robot_info.Software_test_id == 255 && Robot_info.Software_release_id != current_version.software_version_release_id)
                    {
                        error = false;
                        have_update = true;
                        error_result = result;
                        software_version_str = current_version.software_version_release_id + "." + current_version.software_version_test_id;
                    }
                    // if both release id of the robot dont match or release id matches but test id not match 
                    else if (Robot_info.Software_release_id != current_version.software_version_release_id ||
                        (Robot_info.Software_release_id == current_version.software_version_release_id && Robot_info.Software_test_id != 255 && Robot_info.Software_test_id != current_version.software_version_test_id))
                    {
                        error = false;
                        have_update = true;
                        error_result = result;
                        software_version_str = current_version.software_version_release_id + "." + current_version.software_version_test_id;
                    }
                    else
                    {
                        error = false;
                        have_update = false;
                        error_result = result;
                        software_version_str = String.Empty;
                    }
                }
            }
            else if (selected_esb != null)
            {
                // With no robot connected, the first row whose ESB list contains the selected ESB
                // is always offered as an update, because there is no current version to compare
                // against.
                current_version = Software_version_table.Find(current_version => current_version.esb.Contains(selected_esb));
                if (current_version == null)//if no data was found
                {
                    error = true;
                    have_update = false;
                    error_result = "Invalid ESB";
                    software_version_str = String.Empty;
                }
                else
                {
                    error = false;
                    have_update = true;
                    error_result = String.Empty;
                    software_version_str = current_version.software_version_release_id + "." + current_version.software_version_test_id;
                }
            }
            else
            {
                // Reached when no robot is connected and no ESB was given.
                error = true;
                have_update = false;
                error_result = "Process has failed, Try again.";
                software_version_str = String.Empty;
            }
            // The copy runs only when the error flag is false, and in each such branch
            // current_version was matched and is not null.
            if (!error)
            {
                Robot_info.Rom_crc = current_version.Rom_crc;
                Robot_info.Cpu_memory_size = current_version.cpu_memory_size;
                // The server folder path and the row's relative path are joined by plain
                // concatenation, with no separator added.
                Robot_info.Software_update_version_path = Http_server_folder_path + current_version.Software_version_path;
                Robot_info.Robot_configuration = current_version.Configuration; // update all the parameters in robot info//
            }

            return new SoftwareUpdatesEvent(error, have_update, error_result, software_version_str);
        }

        private static SoftwareUpdatesEvent Analize_software_update_result(List<string> result)//Method that has been called after burn firmware to mainboard
        {
            bool error = bool.Parse(result[0].Split('=')[1]);
            bool have_update = bool.Parse(result[1].Split('=')[1]);
            string error_result = String.Empty;
            if (result[2] != String.Empty)
                error_result = result[2].Split('=')[1];
            return new SoftwareUpdatesEvent(error, have_update, error_result,"");
        }
        #endregion

        #region EEPROM setting population
        //Method that call when robot is connected and save the all eeprom parameters that has saved in the robot memory
        public static bool Save_robot_eeprom_to_file()
        {
            try
            {
                // The name is the serial, " - " and a yyyy.MM.dd_HH.mm.ss timestamp. AppendAllText
                // creates the file, and a second save within the same second appends to that same
                // file.
                string file_path = Application_local_folder_path + @"Temp\" + Robot_info.Robot_serial_number + @" - " + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv";
                string api_param_str = string.Empty;
                foreach (APIEepromParameterType value in Eeprom_param_values)
                {

                    // One line per parameter: id, name, default value, current value. The fields
                    // are not quoted.
                    api_param_str += value.Parameter_id + "," + value.Parameter_name + "," + value.Parameter_default_value + "," + value.Parameter_value + Environment.NewLine;
                }
                File.AppendAllText(file_path, api_param_str);
                return true;
            }
            catch (Exception ex) { Catch_exception(ex); return false; }
        }
        //Methods that call when robot is connected and save the settings that has saved in the robot memory in addition to the time of saving
        public static bool Save_robot_setting()
        {
            try
            {
                // Rows are index, name, value. Load_robot_settings reads columns 0 and 2 of this
                // layout, and Get_robot_settings_List takes the timestamp back out of this file
                // name.
                string file_path = Application_local_folder_path + @"User Settings\" + Robot_info.Robot_serial_number + @" - " + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv";
                string api_param_str = string.Empty;
                foreach (UserSettingType value in User_settings_dictionary)
                {

                    api_param_str += value.Param_index + "," + value.Param_name + "," + value.Param_value + Environment.NewLine;
                }
                File.AppendAllText(file_path, api_param_str);
                return true;
            }
            catch (Exception ex) { Catch_exception(ex); return false; }
        }
        //Returns a list of settings paths that were saved on the computer for the connected robot
        public static Dictionary<string, string> Get_robot_settings_List(bool get_dates_only = true)
        {
            // Each key is either the timestamp text, with the serial and " - " removed, or the
            // whole file name without ".csv". The value is always the full path. Dictionary.Add
            // throws if two files give the same key.
            Dictionary<string, string> all_robot_settings_dates = new Dictionary<string, string>();
            DirectoryInfo directoryInfo = new DirectoryInfo(Application_local_folder_path + @"User Settings\");
            FileInfo[] Files = directoryInfo.GetFiles();
            foreach (FileInfo file in Files)
            {
                // This is a prefix match, so any file whose name begins with the serial text is
                // listed. An empty serial matches every file.
                if (file.Name.StartsWith(Robot_info.Robot_serial_number))
                {
                    if (get_dates_only)
                        all_robot_settings_dates.Add(file.Name.Replace(Robot_info.Robot_serial_number + " - ", "").Replace(".csv", ""), Application_local_folder_path + @"User Settings\" + file.Name);
                    else
                        all_robot_settings_dates.Add(file.Name.Replace(".csv", ""), Application_local_folder_path + @"User Settings\" + file.Name);

                }
            }
            return all_robot_settings_dates;
        }

        public static void Load_robot_settings(string path = null)
        {
            try
            {
                if (path == null)
                {
                    // With no path given, the last entry in GetFiles order is used. On an empty
                    // list Last() throws, and the catch below publishes a failure.
                    path = Get_robot_settings_List().Last().Value;
                }
                using StreamReader settings_reader = new StreamReader(File.OpenRead(path));
                int max_try_count = 3;
                while (!settings_reader.EndOfStream)
                {
                    string data = settings_reader.ReadLine();
                    // A field that fails to parse becomes 0. A line with fewer than three
                    // comma-separated fields throws, which ends the load through the catch as a
                    // failure.
                    int.TryParse(data.Split(',')[0], out int param_index); //convert the id of the param to int to send to the robot
                    int.TryParse(data.Split(',')[2], out int param_value);//convert the value of the param to int to send to the robot
                    // Each parameter gets up to three attempts and moves on after the first
                    // success. After three failures a failure event is published and loading
                    // stops. Parameters already written to the robot keep their new values.
                    for (int i = 1; i <= max_try_count; i++)//Try max_try_count times To send the setting to the robot
                    {
                        if (!Set_robot_eeprom_param(param_index, (uint)param_value, true))
                        {
                            if (i == max_try_count)//If after max_try_count times the data wasnt sent back notify user and return
                            {
                                Publish(new LoadSettingsResultEvent(false));
                                return;
                            }
                        }
                        else
                            break;
                    }
                }
                // Success is reported only after every line was accepted.
                Publish(new LoadSettingsResultEvent(true));
            }
            catch (Exception ex)
            {
                Catch_exception(ex);
                Publish(new LoadSettingsResultEvent(false));
            }
        }

        #endregion

        /// <summary>
        /// All events from this class go out through the single Publisher instance.
        /// </summary>
        public static void Publish(BaseEventArgs base_event)
        {
            Publisher.Instance.Publish(base_event);
        }

        //Load the dealer info
        private static void Load_dealer_info()
        {
            // Resets the dealer info to a new object that holds only the default relative logo
            // path.
            Dealer_info = new DealerInfoType();
            Dealer_info.Logo_image_path = @"\Icons\Veltevex Logo.png";
        }
        //This method is active when user trying to change dealer info in profile tab
        public static void Set_dealer_info(DealerDetails dealer_detail, string dealer_logo_path)
        {
            // Only the logo is handled. Any other detail returns before the settings are saved.
            switch (dealer_detail)
            {
                case DealerDetails.Logo_path:
                    string file_name = Path.GetFileName(dealer_logo_path);
                    // The logo is copied into the Company Settings folder once per file name, and
                    // an existing file with that name is not overwritten. The dealer info and the
                    // saved setting keep the original path, not the copy's path.
                    if (file_name != String.Empty && !File.Exists(Application_local_folder_path + @"Company Settings\" + file_name))//if this logo path doesnt exist copy it to local folder
                        File.Copy(dealer_logo_path, Application_local_folder_path + @"Company Settings\" + file_name);
                    Dealer_info.Logo_image_path = dealer_logo_path;
                    Settings.Default.Dealer_logo_image_path = dealer_logo_path;
                    Server_settings.Dealer_logo_image_path = dealer_logo_path;
                    break;
                default:
                    return;
            }
            // Save writes the changed setting, and Reload then reads the saved settings back into
            // the same settings object.
            Settings.Default.Save();
            Settings.Default.Reload();
        }
        public static DealerInfoType Get_dealer_info()
        {
            return Dealer_info;
        }
        //Active when ontheline tab activating-> Clear all the user messages,system failure,stop reason and user notification
        public static void Clear_notification()
        {
            // Publishes an event with empty texts and the flag set to true. New empty lists then
            // replace the old ones, so every earlier message can be raised again.
            Publish(new UserNotificationEvent("", "", "", "", true, ""));
            Notification_messages = new List<string>();
            Robot_messages = new List<string>();
            Robot_system_failures = new List<string>();
            Robot_stop_resons = new List<string>();
        }
        /// <summary>
        /// Being async void, callers cannot await it. It enables telemetry and waits 200 ms before
        /// checking versions, with no ESB given. The update message is raised only once, because it
        /// stays in Notification_messages until Clear_notification runs.
        /// </summary>
        public async static void Check_for_notifications()//Check if user notification need to be sent
        {
            var message = string.Empty;
            Robot_enable_telemetry();
            await Task.Delay(200);
            SoftwareUpdatesEvent software_updates_event = Get_Software_Update_Event();
            if (software_updates_event.Have_update)
            {
                message = "A new robot software is available";
                if (!Notification_messages.Contains(message))
                {
                    Notification_messages.Add(message);
                    Publish(new UserNotificationEvent(message, "", "", "", false, "Burn."));
                }
            }

        }
        /// <summary>
        /// Contains no await, so it runs to the end synchronously. A message already in
        /// Notification_messages is ignored.
        /// </summary>
        public async static void Send_notifications(string message)//Check if user notification need to be sent
        {
            
                if (!Notification_messages.Contains(message))
                {
                    Notification_messages.Add(message);
                    Publish(new UserNotificationEvent(message, "", "", "", false, ""));
                }
            
        }
        /// <summary>
        /// A message already in the general notification list is dropped for every kind. Otherwise
        /// each kind keeps its own list, so the same text is published at most once per kind.
        /// </summary>
        public static void Send_robot_message_Notification(string message, RobotMessageType robot_message_type)//Check if the notification has sent and return if not till the end raise event
        {
            if (!Notification_messages.Contains(message))//if we not send the message ago
            {
                switch (robot_message_type)
                {
                    case RobotMessageType.User_message:
                        if (!Robot_messages.Contains(message))
                        {
                            Robot_messages.Add(message);
                            // The four status words are recorded in the list but never published,
                            // so they are suppressed for good until the lists are cleared.
                            if (message != "N/A" && message != "Failure" && message != "Passed" && message != "Wait")
                                Publish(new UserNotificationEvent(user_message: message));
                        }
                        break;
                    case RobotMessageType.System_failure:
                        if (!Robot_system_failures.Contains(message))
                        {
                            Robot_system_failures.Add(message);
                            Publish(new UserNotificationEvent(system_failure: message));
                        }
                        break;
                    case RobotMessageType.Stop_reason:
                        if (!Robot_stop_resons.Contains(message))
                        {
                            Robot_stop_resons.Add(message);
                            Publish(new UserNotificationEvent(stop_reason: message));
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        public static void Last_robot_operation_get_tables()
        {
        }

        #region Catch exception
        public static void Catch_exception(Exception ex, string caller_name, string error_description) => Catch_exception(ex, caller_name, 0, error_description);
        /// <summary>
        /// The caller's method name and line are filled in automatically at each call site.
        /// Exceptions from the four named methods are dropped silently. All others become one log
        /// line with the description, line, method name and exception message.
        /// </summary>
        public static void Catch_exception(Exception ex, [CallerMemberName] string caller_name = null, [CallerLineNumber] int line_number = 0, string error_description = "")
        {
            switch (caller_name)//if we dont want Insert these methods to the log just break
            {
                case "Get_all_files":
                    break;
                case "Insert_priority_result_to_priority_robot_params":
                    break;
                case "Check_for_available_ports":
                    break;
                case "Init_debug_excel_param":
                    break;
                default:
                    Add_line_to_log_file("EXCEPTION!!!", "Error - " + error_description + ", Line - " + line_number + ", method name - " + caller_name + ", Exception - " + ex.Message);
                    break;
            }
        }
        #endregion

        //Show the user message
        public static void Show_user_message(string header, string message, string image_path = null)
        {
            Publish(new UserMessageEvent(header, message, image_path));
        }
        #region Folders and files

        //Validate that all the folder we need will be created in C:\\
        public static void Validate_local_Folders()
        {
            // Builds a fixed folder tree under three application roots. The Temp, Logs, User
            // Settings and Company Settings folders that the methods here reach through
            // Application_local_folder_path are created only under the first root, which is also
            // the default that Add_line_to_log_file falls back to.
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robot Settings\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Robot Settings\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Company Settings\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Company Settings\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Software Versions\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Software Versions\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Test Images\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Test Images\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\Beta\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\Beta\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Debug Files\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Debug Files\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Local DB\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Local DB\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Logs\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Logs\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\User Settings\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\User Settings\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Local DB\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Local DB\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Logs\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Logs\");

            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Temp\"))
                Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Temp\");


            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\"))
                Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\");

            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\Temp\"))
                Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\Temp\");

            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\Logs\"))
                Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\Logs\");
        }
        //Check if all stm files exist and right size and check if data base files exist and right size
        public static void Check_for_local_files()
        {
            // These checks only ever set the two flags to false and never to true. The programmer
            // folder counts as valid only when the summed byte length of every file under it
            // equals one fixed total. On a mismatch the whole folder is deleted.
            if (!Directory.Exists(@"C:\RenbeLio\STM Software Programmer\"))
                Stm_files_exist = false;
            else if (Directory.GetFiles(@"C:\RenbeLio\STM Software Programmer\", "*", SearchOption.AllDirectories).Sum(t => (new FileInfo(t).Length)) != 7352572)
            {
                Stm_files_exist = false;
                ForceDeleteDirectory(@"C:\RenbeLio\STM Software Programmer\");
            }
            if (!Directory.Exists(Application_local_folder_path + @"Local DB\"))
                Local_db_tamplates_exist = false;
            else if (Directory.GetFiles(Application_local_folder_path + @"Local DB\", "*", SearchOption.AllDirectories).Sum(t => (new FileInfo(t).Length)) < 3)
                Local_db_tamplates_exist = false;
        }

        public static void Delete_all_files(string directory_path)
        {
            // Deletes recursively from the bottom up. Each subfolder is emptied before it is
            // removed, and the folder passed in stays as an empty folder.
            DirectoryInfo di = new DirectoryInfo(directory_path);
            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                Delete_all_files(dir.FullName);
                dir.Delete();
            }
        }

        public static void ForceDeleteDirectory(string path)
        {
            // Every entry is set to Normal first, so read-only attributes do not make the
            // recursive delete fail.
            var directory = new DirectoryInfo(path) { Attributes = FileAttributes.Normal };

            foreach (var info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                info.Attributes = FileAttributes.Normal;
            }

            directory.Delete(true);
        }
        public static void Extract_zip_file(string zip_path, string extract_path)
        {
            try
            {
                // ExtractToDirectory throws if a file it would write already exists. Any failure
                // is logged and swallowed, so the caller gets no signal.
                ZipFile.ExtractToDirectory(zip_path, extract_path);
                Add_line_to_log_file("Extract Zip file", zip_path + extract_path);
            }
            catch (Exception ex) { Catch_exception(ex); }
        }

        #region IP && ping

        public static bool Send_ping(string adress)
        {
            // Returns false for any reply status other than Success and for a PingException. Other
            // exceptions reach the caller. The Ping is disposed in every case.
            bool pingable = false;
            Ping pinger = null;
            try
            {
                pinger = new Ping();
                PingReply reply = pinger.Send(adress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException ex) { Catch_exception(ex); }
            finally { if (pinger != null) { pinger.Dispose(); } }
            return pingable;
        }

        public static void Move_File(string source_file_path, string destination_file_path, bool delete_source_file)
        {
            // The destination is overwritten. The source is deleted only after the copy has
            // returned.
            File.Copy(source_file_path, destination_file_path, true);
            if (delete_source_file)
                File.Delete(source_file_path);
        }

        #endregion
        //Method that move all the data which has in the massager_file to the main file and the empty the message list
        public static void Add_line_to_log_file(string header, string data = "")
        {
            try
            {
                // Falls back to the default root when nothing has set the path yet, so logging
                // works even before the path is set.
                if (Application_local_folder_path == null) Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";
                // Each entry starts with hours.minutes.seconds.ten-thousandths and the day of the
                // month. Entries are queued first, so an entry whose file write failed stays
                // queued and is retried on the next call.
                Log_file_messages.Add(DateTime.Now.ToString("HH.mm.ss.ffff - dd") + ": " + header + ": " + data + "." + Environment.NewLine);
                for (int i = 0; i < Log_file_messages.Count(); i++)
                {
                    // All entries go to one file per run, named after Start_application_date_time.
                    // Every write error is swallowed.
                    File.AppendAllText(Application_local_folder_path + @"Logs\" + Start_application_date_time + ".txt", Log_file_messages[i]);
                    Log_file_messages.RemoveAt(i--);
                }
            }
            catch (Exception) { }
        }

        public static void Open_debug_file()
        {
        }
        #endregion
        #region Send feedback

        //Send a feedback via mail to VELTEVEX team
        public static void Send_Feedback(string subject, string message, bool attach_logs, string type)
        {
            try
            {
                // Without a network connection this replies with a failure event and touches no
                // files.
                if (!Network_connection)
                {
                    Publish(new SendFeedbackResponseEvent(false, @"Please Make Sure Your PC is Connected to the network."));
                    return;
                }
                // The configuration is chosen by application name, compared case-insensitively,
                // and by the feedback type parsed from its name. Enum.Parse throws on an unknown
                // name, and the catch turns that into a failure event.
                Selected_mail_configuration = Mails_configuration.Find(mail_conf => mail_conf.Application_type.ToUpper() == App_name.ToUpper() && mail_conf.Feedback_type == (MailFeedbackType)Enum.Parse(typeof(MailFeedbackType), type));//Bring the mail option according to the source use
                // The mail client is built only once, from the first configuration selected. Later
                // calls reuse it even when a different configuration is selected.
                if (Send_feedback_mail_api == null)//Create MailAPI only onces
                    Send_feedback_mail_api = new MailAPI(Selected_mail_configuration.Source_mail, Selected_mail_configuration.User_name, Selected_mail_configuration.Password, Selected_mail_configuration.Smtp, Selected_mail_configuration.Port);
                Send_feedback_mail_api.Release_mail();//Stop the connection
                List<string> attached_files_list = new List<string>();
                if (attach_logs)//if user wants to attches the logs generate bunch of files and send them as zip file
                {
                    // The system view file is appended to, never overwritten. It starts with the
                    // current time and then holds one "name: value" line per telemetry field, read
                    // from the telemetry response by enum index.
                    File.AppendAllText(Application_local_folder_path + @"Temp\system_view.txt", DateTime.Now.ToString() + Environment.NewLine);//Create a file that contain the system view this will be attach too

                    //Update all the system view into the file//
                    foreach (string value in Get_enum_as_list("TelemetryIndex", true))
                    {
                        string value_as_str = Robot_api.Response_info[Get_index_of_enum_value("ApiMessageId", "Telemetry")].api_parameters[Get_index_of_enum_value("TelemetryIndex", value)].parameter.ToString();
                        File.AppendAllText(Application_local_folder_path + @"Temp\system_view.txt", value + ": " + value_as_str + Environment.NewLine);
                    }
                    long system_info_files_size = new FileInfo(Application_local_folder_path + @"Temp\system_view.txt").Length;//Get the size of the info after update
                    DirectoryInfo directoryInfo = new DirectoryInfo(@"C:\RenbeLio\Robotools\Project\Files\Logs\");
                    // Tries the three newest log files, then two, then one. The first zip whose
                    // size plus the system view's size is below Max_size is attached together with
                    // the system view. Example: Max_size 1000 and a 200-byte view; three files zip
                    // to 900, giving 1100, so it is too big; two files zip to 700, giving 900, so
                    // they are attached. If even one file is too big, nothing is attached and a
                    // size note is added to the message.
                    for (int i = 3; i >= 1; i--)
                    {
                        List<string> files_to_attach = new List<string>();
                        files_to_attach.AddRange(directoryInfo.GetFiles().OrderByDescending(fi => fi.LastWriteTime).Take(i).Select(n => n.FullName).ToList());//extract 3 files from the log folder
                        Extract_files_to_zip(files_to_attach);// extract and zip all the 3 file and put it in another file
                        long attached_logs_file_size = new FileInfo(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip").Length;//Get the size of the zip file
                        if (attached_logs_file_size + system_info_files_size < Selected_mail_configuration.Max_size)// if the zip and the system info smaller the than the max size add to the list
                        {
                            attached_files_list.AddRange(new List<string>() { @"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip", (Application_local_folder_path + @"Temp\system_view.txt") });
                            break;
                        }
                        if (i == 1)
                        {
                            message += "</br>Erorr : The logs files bigger from valid size</br>Zip file size :" + attached_logs_file_size.ToString() + "</br>System view file size :" + system_info_files_size.ToString();

                        }
                    }
                }
                List<string> mail_address_list = new List<string>();
                // In debug mode the mail goes to a single fixed address instead of the configured
                // list.
                if (Get_debug_mode())
                {
                    mail_address_list.Add("debug.feedback@mail.example");

                }
                else mail_address_list = Selected_mail_configuration.Mail_adresses;

                Send_mail(Send_feedback_mail_api, mail_address_list, subject, message, attached_files: attached_files_list, font_size: "15");//Send mail
                if (attach_logs)//if user wants to attaches the logs clear the extracted folders
                {
                    // Clears the staging folder, the zip and the system view only when logs were
                    // requested. Without this, the appended system view would keep earlier runs'
                    // content.
                    Directory.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", true);
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\system_view.txt");
                }
                Publish(new SendFeedbackResponseEvent(true, @"Thank you for your feedback!"));
            }
            catch (Exception ex)
            {
                Catch_exception(ex);
                Publish(new SendFeedbackResponseEvent(false, ex.Message));
            }
        }
        #endregion
        #region Mail
        //Check if the mail address help from do you have mail address string
        public static bool Validate_Email_address(string email)
        {
            return MailAPI.Is_valid_email(email);
        }
        //Send a mail to the address which stores in mail address list and have the attaches in attached file list
        public static void Send_mail(MailAPI mail_api, List<string> mail_address, string subject, string message = "", List<string> cc_address = null, List<string> attached_files = null, string font = "Ariel", string font_size = "30")
        {
            // Passes everything straight to the mail client. Send_Feedback overrides only the font
            // size, with "15".
            mail_api.Send_Mail(mail_address, subject, message, cc_address, attached_files, font, font_size);
        }
        //gets a bunch of file and creates a zip file from the list
        public static void Extract_files_to_zip(List<string> files_to_attach)
        {
            try
            {
                // The staging folder is rebuilt empty each time, so the zip holds only this call's
                // files. The files are copied flat by name, so a repeated name makes File.Copy
                // throw.
                if (Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp"))
                {
                    Directory.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", true);//delete all the files extract
                }

                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp");
                foreach (string file_name in files_to_attach)
                {
                    File.Copy(file_name, @"C:\RenbeLio\Robotools\Project\Files\Temp\\zip temp\" + Path.GetFileName(file_name));
                }
                if (File.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip"))
                {
                    // The old zip is removed first because CreateFromDirectory fails when the
                    // target file already exists. An error in this method goes on to the caller,
                    // which reports it instead of reading a zip that was not made.
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
                }
                System.IO.Compression.ZipFile.CreateFromDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", @"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
            }

            catch (Exception) { throw; }
        }
        #endregion
        //Gets a path to a folder and a num of days and Deletes all the files that passed the deadline
        public static void Delete_old_log_file(string directory_path, int days_before)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(directory_path);
                List<string> files_to_delete = new List<string>();
                // Compares each file's creation time with now minus the given days, and only
                // top-level files are considered. Example: with 7 days, a file created 8 days ago
                // is deleted and one created 6 days ago is kept.
                files_to_delete.AddRange(directoryInfo.GetFiles().Where(n => n.CreationTime < DateTime.Now.AddDays(-days_before)).Select(n => n.FullName).ToList());
                foreach (string file in files_to_delete)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex) { Catch_exception(ex); }

        }
        //Make all the data in the data table in the same format (first letter capital and all other not)
        public static DataTable Order_datatable(ref DataTable data_table)
        {
            // Changes the table in place and returns the same object. Columns 0 to 7 are never
            // touched.
            for (int row = 0; row < data_table.Rows.Count; row++)
            {
                for (int column = 8; column < data_table.Rows[row].ItemArray.Count(); column++)
                {
                    if (!data_table.Rows[row][column].Equals(DBNull.Value))
                    {
                        // Each non-null cell is lowercased, and '_', '-' and '.' become spaces.
                        // Every non-empty word is then capitalised and joined with single spaces,
                        // with the trailing space cut. Example: "MAIN_board-v.2" becomes "Main
                        // Board V 2".
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().ToLower();
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace("_", " ");
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace("-", " ");
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace(".", " ");
                        List<string> words_list = data_table.Rows[row][column].ToString().Split(' ').ToList();
                        data_table.Rows[row][column] = string.Empty;
                        for (int word = 0; word < words_list.Count(); word++)
                        {
                            if (words_list[word] != "")
                                data_table.Rows[row][column] = data_table.Rows[row][column] + Char.ToUpper(words_list[word][0]).ToString() + words_list[word].Substring(1) + " ";
                        }
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().TrimEnd(' ');
                    }
                }
            }
            return data_table;
        }

        public static List<string> Get_all_robot_configurations(RobotType robot_type)
        {
            // Returns the Configuration of every version row for this robot type, as strings, in
            // table order. Duplicates are kept.
            return Software_version_table.FindAll(configurations => configurations.Robot_type == robot_type.GetHashCode()).Select(configuration => configuration.Configuration).ToList().ConvertAll(x => x.ToString());
        }
    }
}
