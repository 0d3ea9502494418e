/*
 * Holds one profile collection per supported reader model and forwards profile add, remove,
 * update, listing and RFID-config lookups to the collection chosen by GetTarget.
 */
using System.Collections.Generic;

using evroBex;
using evroBex.UHF.Params;

using TagAccess.Models.Base;

namespace TagAccess.Models.Config
{
    public class ProfileConfig
    {
        public RP902Profiles RP902 { get; set; }
        public RM300PProfiles RM300P { get; set; }

        public ProfileConfig()
        {
            RP902 = new RP902Profiles();
            RM300P = new RM300PProfiles();
        }

        /// <summary>
        /// Only RP902 and RM300P map to a collection; for any other model this returns null and the
        /// forwarding methods below throw when they call a member on it.
        /// </summary>
        private BaseProfiles GetTarget(DeviceType model)
        {
            switch (model)
            {
                case DeviceType.RP902:
                    return RP902;
                case DeviceType.RM300P:
                    return RM300P;
                default:
                    return null;
            }
        }

        public void AddProfile(DeviceType model, string name)
        {
            GetTarget(model).Add(name);
        }

        public void RemoveProfile(DeviceType model, string name)
        {
            GetTarget(model).Remove(name);
        }

        /// <summary>
        /// The profile is found by name inside the chosen collection, and the value arrives as text
        /// to be parsed there.
        /// </summary>
        public void UpdateProfileSetting(DeviceType model, string profileName, ConfigID id, string value)
        {
            GetTarget(model).Update(profileName, id, value);
        }

        public List<string> GetProfileList(DeviceType model)
        {
            return GetTarget(model).ProfilesName();
        }

        public RFIDConfig GetRFIDConfig(DeviceType model, string profileName)
        {
            return GetTarget(model).GetRFIDConfig(profileName);
        }
    }
}
