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

        RapidRead = 0x03
    }
}
