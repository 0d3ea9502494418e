/*
 * Holds the RM300P reader's custom default settings as strings and integers, starting from the
 * values set in SetDefault. ChangeSetting writes one setting from text identified by a ConfigID,
 * GetSetting reads one back as raw text, and ToBaseSettings builds the display form: one
 * BaseSetting per ID with the current value, its allowed options and translated names.
 * Temperatures are stored as integer tenths, so ChangeSetting multiplies by ten, ToBaseSettings
 * divides by ten for display and GetSetting returns the stored tenths.
 */
using System.Collections.Generic;

using evroBex;

namespace TagAccess.Models.Config
{
    public class RM300PCustomDefaultSettings
    {
        public string AutoConfigWhileConnected { get; set; }
        public string AutoProfile { get; set; }
        /// <summary>
        /// Stored in tenths: the default 850 is shown as "85" by ToBaseSettings.
        /// </summary>
        public int AmbientTempProtection { get; set; }
        public int PATempProtection { get; set; }
        public string UartBaudRate { get; set; }
        public string CfgStorageMode { get; set; }
        public AntennaSettings AntennaSettings { get; set; }
        public string BiStaticAntenna { get; set; }
        public string AntennaSwitchMode { get; set; }
        public string FrequencySwitchMode { get; set; }
        public FixedFreq FixedFrequency { get; set; }
        public string LbtSetting { get; set; }

        /// <summary>
        /// Runs SetDefault so AntennaSettings and FixedFrequency exist before ChangeSetting or
        /// ToBaseSettings call members on them.
        /// </summary>
        public RM300PCustomDefaultSettings()
        {
            SetDefault();
        }

