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
        RM300P = 0x02,
        UH66 = 0x03,
        RM300P_BT = 0x04,
        UHF = 0x05,
        Reader = 0x06,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        None = Unknown,
        Undefined = Unknown,
        RP902X_BT = RP902,
        S900UHF = RP902,
        RM300P_LF = RM300P,
        RM300P_UHF = RM300P,
        S950UHFm = RM300P,
        CS708A = 0x10,
        GLR300 = 0x11,
        RD = 0x12,
        UF = 0x13
    }
}
