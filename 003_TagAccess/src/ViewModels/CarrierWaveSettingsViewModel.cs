/*
 * Turns a CarrierWaveConfig into four editable rows for a WPF view: the Enable, Antenna,
 * PowerLevel and Frequency settings. The rows are held in a CompositeCollection. Update clears the
 * collection and rebuilds every row through InitProperties. The private Update(ConfigID) swaps out
 * a single row and puts it back in its fixed position. Edits from the rows come in through
 * OnPropertyChangeEvent. There they are tagged as carrier-wave settings and raised to the owning
 * DiagnosticViewModel. They are then written back into the shared config object. An "On"/"Off"
 * choice also tells the DiagnosticViewModel whether TxRandomData may be operated.
 */
namespace TagAccess.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;
using evroBex;

/// <summary>
/// Provide CarrierWaveSettingsProperty data.
/// </summary>
public class CarrierWaveSettingsViewModel : BaseViewModel, IDisposable
{
    private DeviceType _deviceType;

    private bool _isConnected;

    /// <summary>
    /// Applied only to the Enable row, and only when rows are built. Changing it has no visible
    /// effect until the next Update.
    /// </summary>
    private bool _canOperate;

    /// <summary>
    /// Upper bound of the Antenna1..AntennaN list built in InitProperties. It is refreshed from the
    /// device type on every full Update.
    /// </summary>
    private int _antennaCount;

    /// <summary>
    /// Set once by OnLoaded. Before that point, rows are not subscribed. OnLoaded subscribes
    /// whatever rows exist at that moment, and later rebuilds subscribe their own rows.
    /// </summary>
    private bool _loaded = false;

    /// <summary>
    /// Receives the Enable flag so it can lock or unlock the TxRandomData settings.
    /// </summary>
    private DiagnosticViewModel _diagnosticViewModel;

    /// <summary>
    /// This is the same object the caller passed in, not a copy. Edits made in
    /// OnPropertyChangeEvent are stored back into it.
    /// </summary>
    private CarrierWaveConfig _carrierWaveConfig;

    private CompositeCollection _carrierWaveSettingsProperty;

    // Even though the CollectionView class does not by default generate CollectionChanged events every time an item changes, 
    // you can simulate the CollectionChanged with a DependencyObject bound to a BindingOperations.CollectionChange event handler. 
    // An alternative to this solution is to make your collection a CompositeCollection instead of an ObservableCollection. 
    // It won't produce the CollectionChanged events, but individual item changes will come through.
    // Ref: https://stackoverflow.com/questions/9538655/wpf-ui-update-on-observablecollection-item-change
    public CompositeCollection CarrierWaveSettingsProperty
    {
        get
        {
            // Created on first access, so the collection is never null. Update can therefore call
            // Add and Clear on it from the constructor.
            return _carrierWaveSettingsProperty ?? (_carrierWaveSettingsProperty = new CompositeCollection());
        }
    }

    public CarrierWaveSettingsViewModel(DeviceType deviceType, CarrierWaveConfig config, DiagnosticViewModel diagnosticViewModel)
    {
        // Update does not use _diagnosticViewModel, so it can run before that field is set. The
        // field is needed once events start arriving.
        Update(deviceType, config);
        _diagnosticViewModel = diagnosticViewModel;
    }

    ~CarrierWaveSettingsViewModel()
    {
        // A finalizer call passes false, so no event handlers are touched from the finalizer
        // thread.
        Dispose(false);
    }

    protected override void OnLoaded() 
    {
        // The guard makes sure the first load subscribes each row once. Any later load events do
        // not add duplicate handlers.
        if (!_loaded)
        {
            foreach (BaseProperty item in CarrierWaveSettingsProperty)
            {
                item.PropertyChangeEvent += OnPropertyChangeEvent;
            }
            _loaded = true;
        }
    }

    ///<summary>
    /// Update carrier wave setting.
    ///</summary>
    /// <param name="deviceType">Device type.</param>
    /// <param name="config">Carrier wave config.</param>
    public void Update(DeviceType deviceType, CarrierWaveConfig config)
    {
        _deviceType = deviceType;
        _carrierWaveConfig = config;
        Update();
    }

