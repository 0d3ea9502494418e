namespace evroBex
{
    public enum OperationMode : byte
    {
        /// <summary>
        /// Zero is continuous operation.
        /// </summary>
        Continuous = 0x00,

        NonContinuous = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Normal = Continuous
    }
}
