/*
 * Groups the view models for profile selection, data output interface, data output options, data
 * editing options and debugging around one DataWedgeSettings object. Each child is built from its
 * own section of those settings. Change events raised by the children are re-raised unchanged
 * through this object's trigger methods, so a parent subscribes here once instead of to every
 * child. The Update methods pass freshly loaded settings down to the matching children, and
 * NotifyLoginChanged toggles the admin-only visibility.
 */
using System;
using System.Windows;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;

namespace TagAccess.ViewModels
{
    public class DataWedgeViewModel : BaseDataEditingViewModel, IDisposable
    {
        /// <summary>
        /// Used only by the constructor to build the children; later Update calls use the settings
        /// passed to them instead of this field.
        /// </summary>
        private DataWedgeSettings _settings;
        private bool _isLogin;

        /// <summary>
        /// Hidden rather than Collapsed while logged out, so bound elements keep their layout
        /// space; bindings read it again only when NotifyLoginChanged raises the change
        /// notification.
        /// </summary>
        public Visibility AdminVisiable
        {
            get
            {
                if (!_isLogin)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public RFIDProfilesViewModel RFIDProfilesViewModel { get; set; }
        public DataOutputInterfaceViewModel DataOutputInterfaceViewModel { get; set; }
        public DataOutputOptionsViewModel DataOutputOptionsViewModel { get; set; }
        public DataEditingOptionsViewModel DataEditingOptionsViewModel { get; set; }
        public DataWedgeDebugViewModel DataWedgeDebugViewModel { get; set; }

        /// <summary>
        /// Every subscription made here has a matching removal in Dispose(true). The debug view
        /// model shares the DataEditingOptionsConfig section with the data editing options child
        /// but gets no event subscription.
        /// </summary>
        public DataWedgeViewModel(DataWedgeSettings settings)
        {
            _settings = settings;

            RFIDProfilesViewModel = new RFIDProfilesViewModel(_settings.ActiveProfile, _settings.Profiles);
            RFIDProfilesViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            DataOutputInterfaceViewModel = new DataOutputInterfaceViewModel(_settings.DataOutputInterfaceConfig);
            DataOutputInterfaceViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            DataOutputOptionsViewModel = new DataOutputOptionsViewModel(_settings.DataOutputOptionsConfig);
            DataOutputOptionsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

            DataEditingOptionsViewModel = new DataEditingOptionsViewModel(_settings.DataEditingOptionsConfig);
            DataEditingOptionsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            DataEditingOptionsViewModel.ActionChangeEvent += OnActionChangeEvent;
            DataEditingOptionsViewModel.RuleChangeEvent += OnRuleChangeEvent;

            DataWedgeDebugViewModel = new DataWedgeDebugViewModel(_settings.DataEditingOptionsConfig);
        }

        ~DataWedgeViewModel()
        {
            Dispose(false);
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            TriggerPropertyChangeEvent(e);
        }

        private void OnActionChangeEvent(object sender, DataEditingActionEventArgs e)
        {
            TriggerActionChangeEvent(e);
        }

        private void OnRuleChangeEvent(object sender, DataEditingRuleEventArgs e)
        {
            TriggerRuleChangeEvent(e);
        }

        /// <summary>
        /// Refreshes four children from a new settings object, leaving out the debug view model,
        /// which UpdateDebug refreshes. Subscriptions stay attached, so any events the children
        /// raise while reloading are passed on.
        /// </summary>
        public void Update(DataWedgeSettings dataWedgeSettings)
        {
            RFIDProfilesViewModel.Update(dataWedgeSettings.ActiveProfile, dataWedgeSettings.Profiles);
            DataOutputInterfaceViewModel.Update(dataWedgeSettings.DataOutputInterfaceConfig);
            DataOutputOptionsViewModel.Update(dataWedgeSettings.DataOutputOptionsConfig);
            DataEditingOptionsViewModel.Update(dataWedgeSettings.DataEditingOptionsConfig);
        }

        /// <summary>
        /// Overrides the base data-editing update by handing the config to the data editing options
        /// child alone.
        /// </summary>
        public override void Update(DataEditingOptionsConfig config)
        {
            DataEditingOptionsViewModel.Update(config);
        }

        internal void UpdateRuleEdit(DataWedgeSettings dataWedgeSettings)
        {
            DataEditingOptionsViewModel.UpdateRuleEdit(dataWedgeSettings.DataEditingOptionsConfig);
        }

        internal void UpdateActionList(DataWedgeSettings dataWedgeSettings)
        {
            DataEditingOptionsViewModel.UpdateActionList(dataWedgeSettings.DataEditingOptionsConfig);
        }

        internal void UpdateDebug(DataWedgeSettings dataWedgeSettings)
        {
            DataWedgeDebugViewModel.Update(dataWedgeSettings.DataEditingOptionsConfig);
        }

        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            // The string must match the AdminVisiable property name exactly, or bindings will not
            // re-read it.
            NotifyPropertyChanged("AdminVisiable");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base class's _disposed flag makes repeat calls do nothing. On the finalizer path
        /// (disposing false) only the flag is set; handlers are removed and children disposed only
        /// through an explicit Dispose().
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    RFIDProfilesViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataOutputInterfaceViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataOutputOptionsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataEditingOptionsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    DataEditingOptionsViewModel.ActionChangeEvent -= OnActionChangeEvent;
                    DataEditingOptionsViewModel.RuleChangeEvent -= OnRuleChangeEvent;
                    RFIDProfilesViewModel.Dispose();
                    DataOutputInterfaceViewModel.Dispose();
                    DataOutputOptionsViewModel.Dispose();
                    DataEditingOptionsViewModel.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
