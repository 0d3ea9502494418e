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
        S3 = 0x03
    }
}
