/*
 * Sits between MainViewModel and the view models of one device's panels. Find-device, disconnect
 * and extend events from DeviceInfoViewModel are passed up to MainViewModel. In the other
 * direction, MainViewModel calls the Update, Reset and Get members here, which either push the
 * matching settings section of the current Device into a nested child view model or read a value
 * back from one. The current Device can be swapped through UpdateDevice or UpdateDeviceConfig, and
 * both first sync it with the main TagAccessConfig. The scan start and reset members run their
 * work on the UI thread through the application dispatcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows;
using TagAccess.Models.Config;
using TagAccess.UI.StyleSelector;
using evroBex;
using evroBex.Params;
using TagAccess.Utilities;
using TagAccess.Models;
using Prism.Commands;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Threading;

namespace TagAccess.ViewModels
{
    public class ConfigurationViewModel : BaseViewModel, IDisposable
    {
        /*******************************
         * 
         * Fields
         * 
         * *****************************/
        private readonly MainViewModel _mainViewModel;

        /// <summary>
        /// The device whose settings sections are pushed into the child view models; replaced by
        /// UpdateDevice and UpdateDeviceConfig.
        /// </summary>
        private Device _device;

        /*******************************
         * 
         * Properties
         * 
         * *****************************/
        public DeviceInfoViewModel DeviceInfoViewModel { get; set; }

        public DeviceConfigViewModel DeviceConfigViewModel { get; set; }

        /// <summary>
        /// Switched between Visible and Hidden by ShowDeviceConfig, which also raises the change
        /// notification.
        /// </summary>
        public Visibility IsVisibility { get; set; }

        public bool IsHomeDevice
        {
            // Read from the current device on each access.
            get => _device.HomeDevice;
        }

        /*******************************
         * 
         * Constructors
         * 
         * *****************************/
        public ConfigurationViewModel(MainViewModel mainViewModel, Device device, bool isExtended)
        {
            _mainViewModel = mainViewModel;

            _device = device;

            // The info view model must exist before ShowDeviceConfig runs, because that call
            // updates its extended button.
            DeviceInfoViewModel = new DeviceInfoViewModel(_device);
            DeviceInfoViewModel.FindDeviceEvent += OnFindDeviceEvent;
            DeviceInfoViewModel.DisconnectEvent += OnDisconnectEvent;

            DeviceInfoViewModel.ExtendEvent += OnExtendEvent;

            DeviceConfigViewModel = new DeviceConfigViewModel(_mainViewModel, _device);

            ShowDeviceConfig(isExtended);

            // Brings the config panels in line with the main view model's login state from the
            // start.
            NotifyLoginChanged(_mainViewModel.IsLogin);
        }
        /*******************************
         * 
         * Methods
         * 
         * *****************************/
        private void OnDisconnectEvent()
        {
            _mainViewModel.OnDisconnect();
        }

        private void OnFindDeviceEvent()
        {
            _mainViewModel.OnFindDevice();
        }
        private void OnExtendEvent()
        {
            _mainViewModel.OnExtend();
        }
        ~ConfigurationViewModel()
        {
            Dispose(false);
        }
        public void UpdateProfileParameters(string selectedProfileName)
        {
            // Looks the profile up by the selected name in the current device's profile settings
            // and passes its parameters to the profile view model.
            this.DeviceConfigViewModel.ProfileViewModel.UpdateProfileParameters(_device.ProfileSettings.Profiles[selectedProfileName]);
        }

        public void UpdateProfileList()
        {
            this.DeviceConfigViewModel.ProfileViewModel.Update(_device.ProfileSettings);
        }

        public void UpdateHomeDeviceSettings()
        {
            this.DeviceConfigViewModel.DeviceSettingsViewModel.UpdateHomeDeviceSetting(_device.DeviceSettings);
        }

        // Cumtom default Update Method
        public void UpdateCustomDefault()
        {
            this.DeviceConfigViewModel.DeviceSettingsViewModel.UpdateCustomDefaultSetting(_device.DeviceSettings);
        }

        /// <summary>
        /// These four members forward the same DataWedgeSettings section to different refreshes on
        /// the data wedge view model: the whole panel, debug, rule edit or action list.
        /// </summary>
        public void UpdateDataWedge()
        {
            this.DeviceConfigViewModel.DataWedgeViewModel.Update(_device.DataWedgeSettings);
        }

        public void UpdateDataWedgeDebug()
        {
            this.DeviceConfigViewModel.DataWedgeViewModel.UpdateDebug(_device.DataWedgeSettings);
        }

        internal void UpdateDataWedgeRuleEdit()
        {
            this.DeviceConfigViewModel.DataWedgeViewModel.UpdateRuleEdit(_device.DataWedgeSettings);
        }

        internal void UpdateDataWedgeActionList()
        {
            this.DeviceConfigViewModel.DataWedgeViewModel.UpdateActionList(_device.DataWedgeSettings);
        }
        public void UpdateTagOperations()
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.Update(_device.TagOperationsSettings);
        }
        public void UpdateDiagnostic()
        {
            this.DeviceConfigViewModel.DiagnosticViewModel.Update(_device.Model, _device.DiagnosticSettings);
        }

        public void UpdateConnectState(ConnectState connectState)
        {
            this.DeviceConfigViewModel.UpdateConnectState(connectState);
        }

        public void UpdateScannedDataAntennaImageVisibility(DeviceType deviceType, ReaderSetting readerSetting = null)
        {
            // The three overloads pass the scanned-data view a reader setting, a list of antenna
            // settings or a single antenna setting for its antenna image.
            this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.UpdateAntennaImage(deviceType, readerSetting);
        }

        public void UpdateScannedDataAntennaImageVisibility(DeviceType deviceType, List<AntennaSetting> antennaSettings = null)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.UpdateAntennaImage(deviceType, antennaSettings);
        }

        public void UpdateScannedDataAntennaImageVisibility(AntennaSetting antennaSetting)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.UpdateAntennaImage(antennaSetting);
        }

        public bool GetScannedDataState()
        {
            return this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.IsStartScannedData;
        }

        public void ScannedData()
        {
            // Invoke blocks the calling thread until the scanned-data command, executed with true
            // as its parameter, has run on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Scanned Command
                this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.ScannedDataCommand.Execute(true);
            });
        }

        public void AddScannedDataTagReadEventArgs(TagReadEventArgs e)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.AddTagReadEventArgs(e);
        }

        public void ResetScannedDataCommand()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Reset
                this.DeviceConfigViewModel.TagOperationsViewModel.InventoryViewModel.ScannedDataViewModel.ResetScannedDataCommand();
            });
        }

        public string GetReadTagEPC()
        {
            return this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.ReadTagViewModel.GetEPC();
        }

        public string GetReadTagAccessPassword()
        {
            return this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.ReadTagViewModel.GetAccessPassword();
        }

        public void UpdateEditingEpcItemValue(ConfigID id, string value)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.UpdateValue(id, value);
        }

        public void UpdateEditingEpcItemResultCode(ConfigID id, string resultCode)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.UpdateResultCode(id, resultCode);
        }

        /// <summary>
        /// For EPC editing, both the item values and the result codes are reset, whereas
        /// ResetEditingEpcBankItems below clears only result codes.
        /// </summary>
        public void ResetEditingEpcItems()
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.ResetItem();
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcViewModel.ResetResultCode();
        }

        public void UpdateEditingEpcBankItemResultCode(ConfigID id, string resultCode)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcBankViewModel.UpdateResultCode(id, resultCode);
        }

        public void ResetEditingEpcBankItems()
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.EditingEpcBankViewModel.ResetResultCode();
        }

        public void UpdateKillConfirmResultCode(string resultCode)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.KillConfirmViewModel.UpdateResultCode(resultCode);
        }

        public void ResetKillConfirmResultCode()
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.KillConfirmViewModel.ResetResultCode();
        }

        public void AddFindingTagViewModelEventArgs(TagReadEventArgs e)
        {
            this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.FindingTagViewModel.AddTagReadEventArgs(e);
        }

        public bool GetFindTagOperationsButtonState()
        {
            // The find-tag state is read from the button style and is true only while that style
            // is Focus.
            return this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.OperationsViewModel.FindTagOperationsButtonStyle == OperationsButtonStyle.Focus;
        }

        public void ResetFindTagCommand()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Reset
                this.DeviceConfigViewModel.TagOperationsViewModel.TagOperationViewModel.FindingTagViewModel.StopScan();
            });
        }

        public void DisableDiagnostics()
        {
            // Both diagnostic sub-panels, carrier wave and TX random data, are disabled together.
            this.DeviceConfigViewModel.DiagnosticViewModel.CarrierWaveSettingsViewModel.DisableDiagnostics();
            this.DeviceConfigViewModel.DiagnosticViewModel.TxRandomDataSettingsViewModel.DisableDiagnostics();
        }

        public void ResetDiagnosticEnableFlag()
        {
            this.DeviceConfigViewModel.DiagnosticViewModel.ResetDiagnosticEnableFlag();
        }

        /// <summary>
        /// When deviceType is omitted, the enum's default value is passed on.
        /// </summary>
        public void UpdateAppSettings(AppSettingsConfig config, DeviceType deviceType = default)
        {
            this.DeviceConfigViewModel.AppSettingsViewModel.Update(config, deviceType);
        }

        public void ShowDeviceConfig(bool show)
        {
            // Hidden keeps the panel's layout space, unlike Collapsed; the extended button on the
            // info panel is then updated to match.
            IsVisibility = show ? Visibility.Visible : Visibility.Hidden;
            NotifyPropertyChanged(nameof(IsVisibility));

            this.DeviceInfoViewModel.UpdateExtendedButton(show);
        }

        /// <summary>
        /// 讓裝置同步 TagAccessConfig 裝置設定
        /// </summary>
        public void SyncDevice(TagAccessConfig config)
        {
            // Does nothing when no device is set. Otherwise the device is synced with the given
            // config and with the main view model's selected app profile setting.
            _device?.SyncTagAccessConfig(config, _mainViewModel.AppSelectedProfileSetting);
        }
        internal void NotifyLoginChanged(bool isLogin)
        {
            this.DeviceConfigViewModel.NotifyLoginChanged(isLogin);
        }
        internal void UpdateDevice(Device device)
        {
            // Both device setters sync the new device before refreshing. UpdateDevice refreshes
            // only the info panel, and UpdateDeviceConfig only the config panels.
            _device = device;
            SyncDevice(_mainViewModel.TagAccessConfig);
            this.DeviceInfoViewModel.Update(_device);
        }
        internal void UpdateDeviceConfig(Device device)
        {
            _device = device;
            SyncDevice(_mainViewModel.TagAccessConfig);
            DeviceConfigViewModel.Update(_device);
        }
        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Removes the three handlers added in the constructor, then disposes the
                    // config view model.
                    DeviceInfoViewModel.FindDeviceEvent -= OnFindDeviceEvent;
                    DeviceInfoViewModel.DisconnectEvent -= OnDisconnectEvent;
                    DeviceInfoViewModel.ExtendEvent -= OnExtendEvent;
                    DeviceConfigViewModel.Dispose();
                }
                _disposed = true;
            }
        }
        #endregion
    }
}
