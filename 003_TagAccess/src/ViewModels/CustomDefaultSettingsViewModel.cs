/*
 * Builds and maintains the list of setting rows shown for a device's custom default settings, and
 * picks which rows appear from the device model. Update clears the list through Release, asks
 * InitProperties for a dictionary of row objects keyed by ConfigID, then adds them in display
 * order with title rows and a reset button, and subscribes to each row's change event.
 * OnPropertyChangeEvent marks each change as a custom-default change and forwards it through
 * TriggerPropertyChangeEvent. It then writes some values back into the stored
 * CustomDefaultSettings and either rebuilds everything or inserts or removes only the data-range
 * row. The stored settings object is shared state that every rebuild reads, so it must be set
 * before the parameterless Update runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;
using evroBex;
using Application = System.Windows.Application;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Owns the row collection and the settings it is built from; callers should call Dispose to
    /// unhook row events, because the finalizer path only marks the object disposed.
    /// </summary>
    public class CustomDefaultSettingsViewModel : BaseViewModel, IDisposable
    {
        #region - Properties & Member Variables -

        private const TagAccessConfigType _configType = TagAccessConfigType.CustomDefaultSetting;
        /// <summary>
        /// Settings the rows are built from and that edits are written back into; set by
        /// Update(CustomDefaultSettings) and read by every later rebuild.
        /// </summary>
        private CustomDefaultSettings _customDefaultSetting;

        private CompositeCollection _customDefaultSettingsProperty;
        /// <summary>
        /// Row collection for the view; the getter creates it on first use, so it never returns
        /// null, and rebuilds clear and refill this same instance instead of replacing it.
        /// </summary>
        public CompositeCollection CustomDefaultSettingsProperty
        {
            get
            {
                return _customDefaultSettingsProperty ?? (_customDefaultSettingsProperty = new CompositeCollection());
            }
        }

        #endregion

        #region - Events & Delegates -

        #endregion

        #region - Constructors & Destructors -

        /// <summary>
        /// Stores the settings and builds the rows at once, so the collection is already filled
        /// when construction returns.
        /// </summary>
        public CustomDefaultSettingsViewModel(CustomDefaultSettings customDefaultSetting)
        {
            Update(customDefaultSetting);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) only sets the disposed flag and leaves the rows alone.
        /// </summary>
        ~CustomDefaultSettingsViewModel() 
        {
            Dispose(false);
        }

        #endregion

        #region - Delegate Methods -

        #endregion

        #region - Private & Protected Methods -

        /// <summary>
        /// Rebuilds the whole row list from _customDefaultSetting, which must already be set. New
        /// row objects are created each time, so a reference to an earlier row no longer belongs to
        /// the list after a rebuild.
        /// </summary>
        public void Update()
        {
            // Unhooks and clears the old rows first; otherwise a rebuild would append duplicates
            // and old rows would keep calling OnPropertyChangeEvent.
            ResetUI();

            // Every row for the model is built here even if it is not shown, for example DataRange
            // when DataInfo is not set to range.
            Dictionary<ConfigID, BaseProperty> propertyDictionary = InitProperties(_customDefaultSetting);

            // Only the two listed models produce rows; for any other model InitProperties returns
            // an empty dictionary, nothing is added and the list stays empty.
            switch (_customDefaultSetting.Model)
            {
                case DeviceType.S900UHF:
                    // Indexing the dictionary throws KeyNotFoundException if InitProperties did
                    // not create that row, so every key used in a case must match a row built for
                    // the same model.
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AutoConfigWhileConnected]);
                    // Title rows carry ConfigID.None and only group the rows that follow them.
                    TitleProperty deviceTitle = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("Configurations")
                    });
                    CustomDefaultSettingsProperty.Add(deviceTitle);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.Beeper]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.Vibrator]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AutoScreenOffTime]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AutoPowerOffTime]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AutoSwitchMode]);
                    TitleProperty modeTitle = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("HIDBufferModeSettings")
                    });
                    CustomDefaultSettingsProperty.Add(modeTitle);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.ReadMode]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.DataFormat]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.DataTerminator]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.DataInfo]);
                    // The data-range row is shown only when DataInfo's current value equals the
                    // text of DataInfo.Range, e.g. "Range"; any other value leaves it out, and
                    // OnPropertyChangeEvent later adds or removes it without a full rebuild.
                    if ((propertyDictionary[ConfigID.DataInfo].RealValue == DataInfo.Range.ToString()))
                    {
                        CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.DataRange]);
                    }
                    TitleProperty resetTitle = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("Reset")
                    });
                    CustomDefaultSettingsProperty.Add(resetTitle);
                    // The reset row is built here rather than in InitProperties; its ID is
                    // ResetToDefault, not None, so the subscription loop below still hooks it and
                    // a press reaches OnPropertyChangeEvent.
                    var resetSetting = new BaseSetting() { ID = ConfigID.ResetToDefault }; resetSetting.TranslateName();
                    ButtonProperty resetbutton = new ButtonProperty(resetSetting) { Level = 1 };
                    resetbutton.ButtonName = General.Translate("Reset");
                    resetbutton.ButtonEnabled = true;
                    CustomDefaultSettingsProperty.Add(resetbutton);
                    break;
                // Second model: reader, antenna and frequency rows take the place of the HID
                // buffer rows.
                case DeviceType.S950UHFm:
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AutoConfigWhileConnected]);
                    TitleProperty readerTitle = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("Configurations")
                    });
                    CustomDefaultSettingsProperty.Add(readerTitle);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AmbientTempProtection]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.PATempProtection]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.UartBaudRate]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.CfgStorageMode]);
                    TitleProperty antennaTitle = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("AntennaSettings")
                    });
                    CustomDefaultSettingsProperty.Add(antennaTitle);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.Antenna]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.BiStaticAntenna]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.AntennaSwitchMode]);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.FrequencySwitchMode]);
                    var fixedFrequencySetting = new BaseSetting() { ID = ConfigID.FixedFrequency }; fixedFrequencySetting.TranslateName();
                    // Fixed frequency is a button-with-value row tagged with the custom-default
                    // config type, created fresh here for display with a translated caption.
                    var fixedFrequency = new ButtonValueProperty(fixedFrequencySetting) { ButtonName = General.Translate("Setting"), Level = 1, ConfigType = TagAccessConfigType.CustomDefaultSetting };
                    CustomDefaultSettingsProperty.Add(fixedFrequency);
                    CustomDefaultSettingsProperty.Add(propertyDictionary[ConfigID.LbtSetting]);
                    TitleProperty resetTitle2 = new TitleProperty(new BaseSetting
                    {
                        ID = ConfigID.None,
                        Name = General.Translate("Reset")
                    });
                    CustomDefaultSettingsProperty.Add(resetTitle2);
                    var resetSetting2 = new BaseSetting() { ID = ConfigID.ResetToDefault }; resetSetting2.TranslateName();
                    ButtonProperty resetbutton2 = new ButtonProperty(resetSetting2) { Level = 1 };
                    resetbutton2.ButtonName = General.Translate("Reset");
                    resetbutton2.ButtonEnabled = true;
                    CustomDefaultSettingsProperty.Add(resetbutton2);
                    break;
            }

            // Raised after the list is filled so that bindings read the collection again.
            NotifyPropertyChanged("CustomDefaultSettingsProperty");

            // Change events are hooked only after every row is in place. Rows that have ID None
            // and are buttons are skipped; every other row is subscribed.
            foreach (BaseProperty prop in CustomDefaultSettingsProperty)
            {
                if (prop.ID == ConfigID.None && prop.Type == PropertyType.Button) continue;
                prop.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }

        /// <summary>
        /// Replaces the stored settings and rebuilds; the parameterless overload instead rebuilds
        /// from whatever settings object is already stored.
        /// </summary>
        public void Update(CustomDefaultSettings customDefaultSetting)
        {
            _customDefaultSetting = customDefaultSetting;
            Update();
        }

        /// <summary>
        /// Creates one row object per setting for config.Model and returns them keyed by row ID;
        /// Dictionary.Add throws ArgumentException if two rows share an ID.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(CustomDefaultSettings config)
        {
            Dictionary<ConfigID, BaseProperty> propertyDictionary = new Dictionary<ConfigID, BaseProperty>();
            switch (config.Model)
            {
                case DeviceType.S900UHF:
                    // Combo rows all follow one pattern: each ValueDictionary entry becomes one
                    // item, and SyncValue runs only after all items exist. This first row keeps
                    // the default Level while the rows below use Level 1.
                    ComboBoxProperty autoConfig = new ComboBoxProperty(config.Properties[ConfigID.AutoConfigWhileConnected]);
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AutoConfigWhileConnected].ValueDictionary)
                    {
                        autoConfig.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    autoConfig.SyncValue();
                    propertyDictionary.Add(autoConfig.ID, autoConfig);

                    ComboBoxProperty beeper = new ComboBoxProperty(config.Properties[ConfigID.Beeper]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.Beeper].ValueDictionary)
                    {
                        beeper.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    beeper.SyncValue();
                    propertyDictionary.Add(beeper.ID, beeper);

                    ComboBoxProperty vibrator = new ComboBoxProperty(config.Properties[ConfigID.Vibrator]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.Vibrator].ValueDictionary)
                    {
                        vibrator.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    vibrator.SyncValue();
                    propertyDictionary.Add(vibrator.ID, vibrator);

                    ComboBoxProperty screenOffTime = new ComboBoxProperty(config.Properties[ConfigID.AutoScreenOffTime]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AutoScreenOffTime].ValueDictionary)
                    {
                        screenOffTime.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    screenOffTime.SyncValue();
                    propertyDictionary.Add(screenOffTime.ID, screenOffTime);

                    ComboBoxProperty powerOffTime = new ComboBoxProperty(config.Properties[ConfigID.AutoPowerOffTime]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AutoPowerOffTime].ValueDictionary)
                    {
                        powerOffTime.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    powerOffTime.SyncValue();
                    propertyDictionary.Add(powerOffTime.ID, powerOffTime);

                    ComboBoxProperty autoSwitch = new ComboBoxProperty(config.Properties[ConfigID.AutoSwitchMode]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AutoSwitchMode].ValueDictionary)
                    {
                        autoSwitch.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    autoSwitch.SyncValue();
                    propertyDictionary.Add(autoSwitch.ID, autoSwitch);

                    ComboBoxProperty readMode = new ComboBoxProperty(config.Properties[ConfigID.ReadMode]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.ReadMode].ValueDictionary)
                    {
                        readMode.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    readMode.SyncValue();
                    propertyDictionary.Add(readMode.ID, readMode);

                    ComboBoxProperty dataFormat = new ComboBoxProperty(config.Properties[ConfigID.DataFormat]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.DataFormat].ValueDictionary)
                    {
                        dataFormat.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    dataFormat.SyncValue();
                    propertyDictionary.Add(dataFormat.ID, dataFormat);

                    ComboBoxProperty dataTerminator = new ComboBoxProperty(config.Properties[ConfigID.DataTerminator]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.DataTerminator].ValueDictionary)
                    {
                        dataTerminator.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    dataTerminator.SyncValue();
                    propertyDictionary.Add(dataTerminator.ID, dataTerminator);

                    ComboBoxProperty dataInfo = new ComboBoxProperty(config.Properties[ConfigID.DataInfo]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.DataInfo].ValueDictionary)
                    {
                        dataInfo.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    dataInfo.SyncValue();
                    propertyDictionary.Add(dataInfo.ID, dataInfo);

                    // Data range has no single setting of its own: a BaseSetting with the
                    // DataRange ID supplies the translated title, and Level 2 puts it one step
                    // deeper than the Level 1 rows.
                    var title = new BaseSetting() { ID = ConfigID.DataRange }; title.TranslateName();
                    CombineProperty dataRange = new CombineProperty(title) { Level = 2 };
                    // Summary text joins both sub-settings; with names Offset and Length and
                    // values 2 and 4 it reads "Offset: 2, Length: 4".
                    dataRange.CombineValue = config.Properties[ConfigID.DataRange_Offset].Name + ": " + config.Properties[ConfigID.DataRange_Offset].Value
                                            + ", " + config.Properties[ConfigID.DataRange_Length].Name + ": " + config.Properties[ConfigID.DataRange_Length].Value;
                    // Both sub-settings are attached to the row; OnPropertyChangeEvent handles
                    // changes reported under their IDs.
                    dataRange.AddBaseSetting(config.Properties[ConfigID.DataRange_Offset]);
                    dataRange.AddBaseSetting(config.Properties[ConfigID.DataRange_Length]);
                    propertyDictionary.Add(dataRange.ID, dataRange);
                    break;
                case DeviceType.S950UHFm:
                    ComboBoxProperty autoConfig2 = new ComboBoxProperty(config.Properties[ConfigID.AutoConfigWhileConnected]);
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AutoConfigWhileConnected].ValueDictionary)
                    {
                        autoConfig2.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    autoConfig2.SyncValue();
                    propertyDictionary.Add(autoConfig2.ID, autoConfig2);

                    // Temperature limits are plain Property rows with no item list; their edits
                    // are rounded in OnPropertyChangeEvent.
                    Property ambientTempProtection = new Property(config.Properties[ConfigID.AmbientTempProtection]) { Level = 1 };
                    propertyDictionary.Add(ambientTempProtection.ID, ambientTempProtection);

                    Property paTempProtection = new Property(config.Properties[ConfigID.PATempProtection]) { Level = 1 };
                    propertyDictionary.Add(paTempProtection.ID, paTempProtection);

                    ComboBoxProperty uartBaudRate = new ComboBoxProperty(config.Properties[ConfigID.UartBaudRate]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.UartBaudRate].ValueDictionary)
                    {
                        uartBaudRate.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    uartBaudRate.SyncValue();
                    propertyDictionary.Add(uartBaudRate.ID, uartBaudRate);

                    ComboBoxProperty cfgStorageMode = new ComboBoxProperty(config.Properties[ConfigID.CfgStorageMode]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.CfgStorageMode].ValueDictionary)
                    {
                        cfgStorageMode.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    cfgStorageMode.SyncValue();
                    propertyDictionary.Add(cfgStorageMode.ID, cfgStorageMode);

                    // Antenna is also a plain row; its value passes through AntennaSettings when
                    // it changes.
                    Property antenna = new Property(config.Properties[ConfigID.Antenna]) { Level = 1 };
                    propertyDictionary.Add(antenna.ID, antenna);

                    // Bistatic antenna and antenna switch mode exclude each other: each combo is
                    // disabled while the other's RealValue is exactly "On". Example: switch mode
                    // "On" with bistatic "Off" disables bistatic and leaves switch mode enabled;
                    // both "Off" leaves both enabled.
                    bool bisAntennaEnabled = !(config.Properties[ConfigID.AntennaSwitchMode].RealValue == "On");
                    bool switchModeAntennaEnabled = !(config.Properties[ConfigID.BiStaticAntenna].RealValue == "On");

                    // IsEnabled comes from the exclusion flags above, while the selected value is
                    // still synced from the setting as for the other combos.
                    ComboBoxProperty biStaticAntenna = new ComboBoxProperty(config.Properties[ConfigID.BiStaticAntenna]) { Level = 1, IsEnabled = bisAntennaEnabled };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.BiStaticAntenna].ValueDictionary)
                    {
                        biStaticAntenna.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    biStaticAntenna.SyncValue();
                    propertyDictionary.Add(biStaticAntenna.ID, biStaticAntenna);

                    ComboBoxProperty antennaSwitchMode = new ComboBoxProperty(config.Properties[ConfigID.AntennaSwitchMode]) { Level = 1, IsEnabled = switchModeAntennaEnabled };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.AntennaSwitchMode].ValueDictionary)
                    {
                        antennaSwitchMode.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    antennaSwitchMode.SyncValue();
                    propertyDictionary.Add(antennaSwitchMode.ID, antennaSwitchMode);

                    ComboBoxProperty frequencySwitchMode = new ComboBoxProperty(config.Properties[ConfigID.FrequencySwitchMode]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.FrequencySwitchMode].ValueDictionary)
                    {
                        frequencySwitchMode.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    frequencySwitchMode.SyncValue();
                    propertyDictionary.Add(frequencySwitchMode.ID, frequencySwitchMode);

                    // Fixed frequency is a button row built from a title-only BaseSetting, so it
                    // reads no value from config.Properties.
                    var title2 = new BaseSetting() { ID = ConfigID.FixedFrequency }; title2.TranslateName();
                    ButtonValueProperty fixedFrequency = new ButtonValueProperty(title2) { ButtonName = General.Translate("Setting"), Level = 1, ConfigType = TagAccessConfigType.CustomDefaultSetting };
                    propertyDictionary.Add(fixedFrequency.ID, fixedFrequency);

                    ComboBoxProperty lbtSetting = new ComboBoxProperty(config.Properties[ConfigID.LbtSetting]) { Level = 1 };
                    foreach (KeyValuePair<string, string> item in config.Properties[ConfigID.LbtSetting].ValueDictionary)
                    {
                        lbtSetting.Items.Add(new ItemCollection(item.Value, item.Key));
                    }
                    lbtSetting.SyncValue();
                    propertyDictionary.Add(lbtSetting.ID, lbtSetting);
                    break;
            }
            // Empty when config.Model matches neither case.
            return propertyDictionary;
        }

        /// <summary>
        /// Handles edits from any subscribed row. It forwards first, then updates the stored
        /// settings and for several IDs rebuilds the whole list; a rebuild replaces the rows, so
        /// the row that raised this event is no longer in the collection afterwards.
        /// </summary>
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // Marks the change as a custom-default change so a listener shared with other
            // settings, such as DeviceSettingsViewModel, can tell where it came from.
            e.ConfigType = TagAccessConfigType.CustomDefaultSetting;
            TriggerPropertyChangeEvent(e);

            // One event can carry several settings and each is handled in turn, so an event with
            // several entries may rebuild more than once.
            foreach (KeyValuePair<ConfigID, string> item in e.Properties)
            {
                switch (item.Key)
                {
                    case ConfigID.DataRange_Offset:
                    case ConfigID.DataRange_Length:
                        // Stores the new offset or length, clears the value dictionary and adds
                        // the single new value through the setting's Add, then rebuilds so the
                        // data-range summary text shows it.
                        _customDefaultSetting.Properties[item.Key].RealValue = item.Value;
                        _customDefaultSetting.Properties[item.Key].ValueDictionary.Clear();
                        _customDefaultSetting.Properties[item.Key].Add(item.Value);
                        Update();
                        break;
                    case ConfigID.DataInfo:
                        // Stores the choice first, because the comparison below and any later
                        // rebuild read it from the stored setting.
                        _customDefaultSetting.Properties[item.Key].RealValue = item.Value;
                        if (_customDefaultSetting.Properties[item.Key].RealValue != DataInfo.Range.ToString())
                        {
                            // Leaving range mode removes only the data-range row, and the rest of
                            // the list is not rebuilt.
                            RemovePropertyFromUI(ConfigID.DataRange);
                        }
                        else
                        {
                            // Inserts only when the row is absent, so choosing range again does
                            // not add a duplicate.
                            if (!IsContainUI(ConfigID.DataRange))
                            {
                                // Builds all rows again only to get a fresh DataRange row. It
                                // inserts that row right after DataInfo, where Update would place
                                // it, and subscribes it here because the subscription loop in
                                // Update does not run on this path.
                                Dictionary<ConfigID, BaseProperty> propertyDictionary = InitProperties(_customDefaultSetting);
                                CustomDefaultSettingsProperty.Insert(GetIndex(ConfigID.DataInfo) + 1, propertyDictionary[ConfigID.DataRange]);
                                propertyDictionary[ConfigID.DataRange].PropertyChangeEvent += OnPropertyChangeEvent;

                                NotifyPropertyChanged("CustomDefaultSettingsProperty");
                            }
                        }
                        break;
                    case ConfigID.AmbientTempProtection:
                    case ConfigID.PATempProtection:
                        // Rounds to one decimal before storing, e.g. "45.67" becomes "45.7";
                        // double.Parse uses the current culture and throws on text that is not a
                        // number.
                        string temp = System.Math.Round(double.Parse(item.Value), 1).ToString();
                        _customDefaultSetting.Properties[item.Key].RealValue = temp;
                        _customDefaultSetting.Properties[item.Key].ValueDictionary.Clear();
                        _customDefaultSetting.Properties[item.Key].Add(temp);
                        Update();
                        break;
                    case ConfigID.Antenna:
                        // The incoming JSON text is parsed and turned back into text by
                        // AntennaSettings, so the stored value is in that class's output format
                        // rather than as received.
                        string antenna = AntennaSettings.ToString(AntennaSettings.ParseJsonString(item.Value));
                        _customDefaultSetting.Properties[item.Key].RealValue = antenna;
                        _customDefaultSetting.Properties[item.Key].ValueDictionary.Clear();
                        _customDefaultSetting.Properties[item.Key].Add(antenna);
                        Update();
                        break;
                    case ConfigID.BiStaticAntenna:
                    case ConfigID.AntennaSwitchMode:
                        // Nothing is stored here; the rebuild runs InitProperties again, which
                        // recomputes from the stored settings which of the two combos is enabled.
                        Update();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the position of the first row with the given ID, or the row count when none
        /// matches.
        /// </summary>
        private int GetIndex(ConfigID id)
        {
            int index = 0;
            foreach (var item in CustomDefaultSettingsProperty)
            {
                if ((item as BaseProperty).ID == id)
                {
                    return index;
                }
                index++;
            }
            return index;
        }

        /// <summary>
        /// True when any row has the given ID; used to avoid inserting a second data-range row.
        /// </summary>
        private bool IsContainUI(ConfigID id)
        {
            foreach (var item in CustomDefaultSettingsProperty)
            {
                if ((item as BaseProperty).ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unhooks the matching row and clears its setting's value dictionary, then removes it from
        /// the list and notifies bindings; when no row matches, only the notification is raised.
        /// </summary>
        private void RemovePropertyFromUI(ConfigID id)
        {
            BaseProperty rpProp = null;
            foreach (BaseProperty prop in CustomDefaultSettingsProperty)
            {
                if (prop.ID == id)
                {
                    rpProp = prop;
                    rpProp.PropertyChangeEvent -= OnPropertyChangeEvent;
                    rpProp.Setting.ValueDictionary.Clear();
                }
            }
            if (rpProp != null)
                CustomDefaultSettingsProperty.Remove(rpProp);

            NotifyPropertyChanged("CustomDefaultSettingsProperty");
        }

        /// <summary>
        /// Full reset used by Update: unhooks every row and clears the list.
        /// </summary>
        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// Unhooks every row from OnPropertyChangeEvent. When resetUI is true it also clears the
        /// list through the application dispatcher so the clear runs on the UI thread; Invoke waits
        /// until the clear is done, so Update can refill right after. Dispose passes false, which
        /// leaves the rows in the list.
        /// </summary>
        private void Release(bool resetUI)
        {
            foreach (BaseProperty prop in CustomDefaultSettingsProperty)
            {
                prop.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CustomDefaultSettingsProperty.Clear();
                });
            }
        }

        /// <summary>
        /// Releases row subscriptions and suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeated calls do nothing; only the disposing path unhooks rows, and it
        /// does not clear the list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Release(false);
                }
                _disposed = true;
            }
        }

        #endregion
    }
}
