/*
 * Groups the inventory profile and scanned data view models, building both from
 * TagOperationsSettings. It relays their PropertyChangeEvent through its own, so a parent
 * subscribes once for both. Update and UpdateConnectState pass new settings and connection state
 * down. Dispose detaches both handlers and then disposes each child.
 */
using System;
using System.Windows;
using TagAccess.Models;
using TagAccess.Models.Events;
using evroBex;

namespace TagAccess.ViewModels
{
    public class InventoryViewModel : BaseViewModel, IDisposable
    {
        private TagOperationsSettings _settings;

        public InventoryProfileViewModel InventoryProfileViewModel { get; set; }
        public ScannedDataViewModel ScannedDataViewModel { get; set; }
        public InventoryViewModel(TagOperationsViewModel TagOperationsViewModel,TagOperationsSettings settings)
        {
            _settings = settings;

            InventoryProfileViewModel = new InventoryProfileViewModel(_settings.InventoryConfig.InventoryProfile, _settings.Profiles);
            InventoryProfileViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            ScannedDataViewModel = new ScannedDataViewModel(TagOperationsViewModel, _settings.InventoryConfig.Options);
            ScannedDataViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        ~InventoryViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Export stays enabled whenever the table has rows; otherwise it follows !disable.
        /// Example: disable true with 0 rows turns export off, with 3 rows leaves it on, while
        /// scanned data itself is disabled in both cases.
        /// </summary>
        public void DisableScannedData(bool disable)
        {
            if (ScannedDataViewModel != null)
            {
                if (ScannedDataViewModel.InventoryTableItemsProperty.Count > 0)
                {
                    ScannedDataViewModel.ExportEnabled = true;
                }
                else
                {
                    ScannedDataViewModel.ExportEnabled = !disable;
                }

                ScannedDataViewModel.ScannedDataEnabled = !disable;
            }
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            TriggerPropertyChangeEvent(e);
        }

        /// <summary>
        /// Both children receive the new settings in place rather than being recreated, so existing
        /// bindings and subscriptions stay valid.
        /// </summary>
        public void Update(TagOperationsSettings settings)
        {
            _settings = settings;
            InventoryProfileViewModel.Update(_settings.InventoryConfig.InventoryProfile, _settings.Profiles);
            ScannedDataViewModel.Update(_settings.InventoryConfig.Options);
        }

        public void UpdateConnectState(ConnectState connectState)
        {
            ScannedDataViewModel.UpdateConnectState(connectState);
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
                    InventoryProfileViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ScannedDataViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    InventoryProfileViewModel.Dispose();
                    ScannedDataViewModel.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
