/*
 * Adapts a UHF RFID module object, held in the base class's `_module` field, to the generic
 * `BaseUHF` reader interface. Configuration properties check that no operation is running, then
 * read or write the matching module property under one lock. Tag operations set the shared
 * `_reader.ActionState` and write the module's converted result into `_reader.LastError`.
 * Inventory runs on a pool task until `Stop` cancels it, while read, write, lock and kill run
 * synchronously and always end by calling `Stop`. Module events are forwarded to the base class's
 * listeners after the reader error is cleared. Many base members throw `NotSupported` for this
 * module.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Reader;
using evroBex.UHF.Module;
using evroBex.UHF.Params;
using evroBex.Util.Diagnotics;

namespace evroBex.UHF
{
    /// <summary>
    /// The wrapper owns no module of its own: the constructor takes the reader's `ModuleUHFRM300P`
    /// and stores it in the base `_module`. `_stopping` and `_cancellationTokenSource` track a
    /// running `Stop` and the last queued inventory task. `_reader.ActionState` and
    /// `_reader.LastError` are the state that callers and the event handlers see.
    /// </summary>
    public class UHFRM300P : BaseUHF
    {
        /// <summary>
        /// Each configuration access, each tag-operation start and each `Stop` takes this monitor,
        /// so calls through this wrapper reach the module one at a time. Monitor locks are
        /// re-entrant on the same thread, which is what lets `Stop` call itself while still holding
        /// the lock. The inventory task's module call runs after the lock has been released, so the
        /// lock does not cover it.
        /// </summary>
        private object _lockModule = new object();

        /// <summary>
        /// Control stop running
        /// </summary>
        private bool _stopping;

        /// <summary>
        /// Control continuous inventory
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// This is the number of `CancelTagOperation` attempts `Stop` makes before it stops
        /// retrying and forces the reader back into the Stop state anyway.
        /// </summary>
        private const int maxRetryCount = 5;
        /// <summary>
        /// The counter runs down across nested `Stop` calls. It is set back to `maxRetryCount`
        /// whenever `Stop` reaches its final step, so each new stop sequence starts with the full
        /// five attempts.
        /// </summary>
        private int retryCount = maxRetryCount;

        /// <summary>
        /// The getter casts `_module` on every access. After `Dispose` sets `_module` to null, this
        /// yields null. Any other module type stored in `_module` would make the cast throw
        /// `InvalidCastException`.
        /// </summary>
        private ModuleUHFRM300P UHFModule
        {
            get { return (ModuleUHFRM300P)_module; }
        }

        #region BaseUhfBase

        /// <summary>
        /// Get firmware version
        /// </summary>
        internal override string Version
        {
            // `AssertAction` runs first, so the read is refused with `InOperation` while an
            // inventory or tag access is active. The module read then happens under the lock. A
            // `ReaderException` records its code through `SetException`, is logged with
            // `LastError`, and is rethrown to the caller. Most properties below follow this same
            // sequence and differ only in the module member they touch.
            get
            {
                AssertAction();

                string retVal;
                lock (_lockModule)
                {
                    try
                    {
                        // This is the only device round trip in the getter. Logging happens after
                        // the lock is released, so logging time does not hold up other callers.
                        retVal = UHFModule.FirmwareVersion;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get Version() - Failed to get version [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    // `ResetError` is reached only when the module call succeeded. A successful
                    // call therefore also clears an error left by an earlier failed call.
                    _reader.ResetError();
                }
                uniLogger.I(TAG, "Get Version() - [" + retVal + "]");
                return retVal;
            }
        }

        /// <summary>
        /// Gets the power range
        /// </summary>
        public override PowerRange PowerRange
        {
            // Unsupported members throw rather than returning a default value, so callers must be
            // ready to catch `ReaderException` with `NotSupported`. The same applies to `Power`,
            // `ContinuousMode`, `GlobalBand`, `SupportedGlobalBand`, `InventoryTime` and
            // `IdleTime` below.
            get { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the power value(dBm)
        /// </summary>
        public override int Power
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the continuous mode
        /// </summary>
        /// <value>true - enable/false - disable</value>
        public override bool ContinuousMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the global band
        /// </summary>
        public override GlobalBandType GlobalBand
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets the supported global bands
        /// </summary>
        public override List<GlobalBandType> SupportedGlobalBand
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the inventory time
        /// </summary>
        public override int InventoryTime
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the idle time
        /// </summary>
        public override int IdleTime
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Get supported regions with module or reader sku
        /// </summary>
        public override List<Region> SupportedRegion
        {
            // The list is built from the `SkuId` and `Region` properties of this class. Each of
            // those runs its own `AssertAction`, takes the lock and makes a module round trip.
            // Both reads must succeed, and either can throw `InOperation` while an operation runs.
            get
            {
                List<Region> regions = new List<Region>();

                SKUId skuId = SkuId;
                Region region = Region;

                // The SKU decides the list. For example, `FCCETSI` gives FCC, Taiwan and ETSI in
                // that order, and `JPNETSI` gives Japan then ETSI. A SKU value not listed here
                // leaves the list empty.
                switch (skuId)
                {
                    // With an unknown SKU, only the region the module currently reports is
                    // returned, and only if it is one of the four listed. Any other current region
                    // gives an empty list.
                    case SKUId.Unknown:
                        switch (region)
                        {
                            case Region.FCC:
                                regions.Add(Region.FCC);
                                break;
                            case Region.ETSI:
                                regions.Add(Region.ETSI);
                                break;
                            case Region.Japan:
                                regions.Add(Region.Japan);
                                break;
                            case Region.Taiwan:
                                regions.Add(Region.Taiwan);
                                break;
                        }
                        break;
                    case SKUId.FCC:
                        // These lists match the regions `InitModule` accepts for each SKU. Taiwan
                        // is grouped with FCC in both places.
                        regions.AddRange(new Region[] { Region.FCC, Region.Taiwan });
                        break;
                    case SKUId.ETSI:
                        regions.Add(Region.ETSI);
                        break;
                    case SKUId.FCCETSI:
                        regions.AddRange(new Region[] { Region.FCC, Region.Taiwan, Region.ETSI });
                        break;
                    case SKUId.JPN:
                        regions.Add(Region.Japan);
                        break;
                    case SKUId.JPNETSI:
                        regions.AddRange(new Region[] { Region.Japan, Region.ETSI });
                        break;
                }
                return regions;
            }
        }

        #endregion

        #region Tag Inventory

        /// <summary>
        /// Gets or sets the algorithm type
        /// </summary>
        public override AlgorithmType AlgorithmType
        {
            // The singulation type is one field of the module's `Algorithm` group. The whole group
            // is fetched and only that field is returned.
            get
            {
                AssertAction();

                AlgorithmType algorithmType;
                lock (_lockModule)
                {
                    try
                    {
                        algorithmType = UHFModule.Algorithm.AlgorithmSingulation;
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
            // The setter does a read-modify-write of the `Algorithm` group, and both the read and
            // the write happen inside one lock. No other call through this wrapper can change the
            // group in between. A failure of either step lands in the same catch.
            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    try
                    {
                        // The group is read from the module and then written back whole. The
                        // module therefore receives the new singulation together with the other
                        // fields as they were read.
                        Device.Params.Algorithm algo = UHFModule.Algorithm;
                        algo.AlgorithmSingulation = value;
                        UHFModule.Algorithm = algo;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set AlgorithmType({0}) - Failed to set algorithm type [{1}] - {2}", value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set AlgorithmType({0})", value));
            }
        }

        /// <summary>
        /// Get or set the start Q Value
        /// </summary>
        public override int StartQ
        {
            // The start Q is read from the `InitQ` field of the same `Algorithm` group used by
            // `AlgorithmType`, `MinQ` and `MaxQ`.
            get
            {
                AssertAction();
                int qValue;
                lock (_lockModule)
                {
                    try
                    {
                        qValue = UHFModule.Algorithm.InitQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get StartQ() - Failed to get start Q [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get StartQ() - [{0}]", qValue));
                return qValue;
            }
            // The setter uses the same read-modify-write as the `AlgorithmType` setter. The value
            // is cast to a byte without a range check here, so 257 is sent as 1 and -1 as 255.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        Device.Params.Algorithm algo = UHFModule.Algorithm;
                        algo.InitQ = (byte)value;
                        UHFModule.Algorithm = algo;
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

        /// <summary>
        /// Get or set the min Q Value
        /// </summary>
        public override int MinQ
        {
            // The minimum Q is read from the `MinQ` field of the module's `Algorithm` group.
            get
            {
                AssertAction();
                int qValue;
                lock (_lockModule)
                {
                    try
                    {
                        qValue = UHFModule.Algorithm.MinQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get MinQ() - Failed to get min Q [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get MinQ() - [{0}]", qValue));
                return qValue;
            }
            // This setter does not compare the value with `StartQ` or `MaxQ`. The byte cast means
            // 256 is sent as 0.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        Device.Params.Algorithm algo = UHFModule.Algorithm;
                        algo.MinQ = (byte)value;
                        UHFModule.Algorithm = algo;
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

        /// <summary>
        /// Get or set the max Q Value
        /// </summary>
        public override int MaxQ
        {
            // The maximum Q is read from the `MaxQ` field of the module's `Algorithm` group.
            get
            {
                AssertAction();
                int qValue;
                lock (_lockModule)
                {
                    try
                    {
                        qValue = UHFModule.Algorithm.MaxQ;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get MaxQ() - Failed to get max Q [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get MaxQ() - [{0}]", qValue));
                return qValue;
            }
            // As with `MinQ`, there is no check against the other Q fields here. The value is cast
            // to a byte and written back inside the fetched group.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        Device.Params.Algorithm algo = UHFModule.Algorithm;
                        algo.MaxQ = (byte)value;
                        UHFModule.Algorithm = algo;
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

        /// <summary>
        /// Get or set the target
        /// </summary>
        public override Target Target
        {
            // Target is one field of the module's `QueryGroup`. The `QueryGroup` property further
            // down returns the whole group, including `Selected`.
            get
            {
                AssertAction();
                Target target;
                lock (_lockModule)
                {
                    try
                    {
                        target = UHFModule.QueryGroup.Target;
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
            // The setter does a read-modify-write of `QueryGroup` under one lock. Session and
            // `Selected` are written back with the values just read.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        Device.Params.QueryGroup group = UHFModule.QueryGroup;
                        group.Target = value;
                        UHFModule.QueryGroup = group;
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

        /// <summary>
        /// Get or set the session
        /// </summary>
        public override Session Session
        {
            // Session comes from the same `QueryGroup` fetch used by `Target`.
            get
            {
                AssertAction();
                Session session;
                lock (_lockModule)
                {
                    try
                    {
                        session = UHFModule.QueryGroup.Session;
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
            // The setter changes only `Session`. It re-sends the rest of the freshly read group,
            // so a concurrent change made outside this wrapper between read and write would be
            // overwritten.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        Device.Params.QueryGroup group = UHFModule.QueryGroup;
                        group.Session = value;
                        UHFModule.QueryGroup = group;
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

        /// <summary>
        /// Gets the maximum length of the select mask 6c.
        /// </summary>
        /// <value>The maximum length of the select mask 6c.</value>
        public override int SelectMask6cMaxSize
        {
            // This module has no indexed mask table. Masks are set through `SetSelectMask6c` with
            // explicit parameters, and all the per-index mask members throw.
            get { throw new ReaderException(ResultCode.NotSupported); }
        }

        #endregion

        #region Interrogator Cfg

        /// <summary>
        /// Get or set the EPC character encoding of tag Id
        /// </summary>
        public override Encoding Encoding
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Get or set the TARI
        /// </summary>
        public override TARIType TARI
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Get or set the BLF
        /// </summary>
        public override BLFType BLF
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the blink control flag
        /// </summary>
        /// <value>true - toggle target/false - non toggle target</value>
        public override bool ToggleTarget
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the fast mode
        /// </summary>
        /// <value>true - fast mode/false - normal mode</value>
        public override bool FastMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the module profile
        /// </summary>
        public override int ModuleProfile
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the power mode
        /// </summary>
        public override PowerMode PowerMode
        {
            get { throw new ReaderException(ResultCode.NotSupported); }
            set { throw new ReaderException(ResultCode.NotSupported); }
        }

        /// <summary>
        /// Gets or sets the rfid configuration
        /// </summary>
        public override RFIDConfig RFIDConfig
        {
            // Unlike the other getters, this has no try/catch. A `ReaderException` from
            // `GetConfig` propagates without `SetException`, and this wrapper neither records nor
            // clears `LastError` on either path.
            get
            {
                AssertAction();

                RFIDConfig config;
                lock (_lockModule)
                {
                    config = UHFModule.GetConfig();
                }
                uniLogger.I(TAG, "GetConfig() - [" + config.ToString(DeviceType.UHF) + "]");
                return config;
            }
            // `AssertAction` still applies, but the write has no catch and no `ResetError`. Any
            // exception from `SetConfig` reaches the caller directly.
            set
            {
                AssertAction();

                lock (_lockModule)
                {
                    UHFModule.SetConfig(value);
                }
                uniLogger.I(TAG, "Set Config(" + value.ToString(DeviceType.UHF) + ")");
            }
        }


        #endregion

        #region Protected

        /// <summary>
        /// Brings the module's region into line with its SKU. It reads `SkuId` and `Region`
        /// straight from the module, without `AssertAction` or the lock. It reports failure as
        /// false rather than throwing.
        /// </summary>
        internal override bool InitModule()
        {
            try
            {
                SKUId skuId = UHFModule.SkuId;
                Region region = UHFModule.Region;
                // A region is written only when the current one is not allowed for the SKU. For
                // example, an FCC SKU reporting ETSI is set to FCC, an `FCCETSI` SKU reporting
                // Japan is set to FCC, and a `JPNETSI` SKU reporting FCC is set to Japan. An
                // allowed region leaves the module untouched.
                switch (skuId)
                {
                    case SKUId.FCC:
                        if (region != Region.FCC && region != Region.Taiwan)
                        {
                            uniLogger.I(TAG, "Set region: " + Region.FCC.ToString());
                            UHFModule.Region = Region.FCC;
                        }
                        break;
                    case SKUId.ETSI:
                        if (region != Region.ETSI)
                        {
                            uniLogger.I(TAG, "Set region: " + Region.ETSI.ToString());
                            UHFModule.Region = Region.ETSI;
                        }
                        break;
                    case SKUId.FCCETSI:
                        if (region != Region.FCC && region != Region.Taiwan && region != Region.ETSI)
                        {
                            uniLogger.I(TAG, "Set region: " + Region.FCC.ToString());
                            UHFModule.Region = Region.FCC;
                        }
                        break;
                    case SKUId.JPN:
                        if (region != Region.Japan)
                        {
                            uniLogger.I(TAG, "Set region: " + Region.Japan.ToString());
                            UHFModule.Region = Region.Japan;
                        }
                        break;
                    case SKUId.JPNETSI:
                        if (region != Region.Japan && region != Region.ETSI)
                        {
                            uniLogger.I(TAG, "Set region: " + Region.Japan.ToString());
                            UHFModule.Region = Region.Japan;
                        }
                        break;
                    // An unknown SKU keeps whatever region the module has. SKU values not listed
                    // also fall through the switch with no change.
                    case SKUId.Unknown:
                        break;
                }
            }
            catch (ReaderException e)
            {
                // Only `ReaderException` is caught. `LastError` is not set here, so the false
                // return and the log line are the only signs of the failure.
                uniLogger.E(TAG, string.Format("initModule() - Failed to initial region {0}", e));
                return false;
            }
            return true;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The module comes from the reader. It receives the reader's protocol before it is stored,
        /// so the module is set up before any handler can fire. The five event subscriptions made
        /// here are the same five that `Dispose` removes.
        /// </summary>
        public UHFRM300P(BaseReader reader)
            : base(reader)
        {
            // `TAG` labels every log line written by this wrapper and its base.
            TAG = "UHFRM300P";
            reader.ModuleUHFRM300P.protocol = reader.Protocol;
            _module = reader.ModuleUHFRM300P;
            _module.TagReadEvent += OnTagReadEvent;
            _module.AccessResultEvent += OnAccessResultEvent;
            _module.InventoryDoneEvent += OnInventoryDoneEvent;
            _module.ProgressRateEvent += OnProgressRateEvent;
            _module.ActionStateEvent += OnActionStateEvent;
        }

        #endregion

        #region Events handler

        /// <summary>
        /// Each forwarding handler clears the reader error before re-raising through the base
        /// class. A tag read arriving after a failed call therefore leaves `LastError` cleared.
        /// </summary>
        private void OnTagReadEvent(object sender, TagReadEventArgs e)
        {
            _reader.ResetError();
            TriggerTagReadEvent(e);
        }

        /// <summary>
        /// Access results from the module are passed to the base listeners unchanged.
        /// </summary>
        private void OnAccessResultEvent(object sender, AccessResultEventArgs e)
        {
            _reader.ResetError();
            TriggerAccessResultEvent(e);
        }

        private void OnInventoryDoneEvent(object sender, InventoryDoneEventArgs e)
        {
            _reader.ResetError();
            TriggerInventoryDoneEvent(e);
        }

        private void OnProgressRateEvent(object sender, double e)
        {
            _reader.ResetError();
            TriggerProgressRateEvent(e);
        }

        /// <summary>
        /// A Stop state from the module runs this wrapper's own `Stop`, so a module-reported end
        /// goes through the same cancel-and-reset path as a user stop. `Stop`'s return value is
        /// ignored, so a `BusyDevice` result while another stop is running is dropped. Any other
        /// state is not forwarded to base listeners. It is handed back to the module's
        /// `TriggerEvent` as an action command with a success code.
        /// </summary>
        private void OnActionStateEvent(object sender, ActionState e)
        {
            _reader.ResetError();
            if (e == ActionState.Stop)
            {
                Stop();
                return;
            }

            UHFModule.TriggerEvent(CommandType.ActionCmd, e, rfid_cs.RESPONSE_ERRCODE.RET_SUCCESS);
        }

        #endregion

        #region Control Flow

        /// <summary>
        /// `Connect`, `Disconnect` and `ResetDevice` forward straight to the module without
        /// `AssertAction` or the lock. They work in any `ActionState`, and their results are
        /// returned as the module gives them, without touching `LastError`.
        /// </summary>
        public rfid_cs.SERIAL_IO_STATUS Connect(string port, uint baudRate)
        {
            return UHFModule.Connect(port, baudRate);
        }

        public rfid_cs.SERIAL_IO_STATUS Disconnect()
        {
            return UHFModule.Disconnect();
        }

        /// <summary>
        /// The module's result code is returned to the caller but not stored in `LastError`.
        /// </summary>
        public ResultCode ResetDevice(ResetType resetType)
        {
            return UHFModule.ResetDevice(resetType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the model name
        /// </summary>
        public string ModelName
        {
            // The model name uses the same assert, lock, catch and reset sequence as `Version`.
            get
            {
                AssertAction();

                string modelName;
                lock (_lockModule)
                {
                    try
                    {
                        modelName = UHFModule.ModelName;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get ModelName() - Failed to get model name [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, "Get ModelName() - [" + modelName + "]");
                return modelName;
            }
        }

        /// <summary>
        /// Gets the serial number
        /// </summary>
        public string SerialNumber
        {
            // The serial number is fetched from the module on every call; nothing is cached in
            // this wrapper.
            get
            {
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
                        uniLogger.E(TAG, string.Format("Get SerialNumber() - Failed to get serial number [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, "Get SerialNumber() - [" + serialNumber + "]");
                return serialNumber;
            }
        }

        /// <summary>
        /// Gets the sku id
        /// </summary>
        public SKUId SkuId
        {
            // Besides public use, this getter supplies the SKU for `SupportedRegion`, so its
            // `AssertAction` check applies there too.
            get
            {
                AssertAction();

                SKUId skuId;
                lock (_lockModule)
                {
                    try
                    {
                        skuId = UHFModule.SkuId;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get SkuId() - Failed to get sku id [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get SkuId() - [{0}]", skuId));
                return skuId;
            }
        }

        /// <summary>
        /// Gets the sdk version
        /// </summary>
        public string SdkVersion
        {
            // The SDK version comes from the module object through the same guarded sequence.
            get
            {
                AssertAction();

                string sdkVersion;
                lock (_lockModule)
                {
                    try
                    {
                        sdkVersion = UHFModule.SdkVersion;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get SdkVersion() - Failed to get sdk version [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, "Get SdkVersion() - [" + sdkVersion + "]");
                return sdkVersion;
            }
        }

        /// <summary>
		/// Gets the ambient temperature
		/// </summary>
		public int AmbientTemp
        {
            // The ambient temperature is returned exactly as the module reports it, with no unit
            // conversion in this wrapper.
            get
            {
                AssertAction();

                int ambientTemp;
                lock (_lockModule)
                {
                    try
                    {
                        ambientTemp = UHFModule.AmbientTemp;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get AmbientTemp() - Failed to get ambient temperature [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get AmbientTemp() - [{0}]", ambientTemp));
                return ambientTemp;
            }
        }

        /// <summary>
        /// Gets the pa temperature
        /// </summary>
        public int PATemp
        {
            // The PA temperature is read the same way as `AmbientTemp`, as a raw integer from the
            // module.
            get
            {
                AssertAction();

                int paTemp;
                lock (_lockModule)
                {
                    try
                    {
                        paTemp = UHFModule.PATemp;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get PATemp() - Failed to get pa temperature [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get PATemp() - [{0}]", paTemp));
                return paTemp;
            }
        }

        #endregion

        #region Tag Inventory

        /// <summary>
        /// Start EPC C1 gen2 inventory
        /// </summary>
        public override ResultCode Inventory6c()
        {
            // `AssertAction` is wrapped so a refusal is returned rather than thrown. The returned
            // `LastError` holds the specific code: `InOperation`, `InvalidModule` or
            // `NotSupported`.
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Inventory6c() - Failed to assert action - {0}", e));
                return _reader.LastError;
            }
            // A token source left from an earlier inventory leads to a `Stop` call. `AssertAction`
            // has already confirmed the Stop state, but `Stop` still sends `CancelTagOperation`
            // and cancels the old token. If the old task has not started yet, that cancellation
            // keeps it from running.
            if (_cancellationTokenSource != null)
            {
                Stop();
            }
            // Each run gets a fresh source, so a later `Stop` cancels only the token of the most
            // recent task.
            _cancellationTokenSource = new CancellationTokenSource();
            lock (_lockModule)
            {
                // The state is set before the task is queued. From this point, `AssertAction`
                // refuses configuration and new operations until `Stop` resets the state. The
                // method returns `NoError` immediately; the outcome of `TagInventory` appears
                // later in `LastError`, and tags arrive through `OnTagReadEvent`.
                _reader.ActionState = ActionState.Inventory6c;
                // A token passed to `Task.Run` only prevents a task that has not yet started. Once
                // `TagInventory` is running, `Cancel` does not interrupt it, and ending it relies
                // on the `CancelTagOperation` call inside `Stop`.
                Task.Run(() =>
                {
                    // This assignment runs on a pool thread after the lock has been released. It
                    // can overwrite `LastError` values set by other calls in the meantime.
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagInventory());
                }, _cancellationTokenSource.Token);
            }
            uniLogger.I(TAG, "Inventory6c()");
            return ResultCode.NoError;
        }

        /// <summary>
        /// Start EPC C1 gen2 user specify inventory
        /// </summary>
        public override ResultCode Inventory6c(BankType bankType, int offset, int length, string password)
        {
            // The refusal is handled the same way as in the plain inventory: logged and returned
            // as `LastError` without raising any event.
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Inventory6cUserSpecify() - Failed to assert action - {0}", e));
                return _reader.LastError;
            }
            uint accessPassword;
            try
            {
                // The password is parsed as hexadecimal: "0000ABCD" becomes 43981. More than
                // eight hex digits overflows a UInt32 and throws, and a non-hex character
                // throws a FormatException.
                accessPassword = Convert.ToUInt32(password, 16);
            }
            catch (Exception e)
            {
                // A parse failure is mapped to `UnknownError`. `ActionState` has not been changed
                // yet, so the reader stays in Stop and no task is queued.
                _reader.LastError = ResultCode.UnknownError;
                uniLogger.E(TAG, string.Format("Inventory6cUserSpecify() - Failed to parse password - {0}", e));
                return _reader.LastError;
            }
            // The same cleanup of a previous token source as in the plain inventory runs only
            // after the password has parsed.
            if (_cancellationTokenSource != null)
            {
                Stop();
            }
            _cancellationTokenSource = new CancellationTokenSource();
            lock (_lockModule)
            {
                _reader.ActionState = ActionState.Inventory6c;
                // This is the same asynchronous pattern as the plain inventory. The password is
                // parsed before the task is queued, so a bad password is returned to this caller.
                Task.Run(() =>
                {
                    // offset is truncated to 16 bits and length to 8 bits, so a length of 300 is
                    // sent as 44.
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagInventoryUserSpecify(
                        accessPassword, bankType, (ushort)offset, (byte)length));
                }, _cancellationTokenSource.Token);
            }
            uniLogger.I(TAG, "Inventory6cUserSpecify()");
            return ResultCode.NoError;
        }

        #endregion

        #region Tag Access

        /// <summary>
        /// Read tag bank data
        /// </summary>
        public override ResultCode ReadMemory6c(BankType bankType, int offset, int length, string password)
        {
            // A refusal is reported twice. An access result event carries `UnknownError` with null
            // tag data, the current `ActionState` and the requested bank. The returned `LastError`
            // carries the specific code. No `Stop` is issued on this path, so an operation already
            // running is left alone.
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}]) - Failed to assert action - {4}", bankType, offset, length, "****", e));
                AccessResultEventArgs accessResultEventArgs = new AccessResultEventArgs(null, null, ResultCode.UnknownError, _reader.ActionState, bankType, false);
                TriggerAccessResultEvent(accessResultEventArgs);
                return _reader.LastError;
            }
            try
            {
                // The lock sits inside the try block, so it is released before the finally block's
                // `Stop` takes it again.
                lock (_lockModule)
                {
                    // The state is set before the module call, so the finally block sees a
                    // non-Stop state and calls `Stop` on success, on a failed start, and on an
                    // exception. One such exception is the `FormatException` thrown after this
                    // line when the password is not hex. The casts truncate large values: offset
                    // 70000 is sent as 4464.
                    _reader.ActionState = ActionState.ReadMemory6c;
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagRead(Convert.ToUInt32(password, 16),
                        bankType, (ushort)offset, (byte)length));
                    // A failed start is logged, passed to `CheckError`, and returned. The return
                    // value is fixed before the finally block runs, so a later change to
                    // `LastError` by `Stop` does not alter what the caller gets.
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        uniLogger.E(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}]) - Failed to start read memory", bankType, offset, length, "****"));
                        _reader.CheckError();
                        return _reader.LastError;
                    }
                    // `NoError` here only means the module call reported success; the read state
                    // is still ended by `Stop` in the finally block.
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("ReadMemory6c({0}, {1}, {2}, [{3}])", bankType, offset, length, "****"));
            }
            finally
            {
                // Every path that set an access state ends with `Stop`. That returns the reader to
                // the Stop state, so the next `AssertAction` passes. `Stop`'s own result is not
                // returned.
                if (_reader.ActionState != ActionState.Stop)
                {
                    Stop();
                }
            }
            return ResultCode.NoError;
        }

        /// <summary>
        /// Write data to bank
        /// </summary>
        public override ResultCode WriteMemory6c(BankType bankType, int offset, string data, string password)
        {
            // Only the overload that takes an explicit length is implemented for this module.
            throw new ReaderException(ResultCode.NotSupported);
        }

        /// <summary>
        /// Write data to bank
        /// </summary>
        public override ResultCode WriteMemory6c(BankType bankType, int offset, int length, string data, string password)
        {
            // A refusal raises an access result event with `UnknownError` and returns the code
            // that `AssertAction` stored, as in `ReadMemory6c`.
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("WriteMemory6c({0}, {1}, {2}, [{3}], [{4}]) - Failed to assert action - {5}", bankType, offset, length, data, "****", e));
                AccessResultEventArgs accessResultEventArgs = new AccessResultEventArgs(null, null, ResultCode.UnknownError, _reader.ActionState, bankType, false);
                TriggerAccessResultEvent(accessResultEventArgs);
                return _reader.LastError;
            }
            try
            {
                lock (_lockModule)
                {
                    // The write uses the same set-state, call, finally-Stop sequence as the read.
                    // `data` is passed on as a string, and the logs show it in full while the
                    // password is masked. A length of 258 is sent as 2.
                    _reader.ActionState = ActionState.WriteMemory6c;
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagWrite(Convert.ToUInt32(password, 16),
                        bankType, (ushort)offset, (byte)length, data));
                    // The failed-start branch returns the converted module code. The finally block
                    // then still calls `Stop`.
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        uniLogger.E(TAG, string.Format("WriteMemory6c({0}, {1}, {2}, [{3}], [{4}]) - Failed to start write memory", bankType, offset, length, data, "****"));
                        _reader.CheckError();
                        return _reader.LastError;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("WriteMemory6c({0}, {1}, {2}, [{3}], [{4}])", bankType, offset, length, data, "****"));
            }
            finally
            {
                if (_reader.ActionState != ActionState.Stop)
                {
                    // As with the read, this `Stop` runs on every path after the write state was
                    // set.
                    Stop();
                }
            }
            return ResultCode.NoError;
        }

        /// <summary>
        /// Block write data to bank
        /// </summary>
        public override ResultCode WriteBlockMemory6c(BankType bankType, int offset, int length, string data, string password)
        {
            try
            {
                // A refusal is reported through an access result event and the returned
                // `LastError`, without stopping anything.
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("WriteBlockMemory6c({0}, {1}, {2}, [{3}], [{4}]) - Failed to assert action - {5}", bankType, offset, length, data, "****", e));
                AccessResultEventArgs accessResultEventArgs = new AccessResultEventArgs(null, null, ResultCode.UnknownError, _reader.ActionState, bankType, false);
                TriggerAccessResultEvent(accessResultEventArgs);
                return _reader.LastError;
            }
            try
            {
                lock (_lockModule)
                {
                    // A block write sets the same `WriteMemory6c` state as a plain write, so
                    // `ActionState` alone shows no difference between them.
                    _reader.ActionState = ActionState.WriteMemory6c;
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagBlockWrite(Convert.ToUInt32(password, 16),
                        bankType, (ushort)offset, (byte)length, data));
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        uniLogger.E(TAG, string.Format("WriteBlockMemory6c({0}, {1}, {2}, [{3}], [{4}]) - Failed to start write memory", bankType, offset, length, data, "****"));
                        _reader.CheckError();
                        return _reader.LastError;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("WriteBlockMemory6c({0}, {1}, {2}, [{3}], [{4}])", bankType, offset, length, data, "****"));
            }
            finally
            {
                if (_reader.ActionState != ActionState.Stop)
                {
                    Stop();
                }
            }
            return ResultCode.NoError;
        }

        /// <summary>
        /// Lock tag by Inc Permalock
        /// </summary>
        public override ResultCode Lock6cIncPerma(Lock6cIncPermaParam param, string accessPassword)
        {
            try
            {
                // The lock call has no bank parameter, so a refusal event reports
                // `BankType.Reserved`.
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Lock6c([{0}], [{1}]) - Failed to assert action - {2}", param, "****", e));
                AccessResultEventArgs accessResultEventArgs = new AccessResultEventArgs(null, null, ResultCode.UnknownError, _reader.ActionState, BankType.Reserved, false);
                TriggerAccessResultEvent(accessResultEventArgs);
                return _reader.LastError;
            }
            try
            {
                lock (_lockModule)
                {
                    _reader.ActionState = ActionState.Lock;
                    // The access password is parsed as hex, so "0000FFFF" becomes 65535. The five
                    // per-area lock settings from `param` are passed in a fixed order: kill
                    // password, access password, EPC, TID, User.
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagLock(Convert.ToUInt32(accessPassword, 16),
                        param.KillPassword, param.AccessPassword, param.EPC, param.TID, param.User));
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        uniLogger.E(TAG, string.Format("Lock6c([{0}], [{1}]) - Fialed to start lock", param, "****"));
                        _reader.CheckError();
                        return _reader.LastError;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Lock6c([{0}], [{1}])", param, "****"));
            }
            finally
            {
                if (_reader.ActionState != ActionState.Stop)
                {
                    // The lock state is ended here on every path, as for the other access methods.
                    Stop();
                }
            }
            return ResultCode.NoError;
        }

        /// <summary>
        /// Kill tag
        /// </summary>
        public override ResultCode Kill6c(string password)
        {
            try
            {
                // A refusal is reported the same way as for lock, with the reserved bank in the
                // event.
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Kill6c([{0}]) - Failed to assert action - {1}", "****", e));
                AccessResultEventArgs accessResultEventArgs = new AccessResultEventArgs(null, null, ResultCode.UnknownError, _reader.ActionState, BankType.Reserved, false);
                TriggerAccessResultEvent(accessResultEventArgs);
                return _reader.LastError;
            }
            try
            {
                lock (_lockModule)
                {
                    _reader.ActionState = ActionState.Kill;
                    // The kill password is parsed as hex, so "12345678" becomes 305419896. A
                    // non-hex string throws out of the method after the Kill state is set, and the
                    // finally block still runs `Stop`.
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagKill(Convert.ToUInt32(password, 16)));
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        uniLogger.E(TAG, "Kill6c([****]) - Failed to kill");
                        _reader.CheckError();
                        return _reader.LastError;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, "Kill6c([****])");
            }
            finally
            {
                if (_reader.ActionState != ActionState.Stop)
                {
                    Stop();
                }
            }
            return ResultCode.NoError;
        }

        /// <summary>
        /// Set select mask
        /// </summary>
        public override ResultCode SetSelectMask6c(TagSelectMode mode, Mask6cTarget target, Mask6cAction action, TagSelectTruncate truncate, BankType memoryBank, ushort startAddress, byte length, string data)
        {
            // Setting a mask does not change `ActionState` and does not call `Stop`. A refusal
            // returns the code without raising an access result event. `startAddress` and `length`
            // already have their final widths, so nothing is truncated here.
            try
            {
                AssertAction();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("SelectMask6c({0}, {1}, {2}, {3}, {4}, {5}, {6}, [{7}]) - Failed to assert action - {8}",
                    mode, target, action, truncate, memoryBank, startAddress, length, data, e));
                return _reader.LastError;
            }
            lock (_lockModule)
            {
                // The mask is sent under the lock like the other module calls. A nonzero result
                // goes through `CheckError` before being returned.
                _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.TagSelect(mode, target, action, truncate,
                    memoryBank, startAddress, length, data));
                if (_reader.LastError != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("SelectMask6c({0}, {1}, {2}, {3}, {4}, {5}, {6}, [{7}]) - Failed to set mask",
                        mode, target, action, truncate, memoryBank, startAddress, length, data));
                    _reader.CheckError();
                    return _reader.LastError;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("SelectMask6c({0}, {1}, {2}, {3}, {4}, {5}, {6}, [{7}])",
                mode, target, action, truncate, memoryBank, startAddress, length, data));
            return ResultCode.NoError;
        }

        /// <summary>
        /// Stop current command
        /// </summary>
        public override ResultCode Stop()
        {
            // Only `AssertModule` is checked, not `AssertAction`, because `Stop` has to work while
            // the state is an operation rather than Stop.
            try
            {
                AssertModule();
            }
            catch (ReaderException e)
            {
                uniLogger.E(TAG, string.Format("Stop() - Failed to assert module - {0}", e));
                return _reader.LastError;
            }
            // The flag is tested and set before the lock is taken. A second caller arriving while
            // a stop runs gets `BusyDevice` immediately instead of waiting on the lock.
            if (_stopping)
            {
                uniLogger.W(TAG, "Stop is running");
                return ResultCode.BusyDevice;
            }
            try
            {
                _stopping = true;
                lock (_lockModule)
                {
                    // Each attempt sends `CancelTagOperation` and stores the converted result. A
                    // success skips the retry block.
                    _reader.LastError = ResultCodeConvert.ValueOf(UHFModule.CancelTagOperation());
                    if (_reader.LastError != ResultCode.NoError)
                    {
                        // On failure the thread sleeps one second while still holding the lock, so
                        // other wrapper calls that need the lock wait too. It then clears
                        // `_stopping` and decrements the counter. For example, with five
                        // consecutive failures the counter goes 4, 3, 2, 1, 0.
                        Task.Delay(1000).Wait();
                        _stopping = false;
                        --retryCount;
                        // Retrying continues while the counter stays above zero. When it reaches
                        // zero, control falls through: the state is forced to Stop, the error is
                        // cleared, the counter is reset to 5, and `NoError` is returned even
                        // though the cancel failed.
                        if (retryCount > 0)
                        {
                            // The nested call is not rejected because `_stopping` was cleared just
                            // above. It re-enters the lock on the same thread.
                            Stop();
                            // After the nested call returns, this level returns whatever
                            // `LastError` holds at that point. Each nesting level's finally block
                            // cancels the token and clears `_stopping` again.
                            return _reader.LastError;
                        }
                    }
                    // The state is set back to Stop, which lets `AssertAction` pass again for
                    // configuration and new operations.
                    _reader.ActionState = ActionState.Stop;
                    _reader.ResetError();
                    retryCount = maxRetryCount;
                }
            }
            finally
            {
                // The latest inventory token is cancelled on every exit, including failed retries.
                // The source is not set to null, so the next `Inventory6c` sees it and calls
                // `Stop` again before starting.
                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                }
                uniLogger.I(TAG, "Stop()");
                _stopping = false;
            }
            return ResultCode.NoError;
        }

        #endregion

        #region Not Support

        /// <summary>
        /// Every member in this region throws `NotSupported` with no module call and no state
        /// change.
        /// </summary>
        public override ResultCode Lock6c(Lock6cParam param, string password)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override ResultCode PermaLock6c(PermaLock6cParam param, string password)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override bool GetSelectMask6cEnabled(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cEnabled(int index, bool enabled)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override Mask6cTarget GetSelectMask6cTarget(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cTarget(int index, Mask6cTarget target)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override Mask6cAction GetSelectMask6cAction(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cAction(int index, Mask6cAction action)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override BankType GetSelectMask6cBank(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cBank(int index, BankType bank)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override int GetSelectMask6cOffset(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cOffset(int index, int offset)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override Mask6cPattern GetSelectMask6cPattern(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6cPattern(int index, Mask6cPattern pattern)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override void SetSelectMask6c(int index, SelectMask6cParam param)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        public override SelectMask6cParam GetSelectMask6c(int index)
        {
            throw new ReaderException(ResultCode.NotSupported);
        }

        #endregion

        #region Query Group & Algorithm & Antenna

        /// <summary>
        /// Gets or sets the query group
        /// </summary>
        public QueryGroup QueryGroup
        {
            // Returns the whole query group: `Selected`, `Session` and `Target`. The `Target` and
            // `Session` properties above expose one field each from the same group.
            get
            {
                AssertAction();
                QueryGroup queryGroup;
                lock (_lockModule)
                {
                    try
                    {
                        queryGroup = UHFModule.QueryGroup;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get QueryGroup() - Failed to get query group [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get QueryGroup() - selected:[{0}] session:[{1}] target:[{2}]", queryGroup.Selected, queryGroup.Session, queryGroup.Target));
                return queryGroup;
            }
            // The setter replaces the whole group in one module call. There is no read first, so
            // all three fields come from the caller.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.QueryGroup = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set QueryGroup(selected:[{0}] session:[{1}] target:[{2}]) - Failed to set query group [{3}] - {4}",
                            value.Selected, value.Session, value.Target, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set QueryGroup(selected:[{0}] session:[{1}] target:[{2}])",
                    value.Selected, value.Session, value.Target));
            }
        }

        /// <summary>
        /// Gets or sets the algorithm
        /// </summary>
        public Algorithm Algorithm
        {
            // The whole algorithm group includes `DualTarget`, which none of the single-field
            // properties above exposes.
            get
            {
                AssertAction();
                Algorithm algorithm;
                lock (_lockModule)
                {
                    try
                    {
                        algorithm = UHFModule.Algorithm;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get Algorithm() - Failed to get algorithm [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get Algorithm() - algorithm:[{0}] initQ:[{1}] minQ:[{2}] maxQ:[{3}] dualTarget:[{4}]",
                    algorithm.AlgorithmSingulation, algorithm.InitQ, algorithm.MinQ, algorithm.MaxQ, algorithm.DualTarget));
                return algorithm;
            }
            // The whole group is written as given, so the Q fields and singulation are replaced
            // together without the byte casts used by the single-field setters.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Algorithm = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set Algorithm(algorithm:[{0}] initQ:[{1}] minQ:[{2}] maxQ:[{3}] dualTarget:[{4}]) - Failed to set algorithm [{5}] - {6}",
                            value.AlgorithmSingulation, value.InitQ, value.MinQ, value.MaxQ, value.DualTarget, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set Algorithm(algorithm:[{0}] initQ:[{1}] minQ:[{2}] maxQ:[{3}] dualTarget:[{4}])",
                    value.AlgorithmSingulation, value.InitQ, value.MinQ, value.MaxQ, value.DualTarget));
            }
        }

        /// <summary>
        /// Gets the antenna state
        /// </summary>
        public Device.Params.AntennaState GetAntennaState(int antennaId)
        {
            // There is no `AssertAction`, so antenna state can be read while an inventory runs.
            // The lock still orders this call against other wrapper calls that take it.
            Device.Params.AntennaState antennaState;
            lock (_lockModule)
            {
                try
                {
                    antennaState = UHFModule.GetAntennaState(antennaId);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Get AntennaState() - Failed to get antenna state [{0}] - {1}", _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Get AntennaState() - antennaId:[{0}] state:[{1}]",
                antennaState.AntennaId, antennaState.State));
            return antennaState;
        }

        /// <summary>
        /// Sets the antenna state
        /// </summary>
        public void SetAntennaState(Device.Params.AntennaState antennaState)
        {
            // The antenna state is written without an `ActionState` check. Failures are recorded,
            // logged with the antenna id and state, and rethrown.
            lock (_lockModule)
            {
                try
                {
                    UHFModule.SetAntennaState(antennaState);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Set AntennaState(antennaId:[{0}] state:[{1}]) - Failed to set antenna state [{2}] - {3}",
                        antennaState.AntennaId, antennaState.State, _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Set AntennaState(antennaId:[{0}] state:[{1}])",
                antennaState.AntennaId, antennaState.State));
        }

        /// <summary>
        /// Gets the antenna setting
        /// </summary>
        public AntennaSetting GetAntennaSetting(int antennaId)
        {
            // The antenna setting for one antenna id, including dwell time and power level, can be
            // read in any `ActionState`.
            AntennaSetting antennaSetting;
            lock (_lockModule)
            {
                try
                {
                    antennaSetting = UHFModule.GetAntennaSetting(antennaId);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Get AntennaSetting() - Failed to get antenna setting [{0}] - {1}", _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Get AntennaSetting() - antennaId:[{0}] dwellTime:[{1}] powerLevel:[{2}]",
                antennaSetting.AntennaId, antennaSetting.DwellTime, antennaSetting.PowerLevel));
            return antennaSetting;
        }

        /// <summary>
        /// Sets the antenna setting
        /// </summary>
        public void SetAntennaSetting(AntennaSetting antennaSetting)
        {
            // The antenna setting is written without `AssertAction`, so it can be changed during
            // an inventory; only the lock orders it.
            lock (_lockModule)
            {
                try
                {
                    UHFModule.SetAntennaSetting(antennaSetting);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Set AntennaSetting(antennaId:[{0}] dwellTime:[{1}] powerLevel:[{2}]) - Failed to set antenna setting [{3}] - {4}",
                        antennaSetting.AntennaId, antennaSetting.DwellTime, antennaSetting.PowerLevel, _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Set AntennaSetting(antennaId:[{0}] dwellTime:[{1}] powerLevel:[{2}])",
                antennaSetting.AntennaId, antennaSetting.DwellTime, antennaSetting.PowerLevel));
        }

        #endregion

        #region UHFRM300P

        /// <summary>
        /// Gets or sets the region
        /// </summary>
        public Region Region
        {
            // The region getter is also the source for `SupportedRegion`.
            get
            {
                AssertAction();
                Region region;
                lock (_lockModule)
                {
                    try
                    {
                        region = UHFModule.Region;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get Region() - Failed to get region [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get Region() - [{0}]", region));
                return region;
            }
            // Unlike `InitModule`, this setter does not check the value against the SKU. A region
            // outside `SupportedRegion` is passed to the module as is.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.Region = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set Region({0}) - Failed to set region [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set Region({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the rf mode
        /// </summary>
        public RfMode RfMode
        {
            // The RF mode is read and written through the guarded sequence with no value
            // conversion.
            get
            {
                AssertAction();
                RfMode rfMode;
                lock (_lockModule)
                {
                    try
                    {
                        rfMode = UHFModule.RfMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get RfMode() - Failed to get rf mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get RfMode() - [{0}]", rfMode));
                return rfMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.RfMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set RfMode({0}) - Failed to set rf mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set RfMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the uart baud rate
        /// </summary>
        public uint UartBaudRate
        {
            get
            {
                AssertAction();
                uint baudRate;
                lock (_lockModule)
                {
                    try
                    {
                        baudRate = UHFModule.UartBaudRate;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get UartBaudRate() - Failed to get uart baud rate [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get UartBaudRate() - [{0}]", baudRate));
                return baudRate;
            }
            // Changing the module's UART rate here does not reopen the port. `Connect` takes its
            // baud rate as its own argument.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.UartBaudRate = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set UartBaudRate({0}) - Failed to set uart baud rate [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set UartBaudRate({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the lbt setting
        /// </summary>
        public LbtSetting LbtSetting
        {
            // The LBT setting object is passed through unchanged in both directions.
            get
            {
                AssertAction();
                LbtSetting lbtSetting;
                lock (_lockModule)
                {
                    try
                    {
                        lbtSetting = UHFModule.LbtSetting;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get LbtSetting() - Failed to get lbt setting [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get LbtSetting() - [{0}]", lbtSetting));
                return lbtSetting;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.LbtSetting = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set LbtSetting({0}) - Failed to set lbt setting [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set LbtSetting({0})", value));
            }
        }

        /// <summary>
        /// Gets the gpio pins config
        /// </summary>
        public GpioPinDirection GetGpioPinsConfig(int number)
        {
            // The GPIO direction for pin `number` is read without `AssertAction`, so it works
            // during an operation.
            GpioPinDirection direction;
            lock (_lockModule)
            {
                try
                {
                    direction = UHFModule.GetGpioPinsConfig(number);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Get GpioPinsConfig() - Failed to get gpio pins config [{0}] - {1}", _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Get GpioPinsConfig() - number:[{0}] direction:[{1}]", number, direction));
            return direction;
        }

        /// <summary>
        /// Sets the gpio pins config
        /// </summary>
        public void SetGpioPinsConfig(int number, GpioPinDirection direction)
		{
			// The GPIO direction is written under the lock with no `ActionState` check.
			lock (_lockModule)
			{
				try
				{
					UHFModule.SetGpioPinsConfig(number, direction);
				}
				catch (ReaderException e)
				{
					SetException(e);
					uniLogger.E(TAG, string.Format("Set GpioPinsConfig(number:[{0}] direction:[{1}]) - Failed to set gpio pins config [{2}] - {3}",
						number, direction, _reader.LastError, e));
					throw e;
				}
				_reader.ResetError();
			}
			uniLogger.I(TAG, string.Format("Set GpioPinsConfig(number:[{0}] direction:[{1}])", number, direction));
		}

        /// <summary>
        /// Gets the gpio pins state
        /// </summary>
        public GpioPinState GetGpioPinsState(int number)
        {
            // The GPIO pin state is read in any `ActionState`, under the lock.
            GpioPinState state;
            lock (_lockModule)
            {
                try
                {
                    state = UHFModule.GetGpioPinsState(number);
                }
                catch (ReaderException e)
                {
                    SetException(e);
                    uniLogger.E(TAG, string.Format("Get GpioPinsState() - Failed to get gpio pins state [{0}] - {1}", _reader.LastError, e));
                    throw e;
                }
                _reader.ResetError();
            }
            uniLogger.I(TAG, string.Format("Get GpioPinsState() - number:[{0}] state:[{1}]", number, state));
            return state;
        }

        /// <summary>
        /// Sets the gpio pins state
        /// </summary>
        public void SetGpioPinsState(int number, GpioPinState state)
		{
			// The GPIO pin state is driven without `AssertAction`, so outputs can change while an
			// inventory runs.
			lock (_lockModule)
			{
				try
				{
					UHFModule.SetGpioPinsState(number, state);
				}
				catch (ReaderException e)
				{
					SetException(e);
					uniLogger.E(TAG, string.Format("Set GpioPinsState(number:[{0}] state:[{1}]) - Failed to set gpio pins state [{2}] - {3}",
						number, state, _reader.LastError, e));
					throw e;
				}
				_reader.ResetError();
			}
			uniLogger.I(TAG, string.Format("Set GpioPinsState(number:[{0}] state:[{1}])", number, state));
		}

        /// <summary>
        /// Gets or sets the tag focus
        /// </summary>
        public TagFocusSetting TagFocus
        {
            // The tag focus setting is read and written through the guarded sequence; values are
            // not checked here.
            get
            {
                AssertAction();
                TagFocusSetting tagFocus;
                lock (_lockModule)
                {
                    try
                    {
                        tagFocus = UHFModule.TagFocus;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get TagFocus() - Failed to get tag focus [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get TagFocus() - [{0}]", tagFocus));
                return tagFocus;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.TagFocus = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set TagFocus({0}) - Failed to set tag focus [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set TagFocus({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the fast id
        /// </summary>
        public FastIdSetting FastId
        {
            // The fast ID setting follows the same guarded get and set pattern.
            get
            {
                AssertAction();
                FastIdSetting fastId;
                lock (_lockModule)
                {
                    try
                    {
                        fastId = UHFModule.FastId;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get FastId() - Failed to get fast id [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get FastId() - [{0}]", fastId));
                return fastId;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.FastId = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set FastId({0}) - Failed to set fast id [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set FastId({0})", value));
            }
        }

        /// <summary>
        /// The bi-static antenna setting is read and written as a whole object through the guarded
        /// sequence.
        /// </summary>
        public BiStaticAntennaSetting BiStaticAntenna
        {
            get
            {
                AssertAction();
                BiStaticAntennaSetting biStaticAntenna;
                lock (_lockModule)
                {
                    try
                    {
                        biStaticAntenna = UHFModule.BiStaticAntenna;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get BiStaticAntenna() - Failed to get bi static antenna [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get BiStaticAntenna() - [{0}]", biStaticAntenna));
                return biStaticAntenna;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.BiStaticAntenna = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set BiStaticAntenna({0}) - Failed to set bi static antenna [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set BiStaticAntenna({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the operation mode
        /// </summary>
        public OperationMode OperationMode
        {
            // The operation mode follows the guarded pattern, so it can only be changed while the
            // reader is in the Stop state.
            get
            {
                AssertAction();
                OperationMode operationMode;
                lock (_lockModule)
                {
                    try
                    {
                        operationMode = UHFModule.OperationMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get OperationMode() - Failed to get operation mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get OperationMode() - [{0}]", operationMode));
                return operationMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.OperationMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set OperationMode({0}) - Failed to set operation mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set OperationMode({0})", value));
            }
        }

        /// <summary>
        /// Gets the ambient temperature protection
        /// </summary>
        public ushort AmbientTempProtection
        {
            // The protection value is a raw 16-bit number from the module, with no unit conversion
            // here.
            get
            {
                AssertAction();
                ushort ambientTempProtection;
                lock (_lockModule)
                {
                    try
                    {
                        ambientTempProtection = UHFModule.AmbientTempProtection;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get AmbientTempProtection() - Failed to get ambient temperature protection [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get AmbientTempProtection() - [{0}]", ambientTempProtection));
                return ambientTempProtection;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.AmbientTempProtection = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set AmbientTempProtection({0}) - Failed to set ambient temperature protection [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set AmbientTempProtection({0})", value));
            }
        }

        /// <summary>
        /// Gets the pa temperature protection
        /// </summary>
        public ushort PATempProtection
        {
            // Like `AmbientTempProtection`, this passes an unconverted 16-bit value in both
            // directions.
            get
            {
                AssertAction();
                ushort paTempProtection;
                lock (_lockModule)
                {
                    try
                    {
                        paTempProtection = UHFModule.PATempProtection;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get PATempProtection() - Failed to get pa temperature protection [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get PATempProtection() - [{0}]", paTempProtection));
                return paTempProtection;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.PATempProtection = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set PATempProtection({0}) - Failed to set pa temperature protection [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set PATempProtection({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the temperature protection mode
        /// </summary>
        public TempProtMode TempProtMode
        {
            get
            {
                AssertAction();
                TempProtMode tempProtMode;
                lock (_lockModule)
                {
                    try
                    {
                        tempProtMode = UHFModule.TempProtMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get TempProtMode() - Failed to get temperature protection mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get TempProtMode() - [{0}]", tempProtMode));
                return tempProtMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.TempProtMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set TempProtMode({0}) - Failed to set temperature protection mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set TempProtMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the fixed frequency
        /// </summary>
        public FixedFrequency FixedFreq
        {
            // The fixed-frequency group carries a number and a frequency, and both are logged. The
            // values are not validated here.
            get
            {
                AssertAction();
                FixedFrequency fixedFreq;
                lock (_lockModule)
                {
                    try
                    {
                        fixedFreq = UHFModule.FixedFreq;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get FixedFreq() - Failed to get fixed frequency [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get FixedFreq() - number:[{0}] frequency:[{1}]", fixedFreq.Number, fixedFreq.Frequency));
                return fixedFreq;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.FixedFreq = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set FixedFreq(number:[{0}] frequency:[{1}]) - Failed to set fixed frequency [{2}] - {3}",
                            value.Number, value.Frequency, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set FixedFreq(number:[{0}] frequency:[{1}])", value.Number, value.Frequency));
            }
        }

        /// <summary>
        /// Sets the event notify
        /// </summary>
        public EventNotify EventNotify
        {
            // Write-only: there is no getter, so the current notify setting cannot be read back
            // through this wrapper.
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.EventNotify = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set EventNotify({0}) - Failed to set event notify [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set EventNotify({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the tx on/off time
        /// </summary>
        public TxOnOffTime TxOnOffTime
        {
            // The TX on/off time is read and written as a whole through the guarded sequence.
            get
            {
                AssertAction();
                TxOnOffTime txOnOffTime;
                lock (_lockModule)
                {
                    try
                    {
                        txOnOffTime = UHFModule.TxOnOffTime;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get TxOnOffTime() - Failed to get tx on/off time [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get TxOnOffTime() - [{0}]", txOnOffTime));
                return txOnOffTime;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.TxOnOffTime = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set TxOnOffTime({0}) - Failed to set tx on/off time [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set TxOnOffTime({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the antenna switch mode
        /// </summary>
        public AntennaSwitchMode AntennaSwitchMode
        {
            // The antenna switch mode uses the same guarded get and set pattern.
            get
            {
                AssertAction();
                AntennaSwitchMode antennaSwitchMode;
                lock (_lockModule)
                {
                    try
                    {
                        antennaSwitchMode = UHFModule.AntennaSwitchMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get AntennaSwitchMode() - Failed to get antenna switch mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get AntennaSwitchMode() - [{0}]", antennaSwitchMode));
                return antennaSwitchMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.AntennaSwitchMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set AntennaSwitchMode({0}) - Failed to set antenna switch mode [{1}] - {2}",
                             value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set AntennaSwitchMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the frequency switch mode.
        /// </summary>
        public FreqSwitchMode FreqSwitchMode
        {
            // The frequency switch mode uses the same guarded get and set pattern.
            get
            {
                AssertAction();
                FreqSwitchMode freqSwitchMode;
                lock (_lockModule)
                {
                    try
                    {
                        freqSwitchMode = UHFModule.FreqSwitchMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get FreqSwitchMode() - Failed to get frequency switch mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get FreqSwitchMode() - [{0}]", freqSwitchMode));
                return freqSwitchMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.FreqSwitchMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set FreqSwitchMode({0}) - Failed to set frequency switch mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set FreqSwitchMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the power save mode
        /// </summary>
        public PowerSaveMode PowerSaveMode
        {
            // The power save mode uses the same guarded get and set pattern.
            get
            {
                AssertAction();
                PowerSaveMode powerSaveMode;
                lock (_lockModule)
                {
                    try
                    {
                        powerSaveMode = UHFModule.PowerSaveMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get PowerSaveMode() - Failed to get power save mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get PowerSaveMode() - [{0}]", powerSaveMode));
                return powerSaveMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.PowerSaveMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set PowerSaveMode({0}) - Failed to set power save mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set PowerSaveMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the configuration storage mode
        /// </summary>
        public CfgStorageMode CfgStorageMode
        {
            // The configuration storage mode uses the same guarded get and set pattern.
            get
            {
                AssertAction();
                CfgStorageMode cfgStorageMode;
                lock (_lockModule)
                {
                    try
                    {
                        cfgStorageMode = UHFModule.CfgStorageMode;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get CfgStorageMode() - Failed to get configuration storage mode [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get CfgStorageMode() - [{0}]", cfgStorageMode));
                return cfgStorageMode;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.CfgStorageMode = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set CfgStorageMode({0}) - Failed to set configuration storage mode [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set CfgStorageMode({0})", value));
            }
        }

        /// <summary>
        /// Gets or sets the lbt configuration setting
        /// </summary>
        public ushort LbtCfgSetting
        {
            // The LBT configuration value is a raw 16-bit number passed through unchanged.
            get
            {
                AssertAction();
                ushort lbtCfgSetting;
                lock (_lockModule)
                {
                    try
                    {
                        lbtCfgSetting = UHFModule.LbtCfgSetting;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Get LbtCfgSetting() - Failed to get lbt configuration setting [{0}] - {1}", _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Get LbtCfgSetting() - [{0}]", lbtCfgSetting));
                return lbtCfgSetting;
            }
            set
            {
                AssertAction();
                lock (_lockModule)
                {
                    try
                    {
                        UHFModule.LbtCfgSetting = value;
                    }
                    catch (ReaderException e)
                    {
                        SetException(e);
                        uniLogger.E(TAG, string.Format("Set LbtCfgSetting({0}) - Failed to set lbt configuration setting [{1}] - {2}",
                            value, _reader.LastError, e));
                        throw e;
                    }
                    _reader.ResetError();
                }
                uniLogger.I(TAG, string.Format("Set LbtCfgSetting({0})", value));
            }
        }

        /// <summary>
        /// Set CW on
        /// </summary>
        public ResultCode CWOn(CarrierWave parms)
        {
            // The carrier-wave and random-data test calls bypass `AssertAction`, the lock and
            // `LastError`. Only the converted module result is returned.
            return ResultCodeConvert.ValueOf(UHFModule.CWOn(parms));
        }

        /// <summary>
        /// Set CW off
        /// </summary>
        public ResultCode CWOff()
        {
            return ResultCodeConvert.ValueOf(UHFModule.CWOff());
        }

        /// <summary>
        /// Set tx random data
        /// </summary>
        public ResultCode TxRandomData(TxRandData parms)
        {
            return ResultCodeConvert.ValueOf(UHFModule.TxRandomData(parms));
        }

        /// <summary>
        /// Update firmware
        /// </summary>
        public ResultCode FirmwareUpdate(string filename)
        {
            // The firmware file name is passed to the module unchanged. No `ActionState` is set
            // while the update runs.
            return ResultCodeConvert.ValueOf(UHFModule.FirmwareUpdate(filename));
        }

        /// <summary>
        /// Update firmware cancel
        /// </summary>
        public void FirmwareUpdateCancel()
        {
            // The cancel call returns nothing, so its outcome is only visible through the module.
            UHFModule.FirmwareUpdateCancel();
        }

        #endregion
        
        /// <summary>
        /// All guarded configuration and operation starts go through this check. The module must be
        /// valid and the reader must be in the Stop state. During an inventory, for example, the
        /// state is `Inventory6c`, so this throws `InOperation`.
        /// </summary>
        protected void AssertAction()
        {
            AssertModule();
            if (_reader.ActionState != ActionState.Stop)
            {
                // `LastError` is set before throwing, so callers that catch and return `LastError`
                // hand back `InOperation`.
                _reader.LastError = ResultCode.InOperation;
                uniLogger.E(TAG, string.Format("AssertAction() - Failed to in operation({0})", _reader.ActionState));
                throw new ReaderException(_reader.LastError);
            }
        }

        /// <summary>
        /// A null module, as after `Dispose`, fails with `InvalidModule`. A module whose type is
        /// `None` fails with `NotSupported`. Both set `LastError` before throwing.
        /// </summary>
        protected void AssertModule()
        {
            if (_module == null)
            {
                _reader.LastError = ResultCode.InvalidModule;
                uniLogger.E(TAG, string.Format("AssertModule() - Failed to invalid module object"));
                throw new ReaderException(ResultCode.InvalidModule);
            }

            if (_module.ModuleUHFType == ModuleUHFType.None)
            {
                _reader.LastError = ResultCode.NotSupported;
                uniLogger.E(TAG, string.Format("AssertModule() - Failed to not supported"));
                throw new ReaderException(_reader.LastError);
            }
        }

        /// <summary>
        /// Copies the exception's code into `LastError` and then runs `CheckError`, so the getters
        /// and setters record a failure before rethrowing.
        /// </summary>
        protected void SetException(ReaderException e)
        {
            _reader.LastError = e.ResultCode;
            _reader.CheckError();
        }

        #region IDisposable

        /// <summary>
        /// Runs the managed cleanup and suppresses finalization of this object.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The `_disposed` flag makes a second `Dispose` do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Managed
                    if (_module != null)
                    {
                        // Removes exactly the five handlers the constructor added, so the module
                        // stops calling into this wrapper.
                        _module.TagReadEvent -= OnTagReadEvent;
                        _module.AccessResultEvent -= OnAccessResultEvent;
                        _module.InventoryDoneEvent -= OnInventoryDoneEvent;
                        _module.ProgressRateEvent -= OnProgressRateEvent;
                        _module.ActionStateEvent -= OnActionStateEvent;
                        // With `_module` null, later calls that use `AssertModule` fail with
                        // `InvalidModule`.
                        _module = null;
                    }
                }

                _disposed = true;
            }
        }

        #endregion
    }
}
