/*
 * Static logging front end. Each level method builds a LogEventArg and passes it to
 * UHFReader.OnLogEvent with a null sender, unless the level filter drops it.
 */
using System;

using evroBex.Reader;

namespace evroBex.Util.Diagnotics
{
    public class uniLogger
    {
        public static EventHandler<LogEventArg> LogEvent;

        public static LogLevel Level { get; set; }

        public static void E(string tag, string log)
        {
            TriggerLogEvent(LogLevel.Error, tag, log);
        }

        public static void W(string tag, string log)
        {
            TriggerLogEvent(LogLevel.Warning, tag, log);
        }

        public static void D(string tag, string log)
        {
            TriggerLogEvent(LogLevel.Debug, tag, log);
        }

        public static void I(string tag, string log)
        {
            TriggerLogEvent(LogLevel.Info, tag, log);
        }

        public static void T(string tag, string log)
        {
            TriggerLogEvent(LogLevel.Trace, tag, log);
        }

        public static void TriggerLogEvent(LogLevel level, string tag, string log)
        {
            // A message is passed on only when the configured Level does not come after its level
            // in the LogLevel enum's order.
            if (Level <= level)
            {
                UHFReader.OnLogEvent(null, new LogEventArg(level, tag, log));
            }
        }
    }
}
