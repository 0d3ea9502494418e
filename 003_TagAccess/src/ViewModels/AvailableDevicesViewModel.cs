/*
 * Keeps a backing list of known devices and a filtered copy that the view binds to. Add, Remove
 * and the Clear overloads edit only the backing list, so their changes appear in AvailableDevices
 * only after the next UpdateList. UpdateList rebuilds the visible list on the UI dispatcher. It
 * filters by category and decides whether the panel is expanded from the home device's connection
 * state. The change-home-device methods flip HomeDevice flags in the backing list and then call
 * UpdateList again with the last category.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TagAccess.Commands;
using System.ComponentModel;
using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    public class AvailableDevicesViewModel : BaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// Filtered list shown to the view; UpdateList rebuilds it from the backing list, and Add
        /// and Remove never touch it.
        /// </summary>
        public ObservableCollection<Device> AvailableDevices { get; set; }

        public ICommand SetHomeCommand { get; set; }

        #endregion

        #region Private Attributes

        private MainViewModel _mainViewModel;
        /// <summary>
        /// Backing list of every known device; Add keeps duplicates out by matching Bluetooth
        /// devices on MAC address and Com devices on port.
        /// </summary>
        private ObservableCollection<Device> _availableDevices;

        private bool _isExpended;

        /// <summary>
        /// Category passed to the last UpdateList, reused when a home-device change forces a
        /// refresh.
        /// </summary>
        private DeviceCategory _lastCategory;

        private Device _homeDevice;

        /// <summary>
        /// Number of consecutive UpdateList calls that found a home device that was not connected;
        /// reset to zero when the home device is connected or absent.
        /// </summary>
        private int _falseExpendedCount;

        #endregion

        #region Swagger

        /// <summary>
        /// Whether is expanded
        /// </summary>
        /// <value>Whether is expanded</value>
        public bool IsExpended
        {
            get { return _isExpended; }
            set
            {
                _isExpended = value;
                NotifyPropertyChanged("IsExpended");
            }
        }

        /// <summary>
        /// Translated label followed by the count of visible devices, with zero shown when the list
        /// is null; UpdateList raises a change for it after each rebuild.
        /// </summary>
        public string AvailableDevicesTitles
        {
            get
            {
                var count = AvailableDevices == null ? 0 : AvailableDevices.Count;
                return $"{Utilities.General.Translate("AvailableDevices")} ({count})";
            }
        }

        #endregion

        #region Constructors

        public AvailableDevicesViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;

            SetHomeCommand = new SetHomeCommand(_mainViewModel);

            _availableDevices = new ObservableCollection<Device>();
            AvailableDevices = new ObservableCollection<Device>();

            IsExpended = false;

            _falseExpendedCount = 0;

            // Runs with an empty backing list, so it only clears the visible list and raises the
            // notifications; the expansion state and counter are left as set above.
            UpdateList(DeviceCategory.All);
        }

        /// <summary>
        /// Finalizer that resets the counter and empties both lists through Release.
        /// </summary>
        ~AvailableDevicesViewModel()
        {
            Release();
        }

        #endregion

        #region Implement Methods
        
        public void UpdateList(DeviceCategory category)
        {
            try
            {
                // Any exception from this lookup or from the dispatch below is swallowed by the
                // outer catch, leaving the visible list as it was.
                _homeDevice = _mainViewModel.GetHomeDevice();
                
                _lastCategory = category;

                // Runs synchronously on the UI thread because WPF-bound collections must be
                // changed there; when there is no current Application, nothing is rebuilt.
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    AvailableDevices?.Clear();

                    // With an empty backing list the visible list just stays cleared, and
                    // IsExpended keeps its previous value.
                    if (_availableDevices != null && _availableDevices.Count > 0)
                    {
                        try
                        {
                            // A missing or connected home device expands the list and resets the
                            // counter; a home device in any other state collapses it and counts
                            // one more miss.
                            if (_homeDevice == null || _homeDevice.ConnectState == evroBex.ConnectState.Connected)
                            {
                                IsExpended = true;
                                _falseExpendedCount = 0;
                            }
                            else
                            {
                                IsExpended = false;
                                _falseExpendedCount += 1;
                            }

                            // After more than two consecutive misses the list is expanded anyway:
                            // three calls in a row with a disconnected home device give counts 1,
                            // 2, 3, and the third call shows the devices.
                            if (_falseExpendedCount > 2)
                            {
                                IsExpended = true;
                            }

                            if (IsExpended)
                            {
                                foreach (var d in _availableDevices)
                                {
                                    // DeviceCategory.All turns filtering off; otherwise only
                                    // devices whose Category equals the requested one are copied.
                                    if (d.Category == category || category == DeviceCategory.All)
                                    {
                                        AvailableDevices.Add(d);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A failure while filling the list resets the counter and returns
                            // early, so the notifications below are not raised for this call.
                            _falseExpendedCount = 0;
                            return;
                        }
                    }
                    
                    NotifyPropertyChanged("AvailableDevices");
                    NotifyPropertyChanged("AvailableDevicesTitles");
                }));
            }
            catch { }
        }

        /// <summary>
        /// Add device into list
        /// </summary>
        /// <param name="device"></param>
        public void Add(Device device)
        {
            // Linear scan for an entry with the same connection type and identity; on a match the
            // new device is dropped.
            foreach (var d in _availableDevices)
            {
                if (d.ConnectType == device.ConnectType)
                {
                    switch (device.ConnectType)
                    {
                        case evroBex.ConnectType.USB:
                            // USB entries are never compared, so every USB device passed in is
                            // appended.
                            continue;

                        case evroBex.ConnectType.Bluetooth:
                            if (d.BTMACAddress == device.BTMACAddress)
                            {
                                return;
                            }
                            break;

                        case evroBex.ConnectType.Com:
                            if (d.Port == device.Port)
                            {
                                return;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }

            _availableDevices.Add(device);
        }

        /// <summary>
        /// Remove device from list
        /// </summary>
        /// <param name="device"></param>
        public void Remove(Device device)
        {
            // Stays -1 until a match is found; the loop stops at the first match, so at most one
            // entry is removed.
            int index = -1;
            foreach (var d in _availableDevices)
            {
                if (d.ConnectType == device.ConnectType)
                {
                    switch (device.ConnectType)
                    {
                        case evroBex.ConnectType.USB:
                            // USB entries are skipped, so Remove never removes a USB device.
                            continue;

                        case evroBex.ConnectType.Bluetooth:
                            if (device.BTMACAddress == d.BTMACAddress)
                            {
                                index = _availableDevices.IndexOf(d);
                            }
                            break;

                        case evroBex.ConnectType.Com:
                            if (device.Port == d.Port)
                            {
                                index = _availableDevices.IndexOf(d);
                            }
                            break;

                        default:
                            break;
                    }
                }

                if (index != -1)
                {
                    break;
                }
            }

            if (index != -1)
            {
                _availableDevices.RemoveAt(index);
            }
        }

        /// <summary>
        /// Clear list
        /// </summary>
        public void Clear()
        {
            _availableDevices?.Clear();
        }

        /// <summary>
        /// Rebuilds the backing list without entries of the given connection type, except one whose
        /// Bluetooth MAC or Com port equals keepTarget ignoring case, which is kept and stamped
        /// with lastConnectTime. Example: with Bluetooth devices A and B and keepTarget equal to
        /// B's address, A is dropped and B stays with the new time. Devices of other types are
        /// always kept; with keepTarget null, or for USB and unlisted types, every entry of that
        /// type is dropped.
        /// </summary>
        public void Clear(evroBex.ConnectType connectType, string keepTarget = null, string lastConnectTime = null)
        {
            var tempDevices = new ObservableCollection<Device>();

            foreach (var d in _availableDevices)
            {
                if (d.ConnectType == connectType)
                {
                    if (keepTarget == null)
                    {
                        continue;
                    }

                    switch (connectType)
                    {
                        case evroBex.ConnectType.USB:
                            continue;

                        case evroBex.ConnectType.Bluetooth:
                            if (d.BTMACAddress.Equals(keepTarget, StringComparison.OrdinalIgnoreCase))
                            {
                                d.LastConnectedTime = lastConnectTime;
                                tempDevices.Add(d);
                            }
                            continue;

                        case evroBex.ConnectType.Com:
                            if (d.Port.Equals(keepTarget, StringComparison.OrdinalIgnoreCase))
                            {
                                d.LastConnectedTime = lastConnectTime;
                                tempDevices.Add(d);
                            }
                            continue;

                        default:
                            continue;
                    }
                }
                tempDevices.Add(d);
            }

            // Survivors are copied back into the same collection rather than replacing it, so the
            // backing list instance does not change.
            _availableDevices?.Clear();

            foreach (var d in tempDevices)
            {
                _availableDevices.Add(d);
            }
        }

        /// <summary>
        /// Turn on the device whose SerialNumber is specified and turn off other devices in the list
        /// </summary>
        /// <param name="serialNumber"></param>
        public void ChangeHomeDeviceViaSerialNumber(string serialNumber)
        {
            foreach (var d in _availableDevices)
            {
                // Every entry with an equal serial number is flagged and all others are cleared,
                // so a serial number with no match leaves no home device.
                d.HomeDevice = d.SerialNumber == serialNumber;
            }

            // Refreshes the visible list with the category last passed to UpdateList.
            UpdateList(_lastCategory);
        }

        /// <summary>
        /// Turn on the device whose BTMACAddress is specified and turn off other devices in the list
        /// </summary>
        /// <param name="btMACAddress"></param>
        public void ChangeHomeDeviceViaBTMACAddress(string btMACAddress)
        {
            foreach (var d in _availableDevices)
            {
                // Same exclusive flagging as by serial number, here comparing Bluetooth MAC
                // addresses with case-sensitive equality.
                d.HomeDevice = d.BTMACAddress == btMACAddress;
            }

            UpdateList(_lastCategory);
        }

        /// <summary>
        /// True when at least one entry in the backing list has HomeDevice set; false for an empty
        /// list.
        /// </summary>
        public bool FindHomeDevice
        {
            get
            {
                foreach (var d in _availableDevices)
                {
                    if (d.HomeDevice)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Resets the miss counter and empties both lists; called only from the finalizer.
        /// </summary>
        private void Release()
        {
            _falseExpendedCount = 0;
            _availableDevices?.Clear();
            AvailableDevices?.Clear();
        }
        #endregion
    }
}
