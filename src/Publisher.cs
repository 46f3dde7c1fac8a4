/*
 * Process-wide event hub: Instance lazily builds one shared Publisher under a lock, and Publish
 * stamps each BaseEventArgs with the current time before passing it to every handler of
 * Raise_custom_event.
 */
using System;
using Server.Events;

namespace Server
{
    public class Publisher
    {
        private static readonly object lockObj = new object();
        private static volatile Publisher instance;

        public static Publisher Instance
        {
            get
            {
                // The volatile field lets later reads skip the lock, and the second check inside
                // stops two threads from each creating an instance.
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null)
                        {
                            instance = new Publisher();
                        }
                    }
                }

                return instance;
            }
        }

        public event EventHandler<BaseEventArgs> Raise_custom_event;

        public void Publish(BaseEventArgs e)
        {
            On_raise_custom_event(e);
        }

        protected virtual void On_raise_custom_event(BaseEventArgs e)
        {
            // The local copy cannot turn null if another thread unsubscribes between the check and
            // the call.
            EventHandler<BaseEventArgs> raiseEvent = Raise_custom_event;

            if (raiseEvent != null)
            {
                //set publish time
                e.Publish_time = DateTime.Now;

                //raise event
                raiseEvent(this, e);
            }
        }
    }
}
