/*
 * Shows which profile is active as a single combo box and reports a new choice upward as a
 * PropertyChangeEventArgs tagged DataWedgeProfile. Update rebuilds the combo box from the active
 * name and the profile list. OnLoaded attaches the handler once after the first load, Update
 * attaches it to later rebuilds, and Release detaches it before the collection is cleared on the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Properties;
using static TagAccess.Utilities.General;

namespace TagAccess.ViewModels {
    public class RFIDProfilesViewModel : BaseViewModel, IDisposable {
        private CompositeCollection _profilesProperty;
        public CompositeCollection ProfilesProperty {
            get { return _profilesProperty ?? (_profilesProperty = new CompositeCollection()); }
        }

        /// <summary>
        /// Tells Update whether the view has loaded; until then, OnLoaded does the subscribing.
        /// </summary>
        private bool _loaded = false;

        public RFIDProfilesViewModel(string activeProfile, List<string> profiles) {
            Update(activeProfile, profiles);
        }

        ~RFIDProfilesViewModel() {
            Dispose(false);
        }

        protected override void OnLoaded() {
            if (!_loaded) {
                foreach (var item in ProfilesProperty) {
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        /// <summary>
        /// The old combo box is detached and removed before the new one is added, so the collection
        /// holds one combo box after each call.
        /// </summary>
        public void Update(string activeProfile, List<string> profiles) {
            ResetUI();
            Dictionary<ConfigID, BaseProperty> properties = InitProperties(activeProfile, profiles);
            ProfilesProperty.Add(properties[ConfigID.DataWedgeProfile]);
            NotifyPropertyChanged("ProfilesProperty");
            if (_loaded) {
                foreach (var p in properties.Values) {
                    p.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        private Dictionary<ConfigID, BaseProperty> InitProperties(string activeProfile, List<string> profiles) {
            Dictionary<ConfigID, BaseProperty> properties = new Dictionary<ConfigID, BaseProperty>();
            // RealValue carries the active profile, each name in profiles is added as a choice,
            // and the label is set to the translated "ActiveProfile" text.
            BaseSetting profilesSetting = new BaseSetting { ID = ConfigID.DataWedgeProfile, RealValue = activeProfile };
            foreach (var item in profiles) {
                profilesSetting.Add(item);
            }
            profilesSetting.Name = Translate("ActiveProfile");
            ComboBoxProperty cmb = new ComboBoxProperty(profilesSetting);
            // Entries become combo items as value and key, and SyncValue then runs with all items
            // present.
            foreach (var item in profilesSetting.ValueDictionary) {
                cmb.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            cmb.SyncValue();
            properties.Add(cmb.ID, cmb);
            return properties;
        }

        private void OnPropertyChangeEvent(object sender, Models.Events.PropertyChangeEventArgs e) {
            e.ConfigType = TagAccessConfigType.DataWedgeProfile;
            // The notification is raised before the event is forwarded, so the binding refreshes
            // first.
            NotifyPropertyChanged("ProfilesProperty");
            TriggerPropertyChangeEvent(e);
        }

        private void ResetUI() {
            Release(true);
        }

        private void Release(bool resetUI) {
            foreach (var item in ProfilesProperty) {
                ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
            }
            if (resetUI) {
                // Dispatcher.Invoke blocks until the UI thread has cleared the collection, so the
                // Add that follows in Update starts from an empty list.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    ProfilesProperty.Clear();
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
                    // Only the Dispose path detaches handlers; the finalizer path just marks the
                    // object disposed.
                    Release(false);
                }
                _disposed = true;
            }
        }
    }
}
