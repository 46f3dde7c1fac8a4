/*
 * Runs a console client against the Server library. It subscribes to Publisher events and prints
 * each one as time, type name and JSON. It then registers a serial-port robot, brings the client
 * up and starts a robot search on the given port. After waiting the given seconds, it prints the
 * robot info and, when Get_robot_telemetry succeeds, every telemetry entry.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Server;
using Server.Events;
using static Server.GlobalVariables;

namespace Example
{
    /// <summary>
    /// A client's part: subscribe to the events, register the robot, start the back end, search a robot and print what it answers.
    /// Usage: Example.exe [port|Auto] [seconds]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "Auto";
            // A second argument that is not a whole number makes int.Parse throw, which ends the
            // run.
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 10;

            // Subscribed before the Manager calls, so events raised while the device is added and
            // the search starts are printed too.
            Publisher.Instance.Raise_custom_event += (sender, e) =>
                Console.WriteLine(e.Publish_time.ToString("HH:mm:ss.fff") + " " + e.GetType().Name + " " + JsonConvert.SerializeObject(e, Print_settings));

            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot, port);
            // Passes the first value that Enum.GetValues returns for ProjectType.
            Manager.Client_up(Enum.GetValues(typeof(ProjectType)).Cast<ProjectType>().First(), "Example", "1.0.0");
            Manager.Find_robot(true, port);

            // The search runs while this thread sleeps; nothing is read back until the wait ends.
            Thread.Sleep(seconds * 1000);
            Console.WriteLine("Robot info: " + JsonConvert.SerializeObject(Manager.Get_robot_info(), Print_settings));
            if (Manager.Get_robot_telemetry())
                Console.WriteLine("Telemetry: " + string.Join(", ", Telemetry_data_dictionary.Select(t => t.Key + "=" + Manager.Get_robot_telemetry_by_index(t.Value))));
            return 0;
        }

        /// <summary>
        /// Loops are skipped and serialization errors are marked handled, so a member that throws
        /// drops out of the printed JSON instead of failing the print.
        /// </summary>
        static readonly JsonSerializerSettings Print_settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (sender, e) => e.ErrorContext.Handled = true,
            MaxDepth = 3,
        };
    }
}
