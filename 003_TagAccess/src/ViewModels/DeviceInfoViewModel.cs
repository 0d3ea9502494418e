/*
 * Presents one connected device as bindable state for a WPF device panel. It exposes status
 * images, visibility flags, commands and a CompositeCollection of DeviceInfoProperty rows built
 * from the current Device. Update swaps in a new Device, copies its connection state and rebuilds
 * the rows through UpdateUI. The Temperature and Battery setters refresh only their own row.
 * Changes to the collection are made inside Application.Current.Dispatcher.Invoke, so they run on
 * the UI thread. Find-device, disconnect and extend actions are passed on as events, while
 * firmware update opens its own modal dialog.
 */
using CommunityToolkit.Mvvm.Input;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using TagAccess.Models.Properties;
using evroBex;
using evroBex.Reader;

using TagAccess.Utilities;
using TagAccess.ViewModels.DeviceInfo;
using TagAccess.Views;

namespace TagAccess.ViewModels
{
    public class DeviceInfoViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Pack URIs for the status icons are built once per instance, and the image-path
        /// properties below choose between each normal and gray pair.
        /// </summary>
        private readonly string _connectedStateImage = new Uri("pack://application:,,,/Resources/Icon/Connected.png").ToString();
        private readonly string _disconnectedStateImage = new Uri("pack://application:,,,/Resources/Icon/Disconnected.png").ToString();
        private readonly string _findDeviceImage = new Uri("pack://application:,,,/Resources/Icon/FindDevice.png").ToString();
        private readonly string _findDeviceGrayImage = new Uri("pack://application:,,,/Resources/Icon/FindDevice_Gray.png").ToString();
        private readonly string _firmwareUpdateImage = new Uri("pack://application:,,,/Resources/Icon/FirmwareUpdate.png").ToString();
        private readonly string _firmwareUpdateGrayImage = new Uri("pack://application:,,,/Resources/Icon/FirmwareUpdate_Gray.png").ToString();
        private readonly string _unknown = "Unknown";

        private Device _device;
        private int _battery;
        private double _temperature;
        private ConnectState _connectState;
        private bool _isExpanded;
        private DelegateCommand _findDeviceCommand;
        private DelegateCommand _disconnectCommand;
        private DelegateCommand _extendCmd;
        private CompositeCollection _deviceInfoProperty;
        #endregion

