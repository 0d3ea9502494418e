/*
 * Builds and keeps one combo-box property for choosing the active tag-operation profile, held in a
 * CompositeCollection that the view binds to. Update clears the collection on the UI dispatcher
 * after detaching its handlers, then rebuilds the property from the active name and the profile
 * list and adds it back. Handlers are attached to collection items only once OnLoaded has run, and
 * _loaded tells Update whether to attach them itself. Each change is tagged as a
 * TagOperationProfile change and re-raised through TriggerPropertyChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    public class TagOperationProfileViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Created lazily on first read, so callers never see null.
        /// </summary>
        private CompositeCollection _profilesProperty = null;
        public CompositeCollection ProfilesProperty
        {
            get
            {
                return _profilesProperty == null ? _profilesProperty = new CompositeCollection() : _profilesProperty;
            }
        }

        /// <summary>
        /// Stays false until OnLoaded first runs; it decides whether Update or OnLoaded attaches
        /// handlers, so neither attaches them twice.
        /// </summary>
        private bool _loaded = false;
        public TagOperationProfileViewModel(string activeProfile, List<string> profiles)
        {
            Update(activeProfile, profiles);
        }

        ~TagOperationProfileViewModel()
        {
            Dispose(false);
        }

        protected override void OnLoaded()
        {
            // OnLoaded can run more than once; attaching again would forward each change several
            // times.
            if (!_loaded)
            {
                foreach (BaseProperty p in ProfilesProperty)
                {
                    p.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }

        public void Update(string activeProfile, List<string> profiles)
        {
            // Detaches the old items before clearing them, so discarded properties stop forwarding
            // changes.
            ResetUI();

            Dictionary<ConfigID, BaseProperty> properties = InitProperties(activeProfile, profiles);

            ProfilesProperty.Add(properties[ConfigID.TagOperationProfile]);
            NotifyPropertyChanged(nameof(ProfilesProperty));

            // Before load, OnLoaded will attach to everything in the collection, so attaching here
            // as well would double the handler.
            if (_loaded)
            {
                foreach (BaseProperty p in properties.Values)
                {
                    p.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        private Dictionary<ConfigID, BaseProperty> InitProperties(string activeProfile, List<string> profiles)
        {
            Dictionary<ConfigID, BaseProperty> properties = new Dictionary<ConfigID, BaseProperty>();

            BaseSetting profileSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationProfile,
                RealValue = activeProfile,
            };
            foreach (var item in profiles)
            {
                profileSetting.Add(item);
            }
            profileSetting.Name = General.Translate("ActiveProfile");
            ComboBoxProperty activeProfileProperty = new ComboBoxProperty(profileSetting);
            // Items mirror ValueDictionary, so they are filled only after every profile name has
            // been added to the setting.
            foreach (var item in profileSetting.ValueDictionary)
            {
                activeProfileProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            // Runs after the item list is complete.
            activeProfileProperty.SyncValue();
            properties.Add(activeProfileProperty.ID, activeProfileProperty);

            return properties;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // Tags the event so upstream handlers can tell a profile selection apart from other
            // settings changes.
            e.ConfigType = TagAccessConfigType.TagOperationProfile;

            NotifyPropertyChanged(nameof(ProfilesProperty));

            TriggerPropertyChangeEvent(e);
        }

        private void ResetUI()
        {
            Release(true);
        }

        private void Release(bool resetUI)
        {
            foreach (BaseProperty p in ProfilesProperty)
            {
                p.PropertyChangeEvent -= OnPropertyChangeEvent;
            }
            if (resetUI)
            {
                // The bound collection is cleared on the WPF dispatcher thread. Invoke blocks
                // until that is done, so the Add that follows in Update sees an empty collection.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ProfilesProperty.Clear();
                });
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On the finalizer path (disposing false) nothing is released and only the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Only detaches handlers and leaves the collection as it is, so disposal never
                    // calls the dispatcher.
                    Release(false);
                }
                _disposed = true;
            }
        }
    }
}
