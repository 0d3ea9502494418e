/*
 * Holds one named RP902 inventory profile as string and integer properties that UI bindings can
 * edit, seeded with defaults by the constructor. Update writes one property from a string picked
 * by ConfigID. ToBaseSettings turns the properties into UI setting entries that each carry the
 * current value and its allowed choices. ToRFIDConfig converts the strings back into the library's
 * enums and flags for the reader. Enum-backed properties are kept as member names, so all three
 * methods agree only while values stay in that form.
 */
using System.Collections.Generic;
using TagAccess.Models.Interface;
using evroBex;
using evroBex.UHF.Params;

namespace TagAccess.Models.Config
{
    /// <summary>
    /// <see cref="IProfile"/> like and UI binding class for RP902
    /// </summary>
    public class RP902Profile : BaseProfile
    {
        // Power
        public int Power { get; set; }      // Default: 22dBm (11 ~ 27dBm)

        // Inventory Time
        public int InventoryTime { get; set; }      // Default: 40ms

        // Idle Time
        public int IdleTime { get; set; }           // Default: 0ms

        // Target
        public string Target { get; set; }          // Default: A

        // Session
        public string Session { get; set; }         // Default: S0

        // Encoding
        public string Encoding { get; set; }        // Default: M8

        // Algorithm
        public string Algorithm { get; set; }       // Default: Fixed Q

        // StartQ
        public int StartQ { get; set; }             // Default: 4

        // MaxQ
        public int MaxQ { get; set; }               // Default: 15

        // MinQ
        public int MinQ { get; set; }               // Default: 0

        // TARI
        public string TARI { get; set; }            // Default: 25us

        // BLF
        public string BLF { get; set; }             // Default: 640kHz

        // Toggle Target
        public string ToggleTarget { get; set; }    // Default: Off

        // Fast Mode
        public string FastMode { get; set; }        // Default: Off

        /// <summary>
        /// Construct <see cref="RP902Profile"/> class instance.
        /// </summary>
        public RP902Profile()
        {
            // A new profile is named Default; RP902Profiles.Add overwrites Name right after
            // construction with the caller's name.
            Name = "Default";
            Power = 22;
            InventoryTime = 40;
            IdleTime = 0;
            // Enum-backed properties hold the names ToString produces, such as "A" or "FixedQ",
            // which is the form Enum.Parse in ToRFIDConfig expects back.
            Target = evroBex.Target.A.ToString();
            Session = evroBex.Session.S0.ToString();
            Encoding = evroBex.Encoding.M8.ToString();
            Algorithm = AlgorithmType.FixedQ.ToString();
            StartQ = 4;
            MaxQ = 15;
            MinQ = 0;
            TARI = TARIType.Tari_25us.ToString();
            BLF = BLFType.BLF_640.ToString();
            // These two are plain "Off"/"On" strings rather than enums; ToRFIDConfig treats only
            // the exact text "On" as true.
            ToggleTarget = "Off";
            FastMode = "Off";
        }

        /// <summary>
        /// Update profile.
        /// </summary>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        public override void Update(ConfigID id, string value)
        {
            // IDs not listed fall through the switch and change nothing. Numeric cases use
            // int.Parse, so "22" works, but an empty or non-numeric string throws FormatException
            // before any assignment.
            switch (id)
            {
                case ConfigID.ProfileName:
                    Name = value;
                    break;
                case ConfigID.Power:
                    Power = int.Parse(value);
                    break;
                case ConfigID.InventoryTime:
                    InventoryTime = int.Parse(value);
                    break;
                case ConfigID.IdleTime:
                    IdleTime = int.Parse(value);
                    break;
                // String cases store the text as given; ToRFIDConfig parses it later, so text that
                // is not a member name makes that call throw instead.
                case ConfigID.Target:
                    Target = value;
                    break;
                case ConfigID.Session:
                    Session = value;
                    break;
                case ConfigID.Encoding:
                    Encoding = value;
                    break;
                // The Q ID sets the algorithm name, not a Q number; StartQ, MaxQ and MinQ each
                // have their own ID.
                case ConfigID.Q:
                    Algorithm = value;
                    break;
                case ConfigID.StartQ:
                    StartQ = int.Parse(value);
                    break;
                case ConfigID.MaxQ:
                    MaxQ = int.Parse(value);
                    break;
                case ConfigID.MinQ:
                    MinQ = int.Parse(value);
                    break;
                case ConfigID.TARI:
                    TARI = value;
                    break;
                case ConfigID.BLF:
                    BLF = value;
                    break;
                case ConfigID.ToggleTarget:
                    ToggleTarget = value;
                    break;
                case ConfigID.FastMode:
                    FastMode = value;
                    break;
            }
        }

