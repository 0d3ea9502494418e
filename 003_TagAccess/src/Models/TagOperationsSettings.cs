/*
 * Groups the inventory and tag operation configurations with a list of profile names. The
 * constructor creates all three so none starts out null.
 */
using System.Collections.Generic;
using NLog;
using TagAccess.Models.Config;

namespace TagAccess.Models
{
    public class TagOperationsSettings
    {
        public InventoryConfig InventoryConfig { get; set; }
        public TagOperationConfig TagOperationConfig { get; set; }
        public List<string> Profiles { get; set; }

        public TagOperationsSettings()
        {
            InventoryConfig = new InventoryConfig();
            TagOperationConfig = new TagOperationConfig();
            Profiles = new List<string>();
        }
    }
}
