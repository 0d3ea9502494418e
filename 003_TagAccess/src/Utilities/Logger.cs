/*
 * Static wrapper over one NLog logger named "TagAccess", whose six level methods pass messages
 * straight through. CreateLogger builds a fresh configuration with a single file target in
 * ConfigUtil.AppFolder, which creates that folder if it is missing. CreateLogger must run before
 * EnableLogLevel or DisableLogLevel, because both change the rule it stores in _rule, and that
 * field stays null until then.
 */
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace TagAccess.Utilities
{
    /// <summary>
    /// Static front for NLog. CreateLogger sends every level to TagAccess.log in the app folder;
    /// EnableLogLevel and DisableLogLevel then switch single levels on and off.
    /// </summary>
    public static class Logger
    {
        private static readonly NLog.Logger _logger = LogManager.GetLogger("TagAccess");
        private static LoggingRule _rule;

        public static void CreateLogger()
        {
            var config = new LoggingConfiguration();
            var file = new FileTarget("file")
            {
                FileName = Path.Combine(ConfigUtil.AppFolder, "TagAccess.log"),
                Layout = "${longdate} ${level:uppercase=true} ${message}"
            };
            // The "*" pattern matches every logger name, and Trace through Fatal covers every
            // level, so all levels are on until a call disables one.
            _rule = new LoggingRule("*", LogLevel.Trace, LogLevel.Fatal, file);
            config.LoggingRules.Add(_rule);
            LogManager.Configuration = config;
        }

        public static void EnableLogLevel(LogLevel level)
        {
            _rule.EnableLoggingForLevel(level);
            // Existing loggers, _logger included, keep their old level filters until this call
            // applies the changed rule.
            LogManager.ReconfigExistingLoggers();
        }

        public static void DisableLogLevel(LogLevel level)
        {
            _rule.DisableLoggingForLevel(level);
            LogManager.ReconfigExistingLoggers();
        }

        public static void Trace(string message)
        {
            _logger.Trace(message);
        }

        public static void Debug(string message)
        {
            _logger.Debug(message);
        }

        public static void Info(string message)
        {
            _logger.Info(message);
        }

        public static void Warn(string message)
        {
            _logger.Warn(message);
        }

        public static void Error(string message)
        {
            _logger.Error(message);
        }

        public static void Fatal(string message)
        {
            _logger.Fatal(message);
        }
    }
}
