namespace evroBex
{
    public enum DeviceType : byte
    {
        /// <summary>
        /// Zero is unknown; 1 and 2 name the two reader families.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// RP902G (X5, X6, RFID)
        /// </summary>
        RP902 = 0x01,

        /// <summary>
        /// RM300P (Mini RFID)
        /// </summary>
        RM300P = 0x02
    }
}
