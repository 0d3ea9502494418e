using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace STUHFL_cs;

/// <summary>
/// The tags and statistics of an inventory run, as handed to the inventory callbacks.
/// </summary>
public class STUHFL_T_Inventory
{
    public List<STUHFL_T_InventoryTag> tagList = new List<STUHFL_T_InventoryTag>();
    public STUHFL_T_InventoryStatistics statistics;

    internal void SetFromNative(NativeStructs.STUHFL_T_InventoryData _native)
    {
        statistics = _native.statistics;
        tagList = new List<STUHFL_T_InventoryTag>();
        int size = Marshal.SizeOf<NativeStructs.STUHFL_T_InventoryTag>();
        for (int i = 0; i < _native.tagListSize; ++i)
        {
            NativeStructs.STUHFL_T_InventoryTag _nativeTag = Marshal.PtrToStructure<NativeStructs.STUHFL_T_InventoryTag>(_native.tagList + i * size);
            STUHFL_T_InventoryTag tag = new STUHFL_T_InventoryTag();
            tag.timestamp = _nativeTag.timestamp;
            tag.antenna = (STUHFL_D_USED_ANTENNA)_nativeTag.antenna;
            tag.agc = _nativeTag.agc;
            tag.rssiLogI = _nativeTag.rssiLogI;
            tag.rssiLogQ = _nativeTag.rssiLogQ;
            tag.rssiLinI = _nativeTag.rssiLinI;
            tag.rssiLinQ = _nativeTag.rssiLinQ;
            tag.pc = _nativeTag.pc;
            tag.epc = new byte[_nativeTag.epcLength];
            System.Array.Copy(_nativeTag.epc, tag.epc, _nativeTag.epcLength);
            tag.tid = new byte[_nativeTag.tidLength];
            System.Array.Copy(_nativeTag.tid, tag.tid, _nativeTag.tidLength);
            tagList.Add(tag);
        }
    }
}

public delegate STUHFL_ERR InventoryCycleDelegate(STUHFL_T_Inventory data);

public delegate STUHFL_ERR InventoryFinishedDelegate(STUHFL_T_Inventory data);

/// <summary>
/// Runs a Gen2 inventory. The tag list holds up to the capacity given to the constructor.
/// </summary>
public class STUHFL_T_Gen2_Inventory
{
    public STUHFL_D_RSSI_MODE rssiMode = STUHFL_D_RSSI_MODE.SECOND_BYTE;
    public uint roundCnt = 0;
    public ushort inventoryDelay = 0;
    public STUHFL_D_INVENTORYREPORT_OPTION options = STUHFL_D_INVENTORYREPORT_OPTION.NONE;

    private readonly int _tagListSizeMax;

    // The native runner calls these through function pointers for as long as it runs, so they
    // are held in fields.
    private InventoryCycleDelegate _cycleDelegate;
    private InventoryFinishedDelegate _finishedDelegate;
    private NativeMethods.InventoryCycleCallback _cycleCallback;
    private NativeMethods.InventoryFinishedCallback _finishedCallback;

    public STUHFL_T_Gen2_Inventory(int tagListSizeMax)
    {
        _tagListSizeMax = tagListSizeMax;
    }

    public NativeStructs.STUHFL_T_InventoryOption ToNative()
    {
        NativeStructs.STUHFL_T_InventoryOption _native = new NativeStructs.STUHFL_T_InventoryOption() { rssiMode = (byte)rssiMode, roundCnt = roundCnt, inventoryDelay = inventoryDelay, options = (byte)options };
        return _native;
    }

    private STUHFL_ERR OnCycle(ref NativeStructs.STUHFL_T_InventoryData _native)
    {
        STUHFL_T_Inventory data = new STUHFL_T_Inventory();
        data.SetFromNative(_native);
        return _cycleDelegate(data);
    }

    private STUHFL_ERR OnFinished(ref NativeStructs.STUHFL_T_InventoryData _native)
    {
        STUHFL_T_Inventory data = new STUHFL_T_Inventory();
        data.SetFromNative(_native);
        return _finishedDelegate(data);
    }

    /// <summary>
    /// Blocks until the run ends: after roundCnt rounds, or when Inventory_RunnerStop is called
    /// (from any thread). The runner calls the cycle callback after each round and the finished
    /// callback once at the end, both before Inventory_RunnerStart returns, so the tag buffer is
    /// freed after that.
    /// </summary>
    public STUHFL_ERR Start(InventoryCycleDelegate cycleDelegate, InventoryFinishedDelegate finishedDelegate)
    {
        NativeStructs.STUHFL_T_InventoryData _nativeData = new NativeStructs.STUHFL_T_InventoryData();
        try
        {
            _cycleDelegate = cycleDelegate;
            _finishedDelegate = finishedDelegate;
            _cycleCallback = OnCycle;
            _finishedCallback = OnFinished;

            NativeStructs.STUHFL_T_InventoryOption _nativeOption = ToNative();
            _nativeData.tagList = Marshal.AllocHGlobal(Marshal.SizeOf<NativeStructs.STUHFL_T_InventoryTag>() * _tagListSizeMax);
            _nativeData.tagListSize = 0;
            _nativeData.tagListSizeMax = (uint)_tagListSizeMax;
            STUHFL_ERR error = NativeMethods.Inventory_RunnerStart(ref _nativeOption, _cycleCallback, _finishedCallback, ref _nativeData);
            System.GC.KeepAlive(this);
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
        finally
        {
            Marshal.FreeHGlobal(_nativeData.tagList);
        }
    }

    /// <summary>
    /// Stops the running inventory, whichever object started it.
    /// </summary>
    public STUHFL_ERR Stop()
    {
        try
        {
            STUHFL_ERR error = NativeMethods.Inventory_RunnerStop();
            return error;
        }
        catch (System.DllNotFoundException exception)
        {
            System.Console.WriteLine(exception.ToString());
            return STUHFL_ERR.DLL;
        }
    }
}
