/*
 * Event data for a reader notification: a state and a public payload. The reader reference is the
 * only value here that can be reassigned after construction.
 */
using System;
using evroBex.Reader;

namespace evroBex.Params
{
    public class NotifyEventArgs : EventArgs
    {
        public object Data { get; }

        public NotificationState NotificationState { get; }

        public BaseReader Reader { get; set; }

        public NotifyEventArgs(BaseReader reader, NotificationState notificationState, object data)
        {
            Reader = reader;
            NotificationState = notificationState;
            Data = data;
        }
    }
}
