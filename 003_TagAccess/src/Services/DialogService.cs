using System;
using System.Collections.Generic;
using System.Windows;
using TagAccess.UI;
using TagAccess.ViewModels.Dialog;
using TagAccess.Views;

namespace TagAccess.Services
{
    /// <summary>
    /// Shows a dialog view model in a modal window over the main window and reports the result to
    /// the callback as "True" (OK, after CanClose allowed it) or "False" (Cancel or the window was
    /// closed). ShowDialog returns only after the callback has run.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// The view that shows each dialog view model type.
        /// </summary>
        private static readonly Dictionary<Type, Type> _views = new Dictionary<Type, Type>
        {
            { typeof(AdvancedReplaceDialogViewModel), typeof(AdvancedReplaceDialogView) },
            { typeof(AntennaSettingDialogViewModel), typeof(AntennaSettingDialogView) },
            { typeof(CaseDialogViewModel), typeof(CaseDialogView) },
            { typeof(ComboBoxDialogViewModel), typeof(ComboBoxDialogView) },
            { typeof(DataRangeViewModel), typeof(DataRangeView) },
            { typeof(FixedFreqDialogViewModel), typeof(FixedFreqDialogView) },
            { typeof(GPIOSettingDialogViewModel), typeof(GPIOSettingDialogView) },
            { typeof(HttpPostViewModel), typeof(HttpPostView) },
            { typeof(InsertDialogViewModel), typeof(InsertDialogView) },
            { typeof(InventoryOptionsDialogViewModel), typeof(InventoryOptionsDialogView) },
            { typeof(LowBatteryViewModel), typeof(LowBatteryView) },
            { typeof(MessageDialogViewModel), typeof(MessageDialogView) },
            { typeof(NumberDialogViewModel), typeof(NumberDialogView) },
            { typeof(OperatingModeViewModel), typeof(OperatingModeView) },
            { typeof(OutputFormatDialogViewModel), typeof(OutputFormatDialogView) },
            { typeof(PrefixSuffixDialogViewModel), typeof(PrefixSuffixDialogView) },
            { typeof(ReplaceDialogViewModel), typeof(ReplaceDialogView) },
            { typeof(StreamToTCPViewModel), typeof(StreamToTCPView) },
            { typeof(SubstitutionDialogViewModel), typeof(SubstitutionDialogView) },
            { typeof(TagOperationOptionsDialogViewModel), typeof(TagOperationOptionsDialogView) },
            { typeof(TextBoxDialogViewModel), typeof(TextBoxDialogView) },
            { typeof(TimestampDialogViewModel), typeof(TimestampDialogView) },
            { typeof(ValidationDialogViewModel), typeof(ValidationDialogView) },
        };

        public void ShowDialog<TViewModel>(Action<string> resultCallback)
        {
            ShowDialog<TViewModel>(null, resultCallback);
        }

        public void ShowDialog<TViewModel>(string title, Action<string> resultCallback)
        {
            ShowDialog(title, Activator.CreateInstance<TViewModel>(), resultCallback);
        }

        public void ShowDialog<TViewModel>(string title, TViewModel viewModel, Action<string> resultCallback)
        {
            var view = (FrameworkElement)Activator.CreateInstance(_views[viewModel.GetType()]);
            // The message dialog carries its own OK (and Cancel) buttons.
            var window = new DialogHostWindow(title, viewModel, view, !(viewModel is MessageDialogViewModel));
            var owner = Application.Current.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }

            var result = false;
            var closeWindows = (ICloseWindows)viewModel;
            closeWindows.Close = ok =>
            {
                // OK closes only once the view model accepts its input; Cancel always closes.
                if (ok && !closeWindows.CanClose())
                {
                    return;
                }

                result = ok;
                window.Close();
            };
            window.ShowDialog();
            resultCallback?.Invoke(result.ToString());
        }
    }
}
