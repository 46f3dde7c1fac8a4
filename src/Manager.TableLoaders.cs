/*
 * Turns query results from the SQL database into in-memory lists on GlobalVariables and Manager,
 * and manages the interface language and its cached translation table. The device, command and
 * result loaders attach each row to a test already in GlobalVariables.Tests_type_table, matched by
 * Test_id. They must therefore run in that order: commands look up their device in the test's
 * Devices, and results are attached to a command matched by Command_id and Loop_id. Most loaders
 * reset their target list first, and on failure they notify, set Network_connection to false and
 * report through Catch_exception; Get_selected_language then skips its query while that flag is
 * false. Select_language saves the choice and calls Get_selected_language, which rebuilds
 * Languages_dictionary from the Translations table and writes it as JSON into settings;
 * Load_default_app_translations reads that JSON back with the same serializer settings.
 */
#region References

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Server;
using Server.API;
using Server.Events;
using Server.Properties;
using Newtonsoft;
using System.Diagnostics;
using System.IO.Compression;
using System.Net.Sockets;
using Newtonsoft.Json.Serialization;
using Timer = System.Windows.Forms.Timer;
using Newtonsoft.Json;
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using Application = System.Windows.Forms.Application;
using ComboBox = System.Windows.Forms.ComboBox;
using Encoding = System.Text.Encoding;
using Formatting = Newtonsoft.Json.Formatting;

#endregion

namespace Server
{
    public static partial class Manager
    {
        //------------------------------------------------------------------------------------


        #region Methods

        #region Database methods

