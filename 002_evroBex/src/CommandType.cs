namespace evroBex
{
    public enum CommandType : byte
    {
        /// <summary>
        /// Zero means unknown; values 1 to 6 name the command groups sent to the reader.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Reader Module Command.
        /// </summary>
        Reader = 0x01,
        
        /// <summary>
        /// Device Command.
        /// </summary>
        Device = 0x02,
        
        /// <summary>
        /// UHF Command.
        /// </summary>
        UHF = 0x03,

        /// <summary>
        /// Tag Action Command.
        /// </summary>
        ActionCmd = 0x04,

        /// <summary>
        /// Event Command.
        /// </summary>
        EventCmd =0x05,

        /// <summary>
        /// For RESU-03.
        /// </summary>
        Notification = 0x06,

        /// <summary>
        /// Tag session start/cancel raised by the RM300P module; no device case handles it.
        /// </summary>
        TagOperation = 0x07
    }
}
