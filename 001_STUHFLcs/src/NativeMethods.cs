/*
 * Declares the managed entry points into the native STUHFL.dll library: board queries and
 * settings, register access, radio, frequency and tuning configuration, and the Gen2 and GB29768
 * tag commands. Each import uses the Cdecl convention. Apart from the library version query and
 * the two restart calls, each one returns a STUHFL_ERR status that the caller has to check.
 * Structures from NativeStructs are passed by ref or out, so the native code reads and writes the
 * caller's variable through a pointer. Plain byte arrays are pinned and written in place.
 * ConnectEx and Inventory_RunnerStart hand managed delegates to native code, which calls back into
 * the process through them.
 */
using System;
using System.Runtime.InteropServices;

namespace STUHFL_cs
{
    #pragma warning disable IDE0049
    
    /// <summary>
    /// Static and internal, so these raw signatures stay inside the assembly. The DLL is resolved
    /// on the first call to any member, so a missing or mismatched library only shows up then, as
    /// an exception from that call.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns the version as a bare uint instead of a status code, so there is no error to
        /// check. How the number is packed is defined by the native library.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint STUHFL_F_GetLibVersion();

        /// <summary>
        /// The string is copied into a null-terminated ANSI buffer for the duration of the call.
        /// Characters outside the current code page are replaced during that conversion.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Connect([MarshalAs(UnmanagedType.LPStr)] string szComPort);
        
        /// <summary>
        /// Both delegates are turned into unmanaged function pointers, but the marshaler does not
        /// keep them alive. The caller must hold references to them for as long as native code may
        /// call them, or the garbage collector can free them and a later callback would jump into
        /// freed memory.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR ConnectEx(int port, [MarshalAs(UnmanagedType.FunctionPtr)] NativeDefines.ReadCallback readCallback, [MarshalAs(UnmanagedType.FunctionPtr)] NativeDefines.WriteCallback writeCallback);
        
        /// <summary>
        /// The array is pinned only for the duration of the call. The length is passed separately,
        /// so it must not exceed data.Length, because native code trusts the count and not the
        /// array bounds.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR PutData(byte[] data, int length);

        /// <summary>
        /// Returns a status like the other calls, so a failed disconnect is reported and not
        /// thrown.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Disconnect();

        /// <summary>
        /// Both structs are passed by address and filled in place, so the software and hardware
        /// versions arrive in a single round trip. Their order matches the native prototype.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BoardVersion(ref NativeStructs.STUHFL_T_Version swVer, ref NativeStructs.STUHFL_T_Version hwVer);

        /// <summary>
        /// Same two-struct pattern as Get_BoardVersion, but with the VersionInfo layout.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BoardInfo(ref NativeStructs.STUHFL_T_VersionInfo swInfo, ref NativeStructs.STUHFL_T_VersionInfo hwInfo);

        /// <summary>
        /// One VersionInfo struct filled in place for the firmware entry.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BoardFWInfo(ref NativeStructs.STUHFL_T_VersionInfo fwInfo);

        /// <summary>
        /// One VersionInfo struct filled in place for the serial-number entry.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BoardSNInfo(ref NativeStructs.STUHFL_T_VersionInfo snInfo);

        /// <summary>
        /// A single byte is passed by address, and the native side stores the reading into the
        /// caller's variable.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BatteryInfo(ref byte battery);

        /// <summary>
        /// No length travels with the array. The caller must allocate at least as many bytes as the
        /// native side writes, because the pinned array is filled directly.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_BTMACInfo(byte[] macInfo);

        /// <summary>
        /// Same unsized-buffer rule as Get_BTMACInfo: the array must already be large enough before
        /// the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_ModelInfo(byte[] modelInfo);

        /// <summary>
        /// Without a MarshalAs attribute, bool is marshaled as a 4-byte Win32 BOOL, with 1 for true
        /// and 0 for false. This must match the native parameter's width.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_MultiCmdFlag(bool multiCmdFlag);

        /// <summary>
        /// The byte is written through its address. Its value before the call is also visible to
        /// native code, because ref is two-way.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_SKU(ref byte skuType);

