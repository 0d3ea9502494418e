/*
 * Holds the read-output options for one reader model: encoding, beep-on-read, read-once, output
 * method and a duration. The first four are stored as text and the duration as an int. Update sets
 * one option by ConfigID. For ReadOnce it also pushes a new DisplayTags value to the reader
 * registered through SetHomeReader. ToBaseSettings exposes the options as BaseSetting entries with
 * their allowed choices, and Copy duplicates them.
 */
using System.Collections.Generic;
using evroBex.Device.Params;
using evroBex.Reader;

namespace TagAccess.Models.Config
{
    public class DataOutputOptionsConfig
    {
        /// <summary>
        /// Static, so one reader is shared by every instance, copies included. Calling
        /// SetHomeReader on any instance replaces it for all of them.
        /// </summary>
        private static UHFReader HomeReader;

        public string Encoding { get; set; }
        public string BeepOnRead { get; set; }
        public string ReadOnce { get; set; }
        public string OutputMethod { get; set; }
        public int Duration { get; set; }

        public void SetHomeReader(UHFReader homeReader)
        {
            HomeReader = homeReader;
        }

        public DataOutputOptionsConfig()
        {
            Encoding = OutputEncodingType.Hex.ToString();
            BeepOnRead = "On";
            ReadOnce = "On";
            OutputMethod = OutputMethodType.KeyEmulator.ToString();
            Duration = 0;
        }

        public void Update(ConfigID id, string value)
        {
            switch (id)
            {
                case ConfigID.OutputEncoding:
                    Encoding = value;
                    break;
                case ConfigID.BeepOnRead:
                    BeepOnRead = value;
                    break;
                case ConfigID.ReadOnce:
                    ReadOnce = value;
                    // Until SetHomeReader has been called, only the stored text changes.
                    if (HomeReader != null)
                    {
                        // Only an exact "On" enables read-once, and any other text disables it.
                        // The beep state passed is On in both branches, whatever BeepOnRead holds.
                        if (ReadOnce == "On") 
                        {
                            HomeReader.DisplayTags = new DisplayTags(evroBex.ReadOnceState.Enable, evroBex.BeepAndVibrateState.On);
                        }
                        else // Off
                        {
                            HomeReader.DisplayTags = new DisplayTags(evroBex.ReadOnceState.Disable, evroBex.BeepAndVibrateState.On);
                        }
                    }
                    break;
                case ConfigID.OutputMethod:
                    OutputMethod = value;
                    break;
                case ConfigID.Duration:
                    // int.Parse throws on non-numeric text, and Duration keeps its old value.
                    Duration = int.Parse(value);
                    break;
            }
        }

        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            Dictionary < ConfigID, BaseSetting> baseSettings = new();

            BaseSetting baseSetting = new BaseSetting()
            {
                ID = ConfigID.OutputEncoding,
                RealValue = Encoding,
            };
            baseSetting.Add(OutputEncodingType.Hex.ToString());
            baseSetting.Add(OutputEncodingType.ASCII.ToString());
            // Each choice setting gets TranslateValue. Duration, a free number, does not, and all
            // names are translated in the loop below.
            baseSetting.TranslateValue();
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.BeepOnRead,
                RealValue = BeepOnRead,
            };
            baseSetting.Add("Off");
            baseSetting.Add("On");
            baseSetting.TranslateValue();
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.ReadOnce,
                RealValue = ReadOnce,
            };
            baseSetting.Add("Off");
            baseSetting.Add("On");
            baseSetting.TranslateValue();
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.OutputMethod,
                RealValue = OutputMethod,
            };
            baseSetting.Add(OutputMethodType.KeyEmulator.ToString());
            baseSetting.Add(OutputMethodType.CopyPaste.ToString());
            baseSetting.TranslateValue();
            baseSettings.Add(baseSetting.ID, baseSetting);

            baseSetting = new BaseSetting()
            {
                ID = ConfigID.Duration,
                RealValue = Duration.ToString()
            };
            // Duration's only option is its current value, for example "0" by default.
            baseSetting.Add(baseSetting.RealValue);
            baseSettings.Add(baseSetting.ID, baseSetting);

            foreach (var setting in baseSettings.Values)
            {
                setting.TranslateName();
                
            }

            return baseSettings;
        }


        public DataOutputOptionsConfig Copy()
        {
            // HomeReader is static, so the copy needs no reader of its own.
            return new DataOutputOptionsConfig
            {
                Encoding = Encoding,
                BeepOnRead = BeepOnRead,
                ReadOnce = ReadOnce,
                OutputMethod = OutputMethod,
                Duration = Duration,
            };
        }
    }
}
