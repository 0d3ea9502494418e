// Stand-in for the RM300P module's vendor library (rfid_cs) and the module behind it:
// the setting commands. Commit stores the value in the module's memory, Fetch reads it back.

using System;
using evroBex;

namespace rfid_cs
{
    /// <summary>
    /// A setting of the module. Unless Initial says otherwise, the value a fetching command is
    /// constructed with is the module's factory default, returned until something is committed.
    /// Settings that exist once per antenna, pin or event are kept apart by Key.
    /// </summary>
    public abstract class rfid_Setting<T>
    {
        internal T Value;

        protected rfid_Setting(T value)
        {
            Value = value;
        }

        protected virtual string Key => GetType().Name;

        /// <summary>
        /// What Fetch returns while nothing is committed.
        /// </summary>
        protected virtual T Initial => Value;

        public RESPONSE_ERRCODE Fetch(IntPtr handle)
        {
            SimulatedModule module = SimulatedModule.Find(handle);
            if (module == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            Value = module.Get(Key, Initial);
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }

        public RESPONSE_ERRCODE Commit(IntPtr handle)
        {
            SimulatedModule module = SimulatedModule.Find(handle);
            if (module == null)
                return RESPONSE_ERRCODE.RESPONSE_FAIL;
            module.Set(Key, Value);
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }
    }

    public class rfid_QueryGroup : rfid_Setting<NativeStructs.QueryGroupParms>
    {
        public rfid_QueryGroup() : this(new NativeStructs.QueryGroupParms { selected = QueryGroupSelected.All, session = Session.S0, target = Target.A }) { }
        public rfid_QueryGroup(NativeStructs.QueryGroupParms group) : base(group) { }
        public NativeStructs.QueryGroupParms Group => Value;
    }

    public class rfid_Algorithm : rfid_Setting<NativeStructs.AlgorithmParms>
    {
        public rfid_Algorithm() : this(new NativeStructs.AlgorithmParms { algorithm = AlgorithmType.DynamicQ, initQ = 4, minQ = 0, maxQ = 15, dualTarget = AlgorithmDualTarget.Off }) { }
        public rfid_Algorithm(NativeStructs.AlgorithmParms parms) : base(parms) { }
        public NativeStructs.AlgorithmParms Parms => Value;
    }

    /// <summary>
    /// One per antenna; antenna 1 is on by default, the others off.
    /// </summary>
    public class rfid_AntennaState : rfid_Setting<NativeStructs.AntennaStateParms>
    {
        public rfid_AntennaState(NativeStructs.AntennaStateParms parms) : base(parms) { }
        protected override string Key => base.Key + Value.antennaId;
        protected override NativeStructs.AntennaStateParms Initial =>
            new NativeStructs.AntennaStateParms { antennaId = Value.antennaId, state = Value.antennaId == 1 ? evroBex.AntennaState.On : evroBex.AntennaState.Off };
        public NativeStructs.AntennaStateParms Parms => Value;
    }

    /// <summary>
    /// One per antenna; dwell time in ms and power level in 0.01 dBm.
    /// </summary>
    public class rfid_AntennaSetting : rfid_Setting<NativeStructs.AntennaSettingParms>
    {
        public rfid_AntennaSetting(NativeStructs.AntennaSettingParms parms) : base(parms) { }
        protected override string Key => base.Key + Value.antennaId;
        protected override NativeStructs.AntennaSettingParms Initial =>
            new NativeStructs.AntennaSettingParms { antennaId = Value.antennaId, dwellTime = 2000, powerLevel = 3000 };
        public NativeStructs.AntennaSettingParms Parms => Value;
    }

    /// <summary>
    /// The module keeps its own copy of the channel list.
    /// </summary>
    public class rfid_FixedFreq : rfid_Setting<NativeStructs.FixedFreqParms>
    {
        public rfid_FixedFreq() : base(new NativeStructs.FixedFreqParms { number = 0, frequency = new uint[0] }) { }
        public rfid_FixedFreq(NativeStructs.FixedFreqParms parms) : base(new NativeStructs.FixedFreqParms { number = parms.number, frequency = (uint[])parms.frequency?.Clone() }) { }
        public NativeStructs.FixedFreqParms Parms => new NativeStructs.FixedFreqParms { number = Value.number, frequency = (uint[])Value.frequency?.Clone() };
    }

    public class rfid_Region : rfid_Setting<Region>
    {
        public rfid_Region(Region region = Region.FCC) : base(region) { }
        public Region Region => Value;
    }

    public class rfid_RFMode : rfid_Setting<RfMode>
    {
        public rfid_RFMode(RfMode rfMode = RfMode.RF_222) : base(rfMode) { }
        public RfMode RFmode => Value;
    }

    /// <summary>
    /// Starts at the baud rate the module was connected with.
    /// </summary>
    public class rfid_UartBaudRate : rfid_Setting<uint>
    {
        public rfid_UartBaudRate(uint baudRate = 115200) : base(baudRate) { }
        public uint BaudRate => Value;
    }

