namespace evroBex
{
    public enum FindDeviceMode : byte
    {
        /// <summary>
        /// LED.
        /// </summary>
        Off = 0x00,

        /// <summary>
        /// Vibrator.
        /// </summary>
        Vibrate = 0x01,

        /// <summary>
        /// Beeper.
        /// </summary>
        Beep = 0x02,
        /// <summary>
        /// Value 3 combines vibrate and beep.
        /// </summary>
        VibrateBeep = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Audio = Beep,
        Vibration = Vibrate
    }
}
