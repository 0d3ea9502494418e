/*
 * Defines the abstract device layer, which wraps a protocol object and a reader: Start and Stop
 * pass through to the protocol and log the outcome, and Transport is read through the protocol.
 * Derived classes raise the public notification handlers through the protected Trigger methods and
 * implement the abstract settings, signal and firmware members. Start, Stop and Transport all
 * dereference _protocol, which this class never assigns, so a derived class must set it before any
 * of them is called.
 */
using System;
using evroBex.Device.Params;
using evroBex.Params;
using evroBex.Protocol;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.Util;
using evroBex.Util.Diagnotics;

namespace evroBex.Device
{
    public abstract class BaseDevice : BaseDisposable
    {
        /// <summary>
        /// Tag passed to every uniLogger call in this class; it is an internal field, so code in
        /// the same assembly can change it.
        /// </summary>
        internal string TAG = "BaseDevice";
        /// <summary>
        /// Never assigned here; a derived class must set it before Start, Stop or Transport is
        /// used.
        /// </summary>
        protected BaseProtocol _protocol;
        /// <summary>
        /// Reader supplied at construction; it is used here only to reset its error after a key
        /// event.
        /// </summary>
        protected BaseReader _reader;

        public BaseProtocol Protocol { get { return _protocol; } }
        /// <summary>
        /// Each read goes through the current protocol, so it returns that protocol's transport.
        /// </summary>
        public BaseTransport Transport { get { return _protocol.BaseTransport; } }

        /// <summary>
        /// These handlers are plain fields rather than events, so any caller can replace the whole
        /// handler list with "=" or invoke it directly, not only add or remove handlers.
        /// </summary>
        public EventHandler<ConnectStateEventArgs> ConnectStateChangeEvent;
        public EventHandler<BatteryStateEventArgs> BatteryStateEvent;
        public EventHandler<TemperatureEventArgs> TemperatureEvent;
        public EventHandler<ActionStateEventArgs> ActionStateChangeEvent;
        public EventHandler<SubEventArgs> SubEvent;
        public EventHandler<KeyEventArgs> KeyEvent;
        public EventHandler<NotifyEventArgs> NotifyEvent;

