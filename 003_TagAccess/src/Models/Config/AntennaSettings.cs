/*
 * Holds per-antenna reader settings (state, dwell time, and power in hundredths of a dBm) and
 * converts lists of them to and from JSON and a one-line-per-antenna text. In AntennaSettings, Add
 * and Update fall back to each other, so either call inserts a copy for a new Id or overwrites the
 * existing entry's fields. The list starts with one default antenna, so incoming data for Id 1
 * updates that entry instead of adding a second one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TagAccess.Utilities;

namespace TagAccess.Models.Config
{
    public class AntennaSetting
    {
        public int Id { get; set; }

        public string State { get; set; }

        public int DwellTime { get; set; }

        public int PowerLevel { get; set; }

        public AntennaSetting(int antennaId, string state, int dwellTime, int powerLevel)
        {
            Id = antennaId;
            State = state;
            DwellTime = dwellTime;
            PowerLevel = powerLevel;
        }

        public AntennaSetting()
        {
            Id = 1;
            State = "On";
            DwellTime = 2000;
            PowerLevel = 3000; // 30.00 dbm
        }

        /// <summary>
        /// Copies every field except Id, so the caller must already have matched the Id, as
        /// AntennaSettings.Update does.
        /// </summary>
        public void Update(AntennaSetting setting)
        {
            State = setting.State;
            DwellTime = setting.DwellTime;
            PowerLevel = setting.PowerLevel;
        }

        /// <summary>
        /// Power is printed in dBm by dividing the stored hundredths by 100, so 3000 shows as 30
        /// and 2950 as 29.5. This overload formats with the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                    "{0} {1}: {2}, {3}ms, {4}dbm",
                    General.Translate("Antenna"),
                    Id,
                    State,
                    DwellTime,
                    PowerLevel / 100.0);
        }
    }

    public class AntennaSettings
    {
        public List<AntennaSetting> Antenna { get; set; }

        public AntennaSettings()
        {
            Antenna = new List<AntennaSetting>();
            Antenna.Add(new AntennaSetting());
        }

        ~AntennaSettings()
        {
            Antenna.Clear();
        }

        /// <summary>
        /// Inserts a fresh copy of the value, so later changes to the caller's object do not reach
        /// the list. A known Id goes to Update instead.
        /// </summary>
        public void Add(AntennaSetting value)
        {
            if (!Antenna.Exists(x =>
                    {
                        return x.Id.Equals(value.Id);
                    }))
            {
                AntennaSetting antennaSetting = new AntennaSetting
                {
                    Id = value.Id,
                    State = value.State,
                    DwellTime = value.DwellTime,
                    PowerLevel = value.PowerLevel
                };
                Antenna.Add(antennaSetting);
            }
            else
            {
                Update(value);
            }
        }

        /// <summary>
        /// Overwrites the first entry with a matching Id. An unknown Id goes to Add, whose own
        /// Exists check stops the two methods from calling each other again.
        /// </summary>
        public void Update(AntennaSetting value)
        {
            if (Antenna.Exists(x => { return x.Id.Equals(value.Id); }))
            {
                foreach (AntennaSetting antennaSetting in Antenna)
                {
                    if (antennaSetting.Id.Equals(value.Id))
                    {
                        antennaSetting.Update(value);
                        return;
                    }
                }
            }
            else
            {
                Add(value);
            }
        }

        /// <summary>
        /// Applies a JSON array of objects with Id, State, DwellTime and PowerLevel, one entry at a
        /// time. A parse error or a missing field ends the loop and is only logged, so entries
        /// applied before it stay applied.
        /// </summary>
        public void Update(string value)
        {
            try
            {
                JArray jArray = JArray.Parse(value);
                foreach (JToken jToken in jArray)
                {
                    var antennaSetting = new AntennaSetting()
                    {
                        Id = int.Parse(jToken["Id"].ToString()),
                        State = jToken["State"].ToString(),
                        DwellTime = int.Parse(jToken["DwellTime"].ToString()),
                        PowerLevel = int.Parse(jToken["PowerLevel"].ToString()),
                    };
                    Update(antennaSetting);
                }
            }
            catch
            {
                Logger.Error("Failed to Update AntennaSettings");
            }
        }

        public string ToJsonString()
        {
            // Json.NET writes the public properties Id, State, DwellTime and PowerLevel, which are
            // the same names that Update(string) and ParseJsonString read back.
            return JArray.FromObject(Antenna).ToString();
        }

        /// <summary>
        /// Unlike Update(string), malformed JSON or a missing field throws to the caller, and no
        /// instance is changed.
        /// </summary>
        public static List<AntennaSetting> ParseJsonString(string jsonString)
        {
            JArray jArray = JArray.Parse(jsonString);
            List<AntennaSetting> list = new List<AntennaSetting>();
            foreach (JToken jToken in jArray)
            {
                AntennaSetting antennaSetting = new AntennaSetting
                {
                    Id = int.Parse(jToken["Id"].ToString()),
                    State = jToken["State"].ToString(),
                    DwellTime = int.Parse(jToken["DwellTime"].ToString()),
                    PowerLevel = int.Parse(jToken["PowerLevel"].ToString()),
                };
                list.Add(antennaSetting);
            }
            return list;
        }

        public override string ToString()
        {
            return ToString(Antenna);
        }

        /// <summary>
        /// Writes lines like "Antenna 1: On, 2000ms, 30dbm" with the translated label. It uses
        /// invariant culture so ParseString can read the decimal back. The trailing newline is
        /// trimmed, and an empty list yields an empty string.
        /// </summary>
        public static string ToString(List<AntennaSetting> antennaSettings)
        {
            var str = new System.Text.StringBuilder();
            foreach (AntennaSetting antennaSetting in antennaSettings)
            {
                str.Append(
                        string.Format(
                                System.Globalization.CultureInfo.InvariantCulture,
                                "{0} {1}: {2}, {3}ms, {4}dbm\n",
                                General.Translate("Antenna"),
                                antennaSetting.Id,
                                antennaSetting.State,
                                antennaSetting.DwellTime,
                                antennaSetting.PowerLevel / 100.0));
            }

            if (str.Length > 0 && str[str.Length - 1].Equals('\n'))
            {
                str.Remove(str.Length - 1, 1);
            }
            return str.ToString();
        }

        /// <summary>
        /// Reverses the static ToString: spaces are removed and the text is split on colons, commas
        /// and newlines into four tokens per antenna. For example, "Antenna 1: On, 2000ms, 29.5dbm"
        /// gives Antenna1, On, 2000ms and 29.5dbm, hence Id 1, State On, DwellTime 2000 and
        /// PowerLevel 2950.
        /// </summary>
        public static List<AntennaSetting> ParseString(string str)
        {
            var antennaSetting = new List<AntennaSetting>();
            var infos = str.Replace(" ", "").Split(new char[] { ':', ',', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < infos.Length; i += 4)
            {
                antennaSetting.Add(new AntennaSetting()
                {
                    Id = int.Parse(infos[i].Replace(General.Translate("Antenna"), "")),
                    State = infos[i + 1],
                    DwellTime = int.Parse(infos[i + 2].Replace("ms", "")),
                    PowerLevel = (int)(float.Parse(infos[i + 3].Replace("dbm", ""),
                                System.Globalization.CultureInfo.InvariantCulture) * 100),
                });
            }
            return antennaSetting;
        }
    }
}
