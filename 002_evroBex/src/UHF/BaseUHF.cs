/*
 * Defines the contract that UHF module front ends implement over a BaseReader. Inventory, memory
 * read and write, lock and kill operations each return a ResultCode, and radio and inventory
 * settings are exposed as abstract properties. Results flow back to callers through the public
 * delegate fields, which subclasses raise through the protected Trigger methods. Incoming device
 * data enters through PumpEvent and is forwarded to _module. That field stays null until a
 * subclass assigns it, and until then such data is dropped.
 */
using evroBex.Params;
using evroBex.Reader;
using evroBex.UHF.Module;
using evroBex.UHF.Params;
using evroBex.Util;

namespace evroBex.UHF
{
    public abstract class BaseUHF : BaseDisposable
    {
        /// <summary>
        /// An instance field rather than a constant, so each subclass can assign its own log tag.
        /// </summary>
        protected string TAG = "BaseUHF";

        /// <summary>
        /// These are public delegate fields rather than events, so outside code can replace or
        /// clear them with = as well as add handlers with +=.
        /// </summary>
        public System.EventHandler<TagReadEventArgs> TagReadEvent;
        public System.EventHandler<AccessResultEventArgs> AccessResultEvent;
        public System.EventHandler<InventoryDoneEventArgs> InventoryDoneEvent;
        public System.EventHandler<double> ProgressRateEvent;
        internal System.EventHandler<ActionState> ActionStateEvent;

        /// <summary>
        /// Reports None while no module object has been assigned.
        /// </summary>
        internal ModuleUHFType ModuleUHFType
        {
            get
            {
                if (_module != null)
                {
                    return _module.ModuleUHFType;
                }
                return ModuleUHFType.None;
            }
        }

        protected BaseModuleUHF _module;

        protected BaseReader _reader;

        public BaseUHF(BaseReader reader)
        {
            this._reader = reader;
        }

        /// <summary>
        /// Runs Dispose(false). The base Dispose(bool) does nothing, so any cleanup must come from
        /// a subclass override.
        /// </summary>
        ~BaseUHF()
        {
            Dispose(false);
        }

        internal abstract bool InitModule();

        /// <summary>
        /// Forwards a sub-command and its payload to the current module. With no module the data is
        /// discarded silently.
        /// </summary>
        internal void PumpEvent(int subCmd, object data)
        {
            if (_module != null)
            {
                _module.PumpEvent(subCmd, data);
            }
        }

        /// <summary>
        /// Each Trigger method uses a null-conditional invoke, so raising an event with no
        /// subscriber does nothing.
        /// </summary>
        protected void TriggerTagReadEvent(TagReadEventArgs args)
        {
            TagReadEvent?.Invoke(this, args);
        }

        protected void TriggerAccessResultEvent(AccessResultEventArgs args)
        {
            AccessResultEvent?.Invoke(this, args);
        }

        protected void TriggerInventoryDoneEvent(InventoryDoneEventArgs args)
        {
            InventoryDoneEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Progress and action-state events are raised with a null sender, while the tag, access
        /// and inventory-done events pass this instance.
        /// </summary>
        protected void TriggerProgressRateEvent(double args)
        {
            ProgressRateEvent?.Invoke(null, args);
        }

        protected void TriggerActionStateEvent(ActionState args)
        {
            ActionStateEvent?.Invoke(null, args);
        }

        public abstract ResultCode Inventory6c();

        public abstract ResultCode Inventory6c(BankType bankType, int offset, int length, string password);

        public abstract ResultCode ReadMemory6c(BankType bankType, int offset, int length, string password);

        public abstract ResultCode WriteMemory6c(BankType bank, int offset, string data, string password);

        public abstract ResultCode WriteMemory6c(BankType bank, int offset, int length, string data, string password);

        public abstract ResultCode WriteBlockMemory6c(BankType bank, int offset, int length, string data, string password);

        public abstract ResultCode Lock6c(Lock6cParam param, string password);

        public abstract ResultCode PermaLock6c(PermaLock6cParam param, string password);

        public abstract ResultCode Lock6cIncPerma(Lock6cIncPermaParam param, string accessPassword);

        public abstract ResultCode Kill6c(string password);

        public abstract ResultCode Stop();

        internal abstract string Version { get; }
        public abstract PowerRange PowerRange { get; }

        public abstract int Power { get; set; }

        public abstract bool ContinuousMode { get; set; }

        public abstract GlobalBandType GlobalBand { get; set; }

        public abstract System.Collections.Generic.List<GlobalBandType> SupportedGlobalBand { get; }

        public abstract System.Collections.Generic.List<Region> SupportedRegion { get; }

        public abstract int InventoryTime { get; set; }

        public abstract int IdleTime { get; set; }

        public abstract AlgorithmType AlgorithmType { get; set; }

        public abstract int StartQ { get; set; }

        public abstract int MinQ { get; set; }

        public abstract int MaxQ { get; set; }

        public abstract Target Target { get; set; }

        public abstract Session Session { get; set; }

        /// <summary>
        /// Select masks are addressed by slot index. Each field of a slot can be read or set on its
        /// own, or the whole slot can be handled at once through SetSelectMask6c and
        /// GetSelectMask6c.
        /// </summary>
        public abstract bool GetSelectMask6cEnabled(int index);

        public abstract void SetSelectMask6cEnabled(int index, bool enabled);

        public abstract Mask6cTarget GetSelectMask6cTarget(int index);

        public abstract void SetSelectMask6cTarget(int index, Mask6cTarget target);

        public abstract Mask6cAction GetSelectMask6cAction(int index);

        public abstract void SetSelectMask6cAction(int index, Mask6cAction action);

        public abstract BankType GetSelectMask6cBank(int index);

        public abstract void SetSelectMask6cBank(int index, BankType bank);

        public abstract int GetSelectMask6cOffset(int index);

        public abstract void SetSelectMask6cOffset(int index, int offset);

        public abstract Mask6cPattern GetSelectMask6cPattern(int index);

        public abstract void SetSelectMask6cPattern(int index, Mask6cPattern pattern);

        public abstract void SetSelectMask6c(int index, SelectMask6cParam param);

        /// <summary>
        /// This overload takes the select settings directly and returns a ResultCode, while the
        /// index-based overload returns nothing.
        /// </summary>
        public abstract ResultCode SetSelectMask6c(TagSelectMode mode, Mask6cTarget target, Mask6cAction action, TagSelectTruncate truncate, BankType memoryBank, ushort startAddress, byte length, string data);

        public abstract SelectMask6cParam GetSelectMask6c(int index);

        public abstract int SelectMask6cMaxSize { get; }

        public abstract Encoding Encoding { get; set; }

        public abstract TARIType TARI { get; set; }

        public abstract BLFType BLF { get; set; }
        public abstract bool ToggleTarget { get; set; }

        public abstract bool FastMode { get; set; }

        public abstract int ModuleProfile { get; set; }
        public abstract PowerMode PowerMode { get; set; }

        public abstract RFIDConfig RFIDConfig { get; set; }
    }
}
