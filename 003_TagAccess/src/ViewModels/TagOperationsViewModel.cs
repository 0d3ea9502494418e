/*
 * Top-level view model for the tag-operations area. It owns an inventory view model and a
 * tag-operation view model, both built from the same settings and both given this instance so they
 * can call back. Reader actions requested by the children (inventory, read, write, lock, kill,
 * find) are relayed to MainViewModel. Settings, connection state, login and enable/disable calls
 * from above go down to the children, and child PropertyChangeEvents are re-raised from here. An
 * expand flag toggled by ExtendCommand drives three Visibility properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using CommunityToolkit.Mvvm.Input;

using TagAccess.Models;
using TagAccess.Models.Events;

using evroBex;

namespace TagAccess.ViewModels
{
    public class TagOperationsViewModel : BaseViewModel, IDisposable
    {
        private readonly MainViewModel _mainViewModel;
        private TagOperationsSettings _settings;

        public bool AdminVisiable => _isLogin;
        private bool _isLogin;
        /// <summary>
        /// The area starts expanded.
        /// </summary>
        private bool _isExpanded = true;
        public InventoryViewModel InventoryViewModel { get; set; }
        public TagOperationViewModel TagOperationViewModel { get; set; }
        private RelayCommand _extendCommand;
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public RelayCommand ExtendCommand => _extendCommand ?? (_extendCommand = new RelayCommand(() =>
        {
            // All three Visibility properties are derived from this flag, so each one is notified
            // after every toggle.
            _isExpanded = !_isExpanded;
            NotifyPropertyChanged(nameof(ShowCollapsed));
            NotifyPropertyChanged(nameof(ShowExpanded));
            NotifyPropertyChanged(nameof(TagOperationVisiable));
        }));
        /// <summary>
        /// Hidden keeps the element's layout space, whereas TagOperationVisiable uses Collapsed,
        /// which removes the panel from layout when the area is folded.
        /// </summary>
        public Visibility ShowCollapsed => _isExpanded ? Visibility.Hidden : Visibility.Visible;
        public Visibility ShowExpanded => _isExpanded ? Visibility.Visible : Visibility.Hidden;
        public Visibility TagOperationVisiable => _isExpanded ? Visibility.Visible : Visibility.Collapsed;
        public TagOperationsViewModel(MainViewModel mainViewModel, TagOperationsSettings settings)
        {
            _mainViewModel = mainViewModel;
            _settings = settings;

            // Passing this lets the children reach the relay methods below, which forward to
            // MainViewModel.
            InventoryViewModel = new InventoryViewModel(this, _settings);
            InventoryViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            TagOperationViewModel = new TagOperationViewModel(this, _settings);
            TagOperationViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        ~TagOperationsViewModel()
        {
            Dispose(false);
        }

        public void Update(TagOperationsSettings settings)
        {
            _settings = settings;

            InventoryViewModel.Update(_settings);
            TagOperationViewModel.Update(_settings);
        }

        public void UpdateConnectState(ConnectState connectState)
        {
            InventoryViewModel.UpdateConnectState(connectState);
            TagOperationViewModel.UpdateConnectState(connectState);
        }

        /// <summary>
        /// Only the inventory side has scanned data to disable.
        /// </summary>
        public void DisableScannedData(bool disable)
        {
            InventoryViewModel.DisableScannedData(disable);
        }

        public void DisableTagOperation(bool disable)
        {
            TagOperationViewModel.DisableTagOperation(disable);
        }

        /// <summary>
        /// This and the following relay methods keep no state here and forward their arguments to
        /// MainViewModel unchanged.
        /// </summary>
        public void DoInventory(bool doInventory)
        {
            _mainViewModel.DoInventory(doInventory);
        }

        public void TagOperationRead()
        {
            _mainViewModel.TagOperationRead();
        }

        public void TagOperationWrite(ConfigID id, string data)
        {
            _mainViewModel.TagOperationWrite(id, data);
        }

        public void TagOperationLock(Dictionary<ConfigID, string> lockSettings)
        {
            _mainViewModel.TagOperationLock(lockSettings);
        }

        public void TagOperationKill()
        {
            _mainViewModel.TagOperationKill();
        }

        public void TagOperationFind(bool isStart)
        {
            _mainViewModel.TagOperationFind(isStart);
        }

        public void SetFindTagState(bool isStart)
        {
            _mainViewModel.SetFindTagState(isStart);
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            TriggerPropertyChangeEvent(e);
        }

        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            NotifyPropertyChanged(nameof(AdminVisiable));

            // Only the tag-operation side receives the login change; InventoryViewModel is not
            // notified.
            TagOperationViewModel.NotifyLoginChanged(_isLogin);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On the finalizer path (disposing false) the children are left alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Handlers are detached before the children are disposed, so no events arrive
                    // here during teardown.
                    InventoryViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    TagOperationViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;

                    InventoryViewModel.Dispose();
                    TagOperationViewModel.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
