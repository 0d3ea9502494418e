namespace evroBex
{
    public enum DataTerminator : byte
    {
        /// <summary>
        /// Zero adds no terminator.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Carriage Return Line Feed.
        /// </summary>
        CR_LF = 0x01,

        Tab = 0x02,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Terminator_None = None,
        Terminator_EnterKey = CR_LF,
        Terminator_Tab = Tab,
        CR = 0x03,
        LF = 0x04
    }
}
