/*
 * Holds the library's default password and a check for the format of password strings.
 */
using evroBex.Diagnositics;
using evroBex.Util.Diagnotics;

namespace evroBex.Util
{
    public class LibUtil
    {
        private static readonly string TAG = "LibUtil";

        /// <summary>
        /// Default password
        /// </summary>
        public static string DEFAULT_PASSWORD = "00000000";

        /// <summary>
        /// Length of password
        /// </summary>
        private const int PASSWORD_LENGTH_STRING = 8;

        /// <summary>
		/// Check password whether the password format is correct
		/// </summary>
		/// <param name="password">The password to verify</param>
		public static void AssertPassword(string password)
        {
            // A null or empty password passes without checks. Otherwise it must be exactly eight
            // characters, or a ReaderException with InvalidPassword is thrown.
            if (!StringUtil.IsNullOrEmpty(password))
            {
                if (password.Length != PASSWORD_LENGTH_STRING)
                {
                    uniLogger.E(TAG, "assertPassword() - Password's length is not correct");

                    throw new ReaderException(ResultCode.InvalidPassword);
                }
                for (int i = 0; i < password.Length; i++)
                {
                    // A character that is not a hex digit makes int.Parse throw FormatException
                    // here, not ReaderException.
                    int value = int.Parse(password.Substring(i, 1), System.Globalization.NumberStyles.HexNumber);

                    if (value < 0 || value > (1 << 4) - 1)
                    {
                        uniLogger.E(TAG, "assertPassword() - Password includes invalid value");

                        throw new ReaderException(ResultCode.InvalidPassword);
                    }
                }
            }
        }
    }
}
