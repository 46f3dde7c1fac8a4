/*
 * Runs Manager's SQL jobs against a running back end and checks what they return, publish or
 * write. These jobs include the network check that fills the GlobalVariables lookup lists, table
 * requests, translation loading and writing, history reads, test-result uploads and the failure
 * paths. Most requests return nothing to the caller, so a test takes a "since" time, starts the
 * call, and picks its answer out of the events BackendFixture recorded after that time. Older
 * events of the same type therefore can't satisfy the wait. Manager's static state is shared by
 * every test in the "Backend" collection. With_manager_field swaps one of its private lists by
 * reflection and rebuilds the tables afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Server;
using Server.Data_History;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The jobs that read and write the SQL Server, against its stand-in (stubs/sqlserver, schema db/*.sql, rows
    /// tests/data/sql/reference.sql).
    /// </summary>
    [Collection("Backend")]
    public class SqlTests
    {
        /// <summary>
        /// Static so the start-up wait happens once per run, since xUnit builds a new instance of
        /// the class for every test.
        /// </summary>
        static bool started;

        /// <summary>
        /// Waits once for the back end's own start-up check (it shares Manager.Database_api with the tests).
        /// </summary>
        public SqlTests()
        {
            if (started)
                return;
            // Blocks up to 60 s for the start-up check's ServerPropertiesEvent carrying a
            // connection message, so no test sends a query while that check is still using the
            // shared connection.
            BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Connection_message != null, 60000);
            System.Threading.Thread.Sleep(2000);
            started = true;
        }

        static DataTable Query(string sql)
        {
            // Runs raw SQL on the back end's own connection and returns the table directly. The
            // test queries name [SW_ROBOTOOLS].[dbo] or [SW_ROBOTESTS].[dbo] in full, so their
            // results don't depend on Database_initial_catalog, which a test changes.
            return Manager.Database_api.Send_query(sql, 240);
        }

        /// <summary>
        /// Runs the action with one of Manager's private server lists replaced, then sets the project up again and
        /// checks the network once more, so the next tests find the tables loaded.
        /// </summary>
        static void With_manager_field(string name, object value, Action action)
        {
            // The field is looked up by name among Manager's private statics. A wrong name gives
            // null, SetValue then throws inside the try, and the finally block still rebuilds the
            // project.
            FieldInfo field = typeof(Manager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                // The old value is not kept; restoring relies on Set_project_type and the
                // following network check filling the lists again.
                field.SetValue(null, value);
                action();
            }
            finally
            {
                Manager.Set_project_type(ProjectType.Robotools);
                Manager.Check_network_connection();
            }
        }

        [Fact]
        public void Network_check_loads_the_project_tables()
        {
            // Taken before the call so only events from this check count, not the one published at
            // start-up.
            DateTime since = DateTime.Now;
            Manager.Check_network_connection();

            var result = BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Connection_message != null, 30000, since);
            Assert.Contains("SQL server connection test success.", result.Connection_message);
            // The check also fills the static lookup lists (reached through the GlobalVariables
            // import) from the reference rows, which the next asserts probe by known ids and
            // texts.
            Assert.True(Manager.Remote_sql_server_connection);
            Assert.Contains(Robot_models_table, m => m.robot_type == 4 && m.model_id == 401 && m.model_name == "RK 2000");
            Assert.Contains(Robot_user_messages, m => m.Robot_type == RobotType.RK_robot && m.Message_id == 2 && m.Message == "Wheel motor blocked");
            Assert.Contains(Robot_edge_end_reasons, r => r.Id == 2 && r.Edge_end_reason == "Timeout");
            // Exactly one entry may carry release 212. Its mainboard versions must come out as the
            // list 3, 4, 5, 8 in that order, with the 512 KB memory size.
            SoftwareVerions version = Assert.Single(result.Software_version_table, v => v.software_version_release_id == 212);
            Assert.Equal(new List<int> { 3, 4, 5, 8 }, version.Mainboard_versions);
            Assert.Equal(RobotCpuMemorySize.Kb_512, version.cpu_memory_size);
            // The same check also publishes the software version list in a ServerSettingEvent;
            // only a short wait is given for it.
            Assert.NotNull(BackendFixture.Wait_for<ServerSettingEvent>(e => e.Software_version_list != null, 1000, since));
        }

        [Fact]
        public void Software_version_table_in_both_forms()
        {
            // The overload without arguments returns the list to the caller. The one with a column
            // list and a where clause returns nothing and publishes a DataTable instead.
            Assert.Contains(Manager.Get_software_version_table(), v => v.software_version_release_id == 212 && v.Rom_crc == 4660);

            DateTime since = DateTime.Now;
            Manager.Get_software_version_table("[Software Version Path], [ROM CRC]", " WHERE [Configuration] = 9");
            DataTable some = BackendFixture.Wait_for<ServerSettingEvent>(e => e.Software_version_data_table != null, 5000, since).Software_version_data_table;
            Assert.Equal(2, some.Columns.Count);
            // One row has configuration 9. The cell is compared with Equals against the int 4660,
            // so the column has to come back as Int32.
            Assert.Equal(4660, Assert.Single(some.Rows.Cast<DataRow>())["ROM CRC"]);
        }

        [Fact]
        public void Reason_tables_come_in_their_event_slots()
        {
            DateTime since = DateTime.Now;
            // All seven requests are sent before any wait, so their answers may arrive in any
            // order.
            Manager.Get_stop_reasons_table("*", " WHERE [stop reason id] > 1");
            Manager.Get_robot_messages_table();
            Manager.Get_edge_near_wire_end_reasons_table();
            Manager.Get_edge_end_reasons_table();
            Manager.Get_departure_disable_reasons_table();
            Manager.Get_operation_stop_states_table();
            Manager.Get_operation_stop_event_types_table("[operation stop event type description]");

            // Waits for the first LanguageTableEvent since the requests whose given slot is
            // filled, so each assert gets the event that carries its own table, whatever the
            // arrival order.
            LanguageTableEvent Slot(Func<LanguageTableEvent, DataTable> slot) => BackendFixture.Wait_for<LanguageTableEvent>(e => slot(e) != null, 5000, since);
            // The filter "stop reason id > 1" leaves two rows. Column 1 holds the reason text, in
            // the order the query returns it.
            Assert.Equal(new[] { "Lifted", "Low battery" }, Slot(e => e.Stop_reasons).Stop_reasons.Rows.Cast<DataRow>().Select(r => r[1]));
            Assert.Contains(Slot(e => e.Robot_messages).Robot_messages.Rows.Cast<DataRow>(), r => (string)r["Message"] == "Wheel motor blocked");
            Assert.Equal("Near wire lost", Slot(e => e.Edge_near_wire_end_reasons).Edge_near_wire_end_reasons.Rows[0][1]);
            Assert.Contains(Slot(e => e.Edge_end_reasons_table).Edge_end_reasons_table.Rows.Cast<DataRow>(), r => (string)r[1] == "Timeout");
            Assert.Equal("Frost", Slot(e => e.Departure_disable_reasons).Departure_disable_reasons.Rows[0][1]);
            Assert.Equal("Docked", Slot(e => e.Operation_stop_states).Operation_stop_states.Rows[0][1]);
            DataTable event_types = Slot(e => e.Operation_stop_event_types).Operation_stop_event_types;
            Assert.Equal("User stop", event_types.Rows[0][0]);
            // Only the description column was asked for, so the table must have exactly that one
            // column.
            Assert.Single(event_types.Columns.Cast<DataColumn>());
        }

        /// <summary>
        /// Reports a translation key the way an RS client does, then waits for the background
        /// writer to empty New_translation_keys.
        /// </summary>
        static void Report_key(TranslationRowType key)
        {
            // The connected robot type is switched for the call only and then put back, so later
            // tests still see the RK robot.
            RobotType connected = Manager.Robot_info.Robot_type;
            Manager.Robot_info.Robot_type = RobotType.RS_robot;
            Manager.Add_language_key(key);
            Manager.Robot_info.Robot_type = connected;
            // A 10 s timeout ends the wait without failing. A key that was not written shows up as
            // a failed Assert.Single on the query that follows.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (New_translation_keys.Count > 0 && watch.ElapsedMilliseconds < 10000)
                System.Threading.Thread.Sleep(50);
        }

        [Fact]
        public void Translations_load_for_the_selected_language_and_new_keys_are_written()
        {
            Manager.Check_network_connection();
            // The message names what the check needs; the translation load below depends on it
            // passing.
            Assert.True(Manager.Network_connection, "the start-up check needs the file servers, the SQL Server and the ERP");

            DateTime since = DateTime.Now;
            // Picks whichever of German and French is not selected now, so the call is always a
            // change and publishes its event.
            Manager.Select_language(Selected_language == LanguagesType.German ? LanguagesType.French : LanguagesType.German);
            // A null predicate accepts any event of the type published since the call. The
            // language it reports decides the expected word for "Start".
            LanguagesType language = BackendFixture.Wait_for<SelectedLanguageChangedEvent>(null, 5000, since).Language;
            string start = language == LanguagesType.German ? "Starten" : "Démarrer";
            Assert.Equal(start, Languages_dictionary.Single(p => p.Key.Source_string == "Start" && p.Key.Controller_name == "Start_button").Value);

            // Saved in the settings, so the offline load gives the same dictionary back.
            Languages_dictionary = null;
            // The dictionary is cleared first, so the assert can only pass if the offline load
            // rebuilt it.
            Manager.Load_default_app_translations();
            Assert.Equal(start, Languages_dictionary.Single(p => p.Key.Source_string == "Start").Value);

            // New keys are queued and written by the background thread. Keys are not collected while an RK robot is
            // connected (the robot stand-in is one), so they are reported as a client with an RS robot reports them.
            string text = "Mow now " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // A NaN maximum width is stored as 0 in the table, and font size 11 comes back as the
            // double 11.0.
            Report_key(new TranslationRowType(text, "Mow_button", double.NaN, "Bold", "Segoe UI", "Normal", "Normal", 11, 0, false));
            DataRow row = Assert.Single(Query("SELECT * FROM [SW_ROBOTOOLS].[dbo].[Translations] WHERE [English] = '" + text + "'").Rows.Cast<DataRow>());
            Assert.Equal(0.0, row["Max Width"]);
            Assert.Equal(11.0, row["Font Size"]);
            // Once in the dictionary, the same key is not written again.
            Manager.Insert_new_traslations(new TranslationRowType(text, "Mow_button", 80, "Bold", "Segoe UI", "Normal", "Normal", 11, 0, false));
            // The call used a different width (80), yet the row count stays one.
            Assert.Single(Query("SELECT * FROM [SW_ROBOTOOLS].[dbo].[Translations] WHERE [English] = '" + text + "'").Rows.Cast<DataRow>());

            // Reporting the same text again with a new width and font updates the existing row
            // instead of adding one: still a single row, now with width 95 and Arial.
            Report_key(new TranslationRowType(text, "Mow_button", 95, "Normal", "Arial", "Italic", "Normal", 13, 0, true));
            row = Assert.Single(Query("SELECT * FROM [SW_ROBOTOOLS].[dbo].[Translations] WHERE [English] = '" + text + "'").Rows.Cast<DataRow>());
            Assert.Equal(95.0, row["Max Width"]);
            Assert.Equal("Arial", row["Font Family"]);

            since = DateTime.Now;
            // The filtered language table comes back in the Language_table slot with just the two
            // requested columns.
            Manager.Get_language_table("[English], [German]", " WHERE [Controller Name] = 'Stop_button'");
            DataTable table = BackendFixture.Wait_for<LanguageTableEvent>(e => e.Language_table != null, 5000, since).Language_table;
            Assert.Equal("Anhalten", Assert.Single(table.Rows.Cast<DataRow>())["German"]);
        }

        [Fact]
        public void History_of_a_robot_is_read_for_its_serial()
        {
            // The history source must answer before a read is tried.
            Assert.True(Manager.Check_history_data_connection());

            DateTime since = DateTime.Now;
            Manager.Get_history_data("RK1105200019", RobotType.RK_robot);
            RobotHistoryEvent history = BackendFixture.Wait_for<RobotHistoryEvent>(null, 5000, since);
            Assert.True(history.Valid_robot);
            DataHistoryAPI api = history.Data_history_api;
            // The serial's history rows come back with operation ids 1 and 2, in that order.
            Assert.Equal(new object[] { 1, 2 }, api.History_parameters.Cast<DataRow>().Select(r => r["Operation Id"]));
            // The second row's stop reason id is used as an index into the stop reason lookup,
            // which has to give "Low battery".
            Assert.Equal("Low battery", api.Stop_reasons[(int)((DataRow)api.History_parameters[1])["Stop Reason Id"]]);
            Assert.Equal("Frost", api.Departure_disable_reasons[1]);
            Assert.Equal("Near wire lost", api.Near_wire_end_reasons[1]);
            Assert.Equal("Back lawn", api.Zones_area.Rows[1]["Zone Name"]);

            since = DateTime.Now;
            // The same serial under the RS type is still a valid request but finds no rows.
            Manager.Get_history_data("RK1105200019", RobotType.RS_robot);
            Assert.Empty(BackendFixture.Wait_for<RobotHistoryEvent>(null, 5000, since).Data_history_api.History_parameters);
            // An RX serial is reported as not a valid robot.
            Manager.Get_history_data("RX1", RobotType.RX_robot);
            Assert.False(BackendFixture.Wait_for<RobotHistoryEvent>(null, 5000, since).Valid_robot);
        }

        [Fact]
        public void Bit_results_of_a_smart_test_are_uploaded_and_test_ids_follow_the_last()
        {
            // A random bit id between 1000 and 99999 lets the query find only this run's row.
            int bit_id = new Random().Next(1000, 100000);
            Manager.Test_result_handler(bit_id, new List<string> { "Voltage", "Current" }, new List<string> { "24.5", "1.2" }, 0, 1, true);
            DataRow row = Assert.Single(Query("SELECT * FROM [SW_ROBOTOOLS].[dbo].[Test Parameters] WHERE [Bit Id] = " + bit_id).Rows.Cast<DataRow>());
            Assert.Equal("24.5", row["Param 1"]);
            Assert.Equal("1.2", row["Param 2"]);
            // The warnings column is read as a long, so the expected value is the literal 1L.
            Assert.Equal(1L, row["Test Warnings"]);
            Assert.Equal(3, row["Command Id"]);

            // Add_row and Get_column_type take table names without a database, so the catalog
            // decides which database they use.
            Manager.Database_api.Database_initial_catalog = "SW_ROBOTESTS";
            Manager.Database_api.Add_row("[Test Types]", new[] { "Test Name", "Robot Type" }, new[] { "SQL test " + bit_id, "4" });
            Assert.Equal("nvarchar", Manager.Database_api.Get_column_type("Test Types", "Test Name"));
            // Get_last_test_id returns one more than the highest Test ID. For example, if
            // MAX([Test ID]) is 57, it returns 58.
            int last = (int)Query("SELECT MAX([Test ID]) FROM [SW_ROBOTESTS].[dbo].[Test Types]").Rows[0][0];
            Assert.Equal(last + 1, Manager.Get_last_test_id());
        }

        [Fact]
        public void A_missing_table_fails_the_table_load()
        {
            // A single table entry names a table that does not exist, with the model-list callback
            // that would have received its rows.
            var tables = new List<DbTablesType> { new DbTablesType("SW_ROBOTOOLS", "[No Such Table]", Manager.Insert_model_table_to_list) };
            With_manager_field("Db_tables", tables, () =>
            {
                DateTime since = DateTime.Now;
                // One failed table load makes the whole check return false, and its message
                // carries the table error.
                Assert.False(Manager.Check_network_connection());
                Assert.NotNull(BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Connection_message != null && e.Connection_message.Contains("Get sql table error"), 5000, since));
            });
        }

        [Fact]
        public void A_server_that_does_not_answer_leaves_no_sql_connection()
        {
            // A single SQL server entry whose host does not answer. The second argument is the
            // message text the check reports on success.
            var servers = new List<SqlParamType> { new SqlParamType("sql-main.example", "SQL server connection test success." + Environment.NewLine, "<user>", "<password>", @"\DMZ-SQL,1", "SW_ROBOTOOLS") };
            With_manager_field("Sql_server_dns_list", servers, () =>
            {
                DateTime since = DateTime.Now;
                Assert.False(Manager.Check_network_connection());
                // A longer wait, since the message comes only after the connection attempt gives
                // up.
                string message = BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Connection_message != null, 20000, since).Connection_message;
                Assert.Contains("SQL server connection test fail.", message);
                // No Access provider under Mono: the local copy does not open either.
                Assert.Contains("Local SQL connection test fail.", message);
                Assert.False(Manager.Remote_sql_server_connection);
                // With both the remote and the local connection failed, offline mode is not
                // switched on either.
                Assert.False(Manager.Work_offline);
            });
        }

        [Fact]
        public void Table_text_is_put_in_one_form_and_cells_without_words_come_out_empty()
        {
            // Ten plain columns. Only columns 8 and 9 are checked after ordering.
            var table = new DataTable();
            for (int column = 0; column < 10; column++)
                table.Columns.Add();
            table.Rows.Add("", "", "", "", "", "", "", "", "MAIN_board-v.2", "");
            table.Rows.Add("", "", "", "", "", "", "", "", "_-.", "wheel");
            // Passed by ref, so the method may hand back a different table; the asserts read the
            // variable afterwards.
            Manager.Order_datatable(ref table);
            // "MAIN_board-v.2" splits at underscore, hyphen and dot and each word is capitalised,
            // giving "Main Board V 2". "_-." has no words and becomes "", an empty cell stays "",
            // and "wheel" becomes "Wheel".
            Assert.Equal(new object[] { "Main Board V 2", "", "", "Wheel" }, new[] { table.Rows[0][8], table.Rows[0][9], table.Rows[1][8], table.Rows[1][9] });
        }
    }
}
