/*
 * Uses the shared back end to exercise the debug features. First it captures live rows from the
 * connected robot and saves them as a text file and a workbook, then reads the workbook back
 * through ExcelAPI. Next it exports a table to Excel and imports it again. Finally it loads
 * recorded debug and SD-card files and checks how their rows are split, named, timestamped and
 * fixed. Load and the other waits use timeout 0, and Wait_for's do-while loop then looks only
 * once, so these tests depend on Manager having published its event before the call returns.
 * Shared static state is changed only inside try blocks, and each finally restores it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;
using static Server.Events.DebugFileAnalizeEvent;

namespace Server.Tests
{
    /// <summary>
    /// Live debug capture, debug and SD-card file analysis (test files in tests/data/debug), and the Excel part
    /// of the translations (ExcelAPI over EPPlus).
    /// </summary>
    [Collection("Backend")]
    public class DebugTests
    {
        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the data folder is
        /// found next to the tests wherever they run from. The trailing "/" lets file names be
        /// appended directly.
        /// </summary>
        static string Data([CallerFilePath] string source = null) => Path.Combine(Path.GetDirectoryName(source), "data", "debug") + "/";

        static DebugFileAnalizeEvent Load(string file, TimeSpan? around = null)
        {
            DateTime since = DateTime.Now;
            Manager.Load_debug_file(RobotType.RK_robot, Data() + file, around);
            // With timeout 0 this is a single lookup, so Load_debug_file must already have
            // published the event before it returns.
            return BackendFixture.Wait_for<DebugFileAnalizeEvent>(since: since, timeout_ms: 0);
        }

        /// <summary>
        /// Looks up the RK table entry for that debug type and row. When no entry exists, it falls
        /// back to a 1-based name, so param 0 becomes "Param 1", the same naming that unknown types
        /// receive.
        /// </summary>
        static string Name_of(int debug_type, int row, int param) =>
            Debug_info_Table.Find(d => d.Robot_type == RobotType.RK_robot && d.Debug_id == debug_type && d.Debug_row_number == row)?.Debug_data[param].Name ?? "Param " + (param + 1);

        [Fact]
        public void Live_debug_rows_are_published_and_saved_to_the_text_file_and_the_workbook()
        {
            Assert.True(Manager.Get_robot_info().Is_connected, "no robot");
            string folder = Manager.Application_local_folder_path + "Temp";
            File.Delete(folder + @"\test capture.txt");
            File.Delete(folder + @"\test capture.xlsx");
            // The Excel flag and the debug bitmap are saved here so the finally block can restore
            // them.
            bool excel = Manager.Enable_excel_file;
            uint bitmap = Manager.Get_debug_bitmap();
            try
            {
                Manager.Set_robot_debug_misc_bitmap(0x02);
                Assert.Equal(0x02u, Manager.Get_debug_bitmap());
                Manager.Enable_debug_excel_file(false);
                Manager.Enable_debug_excel_file(true);
                Assert.Equal(new[] { "Battery mV", "Battery mA", "Battery percent", "Charging" }, Manager.Get_robot_all_debug_parameters(2));
                Manager.Set_robot_gebug_parameter_visibility(2, "Battery mV", true);
                // Only raw rows beginning with this prefix are expected; the published row checked
                // below starts with "100 2 1 ".
                Manager.Add_debug_raw_data_filter(start_with: "100 2 ");
                DateTime since = DateTime.Now;

                Manager.Set_debug_parameters(start_debug: true, debug_selection_enable: true);

                Assert.True(BackendFixture.Wait_for<GeneralEvent>(e => e.Debug_enable == true, 0, since) != null);
                DebugEvent row = BackendFixture.Wait_for<DebugEvent>(e => e.Debug_ui_selection != null, 5000, since);
                // The UI selection text holds the group name "Power", a line break, then only the
                // one parameter that was made visible.
                Assert.StartsWith("Power" + Environment.NewLine + "Battery mV: ", row.Debug_ui_selection);
                Assert.StartsWith("100 2 1 ", row.Debug_raw_data);
                Assert.NotNull(BackendFixture.Wait_for<DebugEvent>(e => e.Is_text_row && e.Debug_raw_data == "", 5000, since));
                // Rows reach the workbook with a delay, so this polls for up to 10 s until the
                // workbook is no longer empty.
                Assert.True(SpinWait.SpinUntil(() => !Manager.Excel_file_empty, 10000), "no row reached the workbook");

                Manager.Save_debug_file(folder, "test capture", true);

                // The finish message joins both save notices with a line break.
                Assert.Equal("Text File Saved" + Environment.NewLine + "Excel File Saved",
                    BackendFixture.Wait_for<UpdateProgressBarEvent>(e => e.Proces_state == ProcesState.finish, 0, since).Message);
                string[] text = File.ReadAllLines(folder + @"\test capture.txt");
                Assert.StartsWith("Robot S/N ", text[0]);
                Assert.Contains(text, line => line.StartsWith("100 2 1 ") && line.Contains(" T*"));
                DataTable battery = new ExcelAPI().Get_sheet_data_to_data_table(folder + @"\test capture.xlsx", "Battery_1");
                Assert.Equal(new[] { "Time Stamp", "Battery mV", "Battery mA", "Battery percent", "Charging" }, battery.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.NotEmpty(battery.Rows);
                // The count of distinct timestamps equals the row count, so no timestamp appears
                // twice in the sheet.
                Assert.Equal(battery.Rows.Count, battery.Rows.Cast<DataRow>().Select(r => r["Time Stamp"]).Distinct().Count());
                // Splitting on space and '\n' turns "Power\r\nBattery mV: 12600" into "Power\r",
                // "Battery", "mV:", "12600". Index 3 is therefore the value, and it must appear in
                // the workbook's Battery mV column.
                Assert.Contains(row.Debug_ui_selection.Split(' ', '\n')[3], battery.Rows.Cast<DataRow>().Select(r => r["Battery mV"]));
                DataTable selection = new ExcelAPI().Get_sheet_data_to_data_table(folder + @"\test capture.xlsx", "User Selection");
                Assert.Equal(new[] { "Time Stamp", "Battery mV" }, selection.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            }
            finally
            {
                // Stops capture, clears the selections and filters, and puts back the saved bitmap
                // and Excel flag.
                Manager.Set_debug_parameters(start_debug: false, debug_selection_enable: false, clear_all: true);
                Manager.Add_debug_raw_data_filter(clear_all: true);
                Manager.Set_robot_debug_misc_bitmap(bitmap);
                Manager.Enable_debug_excel_file(excel);
            }
        }

        [Fact]
        public void Exported_table_is_imported_back_from_the_workbook()
        {
            var table = new DataTable();
            table.Columns.Add("Key");
            table.Columns.Add("English");
            table.Rows.Add("Start", "Start mowing");
            // "12.5" looks like a number. Cast<string> over every cell fails if the import reads
            // it back as anything other than a string.
            table.Rows.Add("Stop", "12.5");
            string folder = Manager.Application_local_folder_path + @"Temp\";
            File.Delete(folder + "test languages.xlsx");

            Assert.True(Manager.Export_to_excel(table, "Languages", folder, "test languages"));
            DateTime since = DateTime.Now;
            Manager.Import_from_excel(folder + "test languages.xlsx", "Languages");

            // Timeout 0: the import must publish its table before Import_from_excel returns.
            DataTable read = BackendFixture.Wait_for<LanguageTableEvent>(e => e.Language_table != null, 0, since).Language_table;
            Assert.Equal(new[] { "Key", "English" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Start", "Start mowing", "Stop", "12.5" }, read.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray.Cast<string>()));
        }

        [Fact]
        public void Import_of_a_missing_sheet_publishes_nothing()
        {
            string folder = Manager.Application_local_folder_path + @"Temp\";
            var table = new DataTable();
            table.Columns.Add("Key");
            Assert.True(Manager.Export_to_excel(table, "Languages", folder, "test other"));
            DateTime since = DateTime.Now;

            Manager.Import_from_excel(folder + "test other.xlsx", "No such sheet");

            // Waits 200 ms and expects no table event for a sheet that does not exist.
            Assert.Null(BackendFixture.Wait_for<LanguageTableEvent>(since: since, timeout_ms: 200));
        }

        [Fact]
        public void Debug_text_file_is_split_into_named_series_and_free_style_rows()
        {
            DebugFileAnalizeEvent loaded = Load("capture.txt");

            DebugFileDataType known = loaded.Standard_debug_file_data[0];
            // Known type 5 row 1 takes its parameter names from Debug_info_Table, checked through
            // Name_of.
            Assert.Equal(new[] { Name_of(5, 1, 0), Name_of(5, 1, 1), Name_of(5, 1, 2), Name_of(5, 1, 3) }, known.Debug_parameters.Select(p => p.Name));
            Assert.Equal(new[] { 11.0, 21.0 }, known.Debug_parameters.Take(2).Select(p => p.Values[1].Value));
            Assert.Equal(new DateTime(2026, 12, 18, 10, 15, 3), known.Debug_parameters[0].Values[1].Timestamp);
            Assert.Equal(new[] { "Robot S/N 1234567 ", "Date 18/12/2026 10:15:00", "wire lost", "auto oper stop 1: 7" }, loaded.Undefined_debug_file_data.Select(d => d.Text));
            Assert.Equal(new DateTime(2026, 12, 18, 10, 15, 2), loaded.Undefined_debug_file_data[2].DateTime);
            // "Unfixed Rows" leads this list in every file loaded here; having no other entry
            // means nothing was left unfixed.
            Assert.Equal(new[] { "Unfixed Rows" }, loaded.Unfixed_debugs);
        }

        [Fact]
        public void Unknown_debug_type_gets_numbered_parameters_and_a_bad_type_is_skipped()
        {
            DebugFileAnalizeEvent loaded = Load("capture.txt");

            // One series comes from the known type and one from the unknown type; the row with the
            // bad type adds none.
            Assert.Equal(2, loaded.Standard_debug_file_data.Count);
            DebugFileDataType unknown = loaded.Standard_debug_file_data[1];
            Assert.Equal("New debug", unknown.Debug_name);
            Assert.Equal(new[] { "Param 1", "Param 2" }, unknown.Debug_parameters.Select(p => p.Name));
            // Single: the unknown type had exactly one row, and its two values are kept as the
            // strings "7" and "8".
            Assert.Equal(new[] { "7", "8" }, unknown.Debug_parameters.Select(p => p.Values.Single().Value_string));
        }

        [Fact]
        public void Sd_card_file_gets_missing_timestamps_and_stop_reasons()
        {
            var reason = new StopReasonType { Robot_type = RobotType.RK_robot, Stop_reason_id = 3, User_message = "Rain detected" };
            // Stop_reasons is a shared static list, so reason 3 is added only for this test and
            // removed in finally. With it, the SD file's stop row reads "Rain detected".
            Stop_reasons.Add(reason);
            try
            {
                DebugFileAnalizeEvent loaded = Load("card.sd");

                List<DebugFileParamvaluesType> first = loaded.Standard_debug_file_data.Single().Debug_parameters[0].Values;
                Assert.Equal(new[] { "10", "12", "14" }, first.Select(v => v.Value_string));
                // The second value had no time of its own and was given 08:00:04.
                Assert.Equal(new DateTime(2026, 12, 17, 8, 0, 4), first[1].Timestamp);
                Assert.Contains(loaded.Undefined_debug_file_data, d => d.Text == "motor start" && d.DateTime == new DateTime(2026, 12, 17, 8, 0, 2));
                Assert.Contains(loaded.Undefined_debug_file_data, d => d.Text == "auto oper stop: Rain detected" && d.DateTime == new DateTime(2026, 12, 17, 8, 0, 5));
                Assert.Equal(new[] { "Unfixed Rows", "blade check" }, loaded.Unfixed_debugs);
                // Each fix is recorded as "before => after": the date row gains a T* time, and a
                // stray timestamp and "blade check" are removed. "blade check" also stays in the
                // unfixed list.
                Assert.Contains("Date 17/12/2026 08:00:00 => Date 17/12/2026 08:00:00 T*08:00:00:01", loaded.Fixed_debugs);
                Assert.Contains("T*08:00:03:00 => Removed.", loaded.Fixed_debugs);
                Assert.Contains("blade check => Removed.", loaded.Fixed_debugs);

                // Loading with a time keeps only the undefined row at 08:30:00 and reports that
                // time back.
                DebugFileAnalizeEvent around = Load("card.sd", new TimeSpan(8, 30, 0));
                Assert.Equal(new TimeSpan(8, 30, 0), around.auto_stop_time_span);
                Assert.Equal("rain sensor wet", around.Undefined_debug_file_data.Single().Text);
                Assert.Equal(new DateTime(2026, 12, 17, 8, 30, 0), around.Undefined_debug_file_data.Single().DateTime);
            }
            finally
            {
                Stop_reasons.Remove(reason);
            }
        }

        [Fact]
        public void Empty_debug_file_publishes_no_data()
        {
            DebugFileAnalizeEvent loaded = Load("empty.txt");

            Assert.Empty(loaded.Standard_debug_file_data);
            Assert.Empty(loaded.Undefined_debug_file_data);
            Assert.Equal(new[] { "Unfixed Rows" }, loaded.Unfixed_debugs);
        }

        [Fact]
        public void Stop_operations_are_found_and_the_navigation_state_is_kept()
        {
            // Each hit holds the file name, the stop row and its T* time.
            Assert.Equal(new[] { "capture.txt auto oper stop 1: 7 T*10:15:04:00" }, Manager.Serach_stop_operation(Data() + "capture.txt"));
            // Here the cut returns every line of card.sd unchanged.
            Assert.Equal(File.ReadAllLines(Data() + "card.sd"), Manager.Cut_debug_by_time_stamp(Data() + "card.sd", "auto oper stop"));

            // Fifteen values from 0 to 21.0 in steps of 1.5; the last, i = 14 giving 14 × 1.5 =
            // 21.0, must end up at sensor index 14.
            Manager.Analayze_navigation_debug(Enumerable.Range(0, 15).Select(i => i * 1.5).ToList());

            Assert.Equal(21.0, RobotState.Robot_sensors_state[14]);
        }
    }
}
