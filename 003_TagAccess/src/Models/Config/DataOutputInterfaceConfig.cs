/*
 * Holds the output-interface settings for one reader model. These are a keyboard wedge switch, a
 * network wedge switch, and TCP streaming and HTTP POST targets with optional basic
 * authentication. Update writes one field, chosen by ConfigID, from text. ToBaseSettings turns the
 * fields back into BaseSetting entries keyed by the same IDs, in text forms that Update reads
 * back. Copy duplicates every field.
 */
using System.Collections.Generic;

namespace TagAccess.Models.Config
{
    public class DataOutputInterfaceConfig
    {
        /// <summary>
        /// Holds "On" or "Off" text. DataWedgeConfig treats only an exact "On" as enabled.
        /// </summary>
        public string KeyboardDataWedge { get; set; }
        public string NetworkDataWedge { get; set; }
        public bool StreamToTCP { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public bool HttpPost { get; set; }
        public string URL { get; set; }
        public int Interval { get; set; }
        /// <summary>
        /// Holds a ConfigID member name, NetworkDataWedgeNone by default or
        /// NetworkDataWedgeBasicAuthentication as the other offered choice.
        /// </summary>
        public string AuthenticationMethod { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public DataOutputInterfaceConfig()
        {
            KeyboardDataWedge = "On";
            NetworkDataWedge = "Off";
            StreamToTCP = false;
            IP = "";
            Port = 1872;
            HttpPost = false;
            URL = "";
            Interval = 2;
            AuthenticationMethod = ConfigID.NetworkDataWedgeNone.ToString();
            Username = "";
            Password = "";
        }

        /// <summary>
        /// IDs not listed in the switch leave the object unchanged. bool.Parse accepts "True" or
        /// "False" in any case. bool.Parse and int.Parse throw on other text before the field is
        /// assigned: Port "abc" raises FormatException and Port keeps its old value.
        /// </summary>
        public void Update(ConfigID id, string value)
        {
            switch (id)
            {
                case ConfigID.KeyboardDataWedge:
                    KeyboardDataWedge = value;
                    break;
                case ConfigID.NetworkDataWedge:
                    NetworkDataWedge = value;
                    break;
                case ConfigID.NetworkDataWedgeTCP:
                    StreamToTCP = bool.Parse(value);
                    break;
                case ConfigID.NetworkDataWedgeIP:
                    IP = value;
                    break;
                case ConfigID.NetworkDataWedgePort:
                    Port = int.Parse(value);
                    break;
                case ConfigID.NetworkDataWedgeHttp:
                    HttpPost = bool.Parse(value);
                    break;
                case ConfigID.NetworkDataWedgeURL:
                    URL = value;
                    break;
                case ConfigID.NetworkDataWedgeInterval:
                    Interval = int.Parse(value);
                    break;
                case ConfigID.NetworkDataWedgeAuthenticationMethod:
                    AuthenticationMethod = value;
                    break;
                case ConfigID.NetworkDataWedgeUsername:
                    Username = value;
                    break;
                case ConfigID.NetworkDataWedgePassword:
                    Password = value;
                    break;
            }
        }

        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            // Each entry pairs the current RealValue with the options added to it. Switches and
            // the authentication method get fixed choices. Free-text fields such as IP, Port, URL
            // and Username get their current value as the only option.
            Dictionary<ConfigID, BaseSetting> baseSettings = new();

            BaseSetting baseSetting = new BaseSetting()
            {
                ID = ConfigID.KeyboardDataWedge,
                RealValue = KeyboardDataWedge,
            };
            baseSetting.Add("Off");
            baseSetting.Add("On");
            // Dictionary.Add throws on a repeated key, so each ConfigID can appear only once in
            // this method.
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedge,
                RealValue = NetworkDataWedge,
            };
            baseSetting.Add("Off");
            baseSetting.Add("On");
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeTCP,
                RealValue = StreamToTCP.ToString(),
            };
            // Bool options are written with bool.ToString as "False" and "True". This is the same
            // form as RealValue and what bool.Parse in Update reads back.
            baseSetting.Add(false.ToString());
            baseSetting.Add(true.ToString());
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeIP,
                RealValue = IP,
            };
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgePort,
                RealValue = Port.ToString(),
            };
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeHttp,
                RealValue = HttpPost.ToString(),
            };
            baseSetting.Add(false.ToString());
            baseSetting.Add(true.ToString());
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeURL,
                RealValue = URL
            };
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeInterval,
                RealValue = Interval.ToString()
            };
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeAuthenticationMethod,
                RealValue = AuthenticationMethod
            };
            baseSetting.Add(ConfigID.NetworkDataWedgeNone.ToString());
            baseSetting.Add(ConfigID.NetworkDataWedgeBasicAuthentication.ToString());
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgeUsername,
                RealValue = Username
            };
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.NetworkDataWedgePassword,
                RealValue = Password
            };
            // The password option also carries a string of asterisks of equal length: "abc" gives
            // "***".
            baseSetting.Add(baseSetting.RealValue, new string('*', baseSetting.RealValue.Length));
            baseSettings.Add(baseSetting.ID, baseSetting);

            foreach (BaseSetting setting in baseSettings.Values)
            {
                if (setting.ID == ConfigID.NetworkDataWedgePassword)
                {
                    // The password entry goes through TranslateName only. Every other entry goes
                    // through Translate.
                    setting.TranslateName();
                }
                else
                {
                    setting.Translate();
                }
            }

            return baseSettings;
        }

        public DataOutputInterfaceConfig Copy()
        {
            // Every field is a string, an int or a bool, so the copy shares no changeable state
            // with this object.
            return new DataOutputInterfaceConfig
            {
                KeyboardDataWedge = KeyboardDataWedge,
                NetworkDataWedge = NetworkDataWedge,
                StreamToTCP = StreamToTCP,
                IP = IP,
                Port = Port,
                HttpPost = HttpPost,
                URL = URL,
                Interval = Interval,
                AuthenticationMethod = AuthenticationMethod,
                Username= Username,
                Password= Password,
            };
        }
    }
}
