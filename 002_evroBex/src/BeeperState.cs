namespace evroBex
{
    public enum BeeperState : byte
    {
        /// <summary>
        /// Levels rise from 0 off to 3 high.
        /// </summary>
        Off = 0x00,
        Low = 0x01,
        Medium = 0x02,
        High = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        LowPower = Low,
        HighPower = High,
        Auto = 0x04,
        ShortBeep = 0x05,
        LongBeep = 0x06,
        DoubleBeep = 0x07
    }
}