        #region Properties
        public string DeviceImagePath => _device?.ModelImagePath;
        public string DisconnectImagePath => new Uri("pack://application:,,,/Resources/Icon/Disconnect.png").ToString();
        public string ConnectStateImagePath => ConnectState == ConnectState.Connected ? _connectedStateImage : _disconnectedStateImage;
        /// <summary>
        /// The gray icon shows unless the device is connected and its model passes IsDevice. This
        /// is the same condition FindDevice checks before raising its event.
        /// </summary>
        public string FindDeviceImagePath => ConnectState != ConnectState.Connected || !_device.Model.IsDevice() ? _findDeviceGrayImage : _findDeviceImage;
        public string FirmwareUpdateImagePath => ConnectState != ConnectState.Connected ? _firmwareUpdateGrayImage : _firmwareUpdateImage;
        /// <summary>
        /// Devices that are not home devices show their model's string form; home devices show
        /// their own Name.
        /// </summary>
        public string Name => !_device.HomeDevice ? _device.Model.ToString() : _device.Name;
        private string SerialNumber => _device.SerialNumber;
        private string BluetoothMAC => _device.BTMACAddress;
        private string FirmwareVersion => _device.FirmwareVersion;
        private string TextTemperature => Temperature.ToString() + "°C";
        /// <summary>
        /// Models that fail IsDevice get an empty battery text. UpdateUI also leaves out their
        /// battery row.
        /// </summary>
        private string TextBattery => _device.Model.IsDevice() ? Battery.ToString() + "%" : "";
        /// <summary>
        /// Serial connections show the port name as it is, without translation. Bluetooth and any
        /// other type show a translated label.
        /// </summary>
        private string ConnectionType
        {
            get
            {
                switch (_device.ConnectType)
                {
                    case ConnectType.Bluetooth:
                        return "Bluetooth".Translate();
                    case ConnectType.Serial:
                        return _device.Port;
                    default:
                        return "Unknown".Translate();
                }
            }
        }
        public Visibility IsVisibility => !_device.HomeDevice ? Visibility.Collapsed : Visibility.Visible;
        /// <summary>
        /// The firmware update control is visible only for home devices whose model is not RD. For
        /// any other device it is collapsed.
        /// </summary>
        public Visibility FirmwareUpdateIsVisibility => _device.HomeDevice == true ? _device.Model == DeviceType.RD ? Visibility.Collapsed : Visibility.Visible : Visibility.Collapsed;
        public Visibility IsSettingMode => !_device.HomeDevice ? Visibility.Visible : Visibility.Collapsed;
        public Visibility ShowCollapsed => !_isExpanded ? Visibility.Collapsed : Visibility.Visible;
        public Visibility ShowExpanded => !_isExpanded ? Visibility.Visible : Visibility.Collapsed;
        public string ConnectionImagePath => _device.ConnectionImagePath;
        /// <summary>
        /// Setting the state always refreshes the connection icon. Only RD models also refresh the
        /// find-device icon, and only UF models refresh the firmware-update icon, so other models
        /// get no notice for those two paths.
        /// </summary>
        private ConnectState ConnectState 
        { 
            get => _connectState; 
            set 
            { 
                _connectState = value;
                NotifyPropertyChanged("ConnectStateImagePath");
                switch (_device.Model)
                {
                    case DeviceType.RD:
                        NotifyPropertyChanged("FindDeviceImagePath");
                        break;
                    case DeviceType.UF:
                        NotifyPropertyChanged("FirmwareUpdateImagePath");
                        break;
                }
            }
        }
        public double Temperature
        {
            get => _temperature;
            set {
                // Because of this equality check, the constructor's Temperature = 0 changes
                // nothing while the field is still 0, and the empty collection is not searched at
                // that point.
                if (_temperature != value)
                {
                    _temperature = value;
                    object property = null;
                    foreach (var item in DeviceInfoProperty)
                    {
                        if ((item as DeviceInfoProperty).ID == ConfigID.Temperature)
                        {
                            property = item;
                            break;
                        }
                    }
                    (property as DeviceInfoProperty).Value = TextTemperature;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        int index = DeviceInfoProperty.IndexOf(property);
                        DeviceInfoProperty.Remove(property);
                        DeviceInfoProperty.Insert(index, property);
                        NotifyPropertyChanged("DeviceInfoProperty");
                    });
                }
            }
        }
        public int Battery
        {
            get => _battery;
            set {
                // Works like the Temperature setter. Assigning 0 in the constructor is a no-op
                // because the field already holds 0, so the collection is not touched before
                // UpdateUI fills it.
                if (_battery != value)
                {
                    _battery = value;
                    object property = null;
                    foreach (var item in DeviceInfoProperty)
                    {
                        if ((item as DeviceInfoProperty).ID == ConfigID.Battery)
                        {
                            property = item;
                            break;
                        }
                    }
                    (property as DeviceInfoProperty).Value = TextBattery;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        int index = DeviceInfoProperty.IndexOf(property);
                        DeviceInfoProperty.Remove(property);
                        DeviceInfoProperty.Insert(index, property);
                        NotifyPropertyChanged("DeviceInfoProperty");
                    });
                }
            }
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand FindDeviceCommand => _findDeviceCommand ?? (_findDeviceCommand = new DelegateCommand(FindDevice));
        public DelegateCommand DisconnectCommand => _disconnectCommand ?? (_disconnectCommand = new DelegateCommand(Disconnect));

        /// <summary>
        /// Gates FirmwareUpdate at run time. The RelayCommand is built without a can-execute
        /// predicate, so the button is not disabled by this check.
        /// </summary>
        private bool _canFirmwareUpdate => ConnectState == ConnectState.Connected;
        public ICommand FirmwareUpdateCommand { get; set; }
        public DelegateCommand ExtendCommand => _extendCmd ?? (_extendCmd = new DelegateCommand(OnExtend));
        public event Action FindDeviceEvent;
        public event Action DisconnectEvent;
        public event Action ExtendEvent;
        public CompositeCollection DeviceInfoProperty => _deviceInfoProperty ?? (_deviceInfoProperty = new CompositeCollection());
        #endregion

        #region Constructor
        /// <summary>
        /// The starting state is Disconnected, so the first UpdateUI builds the Unknown rows and
        /// does not query the reader. Real state arrives later through Update.
        /// </summary>
        public DeviceInfoViewModel(Device device)
        {
            _device = device;
            Battery = 0;
            Temperature = 0;
            ConnectState = ConnectState.Disconnected;
            FirmwareUpdateCommand = new RelayCommand(FirmwareUpdate);
            UpdateUI();
        }
        #endregion

        #region ICommand Members
        private void FirmwareUpdate()
        {
            // When the device is not connected, nothing happens and no dialog opens.
            if (_canFirmwareUpdate)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The view model takes the home reader from General.HomeReader.
                    var viewModel = new FirmwareUpdateViewModel();
                    var view = new FirmwareUpdateView { DataContext = viewModel };
                    // RequestClose may be raised on any thread, so the close is sent through the
                    // view's own dispatcher. ShowDialog blocks until the window is closed.
                    viewModel.RequestClose += (s, e) => view.Dispatcher.Invoke(view.Close);
                    view.ShowDialog();
                });
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// A null device is ignored and the old state stays. The ConnectState setter sends the
        /// image notifications, UpdateUI rebuilds the rows, and the calls after it refresh the
        /// bindings that read _device directly.
        /// </summary>
        public void Update(Device device)
        {
            if (device == null) { return; }
            _device = device;
            ConnectState = _device.ConnectState;
            UpdateUI();

            NotifyPropertyChanged("DeviceImagePath");
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("ShowCollapsed");
            NotifyPropertyChanged("ShowExpanded");
            NotifyPropertyChanged("IsVisibility");
            NotifyPropertyChanged("IsSettingMode");
        }

        /// <summary>
        /// UpdateUI holds this lock while it rebuilds. Dispatcher.Invoke is synchronous, so the
        /// lock stays held until the UI thread has finished and concurrent rebuilds cannot
        /// interleave.
        /// </summary>
        private object lockProperty = new object();
        private void UpdateUI()
        {
            lock (lockProperty)
            {
                try
                {
                        Application.Current.Dispatcher.Invoke(() => {
                        // The collection is cleared and rebuilt from scratch every time. Each slot
                        // v1 to v8 fixes one row's position, and a slot left null is skipped when
                        // the rows are added.
                        DeviceInfoProperty.Clear();
                        DeviceInfoProperty v1 = null;
                        DeviceInfoProperty v2 = null;
                        DeviceInfoProperty v3 = null;
                        DeviceInfoProperty v4 = null;
                        DeviceInfoProperty v5 = null;
                        DeviceInfoProperty v6 = null;
                        DeviceInfoProperty v7 = null;
                        DeviceInfoProperty v8 = null;

                        v1 = new DeviceInfoProperty(ConfigID.DeviceName, "UI_Name".Translate(), Name);
                        v2 = new DeviceInfoProperty(ConfigID.SerialNumber, "UI_SN".Translate(), SerialNumber);
                        // Rows depend on the model. Models that pass IsDevice get the Bluetooth
                        // MAC and battery rows. The others get the GPIO row. Name, serial number,
                        // firmware, temperature and connection type are always present.
                        if (_device.Model.IsDevice())
                            v3 = new DeviceInfoProperty(ConfigID.BluetoothMAC, "UI_Bluetooth".Translate(), BluetoothMAC);
                        v4 = new DeviceInfoProperty(ConfigID.FirmwareVersion, "UI_FWVersion".Translate(), FirmwareVersion);
                        v5 = new DeviceInfoProperty(ConfigID.Temperature, "UI_Temperature".Translate(), TextTemperature);
                        if (_device.Model.IsDevice())
                            v6 = new DeviceInfoProperty(ConfigID.Battery, "UI_Battery".Translate(), TextBattery);
                        v7 = new DeviceInfoProperty(ConfigID.ConnectionType, "UI_ConnectionType".Translate(), ConnectionType);
                        // Only in the connected state are GPIO pins 2, 3 and 4 read from
                        // General.HomeReader. Each config and state is cast to byte for the row.
                        // If a reader call throws, Dispatcher.Invoke rethrows on this thread and
                        // the catch below logs it.
                        if (ConnectState == ConnectState.Connected)
                        {
                            if (!_device.Model.IsDevice())
                            {
                                var reader = General.HomeReader;
                                var gpio2Config = reader.GetGpioPinsConfig(GpioPinID.GPIO2);
                                var gpio2State = reader.GetGpioPinsState(GpioPinID.GPIO2);
                                var gpio3Config = reader.GetGpioPinsConfig(GpioPinID.GPIO3);
                                var gpio3State = reader.GetGpioPinsState(GpioPinID.GPIO3);
                                var gpio4Config = reader.GetGpioPinsConfig(GpioPinID.GPIO4);
                                var gpio4State = reader.GetGpioPinsState(GpioPinID.GPIO4);
                                if (!_device.Model.IsDevice())
                                    v8 = new DeviceInfoProperty(ConfigID.GPIO, "UI_GPIO".Translate(),
                                    "2", (byte)gpio2Config, (byte)gpio2State,
                                    "3", (byte)gpio3Config, (byte)gpio3State,
                                    "4", (byte)gpio4Config, (byte)gpio4State);
                            }
                        }
                        else
                        {
                            // When disconnected, the temperature and battery rows built above are
                            // replaced with the "Unknown" text. The GPIO row gets fixed values and
                            // the reader is not queried.
                            v5 = new DeviceInfoProperty(ConfigID.Temperature, "UI_Temperature".Translate(), _unknown);
                            if (_device.Model.IsDevice())
                                v6 = new DeviceInfoProperty(ConfigID.Battery, "UI_Battery".Translate(), _unknown);
                            if (!_device.Model.IsDevice())
                                v8 = new DeviceInfoProperty(ConfigID.GPIO, "UI_GPIO".Translate(), "2", 2, 2, "3", 2, 2, "4", 2, 2);
                        }

                        // Rows are added in a fixed order: name, serial, Bluetooth MAC, firmware,
                        // temperature, battery, connection type, GPIO.
                        if (v1 != null) DeviceInfoProperty.Add(v1);
                        if (v2 != null) DeviceInfoProperty.Add(v2);
                        if (v3 != null) DeviceInfoProperty.Add(v3);
                        if (v4 != null) DeviceInfoProperty.Add(v4);
                        if (v5 != null) DeviceInfoProperty.Add(v5);
                        if (v6 != null) DeviceInfoProperty.Add(v6);
                        if (v7 != null) DeviceInfoProperty.Add(v7);
                        if (v8 != null) DeviceInfoProperty.Add(v8);
                        NotifyPropertyChanged("DeviceInfoProperty");
                    });
                }
                catch (Exception e)
                {
                    // Any failure during the rebuild is only logged. The collection may be left
                    // partly filled until the next successful UpdateUI.
                    Logger.Error(string.Format("Device Info update UI exception: {0}", e));
                }
            }
        }

        public void FindDevice()
        {
            // Outside the connected state, or for models failing IsDevice, the request is dropped
            // and no event is raised.
            if (ConnectState == ConnectState.Connected && _device.Model.IsDevice())
            {
                FindDeviceEvent?.Invoke();
            }
        }

        public void Disconnect()
        {
            DisconnectEvent?.Invoke();
        }

        /// <summary>
        /// The event only reports the click. _isExpanded changes only through UpdateExtendedButton.
        /// </summary>
        private void OnExtend()
        {
            ExtendEvent?.Invoke();
        }

        /// <summary>
        /// ShowCollapsed and ShowExpanded are always opposites. Both are notified so that exactly
        /// one of the two buttons is visible.
        /// </summary>
        public void UpdateExtendedButton(bool isExtended)
        {
            _isExpanded = isExtended;
            NotifyPropertyChanged("ShowCollapsed");
            NotifyPropertyChanged("ShowExpanded");
        }
        #endregion
    }
}
