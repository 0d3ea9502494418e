/*
 * Holds read options for the TID, EPC, User, Access and Kill areas as strings. Each area has an
 * on/off flag and an encoding, and only the first three also carry an offset and a length. The
 * options round-trip as JSON through Parse and ToString.
 */
using NLog;
using System.Text.Json;

namespace TagAccess.Models
{
    public class TagOperationOptions
    {
        /// <summary>
        /// Default encoding label given to every area.
        /// </summary>
        private static readonly string _hex = "Hex";
        private static readonly string _ascii = "ASCII";

        public string TidEnabledRead { get; set; }
        public string TidEncoding { get; set; }
        public string TidOffsetWord { get; set; }
        public string TidLengthWord { get; set; }

        public string EpcEnabledRead { get; set; }
        public string EpcEncoding { get; set; }
        public string EpcOffsetWord { get; set; }
        public string EpcLengthWord { get; set; }

        public string UserEnabledRead { get; set; }
        public string UserEncoding { get; set; }
        public string UserOffsetWord { get; set; }
        public string UserLengthWord { get; set; }

        public string AccessEnabledRead { get; set; }
        public string AccessEncoding { get; set; }

        public string KillEnabledRead { get; set; }
        public string KillEncoding { get; set; }

        /// <summary>
        /// By default only the EPC area is read, from offset 2 for 6. TID would read from 0 for 4
        /// and User from 0 for 1 once switched on. Every value, numbers included, is kept as text.
        /// </summary>
        public TagOperationOptions()
        {
            TidEnabledRead = "Off";
            TidEncoding = _hex;
            TidOffsetWord = "0";
            TidLengthWord = "4";

            EpcEnabledRead = "On";
            EpcEncoding = _hex;
            EpcOffsetWord = "2";
            EpcLengthWord = "6";

            UserEnabledRead = "Off";
            UserEncoding = _hex;
            UserOffsetWord = "0";
            UserLengthWord = "1";

            AccessEnabledRead = "Off";
            AccessEncoding = _hex;

            KillEnabledRead = "Off";
            KillEncoding = _hex;
        }

        public static TagOperationOptions Parse(string setting)
        {
            // Properties absent from the JSON keep these defaults, because Deserialize runs the
            // parameterless constructor first.
            return JsonSerializer.Deserialize<TagOperationOptions>(setting);
        }

        public override string ToString()
        {
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                WriteIndented = true,
            };
            return JsonSerializer.Serialize(this, options);
        }
    }
}
