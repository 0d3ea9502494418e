/*
 * Keeps one default-settings object for each of the RP902 and RM300P models and routes reads and
 * writes to the matching one by DeviceType. Any other model is ignored: ChangeSetting does
 * nothing, GetSetting returns null and AutoConfigWhileConnect returns false.
 */
using evroBex;

namespace TagAccess.Models.Config
{
    public class CustomDefaultSettingsConfig
    {
        public RP902CustomDefaultSettings RP902 { get; set; }
        public RM300PCustomDefaultSettings RM300P { get; set; }

        public CustomDefaultSettingsConfig()
        {
            RP902 = new();
            RM300P = new();
        }

        public void ChangeSetting(DeviceType model, ConfigID id, string value)
        {
            switch (model)
            {
                case DeviceType.RP902:
                    RP902.ChangeSetting(id, value);
                    break;
                case DeviceType.RM300P:
                    RM300P.ChangeSetting(id, value);
                    break;
                default:
                    break;
            }
        }

        public string GetSetting(DeviceType model, ConfigID id)
        {
            string result = null;
            switch (model)
            {
                case DeviceType.RP902:
                    result = RP902.GetSetting(id);
                    break;
                case DeviceType.RM300P:
                    result = RM300P.GetSetting(id);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// True only when the stored text is exactly "Yes". Text such as "yes" or "True", or a null
        /// setting, gives false.
        /// </summary>
        public bool AutoConfigWhileConnect(DeviceType model)
        {
            switch(model)
            {
                case DeviceType.RP902:
                    return RP902.GetSetting(ConfigID.AutoConfigWhileConnected) == "Yes";
                case DeviceType.RM300P:
                    return RM300P.GetSetting(ConfigID.AutoConfigWhileConnected) == "Yes";
                default:
                    return false;
            }
        }
    }
}
