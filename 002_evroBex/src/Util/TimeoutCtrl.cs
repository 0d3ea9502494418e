/*
 * Measures elapsed wall-clock time against a limit in milliseconds; the clock starts at
 * construction and restarts with Reset.
 */
using System;

namespace evroBex.Util
{
    public class TimeoutCtrl
    {
        private DateTime _startTime;

        public TimeoutCtrl(int timeout)
        {
            this._timeout = timeout;

            Reset();
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        private int _timeout;

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        public void Reset()
        {
            _startTime = DateTime.Now;
        }

        public bool IsTimeout
        {
            get
            {
                // The comparison is strictly greater: with a 500 ms limit, IsTimeout is false at
                // exactly 500 ms and true at 600 ms.
                return (DateTime.Now - _startTime).TotalMilliseconds > _timeout;
            }
        }
    }
}