        /// <summary>
        /// The byte is passed by address and written by the native side.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Temperature(ref byte temperature);

        /// <summary>
        /// Reads the current setting into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Vibrator(ref byte vibrator);

        /// <summary>
        /// Even this setter takes the byte by address. Whatever native code stores back is visible
        /// in the caller's variable after the call returns.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Vibrator(ref byte vibrator);

        /// <summary>
        /// Reads the current setting into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Beeper(ref byte beeper);

        /// <summary>
        /// Passed by ref like Set_Vibrator, so the caller's byte may be updated on return.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Beeper(ref byte beeper);

        /// <summary>
        /// Reuses the VersionInfo layout to carry the time, so the result is read from that
        /// struct's fields.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Time(ref NativeStructs.STUHFL_T_VersionInfo time);

        /// <summary>
        /// The time is given as a raw byte array with no length. Its size and byte order are fixed
        /// by the native side, and a shorter array would be read past its end.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Time(byte[] time);

        /// <summary>
        /// Reads the current value into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_AutoOffTime(ref byte autoOffTime);

        /// <summary>
        /// The setting travels by address, so the native side may write the value back into the
        /// same byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_AutoOffTime(ref byte autoOffTime);

        /// <summary>
        /// Reads the current mode into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_ReadMode(ref byte mode);

        /// <summary>
        /// Passed by ref, so the byte may hold a different value after the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_ReadMode(ref byte mode);

        /// <summary>
        /// Unlike the other mode getters, this one fills a caller-allocated byte array and not a
        /// single byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FindDevice(byte[] mode);

        /// <summary>
        /// Takes an array with no length, so the caller must supply exactly the size the native
        /// side reads.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_FindDevice(byte[] mode);

        /// <summary>
        /// Reads the current mode into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_OperatingMode(ref byte mode);

        /// <summary>
        /// Passed by ref, so the byte may hold a different value after the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_OperatingMode(ref byte mode);

        /// <summary>
        /// Reads the current format into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_DataFormat(ref byte format);

        /// <summary>
        /// Passed by ref, so the byte may hold a different value after the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_DataFormat(ref byte format);

        /// <summary>
        /// Reads the current setting into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_DataInfo(ref byte info);

        /// <summary>
        /// Passed by ref, so the byte may hold a different value after the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_DataInfo(ref byte info);

        /// <summary>
        /// The range struct is read and written in place.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_DataRange(ref NativeStructs.STUHFL_T_DataRange range);

        /// <summary>
        /// The range struct travels by address, and its fields are sent as the new setting.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_DataRange(ref NativeStructs.STUHFL_T_DataRange range);

        /// <summary>
        /// Reads the current terminator into the caller's byte.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_DataTerminator(ref byte terminator);

        /// <summary>
        /// Passed by ref, so the byte may hold a different value after the call.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_DataTerminator(ref byte terminator);

        /// <summary>
        /// There is no matching getter in this class, so the display output can only be set from
        /// here.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_DisplayOutput(ref NativeStructs.STUHFL_T_DisplayOutput displayOutput);

        /// <summary>
        /// The struct is passed by ref, so fields set before the call also reach native code.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_ScreenOffTime(ref NativeStructs.STUHFL_T_ScreenOffTime screenOffTime);

        /// <summary>
        /// The struct's fields are sent as the new setting, by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_ScreenOffTime(ref NativeStructs.STUHFL_T_ScreenOffTime screenOffTime);

        /// <summary>
        /// Reports a status, unlike Reboot and EnterBootloader below.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Factory_Reset();

        /// <summary>
        /// Declared void, so the caller gets no indication of whether the request was accepted.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Reboot();

        /// <summary>
        /// Also void: success can only be observed by what the device does afterwards.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void EnterBootloader();

        /// <summary>
        /// One register struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Register(ref NativeStructs.STUHFL_T_ST25RU3993_Register reg);

