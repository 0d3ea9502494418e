/*
 * Adapts the generic BaseDevice API to an RM300P UHF module: it turns events raised by
 * ProtocolRM300P into the base device's typed events and passes configuration reads, writes and
 * test commands on to the reader's UHF module. Most forwarding members first check that the
 * reader's module type is RM300P and throw ReaderException(NotSupported) if it is not. They also
 * log any ReaderException from the module and rethrow it. FactoryReset returns codes instead of
 * throwing, and Version and SdkVersion swallow read errors and return an empty string. The
 * constructor subscribes to the protocol event, Dispose removes that subscription, and the
 * BaseDevice members this hardware lacks throw NotSupported unconditionally.
 */
using System;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Protocol;
using evroBex.Reader;
using evroBex.Transport;
using evroBex.UHF;
using evroBex.Util.Diagnotics;
using evroBex.Device.Params;

namespace evroBex.Device
{
    /// <summary>
    /// Device front end for an RM300P reader. It has no settings store of its own: apart from the
    /// low-battery threshold, every value lives in the UHF module reached through _reader.BaseUHF
    /// and is read or written there on each access.
    /// </summary>
    public class DeviceRM300P : BaseDevice
    {
        /// <summary>
        /// Read anew from _reader.BaseUHF on every access and never cached, so each guard below
        /// checks the module attached at the moment of the call.
        /// </summary>
        private ModuleUHFType ModuleUHFType => _reader.BaseUHF.ModuleUHFType;

        /// <summary>
        /// A direct cast with no check of its own, so it throws InvalidCastException rather than
        /// ReaderException if BaseUHF is not a UHFRM300P. Every use below sits inside a branch that
        /// has already seen ModuleUHFType equal RM300P.
        /// </summary>
        private UHFRM300P ModuleUHF => (UHFRM300P)_reader.BaseUHF;
        /// <summary>
        /// Threshold for the LowBattery notification, compared with &lt;= in OnProtocolEvent. With
        /// the default of 10, a reported level of 10 or lower counts as low and 11 does not.
        /// </summary>
        int _lowBatteryLevel = 10;
       
