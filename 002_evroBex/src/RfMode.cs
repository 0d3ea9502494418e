namespace evroBex
{
    public enum RfMode : ushort
    {
        //0x03E7 = 999 reserved for 2-way R=>T (query commands not supported)
        RF_103 = 0x67,//103 Extended Dynamic Range (EDR). 7dB front end Range Compression. Reserved for Gen 2V2 compatibility

        /// <summary>
        /// 302 in hex is 0x12E, so this enum needs a ushort base.
        /// </summary>
        RF_302 = 0x12E,//302 Extended Dynamic Range (EDR). 20dB front end Range Compression. Reserved for Gen 2V2 compatibility

        RF_120 = 0x78,//120 Max Throughput (10µs Tari, BLF = 640kHz, M2). Reserved for Gen 2V2 compatibility

        /// <summary>
        /// Members are grouped by use, not sorted by value.
        /// </summary>
        RF_323 = 0x143,//323 High Interference (Dense Reader). Reserved for Gen 2V2 compatibility
        RF_202 = 0xCA,//202 High Interference (Dense Reader) DSB-ASK.
        RF_345 = 0x159,//345 High Interference (Dense Reader). PR-ASK. Reserved for Gen 2V2 compatibility
        RF_344 = 0x158,//344 High Interference (Dense Reader) PR-ASK.

        RF_223 = 0xDF,//223 Best Performance - Gen2v2, 12.5kHz (S2-ALOHA)

        RF_222 = 0xDE,//222 Best Performance - Gen2v1 (S2 SELECTED FLAG)

        RF_241 = 0xF1,//241 Best Performance - Gen2v1, M = 4 Miller encoded response

        RF_244 = 0xF4,//244 Best Performance - Gen2v1, M = 8 Miller encoded response

        RF_285 = 0x11D,//285 Best Performance / Broadest Band for Max Power -Gen2v2, 12.5kHz (Channelized - Broadest Band of All)

        RF_203 = 0xCB,//203 Best Performance / Small Band with Max Power - Gen2v2, 12.5kHz (S2-ALOHA)

        /// <summary>
        /// RF_226 is 0xE2 and RF_225 is 0xE1.
        /// </summary>
        RF_226 = 0xE2,//226 Best Performance / Broadest Band for Max Power
        RF_225 = 0xE1, //225 Best Performance / Small Band with Max Power
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        DSB_ASK_FM0_40KHz = 0x01,
        DSB_ASK_Miller2_300KHz = 0x02,
        DSB_ASK_FM0_400KHz = 0x03,
        PR_ASK_Miller2_250KHz = 0x04,
        PR_ASK_Miller4_250KHz = 0x05,
        PR_ASK_Miller4_300KHz = 0x06,
        PR_ASK_Miller4_640KHz = 0x07,
        DPR_ASK_Miller2_250KHz = 0x08,
        SSB_ASK_FM0_40KHz_R2000_RM300P = 0x09,
        SSB_ASK_FM0_160KHz_R2000_RM300P = 0x0A,
        SSB_ASK_FM0_320KHz = 0x0B,
        PR_ASK_Miller4_400KHz = 0x0C,
        PR_ASK_FM0_400KHz = 0x0D,
        PR_ASK_FM0_640KHz = 0x0E,
        PR_ASK_Miller2_160KHz = 0x0F
    }
}
