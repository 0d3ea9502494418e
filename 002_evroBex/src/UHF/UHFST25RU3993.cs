/*
 * Wraps one UHF reader module behind the BaseUHF contract. The constructor builds the module from
 * the reader and its protocol, and re-raises the module's tag-read and access-result events after
 * clearing the reader error. Most properties and mask methods share one shape: AssertAction, a
 * module call inside lock(_lockModule), then either SetException plus an error log and a rethrow
 * on ReaderException, or ResetError on success, with an info log written after the lock. Tag
 * operations instead set _reader.ActionState, start the module action and return a ResultCode
 * rather than throwing. InitModule picks a region from the SKU, and band setters are gated on SKU
 * and firmware version codes.
 */
using System;
using System.Collections.Generic;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.UHF.Module;
using evroBex.UHF.Params;
using evroBex.Util.Diagnotics;
using FindDevice = evroBex.Device.Params.FindDevice;

namespace evroBex.UHF
{
    /// <summary>
    /// State shared across members: _module lives in the base class and UHFModule casts it on every
    /// access, so each forwarding member depends on it holding a ModuleUHFST25RU3993. _lockModule
    /// serializes every module call made through this class. _stopping guards Stop only. After
    /// Dispose, _module is null, so every asserted member throws InvalidModule from AssertModule.
    /// </summary>
    public class UHFST25RU3993 : BaseUHF
    {
        /// <summary>
        /// Flag of stopping.
        /// </summary>
        private bool _stopping = false;
        /// <summary>
        /// Get UHF module.
        /// </summary>
        private ModuleUHFST25RU3993 UHFModule { get { return (ModuleUHFST25RU3993)_module; } }
        /// <summary>
        /// The default global band.
        /// </summary>
        private readonly GlobalBandType DEFAULT_GLOBAL_BAND = GlobalBandType.USA;

        /// <summary>
        /// The object to lock module action thread-safe.
        /// </summary>
        private object _lockModule = new object();

        /// <summary>
        /// reader.Protocol is read once, here, and handed to the module together with the reader,
        /// so the module is bound to whatever protocol object the reader held at construction time.
        /// </summary>
        public UHFST25RU3993(Reader.BaseReader reader) : base(reader)
        {
            // TAG is the source name for every uniLogger call in this class, so changing it
            // changes how all log lines from this wrapper are labelled.
            TAG = "UHFST25RU3993";
            _module = new ModuleUHFST25RU3993(reader, reader.Protocol);

            // Routing the events through the private handlers, instead of exposing the module's
            // events directly, lets each event clear the reader error before any subscriber runs.
            // Dispose(bool) detaches these same method groups, so the -= calls there match these
            // += calls.
            _module.TagReadEvent += OnTagReadEvent;
            _module.AccessResultEvent += OnAccessResultEvent;
        }

        /// <summary>
        /// Hides a password before it is written to the log.
        /// </summary>
        /// <param name="secret">The password.</param>
        /// <returns>A masked text, or the input when it is null or empty.</returns>
        private static string MaskSecret(string secret)
        {
            // Every log line in this class that includes a password passes it through here. Any
            // non-empty password, whatever its length, becomes the same four asterisks, so the log
            // shows whether a password was given but never its value or length. Null or empty
            // input is returned unchanged.
            return string.IsNullOrEmpty(secret) ? secret : "****";
        }

        /// <summary>
        /// Triggers <see cref="AccessResultEvent"/> (wrapped <see cref="AccessResult"/> result in
        /// <see cref="AccessResultEventArgs"/> param) when <see cref="BaseModule.AccessResultEvent"/> receive from module.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="AccessResultEventArgs"/>.</param>
        private void OnAccessResultEvent(object sender, AccessResultEventArgs e)
        {
            // ResetError runs before the event is raised, so whatever it clears on the reader is
            // already cleared by the time subscribers handle the access result.
            _reader.ResetError();
            TriggerAccessResultEvent(e);
        }

        /// <summary>
        /// Triggers <see cref="TagReadEvent"/> (wrapped <see cref="TagData"/> in <see cref="TagReadEventArgs"/> param)
        /// when <see cref="BaseModule.TagReadEvent"/> receive from module.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="TagReadEventArgs"/>.</param>
        private void OnTagReadEvent(object sender, TagReadEventArgs e)
        {
            // This runs once per tag report, so a long inventory calls ResetError for every tag
            // before passing each TagReadEventArgs on through TriggerTagReadEvent.
            _reader.ResetError();
            TriggerTagReadEvent(e);
        }

        #region Module(UHF) parameters

        /// <summary>
        /// Sets Enabled/Disabled of Multiple Commands flag.
        /// </summary>
        internal bool MultiCmdFlag
        {
            // Write-only, and unlike most setters it has no AssertAction, so it also runs while
            // _reader.ActionState is not Idle. It still waits on _lockModule, so it cannot
            // interleave with another module call from this class.
            set
            {
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.MultiCmdFlag = value;
                    }
                    catch (ReaderException e)
                    {
                        // Throw device exception.
                        SetException(e);

                        // LastError is read after SetException has stored e.ResultCode into it, so
                        // the bracketed value in this log line is the module's own result code.
                        uniLogger.E(TAG, string.Format("Set MultiCmdFlag({0}) - Failed to set Multiple Commands Flag [{1}] - {2}",
                            value, _reader.LastError, e));

                        // The caller receives both the rethrown exception and the code recorded on
                        // the reader. On this path the ResetError call below never runs.
                        throw e;
                    }

                    // Reached only when the module call returned normally. Because it sits inside
                    // the lock, no other module call from this class can record a new error
                    // between the success and this reset.
                    _reader.ResetError();
                }