        /// <summary>
        /// Builds one BaseSetting per property, keyed by its ConfigID, with RealValue holding the
        /// current value and Add supplying the choices offered. Dictionary.Add throws on a
        /// duplicate key, so each ConfigID may be added only once here.
        /// </summary>
        public override Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            var baseSettings = new Dictionary<ConfigID, BaseSetting>();

            BaseSetting setting;

            // Profile Name
            setting = new BaseSetting
            {
                ID = ConfigID.ProfileName,
                RealValue = Name,
            };
            // Free-form values (name, inventory time, idle time) get their current value as their
            // single choice.
            setting.Add(setting.RealValue);
            baseSettings.Add(setting.ID, setting);

            // Power
            setting = new BaseSetting
            {
                ID = ConfigID.Power,
                RealValue = Power.ToString(),
            };
            // Power offers 11 to 27 inclusive, 17 choices, which includes the default of 22.
            for (int i = 11; i <= 27; i++)
            {
                setting.Add(i.ToString());
            }
            baseSettings.Add(setting.ID, setting);

            // Inventory Time
            setting = new BaseSetting
            {
                ID = ConfigID.InventoryTime,
                RealValue = InventoryTime.ToString(),
            };
            setting.Add(setting.RealValue);
            baseSettings.Add(setting.ID, setting);

            // Idle Time
            setting = new BaseSetting
            {
                ID = ConfigID.IdleTime,
                RealValue = IdleTime.ToString(),
            };
            setting.Add(setting.RealValue);
            baseSettings.Add(setting.ID, setting);

            // Target
            setting = new BaseSetting
            {
                ID = ConfigID.Target,
                RealValue = Target
            };
            // Choices use the same ToString names the properties store, so RealValue can match one
            // entry exactly.
            setting.Add(evroBex.Target.A.ToString());
            setting.Add(evroBex.Target.B.ToString());
            baseSettings.Add(setting.ID, setting);

            // Session
            setting = new BaseSetting
            {
                ID = ConfigID.Session,
                RealValue = Session
            };
            setting.Add(evroBex.Session.S0.ToString());
            setting.Add(evroBex.Session.S1.ToString());
            setting.Add(evroBex.Session.S2.ToString());
            setting.Add(evroBex.Session.S3.ToString());
            baseSettings.Add(setting.ID, setting);

            // Encoding
            setting = new BaseSetting
            {
                ID = ConfigID.Encoding,
                RealValue = Encoding
            };
            setting.Add(evroBex.Encoding.FM0.ToString());
            setting.Add(evroBex.Encoding.M2.ToString());
            setting.Add(evroBex.Encoding.M4.ToString());
            setting.Add(evroBex.Encoding.M8.ToString());
            baseSettings.Add(setting.ID, setting);

            // Algorithm
            setting = new BaseSetting
            {
                ID = ConfigID.Q,
                RealValue = Algorithm,
            };
            // TranslateValue is called here and for TARI, BLF, toggle target and fast mode, each
            // time after all choices are added; the numeric, target, session and encoding settings
            // skip it.
            setting.Add(evroBex.AlgorithmType.DynamicQ.ToString());
            setting.Add(evroBex.AlgorithmType.FixedQ.ToString());
            setting.TranslateValue();
            baseSettings.Add(setting.ID, setting);

