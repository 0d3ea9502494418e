using System.Collections.Generic;
using TagAccess.Utilities;

namespace TagAccess.Models.Config
{
    /// <summary>
    /// Implement reader application device common configurations.
    /// </summary>
    public class AppSettingsConfig
    {
        // Application Setting
        /// <summary>
        /// Gets or sets the baud rate of this application. It need to user reader restart to take effect.
        /// </summary>
        public string BaudRate { get; set; }

        /// <summary>
        /// Gets or sets change user password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the notify config when changed. To let user to restart or refresh device. 
        /// </summary>
        public string UserControlNotify { get; set; }

        /// <summary>
        /// Gets or sets the value whether show the notification.
        /// </summary>
        public bool Notification { get; set; }

        /// <summary>
        /// Gets or sets the value whether open the notification about connect device.
        /// </summary>
        public string Connect { get; set; }

        /// <summary>
        /// Gets or sets the value whether open the notification about disconnect device.
        /// </summary>
        public string Disconnect { get; set; }

        /// <summary>
        /// Gets or sets the value that show the low battery power is notify user or not.
        /// </summary>
        public string LowBatteryPower { get; set; }

        /// <summary>
        /// Gets or sets the value of the low battery power level.
        /// </summary>
        public int LowBatteryPowerLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the automatically apply configuration option is checked.
        /// </summary>
        public bool AutoApplyConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the value of auto apply configuration path.
        /// </summary>
        public string AutoApplyConfigurationPath { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppSettingsConfig"/> class.
        /// </summary>
        public AppSettingsConfig()
        {
            // These defaults apply until ChangeSetting overwrites them.
            this.BaudRate = "115200";
            this.Password = "";
            this.UserControlNotify = "No";
            this.Notification = true;
            this.Connect = "Off";
            this.Disconnect = "Off";
            this.LowBatteryPower = "On";
            this.LowBatteryPowerLevel = 20;
            this.AutoApplyConfiguration = false;
            this.AutoApplyConfigurationPath = "";
        }
        /// <summary>
        /// Changes related setting about application setting.
        /// </summary>
        /// <param name="id">Application  device configuration id.</param>
        /// <param name="value">The application device configuration value to be changed.</param>
        public void ChangeSetting(ConfigID id, string value)
        {
            // IDs not listed here are ignored silently.
            switch (id)
            {
                case ConfigID.BaudRateConfiguration:
                    this.BaudRate = value;
                    break;
                case ConfigID.Password:
                    this.Password = value;
                    break;
                case ConfigID.UserControlNotify:
                    this.UserControlNotify = value;
                    break;
                case ConfigID.Notification:
                    // Expects "True" or "False", ignoring case, as produced by the ToString calls
                    // in ToBaseSettings. Any other text throws.
                    this.Notification = bool.Parse(value);
                    break;
                case ConfigID.NotifyConnected:
                    this.Connect = value;
                    break;
                case ConfigID.NotifyDisconnected:
                    this.Disconnect = value;
                    break;
                case ConfigID.NotifyLowBattery:
                    this.LowBatteryPower = value;
                    break;
                case ConfigID.NotifyLowBatteryLevel:
                    // A non-integer value throws, and the level keeps its old value.
                    this.LowBatteryPowerLevel = int.Parse(value);
                    break;
                case ConfigID.AutoApplyConfiguration:
                    this.AutoApplyConfiguration = bool.Parse(value);
                    break;
                case ConfigID.AutoApplyConfigurationPath:
                    this.AutoApplyConfigurationPath = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds one setting per ID. Dictionary.Add throws if an ID repeats, so each ID may appear
        /// only once.
        /// </summary>
        public Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            var result = new Dictionary<ConfigID, BaseSetting>();

            var passwordSetting = new BaseSetting
            {
                ID = ConfigID.Password,
                RealValue = Password,
            };
            // The only option is the real password, displayed as one '*' per character, so "abcd"
            // is shown as "****". This relies on Password not being null, which the constructor
            // guarantees.
            passwordSetting.Add(passwordSetting.RealValue, new string('*', passwordSetting.RealValue.Length));
            result.Add(passwordSetting.ID, passwordSetting);

            var userControlNotifySetting = new BaseSetting
            {
                ID = ConfigID.UserControlNotify,
                RealValue = this.UserControlNotify
            };
            // The stored values stay "No" and "Yes". TranslateValue runs after the options are
            // added.
            userControlNotifySetting.Add("No");
            userControlNotifySetting.Add("Yes");
            userControlNotifySetting.TranslateValue();
            result.Add(userControlNotifySetting.ID, userControlNotifySetting);

            var notificationSetting = new BaseSetting
            {
                ID = ConfigID.Notification,
                RealValue = this.Notification.ToString()
            };
            // The boolean options keep their "False"/"True" text. ChangeSetting parses exactly
            // these strings back.
            notificationSetting.Add(false.ToString());
            notificationSetting.Add(true.ToString());
            result.Add(notificationSetting.ID, notificationSetting);

            var connectSetting = new BaseSetting
            {
                ID = ConfigID.NotifyConnected,
                RealValue = this.Connect
            };
            connectSetting.Add("Off");
            connectSetting.Add("On");
            connectSetting.TranslateValue();
            result.Add(connectSetting.ID, connectSetting);

            var disconnectSetting = new BaseSetting
            {
                ID = ConfigID.NotifyDisconnected,
                RealValue = this.Disconnect
            };
            disconnectSetting.Add("Off");
            disconnectSetting.Add("On");
            disconnectSetting.TranslateValue();
            result.Add(disconnectSetting.ID, disconnectSetting);

            var lowBatteryPowerSetting = new BaseSetting
            {
                ID = ConfigID.NotifyLowBattery,
                RealValue = this.LowBatteryPower
            };
            lowBatteryPowerSetting.Add("Off");
            lowBatteryPowerSetting.Add("On");
            lowBatteryPowerSetting.TranslateValue();
            result.Add(lowBatteryPowerSetting.ID, lowBatteryPowerSetting);

            var lowBatteryPowerLevelSetting = new BaseSetting
            {
                ID = ConfigID.NotifyLowBatteryLevel,
                RealValue = this.LowBatteryPowerLevel.ToString()
            };
            // This is a free value, so its only option is the current value.
            lowBatteryPowerLevelSetting.Add(lowBatteryPowerLevelSetting.RealValue);
            result.Add(lowBatteryPowerLevelSetting.ID, lowBatteryPowerLevelSetting);

            var autoApplyConfigurationSetting = new BaseSetting
            {
                ID = ConfigID.AutoApplyConfiguration,
                RealValue = this.AutoApplyConfiguration.ToString()
            };
            autoApplyConfigurationSetting.Add(false.ToString());
            autoApplyConfigurationSetting.Add(true.ToString());
            result.Add(autoApplyConfigurationSetting.ID, autoApplyConfigurationSetting);

            var autoApplyConfigurationPathSetting = new BaseSetting
            {
                ID = ConfigID.AutoApplyConfigurationPath,
                RealValue = this.AutoApplyConfigurationPath
            };
            // This is a free path, so its only option is the current value.
            autoApplyConfigurationPathSetting.Add(autoApplyConfigurationPathSetting.RealValue);
            result.Add(autoApplyConfigurationPathSetting.ID, autoApplyConfigurationPathSetting);

            // Names are translated last, once every setting has been built.
            foreach (var item in result.Values)
            {
                item.TranslateName();
            }
            return result;
        }
    }
}
