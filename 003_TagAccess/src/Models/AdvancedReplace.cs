/*
 * Holds an Index, Length and Content setting that converts to and from JSON with System.Text.Json.
 * Parse starts from the constructor defaults, so any property missing from the JSON stays at Index
 * 1, Length 0 or an empty Content.
 */
using System.Text.Json;

namespace TagAccess.Models
{
    public class AdvancedReplace
    {
        public int Index { get; set; }

        public int Length { get; set; }

        public string Content { get; set; }

        public AdvancedReplace() { Index = 1; Length = 0; Content = ""; }
        public static AdvancedReplace Parse(string setting)
        {
            return JsonSerializer.Deserialize<AdvancedReplace>(setting);
        }

        public override string ToString()
        {
            var options = new JsonSerializerOptions { WriteIndented = true };
            return JsonSerializer.Serialize(this, options);
        }
    }
}