        //構造
        public DeviceRM300P(BaseReader reader, BaseTransport baseTransport) : base(reader)
        {
            // Log source name used by every uniLogger call in this class.
            TAG = "DeviceRM300P";
            //協定初始化
            _protocol = new ProtocolRM300P(baseTransport);

            //接收通訊協定所觸發的事件
            _protocol.ProtocolEvent += OnProtocolEvent;
        }
        /// <summary>
        /// Passes false so that only the _disposed flag is set. The protocol event subscription is
        /// removed only on the explicit Dispose path.
        /// </summary>
        ~DeviceRM300P() {
             Dispose(false);
        }
        //通訊協定事件觸發
        private void OnProtocolEvent(object sender, ProtocolEventArgs e)
        {
            // The raw command is converted through byte to CommandType. A value that matches no
            // case below gets only the info log on the next line and is otherwise ignored.
            var cmd = (CommandType)(byte)e.Cmd;
            // Logged for every incoming event, handled or not, so this line is the one trace of
            // commands the switch drops.
            uniLogger.I(TAG, string.Format("Protocol Event: {0}", cmd));

            // Maps each command family to a trigger on BaseDevice. Which payload field means what
            // depends on the branch: for actions, SubCmd carries the state and Data the result.
            switch (cmd)
            {
                // Reader events are split again by sub-command. Only battery and temperature are
                // handled, and any other Reader sub-command is dropped without its own log.
                case CommandType.Reader:
                    {
                        // Same byte-then-enum conversion as the outer command.
                        var scmd = (SubCommandType)(byte)e.SubCmd;
                        switch (scmd)
                        {
                            case SubCommandType.BatteryState:
                                // The payload is unboxed as int here. Example with the default
                                // threshold of 10: level 8 raises the battery event and then a
                                // LowBattery notification carrying 8, while level 35 raises only
                                // the battery event.
                                int level = (int)e.Data;
                                // The battery event is raised before the low-battery check, so
                                // subscribers see the level before any warning for it.
                                TriggerBatteryStateEvent(new BatteryStateEventArgs(_reader,level));
                                // Reads the overridable LowBatteryLevel property, not the field
                                // directly, so a subclass override of the property would change
                                // the threshold.
                                if (level <= LowBatteryLevel)
                                    TriggerNotifyEvent(new NotifyEventArgs(_reader, NotificationState.LowBattery, level));
                                break;
                            case SubCommandType.Temperature:
                                {
                                    // The payload is unboxed as double and forwarded unchanged.
                                    // The divide-by-ten in the Temperature getter is not applied
                                    // on this path.
                                    double temp = (double)e.Data;
                                    // Same trigger as the Temperature getter uses, so subscribers
                                    // receive both pushed and polled readings.
                                    TriggerTemperatureEvent(new TemperatureEventArgs(_reader, temp));
                                }
                                break;
                        }
                    }
                    break;
                case CommandType.ActionCmd:
                    {
                        // For action commands the roles are swapped compared with other branches:
                        // Data holds the ResultCode and SubCmd holds the ActionState.
                        var Result = (ResultCode)e.Data;
                        var State = (ActionState)e.SubCmd;
                        // Both values are bundled with the owning reader so listeners can tell
                        // which device changed state.
                        TriggerActionStateChangeEvent(new ActionStateEventArgs(_reader, Result, State));
                    }
                    break;
                // UHF and EventCmd fall through to the same handling, so a listener cannot tell
                // from the raised event which of the two command families produced it.
                case CommandType.UHF:
                case CommandType.EventCmd:
                    // Sub-command 0x02 is treated as a key press whose Data is already a
                    // KeyEventArgs and is passed on as is. Any other sub-command is wrapped in
                    // SubEventArgs with its raw SubCmd and Data.
                    if ((byte)e.SubCmd == 0x02)
                        TriggerKeyEvent((KeyEventArgs)e.Data);
                    else
                        TriggerSubEvent(new SubEventArgs(_reader, e.SubCmd, e.Data));
                    break;
                // The sub-command byte becomes the NotificationState and Data is the payload,
                // unchanged. This is the same trigger the battery branch uses for LowBattery.
                case CommandType.Notification:
                    TriggerNotifyEvent(new NotifyEventArgs(_reader, (NotificationState)(byte)e.SubCmd, e.Data));
                    break;
                // Only the explicit Unknown value is logged as an error. Other CommandType values
                // with no case here leave the switch silently after the info log.
                case CommandType.Unknown:
                    uniLogger.E(TAG, string.Format("Unknow Event ({0})", e));
                    break;
            }

        }

