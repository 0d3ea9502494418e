using System.Collections.Generic;

namespace TagAccess.Models.Config
{
    /// <summary>
    /// The settings for TX random data command.
    /// </summary>
    public class TxRandomDataConfig
    {
        /// <summary>
        /// The id of selected antenna.
        /// </summary>
        public string AntennaId { get; set; }

        /// <summary>
        /// The output power.
        /// </summary>
        public int PowerLevel { get; set; }  // Default: 30d

        /// <summary>
        /// The frequency of TX random data.
        /// </summary>
        public string Frequency { get; set; } // Default: 902750

        /// <summary>
        /// The duration of TX random data.
        /// </summary>
        public string Duration { get; set; }  // Default: 2000

        /// <summary>
        /// Construct <see cref="TxRandomDataConfig"/> class instance.
        /// </summary>
        public TxRandomDataConfig()
        {
            // Frequency and Duration are held as text. PowerLevel 30 lies inside the 5 to 33
            // option list.
            AntennaId = "1";
            PowerLevel = 30;
            Frequency = "902750";
            Duration = "2000";
        }

        /// <summary>
        /// Update setting.
        /// </summary>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        public void Update(ConfigID id, string value)
        {
            // Ids not listed are ignored. Parse failures throw before any field changes.
            switch (id)
            {
                case ConfigID.TxRandomDataAntenna:
                    AntennaId = value;
                    break;
                case ConfigID.TxRandomDataPowerLevel:
                    PowerLevel = int.Parse(value);
                    break;
                case ConfigID.TxRandomDataFrequency:
                    // Parsing and re-formatting normalizes the text; for example, "0902750" is
                    // stored as "902750".
                    Frequency = int.Parse(value).ToString();
                    break;
                case ConfigID.TxRandomDataDuration:
                    // float.Parse and ToString both use the current culture. "2000.0" is stored as
                    // "2000", while "2000.5" stays "2000.5".
                    Duration = float.Parse(value).ToString();
                    break;
            }
        }

        /// <summary>
        /// Create a <see cref="Dictionary{TKey, TValue}"/> contains <see cref="BaseSetting"/>.
        /// </summary>
        /// <returns></returns>
        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            var baseSettings = new Dictionary<ConfigID, BaseSetting>();

            BaseSetting setting;

            // Power
            setting = new BaseSetting
            {
                ID = ConfigID.TxRandomDataPowerLevel,
                RealValue = PowerLevel.ToString(),
            };
            // 29 options, 5 to 33 inclusive.
            for (int i = 5; i <= 33; i++)
            {
                setting.Add(i.ToString());
            }
            baseSettings.Add(setting.ID, setting);

            // Frequency
            setting = new BaseSetting
            {
                ID = ConfigID.TxRandomDataFrequency,
                RealValue = Frequency.ToString()
            };
            // A single option equal to the current value.
            setting.Add(setting.RealValue);
            baseSettings.Add(setting.ID, setting);

            // Duration
            setting = new BaseSetting
            {
                ID = ConfigID.TxRandomDataDuration,
                RealValue = Duration.ToString(),
            };
            setting.Add(setting.RealValue);
            baseSettings.Add(setting.ID, setting);

            // Runs after every setting is added, so each entry is covered.
            foreach (BaseSetting baseSetting in baseSettings.Values)
            {
                baseSetting.TranslateName();
            }

            return baseSettings;
        }
    }
}
