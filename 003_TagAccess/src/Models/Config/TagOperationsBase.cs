namespace TagAccess.Models.Config
{
    /// <summary>
    /// Provides inventory profiles configuration, tag operation profiles configuration, inventory caller setting,
    /// tag operations caller setting, beeper setting, and supported tag operations.
    /// It is a base class for supporting TagAccess tool.
    /// </summary>
    public class TagOperationsBase
    {
        public InventoryConfig InventoryConfig { get; set; }
        public TagOperationConfig TagOperationConfig { get; set; }

        /// <summary>
        /// Both parts are created here, so a new instance never has a null section.
        /// </summary>
        public TagOperationsBase()
        {
            InventoryConfig = new InventoryConfig();
            TagOperationConfig = new TagOperationConfig();
        }
    }
}
