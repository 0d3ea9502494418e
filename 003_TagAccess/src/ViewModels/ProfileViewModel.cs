/*
 * Holds one profile configuration and the two child view models built from it: the profile list
 * editor and the parameter editor for the selected profile. Each child's PropertyChangeEvent is
 * re-raised unchanged, so a single listener here receives both kinds of event. Update swaps in new
 * settings and refreshes both children from them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;

namespace TagAccess.ViewModels {
    public class ProfileViewModel : BaseViewModel, IDisposable {
        private ProfileSettings _profileSettings;

        public ProfileEditingViewModel ProfileEditingViewModel { get; set; }
        public ProfileParametersViewModel ProfileParametersViewModel { get; set; }

        public ProfileViewModel(ProfileSettings profileSettings) {
            // Must be assigned before either child is built, since GetProfileList and the
            // parameter view model's profile-name property read it.
            _profileSettings = profileSettings;
            ProfileEditingViewModel = new ProfileEditingViewModel(_profileSettings.SelectedProfile, GetProfileList());
            ProfileEditingViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
            
            // Profiles is indexed by the selected name, so SelectedProfile has to be one of its
            // keys.
            ProfileParametersViewModel = new ProfileParametersViewModel(this, _profileSettings.Profiles[_profileSettings.SelectedProfile]);
            ProfileParametersViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        ~ProfileViewModel() {
            Dispose(false);
        }

        public void Update(ProfileSettings profileSettings) {
            // Parameters are refreshed before the list, and both read the newly assigned settings.
            _profileSettings = profileSettings;
            UpdateProfileParameters(_profileSettings.Profiles[_profileSettings.SelectedProfile]);
            UpdateProfileList(_profileSettings.SelectedProfile, GetProfileList());
        }

        public void UpdateProfileList(string selectedProfileName, List<string> profiles) {
            ProfileEditingViewModel.Update(selectedProfileName, profiles);
        }

        public void UpdateProfileParameters(List<BaseSetting> settings) {
            ProfileParametersViewModel.Update(settings);
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e) {
            TriggerPropertyChangeEvent(e);
        }

        /// <summary>
        /// Builds a new list of profile names in the order Profiles enumerates its keys.
        /// </summary>
        public List<string> GetProfileList() {
            var profileList = new List<string>();
            foreach (var key in _profileSettings.Profiles.Keys) {
                profileList.Add(key);
            }
            return profileList;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    // Handlers are removed before the children are disposed, so this object stops
                    // forwarding their events first.
                    ProfileEditingViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ProfileParametersViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                    ProfileEditingViewModel.Dispose();
                    ProfileParametersViewModel.Dispose();
                }
                _disposed = true;
            }
        }
    }
}
