/*
 * Builds, for one connected reader, a table of its configurable settings keyed by ConfigID, where
 * each BaseSetting carries the reader's current value and the options a user may pick from.
 * SyncReaderSetting chooses a builder by the reader's model. That builder empties the table first.
 * It then creates each setting, fills its options from fixed lists, enum names or the module's
 * supported bands and regions, translates it, and stores it through AddProperties. NameOf and
 * ValueOf read single entries back afterwards. GetRP902VersionCode does not touch the table and
 * turns a firmware version string into a comparable integer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using evroBex;
using evroBex.UHF;
using TagAccess.Utilities;

namespace TagAccess.Models
{
    public class HomeDeviceSettings
    {
        /// <summary>
        /// Strips letters from the firmware version in GetRP902VersionCode. The literal alternative
        /// is tried first at each position, so "RP902" disappears together with its digits. A
        /// letters-only pattern would leave "902" behind and corrupt the first number.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex regexRP902 = new System.Text.RegularExpressions.Regex("RP902|[A-Za-z]+");
        /// <summary>
        /// Backing store for Properties, created on first access so the table is never null.
        /// </summary>
        private Dictionary<ConfigID, BaseSetting> _properties;

        public DeviceType Model { get; set; }
        /// <summary>
        /// Once created, the same dictionary instance is always returned. Release clears it in
        /// place instead of replacing it, so references handed out earlier see every rebuild.
        /// </summary>
        public Dictionary<ConfigID, BaseSetting> Properties
        {
            get
            {
                return _properties ?? (_properties = new Dictionary<ConfigID, BaseSetting>());
            }
        }
        public HomeDeviceSettings(DeviceType model)
        {
            Model = model;
        }

        ~HomeDeviceSettings()
        {
            Release();
        }

        /// <summary>
        /// Rebuilds the table from the reader's values. The case is chosen by readerSetting.Model,
        /// not by this object's Model property. For any model other than RP902 or RM300P, neither
        /// builder runs and the table keeps whatever it held before.
        /// </summary>
        public void SyncReaderSetting(ReaderSetting readerSetting, BaseUHF baseUHF)
        {
            switch (readerSetting.Model)
            {
                case DeviceType.RP902:
                    SyncWithRP902(readerSetting, baseUHF);
                    break;
                case DeviceType.RM300P:
                    SyncWithRM300P(readerSetting, baseUHF);
                    break;
            }
        }
        /// <summary>
        /// Fills the table with the RP902 settings. Release must run first because AddProperties
        /// uses Dictionary.Add, which throws on a ConfigID already present, so a second sync would
        /// fail at GlobalBand. Every entry takes its current value from readerSetting.Settings
        /// under the same ConfigID.
        /// </summary>
        private void SyncWithRP902(ReaderSetting readerSetting, BaseUHF baseUHF)
        {
            Release();
            // GlobalBand
            BaseSetting globalBand = new BaseSetting() { ID = ConfigID.GlobalBand, RealValue = readerSetting.Settings[ConfigID.GlobalBand] };
            // The band choices are whatever the connected module reports as supported, each stored
            // under its enum name.
            foreach (GlobalBandType item in baseUHF.SupportedGlobalBand)
            {
                globalBand.Add(item.ToString());
            }
            globalBand.Translate();
            AddProperties(globalBand);

            // Beeper
            BaseSetting beeper = new BaseSetting() { ID = ConfigID.Beeper, RealValue = readerSetting.Settings[ConfigID.Beeper] };
            beeper.Add(BeeperState.Off.ToString());
            beeper.Add(BeeperState.ShortBeep.ToString());
            beeper.Add(BeeperState.LongBeep.ToString());
            beeper.Add(BeeperState.DoubleBeep.ToString());
            beeper.Translate();
            AddProperties(beeper);
            // Vibrator
            BaseSetting vibrator = new BaseSetting() { ID = ConfigID.Vibrator, RealValue = readerSetting.Settings[ConfigID.Vibrator] };
            vibrator.Add(VibratorState.Off.ToString());
            vibrator.Add(VibratorState.On.ToString());
            vibrator.Translate();
            AddProperties(vibrator);
            //Synchronize device & PC time
            BaseSetting syncDeviceTime = new BaseSetting() { ID = ConfigID.SyncDeviceTime, RealValue = readerSetting.Settings[ConfigID.SyncDeviceTime] };
            // This setting has no fixed choices, so its only option is its current value. The data
            // range offset and length below follow the same pattern.
            syncDeviceTime.Add(syncDeviceTime.RealValue);
            syncDeviceTime.Translate();
            AddProperties(syncDeviceTime);
            //AutoScreenOffTime
            BaseSetting autoScreenOffTimeProp = new BaseSetting() { ID = ConfigID.AutoScreenOffTime };
            autoScreenOffTimeProp.RealValue = readerSetting.Settings[ConfigID.AutoScreenOffTime];
            // Options are added as key and label pairs, with keys being minute counts written as
            // strings. For example, "0.5" is labelled as 30 seconds and "0" as off. The unit words
            // are translated here while the label is composed, and the entry is finished with
            // TranslateName instead of Translate.
            autoScreenOffTimeProp.Add("0", General.Translate("Off"));
            autoScreenOffTimeProp.Add("0.5", "30 " + General.Translate("Seconds"));
            autoScreenOffTimeProp.Add("1", "1 " + General.Translate("Minute"));
            autoScreenOffTimeProp.Add("2", "2 " + General.Translate("Minutes"));
            autoScreenOffTimeProp.Add("3", "3 " + General.Translate("Minutes"));
            autoScreenOffTimeProp.Add("5", "5 " + General.Translate("Minutes"));
            autoScreenOffTimeProp.Add("10", "10 " + General.Translate("Minutes"));
            autoScreenOffTimeProp.TranslateName();
            AddProperties(autoScreenOffTimeProp);

            //AutoPowerOffTime
            BaseSetting autoPowerOffTimeProp = new BaseSetting() { ID = ConfigID.AutoPowerOffTime };
            autoPowerOffTimeProp.RealValue = readerSetting.Settings[ConfigID.AutoPowerOffTime];
            // Same key and label scheme as the screen timeout, but no option with key "0.5" is
            // added here.
            autoPowerOffTimeProp.Add("0", General.Translate("Off"));
            autoPowerOffTimeProp.Add("1", "1 " + General.Translate("Minute"));
            autoPowerOffTimeProp.Add("2", "2 " + General.Translate("Minutes"));
            autoPowerOffTimeProp.Add("3", "3 " + General.Translate("Minutes"));
            autoPowerOffTimeProp.Add("5", "5 " + General.Translate("Minutes"));
            autoPowerOffTimeProp.Add("10", "10 " + General.Translate("Minutes"));
            autoPowerOffTimeProp.TranslateName();
            AddProperties(autoPowerOffTimeProp);

            // OperationMode
            BaseSetting operationMode = new BaseSetting() { ID = ConfigID.SwitchOperationMode };
            operationMode.RealValue = readerSetting.Settings[ConfigID.SwitchOperationMode];
            operationMode.Add(OperatingMode.UF1.ToString());
            operationMode.Add(OperatingMode.UF1S.ToString());
            operationMode.Add(OperatingMode.UF1T.ToString());
            operationMode.Add(OperatingMode.UFH.ToString());
            operationMode.Add(OperatingMode.Keyboard.ToString());
            operationMode.Translate();
            AddProperties(operationMode);

            //ReadMode
            BaseSetting readMode = new BaseSetting() { ID = ConfigID.ReadMode };
            readMode.RealValue = readerSetting.Settings[ConfigID.ReadMode];
            readMode.Add(ReadMode.EPC.ToString());
            readMode.Add(ReadMode.EPC_TID.ToString());
            readMode.Add(ReadMode.EPC_Data.ToString());
            readMode.Add(ReadMode.EPC_TID_Data.ToString());
            readMode.Translate();
            AddProperties(readMode);

            // DataFormat
            BaseSetting dataFormat = new BaseSetting() { ID = ConfigID.DataFormat };
            dataFormat.RealValue = readerSetting.Settings[ConfigID.DataFormat];
            dataFormat.Add(DataFormat.Ascii.ToString());
            dataFormat.Add(DataFormat.Hex.ToString());
            dataFormat.Translate();
            AddProperties(dataFormat);

            // DataTerminator
            BaseSetting dataTerminator = new BaseSetting() { ID = ConfigID.DataTerminator };
            dataTerminator.RealValue = readerSetting.Settings[ConfigID.DataTerminator];
            dataTerminator.Add(DataTerminator.Terminator_None.ToString());
            dataTerminator.Add(DataTerminator.Terminator_EnterKey.ToString());
            dataTerminator.Add(DataTerminator.Terminator_Tab.ToString());
            dataTerminator.Translate();
            AddProperties(dataTerminator);

            // DataInfo
            BaseSetting dataInfo = new BaseSetting() { ID = ConfigID.DataInfo };
            dataInfo.RealValue = readerSetting.Settings[ConfigID.DataInfo];
            dataInfo.Add(DataInfo.UII.ToString());
            dataInfo.Add(DataInfo.RSSI.ToString());
            dataInfo.Add(DataInfo.TID.ToString());
            // Like the time settings, DataInfo is finished with TranslateName rather than
            // Translate.
            dataInfo.TranslateName();
            AddProperties(dataInfo);
            // DataRange_Offset
            BaseSetting dataRange_Offset = new BaseSetting() { ID = ConfigID.DataRange_Offset };
            dataRange_Offset.RealValue = readerSetting.Settings[ConfigID.DataRange_Offset];
            dataRange_Offset.Add(readerSetting.Settings[ConfigID.DataRange_Offset]);
            dataRange_Offset.Translate();
            AddProperties(dataRange_Offset);
            // DataRange_Length
            BaseSetting dataRange_Length = new BaseSetting() { ID = ConfigID.DataRange_Length };
            dataRange_Length.RealValue = readerSetting.Settings[ConfigID.DataRange_Length];
            dataRange_Length.Add(readerSetting.Settings[ConfigID.DataRange_Length]);
            dataRange_Length.Translate();
            AddProperties(dataRange_Length);
        }

        /// <summary>
        /// Fills the table with the RM300P settings, again after clearing it. The region list comes
        /// from baseUHF.SupportedRegion. The temperature limits, antenna and fixed frequency carry
        /// their current value as their only option. Baud rate and storage mode use fixed lists,
        /// and the switch settings use the literal strings "Off" and "On" rather than enum names.
        /// </summary>
        private void SyncWithRM300P(ReaderSetting readerSetting, BaseUHF baseUHF)
        {
            Release();
            // Region
            BaseSetting region = new BaseSetting() { ID = ConfigID.Region, RealValue = readerSetting.Settings[ConfigID.Region] };
            foreach (Region item in baseUHF.SupportedRegion)
            {
                region.Add(item.ToString());
            }
            region.Translate();
            AddProperties(region);

            BaseSetting ambientTempProtection = new BaseSetting() { ID = ConfigID.AmbientTempProtection };
            ambientTempProtection.RealValue = readerSetting.Settings[ConfigID.AmbientTempProtection];
            ambientTempProtection.Add(ambientTempProtection.RealValue);
            ambientTempProtection.Translate();
            AddProperties(ambientTempProtection);

            BaseSetting pATempProtection = new BaseSetting() { ID = ConfigID.PATempProtection };
            pATempProtection.RealValue = readerSetting.Settings[ConfigID.PATempProtection];
            pATempProtection.Add(pATempProtection.RealValue);
            pATempProtection.Translate();
            AddProperties(pATempProtection);

            BaseSetting uartBaudRate = new BaseSetting() { ID = ConfigID.UartBaudRate };
            uartBaudRate.RealValue = readerSetting.Settings[ConfigID.UartBaudRate];
            // Baud rates are offered as decimal strings. A reader reporting any other rate keeps
            // it as RealValue, but that rate is not among the three added options.
            uartBaudRate.Add("115200");
            uartBaudRate.Add("460800");
            uartBaudRate.Add("921600");
            uartBaudRate.Translate();
            AddProperties(uartBaudRate);

            BaseSetting cfgStorageMode = new BaseSetting() { ID = ConfigID.CfgStorageMode };
            cfgStorageMode.RealValue = readerSetting.Settings[ConfigID.CfgStorageMode];
            cfgStorageMode.Add(CfgStorageMode.Volatile.ToString());
            cfgStorageMode.Add(CfgStorageMode.Nonvolatile.ToString());
            cfgStorageMode.Translate();
            AddProperties(cfgStorageMode);

            BaseSetting antenna = new BaseSetting() { ID = ConfigID.Antenna };
            antenna.RealValue = readerSetting.Settings[ConfigID.Antenna];
            antenna.Add(antenna.RealValue);
            antenna.Translate();
            AddProperties(antenna);

            BaseSetting biStaticAntenna = new BaseSetting() { ID = ConfigID.BiStaticAntenna, RealValue = readerSetting.Settings[ConfigID.BiStaticAntenna] };
            biStaticAntenna.Add("Off");
            biStaticAntenna.Add("On");
            biStaticAntenna.Translate();
            AddProperties(biStaticAntenna);

            BaseSetting antennaSwitchMode = new BaseSetting() { ID = ConfigID.AntennaSwitchMode, RealValue = readerSetting.Settings[ConfigID.AntennaSwitchMode] };
            antennaSwitchMode.Add("Off");
            antennaSwitchMode.Add("On");
            antennaSwitchMode.Translate();
            AddProperties(antennaSwitchMode);

            BaseSetting frequencySwitchMode = new BaseSetting() { ID = ConfigID.FrequencySwitchMode, RealValue = readerSetting.Settings[ConfigID.FrequencySwitchMode] };
            frequencySwitchMode.Add("Off");
            frequencySwitchMode.Add("On");
            frequencySwitchMode.Translate();
            AddProperties(frequencySwitchMode);

            BaseSetting fixedFrequency = new BaseSetting() { ID = ConfigID.FixedFrequency };
            fixedFrequency.RealValue = readerSetting.Settings[ConfigID.FixedFrequency];
            fixedFrequency.Add(fixedFrequency.RealValue);
            fixedFrequency.Translate();
            AddProperties(fixedFrequency);

            BaseSetting lbtSetting = new BaseSetting() { ID = ConfigID.LbtSetting, RealValue = readerSetting.Settings[ConfigID.LbtSetting] };
            lbtSetting.Add("Off");
            lbtSetting.Add("On");
            lbtSetting.Translate();
            AddProperties(lbtSetting);
        }

        /// <summary>
        /// Packs the firmware version into one integer, giving two decimal places to each part
        /// after the first. Example: "V1.2.3" loses its letter to give "1.2.3", then 1 * 10000 + 2
        /// * 100 + 3 = 10203. The string needs at least three dot-separated numeric parts,
        /// otherwise the indexing or int.Parse throws. The codes keep version order only while the
        /// second and third parts stay below 100.
        /// </summary>
        public static int GetRP902VersionCode(ReaderSetting readerSetting)
        {
            string ver = readerSetting.Settings[ConfigID.FirmwareVersion];
            ver = regexRP902.Replace(ver, "");
            string[] _Ver = ver.Split(".");
            return int.Parse(_Ver[0]) * 10000 + int.Parse(_Ver[1]) * 100 + int.Parse(_Ver[2]);
        }

        /// <summary>
        /// Stores a setting under its own ID. Dictionary.Add throws ArgumentException if that ID is
        /// already present, which is why each builder clears the table first.
        /// </summary>
        public void AddProperties(BaseSetting setting)
        {
            Properties.Add(setting.ID, setting);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an ID the last sync did not add,
        /// for example Region after an RP902 sync.
        /// </summary>
        public string NameOf(ConfigID id)
        {
            return Properties[id].Name;
        }

        /// <summary>
        /// Same lookup as NameOf, returning the setting's Value instead of its Name.
        /// </summary>
        public string ValueOf(ConfigID id)
        {
            return Properties[id].Value;
        }

        /// <summary>
        /// Empties the table in place, keeping the same dictionary instance.
        /// </summary>
        private void Release()
        {
            Properties.Clear();
        }
    }
}
