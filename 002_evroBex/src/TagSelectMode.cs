namespace evroBex
{
    public enum TagSelectMode : byte
    {
        /// <summary>
        /// Zero clears; 2 clears and adds.
        /// </summary>
        Clear = 0x00,
        Add = 0x01,
        ClearAdd = 0x02
    }
}
