namespace TagAccess.Models.Config
{
    /// <summary>
    /// Configuration for each tag operation profile.
    /// </summary>
    public class TagOperationConfig
    {
        /// <summary>
        /// The name of the selected tag operation profile.
        /// </summary>
        public string TagOperationProfile { get; set; }

        /// <summary>
        /// The settings for tag operations caller.
        /// </summary>
        public TagOperationOptions Options { get; set; }

        /// <summary>
        /// Construct <see cref="TagOperationConfig"/> class instance.
        /// </summary>
        public TagOperationConfig()
        {
            TagOperationProfile = "Default";
            Options = new TagOperationOptions();
        }

        /// <summary>
        /// Update tag operation.
        /// </summary>
        /// <param name="id">
        /// The <see cref="ConfigID"/> specifies which configuration to update.
        /// </param>
        /// <param name="value">
        /// The <see cref="string"/> use for updating configuration.
        /// </param>
        public void Update(ConfigID id, string value)
        {
            // Ids other than these two are ignored.
            switch (id)
            {
                case ConfigID.TagOperationProfile:
                    TagOperationProfile = value;
                    break;
                case ConfigID.TagOperationOptions:
                    // Replaces the whole options object with the parsed one rather than merging
                    // into it.
                    Options = TagOperationOptions.Parse(value);
                    break;
            }
        }
    }
}