            // Start Q
            setting = new BaseSetting
            {
                ID = ConfigID.StartQ,
                RealValue = StartQ.ToString(),
            };
            // StartQ, MaxQ and MinQ each offer 0 to 15 inclusive, 16 choices; this method does not
            // check the three against each other.
            for (int i = 0; i <= 15; i++)
            {
                setting.Add(i.ToString());
            }
            baseSettings.Add(setting.ID, setting);

            // Max Q
            setting = new BaseSetting
            {
                ID = ConfigID.MaxQ,
                RealValue = MaxQ.ToString(),
            };
            for (int i = 0; i <= 15; i++)
            {
                setting.Add(i.ToString());
            }
            baseSettings.Add(setting.ID, setting);

            // Min Q
            setting = new BaseSetting
            {
                ID = ConfigID.MinQ,
                RealValue = MinQ.ToString(),
            };
            for (int i = 0; i <= 15; i++)
            {
                setting.Add(i.ToString());
            }
            baseSettings.Add(setting.ID, setting);

            // TARI
            setting = new BaseSetting
            {
                ID = ConfigID.TARI,
                RealValue = TARI
            };
            setting.Add(TARIType.Tari_6_25us.ToString());
            setting.Add(TARIType.Tari_7_14us.ToString());
            setting.Add(TARIType.Tari_25us.ToString());
            setting.TranslateValue();
            baseSettings.Add(setting.ID, setting);

            // BLF
            setting = new BaseSetting
            {
                ID = ConfigID.BLF,
                RealValue = BLF
            };
            // BLF choices appear in this fixed order, not sorted by rate, with the 640 default
            // fourth.
            setting.Add(BLFType.BLF_320.ToString());
            setting.Add(BLFType.BLF_256.ToString());
            setting.Add(BLFType.BLF_250.ToString());
            setting.Add(BLFType.BLF_640.ToString());
            setting.Add(BLFType.BLF_160.ToString());
            setting.Add(BLFType.BLF_128.ToString());
            setting.TranslateValue();
            baseSettings.Add(setting.ID, setting);

            // Toggle Target
            setting = new BaseSetting
            {
                ID = ConfigID.ToggleTarget,
                RealValue = ToggleTarget
            };
            // The literal "Off"/"On" choices match the strings the constructor sets and
            // ToRFIDConfig compares against.
            setting.Add("Off");
            setting.Add("On");
            setting.TranslateValue();
            baseSettings.Add(setting.ID, setting);

            // Fast Mode
            setting = new BaseSetting
            {
                ID = ConfigID.FastMode,
                RealValue = FastMode
            };
            setting.Add("Off");
            setting.Add("On");
            setting.TranslateValue();
            baseSettings.Add(setting.ID, setting);

            // TranslateName runs once per setting, only after every setting is built.
            foreach (BaseSetting baseSetting in baseSettings.Values)
            {
                baseSetting.TranslateName();
            }

            return baseSettings;
        }

        /// <summary>
        /// Copies the numbers as they are and parses each enum string with case-sensitive
        /// Enum.Parse, so "S0" gives Session.S0 while "s0" or an unknown name throws
        /// ArgumentException. Toggle target and fast mode become true only for "On".
        /// </summary>
        public override RFIDConfig ToRFIDConfig()
        {
            return new RFIDConfig()
            {
                Power = Power,
                InventoryTime = InventoryTime,
                IdleTime = IdleTime,
                Target = System.Enum.Parse<evroBex.Target>(Target),
                Session = System.Enum.Parse<evroBex.Session>(Session),
                Encoding = System.Enum.Parse<evroBex.Encoding>(Encoding),
                Algorithm = System.Enum.Parse<AlgorithmType>(Algorithm),
                StartQ = StartQ,
                MaxQ = MaxQ,
                MinQ = MinQ,
                TARIType = System.Enum.Parse<TARIType>(TARI),
                BLFType = System.Enum.Parse<BLFType>(BLF),
                ToggleTarget = ToggleTarget == "On",
                FastMode = FastMode == "On"
            };
        }
    }
}
