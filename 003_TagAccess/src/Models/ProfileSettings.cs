/*
 * Holds the named setting profiles for one device model, loaded from a ProfileConfig, plus the
 * name of the selected profile. SyncWithConfig clears everything first. It then copies each
 * profile's settings into a fresh list and files that list under the profile name through Add.
 * Finally it keeps the requested selection only if a profile of that name was loaded.
 */
using System.Collections.Generic;
using evroBex;
using NLog;
using TagAccess.Utilities;
using TagAccess.Models.Config;

namespace TagAccess.Models
{
    public class ProfileSettings
    {
        private Dictionary<string, List<BaseSetting>> _profiles;
        public string SelectedProfile { get; set; }
        public Dictionary<string, List<BaseSetting>> Profiles
        {
            get
            {
                return _profiles ?? (_profiles = new Dictionary<string, List<BaseSetting>>());
            }
        }

        public ProfileSettings()
        {
            SelectedProfile = "Default";
        }

        ~ProfileSettings()
        {
            Release();
        }

        /// <summary>
        /// For a model other than RP902 or RM300P, nothing is loaded and SelectedProfile stays
        /// empty, because Release has already cleared it. The fallback "Default" is set without
        /// checking that a profile of that name exists.
        /// </summary>
        public void SyncWithConfig(DeviceType model, ProfileConfig config, string selectedProfile)
        {
            Release();

            switch (model)
            {
                case DeviceType.RP902:
                    {
                        foreach (RP902Profile item in config.RP902.Profiles)
                        {
                            List<BaseSetting> settings = new List<BaseSetting>();
                            foreach (BaseSetting setting in item.ToBaseSettings().Values)
                            {
                                settings.Add(setting.Copy());
                            }
                            Add(item.Name, settings);
                        }
                        SelectedProfile = Profiles.ContainsKey(selectedProfile) ? selectedProfile : "Default";
                        break;
                    }
                case DeviceType.RM300P:
                    {
                        foreach (RM300PProfile item in config.RM300P.Profiles)
                        {
                            List<BaseSetting> settings = new List<BaseSetting>();
                            foreach (BaseSetting setting in item.ToBaseSettings().Values)
                            {
                                settings.Add(setting.Copy());
                            }
                            Add(item.Name, settings);
                        }
                        SelectedProfile = Profiles.ContainsKey(selectedProfile) ? selectedProfile : "Default";
                        break;
                    }
            }
        }

        /// <summary>
        /// A repeated name does not throw. The earlier list is emptied and refilled with copies of
        /// the new settings, so the last profile with that name wins.
        /// </summary>
        private void Add(string name, List<BaseSetting> settings)
        {
            if (Profiles.ContainsKey(name))
            {
                Profiles[name].Clear();
                foreach (BaseSetting baseSetting in settings)
                {
                    Profiles[name].Add(baseSetting.Copy());
                }
            }
            else
            {
                Profiles.Add(name, settings);
            }
        }

        /// <summary>
        /// Each list is emptied before the dictionary is cleared, so a list obtained earlier
        /// through Profiles is also empty afterwards.
        /// </summary>
        private void Release()
        {
            SelectedProfile = "";
            foreach (List<BaseSetting> item in Profiles.Values)
            {
                item.Clear();
            }
            Profiles.Clear();
        }
    }
}
