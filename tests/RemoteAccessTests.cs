/*
 * Switches the robot link from the serial port to the relay and back through
 * Manager.Remote_access, and checks each switch through the events BackendFixture records. Every
 * wait is bounded and only counts events after a timestamp taken before the call. The robot behind
 * the relay writes request counters to a JSON state file in the RUN folder, so a counter read
 * before a step and again after it shows whether the request went over the relay. Every test ends
 * in a finally that returns to serial and waits for the settings to be read again, which the other
 * tests of the Backend collection expect.
 */
using System;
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
    /// The remote access through the relay: the robot reached through the relay stand-in (stubs/relay, its own robot stand-in), then the
    /// serial robot of the fixture again.
    /// </summary>
    [Collection("Backend")]
    public class RemoteAccessTests
    {
        /// <summary>
        /// Timeout in milliseconds for connection waits, one minute.
        /// </summary>
        const int WAIT = 60000;
        const string STATION = "Service bench";
        static readonly string Run = Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run";

        /// <summary>
        /// How often the relay's robot was asked for its configuration (its state dump).
        /// </summary>
        static int Relay_robot_requests(string name)
        {
            // Matches the "name": count pair in the dump; a name not yet in the file counts as 0.
            Match match = Regex.Match(File.ReadAllText(Path.Combine(Run, "relay-robot-1.state.json")), "\"" + name + "\": (\\d+)");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        static bool Wait_until(Func<bool> condition, int timeout_ms = WAIT)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 50 ms and evaluates the condition once more after the loop, so a
            // condition that turns true at the deadline still returns true.
            while (!condition() && watch.ElapsedMilliseconds < timeout_ms)
                Thread.Sleep(50);
            return condition();
        }

        /// <summary>
        /// The serial robot connected with its settings read (waits for it after a remote session).
        /// </summary>
        static string Serial_robot_ready(DateTime? since = null)
        {
            // With since given, a connection event from before the switch back cannot satisfy the
            // wait, and the event alone is not enough: the robot info must also be set.
            Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && e.Connection_type == ConnectionType.Serial_port && Manager.Get_robot_info() != null, WAIT, since));
            // Received_all_robot_settings is global state. The serial number is checked too,
            // because the tests compare it with the session and with the robot behind the relay.
            Assert.True(Wait_until(() => Received_all_robot_settings && Manager.Get_robot_info().Robot_serial_number != null));
            return Manager.Get_robot_info().Robot_serial_number;
        }

        static void Back_to_serial(string serial, string station)
        {
            // The time is taken before the call so that the reconnection event it causes is not
            // missed.
            DateTime since = DateTime.Now;
            Manager.Remote_access(false, serial, station);
            Serial_robot_ready(since);
        }

        [Fact]
        public void Remote_access_reads_the_robot_through_the_relay_and_returns_to_serial()
        {
            string serial = Serial_robot_ready();
            // Both counters are read before the switch, so the greater-than checks later only pass
            // if new requests arrived.
            int configuration_requests = Relay_robot_requests("Robot_configuration");
            int params_requests = Relay_robot_requests("eeprom_params_get");
            DateTime since = DateTime.Now;
            Manager.Remote_access(true, serial, STATION);
            try
            {
                // The session event must be connected and no longer in progress, and its serial,
                // station and non-zero id must match this request.
                RemoteAccessEvent session = BackendFixture.Wait_for<RemoteAccessEvent>(e => e.Is_connected && !e.In_progress, 10000, since);
                Assert.NotNull(session);
                Assert.Equal(serial, session.Robot_serial_number);
                Assert.Equal(STATION, session.Station_name);
                Assert.NotEqual(0, session.Session_id);

                // The Http_client connection type marks the link through the relay. The robot info
                // read there must report the same serial number as on the serial link.
                Assert.NotNull(BackendFixture.Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.RK_robot && e.Connection_type == ConnectionType.Http_client, WAIT, since));
                Assert.True(Relay_robot_requests("Robot_configuration") > configuration_requests);
                Assert.Equal(serial, Manager.Get_robot_info().Robot_serial_number);
                // the settings read over the relay reports its progress up to the last EEPROM parameter
                Assert.NotNull(BackendFixture.Wait_for<RemoteAccessEvent>(e => e.In_progress && e.Progress_message.StartsWith("Get EEprom Param: ") && e.Progress_value == e.Progress_maximum, WAIT, since));
                Assert.True(Relay_robot_requests("eeprom_params_get") > params_requests);

                Manager.Set_incoming_timer_interval(-1, -1, 20);
                // The telemetry request must produce a response event within 2 s and a higher
                // Telemetry count on the relay side.
                int telemetry_requests = Relay_robot_requests("Telemetry");
                DateTime telemetry_since = DateTime.Now;
                Assert.True(Manager.Get_robot_telemetry());
                Assert.NotNull(BackendFixture.Wait_for<TelemetryResponseEvent>(null, 2000, telemetry_since));
                Assert.True(Wait_until(() => Relay_robot_requests("Telemetry") > telemetry_requests, 2000));
            }
            finally
            {
                // Runs even when an assertion fails, so the next test starts on the serial link.
                Back_to_serial(serial, STATION);
            }
            // Checked after the finally, once Back_to_serial has waited for the serial robot.
            Assert.Equal(ConnectionType.Serial_port, Manager.Devices[0].Connection_type);
        }

        [Fact]
        public void Remote_access_without_a_station_asks_for_one()
        {
            string serial = Serial_robot_ready();
            DateTime since = DateTime.Now;
            Manager.Remote_access(true, serial, string.Empty);
            try
            {
                // An empty station name is refused with this exact message within 5 s, and no
                // finished remote-access event may appear since the call.
                Assert.NotNull(BackendFixture.Wait_for<UserMessageEvent>(e => e.Message == "Please enter a vaild robot serial and station name", 5000, since));
                Assert.Null(BackendFixture.Wait_for<RemoteAccessEvent>(e => !e.In_progress, 0, since));
                // refused before anything is switched: the serial link and its keep-alive stay as they were
                Assert.Equal(ConnectionType.Serial_port, Manager.Devices[0].Connection_type);
                Assert.IsType<ComPort>(Manager.Robot_api.Communication_device);
                Assert.True(Manager.Robot_connector_keep_alive_enable);
            }
            finally
            {
                // Back_to_serial is still called, with the same empty station, so the wait for the
                // serial robot's settings happens either way.
                Back_to_serial(serial, string.Empty);
            }
        }

        [Fact]
        public void Remote_access_the_relay_refuses_goes_back_to_the_serial_robot()
        {
            string serial = Serial_robot_ready();
            DateTime since = DateTime.Now;
            // A serial number the relay does not know makes the session fail. The robot must then
            // be back on an open ComPort and connected, with keep-alive and the sleep-counter
            // reset turned on again.
            Manager.Remote_access(true, "NO SUCH ROBOT", STATION);
            try
            {
                // Waits up to 30 s for a session event that is both disconnected and finished.
                Assert.NotNull(BackendFixture.Wait_for<RemoteAccessEvent>(e => !e.Is_connected && !e.In_progress, 30000, since));
                Assert.True(Wait_until(() => Manager.Robot_api.Communication_device is ComPort && Manager.Robot_api.Communication_device.Is_open() && Manager.Robot_info.Is_connected));
                Assert.True(Manager.Robot_connector_keep_alive_enable);
                Assert.True(Manager.Robot_reset_sleep_counter_enable);
            }
            finally
            {
                Back_to_serial(serial, STATION);
            }
        }
    }
}
