/*
 * Builds the editable parameter list for one profile from copies of its settings, choosing a combo
 * box, a profile-name property or a plain property for each ConfigID. Edits come back through
 * OnPropertyChangeEvent, which tags them as Profile and forwards them. For Power and RfMode, it
 * also writes the chosen value into the copied settings and rebuilds that one displayed property.
 * The profile-name property takes its choices from the owning ProfileViewModel's profile list.
 * OnLoaded attaches handlers once, Update attaches them only after load, and Release detaches them
 * before clearing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;

namespace TagAccess.ViewModels {
    public class ProfileParametersViewModel : BaseViewModel {
        private ProfileViewModel _profileViewModel;
        private CompositeCollection _profileProperty;
        public CompositeCollection ProfileProperty {
            get { return _profileProperty ?? (_profileProperty = new CompositeCollection()); }
        }

        /// <summary>
        /// Keyed by ConfigID and filled with Copy() results rather than the objects passed to
        /// Update; Power and RfMode edits rewrite these entries.
        /// </summary>
        private Dictionary<ConfigID, BaseSetting> _settings;
        public Dictionary<ConfigID, BaseSetting> Settings {
            get { return _settings ?? (_settings = new Dictionary<ConfigID, BaseSetting>()); }
        }

        private bool _loaded = false;
        /// <summary>
        /// Set by Update from the ProfileName setting's value.
        /// </summary>
        public string _profileName;

        public ProfileParametersViewModel(ProfileViewModel profileViewModel, List<BaseSetting> settings) {
            _profileViewModel = profileViewModel;
            Update(settings);
        }

        ~ProfileParametersViewModel() {
            Dispose(false);
        }

        protected override void OnLoaded() {
            if (!_loaded) {
                foreach (var item in ProfileProperty) {
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        public void Update(List<BaseSetting> settings) {
            // A null list leaves the current settings and display untouched; two settings with the
            // same ID make Dictionary.Add throw.
            if (settings == null) return;
            Settings.Clear();
            foreach (var setting in settings) {
                Settings.Add(setting.ID, setting.Copy());
            }
            Update();
        }

        public void Update() {
            ResetUI();
            // Stays empty unless a ProfileName setting is present, so only a profile named exactly
            // "Default" is disabled below.
            string profileName = "";
            foreach (var configSetting in Settings.Values) {
                switch (configSetting.ID) {
                    case ConfigID.ContinuousMode:
                    case ConfigID.Power:
                    case ConfigID.Target:
                    case ConfigID.Session:
                    case ConfigID.Encoding:
                    case ConfigID.Q:
                    case ConfigID.StartQ:
                    case ConfigID.MaxQ:
                    case ConfigID.MinQ:
                    case ConfigID.TARI:
                    case ConfigID.BLF:
                    case ConfigID.ToggleTarget:
                    case ConfigID.FastMode:
                    case ConfigID.Selected:
                    case ConfigID.RfMode:
                    case ConfigID.TagFocus:
                    case ConfigID.FastId:
                    case ConfigID.LbtCfgSetting:
                        // Each value dictionary entry becomes one combo item, passed as value then
                        // key, and SyncValue runs after all items are added.
                        ComboBoxProperty cmb = new ComboBoxProperty(configSetting);
                        foreach (var item in configSetting.ValueDictionary) {
                            cmb.Items.Add(new ItemCollection(item.Value, item.Key));
                        }
                        cmb.SyncValue();
                        ProfileProperty.Add(cmb);
                        break;
                    case ConfigID.ProfileName:
                        profileName = configSetting.Value;
                        _profileName = profileName;
                        // The refill of profile names happens on a copy, so the ProfileName entry
                        // kept in Settings retains its own value dictionary.
                        Property txt = new Property(configSetting.Copy());
                        txt.Setting.ValueDictionary.Clear();
                        foreach (var item in _profileViewModel.GetProfileList()) {
                            txt.Setting.Add(item);
                        }
                        ProfileProperty.Add(txt);
                        break;
                    default:
                        // Any ID not listed above is shown through a plain Property over the
                        // setting held in Settings.
                        Property property = new Property(configSetting);
                        ProfileProperty.Add(property);
                        break;
                }
            }
            // Every property, not just the name, is disabled for "Default", so the whole profile
            // is read only in the view.
            if (profileName == "Default") {
                foreach (var item in ProfileProperty) {
                    ((BaseProperty)item).IsEnabled = false;
                }
            }
            NotifyPropertyChanged("ProfileProperty");
            if (_loaded) {
                foreach (var item in ProfileProperty) {
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// Rebuilds the first displayed property with the given ID from Settings; only Power and
        /// RfMode are handled, and any other ID changes nothing.
        /// </summary>
        private void Update(ConfigID id) {
            BaseProperty target = null;
            foreach (var item in ProfileProperty) {
                if (((BaseProperty)item).ID == id) {
                    target = (BaseProperty)item;
                    break;
                }
            }

            switch (id) {
                case ConfigID.Power:
                case ConfigID.RfMode:
                    // The handler is detached while the setting is rewritten and reinserted, then
                    // attached again, so the property ends with one subscription.
                    target.PropertyChangeEvent -= OnPropertyChangeEvent;
                    target.Setting.RealValue = Settings[id].RealValue;
                    // The choices shrink to the single current value; for example, choosing 30
                    // leaves a one-entry list holding 30.
                    target.Setting.ValueDictionary.Clear();
                    target.Setting.Add(Settings[id].RealValue);
                    Utilities.General.ReInsertProperty(ProfileProperty, target);
                    NotifyPropertyChanged("ProfileProperty");
                    target.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
            }
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e) {
            e.ConfigType = TagAccessConfigType.Profile;
            // Forwarding happens first, so listeners see the event before Settings and the display
            // are narrowed.
            TriggerPropertyChangeEvent(e);

            foreach (var property in e.Properties) {
                switch (property.Key) {
                    case ConfigID.Power:
                    case ConfigID.RfMode: {
                            Settings[property.Key].RealValue = property.Value;
                            Settings[property.Key].ValueDictionary.Clear();
                            Settings[property.Key].Add(property.Value);
                            Update(property.Key);
                        }
                        break;
                }
            }
        }

        private void ResetUI() {
            Release(true);
        }

        private void Release(bool resetUI) {
            foreach (var item in ProfileProperty) {
                ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
            }
            if (resetUI) {
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    ProfileProperty.Clear();
                }));
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    Release(false);
                }
                // Settings is emptied on both the Dispose and the finalizer paths, while Release
                // runs only on the Dispose path.
                Settings.Clear();
                _disposed = true;
            }
        }
    }
}
