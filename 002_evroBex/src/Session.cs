namespace evroBex
{
    public enum Session : byte
    {
        /// <summary>
        /// The four sessions map to 0 to 3.
        /// </summary>
        S0 = 0x00,
        S1 = 0x01,
        S2 = 0x02,
        S3 = 0x03,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Session0 = S0,
        Session1 = S1,
        Session2 = S2,
        Session3 = S3
    }
}