        public BaseDevice(BaseReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// The detectDevice flag is passed unchanged to the protocol; a false result from the
        /// protocol is logged at debug level and returned, otherwise the start is logged at info
        /// level.
        /// </summary>
        public bool Start(bool detectDevice = false)
        {
            if (!_protocol.Start(detectDevice))
            {
                uniLogger.D(TAG, "Start() - Failed to start protocol");
                return false;
            }
            uniLogger.I(TAG, "Start()");
            return true;
        }

        /// <summary>
        /// The protocol gives no result here, so "Stop()" is logged every time the protocol call
        /// returns.
        /// </summary>
        public void Stop(bool detectDevice = false)
        {
            _protocol.Stop(detectDevice);
            uniLogger.I(TAG, "Stop()");
        }

        protected void TriggerConnectStateChangeEvent(ConnectStateEventArgs args)
        {
            // The null-conditional call makes raising safe with no subscribers, and this device is
            // passed as the sender.
            ConnectStateChangeEvent?.Invoke(this, args);
        }

        protected void TriggerBatteryStateEvent(BatteryStateEventArgs args)
        {
            BatteryStateEvent?.Invoke(this, args);
        }

        protected void TriggerTemperatureEvent(TemperatureEventArgs args)
        {
            TemperatureEvent?.Invoke(this, args);
        }

        protected void TriggerActionStateChangeEvent(ActionStateEventArgs args)
        {
            ActionStateChangeEvent?.Invoke(this, args);
        }

        protected void TriggerSubEvent(SubEventArgs args)
        {
            SubEvent?.Invoke(this, args);
        }

        protected void TriggerKeyEvent(KeyEventArgs args)
        {
            KeyEvent?.Invoke(this, args);
            // Runs after the handlers even when there are none; if a handler throws, the reader
            // error is not reset.
            _reader.ResetError();
        }

        protected void TriggerNotifyEvent(NotifyEventArgs args)
        {
            NotifyEvent?.Invoke(this, args);
        }

        #region Device Info

        public abstract ResultCode FactoryReset();

        /// <summary>
        /// Write-only and internal, so only code in this assembly can set the flag and nothing can
        /// read it through this type.
        /// </summary>
        internal abstract bool MultiCmdFlag { set; }

        #endregion

        #region Device Hardware

        public abstract string Version { get; }
        public abstract BeeperState Beeper { get; set; }
        public abstract VibratorState Vibrator { get; set; }
        public abstract int BatteryState { get; }
        public abstract DateTime Time { get; set; }
        public abstract SKUType SKU { get; }
        public abstract int[] AutoOffTimeList { get; }
        public abstract int AutoOffTime { get; set; }
        public abstract double Temperature { get; }

        #endregion

        public abstract ReadMode ReadMode { get; set; }
        public abstract FindDevice FindDevice { get; set; }
        public abstract OperatingMode OperatingMode { get; set; }
        public abstract DataFormat DataFormat { get; set; }
        public abstract DataInfo DataInfo { get; set; }
        public abstract DataRange DataRange { get; set; }
        public abstract DataTerminator DataTerminator { get; set; }
        /// <summary>
        /// Write-only, like EventNotify below, so the current value cannot be read back through
        /// this type.
        /// </summary>
        public abstract DisplayOutput DisplayOutput { set; }
        public abstract ScreenOffTime ScreenOffTime { get; set; }
        public abstract int LowBatteryLevel { get; set; }
        public abstract string SerialNumber { get; }
        public abstract int ModuleInfo(DeviceOptionType type);
        public abstract string ModelName { get; }
        public abstract SKUId SKUID { get; }
        public abstract string SdkVersion { get; }
        public abstract int AmbientTemp { get; }
        public abstract int PATemp { get; }
        public abstract QueryGroup QueryGroup { get; set; }
        public abstract Algorithm Algorithm { get; set; }

        /// <summary>
        /// The getter selects the antenna by id, while the setter takes only the settings object.
        /// </summary>
        public abstract Device.Params.AntennaState GetAntennaState(int antennaId);
        public abstract void SetAntennaState(Device.Params.AntennaState antennaState);

        public abstract AntennaSetting GetAntennaSetting(int antennaId);
        public abstract void SetAntennaSetting(AntennaSetting antennaSetting);

        public abstract Region Region { get; set; }
        public abstract RfMode RfMode { get; set; }
        public abstract uint UartBaudRate { get; set; }
        public abstract LbtSetting LbtSetting { get; set; }

        /// <summary>
        /// GPIO direction and state are both addressed by pin number, with a separate getter and
        /// setter for each.
        /// </summary>
        public abstract GpioPinDirection GetGpioPinsConfig(int number);
        public abstract void SetGpioPinsConfig(int number, GpioPinDirection direction);
        public abstract GpioPinState GetGpioPinsState(int number);
        public abstract void SetGpioPinsState(int number, GpioPinState state);

        public abstract TagFocusSetting TagFocus { get; set; }
        public abstract FastIdSetting FastId { get; set; }
        public abstract BiStaticAntennaSetting BiStaticAntenna { get; set; }
        public abstract OperationMode OperationMode { get; set; }
        public abstract ushort AmbientTempProtection { get; set; }
        public abstract ushort PATempProtection { get; set; }
        public abstract TempProtMode TempProtMode { get; set; }
        public abstract FixedFrequency FixedFreq { get; set; }
        public abstract EventNotify EventNotify { set; }
        public abstract TxOnOffTime TxOnOffTime { get; set; }
        public abstract AntennaSwitchMode AntennaSwitchMode { get; set; }
        public abstract FreqSwitchMode FreqSwitchMode { get; set; }
        public abstract PowerSaveMode PowerSaveMode { get; set; }
        public abstract CfgStorageMode CfgStorageMode { get; set; }
        public abstract ushort LbtCfgSetting { get; set; }

        #region Signal

        /// <summary>
        /// Each signal operation reports its outcome as a ResultCode rather than throwing.
        /// </summary>
        public abstract ResultCode CWOn(CarrierWave parms);
        public abstract ResultCode CWOff();
        public abstract ResultCode TxRandomData(TxRandData parms);

        #endregion

        /// <summary>
        /// The update is driven from a file name, and FirmwareUpdateCancel is the matching call to
        /// abort it.
        /// </summary>
        public abstract ResultCode FirmwareUpdate(string filename);
        public abstract void FirmwareUpdateCancel();
    }
}
