/*
 * Abstract base for IProfile implementations that adds a Name. Subclasses apply a string value by
 * ConfigID and convert the profile into BaseSetting entries keyed by ConfigID, or into an
 * RFIDConfig.
 */
using System.Collections.Generic;
using TagAccess.Models.Interface;
using evroBex.UHF.Params;

namespace TagAccess.Models
{
    public abstract class BaseProfile : IProfile
    {
        public string Name { get; set; }
        public abstract void Update(ConfigID id, string value);
        public abstract Dictionary<ConfigID, BaseSetting> ToBaseSettings();
        public abstract RFIDConfig ToRFIDConfig();
    }
}
