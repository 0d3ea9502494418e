namespace evroBex
{
    public enum DataInfo : byte
    {
        /// <summary>
        /// EPC is zero here, unlike BankType where EPC is 1.
        /// </summary>
        EPC = 0x00,

        User = 0x01,

        TID = 0x02
    }
}
