/*
 * Holds one LockState per tag target (kill password, access password, EPC, TID, user) and encodes
 * them through ToMask as a 24-digit binary string passed to StringUtil.ToBytes. PermaLock and
 * PermaUnlock pack the Lock and Unlock targets into five-bit sets the same way, with kill in bit 4
 * and user in bit 0. ToMask combines these sets into ten mask digits, ten action digits and four
 * trailing zeros.
 */
using System.Text;
using evroBex.Util.Diagnotics;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 永久锁操作参数设置
    /// * <b>KILL_PASSWORD:</b>目标：Reserved区
    /// * <b>ACCESS_PASSWORD:</b>目标：Reserved区
    /// * <b>EPC:</b>目标：EPC区
    /// * <b>TID:</b>目标：TID区(无用)
    /// </summary>
    public class PermaLock6cParam
    {
        private const int INDEX_KILL_PASSWORD = 0;
        private const int INDEX_ACCESS_PASSWORD = 1;
        private const int INDEX_EPC = 2;
        private const int INDEX_TID = 3;
        private const int INDEX_USER = 4;
        private const int MAX_LOCK = 5;

        private readonly LockState[] _lockState;

        /// <summary>
        /// PermaLock6cParam类构造函数
        /// </summary>
        public PermaLock6cParam()
        {
            // Entries start at the LockState zero value.
            _lockState = new LockState[MAX_LOCK];
        }

        /// <summary>
        /// PermaLock6cParam类重载构造函数
        /// </summary>
        /// <param name="killPassword">KILL锁状态</param>
        /// <param name="accessPassword">ACCESS锁状态</param>
        /// <param name="epc">EPC锁状态</param>
        /// <param name="tid">TID锁状态</param>
        /// <param name="user">USER锁状态</param>
        public PermaLock6cParam(LockState killPassword, LockState accessPassword, LockState epc, LockState tid, LockState user)
        {
            _lockState = new LockState[MAX_LOCK];
            _lockState[INDEX_KILL_PASSWORD] = killPassword;
            _lockState[INDEX_ACCESS_PASSWORD] = accessPassword;
            _lockState[INDEX_EPC] = epc;
            _lockState[INDEX_TID] = tid;
            _lockState[INDEX_USER] = user;
        }

        /// <summary>
        /// KILL锁状态
        /// </summary>
        public LockState KillPassword
        {
            get { return _lockState[INDEX_KILL_PASSWORD]; }
            set { _lockState[INDEX_KILL_PASSWORD] = value; }
        }

        /// <summary>
        /// ACCESS锁状态
        /// </summary>
        public LockState AccessPassword
        {
            get { return _lockState[INDEX_ACCESS_PASSWORD]; }
            set { _lockState[INDEX_ACCESS_PASSWORD] = value; }
        }

        /// <summary>
        /// EPC锁状态
        /// </summary>
        public LockState EPC
        {
            get { return _lockState[INDEX_EPC]; }
            set { _lockState[INDEX_EPC] = value; }
        }

        /// <summary>
        /// TID锁状态
        /// </summary>
        public LockState TID
        {
            get { return _lockState[INDEX_TID]; }
            set { _lockState[INDEX_TID] = value; }
        }

        /// <summary>
        /// USER锁状态
        /// </summary>
        public LockState User
        {
            get { return _lockState[INDEX_USER]; }
            set { _lockState[INDEX_USER] = value; }
        }

        /// <summary>
        /// Shifts left before each slot, so with kill and EPC locked the result is binary 10100,
        /// which is 20.
        /// </summary>
        private int PermaLock()
        {
            int b = 0;
            for (int i = 0; i < MAX_LOCK; i++)
            {
                b = b << 1;
                int temp = (_lockState[i] == LockState.Lock) ? 1 : 0;
                b |= temp;
            }
            return b;
        }

        /// <summary>
        /// Same walk as PermaLock, but sets a bit for each target in the Unlock state.
        /// </summary>
        private int PermaUnlock()
        {
            int b = 0;
            for (int i = 0; i < MAX_LOCK; i++)
            {
                b = b << 1;
                int temp = (_lockState[i] == LockState.Unlock) ? 1 : 0;
                b |= temp;
            }
            return b;
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}, {4}", _lockState[INDEX_KILL_PASSWORD],
                                                            _lockState[INDEX_ACCESS_PASSWORD],
                                                            _lockState[INDEX_EPC], _lockState[INDEX_TID],
                                                            _lockState[INDEX_USER]);
        }

        public byte[] ToMask()
        {
            int b = PermaLock();
            int u = PermaUnlock();

            // m flags each target that is Lock or Unlock; a target in any other state gives 00 in
            // both parts.
            int m = b | u;

            StringBuilder sb_mask = new StringBuilder();
            StringBuilder sb_action = new StringBuilder();
            // Front inserts write the targets from user back to kill, leaving the strings in
            // kill-first order. For each target, the mask part gets its m bit twice, and the
            // action part gets its b bit followed by its m bit.
            for (int i = 0; i < MAX_LOCK; i++)
            {
                sb_mask.Insert(0, m & 0x01);
                sb_action.Insert(0, m & 0x01);

                sb_mask.Insert(0, m & 0x01);
                sb_action.Insert(0, b & 0x01);

                b = b >> 1;
                m = m >> 1;
            }

            // Example: kill Lock and EPC Unlock give mask 1100110000 and action 1100010000, then
            // 0000. A Lock target is 11 in both parts; an Unlock target is 11 in the mask and 01
            // in the action.
            return StringUtil.ToBytes(sb_mask.ToString() + sb_action.ToString() + "0000", 2);
        }
    }
}
