/*
 * Switches the tag-operations panel between four modes (read/write, lock, kill and find). It keeps
 * the focused mode's button style on Focus and the others on General, and sets the visibility of
 * the view models it receives in its constructor. Each command lazily builds a RelayCommand that
 * calls one Load method, and each Load method returns at once when its mode is already focused, so
 * repeated clicks change nothing. Entering read/write, lock or kill stops the find scan; entering
 * find does not. A login change sets AdminEnabled and sends the panel back to read/write.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Windows;
using System.Windows.Input;
using TagAccess.UI.StyleSelector;
using TagAccess.Utilities;

namespace TagAccess.ViewModels {
    public class OperationsViewModel : BaseViewModel, IDisposable {
        /// <summary>
        /// Written only by NotifyLoginChanged and copied straight into AdminEnabled.
        /// </summary>
        private bool _isLogin;
        private ReadTagViewModel _readTagViewModel;
        private EditingEpcViewModel _editingEpcViewModel;
        private EditingEpcBankViewModel _editingEpcBankViewModel;
        private KillConfirmViewModel _killConfirmViewModel;
        private FindingTagViewModel _findingTagViewModel;
        private bool _adminEnabled = false;

        /// <summary>
        /// Raises a change notification only when the value actually changes, so setting the same
        /// login state twice does not disturb bindings.
        /// </summary>
        public bool AdminEnabled {
            get {
                return _adminEnabled;
            }
            set {
                if (_adminEnabled != value) {
                    _adminEnabled = value;
                    NotifyPropertyChanged("AdminEnabled");
                }
            }
        }

        /// <summary>
        /// Built on the first get and returned on every later get, so all bindings share one
        /// command instance.
        /// </summary>
        private RelayCommand _readAndWriteCommand;
        public ICommand ReadAndWriteCommand {
            get {
                return _readAndWriteCommand
                    ?? (_readAndWriteCommand = new RelayCommand(() => {
                        LoadReadAndWriteView();
                    }));
            }
        }

        /// <summary>
        /// Read/write starts focused, so a LoadReadAndWriteView call made before any other mode is
        /// chosen passes nothing through its guard and changes no state.
        /// </summary>
        private OperationsButtonStyle _readAndWriteOperationsButtonStyle = OperationsButtonStyle.Focus;
        public OperationsButtonStyle ReadAndWriteOperationsButtonStyle {
            get {
                return _readAndWriteOperationsButtonStyle;
            }
            set {
                if (_readAndWriteOperationsButtonStyle != value) {
                    _readAndWriteOperationsButtonStyle = value;
                    NotifyPropertyChanged("ReadAndWriteOperationsButtonStyle");
                }
            }
        }

        private RelayCommand _lockTagCommand;
        public ICommand LockTagCommand {
            get {
                return _lockTagCommand
                    ?? (_lockTagCommand = new RelayCommand(() => {
                        LoadLockTagView();
                    }));
            }
        }

        /// <summary>
        /// Has no initializer and starts at the enum's default value. LoadLockTagView's guard
        /// therefore lets the first lock request through unless that default is Focus.
        /// </summary>
        private OperationsButtonStyle _lockTagOperationsButtonStyle;
        public OperationsButtonStyle LockTagOperationsButtonStyle {
            get {
                return _lockTagOperationsButtonStyle;
            }
            set {
                if (_lockTagOperationsButtonStyle != value) {
                    _lockTagOperationsButtonStyle = value;
                    NotifyPropertyChanged("LockTagOperationsButtonStyle");
                }
            }
        }

        private RelayCommand _killTagCommand;
        public ICommand KillTagCommand {
            get {
                return _killTagCommand
                    ?? (_killTagCommand = new RelayCommand(() => {
                        LoadKillTagView();
                    }));
            }
        }

        private OperationsButtonStyle _killTagOperationsButtonStyle;
        public OperationsButtonStyle KillTagOperationsButtonStyle {
            get {
                return _killTagOperationsButtonStyle;
            }
            set {
                if (_killTagOperationsButtonStyle != value) {
                    _killTagOperationsButtonStyle = value;
                    NotifyPropertyChanged("KillTagOperationsButtonStyle");
                }
            }
        }

        private RelayCommand _findTagCommand;
        public ICommand FindTagCommand {
            get {
                return _findTagCommand
                    ?? (_findTagCommand = new RelayCommand(() => {
                        LoadFindTagView();
                    }));
            }
        }

        private OperationsButtonStyle _findTagOperationsButtonStyle;
        public OperationsButtonStyle FindTagOperationsButtonStyle {
            get {
                return _findTagOperationsButtonStyle;
            }
            set {
                if (_findTagOperationsButtonStyle != value) {
                    _findTagOperationsButtonStyle = value;
                    NotifyPropertyChanged("FindTagOperationsButtonStyle");
                }
            }
        }

        /// <summary>
        /// Stores the collaborators as given. Every Load method dereferences all five of them, so
        /// each must be non-null before a command runs.
        /// </summary>
        public OperationsViewModel(ReadTagViewModel readTagViewModel
            , EditingEpcViewModel editingEpcViewModel
            , EditingEpcBankViewModel editingEpcBankViewModel
            , KillConfirmViewModel killConfirmViewModel
            , FindingTagViewModel findingTagViewModel) {
            _readTagViewModel = readTagViewModel;
            _editingEpcViewModel = editingEpcViewModel;
            _editingEpcBankViewModel = editingEpcBankViewModel;
            _killConfirmViewModel = killConfirmViewModel;
            _findingTagViewModel = findingTagViewModel;
        }

        /// <summary>
        /// The finalizer routes through Dispose(false), so it skips any work tied to the disposing
        /// flag.
        /// </summary>
        ~OperationsViewModel() {
            Dispose(false);
        }

        /// <summary>
        /// For example, logging in while lock is focused enables admin features and switches the
        /// panel to read/write. Logging in while read/write is already focused only changes
        /// AdminEnabled.
        /// </summary>
        public void NotifyLoginChanged(bool isLogin) {
            _isLogin = isLogin;
            AdminEnabled = _isLogin;
            LoadReadAndWriteView();
        }

        /// <summary>
        /// The four styles are set before ReadTagViewModel.UpdateUI is called. UpdateUI reads
        /// KillTagOperationsButtonStyle from this instance, once it has been handed over through
        /// SetOperationsViewModel, to choose the password label.
        /// </summary>
        private void LoadReadAndWriteView() {
            if (_readAndWriteOperationsButtonStyle != OperationsButtonStyle.Focus) {
                ReadAndWriteOperationsButtonStyle = OperationsButtonStyle.Focus;
                LockTagOperationsButtonStyle = OperationsButtonStyle.General;
                KillTagOperationsButtonStyle = OperationsButtonStyle.General;
                FindTagOperationsButtonStyle = OperationsButtonStyle.General;

                _readTagViewModel.ReadTagTitle = General.Translate("ReadingTag");
                // Passing false, false keeps the stored EPC and password and shows both the EPC
                // row and the password row.
                _readTagViewModel.UpdateUI(false, false);
                _readTagViewModel.ReadTagVisibility = Visibility.Visible;

                _editingEpcViewModel.EditingEpcViewVisibility = Visibility.Visible;
                _editingEpcBankViewModel.EditingEpcBankViewVisibility = Visibility.Collapsed;
                _killConfirmViewModel.KillConfirmViewVisibility = Visibility.Collapsed;
                _findingTagViewModel.FindingTagViewVisibility = Visibility.Collapsed;

                // Stops any find scan left running when the user switches away from find mode.
                _findingTagViewModel.StopScan();
            }
        }

        private void LoadLockTagView() {
            if (_lockTagOperationsButtonStyle != OperationsButtonStyle.Focus) {
                ReadAndWriteOperationsButtonStyle = OperationsButtonStyle.General;
                LockTagOperationsButtonStyle = OperationsButtonStyle.Focus;
                KillTagOperationsButtonStyle = OperationsButtonStyle.General;
                FindTagOperationsButtonStyle = OperationsButtonStyle.General;

                _readTagViewModel.ReadTagTitle = General.Translate("LockUnlockTag");
                _readTagViewModel.UpdateUI(false, false);
                // Lock mode hides the read section and shows the EPC-bank editor in its place.
                _readTagViewModel.ReadTagVisibility = Visibility.Collapsed;

                _editingEpcViewModel.EditingEpcViewVisibility = Visibility.Collapsed;
                _editingEpcBankViewModel.EditingEpcBankViewVisibility = Visibility.Visible;
                _killConfirmViewModel.KillConfirmViewVisibility = Visibility.Collapsed;
                _findingTagViewModel.FindingTagViewVisibility = Visibility.Collapsed;

                _findingTagViewModel.StopScan();
            }
        }

        private void LoadKillTagView() {
            if (_killTagOperationsButtonStyle != OperationsButtonStyle.Focus) {
                ReadAndWriteOperationsButtonStyle = OperationsButtonStyle.General;
                LockTagOperationsButtonStyle = OperationsButtonStyle.General;
                // Kill is marked Focus before UpdateUI runs, so ReadTagViewModel sees kill mode
                // and labels the password row as the kill password.
                KillTagOperationsButtonStyle = OperationsButtonStyle.Focus;
                FindTagOperationsButtonStyle = OperationsButtonStyle.General;

                _readTagViewModel.ReadTagTitle = General.Translate("KillTag");
                _readTagViewModel.UpdateUI(false, false);
                _readTagViewModel.ReadTagVisibility = Visibility.Collapsed;

                _editingEpcViewModel.EditingEpcViewVisibility = Visibility.Collapsed;
                _editingEpcBankViewModel.EditingEpcBankViewVisibility = Visibility.Collapsed;
                _killConfirmViewModel.KillConfirmViewVisibility = Visibility.Visible;
                _findingTagViewModel.FindingTagViewVisibility = Visibility.Collapsed;

                _findingTagViewModel.StopScan();
            }
        }

        private void LoadFindTagView() {
            if (_findTagOperationsButtonStyle != OperationsButtonStyle.Focus) {
                ReadAndWriteOperationsButtonStyle = OperationsButtonStyle.General;
                LockTagOperationsButtonStyle = OperationsButtonStyle.General;
                KillTagOperationsButtonStyle = OperationsButtonStyle.General;
                FindTagOperationsButtonStyle = OperationsButtonStyle.Focus;

                _readTagViewModel.ReadTagTitle = General.Translate("FindTag");
                // The true flag makes UpdateUI build only the EPC row, because find mode needs no
                // password. StopScan is not called here, since the find view is the one that
                // scans.
                _readTagViewModel.UpdateUI(false, true);
                _readTagViewModel.ReadTagVisibility = Visibility.Collapsed;

                _editingEpcViewModel.EditingEpcViewVisibility = Visibility.Collapsed;
                _editingEpcBankViewModel.EditingEpcBankViewVisibility = Visibility.Collapsed;
                _killConfirmViewModel.KillConfirmViewVisibility = Visibility.Collapsed;
                _findingTagViewModel.FindingTagViewVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Disposal releases nothing and only marks the object disposed. Calling Dispose again is
        /// harmless because of the _disposed check.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                _disposed = true;
            }
        }
    }
}