    ///<summary>
    /// Update carrier wave setting.
    ///</summary>
    public void Update()
    {
        // Unsubscribes the old rows and clears the collection on the UI thread before new rows are
        // added.
        ResetUI();
        _antennaCount = General.GetAntennaSupportedList(_deviceType);
        var dictProperty = InitProperties(_carrierWaveConfig);

        // This add order sets the row positions that Update(ConfigID) uses: Enable 0, Antenna 1,
        // PowerLevel 2, Frequency 3.
        CarrierWaveSettingsProperty.Add(dictProperty[ConfigID.CarrierWaveEnable]);
        CarrierWaveSettingsProperty.Add(dictProperty[ConfigID.CarrierWaveAntenna]);
        CarrierWaveSettingsProperty.Add(dictProperty[ConfigID.CarrierWavePowerLevel]);
        CarrierWaveSettingsProperty.Add(dictProperty[ConfigID.CarrierWaveFrequency]);

        NotifyPropertyChanged(nameof(CarrierWaveSettingsProperty));

        // Before loading, OnLoaded will do the subscribing, so it is skipped here. Subscribing in
        // both places would deliver each edit twice.
        if (_loaded)
        {
            foreach (BaseProperty item in CarrierWaveSettingsProperty)
            {
                item.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }
    }

    private void Update(ConfigID id)
    {
        // Use following struct to prevent CarrierWaveAntenna and CarrierWavePowerLevel ComboBox occur null exception.
        foreach (BaseProperty item in CarrierWaveSettingsProperty)
        {
            if (item.ID == id)
            {
                break;
            }
        }

        // Only the listed IDs are rebuilt. Any other ID falls through with no change.
        switch (id)
        {
            case ConfigID.CarrierWaveEnable:
                {
                    var dictProperty = InitProperties(_carrierWaveConfig);

                    // The old row is removed first, so GetIndex below sees the list without it.
                    RemovePropertyFromUI(id);

                    CarrierWaveSettingsProperty.Insert(0, dictProperty[ConfigID.CarrierWaveEnable]);
                    NotifyPropertyChanged(nameof(CarrierWaveSettingsProperty));

                    dictProperty[ConfigID.CarrierWaveEnable].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;

            case ConfigID.CarrierWaveAntenna:
                {
                    var dictProperty = InitProperties(_carrierWaveConfig);

                    RemovePropertyFromUI(id);

                    // The row goes back right after Enable. With [Enable, PowerLevel, Frequency],
                    // GetIndex gives 0, so Antenna is inserted at 1.
                    CarrierWaveSettingsProperty.Insert(GetIndex(ConfigID.CarrierWaveEnable) + 1, dictProperty[ConfigID.CarrierWaveAntenna]);
                    NotifyPropertyChanged(nameof(CarrierWaveSettingsProperty));

                    dictProperty[ConfigID.CarrierWaveAntenna].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;

            case ConfigID.CarrierWaveFrequency:
                {
                    var dictProperty = InitProperties(_carrierWaveConfig);

                    RemovePropertyFromUI(id);

                    // With [Enable, Antenna, PowerLevel] after removal, GetIndex(PowerLevel) is 2,
                    // so Frequency returns to index 3. The other rows built in dictProperty are
                    // discarded.
                    CarrierWaveSettingsProperty.Insert(GetIndex(ConfigID.CarrierWavePowerLevel) + 1, dictProperty[ConfigID.CarrierWaveFrequency]);
                    NotifyPropertyChanged(nameof(CarrierWaveSettingsProperty));

                    dictProperty[ConfigID.CarrierWaveFrequency].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;
        }
    }

    /// <summary>
    /// Translat carrier wave setting to property.
    /// </summary>
    /// <param name="config">Carrier wave config.</param>
    /// <returns>Dictionary<ConfigID, BaseProperty></returns>
    private Dictionary<ConfigID, BaseProperty> InitProperties(CarrierWaveConfig config)
    {
        // PowerLevel and Frequency come from this conversion. Enable and Antenna are built by hand
        // below.
        var baseSettings = config.ToBaseSettings();
        var result = new Dictionary<ConfigID, BaseProperty>();

        {
            // Create setting list.
            var baseSetting = new BaseSetting { ID = ConfigID.CarrierWaveEnable };
            baseSetting.Name = ConfigID.CarrierWaveEnable.ToString();
            // Enable always starts as "Off", whatever the config holds.
            baseSetting.RealValue = "Off";
            baseSetting.Add("Off");
            baseSetting.Add("On");
            baseSetting.TranslateName();
            baseSetting.TranslateValue();

            var property = new ComboBoxProperty(baseSetting);

            foreach (var item in baseSetting.ValueDictionary)
            {
                property.Items.Add(new ItemCollection(item.Value, item.Key));
            }

            property.SyncValue();
            // Only this row follows _canOperate. The other rows keep their default enabled state.
            property.IsEnabled = _canOperate;

            result.Add(property.ID, property);
        }

        {
            // Create setting list.
            var baseSetting = new BaseSetting { ID = ConfigID.CarrierWaveAntenna };
            baseSetting.Name = ConfigID.CarrierWaveAntenna.ToString();
            // With AntennaId "2", the selected value is "Antenna2".
            baseSetting.RealValue = "Antenna" + _carrierWaveConfig.AntennaId;

            // With _antennaCount 4, the choices are Antenna1 to Antenna4. A count of zero or less
            // leaves the list empty.
            for (int i = 1; i <= _antennaCount; i++)
            {
                baseSetting.Add("Antenna" + i.ToString());
            }

            baseSetting.TranslateName();
            baseSetting.TranslateValue();

            var property = new ComboBoxProperty(baseSetting);

            foreach (var item in baseSetting.ValueDictionary)
            {
                property.Items.Add(new ItemCollection(item.Value, item.Key));
            }

            // SyncValue runs after the items are filled, so the selection can be matched against
            // them.
            property.SyncValue();

            result.Add(property.ID, property);
        }

        {
            // Create setting list.
            var baseSetting = baseSettings[ConfigID.CarrierWavePowerLevel];
            // The dictionary indexer throws KeyNotFoundException if ToBaseSettings gives no
            // PowerLevel entry.
            var property = new ComboBoxProperty(baseSetting);

            foreach (var item in baseSetting.ValueDictionary)
            {
                property.Items.Add(new ItemCollection(item.Value, item.Key));
            }

            property.SyncValue();

            result.Add(property.ID, property);
        }

        {
            // Create setting list.
            var baseSetting = baseSettings[ConfigID.CarrierWaveFrequency];
            // Frequency is a plain Property rather than a ComboBox, so it gets no item list.
            var property = new Property(baseSetting);

            result.Add(property.ID, property);
        }

        return result;
    }

    ///<summary>
    /// Update the operable state.
    ///</summary>
    /// <param name="canOperate">CanOperateState.</param>
    public void UpdateOperateState(bool canOperate)
    {
        _canOperate = canOperate;
        // A full rebuild is needed because IsEnabled is only applied when the rows are created.
        Update();
    }

    ///<summary>
    /// Update the connect state.
    ///</summary>
    /// <param name="connectState">ConnectState.</param>
    public void UpdateConnectState(ConnectState connectState)
    {
        // Only COMMAND_SUCCESS counts as connected. The flags are stored without a rebuild.
        _isConnected = connectState == ConnectState.COMMAND_SUCCESS;
        _canOperate = _isConnected;
    }

    ///<summary>
    /// Disable carrier wave.
    ///</summary>
    public void DisableDiagnostics()
    {
        // The "Off" event is raised directly, not through OnPropertyChangeEvent. So the
        // DiagnosticViewModel flag and the config are left unchanged.
        var setting = new PropertyChangeEventArgs(ConfigID.CarrierWaveEnable, "Off");
        setting.ConfigType = TagAccessConfigType.CarrierWaveSetting;
        TriggerPropertyChangeEvent(setting);

        if (_isConnected)
        { 
            // When not connected, _canOperate keeps its previous value.
            _canOperate = _isConnected;
        }
        // The rebuild shows Enable as "Off" again, because InitProperties always starts it there.
        Update();
    }

    // Handle the event.
    private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
    {
        // The event is tagged before it is forwarded, so listeners can tell it came from the
        // carrier-wave settings.
        e.ConfigType = TagAccessConfigType.CarrierWaveSetting;
        TriggerPropertyChangeEvent(e);

        foreach (var item in e.Properties)
        {
            switch (item.Key)
            {
                case ConfigID.CarrierWaveEnable:
                    // Any value other than "On" counts as off.
                    _diagnosticViewModel.SetCarrierWaveEnableFlag(item.Value == "On");
                    break;
                case ConfigID.CarrierWaveAntenna:
                    // "Antenna3" is stored as "3".
                    _carrierWaveConfig.AntennaId = item.Value.Replace("Antenna", "");
                    break;
                case ConfigID.CarrierWavePowerLevel:
                    // int.Parse throws FormatException on text that is not an integer.
                    _carrierWaveConfig.PowerLevel = int.Parse(item.Value);
                    break;
                case ConfigID.CarrierWaveFrequency:
                    // The round trip through int gives a normalized form; " 0915 " becomes "915".
                    // After that, only the Frequency row is rebuilt.
                    _carrierWaveConfig.Frequency = int.Parse(item.Value).ToString();
                    Update(item.Key);
                    break;
            }
        }
    }

    ///<summary>
    /// Remove setting by his ID.
    ///</summary>
    /// <param name="id">ConfigID.</param>
    private void RemovePropertyFromUI(ConfigID id)
    {
        BaseProperty removeItem = null;

        // Every row with a matching ID is unsubscribed and has its value list cleared.
        foreach (BaseProperty item in CarrierWaveSettingsProperty)
        { 
            if (item.ID == id)
            { 
                removeItem = item;
                removeItem.PropertyChangeEvent -= OnPropertyChangeEvent;
                removeItem.Setting.ValueDictionary.Clear();
            }
        }
        // The removal happens after the loop, so the collection is not changed while it is being
        // enumerated.
        if (removeItem != null)
        {
            CarrierWaveSettingsProperty.Remove(removeItem);
        }

        NotifyPropertyChanged(nameof(CarrierWaveSettingsProperty));
    }

    ///<summary>
    /// Get Index by ID.
    ///</summary>
    /// <param name="id">ConfigID.</param>
    /// <returns>Index.</returns>
    private int GetIndex(ConfigID id)
    {
        // Counts rows in collection order until the ID matches.
        int index = 0;
        foreach (BaseProperty item in CarrierWaveSettingsProperty)
        {
            if (item.ID == id)
            {
                return index;
            }
            index++;
        }

        // If the ID is absent, the result equals the number of rows.
        return index;
    }

    ///<summary>
    /// Check CarrierWave include this setting or not.
    ///</summary>
    /// <param name="id">ConfigID.</param>
    private bool IsContainUI(ConfigID id)
    {
        // This is a linear scan that returns on the first row with the ID.
        foreach (BaseProperty item in CarrierWaveSettingsProperty)
        {
            if (item.ID == id)
            {
                return true;
            }
        }

        return false;
    }

    private void ResetUI()
    {
        Release(true);
    }

    private void Release(bool resetUI)
    {
        foreach (BaseProperty item in CarrierWaveSettingsProperty)
        { 
            item.PropertyChangeEvent -= OnPropertyChangeEvent;
        }

        if (resetUI)
        {
            // Dispatcher.Invoke runs the Clear on the UI thread and waits for it to finish.
            // Callers on other threads can therefore add rows straight after it returns.
            Application.Current.Dispatcher.Invoke(() => {
                CarrierWaveSettingsProperty.Clear();
            });
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected override void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // When disposing, the handlers are detached but the rows are left in the
                // collection.
                Release(false);
            }

            _disposed = true;
        }
    }
}
