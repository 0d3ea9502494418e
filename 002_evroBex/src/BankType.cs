namespace evroBex
{
    public enum BankType : byte
    {
        /// <summary>
        /// Reserved.
        /// </summary>
        Reserved = 0x00,
        /// <summary>
        /// EPC.
        /// </summary>
        EPC = 0x01,
        /// <summary>
        /// TID.
        /// </summary>
        TID = 0x02,
        /// <summary>
        /// Values 0 to 3 cover the four tag memory banks.
        /// </summary>
        User = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        ReservedBank = Reserved
    }
}