        //出廠設定
        public override ResultCode FactoryReset()
        {
            // Logged on entry, before the module check, so the call is traced even when the module
            // is not supported.
            uniLogger.I(TAG, "FactoryReset()");
            // Unlike most members here, an unsupported module gives a returned NotSupported code
            // rather than a thrown exception.
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    var tp = ResetType.FactoryReset;

                    // Sends a reset of type FactoryReset to the module. Any result from the module
                    // is not inspected, so success here only means the call did not throw.
                    ModuleUHF.ResetDevice(tp);

                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("FactoryReset() - {0}", e));
                    // A ReaderException is turned into its ResultCode and returned. Exceptions of
                    // any other type are not caught and still reach the caller.
                    return e.ResultCode;
                }
            }
            else
            {
                return ResultCode.NotSupported;
            }
            // Reached only when ResetDevice returned without throwing on an RM300P module.
            return ResultCode.NoError;
        }

        //Module定義
        public override int ModuleInfo(DeviceOptionType type)
        {
            // Returns 3 for RFID_UHF and 0 for any other option. It reads nothing from the module
            // and does no type check.
            if (type == DeviceOptionType.RFID_UHF)
                return 3;

            return 0;
        }

        //取得韌體版本
        public override string Version
        {
            get
            {
                // Default result returned when the module read fails.
                var ret = "";
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {

                        // Each access reads the version from the module again, with no cached
                        // copy.
                        ret = ModuleUHF.Version;
                    }
                    catch (ReaderException e)
                    {
                        // The error is logged and swallowed, so a failed read looks like an empty
                        // version string to the caller. Only the log records the failure.
                        uniLogger.E(TAG, string.Format("Get version exception - {0}", e));
                    }
                }
                else
                {
                    // The module-type check still throws even though read errors do not.
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得溫度
        public override double Temperature
        {
            get
            {
                // Assigned only in the RM300P branch; every other path leaves by throwing.
                double ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The module's raw PA temperature is divided by 10.0. For example, a raw
                        // 253 gives 25.3. The PATemp property below returns the same raw value
                        // without this scaling.
                        ret = ModuleUHF.PATemp / 10.0;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get Temperature exception - {0}", e));
                        // Rethrown after logging, so a failed read raises no TemperatureEvent.
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                // Raised on every successful read, so polling this property also notifies event
                // subscribers, the same way protocol-pushed Temperature events do.
                TriggerTemperatureEvent(new TemperatureEventArgs(_reader, ret));

                return ret;
            }
        }

        //低電量
        public override int LowBatteryLevel
        {
            // Held only in this object and never sent to the module. Only OnProtocolEvent reads
            // it.
            get { return _lowBatteryLevel; }
            // No range check. For example, 0 means only a reported level of 0 triggers LowBattery,
            // and a negative value means a non-negative level never does.
            set { _lowBatteryLevel = value; }
        }

        //取得產品序號
        public override string SerialNumber
        {
            get
            {
                string ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Read from the module on each access. Unlike Version, a ReaderException
                        // here is logged and rethrown, not swallowed.
                        ret = ModuleUHF.SerialNumber;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get SerialNumber exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return ret;
            }
        }

        //取得產品Model
        public override string ModelName
        {
            get
            {
                string ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Module read with the same check, log and rethrow pattern as
                        // SerialNumber. The value is returned without any change.
                        ret = ModuleUHF.ModelName;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get model name exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得產品
        public override SKUId SKUID
        {
            get
            {
                SKUId ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Returns the module's SkuId. This is separate from the SKU property in
                        // the unsupported region, which throws on every call.
                        ret = ModuleUHF.SkuId;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get SKU ID exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得SDK版本
        public override string SdkVersion
        {
            get
            {
                var ret = "";
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Like Version, a read error is logged and swallowed, so callers get an
                        // empty string instead of an exception.
                        ret = ModuleUHF.SdkVersion;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get sdk version exception - {0}", e));
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得環境溫度
        public override int AmbientTemp
        {
            get
            {
                int ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {

                        // Returned as the module gives it, with no scaling applied here, unlike
                        // the Temperature getter.
                        ret = ModuleUHF.AmbientTemp;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get ambient temperature exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得pa溫度
        public override int PATemp
        {
            get
            {
                int ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The raw module value, not divided by 10. Reading it does not raise a
                        // TemperatureEvent.
                        ret = ModuleUHF.PATemp;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get pa temperature exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
        }

        //取得Query Group參數
        public override Params.QueryGroup QueryGroup
        {
            get
            {
                Params.QueryGroup ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The getter and setter each run their own module-type check, so a module
                        // swapped between calls is caught at each access.
                        ret = ModuleUHF.QueryGroup;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get query group exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The value is passed to the module unchanged. Any validation of its
                        // fields is left to the module, and a ReaderException from it reaches the
                        // caller after logging.
                        ModuleUHF.QueryGroup = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set query group exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Aggorithm參數
        public override Params.Algorithm Algorithm
        {
            get
            {
                Params.Algorithm ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {

                    try
                    {
                        // Reads the algorithm settings from the module on each access.
                        ret = ModuleUHF.Algorithm;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get algorithm exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written straight to the module. The log message starts with "Set" so
                        // getter and setter failures can be told apart in the log.
                        ModuleUHF.Algorithm = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set algorithm exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得天綫狀態
        public override Device.Params.AntennaState GetAntennaState(int antennaId)
        {
            // Assigned only in the RM300P branch; every other path throws.
            Params.AntennaState ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // antennaId is forwarded with no bounds check here, so any range rule is
                    // enforced only by the module.
                    ret = ModuleUHF.GetAntennaState(antennaId);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("GetAntennaState() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //設置天綫狀態
        public override void SetAntennaState(Device.Params.AntennaState antennaState)
        {
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // The whole state object is handed to the module. Which antenna it targets
                    // must be carried inside the object, since no separate id is passed.
                    ModuleUHF.SetAntennaState(antennaState);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("SetAntennaState() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        //獲取天線設置
        public override AntennaSetting GetAntennaSetting(int antennaId)
        {
            Params.AntennaSetting ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // As with GetAntennaState, antennaId is not validated before the module call.
                    ret = ModuleUHF.GetAntennaSetting(antennaId);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("GetAntennaSetting() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //設置天線設置
        public override void SetAntennaSetting(AntennaSetting antennaSetting)
        {
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // The setting object is passed through unchanged. If the module throws a
                    // ReaderException, the error is logged and rethrown to the caller.
                    ModuleUHF.SetAntennaSetting(antennaSetting);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("SetAntennaSetting() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        //取得設置規則
        public override Region Region
        {
            get
            {
                Region ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the region from the module on each access, with no local copy.
                        ret = ModuleUHF.Region;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get region exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written directly to the module. Failures surface to the caller as the
                        // module's ReaderException after logging.
                        ModuleUHF.Region = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set region exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得RfMode參數
        public override RfMode RfMode
        {
            get
            {
                RfMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the RF mode from the module on each access.
                        ret = ModuleUHF.RfMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get rfMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded unchanged with no validation in this class.
                        ModuleUHF.RfMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set rfMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得UART Baud Rate
        public override uint UartBaudRate
        {
            get
            {
                uint ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the baud rate reported by the module.
                        ret = ModuleUHF.UartBaudRate;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get uartBaudRate exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The uint is forwarded unchanged, so any rejection of a rate would come
                        // from the module as a ReaderException.
                        ModuleUHF.UartBaudRate = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set uartBaudRate exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Listen Before Talk參數
        public override LbtSetting LbtSetting
        {
            get
            {
                LbtSetting ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the listen-before-talk settings from the module.
                        ret = ModuleUHF.LbtSetting;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get lbtSetting exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written to the module. LbtCfgSetting below is a separate ushort property
                        // with its own getter and setter.
                        ModuleUHF.LbtSetting = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set lbtSetting exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

            }
        }

        //取得GPIO設定
        public override GpioPinDirection GetGpioPinsConfig(int number)
        {
            // Assigned only in the RM300P branch; every other path throws.
            GpioPinDirection state;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // The pin number is passed through unchecked; the module decides which numbers
                    // are valid.
                    state = ModuleUHF.GetGpioPinsConfig(number);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("GetGpioPinsConfig() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return state;
        }

        //設置GPIO設定
        public override void SetGpioPinsConfig(int number, GpioPinDirection direction)
        {
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Sets the direction of one pin. It does not touch the pin's level, which goes
                    // through SetGpioPinsState.
                    ModuleUHF.SetGpioPinsConfig(number, direction);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("SetGpioPinsConfig() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        //取得GPIO狀態
        public override GpioPinState GetGpioPinsState(int number)
        {
            GpioPinState state;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Reads one pin's state from the module. number is not range-checked here.
                    state = ModuleUHF.GetGpioPinsState(number);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("GetGpioPinsState() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return state;
        }

        //設置GPIO狀態
        public override void SetGpioPinsState(int number, GpioPinState state)
        {
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Forwards the requested pin state to the module. If the module throws a
                    // ReaderException, the error is logged and rethrown to the caller.
                    ModuleUHF.SetGpioPinsState(number, state);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("SetGpioPinsState() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        //取得TAG聚焦參數
        public override TagFocusSetting TagFocus
        {
            get
            {
                TagFocusSetting ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the tag focus settings from the module on each access.
                        ret = ModuleUHF.TagFocus;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get tagFocus exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {

                        // Passed to the module unchanged. A ReaderException is logged with the
                        // "Set tagFocus" prefix and rethrown.
                        ModuleUHF.TagFocus = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set tagFocus exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Fast TID參數
        public override FastIdSetting FastId
        {
            get
            {
                FastIdSetting ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the FastId settings from the module.
                        ret = ModuleUHF.FastId;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get fastId exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written through to the module with no local copy kept.
                        ModuleUHF.FastId = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set fastId exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Bi Static天線參數
        public override BiStaticAntennaSetting BiStaticAntenna
        {
            get
            {
                BiStaticAntennaSetting ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the bi-static antenna settings from the module.
                        ret = ModuleUHF.BiStaticAntenna;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get biStaticAntenna exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded as is. Failures are logged and rethrown.
                        ModuleUHF.BiStaticAntenna = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set biStaticAntenna exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Operation Mode參數
        public override OperationMode OperationMode
        {
            get
            {
                OperationMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the operation mode. OperatingMode in the unsupported region is a
                        // separate member that always throws.
                        ret = ModuleUHF.OperationMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get operationMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Writes the operation mode to the module, with the same check, log and
                        // rethrow steps as the other setters.
                        ModuleUHF.OperationMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set operationMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Ambient Temperature參數
        public override ushort AmbientTempProtection
        {
            get
            {
                ushort ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Returns the module's ambient temperature protection value, unscaled, as
                        // a ushort.
                        ret = ModuleUHF.AmbientTempProtection;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get ambientTempProtection exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The ushort is forwarded unchanged; no range check happens in this class.
                        ModuleUHF.AmbientTempProtection = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set ambientTempProtection exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得PA Temperature參數
        public override ushort PATempProtection
        {
            get
            {
                ushort ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Returns the PA temperature protection value exactly as the module
                        // reports it.
                        ret = ModuleUHF.PATempProtection;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get paTempProtection exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded unchanged. Any limits on the value are enforced only by the
                        // module.
                        ModuleUHF.PATempProtection = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set paTempProtection exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Temperature Protection模式
        public override TempProtMode TempProtMode
        {
            get
            {
                TempProtMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the temperature protection mode from the module.
                        ret = ModuleUHF.TempProtMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get tempProtMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written to the module. A ReaderException is logged and rethrown.
                        ModuleUHF.TempProtMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set tempProtMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Fixed Frequency參數
        public override Params.FixedFrequency FixedFreq
        {
            get
            {
                Params.FixedFrequency ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the fixed-frequency settings from the module.
                        ret = ModuleUHF.FixedFreq;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get fixedFreq exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Passed through without validation. Errors come back as the module's
                        // ReaderException after logging.
                        ModuleUHF.FixedFreq = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set fixedFreq exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //設置Event Notify參數
        public override Params.EventNotify EventNotify
        {
            // Write-only: there is no getter, so the current event-notify setting cannot be read
            // back through this class.
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        ModuleUHF.EventNotify = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set eventNotify exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得TxOnOff Time參數
        public override Params.TxOnOffTime TxOnOffTime
        {
            get
            {
                Params.TxOnOffTime ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the transmit on/off timing from the module.
                        ret = ModuleUHF.TxOnOffTime;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get txOnOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded unchanged to the module.
                        ModuleUHF.TxOnOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set txOnOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Antenna Switch模式
        public override AntennaSwitchMode AntennaSwitchMode
        {
            get
            {
                AntennaSwitchMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the antenna switch mode from the module.
                        ret = ModuleUHF.AntennaSwitchMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get antennaSwitchMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Writes the antenna switch mode with the same check, log and rethrow
                        // steps as the other setters.
                        ModuleUHF.AntennaSwitchMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set antennaSwitchMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Frequency Switch模式
        public override FreqSwitchMode FreqSwitchMode
        {
            get
            {
                FreqSwitchMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the frequency switch mode from the module.
                        ret = ModuleUHF.FreqSwitchMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get freqSwitchMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded unchanged. Failures are logged and rethrown.
                        ModuleUHF.FreqSwitchMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set freqSwitchMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Power Save模式
        public override PowerSaveMode PowerSaveMode
        {
            get
            {
                PowerSaveMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the power save mode from the module.
                        ret = ModuleUHF.PowerSaveMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get powerSaveMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Written to the module on each assignment, with no local copy kept.
                        ModuleUHF.PowerSaveMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set powerSaveMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得Configuration Storage模式
        public override CfgStorageMode CfgStorageMode
        {
            get
            {
                CfgStorageMode ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Reads the configuration storage mode from the module.
                        ret = ModuleUHF.CfgStorageMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get cfgStorageMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // Forwarded to the module. A ReaderException is logged with the "Set
                        // cfgStorageMode" prefix and rethrown.
                        ModuleUHF.CfgStorageMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set cfgStorageMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //取得LBT Configuration設置
        public override ushort LbtCfgSetting
        {
            get
            {
                ushort ret;
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // A plain ushort read from the module, separate from the structured
                        // LbtSetting property.
                        ret = ModuleUHF.LbtCfgSetting;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get lbtCfgSetting exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return ret;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.RM300P)
                {
                    try
                    {
                        // The ushort is passed through unchanged.
                        ModuleUHF.LbtCfgSetting = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set lbtCfgSetting exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        //CW Test用功能
        public override ResultCode CWOn(CarrierWave parms)
        {
            ResultCode ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Returns the module's own ResultCode. A failure can therefore arrive either
                    // as a returned non-NoError code or as a rethrown ReaderException, and callers
                    // need to handle both.
                    ret = ModuleUHF.CWOn(parms);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("CWOn() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //CW Test用功能
        public override ResultCode CWOff()
        {
            ResultCode ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Same two failure paths as CWOn: a returned code from the module or a logged
                    // and rethrown ReaderException.
                    ret = ModuleUHF.CWOff();
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("CWOff() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //Tx Random Data Test用功能
        public override ResultCode TxRandomData(TxRandData parms)
        {
            ResultCode ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // parms is forwarded as is. The module's ResultCode is returned without being
                    // inspected here.
                    ret = ModuleUHF.TxRandomData(parms);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("TxRandomData() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //韌體更新
        public override ResultCode FirmwareUpdate(string filename)
        {
            ResultCode ret;
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // The file name is passed to the module without any check here. The module's
                    // ResultCode is returned, and ReaderExceptions are logged and rethrown.
                    ret = ModuleUHF.FirmwareUpdate(filename);
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("FirmwareUpdate() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            return ret;
        }

        //韌體更新中取消
        public override void FirmwareUpdateCancel()
        {
            if (ModuleUHFType == ModuleUHFType.RM300P)
            {
                try
                {
                    // Asks the module to stop an update. It has no return value, so failure shows
                    // up only as a rethrown ReaderException.
                    ModuleUHF.FirmwareUpdateCancel();
                }
                catch (ReaderException e)
                {
                    uniLogger.E(TAG, string.Format("FirmwareUpdateCancel() - {0}", e));
                    throw e;
                }
            }
            else
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override void Dispose()
        {
            // Runs the managed cleanup path, then suppresses finalization so the finalizer does
            // not call Dispose(false) again.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Once unsubscribed, protocol events no longer reach OnProtocolEvent, so none
                    // of the battery, temperature, action, key or notification triggers fire.
                    _protocol.ProtocolEvent -= OnProtocolEvent;
                }
                // Set on both the disposing and the finalizer paths.
                _disposed = true;
            }
        }
		#region 不支援功能

		/// <summary>
		/// Every member in this region throws ReaderException(NotSupported) on both get and set, so
		/// callers have to catch the exception rather than test for a default value.
		/// </summary>
		public override SKUType SKU
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override BeeperState Beeper
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override VibratorState Vibrator
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        /// <summary>
        /// The getter throws even though battery levels still arrive pushed through
        /// OnProtocolEvent's BatteryState branch.
        /// </summary>
        public override int BatteryState
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override DateTime Time
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override int[] AutoOffTimeList
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override int AutoOffTime
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        /// <summary>
        /// An internal, write-only flag. Setting it throws like the public members around it.
        /// </summary>
        internal override bool MultiCmdFlag
        {
            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override ReadMode ReadMode
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override Params.FindDevice FindDevice
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override OperatingMode OperatingMode
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override DataFormat DataFormat
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override DataInfo DataInfo
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override Params.DataRange DataRange
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override DataTerminator DataTerminator
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        /// <summary>
        /// Write-only. Assigning it throws NotSupported.
        /// </summary>
        public override Params.DisplayOutput DisplayOutput
        {
            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }
        public override Params.ScreenOffTime ScreenOffTime
        {
            get
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }
        #endregion
    }
}
