namespace evroBex
{
    public enum DataInfo : byte
    {
        /// <summary>
        /// EPC is zero here, unlike BankType where EPC is 1.
        /// </summary>
        EPC = 0x00,

        User = 0x01,

        TID = 0x02,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        UII = EPC,
        EPCTIDUserData = User,
        Range = User,
        RSSI = 0x03,
        PC_EPC = 0x04,
        PC_EPC_RSSI = 0x05,
        PC_EPC_TID = 0x06
    }
}
