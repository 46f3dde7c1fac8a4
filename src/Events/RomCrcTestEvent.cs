/*
 * Reports a ROM CRC test: whether it succeeded, the CRC as an int, a message, and whether a robot
 * was connected.
 */
namespace Server.Events
{
    public class RomCrcTestEvent : BaseEventArgs
    {
        public bool Success;
        public int Rom_crc;
        public string Message;
        public bool Robot_connected;

        public RomCrcTestEvent(bool success, int rom_crc, string message, bool robot_connected)
        {
            Success = success;
            Rom_crc = rom_crc;
            Message = message;
            Robot_connected = robot_connected;
        }
    }
}
