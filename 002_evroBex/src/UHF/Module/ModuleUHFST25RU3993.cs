/*
 * Drives an ST25RU3993 UHF RFID reader through the STUHFL_cs wrapper types, exposing reader
 * settings as properties and running Gen2 inventory and tag access operations. Most properties
 * share one pattern: build a wrapper object, Fetch it from the reader, change one field and Commit
 * it back, throwing ReaderException with the converted code on any failure. The two select masks
 * live only in memory. SetSelectMask sends them to the reader before each inventory and each tag
 * access. Inventory and StopAction do their work on new threads and report through
 * Protocol.TriggerEvent, while tag accesses run on the caller's thread and report through both
 * events and their return value. PumpEvent dispatches incoming read-tag and access-result
 * sub-commands to TriggerTagReadEvent and TriggerAccessResultEvent.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using rfid_cs;
using STUHFL_cs;
using evroBex.Channel;
using evroBex.Device.Params;
using evroBex.Diagnositics;
using evroBex.Params;
using evroBex.Protocol;
using evroBex.Reader;
using evroBex.UHF.Params;
using evroBex.Util;
using evroBex.Util.Diagnotics;

#endregion

namespace evroBex.UHF.Module
{
    /// <summary>
    /// Module bound to ModuleUHFType.ST25RU3993. Beyond the reader itself, its instance state is
    /// the continuous-mode flag, the idle time and the select masks, so these start from their
    /// defaults in every new instance.
    /// </summary>
    public class ModuleUHFST25RU3993 : BaseModuleUHF
    {

        #region Constant variables


        /// <summary>
        /// Power is handled in this class's own units and stored on the reader as txOutputLevel =
        /// value - 30, so the accepted 11..27 maps to levels -19..-3.
        /// </summary>
        private const int POWER_MAX_OUTPUT = 27;
        private const int POWER_MIN_OUTPUT = 11;
        /// <summary>
        /// Number of select masks. The constructor seeds indexes 0 and 1, and AssertSelectMask
        /// rejects any index from this value up.
        /// </summary>
        private const int SELECT_MASK_MAX_SIZE = 2;
        private const int FREQUENCY_TABLE_MAX_SIZE = 50;
        /// <summary>
        /// Bounds for InventoryTime, which is written to the frequency-hop maxSendingTime field.
        /// Both the InventoryTime setter and SetConfig check them before touching the reader.
        /// </summary>
        private const int INVENTORY_TIME_MAX_VALUE = 500;
        private const int INVENTORY_TIME_MIN_VALUE = 40;
        /// <summary>
        /// Bounds for IdleTime. This value is never stored as a reader setting; it only becomes
        /// inventoryDelay on each inventory run.
        /// </summary>
        private const int IDLE_TIME_MAX_VALUE = 500;
        private const int IDLE_TIME_MIN_VALUE = 0;
       

        #endregion

        #region Private variables

        /// <summary>
        /// Kept only here, never read from the reader. Inventory turns false into roundCnt 1 and
        /// true into roundCnt 0, and GetConfig and SetConfig carry it with the rest of the
        /// settings.
        /// </summary>
        private bool _continuousMode;
        // variable for inventory command
        private int _inventoryIdleTime;

        /// <summary>
        /// Select masks by index. The mask getters and setters touch only this dictionary, and
        /// SetSelectMask sends each used entry to the reader right before an inventory or tag
        /// access.
        /// </summary>
        private Dictionary<int, SelectMask6cParam> _selectMaskList = new Dictionary<int, SelectMask6cParam>();
        // For AnsyCallback
        private InventoryCycleDelegate cycleDelegate = InventoryCycle;
        /// <summary>
        /// Assigned in the constructor because a field initializer cannot refer to the instance
        /// method InventoryFinished. cycleDelegate can be set inline only because InventoryCycle is
        /// static.
        /// </summary>
        private InventoryFinishedDelegate finishedDelegate;
        /// <summary>
        /// Static, so every instance shares it. Inventory stores the result of GetG_RSSI here just
        /// before starting a run, and the static InterpretRSSI subtracts it from every tag's RSSI.
        /// </summary>
        private static double _inventoryGValue = 0;

        /// <summary>
        /// The AutoOffTime setter accepts only these values, and AutoOffTimeList returns this same
        /// array.
        /// </summary>
        private readonly int[] AUTO_OFF_TIME_VALUE = new[] {0, 1, 2, 3, 5, 10};
        /// <summary>
        /// Strips the model name and every run of letters from a version string. RP902 is the first
        /// alternative, so the whole name goes; with letters alone, RP would be removed and 902
        /// would stay. "RP902 1.0.15" becomes " 1.0.15".
        /// </summary>
        private static readonly Regex regexRP902 = new Regex("RP902|[A-Za-z]+");

        #endregion

        #region Constructor

        /// <summary>
        /// Seeds both select-mask slots with InitSelectMask6cParam defaults, all unused. The mask
        /// getters for index 0 or 1 therefore find an entry, and SetSelectMask clears the selection
        /// until some mask is enabled.
        /// </summary>
        public ModuleUHFST25RU3993(IReader reader, IProtocol protocol)
            : base(reader, ModuleUHFType.ST25RU3993, protocol)
        {
            // TAG names this module in every log line written by the class.
            TAG = "ModuleUHFST25RU3993";
            finishedDelegate = InventoryFinished;

            for (var i = 0; i < SELECT_MASK_MAX_SIZE; i++)
                _selectMaskList.Add(i, InitSelectMask6cParam());
        }

        #endregion

        #region UHF Inventory (ansyc mode methods)

        /// <summary>
        /// Starts an inventory and returns once the worker thread is launched, so NoError only
        /// means the run began. Tags and the End state arrive later from InventoryFinished. If the
        /// select masks cannot be sent, an End event carrying the error is raised at once, the
        /// error is returned, and no thread starts.
        /// </summary>
        public ResultCode Inventory()
        {
            // set select param
            var ret = SetSelectMask();
            if (ret != ResultCode.NoError)
            {
                // At AnsyCallback complete
                // add AnsyTagEventData to queue
                Protocol.TriggerEvent(EventType.INVENTORY, (sbyte) InventoryState.End, ret);
                return ret;
            }

            // The gain is read before the run so InterpretRSSI can offset each tag's RSSI by it.
            // When a register fetch fails, GetG_RSSI gives 0 and the offset is 0.
            _inventoryGValue = GetG_RSSI();

            // send command by AsynCallBack
            var inventory = new STUHFL_T_Gen2_Inventory(10000);
            inventory.rssiMode = (STUHFL_D_RSSI_MODE) 6;
            inventory.roundCnt = !ContinuousMode ? 1u : 0u;
            // IdleTime is limited to 0..500 by its setter and by SetConfig, so this ushort cast
            // never wraps.
            inventory.inventoryDelay = (ushort) _inventoryIdleTime;
            inventory.options = (STUHFL_D_INVENTORYREPORT_OPTION) 1;

            // The Start event carries the NoError code left by SetSelectMask, since every failure
            // returned earlier.
            Protocol.TriggerEvent(EventType.INVENTORY, (sbyte) InventoryState.Start, ret);
            // At AnsyCallback complete
            // will call AnsyTagEventData add to queue
            var runner = new Thread(() => inventory.Start(cycleDelegate, finishedDelegate));
            runner.Start();
            return ret;
        }

        /// <summary>
        /// Per-cycle callback that ignores its data and returns NO_ERROR. Tags are reported only
        /// once, from the final list handed to InventoryFinished.
        /// </summary>
        private static STUHFL_ERR InventoryCycle(STUHFL_T_Inventory data)
        {
            return STUHFL_ERR.NO_ERROR;
        }

        /// <summary>
        /// Called with the run's final data. It raises one READ_TAG event for each entry in
        /// data.tagList and then the End event. A null tagList goes straight to End, so listeners
        /// always get an End from this path.
        /// </summary>
        private STUHFL_ERR InventoryFinished(STUHFL_T_Inventory data)
        {
            // Logs with a fixed tag string instead of TAG; it matches the value the constructor
            // assigns.
            uniLogger.I("ModuleUHFST25RU3993", "runner finished..");

            if (data.tagList != null)
                foreach (var tag in data.tagList)
                {
                    // Frequency and Q come from the run statistics, so every tag in one batch
                    // carries the same two values. RSSI is kept in tenths. With rssiLogI 8,
                    // rssiLogQ 12 and a gain of 60, InterpretRSSI gives 2.1 * 10 - 60 = -39,
                    // stored as -390. Fractions are truncated toward zero by the int cast.
                    var args = new TagReadEventArgs(
                        tag.epc,
                        tag.tid,
                        tag.pc,
                        (short) tag.antenna,
                        data.statistics.frequency,
                        (int) (InterpretRSSI(tag.rssiLogI, tag.rssiLogQ) * 10),
                        data.statistics.Q,
                        false,
                        10f);

                    // ReadTag is the sub-command that PumpEvent hands to TriggerTagReadEvent along
                    // with these args.
                    Protocol.TriggerEvent(EventType.READ_TAG, (sbyte) SubCommandType.ReadTag, args);
                }


            // tell main process, we're done, then close menu button and Action button
            Protocol.TriggerEvent(EventType.INVENTORY, (sbyte) InventoryState.End, ResultCode.NoError);
            return STUHFL_ERR.NO_ERROR;
        }

        #endregion

        #region Parameters

        //-------------ReaderParams----------
        public bool ContinuousMode
        {
            // Nothing is sent to the reader when this changes; the next Inventory picks it up.
            get => _continuousMode;
            set => _continuousMode = value;
        }

        /// <summary>
        /// Gives callers the same limits that the Power setter and SetConfig enforce.
        /// </summary>
        public PowerRange PowerRange => new PowerRange(POWER_MIN_OUTPUT, POWER_MAX_OUTPUT);

        //----------RFIDParams---------

        public GlobalBandType Region
        {
            // Reading the region also writes to the reader. After fetching the profile, the getter
            // brings listen-before-talk in line with it. For Japan 250 mW it turns the check on
            // with a threshold of 4, a listening time of 5 and an idle time of 0; for any other
            // profile it turns the check off. A commit happens only when the stored flag
            // disagrees, so a second read in a row writes nothing.
            get
            {
                var param = new STUHFL_T_ST25RU3993_FreqProfile();
                var ret = param.Fetch();
                if (ret == STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.I(TAG, string.Format("Get Region - {0}", param.Profile));

                    // Fetch loads the reader's current listen-before-talk settings into this
                    // object, and they are compared before any change is made.
                    var param2 = new STUHFL_T_ST25RU3993_FreqLBT(1, 0, 31, true);
                    param2.Fetch();

                    if (param2.skipLBTcheck && param.Profile == STUHFL_D_PROFILE.JAPAN_250MW)
                    {
                        param2.skipLBTcheck = false;
                        param2.rssiLogThreshold = 4;
                        param2.listeningTime = 5;
                        param2.idleTime = 0;
                        param2.Commit();
                    }
                    else if (!param2.skipLBTcheck && param.Profile != STUHFL_D_PROFILE.JAPAN_250MW)
                    {
                        param2.skipLBTcheck = true;
                        param2.Commit();
                    }

                    // The profile is cast straight to GlobalBandType, so the two enums must keep
                    // matching numeric values for every profile.
                    return (GlobalBandType)param.Profile;
                }

                // A failed profile fetch throws before listen-before-talk is examined, so nothing
                // is written on this path.
                uniLogger.E(TAG, string.Format("Failed to get region [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            // Commits the profile first and only then adjusts listen-before-talk, using the
            // getter's rules but keyed on the requested value. A failed profile commit throws
            // before LBT is touched.
            set
            {
                var param = new STUHFL_T_ST25RU3993_FreqProfile();
                param.Profile = (STUHFL_D_PROFILE)value;
                var ret = param.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set region [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }


                var param2 = new STUHFL_T_ST25RU3993_FreqLBT(1, 0, 31, true);
                param2.Fetch();

                // Compares the GlobalBandType value, so Japan250mW must correspond to the
                // JAPAN_250MW profile number used by the getter.
                if (param2.skipLBTcheck && value == GlobalBandType.Japan250mW)
                {
                    param2.skipLBTcheck = false;
                    param2.rssiLogThreshold = 4;
                    param2.listeningTime = 5;
                    param2.idleTime = 0;

                    param2.Commit();
                }
                else if (!param2.skipLBTcheck && value != GlobalBandType.Japan250mW)
                {
                    param2.skipLBTcheck = true;
                    param2.Commit();
                }

                uniLogger.I(TAG, string.Format("Set Region [{0}]", value));
            }
        }


        /// <summary>
        /// Read-modify-write through GetInventoryCfg. Only the session field changes, and the rest
        /// of the fetched inventory configuration is committed back as read. Session and
        /// STUHFL_D_GEN2_SESSION are cast by number both ways.
        /// </summary>
        public Session Session
        {
            get
            {
                var session = GetInventoryCfg().queryParams.session;
                uniLogger.I(TAG, string.Format("Get Session [{0}]", session));
                return (Session)session;
            }

            set
            {
                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.queryParams.session = (STUHFL_D_GEN2_SESSION)value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set session [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set session [{0}]", value));
            }
        }

        /// <summary>
        /// Same read-modify-write as Session, applied to the query target. Target and
        /// STUHFL_D_GEN2_TARGET must share numeric values.
        /// </summary>
        public Target Target
        {
            get
            {
                var target = GetInventoryCfg().queryParams.target;
                uniLogger.I(TAG, string.Format("Get Target [{0}]", target));
                return (Target)target;
            }

            set
            {
                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.queryParams.target = (STUHFL_D_GEN2_TARGET)value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set target [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set target [{0}]", value));
            }
        }

        /// <summary>
        /// Uses the protocol configuration from GetProtocolCfg rather than the inventory one.
        /// Coding is cast between the two enums by number, and the other protocol fields are
        /// committed back unchanged.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                var tagEncoding = GetProtocolCfg().coding;
                uniLogger.I(TAG, string.Format("Get Encoding [{0}]", tagEncoding));
                return (Encoding)tagEncoding;
            }

            set
            {
                var protocolCfg = GetProtocolCfg();
                protocolCfg.coding = (STUHFL_D_GEN2_CODING)value;

                var ret = protocolCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set Encoding [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set Encoding [{0}]", value));
            }
        }

        /// <summary>
        /// Q values are limited to 0..15. Setting StartQ widens the range to include it: with minQ
        /// 2 and maxQ 8, setting 10 raises maxQ to 10, and setting 1 lowers minQ to 1. The
        /// committed startQ therefore always lies within the committed minQ..maxQ.
        /// </summary>
        public int StartQ
        {
            get
            {
                var startQ = GetInventoryCfg().antiCollision.startQ;
                uniLogger.I(TAG, string.Format("Get StartQ [{0}]", startQ));
                return startQ;
            }

            set
            {
                // The check runs before the byte casts below, so values outside 0..15 never reach
                // them.
                if (value > 15 || value < 0)
                    throw new ReaderException(ResultCode.OutOfRange);

                var invGen2Cfg = GetInventoryCfg();
                if (value < invGen2Cfg.antiCollision.minQ)
                    invGen2Cfg.antiCollision.minQ = (byte) value;
                if (value > invGen2Cfg.antiCollision.maxQ)
                    invGen2Cfg.antiCollision.maxQ = (byte) value;
                invGen2Cfg.antiCollision.startQ = (byte) value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set StartQ [{0}]", value));
            }
        }

        /// <summary>
        /// Setting MinQ raises startQ and maxQ when they are below it. With startQ 4 and maxQ 6,
        /// setting 7 commits 7 for all three. Lowering MinQ leaves the other two as they are.
        /// </summary>
        public int MinQ
        {
            get
            {
                var minQ = GetInventoryCfg().antiCollision.minQ;
                uniLogger.I(TAG, string.Format("Get MinQ [{0}]", minQ));
                return minQ;
            }

            set
            {
                if (value > 15 || value < 0)
                    throw new ReaderException(ResultCode.OutOfRange);

                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.antiCollision.minQ = (byte) value;
                if (value > invGen2Cfg.antiCollision.startQ)
                    invGen2Cfg.antiCollision.startQ = (byte) value;
                if (value > invGen2Cfg.antiCollision.maxQ)
                    invGen2Cfg.antiCollision.maxQ = (byte) value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set min Q [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set MinQ [{0}]", value));
            }
        }

        /// <summary>
        /// Mirror of MinQ: startQ and minQ are pulled down to a new maximum that lies below them.
        /// With startQ 5 and minQ 3, a new maxQ of 2 commits 2 for all three.
        /// </summary>
        public int MaxQ
        {
            get
            {
                var maxQ = GetInventoryCfg().antiCollision.maxQ;
                uniLogger.I(TAG, string.Format("Get MaxQ [{0}]", maxQ));
                return maxQ;
            }

            set
            {
                if (value > 15 || value < 0)
                    throw new ReaderException(ResultCode.OutOfRange);

                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.antiCollision.maxQ = (byte) value;
                if (value < invGen2Cfg.antiCollision.startQ)
                    invGen2Cfg.antiCollision.startQ = (byte) value;
                if (value < invGen2Cfg.antiCollision.minQ)
                    invGen2Cfg.antiCollision.minQ = (byte) value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set max Q [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set MaxQ [{0}]", value));
            }
        }

        /// <summary>
        /// The reader keeps output as txOutputLevel, an offset from 30. A level of -3 reads back as
        /// 27, the highest accepted power.
        /// </summary>
        public int Power
        {
            get
            {
                // Fetch loads the reader's current TxRx settings into this object before the level
                // is read.
                var txRxCfg = new STUHFL_T_ST25RU3993_TxRxCfg(-2, 3,
                    (STUHFL_D_USED_ANTENNA) 0,
                    1, 3);

                var ret = txRxCfg.Fetch();
                if (ret == STUHFL_ERR.NO_ERROR)
                {
                    var power = txRxCfg.txOutputLevel + 30;
                    uniLogger.I(TAG, string.Format("Get Power [{0}]", power));
                    return power;
                }

                uniLogger.E(TAG, string.Format("Failed to get power [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            set
            {
                // The range check runs before any reader access, so an out-of-range value throws
                // OutOfRange without touching the reader.
                if (value < POWER_MIN_OUTPUT || value > POWER_MAX_OUTPUT)
                    throw new ReaderException(ResultCode.OutOfRange);

                var txRxCfg = new STUHFL_T_ST25RU3993_TxRxCfg(-2, 3,
                    (STUHFL_D_USED_ANTENNA) 0,
                    1, 3);

                // The block is fetched first so the commit sends every other TxRx field back as
                // read. Only txOutputLevel is replaced; for example, a power of 20 is stored as
                // -10.
                var ret = txRxCfg.Fetch();
                if (ret == STUHFL_ERR.NO_ERROR)
                    txRxCfg.txOutputLevel = (sbyte) (value - 30);
                else
                {
                    uniLogger.E(TAG, string.Format("Failed to get config for power [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                ret = txRxCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set power [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set power [{0}]", value));
            }
        }

        /// <summary>
        /// Write-only. The flag goes straight to the reader and no copy is kept here, so there is
        /// nothing to read back.
        /// </summary>
        internal bool MultiCmdFlag
        {
            set
            {
                var param = new STUHFL_T_MultiCmdFlag {MultiCmdFlag = value};
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set multiple commands flag [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Multiple Commands Flag({0})", value));
            }
        }


        /// <summary>
        /// Read-only. The fetched SKU is cast to SKUType by number.
        /// </summary>
        public SKUType SKU
        {
            get
            {
                var param = new STUHFL_T_SKU();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to response [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var sku = param.SKUType;
                uniLogger.I(TAG, string.Format("Get SKU [{0}]", sku));
                return (SKUType)sku;
            }
        }

        /// <summary>
        /// Firmware version string as the reader reports it. A failed fetch throws instead of
        /// returning a value.
        /// </summary>
        public string Version
        {
            get
            {
                var param = new STUHFL_T_VersionFWInfo();
                var ret = param.Fetch();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to get version [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, "Get Version[] - version [" + param.Version + "]");
                return param.Version;
            }
        }


        /// <summary>
        /// Protocol-config read-modify-write like Encoding. TARIType and STUHFL_D_GEN2_TARI are
        /// cast by number both ways.
        /// </summary>
        public TARIType TARI
        {
            get
            {
                var tari = GetProtocolCfg().tari;
                uniLogger.I(TAG, string.Format("Get TARI [{0}]", tari));
                return (TARIType)tari;
            }

            set
            {
                var protocolCfg = GetProtocolCfg();
                protocolCfg.tari = (STUHFL_D_GEN2_TARI)value;

                var ret = protocolCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set TARI [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set TARI [{0}]", value));
            }
        }

        /// <summary>
        /// Protocol-config read-modify-write like TARI. BLFType and STUHFL_D_GEN2_BLF are cast by
        /// number both ways.
        /// </summary>
        public BLFType BLF
        {
            get
            {
                var blf = GetProtocolCfg().blf;
                uniLogger.I(TAG, string.Format("Get BLF[] - ({0})", blf));
                return (BLFType)blf;
            }

            set
            {
                var protocolCfg = GetProtocolCfg();
                protocolCfg.blf = (STUHFL_D_GEN2_BLF)value;

                var ret = protocolCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set BLF [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set BLF [{0}]", value));
            }
        }

        /// <summary>
        /// Backed by the single adaptiveQ flag: true reads as DynamicQ and false as FixedQ. Setting
        /// any value other than DynamicQ clears the flag.
        /// </summary>
        public AlgorithmType AlgorithmType
        {
            get
            {
                var algType = GetInventoryCfg().antiCollision.adaptiveQ ? AlgorithmType.DynamicQ : AlgorithmType.FixedQ;
                uniLogger.I(TAG, string.Format("Get Q algorithm [{0}]", algType));
                return algType;
            }

            set
            {
                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.antiCollision.adaptiveQ = value == AlgorithmType.DynamicQ;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set algorithm [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set Q algorithm [{0}]", value));
            }
        }


        /// <summary>
        /// Stored on the reader as the frequency-hop maxSendingTime; the getter returns that field
        /// as it is.
        /// </summary>
        public int InventoryTime
        {
            get
            {
                var freqHop = new STUHFL_T_ST25RU3993_FreqHop(400, 400,
                    (STUHFL_D_FREQUENCY_HOP_MODE) 0);

                var ret = freqHop.Fetch();
                if (ret == STUHFL_ERR.NO_ERROR)
                {
                    var inventoryTime = freqHop.maxSendingTime;
                    uniLogger.I(TAG, string.Format("Get InventoryTime [{0}]", inventoryTime));
                    return inventoryTime;
                }

                uniLogger.E(TAG, string.Format("Failed to get inventory time [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            set
            {
                // The 40..500 check runs before the reader is touched, so the ushort cast below
                // cannot wrap.
                if (value < INVENTORY_TIME_MIN_VALUE || value > INVENTORY_TIME_MAX_VALUE)
                    throw new ReaderException(ResultCode.OutOfRange);

                var freqHop = new STUHFL_T_ST25RU3993_FreqHop(400, 400,
                    (STUHFL_D_FREQUENCY_HOP_MODE) 0);

                // The frequency-hop block is fetched first, so its other fields are committed back
                // unchanged along with the new maxSendingTime.
                var ret = freqHop.Fetch();
                if (ret == STUHFL_ERR.NO_ERROR)
                    freqHop.maxSendingTime = (ushort) value;
                else
                {
                    uniLogger.E(TAG, string.Format("Failed to set inventory time [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                ret = freqHop.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set inentory time [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set InventoryTime [{0}]", value));
            }
        }

        /// <summary>
        /// Local only. The value is never read from or written to the reader here, and it takes
        /// effect only as inventoryDelay on the next Inventory. A new instance starts at 0.
        /// </summary>
        public int IdleTime
        {
            get => _inventoryIdleTime;

            set
            {
                if (value < IDLE_TIME_MIN_VALUE || value > IDLE_TIME_MAX_VALUE)
                    throw new ReaderException(ResultCode.OutOfRange);

                _inventoryIdleTime = value;
            }
        }

        /// <summary>
        /// Callers use this as the count of mask indexes, 0 and 1.
        /// </summary>
        public int Mask6cMaxSize => SELECT_MASK_MAX_SIZE;

        /// <summary>
        /// Inventory query flag, handled with the same read-modify-write through GetInventoryCfg as
        /// Session and Target.
        /// </summary>
        public bool ToggleTarget
        {
            get
            {
                var toggleTarget = GetInventoryCfg().queryParams.toggleTarget;
                uniLogger.I(TAG, string.Format("Get ToggleTarget [{0}]", toggleTarget));
                return toggleTarget;
            }

            set
            {
                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.queryParams.toggleTarget = value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set toggle target [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set ToggleTarget [{0}]", value));
            }
        }

        /// <summary>
        /// Flag inside inventoryOption of the inventory configuration, read and committed the same
        /// way as ToggleTarget.
        /// </summary>
        public bool FastMode
        {
            get
            {
                var fastMode = GetInventoryCfg().inventoryOption.fast;
                uniLogger.I(TAG, string.Format("Get FastMode [{0}]", fastMode));
                return fastMode;
            }

            set
            {
                var invGen2Cfg = GetInventoryCfg();
                invGen2Cfg.inventoryOption.fast = value;

                var ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set fast mode [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }

                uniLogger.I(TAG, string.Format("Set FastMode [{0}]", value));
            }
        }

        /// <summary>
        /// The library's bool maps to On and Off. The setter commits a newly built object without
        /// fetching first.
        /// </summary>
        public VibratorState Vibrator
        {
            get
            {
                var param = new STUHFL_T_Vibrator();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get vibrator [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var vibrator = param.Vibrator ? VibratorState.On : VibratorState.Off;
                uniLogger.I(TAG, string.Format("Get Vibrator [{0}]", vibrator));
                return vibrator;
            }

            set
            {
                var param = new STUHFL_T_Vibrator {Vibrator = value == VibratorState.On};
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set vibrator [{0}]", ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Vibrator({0})", value));
            }
        }

        /// <summary>
        /// Beeper state is cast between BeeperState and STUHFL_D_BEEPER by number in both
        /// directions.
        /// </summary>
        public BeeperState Beeper
        {
            get
            {
                var param = new STUHFL_T_Beeper();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get beeper [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var beeper = param.Beeper;
                uniLogger.I(TAG, string.Format("Get Beeper [{0}]", beeper));
                return (BeeperState)beeper;
            }

            set
            {
                var param = new STUHFL_T_Beeper();
                param.Beeper = (STUHFL_D_BEEPER)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set beeper [{0}]", ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Beeper({0})", value));
            }
        }

        /// <summary>
        /// Read-only. The temperature is returned as the library reports it, with no conversion.
        /// </summary>
        public double Temperature
        {
            get
            {
                var param = new STUHFL_T_Temperature();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get temperature [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var temperature = param.Temperature;
                uniLogger.I(TAG, string.Format("Get Temperature [{0}]", temperature));
                return temperature;
            }
        }

        /// <summary>
        /// Read mode is cast between ReadMode and STUHFL_D_READ_MODE by number; the setter commits
        /// without fetching first.
        /// </summary>
        public ReadMode ReadMode
        {
            get
            {
                var param = new STUHFL_T_ReadMode();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get read mode [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var readMode = param.ReadMode;
                uniLogger.I(TAG, string.Format("Get Read Mode() - [{0}]", readMode));
                return (ReadMode)readMode;
            }

            set
            {
                var param = new STUHFL_T_ReadMode();
                param.ReadMode = (STUHFL_D_READ_MODE)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set read mode [{0}]", ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Read Mode ({0})", value));
            }
        }

        /// <summary>
        /// Lets callers offer only the values the AutoOffTime setter accepts.
        /// </summary>
        public int[] AutoOffTimeList => AUTO_OFF_TIME_VALUE;


        /// <summary>
        /// The setter accepts only values in AUTO_OFF_TIME_VALUE. For example, 5 passes, while 4
        /// throws ParamError before anything is sent. The getter returns whatever byte the reader
        /// holds.
        /// </summary>
        public int AutoOffTime
        {
            get
            {
                var param = new STUHFL_T_AutoOffTime();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get auto off time [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var autoOffTime = param.AutoOffTime;
                uniLogger.I(TAG, string.Format("Get Auto Off Time() [{0}]", autoOffTime));
                return autoOffTime;
            }

            set
            {
                // isSupport starts true and turns false on a match, so a value of true after the
                // loop means the value is not in the list.
                var isSupport = true;
                for (var i = 0; i < AUTO_OFF_TIME_VALUE.Length; i++)
                    if (value == AUTO_OFF_TIME_VALUE[i])
                    {
                        isSupport = false;
                        break;
                    }

                if (isSupport)
                {
                    uniLogger.E(TAG, string.Format("Set Auto OffTime() - Parameter is invalid [{0}]", value));
                    throw new ReaderException(ResultCode.ParamError);
                }

                var param = new STUHFL_T_AutoOffTime {AutoOffTime = (byte) value};
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Set Auto Off Time ({0}) failed {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Auto Off Time({0})", value));
            }
        }

        /// <summary>
        /// System time travels as a string both ways, with no parsing or checks here; its format is
        /// whatever the reader returns and accepts.
        /// </summary>
        public string Time
        {
            get
            {
                var param = new STUHFL_T_Time();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get time [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var time = param.SystemTime;
                uniLogger.I(TAG, "Get Time - [" + time + "]");
                return time;
            }

            set
            {
                var param = new STUHFL_T_Time {SystemTime = value};
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set time({0}) [{1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, "setTime(" + value + ")");
            }
        }

        /// <summary>
        /// Mode and timeout come from one fetch and are combined into a FindDevice value. The mode
        /// is cast by number to FindDeviceMode.
        /// </summary>
        public Device.Params.FindDevice FindDevice
        {
            get
            {
                var param = new STUHFL_T_FindDevice();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get find device setting [{0}]", ret));
                    throw new ReaderException(ret);
                }
                else
                {
                    var findDevice = new Device.Params.FindDevice((FindDeviceMode)param.Mode, param.Timeout);
                    uniLogger.I(TAG, string.Format("Get find device[{0}]", findDevice));
                    return findDevice;
                }
            }

            set
            {
                var timeout = value.Timeout;
                // The timeout must fit a byte, so 0..255 is checked before the cast. Without the
                // check, 256 would wrap to 0.
                if (timeout < 0 || timeout > 255)
                {
                    uniLogger.E(TAG, string.Format("Find Device({0}) faile- Timeout value out of range (0-255) [{1}]", value, timeout));
                    throw new ReaderException(ResultCode.ParamError);
                }

                var param = new STUHFL_T_FindDevice
                {
                    Mode = (STUHFL_D_FIND_DEVICE_MODE)value.Mode, 
                    Timeout = (byte) timeout
                };

                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to find device [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Find Device({0})", value));
            }
        }

        /// <summary>
        /// Operating mode is cast between OperatingMode and the library enum by number; the setter
        /// commits without fetching first.
        /// </summary>
        public OperatingMode OperatingMode
        {
            get
            {
                var param = new STUHFL_T_OperatingMode();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get operation mode [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var operatingMode = param.OperatingMode;
                uniLogger.I(TAG, string.Format("Get Operating Mode [{0}]", operatingMode));
                return (OperatingMode)operatingMode;
            }

            set
            {
                var param = new STUHFL_T_OperatingMode();
                param.OperatingMode = (STUHFL_D_OPERATING_MODE)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set operating mode [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set operating mode ({0})", value));
            }
        }

        /// <summary>
        /// Data format follows the same fetch-and-cast and commit-without-fetch pattern as
        /// OperatingMode.
        /// </summary>
        public DataFormat DataFormat
        {
            get
            {
                var param = new STUHFL_T_DataFormat();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get data format [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var dataFormat = param.DataFormat;
                uniLogger.I(TAG, string.Format("Get Data Format [{0}]", dataFormat));
                return (DataFormat)dataFormat;
            }

            set
            {
                var param = new STUHFL_T_DataFormat();
                param.DataFormat = (STUHFL_D_DATA_FORMAT)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set data format [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Data Format({0})", value));
            }
        }

        /// <summary>
        /// Data info follows the same pattern; the fetched value is cast to DataInfo by number.
        /// </summary>
        public DataInfo DataInfo
        {
            get
            {
                var param = new STUHFL_T_DataInfo();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get data info [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var dataInfo = param.DataInfo;

                uniLogger.I(TAG, string.Format("Get Data Info [{0}]", dataInfo));
                return (DataInfo)dataInfo;
            }

            set
            {
                var param = new STUHFL_T_DataInfo();
                param.DataInfo = (STUHFL_D_DATA_INFO)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set data info  [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Data Info({0})", value));
            }
        }

        /// <summary>
        /// Offset and length are carried as a pair in both directions. No range check is made here,
        /// so the reader decides which values it accepts.
        /// </summary>
        public DataRange DataRange
        {
            get
            {
                var param = new STUHFL_T_DataRange();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get data range [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var dataRange = new DataRange(param.Offset, param.Length);
                uniLogger.I(TAG, string.Format("Get Data Range [{0}]", dataRange));
                return dataRange;
            }

            set
            {
                var param = new STUHFL_T_DataRange {Offset = value.Offset, Length = value.Length};
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set data range [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Data Range({0})", value));
            }
        }

        /// <summary>
        /// The data terminator is cast between DataTerminator and STUHFL_D_DATA_TERMINATOR by
        /// number.
        /// </summary>
        public DataTerminator DataTerminator
        {
            get
            {
                var param = new STUHFL_T_DataTerminator();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get data terminator [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var dataTerminator = param.DataTerminator;
                uniLogger.I(TAG, string.Format("Get Data Terminator [{0}]", dataTerminator));
                return (DataTerminator)dataTerminator;
            }

            set
            {
                var param = new STUHFL_T_DataTerminator();
                param.DataTerminator = (STUHFL_D_DATA_TERMINATOR)value;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set data terminator [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Data Terminator({0})", value));
            }
        }

        /// <summary>
        /// Write-only. Parameter and Data are copied from the argument into a new object and
        /// committed, with nothing stored locally.
        /// </summary>
        public DisplayOutput DisplayOutput
        {
            set
            {
                var param = new STUHFL_T_DisplayOutput();
                param.Parameter = value.Parameter;
                param.Data = value.Data;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set display output [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Display Output({0})", value));
            }
        }

        /// <summary>
        /// Minutes and seconds travel together as a ScreenOffTime; the setter passes both without
        /// range checks of its own.
        /// </summary>
        public ScreenOffTime ScreenOffTime
        {
            get
            {
                var param = new STUHFL_T_ScreenOffTime();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get screen off time [{0}]", ret));
                    throw new ReaderException(ret);
                }
                else
                {
                    var screenOffTime = new ScreenOffTime(param.Minutes, param.Seconds);
                    uniLogger.I(TAG, string.Format("Get Screen Off Time() [{0}]", screenOffTime));
                    return screenOffTime;
                }
            }

            set
            {
                var param = new STUHFL_T_ScreenOffTime();
                param.Minutes = value.Minutes;
                param.Seconds = value.Seconds;
                var ret = ResultCodeConvert.ValueOf(param.Commit());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to set screen off time [{0}, {1}]", value, ret));
                    throw new ReaderException(ret);
                }

                uniLogger.I(TAG, string.Format("Set Screen Off Time({0})", value));
            }
        }

        /// <summary>
        /// Read-only. The serial number is returned as the fetched string.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                var param = new STUHFL_T_SerialNumber();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get serial number [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var sn = param.SerialNumber;
                uniLogger.I(TAG, "Get Serial Number - [" + sn + "]");
                return sn;
            }
        }

        /// <summary>
        /// Read-only. The address bytes are turned into a string by BitConvert.ToRawString before
        /// logging and returning.
        /// </summary>
        public string BluetoothMAC
        {
            get
            {
                var param = new STUHFL_T_BluetoothMACAddress();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get bluetooth MAC [{0}]", ret));
                    throw new ReaderException(ret);
                }

                var bluetoothMac = BitConvert.ToRawString(param.Address);
                uniLogger.I(TAG, "BluetoothMAC - [" + bluetoothMac + "]");
                return bluetoothMac;
            }
        }

        public int BatteryState
        {
            get
            {
                var param = new STUHFL_T_BatteryInfo();
                var ret = ResultCodeConvert.ValueOf(param.Fetch());
                if (ret != ResultCode.NoError)
                {
                    uniLogger.E(TAG, string.Format("Failed to get battery state [{0}]", ret));
                    throw new ReaderException(ret);
                }
                else
                {
                    // Only the low 8 bits of Battery are returned, so a value of 0x1234 would give
                    // 0x34, which is 52.
                    var batteryState = param.Battery & 0xff;
                    uniLogger.I(TAG, string.Format("Get BatteryState - [{0}]", batteryState));
                    return batteryState;
                }
            }
        }


        #endregion

        #region 6c tag methods

        /// <summary>
        /// The mask getters share one shape. AssertSelectMask throws OutOfRange for an index of 2
        /// or more, a missing key throws NotFoundParameter, and otherwise the field is read from
        /// memory without contacting the reader.
        /// </summary>
        public bool GetMask6cUsed(int index)
        {
            AssertSelectMask(index);
            bool result;
            if (_selectMaskList.ContainsKey(index))
                result = _selectMaskList[index].IsUsed;
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cUsed({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("Get Mask6cUsed({0}) - [{1}]", index, result));
            return result;
        }


        /// <summary>
        /// The mask setters change one field in memory and keep the others. A missing key gets a
        /// fresh default entry with only that field set. Nothing reaches the reader until
        /// SetSelectMask runs for the next inventory or tag access.
        /// </summary>
        public void SetMask6cUsed(int index, bool enabled)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
                _selectMaskList[index].IsUsed = enabled;
            else
            {
                var item = InitSelectMask6cParam();
                item.IsUsed = enabled;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cUsed({0}, {1})", index, enabled));
        }

        /// <summary>
        /// The stored target is later cast by number to STUHFL_D_GEN2_SELECT_TARGET in
        /// SetSelectMask.
        /// </summary>
        public Mask6cTarget GetMask6cTarget(int index)
        {
            AssertSelectMask(index);
            Mask6cTarget result;
            if (_selectMaskList.ContainsKey(index))
                result = _selectMaskList[index].Target;
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cTarget({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("GetMask6cTarget({0}) - [{1}]", index, result));
            return result;
        }

        /// <summary>
        /// A changed target applies only to Select commands sent after this call.
        /// </summary>
        public void SetMask6cTarget(int index, Mask6cTarget target)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
                _selectMaskList[index].Target = target;
            else
            {
                var item = InitSelectMask6cParam();
                item.Target = target;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cTarget({0}, {1})", index, target));
        }

        /// <summary>
        /// SetSelectMask later sends the action as a byte, so its numeric value is what the reader
        /// receives.
        /// </summary>
        public Mask6cAction GetMask6cAction(int index)
        {
            AssertSelectMask(index);
            Mask6cAction result;
            if (_selectMaskList.ContainsKey(index))
                result = _selectMaskList[index].Action;
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cAction({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("GetMask6cAction({0}) - [{1}]", index, result));
            return result;
        }

        public void SetMask6cAction(int index, Mask6cAction action)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
                _selectMaskList[index].Action = action;
            else
            {
                var item = InitSelectMask6cParam();
                item.Action = action;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cAction({0}, {1})", index, action));
        }


        /// <summary>
        /// The bank decides how SetSelectMask computes the bit pointer: offsets on the EPC bank are
        /// shifted by 32.
        /// </summary>
        public BankType GetMask6cBank(int index)
        {
            AssertSelectMask(index);
            BankType result;
            if (_selectMaskList.ContainsKey(index))
                result = _selectMaskList[index].Bank;
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cBank({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("GetMask6cBank({0}) - [{1}]", index, result));
            return result;
        }

        /// <summary>
        /// The bank also controls ChangeSelectEPC, which patches the pattern after an EPC write
        /// only when the first used mask is on the EPC bank.
        /// </summary>
        public void SetMask6cBank(int index, BankType bankType)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
                _selectMaskList[index].Bank = bankType;
            else
            {
                var item = InitSelectMask6cParam();
                item.Bank = bankType;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cBank({0}, {1})", index, bankType));
        }

        /// <summary>
        /// The offset is in bits. For the EPC bank it counts from the start of the EPC, because
        /// SetSelectMask adds 32 when it sends the command.
        /// </summary>
        public int GetMask6cOffset(int index)
        {
            AssertSelectMask(index);
            int result;
            if (_selectMaskList.ContainsKey(index))
                result = _selectMaskList[index].Offset;
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cOffset({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("GetMask6cOffset({0}) - [{1}]", index, result));
            return result;
        }

        /// <summary>
        /// The offset is stored unchecked. ChangeSelectEPC does not move it, only the pattern
        /// characters.
        /// </summary>
        public void SetMask6cOffset(int index, int value)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
                _selectMaskList[index].Offset = value;
            else
            {
                var item = InitSelectMask6cParam();
                item.Offset = value;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cOffset({0}, {1})", index, value));
        }

        /// <summary>
        /// Pattern and bit length are returned together as a new Mask6cPattern built from the
        /// stored values.
        /// </summary>
        public Mask6cPattern GetMask6cPattern(int index)
        {
            AssertSelectMask(index);

            Mask6cPattern result;
            if (_selectMaskList.ContainsKey(index))
                result = new Mask6cPattern(_selectMaskList[index].Pattern, _selectMaskList[index].Length);
            else
            {
                uniLogger.E(TAG, string.Format("GetMask6cPattern({0}) - Failed to Invalid Index [{1}]", index, ResultCode.NotFoundParameter));
                throw new ReaderException(ResultCode.NotFoundParameter);
            }

            uniLogger.I(TAG, string.Format("GetMask6cPattern({0}) - [{1}]", index, result));
            return result;
        }

        /// <summary>
        /// Pattern and bit length are set together. SetSelectMask sends the pattern through
        /// StringUtil.ToBytes and the length as maskBitLength, and ChangeSelectEPC may rewrite the
        /// pattern after an EPC write.
        /// </summary>
        public void SetMask6cPattern(int index, string pattern, int length)
        {
            AssertSelectMask(index);
            if (_selectMaskList.ContainsKey(index))
            {
                _selectMaskList[index].Pattern = pattern;
                _selectMaskList[index].Length = length;
            }
            else
            {
                var item = InitSelectMask6cParam();
                item.Pattern = pattern;
                item.Length = length;
                _selectMaskList.Add(index, item);
            }

            uniLogger.I(TAG, string.Format("SetMask6cPattern({0}, [{1}], {2})", index, pattern, length));
        }

        /// <summary>
        /// Reads length words from a tag bank after the select masks are sent. The outcome goes out
        /// as the return value, an ACCESS_RESULT event and an OPERATION event carrying the code, on
        /// every path including the early failures.
        /// </summary>
        public ResultCode ReadMemory(BankType bank, int offset, int length, string password)
        {
            ResultCode ret;

            try
            {
                // AssertPassword records the code in _reader.LastError before throwing, so the
                // catch block reads the result from there.
                AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, string.Format("ReadMemory() - {0}", ex));

                // set last error
                ret = _reader.LastError;

                // add AnsyTagEventData to queue
                var tempRet = new AccessResultEventArgs(null, null, ret, ActionState.ReadMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, tempRet);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, ret);

                return ret;
            }

            // The select masks are sent before the read so it targets the tags they match. If
            // sending fails, the read is not attempted.
            ret = SetSelectMask();
            if (ret != ResultCode.NoError)
            {
                var tempRet = new AccessResultEventArgs(null, null, ret, ActionState.ReadMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, tempRet);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, ret);
                return ret;
            }

            // A null or empty password falls back to LibUtil.DEFAULT_PASSWORD, so reads without a
            // password still run.
            var newPassword = LibUtil.DEFAULT_PASSWORD;
            if (!StringUtil.IsNullOrEmpty(password))
                newPassword = password;

            var action = new STUHFL_T_Gen2_Read();
            action.memoryBank = (byte) bank;
            action.pwd = StringUtil.ToBytes(newPassword);
            action.wordPtr = (uint) offset;
            // Length is in words and the reader counts bytes, so 32 words gives 64. The byte cast
            // wraps above 127 words; for example, 200 words gives 400, stored as 144.
            action.numBytesToRead = (byte) (2 * length);

            // Up to 64 bytes always runs. Above that, only an RP902 reader with new enough
            // firmware may read; every other reader gets OutOfRange and no command is sent.
            if (action.numBytesToRead > 64)
            {
                var version = _reader.Version;
                // [ST25RU3993] max size 64
                // [RP902] android   x- 1.0.14 can't, 1.0.15- v .. can
                // [RP902] ios       v- 1.0.10 can't, 1.0.11- v .. can
                if (version.Contains("RP902"))
                {
                    // For RP902 firmware, 1.0.14 becomes 10014 and is refused, 1.0.15 becomes
                    // 10015 and runs, 1.1.10 becomes 10110 and is refused, and 1.1.11 becomes
                    // 10111 and runs.
                    var version_int = GetRP902VersionCode(version);

                    // Gen2 word offsets: a length of N words asks for 2*N bytes, so 33 words or
                    // more gives over 64 bytes and reaches this branch. RP902 firmware below the
                    // listed versions is refused; a newer RP902 runs the read.
                    if (version_int < 10015 ||
                        version_int >= 10100 && version_int < 10111)
                    {
                        ret = ResultCode.OutOfRange;
                        uniLogger.I(TAG, string.Format("ReadMemory({0}, {1}, {2}) - Length Out of Range (1~32)\n", bank, offset, length) +
                                         "RP902 Android version must be grant than 1.0.15\n" +
                                         "RP902 iOS version must be grant than 1.1.11");
                    }
                    else
                        ret = ResultCodeConvert.ValueOf(action.Execute());
                }
                else
                    ret = ResultCode.OutOfRange;
            }
            else
                ret = ResultCodeConvert.ValueOf(action.Execute());

            // On success the event carries action.data; on failure it carries no data.
            AccessResultEventArgs result;
            if (ret != ResultCode.NoError)
            {
                uniLogger.E(TAG, string.Format("ReadMemory({0}, {1}, {2}) - Failed to send action [{3}]", bank, offset, length, ret));
                result = new AccessResultEventArgs(null, null, ret, ActionState.ReadMemory6c, bank, false);
            }
            else
            {
                // Only the first numBytesToRead bytes of action.data are dumped to the log.
                uniLogger.I(TAG, string.Format("ReadMemory({0}, {1}, {2}), data[{3}]", bank, offset, length, Dumper.Dump(action.data, action.numBytesToRead)));
                result = new AccessResultEventArgs(null, action.data, ret, ActionState.ReadMemory6c, bank, false);
            }

            Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, result);
            Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, ret);

            return ret;
        }

        /// <summary>
        /// Writes data to a tag bank one word at a time, after checking the password, emptiness and
        /// length, and stops at the first failed word. Words written before a failure stay written.
        /// Results go out like ReadMemory's: return value, ACCESS_RESULT event, then OPERATION
        /// event.
        /// </summary>
        public ResultCode WriteMemory(BankType bank, int offset, string data, string password)
        {
            ResultCode result;

            try
            {
                AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, string.Format("WriteMemory() - {0}", ex));
                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null, result, ActionState.WriteMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            // Empty data is refused with ParamError, which is also stored in _reader.LastError so
            // callers see it the same way as a password failure.
            if (StringUtil.IsNullOrEmpty(data))
            {
                uniLogger.E(TAG, "WriteMemory() - Data is empty");
                result = ResultCode.ParamError;
                _reader.LastError = result;

                var ret = new AccessResultEventArgs(null, null, result, ActionState.WriteMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            // Data must split into 4-character pieces, one per word. "12345678" is two words;
            // "123456" is refused.
            if (data.Length % 4 != 0)
            {
                uniLogger.E(TAG, "WriteMemory([" + data + "]) - Data length is not correct");
                result = ResultCode.ParamError;
                _reader.LastError = result;

                var ret = new AccessResultEventArgs(null, null, result, ActionState.WriteMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            // The masks are sent before the first word, and for the EPC bank again after each word
            // below.
            result = SetSelectMask();
            if (result != ResultCode.NoError)
            {
                var ret = new AccessResultEventArgs(null, null, result, ActionState.WriteMemory6c, bank, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);
                return result;
            }

            // A null or empty password falls back to the default, as in ReadMemory.
            var newPassword = LibUtil.DEFAULT_PASSWORD;
            if (!StringUtil.IsNullOrEmpty(password))
                newPassword = password;

            // The length check guarantees that each Substring gets exactly 4 characters and that
            // at least one piece exists. err below is therefore always replaced by a real Execute
            // result.
            var size = 4;
            var writeList = new List<string>();
            for (var i = 0; i < data.Length;)
            {
                writeList.Add(data.Substring(i, size));
                i += size;
            }

            var err = (STUHFL_ERR) (-7);
            STUHFL_T_Gen2_Write action = null;
            var index = 0;
            // True when the default password is in use. In that case, writes to the reserved bank
            // leave newPassword as it is.
            var isPasswordChange = newPassword.Equals(LibUtil.DEFAULT_PASSWORD);

            foreach (var piece in writeList)
            {
                var write = new STUHFL_T_Gen2_Write();
                write.memoryBank = (byte) bank;
                // The word address advances by one per piece, so offset 2 with two pieces writes
                // words 2 and 3.
                write.wordPtr = (uint) (offset + index);
                write.pwd = StringUtil.ToBytes(newPassword);
                write.data = StringUtil.ToBytes(piece);

                action = write;
                err = action.Execute();
                if (err != STUHFL_ERR.NO_ERROR)
                    break;

                // why we need change select data ?
                // when we change epc or password then the param will auto commit after write to tag is success
                // if we are write epc and epc is not empty, we will change mask parameter to fit the new epc
                if (bank == BankType.EPC)
                {
                    // EPC data starts at word 2 of the EPC bank, after CRC and PC, and the pattern
                    // holds four characters per word. Word 2 therefore maps to pattern position 0
                    // and word 3 to position 4, matching SetSelectMask's 32-bit shift. If the
                    // select resend fails, the method returns from inside the loop and raises its
                    // own events instead of those at the end.
                    ChangeSelectEPC(((offset + index) - 2) * 4, piece);
                    result = SetSelectMask();
                    if (result != ResultCode.NoError)
                    {
                        var tempRet = new AccessResultEventArgs(null, null, result, ActionState.WriteMemory6c, bank, false);
                        Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, tempRet);
                        Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);
                        return result;
                    }
                }
                else if ((byte) bank == (byte) BankType.Reserved && !isPasswordChange)
                {
                    // The access password occupies reserved words 2 and 3. After each such word is
                    // written, the matching half of newPassword is replaced, so later writes
                    // authenticate with it. With password 11112222 and data AAAABBBB at offset 2,
                    // word 3 is written using AAAA2222, and the password ends as AAAABBBB.
                    if (offset + index == 2)
                        newPassword = piece + newPassword.Substring(size);
                    else if (offset + index == 3)
                        newPassword = newPassword.Substring(0, size) + piece;
                }

                // movo next
                index++;
            }

            if (err != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG,
                    string.Format("WriteMemory({0}, {1} [{2}]) - Failed to send action [{3}]", bank, offset, data, err));

                // according to RP902 APP, we must use follow up code first then we call reader error code
                // but [ST25RU3993] API Document not found this code,
                // It's not a function that can be handled directly. so we handll beginning case
                if (action != null && (action.tagReply == 3 || action.tagReply == 4))
                    result = (ResultCode) action.tagReply;
                else
                    result = ResultCodeConvert.ValueOf(err);
            }
            else
            {
                uniLogger.I(TAG, string.Format("WriteMemory({0}, {1}, [{2}])", bank, offset, data));
                // On success err is NO_ERROR, so the converted result is NoError.
                result = ResultCodeConvert.ValueOf(err);
            }

            // The event carries the full input data converted by StringUtil.ToBytes, alongside the
            // result code.
            var retTemp = new AccessResultEventArgs(null, StringUtil.ToBytes(data), result, ActionState.WriteMemory6c, bank, false);
            Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, retTemp);
            Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

            return result;
        }

        /// <summary>
        /// Kills the selected tag with the given password. A password that fails AssertPassword, is
        /// empty, or equals the default is refused before any select is sent, with each refusal
        /// raising the same two events as other failures.
        /// </summary>
        public ResultCode KillTag(string password)
        {
            ResultCode result;

            try
            {
                AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, string.Format("KillTag() - {0}", ex));
                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Kill, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            if (StringUtil.IsNullOrEmpty(password) || password.Equals(LibUtil.DEFAULT_PASSWORD))
            {
                // ZeroKillPassword is stored in _reader.LastError and returned, so the caller's
                // view of the last error matches the return value.
                _reader.LastError = ResultCode.ZeroKillPassword;
                uniLogger.E(TAG, "KillTag([" + password + "]) - Failed to assert password");

                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Kill, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            result = SetSelectMask();
            if (result != ResultCode.NoError)
            {
                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Kill, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);
                return result;
            }

            var action = new STUHFL_T_Gen2_Kill();
            // The password is used as given, with no default fallback, because empty and default
            // values were refused above.
            action.pwd = StringUtil.ToBytes(password);
            action.recommission = 0;
            action.tagReply = 0;

            var err = action.Execute();
            if (err != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("KillTag([{0}]) - Failed to kill tag", err));

                // according to RP902 APP, we must use follow up code first then we call reader error code
                // but [ST25RU3993] API Document not found this code,
                // It's not a function that can be handled directly. so we handll beginning case
                if (action.tagReply == 3 ||
                    action.tagReply == 4)
                    result = (ResultCode) action.tagReply;
                else
                    result = ResultCodeConvert.ValueOf(err);
            }
            else
            {
                uniLogger.I(TAG, "KillTag()");
                result = ResultCodeConvert.ValueOf(err);
            }

            var retTemp = new AccessResultEventArgs(null, null,
                result, ActionState.Kill, BankType.EPC, false);
            Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, retTemp);
            Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

            return result;
        }

        /// <summary>
        /// Applies the lock mask from param.ToMask to the selected tag. Unlike ReadMemory and
        /// WriteMemory, an empty or default password is refused with InvalidPassword instead of
        /// falling back to the default.
        /// </summary>
        public ResultCode Lock(Lock6cParam param, string password)
        {
            ResultCode result;

            try
            {
                AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, string.Format("Lock() - {0}", ex));
                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Lock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            if (StringUtil.IsNullOrEmpty(password) || password.Equals(LibUtil.DEFAULT_PASSWORD))
            {
                _reader.LastError = ResultCode.InvalidPassword;
                uniLogger.E(TAG, "Lock([" + password + "]) - Failed to assert password");

                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Lock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, _reader.LastError);

                return result;
            }

            result = SetSelectMask();
            if (result != ResultCode.NoError)
            {
                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.Lock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);
                return result;
            }

            // Only the password, a zero tagReply and the mask are set. param decides which banks
            // and permissions the lock changes.
            var action = new STUHFL_T_Gen2_Lock
            {
                pwd = StringUtil.ToBytes(password),
                tagReply = 0,
                mask = param.ToMask()
            };

            var err = action.Execute();
            if (err != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("Lock([{0}]) - Failed to lock tag", err));

                // according to RP902 APP, we must use follow up code first then we call reader error code
                // but [ST25RU3993] API Document not found this code,
                // It's not a function that can be handled directly. so we handll beginning case
                if (action.tagReply == 3 ||
                    action.tagReply == 4)
                    result = (ResultCode) action.tagReply;
                else
                    result = ResultCodeConvert.ValueOf(err);
            }
            else
            {
                uniLogger.I(TAG, "Lock()");
                result = ResultCodeConvert.ValueOf(err);
            }

            var retTemp = new AccessResultEventArgs(null, null,
                result, ActionState.Lock, BankType.EPC, false);
            Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, retTemp);
            Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

            return result;
        }

        /// <summary>
        /// Same flow as Lock. The mask from PermaLock6cParam.ToMask goes through the same
        /// STUHFL_T_Gen2_Lock command, so the difference from Lock lies only in that mask.
        /// </summary>
        public ResultCode PermaLock(PermaLock6cParam param, string password)
        {
            ResultCode result;

            try
            {
                AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                uniLogger.E(TAG, string.Format("PermaLock() - {0}", ex));
                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.PermaLock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

                return result;
            }

            if (StringUtil.IsNullOrEmpty(password) || password.Equals(LibUtil.DEFAULT_PASSWORD))
            {
                // Empty or default passwords are refused here with InvalidPassword, exactly as in
                // Lock.
                _reader.LastError = ResultCode.InvalidPassword;
                uniLogger.E(TAG, "PermaLock([" + password + "]) - Failed to assert password");

                result = _reader.LastError;

                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.PermaLock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, _reader.LastError);

                return result;
            }

            result = SetSelectMask();
            if (result != ResultCode.NoError)
            {
                var ret = new AccessResultEventArgs(null, null,
                    result, ActionState.PermaLock, BankType.EPC, false);
                Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, ret);
                Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);
                return result;
            }

            var action = new STUHFL_T_Gen2_Lock
            {
                pwd = StringUtil.ToBytes(password),
                tagReply = 0,
                mask = param.ToMask()
            };

            var err = action.Execute();
            if (err != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("PermaLock([{0}]) - Failed to perma lock tag", err));

                // according to RP902 APP, we must use follow up code first then we call reader error code
                // but [ST25RU3993] API Document not found this code,
                // It's not a function that can be handled directly. so we handll beginning case
                if (action.tagReply == 3 ||
                    action.tagReply == 4)
                    result = (ResultCode) action.tagReply;
                else
                    result = ResultCodeConvert.ValueOf(err);
            }
            else
            {
                uniLogger.I(TAG, "PermaLock()");
                result = ResultCodeConvert.ValueOf(err);
            }

            var retTemp = new AccessResultEventArgs(null, null,
                result, ActionState.Lock, BankType.EPC, false);
            Protocol.TriggerEvent(EventType.ACCESS_RESULT, (sbyte) SubCommandType.AccessResult, retTemp);
            Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed, result);

            return result;
        }

        #endregion

        #region Android & IOS compare version

        // version to int
        public static int GetRP902VersionCode(string version)
        {
            // Android: APP 1.0.13
            // IOS: APP 1.1.10
            version = regexRP902.Replace(version, "");

            // Each of the three parts gets its own slot: 1.0.15 becomes 10015 and 1.1.11 becomes
            // 10111. int.Parse accepts the leading space left by the regex, but fewer than three
            // parts or a non-numeric part throws.
            var sp = version.Split('.');
            return int.Parse(sp[0]) * 10000 +
                   int.Parse(sp[1]) *   100 +
                   int.Parse(sp[2]) *     1;
        }

        #endregion

        #region Save & Restore Set reader config

        /// <summary>
        /// Snapshot of the RFID settings, taken from three fetched reader blocks plus the two
        /// local-only values, continuous mode and idle time. Any fetch failure throws, so no
        /// partial config is returned. Power is the level plus 30, as in the Power property.
        /// </summary>
        public RFIDConfig GetConfig()
        {
            var invGen2config = GetInventoryCfg();
            var protCfg = GetProtocolCfg();

            // TxRx and frequency-hop blocks are fetched directly here, while the inventory and
            // protocol blocks come from the helpers, which throw on their own.
            var txRxCfg = new STUHFL_T_ST25RU3993_TxRxCfg(-2, 3,
                (STUHFL_D_USED_ANTENNA) 0,
                1, 3);

            var ret = txRxCfg.Fetch();
            if (ret != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("Failed to get config [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            var freqHop = new STUHFL_T_ST25RU3993_FreqHop(400, 400,
                (STUHFL_D_FREQUENCY_HOP_MODE) 0);
            ret = freqHop.Fetch();
            if (ret != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("Failed to get config [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            // Every enum is cast by number from the library types, as in the individual
            // properties.
            var param = new RFIDConfig
            {
                ContinuousMode = _continuousMode,
                Target = (Target)invGen2config.queryParams.target,
                Session = (Session)invGen2config.queryParams.session,
                Encoding = (Encoding)protCfg.coding,
                TARIType = (TARIType)protCfg.tari,
                BLFType = (BLFType)protCfg.blf,
                Algorithm = invGen2config.antiCollision.adaptiveQ ? AlgorithmType.DynamicQ : AlgorithmType.FixedQ,
                FastMode = invGen2config.inventoryOption.fast,
                ToggleTarget = invGen2config.queryParams.toggleTarget,
                Power = txRxCfg.txOutputLevel + 30,
                InventoryTime = freqHop.maxSendingTime,
                IdleTime = _inventoryIdleTime,
                StartQ = invGen2config.antiCollision.startQ,
                MaxQ = invGen2config.antiCollision.maxQ,
                MinQ = invGen2config.antiCollision.minQ
            };

            uniLogger.I(TAG, "Get Config [" + param.ToString(DeviceType.Reader) + "]");
            return param;
        }

        /// <summary>
        /// Applies a whole RFIDConfig. All checks run before the reader is touched. Because MaxQ is
        /// at most 15, MinQ is at least 0 and StartQ lies between them, the checks together force
        /// MinQ &lt;= StartQ &lt;= MaxQ within 0..15. Each of the four reader blocks is committed
        /// only if one of its fields differs from what was fetched.
        /// </summary>
        public void SetConfig(RFIDConfig rfidConfig)
        {
            if (rfidConfig.Power < POWER_MIN_OUTPUT || rfidConfig.Power > POWER_MAX_OUTPUT)
                throw new ReaderException(ResultCode.OutOfRange);

            if (rfidConfig.InventoryTime < INVENTORY_TIME_MIN_VALUE || rfidConfig.InventoryTime > INVENTORY_TIME_MAX_VALUE)
                throw new ReaderException(ResultCode.OutOfRange);

            if (rfidConfig.IdleTime < IDLE_TIME_MIN_VALUE || rfidConfig.IdleTime > IDLE_TIME_MAX_VALUE)
                throw new ReaderException(ResultCode.OutOfRange);

            if (rfidConfig.StartQ > 15 || rfidConfig.StartQ < 0)
                throw new ReaderException(ResultCode.OutOfRange);

            // A StartQ outside MinQ..MaxQ is rejected. Unlike the StartQ property, nothing is
            // widened here.
            if (rfidConfig.StartQ > rfidConfig.MaxQ || rfidConfig.StartQ < rfidConfig.MinQ)
                throw new ReaderException(ResultCode.OutOfRange);

            if (rfidConfig.MaxQ > 15)
                throw new ReaderException(ResultCode.OutOfRange);

            if (rfidConfig.MinQ < 0)
                throw new ReaderException(ResultCode.OutOfRange);


            // All four blocks are fetched before anything is written, so a fetch failure leaves
            // both the reader and the local fields unchanged.
            var invGen2Cfg = GetInventoryCfg();
            var protCfg = GetProtocolCfg();
            var txRxCfg = new STUHFL_T_ST25RU3993_TxRxCfg(
                -2, 3, (STUHFL_D_USED_ANTENNA) 0, 1, 3);
            var ret = txRxCfg.Fetch();
            if (ret != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            var freqHop = new STUHFL_T_ST25RU3993_FreqHop(
                400, 400, (STUHFL_D_FREQUENCY_HOP_MODE) 0);
            ret = freqHop.Fetch();
            if (ret != STUHFL_ERR.NO_ERROR)
            {
                uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                throw new ReaderException(ResultCodeConvert.ValueOf(ret));
            }

            // The local values are assigned before any commit, so they keep the new values even if
            // a later commit throws.
            _continuousMode = rfidConfig.ContinuousMode;
            _inventoryIdleTime = rfidConfig.IdleTime;

            // check and commit settings only when modifications are occurred.
            var invIsDirty = (Target)invGen2Cfg.queryParams.target != rfidConfig.Target ||
                             (Session)invGen2Cfg.queryParams.session != rfidConfig.Session ||
                             invGen2Cfg.antiCollision.adaptiveQ != (rfidConfig.Algorithm == AlgorithmType.DynamicQ) ||
                             invGen2Cfg.inventoryOption.fast != rfidConfig.FastMode ||
                             invGen2Cfg.queryParams.toggleTarget != rfidConfig.ToggleTarget ||
                             invGen2Cfg.antiCollision.startQ != (rfidConfig.StartQ & 0xFF) ||
                             invGen2Cfg.antiCollision.maxQ != (rfidConfig.MaxQ & 0xFF) ||
                             invGen2Cfg.antiCollision.minQ != (rfidConfig.MinQ & 0xFF);

            invGen2Cfg.queryParams.target = (STUHFL_D_GEN2_TARGET)rfidConfig.Target;
            invGen2Cfg.queryParams.session = (STUHFL_D_GEN2_SESSION)rfidConfig.Session;
            invGen2Cfg.antiCollision.adaptiveQ = rfidConfig.Algorithm == AlgorithmType.DynamicQ;
            invGen2Cfg.inventoryOption.fast = rfidConfig.FastMode;
            invGen2Cfg.queryParams.toggleTarget = rfidConfig.ToggleTarget;
            // After the range checks these masks never change a value; they only keep the
            // comparison above and the byte cast consistent.
            invGen2Cfg.antiCollision.startQ = (byte) (rfidConfig.StartQ & 0xFF);
            invGen2Cfg.antiCollision.maxQ = (byte) (rfidConfig.MaxQ & 0xFF);
            invGen2Cfg.antiCollision.minQ = (byte) (rfidConfig.MinQ & 0xFF);

            var protocolIsDirty = (Encoding)protCfg.coding != rfidConfig.Encoding ||
                                  (TARIType)protCfg.tari != rfidConfig.TARIType ||
                                  (BLFType)protCfg.blf != rfidConfig.BLFType;

            protCfg.coding = (STUHFL_D_GEN2_CODING)rfidConfig.Encoding;
            protCfg.tari = (STUHFL_D_GEN2_TARI)rfidConfig.TARIType;
            protCfg.blf = (STUHFL_D_GEN2_BLF)rfidConfig.BLFType;

            // Compares in the reader's level units. A Power of 27 against a stored -3 is not
            // dirty.
            var powerIsDirty = txRxCfg.txOutputLevel != (sbyte) (rfidConfig.Power - 30);
            txRxCfg.txOutputLevel = (sbyte) (rfidConfig.Power - 30);

            // maxSendingTime is compared as a number, so an InventoryTime equal to the stored
            // value skips the commit.
            var inventoryTimeIsDirty = freqHop.maxSendingTime != rfidConfig.InventoryTime;
            freqHop.maxSendingTime = (ushort) rfidConfig.InventoryTime;

            // Commits run in a fixed order: inventory, protocol, power, inventory time. If one
            // throws, the blocks committed before it stay changed.
            if (invIsDirty)
            {
                ret = invGen2Cfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }
            }
            else
                uniLogger.D(TAG, "Skip set invGen2Cfg, the setting does not change");

            if (protocolIsDirty)
            {
                ret = protCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }
            }
            else
                uniLogger.D(TAG, "Skip set protocolCfg, the setting does not change");

            if (powerIsDirty)
            {
                ret = txRxCfg.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }
            }
            else
                uniLogger.D(TAG, "Skip set power, the setting does not change");

            if (inventoryTimeIsDirty)
            {
                ret = freqHop.Commit();
                if (ret != STUHFL_ERR.NO_ERROR)
                {
                    uniLogger.E(TAG, string.Format("Failed to set config [{0}]", ResultCodeConvert.ValueOf(ret)));
                    throw new ReaderException(ResultCodeConvert.ValueOf(ret));
                }
            }
            else
                uniLogger.I(TAG, "Skip set inventory time, the setting does not change");

            uniLogger.I(TAG, "Set Config [" + rfidConfig.ToString(DeviceType.Reader) + "]");
        }

        /// <summary>
        /// Sends the stop on a new thread and returns NoError at once. The library's result arrives
        /// later as an OPERATION event, converted with ResultCodeConvert.
        /// </summary>
        public ResultCode StopAction()
        {
            // invoke an asynchronous thread to send action stop api.
            var runner = new Thread(
                () =>
                {
                    // A new inventory object is built here only to call Stop; it is a different
                    // object from the one Inventory started.
                    var inventory = new STUHFL_T_Gen2_Inventory(0);
                    var ret = inventory.Stop();

                    Protocol.TriggerEvent(EventType.OPERATION, OperationState.Failed,
                        ResultCodeConvert.ValueOf(ret));
                }
            );
            runner.Start();
            return ResultCode.NoError;
        }

        /// <summary>
        /// Throws ReaderException on failure. Nothing in this instance is reset, so continuous
        /// mode, idle time and the select masks keep their values.
        /// </summary>
        public void FactoryReset()
        {
            var param = new STUHFL_T_FactoryReset();
            var ret = ResultCodeConvert.ValueOf(param.Execute());
            if (ret != ResultCode.NoError)
            {
                uniLogger.E(TAG, string.Format("FactoryReset() - Failed to ret [{0}]", ret));
                throw new ReaderException(ret);
            }

            uniLogger.I(TAG, "FactoryReset()");
        }

        #endregion


        /// <summary>
        /// subCmd is narrowed to a byte before the enum cast, matching the sbyte sub-commands this
        /// class passes to Protocol.TriggerEvent. ReadTag and AccessResult data are cast to their
        /// event-args types, and any other sub-command is ignored.
        /// </summary>
        public override void PumpEvent(int subCmd, object data)
        {
            var subCommand = (SubCommandType) (byte) subCmd;
            uniLogger.T(TAG, string.Format("PumpEvent([{0}], [{1}])", subCommand, data));

            switch (subCommand)
            {
                case SubCommandType.ReadTag:
                {
                    TriggerTagReadEvent((TagReadEventArgs) data);
                    break;
                }
                case SubCommandType.AccessResult:
                {
                    TriggerAccessResultEvent((AccessResultEventArgs) data);
                    break;
                }
            }
        }

        #region Local functions

        /// <summary>
        /// Builds the Gen2 inventory configuration object and fills it with Fetch. On failure it
        /// throws ReaderException, so callers never get an object that was not fetched. Every
        /// inventory-related setter, GetConfig and SetConfig start from this object.
        /// </summary>
        public STUHFL_T_ST25RU3993_Gen2_InventoryCfg GetInventoryCfg()
        {
            // set params (query params)
            // set session and target
            var invGen2Cfg = new STUHFL_T_ST25RU3993_Gen2_InventoryCfg(
                true,
                false,
                false,
                4,
                true,
                0,
                15,
                0,
                7,
                20,
                (STUHFL_D_TUNING_ALGO) 1,
                false,
                0,
                STUHFL_D_GEN2_SESSION.SESSION_S0,
                STUHFL_D_GEN2_TARGET.A,
                false,
                false,
                5,
                false);

            var ret = invGen2Cfg.Fetch();
            if (ret == STUHFL_ERR.NO_ERROR) return invGen2Cfg;
            uniLogger.E(TAG, string.Format("Failed to get Gen2 Inventory Config [{0}]", ResultCodeConvert.ValueOf(ret)));
            throw new ReaderException(ResultCodeConvert.ValueOf(ret));
        }

        /// <summary>
        /// Builds the Gen2 protocol configuration object and fills it with Fetch, throwing
        /// ReaderException on failure. Encoding, TARI and BLF read and commit through it, so the
        /// TRext setting is committed back as fetched.
        /// </summary>
        public STUHFL_T_ST25RU3993_Gen2_ProtocolCfg GetProtocolCfg()
        {
            // set params (query params)
            // set tari, blf and coding

            var protCfg = new STUHFL_T_ST25RU3993_Gen2_ProtocolCfg(
                STUHFL_D_GEN2_TARI.TARI_25US,
                STUHFL_D_GEN2_BLF.BLF_320KHZ,
                (STUHFL_D_GEN2_CODING) 3,
                STUHFL_D_TREXT.ENABLED);

            var ret = protCfg.Fetch();
            if (ret == STUHFL_ERR.NO_ERROR) return protCfg;
            uniLogger.E(TAG, string.Format("Failed to get Gen2 Protocol Config [{0}]", ResultCodeConvert.ValueOf(ret)));
            throw new ReaderException(ResultCodeConvert.ValueOf(ret));
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Default for new mask slots. With IsUsed false, SetSelectMask skips the slot, so it has
        /// no effect until enabled.
        /// </summary>
        private SelectMask6cParam InitSelectMask6cParam()
        {
            return new SelectMask6cParam(false, Mask6cTarget.SL, Mask6cAction.AB, BankType.EPC, 0, "", 0);
        }

        /// <summary>
        /// Keeps the first used select mask in step with EPC data just written, so later words
        /// still match the tag. Only an EPC-bank mask is patched. Characters from offset onward,
        /// for data.Length positions, are replaced and the pattern keeps its length: AAAABBBB with
        /// offset 4 and 1234 becomes AAAA1234, and data past the pattern's end is dropped.
        /// </summary>
        private void ChangeSelectEPC(int offset, string data)
        {
            if (_selectMaskList.Count > 0)
            {
                // With no used mask, index stays -1, which is never a key, so nothing changes.
                var index = -1;
                foreach (var item in _selectMaskList)
                    if (item.Value.IsUsed)
                    {
                        // get first selectMask
                        index = item.Key;
                        break;
                    }

                if (_selectMaskList.ContainsKey(index))
                {
                    var temp = _selectMaskList[index];
                    if (temp.Bank == BankType.EPC)
                    {
                        var tempPattern = temp.Pattern;
                        var tempResult = new StringBuilder();
                        for (var i = 0; i < tempPattern.Length; i++)
                            if (i >= offset && i < offset + data.Length)
                                tempResult.Append(data.Substring(i - offset, 1));
                            else
                                tempResult.Append(tempPattern.Substring(i, 1));

                        temp.Pattern = tempResult.ToString();
                    }

                    _selectMaskList.Remove(index);
                    _selectMaskList.Add(index, temp);
                }
            }
        }

        /// <summary>
        /// Sends every used mask to the reader as a Gen2 Select, in dictionary order. The first is
        /// sent with mode 2 and each later one with mode 1. If no mask is used, ClearSelectMask
        /// runs instead. The first failing Execute returns its converted code, and selects already
        /// sent stay in effect.
        /// </summary>
        protected ResultCode SetSelectMask()
        {
            if (_selectMaskList.Count > 0)
            {
                var isUsed = false;
                foreach (var item in _selectMaskList)
                {
                    var select = item.Value;
                    if (select.IsUsed)
                    {
                        // A new Select object is built per mask; every field is then set from the
                        // stored mask.
                        var action = new STUHFL_T_Gen2_Select(
                            (STUHFL_D_GEN2_SELECT_MODE) 0,
                            (STUHFL_D_GEN2_SELECT_TARGET) 0,
                            0,
                            STUHFL_D_GEN2_MEMORY_BANK.EPC, 0);

                        action.mode = isUsed
                            ? (STUHFL_D_GEN2_SELECT_MODE) 1
                            : (STUHFL_D_GEN2_SELECT_MODE) 2;
                        action.target = (STUHFL_D_GEN2_SELECT_TARGET)select.Target;
                        action.action = (byte) select.Action;
                        action.memoryBank = (STUHFL_D_GEN2_MEMORY_BANK)select.Bank;
                        action.mask = StringUtil.ToBytes(select.Pattern);
                        action.maskBitLength = (byte) select.Length;
                        action.truncation = 0;
                        // Gen2 EPC bank memory begins with 32 bits of CRC and PC, so an EPC mask
                        // offset counts from the EPC itself, and offset 0 is sent as bit 32.
                        if (select.Bank == BankType.EPC)
                            action.maskBitPointer = (uint) (select.Offset + 32);
                        else
                            action.maskBitPointer = (uint) select.Offset;

                        var ret = action.Execute();
                        if (ret != STUHFL_ERR.NO_ERROR)
                            return ResultCodeConvert.ValueOf(ret);

                        isUsed = true;
                    }
                }

                // all mask is unused
                if (!isUsed)
                    return ClearSelectMask();
            }
            else
                // select mask empty
                return ClearSelectMask();

            return ResultCode.NoError;
        }

        /// <summary>
        /// Sent in place of any mask when none is used: a Select with mode 0 and otherwise default
        /// fields. The converted Execute result is returned.
        /// </summary>
        private ResultCode ClearSelectMask()
        {
            var action = new STUHFL_T_Gen2_Select((STUHFL_D_GEN2_SELECT_MODE) 0,
                (STUHFL_D_GEN2_SELECT_TARGET) 0, 0, STUHFL_D_GEN2_MEMORY_BANK.EPC, 0);
            action.mode = (STUHFL_D_GEN2_SELECT_MODE) 0;

            return ResultCodeConvert.ValueOf(action.Execute());
        }

        /// <summary>
        /// Indexes of SELECT_MASK_MAX_SIZE or more set _reader.LastError to OutOfRange and throw.
        /// </summary>
        private void AssertSelectMask(int index)
        {
            if (index >= SELECT_MASK_MAX_SIZE)
            {
                _reader.LastError = ResultCode.OutOfRange;
                uniLogger.E(TAG, "AssertSelectMask() - Failed to out of range");
                throw new ReaderException(_reader.LastError);
            }
        }

        /// <summary>
        /// Wraps LibUtil.AssertPassword so the failing code is stored in _reader.LastError before a
        /// new ReaderException with the same code is thrown. Callers read it back from there in
        /// their catch blocks.
        /// </summary>
        private void AssertPassword(string password)
        {
            try
            {
                LibUtil.AssertPassword(password);
            }
            catch (ReaderException ex)
            {
                _reader.LastError = ex.ResultCode;
                throw new ReaderException(_reader.LastError);
            }
        }

        #region StrongTag

        /// <summary>
        /// Derives the gain that InterpretRSSI subtracts from two reader registers, read through
        /// one register object by changing addr. A failed fetch, or 3 in the low two bits of the
        /// first register, gives 0. Example: first register 0xE1 gives a top field of 3 and a sign
        /// of +1 from bit 0x20, so txOut is 9; low bits of 1 bring it to 1; second register 0x04
        /// gives 64, so the result is 65.
        /// </summary>
        private double GetG_RSSI()
        {
            var result = 0.0;

            var st = new STUHFL_T_ST25RU3993_Register(1);
            st.addr = 10;
            if (st.Fetch() != STUHFL_ERR.NO_ERROR)
                return result;

            var txSignal = st.data;
            st.addr = 9;
            if (st.Fetch() != STUHFL_ERR.NO_ERROR)
                return result;

            var agcGainStatus = st.data;
            // Shift binds tighter than &, so this takes bits 6 and 7 as 0..3. Times 3 with the
            // sign from bit 0x20, that gives -9..9 before the low-bit adjustment.
            var txOutHi = txSignal >> 6 & 0x03;
            var txDirection = (txSignal & 0x20) == 0 ? -1 : 1;
            var txOut = txOutHi * 3 * txDirection;
            var agcGainExt = txSignal & 0x03;
            switch (agcGainExt)
            {
                case 0:
                    break;
                case 1:
                    txOut -= 8;
                    break;
                case 2:
                    txOut += 10;
                    break;
                default:
                    return 0.0;
            }

            var agcGainInt = agcGainStatus & 0xFF;
            // Each listed gain code maps to a value from 60 to 64; any other code falls back to
            // 60, the same as 255.
            switch (agcGainInt)
            {
                case 255:
                    result = 60;
                    break;
                case 63:
                case 144:
                case 191:
                    result = 61;
                    break;
                case 52:
                case 55:
                    result = 63;
                    break;
                case 36:
                case 39:
                    result = 62;
                    break;
                case 4:
                case 7:
                    result = 64;
                    break;
                default:
                    result = 60;
                    break;
            }

            result += txOut * 1.0;
            return result;
        }

        public static double InterpretRSSI(short rssiLogI, short rssiLogQ)
        {
            var result = (rssiLogI + rssiLogQ) / 2.0;
            return 2.1 * result - _inventoryGValue;
        }

        #endregion

        #endregion
    }
}
