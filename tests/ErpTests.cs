/*
 * Exercises the backend's ERP look-ups and updates through Manager and PriorityAPI, mostly by
 * asserting the booleans, robot types or raw record fields the calls return. Failure cases reach
 * unreachable gateways by swapping PriorityAPI's private gateway address through reflection and
 * restoring it afterwards. The mainboard tests start a second robot process on its own device
 * under Rs_run, connect Manager to it, run their body, and in a finally block stop it and
 * reconnect the fixture's robot. Manager's state is static and shared, so each test must leave the
 * gateway address, connection flags and connected robot as it found them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Server;
using Server.API;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The ERP look-ups and updates against the gateway stand-in (stubs/erp, records in stubs/erp/robots.csv).
    /// </summary>
    [Collection("Backend")]
    public class ErpTests
    {
        /// <summary>
        /// Sub-folder of the run directory, so the private robot's device, pid file and request log
        /// stay apart from the fixture robot's files.
        /// </summary>
        static readonly string Rs_run = (Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run") + "/erp-rs";

        /// <summary>
        /// Runs the action with PriorityAPI pointed at another gateway address (one that does not answer).
        /// </summary>
        static void With_gateway(string url, Action action)
        {
            // The field is private and static, so it is reached by reflection; GetField gives null
            // if the field is renamed, and the next line would then throw.
            FieldInfo field = typeof(PriorityAPI).GetField("Gateway_url", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = field.GetValue(null);
            // The saved address is put back in finally even when the action's assertion throws, so
            // a failing test does not leave later ERP calls pointed at the dead address.
            field.SetValue(null, url);
            try { action(); }
            finally { field.SetValue(null, saved); }
        }

        /// <summary>
        /// Runs the robot stand-in's start script (stubs/robot/start ARG) for a private RS robot on its own line,
        /// outside the port list that the other tests search.
        /// </summary>
        static void Rs_robot(string arg, [CallerFilePath] string source = null)
        {
            // The script path comes from this source file's compile-time location
            // ([CallerFilePath]), so it resolves the same whatever the working directory; arg is
            // appended unquoted to the bash command line.
            var start = new ProcessStartInfo("bash", Path.Combine(Path.GetDirectoryName(source), "..", "stubs", "robot", "start") + " " + arg) { UseShellExecute = false };
            start.EnvironmentVariables["RUN"] = Rs_run;
            // The device becomes <Rs_run>/ttyRS, the same port that With_rs_robot later hands to
            // Connect_robot.
            start.EnvironmentVariables["ROBOT_DEVICE"] = Rs_run + "/ttyRS";
            // LD_PRELOAD is dropped so a library preloaded into the test process is not loaded
            // into the robot script.
            start.EnvironmentVariables.Remove("LD_PRELOAD");
            Process.Start(start).WaitForExit();
        }

        /// <summary>
        /// Registers a robot of the type on the port and searches it there; true when it is connected and its settings read.
        /// </summary>
        static bool Connect_robot(RobotType type, string port)
        {
            // Taken before the search, so Wait_for accepts only connection events raised by this
            // attempt and not older ones of the same robot type.
            DateTime since = DateTime.Now;
            Manager.Release_device(DeviceType.Robot, ConnectionType.Serial_port);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, type, port);
            Manager.Find_robot(true, port);
            // Both parts must hold: the event names the requested type and Manager already exposes
            // robot info; null means 60 s passed without such an event.
            if (BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == type && Manager.Get_robot_info() != null, 60000, since) == null)
                return false;
            // The settings arrive after the connection event, so a second wait of up to 60 s polls
            // the global flag every 50 ms.
            var watch = Stopwatch.StartNew();
            while (!Received_all_robot_settings && watch.ElapsedMilliseconds < 60000)
                Thread.Sleep(50);
            // Returns the flag itself, so a timed-out loop yields false.
            return Received_all_robot_settings;
        }

        /// <summary>
        /// Runs the body with Manager connected to a private RS robot stand-in (RS0000123457, mainboard MB0000864199),
        /// then stops it and searches the fixture's robot again.
        /// </summary>
        static void With_rs_robot(Action body)
        {
            Directory.CreateDirectory(Rs_run);
            Rs_robot("RS");
            try
            {
                // Asserted inside try, so even a failed connection runs the cleanup that restores
                // the fixture's robot.
                Assert.True(Connect_robot(RobotType.RS_robot, Rs_run + "/ttyRS"));
                // The mainboard serial confirms Manager is talking to the private robot rather
                // than the fixture's one.
                Assert.Equal("MB0000864199", Manager.Robot_info.Mainboard_serial_number);
                body();
            }
            finally
            {
                // Telemetry is switched off before the robot stops, since the replacement test
                // turns it on.
                Manager.Robot_enable_telemetry(false);
                Rs_robot("stop");
                // The socat relay behind the robot's device is ended separately, by the pid read
                // from socat-robot.pid.
                Process.Start("kill", File.ReadAllText(Rs_run + "/socat-robot.pid").Trim()).WaitForExit();
                // Its result is ignored, so a failed reconnect does not hide an exception thrown
                // by the body.
                Connect_robot(RobotType.RK_robot, BackendFixture.Robot_port); // back to the fixture's robot for the other tests
            }
        }

        [Fact]
        public void Priority_connection_check_passes_when_the_gateway_answers()
        {
            Assert.True(Manager.Check_priority_connection());
        }

        [Fact]
        public void Robot_serial_is_known_to_the_erp()
        {
            Assert.True(Manager.Check_robot_serial_vs_priority("RS2203417751"));
        }

        [Fact]
        public void Unknown_or_malformed_serial_is_refused()
        {
            // Index 1 of the returned array holds the gateway's error field for a serial that is
            // not in robots.csv; the serial check on the same number must then be false, and a
            // serial of the wrong shape is refused as well.
            Assert.Equal("ErrorMsg=No Data Found", PriorityAPI.Get_all_robot_data_from_priority("RS0000000001", 3000)[1]);
            Assert.False(Manager.Check_robot_serial_vs_priority("RS0000000001"));
            Assert.False(Manager.Check_robot_serial_vs_priority("RS-1"));
        }

        [Fact]
        public void Robot_type_comes_from_the_erp_platform_and_else_from_the_serial()
        {
            // The numeric serial carries no letter prefix, so its RX_robot type is expected from
            // its ERP record; the other two expect the type that their prefix names.
            Assert.Equal(RobotType.RX_robot, Manager.Check_robot_type_vs_priority("2300455012"));
            Assert.Equal(RobotType.RK_robot, Manager.Check_robot_type_vs_priority("RK1105200019"));
            Assert.Equal(RobotType.RC_robot, Manager.Check_robot_type_vs_priority("C0000000001"));
        }

        [Fact]
        public void Network_connection_needs_files_sql_and_the_erp()
        {
            // The retry count is saved so that finally can restore it for the background renewal.
            int tries = Manager.Renew_communication_retry;
            Manager.Renew_communication_retry = 3; // as if the background's three renewal tries were used: none checks beside the test
            try
            {
                Assert.True(Manager.Check_network_connection());
                // A passing check also sets Priotity_connection, which is read here as its side
                // effect.
                Assert.True(Manager.Priotity_connection);
                // With an address that does not answer, the same check must fail and must clear
                // the flag.
                With_gateway("http://priority-gateway.example:1/", () => Assert.False(Manager.Check_network_connection()));
                Assert.False(Manager.Priotity_connection);
            }
            finally
            {
                // Run again after the address is restored, so the connection flags are set for
                // later tests; its result is not asserted.
                Manager.Check_network_connection();
                Manager.Renew_communication_retry = tries;
            }
        }

        [Fact]
        public void Update_check_reports_the_mainboard_to_the_erp()
        {
            With_rs_robot(() =>
            {
                // The network check runs first, so the update check finds the ERP connection flag
                // set.
                Manager.Check_network_connection();
                DateTime since = DateTime.Now;
                Manager.Check_for_software_update();
                Assert.NotNull(BackendFixture.Wait_for<SoftwareUpdatesEvent>(since: since));

                // The record is read back from the gateway: the update check must have written the
                // board serial, version 5 and today's report date for RS0000123457.
                var record = PriorityAPI.Get_all_robot_data_from_priority("RS0000123457");
                Assert.Contains("MainboardSerialNumber=MB0000864199", record);
                Assert.Contains("MainboardVersion=5", record);
                Assert.Contains("LastMainboardReport=" + DateTime.Today.ToString("yyyy-MM-dd"), record);
            });
        }

        [Fact]
        public void Mainboard_replacement_registers_the_new_board_and_writes_the_erp_data_to_the_robot()
        {
            With_rs_robot(() =>
            {
                DateTime since = DateTime.Now;
                // A serial unknown to the ERP makes the replacement fail with the gateway's No
                // Data Found text, and the robot keeps its old serial.
                Manager.Robot_mainboard_replacement("RS0000000404");
                Assert.Equal("Replacement procedure was: Unsuccessful. No Data Found", BackendFixture.Wait_for<MainboardReplecementEvent>(since: since).Message);
                Assert.Equal("RS0000123457", Manager.Robot_info.Robot_serial_number);

                since = DateTime.Now;
                Manager.Robot_enable_telemetry(true); // as the client's telemetry view does: the robot's answers end the BLE waits
                // With a known serial the ERP data is written to the robot: serial RS2203417751
                // and EEPROM software version 4, and the ERP record then lists this board and
                // today's replacement date.
                Manager.Robot_mainboard_replacement("RS2203417751");
                Assert.StartsWith("Mainboard Replacement procedure Finished Successfully.", BackendFixture.Wait_for<MainboardReplecementEvent>(since: since).Message);
                Assert.Equal("RS2203417751", Manager.Robot_info.Robot_serial_number);
                // The EEPROM index is looked up by the enum member's name, so the check follows
                // the enum rather than a fixed index.
                Assert.Equal(4, Manager.Get_robot_eeprom_parameter_value_by_index((short)Manager.Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_SOFTWARE_VERSION")));
                var record = PriorityAPI.Get_all_robot_data_from_priority("RS2203417751");
                Assert.Contains("MainboardSerialNumber=MB0000864199", record);
                Assert.Contains("LastMainboardReplacement=" + DateTime.Today.ToString("yyyy-MM-dd"), record);
                // The robot process's request log must show the factory-default and reset commands
                // sent during the replacement.
                string requests = File.ReadAllText(Rs_run + "/robot.log");
                Assert.Contains("Factory_default", requests);
                Assert.Contains("Reset", requests);
            });
        }

        [Fact]
        public void Unreachable_erp_fails_the_checks()
        {
            // Two kinds of failure: a port that does not answer, and a host under .invalid, which
            // never resolves.
            foreach (string url in new[] { "http://priority-gateway.example:1/", "http://priority-gateway.invalid:8470/" })
                With_gateway(url, () =>
                {
                    // Without a gateway, the connection and serial checks are false, the type
                    // falls back to the RS prefix, and the mainboard update returns an empty
                    // string.
                    Assert.False(Manager.Check_priority_connection());
                    Assert.False(Manager.Check_robot_serial_vs_priority("RS2203417751"));
                    Assert.Equal(RobotType.RS_robot, Manager.Check_robot_type_vs_priority("RS2203417751"));
                    Assert.Equal(string.Empty, PriorityAPI.Update_priority_mainboard_version("RS2203417751", 1, "MB1", 5));
                });
            // Only the unresolvable host is checked for its error text, which index 0 of the
            // returned array carries.
            With_gateway("http://priority-gateway.invalid:8470/", () =>
                Assert.Equal("The remote name could not be resolved: 'priority-gateway.invalid'", PriorityAPI.Get_all_robot_data_from_priority("RS2203417751")[0]));
        }
    }
}
