/*
 * Per-antenna record of an antenna ID byte plus a ushort dwell time and a ushort power level (each
 * 0–65535). The constructor stores all three unchanged, and ToString prints them.
 */
namespace evroBex.Device.Params
{
    public class AntennaSetting
    {

        /// <summary>
        /// Antenna ID
        /// </summary>
        public byte AntennaId { get; set; }

        public ushort DwellTime { get; set; }

        public ushort PowerLevel { get; set; }


        public AntennaSetting(byte antennaId, ushort dwellTime, ushort powerLevel)
        {
            AntennaId = antennaId;
            DwellTime = dwellTime;
            PowerLevel = powerLevel;
        }

        public override string ToString() => string.Format("AntennaSetting AntennaId: {0}, DwellTime: {1}, PowerLevel: {2}", AntennaId, DwellTime, PowerLevel);

    }
}