        /// <summary>
        /// ref IntPtr passes the address of the caller's IntPtr variable, so native code receives a
        /// pointer to a pointer. numReg is a byte, which limits one call to at most 255 registers.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_RegisterMultiple(ref IntPtr reg, byte numReg);

        /// <summary>
        /// The same struct type as Set_Register. Fields set before the call reach native code, and
        /// the result comes back in place.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Register(ref NativeStructs.STUHFL_T_ST25RU3993_Register reg);

        /// <summary>
        /// The count comes before the pointer here, the reverse of Set_RegisterMultiple. Arguments
        /// must follow each import's own order.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_RegisterMultiple(byte numReg, ref IntPtr reg);

        /// <summary>
        /// The config struct is marshaled to native code by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_RwdCfg(ref NativeStructs.STUHFL_T_ST25RU3993_RwdConfig rwdCfg);

        /// <summary>
        /// The config struct is read and written in place.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_RwdCfg(ref NativeStructs.STUHFL_T_ST25RU3993_RwdConfig rwdCfg);

        /// <summary>
        /// The antenna power struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_AntennaPower(ref NativeStructs.STUHFL_T_ST25RU3993_AntennaPower antPwr);

        /// <summary>
        /// Declared out, so the caller may pass an unassigned variable and the native call supplies
        /// every field.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_AntennaPower(out NativeStructs.STUHFL_T_ST25RU3993_AntennaPower antPwr);

        /// <summary>
        /// The channel list struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_ChannelList(ref NativeStructs.STUHFL_T_ST25RU3993_ChannelList channelList);

        /// <summary>
        /// The hopping struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_FreqHop(ref NativeStructs.STUHFL_T_ST25RU3993_FreqHop freqHop);

        /// <summary>
        /// The LBT struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_FreqLBT(ref NativeStructs.STUHFL_T_ST25RU3993_FreqLBT freqLBT);

        /// <summary>
        /// The continuous-modulation struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_FreqContinuousModulation(ref NativeStructs.STUHFL_T_ST25RU3993_FreqContinuousModulation freqContMod);

        /// <summary>
        /// Declared ref rather than out, so the struct's current contents are also marshaled to the
        /// native side before it is filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_ChannelList(ref NativeStructs.STUHFL_T_ST25RU3993_ChannelList channelList);

        /// <summary>
        /// Declared out: the struct comes back filled and need not be initialized first.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FreqHop(out NativeStructs.STUHFL_T_ST25RU3993_FreqHop freqHop);

        /// <summary>
        /// Declared out, like Get_FreqHop.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FreqLBT(out NativeStructs.STUHFL_T_ST25RU3993_FreqLBT freqLBT);

        /// <summary>
        /// Declared ref, so input fields set by the caller are visible to native code, and results
        /// are written into the same struct.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FreqRSSI(ref NativeStructs.STUHFL_T_ST25RU3993_FreqRssi freqRSSI);

        /// <summary>
        /// Declared ref, like Get_FreqRSSI: input fields in, results back in the same struct.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FreqReflectedPower(ref NativeStructs.STUHFL_T_ST25RU3993_FreqReflectedPowerInfo freqReflectedPower);

        /// <summary>
        /// The timings struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gen2_Timings(ref NativeStructs.STUHFL_T_ST25RU3993_Gen2_Timings gen2Timings);

        /// <summary>
        /// The protocol config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gen2_ProtocolCfg(ref NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg gen2ProtocolCfg);

        /// <summary>
        /// The GB29768 protocol config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gb29768_ProtocolCfg(ref NativeStructs.STUHFL_T_ST25RU3993_Gb29768_ProtocolCfg gb29768ProtocolCfg);

        /// <summary>
        /// The TxRx config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_TxRxCfg(ref NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg txRxCfg);

        /// <summary>
        /// The power amplifier config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_PowerAmplifierCfg(ref NativeStructs.STUHFL_T_ST25RU3993_PowerAmplifierCfg paCfg);

        /// <summary>
        /// The Gen2 inventory config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gen2_InventoryCfg(ref NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg invGen2Cfg);

