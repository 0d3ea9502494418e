/*
 * Checks that the settings the models offer turn into evroBex values: each custom default and its
 * options for the enum-backed IDs in ReaderEnums, the RM300P antenna text read back into antenna
 * states (also under a comma decimal mark), and each profile option applied in turn to a profile
 * that must still yield an RFIDConfig.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using evroBex;
using evroBex.UHF.Params;
using TagAccess.Models;
using TagAccess.Models.Config;
using Xunit;

namespace TagAccess.Tests
{
    /// <summary>
    /// The settings the program turns into evroBex values before it talks to a reader: the option
    /// names the models offer, parsed as MainViewModel.ReaderAction and the profiles parse them.
    /// (Property.CanClose cannot run here: it reads General.MainViewModel, whose class holds WPF
    /// values, and it refuses through a WPF dialog.)
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// The evroBex enum that MainViewModel.ReaderAction parses each custom default into
        /// (AutoSwitchMode goes out as SwitchOperationMode).
        /// </summary>
        private static readonly Dictionary<ConfigID, Type> ReaderEnums = new Dictionary<ConfigID, Type>
        {
            { ConfigID.Beeper, typeof(BeeperState) }, { ConfigID.Vibrator, typeof(VibratorState) },
            { ConfigID.AutoSwitchMode, typeof(OperatingMode) }, { ConfigID.ReadMode, typeof(ReadMode) },
            { ConfigID.DataFormat, typeof(DataFormat) }, { ConfigID.DataTerminator, typeof(DataTerminator) },
            { ConfigID.DataInfo, typeof(DataInfo) }, { ConfigID.CfgStorageMode, typeof(CfgStorageMode) },
            { ConfigID.BiStaticAntenna, typeof(BiStaticAntennaSetting) }, { ConfigID.AntennaSwitchMode, typeof(AntennaSwitchMode) },
            { ConfigID.FrequencySwitchMode, typeof(FreqSwitchMode) }, { ConfigID.LbtSetting, typeof(LbtSetting) },
        };

        /// <summary>
        /// The counts are how many of each model's settings have an ID in ReaderEnums, so adding or
        /// dropping such a setting fails the test.
        /// </summary>
        [Theory]
        [InlineData(DeviceType.RP902, 7)]
        [InlineData(DeviceType.RM300P, 5)]
        public void CustomDefaultOptionsParseIntoReaderValues(DeviceType model, int enumSettings)
        {
            var config = new CustomDefaultSettingsConfig();
            Dictionary<ConfigID, BaseSetting> settings = model == DeviceType.RP902 ? config.RP902.ToBaseSettings() : config.RM300P.ToBaseSettings();
            int parsed = 0;
            foreach (BaseSetting setting in settings.Values)
            {
                // IDs without an evroBex enum here are skipped and not counted.
                if (!ReaderEnums.TryGetValue(setting.ID, out Type type))
                {
                    continue;
                }
                parsed++;
                // The default value must be an enum name, or Enum.Parse throws and the test fails.
                Enum.Parse(type, config.GetSetting(model, setting.ID));
                foreach (string option in setting.ValueDictionary.Keys)
                {
                    // Every option a user can pick must parse too, not only the default.
                    Enum.Parse(type, option);
                }
                Assert.NotEqual("", setting.Value);
            }
            // A wrong count shows that the ReaderEnums table and the model's settings have drifted
            // apart.
            Assert.Equal(enumSettings, parsed);
        }

        /// <summary>
        /// ReaderAction reads the RM300P antennas back from their display text (isAutoSet).
        /// </summary>
        [Fact]
        public void AntennaTextParsesBackIntoReaderStates()
        {
            var settings = new AntennaSettings();
            // The test expects the Id 2 antenna at index 1 of the list afterwards.
            settings.Update("[{\"Id\":2,\"State\":\"Off\",\"DwellTime\":150,\"PowerLevel\":2550}]");

            List<AntennaSetting> parsed = AntennaSettings.ParseString(settings.ToString());

            // Comparing the JSON text checks every field of every antenna after the round trip
            // through display text.
            Assert.Equal(settings.ToJsonString(), new AntennaSettings { Antenna = parsed }.ToJsonString());
            Assert.Equal(evroBex.AntennaState.Off, Enum.Parse<evroBex.AntennaState>(parsed[1].State));

            // A PC whose decimal mark is a comma writes the same text.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The invariant culture is cloned because the original is read-only; only the decimal
            // mark changes.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            try
            {
                // Both the instance ToString and the static ToString of a list must still give
                // 2550 under this culture.
                Assert.Equal(2550, AntennaSettings.ParseString(settings.ToString())[1].PowerLevel);
                Assert.Equal(2550, AntennaSettings.ParseString(AntennaSettings.ToString(settings.Antenna))[1].PowerLevel);
            }
            finally
            {
                // The culture is restored in finally so a failed assert does not leak it into
                // later tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData(DeviceType.RP902)]
        [InlineData(DeviceType.RM300P)]
        public void EveryProfileOptionMakesAnRFIDConfig(DeviceType model)
        {
            var config = new ProfileConfig();
            // The first profile is used under the name "Default".
            Dictionary<ConfigID, BaseSetting> settings = model == DeviceType.RP902 ? config.RP902.Profiles[0].ToBaseSettings() : config.RM300P.Profiles[0].ToBaseSettings();
            foreach (BaseSetting setting in settings.Values)
            {
                // ProfileName is skipped; the loop looks the profile up by that name.
                if (setting.ID == ConfigID.ProfileName)
                {
                    continue;
                }
                foreach (string option in setting.ValueDictionary.Keys)
                {
                    // Options are applied one after another on the same profile, so each setting
                    // ends on its last listed option.
                    config.UpdateProfileSetting(model, "Default", setting.ID, option);
                    Assert.NotNull(config.GetRFIDConfig(model, "Default"));
                }
            }
            // After the loop the asserts expect the final options to give Target B with toggling
            // on.
            RFIDConfig last = config.GetRFIDConfig(model, "Default");
            Assert.Equal(Target.B, last.Target);
            Assert.True(last.ToggleTarget);
        }
    }
}
