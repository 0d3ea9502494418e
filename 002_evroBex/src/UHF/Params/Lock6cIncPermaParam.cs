/*
 * Holds one LockStateIncPerma per tag target, in the fixed order kill password, access password,
 * EPC, TID, user. Each slot is exposed as a named property over a shared five-entry array. The
 * default constructor marks every slot NoChanged, the other stores the five given states, and
 * ToString prints them in the same order.
 */
namespace evroBex.UHF.Params
{
    /// <summary>
    /// 一把永久锁，其余均为可逆锁
    /// * <b>KILL_PASSWORD:</b>目标：Reserved区
    /// * <b>ACCESS_PASSWORD:</b>目标：Reserved区
    /// * <b>EPC:</b>目标：EPC区
    /// * <b>TID:</b>目标：TID区(无用)
    /// * <b>USER：</b>目标：USER区
    /// </summary>
    public class Lock6cIncPermaParam
    {
        /// <summary>
        /// Slot positions in _lockState. This order fixes the order used by the constructors,
        /// properties and ToString, and MAX_LOCK must equal the slot count.
        /// </summary>
        private const int INDEX_KILL_PASSWORD = 0;
        private const int INDEX_ACCESS_PASSWORD = 1;
        private const int INDEX_EPC = 2;
        private const int INDEX_TID = 3;
        private const int INDEX_USER = 4;
        private const int MAX_LOCK = 5;

        /// <summary>
        /// Readonly only fixes the array reference; the property setters still change its entries
        /// in place.
        /// </summary>
        private readonly LockStateIncPerma[] _lockState;

        /// <summary>
        /// Lock6cIncPermaParam类构造函数
        /// </summary>
        public Lock6cIncPermaParam()
        {
            // Every target starts as NoChanged, so a caller that then sets only EPC leaves the
            // other four at NoChanged.
            _lockState = new LockStateIncPerma[] {
                LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged, LockStateIncPerma.NoChanged };
        }

        /// <summary>
        /// Lock6cIncPermaParam类重载构造函数
        /// </summary>
        /// <param name="killPassword">KILL锁状态</param>
        /// <param name="accessPassword">ACCESS锁状态</param>
        /// <param name="epc">EPC锁状态</param>
        /// <param name="tid">TID锁状态</param>
        /// <param name="user">USER锁状态</param>
        public Lock6cIncPermaParam(LockStateIncPerma killPassword, LockStateIncPerma accessPassword, LockStateIncPerma epc, LockStateIncPerma tid, LockStateIncPerma user)
        {
            // The array is sized by MAX_LOCK and then filled slot by slot, so all five entries
            // come from the arguments.
            _lockState = new LockStateIncPerma[MAX_LOCK];
            _lockState[INDEX_KILL_PASSWORD] = killPassword;
            _lockState[INDEX_ACCESS_PASSWORD] = accessPassword;
            _lockState[INDEX_EPC] = epc;
            _lockState[INDEX_TID] = tid;
            _lockState[INDEX_USER] = user;
        }

        /// <summary>
        /// KILL锁状态
        /// </summary>
        public LockStateIncPerma KillPassword
        {
            // Each property reads and writes its fixed slot directly, with no check on the value.
            get { return _lockState[INDEX_KILL_PASSWORD]; }
            set { _lockState[INDEX_KILL_PASSWORD] = value; }
        }

        /// <summary>
        /// ACCESS锁状态
        /// </summary>
        public LockStateIncPerma AccessPassword
        {
            get { return _lockState[INDEX_ACCESS_PASSWORD]; }
            set { _lockState[INDEX_ACCESS_PASSWORD] = value; }
        }

        /// <summary>
        /// EPC锁状态
        /// </summary>
        public LockStateIncPerma EPC
        {
            get { return _lockState[INDEX_EPC]; }
            set { _lockState[INDEX_EPC] = value; }
        }

        /// <summary>
        /// TID锁状态
        /// </summary>
        public LockStateIncPerma TID
        {
            get { return _lockState[INDEX_TID]; }
            set { _lockState[INDEX_TID] = value; }
        }

        /// <summary>
        /// USER锁状态
        /// </summary>
        public LockStateIncPerma User
        {
            get { return _lockState[INDEX_USER]; }
            set { _lockState[INDEX_USER] = value; }
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // With the default constructor this yields NoChanged five times, comma separated.
            return string.Format("{0}, {1}, {2}, {3}, {4}", _lockState[INDEX_KILL_PASSWORD],
                                                            _lockState[INDEX_ACCESS_PASSWORD],
                                                            _lockState[INDEX_EPC], _lockState[INDEX_TID],
                                                            _lockState[INDEX_USER]);
        }
    }
}