        /// <summary>
        /// Insert test command table to list of commands.
        /// </summary>
        /// <param name="data_table">Test_commands_table</param>
        public static void Insert_test_commands_table_to_list(DataTable data_table)
        {
            // One try covers the whole loop, so the first bad row stops the load. Commands already
            // appended to their tests stay there, and later rows are skipped.
            try
            {
                // Every row becomes a new command added to its test, with no check for duplicates.
                // Loading the same table twice therefore doubles each test's command list.
                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {

                    var command = new GlobalVariables.TestCommandType();

                    // Each field is guarded by both a column-exists check and a DBNull check. A
                    // query that leaves out a column, or a null cell, keeps the TestCommandType
                    // default instead of throwing. The (int) and (bool) casts unbox the cell, so
                    // the column's stored type must match exactly; a smallint or bigint column
                    // throws InvalidCastException and ends the load.
                    if (data_table.Columns.Contains("Test Id") && row["Test Id"] != DBNull.Value)
                        command.Test_id = (int) row["Test Id"];

                    if (data_table.Columns.Contains("Command Id") && row["Command Id"] != DBNull.Value)
                        command.Command_id = (int) row["Command Id"];

                    // A boxed int unboxes straight to the enum. A number with no matching
                    // CommandFunctions member is kept as is, with no error.
                    if (data_table.Columns.Contains("Command Function Id") &&
                        row["Command Function Id"] != DBNull.Value)
                        command.Command_function =
                            (GlobalVariables.CommandFunctions) row["Command Function Id"];

                    if (data_table.Columns.Contains("Command Name") && row["Command Name"] != DBNull.Value)
                        command.Command_name = row["Command Name"].ToString();

                    if (data_table.Columns.Contains("API Message ID") && row["API Message ID"] != DBNull.Value)
                        command.Api_message_id = (int) row["API Message ID"];

                    if (data_table.Columns.Contains("Api Message Type") && row["Api Message Type"] != DBNull.Value)
                        command.Api_message_type = (int) row["Api Message Type"];

                    // Parsing the cell's text accepts any numeric column type, for example "3"
                    // gives 3. Text outside 0–255, or not a number, makes TryParse write 0 into
                    // the field.
                    if (data_table.Columns.Contains("Sub Api Message Type") &&
                        row["Sub Api Message Type"] != DBNull.Value)
                        byte.TryParse(row["Sub Api Message Type"].ToString(), out command.Sub_api_message_type);

                    if (data_table.Columns.Contains("Wait For Result") && row["Wait For Result"] != DBNull.Value)
                        command.Wait_for_result = (bool) row["Wait For Result"];

                    if (data_table.Columns.Contains("Parameters") && row["Parameters"] != DBNull.Value)
                        command.Parameters = row["Parameters"].ToString();

                    if (data_table.Columns.Contains("User Message") && row["User Message"] != DBNull.Value)
                        command.User_message = row["User Message"].ToString();

                    if (data_table.Columns.Contains("Image Path") && row["Image Path"] != DBNull.Value)
                        command.Image_path = row["Image Path"].ToString();

                    if (data_table.Columns.Contains("Pass Next Command") && row["Pass Next Command"] != DBNull.Value)
                        command.Pass_next_command = (int) row["Pass Next Command"];

                    // Read as text, unlike the int Pass_next_command, so any column type is
                    // accepted here.
                    if (data_table.Columns.Contains("Fail Next Command") && row["Fail Next Command"] != DBNull.Value)
                        command.Fail_next_command = row["Fail Next Command"].ToString();

                    if (data_table.Columns.Contains("Pass User Message") && row["Pass User Message"] != DBNull.Value)
                        command.Pass_user_message = row["Pass User Message"].ToString();

                    if (data_table.Columns.Contains("Pass Image Path") && row["Pass Image Path"] != DBNull.Value)
                        command.Pass_Image_Path = row["Pass Image Path"].ToString();

                    if (data_table.Columns.Contains("Fail User Message") && row["Fail User Message"] != DBNull.Value)
                        command.Fail_user_message = row["Fail User Message"].ToString();

                    if (data_table.Columns.Contains("Fail Image Path") && row["Fail Image Path"] != DBNull.Value)
                        command.Fail_Image_Path = row["Fail Image Path"].ToString();

                    // Enum.TryParse matches a member name, case-sensitively, or a numeric string.
                    // When parsing fails, the out field is set to the enum's zero value rather
                    // than left alone.
                    if (data_table.Columns.Contains("Ok Button Text") && row["Ok Button Text"] != DBNull.Value)
                        Enum.TryParse(row["Ok Button Text"].ToString(), out command.Ok_button_text);

                    if (data_table.Columns.Contains("Cancel Button Text") && row["Cancel Button Text"] != DBNull.Value)
                        Enum.TryParse(
                            row["Cancel Button Text"].ToString(),
                            out command.Cancel_button_text);

                    // Internal command and test ids are read like the other int columns. An
                    // unboxing mismatch here also ends the whole load.
                    if (data_table.Columns.Contains("Internal Command ID") && row["Internal Command ID"] != DBNull.Value)
                        command.Internal_command_id = (int) row["Internal Command ID"];

                    if (data_table.Columns.Contains("Internal Test ID") && row["Internal Test ID"] != DBNull.Value)
                        command.Internal_test_id = (int) row["Internal Test ID"];

                    if (data_table.Columns.Contains("Max Communication Retry") &&
                        row["Max Communication Retry"] != DBNull.Value)
                        command.Max_communication_retry = (int) row["Max Communication Retry"];

                    if (data_table.Columns.Contains("Delay") && row["Delay"] != DBNull.Value)
                        command.Delay = (int) row["Delay"];

                    if (data_table.Columns.Contains("Is Cancel Button Stop Test") &&
                        row["Is Cancel Button Stop Test"] != DBNull.Value)
                        command.Is_cancel_button_stop_test = (bool) row["Is Cancel Button Stop Test"];

                    if (data_table.Columns.Contains("Loop Id") && row["Loop Id"] != DBNull.Value)
                        command.Loop_id = (int) row["Loop Id"];

                    // The device lookup uses command.Test_id, which is set earlier from this same
                    // row. It is left at its default if the "Test Id" column is missing. Devices
                    // must already be loaded into the test by Insert_test_devices_table_to_list,
                    // or Find returns the list element's default value and the command gets no
                    // device link.
                    if (data_table.Columns.Contains("Device Id") && row["Device Id"] != DBNull.Value)
                    {
                        command.Device_id = (int) row["Device Id"]; // Connect between Device type to commnad.

                        command.Device_type =
                            GlobalVariables.Tests_type_table
                                .Find(test => test.Test_id == command.Test_id)
                                .Devices
                                .Find(device => device.Device_id == command.Device_id);
                    }

                    // Finds the owning test by Test_id. If no test has that id, Find returns null,
                    // the .Test_commands access throws NullReferenceException, and the catch ends
                    // the load.
                    GlobalVariables.Tests_type_table
                        .Find(test => test.Test_id == command.Test_id)
                        .Test_commands.Add(command);
                }
            }
            catch (Exception ex)
            {
                // The same three failure steps recur in most loaders: a user notification,
                // clearing Network_connection, and reporting the exception with the method name
                // and a short description.
                Send_notifications("There is a problem with SQL data.");

                // Clearing the flag makes Get_selected_language return without querying until
                // something sets it true again.
                Network_connection = false;

                Catch_exception(ex, "Insert_test_commands_table_to_list", 6568, "Insert Test commands table");
            }
        }

        /// <summary>
        /// Inster test device table to list of devices.
        /// </summary>
        /// <param name="data_table">Test_device_types</param>
        public static void Insert_test_devices_table_to_list(DataTable data_table)
        {
            // Unlike the command loader, there are no column-exists checks. A column missing from
            // the query makes the DataRow indexer throw ArgumentException, which lands in the
            // catch.
            try
            {
                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    // One device row is added to one test; the same Device_id may appear under
                    // several tests.
                    var device = new GlobalVariables.TestDeviceType();

                    if (row["Test ID"] != DBNull.Value)
                        device.Test_id = (int) row["Test ID"];

                    if (row["Device ID"] != DBNull.Value)
                        device.Device_id = (int) row["Device ID"];

                    // Device and robot types are unboxed straight into enums, so the columns must
                    // hold int values.
                    if (row["Device Type"] != DBNull.Value)
                        device.Device_type = (GlobalVariables.DeviceType) row["Device Type"];

                    if (row["Robot Type"] != DBNull.Value)
                        device.Robot_type = (GlobalVariables.RobotType) row["Robot Type"];

                    if (row["Device Name"] != DBNull.Value)
                        device.Device_name = row["Device Name"].ToString();

                    // All spaces are removed from the port name, so "COM 3" becomes "COM3".
                    if (row["Default Com"] != DBNull.Value)
                        device.Default_com = row["Default Com"].ToString().Replace(" ", "");

                    // Must run before Insert_test_commands_table_to_list, because commands resolve
                    // Device_type from this Devices list. An unknown Test_id throws
                    // NullReferenceException here and stops the load.
                    GlobalVariables.Tests_type_table
                        .Find(test => test.Test_id == device.Test_id)
                        .Devices.Add(device);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_test_devices_table_to_list", 6605, "Insert Test devices table");
            }
        }

