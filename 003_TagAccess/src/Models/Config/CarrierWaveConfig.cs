/*
 * Holds carrier-wave settings (antenna text, power level and frequency) with defaults, applies
 * string edits by ConfigID, and builds the BaseSetting entries that offer power choices and the
 * current frequency. Update parses numeric values, so bad text throws FormatException and leaves
 * the field unchanged.
 */
using System.Collections.Generic;

namespace TagAccess.Models.Config
{
    public class CarrierWaveConfig
    {
        /// <summary>
        /// Gets or sets the antenna IDs
        /// </summary>
        public string AntennaId { get; set; }

        /// <summary>
        /// Gets or sets the antennas power level 
        /// </summary>
        public int PowerLevel { get; set; }

        /// <summary>
        /// Gets or sets the antennas working frequency
        /// </summary>
        public string Frequency { get; set; }

        public CarrierWaveConfig()
        {
            AntennaId = "1";
            PowerLevel = 30;
            Frequency = "902750";
        }

        public void Update(ConfigID id, string value)
        {
            switch (id)
            {
                case ConfigID.CarrierWaveAntenna:
                    AntennaId = value;
                    break;
                case ConfigID.CarrierWavePowerLevel:
                    PowerLevel = int.Parse(value);
                    break;
                case ConfigID.CarrierWaveFrequency:
                    // Round-tripping through int normalises the text, so " +902750 " is stored as
                    // "902750".
                    Frequency = int.Parse(value).ToString();
                    break;
                default:
                    break;
            }
        }

        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            var result = new Dictionary<ConfigID, BaseSetting>();
            BaseSetting powerLevelSetting = new BaseSetting
            {
                ID = ConfigID.CarrierWavePowerLevel,
                RealValue = PowerLevel.ToString()
            };
            // Offers 29 choices, 5 through 33 inclusive, and the default of 30 falls inside that
            // range.
            for (int i = 5; i <= 33; i++)
            {
                powerLevelSetting.Add(i.ToString());
            }

            result.Add(powerLevelSetting.ID, powerLevelSetting);

            var frequencySetting = new BaseSetting
            {
                ID = ConfigID.CarrierWaveFrequency,
                RealValue = Frequency.ToString()
            };
            // Frequency has no preset list; its only option is the current value.
            frequencySetting.Add(frequencySetting.RealValue);
            result.Add(frequencySetting.ID, frequencySetting);

            foreach (var item in result.Values)
            {
                item.TranslateName();
            }
            return result;
        }
    }
}
