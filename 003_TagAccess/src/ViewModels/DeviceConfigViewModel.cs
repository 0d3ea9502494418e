/*
 * Coordinates the configuration tabs for one device. It builds child view models for device
 * settings, profiles, DataWedge, tag operations, diagnostics and app settings from a Device
 * object, and forwards their change events to MainViewModel as config updates tagged with the
 * device model. Tab visibility, and which tab may stay selected, depend on whether
 * General.IsDevice accepts the model and on the login state. Switching tabs also drives
 * MainViewModel's tag read mode and diagnostics. Update swaps in a new Device, detaching handlers
 * while the children reload and reattaching them afterwards, partly on the WPF dispatcher thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Utilities;
using evroBex;
using evroBex.Params;

namespace TagAccess.ViewModels
{
    public class DeviceConfigViewModel : BaseViewModel, IDisposable
    {
        private const string TAG = "DeviceConfigViewModel";
        /// <summary>
        /// Receives every config change produced here and is told about tab switches; it also
        /// supplies the app settings config in the constructor.
        /// </summary>
        private MainViewModel _mainViewModel;
        private Device _device;
        private bool _isLogin;
        private int _selectedTabIndex;

        public Visibility AdminVisiable
        {
            get
            {
                if (!_isLogin)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Visible only for models General.IsDevice accepts; DiagnosticVisiable uses the opposite
        /// model test plus a login check.
        /// </summary>
        public Visibility DataWedgeVisiable
        {
            get
            {
                if (!General.IsDevice(_device.Model))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public Visibility DiagnosticVisiable
        {
            get
            {
                // Diagnostics need both a model that General.IsDevice rejects and a login; either
                // condition alone keeps it hidden.
                if (General.IsDevice(_device.Model) || !_isLogin)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }

            }
        }

        public bool SelectDataWedge { get; set; }
        public bool SelectTagOperations { get; set; }

        public DeviceSettingsViewModel DeviceSettingsViewModel { get; set; }
        public ProfileViewModel ProfileViewModel { get; set; }
        public DataWedgeViewModel DataWedgeViewModel { get; set; }
        public TagOperationsViewModel TagOperationsViewModel { get; set; }
        public DiagnosticViewModel DiagnosticViewModel { get; set; }
        public AppSettingsViewModel AppSettingsViewModel { get; set; }

        public int SelectedTabIndex
        {
            get
            {
                // Switch to Device Settings Menu if current selected menu is not available
                if (((!General.IsDevice(_device.Model)) && (_selectedTabIndex == 2))
                    || ((General.IsDevice(_device.Model)) && (_selectedTabIndex == 4)))
                {
                    // The reset goes through the setter so bindings are notified and the setter's
                    // side effects run. The previous index is 2 or 4, never 3, so SetTagReadMode
                    // is not called, but DisableDiagnostics is, because 0 is not 4. Example: a
                    // non-device model left on index 2 reads back as 0.
                    SelectedTabIndex = 0;
                }
                return _selectedTabIndex;
            }
            set
            {
                bool changeTagReadMode = false;
                // Assigning the current value does nothing, not even a notification.
                if (_selectedTabIndex != value)
                {
                    // Entering index 3 calls SetTagReadMode(false) and leaving it calls
                    // SetTagReadMode(true). For example, moving from 1 to 3 passes false, 3 to 0
                    // passes true, and 1 to 2 makes no call.
                    if (_selectedTabIndex == 3 || value == 3)
                    {
                        changeTagReadMode = true;
                    }

                    if (changeTagReadMode)
                    {
                        if (value != 3)
                        {
                            _mainViewModel.SetTagReadMode(true);
                        }
                        else
                        {
                            _mainViewModel.SetTagReadMode(false);
                        }
                    }

                    _selectedTabIndex = value;
                    // This runs on every change to an index other than 4, including moves between
                    // two non-diagnostic tabs such as 0 to 1.
                    if (_selectedTabIndex != 4)
                    {
                        _mainViewModel.DisableDiagnostics();
                    }
                    NotifyPropertyChanged("SelectedTabIndex");
                }
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in Dispose(true). Update removes and
        /// re-adds all of them except the app settings one.
        /// </summary>
        public DeviceConfigViewModel(MainViewModel mainViewModel, Device device)
        {
            _mainViewModel = mainViewModel;
            _device = device;
            // For a device that is not the home device, HomeDeviceSettings is cleared on the
            // passed Device object itself, so the caller's object is modified before the settings
            // view model reads it.
            if (!_device.HomeDevice)
            {
                _device.DeviceSettings.HomeDeviceSettings = null;
            }
            DeviceSettingsViewModel = new DeviceSettingsViewModel(_device.DeviceSettings);
            DeviceSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            ProfileViewModel = new ProfileViewModel(_device.ProfileSettings);
            ProfileViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            DataWedgeViewModel = new DataWedgeViewModel(_device.DataWedgeSettings);
            DataWedgeViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            DataWedgeViewModel.ActionChangeEvent += OnActionChangeEvent;
            DataWedgeViewModel.RuleChangeEvent += OnRuleChangeEvent;

            TagOperationsViewModel = new TagOperationsViewModel(_mainViewModel, _device.TagOperationsSettings);
            TagOperationsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            DiagnosticViewModel = new DiagnosticViewModel(_device.DeviceSettings.Model, _device.DiagnosticSettings);
            DiagnosticViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            AppSettingsViewModel = new AppSettingsViewModel(_mainViewModel.TagAccessConfig.AppSettingsConfig, _device.Model);
            AppSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        ~DeviceConfigViewModel()
        {
            Dispose(false);
        }

        public void UpdateHomeDeviceSetting()
        {
            DeviceSettingsViewModel.UpdateHomeDeviceSetting(_device.DeviceSettings);
        }

        private void OnConnectStateChanged(object sender, ConnectStateEventArgs e)
        {
            UpdateHomeDeviceSetting();
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            bool changeDataRange = false;
            int offset = 0, len = 0;

            // Offset and length arrive as separate properties of a HomeDeviceSetting change but
            // are sent as one DataRange value "offset,length". A missing half defaults to 0:
            // offset "4" with length "8" sends "4,8", and length "8" alone sends "0,8". int.Parse
            // throws FormatException on non-numeric text.
            if (e.ConfigType == TagAccessConfigType.HomeDeviceSetting)
            {
                foreach (var item in e.Properties)
                {
                    if (item.Key == ConfigID.DataRange_Offset)
                    {
                        changeDataRange = true;
                        offset = int.Parse(item.Value);
                    }
                    else if (item.Key == ConfigID.DataRange_Length)
                    {
                        changeDataRange = true;
                        len = int.Parse(item.Value);
                    }
                }
            }

            // When a data range was found, only the combined DataRange entry is forwarded and any
            // other properties in that event are not sent. Otherwise each property is forwarded as
            // its own update.
            if (changeDataRange)
            {
                _mainViewModel.UpdataConfig(e.ConfigType, _device.Model, ConfigID.DataRange, String.Format("{0},{1}", offset, len));
            }
            else
            {
                foreach (var item in e.Properties)
                {
                    _mainViewModel.UpdataConfig(e.ConfigType, _device.Model, item.Key, item.Value);
                }
            }
        }

        internal void Update(Device device)
        {
            // A null device is ignored and the current one stays in place.
            if (device != null)
            {
                // Handlers are detached first so that any events the children raise while loading
                // the new settings are not forwarded to MainViewModel as config updates.
                Logger.Trace("DeviceConfigViewModel - Remove property change event");
                DeviceSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                ProfileViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                DataWedgeViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                DataWedgeViewModel.ActionChangeEvent -= OnActionChangeEvent;
                DataWedgeViewModel.RuleChangeEvent -= OnRuleChangeEvent;
                TagOperationsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                DiagnosticViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;

                _device = device;
                if (!_device.HomeDevice)
                {
                    _device.DeviceSettings.HomeDeviceSettings = null;
                }
                Logger.Trace(" +++ DeviceConfigViewModel - Update device setting view model");
                // The device settings child is updated on the calling thread, and its handler is
                // reattached right after.
                DeviceSettingsViewModel.Update(_device.DeviceSettings);
                Logger.Trace(" --- DeviceConfigViewModel - Update device setting view model");

                Logger.Trace("DeviceConfigViewModel - Add property change event");
                DeviceSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
                // Dispatcher.Invoke runs the remaining updates on the UI thread and blocks until
                // they finish. Each handler is reattached only after all of these updates. The app
                // settings child is neither detached nor refreshed by Update.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ProfileViewModel.Update(_device.ProfileSettings);
                    DataWedgeViewModel.Update(_device.DataWedgeSettings);
                    TagOperationsViewModel.Update(_device.TagOperationsSettings);
                    DiagnosticViewModel.Update(_device.Model, _device.DiagnosticSettings);
                    ProfileViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
                    DataWedgeViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
                    DataWedgeViewModel.ActionChangeEvent += OnActionChangeEvent;
                    DataWedgeViewModel.RuleChangeEvent += OnRuleChangeEvent;
                    TagOperationsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
                    DiagnosticViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
                });
            }
        }

        private void OnActionChangeEvent(object sender, DataEditingActionEventArgs e)
        {
            // Action and rule changes bubble up from DataWedgeViewModel and are forwarded with the
            // current device model.
            _mainViewModel.UpdateDataEditingActionConfig(_device.Model, e);
        }

        private void OnRuleChangeEvent(object sender, DataEditingRuleEventArgs e)
        {
            _mainViewModel.UpdateDataEditingRuleConfig(_device.Model, e);
        }

        public void UpdateConnectState(ConnectState connectState)
        {
            // Indicate connect state to TagOperations and Diagnostics
            TagOperationsViewModel.UpdateConnectState(connectState);
            DiagnosticViewModel.UpdateConnectState(connectState);
        }

        internal void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            NotifyPropertyChanged("AdminVisiable");
            NotifyPropertyChanged("DiagnosticVisiable");
            // On logout the selection moves to a tab that stays available without a login:
            // DataWedge for accepted models, tag operations otherwise. This method only sets these
            // flags to true.
            if (!_isLogin)
            {
                if (General.IsDevice(_device.Model))
                {
                    SelectDataWedge = true;
                    NotifyPropertyChanged("SelectDataWedge");
                }
                else
                {
                    SelectTagOperations = true;
                    NotifyPropertyChanged("SelectTagOperations");
                }
            }
            // DataWedgeViewModel uses the login state for its own AdminVisiable.
            DataWedgeViewModel.NotifyLoginChanged(_isLogin);
            TagOperationsViewModel.NotifyLoginChanged(_isLogin);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlike Update, this also detaches the app settings handler. The finalizer path
        /// (disposing false) only sets the flag and leaves handlers attached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    DeviceSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ProfileViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataWedgeViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataWedgeViewModel.ActionChangeEvent -= OnActionChangeEvent;
                    DataWedgeViewModel.RuleChangeEvent -= OnRuleChangeEvent;
                    TagOperationsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DiagnosticViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    AppSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DeviceSettingsViewModel.Dispose();
                    ProfileViewModel.Dispose();
                    DataWedgeViewModel.Dispose();
                    TagOperationsViewModel.Dispose();
                    DiagnosticViewModel.Dispose();
                    AppSettingsViewModel.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
