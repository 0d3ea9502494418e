/*
 * Shows a dialog for a view model type, optionally titled or given an instance, and reports a
 * string result through a callback.
 */
using System;

namespace TagAccess.Services
{
    public interface IDialogService
    {
        void ShowDialog<TViewModel>(Action<string> resultCallback);
        void ShowDialog<TViewModel>(string title, Action<string> resultCallback);
        void ShowDialog<TViewModel>(string title, TViewModel viewModel, Action<string> resultCallback);
    }
}
