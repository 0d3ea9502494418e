/*
 * Relays mouse clicks on the encoding elements to the dialog's view model and filters keyboard
 * input to digits for controls wired to the format handlers. Each click handler calls its
 * view-model mode method only when DataContext is a TagOperationOptionsDialogViewModel. A key
 * press must first pass the whitelist in PreviewKeyDownFormat, and the text it produces must then
 * pass the digit check in PreviewTextInputFormat. On load, focus goes to ValueTextBox.
 */
namespace TagAccess.Views {
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TagAccess.ViewModels.Dialog;

    public partial class TagOperationOptionsDialogView : UserControl {
        public TagOperationOptionsDialogView() {
            InitializeComponent();
        }

        private void TidEncodingMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // With any other DataContext, including null, the click does nothing.
            if(DataContext is TagOperationOptionsDialogViewModel viewModel) {
                viewModel.TidEncodingMode();
            }
        }

        private void EpcEncodingMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if(DataContext is TagOperationOptionsDialogViewModel viewModel) {
                viewModel.EpcEncodingMode();
            }
        }

        private void UserEncodingMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if(DataContext is TagOperationOptionsDialogViewModel viewModel) {
                viewModel.UserEncodingMode();
            }
        }

        private void AccessEncodingMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if(DataContext is TagOperationOptionsDialogViewModel viewModel) {
                viewModel.AccessEncodingMode();
            }
        }

        private void KillEncodingMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            if(DataContext is TagOperationOptionsDialogViewModel viewModel) {
                viewModel.KillEncodingMode();
            }
        }

        private void PreviewKeyDownFormat(object sender, KeyEventArgs e) {
            // Every key is blocked by default. A key is released only if it falls in one of the
            // two contiguous Key value ranges or is Tab, Enter, Escape, Backspace, Delete, Left or
            // Right.
            e.Handled = true;
            if((int)e.Key >= 34 && (int)e.Key <= 43
                || (int)e.Key >= 74 && (int)e.Key <= 83
                || e.Key == Key.Tab
                || e.Key == Key.Enter
                || e.Key == Key.Escape
                || e.Key == Key.Back
                || e.Key == Key.Delete
                || e.Key == Key.Left
                || e.Key == Key.Right) {
                e.Handled = false;
            }
        }

        private void PreviewTextInputFormat(object sender, TextCompositionEventArgs e) {
            // The pattern matches any run of non-digit characters, so "7" passes while "a" or "7a"
            // is rejected.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            ValueTextBox.Focus();
        }
    }
}
