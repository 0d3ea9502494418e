/*
 * Holds an Offset and Length pair that round-trips through indented JSON. Parse leaves any
 * property missing from the JSON at its default, Offset 0 or Length 1.
 */
using System.Text.Json;

namespace TagAccess.Models
{
    public class DataRangeParam
    {
        public int Offset { get; set; }

        public int Length { get; set; }
        public DataRangeParam() { Offset = 0; Length = 1; }
        public static DataRangeParam Parse(string setting)
        {
            return JsonSerializer.Deserialize<DataRangeParam>(setting);
        }

        public override string ToString()
        {
            var options = new JsonSerializerOptions { WriteIndented = true };
            return JsonSerializer.Serialize(this, options);
        }
    }
}
