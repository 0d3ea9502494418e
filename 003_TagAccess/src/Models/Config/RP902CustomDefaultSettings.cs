/*
 * Holds the RP902 reader's custom default settings, starting from SetDefault. ChangeSetting stores
 * one setting from text by ConfigID, GetSetting returns one as raw text, and ToBaseSettings builds
 * the display form: one BaseSetting per ID with the current value, its allowed options and
 * translated names. Most values are enum member names or plain text; the power-off time, data
 * offset and data length are integers parsed from text.
 */
using System.Collections.Generic;

using evroBex;

using TagAccess.Utilities;

namespace TagAccess.Models.Config
{
    public class RP902CustomDefaultSettings
    {
        public string AutoConfigWhileConnected { get; set; }
        public string AutoProfile { get; set; }
        /// <summary>
        /// Beeper and Vibrator hold BeeperState and VibratorState member names.
        /// </summary>
        public string Beeper { get; set; }
        public string Vibrator { get; set; }
        /// <summary>
        /// Kept as text in minutes, so half a minute is "0.5"; "0" is listed as Off in
        /// ToBaseSettings.
        /// </summary>
        public string AutoScreenOffTime { get; set; }
        /// <summary>
        /// Whole minutes, changed through ConfigID.AutoPowerOffTime; 0 is listed as Off.
        /// </summary>
        public int AutoOffTime { get; set; }
        public string AutoSwitchMode { get; set; }
        public string ReadMode { get; set; }
        public string Format { get; set; }
        public string Terminator { get; set; }
        public string TagInfo { get; set; }
        /// <summary>
        /// Offset and Length are set through the DataRange_Offset and DataRange_Length IDs;
        /// ConfigID.DataRange itself is ignored.
        /// </summary>
        public int Offset { get; set; }
        public int Length { get; set; }

        /// <summary>
        /// Runs SetDefault so every field has a value before it is read.
        /// </summary>
        public RP902CustomDefaultSettings()
        {
            SetDefault();
        }

        /// <summary>
        /// IDs map to fields whose names differ in places, e.g. DataFormat to Format and DataInfo
        /// to TagInfo. Integer settings use int.Parse, so "2.5" or empty text throws
        /// FormatException and leaves the field unchanged.
        /// </summary>
        public void ChangeSetting(ConfigID id, string value)
        {
            switch (id)
            {
                case ConfigID.AutoConfigWhileConnected:
                    this.AutoConfigWhileConnected = value;
                    break;
                case ConfigID.Beeper:
                    this.Beeper = value;
                    break;
                case ConfigID.Vibrator:
                    this.Vibrator = value;
                    break;
                case ConfigID.AutoScreenOffTime:
                    this.AutoScreenOffTime = value;
                    break;
                case ConfigID.AutoPowerOffTime:
                    this.AutoOffTime = int.Parse(value.ToString());
                    break;
                case ConfigID.AutoSwitchMode:
                    this.AutoSwitchMode = value;
                    break;
                case ConfigID.ReadMode:
                    this.ReadMode = value;
                    break;
                case ConfigID.DataFormat:
                    this.Format = value;
                    break;
                case ConfigID.DataTerminator:
                    this.Terminator = value;
                    break;
                case ConfigID.DataInfo:
                    this.TagInfo = value;
                    break;
                case ConfigID.DataRange_Offset:
                    this.Offset = int.Parse(value.ToString());
                    break;
                case ConfigID.DataRange_Length:
                    this.Length = int.Parse(value.ToString());
                    break;
                case ConfigID.ResetToDefault:
                    this.SetDefault();
                    break;
                // These IDs are accepted without changing anything, as are IDs with no case.
                case ConfigID.GlobalBand:
                case ConfigID.SwitchOperationMode:
                case ConfigID.SyncDeviceTime:
                case ConfigID.DataRange:
                    // Ignore
                    break;
            }
        }

        /// <summary>
        /// Creates new BaseSetting objects on each call, keyed by ConfigID. Most options are enum
        /// member names translated as a whole by TranslateValue; the time settings instead pass
        /// each option as a stored value with a ready translated label, so no TranslateValue call
        /// follows them.
        /// </summary>
        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            Dictionary<ConfigID, BaseSetting> settings = new Dictionary<ConfigID, BaseSetting>();

