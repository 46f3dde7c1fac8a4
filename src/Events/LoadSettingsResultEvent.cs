/*
 * Event arguments carrying only a success flag for a settings load.
 */
namespace Server.Events
{
    public class LoadSettingsResultEvent : BaseEventArgs
    {
        public bool Sucess;

        public LoadSettingsResultEvent(bool sucess)
        {
            Sucess = sucess;
        }
    }
}
