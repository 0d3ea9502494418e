using System.Configuration;

namespace TagAccess.Properties
{
    /// <summary>
    /// User-scoped settings, kept per user by the settings provider until Save is called. The
    /// connect type, model and log level are stored as enum member names and parsed back by
    /// MainViewModel; an empty serial number and MAC mean that no home device is set.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("Default")]
        public string SelectedProfile
        {
            get { return (string)this["SelectedProfile"]; }
            set { this["SelectedProfile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HomeDeviceSerialNumber
        {
            get { return (string)this["HomeDeviceSerialNumber"]; }
            set { this["HomeDeviceSerialNumber"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HomeDeviceMAC
        {
            get { return (string)this["HomeDeviceMAC"]; }
            set { this["HomeDeviceMAC"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Unknown")]
        public string HomeDeviceConnectType
        {
            get { return (string)this["HomeDeviceConnectType"]; }
            set { this["HomeDeviceConnectType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HomeDeviceAddress
        {
            get { return (string)this["HomeDeviceAddress"]; }
            set { this["HomeDeviceAddress"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Unknown")]
        public string HomeDeviceModel
        {
            get { return (string)this["HomeDeviceModel"]; }
            set { this["HomeDeviceModel"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Info")]
        public string LogLevel
        {
            get { return (string)this["LogLevel"]; }
            set { this["LogLevel"] = value; }
        }
    }
}
