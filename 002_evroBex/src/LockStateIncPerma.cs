namespace evroBex
{
    public enum LockStateIncPerma : byte
    {
        /// <summary>
        /// NoChanged is 4 here, not 0 as in LockState.
        /// </summary>
        Unlock = 0x00,
        PermaUnlock = 0x01,
        Lock = 0x02,
        PermaLock = 0x03,
        NoChanged = 0x04,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        Locked = Lock,
        Unlocked = Unlock,
        PermaLocked = PermaLock,
        PermaUnlocked = PermaUnlock
    }
}
