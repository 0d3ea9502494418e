namespace evroBex
{
    public enum Mask6cAction : byte
    {
        /// <summary>
        /// The eight action codes run from 0 to 7.
        /// </summary>
        AB = 0x00,
        AN = 0x01,
        NB = 0x02,
        MN = 0x03,
        BA = 0x04,
        BN = 0x05,
        NA = 0x06,
        NM = 0x07,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Action0 = AB
    }
}
