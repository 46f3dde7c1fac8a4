using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Server;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Manager is static and starts its threads once per process: every test class shares this one started back end,
    /// started as a client starts it, with every published event recorded.
    /// </summary>
    public class BackendFixture
    {
        public static readonly ConcurrentQueue<BaseEventArgs> Events = new ConcurrentQueue<BaseEventArgs>();

        /// <summary>
        /// The port the robot is searched on: "Auto" (every port of the machine) unless ROBOT_PORT names one.
        /// </summary>
        public static readonly string Robot_port = Environment.GetEnvironmentVariable("ROBOT_PORT") ?? "Auto";

        public BackendFixture()
        {
            Publisher.Instance.Raise_custom_event += (sender, e) => Events.Enqueue(e);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot, Robot_port);
            Manager.Client_up(ProjectType.Robotools, "Tests", "1.0.0");
            Manager.Find_robot(true, Robot_port);
            // bounded: the tests that need no robot go on without it (the robot stand-in may be busy with another program)
            Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type != RobotType.None && Manager.Get_robot_info() != null, 15000);
        }

        /// <summary>
        /// Waits for a published event of type T that fits, recorded after since (default: any time).
        /// </summary>
        public static T Wait_for<T>(Func<T, bool> fits = null, int timeout_ms = 10000, DateTime? since = null) where T : BaseEventArgs
        {
            var watch = Stopwatch.StartNew();
            do
            {
                T found = Events.OfType<T>().LastOrDefault(e => (since == null || e.Publish_time >= since) && (fits == null || fits(e)));
                if (found != null)
                    return found;
                Thread.Sleep(20);
            } while (watch.ElapsedMilliseconds < timeout_ms);
            return null;
        }
    }

    [CollectionDefinition("Backend")]
    public class BackendCollection : ICollectionFixture<BackendFixture>
    {
    }
}
