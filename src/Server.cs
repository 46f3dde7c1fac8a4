/*
 * Runs the server's long-lived background worker and defines a string dictionary that can be
 * written to and read from XML. The worker first waits for the client to come up, then publishes
 * the debug window settings, checks the network and language, looks for files to download and
 * local files, prunes old logs and records the available serial ports. It then loops forever: each
 * pass picks the first state the validity check accepts and runs one unit of work for it. Most
 * units take the head of a shared collection and remove it once handled, so the next pass moves on
 * to the next item or to another state. The Finish state pauses the loop until the pause event is
 * set again.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Server.API;
using Server.Events;

namespace Server
{
    public static partial class Manager
    {
        static async void Background_tasks_handler()
        {
            // Blocks with no timeout until the client-up event is signalled, so none of the
            // startup work runs before the client exists.
            Client_up_pause_event.WaitOne(Timeout.Infinite);

            Add_line_to_log_file("Client Up", "Project type - " + Project_type.ToString());
            // Sends the debug window and auto-start flags to subscribers once, before any robot
            // work starts.
            Publish(new DebugWindowConfigurationEvent(Debug_show_params_window, Debug_show_raw_data_window, Debug_show_selection_window, Debug_show_graph_window, Enable_excel_file, Debug_auto_start_enable, Robot_sleep_mode_enable));

            Check_network_connection();
            Get_selected_language(GlobalVariables.Selected_language);

            Thread.Sleep(300);
            Check_for_new_files_to_download(Project_type);
            Check_for_local_files();
            // Prunes the temp folder and the fixed logs folder, each with its own limit argument
            // (1 and 7).
            Delete_old_log_file(Application_local_folder_path + "Temp\\", 1);
            Delete_old_log_file("C:\\RenbeLio\\Robotools\\Project\\Files\\Logs\\", 7);

            // The retry limit and the starting state are set before the loop, so the validity
            // check sees them from its first pass.
            Backgrownd_thread_state_max_retry = 10;
            Background_thread_state = GlobalVariables.BackgroundThreadState.Start;

            GlobalVariables.BackgroundThreadState last_state = GlobalVariables.BackgroundThreadState.Start;
            string available_port_names = "";
            // Logs the ports the communication device reports and, separately, every serial port
            // the OS lists, so the two can be compared in the log; each list ends with a trailing
            // ", " and an empty list logs an empty string.
            foreach (var item in Robot_api.Communication_device.Get_available_port_names())
            {
                available_port_names += item + ", ";
            }
            Add_line_to_log_file("Available port names", available_port_names);

            available_port_names = "";
            var port_names = SerialPort.GetPortNames();
            foreach (var item in port_names)
            {
                available_port_names += item + ", ";
            }
            Add_line_to_log_file("All port names", available_port_names);

            while (true)
            {
                try
                {
                    #region Select Background Task
                    // Waits here on every pass while the pause event is reset; Finish resets it,
                    // so the loop sleeps until something sets it again.
                    Robot_background_thread_pause_event.WaitOne(Timeout.Infinite);

                    // Enum.GetValues returns the values in ascending numeric order, so declaration
                    // value order is the priority order: the lowest-valued state that passes the
                    // check wins. If none passes, the state from the last pass is kept.
                    foreach (GlobalVariables.BackgroundThreadState state in Enum.GetValues(typeof(GlobalVariables.BackgroundThreadState)))
                    {
                        if (Backgrownd_thread_state_is_vaild(state))
                        {
                            Background_thread_state = state;
                            break;
                        }
                    }

                    // Logs only on a change of state, so a state that repeats across many passes
                    // is written once.
                    if (last_state != Background_thread_state) Add_line_to_log_file("Background Thread State", Background_thread_state.ToString());
                    last_state = Background_thread_state;

                    switch (Background_thread_state)
                    {
                        #region search_robot_configuration
                        case GlobalVariables.BackgroundThreadState.Search_robot_configuration:
                            Robot_info.Robot_configuration_recived = Find_robot_configuration();
                            if (!Robot_info.Robot_configuration_recived)
                                Add_line_to_log_file("Search Robot Configuration",
                                    "Robot_type - " + Robot_info.Robot_type.ToString() + ", Mainboard version - " + Robot_info.Mainboard_version.ToString());
                            break;
                        #endregion

                        #region get_settings
                        case GlobalVariables.BackgroundThreadState.Get_settings:
                            int eeprom_param_value;
                            Get_robot_settings(TIME_FOR_ROBOT_RESPONSE, LONG_TIME_FOR_ROBOT_RESPONSE);
                            // Reads the debug bitmap after the settings load and publishes it as
                            // an EEPROM parameter response, using the enum index of the parameter
                            // name as its id.
                            eeprom_param_value = (int)Get_debug_bitmap();
                            Publish(new EepromParameterResponseEvent((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"), eeprom_param_value, "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"));
                            break;
                        #endregion

                        #region renew_network_connection
                        case GlobalVariables.BackgroundThreadState.Renew_network_connection:
                            // Each pass logs, rechecks the network, counts one retry and waits 3
                            // seconds, which paces the retries; the counter is presumably read by
                            // the validity check to stop retrying.
                            Add_line_to_log_file("Renew Network Connection", "network state - " + Network_connection.ToString() + ", communication retry - " + Renew_communication_retry);
                            Check_network_connection();
                            Renew_communication_retry++;
                            Thread.Sleep(3000);
                            break;
                        #endregion

                        #region insert_new_translations
                        case GlobalVariables.BackgroundThreadState.Insert_new_traslations:
                            // Is_update on the head entry chooses between updating an existing
                            // translation and inserting a new one; either way the head is removed
                            // afterwards so the next pass takes the next key.
                            if (GlobalVariables.New_translation_keys.First().Is_update) Update_traslation_data_base(GlobalVariables.New_translation_keys.First());
                            else Insert_new_traslations(GlobalVariables.New_translation_keys.First());
                            GlobalVariables.New_translation_keys.Remove(GlobalVariables.New_translation_keys.First());
                            break;
                        #endregion

                        #region download_files
                        case GlobalVariables.BackgroundThreadState.Download_files:
                            try
                            {
                                Publish(new ServerPropertiesEvent(GlobalVariables.Tests_type_table, GlobalVariables.Software_version_table, null, null, Work_offline, true, Remote_server_files_to_download.Count));
                                // Keys are the sources passed to File_download_http and values are
                                // the local target paths; an existing target is deleted first so
                                // the download writes a fresh file.
                                if (File.Exists(Remote_server_files_to_download.Values.First())) { File.Delete(Remote_server_files_to_download.Values.First()); } 
                                await File_download_http(Remote_server_files_to_download.Keys.First(), Remote_server_files_to_download.Values.First());
                                
                                // The BLE zip entry is removed only when extraction succeeds, so a
                                // failed extract leaves it at the head and it is tried again on a
                                // later pass. Download_ble_files_success is set true and then
                                // replaced by the extract result, and the two driver install
                                // states check it.
                                if (Remote_server_files_to_download.Values.First().EndsWith("Robotools Ble.zip"))
                                {
                                    Download_ble_files_success = true;

                                    if (Directory.Exists("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\")) Delete_all_files("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\");
                                    Download_ble_files_success = Extract_ble_zip();

                                    if (Download_ble_files_success) Remote_server_files_to_download.Remove(Remote_server_files_to_download.Keys.First());
                                }
                                else Remote_server_files_to_download.Remove(Remote_server_files_to_download.Keys.First());

                            }
                            catch (Exception e)
                            {
                                // On any failure the entry stays in the collection, so the same
                                // file is tried again; subscribers are told the HTTP download
                                // failed.
                                Publish(new ServerPropertiesEvent(GlobalVariables.Tests_type_table, GlobalVariables.Software_version_table, "HTTP files download Failed", Network_connection, Work_offline, null, null));
                                Catch_exception(e, "Background_tasks_handler", 2709);
                            }
                            break;
                        #endregion

                        #region download_files_tamlates
                        case GlobalVariables.BackgroundThreadState.Download_files_tamlates:
                            try
                            {
                                // Waits the long robot-response time before extracting;
                                // Local_db_tamplates_exist is set only if the extract does not
                                // throw.
                                Thread.Sleep(LONG_TIME_FOR_ROBOT_RESPONSE);
                                Extract_zip_file(Application_local_folder_path + "Local DB Tamplate.zip", Application_local_folder_path + "Local DB\\");
                                Local_db_tamplates_exist = true;
                            }
                            catch (Exception e) { Catch_exception(e, "Background_tasks_handler", 2767, "Local DB templates extract failed"); }

                            break;
                        #endregion

                        #region download_local_db
                        case GlobalVariables.BackgroundThreadState.Download_loacl_db:

                            // The close event stays reset from here until Finish sets it, so
                            // anything waiting on it is held while table backups are pending.
                            Close_app_auto_reset_event.Reset();

                            var databaseAPI = new AccessOleDbAPI
                            {
                                Database_path = "C:\\RenbeLio\\Robotools\\Project\\Files\\Local DB",
                                Database_initial_catalog = Remote_sql_server_tables_to_backup.First().Database_initial_catalog,
                                Database_username = "RoboTools",
                                Database_password = "<DATABASE_PASSWORD>"
                            };
                            DateTime local_db_last_update_time = databaseAPI.Get_last_updated_date_time(Remote_sql_server_tables_to_backup.First().Table_name);

                            // A table is backed up only when the remote copy was modified after
                            // the local one, e.g. local 10:00 and remote 11:00 copies it, while
                            // local 11:00 and remote 10:00 skips it.
                            if (local_db_last_update_time < Remote_sql_server_tables_to_backup.First().Last_modify)
                            {
                                Add_line_to_log_file("Local Db Test", "Table name - " + Remote_sql_server_tables_to_backup.First().Table_name +
                                    ", local db last update - " + local_db_last_update_time.ToString() +
                                    ", remote db last update - " + Remote_sql_server_tables_to_backup.First().Last_modify);

                                Publish(new ServerPropertiesEvent(GlobalVariables.Tests_type_table, GlobalVariables.Software_version_table, null, null, Work_offline, true, Remote_sql_server_tables_to_backup.Count, null, true));
                                DataTable native_table = Remote_sql_server_tables_to_backup.First().Table;

                                // native_table is the same DataTable as the head entry's Table, so
                                // the added column and the row stamps below land in the table that
                                // is backed up. Every row gets the current time as dd/MM/yyyy
                                // HH:mm:ss text.
                                if (!native_table.Columns.Contains("last update date")) native_table.Columns.Add("last update date");
                                foreach (DataRow row in Remote_sql_server_tables_to_backup.First().Table.Rows)
                                {
                                    row["last update date"] = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                                }

                                databaseAPI.Backup_sql_table_to_mdb_files(native_table, Remote_sql_server_tables_to_backup.First().Table_name, true);
                                native_table = null;
                            }

                            // The head entry is removed whether or not it was copied, so each
                            // table is compared once per pass through the collection.
                            Remote_sql_server_tables_to_backup.Remove(Remote_sql_server_tables_to_backup.First());

                            databaseAPI = null;
                            break;
                        #endregion

                        #region download_stm_files
                        case GlobalVariables.BackgroundThreadState.Download_stm_files:
                            try
                            {
                                // Same pattern as the template extract: wait, extract to the fixed
                                // folder, and set Stm_files_exist only if no exception is thrown;
                                // the state is logged either way.
                                Thread.Sleep(LONG_TIME_FOR_ROBOT_RESPONSE);
                                Extract_zip_file(Application_local_folder_path + "STM Software Programmer.zip", "C:\\RenbeLio\\");
                                Stm_files_exist = true;
                                Add_line_to_log_file("Check For STM Files", "State - " + Stm_files_exist.ToString());
                            }
                            catch (Exception e)
                            {
                                Catch_exception(e, "Background_tasks_handler", 2796, "STM files extract failed");
                                Add_line_to_log_file("Check For STM Files", "State - " + Stm_files_exist.ToString());
                            }
                            break;
                        #endregion

                        #region install_ble_drivers
                        case GlobalVariables.BackgroundThreadState.Install_ble_drivers:

                            // Both driver installs run only after the BLE files downloaded and
                            // extracted successfully.
                            if (Download_ble_files_success) Install_com0com_driver();
                            break;
                        #endregion

                        #region install_ble_dongle_drivers
                        case GlobalVariables.BackgroundThreadState.Install_dongle_drivers:

                            if (Download_ble_files_success) Install_ble_dongle_driver();
                            break;
                        #endregion

                        #region save_debug_param
                        case GlobalVariables.BackgroundThreadState.Save_debug_param:
                            // Writes one queued debug selection row to the Excel file per pass,
                            // then removes it.
                            Add_debug_row_to_excel(Debug_selection_data_to_save.First());
                            Debug_selection_data_to_save.Remove(Debug_selection_data_to_save.First());
                            break;
                        #endregion

                        #region build api message
                        case GlobalVariables.BackgroundThreadState.Build_api_message:
                            Publish(new ApiMessageTypeEvent(Get_api_messges()));
                            break;
                        #endregion

                        #region finish
                        case GlobalVariables.BackgroundThreadState.Finish:
                            // Signals close waiters, tells subscribers that no download is in
                            // progress (count 0, no error text) and pauses the loop at its wait.
                            Close_app_auto_reset_event.Set();
                            Publish(new ServerPropertiesEvent(GlobalVariables.Tests_type_table, GlobalVariables.Software_version_table, string.Empty, Network_connection, Work_offline, false, 0));
                            Robot_background_thread_pause_event.Reset();
                            break;
                        #endregion                   
                        default:
                            break;
                    }
                    #endregion
                    #region catch
                } catch (Exception e)
                {
                    // Any exception in a pass is logged and the loop goes on to the next pass, so
                    // a failing state is tried again if it is still the first valid one.
                    Catch_exception(e, "Background_tasks_handler", 2824, "Background Thread");
                }
                #endregion
            }
        }
    }

    /// <summary>
    /// StringDictionary that serializes to XML as a list of Pair elements with Name and Value
    /// attributes. StringDictionary stores keys in lower case, so written names come out
    /// lower-cased.
    /// </summary>
    public class SerializableStringDictionary : StringDictionary, IXmlSerializable
    {
        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable answer when no schema is supplied.
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Reads nodes until the end element whose name equals the runtime type name, so the
            // wrapping element must carry that name. Every node visited must have a Name attribute
            // or a FormatException is thrown. A missing Value stores null, and a repeated Name
            // overwrites the earlier value through the indexer.
            while (reader.Read()
                    && !(reader.NodeType == System.Xml.XmlNodeType.EndElement
                        && reader.LocalName == this.GetType().Name))
            {
                string key = reader["Name"];
                if (key == null) throw new System.FormatException();
                string value = reader["Value"];
                this[key] = value;
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes one Pair element per entry inside whatever element the caller has already
            // opened, which is the shape ReadXml expects back.
            foreach (DictionaryEntry entry in this)
            {
                writer.WriteStartElement("Pair");
                writer.WriteAttributeString("Name", (string)entry.Key);
                writer.WriteAttributeString("Value", (string)entry.Value);
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
