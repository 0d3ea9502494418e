/*
 * Converts byte arrays to text, either decoding them with the platform's default encoding or
 * writing each byte as two uppercase hex digits.
 */
using System;
using System.Text;

namespace evroBex.Util.Diagnotics
{
    class BitConvert
    {
        static readonly string TAG = "BitConvert";
        private static readonly char[] dic = {
            '0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
        };

        public static bool IsNullOrEmpty(byte[] data)
        {
            return data == null || data.Length == 0;
        }

        public static string ToString(byte[] data)
        {
            return ToString(data, 0, data.Length);
        }

        public static string ToString(byte[] data, int offset, int length)
        {
            // Uses Encoding.Default, so the result depends on the platform's default encoding.
            return System.Text.Encoding.Default.GetString(data, offset, length);
        }

        public static string ToRawString(byte[] data)
        {
            if (IsNullOrEmpty(data))
            {
                return "";
            }

            return ToRawString(data, 0, data.Length);
        }

        /// <summary>
        /// Produces hex with no separators; for example, bytes 0x1F, 0xA0 give "1FA0". Null or
        /// empty input returns an empty string. An offset and length that run past the array are
        /// logged and also give an empty string.
        /// </summary>
        public static string ToRawString(byte[] data, int offset, int length)
        {
            if (IsNullOrEmpty(data))
            {
                return "";
            }

            try
            {
                char[] tmps = new char[length * 2];

                for (int i = 0; i < length; i++)
                {
                    tmps[i * 2] = dic[data[i + offset] >> 4 & 0x0f];
                    tmps[i * 2 + 1] = dic[data[i + offset] & 0x0f];
                }

                return new string(tmps);
            }
            catch (Exception e)
            {
                uniLogger.E(TAG, string.Format("ToRawString([{0}], {1}, {2}) - Get string exception({3})", Dumper.Dump(data), offset, length, e.Message));
                return "";
            }
        }
    }
}
