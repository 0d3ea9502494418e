namespace evroBex
{
    /// <summary>
    /// Sub-commands ProtocolRP902 raises itself. Each equals the SubCommandType that the device and
    /// reader route it by: KEY_EVENT (2) becomes a key event, TAG a read tag, WRONG_INPUT the
    /// no-data-input timeout.
    /// </summary>
    public enum NotifyStateMsg : byte
    {
        KEY_EVENT = SubCommandType.KeyEvent,
        TAG = SubCommandType.ReadTag,
        WRONG_INPUT = SubCommandType.Timeout
    }
}
