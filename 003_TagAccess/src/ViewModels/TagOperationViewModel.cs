/*
 * Assembles the tag-operation panel from a profile selector and child view models for reading, EPC
 * editing, EPC bank editing, kill confirmation, finding tags and operations. The constructor
 * builds them in dependency order and subscribes one handler to each child's PropertyChangeEvent
 * that re-raises the event unchanged. It then sets the two back-links that could not be passed at
 * construction. Settings, connection state, login state and enable/disable requests from the
 * parent are passed down to the children. Dispose detaches and disposes all seven children.
 */
using System;
using System.Windows;

using TagAccess.Models;
using TagAccess.Models.Events;

using evroBex;

namespace TagAccess.ViewModels
{
    public class TagOperationViewModel : BaseViewModel, IDisposable
    {
        private TagOperationsSettings _settings;

        /// <summary>
        /// Returns the flag stored by NotifyLoginChanged.
        /// </summary>
        public bool AdminVisiable => _isLogin;
        private bool _isLogin;
        public TagOperationProfileViewModel TagOperationProfileViewModel { get; set; }
        public EditingEpcViewModel EditingEpcViewModel { get; set; }
        public EditingEpcBankViewModel EditingEpcBankViewModel { get; set; }
        public KillConfirmViewModel KillConfirmViewModel { get; set; }
        public FindingTagViewModel FindingTagViewModel { get; set; }
        public ReadTagViewModel ReadTagViewModel { get; set; }
        public OperationsViewModel OperationsViewModel { get; set; }

        public TagOperationViewModel(TagOperationsViewModel TagOperationsViewModel, TagOperationsSettings settings)
        {
            _settings = settings;

            // The selector receives the active profile name and the full profile list from the
            // same settings object.
            TagOperationProfileViewModel = new TagOperationProfileViewModel(_settings.TagOperationConfig.TagOperationProfile, _settings.Profiles);
            TagOperationProfileViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            EditingEpcViewModel = new EditingEpcViewModel(TagOperationsViewModel, _settings.TagOperationConfig.Options);
            EditingEpcViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            EditingEpcBankViewModel = new EditingEpcBankViewModel(TagOperationsViewModel);
            EditingEpcBankViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            KillConfirmViewModel = new KillConfirmViewModel(TagOperationsViewModel);
            KillConfirmViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            FindingTagViewModel = new FindingTagViewModel(TagOperationsViewModel);
            FindingTagViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            // The read view model takes the four editors and the finder, and the operations view
            // model takes the read view model, so this construction order is required.
            ReadTagViewModel = new ReadTagViewModel(TagOperationsViewModel, EditingEpcViewModel, EditingEpcBankViewModel, KillConfirmViewModel, FindingTagViewModel);
            ReadTagViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            OperationsViewModel = new OperationsViewModel(ReadTagViewModel, EditingEpcViewModel, EditingEpcBankViewModel, KillConfirmViewModel, FindingTagViewModel);
            OperationsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            // These links form a cycle: each side needs the other to exist already, so they are
            // set after both are constructed.
            FindingTagViewModel.SetReadTagViewModel(ReadTagViewModel);
            ReadTagViewModel.SetOperationsViewModel(OperationsViewModel);
        }

        ~TagOperationViewModel()
        {
            Dispose(false);
        }

        public void DisableTagOperation(bool disable)
        {
            // The children have public setters and could be replaced with null, so nothing is
            // changed unless all five are set.
            if (EditingEpcViewModel != null && EditingEpcBankViewModel != null && KillConfirmViewModel != null && FindingTagViewModel != null && ReadTagViewModel != null)
            {
                // Every flag is the inverse of the argument: DisableTagOperation(true) sets each
                // one to false.
                ReadTagViewModel.ReadTagEnabled = !disable;
                EditingEpcViewModel.AdminEnabled = !disable;
                EditingEpcBankViewModel.AdminEnabled = !disable;
                KillConfirmViewModel.AdminEnabled = !disable;
                // KillConfirmViewModel.UpdateUI runs on the dispatcher thread, and Invoke waits
                // for it to finish before the finder flag is set.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    KillConfirmViewModel.UpdateUI();
                });
                // Follows the same inversion despite its name: passing true sets
                // DisableFindTagEnabled to false.
                FindingTagViewModel.DisableFindTagEnabled = !disable;
            }
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            TriggerPropertyChangeEvent(e);
        }

        /// <summary>
        /// Only the profile selector and the EPC editor options are refreshed; the other children
        /// keep their current state.
        /// </summary>
        public void Update(TagOperationsSettings settings)
        {
            _settings = settings;

            TagOperationProfileViewModel.Update(_settings.TagOperationConfig.TagOperationProfile, _settings.Profiles);
            EditingEpcViewModel.Update(_settings.TagOperationConfig.Options);
        }

        /// <summary>
        /// The profile selector and the operations view model do not receive connection state.
        /// </summary>
        public void UpdateConnectState(ConnectState connectState)
        {
            ReadTagViewModel.UpdateConnectState(connectState);
            EditingEpcViewModel.UpdateConnectState(connectState);
            EditingEpcBankViewModel.UpdateConnectState(connectState);
            KillConfirmViewModel.UpdateConnectState(connectState);
            FindingTagViewModel.UpdateConnectState(connectState);
        }

        /// <summary>
        /// The flag is stored before the notification so the AdminVisiable getter already returns
        /// the new value. The profile selector is not told about the login.
        /// </summary>
        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            NotifyPropertyChanged("AdminVisiable");
            ReadTagViewModel.NotifyLoginChanged(_isLogin);
            OperationsViewModel.NotifyLoginChanged(_isLogin);
            EditingEpcViewModel.NotifyLoginChanged(_isLogin);
            EditingEpcBankViewModel.NotifyLoginChanged(_isLogin);
            KillConfirmViewModel.NotifyLoginChanged(_isLogin);
            FindingTagViewModel.NotifyLoginChanged(_isLogin);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On the finalizer path (disposing false) the children are not touched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Handlers are detached before each child is disposed, so nothing is forwarded
                    // during teardown.
                    TagOperationProfileViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    OperationsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ReadTagViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    EditingEpcViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    EditingEpcBankViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    KillConfirmViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    FindingTagViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;

                    TagOperationProfileViewModel.Dispose();
                    OperationsViewModel.Dispose();
                    ReadTagViewModel.Dispose();
                    EditingEpcViewModel.Dispose();
                    EditingEpcBankViewModel.Dispose();
                    KillConfirmViewModel.Dispose();
                    FindingTagViewModel.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
