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
        BLEHID = 0x04
    }
}
