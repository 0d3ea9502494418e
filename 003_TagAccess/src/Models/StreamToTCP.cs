/*
 * Holds a TCP stream target, an IP string and a port defaulting to empty and 1872, and converts it
 * to and from JSON.
 */
using NLog;
using System.Text.Encodings.Web;
using System.Text.Json;
using TagAccess.Utilities;

namespace TagAccess.Models
{
    public class StreamToTCP
    {
        public string IP { get; set; }
        public int Port { get; set; }

        public StreamToTCP()
        {
            IP = "";
            Port = 1872;
        }

        public static StreamToTCP Parse(string setting)
        {
            // Properties missing from the JSON keep the constructor defaults, and malformed JSON
            // makes Deserialize throw JsonException.
            return JsonSerializer.Deserialize<StreamToTCP>(setting);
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
