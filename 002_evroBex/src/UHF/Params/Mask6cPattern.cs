using System;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 掩码图案类
    /// </summary>
    public class Mask6cPattern
    {
        /// <summary>
        /// 掩码图案
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// 掩码长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Mask6cPattern类构造函数
        /// </summary>
        public Mask6cPattern()
        {
            // An empty pattern of length 0 stands for the empty default.
            Pattern = "";
            Length = 0;
        }

        /// <summary>
        /// Mask6cPattern类重载构造函数
        /// </summary>
        public Mask6cPattern(string pattern, int length)
        {
            // Stored as given; length is not checked against the pattern.
            Pattern = pattern;
            Length = length;
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // Prints the pattern, then the length.
            return String.Format("{0}, {1}", Pattern, Length);
        }
    }
}
