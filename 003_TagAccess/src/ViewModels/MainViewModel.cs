/*
 * Runs the app's single home UHF reader and its settings. Init sets up logging, detection hooks
 * and the persisted TagAccessConfig. The constructor then restores the saved home device, starts a
 * background connect, and launches four loops that share one cancellation token: device scanning,
 * inventory, batched HTTP posting and simulated keyboard output. OnConnectStateChangedEvent
 * completes each connection, hooking tag events and queuing reader setup through ExecuteTask. Tag
 * reads pass from OnTagRead through data editing to the keyboard queue, a TCP target or the HTTP
 * list, or to the configuration page in native mode. UpdataConfig applies and saves setting
 * changes; Dispose stops the loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using Prism.Commands;

using Newtonsoft.Json;
using TagAccess.Services;
using TagAccess.Properties;
using TagAccess.UI;
using TagAccess.ViewModels.Dialog;
using TagAccess.Models.Events;
using TagAccess.Models.Config;
using TagAccess.Models.Properties;
using TagAccess.Models;
using TagAccess.Utilities;

using evroBex;
using evroBex.Params;
using evroBex.Transport;
using evroBex.UHF.Params;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Util.Diagnotics;
using evroBex.Reader;

using WindowsInput;
using RJCP.IO.Ports;
using System.Management;
using evroBex.UHF;
using DetectDevice = TagAccess.Models.DetectDevice;
using Encoding = System.Text.Encoding;

namespace TagAccess.ViewModels
{
    public class MainViewModel : BaseViewModel, IDisposable, IRequestResize
    {
        /// <summary>
        /// Prefix for this class's own trace lines; in the shown code OnSyncFinished uses it.
        /// </summary>
        private static readonly string TAG = "MainViewModel";

        private INotificationService _notificationService;
        /// <summary>
        /// One source stops all four background loops started by the constructor. Init creates it
        /// before those loops start, and Release cancels and disposes it.
        /// </summary>
        private CancellationTokenSource _threadCancelToken;
        /// <summary>
        /// Becomes true only when DetectDeviceThread leaves its loop. Release spins on it after
        /// cancelling, so the detection loop has finished before the token source and the detector
        /// are disposed.
        /// </summary>
        private bool _canDisposeDetect = false;
        /// <summary>
        /// Static because the SystemEvents handlers that set these two flags are static. While
        /// either flag is true the detection loop only sleeps, so no serial or Bluetooth probe runs
        /// during a locked session or while the system is going to sleep.
        /// </summary>
        private static bool _screenLocked = false;
        private static bool _enterSleepMode = false;
        /// <summary>
        /// Word offset of the last reserved-bank write: 0 for the kill password, 2 for the access
        /// password. OnAccessResult uses it to decide which page item receives a BufferWrite result
        /// code, picking the item from this offset rather than from the event.
        /// </summary>
        private int _reservedBankOffset;
        /// <summary>
        /// True while the find-tag page runs. Tag reads then go to the finding list instead of
        /// scanned data, and the reader's hardware key no longer changes _doInventory.
        /// </summary>
        private bool _isFindTagStart = false;
        /// <summary>
        /// Per-bank lock choices from the last TagOperationLock call. They are kept so
        /// OnAccessResult can post the lock result code on each bank whose choice was not
        /// "NoChanged".
        /// </summary>
        private Dictionary<ConfigID, string> _lockSettings;
        private BaseViewModel _selectedViewModel;
        private HomeViewModel _homeViewModel;
        private ConfigurationViewModel _configurationViewModel;
        /// <summary>
        /// Record of last-connect times, looked up by serial number with the MAC as fallback (the
        /// Bluetooth pass uses the reverse order). A miss yields the translated "Unknown" text, and
        /// callers compare against that text to trigger the fallback.
        /// </summary>
        private LastConnect _lastConnect;
        /// <summary>
        /// Device model of the saved home reader. It is null when no home device is saved, and
        /// after OnDisconnect or Release. Several handlers copy detection results and connect state
        /// into it.
        /// </summary>
        private Device _homeDevice;
        private bool _isLogin;
        private bool _lowBatteryNotified = false;

        /// <summary>
        /// Window size reported by the view through SizeChanged. IsExtended compares the width with
        /// MinWidth using a strict greater-than, so 1920 counts as extended and 380 does not.
        /// </summary>
        private int Width { get; set; }
        private int Height { get; set; }
        private bool IsExtended => Width > int.Parse(MinWidth);

        private bool _readOnce = false;
        /// <summary>
        /// Set by OnSyncFinished once settings have been read from a newly connected reader, and
        /// cleared on any state other than Connected. InventoryThread ignores _doInventory until it
        /// is true, so a trigger pressed during setup does not start an inventory.
        /// </summary>
        private bool _canPressKey = false;

        private Visibility _trayIconVisibility;
        public Visibility TrayIconVisibility
        {
            get { return _trayIconVisibility; }
            set
            {
                _trayIconVisibility = value;
                NotifyPropertyChanged("TrayIconVisibility");
            }
        }

        private Visibility _lowBatteryVisiable;
        public Visibility LowBatteryVisiable
        {
            get { return _lowBatteryVisiable; }
            set
            {
                _lowBatteryVisiable = value;
                NotifyPropertyChanged("LowBatteryVisiable");
            }
        }

        // Requests resize
        public event EventHandler<ResizeRequestedEventArgs> ResizeRequested;


        //-------------
        // Inventory
        //-------------
        private bool _doInventory = false;
        /// <summary>
        /// Set on every connect. The first tag-read event afterwards is processed even if no
        /// inventory is running; the flag is then cleared, so later reads need _doInventory.
        /// </summary>
        private bool _firstTagRead = false;
        /// <summary>
        /// Gates HttpPostThread. It is recomputed from the config on connect and when an output
        /// interface changes, and cleared on disconnect. While it is false the thread discards
        /// anything collected in postTagList.
        /// </summary>
        private bool _doHttpPost = false;
        /// <summary>
        /// Serial baud rate used for serial detection and for every serial transport. Init loads it
        /// from app settings and OnBaudRateSetting changes it. Bluetooth transports do not take it.
        /// </summary>
        private int _baudRate = 0;

        /// <summary>
        /// Stored in General rather than in a field, so other code reading General.HomeReader sees
        /// the same instance. Assigning null here, as ReleaseHomeReader does, clears it for that
        /// code as well.
        /// </summary>
        private UHFReader HomeReader { get => General.HomeReader; set => General.HomeReader = value; }

        #region COMMAND_DELEGATE
        private DelegateCommand _homeCmd = null;
        private DelegateCommand _importCmd = null;
        private DelegateCommand _exportCmd = null;
        private DelegateCommand _accountCmd = null;
        private DelegateCommand _openCmd = null;
        private DelegateCommand _notificationCmd = null;
        private DelegateCommand _notifyConnectCmd = null;
        private DelegateCommand _notifyDisconnectCmd = null;
        private DelegateCommand _notifyLowBatteryCmd = null;
        private DelegateCommand _notifyExitCmd = null;
        private DelegateCommand _switchLoggerCmd = null;
        private DelegateCommand _searchCmd = null;
        private DelegateCommand _resetSettingCmd = null;
        private DelegateCommand _baudRateSettingCommandCmd = null;
        #endregion

        private void OnSearch()
        {
            
        }

        #region COMMAND_PROPERTY
        /// <summary>
        /// Each command is built on first read and cached in its backing field, so every binding
        /// gets the same instance. None is given a can-execute condition, so they stay enabled.
        /// </summary>
        public DelegateCommand SearchCommand => _searchCmd ?? (_searchCmd = new DelegateCommand(OnSearch));
        public DelegateCommand HomeCommand => _homeCmd ?? (_homeCmd = new DelegateCommand(ShowHome));
        public DelegateCommand ImportCommand => _importCmd ?? (_importCmd = new DelegateCommand(Import));
        public DelegateCommand ExportCommand => _exportCmd ?? (_exportCmd = new DelegateCommand(Export));
        public DelegateCommand AccountCommand => _accountCmd ?? (_accountCmd = new DelegateCommand(Account));
        public DelegateCommand OpenCommand => _openCmd ?? (_openCmd = new DelegateCommand(OnOpen));
        public DelegateCommand NotificationCommand => _notificationCmd ?? (_notificationCmd = new DelegateCommand(OnNotification));
        public DelegateCommand NotifyConnectCommand => _notifyConnectCmd ?? (_notifyConnectCmd = new DelegateCommand(OnNotifyConnect));
        public DelegateCommand NotifyDisconnectCommand => _notifyDisconnectCmd ?? (_notifyDisconnectCmd = new DelegateCommand(OnNotifyDisconnect));
        public DelegateCommand NotifyLowBatteryCommand => _notifyLowBatteryCmd ?? (_notifyLowBatteryCmd = new DelegateCommand(OnNotifyLowBattery));
        public DelegateCommand NotifyExitCommand => _notifyExitCmd ?? (_notifyExitCmd = new DelegateCommand(OnNotifyExit));
        public DelegateCommand SwitchLoggerCommand => _switchLoggerCmd ?? (_switchLoggerCmd = new DelegateCommand(OnSwitchLogger));
        public DelegateCommand ResetSettingCommand => _resetSettingCmd ?? (_resetSettingCmd = new DelegateCommand(OnResetSetting));
        public DelegateCommand BaudRateSettingCommand => _baudRateSettingCommandCmd ?? (_baudRateSettingCommandCmd = new DelegateCommand(OnBaudRateSetting));
        #endregion

        #region VIEW_ATTRIBUTE
        private string AppVersion
        {
            get
            {
                Version version = Assembly.GetEntryAssembly().GetName().Version;
                string appVersion = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
                if (version.Revision != 0)
                {
                    appVersion += string.Format(".{0}", version.Revision);
                }
                return appVersion;
            }
        }
        /// <summary>
        /// Kept as a string for binding. IsExtended and OnExtend parse it with int.Parse wherever
        /// it is compared or used as a width.
        /// </summary>
        public string MinWidth => "380";
        public string Copyright => "TagAccess for Windows version " + AppVersion + " Copyright © 2023-2025, Example Devices Co., LTD.All Rights Reserved.";
        /// <summary>
        /// The admin-only area follows IsLogin. The notification toggles are also shown to users
        /// when UserControlNotify is "Yes". IsLogin's setter raises these so the bindings refresh.
        /// </summary>
        public Visibility AdminVisiable => IsLogin ? Visibility.Visible : Visibility.Collapsed;
        public Visibility AccountVisiable => NeedPassword ? Visibility.Visible : Visibility.Collapsed;
        public Visibility NotifyVisiable => IsLogin || IsUserControlNotfiy ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// Shows the translation of "User" while logged in and the translation of "Admin"
        /// otherwise.
        /// </summary>
        public string AccountName => Utilities.General.Translate(IsLogin ? "User" : "Admin");
        /// <summary>
        /// Both icon URIs are built once. The four image properties below pick one per flag, and
        /// each is raised by name when its flag is toggled.
        /// </summary>
        private string _notifyCheckedImage = new Uri("pack://application:,,,/Resources/Icon/NotifyChecked.svg").ToString();
        private string _notifyUncheckedImage = new Uri("pack://application:,,,/Resources/Icon/NotifyUnchecked.svg").ToString();
        public string NotificationImage => IsNotification ? _notifyCheckedImage : _notifyUncheckedImage;
        public string NotifyConnectImage => IsNotifyConnect ? _notifyCheckedImage : _notifyUncheckedImage;
        public string NotifyDisconnectImage => IsNotifyDisconnect ? _notifyCheckedImage : _notifyUncheckedImage;
        public string NotifyLowBatteryImage => IsNotifyLowBattery ? _notifyCheckedImage : _notifyUncheckedImage;
        /// <summary>
        /// Stored as strings. UserControlNotify counts only when exactly "Yes", and the three event
        /// toggles only when exactly "On", so any other text reads as off. Notification is a real
        /// bool.
        /// </summary>
        private bool IsUserControlNotfiy => TagAccessConfig.AppSettingsConfig.UserControlNotify == "Yes";
        private bool IsNotification => TagAccessConfig.AppSettingsConfig.Notification;
        private bool IsNotifyConnect => TagAccessConfig.AppSettingsConfig.Connect == "On";
        private bool IsNotifyDisconnect => TagAccessConfig.AppSettingsConfig.Disconnect == "On";
        private bool IsNotifyLowBattery => TagAccessConfig.AppSettingsConfig.LowBatteryPower == "On";

        /// <summary>
        /// A home device exists when either the saved serial number or the saved MAC is non-empty.
        /// OnDisconnect clears both.
        /// </summary>
        public bool HasHomeDevice => HomeDeviceSerialNumber.Length > 0 || HomeDeviceMAC.Length > 0;
        /// <summary>
        /// There is no equality check. Every assignment, including Init's first one, pushes the
        /// state into whichever child view models exist and raises the three dependent properties.
        /// </summary>
        public bool IsLogin { 
            get 
            { 
                return _isLogin;
            }
            set
            {
                _isLogin = value;

                _homeViewModel?.NotifyLoginChanged(_isLogin);
                _configurationViewModel?.NotifyLoginChanged(_isLogin);
                NotifyPropertyChanged("AccountName");
                NotifyPropertyChanged("AdminVisiable");
                NotifyPropertyChanged("NotifyVisiable");
            }
        }

        /// <summary>
        /// A password made only of spaces counts as none, so Init then logs the user in
        /// automatically. VerifyPassword compares the untrimmed text.
        /// </summary>
        public bool NeedPassword => TagAccessConfig.AppSettingsConfig.Password.Trim().Length > 0;
        /// <summary>
        /// AccountVisiable is derived from the config rather than from a field. Callers therefore
        /// raise it after anything that can change the stored password: Import, reset, and
        /// UpdataConfig for ConfigID.Password.
        /// </summary>
        public void NotifyPasswordChanged()
        {
            NotifyPropertyChanged("AccountVisiable");
        }

        /// <summary>
        /// This property and the home-device properties below write straight through to the
        /// application's user settings and save on every set, so they survive restarts. The
        /// HomeDevice* group together describes the remembered home reader.
        /// </summary>
        public string AppSelectedProfileSetting
        {
            get
            {
                return TagAccess.Properties.Settings.Default.SelectedProfile;
            }
            set
            {
                TagAccess.Properties.Settings.Default.SelectedProfile = value;
                TagAccess.Properties.Settings.Default.Save();
            }
        }
        public string HomeDeviceSerialNumber
        {
            get
            {
                return TagAccess.Properties.Settings.Default.HomeDeviceSerialNumber;
            }
            set
            {
                TagAccess.Properties.Settings.Default.HomeDeviceSerialNumber = value;
                TagAccess.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// A 12-character value is reformatted by ConvertMACFormat before saving. Any other length,
        /// including the empty string that OnDisconnect writes, is stored as given.
        /// </summary>
        public string HomeDeviceMAC
        {
            get
            {
                return TagAccess.Properties.Settings.Default.HomeDeviceMAC;
            }
            set
            {
                string valueAfter = value;
                if (valueAfter.Length == 12)
                {
                    valueAfter = Utilities.General.ConvertMACFormat(value);
                }
                TagAccess.Properties.Settings.Default.HomeDeviceMAC = valueAfter;
                TagAccess.Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Parsed from the stored name with Enum.Parse, which throws if the setting holds text that
        /// is not a member name. The setter writes ToString, so values round-trip.
        /// </summary>
        public ConnectType HomeDeviceConnectType
        {
            get
            {
                return (ConnectType)Enum.Parse<ConnectType>(TagAccess.Properties.Settings.Default.HomeDeviceConnectType);
            }
            set
            {
                TagAccess.Properties.Settings.Default.HomeDeviceConnectType = value.ToString();
                TagAccess.Properties.Settings.Default.Save();
            }
        }
        public string HomeDeviceAddress
        {
            get
            {
                return TagAccess.Properties.Settings.Default.HomeDeviceAddress;
            }
            set
            {
                TagAccess.Properties.Settings.Default.HomeDeviceAddress = value;
                TagAccess.Properties.Settings.Default.Save();
            }
        }
        public DeviceType HomeDeviceModel
        {
            get
            {
                return (DeviceType)Enum.Parse<DeviceType>(TagAccess.Properties.Settings.Default.HomeDeviceModel);
            }
            set
            {
                TagAccess.Properties.Settings.Default.HomeDeviceModel = value.ToString();
                TagAccess.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Same string round trip as the enum properties above. OnSwitchLogger sets it and
        /// SwitchLogLevel applies it.
        /// </summary>
        public LogLevel AppLogLevel
        {
            get
            {
                return (LogLevel)Enum.Parse<LogLevel>(TagAccess.Properties.Settings.Default.LogLevel);
            }
            set
            {
                TagAccess.Properties.Settings.Default.LogLevel = value.ToString();
                TagAccess.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Replaced as a whole by Init, Import and OnResetSetting. Everything else edits it in
        /// place through UpdataConfig and the data-editing methods, which then save it.
        /// </summary>
        public TagAccessConfig TagAccessConfig { get; private set; }
        public ObservableCollection<Device> ModelsList { get; set; }
        /// <summary>
        /// Switched between _homeViewModel and _configurationViewModel. Import, reset and the
        /// notification toggles compare it with _homeViewModel to decide whether the configuration
        /// page needs refreshing, and the detection loop uses it to decide whether to scan.
        /// </summary>
        public BaseViewModel SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                _selectedViewModel = value;
                NotifyPropertyChanged("SelectedViewModel");
            }
        }
        #endregion
        /// <summary>
        /// Seconds a detection pass must have been finished before the loop starts the next pass
        /// for the same transport.
        /// </summary>
        private readonly int _detectDeviceInterval = 3;
        private DataOutputOptionsConfig _dataOutputOptionsConfig = new DataOutputOptionsConfig();
        /// <summary>
        /// True for data-wedge output (keyboard, TCP, HTTP); false for native mode, where reads go
        /// to the configuration page's lists. SetTagReadMode sets it.
        /// </summary>
        private bool _isDataWedge = true;
        /// <summary>
        /// Name of the RFID profile SetupProfile last wrote to the reader; clearing it forces the
        /// next write.
        /// </summary>
        private string _profileName = string.Empty;
        /// <summary>
        /// Keyboard output handed from OnTagRead to DataOutputThread under a lock on the queue
        /// itself. OnTagRead only enqueues into an empty queue, so at most one string waits.
        /// InventoryThread clears the queue when it stops an inventory.
        /// </summary>
        private Queue<string> _outputQueue = new Queue<string>();
        private List<string> _baudRates = new List<string> { "115200", "460800", "921600" };
        /// <summary>
        /// Last task started by ExecuteTask; each new task waits on it first.
        /// </summary>
        private Task taskSetReader = null;
        /// <summary>
        /// Non-null only while the serial home-device probe started by the constructor runs. The
        /// detection loop skips scanning until OnDetectHomeDeviceResult clears it.
        /// </summary>
        private DetectHomeDevice _detectHomeDevice = null;
        private DetectDevice _detectDevice = null;
        /// <summary>
        /// Reads settings from the connected reader; its SyncFinishedEvent is handled by
        /// OnSyncFinished.
        /// </summary>
        private ReaderSetting _readerSetting = null;
        /// <summary>
        /// Set by SetHomeDevice when the old reader is still connected. The Disconnected branch of
        /// OnConnectStateChangedEvent clears it and connects the new home device once the old
        /// reader is released.
        /// </summary>
        private bool _switchHomeDevice = false;
        /// <summary>
        /// Guard so that a call to AutoConnectHomeReader arriving while another is in progress
        /// returns early instead of creating a second reader.
        /// </summary>
        private bool connectingHomeReader = false;
        /// <summary>
        /// True from Connected until the next state change. A Disconnected event triggers a
        /// disconnect notification only when a connection was actually made.
        /// </summary>
        private bool connectedFlag = false;
        /// <summary>
        /// Filled by OnDetectDevice during a pass and flushed into the home page list when the
        /// matching pass-finished event fires.
        /// </summary>
        private List<Device> _detectedSerialDevices = new List<Device>();
        private List<Device> _detectedBluetoothDevices = new List<Device>();

        /// <summary>
        /// Model the configuration page was last opened for; set by SetHomeDevice and
        /// SetModelConfig.
        /// </summary>
        public DeviceType OfflineSettingDevice = DeviceType.None;
        /// <summary>
        /// Init must run first, because it creates _detectDevice, _threadCancelToken, the config
        /// and _homeViewModel, which the rest of the constructor uses. With a saved home device,
        /// the configuration page opens on a Device rebuilt from user settings and a connect starts
        /// in the background; otherwise the home page is shown.
        /// </summary>
        public MainViewModel(INotificationService notificationService)
        {
            _notificationService = notificationService;
            Init();

            if (HasHomeDevice) {
                Logger.Info(string.Format("Get home device, Model: {0}, SN: {1}, MAC: {2}, ConnectType: {3}", HomeDeviceModel, HomeDeviceSerialNumber, HomeDeviceMAC, HomeDeviceConnectType));
                _homeDevice = new Device(HomeDeviceModel)
                {
                    ConnectType = HomeDeviceConnectType,
                    SerialNumber = HomeDeviceSerialNumber,
                    BTMACAddress = HomeDeviceMAC,
                    Port = HomeDeviceAddress,
                    LastConnectedTime = _lastConnect.GetTimeViaSerialNumber(HomeDeviceSerialNumber),
                    HomeDevice = true
                };

                // The last-connect record is tried by serial number first, and by MAC when that
                // lookup yields the translated "Unknown".
                if (_homeDevice.LastConnectedTime.Equals(General.Translate("Unknown")))
                {
                   _homeDevice.LastConnectedTime = _lastConnect.GetTimeViaBTMACAddress(HomeDeviceMAC);
                }

                // Loads the selected profile's settings from the config into the device before the
                // configuration page is built on it.
                _homeDevice.SyncTagAccessConfig(TagAccessConfig, AppSelectedProfileSetting);

                _configurationViewModel = new ConfigurationViewModel(this, _homeDevice, IsLogin);
                SelectedViewModel = _configurationViewModel;
                // The battery indicator is shown only for models that General.IsDevice accepts.
                LowBatteryVisiable = General.IsDevice(_homeDevice.Model) ? Visibility.Visible : Visibility.Collapsed;

                // A Bluetooth home device connects straight away on a pool thread. A serial one is
                // first probed by DetectHomeDevice, and only if its port is currently present; the
                // probe's result handler starts the connect. A serial device whose port is absent
                // is left to the detection loop.
                if (_homeDevice.ConnectType == ConnectType.Bluetooth)
                {
                    Task.Run(() =>
                    {
                        AutoConnectHomeReader();
                    });
                }
                else if (_homeDevice.ConnectType == ConnectType.Serial && SerialPortStream.GetPortNames().Contains(_homeDevice.Port))
                {
                    _detectHomeDevice = new DetectHomeDevice(_homeDevice);
                    _detectHomeDevice.DetectHomeDeviceResult += OnDetectHomeDeviceResult;
                    Task.Run(() =>
                    {
                        _detectHomeDevice.StartDetect(_baudRate);
                    });
                }
            }
            else
            {
                SelectedViewModel = _homeViewModel;
            }

            // Starts a first serial scan at once instead of waiting for the detection loop's first
            // pass.
            Task.Run(() =>
            {
                _detectDevice.StartDetectSerialDevice(_baudRate);
            });

            
            // These loops run on pool threads for the app's lifetime and watch the shared token
            // until Release cancels it.
            Task.Run(() =>
            {
                DetectDeviceThread(_threadCancelToken.Token);

            });

            Task.Run(() =>
            {
                InventoryThread(_threadCancelToken.Token);
            });

            Task.Run(() =>
            {
                HttpPostThread(_threadCancelToken.Token);
            });

            // Keyboard output runs on a dedicated thread set to a single-threaded apartment;
            // thread-pool threads cannot be given that state.
            Thread thread = new Thread(() => {
                DataOutputThread(_threadCancelToken.Token);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Published through General so other code can reach this instance.
            Utilities.General.MainViewModel = this;
        }

        /// <summary>
        /// Order matters. Logging is set up first so later steps can log, the config is loaded
        /// before _baudRate is parsed from it, and _threadCancelToken and _homeViewModel exist
        /// before the constructor starts the loops and picks a page. The start-up notification
        /// reflects only whether a home device is saved, not whether it is reachable.
        /// </summary>
        public void Init()
        {
            // Logging
            UHFReader.LogEvent += OnLogEvent;
            Logger.CreateLogger();
            SwitchLogLevel(AppLogLevel);
            Logger.Info("----TagAccess for Windows " + AppVersion + " Start----");

            // Sync results come back through OnSyncFinished.
            _readerSetting = new ReaderSetting();
            _readerSetting.SyncFinishedEvent += OnSyncFinished;

            // Scan results arrive per device through OnDetectDevice, and per pass through the two
            // Finished handlers.
            _detectDevice = new DetectDevice();
            _detectDevice.DetectDeviceEvent += OnDetectDevice;
            _detectDevice.SerialDeviceDetectFinished += OnSerialDeviceDetectFinished;
            _detectDevice.BluetoothDeviceDetectFinished += OnBluetoothDeviceDetectFinished;

            // These static system events drive the lock and sleep flags that pause scanning;
            // Release removes both handlers again.
            Microsoft.Win32.SystemEvents.SessionSwitch += new Microsoft.Win32.SessionSwitchEventHandler(SystemSessionSwitch);
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(SystemPowerModeChanged);

            TagAccessConfig = ConfigUtil.InitConfig();
            // With auto-apply on, the chosen file is applied at start the way Import applies one.
            // The switch and its path are kept, so the next start applies the file again.
            var appSettings = TagAccessConfig.AppSettingsConfig;
            if (appSettings.AutoApplyConfiguration && ConfigUtil.AssertConfig(appSettings.AutoApplyConfigurationPath))
            {
                Logger.Info("Auto apply configuration " + appSettings.AutoApplyConfigurationPath);
                TagAccessConfig = ConfigUtil.LoadConfig(appSettings.AutoApplyConfigurationPath);
                TagAccessConfig.AppSettingsConfig.AutoApplyConfiguration = true;
                TagAccessConfig.AppSettingsConfig.AutoApplyConfigurationPath = appSettings.AutoApplyConfigurationPath;
                ConfigUtil.SaveConfig(TagAccessConfig);
                // Matches Import: a newly applied file starts on the "Default" profile.
                AppSelectedProfileSetting = "Default";
            }
            // int.Parse throws if the stored baud rate is not a number, which stops construction.
            _baudRate = int.Parse(TagAccessConfig.AppSettingsConfig.BaudRate);
            _lastConnect = ConfigUtil.LoadLastConnectConfig();
            _threadCancelToken = new CancellationTokenSource();
            ModelsList = General.GenerateModelList();
            _homeViewModel = new HomeViewModel(this);
            // Without a stored password the app starts logged in; with one, it starts in user mode
            // until Account succeeds.
            IsLogin = !NeedPassword;
            _doHttpPost = false;

            _notificationService.Notify(HasHomeDevice ? NotificationType.Reconnect : NotificationType.Disconnect);
        }

        /// <summary>
        /// Runs when ReaderSetting has finished reading a connected reader. It copies the result
        /// into _homeDevice, refreshes the configuration page, then sets _canPressKey so
        /// InventoryThread starts acting on triggers. Any exception is swallowed, and _canPressKey
        /// then stays false until a later sync succeeds. The event args are disposed on both paths.
        /// </summary>
        private void OnSyncFinished(object sender, ReaderSettingEventArgs e)
        {
            Logger.Trace(TAG + " Sync finished");

            try
            {
                _homeDevice.SyncReaderSetting(e.ToReaderSetting(), HomeReader.BaseUHF);
                _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), _homeDevice.Model.ToString()), _readerSetting);

                if (_configurationViewModel != null)
                {
                    _configurationViewModel.UpdateDevice(_homeDevice);
                    _configurationViewModel.UpdateDeviceConfig(_homeDevice);
                }
                _canPressKey = true;
            }
            catch { }

            e.Dispose();
        }
        /// <summary>
        /// SessionLock sets the flag and SessionUnlock clears it; other reasons leave it unchanged.
        /// </summary>
        private static void SystemSessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {
            // https://stackoverflow.com/questions/604410
            if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLock)
            {
                Logger.Debug("Screen is locked");
                _screenLocked = true;
            }
            else if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionUnlock)
            {
                Logger.Debug("Screen is unlocked");
                _screenLocked = false;
            }
        }
        /// <summary>
        /// Suspend sets the flag and Resume clears it; other modes, such as a status change, leave
        /// it unchanged.
        /// </summary>
        private static void SystemPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // https://stackoverflow.com/questions/5780718
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Resume:
                    Logger.Debug("System resumed from sleep");
                    _enterSleepMode = false;
                    break;
                case Microsoft.Win32.PowerModes.Suspend:
                    Logger.Debug("System entering sleep");
                    _enterSleepMode = true;
                    break;
            }
        }

        #region DETECT_DEVICE

        /// <summary>
        /// Polls every 500 ms. Nothing is scanned while the screen is locked, the system is
        /// entering sleep, or the serial home-device probe runs. A scan is wanted when the home
        /// page is shown, or when the configuration page shows a saved home device with no reader
        /// yet. Each transport restarts only when idle and more than three seconds after its last
        /// pass ended: a pass ending at 0 s restarts on the first check after 3 s. Bluetooth also
        /// needs adapter support.
        /// </summary>
        private void DetectDeviceThread(CancellationToken token)
        {
            Logger.Info("+++ DetectDeviceThread");

            // Reset here and set after the loop ends; Release waits for it.
            _canDisposeDetect = false;

            while (!token.IsCancellationRequested)
            {
                if (_screenLocked || _enterSleepMode)
                {
                    Thread.Sleep(500);
                    continue;
                }

                if (_detectHomeDevice == null)
                {
                    if (SelectedViewModel == _homeViewModel || (SelectedViewModel == _configurationViewModel && HasHomeDevice && HomeReader == null))
                    {
                        if (!_detectDevice.IsDetectingSerialDevice)
                        {
                            if ((DateTime.Now.Subtract(_detectDevice.DetectFinishedTime).TotalSeconds) > _detectDeviceInterval)
                            {
                                Logger.Trace("*** Trigger _detectDevice to start detect serial device");
                                _detectDevice.StartDetectSerialDevice(_baudRate);
                            }
                        }

                        if (!_detectDevice.IsDetectingBluetoothDevice)
                        {
                            if ((DateTime.Now.Subtract(_detectDevice.DetectBluetoothDeviceFinishedTime).TotalSeconds) > _detectDeviceInterval && _detectDevice.IsSupportBluetooth)
                            {
                                Logger.Trace("*** Trigger _detectDevice to start detect bluetooth device");
                                _detectDevice.StartDetectBluetoothDevice();

                            }
                        }
                    }
                }

                Thread.Sleep(500);
            }

            _canDisposeDetect = true;

            Logger.Info("--- DetectDeviceThread");
        }

        /// <summary>
        /// Turns one detection result into a Device and buffers it by transport until the pass
        /// finishes; results with any other connect type are not buffered. The device is marked as
        /// the home device when its MAC matches the saved MAC (if both are present), or otherwise
        /// when its serial number matches the saved one.
        /// </summary>
        private void OnDetectDevice(object sender, DetectDeviceEventArgs e)
        {
            Logger.Info(string.Format("Detect Device: {0}", e));

            Device device = new Device(e.DeviceType);
            device.ConnectType = e.ConnectType;
            device.Name = e.Name;
            device.Port = e.Port;
            device.SerialNumber = e.SerialNumber;
            device.BTMACAddress = General.ConvertMACFormat(e.BTMACAddress);
            device.HomeDevice = false;

            // Last-connect time by serial number, with the MAC as fallback.
            device.LastConnectedTime = _lastConnect.GetTimeViaSerialNumber(e.SerialNumber);
            if (device.LastConnectedTime.Equals(General.Translate("Unknown")))
            {
                device.LastConnectedTime = _lastConnect.GetTimeViaBTMACAddress(device.BTMACAddress);
            }

            // The MAC test decides whenever both MACs are present, even if the serial numbers
            // differ. The serial test is used only when a MAC is missing on one side. For example,
            // a device with no MAC and a serial number equal to the saved one becomes the home
            // device.
            if (HasHomeDevice)
            {
                if (device.BTMACAddress.Length > 0 && HomeDeviceMAC.Length > 0)
                {
                    device.HomeDevice = device.BTMACAddress == HomeDeviceMAC;
                }
                else if (device.SerialNumber.Length > 0 && HomeDeviceSerialNumber.Length > 0)
                {
                    device.HomeDevice = device.SerialNumber == HomeDeviceSerialNumber;
                }
            }

            Logger.Trace(string.Format("Get device: SN: {0}, BT: {1}, IsHomeDevice: {2}", device.SerialNumber, device.BTMACAddress, device.HomeDevice));
            try
            {
                switch (device.ConnectType)
                {
                    case ConnectType.Bluetooth:
                        _detectedBluetoothDevices.Add(device);
                        break;
                    case ConnectType.Serial:
                        _detectedSerialDevices.Add(device);
                        break;
                }

                // A detected home device refreshes name, port and connect type on _homeDevice, so
                // the next connect uses the port it was found on.
                if (_homeDevice != null && device.HomeDevice)
                {
                    _homeDevice.Name = e.Name;
                    _homeDevice.Port = e.Port;
                    _homeDevice.ConnectType = e.ConnectType;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(string.Format("Detect device exception: {0}", exception));
            }
        }

        /// <summary>
        /// Runs after each serial pass. The serial part of the home page list is cleared, with the
        /// connected reader's address and last-connect time passed in when one is connected. The
        /// list is refilled from the buffer and the buffer emptied. If the pass did not find the
        /// home device but a reader is connected, _homeDevice is added so the connected reader
        /// stays listed. When the home device was found and no reader exists, a connect starts off
        /// the event thread.
        /// </summary>
        private void OnSerialDeviceDetectFinished(object sender, EventArgs e)
        {
            Logger.Info("Detect Serial Device Finished");

            // Serial lookup order: serial number first, MAC second.
            if (HomeReader != null && HomeReader.IsConnected)
            {
                string LastConnectedTime = _lastConnect.GetTimeViaSerialNumber(HomeReader.SerialNumber);
                if (LastConnectedTime == General.Translate("Unknown"))
                {
                    LastConnectedTime = _lastConnect.GetTimeViaBTMACAddress(HomeReader.MacAddress);
                }
                _homeViewModel.ClearAvailiableDevice(ConnectType.Serial, HomeReader.Address, LastConnectedTime);
            }
            else
            {
                _homeViewModel.ClearAvailiableDevice(ConnectType.Serial, null, null);
            }

            foreach (Device device in _detectedSerialDevices)
            {
                _homeViewModel.AddAvailiableDevice(device);
            }
            _detectedSerialDevices.Clear();

            if (!_homeViewModel.FindHomeDevice)
            {
                if (HomeReader != null && HomeReader.IsConnected)
                {
                    _homeViewModel.AddAvailiableDevice(_homeDevice);
                }
            }

            Task.Run(() =>
            {
                if (_homeViewModel.FindHomeDevice && HomeReader == null)
                {
                    AutoConnectHomeReader();
                }
            });
        }
        /// <summary>
        /// Same steps as the serial handler, for the Bluetooth list. Here the connected reader is
        /// identified by MAC, and its last-connect time is looked up by MAC first.
        /// </summary>
        private void OnBluetoothDeviceDetectFinished(object sender, EventArgs e)
        {
            Logger.Info("Detect Bluetooth Device Finished");

            if (HomeReader != null && HomeReader.IsConnected)
            {
                string LastConnectedTime = _lastConnect.GetTimeViaBTMACAddress(HomeReader.MacAddress);
                if (LastConnectedTime == General.Translate("Unknown"))
                {
                    LastConnectedTime = _lastConnect.GetTimeViaSerialNumber(HomeReader.SerialNumber);
                }
                _homeViewModel.ClearAvailiableDevice(ConnectType.Bluetooth, HomeReader.MacAddress, LastConnectedTime);
            }
            else
            {
                _homeViewModel.ClearAvailiableDevice(ConnectType.Bluetooth, null, null);
            }

            _detectedBluetoothDevices.ForEach(_homeViewModel.AddAvailiableDevice);
            _detectedBluetoothDevices.Clear();

            if (!_homeViewModel.FindHomeDevice)
            {
                if (HomeReader != null && HomeReader.IsConnected)
                {
                    _homeViewModel.AddAvailiableDevice(_homeDevice);
                }
            }

            Task.Run(() =>
            {
                if (_homeViewModel.FindHomeDevice && HomeReader == null)
                {
                    AutoConnectHomeReader();
                }
            });
        }
        /// <summary>
        /// One-shot: the handler detaches itself and clears _detectHomeDevice, which also lets the
        /// detection loop resume. A failed probe connects nothing, and the device can still be
        /// found by a later scan.
        /// </summary>
        private void OnDetectHomeDeviceResult(object sender, bool result)
        {
            _detectHomeDevice.DetectHomeDeviceResult -= OnDetectHomeDeviceResult;
            _detectHomeDevice = null;

            if (result)
            {
                Task.Run(() =>
                {
                    if (HomeReader == null)
                    {
                        AutoConnectHomeReader();
                    }
                });
            }
        }
        /// <summary>
        /// Connects the saved home device once. It builds a Bluetooth or serial transport from
        /// _homeDevice, creates the reader, attaches the reader handlers, then calls Connect.
        /// Success or failure is handled in OnConnectStateChangedEvent, which does the rest of the
        /// setup. Exceptions are logged, and the finally block clears connectingHomeReader on every
        /// exit from the try.
        /// </summary>
        private void AutoConnectHomeReader()
        {
            if (connectingHomeReader)
            {
                Logger.Info("Already connecting home reader");
                return;
            }

            connectingHomeReader = true;

            // Checked after the guard is set, so the guard has to be cleared again by hand on this
            // path.
            if (_homeDevice == null)
            {
                Logger.Info("home device is null, skip auto connect");
                connectingHomeReader = false;
                return;
            }

            Logger.Info(" +++ Auto connect");

            try
            {
                BaseTransport transport = null;

                // Any connect type other than Bluetooth or Serial leaves transport null and ends
                // the attempt.
                switch (_homeDevice.ConnectType)
                {
                    case ConnectType.Bluetooth:
                        transport = new TransportBluetooth(_homeDevice.Model, _homeDevice.BTMACAddress);
                        break;
                    case ConnectType.Serial:
                        transport = new TransportSerial(_homeDevice.Model, _homeDevice.Port, _baudRate);
                        break;
                }

                if (transport == null)
                {
                    Logger.Error("Could not define transport");
                    connectingHomeReader = false;
                    return;
                }

                // Handlers are attached before Connect so a state change raised while connecting
                // reaches OnConnectStateChangedEvent. ReleaseHomeReader detaches the same six.
                HomeReader = new UHFReader(transport);
                HomeReader.TemperatureEvent += OnTemperatureEvent;
                HomeReader.BatteryStateEvent += OnBatteryStateEvent;
                HomeReader.ConnectStateChangedEvent += OnConnectStateChangedEvent;
                HomeReader.ActionStateChangedEvent += OnActionChangeEvent;
                HomeReader.KeyStateEvent += OnKeyEvent;
                HomeReader.NotifyEvent += OnNotifyEvent;
                HomeReader.Connect();

            }
            catch (Exception e)
            {
                Logger.Error(string.Format("AutoConnectHomeReader Exception: {0}", e));
            }
            finally
            {
                Logger.Info(" --- Auto connect");
                connectingHomeReader = false;
            }
        }
        #endregion

        /// <summary>
        /// Any running scanned-data capture on the configuration page is reset before the home page
        /// is shown.
        /// </summary>
        public void ShowHome()
        {
            _configurationViewModel?.ResetScannedDataCommand();
            Logger.Trace("Show Home");
            SelectedViewModel = _homeViewModel;
        }

        /// <summary>
        /// Only a file that passes ConfigUtil.AssertConfig replaces the current config. It is then
        /// saved as the app's own config and the selected profile resets to "Default". The
        /// configuration page is refreshed only while it is showing. A rejected file leaves
        /// everything unchanged, and a dialog shows its path.
        /// </summary>
        internal void Import()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "Config file (*.conf)|*.conf";

            if (openFileDialog.ShowDialog() == true)
            {
                _configurationViewModel?.ResetScannedDataCommand();
                if (ConfigUtil.AssertConfig(openFileDialog.FileName))
                {
                    TagAccessConfig = ConfigUtil.LoadConfig(openFileDialog.FileName);
                    ConfigUtil.SaveConfig(TagAccessConfig);
                    AppSelectedProfileSetting = "Default";

                    if (SelectedViewModel != _homeViewModel && _configurationViewModel != null)
                    {
                        _configurationViewModel.SyncDevice(TagAccessConfig);
                        _configurationViewModel.UpdateProfileList();
                        _configurationViewModel.UpdateCustomDefault();
                        _configurationViewModel.UpdateDataWedge();
                        _configurationViewModel.UpdateTagOperations();
                        _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
                        _configurationViewModel.ShowDeviceConfig(IsExtended);
                    }

                    NotifyPasswordChanged();
                } else
                {
                    IDialogService dialog = new DialogService();
                    var res = new MessageDialogViewModel()
                    {
                        Description = General.Translate("LoadConfigFail") + " - [" + openFileDialog.FileName + "]"
                    };

                    dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => {

                    });
                }
            }
        }

        /// <summary>
        /// Writes the in-memory config to the chosen path as it is. The filter also offers all
        /// files, so no extension is enforced.
        /// </summary>
        internal void Export()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Config file (*.conf)|*.conf|All files (*.*)|*.*";

            if (saveFileDialog.ShowDialog() == true)
            {
                ConfigUtil.SaveConfig(TagAccessConfig, saveFileDialog.FileName);
            }
        }
        /// <summary>
        /// Asks for confirmation; the dialog's result text goes through bool.Parse, so it must be
        /// "True" or "False". On confirm, a new default TagAccessConfig replaces the current one
        /// and is saved, the profile resets to "Default", and a connected RM300P home reader has
        /// its carrier wave switched off. The finally block refreshes the page even when that
        /// reader call throws; the exception still propagates afterwards.
        /// </summary>
        private void OnResetSetting()
        {
            string title = General.Translate("ResetSettingTip".ToString());
            var args = General.Translate("ConfirmResetSetting".ToString());
            IDialogService dialog = new DialogService();
            bool dialogReslut = false;
            var res = new MessageDialogViewModel()
            {
                Description = args,
                ShowCancel = true,
            };

            dialog.ShowDialog(title, res, (string result) => {
                dialogReslut = bool.Parse(result);
                if (dialogReslut)
                {
                    _configurationViewModel?.ResetScannedDataCommand();
                    TagAccessConfig = new TagAccessConfig();
                    ConfigUtil.SaveConfig(TagAccessConfig);
                    AppSelectedProfileSetting = "Default";

                    try
                    {
                        if (_homeDevice?.ConnectState == ConnectState.Connected && HomeReader.DeviceType == DeviceType.RM300P)
                        {
                            HomeReader.CWOff();
                        }
                    }
                    finally
                    {
                        if (SelectedViewModel != _homeViewModel && _configurationViewModel != null)
                        {
                            _configurationViewModel.SyncDevice(TagAccessConfig);
                            _configurationViewModel.UpdateProfileList();
                            _configurationViewModel.UpdateCustomDefault();
                            _configurationViewModel.UpdateDataWedge();
                            _configurationViewModel.UpdateTagOperations();
                            _configurationViewModel.UpdateDiagnostic();
                            _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
                            _configurationViewModel.ShowDeviceConfig(IsExtended);
                        }
                        NotifyPasswordChanged();
                    }
                }
            });
        }
        /// <summary>
        /// Offers the three baud rates with the current one preselected. Only a confirmed change to
        /// a different rate is applied. The new rate is saved through UpdataConfig, and the current
        /// reader is dropped on the UI thread: by Disconnect when connected, so the disconnect
        /// handler releases it, or directly otherwise. Later serial transports and scans read the
        /// updated _baudRate. Parse and save errors are swallowed.
        /// </summary>
        private void OnBaudRateSetting()
        {
            IDialogService dialog = new DialogService();
            var vm = new ComboBoxDialogViewModel()
            {
                Description = General.Translate("BaudRateSettingTip"),
                Name = General.Translate(ConfigID.UartBaudRate.ToString()),
            };

            foreach (string entry in _baudRates)
            {
                vm.Items.Add(new ItemCollection(entry, entry));
            }

            vm.SyncValue(_baudRate.ToString());

            dialog.ShowDialog(General.Translate("BaudRateSettingTip"), vm, (string result) =>
            {
                bool b_ChangeValue = bool.Parse(result);
                if (b_ChangeValue && vm.SelectedItem.Value != _baudRate.ToString())
                {
                    try
                    {
                        _baudRate = int.Parse(vm.SelectedItem.Value);
                        UpdataConfig(TagAccessConfigType.AppSettings, DeviceType.None, ConfigID.BaudRateConfiguration, vm.SelectedItem.Value);

                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            if (HomeReader != null)
                            {
                                if (HomeReader.ConnectState == ConnectState.Connected)
                                {
                                    HomeReader.Disconnect();
                                }
                                else
                                {
                                    ReleaseHomeReader();
                                }
                            }
                        }));
                    }
                    catch { }
                }
            }); 
        }
        /// <summary>
        /// Toggles between admin and user mode. Switching to user mode is refused while the
        /// configuration page shows a device that is not the home device. Switching to admin mode
        /// opens a password dialog whose CanCloseCallback is VerifyPassword; IsLogin is set only
        /// when the dialog reports true.
        /// </summary>
        internal void Account()
        {
            if (IsLogin)
            {
                if (_configurationViewModel == this.SelectedViewModel
                    && _configurationViewModel.IsHomeDevice == false)
                {
                    var args = General.Translate("CouldNotToUserMode") ?? "";
                    IDialogService dialog = new DialogService();
                    var res = new MessageDialogViewModel()
                    {
                        Description = args
                    };

                    dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => { });
                    return;
                }
                IsLogin = false;
            }
            else
            {
                IDialogService dialog = new DialogService();
                var vm = new TextBoxDialogViewModel()
                {
                    Name = General.Translate("Password"),
                    CanCloseCallback = VerifyPassword
                };

                dialog.ShowDialog(General.Translate("Password"), vm, (string result) => {
                    bool b_ReturnValue = bool.Parse(result);
                    if (b_ReturnValue)
                    {
                        IsLogin = true;
                    }
                });
            }
        }

        /// <summary>
        /// Compares the entered text with the stored password exactly, case and spaces included; a
        /// parameter that is not a string becomes null and does not match. On a mismatch it shows a
        /// dialog and returns false.
        /// </summary>
        private bool VerifyPassword(object parameter)
        {
            if(TagAccessConfig.AppSettingsConfig.Password != (parameter as string))
            {
                IDialogService dialog = new DialogService();
                var res = new MessageDialogViewModel()
                {
                    Description = General.Translate("PasswordInvalid") ?? ""
                };

                dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => { });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Flips the stored Notification flag by writing the negation's ToString, and refreshes the
        /// configuration page when it is showing. The three toggles below do the same with "On" and
        /// "Off" text.
        /// </summary>
        private void OnNotification()
        {           
            UpdataConfig((TagAccessConfigType)TagAccessConfigType.AppSettings, DeviceType.None, ConfigID.Notification, (!IsNotification).ToString());
            if (SelectedViewModel != _homeViewModel)
            {
                _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
            }
            NotifyPropertyChanged("NotificationImage");
        }

        private void OnNotifyConnect()
        {
            UpdataConfig(TagAccessConfigType.AppSettings, DeviceType.None, ConfigID.NotifyConnected, IsNotifyConnect ? "Off" : "On");
            if (SelectedViewModel != _homeViewModel)
            {
                _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
            }
            NotifyPropertyChanged("NotifyConnectImage");
        }

        private void OnNotifyDisconnect()
        {
            UpdataConfig(TagAccessConfigType.AppSettings, DeviceType.None, ConfigID.NotifyDisconnected, IsNotifyDisconnect ? "Off" : "On");
            if (SelectedViewModel != _homeViewModel)
            {
                _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
            }
            NotifyPropertyChanged("NotifyDisconnectImage");
        }

        private void OnNotifyLowBattery()
        {
            UpdataConfig(TagAccessConfigType.AppSettings, DeviceType.None, ConfigID.NotifyLowBattery, IsNotifyLowBattery ? "Off" : "On");
            if (SelectedViewModel != _homeViewModel)
            {
                _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, DeviceType.None);
            }
            NotifyPropertyChanged("NotifyLowBatteryImage");
        }

        private void OnOpen()
        {
            _notificationService.Notify(NotificationType.Open);
        }

        private void OnNotifyExit()
        {
            Logger.Trace("Notify Exit");
            _notificationService.Notify(NotificationType.Exit);
        }

        /// <summary>
        /// Forwards the reader library's static log event into the app logger as "[tag] message".
        /// Levels outside the six handled here are dropped.
        /// </summary>
        private void OnLogEvent(object sender, LogEventArg e)
        {
            string log = "[" + e.Tag + "] " + e.Log;

            switch (e.Level)
            {
                case LogLevel.Debug:
                    Logger.Debug(log);
                    break;
                case LogLevel.Info:
                    Logger.Info(log);
                    break;
                case LogLevel.Trace:
                    Logger.Trace(log);
                    break;
                case LogLevel.Error:
                    Logger.Error(log);
                    break;
                case LogLevel.Fatal:
                    Logger.Fatal(log);
                    break;
                case LogLevel.Warn:
                    Logger.Warn(log);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Cycles through six levels by value, (n + 1) % 6, so 5 wraps to 0. The AppLogLevel setter
        /// saves the new level; it is then announced and applied.
        /// </summary>
        private void OnSwitchLogger()
        {
            int level = (int)AppLogLevel + 1;
            AppLogLevel = (LogLevel)(level % 6);
            string tip = string.Format("Change log level to {0}", AppLogLevel);
            _notificationService.Notify(NotificationType.Message, tip, 3000);
            SwitchLogLevel(AppLogLevel);
        }

        /// <summary>
        /// Applies a level to the reader library and to the app logger. NLog ordinals 0 to 5 run
        /// from Trace to Fatal. Every ordinal below the chosen value is disabled and the rest
        /// enabled: value 2 disables 0 and 1 and keeps 2 to 5. This relies on the app's LogLevel
        /// values lining up with those ordinals.
        /// </summary>
        private void SwitchLogLevel(LogLevel level)
        {
            UHFReader.LogLevel = level;
            for (int i = 0; i <= 5; i++)
            {
                if ((int)level > i)
                {
                    Logger.DisableLogLevel(NLog.LogLevel.FromOrdinal(i));
                }
                else
                {
                    Logger.EnableLogLevel(NLog.LogLevel.FromOrdinal(i));
                }
            }
        }

        /// <summary>
        /// Handles each tag read from the connected reader. The first read after a connect passes
        /// once even without an inventory; after that, reads are dropped unless _doInventory is
        /// set. Data-wedge mode edits the EPC and sends it to the keyboard queue, a TCP target
        /// and/or the HTTP post list. Native mode hands the raw event to the configuration page.
        /// </summary>
        private void OnTagRead(object sender, TagReadEventArgs e)
        {
            if (_firstTagRead)
            {
                _firstTagRead = false;
            }
            else if (!_doInventory)
            {
                return;
            }

            Logger.Trace("Tag Read: " + e.EPC);
            string outputData = e.EPC;

            if (_isDataWedge) // Mode: DataWedge
            {

                // With read-once on, a read clears _doInventory, so InventoryThread sends a stop
                // on its next pass.
                if (TagAccessConfig.ReadOnce(HomeReader.DeviceType))
                {
                    _doInventory = false;
                }

                // The EPC arrives as hex text; in ASCII mode its bytes are decoded to characters
                // before editing.
                if (TagAccessConfig.Encoding(HomeReader.DeviceType) == OutputEncodingType.ASCII)
                {
                    outputData = General.BytesToString(outputData.ToBytes());
                }

                outputData = ExecuteDataEditing(outputData, DateTime.Now, e.RSSI.ToString());
                // The beep runs on its own thread because Console.Beep blocks for its duration,
                // which would hold up the thread raising this event.
                if (TagAccessConfig.BeepOnRead(HomeReader.DeviceType))
                {
                    Thread thread = new Thread(() => {
                        Console.Beep(4500, 100);
                    });
                    thread.Start();
                }

                // Editing can return null or empty, for example when an advanced rule returns
                // null. Nothing is output then, though the beep has already started.
                if (outputData.IsNullOrEmpty())
                {
                    Logger.Info("Get empty data for output");
                    return;
                }
                // Enqueued only into an empty queue, so a read arriving while another string is
                // still waiting for DataOutputThread is not typed.
                if (TagAccessConfig.KeyboardDataWedge(HomeReader.DeviceType))
                {
                    Logger.Trace("Output data for keyboard: " + outputData);
                    lock (_outputQueue)
                    {
                        if (_outputQueue.Count == 0)
                        {
                            _outputQueue.Enqueue(outputData);
                        }
                    }
                }

                if (TagAccessConfig.NetworkDataWedge(HomeReader.DeviceType))
                {
                    if (TagAccessConfig.StreamToTCP(HomeReader.DeviceType))
                    {
                        var outputInterface = TagAccessConfig.DataWedgeConfig.GetTarget(HomeReader.DeviceType).DataOutputInterface;
                        // The returned task is not awaited; any failure is logged inside.
                        DoStreamToTCPAsync(outputData, outputInterface.IP, outputInterface.Port);
                    }

                    // Collected on a pool thread under the list lock, skipping values already
                    // waiting; HttpPostThread sends the batch.
                    if (TagAccessConfig.HttpPost(HomeReader.DeviceType))
                    {
                        Task.Run(() => {
                            lock (postTagList)
                            {
                                if (!postTagList.Contains(outputData))
                                {
                                    Logger.Trace("Add to http post list " + outputData);
                                    postTagList.Add(outputData);
                                }
                            }
                        });
                    }
                }
            }
            else // Mode: Native application
            {
                // Native mode sends reads to the finding list while find-tag runs and to scanned
                // data otherwise, with an optional beep.
                if (_isFindTagStart)
                {
                    _configurationViewModel.AddFindingTagViewModelEventArgs(e);
                }
                else
                {
                    _configurationViewModel.AddScannedDataTagReadEventArgs(e);
                }

                if (TagAccessConfig.InventoryBeepOnRead(HomeReader.DeviceType))
                {
                    Thread thread = new Thread(() => {
                        Console.Beep(4500, 100);
                    });
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Posts results of tag memory operations to the configuration page. Lock and permalock
        /// results go to every bank whose lock choice was not "NoChanged", and kill results go to
        /// the kill confirmation. Other results are matched by bank: TID, EPC and User reads are
        /// decoded and shown, and each such result posts its code. Reserved-bank results are split
        /// into kill and access passwords.
        /// </summary>
        private void OnAccessResult(object sender, AccessResultEventArgs e)
        {
            if (e.ActionState == ActionState.Lock || e.ActionState == ActionState.PermaLock)
            {
                foreach (KeyValuePair<ConfigID, string> pair in _lockSettings)
                {
                    if (pair.Value != "NoChanged")
                    {
                        _configurationViewModel.UpdateEditingEpcBankItemResultCode(pair.Key, string.Format("[{0}]", e.ResultCode));
                    }
                }
            }
            else if (e.ActionState == ActionState.KillDevice)
            {
                _configurationViewModel.UpdateKillConfirmResultCode(string.Format("[{0}]", e.ResultCode));
            }
            else
            {
                string data;
                bool needToAsciiFormat;
                // Encoding choices for each bank come from the tag-operation options of the
                // connected model.
                TagAccess.Models.TagOperationOptions TagOperationOptions = TagAccessConfig.TagOperationsConfig.GetTagOperationOptions(HomeReader.DeviceType);

                data = e.Data;
                needToAsciiFormat = false;

                Dictionary<BankType, ConfigID> BankConfig = new Dictionary<BankType, ConfigID>
                {
                    { BankType.TID, ConfigID.TagOperationTID },
                    { BankType.EPC, ConfigID.TagOperationEPC },
                    { BankType.User, ConfigID.TagOperationUser }
                };

                // Only the entry whose bank matches takes effect. Actions other than BufferRead
                // still post their result code.
                foreach (KeyValuePair<BankType, ConfigID> pair in BankConfig)
                {
                    if (e.BankType == pair.Key)
                    {
                        switch (e.ActionState)
                        {
                            case ActionState.BufferRead:
                                // Get configuration data
                                switch (e.BankType)
                                {
                                    case BankType.TID:
                                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.TidEncoding) == OutputEncodingType.ASCII)
                                        {
                                            needToAsciiFormat = true;
                                        }
                                        break;
                                    case BankType.EPC:
                                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.EpcEncoding) == OutputEncodingType.ASCII)
                                        {
                                            needToAsciiFormat = true;
                                        }
                                        break;
                                    case BankType.User:
                                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.UserEncoding) == OutputEncodingType.ASCII)
                                        {
                                            needToAsciiFormat = true;
                                        }
                                        break;
                                }
                                // ASCII mode decodes the hex text to characters; empty data is
                                // passed on as it is.
                                if (needToAsciiFormat && !string.IsNullOrEmpty(data))
                                {
                                    data = General.BytesToString(data.ToBytes());
                                }
                                _configurationViewModel.UpdateEditingEpcItemValue(pair.Value, data);
                                break;
                            case ActionState.BufferWrite:
                                break;
                        }
                        
                        _configurationViewModel.UpdateEditingEpcItemResultCode(pair.Value, string.Format("[{0}]", e.ResultCode));
                    }
                }


                // A reserved-bank read covers words 0 to 3 (see TagOperationRead), that is 16 hex
                // characters: characters 0 to 7 are the kill password and 8 onward the access
                // password. Each part is shown only when its read is enabled, and its result code
                // is posted even when the data is empty.
                if (e.BankType == BankType.ReservedBank)
                {
                    string hexstring;
                    switch (e.ActionState)
                    {
                        case ActionState.BufferRead:
                            if (TagOperationOptions.AccessEnabledRead == "On")
                            {
                                if (!string.IsNullOrEmpty(data))
                                {
                                    hexstring = data.Substring(8);
                                    if (Enum.Parse<OutputEncodingType>(TagOperationOptions.AccessEncoding) == OutputEncodingType.ASCII)
                                    {
                                        needToAsciiFormat = true;
                                    }
                                    if (needToAsciiFormat)
                                    {
                                        hexstring = General.BytesToString(hexstring.ToBytes());
                                    }
                                    _configurationViewModel.UpdateEditingEpcItemValue(ConfigID.TagOperationAccess, hexstring);
                                }
                                _configurationViewModel.UpdateEditingEpcItemResultCode(ConfigID.TagOperationAccess, string.Format("[{0}]", e.ResultCode));

                            }

                            if (TagOperationOptions.KillEnabledRead == "On")
                            {
                                if (!string.IsNullOrEmpty(data))
                                {
                                    hexstring = data.Substring(0, 8);
                                    // Recomputed here rather than carried over from the access
                                    // part, so the kill encoding is judged on its own.
                                    needToAsciiFormat = Enum.Parse<OutputEncodingType>(TagOperationOptions.KillEncoding) == OutputEncodingType.ASCII;
                                    if (needToAsciiFormat)
                                    {
                                        hexstring = General.BytesToString(hexstring.ToBytes());
                                    }
                                    _configurationViewModel.UpdateEditingEpcItemValue(ConfigID.TagOperationKill, hexstring);
                                }
                                _configurationViewModel.UpdateEditingEpcItemResultCode(ConfigID.TagOperationKill, string.Format("[{0}]", e.ResultCode));
                            }

                            break;
                        // For a write, the offset stored by TagOperationWrite picks the item: 0
                        // means kill, 2 means access, and any other offset posts nothing.
                        case ActionState.BufferWrite:
                            switch (_reservedBankOffset)
                            {
                                case 0:
                                    _configurationViewModel.UpdateEditingEpcItemResultCode(ConfigID.TagOperationKill, string.Format("[{0}]", e.ResultCode));
                                    break;
                                case 2:
                                    _configurationViewModel.UpdateEditingEpcItemResultCode(ConfigID.TagOperationAccess, string.Format("[{0}]", e.ResultCode));
                                    break;
                            }

                            break;
                    }
                }
            }
        }

        private void OnNotifyEvent(object sender, NotifyEventArgs e)
        {
        }

        /// <summary>
        /// The reader's trigger starts an inventory on key down and stops it on any other key state
        /// by setting _doInventory, which InventoryThread acts on. During find-tag the key is
        /// ignored, so the page controls the search.
        /// </summary>
        private void OnKeyEvent(object sender, KeyEventArgs e)
        {
            Logger.Info(string.Format("Key Event: {0}", e.KeyState));
            if (!_isFindTagStart)
            {
                _doInventory = (e.KeyState == KeyState.Down);
            }
        }
        private void OnActionChangeEvent(object sender, ActionStateEventArgs e)
        {
        }

        /// <summary>
        /// Hooked only for RM300P. While an inventory runs, an error tied to an antenna (ID above
        /// 0) opens a dialog on the UI thread naming that antenna. The inventory stops only when
        /// the dialog's callback runs.
        /// </summary>
        private void OnInventoryDoneEvent(object sender, InventoryDoneEventArgs e)
        {
            if (_doInventory)
            {
                if (e.OperationErrorCode != 0)
                {
                    if (e.OperationErrorAntennaID > 0)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() => {
                            IDialogService dialog = new DialogService();
                            var res = new MessageDialogViewModel()
                            {
                                Description = string.Format("{0} {1} {2}", General.Translate("Antenna"), e.OperationErrorAntennaID, General.Translate("AntennaAbnormality")),
                            };

                            dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => {
                                _doInventory = false;
                            });
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Finishes or tears down a connection. On Connected it records the connection, resets
        /// profile state, hooks tag and access events, and queues setting work through ExecuteTask
        /// in this order: optional custom defaults, the HTTP authorization header, then an
        /// operating-mode switch or a settings sync. The sync ends in OnSyncFinished, which enables
        /// triggers. On any other state the connect flags are cleared. On Disconnected the reader
        /// is released and, if SetHomeDevice asked for it, the new home device is connected.
        /// </summary>
        private void OnConnectStateChangedEvent(object sender, ConnectStateEventArgs e)
        {
            Logger.Info(string.Format("Connect state changed event: Reader[{0}] State[{1}]", e.Reader.DeviceName, e.ConnectState));

            if (e.ConnectState == ConnectState.Connected)
            {
                connectedFlag = true;
                // The connect time is recorded for both the serial number and the MAC.
                _lastConnect.Add(HomeReader.SerialNumber, HomeReader.MacAddress);
                _dataOutputOptionsConfig.SetHomeReader(HomeReader);
                // Clearing the cached profile name forces the profile to be written to this
                // reader, even if its name matches the last one written.
                _profileName = string.Empty;
                SetPageProfileSettings();
                _firstTagRead = true;
                // Tag and access events live on BaseUHF and are hooked here, not when the reader
                // is created; ReleaseHomeReader removes them.
                HomeReader.BaseUHF.TagReadEvent += OnTagRead;
                HomeReader.BaseUHF.AccessResultEvent += OnAccessResult;
                
                // On RM300P the carrier wave is turned off at connect, and inventory-done events
                // are watched for antenna errors.
                if (HomeReader.DeviceType == DeviceType.RM300P)
                {
                    HomeReader.CWOff();
                    HomeReader.BaseUHF.InventoryDoneEvent += OnInventoryDoneEvent;
                }

                General.HomeReader = HomeReader;

                // The false argument keeps ReaderSyncWithCustomDefault from switching the
                // operating mode; the mode check below handles that instead.
                if (TagAccessConfig.AutoConfig(HomeReader.DeviceType))
                {
                    ExecuteTask(() =>
                    {
                        ReaderSyncWithCustomDefault(HomeReader.DeviceType, false);
                    });
                }

                // Rebuilds the HTTP authorization state for this model. The scheme becomes the
                // configured method with an empty parameter; basic authentication replaces both
                // with Basic and the encoded credentials.
                ExecuteTask(() =>
                {
                    if (HomeReader != null)
                    {
                        _authHeaderScheme = TagAccessConfig.AuthenticationMethod(HomeReader.DeviceType);
                        _authBase64String = "";
                        if (TagAccessConfig.AuthenticationMethod(HomeReader.DeviceType) == ConfigID.NetworkDataWedgeBasicAuthentication.ToString())
                        {
                            EncodeAuthorization();
                        }
                    }
                });

                if (TagAccessConfig.AutoConfig(HomeReader.DeviceType))
                {
                    Logger.Info("Setup custom default setting");
                    // For RP902, a mode different from the custom default triggers the switch,
                    // which disconnects the reader, so no sync is queued on this connection.
                    if (HomeReader.DeviceType == DeviceType.RP902)
                    {
                        if (HomeReader.OperatingMode.ToString() != TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoSwitchMode)
                        {
                            ExecuteTask(() =>
                            {
                                ReaderAction(ConfigID.SwitchOperationMode, TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoSwitchMode);
                            });
                        }
                        else
                        {
                            ExecuteTask(() =>
                            {
                                _readerSetting.SyncSetting(HomeReader);
                            });
                        }
                    }
                    else
                    {
                        ExecuteTask(() =>
                        {
                            _readerSetting.SyncSetting(HomeReader);
                        });
                    }
                }
                else
                {
                    ExecuteTask(() =>
                    {
                        _readerSetting.SyncSetting(HomeReader);
                    });
                }

                // Per-model HTTP posting is re-read, and the low-battery notice is re-armed for
                // the new connection.
                _doHttpPost = TagAccessConfig.HttpPost(HomeReader.DeviceType);
                _lowBatteryNotified = false;

                // The reader's port is left out of scans while in use and given back on
                // disconnect.
                _detectDevice.AddSkipPort(HomeReader.Address);
                _configurationViewModel.UpdateConnectState(e.ConnectState);

                // With connect notifications enabled, the message names the reader; otherwise only
                // the plain connect state goes to the notification service.
                if (IsNotification && IsNotifyConnect)
                {
                    string details = General.Translate("Device") + " " + e.Reader.DeviceName + " " + General.Translate("ConnectNotifyDescription");
                    _notificationService.Notify(NotificationType.Connect, details, 3000);
                }
                else
                {
                    _notificationService.Notify(NotificationType.Connect);
                }

                // Keeps the connected reader listed when the last scan did not include it.
                if (!_homeViewModel.FindHomeDevice)
                {
                    _homeViewModel.AddAvailiableDevice(_homeDevice);
                }
            }
            else
            {
                // A disconnect notice is shown only after a real connection; its type is Reconnect
                // while a home device is still saved.
                if (e.ConnectState == ConnectState.Disconnected && connectedFlag)
                {
                    if (IsNotification && IsNotifyDisconnect)
                    {
                        string details = General.Translate("Device") + " " + e.Reader.DeviceName + " " + General.Translate("DisconnectNotifyDescription");
                        _notificationService.Notify(HasHomeDevice ? NotificationType.Reconnect : NotificationType.Disconnect, details, 3000);
                    }
                    else
                    {
                        _notificationService.Notify(HasHomeDevice ? NotificationType.Reconnect : NotificationType.Disconnect);
                    }
                }

                // Any state other than Connected stops posting and triggers, and clears the home
                // device's cached reader settings.
                connectedFlag = false;
                _doHttpPost = false;
                _canPressKey = false;

                if (_homeDevice != null)
                {
                    _homeDevice.DeviceSettings.HomeDeviceSettings = null;
                    _homeDevice.ConnectState = e.ConnectState;
                }

                if (_configurationViewModel != null)
                {
                    _configurationViewModel.UpdateDevice(_homeDevice);
                }

                // Only a full disconnect releases the reader; other states keep it.
                if (e.ConnectState == ConnectState.Disconnected)
                {
                    _detectDevice.RemoveSkipPort(e.Reader.Address);
                    _configurationViewModel.UpdateConnectState(e.ConnectState);
                    _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), e.Reader.DeviceType.ToString()), (ReaderSetting)null);

                    // Releasing detaches the handlers and disposes the reader, so HomeReader is
                    // null before any replacement is made.
                    ReleaseHomeReader();

                    // Set by SetHomeDevice when it switched devices while the old one was
                    // connected. The new home device is connected with the same steps as
                    // AutoConnectHomeReader.
                    if (_switchHomeDevice)
                    {
                        _switchHomeDevice = false;
                        BaseTransport transport = null;

                        switch (_homeDevice.ConnectType)
                        {
                            case ConnectType.Bluetooth:
                                transport = new TransportBluetooth(_homeDevice.Model, _homeDevice.BTMACAddress);
                                break;
                            case ConnectType.Serial:
                                transport = new TransportSerial(_homeDevice.Model, _homeDevice.Port, _baudRate);
                                break;
                        }

                        if (transport == null)
                        {
                            Logger.Error("Could not define transport");
                            connectingHomeReader = false;
                            return;
                        }

                        HomeReader = new UHFReader(transport);
                        HomeReader.TemperatureEvent += OnTemperatureEvent;
                        HomeReader.BatteryStateEvent += OnBatteryStateEvent;
                        HomeReader.ConnectStateChangedEvent += OnConnectStateChangedEvent;
                        HomeReader.ActionStateChangedEvent += OnActionChangeEvent;
                        HomeReader.KeyStateEvent += OnKeyEvent;
                        HomeReader.NotifyEvent += OnNotifyEvent;
                        HomeReader.Connect();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the battery level and raises the low-battery notice once per drop. With a
        /// threshold of 20: level 15 notifies and sets the flag, a following 12 stays quiet, and
        /// each event at 20 or more sends a Connect notification and re-arms. A level equal to the
        /// threshold is not low, because the test is strictly greater. With notifications off, the
        /// flag is left as it is.
        /// </summary>
        private void OnBatteryStateEvent(object sender, BatteryStateEventArgs e)
        {
            if (_configurationViewModel != null)
            {
                _configurationViewModel.DeviceInfoViewModel.Battery = e.Battery;
            }

            if (IsNotification && IsNotifyLowBattery)
            {
                int lowBatteryPowerLevel = TagAccessConfig.AppSettingsConfig.LowBatteryPowerLevel;
                if (lowBatteryPowerLevel > e.Battery)
                {
                    if (!_lowBatteryNotified)
                    {
                        string details = General.Translate("LowBatteryNotifyDescriptionPrefix") + e.Reader.DeviceName + General.Translate("LowBatteryNotifyDescriptionMiddle") + lowBatteryPowerLevel + "%" + General.Translate("LowBatteryNotifyDescriptionSuffix");
                        _notificationService.Notify(NotificationType.LowBatteryPower, details, 3000);
                        _lowBatteryNotified = true;
                    }
                }
                else
                {
                    _notificationService.Notify(NotificationType.Connect);
                    _lowBatteryNotified = false;
                }
            }
        }

        private void OnTemperatureEvent(object sender, TemperatureEventArgs e)
        {
            if (_configurationViewModel != null)
            {
                _configurationViewModel.DeviceInfoViewModel.Temperature = e.Temperature;
            }
        }

        /// <summary>
        /// Opens the configuration page for a device picked on the home page. If it already is the
        /// home device, the page is refreshed: a settings sync is queued when connected and none is
        /// running, or the offline model config is shown when there is no reader. Otherwise the
        /// device becomes the new home device. User settings are rewritten, and the old reader is
        /// dropped and the new one connected, both on the UI thread.
        /// </summary>
        public void SetHomeDevice(Device device)
        {
            Logger.Info("Set home device: " + device.Name + ", " + device.SerialNumber + ", " + device.Port);

            OfflineSettingDevice = device.Model;

            // Home device
            if (device.HomeDevice)
            {
                Logger.Trace("Show the home device");
                if (_configurationViewModel == null)
                {
                    _configurationViewModel = new ConfigurationViewModel(this, _homeDevice, IsExtended);
                }
                else
                {
                    if (HomeReader != null)
                    {
                        // A sync already in progress is not restarted.
                        if (!_readerSetting.IsSyncing && HomeReader.ConnectState == ConnectState.Connected)
                        {
                            ExecuteTask(() =>
                            {
                                _readerSetting.SyncSetting(HomeReader);
                            });
                        }
                    }
                    else
                    {
                        SetModelConfig(device);
                    }
                    _configurationViewModel.UpdateDevice(_homeDevice);
                    _configurationViewModel.UpdateDeviceConfig(_homeDevice);
                    _configurationViewModel.ShowDeviceConfig(IsExtended);
                    _configurationViewModel.UpdateConnectState(_homeDevice.ConnectState);
                    _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, _homeDevice.Model);
                }
            }
            else
            {
                // Persisted first, so a restart reconnects to the new device.
                HomeDeviceSerialNumber = device.SerialNumber;
                HomeDeviceMAC = device.BTMACAddress;
                HomeDeviceModel = device.Model;
                HomeDeviceConnectType = device.ConnectType;
                HomeDeviceAddress = device.Port;
                Logger.Trace(string.Format("Change the home device SN:{0}, BT MAC:{1}, Model:{2}, ConnectType:{3}, Address:{4}", HomeDeviceSerialNumber, HomeDeviceMAC, HomeDeviceModel, HomeDeviceConnectType, HomeDeviceAddress));

                _homeDevice = device;
                _homeDevice.SyncTagAccessConfig(TagAccessConfig, AppSelectedProfileSetting);

                // If the old reader is connected, the switch is deferred: _switchHomeDevice makes
                // the disconnect handler connect the new device. A reader that is not connected is
                // released at once.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    if (HomeReader != null)
                    {
                        if (HomeReader.ConnectState == ConnectState.Connected)
                        {
                            _switchHomeDevice = true;
                            HomeReader.Disconnect();
                        }
                        else
                        {
                            ReleaseHomeReader();
                        }
                    }
                }));

                // Runs after the block above, so _switchHomeDevice tells whether a connect is
                // pending in the disconnect handler or must be made here. The home page marks the
                // new device by serial number and MAC.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    _homeViewModel.ChangeHomeDeviceViaSerialNumber(_homeDevice.SerialNumber);
                    _homeViewModel.ChangeHomeDeviceViaBTMACAddress(_homeDevice.BTMACAddress);

                    if (_configurationViewModel == null)
                    {
                        _configurationViewModel = new ConfigurationViewModel(this, _homeDevice, IsExtended);
                    }
                    else
                    {
                        _configurationViewModel.UpdateDevice(_homeDevice);
                        _configurationViewModel.UpdateDeviceConfig(_homeDevice);
                        _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, _homeDevice.Model);
                        _configurationViewModel.ShowDeviceConfig(IsExtended);
                    }

                    if (!_switchHomeDevice)
                    {
                        Logger.Info("Connect device for switch home device");
                        BaseTransport transport = null;

                        switch (_homeDevice.ConnectType)
                        {
                            case ConnectType.Bluetooth:
                                transport = new TransportBluetooth(_homeDevice.Model, _homeDevice.BTMACAddress);
                                break;
                            case ConnectType.Serial:
                                transport = new TransportSerial(_homeDevice.Model, _homeDevice.Port, _baudRate);
                                break;
                        }

                        // This return only leaves the dispatched action; the page switch after it
                        // still runs.
                        if (transport == null)
                        {
                            Logger.Error("Could not define transport");
                            connectingHomeReader = false;
                            return;
                        }

                        HomeReader = new UHFReader(transport);
                        HomeReader.TemperatureEvent += OnTemperatureEvent;
                        HomeReader.BatteryStateEvent += OnBatteryStateEvent;
                        HomeReader.ConnectStateChangedEvent += OnConnectStateChangedEvent;
                        HomeReader.ActionStateChangedEvent += OnActionChangeEvent;
                        HomeReader.KeyStateEvent += OnKeyEvent;
                        HomeReader.NotifyEvent += OnNotifyEvent;
                        HomeReader.Connect();
                    }

                }));

            }

            SelectedViewModel = _configurationViewModel;
            LowBatteryVisiable = General.IsDevice(_homeDevice.Model) ? Visibility.Visible : Visibility.Collapsed;
        }

        public Device GetHomeDevice()
        {
            return _homeDevice;
        }

        /// <summary>
        /// Shows the configuration page for a model without a connection, using a blank Device of
        /// that model filled from the config's selected profile. When the model is the home
        /// device's, the page moves to _homeDevice. With a connected reader, its settings sync is
        /// then called directly on this thread instead of through ExecuteTask.
        /// </summary>
        public void SetModelConfig(Device model)
        {
            Logger.Info("Set model config: " + model.Name);

            Device device = new Device(model.Model);

            OfflineSettingDevice = device.Model;

            device.SyncTagAccessConfig(TagAccessConfig, AppSelectedProfileSetting);

            if (_configurationViewModel == null)
            {
                _configurationViewModel = new ConfigurationViewModel(this, device, IsExtended);
                _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), model.Model.ToString()), (ReaderSetting)null); // cannot use device, because the data might be cleared
            }
            else
            {
                _configurationViewModel.UpdateDevice(device);
                _configurationViewModel.UpdateDeviceConfig(device);
                _configurationViewModel.ShowDeviceConfig(IsExtended);
                _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), model.Model.ToString()), (ReaderSetting)null);
                _configurationViewModel.UpdateConnectState(device.ConnectState);
                _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, model.Model);

                LowBatteryVisiable = General.IsDevice(model.Model) ? Visibility.Visible : Visibility.Collapsed;
                
                if (_homeDevice != null)
                {
                    if (model.Model == _homeDevice.Model)
                    {
                        _configurationViewModel.UpdateDevice(_homeDevice);
                        _configurationViewModel.UpdateDeviceConfig(_homeDevice);
                        _configurationViewModel.ShowDeviceConfig(IsExtended);

                        if (HomeReader != null && HomeReader.ConnectState == ConnectState.Connected)
                        {
                            _readerSetting.SyncSetting(HomeReader);
                            _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), _homeDevice.Model.ToString()), _readerSetting);
                            _configurationViewModel.UpdateConnectState(HomeReader.ConnectState);
                            _configurationViewModel.UpdateAppSettings(TagAccessConfig.AppSettingsConfig, HomeReader.DeviceType);
                        }
                    }
                }


            }

            SelectedViewModel = _configurationViewModel;
        }

        /// <summary>
        /// Switching to data-wedge mode resets the page's scanned-data and find-tag buttons. For
        /// models General.IsDevice accepts, the profile and display mode for the new mode are
        /// written and any tag selection is cleared. Nothing reaches the reader unless it is
        /// connected.
        /// </summary>
        public void SetTagReadMode(bool IsDataWedge)
        {
            _isDataWedge = IsDataWedge;
            if (HomeReader != null)
            {
                if (HomeReader.ConnectState == ConnectState.Connected)
                {
                    if (_isDataWedge && _configurationViewModel != null)
                    {
                        _configurationViewModel.ResetScannedDataCommand();
                        _configurationViewModel.ResetFindTagCommand();
                    }
                    if (General.IsDevice(HomeReader.DeviceType))
                    {
                        SetPageProfileSettings();
                        DeSelectTag();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the profile for the current mode, then clears any tag selection before starting,
        /// so the inventory is not limited to the last selected EPC. Finally it sets the flag that
        /// InventoryThread polls.
        /// </summary>
        public void DoInventory(bool doInventory)
        {
            SetPageProfileSettings();

            if (doInventory)
            {
                DeSelectTag();
            }
            _doInventory = doInventory;
        }

        /// <summary>
        /// Reads the tag whose EPC is on the page. The tag is selected first, and an RM300P
        /// selection failure aborts the read. One ReadMemory6c is then issued per enabled bank, and
        /// results arrive through OnAccessResult. An empty EPC does nothing.
        /// </summary>
        public void TagOperationRead()
        {
            _configurationViewModel.ResetEditingEpcItems();
            SetPageProfileSettings(true);

            string readTagEPC = _configurationViewModel.GetReadTagEPC();
            TagOperationOptions TagOperationOptions = TagAccessConfig.TagOperationsConfig.GetTagOperationOptions(HomeReader.DeviceType);

            string accessPassword = _configurationViewModel.GetReadTagAccessPassword();
            

            if (!string.IsNullOrEmpty(readTagEPC))
            {
                try
                {
                    SelectTag(readTagEPC);
                }
                catch (ReaderException)
                {
                    return;
                }

                // The loop index is used as the bank number (0 reserved, 1 EPC, 2 TID, 3 User, as
                // in the EPC Gen2 memory map). The reserved read takes 4 words from 0, which hold
                // the kill password (words 0-1) and the access password (words 2-3), so one read
                // serves both.
                for (int i = 0; i <= 3; i++)
                {
                    bool doRead = false;
                    int offset = 0;
                    int length = 0;
                    switch (i)
                    {
                        case 0:
                            doRead = TagOperationOptions.AccessEnabledRead == "On" || TagOperationOptions.KillEnabledRead == "On";
                            offset = 0;
                            length = 4;
                            break;
                        case 1:
                            doRead = TagOperationOptions.EpcEnabledRead == "On";
                            offset = int.Parse(TagOperationOptions.EpcOffsetWord);
                            length = int.Parse(TagOperationOptions.EpcLengthWord);
                            break;
                        case 2:
                            doRead = TagOperationOptions.TidEnabledRead == "On";
                            offset = int.Parse(TagOperationOptions.TidOffsetWord);
                            length = int.Parse(TagOperationOptions.TidLengthWord);
                            break;
                        case 3:
                            doRead = TagOperationOptions.UserEnabledRead == "On";
                            offset = int.Parse(TagOperationOptions.UserOffsetWord);
                            length = int.Parse(TagOperationOptions.UserLengthWord);
                            break;
                    }

                    if (doRead)
                    {
                        HomeReader.BaseUHF.ReadMemory6c((BankType)(byte)i, offset, length, accessPassword);
                    }
                }

                DeSelectTag();
            }
        }

        /// <summary>
        /// Writes one field of the selected tag. Lengths are in 16-bit words: hex text has 4
        /// characters per word and ASCII text 2. For example, "ABCD" as hex is 1 word, but as ASCII
        /// it is 2 words and is sent as "41424344". Passwords go to the reserved bank at word 2
        /// (access) or word 0 (kill), and the offset is kept for OnAccessResult.
        /// </summary>
        public void TagOperationWrite(ConfigID id, string data)
        {

            SetPageProfileSettings(true);

            string readTagEPC = _configurationViewModel.GetReadTagEPC();
            bool needToAsciiWrite = false;
            TagAccess.Models.TagOperationOptions TagOperationOptions = TagAccessConfig.TagOperationsConfig.GetTagOperationOptions(HomeReader.DeviceType);

            string accessPassword = _configurationViewModel.GetReadTagAccessPassword();
            

            if (!string.IsNullOrEmpty(readTagEPC))
            {
                try
                {
                    SelectTag(readTagEPC);
                }
                catch (ReaderException)
                {
                    return;
                }

                int bank = 0;
                int offset = 0;
                int length = 0;

                switch (id)
                {
                    case ConfigID.TagOperationEPC:
                        offset = int.Parse(TagOperationOptions.EpcOffsetWord);
                        length = data.Length;
                        bank = (int)BankType.EPC;
                        
                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.EpcEncoding) == OutputEncodingType.ASCII)
                        {
                            length /= 2;
                            needToAsciiWrite = true;
                        } else {
                            length /= 4;
                        }
                        break;
                    case ConfigID.TagOperationUser:
                        offset = int.Parse(TagOperationOptions.UserOffsetWord);
                        length = data.Length;
                        bank = (int)BankType.User;

                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.UserEncoding) == OutputEncodingType.ASCII)
                        {
                            length /= 2;
                            needToAsciiWrite = true;
                        } else {
                            length /= 4;
                        }
                        break;
                    case ConfigID.TagOperationAccess:
                        offset = 2;
                        length = data.Length;
                        _reservedBankOffset = offset;
                        bank = (int)BankType.ReservedBank;
                        
                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.AccessEncoding) == OutputEncodingType.ASCII)
                        {
                            length /= 2;
                            needToAsciiWrite = true;
                        }
                        else
                        {
                            length /= 4;
                        }
                        break;
                    case ConfigID.TagOperationKill:
                        offset = 0;
                        length = data.Length;
                        _reservedBankOffset = offset;
                        bank = (int)BankType.ReservedBank;

                        if (Enum.Parse<OutputEncodingType>(TagOperationOptions.KillEncoding) == OutputEncodingType.ASCII)
                        {
                            length /= 2;
                            needToAsciiWrite = true;
                        }
                        else
                        {
                            length /= 4;
                        }
                        break;
                }

                // ASCII input is converted to uppercase hex, two digits per byte; the length was
                // already computed from the original text.
                if (needToAsciiWrite)
                {
                    data = string.Concat(Encoding.ASCII.GetBytes(data).Select(b => b.ToString("X2")));
                }

                // RM300P takes the word count explicitly; other models get only the data.
                if (HomeReader.DeviceType == DeviceType.RM300P)
                {
                    HomeReader.BaseUHF.WriteMemory6c((BankType)(byte)bank, offset, length, data, accessPassword);
                }
                else
                {
                    HomeReader.BaseUHF.WriteMemory6c((BankType)(byte)bank, offset, data, accessPassword);
                }
                DeSelectTag();
            }
        }

        /// <summary>
        /// Applies per-bank lock choices to the selected tag. Each choice fills three parameter
        /// sets: "Lock" and "UnLock" set the lock state, "PermaLock" and "PermaUnlock" set the
        /// permanent state, and "NoChanged" or an unknown value leaves the bank unchanged. RM300P
        /// gets one combined command; other models get a lock command followed by a permalock
        /// command.
        /// </summary>
        public void TagOperationLock(Dictionary<ConfigID, string> lockSettings)
        {
            // Stored before anything can fail, so OnAccessResult knows which banks to report.
            _lockSettings = lockSettings;

            SetPageProfileSettings(true);

            string readTagEPC = _configurationViewModel.GetReadTagEPC();

            string accessPassword = _configurationViewModel.GetReadTagAccessPassword();

            if (!string.IsNullOrEmpty(readTagEPC))
            {
                try
                {
                    SelectTag(readTagEPC);
                }
                catch (ReaderException)
                {
                    return;
                }

                Lock6cParam param_lock = new Lock6cParam();
                PermaLock6cParam param_PermaLock = new PermaLock6cParam();
                Lock6cIncPermaParam param_IncPerma = new Lock6cIncPermaParam();

                foreach (KeyValuePair<ConfigID, string> pair in lockSettings)
                {
                    LockState lockState = LockState.NoChanged, permalockState = LockState.NoChanged;
                    LockStateIncPerma lockStateIncPerma = LockStateIncPerma.NoChanged;
                    switch (pair.Value)
                    {
                        case "UnLock":
                        case "Lock":
                            lockState = (pair.Value.Equals("Lock") == true) ? LockState.Locked : LockState.Unlocked;
                            permalockState = LockState.NoChanged;
                            lockStateIncPerma = (pair.Value.Equals("Lock") == true) ? LockStateIncPerma.Locked : LockStateIncPerma.Unlocked;
                            break;
                        case "PermaLock":
                            lockState = LockState.NoChanged;
                            permalockState = LockState.Locked;
                            lockStateIncPerma = LockStateIncPerma.PermaLocked;
                            break;
                        case "PermaUnlock":
                            lockState = LockState.NoChanged;
                            permalockState = LockState.Unlocked;
                            lockStateIncPerma = LockStateIncPerma.PermaUnlocked;
                            break;
                        case "NoChanged":
                            break;
                    }

                    switch (pair.Key)
                    {
                        case ConfigID.TagOperationTID:
                            param_lock.TID = lockState;
                            param_PermaLock.TID = permalockState;
                            param_IncPerma.TID = lockStateIncPerma;
                            break;
                        case ConfigID.TagOperationEPC:
                            param_lock.EPC = lockState;
                            param_PermaLock.EPC = permalockState;
                            param_IncPerma.EPC = lockStateIncPerma;
                            break;
                        case ConfigID.TagOperationUser:
                            param_lock.User = lockState;
                            param_PermaLock.User = permalockState;
                            param_IncPerma.User = lockStateIncPerma;
                            break;
                        case ConfigID.TagOperationAccess:
                            param_lock.AccessPassword = lockState;
                            param_PermaLock.AccessPassword = permalockState;
                            param_IncPerma.AccessPassword = lockStateIncPerma;
                            break;
                        case ConfigID.TagOperationKill:
                            param_lock.KillPassword = lockState;
                            param_PermaLock.KillPassword = permalockState;
                            param_IncPerma.KillPassword = lockStateIncPerma;
                            break;
                    }
                }

                if (HomeReader.DeviceType == DeviceType.RM300P)
                {
                    HomeReader.BaseUHF.Lock6cIncPerma(param_IncPerma, accessPassword);
                }
                else
                {
                    HomeReader.BaseUHF.Lock6c(param_lock, accessPassword);
                    HomeReader.BaseUHF.PermaLock6c(param_PermaLock, accessPassword);
                }
                DeSelectTag();
            }
        }

        /// <summary>
        /// Selects the tag from the page and sends Kill6c with the page's password field. The
        /// result arrives through OnAccessResult as KillDevice.
        /// </summary>
        public void TagOperationKill()
        {
            SetPageProfileSettings(true);

            string readTagEPC = _configurationViewModel.GetReadTagEPC();

            string accessPassword = _configurationViewModel.GetReadTagAccessPassword();

            if (!string.IsNullOrEmpty(readTagEPC))
            {
                try
                {
                    SelectTag(readTagEPC);
                }
                catch (ReaderException)
                {
                    return;
                }

                HomeReader.BaseUHF.Kill6c(accessPassword);
                DeSelectTag();

            }
        }

        /// <summary>
        /// Start selects the page's EPC and sets _doInventory, so InventoryThread inventories only
        /// the selected tag; an empty EPC or a failed RM300P selection starts nothing. Stop clears
        /// the flag, polls every 10 ms until the reader is idle after InventoryThread's stop, and
        /// only then clears the selection.
        /// </summary>
        public void TagOperationFind(bool isStart)
        {
            if (isStart)
            {
                SetPageProfileSettings(true);
                string readTagEPC = _configurationViewModel.GetReadTagEPC();
                if (!string.IsNullOrEmpty(readTagEPC))
                {
                    try
                    {
                        SelectTag(readTagEPC);
                    }
                    catch (ReaderException)
                    {
                        return;
                    }
                    _doInventory = true;
                }
            }
            else
            {
                if (_doInventory)
                {
                    _doInventory = false;
                    while (true)
                    {
                        if (HomeReader.ActionState == ActionState.Idle)
                        {
                            DeSelectTag();
                            break;
                        }
                        else
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
            }
        }

        public void SetFindTagState(bool isStart)
        {
            _isFindTagStart = isStart;
        }

        /// <summary>
        /// Turns _doInventory into reader commands. It acts only after the post-connect sync has
        /// set _canPressKey, and only with a connected reader. Flag set and reader idle starts
        /// Inventory6c; flag clear and reader busy sends Stop. Connected passes pause 250 ms, other
        /// passes 1 ms.
        /// </summary>
        private void InventoryThread(CancellationToken token)
        {
            Logger.Info("+++ InventoryThread");

            while (!token.IsCancellationRequested)
            {
                if (_canPressKey)
                {
                    if (HomeReader?.ConnectState == ConnectState.Connected)
                    {
                        if (_doInventory)
                        {
                            if (HomeReader.ActionState == ActionState.Idle)
                            {
                                try
                                {
                                    // In native mode the scanned-data button is toggled to its
                                    // running state before the inventory starts.
                                    if (!_isDataWedge && !_isFindTagStart && !_configurationViewModel.GetScannedDataState())
                                    {
                                        _configurationViewModel.ScannedData();
                                    }
                                    HomeReader.BaseUHF.Inventory6c();
                                }
                                catch (Exception exception)
                                {
                                    Logger.Error(string.Format("Try to inventory exception: {0}", exception));
                                }
                            }
                        }
                        else
                        {
                            if (HomeReader.ActionState != ActionState.Idle)
                            {
                                Logger.Trace("Send stop command");
                                // Pending keyboard output is dropped on stop.
                                lock (_outputQueue)
                                {
                                    _outputQueue.Clear();
                                }
                                try
                                {
                                    // Native mode toggles the scanned-data button back, and
                                    // find-tag resets its own button.
                                    if (!_isDataWedge && !_isFindTagStart && _configurationViewModel.GetScannedDataState())
                                    {
                                        _configurationViewModel.ScannedData();
                                    }

                                    if (_isFindTagStart)
                                    {
                                        _configurationViewModel.ResetFindTagCommand();
                                    }

                                    // RM300P waits 1.5 s before the stop command, blocking this
                                    // thread meanwhile.
                                    if (HomeReader.DeviceType == DeviceType.RM300P)
                                    {
                                        Task.Delay(1500).Wait();
                                    }

                                    HomeReader.BaseUHF.Stop();
                                }
                                catch (Exception exception)
                                {
                                    Logger.Error(string.Format("Try to stop exception: {0}", exception));
                                }
                            }
                        }

                        Thread.Sleep(250);
                    }
                }

                Thread.Sleep(1);
            }

            Logger.Info("--- InventoryThread");
        }

        /// <summary>
        /// Limits operations to one EPC with a select mask on the EPC bank. The mask length is 4
        /// bits per hex character, so a 24-character EPC gives 96 bits. On RM300P the mask starts
        /// at bit 32, past the CRC and PC words of the EPC bank, and a non-success result throws
        /// ReaderException so callers abort. Other models clear existing masks, set mask slot 0,
        /// and ignore ReaderException, so callers continue.
        /// </summary>
        private void SelectTag(string EPC)
        {
            if (HomeReader.DeviceType == DeviceType.RM300P)
            {
                ResultCode resultCode = HomeReader.BaseUHF.SetSelectMask6c(TagSelectMode.ToNotOnPersistence, Mask6cTarget.SL, Mask6cAction.Action0, TagSelectTruncate.Disable, BankType.EPC, 32, (byte)(EPC.Length * 4), EPC);
                if (resultCode != ResultCode.Success)
                {
                    throw new ReaderException(resultCode);
                }
            }
            else
            {
                SelectMask6cParam parma = new SelectMask6cParam(true, Mask6cTarget.SL, Mask6cAction.Action0, BankType.EPC, 0, EPC, EPC.Length * 4);

                try
                {
                    DeSelectTag();
                    HomeReader.BaseUHF.SetSelectMask6c(0, parma);
                }
                catch (ReaderException) { }
            }
        }

        /// <summary>
        /// Clears the selection: RM300P disables its select mode, and other models disable mask
        /// slots 0 and 1. ReaderException is ignored; other exceptions reach the caller.
        /// </summary>
        private void DeSelectTag()
        {
            try
            {
                if (HomeReader.DeviceType == DeviceType.RM300P)
                {
                    HomeReader.BaseUHF.SetSelectMask6c(TagSelectMode.Disable, Mask6cTarget.SL, Mask6cAction.Action0, TagSelectTruncate.Disable, BankType.EPC, 0, 0, "");
                }
                else
                {
                    for (int i = 0; i < 2; i++)
                    {
                        HomeReader.BaseUHF.SetSelectMask6cEnabled(i, false);
                    }
                }
            }
            catch (ReaderException) { }


        }

        private void SetDisplayOutput(int linePosition, bool clearScreen, string displayOutput)
        {
            try
            {
                int antennaId = 0;

                // set line
                switch (linePosition)
                {
                    case 1:
                        antennaId += 0x40;
                        break;
                    case 2:
                        antennaId += 0x80;
                        break;
                    case 3:
                        antennaId += 0xC0;
                        break;
                    default:
                        antennaId += 0x80;
                        break;
                }

                if (clearScreen)
                {
                    antennaId += 0x20;
                }

                int writeDisplayOutputLength = displayOutput.ToString().Length;
                if (writeDisplayOutputLength < 16)
                {
                    var space = (16 - writeDisplayOutputLength) / 2;
                    antennaId += space;
                }
                Logger.Info(string.Format("Set Display Output {0} with data {1}", (byte)antennaId, displayOutput));
                HomeReader.DisplayOutput = new DisplayOutput((byte)antennaId, displayOutput.ToCharArray());
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Set Display Output exception {0}", e));
            }
        }

        /// <summary>
        /// HTTP Basic credentials: "user:password" encoded as ASCII and then Base64, so "a:b" gives
        /// "YTpi". Characters outside ASCII become '?' before encoding. Without a reader it does
        /// nothing.
        /// </summary>
        private void EncodeAuthorization()
        {
            if (HomeReader != null)
            {
                string username = TagAccessConfig.Username(HomeReader.DeviceType);
                string password = TagAccessConfig.Password(HomeReader.DeviceType);
                _authHeaderScheme = "Basic";
                string val = username + ":" + password;
                var bytes = System.Text.Encoding.ASCII.GetBytes(val);
                _authBase64String = Convert.ToBase64String(bytes);
            }
        }

        /// <summary>
        /// Sends collected reads in batches. Every 10 ms it checks whether the model's interval, in
        /// seconds, has passed since the last due check; if so and a URL is set, the list is joined
        /// with commas, cleared and posted without awaiting. With an interval of 5, reads A, B, A
        /// in one window are posted as "A,B". While posting is off, the list is emptied, so reads
        /// from that period are lost.
        /// </summary>
        private void HttpPostThread(CancellationToken token)
        {
            Logger.Info("+++ HttpPostTrhead");

            DateTime startTime = DateTime.Now;
            while (!token.IsCancellationRequested)
            {
                if (_doHttpPost)
                {
                    if (HomeReader != null)
                    {
                        DateTime endTime = DateTime.Now;
                        TimeSpan spendTime = endTime.Subtract(startTime);
                        if (spendTime.TotalSeconds >= TagAccessConfig.Interval(HomeReader.DeviceType))
                        {
                            startTime = DateTime.Now;
                            string url = TagAccessConfig.HttpPostURL(HomeReader.DeviceType);
                            if (!url.IsNullOrEmpty())
                            {
                                lock (postTagList)
                                {
                                    if (postTagList.Count > 0)
                                    {
                                        string data = string.Join(",", postTagList);
                                        postTagList.Clear();
                                        DoHttpPostAsync(data, url);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    lock (postTagList){
                        if (postTagList.Count > 0)
                        {
                            postTagList.Clear();
                        }
                    }
                }
                
                Thread.Sleep(10);
            }

            Logger.Info("--- HttpPostTrhead");
        }

        /// <summary>
        /// Blocking POST of the data as UTF-8 form content, without a proxy. Setting
        /// ServicePointManager.Expect100Continue affects every later WebRequest in the process. The
        /// response is closed unread, and any failure, including an error status, is logged.
        /// </summary>
        public void DoHttpPost(string data, string webUrl)
        {
            Logger.Info("Do Http Post to " + webUrl + " with data " + data);

            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(webUrl);
                httpWebRequest.Method = "POST";
                httpWebRequest.ProtocolVersion = HttpVersion.Version11;
                byte[] byteArray = Encoding.UTF8.GetBytes(data);

                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.ContentLength = byteArray.Length;
                httpWebRequest.Proxy = null; // https://www.codeproject.com/Questions/5244430/How-to-speed-up-a-WebRequest-or-WebClient-in-CSharp
                ServicePointManager.Expect100Continue = false; // https://stackoverflow.com/a/2172721
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                    requestStream.Flush();
                    requestStream.Close();
                }
                var httpResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                httpResponse.Close();

                httpWebRequest.Abort();
                httpWebRequest = null;
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Do Http Post exception {0}", e));
            }
        }

        /// <summary>
        /// Distinct outputs waiting for the next HTTP post. OnTagRead's tasks add to it and
        /// HttpPostThread drains it, both under a lock on the list.
        /// </summary>
        private List<string> postTagList = new List<string>();
        /// <summary>
        /// Authorization scheme and parameter for DoHttpPostAsync, set on connect and on
        /// output-interface changes.
        /// </summary>
        private string _authHeaderScheme = "";
        private string _authBase64String = "";
        /// <summary>
        /// Sends one batch with a new HttpClient per call and the Expect: 100-continue header off.
        /// A non-success status throws in EnsureSuccessStatusCode and, like any other failure, is
        /// only logged, so that batch is lost.
        /// </summary>
        public async Task DoHttpPostAsync(string data, string webUrl)
        {
            Logger.Info("Do Http Post to " + webUrl + " with data " + data);

            try
            {
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.ExpectContinue = false; // https://stackoverflow.com/a/2172721
                // The scheme is Basic under basic authentication, with the encoded pair as its
                // parameter; otherwise it is the configured method and the parameter stays empty.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(_authHeaderScheme, _authBase64String);

                var content = new StringContent(data, Encoding.UTF8, "application/x-www-form-urlencoded");
                HttpResponseMessage httpResponseMessage = await httpClient.PostAsync(webUrl, content);
                httpResponseMessage.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Do Http Post exception {0}", e));
            }
        }

        /// <summary>
        /// Sends one edited tag over its own TCP connection to the configured IP and port.
        /// </summary>
        public async Task DoStreamToTCPAsync(string data, string ip, int port)
        {
            Logger.Trace("Stream to TCP " + ip + ":" + port + " with data " + data);

            try
            {
                // Opens a new connection per value and closes it when the using block ends. The
                // UTF-8 bytes are written with no separator added, so any delimiter must come from
                // data editing.
                using (var tcpClient = new System.Net.Sockets.TcpClient())
                {
                    await tcpClient.ConnectAsync(ip, port);
                    byte[] byteArray = Encoding.UTF8.GetBytes(data);
                    await tcpClient.GetStream().WriteAsync(byteArray, 0, byteArray.Length);
                }
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Stream to TCP exception {0}", e));
            }
        }

        /// <summary>
        /// Applies one setting to the connected reader by parsing the text value for its ID;
        /// unknown IDs do nothing, and parse errors throw to the caller. isAutoSet marks values
        /// taken from the stored custom defaults rather than from the page; those differ in format
        /// for temperatures and antennas.
        /// </summary>
        private void ReaderAction(ConfigID id, string value, bool isAutoSet = false)
        {
            if (HomeReader == null)
            {
                Logger.Info(string.Format("Home Reader is null. ({0} - {1})", id.ToString(), value));
                return;
            }

            Logger.Trace(string.Format("Reader Action: {0}, {1}", id.ToString(), value));
            switch (id)
            {
                case ConfigID.Beeper:
                    HomeReader.Beeper = Enum.Parse<BeeperState>(value);
                    break;
                case ConfigID.Vibrator:
                    HomeReader.Vibrator = Enum.Parse<VibratorState>(value);
                    break;
                // "0.5" becomes 0 minutes 30 seconds, each whole-minute value listed becomes that
                // many minutes, and any other value is ignored.
                case ConfigID.AutoScreenOffTime:
                    switch (value)
                    {
                        case "0.5":
                            HomeReader.ScreenOffTime = new ScreenOffTime(0, 30);
                            break;
                        case "10":
                        case "0":
                        case "1":
                        case "2":
                        case "3":
                        case "5":
                            HomeReader.ScreenOffTime = new ScreenOffTime(Convert.ToByte(value), 0);
                            break;
                    }
                    break;
                case ConfigID.AutoPowerOffTime:
                    HomeReader.AutoOffTime = int.Parse(value);
                    break;
                case ConfigID.GlobalBand:
                    HomeReader.BaseUHF.GlobalBand = Enum.Parse<GlobalBandType>(value);
                    break;
                // Changing the operating mode, like a factory reset, is followed by Disconnect, so
                // what happens next runs in the disconnect handler.
                case ConfigID.SwitchOperationMode:
                    HomeReader.OperatingMode = Enum.Parse<OperatingMode>(value);
                    HomeReader.Disconnect();
                    break;
                case ConfigID.SyncDeviceTime:
                    HomeReader.Time = DateTime.Parse(value);
                    break;
                case ConfigID.ReadMode:
                    HomeReader.ReadMode = Enum.Parse<ReadMode>(value);
                    break;
                case ConfigID.DataFormat:
                    HomeReader.DataFormat = Enum.Parse<evroBex.DataFormat>(value);
                    break;
                case ConfigID.DataTerminator:
                    HomeReader.DataTerminator = Enum.Parse<DataTerminator>(value);
                    break;
                case ConfigID.DataInfo:
                    HomeReader.DataInfo = Enum.Parse<DataInfo>(value);
                    break;
                // Value format is "offset,length"; "2,6" gives offset 2 and length 6.
                case ConfigID.DataRange:
                    DataRange dataRange = HomeReader.DataRange;
                    string[] setting = value.Split(',');
                    dataRange.Offset = int.Parse(setting[0]);
                    dataRange.Length = int.Parse(setting[1]);
                    HomeReader.DataRange = new DataRange(dataRange.Offset, dataRange.Length);
                    break;
                case ConfigID.Region:
                    HomeReader.Region = Enum.Parse<Region>(value);
                    break;
                case ConfigID.AmbientTempProtection:
                    if (isAutoSet)
                    {
                        HomeReader.AmbientTempProtection = ushort.Parse(value); // NOTICE: Need *10
                    }
                    else
                    {
                        // Page values are degrees with decimals, rounded to one decimal and
                        // multiplied by 10, so "45.67" becomes 457.
                        HomeReader.AmbientTempProtection = (ushort)(Math.Round(double.Parse(value), 1) * 10);
                    }
                    break;
                case ConfigID.PATempProtection:
                    if (isAutoSet)
                    {
                        HomeReader.PATempProtection = ushort.Parse(value); // NOTICE: Need *10
                    }
                    else
                    {
                        HomeReader.PATempProtection = (ushort)(Math.Round(double.Parse(value), 1) * 10);
                    }
                    break;
                case ConfigID.UartBaudRate:
                    HomeReader.UartBaudRate = uint.Parse(value);
                    break;
                case ConfigID.CfgStorageMode:
                    HomeReader.CfgStorageMode = Enum.Parse<CfgStorageMode>(value);
                    break;
                // Each antenna's state and its power and dwell setting are sent on separate pool
                // tasks that are not awaited, so they may complete in any order and after this
                // method returns. Custom defaults are parsed with AntennaSettings.ParseString and
                // page values as JSON; only page values refresh the antenna images.
                case ConfigID.Antenna:
                    if (isAutoSet)
                    {
                        foreach (TagAccess.Models.Config.AntennaSetting antennaSetting in AntennaSettings.ParseString(value))
                        {
                            evroBex.Device.Params.AntennaState antennaState = new evroBex.Device.Params.AntennaState((byte)antennaSetting.Id, Enum.Parse<evroBex.AntennaState>(antennaSetting.State));
                            Task.Run(() =>
                            {
                                HomeReader.SetAntennaState(antennaState);
                            });
                            evroBex.Device.Params.AntennaSetting antennaConfig = new evroBex.Device.Params.AntennaSetting((byte)antennaSetting.Id, (ushort)antennaSetting.DwellTime, (ushort)antennaSetting.PowerLevel);
                            Task.Run(() =>
                            {
                                HomeReader.SetAntennaSetting(antennaConfig);
                            }); 
                        }
                    }
                    else
                    {
                        List<TagAccess.Models.Config.AntennaSetting> val = AntennaSettings.ParseJsonString(value);
                        foreach (TagAccess.Models.Config.AntennaSetting antennaSetting in val)
                        {
                            evroBex.Device.Params.AntennaState antennaState = new evroBex.Device.Params.AntennaState((byte)antennaSetting.Id, Enum.Parse<evroBex.AntennaState>(antennaSetting.State));
                            Task.Run(() =>
                            {
                                HomeReader.SetAntennaState(antennaState);
                            });
                            evroBex.Device.Params.AntennaSetting antennaConfig = new evroBex.Device.Params.AntennaSetting((byte)antennaSetting.Id, (ushort)antennaSetting.DwellTime, (ushort)antennaSetting.PowerLevel);
                            Task.Run(() =>
                            {
                                HomeReader.SetAntennaSetting(antennaConfig);
                            });
                        }

                        _configurationViewModel.UpdateScannedDataAntennaImageVisibility((DeviceType)Enum.Parse(typeof(DeviceType), _homeDevice.Model.ToString()), val);
                    }
                   
                    break;
                case ConfigID.BiStaticAntenna:
                    HomeReader.BiStaticAntenna = Enum.Parse<BiStaticAntennaSetting>(value);
                    break;
                case ConfigID.AntennaSwitchMode:
                    HomeReader.AntennaSwitchMode = Enum.Parse<AntennaSwitchMode>(value);
                    break;
                case ConfigID.FrequencySwitchMode:
                    HomeReader.FreqSwitchMode = Enum.Parse<FreqSwitchMode>(value);
                    break;
                case ConfigID.FixedFrequency:
                    // Expects text such as "Number: 2, Frequency: [915000, 916000]". The number
                    // becomes a byte and each listed value a uint; uint.Parse accepts the
                    // surrounding spaces. Text that does not match is ignored.
                    Regex regex = new Regex(@"Number:\s*(\d+),\s*Frequency:\s*\[([^\]]+)\]");
                    Match match = regex.Match(value);
                    if (match.Success)
                    {
                        int number = int.Parse(match.Groups[1].Value);
                        uint[] values = Array.ConvertAll(match.Groups[2].Value.Split(','), uint.Parse);

                        FixedFrequency fixedFrequency = new FixedFrequency
                        {
                            Number = (byte)number,
                            Frequency = values
                        };
                        HomeReader.FixedFreq = fixedFrequency;
                    }
                    break;
                case ConfigID.LbtSetting:
                    HomeReader.LbtSetting = Enum.Parse<LbtSetting>(value);
                    break;
                // GPIO settings are not sent here; only the page's device view is refreshed.
                case ConfigID.GpioPinsSettings:
                    Task.Run(() =>
                    {
                        _configurationViewModel.UpdateDevice(_homeDevice);
                    });
                    break;
                // Factory reset is followed by Disconnect, so the reader is released through the
                // disconnect handler.
                case ConfigID.FactoryReset:
                    HomeReader.FactoryReset();
                    HomeReader.Disconnect();
                    break;
            }
        }

        /// <summary>
        /// Pushes the stored custom defaults for a model. RP902 gets its device options; then, if
        /// the reader is already in the configured operating mode, a settings sync follows and the
        /// method returns; otherwise the mode is switched unless setOperatingMode is false. RM300P
        /// gets temperatures (already scaled), baud rate, storage mode, antennas, frequencies and
        /// LBT. Other models get nothing.
        /// </summary>
        private void ReaderSyncWithCustomDefault(DeviceType model, bool setOperatingMode = true)
        {
            switch(model)
            {
                case DeviceType.RP902:
                    ReaderAction(ConfigID.Beeper, TagAccessConfig.CustomDefaultSettingsConfig.RP902.Beeper, isAutoSet: true);
                    ReaderAction(ConfigID.Vibrator, TagAccessConfig.CustomDefaultSettingsConfig.RP902.Vibrator, isAutoSet: true);
                    ReaderAction(ConfigID.AutoScreenOffTime, TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoScreenOffTime, isAutoSet: true);
                    ReaderAction(ConfigID.AutoPowerOffTime, TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoOffTime.ToString(), isAutoSet: true);
                    ReaderAction(ConfigID.ReadMode, TagAccessConfig.CustomDefaultSettingsConfig.RP902.ReadMode, isAutoSet: true);
                    ReaderAction(ConfigID.DataFormat, TagAccessConfig.CustomDefaultSettingsConfig.RP902.Format, isAutoSet: true);
                    ReaderAction(ConfigID.DataTerminator, TagAccessConfig.CustomDefaultSettingsConfig.RP902.Terminator, isAutoSet: true);
                    ReaderAction(ConfigID.DataInfo, TagAccessConfig.CustomDefaultSettingsConfig.RP902.TagInfo, isAutoSet: true);
                    ReaderAction(ConfigID.DataRange, string.Format("{0},{1}", TagAccessConfig.CustomDefaultSettingsConfig.RP902.Offset, TagAccessConfig.CustomDefaultSettingsConfig.RP902.Length), isAutoSet: true);
                    if (HomeReader.OperatingMode.ToString() == TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoSwitchMode)
                    {
                        _readerSetting.SyncSetting(HomeReader);
                        return; 
                    }
                    else if (setOperatingMode)
                    {
                        ReaderAction(ConfigID.SwitchOperationMode, TagAccessConfig.CustomDefaultSettingsConfig.RP902.AutoSwitchMode, isAutoSet: true);
                    }
                    break;
                case DeviceType.RM300P:
                    ReaderAction(ConfigID.AmbientTempProtection, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.AmbientTempProtection.ToString(), isAutoSet: true);
                    ReaderAction(ConfigID.PATempProtection, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.PATempProtection.ToString(), isAutoSet: true);
                    ReaderAction(ConfigID.UartBaudRate, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.UartBaudRate, isAutoSet: true);
                    ReaderAction(ConfigID.CfgStorageMode, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.CfgStorageMode, isAutoSet: true);
                    ReaderAction(ConfigID.Antenna, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.AntennaSettings.ToString(), isAutoSet: true);
                    ReaderAction(ConfigID.BiStaticAntenna, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.BiStaticAntenna, isAutoSet: true);
                    ReaderAction(ConfigID.AntennaSwitchMode, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.AntennaSwitchMode, isAutoSet: true);
                    ReaderAction(ConfigID.FrequencySwitchMode, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.FrequencySwitchMode, isAutoSet: true);
                    ReaderAction(ConfigID.FixedFrequency, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.FixedFrequency.ToString(), isAutoSet: true);
                    ReaderAction(ConfigID.LbtSetting, TagAccessConfig.CustomDefaultSettingsConfig.RM300P.LbtSetting, isAutoSet: true);
                    break;
            }
        }

        /// <summary>
        /// Single entry point for setting changes from the pages. HomeDeviceSetting goes to the
        /// reader only, queued through ExecuteTask or run directly for a reset to custom defaults,
        /// and is not written to the config file. Every other type edits TagAccessConfig, refreshes
        /// the matching parts of the configuration page and saves the whole config.
        /// </summary>
        public void UpdataConfig(TagAccessConfigType configType, DeviceType model, ConfigID id, string value)
        {
            Logger.Trace(string.Format("Update Config : {0}, {1}, {2}, {3}", configType, model, id, value));
            switch (configType)
            {
                case TagAccessConfigType.HomeDeviceSetting:
                    if (id == ConfigID.ResetToCustomDefault)
                    {
                        try
                        {
                            if (HomeReader != null && HomeReader.ConnectState == ConnectState.Connected)
                            {
                                ReaderSyncWithCustomDefault(model);
                                _readerSetting.SyncSetting(HomeReader);
                                _configurationViewModel.UpdateHomeDeviceSettings();
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        ExecuteTask(() =>
                        {
                            try
                            {
                                ReaderAction(id, value);
                            }
                            catch (Exception e)
                            {
                                Logger.Error(string.Format("Reader Action get exception: {0}", e));
                            }
                        });
                    }
                    break;
                case TagAccessConfigType.CustomDefaultSetting:
                    TagAccessConfig.CustomDefaultSettingsConfig.ChangeSetting(model, id, value);
                    break;
                // Adding selects the new profile and removing falls back to "Default". Any other
                // ID selects the named profile and loads its parameters into the page.
                case TagAccessConfigType.ProfileList:
                    if (id == ConfigID.AddProfile)
                    {
                        TagAccessConfig.ProfileConfig.AddProfile(model, value);
                        AppSelectedProfileSetting = value;
                    }
                    else if (id == ConfigID.RemoveProfile)
                    {
                        TagAccessConfig.ProfileConfig.RemoveProfile(model, value);
                        AppSelectedProfileSetting = "Default";
                    }
                    else
                    {
                        _configurationViewModel.UpdateProfileParameters(value);
                        AppSelectedProfileSetting = value;
                    }
                    break;
                // Edits apply to the selected profile. Clearing _profileName makes the next
                // profile write send it again.
                case TagAccessConfigType.Profile:
                    TagAccessConfig.ProfileConfig.UpdateProfileSetting(model, AppSelectedProfileSetting, id, value);
                    _profileName = string.Empty;

                    if (id == ConfigID.ProfileName)
                    {
                        //After change profile name, need to sync dataWedgeProfile
                        if (TagAccessConfig.DataWedgeConfig.GetActiveProfile(model) == AppSelectedProfileSetting)
                        {
                            TagAccessConfig.DataWedgeConfig.UpdateActiveProfile(model, value);
                        }
                        AppSelectedProfileSetting = value;
                    }
                    break;
                // Changing the active profile writes it to the reader right away.
                case TagAccessConfigType.DataWedgeProfile:
                    TagAccessConfig.DataWedgeConfig.UpdateActiveProfile(model, value);
                    SetPageProfileSettings();
                    break;
                // Output interface edits can change posting and authentication, so both are
                // rebuilt for the connected model.
                case TagAccessConfigType.OutputInterface:
                    TagAccessConfig.DataWedgeConfig.UpdateOutputInterface(model, id, value);
                    if (HomeReader != null)
                    {
                        _authHeaderScheme = TagAccessConfig.AuthenticationMethod(HomeReader.DeviceType);
                        _authBase64String = "";
                        if (TagAccessConfig.AuthenticationMethod(HomeReader.DeviceType) == ConfigID.NetworkDataWedgeBasicAuthentication.ToString())
                        {
                            EncodeAuthorization();
                        }
                        _doHttpPost = TagAccessConfig.HttpPost(HomeReader.DeviceType);
                    }
                    
                    break;
                case TagAccessConfigType.OutputOptions:
                    TagAccessConfig.DataWedgeConfig.UpdateChangeOutputOptions(model, id, value);
                    break;
                case TagAccessConfigType.EditingOptions:
                    TagAccessConfig.DataWedgeConfig.UpdateEditingOptions(model, id, value);
                    break;
                case TagAccessConfigType.InventoryProfile:
                    TagAccessConfig.TagOperationsConfig.UpdateInventoryProfile(model, value);
                    SetPageProfileSettings();
                    break;
                case TagAccessConfigType.InventoryOptions:
                    TagAccessConfig.TagOperationsConfig.UpdateInventoryOptions(model, value);
                    break;
                case TagAccessConfigType.TagOperationProfile:
                    TagAccessConfig.TagOperationsConfig.UpdateTagOperationProfile(model, value);
                    break;
                case TagAccessConfigType.TagOperationOptions:
                    TagAccessConfig.TagOperationsConfig.UpdateTagOperationOptions(model, value);
                    break;
                // The enable switch acts only on an RM300P reader and is not stored. The carrier
                // wave is first switched off, then on again unless the value is "Off", using the
                // stored antenna, power times 100 (30 gives 3000) and frequency. On failure,
                // closing the dialog switches it off and resets the page toggle.
                case TagAccessConfigType.CarrierWaveSetting:
                    if (id == ConfigID.CarrierWaveEnable)
                    {
                        if (HomeReader != null)
                        {
                            if (HomeReader.DeviceType == DeviceType.RM300P)
                            {
                                HomeReader.CWOff();
                                if (value != "Off")
                                {
                                    string antenna = TagAccessConfig.DiagnosticConfig.RM300P.CarrierWaveConfig.AntennaId;
                                    int power = TagAccessConfig.DiagnosticConfig.RM300P.CarrierWaveConfig.PowerLevel * 100;
                                    string frequency = TagAccessConfig.DiagnosticConfig.RM300P.CarrierWaveConfig.Frequency;
                                    CarrierWave carrierWave = new CarrierWave(byte.Parse(antenna), (ushort)power, uint.Parse(frequency));
                                    ResultCode resultCode = HomeReader.CWOn(carrierWave);

                                    if (resultCode != ResultCode.Success)
                                    {
                                        IDialogService dialog = new DialogService();
                                        var res = new MessageDialogViewModel()
                                        {
                                            Description = General.Translate("DiagnosticOpenFailed") + " [" + General.Translate(ConfigID.CarrierWaveEnable.ToString()) + "]",
                                        };
                                        dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => {
                                            HomeReader.CWOff();
                                            _configurationViewModel.ResetDiagnosticEnableFlag();
                                        });
                                    }
                                }


                            }
                        }
                    }
                    else if (id == ConfigID.CarrierWaveAntenna)
                    {
                        // Antenna values arrive as "Antenna" followed by an ID; the prefix is
                        // stripped, so "Antenna2" is stored as "2".
                        TagAccessConfig.DiagnosticConfig.UpdateCarrierWave(model, id, value.Replace("Antenna", ""));
                    }
                    else
                    {
                        TagAccessConfig.DiagnosticConfig.UpdateCarrierWave(model, id, value);
                    }
                    break;
                // Same pattern as the carrier wave, with a duration added; a failure also ends
                // with CWOff.
                case TagAccessConfigType.TxRandomDataSetting:
                    if (id == ConfigID.TxRandomDataEnable)
                    {
                        if (HomeReader != null)
                        {
                            if (HomeReader.DeviceType == DeviceType.RM300P)
                            {
                                HomeReader.CWOff();
                                if (value != "Off")
                                {
                                    string antenna = TagAccessConfig.DiagnosticConfig.RM300P.TxRandomDataConfig.AntennaId;
                                    int power = TagAccessConfig.DiagnosticConfig.RM300P.TxRandomDataConfig.PowerLevel * 100;
                                    string frequency = TagAccessConfig.DiagnosticConfig.RM300P.TxRandomDataConfig.Frequency;
                                    string duration = TagAccessConfig.DiagnosticConfig.RM300P.TxRandomDataConfig.Duration;
                                    TxRandData txRandData = new TxRandData(new CarrierWave(byte.Parse(antenna), (ushort)power, uint.Parse(frequency)), uint.Parse(duration));
                                    ResultCode resultCode = HomeReader.TxRandomData(txRandData);

                                    if (resultCode != ResultCode.Success)
                                    {
                                        IDialogService dialog = new DialogService();
                                        var res = new MessageDialogViewModel()
                                        {
                                            Description = General.Translate("DiagnosticOpenFailed") + " [" + General.Translate(ConfigID.TxRandomDataEnable.ToString()) + "]",
                                        };
                                        dialog.ShowDialog(General.Translate("HomeTitle"), res, (string result) => {
                                            HomeReader.CWOff();
                                            _configurationViewModel.ResetDiagnosticEnableFlag();
                                        });
                                    }
                                }
                            }
                        }
                    }
                    else if (id == ConfigID.TxRandomDataAntenna)
                    {
                        TagAccessConfig.DiagnosticConfig.UpdateTxRandomData(model, id, value.Replace("Antenna", ""));
                    }
                    else
                    {
                        TagAccessConfig.DiagnosticConfig.UpdateTxRandomData(model, id, value);
                    }
                    break;
                // After an app setting changes, the dependent binding is raised for the IDs that
                // have one.
                case TagAccessConfigType.AppSettings:
                    TagAccessConfig.AppSettingsConfig.ChangeSetting(id, value);

                    if (id == ConfigID.Password)
                    {
                        NotifyPasswordChanged();
                    }
                    else if (id == ConfigID.Notification)
                    {
                        NotifyPropertyChanged("NotificationImage");
                    }
                    else if (id == ConfigID.NotifyConnected)
                    {
                        NotifyPropertyChanged("NotifyConnectImage");
                    }
                    else if (id == ConfigID.NotifyDisconnected)
                    {
                        NotifyPropertyChanged("NotifyDisconnectImage");
                    }
                    else if (id == ConfigID.NotifyLowBattery)
                    {
                        NotifyPropertyChanged("NotifyLowBatteryImage");
                    }
                    break;
            }

            // Page refresh after a config edit: a full device sync, plus extra lists for profile,
            // editing-type, reset and tag-option IDs.
            if (configType != TagAccessConfigType.HomeDeviceSetting)
            {
                if (_configurationViewModel != null)
                {
                    _configurationViewModel.SyncDevice(TagAccessConfig);

                    if (id == ConfigID.ProfileName || id == ConfigID.AddProfile || id == ConfigID.RemoveProfile)
                    {
                        _configurationViewModel.UpdateProfileList();
                        _configurationViewModel.UpdateDataWedge();
                        _configurationViewModel.UpdateTagOperations();
                    }
                    else if (id == ConfigID.DataEditingType)
                    {
                        _configurationViewModel.UpdateDataWedgeRuleEdit();
                        _configurationViewModel.UpdateDataWedgeDebug();
                    }
                    else if (id == ConfigID.ResetToDefault)
                    {
                        _configurationViewModel.UpdateCustomDefault();
                    }
                    else if (id == ConfigID.InventoryOptions || id == ConfigID.TagOperationOptions)
                    {
                        _configurationViewModel.UpdateTagOperations();
                    }
                }
                ConfigUtil.SaveConfig(TagAccessConfig);
            }
        }

        /// <summary>
        /// Applies an add, remove, update or switch of a data-editing action, refreshes the page
        /// and saves. Basic editing refreshes the whole data-wedge view; other editing types
        /// refresh only the action list. Unlike UpdataConfig, it expects the configuration page to
        /// exist.
        /// </summary>
        public void UpdateDataEditingActionConfig(DeviceType model, DataEditingActionEventArgs e)
        {
            switch (e.ConfigAction)
            {
                case ConfigActionType.Add:
                    TagAccessConfig.DataWedgeConfig.AddAction(model, e);
                    break;
                case ConfigActionType.Remove:
                    TagAccessConfig.DataWedgeConfig.RemoveAction(model, e);
                    break;
                case ConfigActionType.Update:
                    TagAccessConfig.DataWedgeConfig.UpdateAction(model, e);
                    break;
                case ConfigActionType.Switch:
                    TagAccessConfig.DataWedgeConfig.SwitchAction(model, e);
                    break;
            }

            _configurationViewModel.SyncDevice(TagAccessConfig);

            if (e.DataEditingType == DataEditingType.Basic)
            {
                _configurationViewModel.UpdateDataWedge();
            }
            else
            {
                _configurationViewModel.UpdateDataWedgeActionList();
            }

            _configurationViewModel.UpdateDataWedgeDebug();
            ConfigUtil.SaveConfig(TagAccessConfig);
        }

        /// <summary>
        /// Same flow for advanced rules: apply the change, refresh the rule editor and debug view,
        /// then save.
        /// </summary>
        public void UpdateDataEditingRuleConfig(DeviceType model, DataEditingRuleEventArgs e)
        {
            switch (e.ConfigRule)
            {
                case ConfigRuleType.Add:
                    TagAccessConfig.DataWedgeConfig.AddRule(model, e);
                    break;
                case ConfigRuleType.Remove:
                    TagAccessConfig.DataWedgeConfig.RemoveRule(model, e);
                    break;
                case ConfigRuleType.Rename:
                    TagAccessConfig.DataWedgeConfig.RenameRule(model, e);
                    break;
                case ConfigRuleType.Enable:
                    TagAccessConfig.DataWedgeConfig.EnableRule(model, e);
                    break;
                case ConfigRuleType.Switch:
                    TagAccessConfig.DataWedgeConfig.SwitchRule(model, e);
                    break;
            }

            _configurationViewModel.SyncDevice(TagAccessConfig);
            _configurationViewModel.UpdateDataWedgeRuleEdit();
            _configurationViewModel.UpdateDataWedgeDebug();
            ConfigUtil.SaveConfig(TagAccessConfig);
        }

        /// <summary>
        /// Writes the RFID settings of a named profile to a connected reader. The name must be in
        /// the model's profile list; an unknown name writes nothing and leaves the cache unchanged.
        /// The write runs on a pool task that this thread waits for, and the cache is updated
        /// inside it only after the assignment succeeds. Failures are logged.
        /// </summary>
        private void SetupProfile(string profileName)
        {
            if (HomeReader == null || HomeReader.ConnectState != ConnectState.Connected)
            {
                Logger.Info("Home reader does not ready, skip setup profile");
                return;
            }

            Logger.Info("+++ Set profile - " + profileName);

            try
            {
                // _profileName is cleared on every connect and after every profile edit, so the
                // first profile after either is always pushed. After that, repeated requests for
                // the same profile are skipped.
                if (_profileName == profileName)
                {
                    return;
                }

                List<string> profileList = TagAccessConfig.ProfileConfig.GetProfileList(HomeReader.DeviceType);
                foreach (string name in profileList)
                {
                    if (name == profileName)
                    {
                        Logger.Trace("+++ Setting profile - " + profileName);
                        Task.Run(() =>
                        {
                            HomeReader.BaseUHF.RFIDConfig = TagAccessConfig.ProfileConfig.GetRFIDConfig(HomeReader.DeviceType, name);
                            _profileName = profileName;
                        }).Wait();
                        Logger.Trace("--- Setting profile - " + profileName);
                        break;
                    }
                }


            }
            catch (Exception exception)
            {
                Logger.Error(string.Format("Setup Profile ({0}) Exception: {1}", profileName, exception));
            }
            Logger.Info("--- Set profile - " + profileName);
        }

        /// <summary>
        /// Chooses the profile the current page needs and writes it through ExecuteTask: the active
        /// data-wedge profile, the tag-operation profile for tag operations, or the inventory
        /// profile otherwise. For models General.IsDevice accepts, it also sets the display
        /// read-once mode directly: from config in data-wedge mode, on for tag operations unless
        /// the find button is active, and off for inventory. Errors are swallowed.
        /// </summary>
        private void SetPageProfileSettings(bool isTagOperation = false)
        {
            try
            {

                if (HomeReader != null)
                {
                    if (HomeReader.ConnectState == ConnectState.Connected)
                    {
                        if (_isDataWedge)
                        {
                            ExecuteTask(() =>
                            {
                                SetupProfile(TagAccessConfig.DataWedgeConfig.GetActiveProfile(HomeReader.DeviceType));
                            });

                            if (General.IsDevice(HomeReader.DeviceType))
                            {
                                if (TagAccessConfig.ReadOnce(HomeReader.DeviceType))
                                {
                                    HomeReader.DisplayTags = new DisplayTags(ReadOnceState.Enable, BeepAndVibrateState.Disable);
                                }
                                else
                                {
                                    HomeReader.DisplayTags = new DisplayTags(ReadOnceState.Disable, BeepAndVibrateState.Disable);
                                }
                            }
                        }
                        else if (isTagOperation)
                        {
                            ExecuteTask(() =>
                            {
                                SetupProfile(TagAccessConfig.TagOperationsConfig.GetTagOperationProfile(HomeReader.DeviceType));
                            });
                            if (General.IsDevice(HomeReader.DeviceType))
                            {
                                if (_configurationViewModel.GetFindTagOperationsButtonState())
                                {
                                    HomeReader.DisplayTags = new DisplayTags(ReadOnceState.Disable, BeepAndVibrateState.Disable);
                                }
                                else
                                {
                                    HomeReader.DisplayTags = new DisplayTags(ReadOnceState.Enable, BeepAndVibrateState.Disable);
                                }
                            }
                        }
                        else
                        {
                            ExecuteTask(() => {
                                SetupProfile(TagAccessConfig.TagOperationsConfig.GetInventoryProfile(HomeReader.DeviceType));
                            });
                            if (General.IsDevice(HomeReader.DeviceType))
                            {
                                HomeReader.DisplayTags = new DisplayTags(ReadOnceState.Disable, BeepAndVibrateState.Disable);
                            }
                        }
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// Types each queued string as simulated keystrokes into the window that has focus.
        /// Positions of CR LF pairs and tabs are found first, and those become Enter and Tab
        /// presses. Copy-paste mode enters each text run whole; typing mode sends one character at
        /// a time with a pause. Copy-paste is forced whenever read-once is off.
        /// </summary>
        private void DataOutputThread(CancellationToken token)
        {
            Logger.Info("+++ DataOutputThread");

            InputSimulator simulator = new InputSimulator();

            string split_token = "\r\n";
            int split_token_length = split_token.Length;
            string spacebar_token = "\t";
            int spacebar_token_length = spacebar_token.Length;

            while (!token.IsCancellationRequested)
            {
                Thread.Sleep(1);

                string s = null;
                lock (_outputQueue)
                {
                    if (_outputQueue.Count > 0)
                    {
                        s = _outputQueue.Dequeue();
                    }
                }

                if (s != null)
                {
                    try
                    {
                        OutputMethodType outputMethod = TagAccessConfig.OutputMethod(HomeReader.DeviceType);
                        int typingDuration = TagAccessConfig.Duration(HomeReader.DeviceType);
                        if (TagAccessConfig.ReadOnce(HomeReader.DeviceType) == false)
                        {
                            outputMethod = OutputMethodType.CopyPaste;
                        }
                        string strtmp;

                        strtmp = s;
                        // Finds each token's index in the original string. The search runs on a
                        // copy with earlier tokens removed, then adds back i token lengths. For A,
                        // CR LF, B, CR LF, C the copy yields 1 and then 2, so the positions are 1
                        // and 2 + 2 = 4.
                        int split_token_num = s.Split(split_token).Length - 1;
                        int[] splitpos = new int[split_token_num];
                        for (int i = 0; i < split_token_num; i++)
                        {
                            splitpos[i] = strtmp.IndexOf(split_token);
                            strtmp = strtmp.Remove(splitpos[i], split_token_length);
                            splitpos[i] = splitpos[i] + i * split_token_length;
                        }
                        
                        strtmp = s;
                        int spacebar_token_num = s.Split(spacebar_token).Length - 1;
                        int[] spacebarpos = new int[spacebar_token_num];
                        for (int i = 0; i < spacebar_token_num; i++)
                        {
                            spacebarpos[i] = strtmp.IndexOf(spacebar_token);
                            strtmp = strtmp.Remove(spacebarpos[i], spacebar_token_length);
                            spacebarpos[i] = spacebarpos[i] + i * spacebar_token_length;
                        }

                        // Walks the string. At a token position it presses Enter or Tab and skips
                        // the token; elsewhere it enters the next text piece whole and jumps past
                        // it. A zero-length piece, from a leading token or two adjacent tokens,
                        // advances the piece index without moving the position.
                        if (outputMethod == OutputMethodType.CopyPaste)
                        {
                            // Copy and paste
                            string[] text = Regex.Split(s, split_token + "|" + spacebar_token);
                            int text_idset = 0;

                            for (int i = 0; i < s.Length; i++)
                            {
                                if (Array.IndexOf(splitpos, i) > -1)
                                {
                                    simulator.Keyboard.KeyPress(VirtualKeyCode.RETURN);
                                    i = i + split_token_length - 1;
                                }
                                else if (Array.IndexOf(spacebarpos, i) > -1)
                                {
                                    simulator.Keyboard.KeyPress(VirtualKeyCode.TAB);
                                    i = i + spacebar_token_length - 1;
                                }
                                else
                                {
                                    int text_length = text[text_idset].Length;
                                    if (text_length != 0)
                                    {
                                        simulator.Keyboard.TextEntry(text[text_idset]);
                                        i = i + text_length;
                                    }

                                    i = i - 1;
                                    text_idset = text_idset + 1;
                                }

                            }
                        }
                        else
                        {
                            // Waits typingDuration milliseconds before every keystroke after the
                            // first, Enter and Tab included.
                            for (int i = 0; i < s.Length; i++)
                            {
                                if (i > 0)
                                {
                                    Thread.Sleep(typingDuration);
                                }

                                if (Array.IndexOf(splitpos, i) > -1)
                                {
                                    simulator.Keyboard.KeyPress(VirtualKeyCode.RETURN);
                                    i = i + split_token_length - 1;
                                }
                                else if (Array.IndexOf(spacebarpos, i) > -1)
                                {
                                    simulator.Keyboard.KeyPress(VirtualKeyCode.TAB);
                                    i = i + spacebar_token_length - 1;
                                }
                                else
                                {
                                    string text = s.Substring(i, 1);
                                    byte[] ascii_byte = Encoding.UTF8.GetBytes(text);
                                    // Printable one-byte characters (32 to 127) are pressed as key
                                    // combinations, with keys released in reverse order. One-byte
                                    // control characters are entered as text. Characters that take
                                    // more than one UTF-8 byte are not typed in this mode.
                                    if (ascii_byte.Length <= 1)
                                    {
                                        byte ascii = ascii_byte[0];
                                        if (ascii >= 32 && ascii <= 127)
                                        {
                                            VirtualKeyCode[] vk = General.GetVirtualKeyCodes((char)ascii);
                                            for (int j = 0; j < vk.Length; j++)
                                            {
                                                simulator.Keyboard.KeyDown(vk[j]);
                                            }
                                            for (int j = vk.Length - 1; j >= 0; j--)
                                            {
                                                simulator.Keyboard.KeyUp(vk[j]);
                                            }
                                        }
                                        else
                                        {
                                            simulator.Keyboard.TextEntry(text);
                                        }
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception exception)
                    {
                        // A failure drops the rest of that string; the loop continues with the
                        // next one.
                        Logger.Error(string.Format("DataOutputThread exception - {0}", exception));
                    }
                }
            }
            Logger.Info("--- DataOutputThread");
        }

        /// <summary>
        /// Formats the timestamp as configured, then applies either the single "Default" basic rule
        /// or the active advanced rules in order.
        /// </summary>
        private string ExecuteDataEditing(string src, DateTime dateTime, string rssi)
        {
            string ts = General.ConvertTimestamp(dateTime, TagAccessConfig.GeDataEditingOptionsConfig(HomeReader.DeviceType).Timestamp);

            if (TagAccessConfig.DataWedgeConfig.GetActiveDataEditingType(HomeReader.DeviceType) == DataEditingType.Basic)
            {
                return General.ExecuteBasicRule(src, ts, rssi, TagAccessConfig.GeDataEditingOptionsConfig(HomeReader.DeviceType).GetRule(DataEditingType.Basic, "Default"));
            }
            else
            {
                return ExecuteAdvancedRules(src, ts, rssi, TagAccessConfig.GeDataEditingOptionsConfig(HomeReader.DeviceType).GetActiveRules());
            }
        }

        /// <summary>
        /// Chains rules, each receiving the previous rule's output. A null rule list returns the
        /// input unchanged. A rule returning null ends the chain with null, which OnTagRead treats
        /// as nothing to output.
        /// </summary>
        private string ExecuteAdvancedRules(string src, string dateTime, string rssi, List<DataEditingRule> rules)
        {
            if (rules == null)
            {
                return src;
            }
            string dst = src;

            foreach (DataEditingRule rule in rules)
            {
                string rule_dst = General.ExecuteAdvancedRule(dst, dateTime, rssi, rule);
                if (rule_dst == null)
                {
                    return null;
                }
                else
                {
                    dst = rule_dst;
                }
            }

            return dst;
        }

        public void DisableDiagnostics()
        {
            _configurationViewModel.DisableDiagnostics();
        }

        /// <summary>
        /// Shutdown order: cancel the loops and wait until the detection loop has exited, while the
        /// other loops only see the cancellation. Then stop any settings sync, detach the
        /// detector's events and dispose it, remove the static system-event handlers, release the
        /// reader, dispose the configuration page and forget the home device.
        /// </summary>
        private void Release()
        {
            Logger.Info("+++ Release");

            _threadCancelToken.Cancel();
            while (_canDisposeDetect == false)
            {
                Thread.Sleep(10);
            }
            _threadCancelToken.Dispose();

            // A running sync is told to stop by clearing IsSyncing, with a 100 ms pause before its
            // event is detached.
            if (_readerSetting.IsSyncing)
            {
                Logger.Info("Stop syncing");
                _readerSetting.IsSyncing = false;
                Thread.Sleep(100);
            }

            _readerSetting.SyncFinishedEvent -= OnSyncFinished;
            _readerSetting.Dispose();

            try
            {
                if (_detectDevice != null)
                {
                    Thread.Sleep(100);
                    _detectDevice.DetectDeviceEvent -= OnDetectDevice;
                    _detectDevice.SerialDeviceDetectFinished -= OnSerialDeviceDetectFinished;
                    _detectDevice.BluetoothDeviceDetectFinished -= OnBluetoothDeviceDetectFinished;
                    _detectDevice.Dispose();
                    _detectDevice = null;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(string.Format("Release detectDevice exception: {0}", exception));
            }

            _detectedSerialDevices.Clear();
            _detectedBluetoothDevices.Clear();

            // Removal works with new delegates because delegates to the same static method compare
            // equal.
            Microsoft.Win32.SystemEvents.SessionSwitch -= new Microsoft.Win32.SessionSwitchEventHandler(SystemSessionSwitch);
            Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(SystemPowerModeChanged);

            ReleaseHomeReader();

            Thread.Sleep(100);
            Logger.Info("Dispose configuration view model");
            _configurationViewModel?.Dispose();

            Thread.Sleep(100);
            _homeDevice = null;

            Logger.Info("--- Release");
        }

        /// <summary>
        /// Detaches every handler attached when the reader was created or connected, disposes the
        /// reader and clears the shared reference. With no reader it only logs.
        /// </summary>
        private void ReleaseHomeReader()
        {
            Logger.Info("+++ ReleaseHomeReader");

            if (HomeReader != null)
            {
                HomeReader.TemperatureEvent -= OnTemperatureEvent;
                HomeReader.BatteryStateEvent -= OnBatteryStateEvent;
                HomeReader.ConnectStateChangedEvent -= OnConnectStateChangedEvent;
                HomeReader.ActionStateChangedEvent -= OnActionChangeEvent;
                HomeReader.KeyStateEvent -= OnKeyEvent;
                HomeReader.NotifyEvent -= OnNotifyEvent;

                if (HomeReader.BaseUHF != null)
                {
                    HomeReader.BaseUHF.TagReadEvent -= OnTagRead;
                    HomeReader.BaseUHF.AccessResultEvent -= OnAccessResult;

                    if (HomeReader.DeviceType == DeviceType.RM300P)
                    {
                        HomeReader.BaseUHF.InventoryDoneEvent -= OnInventoryDoneEvent;
                    }
                }

                Logger.Trace("+++ Dispose Home Reader");
                HomeReader.Dispose();
                Logger.Trace("--- Dispose Home Reader");

                HomeReader = null;
            }

            Logger.Info("--- ReleaseHomeReader");
        }

        /// <summary>
        /// The library log hook is removed last, so messages logged during Release are still
        /// forwarded.
        /// </summary>
        public void Dispose()
        {
            Release();

            Logger.Info("Close logger");
            UHFReader.LogEvent -= OnLogEvent;
        }

        #region ASYNCHRONOUS
        /// <summary>
        /// Together these form a one-slot queue: ExecuteTask blocks its caller until the previous
        /// action has finished, then starts the new one on the pool. Reader setting actions
        /// therefore run one at a time, in call order.
        /// </summary>
        private void WaitTask()
        {
            taskSetReader?.Wait();
        }

        private void ExecuteTask(Action action)
        {
            WaitTask();
            taskSetReader = Task.Run(action);
        }
        #endregion

        #region FIND_DEVICE
        /// <summary>
        /// Asks the reader to signal with sound and vibration, queued behind other reader actions;
        /// errors are logged.
        /// </summary>
        public void OnFindDevice()
        {
            ExecuteTask(() =>
            {
                try
                {
                    if (HomeReader != null)
                    {
                        HomeReader.FindDevice = new FindDevice(FindDeviceMode.Audio | FindDeviceMode.Vibration, 10);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("Find Device Exception: {0}", e));
                }
            });
        }
        #endregion

        /// <summary>
        /// Forgets the home device. It clears every saved field and drops the reader, through
        /// Disconnect when connected so the disconnect handler releases it. Without a reader a
        /// NoHomeDevice notification is sent instead. Finally it clears the home mark on the home
        /// page and returns there.
        /// </summary>
        public void OnDisconnect()
        {
            HomeDeviceSerialNumber = "";
            HomeDeviceMAC = "";
            HomeDeviceModel = DeviceType.None;
            HomeDeviceConnectType = ConnectType.None;
            HomeDeviceAddress = "";
            if (HomeReader != null)
            {
                if (HomeReader.ConnectState == ConnectState.Connected)
                {
                    HomeReader.Disconnect();
                }
                else
                {
                    ReleaseHomeReader();
                }
            } else
            {
                _notificationService.Notify(NotificationType.NoHomeDevice);
            }

            _homeDevice = null;
            _homeViewModel.ChangeHomeDeviceViaSerialNumber(null);
            ShowHome();
        }

        #region EXTEND
        /// <summary>
        /// Toggles the window between MinWidth and 1920 pixels wide, at 1080 high, by raising
        /// ResizeRequested.
        /// </summary>
        public void OnExtend()
        {
            int width = IsExtended ? int.Parse(MinWidth) : 1920;

            OnResize(width, 1080);

            _configurationViewModel.ShowDeviceConfig(IsExtended);
        }

        /// <summary>
        /// Lets the view set the configuration page layout; it does nothing before the page exists.
        /// </summary>
        public void InitExtended(bool isExtended)
        {
            _configurationViewModel?.ShowDeviceConfig(isExtended);
        }

        /// <summary>
        /// The stored width feeds IsExtended.
        /// </summary>
        public void SizeChanged(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Raises ResizeRequested for the view; nothing happens when no handler is attached.
        /// </summary>
        private void OnResize(double width, double height)
        {
            ResizeRequested?.Invoke(this, new ResizeRequestedEventArgs(width, height));
        }
        #endregion
    }
}
