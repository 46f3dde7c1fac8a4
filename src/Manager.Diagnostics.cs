/*
 * Carries robot diagnostic commands from the server to the robot API objects, handles BIT
 * (built-in test) results and stores new test definitions in SQL Server. Device calls pick a
 * RobotAPI either from Devices, indexed by the device's Device_type, or from the shared Robot_api.
 * Replies are awaited on that object's Api_params_returned event and later read back from its
 * Response_info slots. BIT runs share static state: Is_bit_test, Wait_for_bit_result and the
 * global error lists are reset before a test starts and are read when results arrive.
 * Insert_new_test builds one transactional T-SQL batch for a list of test types and reports the
 * outcome through an AddNewTestEvent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;

namespace Server
{
    public static partial class Manager
    {
        #region Device Methods
        /// <summary>
        /// Returns the robot's answer only when wait_for_ack is true. Without waiting it returns
        /// true whatever the robot call gave back, so a false result means a failed acknowledged
        /// send.
        /// </summary>
        public static bool Miscellaneous_send(GlobalVariables.TestDeviceType device , int miscellaneous_type, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Devices must hold a RobotAPI at the index given by the device type. Otherwise the as
            // cast yields null and the call throws NullReferenceException.
            bool ret = ((Devices[(int)device.Device_type] as RobotAPI).Robot_send_miscellaneous(miscellaneous_type, parameters, wait_for_ack, max_waiting_time));
            if(wait_for_ack)
                return ret;
            return true;
        }

        /// <summary>
        /// Stores the requested parameter index in a static RobotAPI field shared by all instances,
        /// then sends the request as a plain API message. The index is the ushort read from the
        /// parameter bytes starting at offset 0.
        /// </summary>
        public static bool Eeprom_param_get(GlobalVariables.TestDeviceType device, int api_message_id, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Set before the send, so the index is already in place by the time any reply comes
            // in.
            RobotAPI.Requested_eeprom_param_index = GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 0);
            return Device_send_api_message(device, api_message_id, parameters, wait_for_ack, max_waiting_time);
        }

        /// <summary>
        /// Passes the id and value straight to the robot's EEPROM setter and returns its result
        /// unchanged.
        /// </summary>
        public static bool  Eeprom_param_set(GlobalVariables.TestDeviceType device, int param_id, uint param_value, bool wait_for_ack = false, int max_waiting_time = 500)
        {           
             return ((Devices[(int)device.Device_type] as RobotAPI).Robot_set_eeprom_param(param_id,param_value,wait_for_ack,max_waiting_time));
        }

        /// <summary>
        /// The device argument is not used here; the call goes to Robot_api. The int is cast to
        /// FactoryDefaultType without a range check, and C# allows an enum to hold a value that
        /// none of its members names.
        /// </summary>
        public static bool  Factory_defualt(GlobalVariables.TestDeviceType device, int factory_default, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            return Robot_api.Factory_default_performe((RobotAPI.FactoryDefaultType)factory_default, wait_for_ack, max_waiting_time);
        }

        /// <summary>
        /// Builds a framed packet of a six-byte header, the caller's parameter bytes and a trailing
        /// checksum, sends it, and returns true only if Api_params_returned is signalled within
        /// max_waiting_time milliseconds. The length byte counts the checksum too: with 4 parameter
        /// bytes the list holds 6 + 4 = 10 bytes, byte 1 becomes 11, and the sent packet is 11
        /// bytes long. The length is cast to byte, so a total over 255 wraps around.
        /// </summary>
        public static bool Device_send_api_message(GlobalVariables.TestDeviceType device, int api_message_id, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = 500)
        {

            List<byte> api_message = new List<byte>();

            //add message to the header
            api_message.Add(GlobalVariables.PACKET_START);
            // Placeholder for the length byte, which is overwritten once the parameters have been
            // added.
            api_message.Add(0);
            api_message.Add(30);
            // The message id is truncated to its low byte, so ids above 255 wrap.
            api_message.Add((byte)api_message_id);
            api_message.Add(0);
            api_message.Add(0);
            //add parameters
            api_message.AddRange(parameters);

            //edit message length number
            api_message[1] = (byte)(api_message.Count() + 1);

            // add check sum
            api_message.Add(GlobalFunctions.Check_sum(api_message.ToArray(), api_message[1]));



            (Devices[(int)device.Device_type] as RobotAPI).Api_params_returned.Reset();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_packet_send(api_message.ToArray());
            // The event is reset just before the send, so a signal left over from an earlier reply
            // cannot satisfy this wait. WaitOne returns false when the timeout runs out.
            if ((Devices[(int)device.Device_type] as RobotAPI).Api_params_returned.WaitOne(max_waiting_time))
            {
                return true;
            }
            return false;




        }

        /// <summary>
        /// The request goes to the Devices entry, while the reply is awaited on Robot_api's
        /// Api_params_returned event, which is reset first so that only a later signal counts. The
        /// result says only whether that event fired in time; the values stay in Response_info for
        /// Get_telemetry_result.
        /// </summary>
        public static bool Telemetry_send(GlobalVariables.TestDeviceType device,bool wait_for_ack = false, int max_waiting_time = 500)
        {
            Robot_api.Api_params_returned.Reset();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_get_telemetry();
            if (Robot_api.Api_params_returned.WaitOne(max_waiting_time))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The robot call is always made with true, LONG_TIME_FOR_ROBOT_RESPONSE and 3, not with
        /// the wait_for_ack and max_waiting_time arguments. The method returns nothing, so its
        /// outcome is seen only through the BIT state it resets.
        /// </summary>
        public static void Bit_send(GlobalVariables.TestDeviceType device, byte test_type, int test_id, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Cleared before the start so that a pass from a previous run is not read as this
            // run's result.
            Testing.Bit_test_pass = false;
            // New lists are assigned rather than cleared, so any code still holding the old lists
            // keeps their old contents.
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_start_bit(test_type, test_id, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// The by-name overload sets Is_bit_test, so Test_result_handler sends results only to
        /// Bit_result_handler. Unlike the by-id overload, it leaves Wait_for_bit_result as it was.
        /// </summary>
        public static void Start_bit_test(byte test_type, string test_name, Dictionary<int, string> param_to_change = null)
        {
            Is_bit_test = true;
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_name, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// Also raises Wait_for_bit_result, which Stop_test_by_system_failure lowers again when a
        /// run is aborted.
        /// </summary>
        public static void Start_bit_test(byte test_type, int test_id, Dictionary<int, string> param_to_change = null)
        {
            Is_bit_test = true;
            Wait_for_bit_result = true;
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_id, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// Reads a value already held in Response_info and sends nothing. The slot is the position
        /// of the Telemetry member in the ApiMessageId enum, looked up by name. An index beyond the
        /// stored parameters throws.
        /// </summary>
        public static long Get_telemetry_result(GlobalVariables.TestDeviceType device, int index)
        {
            //return valuses 
            return ((Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Telemetry")].api_parameters[index].parameter);
            
        }

        /// <summary>
        /// Same lookup as the telemetry reader, through the Miscellaneous member of ApiMessageId.
        /// </summary>
        public static long Get_miscellaneous_result(GlobalVariables.TestDeviceType device, int index)
        {
            //return valuses 
            return ((Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId","Miscellaneous")].api_parameters[index].parameter);
            
        }

        /// <summary>
        /// Same lookup through the A2d member of ApiMessageId.
        /// </summary>
        public static long Get_A2d_result(GlobalVariables.TestDeviceType device, int index)
        {
            //return valuses 
            return ((Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "A2d")].api_parameters[index].parameter);
            
        }
        /// <summary>
        /// Same lookup through the Eeprom_param_get member; Eeprom_param_get records which
        /// parameter was requested.
        /// </summary>
        public static long Get_eeprom_param_result(GlobalVariables.TestDeviceType device, int index)
        {
            //return valuses 
            return ((Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Eeprom_param_get")].api_parameters[index].parameter);
            
        }

        /// <summary>
        /// Same lookup through the Eeprom_param_get_default member of ApiMessageId.
        /// </summary>
        public static long Get_default_eeprom_param_result(GlobalVariables.TestDeviceType device, int index)
        {
            //return valuses 
            return ((Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Eeprom_param_get_default")].api_parameters[index].parameter);
            
        }

        public static long Get_ack_result(GlobalVariables.TestDeviceType device, int index)
        {
            return 0;
        }
        #endregion


        #region Testing Methods

        /// <summary>
        /// Passes the user's dialog button choice straight to Testing.
        /// </summary>
        public static void User_response_ready(GlobalVariables.DialogsUserButton user_selected_button)
        {
            Testing.User_response_ready(user_selected_button);
        }

        /// <summary>
        /// Both branches give the outputs to Bit_result_handler. Outside a BIT run the diagnostic
        /// handler also receives the error and warning masks and the optional pass flag. Smart
        /// tests are uploaded to SQL after handling, in either mode.
        /// </summary>
        public static void Test_result_handler(int bit_test_id, List<string> output_names, List<string> output_values, long bit_errors, long bit_warnings, bool smart_test, bool? pass = null, string test_name = "", List<string> input_values = null, List<string> input_names = null )
        {
            if (Is_bit_test)
                Testing.Bit_result_handler(bit_test_id, output_names, output_values, bit_errors, bit_warnings, smart_test, test_name, input_values, input_names);
            else
            {
                Testing.Bit_result_handler(bit_test_id, output_names, output_values, bit_errors, bit_warnings, smart_test, test_name, input_values, input_names);
                Testing.Diagnostic_bit_result_handler(bit_errors, bit_warnings, smart_test, pass);
            }
            if (smart_test)
                Upload_bit_data_to_sql(bit_test_id, output_values, bit_errors, bit_warnings);
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await that has not
        /// finished yet. The caller cannot wait for the message to be delivered or catch an
        /// exception it throws.
        /// </summary>
        public static async void Test_update_message(string message, string image_path = null, GlobalVariables.DialogsUserButton ok_button_text = GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton cancel_button_text = GlobalVariables.DialogsUserButton.Cancel)
        {
            await Testing.Send_test_message_event(message, image_path, ok_button_text, cancel_button_text);
        }
        /// <summary>
        /// Collects the input parameters of every table row that matches the current robot type and
        /// the given test id into two parallel lists, where name and value share a position, and
        /// publishes them as a BitTestInputsEvent. With no match, empty lists are published. When
        /// several rows match, their parameters are concatenated in table order.
        /// </summary>
        public static void Get_bit_test_input_params(int test_type)
        {
            List<string> bit_keys = new List<string>();

            List<string> bit_values = new List<string>();
            foreach (var item in GlobalVariables.Bit_input_params_table)
            {
                if (item.robot_type == (int)Robot_info.Robot_type && item.test_id == test_type)
                {
                    foreach (var input_param in item.input_params)
                    {
                        bit_keys.Add(input_param.param_name);
                        bit_values.Add(input_param.param_value.ToString());
                    }                    
                }
            }
            Manager.Publish(new Server.Events.BitTestInputsEvent(bit_keys, bit_values));
        }

        /// <summary>
        /// Same filter as the publishing overload, but for an explicit robot type, and it returns a
        /// name-to-value map. The same parameter name in two matching rows makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        public static Dictionary<string, string> Get_bit_test_input_params(int test_type, GlobalVariables.RobotType robot_type)
        {
            Dictionary<string, string> bit_params = new Dictionary<string, string>();
            
            foreach (var item in GlobalVariables.Bit_input_params_table)
            {
                if (item.robot_type == (int)robot_type && item.test_id == test_type)
                {
                    foreach (var input_param in item.input_params)
                    {
                        bit_params.Add(input_param.param_name, input_param.param_value.ToString());
                    }
                }
            }
            return bit_params;
        }

        // this method returns a list of the bit test error list, the user can use when a robot Pass= 0 to understand what was the error/failure message.
        // arguments: bit test type enum string, robot type ,and the recieved bit error from robot error value (long => 64bit => max 64 error bit in robot)
        public static List<string> Get_bit_error_messages(string bit_test_type,GlobalVariables.RobotType robot_type, long error_number)
        {
            // The robot type selects the namespace-qualified type name under which the
            // BitNormalType enum is looked up, so the same test name can resolve to a different id
            // for each robot type.
            string type = "";
            switch (robot_type)
            {
                case GlobalVariables.RobotType.RS_robot:
                    type = "Server.RsAPI";
                    break;
                case GlobalVariables.RobotType.RC_robot:
                    type = "Server.RcAPI";
                    break;
                case GlobalVariables.RobotType.RX_robot:
                    type = "Server.RxAPI";
                    break;
                case GlobalVariables.RobotType.RK_robot:
                    type = "Server.RkAPI";
                    break;
                default:
                    break;
            }
           // Turns the test name into its enum position and reuses the id-based overload.
           return Get_bit_error_messages(Get_index_of_enum_value("BitNormalType", bit_test_type, type), robot_type, error_number);
        }
        // this method returns a list of the bit test error list, the user can use when a robot Pass= 0 to understand what was the error/failure message.
        // arguments: bit test id from robot(bit_id) ,and the recieved bit error from robot error value (long => 64bit => max 64 error bit in robot)
        public static List<string> Get_bit_error_messages(int bit_test_id, GlobalVariables.RobotType robot_type, long error_number)
        {          
            // A missing error table gives an empty list instead of an exception.
            if (GlobalVariables.Bit_error_messages_table == null)
                return new List<string>();
            // The mask starts at bit 0 and shifts left once per pass. 64 passes cover every bit of
            // the long, including the sign bit at i = 63.
            long error_bit_mask = 1;
            int max = 64;
            Dictionary<int, string> table = new Dictionary<int, string>();
            List<string> error_messages = new List<string>();
            // fill dictionary
            foreach (var item in GlobalVariables.Bit_error_messages_table)
            {
                if(item.test_id == bit_test_id && item.robot_type == (int)robot_type)
                {
                    // Two rows with the same error_bit_number for one test and robot type make
                    // Dictionary.Add throw.
                    table.Add(item.error_bit_number, item.message);
                }
            }
            // build massage list
            for (int i = 0; i < max; i++)
            {
                
                // Example: error_number 5 is binary 101, so bits 0 and 2 match and the messages
                // for error bits 0 and 2 are returned in that order. Set bits without a table
                // entry are skipped silently.
                if((error_number & error_bit_mask) != 0)
                {                    
                    if(table.ContainsKey(i))
                    {
                        error_messages.Add(table[i]);
                    }
                }
                error_bit_mask <<=1;
            }
            return error_messages;
        }        
        /// <summary>
        /// Records the failure text in the current BIT error list when one exists, and drops the
        /// wait flag so that code waiting for a BIT result can stop.
        /// </summary>
        public static void Stop_test_by_system_failure(string system_failure)
        {
            if (GlobalVariables.Bit_errors_messages != null)
                GlobalVariables.Bit_errors_messages.Add(system_failure);
            Wait_for_bit_result = false;
        }
        /// <summary>
        /// cancel by sending fake button to the robot (skip the test)
        /// </summary>
        public static void Cancel_diagnostic_process(bool send_stop_to_robot = true)
        {
            // Test_canceled is set first, so the test counts as cancelled even if sending the
            // button throws. Exceptions are logged through Catch_exception and not rethrown.
            try
            {
                Testing.Test_canceled = true;
                if (send_stop_to_robot)
                {
                    byte button_stop_cancel_value;
                    // The stop or cancel button code is the position of a named enum member, and
                    // each robot type uses its own enum and member. Any robot type not listed, RK
                    // included, gets the fixed value 50.
                    switch (Manager.Robot_info.Robot_type)
                    {
                        case GlobalVariables.RobotType.RC_robot:
                            button_stop_cancel_value = (byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop_cancel");  // RC
                            break;
                        case GlobalVariables.RobotType.RS_robot:
                            button_stop_cancel_value = (byte)Get_index_of_enum_value("MenuButtonsIndex", "button_cancel");  // RS
                            break;
                        case GlobalVariables.RobotType.RX_robot:
                            button_stop_cancel_value = (byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop");    // RX
                            break;
                        default:
                            button_stop_cancel_value = 50; //RK
                            break;
                    }
                    Robot_fake_button_press(button_stop_cancel_value);

                    // For RX the fake press is followed by a 400 ms pause that blocks the calling
                    // thread, and then an automatic-operation message with a single 0 byte.
                    if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                    {
                        Thread.Sleep(400);
                        Robot_api.Robot_automatic_operation(new List<byte>() { 0 }); // stop rx automatic operation
                    }
                }
            }

            catch (Exception e)
            {
                Catch_exception(e, "Cancel_diagnostic_process");
            }

        }
        #endregion
        #region GUI to Database

        public static void Insert_new_test(List<GlobalVariables.TestType> tests)
        {
            foreach ( var item in Sql_server_dns_list)
            {
                // Servers are tried in list order, and the loop breaks at the first one whose
                // connection check succeeds.
                if(Check_sql_connection(item.Dns_path, item.User_name, item.Password ,item.Port) )
                {
                    // The path is the DNS path and the port joined as plain text with nothing
                    // between them. The initial catalog set here is replaced below.
                    Database_api = new API.SqlAPI()
                    {
                  
                        Database_path = item.Dns_path+item.Port,
                        Database_username = item.User_name,
                        Database_password = item.Password,
                        Database_initial_catalog = Local_sql_server_path.Default_db,
                    };
                    Remote_sql_server_connection = true;
                    break;
                }
            }

          

           

            // Every call targets this catalog, whichever server was chosen.
            Database_api.Database_initial_catalog = "SW_ROBOTESTS";
            // The whole batch is built in one StringBuilder, so all inserts travel in a single
            // query and share one transaction.
            StringBuilder sqlQuery = new StringBuilder();
            // declaring begin_try
            sqlQuery.Append("BEGIN TRY ");
            // declaring begin transaction 
            sqlQuery.Append("BEGIN TRANSACTION ");
            //this variable save the new test type id that is causing new row in test type table                    
            sqlQuery.Append("declare @NewTestId as int ");

            // When the flag is false, the started batch is dropped and no event is published.
            if (Remote_sql_server_connection)
            {
                try
                {
                    foreach (var testtype in tests)
                    {
                        //test type

                        //insert into type test table
                        sqlQuery.Append("INSERT INTO [Test Types]");
                        sqlQuery.Append(" (");
                        // Column 0 of the Test Types name list is skipped. The VALUES clause below
                        // supplies nine values, so the names from index 1 onward must be exactly
                        // those nine, in the same order.
                        for (int c = 1; c < GlobalVariables.SqlServerRobotestTestTypeTableColumnNames.Column_names.Count(); c++)
                        {
                            // Only the last column name is written without a trailing comma.
                            if (c == GlobalVariables.SqlServerRobotestTestTypeTableColumnNames.Column_names.Count() - 1)
                                sqlQuery.Append("[" + GlobalVariables.SqlServerRobotestTestTypeTableColumnNames.Column_names[c] + "]");
                            else
                                sqlQuery.Append("[" + GlobalVariables.SqlServerRobotestTestTypeTableColumnNames.Column_names[c] + "],");

                        }
                        sqlQuery.Append(") ");

                        sqlQuery.Append("VALUES(");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_name) + ",");
                        // The robot type is stored as the text of its GetHashCode value.
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Robot_type.GetHashCode().ToString()) + ",");
                        // The configuration entries are joined with commas and the trailing comma
                        // is removed: [1, 3] becomes "1,3". An empty configuration gives an empty
                        // string, which is stored as NULL.
                        string robot_config = string.Empty;
                        foreach (var config in testtype.Robot_configuration)
                        {
                            robot_config += config.ToString() + ",";
                        }
                        if (robot_config.EndsWith(","))
                            robot_config = robot_config.Remove(robot_config.Length - 1);
                        sqlQuery.Append(Get_valid_sql_row_value(robot_config) + "," );
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Required_loops) + ",");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Required_time) + ",");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Software_release_id) + ",");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Software_test_id) + ",");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Mainboard_id) + ",");
                        sqlQuery.Append(Get_valid_sql_row_value(testtype.Api_version_id));
                        sqlQuery.Append(") ");

                        // @NewTestId captures the identity of the Test Types row just inserted. It
                        // has to follow that insert immediately, because every later row refers to
                        // it.
                        sqlQuery.Append("set @NewTestId = @@IDENTITY ");

                        //devices
                        // insert into device table
                        int devices_start = sqlQuery.Length;
                        // Every device goes into one multi-row INSERT. Each row starts with
                        // @NewTestId, so the column list begins at index 0 with the test id column
                        // and must name six columns: the id plus the five device fields.
                        sqlQuery.Append("INSERT INTO [Test Devices]");
                        sqlQuery.Append(" (");
                        for (int c = 0; c < GlobalVariables.SqlServerTestDevicesTableColumnNames.Column_names.Count(); c++)
                        {
                            if (c == GlobalVariables.SqlServerTestDevicesTableColumnNames.Column_names.Count() - 1)
                                sqlQuery.Append(GlobalVariables.SqlServerTestDevicesTableColumnNames.Column_names[c]);
                            else
                                sqlQuery.Append(GlobalVariables.SqlServerTestDevicesTableColumnNames.Column_names[c] + ",");

                        }
                        sqlQuery.Append(") ");
                        // insert new row with TestId as row
                        sqlQuery.Append("VALUES");
                        //run on each device to insert device values
                        for (int d = 0; d < testtype.Devices.Count(); d++)
                        {
                            // Example: with two devices the clause reads VALUES(...) ,(...) with
                            // one comma between the rows.
                            sqlQuery.Append("(");

                            sqlQuery.Append("@NewTestId,");

                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Devices[d].Device_id) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Devices[d].Device_type.GetHashCode()) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Devices[d].Robot_type.GetHashCode()) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Devices[d].Device_name) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Devices[d].Default_com));
                            sqlQuery.Append(") ");
                            // The separator comes only between rows, never after the last one.
                            if (d != testtype.Devices.Count() - 1)
                                sqlQuery.Append(",");
                        }
                        // a test with no devices inserts no device rows
                        if (testtype.Devices.Count() == 0)
                            sqlQuery.Length = devices_start;

                        //commands table

                        // insert into command table for each command
                        for (int c = 0; c < testtype.Test_commands.Count(); c++)
                        {
                            // Each command gets its own single-row INSERT with bracketed column
                            // names. The row holds @NewTestId plus 25 command fields, so the
                            // command column list must name 26 columns in this order.
                            sqlQuery.Append("INSERT INTO [Test Commands]");
                            sqlQuery.Append(" (");
                            for (int cmds = 0; cmds < GlobalVariables.SqlServerTestCommandsTableColumnNames.Column_names.Count(); cmds++)
                            {
                                if (cmds == GlobalVariables.SqlServerTestCommandsTableColumnNames.Column_names.Count() - 1)
                                    sqlQuery.Append("[" + GlobalVariables.SqlServerTestCommandsTableColumnNames.Column_names[cmds] + "]");
                                else
                                    sqlQuery.Append("[" + GlobalVariables.SqlServerTestCommandsTableColumnNames.Column_names[cmds] + "],");

                            }
                            sqlQuery.Append(") ");



                            // insert new row with TestId as row
                            sqlQuery.Append("VALUES");
                            sqlQuery.Append("(");

                            sqlQuery.Append("@NewTestId,");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Command_id) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Loop_id) + ",");
                            // The command function is stored through its GetHashCode value and,
                            // like every other value, is quoted as text, for example '3'.
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Command_function.GetHashCode()) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Command_name) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Api_message_id) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Api_message_type) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Sub_api_message_type) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Wait_for_result) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Parameters) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].User_message) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Image_path) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Pass_next_command) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Fail_next_command) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Pass_user_message) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Fail_user_message) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Pass_Image_Path) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Fail_Image_Path) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Ok_button_text) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Cancel_button_text) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Internal_command_id) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Internal_test_id) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Max_communication_retry) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Delay) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Is_cancel_button_stop_test) + ",");
                            sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Device_id));
                            sqlQuery.Append(") ");

                            // insert into result table
                            int results_start = sqlQuery.Length;
                            // The results of a command are inserted right after that command's
                            // row, all in one multi-row INSERT. Each row has @NewTestId plus 14
                            // values, so the result column list must name 15 columns.
                            sqlQuery.Append("INSERT INTO [Test Results]");
                            sqlQuery.Append(" (");
                            for (int r = 0; r < GlobalVariables.SqlServerTestResultsTableColumnNames.Column_names.Count(); r++)
                            {
                                if (r == GlobalVariables.SqlServerTestResultsTableColumnNames.Column_names.Count() - 1)
                                    sqlQuery.Append(GlobalVariables.SqlServerTestResultsTableColumnNames.Column_names[r]);
                                else
                                    sqlQuery.Append(GlobalVariables.SqlServerTestResultsTableColumnNames.Column_names[r] + ",");

                            }
                            sqlQuery.Append(") ");


                            // insert new row with TestId as row
                            sqlQuery.Append("VALUES");

                            // run on result table and insert the result values
                            for (int r = 0; r < testtype.Test_commands[c].Test_Results.Count(); r++)
                            {
                                // Each result row mirrors the device rows: @NewTestId first, then
                                // the result fields, with commas only between rows.
                                sqlQuery.Append("(");
                                sqlQuery.Append("@NewTestId,");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Command_id) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Result_index) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Loop_id) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Result_name) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Min_expected_value) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Max_expected_value) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Analize_function.GetHashCode()) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Sampling_time) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Sampling_number) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Sampling_delay) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Sampling_timeout) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Required_value_min) + ",");
                                sqlQuery.Append(Get_valid_sql_row_value(testtype.Test_commands[c].Test_Results[r].Required_value_max) + ",");
                                // Expected values are joined with commas just like the robot
                                // configuration, and an empty list becomes NULL.
                                string expected_values = string.Empty;
                                foreach (var item in testtype.Test_commands[c].Test_Results[r].Expected_values)
                                {
                                    expected_values += item.ToString() + ",";
                                }
                                if (expected_values.EndsWith(","))
                                    expected_values = expected_values.Remove(expected_values.Length - 1);
                                sqlQuery.Append(Get_valid_sql_row_value(expected_values));
                                sqlQuery.Append(") ");
                                if (r != testtype.Test_commands[c].Test_Results.Count() - 1)
                                    sqlQuery.Append(",");
                            }
                            // a command with no expected results inserts no result rows
                            if (testtype.Test_commands[c].Test_Results.Count() == 0)
                                sqlQuery.Length = results_start;
                        }
                    }

                    //Append end of transaction
                    sqlQuery.Append("COMMIT TRAN ");
                    //End if Try (and no exception) 
                    sqlQuery.Append("END TRY ");
                    // Catch exception 
                    sqlQuery.Append("BEGIN CATCH IF (@@TRANCOUNT > 0 ) DECLARE @ErrorMessage NVARCHAR(4000) = ERROR_MESSAGE() DECLARE @ErrorCount INT = @@TRANCOUNT ROLLBACK TRAN END CATCH ");
                    // return values to check if transaction succeed
                    sqlQuery.Append("SELECT @NewTestId As NewTestId,@ErrorCount As ErrorCount,@ErrorMessage As ErrorMessages;");

                    // A 240-second timeout covers the whole batch. Because T-SQL declarations hold
                    // for the whole batch, @ErrorCount and @ErrorMessage exist even when the CATCH
                    // block never ran; they are then NULL and read back below as 0 and an empty
                    // string. A rollback does not undo variable values, so NewTestId can be
                    // non-zero even when ErrorCount reports a failure.
                    DataTable result = Database_api.Send_query(sqlQuery.ToString(), timeout_sec: 240);
                    // The cast requires the column to come back as an int, and DBNull maps to 0.
                    int new_test_type_id = result.Rows[0]["NewTestId"] is DBNull ? 0 : (int)result.Rows[0]["NewTestId"];
                    int error_count = result.Rows[0]["ErrorCount"] is DBNull ? 0 : (int)result.Rows[0]["ErrorCount"];
                    string error_messages = result.Rows[0]["ErrorMessages"] is DBNull ? "" : result.Rows[0]["ErrorMessages"].ToString();
                    // The event carries the new id, the error count and the message, so listeners
                    // see success and failure in the same form.
                    Publish(new Server.Events.AddNewTestEvent(new_test_type_id, error_count, error_messages));


                }
                catch (Exception e)
                {
                    // Failures while building, sending or reading the batch are reported as id 0
                    // with error count 1 and the exception text, so the listener still receives
                    // exactly one event.
                    Catch_exception(e, "Insert_new_test");
                    Publish(new Server.Events.AddNewTestEvent(0, 1, e.Message));
                }
            }
        }
        /// <summary>
        /// gets an object value , returns a valid string  value to use when insert a new row to SQL
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string Get_valid_sql_row_value(object value)
        {
            // Null, or a value whose text is empty, becomes the unquoted keyword NULL. Any other
            // value has one leading and one trailing apostrophe stripped, its remaining
            // apostrophes doubled, and is wrapped in apostrophes. Numbers come out quoted as well,
            // so 5 becomes '5'.
            string val = string.Empty;
            if ((value == null) || (value.ToString() == string.Empty))
                return "NULL";
            else
            {
                string text = value.ToString();
                // Only one apostrophe is stripped at each end: 'abc' becomes abc and is then
                // quoted again as 'abc'.
                if (text.StartsWith("'"))
                    text = text.Substring(1);
                if (text.EndsWith("'"))
                    text = text.Substring(0, text.Length - 1);
                val += "'";
                // Doubling is how T-SQL writes an apostrophe inside a literal: O'Neil becomes
                // 'O''Neil'.
                val += text.Replace("'", "''");
                val += "'";
            }
            return val;
        }
        #endregion
    }
}
