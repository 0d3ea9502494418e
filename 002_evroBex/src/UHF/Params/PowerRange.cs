using System;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 功率范围类
    /// </summary>
    public class PowerRange
    {
        /// <summary>
        /// 最小值
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// PowerRange类构造函数
        /// </summary>
        public PowerRange()
        {
            // Zero for both bounds is the unset default.
            Min = 0;
            Max = 0;
        }

        /// <summary>
        /// PowerRange类重载构造函数
        /// </summary>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public PowerRange(int min, int max)
        {
            // Values are stored as given; min is not checked against max.
            Min = min;
            Max = max;
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // Prints min, then max.
            return String.Format("{0}, {1}", Min, Max);
        }
    }
}
