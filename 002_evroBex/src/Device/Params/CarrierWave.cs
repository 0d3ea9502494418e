/*
 * Carrier settings for one antenna: an ID byte, a ushort power level and a uint frequency, copied
 * as given by the constructor. TxRandData reuses this type.
 */
namespace evroBex.Device.Params
{
    public class CarrierWave
    {

        public byte AntennaId { get; set; }

        public ushort PowerLevel { get; set; }

        public uint Frequency { get; set; }


        public CarrierWave(byte antennaId, ushort powerLevel, uint frequency)
        {
            AntennaId = antennaId;
            PowerLevel = powerLevel;
            Frequency = frequency;
        }

        public override string ToString() => string.Format("CarrierWave AntennaId: {0}, PowerLevel: {1}, Frequency: {2}", AntennaId, PowerLevel, Frequency);

    }
}
