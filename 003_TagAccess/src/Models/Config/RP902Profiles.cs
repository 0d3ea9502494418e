using System.Collections.Generic;
using TagAccess.Models.Base;
using evroBex.UHF.Params;

namespace TagAccess.Models.Config
{
    /// <summary>
    /// Multiple <see cref="RP902Profile"/> class instances.
    /// </summary>
    public class RP902Profiles : BaseProfiles
    {
        /// <summary>
        /// A new instance always holds one profile named "Default". Names are matched
        /// case-sensitively, and every Name must be non-null or the lookups below throw.
        /// </summary>
        public List<RP902Profile> Profiles { get; set; }

        /// <summary>
        /// Construct <see cref="RP902Profiles"/> class instance.
        /// </summary>
        public RP902Profiles()
        {
            Profiles = new List<RP902Profile>()
            {
                new RP902Profile(),
            };
        }
        ~RP902Profiles()
        {
            Profiles.Clear();
        }

        /// <summary>
        /// Add a profile.
        /// </summary>
        /// <param name="name">
        /// The name of new profile.
        /// </param>
        public override void Add(string name)
        {
            // There is no duplicate-name check. A second profile with an existing name can be
            // added, and lookups then reach only the first one.
            RP902Profile profile = new RP902Profile()
            {
                Name = name,
            };
            Profiles.Add(profile);
        }

        /// <summary>
        /// Remove a profile.
        /// </summary>
        /// <param name="name">
        /// The name of the profile to remove.
        /// </param>
        public override void Remove(string name)
        {
            RP902Profile profile = null;

            // Only the first profile with a matching name is removed. No match leaves the list
            // unchanged.
            foreach (var item in Profiles)
            {
                if (item.Name.Equals(name))
                {
                    profile = item;
                    break;
                }
            }

            if (profile != null)
            {
                Profiles.Remove(profile);
            }
        }

        /// <summary>
        /// Update profile.
        /// </summary>
        /// <param name="profileName">
        /// The name of the profile need to update.
        /// </param>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        public override void Update(string profileName, ConfigID id, string value)
        {
            // An unknown profile name updates nothing, and no error is raised.
            foreach (var item in Profiles)
            {
                if (item.Name.Equals(profileName))
                {
                    item.Update(id, value);
                    break;
                }
            }
        }

        public override List<string> ProfilesName()
        {
            var profilesName = new List<string>();

            foreach (var item in Profiles)
            {
                profilesName.Add(item.Name);
            }

            return profilesName;
        }

        /// <summary>
        /// Returns null when no profile has this name, so callers must check for null.
        /// </summary>
        public override RFIDConfig GetRFIDConfig(string profileName)
        {
            foreach (var item in Profiles)
            {
                if (item.Name.Equals(profileName))
                {
                    return item.ToRFIDConfig();
                }
            }

            return null;
        }
    }
}