    public class rfid_LbtSetting : rfid_Setting<LbtSetting>
    {
        public rfid_LbtSetting(LbtSetting setting = LbtSetting.Off) : base(setting) { }
        public LbtSetting LbtEnable => Value;
    }

    public class rfid_GpioPinsConfig : rfid_Setting<GpioPinDirection>
    {
        public rfid_GpioPinsConfig(byte number, GpioPinDirection direction = GpioPinDirection.Input) : base(direction)
        {
            Number = number;
        }
        protected override string Key => base.Key + Number;
        public byte Number { get; }
        public GpioPinDirection Direction => Value;
    }

    public class rfid_GpioPinsState : rfid_Setting<GpioPinState>
    {
        public rfid_GpioPinsState(byte number, GpioPinState state = GpioPinState.Low) : base(state)
        {
            Number = number;
        }
        protected override string Key => base.Key + Number;
        public byte Number { get; }
        public GpioPinState State => Value;
    }

    public class rfid_TagFocus : rfid_Setting<TagFocusSetting>
    {
        public rfid_TagFocus(TagFocusSetting setting = TagFocusSetting.Off) : base(setting) { }
        public TagFocusSetting TfEnable => Value;
    }

    /// <summary>
    /// When on, inventories report each tag's TID with its EPC.
    /// </summary>
    public class rfid_FastId : rfid_Setting<FastIdSetting>
    {
        public rfid_FastId(FastIdSetting setting = FastIdSetting.Off) : base(setting) { }
        public FastIdSetting FiEnable => Value;
    }

    public class rfid_BiStaticAntenna : rfid_Setting<BiStaticAntennaSetting>
    {
        public rfid_BiStaticAntenna(BiStaticAntennaSetting setting = BiStaticAntennaSetting.Off) : base(setting) { }
        public BiStaticAntennaSetting BiEnable => Value;
    }

    /// <summary>
    /// NonContinuous: an inventory is one round. Continuous: rounds repeat until cancelled.
    /// </summary>
    public class rfid_OperationMode : rfid_Setting<OperationMode>
    {
        public rfid_OperationMode(OperationMode mode = OperationMode.NonContinuous) : base(mode) { }
        public OperationMode OpMode => Value;
    }

    /// <summary>
    /// Threshold in 0.1 °C, the unit of the temperatures.
    /// </summary>
    public class rfid_AmbientTempProtection : rfid_Setting<UInt16>
    {
        public rfid_AmbientTempProtection(UInt16 threshold = 700) : base(threshold) { }
        public UInt16 Threshold => Value;
    }

    public class rfid_PATempProtection : rfid_Setting<UInt16>
    {
        public rfid_PATempProtection(UInt16 threshold = 800) : base(threshold) { }
        public UInt16 Threshold => Value;
    }

    public class rfid_TempProtMode : rfid_Setting<TempProtMode>
    {
        public rfid_TempProtMode(TempProtMode mode = TempProtMode.On) : base(mode) { }
        public TempProtMode TempMode => Value;
    }

    public class rfid_TxOnOffTime : rfid_Setting<(UInt16 On, UInt16 Off)>
    {
        public rfid_TxOnOffTime(UInt16 onTime = 1000, UInt16 offTime = 0) : base((onTime, offTime)) { }
        public UInt16 OnTime => Value.On;
        public UInt16 OffTime => Value.Off;
    }

    public class rfid_AntennaSwitchMode : rfid_Setting<AntennaSwitchMode>
    {
        public rfid_AntennaSwitchMode(AntennaSwitchMode mode = AntennaSwitchMode.Off) : base(mode) { }
        public AntennaSwitchMode AsMode => Value;
    }

    public class rfid_FreqSwitchMode : rfid_Setting<FreqSwitchMode>
    {
        public rfid_FreqSwitchMode(FreqSwitchMode mode = FreqSwitchMode.On) : base(mode) { }
        public FreqSwitchMode FsMode => Value;
    }

    public class rfid_PowerSaveMode : rfid_Setting<PowerSaveMode>
    {
        public rfid_PowerSaveMode(PowerSaveMode mode = PowerSaveMode.PowerOnMode) : base(mode) { }
        public PowerSaveMode PsMode => Value;
    }

    /// <summary>
    /// SaveToRamOnlyMode: later settings are lost on reboot (see SimulatedModule.Set).
    /// </summary>
    public class rfid_CfgStorageMode : rfid_Setting<CfgStorageMode>
    {
        public rfid_CfgStorageMode(CfgStorageMode mode = CfgStorageMode.SaveToRamAndFlashMode) : base(mode) { }
        public CfgStorageMode StMode => Value;
    }

    public class rfid_LbtCfgSetting : rfid_Setting<UInt16>
    {
        public rfid_LbtCfgSetting(UInt16 threshold = 0) : base(threshold) { }
        public UInt16 Threshold => Value;
    }

    /// <summary>
    /// One per notification.
    /// </summary>
    public class rfid_EventNotify : rfid_Setting<EventNotifySetting>
    {
        private readonly EventNotifyID _id;

        public rfid_EventNotify(EventNotifyID id, EventNotifySetting setting) : base(setting)
        {
            _id = id;
        }
        protected override string Key => base.Key + _id;
    }
}
