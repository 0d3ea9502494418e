namespace evroBex
{
    public enum LockState : byte
    {
        /// <summary>
        /// Zero leaves the lock state unchanged, unlike LockStateIncPerma where zero unlocks.
        /// </summary>
        NoChanged = 0x00,
        Unlock = 0x01,
        Lock = 0x02,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Locked = Lock,
        Unlocked = Unlock
    }
}