        /// <summary>
        /// Insert test result table to list of test_results.
        /// </summary>
        /// <param name="data_table">Test_results table.</param>
        public static void Insert_test_results_table_to_list(DataTable data_table)
        {
            // Must run after both tests and commands are loaded, because each result is attached
            // to an existing command.
            try
            {
                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    // Each row is one expected result of one command; one command can hold several
                    // results, in row order.
                    var test_result = new GlobalVariables.TestResultType();

                    if (row["Test Id"] != DBNull.Value) test_result.Test_id = (int) row["Test Id"];

                    if (row["Command Id"] != DBNull.Value) test_result.Command_id = (int) row["Command Id"];

                    if (row["Result Name"] != DBNull.Value) test_result.Result_name = row["Result Name"].ToString();

                    if (row["Result Index"] != DBNull.Value) test_result.Result_index = (int) row["Result Index"];

                    if (row["Min Expected Value"] != DBNull.Value)
                        test_result.Min_expected_value =
                            (int) row["Min Expected Value"];

                    if (row["Max Expected Value"] != DBNull.Value)
                        test_result.Max_expected_value =
                            (int) row["Max Expected Value"];

                    // Whether this column is non-null also selects the result function: a row with
                    // expected values is set to Equal_to_value. Otherwise Result_function keeps
                    // the TestResultType default.
                    if (row["Expected Values"] != DBNull.Value)
                    {
                        test_result.Expected_values =
                            GlobalFunctions.Convert_db_string_format_to_List_int(row["Expected Values"]
                                .ToString());

                        test_result.Result_function = GlobalVariables.TestResultFunctions.Equal_to_value;
                    }

                    // The analyze function is unboxed from an int column straight into the enum.
                    if (row["Analize Function"] != DBNull.Value)
                        test_result.Analize_function = (GlobalVariables.ResultAnalizeFunction) row["Analize Function"];

                    if (row["Sampling Time"] != DBNull.Value) test_result.Sampling_time = (int) row["Sampling Time"];

                    if (row["Sampling Number"] != DBNull.Value)
                        test_result.Sampling_number =
                            (int) row["Sampling Number"];

                    if (row["Sampling Delay"] != DBNull.Value) test_result.Sampling_delay = (int) row["Sampling Delay"];

                    if (row["Sampling Timeout"] != DBNull.Value)
                        test_result.Sampling_timeout =
                            (int) row["Sampling Timeout"];

                    if (row["Required Value Min"] != DBNull.Value)
                        test_result.Required_value_min =
                            (int) row["Required Value Min"];

                    if (row["Required Value Max"] != DBNull.Value)
                        test_result.Required_value_max =
                            (int) row["Required Value Max"];

                    // Loop Id is the only optional column in this loader. When it is absent,
                    // Loop_id stays at its default and matches only commands whose Loop_id was
                    // also left at the default.
                    if (data_table.Columns.Contains("Loop Id") && row["Loop Id"] != DBNull.Value)
                        test_result.Loop_id = (int) row["Loop Id"];

                    // A two-step lookup: first the test by Test_id, then the first command in it
                    // with the same Command_id and Loop_id. The same command id can appear in
                    // several loops, so Loop_id tells them apart. A missing test or command makes
                    // Find return null, and the chained call throws NullReferenceException into
                    // the catch.
                    GlobalVariables.Tests_type_table
                        .Find(
                            test => test.Test_id ==
                                    test_result.Test_id) // find test with the same id.
                        .Test_commands.Find(
                            command => command.Command_id == test_result.Command_id &&
                                       command.Loop_id == test_result
                                           .Loop_id) // find command with the same command id and loop id. 
                        .Test_Results.Add(test_result); // add to command. 
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_test_results_table_to_list", 6673, "Insert Test results table");
            }
        }

        /// <summary>
        /// Insert Model table to list of robot models.
        /// </summary>
        /// <param name="data_table">Model table</param>
        public static void Insert_model_table_to_list(DataTable data_table)
        {
            // The list is replaced before the try. After a failure it keeps only the models
            // converted before the bad row, and the earlier list is gone.
            GlobalVariables.Robot_models_table = new List<GlobalVariables.RobotModel>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var model = new GlobalVariables.RobotModel();

                    // The product family id goes into the model's robot_type as a plain int.
                    if (row["product family id"] != DBNull.Value)
                        model.robot_type = (int) row["product family id"];
                    if (row["model id"] != DBNull.Value)
                        model.model_id = (int) row["model id"];
                    if (row["model name"] != DBNull.Value)
                        model.model_name = row["model name"].ToString();
                    if (row["product line name"] != DBNull.Value)
                        model.product_line_name = row["product line name"].ToString();
                    GlobalVariables.Robot_models_table.Add(model);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Unlike the other loaders, this one reports the failure with a titled user
                // message instead of Send_notifications.
                Show_user_message("SQL DATA", "There is a problem with SQL data.", null);

                Network_connection = false;

                Catch_exception(ex, "Insert_model_table_to_list", 6707, "Insert model table");
            }
        }

