/*
 * Holds an Index, Length and Lowercase flag that round-trips through JSON. Any property absent
 * from the JSON passed to Parse keeps its default: Index 1, Length 0 or Lowercase true.
 */
using System.Text.Json;

namespace TagAccess.Models
{
    public class Case
    {
        public int Index { get; set; }

        public int Length { get; set; }

        public bool Lowercase { get; set; }

        public Case() {Index = 1; Length = 0; Lowercase = true; }
        public static Case Parse(string setting)
        {
            return JsonSerializer.Deserialize<Case>(setting);
        }

        public override string ToString()
        {
            var options = new JsonSerializerOptions { WriteIndented = true };
            return JsonSerializer.Serialize(this, options);
        }
    }
}
