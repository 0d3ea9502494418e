/*
 * Adapts a mobile RFID reader to the BaseDevice contract by forwarding device settings to the
 * reader's UHF module and turning protocol events into device events. The constructor builds a
 * ProtocolRP902 over the given transport and subscribes OnProtocolEvent. That handler decodes
 * command and sub-command codes into battery, temperature, action-state, key, sub-event and
 * notification triggers. Most supported members first check that the module type is ST25RU3993,
 * then read or write the matching member of the cast module, logging and rethrowing any
 * ReaderException; any other module type gets a ReaderException carrying NotSupported. Battery and
 * temperature reads raise the same events as unsolicited reports, both battery paths share the
 * LowBatteryLevel threshold, and Dispose detaches the protocol handler.
 */
namespace evroBex.Device
{
    using global::evroBex.Diagnositics;
    using global::evroBex.Params;
    using global::evroBex.Protocol;
    using global::evroBex.Reader;
    using global::evroBex.UHF;
    using global::evroBex.Transport;
    using global::evroBex.Util.Diagnotics;
    using System;
    using global::evroBex;
    using global::evroBex.Device.Params;

    /// <summary>
    /// Mobile RFID Reader Class
    /// </summary>
    public class DeviceRP902 : BaseDevice
    {
        /// <summary>
        /// Read from the reader's BaseUHF on every access rather than cached, so each guard below
        /// compares against the module type the reader holds at that moment.
        /// </summary>
        private ModuleUHFType ModuleUHFType { get { return _reader.BaseUHF.ModuleUHFType; } }

        /// <summary>
        /// Hard cast of BaseUHF to UHFST25RU3993, which throws InvalidCastException for any other
        /// module class. Every use in this class sits behind a ModuleUHFType == ST25RU3993 check or
        /// an early return, so any new caller needs the same guard before touching this property.
        /// </summary>
        private UHFST25RU3993 ModuleUHF { get { return (UHFST25RU3993)_reader.BaseUHF; } }

        /// <summary>
        /// Backing value for LowBatteryLevel, defaulting to 10. A battery level at or below it
        /// raises a LowBattery notification, so with the default a level of 10 notifies and 11 does
        /// not.
        /// </summary>
        private int _lowBatteryLevel = 10;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceRP902"/> class.
        /// Constructor
        /// </summary>
        /// <param name="reader">Reader Object</param>
        /// <param name="baseTransport">BaseTransport Object</param>
        public DeviceRP902(BaseReader reader, BaseTransport baseTransport) : base(reader)
        {
            // Source tag passed to every uniLogger call in this class, so log lines from this
            // device can be told apart from other devices.
            TAG = "DeviceRP902";
            // The protocol sits on the transport passed in, not on anything taken from the reader;
            // this is the object Dispose later unsubscribes from.
            _protocol = new ProtocolRP902(baseTransport);
            // From this point protocol events are handled for the life of the object; the handler
            // is removed only by Dispose(true), not by the finalizer.
            _protocol.ProtocolEvent += OnProtocolEvent;
        }

        /// <summary>
        /// Destructor
        /// Clean up the resource
        /// </summary>
        ~DeviceRP902()
        {
            // Finalizer path passes false, so only the disposed flag is set and the protocol
            // subscription is left as it is.
            Dispose(false);
        }