        /// <summary>
        /// Insert software version table to list of software versions.
        /// </summary>
        /// <param name="data_table">Software versions table.</param>
        public static void Insert_software_versions_table_to_list(DataTable data_table)
        {
            // Replaced before the try, so a failure leaves a partly filled list in place of the
            // old one.
            GlobalVariables.Software_version_table = new List<GlobalVariables.SoftwareVerions>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var software_version = new GlobalVariables.SoftwareVerions();

                    if (row["Robot Type"] != DBNull.Value)
                        software_version.Robot_type = (int) row["Robot Type"];

                    if (row["Configuration"] != DBNull.Value)
                        software_version.Configuration = (int) row["Configuration"];

                    // Mainboard versions are stored as one formatted string cell, and
                    // GlobalFunctions turns it into a list of ints.
                    if (row["Mainboard Versions"] != DBNull.Value)
                        software_version.Mainboard_versions =
                            GlobalFunctions.Convert_db_string_format_to_List_int(row["Mainboard Versions"].ToString());

                    if (row["Software Version Path"] != DBNull.Value)
                        software_version.Software_version_path = row["Software Version Path"].ToString();

                    if (row["Software Version Release Id"] != DBNull.Value)
                        software_version.software_version_release_id = (int) row["Software Version Release Id"];

                    if (row["Software Version Test Id"] != DBNull.Value)
                        software_version.software_version_test_id = (int) row["Software Version Test Id"];

                    // ESB uses the string-list form of the same helper, so the entries stay text.
                    if (row["ESB"] != DBNull.Value)
                        software_version.esb = GlobalFunctions.Convert_db_string_format_to_List(row["ESB"].ToString());

                    if (row["Comments"] != DBNull.Value)
                        software_version.comments = row["Comments"].ToString();

                    if (row["ROM CRC"] != DBNull.Value)
                        software_version.Rom_crc = (int) row["ROM CRC"];

                    // Enum.Parse accepts a member name or a numeric string. Any other text throws
                    // ArgumentException, which ends the load, unlike the TryParse calls in the
                    // command loader, which fall back to zero.
                    if (row["Cpu Memory Size"] != DBNull.Value)
                        software_version.cpu_memory_size =
                            (GlobalVariables.RobotCpuMemorySize) Enum.Parse(
                                typeof(GlobalVariables.RobotCpuMemorySize),
                                row["Cpu Memory Size"].ToString());

                    GlobalVariables.Software_version_table.Add(software_version);
                }

                #endregion

