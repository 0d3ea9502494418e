/*
 * Shows the profile list as a single combo-box property and turns user actions on it into
 * PropertyChangeEventArgs tagged ProfileList, which it raises through TriggerPropertyChangeEvent
 * for a parent to act on. Update rebuilds the collection. OnLoaded and Update attach
 * OnPropertyChangeEvent to each displayed property, and Release detaches it again before anything
 * is cleared. The add command opens a name dialog whose CanClose check rejects blank or already
 * listed names. The remove command raises RemoveProfile for the tracked selection, which CanRemove
 * refuses for "Default".
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;

namespace TagAccess.ViewModels {
    public class ProfileEditingViewModel : BaseViewModel, IDisposable {

        private CompositeCollection _editingProfileProperty;
        public CompositeCollection EditingProfileProperty {
            get { return _editingProfileProperty ?? (_editingProfileProperty = new CompositeCollection()); }
        }

        private DelegateCommand _addCmd;
        public DelegateCommand AddCommand {
            get { return _addCmd ?? (_addCmd = new DelegateCommand(OnAdd)); }
        }

        private DelegateCommand _removeCmd;
        public DelegateCommand RemoveCommand {
            // ObservesProperty makes Prism re-query CanRemove whenever a change notification for
            // EditingProfileProperty is raised, which is why Update and OnPropertyChangeEvent
            // raise it after _selectedProfileName may have changed.
            get { return _removeCmd ?? (_removeCmd = new DelegateCommand(OnRemove, CanRemove).ObservesProperty(() => EditingProfileProperty)); }
        }

        /// <summary>
        /// Stays false until the view first loads; Update uses it to decide whether freshly built
        /// properties get the handler now or wait for OnLoaded.
        /// </summary>
        private bool _loaded = false;
        private string _selectedProfileName;

        public ProfileEditingViewModel(string selectedProfileName, List<string> profiles) {
            Update(selectedProfileName, profiles);
        }

        ~ProfileEditingViewModel() {
            Dispose(false);
        }

        /// <summary>
        /// Subscribes only once; later rebuilds subscribe their own items in Update, so a second
        /// pass here would attach the handler twice.
        /// </summary>
        protected override void OnLoaded() {
            if (!_loaded) {
                foreach (BaseProperty item in EditingProfileProperty) {
                    item.PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        /// <summary>
        /// ResetUI detaches the old properties before the collection is cleared, so a discarded
        /// combo box no longer raises events into this view model.
        /// </summary>
        public void Update(string selectedProfileName, List<string> profiles) {
            ResetUI();
            Dictionary<ConfigID, BaseProperty> properties = InitProperties(selectedProfileName, profiles);
            _selectedProfileName = selectedProfileName;
            EditingProfileProperty.Add(properties[ConfigID.ProfileList]);
            NotifyPropertyChanged("EditingProfileProperty");
            if (_loaded) {
                foreach (var p in properties.Values) {
                    p.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// RealValue holds the selected name and every profile is added as a choice; each value
        /// dictionary entry becomes a combo item built from its value and key, and SyncValue runs
        /// once the items exist. For example, profiles Default and Warehouse with Warehouse
        /// selected give two items.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties(string selectedProfileName, List<string> profiles) {
            Dictionary<ConfigID, BaseProperty> properties = new Dictionary<ConfigID, BaseProperty>();
            BaseSetting profile_list = new BaseSetting { ID = ConfigID.ProfileList, RealValue = selectedProfileName };
            foreach (var item in profiles) {
                profile_list.Add(item);
            }
            profile_list.TranslateName();
            ComboBoxProperty cmb_profile_list = new ComboBoxProperty(profile_list);
            foreach (var item in profile_list.ValueDictionary) {
                cmb_profile_list.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            cmb_profile_list.SyncValue();
            properties.Add(cmb_profile_list.ID, cmb_profile_list);
            return properties;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e) {
            // The ProfileList entry carries the newly chosen name; it is stored before the
            // notification so that CanRemove is re-queried against it.
            e.ConfigType = TagAccessConfigType.ProfileList;
            _selectedProfileName = e.Properties[ConfigID.ProfileList];
            NotifyPropertyChanged("EditingProfileProperty");
            TriggerPropertyChangeEvent(e);
        }

        private void ResetUI() {
            Release(true);
        }

        private void Release(bool resetUI) {
            foreach (BaseProperty item in EditingProfileProperty) {
                item.PropertyChangeEvent -= OnPropertyChangeEvent;
            }
            if (resetUI) {
                // Dispatcher.Invoke runs Clear synchronously on the UI thread, so the bound
                // collection is emptied before Update adds the new item.
                Application.Current.Dispatcher.Invoke(new Action(() => {
                    EditingProfileProperty.Clear();
                }));
            }
        }

        public bool CanRemove() {
            return _selectedProfileName != "Default";
        }

        private void OnAdd() {
            IDialogService dialog = new DialogService();
            var vm = new TextBoxDialogViewModel {
                Name = Utilities.General.Translate("ProfileName"),
                Value = "",
                CanCloseCallback = CanClose
            };
            dialog.ShowDialog(Utilities.General.Translate("AddProfile"), vm, (result) => {
                // The dialog reports its result as text; only a string that Boolean.Parse reads as
                // true raises AddProfile with the entered name.
                if (Boolean.Parse(result)) {
                    var e = new PropertyChangeEventArgs(ConfigID.AddProfile, vm.Value);
                    e.ConfigType = TagAccessConfigType.ProfileList;
                    TriggerPropertyChangeEvent(e);
                }
            });
        }

        /// <summary>
        /// Acts as the close guard of the name dialog: the parameter is the entered text, and
        /// returning false keeps the dialog open after a message dialog explains why.
        /// </summary>
        private bool CanClose(object parameter) {
            // Whitespace-only input counts as empty, e.g. "  " trims to length 0 and is refused.
            if (((string)parameter).Trim().Length == 0) {
                IDialogService dialog = new DialogService();
                var vm = new MessageDialogViewModel {
                    Description = Utilities.General.Translate("NameIsEmpty") ?? "",
                };
                dialog.ShowDialog(Utilities.General.Translate("HomeTitle"), vm, (result) => {
                });
                return false;
            }

            foreach (BaseProperty item in EditingProfileProperty) {
                if (item.ID == ConfigID.ProfileList) {
                    foreach (var value in item.Setting.ValueDictionary.Keys) {
                        // Each key of the profile list setting is compared with Equals against the
                        // entered text, and the first match refuses the name.
                        if (value.Equals(parameter)) {
                            IDialogService dialog = new DialogService();
                            var vm = new MessageDialogViewModel { 
                                Description = Utilities.General.Translate("NameIsUsed") ?? "",
                            };
                            dialog.ShowDialog(Utilities.General.Translate("HomeTitle"), vm, (result) => {
                            });
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void OnRemove() {
            var e = new PropertyChangeEventArgs(ConfigID.RemoveProfile, _selectedProfileName);
            e.ConfigType = TagAccessConfigType.ProfileList;
            TriggerPropertyChangeEvent(e);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                // The finalizer path passes false and skips Release, so handlers are detached only
                // through Dispose().
                if (disposing) {
                    Release(false);
                }
                _disposed = true;
            }
        }
    }
}
