/*
 * Reports a software update check: whether an error occurred and its text, whether an update is
 * available, and the software version string.
 */
namespace Server.Events
{
    public class SoftwareUpdatesEvent : BaseEventArgs
    {
        public bool Error_occurred;
        public bool Have_update;
        public string Error;
        public string Software_version;

        public SoftwareUpdatesEvent(bool errorOccurred, bool haveUpdate, string error, string software_version)
        {
            Error_occurred = errorOccurred;
            Have_update = haveUpdate;
            Error = error;
            Software_version = software_version;
        }
    }
}