                // Published only after every row converted, with both the raw table and the
                // finished list. A failure in the loop skips this event.
                Publish(new ServerSettingEvent(data_table,
                    GlobalVariables.Software_version_table));
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_software_versions_table_to_list", 6761, "Insert software version");
            }
        }

        /// <summary>
        /// Insert debu info table to list of Debug infos.
        /// </summary>
        /// <param name="data_table">Debug_info table.</param>
        public static void Insert_debug_info_table_to_list(DataTable data_table)
        {
            // Replaced before the try, so on failure the list holds only the entries built before
            // the bad row.
            GlobalVariables.Debug_info_Table = new List<GlobalVariables.DebugInfoType>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var debu_type = new GlobalVariables.DebugInfoType();
                    // Reset for each parameter of the current row; it records whether this name
                    // already appeared earlier in the same row.
                    bool is_duplicated_param;

                    if (row["product family id"] != DBNull.Value)
                        debu_type.Robot_type = (GlobalVariables.RobotType) row["product family id"];

                    if (row["Debug Type"] != DBNull.Value)
                        debu_type.Debug_id = (int) row["Debug Type"];

                    if (row["Debug Name"] != DBNull.Value)
                        debu_type.Debug_name = row["Debug Name"].ToString();

                    if (row["Row Prefix"] != DBNull.Value)
                        debu_type.Row_prefix = row["Row Prefix"].ToString();

                    if (row["Debug Row Number"] != DBNull.Value)
                        debu_type.Debug_row_number = (int) row["Debug Row Number"];

                    if (row["Debug Row Param Count"] != DBNull.Value)
                        debu_type.Debug_row_param_count = (int) row["Debug Row Param Count"];

                    if (row["Debug String"] != DBNull.Value)
                        debu_type.Debug_string = row["Debug String"].ToString();

                    if (row["Debug Group Name"] != DBNull.Value)
                        debu_type.Debug_gruop_name = row["Debug Group Name"].ToString();

                    // Reads "Param 1", "Param 2" and so on, up to "Param 150", stopping at the
                    // first null. If Param 1 and Param 2 are set, Param 3 is null and Param 4 is
                    // set, only two parameters are kept. A row whose values run up to a column the
                    // table lacks makes the indexer throw.
                    for (int i = 1; i <= 150; i++)
                    {
                        if (row["Param " + i] != DBNull.Value)
                        {
                            // Only names within this row are compared. For parameters named X, Y,
                            // X the flags are false, false, true, so only the second and later
                            // copies are marked.
                            is_duplicated_param = debu_type.Debug_data.Find(name => name.Name == row["Param " + i].ToString()) != null;

                            debu_type.Debug_data.Add(new GlobalVariables.DebugInfoType.DebugParametersType
                                {Name = row["Param " + i].ToString(), 
                                Is_duplicated = is_duplicated_param});
                        }
                        else
                        {
                            break;
                        }
                    }


                    // Rows are added in query order; each row is one debug line of its Debug_id
                    // group.
                    GlobalVariables.Debug_info_Table.Add(debu_type);
                }

                #endregion

                // A second pass, because the count needs the whole table. Each entry gets the
                // number of rows sharing its Debug_id, whatever its robot type: three rows with
                // Debug_id 5 each get Debug_row_count 3. The pass compares every entry with every
                // other, so its cost grows with the square of the row count.
                for (int i = 0; i < GlobalVariables.Debug_info_Table.Count(); i++)// for each debug
                    GlobalVariables.Debug_info_Table[i].Debug_row_count = GlobalVariables.Debug_info_Table.FindAll((same_debug_type =>
                        same_debug_type.Debug_id == GlobalVariables.Debug_info_Table[i].Debug_id)).Count(); // add count of rows. 
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_debug_info_table_to_list", 6828, "Insert debug info");
            }
        }

        /// <summary>
        /// Update robot_user_messages to list of robot messages.
        /// </summary>
        /// <param name="data_table"></param>
        public static void Insert_robot_user_messages_table_to_list(DataTable data_table)
        {
            // Replaced before the try, so after a failure only the messages read before the bad
            // row remain.
            GlobalVariables.Robot_user_messages = new List<GlobalVariables.RobotUserMessageType>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var message = new GlobalVariables.RobotUserMessageType();

                    // Message and robot types are unboxed from int columns into their enums.
                    if (row["Message Type"] != DBNull.Value)
                        message.Message_type = (GlobalVariables.RobotMessageType) row["Message Type"];

                    if (row["Robot Type"] != DBNull.Value)
                        message.Robot_type = (GlobalVariables.RobotType) row["Robot Type"];

                    if (row["Message Id"] != DBNull.Value) message.Message_id = (int) row["Message Id"];

                    if (row["Message"] != DBNull.Value) message.Message = row["Message"].ToString();

                    GlobalVariables.Robot_user_messages.Add(message);
                }

                #endregion
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_robot_user_messages_table_to_list", 6861,
                    "Insert Robot User Messages");
            }
        }

        /// <summary>
        /// Rebuilds Robot_edge_end_reasons from rows holding an id and a description, one entry per
        /// row, in query order.
        /// </summary>
        public static void Insert_robot_edge_end_reasons_table_to_list(DataTable data_table)
        {
            // The list is replaced before conversion, so a failure leaves only the reasons read so
            // far.
            GlobalVariables.Robot_edge_end_reasons = new List<GlobalVariables.RobotEdgeEndReasonType>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var edgeEndReasons = new GlobalVariables.RobotEdgeEndReasonType();

                    if (row["edge end reason id"] != DBNull.Value)
                        edgeEndReasons.Id = (int) row["edge end reason id"];

                    if (row["edge end reason description"] != DBNull.Value)
                        edgeEndReasons.Edge_end_reason = row["edge end reason description"].ToString();

                    GlobalVariables.Robot_edge_end_reasons.Add(edgeEndReasons);
                }

                #endregion
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");

                Network_connection = false;

                Catch_exception(ex, "Insert_robot_edge_end_reasons_table_to_list", 6888,
                    "Insert_robot_edge_end_reasons_table_to_list");
            }
        }

        /// <summary>
        /// Rebuilds Bit_messages, one entry per row, keyed by robot type, test id and message id,
        /// with optional image path.
        /// </summary>
        public static void Insert_bit_messages_table_to_list(DataTable data_table)
        {
            // Replaced before the try; a failed load leaves a partial list.
            GlobalVariables.Bit_messages = new List<GlobalVariables.BitMessagesType>();

            try
            {
                #region Convert Data Table to List

                foreach (DataRow row in data_table.Rows) // loop through the rows.
                {
                    var message = new GlobalVariables.BitMessagesType();

                    if (row["Robot Type"] != DBNull.Value)
                        message.Robot_type = (GlobalVariables.RobotType) row["Robot Type"];

                    if (row["Test Id"] != DBNull.Value) message.Test_id = (int) row["Test Id"];

                    if (row["Message Id"] != DBNull.Value) message.Message_id = (int) row["Message Id"];

                    if (row["Message"] != DBNull.Value) message.Message = row["Message"].ToString();

                    if (row["Image Path"] != DBNull.Value) message.Image_path = row["Image Path"].ToString();

                    GlobalVariables.Bit_messages.Add(message);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // This catch only reports the exception. It sends no notification and leaves
                // Network_connection unchanged, unlike the other loaders.
                Catch_exception(ex, "Insert_bit_messages_table_to_list", 6922, "");
            }
        }

        #endregion

        /// <summary>
        /// Get last test id in sql database, since test id mostly is the last + 1. 
        /// </summary>
        /// <returns></returns>
        public static int Get_last_test_id()
        {
            // Servers are tried in list order, and the first one that passes Check_sql_connection
            // is used. If none connects, Database_api keeps whatever it held before this call.
            foreach (var dns in Sql_server_dns_list) // loop through all sql servers until one connects.
            {
                if (Check_sql_connection
                (dns.Dns_path, dns.User_name, dns.Password, dns.Port))
                {
                    // Dns_path and Port are joined with nothing added between them, so any
                    // separator the server address needs must already be in one of the two
                    // strings.
                    Database_api = new SqlAPI
                    {
                        Database_path = dns.Dns_path + dns.Port,
                        Database_username = dns.User_name,
                        Database_password = dns.Password,
                        Database_initial_catalog = Local_sql_server_path.Default_db
                    };

                    // Only set to true here; this method never sets it back to false.
                    Remote_sql_server_connection = true;

                    break;
                }
            }


            // Overrides the catalog set in the initializer above, so the query below always reads
            // the tests database. Database_api is shared, and later callers see this catalog until
            // something changes it.
            Database_api.Database_initial_catalog = "SW_ROBOTESTS"; // Update sql database interface.

            // Takes the last value of [Test Id] in [Test Types] and adds one; if that is 41, the
            // next id is 42. Returns -1 when the flag is false.
            return Remote_sql_server_connection
                ? Database_api.Get_last_column_value(@"[Test Types]", "[Test Id]") +
                  1 // Get last test_type and add 1 for new one.
                : -1;
        }

        /// <summary>
        /// Read Mail configuration data table.
        /// </summary>
        /// <param name="data_table"></param>
        public static void Get_mail_configurations(DataTable data_table)
        {
            // There is no try here, so a failed cast propagates to the caller with
            // Mails_configuration already replaced and partly filled.
            Mails_configuration = new List<GlobalVariables.MailConfigurationType>();

            foreach (DataRow row in data_table.Rows)
            {
                var mail_configuration = new GlobalVariables.MailConfigurationType();

                if (data_table.Columns.Contains("Application Type") && row["Application Type"] != DBNull.Value)
                    mail_configuration.Application_type = row["Application Type"].ToString();

                // Feedback type is unboxed from an int column into the enum; other column types
                // throw.
                if (data_table.Columns.Contains("Feedback Type") && row["Feedback Type"] != DBNull.Value)
                    mail_configuration.Feedback_type = (GlobalVariables.MailFeedbackType) row["Feedback Type"];

                if (data_table.Columns.Contains("Source Mail") && row["Source Mail"] != DBNull.Value)
                    mail_configuration.Source_mail = row["Source Mail"].ToString();

                if (data_table.Columns.Contains("User Name") && row["User Name"] != DBNull.Value)
                    mail_configuration.User_name = row["User Name"].ToString();

                if (data_table.Columns.Contains("Password") && row["Password"] != DBNull.Value)
                    mail_configuration.Password = row["Password"].ToString();

                if (data_table.Columns.Contains("Port") && row["Port"] != DBNull.Value)
                    mail_configuration.Port = (int) row["Port"];

                if (data_table.Columns.Contains("Smtp") && row["Smtp"] != DBNull.Value)
                    mail_configuration.Smtp = row["Smtp"].ToString();

                // The list comes from splitting on commas only, with no trimming. The text "A,B,
                // C" gives "A", "B" and " C", the last with a leading space.
                if (data_table.Columns.Contains("Mail Adresses") && row["Mail Adresses"] != DBNull.Value)
                    mail_configuration.Mail_adresses = new List<string>(row["Mail Adresses"].ToString().Split(','));

                if (data_table.Columns.Contains("Max Size") && row["Max Size"] != DBNull.Value)
                    mail_configuration.Max_size = (int) row["Max Size"];

                // One configuration is added per row; Application_type and Feedback_type
                // presumably tell the rows apart, but nothing here enforces unique pairs.
                Mails_configuration.Add(mail_configuration);
            }
        }

        /// <summary>
        /// Read Robotools chat_tool data table.
        /// </summary>
        /// <param name="data_table"></param>
        public static void Get_robotools_translate_users(DataTable data_table)
        {
            // There is no try, so a failed cast propagates with Robotools_translate_users replaced
            // and partly filled, and the event below is not published.
            Robotools_translate_users = new List<GlobalVariables.RobotoolsTranslateUserType>();

            foreach (DataRow row in data_table.Rows)
            {
                var robotools_translate_users = new GlobalVariables.RobotoolsTranslateUserType();

                if (data_table.Columns.Contains("User Name") && row["User Name"] != DBNull.Value)
                    robotools_translate_users.User_name = row["User Name"].ToString();

                if (data_table.Columns.Contains("Password") && row["Password"] != DBNull.Value)
                    robotools_translate_users.Password = row["Password"].ToString();

                // Every flag column is optional and unboxed as bool. The columns must be
                // bit-typed, or the cast throws.
                if (data_table.Columns.Contains("Active") && row["Active"] != DBNull.Value)
                    robotools_translate_users.Active = (bool) row["Active"];

                if (data_table.Columns.Contains("Translate Tab") && row["Translate Tab"] != DBNull.Value)
                    robotools_translate_users.Translate_tab = (bool) row["Translate Tab"];

                if (data_table.Columns.Contains("Version Managemant Tab") &&
                    row["Version Managemant Tab"] != DBNull.Value)
                    robotools_translate_users.Version_managemant_tab = (bool) row["Version Managemant Tab"];

                if (data_table.Columns.Contains("Admin Managment") && row["Admin Managment"] != DBNull.Value)
                    robotools_translate_users.Admin_managment = (bool) row["Admin Managment"];

                if (data_table.Columns.Contains("Admin Name") && row["Admin Name"] != DBNull.Value)
                    robotools_translate_users.Admin_name = row["Admin Name"].ToString();

                // One flag per language, read separately; a null cell leaves that language at the
                // type's default.
                if (data_table.Columns.Contains("German") && row["German"] != DBNull.Value)
                    robotools_translate_users.German = (bool) row["German"];

                if (data_table.Columns.Contains("Danish") && row["Danish"] != DBNull.Value)
                    robotools_translate_users.Danish = (bool) row["Danish"];

                if (data_table.Columns.Contains("French") && row["French"] != DBNull.Value)
                    robotools_translate_users.French = (bool) row["French"];

                if (data_table.Columns.Contains("Italian") && row["Italian"] != DBNull.Value)
                    robotools_translate_users.Italian = (bool) row["Italian"];

                if (data_table.Columns.Contains("Norwegian") && row["Norwegian"] != DBNull.Value)
                    robotools_translate_users.Norwegian = (bool) row["Norwegian"];

                if (data_table.Columns.Contains("Swedish") && row["Swedish"] != DBNull.Value)
                    robotools_translate_users.Swedish = (bool) row["Swedish"];

                if (data_table.Columns.Contains("Dutch") && row["Dutch"] != DBNull.Value)
                    robotools_translate_users.Dutch = (bool) row["Dutch"];

                if (data_table.Columns.Contains("English Validation") && row["English Validation"] != DBNull.Value)
                    robotools_translate_users.English_validation = (bool) row["English Validation"];

                if (data_table.Columns.Contains("Language Option") && row["Language Option"] != DBNull.Value)
                    robotools_translate_users.Language_option = (bool) row["Language Option"];

                if (data_table.Columns.Contains("Export To Excel") && row["Export To Excel"] != DBNull.Value)
                    robotools_translate_users.Export_to_excel = (bool) row["Export To Excel"];

                if (data_table.Columns.Contains("Controller Column") && row["Controller Column"] != DBNull.Value)
                    robotools_translate_users.Controller_column = (bool) row["Controller Column"];

                if (data_table.Columns.Contains("Delete Rows") && row["Delete Rows"] != DBNull.Value)
                    robotools_translate_users.Delete_rows = (bool) row["Delete Rows"];

                if (data_table.Columns.Contains("First Validation") && row["First Validation"] != DBNull.Value)
                    robotools_translate_users.First_validation = (bool) row["First Validation"];

                Robotools_translate_users.Add(robotools_translate_users);
            }

            // Published after all rows are read, with the raw table and the finished list; the
            // first constructor argument is always null here.
            Publish(new LanguageTableEvent(null, data_table, Robotools_translate_users));
        }

        /// <summary>
        /// Change language of app. 
        /// </summary>
        /// <param name="language"></param>
        public static void Select_language(GlobalVariables.LanguagesType language)
        {
            // Choosing the current language does nothing: no save, no translation reload and no
            // event. A caller that needs the translation table rebuilt for the same language must
            // call Get_selected_language directly.
            if (language == GlobalVariables.Selected_language) return;

            GlobalVariables.Selected_language = language;

            // For an int-based enum, GetHashCode returns the underlying number, so the setting
            // stores the language's numeric value.
            Settings.Default.Selected_language = language.GetHashCode();
            Settings.Default.Save();
            Settings.Default.Reload();

            // Fetches the new translations before the event below, so listeners see the updated
            // dictionary. When offline it returns at once and the old dictionary stays.
            Get_selected_language(language);

            // Raised even if the translation reload returned early or failed, so listeners may see
            // the new language with the previous texts.
            Publish(new SelectedLanguageChangedEvent(language));
        }

        /// <summary>
        /// Load default translation from application settings.
        /// </summary>
        public static void Load_default_app_translations()
        {
            // These serializer settings must match the ones used when Get_selected_language writes
            // the cache, because the dictionary keys are TranslationRowType objects handled by the
            // same contract resolver.
            var jsonSerializerSetting = new JsonSerializerSettings();
            jsonSerializerSetting .Formatting = Formatting.Indented;
            jsonSerializerSetting.ContractResolver = new GlobalVariables.DictionaryAsArrayResolver();

            // Reads the JSON last written by Get_selected_language, which may be for any language
            // chosen earlier.
            var translations_json = Settings.Default.Traslation_jason; 

            GlobalVariables.Languages_dictionary =
                JsonConvert.DeserializeObject<Dictionary<GlobalVariables.TranslationRowType, string>>(translations_json,
                    jsonSerializerSetting);

            // Deserializing can return null when the setting holds no dictionary, for example the
            // JSON literal null; this keeps Languages_dictionary non-null for its readers.
            if (GlobalVariables.Languages_dictionary == null)
                GlobalVariables.Languages_dictionary = new Dictionary<GlobalVariables.TranslationRowType, string>();
        }
        /// <summary>
        /// Add new language key to unkonw list, to open communictaion channle with robot.
        /// </summary>
        /// <param name="translation_row"></param>
        public static void Add_language_key(GlobalVariables.TranslationRowType translation_row)
        {
            // Nothing is queued for Dev users or for RK_robot robot types. Robot_info must already
            // be set when this is called.
            if (User_type == GlobalVariables.UserType.Dev || Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot) return;
           
            // Keys accumulate in New_translation_keys with no duplicate check; the same row
            // reported twice is queued twice.
            GlobalVariables.New_translation_keys.Add(translation_row);

            // Setting the event releases a thread waiting on Robot_background_thread_pause_event,
            // so the queued key can be handled.
            Robot_background_thread_pause_event.Set();
        }

        /// <summary>
        /// Read translation table and translate local application and robot.
        /// </summary>
        /// <param name="selected_language"></param>
        public static void Get_selected_language(GlobalVariables.LanguagesType selected_language)
        {
            try
            {

                // No query is made after a loader's catch has cleared Network_connection; the
                // dictionary and the cached JSON stay as they were.
                if (!Network_connection)
                    return;

                // Update sql database interface to robotools translations.
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";

                // The catalog switch on the line above persists on the shared Database_api. Any
                // later query uses SW_ROBOTOOLS until Get_last_test_id or other code sets it back.
                DataTable data_table = Database_api.Send_query("SELECT * FROM Translations", 240);
                // The selected language's enum name must match a column name. If either that
                // column or English is missing, the dictionary and the saved cache are left
                // untouched.
                if (data_table.Columns.Contains("English") && data_table.Columns.Contains(selected_language.ToString()))
                {
                    #region Convert Data Table to List

                    // The dictionary is replaced only after the column check, so a table without
                    // the language keeps the previous translations.
                    GlobalVariables.Languages_dictionary = new Dictionary<GlobalVariables.TranslationRowType, string>();   

                    foreach (DataRow row in data_table.Rows) // loop through the rows.
                    {

                        // A null cell's ToString gives empty text, so rows with no translation
                        // still get an entry, holding empty text.
                        var translation = row[selected_language.ToString()].ToString() != string.Empty ?  row[selected_language.ToString()].ToString() : "";
                        var English = row["English"].ToString();
                        var Controller_name = row["Controller Name"].ToString();
                        // Max width and font size become -1 when null. The (double) casts need
                        // float columns; other numeric types throw.
                        var Max_width = row["Max Width"] != DBNull.Value ? (double)row["Max Width"] : -1;
                        // Index has no null check; a null cell throws InvalidCastException, and
                        // the catch ends the rebuild.
                        var Index = (int)row["Index"];
                        var Font_weight = row["Font Weight"].ToString();
                        var Font_family = row["Font Family"].ToString();
                        var Font_style = row["Font Style"].ToString();
                        var Font_stretch = row["Font Stretch"].ToString();
                        var Font_size = row["Font Size"] != DBNull.Value ? (double) row["Font Size"] : -1;
                        var English_validation = row["English Validation"] != DBNull.Value ? (bool)row["English Validation"] ? 1 : 0 : -1;

                        // The key holds the English text, control name and font layout of the row;
                        // the translated text is the dictionary value.
                        var Tanslation_row_type = new GlobalVariables.TranslationRowType(
                            English, // english
                            Controller_name, // Controller_name
                            Max_width,
                            Font_weight,
                            Font_family,
                            Font_style,
                            Font_stretch,
                            Font_size,
                            Index,
                            false);
                        // When two rows give equal keys, by TranslationRowType's own equality, the
                        // first row's translation is kept and later ones are dropped.
                        if (!GlobalVariables.Languages_dictionary.ContainsKey(Tanslation_row_type))
                        {
                            GlobalVariables.Languages_dictionary.Add(Tanslation_row_type, translation);
                        }
                    }

                    // These serializer settings match those in Load_default_app_translations, so
                    // the saved cache can be read back there.
                    var jsonSerializerSetting = new JsonSerializerSettings();
                    jsonSerializerSetting.Formatting = Formatting.Indented;
                    jsonSerializerSetting.ContractResolver = new GlobalVariables.DictionaryAsArrayResolver();

                    // The new JSON replaces the whole cache and is written to disk by Save below.
                    Settings.Default.Traslation_jason = string.Empty;

                    Settings.Default.Traslation_jason = JsonConvert.SerializeObject(GlobalVariables.Languages_dictionary,
                        jsonSerializerSetting);

                    Settings.Default.Save();
                    Settings.Default.Reload();
                   
                    #endregion
                }


            }
            catch (Exception ex)
            {
                // A failure inside the loop leaves Languages_dictionary holding only the rows read
                // so far, while the saved cache keeps the previous table because Save was never
                // reached.
                Catch_exception(ex, "Get_selected_language", 7163, "Get Translation Table");
            }
        }


        #endregion
    }
}
