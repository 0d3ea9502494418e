namespace evroBex
{
    public enum KeyState : byte
    {
        /// <summary>
        /// Zero is key up and 1 is key down.
        /// </summary>
        KeyUp = 0x00,
        KeyDown = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Down = KeyDown
    }
}
