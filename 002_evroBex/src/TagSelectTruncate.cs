namespace evroBex
{
    public enum TagSelectTruncate : byte
    {
        /// <summary>
        /// Zero uses the entire EPC.
        /// </summary>
        EntireEPC = 0x00,

        PartialEPC = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Disable = EntireEPC
    }
}
