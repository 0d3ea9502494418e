// Stand-in for the RM300P module's vendor library (rfid_cs) and the module behind it:
// the simulated module (settings memory, carrier, select mask, tag field) and the static
// event source the library reports through.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using evroBex;
using evroBex.Params;
using evroBex.Util.Diagnotics;

namespace rfid_cs
{
    /// <summary>
    /// What the module reports on its own. Every event is raised with a null sender.
    /// </summary>
    public static class rfid
    {
        public static event EventHandler<TagReadEventArgs> TagReadEvent;
        public static event EventHandler<AccessResultEventArgs> AccessResultEvent;
        public static event EventHandler<InventoryDoneEventArgs> InventoryDoneEvent;
        public static event EventHandler<double> ProgressRateEvent;
        public static event EventHandler<ActionState> ActionStateEvent;

        internal static void RaiseTagRead(TagReadEventArgs e) => TagReadEvent?.Invoke(null, e);
        internal static void RaiseAccessResult(AccessResultEventArgs e) => AccessResultEvent?.Invoke(null, e);
        internal static void RaiseInventoryDone(InventoryDoneEventArgs e) => InventoryDoneEvent?.Invoke(null, e);
        internal static void RaiseProgressRate(double rate) => ProgressRateEvent?.Invoke(null, rate);
        internal static void RaiseActionState(ActionState state) => ActionStateEvent?.Invoke(null, state);
    }

    /// <summary>
    /// One tag of the field. The EPC bank holds StoredCRC, PC and room for 31 EPC words; the PC
    /// length field says how much of it is the EPC. The reserved bank holds the kill password
    /// (words 0-1) and the access password (words 2-3).
    /// </summary>
    internal class SimTag
    {
        internal byte[] Reserved = new byte[8];
        internal byte[] Epc = new byte[4 + 62];
        internal byte[] Tid;
        internal byte[] User;
        /// <summary>Lock state of kill password, access password, EPC, TID and User.</summary>
        internal LockStateIncPerma[] Locks = new LockStateIncPerma[5];

        /// <summary>
        /// Parses "EPC-hex[,TID-hex[,User-hex]]"; null when the line is no tag.
        /// </summary>
        internal static SimTag Parse(string line)
        {
            string[] parts = line.Split(',').Select(p => p.Trim()).ToArray();
            byte[] epc = SimulatedModule.Hex(parts[0]);
            byte[] tid = parts.Length > 1 ? SimulatedModule.Hex(parts[1]) : new byte[0];
            byte[] user = parts.Length > 2 ? SimulatedModule.Hex(parts[2]) : new byte[0];
            if (epc == null || epc.Length == 0 || epc.Length % 2 != 0 || epc.Length > 62 || tid == null || user == null)
                return null;
            var tag = new SimTag { Tid = tid, User = user };
            tag.Epc[2] = (byte)(epc.Length / 2 << 3);
            Array.Copy(epc, 0, tag.Epc, 4, epc.Length);
            tag.UpdateCrc();
            return tag;
        }

        internal byte[] Bank(BankType bank)
        {
            switch (bank)
            {
                case BankType.Reserved: return Reserved;
                case BankType.EPC: return Epc;
                case BankType.TID: return Tid;
                default: return User;
            }
        }

        internal byte[] PC => Epc.Skip(2).Take(2).ToArray();

        internal byte[] EpcId => Epc.Skip(4).Take((Epc[2] >> 3) * 2).ToArray();

        internal uint KillPassword => Word32(0);

        internal uint AccessPassword => Word32(4);

        private uint Word32(int at) => (uint)(Reserved[at] << 24 | Reserved[at + 1] << 16 | Reserved[at + 2] << 8 | Reserved[at + 3]);

        /// <summary>
        /// StoredCRC over PC and EPC: CRC-16/CCITT, preset 0xFFFF, sent inverted.
        /// </summary>
        internal void UpdateCrc()
        {
            int crc = 0xFFFF;
            for (int i = 2; i < 4 + (Epc[2] >> 3) * 2 && i < Epc.Length; i++)
            {
                crc ^= Epc[i] << 8;
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (crc << 1 ^ 0x1021) & 0xFFFF : crc << 1 & 0xFFFF;
            }
            crc = ~crc & 0xFFFF;
            Epc[0] = (byte)(crc >> 8);
            Epc[1] = (byte)crc;
        }

