/*
 * Holds the inventory profile name and the inventory options, starting with profile "Default" and
 * new options. Update replaces one of them by ConfigID, parsing option text through
 * InventoryOptions.Parse, and ignores other IDs.
 */
using evroBex.Device.Params;

namespace TagAccess.Models.Config
{
    public class InventoryConfig
    {
        public string InventoryProfile { get; set; }
        public InventoryOptions Options { get; set; }

        public InventoryConfig()
        {
            InventoryProfile = "Default";
            Options = new();
        }

        public void Update(ConfigID id, string value)
        {
            switch (id)
            {
                case ConfigID.InventoryProfile:
                    InventoryProfile = value;
                    break;
                case ConfigID.InventoryOptions:
                    Options = InventoryOptions.Parse(value);
                    break;
            }
        }
    }
}
