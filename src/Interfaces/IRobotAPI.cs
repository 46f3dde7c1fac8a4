namespace Server.Interfaces
{
    /// <summary>
    /// Marker of the robot APIs (implemented by RobotAPI); no code calls through it.
    /// </summary>
    public interface IRobotAPI
    {
    }
}