        /// <summary>
        /// Event listener
        /// </summary>
        /// <param name="sender">Sender Object</param> 
        /// <param name="e">ProtocolEvent HCmd</param>
        private void OnProtocolEvent(object sender, ProtocolEventArgs e)
        {
            // Cmd is narrowed to a byte and then read as CommandType; a value that matches no case
            // below falls to the default branch and is dropped after the info log.
            var cmd = (CommandType)(byte)e.Cmd;
            // Every event is logged at info level with its decoded command name, including ones
            // the switch later ignores.
            uniLogger.I(TAG, string.Format("Protocol Event: {0}", cmd));

            switch (cmd)
            {
                // Reader commands carry status reports whose kind is chosen by the sub-command and
                // whose value travels in Data.
                case CommandType.Reader:
                    // Narrowed the same way as the command code; sub-commands other than battery
                    // and temperature are dropped without an error.
                    var subCmd = (SubCommandType)(byte)e.SubCmd;
                    switch (subCmd)
                    {
                        case SubCommandType.BatteryState:
                            // Data must box an int for a battery report, since an unboxing cast
                            // fails on any other boxed type such as a byte or long.
                            int level = (int)e.Data;
                            // The battery event fires for every report before the threshold check,
                            // so listeners see the level even when no notification follows.
                            TriggerBatteryStateEvent(new BatteryStateEventArgs(_reader, level));
                            // Compares against the LowBatteryLevel property, not the field, and
                            // inclusively: with the default 10, a report of 10 yields a
                            // BatteryState event and then a LowBattery notification, while 11
                            // yields only the BatteryState event.
                            if (level <= LowBatteryLevel)
                            {
                                TriggerNotifyEvent(new NotifyEventArgs(_reader, NotificationState.LowBattery, level));
                            }
                            break;
                        case SubCommandType.Temperature:
                            // Data must box a double for a temperature report; the value goes to
                            // the event unchanged, with no unit conversion here.
                            double temperature = (double)e.Data;
                            TriggerTemperatureEvent(new TemperatureEventArgs(_reader, temperature));
                            break;
                        default:
                            break;
                    }
                    break;
                case CommandType.ActionCmd:
                    // Action responses invert the usual layout: the result code comes from Data
                    // and the action state from SubCmd.
                    var result = (ResultCode)e.Data;
                    var action = (ActionState)e.SubCmd;
                    TriggerActionStateChangeEvent(new ActionStateEventArgs(_reader, result, action));
                    break;
                // EventCmd and UHF share one path; only the sub-command decides between a key
                // event and a generic sub-event.
                case CommandType.EventCmd:
                case CommandType.UHF:
                    // Sub-command 0x02 is treated as a key event whose Data is already a
                    // KeyEventArgs and is forwarded as is; any other sub-command is wrapped
                    // together with its raw SubCmd and Data.
                    if((byte)e.SubCmd == 0x02)
                    {
                        TriggerKeyEvent((KeyEventArgs)e.Data);
                    }
                    else
                    {
                        TriggerSubEvent(new SubEventArgs(_reader, e.SubCmd, e.Data));
                    }
                    break;
                case CommandType.Notification:
                    // The notification state is the SubCmd narrowed to a byte, and Data passes
                    // through untouched as the notification payload.
                    TriggerNotifyEvent(new NotifyEventArgs(_reader, (NotificationState)(byte)e.SubCmd, e.Data)); 
                    break;
                case CommandType.Unknown:
                    // Only the explicit Unknown command is logged at error level with the whole
                    // event args; other unmapped values were already logged at info above and are
                    // ignored.
                    uniLogger.E(TAG, string.Format("Unknow Event ({0})", e));
                    break;
                default:
                    break;
            }
        }

        #region Device

        #region Public Properties

        /// <summary>
        /// Gets Bluetooth MAC
        /// </summary>
        public string BluetoothMAC
        {
            // Specific to this device rather than an override of BaseDevice. It has no fallback
            // value, so a module failure reaches the caller as the logged ReaderException.
            get
            {
                // Declared without a value; the compiler accepts the return below because every
                // path either assigns it or throws.
                string Val;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        Val = ModuleUHF.BluetoothMAC;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get BluetoothMAC exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    // Any other module type reports NotSupported as an exception rather than
                    // returning null or an empty address.
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return Val;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Reset to factory setting
        /// </summary>
        /// <returns>ResultCode</returns>
        public override ResultCode FactoryReset()
        {
            // Logged on entry before the module check, so attempts on unsupported modules also
            // leave a log line.
            uniLogger.I(TAG, string.Format("FactoryReset()"));

            // Unlike the properties, this method reports an unsupported module through its return
            // value instead of throwing.
            if (ModuleUHFType != ModuleUHFType.ST25RU3993)
                return ResultCode.NotSupported;

            try
            {
                // A ReaderException from the module is turned into its ResultCode below, so
                // callers see failures only through the returned code, never as an exception.
                ModuleUHF.FactoryReset();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("FactoryReset() - {0}", e));
                return e.ResultCode;
            }

            // NoError is returned only when the module call finished without a ReaderException.
            return ResultCode.NoError;
        }

        /// <summary>
        /// Get module information
        /// 1 - UHF RFID
        /// </summary>
        /// <param name="type">module type</param>
        /// <returns>0 - None, 1 - Had</returns>
        public override int ModuleInfo(DeviceOptionType type)
        {
            // Answers from a fixed rule with no hardware query: only the UHF RFID option reports
            // 1, and every other DeviceOptionType reports 0.
            if (type == DeviceOptionType.RFID_UHF)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #endregion Public Methods

        #region DeviceOption

        #region Public Properties
        /// <summary>
        /// Gets version.
        /// </summary>
        public override string Version
        {
            get
            {
                // Starts empty and stays empty if the module read throws, because the catch below
                // logs without rethrowing. Version is the only supported getter here that hides a
                // module ReaderException this way.
                string strVersion = "";

                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        strVersion = ModuleUHF.Version;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get version exception - {0}", e));
                    }
                }
                else
                {
                    // An unsupported module still throws, so the empty-string result stands only
                    // for a failed read on a supported module.
                    throw new ReaderException(ResultCode.NotSupported);
                }
                
                return strVersion;
            }
        }

