namespace evroBex
{
    public enum TARIType : byte
    {
        /// <summary>
        /// Values 0 to 2 select the three Tari lengths.
        /// </summary>
        T_6_25 = 0x00,

        T_12_50 = 0x01,

        T_25_00 = 0x02
    }
}
