namespace TagAccess.Models.Interface
{
    /// <summary>
    /// Manage multiple <see cref="IProfile"/>.
    /// </summary>
    public interface IProfiles
    {
        /// <summary>
        /// Add a new profile. Default value will be used.
        /// </summary>
        /// <param name="name">
        /// The profile name.
        /// </param>
        void Add(string name);

        /// <summary>
        /// Remove a profile.
        /// </summary>
        /// <param name="name">
        /// The name of profile to remove.
        /// </param>
        void Remove(string name);

        /// <summary>
        /// Update profile.
        /// </summary>
        /// <param name="profileName">
        /// The name of the profile to update.
        /// </param>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        void Update(string profileName, ConfigID id, string value);
    }
}
