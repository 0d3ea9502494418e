/*
 * Wraps a transport in a device-specific reader and turns the device's raw events into
 * reader-level behaviour. The constructor picks the device class from the connect type and device
 * type. For an Unknown serial device it instead queues one probe per candidate type, and those
 * probes run one after another. Key presses arm short delayed timers that raise trigger key
 * events. An Inventory6c action starts a background thread that drives the device display with a
 * scan animation or a tag count, and a Stop action joins those threads and shows the final result.
 * On connect the reader either only identifies the device (detect mode) or starts it, runs
 * InitReader and launches a keep-alive loop that polls battery and temperature when no event has
 * arrived within CheckInterval.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using evroBex.Device;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Transport;
using evroBex.Util.Diagnotics;

namespace evroBex.Reader
{
    public class UHFReader : BaseReader
    {
        /// <summary>
        /// Cancels the keep-alive polling task; it is replaced on each normal connect and cancelled
        /// on disconnect.
        /// </summary>
        private CancellationTokenSource _keepAliveCancelToken;

        /// <summary>
        /// Pending probes for an Unknown serial device; only index 0 runs at a time, and finished
        /// probes are removed from the front.
        /// </summary>
        private List<DetectDevice> _detectDevices;

        /// <summary>
        /// Relays each probe result reported by a DetectDevice.
        /// </summary>
        public event EventHandler<DetectDeviceEventArgs> DetectDeviceEvent;

        /// <summary>
        /// Raised when the probe queue runs out, or when the address is already in the detected
        /// list and no further probe is needed.
        /// </summary>
        public event EventHandler<DetectDeviceEventArgs> DetectFinishedEvent;

        /// <summary>
        /// Static, so a single subscription receives log entries from every reader; OnLogEvent
        /// passes null as the sender.
        /// </summary>
        public static event EventHandler<LogEventArg> LogEvent;

        /// <summary>
        /// Reads and writes the shared logger level directly, so it applies to all readers.
        /// </summary>
        public static LogLevel LogLevel
        {
            get => uniLogger.Level;
            set => uniLogger.Level = value;
        }

        /// <summary>
        /// The thread and stop-event fields are static, so they are shared by all UHFReader
        /// instances; a null thread field means no such thread is running, and each thread is only
        /// started when its field is null.
        /// </summary>
        private static Thread _inventoryThread;

        /// <summary>
        /// Set to end InventoryThread; its 100 ms wait is also the loop period.
        /// </summary>
        private static ManualResetEvent _inventoryStopEvent;

        /// <summary>
        /// Runs the "Scan" animation while no tag has been read.
        /// </summary>
        private static Thread _displayScanThread;

        private static ManualResetEvent _displayScanStopEvent;

        /// <summary>
        /// Non-null while a key-down delay is armed; the null check in StartActionInventoryTimer
        /// keeps a second press from arming a second delay.
        /// </summary>
        private CancellationTokenSource _actionInventoryCancelToken;
        
        /// <summary>
        /// Same role for the key-up delay started by StartActionStopTimer.
        /// </summary>
        private CancellationTokenSource _actionStopCancelToken;

        /// <summary>
        /// Number of extra attempts after a failed identify call, so each identify step in detect
        /// mode runs at most twice.
        /// </summary>
        private readonly int RETRY_COUNT = 1;

        /// <summary>
        /// Copied from ReadOnce by GetDisplayTags; true shows the first tag read, false shows a
        /// running count of distinct tags.
        /// </summary>
        private bool _readOnce = true;

        /// <summary>
        /// Set once the scan animation has drawn on the display, so a Stop with no tags knows it
        /// must clear or overwrite that text.
        /// </summary>
        private bool _resetDisplay = false;

        /// <summary>
        /// Copied from BeepAndVibrate; SetBeepAndVibrate does nothing while it is false.
        /// </summary>
        private bool _doBeepAndVibrate = true;

        /// <summary>
        /// Whether the trigger key is currently held; the delayed timers check it after their wait
        /// to decide whether to raise the synthetic key event.
        /// </summary>
        private bool _isPressKey = false;
        
        /// <summary>
        /// EPCs read during the current inventory: at most one in read-once mode, otherwise each
        /// distinct EPC once; cleared on Stop and on disconnect.
        /// </summary>
        private List<string> _tagsList = new List<string>();

        /// <summary>
        /// Count last written to the display in multi-read mode, so the display and beep only
        /// update when the list has grown.
        /// </summary>
        private int _tagsCount;

        /// <summary>
        /// Bluetooth accepts only RP902; serial accepts RP902, RM300P or Unknown; any other
        /// combination throws ReaderException with NotSupported.
        /// </summary>
        public UHFReader(BaseTransport baseTransport) : base(baseTransport)
        {
            TAG = "UHFReader";
            _detectDevices = new List<DetectDevice>();

            switch (baseTransport.ConnectType)
            {
                case ConnectType.Bluetooth:
                    if (baseTransport.DeviceType == DeviceType.RP902)
                        BaseDevice = new DeviceRP902(this, baseTransport);
                    else
                        throw new ReaderException(ResultCode.NotSupported);
                    break;
                case ConnectType.Serial:
                    switch(baseTransport.DeviceType)
                    {
                        case DeviceType.RP902:
                            BaseDevice = new DeviceRP902(this, baseTransport);
                            break;
                        case DeviceType.RM300P:
                            BaseDevice = new DeviceRM300P(this, baseTransport);
                            break;
                        case DeviceType.Unknown:
                            // Unknown over serial makes one probe for each device type built above
                            // (RP902, RM300P), all on the same address and baud rate, and leaves
                            // BaseDevice null until a probe succeeds.
                            var transportSerial = (TransportSerial)baseTransport;
                            foreach (DeviceType deviceType in new[] { DeviceType.RP902, DeviceType.RM300P })
                            {
                                var detectDevice = new DetectDevice(new TransportSerial(deviceType, transportSerial.Address, transportSerial.BaudRate));
                                detectDevice.DetectDeviceEvent += OnDetectDeviceEvent;
                                detectDevice.DetectFinishedEvent += OnDetectFinishedEvent;
                                _detectDevices.Add(detectDevice);
                            }
                            break;
                        default:
                            throw new ReaderException(ResultCode.NotSupported);
                    }
                    break;
                default:
                    throw new ReaderException(ResultCode.NotSupported);
            }

            // In the Unknown case BaseDevice is still null here, so no device handlers are
            // attached and the probes report through the detect events instead.
            if (BaseDevice != null)
            {
                BaseDevice.ConnectStateChangeEvent += OnConnectStateChangeEvent;
                BaseDevice.BatteryStateEvent += OnBatteryStateEvent;
                BaseDevice.TemperatureEvent += OnTemperatureEvent;
                BaseDevice.ActionStateChangeEvent += OnActionStateChangeEvent;
                BaseDevice.SubEvent += OnSubEvent;
                BaseDevice.KeyEvent += OnKeyEvent;
                BaseDevice.NotifyEvent += OnNotifyEvent;
            }
        }

        /// <summary>
        /// The finalizer passes false, so Dispose skips unhooking events and releasing the device,
        /// UHF module, transport and probes.
        /// </summary>
        ~UHFReader()
        {
            Dispose(false);
        }
        
        /// <summary>
        /// When true, a Connected transport is only identified (serial number, Bluetooth MAC, name)
        /// and InitReader is not run.
        /// </summary>
        public bool DetectDevice { get; set; } = false;

        /// <summary>
        /// Starts only the first queued probe, on a pool thread; the remaining probes are chained
        /// from OnDetectFinishedEvent. Does nothing when no probe was queued.
        /// </summary>
        public void StartDetect()
        {
            if (_detectDevices.Count > 0)
            {
                System.Threading.Tasks.Task.Run(() => {
                    _detectDevices[0].StartDetect();
                });
            }
        }

        /// <summary>
        /// Unhooks and disposes every probe, then sets the list to null, whereas Dispose only
        /// clears it.
        /// </summary>
        public void StopDetect()
        {
            if(_detectDevices != null)
            {
                foreach (var item in _detectDevices)
                {
                    item.DetectDeviceEvent -= OnDetectDeviceEvent;
                    item.DetectFinishedEvent -= OnDetectFinishedEvent;
                    item.Dispose();
                }

                _detectDevices.Clear();
                _detectDevices = null;
            }
        }

        private void OnDetectDeviceEvent(object sender, DetectDeviceEventArgs e)
        {
            TriggerDetectDeviceEvent(e);
        }

        /// <summary>
        /// Traced with the queue [RP902, RM300P]: when RP902 finishes it is removed; RM300P
        /// remains, and if this address is not yet in _detectedPortList RM300P is started and the
        /// method returns without raising DetectFinishedEvent. If the address was already recorded,
        /// RM300P is removed as well and the finish event is raised. When the queue is empty the
        /// detected port list is cleared before raising.
        /// </summary>
        private void OnDetectFinishedEvent(object sender, DetectDeviceEventArgs e)
        {
            if (_detectDevices.Count > 0)
                DisposeDevice();
            if (_detectDevices.Count > 0)
            {
                if (!_detectedPortList.Contains(BaseTransport.Address))
                {
                    _detectDevices[0].StartDetect();
                    return;
                }
                else
                {
                    DisposeDevice();
                }
            }
            else
            {
                ClearDetectedPortList();
            }

            TriggerDetectFinishedEvent(e);
        }

        /// <summary>
        /// Removes the front probe, the one that just ran; the callers check that the list is
        /// non-empty first.
        /// </summary>
        private void DisposeDevice()
        {
            _detectDevices[0].DetectDeviceEvent -= OnDetectDeviceEvent;
            _detectDevices[0].DetectFinishedEvent -= OnDetectFinishedEvent;
            _detectDevices[0].Dispose();
            _detectDevices.RemoveAt(0);
        }

        private void TriggerDetectDeviceEvent(DetectDeviceEventArgs e)
        {
            DetectDeviceEvent?.Invoke(this, e);
        }

        private void TriggerDetectFinishedEvent(DetectDeviceEventArgs e)
        {
            DetectFinishedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Static relay attached to uniLogger.LogEvent; Dispose detaches it.
        /// </summary>
        internal static void OnLogEvent(object sender, LogEventArg e)
        {
            LogEvent?.Invoke(null, e);
        }

        /// <summary>
        /// Runs after the device has started in a normal connect. The steps go in order: module id,
        /// UHF allocation, firmware version, serial number, UHF module init, then per-device
        /// naming. Any ReaderException is logged and returns false, and the caller then
        /// disconnects.
        /// </summary>
        protected override bool InitReader()
        {
            uniLogger.T(TAG, "+++ InitReader");
            System.Threading.Thread.Sleep(10);

            int moduleId;
            
            try
            {
                moduleId = BaseDevice.ModuleInfo(DeviceOptionType.RFID_UHF);

            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, String.Format("InitReader() - Failed to get RFID UHF module - {0}", ex));
                return false;
            }

            // BaseUHF is checked for null afterwards, so module init is skipped when nothing was
            // allocated for this module id.
            AllocateUHF(moduleId);

            try
            {
                _fwVersion = BaseDevice.Version;
                uniLogger.I(TAG, "Version : [" + _fwVersion + "]");
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, String.Format("InitReader() - Fail to get version - {0}", ex));
                return false;
            }

            try
            {
                _serialNo = BaseDevice.SerialNumber;
                uniLogger.I(TAG, "Serial Number : [" + _serialNo + "]");
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, String.Format("InitReader() - Fail to get serial number - {0}", ex));
                return false;
            }

            if (BaseUHF != null)
            {
                uniLogger.T(TAG, "Init UHF Module");
                if (!BaseUHF.InitModule())
                {
                    uniLogger.E(TAG, "InitReader() - Failed to initialize UHF module.");
                    return false;
                }
            }

            switch (this.DeviceType)
            {
                case DeviceType.RP902:
                    BaseTransport.MacAddress = ((DeviceRP902)BaseDevice).BluetoothMAC;
                    // The name is the device type plus the last four characters of a 12-character
                    // MAC; for example Substring(8) of a 12-character MAC gives its final 4. Any
                    // other length yields "RP902_".
                    DeviceName = String.Format("{0}_{1}", this.DeviceType, (BaseTransport.MacAddress.Length == 12) ?
                        BaseTransport.MacAddress.Substring(8) : "");
                    try
                    {
                        // Reading BatteryState is a request to the device; if it fails, init
                        // fails.
                        var battery = BatteryState;
                    }
                    catch (ReaderException ex)
                    {
                        uniLogger.E(TAG, String.Format("InitReader() - Failed to get battery state - {0}", ex));
                        return false;
                    }
                    break;
                case DeviceType.RM300P:
                    // Uses the last four characters of the serial number when it is longer than
                    // four; for example a 10-character serial takes Substring(6). Otherwise the
                    // name is just the type.
                    if (((DeviceRM300P)BaseDevice).SerialNumber.Length > 4)
                        DeviceName = String.Format("{0}_{1}", this.DeviceType, ((DeviceRM300P)BaseDevice).SerialNumber.Substring(((DeviceRM300P)BaseDevice).SerialNumber.Length - 4));
                    else
                        DeviceName = String.Format("{0}", this.DeviceType);
                    break;
                default:
                    break;
            }            

            uniLogger.T(TAG, "--- InitReader");
            return true;
        }

        private void OnConnectStateChangeEvent(object sender, ConnectStateEventArgs e)
        {
            TransportConnectStateEvent(sender, e);
        }

        /// <summary>
        /// Refreshes the display settings, resets the keep-alive counters, then records and relays
        /// the new state. RM300P returns before any thread or display handling.
        /// </summary>
        private void OnActionStateChangeEvent(object sender, ActionStateEventArgs e)
        {
            GetDisplayTags();
            uniLogger.I(TAG, String.Format("EVENT. OnActionStateChangeEvent([{0}], {1})", e.ResultCode, e.ActionState));

            // Any device event counts as a sign of life; KeepAliveThread compares _lastTime
            // against CheckInterval.
            _failCount = 0;
            _lastTime = DateTime.Now;

            ActionState = e.ActionState;     // new ActionState
            TriggerActionStateChangedEvent(e.ResultCode, e.ActionState, e.Data);

            if (DeviceType == DeviceType.RM300P)
                return;

            if (e.ResultCode == ResultCode.Success)
            {
                if (e.ActionState == ActionState.Inventory6c)
                {
                    // Repeated Inventory6c notifications reuse the running thread rather than
                    // starting another.
                    if(_inventoryThread == null)
                    {
                        _inventoryStopEvent = new ManualResetEvent(false);
                        _inventoryThread = new Thread(InventoryThread);
                        _inventoryThread.Start();
                    }
                }
                else if (e.ActionState == ActionState.Stop)
                {
                    // Cancels a pending key-up delay, since the device has already stopped.
                    StopActionStopTimer();

                    // Each thread is signalled, joined so it has exited, its event released, and
                    // the field nulled so the next Inventory6c starts fresh. The inventory thread
                    // goes first because it can start the scan thread.
                    if (_inventoryThread != null)
                    {
                        _inventoryStopEvent.Set();
                        _inventoryThread.Join();
                        _inventoryStopEvent.Dispose();
                        _inventoryStopEvent.Close();

                        _inventoryThread = null;
                    }

                    if(_displayScanThread != null)
                    {
                        _displayScanStopEvent.Set();
                        _displayScanThread.Join();
                        _displayScanStopEvent.Dispose();
                        _displayScanStopEvent.Close();

                        _displayScanThread = null;
                    }
                    
                    // Read-once mode shows the single tag with a beep. With no tag it clears the
                    // display, but only if the animation had drawn on it.
                    if (_readOnce)
                    {
                        if (_tagsList.Count > 0)
                        {
                            // The display and beep commands are sent between setting MultiCmdFlag
                            // true and false; each helper swallows its own failures.
                            SetMultiCmdFlag(true);
                            SetDisplayTag(_tagsList[0]);
                            SetBeepAndVibrate();
                            SetMultiCmdFlag(false);
                        }
                        else
                        {
                            if(_resetDisplay)
                            {
                                SetDisplayTag("");
                            }
                        }

                        _resetDisplay = false;
                    }
                    else
                    {
                        // In multi-read mode, when no tag was counted and the animation had drawn,
                        // the display is left showing "0 TAGs".
                        if (!_readOnce && _tagsCount == 0 && _resetDisplay)
                        {
                            SetDisplayTag("0 TAGs");
                            _resetDisplay = false;
                        }
                    }

                    // Resets the per-inventory state so the next run starts with an empty list and
                    // a zero count.
                    _tagsList.Clear();
                    _tagsCount = 0;
                }
                else if (e.ActionState == ActionState.DefaultParameter)
                {
                    // A successful DefaultParameter action stops the UHF module.
                    if (BaseUHF != null)
                    {
                        BaseUHF.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms until signalled. Read-once mode just keeps the animation running. In
        /// multi mode, once tags appear it stops the animation and updates on growth: with 2 shown
        /// and 3 now listed, it shows "3 TAGs", beeps and stores 3; on the next tick, still 3,
        /// nothing is sent.
        /// </summary>
        private void InventoryThread()
        {
            while (!_inventoryStopEvent.WaitOne(100))
            {
                if (_readOnce)
                {
                    if(_displayScanThread == null)
                    {
                        _displayScanStopEvent = new ManualResetEvent(false);
                        _displayScanThread = new Thread(DisplayScanThread);
                        _displayScanThread.Start();
                    }                    
                }
                else
                {
                    // Takes the count once per tick, since OnSubEvent adds to the list from the
                    // device's event path.
                    int count = _tagsList.Count;
                    string tagCount = count.ToString() + " TAGs";

                    if(count > 0)
                    {
                        if (_displayScanThread != null)
                        {
                            _displayScanStopEvent.Set();
                            _displayScanThread.Join();
                            _displayScanStopEvent.Dispose();
                            _displayScanStopEvent.Close();

                            _displayScanThread = null;
                        }

                        if (count > _tagsCount)
                        {
                            SetMultiCmdFlag(true);
                            SetDisplayTag(tagCount);
                            SetBeepAndVibrate();
                            SetMultiCmdFlag(false);

                            _tagsCount = count;
                        }

                        _resetDisplay = false;
                    }
                    else
                    {
                        // No tag yet, so the animation is started if it is not already running.
                        if (_displayScanThread == null)
                        {
                            _displayScanStopEvent = new ManualResetEvent(false);
                            _displayScanThread = new Thread(DisplayScanThread);
                            _displayScanThread.Start();
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Ticks every 100 ms; count runs 0 to 10, then resets and advances scanIndex through 0 to
        /// 3 cyclically. A frame is drawn only on the tick where count is 2 and the list is empty,
        /// so the first frame appears about 300 ms in and each later one about 1.1 s apart.
        /// </summary>
        private void DisplayScanThread()
        {
            int scanIndex = 0;
            int count = 0;

            while (!_displayScanStopEvent.WaitOne(100))
            {
                if(count == 2 && _tagsList.Count == 0)
                {
                    // Records that the display now holds animation text.
                    _resetDisplay = true;

                    switch (scanIndex)
                    {
                        case 0:
                            // All four frames are 7 characters, so SetDisplayTag centres them at
                            // the same position and the dots grow in place.
                            SetDisplayTag("Scan   ");
                            break;
                        case 1:
                            SetDisplayTag("Scan.  ");
                            break;
                        case 2:
                            SetDisplayTag("Scan.. ");
                            break;
                        case 3:
                            SetDisplayTag("Scan...");
                            break;
                        default:
                            break;
                    }
                }                

                if (count < 10)
                {
                    count++;
                }
                else
                {
                    count = 0;
                    scanIndex++;
                    if (scanIndex > 3)
                        scanIndex = 0;
                }
            }
        }

        /// <summary>
        /// Key-down delay: 100 ms in read-once mode, 200 ms otherwise. If the action is still Stop
        /// and the key is still held afterwards, it raises a KeyDown trigger event. Cancelling the
        /// token makes Task.Delay throw, and the empty catch swallows it so nothing escapes this
        /// async void method.
        /// </summary>
        private async void StartActionInventoryTimer()
        {
            try
            {
                int delay = 0;

                if (_readOnce)
                {
                    delay = 100;
                }
                else
                {
                    delay = 200;
                }

                if (_actionInventoryCancelToken == null)
                {
                    _actionInventoryCancelToken = new CancellationTokenSource();
                    await System.Threading.Tasks.Task.Delay(delay, _actionInventoryCancelToken.Token);

                    if (ActionState == ActionState.Stop)
                    {
                        if(_isPressKey)
                            TriggerKeyEvent(KeyState.KeyDown, KeyType.Trigger, null);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The IsCancellationRequested check skips a source that was already cancelled; otherwise
        /// it cancels, disposes and nulls it.
        /// </summary>
        private void StopActionInventoryTimer()
        {
            if (_actionInventoryCancelToken != null && _actionInventoryCancelToken.IsCancellationRequested == false)
            {
                _actionInventoryCancelToken.Cancel();
                _actionInventoryCancelToken.Dispose();
                _actionInventoryCancelToken = null;
            }
        }


        /// <summary>
        /// Key-up delay: none in read-once mode, 300 ms otherwise. If inventory is still running
        /// and the key is still released afterwards, it raises a KeyUp trigger event.
        /// </summary>
        private async void StartActionStopTimer()
        {
            try
            {
                int delay = 0;

                if (_readOnce)
                {
                    delay = 0;
                }
                else
                {
                    delay = 300;
                }

                if (_actionStopCancelToken == null)
                {
                    _actionStopCancelToken = new CancellationTokenSource();
                    await System.Threading.Tasks.Task.Delay(delay, _actionStopCancelToken.Token);

                    if (ActionState == ActionState.Inventory6c)
                    {
                        if (!_isPressKey)
                            TriggerKeyEvent(KeyState.KeyUp, KeyType.Trigger, null);
                    }
                }
            }
            catch
            { }
        }

        private void StopActionStopTimer()
        {
            if (_actionStopCancelToken != null && _actionStopCancelToken.IsCancellationRequested == false)
            {
                _actionStopCancelToken.Cancel();
                _actionStopCancelToken.Dispose();
                _actionStopCancelToken = null;
            }
        }

        /// <summary>
        /// Device errors are swallowed so a failed flag write never interrupts the display
        /// sequence.
        /// </summary>
        private void SetMultiCmdFlag(bool flag)
        {
            try
            {
                BaseDevice.MultiCmdFlag = flag;
            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// Centres text shorter than 16 characters by shifting the base position 0xA0: "3 TAGs" (6
        /// chars) adds 5, giving 0xA5; "Scan   " (7 chars) adds 4; an empty string adds 8 and sends
        /// no characters. Text of 16 or more starts at 0xA0.
        /// </summary>
        private void SetDisplayTag(string output)
        {
            try
            {
                int pos = 0xA0;
                int charCount = output.Length;

                if (charCount < 16)
                {
                    pos = pos + (16 - charCount) / 2;
                }

                BaseDevice.DisplayOutput = new Device.Params.DisplayOutput((byte)pos, output.ToCharArray());
            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// Sends one VibrateBeep request with argument 1, only when enabled.
        /// </summary>
        private void SetBeepAndVibrate()
        {
            try
            {
                if (_doBeepAndVibrate)
                {
                    BaseDevice.FindDevice = new Device.Params.FindDevice(FindDeviceMode.VibrateBeep, 1);
                }
            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// If reading either property throws, the previous values are kept.
        /// </summary>
        private void GetDisplayTags()
        {
            try
            {
                _readOnce = ReadOnce;
                _doBeepAndVibrate = BeepAndVibrate;
            }
            catch
            {

            }
        }

        private void OnBatteryStateEvent(object sender, BatteryStateEventArgs e)
        {
            uniLogger.I(TAG, String.Format("EVENT. OnBatteryStateEvent({0})", e.Battery));
            _failCount = 0;
            _lastTime = DateTime.Now;
            TriggerBatteryStateEvent(e.Battery, e.Data);
        }

        /// <summary>
        /// A blank EPC is ignored. In read-once mode only the first EPC of an inventory is stored
        /// and forwarded, and later reads are dropped. In multi mode every read is forwarded but
        /// each EPC is stored once. Timeout runs CheckError.
        /// </summary>
        private void OnSubEvent(object sender, SubEventArgs e)
        {
            uniLogger.I(TAG, String.Format("EVENT. OnSubEvent({0})", e.SubCmd));
            switch ((SubCommandType)e.SubCmd)
            {
                case SubCommandType.ReadTag:
                    string TID = ((TagReadEventArgs)e.Data).EPC;
                    if (!string.IsNullOrWhiteSpace(TID))
                    {
                        if (_readOnce)
                        {
                            if (_tagsList.Count == 0)
                            {
                                _tagsList.Add(TID);
                                BaseUHF.PumpEvent(e.SubCmd, e.Data);
                            }
                        }
                        else
                        {
                            if (!_tagsList.Contains(TID))
                            {
                                _tagsList.Add(TID);
                            }

                            BaseUHF.PumpEvent(e.SubCmd, e.Data);
                        }
                    }
                    break;
                case SubCommandType.AccessResult:
                    if (BaseUHF != null)
                        BaseUHF.PumpEvent(e.SubCmd, e.Data);
                    break;
                case SubCommandType.Timeout:
                    uniLogger.E(TAG, "No data input");
                    CheckError();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Key down refreshes the settings, marks the key held, cancels any pending stop and arms
        /// the inventory delay; key up does the reverse. For example, a 150 ms tap in multi mode
        /// cancels the 200 ms inventory delay before it fires, so no KeyDown trigger event is
        /// raised.
        /// </summary>
        private void OnKeyEvent(object sender, KeyEventArgs e)
        {
            uniLogger.I(TAG, String.Format("EVENT. OnKeyEvent({0}, {1})", e.KeyType, e.KeyState));
            _failCount = 0;
            _lastTime = DateTime.Now;

            if(e.KeyState == KeyState.KeyDown)
            {
                GetDisplayTags();
                _isPressKey = true;

                StopActionStopTimer();
                StartActionInventoryTimer();
            }
            else
            {
                _isPressKey = false;
                StopActionInventoryTimer();
                StartActionStopTimer();
            }
        }

        private void OnNotifyEvent(object sender, NotifyEventArgs e)
        {
            uniLogger.I(TAG, String.Format("EVENT. OnNotifyEvent({0})", e.NotificationState));
            _failCount = 0;
            _lastTime = DateTime.Now;
            TriggerNotifyEvent(e.NotificationState, e.Data);
        }

        private void OnTemperatureEvent(object sender, TemperatureEventArgs e)
        {
            uniLogger.I(TAG, String.Format("EVENT. OnTemperatureEvent({0})", e.Temperature));
            _failCount = 0;
            _lastTime = DateTime.Now;
            TriggerTemperatureEvent(e.Temperature, e.Data);
        }

        /// <summary>
        /// Disconnected tears down timers, threads, tag state and keep-alive, stops the device and
        /// forces Stop. Connected runs either detect-mode identification or the normal start and
        /// InitReader path.
        /// </summary>
        protected override void TransportConnectStateEvent(object sender, ConnectStateEventArgs e)
        {
            uniLogger.I(TAG, String.Format("+++ EVENT. TransportConnectStateEvent({0}, {1})", e.ConnectState, BaseTransport.Address));
            switch (e.ConnectState)
            {
                case ConnectState.Disconnected:
                    StopActionInventoryTimer();
                    StopActionStopTimer();

                    if (_inventoryThread != null)
                    {
                        _inventoryStopEvent.Set();
                        _inventoryThread.Join();
                        _inventoryStopEvent.Dispose();
                        _inventoryStopEvent.Close();

                        _inventoryThread = null;
                    }

                    if (_displayScanThread != null)
                    {
                        _displayScanStopEvent.Set();
                        _displayScanThread.Join();
                        _displayScanStopEvent.Dispose();
                        _displayScanStopEvent.Close();

                        _displayScanThread = null;
                    }

                    _tagsList.Clear();
                    _tagsCount = 0;

                    if (_keepAliveCancelToken != null)
                    {
                        _keepAliveCancelToken.Cancel();
                        System.Threading.Thread.Sleep(100);
                        _keepAliveCancelToken.Dispose();
                        _keepAliveCancelToken = null;
                    }
                    
                    if (BaseDevice != null)
                        BaseDevice.Stop(false);
                    // Set locally, because the disconnected device will report no further state.
                    ActionState = ActionState.Stop;
                    break;
                case ConnectState.Connected:
                    // Detect mode starts the device with true, then identifies the serial number,
                    // Bluetooth MAC and name in that order. Each step retries up to RETRY_COUNT
                    // times, 10 ms apart, and disconnects if the result is null. On success it
                    // raises Connected and returns before the common relay at the end.
                    if (DetectDevice == true)
                    {
                        uniLogger.I(TAG, string.Format("{0} - Detecting device {1}", BaseTransport.Address, BaseTransport.DeviceType));
                        int retryCount = RETRY_COUNT;

                        if (!BaseDevice.Start(true))
                        {
                            uniLogger.E(TAG, BaseTransport.Address + " - Failed to start device");
                            Disconnect();
                            return;
                        }

                        System.Threading.Thread.Sleep(10);
                        string serialNumber = Protocol.IdentifySerialNumber();
                        retryCount = RETRY_COUNT;
                        while (string.IsNullOrEmpty(serialNumber) && retryCount > 0)
                        {
                            System.Threading.Thread.Sleep(10);
                            serialNumber = Protocol.IdentifySerialNumber();
                            retryCount--;
                        }

                        if (serialNumber != null)
                        {
                            uniLogger.T(TAG, BaseTransport.Address + " - Serial number is identified");
                            _serialNo = serialNumber;
                        }
                        else
                        {
                            uniLogger.D(TAG, BaseTransport.Address + " - Indentify serial number fail");
                            Disconnect();
                            return;
                        }

                        string btMACAddress = Protocol.IdentifyBluetoothMAC();
                        retryCount = RETRY_COUNT;
                        while (string.IsNullOrEmpty(btMACAddress) && retryCount > 0)
                        {
                            System.Threading.Thread.Sleep(10);
                            btMACAddress = Protocol.IdentifyBluetoothMAC();
                            retryCount--;
                        }

                        if (btMACAddress != null)
                        {
                            uniLogger.T(TAG, BaseTransport.Address + " - Bluetooth MAC address is identified");
                            BaseTransport.MacAddress = btMACAddress;
                        }
                        else
                        {
                            uniLogger.D(TAG, BaseTransport.Address + " - Indentify bluetooth MAC address fail");
                            Disconnect();
                            return;
                        }

                        string deviceName = Protocol.IdentifyDeviceName();
                        retryCount = RETRY_COUNT;
                        while (string.IsNullOrEmpty(deviceName) && retryCount > 0)
                        {
                            System.Threading.Thread.Sleep(10);
                            deviceName = Protocol.IdentifyDeviceName();
                            retryCount--;
                        }

                        if (deviceName != null)
                        {
                            uniLogger.T(TAG, BaseTransport.Address + " - Device Name is identified");
                            DeviceName = deviceName;
                        }
                        else
                        {
                            uniLogger.D(TAG, BaseTransport.Address + " - Indentify device name fail");
                            Disconnect();
                            return;
                        }
                        System.Threading.Tasks.Task.Run(() => {
                            TriggerConnectStateChangeEvent(ConnectState.Connected, null);
                        });

                        // Recording the address lets OnDetectFinishedEvent skip the remaining
                        // probe types for this port.
                        if (!_detectedPortList.Contains(BaseTransport.Address))
                            _detectedPortList.Add(BaseTransport.Address);
                        return;
                    }                    

                    // Normal connect: start the device, then InitReader; either failure
                    // disconnects and skips the Connected relay.
                    if (!BaseDevice.Start(false))
                    {
                        uniLogger.E(TAG, BaseTransport.Address + " - Failed to start device");
                        Disconnect();
                        return;
                    }

                    if (!InitReader())
                    {
                        uniLogger.E(TAG, BaseTransport.Address + " - Failed to initialize reader");
                        Disconnect();
                        return;
                    }
                    // Reset here so the first keep-alive poll waits a full CheckInterval after
                    // connecting.
                    _failCount = 0;
                    _lastTime = DateTime.Now;
                    // Keep-alive runs only when CheckInterval is positive; any previous loop is
                    // cancelled first, so one loop runs per reader.
                    if (CheckInterval > 0)
                    {
                        if (_keepAliveCancelToken != null)
                        {
                            _keepAliveCancelToken.Cancel();
                            System.Threading.Thread.Sleep(100);
                            _keepAliveCancelToken.Dispose();
                            _keepAliveCancelToken = null;
                        }

                        _keepAliveCancelToken = new CancellationTokenSource();
                        System.Threading.Tasks.Task.Run(() => {
                            KeepAliveThread(_keepAliveCancelToken.Token);
                        });
                    }
                    break;
                default:
                    break;
            }

            // Relayed on a pool thread, so subscriber handlers run off this transport callback.
            System.Threading.Tasks.Task.Run(() => {
                TriggerConnectStateChangeEvent(e.ConnectState, null);
            });
            uniLogger.I(TAG, String.Format("--- EVENT. TransportConnectStateEvent({0}, {1})", e.ConnectState, BaseTransport.Address));
        }

        /// <summary>
        /// During Inventory6c the loop only sleeps 200 ms. Otherwise it polls once more than
        /// CheckInterval ms have passed since the last event and the transport's MultiCmdFlag is
        /// clear. For example, with CheckInterval 5000 and the last event 6 s ago it polls now; at
        /// 3 s it sleeps 200 ms and checks again.
        /// </summary>
        private void KeepAliveThread(CancellationToken token)
        {
            uniLogger.I(TAG, "+++ INFO. KeepAliveThread()");
            while (!token.IsCancellationRequested)
            {
                if (ActionState == ActionState.Inventory6c)
                {
                    System.Threading.Thread.Sleep(200);
                    continue;
                }
                TimeSpan ts;
                ts = DateTime.Now - _lastTime;
                // Battery then temperature are read; every failure stores LastError, but only
                // Timeout runs CheckError.
                if (ts.TotalMilliseconds > CheckInterval && !BaseTransport.MultiCmdFlag)
                {
                    try
                    {
                        var battery = BaseDevice.BatteryState;
                    }
                    catch (ReaderException ex)
                    {
                        LastError = ex.ResultCode;
                        if (LastError == ResultCode.Timeout)
                        {
                            CheckError();
                        }
                    }
                    
                    try
                    {
                        var temperature = BaseDevice.Temperature;
                    }
                    catch (ReaderException ex)
                    {
                        LastError = ex.ResultCode;
                        if (LastError == ResultCode.Timeout)
                        {
                            CheckError();
                        }
                    }

                    // Reset after each poll so the next one waits a full interval even if both
                    // reads failed.
                    _lastTime = DateTime.Now;
                }
                else
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
            uniLogger.I(TAG, "--- INFO. KeepAliveThread()");
        }
        /// <summary>
        /// Runs the managed cleanup and suppresses the finalizer, which would otherwise repeat
        /// Dispose(false).
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup, in order: remove the device handlers, disconnect, dispose the device,
        /// then the UHF module, then unhook and dispose the transport, then the probes. _disposed
        /// is set in both paths, so a second call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            uniLogger.T(TAG, String.Format("Dispose({0})", disposing));
            if (!_disposed)
            {
                if (disposing)
                {
                    if (BaseDevice != null)
                    {
                        uniLogger.T(TAG, "Dispose base device");
                        BaseDevice.ConnectStateChangeEvent -= OnConnectStateChangeEvent;
                        BaseDevice.BatteryStateEvent -= OnBatteryStateEvent;
                        BaseDevice.TemperatureEvent -= OnTemperatureEvent;
                        BaseDevice.ActionStateChangeEvent -= OnActionStateChangeEvent;
                        BaseDevice.SubEvent -= OnSubEvent;
                        BaseDevice.KeyEvent -= OnKeyEvent;
                        BaseDevice.NotifyEvent -= OnNotifyEvent;

                        Disconnect();
                        BaseDevice.Dispose();
                    }

                    if (BaseUHF != null)
                    {
                        uniLogger.T(TAG, "Dispose base UHF");
                        BaseUHF.Dispose();
                    }

                    if (BaseTransport != null)
                    {
                        uniLogger.T(TAG, "Dispose base transport");
                        BaseTransport.ConnectStateEvent -= TransportConnectStateEvent;
                        BaseTransport.Dispose();
                    }

                    if (_detectDevices != null)
                    {
                        foreach (var item in _detectDevices)
                        {
                            item.DetectDeviceEvent -= OnDetectDeviceEvent;
                            item.DetectFinishedEvent -= OnDetectFinishedEvent;
                            item.Dispose();
                        }

                        _detectDevices.Clear();
                    }

                    // Detaches the static log relay from the logger.
                    uniLogger.LogEvent -= OnLogEvent;
                }

                _disposed = true;
            }
        }
    }
}
