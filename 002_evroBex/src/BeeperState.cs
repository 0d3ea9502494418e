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
        High = 0x03
    }
}
