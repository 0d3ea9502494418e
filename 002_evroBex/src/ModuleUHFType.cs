namespace evroBex
{
    public enum ModuleUHFType : byte
    {
        /// <summary>
        /// Zero means no UHF module is fitted.
        /// </summary>
        None = 0x00,

        /// <summary>
        /// ST25RU3993 Module.
        /// </summary>
        ST25RU3993 = 0x01,

        /// <summary>
        /// M6E Module.
        /// </summary>
        RM100 = 0x02,

        /// <summary>
        /// RM300P UHF Module.
        /// </summary>
        RM300P = 0x03
    }
}
