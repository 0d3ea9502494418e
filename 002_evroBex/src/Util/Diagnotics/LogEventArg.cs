/*
 * Carries one log record, made of a timestamp, level, tag and message, and renders it as a single
 * text line.
 */
using System;

namespace evroBex.Util.Diagnotics
{
    public class LogEventArg : EventArgs
    {
        public DateTime DateTime { get; set; }

        public LogLevel Level { get; set; }

        public string Tag { get; set; }

        public string Log { get; set; }

        public LogEventArg(DateTime dateTime, LogLevel level, string tag, string log)
        {
            this.DateTime = dateTime;
            this.Level = level;
            this.Tag = tag;
            this.Log = log;
        }

        /// <summary>
        /// Stamps the record with the local time at creation.
        /// </summary>
        public LogEventArg(LogLevel level, string tag, string log)
            : this(DateTime.Now, level, tag, log)
        {
        }

        /// <summary>
        /// Line layout: timestamp with milliseconds, level name, tag in square brackets, then the
        /// message.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} [{2}] {3}", DateTime.ToString("yyyy/MM/dd HH:mm:ss.fff"), Level, Tag, Log);
        }
    }
}
