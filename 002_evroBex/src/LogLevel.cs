namespace evroBex
{
    public enum LogLevel
    {
        /// <summary>
        /// Levels rise in severity from 0 to 5.
        /// </summary>
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Warn = Warning
    }
}
