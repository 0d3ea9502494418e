using System.Collections.Generic;
using evroBex.UHF.Params;

namespace TagAccess.Models.Interface
{
    /// <summary>
    /// Interface as basic functions of a profile. 
    /// A profile contains many configurations.
    /// </summary>
    public interface IProfile
    {
        /// <summary>
        /// Update profile.
        /// </summary>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        void Update(ConfigID id, string value);

        /// <summary>
        /// Create a <see cref="Dictionary{TKey, TValue}"/> contains <see cref="BaseSetting"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="BaseSetting"/> represents current configuration to show on UI.
        /// </returns>
        Dictionary<ConfigID, BaseSetting> ToBaseSettings();

        /// <summary>
        /// RP902Profile's version throws ArgumentException when a stored enum name does not match a
        /// member.
        /// </summary>
        RFIDConfig ToRFIDConfig();
    }
}