            BaseSetting newAWC = new BaseSetting() { ID = ConfigID.AutoConfigWhileConnected, RealValue = AutoConfigWhileConnected };
            newAWC.Add("No");
            newAWC.Add("Yes");
            newAWC.TranslateValue();
            settings.Add(newAWC.ID, newAWC);

            BaseSetting newBeeper = new BaseSetting() { ID = ConfigID.Beeper, RealValue = Beeper };
            newBeeper.Add(BeeperState.Off.ToString());
            newBeeper.Add(BeeperState.LowPower.ToString());
            newBeeper.Add(BeeperState.HighPower.ToString());
            newBeeper.Add(BeeperState.Auto.ToString());
            newBeeper.TranslateValue();
            settings.Add(newBeeper.ID, newBeeper);

            BaseSetting newVibrator = new BaseSetting() { ID = ConfigID.Vibrator, RealValue = Vibrator };
            newVibrator.Add(VibratorState.Off.ToString());
            newVibrator.Add(VibratorState.On.ToString());
            newVibrator.TranslateValue();
            settings.Add(newVibrator.ID, newVibrator);

            // Each option pairs the stored text with its label: "0.5" is shown as "30" plus the
            // translated word for seconds, and "2" as "2" plus the translated word for minutes.
            BaseSetting newScrOffTime = new BaseSetting() { ID = ConfigID.AutoScreenOffTime, RealValue = AutoScreenOffTime.ToString() };
            newScrOffTime.Add("0", General.Translate("Off"));
            newScrOffTime.Add("0.5", "30 " + General.Translate("Seconds"));
            newScrOffTime.Add("1", "1 " + General.Translate("Minute"));
            newScrOffTime.Add("2", "2 " + General.Translate("Minutes"));
            newScrOffTime.Add("3", "3 " + General.Translate("Minutes"));
            newScrOffTime.Add("5", "5 " + General.Translate("Minutes"));
            newScrOffTime.Add("10", "10 " + General.Translate("Minutes"));
            settings.Add(newScrOffTime.ID, newScrOffTime);

            // Same pattern without the 30-second step; the integer is turned into text so it can
            // equal option values such as "2".
            BaseSetting newPwrOffTime = new BaseSetting() { ID = ConfigID.AutoPowerOffTime, RealValue = AutoOffTime.ToString() };
            newPwrOffTime.Add("0", General.Translate("Off"));
            newPwrOffTime.Add("1", "1 " + General.Translate("Minute"));
            newPwrOffTime.Add("2", "2 " + General.Translate("Minutes"));
            newPwrOffTime.Add("3", "3 " + General.Translate("Minutes"));
            newPwrOffTime.Add("5", "5 " + General.Translate("Minutes"));
            newPwrOffTime.Add("10", "10 " + General.Translate("Minutes"));
            settings.Add(newPwrOffTime.ID, newPwrOffTime);

            BaseSetting newSwitchMode = new BaseSetting() { ID = ConfigID.AutoSwitchMode, RealValue = AutoSwitchMode };
            // Options are OperatingMode.Off, a, b, c and d, in that order; SetDefault picks a.
            newSwitchMode.Add(OperatingMode.Off.ToString());
            newSwitchMode.Add(OperatingMode.a.ToString());
            newSwitchMode.Add(OperatingMode.b.ToString());
            newSwitchMode.Add(OperatingMode.c.ToString());
            newSwitchMode.Add(OperatingMode.d.ToString());
            newSwitchMode.TranslateValue();
            settings.Add(newSwitchMode.ID, newSwitchMode);

            BaseSetting newReadMode = new BaseSetting() { ID = ConfigID.ReadMode, RealValue = ReadMode };
            newReadMode.Add(evroBex.ReadMode.Normal.ToString());
            newReadMode.Add(evroBex.ReadMode.HTS.ToString());
            newReadMode.Add(evroBex.ReadMode.HTSPlus.ToString());
            newReadMode.Add(evroBex.ReadMode.LIDAll.ToString());
            newReadMode.TranslateValue();
            settings.Add(newReadMode.ID, newReadMode);

            BaseSetting newDataFormat = new BaseSetting() { ID = ConfigID.DataFormat, RealValue = Format };
            newDataFormat.Add(DataFormat.Hex.ToString());
            newDataFormat.Add(DataFormat.Ascii.ToString());
            newDataFormat.TranslateValue();
            settings.Add(newDataFormat.ID, newDataFormat);

