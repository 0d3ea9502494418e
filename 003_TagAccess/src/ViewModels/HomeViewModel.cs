/*
 * Coordinates the home screen's two child view models, a list of available devices and a list of
 * models, which are both built from the shared main view model. The selected device category is
 * stored and reapplied after every add, remove or clear, so the device list stays filtered.
 * Changing the category refilters both lists. Login state only toggles whether the model list is
 * shown.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TagAccess.Commands;
using TagAccess;
using evroBex;

namespace TagAccess.ViewModels
{
    public class HomeViewModel:BaseViewModel
    {
        private MainViewModel _mainViewModel;
        private GridLength _availableDevicesHeight;
        private DeviceCategory _selectedCategory;
        /// <summary>
        /// Starts false, so the model list stays collapsed until NotifyLoginChanged reports a
        /// login.
        /// </summary>
        private bool _isVisiable = false;
        public AvailableDevicesViewModel AvailableDevicesViewModel { get; set; }
        public ModelsViewModel ModelsViewModel { get; set; }
        public ICommand CategoryCommand { get; set; }

        /// <summary>
        /// Computed from _isVisiable with no backing field, so bindings only refresh when
        /// NotifyLoginChanged raises the change notification for this name.
        /// </summary>
        public Visibility ModelListVisiable
        {
            get
            {
                if (_isVisiable == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public GridLength AvailableDevicesHeight
        {
            get
            {
                return _availableDevicesHeight;
            }
            set 
            { 
                _availableDevicesHeight = value;
                NotifyPropertyChanged("AvailableDevicesHeight");
            }
        }

        public HomeViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            
            CategoryCommand = new CategoryCommand(this);

            AvailableDevicesViewModel = new AvailableDevicesViewModel(_mainViewModel);

            ModelsViewModel = new ModelsViewModel(_mainViewModel);

            // Assigned through the property, so the initial 250-pixel height also raises a change
            // notification.
            AvailableDevicesHeight = new GridLength(250);

            // This is the default filter until UpdateList is called, and later device changes
            // reuse whatever value is stored here.
            _selectedCategory = DeviceCategory.All;
        }

        public void UpdateList(DeviceCategory category)
        {
            // Stored before refiltering so that later add, remove and clear calls apply this same
            // category.
            _selectedCategory = category;

            UpdateAvailableDevices(_selectedCategory);

            UpdateModels(_selectedCategory);
        }

        public void AddAvailiableDevice(Device device)
        {
            AvailableDevicesViewModel.Add(device);

            UpdateAvailableDevices(_selectedCategory);
        }

        public void RemoveAvailiableDevice(Device device)
        {
            AvailableDevicesViewModel.Remove(device);

            UpdateAvailableDevices(_selectedCategory);
        }

        public void ClearAvailiableDevice()
        {
            AvailableDevicesViewModel.Clear();

            UpdateAvailableDevices(_selectedCategory);
        }

        /// <summary>
        /// Passes the connect type and the optional keep target and last connect time through
        /// unchanged, then refilters by the current category.
        /// </summary>
        public void ClearAvailiableDevice(ConnectType connectType, string keepTarget = null, string lastConnectTime = null)
        {
            AvailableDevicesViewModel.Clear(connectType, keepTarget, lastConnectTime);

            UpdateAvailableDevices(_selectedCategory);
        }

        private void UpdateAvailableDevices(DeviceCategory category)
        {
            AvailableDevicesViewModel.UpdateList(category);
        }

        private void UpdateModels(DeviceCategory category)
        {
            ModelsViewModel.UpdateModelList(category);
        }

        internal void NotifyLoginChanged(bool isLogin)
        {
            _isVisiable = isLogin;
            // The string must match the property name exactly, or bindings to ModelListVisiable
            // will not update.
            NotifyPropertyChanged("ModelListVisiable");
        }

        public void ChangeHomeDeviceViaSerialNumber(string serialNumber)
        {
            AvailableDevicesViewModel.ChangeHomeDeviceViaSerialNumber(serialNumber);
        }

        public void ChangeHomeDeviceViaBTMACAddress(string btMACAddress)
        {
            AvailableDevicesViewModel.ChangeHomeDeviceViaBTMACAddress(btMACAddress);
        }

        /// <summary>
        /// Read-only pass-through that raises no change notification of its own.
        /// </summary>
        public bool FindHomeDevice
        {
            get
            {
                return AvailableDevicesViewModel.FindHomeDevice;
            }
        }

    }
}
