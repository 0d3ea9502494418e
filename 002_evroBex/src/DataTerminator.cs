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

        Tab = 0x02
    }
}
