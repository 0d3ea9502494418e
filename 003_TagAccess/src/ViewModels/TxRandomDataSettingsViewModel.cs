/*
 * Turns a TxRandomDataConfig into five editable rows for a WPF view: Enable, Antenna, PowerLevel,
 * Frequency and Duration. The rows are held in a CompositeCollection. Update clears the collection
 * and rebuilds all rows through InitProperties. The private Update(ConfigID) rebuilds one row and
 * puts it back after its fixed neighbour. Edits arrive in OnPropertyChangeEvent. There they are
 * tagged as TxRandomData settings and raised to the owning DiagnosticViewModel. They are then
 * written back into the shared config. The Enable choice also tells the DiagnosticViewModel
 * whether the carrier-wave settings may be operated.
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
/// Provide TxRandomDataSettingsProperty data.
/// </summary>
public class TxRandomDataSettingsViewModel : BaseViewModel, IDisposable
{
    private DeviceType _deviceType;

    private bool _isConnected;

    /// <summary>
    /// Applied only to the Enable row, and only when rows are built. Changing it has no visible
    /// effect until the next Update.
    /// </summary>
    private bool _canOperate;

    /// <summary>
    /// Upper bound of the Antenna1..AntennaN list. It is refreshed from the device type on every
    /// full Update.
    /// </summary>
    private int _antennaCount;

    /// <summary>
    /// Set once by OnLoaded. Before that point, rows are not subscribed. OnLoaded subscribes the
    /// rows present then, and later rebuilds subscribe their own rows.
    /// </summary>
    private bool _loaded = false;

    /// <summary>
    /// Receives the Enable flag so it can lock or unlock the carrier-wave settings.
    /// </summary>
    private DiagnosticViewModel _diagnosticViewModel;

    /// <summary>
    /// This is the caller's object, not a copy. Edits made in OnPropertyChangeEvent are written
    /// straight into it.
    /// </summary>
    private TxRandomDataConfig _txRandomDataConfig;

    private CompositeCollection _txRandomDataSettingsProperty;

    // Even though the CollectionView class does not by default generate CollectionChanged events every time an item changes, 
    // you can simulate the CollectionChanged with a DependencyObject bound to a BindingOperations.CollectionChange event handler. 
    // An alternative to this solution is to make your collection a CompositeCollection instead of an ObservableCollection. 
    // It won't produce the CollectionChanged events, but individual item changes will come through.
    // Ref: https://stackoverflow.com/questions/9538655/wpf-ui-update-on-observablecollection-item-change
    public CompositeCollection TxRandomDataSettingsProperty
    {
        get
        {
            // Created on first access, so the collection is never null, even during the
            // constructor's Update.
            return _txRandomDataSettingsProperty ?? (_txRandomDataSettingsProperty = new CompositeCollection());
        }
    }

    public TxRandomDataSettingsViewModel(DeviceType deviceType, TxRandomDataConfig config, DiagnosticViewModel diagnosticViewModel)
    {
        // Update does not use _diagnosticViewModel, so assigning that field afterwards is enough
        // for the event handlers.
        Update(deviceType, config);
        _diagnosticViewModel = diagnosticViewModel;
    }

    ~TxRandomDataSettingsViewModel()
    {
        // A finalizer call passes false, so no event handlers are detached from the finalizer
        // thread.
        Dispose(false);
    }

    protected override void OnLoaded() 
    {
        // The guard makes sure the first load subscribes each row once. Later load events do not
        // add duplicate handlers.
        if (!_loaded)
        {
            foreach (BaseProperty item in TxRandomDataSettingsProperty)
            {
                item.PropertyChangeEvent += OnPropertyChangeEvent;
            }
            _loaded = true;
        }
    }

    ///<summary>
    /// Update tx random data setting.
    ///</summary>
    /// <param name="deviceType">Device type.</param>
    /// <param name="config">Tx random data setting config.</param>
    public void Update(DeviceType deviceType, TxRandomDataConfig config)
    {
        _deviceType = deviceType;
        _txRandomDataConfig = config;
        Update();
    }

    ///<summary>
    /// Update tx random data setting.
    ///</summary>
    public void Update()
    {
        // Unsubscribes the old rows and clears the collection on the UI thread before the new rows
        // are added.
        ResetUI();
        _antennaCount = General.GetAntennaSupportedList(_deviceType);
        var dictProperty = InitProperties(_txRandomDataConfig);

        // This add order sets the positions Update(ConfigID) relies on: Enable 0, Antenna 1,
        // PowerLevel 2, Frequency 3, Duration 4.
        TxRandomDataSettingsProperty.Add(dictProperty[ConfigID.TxRandomDataEnable]);
        TxRandomDataSettingsProperty.Add(dictProperty[ConfigID.TxRandomDataAntenna]);
        TxRandomDataSettingsProperty.Add(dictProperty[ConfigID.TxRandomDataPowerLevel]);
        TxRandomDataSettingsProperty.Add(dictProperty[ConfigID.TxRandomDataFrequency]);
        TxRandomDataSettingsProperty.Add(dictProperty[ConfigID.TxRandomDataDuration]);

        NotifyPropertyChanged(nameof(TxRandomDataSettingsProperty));

        // Before loading, OnLoaded does the subscribing, so it is skipped here. Subscribing in
        // both places would deliver every edit twice.
        if (_loaded)
        {
            foreach (BaseProperty item in TxRandomDataSettingsProperty)
            {
                item.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }
    }

    private void Update(ConfigID id)
    {
        // Use following struct to prevent CarrierWaveAntenna and CarrierWavePowerLevel ComboBox occur null exception.
        foreach (BaseProperty item in TxRandomDataSettingsProperty)
        {
            if (item.ID == id)
            {
                break;
            }
        }

        // Only Antenna, Frequency and Duration have a case here. Any other ID leaves the rows
        // unchanged.
        switch (id)
        {
            case ConfigID.TxRandomDataAntenna:
                {
                    var dictProperty = InitProperties(_txRandomDataConfig);

                    // The old row is removed first, so GetIndex below sees the list without it.
                    RemovePropertyFromUI(id);

                    // The row goes back right after Enable. With Enable at 0, Antenna is inserted
                    // at 1.
                    TxRandomDataSettingsProperty.Insert(GetIndex(ConfigID.TxRandomDataEnable) + 1, dictProperty[ConfigID.TxRandomDataAntenna]);
                    NotifyPropertyChanged(nameof(TxRandomDataSettingsProperty));

                    dictProperty[ConfigID.TxRandomDataAntenna].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;

            case ConfigID.TxRandomDataFrequency:
                {
                    var dictProperty = InitProperties(_txRandomDataConfig);

                    RemovePropertyFromUI(id);

                    // With [Enable, Antenna, PowerLevel, Duration] after removal,
                    // GetIndex(PowerLevel) is 2. Frequency is inserted at 3, before Duration.
                    TxRandomDataSettingsProperty.Insert(GetIndex(ConfigID.TxRandomDataPowerLevel) + 1, dictProperty[ConfigID.TxRandomDataFrequency]);
                    NotifyPropertyChanged(nameof(TxRandomDataSettingsProperty));

                    dictProperty[ConfigID.TxRandomDataFrequency].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;

            case ConfigID.TxRandomDataDuration:
                {
                    var dictProperty = InitProperties(_txRandomDataConfig);

                    RemovePropertyFromUI(id);

                    // With [Enable, Antenna, PowerLevel, Frequency] after removal,
                    // GetIndex(Frequency) is 3, so Duration returns to 4. The other rows built in
                    // dictProperty are discarded.
                    TxRandomDataSettingsProperty.Insert(GetIndex(ConfigID.TxRandomDataFrequency) + 1, dictProperty[ConfigID.TxRandomDataDuration]);
                    NotifyPropertyChanged(nameof(TxRandomDataSettingsProperty));

                    dictProperty[ConfigID.TxRandomDataDuration].PropertyChangeEvent += OnPropertyChangeEvent;
                }
                break;
        }
    }

    /// <summary>
    /// Translat tx random data setting to property.
    /// </summary>
    /// <param name="config">Tx random data config.</param>
    /// <returns>Dictionary<ConfigID, BaseProperty></returns>
    private Dictionary<ConfigID, BaseProperty> InitProperties(TxRandomDataConfig config)
    {
        // PowerLevel, Frequency and Duration come from this conversion. Enable and Antenna are
        // built by hand below.
        var baseSettings = config.ToBaseSettings();
        var result = new Dictionary<ConfigID, BaseProperty>();

        {
            // Create setting list.
            var baseSetting = new BaseSetting { ID = ConfigID.TxRandomDataEnable };
            baseSetting.Name = ConfigID.TxRandomDataEnable.ToString();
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
            var baseSetting = new BaseSetting { ID = ConfigID.TxRandomDataAntenna };
            baseSetting.Name = ConfigID.TxRandomDataAntenna.ToString();
            // With AntennaId "1", the selected value is "Antenna1".
            baseSetting.RealValue = "Antenna" + _txRandomDataConfig.AntennaId;

            // With _antennaCount 2, the choices are Antenna1 and Antenna2. A count of zero or less
            // gives an empty list.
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

            // SyncValue runs after the items are filled, so the current value can be matched
            // against them.
            property.SyncValue();

            result.Add(property.ID, property);
        }

        {
            // Create setting list.
            var baseSetting = baseSettings[ConfigID.TxRandomDataPowerLevel];
            // The indexer above throws KeyNotFoundException if ToBaseSettings gives no PowerLevel
            // entry. The same holds for Frequency and Duration below.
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
            var baseSetting = baseSettings[ConfigID.TxRandomDataFrequency];
            // Frequency and Duration are plain Property rows, not ComboBoxes, so they get no item
            // list.
            var property = new Property(baseSetting);

            result.Add(property.ID, property);
        }

        {
            // Create setting list.
            var baseSetting = baseSettings[ConfigID.TxRandomDataDuration];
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
        // A full rebuild is needed because IsEnabled is only applied when rows are created.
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
    /// Disable tx random data.
    ///</summary>
    public void DisableDiagnostics()
    {
        // The "Off" event is raised directly, not through OnPropertyChangeEvent. So the
        // DiagnosticViewModel flag and the config are left unchanged.
        var setting = new PropertyChangeEventArgs(ConfigID.TxRandomDataEnable, "Off");
        setting.ConfigType = TagAccessConfigType.TxRandomDataSetting;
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
        // TxRandomData settings.
        e.ConfigType = TagAccessConfigType.TxRandomDataSetting;
        TriggerPropertyChangeEvent(e);

        foreach (var item in e.Properties)
        {
            switch (item.Key)
            {
                case ConfigID.TxRandomDataEnable:
                    // Any value other than "On" counts as off.
                    _diagnosticViewModel.SetTxRandomDataEnableFlag(item.Value == "On");
                    break;
                case ConfigID.TxRandomDataAntenna:
                    // "Antenna2" is stored as "2".
                    _txRandomDataConfig.AntennaId = item.Value.Replace("Antenna", "");
                    break;
                case ConfigID.TxRandomDataPowerLevel:
                    // int.Parse throws FormatException on text that is not an integer.
                    _txRandomDataConfig.PowerLevel = int.Parse(item.Value);
                    break;
                case ConfigID.TxRandomDataFrequency:
                    // The int round trip gives a normalized form; "02400" becomes "2400". After
                    // that, only the Frequency row is rebuilt.
                    _txRandomDataConfig.Frequency = int.Parse(item.Value).ToString();
                    Update(item.Key);
                    break;
                case ConfigID.TxRandomDataDuration:
                    // float.Parse and ToString both use the current culture. In an English
                    // culture, "1.50" is stored as "1.5". After that, only the Duration row is
                    // rebuilt.
                    _txRandomDataConfig.Duration = float.Parse(item.Value).ToString();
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
        foreach (BaseProperty item in TxRandomDataSettingsProperty)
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
            TxRandomDataSettingsProperty.Remove(removeItem);
        }

        NotifyPropertyChanged(nameof(TxRandomDataSettingsProperty));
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
        foreach (BaseProperty item in TxRandomDataSettingsProperty)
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
    /// Check TxRandomData include this setting or not.
    ///</summary>
    /// <param name="id">ConfigID.</param>
    private bool IsContainUI(ConfigID id)
    {
        // This is a linear scan that returns on the first row with the ID.
        foreach (BaseProperty item in TxRandomDataSettingsProperty)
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
        foreach (BaseProperty item in TxRandomDataSettingsProperty)
        { 
            item.PropertyChangeEvent -= OnPropertyChangeEvent;
        }

        if (resetUI)
        {
            // Dispatcher.Invoke runs the Clear on the UI thread and waits for it to finish. The
            // rebuild that follows therefore starts from an empty collection.
            Application.Current.Dispatcher.Invoke(() => {
                TxRandomDataSettingsProperty.Clear();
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
