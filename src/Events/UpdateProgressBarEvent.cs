/*
 * Carries a process state, a progress value as a double, and an optional message that defaults to
 * null.
 */
using static Server.GlobalVariables;

namespace Server.Events
{
    public class UpdateProgressBarEvent : BaseEventArgs
    {
        public ProcesState Proces_state;
        public double Progress;
        public string Message;

        public UpdateProgressBarEvent(ProcesState proces_state, double progress, string message = null)
        {
            Proces_state = proces_state;
            Progress = progress;
            Message = message;
        }
    }
}
