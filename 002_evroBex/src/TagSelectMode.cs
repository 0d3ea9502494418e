namespace evroBex
{
    public enum TagSelectMode : byte
    {
        /// <summary>
        /// Zero clears; 2 clears and adds.
        /// </summary>
        Clear = 0x00,
        Add = 0x01,
        ClearAdd = 0x02,
        Basic = 0x03,
        WithDiagnositcs = 0x04,
        Repeat = 0x05,
        SingleUse = 0x06,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Disable = Clear,
        ToNotOnPersistence = 0x07
    }
}
