using TagAccess.Models.Config;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// This class is for radio box
    /// </summary>
    public class RadioProperty : BaseProperty
    {
        /// <summary>
        /// Indicates whether the radio button state is checked or not.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets the property's group name. Radio button with the same group have one
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Creates a radio property with no setting attached.
        /// </summary>
        public RadioProperty()
            : base(PropertyType.RadioProperty)
        {
        }

        /// <summary>
        /// Creates a radio property bound to the given setting.
        /// </summary>
        public RadioProperty(BaseSetting setting)
            : base(setting, PropertyType.RadioProperty)
        {
        }
    }
}
