/*
 * Drives a firmware update for the reader taken from General.HomeReader. The user picks a .bin
 * file, the upload runs on a background thread, and the user can cancel it. The Visibility
 * properties switch the view between the prompt, file-selected, uploading, completed and failed
 * panels. Progress arrives through the reader's ProgressRateEvent and is shown as text in
 * ProgressStatus. The reader reference and the CancellationTokenSource are static and reassigned
 * by each constructor, so every instance uses those of the most recently built one. The worker
 * thread runs one FirmwareUpdate, shows the result, then calls CancelUploading, which cancels the
 * token and ends its loop.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Prism.Commands;
using TagAccess.Utilities;
using evroBex;
using evroBex.Reader;
using TagAccess.Models;

namespace TagAccess.ViewModels.DeviceInfo
{
    public class FirmwareUpdateViewModel : BaseViewModel
    {
        /// <summary>
        /// Static and overwritten by each constructor; the finalizer unsubscribes from whichever
        /// reader this field holds when it runs.
        /// </summary>
        private static UHFReader _homeReader;

        public event EventHandler RequestClose;

        private Visibility _PromptPageVisibility;
        public Visibility PromptPageVisibility
        {
            get => _PromptPageVisibility;
            set
            {
                if (_PromptPageVisibility != value)
                {
                    _PromptPageVisibility = value;
                    NotifyPropertyChanged(nameof(PromptPageVisibility));
                }
            }
        }

        public ICommand SelectFileCommand { get; private set; }

        private string _firmwareFilePath = string.Empty;

        private Visibility _SelectFileVisibility = Visibility.Collapsed;
        public Visibility SelectFileVisibility
        {
            get => _SelectFileVisibility;
            set
            {
                if (_SelectFileVisibility != value)
                {
                    _SelectFileVisibility = value;
                    NotifyPropertyChanged(nameof(SelectFileVisibility));
                }
            }
        }

        private string _SelectFwName = string.Empty;
        public string SelectFwName
        {
            get => _SelectFwName;
            set
            {
                if (_SelectFwName != value)
                {
                    _SelectFwName = value;
                    NotifyPropertyChanged(nameof(SelectFwName));
                }
            }
        }

        public ICommand StartUpdateCommand { get; private set; }

        private Visibility _UploadingVisibility = Visibility.Collapsed;
        public Visibility UploadingVisibility
        {
            get => _UploadingVisibility;
            set
            {
                if (_UploadingVisibility != value)
                {
                    _UploadingVisibility = value;
                    NotifyPropertyChanged(nameof(UploadingVisibility));
                }
            }
        }

        public ICommand CancelUploadingCommand { get; private set; }

        /// <summary>
        /// Once cancelled it stays cancelled, so calling Uploading again on the same instance
        /// starts a thread whose loop condition is already false and whose body never runs.
        /// </summary>
        private static CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Starts as "0" and is replaced with the double's ToString output on each progress event,
        /// for example 42.5 becomes "42.5"; the value is not rounded or clamped.
        /// </summary>
        private string _ProgressStatus = "0";
        public string ProgressStatus
        {
            get => _ProgressStatus;
            set
            {
                if (_ProgressStatus != value)
                {
                    _ProgressStatus = value;
                    NotifyPropertyChanged(nameof(ProgressStatus));
                }
            }
        }
        private Visibility _CompletedVisibility = Visibility.Collapsed;
        public Visibility CompletedVisibility
        {
            get => _CompletedVisibility;
            set
            {
                if (_CompletedVisibility != value)
                {
                    _CompletedVisibility = value;
                    NotifyPropertyChanged(nameof(CompletedVisibility));
                }
            }
        }

        private Visibility _FailedVisibility = Visibility.Collapsed;
        public Visibility FailedVisibility
        {
            get => _FailedVisibility;
            set
            {
                if (_FailedVisibility != value)
                {
                    _FailedVisibility = value;
                    NotifyPropertyChanged(nameof(FailedVisibility));
                }
            }
        }
        public FirmwareUpdateViewModel()
        {
            _homeReader = General.HomeReader;
            // The reader's progress values reach the view through OnProgressRateEvent, which sets
            // ProgressStatus.
            _homeReader.BaseUHF.ProgressRateEvent += OnProgressRateEvent;

            SelectFileCommand = new DelegateCommand(SelectFile);
            StartUpdateCommand = new DelegateCommand(Uploading);
            CancelUploadingCommand = new DelegateCommand(CancelUploading);
            // Each instance replaces the shared source with a fresh, uncancelled one, so a run
            // started from this instance can proceed.
            cancellationTokenSource = new CancellationTokenSource();
        }

        ~FirmwareUpdateViewModel()
        {
            _homeReader.BaseUHF.ProgressRateEvent -= OnProgressRateEvent;
        }

        private void OnProgressRateEvent(object sender, double e)
        {
            ProgressStatus = e.ToString();
        }

        private void SelectFile()
        {
            // The filter offers only *.bin files in the dialog.
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Binary Files (*.bin)|*.bin"
            };

            // ShowDialog returns a nullable bool; Cancel or closing the dialog leaves the path and
            // the panels unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                _firmwareFilePath = openFileDialog.FileName;
                var fileName = System.IO.Path.GetFileName(_firmwareFilePath);
                SelectFwName = fileName;
                // Only the file name, without its folder, is shown, while the full path is kept
                // for FirmwareUpdate.
                PromptPageVisibility = Visibility.Collapsed;
                SelectFileVisibility = Visibility.Visible;
            }
        }

        private void Uploading()
        {
            SelectFileVisibility = Visibility.Collapsed;
            UploadingVisibility = Visibility.Visible;

            // A dedicated thread keeps the UI thread free while FirmwareUpdate blocks; the token
            // is passed as the thread's object argument and unboxed inside UploadingThread.
            var UploadingTask = new Thread(new ParameterizedThreadStart(UploadingThread));
            UploadingTask.Start(cancellationTokenSource.Token);
        }

        private void UploadingThread(object token)
        {
            var taskToken = (CancellationToken)token;
            // In normal flow the body runs once: CancelUploading at its end cancels the token. If
            // CancelUploading throws, break leaves the loop instead, so either way it ends after a
            // single pass.
            while (!taskToken.IsCancellationRequested)
            {
                bool failed;
                try
                {
                    // A nonzero return code and any exception both count as failure.
                    failed = _homeReader.FirmwareUpdate(_firmwareFilePath) != 0;
                }
                catch (Exception)
                {
                    failed = true;
                }
                if (failed) { FailedVisibility = Visibility.Visible; }
                else { CompletedVisibility = Visibility.Visible; }

                // The result panel is shown before the uploading panel is hidden.
                UploadingVisibility = Visibility.Collapsed;
                try
                {
                    // This marks the run as finished by telling the reader to cancel and
                    // cancelling the shared token.
                    CancelUploading();
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Used by the cancel command and by the worker thread. The finally block cancels the token
        /// even when FirmwareUpdateCancel throws; that exception still reaches the caller.
        /// </summary>
        public void CancelUploading()
        {
            try
            {
                _homeReader.FirmwareUpdateCancel();
            }
            finally
            {
                cancellationTokenSource.Cancel();
            }
        }
    }
}
