using System;
using Server;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// Manager is static and starts its threads once per process: every test class shares this one started back end.
    /// </summary>
    public class BackendFixture
    {
        public BackendFixture()
        {
            Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, RobotType.RK_robot);
        }
    }

    [CollectionDefinition("Backend")]
    public class BackendCollection : ICollectionFixture<BackendFixture>
    {
    }
}
