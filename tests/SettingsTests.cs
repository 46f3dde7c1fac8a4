/*
 * Checks Manager's persistent settings and its side outputs. Settings are read back through the
 * generated Settings class, which is fetched by reflection from the Server assembly, after a
 * Reload so the values come from the stored user config. Log lines are found in this run's log
 * file by a unique tag. Tests that change settings or folder paths put the old values back in a
 * finally, and a few rely on fixed Windows paths under C:\RenbeLio. Events are checked through
 * BackendFixture, often with a zero timeout right after the call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Settings and preferences, dealer info, notifications, user messages and the application log, and the
    /// part of the session start that sets up the local folders and settings. Files are read back through the same path strings
    /// the code uses.
    /// </summary>
    [Collection("Backend")]
    public class SettingsTests
    {
        /// <summary>
        /// Server.Properties.Settings.Default is taken as an ApplicationSettingsBase, which gives
        /// indexing by setting name plus Reload and Save.
        /// </summary>
        static ApplicationSettingsBase Settings => (ApplicationSettingsBase)typeof(Manager).Assembly.GetType("Server.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// This run's log file is named after the private static Start_application_date_time, under
        /// Logs\ of the current local folder path, so changing Application_local_folder_path
        /// changes the file that is read.
        /// </summary>
        static string Log_file() => Manager.Application_local_folder_path + @"Logs\" + typeof(Manager).GetField("Start_application_date_time", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) + ".txt";

        /// <summary>
        /// Only lines holding the tag count, which keeps lines from other tests out.
        /// </summary>
        static List<string> Log_lines(string tag) => File.ReadAllLines(Log_file()).Where(line => line.Contains(tag)).ToList();

        /// <summary>
        /// A GUID without dashes makes each tag unique across tests and runs.
        /// </summary>
        static string New_tag() => "TEST-" + Guid.NewGuid().ToString("N");

        [Fact]
        public void Start_up_fills_the_default_settings_and_writes_them_to_the_user_settings_file()
        {
            ServerSettingsInfo settings = Manager.Get_server_settings();
            // Settings are written one per line as "name: value". The com-port list follows its
            // own header line, with its entries concatenated.
            string text = File.ReadAllText(@"C:\RenbeLio\Robotools\Project\Files\" + @"Logs\User Settings.txt");

            Assert.False(string.IsNullOrEmpty(settings.update_version_baud_rate));
            Assert.NotEmpty(settings.Last_used_com_ports);
            Assert.Contains("update_version_baud_rate: " + settings.update_version_baud_rate + Environment.NewLine, text);
            Assert.Contains("Last_used_com_ports:" + Environment.NewLine + string.Concat(settings.Last_used_com_ports), text);
            Assert.Contains("Robot_sleep_mode_enable: ", text);
        }

        [Fact]
        public void Start_up_makes_the_folder_tree_of_each_project_type()
        {
            string[] folders = { @"C:\RenbeLio\Robotools\Project\Files\Company Settings\", @"C:\RenbeLio\Robotests\Project\Files\Local DB\", @"C:\RenbeLio\RndTools\Project\Files\Temp\" };
            // Only the Temp folder of one project type is removed, so the call must recreate a
            // missing folder; the other two paths check folders of the other project types.
            Directory.Delete(folders[2], true);

            Manager.Validate_local_Folders();

            Assert.All(folders, folder => Assert.True(Directory.Exists(folder), folder));
        }

        [Fact]
        public void Server_settings_are_saved_and_read_back_after_reload()
        {
            ServerSettingsInfo before = Manager.Get_server_settings();
            var changed = new ServerSettingsInfo { update_version_baud_rate = "57600", Last_used_com_ports = new List<string> { "COM7", "COM3" }, distance_format_feet = true, time_format_twelve_hours = true, Dealer_logo_image_path = before.Dealer_logo_image_path };
            try
            {
                Manager.Set_server_settings(changed);
                // Reload drops the cached values, so the asserts read what Set_server_settings
                // stored. Assert.Same shows that Manager keeps the passed object itself.
                Settings.Reload();

                Assert.Same(changed, Manager.Get_server_settings());
                Assert.Equal("57600", Settings["update_version_baud_rate"]);
                Assert.Equal(new[] { "COM7", "COM3" }, ((StringCollection)Settings["Last_used_com_ports"]).Cast<string>());
                Assert.True((bool)Settings["distance_format_feet"]);
                Assert.True((bool)Settings["time_format_twelve_hours"]);
            }
            finally
            {
                // Restores the earlier settings object even when an assertion fails.
                Manager.Set_server_settings(before);
            }
        }

        [Fact]
        public void Debug_preferences_are_saved_and_auto_start_publishes_the_window_configuration()
        {
            bool auto_start = Manager.Debug_auto_start_enable, sleep_mode = Manager.Robot_sleep_mode_enable, excel = Manager.Enable_excel_file;
            try
            {
                Manager.Set_debug_window_view_configuration(true, false, true, false);
                Manager.Enable_robot_sleep_mode(!sleep_mode);
                Manager.Enable_debug_excel_file(!excel);
                DateTime since = DateTime.Now;
                // Toggling auto start is what publishes the window configuration, so since is
                // taken right before it. The event and the stored settings must both carry all
                // seven values.
                Manager.Enable_debug_auto_start(!auto_start);
                Settings.Reload();

                var published = BackendFixture.Wait_for<DebugWindowConfigurationEvent>(since: since, timeout_ms: 0);
                Assert.NotNull(published);
                Assert.Equal(new[] { true, false, true, false, !excel, !auto_start, !sleep_mode },
                    new[] { published.Debug_window_show_params, published.Debug_window_show_raw_data, published.Debug_window_show_selection, published.Debug_window_show_graph,
                        published.Enable_excel_file, published.Debug_auto_start_enable, published.Robot_sleep_mode_enable });
                Assert.Equal(new object[] { true, false, true, false, !excel, !auto_start, !sleep_mode },
                    new[] { "Debug_window_show_params", "Debug_window_show_raw_data", "Debug_window_show_selection", "Debug_window_show_graph",
                        "Enable_excel_file", "debug_auto_start_enable", "Robot_sleep_mode_enable" }.Select(name => Settings[name]));
                // Changing these preferences must not turn debug mode on.
                Assert.False(Manager.Get_debug_mode());
            }
            finally
            {
                // The window view is set back to false, true, true, true, and the three flags to
                // the values read at the start.
                Manager.Set_debug_window_view_configuration(false, true, true, true);
                Manager.Enable_robot_sleep_mode(sleep_mode);
                Manager.Enable_debug_excel_file(excel);
                Manager.Enable_debug_auto_start(auto_start);
            }
        }

        [Fact]
        public void A_damaged_user_settings_file_is_deleted_and_the_settings_reset()
        {
            ServerSettingsInfo kept = Manager.Get_server_settings();
            string tag = New_tag();
            // A unique station name is saved so that the one user.config holding it can be found
            // under LocalApplicationData; Single fails if none or several match.
            Settings["Remote_access_staion_name"] = tag;
            Settings.Save();
            string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string file = Directory.GetFiles(root, "user.config", SearchOption.AllDirectories).Single(path => File.ReadAllText(path).Contains(tag));
            try
            {
                // Cutting the XML off mid-element makes reading any setting throw after Reload.
                File.WriteAllText(file, "<configuration><userSettings><Server.Properties.Settings><setting name=");
                Settings.Reload();
                Assert.ThrowsAny<Exception>(() => Settings["Remote_access_staion_name"]);

                // delete_user_config must reset the station name to "" and leave either no file or
                // a complete one.
                Manager.delete_user_config();

                Assert.Equal("", Settings["Remote_access_staion_name"]);
                Assert.True(!File.Exists(file) || File.ReadAllText(file).Contains("</configuration>"));
            }
            finally
            {
                // A file that is still damaged is removed so later tests can load settings, and
                // the kept settings are then saved again.
                if (File.Exists(file) && !File.ReadAllText(file).Contains("</configuration>"))
                    File.Delete(file);
                Settings.Reload();
                Manager.Set_server_settings(kept);
            }
        }

        [Fact]
        public void Dealer_logo_is_copied_to_company_settings_and_kept_by_later_settings_saves()
        {
            // Eleven bytes are written as the logo file. Any earlier copy is deleted so that the
            // comparison below shows a fresh copy.
            string logo = Path.Combine(Path.GetTempPath(), "test dealer logo.png");
            byte[] image = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            File.WriteAllBytes(logo, image);
            string copy = Manager.Application_local_folder_path + @"Company Settings\" + "test dealer logo.png";
            File.Delete(copy);

            Manager.Set_dealer_info(DealerDetails.Logo_path, logo);
            // Saving the current settings again must keep the logo path, both in Manager's dealer
            // info and in the stored Dealer_logo_image_path.
            Manager.Set_server_settings(Manager.Get_server_settings());
            Settings.Reload();

            Assert.Equal(image, File.ReadAllBytes(copy));
            Assert.Equal(logo, Manager.Get_dealer_info().Logo_image_path);
            Assert.Equal(logo, Settings["Dealer_logo_image_path"]);
        }

        [Fact]
        public void Log_lines_are_appended_in_order_to_this_runs_log_file()
        {
            string tag = New_tag();
            for (int i = 0; i < 3; i++)
                Manager.Add_line_to_log_file(tag, "line " + i);

            // Everything before the first ": " is cut off; each remaining line then ends with its
            // message and a period, in call order.
            Assert.Equal(new[] { ": " + tag + ": line 0.", ": " + tag + ": line 1.", ": " + tag + ": line 2." }, Log_lines(tag).Select(line => line.Substring(line.IndexOf(": "))));
        }

        [Fact]
        public void Log_lines_wait_for_a_missing_log_folder_and_then_follow_in_order()
        {
            string root = Manager.Application_local_folder_path;
            string tag = New_tag();
            try
            {
                Manager.Application_local_folder_path = @"C:\RenbeLio\Test No Logs\";
                if (Directory.Exists(Manager.Application_local_folder_path + @"Logs\"))
                    Directory.Delete(Manager.Application_local_folder_path + @"Logs\", true);
                for (int i = 0; i < 3; i++)
                    Manager.Add_line_to_log_file(tag, "line " + i);
                Directory.CreateDirectory(Manager.Application_local_folder_path + @"Logs\");
                Manager.Add_line_to_log_file(tag, "line 3");

                Assert.Equal(Enumerable.Range(0, 4).Select(i => ": " + tag + ": line " + i + "."), Log_lines(tag).Select(line => line.Substring(line.IndexOf(": "))));
            }
            finally
            {
                // Restores the real folder so that other tests log there.
                Manager.Application_local_folder_path = root;
            }
        }

        [Fact]
        public void Catch_exception_logs_each_call_form_but_not_the_muted_methods()
        {
            string tag = New_tag();
            var exception = new InvalidOperationException(tag);

            // Without a name, the calling method's name is logged. The text and number forms add
            // "Error - text" and "Line - n", and Line is 0 when no number is given.
            Manager.Catch_exception(exception);
            Manager.Catch_exception(exception, "Test_named");
            Manager.Catch_exception(exception, "Test_described", "what failed");
            Manager.Catch_exception(exception, "Test_numbered", 1234, "with line");
            // Get_all_files is muted, so five calls give four lines.
            Manager.Catch_exception(exception, "Get_all_files");

            List<string> lines = Log_lines(tag);
            Assert.Equal(4, lines.Count);
            Assert.All(lines, line => Assert.Contains(": EXCEPTION!!!: Error - ", line));
            Assert.Contains(", method name - " + nameof(Catch_exception_logs_each_call_form_but_not_the_muted_methods) + ", Exception - " + tag, lines[0]);
            Assert.Contains(", method name - Test_named, Exception - " + tag, lines[1]);
            Assert.Contains("Error - what failed, Line - 0, method name - Test_described, Exception - " + tag, lines[2]);
            Assert.Contains("Error - with line, Line - 1234, method name - Test_numbered, Exception - " + tag, lines[3]);
        }

        [Fact]
        public void User_message_is_published()
        {
            string tag = New_tag();

            // Header, message and image path must reach the published event unchanged.
            Manager.Show_user_message("Test header", tag, "test.png");

            var published = BackendFixture.Wait_for<UserMessageEvent>(e => e.Message == tag, timeout_ms: 0);
            Assert.Equal("Test header", published.Header);
            Assert.Equal("test.png", published.Image_path);
        }

        [Fact]
        public void Notifications_are_published_once_per_kind_until_cleared()
        {
            string note = New_tag(), stop = New_tag();
            // Counts over every recorded event, not just those after a timestamp; the unique tags
            // keep older events out.
            Func<Func<UserNotificationEvent, bool>, int> count = fits => BackendFixture.Events.OfType<UserNotificationEvent>().Count(fits);

            // Two rounds of the same sends must publish each kind only once: user notification,
            // stop reason and system failure. A User_message notification never shows in the
            // User_message field.
            for (int i = 0; i < 2; i++)
            {
                Manager.Send_notifications(note);
                Manager.Send_robot_message_Notification(stop, RobotMessageType.Stop_reason);
                Manager.Send_robot_message_Notification(stop, RobotMessageType.System_failure);
                Manager.Send_robot_message_Notification(note, RobotMessageType.User_message);
            }

            Assert.Equal(1, count(e => e.User_notification == note));
            Assert.Equal(1, count(e => e.Stop_reason == stop));
            Assert.Equal(1, count(e => e.System_failure == stop));
            Assert.Equal(0, count(e => e.User_message == note));

            // Clearing publishes a Clear_all event and lets the same note be published again,
            // which makes two.
            Manager.Clear_notification();
            Manager.Send_notifications(note);

            Assert.NotNull(BackendFixture.Wait_for<UserNotificationEvent>(e => e.Clear_all, timeout_ms: 0));
            Assert.Equal(2, count(e => e.User_notification == note));
        }

        [Fact]
        public void Old_log_files_are_deleted_and_newer_ones_kept()
        {
            string folder = Path.Combine(Path.GetTempPath(), "test old logs") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            // One file is 8 days old and one is 6 days old, with both creation and write times set
            // back, on either side of the 7-day limit.
            foreach (var (name, days) in new[] { ("old.txt", 8), ("new.txt", 6) })
            {
                File.WriteAllText(folder + name, name);
                File.SetCreationTime(folder + name, DateTime.Now.AddDays(-days));
                File.SetLastWriteTime(folder + name, DateTime.Now.AddDays(-days));
            }

            Manager.Delete_old_log_file(folder, 7);

            // Only the 8-day-old file is removed; the folder is reused across runs, and both files
            // are rewritten each time.
            Assert.Equal(new[] { "new.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        }
    }
}
