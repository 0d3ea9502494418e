/*
 * Keeps the reader's frequency and Gen2 settings in managed objects and moves them to and from the
 * library. Each class mirrors a packed native record. ToNative builds it, casting enum fields to
 * bytes, and SetFromNative copies a returned record back, casting bytes to enums. Commit sends the
 * current fields through the matching Set_ call. Fetch calls the matching Get_ and overwrites the
 * fields whatever error code comes back. Only DllNotFoundException is caught, printed and returned
 * as STUHFL_ERR.DLL.
 */
namespace STUHFL_cs;

/// <summary>
/// Holds the regional frequency profile. Fetch reads the active profile from the profile info.
/// </summary>
public class STUHFL_T_ST25RU3993_FreqProfile
{
    /// <summary>
    /// The property adds no checks, so any value cast to STUHFL_D_PROFILE is stored and sent,
    /// including numbers with no name such as 4.
    /// </summary>
    private STUHFL_D_PROFILE _profile;
    public STUHFL_D_PROFILE Profile
    {
        get => _profile;
        set => _profile = value;
    }

    /// <summary>
    /// With no argument the object holds EUROPE, so Commit on a default object sets that profile.
    /// </summary>
    public STUHFL_T_ST25RU3993_FreqProfile(STUHFL_D_PROFILE profile = STUHFL_D_PROFILE.EUROPE)
    {
        _profile = profile;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_FreqProfile ToNative()
    {
        // The enum's byte value is what goes out, so USA is sent as 2.
        NativeStructs.STUHFL_T_ST25RU3993_FreqProfile _native = new NativeStructs.STUHFL_T_ST25RU3993_FreqProfile() { profile = (byte)_profile };
        return _native;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_FreqProfile _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_FreqProfile(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            // Fetch reads a different record from the one Commit writes: the profile info struct,
            // of which only the profile byte is used. It starts zeroed, so if the library leaves
            // it untouched Profile becomes UNKNOWN (0).
            NativeStructs.STUHFL_T_ST25RU3993_FreqProfileInfo _native = new NativeStructs.STUHFL_T_ST25RU3993_FreqProfileInfo();
            STUHFL_ERR error = NativeMethods.Get_FreqProfileInfo(ref _native);
            // The byte is copied whatever error is returned, so check the result before relying on
            // Profile.
            _profile = (STUHFL_D_PROFILE)_native.profile;
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Holds the listen-before-talk settings.
/// </summary>
public class STUHFL_T_ST25RU3993_FreqLBT
{
    /// <summary>
    /// Times are ushort milliseconds, so each can range from 0 to 65535 ms.
    /// </summary>
    public ushort listeningTime;
    public ushort idleTime;
    public byte rssiLogThreshold;
    public bool skipLBTcheck;

    /// <summary>
    /// The defaults are 1 ms listening, 0 ms idle, threshold 31 and skipLBTcheck true. A default
    /// object therefore commits settings that skip the listen-before-talk check.
    /// </summary>
    public STUHFL_T_ST25RU3993_FreqLBT(ushort listeningTime = 1, ushort idleTime = 0, byte rssiLogThreshold = 31, bool skipLBTcheck = true)
    {
        this.listeningTime = listeningTime;
        this.idleTime = idleTime;
        this.rssiLogThreshold = rssiLogThreshold;
        this.skipLBTcheck = skipLBTcheck;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_FreqLBT ToNative()
    {
        // This is a plain field copy with no range checks, so any rssiLogThreshold from 0 to 255
        // is sent as given.
        NativeStructs.STUHFL_T_ST25RU3993_FreqLBT _native = new NativeStructs.STUHFL_T_ST25RU3993_FreqLBT() { listeningTime = listeningTime, idleTime = idleTime, rssiLogThreshold = rssiLogThreshold, skipLBTcheck = skipLBTcheck };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_FreqLBT _native)
    {
        listeningTime = _native.listeningTime;
        idleTime = _native.idleTime;
        rssiLogThreshold = _native.rssiLogThreshold;
        skipLBTcheck = _native.skipLBTcheck;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_FreqLBT _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_FreqLBT(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            // Declared without a value because the out call must assign it before SetFromNative
            // reads it.
            NativeStructs.STUHFL_T_ST25RU3993_FreqLBT _native;
            STUHFL_ERR error = NativeMethods.Get_FreqLBT(out _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Holds the transmit and receive settings. txOutputLevel is the output power in dBm minus 30.
/// </summary>
public class STUHFL_T_ST25RU3993_TxRxCfg
{
    /// <summary>
    /// Signed: by the class's rule, the default -2 stands for 28 dBm, and a positive value is above
    /// 30 dBm.
    /// </summary>
    public sbyte txOutputLevel;
    public sbyte rxSensitivity;
    /// <summary>
    /// Kept as the enum here but as one byte in the native record; ToNative and SetFromNative do
    /// the casts.
    /// </summary>
    public STUHFL_D_USED_ANTENNA usedAntenna;
    public ushort alternateAntennaInterval;
    public byte rxDecode;

    /// <summary>
    /// Defaults are level -2, sensitivity 3, ANTENNA_1, alternate interval 1 and rxDecode 3.
    /// rxDecode is a raw byte passed through unchanged.
    /// </summary>
    public STUHFL_T_ST25RU3993_TxRxCfg(sbyte txOutputLevel = -2, sbyte rxSensitivity = 3,
                                       STUHFL_D_USED_ANTENNA usedAntenna = STUHFL_D_USED_ANTENNA.ANTENNA_1,
                                       ushort alternateAntennaInterval = 1, byte rxDecode = 3)
    {
        this.txOutputLevel = txOutputLevel;
        this.rxSensitivity = rxSensitivity;
        this.usedAntenna = usedAntenna;
        this.alternateAntennaInterval = alternateAntennaInterval;
        this.rxDecode = rxDecode;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg ToNative()
    {
        NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg _native = new NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg()
        {
            txOutputLevel = txOutputLevel,
            rxSensitivity = rxSensitivity,
            usedAntenna = (byte)usedAntenna,
            alternateAntennaInterval = alternateAntennaInterval,
            rxDecode = rxDecode
        };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg _native)
    {
        txOutputLevel = _native.txOutputLevel;
        rxSensitivity = _native.rxSensitivity;
        // A byte with no named STUHFL_D_USED_ANTENNA member is kept as its number, since enum
        // casts do no range check.
        usedAntenna = (STUHFL_D_USED_ANTENNA)_native.usedAntenna;
        alternateAntennaInterval = _native.alternateAntennaInterval;
        rxDecode = _native.rxDecode;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg _native = ToNative();
            // Commit reads nothing back, so the fields keep the requested values whatever error is
            // returned; Fetch shows what the reader holds.
            STUHFL_ERR error = NativeMethods.Set_TxRxCfg(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg _native;
            STUHFL_ERR error = NativeMethods.Get_TxRxCfg(out _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Holds the frequency hopping settings. The sending times are in milliseconds.
/// </summary>
public class STUHFL_T_ST25RU3993_FreqHop
{
    public ushort maxSendingTime;
    public ushort minSendingTime;
    public STUHFL_D_FREQUENCY_HOP_MODE mode;

    /// <summary>
    /// Both sending times default to 400 ms. IGNORE_MIN is the only value
    /// STUHFL_D_FREQUENCY_HOP_MODE defines.
    /// </summary>
    public STUHFL_T_ST25RU3993_FreqHop(ushort maxSendingTime = 400, ushort minSendingTime = 400,
                                       STUHFL_D_FREQUENCY_HOP_MODE mode = STUHFL_D_FREQUENCY_HOP_MODE.IGNORE_MIN)
    {
        this.maxSendingTime = maxSendingTime;
        this.minSendingTime = minSendingTime;
        this.mode = mode;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_FreqHop ToNative()
    {
        NativeStructs.STUHFL_T_ST25RU3993_FreqHop _native = new NativeStructs.STUHFL_T_ST25RU3993_FreqHop() { maxSendingTime = maxSendingTime, minSendingTime = minSendingTime, mode = (byte)mode };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_FreqHop _native)
    {
        maxSendingTime = _native.maxSendingTime;
        minSendingTime = _native.minSendingTime;
        // A mode byte other than 0 from the library is kept as an unnamed enum value.
        mode = (STUHFL_D_FREQUENCY_HOP_MODE)_native.mode;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_FreqHop _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_FreqHop(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_FreqHop _native;
            STUHFL_ERR error = NativeMethods.Get_FreqHop(out _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Holds the Gen2 inventory settings. The groups are fields, so callers change their members in
/// place before Commit.
/// </summary>
public class STUHFL_T_ST25RU3993_Gen2_InventoryCfg
{
    /// <summary>
    /// The five groups together hold the 19 values of the native record, each member mapping to
    /// exactly one field there.
    /// </summary>
    public STUHFL_T_ST25RU3993_Gen2_InventoryOption inventoryOption;
    public STUHFL_T_ST25RU3993_Gen2_Anticollision antiCollision;
    public STUHFL_T_ST25RU3993_AutoTuning autoTuning;
    public STUHFL_T_ST25RU3993_Gen2_QueryParams queryParams;
    public STUHFL_T_ST25RU3993_AdaptiveSensitivity adaptiveSensitivity;

    /// <summary>
    /// There are no defaults: all 19 values are required, in the native record's order, and each is
    /// written straight into its group's member. The tuning values land in autoTuning's interval,
    /// level and algorithm, and the sensitivity values in adaptiveSensitivity's interval and
    /// enable.
    /// </summary>
    public STUHFL_T_ST25RU3993_Gen2_InventoryCfg(bool fast, bool autoAck, bool readTID,
                                                 byte startQ, bool adaptiveQ, byte minQ, byte maxQ, byte options,
                                                 ushort tuningInterval, byte tuningLevel, STUHFL_D_TUNING_ALGO tuningAlgorithm, bool falsePositiveDetection,
                                                 byte sel, STUHFL_D_GEN2_SESSION session, STUHFL_D_GEN2_TARGET target, bool toggleTarget, bool targetDepletionMode,
                                                 ushort sensitivityInterval, bool sensitivityEnable)
    {
        inventoryOption.fast = fast;
        inventoryOption.autoAck = autoAck;
        inventoryOption.readTID = readTID;
        antiCollision.startQ = startQ;
        antiCollision.adaptiveQ = adaptiveQ;
        antiCollision.minQ = minQ;
        antiCollision.maxQ = maxQ;
        antiCollision.options = options;
        autoTuning.interval = tuningInterval;
        autoTuning.level = tuningLevel;
        autoTuning.algorithm = tuningAlgorithm;
        autoTuning.falsePositiveDetection = falsePositiveDetection;
        queryParams.sel = sel;
        queryParams.session = session;
        queryParams.target = target;
        queryParams.toggleTarget = toggleTarget;
        queryParams.targetDepletionMode = targetDepletionMode;
        adaptiveSensitivity.interval = sensitivityInterval;
        adaptiveSensitivity.enable = sensitivityEnable;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg ToNative()
    {
        // Flattens the groups back into native field order; session, target and tuningAlgorithm
        // are cast from their enums to bytes.
        NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg _native = new NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg()
        {
            fast = inventoryOption.fast,
            autoAck = inventoryOption.autoAck,
            readTID = inventoryOption.readTID,
            startQ = antiCollision.startQ,
            adaptiveQ = antiCollision.adaptiveQ,
            minQ = antiCollision.minQ,
            maxQ = antiCollision.maxQ,
            options = antiCollision.options,
            tuningInterval = autoTuning.interval,
            tuningLevel = autoTuning.level,
            tuningAlgorithm = (byte)autoTuning.algorithm,
            falsePositiveDetection = autoTuning.falsePositiveDetection,
            sel = queryParams.sel,
            session = (byte)queryParams.session,
            target = (byte)queryParams.target,
            toggleTarget = queryParams.toggleTarget,
            targetDepletionMode = queryParams.targetDepletionMode,
            sensitivityInterval = adaptiveSensitivity.interval,
            sensitivityEnable = adaptiveSensitivity.enable
        };
        return _native;
    }

    /// <summary>
    /// Mirrors ToNative member for member and casts session, target and tuningAlgorithm back to
    /// their enums.
    /// </summary>
    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg _native)
    {
        inventoryOption.fast = _native.fast;
        inventoryOption.autoAck = _native.autoAck;
        inventoryOption.readTID = _native.readTID;
        antiCollision.startQ = _native.startQ;
        antiCollision.adaptiveQ = _native.adaptiveQ;
        antiCollision.minQ = _native.minQ;
        antiCollision.maxQ = _native.maxQ;
        antiCollision.options = _native.options;
        autoTuning.interval = _native.tuningInterval;
        autoTuning.level = _native.tuningLevel;
        autoTuning.algorithm = (STUHFL_D_TUNING_ALGO)_native.tuningAlgorithm;
        autoTuning.falsePositiveDetection = _native.falsePositiveDetection;
        queryParams.sel = _native.sel;
        queryParams.session = (STUHFL_D_GEN2_SESSION)_native.session;
        queryParams.target = (STUHFL_D_GEN2_TARGET)_native.target;
        queryParams.toggleTarget = _native.toggleTarget;
        queryParams.targetDepletionMode = _native.targetDepletionMode;
        adaptiveSensitivity.interval = _native.sensitivityInterval;
        adaptiveSensitivity.enable = _native.sensitivityEnable;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_Gen2_InventoryCfg(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            // Unlike the other Fetch methods, this one passes the record by ref, built from the
            // current fields, so those values go in with the call. Every field is then replaced
            // from what comes back.
            NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg _native = ToNative();
            STUHFL_ERR error = NativeMethods.Get_Gen2_InventoryCfg(ref _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}

/// <summary>
/// Holds the Gen2 link settings: tari, backscatter link frequency, coding and transmit envelope.
/// </summary>
public class STUHFL_T_ST25RU3993_Gen2_ProtocolCfg
{
    public STUHFL_D_GEN2_TARI tari;
    public STUHFL_D_GEN2_BLF blf;
    public STUHFL_D_GEN2_CODING coding;
    public STUHFL_D_TREXT trext;

    /// <summary>
    /// Defaults are TARI_25US, BLF_320KHZ, MILLER8 and STUHFL_D_TREXT.ON.
    /// </summary>
    public STUHFL_T_ST25RU3993_Gen2_ProtocolCfg(STUHFL_D_GEN2_TARI tari = STUHFL_D_GEN2_TARI.TARI_25US,
                                                STUHFL_D_GEN2_BLF blf = STUHFL_D_GEN2_BLF.BLF_320KHZ,
                                                STUHFL_D_GEN2_CODING coding = STUHFL_D_GEN2_CODING.MILLER8,
                                                STUHFL_D_TREXT trext = STUHFL_D_TREXT.ON)
    {
        this.tari = tari;
        this.blf = blf;
        this.coding = coding;
        this.trext = trext;
    }

    public NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg ToNative()
    {
        // blf goes out as its byte code, not in kHz: BLF_320KHZ is sent as 0x0C (12) and BLF_40KHZ
        // as 0.
        NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg _native = new NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg() { tari = (byte)tari, blf = (byte)blf, coding = (byte)coding, trext = (byte)trext };
        return _native;
    }

    internal void SetFromNative(NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg _native)
    {
        tari = (STUHFL_D_GEN2_TARI)_native.tari;
        // Each BLF value has two names, so a fetched 0x0C equals both BLF_320 and BLF_320KHZ, and
        // ToString may print either one.
        blf = (STUHFL_D_GEN2_BLF)_native.blf;
        coding = (STUHFL_D_GEN2_CODING)_native.coding;
        trext = (STUHFL_D_TREXT)_native.trext;
    }

    public STUHFL_ERR Commit()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg _native = ToNative();
            STUHFL_ERR error = NativeMethods.Set_Gen2_ProtocolCfg(ref _native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }

    public STUHFL_ERR Fetch()
    {
        try
        {
            NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg _native;
            STUHFL_ERR error = NativeMethods.Get_Gen2_ProtocolCfg(out _native);
            SetFromNative(_native);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}
