/*
 * Backs the kill-tag confirmation panel: a single Execute button property whose enabled state
 * comes from AdminEnabled. The button is rebuilt whenever the result code, connection state or
 * login state changes. A KillTag change from the button is forwarded, then the EPC from
 * UpdateReadTagData is checked and the user asked to confirm before TagOperationKill is called.
 * Rebuilds requested by other methods go through Task.Run and then Dispatcher.Invoke, so they run
 * on the UI thread after the caller has returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using TagAccess.Models;
using TagAccess.Models.Events;
using TagAccess.Models.Properties;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;

namespace TagAccess.ViewModels
{
    public class KillConfirmViewModel : BaseViewModel, IDisposable
    {
        private CompositeCollection _killConfirmProperty;
        /// <summary>
        /// Created on first access and refilled by UpdateUI; it is only cleared through the
        /// dispatcher.
        /// </summary>
        public new CompositeCollection KillConfirmProperty
        {
            get
            {
                return _killConfirmProperty ?? (_killConfirmProperty = new CompositeCollection());
            }
        }

        private bool _loaded = false;
        private bool _isLogin;
        private string _readTagEPC = string.Empty;
        private string _readTagKillPassword = string.Empty;
        private bool _isConnected;
        private TagOperationsViewModel _tagOperationsViewModel;

        private bool _adminEnabled;
        /// <summary>
        /// The setter accepts a value only while both connected and logged in and otherwise forces
        /// false. UpdateConnectState and NotifyLoginChanged each write their own flag and then set
        /// AdminEnabled, so after either call it is true exactly when both flags are true; e.g.
        /// Ready while logged out leaves it false.
        /// </summary>
        public bool AdminEnabled
        {
            get
            {
                return _adminEnabled;
            }
            set
            {
                if (_isConnected && _isLogin)
                {
                    if (_adminEnabled != value)
                    {
                        _adminEnabled = value;
                        NotifyPropertyChanged(nameof(AdminEnabled));
                    }
                }
                else
                {
                    if (_adminEnabled)
                    {
                        _adminEnabled = false;
                        NotifyPropertyChanged(nameof(AdminEnabled));
                    }
                }
            }
        }

        /// <summary>
        /// Result of the last kill, shown through the button setting's ResultCode and cleared by
        /// ResetResultCode.
        /// </summary>
        string _killResultCode = string.Empty;
        private Visibility _killConfirmViewVisibility = Visibility.Hidden;
        public Visibility KillConfirmViewVisibility
        {
            get { return _killConfirmViewVisibility; }
            set
            {
                if (_killConfirmViewVisibility != value)
                {
                    _killConfirmViewVisibility = value;
                    NotifyPropertyChanged(nameof(KillConfirmViewVisibility));
                }
            }
        }

        /// <summary>
        /// Builds the initial button right away; it is disabled because both flags start false.
        /// </summary>
        public KillConfirmViewModel(TagOperationsViewModel TagOperationsViewModel)
        {
            _tagOperationsViewModel = TagOperationsViewModel;
            UpdateUI();
        }

        ~KillConfirmViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Subscribes once; after loading, UpdateUI attaches handlers to each rebuilt property
        /// itself.
        /// </summary>
        protected override void OnLoaded()
        {
            if (!_loaded)
            {
                foreach (BaseProperty property in KillConfirmProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }
                _loaded = true;
            }
        }

        /// <summary>
        /// AdminEnabled is set synchronously, before the rebuild is queued, so the new button reads
        /// the updated value.
        /// </summary>
        public void UpdateConnectState(ConnectState connectState)
        {
            _isConnected = (connectState == ConnectState.Ready);
            AdminEnabled = _isConnected;
            Task.Run(new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateUI();
                }));
            }));
        }

        /// <summary>
        /// Every call discards the previous button and creates a new one; ResetUI removes the old
        /// handlers and they are re-added below only once loaded.
        /// </summary>
        public void UpdateUI()
        {
            ResetUI();

            BaseSetting tagOperationsSettings = new BaseSetting
            {
                ID = ConfigID.KillTag,
                ResultCode = _killResultCode
            };
            tagOperationsSettings.TranslateName();
            ButtonProperty buttonItemTagOperationsKillTag = new ButtonProperty(tagOperationsSettings)
            {
                Level = 0
            };
            buttonItemTagOperationsKillTag.ButtonName = General.Translate("Execute");
            buttonItemTagOperationsKillTag.ButtonEnabled = _adminEnabled;

            KillConfirmProperty.Add(buttonItemTagOperationsKillTag);
            NotifyPropertyChanged(nameof(KillConfirmProperty));

            if (_loaded)
            {
                foreach (BaseProperty property in KillConfirmProperty)
                {
                    property.PropertyChangeEvent += OnPropertyChangeEvent;
                }
            }
        }

        /// <summary>
        /// Stores the code before queuing the rebuild, so the new button shows it.
        /// </summary>
        public void UpdateResultCode(string resultCode)
        {
            _killResultCode = resultCode;
            Task.Run(new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateUI();
                }));
            }));
        }

        public void UpdateReadTagData(string epc, string killPassword)
        {
            _readTagEPC = epc;
            _readTagKillPassword = killPassword;
        }

        private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
        {
            e.ConfigType = TagAccessConfigType.KillConfirm;
            TriggerPropertyChangeEvent(e);
            // The event is forwarded before the kill is started, so listeners see the KillTag
            // change whether or not the user confirms.
            foreach (KeyValuePair<ConfigID, string> item in e.Properties)
            {
                switch (item.Key)
                {
                    case ConfigID.KillTag:
                        ExecuteKillTag();
                        break;
                }
            }
        }

        /// <summary>
        /// With no EPC it only shows a message. Otherwise the confirm dialog names the EPC and
        /// offers Cancel; its result string is parsed with bool.Parse and only true triggers the
        /// kill.
        /// </summary>
        private void ExecuteKillTag()
        {
            if (_readTagEPC.Trim().Length == 0)
            {
                DialogService ds = new DialogService();
                MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel() { Description = General.Translate("NameIsEmpty") + " [" + General.Translate("TagOperationEPC") + "]" };
                ds.ShowDialog<MessageDialogViewModel>(General.Translate("HomeTitle"), messageDialogViewModel, new Action<string>((result) =>
                {
                }));
                return;
            }

            DialogService ds2 = new DialogService();
            bool dialogReslut = false;
            MessageDialogViewModel messageDialogViewModel2 = new MessageDialogViewModel() { Description = General.Translate("ConfirmKillTag") + " [" + _readTagEPC + "]", ShowCancel = true };
            ds2.ShowDialog<MessageDialogViewModel>(General.Translate("Warning"), messageDialogViewModel2, new Action<string>((result) =>
            {
                dialogReslut = bool.Parse(result);
                if (dialogReslut)
                {
                    _tagOperationsViewModel.TagOperationKill();
                }
            }));
        }

        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
            AdminEnabled = _isLogin;
            Task.Run(new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateUI();
                }));
            }));
        }

        public void ResetResultCode()
        {
            _killResultCode = string.Empty;
            Task.Run(new Action(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateUI();
                }));
            }));
        }

        private void ResetUI()
        {
            Release(true);
        }

        private void Release(bool resetUI = false)
        {
            Release(KillConfirmProperty, resetUI);
        }
        /// <summary>
        /// With resetUI false it only detaches handlers, as Dispose needs; with true it also clears
        /// the collection through Dispatcher.Invoke.
        /// </summary>
        private void Release(CompositeCollection compositeCollection, bool resetUI)
        {
            foreach (BaseProperty property in compositeCollection)
            {
                property.PropertyChangeEvent -= OnPropertyChangeEvent;
            }

            if (resetUI)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    compositeCollection.Clear();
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
