/*
 * Holds the list of RM300P profiles and implements the BaseProfiles operations by name: add,
 * remove, update one setting, list names and build the RFIDConfig. Lookups compare names with
 * string.Equals, which is case-sensitive, and act on the first match only.
 */
using System.Collections.Generic;

using evroBex.UHF.Params;

using TagAccess.Models.Base;

namespace TagAccess.Models.Config
{
    public class RM300PProfiles: BaseProfiles
    {
        public List<RM300PProfile> Profiles { get; set; }

        public RM300PProfiles()
        {
            // The list starts with one profile named "Default".
            this.Profiles = new List<RM300PProfile> { new RM300PProfile() };
        }

        ~RM300PProfiles()
        {
            this.Profiles = null;
        }

        /// <summary>
        /// Duplicate names are not checked, so a second profile with an existing name cannot be
        /// reached by Remove, Update or GetRFIDConfig while the first one exists.
        /// </summary>
        public override void Add(string name)
        {
            RM300PProfile profile = new RM300PProfile { Name = name };
            this.Profiles.Add(profile);
        }

        public override void Remove(string name)
        {
            RM300PProfile foundItem = null;
            foreach (var profile in this.Profiles)
            {
                if (profile.Name.Equals(name))
                {
                    foundItem = profile;
                    break;
                }
            }

            // An unknown name leaves the list unchanged without error.
            if (foundItem != null)
            {
                this.Profiles.Remove(foundItem);
            }
        }

        public override void Update(string profileName, ConfigID id, string value)
        {
            foreach(var profile in Profiles)
            {
                if (profile.Name.Equals(profileName))
                {
                    profile.Update(id, value);
                    break;
                }
            }
        }

        public override List<string> ProfilesName()
        {
            List<string> names = new List<string>();

            foreach (var profile in this.Profiles)
            {
                names.Add(profile.Name);
            }

            return names;
        }

        public override RFIDConfig GetRFIDConfig(string profileName)
        {
            foreach (var profile in Profiles)
            {
                if (profile.Name.Equals(profileName))
                {
                    return profile.ToRFIDConfig();
                }
            }

            // Returns null when no profile has that name.
            return null;
        }
    }
}
