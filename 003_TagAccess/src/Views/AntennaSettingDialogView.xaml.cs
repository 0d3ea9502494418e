/*
 * Limits a dialog's input to digits and focuses its value box when the dialog loads. Two previews
 * work together: PreviewKeyDownFormat passes only digit, editing and navigation keys, and
 * PreviewTextInputFormat rejects any composed text that holds a non-digit.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for AntennaSettingDialogView.xaml.
    /// </summary>
    public partial class AntennaSettingDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AntennaSettingDialogView"/> class.
        /// </summary>
        public AntennaSettingDialogView()
        {
            this.InitializeComponent();
        }

        private void PreviewKeyDownFormat(object sender, KeyEventArgs e)
        {
            // Number(on keyboard and numpad),Tab,Enter,Escape,Backspace,Delete,Left,Right
            bool allowKey = (int)e.Key >= (int)Key.D0 && (int)e.Key <= (int)Key.D9 ||
                              (int)e.Key >= (int)Key.NumPad0 && (int)e.Key <= (int)Key.NumPad9 ||
                              e.Key == Key.Tab ||
                              e.Key == Key.Enter ||
                              e.Key == Key.Escape ||
                              e.Key == Key.Back ||
                              e.Key == Key.Delete ||
                              e.Key == Key.Left ||
                              e.Key == Key.Right;
            // Every key is blocked by default and released only if it is in the allowed set.
            e.Handled = true;
            if (allowKey)
            {
                e.Handled = false;
            }
        }

        private void PreviewTextInputFormat(object sender, TextCompositionEventArgs e)
        {
            // The regex matches any run of non-digits. Shift+1 passes the key filter as D1, but
            // its text "!" matches here and is blocked; "5" passes.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the value box so typing starts there.
            this.ValueTextBox.Focus();
        }
    }
}
