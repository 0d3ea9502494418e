/*
 * Presents the inventory profile choice as a single combo-box property in a CompositeCollection.
 * It forwards that property's change events, marked as inventory-profile changes, to listeners of
 * this view model. Update rebuilds the collection from an active profile and a profile list.
 * Before the view loads, OnLoaded attaches the handlers; after that, Update attaches them itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;

namespace TagAccess.ViewModels
{
    public class InventoryProfileViewModel : BaseViewModel, IDisposable
    {
        private CompositeCollection _profilesProperty;
        /// <summary>
        /// Created on first access and afterwards only cleared and refilled, so bindings keep the
        /// same instance.
        /// </summary>
        public new CompositeCollection ProfilesProperty
        {
            get
            {
                return _profilesProperty ?? (_profilesProperty = new CompositeCollection());
            }
        }

        private bool _loaded = false;

        public InventoryProfileViewModel(string activeProfile, List<string> profiles)
        {
            Update(activeProfile, profiles);
        }

        ~InventoryProfileViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Subscribes to whatever properties exist at first load; later calls do nothing because
        /// Update subscribes directly once _loaded is true.
        /// </summary>
        protected override void OnLoaded()
        {
            if (!_loaded)
            {
                foreach (BaseProperty property in ProfilesProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        /// <summary>
        /// ResetUI first detaches and clears the old property, so handlers are not attached twice
        /// across updates.
        /// </summary>
        public void Update(string activeProfile, List<string> profiles)
        {
            ResetUI();

            Dictionary<ConfigID, BaseProperty> tagOperationsSettingsProperties = InitProperties(activeProfile, profiles);
            ProfilesProperty.Add(tagOperationsSettingsProperties[ConfigID.InventoryProfile]);
            NotifyPropertyChanged(nameof(ProfilesProperty));

            if (_loaded)
            {
                foreach (BaseProperty property in tagOperationsSettingsProperties.Values)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// Update looks the result up by ConfigID.InventoryProfile, so the combo box property's ID
        /// must carry that value.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(string activeProfile, List<string> profiles)
        {
            Dictionary<ConfigID, BaseProperty> result = new Dictionary<ConfigID, BaseProperty>();

            BaseSetting activeProfileSetting = new BaseSetting { ID = ConfigID.InventoryProfile, RealValue = activeProfile, };
            foreach (string profile in profiles)
            {
                activeProfileSetting.Add(profile);
            }
            activeProfileSetting.Name = General.Translate("ActiveProfile");
            ComboBoxProperty activeProfileComboBoxProperty = new ComboBoxProperty(activeProfileSetting);
            foreach (KeyValuePair<string, string> item in activeProfileSetting.ValueDictionary)
            {
                activeProfileComboBoxProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            activeProfileComboBoxProperty.SyncValue();
            result.Add(activeProfileComboBoxProperty.ID, activeProfileComboBoxProperty);

            return result;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // Marks the event's origin before forwarding so receivers can tell profile changes
            // apart from other settings.
            e.ConfigType = TagAccessConfigType.InventoryProfile;
            NotifyPropertyChanged(nameof(ProfilesProperty));
            TriggerPropertyChangeEvent(e);
        }

        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// With resetUI false it only detaches handlers and leaves the collection untouched, which
        /// is the form Dispose uses.
        /// </summary>
        private void Release(bool resetUI)
        {
            foreach (BaseProperty property in ProfilesProperty)
            {
                property.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ProfilesProperty.Clear();
                }));
            }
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
                    Release(false);
                }
                _disposed = true;
            }
        }
    }
}