        /// <summary>
        /// The GB29768 inventory config struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gb29768_InventoryCfg(ref NativeStructs.STUHFL_T_ST25RU3993_Gb29768_InventoryCfg invGb29768Cfg);

        /// <summary>
        /// The out getters from here on return fully filled structs and need no initialized input.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gen2_Timings(out NativeStructs.STUHFL_T_ST25RU3993_Gen2_Timings timings);

        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gen2_ProtocolCfg(out NativeStructs.STUHFL_T_ST25RU3993_Gen2_ProtocolCfg gen2ProtocolCfg);

        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gb29768_ProtocolCfg(out NativeStructs.STUHFL_T_ST25RU3993_Gb29768_ProtocolCfg gb29768ProtocolCfg);

        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_TxRxCfg(out NativeStructs.STUHFL_T_ST25RU3993_TxRxCfg txRxCfg);

        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_PowerAmplifierCfg(out NativeStructs.STUHFL_T_ST25RU3993_PowerAmplifierCfg paCfg);

        /// <summary>
        /// Unlike its GB29768 counterpart below, this getter takes ref, so the caller must pass an
        /// initialized struct.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gen2_InventoryCfg(ref NativeStructs.STUHFL_T_ST25RU3993_Gen2_InventoryCfg invGen2Cfg);

        /// <summary>
        /// Declared out, so an unassigned variable is enough.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gb29768_InventoryCfg(out NativeStructs.STUHFL_T_ST25RU3993_Gb29768_InventoryCfg invGb29768Cfg);

        /// <summary>
        /// The Gen2 and GB29768 filter setters share one RxFilter struct type.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gen2_RxFilter(ref NativeStructs.STUHFL_T_ST25RU3993_RxFilter rxFilter);

        /// <summary>
        /// Same RxFilter struct type as the Gen2 setter.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gb29768_RxFilter(ref NativeStructs.STUHFL_T_ST25RU3993_RxFilter rxFilter);

        /// <summary>
        /// The Gen2 and GB29768 calibration setters share one FilterCalibration struct type.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gen2_FilterCalibration(ref NativeStructs.STUHFL_T_ST25RU3993_FilterCalibration filterCalibration);

        /// <summary>
        /// Same FilterCalibration struct type as the Gen2 setter.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_Gb29768_FilterCalibration(ref NativeStructs.STUHFL_T_ST25RU3993_FilterCalibration filterCalibration);

        /// <summary>
        /// Declared out: the filter struct comes back filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gen2_RxFilter(out NativeStructs.STUHFL_T_ST25RU3993_RxFilter rxFilter);

        /// <summary>
        /// Declared out: the filter struct comes back filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gb29768_RxFilter(out NativeStructs.STUHFL_T_ST25RU3993_RxFilter rxFilter);

        /// <summary>
        /// Declared out: the calibration struct comes back filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gen2_FilterCalibration(out NativeStructs.STUHFL_T_ST25RU3993_FilterCalibration filterCalibration);

        /// <summary>
        /// Declared out: the calibration struct comes back filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_Gb29768_FilterCalibration(out NativeStructs.STUHFL_T_ST25RU3993_FilterCalibration filterCalibration);

        /// <summary>
        /// The profile struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_FreqProfile(ref NativeStructs.STUHFL_T_ST25RU3993_FreqProfile profile);

        /// <summary>
        /// Declared ref, so the profile info struct is passed in as well as filled.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_FreqProfileInfo(ref NativeStructs.STUHFL_T_ST25RU3993_FreqProfileInfo profile);

        /// <summary>
        /// Declared ref, so fields set by the caller reach native code before the tuning values are
        /// written back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Get_TuningCaps(ref NativeStructs.STUHFL_T_ST25RU3993_TuningCaps tuning);

        /// <summary>
        /// The tuning struct is sent by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Set_TuningCaps(ref NativeStructs.STUHFL_T_ST25RU3993_TuningCaps tuning);

