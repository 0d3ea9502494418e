/*
 * Builds three grouped lists of editable settings (authentication, notification, other) from an
 * AppSettingsConfig and keeps that config and the lists in step while the user edits them. The
 * public Update rebuilds all three lists from the config, while the private Update(ConfigID)
 * rebuilds or patches only the entry a change touched. OnPropertyChangeEvent is the one handler
 * attached to every property: it forwards the change tagged as app settings, writes the new values
 * back into the config, then refreshes the affected entry. Handlers are attached only once
 * OnLoaded has run, as tracked by _loaded, and Release detaches them before collections are
 * cleared or the object is disposed.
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
    public class AppSettingsViewModel : BaseViewModel, IDisposable
    {
        #region Attributes
        /// <summary>
        /// Bound collections for the three groups; each getter creates its collection on first
        /// access, so code here never sees them as null.
        /// </summary>
        private CompositeCollection _authenticationProperty;
        private CompositeCollection _notificationProperty;
        private CompositeCollection _otherProperty;

        private AppSettingsConfig _appSettingsConfig;
        /// <summary>
        /// Kept across calls: Update leaves it unchanged when passed DeviceType.Undefined, and
        /// CS708A suppresses the low battery entry.
        /// </summary>
        private DeviceType _deviceType;

        /// <summary>
        /// Set once by OnLoaded; until then no handlers are attached and Update skips subscribing.
        /// </summary>
        private bool _loaded;
        #endregion Attributes

        #region Properties
        public CompositeCollection AuthenticationProperty
        {
            get { return _authenticationProperty ?? (_authenticationProperty = new CompositeCollection()); }
        }

        public CompositeCollection NotificationProperty
        {
            get { return _notificationProperty ?? (_notificationProperty = new CompositeCollection()); }
        }

        public CompositeCollection OtherProperty
        {
            get { return _otherProperty ?? (_otherProperty = new CompositeCollection()); }
        }
        #endregion Properties

        #region Constructor
        public AppSettingsViewModel(AppSettingsConfig settings, DeviceType deviceType)
        {
            // Runs before _loaded is set, so the lists are filled here but no handlers are
            // attached until OnLoaded.
            Update(settings, deviceType);
        }

        /// <summary>
        /// Dispose(false) skips Release, so the finalizer never touches the collections or the
        /// dispatcher.
        /// </summary>
        ~AppSettingsViewModel()
        {
            Dispose(false);
        }
        #endregion Constructor

        #region PublicMethods
        protected override void OnLoaded()
        {
            // Guards against attaching the handler twice on repeated loads; after this, Update
            // attaches handlers to the entries it creates.
            if (!_loaded)
            {
                foreach (BaseProperty property in AuthenticationProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                foreach (BaseProperty property in NotificationProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                foreach (BaseProperty property in OtherProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }

        public void Update(AppSettingsConfig config, DeviceType deviceType)
        {
            // Undefined means keep the known type, e.g. a view model built for CS708A and later
            // updated with Undefined still hides the low battery entry.
            if (deviceType != DeviceType.Undefined)
            {
                _deviceType = deviceType;
            }
            _appSettingsConfig = config;
            Update();
        }

        public void Update()
        {
            // Creates fresh property objects on each call; the lookups below require every key,
            // and NotifyLowBattery is requested only under the same CS708A check that
            // InitProperties uses when adding it.
            Dictionary<ConfigID, BaseProperty> properties = InitProperties(_appSettingsConfig);

            // Detaches the handler from the old entries and clears all three collections before
            // the new entries are added.
            ResetUI();

            AuthenticationProperty.Add(properties[ConfigID.Password]);
            AuthenticationProperty.Add(properties[ConfigID.UserControlNotify]);

            NotificationProperty.Add(properties[ConfigID.Notification]);
            NotificationProperty.Add(properties[ConfigID.NotifyConnected]);
            NotificationProperty.Add(properties[ConfigID.NotifyDisconnected]);
            if (_deviceType != DeviceType.CS708A)
            {
                NotificationProperty.Add(properties[ConfigID.NotifyLowBattery]);
            }

            OtherProperty.Add(properties[ConfigID.AutoApplyConfiguration]);

            // The getters return the same collection instances, so these notifications are what
            // signal the bindings that the contents changed.
            NotifyPropertyChanged("AuthenticationProperty");
            NotifyPropertyChanged("NotificationProperty");
            NotifyPropertyChanged("OtherProperty");

            // Every dictionary entry was added to a collection above; before loading, OnLoaded
            // will subscribe them from the collections instead.
            if (_loaded)
            {
                foreach (BaseProperty property in properties.Values)
                {
                    property.PropertyChangeEvent += new EventHandler<PropertyChangeEventArgs>(OnPropertyChangeEvent);
                }
            }
        }
        #endregion PublicMethods

        #region PrivateMethods
        /// <summary>
        /// Called only from OnPropertyChangeEvent, after _appSettingsConfig already holds the new
        /// values.
        /// </summary>
        private void Update(ConfigID id)
        {
            BaseProperty updatedProperty = null;

            switch (id)
            {
                case ConfigID.Password:
                    // Builds the whole property set again, but only the two authentication entries
                    // are kept; the rest are discarded unused.
                    Dictionary<ConfigID, BaseProperty> authenticationProperties = InitProperties(_appSettingsConfig);
                    Release(AuthenticationProperty, true);

                    AuthenticationProperty.Add(authenticationProperties[ConfigID.Password]);
                    AuthenticationProperty.Add(authenticationProperties[ConfigID.UserControlNotify]);

                    NotifyPropertyChanged("AuthenticationProperty");

                    // Attached unconditionally, since this path only runs from the handler, which
                    // exists only after loading.
                    authenticationProperties[ConfigID.Password].PropertyChangeEvent += OnPropertyChangeEvent;
                    authenticationProperties[ConfigID.UserControlNotify].PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
                // Rather than rebuilding, the existing low battery entry is found by ID and
                // rewritten in place from the config.
                case ConfigID.NotifyLowBattery:
                    foreach (BaseProperty property in NotificationProperty)
                    {
                        if (property.ID == ConfigID.NotifyLowBattery)
                        {
                            updatedProperty = property;
                            break;
                        }
                    }

                    // The handler is detached while the entry is rewritten and reattached once it
                    // is back in the collection.
                    updatedProperty.PropertyChangeEvent -= OnPropertyChangeEvent;

                    (updatedProperty as CombineProperty).Setting.RealValue = _appSettingsConfig.LowBatteryPower;
                    (updatedProperty as CombineProperty).CombineSettings[ConfigID.NotifyLowBatteryLevel].RealValue = _appSettingsConfig.LowBatteryPowerLevel.ToString();
                    (updatedProperty as CombineProperty).CombineSettings[ConfigID.NotifyLowBatteryLevel].ValueDictionary.Clear();
                    (updatedProperty as CombineProperty).CombineSettings[ConfigID.NotifyLowBatteryLevel].Add(_appSettingsConfig.LowBatteryPowerLevel.ToString());
                    (updatedProperty as CombineProperty).CombineValue = (updatedProperty as CombineProperty).Value + ", " + (updatedProperty as CombineProperty).CombineSettings[ConfigID.NotifyLowBatteryLevel].Name + "<" + (updatedProperty as CombineProperty).CombineSettings[ConfigID.NotifyLowBatteryLevel].Value + "%";

                    // The summary text set just above follows the same "value, name<level%" format
                    // as InitProperties.
                    General.ReInsertProperty(NotificationProperty, updatedProperty);

                    NotifyPropertyChanged("NotificationProperty");

                    updatedProperty.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
                // The path is a sub-setting combined into the AutoApplyConfiguration entry, so
                // that entry is the one found and rewritten.
                case ConfigID.AutoApplyConfigurationPath:
                    foreach (BaseProperty property in OtherProperty)
                    {
                        if (property.ID == ConfigID.AutoApplyConfiguration)
                        {
                            updatedProperty = property;
                            break;
                        }
                    }

                    // Detached and reattached around the rewrite, mirroring the low battery case.
                    updatedProperty.PropertyChangeEvent -= OnPropertyChangeEvent;

                    (updatedProperty as CheckBoxValueProperty).CombineSettings[ConfigID.AutoApplyConfigurationPath].RealValue = _appSettingsConfig.AutoApplyConfigurationPath;
                    (updatedProperty as CheckBoxValueProperty).CombineSettings[ConfigID.AutoApplyConfigurationPath].ValueDictionary.Clear();
                    (updatedProperty as CheckBoxValueProperty).CombineSettings[ConfigID.AutoApplyConfigurationPath].Add(_appSettingsConfig.AutoApplyConfigurationPath);
                    (updatedProperty as CheckBoxValueProperty).CombineValue = (updatedProperty as CheckBoxValueProperty).CombineSettings[ConfigID.AutoApplyConfigurationPath].Name + " = " + (updatedProperty as CheckBoxValueProperty).CombineSettings[ConfigID.AutoApplyConfigurationPath].Value;

                    General.ReInsertProperty(OtherProperty, updatedProperty);

                    NotifyPropertyChanged("OtherProperty");

                    updatedProperty.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
            }
        }

        /// <summary>
        /// Converts the config into settings keyed by ConfigID, then wraps each one in the property
        /// type that matches its editor; the result is keyed by each property's ID.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(AppSettingsConfig config)
        {
            Dictionary<ConfigID, BaseSetting> configSetting = config.ToBaseSettings();

            Dictionary<ConfigID, BaseProperty> properties = new Dictionary<ConfigID, BaseProperty>();

            #region Authentication
            Property password = new Property(configSetting[ConfigID.Password]);
            properties.Add(password.ID, password);
            #endregion Authentication

            #region Send Authentication Notification
            ComboBoxProperty sendAuthentication = new ComboBoxProperty(configSetting[ConfigID.UserControlNotify]);
            // Each pair in the setting's ValueDictionary becomes one item; SyncValue is called
            // only after the items are filled.
            foreach (KeyValuePair<string, string> kvp in configSetting[ConfigID.UserControlNotify].ValueDictionary)
            {
                sendAuthentication.Items.Add(new ItemCollection(kvp.Value, kvp.Key));
            }
            sendAuthentication.SyncValue();
            properties.Add(sendAuthentication.ID, sendAuthentication);
            #endregion Send Authentication Notification

            #region Connection notification
            CheckBoxProperty notification = new CheckBoxProperty(configSetting[ConfigID.Notification]);
            properties.Add(notification.ID, notification);

            ComboBoxProperty notifyConnected = new ComboBoxProperty(configSetting[ConfigID.NotifyConnected]) { Level = 1 };
            foreach (KeyValuePair<string, string> kvp in configSetting[ConfigID.NotifyConnected].ValueDictionary)
            {
                notifyConnected.Items.Add(new ItemCollection(kvp.Value, kvp.Key));
            }
            notifyConnected.SyncValue();
            properties.Add(notifyConnected.ID, notifyConnected);

            ComboBoxProperty notifyDisconnected = new ComboBoxProperty(configSetting[ConfigID.NotifyDisconnected]) { Level = 1 };
            foreach (KeyValuePair<string, string> kvp in configSetting[ConfigID.NotifyDisconnected].ValueDictionary)
            {
                notifyDisconnected.Items.Add(new ItemCollection(kvp.Value, kvp.Key));
            }
            notifyDisconnected.SyncValue();
            properties.Add(notifyDisconnected.ID, notifyDisconnected);
            #endregion Connection notification

            #region Low battery notification
            // Must match the CS708A check in Update, which looks up this key only when the same
            // condition holds.
            if (_deviceType != DeviceType.CS708A)
            {
                CombineProperty notifyLowBattery = new CombineProperty(configSetting[ConfigID.NotifyLowBattery]) { Level = 1 };
                notifyLowBattery.AddBaseSetting(configSetting[ConfigID.NotifyLowBatteryLevel]);
                // Summary shown for the entry: with value "On", level name "Level" and level value
                // "20" it reads "On, Level<20%".
                notifyLowBattery.CombineValue = configSetting[ConfigID.NotifyLowBattery].Value + ", " + configSetting[ConfigID.NotifyLowBatteryLevel].Name + "<" + configSetting[ConfigID.NotifyLowBatteryLevel].Value + "%";
                properties.Add(notifyLowBattery.ID, notifyLowBattery);
            }
            #endregion Low battery notification

            #region Auto apply configuration
            // Combines the checkbox with its path setting; the summary reads "name = path", e.g.
            // "Path = C:\cfg".
            CheckBoxValueProperty autoApplyConfigurationPath = new CheckBoxValueProperty(configSetting[ConfigID.AutoApplyConfiguration]);
            autoApplyConfigurationPath.AddBaseSetting(configSetting[ConfigID.AutoApplyConfigurationPath]);
            autoApplyConfigurationPath.CombineValue = configSetting[ConfigID.AutoApplyConfigurationPath].Name + " = " + configSetting[ConfigID.AutoApplyConfigurationPath].Value;
            properties.Add(autoApplyConfigurationPath.ID, autoApplyConfigurationPath);
            #endregion Auto apply configuration

            return properties;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // The change is forwarded before the config is updated below, so listeners receive it
            // even if applying it here later throws.
            e.ConfigType = TagAccessConfigType.AppSettings;
            TriggerPropertyChangeEvent(e);

            // The low battery switch and its level can arrive in one event; the flag defers the
            // refresh until both are applied, so the entry is rebuilt once.
            bool lowBatteryChanged = false;

            foreach (KeyValuePair<ConfigID, string> kvp in e.Properties)
            {
                switch (kvp.Key)
                {
                    case ConfigID.Password:
                        _appSettingsConfig.Password = kvp.Value;

                        Update(kvp.Key);
                        break;
                    case ConfigID.NotifyLowBattery:
                        _appSettingsConfig.LowBatteryPower = kvp.Value;
                        lowBatteryChanged = true;
                        break;
                    case ConfigID.NotifyLowBatteryLevel:
                        // int.Parse throws on non-numeric text, which ends the loop with the
                        // earlier keys already applied.
                        _appSettingsConfig.LowBatteryPowerLevel = int.Parse(kvp.Value);
                        lowBatteryChanged = true;
                        break;
                    case ConfigID.AutoApplyConfigurationPath:
                        _appSettingsConfig.AutoApplyConfigurationPath = kvp.Value;

                        // Password and path changes refresh their entries right away, inside the
                        // loop.
                        Update(kvp.Key);
                        break;
                }
            }

            if (lowBatteryChanged)
            {
                Update(ConfigID.NotifyLowBattery);
            }
        }
        #endregion PrivateMethods

        #region ResourceManager
        /// <summary>
        /// Detaches handlers and clears all three collections, used before Update refills them.
        /// </summary>
        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// The default of false only detaches handlers and leaves the collections filled, which is
        /// how Dispose uses it.
        /// </summary>
        private void Release(bool resetUI = false)
        {
            Release(AuthenticationProperty, resetUI);
            Release(NotificationProperty, resetUI);
            Release(OtherProperty, resetUI);
        }

        private void Release(CompositeCollection compositeCollection, bool resetUI)
        {
            foreach (BaseProperty baseProperty in compositeCollection)
            {
                baseProperty.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                // Clear runs synchronously on the UI dispatcher because the collections are bound
                // to the view; the caller waits until it finishes.
                Application.Current.Dispatcher.Invoke(() => {
                    compositeCollection.Clear();
                });
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose already released the handlers, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing; the handlers are released only on the first explicit
            // Dispose.
            if (!_disposed)
            {
                if (disposing)
                {
                    Release();
                }

                _disposed = true;
            }
        }
        #endregion ResourceManager
    }
}
