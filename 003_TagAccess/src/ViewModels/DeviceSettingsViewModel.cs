/*
 * Combines the home-device and custom-default settings view models for one device and passes their
 * change events on as its own. Construction builds both children from a DeviceSettings object and
 * subscribes to them. Update refreshes both: the custom-default part on the UI thread, and the
 * home part on the calling thread, which then pauses before calling the home child's
 * InitPropertyChangeEvent. Dispose unsubscribes from both children before disposing them.
 */
using System;
using System.Threading;
using TagAccess.Models;
using TagAccess.Models.Events;
using Application = System.Windows.Application;

namespace TagAccess.ViewModels
{
    public class DeviceSettingsViewModel : BaseViewModel, IDisposable
    {
        #region - Properties & Member Variables -

        public HomeDeviceSettingsViewModel HomeDeviceSettingsViewModel { get; set; }
        public CustomDefaultSettingsViewModel CustomDefaultSettingsViewModel { get; set; }

        #endregion

        #region - Events & Delegates -

        #endregion

        #region - Constructors & Destructors -

        public DeviceSettingsViewModel(DeviceSettings settings)
        {
            HomeDeviceSettingsViewModel = new HomeDeviceSettingsViewModel(settings.Model, settings.HomeDeviceSettings);
            HomeDeviceSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            CustomDefaultSettingsViewModel = new CustomDefaultSettingsViewModel(settings.CustomDefaultSettings);
            CustomDefaultSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        ~DeviceSettingsViewModel()
        {
            Dispose(false);
        }


        #endregion

        #region - Delegate Methods -

        #endregion

        #region - Private & Protected Methods -

        public void Update(DeviceSettings settings)
        {
            // Runs on the UI thread and waits for it, because the custom-default rebuild clears
            // and refills the row collection the view uses.
            Application.Current.Dispatcher.Invoke(delegate
            {
                UpdateCustomDefaultSetting(settings);
            });
            
            UpdateHomeDeviceSetting(settings);
        }

        public void UpdateHomeDeviceSetting(DeviceSettings settings)
        {
            HomeDeviceSettingsViewModel.Update(settings.HomeDeviceSettings);

            // Blocks the calling thread for 200 ms between the home update and
            // InitPropertyChangeEvent(true); if this runs on the UI thread, the UI is unresponsive
            // for that time.
            Thread.Sleep(200);
            HomeDeviceSettingsViewModel.InitPropertyChangeEvent(true);
        }

        public void UpdateCustomDefaultSetting(DeviceSettings settings)
        {
            CustomDefaultSettingsViewModel.Update(settings.CustomDefaultSettings);
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // Forwards child events unchanged; the custom-default child has already set ConfigType
            // on its events.
            TriggerPropertyChangeEvent(e);
        }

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
                    // Unhooked before the children are disposed, so no later event from them is
                    // forwarded.
                    HomeDeviceSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    CustomDefaultSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;

                    HomeDeviceSettingsViewModel.Dispose();
                    CustomDefaultSettingsViewModel.Dispose();
                }
                _disposed = true;
            }
        }

        #endregion
    }
}
