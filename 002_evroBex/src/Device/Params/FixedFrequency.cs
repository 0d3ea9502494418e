/*
 * Fixed-frequency list holding a count byte and an array of uint frequencies capped at 50 entries.
 */
using System;

namespace evroBex.Device.Params
{
    public class FixedFrequency
    {
        private const int MAX_SUPPORT_CHANNEL = 50;


        public byte Number { get; set; }

        public uint[] Frequency { get; set; }


        /// <summary>
        /// The default is a count of 0 and a zeroed 50-slot array.
        /// </summary>
        public FixedFrequency()
        {
            Number = 0;
            Frequency = new uint[MAX_SUPPORT_CHANNEL];
        }


        public FixedFrequency(byte number, uint[] frequency)
        {
            // Arrays over 50 entries throw ArgumentException, and a null array fails at Length.
            // Number is not compared with the array length, so the two can disagree.
            if (frequency.Length > MAX_SUPPORT_CHANNEL)
            {
                throw new ArgumentException($"Frequency array length cannot exceed {MAX_SUPPORT_CHANNEL}.");
            }
            Number = number;
            Frequency = frequency;
        }

        public override string ToString() => string.Format("FixedFrequency Number: {0}, Frequency: [{1}]", Number, string.Join(", ", Frequency));
    }
}