        /// <summary>
        /// Gets or sets beeper control
        /// </summary>
        public override BeeperState Beeper
        {
            // Getter and setter share the common shape: guard on module type, forward to the
            // module, log and rethrow a ReaderException, and throw NotSupported for other modules.
            get
            {
                BeeperState state;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        state = ModuleUHF.Beeper;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get Beeper exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return state;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // No validation happens in this class; the BeeperState goes to the module
                        // exactly as given.
                        ModuleUHF.Beeper = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set Beeper exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets vibrator control
        /// </summary>
        public override VibratorState Vibrator
        {
            // Follows the same guard and exception flow as Beeper, against the module's vibrator
            // state.
            get
            {
                VibratorState state;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        state = ModuleUHF.Vibrator;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get Vibrator exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return state;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // The VibratorState is forwarded unchanged; a rejected value surfaces as
                        // the module's ReaderException after being logged.
                        ModuleUHF.Vibrator = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set Vibrator exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets Battery State
        /// </summary>
        public override int BatteryState
        {
            // Reading the level also raises the same events as an unsolicited battery report, so
            // each poll can produce a BatteryState event and possibly a LowBattery notification.
            get
            {
                int _battState;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // A failed module read is logged and rethrown before any event fires, so
                        // listeners never get an event for a read that did not complete.
                        _battState = ModuleUHF.BatteryState;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get BatteryState exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                // Reached only after a successful read on a supported module; an unsupported
                // module throws earlier and raises nothing.
                TriggerBatteryStateEvent(new BatteryStateEventArgs(_reader, _battState));
                // Same inclusive threshold as in OnProtocolEvent: a read of 5 with the default
                // threshold 10 raises both events and then returns 5, while a read of 50 raises
                // only the battery event.
                if (_battState <= LowBatteryLevel)
                {
                    TriggerNotifyEvent(new NotifyEventArgs(_reader, NotificationState.LowBattery, _battState));
                }

                return _battState;
            }
        }

        /// <summary>
        /// Gets or sets time
        /// </summary>
        public override DateTime Time
        {
            // The module exchanges time as fourteen digits in yyyyMMddHHmmss order; the getter
            // parses with that pattern and the setter formats with it, so both directions must
            // keep the same pattern.
            get
            {
                DateTime oTime;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // ParseExact with a null provider uses the current culture. Only
                        // ReaderException is caught here, so a module string in any other layout
                        // escapes as a FormatException without this log line.
                        oTime = DateTime.ParseExact(ModuleUHF.Time, "yyyyMMddHHmmss", null);
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get Time exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return oTime;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // The pattern keeps whole seconds only, so the fractional part and the
                        // DateTime Kind are not sent and a value read back can differ from the one
                        // written.
                        ModuleUHF.Time = value.ToString("yyyyMMddHHmmss");
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set Time exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets AutoPowerOff options
        /// </summary>
        public override int[] AutoOffTimeList
        {
            get
            {
                // Assigned only from the module; the array goes back to the caller with no checks
                // in this class.
                int[] list;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        list = ModuleUHF.AutoOffTimeList;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get AutoOffTimeList exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return list;
            }
        }

        /// <summary>
        /// Gets or sets AutoPowerOff
        /// </summary>
        public override int AutoOffTime
        {
            get
            {
                // Filled from the module's AutoOffTime and returned as given, with no conversion
                // or range check here.
                int hour;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        hour = ModuleUHF.AutoOffTime;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get AutoOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return hour;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // The value is sent without being compared against AutoOffTimeList, so
                        // whether an unlisted value is accepted depends on the module.
                        ModuleUHF.AutoOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set AutoOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Set multiple commands flag
        /// </summary>
        internal override bool MultiCmdFlag
        {
            // Internal and write-only, so only code in this assembly can set it and nothing here
            // reads it back. It uses the same module guard and exception flow as the public
            // setters.
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.MultiCmdFlag = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set Multiple Commands Flag exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets SKU
        /// </summary>
        public override SKUType SKU
        {
            get
            {
                // Read from the module and returned without mapping; a failed read is logged and
                // rethrown like the other getters.
                SKUType country;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        country = ModuleUHF.SKU;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get SKU exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                
                // On success the SKU value is written to the log through uniLogger.E before being
                // returned.
                uniLogger.E(TAG, string.Format("Get SKU - {0}", country));
                return country;
            }
        }

        /// <summary>
        /// Gets temperature
        /// </summary>
        public override double Temperature
        {
            get
            {
                // Like BatteryState, a successful read also raises an event, matching the one
                // raised for an unsolicited temperature report.
                double temperature;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        temperature = ModuleUHF.Temperature;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get Temperature exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                // The event carries exactly the value returned to the caller, and it fires only
                // after the module read succeeds.
                TriggerTemperatureEvent(new TemperatureEventArgs(_reader, temperature));
                return temperature;
            }
        }

        /// <summary>
        /// Gets or sets the read mode.
        /// </summary>
        public override ReadMode ReadMode
        {
            // Forwarded both ways to the module with no translation; an unsupported module throws
            // on read as well as on write.
            get
            {
                ReadMode mode;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        mode = ModuleUHF.ReadMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get ReadMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                
                return mode;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        // Set requests reach the module immediately; this class keeps no copy of
                        // the read mode.
                        ModuleUHF.ReadMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set ReadMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets find device
        /// </summary>
        public override Params.FindDevice FindDevice
        {
            // The FindDevice value is passed to and from the module as is, under the same guard
            // and rethrow rules as the other settings.
            get
            {
                Params.FindDevice oFindDevice;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        oFindDevice = ModuleUHF.FindDevice;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get FindDevice exception - {0}", e));
                        throw e;
                    }
                }
				else
				{
					throw new ReaderException(ResultCode.NotSupported);
				}

                return oFindDevice;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.FindDevice = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set FindDevice exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets operation modes
        /// </summary>
        public override OperatingMode OperatingMode
        {
            // Forwarded to the module; this is separate from the OperationMode property further
            // down, which this device always rejects.
            get
            {
                OperatingMode mode;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        mode = ModuleUHF.OperatingMode;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get OperatingMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
                return mode;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.OperatingMode = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set OperatingMode exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets data format
        /// </summary>
        public override DataFormat DataFormat
        {
            // DataFormat, DataInfo, DataRange and DataTerminator each pair a getter and setter
            // with the module member of the same name, with no conversion or validation in this
            // class.
            get
            {
                DataFormat fmt;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        fmt = ModuleUHF.DataFormat;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get DataFormat exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return fmt;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.DataFormat = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set DataFormat exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets data information
        /// </summary>
        public override DataInfo DataInfo
        {
            // Same forwarding as DataFormat; a ReaderException on either read or write is logged
            // with the property name and rethrown.
            get
            {
                DataInfo info;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        info = ModuleUHF.DataInfo;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get DataInfo exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return info;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.DataInfo = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set DataInfo exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets data range
        /// </summary>
        public override DataRange DataRange
        {
            // Same forwarding as DataFormat; the range value is neither checked nor stored here.
            get
            {
                DataRange range;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        range = ModuleUHF.DataRange;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get DataRange exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return range;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.DataRange = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set DataRange exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets data terminator
        /// </summary>
        public override DataTerminator DataTerminator
        {
            // Same forwarding as DataFormat, applied to the terminator setting.
            get
            {
                DataTerminator term;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        term = ModuleUHF.DataTerminator;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get DataTerminator exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return term;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.DataTerminator = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set DataTerminator exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Sets display output
        /// </summary>
        public override Params.DisplayOutput DisplayOutput
        {
            // Write-only: with no getter, the current display output cannot be read back through
            // this class.
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.DisplayOutput = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set DisplayOutput exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets screen off time
        /// </summary>
        public override Params.ScreenOffTime ScreenOffTime
        {
            // Forwarded both ways to the module like the other settings, unlike DisplayOutput,
            // which can only be set.
            get
            {
                Params.ScreenOffTime time;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        time = ModuleUHF.ScreenOffTime;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Get ScreenOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }

                return time;
            }
            set
            {
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        ModuleUHF.ScreenOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        uniLogger.E(TAG, string.Format("Set ScreenOffTime exception - {0}", e));
                        throw e;
                    }
                }
                else
                {
                    throw new ReaderException(ResultCode.NotSupported);
                }
            }
        }

        /// <summary>
        /// Gets or sets low battery level to trigger low battery notification
        /// </summary>
        public override int LowBatteryLevel
        {
            // Kept only in this object and never sent to the module. It applies to both the
            // BatteryState getter and protocol battery reports, and a new instance starts at 10
            // again.
            get { return _lowBatteryLevel; }
            // No range check: a value of 0 notifies only at a level of 0 or below, and 100
            // notifies for every level up to 100.
            set { _lowBatteryLevel = value; }
        }

        /// <summary>
        /// Gets Serial Number
        /// </summary>
        public override string SerialNumber
        {
            // Read-only and forwarded from the module; a failed read is logged and rethrown rather
            // than replaced with an empty string as Version does.
            get
            {
                string sn;
                if (ModuleUHFType == ModuleUHFType.ST25RU3993)
                {
                    try
                    {
                        sn = ModuleUHF.SerialNumber;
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

                return sn;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Clean up resource
        /// </summary>
        public override void Dispose()
        {
            // Runs the shared cleanup with true, then suppresses finalization so the finalizer
            // does not later call Dispose(false).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up resource
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless: only the first call unsubscribes, and later
            // calls do nothing.
            if (!_disposed)
            {
                // Only explicit disposal touches _protocol; the finalizer path skips this block
                // and only sets the flag.
                if (disposing)
                {
                    // Cancel subscribe protocol event.
                    _protocol.ProtocolEvent -= OnProtocolEvent;
                }

                // Set on both paths, so a finalizer running after an explicit Dispose finds
                // nothing left to do.
                _disposed = true;
            }
        }
        #endregion Public Methods
        #region Unsupported
        /// <summary>
        /// Gets Model name
        /// </summary>
        public override string ModelName
        {
            // From here on every member throws a ReaderException with NotSupported, for get and
            // set alike, whatever the module type and without logging.
            get { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets SKU ID.
        /// </summary>
        public override SKUId SKUID
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets SDK version.
        /// </summary>
        public override string SdkVersion
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets Ambient temperature
        /// </summary>
        public override int AmbientTemp
        {
            // Rejected even though the Temperature property above works on ST25RU3993 modules.
            get { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets PA temperature
        /// </summary>
        public override int PATemp
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets query group
        /// </summary>
        public override QueryGroup QueryGroup
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets rf algorithm
        /// </summary>
        public override Params.Algorithm Algorithm
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets operation region
        /// </summary>
        public override Region Region
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets RF mode
        /// </summary>
        public override RfMode RfMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets UART baud rate.
        /// </summary>
        public override uint UartBaudRate
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets LBT setting
        /// </summary>
        public override LbtSetting LbtSetting
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets tag focus mode
        /// </summary>
        public override TagFocusSetting TagFocus
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets fast ID mode
        /// </summary>
        public override FastIdSetting FastId
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets bi-static antenna setting
        /// </summary>
        public override BiStaticAntennaSetting BiStaticAntenna
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets operation mode
        /// </summary>
        public override OperationMode OperationMode
        {
            // Rejected, while the OperatingMode property above is forwarded to the module; the two
            // properties have different types.
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets ambient temperature protection
        /// </summary>
        public override ushort AmbientTempProtection
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets PA temperature protection
        /// </summary>
        public override ushort PATempProtection
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }
        /// <summary>
        /// Gets or sets temperature protection mode
        /// </summary>
        public override TempProtMode TempProtMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets fixed frequency mode
        /// </summary>
        public override FixedFrequency FixedFreq
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Sets event notify
        /// </summary>
        public override EventNotify EventNotify
        {
            // Write-only and rejected, so event notification cannot be configured on this device.
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets TX on/off time
        /// </summary>
        public override TxOnOffTime TxOnOffTime
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets antenna switch mode
        /// </summary>
        public override AntennaSwitchMode AntennaSwitchMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets frequency switch mode
        /// </summary>
        public override FreqSwitchMode FreqSwitchMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets power save mode
        /// </summary>
        public override PowerSaveMode PowerSaveMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets module setting storage
        /// </summary>
        public override CfgStorageMode CfgStorageMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets LBT configuration
        /// </summary>
        public override ushort LbtCfgSetting
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets antenna state
        /// </summary>
        /// <param name="antennaId">Antenna ID</param>
        /// <returns>Antenna State</returns>
        public override Device.Params.AntennaState GetAntennaState(int antennaId)
        {
            // The antenna and GPIO members never read their arguments; they throw at once, so even
            // an invalid id or pin number yields NotSupported.
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Set antenna state
        /// </summary>
        /// <param name="antennaState">Antenna State</param>
        public override void SetAntennaState(Device.Params.AntennaState antennaState)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Get antenna setting
        /// </summary>
        /// <param name="antennaId">Antenna ID</param>
        /// <returns>Antenna Setting</returns>
        public override AntennaSetting GetAntennaSetting(int antennaId)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Set antenna setting
        /// </summary>
        /// <param name="antennaSetting">Antenna Setting</param>
        public override void SetAntennaSetting(Params.AntennaSetting antennaSetting)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// GPIO pins configuration
        /// </summary>
        /// <param name="number">Pin Number</param>
        /// <returns>Pin Direction</returns>
        public override GpioPinDirection GetGpioPinsConfig(int number)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// GPIO pins configuration
        /// </summary>
        /// <param name="number">Pin Number</param>
        /// <param name="direction">Pin Direction</param>
        public override void SetGpioPinsConfig(int number, GpioPinDirection direction)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// GPIO pin state
        /// </summary>
        /// <param name="number">Pin Number</param>
        /// <returns>Pin State</returns>
        public override GpioPinState GetGpioPinsState(int number)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// GPIO pin state
        /// </summary>
        /// <param name="number">Pin Number</param>
        /// <param name="state">Pin State</param>
        public override void SetGpioPinsState(int number, GpioPinState state)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// CW On
        /// </summary>
        /// <param name="parms">parameter</param>
        /// <returns>Result state</returns>
        public override ResultCode CWOn(CarrierWave parms)
        {
            // Declared to return a ResultCode, yet these test methods throw instead of returning
            // NotSupported, unlike FactoryReset.
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// CW Off
        /// </summary>
        /// <returns>Result state</returns>
        public override ResultCode CWOff()
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Random/PRBS21 Data Transmission
        /// </summary>
        /// <param name="parms">parameter</param>
        /// <returns>Result state</returns>
        public override ResultCode TxRandomData(TxRandData parms)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Updates the firmware.
        /// </summary>
        /// <param name="filename">The file.</param>
        /// <returns></returns>
        public override ResultCode FirmwareUpdate(string filename)
        {
            // Throws whatever the filename is, without opening the file.
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Firmware update cancelled.
        /// </summary>
        public override void FirmwareUpdateCancel()
        {
            // Throws unconditionally, so cancelling is rejected in the same way as starting an
            // update.
            throw new ReaderException(ResultCode.NotSupported);
        }

        #endregion Unsupported

        #endregion DeviceOption

        #endregion Device
    }
}
