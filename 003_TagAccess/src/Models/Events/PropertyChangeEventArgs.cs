using System.Collections.Generic;
using System.Text;
using TagAccess.Models.Config;

namespace TagAccess.Models.Events
{
    /// <summary>
    /// Implements the property change event arguments.
    /// </summary>
    public class PropertyChangeEventArgs : System.EventArgs
    {
        /// <summary>
        /// Created on first access through Properties.
        /// </summary>
        private Dictionary<ConfigID, string> _properties;

        /// <summary>
        /// Gets or sets the configuration type of the property.
        /// </summary>
        public TagAccessConfigType ConfigType { get; set; }

        /// <summary>
        /// Gets the property configurations of the events.
        /// </summary>
        public Dictionary<ConfigID, string> Properties => this._properties ?? (this._properties = new Dictionary<ConfigID, string>());

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangeEventArgs"/> class.
        /// </summary>
        /// <param name="id">The ID of configuration</param>
        /// <param name="value">The value to change.</param>
        public PropertyChangeEventArgs(ConfigID id, string value)
        {
            // ConfigType starts as Unknown. Callers that need a specific type must set it
            // afterwards.
            this.ConfigType = TagAccessConfigType.Unknown;
            // The constructor always adds one entry, so ToString always has a trailing ", " to
            // cut.
            this.Add(id, value);
        }

        /// <summary>
        /// Adds a new setting to the event arguments.
        /// </summary>
        /// <param name="id">The ID of the configuration.</param>
        /// <param name="value">The value to change.</param>
        public void Add(ConfigID id, string value)
        {
            // Adding an ID that already exists overwrites its value, so the last value wins.
            if (this.Properties.ContainsKey(id))
            {
                this.Properties[id] = value;
            }
            else
            {
                this.Properties.Add(id, value);
            }
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append($"ConfigType: {this.ConfigType}, ");
            foreach (KeyValuePair<ConfigID, string> property in this.Properties)
            {
                str.Append($"[ID: {property.Key}, Value: {property.Value}], ");
            }
            // Drops the final ", ", giving for example "ConfigType: Unknown, [ID: Password, Value:
            // x]".
            return str.ToString().Substring(0, str.Length - 2);
        }
    }
}
