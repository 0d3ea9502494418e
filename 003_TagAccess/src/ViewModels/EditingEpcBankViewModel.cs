/*
 * Drives a WPF panel of five drop-down lists (TID, EPC, User, Access, Kill), each offering
 * NoChanged, UnLock, Lock or PermaLock, and turns the choices into one lock request.
 * InitProperties builds the combo-box models from the five selection fields and their result-code
 * fields, and UpdateUI places them in EditingEpcBankProperty in a fixed order. OnLoaded, or
 * UpdateUI once loaded, hooks each model to OnPropertyChangeEvent. A user edit passes through that
 * handler into the selection fields, is forwarded upward, refreshes the edited list and clears all
 * result codes. ExecuteCommand later reads the fields, asks for confirmation and hands them to the
 * TagOperationsViewModel given to the constructor. Result codes return through UpdateResultCode,
 * and connection and login state arrive through UpdateConnectState and NotifyLoginChanged to gate
 * AdminEnabled.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using evroBex;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Utilities;
using TagAccess.Services;
using TagAccess.ViewModels.Dialog;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Implements IDisposable so an owner can detach the handler from the five properties. The
    /// finalizer path only marks the object disposed.
    /// </summary>
    public class EditingEpcBankViewModel : BaseViewModel, IDisposable
    {
        #region Private Properties
        // 輸入決定 UI 顯示組合的資訊
        private string _readTagEPC = string.Empty;
        /// <summary>
        /// Stored by UpdateReadTagData together with the EPC.
        /// </summary>
        private string _readTagAccessPassword = string.Empty;

        // 編輯實際間面顯示的模型資料
        private CompositeCollection? _editingEpcBankProperty;

        // UI 顯示狀態
        private Visibility _editingEpcBankViewVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set by the first OnLoaded call. Until then UpdateUI builds the properties without
        /// subscribing; afterwards UpdateUI must subscribe itself, because OnLoaded will not do it
        /// again.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Both flags must be true for AdminEnabled to accept true. Each is set by its own public
        /// method.
        /// </summary>
        private bool _isLogin, _isConnected;

        /// <summary>
        /// Receives the lock request built by ExecuteCommand. It is supplied by the constructor and
        /// never replaced.
        /// </summary>
        private TagOperationsViewModel _tagOperationsViewModel;
        #endregion Private Properties
        #region Constructor and Destructor
        /// <summary>
        /// Builds the five properties at once so the collection is filled before the view binds.
        /// Hooking is left to OnLoaded because _loaded is still false here.
        /// </summary>
        public EditingEpcBankViewModel(TagOperationsViewModel TagOperationsViewModel)
        {
            _tagOperationsViewModel = TagOperationsViewModel;

            // 視情況更新顯示
            UpdateUI();
        }
        /// <summary>
        /// Runs only if Dispose was never called. Passing false skips Release, so no handlers are
        /// touched from the finalizer thread.
        /// </summary>
        ~EditingEpcBankViewModel()
        {
            Dispose(false);
        }
        protected override void OnLoaded()
        {
            // The guard keeps repeated loads from adding the handler to the same items again,
            // which would run OnPropertyChangeEvent more than once per edit.
            if (!_loaded)
            {
                foreach (BaseProperty item in this.EditingEpcBankProperty)
                {
                    item.PropertyChangeEvent += OnPropertyChangeEvent;
                }

                _loaded = true;
            }
        }
        #endregion Constructor and Destructor
        #region Public Properties UI
        // 編輯實際間面顯示的模型資料
        public CompositeCollection EditingEpcBankProperty => _editingEpcBankProperty ?? (_editingEpcBankProperty = new CompositeCollection());

        /// <summary>
        /// 是否允許管理操作
        /// </summary>
        public bool AdminEnabled
        {
            get => _adminEnabled;
            // Accepts the incoming value only when connected and logged in; otherwise any value,
            // even true, collapses to false. Example: after UpdateConnectState(Connected) with no
            // login yet, the true passed in lands in the else branch and the flag stays false. A
            // later NotifyLoginChanged(true) passes true with both flags set, so it becomes true.
            set
            {
                if (_isConnected && _isLogin)
                {
                    if (_adminEnabled != value)
                    {
                        _adminEnabled = value;
                        NotifyPropertyChanged("AdminEnabled");
                    }
                }
                else
                {
                    // Raises a change only when the flag actually drops from true, so repeated
                    // denials stay silent.
                    if (_adminEnabled)
                    {
                        _adminEnabled = false;
                        NotifyPropertyChanged("AdminEnabled");
                    }
                }
            }
        }
        private bool _adminEnabled;

        public Visibility EditingEpcBankViewVisibility
        {
            get => _editingEpcBankViewVisibility;
            set
            {
                // Notifies only on a real change of visibility.
                if (_editingEpcBankViewVisibility != value)
                {
                    _editingEpcBankViewVisibility = value;
                    NotifyPropertyChanged("EditingEpcBankViewVisibility");
                }
            }
        }
        #endregion Public Properties UI

        #region Public Commands
        public ICommand ExecuteCommand
        {
            get
            {
                // Created once and cached in _executeCommand. The body checks the read EPC,
                // summarises the chosen changes, and sends them on only after the user confirms.
                return _executeCommand ?? (_executeCommand = new RelayCommand(() =>
                {
                    // Stops with a message when the EPC given to UpdateReadTagData is empty or
                    // only whitespace. The dialog callback ignores its result.
                    if (_readTagEPC.Trim().Length == 0)
                    {
                        DialogService dialogService = new DialogService();
                        var dialogViewModel = new MessageDialogViewModel() { Description = $"{General.Translate("NameIsEmpty")} [{General.Translate("TagOperationEPC")}]" };
                        dialogService.ShowDialog(General.Translate("HomeTitle"), dialogViewModel, (result) =>
                        {
                        });
                        return;
                    }

                    bool hasChangedSetting = false;
                    // Each option still at NoChanged is left out of the text. Example: with _user
                    // = "Lock" and the rest NoChanged, the text is the confirmation line plus one
                    // "User → Lock" line, and hasChangedSetting becomes true.
                    string description = $"{General.Translate("ConfirmLockTag")} [{_readTagEPC}]";

                    if (_tid != "NoChanged")
                    {
                        description += $"\n\n{General.Translate("TagOperationTID")} → {_tid}";
                        hasChangedSetting = true;
                    }
                    if (_epc != "NoChanged")
                    {
                        description += $"\n\n{General.Translate("TagOperationEPC")} → {_epc}";
                        hasChangedSetting = true;
                    }
                    if (_user != "NoChanged")
                    {
                        description += $"\n\n{General.Translate("TagOperationUser")} → {_user}";
                        hasChangedSetting = true;
                    }
                    if (_access != "NoChanged")
                    {
                        description += $"\n\n{General.Translate("TagOperationAccess")} → {_access}";
                        hasChangedSetting = true;
                    }
                    if (_kill != "NoChanged")
                    {
                        description += $"\n\n{General.Translate("TagOperationKill")} → {_kill}";
                        hasChangedSetting = true;
                    }

                    // When nothing has changed, the lock request is never sent and only the
                    // NoChangedSettings notice is shown.
                    if (hasChangedSetting)
                    {
                        DialogService dialogService = new DialogService();
                        bool dialogReslut = false;
                        var dialogViewModel = new MessageDialogViewModel() { Description = description, ShowCancel = true };
                        dialogService.ShowDialog(General.Translate("HomeTitle"), dialogViewModel, (result) =>
                        {
                            // The dialog returns its choice as a string. bool.Parse turns it into
                            // the confirm flag, accepting "true" or "false" in any letter case and
                            // throwing on any other text.
                            dialogReslut = bool.Parse(result);

                            if (dialogReslut)
                            {
                                // All five entries are sent, including those still at NoChanged,
                                // so the request always carries one value for each ConfigID from
                                // TID to Kill.
                                Dictionary<ConfigID, string> lockOptions = new Dictionary<ConfigID, string>();

                                lockOptions.Add(ConfigID.TagOperationTID, _tid);
                                lockOptions.Add(ConfigID.TagOperationEPC, _epc);
                                lockOptions.Add(ConfigID.TagOperationUser, _user);
                                lockOptions.Add(ConfigID.TagOperationAccess, _access);
                                lockOptions.Add(ConfigID.TagOperationKill, _kill);

                                _tagOperationsViewModel.TagOperationLock(lockOptions);
                            }
                        });
                    }
                    else
                    {
                        DialogService dialogService = new DialogService();
                        // Falls back to an empty description if the translation is null.
                        var dialogViewModel = new MessageDialogViewModel() { Description = General.Translate("NoChangedSettings") ?? "" };
                        dialogService.ShowDialog(General.Translate("HomeTitle"), dialogViewModel, (result) =>
                        {
                        });                        
                    }

                }));
            }
        }
        private RelayCommand? _executeCommand;
        #endregion Public Commands

        #region Property 對應值
        /// <summary>
        /// Current selection for each list. "NoChanged" is the default and must match the option
        /// key added in InitProperties, since ExecuteCommand compares against this exact text.
        /// </summary>
        private string _tid = "NoChanged";
        private string _epc = "NoChanged";
        private string _user = "NoChanged";
        private string _access = "NoChanged";
        private string _kill = "NoChanged";
        #endregion Property 對應值

        #region Result Code 對應值
        /// <summary>
        /// Last result code for each list. Keeping it here lets a rebuild in InitProperties show it
        /// again; ResetResultCode empties all five.
        /// </summary>
        private string _tidResultCode = string.Empty;
        private string _epcResultCode = string.Empty;
        private string _userResultCode = string.Empty;
        private string _accessResultCode = string.Empty;
        private string _killResultCode = string.Empty;
        #endregion Result Code 對應值

        #region Public Methods
        /// <summary>
        /// Passing the connection flag into AdminEnabled lets the setter combine it with the login
        /// flag. A disconnect always forces false.
        /// </summary>
        public void UpdateConnectState(ConnectState connectState)
        {
            _isConnected = connectState == ConnectState.Connected;
            AdminEnabled = _isConnected;
        }

        /// <summary>
        /// Rebuilds the panel from the current selection and result-code fields. ResetUI unhooks
        /// and clears the old items, InitProperties creates fresh ones added in the order TID, EPC,
        /// User, Access, Kill, and the notification lets bindings pick up the refilled collection.
        /// </summary>
        public void UpdateUI()
        {
            // UI 重置
            ResetUI();
            Dictionary<ConfigID, BaseProperty> viewModelProperties = InitProperties();
            EditingEpcBankProperty.Add(viewModelProperties[ConfigID.TagOperationTID]);
            EditingEpcBankProperty.Add(viewModelProperties[ConfigID.TagOperationEPC]);
            EditingEpcBankProperty.Add(viewModelProperties[ConfigID.TagOperationUser]);
            EditingEpcBankProperty.Add(viewModelProperties[ConfigID.TagOperationAccess]);
            EditingEpcBankProperty.Add(viewModelProperties[ConfigID.TagOperationKill]);
            NotifyPropertyChanged("EditingEpcBankProperty");

            // 重新綁定
            if (_loaded)
            {
                // Runs only after the view has loaded. Before that, OnLoaded does the hooking, and
                // doing both would attach the handler twice.
                foreach (BaseProperty item in this.EditingEpcBankProperty)
                {
                    item.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// Takes a result code for one list and stores it in the matching field, so a later rebuild
        /// keeps it. It then writes the code into that property's setting and reinserts the item in
        /// the collection.
        /// </summary>
        public void UpdateResultCode(ConfigID id, string resultCode)
        {
            BaseProperty? foundViewModelProperty = null;
            foreach (BaseProperty viewModelProperty in this.EditingEpcBankProperty)
            {
                if (viewModelProperty.ID == id)
                {
                    foundViewModelProperty = viewModelProperty;
                    break;
                }
            }

            // Maps each ConfigID to its field. An ID outside the five has no entry and leaves
            // every field untouched.
            Dictionary<ConfigID, Action<string>> updateActions = new Dictionary<ConfigID, Action<string>>()
            {
                [ConfigID.TagOperationTID] = (value) => _tidResultCode = resultCode,
                [ConfigID.TagOperationEPC] = (value) => _epcResultCode = resultCode,
                [ConfigID.TagOperationUser] = (value) => _userResultCode = resultCode,
                [ConfigID.TagOperationAccess] = (value) => _accessResultCode = resultCode,
                [ConfigID.TagOperationKill] = (value) => _killResultCode = resultCode,
            };
            if (updateActions.ContainsKey(id))
            {
                updateActions[id](resultCode);
            }

            // Passes for any ID whose enum value lies between TagOperationTID and TagOperationKill
            // inclusive, so it depends on the declared order of those ConfigID members.
            if (id == ConfigID.TagOperationEPC ||
                (ConfigID.TagOperationTID <= id && id <= ConfigID.TagOperationKill))
            {
                // The handler is detached around the update so that any PropertyChangeEvent raised
                // while ResultCode is set or the item is reinserted does not run
                // OnPropertyChangeEvent, which would clear the result codes again.
                foundViewModelProperty.PropertyChangeEvent -= OnPropertyChangeEvent;
                foundViewModelProperty.Setting.ResultCode = resultCode;
                General.ReInsertProperty(EditingEpcBankProperty, foundViewModelProperty);
                NotifyPropertyChanged("EditingEpcBankProperty");
                foundViewModelProperty.PropertyChangeEvent += OnPropertyChangeEvent;
            }
        }

        /// <summary>
        /// Stores the read tag's EPC, which ExecuteCommand checks and shows in its confirmation
        /// text.
        /// </summary>
        public void UpdateReadTagData(string epc, string accessPassword)
        {
            _readTagEPC = epc;
            _readTagAccessPassword = accessPassword;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// 根據對應的 ConfigID 更新 UI 上的數值
        /// </summary>
        /// <param name="id"></param>
        private void Update(ConfigID id)
        {
            // Copies the selection field for id into its property's RealValue and reinserts the
            // item. The handler is detached meanwhile, so an event raised by the write cannot
            // re-enter OnPropertyChangeEvent.
            BaseProperty? foundViewModelProperty = null;
            foreach (BaseProperty viewModelProperty in this.EditingEpcBankProperty)
            {
                if (viewModelProperty.ID == id)
                {
                    foundViewModelProperty = viewModelProperty;
                    break;
                }
            }
            foundViewModelProperty.PropertyChangeEvent -= OnPropertyChangeEvent;

            switch (id)
            {
                case ConfigID.TagOperationTID:
                    foundViewModelProperty.Setting.RealValue = _tid;
                    break;
                case ConfigID.TagOperationEPC:
                    foundViewModelProperty.Setting.RealValue = _epc;
                    break;
                case ConfigID.TagOperationUser:
                    foundViewModelProperty.Setting.RealValue = _user;
                    break;
                case ConfigID.TagOperationAccess:
                    foundViewModelProperty.Setting.RealValue = _access;
                    break;
                case ConfigID.TagOperationKill:
                    foundViewModelProperty.Setting.RealValue = _kill;
                    break;
            }

            General.ReInsertProperty(this.EditingEpcBankProperty, foundViewModelProperty);
            NotifyPropertyChanged("EditingEpcBankProperty");
            foundViewModelProperty.PropertyChangeEvent += OnPropertyChangeEvent;
        }

        /// <summary>
        /// 初始化各組態屬性
        /// </summary>
        /// <returns></returns>
        private Dictionary<ConfigID, BaseProperty> InitProperties()
        {
            // Each of the five settings is seeded from its selection and result-code fields, so a
            // rebuild keeps the user's choice and the last result. The settings then become
            // combo-box properties keyed by ConfigID, which UpdateUI picks in order.
            var viewModelProperties = new Dictionary<ConfigID, BaseProperty>();

            // 設定各屬性應包含的設定範圍
            var settings = new Dictionary<ConfigID, BaseSetting>();

            // TID
            var tidSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationTID,
                Name = General.Translate("TagOperationTID"),
                ResultCode = _tidResultCode,
                RealValue = _tid,
            };
            // The four option keys shared by all five lists. TranslateValue is called only after
            // all four are added.
            tidSetting.Add("NoChanged");
            tidSetting.Add("UnLock");
            tidSetting.Add("Lock");
            tidSetting.Add("PermaLock");
            tidSetting.TranslateValue();
            settings.Add(tidSetting.ID, tidSetting);

            // EPC
            var epcSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationEPC,
                Name = General.Translate("TagOperationEPC"),
                ResultCode = _epcResultCode,
                RealValue = _epc
            };
            epcSetting.Add("NoChanged");
            epcSetting.Add("UnLock");
            epcSetting.Add("Lock");
            epcSetting.Add("PermaLock");
            epcSetting.TranslateValue();
            settings.Add(epcSetting.ID, epcSetting);

            // User
            var userSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationUser,
                Name = General.Translate("TagOperationUser"),
                ResultCode = _userResultCode,
                RealValue = _user,
            };
            userSetting.Add("NoChanged");
            userSetting.Add("UnLock");
            userSetting.Add("Lock");
            userSetting.Add("PermaLock");
            userSetting.TranslateValue();
            settings.Add(userSetting.ID, userSetting);

            // Access
            var accessSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationAccess,
                Name = General.Translate("TagOperationAccess"),
                ResultCode = _accessResultCode,
                RealValue = _access,
            };
            accessSetting.Add("NoChanged");
            accessSetting.Add("UnLock");
            accessSetting.Add("Lock");
            accessSetting.Add("PermaLock");
            accessSetting.TranslateValue();
            settings.Add(accessSetting.ID, accessSetting);

            // Kill
            var killSetting = new BaseSetting()
            {
                ID = ConfigID.TagOperationKill,
                Name = General.Translate("TagOperationKill"),
                ResultCode = _killResultCode,
                RealValue = _kill,
            };
            killSetting.Add("NoChanged");
            killSetting.Add("UnLock");
            killSetting.Add("Lock");
            killSetting.Add("PermaLock");
            killSetting.TranslateValue();
            settings.Add(killSetting.ID, killSetting);

            // 產產對應的下拉式模型
            var tidProperty = new ComboBoxProperty(settings[ConfigID.TagOperationTID]);
            // Each ValueDictionary entry becomes one item, with its value passed first and its key
            // second. SyncValue is called after the items are filled.
            foreach (var item in settings[ConfigID.TagOperationTID].ValueDictionary)
            {
                tidProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            tidProperty.SyncValue();
            viewModelProperties.Add(tidProperty.ID, tidProperty);

            var epcProperty = new ComboBoxProperty(settings[ConfigID.TagOperationEPC]);
            foreach (var item in settings[ConfigID.TagOperationEPC].ValueDictionary)
            {
                epcProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            epcProperty.SyncValue();
            viewModelProperties.Add(epcProperty.ID, epcProperty);

            var userProperty = new ComboBoxProperty(settings[ConfigID.TagOperationUser]);
            foreach (var item in settings[ConfigID.TagOperationUser].ValueDictionary)
            {
                userProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            userProperty.SyncValue();
            viewModelProperties.Add(userProperty.ID, userProperty);

            var accessProperty = new ComboBoxProperty(settings[ConfigID.TagOperationAccess]);
            foreach (var item in settings[ConfigID.TagOperationAccess].ValueDictionary)
            {
                accessProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            accessProperty.SyncValue();
            viewModelProperties.Add(accessProperty.ID, accessProperty);

            var killProperty = new ComboBoxProperty(settings[ConfigID.TagOperationKill]);
            foreach (var item in settings[ConfigID.TagOperationKill].ValueDictionary)
            {
                killProperty.Items.Add(new ItemCollection(item.Value, item.Key));
            }
            killProperty.SyncValue();
            viewModelProperties.Add(killProperty.ID, killProperty);

            return viewModelProperties;
        }

        /// <summary>
        /// 屬性值改變時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPropertyChangeEvent(object? sender, PropertyChangeEventArgs e)
        {
            // The config type is set before forwarding, so the upward handler receives the event
            // already marked as EditingEpcBank.
            e.ConfigType = TagAccessConfigType.EditingEpcBank;

            // 逕行觸發屬性變更事件交由上層同步更新視圖模型所以屬性值
            TriggerPropertyChangeEvent(e);

            // 根據對應的值更新顯示
            foreach (var item in e.Properties)
            {
                // Example: choosing Lock in the User list gives the entry (TagOperationUser,
                // "Lock"). _user becomes "Lock", Update refreshes that list, and every result code
                // is cleared, so results from an earlier lock no longer show beside a changed
                // choice.
                switch (item.Key)
                {
                    case ConfigID.TagOperationTID:
                        _tid = item.Value;
                        break;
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
                }

                Update(item.Key);
                ResetResultCode();
            }
        }

        /// <summary>
        /// Logging out always forces AdminEnabled to false. Logging in enables it only if the
        /// connection flag is already set.
        /// </summary>
        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            AdminEnabled = _isLogin;
        }

        /// <summary>
        /// Empties the five stored codes and pushes the empty text into each displayed property
        /// through UpdateResultCode, one ID at a time from TID to Kill.
        /// </summary>
        public void ResetResultCode()
        {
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
        #endregion Private Methods

        #region Helper

        /// <summary>
        /// Unhooks and clears the items. UpdateUI calls it before refilling.
        /// </summary>
        private void ResetUI()
        {
            Release(true);
        }

        /// <summary>
        /// By default the items stay in place and are only unhooked, which is what Dispose needs.
        /// </summary>
        private void Release(bool resetUI = false)
        {
            Release(this.EditingEpcBankProperty, resetUI);
        }
        private void Release(CompositeCollection compositeCollection, bool resetUI)
        {
            // Only BaseProperty items are unhooked; anything else in the collection is skipped.
            foreach (var item in compositeCollection)
            {
                if (item is BaseProperty property)
                {
                    property.PropertyChangeEvent -= OnPropertyChangeEvent;
                }
            }

            // Clearing goes through the application dispatcher and waits for it to finish, so the
            // collection bound to the view changes on the UI thread even when the call comes from
            // elsewhere.
            if (resetUI)
            {
                // 重置建構時的畫面顯示
                Application.Current.Dispatcher.Invoke(() => compositeCollection.Clear());
            }
        }
        #endregion Helper

        #region Dispose
        /// <summary>
        /// Unhooks the handlers and suppresses finalization, so the finalizer's Dispose(false)
        /// never runs after this.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected override void Dispose(bool disposing)
        {
            // _disposed makes a second call do nothing. Only the disposing path unhooks handlers,
            // and it leaves the items in the collection.
            if (!_disposed)
            {
                if (disposing)
                {
                    Release();
                }
                _disposed = true;
            }
        }
        #endregion Dispose
    }
}