        /// <summary>
        /// Whether words [start, start + words) of the bank may be read or written with the given
        /// access password. A wrong non-zero password is refused. A locked area opens only to its
        /// own non-zero access password; a perma-locked one never. EPC, TID and User stay readable
        /// whatever their lock.
        /// </summary>
        internal ResultCode Check(uint password, BankType bank, int start, int words, bool write)
        {
            if (password != 0 && password != AccessPassword)
                return ResultCodeConvert.ValueOf(DataReplyTagAccessErrorCode.Sequence_Invalid_Access_Password);
            if ((start + words) * 2 > Bank(bank).Length)
                return ResultCode.MemoryOverrun;
            var areas = bank == BankType.Reserved
                ? Enumerable.Range(start, words).Select(w => w < 2 ? 0 : 1).Distinct()
                : new[] { (int)bank + 1 };
            foreach (int area in areas)
            {
                if (!write && area > 1)
                    continue;
                if (Locks[area] == LockStateIncPerma.PermaLock || (Locks[area] == LockStateIncPerma.Lock && password == 0))
                    return ResultCode.MemoryLocked;
            }
            return ResultCode.NoError;
        }
    }

    /// <summary>
    /// The module behind one open connection: its settings memory (RAM and flash), carrier, select
    /// mask and tag field. Events of one module are raised in order on a background task.
    /// </summary>
    internal class SimulatedModule
    {
        internal const string ModelName = "RM300P";
        internal const string SerialNumber = "RM300P00000001";
        internal const string FirmwareVersion = "1.0.0";
        internal const string SdkVersion = "1.0.0";
        internal const int AmbientTemp = 250;
        internal const int PATemp = 300;
        const int ContinuousRoundGap = 100;

        static readonly Dictionary<IntPtr, SimulatedModule> Modules = new Dictionary<IntPtr, SimulatedModule>();
        static int _lastHandle;

        readonly object _sync = new object();
        readonly IntPtr _handle;
        readonly List<SimTag> _tags;
        Dictionary<string, object> _ram = new Dictionary<string, object>();
        Dictionary<string, object> _flash = new Dictionary<string, object>();
        Task _events = Task.CompletedTask;
        readonly ManualResetEventSlim _inventoryFinished = new ManualResetEventSlim(true);
        bool _inventoryActive;
        volatile bool _cancel;
        int _runnerThread;
        bool _cwOn;
        DateTime _txUntil = DateTime.MinValue;
        BankType _maskBank;
        int _maskStart;
        int _maskBits;
        byte[] _mask;

        SimulatedModule(IntPtr handle, uint baudRate)
        {
            _handle = handle;
            _ram[nameof(rfid_UartBaudRate)] = _flash[nameof(rfid_UartBaudRate)] = baudRate;
            _tags = LoadTags();
        }

        /// <summary>
        /// The tags in the text file named by TAGACCESS_STANDIN_TAGS, one a line; no file, no tags.
        /// </summary>
        static List<SimTag> LoadTags()
        {
            string path = Environment.GetEnvironmentVariable("TAGACCESS_STANDIN_TAGS");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new List<SimTag>();
            return File.ReadAllLines(path).Where(l => l.Trim().Length > 0).Select(SimTag.Parse).Where(t => t != null).ToList();
        }

