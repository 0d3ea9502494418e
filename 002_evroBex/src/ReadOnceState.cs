namespace evroBex
{
    public enum ReadOnceState : byte
    {
        /// <summary>
        /// Byte values 0 and 1 turn read once off or on.
        /// </summary>
        Off = 0x00,
        On = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Disable = Off,
        Enable = On
    }
}
