namespace evroBex
{
    public enum TagSelectTruncate : byte
    {
        /// <summary>
        /// Zero uses the entire EPC.
        /// </summary>
        EntireEPC = 0x00,

        PartialEPC = 0x01
    }
}
