/*
 * Drives a signal-strength meter for locating one tag. While a search is on, a polling loop takes
 * the latest queued read event and maps its RSSI onto a 0 to 12 bar count. It then shows or hides
 * twelve rectangle properties and a dBm text. Reads enter through AddTagReadEventArgs, which holds
 * at most one pending event, and InventoryThreadAsync drains it until the shared static
 * CancellationTokenSource is cancelled. Starting and stopping go through IsStartFindTag, which
 * checks the EPC from UpdateReadTagData and switches the tag-operations, inventory and read-tag
 * view models into or out of find mode. UpdateConnectState decides whether the find button or its
 * disabled counterpart is shown.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TagAccess.Services;
using TagAccess.Utilities;
using TagAccess.ViewModels.Dialog;
using evroBex;
using evroBex.Params;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Dispose and the finalizer both route to Dispose(bool), which cancels the search loop only
    /// when called with true.
    /// </summary>
    public class FindingTagViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Supplied through SetReadTagViewModel after construction; it must be set before a search
        /// starts or stops, since both paths call NotifyScanChanged on it.
        /// </summary>
        private ReadTagViewModel _readTagViewModel;
        /// <summary>
        /// EPC of the tag to find, set by UpdateReadTagData; an empty or whitespace value blocks
        /// starting a search.
        /// </summary>
        private string _readTagEPC = string.Empty;
        /// <summary>
        /// Hand-off between AddTagReadEventArgs and InventoryThreadAsync; every access locks on the
        /// queue itself, and it never holds more than one event.
        /// </summary>
        private Queue<TagReadEventArgs> _tagReadEventQueue = new Queue<TagReadEventArgs>();
        private bool _isLogin;
        private TagOperationsViewModel _tagOperationsViewModel;
        /// <summary>
        /// Static, so all instances share one source: a stop or Dispose on any instance cancels the
        /// running loop, and a start reuses an existing source instead of creating one.
        /// </summary>
        private static CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Event the loop is currently processing; null means nothing new has arrived since the
        /// last meter update.
        /// </summary>
        private TagReadEventArgs _tagReadEventArgs;
        /// <summary>
        /// RSSI range in dBm that is mapped onto _histogramSize bars; see CalculateRssiHistogram
        /// for the scaling.
        /// </summary>
        private int _histogramMax = -30;
        private int _histogramMin = -60;
        private int _histogramSize = 12;

        private Visibility _findingTagViewVisibility = Visibility.Hidden;
        public Visibility FindingTagViewVisibility
        {
            get { return _findingTagViewVisibility; }
            set
            {
                if (_findingTagViewVisibility != value)
                {
                    _findingTagViewVisibility = value;
                    NotifyPropertyChanged(nameof(FindingTagViewVisibility));
                }
            }
        }

        /// <summary>
        /// Text of the last reading, e.g. -45.5 is shown as "-45.50 dBm"; empty after a reset.
        /// </summary>
        private string _rssiValue = string.Empty;

        public string RssiValue
        {
            get
            {
                return _rssiValue;
            }
            set
            {
                if (_rssiValue != value)
                {
                    _rssiValue = value;
                    NotifyPropertyChanged(nameof(RssiValue));
                }
            }
        }

        /// <summary>
        /// UpdateUI sets VisibilityRectangle0 to VisibilityRectangle11 by name through reflection,
        /// so a renamed property would simply stop being updated.
        /// </summary>
        private Visibility _visibilityRectangle11 = Visibility.Hidden;

        public Visibility VisibilityRectangle11
        {
            get
            {
                return _visibilityRectangle11;
            }
            set
            {
                if (_visibilityRectangle11 != value)
                {
                    _visibilityRectangle11 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle11));
                }
            }
        }

        private Visibility _visibilityRectangle10 = Visibility.Hidden;

        public Visibility VisibilityRectangle10
        {
            get
            {
                return _visibilityRectangle10;
            }
            set
            {
                if (_visibilityRectangle10 != value)
                {
                    _visibilityRectangle10 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle10));
                }
            }
        }

        private Visibility _visibilityRectangle9 = Visibility.Hidden;

        public Visibility VisibilityRectangle9
        {
            get
            {
                return _visibilityRectangle9;
            }
            set
            {
                if (_visibilityRectangle9 != value)
                {
                    _visibilityRectangle9 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle9));
                }
            }
        }

        private Visibility _visibilityRectangle8 = Visibility.Hidden;

        public Visibility VisibilityRectangle8
        {
            get
            {
                return _visibilityRectangle8;
            }
            set
            {
                if (_visibilityRectangle8 != value)
                {
                    _visibilityRectangle8 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle8));
                }
            }
        }

        private Visibility _visibilityRectangle7 = Visibility.Hidden;

        public Visibility VisibilityRectangle7
        {
            get
            {
                return _visibilityRectangle7;
            }
            set
            {
                if (_visibilityRectangle7 != value)
                {
                    _visibilityRectangle7 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle7));
                }
            }
        }

        private Visibility _visibilityRectangle6 = Visibility.Hidden;

        public Visibility VisibilityRectangle6
        {
            get
            {
                return _visibilityRectangle6;
            }
            set
            {
                if (_visibilityRectangle6 != value)
                {
                    _visibilityRectangle6 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle6));
                }
            }
        }

        private Visibility _visibilityRectangle5 = Visibility.Hidden;

        public Visibility VisibilityRectangle5
        {
            get
            {
                return _visibilityRectangle5;
            }
            set
            {
                if (_visibilityRectangle5 != value)
                {
                    _visibilityRectangle5 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle5));
                }
            }
        }

        private Visibility _visibilityRectangle4 = Visibility.Hidden;

        public Visibility VisibilityRectangle4
        {
            get
            {
                return _visibilityRectangle4;
            }
            set
            {
                if (_visibilityRectangle4 != value)
                {
                    _visibilityRectangle4 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle4));
                }
            }
        }

        private Visibility _visibilityRectangle3 = Visibility.Hidden;

        public Visibility VisibilityRectangle3
        {
            get
            {
                return _visibilityRectangle3;
            }
            set
            {
                if (_visibilityRectangle3 != value)
                {
                    _visibilityRectangle3 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle3));
                }
            }
        }

        private Visibility _visibilityRectangle2 = Visibility.Hidden;

        public Visibility VisibilityRectangle2
        {
            get
            {
                return _visibilityRectangle2;
            }
            set
            {
                if (_visibilityRectangle2 != value)
                {
                    _visibilityRectangle2 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle2));
                }
            }
        }

        private Visibility _visibilityRectangle1 = Visibility.Hidden;

        public Visibility VisibilityRectangle1
        {
            get
            {
                return _visibilityRectangle1;
            }
            set
            {
                if (_visibilityRectangle1 != value)
                {
                    _visibilityRectangle1 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle1));
                }
            }
        }

        private Visibility _visibilityRectangle0 = Visibility.Hidden;

        public Visibility VisibilityRectangle0
        {
            get
            {
                return _visibilityRectangle0;
            }
            set
            {
                if (_visibilityRectangle0 != value)
                {
                    _visibilityRectangle0 = value;
                    NotifyPropertyChanged(nameof(VisibilityRectangle0));
                }
            }
        }

        /// <summary>
        /// ResetUI keeps exactly one of DisableFindTagVisibility and FindTagVisibility visible,
        /// chosen from DisableFindTagEnabled.
        /// </summary>
        private Visibility _disableFindTagVisibility = Visibility.Visible;
        public Visibility DisableFindTagVisibility
        {
            get { return _disableFindTagVisibility; }
            set
            {
                if (_disableFindTagVisibility != value)
                {
                    _disableFindTagVisibility = value;
                    NotifyPropertyChanged(nameof(DisableFindTagVisibility));
                }
            }
        }

        /// <summary>
        /// Reflects whether the reader is ready; a change also clears the meter and swaps the
        /// visible button through ResetUI.
        /// </summary>
        private bool _disableFindTagEnabled = false;
        public bool DisableFindTagEnabled
        {
            get { return _disableFindTagEnabled; }
            set
            {
                if (_disableFindTagEnabled != value)
                {
                    _disableFindTagEnabled = value;
                    NotifyPropertyChanged(nameof(DisableFindTagEnabled));
                    // Runs after the field is written because ResetUI reads _disableFindTagEnabled
                    // to pick the visible button.
                    ResetUI();
                }
            }
        }

        /// <summary>
        /// Bound to the find button; each execution flips IsStartFindTag.
        /// </summary>
        public ICommand FindTagCommand { get; set; }

        private bool _isStartFindTag;
        public bool IsStartFindTag
        {
            get
            {
                return _isStartFindTag;
            }
            set
            {
                // Starting with an empty or whitespace EPC shows a message and leaves the state
                // unchanged; a stop always goes through.
                if (value && _readTagEPC.Trim().Length == 0)
                {
                    DialogService ds = new DialogService();
                    MessageDialogViewModel messageDialogViewModel = new MessageDialogViewModel() { Description = General.Translate("NameIsEmpty") + " [" + General.Translate("TagOperationEPC") + "]" };
                    ds.ShowDialog<MessageDialogViewModel>(General.Translate("HomeTitle"), messageDialogViewModel, new Action<string>((result) =>
                    {
                    }));
                    return;
                }
                // The setter returns once SetIsStartFindTagAsync reaches its first await, while a
                // started search loop keeps running in the returned task.
                SetIsStartFindTagAsync(value);
            }
        }

        /// <summary>
        /// Acts only when the value changes, so a repeated start does not launch a second loop. On
        /// start, the task completes only when the loop is cancelled.
        /// </summary>
        private async Task SetIsStartFindTagAsync(bool value)
        {
            if (_isStartFindTag != value)
            {
                _isStartFindTag = value;
                NotifyPropertyChanged(nameof(IsStartFindTag));

                if (_isStartFindTag)
                {
                    // Dispatcher.Invoke runs these synchronously on the UI thread, so scanned data
                    // is disabled and the read-tag view notified before the reader is told to
                    // find.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        _tagOperationsViewModel.InventoryViewModel.DisableScannedData(true);
                        _tagOperationsViewModel.SetFindTagState(true);
                        _readTagViewModel.NotifyScanChanged(false);
                    }
                    ));
                    _tagOperationsViewModel.TagOperationFind(true);

                    // A source left from an earlier start is reused; the stop path nulls it, so
                    // the next start gets a fresh, uncancelled one.
                    if (cancellationTokenSource == null)
                    {
                        cancellationTokenSource = new CancellationTokenSource();
                    }

                    CancellationToken cancellationToken = cancellationTokenSource.Token;
                    await InventoryThreadAsync(cancellationToken);
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        _tagOperationsViewModel.InventoryViewModel.DisableScannedData(false);
                        _tagOperationsViewModel.SetFindTagState(false);
                        _readTagViewModel.NotifyScanChanged(true);
                    }
                    ));
                    _tagOperationsViewModel.TagOperationFind(false);

                    // Drops any reading that arrived around the stop so it is not shown when the
                    // next search starts.
                    lock (_tagReadEventQueue)
                    {
                        _tagReadEventQueue.Clear();
                    }

                    // Cancelling ends InventoryThreadAsync at its next loop check; the
                    // null-conditional covers a source already cleared by Dispose or another
                    // instance.
                    cancellationTokenSource?.Cancel();
                    cancellationTokenSource = null;
                }
            }
        }

        private Visibility _findTagVisibility = Visibility.Hidden;
        public Visibility FindTagVisibility
        {
            get { return _findTagVisibility; }
            set
            {
                if (_findTagVisibility != value)
                {
                    _findTagVisibility = value;
                    NotifyPropertyChanged(nameof(FindTagVisibility));
                }
            }
        }

        /// <summary>
        /// The read-tag view model is not passed here and must be supplied through
        /// SetReadTagViewModel.
        /// </summary>
        public FindingTagViewModel(TagOperationsViewModel TagOperationsViewModel)
        {
            _tagOperationsViewModel = TagOperationsViewModel;
            FindTagCommand = new RelayCommand(new Action(SwitchFindTagButton));
        }

        ~FindingTagViewModel()
        {
            Dispose(false);
        }

        public void SetReadTagViewModel(ReadTagViewModel readTagViewModel)
        {
            _readTagViewModel = readTagViewModel;
        }

        /// <summary>
        /// Enqueues only into an empty queue: while the loop has not yet taken the pending reading,
        /// later ones are discarded, keeping the queue at one entry however fast reads arrive.
        /// </summary>
        public void AddTagReadEventArgs(TagReadEventArgs e)
        {
            lock (_tagReadEventQueue)
            {
                if (_tagReadEventQueue.Count == 0)
                {
                    _tagReadEventQueue.Enqueue(e);
                }
            }
        }

        /// <summary>
        /// Each pass moves a pending event into _tagReadEventArgs under the lock, then converts and
        /// displays it outside the lock so the producer waits only briefly.
        /// </summary>
        private async Task InventoryThreadAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                lock (_tagReadEventQueue)
                {
                    if (_tagReadEventQueue.Count > 0)
                    {
                        _tagReadEventArgs = _tagReadEventQueue.Dequeue();
                    }
                }

                // Nothing pending: wait about a millisecond and check cancellation again.
                if (_tagReadEventArgs is null)
                {
                    await Task.Delay(1);
                    continue;
                }

                float rssiValue = _tagReadEventArgs.RSSI;
                int histogramSize = CalculateRssiHistogram(rssiValue);

                UpdateUI(rssiValue, histogramSize);

                // Cleared so the next pass waits for a new event instead of redrawing this one.
                _tagReadEventArgs = null;
                await Task.Delay(1);
            }
        }

        /// <summary>
        /// Only ConnectState.Ready enables finding; every other state disables it.
        /// </summary>
        public void UpdateConnectState(ConnectState connectState)
        {
            DisableFindTagEnabled = (connectState == ConnectState.Ready);
        }

        public void UpdateReadTagData(string epc)
        {
            _readTagEPC = epc;
        }

        /// <summary>
        /// Stops a running search through the same toggle the button uses; does nothing when no
        /// search is active.
        /// </summary>
        public void StopScan()
        {
            if (_isStartFindTag)
            {
                SwitchFindTagButton();
            }
        }

        public void NotifyLoginChanged(bool isLogin)
        {
            _isLogin = isLogin;
        }

        /// <summary>
        /// Goes through the IsStartFindTag setter, so a start is subject to the EPC check while a
        /// stop always proceeds.
        /// </summary>
        private void SwitchFindTagButton()
        {
            IsStartFindTag = !IsStartFindTag;
        }

        /// <summary>
        /// Scales RSSI linearly from [_histogramMin, _histogramMax] onto [0, _histogramSize],
        /// truncating toward zero and capping only at the top. Example: -45 gives (15/30)*12 = 6
        /// bars; -20 gives 16, capped to 12; -70 gives -4, which lights nothing because UpdateUI
        /// shows index i only when i &lt; size.
        /// </summary>
        private int CalculateRssiHistogram(float rssi)
        {
            return Math.Min((int)(((rssi - _histogramMin) / (_histogramMax - _histogramMin)) * _histogramSize), _histogramSize);
        }

        /// <summary>
        /// An index with no matching public property is ignored without error.
        /// </summary>
        private void SetVisibilityRectangleProperty(int index, Visibility visibility)
        {
            string propertyName = $"VisibilityRectangle{index}";
            var propertyInfo = GetType().GetProperty(propertyName);

            if (propertyInfo != null)
            {
                // 設定屬性值為指定的 Visibility
                propertyInfo.SetValue(this, visibility);
            }
        }

        /// <summary>
        /// The reset branch is reached only when both arguments are zero, as with the defaults; a
        /// real 0 dBm reading maps to 12 bars and is drawn normally.
        /// </summary>
        private void UpdateUI(float rssi = 0, int size = 0)
        {
            if (rssi == 0 && size == 0)
            {
                ResetUI();
                return;
            }

            RssiValue = rssi.ToString("0.00") + " dBm";

            // Fills bars from index 0 upward; the bound of 12 matches the twelve rectangle
            // properties and _histogramSize.
            for (int i = 0; i < 12; i++)
            {
                if (i < size)
                {
                    SetVisibilityRectangleProperty(i, Visibility.Visible);
                }
                else
                {
                    SetVisibilityRectangleProperty(i, Visibility.Hidden);
                }
            }
        }

        public void ResetUI(bool resetButton = false)
        {
            RssiValue = string.Empty;
            VisibilityRectangle11 = Visibility.Hidden;
            VisibilityRectangle10 = Visibility.Hidden;
            VisibilityRectangle9 = Visibility.Hidden;
            VisibilityRectangle8 = Visibility.Hidden;
            VisibilityRectangle7 = Visibility.Hidden;
            VisibilityRectangle6 = Visibility.Hidden;
            VisibilityRectangle5 = Visibility.Hidden;
            VisibilityRectangle4 = Visibility.Hidden;
            VisibilityRectangle3 = Visibility.Hidden;
            VisibilityRectangle2 = Visibility.Hidden;
            VisibilityRectangle1 = Visibility.Hidden;
            VisibilityRectangle0 = Visibility.Hidden;
            // The stop goes through SetIsStartFindTagAsync, which cancels the loop and restores
            // the other view models.
            if (resetButton && _isStartFindTag)
            {
                SwitchFindTagButton();
            }

            if (_disableFindTagEnabled)
            {
                DisableFindTagVisibility = Visibility.Hidden;
                FindTagVisibility = Visibility.Visible;
                return;
            }
            DisableFindTagVisibility = Visibility.Visible;
            FindTagVisibility = Visibility.Hidden;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed stops a second run; only the disposing path touches the static source, which
        /// all instances share.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Cancel();
                        cancellationTokenSource = null;
                    }
                }
                _disposed = true;
            }
        }
    }
}
