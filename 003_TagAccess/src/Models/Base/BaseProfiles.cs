/*
 * Abstract base that satisfies IProfiles by leaving every member abstract, and adds profile-name
 * listing and per-profile RFID config lookup for derived classes.
 */
using System.Collections.Generic;
using TagAccess.Models.Interface;
using evroBex.UHF.Params;

namespace TagAccess.Models.Base
{
    /// <summary>
    /// <see cref="IProfiles"/> implementation
    /// </summary>
    public abstract class BaseProfiles : IProfiles
    {
        public abstract void Add(string name);
        public abstract void Remove(string name);
        public abstract void Update(string profileName, ConfigID id, string value);
        public abstract List<string> ProfilesName();
        public abstract RFIDConfig GetRFIDConfig(string profileName);
    }
}
