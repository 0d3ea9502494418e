using System.Text.Json.Serialization;
using evroBex;

namespace TagAccess.Models.Config
{
    /// <summary>
    /// Root of the configuration. JsonPropertyOrder(-1) writes Version ahead of the sections, which
    /// keep the default order 0.
    /// </summary>
    public class TagAccessConfig
    {
        /// <summary>
        /// The macro version.
        /// </summary>
        [JsonPropertyOrder(-1)]
        public string Version { get; set; }

        /// <summary>
        /// The configurations about custom default.
        /// </summary>
        public CustomDefaultSettingsConfig CustomDefaultSettingsConfig { get; set; }

        /// <summary>
        /// The configurations about inventory and tag operations profile.
        /// </summary>
        public ProfileConfig ProfileConfig { get; set; }

        /// <summary>
        /// The configurations about DataWedge.
        /// </summary>
        public DataWedgeConfig DataWedgeConfig { get; set; }

        /// <summary>
        /// The configurations about tag operations.
        /// </summary>
        public TagOperationsConfig TagOperationsConfig { get; set; }

        /// <summary>
        /// The configurations about diagnostic.
        /// </summary>
        public DiagnosticConfig DiagnosticConfig { get; set; }

        /// <summary>
        /// The configurations about application settings.
        /// </summary>
        public AppSettingsConfig AppSettingsConfig { get; set; }

        /// <summary>
        /// Construct <see cref="TagAccessConfig"/> class instance.
        /// </summary>
        public TagAccessConfig()
        {
            // System.Text.Json calls this constructor before setting properties. A section absent
            // from a file keeps the instance created here instead of becoming null, and Version
            // stays "1" if the file omits it.
            Version = "1";
            CustomDefaultSettingsConfig = new CustomDefaultSettingsConfig();
            ProfileConfig = new ProfileConfig();
            DataWedgeConfig = new DataWedgeConfig();
            TagOperationsConfig = new TagOperationsConfig();
            DiagnosticConfig = new DiagnosticConfig();
            AppSettingsConfig = new AppSettingsConfig();
        }

        /// <summary>
        /// Get <see cref="DataEditingOptionsConfig"/> from macro file.
        /// </summary>
        /// <returns>
        /// The <see cref="DataEditingOptionsConfig"/>.
        /// </returns>
        public DataEditingOptionsConfig GeDataEditingOptionsConfig(DeviceType model)
        {
            // All members below forward to one section for the given device model and add no logic
            // of their own.
            return DataWedgeConfig.GetDataEditingOptionsConfig(model);
        }

        /// <summary>
        /// Get keyboard data wedge settings from config file.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if is on.
        /// </returns>
        public bool KeyboardDataWedge(DeviceType model)
        {
            return DataWedgeConfig.KeyboardDataWedge(model);
        }

        /// <summary>
        /// Get network data wedge settings from config file.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if is on.
        /// </returns>
        public bool NetworkDataWedge(DeviceType model)
        {
            return DataWedgeConfig.NetworkDataWedge(model);
        }

        public bool StreamToTCP(DeviceType model)
        {
            return DataWedgeConfig.StreamToTCP(model);
        }

        public bool HttpPost(DeviceType model)
        {
            return DataWedgeConfig.HttpPost(model);
        }

        public string HttpPostURL(DeviceType model)
        {
            return DataWedgeConfig.HttpPostURL(model);
        }

        public int Interval(DeviceType model)
        {
            return DataWedgeConfig.Interval(model);
        }

        public string AuthenticationMethod(DeviceType model)
        {
            return DataWedgeConfig.AuthenticationMethod(model);
        }

        public string Username(DeviceType model)
        {
            return DataWedgeConfig.Username(model);
        }

        public string Password(DeviceType model)
        {
            return DataWedgeConfig.Password(model);
        }

        public OutputEncodingType Encoding(DeviceType model)
        {
            return DataWedgeConfig.Encoding(model);
        }

        public bool ReadOnce(DeviceType model)
        {
            return DataWedgeConfig.ReadOnce(model);
        }

        public OutputMethodType OutputMethod(DeviceType model)
        {
            return DataWedgeConfig.OutputMethod(model);
        }
        
        public int Duration(DeviceType model)
        {
            return DataWedgeConfig.Duration(model);
        }

        /// <summary>
        /// Reads the data wedge beep setting.
        /// </summary>
        public bool BeepOnRead(DeviceType model)
        {
            return DataWedgeConfig.BeepOnRead(model);
        }

        /// <summary>
        /// Reads the inventory options in TagOperationsConfig, a separate setting from BeepOnRead
        /// above, so the two can differ.
        /// </summary>
        public bool InventoryBeepOnRead(DeviceType model)
        {
            return TagOperationsConfig.BeepOnRead(model);
        }

        public TagOperationOptions GetTagOperationOptions(DeviceType model)
        {
            return TagOperationsConfig.GetTagOperationOptions(model);
        }

        /// <summary>
        /// Forwards to CustomDefaultSettingsConfig.AutoConfigWhileConnect.
        /// </summary>
        public bool AutoConfig(DeviceType model)
        {
            return CustomDefaultSettingsConfig.AutoConfigWhileConnect(model);
        }
    }
}