        /// <summary>
        /// The tune configuration is passed by address, so any result the native side stores in it
        /// is visible afterwards.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR TuneChannel(ref NativeStructs.STUHFL_T_ST25RU3993_TuneCfg tuneCfg);

        /// <summary>
        /// The option struct and the data struct are separate ref parameters, both passed by
        /// address. Results of the run are written into invData in place.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Inventory(ref NativeStructs.STUHFL_T_InventoryOption invOption, ref NativeStructs.STUHFL_T_InventoryData invData);

        /// <summary>
        /// Each Gen2 tag command takes one struct that carries both its parameters and its results.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Select(ref NativeStructs.STUHFL_T_Gen2_Select selData);

        /// <summary>
        /// The read struct carries the parameters in and the read results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Read(ref NativeStructs.STUHFL_T_Read readData);

        /// <summary>
        /// The write struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Write(ref NativeStructs.STUHFL_T_Write writeData);

        /// <summary>
        /// The block-write struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_BlockWrite(ref NativeStructs.STUHFL_T_BlockWrite blockWrite);

        /// <summary>
        /// The lock struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Lock(ref NativeStructs.STUHFL_T_Gen2_Lock lockData);

        /// <summary>
        /// The kill struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_Kill(ref NativeStructs.STUHFL_T_Kill killData);

        /// <summary>
        /// The generic command struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_GenericCmd(ref NativeStructs.STUHFL_T_Gen2_GenericCmd genericCmd);

        /// <summary>
        /// The measurement struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gen2_QueryMeasureRssi(ref NativeStructs.STUHFL_T_Gen2_QueryMeasureRssi queryMeasureRssi);

        /// <summary>
        /// Uses the same option and data structs as Gen2_Inventory, so one pair of buffers serves
        /// both protocols.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Inventory(ref NativeStructs.STUHFL_T_InventoryOption invOption, ref NativeStructs.STUHFL_T_InventoryData invData);

        /// <summary>
        /// The sort struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Sort(ref NativeStructs.STUHFL_T_Gb29768_Sort sortData);

        /// <summary>
        /// Shares the STUHFL_T_Read struct with Gen2_Read, and only the native entry point differs.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Read(ref NativeStructs.STUHFL_T_Read readData);

        /// <summary>
        /// Shares the STUHFL_T_Write struct with Gen2_Write.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Write(ref NativeStructs.STUHFL_T_Write writeData);

        /// <summary>
        /// The lock struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Lock(ref NativeStructs.STUHFL_T_Gb29768_Lock lockData);

        /// <summary>
        /// Shares the STUHFL_T_Kill struct with Gen2_Kill.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Kill(ref NativeStructs.STUHFL_T_Kill killData);

        /// <summary>
        /// The erase struct carries the parameters in and the results back.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Gb29768_Erase(ref NativeStructs.STUHFL_T_Gb29768_Erase eraseData);

        /// <summary>
        /// Both delegates become native function pointers. They must stay referenced for as long as
        /// the runner may call them, because the marshaler does not keep them alive. The option and
        /// data structs are passed by address.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Inventory_RunnerStart(ref NativeStructs.STUHFL_T_InventoryOption option, InventoryCycleCallback cycleCallback, InventoryFinishedCallback finishedCallback, ref NativeStructs.STUHFL_T_InventoryData data);

        /// <summary>
        /// Takes no arguments, so it acts on whatever runner Inventory_RunnerStart began.
        /// </summary>
        [DllImport("STUHFL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern STUHFL_ERR Inventory_RunnerStop();

        /// <summary>
        /// The Cdecl attribute makes the generated function pointer match the native calling
        /// convention. The data struct arrives by ref, and the returned STUHFL_ERR is handed back
        /// to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate STUHFL_ERR InventoryCycleCallback(ref NativeStructs.STUHFL_T_InventoryData data);

        /// <summary>
        /// Same shape as InventoryCycleCallback, so one method signature can satisfy both delegate
        /// types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate STUHFL_ERR InventoryFinishedCallback(ref NativeStructs.STUHFL_T_InventoryData data);
    }
}
