namespace evroBex
{
    public enum TARIType : byte
    {
        /// <summary>
        /// Values 0 to 2 select the three Tari lengths.
        /// </summary>
        T_6_25 = 0x00,

        T_12_50 = 0x01,

        T_25_00 = 0x02,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Tari_6_25us = T_6_25,
        Tari_25us = T_25_00,
        Tari_7_14us = 0x03
    }
}