                // The info log is written after the lock is released, so logging does not add to
                // the time other callers spend waiting on _lockModule.
                uniLogger.I(TAG, string.Format("Set Multiple Commands Flag({0})", value));
            }
        }

        /// <summary>
        /// Gets the current SKU.
        /// </summary>
        internal SKUType SKU
        {
            get
            {
                // InitModule reads this property when the band is Unknown. A ReaderException
                // thrown here leaves InitModule's switch, is caught there, and makes InitModule
                // return false.
                AssertAction();
                // Unknown is only a definite-assignment default. Any ReaderException is rethrown,
                // so a failed read never returns this placeholder to the caller.
                SKUType sku = SKUType.Unknown;

                lock (_lockModule)
                {
                    try
                    {
                        sku = UHFModule.SKU;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        // Unlike most error logs in this class, this one records only the result
                        // code and not the exception text.
                        uniLogger.E(TAG, string.Format("Get SKU() - Failed to get SKU [{0}]", _reader.LastError));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get SKU() - [{0}]", sku));
                return sku;
            }
        }

        /// <summary>
        /// Gets/sets Vibrator state.
        /// </summary>
        internal VibratorState Vibrator
        {
            // Unlike the setter, the getter skips AssertAction, so the vibrator state can be read
            // while an inventory or another action is running. The lock still keeps it from
            // overlapping other module calls.
            get
            {
                VibratorState vibrator;

                lock (_lockModule)
                {
                    try
                    {
                        vibrator = UHFModule.Vibrator;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Vibrator() - Failed to get vibrator [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Vibrator() - [{0}]", vibrator));
                return vibrator;
            }

            set
            {
                // Setting requires ActionState Idle. Otherwise AssertAction throws InOperation
                // before the lock is taken, and the module is never touched.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Vibrator = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Vibrator({0}) - Failed to set vibrator [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Vibrator() - [{0}]", value));
            }
        }

        /// <summary>
        /// Gets and sets Beeper state.
        /// </summary>
        internal BeeperState Beeper
        {
            // Same split as Vibrator: reading works during a running action because it is not
            // asserted, while the setter below asserts and is refused with InOperation until the
            // reader is Idle again.
            get
            {
                BeeperState beeper;

                lock (_lockModule)
                {
                    try
                    {
                        beeper = UHFModule.Beeper;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Beeper() - Failed to get beeper [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Beeper() - [{0}]", beeper));
                return beeper;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Beeper = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Beeper({0}) - Failed to set beeper [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Beeper({0})", value));
            }
        }

        /// <summary>
        /// Gets the temperature in celsius.
        /// </summary>
        internal double Temperature
        {
            get
            {
                // The double is passed through exactly as the module reports it. No unit
                // conversion or rounding happens in this class.
                AssertAction();
                double temperature;

                lock (_lockModule)
                {
                    try
                    {
                        temperature = UHFModule.Temperature;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Temperature() - Failed to get Temperature [{0}]", _reader.LastError));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Temperature() - [{0}]", temperature));
                return temperature;
            }
        }

        /// <summary>
        /// Gets/sets ReadMode.
        /// </summary>
        internal ReadMode ReadMode
        {
            get
            {
                // The whole round trip, from module read to ResetError, happens under one lock
                // hold, so a concurrent ReadMode set through this class cannot land between the
                // read and the reset.
                AssertAction();
                ReadMode readMode;

                lock (_lockModule)
                {
                    try
                    {
                        readMode = UHFModule.ReadMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get ReadMode() - Failed to get read mode [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get ReadMode() - [{0}]", readMode));
                return readMode;
            }

            set
            {
                // The value goes to the module unchecked. Rejection can only come from the module
                // as a ReaderException, which is mapped through SetException and rethrown.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.ReadMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set ReadMode({0}) - Failed to set read mode [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set ReadMode({0})", value));
            }
        }

        /// <summary>
        /// Gets a list of auto off time in minute.
        /// </summary>
        internal int[] AutoOffTimeList
        {
            // Has no AssertAction, no lock and no error mapping. It works even during an action,
            // and any exception from the module reaches the caller without passing through
            // SetException or being logged here.
            get
            {
                return UHFModule.AutoOffTimeList;
            }
        }

        /// <summary>
        /// Gets/sets AutoOffTime in minute.
        /// </summary>
        internal int AutoOffTime
        {
            get
            {
                // The minute value returned is the module's current setting. Nothing here checks
                // that it appears in AutoOffTimeList.
                AssertAction();
                int autoOffTime;

                lock (_lockModule)
                {
                    try
                    {
                        autoOffTime = UHFModule.AutoOffTime;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get AutoOffTime() - Failed to get AutoOffTime [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get AutoOffTime() - [{0}]", autoOffTime));
                return autoOffTime;
            }

            set
            {
                // Values are not checked against AutoOffTimeList in this class, so how an unlisted
                // value is treated is decided entirely by the module call below.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.AutoOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set AutoOffTime({0}) - Failed to set AutoOffTime [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set AutoOffTime({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets Time.
        /// </summary>
        internal string Time
        {
            get
            {
                // The time is passed through as the module's string. The log below uses string
                // concatenation, so a null time is logged as empty brackets instead of throwing.
                AssertAction();
                string time;

                lock (_lockModule)
                {
                    try
                    {
                        time = UHFModule.Time;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Time() - Failed to get Time [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, "Get Time() - [" + time + "]");
                return time;
            }

            set
            {
                // The string goes to the module unparsed. Format rules, if any, belong to the
                // module, and a violation surfaces as a ReaderException handled by the catch
                // below.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Time = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Time({0}) - Failed to set Time [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, "Set Time(" + value + ")");
            }
        }

        /// <summary>
        /// Gets/sets FindDevice.
        /// </summary>
        internal FindDevice FindDevice
        {
            get
            {
                // FindDevice here is the Device.Params type, brought in through the using alias at
                // the top of the file. The alias keeps the type name apart from this property's
                // own name.
                AssertAction();
                FindDevice findDevice;

                lock (_lockModule)
                {
                    try
                    {
                        findDevice = UHFModule.FindDevice;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get FindDevice() - Failed to get FindDevice [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get FindDevice() - [{0}]", findDevice));
                return findDevice;
            }

            set
            {
                // The setter has no AssertAction, unlike the getter, so a FindDevice value can be
                // sent while an action is running. It still waits its turn on _lockModule.
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.FindDevice = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set FindDevice({0}) - Failed to set FindDevice [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set FindDevice({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets OperatingModes.
        /// </summary>
        internal OperatingMode OperatingMode
        {
            get
            {
                // The read is asserted, so it throws InOperation during any running action, even
                // though it only queries the module.
                AssertAction();
                OperatingMode operatingMode;

                lock (_lockModule)
                {
                    try
                    {
                        operatingMode = UHFModule.OperatingMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get OperatingMode() - Failed to get OperatingMode [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get OperatingMode() - [{0}]", operatingMode));
                return operatingMode;
            }

            set
            {
                // Both the value check and its effect on the device are left to the module. This
                // wrapper only serializes the call, maps failures and logs.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.OperatingMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set OperatingMode({0}) - Failed to set OperatingMode [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set OperatingMode({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets Data format.
        /// </summary>
        internal DataFormat DataFormat
        {
            get
            {
                // Together with DataInfo, DataRange and DataTerminator, this property follows the
                // same asserted, locked, rethrowing pattern. Each is a separate module call, so
                // updating several of them is not atomic across properties.
                AssertAction();
                DataFormat dataFormat;

                lock (_lockModule)
                {
                    try
                    {
                        dataFormat = UHFModule.DataFormat;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get DataFormat() - Failed to get DataFormat [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get DataFormat() - [{0}]", dataFormat));
                return dataFormat;
            }

            set
            {
                // If this throws, the DataFormat value on the device is whatever the module left,
                // and the reader records the module's result code through SetException.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.DataFormat = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set DataFormat({0}) - Failed to set DataFormat [{1}] - {2}",
                            value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set DataFormat({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets Data info.
        /// </summary>
        internal DataInfo DataInfo
        {
            get
            {
                // The returned DataInfo is whatever object the module produced. The info log
                // formats it with its own ToString through string.Format.
                AssertAction();
                DataInfo dataInfo;

                lock (_lockModule)
                {
                    try
                    {
                        dataInfo = UHFModule.DataInfo;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get DataInfo() - Failed to get DataInfo [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get DataInfo() - [{0}]", dataInfo));
                return dataInfo;
            }

            set
            {
                // The setter forwards the value as given. Nothing here compares it with the
                // current DataInfo, so setting an unchanged value still costs a module call.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.DataInfo = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set DataInfo({0}) - Failed to set DataInfo [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set DataInfo({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets Data range.
        /// </summary>
        internal DataRange DataRange
        {
            get
            {
                // The getter is asserted, so while ActionState is not Idle it throws InOperation
                // before the lock and leaves the module untouched.
                AssertAction();
                DataRange dataRange;

                lock (_lockModule)
                {
                    try
                    {
                        dataRange = UHFModule.DataRange;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get DataRange() - Failed to get DataRange [{0}] - {1}",
                            _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get DataRange() - [{0}]", dataRange));
                return dataRange;
            }

            set
            {
                // Failures are logged with the attempted value, the code recorded on the reader,
                // and the exception, then rethrown so the caller sees the original
                // ReaderException.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.DataRange = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set DataRange({0}) - Failed to set DataRange [{1}] - {2}",
                            value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set DataRange({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets Data terminator.
        /// </summary>
        internal DataTerminator DataTerminator
        {
            get
            {
                // Reading the terminator goes through the same one-call-under-lock pattern as the
                // other data settings.
                AssertAction();
                DataTerminator dataTerminator;

                lock (_lockModule)
                {
                    try
                    {
                        dataTerminator = UHFModule.DataTerminator;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get DataTerminator() - Failed to get DataTerminator [{0}] - {1}",
                            _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get DataTerminator() - [{0}]", dataTerminator));
                return dataTerminator;
            }

            set
            {
                // A failed write leaves ResetError uncalled, so the reader keeps the module's code
                // until some later successful call clears it.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.DataTerminator = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set DataTerminator({0}) - Failed to set DataTerminator [{1}] - {2}",
                            value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set DataTerminator({0})", value));
            }
        }

        /// <summary>
        /// Write-only, with no AssertAction, so display output can be sent while an action runs.
        /// Only _lockModule orders it against other module calls.
        /// </summary>
        internal DisplayOutput DisplayOutput
        {
            set
            {
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.DisplayOutput = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set DisplayOutput({0}) - Failed to set DisplayOutput [{1}] - {2}",
                            value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set DisplayOutput({0})", value));
            }
        }

        /// <summary>
        /// Gets/sets ScreenOffTime state.
        /// </summary>
        internal ScreenOffTime ScreenOffTime
        {
            get
            {
                // The screen-off setting is read as the module's ScreenOffTime value, with no
                // mapping in this class.
                AssertAction();
                ScreenOffTime offTime;

                lock (_lockModule)
                {
                    try
                    {
                        offTime = UHFModule.ScreenOffTime;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get ScreenOffTime() - Failed to get ScreenOffTime [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get ScreenOffTime() - [{0}]", offTime));
                return offTime;
            }

            set
            {
                // The setter is asserted like most setters here, so changing the screen-off time
                // during an inventory is refused with InOperation.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.ScreenOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set ScreenOffTime({0}) - Failed to set ScreenOffTime [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set ScreenOffTime({0})", value));
            }
        }

        /// <summary>
        /// Gets serial number.
        /// </summary>
        internal string SerialNumber
        {
            get
            {
                // Read-only. The log uses concatenation, so a null serial number is logged as
                // empty brackets instead of throwing.
                AssertAction();
                string serialNumber;

                lock (_lockModule)
                {
                    try
                    {
                        serialNumber = UHFModule.SerialNumber;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        // Only the recorded result code is logged on failure, without the
                        // exception text.
                        uniLogger.E(TAG, string.Format("Get SerialNumber() - Failed to get SerialNumber [{0}]", _reader.LastError));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, "Get SerialNumber() - [" + serialNumber + "]");
                return serialNumber;
            }
        }

        /// <summary>
        /// Read-only and asserted, so the MAC cannot be fetched while an action is running. A
        /// ReaderException is mapped through SetException and rethrown like the other getters.
        /// </summary>
        internal string BluetoothMAC
        {
            get
            {
                AssertAction();
                string bluetoothMAC;

                lock (_lockModule)
                {
                    try
                    {
                        bluetoothMAC = UHFModule.BluetoothMAC;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get BluetoothMAC() - Failed to get bluetooth MAC [{0}]", _reader.LastError));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, "Get BluetoothMAC() - [" + bluetoothMAC + "]");
                return bluetoothMAC;
            }
        }

        /// <summary>
        /// Gets battery state
        /// </summary>
        internal int BatteryState
        {
            get
            {
                // The int is passed through as the module reports it. This class neither scales it
                // nor interprets it.
                AssertAction();
                int batteryState;

                lock (_lockModule)
                {
                    try
                    {
                        batteryState = UHFModule.BatteryState;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get BatteryState() - Failed to get BatteryState [{0}]", _reader.LastError));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get BatteryState() - [{0}]", batteryState));
                return batteryState;
            }
        }

        /// <summary>
        /// Factory Reset, restore all settings to factory settings.
        /// </summary>
        internal void FactoryReset()
        {
            // The reset is asserted and runs under the lock. A failure is recorded and rethrown.
            // On success the reader error is cleared, but unlike the setters no info line is
            // logged.
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    UHFModule.FactoryReset();
                }
                catch (ReaderException e)
                {
                    SetException(e);

                    uniLogger.E(TAG, string.Format("FactoryReset() - Failed to factory reset [{0}]", _reader.LastError));

                    throw e;
                }

                _reader.ResetError();
            }
        }

        /// <summary>
        /// Returns false only when the region step fails. Failures while loading the inventory or
        /// protocol config are logged and ignored, so true means the region step completed, not
        /// that every config load succeeded.
        /// </summary>
        internal override bool InitModule()
        {
            // Init global band.
            try
            {
                // The GlobalBand getter calls AssertAction. If the module is missing or an action
                // is running, the resulting ReaderException lands in the catch below and
                // InitModule returns false.
                if (GlobalBand == GlobalBandType.Unknown)
                {
                    uniLogger.D(TAG, "Get unknown region");

                    // Mapping: Unknown and US SKUs both get DEFAULT_GLOBAL_BAND (USA), EU gets
                    // Europe, and JP gets Japan. Any other SKU value leaves the band Unknown
                    // without an error. Each assignment goes through the GlobalBand setter and its
                    // IsFirmwareSupportedGlobalBand check, so a band the reader's SKU does not
                    // allow throws NotSupported into the catch below and makes InitModule return
                    // false.
                    switch (SKU)
                    {
                        case SKUType.Unknown:
                            // An unknown SKU is logged as a warning rather than an error, and the
                            // band still falls back to DEFAULT_GLOBAL_BAND instead of failing.
                            uniLogger.W(TAG, "Get unknown SKU, set to default region: " + DEFAULT_GLOBAL_BAND);
                            GlobalBand = DEFAULT_GLOBAL_BAND;
                            break;

                        case SKUType.EU:
                            uniLogger.I(TAG, "Set region: " + GlobalBandType.Europe);
                            GlobalBand = GlobalBandType.Europe;
                            break;

                        case SKUType.US:
                            uniLogger.I(TAG, "Set region: " + DEFAULT_GLOBAL_BAND);
                            GlobalBand = DEFAULT_GLOBAL_BAND;
                            break;

                        case SKUType.JP:
                            uniLogger.I(TAG, "Set region: " + GlobalBandType.Japan);
                            GlobalBand = GlobalBandType.Japan;
                            break;
                    }
                }
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("initModule() - Failed to initial region {0}", e));
                // Returning here skips the config loads below, so a failed region step also leaves
                // the inventory and protocol configs unloaded.
                return false;
            }

            // Get current configs
            try
            {
                // Failures are logged but not passed to SetException or rethrown, so InitModule
                // continues to the protocol config and can still return true.
                UHFModule.GetInventoryCfg();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Get inventory config failed({0}) - {1}", _reader.LastError, e));
            }

            try
            {
                // GetProtocolCfg and both Fetch calls share this try. If GetProtocolCfg throws,
                // neither Fetch runs, and the failure is only logged.
                UHFModule.GetProtocolCfg();

                // Both objects are built from fixed constructor arguments and Fetch is called on
                // each. They are locals, so they go out of scope when this try block ends.
                var stuhflTxRxCfg = new STUHFL_cs.STUHFL_T_ST25RU3993_TxRxCfg(-2, 3, 0, 1, 3);
                stuhflTxRxCfg.Fetch();

                var stuhflFreqHop = new STUHFL_cs.STUHFL_T_ST25RU3993_FreqHop(400, 400, 0);
                stuhflFreqHop.Fetch();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Get protocol config failed({0}) - {1}", _reader.LastError, e));
            }

            // Reached whenever the region step succeeded, whether or not the config loads above
            // threw.
            return true;
        }
        #endregion

        #region Base(UHF) parameters
        /// <summary>
        /// The version string comes from the module under the lock. The concatenated log line shows
        /// a null version as empty brackets.
        /// </summary>
        internal override string Version
        {
            get
            {
                AssertAction();
                string version;

                lock (_lockModule)
                {
                    try
                    {
                        version = UHFModule.Version;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Version() - Failed to get version [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, "Get Version() - [" + version + "]");
                return version;
            }
        }

        /// <summary>
        /// Besides skipping the assertion, this property takes no lock and maps no errors, so it
        /// can be read during an action and concurrently with locked module calls.
        /// </summary>
        public override PowerRange PowerRange
        {
            get
            {
                // No need to assert module because this query will just return the prepared result.
                return UHFModule.PowerRange;
            }
        }

        public override int Power
        {
            get
            {
                AssertAction();
                // 27 is only a definite-assignment placeholder. Every failure throws, so it is
                // never returned in place of a failed read.
                int power = 27;

                lock (_lockModule)
                {
                    try
                    {
                        power = UHFModule.Power;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Power() - Failed to get power [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Power() - [{0}]", power));
                return power;
            }

            set
            {
                // The value is not checked against PowerRange here. Out-of-range handling belongs
                // to the module, and any ReaderException is recorded and rethrown.
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Power = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set Power({0}) - Failed to set power [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Power({0})", value));
            }
        }

        public override bool ContinuousMode
        {
            get
            {
                // The read is asserted, so checking the continuous-mode flag during a running
                // action throws InOperation.
                AssertAction();
                bool continuousMode = false;

                lock (_lockModule)
                {
                    // There is no try/catch here. A ReaderException from the module leaves the
                    // lock and the getter without SetException or an error log. ResetError runs
                    // only when the call returns normally.
                    continuousMode = UHFModule.ContinuousMode;

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get ContinuousMode() - [{0}]", continuousMode));
                return continuousMode;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    // Same as the getter: no catch, so a failed set propagates unrecorded, and the
                    // info log after the lock is skipped.
                    UHFModule.ContinuousMode = value;

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set ContinuousMode({0})", value));
            }
        }

        public override GlobalBandType GlobalBand
        {
            get
            {
                // The band is the module's Region value. InitModule relies on this getter
                // reporting Unknown to decide whether to derive a band from the SKU.
                AssertAction();
                GlobalBandType globalBand = GlobalBandType.Unknown;

                lock (_lockModule)
                {
                    try
                    {
                        globalBand = UHFModule.Region;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get GlobalBand() - Failed to get global band [{0}] - {1}",
                            _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get GlobalBand() - [{0}]", globalBand));
                return globalBand;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The check runs inside the lock and the try, so a rejection is handled
                        // like a module failure. The NotSupported exception thrown below is caught
                        // by the same catch, passed to SetException, logged a second time and
                        // rethrown.
                        if (IsFirmwareSupportedGlobalBand(value))
                        {
                            UHFModule.Region = value;
                        }
                        else
                        {
                            uniLogger.E(TAG, string.Format("Set GlobalBand({0}) - Failed to set global band [{1}]",
                                value, ResultCode.NotSupported));

                            // The module's Region is never written on this path, so the device
                            // keeps its previous band.
                            throw new ReaderException(ResultCode.NotSupported);
                        }
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set GlobalBand({0}) - Failed to set global band [{1}] - {2}",
                            value, _reader.LastError, e));

                        throw e;
                    }

                    // Reached only when the module accepted the new region.
                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set GlobalBand({0})", value));
            }
        }

        public override List<GlobalBandType> SupportedGlobalBand
        {
            // Builds the list of bands a caller may choose from, using the reader's SKU, the
            // active band and the firmware version code. There is no AssertAction or lock here. If
            // _reader.BaseUHF is this instance, its GlobalBand getter still asserts and can throw
            // InOperation during an action.
            get
            {
                List<GlobalBandType> globalBandTypes = new List<GlobalBandType>();

                var sku = _reader.SKU;
                var fwGlobalBand = _reader.BaseUHF.GlobalBand;
                // The version code is an int from GetRP902VersionCode. Each conditional band below
                // uses two windows. For example, Australia qualifies for a code from 10013 to
                // 10099 or any code from 10109 up, so 10050 and 10110 qualify while 10105 does
                // not.
                var firmwareVer = ModuleUHFST25RU3993.GetRP902VersionCode(_reader.Version);

                switch (sku)
                {
                    // With an Unknown SKU, the list is the family of the active band: Europe
                    // alone, the six USA-group bands, or both Japan bands. Any other active band,
                    // including Unknown, gives an empty list.
                    case SKUType.Unknown:
                        switch (fwGlobalBand)
                        {
                            case GlobalBandType.Europe:
                                globalBandTypes.Add(GlobalBandType.Europe);
                                break;

                            case GlobalBandType.USA:
                            case GlobalBandType.China:
                            case GlobalBandType.Taiwan:
                            case GlobalBandType.Australia:
                            case GlobalBandType.Singapore:
                            case GlobalBandType.Brazil:
                                globalBandTypes.AddRange(new[] { GlobalBandType.USA, GlobalBandType.China, GlobalBandType.Taiwan,
                                    GlobalBandType.Australia, GlobalBandType.Singapore, GlobalBandType.Brazil});
                                break;

                            case GlobalBandType.Japan:
                            case GlobalBandType.Japan250mW:
                                globalBandTypes.AddRange(new[] { GlobalBandType.Japan, GlobalBandType.Japan250mW });
                                break;
                        }
                        break;

                    // A US SKU always gets USA, China and Taiwan, and each later band is added
                    // only inside its windows. Example: code 10014 adds Australia (at least 10013,
                    // below 10100) but not Singapore (needs 10016) or Brazil (needs 10017). Code
                    // 10113 adds all three.
                    case SKUType.US:
                        globalBandTypes.AddRange(new[] { GlobalBandType.USA, GlobalBandType.China, GlobalBandType.Taiwan });
                        if ((firmwareVer >= 10013 && firmwareVer < 10100) || firmwareVer >= 10109)
                            globalBandTypes.Add(GlobalBandType.Australia);

                        if ((firmwareVer >= 10016 && firmwareVer < 10100) || firmwareVer >= 10112)
                            globalBandTypes.Add(GlobalBandType.Singapore);

                        if ((firmwareVer >= 10017 && firmwareVer < 10100) || firmwareVer >= 10113)
                            globalBandTypes.Add(GlobalBandType.Brazil);
                        break;

                    // An EU SKU is offered Europe only, regardless of firmware version.
                    case SKUType.EU:
                        globalBandTypes.Add(GlobalBandType.Europe);
                        break;

                    // A JP SKU always gets Japan. Japan250mW is added for codes 10011 to 10099 or
                    // from 10107 up, so 10105 gets Japan only and 10107 gets both.
                    case SKUType.JP:
                        globalBandTypes.Add(GlobalBandType.Japan);
                        if ((firmwareVer >= 10011 && firmwareVer < 10100) || firmwareVer >= 10107)
                            globalBandTypes.Add(GlobalBandType.Japan250mW);
                        break;
                }

                // An SKU value outside the four cases above returns an empty list.
                return globalBandTypes;
            }
        }

        /// <summary>
        /// Uses the same SKU source, version code and windows as SupportedGlobalBand, so for a
        /// known SKU every band listed there passes here. An Unknown SKU differs: every band passes
        /// here, while the list offers only one family. It runs inside the GlobalBand setter's
        /// lock, and C# locks are re-entrant on the same thread.
        /// </summary>
        private bool IsFirmwareSupportedGlobalBand(GlobalBandType globalBandType)
        {
            var isSupported = false;
            var version = _reader.Version;
            var sku = _reader.SKU;
            var firmwareVer = ModuleUHFST25RU3993.GetRP902VersionCode(version);

            // Each SKU gets false for any band not listed under it, and that band is rejected
            // with NotSupported.
            switch (sku)
            {
                // Every band, including Unknown, passes for an Unknown SKU, so the setter forwards
                // any value to the module.
                case SKUType.Unknown:
                    isSupported = true;
                    break;

                case SKUType.US:
                    if (globalBandType == GlobalBandType.USA || globalBandType == GlobalBandType.China ||
                        globalBandType == GlobalBandType.Taiwan)
                    {
                        isSupported = true;
                    }
                    else if (globalBandType == GlobalBandType.Australia)
                    {
                        // For example, code 10013 or 10109 gives true, while 10100 or 10108 gives
                        // false.
                        isSupported = (firmwareVer >= 10013 && firmwareVer < 10100) || (firmwareVer >= 10109);
                    }
                    else if (globalBandType == GlobalBandType.Singapore)
                    {
                        // Same two-window shape, shifted: 10016 to 10099, or from 10112 up. So
                        // 10111 is refused and 10112 is accepted.
                        isSupported = (firmwareVer >= 10016 && firmwareVer < 10100) || (firmwareVer >= 10112);
                    }
                    else if (globalBandType == GlobalBandType.Brazil)
                    {
                        // Brazil needs 10017 to 10099 or from 10113 up. Any other band not named
                        // in this SKU's branches stays false.
                        isSupported = (firmwareVer >= 10017 && firmwareVer < 10100) || (firmwareVer >= 10113);
                    }
                    break;

                case SKUType.JP:
                    if (globalBandType == GlobalBandType.Japan)
                    {
                        isSupported = true;
                    }
                    else if (globalBandType == GlobalBandType.Japan250mW)
                    {
                        // 10011 to 10099, or from 10107 up. So 10050 passes, and 10100 through
                        // 10106 fail.
                        isSupported = (firmwareVer >= 10011 && firmwareVer < 10100) || (firmwareVer >= 10107);
                    }
                    break;

                case SKUType.EU:
                    // Only Europe passes for an EU SKU. Every other band, including Unknown, is
                    // rejected with NotSupported by the setter.
                    isSupported = globalBandType == GlobalBandType.Europe;
                    break;
            }
            return isSupported;
        }

        public override List<Region> SupportedRegion
        {
            get
            {
                // Always throws, and without SetException, so _reader.LastError is not changed by
                // this call.
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override int InventoryTime
        {
            get
            {
                // Asserted and locked like the other inventory parameters. A failure is recorded
                // on the reader and rethrown.
                AssertAction();
                int inventoryTime = 0;

                lock (_lockModule)
                {
                    try
                    {
                        inventoryTime = UHFModule.InventoryTime;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get InventoryTime() - Failed to get inventory time [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get InventoryTime() - [{0}]", inventoryTime));
                return inventoryTime;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // No range check in this class. The module's rejection, if any, arrives as
                        // a ReaderException.
                        UHFModule.InventoryTime = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set InventoryTime({0}) - Failed to set inventory time [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set InventoryTime({0})", value));
            }
        }

        public override int IdleTime
        {
            get
            {
                // The read is asserted, so it throws InOperation while an action is running.
                AssertAction();
                int idleTime = 0;

                lock (_lockModule)
                {
                    // There is no try/catch around this read. A ReaderException skips
                    // SetException, ResetError and the log, and goes straight to the caller. The
                    // setter below does map failures.
                    idleTime = UHFModule.IdleTime;

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get IdleTime() - [{0}]", idleTime));
                return idleTime;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.IdleTime = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set IdleTime({0}) - Failed to set idle time [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set IdleTime({0})", value));
            }
        }

        public override AlgorithmType AlgorithmType
        {
            get
            {
                AssertAction();

                // DynamicQ is only a definite-assignment default. A failed read throws, so it is
                // not returned in place of the module's value.
                AlgorithmType algorithmType = AlgorithmType.DynamicQ;

                lock (_lockModule)
                {
                    try
                    {
                        algorithmType = UHFModule.AlgorithmType;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get AlgorithmType() - Failed to get algorithm type [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get AlgorithmType() - [{0}]", algorithmType));
                return algorithmType;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The new algorithm goes to the module by itself. StartQ, MinQ and MaxQ
                        // are separate properties with separate module calls and are not adjusted
                        // here.
                        UHFModule.AlgorithmType = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set AlgorithmType({0}) - Failed to set Q algorithm [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set AlgorithmType({0})", value));
            }
        }

        public override int StartQ
        {
            get
            {
                AssertAction();
                // 4 is only a definite-assignment placeholder. Every failure throws instead of
                // returning it.
                int startQ = 4;

                lock (_lockModule)
                {
                    try
                    {
                        startQ = UHFModule.StartQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get StartQ() - Failed to get start Q [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get StartQ() - [{0}]", startQ));
                return startQ;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // Nothing here checks the value against the current MinQ or MaxQ. Each Q
                        // property is forwarded independently, so a value outside them is left to
                        // the module.
                        UHFModule.StartQ = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set StartQ({0}) - Failed to set start Q [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set StartQ({0})", value));
            }
        }

        public override int MinQ
        {
            get
            {
                AssertAction();
                int minQ = 0;

                lock (_lockModule)
                {
                    try
                    {
                        // MinQ is read under its own lock hold, so reading MinQ and MaxQ one after
                        // the other is two separate module calls.
                        minQ = UHFModule.MinQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get MinQ() - Failed to get min Q [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get MinQ() - [{0}]", minQ));
                return minQ;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The value is forwarded independently of MaxQ. If the module rejects it,
                        // the ReaderException is mapped and rethrown.
                        UHFModule.MinQ = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set MinQ({0}) - Failed to set min Q [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set MinQ({0})", value));
            }
        }

        public override int MaxQ
        {
            get
            {
                AssertAction();
                int maxQ = 0;

                lock (_lockModule)
                {
                    try
                    {
                        // As with MinQ, the default of 0 exists only for definite assignment. A
                        // failed read throws.
                        maxQ = UHFModule.MaxQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get MaxQ() - Failed to get max Q [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get MaxQ() - [{0}]", maxQ));
                return maxQ;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // A failure is recorded with SetException and rethrown. On success, only
                        // this one parameter changed on the module.
                        UHFModule.MaxQ = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set MaxQ({0}) - Failed to set max Q [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set MaxQ({0})", value));
            }
        }

        public override Target Target
        {
            get
            {
                AssertAction();
                Target target = Target.A;

                lock (_lockModule)
                {
                    try
                    {
                        // Target.A is only a placeholder. The module's value replaces it, or the
                        // getter throws.
                        target = UHFModule.Target;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Target() - Failed to get target [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Target() - [{0}]", target));
                return target;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The target is forwarded as given. ToggleTarget is a separate property
                        // and is not changed here.
                        UHFModule.Target = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Target({0}) - Failed to set target [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Target({0})", value));
            }
        }

        public override Session Session
        {
            get
            {
                // The placeholder is assigned before AssertAction. That order has no effect, since
                // a failed assertion throws before anything is returned.
                Session session = Session.S0;
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        session = UHFModule.Session;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Session() - Failed to get session [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Session() - [{0}]", session));
                return session;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // Session changes go through one module call under the lock. Failures are
                        // mapped like every other asserted setter.
                        UHFModule.Session = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Session({0}) - Failed to set session [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Session({0})", value));
            }
        }

        public override Encoding Encoding
        {
            get
            {
                AssertAction();
                // FM0 is a definite-assignment placeholder. On failure the getter throws rather
                // than returning it.
                Encoding encoding = Encoding.FM0;

                lock (_lockModule)
                {
                    try
                    {
                        encoding = UHFModule.Encoding;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get Encoding() - Failed to get encoding [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get Encoding() - [{0}]", encoding));
                return encoding;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // Encoding, TARI and BLF are separate module calls, so changing all three
                        // is not atomic. A failure partway leaves the earlier ones set.
                        UHFModule.Encoding = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set Encoding({0}) - Failed to set encoding [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set Encoding({0})", value));
            }
        }

        public override TARIType TARI
        {
            get
            {
                AssertAction();
                // The placeholder is replaced by the module's TARI, or the getter throws.
                TARIType tariType = TARIType.T_6_25;

                lock (_lockModule)
                {
                    try
                    {
                        tariType = UHFModule.TARI;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get TARI() - Failed to get TARI [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get TARI() - [{0}]", tariType));
                return tariType;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // Any combination rules between TARI and the other link settings are left
                        // to the module's reply.
                        UHFModule.TARI = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set TARI({0}) - Failed to set TARI [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set TARI({0})", value));
            }
        }

        public override BLFType BLF
        {
            get
            {
                AssertAction();
                // BLF_640 is a placeholder for definite assignment, and it is never returned after
                // a failed read.
                BLFType blfType = BLFType.BLF_640;

                lock (_lockModule)
                {
                    try
                    {
                        blfType = UHFModule.BLF;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get BLF() - Failed to get BLF [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get BLF() - [{0}]", blfType));
                return blfType;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The value reaches the module unchanged. A rejection surfaces as a
                        // ReaderException, which is recorded and rethrown.
                        UHFModule.BLF= value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set BLF({0}) - Failed to set BLF [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set BLF({0})", value));
            }
        }

        public override bool ToggleTarget
        {
            get
            {
                AssertAction();
                bool toggle = false;

                lock (_lockModule)
                {
                    try
                    {
                        // The flag is read under the lock and returned unchanged after the info
                        // log.
                        toggle = UHFModule.ToggleTarget;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get ToggleTarget() - Failed to get toggle target [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Get ToggleTarget() - [{0}]", toggle));
                return toggle;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // A failure is recorded on the reader and rethrown. On success, only the
                        // toggle flag changed.
                        UHFModule.ToggleTarget = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set ToggleTarget({0}) - Failed to set toggle target [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set ToggleTarget({0})", value));
            }
        }

        public override bool FastMode
        {
            get
            {
                AssertAction();
                bool fastMode = false;

                lock (_lockModule)
                {
                    try
                    {
                        // The read is asserted, so it throws InOperation during a running action.
                        fastMode = UHFModule.FastMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Get FastMode() - Failed to get fast mode [{0}] - {1}", _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("get FastMode() - [{0}]", fastMode));
                return fastMode;
            }

            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // Forwarded unchanged. A failure leaves the reader holding the module's
                        // code until a later successful call clears it.
                        UHFModule.FastMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);

                        uniLogger.E(TAG, string.Format("Set FastMode({0}) - Failed to set fast mode [{1}] - {2}", value, _reader.LastError, e));

                        throw e;
                    }

                    _reader.ResetError();
                }

                uniLogger.I(TAG, string.Format("Set FastMode({0})", value));
            }
        }

        public override int ModuleProfile
        {
            get
            {
                // Both accessors throw NotSupported without SetException, so _reader.LastError is
                // left as it was.
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override PowerMode PowerMode
        {
            get
            {
                // Same as ModuleProfile: the getter and setter both throw, and nothing is recorded
                // on the reader.
                throw new ReaderException(ResultCode.NotSupported);
            }

            set
            {
                throw new ReaderException(ResultCode.NotSupported);
            }
        }

        public override RFIDConfig RFIDConfig
        {
            get
            {
                // Reads the whole configuration in one module call under the lock. Unlike the
                // single-value properties, exceptions are not caught and ResetError is not called,
                // so a failure reaches the caller without SetException.
                AssertAction();
                RFIDConfig config;

                lock (_lockModule)
                {
                    // The lock covers only this call, and the configuration is formatted for the
                    // log after the lock is released.
                    config = UHFModule.GetConfig();
                }

                uniLogger.I(TAG, "GetConfig() - [" + config.ToString(DeviceType.UHF) + "]");
                return config;
            }

            set
            {
                // The setter is asserted like the single-value setters, so it throws InOperation
                // during a running action.
                AssertAction();

                lock (_lockModule)
                {
                    // The info log after the lock runs only if SetConfig returns normally. Any
                    // exception leaves this setter unlogged and unrecorded.
                    UHFModule.SetConfig(value);
                }

                uniLogger.I(TAG, "Set Config(" + value.ToString(DeviceType.UHF) + ")");
            }
        }
        #endregion

        #region Select mask of 6C tag
        public override int SelectMask6cMaxSize
        {
            get
            {
                // Returned with no AssertAction, lock or error mapping. Index bounds for the mask
                // methods are checked only by the module, if at all.
                return UHFModule.Mask6cMaxSize;
            }
        }

        /// <summary>
        /// This command operates to get Select Mask 6C specific parameter.
        /// </summary>
        /// <param name="index">int index</param>
        /// <returns>Returns Mask 6c for 6C tag</returns>
        public override SelectMask6cParam GetSelectMask6c(int index)
        {
            // Reads six slot fields (used, target, action, bank, offset, pattern) during one lock
            // hold, so no other call through this class can change the slot between reads. The
            // first failing read stops the rest and rethrows.
            AssertAction();
            // These initial values are placeholders for definite assignment. Each read below
            // either replaces its value or throws.
            bool isUsed = false;
            Mask6cTarget target = Mask6cTarget.SL;
            Mask6cAction action = Mask6cAction.AB;
            BankType bank = BankType.EPC;
            Mask6cPattern pattern = null;
            // This is the same cast as UHFModule, taken once into a local for the six reads.
            var uhfModule = (ModuleUHFST25RU3993)_module;
            int offset = 0;

            lock (_lockModule)
            {
                try
                {
                    isUsed = uhfModule.GetMask6cUsed(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c used [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    target = uhfModule.GetMask6cTarget(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c target [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    action = uhfModule.GetMask6cAction(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c action [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    // Unlike GetSelectMask6cBank, a Reserved bank read here is returned as
                    // Reserved. It is not changed to EPC.
                    bank = uhfModule.GetMask6cBank(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c bank [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    offset = uhfModule.GetMask6cOffset(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c offset [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    pattern = uhfModule.GetMask6cPattern(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6c({0}) - Failed to get mask 6c pattern [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                // The reader error is cleared only after all six reads succeeded.
                _reader.ResetError();
            }

            // Built outside the lock. The Mask6cPattern is split into its Pattern and Length for
            // the param constructor, alongside the other five values.
            var selectMask6c = new SelectMask6cParam(isUsed, target, action, bank, offset, pattern.Pattern, pattern.Length);

            uniLogger.I(TAG, string.Format("GetSelectMask6c({0}) - [{1}]", index, selectMask6c));
            return selectMask6c;
        }

        public override void SetSelectMask6c(int index, SelectMask6cParam param)
        {
            // Writes one slot field by field in a fixed order, and a failure partway leaves the
            // earlier fields written. For example, if SetMask6cBank throws, Used, Target and
            // Action already hold the new values while Offset and Pattern keep the old ones.
            AssertAction();
            lock (_lockModule)
            {
                var uhfModule = (ModuleUHFST25RU3993)_module;

                // Reserved is refused before any field is written, so this rejection changes
                // nothing on the module. SetException records InvalidParameter, and the log then
                // shows that code from LastError.
                if (param.Bank == BankType.Reserved)
                {
                    var e = new ReaderException(ResultCode.InvalidParameter);
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Does not support bank is Reserved [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cUsed(index, param.IsUsed);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c used [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cTarget(index, param.Target);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c target [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cAction(index, param.Action);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c action [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cBank(index, param.Bank);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c bank [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cOffset(index, param.Offset);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c offset [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                try
                {
                    uhfModule.SetMask6cPattern(index, param.Pattern, param.Length);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6c({0}, [{1}]) - Failed to set mask 6c pattern [{2}] - {3}",
                        index, param, _reader.LastError, e));

                    throw e;
                }

                // The reader error is cleared only after all six writes succeeded.
                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6c({0}, [{1}])", index, param));
        }

        public override Mask6cAction GetSelectMask6cAction(int index)
        {
            // The placeholder is set before AssertAction. A failed assertion throws, so it is
            // never returned then.
            Mask6cAction mask6cAction = Mask6cAction.AB;
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    mask6cAction = UHFModule.GetMask6cAction(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cAction({0}) - Failed to get mask 6c action [{1}] - {2}", index, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cAction({0}) - [{1}]", index, mask6cAction));
            return mask6cAction;
        }

        public override void SetSelectMask6cAction(int index, Mask6cAction action)
        {
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // Only the action field of the slot changes. The other fields keep whatever
                    // the module already holds.
                    UHFModule.SetMask6cAction(index, action);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cAction({0}, {1}) - Failed to set mask 6c action [{2}] - {3}", 
                        index, action, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cAction({0}, {1})", index, action));
        }

        public override BankType GetSelectMask6cBank(int index)
        {
            BankType bank = BankType.EPC;
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // A Reserved bank from the module is reported as EPC. Because the bank setters
                    // refuse Reserved, this keeps any value read here writable back through
                    // SetSelectMask6cBank.
                    bank = UHFModule.GetMask6cBank(index);
                    if (bank == BankType.Reserved)
                    {
                        // This is logged at error level, yet the call still succeeds, ResetError
                        // runs, and EPC is returned.
                        uniLogger.E(TAG, string.Format("GetSelectMask6cBank({0}) - Change the bank from Reserved to EPC", index));
                        bank = BankType.EPC;
                    }
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cBank({0}) - Failed to get mask 6c bank [{1}] - {2}", index, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cBank({0}) - [{1}]", index, bank));
            return bank;
        }

        public override void SetSelectMask6cBank(int index, BankType bank)
        {
            AssertAction();

            lock (_lockModule)
            {
                // Reserved is refused before the module is called. SetException records
                // InvalidParameter, and the exception is thrown without any module write.
                if (bank == BankType.Reserved)
                {
                    var e = new ReaderException(ResultCode.InvalidParameter);
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cBank({0}) - Does not support the bank is Reserved - {1}",
                        index, e));

                    throw e;
                }

                try
                {
                    UHFModule.SetMask6cBank(index, bank);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cBank({0}, {1}) - Failed to set mask 6c bank [{2}] - {3}",
                        index, bank, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cBank({0}, {1})", index, bank));
        }

        public override bool GetSelectMask6cEnabled(int index)
        {
            bool enabled = false;
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // Enabled in this API is the module's Used flag, the same flag that
                    // SetSelectMask6cEnabled writes and that GetSelectMask6c reports as isUsed.
                    enabled = UHFModule.GetMask6cUsed(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cEnabled({0}) - Failed to get mask 6c enabled [{1}] - {2}", index, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cEnabled({0}) - [{1}]", index, enabled));
            return enabled;
        }

        public override void SetSelectMask6cEnabled(int index, bool enabled)
        {
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // Only the Used flag changes. The slot's other fields stay as the module holds
                    // them, so a slot can be enabled with its previous pattern.
                    UHFModule.SetMask6cUsed(index, enabled);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cEnabled({0}, {1}) - Failed to set mask 6c enabled [{2}] - {3}", 
                        index, enabled, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cEnabled({0}, {1})", index, enabled));
        }

        public override int GetSelectMask6cOffset(int index)
        {
            AssertAction();
            int offset;

            lock (_lockModule)
            {
                try
                {
                    // The offset is returned as the module's int. Its unit is not converted in
                    // this class.
                    offset = UHFModule.GetMask6cOffset(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cOffset({0}) - Failed to get mask 6c offset [{1}] - {2}", index, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cOffset({0}) - [{1}]", index, offset));
            return offset;
        }

        public override void SetSelectMask6cOffset(int index, int offset)
        {
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // The offset is forwarded without any check against the pattern length or bank
                    // size.
                    UHFModule.SetMask6cOffset(index, offset);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cOffset({0}, {1}) - Failed to set mask 6c offset [{2}] - {3}",
                        index, offset, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cOffset({0}, {1})", index, offset));
        }

        public override Mask6cPattern GetSelectMask6cPattern(int index)
        {
            Mask6cPattern mask6cPattern = null;
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // The module's pattern is read twice, once for Pattern and once for Length,
                    // and a new Mask6cPattern is built from the two. Both reads happen during the
                    // same lock hold.
                    mask6cPattern = new Mask6cPattern(UHFModule.GetMask6cPattern(index).Pattern, UHFModule.GetMask6cPattern(index).Length);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cPattern({0}) - Failed to get mack 6c pattern [{1}] - {2}",
                        index, _reader.LastError, e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cPattern({0}) - [{1}]", index, mask6cPattern));
            return mask6cPattern;
        }

        public override void SetSelectMask6cPattern(int index, Mask6cPattern pattern)
        {
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // Pattern and Length are passed separately, so the length the module uses is
                    // the one carried in the Mask6cPattern, not one derived here.
                    UHFModule.SetMask6cPattern(index, pattern.Pattern, pattern.Length);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cPattern({0}, [{1}]) - Failed to set mask 6c pattern [{2}] - {3}",
                        index,
                        pattern,
                        _reader.LastError,
                        e));

                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cPattern({0}, [{1}])",
                index,
                pattern));
        }

        public override Mask6cTarget GetSelectMask6cTarget(int index)
        {
            Mask6cTarget target = Mask6cTarget.SL;
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // SL is only a placeholder. The module's target replaces it, or the method
                    // throws.
                    target = UHFModule.GetMask6cTarget(index);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("GetSelectMask6cTarget({0}) - Failed to get mask 6c target [{1}] - {2}",
                        index, _reader.LastError, e));
                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("GetSelectMask6cTarget({0}) - [{1}]", index, target));
            return target;
        }

        public override void SetSelectMask6cTarget(int index, Mask6cTarget target)
        {
            AssertAction();

            lock (_lockModule)
            {
                try
                {
                    // Only the target field of the slot changes. Failures are recorded and
                    // rethrown like the other slot setters.
                    UHFModule.SetMask6cTarget(index, target);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("SetSelectMask6cTarget({0}, {1}) - Failed to set mask 6c target [{2}] - {3}",
                        index, target, _reader.LastError, e));
                    throw e;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("SetSelectMask6cTarget({0}, {1})", index, target));
        }

        public override ResultCode SetSelectMask6c(TagSelectMode mode, Mask6cTarget target, Mask6cAction action,
                    TagSelectTruncate truncate, BankType memoryBank, ushort startAddress, byte length, string data)
        {
            // This overload throws NotSupported rather than returning a ResultCode, and it does
            // not record anything on the reader. Masks are set through the index-based methods
            // above.
            throw new ReaderException(ResultCode.NotSupported);
        }
        #endregion

        #region Tag operation - inventory, read, write,...
        public override ResultCode Inventory6c(BankType bankType, int offset, int length, String password)
        {
            // The parameterized inventory throws NotSupported, while the parameterless overload
            // below returns codes instead of throwing.
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Starts an inventory and reports problems as a ResultCode instead of throwing. Tag data
        /// comes back separately through the module's TagReadEvent, re-raised by OnTagReadEvent.
        /// </summary>
        public override ResultCode Inventory6c()
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                // Before throwing, AssertModule or AssertAction already stored InvalidModule,
                // NotSupported or InOperation in _reader.LastError, so returning LastError hands
                // the caller that code.
                uniLogger.E(TAG, string.Format("Inventory6c() - Failed to assert action - {0}", e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                // ActionState is set before the module is started. From here on, every
                // AssertAction call fails with InOperation until the state is back at Idle, while
                // Stop, which uses only AssertModule, still runs.
                _reader.ActionState = ActionState.Inventory6c;
                // The module returns a ResultCode instead of throwing, so the code is stored
                // directly rather than through SetException. On failure, CheckError is called
                // explicitly, which matches what SetException does.
                _reader.LastError = UHFModule.Inventory();
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, "Inventory6c() - Failed to start inventory");
                    _reader.CheckError();

                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, "Inventory6c()");
            return ResultCode.NoError;
        }
        /// <summary>
        /// Same flow as Inventory6c: assertion failures return the recorded code, ActionState
        /// becomes ReadMemory6c before the module call, and the module's code decides the return
        /// value.
        /// </summary>
        public override ResultCode ReadMemory6c(BankType bankType, int offset, int length, String password)
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                // The password goes through MaskSecret in every log line of this method. bankType,
                // offset and length are logged as given.
                uniLogger.E(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}]) - Failed to assert action - {4}",
                    bankType, offset, length, MaskSecret(password), e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                _reader.ActionState = ActionState.ReadMemory6c;
                // bankType, offset, length and password reach the module unchecked. Range and
                // access problems come back only as the module's ResultCode.
                _reader.LastError = UHFModule.ReadMemory(bankType, offset, length, password);
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}]) - Failed to start read memory",
                        bankType, offset, length, MaskSecret(password)));

                    _reader.CheckError();
                    
                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}])", bankType, offset, length, MaskSecret(password)));
            return ResultCode.NoError;
        }
        /// <summary>
        /// The data argument is logged unmasked in every line of this method. Only the password is
        /// masked.
        /// </summary>
        public override ResultCode WriteMemory6c(BankType bank, int offset, String data, String password)
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("WriteMemory6c({0}, {1}, [{2}], [{3}]) - Failed to assert action - {4}",
                    bank, offset, data, MaskSecret(password), e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                _reader.ActionState = ActionState.WriteMemory6c;
                // ActionState WriteMemory6c is set first, so asserted calls are refused while the
                // write is in progress.
                _reader.LastError = UHFModule.WriteMemory(bank, offset, data, password);
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("WriteMemory6c({0}, {1}, [{2}], [{3}]) - Failed to start write memory",
                        bank, offset, data, MaskSecret(password)));

                    _reader.CheckError();
                    
                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("WriteMemory6c({0}, {1}, [{2}], [{3}])", bank, offset, data, MaskSecret(password)));
            return ResultCode.NoError;
        }
        public override ResultCode WriteMemory6c(BankType bank, int offset, int length, String data, String password)
        {
            // This overload and the block-write method below throw NotSupported without recording
            // anything on the reader.
            throw new ReaderException(ResultCode.NotSupported);
        }
        public override ResultCode WriteBlockMemory6c(BankType bank, int offset, int length, String data, String password)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Uses the same return-code flow as the other tag operations, with ActionState set to Lock
        /// before the module call.
        /// </summary>
        public override ResultCode Lock6c(Lock6cParam param, String password)
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Lock6c([{0}], [{1}]) - Failed to assert action - {2}", param, MaskSecret(password), e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                _reader.ActionState = ActionState.Lock;
                // The lock parameters go to the module unchanged, and the password is masked only
                // in the log lines around the call.
                _reader.LastError = UHFModule.Lock(param, password);
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Lock6c([{0}], [{1}]) - Fialed to start lock", param, MaskSecret(password)));

                    _reader.CheckError();
                    
                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("Lock6c([{0}], [{1}])", param, MaskSecret(password)));
            return ResultCode.NoError;
        }

        public override ResultCode PermaLock6c(PermaLock6cParam param, String password)
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("PermaLock6c([{0}], [{1}]) - Failed to assert action - {2}", param, MaskSecret(password), e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                _reader.ActionState = ActionState.PermaLock;
                // ActionState PermaLock blocks asserted calls from here on. A non-NoError code is
                // recorded through CheckError and returned.
                _reader.LastError = UHFModule.PermaLock(param, password);
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("PermaLock6c([{0}], [{1}]) - Fialed to start lock", param, MaskSecret(password)));

                    _reader.CheckError();

                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, string.Format("PermaLock6c([{0}], [{1}])", param, MaskSecret(password)));
            return ResultCode.NoError;
        }

        public override ResultCode Lock6cIncPerma(Lock6cIncPermaParam param, String accessPassword)
        {
            // Combined lock with permalock throws NotSupported. Lock6c and PermaLock6c are the two
            // supported paths.
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override ResultCode Kill6c(String password)
        {
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Kill6c([{0}]) - Failed to assert action - {1}", MaskSecret(password), e));

                return _reader.LastError;
            }

            lock (_lockModule)
            {
                // Kill uses the same flow as the other tag operations, and its password is masked
                // in the failure and success logs.
                _reader.ActionState = ActionState.Kill;
                _reader.LastError = UHFModule.KillTag(password);
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, "Kill6c([" + MaskSecret(password) + "]) - Failed to kill");

                    _reader.CheckError();

                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, "Kill6c([" + MaskSecret(password) + "])");
            return ResultCode.NoError;
        }

        /// <summary>
        /// Uses AssertModule, not AssertAction, because AssertAction would throw InOperation during
        /// the very action Stop has to end. The _stopping flag makes a second Stop return
        /// BusyDevice at once instead of waiting on _lockModule.
        /// </summary>
        public override ResultCode Stop()
        {
            try
            {
                AssertModule();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Stop() - Failed to assert module - {0}", e));

                return _reader.LastError;
            }

            // Example: while one Stop is still inside StopAction, a second call sees _stopping
            // true and returns BusyDevice without touching _reader.LastError.
            if (_stopping)
            {
                uniLogger.W(TAG, "Stop is running");
                return ResultCode.BusyDevice;
            }

            // The flag is set before the lock is taken, so a Stop that is still waiting for the
            // lock already counts as running.
            _stopping = true;
            lock (_lockModule)
            {
                // This method does not change _reader.ActionState itself. Returning the reader to
                // Idle is not done anywhere in this class.
                _reader.LastError = UHFModule.StopAction();
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Stop() - Failed to stop action - {0}", _reader.LastError));

                    _reader.CheckError();
                    // The flag is cleared on the failure return as well as on success, so a failed
                    // StopAction does not make later Stop calls return BusyDevice.
                    _stopping = false;

                    return _reader.LastError;
                }

                _reader.ResetError();
            }

            uniLogger.I(TAG, "Stop()");
            _stopping = false;
            return ResultCode.NoError;
        }
        #endregion

        #region Exception management.
        /// <summary>
        /// Sets <see cref="ReaderException"/> when catches from module
        /// </summary>
        /// <param name="e"><see cref="ReaderException"/></param>
        protected void SetException(ReaderException e)
        {
            // Every catch block in this class calls this before logging, so log lines that read
            // _reader.LastError afterwards show this exception's code.
            _reader.LastError = e.ResultCode;
            _reader.CheckError();    // Set Exception to reader.
        }
        #endregion

        #region Assert state of this object.
        /// <summary>
        /// Asserts the module if valid.
        /// </summary>
        protected void AssertModule()
        {
            // Dispose sets _module to null, so after disposal every asserted member throws
            // InvalidModule from here.
            if (_module == null)
            {
                _reader.LastError = ResultCode.InvalidModule;

                uniLogger.E(TAG, "AssertModule() - Failed to invalid module object");

                throw new ReaderException(ResultCode.InvalidModule);
            }

            // The code is stored on the reader before throwing. The tag-operation methods rely on
            // this when they return _reader.LastError from their catch blocks.
            if (_module.ModuleUHFType == ModuleUHFType.None)
            {
                _reader.LastError = ResultCode.NotSupported;

                uniLogger.E(TAG, "AssertModule() - Failed to not supported");

                throw new ReaderException(_reader.LastError);
            }
        }

        /// <summary>
        /// Asserts the module if valid and no action doing.
        /// </summary>
        protected void AssertAction()
        {
            // Any state other than Idle blocks. For example, after Inventory6c sets ActionState to
            // Inventory6c, the Power getter throws InOperation until the state returns to Idle.
            AssertModule();

            if (_reader.ActionState != ActionState.Idle)
            {
                _reader.LastError = ResultCode.InOperation;

                uniLogger.E(TAG, string.Format("AssertAction() - Failed to in operation({0})", _reader.ActionState));

                throw new ReaderException(_reader.LastError);
            }
        }
        #endregion

        /// <summary>
        /// Follows the standard dispose pattern: managed cleanup through Dispose(true), then
        /// GC.SuppressFinalize so no finalizer repeats it.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by _disposed, so a second call does nothing. Cleanup happens only when disposing
        /// is true: the handlers attached in the constructor are removed and _module is cleared,
        /// which makes every later asserted call throw InvalidModule.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_module != null)
                    {
                        // The same method groups used with += in the constructor are removed here,
                        // so the module no longer holds references to this object through its
                        // events.
                        _module.TagReadEvent -= OnTagReadEvent;
                        _module.AccessResultEvent -= OnAccessResultEvent;
                        _module = null;
                    }
                }

                // Note disposing has been done.
                _disposed = true;
            }
        }
    };
}
