/*
 * Converts hex or binary digit strings into byte arrays, padding on the right to whole bytes.
 */
namespace evroBex.Util.Diagnotics
{
    public class StringUtil
    {
        private static readonly int EVEN = 2;

        private static readonly int BIT_LENGTH = 8;

        public static bool IsNullOrEmpty(string str)
        {
            return str == null || str.Length == 0;
        }

        /// <summary>
        /// 将字符串转换为字节数组
        /// </summary>
        public static byte[] ToBytes(string hex)
        {
            if (IsNullOrEmpty(hex))
            {
                return null;
            }

            // Odd-length input gets a trailing zero digit, so "ABC" becomes "ABC0" and yields
            // 0xAB, 0xC0. Null or empty input returns null, and a non-hex character makes
            // Convert.ToInt32 throw FormatException.
            if (hex.Length % EVEN > 0)
            {
                hex += "0";
            }

            int dataLength = hex.Length / EVEN;
            byte[] data = new byte[dataLength];

            for (int i = 0; i < dataLength; i++)
            {
                data[i] = (byte)System.Convert.ToInt32(hex.Substring(EVEN * i, EVEN), 16);
            }

            return data;
        }

        /// <summary>
        /// 将字符串转换为字节数组
        /// </summary>
        public static byte[] ToBytes(string value, int radix)
        {
            if (IsNullOrEmpty(value))
            {
                return null;
            }

            switch (radix)
            {
                case 2:
                    // Pads binary text with trailing zeros to a multiple of 8; for example, "101"
                    // becomes "10100000", which is one byte, 0xA0.
                    while (value.Length % BIT_LENGTH > 0)
                    {
                        value += "0";
                    }

                    int bitResultCount = value.Length / BIT_LENGTH;
                    byte[] bitResults = new byte[bitResultCount];

                    for (int i = 0; i < bitResultCount; i++)
                    {
                        bitResults[i] = (byte)System.Convert.ToInt32(value.Substring(BIT_LENGTH * i, BIT_LENGTH), 2);
                    }

                    return bitResults;

                case 16:

                    return ToBytes(value);
            }

            // Any radix other than 2 or 16 returns null.
            return null;
        }
    }
}
