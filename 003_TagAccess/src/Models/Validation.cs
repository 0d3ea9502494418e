/*
 * A regular expression with two flags, StopAction defaulting to true and EmptyData to false,
 * stored and restored as JSON.
 */
using NLog;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace TagAccess.Models
{
    public class Validation
    {
        public string RegExp { get; set; }
        public bool StopAction { get; set; }
        public bool EmptyData { get; set; }

        public Validation()
        {
            RegExp = "";
            StopAction = true;
            EmptyData = false;
        }

        public static Validation Parse(string setting)
        {
            // Properties absent from the JSON keep the constructor defaults, so a missing
            // StopAction stays true.
            return JsonSerializer.Deserialize<Validation>(setting);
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
