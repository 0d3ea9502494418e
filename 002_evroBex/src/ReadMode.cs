namespace evroBex
{
    public enum ReadMode : byte
    {
        /// <summary>
        /// Values 0 to 3 select the read mode; the InventoryAndDecode note says multi-read is 1.
        /// </summary>
        SingleRead = 0x00,

        MultiRead = 0x01,

        CounterRead = 0x02,

        RapidRead = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        EPC = 0x04,
        EPC_TID = 0x05,
        EPC_Data = 0x06,
        EPC_TID_Data = 0x07,
        Normal = 0x08,
        HTS = 0x09,
        HTSPlus = 0x0A,
        LIDAll = 0x0B
    }
}
