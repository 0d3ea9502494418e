/*
 * Limits keyboard entry in the random data setting dialog to digit input and puts focus in
 * ValueTextBox on load.
 */
namespace TagAccess.Views {
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class TxRandomDataSettingDialogView : UserControl {
        public TxRandomDataSettingDialogView() {
            InitializeComponent();
        }

        private void PreviewKeyDownFormat(object sender, KeyEventArgs e) {
            // Keys start out swallowed; only the two Key value ranges and the listed editing and
            // navigation keys are let through.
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
            // Any non-digit character in the composed text, as in "1x", rejects the whole input.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            ValueTextBox.Focus();
        }
    }
}
