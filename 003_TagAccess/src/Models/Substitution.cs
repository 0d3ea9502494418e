/*
 * A regular expression pattern and its replacement text, both empty by default, stored and
 * restored as JSON through Parse and ToString.
 */
using NLog;
using System.Text.Encodings.Web;
using System.Text.Json;
using TagAccess.Models.Properties;

namespace TagAccess.Models
{
    public class Substitution
    {
        public string RegExp { get; set; }
        public string Substitute { get; set; }

        public Substitution()
        {
            RegExp = "";
            Substitute = "";
        }

        public static Substitution Parse(string setting)
        {
            // Deserialize runs the parameterless constructor first, so a field absent from the
            // JSON stays an empty string rather than null.
            return JsonSerializer.Deserialize<Substitution>(setting);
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