        public void ChangeSetting(ConfigID id, string value)
        {
            switch (id)
            {
                // These IDs are accepted and ignored here; IDs with no case at all also leave the
                // object unchanged.
                case ConfigID.FactoryReset:
                case ConfigID.ResetToCustomDefault:
                case ConfigID.Region:
                    break;
                case ConfigID.AutoConfigWhileConnected:
                    AutoConfigWhileConnected = value;
                    break;
                case ConfigID.AmbientTempProtection:
                    // Parses with double.Parse under the current culture, rounds to one decimal
                    // and stores tenths, so "85.04" becomes 85.0 and then 850. Text that is not a
                    // number throws FormatException and leaves the field as it was.
                    AmbientTempProtection = (int)(System.Math.Round(double.Parse(value.ToString()), 1) * 10);
                    break;
                case ConfigID.PATempProtection:
                    PATempProtection = (int)(System.Math.Round(double.Parse(value.ToString()), 1) * 10);
                    break;
                case ConfigID.UartBaudRate:
                    UartBaudRate = value;
                    break;
                case ConfigID.CfgStorageMode:
                    CfgStorageMode = value;
                    break;
                case ConfigID.Antenna:
                    // Antenna and fixed-frequency values are merged into the existing objects
                    // through their own Update instead of replacing them.
                    AntennaSettings.Update(value);
                    break;
                case ConfigID.BiStaticAntenna:
                    BiStaticAntenna = value;
                    break;
                case ConfigID.AntennaSwitchMode:
                    AntennaSwitchMode = value;
                    break;
                case ConfigID.FrequencySwitchMode:
                    FrequencySwitchMode = value;
                    break;
                case ConfigID.FixedFrequency:
                    FixedFrequency.Update(value);
                    break;
                case ConfigID.LbtSetting:
                    LbtSetting = value;
                    break;
                // Restores every field, including a fresh AntennaSettings and FixedFreq, so
                // earlier Antenna and FixedFrequency updates are discarded.
                case ConfigID.ResetToDefault:
                    SetDefault();
                    break;
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call, keyed by ConfigID and holding newly created
        /// BaseSetting objects. Each entry has the current RealValue and the options offered for
        /// it; TranslateValue is called only where the options are words, while baud rates and
        /// numeric values keep their text.
        /// </summary>
        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            Dictionary<ConfigID, BaseSetting> settings = new Dictionary<ConfigID, BaseSetting>();

            BaseSetting newAWC = new BaseSetting() { ID = ConfigID.AutoConfigWhileConnected, RealValue = AutoConfigWhileConnected };
            newAWC.Add("No");
            newAWC.Add("Yes");
            newAWC.TranslateValue();
            settings.Add(newAWC.ID, newAWC);

            // Converts tenths back to the displayed value, e.g. 850 / 10.0 gives "85"; the only
            // option offered is the current value itself, as for Antenna and FixedFrequency below.
            BaseSetting newAmbientTemp = new BaseSetting() { ID = ConfigID.AmbientTempProtection, RealValue = (AmbientTempProtection / 10.0).ToString() };
            newAmbientTemp.Add(newAmbientTemp.RealValue);
            settings.Add(newAmbientTemp.ID, newAmbientTemp);

            BaseSetting newPATemp = new BaseSetting() { ID = ConfigID.PATempProtection, RealValue = (PATempProtection / 10.0).ToString() };
            newPATemp.Add(newPATemp.RealValue);
            settings.Add(newPATemp.ID, newPATemp);

            BaseSetting newBaudrate = new BaseSetting() { ID = ConfigID.UartBaudRate, RealValue = UartBaudRate };
            newBaudrate.Add("115200");
            newBaudrate.Add("460800");
            newBaudrate.Add("921600");
            settings.Add(newBaudrate.ID, newBaudrate);

            BaseSetting newStorageMode = new BaseSetting() { ID = ConfigID.CfgStorageMode, RealValue = CfgStorageMode };
            newStorageMode.Add(evroBex.CfgStorageMode.Normal.ToString());
            newStorageMode.Add(evroBex.CfgStorageMode.Fast.ToString());
            newStorageMode.TranslateValue();
            settings.Add(newStorageMode.ID, newStorageMode);

            // Antenna uses ToString here but ToJsonString in GetSetting, so the display text and
            // the raw value can differ in form.
            BaseSetting newAntenna = new BaseSetting() { ID = ConfigID.Antenna, RealValue = AntennaSettings.ToString() };
            newAntenna.Add(newAntenna.RealValue);
            settings.Add(newAntenna.ID, newAntenna);

            BaseSetting newBiStaticAntenna = new BaseSetting() { ID = ConfigID.BiStaticAntenna, RealValue = BiStaticAntenna };
            newBiStaticAntenna.Add("Off");
            newBiStaticAntenna.Add("On");
            newBiStaticAntenna.TranslateValue();
            settings.Add(newBiStaticAntenna.ID, newBiStaticAntenna);

            BaseSetting newAntennaSwitch = new BaseSetting() { ID = ConfigID.AntennaSwitchMode, RealValue = AntennaSwitchMode };
            newAntennaSwitch.Add("Off");
            newAntennaSwitch.Add("On");
            newAntennaSwitch.TranslateValue();
            settings.Add(newAntennaSwitch.ID, newAntennaSwitch);

            BaseSetting newFrequencySwitch = new BaseSetting() { ID = ConfigID.FrequencySwitchMode, RealValue = FrequencySwitchMode };
            newFrequencySwitch.Add("Off");
            newFrequencySwitch.Add("On");
            newFrequencySwitch.TranslateValue();
            settings.Add(newFrequencySwitch.ID, newFrequencySwitch);

            BaseSetting newFixedFrequency = new BaseSetting() { ID = ConfigID.FixedFrequency, RealValue = FixedFrequency.ToString() };
            newFixedFrequency.Add(newFixedFrequency.RealValue);
            settings.Add(newFixedFrequency.ID, newFixedFrequency);

            BaseSetting newLbtSetting = new BaseSetting() { ID = ConfigID.LbtSetting, RealValue = LbtSetting };
            newLbtSetting.Add("Off");
            newLbtSetting.Add("On");
            newLbtSetting.TranslateValue();
            settings.Add(newLbtSetting.ID, newLbtSetting);

            // Names are translated only after every entry has been added, once per entry.
            foreach (var setting in settings.Values)
            {
                setting.TranslateName();
            }

            return settings;
        }

        /// <summary>
        /// Returns the stored raw form rather than the display form: temperatures as tenths ("850",
        /// not "85") and antennas as JSON. IDs without a case, such as Region or ResetToDefault,
        /// return null.
        /// </summary>
        public string GetSetting(ConfigID id)
        {
            string data = null;
            switch (id)
            {
                case ConfigID.AutoConfigWhileConnected:
                    data = AutoConfigWhileConnected;
                    break;
                case ConfigID.AmbientTempProtection:
                    data = AmbientTempProtection.ToString();
                    break;
                case ConfigID.PATempProtection:
                    data = PATempProtection.ToString();
                    break;
                case ConfigID.UartBaudRate:
                    data = UartBaudRate;
                    break;
                case ConfigID.CfgStorageMode:
                    data = CfgStorageMode;
                    break;
                case ConfigID.Antenna:
                    data = AntennaSettings.ToJsonString();
                    break;
                case ConfigID.BiStaticAntenna:
                    data = BiStaticAntenna;
                    break;
                case ConfigID.AntennaSwitchMode:
                    data = AntennaSwitchMode;
                    break;
                case ConfigID.FrequencySwitchMode:
                    data = FrequencySwitchMode;
                    break;
                case ConfigID.FixedFrequency:
                    data = FixedFrequency.ToString();
                    break;
                case ConfigID.LbtSetting:
                    data = LbtSetting;
                    break;
            }
            return data;
        }

        /// <summary>
        /// Defines the starting values used by the constructor and by ResetToDefault; antennas 2, 3
        /// and 4 are added, each set to "Off".
        /// </summary>
        private void SetDefault()
        {
            AutoConfigWhileConnected = "No";
            AutoProfile = "Default";
            AmbientTempProtection = 850;
            PATempProtection = 850;
            UartBaudRate = "115200";
            CfgStorageMode = evroBex.CfgStorageMode.Normal.ToString();
            AntennaSettings = new AntennaSettings();
            AntennaSettings.Add(new AntennaSetting(2, "Off", 2000, 3000));
            AntennaSettings.Add(new AntennaSetting(3, "Off", 2000, 3000));
            AntennaSettings.Add(new AntennaSetting(4, "Off", 2000, 3000));
            BiStaticAntenna = "Off";
            AntennaSwitchMode = "Off";
            FrequencySwitchMode = "Off";
            FixedFrequency = new FixedFreq();
            LbtSetting = "Off";
        }
    }
}
