namespace evroBex
{
    public enum OperationMode : byte
    {
        /// <summary>
        /// Zero is continuous operation.
        /// </summary>
        Continuous = 0x00,

        NonContinuous = 0x01
    }
}
