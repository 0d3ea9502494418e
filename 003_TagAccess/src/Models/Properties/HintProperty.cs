using TagAccess.Models.Config;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// HintProperty
    /// </summary>
    public class HintProperty : BaseProperty
    {
        /// <summary>
        /// HintProperty
        /// </summary>
        public HintProperty() : base(PropertyType.Hint)
        {
        }

        /// <summary>
        /// HintProperty
        /// </summary>
        /// <param name="baseSetting">BaseSetting</param>
        public HintProperty(BaseSetting baseSetting) : base(baseSetting, PropertyType.Hint)
        {
        }
    }
}
