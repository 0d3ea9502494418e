/*
 * Builds and maintains a bindable list of setting rows for a connected reader, choosing the layout
 * by device model and reading values from a private copy of the settings. The constructor or
 * Update(settings) copies the settings with CopySettings, and Update then rebuilds the rows on the
 * UI dispatcher: a single hint row when there is no device, otherwise the RP902 or RM300P layout.
 * OnLoaded subscribes OnPropertyChangeEvent to the rows. That handler writes each edited value
 * back into the copy, refreshes the affected rows through Update(ConfigID), adds or removes the
 * data range row, and forwards the event. Update itself detaches the old rows but never subscribes
 * the new ones, so OnLoaded or InitPropertyChangeEvent(true) must run after each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;
using evroBex;


namespace TagAccess.ViewModels
{
    public class HomeDeviceSettingsViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Stamped onto every forwarded change event and onto the button-value rows, so listeners
        /// can tell these changes apart from other config pages.
        /// </summary>
        const TagAccessConfigType _configType = TagAccessConfigType.HomeDeviceSetting;
        /// <summary>
        /// Prefix for the log lines written by this class.
        /// </summary>
        private const string TAG = "HomeDeviceSettingViewModel";

        /// <summary>
        /// A new HomeDeviceSettings filled with Copy() of each of the caller's properties, so edits
        /// made here change the copies rather than the caller's objects; null means no device, and
        /// Update then shows the hint row.
        /// </summary>
        private HomeDeviceSettings _homeDeviceSettings = null;
        private CompositeCollection _homeDeviceSettingsProperty = null;
        /// <summary>
        /// Bistatic antenna and antenna switch mode exclude each other: each row is enabled only
        /// while the other setting is not "On". These two flags are recomputed together in
        /// UpdateForRM300P and in Update(ConfigID).
        /// </summary>
        private bool _isBiAntennaEnable = false;
        private bool _isAntennaSwitchModeEnable = false;
        
        public CompositeCollection HomeDeviceSettingsProperty
        {
            // Created on first read, so every loop and Add in this class can use the property
            // without a null check.
            get { return _homeDeviceSettingsProperty ?? (_homeDeviceSettingsProperty = new CompositeCollection()); }
        }

        /// <summary>
        /// Copies the settings and builds the rows; no row is subscribed here, because that waits
        /// for OnLoaded.
        /// </summary>
        public HomeDeviceSettingsViewModel(DeviceType model, HomeDeviceSettings settings)
        {
            CopySettings(settings);
            Update();
        }

        /// <summary>
        /// The finalizer path passes false, so Dispose(bool) only sets the flag and does not touch
        /// the rows or the dispatcher.
        /// </summary>
        ~HomeDeviceSettingsViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Detaching before attaching keeps a second load from adding the handler to each row
        /// twice.
        /// </summary>
        protected override void OnLoaded()
        {
            Logger.Trace($"{TAG} OnLoad()");
            InitPropertyChangeEvent(false);
            InitPropertyChangeEvent(true);
        }

        /// <summary>
        /// Every item is cast to BaseProperty, so the collection must hold only BaseProperty rows.
        /// Detaching walks every row, while attaching skips rows that never report changes.
        /// </summary>
        public void InitPropertyChangeEvent(bool enabled)
        {
            Logger.Trace($"{TAG} InitPropertyChangeEvent: {enabled}");
            foreach (var property in HomeDeviceSettingsProperty)
            {
                if (enabled)
                {
                    // && binds tighter than ||, so this skips every hint row, plus title rows
                    // whose ID is None (the section headers).
                    if (((BaseProperty)property).Type == PropertyType.HintProperty || ((BaseProperty)property).ID == ConfigID.None && ((BaseProperty)property).Type == PropertyType.TitleProperty)
                        continue;

                    ((BaseProperty)property).PropertyChangeEvent += OnPropertyChangeEvent;
                }
                else
                    ((BaseProperty)property).PropertyChangeEvent -= OnPropertyChangeEvent;
            }
        }

        /// <summary>
        /// Rebuilds the whole row list from _homeDeviceSettings. With no settings it shows a single
        /// translated "no device" hint row; otherwise it picks the layout by model.
        /// </summary>
        public void Update()
        {
            if (_homeDeviceSettings == null)
            {
                // Dispatcher.Invoke runs the lambda on the UI thread and blocks until it finishes,
                // so the bound collection is only changed on the thread that owns the view.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ResetUI();
                    var hintBaseSetting = new BaseSetting { ID = ConfigID.NoDeviceConnected };
                    hintBaseSetting.TranslateName();
                    var hintProperty = new HintProperty(hintBaseSetting);
                    HomeDeviceSettingsProperty.Add(hintProperty);
                    NotifyPropertyChanged(nameof(HomeDeviceSettingsProperty));
                });
                return;
            }

            // Model is cast to DeviceType, and only two models have a layout.
            switch ((DeviceType)_homeDeviceSettings.Model)
            {
                case DeviceType.RP902:
                    Application.Current.Dispatcher.Invoke(() => { UpdateForRP902(); });
                    break;
                case DeviceType.RM300P:
                    Application.Current.Dispatcher.Invoke(() => { UpdateForRM300P(); });
                    break;
                // For any other model the old rows stay as they are, with no notification and no
                // log line.
                default:
                    return;
            }

            // Runs after the synchronous Invoke has returned, so the view is told to refresh only
            // once the new rows are in place.
            NotifyPropertyChanged(nameof(HomeDeviceSettingsProperty));
            Logger.Trace("HomeDeviceSettingViewModel Update finished");
        }
		
		/// <summary>
		/// Replaces the private copy and rebuilds; passing null switches the view to the hint row.
		/// </summary>
		public void Update(HomeDeviceSettings settings)
        {
            CopySettings(settings);
            Update();
        }
        
        /// <summary>
        /// Refreshes one existing row from the private copy without rebuilding the list. It finds
        /// the first row with the given ID; IDs not listed in the switch are ignored.
        /// </summary>
        private void Update(ConfigID id)
        {
            BaseProperty targetProperty = null;
            foreach (var homeDeviceSettingsProperty in HomeDeviceSettingsProperty)
            {
                if (((BaseProperty)homeDeviceSettingsProperty).ID == id)
                {
                    targetProperty = (BaseProperty)homeDeviceSettingsProperty;
                    break;
                }
            }

            switch (id)
            {
                case ConfigID.SyncDeviceTime:
                case ConfigID.AmbientTempProtection:
                case ConfigID.PATempProtection:
                case ConfigID.Antenna:
                case ConfigID.BiStaticAntenna:
                case ConfigID.AntennaSwitchMode:
                    // The handler is detached while the row is rewritten and reinserted, so change
                    // events raised during the refresh do not reach OnPropertyChangeEvent. It is
                    // attached again at the end.
                    targetProperty.PropertyChangeEvent -= OnPropertyChangeEvent;
                    // The row's value is set from the copy, and its ValueDictionary is cleared and
                    // refilled so that it holds only the current value.
                    targetProperty.Setting.RealValue = _homeDeviceSettings.Properties[id].RealValue;
                    targetProperty.Setting.ValueDictionary.Clear();
                    targetProperty.Setting.Add(_homeDeviceSettings.Properties[id].RealValue);
                    // Both flags are recomputed from the copy. For example, switch mode "On" with
                    // bistatic "Off" disables the bistatic row and leaves the switch mode row
                    // enabled.
                    if (id == ConfigID.BiStaticAntenna || id == ConfigID.AntennaSwitchMode)
                    {
                        _isBiAntennaEnable = _homeDeviceSettings.Properties[ConfigID.AntennaSwitchMode].RealValue != "On";
                        _isAntennaSwitchModeEnable = _homeDeviceSettings.Properties[ConfigID.BiStaticAntenna].RealValue != "On";
                    }
                    switch (id)
                    {
                        case ConfigID.BiStaticAntenna:
                            targetProperty.IsEnabled = _isBiAntennaEnable;
                            break;
                        case ConfigID.AntennaSwitchMode:
                            targetProperty.IsEnabled = _isAntennaSwitchModeEnable;
                            break;
                    }
                    // The changed row is handed back to General.ReInsertProperty with the
                    // collection before the view is notified.
                    General.ReInsertProperty(HomeDeviceSettingsProperty, targetProperty);
                    NotifyPropertyChanged(nameof(HomeDeviceSettingsProperty));
                    targetProperty.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
                // The data range row combines two sub-settings, offset and length. Both are copied
                // from the private settings, and the summary text is rebuilt as "name: value,
                // name: value".
                case ConfigID.DataRange:
                    targetProperty.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Offset].RealValue = _homeDeviceSettings.Properties[ConfigID.DataRange_Offset].RealValue;
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Offset].ValueDictionary.Clear();
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Offset].Add(_homeDeviceSettings.Properties[ConfigID.DataRange_Offset].RealValue);
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Length].RealValue = _homeDeviceSettings.Properties[ConfigID.DataRange_Length].RealValue;
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Length].ValueDictionary.Clear();
                    ((CombineProperty)targetProperty).CombineSettings[ConfigID.DataRange_Length].Add(_homeDeviceSettings.Properties[ConfigID.DataRange_Length].RealValue);
                    ((CombineProperty)targetProperty).CombineValue = _homeDeviceSettings.NameOf(ConfigID.DataRange_Offset) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Offset) + ", " +
                        _homeDeviceSettings.NameOf(ConfigID.DataRange_Length) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Length);
                    General.ReInsertProperty(HomeDeviceSettingsProperty, targetProperty);
                    NotifyPropertyChanged(nameof(HomeDeviceSettingsProperty));
                    targetProperty.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
            }
        }

        /// <summary>
        /// Builds the RP902 layout in display order: Configurations title, five combo rows, the
        /// time sync and mode switch buttons, the HID buffer title with four data combos, an
        /// optional data range row, then the reset title and two reset buttons.
        /// </summary>
        private void UpdateForRP902()
        {
            ResetUI();

            var titleConfigurations = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("Configurations") });
            HomeDeviceSettingsProperty.Add(titleConfigurations);

            // Each combo row wraps the device's own setting and gets one item per ValueDictionary
            // pair, passing the value first and the key second. SyncValue is then called after all
            // items are added.
            var globalBand = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.GlobalBand]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.GlobalBand].ValueDictionary)
            {
                globalBand.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            globalBand.SyncValue();
            HomeDeviceSettingsProperty.Add(globalBand);

            var beeper = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.Beeper]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.Beeper].ValueDictionary)
            {
                beeper.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            beeper.SyncValue();
            HomeDeviceSettingsProperty.Add(beeper);

            var vibrator = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.Vibrator]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.Vibrator].ValueDictionary)
            {
                vibrator.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            vibrator.SyncValue();
            HomeDeviceSettingsProperty.Add(vibrator);

            var autoScreenOffTime = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.AutoScreenOffTime]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.AutoScreenOffTime].ValueDictionary)
            {
                autoScreenOffTime.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            autoScreenOffTime.SyncValue();
            HomeDeviceSettingsProperty.Add(autoScreenOffTime);

            var autoPowerOffTime = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.AutoPowerOffTime]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.AutoPowerOffTime].ValueDictionary)
            {
                autoPowerOffTime.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            autoPowerOffTime.SyncValue();
            HomeDeviceSettingsProperty.Add(autoPowerOffTime);

            // Button-value rows carry _configType so their events can be matched to this page.
            var syncDeviceTime = new ButtonValueProperty(_homeDeviceSettings.Properties[ConfigID.SyncDeviceTime]) { ButtonName = General.Translate("Sync"), Level = 1, ConfigType = _configType };
            HomeDeviceSettingsProperty.Add(syncDeviceTime);

            var switchMode = new ButtonProperty(_homeDeviceSettings.Properties[ConfigID.SwitchOperationMode]) { ButtonName = General.Translate("Switch"), ButtonEnabled = true, Level = 1 };
            HomeDeviceSettingsProperty.Add(switchMode);

            var titleHIDBufferModeSettings = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("HIDBufferModeSettings") });
            HomeDeviceSettingsProperty.Add(titleHIDBufferModeSettings);

            var readMode = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.ReadMode]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.ReadMode].ValueDictionary)
            {
                readMode.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            readMode.SyncValue();
            HomeDeviceSettingsProperty.Add(readMode);

            var dataFormat = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.DataFormat]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.DataFormat].ValueDictionary)
            {
                dataFormat.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            dataFormat.SyncValue();
            HomeDeviceSettingsProperty.Add(dataFormat);

            var dataTerminator = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.DataTerminator]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.DataTerminator].ValueDictionary)
            {
                dataTerminator.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            dataTerminator.SyncValue();
            HomeDeviceSettingsProperty.Add(dataTerminator);

            var dataInfo = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.DataInfo]) { Level = 1 };

            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.DataInfo].ValueDictionary)
            {
                dataInfo.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            dataInfo.SyncValue();
            HomeDeviceSettingsProperty.Add(dataInfo);

            // The data range row appears only when DataInfo's RealValue equals the name of
            // DataInfo.EPCTIDUserData. It uses Level 2 to sit under the DataInfo row, and
            // OnPropertyChangeEvent adds or removes it later as DataInfo changes.
            if (_homeDeviceSettings.Properties[ConfigID.DataInfo].RealValue == evroBex.DataInfo.EPCTIDUserData.ToString())
            {
                var baseSetting = new BaseSetting { ID = ConfigID.DataRange };
                baseSetting.TranslateName();
                var combineProperty = new CombineProperty(baseSetting) { Level = 2 };
                // The summary is built from the copy's NameOf/ValueOf; for example, names "Offset"
                // and "Length" with values 0 and 4 give "Offset: 0, Length: 4".
                combineProperty.CombineValue = _homeDeviceSettings.NameOf(ConfigID.DataRange_Offset) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Offset) + ", " +
                    _homeDeviceSettings.NameOf(ConfigID.DataRange_Length) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Length);
                combineProperty.AddBaseSetting(_homeDeviceSettings.Properties[ConfigID.DataRange_Offset]);
                combineProperty.AddBaseSetting(_homeDeviceSettings.Properties[ConfigID.DataRange_Length]);
                HomeDeviceSettingsProperty.Add(combineProperty);
            }

            var titleReset = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("Reset") });
            HomeDeviceSettingsProperty.Add(titleReset);

            // Reset rows are built from new settings that carry only an ID and a translated name,
            // not from the device copy, so they show no device value.
            var factoryResetBaseSetting = new BaseSetting { ID = ConfigID.FactoryReset };
            factoryResetBaseSetting.TranslateName();
            var factoryReset = new ButtonProperty(factoryResetBaseSetting) { ButtonName = General.Translate("Reset"), ButtonEnabled = true, Level = 1 };
            HomeDeviceSettingsProperty.Add(factoryReset);

            var resetBaseSetting = new BaseSetting { ID = ConfigID.ResetToCustomDefault };
            resetBaseSetting.TranslateName();
            var reset = new ButtonProperty(resetBaseSetting) { ButtonName = General.Translate("Reset"), ButtonEnabled = true, Level = 1 };
            HomeDeviceSettingsProperty.Add(reset);
        }

        /// <summary>
        /// Builds the RM300P layout: Configurations title with region, two temperature rows, baud
        /// rate, storage mode and the GPIO button, then the antenna section, then the same reset
        /// section as the RP902.
        /// </summary>
        public void UpdateForRM300P()
        {
            ResetUI();

            var titleConfigurations = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("Configurations") });
            HomeDeviceSettingsProperty.Add(titleConfigurations);

            var region = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.Region]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.Region].ValueDictionary)
            {
                region.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            region.SyncValue();
            HomeDeviceSettingsProperty.Add(region);

            // Temperature rows are plain value rows; edits to them come back through
            // OnPropertyChangeEvent, where they are rounded to one decimal.
            var ambientTemp = new Property(_homeDeviceSettings.Properties[ConfigID.AmbientTempProtection]) { Level = 1 };
            HomeDeviceSettingsProperty.Add(ambientTemp);

            var paTemp = new Property(_homeDeviceSettings.Properties[ConfigID.PATempProtection]) { Level = 1 };
            HomeDeviceSettingsProperty.Add(paTemp);

            var baudrate = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.UartBaudRate]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.UartBaudRate].ValueDictionary)
            {
                baudrate.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            baudrate.SyncValue();
            HomeDeviceSettingsProperty.Add(baudrate);

            var storageMode = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.CfgStorageMode]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.CfgStorageMode].ValueDictionary)
            {
                storageMode.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            storageMode.SyncValue();
            HomeDeviceSettingsProperty.Add(storageMode);

            // The GPIO and fixed frequency rows are built from new settings holding only an ID and
            // a translated name.
            var gpioPinsBaseSetting = new BaseSetting { ID = ConfigID.GpioPinsSettings };
            gpioPinsBaseSetting.TranslateName();
            var gpioPins = new ButtonValueProperty(gpioPinsBaseSetting) { ButtonName = General.Translate("Setting"), Level = 1, ConfigType = _configType };
            HomeDeviceSettingsProperty.Add(gpioPins);

            var titleAntennaSettings = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("AntennaSettings") });
            HomeDeviceSettingsProperty.Add(titleAntennaSettings);

            var antennaLayout = new Property(_homeDeviceSettings.Properties[ConfigID.Antenna]) { Level = 1 };
            HomeDeviceSettingsProperty.Add(antennaLayout);

            // The flags are set before the two combos are created, so each combo's initial
            // IsEnabled reflects the other setting's current value.
            _isBiAntennaEnable = _homeDeviceSettings.Properties[ConfigID.AntennaSwitchMode].RealValue != "On";
            _isAntennaSwitchModeEnable = _homeDeviceSettings.Properties[ConfigID.BiStaticAntenna].RealValue != "On";

            // The bistatic antenna row is enabled only while switch mode is not "On".
            var bistaticAntenna = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.BiStaticAntenna]) { Level = 1, IsEnabled = _isBiAntennaEnable };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.BiStaticAntenna].ValueDictionary)
            {
                bistaticAntenna.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            bistaticAntenna.SyncValue();
            HomeDeviceSettingsProperty.Add(bistaticAntenna);

            // The switch mode row is enabled only while bistatic antenna is not "On".
            var antennaSwitching = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.AntennaSwitchMode]) { Level = 1, IsEnabled = _isAntennaSwitchModeEnable };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.AntennaSwitchMode].ValueDictionary)
            {
                antennaSwitching.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            antennaSwitching.SyncValue();
            HomeDeviceSettingsProperty.Add(antennaSwitching);

            var frequencySwitching = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.FrequencySwitchMode]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.FrequencySwitchMode].ValueDictionary)
            {
                frequencySwitching.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            frequencySwitching.SyncValue();
            HomeDeviceSettingsProperty.Add(frequencySwitching);

            var fixedFreqBaseSetting = new BaseSetting { ID = ConfigID.FixedFrequency };
            fixedFreqBaseSetting.TranslateName();
            var fixedFrequency = new ButtonValueProperty(fixedFreqBaseSetting) { ButtonName = General.Translate("Setting"), Level = 1, ConfigType = _configType };
            HomeDeviceSettingsProperty.Add(fixedFrequency);

            var lbt = new ComboBoxProperty(_homeDeviceSettings.Properties[ConfigID.LbtSetting]) { Level = 1 };
            foreach (var pair in _homeDeviceSettings.Properties[ConfigID.LbtSetting].ValueDictionary)
            {
                lbt.Items.Add(new ItemCollection(pair.Value, pair.Key));
            }
            lbt.SyncValue();
            HomeDeviceSettingsProperty.Add(lbt);

            var titleReset = new TitleProperty(new BaseSetting { ID = ConfigID.None, Name = General.Translate("Reset") });
            HomeDeviceSettingsProperty.Add(titleReset);

            var factoryResetBaseSetting = new BaseSetting { ID = ConfigID.FactoryReset };
            factoryResetBaseSetting.TranslateName();
            var factoryReset = new ButtonProperty(factoryResetBaseSetting) { ButtonName = General.Translate("Reset"), ButtonEnabled = true, Level = 1 };
            HomeDeviceSettingsProperty.Add(factoryReset);

            var resetBaseSetting = new BaseSetting { ID = ConfigID.ResetToCustomDefault };
            resetBaseSetting.TranslateName();
            var reset = new ButtonProperty(resetBaseSetting) { ButtonName = General.Translate("Reset"), ButtonEnabled = true, Level = 1 };
            HomeDeviceSettingsProperty.Add(reset);
        }

        /// <summary>
        /// Handles an edit from any subscribed row. For each changed key it writes the value into
        /// the private copy and refreshes the rows that depend on it. It then forwards the event
        /// with ConfigType set to this page's type.
        /// </summary>
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            Logger.Trace($"{TAG} Property Change event: {e}");
            e.ConfigType = _configType;
            // Offset and length may both arrive in one event, so the data range row is refreshed
            // once, after the loop and the forwarding, instead of once per key.
            var shouldUpdate = false;

            foreach (var property in e.Properties)
            {
                switch (property.Key)
                {
                    case ConfigID.SyncDeviceTime:
                        // The value is read by the SyncDeviceTime key, then the row is redrawn
                        // from the copy.
                        _homeDeviceSettings.Properties[property.Key].RealValue = e.Properties[ConfigID.SyncDeviceTime];
                        _homeDeviceSettings.Properties[property.Key].ValueDictionary.Clear();
                        _homeDeviceSettings.Properties[property.Key].Add(e.Properties[ConfigID.SyncDeviceTime]);
                        Update(ConfigID.SyncDeviceTime);
                        break;
                    // Only the copy is updated here; the combined row is redrawn once by the
                    // shouldUpdate step at the end.
                    case ConfigID.DataRange_Offset:
                    case ConfigID.DataRange_Length:
                    {
                        _homeDeviceSettings.Properties[property.Key].RealValue = property.Value;
                        _homeDeviceSettings.Properties[property.Key].ValueDictionary.Clear();
                        _homeDeviceSettings.Properties[property.Key].Add(property.Value);
                        shouldUpdate = true;
                        break;
                    }
                    // Only RealValue is set for DataInfo. Any value other than EPCTIDUserData
                    // removes the data range row, and the break inside the if leaves the switch.
                    case ConfigID.DataInfo:
                    {
                        _homeDeviceSettings.Properties[property.Key].RealValue = property.Value;
                        if (_homeDeviceSettings.Properties[property.Key].RealValue != evroBex.DataInfo.EPCTIDUserData.ToString())
                        {
                            RemovePropertyFromUI(ConfigID.DataRange);
                            break;
                        }

                        // Switching to EPCTIDUserData when the row already exists leaves it in
                        // place.
                        if (IsContainUI(ConfigID.DataRange))
                            break;

                        var baseSetting = new BaseSetting { ID = ConfigID.DataRange };
                        baseSetting.TranslateName();
                        var combineProperty = new CombineProperty(baseSetting) { Level = 2 };
                        combineProperty.CombineValue = _homeDeviceSettings.NameOf(ConfigID.DataRange_Offset) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Offset) + ", " +
                            _homeDeviceSettings.NameOf(ConfigID.DataRange_Length) + ": " + _homeDeviceSettings.ValueOf(ConfigID.DataRange_Length);
                        combineProperty.AddBaseSetting(_homeDeviceSettings.Properties[ConfigID.DataRange_Offset]);
                        combineProperty.AddBaseSetting(_homeDeviceSettings.Properties[ConfigID.DataRange_Length]);
                        // GetIndex returns the row count when DataInfo is missing, so the row is
                        // then appended; if DataInfo is at index 10, the new row goes to index 11.
                        HomeDeviceSettingsProperty.Insert(GetIndex(ConfigID.DataInfo) + 1, combineProperty);
                        // The new row is attached here directly, because InitPropertyChangeEvent
                        // only covers rows that exist when it runs.
                        combineProperty.PropertyChangeEvent += OnPropertyChangeEvent;
                        break;
                    }
                    case ConfigID.AmbientTempProtection:
                    case ConfigID.PATempProtection:
                        // The value is parsed with the current culture, and a non-numeric value
                        // throws FormatException. Math.Round uses banker's rounding, so "45.26"
                        // becomes 45.3 and "45.25" becomes 45.2.
                        var tempValue = Math.Round(double.Parse(property.Value), 1).ToString();
                        _homeDeviceSettings.Properties[property.Key].RealValue = tempValue;
                        _homeDeviceSettings.Properties[property.Key].ValueDictionary.Clear();
                        _homeDeviceSettings.Properties[property.Key].Add(tempValue);
                        Update(property.Key);
                        break;
                    case ConfigID.Antenna:
                        // The antenna JSON is parsed and written back out through AntennaSettings,
                        // so the stored string is in the form that AntennaSettings.ToString
                        // produces.
                        var layoutValue = AntennaSettings.ToString(AntennaSettings.ParseJsonString(property.Value));
                        _homeDeviceSettings.Properties[property.Key].RealValue = layoutValue;
                        _homeDeviceSettings.Properties[property.Key].ValueDictionary.Clear();
                        _homeDeviceSettings.Properties[property.Key].Add(layoutValue);
                        Update(property.Key);
                        break;
                    // Changing bistatic antenna refreshes the switch mode row, whose enabled state
                    // depends on it; the edited row itself is not refreshed.
                    case ConfigID.BiStaticAntenna:
                        _homeDeviceSettings.Properties[property.Key].RealValue = property.Value;
                        Update(ConfigID.AntennaSwitchMode);
                        break;
                    // Changing switch mode refreshes the bistatic row, which is disabled while
                    // switch mode is "On".
                    case ConfigID.AntennaSwitchMode:
                        _homeDeviceSettings.Properties[property.Key].RealValue = property.Value;
                        Update(ConfigID.BiStaticAntenna);
                        break;
                    // These keys need no local row change and are only forwarded, like any key not
                    // listed here.
                    case ConfigID.DataRange:
                    case ConfigID.ResetToDefault:
                    case ConfigID.FactoryReset:
                    case ConfigID.ResetToCustomDefault:
                    case ConfigID.Region:
                    case ConfigID.UartBaudRate:
                    case ConfigID.CfgStorageMode:
                        break;
                }
            }
            // Forwarding happens after the copy has been updated, so listeners see the same args
            // with ConfigType already set.
            TriggerPropertyChangeEvent(e);
            if (shouldUpdate)
            {
                Update(ConfigID.DataRange);
            }           
        }
        
        /// <summary>
        /// Returns the position of the first row with the ID, or the row count when there is none.
        /// </summary>
        private int GetIndex(ConfigID id)
        {
            var index = 0;
            foreach (var property in HomeDeviceSettingsProperty)
            {
                if (((BaseProperty)property).ID == id)
                    return index;
                index++;
            }
            return index;
        }
        /// <summary>
        /// Reports whether any current row carries the given ID.
        /// </summary>
        private bool IsContainUI(ConfigID id)
        {
            foreach (var property in HomeDeviceSettingsProperty)
            {
                if (((BaseProperty)property).ID == id)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Every row with the ID is detached and has its ValueDictionary cleared; only the last
        /// match is removed. The view is notified even when nothing matched.
        /// </summary>
        private void RemovePropertyFromUI(ConfigID id)
        {
            BaseProperty target = null;
            foreach (var property in HomeDeviceSettingsProperty)
            {
                if (((BaseProperty)property).ID == id)
                {
                    target = (BaseProperty)property;
                    target.PropertyChangeEvent -= OnPropertyChangeEvent;
                    target.Setting.ValueDictionary.Clear();
                }
            }
            if (target != null)
                HomeDeviceSettingsProperty.Remove(target);
            NotifyPropertyChanged(nameof(HomeDeviceSettingsProperty));
        }

        /// <summary>
        /// Detaches all rows and empties the collection on the UI thread; the layout builders call
        /// it before adding rows.
        /// </summary>
        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// Always detaches the handler from every row. The collection is cleared only when resetUI
        /// is true, so the Dispose path leaves the rows in place.
        /// </summary>
        private void Release(bool resetUI)
        {
            InitPropertyChangeEvent(false);
            if (resetUI)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HomeDeviceSettingsProperty.Clear();
                });
            }
        }

        /// <summary>
        /// A null argument clears the copy, which makes Update show the hint row. Otherwise a new
        /// HomeDeviceSettings with the same Model receives Copy() of each property.
        /// </summary>
        private void CopySettings(HomeDeviceSettings settings)
        {
            if (settings == null)
            {
                _homeDeviceSettings = null;
                return;
            }
            _homeDeviceSettings = new HomeDeviceSettings(settings.Model);
            foreach (var property in settings.Properties)
            {
                _homeDeviceSettings.AddProperties(property.Value.Copy());
            }
        }

        /// <summary>
        /// Hides the base Dispose so that disposing through this type runs the row release and
        /// suppresses the finalizer.
        /// </summary>
        new public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeated calls do nothing. Only the explicit path (disposing true)
        /// detaches the rows, and it leaves the collection unchanged.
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
    }
}
