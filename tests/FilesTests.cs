/*
 * Checks the start-up file sync, the HTTP download helper, and the robot software update and
 * burning, all driven through Manager's statics and observed through events that BackendFixture
 * collects. Before each test the constructor waits for the background download round to end, so
 * files downloaded in the background are in place and do not race with the test's own checks.
 * Served files are compared byte for byte with their downloaded copies under
 * Application_local_folder_path. The update tests first read the robot's type afresh, then run the
 * update check, and then burn through Burn, which pauses the periodic robot link first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The file part of the start-up sync (the file servers of stubs/files serve tests/data/files) and the software-update check
    /// and burning through the programmer stand-ins.
    /// </summary>
    [Collection("Backend")]
    public class FilesTests
    {
        /// <summary>
        /// The background's download round ends with this (state Finish): the tests start once the background's files are in place.
        /// </summary>
        static ServerPropertiesEvent Downloads_done(DateTime? since = null) =>
            BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Is_downloading == false && e.Files_count == 0, 60000, since);

        /// <summary>
        /// xUnit builds a new instance for each test, so this wait runs before every test; its
        /// result is ignored, and a timeout does not fail the test here.
        /// </summary>
        public FilesTests()
        {
            Downloads_done();
        }

        /// <summary>
        /// The served tree is found from this source file's compile-time path
        /// (tests/data/files/rt/Files); the trailing slash lets relative paths be appended
        /// directly.
        /// </summary>
        static string Served([CallerFilePath] string source = null) => Path.Combine(Path.GetDirectoryName(source), "data", "files", "rt", "Files") + "/";

        /// <summary>The local path the code downloads a served file to (relative path with '/').</summary>
        static string Local(string relative) => Manager.Application_local_folder_path + relative.Replace('/', '\\');

        /// <summary>
        /// Polls every 100 ms and returns false once more than timeout_ms has passed; for example,
        /// 30000 allows about 300 polls.
        /// </summary>
        static bool Until(Func<bool> done, int timeout_ms)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > timeout_ms)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Stays false while the local copy is missing, so it can be polled until the download
        /// lands.
        /// </summary>
        static bool Same_as_served(string relative) => File.Exists(Local(relative)) && File.ReadAllBytes(Local(relative)).SequenceEqual(File.ReadAllBytes(Served() + relative));

        /// <summary>Runs the start-up's file check again, as Client_up's background start-up runs it.</summary>
        static void Check_for_new_files_to_download() =>
            typeof(Manager).GetMethod("Check_for_new_files_to_download", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { ProjectType.Robotools });

        [Fact]
        public void Start_up_finds_the_file_servers_downloads_their_files_and_unpacks_the_zips()
        {
            // No since is given, so the connection message raised during the fixture's start-up
            // also counts.
            ServerPropertiesEvent check = BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Connection_message != null, 30000);
            Assert.Contains("Remote server HTTP connection test success.", check.Connection_message);
            Assert.Contains("Remote server FTP connection test success.", check.Connection_message);
            Assert.Equal("http://files-main.example/rt/Files/", Manager.Http_server_folder_path);
            Assert.Equal("ftp://files-main.example:2120/Files/", Manager.Ftp_server_folder_path);

            // Each served file as a path relative to the served root, e.g. "Software
            // Versions/RK_513.bin", the form Local and Same_as_served expect.
            string[] served = Directory.GetFiles(Served(), "*", SearchOption.AllDirectories).Select(f => f.Substring(Served().Length)).ToArray();
            // On failure, the message lists the files that still differ.
            Assert.True(Until(() => served.All(Same_as_served), 60000), "not downloaded: " + string.Join(", ", served.Where(f => !Same_as_served(f))));
            // The unpacked zips are checked by one file from each target folder, one of them
            // outside the application folder.
            Assert.True(Until(() => File.Exists(Local("Local DB/readme.txt")) && File.Exists(Local("Robotools Ble/readme.txt"))
                && File.Exists(@"C:\RenbeLio\STM Software Programmer\readme.txt"), 30000));
        }

        [Fact]
        public void A_new_server_file_is_downloaded()
        {
            // The GUID makes the file new to the server on every run, so the check has to download
            // it.
            string relative = "Test Images/new " + Guid.NewGuid().ToString("N") + ".png";
            File.WriteAllBytes(Served() + relative, new byte[] { 1, 2, 3, 4, 5 });
            try
            {
                DateTime since = DateTime.Now;
                Check_for_new_files_to_download();

                Assert.True(Until(() => Same_as_served(relative), 30000));
                // The round must have announced at least one file while downloading, and then
                // ended with Downloads_done.
                Assert.NotNull(BackendFixture.Wait_for<ServerPropertiesEvent>(e => e.Is_downloading == true && e.Files_count >= 1, 1000, since));
                Assert.NotNull(Downloads_done(since));
            }
            finally
            {
                // Both copies are removed, so later file checks and the start-up test's full
                // comparison see the tree unchanged.
                File.Delete(Served() + relative);
                File.Delete(Local(relative));
            }
        }

        /// <summary>A UI thread busy in a call: what is posted to it does not run until the call returns.</summary>
        class Busy_ui_context : SynchronizationContext
        {
            /// <summary>
            /// Post drops the callback, so a continuation posted back to this context never runs
            /// and a download that resumed on it would hang.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { }
        }

        [Fact]
        public void Http_download_ends_on_a_ui_thread_and_reports_a_failure()
        {
            string url = Manager.Http_server_folder_path + "Software Versions/";
            string local = Path.GetTempFileName();
            Exception failure = null;
            // The downloads run on a thread whose synchronization context is the busy one, so they
            // end only if their awaits do not resume through it.
            var ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new Busy_ui_context());
                HttpAPI.File_download(url + "RK_513.bin", local, "FTP_USER", "FTP_PASSWORD").Wait();
                // The missing file must fail; Wait surfaces the failure as an exception, which is
                // stored for the assertion below.
                try { HttpAPI.File_download(url + "RK_missing.bin", local + ".missing", "FTP_USER", "FTP_PASSWORD").Wait(); }
                catch (Exception e) { failure = e; }
            }) { IsBackground = true };
            try
            {
                ui.Start();
                // The 30 s Join turns a hang into a failed assertion; IsBackground lets the test
                // process exit even if the thread stays stuck.
                Assert.True(ui.Join(30000), "the download did not end");
                Assert.True(File.ReadAllBytes(local).SequenceEqual(File.ReadAllBytes(Served() + "Software Versions/RK_513.bin")));
                Assert.NotNull(failure);
                // For a missing file, Get_command returns text starting with ERROR rather than
                // throwing.
                Assert.StartsWith("ERROR", HttpAPI.Get_command(url + "RK_missing.bin"));
            }
            finally
            {
                File.Delete(local);
                File.Delete(local + ".missing");
            }
        }

        /// <summary>The RK robot stand-in (mainboard 7, release 512) and the row of tests/data/sql/files.sql (release 513).</summary>
        static SoftwareUpdatesEvent Check_for_software_update()
        {
            Assert.True(Until(() => Manager.Robot_info.Is_connected, 30000));
            // the robot's configuration (release, mainboard) read afresh: other tests feed Robot_info replies of their own
            Assert.Equal(RobotType.RK_robot, Manager.Robot_get_type(true, 1000));
            DateTime since = DateTime.Now;
            Manager.Check_for_software_update();
            return BackendFixture.Wait_for<SoftwareUpdatesEvent>(since: since);
        }

        /// <summary>Burns as a client does: the periodic robot link paused first (Robot_burnning resumes it).</summary>
        static BurningResponseEvent Burn(string baud_rate, string path = null, string com_port = null)
        {
            DateTime since = DateTime.Now;
            Manager.Robot_enable_periodic_communication(false);
            Manager.Robot_burnning(RobotType.RK_robot, baud_rate, path, com_port);
            // Waits up to 30 s for the burn result raised after this call.
            return BackendFixture.Wait_for<BurningResponseEvent>(timeout_ms: 30000, since: since);
        }

        [Fact]
        public void Update_check_offers_the_newer_release_for_the_robot_and_notifies()
        {
            // The robot reports release 512 and the SQL row offers 513, so an update exists, shown
            // as 513.0, with its image under Software Versions on the HTTP server.
            SoftwareUpdatesEvent update = Check_for_software_update();
            Assert.False(update.Error_occurred, update.Error);
            Assert.True(update.Have_update);
            Assert.Equal("513.0", update.Software_version);
            Assert.Equal(Manager.Http_server_folder_path + "Software Versions/RK_513.bin", Manager.Robot_info.Software_update_version_path);
            Assert.Equal(RobotCpuMemorySize.Kb_512, Manager.Robot_info.Cpu_memory_size);

            // Run after the update check, so the pending update yields the notification with the
            // Burn action.
            Manager.Check_for_notifications();
            Assert.NotNull(BackendFixture.Wait_for<UserNotificationEvent>(e => e.User_notification == "A new robot software is available" && e.Action == "Burn."));
        }

        [Fact]
        public void Burn_downloads_the_image_programs_it_and_the_robot_answers_again()
        {
            Assert.True(Check_for_software_update().Have_update);
            // The local image is deleted so the burn must download it again, which the
            // file_download progress event then shows.
            File.Delete(Local("Software Versions/RK_513.bin"));
            DateTime since = DateTime.Now;

            BurningResponseEvent result = Burn("9600");

            Assert.True(result.Success, result.Message);
            Assert.True(Same_as_served("Software Versions/RK_513.bin"));
            // A zero timeout: these progress events must already have been raised during the burn.
            Assert.NotNull(BackendFixture.Wait_for<UpdateProgressBarEvent>(e => e.Proces_state == ProcesState.file_download && e.Message == "Download burning file", 0, since));
            Assert.NotNull(BackendFixture.Wait_for<UpdateProgressBarEvent>(e => e.Proces_state == ProcesState.burn && e.Progress > 0, 0, since));
            // After the burn the robot reconnects and answers a dummy request within 1000 ms.
            Assert.True(Until(() => Manager.Robot_info.Is_connected, 30000));
            Assert.True(Manager.Robot_dummy(1000));
        }

        [Fact]
        public void Burn_reports_an_image_missing_on_the_server()
        {
            Assert.True(Check_for_software_update().Have_update);
            // Pointing the update path at a file the server lacks makes the download step of the
            // burn fail.
            Manager.Robot_info.Software_update_version_path = Manager.Http_server_folder_path + "Software Versions/RK_missing.bin";
            DateTime since = DateTime.Now;
            try
            {
                Assert.False(Burn("115200").Success);
                Assert.NotNull(BackendFixture.Wait_for<UpdateProgressBarEvent>(e => e.Message?.StartsWith("Can't find the file in the server") == true, 0, since));
            }
            finally
            {
                // Removes any local file that the failed download left behind.
                File.Delete(Local("Software Versions/RK_missing.bin"));
            }
        }

        [Fact]
        public void Burn_reports_a_port_that_does_not_open()
        {
            // An explicit image path and port are given, so the failure comes from the port, whose
            // name must appear in the message.
            BurningResponseEvent result = Burn("115200", Served() + "Software Versions/RK_513.bin", "/dev/ttyUSB99");

            Assert.False(result.Success);
            Assert.Contains("/dev/ttyUSB99", result.Message);
        }
    }
}
