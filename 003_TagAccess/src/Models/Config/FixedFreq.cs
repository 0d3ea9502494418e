/*
 * Holds a count and an int array of frequencies; the array constructor limits the array to 50
 * entries. Instances convert to and from two text forms, indented JSON and a "Number: n,
 * Frequency: [a, b]" line. Update reads the line form back into an existing object.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TagAccess.Utilities;

namespace TagAccess.Models.Config
{
    public class FixedFreq
    {
        private const int MAX_SUPPORT_CHANNEL = 50;
        public int Number { get; set; }
        public int[] Frequency { get; set; }

        public FixedFreq(int number, int[] frequency)
        {
            if (frequency.Length > MAX_SUPPORT_CHANNEL)
            {
                throw new ArgumentException($"Frequency array length cannot exceed {MAX_SUPPORT_CHANNEL}.");
            }

            Number = number;
            Frequency = frequency;
        }

        public FixedFreq()
        {
            // Starts with 50 zero entries.
            Number = 0;
            Frequency = new int[MAX_SUPPORT_CHANNEL];
        }

        public void Update(string value)
        {
            // Fields are assigned only after parsing succeeds. On bad text the old values stay and
            // only an error is logged.
            try
            {
                FixedFreq fixedFreq = ParseString(value);
                Number = fixedFreq.Number;
                Frequency = fixedFreq.Frequency;
            }
            catch
            {
                Logger.Error("Failed to Update FixedFreq");
            }    
        }

        public string ToJsonString() 
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public static FixedFreq ParseJsonString(string jsonString)
        {
            var jsonObject = JObject.Parse(jsonString);

            return new FixedFreq()
            {
                Number = int.Parse(jsonObject["Number"].ToString()),
                Frequency = jsonObject["Frequency"].ToObject<int[]>(),
            };
        }

        public override string ToString() 
        {
            return $"Number: {Number}, Frequency: [{string.Join(", ", Frequency)}]";
        }

        public static string ToString(FixedFreq fixedFreq) 
        {
            return $"Number: {fixedFreq.Number}, Frequency: [{string.Join(", ", fixedFreq.Frequency)}]";
        }

        public static FixedFreq ParseString(string str)
        {
            // Number must be digits only, so a negative value fails the match, and the list runs
            // to the first ']'. For example, "Number: 2, Frequency: [10, 20]" gives Number 2 and
            // {10, 20}, and "[]" gives an empty array.
            var match = Regex.Match(str, @"Number:\s*(\d+),\s*Frequency:\s*\[(.*?)\]");

            if (!match.Success)
            {
                throw new FormatException("Failed to Parse FixedFreq String");
            }

            int number = int.Parse(match.Groups[1].Value);
            // Empty pieces are dropped, and int.Parse accepts the spaces left after splitting, so
            // " 20" reads as 20. A piece that is not a number throws FormatException.
            int[] frequency = match.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToArray();

            return new FixedFreq
            {
                Number = number,
                Frequency = frequency,
            };
        }
    }
}
