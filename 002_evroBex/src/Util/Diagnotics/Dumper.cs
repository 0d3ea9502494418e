/*
 * Formats arrays as one-line text for log messages. Bytes appear as space-separated two-digit
 * uppercase hex, ints as comma-separated decimals, and object arrays by element type. Each
 * three-argument overload returns "[NULL]" for a null array. It returns an empty string when the
 * offset falls outside the array, and it trims a length that runs past the end.
 */
using System.Text;

namespace evroBex.Util.Diagnotics
{

    class Dumper
    {
        private static readonly char[] dic = {
            '0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
        };

        public static string Dump(byte[] buf)
        {
            return Dump(buf, 0, buf.Length);
        }

        public static string Dump(byte[] buf, int length)
        {
            return Dump(buf, 0, length);
        }

        /// <summary>
        /// For example, bytes 0x01, 0xAB, 0xFF give "01 AB FF". That is eight characters: three per
        /// byte, minus the separator after the last byte.
        /// </summary>
        public static string Dump(byte[] buf, int offset, int length)
        {
            if (buf == null)
            {
                return "[NULL]";
            }

            if (buf.Length == 0)
            {
                return "";
            }
            
            // The offset must lie inside the array, and a length that is too long is cut to what
            // remains. For example, offset 2 and length 10 on a 4-byte array dump two bytes.
            if (offset >= 0 && offset < buf.Length)
            {
                if (offset + length > buf.Length)
                {
                    length = buf.Length - offset;
                }

                char[] tmps = new char[length * 3 - 1];

                for (int i = 0; i < length; i++)
                {
                    tmps[i * 3] = dic[buf[offset + i] >> 4 & 0x0f];
                    tmps[i * 3 + 1] = dic[buf[offset + i] & 0x0f];

                    if (i != length - 1)
                    {
                        tmps[i * 3 + 2] = ' ';
                    }
                }

                return new string(tmps);
            }
            else
            {
                return "";
            }
        }

        public static string Dump(int[] buf)
        {
            return Dump(buf, 0, buf.Length);
        }

        public static string Dump(int[] buf, int length)
        {
            return Dump(buf, 0, length);
        }

        /// <summary>
        /// For example, {1, 20, 300} gives "1, 20, 300"; a separator is added before every element
        /// except the first.
        /// </summary>
        public static string Dump(int[] buf, int offset, int length)
        {
            if (buf == null)
            {
                return "[NULL]";
            }

            if (buf.Length == 0)
            {
                return "";
            }

            StringBuilder output = new StringBuilder();

            if (offset >= 0 && offset < buf.Length)
            {
                if (offset + length > buf.Length)
                {
                    length = buf.Length - offset;
                }

                for (int i = offset; i < offset + length; i++)
                {
                    if (output.Length > 0)
                    {
                        output.Append(", ");
                    }
                    output.Append(string.Format("{0}", buf[i]));
                }

                return string.Format("{0}", output.ToString());
            }
            else
            {
                return "";
            }
        }

        public static string Dump(object[] buf)
        {
            return Dump(buf, 0, buf.Length);
        }

        public static string Dump(object[] buf, int length)
        {
            return Dump(buf, 0, length);
        }

        /// <summary>
        /// Unlike the other overloads there is no empty-array check here. The offset test returns
        /// an empty string for that case anyway.
        /// </summary>
        public static string Dump(object[] buf, int offset, int length)
        {
            if (buf == null)
            {
                return "[NULL]";
            }

            StringBuilder output = new StringBuilder();

            if (offset >= 0 && offset < buf.Length)
            {
                if (offset + length > buf.Length)
                {
                    length = buf.Length - offset;
                }

                // Only int, string and byte elements are written, with bytes as two hex digits.
                // Any other element, including null, adds only the separator once the output is
                // non-empty.
                for (int i = offset; i < offset + length; i++)
                {
                    if (output.Length > 0)
                    {
                        output.Append(", ");
                    }

                    if (typeof(int).IsInstanceOfType(buf[i]))
                    {
                        output.Append(string.Format("{0}", (int)buf[i]));
                    }
                    else if (typeof(string).IsInstanceOfType(buf[i]))
                    {
                        output.Append(string.Format("{0}", (string)buf[i]));
                    }
                    else if (typeof(byte).IsInstanceOfType(buf[i]))
                    {
                        output.Append(string.Format("{0:X2}", (byte)buf[i]));
                    }
                }

                return string.Format("{0}", output.ToString());
            }
            else
            {
                return "";
            }
        }
    }
}
