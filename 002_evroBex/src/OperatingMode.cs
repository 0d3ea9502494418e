namespace evroBex
{
    public enum OperatingMode : byte
    {
        /// <summary>
        /// Zero selects USB SPP.
        /// </summary>
        USBSPP = 0x00,
        BTSPP = 0x01,
        BTHID = 0x02,
        Buffer = 0x03,
        BLEHID = 0x04,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        UF1 = 0x05,
        UF1S = 0x06,
        UF1T = 0x07,
        UFH = 0x08,
        Keyboard = 0x09,
        Off = 0x0A,
        a = 0x0B,
        b = 0x0C,
        c = 0x0D,
        d = 0x0E
    }
}
