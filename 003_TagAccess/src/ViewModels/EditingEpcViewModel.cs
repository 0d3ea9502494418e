/*
 * Backs a tag-editing view that shows five tag memory fields (TID, EPC, User, Access, Kill) as
 * rows, keeps their text and last result codes in private fields, and sends write requests to the
 * shared TagOperationsViewModel. UpdateUI rebuilds the rows in EditingEpcProperty whenever the
 * connection or login state changes. A rebuild first unhooks and clears the old rows, then creates
 * new ones from the stored fields, so typed values survive unless a reset is requested. Edits made
 * in a row arrive in OnPropertyChangeEvent, are forwarded upward tagged as EditingEpc, and are
 * stored back into the fields and rows. The four writable fields get Property rows only while both
 * connected and logged in, the same state in which AdminEnabled can be true.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;

namespace TagAccess.ViewModels
{
    public class EditingEpcViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Most recent read-tag EPC and access password; set only through UpdateReadTagData.
        /// </summary>
        private string _readTagEPC = string.Empty;
        private string _readTagAccessPassword = string.Empty;

        /// <summary>
        /// Current text of each memory field. InitProperties seeds new rows from these, which is
        /// how values carry across a rebuild of the rows.
        /// </summary>
        private string _tid = string.Empty;
        private string _epc = string.Empty;
        private string _user = string.Empty;
        private string _access = string.Empty;
        private string _kill = string.Empty;

        /// <summary>
        /// Last write result per field, shown through the row's ResultCode. ResetResultCode clears
        /// them, and InitProperties copies them into new rows.
        /// </summary>
        private string _tidResultCode = string.Empty;
        private string _epcResultCode = string.Empty;
        private string _userResultCode = string.Empty;
        private string _accessResultCode = string.Empty;
        private string _killResultCode = string.Empty;

        /// <summary>
        /// Rows bound by the view, created on first access. Every item is cast to BaseProperty
        /// throughout this class, so only BaseProperty objects may be added.
        /// </summary>
        private CompositeCollection _editingEpcProperty;
        public CompositeCollection EditingEpcProperty => _editingEpcProperty ?? (_editingEpcProperty = new CompositeCollection());

        /// <summary>
        /// Becomes true on the first OnLoaded. From then on, UpdateUI re-hooks the handlers of the
        /// rows it rebuilds.
        /// </summary>
        private bool _loaded;
        private bool _isLogin;
        private bool _isConnected;
        private TagOperationsViewModel _tagOperationsViewModel;
        private TagOperationOptions _tagOperationOptions;

        private bool _adminEnabled;
        public bool AdminEnabled
        {
            // The setter accepts a value only while both connected and logged in; in any other
            // state it forces false. For example, UpdateConnectState(Connected) passes true, but
            // with _isLogin still false the else branch keeps it false. A later
            // NotifyLoginChanged(true) then makes it true.
            set
            {
                if (_isConnected && _isLogin)
                {
                    if (_adminEnabled != value)
                    {
                        _adminEnabled = value;
                        NotifyPropertyChanged();
                    }
                }
                else
                {
                    if (_adminEnabled == true)
                    {
                        _adminEnabled = false;
                        NotifyPropertyChanged();
                    }
                }
            }

            get { return _adminEnabled; }
        }

        private Visibility _editingEpcViewVisibility;
        public Visibility EditingEpcViewVisibility
        {
            set
            {
                if (_editingEpcViewVisibility != value)
                {
                    _editingEpcViewVisibility = value;
                    NotifyPropertyChanged();
                }
            }

            get { return _editingEpcViewVisibility; }
        }

        private RelayCommand _writeEpcCommand;
        public ICommand WriteEpcCommand => _writeEpcCommand ?? (_writeEpcCommand = new RelayCommand(() =>
        {
            // An empty EPC is refused. The user is only told through a message dialog whose
            // callback does nothing, and no write is sent.
            if (string.IsNullOrEmpty(_epc))
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new()
                {
                    Description = General.Translate("ValueIsEmpty") + " [" + General.Translate("TagOperationEPC") + "]"
                };

                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) =>
                {
                });
                return;
            }

            // Old result codes are cleared before the write, so the rows show only the outcome of
            // this request once UpdateResultCode fills it in.
            ResetResultCode();
            _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationEPC, _epc);
        }));

        private RelayCommand _writeUserCommand;
        public ICommand WriteUserCommand => _writeUserCommand ?? (_writeUserCommand = new RelayCommand(() =>
        {
            // Same empty check and write as the EPC command, for the User field.
            if (string.IsNullOrEmpty(_user))
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new()
                {
                    Description = General.Translate("ValueIsEmpty") + " [" + General.Translate("TagOperationUser") + "]"
                };

                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) =>
                {
                });
                return;
            }

            ResetResultCode();
            _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationUser, _user);
        }));

        private RelayCommand _writeAccessCommand;
        public ICommand WriteAccessCommand => _writeAccessCommand ?? (_writeAccessCommand = new RelayCommand(() =>
        {
            // Same empty check and write as the EPC command, for the Access field.
            if (string.IsNullOrEmpty(_access))
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new()
                {
                    Description = General.Translate("ValueIsEmpty") + " [" + General.Translate("TagOperationAccess") + "]"
                };

                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) =>
                {
                });
                return;
            }

            ResetResultCode();
            _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationAccess, _access);
        }));

        private RelayCommand _writeKillCommand;
        public ICommand WriteKillCommand => _writeKillCommand ?? (_writeKillCommand = new RelayCommand(() =>
        {
            // Same empty check and write as the EPC command, for the Kill field.
            if (string.IsNullOrEmpty(_kill))
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new()
                {
                    Description = General.Translate("ValueIsEmpty") + " [" + General.Translate("TagOperationKill") + "]"
                };

                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) =>
                {
                });
                return;
            }

            ResetResultCode();
            _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationKill, _kill);
        }));

        private RelayCommand _writeAllCommand;
        public ICommand WriteAllCommand => _writeAllCommand ?? (_writeAllCommand = new RelayCommand(() =>
        {
            // Writes each non-empty field in the fixed order EPC, User, Access, Kill. Names of
            // empty fields are collected instead, so one empty field does not stop the others from
            // being written.
            ResetResultCode();
            // Example: with User and Kill empty, message becomes the translated User name, then
            // "User, Kill" (translated). The EPC and Access writes have already been issued by the
            // time the dialog shows.
            string message = string.Empty;

            if (string.IsNullOrEmpty(_epc))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = General.Translate("TagOperationEPC");
                }
                else
                {
                    message = message + ", " + General.Translate("TagOperationEPC");
                }
            }
            else
            {
                _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationEPC, _epc);
            }

            if (string.IsNullOrEmpty(_user))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = General.Translate("TagOperationUser");
                }
                else
                {
                    message = message + ", " + General.Translate("TagOperationUser");
                }
            }
            else
            {
                _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationUser, _user);
            }

            if (string.IsNullOrEmpty(_access))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = General.Translate("TagOperationAccess");
                }
                else
                {
                    message = message + ", " + General.Translate("TagOperationAccess");
                }
            }
            else
            {
                _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationAccess, _access);
            }

            if (string.IsNullOrEmpty(_kill))
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = General.Translate("TagOperationKill");
                }
                else
                {
                    message = message + ", " + General.Translate("TagOperationKill");
                }
            }
            else
            {
                _tagOperationsViewModel.TagOperationWrite(ConfigID.TagOperationKill, _kill);
            }

            // The dialog appears after all writes were issued, and only if at least one field was
            // empty.
            if (!string.IsNullOrEmpty(message))
            {
                IDialogService dialogService = new DialogService();
                MessageDialogViewModel vm = new()
                {
                    Description = General.Translate("ValueIsEmptySettingFailed") + " \n [" + message + "]"
                };

                dialogService.ShowDialog(General.Translate("HomeTitle"), vm, (result) =>
                {
                });
            }
        }));

        private RelayCommand _optionsCommand;
        public ICommand OptionsCommand => _optionsCommand ?? (_optionsCommand = new RelayCommand(() =>
        {
            // The dialog starts from the text form of the options currently held.
            IDialogService dialogService = new DialogService();
            TagOperationOptionsDialogViewModel vm = new()
            {
                Settings = _tagOperationOptions.ToString()
            };

            dialogService.ShowDialog(General.Translate("ReadWriteOptions"), vm, (result) =>
            {
                // The dialog result is a string parsed as bool. On true, the fields and result
                // codes are emptied and the edited settings go out as a TagOperationOptions event.
                // _tagOperationOptions itself stays unchanged here; Update replaces it.
                if (bool.Parse(result))
                {
                    ResetItem();
                    ResetResultCode();

                    PropertyChangeEventArgs e = new(ConfigID.TagOperationOptions, vm.Settings);
                    e.ConfigType = TagAccessConfigType.TagOperationOptions;
                    TriggerPropertyChangeEvent(e);
                }
            });
        }));

        /// <summary>
        /// UpdateUI runs here before the view has loaded; its UpdateValue calls already attach the
        /// change handlers, and OnLoaded attaches them without doubling.
        /// </summary>
        public EditingEpcViewModel(TagOperationsViewModel TagOperationsViewModel, TagOperationOptions tagOperationOptions) : base()
        {
            // Used by every write command. The options object is read only when OptionsCommand
            // opens its dialog.
            _tagOperationsViewModel = TagOperationsViewModel;
            _tagOperationOptions = tagOperationOptions;
            UpdateUI();
        }

        ~EditingEpcViewModel()
        {
            // The finalizer path passes false, so it only marks the object disposed and touches no
            // handlers.
            Dispose(false);
        }

        protected override void OnLoaded()
        {
            // Only the first load hooks the rows here. Later rebuilds are hooked inside UpdateUI,
            // because _loaded is then true.
            if (_loaded == false)
            {
                foreach (var item in EditingEpcProperty)
                {
                    ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }

        public void UpdateConnectState(ConnectState connectState)
        {
            // The connection flag is stored before AdminEnabled is set, because the setter reads
            // it. UpdateUI without reset keeps the typed values while the rows switch between
            // Property and ItemProperty.
            _isConnected = connectState == ConnectState.Connected;
            AdminEnabled = _isConnected;
            UpdateUI();
        }

        public void UpdateUI(bool resetItem = false)
        {
            // Old rows are unhooked and removed first, so no stale row keeps calling
            // OnPropertyChangeEvent.
            ResetUI();
            // New rows are built from the stored fields, including their result codes.
            Dictionary<ConfigID, BaseProperty> properties = InitProperties();

            // Invoke runs synchronously on the UI thread that owns the bound collection. The rows
            // therefore exist before the UpdateValue or ResetItem calls below search for them. The
            // order of the adds fixes the display order.
            Application.Current.Dispatcher.Invoke(() =>
            {
                EditingEpcProperty.Add(properties[ConfigID.TagOperationTID]);
                EditingEpcProperty.Add(properties[ConfigID.TagOperationEPC]);
                EditingEpcProperty.Add(properties[ConfigID.TagOperationUser]);
                EditingEpcProperty.Add(properties[ConfigID.TagOperationAccess]);
                EditingEpcProperty.Add(properties[ConfigID.TagOperationKill]);
            });

            // A reset empties all fields and result codes. Otherwise each stored value is written
            // back into its new row, which also attaches that row's handler.
            if (resetItem)
            {
                ResetItem();
                ResetResultCode();
            }
            else
            {
                UpdateValue(ConfigID.TagOperationTID, _tid);
                UpdateValue(ConfigID.TagOperationEPC, _epc);
                UpdateValue(ConfigID.TagOperationUser, _user);
                UpdateValue(ConfigID.TagOperationAccess, _access);
                UpdateValue(ConfigID.TagOperationKill, _kill);
            }

            NotifyPropertyChanged(nameof(EditingEpcProperty));

            // Before the first load, the handlers attached by UpdateValue stay as they are. After
            // it, every row is hooked once more here, with removal first so none is counted twice.
            if (_loaded)
            {
                foreach (var item in EditingEpcProperty)
                {
                    ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
                    ((BaseProperty)item).PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        public void UpdateReadTagData(string epc, string accessPassword)
        {
            // Only records the values; the displayed rows are not touched.
            _readTagEPC = epc;
            _readTagAccessPassword = accessPassword;
        }

        public void UpdateValue(ConfigID id, string value)
        {
            // Linear search by ID. For the five tag IDs, the block below uses the found row, so
            // that row must already be in the collection.
            BaseProperty baseProperty = null;

            foreach (BaseProperty t in EditingEpcProperty)
            {
                if (t.ID == id)
                {
                    baseProperty = t;
                    break;
                }
            }

            // Maps each of the five tag IDs to the field it backs. Any other ID leaves the fields
            // unchanged.
            Dictionary<ConfigID, Action<string>> dic = new()
            {
                { ConfigID.TagOperationTID, new Action<string>((string s) =>
                    {
                        _tid = s;
                    })
                },
                { ConfigID.TagOperationEPC, new Action<string>((string t) =>
                    {
                        _epc = t;
                    })
                },
                { ConfigID.TagOperationUser, new Action<string>((string u) =>
                    {
                        _user = u;
                    })
                },
                { ConfigID.TagOperationAccess, new Action<string>((string x) =>
                    {
                        _access = x;
                    })
                },
                { ConfigID.TagOperationKill, new Action<string>((string @as) =>
                    {
                        _kill = @as;
                    })
                }
            };

            if (dic.ContainsKey(id))
            {
                dic[id].Invoke(value);
            }

            // Only the five tag IDs rewrite a row; any other ID skips this block.
            if (id == ConfigID.TagOperationEPC || // EPC
               id == ConfigID.TagOperationTID || // TID
               id == ConfigID.TagOperationUser || // User
               id == ConfigID.TagOperationAccess || // Access
               id == ConfigID.TagOperationKill) // Kill
            {
                // The handler is detached while the setting is rewritten and the row reinserted
                // through General.ReInsertProperty, then reattached. The row ends with exactly one
                // subscription.
                baseProperty.PropertyChangeEvent -= OnPropertyChangeEvent;

                baseProperty.Setting.RealValue = value;
                // The value list is emptied before adding, so the row holds a single entry, the
                // new value.
                baseProperty.Setting.ValueDictionary.Clear();
                baseProperty.Setting.Add(value);

                General.ReInsertProperty(EditingEpcProperty, baseProperty);
                NotifyPropertyChanged(nameof(EditingEpcProperty));

                baseProperty.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }

        public void UpdateResultCode(ConfigID id, string resultCode)
        {
            BaseProperty baseProperty = null;

            foreach (BaseProperty t in EditingEpcProperty)
            {
                if (t.ID == id)
                {
                    baseProperty = t;
                    break;
                }
            }

            // Each action ignores its argument and stores the captured resultCode, which is the
            // same value passed to Invoke.
            Dictionary<ConfigID, Action<string>> dic = new()
            {
                { ConfigID.TagOperationTID, new Action<string>((string value) =>
                    {
                        _tidResultCode = resultCode;
                    })
                },
                { ConfigID.TagOperationEPC, new Action<string>((string value) =>
                    {
                        _epcResultCode = resultCode;
                    })
                },
                { ConfigID.TagOperationUser, new Action<string>((string value) =>
                    {
                        _userResultCode = resultCode;
                    })
                },
                { ConfigID.TagOperationAccess, new Action<string>((string value) =>
                    {
                        _accessResultCode = resultCode;
                    })
                },
                { ConfigID.TagOperationKill, new Action<string>((string value) =>
                    {
                        _killResultCode = resultCode;
                    })
                }
            };

            if (dic.ContainsKey(id))
            {
                dic[id].Invoke(resultCode);
            }

            // Same five-ID guard as in UpdateValue; the row found above is used here.
            if (id == ConfigID.TagOperationEPC || // EPC
               id == ConfigID.TagOperationTID || // TID
               id == ConfigID.TagOperationUser || // User
               id == ConfigID.TagOperationAccess || // Access
               id == ConfigID.TagOperationKill) // Kill
            {
                baseProperty.PropertyChangeEvent -= OnPropertyChangeEvent;

                // Only the result code changes; the row's value stays as it was.
                baseProperty.Setting.ResultCode = resultCode;
                General.ReInsertProperty(EditingEpcProperty, baseProperty);
                NotifyPropertyChanged(nameof(EditingEpcProperty));

                baseProperty.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }

        public void Update(TagOperationOptions tagOperationOptions)
        {
            // Replaces the options that the next OptionsCommand dialog starts from.
            _tagOperationOptions = tagOperationOptions;
        }

        private Dictionary<ConfigID, BaseProperty> InitProperties()
        {
            // Builds one setting per field from the stored value and result code, then wraps each
            // setting in a row type.
            Dictionary<ConfigID, BaseProperty> dicProperty = new();
            Dictionary<ConfigID, BaseSetting> dicSetting = new();

            BaseSetting item = new()
            {
                ID = ConfigID.TagOperationTID,
                Name = General.Translate("TagOperationTID"),
                ResultCode = _tidResultCode,
                RealValue = _tid,
            };
            dicSetting.Add(item.ID, item);

            item = new()
            {
                ID = ConfigID.TagOperationEPC,
                Name = General.Translate("TagOperationEPC"),
                ResultCode = _epcResultCode,
                RealValue = _epc,
            };
            dicSetting.Add(item.ID, item);

            item = new()
            {
                ID = ConfigID.TagOperationUser,
                Name = General.Translate("TagOperationUser"),
                ResultCode = _userResultCode,
                RealValue = _user,
            };
            dicSetting.Add(item.ID, item);

            item = new()
            {
                ID = ConfigID.TagOperationAccess,
                Name = General.Translate("TagOperationAccess"),
                ResultCode = _accessResultCode,
                RealValue = _access,
            };
            dicSetting.Add(item.ID, item);

            item = new()
            {
                ID = ConfigID.TagOperationKill,
                Name = General.Translate("TagOperationKill"),
                ResultCode = _killResultCode,
                RealValue = _kill,
            };
            dicSetting.Add(item.ID, item);

            // TID always gets an ItemProperty, whatever the login or connection state.
            ItemProperty itemProperty = new(dicSetting[ConfigID.TagOperationTID]);
            dicProperty.Add(itemProperty.ID, itemProperty);

            // The same condition that AdminEnabled checks chooses Property rows for EPC, User,
            // Access and Kill; otherwise they get ItemProperty rows.
            if (_isLogin && _isConnected)
            {
                Property property = new(dicSetting[ConfigID.TagOperationEPC]);
                dicProperty.Add(property.ID, property);

                property = new(dicSetting[ConfigID.TagOperationUser]);
                dicProperty.Add(property.ID, property);

                property = new(dicSetting[ConfigID.TagOperationAccess]);
                dicProperty.Add(property.ID, property);

                property = new(dicSetting[ConfigID.TagOperationKill]);
                dicProperty.Add(property.ID, property);
            }
            else
            {
                ItemProperty tmpItemProperty = new(dicSetting[ConfigID.TagOperationEPC]);
                dicProperty.Add(tmpItemProperty.ID, tmpItemProperty);

                tmpItemProperty = new(dicSetting[ConfigID.TagOperationUser]);
                dicProperty.Add(tmpItemProperty.ID, tmpItemProperty);

                tmpItemProperty = new(dicSetting[ConfigID.TagOperationAccess]);
                dicProperty.Add(tmpItemProperty.ID, tmpItemProperty);

                tmpItemProperty = new(dicSetting[ConfigID.TagOperationKill]);
                dicProperty.Add(tmpItemProperty.ID, tmpItemProperty);
            }

            return dicProperty;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            // The event is tagged as EditingEpc and forwarded before any local state changes.
            e.ConfigType = TagAccessConfigType.EditingEpc;
            TriggerPropertyChangeEvent(e);

            // For each changed entry, the matching field is stored, the row is rewritten through
            // UpdateValue, and all result codes are cleared. TID has no case in the switch, but
            // UpdateValue still stores it in _tid.
            foreach (var item in e.Properties)
            {
                switch (item.Key)
                {
                    case ConfigID.TagOperationEPC:
                        _epc = item.Value;
                        break;
                    case ConfigID.TagOperationUser:
                        _user = item.Value;
                        break;
                    case ConfigID.TagOperationAccess:
                        _access = item.Value;
                        break;
                    case ConfigID.TagOperationKill:
                        _kill = item.Value;
                        break;
                };

                UpdateValue(item.Key, item.Value);
                ResetResultCode();
            }
        }

        public void NotifyLoginChanged(bool isLogin)
        {
            // Login is stored before AdminEnabled because the setter reads it. Unlike a connection
            // change, a login change rebuilds with reset, so all fields and result codes are
            // emptied.
            _isLogin = isLogin;
            AdminEnabled = _isLogin;
            UpdateUI(true);
        }

        public void ResetItem()
        {
            // Fields are cleared first, then pushed into the rows through UpdateValue, which needs
            // the rows to exist.
            _tid = string.Empty;
            _epc = string.Empty;
            _user = string.Empty;
            _access = string.Empty;
            _kill = string.Empty;

            UpdateValue(ConfigID.TagOperationTID, _tid);
            UpdateValue(ConfigID.TagOperationEPC, _epc);
            UpdateValue(ConfigID.TagOperationUser, _user);
            UpdateValue(ConfigID.TagOperationAccess, _access);
            UpdateValue(ConfigID.TagOperationKill, _kill);
        }

        public void ResetResultCode()
        {
            // Codes are cleared first, then pushed into every row through UpdateResultCode, which
            // needs the rows to exist.
            _tidResultCode = string.Empty;
            _epcResultCode = string.Empty;
            _userResultCode = string.Empty;
            _accessResultCode = string.Empty;
            _killResultCode = string.Empty;

            UpdateResultCode(ConfigID.TagOperationTID, _tidResultCode);
            UpdateResultCode(ConfigID.TagOperationEPC, _epcResultCode);
            UpdateResultCode(ConfigID.TagOperationUser, _userResultCode);
            UpdateResultCode(ConfigID.TagOperationAccess, _accessResultCode);
            UpdateResultCode(ConfigID.TagOperationKill, _killResultCode);
        }

        private void ResetUI()
        {
            // Unhooks the handlers and also empties the collection.
            Release(true);
        }

        private void Release(bool resetUI = false)
        {
            // Called without an argument, this only detaches handlers and leaves the rows in
            // place.
            Release(EditingEpcProperty, resetUI);
        }

        private void Release(CompositeCollection compositeCollection, bool resetUI)
        {
            foreach (var item in compositeCollection)
            {
                ((BaseProperty)item).PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                // Clearing is marshalled to the UI thread because the view binds to this
                // collection.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    compositeCollection.Clear();
                });
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed once the handlers have been released.
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated calls do nothing.
            if (!_disposed)
            {
                // Only an explicit Dispose detaches handlers; the finalizer path skips Release.
                if (disposing)
                {
                    Release();
                }

                _disposed = true;
            }
        }
    }
}
