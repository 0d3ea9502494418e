namespace evroBex
{
    public enum ConnectState : byte
    {
        /// <summary>
        /// States run upward from 0 disconnected to 3 connected.
        /// </summary>
        Disconnected = 0x00,
        Listen = 0x01,
        Connecting = 0x02,
        Connected = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Ready = Connected,
        CONNECT_READER_READY = Connected,
        COMMAND_SUCCESS = Connected
    }
}
