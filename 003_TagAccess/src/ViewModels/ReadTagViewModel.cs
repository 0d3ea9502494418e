/*
 * Holds the EPC and access password of the tag being worked on and shows them as property rows in
 * a CompositeCollection bound by the view. UpdateUI rebuilds those rows from scratch out of the
 * _epc and _accessPassword fields, so the fields, not the row objects, hold the current values.
 * Edits reported by a row through OnPropertyChangeEvent update the fields and rewrite the row.
 * They also push the EPC and password to the EPC-editing, EPC-bank and kill-confirm view models,
 * and the EPC alone to the find view model. SetOperationsViewModel must be called before
 * UpdateTagInfo, and rows receive change handlers only after OnLoaded has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.ViewModels.Dialog;
using evroBex;
using TagAccess.Utilities;
using CommunityToolkit.Mvvm.Input;
using TagAccess.UI.StyleSelector;

namespace TagAccess.ViewModels {
    public class ReadTagViewModel : BaseViewModel, IDisposable {
        private TagOperationsViewModel _tagOperationsViewModel;
        private EditingEpcViewModel _editingEpcViewModel;
        private EditingEpcBankViewModel _editingEpcBankViewModel;
        private KillConfirmViewModel _killConfirmViewModel;
        private FindingTagViewModel _findingTagViewModel;
        /// <summary>
        /// Stays null until SetOperationsViewModel is called. UpdateUI checks for null, but
        /// UpdateTagInfo does not.
        /// </summary>
        private OperationsViewModel _operationsViewModel;
        private CompositeCollection _readTagProperty;
        /// <summary>
        /// Chooses editable Property rows when true and ItemProperty rows when false. It is set by
        /// NotifyScanChanged and read by InitProperties on every rebuild.
        /// </summary>
        private bool _canEdited = true;
        /// <summary>
        /// Until OnLoaded sets this flag, UpdateUI builds rows without attaching handlers, and
        /// OnLoaded attaches them later.
        /// </summary>
        private bool _loaded = false;
        private bool _isLogin;
        /// <summary>
        /// Recomputed on each UpdateUI that has an operations view model. When true, Update labels
        /// the password row as the kill password.
        /// </summary>
        private bool _isKillTag = false;

        private string _readTagTitle = General.Translate("ReadingTag");
        public string ReadTagTitle {
            get {
                return _readTagTitle;
            }
            set {
                if (_readTagTitle != value) {
                    _readTagTitle = value;
                    NotifyPropertyChanged("ReadTagTitle");
                }
            }
        }

        /// <summary>
        /// Created on first access and afterwards only cleared and refilled, never replaced, so the
        /// view keeps binding to the same instance.
        /// </summary>
        public CompositeCollection ReadTagProperty {
            get {
                return _readTagProperty ?? (_readTagProperty = new CompositeCollection());
            }
        }

        private Visibility _readTagVisibility = Visibility.Visible;
        public Visibility ReadTagVisibility {
            get {
                return _readTagVisibility;
            }
            set {
                if (_readTagVisibility != value) {
                    _readTagVisibility = value;
                    NotifyPropertyChanged("ReadTagVisibility");
                }
            }
        }

        private string _epc = string.Empty;
        /// <summary>
        /// ResetItem restores this eight-character default whenever the tag data is reset.
        /// </summary>
        private string _accessPassword = "00000000";
        private RelayCommand _readTagCommand;
        public ICommand ReadTagCommand {
            get {
                return _readTagCommand
                    ?? (_readTagCommand = new RelayCommand(() => {
                        // Trimming means an EPC made only of whitespace counts as empty. The
                        // dialog callback does nothing, and the command returns without starting a
                        // read.
                        if (_epc.Trim().Length == 0) {
                            IDialogService dialogService = new DialogService();
                            MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel {
                                Description = General.Translate("NameIsEmpty") + " [" + General.Translate("TagOperationEPC") + "]",
                            };
                            dialogService.ShowDialog(General.Translate("HomeTitle"), messageDialogViewModel, (result) => {
                            });
                            return;
                        }

                        // Dispatcher.Invoke runs the read synchronously on the UI thread and
                        // blocks the caller until it returns.
                        Application.Current.Dispatcher.Invoke(() => {
                            _tagOperationsViewModel.TagOperationRead();
                        });
                    }));
            }
        }

        private bool _readTagEnabled;
        public bool ReadTagEnabled {
            get {
                return _readTagEnabled;
            }
            set {
                if (_readTagEnabled != value) {
                    _readTagEnabled = value;
                    NotifyPropertyChanged("ReadTagEnabled");
                }
            }
        }

        public ReadTagViewModel(TagOperationsViewModel TagOperationsViewModel
            , EditingEpcViewModel editingEpcViewModel
            , EditingEpcBankViewModel editingEpcBankViewModel
            , KillConfirmViewModel killConfirmViewModel
            , FindingTagViewModel findingTagViewModel) {
            _tagOperationsViewModel = TagOperationsViewModel;
            _editingEpcViewModel = editingEpcViewModel;
            _editingEpcBankViewModel = editingEpcBankViewModel;
            _killConfirmViewModel = killConfirmViewModel;
            _findingTagViewModel = findingTagViewModel;
            // Runs while _operationsViewModel is still null and _loaded is false. The first rows
            // therefore carry the access-password label and no change handlers.
            UpdateUI();
        }

        ~ReadTagViewModel() {
            Dispose(false);
        }

        public void SetOperationsViewModel(OperationsViewModel operationsViewModel) {
            _operationsViewModel = operationsViewModel;
        }

        /// <summary>
        /// Detaching each handler before attaching it ensures a row never holds the same handler
        /// twice.
        /// </summary>
        protected override void OnLoaded() {
            if (!_loaded) {
                foreach (var item in ReadTagProperty) {
                    ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        public void UpdateConnectState(ConnectState connectState) {
            // Only CONNECT_READER_READY enables reading; every other state disables it.
            ReadTagEnabled = connectState == ConnectState.CONNECT_READER_READY;
        }

        /// <summary>
        /// Clears and unhooks the old rows, builds new ones, and fills them from the stored fields.
        /// For example, UpdateUI(false, true) leaves a single EPC row in the collection, while
        /// UpdateUI() leaves the EPC row and the password row.
        /// </summary>
        public void UpdateUI(bool resetItem = false, bool isFindTag = false) {
            ResetUI();

            if (_operationsViewModel != null) {
                _isKillTag = _operationsViewModel.KillTagOperationsButtonStyle == OperationsButtonStyle.Focus;
            }

            var properties = InitProperties();

            ReadTagProperty.Add(properties[ConfigID.TagOperationEPC]);
            Update(ConfigID.TagOperationEPC, _epc);
            if (!isFindTag) {
                ReadTagProperty.Add(properties[ConfigID.TagOperationAccessPassword]);
                Update(ConfigID.TagOperationAccessPassword, _accessPassword);
            }

            // Runs after the rows are added, because the Update calls inside ResetItem look up
            // rows in ReadTagProperty.
            if (resetItem) {
                // 重置標籤資料
                ResetItem();
            }

            // 通知視圖更新
            NotifyPropertyChanged("ReadTagProperty");

            // InitProperties created new row objects, so they need handlers again. Before
            // OnLoaded, this wiring is left to OnLoaded.
            if (_loaded) {
                foreach (var item in ReadTagProperty) {
                    ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        public void UpdateTagInfo(string epc) {
            _epc = epc;

            // Dereferences _operationsViewModel without a check, so SetOperationsViewModel must
            // already have been called.
            bool isFindTag = _operationsViewModel.FindTagOperationsButtonStyle == OperationsButtonStyle.Focus;
            UpdateUI(false, isFindTag);
            UpdateReadTagData();
        }

        private void UpdateReadTagData() {
            _editingEpcViewModel.UpdateReadTagData(_epc, _accessPassword);
            _editingEpcBankViewModel.UpdateReadTagData(_epc, _accessPassword);
            _killConfirmViewModel.UpdateReadTagData(_epc, _accessPassword);
            // The find view model receives only the EPC, matching find mode, which shows no
            // password row.
            _findingTagViewModel.UpdateReadTagData(_epc);
        }

        /// <summary>
        /// Finds the row with the given ID in the current collection. Only the EPC and password IDs
        /// are handled, and the row must already be present.
        /// </summary>
        private void Update(ConfigID id, string value) {
            BaseProperty property = null;
            foreach (BaseProperty property_ in ReadTagProperty) {
                if (property_.ID == id) {
                    property = property_;
                    break;
                }
            }

            switch (id) {
                case ConfigID.TagOperationEPC:
                case ConfigID.TagOperationAccessPassword:
                    // The handler is detached while the row is rewritten and reattached
                    // afterwards, because OnPropertyChangeEvent itself calls Update.
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;
                    property.Setting.RealValue = value;
                    // Clearing the value list before adding the new value leaves the row with
                    // exactly one entry, the current value.
                    property.Setting.ValueDictionary.Clear();
                    property.Setting.Add(value);
                    if (id == ConfigID.TagOperationAccessPassword) {
                        property.Setting.Name = General.Translate(_isKillTag ? "TagOperationKillPassword" : "TagOperationAccessPassword");
                    }
                    General.ReInsertProperty(ReadTagProperty, property);
                    NotifyPropertyChanged("ReadTagProperty");
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                    break;
            }
        }

        /// <summary>
        /// Builds fresh settings and row objects on every call. Both rows are always built, even
        /// when UpdateUI adds only the EPC row.
        /// </summary>
        private Dictionary<ConfigID, BaseProperty> InitProperties() {
            Dictionary<ConfigID, BaseProperty> properties = new Dictionary<ConfigID, BaseProperty>();
            Dictionary<ConfigID, BaseSetting> settings = new Dictionary<ConfigID, BaseSetting>();
            BaseSetting setting;

            setting = new BaseSetting {
                ID = ConfigID.TagOperationEPC,
                Name = General.Translate("TagOperationEPC")
            };
            settings.Add(setting.ID, setting);

            setting = new BaseSetting {
                ID = ConfigID.TagOperationAccessPassword,
                Name = General.Translate("TagOperationAccessPassword")
            };
            settings.Add(setting.ID, setting);

            // The row type follows _canEdited: Property rows when editing is allowed, ItemProperty
            // rows otherwise.
            if (_canEdited) {
                BaseProperty property;

                property = new Property(settings[ConfigID.TagOperationEPC]);
                properties.Add(property.ID, property);

                property = new Property(settings[ConfigID.TagOperationAccessPassword]);
                properties.Add(property.ID, property);
            } else {
                BaseProperty property;

                property = new ItemProperty(settings[ConfigID.TagOperationEPC]);
                properties.Add(property.ID, property);

                property = new ItemProperty(settings[ConfigID.TagOperationAccessPassword]);
                properties.Add(property.ID, property);
            }

            return properties;
        }

        public string GetEPC() {
            return _epc;
        }

        public string GetAccessPassword() {
            return _accessPassword;
        }

        /// <summary>
        /// Marks the event as ReadTag and forwards it to listeners before applying the values
        /// locally.
        /// </summary>
        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e) {
            e.ConfigType = TagAccessConfigType.ReadTag;
            TriggerPropertyChangeEvent(e);

            foreach (var item in e.Properties) {
                switch (item.Key) {
                    case ConfigID.TagOperationEPC:
                        _epc = item.Value;
                        break;
                    case ConfigID.TagOperationAccessPassword:
                        _accessPassword = item.Value;
                        break;
                }

                // The push runs once per entry. A change carrying both keys therefore notifies the
                // other view models twice, the first time with only the first entry applied.
                Update(item.Key, item.Value);
                UpdateReadTagData();
            }
        }

        /// <summary>
        /// Only the row type changes; the stored EPC and password survive the rebuild.
        /// </summary>
        public void NotifyScanChanged(bool canEdited = true, bool isFindTag = false) {
            _canEdited = canEdited;
            UpdateUI(false, isFindTag);
        }

        /// <summary>
        /// Rebuilds with resetItem true and find mode off, so the EPC is cleared, the password
        /// returns to its default, and both rows are shown.
        /// </summary>
        public void NotifyLoginChanged(bool isLogin) {
            _isLogin = isLogin;
            UpdateUI(true);
        }

        /// <summary>
        /// Needs both the EPC row and the password row in ReadTagProperty, because each Update call
        /// looks up its row there.
        /// </summary>
        public void ResetItem() {
            _epc = string.Empty;
            _accessPassword = "00000000";

            Update(ConfigID.TagOperationEPC, _epc);
            Update(ConfigID.TagOperationAccessPassword, _accessPassword);
        }

        private void ResetUI() {
            Release(true);
        }

        private void Release(bool resetUI = false) {
            Release(ReadTagProperty, resetUI);
        }

        /// <summary>
        /// Unhooks every row first. When resetUI is true it also clears the collection on the UI
        /// thread, because the view is bound to it. Dispose calls this without resetUI, so the rows
        /// stay in place.
        /// </summary>
        private void Release(CompositeCollection compositeCollection, bool resetUI) {
            foreach (var item in compositeCollection) {
                ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
            }
            if (resetUI) {
                Application.Current.Dispatcher.Invoke(() => {
                    compositeCollection.Clear();
                });
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only Dispose(true) unhooks the rows; when the finalizer calls Dispose(false), the rows
        /// are left as they are.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    Release();
                }

                _disposed = true;
            }
        }
    }
}
