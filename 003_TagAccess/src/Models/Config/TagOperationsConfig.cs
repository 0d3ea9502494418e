/*
 * Keeps a separate inventory and tag-operation setup for each supported reader model, RP902 and
 * RM300P, and routes every get and update to the one matching the model. Each accessor goes
 * through GetTarget and then reads or writes that model's InventoryConfig or TagOperationConfig;
 * updates hand the value string on together with the ConfigID that picks the field.
 */
using evroBex;

namespace TagAccess.Models.Config
{
    public class TagOperationsConfig
    {
        /// <summary>
        /// The <see cref="TagOperationsBase"/> instance of RP902.
        /// </summary>
        public TagOperationsBase RP902 { get; set; }

        /// <summary>
        /// The <see cref="TagOperationsBase"/> instance of RM300P.
        /// </summary>
        public TagOperationsBase RM300P { get; set; }

        /// <summary>
        /// Construct <see cref="TagOperationsConfig"/> class instance.
        /// </summary>
        public TagOperationsConfig()
        {
            // Each model starts with its own default instance, so an edit made for one model does
            // not show up in the other.
            RP902 = new TagOperationsBase();
            RM300P = new TagOperationsBase();
        }

        /// <summary>
        /// Any model other than these two returns null, and the accessors below then throw
        /// NullReferenceException when they dereference it.
        /// </summary>
        public TagOperationsBase GetTarget(DeviceType model)
        {
            switch (model)
            {
                case DeviceType.RP902:
                    return RP902;
                case DeviceType.RM300P:
                    return RM300P;
                default:
                    return null;
            }
        }

        public string GetInventoryProfile(DeviceType model)
        {
            return GetTarget(model).InventoryConfig.InventoryProfile;
        }

        public void UpdateInventoryProfile(DeviceType model, string value)
        {
            GetTarget(model).InventoryConfig.Update(ConfigID.InventoryProfile, value);
        }

        public string GetTagOperationProfile(DeviceType model)
        {
            return GetTarget(model).TagOperationConfig.TagOperationProfile;
        }

        public void UpdateTagOperationProfile(DeviceType model, string value)
        {
            GetTarget(model).TagOperationConfig.Update(ConfigID.TagOperationProfile, value);
        }


        public InventoryOptions GetInventoryOptions(DeviceType model)
        {
            return GetTarget(model).InventoryConfig.Options;
        }

        public void UpdateInventoryOptions(DeviceType model, string value)
        {
            GetTarget(model).InventoryConfig.Update(ConfigID.InventoryOptions, value);
        }

        public TagOperationOptions GetTagOperationOptions(DeviceType model)
        {
            return GetTarget(model).TagOperationConfig.Options;
        }

        /// <summary>
        /// The value goes to TagOperationConfig.Update, which replaces Options with the result of
        /// TagOperationOptions.Parse.
        /// </summary>
        public void UpdateTagOperationOptions(DeviceType model, string value)
        {
            GetTarget(model).TagOperationConfig.Update(ConfigID.TagOperationOptions, value);
        }

        /// <summary>
        /// Get beep on read settings form config file.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if is on.
        /// </returns>
        public bool BeepOnRead(DeviceType model)
        {
            // Only the exact string "On" counts as enabled; this reads the inventory options, not
            // the tag operation options.
            return GetTarget(model).InventoryConfig.Options.BeepOnReadEnabled == "On";
        }
    }
}
