namespace evroBex
{
    public enum AlgorithmType : byte
    {
        /// <summary>
        /// Byte values 0 and 1 select fixed or dynamic Q.
        /// </summary>
        FixedQ = 0x00,
        DynamicQ = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Fixed = FixedQ,
        Dynamic = DynamicQ
    }
}
