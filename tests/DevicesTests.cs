/*
 * Drives the docking station, the ATE rig and the multimeter through Manager's static calls and
 * checks each effect in two places: the JSON state file the device side writes under the RUN
 * directory, and what the back end publishes as events or keeps in Response_info. Device adds a
 * device once and retries Change_com_port until its serial line opens. Eventually polls for up to
 * two seconds because that state and the parsed answers land after the call returns. All tests
 * share the one started back end, so added devices stay across tests, and the test that clears
 * Manager's API fields puts them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The docking station, the ATE test rig and the multimeter through Manager, against the devices stand-in
    /// (stubs/devices), each on its own serial line.
    /// </summary>
    [Collection("Backend")]
    public class DevicesTests
    {
        const string DOCKING_STATION_PORT = "/dev/ttyUSB8", ATE_PORT = "/dev/ttyUSB9", MULTIMETER_PORT = "/dev/ttyUSB80";
        static readonly string Run = Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run";

        /// <summary>
        /// Reads and parses the whole file on every call, so each call sees the latest write, then
        /// returns the object under the device's key, such as "ate".
        /// </summary>
        static JObject State(string device) => (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Run, "devices.state.json")))[device];

        /// <summary>
        /// Devices is indexed by the DeviceType value; the as cast gives null for an empty slot,
        /// which is how Device tells that the device is not added yet.
        /// </summary>
        static RobotAPI Api(DeviceType type) => Manager.Devices[(int)type] as RobotAPI;

        /// <summary>
        /// Adds the device on its line once. RobotAPI's ctor also resets the robot's flags (Received_all_robot_settings,
        /// Number_of_eeproms_in_robot): they are put back for the other test classes.
        /// </summary>
        static void Device(DeviceType type, string port)
        {
            if (Api(type) == null)
            {
                bool settings = Received_all_robot_settings;
                int eeproms = Number_of_eeproms_in_robot;
                Manager.Add_new_device(type, ConnectionType.Serial_port, RobotType.None, port);
                Received_all_robot_settings = settings;
                Number_of_eeproms_in_robot = eeproms;
            }
            // the line may be held for a moment by another program's robot search of every port (a port is open in one program at a time)
            var watch = Stopwatch.StartNew();
            // Checked before the first sleep, so an open line costs no Change_com_port call;
            // otherwise it retries every 100 ms for about 15 s before the assert below fails with
            // the port name.
            while (!Api(type).Communication_device.Is_open() && watch.ElapsedMilliseconds < 15000)
            {
                Thread.Sleep(100);
                Manager.Change_com_port(type, port);
            }
            Assert.True(Api(type).Communication_device.Is_open(), port + " is not open");
        }

        static void Eventually(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 2 s; the assert evaluates the condition once more, so a
            // condition that turns true right at the timeout still passes.
            while (!condition() && watch.ElapsedMilliseconds < 2000)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        [Fact]
        public void Docking_station_signal_type_is_set_and_read_back()
        {
            Device(DeviceType.Docking_station, DOCKING_STATION_PORT);
            // Picks the letter after the current one: with "B" stored, IndexOf gives 1, plus one
            // is 2, and 2 % 3 is 2; "C" wraps to 0, and a value not in "ABC" gives -1 + 1 = 0.
            var signal = (DockingStationAPI.WireSignalType)(("ABC".IndexOf((string)State("docking_station")["signal_type"]) + 1) % 3); // the next one
            Assert.True(Manager.Docking_station_Set_signal_type(signal));
            Assert.Equal(signal.ToString(), (string)State("docking_station")["signal_type"]);

            // Taken before the request so that Wait_for skips docking-station responses that
            // earlier tests left in the shared event queue.
            DateTime since = DateTime.Now;
            Assert.True(Manager.Get_docking_station_parameters());
            var published = BackendFixture.Wait_for<DeviceResponseEvent>(e => e.Device_type == DeviceType.Docking_station, 1000, since);
            Assert.Equal((long)signal, published.Response_info[(int)DockingStationAPI.ApiMessageId.Get_parameters].api_parameters[0].parameter);
            Assert.Equal(3, Manager.Get_enum_as_dictionary(DeviceType.Docking_station, RobotType.None, "WireSignalType").Count);
        }

        [Fact]
        public void Ate_garden_leds_and_motors_are_set_and_read_back()
        {
            Device(DeviceType.Ate, ATE_PORT);
            Assert.True(Manager.Set_garden_parameters(AteAPI.GardenType.Island, AteAPI.GardenLength.Long, AteAPI.WireThickness.Four_ohm, false));
            // Sets bits 0 and 1, then the next call clears bit 0, so the two low bits end as
            // 0x0002, as checked further down.
            Assert.True(Manager.Led_state(0x0003, true));
            Assert.True(Manager.Led_state(0x0001, false));
            Assert.True(Manager.Garden_dirct(true));
            Assert.True(Manager.Motor_parameters(AteAPI.MotorDirection.Forward, AteAPI.MotorDirection.Backward, 120, 300));
            // Waits on the motor setting, the last command sent; the rest of the state is read
            // once after that.
            Eventually(() => (int)State("ate")["left_pwm"] == 120);
            JObject ate = State("ate");
            Assert.Equal(44, (int)ate["right_pwm"]); // 300 cast to byte
            Assert.Equal((int)AteAPI.GardenType.Island, (int)ate["garden_type"]);
            Assert.Equal(0x0002, (int)ate["leds"] & 0x0003);

            // Like the docking-station test, only responses published after this moment count.
            DateTime since = DateTime.Now;
            Assert.True(Manager.Get_ate_parameter());
            var published = BackendFixture.Wait_for<DeviceResponseEvent>(e => e.Device_type == DeviceType.Ate, 1000, since);
            ApiParameterType[] values = published.Response_info[(int)AteAPI.ApiMessageId.Get_parameters].api_parameters;
            Assert.Equal((long)AteAPI.GardenLength.Long, values[(int)AteAPI.AteParameterIndex.Garden_length].parameter);
            Assert.Equal((long)AteAPI.WireThickness.Four_ohm, values[(int)AteAPI.AteParameterIndex.Wire_thickness].parameter);
            Assert.Equal(0, values[(int)AteAPI.AteParameterIndex.Wire_open].parameter);
            Assert.Equal(1, values[(int)AteAPI.AteParameterIndex.Garden_capsized].parameter);
            Assert.Equal((long)AteAPI.MotorDirection.Backward, values[(int)AteAPI.AteParameterIndex.Right_motor_direction].parameter);
            Assert.Equal((long)ate["leds"], values[(int)AteAPI.AteParameterIndex.Leds_bitmap].parameter);
        }

        [Fact]
        public void Scripted_api_commands_reach_the_ate_and_the_multimeter()
        {
            Device(DeviceType.Ate, ATE_PORT);
            Device(DeviceType.Mulitimeter, MULTIMETER_PORT);
            var ate = new TestDeviceType { Device_type = DeviceType.Ate };
            Assert.Equal("Leds", Manager.Get_api_message_id((int)AteAPI.ApiMessageId.Leds, DeviceType.Ate));
            Manager.Device_send_api_message(ate, (int)AteAPI.ApiMessageId.Leds, new List<byte> { 0x01, 0x00, 1 });
            // The LED bit is checked both in the device's state and in the Leds entry of the ATE's
            // Response_info, which the back end fills from the device's answer.
            Eventually(() => ((int)State("ate")["leds"] & 0x0100) != 0);
            Eventually(() => (Api(DeviceType.Ate).Response_info[(int)AteAPI.ApiMessageId.Leds].api_parameters[(int)AteAPI.AteParameterIndex.Leds_bitmap].parameter & 0x0100) != 0);

            var meter = new TestDeviceType { Device_type = DeviceType.Mulitimeter };
            Manager.Device_send_api_message(meter, (int)MultimeterAPI.ApiMessageId.Get_reading, new List<byte>());
            // The value is read from the state file after the request is sent; api_parameters[0]
            // holds thousandths of the unit, which matches this millivolt field.
            long reading = (long)State("multimeter")["reading_mv"];
            Eventually(() => Api(DeviceType.Mulitimeter).Response_info[(int)MultimeterAPI.ApiMessageId.Get_reading].api_parameters[0].parameter == reading);
        }

        [Fact]
        public void Device_port_is_listed_released_and_changed()
        {
            Device(DeviceType.Ate, ATE_PORT);
            DateTime since = DateTime.Now;
            Manager.Get_all_ports(DeviceType.Ate);
            // The port list comes back as a ServerSettingEvent rather than as a return value, so
            // it is taken from the published events.
            Assert.Contains(ATE_PORT, BackendFixture.Wait_for<ServerSettingEvent>(e => e.Server_com_ports != null, 1000, since).Server_com_ports);

            // Once released, the line is closed and ATE requests answer false until the port is
            // opened again.
            Manager.Release_device(DeviceType.Ate, ConnectionType.Serial_port);
            Assert.False(Api(DeviceType.Ate).Communication_device.Is_open());
            Assert.False(Manager.Get_ate_parameter());

            // The API is already in its slot, so Device skips Add_new_device and only reopens the
            // line through its Change_com_port loop.
            Device(DeviceType.Ate, ATE_PORT); // Change_com_port
            Assert.True(Manager.Get_ate_parameter());
        }

        [Fact]
        public void Without_the_devices_the_calls_answer_false()
        {
            DockingStationAPI docking_station = Manager.Docking_station_api;
            AteAPI ate = Manager.Ate_api;
            // The device calls are checked with no API object behind them; the finally block
            // restores both fields so that the other tests sharing the back end keep their
            // devices.
            Manager.Docking_station_api = null;
            Manager.Ate_api = null;
            try
            {
                Assert.False(Manager.Get_docking_station_parameters());
                Assert.False(Manager.Docking_station_Set_signal_type(DockingStationAPI.WireSignalType.B));
                Assert.False(Manager.Set_garden_parameters(AteAPI.GardenType.Perimeter, AteAPI.GardenLength.Short));
                Assert.False(Manager.Motor_parameters(AteAPI.MotorDirection.Forward, AteAPI.MotorDirection.Forward, 10, 10));
                Assert.False(Manager.Led_state(1, true));
                Assert.False(Manager.Garden_dirct(true));
                Assert.False(Manager.Get_ate_parameter());
                // the last device type has its slot too, empty while no such device is added
                Assert.Null(Manager.Devices[(int)DeviceType.Open_wheel]);
                // Passes only if releasing an empty slot does not throw.
                Manager.Release_device(DeviceType.Open_wheel, ConnectionType.Serial_port);
            }
            finally
            {
                Manager.Docking_station_api = docking_station;
                Manager.Ate_api = ate;
            }
        }
    }
}
