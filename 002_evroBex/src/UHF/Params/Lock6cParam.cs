/*
 * Holds one LockState per tag target (kill password, access password, EPC, TID, user) and turns
 * them into a lock mask through ToMask. ToMask builds two five-bit sets, one for targets in the
 * Lock state and one for targets in the Unlock state. It then writes a 24-digit binary string of
 * ten mask digits, ten action digits and four zeros, and converts it with StringUtil.ToBytes.
 */
using System.Text;
using evroBex.Util.Diagnotics;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 锁操作参数设置
    /// * <b>KILL_PASSWORD:</b>目标：Reserved区
    /// * <b>ACCESS_PASSWORD:</b>目标：Reserved区
    /// * <b>EPC:</b>目标：EPC区
    /// * <b>TID:</b>目标：TID区(无用)
    /// </summary>
    public class Lock6cParam
    {
        private const int INDEX_KILL_PASSWORD = 0;
        private const int INDEX_ACCESS_PASSWORD = 1;
        private const int INDEX_EPC = 2;
        private const int INDEX_TID = 3;
        private const int INDEX_USER = 4;
        private const int MAX_LOCK = 5;

        private readonly LockState[] _lockState;

        /// <summary>
        /// Lock6cParam类构造函数
        /// </summary>
        public Lock6cParam()
        {
            // Entries start at the LockState zero value, whatever member that is.
            _lockState = new LockState[MAX_LOCK];
        }

        /// <summary>
        /// Lock6cParam类重载构造函数
        /// </summary>
        /// <param name="killPassword">KILL锁状态</param>
        /// <param name="accessPassword">ACCESS锁状态</param>
        /// <param name="epc">EPC锁状态</param>
        /// <param name="tid">TID锁状态</param>
        /// <param name="user">USER锁状态</param>
        public Lock6cParam(LockState killPassword, LockState accessPassword, LockState epc, LockState tid, LockState user)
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
        /// Packs the Lock targets into an int, shifting left before each slot, so the kill password
        /// lands in bit 4 and user in bit 0. For example, kill and user locked gives binary 10001,
        /// which is 17.
        /// </summary>
        private int Lock()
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
        /// Same packing as Lock, but sets a bit for each target in the Unlock state.
        /// </summary>
        private int Unlock()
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

        /// <summary>
        /// 转换为Byte序列
        /// </summary>
        /// <returns>Byte序列</returns>
        public byte[] ToMask()
        {
            int b = Lock();
            int u = Unlock();

            // m marks every target that is either Lock or Unlock; any other state leaves its bit
            // clear in both the mask and the action part.
            int m = b | u;

            StringBuilder sb_mask = new StringBuilder();
            StringBuilder sb_action = new StringBuilder();
            for (int i = 0; i < MAX_LOCK; i++)
            {
                // Each pass inserts at the front, so targets are written from user back to kill
                // and the strings end up in kill-first order. Every target takes two digits: its
                // bit followed by a 0.
                sb_mask.Insert(0, 0);
                sb_action.Insert(0, 0);

                sb_mask.Insert(0, m & 0x01);
                sb_action.Insert(0, b & 0x01);

                b = b >> 1;
                m = m >> 1;
            }

            // Example: kill Lock and EPC Unlock give b 10000 and m 10100, so the string is
            // 1000100000, then 1000000000, then 0000. A Lock target has 1 in both parts; an Unlock
            // target has 1 only in the mask part.
            return StringUtil.ToBytes(sb_mask.ToString() + sb_action.ToString() + "0000", 2);
        }
    }
}
