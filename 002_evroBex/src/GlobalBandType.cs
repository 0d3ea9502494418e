namespace evroBex
{
    public enum GlobalBandType : byte
    {

        /// <summary>
        /// RFU
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// 866-868
        /// </summary>
        Europe = 0x01,

        /// <summary>
        /// 902-928
        /// </summary>
        USA = 0x02,

        /// <summary>
        /// 920-925
        /// </summary>
        China = 0x05,

        /// <summary>
        /// 922-928
        /// </summary>
        Taiwan = 0x06,

        /// <summary>
        /// 916-921
        /// </summary>
        Japan = 0x03,

        /// <summary>
        /// 916-921
        /// </summary>
        Japan250mW = 0x07,

        /// <summary>
        /// Values 8 to 10 carry no band range note.
        /// </summary>
        Australia = 0x08,

        Singapore = 0x09,

        Brazil = 0x0A
    }
}
