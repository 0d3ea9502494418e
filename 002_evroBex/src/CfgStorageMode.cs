namespace evroBex
{
    public enum CfgStorageMode : byte
    {
        /// <summary>
        /// Zero saves to both RAM and flash; 1 keeps changes in RAM only.
        /// </summary>
        SaveToRamAndFlashMode = 0x00,
        SaveToRamOnlyMode = 0x01,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Volatile = SaveToRamOnlyMode,
        Nonvolatile = SaveToRamAndFlashMode,
        Normal = SaveToRamAndFlashMode,
        Fast = SaveToRamOnlyMode
    }
}
