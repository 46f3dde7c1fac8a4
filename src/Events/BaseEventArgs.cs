/*
 * Event arguments with a publish time, left at default unless assigned.
 */
using System;

namespace Server.Events
{
    public class BaseEventArgs : EventArgs
    {
        public DateTime Publish_time;
    }
}
