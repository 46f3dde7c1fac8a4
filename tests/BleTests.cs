using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Registering, finding and connecting over BLE: the robot reached through the BLE service stand-in (stubs/ble, its own robot stand-in behind
    /// COM101/COM102), then the serial robot of the fixture again.
    /// </summary>
    [Collection("Backend")]
    public class BleTests
    {
        /// <summary>
        /// Upper bound for the waits on connecting and on reading settings.
        /// </summary>
        const int WAIT = 60000;
        const string BLE_ROBOT = "Mower RK 0001";
        const string NOT_A_ROBOT = "Headphones 2B";
        static readonly string Run = Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run";
        /// <summary>
        /// Reached by reflection through Manager's assembly: the static Default property of
        /// Server.Properties.Settings. Casting to ApplicationSettingsBase allows the by-name
        /// indexer used to check the driver flags.
        /// </summary>
        static ApplicationSettingsBase Settings => (ApplicationSettingsBase)typeof(Manager).Assembly.GetType("Server.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// How often the BLE service's robot got a request (its state dump).
        /// </summary>
        static int Ble_robot_requests(string name)
        {
            // The pattern finds `"name": digits` in the JSON text; for example `"Telemetry": 12`
            // yields 12. A name with no entry yet yields 0, so a counter that has never been hit
            // compares as zero.
            Match match = Regex.Match(File.ReadAllText(Path.Combine(Run, "ble-robot-1.state.json")), "\"" + name + "\": (\\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        static bool Wait_until(Func<bool> condition, int timeout_ms = WAIT)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms. The return value evaluates the condition once more, so a
            // condition that turns true right at the timeout still passes.
            while (!condition() && watch.ElapsedMilliseconds < timeout_ms)
                Thread.Sleep(50);
            return condition();
        }

        static void Serial_robot_ready(DateTime? since = null)
        {
            // With since left null, any connect event from any earlier point counts, including the
            // fixture's initial connection.
            Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && e.Connection_type == ConnectionType.Serial_port && Manager.Get_robot_info() != null, WAIT, since));
            // The connect event can come before all settings have arrived, so the test also waits
            // until the robot's settings are complete and it reports connected.
            Assert.True(Wait_until(() => Received_all_robot_settings && Manager.Get_robot_info().Is_connected));
        }

        /// <summary>
        /// Ble on, the search started, and the scan list published with both devices in range.
        /// </summary>
        static void Ble_scan(DateTime since)
        {
            Manager.Set_connection_type(ConnectionType.Ble);
            Assert.Equal(ConnectionType.Ble, Manager.Get_connection_type());
            // This setting event must appear within one second of switching to BLE.
            Assert.NotNull(BackendFixture.Wait_for<ServerSettingEvent>(e => e.Connection_type == ConnectionType.Ble, 1000, since));
            // A null name only starts the scan; a later Find_robot call with a device name
            // connects to that device.
            Manager.Find_robot(true, null, ConnectionType.Ble);
            ServerSettingEvent scan = BackendFixture.Wait_for<ServerSettingEvent>(e => e.Ble_devices != null && e.Ble_devices.Count > 0, 10000, since);
            Assert.NotNull(scan);
            // The scan list must hold exactly these two names, in this order.
            Assert.Equal(new[] { BLE_ROBOT, NOT_A_ROBOT }, scan.Ble_devices);
        }

        static void Back_to_serial()
        {
            // Taken before the switch, so only a reconnect that follows it counts, not the serial
            // connection from before the BLE part.
            DateTime since = DateTime.Now;
            Manager.Set_connection_type(ConnectionType.Serial_port);
            Assert.Equal(ConnectionType.Serial_port, Manager.Get_connection_type());
            Manager.Find_robot(true, BackendFixture.Robot_port);
            Serial_robot_ready(since);
        }

        [Fact]
        public void Ble_scans_connects_reads_the_robot_and_returns_to_serial()
        {
            Serial_robot_ready();
            int configuration_requests = Ble_robot_requests("Robot_configuration");
            int audio_tests = Ble_robot_requests("Miscellaneous/audio_test");
            DateTime since = DateTime.Now;
            try
            {
                Ble_scan(since);
                Manager.Find_robot(true, BLE_ROBOT, ConnectionType.Ble);
                Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && e.Connection_type == ConnectionType.Ble, WAIT, since));
                Assert.True(Wait_until(() => Received_all_robot_settings && Manager.Get_robot_info().Robot_serial_number != null));
                Assert.Equal("COM101", Manager.Robot_api.Communication_device.Get_port_name());
                Assert.True(Ble_robot_requests("Robot_configuration") > configuration_requests);
                // The audio-test request may follow the connection a little later, so it gets a
                // separate wait of up to 5 s.
                Assert.True(Wait_until(() => Ble_robot_requests("Miscellaneous/audio_test") > audio_tests, 5000));

                int telemetry_requests = Ble_robot_requests("Telemetry");
                DateTime telemetry_since = DateTime.Now;
                Assert.True(Manager.Get_robot_telemetry());
                // A null filter accepts any telemetry response published after telemetry_since.
                Assert.NotNull(BackendFixture.Wait_for<TelemetryResponseEvent>(null, 2000, telemetry_since));
                Assert.True(Wait_until(() => Ble_robot_requests("Telemetry") > telemetry_requests, 2000));

                int ble_debug_requests = Ble_robot_requests("Miscellaneous/mobile_app_remote_com_enable");
                Manager.Enable_ble_debug(true);
                Assert.True(Wait_until(() => Ble_robot_requests("Miscellaneous/mobile_app_remote_com_enable") > ble_debug_requests, 2000));
            }
            finally
            {
                // Runs even when an assert fails, so the serial robot is back for the other tests
                // in the collection.
                Back_to_serial();
            }
        }

        [Fact]
        public void Ble_package_is_extracted_and_driver_flags_are_saved()
        {
            const string FOLDER = @"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\";
            // Waits up to 30 s for both the zip and its extracted readme. The readme is then
            // deleted, so Extract_ble_zip must recreate it for the content check to pass.
            Assert.True(Wait_until(() => File.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble.zip") && File.Exists(FOLDER + "readme.txt"), 30000));
            File.Delete(FOLDER + "readme.txt");
            Assert.True(Manager.Extract_ble_zip());
            Assert.Equal("BLE package (test data)", File.ReadAllText(FOLDER + "readme.txt").Trim());

            // Both flags are set to true and read back, then set to false and read back, so the
            // test leaves them false.
            Manager.Set_Com0com_driver_install_flag(true);
            Manager.Set_ble_dongle_driver_flag(true);
            Assert.True((bool)Settings["Com0com_driver_install"] && (bool)Settings["Ble_dongle_driver_install"]);
            Manager.Set_Com0com_driver_install_flag(false);
            Manager.Set_ble_dongle_driver_flag(false);
            Assert.False((bool)Settings["Com0com_driver_install"] || (bool)Settings["Ble_dongle_driver_install"]);
        }

        [Fact]
        public void Ble_device_that_is_not_a_robot_is_not_searched()
        {
            Serial_robot_ready();
            int configuration_requests = Ble_robot_requests("Robot_configuration");
            DateTime since = DateTime.Now;
            try
            {
                Ble_scan(since);
                Manager.Find_robot(true, NOT_A_ROBOT, ConnectionType.Ble);
                // After a fixed 3 s pause, the wait with timeout 0 checks the recorded events
                // exactly once.
                Thread.Sleep(3000);
                Assert.Null(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type != RobotType.None, 0, since));
                Assert.Null(Manager.Get_robot_info()); // not connected
                // An unchanged count shows that no configuration request reached the BLE robot.
                Assert.Equal(configuration_requests, Ble_robot_requests("Robot_configuration"));
            }
            finally
            {
                Back_to_serial();
            }
        }
    }
}
