namespace evroBex
{
    public enum BeepAndVibrateState : byte
    {
        /// <summary>
        /// Byte values 0 and 1 turn beep and vibrate off or on.
        /// </summary>
        Off = 0x00,
        On = 0x01
    }
}