        internal static byte[] Hex(string hex)
        {
            try
            {
                return hex == null ? null : Convert.FromHexString(hex);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        internal static IntPtr Open(uint baudRate)
        {
            lock (Modules)
            {
                var handle = new IntPtr(++_lastHandle);
                Modules[handle] = new SimulatedModule(handle, baudRate);
                return handle;
            }
        }

        internal static bool Close(IntPtr handle)
        {
            SimulatedModule module;
            lock (Modules)
            {
                if (!Modules.TryGetValue(handle, out module))
                    return false;
                Modules.Remove(handle);
            }
            module.Cancel();
            module.CarrierOff();
            return true;
        }

        internal static SimulatedModule Find(IntPtr handle)
        {
            lock (Modules)
            {
                Modules.TryGetValue(handle, out SimulatedModule module);
                return module;
            }
        }

        // ---------------- settings memory ----------------------

        internal T Get<T>(string key, T initial)
        {
            lock (_sync)
            {
                return _ram.TryGetValue(key, out object value) ? (T)value : initial;
            }
        }

        /// <summary>
        /// A setting goes to RAM, and to flash too unless the storage mode is RAM only. The storage
        /// mode itself is always kept in flash.
        /// </summary>
        internal void Set(string key, object value)
        {
            lock (_sync)
            {
                _ram[key] = value;
                if (key == nameof(rfid_CfgStorageMode) || Get(nameof(rfid_CfgStorageMode), CfgStorageMode.SaveToRamAndFlashMode) == CfgStorageMode.SaveToRamAndFlashMode)
                    _flash[key] = value;
            }
        }

        T Setting<T>(rfid_Setting<T> setting)
        {
            setting.Fetch(_handle);
            return setting.Value;
        }

        /// <summary>
        /// A reboot stops every operation and reloads the settings from flash; a factory reset also
        /// wipes flash, so every setting is back at its default.
        /// </summary>
        internal RESPONSE_ERRCODE Reset(ResetType resetType)
        {
            Cancel();
            CarrierOff();
            lock (_sync)
            {
                if (resetType == ResetType.FactoryReset)
                    _flash.Clear();
                _ram = new Dictionary<string, object>(_flash);
                _mask = null;
            }
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }

        // ---------------- carrier ----------------------

        bool Busy => _inventoryActive || _cwOn || DateTime.Now < _txUntil;

        /// <summary>
        /// Without a duration the carrier stays on until CarrierOff.
        /// </summary>
        internal RESPONSE_ERRCODE CarrierOn(TimeSpan? duration)
        {
            lock (_sync)
            {
                if (_inventoryActive)
                    return RESPONSE_ERRCODE.RESPONSE_BUSY;
                if (duration == null)
                    _cwOn = true;
                else
                    _txUntil = DateTime.Now + duration.Value;
                return RESPONSE_ERRCODE.RESPONSE_OK;
            }
        }

        internal RESPONSE_ERRCODE CarrierOff()
        {
            lock (_sync)
            {
                _cwOn = false;
                _txUntil = DateTime.MinValue;
                return RESPONSE_ERRCODE.RESPONSE_OK;
            }
        }

        // ---------------- select mask ----------------------

        /// <summary>
        /// Clear removes the mask; every other mode makes it the one mask later inventories and
        /// accesses go by. Target, action and truncate are not modelled.
        /// </summary>
        internal RESPONSE_ERRCODE Select(NativeStructs.SelectParms parms, string data)
        {
            lock (_sync)
            {
                if (parms.mode == TagSelectMode.Clear)
                {
                    _mask = null;
                    return RESPONSE_ERRCODE.RESPONSE_OK;
                }
                byte[] mask = Hex(data != null && data.Length % 2 != 0 ? data + "0" : data);
                if (mask == null || mask.Length * 8 < parms.bitLength)
                    return RESPONSE_ERRCODE.RESPONSE_INVALID_PARAMETER;
                _maskBank = parms.memoryBank;
                _maskStart = parms.startAddress;
                _maskBits = parms.bitLength;
                _mask = mask;
                return RESPONSE_ERRCODE.RESPONSE_OK;
            }
        }

        static int Bit(byte[] data, int index) => data[index >> 3] >> (7 - (index & 7)) & 1;

        bool Selected(SimTag tag)
        {
            if (_mask == null)
                return true;
            byte[] bank = tag.Bank(_maskBank);
            if (_maskStart + _maskBits > bank.Length * 8)
                return false;
            for (int i = 0; i < _maskBits; i++)
                if (Bit(bank, _maskStart + i) != Bit(_mask, i))
                    return false;
            return true;
        }

        // ---------------- inventory ----------------------

        void Post(Action action)
        {
            lock (_sync)
            {
                _events = _events.ContinueWith(_ => action(), TaskScheduler.Default);
            }
        }

        /// <summary>
        /// Starts an inventory and returns at once. The module reports Inventory6c, then one tag
        /// read per selected tag and round; a single round (NonContinuous) ends by itself with
        /// Stop, a continuous one runs until cancelled; InventoryDone comes last. With user data,
        /// the bank data read from each tag takes the TID's place in the tag read.
        /// </summary>
        internal RESPONSE_ERRCODE Inventory(NativeStructs.UserInventoryParms? user)
        {
            bool continuous = Setting(new rfid_OperationMode()) == OperationMode.Continuous;
            lock (_sync)
            {
                if (Busy)
                    return RESPONSE_ERRCODE.RESPONSE_BUSY;
                _inventoryActive = true;
                _cancel = false;
                _inventoryFinished.Reset();
            }
            Post(() => RunInventory(user, continuous));
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }

        void RunInventory(NativeStructs.UserInventoryParms? user, bool continuous)
        {
            bool cancelled;
            _runnerThread = Environment.CurrentManagedThreadId;
            try
            {
                rfid.RaiseActionState(ActionState.Inventory6c);
                do
                {
                    foreach (TagReadEventArgs tagRead in Round(user))
                    {
                        if (_cancel)
                            break;
                        rfid.RaiseTagRead(tagRead);
                    }
                    if (continuous && !_cancel)
                        Thread.Sleep(ContinuousRoundGap);
                } while (continuous && !_cancel);
            }
            finally
            {
                lock (_sync)
                {
                    cancelled = _cancel;
                    _inventoryActive = false;
                    _runnerThread = 0;
                }
                _inventoryFinished.Set();
            }
            if (!cancelled)
                rfid.RaiseActionState(ActionState.Stop);
            rfid.RaiseInventoryDone(new InventoryDoneEventArgs(0, 0, 0));
        }

        /// <summary>
        /// The tag reads of one round, seen on the lowest antenna that is on, at the first channel
        /// of the region.
        /// </summary>
        List<TagReadEventArgs> Round(NativeStructs.UserInventoryParms? user)
        {
            var reads = new List<TagReadEventArgs>();
            byte antenna = 0;
            for (byte id = 1; id < 255 && antenna == 0; id++)
                if (Setting(new rfid_AntennaState(new NativeStructs.AntennaStateParms { antennaId = id })).state == evroBex.AntennaState.On)
                    antenna = id;
            if (antenna == 0)
                return reads;
            bool fastId = Setting(new rfid_FastId()) == FastIdSetting.On;
            short q = Setting(new rfid_Algorithm()).initQ;
            long frequency = ChannelKHz(Setting(new rfid_Region())) * 1000L;
            lock (_sync)
            {
                foreach (SimTag tag in _tags.Where(Selected))
                {
                    byte[] tid = fastId ? tag.Tid : null;
                    if (user.HasValue)
                    {
                        var u = user.Value;
                        byte[] bank = tag.Bank(u.memoryBank);
                        int words = u.wordLength == 0 ? Math.Max(bank.Length / 2 - u.startAddress, 0) : u.wordLength;
                        tid = tag.Check(u.accessPassword, u.memoryBank, u.startAddress, words, false) == ResultCode.NoError
                            ? bank.Skip(u.startAddress * 2).Take(words * 2).ToArray() : null;
                    }
                    reads.Add(new TagReadEventArgs(tag.EpcId, tid, tag.PC, antenna, frequency, -550, q));
                }
            }
            return reads;
        }

        static uint ChannelKHz(Region region)
        {
            switch (region)
            {
                case Region.ETSI: return 865700;
                case Region.Japan: return 916800;
                case Region.Taiwan: return 922250;
                default: return 902750;
            }
        }

        /// <summary>
        /// Stops a running inventory and, unless called from the inventory's own event handlers,
        /// waits until its rounds have ended.
        /// </summary>
        internal RESPONSE_ERRCODE Cancel()
        {
            bool wait;
            lock (_sync)
            {
                _cancel = true;
                wait = _inventoryActive && _runnerThread != Environment.CurrentManagedThreadId;
            }
            if (wait)
                _inventoryFinished.Wait(TimeSpan.FromSeconds(5));
            return RESPONSE_ERRCODE.RESPONSE_OK;
        }

        // ---------------- tag access ----------------------

        /// <summary>
        /// Runs one access on the first selected tag. The command is accepted at once; the outcome
        /// (NoTagReply when no tag answers) comes as an access result on the event task, carrying
        /// the EPC the tag had when it was addressed.
        /// </summary>
        internal RESPONSE_ERRCODE Access(ActionState state, BankType bank, Func<SimTag, (ResultCode, byte[])> access)
        {
            lock (_sync)
            {
                if (Busy)
                    return RESPONSE_ERRCODE.RESPONSE_BUSY;
                SimTag tag = _tags.FirstOrDefault(Selected);
                ResultCode code = ResultCodeConvert.ValueOf(DataReplyTagAccessErrorCode.Sequence_TAG_Not_Found);
                byte[] data = null;
                byte[] epc = tag?.EpcId;
                if (tag != null)
                    (code, data) = access(tag);
                Post(() => rfid.RaiseAccessResult(new AccessResultEventArgs(epc, data, code, state, bank)));
                return RESPONSE_ERRCODE.RESPONSE_OK;
            }
        }

        internal RESPONSE_ERRCODE Read(NativeStructs.ReadParms p)
        {
            return Access(ActionState.ReadMemory6c, p.memoryBank, tag =>
            {
                byte[] bank = tag.Bank(p.memoryBank);
                int words = p.wordLength == 0 ? Math.Max(bank.Length / 2 - p.startAddress, 0) : p.wordLength;
                ResultCode code = tag.Check(p.accessPassword, p.memoryBank, p.startAddress, words, false);
                return (code, code == ResultCode.NoError ? bank.Skip(p.startAddress * 2).Take(words * 2).ToArray() : null);
            });
        }

        /// <summary>
        /// The data must be exactly wordLength words of hex, or the command is refused as an
        /// invalid parameter.
        /// </summary>
        internal RESPONSE_ERRCODE Write(NativeStructs.WriteParms p, string data, ActionState state)
        {
            byte[] bytes = Hex(data);
            if (bytes == null || p.wordLength == 0 || bytes.Length != p.wordLength * 2)
                return RESPONSE_ERRCODE.RESPONSE_INVALID_PARAMETER;
            return Access(state, p.memoryBank, tag =>
            {
                ResultCode code = tag.Check(p.accessPassword, p.memoryBank, p.startAddress, p.wordLength, true);
                if (code != ResultCode.NoError)
                    return (code, null);
                Array.Copy(bytes, 0, tag.Bank(p.memoryBank), p.startAddress * 2, bytes.Length);
                if (p.memoryBank == BankType.EPC)
                    tag.UpdateCrc();
                return (code, bytes);
            });
        }

        /// <summary>
        /// A tag with a zero kill password cannot be killed; a killed tag leaves the field.
        /// </summary>
        internal RESPONSE_ERRCODE Kill(NativeStructs.KillParms p)
        {
            return Access(ActionState.Kill, BankType.Reserved, tag =>
            {
                if (tag.KillPassword == 0)
                    return (ResultCodeConvert.ValueOf(DataReplyTagAccessErrorCode.Sequence_Zero_Kill_Password), null);
                if (tag.KillPassword != p.killPassword)
                    return (ResultCodeConvert.ValueOf(DataReplyTagAccessErrorCode.Sequence_Invalid_Access_Password), null);
                _tags.Remove(tag);
                return (ResultCode.NoError, null);
            });
        }

        /// <summary>
        /// Locking needs the tag's access password (zero for a tag without one). A perma-locked or
        /// perma-unlocked area keeps its state: changing it fails and nothing is applied.
        /// </summary>
        internal RESPONSE_ERRCODE Lock(NativeStructs.LockParms p)
        {
            LockStateIncPerma[] actions = { p.killPasswordAction, p.accessPasswordAction, p.epcMemoryAction, p.tidMemoryAction, p.userMemoryAction };
            return Access(ActionState.Lock, BankType.Reserved, tag =>
            {
                if (p.accessPassword != tag.AccessPassword)
                    return (ResultCodeConvert.ValueOf(DataReplyTagAccessErrorCode.Sequence_Invalid_Access_Password), null);
                for (int i = 0; i < actions.Length; i++)
                {
                    var current = tag.Locks[i];
                    if (actions[i] != LockStateIncPerma.NoChanged && actions[i] != current
                        && (current == LockStateIncPerma.PermaLock || current == LockStateIncPerma.PermaUnlock))
                        return (ResultCode.MemoryLocked, null);
                }
                for (int i = 0; i < actions.Length; i++)
                    if (actions[i] != LockStateIncPerma.NoChanged)
                        tag.Locks[i] = actions[i];
                return (ResultCode.NoError, null);
            });
        }
    }
}
