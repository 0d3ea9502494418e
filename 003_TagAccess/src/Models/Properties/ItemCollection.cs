namespace TagAccess.Models.Properties
{
    /// <summary>
    /// ItemCollection
    /// </summary>
    public class ItemCollection
    {
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// ItemCollection
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="value">Value</param>
        public ItemCollection(string name, string value)
        {
            // Name is the text shown and Value is what gets stored, such as an enum name under a
            // translated label.
            this.Name = name;
            this.Value = value;
        }
    }
}
