/*
 * Event data for one tag seen during inventory: raw EPC, TID and PC bytes, plus antenna, Q, RSSI
 * and frequency. The constructor scales the numbers into floats. The byte arrays become strings
 * only when their properties are read.
 */
using System;
using evroBex.Util.Diagnotics;

namespace evroBex.Params
{
    public class TagReadEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor. True formats EPC and TID with BitConvert.ToString, false
        /// with BitConvert.ToRawString; PC always uses ToRawString.
        /// </summary>
        private bool IsRawString;

        public string EPC
        {
            get
            {
                if (IsRawString)
                    return BitConvert.ToString(RawEPC);
                else
                    return BitConvert.ToRawString(RawEPC);
            }
        }

        public float RSSI { get; }

        public float Frequency { get; }

        public short Antenna { get; }

        public short Q { get; }

        public byte[] RawPC { get; }

        public byte[] RawTID { get; }

        public byte[] RawEPC { get; }

        public string PC => BitConvert.ToRawString(RawPC);

        public string TID
        {
            get
            {
                if (IsRawString)
                    return BitConvert.ToString(RawTID);
                else
                    return BitConvert.ToRawString(RawTID);
            }
        }

        public TagReadEventArgs(byte[] epc, byte[] tid, byte[] pc, short antenna, long frequency, int rssi, short q, bool isRawString = false, float rssiDiv = 10)
        {
            RawEPC = epc;
            RawPC = pc;
            RawTID = tid;

            Antenna = antenna;
            Q = q;
            // The caller passes RSSI multiplied by rssiDiv, which defaults to 10, so an input of
            // -653 becomes -65.3.
            RSSI = rssi / rssiDiv;
            // Divided by 1,000,000, so an input of 915250000 becomes 915.25.
            Frequency = frequency / 1000000.0f;

            IsRawString = isRawString;
        }


        public override string ToString()
        {
            return $"EPC: {EPC}, RSSI: {RSSI}";
        }
    }
}