            // DataInfo options are not passed through TranslateValue, unlike the other enum lists
            // here.
            BaseSetting newDataInfo = new BaseSetting() { ID = ConfigID.DataInfo, RealValue = TagInfo };
            newDataInfo.Add(evroBex.DataInfo.PC_EPC.ToString());
            newDataInfo.Add(evroBex.DataInfo.PC_EPC_RSSI.ToString());
            newDataInfo.Add(evroBex.DataInfo.PC_EPC_TID.ToString());
            settings.Add(newDataInfo.ID, newDataInfo);

            BaseSetting newDataTerminator = new BaseSetting() { ID = ConfigID.DataTerminator, RealValue = Terminator };
            newDataTerminator.Add(evroBex.DataTerminator.CR_LF.ToString());
            newDataTerminator.Add(evroBex.DataTerminator.CR.ToString());
            newDataTerminator.Add(evroBex.DataTerminator.LF.ToString());
            newDataTerminator.TranslateValue();
            settings.Add(newDataTerminator.ID, newDataTerminator);

            // Offset and Length are free numbers, so each offers only its current value as option.
            BaseSetting newDTRangeOffset = new BaseSetting() { ID = ConfigID.DataRange_Offset, RealValue = Offset.ToString() };
            newDTRangeOffset.Add(newDTRangeOffset.RealValue);
            settings.Add(newDTRangeOffset.ID, newDTRangeOffset);

            BaseSetting newDTRangeLength = new BaseSetting() { ID = ConfigID.DataRange_Length, RealValue = Length.ToString() };
            newDTRangeLength.Add(newDTRangeLength.RealValue);
            settings.Add(newDTRangeLength.ID, newDTRangeLength);

            // Names are translated last, once per entry.
            foreach (var setting in settings.Values)
            {
                setting.TranslateName();
            }

            return settings;
        }

        /// <summary>
        /// Returns the raw stored text, with integers converted by ToString; IDs without a case,
        /// such as ResetToDefault or DataRange, return null.
        /// </summary>
        public string GetSetting(ConfigID id)
        {
            string data = null;
            switch (id)
            {
                case ConfigID.AutoConfigWhileConnected:
                    data = AutoConfigWhileConnected;
                    break;
                case ConfigID.Beeper:
                    data = Beeper;
                    break;
                case ConfigID.Vibrator:
                    data = Vibrator;
                    break;
                case ConfigID.AutoScreenOffTime:
                    data = AutoScreenOffTime;
                    break;
                case ConfigID.AutoPowerOffTime:
                    data = AutoOffTime.ToString();
                    break;
                case ConfigID.AutoSwitchMode:
                    data = AutoSwitchMode;
                    break;
                case ConfigID.ReadMode:
                    data = ReadMode;
                    break;
                case ConfigID.DataFormat:
                    data = Format;
                    break;
                case ConfigID.DataTerminator:
                    data = Terminator;
                    break;
                case ConfigID.DataInfo:
                    data = TagInfo;
                    break;
                case ConfigID.DataRange_Offset:
                    data = Offset.ToString();
                    break;
                case ConfigID.DataRange_Length:
                    data = Length.ToString();
                    break;
            }
            return data;
        }

        /// <summary>
        /// Used by the constructor and by ConfigID.ResetToDefault: low-power beeper, vibrator on,
        /// screen off after "0.5" (listed as 30 seconds), power off after 2 minutes, ASCII output
        /// with CR_LF, and a data range of offset 0, length 1.
        /// </summary>
        private void SetDefault()
        {
            this.AutoConfigWhileConnected = "No";
            this.AutoProfile = "Default";
            this.Beeper = BeeperState.LowPower.ToString();
            this.Vibrator = VibratorState.On.ToString();
            this.AutoScreenOffTime = "0.5";
            this.AutoOffTime = 2;
            this.AutoSwitchMode = OperatingMode.a.ToString();
            this.ReadMode = evroBex.ReadMode.Normal.ToString();
            this.Format = DataFormat.Ascii.ToString();
            this.Terminator = DataTerminator.CR_LF.ToString();
            this.TagInfo = evroBex.DataInfo.PC_EPC.ToString();
            this.Offset = 0;
            this.Length = 1;
        }
    }
}
