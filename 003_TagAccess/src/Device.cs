/*
 * Models one reader for the views and fills it in two stages. The constructor fixes the model and
 * category and creates empty settings containers. SyncTagAccessConfig then overwrites container
 * contents with this model's sections of a TagAccessConfig. SyncReaderSetting fills the identity
 * fields from a ReaderSetting and replaces the home device settings. Both sync methods write into
 * containers the constructor created, so they rely on it having run and on no caller having set a
 * container to null.
 */
using System;
using System.Collections.Generic;
using evroBex;
using evroBex.UHF;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Utilities;

namespace TagAccess
{
    /// <summary>
    /// One reader as the views show it: its identity and connection, and the settings containers
    /// the configuration pages are built from. SyncTagAccessConfig fills the containers from the
    /// config for this model; SyncReaderSetting takes identity and live settings from a reader.
    /// </summary>
    public class Device
    {
        public DeviceType Model { get; set; }
        public DeviceCategory Category { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string BTMACAddress { get; set; }
        public string Port { get; set; }
        public string FirmwareVersion { get; set; }
        public string LastConnectedTime { get; set; }
        public ConnectType ConnectType { get; set; }
        public ConnectState ConnectState { get; set; }
        public bool HomeDevice { get; set; }

        public string ModelImagePath => "pack://application:,,,/Resources/Icon/" + Model + ".png";
        /// <summary>
        /// Every connect type other than Bluetooth, including the default value before any sync,
        /// shows the RS232 image.
        /// </summary>
        public string ConnectionImagePath => ConnectType == ConnectType.Bluetooth ? IConstValue.BluetoothImage : IConstValue.RS232Image;

        public DeviceSettings DeviceSettings { get; set; }
        public DataWedgeSettings DataWedgeSettings { get; set; }
        public DiagnosticSettings DiagnosticSettings { get; set; }
        public ProfileSettings ProfileSettings { get; set; }
        public TagOperationsSettings TagOperationsSettings { get; set; }

        /// <summary>
        /// The category follows the model; models outside the two reader families show under All
        /// only.
        /// </summary>
        public Device(DeviceType model)
        {
            Model = model;
            switch (model)
            {
                case DeviceType.RP902:
                    Category = DeviceCategory.Pocket;
                    break;
                case DeviceType.RM300P:
                    Category = DeviceCategory.Fixed;
                    break;
                default:
                    Category = DeviceCategory.All;
                    break;
            }
            Name = model.ToString();
            // Identity strings start empty rather than null, and SyncReaderSetting changes only
            // those whose ConfigID key appears in the settings.
            SerialNumber = "";
            BTMACAddress = "";
            Port = "";
            FirmwareVersion = "";
            LastConnectedTime = "";
            // Only DeviceSettings is built per model; the other containers start the same for
            // every model.
            DeviceSettings = new DeviceSettings(model);
            DataWedgeSettings = new DataWedgeSettings();
            DiagnosticSettings = new DiagnosticSettings();
            ProfileSettings = new ProfileSettings();
            TagOperationsSettings = new TagOperationsSettings();
        }

        /// <summary>
        /// The containers take this model's sections of the config. Sections the config keeps
        /// only for other models leave their container as it was.
        /// </summary>
        public void SyncTagAccessConfig(TagAccessConfig config, string selectedProfile)
        {
            // This call has no model filter, so the custom defaults follow the config for every
            // model.
            DeviceSettings.CustomDefaultSettings.SyncWithConfig(config);
            ProfileSettings.SyncWithConfig(Model, config.ProfileConfig, selectedProfile);

            // A null target leaves every DataWedge field as it was, whether from the constructor
            // or from an earlier sync.
            DataWedgeBase dataWedge = config.DataWedgeConfig.GetTarget(Model);
            if (dataWedge != null)
            {
                DataWedgeSettings.ActiveProfile = dataWedge.ActiveProfile;
                DataWedgeSettings.Profiles = config.ProfileConfig.GetProfileList(Model);
                DataWedgeSettings.DataOutputInterfaceConfig = dataWedge.DataOutputInterface;
                DataWedgeSettings.DataOutputOptionsConfig = dataWedge.DataOutputOptions;
                DataWedgeSettings.DataEditingOptionsConfig = dataWedge.DataEditingOptionsConfig;
            }

            TagOperationsBase tagOperations = config.TagOperationsConfig.GetTarget(Model);
            if (tagOperations != null)
            {
                TagOperationsSettings.InventoryConfig = tagOperations.InventoryConfig;
                TagOperationsSettings.TagOperationConfig = tagOperations.TagOperationConfig;
                TagOperationsSettings.Profiles = config.ProfileConfig.GetProfileList(Model);
            }

            DiagnosticBase diagnostic = config.DiagnosticConfig.GetTarget(Model);
            if (diagnostic != null)
            {
                DiagnosticSettings.CarrierWaveConfig = diagnostic.CarrierWaveConfig;
                DiagnosticSettings.TxRandomDataConfig = diagnostic.TxRandomDataConfig;
            }
        }

        /// <summary>
        /// Takes name, port, connection, serial number, firmware version and MAC from the synced
        /// settings, and rebuilds the home device settings from them.
        /// </summary>
        public void SyncReaderSetting(ReaderSetting readerSetting, BaseUHF baseUHF)
        {
            // Keys outside the cases below are skipped. If a key appears more than once, its last
            // value wins.
            foreach (KeyValuePair<ConfigID, string> setting in readerSetting.Settings)
            {
                switch (setting.Key)
                {
                    case ConfigID.DeviceName:
                        Name = setting.Value;
                        break;
                    case ConfigID.Port:
                        Port = setting.Value;
                        break;
                    case ConfigID.ConnectionType:
                        // Enum.Parse throws when the value is neither a member name nor a number.
                        // Fields from pairs already handled stay set, and later pairs are not
                        // read.
                        ConnectType = Enum.Parse<ConnectType>(setting.Value);
                        break;
                    case ConfigID.ConnectState:
                        ConnectState = Enum.Parse<ConnectState>(setting.Value);
                        break;
                    case ConfigID.SerialNumber:
                        SerialNumber = setting.Value;
                        break;
                    case ConfigID.FirmwareVersion:
                        FirmwareVersion = setting.Value;
                        break;
                    case ConfigID.BluetoothMAC:
                        BTMACAddress = setting.Value;
                        break;
                }
            }

            // A fresh HomeDeviceSettings replaces the old one on each call, so nothing from an
            // earlier reader survives. It is built after the loop from the model, which the loop
            // never changes.
            DeviceSettings.HomeDeviceSettings = new HomeDeviceSettings(Model);
            DeviceSettings.HomeDeviceSettings.SyncReaderSetting(readerSetting, baseUHF);
        }
    }
}
