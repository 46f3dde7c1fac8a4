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

        public BackendFixture()
        {
            Publisher.Instance.Raise_custom_event += (sender, e) => Events.Enqueue(e);
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot);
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
