/*
 * Wraps a CarrierWave with a uint duration, both stored as given.
 */
namespace evroBex.Device.Params
{
    public class TxRandData
    {
        public CarrierWave CW { get; set; }

        public uint Duration { get; set; }

        public TxRandData(CarrierWave cw, uint duration)
        {
            CW = cw;
            Duration = duration;
        }

        /// <summary>
        /// Reads the CW fields directly, so a null CW throws NullReferenceException.
        /// </summary>
        public override string ToString() => string.Format("TxRandData AntennaId: {0}, PowerLevel: {1}, Frequency: {2}, Duration: {3}", CW.AntennaId, CW.PowerLevel, CW.Frequency, Duration);

    }
}
