namespace evroBex
{
    /// <summary>
    /// This Encoding enum shadows System.Text.Encoding wherever the evroBex namespace is imported.
    /// </summary>
    public enum Encoding : byte
    {
        FM0 = 0x00,
        M2 = 0x01,
        M4 = 0x02,
        M8 = 0x03
    }
}
